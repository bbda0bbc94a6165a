using System;
using System.Runtime.InteropServices;
using System.Threading;
using javax.microedition.location._win32apiWrappers;

namespace javax.microedition.location._implementation
{
    /// <summary>
    /// The provider over the device's GPS intermediate driver (gpsapi.dll). The device is opened
    /// with two events, which the driver sets on each new reading and on each change of its state.
    /// While a listener is set, a thread waits for them and raises LocationChanged and
    /// DeviceStateChanged; the listener hears of them as locationUpdated (fixes only, at most once
    /// an interval) and providerStateChanged (when the state differs from the last one told).
    /// The state is OUT_OF_SERVICE while the driver or its device is not on, TEMPORARILY_UNAVAILABLE
    /// while on without a fix, else AVAILABLE.
    /// </summary>
    internal class LocationProviderImpl : LocationProvider
    {
        private const int MAXIMUM_AGE = 10000;
        private const int DEFAULT_INTERVAL = 1;
        private const int DEFAULT_TIMEOUT = 30;
        // Readings come about once a second: one this close to the end of the interval is in time.
        private const int INTERVAL_SLACK = 500;

        [DllImport("gpsapi.dll")]
        private static extern IntPtr GPSOpenDevice(IntPtr hNewLocationData, IntPtr hDeviceStateChange, string szDeviceName, int dwFlags);

        [DllImport("gpsapi.dll")]
        private static extern int GPSCloseDevice(IntPtr hGPSDevice);

        [DllImport("gpsapi.dll")]
        private static extern int GPSGetPosition(IntPtr hGPSDevice, [In, Out] GpsPosition pGPSPosition, int dwMaximumAge, int dwFlags);

        [DllImport("gpsapi.dll")]
        private static extern int GPSGetDeviceState([In, Out] GpsDeviceState pGPSDevice);

        public event LocationChangedEventHandler LocationChanged;
        public event DeviceStateChangedEventHandler DeviceStateChanged;

        private IntPtr _device = IntPtr.Zero;
        private IntPtr[] _events = new IntPtr[] {
            Win32Interop.CreateEventW(IntPtr.Zero, 0, 0, null), Win32Interop.CreateEventW(IntPtr.Zero, 0, 0, null) };
        private Thread _thread;
        private LocationListener _listener;
        private int _interval;
        private int _lastUpdate;
        private int _lastState;

        /// <summary>
        /// Null when the driver does not answer, or when the criteria asks for an address, which
        /// GPS does not give.
        /// </summary>
        public static LocationProvider getInstanceImpl(Criteria criteria)
        {
            if (criteria != null && criteria.isAddressInfoRequired())
                return null;
            return GPSGetDeviceState(new GpsDeviceState()) == 0 ? new LocationProviderImpl() : null;
        }

        private LocationProviderImpl()
        {
            LocationChanged += new LocationChangedEventHandler(onLocationChanged);
            DeviceStateChanged += new DeviceStateChangedEventHandler(onDeviceStateChanged);
        }

        ~LocationProviderImpl()
        {
            reset();
            Win32Interop.CloseHandle(_events[0]);
            Win32Interop.CloseHandle(_events[1]);
        }

        /// <summary>
        /// The driver's reading, or null when it gives none.
        /// </summary>
        private GpsPosition getPosition()
        {
            lock (this)
            {
                if (_device == IntPtr.Zero)
                    _device = GPSOpenDevice(_events[0], _events[1], null, 0);
                GpsPosition position = new GpsPosition();
                return GPSGetPosition(_device, position, MAXIMUM_AGE, 0) == 0 ? position : null;
            }
        }

        private static int stateOf(GpsDeviceState device, GpsPosition position)
        {
            if (device.serviceState != GpsServiceState.On || device.deviceState != GpsServiceState.On)
                return OUT_OF_SERVICE;
            return position != null && position.hasFix() ? AVAILABLE : TEMPORARILY_UNAVAILABLE;
        }

        public override int getState()
        {
            GpsDeviceState device = new GpsDeviceState();
            if (GPSGetDeviceState(device) != 0)
                return OUT_OF_SERVICE;
            return stateOf(device, getPosition());
        }

        /// <summary>
        /// Waits up to timeout seconds (-1: the default) for a fix.
        /// </summary>
        public override Location getLocation(int timeout)
        {
            int until = Environment.TickCount + (timeout == -1 ? DEFAULT_TIMEOUT : timeout) * 1000;
            GpsPosition position;
            while ((position = getPosition()) == null || !position.hasFix())
            {
                if (Environment.TickCount - until >= 0)
                    throw new LocationException("no fix");
                Thread.Sleep(100);
            }
            return LocationImpl.getFromGpsPosition(position);
        }

        /// <summary>
        /// Stops the listener's thread and closes the device; the next reading opens it again.
        /// </summary>
        public override void reset()
        {
            lock (this)
            {
                stopThread();
                if (_device != IntPtr.Zero)
                    GPSCloseDevice(_device);
                _device = IntPtr.Zero;
            }
        }

        /// <summary>
        /// interval is in seconds: -1 the default, 0 states only. timeout and maxAge are not used.
        /// A null listener stops the calls.
        /// </summary>
        public override void setLocationListener(LocationListener listener, int interval, int timeout, int maxAge)
        {
            lock (this)
            {
                stopThread();
                _listener = listener;
                _interval = interval == -1 ? DEFAULT_INTERVAL : interval;
                if (listener == null)
                    return;
                _lastState = getState();
                _lastUpdate = Environment.TickCount - _interval * 1000;
                _thread = new Thread(new ThreadStart(watch));
                _thread.IsBackground = true;
                _thread.Start();
            }
        }

        /// <summary>
        /// The thread is not joined (it may be the caller, inside a listener): it ends at its next
        /// wake, which the state event brings at once.
        /// </summary>
        private void stopThread()
        {
            if (_thread == null)
                return;
            _thread = null;
            Win32Interop.SetEvent(_events[1]);
        }

        private void watch()
        {
            while (true)
            {
                uint woken = Win32Interop.WaitForMultipleObjects(2, _events, false, Win32Interop.INFINITE);
                if (_thread != Thread.CurrentThread || woken > 1)
                    return;
                if (woken == 0)
                {
                    LocationChanged(this, new LocationChangedEventArgs(getPosition()));
                }
                else
                {
                    GpsDeviceState device = new GpsDeviceState();
                    if (GPSGetDeviceState(device) == 0)
                        DeviceStateChanged(this, new DeviceStateChangedEventArgs(device));
                }
            }
        }

        private void tellState(LocationListener listener, int state)
        {
            if (state == _lastState)
                return;
            _lastState = state;
            listener.providerStateChanged(this, state);
        }

        private void onLocationChanged(object sender, LocationChangedEventArgs args)
        {
            LocationListener listener = _listener;
            GpsDeviceState device = new GpsDeviceState();
            if (listener == null || GPSGetDeviceState(device) != 0)
                return;
            tellState(listener, stateOf(device, args.Position));
            if (args.Position == null || !args.Position.hasFix() || _interval <= 0 || Environment.TickCount - _lastUpdate < _interval * 1000 - INTERVAL_SLACK)
                return;
            _lastUpdate = Environment.TickCount;
            listener.locationUpdated(this, LocationImpl.getFromGpsPosition(args.Position));
        }

        private void onDeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            LocationListener listener = _listener;
            if (listener != null)
                tellState(listener, stateOf(args.DeviceState, getPosition()));
        }
    }
}
