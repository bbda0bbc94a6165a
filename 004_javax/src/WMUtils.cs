/*
 * Wraps native helpers from Interop.dll and the shared Display object, and keeps static UI state.
 * Thumbnails, folder paths and buffer encryption go through P/Invoke, with the managed side
 * adjusting inputs and sizing output buffers. Three flags (app active, carousel active, stacked
 * layouts) each have a setter that recomputes whether a named Win32 event should exist, so other
 * code can test for it by name. The nested MonitorHelper gives each object its own HoareMonitor,
 * found through a weak reference, so that Pulse and Wait on the same object meet on one monitor.
 */
using System;
using System.Collections;
using System.Text;
using javaNet.io;
using javax.microedition.lcdui;

public class WMUtils
{
    [System.Runtime.InteropServices.DllImport("Interop.Dll")]
    private static extern IntPtr GetSquareThumbnailFromFile(string lpszSrcPic, int nThumbW, out int width, out int height);

    public static Image GetThumbNailFromFile(string strSrcPic, int nThumbW, int nThumbH)
    {
        const string prefix = "file:///";
        if (strSrcPic.StartsWith(prefix))
            strSrcPic = strSrcPic.Substring(prefix.Length);

        int width, height;
        // Only nThumbW is passed; the native side reports the real width and height, and a zero
        // handle yields null.
        IntPtr hImg = GetSquareThumbnailFromFile(strSrcPic, nThumbW, out width, out height);
        if (hImg != IntPtr.Zero)
            return new ImmutableImage(hImg, width, height);

        return null;
    }

    [System.Runtime.InteropServices.DllImport("Interop.Dll")]
    static extern bool MergeTransparentImages(byte[] lpSrcPic1, int nSrcSize1, byte[] lpSrcPic2, int nSrcSize2, byte[] lpDestPic, int nDestSize, out int pWritten);

    #region Picture Folders

    [System.Runtime.InteropServices.DllImport("Interop.Dll")]
    private static extern int getPictureFoldersString([System.Runtime.InteropServices.Out]StringBuilder picString, int capacity);

    public static string GetPictureFolders()
    {
        // The 500-character capacity is passed as the limit for the native writer; the int it
        // returns is discarded.
        StringBuilder sbBuf = new StringBuilder(500);
        getPictureFoldersString(sbBuf, sbBuf.Capacity);
        return sbBuf.ToString();
    }

    #endregion

    #region Cache Folder

    [System.Runtime.InteropServices.DllImport("Interop.Dll")]
    private static extern int getAppDataFolder([System.Runtime.InteropServices.Out]StringBuilder picString, int capacity);

    public static string GetCacheFolder()
    {
        StringBuilder sbBuf = new StringBuilder(500);
        getAppDataFolder(sbBuf, sbBuf.Capacity);
        String cacheFolder = sbBuf.ToString();
        // A fixed subfolder name with a trailing backslash is appended, so callers can add file
        // names directly.
        cacheFolder += @"\Yahoo! Go\";
        return cacheFolder;
    }

    #endregion

    public static string SafeToUpper(string str)
    {
        // Null passes through instead of throwing; ToUpper uses the current culture.
        return str == null ? null : str.ToUpper();
    }

    public static void MoveAwayTextBox()
    {
        // The shared TextBox gets a zero-size rectangle at the origin; the control itself stays in
        // place.
        Display.getDisplay(null).TextBox.Bounds = new System.Drawing.Rectangle(0, 0, 0, 0);
    }

    public static void SetFullScreen(bool bSet)
    {
        Display.getDisplay(null).Fullscreen = bSet;
    }

    public static void Sleep(int millis)
    {
        System.Threading.Thread.Sleep(millis);
    }

    public static void Sleep(long millis)
    {
        System.Threading.Thread.Sleep((int) millis);
    }

    public static void SpellModeOn()
    {
        Display.getDisplay(null).SpellModeOn();
    }

    public static void SpellModeOff()
    {
        Display.getDisplay(null).SpellModeOff();
    }

    public static void UpdateSpellMode()
    {
        Display.getDisplay(null).UpdateSpellMode();
    }

    public static bool IsSpellModeOn()
    {
        return Display.getDisplay(null).IsSpellModeOn();
    }

    [System.Runtime.InteropServices.DllImport("Interop.Dll")]
    public static extern void SetTWWidjetStyleEdit(bool bSet);

    #region encrypt functions

