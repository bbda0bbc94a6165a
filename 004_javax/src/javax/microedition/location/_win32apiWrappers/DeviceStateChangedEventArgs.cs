using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// Carries the new state of a GPS device state change.
    /// </summary>
    public class DeviceStateChangedEventArgs : EventArgs
    {
    }
}
