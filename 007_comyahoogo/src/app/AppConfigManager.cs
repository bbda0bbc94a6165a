namespace com.yahoo.go.app
{
	/// <summary>
	/// Panel types of AppCfgMgr.getPanelData; the search panel's configuration is type 1
	/// (SearchManager2.loadConfig).
	/// </summary>
	public class AppConfigManager
	{
		public const int PANEL_SEARCH = 1;
	}
}
