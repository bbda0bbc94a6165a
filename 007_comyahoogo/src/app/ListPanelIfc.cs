using System;

namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>Query types of the list panels' requests.</summary>
	public class ListPanelIfc
	{
		/// <summary>Send a page or the application to contacts (share page).</summary>
		public const int COMMAND_SHARE = CodepageShare.AV_SHARE_SHARE;
	}
}
