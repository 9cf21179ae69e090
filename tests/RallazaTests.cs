using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace BarrierFrame.Tests
{
	public class RallazaTests
	{
		const string KEY_BF = @"SOFTWARE\TORTELIO\BarrierFrame";
		static readonly string[] ARGS = { "T0001", "2024/04/01 10:15:00", "本社3F", "山田太郎", "佐藤花子", "要", "承認" };

		static int Run(params string[] args)
		{
			return (int)Priv.Invoke(Priv.Type("RALLAZA", "RALLAZA.CSendMail"), null, "Main", new object[] { args });
		}

		// The file the console's alert settings write; the SMTP stand-in is run.sh's aiosmtpd on BF_SMTP_PORT.
		static string Ini(string strFlag, string strPort, string strFrom)
		{
			return "[MAIL_FROM_INFO]\r\nSEND_MAIL_FLG=" + strFlag + "\r\nSMTP=127.0.0.1\r\nPORT_NUMBER=" + strPort
				+ "\r\nMAIL_FROM=" + strFrom + "\r\nMAIL_SUBJECT=BarrierFrame 認証通知\r\nMAIL_ACCOUNT=\r\nMAIL_PASSWORD=\r\n"
				+ "[MAIL_TO_INFO]\r\nNUM=2\r\nMAILTO1=admin1@example.com\r\nMAILTO2=admin2@example.com\r\n";
		}

		static string SmtpPort { get { return Environment.GetEnvironmentVariable("BF_SMTP_PORT"); } }

		static string SmtpLog
		{
			get
			{
				string strLog = Path.Combine(Environment.GetEnvironmentVariable("BF_WORK"), "smtp.log");
				return File.Exists(strLog) ? File.ReadAllText(strLog).Replace("\r\n", "\n") : "";
			}
		}

		// Sets a registry value for one run and puts the old one back (or none, as it was). The key is not held
		// open during the run: Mono's registry marks every open handle of a key deleted when the program closes its own.
		static int WithValue(string strKey, string strName, object value, Func<int> run)
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(strKey);
			object old = key.GetValue(strName);
			key.SetValue(strName, value);
			key.Close();
			try
			{
				return run();
			}
			finally
			{
				key = Registry.LocalMachine.CreateSubKey(strKey);
				if (old == null)
					key.DeleteValue(strName, false);
				else
					key.SetValue(strName, old);
				key.Close();
			}
		}

		// RALLAZA with InstallPath pointing at a temporary folder holding Setting\BFMailAddress.ini.
		static int RunWithIni(string strIni)
		{
			string strDir = Path.Combine(Path.GetTempPath(), "rallaza-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(strDir, "Setting"));
			File.WriteAllText(Path.Combine(Path.Combine(strDir, "Setting"), "BFMailAddress.ini"), strIni);
			try
			{
				return WithValue(KEY_BF + @"\MainManager", "InstallPath", strDir, () => Run(ARGS));
			}
			finally
			{
				Directory.Delete(strDir, true);
			}
		}

		[Fact]
		public void SixArgumentsInsteadOfSevenEndsWithOne()
		{
			Assert.Equal(1, Run("1", "2", "3", "4", "5", "6"));
		}

		[Fact]
		public void ValidSettingsMailTheSevenLinesOnceToBothRecipients()
		{
			int nBefore = SmtpLog.Length;

			Assert.Equal(0, RunWithIni(Ini("1", SmtpPort, "bf-manager@example.com")));

			string strMail = SmtpLog.Substring(nBefore);
			Assert.Single(strMail.Split(new[] { "MESSAGE FOLLOWS" }, StringSplitOptions.None), s => s.Contains("END MESSAGE"));
			Assert.Contains("From: <bf-manager@example.com>", strMail);
			Assert.Contains("<admin1@example.com>", strMail);
			Assert.Contains("<admin2@example.com>", strMail);
			Assert.Contains("\n\n" + string.Join("\n", ARGS) + "\n------------ END MESSAGE", strMail);
		}

		[Fact]
		public void SendingSwitchedOffEndsWithZeroAndSendsNothing()
		{
			int nBefore = SmtpLog.Length;

			Assert.Equal(0, RunWithIni(Ini("0", SmtpPort, "bf-manager@example.com")));
			Assert.Equal(nBefore, SmtpLog.Length);
		}

		[Fact]
		public void SenderWithoutAtSignEndsWithOneAndSendsNothing()
		{
			int nBefore = SmtpLog.Length;

			Assert.Equal(1, RunWithIni(Ini("1", SmtpPort, "bf-manager.example.com")));
			Assert.Equal(nBefore, SmtpLog.Length);
		}

		[Fact]
		public void UnreachableServerEndsWithTwoAfterTheConfiguredRetry()
		{
			// A port nobody listens on.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string strPort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
			listener.Stop();
			Stopwatch watch = Stopwatch.StartNew();

			// One retry, one second after the first attempt.
			int nRet = WithValue(KEY_BF, "MailRetry_Count", 1, () =>
				WithValue(KEY_BF, "MailRetry_Time", 1, () => RunWithIni(Ini("1", strPort, "bf-manager@example.com"))));

			Assert.Equal(2, nRet);
			Assert.InRange(watch.ElapsedMilliseconds, 1000, 30000);
		}
	}
}
