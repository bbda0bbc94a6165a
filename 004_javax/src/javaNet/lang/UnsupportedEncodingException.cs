/*
 * Exception with a parameterless constructor and one that passes a message to Exception.
 */
using System;

namespace javaNet.lang
{

    public class UnsupportedEncodingException
                            : Exception
    {
        public UnsupportedEncodingException() {}
        public UnsupportedEncodingException(string s) : base(s) {}
    }
}
