using System;

namespace JavaXNet10.ConvertUtils
{
	/// <summary>
	/// Converts between DateTime and Java time: milliseconds since 1970-01-01 UTC.
	/// </summary>
	public class DateTimeTools
	{
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// A Local or Unspecified time is taken as local time and converted to UTC first.
		/// </summary>
		public static long convertToUnixTime(DateTime dateTime)
		{
			if (dateTime.Kind != DateTimeKind.Utc)
				dateTime = dateTime.ToUniversalTime();
			return (dateTime.Ticks - UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond;
		}

		/// <summary>
		/// The result is a UTC time.
		/// </summary>
		public static DateTime convertFromUnixTime(long milliseconds)
		{
			return new DateTime(UnixEpoch.Ticks + milliseconds * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
		}
	}
}
