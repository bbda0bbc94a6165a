/*
 * Holds the drawing state of one graphics context: colour, GDI brush and pen, font handle,
 * translation and clip rectangle.
 */
using System;
using System.Drawing;


namespace javax.microedition.lcdui
{
	internal class GraphicsProperties
	{
		public Color color = Color.Black;
		/// <summary>
		/// Each instance creates its own black solid brush and 1-pixel pen.
		/// </summary>
		public IntPtr Brush = Win32Interop.CreateSolidBrush(Win32Interop.ColorToWin32 (Color.Black));
		public IntPtr Pen = Win32Interop.CreatePen(Win32Interop.PS_SOLID, 1, Win32Interop.ColorToWin32 (Color.Black));
		public IntPtr Font = IntPtr.Zero;
		public int translateX = 0;
		public int translateY = 0;
		public int clipX = 0;
		public int clipY = 0;
		/// <summary>
		/// int.MaxValue makes the default clip effectively unbounded.
		/// </summary>
		public int clipWidth = int.MaxValue;
		public int clipHeight = int.MaxValue;
		
		/// <summary>
		/// Deletes only the brush and pen; the Font handle is left alone.
		/// </summary>
		public void Dispose()
		{
			Win32Interop.DeleteObject(Brush);
			Win32Interop.DeleteObject(Pen);
		}

	}
}
