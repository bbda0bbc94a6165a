/*
 * Holds a blank native image created at a given size, which callers paint on through Graphics
 * objects built over its handle. Reading pixels, drawing and releasing call ImmutableImage's
 * public static imports on the same handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using javax.microedition.lcdui;
using System.Drawing;
namespace javax.microedition.lcdui
{
    class MutableImage:Image
	{
        [DllImport("Interop.dll")]
        private static extern IntPtr CreateEmptyImage(int width, int height);
        [DllImport("Interop.dll")]
        public static extern bool DrawString(IntPtr hBmp, string text, int len,
    ref Win32Interop.RECT rc, int flags, IntPtr font, int color);
        public IntPtr _hBmp=IntPtr.Zero;
        int _width;
        int _height;
		public MutableImage(int width,int height)
		{
			_hBmp = CreateEmptyImage(width,height);
			_width = width;
			_height = height;
		}
		public override void getRGB(int[] rgbData,int offset,int scanlength,int x,int y,int width,int height)
		{
            Profiler.Start("MutableImage::getRGB");
			// Same packed-rows rule as ImmutableImage.getRGB: a positive offset or a scanlength
			// other than width throws.
			if(offset>0 || scanlength!= width)
			{
				throw new NotSupportedException();
			}
            ImmutableImage.GetRGB(_hBmp, rgbData, x, y, width, height);
            Profiler.Stop("MutableImage::getRGB");
		}
        /// <summary>
        /// Each call builds a new Graphics over the same handle rather than reusing one.
        /// </summary>
        public override Graphics getGraphics()
        {
            Profiler.Start("MutableImage::getGraphics");
            Graphics gc = new Graphics(true,this._hBmp);
            Profiler.Stop("MutableImage::getGraphics");
            return gc;
        }
        public override int getHeight()
        {
            return _height;
        }

        public override int getWidth()
        {
            return _width;
        }
        public void Draw(IntPtr hdc, int x, int y)
        {
            ImmutableImage.DrawImage(hdc, this._hBmp, x, y, _width, _height);
        }
        public void DrawAlpha(IntPtr hdc, int x, int y, int alpha)
        {
            ImmutableImage.DrawImageAlpha(hdc, this._hBmp, x, y, _width, _height,alpha);
        }
        /// <summary>
        /// The handle is released only on the first call, guarded by disposed, whatever disposing
        /// is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                ImmutableImage.ReleaseImage(_hBmp);
            }

            disposed = true;
            return;
        }
	}
}
