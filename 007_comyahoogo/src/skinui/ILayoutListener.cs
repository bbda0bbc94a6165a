namespace com.yahoo.go.skinui
{
	/// <summary>
	/// Implemented by whoever owns a Layout, to react to actions and selection moves within it.
	/// </summary>
	public interface ILayoutListener
	{
		///<summary>
		/// Called when a component within the Layout has been taken action
		///</summary>
		bool componentAction(Layout layout, Component item);

		///<summary>
		/// Selection exceeds the current selection in Layout eg. dragged to beyond its bounds
		///</summary>
		void selectionExceeds(Layout layout, bool bTop);

		///<summary>
		/// Fired when the selection has changed in the Layout by focus navigation or touch
		///</summary>
		void selectionChanged(Layout layout, Component item);
	}
}
