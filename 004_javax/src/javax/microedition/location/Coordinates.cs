/*
 * Holds a latitude, longitude and altitude, and checks the first two in setters that the
 * constructor also calls, so a bad value throws IllegalArgumentException during construction.
 * distance and both convert methods always throw NotSupportedException; azimuthTo throws
 * NullReferenceException for null and NotSupportedException otherwise.
 */
using System;
using javaNet.lang;

namespace javax.microedition.location
{
	public class Coordinates
	{
		public const int DD_MM = 2;
		public const int DD_MM_SS = 1;
		private double latitude;
		private double longitude;
		private float altitude;

		/// <summary>
		/// The range test comes first. NaN fails every comparison, so it passes that test and is
		/// caught by IsNaN, giving a message ending in "NaN".
		/// </summary>
		private static void checkRange(double val, double minimum, double maximum, string exceptionComment)
		{
			if (val < minimum || val > maximum)
			{
				throw new IllegalArgumentException(exceptionComment + val);
			}
			if (double.IsNaN(val))
			{
				throw new IllegalArgumentException(exceptionComment + "NaN");
			}
		}

		public Coordinates(double latitude, double longitude, float altitude)
		{
			setLatitude(latitude);
			setLongitude(longitude);
			this.altitude = altitude;
		}

		public float azimuthTo(Coordinates to)
		{
			if (to == null)
			{
				throw new NullReferenceException();
			}
			throw new NotSupportedException();
		}

		public static string convert(double coordinate, int outputType)
		{
			throw new NotSupportedException();
		}

		public static double convert(string coordinate)
		{
			throw new NotSupportedException();
		}

		public float distance(Coordinates to)
		{
			throw new NotSupportedException();
		}

		public float getAltitude()
		{
			return altitude;
		}

		public double getLatitude()
		{
			return latitude;
		}

		public double getLongitude()
		{
			return longitude;
		}

		public void setAltitude(float altitude)
		{
			this.altitude = altitude;
		}

		public void setLatitude(double latitude)
		{
			checkRange(latitude, -90.0, 90.0, "Latitude out of range [-90.0, 90]: ");
			this.latitude = latitude;
		}

		public void setLongitude(double longitude)
		{
			checkRange(longitude, -180.0, 180.0, "Longitude out of range [-180.0, 180): ");
			// 180 passes checkRange's closed range, so it is refused here, keeping longitude in
			// [-180, 180); -180 is kept.
			if (longitude == 180.0)
			{
				throw new IllegalArgumentException("Longitude out of range [-180.0, 180): " + longitude);
			}
			this.longitude = longitude;
		}
	}
}
