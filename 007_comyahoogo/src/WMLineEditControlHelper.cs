using System;
using javaNet.lang;
using System.Windows.Forms;
using javax.microedition.lcdui;
using System.Drawing;

/// <summary>
/// Binds the shared native text box to a LineEditControl and mirrors typed text into its m_text.
/// </summary>
class WMLineEditControlHelper
{
	private TextBoxNoBorder _tb = javax.microedition.lcdui.Display.getDisplay(null).TextBox;
	private EventHandler _textChangedHandler;

	private Display _display = Display.getDisplay(null);
	/// <summary>
	/// Set while this class writes _tb.Text itself, so tb_TextChanged does not echo that write
	/// back.
	/// </summary>
	private bool _bSuppressChange = false;
	/// <summary>
	/// True while the handler is attached. Keeps ShowWMTextBox from subscribing twice, which would
	/// deliver each change twice.
	/// </summary>
	private bool bCool = false;
	private com.yahoo.go.skinui.LineEditControl _lec = null;

	/// <summary>
	/// True while a change is propagated. HideWMTextBox does nothing meanwhile, so a callback
	/// cannot hide the box mid-update.
	/// </summary>
	public bool _inTextChanged = false;

	///<summary>
	/// Init this edit
	///</summary>
	public void init(com.yahoo.go.skinui.LineEditControl lec)
	{
		// init must run before ShowWMTextBox, which reads _lec and subscribes the handler created
		// here.
		_lec = lec;
		_textChangedHandler = new EventHandler(tb_TextChanged);
	}
	
	///<summary>
	/// Event listener when the text is changed
	///</summary>
	private void tb_TextChanged(object sender, EventArgs e)
	{
		// The buffer is replaced, not appended to. The observer is told next, then the command bar
		// is rebuilt and redrawn.
		if (_bSuppressChange)
		{
			return;
		}

		if (_tb != null)
		{
			_inTextChanged = true;
			_lec.m_text.setLength(0);
			_lec.m_text.append(_tb.Text);
			if (_lec.m_obs != null)
			{
				_lec.m_obs.LEC_stringChanged(_tb.Text);
			}
			com.yahoo.go.skinui.SkinManager.inst().invalidateCommands();
			com.yahoo.go.skinui.SkinManager.inst().doLoadCommands();
			com.yahoo.go.skinui.SkinManager.inst().redrawControl((com.yahoo.go.skinui.Component)com.yahoo.go.skinui.SkinManager.inst().getCommandBar());
			this._inTextChanged = false;
		}
	}

	///<summary>
	/// Hide the native edit box
	///</summary>
	/// <param name="bShow"></param>
	/// <param name="bDontLooseFocus"></param>
	private void showNativeTextBox(bool bShow, bool bDontLooseFocus)
	{
		_display.ShowTextBox(bShow, bDontLooseFocus);
		if (!bShow)
		{
			WMUtils.SetTWWidjetStyleEdit(false);
		}
	}

	///<summary>
	/// Return the input mode of the edit. e.g. ABC, abc, 123.
	///</summary>
	///<returns> The input mode string </returns>
	public string GetInputModeString()
	{ 
		return _tb.GetLastInputModeString();
	}	

	///<summary>
	/// Show the edit
	///</summary>
	///<param name='x'> The x coord of the boundary </param>
	///<param name='y'> The y coord of the boundary </param>
	///<param name='w'> The width of the boundary </param>
	///<param name='h'> The height of the boundary </param>
	///<param name='bPassword'>True if the native edit is password box.</param>
	///<param name='bNumeric'>True if the native edit can receive numbers only.</param>
	///<param name='maxChars'>Specifies the maximum number of characters that can be entered into the text box.</param>
	public void ShowWMTextBox(int x, int y, int w, int h, bool bPassword, bool bNumeric, int maxChars)
	{
		if (_tb != null)
		{
			_tb.Bounds = new Rectangle(x, y, w, h);
			// Configures the box only when it is hidden or only fake-shown; a visible box is just
			// moved.
			if (!_tb.Visible || _tb._bFakeShown)
			{
				_tb.IsPassword = bPassword;
				// A fake-shown box keeps its own text and pushes it to the control through
				// tb_TextChanged instead.
				if (!_tb._bFakeShown && _tb.Text != _lec.m_text.ToString())
				{
					_bSuppressChange = true;
					_tb.Text = _lec.m_text.ToString();
					_bSuppressChange = false;
				}

				// A maxChars of zero or less keeps the previous limit.
				if (maxChars > 0)
				{
					_tb.MaxChars = maxChars;
				}

				_tb.IsNumeric = bNumeric;
				
				if (!_tb._bFakeShown)
				{
					showNativeTextBox(true, false);
				}
				else
				{
					tb_TextChanged(null, null);
				}
				_tb._bFakeShown = false;

				if (!bCool)
				{
					_tb.TextChanged += this._textChangedHandler;
					bCool = true;
				}
			}
		}
	}

	///<summary>
	/// Hide the WM edit 
	///</summary>
	///<param name='bDontLooseFocus'>True if you do not want to loose focus after hiding the box.</param>
	public void HideWMTextBox(bool bDontLooseFocus)
	{
		// Hide requests made during tb_TextChanged are ignored.
		if(this._inTextChanged)
		{
			return;
		}
		if (_tb != null)
		{
			_tb.TextChanged -= this._textChangedHandler;
			bCool = false;
			showNativeTextBox(false, bDontLooseFocus);
		}
	}

	///<summary>
	/// Simulate deletion of a letter by the back key.
	///</summary>
	public void DeleteLetter()
	{
		if (_tb != null)
		{
			_tb.DeleteLetter();
		}
	}

	///<summary>
	/// Set the text in the edit.
	///</summary>
	///<param name='text'>The text we want to set in edit.</param>
	public void SetText(string text)
	{
		if (_tb != null)
		{
			// Because change handling is suppressed, the control's m_text and observer are not
			// updated by this call.
			_bSuppressChange = true;
			_tb.Text = text;
			_bSuppressChange = false;
		}
	}
	
	///<summary>
	/// Return the text we have set in edit.
	///</summary>
	public string GetText()
	{
		if (_tb != null)
		{
			return _tb.Text;
		}
		return null;
	}
}
