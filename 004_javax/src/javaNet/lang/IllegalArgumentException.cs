using System;

namespace javaNet.lang
{
    /// <summary>
    /// Thrown for an argument outside what a method accepts.
    /// </summary>
    public class IllegalArgumentException : ArgumentException
    {
        public IllegalArgumentException() {}
        public IllegalArgumentException(string s) : base(s) {}
    }
}