    [System.Runtime.InteropServices.DllImport("Interop.dll")]
    public static extern int EncryptBuffer(
        byte[] src,
        int szSrc,
        byte[] dest,
        ref int szDest,
        bool bTryWriteToSrc);

    /// <summary>
    /// Two passes. The first gives no destination and lets the native code write into src; a result
    /// of 1 returns with the same array. A 0 with a positive size allocates a buffer of that size
    /// and calls again without in-place writing; on 0, the ref then points to the new buffer. E.g.
    /// 40 input bytes reported as 48 leave src as a new 48-byte array. Any other result leaves src
    /// unchanged.
    /// </summary>
    public static void Encrypt(ref byte[] src)
    {
        int szEncrypted = 0;
        int rc = EncryptBuffer(src, src.Length, null, ref szEncrypted, true);
        if (rc == 1)
        {
            return;
        }
        else
            if (rc == 0 && szEncrypted > 0)
        {
            byte[] dest = new byte[szEncrypted];
            if (WMUtils.EncryptBuffer(src, src.Length, dest, ref szEncrypted, false) == 0)
            {
                src = dest;
            }
        }
    }

    [System.Runtime.InteropServices.DllImport("Interop.dll")]
    public static extern int DecryptBuffer(
        byte[] src,
        int szSrc,
        byte[] dest,
        ref int szDest,
        bool bTryWriteToSrc);

    /// <summary>
    /// Same two-pass scheme as Encrypt, using DecryptBuffer.
    /// </summary>
    public static void Decrypt(ref byte[] src)
    {
        int szDecrypted = 0;
        int rc = DecryptBuffer(src, src.Length, null, ref szDecrypted, true);
        if (rc == 1)
        {
            return;
        }
        else
            if (rc == 0 && szDecrypted > 0)
        {
            byte[] dest = new byte[szDecrypted];
            if (WMUtils.DecryptBuffer(src, src.Length, dest, ref szDecrypted, false) == 0)
            {
                src = dest;
            }
        }
    }

    #endregion

    private const String CAROUSEL_ACTIVE_EVENT_NAME = "Y_GO_CAROUSEL_ACTIVE_EVENT";
    /// <summary>
    /// Holds the event handle while the event exists and zero otherwise; only UpdateCarouselEvent
    /// creates or closes it.
    /// </summary>
    static IntPtr _carouselActiveEvent = IntPtr.Zero;
    static bool _active = true;
    static bool _carouselActive = false;
    static bool _hasStackedLayouts = false;

    private static byte[] buf = null;
    private static object sync = new object();

    public static bool DoesEventExist(string name)
    {
        // Opens the event only to test that it exists and closes the handle at once; a zero handle
        // yields false.
        IntPtr h = Win32Interop.OpenEventW(0x1F0003u, 0, name);
        if (h == IntPtr.Zero)
            return false;
        Win32Interop.CloseHandle(h);
        return true;
    }

    /// <summary>
    /// Each of the three setters stores its flag and then recomputes the event, so they may be
    /// called in any order.
    /// </summary>
    public static void AppActivated(bool active)
    {
        _active = active;
        UpdateCarouselEvent();
    }

    public static void CarouselActivated(bool active)
    {
        _carouselActive = active;
        UpdateCarouselEvent();
    }

    public static void HasStackedLayouts(bool has)
    {
        _hasStackedLayouts = has;
        UpdateCarouselEvent();
    }

