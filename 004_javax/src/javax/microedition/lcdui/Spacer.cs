using System.Windows.Forms;

namespace javax.microedition.lcdui
{
	/// <summary>
	/// An empty item. The form uses its minimum height as vertical space.
	/// </summary>
	public class Spacer : Item
	{
		int _minWidth;
		int _minHeight;

		public Spacer(int minWidth, int minHeight)
		{
			_minWidth = minWidth;
			_minHeight = minHeight;
		}

		/**
		 * Gets the minimum height of this spacer.
		 * @return minimum height, in pixels
		 */
		public override int getMinimumHeight()
		{
			return _minHeight;
		}

		/**
		 * Gets the minimum width of this spacer.
		 * @return minimum width, in pixels
		 */
		public override int getMinimumWidth()
		{
			return _minWidth;
		}
	}
	
}
