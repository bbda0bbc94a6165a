/*
 * Gives a single shared default time zone, created lazily, that reports the host machine's current
 * zone. Lookups by ID ignore the ID and return that default. TimeZoneImpl derives its offset,
 * daylight flag and a "GMT+hh:mm" style ID from System.TimeZone.CurrentTimeZone, always measured
 * at the moment of the call.
 */
using System;

namespace javaNet.util
{
    public abstract class TimeZone
    {
        private static object _lock = new object();
        /// <summary>
        /// Stays null until getDefault succeeds; Calendar's constructor throws while it is null.
        /// </summary>
        private static TimeZoneImpl defaultZone = null;

        public TimeZone()
        {
        }

        public virtual string getID()
        {
            return null;
        }

        /// <summary>
        /// Any non-null ID yields the default zone.
        /// </summary>
        public static TimeZone getTimeZone(string ID)
        {
            if (ID == null)
            {
                throw new NullReferenceException();
            }

            return TimeZone.getDefault();
        }

        public static TimeZone getDefault()
        {
            // lazily creates the singleton; the lock only guards its creation.
            if (defaultZone == null)
            {
                lock (_lock)
                {
                    if (defaultZone == null)
                    {
                        // A failed construction is swallowed, leaving the field null, so the
                        // caller gets null and a later call tries again.
                        try
                        {
                            defaultZone = new TimeZoneImpl();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return defaultZone;
        }

        public abstract int getRawOffset();
        public abstract bool useDaylightTime();
    }

    public class TimeZoneImpl : TimeZone
    {
        const System.String GMT_ID = "GMT";
        const int GMT_ID_LENGTH = 3;
        const int DOM_MODE = 1;
        const int DOW_IN_MONTH_MODE = 2;
        const int DOW_GE_DOM_MODE = 3;
        const int DOW_LE_DOM_MODE = 4;
        const int ONE_MINUTE = 60000;
        const int ONE_HOUR = 3600000;
        const int ONE_DAY = 86400000;

        private System.TimeZone _timeZone;

        public TimeZoneImpl()
            : base()
        {
            _timeZone = System.TimeZone.CurrentTimeZone;
        }

        /// <summary>
        /// Uses the host zone's offset at this instant, so during daylight saving the daylight
        /// shift is included.
        /// </summary>
        public override int getRawOffset()
        {
            return Convert.ToInt32(_timeZone.GetUtcOffset(DateTime.Now).TotalMilliseconds);
        }

        public override bool useDaylightTime()
        {
            return _timeZone.IsDaylightSavingTime(DateTime.Now);
        }

        public override String getID()
        {
            // Capacity 9 is the length of the full form, such as "GMT+05:30".
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(9);

            Int32 offset = getRawOffset();
            // The offset is made positive for the digits, and the sign is written separately. For
            // example, -19,800,000 ms gives -330 minutes, then 330, then 5 hours and 30 minutes,
            // so the ID is "GMT-05:30".
            Int32 fraction = offset / ONE_MINUTE;
            fraction = fraction < 0 ? -fraction : fraction;
            Int32 hours = fraction / 60;
            fraction = fraction % 60;

            buffer.Append(GMT_ID);
            if (offset < 0)
            {
                buffer.Append('-');
            }
            else
            {
                buffer.Append('+');
            }
            buffer.Append((hours < 10) ? "0" : "");
            buffer.Append(hours);
            buffer.Append(":");
            buffer.Append((fraction < 10) ? "0" : "");
            buffer.Append(fraction);
            return buffer.ToString();
        }
    }
}
