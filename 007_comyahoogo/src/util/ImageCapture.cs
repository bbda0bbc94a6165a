using javax.microedition.lcdui;

namespace com.yahoo.go.util
{
	/// <summary> Displays a viewfinder (real-time video) on the phone's screen<br></br>
	/// the application can invoke a method to take a snapshot of the current scene<br></br>
	/// and return an array of bytes representing the image data in a byte[]
	/// 
	/// </summary>
	public class ImageCapture
	{
        internal const int MBOOSTER_MAX_INSTANCES = 1;

		/// <summary>
		/// Returns null, so callers must cope with having no viewfinder item.
		/// </summary>
		public virtual Item createPlayer(int width, int height)
		{
			Item camView = null;
			return camView;
		}
		
		public virtual void  startPlayer()
		{
		}
		
		public virtual void  destroyPlayer()
		{
		}
		
		/// <summary>
		/// Returns null, so callers must treat a missing capture as possible.
		/// </summary>
		public virtual byte[] captureImage()
		{
			byte[] captureBits = null;
			return captureBits;
		}
	}
}
