using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Managed wrapper around the native Sip API
/// </summary>
public class Sip
{
    #region Native Interop

    /// <summary>
    /// Must match the native RECT, because SipGetInfo writes into it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct RECT
    {
        public Int32 left;
        public Int32 top;
        public Int32 right;
        public Int32 bottom;
    }

    /// <summary>
    /// Sip information structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SIPINFO
    {
        /// <summary>
        /// cbSize must be set to the struct size before SipGetInfo or SipSetInfo. pvImData is
        /// Int32, so the layout matches 32-bit pointers.
        /// </summary>
        public Int32 cbSize;
        public Int32 fdwFlags;
        public RECT rcVisibleDesktop;
        public RECT rcSipRect;
        public Int32 dwImDataSize;
        public Int32 pvImData;
    }

    /// <summary>
    /// Visibility states of the Soft Input Panel (SIP).
    /// </summary>
    enum SIPStatus
    {
        SIPF_ON = 0x00000001,   // SIP is shown
        SIPF_OFF = 0x000000000   // SIP is hidden
    }

    /// <summary>
    /// Imports the Windows CE API to Show the SIP window.
    /// </summary>
    [DllImport("coredll.dll")]
    static extern int SipShowIM(SIPStatus status);

    /// <summary>
    /// Imports the Windows CE API to set SIP position and state.
    /// </summary>
    [DllImport("coredll.dll")]
    static extern bool SipSetInfo(ref SIPINFO SipInfo);

    /// <summary>
    /// Imports the Windows CE API to get the SIP position and state.
    /// </summary>
    [DllImport("coredll.dll")]
    static extern bool SipGetInfo(ref SIPINFO SipInfo);

    /// <summary>
    /// Exported by the application's Interop.dll. It takes the new top y coordinate.
    /// </summary>
    [DllImport("Interop.Dll")]
    static extern void SetSipPosition(Int32 top);

    #endregion

    #region Public methods

    /// <summary>
    /// Shows the SIP window.
    /// </summary>
    public static void Show()
    {
        Sip.SipShowIM(SIPStatus.SIPF_ON);
    }

    /// <summary>
    /// Hides the SIP window.
    /// </summary>
    public static void Hide()
    {
        Sip.SipShowIM(SIPStatus.SIPF_OFF);
    }

    public static void SetPosition(int top)
    {
        SetSipPosition(top);
    }

    /// <summary>
    /// The out values are filled even when SipGetInfo fails. They then come from the zeroed struct,
    /// giving not visible and an empty rectangle, so check the return value. Bit 0x1 is SIPF_ON.
    /// </summary>
    public static bool GetPosition(out bool bVisible, out Rectangle rect)
    {
        SIPINFO sipInfo = new SIPINFO();
        sipInfo.cbSize = Marshal.SizeOf(typeof(SIPINFO));
        sipInfo.cbSize = Marshal.SizeOf(typeof(SIPINFO));
        bool ret = SipGetInfo(ref sipInfo);
        bVisible = ((sipInfo.fdwFlags & (int)SIPStatus.SIPF_ON) != 0);
        rect = Rectangle.FromLTRB(sipInfo.rcSipRect.left,
                                  sipInfo.rcSipRect.top,
                                  sipInfo.rcSipRect.right,
                                  sipInfo.rcSipRect.bottom);

        return ret;
    }

    /// <summary>
    /// The same check as GetPosition, without the rectangle.
    /// </summary>
    public static bool GetVisibleState(out bool bVisible)
    {
      SIPINFO sipInfo = new SIPINFO();
      sipInfo.cbSize = Marshal.SizeOf(typeof(SIPINFO));
      sipInfo.cbSize = Marshal.SizeOf(typeof(SIPINFO));
      bool ret = SipGetInfo(ref sipInfo);
      bVisible = ((sipInfo.fdwFlags & (int)SIPStatus.SIPF_ON) != 0);
      return ret;
    }

    /// <summary>
    /// Shows or hides the SIP window based on the value of the Visible property.
    /// </summary>
    public bool Visible
    {
        // Returns only the last value set through this instance, not the live panel state. Use
        // GetVisibleState to read the live state.
        get
        {
            return pvtVisible;
        }
        set
        {
            if (value == true)
                Show();
            else
                Hide();

            pvtVisible = value;
        }
    }
    private bool pvtVisible = false;

    #endregion

}
