/*
 * Declares an empty internal class in this namespace, with no members.
 */
namespace System.Runtime.CompilerServices
{
    class IsVolatile
    {
    }
}
