using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using javaNet.io;


namespace javax.microedition.lcdui
{
	///<Summary>
	///It represents an immutable image. Once it has been created, the immutable image cannot be modified.
	///</Summary>
	public abstract class Image: System.IDisposable
	{
		public static int cnt=0;
		public static Color TransColor=Color.Magenta;
		public static int sysdispose=0;
		public bool specFlag = false;

		/// <summary>
		/// Gets a RGB representation of a given image.
		/// </summary>
		/// <param name="rgbData"> the array where the result of this method will be stored [OUPUT PARAMETER - OUPUT VALUE IS APPENDED TO THE PASSED-IN ARRAY] </param>
		/// <param name="offset">zero or a positive integer value indicating the start position of the result array whose allocation has to be done by the caller. </param>
		/// <param name="scanlength">the array's number of ints between the two corresponding values, in the even rows (0&lt;=row </param>
		/// <param name="x">the horizontal upper-left index of the image region to be obtained </param>
		/// <param name="y">the vertical upper-left index of image region to be obtained </param>
		/// <param name="width">the width of the image region to be obtained </param>
		/// <param name="height">the height of the image region to be otained </param>
		public abstract void getRGB (int[] rgbData, 
			int offset, 
			int scanlength, 
			int x, 
			int y,
			int width, 
			int height);

		/// <summary>
		/// Returns a new graphics handle for this Bitmap
		/// </summary>
		/// <returns> the graphics reference </returns>
		public abstract Graphics getGraphics();

		/// <summary>
		/// Returns the Image height
		/// </summary>
		/// <returns> the height </returns>
		public abstract int getHeight();

		/// <summary>
		/// Returns the Image width 
		/// </summary>
		/// <returns> the width </returns>
		public abstract int getWidth();


