/*
 * Provides a modal form that hosts a native multiline EDIT control and maps up to two lcdui
 * commands onto its two menu items. The constructor first assigns the commands to menu items. It
 * then creates the edit window as a child of the window that has focus. SetText and GetText use
 * the native control once its handle exists and otherwise use the cached _text. Clicking a menu
 * item forwards that command to the listener and marks a command as chosen. Closing without a
 * choice fires the last non-negative command seen, if there is one.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace JavaXNet10
{
    public class TextFieldDlg : Form
    {
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        bool IsSubj;
        /// <summary>
        /// Cached text: it is the only store before the edit control exists, and GetText refreshes
        /// it from the control.
        /// </summary>
        string _text = "";
        /// <summary>
        /// The handle that GetFocus returns right after this.Focus() in the constructor; it is the
        /// parent for the EDIT and SIPPREF child windows and is passed to
        /// MakeFormSupportNativeEdit.
        /// </summary>
        IntPtr _hwnd = IntPtr.Zero;
        /// <summary>
        /// Handle of the native EDIT control; it stays zero until the constructor creates the
        /// control, and SetText and GetText branch on that.
        /// </summary>
        IntPtr _hEdit = IntPtr.Zero;

        /// <summary>
        /// Set by either click handler so that OnClosing does not fire _okCommand a second time.
        /// </summary>
        bool _bCommandSelected = false;
        /// <summary>
        /// The last command among the first two whose type is not BACK, CANCEL, EXIT or STOP;
        /// OnClosing fires it when the dialog closes without a menu choice.
        /// </summary>
        javax.microedition.lcdui.Command _okCommand = null;
        javax.microedition.lcdui.Displayable _displayable;


        [DllImport("Interop.dll")]
        public static extern void FindEditAndMakeSimpleMultiline(IntPtr hParent);
        [DllImport("Interop.dll")]
        public static extern void MakeFormSupportNativeEdit(IntPtr hForm);

        private MainMenu mainMenu1;
        private javax.microedition.lcdui.CommandListener _listener = null;
        private System.Collections.ArrayList _commands;

        /// <summary>
        /// The commands list must hold at least one command or the constructor throws; only indexes
        /// 0 and 1 are ever used.
        /// </summary>
        public TextFieldDlg(System.Collections.ArrayList commands, javax.microedition.lcdui.CommandListener listener, javax.microedition.lcdui.Displayable displayable)
        {
            _displayable = displayable;
            _commands = commands;
            _listener = listener;
            
            //
            // Required for WinForms Designer support
            //
            InitializeComponent();

            if( _commands.Count == 0 )
                throw new System.ArgumentException("TextFieldDlg 0 cmd count");

            // Only the first two commands get a menu item, because the form has just menuItem1 and
            // menuItem2.
            for( int i = 0; i < 2 && i < _commands.Count; i ++ )
            {
                javax.microedition.lcdui.Command cmd = (javax.microedition.lcdui.Command)_commands[i];
                MenuItem item = null;
                // Negative commands (BACK, CANCEL, EXIT, STOP) prefer menuItem2, and all other
                // commands prefer menuItem1 and also become _okCommand.
                switch( cmd.getCommandType() )
                {
                    case javax.microedition.lcdui.Command.BACK:
                    case javax.microedition.lcdui.Command.CANCEL:
                    case javax.microedition.lcdui.Command.EXIT:
                    case javax.microedition.lcdui.Command.STOP:
                        item = this.menuItem2;
                        break;
                    default:
                        item = this.menuItem1;
                        _okCommand = cmd;
                        break;
                }
                // An enabled item is already taken by command 0, so command 1 moves to the other
                // item. For example, with two OK-type commands, command 0 gets menuItem1 and
                // command 1 gets menuItem2, and _okCommand ends up as command 1.
                if( item.Enabled )
                    item = item == this.menuItem1 ? this.menuItem2 : this.menuItem1;
                item.Enabled = true;
                item.Text = cmd.getLabel();
                // The handler follows the loop index, not the item, so clicking either item
                // forwards the same command that set that item's label.
                item.Click += i==0? new EventHandler(this.command0_Click): new EventHandler(this.command1_Click);
            }

            // Focus must come before GetFocus, so that the handle read is the one this form gave
            // focus to.
            this.Focus();
            _hwnd = Win32Interop.GetFocus();
            // The edit control is created with _text, which is still empty here; callers push real
            // text afterwards through SetText. It sits 2 pixels in from the left edge.
            _hEdit = Win32Interop.CreateWindowEx(
                                0, "EDIT", _text
                                , (Win32Interop.WS_CHILD | Win32Interop.WS_HSCROLL | Win32Interop.WS_VSCROLL | 
                                            Win32Interop.WS_VISIBLE | 
                                            Win32Interop.ES_WANTRETURN | Win32Interop.ES_MULTILINE | Win32Interop.ES_AUTOHSCROLL |Win32Interop.ES_AUTOVSCROLL )
                                , 2, 0, Width-2, Height-2, _hwnd, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            // On every platform except Smartphone, a zero-size hidden SIPPREF child window is also
            // created under the same parent.
            if( !PlatformDetection.IsSmartphone() )
                Win32Interop.CreateWindowEx(0, "SIPPREF", "", Win32Interop.WS_CHILD, 0, 0,0,0, _hwnd, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

            MakeFormSupportNativeEdit( _hwnd );
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Keeps the native edit control sized to the form with the same offsets used at
            // creation; the final 0 asks MoveWindow not to repaint.
            Win32Interop.MoveWindow( _hEdit, 2, 0, Width-2, Height-2, 0 );
            base.OnResize(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Escape (key code 27) is not passed to the form. It is sent back as WM_HOTKEY with an
            // lParam whose high word, 0x1B, is that same key code.
            if( e.KeyChar == 27 )
            {
                Win32Interop.SHSendBackToFocusWindow( (uint)Win32Interop.WinMessage.WM_HOTKEY, 0, 0x001B0000 );
                return;
            }
            base.OnKeyPress(e);
        }

        public void SetText( string text )
        {
            // Before the control exists, only the cache is updated, and the constructor later
            // seeds the control from it.
            if( _hEdit == IntPtr.Zero )
            {
                _text = text;
                return;
            }
            _text = text;
            Win32Interop.SetWindowText( _hEdit, new System.Text.StringBuilder(_text) );
        }

        public string GetText()
        {
            if( _hEdit == IntPtr.Zero )
                return _text;
            // Adds one for the terminating null so the whole text fits; for example, 5 characters
            // give a capacity of 6.
            int len = Win32Interop.GetWindowTextLengthW( _hEdit) + 1;
            System.Text.StringBuilder s = new System.Text.StringBuilder(len);
            Win32Interop.GetWindowText( _hEdit, s, s.Capacity );
            _text = s.ToString();
                return s.ToString();
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LostFocus += new System.EventHandler(this.TextFieldDlg_LostFocus);
            this.GotFocus += new System.EventHandler(this.TextFieldDlg_GotFocus);
            this.ParentChanged += new System.EventHandler(this.TextFieldDlg_ParentChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TextFieldDlg_Paint);
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = false;
            this.menuItem1.Text = "";
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = false;
            this.menuItem2.Text = "";
            
            // 
            // TextFieldDlg
            // 
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Menu = this.mainMenu1;
            this.Text = "";

        }
        #endregion

        #region EventHandlers
        private void TextFieldDlg_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
        }

        private void TextFieldDlg_ParentChanged(object sender, System.EventArgs e)
        {
        }

        private void TextFieldDlg_GotFocus(object sender, System.EventArgs e)
        {
        }

        private void TextFieldDlg_LostFocus(object sender, System.EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Moves keyboard focus into the native edit control once the form loads, so typing
            // goes there and not to the form.
            Win32Interop.SetFocus( _hEdit );
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing without a menu choice counts as accepting: _okCommand fires only when a
            // listener exists and at least one non-negative command was mapped.
            if( !_bCommandSelected && _listener != null && _okCommand != null )
                _listener.commandAction(_okCommand, _displayable);
            base.OnClosing (e);
        }

        #endregion

        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {
        }

        private void command0_Click(object sender, System.EventArgs e)
        {
            // With no listener, a click does nothing and leaves _bCommandSelected false.
            if( _listener != null ){
                _bCommandSelected = true;
                _listener.commandAction((javax.microedition.lcdui.Command)_commands[0], _displayable);
            }
        }

        private void command1_Click(object sender, System.EventArgs e)
        {
            if( _listener != null ){
                _bCommandSelected = true;
                _listener.commandAction((javax.microedition.lcdui.Command)_commands[1], _displayable);
            }
        }


    }
}
