namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// The type of GPS fix available.
    /// </summary>
    internal enum FixType
    {
        /// <summary>
        /// XyD is a two-dimensional fix, XyzD adds altitude.
        /// </summary>
        Unknown = 0,
        XyD = 1,
        XyzD = 2
    }
}
