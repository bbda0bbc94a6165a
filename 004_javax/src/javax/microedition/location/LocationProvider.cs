/*
 * Abstract provider whose getInstance hands the criteria to LocationProviderImpl.getInstanceImpl
 * for a concrete provider. getLastKnownLocation always throws NotSupportedException.
 */
using System;
using javax.microedition.io;
using javax.microedition.location._implementation;

namespace javax.microedition.location
{
	public abstract class LocationProvider
	{
		public const int AVAILABLE = 1;
		public const int TEMPORARILY_UNAVAILABLE = 2;
		public const int OUT_OF_SERVICE = 3;

		public abstract int getState();
		public abstract Location getLocation(int timeout);
		public abstract void reset();
		public abstract void setLocationListener(LocationListener listener, int interval, int timeout, int maxAge);

		protected LocationProvider()
		{
		}

		public static LocationProvider getInstance(Criteria criteria)
		{
			return LocationProviderImpl.getInstanceImpl(criteria);
		}

		public static Location getLastKnownLocation()
		{
			throw new NotSupportedException();
		}
	}
}
