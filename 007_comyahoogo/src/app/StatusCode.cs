namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>
	/// The code a content reply carries in its expires header (the code attribute that
	/// SearchManager2.parseFrontpageOrGetContentOrGetPreferences returns in slot 2): not
	/// modified keeps the cached page, forbidden fails the request.
	/// </summary>
	public class StatusCode
	{
		public const int NO_RESULTS = CodepageSearch2.AV_SEARCH2_NOT_MODIFIED;
		public const int MALFORMED_REQUEST = CodepageSearch2.AV_SEARCH2_FORBIDDEN;
	}
}
