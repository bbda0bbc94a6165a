namespace com.yahoo.go.app
{
	/// <summary>
	/// Slots of the current search parameters (SearchManager2.initializeSearch): the location,
	/// whether it was set explicitly, and the reference the server sent with the results.
	/// </summary>
	public class SPI
	{
		public const int weatherUnitLocation = 3;
		public const int performBizmLoc = 4;
		public const int referenceBiz = 7;
	}
}
