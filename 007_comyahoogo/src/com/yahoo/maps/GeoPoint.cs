/*
 * Holds one map position in degrees with optional course, accuracy, speed, zoom level and cached
 * tile coordinate; each constructor sets a different subset and leaves the rest at zero or null,
 * and isValid and Equals look only at latitude and longitude.
 */
using System;

namespace com.yahoo.maps
{
	///<summary>
	/// Define a point on a map.
	///</summary>
	public class GeoPoint
	{
		internal const int MBOOSTER_MAX_INSTANCES = 50;
		public int m_zoomLevel;
		public double m_lat;
		public double m_lon;
		public float m_course; //orientation, azimuth
		public int m_accuracy;
		public float m_speed;
		public TileCoord m_tc = null;
		private const int MAX_LAT = 90;
		private const int MAX_LON = 180;

		public GeoPoint(double latitude, double longitude, float course, int accuracy)
		{
			m_lat = latitude;
			m_lon = longitude;
			m_course = course;
			m_accuracy = accuracy;
		}

		public GeoPoint(double latitude, double longitude, float course, float speed)
		{
			m_lat = latitude;
			m_lon = longitude;
			m_course = course;
			m_speed = speed;
		}

		public GeoPoint()
		{
		}

		/// <summary>
		/// Bounds are strict: a latitude of exactly 90 or a longitude of exactly 180 fails, while
		/// the zero defaults pass.
		/// </summary>
		public virtual bool isValid()
		{
			return m_lat < MAX_LAT && m_lat > -MAX_LAT && m_lon < MAX_LON && m_lon > -MAX_LON;
		}

		/// <summary>
		/// A null string leaves that coordinate at 0.
		/// </summary>
		public GeoPoint(string lat, string lon, int acc)
		{
			if (lat != null)
			{
				m_lat = javaNet.lang.Double.parseDouble(lat);
			}
			if (lon != null)
			{
				m_lon = javaNet.lang.Double.parseDouble(lon);
			}
			m_accuracy = acc;
		}

		public virtual bool Equals(GeoPoint mpoint)
		{
			if (mpoint.m_lat == m_lat && mpoint.m_lon == m_lon)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override string ToString()
		{
			return "Lat:" + m_lat + ", Lon:" + m_lon;
		}
	}
}
