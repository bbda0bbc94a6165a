/*
 * Date and time held as eight short fields, year through millisecond; because this is a struct,
 * their order sets its default sequential layout.
 */
namespace javax.microedition.location._win32apiWrappers
{
    internal struct SystemTime
    {
        #region Members

        internal short year;
        internal short month;
        internal short dayOfWeek;
        internal short day;
        internal short hour;
        internal short minute;
        internal short second;
        internal short millisecond;

        #endregion Members
    }
}
