namespace com.yahoo.go.app
{
	/// <summary>
	/// Slots of the search data SearchPanel2.TicketsAndSetContent.cs reads: a recent item (in the order
	/// SearchManager2.addToRecentList takes and stores its values), a result cluster, a result
	/// item, a link (SearchPanel2.actionOpenLink: type and parameters, target) and an ad
	/// (AdManager).
	/// </summary>
	public class Constants
	{
		public const int O_DISPLAY_TITLE = 0;
		public const int O_DISPLAY_ICON = 1;
		public const int O_SOURCE_URL = 2;
		public const int O_ACTION_SEND_SETCONTENT = 3;

		public const int PAGE_RESULT_LIST = 5;
		public const int CSR_XCONFIG = 3;
		public const int CSR_USE_CASE_MAP = 4;

		public const int TI_FUNCTION_CODE = 3;
		public const int O_XCONFIG = 6;
		public const int O_OPENABLE_URL = 7;

		public const int ADLOC_CSR_ALSO_RELEVANT_LOC = AdManager.INDEX_AD_LANDING_PAGE_ID;
	}
}
