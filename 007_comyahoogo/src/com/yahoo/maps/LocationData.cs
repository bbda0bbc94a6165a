/*
 * Holds one shared record of the latest location fix and provider state, created lazily by
 * getInstance; Provider179 writes it when a valid fix or a state change arrives, and listeners
 * read it back through the getters.
 */
namespace com.yahoo.maps
{
	public class LocationData
	{
		internal const int MBOOSTER_MAX_INSTANCES = 10;

		/// <summary>
		/// Values stored in locationState; Provider179 sets AVAILABLE only after a valid fix, and
		/// the others from provider state changes or Stop.
		/// </summary>
		public const string TEMPORARILY_UNAVAILABLE = "Temporarily unavailable";
		public const string OUT_OF_SERVICE = "Out of Service";
		public const string AVAILABLE = "Available";
		public const string UNKNOWN = "Unknown";
		public const string INITIALIZING = "Initializing";

		private float altitude;
		private double latitude;
		private double longitude;
		private float speed;
		private long timestamp;
		private float course;		
		/// <summary>
		/// Null until setState is first called.
		/// </summary>
		private string locationState;
		private int satellitesInView;
		private int satellitesInUse;

		/// <summary>
		/// Sole instance; the private constructor forces all access through getInstance.
		/// </summary>
		static private LocationData ld = null;
		
		private LocationData()
		{			
		}

		public static LocationData getInstance()
		{
			// Created on the first call with every field at zero or null; later calls return the
			// same object, so all writers and readers share its values.
			if (ld == null)
			{
				ld = new LocationData();
			}
			return ld;
		}

		public virtual void setSatellitesInView(int count)
		{
			satellitesInView = count;
		}

		public virtual int getSatellitesInView()
		{
			return satellitesInView;
		}

		public virtual void setSatellitesInUse(int count)
		{
			satellitesInUse = count;
		}

		public virtual int getSatellitesInUse()
		{
			return satellitesInUse;
		}

		public virtual void setState(string state)
		{
			locationState = state;
		}

		public virtual string getState()
		{
			return locationState;
		}

		public virtual void setAltitude(float alti)
		{
			altitude = alti;
		}

		public virtual float getAltitude()
		{
			return altitude;
		}

		public virtual void setLatitude(double lati)
		{
			latitude = lati;
		}

		public virtual double getLatitude()
		{
			return latitude;
		}

		public virtual void setLongitude(double lon)
		{
			longitude = lon;
		}

		public virtual double getLongitude()
		{
			return longitude;
		}

		public virtual void setSpeed(float sd)
		{
			speed = sd;
		}

		public virtual float getSpeed()
		{
			return speed;
		}

		public virtual void setTimeStamp(long ts)
		{
			timestamp = ts;
		}

		public virtual long getTimeStamp()
		{
			return timestamp;
		}

		public virtual void setCourse(float c)
		{
			course = c;
		}

		public virtual float getCourse()
		{
			return course;
		}
	}
}
