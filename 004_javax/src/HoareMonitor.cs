using System;
using System.Threading;

/// <summary>
/// Java wait/notify on an object o: the caller holds lock(o). Wait gives up o's lock while it
/// waits and takes it back before returning; Signal wakes one waiting thread, if any, and says
/// whether it did.
/// </summary>
public class HoareMonitor
{
    private object _lock = new object();
    private int _waiters = 0;
    private int _signals = 0;

    public HoareMonitor()
    {
    }

    public bool Signal()
    {
        lock (_lock)
        {
            if (_signals >= _waiters)
                return false;
            _signals++;
            Monitor.Pulse(_lock);
            return true;
        }
    }

    public void Wait(object o)
    {
        Wait(o, Timeout.Infinite);
    }

    /// <summary>
    /// Waits until signalled or until timeout ms have passed.
    /// </summary>
    public void Wait(object o, int timeout)
    {
        bool released = false;
        try
        {
            lock (_lock)
            {
                Monitor.Exit(o);
                released = true;
                _waiters++;
                try
                {
                    int start = Environment.TickCount;
                    while (_signals == 0)
                    {
                        int left = Timeout.Infinite;
                        if (timeout != Timeout.Infinite)
                        {
                            left = timeout - (Environment.TickCount - start);
                            if (left <= 0)
                                break;
                        }
                        Monitor.Wait(_lock, left);
                    }
                    if (_signals > 0)
                        _signals--;
                }
                finally
                {
                    _waiters--;
                }
            }
        }
        finally
        {
            if (released)
                Monitor.Enter(o);
        }
    }
}
