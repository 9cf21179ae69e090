/*
 * Runs the OrgImport window on an STA thread after storing the first argument, parsed as an
 * integer, in OrgImport.parHandle; text that does not parse stores zero.
 */
using System;
using System.Windows.Forms;

namespace OrgImport
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// 引数は呼び出し元のウィンドウハンドル(省略可)で、終了時に通知を送る先になります。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                int.TryParse(args[0], out OrgImport.parHandle);
            }
            Application.Run(new OrgImport());
        }
    }
}
