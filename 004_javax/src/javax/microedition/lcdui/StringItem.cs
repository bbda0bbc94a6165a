/*
 * Holds the label and text of a form item, accepting only the BUTTON appearance; Form shows the
 * text in a sized label.
 */
using System;

namespace javax.microedition.lcdui
{
	public class StringItem : Item
	{
		protected string _text = String.Empty;
		protected int _appearanceMode = Item.BUTTON;

		public StringItem(String label, String text, int appearanceMode)
		{
			// Any appearance mode other than BUTTON throws.
			if (appearanceMode != Item.BUTTON)
				throw new NotSupportedException();

			_label = label;
			_text = text;
			_appearanceMode = appearanceMode;
		}
		
		public void setText(String text)
		{
			_text = text;
		}

		public String getText()
		{
			return _text;
		}
	}
}
