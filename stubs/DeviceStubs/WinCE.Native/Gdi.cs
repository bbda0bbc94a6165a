// Stand-in for the GDI of a Windows CE device, as coredll.dll hands it out (stubs/native/gdi.c
// forwards those calls here): device contexts, bitmaps, pens, brushes, fonts and clip regions
// behind a table of handles, drawn with System.Drawing. A memory DC draws into the bitmap selected
// into it; a window DC (GetDC, BeginPaint) draws into a surface kept for the window, which is
// copied onto the window when the DC is released (Windows.cs finds the window of a handle). The
// screen's DC (GetDC of no window) is WINCE_SCREEN_WIDTH x WINCE_SCREEN_HEIGHT (240x320 unset).
// GdiImages.cs holds the device-side Interop.dll part (images, RGB data, text on bitmaps, fonts).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WinCE.Native
{
	public static partial class Gdi
	{
		// SetBkMode
		const int TRANSPARENT = 1;
		const int OPAQUE = 2;
		// SelectClipRgn results
		const int ERROR = 0;
		const int NULLREGION = 1;
		const int SIMPLEREGION = 2;
		// BitBlt
		const uint SRCCOPY = 0x00CC0020;
		// DrawText
		const int DT_CENTER = 1;
		const int DT_RIGHT = 2;
		const int DT_VCENTER = 4;
		const int DT_BOTTOM = 8;
		const int DT_SINGLELINE = 32;
		const int DT_NOCLIP = 256;

		class GdiBitmap
		{
			public Bitmap Image;
		}

		class GdiPen
		{
			public Color Color;
			public int Width;
		}

		class GdiBrush
		{
			public Color Color;
		}

		class GdiFont
		{
			public Font Font;
			public int Height;
			public Dictionary<char, float> Advances = new Dictionary<char, float>();
		}

		class GdiRegion
		{
			public Rectangle Rect;
		}

		class GdiDc
		{
			public GdiBitmap Bitmap;
			public IntPtr BitmapHandle, PenHandle, BrushHandle, FontHandle;
			public Control Window;
			public bool Dirty;
			public Rectangle? Clip;
			public Color TextColor = Color.Black;
			public Color BkColor = Color.White;
			public int BkMode = OPAQUE;
			public Point Position;
		}

		// Every call runs under this lock: libgdiplus's text (pango) is not safe on two threads at once.
		static readonly object sync = new object();
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static long next = 0x10000;
		static readonly Dictionary<Control, GdiBitmap> surfaces = new Dictionary<Control, GdiBitmap>();
		static GdiBitmap screen;

		// What a new DC holds: a 1x1 bitmap, a black pen, a white brush and the system font.
		static readonly IntPtr stockBitmap, stockPen, stockBrush, stockFont;

		static Gdi()
		{
			stockBitmap = Add(new GdiBitmap { Image = NewBitmap(1, 1, Color.Black) });
			stockPen = Add(new GdiPen { Color = Color.Black, Width = 1 });
			stockBrush = Add(new GdiBrush { Color = Color.White });
			stockFont = Add(new GdiFont { Font = new Font("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Point) });
		}

		static IntPtr Add(object o)
		{
			IntPtr h = new IntPtr(next++);
			handles[h] = o;
			return h;
		}

		static T Get<T>(IntPtr h) where T : class
		{
			object o;
			return handles.TryGetValue(h, out o) ? o as T : null;
		}

		static bool IsStock(IntPtr h)
		{
			return h == stockBitmap || h == stockPen || h == stockBrush || h == stockFont;
		}

		static Bitmap NewBitmap(int width, int height, Color fill)
		{
			Bitmap b = new Bitmap(Math.Max(width, 1), Math.Max(height, 1), PixelFormat.Format32bppArgb);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
				g.Clear(fill);
			return b;
		}

		// The screen's size (as the device reports it) comes from settings.
		static int Setting(string name, int def)
		{
			int value;
			return Int32.TryParse(Environment.GetEnvironmentVariable(name), out value) && value > 0 ? value : def;
		}

		static Color FromColorRef(int c)
		{
			return Color.FromArgb(c & 0xFF, (c >> 8) & 0xFF, (c >> 16) & 0xFF);
		}

		static int ToColorRef(Color c)
		{
			return c.R | c.G << 8 | c.B << 16;
		}

		static Rectangle ReadRect(IntPtr rect)
		{
			int left = Marshal.ReadInt32(rect, 0), top = Marshal.ReadInt32(rect, 4);
			return Rectangle.FromLTRB(left, top, Marshal.ReadInt32(rect, 8), Marshal.ReadInt32(rect, 12));
		}

		static Point[] ReadPoints(IntPtr points, int count)
		{
			Point[] p = new Point[Math.Max(count, 0)];
			for (int i = 0; i < p.Length; i++)
				p[i] = new Point(Marshal.ReadInt32(points, i * 8), Marshal.ReadInt32(points, i * 8 + 4));
			return p;
		}

		// The bitmap a DC draws into: the one selected into it, or its window's surface (kept at the
		// window's client size).
		static Bitmap Target(GdiDc dc)
		{
			if (dc.Window != null)
			{
				Size size = dc.Window.ClientSize;
				GdiBitmap s;
				if (!surfaces.TryGetValue(dc.Window, out s))
					surfaces[dc.Window] = s = new GdiBitmap { Image = NewBitmap(size.Width, size.Height, Color.White) };
				else if (s.Image.Size != size && size.Width > 0 && size.Height > 0)
				{
					Bitmap old = s.Image;
					s.Image = NewBitmap(size.Width, size.Height, Color.White);
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(s.Image))
						g.DrawImageUnscaled(old, 0, 0);
					old.Dispose();
				}
				dc.Bitmap = s;
			}
			return dc.Bitmap.Image;
		}

		// Runs draw on the DC's bitmap with its clip; false for a handle that is no DC.
		static bool Draw(IntPtr hdc, Action<System.Drawing.Graphics, GdiDc> draw)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return false;
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(Target(dc)))
				{
					g.SmoothingMode = SmoothingMode.None;
					g.PixelOffsetMode = PixelOffsetMode.Half;
					g.InterpolationMode = InterpolationMode.NearestNeighbor;
					if (dc.Clip.HasValue)
						g.SetClip(dc.Clip.Value);
					draw(g, dc);
				}
				dc.Dirty = true;
				return true;
			}
		}

		static Pen PenOf(GdiDc dc)
		{
			GdiPen p = Get<GdiPen>(dc.PenHandle) ?? Get<GdiPen>(stockPen);
			return new Pen(p.Color, Math.Max(p.Width, 1));
		}

		static Brush BrushOf(IntPtr brush)
		{
			GdiBrush b = Get<GdiBrush>(brush) ?? Get<GdiBrush>(stockBrush);
			return new SolidBrush(b.Color);
		}

		static GdiFont FontOf(IntPtr font)
		{
			return Get<GdiFont>(font) ?? Get<GdiFont>(stockFont);
		}

		// A 1-pixel line runs through the pixel centres.
		static PointF[] Centres(Point[] points)
		{
			PointF[] c = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
				c[i] = new PointF(points[i].X + 0.5f, points[i].Y + 0.5f);
			return c;
		}

		// ---- device contexts ----

		static IntPtr WindowDc(IntPtr hwnd)
		{
			Control window = hwnd != IntPtr.Zero ? Windows.FromHandle(hwnd) : null;
			if (hwnd != IntPtr.Zero && window == null)
				return IntPtr.Zero;
			lock (sync)
			{
				GdiDc dc = new GdiDc { PenHandle = stockPen, BrushHandle = stockBrush, FontHandle = stockFont, Window = window };
				if (window == null)
				{
					if (screen == null)
						screen = new GdiBitmap { Image = NewBitmap(Setting("WINCE_SCREEN_WIDTH", 240), Setting("WINCE_SCREEN_HEIGHT", 320), Color.White) };
					dc.Bitmap = screen;
				}
				return Add(dc);
			}
		}

		public static IntPtr GetDC(IntPtr hwnd)
		{
			return WindowDc(hwnd);
		}

		// Copies the window's surface onto the window (on the window's thread) and frees the DC.
		public static int ReleaseDC(IntPtr hwnd, IntPtr hdc)
		{
			Control window;
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return 0;
				handles.Remove(hdc);
				window = dc.Dirty ? dc.Window : null;
			}
			if (window != null && window.IsHandleCreated && !window.IsDisposed)
			{
				if (window.InvokeRequired)
					window.BeginInvoke((MethodInvoker) delegate { Show(window); });
				else
					Show(window);
			}
			return 1;
		}

		static void Show(Control window)
		{
			if (window.IsDisposed)
			{
				lock (sync)
					surfaces.Remove(window);
				return;
			}
			using (System.Drawing.Graphics g = window.CreateGraphics())
			lock (sync)
			{
				GdiBitmap s;
				if (!surfaces.TryGetValue(window, out s))
					return;
				g.CompositingMode = CompositingMode.SourceCopy;
				g.DrawImageUnscaled(s.Image, 0, 0);
			}
		}

		// rect receives the part to paint: the whole client area.
		public static IntPtr BeginPaint(IntPtr hwnd, IntPtr rect)
		{
			IntPtr hdc = WindowDc(hwnd);
			Control window = hdc != IntPtr.Zero ? Windows.FromHandle(hwnd) : null;
			Size size = window != null ? window.ClientSize : Size.Empty;
			int[] r = { 0, 0, size.Width, size.Height };
			Marshal.Copy(r, 0, rect, 4);
			return hdc;
		}

		public static int EndPaint(IntPtr hwnd, IntPtr hdc)
		{
			return ReleaseDC(hwnd, hdc);
		}

		// A memory DC of the screen's kind, holding the 1x1 stock bitmap.
		public static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			lock (sync)
			{
				if (hdc != IntPtr.Zero && Get<GdiDc>(hdc) == null)
					return IntPtr.Zero;
				return Add(new GdiDc { Bitmap = Get<GdiBitmap>(stockBitmap), BitmapHandle = stockBitmap,
					PenHandle = stockPen, BrushHandle = stockBrush, FontHandle = stockFont });
			}
		}

		// Screen pixels start black. No DC means the screen's.
		public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height)
		{
			lock (sync)
			{
				if ((hdc != IntPtr.Zero && Get<GdiDc>(hdc) == null) || width <= 0 || height <= 0)
					return IntPtr.Zero;
				return Add(new GdiBitmap { Image = NewBitmap(width, height, Color.Black) });
			}
		}

		public static IntPtr CreatePen(int style, int width, int color)
		{
			lock (sync)
				return Add(new GdiPen { Color = FromColorRef(color), Width = width });
		}

		public static IntPtr CreateSolidBrush(int color)
		{
			lock (sync)
				return Add(new GdiBrush { Color = FromColorRef(color) });
		}

		public static IntPtr CreateRectRgn(int left, int top, int right, int bottom)
		{
			lock (sync)
				return Add(new GdiRegion { Rect = Rectangle.FromLTRB(Math.Min(left, right), Math.Min(top, bottom), Math.Max(left, right), Math.Max(top, bottom)) });
		}

		// The previous object of the same kind (a region: the kind of clip it gives); 0 on failure.
		public static IntPtr SelectObject(IntPtr hdc, IntPtr obj)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				object o = Get<object>(obj);
				IntPtr old = IntPtr.Zero;
				if (dc == null || o == null)
					return IntPtr.Zero;
				if (o is GdiBitmap)
				{
					if (dc.Window != null || dc.BitmapHandle == IntPtr.Zero)
						return IntPtr.Zero;
					old = dc.BitmapHandle;
					dc.BitmapHandle = obj;
					dc.Bitmap = (GdiBitmap) o;
				}
				else if (o is GdiPen)
				{
					old = dc.PenHandle;
					dc.PenHandle = obj;
				}
				else if (o is GdiBrush)
				{
					old = dc.BrushHandle;
					dc.BrushHandle = obj;
				}
				else if (o is GdiFont)
				{
					old = dc.FontHandle;
					dc.FontHandle = obj;
				}
				else if (o is GdiRegion)
					return new IntPtr(SelectClipRgn(hdc, obj));
				return old;
			}
		}

		// Frees any kind of handle (DCs too); the stock objects stay.
		public static int DeleteObject(IntPtr obj)
		{
			lock (sync)
			{
				object o = Get<object>(obj);
				if (o == null)
					return 0;
				if (IsStock(obj))
					return 1;
				handles.Remove(obj);
				if (o is GdiBitmap)
					((GdiBitmap) o).Image.Dispose();
				else if (o is GdiFont)
					((GdiFont) o).Font.Dispose();
				return 1;
			}
		}

		public static int DeleteDC(IntPtr hdc)
		{
			return DeleteObject(hdc);
		}

		// A copy of the region's rectangle becomes the clip; no region removes it.
		public static int SelectClipRgn(IntPtr hdc, IntPtr rgn)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return ERROR;
				if (rgn == IntPtr.Zero)
				{
					dc.Clip = null;
					return SIMPLEREGION;
				}
				GdiRegion r = Get<GdiRegion>(rgn);
				if (r == null)
					return ERROR;
				dc.Clip = r.Rect;
				return r.Rect.Width > 0 && r.Rect.Height > 0 ? SIMPLEREGION : NULLREGION;
			}
		}

		// ---- drawing ----

		public static int FillRect(IntPtr hdc, IntPtr rect, IntPtr brush)
		{
			Rectangle r = ReadRect(rect);
			lock (sync)
			{
				if (Get<GdiBrush>(brush) == null)
					return 0;
				return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
				{
					using (Brush b = BrushOf(brush))
						g.FillRectangle(b, r);
				}) ? 1 : 0;
			}
		}

		// Filled with the DC's brush and outlined with its pen.
		public static int Polygon(IntPtr hdc, IntPtr points, int count)
		{
			Point[] p = ReadPoints(points, count);
			if (p.Length < 2)
				return 0;
			return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
			{
				using (Brush b = BrushOf(dc.BrushHandle))
					g.FillPolygon(b, p);
				using (Pen pen = PenOf(dc))
					g.DrawPolygon(pen, Centres(p));
			}) ? 1 : 0;
		}

		public static int Polyline(IntPtr hdc, IntPtr points, int count)
		{
			Point[] p = ReadPoints(points, count);
			if (p.Length < 2)
				return 0;
			return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
			{
				using (Pen pen = PenOf(dc))
					g.DrawLines(pen, Centres(p));
			}) ? 1 : 0;
		}

		// old (may be 0) receives the previous position.
		public static int MoveToEx(IntPtr hdc, int x, int y, IntPtr old)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return 0;
				if (old != IntPtr.Zero)
					Marshal.Copy(new int[] { dc.Position.X, dc.Position.Y }, 0, old, 2);
				dc.Position = new Point(x, y);
				return 1;
			}
		}

		public static int LineTo(IntPtr hdc, int x, int y)
		{
			return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
			{
				using (Pen pen = PenOf(dc))
					g.DrawLines(pen, Centres(new Point[] { dc.Position, new Point(x, y) }));
				dc.Position = new Point(x, y);
			}) ? 1 : 0;
		}

		// The colour set, or -1 outside the DC.
		public static int SetPixel(IntPtr hdc, int x, int y, int color)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return -1;
				Bitmap b = Target(dc);
				if (x < 0 || y < 0 || x >= b.Width || y >= b.Height || (dc.Clip.HasValue && !dc.Clip.Value.Contains(x, y)))
					return -1;
				b.SetPixel(x, y, FromColorRef(color));
				dc.Dirty = true;
				return color;
			}
		}

		// The box's right and bottom edges are outside the ellipse.
		public static int Ellipse(IntPtr hdc, int left, int top, int right, int bottom)
		{
			return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
			{
				using (Brush b = BrushOf(dc.BrushHandle))
					g.FillEllipse(b, left, top, right - left, bottom - top);
				using (Pen pen = PenOf(dc))
					g.DrawEllipse(pen, left + 0.5f, top + 0.5f, right - left - 1, bottom - top - 1);
			}) ? 1 : 0;
		}

		// Only SRCCOPY is used: the source pixels replace the destination's, inside its clip.
		public static int BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop)
		{
			lock (sync)
			{
				GdiDc src = Get<GdiDc>(hdcSrc);
				if (src == null || (uint) rop != SRCCOPY)
					return 0;
				Bitmap from = Target(src);
				Rectangle part = Rectangle.Intersect(new Rectangle(xSrc, ySrc, width, height), new Rectangle(Point.Empty, from.Size));
				if (part.Width <= 0 || part.Height <= 0)
					return Get<GdiDc>(hdcDest) != null ? 1 : 0;
				using (Bitmap copy = from.Clone(part, PixelFormat.Format32bppArgb))
					return Draw(hdcDest, delegate(System.Drawing.Graphics g, GdiDc dc)
					{
						g.CompositingMode = CompositingMode.SourceCopy;
						g.DrawImage(copy, new Rectangle(x + part.X - xSrc, y + part.Y - ySrc, part.Width, part.Height),
							0, 0, part.Width, part.Height, GraphicsUnit.Pixel);
					}) ? 1 : 0;
			}
		}

		// ---- text ----

		public static int SetTextColor(IntPtr hdc, int color)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return -1;
				int old = ToColorRef(dc.TextColor);
				dc.TextColor = FromColorRef(color);
				return old;
			}
		}

		public static int SetBkMode(IntPtr hdc, int mode)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null || (mode != TRANSPARENT && mode != OPAQUE))
					return 0;
				int old = dc.BkMode;
				dc.BkMode = mode;
				return old;
			}
		}

		static readonly StringFormat format = TextFormat();

		static StringFormat TextFormat()
		{
			StringFormat f = (StringFormat) StringFormat.GenericTypographic.Clone();
			f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			f.HotkeyPrefix = HotkeyPrefix.None;
			return f;
		}

		// The text of a UTF-8 string, at most len UTF-16 characters of it (all of it for len -1).
		static string Text(IntPtr text, int len)
		{
			string s = Marshal.PtrToStringAnsi(text) ?? "";
			return len >= 0 && len < s.Length ? s.Substring(0, len) : s;
		}

		static int FontHeight(GdiFont font)
		{
			if (font.Height == 0)
				font.Height = (int) Math.Ceiling(font.Font.GetHeight(96f));
			return font.Height;
		}

		// The cumulative widths of the text's characters (as GDI gives them, without kerning).
		static int[] Extents(GdiFont font, string text)
		{
			int[] extents = new int[text.Length];
			float sum = 0;
			using (Bitmap b = new Bitmap(1, 1))
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
			{
				for (int i = 0; i < text.Length; i++)
				{
					float advance;
					if (!font.Advances.TryGetValue(text[i], out advance))
						font.Advances[text[i]] = advance = g.MeasureString(text[i].ToString(), font.Font, PointF.Empty, format).Width;
					sum += advance;
					extents[i] = (int) Math.Round(sum);
				}
			}
			return extents;
		}

		// Single-line text in the DC's font and text colour, placed in rect by the DT_ flags; the
		// result is the text's height.
		static int DrawLine(System.Drawing.Graphics g, GdiDc dc, GdiFont font, string text, Rectangle rect, int flags)
		{
			int[] extents = Extents(font, text);
			Size size = new Size(extents.Length > 0 ? extents[extents.Length - 1] : 0, FontHeight(font));
			int x = rect.Left, y = rect.Top;
			if ((flags & DT_RIGHT) != 0)
				x = rect.Right - size.Width;
			else if ((flags & DT_CENTER) != 0)
				x = rect.Left + (rect.Width - size.Width) / 2;
			if ((flags & DT_SINGLELINE) != 0 && (flags & DT_BOTTOM) != 0)
				y = rect.Bottom - size.Height;
			else if ((flags & DT_SINGLELINE) != 0 && (flags & DT_VCENTER) != 0)
				y = rect.Top + (rect.Height - size.Height) / 2;
			if ((flags & DT_NOCLIP) == 0)
				g.IntersectClip(rect);
			if (dc.BkMode == OPAQUE)
				using (Brush bk = new SolidBrush(dc.BkColor))
					g.FillRectangle(bk, x, y, size.Width, size.Height);
			g.TextRenderingHint = TextRenderingHint.AntiAlias;
			g.PixelOffsetMode = PixelOffsetMode.None;
			using (Brush b = new SolidBrush(dc.TextColor))
				g.DrawString(text, font.Font, b, x, y, format);
			return size.Height;
		}

		// text: UTF-8.
		public static int DrawText(IntPtr hdc, IntPtr text, int len, IntPtr rect, int flags)
		{
			string s = Text(text, len);
			Rectangle r = ReadRect(rect);
			int height = 0;
			Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
			{
				height = DrawLine(g, dc, FontOf(dc.FontHandle), s, r, flags);
			});
			return height;
		}

		// The size of the text in the DC's font; fit (may be 0) receives how many characters fit
		// in maxExtent, extents (may be 0) the width of each first 1, 2, ... characters.
		public static int GetTextExtentExPoint(IntPtr hdc, IntPtr text, int len, int maxExtent, IntPtr fit, IntPtr extents, IntPtr size)
		{
			lock (sync)
			{
				GdiDc dc = Get<GdiDc>(hdc);
				if (dc == null)
					return 0;
				GdiFont font = FontOf(dc.FontHandle);
				string s = Text(text, len);
				int[] e = Extents(font, s);
				if (fit != IntPtr.Zero)
				{
					int n = 0;
					while (n < e.Length && e[n] <= maxExtent)
						n++;
					Marshal.WriteInt32(fit, n);
				}
				if (extents != IntPtr.Zero && e.Length > 0)
					Marshal.Copy(e, 0, extents, e.Length);
				if (size != IntPtr.Zero)
					Marshal.Copy(new int[] { e.Length > 0 ? e[e.Length - 1] : 0, FontHeight(font) }, 0, size, 2);
				return 1;
			}
		}
	}
}
