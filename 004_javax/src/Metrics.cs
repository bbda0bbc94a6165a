/// <summary>
/// Fixed display size of 240 by 320 pixels, which Canvas reads for its width and height.
/// </summary>
class Metrics
{
	public static int DisplayWidth = 240;
	public static int DisplayHeight = 320;
}
