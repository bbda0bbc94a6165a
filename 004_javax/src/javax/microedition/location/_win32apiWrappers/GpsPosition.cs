using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// One reading of the GPS intermediate driver: the fields LocationImpl turns into a Location.
    /// </summary>
    public class GpsPosition
    {
        public double Latitude;
        public double Longitude;
        public float SeaLevelAltitude;
        public float HorizontalDilutionOfPrecision;
        public float VerticalDilutionOfPrecision;
        public float Speed;
        public float Heading;
    }
}
