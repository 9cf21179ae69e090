/*
 * Reads a CSV file one record at a time through a StreamReader and splits each record with a small
 * state machine driven by the quoted flag. ReadNextRecord pulls lines until a record is complete
 * and joins further physical lines while a quoted field is open. It then replaces Fields with a
 * new list. Callers loop on ReadNextRecord until it returns false, read Fields after each true,
 * and dispose to close the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OrgImport.CsvHelper
{
    /// <summary>
    /// CSVファイルを1レコードずつ読み込む。
    /// 先頭行(見出し)もレコードとして返し、空行は読み飛ばす。
    /// 項目は "" で囲むことができ、囲みの中では "" が " 1文字、カンマと改行は項目の一部になる。
    /// </summary>
    public class CsvReader : IDisposable
    {
        private StreamReader reader = null;
        private List<string> fields = null;

        /// <summary>
        /// ファイルを開く。開けない場合は例外。
        /// </summary>
        public CsvReader(string filePath, Encoding encoding)
        {
            // The true argument lets a byte order mark in the file override the given encoding.
            reader = new StreamReader(filePath, encoding, true);
        }

        /// <summary>
        /// 直前に読み込んだレコードの項目。レコードごとに新しいリストを返す。
        /// </summary>
        public List<string> Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// 次のレコードを読み込む
        /// </summary>
        /// <returns>true:読み込んだ　false:ファイルの終わり</returns>
        public bool ReadNextRecord()
        {
            string line = reader.ReadLine();
            // Only truly empty lines are skipped; a line holding just spaces becomes a one-field
            // record.
            while (line != null && line.Length == 0)
            {
                line = reader.ReadLine();
            }
            if (line == null)
            {
                fields = null;
                return false;
            }

            fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            int i = 0;
            while (true)
            {
                if (i >= line.Length)
                {
                    if (!quoted)
                    {
                        break;
                    }
                    // 囲みの中の改行
                    string next = reader.ReadLine();
                    if (next == null)
                    {
                        // If the file ends inside quotes, the record ends with what was collected
                        // so far.
                        break;
                    }
                    // ReadLine drops the line break, so an embedded break is always stored as
                    // \r\n, whatever the file used.
                    field.Append("\r\n");
                    line = next;
                    i = 0;
                    continue;
                }

                char c = line[i];
                if (quoted)
                {
                    // Inside quotes a doubled quote is one literal quote: "a""b" yields a"b.
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field = new StringBuilder();
                }
                else if (c == '"' && field.Length == 0)
                {
                    quoted = true;
                }
                else
                {
                    field.Append(c);
                }
                i++;
            }
            // The last field is always added, so the number of fields is the number of commas
            // outside quotes plus one: a,b, gives three fields, the third empty.
            fields.Add(field.ToString());
            return true;
        }

        public void Dispose()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }
    }
}
