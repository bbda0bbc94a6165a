/*
 * Raised by CEDBInterop.ProcessResultCode for status code 3, and derives from
 * RecordStoreException.
 */
namespace javax.microedition.rms
{
    public class RecordStoreFullException : RecordStoreException
    {
        public RecordStoreFullException()
        {
        }

        public RecordStoreFullException(string s) : base(s)
        {
        }
    }
}
