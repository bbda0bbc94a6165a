/*
 * The test class is its own LocationListener: locationUpdated stores the fix and signals the
 * AutoResetEvent the test waits on. The provider takes its fix from the WINCE_GPS variable, read
 * as latitude, longitude and altitude separated by commas. While the variable is unset the
 * provider reports TEMPORARILY_UNAVAILABLE and sends no update.
 */
using System;
using System.Threading;
using Xunit;
using javax.microedition.location;

namespace JavaXNet10.Tests
{
	public class LocationTests : LocationListener
	{
		Location _location;
		AutoResetEvent _updated = new AutoResetEvent(false);

		public void locationUpdated(LocationProvider provider, Location location)
		{
			_location = location;
			_updated.Set();
		}

		public void providerStateChanged(LocationProvider provider, int newState)
		{
		}

		[Fact]
		public void ListenerGetsTheFixOfTheGpsSettingAndNoneWithoutIt()
		{
			Environment.SetEnvironmentVariable("WINCE_GPS", null);
			LocationProvider lp = LocationProvider.getInstance(new Criteria());
			try
			{
				// With an interval of 1 and -1 for timeout and maximum age, the provider is
				// checked often enough for the 1.5 s and 5 s waits below.
				lp.setLocationListener(this, 1, -1, -1);
				Assert.Equal(LocationProvider.TEMPORARILY_UNAVAILABLE, lp.getState());
				Assert.False(_updated.WaitOne(1500));

				Environment.SetEnvironmentVariable("WINCE_GPS", "52.5,-13.25,34");
				Assert.True(_updated.WaitOne(5000));
				QualifiedCoordinates c = _location.getQualifiedCoordinates();
				Assert.Equal(52.5, c.getLatitude());
				Assert.Equal(-13.25, c.getLongitude());
				Assert.Equal(34f, c.getAltitude());
				Assert.Equal(LocationProvider.AVAILABLE, lp.getState());
			}
			finally
			{
				// The listener is detached, the provider reset and the variable cleared so that no
				// later test inherits a fix.
				lp.setLocationListener(null, -1, -1, -1);
				lp.reset();
				Environment.SetEnvironmentVariable("WINCE_GPS", null);
			}
		}
	}
}
