/*
 * Shows items and up to two commands as a modal Windows form. addCommand stores commands by type.
 * Each Show builds a new form and menu, binds the stored commands to the two menu items, lays
 * items out top to bottom, and blocks in ShowDialog. Menu clicks pass the chosen command to the
 * listener. Closing without a choice passes the OK command.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace javax.microedition.lcdui
{
	/// <summary>
	/// A Windows form built on Show from the items array. Only two soft-key commands are kept:
	/// command type OK (5) maps to the first menu item and EXIT (2) to the second.
	/// </summary>
	public class Form: DisplayableImpl
	{
		private System.Windows.Forms.Form _form = null;
		private MainMenu _mainMenu = null;
		private MenuItem _menuItem1 = null;
		private MenuItem _menuItem2 = null;

		/// <summary>
		/// Slot 0 holds the OK command and slot 1 holds EXIT; a later command of the same type
		/// replaces the earlier one, and other types are ignored.
		/// </summary>
		private Command[] _commands = new Command[2];
		private Item[] _items = null;

		private bool _bCommandSelected = false;

		/// <summary>
		/// A small bitmap that exists only to supply a Graphics for MeasureString during layout.
		/// </summary>
		private static Bitmap _backBuffer = new Bitmap(40, 40);
		private static System.Drawing.Graphics s_tmpGraphics = System.Drawing.Graphics.FromImage(_backBuffer);

		public Form(string title, Item[] items)
			:base(title)
		{
			_items = items;
		}

		/// <summary>
		/// Before the first Show the menu items are null, so the command is only stored and Show
		/// binds it later. After Show, the live menu item is updated.
		/// </summary>
		override public void addCommand(Command cmd)
		{
			MenuItem menu = null;
			if ( cmd.getCommandType() == Command.OK )
			{
				menu = _menuItem1;
				_commands[0] = cmd;
			}
			else if ( cmd.getCommandType() == Command.EXIT )
			{
				menu = _menuItem2;
				_commands[1] = cmd;
			}
			
			if ( menu != null )
			{
				menu.Enabled = true;
				menu.Text = cmd.getLabel();
				menu.Click += new EventHandler(this.menuItemClick);
			}
		}
		
		override public void removeCommand(Command cmd)
		{
		}

		override public void Show()
		{
			// Reset so that closing this showing without a menu choice counts as OK.
			_bCommandSelected = false;
			_form = new System.Windows.Forms.Form();
			// The items are laid out at the form's size: a new form on the device has the screen's
			// work area at once, here only once it is shown.
			_form.Bounds = Screen.PrimaryScreen.WorkingArea;
			_mainMenu = new MainMenu();
			_menuItem1 = new MenuItem();
			_menuItem2 = new MenuItem();

			_mainMenu.MenuItems.Add(_menuItem1);
			_mainMenu.MenuItems.Add(_menuItem2);
			
			_menuItem1.Enabled = false;
			_menuItem2.Enabled = false;
			_menuItem1.Text = string.Empty;
			_menuItem2.Text = string.Empty;
			
			_form.Menu = _mainMenu;


			_form.Closed += new EventHandler(this.FormClosed);
			_form.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);

			if ( _commands[0] != null )
			{
				_menuItem1.Enabled = true;
				_menuItem1.Text = _commands[0].getLabel();
				_menuItem1.Click += new EventHandler(this.menuItemClick);
			}

			if ( _commands[1] != null )
			{
				_menuItem2.Enabled = true;
				_menuItem2.Text = _commands[1].getLabel();
				_menuItem2.Click += new EventHandler(this.menuItemClick);
			}

			if ( _items != null )
			{
				// Items stack downward from curTop; each control moves it to that control's bottom
				// plus vertMargin.
				int leftMargin = 5;
				int vertMargin = 3;
				int curTop = vertMargin;

				for( int i=0; i<_items.Length; i++ )
				{
					if ( _items[i] is ChoiceGroup )
					{
						ChoiceGroup group = (ChoiceGroup)_items[i];
						
						Label label = new Label();
						label.Location = new Point(leftMargin, curTop);
						label.Size = new Size(_form.Size.Width-2*leftMargin, label.Size.Height);
						label.Text = group.getLabel();
						curTop = label.Bottom + vertMargin;

						group._combo.Location = new Point(leftMargin, curTop);
						group._combo.Size = new Size(_form.Size.Width-2*leftMargin, group._combo.Size.Height);
						curTop = group._combo.Bottom + vertMargin;

						_form.Controls.Add(label);
						_form.Controls.Add(group._combo);
					}
					if ( _items[i] is Spacer )
					{
						Spacer space = (Spacer)_items[i];
						// A spacer adds no control; it only pushes curTop down by its minimum
						// height plus the margin.
						curTop += space.getMinimumHeight() + vertMargin;
					}
					if ( _items[i] is StringItem )
					{
						StringItem item = (StringItem)_items[i];
						Label label = new Label();
						label.Text = item.getText();
						label.Location = new Point(leftMargin, curTop);
						SizeF sizef = s_tmpGraphics.MeasureString(label.Text, label.Font);
						int wLine = _form.Size.Width - 2*leftMargin;
						// Estimates wrapped lines from the measured single-line width. On a form
						// 240 wide, wLine is 230; text measuring 500 px gives 500 / 230 = 2, plus
						// 1, so the label is 3 line heights tall.
						int height = (((int)Math.Floor(sizef.Width) / wLine)+1) * (int)sizef.Height;
						label.Size = new Size(wLine, height);
						_form.Controls.Add(label);
						curTop = label.Bottom + vertMargin;
					}
				}
			}
			// ShowDialog blocks until the form closes, so the form counts as shown before it.
			base.Show();
			// Blocks until the form closes.
			_form.ShowDialog();
		}

		public override void Hide()
		{
			base.Hide();
			// Closing raises FormClosing, which sends OK if no command was chosen.
			_form.Close();
		}

#region Event Handlers
		private void menuItemClick(Object sender, EventArgs e)
		{
			if ( _listener != null )
			{
				// Set first so that the closing handler does not send OK a second time.
				_bCommandSelected = true;
				if ( sender == _menuItem1 )
				{
					_listener.commandAction(_commands[0], this);
				}
				else if ( sender == _menuItem2 )
				{
					_listener.commandAction(_commands[1], this);
				}
			}
		}
		
		private void FormClosed(Object sender, EventArgs e)
		{
		}
		
		private void FormClosing(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing without a menu choice acts as OK, but only when an OK command and a listener
			// exist.
			if ( _commands[0] != null && !_bCommandSelected && _listener != null )
			{
				_listener.commandAction(_commands[0], this);
			}
		}
#endregion
	}
}
