namespace com.yahoo.go.app
{
	/// <summary>
	/// How a state is stacked (the flags of PanelController.smPushState): a screen that shows
	/// only its own menu, without the global commands.
	/// </summary>
	public class ViewManager
	{
		public enum StackHint
		{
			CENTER_MENU_ONLY = PanelController.STATEFLAG_CONTENT_UPDATE | PanelController.STATEFLAG_HIDE_MENU_GLOBAL
		}
	}
}
