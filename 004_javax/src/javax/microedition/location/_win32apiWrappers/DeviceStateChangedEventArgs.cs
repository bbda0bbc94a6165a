using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// The event data of a GPS device state change (nothing here reads it).
    /// </summary>
    public class DeviceStateChangedEventArgs : EventArgs
    {
    }
}
