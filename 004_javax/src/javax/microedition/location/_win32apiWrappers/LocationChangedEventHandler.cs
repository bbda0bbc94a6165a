/*
 * Delegate for location change events that carry a LocationChangedEventArgs payload.
 */
using System;

namespace javax.microedition.location._win32apiWrappers
{
    using DWORD = UInt32;

    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);
}
