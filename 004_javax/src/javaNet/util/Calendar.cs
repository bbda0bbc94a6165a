using System;
using System.Collections;

namespace javaNet.util
{
    /// <summary>
    /// Java ME style calendar backed by .NET. The time is kept as a UTC DateTime inside _fields
    /// under the _calendar key. Field reads and writes convert to local time first, so every field
    /// value is local wall-clock time.
    /// </summary>
    public class Calendar
    {
        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * year.
		 */
        public const int YEAR = 1;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * month.  The first month of the year is JANUARY.
		 *
		 * @see #JANUARY
		 * @see #FEBRUARY
		 * @see #MARCH
		 * @see #APRIL
		 * @see #MAY
		 * @see #JUNE
		 * @see #JULY
		 * @see #AUGUST
		 * @see #SEPTEMBER
		 * @see #OCTOBER
		 * @see #NOVEMBER
		 * @see #DECEMBER
		 */
        public const int MONTH = 2;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * day of the month.  This is a synonym for DAY_OF_MONTH.
		 * The first day of the month has value 1.
		 *
		 * @see #DAY_OF_MONTH
		 */
        public const int DATE = 5;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * day of the month.  This is a synonym for DATE.
		 * The first day of the month has value 1.
		 *
		 * @see #DATE
		 */
        public const int DAY_OF_MONTH = 5;

        /** Field number for <code>get</code> and <code>set</code> indicating the day 
		 * number within the current year.  The first day of the year has
		 * value 1.
		 */
        public const int DAY_OF_YEAR = 4;

        /** Field number for <code>get</code> and <code>set</code> indicating the day 
		 * of the week.  This field takes values SUNDAY,
		 * MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, and SATURDAY.
		 *
		 * @see #SUNDAY
		 * @see #MONDAY
		 * @see #TUESDAY
		 * @see #WEDNESDAY
		 * @see #THURSDAY
		 * @see #FRIDAY
		 * @see #SATURDAY
		 */
        public const int DAY_OF_WEEK = 7;

        /** Field number for <code>get</code> and <code>set</code> indicating
		 * whether the <code>HOUR</code> is before or after noon.
		 * E.g., at 10:04:15.250 PM the <code>AM_PM</code> is <code>PM</code>.
		 *
		 * @see #AM
		 * @see #PM
		 * @see #HOUR
		 */
        public const int AM_PM = 9;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * hour of the morning or afternoon.  <code>HOUR</code> is used for the
		 * 12-hour clock.  E.g., at 10:04:15.250 PM the 
		 * <code>HOUR</code> is 10.
		 *
		 * @see #AM_PM
		 * @see #HOUR_OF_DAY
		 */
        public const int HOUR = 10;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * hour of the day.  <code>HOUR_OF_DAY</code> is used for the 24-hour clock.
		 * E.g., at 10:04:15.250 PM the <code>HOUR_OF_DAY</code> is 22.  
		 *
		 * @see #HOUR
		 */
        public const int HOUR_OF_DAY = 11;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * minute within the hour.  
		 * E.g., at 10:04:15.250 PM the <code>MINUTE</code> is 4.
		 */
        public const int MINUTE = 12;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * second within the minute.  
		 * E.g., at 10:04:15.250 PM the <code>SECOND</code> is 15.
		 */
        public const int SECOND = 13;

        /** Field number for <code>get</code> and <code>set</code> indicating the
		 * millisecond within the second.  
		 * E.g., at 10:04:15.250 PM the <code>MILLISECOND</code> is 250.
		 */
        public const int MILLISECOND = 14;

        /** Value of the {@link #DAY_OF_WEEK} field indicating
		 * Sunday.
		 */
        public const int SUNDAY = 1;

        /* Value of the {@link #DAY_OF_WEEK} field indicating
		 * Monday.
		 */
        public const int MONDAY = 2;

        /** Value of the {@link #DAY_OF_WEEK} field indicating
		 * Tuesday.
		 */
        public const int TUESDAY = 3;

        /** Value of the {@link #DAY_OF_WEEK} field indicating
		 * Wednesday.
		 */
        public const int WEDNESDAY = 4;

        /** Value of the {@link #DAY_OF_WEEK} field indicating
		 * Thursday.
		 */
        public const int THURSDAY = 5;

        /** Value of the {@link #DAY_OF_WEEK} field indicating
		 * Friday.
		 */
        public const int FRIDAY = 6;

        /** Value of the {@link #DAY_OF_WEEK} field indicating
		 * Saturday.
		 */
        public const int SATURDAY = 7;

        /** Value of the {@link #MONTH} field indicating the 
		 * first month of the year in the Gregorian and Julian calendars.
		 */
        public const int JANUARY = 0;

