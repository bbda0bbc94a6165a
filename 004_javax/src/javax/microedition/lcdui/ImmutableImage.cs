/*
 * Wraps an image handle owned by the native Interop.dll library, together with its width and
 * height. Constructors get the handle by decoding an encoded byte buffer, converting packed RGB
 * ints, copying a region of a bitmap or of another ImmutableImage, or adopting one directly; the
 * decode and RGB paths throw ArgumentException when the library returns a zero handle. Reads and
 * draws pass the handle to native calls timed by Profiler, and Dispose releases it once. Its
 * public static imports are also called on MutableImage handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using javax.microedition.lcdui;
using System.Drawing;

namespace javax.microedition.lcdui
{
	class ImmutableImage:Image
	{
        [DllImport("Interop.dll")]
        private static extern IntPtr CreateImageFromBuffer(byte[] srcPic, int nSrcSize, out int width, out int height);
        [DllImport("Interop.dll")]
        private static extern IntPtr GetImageFromHdc(IntPtr hdc, int x, int y, int width, int height);
        [DllImport("Interop.dll")]
        private static extern IntPtr GetImageFromHbitmap(IntPtr hBmp, int x, int y, int width, int height);
        [DllImport("Interop.dll")]
        private static extern IntPtr CopyRegion(IntPtr image, int x, int y, int width, int height);
        [DllImport("Interop.dll")]
        public static extern bool DrawImage(IntPtr hdc, IntPtr hBmp,	int x, int y, int width, int height);
        [DllImport("Interop.dll")]
        public static extern bool DrawImageAlpha(IntPtr hdc, IntPtr hBmp,
    	int x, int y, int width, int height,int alpha);

        [DllImport("Interop.dll")]
        private static extern bool DrawRegion(IntPtr hdc, IntPtr pImage, int dst_x, int dst_y, int dst_width,
            int dst_height, int src_x, int src_y, int src_width, int src_height);
        [DllImport("Interop.dll")]
        public static extern bool GetRGB(IntPtr pImage, int[] rgb, int x, int y, int width, int height);
        [DllImport("Interop.dll")]
        private static extern IntPtr CreateImageFromRGB(int[] rgb, int width, int height);
        [DllImport("Interop.dll")]
        public static extern bool ReleaseImage(IntPtr pImage);
        /// <summary>
        /// Native handle; zero means none, in which case the Draw methods return false.
        /// </summary>
        public IntPtr _iimage = IntPtr.Zero;
        int _width=0;
        int _height=0;
        private ImmutableImage()
        {
        }
        /// <summary>
        /// Adopts hBmp as is: Dispose later passes it to ReleaseImage, so the caller must not
        /// release it as well.
        /// </summary>
        public ImmutableImage(IntPtr hBmp, int width, int height)
            : this()
        {
            _width = width;
            _height = height;
            _iimage = hBmp;
        }
        public ImmutableImage(IntPtr hBmp,
            int x, int y, int width, int height)
            : this(GetImageFromHbitmap(hBmp, x, y, width, height), width, height)
        {

        }
        /// <summary>
        /// The new image's size is taken from the requested region, not from the source image.
        /// </summary>
        public ImmutableImage(ImmutableImage img, int x, int y, int width, int height)
            : this(CopyRegion(img._iimage, x, y, width, height), width, height)
        {

        }
		/// <summary>
		/// Decodes the first len bytes of buffer, and the library reports the size through w and h.
		/// Timing stops before the zero check, so a failed decode is still recorded.
		/// </summary>
		public ImmutableImage(byte[] buffer,int len) : this()
		{
            Profiler.Start("ImmutableImage::CreateImageFromBuffer");
            int w;
            int h;
            _iimage = CreateImageFromBuffer(buffer, len, out w, out h);
            Profiler.Stop("ImmutableImage::CreateImageFromBuffer");
            if(_iimage != IntPtr.Zero)
            {
                _width = w;
                _height = h;
            }
            else
            {
                throw new ArgumentException();
            }
		}
        public ImmutableImage(byte[] buffer): this(buffer, buffer.Length) { }
        public ImmutableImage(int[] rgb, int width, int height)
            : this()
        {
            // Needs at least one int per pixel: a 4 by 3 image needs 12, and an array of 11
            // throws.
            if (rgb.Length < width*height)
                throw new IndexOutOfRangeException();
            Profiler.Start("ImmutableImage::CreateImageFromRGB");
            _iimage = CreateImageFromRGB(rgb, width, height);
            Profiler.Stop("ImmutableImage::CreateImageFromRGB");
            if (_iimage != IntPtr.Zero)
            {
                _width = width;
                _height = height;
            }
            else
            {
                throw new ArgumentException();
            }
        }
		public override void getRGB(int[] rgbData,int offset,int scanlength,int x,int y,int width,int height)
		{
			// Only packed rows are supported: a positive offset or a scanlength other than width
			// throws, so a 5 by 2 read covers rgbData indices 0 to 9.
			if(offset>0 || scanlength!= width)
			{
				throw new NotSupportedException();
			}
            Profiler.Start("ImmutableImage::GetRGB");
            GetRGB(this._iimage, rgbData, x, y, width, height);
            Profiler.Stop("ImmutableImage::GetRGB");
		}
        /// <summary>
        /// Immutable images offer no drawing surface; MutableImage provides one.
        /// </summary>
        public override Graphics getGraphics()
        {
            throw new NotSupportedException();
        }
        public override int getWidth()
        {
            return _width;
        }
        public override int getHeight()
        {
            return _height;
        }
        /// <summary>
        /// Releases the handle at most once whatever disposing is, and zeroes it so later Draw
        /// calls return false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (_iimage != IntPtr.Zero)
                {
                    ReleaseImage(_iimage);
                    _iimage = IntPtr.Zero;
                }
            }
            disposed = true;
            return;
        }

        /// <summary>
        /// Draws the whole image at x, y using the stored width and height.
        /// </summary>
        public bool Draw(IntPtr hdc, int x, int y)
        {
            if (_iimage != IntPtr.Zero)
            {
                Profiler.Start("ImmutableImage::DrawImage");
                bool bRet = DrawImage(hdc, this._iimage, x, y, this._width, this._height);
                Profiler.Stop("ImmutableImage::DrawImage");
                return bRet;
            }
            return false;
        }

        public bool DrawAlpha(IntPtr hdc, int x, int y,int alpha)
        {
            if (_iimage != IntPtr.Zero)
            {
                Profiler.Start("ImmutableImage::DrawImage");
                bool bRet = DrawImageAlpha(hdc, this._iimage, x, y, this._width, this._height,alpha);
                Profiler.Stop("ImmutableImage::DrawImage");
                return bRet;
            }
            return false;
        }
        /// <summary>
        /// The inner call has ten arguments, so it binds to the static import, not back to this
        /// method.
        /// </summary>
        public bool DrawRegion(IntPtr hdc, int dst_x, int dst_y, int dst_width,
            int dst_height, int src_x, int src_y, int src_width, int src_height)
        {
            if (_iimage != IntPtr.Zero)
            {
                Profiler.Start("ImmutableImage::DrawRegion");
                bool bRet = DrawRegion(hdc, this._iimage, dst_x, dst_y, dst_width, dst_height, src_x, src_y, src_width, src_height);
                Profiler.Stop("ImmutableImage::DrawRegion");
                return bRet;
            }
            return false;
        }
	}
}
