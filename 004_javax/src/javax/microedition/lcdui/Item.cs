/*
 * Base for form items: stores the label and reports a minimum size of zero unless a subclass
 * overrides it; Form reads these values during layout.
 */
using System;
using System.Windows.Forms;

namespace javax.microedition.lcdui
{
	public abstract class Item
	{
		public const int PLAIN = 0;
		public const int HYPERLINK = 1;
		public const int BUTTON = 2;

		protected string _label = null;

		public virtual int getMinimumHeight()
		{
			return 0;
		}

		public virtual int getMinimumWidth()
		{
			return 0;
		}
		
		public void setLabel(String label)
		{
			_label = label;
		}

		public string getLabel()
		{
			return _label;
		}
		
		protected Item()
		{
		}
	}

}