        /** Value of the {@link #MONTH} field indicating the 
		 * second month of the year in the Gregorian and Julian calendars.
		 */
        public const int FEBRUARY = 1;

        /** Value of the {@link #MONTH} field indicating the 
		 * third month of the year in the Gregorian and Julian calendars.
		 */
        public const int MARCH = 2;

        /** Value of the {@link #MONTH} field indicating the 
		 * fourth month of the year in the Gregorian and Julian calendars.
		 */
        public const int APRIL = 3;

        /** Value of the {@link #MONTH} field indicating the 
		 * fifth month of the year in the Gregorian and Julian calendars.
		 */
        public const int MAY = 4;

        /** Value of the {@link #MONTH} field indicating the 
		 * sixth month of the year in the Gregorian and Julian calendars.
		 */
        public const int JUNE = 5;

        /** Value of the {@link #MONTH} field indicating the 
		 * seventh month of the year in the Gregorian and Julian calendars.
		 */
        public const int JULY = 6;

        /** Value of the {@link #MONTH} field indicating the 
		 * eighth month of the year in the Gregorian and Julian calendars.
		 */
        public const int AUGUST = 7;

        /** Value of the {@link #MONTH} field indicating the 
		 * ninth month of the year in the Gregorian and Julian calendars.
		 */
        public const int SEPTEMBER = 8;

        /** Value of the {@link #MONTH} field indicating the 
		 * tenth month of the year in the Gregorian and Julian calendars.
		 */
        public const int OCTOBER = 9;

        /** Value of the {@link #MONTH} field indicating the 
		 * eleventh month of the year in the Gregorian and Julian calendars.
		 */
        public const int NOVEMBER = 10;

        /** Value of the {@link #MONTH} field indicating the 
		 * twelfth month of the year in the Gregorian and Julian calendars.
		 */
        public const int DECEMBER = 11;

        /** Value of the {@link #AM_PM} field indicating the 
		 * period of the day from midnight to just before noon.
		 */
        public const int AM = 0;

        /** Value of the {@link #AM_PM} field indicating the 
		 * period of the day from noon to just before midnight.
		 */
        public const int PM = 1;

        /// <summary>
        /// Set only from TimeZone.getDefault(). setTimeZone never changes it, so it always stays
        /// the default zone.
        /// </summary>
        private TimeZone zone;
        /// <summary>
        /// Holds at most one CalendarProperties entry per System.Globalization.Calendar key. This
        /// instance only ever uses _calendar as its key.
        /// </summary>
        protected CalendarHashTable _fields = new CalendarHashTable();
        /// <summary>
        /// Used only as the key into _fields. Each Calendar creates its own instance, so two
        /// Calendar objects never share an entry.
        /// </summary>
        protected System.Globalization.Calendar _calendar = new System.Globalization.GregorianCalendar();

        /**
		 * Constructs a calendar using the default time zone, set to the
		 * current time.  <b>Most applications should <i>not</i>
		 * use this constructor, but should instead call <code>getInstance</code>.</b>
		 *
		 * @see #getInstance
		 */
        protected Calendar()
        {
            // TimeZone.getDefault returns null when building the default zone failed. Throwing
            // here lets getInstance report that as a null result.
            zone = TimeZone.getDefault();
            if (zone == null)
            {
                throw new System.Exception();
            }

            // The millisecond value is turned into a DateTime by convertFromUnixTime and stored as
            // the UTC instant.
            setTimeInMillis(javaNet.lang.System.currentTimeMillis());
        }

        public Date getTime()
        {
            // The stored value is UTC and is converted to local time before wrapping. Date.getTime
            // later turns it back into epoch milliseconds through convertToUnixTime.
            return new Date(_fields.GetDateTime(_calendar).ToLocalTime());
        }

        public void setTime(Date date)
        {
            // A null date throws NullReferenceException here, before any state changes.
            _fields.SetTimeInMilliseconds(_calendar, date.getTime());
        }

