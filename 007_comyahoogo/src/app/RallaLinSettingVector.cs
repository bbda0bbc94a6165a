namespace com.yahoo.go.app
{
	/// <summary>
	/// Values of the user's settings as RallaLin keeps them.
	/// </summary>
	public class RallaLinSettingVector
	{
		/// <summary>RallaLin.s_localPanelUserSettings: the user switched Local and Maps on (-1: not chosen).</summary>
		public const int LOCAL_PANEL_ENABLED = 1;
	}
}
