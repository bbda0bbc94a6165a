/*
 * Declares two exception types, each with an empty constructor and one that passes a message to
 * System.Exception.
 */
using System;

namespace javaNet.io
{
    public class UnsupportedEncodingException : System.Exception
    {
        public UnsupportedEncodingException() { }
        public UnsupportedEncodingException(string str) : base(str) { }
    }

    public class InterruptedIOException : System.Exception
    {
        public InterruptedIOException() { }
        public InterruptedIOException(string str) : base(str) { }
    }
}
