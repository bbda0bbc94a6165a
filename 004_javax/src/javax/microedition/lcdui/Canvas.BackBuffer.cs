using System;
using System.Drawing;

namespace javax.microedition.lcdui
{
	public partial class Canvas
	{
		/// <summary>
		/// The memory DC that paint() draws into before the result is copied to hdc. It is made on
		/// first use, compatible with hdc and of the canvas size, and kept until OnResize frees it.
		/// </summary>
		IntPtr GetBackBufferHdc(IntPtr hdc)
		{
			if ( _hdcBackBuffer == IntPtr.Zero )
			{
				_hdcBackBuffer = Win32Interop.CreateCompatibleDC(hdc);
				_bmpBackBuffer = Win32Interop.CreateCompatibleBitmap(hdc, Width, Height);
				Win32Interop.SelectObject(_hdcBackBuffer, _bmpBackBuffer);
				_sizeBackBuffer = new Size(Width, Height);
			}
			return _hdcBackBuffer;
		}
	}
}
