/*
 * Fix quality codes Unknown, Gps and DGps, numbered 0 to 2.
 */
namespace javax.microedition.location._win32apiWrappers
{
    internal enum FixQuality
    {
        Unknown = 0,
        Gps = 1,
        DGps = 2
    }
}
