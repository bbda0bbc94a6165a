namespace com.yahoo.go.skinui
{
	/// <summary>
	/// Names of skin images some callers use: the triangle symbols of the icon set, and the image
	/// an ImageHolder shows while it has none.
	/// </summary>
	public sealed class ASkinData
	{
		public const string IMAGE_ICONRIGHT = "yicon://symbols/right_triangle";
		public const string IMAGE_ICONLEFT = "yicon://symbols/left_triangle";
		public const int IMAGE_NOIMAGE = ImageHolder.NOT_AVAILABLE_NO_IMAGE;
	}
}
