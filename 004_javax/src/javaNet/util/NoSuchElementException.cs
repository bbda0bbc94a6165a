/*
 * Exception for reading past the end of an enumeration; the no-argument form supplies a default
 * message.
 */
using System;

namespace javaNet.util
{
    public class NoSuchElementException : SystemException
    {
        public NoSuchElementException() : base("there are no more elements in the enumeration.")
        {
        }

        public NoSuchElementException(string mes) : base(mes)
        {
        }
    }
}
