/*
 * Wraps a CustomTextBox in a borderless control and puts an input-mode readout beside it: a text
 * label or IME icon on a smartphone, a keyboard picture on a Pocket PC. The constructor focuses
 * the inner box to capture the native edit handle _hEdit, which the input-mode messages, the
 * backspace and Show then use. This control's Text is cached in _text, which the box's TextChanged
 * keeps current, and only the form thread writes the box directly. Show subclasses the tray and
 * sets the input mode when showing, and undoes both when hiding. UpdateImeIcon turns each
 * WMUtils.RequestImeImage reply into a label string or an icon bitmap.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using javax.microedition.lcdui;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;

public class TextBoxNoBorder : Control
{
    /// <summary>
    /// Color.FromArgb(int) is given a value with a zero alpha byte; the colors are made opaque
    /// where they are used, as a control takes no transparent background.
    /// </summary>
    private const int DKBLUE = 0x092379;

    /// <summary>
    /// Background RGB, also passed with DKBLUE to WMUtils.RequestImeImage.
    /// </summary>
    private const int BGCOLOR = 0xCEF3B5;

    /// <summary>
    /// Edit-control messages sent to _hEdit to read or set the input mode; WM_CHAR carries the
    /// backspace in DeleteLetter.
    /// </summary>
    private const int EM_GETINPUTMODE = 0x00DD;
    private const int EM_SETINPUTMODE = 0x00DE;
    private const int WM_CHAR = 0x0102;

    public Font GraphicFont = WMFonts.GetFont(false);
    public Font BoldFont = WMFonts.GetFont(true);

    public CustomTextBox _tb = null;
    private Label _lb = new Label();
    private readonly PictureBox _keyboardPic = new PictureBox(); 
    private readonly PictureBox _imeIconPic = new PictureBox();

    /// <summary>
    /// _hEdit comes from GetFocus right after _tb.Focus() in the constructor, and _hWnd is its
    /// parent; OnGotFocus fills _hWnd from GetFocus if it is still zero.
    /// </summary>
    IntPtr _hEdit = IntPtr.Zero;
    IntPtr _hWnd = IntPtr.Zero;
    string _lastInputMode = "";
    /// <summary>
    /// Cached text that the Text getter returns, updated by _tb_TextChanged, or stored directly by
    /// the setter when called off the form thread.
    /// </summary>
    string _text = "";
    bool _bNumeric = false;
    public bool _bFakeShown = false;
    /// <summary>
    /// Decides whether the input panel is enabled on focus; on a Pocket PC, Show displays the
    /// keyboard picture only when this is false. A square screen clears it, a tap on the picture
    /// sets it, and LostFocus copies the SIP's visible state into it.
    /// </summary>
    bool _isShowKeyboard = true;
    /// <summary>
    /// Count of LostFocus events to skip before _isShowKeyboard starts following the SIP: 1 on a
    /// Pocket PC, 0 on a smartphone. With 1, the first loss of focus only drops it to 0, and later
    /// ones read Sip.GetVisibleState.
    /// </summary>
    int _passCount_of_LostFocus_calls = 1;
    int _storedTextMode = 0;

    /// <summary>
    /// Markers in _imeString that GetInputModeString turns into an empty readout; an empty
    /// _imeString instead means the mode is read from the edit control.
    /// </summary>
    const string NO_IME = "non";
    const string CUSTOM_IME = "cus";
    const string UNDEF_IME = "def";
    string _imeString = string.Empty;
    /// <summary>
    /// Bitmap decoded from the last image reply; UpdateImeIcon disposes it before replacing it.
    /// </summary>
    System.Drawing.Bitmap _imeIconImage = null;


    [DllImport("Interop.dll")]
    public static extern int MakeWindowSendArrowsToHwnd(IntPtr hWnd, IntPtr hNotify, uint msg);

    Microsoft.WindowsCE.Forms.InputPanel _inputPanel;

    public TextBoxNoBorder(Display disp)
        : base()
    {
        _tb = new CustomTextBox();
        _tb.Font = GraphicFont;
        _lb.Font = BoldFont;
        Color fc = Color.FromArgb(255, Color.FromArgb(DKBLUE));
        _tb.ForeColor = fc;
        _lb.ForeColor = fc;
        _tb.BackColor = Color.FromArgb(255, Color.FromArgb(BGCOLOR));
        _lb.BackColor = _tb.BackColor;
        BackColor = _tb.BackColor;
        ForeColor = _tb.BackColor;

        _tb.KeyDown += new KeyEventHandler(_tb_KeyDown);
        _tb.TextChanged += new EventHandler(_tb_TextChanged);
        _tb.KeyUp += new KeyEventHandler(_tb_KeyUp);
        _tb.KeyPress += new KeyPressEventHandler(_tb_KeyPress);
        _tb.Visible = true;
        _lb.Visible = true;

        // Return is taken by the box; _tb_KeyDown then posts it to the display and suppresses the
        // key press.
        _tb.AcceptsReturn = true;

        Controls.Add(_tb);
        Controls.Add(_lb);

        // A smartphone skips no LostFocus and adds an IME icon picture beside the label. Otherwise
        // the label is hidden and a hidden keyboard picture, which shows the SIP when tapped, sits
        // beside the box.
        if (PlatformDetection.IsSmartphone())
        {
            _passCount_of_LostFocus_calls = 0;
            _imeIconPic.Image = JavaXNet10.Properties.Resources.keyboardImage;
            _imeIconPic.SizeMode = PictureBoxSizeMode.CenterImage;
            _imeIconPic.BackColor = _tb.BackColor;
            Controls.Add(_imeIconPic);
        }
        else
        {
            _lb.Visible = false;
            _keyboardPic.Image = JavaXNet10.Properties.Resources.keyboardImage;
            _keyboardPic.SizeMode = PictureBoxSizeMode.CenterImage;
            _keyboardPic.Visible = false;
            _keyboardPic.BackColor = _tb.BackColor;
            Controls.Add(_keyboardPic);
            _keyboardPic.MouseDown += new MouseEventHandler(_keyboardPic_MouseDown);
        }

        // Focusing first makes GetFocus return the inner edit's native handle. The focus handlers
        // are attached only after this, so this focus change does not run them.
        _tb.Focus();
        _hEdit = Win32Interop.GetFocus();
        _hWnd = Win32Interop.GetParent(_hEdit);
        _tb.GotFocus += new EventHandler(_tb_GotFocus);
        _tb.LostFocus += new EventHandler(_tb_LostFocus);

        // Only a Pocket PC gets an InputPanel, and both focus handlers test it for null, so on a
        // smartphone they only update the label.
        if (PlatformDetection.IsPocketPC())
            _inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();

        // Starts in spell mode; on a smartphone, Show picks the mode again on every show.
        SetTextMode((int)Win32Interop.EIM.SPELL);
    }

    /// <summary>
    /// Hides Control.Handle and returns the inner edit's handle. If the constructor's GetFocus gave
    /// zero, it briefly takes mouse capture so GetCapture can read the box's handle, then releases
    /// capture.
    /// </summary>
    public IntPtr Handle
    {
        get
        {
            if (_hEdit == IntPtr.Zero)
            {
                _tb.Capture = true;
                _hEdit = Win32Interop.GetCapture();
                _tb.Capture = false;
            }
            return _hEdit;
        }
    }

    /// <summary>
    /// Besides calling Sip.Show, this records that the input panel should open on later focus.
    /// </summary>
    void _keyboardPic_MouseDown(object sender, MouseEventArgs e)
    {
        Sip.Show();
        _isShowKeyboard = true;
    }

    /// <summary>
    /// In numeric mode, marks every character handled except digits, backspace (8) and '+'. For
    /// example, '5' and '+' go in, but 'a' is dropped.
    /// </summary>
    void _tb_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (_bNumeric && !Char.IsDigit(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != '+')
            e.Handled = true;
    }

    /// <summary>
    /// The mode travels in lParam of EM_SETINPUTMODE to the stored edit handle.
    /// </summary>
    public void SetTextMode(int mode)
    {
        Win32Interop.SendMessage(_hEdit, EM_SETINPUTMODE, 0, (uint)mode);
    }

    /// <summary>
    /// Collapses the reply to 1 only when it is exactly 1 and to 0 otherwise; for example, a reply
    /// of 3 gives 0.
    /// </summary>
    public int GetTextMode()
    {
        int textMode = (int)Win32Interop.SendMessage(_hEdit, EM_GETINPUTMODE, 0, 1);
        if (textMode != 1)
            return 0;

        return 1;
    }

    /// <summary>
    /// Routes arrow keys from the inner edit to the given window as WM_USER_FIREKEYDOWN.
    /// </summary>
    public void InitArrowKeys(IntPtr hwnd)
    {
        // Reads the box's handle afresh through mouse capture, as Handle does, and subscribes it
        // to send arrow keys to hwnd.
        _tb.Capture = true;
        IntPtr h = Win32Interop.GetCapture();
        _tb.Capture = false;
        MakeWindowSendArrowsToHwnd(h, hwnd, Display.DisplayMessageWindow.WM_USER_FIREKEYDOWN);

        //if screen size is 240 * 240, then look it as PDA
        if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.Bounds.Height)
        {
            // On a square screen the input panel stays off on focus, and a Pocket PC shows the
            // keyboard picture instead.
            _isShowKeyboard = false;
        }
    }

    /// <summary>
    /// On a smartphone, a WM_HOTKEY with fixed parameters goes back to the focus window through
    /// SHSendBackToFocusWindowEx and the method returns early; the WM_CHAR path is for other
    /// platforms.
    /// </summary>
    public void DeleteLetter()
    {
        if (PlatformDetection.IsSmartphone())
        {
            Win32Interop.SHSendBackToFocusWindowEx((uint)Win32Interop.WinMessage.WM_HOTKEY, 2, 0x1B1000);
            return;
        }

        //submit backspace character to edit control
        Win32Interop.SendMessage(_hEdit, WM_CHAR, 8, 1);
    }

    /// <summary>
    /// A fake show shrinks the control to zero bounds and loads its text from
    /// WMUtils.GetCurrentEditText.
    /// </summary>
    public void FakeShow()
    {
        Show(true, false, true);
    }

    public void Show(bool bShow, bool bDontLooseFocus)
    {
        Show(bShow, bDontLooseFocus, false);
    }

    /// <summary>
    /// Stores the fake flag first, then does nothing more if _hEdit is no longer a window. Showing
    /// subclasses the tray with the display's message window and its IME message ids, sets the
    /// smartphone input mode, enables the box and focuses it. Hiding clears the IME state and
    /// removes the subclass.
    /// </summary>
    public void Show(bool bShow, bool bDontLooseFocus, bool bFakeShow)
    {
        _bFakeShown = bFakeShow;

        if (!Win32Interop.IsWindow(_hEdit))
            return;

        if (bShow)
        {
            WMUtils.SubclassTray(
                Display.getDisplay(null).MsgWindow.Hwnd,
                Display.DisplayMessageWindow.WM_USER_IME_ICON_UPDATED,
                Display.DisplayMessageWindow.WM_USER_IME_ICONS_BITMAP_RECIEVED);

            if (bFakeShow)
            {
                Bounds = new Rectangle(0, 0, 0, 0);
                // This goes through the overridden Text setter, so off the form thread the box is
                // updated later by posted message.
                Text = WMUtils.GetCurrentEditText();
            }
            _lb.Text = string.Empty;

            if (PlatformDetection.IsSmartphone())
            {
                // Resets the readout to no IME before choosing the mode: numeric wins over
                // password, and passwords get spell mode rather than text mode.
                _imeString = NO_IME;
                _imeIconImage = null;
                ShowImeIconPicture(false);
                if (_bNumeric)
                {
                    SetTextMode((int)Win32Interop.EIM.NUMBERS);
                }
                else if(IsPassword)
                {
                    SetTextMode((int)Win32Interop.EIM.SPELL);
                }
                else 
                {
                    SetTextMode((int)Win32Interop.EIM.TEXT);
                }
            }

            _tb.Enabled = true;
            Visible = true;

            if (PlatformDetection.IsPocketPC())
            {
                // The keyboard picture appears only when the panel is not meant to open on focus.
                IsKeyboardPicVisible = !_isShowKeyboard;
                _keyboardPic.Update();
            }

            _tb.Update();
            _lb.Update();

            // Focusing last runs _tb_GotFocus, which refreshes the label and enables the input
            // panel.
            _tb.Focus();
        }
        else
        {
            Visible = false;
            // With bDontLooseFocus the box stays enabled and keeps focus; otherwise it is disabled
            // and focus moves to the parent.
            if (!bDontLooseFocus)
            {
                _tb.Enabled = false;

                if (Parent != null)
                    Parent.Focus();
            }

            WMUtils.UpdateSpellMode();

            if (PlatformDetection.IsSmartphone())
            {
                _imeString = NO_IME;
                _imeIconImage = null; 
            }

            //remove subclass proc 
            WMUtils.UnsubclassTray();
        }
    }

    /// <summary>
    /// Both paint overrides draw nothing, so only the child controls paint.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
    }

    void _tb_GotFocus(object sender, EventArgs e)
    {
        _lb.Text = GetInputModeString();
        if (_inputPanel != null && _isShowKeyboard)
        {
            _inputPanel.Enabled = true;
        }
    }

    /// <summary>
    /// On a Pocket PC, once the skip count is used up, each loss of focus stores whether the SIP is
    /// visible, so the next focus reopens the panel only if it was open. The panel is then
    /// disabled.
    /// </summary>
    void _tb_LostFocus(object sender, EventArgs e)
    {
        if (_inputPanel != null)
        {
            if (_passCount_of_LostFocus_calls == 0)
                Sip.GetVisibleState(out _isShowKeyboard);
            else
                --_passCount_of_LostFocus_calls;

            _inputPanel.Enabled = false;
        }
    }

    /// <summary>
    /// Returns what the last GetInputModeString call produced, without querying the edit.
    /// </summary>
    public string GetLastInputModeString()
    {
        return _lastInputMode;
    }

    /// <summary>
    /// Showing the picture uses the new bitmap if there is one and otherwise keeps the current
    /// image, then lays out for picture mode. Hiding it lays out for the label.
    /// </summary>
    void ShowImeIconPicture(bool show)
    {
        if (show)
        {
            if (_imeIconImage != null)
                _imeIconPic.Image = _imeIconImage;

            AdjustSize(true);
            _lb.Visible = false;
            _imeIconPic.Visible = true;
            _imeIconPic.BringToFront();
            _imeIconPic.Update();
            _tb.Update();
        }
        else
        {
            AdjustSize(false);
            _lb.Visible = true;
            _imeIconPic.Visible = false;
            _lb.BringToFront();
        }
    }

    /// <summary>
    /// Splits the width between the box and a readout at the right edge. The box starts at -1 and
    /// is 2 pixels taller so its edge falls outside the control.
    /// </summary>
    void AdjustSize(bool pictureMode)
    {
        if (pictureMode)
        {
            PictureBox pb = PlatformDetection.IsSmartphone() ? _imeIconPic : _keyboardPic;
            // Picture mode reserves the image width plus 2. For example, Width 200 and a 16-pixel
            // image give the box 184 pixels and put an 18-pixel picture at x 182.
            _tb.Bounds = new Rectangle(-1, -1, Width - pb.Image.Width, Height + 2);
            pb.Bounds = new Rectangle(Width - pb.Image.Width - 2, 0, pb.Image.Width + 2, Height);
        }
        else
        {
            // The fallback of 30 is replaced by the bold width of "ABC", which reserves room for a
            // three-letter mode string.
            int width = 30;
            using (Graphics g = CreateGraphics())
            {
                width = (int)g.MeasureString("ABC", BoldFont).Width;
            }
            _tb.Bounds = new Rectangle(-1, -1, Width + 2 - width, Height + 2);
            _lb.Bounds = new Rectangle(Width - width, 0, width, Height);
        }
    }

    /// <summary>
    /// Static buffer of 30720 bytes for the image reply, shared by all instances.
    /// </summary>
    static byte[] destBuf = new byte[30 * 1024];
    /// <summary>
    /// The reply means: -1 no IME, 0 an image of byteCount bytes in destBuf, 1 to 7 fixed mode
    /// strings, anything else undefined. Each case sets _imeString, and the label is refreshed at
    /// the end.
    /// </summary>
    public void UpdateImeIcon()
    {                        
        int byteCount = 0;
        switch (WMUtils.RequestImeImage(destBuf, BGCOLOR, DKBLUE, destBuf.Length, out byteCount))
        {
            case (-1):
                _imeString = NO_IME;
                ShowImeIconPicture(false);
                break;
            case (0):
                if (_imeIconImage != null)
                {
                    // If the picture box still shows the old bitmap, it is pointed back at the
                    // keyboard image before disposal, so it never holds a disposed bitmap.
                    if (_imeIconPic.Image == _imeIconImage)
                        _imeIconPic.Image = JavaXNet10.Properties.Resources.keyboardImage;
                    _imeIconImage.Dispose();
                    _imeIconImage = null;
                }
                _imeString = CUSTOM_IME;
                if (byteCount > 0)
                {
                    // The stream wraps the shared buffer and is cut to byteCount, so the Bitmap
                    // reads only this reply; for example, 1200 of 30720 bytes.
                    System.IO.MemoryStream stream = new System.IO.MemoryStream(destBuf);
                    stream.SetLength(byteCount);

                    _imeIconImage = new Bitmap(stream);
                    ShowImeIconPicture(true);
                }
                else
                    _imeIconImage = null;
                break;
            case (1):
                _imeString = "abc";
                ShowImeIconPicture(false);
                break;
            case (2):
                _imeString = "Abc";
                ShowImeIconPicture(false);
                break;
            case (3):
                _imeString = "ABC";
                ShowImeIconPicture(false);
                break;
            case (4):
                _imeString = "t9";
                ShowImeIconPicture(false);
                break;
            case (5):
                _imeString = "T9";
                ShowImeIconPicture(false);
                break;
            case (6):
                _imeString = "T9";
                ShowImeIconPicture(false);
                break;
            case (7):
                _imeString = "123";
                ShowImeIconPicture(false);
                break;

            default:
                _imeString = UNDEF_IME;
                ShowImeIconPicture(false);
                break;
        }
        _lb.Text = GetInputModeString();        
    }

    /// <summary>
    /// When the icons arrive after the control was hidden, the tray subclass is removed here.
    /// </summary>
    public void ImeIconsBitmapRecieved()
    {
        if (!Visible)
            WMUtils.UnsubclassTray();
    }

    /// <summary>
    /// With no IME string set, decodes the edit's input-mode reply. The marker strings give an
    /// empty readout, and any other string is returned as stored. Every result is also kept for
    /// GetLastInputModeString.
    /// </summary>
    public string GetInputModeString()
    {
        string s = string.Empty;

        if (_imeString == string.Empty)
        {
            if (_hEdit != System.IntPtr.Zero)
            {
                uint res = Win32Interop.SendMessage(_hEdit, EM_GETINPUTMODE, 0, 1);

                uint languageMask = res & (uint)Win32Interop.IMMF.MASK;
                uint modemask = res & (uint)Win32Interop.EIM.MASK;

                // Mode bit 1 gives t9, bit 2 gives 123, and neither gives abc; for example,
                // modemask 2 gives "123".
                if ((modemask & 1) == 1)
                    s = "t9";
                else if ((modemask & 2) == 2)
                    s = "123";
                else
                    s = "abc";

                string upper = s.ToUpper();
                // Shift capitalizes the first letter and wins over caps lock, which capitalizes
                // all of it. For example, "abc" becomes "Abc" or "ABC", and "t9" becomes "T9"
                // either way.
                if ((languageMask & (uint)Win32Interop.IMMF.SHIFT) == (uint)Win32Interop.IMMF.SHIFT)
                    s = upper[0] + s.Substring(1);
                else if ((languageMask & (uint)Win32Interop.IMMF.CAPSLOCK) == (uint)Win32Interop.IMMF.CAPSLOCK)
                    s = upper;
            }
        }
        else if (_imeString == NO_IME || _imeString == CUSTOM_IME ||
                 _imeString == UNDEF_IME)
            s = string.Empty;
        else
            s = _imeString;

        _lastInputMode = s;
        return s;
    }

    /// <summary>
    /// Mirrors the box's text into _text and re-raises TextChanged from this control.
    /// </summary>
    void _tb_TextChanged(object sender, EventArgs e)
    {
        _text = _tb.Text;
        OnTextChanged(e);
    }

    void _tb_KeyDown(object sender, KeyEventArgs e)
    {
        _lb.Text = GetInputModeString();
        // As the device's edit does (InitArrowKeys; the soft keys are its menu bar's), the keys
        // that leave the box, the action key and the soft keys go to the display as
        // WM_USER_FIREKEYDOWN.
        if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Return || e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2)
        {
            e.Handled = e.SuppressKeyPress = true;
            Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(Display.getDisplay(null).MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_FIREKEYDOWN, (IntPtr)(int)e.KeyCode, IntPtr.Zero);
            Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref msg);
        }
        // This control's KeyDown is raised for every key, including the ones just forwarded.
        OnKeyDown(e);
    }

    void _tb_KeyUp(object sender, KeyEventArgs e)
    {
        _lb.Text = GetInputModeString();
    }

    /// <summary>
    /// Reapplies the cached _text through Text and moves the caret to the end.
    /// </summary>
    public void ResetText()
    {
        Text = _text;
        _tb.SelectionStart = _tb.Text.Length;
    }

    public bool IsKeyboardPicVisible
    {
        get
        {
            return _keyboardPic.Visible;
        }

        // Showing makes room for the picture and brings it to the front; hiding widens the box
        // back to the full control.
        set
        {
            if (value)
            {
                AdjustSize(true);
                _keyboardPic.BringToFront();
            }
            else
            {
                _tb.Bounds = new Rectangle(-1, -1, Width + 2, Height + 2);
            }

            _keyboardPic.Visible = value;
        }
    }

    /// <summary>
    /// On a Pocket PC, the keyboard picture shows exactly when the SIP is hidden.
    /// </summary>
    public void UpdateKeyboardPic()                                 
    {
        if (PlatformDetection.IsPocketPC())
        {
            bool vState = false;
            Sip.GetVisibleState(out vState);
            IsKeyboardPicVisible = !vState;
        }
    }

    /// <summary>
    /// Re-lays out after a resize: a smartphone follows whichever readout is visible, and other
    /// devices follow the SIP state.
    /// </summary>
    protected override void OnResize(EventArgs e)                   
    {
        if (PlatformDetection.IsSmartphone())
        {
            base.OnResize(e);

            if (_imeIconPic.Visible)
            {
                AdjustSize(true);
            }
            else
            {
                AdjustSize(false);
            }
        }
        else
        {
            base.OnResize(e);
            UpdateKeyboardPic();
        }
    }

    /// <summary>
    /// Passes focus on to the inner box, first recording the focused window if _hWnd is still zero.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
        if (_hWnd == IntPtr.Zero)
            _hWnd = Win32Interop.GetFocus();

        _tb.Focus();
        base.OnGotFocus(e);
    }

    //---------------------info replacers-----------------------------

    public override Font Font
    {
        get
        {
            return base.Font;
        }
        // Also sets the inner box's font; the label keeps BoldFont.
        set
        {
            _tb.Font = value;
            base.Font = value;
        }
    }

    public override string Text
    {
        get
        {
            // Returns the cache, which follows the box through _tb_TextChanged.
            return _text;
        }
        set
        {
            // Only the form thread touches the box. Other threads store the text and post
            // WM_USER_RESETTBTEXT to the message window, which applies it later.
            if (Display.FormThread == Thread.CurrentThread)
            {
                _tb.Text = value;
                _tb.SelectionStart = _tb.Text.Length;
            }
            else
            {
                _text = value;
                Display disp = Display.getDisplay(null);
                Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(disp.MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_RESETTBTEXT, IntPtr.Zero, IntPtr.Zero);
                Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref msg);
            }
        }
    }

    /// <summary>
    /// Filters KeyPress, and on a smartphone makes Show choose numbers mode.
    /// </summary>
    public bool IsNumeric
    {
        get
        {
            return _bNumeric;
        }
        set
        {
            _bNumeric = value;
        }
    }

    public bool IsPassword
    {
        get
        {
            // A '*' mask means password; '\0' removes the mask and makes the getter false.
            return _tb.PasswordChar != 0;
        }
        set
        {
            _tb.PasswordChar = value ? '*' : '\0';
        }
    }

    public int MaxChars
    {
        get
        {
            return _tb.MaxLength;
        }
        set
        {
            _tb.MaxLength = value;
        }
    }
}
