namespace com.yahoo.go.app
{
	/// <summary>
	/// Slots of the size that SearchManager2.getImageSizeFromString returns.
	/// </summary>
	public class ImageSizeComponent
	{
		public const int WIDTH = 0;
		public const int HEIGHT = 1;
	}
}
