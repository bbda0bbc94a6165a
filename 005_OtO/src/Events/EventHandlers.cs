/*
 * Delegate signatures for short-click, day short-click and menu-click events.
 */
namespace OtO.Events
{
	public delegate void ShortClickEventHandler(object sender, ShortClickEventArgs e);
	public delegate void DayShortClickEventHandler(object sender, DayShortClickEventArgs e);
	/// <summary>
	/// Takes only the sender, with no event arguments.
	/// </summary>
	public delegate void MenuClickEventHandler(object sender);
}
