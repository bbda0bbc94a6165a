// Stand-in for the drawing part of the device-side Interop.dll (stubs/native/gdi.c forwards those
// calls here): images decoded, cut, drawn (with alpha) and read as ARGB ints, text drawn into a
// bitmap, the application's fonts and picture thumbnails. An image is a bitmap handle of the GDI
// stand-in (Gdi.cs), so one can be selected into a DC and drawn on.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WinCE.Native
{
	public static partial class Gdi
	{
		// name: UTF-8; size in points.
		public static IntPtr CreateAppFont(IntPtr name, int bold, int size)
		{
			string face = Marshal.PtrToStringAnsi(name) ?? "Tahoma";
			lock (sync)
				return Add(new GdiFont { Font = new Font(face, size, bold != 0 ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point) });
		}

		// A new image starts white.
		public static IntPtr CreateEmptyImage(int width, int height)
		{
			if (width <= 0 || height <= 0)
				return IntPtr.Zero;
			lock (sync)
				return Add(new GdiBitmap { Image = NewBitmap(width, height, Color.White) });
		}

		// Decodes len bytes of PNG, JPEG, GIF or BMP data; width and height receive the size. 0 when
		// the data is no image.
		public static IntPtr CreateImageFromBuffer(IntPtr data, int len, IntPtr width, IntPtr height)
		{
			byte[] bytes = new byte[Math.Max(len, 0)];
			Marshal.Copy(data, bytes, 0, bytes.Length);
			Bitmap image;
			try
			{
				using (MemoryStream stream = new MemoryStream(bytes))
				using (Bitmap decoded = new Bitmap(stream))
					image = Argb(decoded);
			}
			catch (ArgumentException)
			{
				return IntPtr.Zero;
			}
			Marshal.WriteInt32(width, image.Width);
			Marshal.WriteInt32(height, image.Height);
			lock (sync)
				return Add(new GdiBitmap { Image = image });
		}

		static Bitmap Argb(Image image)
		{
			Bitmap b = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
			}
			return b;
		}

		// An image from width*height ARGB ints, row by row.
		public static IntPtr CreateImageFromRGB(IntPtr rgb, int width, int height)
		{
			if (width <= 0 || height <= 0)
				return IntPtr.Zero;
			Bitmap image = FromRgb(rgb, width, height);
			lock (sync)
				return Add(new GdiBitmap { Image = image });
		}

		static Bitmap FromRgb(IntPtr rgb, int width, int height)
		{
			Bitmap b = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData data = b.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			int[] row = new int[width];
			for (int y = 0; y < height; y++)
			{
				Marshal.Copy(new IntPtr(rgb.ToInt64() + (long) y * width * 4), row, 0, width);
				Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long) y * data.Stride), width);
			}
			b.UnlockBits(data);
			return b;
		}

		// A new image of the part of image at x, y (transparent where the part leaves the image).
		public static IntPtr CopyRegion(IntPtr image, int x, int y, int width, int height)
		{
			lock (sync)
			{
				GdiBitmap src = Get<GdiBitmap>(image);
				if (src == null || width <= 0 || height <= 0)
					return IntPtr.Zero;
				Bitmap part = new Bitmap(width, height, PixelFormat.Format32bppArgb);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(part))
				{
					g.CompositingMode = CompositingMode.SourceCopy;
					g.DrawImage(src.Image, new Rectangle(0, 0, width, height), x, y, width, height, GraphicsUnit.Pixel);
				}
				return Add(new GdiBitmap { Image = part });
			}
		}

		public static IntPtr GetImageFromHbitmap(IntPtr bitmap, int x, int y, int width, int height)
		{
			return CopyRegion(bitmap, x, y, width, height);
		}

		public static int ReleaseImage(IntPtr image)
		{
			lock (sync)
				return Get<GdiBitmap>(image) != null ? DeleteObject(image) : 0;
		}

		// Draws the part of image at srcX, srcY (srcWidth x srcHeight) into the rectangle at x, y
		// (width x height), blended by the image's alpha times alpha/255.
		static int DrawPart(IntPtr hdc, IntPtr image, int x, int y, int width, int height, int srcX, int srcY, int srcWidth, int srcHeight, int alpha)
		{
			lock (sync)
			{
				GdiBitmap src = Get<GdiBitmap>(image);
				if (src == null)
					return 0;
				return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
				{
					Rectangle to = new Rectangle(x, y, width, height);
					if (alpha >= 255)
						g.DrawImage(src.Image, to, srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel);
					else
						using (ImageAttributes a = new ImageAttributes())
						{
							a.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(alpha, 0) / 255f });
							g.DrawImage(src.Image, to, srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel, a);
						}
				}) ? 1 : 0;
			}
		}

		public static int DrawImage(IntPtr hdc, IntPtr image, int x, int y, int width, int height)
		{
			return DrawPart(hdc, image, x, y, width, height, 0, 0, width, height, 255);
		}

		// alpha: 0 (invisible) to 255 (as the image is).
		public static int DrawImageAlpha(IntPtr hdc, IntPtr image, int x, int y, int width, int height, int alpha)
		{
			return DrawPart(hdc, image, x, y, width, height, 0, 0, width, height, alpha);
		}

		public static int DrawRegion(IntPtr hdc, IntPtr image, int x, int y, int width, int height, int srcX, int srcY, int srcWidth, int srcHeight)
		{
			return DrawPart(hdc, image, x, y, width, height, srcX, srcY, srcWidth, srcHeight, 255);
		}

		// Draws width*height ARGB ints, row by row, blended by their alpha.
		public static int DrawRGB(IntPtr hdc, IntPtr rgb, int x, int y, int width, int height)
		{
			if (width <= 0 || height <= 0)
				return 0;
			using (Bitmap b = FromRgb(rgb, width, height))
				return Draw(hdc, delegate(System.Drawing.Graphics g, GdiDc dc)
				{
					g.DrawImage(b, new Rectangle(x, y, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
				}) ? 1 : 0;
		}

		// Writes the ARGB ints of the part at x, y into rgb, width ints a row; pixels outside the
		// image are left as they were.
		public static int GetRGB(IntPtr image, IntPtr rgb, int x, int y, int width, int height)
		{
			lock (sync)
			{
				GdiBitmap src = Get<GdiBitmap>(image);
				if (src == null)
					return 0;
				Rectangle part = Rectangle.Intersect(new Rectangle(x, y, width, height), new Rectangle(Point.Empty, src.Image.Size));
				if (part.Width <= 0 || part.Height <= 0)
					return 1;
				BitmapData data = src.Image.LockBits(part, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				int[] row = new int[part.Width];
				for (int i = 0; i < part.Height; i++)
				{
					Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long) i * data.Stride), row, 0, part.Width);
					long at = (long) (part.Y - y + i) * width + (part.X - x);
					Marshal.Copy(row, 0, new IntPtr(rgb.ToInt64() + at * 4), part.Width);
				}
				src.Image.UnlockBits(data);
				return 1;
			}
		}

		// Draws text (UTF-8, len characters) into the bitmap at rect's left and top, in font (0:
		// the system font) and color (a COLORREF), with no background.
		public static int DrawString(IntPtr bitmap, IntPtr text, int len, IntPtr rect, int flags, IntPtr font, int color)
		{
			string s = Text(text, len);
			Rectangle r = ReadRect(rect);
			lock (sync)
			{
				GdiBitmap target = Get<GdiBitmap>(bitmap);
				if (target == null)
					return 0;
				GdiDc dc = new GdiDc { Bitmap = target, TextColor = FromColorRef(color), BkMode = TRANSPARENT };
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(target.Image))
					DrawLine(g, dc, FontOf(font), s, r, flags);
				return 1;
			}
		}

		// The middle square of a picture file (path: UTF-8), scaled to size x size; width and height
		// receive the size. 0 when the file is no picture.
		public static IntPtr GetSquareThumbnailFromFile(IntPtr path, int size, IntPtr width, IntPtr height)
		{
			Bitmap thumb;
			try
			{
				// the device has no current folder: a path without its leading '/' is from the root
				using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(Path.Combine("/", Marshal.PtrToStringAnsi(path)))))
				using (Bitmap picture = new Bitmap(stream))
				{
					int side = Math.Min(picture.Width, picture.Height);
					thumb = new Bitmap(size, size, PixelFormat.Format32bppArgb);
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(thumb))
					{
						g.InterpolationMode = InterpolationMode.HighQualityBicubic;
						g.DrawImage(picture, new Rectangle(0, 0, size, size), (picture.Width - side) / 2, (picture.Height - side) / 2, side, side, GraphicsUnit.Pixel);
					}
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is ArgumentException || e is UnauthorizedAccessException))
					throw;
				return IntPtr.Zero;
			}
			Marshal.WriteInt32(width, size);
			Marshal.WriteInt32(height, size);
			lock (sync)
				return Add(new GdiBitmap { Image = thumb });
		}
	}
}
