using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// The event data of a location change (nothing here reads it).
    /// </summary>
    public class LocationChangedEventArgs : EventArgs
    {
    }
}
