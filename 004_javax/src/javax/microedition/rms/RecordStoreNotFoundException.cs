/*
 * Raised by CEDBInterop.ProcessResultCode for status code 4, and derives from
 * RecordStoreException.
 */
namespace javax.microedition.rms
{
    public class RecordStoreNotFoundException : RecordStoreException
    {
        public RecordStoreNotFoundException()
        {
        }

        public RecordStoreNotFoundException(string s) : base(s)
        {
        }
    }
}
