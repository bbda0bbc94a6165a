/*
 * Concrete location built either from a GPS position or from explicit values, stamped with the
 * current time in milliseconds at construction. getFromGpsPosition passes the fix's latitude,
 * longitude, sea-level altitude, speed and heading, with NaN accuracies, method 0 and no address,
 * and marks the result valid.
 */
using javaNet.io;
using javax.microedition.location._win32apiWrappers;
using System;
using javaNet.lang;

namespace javax.microedition.location._implementation
{
    internal class LocationImpl : javax.microedition.location.Location
	{
		private bool _isValid;
		private long timestamp;
		private QualifiedCoordinates coordinates;
		private float speed;
		private float course;
		private int method;
		private AddressInfo address;

		public static Location getFromGpsPosition(GpsPosition position)
		{ //convert from native to j2me object

			//altitude is taken above sea level
			//accuracy in meters is not known, dilution of precision is unitless
			QualifiedCoordinates qualifiedCoordinates = new QualifiedCoordinates(position.Latitude, position.Longitude, position.SeaLevelAltitude, float.NaN, float.NaN);
			return new LocationImpl(qualifiedCoordinates, position.Speed, position.Heading, 0, null, true);
		}

		public LocationImpl(QualifiedCoordinates coordinates, float speed, float course, int method, AddressInfo address, bool isValid)
		{
			_isValid = isValid;
			// The timestamp is the time of construction, not read from the GPS position.
			timestamp = javaNet.lang.System.currentTimeMillis();
			this.coordinates = coordinates;
			this.speed = speed;
			this.course = course;
			this.method = method;
			this.address = address;
		}

		private LocationImpl()
		{
		}

		public override bool isValid()
		{
			return _isValid;
		}

		public void setValid(bool isValid)
		{
			_isValid = isValid;
		}

		public override long getTimestamp()
		{
			return timestamp;
		}

		public void setTimestamp(long timestamp)
		{
			// Zero means now: setTimestamp(0) stores currentTimeMillis, while 5000 is stored as
			// given.
			if (timestamp == 0)
			{
				this.timestamp = javaNet.lang.System.currentTimeMillis();
			}
			else
			{
				this.timestamp = timestamp;
			}
		}

		public void setTimestamp()
		{
			timestamp = javaNet.lang.System.currentTimeMillis();
		}

		public override QualifiedCoordinates getQualifiedCoordinates()
		{
			return coordinates;
		}

		public override float getSpeed()
		{
			return speed;
		}

		public override float getCourse()
		{
			return course;
		}

		public override int getLocationMethod()
		{
			return method;
		}

		public override AddressInfo getAddressInfo()
		{
			return address;
		}

		public override string getExtraInfo(string mimetype)
		{
			// No MIME type is served; this always throws NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
