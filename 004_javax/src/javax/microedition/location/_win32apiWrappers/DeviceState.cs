using System;
using System.Runtime.InteropServices;

namespace javax.microedition.location._win32apiWrappers
{
    using DWORD = UInt32;

    /// <summary>
    /// Raised when the GPS device state changes.
    /// </summary>
    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    /// <summary>
    /// The state of the GPS intermediate driver and of its device, laid out as gpsapi.dll's
    /// GPS_DEVICE, which GPSGetDeviceState fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class GpsDeviceState
    {
        internal DWORD dwVersion = 1;
        internal DWORD dwSize = (DWORD)Marshal.SizeOf(typeof(GpsDeviceState));
        internal GpsServiceState serviceState;
        internal GpsServiceState deviceState;
        internal FileTime ftLastDataReceived;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        internal string szGPSDriverPrefix;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        internal string szGPSMultiplexPrefix;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        internal string szGPSFriendlyName;
    }
}
