/*
 * Raised by CEDBInterop.ProcessResultCode for status code 5, and derives from
 * RecordStoreException.
 */
namespace javax.microedition.rms
{
    public class RecordStoreNotOpenException : RecordStoreException
    {
        public RecordStoreNotOpenException()
        {
        }

        public RecordStoreNotOpenException(string s) : base(s)
        {
        }
    }
}
