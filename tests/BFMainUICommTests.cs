using System;
using TORTELIO.BFMainUI.Comm;
using Xunit;

namespace BarrierFrame.Tests
{
	// The console's common classes (002 Comm): the input checks the forms rely on.
	public class BFMainUICommTests
	{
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
