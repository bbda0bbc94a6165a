/*
 * Supplies the app's 9-point regular and bold fonts, both as native handles from Interop.Dll and
 * as managed Font objects, with the face name chosen by platform. Each of the four is created on
 * first request and cached in a static field under one shared lock, so later calls return the same
 * object and nothing here releases them. The GetTextExtentExPoint imports let callers measure text
 * against a device context.
 */
using System;
using System.Runtime.InteropServices;

public class WMFonts
{
  private static System.Drawing.Font _ftBold = null;
  private static System.Drawing.Font _ftNormal = null;

  private static IntPtr _hBold = IntPtr.Zero;
  private static IntPtr _hNormal = IntPtr.Zero;

  /// <summary>
  /// Guards both lazy-init methods so two threads cannot each create the same font.
  /// </summary>
  private static object _loc = new object();

  public WMFonts()
  {
  }

  [DllImport("coredll.dll")]
  public static extern int GetTextExtentExPoint(IntPtr hdc, string text, int len, int nMaxExtent, int[] lpnFit, int[] alpDx, out SIZE size);

  /// <summary>
  /// Same native function as GetTextExtentExPoint, but returns the fitted character count as a
  /// single out int.
  /// </summary>
  [DllImport("coredll.dll", EntryPoint = "GetTextExtentExPoint")]
  public static extern int GetTextExtentExPoint2(IntPtr hdc, string text, int len, int nMaxExtent, out int lpnFit, int[] alpDx, out SIZE size);

  [DllImport("coredll.dll", EntryPoint = "GetTextExtentExPoint")]
  public static extern int GetTextExtentExPoint3(IntPtr hdc, string text, int len, int nMaxExtent, int[] lpnFit, int[] alpDx, out SIZE size);

  [StructLayout(LayoutKind.Sequential)]
  public struct SIZE
  {
    public int cx;
    public int cy;
  }

  [DllImport("interop.dll")]
  private static extern IntPtr CreateAppFont(string name, 
                                              bool bold,
                                              int size);

  /// <summary>
  /// Pocket PC gets Tahoma; any other platform, which here means Smartphone, gets Segoe.
  /// </summary>
  public static string GetNativeFontName()
  {
    if (PlatformDetection.IsPocketPC())
      return "Tahoma";
    else
      return "Segoe";
  }

  public static IntPtr GetFontHandle(bool bBold)
  {
    lock(_loc)
    {
      if (bBold)
      {
        if (_hBold == IntPtr.Zero)
          _hBold = CreateAppFont(GetNativeFontName(), true, 9);
        return _hBold;
      }

      if (_hNormal == IntPtr.Zero)
        _hNormal = CreateAppFont(GetNativeFontName(), false, 9);
      return _hNormal;
    }
  }

  public static System.Drawing.Font GetFont(bool bBold)
  {
    lock(_loc)
    {
      if (bBold)
      {
        if (_ftBold == null)
          _ftBold = new System.Drawing.Font(GetNativeFontName(), 
                                             9, 
                                             System.Drawing.FontStyle.Bold);

        return _ftBold;
      }

      if (_ftNormal == null)
        _ftNormal = new System.Drawing.Font(GetNativeFontName(), 9, System.Drawing.FontStyle.Regular);

      return _ftNormal;
    }
  }
}
