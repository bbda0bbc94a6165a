/*
 * Wraps a DateTime and converts it to and from a millisecond count through DateTimeTools. Equality
 * and hashing both compare that count, not the stored DateTime itself. The no-argument constructor
 * captures the current UTC time. Calendar.getTime builds a Date from a local-time DateTime through
 * the internal constructor.
 */
using System;

namespace javaNet.util
{
    public class Date
    {
        private DateTime _date;
        protected internal DateTime DotNetDateTime
        {
            get { return _date; }
        }

        protected internal Date(DateTime theDate)
        {
            _date = theDate;
        }

        public Date()
        {
            _date = DateTime.UtcNow;
        }

        public Date(long date)
        {
            setTime(date);
        }

        public long getTime()
        {
            return JavaXNet10.ConvertUtils.DateTimeTools.convertToUnixTime(_date);
        }

        public void setTime(long time)
        {
            _date = JavaXNet10.ConvertUtils.DateTimeTools.convertFromUnixTime(time);
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj is Date && getTime() == ((Date)obj).getTime();
        }

        public override int GetHashCode()
        {
            return getTime().GetHashCode();
        }

        /// <summary>
        /// Formats the stored DateTime as it is, with no zone conversion, using the current
        /// culture's full date-and-time pattern.
        /// </summary>
        public override string ToString()
        {
            return _date.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern);
        }
    }
}
