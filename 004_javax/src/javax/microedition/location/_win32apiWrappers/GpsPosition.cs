/*
 * Lets a GPS reading be marshaled straight into a managed object. With sequential layout each
 * field's offset follows from those before it, so the field order, the field types and the inline
 * array sizes must stay exactly as they are.
 */
using System;
using System.Runtime.InteropServices;

namespace javax.microedition.location._win32apiWrappers
{
    using DWORD = UInt32;

    /// <summary>
    /// One reading of the GPS intermediate driver, laid out as gpsapi.dll's GPS_POSITION, which
    /// GPSGetPosition fills. dwValidFields tells which fields hold data; LocationImpl turns the
    /// public fields into a Location.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class GpsPosition
    {
        internal const DWORD GPS_VALID_LATITUDE = 0x2;
        internal const DWORD GPS_VALID_LONGITUDE = 0x4;
        private const int GPS_MAX_SATELLITES = 12;

        /// <summary>
        /// dwVersion and dwSize lead the layout. dwSize is the marshaled size of the whole class,
        /// with each of the five satellite arrays counted as 12 inline DWORDs rather than as a
        /// reference.
        /// </summary>
        internal DWORD dwVersion = 1;
        internal DWORD dwSize = (DWORD)Marshal.SizeOf(typeof(GpsPosition));
        internal DWORD dwValidFields;
        internal DWORD dwFlags;
        internal SystemTime stUTCTime;
        public double Latitude;
        public double Longitude;
        public float Speed;
        public float Heading;
        internal double dblMagneticVariation;
        public float SeaLevelAltitude;
        internal float flAltitudeWRTEllipsoid;
        internal FixQuality fixQuality;
        internal FixType fixType;
        internal FixSelection selectionType;
        internal float flPositionDilutionOfPrecision;
        public float HorizontalDilutionOfPrecision;
        public float VerticalDilutionOfPrecision;
        internal DWORD dwSatelliteCount;
        /// <summary>
        /// SizeConst makes the marshaler copy GPS_MAX_SATELLITES values in place, and each managed
        /// array is made with that same length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = GPS_MAX_SATELLITES)]
        internal DWORD[] rgdwSatellitesUsedPRNs = new DWORD[GPS_MAX_SATELLITES];
        internal DWORD dwSatellitesInView;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = GPS_MAX_SATELLITES)]
        internal DWORD[] rgdwSatellitesInViewPRNs = new DWORD[GPS_MAX_SATELLITES];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = GPS_MAX_SATELLITES)]
        internal DWORD[] rgdwSatellitesInViewElevation = new DWORD[GPS_MAX_SATELLITES];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = GPS_MAX_SATELLITES)]
        internal DWORD[] rgdwSatellitesInViewAzimuth = new DWORD[GPS_MAX_SATELLITES];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = GPS_MAX_SATELLITES)]
        internal DWORD[] rgdwSatellitesInViewSignalToNoiseRatio = new DWORD[GPS_MAX_SATELLITES];

        /// <summary>
        /// A fix: the reading holds a latitude and a longitude.
        /// </summary>
        internal bool hasFix()
        {
            // Both bits must be set, and any other bits are ignored. For example, 0x6 gives true,
            // 0x2 (latitude only) gives false and 0x7 gives true.
            return (dwValidFields & (GPS_VALID_LATITUDE | GPS_VALID_LONGITUDE)) == (GPS_VALID_LATITUDE | GPS_VALID_LONGITUDE);
        }
    }
}
