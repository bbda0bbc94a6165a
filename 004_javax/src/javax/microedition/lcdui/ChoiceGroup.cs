/*
 * Wraps a ComboBox as an exclusive choice list, which Form lays out on screen. Any other choice
 * type, and any image part, throws NotSupportedException.
 */
using System.Windows.Forms;
using System;

namespace javax.microedition.lcdui
{
	public class ChoiceGroup : Item
	{
		public ComboBox _combo = new ComboBox();
		
		public ChoiceGroup(String label, int choiceType)
		{

			if (choiceType != Choice.EXCLUSIVE)
				throw new NotSupportedException();

			_label = label;

			_combo.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
		}
		public int append(String stringPart, Image imagePart)
		{
			if (imagePart != null)
				throw new NotSupportedException();

			return _combo.Items.Add(stringPart);
		}
		/// <summary>
		/// With no selection, returns 0 if items exist and -1 if the list is empty.
		/// </summary>
		public int getSelectedIndex()
		{
			if ( _combo.SelectedIndex != -1 )
				return _combo.SelectedIndex;
			else if ( _combo.Items.Count > 0 )
				return 0;
			return _combo.SelectedIndex;
		}

		public void OnSelectedIndexChanged(object sender, EventArgs e)
		{
		}
	}
}
