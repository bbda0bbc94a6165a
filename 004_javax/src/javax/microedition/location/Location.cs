/*
 * Base location whose protected constructor leaves creation to subclasses such as LocationImpl.
 * Each getter returns invalid, 0 or null until a subclass overrides it.
 */
namespace javax.microedition.location
{
	public class Location
	{
		/// <summary>
		/// Each constant is a distinct power of two, so several fit in one getLocationMethod int.
		/// </summary>
		public const int MTE_SATELLITE = 1;
		public const int MTE_TIMEDIFFERENCE = 2;
		public const int MTE_TIMEOFARRIVAL = 4;
		public const int MTE_CELLID = 8;
		public const int MTE_SHORTRANGE = 16;
		public const int MTE_ANGLEOFARRIVAL = 32;
		public const int MTY_TERMINALBASED = 65536;
		public const int MTY_NETWORKBASED = 131072;
		public const int MTA_ASSISTED = 262144;
		public const int MTA_UNASSISTED = 524288;

		protected Location()
		{
		}

		public virtual bool isValid()
		{
			return false;
		}

		public virtual long getTimestamp()
		{
			return 0;
		}

		public virtual QualifiedCoordinates getQualifiedCoordinates()
		{
			return null;
		}

		public virtual float getSpeed()
		{
			return 0;
		}

		public virtual float getCourse()
		{
			return 0;
		}

		public virtual int getLocationMethod()
		{
			return 0;
		}

		public virtual AddressInfo getAddressInfo()
		{
			return null;
		}

		public virtual string getExtraInfo(string mimetype)
		{
			return null;
		}
	}
}
