// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Windows Mobile soft input panel (the
// on-screen keyboard). There is no such panel here: it keeps whether it was asked to show.
// Called members only (002_SlideSound creates one; 004_javax sets Enabled).
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : System.ComponentModel.Component
	{
		bool enabled;

		// True while the panel is asked to show.
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}
}
