namespace com.yahoo.go.app
{
	/// <summary>
	/// Slots of the arrays SearchManager2 keeps: a result list (SearchManager2.parseList:
	/// category, subcategory, total, reference, presentation, items) and a cached content page
	/// (SearchManager2.storeParsedContent: its ETag and its content).
	/// </summary>
	public class SL
	{
		public const int category = 0;
		public const int subcategory = 1;
		public const int size = 2;
		public const int results = 5;

		public const int view_type = 3;
		public const int r_developer_message = 7;
	}
}
