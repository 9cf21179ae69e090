using System;
using System.IO;
using TORTELIO.BFMainUI.Comm;
using Xunit;

namespace BarrierFrame.Tests
{
	// The console's common classes (002 Comm): the settings it starts from, the input checks the forms rely on.
	public class BFMainUICommTests
	{
		[Fact]
		public void ShippedSettingsLoadWithTheSampleProduct()
		{
			// As FrmMain_Load reads them: <InstallPath>\Setting (run.sh writes InstallPath = bin/).
			CProfile profile = new CProfile();
			Assert.True(profile.LoadAll());
			Assert.Equal("BarrierFrame", profile.GetBFProduct_Info().strProductName);
			Assert.Equal("127.0.0.1", profile.GetBFProduct_Info().strDBServerIP);

			Assert.Equal(1, profile.GetAllProducts().Count);
			CProfile.PRODUCT_INFO product = (CProfile.PRODUCT_INFO)profile.GetAllProducts()[0];
			Assert.Equal("SampleAgent", product.strProductName);
			Assert.True(File.Exists(product.strPolicyEdit));
			Assert.True(Directory.Exists(product.strProductDefinePath));
			Assert.Equal(1, product.alAddins.Count);
			Assert.Equal("SampleAgent ツール", ((CProfile.PRODUCT_INFO.PRODUCT_ADDIN)product.alAddins[0]).strToolDispName);
		}

		[Fact]
		public void SettingsWithABadDatabaseServerAddressAreReported()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "bfsettings-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			try
			{
				string strShipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setting", CProfile.strcBFProfileName));
				File.WriteAllText(Path.Combine(strFolder, CProfile.strcBFProfileName), strShipped.Replace("DBSERV_IP=127.0.0.1", "DBSERV_IP=127.0.0.256"));
				Assert.False(new CProfile().LoadAll(strFolder));
				Assert.False(new CProfile().LoadAll(Path.Combine(strFolder, "none")));
			}
			finally
			{
				Directory.Delete(strFolder, true);
			}
		}

		[Fact]
		public void SubNetAddressIsMadeOnlyFromAFourPartAddress()
		{
			// FrmSetNetWorkMgr computes the managed network this way after DataCheck.CheckIPAddr.
			Assert.Equal("192.168.1.0", Common.GetSubNetIPAddress("192.168.1.77", 24));
			Assert.Equal("10.0.0.0", Common.GetSubNetIPAddress("10.1.2.3", 8));
			Assert.Equal("", Common.GetSubNetIPAddress("192.168.1.256", 24));
			Assert.Equal("", Common.GetSubNetIPAddress("192.168.1", 24));
			Assert.Equal("", Common.GetSubNetIPAddress("１.２.３.４", 24));
		}

		[Fact]
		public void ByteLengthCountsJapaneseCharactersAsTwoBytes()
		{
			// The name limits (e.g. FrmSetGroup: 30 bytes) are Shift-JIS byte counts, not UTF-8 ones.
			Assert.Equal(3, DataCheck.GetByteLength("abc"));
			Assert.Equal(6, DataCheck.GetByteLength("営業部"));
			Assert.Equal(3, DataCheck.GetByteLength("ｱｲｳ"));
		}

		[Fact]
		public void MailAddressNeedsExactlyOneInnerAtMark()
		{
			Assert.True(DataCheck.CheckMailAddr("admin@example.jp"));
			Assert.False(DataCheck.CheckMailAddr("admin.example.jp"));
			Assert.False(DataCheck.CheckMailAddr("@example.jp"));
			Assert.False(DataCheck.CheckMailAddr("admin@"));
			Assert.False(DataCheck.CheckMailAddr("a@b@example.jp"));
		}

		[Fact]
		public void NamesRejectTheCharactersTheyCannotHold()
		{
			// Account (FrmSetAlertNotice): half-width visible characters only.
			Assert.True(DataCheck.CheckAccountName("admin@example.jp"));
			Assert.False(DataCheck.CheckAccountName("admin user"));
			Assert.False(DataCheck.CheckAccountName("管理者"));
			// Each part of DOMAIN\PC (FrmSetComputer).
			Assert.True(DataCheck.CheckDomain("PC-01"));
			Assert.False(DataCheck.CheckDomain("PC 01"));
			Assert.False(DataCheck.CheckDomain("PC*"));
			// Company, department and class names (FrmSetGroup): "\" separates the organisation path.
			Assert.True(DataCheck.CheckGroupName("営業部 第一課"));
			Assert.False(DataCheck.CheckGroupName("営業部\\第一課"));
		}
	}
}