		/// <summary>
		/// derived classes MUST implement this:
		/// Runs unmanaged code to free the memory taken by this IntPtr
		/// </summary>
		protected abstract void Dispose(bool disposing);

		
		/// <summary>
		/// Subclasses implement Dispose(bool). It is also called from the finalizer with false, and
		/// on that path only unmanaged handles may be touched.
		/// </summary>
		public void Dispose()
		{ 
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~Image() {
			Dispose(false);
		}

		protected bool disposed = false; 
		// state which indicates whether this instance 
		// of Image has been disposed
		


		/// <summary>
		/// Returns whether this Image is mutable - it can be modified or not
		/// </summary>
		/// <returns> true if this image is mutable, false otherwise </returns>
		public bool isMutable() {
			// Mutability comes from the runtime type alone.
			return (this is MutableImage);
		}

		/// <summary>
		/// Factory method
		/// Creates an immutable image from decoded image data obtained from an array of integers in the default sRGB color model format. An Image can be created from a source array in the defined formats. This method is intended for applications that need to create Images from sources other than encoded data or by modifying existing Images.
		/// Parameters:
		/// 
		/// rgb    - an array of pixels represented as ints int width int height boolean pr + ocessAlpha true: if the alpha channel should be stored in the image, false: to ignore
		/// 
		/// </summary>
		/// <param name="rgb"> an array of pixels represented as ints width width of the image height height of the image </param>
		/// <param name="processAlpha">true: if the alpha channel should be stored in the image, false: to ignore</param>
		/// <returns> the created image </returns>
		public static Image createRGBImage(int[] rgb, int width, int height, bool processAlpha) 
		{
			// Only alpha-carrying pixel data is handled; processAlpha false throws
			// NotSupportedException.
			if (processAlpha)
				return new ImmutableImage(rgb, width, height);
			else
				throw new NotSupportedException();
		}

		/// <summary>
		/// reads the file content in passed in stream in a byte array and creates an immutable image from the decoded image data.
		/// </summary>
		/// <param name="stream"> a stream containing encoded image data in either IMG or PNG format </param>
		/// <returns></returns>
		public static Image createImage(InputStream stream){
			// A null stream, including one for a missing resource, is reported as IOException.
			if (stream == null)
				throw new IOException();
            
			// The stream is read to its end, however short each read is.
			System.IO.MemoryStream s = new System.IO.MemoryStream();
			byte[] buffer = new byte[4096];
			int n;
			while ((n = stream.read(buffer, 0, buffer.Length)) > 0)
				s.Write(buffer, 0, n);
            
			return new ImmutableImage(s.ToArray());
		}

		/// <summary>
		/// Returns a properly initialized image created from decoded image data stored in the byte array at the indicated offset.
		/// </summary>
		/// <param name="imageData">the array containing encoded image data in either IMG or PNG format </param>
		/// <param name="imageOffset">the zero-based index of the first image byte in the array </param>
		/// <param name="imageLength">the length of the image data </param>
		/// <returns> the created image </returns>
		public static Image createImage(byte[] imageData, int imageOffset, int imageLength)
		{
			return createImage(imageData, imageOffset, imageLength, true, true);
		}


		/// <summary>
		/// creates an immutable image from the decoded image data stored in the byte array at the indicated offset.
		/// </summary>
		/// <param name="imageData">the array containing encoded image data in either IMG or PNG format </param>
		/// <param name="imageOffset">the zero-based index of the first image byte in the array </param>
		/// <param name="imageLength">the length of the image data </param>
		/// <param name="useTransparrency"> To be used for HTTPTransaction for .PNG to .img transaction. PDA BG transparency sets its Default value "true" </param>
		/// <param name="useCopyBitmap">To be used for HTTPTransaction for .PNG to .img transaction. PDA BG transparency sets its Default value "true"</param>
		/// <returns>the created image</returns>
		public static Image createImage(byte[] imageData, int imageOffset, int imageLength, bool useTransparrency, bool useCopyBitmap)
		{
			// A copy is made only for a nonzero offset: offset 4 with length 100 copies bytes 4 to
			// 103 into a new 100-byte array. At offset 0 the caller's array is passed as is,
			// together with imageLength. Array.Copy throws ArgumentException if offset plus length
			// passes the array end.
			if (imageData != null && imageOffset > 0)
			{
				byte[] buffer = new byte[imageLength];
				Array.Copy(imageData, imageOffset, buffer, 0, imageLength);
				imageData = buffer;
			}
			return new ImmutableImage(imageData, imageLength);
		}

		/// <summary>
		/// Creates an immutable image which is a representation of the region of the specified image combined with the transformation specified.
		/// If x, y, width or height define a region that lies outside the specified image, an IllegalArgumentException is thrown.
		/// If transform includes mirroring, (look at the constants defined) the region is horizontally reflected around the region's vertical center. After the reflection, the entire region, including its boundary lines, shall occupy the same bounds as before the reflection.
		/// If the transform includes rotation, the region is rotated clockwise about the center point of the source rectangle.
		/// Parameters:
		/// 
		/// image  - the source image to be copied
		/// x      - the x coordinate of the upper left corner of the source region
		/// y      - the y coordinate of the upper left corner of the source region
		/// width  - the width of the source region
		/// height - the height of the source region
		/// transform - the transform to be applied
		/// Returns:
		/// 
		/// the created image
		/// Throws:
		/// 
		/// java.lang.IllegalArgumentException - if width or height are zero or negative or if x, y, width, height define a region outside the bounds of the source image java.lang.NullPointerException if image is null
		/// </summary>
		/// <param name="image"> the source image to be copied </param>
		/// <param name="x"> the x coordinate of the upper left corner of the source region </param>
		/// <param name="y"> the y coordinate of the upper left corner of the source region </param>
		/// <param name="width"> the width of the source region </param>
		/// <param name="height"> the height of the source region </param>
		/// <param name="transform"> int the transform to be applied </param>
		/// <returns> the Image </returns>
		public static Image createImage(Image image,int x, int y, int width, int height, int transform)
		{
			// A mutable source is cut from its bitmap handle and an immutable one from the image
			// object; any other subtype yields null.
			if (image is MutableImage){
				return  new ImmutableImage(((MutableImage)image)._hBmp,x,y,width,height);
			}
			else if (image is ImmutableImage)
				return new ImmutableImage((ImmutableImage)image,x,y,width,height);
			else 
				return null;
		}
		
		/// <summary>
		/// Factory method
		/// Creates a new, empty off-screen mutable image whose width and height are specified in pixels. A mutable image is initially created with all of its pixels white.
		/// </summary>
		/// <param name="width">pixel width of the new image (> 0) int height pixel height of the new image (> 0) </param>
		/// <returns>the created image</returns>
		public static Image createImage(int width, int height) 
		{
			// The only factory that returns a mutable image.
			return new MutableImage(width,height);
		}


		/// <summary>
		/// Factory method
		/// Creates an immutable image by loading image data from a specified location. The name parameter is an absolute (not relative) resource name, as described in section 7.6 Image File Format Considerations.
		/// </summary>
		/// <param name="name">resource name</param>
		/// <returns>the created image</returns>
		public static Image createImage(string name)
		{
			// If the resource lookup gives null, the stream overload throws IOException.
			InputStream fis = ResourceReader.getResourceAsStream(name);
			return createImage(fis);
		}
	}
}
