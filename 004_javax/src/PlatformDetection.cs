/*
 * Classifies the device by comparing the platform string from Win32Interop with "SmartPhone" once
 * and caching the answer; any other value, null included, counts as Pocket PC.
 */
using System;
using System.Runtime.InteropServices;

public class PlatformDetection
{
  private static Boolean isSmartphone = false;
  private static Boolean isPlatformDeterm = false;

  [DllImport("Interop.Dll")]
  private static extern int HasTrackWheel();
  
  public static Boolean IsSmartphone()
  {
    if (!isPlatformDeterm)
    {
      isSmartphone = Win32Interop.GetPlatformType() == "SmartPhone";
      isPlatformDeterm = true;
    }
    return isSmartphone;
  }

  public static Boolean IsPocketPC()
  {
    return !IsSmartphone();
  }

  public static Boolean HasScrollWheel()
  {
    return HasTrackWheel() == 1;
  }
}
