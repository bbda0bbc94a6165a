/*
 * Exception thrown by the range checks in StringBuffer's delete, getChars and setLength.
 */
using System;

namespace javaNet.lang
{
    public class StringIndexOutOfBoundsException : Exception
    {
        public StringIndexOutOfBoundsException() {}
        public StringIndexOutOfBoundsException(string s) : base(s) {}
    }
}
