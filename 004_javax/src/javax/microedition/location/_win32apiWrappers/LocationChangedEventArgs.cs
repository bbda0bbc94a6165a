using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// Carries the new reading of a location change.
    /// </summary>
    public class LocationChangedEventArgs : EventArgs
    {
    }
}
