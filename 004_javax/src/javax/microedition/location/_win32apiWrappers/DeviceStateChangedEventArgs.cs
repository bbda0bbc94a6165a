using System;

namespace javax.microedition.location._win32apiWrappers
{
    /// <summary>
    /// The event data of a GPS device state change: the driver's new state.
    /// </summary>
    public class DeviceStateChangedEventArgs : EventArgs
    {
        public GpsDeviceState DeviceState;

        public DeviceStateChangedEventArgs(GpsDeviceState deviceState)
        {
            DeviceState = deviceState;
        }
    }
}
