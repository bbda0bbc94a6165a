using System;
using System.Linq;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

/// <summary>
/// Thin P/Invoke declarations over coredll, AygShell and the application's own Interop.dll, plus
/// constants and a few helpers. Nothing here wraps or owns a returned handle. Callers release each
/// one themselves: pens, brushes, regions and bitmaps with DeleteObject, memory DCs with DeleteDC,
/// GetDC results with ReleaseDC, BeginPaint with EndPaint, and events with CloseHandle.
/// </summary>
public class Win32Interop
{
    /// <summary>
    /// Background modes for SetBkMode. TRANSPARENT leaves the pixels behind DrawText output
    /// untouched, and OPAQUE fills them with the current background color.
    /// </summary>
    public const int TRANSPARENT = 1;
    public const int OPAQUE = 2;

    /// <summary>
    /// DrawText format flags, combined with OR. DT_TOP and DT_LEFT are zero, so they are the
    /// defaults and cannot be tested with a bit mask. DT_BOTTOM takes effect only together with
    /// DT_SINGLELINE. For example, DT_SINGLELINE | DT_BOTTOM | DT_RIGHT = 42.
    /// </summary>
    public const int DT_TOP = 0;
    public const int DT_LEFT = 0;
    public const int DT_RIGHT = 2;
    public const int DT_BOTTOM = 8;
    public const int DT_SINGLELINE = 32;
    public const int DT_NOCLIP = 256;
    public const int DT_NOPREFIX = 2048;

    /// <summary>
    /// Pen style for CreatePen, ShowWindow command, message code and window/edit styles for
    /// CreateWindowEx, under the names the callers use (the values of WinMessage and dwStyle).
    /// </summary>
    public const int PS_SOLID = 0;
    public const int SW_HIDE = 0;
    public const int WM_CLOSE = (int)WinMessage.WM_CLOSE;
    public const int WS_CHILD = (int)dwStyle.WS_CHILD;
    public const int WS_VISIBLE = (int)dwStyle.WS_VISIBLE;
    public const int WS_HSCROLL = (int)dwStyle.WS_HSCROLL;
    public const int WS_VSCROLL = (int)dwStyle.WS_VSCROLL;
    public const int ES_MULTILINE = (int)dwStyle.ES_MULTILINE;
    public const int ES_WANTRETURN = 0x1000;
    public const int ES_AUTOHSCROLL = (int)dwStyle.ES_AUTOHSCROLL;
    public const int ES_AUTOVSCROLL = (int)dwStyle.ES_AUTOVSCROLL;

    /// <summary>
    /// This equals IME.IME_ESC_SET_MODE. The other private escape codes in IME are offsets from it:
    /// GET_MODE is +1 and SKIP_AMBIG_MODE is +7.
    /// </summary>
    private const uint IME_ESC_PRIVATE_FIRST = 0x0800;

    /// <summary>
    /// Passing IntPtr.Zero returns the module handle of the calling process, which can serve as
    /// hinst for LoadImage or hInstance for CreateWindowEx.
    /// </summary>
    [DllImport("CoreDll")]
    public static extern IntPtr GetModuleHandle(IntPtr zero);
    [DllImport("CoreDll")]
    public static extern bool IsWindowVisible(IntPtr hWnd);
    [DllImport("CoreDll")]
    public static extern bool IsWindow(IntPtr hWnd);
    /// <summary>
    /// Returns nonzero on success. Because SetLastError is on, the failure code can be read with
    /// Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int TerminateProcess(uint handle, int uExitCode);

    [DllImport("Interop.dll", EntryPoint = "SysGetCurrentThreadId")]
    public static extern int GetCurrentThreadId();

    [DllImport("coredll.dll", SetLastError = true)]
    public static extern bool CloseHandle(IntPtr hObject);

    /// <summary>
    /// A rect of IntPtr.Zero invalidates the whole client area. A nonzero bErase also erases the
    /// background on the next paint.
    /// </summary>
    [DllImport("CoreDll")]
    public static extern int InvalidateRect(IntPtr hwnd, IntPtr rect, int bErase);

    /// <summary>
    /// Gets HWnd of the control having input focus
    /// </summary>
    /// <returns></returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern IntPtr GetFocus();

    /// <summary>
    /// Returns the window holding mouse or stylus capture on this thread, or IntPtr.Zero if there
    /// is none.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern IntPtr GetCapture();

    /// <summary>
    /// Sets the current input focus to the specified window
    /// </summary>
    /// <param name="hWnd">Window to get focus. 
    /// If this parameter is NULL, input events will be discarded.</param>
    /// <returns></returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern IntPtr SetFocus(IntPtr hWnd);

    /// <summary>
    /// Queues the message and returns at once, without waiting for it to be handled. It returns
    /// nonzero on success. wParam and lParam are uint, so a negative value needs an unchecked cast.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern uint PostMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);

    /// <summary>
    /// Sends a message to a window and waits until it has been processed.
    /// </summary>
    /// <param name="hWnd"></param>
    /// <param name="msg"></param>
    /// <param name="wParam"></param>
    /// <param name="lParam"></param>
    /// <returns></returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern uint SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);

    /// <summary>
    /// cmd is a ShowWindow command such as dwStyle.SW_SHOW (5). The result is nonzero if the window
    /// was visible before the call.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int ShowWindow(IntPtr hWnd, int cmd);

    /// <summary>
    /// Sends WM_PAINT straight to the window procedure, bypassing the queue, but only when the
    /// update region is not empty.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int UpdateWindow(IntPtr hWnd);

