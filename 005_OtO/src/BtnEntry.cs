/*
 * Data record for a button: label, name, short-click handler, horizontal alignment.
 */
using System.Drawing;

namespace OtO
{
	public struct BtnEntry
	{
		public string Text;
		public string Name;
		public Events.ShortClickEventHandler ShortClickEventHandler;
		public StringAlignment HStringAlignment;
	}
}
