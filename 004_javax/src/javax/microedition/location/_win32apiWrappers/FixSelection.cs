/*
 * Fix selection codes Unknown, Auto and Manual, numbered 0 to 2.
 */
namespace javax.microedition.location._win32apiWrappers
{
    internal enum FixSelection
    {
        Unknown = 0,
        Auto = 1,
        Manual = 2
    }
}
