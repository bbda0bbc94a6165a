/*
 * Raised by CEDBInterop.ProcessResultCode for status code 1, and catchable as
 * RecordStoreException.
 */
namespace javax.microedition.rms
{
    public class InvalidRecordIDException : RecordStoreException
    {
        public InvalidRecordIDException()
        {
        }

        public InvalidRecordIDException(string s) : base(s)
        {
        }
    }
}
