/*
 * Holds location requirements as plain fields with getters and setters, and no setter checks its
 * value. Every field starts at NO_REQUIREMENT or false except cost, which is allowed by default.
 * LocationProvider.getInstance hands it on to LocationProviderImpl.getInstanceImpl.
 */
namespace javax.microedition.location
{
	public class Criteria
	{
		public const int NO_REQUIREMENT = 0;
		public const int POWER_USAGE_LOW = 1;
		public const int POWER_USAGE_MEDIUM = 2;
		public const int POWER_USAGE_HIGH = 3;
		private int preferredPowerConsumption = NO_REQUIREMENT; //can be LOW, MEDIUM , HIGH or 0 for no requirement
		private bool allowedToCost = true;
		private bool speedAndCourseRequired = false;
		private bool altitudeRequired = false;
		private bool addressInfoRequired = false;
		/// <summary>
		/// Both accuracies and the response time default to NO_REQUIREMENT (0), the same value the
		/// power setting uses for no preference; any int, negative included, is stored as given.
		/// </summary>
		private int horizontalAccuracy = NO_REQUIREMENT;
		private int verticalAccuracy = NO_REQUIREMENT;
		private int preferredResponseTime = NO_REQUIREMENT;

		public Criteria()
		{
		}

		public int getPreferredPowerConsumption()
		{
			return preferredPowerConsumption;
		}

		public bool isAllowedToCost()
		{
			return allowedToCost;
		}

		public int getVerticalAccuracy()
		{
			return verticalAccuracy;
		}

		public int getHorizontalAccuracy()
		{
			return horizontalAccuracy;
		}

		public int getPreferredResponseTime()
		{
			return preferredResponseTime;
		}

		public bool isSpeedAndCourseRequired()
		{
			return speedAndCourseRequired;
		}

		public bool isAltitudeRequired()
		{
			return altitudeRequired;
		}

		public bool isAddressInfoRequired()
		{
			return addressInfoRequired;
		}

		public void setHorizontalAccuracy(int accuracy)
		{
			horizontalAccuracy = accuracy;
		}

		public void setVerticalAccuracy(int accuracy)
		{
			verticalAccuracy = accuracy;
		}

		public void setPreferredResponseTime(int time)
		{
			preferredResponseTime = time;
		}

		public void setPreferredPowerConsumption(int level)
		{
			preferredPowerConsumption = level;
		}

		public void setCostAllowed(bool costAllowed)
		{
			allowedToCost = costAllowed;
		}

		public void setSpeedAndCourseRequired(bool speedAndCourseRequired)
		{
			this.speedAndCourseRequired = speedAndCourseRequired;
		}

		public void setAltitudeRequired(bool altitudeRequired)
		{
			this.altitudeRequired = altitudeRequired;
		}

		public void setAddressInfoRequired(bool addressInfoRequired)
		{
			this.addressInfoRequired = addressInfoRequired;
		}
	}
}
