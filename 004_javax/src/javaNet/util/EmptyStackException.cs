/*
 * Exception that Stack.peek, and so Stack.pop, throw when the stack has no elements.
 */
using System;

namespace javaNet.util
{
    public class EmptyStackException : Exception
    {
        public EmptyStackException() : base()
        {
        }
    }
}
