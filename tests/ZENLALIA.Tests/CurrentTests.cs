using System;
using Xunit;
using ZENLALIA.SystemUtils;

namespace ZENLALIA.Tests
{
	[Collection("WINCE settings")]
	public class CurrentTests : IDisposable
	{
		public void Dispose()
		{
			// Runs after every test, so later tests in the collection see these settings unset.
			Environment.SetEnvironmentVariable("WINCE_BATTERY_CURRENT", null);
			Environment.SetEnvironmentVariable("WINCE_BATTERY_LIFE_PERCENT", null);
			Environment.SetEnvironmentVariable("WINCE_POWER_STATUS_BYTES", null);
		}

		[Fact]
		public void BatteryReadingReturnsTheDeviceStatus()
		{
			Environment.SetEnvironmentVariable("WINCE_BATTERY_CURRENT", "-250");
			Environment.SetEnvironmentVariable("WINCE_BATTERY_LIFE_PERCENT", "81");
			Assert.Equal(-250, Current.getCurrentBatteryUsage());
			Assert.Equal(81, Current.GetPowerStatus2().BatteryLifePercent);
		}

		[Fact]
		public void StatusIsNullWhenTheCallFillsFewerBytes()
		{
			// Fewer bytes than the status needs make GetPowerStatus2 return null.
			Environment.SetEnvironmentVariable("WINCE_POWER_STATUS_BYTES", "52");
			Assert.Null(Current.GetPowerStatus2());
		}
	}
}
