namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;
	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// The names SearchManager2.ServiceRequests.cs uses for the parser events and for the query element of the
	/// search codepage. A request is a query with an id, a timestamp and a type, as
	/// SearchManager2.startQuery writes it.
	/// </summary>
	public class WSXMLTag
	{
		public const int START_TAG = WbxmlParser.START_TAG;
		public const int END_DOCUMENT = WbxmlParser.END_DOCUMENT;

		public const int LANG_OBJ_POLYSERVER = CodepageSearch2.T_SEARCH2_QUERY;
		public const int ATTR_ID = CodepageSearch2.AN_SEARCH2_ID;
		public const int ATTR_TIMESTAMP = CodepageSearch2.AN_SEARCH2_TIMESTAMP;
		public const int ATTR_VERSION = CodepageSearch2.AN_SEARCH2_TYPE;
		public const int ATTR_NAME = CodepageSearch2.AN_SEARCH2_NAME;
	}
}
