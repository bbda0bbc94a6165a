/*
 * Reads the performance-counter frequency once in the static constructor and exposes TickCount,
 * the counter converted to milliseconds.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

public class Profiler
{
    [DllImport("CoreDll.dll")]
    public static extern int QueryPerformanceFrequency ( ref long lpFrequency ) ;
    [DllImport("CoreDll.dll")]
    public static extern int QueryPerformanceCounter ( ref long lpPerformanceCount ) ;

    /// <summary>
    /// Per-name statistics record; min starts at Int64.MaxValue so that the first measurement
    /// always replaces it.
    /// </summary>
    private class Item
    {
        public int count = 0;
        public long begin = 0;
        public long overall = 0;
        public long min = Int64.MaxValue;
        public long max = 0;
    }

    static long _freq;
    private static Hashtable _items;
    static Profiler()
    {
        _items = new Hashtable();
        QueryPerformanceFrequency(ref _freq);
    }

    public static int TickCount
    {
        // Multiplies before dividing to keep precision; for example, 5,000,000 counts at 1,000,000
        // Hz give 5000 ms. The int cast wraps once the result passes Int32.MaxValue.
        get {long cnt = 0; QueryPerformanceCounter(ref cnt); return (int)(cnt * 1000 / _freq);}
    }

    public static void Start( string name )
    {
    }
    public static void Stop( string name )
    {
    }
    public static void SaveStats( string path )
    {
    }
}
