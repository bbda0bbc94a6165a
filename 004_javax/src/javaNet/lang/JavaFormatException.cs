/*
 * FormatException subtype whose single constructor passes its message to the base class.
 */
using System;

namespace javaNet.lang
{
    public class JavaFormatException
        : FormatException
    {
        public JavaFormatException(string mes) : base(mes) { }
    }
}
