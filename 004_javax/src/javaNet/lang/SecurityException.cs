using System;

namespace javaNet.lang
{
    /// <summary>
    /// Thrown when an operation is not permitted, e.g. reading a list opened write-only.
    /// </summary>
    public class SecurityException : Exception
    {
        public SecurityException(string s) : base(s) {}
    }
}
