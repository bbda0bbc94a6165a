/*
 * Base of the record-store exceptions. CEDBInterop.ProcessResultCode throws it for status code 2,
 * and printStackTrace has an empty body.
 */
using System;

namespace javax.microedition.rms
{
    public class RecordStoreException : Exception
    {
        public RecordStoreException()
        {
        }

        public RecordStoreException(string s) : base(s)
        {
        }

        public void printStackTrace()
        {
        }
    }
}
