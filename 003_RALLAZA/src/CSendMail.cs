/*
 * Command-line mailer that joins seven arguments into a plain-text body and sends it over SMTP to
 * the recipients listed in an ini file. Main finds the ini file under an install path kept in the
 * local-machine registry, or under the executable's directory if that value is absent. GetMailInfo
 * then fills the shared static profile from that file through GetValueString and GetValueInt,
 * which wrap the Win32 profile API. GetMailInfo must run before SendByMail, which reads that
 * profile, takes its retry timing from another registry key and retries failed sends. The exit
 * code reports the outcome: 0 for success or mailing disabled, nonzero otherwise.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.Mail;
using System.Threading;

namespace RALLAZA
{  
  /// <summary>
  /// All members are static, and the profile struct below is process-wide state that only
  /// GetMailInfo writes.
  /// </summary>
  class CSendMail  
  {
    //========================================================================
    // ファイルの最大行
    //========================================================================
    const int MAX_LINE = 4096;

    //========================================================================
    // 最大パラメータ数
    //========================================================================
    const int PARA_COUNT = 7;

    //========================================================================
    // リトライ時間
    //========================================================================
    const int RETRY_TIME = 2;

    //========================================================================
    // リトライ回数
    //========================================================================
    const int RETRY_COUNT = 2;

    //========================================================================
    // メッセージファイル情報
    //========================================================================
    public struct  PROFILE_FIELD {
      public int     nMailFlag;    	// メールフラグ
      public string  strSMTP;     	// SMTP
      public string  strPort;     	// SMTPポート番号
      public string  strMailFrom;    	// FROM
      public string  strSubject; 	// 件名
      /// <summary>
      /// Recipient count as declared in the ini; a negative value is clamped to 0 and fails the
      /// load. strMailTo holds only the addresses that passed validation, joined with semicolons.
      /// </summary>
      public int     nNum;    	        // To数
      public string  strMailTo;  	// To
      public string  strAccount;	// アカウント
		  public string  strPassword;	// パスワード
    };

    //========================================================================
    // メッセージファイル情報
    //========================================================================
    private static PROFILE_FIELD profileinfo;

		/***********************************************************************

			iniファイルからの読み込み

			section : [xxx]
			key     : x=nnn 
    
		***********************************************************************/

		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern int GetPrivateProfileString(string section,
        string key, string def,StringBuilder retVal,int size,
        string filePath);

		/***********************************************************************

			iniファイルへの書き込み

			section : [xxx]
			key     : x=nnn 
    
		***********************************************************************/
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern bool WritePrivateProfileString(string section,
        string key, string val, string filePath);

    // --------------------------------------------------------------
    // 処理名 : メール送信
    // overview : パラメータをもとにメール送信を行う。
    // input : 送信するメールメッセージ
    //              args[0] : 取引ID
    //              args[1] : 発生時刻
    //              args[2] : 発生場所
    //              args[3] : 認証要求者
    //              args[4] : 認証者
    //              args[5] : 認証の要否
    //              args[6] : 認証操作
    // output : なし
    // return : 0 : 正常終了
    //          1 : 異常終了
    // 履歴     : 1.00    初版    2015.07.10
    // --------------------------------------------------------------
    [STAThread]
    static int  Main(string[] args)
    {
      // パラメータチェック
      if(args.Length != PARA_COUNT) {
          // Exactly seven arguments are required; any other count exits with 1 before the registry
          // or the ini file is touched.
          return 1;
      }

      string strMailText = "";

      // Each argument becomes one body line, joined by newlines with no trailing newline:
      // arguments "A" to "G" give "A\nB\n...\nG".
      for(int i=0; i<PARA_COUNT; i++) {
        if (i != 0) {
          strMailText += "\n";
        }
        strMailText += args[i];
      }

      Microsoft.Win32.RegistryKey reBFKey;
      string strMailInfoPath;
      try
      {
        // メールアドレスファイルパスの取得
        reBFKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TORTELIO\BarrierFrame\MainManager");
        // A missing key fails the run, but a missing InstallPath value below falls back to the
        // directory of the running executable.
        if(null == reBFKey) {
          return 1;
        }
        object reBFKeyObj = reBFKey.GetValue("InstallPath");

        if(reBFKeyObj == null) {
          strMailInfoPath = System.Windows.Forms.Application.StartupPath;
        } else {
          strMailInfoPath = reBFKeyObj.ToString();
        }
      } catch {
        // Any registry exception, such as denied read access, ends the run with exit code 1.
        return 1;
      }

      // Avoids a doubled separator: both "D:\App" and "D:\App\" give
      // "D:\App\Setting\BFMailAddress.ini".
      if(strMailInfoPath.EndsWith(@"\")) {
        strMailInfoPath = strMailInfoPath + @"Setting\BFMailAddress.ini";
      } else {
        strMailInfoPath = strMailInfoPath + @"\Setting\BFMailAddress.ini";
      }
 
      // Both invalid settings and an unreadable file come back as false here, which becomes exit
      // code 1.
      bool bRet = GetMailInfo(strMailInfoPath);

      if(!bRet) {
        return 1;
      }

      // メール送信OFFの場合は終了
      if(profileinfo.nMailFlag == 0) {
        // A flag of 0 disables mailing. GetMailInfo returns early in that case, so the other
        // profile fields are never read.
        return 0;
      }

      // メール送信
      return SendByMail(strMailText);

    } // Main

    // --------------------------------------------------------------
    // 処理名 : メール送信
    // overview : メールを送信する。
    // input : 送信メールテキスト
    // output : なし
    // return : 処理結果
    //          0 : 正常終了
    //          1 : レジストリアクセス失敗
    //          2 : メール送信失敗
    // 履歴     : 1.00    初版    2015.07.10
    // --------------------------------------------------------------
    public static int SendByMail(string strMailText)
    {
      // Seconds to wait between attempts, and the number of extra attempts after the first. Both
      // are read from the registry below.
      int m_nRetry;
      int m_nRetryCount;

      // レジストリアクセス
      try
      {
        Microsoft.Win32.RegistryKey myRegistory;
        // Opened writable because missing defaults are written back. If the key is absent it is
        // created, and a failure to create it returns 1.
        myRegistory = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\TORTELIO\\BarrierFrame", true);
        if (null == myRegistory) {
          try
          {
            myRegistory = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\TORTELIO\\BarrierFrame");
          }
          catch (Exception excpt1)
          {
            return 1;
          }
        }

        object value = myRegistory.GetValue("MailRetry_Time");
        if (value == null)
        {
          m_nRetry = RETRY_TIME;
          // A missing value is stored with its default, so later runs find it and it can be edited
          // in the registry.
          myRegistory.SetValue("MailRetry_Time", m_nRetry);
        }
        else
        {
          // A DWORD registry value comes back as a boxed int, and an int's GetHashCode is the
          // integer itself, so this yields the stored number.
          m_nRetry = value.GetHashCode();
        }

        value = myRegistory.GetValue("MailRetry_Count");
        if (value == null)
        {
          m_nRetryCount = RETRY_COUNT;
          myRegistory.SetValue("MailRetry_Count", m_nRetryCount);
        }
        else
        {
          m_nRetryCount = value.GetHashCode();
        }

        myRegistory.Close();
      }
      catch (Exception excpt2)
      {
        // Any registry failure, including denied write access while storing defaults, is reported
        // as 1 rather than 2.
        return 1;
      }

      try
      {
        // メールメッセージの作成
        MailMessage msg = new MailMessage();
        msg.From     = profileinfo.strMailFrom;
        msg.To       = profileinfo.strMailTo;
        msg.Subject  = profileinfo.strSubject;
        msg.Priority = MailPriority.Low;                                     // 優先度設定
        msg.BodyFormat = MailFormat.Text;                                    // プレーンテキスト
        msg.Body = strMailText;

        // 認証の場合に記入が必要
        msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate","1");
        // These CDO configuration fields turn on SMTP authentication (value 1 selects basic),
        // supply the account and password from the ini file and set the server port.
        msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername",profileinfo.strAccount);
        msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword",profileinfo.strPassword);
        msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", profileinfo.strPort);

        // Makes up to m_nRetryCount + 1 attempts. With the defaults of 2 and 2, a send that keeps
        // failing is tried three times, sleeping 2 seconds after the first and second failures,
        // and then returns 2.
        int nTryCount = 0;
        do
        {
          nTryCount++;
          // SmtpMailでメールの送信
          try
          {
            // SmtpServer is a static property of SmtpMail, so it is set just before each attempt.
            SmtpMail.SmtpServer = profileinfo.strSMTP;
            SmtpMail.Send(msg);
            break;
          }
          catch(System.Web.HttpException)
          {
            // Only HttpException, the send failure raised by SmtpMail, leads to a retry. Any other
            // exception falls through to the outer handlers and returns 2 at once.
            if (nTryCount == (m_nRetryCount + 1))
            {
              return 2;
            }
            Thread.Sleep(m_nRetry * 1000);
          }
        } while (nTryCount <= m_nRetryCount);

        // Reached only through the break after a successful send.
        return 0;
      }
      catch(IndexOutOfRangeException)
      {
        return 2;
      }
      catch(Exception)
      {
        return 2;
      }

    } // SendByMail

    // --------------------------------------------------------------
    // 処理名 : メール送信情報を取得
    // overview : メール送信情報を取得
    // input : strMailInfoPath メール情報iniファイルのパス
    // output : 
    // return : true:取得成功  false:取得失敗
    // 履歴 : 
    // --------------------------------------------------------------
    public static bool GetMailInfo(string strMailInfoPath)
    {
      // Validation errors clear bRet but do not stop the reading, so every field is still loaded
      // and the caller gets one pass/fail result.
      bool    bRet = true;

      try {

        profileinfo.nMailFlag = GetValueInt("MAIL_FROM_INFO", "SEND_MAIL_FLG", strMailInfoPath);
        // Only 0 and 1 are accepted. Any other number fails the load, and because it is nonzero
        // the remaining settings are still read.
        if (profileinfo.nMailFlag != 0 && 1 != profileinfo.nMailFlag) {
          bRet = false;
        }

        // 送信しない場合はフラグのみ設定
        if(profileinfo.nMailFlag == 0) {
          return true;
        }

        // SMTP
        profileinfo.strSMTP = GetValueString("MAIL_FROM_INFO", "SMTP", strMailInfoPath);
        if (profileinfo.strSMTP == "") {
          bRet = false;
        }

        // SMTPのポート番号
        profileinfo.strPort = GetValueString("MAIL_FROM_INFO", "PORT_NUMBER", strMailInfoPath);
        // An empty port fails here. Int32.Parse below then throws, and the inner catch absorbs the
        // exception.
        if (profileinfo.strPort == "")
        {
          bRet = false;
        }

        // This digit-only scan rejects signs and spaces that Int32.Parse would accept, such as "
        // 25" or "+25".
        for (int i = 0; i < profileinfo.strPort.Length; i++) {
          if (profileinfo.strPort[i] < '0' || profileinfo.strPort[i] > '9') {
            bRet = false;
            break;
          }
        }

        int nPort;
        try
        {
          nPort = Int32.Parse(profileinfo.strPort);
          // Ports outside 0 to 65535 fail the load even when the text is all digits.
          if (nPort < 0 || nPort > 65535)
          {
            bRet = false;
          }
        }
        catch
        {
          bRet = false;
        }

        // FROM
        profileinfo.strMailFrom = GetValueString("MAIL_FROM_INFO", "MAIL_FROM", strMailInfoPath);
        if (profileinfo.strMailFrom == "") {
          bRet = false;
        }
        // An empty From address is already rejected above. CheckMailAddress would reject it too,
        // since it has no @.
        if (!CheckMailAddress(profileinfo.strMailFrom)) {
          bRet = false;
        }

        // 件名
        profileinfo.strSubject = GetValueString("MAIL_FROM_INFO", "MAIL_SUBJECT", strMailInfoPath);
        // アカウント
        profileinfo.strAccount = GetValueString("MAIL_FROM_INFO", "MAIL_ACCOUNT", strMailInfoPath);
        // パスワード
        profileinfo.strPassword = GetValueString("MAIL_FROM_INFO", "MAIL_PASSWORD", strMailInfoPath);

        // 宛先数
        profileinfo.nNum = GetValueInt("MAIL_TO_INFO", "NUM", strMailInfoPath);
        // A negative count is set to 0 so the recipient loop below reads nothing.
        if(profileinfo.nNum < 0) {
          profileinfo.nNum = 0;
          bRet = false;
        }

        profileinfo.strMailTo = "";

        // 宛先
        for (int i = 0; i < profileinfo.nNum; i++) {

          // Builds the keys MAILTO1, MAILTO2 and so on up to NUM, so NUM=3 reads MAILTO1 to
          // MAILTO3.
          string strITo = string.Format("MAILTO{1}", new string(' ', 8), (i + 1));
          string strMailTo = GetValueString("MAIL_TO_INFO", strITo, strMailInfoPath);
          
          // アドレスが未設定は文字列加算を行わない
          if (strMailTo == "") {
            // Blank or malformed entries are skipped without error. The load fails only if no
            // address remains at the end.
            continue;
          }

          // アドレスがメールアドレスになってない場合は文字列加算を行わない
          if (!CheckMailAddress(strMailTo)) {
            continue;
          }

          // 文字列を連結
          if (profileinfo.strMailTo.Length == 0) {
            // The first address is added alone and each later one is prefixed with a semicolon,
            // giving for example "a@x;b@y".
            profileinfo.strMailTo = profileinfo.strMailTo + strMailTo;
          } else {
            profileinfo.strMailTo = profileinfo.strMailTo + ";" + strMailTo;
          }
        }

        if(profileinfo.strMailTo == "") {
          bRet = false;
        }
      }
      catch
      {
        // Any exception fails the whole load, for example a non-numeric SEND_MAIL_FLG or NUM
        // raised by GetValueInt.
        return false;
      }

      return bRet;
    }

    // --------------------------------------------------------------
    // 処理名 : 指定ファイルから情報取得(String)
    // overview : 指定ファイルからセクション、キーバリューを取得してStringで戻します。
    // input : section デコードファイルのセクション
    //             key デコードファイルのキー
    //             filePath デコードファイルのパス
    // output : 
    // return : String キー値（失敗の場合は""）
    // 履歴 : 
    // --------------------------------------------------------------
    public static string GetValueString(string section,string key,string filePath)
    {
      try
      {
        int foundlen=0;
        StringBuilder buf = new StringBuilder(MAX_LINE);
        // Returns the number of characters copied into buf, at most MAX_LINE - 1, so longer values
        // are truncated. A result of 0 means the key is absent or empty, and both cases give "".
        foundlen = GetPrivateProfileString(section,key,"",buf,MAX_LINE,filePath);

        if(foundlen == 0)
        {
          return "";
        }

        return buf.ToString();
        
      }
      catch(Exception err)
      {
        // Rethrows to the caller. GetMailInfo catches it and reports failure.
        throw err;
      }
    }


    // --------------------------------------------------------------
    // 処理名 : 指定ファイルから情報取得(int)
    // overview : 指定ファイルからセクション、キーバリューを取得してintで戻します
    // input : section デコードファイルのセクション
    //             key デコードファイルのキー
    //             filePath デコードファイルのパス
    // output : 
    // return : int キー値（失敗の場合は0）
    // 履歴 : 
    // --------------------------------------------------------------
    public static int GetValueInt(string section,string key,string filePath)
    {

      try
      {
        int foundlen=0;
        StringBuilder buf = new StringBuilder(MAX_LINE);
        foundlen = GetPrivateProfileString(section,key,"",buf,MAX_LINE,filePath);

        if(foundlen == 0)
        {
          return 0;
        }

        // Surrounding whitespace is trimmed first. Text that is not a number, or is out of Int32
        // range, throws FormatException or OverflowException to the caller.
        return Convert.ToInt32(buf.ToString().Trim());
        
      }
      catch(Exception err)
      {
        throw err;
      }
    }

    // --------------------------------------------------------------
    // 処理名 : メールアドレス確認
    // overview : 利用可能なメールアドレスか確認する
    // input : strMailAddress : 確認するメールアドレス
    // output : 
    // return : true:取得成功  false:取得失敗
    // 履歴 : 
    // --------------------------------------------------------------
    public static bool CheckMailAddress(string strMailAddress) {

      // [@]が存在しない場合はエラー
      int nAtMarkFind = strMailAddress.IndexOf('@');
      // Accepts any string with exactly one @ that is neither first nor last. "a@b" passes, while
      // "@b", "a@" and "a@b@c" fail. The domain part is not checked further.
      if (nAtMarkFind == -1) {
        return false;
      }

      // [@]が複数存在する場合エラー
      if (strMailAddress.IndexOf('@', nAtMarkFind + 1) != -1) {
        return false;
      }

      // [@]から始まる場合はエラー
      if (strMailAddress.StartsWith("@")) {
        return false;
      }

      // [@]で終わる場合はエラー
      if (strMailAddress.EndsWith("@")) {
        return false;
      }

      return true;
    }

  }// class
}// namespace
