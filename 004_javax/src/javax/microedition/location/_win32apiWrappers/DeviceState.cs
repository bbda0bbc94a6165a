using System;

namespace javax.microedition.location._win32apiWrappers
{
    using DWORD = UInt32;

    /// <summary>
    /// Raised when the GPS device state changes.
    /// </summary>
    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);
}
