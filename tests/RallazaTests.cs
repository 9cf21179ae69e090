using System;
using Xunit;

namespace BarrierFrame.Tests
{
	public class RallazaTests
	{
		static int Run(params string[] args)
		{
			return (int)Priv.Invoke(Priv.Type("RALLAZA", "RALLAZA.CSendMail"), null, "Main", new object[] { args });
		}

		[Fact]
		public void SixArgumentsInsteadOfSevenEndsWithOne()
		{
			Assert.Equal(1, Run("1", "2", "3", "4", "5", "6"));
		}
	}
}
