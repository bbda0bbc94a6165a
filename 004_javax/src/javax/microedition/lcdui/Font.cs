/*
 * Wraps a native font handle and measures text with text-extent calls on a private memory DC that
 * has the font selected. getFont returns one of two cached instances, bold or normal, shared by
 * all callers; face and size are ignored. substringWidth keeps the cumulative widths of the last
 * string measured, so repeated measurements of one string need no further native calls.
 */
using System;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using javaNet.util;

namespace javax.microedition.lcdui
{

	public class Font{
		public static int STYLE_PLAIN		= 0;
		public static int STYLE_BOLD		= 1;
		public static int STYLE_ITALIC		= 2;
		public static int STYLE_UNDERLINED	= 4;
		public static int SIZE_SMALL		= 8;
		public static int SIZE_MEDIUM		= 0;
		public static int SIZE_LARGE		= 16;
		public static int FACE_SYSTEM		= 0;
		public static int FACE_MONOSPACE	= 32;
		public static int FACE_PROPORTIONAL	= 64;
		public static int FONT_STATIC_TEXT	= 0;
		public static int FONT_INPUT_TEXT	= 1;

		public IntPtr NativeFont
		{
			get { return _nativeFont; }
		}

		private IntPtr _nativeFont = IntPtr.Zero;
		private int _height = 0;

		private string _cachedString = null;
		private int [] _cachedLens = null;

		private IntPtr _hdc = IntPtr.Zero;

		private static Font _ftBold;
		private static Font _ftNormal;

		public Font(IntPtr nativeFont)
		{
			_nativeFont = nativeFont;
		}


		public static Font getDefaultFont()
		{
			return getFont(FACE_SYSTEM, STYLE_PLAIN, SIZE_MEDIUM);
		}

		/// <summary>
		/// Only a style exactly equal to STYLE_BOLD gets the bold font; STYLE_BOLD|STYLE_ITALIC (3)
		/// gets the normal one.
		/// </summary>
		public static Font getFont(int face, int style, int size)
		{
			if (style == STYLE_BOLD)
			{
				if (_ftBold == null)
					_ftBold = new Font(WMFonts.GetFontHandle(true));
				return _ftBold;
			}
			else
			{
				if (_ftNormal == null)
					_ftNormal = new Font(WMFonts.GetFontHandle(false));
				return _ftNormal;
			}
		}

		public int charWidth(char ch)
		{
			return stringWidth(ch.ToString());
		}

		public int charsWidth(char [] ch, int offset, int length)
		{
			throw new NotSupportedException();
		}

		public int stringWidth(string str)
		{
			return GetTextSize(str).cx;
		}

		/// <summary>
		/// _cachedLens[i] is the width of the first i+1 characters, so a substring width is the
		/// extent at its end minus the extent just before it. Example: "abc" with [5,11,18], offset
		/// 1 and len 2 gives 18 - 5 = 13. The lock guards the shared cache.
		/// </summary>
		public  int substringWidth(string str, int offset, int len)
		{
			if (_hdc == IntPtr.Zero)
				_hdc = CreateTempHdc();
			int result, start;
			WMFonts.SIZE size;
			lock (this)
			{
				if (str != _cachedString)
				{
					_cachedLens = new int [str.Length];

					WMFonts.GetTextExtentExPoint3(_hdc, str, str.Length, 0, null,
						_cachedLens, out size);
					_cachedString = str;
				}

				start = (offset == 0) ? 0 : _cachedLens[offset-1];
				result = (offset + len == 0) ? 0 : _cachedLens[offset + len - 1];
			}
			return result - start;
		}

		/// <summary>
		/// Measures a sample that has both ascenders and descenders once and caches it; 0 means not
		/// measured yet.
		/// </summary>
		public int getHeight()
		{
			if (_height == 0)
			{
				WMFonts.SIZE size = GetTextSize("AyjI");
				_height = size.cy;
			}

			return _height;

		}

		public WMFonts.SIZE GetTextSize(string text) 
		{
			if (_hdc == IntPtr.Zero)
				_hdc = CreateTempHdc();

			WMFonts.SIZE size;
			WMFonts.GetTextExtentExPoint(_hdc, text, text.Length, 0, null, null, out size);
			return size;
		}


		/// <summary>
		/// Created lazily on first measurement and kept for the Font's lifetime with the font
		/// selected. The screen DC is released at once.
		/// </summary>
		private IntPtr CreateTempHdc()
		{
			IntPtr screenDC = Win32Interop.GetDC(IntPtr.Zero);
			IntPtr compatibleDC = Win32Interop.CreateCompatibleDC(screenDC);
			Win32Interop.SelectObject(compatibleDC, _nativeFont);
			Win32Interop.ReleaseDC(IntPtr.Zero, screenDC);
			return compatibleDC;
		}

	}
}