        /** Returns a <code>Calendar</code> using the default time zone and locale.
		 * @return a <code>Calendar</code>
		 */
        public static Calendar getInstance()
        {
            // Any failure in the constructor is swallowed, so callers must check for null rather
            // than catch an exception.
            try
            {
                return new Calendar();
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        /** Returns a <code>Calendar</code> with the given timezone, set to the
		 * current time.  Only the default time zone is supported.
		 * @return a <code>Calendar</code>
		 */
        public static Calendar getInstance(TimeZone zone)
        {
            // When getInstance returns null, the next line throws NullReferenceException.
            Calendar cal = getInstance();
            // Throws unless zone equals the default zone. Only the default zone is accepted.
            cal.setTimeZone(zone);
            return cal;
        }

        /** Gets this <code>Calendar</code>'s time as milliseconds.
		 *
		 * @return the current time as UTC milliseconds from the epoch.
		 */
        protected internal long getTimeInMillis()
        {
            // Round trip through Date, which converts local time back to epoch milliseconds.
            return getTime().getTime();
        }

        /** Sets this <code>Calendar</code>'s current time from the given long value.
		 * @param millis the new time in UTC milliseconds from the epoch.
		 */
        protected internal void setTimeInMillis(long millis)
        {
            _fields.SetTimeInMilliseconds(_calendar, millis);
        }

        /** Gets the value for a given time field.
		 * @param field the given time field.
		 * @return the value for the given time field.
		 */
        public int get(int field)
        {
            // Fields with no case in CalendarHashTable.Get, such as the unused numbers 3, 6 and 8,
            // read as 0.
            return _fields.Get(_calendar, field);
        }

        /**
		 * Sets the time field with the given value.
		 * @param field the given time field.
		 * @param value the value to be set for the given time field.
		 */
        public void set(int field, int value)
        {
            // Out-of-range values roll over instead of failing, because each field is applied as
            // an offset. For example, DAY_OF_MONTH 32 in January gives 1 February. Unknown fields
            // leave the time unchanged.
            _fields.Set(_calendar, field, value);
        }

        /**
		 * Overrides Object.equals
		 */
        public override bool Equals(object obj)
        {
            if (this == obj) return true;

            Calendar cal = obj as Calendar;
            if (cal == null) return false;

            // Both the instant and the zone must match. Zones are compared with Equals, not by ID
            // string.
            return getTimeInMillis() == cal.getTimeInMillis()
                // Don't check the actual zone ID.  "GMT" and "GMT+00:00"
                // are semantically equal.
                && zone.Equals(cal.zone);
        }

        public override int GetHashCode()
        {
            return getTimeInMillis().GetHashCode();
        }

        /**
		 * Returns whether this Calendar represents a time before the
		 * time represented by the specified Object.  This method is equivalent
		 * to:<pre>
		 *         compareTo(when) &lt; 0
		 * </pre>if and only if <code>when</code> is a <code>Calendar</code>.  Otherwise,
		 * the method returns <code>false</code>.
		 * @param when the Object to be compared
		 * @return <code>true</code> if the time of this <code>Calendar</code> is before 
		 *	the time represented by <code>when</code>; <code>false</code> otherwise.
		 */
        public bool before(object when)
        {
            // A null or non-Calendar argument gives false rather than an exception.
            return when is Calendar &&
                getTimeInMillis() < ((Calendar)when).getTimeInMillis();
        }

        /**
		 * Returns whether this Calendar represents a time after the
		 * time represented by the specified Object.  This method is equivalent
		 * to:<pre>
		 *         compareTo(when) &gt; 0
		 * </pre>
		 * if and only if <code>when</code> is a <code>Calendar</code>.  Otherwise,
		 * the method returns <code>false</code>.
		 * @param when the Object to be compared
		 * @return <code>true</code> if the time of this Calendar is after
		 *	the time represented by <code>when</code>; <code>false</code> otherwise.
		 */
        public bool after(object when)
        {
            return when is Calendar &&
                getTimeInMillis() > ((Calendar)when).getTimeInMillis();
        }

        /// <summary>
        /// A null value throws NullReferenceException on the Equals call.
        /// </summary>
        public void setTimeZone(TimeZone value)
        {
            // for the moment only support DEFAULT TimeZone.
            if (value.Equals(TimeZone.getDefault()))
                return;

            throw new System.Exception("setTimeZone not implemented");
        }

        public TimeZone getTimeZone()
        {
            return zone;
        }

        /// <summary>
        /// Per-calendar state store. Every accessor lazily adds an entry set to DateTime.UtcNow
        /// when none exists, then calls itself once more, which now finds the entry.
        /// </summary>
        protected class CalendarHashTable : System.Collections.Hashtable
        {
            private class CalendarProperties
            {
                public System.DateTime dateTime;
                public System.Globalization.DateTimeFormatInfo dateTimeFormat;
            }

            /// <summary>
            /// A first read with no entry yields the current UTC time.
            /// </summary>
            public System.DateTime GetDateTime(System.Globalization.Calendar calendar)
            {
                if (this[calendar] != null)
                {
                    return ((CalendarProperties)this[calendar]).dateTime;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                this.Add(calendar, properties);

                return GetDateTime(calendar);
            }

            public void SetDateTime(System.Globalization.Calendar calendar, System.DateTime date)
            {
                if (this[calendar] != null)
                {
                    ((CalendarProperties)this[calendar]).dateTime = date;
                    return;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = date;
                this.Add(calendar, properties);
            }

            /// <summary>
            /// milliseconds counts from the Unix epoch and is stored as a UTC DateTime.
            /// </summary>
            public void SetTimeInMilliseconds(System.Globalization.Calendar calendar, long milliseconds)
            {
                if (this[calendar] != null)
                {
                    ((CalendarProperties)this[calendar]).dateTime = JavaXNet10.ConvertUtils.DateTimeTools.convertFromUnixTime(milliseconds);
                    return;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = JavaXNet10.ConvertUtils.DateTimeTools.convertFromUnixTime(milliseconds);
                this.Add(calendar, properties);
            }

            public void Set(System.Globalization.Calendar calendar, int field, int fieldValue)
            {
                if (this[calendar] != null)
                {
                    // Arithmetic is done in local time and stored back as UTC. A change that
                    // crosses a daylight-saving boundary keeps the local field value, not the UTC
                    // one.
                    System.DateTime value = ((CalendarProperties)this[calendar]).dateTime.ToLocalTime();
                    switch (field)
                    {
                        case Calendar.DAY_OF_WEEK:
                            // Java weekdays run 1 to 7 with Sunday = 1, while DayOfWeek runs 0 to
                            // 6. The move stays inside the Sunday-based week. For example, setting
                            // MONDAY (2) on a Wednesday (3) adds (2-1)-3 = -2 days.
                            value = value.AddDays((fieldValue - 1) - (int)value.DayOfWeek);
                            break;
                        case Calendar.DAY_OF_YEAR:
                            value = value.AddDays(fieldValue - value.DayOfYear);
                            break;
                        case Calendar.DAY_OF_MONTH:
                            value = value.AddDays(fieldValue - value.Day);
                            break;
                        case Calendar.HOUR:
                        case Calendar.HOUR_OF_DAY:
                            // HOUR and HOUR_OF_DAY are both treated as 24-hour values, so HOUR 3
                            // gives 03:00 whatever AM_PM was.
                            value = value.AddHours(fieldValue - value.Hour);
                            break;
                        case Calendar.MILLISECOND:
                            value = value.AddMilliseconds(fieldValue - value.Millisecond);
                            break;
                        case Calendar.MINUTE:
                            value = value.AddMinutes(fieldValue - value.Minute);
                            break;
                        case Calendar.MONTH:
                            // MONTH is 0-based and DateTime.Month is 1-based. MARCH (2) targets
                            // month 3. AddMonths clamps the day, so 31 January set to FEBRUARY
                            // becomes 28 or 29 February.
                            value = value.AddMonths(fieldValue + 1 - value.Month);
                            break;
                        case Calendar.SECOND:
                            value = value.AddSeconds(fieldValue - value.Second);
                            break;
                        case Calendar.YEAR:
                            // AddYears turns 29 February into 28 February when the target year is
                            // not a leap year.
                            value = value.AddYears(fieldValue - value.Year);
                            break;
                    }
                    ((CalendarProperties)this[calendar]).dateTime = value.ToUniversalTime();

                    return;
                }

                // No entry exists yet. Seed it with the current UTC time, then apply the field
                // through the branch above.
                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                this.Add(calendar, properties);

                this.Set(calendar, field, fieldValue);
            }

            public void Set(System.Globalization.Calendar calendar, int year, int month, int day)
            {
                if (this[calendar] != null)
                {
                    // Order matters: year, then month, then day. A month change may clamp the day
                    // first, and setting the day last gives the requested day.
                    this.Set(calendar, Calendar.YEAR, year);
                    this.Set(calendar, Calendar.MONTH, month);
                    this.Set(calendar, Calendar.DAY_OF_MONTH, day);

                    return;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                this.Add(calendar, properties);

                this.Set(calendar, year, month, day);
            }

            public void Set(System.Globalization.Calendar calendar, int year, int month, int day, int hour, int minute)
            {
                if (this[calendar] != null)
                {
                    this.Set(calendar, Calendar.YEAR, year);
                    this.Set(calendar, Calendar.MONTH, month);
                    this.Set(calendar, Calendar.DAY_OF_MONTH, day);
                    this.Set(calendar, Calendar.HOUR_OF_DAY, hour);
                    this.Set(calendar, Calendar.MINUTE, minute);

                    return;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                this.Add(calendar, properties);

                this.Set(calendar, year, month, day, hour, minute);
            }

            public void Set(System.Globalization.Calendar calendar, int year, int month, int day, int hour, int minute, int second)
            {
                if (this[calendar] != null)
                {
                    this.Set(calendar, Calendar.YEAR, year);
                    this.Set(calendar, Calendar.MONTH, month);
                    this.Set(calendar, Calendar.DAY_OF_MONTH, day);
                    this.Set(calendar, Calendar.HOUR_OF_DAY, hour);
                    this.Set(calendar, Calendar.MINUTE, minute);
                    this.Set(calendar, Calendar.SECOND, second);

                    return;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                this.Add(calendar, properties);

                this.Set(calendar, year, month, day, hour, minute, second);
            }

            public int Get(System.Globalization.Calendar calendar, int field)
            {
                if (this[calendar] != null)
                {
                    int val;
                    // Fields are read in local time, matching how Set applies them.
                    System.DateTime value = ((CalendarProperties)this[calendar]).dateTime.ToLocalTime();
                    switch (field)
                    {
                        case DAY_OF_MONTH:
                            return value.Day;

                        case HOUR:
                            val = value.Hour;
                            // Values run 0 to 11: midnight and noon give 0, 13:00 gives 1.
                            if (val < 12)
                                return val;
                            else
                                return val - 12;

                        case MILLISECOND:
                            return value.Millisecond;
                        case MINUTE:
                            return value.Minute;
                        case MONTH:
                            // Converts the 1-based DateTime month to the 0-based Java MONTH.
                            return value.Month - 1;
                        case SECOND:
                            return value.Second;
                        case YEAR:
                            return value.Year;
                        case DAY_OF_YEAR:
                            return value.DayOfYear;
                        case DAY_OF_WEEK:
                            // Shifts DayOfWeek (Sunday = 0) to the Java value (Sunday = 1).
                            return (int)value.DayOfWeek + 1;
                        case HOUR_OF_DAY:
                            return value.Hour;
                        case AM_PM:
                            val = value.Hour;
                            // Hours 0 to 11 are AM (0), and 12 to 23 are PM (1).
                            if (val < 12)
                                return AM;
                            else
                                return PM;

                        default:
                            // Unknown field numbers read as 0 rather than throwing.
                            return 0;
                    }
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                this.Add(calendar, properties);

                return this.Get(calendar, field);
            }

            /// <summary>
            /// Defaults to Sunday when no format info has been set for this calendar.
            /// </summary>
            public System.DayOfWeek GetFirstDayOfWeek(System.Globalization.Calendar calendar)
            {
                if (this[calendar] != null)
                {
                    if (((CalendarProperties)this[calendar]).dateTimeFormat == null)
                    {
                        ((CalendarProperties)this[calendar]).dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                        ((CalendarProperties)this[calendar]).dateTimeFormat.FirstDayOfWeek = System.DayOfWeek.Sunday;
                    }

                    return ((CalendarProperties)this[calendar]).dateTimeFormat.FirstDayOfWeek;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                // The new entry is created with Sunday already set, so the recursive call takes
                // the existing-entry branch.
                properties.dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                properties.dateTimeFormat.FirstDayOfWeek = System.DayOfWeek.Sunday;
                this.Add(calendar, properties);

                return this.GetFirstDayOfWeek(calendar);
            }

            /// <summary>
            /// Creates the format info on demand and keeps any dateTime already stored.
            /// </summary>
            public void SetFirstDayOfWeek(System.Globalization.Calendar calendar, System.DayOfWeek firstDayOfWeek)
            {
                if (this[calendar] != null)
                {
                    if (((CalendarProperties)this[calendar]).dateTimeFormat == null)
                    {
                        ((CalendarProperties)this[calendar]).dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                    }
                    ((CalendarProperties)this[calendar]).dateTimeFormat.FirstDayOfWeek = firstDayOfWeek;

                    return;
                }

                CalendarProperties properties = new CalendarProperties();
                properties.dateTime = System.DateTime.UtcNow;
                properties.dateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                this.Add(calendar, properties);

                SetFirstDayOfWeek(calendar, firstDayOfWeek);
            }

            /// <summary>
            /// Drops the whole entry. The next access starts again from the current UTC time.
            /// </summary>
            public void Clear(System.Globalization.Calendar calendar)
            {
                if (this[calendar] != null)
                {
                    this.Remove(calendar);
                }
            }

            /// <summary>
            /// Resets one field to 0 through Set, so the same rollover rules apply. Does nothing
            /// when no entry exists yet.
            /// </summary>
            public void Clear(System.Globalization.Calendar calendar, int field)
            {
                if (this[calendar] != null)
                {
                    this.Set(calendar, field, 0);
                }
            }
        }
    }
}