    /// <summary>
    /// A nonzero bRepaint repaints the window at its new position. With zero, the caller must
    /// invalidate the window itself.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, int bRepaint);

    /// <summary>
    /// Finds the shell menubar of a window
    /// </summary>
    /// <param name="hWnd"></param>
    /// <returns></returns>
    [DllImport("AygShell.dll", SetLastError = true)]
    public static extern IntPtr SHFindMenuBar(IntPtr hWnd);

    /// <summary>
    /// Registers the shell's extra controls
    /// </summary>
    /// <returns></returns>
    [DllImport("AygShell.dll", SetLastError = true)]
    public static extern bool SHInitExtraControls();

    /// <summary>
    /// Opens and closes the Soft Input Panel (SIP). This function can be used to show or hide the SIP; it does not affect the current input processor.
    /// </summary>
    /// <param name="dwFlag">Describes if the SIP should be open or not</param>
    /// <returns></returns>
    [DllImport("coredll.dll")]
    public static extern bool SipShowIM(int dwFlag);

    /// <summary>
    /// Sets the time slice of the given thread, in milliseconds.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern bool CeSetThreadQuantum(IntPtr hThread, uint dwTime);

    /// <summary>
    /// Prepares the specified window for painting and fills a PAINTSTRUCT structure with information about the paint.
    /// </summary>
    /// <param name="hwnd">Handle to the window to be repainted.</param>
    /// <param name="ps">[out] Pointer to the PAINTSTRUCT structure that will receive information about the window to be painted.</param>
    /// <returns>
    /// PAINTSTRUCT: A handle to the display DC to be used for painting.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern IntPtr BeginPaint(
      IntPtr hwnd,
      out PAINTSTRUCT ps
    );

    /// <summary>
    /// Marks the end of painting in the specified window. 
    /// This function is required for each call to the BeginPaint function,
    /// but only after painting is complete.
    /// </summary>
    /// <param name="hwnd">Handle to the window that has been repainted.</param>
    /// <param name="ps">Win32Interop.PAINTSTRUCT</param>
    /// <returns>
    /// Returns true on success, otherwise false.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern bool EndPaint(
      IntPtr hwnd,          // handle to window
      ref PAINTSTRUCT ps    // paint data
    );

    /// <summary>
    /// Creates a logical pen that has the specified style, width, and color. The pen can subsequently be selected into a device context (DC) and used to draw lines and curves.
    /// </summary>
    /// <param name="fnPenStyle">Specifies the pen's style.</param>
    /// <param name="nWidth">Specifies the width of the pen, in logical units.</param>
    /// <param name="crColor">Specifies a color reference for the pen color.</param>
    /// <returns>
    /// If the function succeeds, the return value is a handle to a logical pen.
    /// If the function fails, the return value is NULL. 
    /// To get extended error information, call GetLastError.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, int crColor);

    /// <summary>
    /// Updates the current position to the specified point and optionally returns the previous position.
    /// </summary>
    /// <param name="hdc">Handle to a device context.</param>
    /// <param name="x">The x-coordinate, in logical units, of the new position.</param>
    /// <param name="y">The y-coordinate, in logical units, of the new position.</param>
    /// <param name="pt">[out] Pointer to a Win32Interop.POINT that receives the x- and y-coordinates, in logical units, of the previous position.</param>
    /// <returns>
    /// If the function succeeds, the return value is true.
    /// If the function fails, the return value is false.
    /// To get extended error information, call GetLastError.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern bool MoveToEx(
      IntPtr hdc,
      int x, 
      int y,
      out POINT pt
    );

    /// <summary>
    /// crColor is a COLORREF, 0x00BBGGRR, as built by ColorToWin32.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern int SetPixel(IntPtr hdc, int x, int y, int crColor);

    /// <summary>
    /// Draws a line from the current position up to, but not including, the specified point.
    /// </summary>
    /// <param name="hdc">Handle to a device context.</param>
    /// <param name="nXEnd">Specifies the x-coordinate, in logical units, of the ending point for the line.</param>
    /// <param name="nYEnd">Specifies the y-coordinate, in logical units, of the ending point for the line.</param>
    /// <returns>
    /// If the function succeeds, the return value is true.
    /// If the function fails, the return value is false.
    /// To get extended error information, call GetLastError.
    /// </returns>    
    [DllImport("coredll.dll")]
    public static extern bool LineTo(
      IntPtr hdc,
      int nXEnd, 
      int nYEnd
    );

    /// <summary>
    /// Draws a rectangle. The rectangle is outlined by using the current pen 
    /// and filled by using the current brush.
    /// </summary>
    /// <param name="hdc">Device context</param>
    /// <param name="nLeftRect">X-coordinate of the bounding rectangle's upper left corner.</param>
    /// <param name="nTopRect">Y-coordinate of bounding rectangle's upper left corner.</param>
    /// <param name="nRightRect">X-coordinate of bounding rectangle's lower right corner.</param>
    /// <param name="nBottomRect">Y-coordinate of bounding rectangle's lower right corner.</param>
    /// <returns>True for success, False otherwise.</returns>
    [DllImport("coredll.dll")]
    public static extern bool Rectangle(
        IntPtr hdc,
        int nLeftRect,
        int nTopRect,
        int nRightRect,
        int nBottomRect
    );

    /// <summary>
    /// Draws the ellipse inscribed in the bounding box. It is outlined with the current pen and
    /// filled with the current brush.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern bool Ellipse(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

    /// <summary>
    /// Selects an object into the specified device context (DC). 
    /// The new object replaces the previous object of the same type.
    /// </summary>
    /// <param name="hdc">Handle to the device context.</param>
    /// <param name="hgdiobj">Handle to the object to be selected.</param>
    /// <returns>
    /// If the selected object is not a region and the function succeeds,
    /// the return value is the handle of the object being replaced.
    /// If the selected object is a region and the function succeeds,
    /// the return value is one of the following values:
    /// SIMPLEREGION - Region consists of a single rectangle.
    /// COMPLEXREGION - Region consists of more than one rectangle.
    /// NULLREGION - Region is empty.
    /// If an error occurs and the selected object is not a region,
    /// the return value is NULL. Otherwise, it is HGDI_ERROR.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern IntPtr SelectObject(
      IntPtr hdc,
      IntPtr hgdiobj
    );

    /// <summary>
    /// Fills a rectangle by using the specified brush. This function includes the left and top borders, but excludes 
    /// the right and bottom borders of the rectangle.
    /// </summary>
    /// <param name="hDC">Device context.</param>
    /// <param name="lprc">Win32Interop.RECT structure that contains 
    /// the logical coordinates of the rectangle to be filled.</param>
    /// <param name="hbr">Handle to the brush used to fill the rectangle.</param>
    /// <returns>If the function succeeds, the return value is nonzero.
    /// If the function fails, the return value is zero.
    /// To get extended error information, call GetLastError.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern int FillRect(
      IntPtr hDC,
      ref RECT lprc,
      IntPtr hbr
    );

    /// <summary>
    /// Determines whether any part of the specified rectangle lies within the clipping region of a device context.
    /// </summary>
    /// <param name="hDC">Device context to be checked.</param>
    /// <param name="lprc">Rectangle in logical units.</param>
    /// <returns>
    /// If the specified rectangle is at least partially in the clipping region, the return value is 1.
    /// If the rectangle is outside of the clipping region, the return value is 0. 
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern int RectVisible(
      IntPtr hDC,
      ref RECT lprc
    );

    /// <summary>
    /// Retrieves the dimensions of the tightest bounding rectangle that can be 
    /// drawn around the current visible area on the device.
    /// </summary>
    /// <param name="hDC">Handle to a device context.</param>
    /// <param name="lprc">Pointer to a RECT structure that is to receive the rectangle dimensions, 
    /// in device units. Can be NULL.</param>
    /// <returns>
    /// SIMPLEREGION rectangular clipping region.
    /// COMPLEXREGION non-rectangular clipping region.
    /// NULLREGION no clipping region; current clipping region is empty..
    /// ERROR error occurs.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern int GetClipBox(
      IntPtr hDC,
      out RECT lprc
    );

    /// <summary>
    /// Draws a polygon consisting of two or more vertices connected by straight lines. The polygon is outlined by 
    /// using the current pen and filled by using the current brush and polygon fill mode.
    /// </summary>
    /// <param name="hdc">Device context to be drawn in.</param>
    /// <param name="lpPoints">Array of Win32Interop.POINT structures that define the vertices of 
    /// the polygon, in logical coordinates.</param>
    /// <param name="nCount">Number of points in the array.</param>
    /// <returns>
    /// If the function succeeds, the return value is true.
    /// If the function fails, the return value is false.
    /// To get extended error information, call GetLastError.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern bool Polygon(
      IntPtr hdc,
      POINT[] lpPoints,
      int nCount
    );

    /// <summary>
    /// Draws a series of line segments by connecting the points in the specified array, using the current pen.
    /// </summary>
    /// <returns>True for success, False otherwise.</returns>
    [DllImport("coredll.dll")]
    public static extern bool Polyline(IntPtr hdc, POINT[] lpPoints, int nCount);

    /// <summary>
    /// Creates a logical brush that has the specified solid color.
    /// </summary>
    /// <param name="crColor">
    /// Specifies the color of the brush. (Win32Interop.RGB)
    /// </param>
    /// <returns>For information, see Return Values</returns>
    [DllImport("coredll.dll")]
    public static extern IntPtr CreateSolidBrush(int crColor);

    /// <summary>
    /// Sets the text color for the specified device context to the specified color.
    /// </summary>
    /// <param name="hdc">Win32Interop.HDC</param>
    /// <param name="crColor">Win32Interop.RGB</param>
    /// <returns>For information, see Return Values.</returns>
    [DllImport("coredll.dll")]
    public static extern int SetTextColor(IntPtr hdc, int crColor);

    /// <summary>
    /// bkMode must be TRANSPARENT or OPAQUE.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern int SetBkMode(IntPtr hdc, int bkMode);

    /// <summary>
    /// A len of -1 means the whole string. rc is in logical units, and flags is an OR of the DT_*
    /// constants above.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern bool DrawText(IntPtr hdc, string text, int len, ref RECT rc, int flags);

    /// <summary>
    /// Passing IntPtr.Zero removes clipping. The DC keeps its own copy of the region, so the caller
    /// still frees hrgn with DeleteObject.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

    /// <summary>
    /// The region excludes its right and bottom edges. It must be freed with DeleteObject once it
    /// is no longer selected.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

    /// <summary>
    /// Deletes a logical pen, brush, font, bitmap, region, or palette, 
    /// freeing all system resources associated with the object. 
    /// After the object is deleted, the specified handle is no longer valid.
    /// </summary>
    /// <param name="hObject">Win32Interop.HGDIOBJ</param>
    /// <returns>True if success, False otherwise.</returns>
    [DllImport("coredll.dll")]
    public static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// Only for DCs from CreateCompatibleDC. A DC from GetDC goes back through ReleaseDC instead.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern bool DeleteDC(IntPtr hdc);

    /// <summary>
    /// dwRop is one of the RopType codes. The result is nonzero on success.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern int BitBlt(IntPtr hdcDest, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, RopType dwRop);

    /// <summary>
    /// blendFunction is passed by value as its four packed bytes. Source and destination sizes may
    /// differ, in which case the source is stretched.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern bool AlphaBlend(IntPtr hdcDest, int nXOriginDest, int nYOriginDest,
        int nWidthDest, int nHeightDest, IntPtr hdcSrc,
        int nXOriginSrc, int nYOriginSrc, int nWidthSrc,
        int nHeightSrc, BLENDFUNCTION blendFunction);

    /// <summary>
    /// Layout of the Win32 RECT: four 32-bit ints in this order. Native code writes it by
    /// reference, so fields must not be reordered or added.
    /// </summary>
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }

    /// <summary>
    /// Layout of the Win32 POINT. Polygon and Polyline read arrays of it directly.
    /// </summary>
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Flattened PAINTSTRUCT. rcPaint is inlined as four ints, and the 32-byte reserved area is
    /// eight ints. BeginPaint writes the whole block, so the field order and count must stay as
    /// they are.
    /// </summary>
    public struct PAINTSTRUCT
    {
        public IntPtr hdc;
        public bool fErase;
        public int rcPaintLeft;
        public int rcPaintTop;
        public int rcPaintRight;
        public int rcPaintBottom;
        public bool fRestore;
        public bool fIncUpdate;
        public int reserved1;
        public int reserved2;
        public int reserved3;
        public int reserved4;
        public int reserved5;
        public int reserved6;
        public int reserved7;
        public int reserved8;
    }

    /// <summary>
    /// Four bytes in this order, packed into one 32-bit value by the native side. The fields are
    /// private and can only be set through the constructor.
    /// </summary>
    public struct BLENDFUNCTION
    {
        byte BlendOp;
        byte BlendFlags;
        byte SourceConstantAlpha;
        byte AlphaFormat;

        public BLENDFUNCTION(byte op, byte flags, byte alpha, byte format)
        {
            BlendOp = op;
            BlendFlags = flags;
            SourceConstantAlpha = alpha;
            AlphaFormat = format;
        }
    }

    /// <summary>
    /// AC_SRC_OVER is the only BlendOp. AC_SRC_ALPHA as AlphaFormat means the source carries
    /// per-pixel alpha. Both are int, so they need a byte cast. Example: new
    /// BLENDFUNCTION((byte)AC_SRC_OVER, 0, 128, 0) draws the source at about half opacity.
    /// </summary>
    public const int AC_SRC_OVER = 0x00;
    public const int AC_SRC_ALPHA = 0x01;

    /// <summary>
    /// The new memory DC holds a 1x1 monochrome bitmap until another bitmap is selected into it.
    /// Free it with DeleteDC.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    /// <summary>
    /// Pass the window or screen DC here. Passing a fresh memory DC yields a monochrome bitmap.
    /// Deselect the bitmap before calling DeleteObject on it.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

    /// <summary>
    /// Image types for the uType argument of LoadImage.
    /// </summary>
    public const uint IMAGE_BITMAP = 0;
    public const uint IMAGE_ICON = 1;
    public const uint IMAGE_CURSOR = 2;

    /// <summary>
    /// Load flags for fuLoad, combined with OR.
    /// </summary>
    public const uint LR_DEFAULTCOLOR = 0x00000000;
    public const uint LR_MONOCHROME = 0x00000001;
    public const uint LR_COLOR = 0x00000002;
    public const uint LR_COPYRETURNORG = 0x00000004;
    public const uint LR_COPYDELETEORG = 0x00000008;
    public const uint LR_LOADFROMFILE = 0x00000010;
    public const uint LR_LOADTRANSPARENT = 0x00000020;
    public const uint LR_DEFAULTSIZE = 0x00000040;
    public const uint LR_VGACOLOR = 0x00000080;
    public const uint LR_LOADMAP3DCOLORS = 0x00001000;
    public const uint LR_CREATEDIBSECTION = 0x00002000;
    public const uint LR_COPYFROMRESOURCE = 0x00004000;
    public const uint LR_SHARED = 0x00008000;

    /// <summary>
    /// For resources of this process, hinst comes from GetModuleHandle(IntPtr.Zero). cxDesired and
    /// cyDesired of 0 keep the image's own size. Returns IntPtr.Zero on failure.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern IntPtr LoadImage(IntPtr hinst, string lpszName, uint uType,
       int cxDesired, int cyDesired, uint fuLoad);

    /// <summary>
    /// Retrieves the parent window for a given window.
    /// </summary>
    /// <param name="hWnd">Handle to the window.</param>
    /// <returns>
    /// If the function succeeds, the return value is the handle to the parent window.
    /// If the function fails, the return value is zero.
    /// To get extended error information, call GetLastError().
    /// </returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern IntPtr GetParent(IntPtr hWnd);

    /// <summary>
    /// Creates an overlapped, pop-up, or child window with an extended window style.
    /// </summary>
    /// <param name="dwExStyle">Extended window style, one of the Win32Interop.dwExStyle enumeration values.</param>
    /// <param name="lpClassName">Pointer to a null-terminated string or a class atom created by a previous 
    /// call to the RegisterClass or RegisterClassEx function. 
    /// The atom must be in the low-order word of lpClassName; the high-order word must be zero.</param>
    /// <param name="lpWindowName">Pointer to a null-terminated string that represents the window name.</param>
    /// <param name="dwStyle">Window style. It can be a combination of the Win32Interop.dwStyles.</param>
    /// <param name="x">Initial horizontal position of the window. For a child window, 
    /// this is the horizontal position relative to parent window's upper left corner.</param>
    /// <param name="y">Initial vertical position of the window. For a child window, 
    /// this is the vertical position relative to parent window's upper left corner.</param>
    /// <param name="nWidth">Width, in device units, of the window.</param>
    /// <param name="nHeight">Height, in device units, of the window.</param>
    /// <param name="hWndParent">Handle to the parent window of the create window.</param>
    /// <param name="hMenu">Handle to a menu, or specifies a child-window identifier, depending on the window style.</param>
    /// <param name="hInstance">Handle to the instance of the module to be associated with the window.</param>
    /// <param name="lpParam">Pointer to a value to be passed to the window through the CREATESTRUCT structure 
    /// that the lParam parameter of the WM_CREATE message points to; 
    /// this message is sent to the created window by this function before it returns.</param>
    /// <returns>
    /// If the function succeeds, the return value is the handle to the new window.
    /// If the function fails, the return value is NULL. 
    /// To get extended error information, call GetLastError.
    /// </returns>
    [DllImport("coredll.dll", EntryPoint = "CreateWindowExW", SetLastError = true)]
    public static extern IntPtr CreateWindowEx(
        int dwExStyle,       // extended window style
        string lpClassName, // pointer to registered class name
        string lpWindowName, // pointer to window name
        int dwStyle,    // window style
        int x,               // horizontal position of window
        int y,               // vertical position of window
        int nWidth,          // window width
        int nHeight,         // window height
        IntPtr hWndParent,   // handle to parent or owner window
        IntPtr hMenu,        // handle to menu or child-window identifier
        IntPtr hInstance,    // handle to application instance
        IntPtr lpParam       // pointer to window-creation data  
        );

    /// <summary>
    /// Each nonzero context must be handed back through ImmReleaseContext with the same hWnd.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern IntPtr ImmGetContext(IntPtr hWnd);

    [DllImport("coredll.dll")]
    public static extern bool ImmGetOpenStatus(IntPtr hIMC);

    [DllImport("coredll.dll")]
    public static extern IntPtr ImmReleaseContext(IntPtr hWnd, IntPtr context);

    [DllImport("coredll.dll")]
    public static extern bool ImmSetOpenStatus(IntPtr hIMC, bool flag);

    /// <summary>
    /// Sends an input method editor (IME) control command to the system default IME window.
    /// </summary>
    /// <param name="hKL">Keyboard layout handle. If NULL is specified, the default keyboard layout is used.</param>
    /// <param name="hIMC">Input context. If 0 is specified, the default input context is used.</param>
    /// <param name="uEscape">Escape function value.</param>
    /// <param name="lpData">Address of a structure with data. IntPtr.Zero or a pointer to a structure containing the command specific data.</param>
    /// <returns></returns>
    [DllImport("coredll.dll")]
    public static extern uint ImmEscape(IntPtr hKL, IntPtr hIMC, uint uEscape, IntPtr lpData);

    /// <summary>
    /// Uses the same native entry point as ImmEscape, but marshals a byte array both ways so that
    /// the escape data the IME writes back can be read without manual pinning.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "ImmEscape")]
    public static extern uint ImmEscapeByte(IntPtr hKL, IntPtr hIMC, uint uEscape, [In, Out] byte[] lpData);

    /// <summary>
    /// Gets the status of the specified virtual key. 
    /// The status specifies whether the key is up, down, or toggled (on, off — alternating each time the key is pressed).
    /// </summary>
    /// <param name="vKey">Virtual-key code.</param>
    /// <returns>
    /// The return value specifies 
    /// whether the key was pressed since the last call to GetAsyncKeyState, 
    /// and whether the key is currently up or down. 
    /// If the most significant bit is set, the key is down, 
    /// and if the least significant bit is set, the key was pressed after the previous call to GetAsyncKeyState. 
    /// However, you should not rely on this last behavior; for more information, see the Remarks.
    /// </returns>
    [DllImport("coredll.dll")]
    public static extern short GetAsyncKeyState(Keys vKey);

    /// <summary>
    /// Retrieves the text of the specified window's title bar.
    /// </summary>
    /// <param name="hWnd">Handle to the window containing text.</param>
    /// <param name="sb">Buffer that will receive the text. 
    /// If the string is as long or longer than the buffer, the string is truncated and terminated with a null character.</param>
    /// <param name="maxCount">Maximum number of characters to copy into the sb.</param>
    /// <returns>
    /// If the function succeeds, the return value is the length, in characters, 
    /// of the copied string, not including the terminating null character.
    /// If the window has no title bar or text, if the title bar is empty, or 
    /// if the window or control handle is invalid, the return value is zero.
    /// To get extended error information, call GetLastError.
    /// </returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int GetWindowText(IntPtr hWnd, StringBuilder sb, int maxCount);

    /// <summary>
    /// Changes the text of the specified window's title bar (if it has one). 
    /// If the specified window is a control, 
    /// the text of the control is changed.
    /// </summary>
    /// <param name="hWnd">Handle to the window or control whose text is to be changed.</param>
    /// <param name="sb">New title or control text.</param>
    /// <returns>
    /// If the function succeeds, the return value is nonzero.
    /// If the function fails, the return value is zero. 
    /// To get extended error information, call the GetLastError function.
    /// </returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int SetWindowText(IntPtr hWnd, StringBuilder sb);

    /// <summary>
    /// Retrieves the length, in characters, of the specified window's title bar text (if the window has a title bar). 
    /// If the specified window is a control, the length of the text within the control is retrieved.
    /// </summary>
    /// <param name="hWnd">Handle to the window or control.</param>
    /// <returns>
    /// If the function succeeds, the return value is the length, in characters, of the text. 
    /// Under certain conditions, this value may actually be greater than the length of the text. 
    /// For more information, see the following Remarks section.
    /// If the window has no text, the return value is zero.
    /// To get extended error information, use the GetLastError function.
    /// </returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern int GetWindowTextLengthW(IntPtr hWnd);

    /// <summary>
    /// Creates or opens a named or unnamed event object.
    /// </summary>
    /// <param name="secAttrs">IntPtr.Zero or a pointer to a SECURITY_ATTRIBUTES structure.</param>
    /// <param name="flag"> (1/0) for manual or automatic resets respectively.</param>
    /// <param name="initState">Initial state. If TRUE, the initial state is signaled; otherwise, it is nonsignaled.</param>
    /// <param name="name">The name of the event object. Set to null for unnamed objects.</param>
    /// <returns>
    /// If the function succeeds, the return value is a handle to the event object.
    /// If the function fails, the return value is NULL.
    /// </returns>
    [DllImport("coredll.dll", SetLastError = true)]
    public static extern IntPtr CreateEventW(IntPtr secAttrs, int bManualReset, int bInitialState, string name);

    /// <summary>
    /// Opens an existing named event object.
    /// </summary>
    /// <param name="dwDesiredAccess">Access to the event object. This access right is checked against the security descriptor for the event. This parameter can be
    /// DELETE - Required to delete the object. 
    /// READ_CONTROL - Required to read information in the security descriptor for the object, not including the information in the SACL. 
    /// SYNCHRONIZE - Required to wait for the event to be signaled using one of the wait functions.
    /// WRITE_DAC - Required to modify the DACL in the security descriptor for the object. 
    /// WRITE_OWNER - Required to change the owner in the security descriptor for the object.
    /// EVENT_MODIFY_STATE - Required to use the SetEvent, ResetEvent, and PulseEvent functions.
    /// EVENT_ALL_ACCESS - All possible access rights for the event object.</param>
    /// <param name="inheritHandle">If TRUE, processes created by this process will inherit the handle. Otherwise, the processes do not inherit this handle.</param>
    /// <param name="name">The name of the event object.</param>
    /// <returns>
    /// If the function succeeds, the return value is a handle to the event object.
    /// If the function fails, the return value is NULL.
    /// </returns>
    [DllImport("coredll.dll", SetLastError=true)]
    public static extern IntPtr OpenEventW(uint dwDesiredAccess, int bInheritHandle, string name);

    /// <summary>
    /// Mixes three groups of values: WS_* window styles, ES_* edit styles, and SW_SHOW, which is a
    /// ShowWindow command rather than a style. OR-ing SW_SHOW into a style would set 0x0004, the
    /// ES_MULTILINE bit. ES_LEFT is zero and therefore the default.
    /// </summary>
    [Flags]
    public enum dwStyle : int
    {
        WS_CHILD = 0x40000000,
        WS_VISIBLE = 0x10000000,
        ES_MULTILINE = 0x0004,
        SW_SHOW = 5,
        WS_BORDER = 0x00800000,
        WS_VSCROLL = 0x00200000,
        WS_HSCROLL = 0x00100000,
        ES_LEFT = 0x0000,
        ES_AUTOVSCROLL = 0x0040,
        ES_AUTOHSCROLL = 0x0080,
        ES_NOHIDESEL = 0x0100
    }

    /// <summary>
    /// Returns WAIT_OBJECT_0, WAIT_TIMEOUT or WAIT_ABANDONED, whose values are defined below.
    /// Passing INFINITE waits with no timeout.
    /// </summary>
    [DllImport("coredll", SetLastError = true)]
    public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

    /// <summary>
    /// Holds only INFINITE, which has the same value as the static INFINITE field.
    /// </summary>
    [Flags]
    public enum WinDef : uint
    {
        INFINITE = 0xFFFFFFFF            // Infinite timeout 
    }

    /// <summary>
    /// On Windows CE, bWaitAll must be false. The result minus WAIT_OBJECT_0 gives the index of the
    /// signaled handle; for example, a return of 2 means hHandles[2].
    /// </summary>
    [DllImport("coredll", SetLastError = true)]
    public static extern uint WaitForMultipleObjects(uint nCount, IntPtr[] hHandles, bool bWaitAll, uint dwMilliseconds);

    /// <summary>
    /// Wait results. WAIT_OBJECT_0 is zero, so a successful single wait returns 0.
    /// </summary>
    public static uint INFINITE = 0xFFFFFFFF;
    public static uint WAIT_ABANDONED = 0x00000080;
    public static uint WAIT_OBJECT_0 = 0x00000000;
    public static uint WAIT_TIMEOUT = 0x00000102;

    /// <summary>
    /// Values for the hWndInsertAfter argument of SetWindowPos, passed as (IntPtr)(int)value. Use
    /// one value at a time, not a combination.
    /// </summary>
    [Flags]
    public enum HWND : int
    {
        HWND_TOP = 0,
        HWND_TOPMOST = -1,
        HWND_NOTOPMOST = -2,
        HWND_BOTTOM = 1
    }

    /// <summary>
    /// uFlags bits for SetWindowPos. For example, SWP_NOSIZE | SWP_NOZORDER = 0x5 moves the window
    /// without resizing it or changing its z-order.
    /// </summary>
    [Flags]
    public enum SWP : uint
    {
        SWP_NOSIZE = 0x1,
        SWP_NOMOVE = 0x2,
        SWP_NOZORDER = 0x4,
        SWP_NOACTIVATE = 0x0010,
        SWP_FRAMECHANGED = 0x0020,
        SWP_SHOWWINDOW = 0x0040,
        SWP_HIDEWINDOW = 0x0080,
        SWP_NOOWNERZORDER = 0x0200
    }

    /// <summary>
    /// Passes the message back to the window that has focus, for its default handling. The
    /// Interop.dll variant below takes the same arguments.
    /// </summary>
    [DllImport("AygShell.dll", SetLastError = true)]
    public static extern void SHSendBackToFocusWindow(uint uMsg, uint wp, int lp);

    [DllImport("Interop.dll", SetLastError = true)]
    public static extern void SHSendBackToFocusWindowEx(uint uMsg, uint wp, int lp);

    [DllImport("AygShell.dll", SetLastError = true)]
    public static extern void SHSetNavBarText(IntPtr hWnd, string text);

    /// <summary>
    /// dwState is an OR of SHFS values; for example, HIDETASKBAR | HIDESIPBUTTON = 0x000A. Returns
    /// nonzero on success.
    /// </summary>
    [DllImport("AygShell.dll", SetLastError = true)]
    public static extern int SHFullScreen(IntPtr hwndRequester, uint dwState);

    /// <summary>
    /// rect must hold at least 16 bytes. The call writes left, top, right and bottom as 32-bit
    /// ints. The GetWindowRect(IntPtr) overload below wraps this.
    /// </summary>
    [DllImport("Coredll.dll")]
    public static extern bool GetWindowRect(IntPtr hWnd, byte[] rect);

    /// <summary>
    /// Flags for SHFullScreen, in show/hide pairs. Set at most one flag from each pair.
    /// </summary>
    [Flags]
    public enum SHFS : int
    {
        SHOWTASKBAR = 0x0001,
        HIDETASKBAR = 0x0002,    
        SHOWSIPBUTTON = 0x0004,
        HIDESIPBUTTON = 0x0008,
        SHOWSTARTICON = 0x0010,
        HIDESTARTICON = 0x0020
    }

    /// <summary>
    /// Only for actions whose pvParam is a string buffer. uiParam carries the buffer size.
    /// </summary>
    [DllImportAttribute("Coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet=CharSet.Unicode)]
    static extern int SystemParametersInfo4Strings(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

    /// <summary>
    /// Both actions return text through SystemParametersInfo4Strings.
    /// </summary>
    [Flags]
    public enum SystemParametersInfoActions : uint
    {
        SPI_GETPLATFORMTYPE = 257,
        SPI_GETOEMINFO = 258
    }

    public static int ExitProcess()
    {
        return TerminateProcess(66, 0);
    }

    /// <summary>
    /// Packs a color as COLORREF 0x00BBGGRR and drops alpha. For example, R=0x12, G=0x34, B=0x56
    /// gives 0x00563412.
    /// </summary>
    public static int ColorToWin32(Color color)
    {
        return color.R | color.G << 8 | color.B << 16;
    }

    /// <summary>
    /// Sets an event to the signaled state.
    /// </summary>
    /// <param name="hEvent">Handle to the event. </param>
    /// <returns></returns>
    public static bool SetEvent(IntPtr hEvent) { return EventModify(hEvent, EVENT_SET); }

    /// <summary>
    /// Sets an event to the nonsignaled state.
    /// </summary>
    /// <param name="hEvent">Handle to the event.</param>
    /// <returns></returns>
    public static bool ResetEvent(IntPtr hEvent) {  return EventModify(hEvent, EVENT_RESET); }

    /// <summary>
    /// Sets an event to the signaled state and then resets it to the nonsignaled state.
    /// </summary>
    /// <param name="hEvent">Handle to the event. </param>
    /// <returns></returns>
    public static bool PulseEvent(IntPtr hEvent) { return EventModify(hEvent, EVENT_PULSE); }

    /// <summary>
    /// Operation codes for EventModify: 1 pulses, 2 resets and 3 sets the event.
    /// </summary>
    private static int EVENT_PULSE = 1;

    private static int EVENT_RESET = 2;

    private static int EVENT_SET= 3;

    #region New things!

    /// <summary>
    /// The coredll export behind SetEvent, ResetEvent and PulseEvent. flag takes one of the EVENT_*
    /// codes above.
    /// </summary>
    [DllImport("coredll.dll", SetLastError=true)]
    public static extern bool EventModify(IntPtr hEvent, int flag);

    /// <summary>
    /// A null argument matches any class or any title. Returns IntPtr.Zero if no window matches.
    /// </summary>
    [DllImport("Coredll.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
    public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    /// <summary>
    /// IntPtr.Zero gives the screen DC. Every DC obtained here goes back through ReleaseDC with the
    /// same hWnd.
    /// </summary>
    [DllImport("coredll.dll")]
    public static extern IntPtr GetDC(IntPtr hWnd);

    /// <summary>
    /// hWndInsertAfter takes an HWND value cast to IntPtr, and uFlags takes SWP bits.
    /// </summary>
    [DllImport("Coredll.dll")]
    public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("coredll.dll")]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

    /// <summary>
    /// Converts the screen-space left, top, right and bottom into a Rectangle. For example, 10, 20,
    /// 250, 340 gives Rectangle(10, 20, 240, 320). The return value of the native call is ignored,
    /// so on failure the zeroed buffer yields 0, 0, 0, 0.
    /// </summary>
    public static Rectangle GetWindowRect(IntPtr hwnd)
    {
      byte[] rect = new byte[16];
      GetWindowRect(hwnd, rect);
      var left = BitConverter.ToInt32(rect, 0);
      var top = BitConverter.ToInt32(rect, 4);
      var width = BitConverter.ToInt32(rect, 8) - left;
      var height = BitConverter.ToInt32(rect, 12) - top;
      return new Rectangle(left, top, width, height);
    }

    /// <summary>
    /// Returns null when the call reports zero. The text is read into a buffer of 50 characters,
    /// and PlatformDetection compares the result against "SmartPhone".
    /// </summary>
    public static string GetPlatformType()
    {
      StringBuilder strPlatformType = new StringBuilder(50);
      if (SystemParametersInfo4Strings((uint)SystemParametersInfoActions.SPI_GETPLATFORMTYPE, 
                                        (uint)strPlatformType.Capacity, 
                                        strPlatformType, 
                                        0) > 0)
        return strPlatformType.ToString();
      else
        return null;
    }

    /// <summary>
    /// The input mode occupies the low 16 bits (MASK), while the IMMF flags use the high bits, so
    /// the two combine into one value. For example, NUMBERS | SHIFT gives 0x01000002.
    /// </summary>
    public enum EIM : uint
    {
      SPELL = 0,
      AMBIG = 1,
      NUMBERS = 2,
      TEXT = 3,
      MASK = 0x0000FFFF
    }

    public enum IMMF : uint
    {
      SHIFT = 0x01000000,
      CAPSLOCK = 0x02000000,
      MASK = 0xFFFF0000
    }

    /// <summary>
    /// A mix of ImmEscape codes, a window message and a request code. Cast to uint at each call.
    /// </summary>
    public enum IME : uint
    {
      IME_ESC_SET_MODE = 0x0800,
      IME_ESC_GET_MODE = 0x0801,
      IME_ESC_SKIP_AMBIG_MODE = 0x0807,
      WM_IME_REQUEST = 0x0288,
      IMR_ISIMEAWARE = 0x1000

    }

    /// <summary>
    /// Message codes for PostMessage and SendMessage. EM_GETINPUTMODE and EM_SETINPUTMODE are the
    /// adjacent codes 0xDD and 0xDE.
    /// </summary>
    public enum WinMessage : int
    {
      WM_CHAR = 0x0102,
      WM_USER = 0x0400,
      WM_HOTKEY = 0x0312,
      EM_GETINPUTMODE = 0x00DD,
      WM_CLOSE = 0x0010,
      EM_SETINPUTMODE = 0x00DE,
      WM_KEYDOWN = 0x0100,
      WM_KEYUP = 0x0101,
      WM_IME_STARTCOMPOSITION = 0x010D,
      WM_IME_ENDCOMPOSITION = 0x010E,
      WM_IME_COMPOSITION = 0x010F
    }

    /// <summary>
    /// Raster operations for BitBlt. Codes that involve a pattern use the brush currently selected
    /// in the destination DC.
    /// </summary>
    public enum RopType : uint
    {
      /// <summary>
      /// dest = source
      /// </summary>
      SRCCOPY = 0x00CC0020,
      /// <summary>
      /// dest = source OR dest
      /// </summary>
      SRCPAINT = 0x00EE0086,
      /// <summary>
      /// dest = source AND dest
      /// </summary>
      SRCAND = 0x008800C6,
      /// <summary>
      /// dest = source XOR dest
      /// </summary>
      SRCINVERT = 0x00660046,
      /// <summary>
      /// dest = source AND (NOT dest)
      /// </summary>
      SRCERASE = 0x00440328,
      /// <summary>
      /// dest = (NOT source)
      /// </summary>
      NOTSRCCOPY = 0x00330008,
      /// <summary>
      /// dest = (NOT src) AND (NOT dest)
      /// </summary>
      NOTSRCERASE = 0x001100A6,
      /// <summary>
      /// dest = (source AND pattern)
      /// </summary>
      MERGECOPY = 0x00C000CA,
      /// <summary>
      /// dest = (NOT source) OR dest
      /// </summary>
      MERGEPAINT = 0x00BB0226,
      /// <summary>
      /// dest = pattern
      /// </summary>
      PATCOPY = 0x00F00021,
      /// <summary>
      /// dest = DPSnoo
      /// </summary>
      PATPAINT = 0x00FB0A09,
      /// <summary>
      /// dest = pattern XOR dest
      /// </summary>
      PATINVERT = 0x005A0049,
      /// <summary>
      /// dest = (NOT dest)
      /// </summary>
      DSTINVERT = 0x00550009,
      /// <summary>
      /// dest = BLACK
      /// </summary>
      BLACKNESS = 0x00000042,
      /// <summary>
      /// dest = WHITE
      /// </summary>
      WHITENESS = 0x00FF0062,

    }

    #endregion
}
