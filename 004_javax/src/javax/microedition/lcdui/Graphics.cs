using System;
using System.Windows.Forms;
using javaNet.io;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace javax.microedition.lcdui
{
	/// <summary>
	/// Wraps either a device context or a bitmap handle, never both; every drawing call reaches the
	/// handle through TempHdc, so both kinds take the same code path.
	/// </summary>
	public class Graphics : System.IDisposable
	{
		public Graphics(IntPtr hdc) : this(false,hdc){
		}
		
		private GraphicsProperties _graphicsProps = new GraphicsProperties();

		//the handle context to which all our graphics operations will be applied
		public IntPtr _hdc = IntPtr.Zero;
		private IntPtr _hBmp = IntPtr.Zero;

		private const int DrawTextFormat = Win32Interop.DT_NOPREFIX | Win32Interop.DT_NOCLIP | Win32Interop.DT_SINGLELINE;

		[DllImport("Interop.dll", EntryPoint = "DrawRGB")]
		private static extern bool DrawRGB(IntPtr hdc,int[] rgb,int x,int y,int width,int height);
		
		public void Dispose()
		{ 
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~Graphics() {
			Dispose(false);
		}

		private bool disposed = false; 

		/// <summary>
		/// Only the managed graphics properties are released, and only on the Dispose() path; the
		/// finalizer path releases nothing here. The flag is set on every call, so repeated Dispose
		/// calls are harmless.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called. 
			if(!this.disposed) 
			{ 
				if(disposing) 
				{ 
					// Release disposable objects used by this instance here. 
					_graphicsProps.Dispose();			
				}

				// Release unmanaged resources. If disposing is false, 
				// only the following code is executed.            

				// Note that this is not thread safe. 
				// Another thread could start disposing the object 
				// after the managed resources are disposed, 
				// but before the disposed flag is set to true. 
				// If thread safety is necessary, it must be 
				// implemented by the client. 
			}

			disposed = true;             
		}

		private char[] toRemove = new char[]{'\\','\t'};

		/// <summary>
		/// With bitmap true the handle is kept as a bitmap and selected into a fresh memory DC for
		/// each drawing call; otherwise it is used directly as the target DC.
		/// </summary>
		public Graphics(bool bitmap, IntPtr handle)
		{
			if (bitmap)
				_hBmp = handle;
			else
				_hdc = handle;	

		}

		/// <summary>
		/// A zero region removes clipping; int.MaxValue width and height are how the getters report
		/// an unbounded clip.
		/// </summary>
		public void ResetClip()
		{
			Profiler.Start("ResetClip");
			Win32Interop.SelectClipRgn(_hdc, IntPtr.Zero);
			_graphicsProps.clipX = 0;
			_graphicsProps.clipY = 0;
			_graphicsProps.clipWidth = int.MaxValue;
			_graphicsProps.clipHeight = int.MaxValue;
			Profiler.Stop("ResetClip");
		}

		public void ResetTranslate()
		{
			_graphicsProps.translateX = 0;
			_graphicsProps.translateY = 0;
		}
	
		/// <summary>
		/// Only a packed array from index 0 with rows exactly width long and alpha processing is
		/// handled; any other layout throws NotSupportedException.
		/// </summary>
		public void drawRGB(int[] rgbData, int offset, int scanlength, int x, int y, int width, int height, bool processAlpha)
		{
			Profiler.Start("Graphics::drawRGB");

			if (offset != 0 || scanlength != width ||  !processAlpha)
				throw new NotSupportedException();

			_translateXY(ref x, ref y);

			using (TempHdc tempHdc = new TempHdc(this))
			{
				DrawRGB(tempHdc, rgbData, x, y, width, height);
			}

			Profiler.Stop("Graphics::drawRGB");
		}

		/// <summary>
		/// Transparent and opaque black both map to Color.Black, so getColor returns 0xFF000000 for
		/// either. The int cast keeps only the low 32 bits of RGB.
		/// </summary>
		public void setColor(long RGB)
		{
			Profiler.Start("setColor");
			
			Color clr;
			if (RGB == 0xff000000 || RGB == 0x00000000)
				clr = Color.Black;
			else if (RGB == 0xffffffff)
				clr = Color.White;
			else
				clr = Color.FromArgb((int)RGB);

			// The old brush and pen can be deleted here because every drawing method selects the
			// old objects back into the DC before it returns.
			Win32Interop.DeleteObject(_graphicsProps.Brush);
			Win32Interop.DeleteObject(_graphicsProps.Pen);
			_graphicsProps.color = clr;
			_graphicsProps.Brush = Win32Interop.CreateSolidBrush(Win32Interop.ColorToWin32(clr));
			_graphicsProps.Pen = Win32Interop.CreatePen(Win32Interop.PS_SOLID, 1, Win32Interop.ColorToWin32(clr));

			Profiler.Stop("setColor");
		}
		
		/// <summary>
		/// Each component must be 0 to 255, or Color.FromArgb throws; alpha is always opaque.
		/// </summary>
		public void setColor(int red, int green, int blue)
		{
			Profiler.Start("setColor");
			
			Color clr = Color.FromArgb(red, green, blue);
			_graphicsProps.color = clr;
			Win32Interop.DeleteObject(_graphicsProps.Brush);
			Win32Interop.DeleteObject(_graphicsProps.Pen);
			_graphicsProps.Brush = Win32Interop.CreateSolidBrush(Win32Interop.ColorToWin32(clr));
			_graphicsProps.Pen = Win32Interop.CreatePen(Win32Interop.PS_SOLID, 1, Win32Interop.ColorToWin32(clr));

			Profiler.Stop("setColor");
		}

		/// <summary>
		/// The value includes alpha, so setColor(255,0,0) reads back as 0xFFFF0000.
		/// </summary>
		public int getColor(){
			return _graphicsProps.color.ToArgb();
		}

		/// <summary>
		/// FillRect leaves out the right and bottom edges, so exactly w by h pixels are filled:
		/// x=10, w=5 covers columns 10 to 14.
		/// </summary>
		public void fillRect(int x, int y, int w, int h)
		{
			Profiler.Start("fillRect");
			_translateXY(ref x, ref y);

			Win32Interop.RECT rect = new Win32Interop.RECT();
			rect.left = x;
			rect.top = y;
			rect.right = x + w;
			rect.bottom = y + h;

			using (TempHdc tempHdc = new TempHdc(this))
			{
				Win32Interop.FillRect(tempHdc, ref rect, _graphicsProps.Brush);
			}

			Profiler.Stop("fillRect");
		}

		public void fillTriangle(int x1, int y1, int x2, int y2, int x3, int y3){
			Profiler.Start("fillTriangle");

			_translateXY(ref x1, ref y1);
			_translateXY(ref x2, ref y2);
			_translateXY(ref x3, ref y3);

			using (TempHdc tempHdc = new TempHdc(this))
			{
				// Polygon outlines with the selected pen and fills with the selected brush. Both
				// are restored afterwards so the DC never keeps the handles that setColor deletes.
				IntPtr tempBrush = Win32Interop.SelectObject(tempHdc, _graphicsProps.Brush);
				IntPtr tempPen = Win32Interop.SelectObject(tempHdc, _graphicsProps.Pen);
				Win32Interop.POINT[] points = new Win32Interop.POINT[] { new Win32Interop.POINT(x1, y1), new Win32Interop.POINT(x2, y2), new Win32Interop.POINT(x3, y3) };
				Win32Interop.Polygon(tempHdc, points, points.Length);
				Win32Interop.SelectObject(tempHdc, tempBrush);
				Win32Interop.SelectObject(tempHdc, tempPen);
			}
			Profiler.Stop("fillTriangle");
		}

		public void drawRect(int x, int y, int width, int height)
		{
			Profiler.Start("drawRect");
			_translateXY(ref x, ref y);

			using (TempHdc tempHdc = new TempHdc(this))
			{
				IntPtr tempPen = Win32Interop.SelectObject(tempHdc, _graphicsProps.Pen);
				// The fifth point closes the outline. With width 10 the corners sit at x and x+10,
				// so the outline spans width+1 pixels.
				Win32Interop.POINT[] points = new Win32Interop.POINT[] { new Win32Interop.POINT(x, y), new Win32Interop.POINT(x + width, y), new Win32Interop.POINT(x + width, y + height), new Win32Interop.POINT(x, y + height), new Win32Interop.POINT(x, y) };
				Win32Interop.Polyline(tempHdc, points, points.Length);
				Win32Interop.SelectObject(tempHdc, tempPen);
			}
			Profiler.Stop("drawRect");
	
		}

		public void drawLine(int x1, int y1, int x2, int y2)
		{
			Profiler.Start("drawLine");

			_translateXY(ref x1, ref y1);
			_translateXY(ref x2, ref y2);
			
			using (TempHdc tempHdc = new TempHdc(this))
			{
				IntPtr tempPen = Win32Interop.SelectObject(tempHdc, _graphicsProps.Pen);
				Win32Interop.POINT endPoint;
				// endPoint receives the previous pen position and is not needed.
				Win32Interop.MoveToEx(tempHdc, x1, y1, out endPoint);
				Win32Interop.LineTo(tempHdc, x2, y2);
				//this is added here because LineTo endpoint is exclusive
				Win32Interop.SetPixel(tempHdc, x2, y2,  Win32Interop.ColorToWin32(_graphicsProps.color));
				Win32Interop.SelectObject(tempHdc, tempPen);
			}

			Profiler.Stop("drawLine");
		}


		/// <summary>
		/// The anchor is applied after translation; LEFT and TOP need no shift. HCENTER uses
		/// integer division, so a 15-pixel-wide image moves 7 pixels left. Images of neither known
		/// subtype draw nothing.
		/// </summary>
		public void drawImage(Image img, int x, int y, int anchor)
		{
			Profiler.Start("drawImage");
			_translateXY(ref x, ref y);
			if ((anchor & HCENTER) == HCENTER)
				x = x - img.getWidth() / 2;
			
			if ((anchor & VCENTER) == VCENTER)
				y = y - img.getHeight() / 2;
			
			if ((anchor & RIGHT) == RIGHT)
				x = x - img.getWidth();

			if ((anchor & BOTTOM) == BOTTOM)
				y = y - img.getHeight();

			using (TempHdc tempHdc = new TempHdc(this))
			{
				if (img is ImmutableImage)
					((ImmutableImage)img).Draw(tempHdc, x, y);
				else if (img is MutableImage)
				{
					Profiler.Start("Drawing.Graphics::DrawImage");
					((MutableImage)img).Draw(tempHdc, x, y);
					Profiler.Stop("Drawing.Graphics::DrawImage");
				}
			}

			Profiler.Stop("drawImage");
		}

		/// <summary>
		/// Anchor handling matches drawImage; alpha is handed unchanged to the image's DrawAlpha.
		/// </summary>
		public void drawImageAlpha(Image img, int x, int y, int anchor, int alpha)
		{
			Profiler.Start("drawImageAlpha");
			_translateXY(ref x, ref y);
			if ((anchor & HCENTER) == HCENTER)
				x = x - img.getWidth() / 2;
			
			if ((anchor & VCENTER) == VCENTER)
				y = y - img.getHeight() / 2;
			
			if ((anchor & RIGHT) == RIGHT)
				x = x - img.getWidth();

			if ((anchor & BOTTOM) == BOTTOM)
				y = y - img.getHeight();

			using (TempHdc tempHdc = new TempHdc(this))
			{
				if (img is ImmutableImage)
					((ImmutableImage)img).DrawAlpha(tempHdc, x, y, alpha);
				else if (img is MutableImage)
				{
					Profiler.Start("Drawing.Graphics::DrawImage");
					((MutableImage)img).DrawAlpha(tempHdc, x, y, alpha);
					Profiler.Stop("Drawing.Graphics::DrawImage");
				}
			}
			Profiler.Stop("drawImageAlpha");
		}
		

		/// <summary>
		/// For a bitmap-backed Graphics this owns a memory DC made compatible with the screen. For
		/// a DC-backed one it only passes the caller's DC through, and Dispose leaves that DC
		/// alone.
		/// </summary>
		private class TempHdc : System.IDisposable
		{
			IntPtr _hdc = IntPtr.Zero;
			IntPtr _hBmp = IntPtr.Zero;
			IntPtr _hOldBmp = IntPtr.Zero;

			public TempHdc(Graphics gr)
			{
				_hBmp = gr._hBmp;

				if (_hBmp != IntPtr.Zero)
				{
					_hdc = Win32Interop.CreateCompatibleDC(IntPtr.Zero);
					// The bitmap first selected out of the new DC is kept so it can be selected
					// back before DeleteDC, which also frees the target bitmap for use in another
					// DC.
					_hOldBmp = Win32Interop.SelectObject(_hdc, _hBmp);
					// The new DC takes the clip that setClip could only keep in the properties.
					GraphicsProperties p = gr._graphicsProps;
					if (p.clipWidth != int.MaxValue)
					{
						IntPtr hRgn = Win32Interop.CreateRectRgn(p.clipX, p.clipY, p.clipX + p.clipWidth, p.clipY + p.clipHeight);
						Win32Interop.SelectClipRgn(_hdc, hRgn);
						Win32Interop.DeleteObject(hRgn);
					}
				}
				else
					_hdc = gr._hdc;

			}

			/// <summary>
			/// Lets a TempHdc be passed straight to any Win32 call that takes an HDC.
			/// </summary>
			public static implicit operator System.IntPtr(TempHdc tempHdc)
			{
				return tempHdc._hdc;
			}

			public void Dispose()
			{
				if (_hBmp != IntPtr.Zero)
				{
					Win32Interop.SelectObject(_hdc, _hOldBmp);
					Win32Interop.DeleteDC(_hdc);
				}
			}

			public IntPtr HBitmap
			{
				get { return _hBmp; }
			}
		}

		protected void _translateXY(ref int x, ref int y){
			x = _graphicsProps.translateX + x;
			y = _graphicsProps.translateY + y;
		}

		protected void _unTranslateXY(ref int x, ref int y){
			x = x - _graphicsProps.translateX;
			y = y - _graphicsProps.translateY;
		}

		/// <summary>
		/// Translation is cumulative: translate(5,0) twice gives translateX 10.
		/// </summary>
		public void translate(int x, int y)
		{
			_graphicsProps.translateX += x;
			_graphicsProps.translateY += y;
		}

		public int getTranslateX(){
			return _graphicsProps.translateX;
		}

		public int getTranslateY(){
			return _graphicsProps.translateY;
		}

		public void drawRegion(Image src,int x_src, int y_src, int width, int height, int transform, int x_dest, int y_dest, int anchor)
		{
			drawRegion(src, x_src, y_src, width, height, transform, x_dest, y_dest, anchor, false);
		}

		/// <summary>
		/// Renders a specified region of Image src, with a given transform, such that a chosen reference position within the transformed image maps to a designated point in the graphics destination. 
		/// </summary>
		/// <param name="src">The source image that is being used. </param>
		/// <param name="x_src">The x coordinate of the upper left corner of region of the image which is to be rendered. </param>
		/// <param name="y_src">The y coordinate of the upper left corner of region of the image which is to be rendered. </param>
		/// <param name="width">The width of the region to be rendered. </param>
		/// <param name="height">The height of the region to be rendered. </param>
		/// <param name="transform">One of the eight valid transforms. Possible values are:
		/// Sprite.TRANS_NONE - use pixels from the source image as they are. This is the only valid transform for immutable images in MIDP 1.0. 
		/// Sprite.TRANS_MIRROR - use pixels from the source image reflected around its vertical center. This is a valid transformation for mutable images in MIDP 1.0. 
		/// Sprite.TRANS_MIRROR_ROT 180 - use pixels from the source image reflected around its vertical center and then rotated by 180 degrees clockwise. This is a valid transformation for mutable images in MIDP 1.0. 
		/// Sprite.TRANS_MIRROR_ROT270,Sprite.TRANS_MIRROR_ROT90,Sprite.TRANS_ROT 180,Sprite.TRANSROT270,Sprite.TRANS_ROT 90 </param>
		/// <param name="x_dest"> The x coordinate where the region is to be put onto the screen. </param>
		/// <param name="y_dest">The y coordinate where the region is to be put onto the screen. </param>
		/// <param name="anchor">A combination of appropriate constants from VCENTER | LEFT | BO+FOM | ETC... </param>
		/// <param name="bTransparrent" >true for transparrency</param>
		public void drawRegion(Image src,int x_src, int y_src, int width, int height, int transform, int x_dest, int y_dest, int anchor, bool bTransparrent)
		{
			// The anchor shifts by the region's width and height before translation. Only
			// immutable sources are drawn, copied one to one without scaling; a mutable source
			// throws NotSupportedException.
			Profiler.Start("drawRegion");

			if ((anchor & HCENTER) == HCENTER)
				x_dest = x_dest - width / 2;
            
			if ((anchor & VCENTER) == VCENTER)
				y_dest = y_dest - height / 2;
			
			if ((anchor & RIGHT) == RIGHT)
				x_dest = x_dest - width;

			if ((anchor & BOTTOM) == BOTTOM)
				y_dest = y_dest - height;

			_translateXY(ref x_dest, ref y_dest);
			using (TempHdc tempHdc = new TempHdc(this))
			{
				if (src is ImmutableImage)
					((ImmutableImage)src).DrawRegion(tempHdc, x_dest, y_dest, width, height, x_src, y_src, width, height);
				else if (src is MutableImage)
				{
					throw new NotSupportedException();
				}
			}
		
			Profiler.Stop("drawRegion");
		}

		/// <summary>
		/// The new clip replaces the old one rather than intersecting it. SelectClipRgn keeps its
		/// own copy of the region, so the handle can be deleted right away.
		/// </summary>
		public void setClip(int x, int y, int width, int height)
		{
			Profiler.Start("setClip");
			_translateXY(ref x, ref y);

			IntPtr hRgn = Win32Interop.CreateRectRgn(x, y, x + width, y + height);
			Win32Interop.SelectClipRgn(_hdc, hRgn);
			Win32Interop.DeleteObject(hRgn);

			_graphicsProps.clipX = x;
			_graphicsProps.clipY = y;
			_graphicsProps.clipWidth = width;
			_graphicsProps.clipHeight = height;

			Profiler.Stop("setClip");
		}

		/// <summary>
		/// The clip is stored in device coordinates; subtracting the current translation gives it
		/// in caller coordinates. setClip(10,…) under translate 5 stores 15, and after
		/// ResetTranslate this returns 15.
		/// </summary>
		public int getClipX()
		{
			return _graphicsProps.clipX - _graphicsProps.translateX;
		}

		public int getClipY()
		{
			return _graphicsProps.clipY - _graphicsProps.translateY;
		}

		public int getClipWidth()
		{
			return _graphicsProps.clipWidth;
		}

		public int getClipHeight()
		{
			return _graphicsProps.clipHeight;
		}

		/// <summary>
		/// Fills the sector of the ellipse inside the translated box from (x,y) to
		/// (x+width,y+height), outlined with the current pen. Angles are in degrees, 0 at three
		/// o'clock and counter-clockwise; an arc of 360 or more fills the whole ellipse.
		/// </summary>
		public void fillArc(
			int x,
			int y,
			int width,
			int height,
			int startAngle,
			int arcAngle)
		{
			_translateXY(ref x, ref y);
			using (TempHdc tempHdc = new TempHdc(this))
			{
				IntPtr tempBrush = Win32Interop.SelectObject(tempHdc, _graphicsProps.Brush);
				IntPtr tempPen = Win32Interop.SelectObject(tempHdc, _graphicsProps.Pen);
				if (Math.Abs(arcAngle) >= 360)
					Win32Interop.Ellipse(tempHdc, x, y, x + width, y + height);
				else
				{
					// The device has no Pie: the sector is a polygon of the centre and a point for
					// each degree of the arc.
					Win32Interop.POINT[] points = new Win32Interop.POINT[Math.Abs(arcAngle) + 2];
					points[0] = new Win32Interop.POINT(x + width / 2, y + height / 2);
					for (int i = 1; i < points.Length; i++)
					{
						double angle = (startAngle + Math.Sign(arcAngle) * (i - 1)) * Math.PI / 180;
						points[i] = new Win32Interop.POINT(x + (int)Math.Round(width * (1 + Math.Cos(angle)) / 2), y + (int)Math.Round(height * (1 - Math.Sin(angle)) / 2));
					}
					Win32Interop.Polygon(tempHdc, points, points.Length);
				}
				Win32Interop.SelectObject(tempHdc, tempBrush);
				Win32Interop.SelectObject(tempHdc, tempPen);
			}
		}

		public void setFont(Font font)
		{
			// A zero native handle makes the DC path of drawString keep the DC's current font.
			_graphicsProps.Font = font.NativeFont;
		}
		
		/// <summary>
		/// Anchor values are bit flags combined with |, so TOP|LEFT is 20.
		/// </summary>
		public static int HCENTER = 1;
		public static int VCENTER = 2;
		public static int LEFT = 4;
		public static int RIGHT = 8;
		public static int TOP = 16;
		public static int BOTTOM = 32;
		public static int BASELINE = 64;
		public static int SOLID = 0;
		public static int DOTTED = 1;

		public void drawChar(char character, int x, int y, int anchor)
		{
			string s = new string(character,1);
			drawString(s, x, y, anchor);
		}

		/// <summary>
		/// Only TOP|LEFT (or 0, which means the same) is accepted. Tab characters and the two-character text backslash-t become
		/// spaces; a backslash followed by anything else is left unchanged.
		/// </summary>
		public void drawString(string str, int x, int y, int anchor)
		{
			Profiler.Start("drawString");
			if (anchor != 0 && anchor != (TOP | LEFT))
				throw new NotSupportedException();
			
			_translateXY(ref x, ref y);
			
			if( str.IndexOfAny(toRemove) != -1) 
			{ 
				str = str.Replace('\t',' '); 
				str = str.Replace("\\t"," ");
			}

			// With DT_NOCLIP the zero-size rectangle only fixes the top-left corner; DT_NOPREFIX
			// draws '&' literally.
			if (_hBmp != IntPtr.Zero && _graphicsProps.clipWidth == int.MaxValue)
			{
				Profiler.Start("drawString_ClearType");
				Win32Interop.RECT rect = new Win32Interop.RECT(x, y, 0, 0);
				MutableImage.DrawString(_hBmp, str, str.Length, ref rect, DrawTextFormat, _graphicsProps.Font, Win32Interop.ColorToWin32(_graphicsProps.color));
				Profiler.Stop("drawString_ClearType");
			}
			else
			{
				using (TempHdc tempHdc = new TempHdc(this))
				{
					// Text color, background mode and font are saved and restored so the caller's
					// DC keeps its state. The transparent mode stops the text cell from being
					// painted.
					int oldTextColor = Win32Interop.SetTextColor(tempHdc, Win32Interop.ColorToWin32(_graphicsProps.color));
					int oldBkMode = Win32Interop.SetBkMode(tempHdc, Win32Interop.TRANSPARENT);
					IntPtr oldHFont = IntPtr.Zero;
					if (_graphicsProps.Font != IntPtr.Zero)
						oldHFont = Win32Interop.SelectObject(tempHdc, _graphicsProps.Font);
					Win32Interop.RECT rect = new Win32Interop.RECT(x, y, x, y);
					Win32Interop.DrawText(tempHdc, str, str.Length, ref rect, DrawTextFormat);

					if (_graphicsProps.Font != IntPtr.Zero)
						Win32Interop.SelectObject(tempHdc, oldHFont);

					Win32Interop.SetTextColor(tempHdc, oldTextColor);
					Win32Interop.SetBkMode(tempHdc, oldBkMode); 
				}
			}
			Profiler.Stop("drawString");
		}

		public void drawSubstring(string str, int offset, int len, int x, int y, int anchor)
		{
			// Substring throws ArgumentOutOfRangeException when offset and len run past the
			// string.
			drawString(str.Substring(offset, len), x, y, anchor);
		}

	}
}
