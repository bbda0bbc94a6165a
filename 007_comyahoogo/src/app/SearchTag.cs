namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>
	/// The search elements SearchManager2.ServiceRequests.cs reads and writes, on the codes of CodepageSearch2.
	/// The result element is only a group whose children are read; a stored result set answers
	/// with a command inside commands. getrslist, getpreferences and setpreferences are request
	/// types (attribute values).
	/// </summary>
	public class SearchTag
	{
		public const int cache = CodepageSearch2.T_SEARCH2_RESULT;
		public const int reference = CodepageSearch2.T_SEARCH2_REFERENCE;
		public const int title = CodepageSearch2.T_SEARCH2_TITLE;
		public const int list = CodepageSearch2.T_SEARCH2_LIST;
		public const int rsinfo = CodepageSearch2.T_SEARCH2_COMMANDS;
		public const int rsid = CodepageSearch2.T_SEARCH2_COMMAND;
		public const int rs = CodepageSearch2.T_SEARCH2_COMMANDS;
		public const int rsprefs_setprefs = CodepageSearch2.T_SEARCH2_COMMAND;
		public const int rsprefs_preftype = CodepageSearch2.T_SEARCH2_TYPE;
		public const int rsprefs_view = CodepageSearch2.T_SEARCH2_VIEW;
		public const int rsprefs_preference = CodepageSearch2.T_SEARCH2_KEY;

		public const int getrslist = CodepageSearch2.AV_SEARCH2_FRONTPAGE;
	}
}
