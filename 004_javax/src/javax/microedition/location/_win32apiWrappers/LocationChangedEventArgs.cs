using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// The event data of a location change: the driver's new reading.
    /// </summary>
    public class LocationChangedEventArgs : EventArgs
    {
        public GpsPosition Position;

        public LocationChangedEventArgs(GpsPosition position)
        {
            Position = position;
        }
    }
}
