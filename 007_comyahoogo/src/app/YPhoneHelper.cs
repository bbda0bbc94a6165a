namespace com.yahoo.go.app
{
	/// <summary>
	/// The calls a browser page makes to the client (PanelController.browserCall): a new search,
	/// a new search that sets content, and back to the carousel. NNS and CSL are the types the
	/// other panels handle too (NewsPanel2, MailPanel).
	/// </summary>
	public class YPhoneHelper
	{
		public const string RALLALIN_COMMAND_NEW_NOPREFS_SEARCH = "NNS";
		public const string RALLALIN_COMMAND_NEW_SETCONTENT_SEARCH = "NSS";
		public const string RALLALIN_COMMAND_GOTO_CAROUSEL = "CSL";
	}
}
