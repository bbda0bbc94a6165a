using javaNet.io;
using javaNet.util;

/// <summary>
/// Misc. utility functions
/// </summary>
public abstract class Utils
{
    /// <summary>
    /// Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds; for example
    /// 25,000,000 ticks is 2500 ms.
    /// </summary>
    public static int passedMilliseconds(long startTicks)
    {
        return (int)((Profiler.TickCount - startTicks) / 10000);
    }
}