    private static void UpdateCarouselEvent()
    {
        // The event exists only while the app and carousel are active and no stacked layouts are
        // present. With the starting values (true, false, false) it is absent until
        // CarouselActivated(true) is called.
        if (_active && _carouselActive && !_hasStackedLayouts)
        {
            // Created manual-reset and non-signalled; a handle already held is kept, so repeated
            // calls open no further handles.
            if (_carouselActiveEvent == IntPtr.Zero)
                _carouselActiveEvent =
                    Win32Interop.CreateEventW(IntPtr.Zero, 1, 0, CAROUSEL_ACTIVE_EVENT_NAME);
        }
        else
        {
            if (_carouselActiveEvent != IntPtr.Zero)
            {
                Win32Interop.CloseHandle(_carouselActiveEvent);
                // Zeroed after closing so that a later create starts fresh.
                _carouselActiveEvent = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Wait and pulse on any object go to a per-object HoareMonitor, while Enter and Exit use
    /// System.Threading.Monitor directly.
    /// </summary>
    public class MonitorHelper
    {
        /// <summary>
        /// Guards _eventsArray; every lookup, prune and insert runs under this lock.
        /// </summary>
        private static Object _syncObj = new object();

        public static void Exit(Object o)
        {
            System.Threading.Monitor.Exit(o);
        }

        public static void Enter(Object o)
        {
            System.Threading.Monitor.Enter(o);
        }

        /// <summary>
        /// EventInfo entries hold their object weakly, so the map does not keep it alive.
        /// </summary>
        static System.Collections.ArrayList _eventsArray = new System.Collections.ArrayList();

        private class EventInfo
        {
            public System.WeakReference w;
            public HoareMonitor ev;
        }

        private static HoareMonitor retrieveMonitor(Object o)
        {
            HoareMonitor ret = null;

            lock (_syncObj)
            {
                // Scans from the end so that RemoveAt(i) shifts only entries already visited;
                // collected targets are pruned on the way, and the scan continues past a match.
                for (int i = _eventsArray.Count - 1; i >= 0; --i)
                {
                    EventInfo ei = _eventsArray[i] as EventInfo;
                    bool bAlive = true;
                    try
                    {
                        if (ei != null && ei.w.IsAlive)
                        {
                            if (ei.w.Target == o)
                            {
                                ret = ei.ev;
                            }
                        }
                        else
                        {
                            bAlive = false;
                        }
                    }
                    catch (System.InvalidOperationException)
                    {
                        bAlive = false;
                    }
                    if (bAlive == false)
                    {
                        HoareMonitor hm = ei.ev;
                        _eventsArray.RemoveAt(i);
                    }
                }
                // With no live entry for o, a new monitor is registered, so later Pulse or Wait
                // calls on o find this same one.
                if (ret == null)
                {
                    EventInfo ei = new EventInfo();
                    ei.ev = new HoareMonitor();
                    ei.w = new WeakReference(o);
                    _eventsArray.Add(ei);
                    ret = ei.ev;
                }
            }
            return ret;
        }

        public static void Pulse(Object o)
        {
            HoareMonitor hm = retrieveMonitor(o);
            hm.Signal();
        }

        public static void PulseAll(Object o)
        {
            HoareMonitor hm = retrieveMonitor(o);
            // Signals until no waiter is left to wake.
            while (hm.Signal())
                ;
        }

        public static void Wait(Object o)
        {
            HoareMonitor hm = retrieveMonitor(o);
            hm.Wait(o);
        }

        public static void Wait(Object o, Int32 timeout)
        {
            HoareMonitor hm = retrieveMonitor(o);
            hm.Wait(o, timeout);
        }

        public static void Wait(Object o, System.TimeSpan timespan)
        {
            // The cast truncates, e.g. 1.9 ms becomes a 1 ms timeout.
            Wait(o, (int) timespan.TotalMilliseconds);
        }
    }

    public static void SetCurrentFocusEdit(bool bSet)
    {
        _bCurrentFocusEdit = bSet;
    }

    private static bool _bCurrentFocusEdit = false;

    public static bool IsCurrentFocusEdit()
    {
        return _bCurrentFocusEdit;
    }

    private static string _currentEditText = "";

    public static void SetCurrentEditText(string text)
    {
        // Null is stored as empty, so GetCurrentEditText never returns null.
        _currentEditText = text ?? string.Empty;
    }

    public static string GetCurrentEditText()
    {
        return _currentEditText;
    }

    #region SystemOPCommonFunc

    [System.Runtime.InteropServices.DllImport("Interop.Dll")]
    public static extern uint PowerNotificationThread(IntPtr hStopNotifyEvent);

    [System.Runtime.InteropServices.DllImport("Interop.dll")]
    public static extern void SubclassTray(IntPtr hWndNotify, int imeIconUpdatedMsg, int imeIconsBitmapRecievedMsg);

    [System.Runtime.InteropServices.DllImport("Interop.dll")]
    public static extern void UnsubclassTray();

    #endregion

    #region Start_Ime_Icon

    [System.Runtime.InteropServices.DllImport("Interop.dll")]
    public static extern int RequestImeImage(
        byte[] destPic,
        int bkgColor,
        int txtColor,
        int nDestSize,
        out int pWritten);

    #endregion

    private static bool bNeedBubbleAnimationChecked = false;
    private static bool bNeedBubbleAnimation = false;

    /// <summary>
    /// Returns false in every case; no flag is read.
    /// </summary>
    public static bool NeedBubbleAnimation()
    {
        return false;
    }
}
