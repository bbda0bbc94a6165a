namespace com.yahoo.go.skinui
{
	/// <summary>
	/// FTIControl flags under the names the driving-directions screen uses: an entry showing its
	/// whole text as a selectable item, and a route line with its turn image at the left.
	/// </summary>
	public sealed class FTIAssistPopup
	{
		public const int FTI_ASSIST_FULL_AND_FTI_CONTROL = FTIControl.ENABLE_SELECT;
		public const int FTI_ASSIST_POPUP_AND_LINE = FTIControl.PPOS_LEFT;
	}
}
