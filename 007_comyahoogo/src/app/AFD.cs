namespace com.yahoo.go.app
{
	/// <summary>
	/// Screen transitions of PanelController.smPushState: none.
	/// </summary>
	public enum AFD
	{
		NO_ANIM = PanelController.TRANSITION_UNDEFINED
	}
}
