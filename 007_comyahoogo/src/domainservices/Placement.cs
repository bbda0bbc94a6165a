namespace com.yahoo.go.domainservices
{
	/// <summary>
	/// Placement id of the search screens (PanelController.getPlacementID). The other panels
	/// take one bit each: mail 256, flickr 512, weather 1024, news 2048, local 4096, yahoo 16384.
	/// </summary>
	public class Placement
	{
		public const short SEARCH_UI_BASE = 128;
	}
}
