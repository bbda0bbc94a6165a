namespace com.yahoo.go.app
{
	/// <summary>
	/// Slots of a search category definition (20 values, in the order of
	/// AppCfgMgr.PANEL_SEARCHCLUSTERTYPE_WBXML_ID_MAP), and the flags slot of a cached content
	/// page (SearchManager2.storeParsedContent).
	/// </summary>
	public class ESEL
	{
		public const int r_favicon = 4;
		public const int r_view_type = 11;
		public const int r_simple_item = 12;
		public const int r_action_open_item = 13;
		public const int r_external_view = 14;

		public const int r_flags = 1;
	}
}
