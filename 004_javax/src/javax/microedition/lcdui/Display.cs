/*
 * Hosts the current Displayable, usually a Canvas, in a Windows CE form and passes it paint, key,
 * pen, resize, input-panel and activation events. Work started on other threads is carried to the
 * form thread by posting custom messages to a nested message window. That window's WndProc
 * dispatches each message back into a Display method, and native hooks installed by
 * SubclassDisplay and the tray subclassing post into the same window. Static fields hold the
 * instance cached by getDisplay, the current displayable and the form thread. The form also
 * manages the text box, spell (input method) mode, the full-screen layout and a navigation bar
 * title that can show an animated loading text.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Timers;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
using javaNet.util;
using javax.microedition.midlet;


namespace javax.microedition.lcdui
{
	/// <summary>
	/// getDisplay builds this form once and caches it, and the constructor records the building
	/// thread as FormThread, which later decides whether work must be posted.
	/// </summary>
	public class Display : System.Windows.Forms.Form
	{
		/// <summary>
		/// Receives the custom messages posted from other threads and from native hooks, and runs
		/// the matching handler on the thread that owns the window. The ids start at 1024, the
		/// Windows WM_USER base, so they stay clear of system messages.
		/// </summary>
		public class DisplayMessageWindow : MessageWindow
		{
			public const int WM_USER_REDRAW				= 1024;
			public const int WM_USER_SETTIMER			= 1025;
			public const int WM_USER_CALLSERIALLY		= 1026;
			public const int WM_USER_SETCURRENT			= 1027;
			public const int WM_USER_QUITAPP			= 1028;
			public const int WM_USER_RESETTBTEXT		= 1029;
			public const int WM_USER_FIREKEYDOWN		= 1030;
			public const int WM_USER_RESOLUTIONCHANGE	= 1031;
			public const int WM_USER_UPDATETITLE		= 1032;
			public const int WM_USER_SHOWTEXTBOX		= 1033;
			public const int WM_USER_SIPSTATECHANGE		= 1034;
			public const int WM_USER_TRACKWHEELCLICK	= 1035;
			public const int WM_USER_TRACKWHEELHOLD		= 1036;
			public const int WM_USER_FIREKEYPRESS		= 1037;
			public const int WM_USER_WAKEUP				= 1038;
			public const int WM_USER_IME_ICON_UPDATED	= 1039;
			public const int WM_USER_IME_ICONS_BITMAP_RECIEVED	= 1040;
			public const int WM_USER_ON_PAINT	= 1041;

			/// <summary>
			/// Must be set before messages arrive: only the redraw, text box, serial-call and
			/// set-current cases check it for null.
			/// </summary>
			public Display Display
			{
				set
				{
					_display = value;
				}
			}

			/// <summary>
			/// For the show-text-box message, WParam is 1 to show and 0 to hide. For the key
			/// messages, WParam carries the key code or character. Any other message goes to the
			/// base window procedure.
			/// </summary>
			protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
			{
				switch (msg.Msg)
				{
					case WM_USER_REDRAW:
						if (_display != null)
							_display.ControlnvalidateUpdateHandler(null, null);
						break;
					case WM_USER_SHOWTEXTBOX:
						if (_display != null)
							_display.ShowTextBox((IntPtr)msg.WParam == (IntPtr)1);
						break;
					case WM_USER_CALLSERIALLY:
						if (_display != null)
							_display.HandleCallSerially();
						break;
					case WM_USER_SETCURRENT:
						if (_display != null)
							_display.HandleSetCurrent();
						break;
					case WM_USER_SETTIMER:
						// Timer messages go to static javaNet.util.Timer members and do not need
						// _display.
						javaNet.util.Timer.ScheduleHandler();
						break;
					case WM_USER_QUITAPP:
						MIDlet.GetMidlet().Exit();
						break;
					case WM_USER_RESETTBTEXT:
						_display.ResetTbText();
						break;
					case WM_USER_FIREKEYDOWN:
						// FireKeyDown raises both key-down and key-up with this one KeyEventArgs,
						// so a single posted message gives a full press.
						KeyEventArgs kea = new KeyEventArgs((Keys)((IntPtr)msg.WParam).ToInt32());
						_display.FireKeyDown(kea);
						break;
					case WM_USER_FIREKEYPRESS:
						KeyPressEventArgs kpe = new KeyPressEventArgs((char)((IntPtr)msg.WParam).ToInt32());
						_display.FireKeyPress(kpe);
						break;

					case WM_USER_RESOLUTIONCHANGE:
						_display.HandleResolutionChange();
						break;

					case WM_USER_SIPSTATECHANGE:
						_display.HandleSipStateChange();
						break;

					case WM_USER_UPDATETITLE:
						_display.UpdateTitle();
						break;

					case WM_USER_TRACKWHEELCLICK:
						_display.HandleTrackWheelClick();
						break;

					case WM_USER_TRACKWHEELHOLD:
						_display.HandleTrackWheelHold();
						break;

					case WM_USER_WAKEUP:
						javaNet.util.Timer.ValidateTimers();
						break;

					case WM_USER_IME_ICON_UPDATED:
						_display.TextBox.UpdateImeIcon();
						break;

					case WM_USER_IME_ICONS_BITMAP_RECIEVED:
						_display.TextBox.ImeIconsBitmapRecieved();
						break;
					
					case WM_USER_ON_PAINT:
						_display.OnWmPaint();
						break;

					default:
						base.WndProc (ref msg);
						break;
				}
			}

			private Display _display = null;
			int ii = 0;
		}


		/// <summary>
		/// Every cross-thread request is posted to this window's handle.
		/// </summary>
		public DisplayMessageWindow MsgWindow = null;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Native handle of the form, taken in the constructor from GetFocus right after Focus().
		/// All Win32 calls below use it.
		/// </summary>
		public IntPtr _hwnd;
		public javaNet.util.Timer Timer = new javaNet.util.Timer();
		private System.Windows.Forms.Timer m_tmr;
		/// <summary>
		/// Synchronized queue filled by callSerially from any thread and drained on the form thread
		/// by HandleCallSerially.
		/// </summary>
		private ArrayList _serialCalls = ArrayList.Synchronized(new ArrayList());
		private bool _prevSpellModeOn = false;

		/// <summary>
		/// This field hides the inherited Form.Width, so this.Width inside the class reads and
		/// writes only this integer, while base.Width is the real form width. CheckNeedPaint
		/// compares this field with the screen width.
		/// </summary>
		public int Width = Metrics.DisplayWidth;
		public TextBoxNoBorder TextBox;
		/// <summary>
		/// While txtBoxHide is true, ShowTextBox(true) only records txtBoxWasShown and leaves the
		/// text box hidden.
		/// </summary>
		public bool txtBoxHide = false;
		public bool txtBoxWasShown = false;
		public bool immSelected = false;
		
		private bool _bFullScreen = false;
		/// <summary>
		/// Bottom edge of the taskbar window, measured on Pocket PC. The non-full-screen layout
		/// places the form below it; on other platforms it stays 0.
		/// </summary>
		private int _taskbarHeight = 0;

		/// <summary>
		/// Drive the animated loading text built in UpdateTitle.
		/// </summary>
		private bool _bProgressOn = false;
		private int _progressStep = 0;

		private string _statusTitle = "Yahoo! Go";

		#region Static
		/// <summary>
		/// While true, the next paint that passes CheckNeedPaint hides the input panel button and
		/// clears the flag. OnDeactivate sets it again.
		/// </summary>
		private static bool bHideSipFlag = true;
		private static Display _display = null;
		private static Displayable _curDisplayable = null;
		/// <summary>
		/// ShowTextBox compares the calling thread with this one to decide whether to post or to
		/// act directly.
		/// </summary>
		public static Thread FormThread = null;
		#endregion

		public Display()
		{
			this.Text = "Yahoo! Go";
			Metrics.DisplayWidth = Screen.PrimaryScreen.Bounds.Width;
			Metrics.DisplayHeight = Screen.PrimaryScreen.Bounds.Height;
			FormThread = System.Threading.Thread.CurrentThread;
			// Gives the timer class the form thread.
			javaNet.util.Timer.CurrentThread = FormThread;

			// The message window must exist before its handle is handed to SubclassTray here and
			// to SubclassDisplay below.
			MsgWindow = new DisplayMessageWindow();
			MsgWindow.Display = this;
			WMUtils.SubclassTray(MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_IME_ICON_UPDATED, Display.DisplayMessageWindow.WM_USER_IME_ICONS_BITMAP_RECIEVED);

			TextBox = new TextBoxNoBorder(this);

			// On Pocket PC, a two-item menu is created whose clicks become soft keys 1 and 2 for
			// the canvas.
			if (PlatformDetection.IsPocketPC())
			{
				mainMenu = new System.Windows.Forms.MainMenu();
				menuItem1 = new System.Windows.Forms.MenuItem();
				menuItem2 = new System.Windows.Forms.MenuItem();
				mainMenu.MenuItems.Add(menuItem1);
				mainMenu.MenuItems.Add(menuItem2);
				menuItem1.Text = "Exit";
				menuItem1.Click += new EventHandler(SoftKey1_Click);
				menuItem2.Click += new EventHandler(SoftKey2_Click);
				this.Menu = mainMenu;
			}

			this.Controls.Add(TextBox);
			TextBox.Visible = false;
			// Arrow keys seen by the text box are reported to the message window.
			TextBox.InitArrowKeys(MsgWindow.Hwnd);

			this.Left = 0;
			this.Top = 0;
			// this.Width here sets the hiding integer field, not the form size.
			this.Width = Metrics.DisplayWidth;
			this.Height = Metrics.DisplayHeight;

			this.Focus();
			// The handle comes from whichever window has focus, so it depends on Focus()
			// succeeding on the line above.
			_hwnd = Win32Interop.GetFocus();
			// The native hook posts each listed message id to MsgWindow when its event occurs on
			// the form window.
			SubclassDisplay(_hwnd, MsgWindow.Hwnd,
				Display.DisplayMessageWindow.WM_USER_RESOLUTIONCHANGE,
				Display.DisplayMessageWindow.WM_USER_SIPSTATECHANGE,
				Display.DisplayMessageWindow.WM_USER_TRACKWHEELCLICK,
				Display.DisplayMessageWindow.WM_USER_TRACKWHEELHOLD,
				Display.DisplayMessageWindow.WM_USER_FIREKEYPRESS,
				Display.DisplayMessageWindow.WM_USER_WAKEUP,
				Display.DisplayMessageWindow.WM_USER_ON_PAINT);

			if (PlatformDetection.IsPocketPC())
			{
				// The shell menu bar is shrunk to zero size.
				IntPtr hMenuBar = Win32Interop.SHFindMenuBar(_hwnd);
				Win32Interop.MoveWindow(hMenuBar, 0, 0, 0, 0, 0);

				IntPtr hTaskbar = Win32Interop.FindWindow("HHTaskbar", null);
				Rectangle taskbarRect = Win32Interop.GetWindowRect(hTaskbar);
				// Bottom, not height, is used, so the form starts right where the taskbar ends.
				_taskbarHeight = taskbarRect.Bottom;

				if (_bFullScreen)
				{
					Win32Interop.SHFullScreen (_hwnd, 42);
					Win32Interop.MoveWindow (_hwnd, 0, 0, Metrics.DisplayWidth, Metrics.DisplayHeight, 0);
				}
				else
				{
					Win32Interop.SHFullScreen (_hwnd, 8);
					Win32Interop.MoveWindow (_hwnd, 0, _taskbarHeight, Metrics.DisplayWidth, Metrics.DisplayHeight - _taskbarHeight, 0);
				}
				Win32Interop.SHSetNavBarText(_hwnd, _statusTitle);
			}

			m_tmr = new System.Windows.Forms.Timer();
			m_tmr.Interval = 200;
			m_tmr.Tick += new EventHandler(OnTick);
		}

		#region Control Spell Mode

		private bool _bActivated = true;
		private bool _bDisplayableChanged = false;
		private bool _spellModeOn = false;

		/// <summary>
		/// Setting true covers the whole screen and turns spell mode on, remembering the earlier
		/// state in _prevSpellModeOn. Setting false restores the layout below the taskbar and turns
		/// spell mode off only if it was off before. Example: spell mode off, set true then false,
		/// and it ends off again. If it was already on, it stays on.
		/// </summary>
		public bool Fullscreen
		{
			get { return _bFullScreen; }
			set 
			{
				_bFullScreen = value;
				if (_bFullScreen)
				{
					Win32Interop.SHFullScreen (_hwnd, 10);
					Win32Interop.MoveWindow (_hwnd, 0, 0, Metrics.DisplayWidth, Metrics.DisplayHeight, 0);
					_prevSpellModeOn = _spellModeOn;
					if (!_spellModeOn)
						SpellModeOn ();
				}
				else
				{
					Win32Interop.SHFullScreen (_hwnd, 9);
					Win32Interop.MoveWindow (_hwnd, 0, _taskbarHeight, Metrics.DisplayWidth, Metrics.DisplayHeight - _taskbarHeight, 0);
					if (!_prevSpellModeOn)
						SpellModeOff ();
				}
			}
		}
		public bool IsActivated
		{
			get { return _bActivated; }
		}
		public int TaskbarHeight
		{
			get { return _taskbarHeight; }
		}

		/// <summary>
		/// Posts WM_CLOSE rather than closing directly, so it can be called from any thread and the
		/// close runs in the form's message loop.
		/// </summary>
		public void EndForm()
		{
			Win32Interop.PostMessage (_hwnd, Win32Interop.WM_CLOSE, 0, 0);
		}

		public void ResetTbText ()
		{
			if (TextBox != null)
				TextBox.ResetText ();
		}

        
		/// <summary>
		/// Native hook on hForm. Each int argument is the message id posted to _notifyWnd for the
		/// matching event.
		/// </summary>
		[DllImport("Interop.dll")]
		public static extern void SubclassDisplay(IntPtr hForm, IntPtr _notifyWnd,
			int _resolutionChangeMsg, int _sipstateChangeMsg, int _trackWheelClickMsg, int _trackWheelLongHoldMsg,
			int _keyPressMsg,
			int _wakeUpMsg,
			int _onPaintMsg);

		/// <summary>
		/// Used by OnDeactivate and UpdateTitle to tell whether the form is actually on screen.
		/// </summary>
		[DllImport("Interop.dll")]
		public static extern bool IsWindowDisplayed(IntPtr hwnd);

		/// <summary>
		/// Refreshes Metrics, the hiding Width field and the real form size. Only after OnLoad does
		/// it hide the text box and resize a current Canvas.
		/// </summary>
		public void HandleResolutionChange()
		{
			Metrics.DisplayHeight = Screen.PrimaryScreen.Bounds.Height;
			Metrics.DisplayWidth = Screen.PrimaryScreen.Bounds.Width;
			this.Width = Screen.PrimaryScreen.Bounds.Width;
			base.Width = Screen.PrimaryScreen.Bounds.Width;
			this.Height = Screen.PrimaryScreen.Bounds.Height;

			if (_bOnLoadCalled && _curDisplayable is Canvas)
			{
				getDisplay(null).ShowTextBox(false);
				((Canvas) _curDisplayable).OnResize(Width, Height);
			}
		}

		/// <summary>
		/// Runs only after OnLoad with a Canvas current. The input panel's screen rectangle is
		/// turned into client coordinates before being passed on, so its top is relative to the
		/// form's client area.
		/// </summary>
		public void HandleSipStateChange()
		{
			if (_bOnLoadCalled && _curDisplayable is Canvas)
			{
				Rectangle sipRect;
				bool bVisible;
				if (Sip.GetPosition(out bVisible, out sipRect))
				{
					Point pt = this.PointToClient(new Point(sipRect.Left, sipRect.Top));
					((Canvas) _curDisplayable).OnSipChanged(bVisible, pt.X, pt.Y, sipRect.Width, sipRect.Height);
				}
				
				TextBox.UpdateKeyboardPic();
			}
		}

		public void HandleTrackWheelClick()
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).OnScrollWheelClick();
			}
		}

		public void HandleTrackWheelHold()
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).OnScrollWheelLongHold();
			}
		}

		/// <summary>
		/// Reapplies the full-screen layout each time the form is activated. After OnLoad,
		/// returning from the deactivated state tells the canvas it is shown, resends the input
		/// panel geometry and repaints everything. The tray hook removed in OnDeactivate is
		/// reinstalled only while the text box is visible.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);

			if (PlatformDetection.IsPocketPC())
			{
				if (_bFullScreen)
				{
					Win32Interop.SHFullScreen (_hwnd, 42);
					Win32Interop.MoveWindow (_hwnd, 0, 0, Metrics.DisplayWidth, Metrics.DisplayHeight, 0);
				}
				else
					Win32Interop.SHFullScreen (_hwnd, 8);
			}

			if (_bOnLoadCalled)
			{
				if (!_bActivated)
				{
					if (_curDisplayable is Canvas)
					{
						((Canvas) _curDisplayable).showNotify();
						HandleSipStateChange();
						((Canvas) _curDisplayable).InvalidateAll();
					}
					_bActivated = true;

					WMUtils.AppActivated(true);
				}

				if (TextBox.Visible)
					WMUtils.SubclassTray(getDisplay(null).MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_IME_ICON_UPDATED, Display.DisplayMessageWindow.WM_USER_IME_ICONS_BITMAP_RECIEVED);
			}
		}
		/// <summary>
		/// The tray hook is always removed after OnLoad. The form is marked deactivated, and the
		/// canvas gets hideNotify, only when IsWindowDisplayed reports the window is no longer
		/// shown. Otherwise _bActivated stays true.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			bHideSipFlag = true;

			if (_bOnLoadCalled)
			{
				WMUtils.UnsubclassTray();

				if (_bActivated && !IsWindowDisplayed(_hwnd))
				{
					if (_curDisplayable is Canvas)
					{
						((Canvas) _curDisplayable).hideNotify();
					}
					_bActivated = false;
					WMUtils.AppActivated(false);
				}
			}

			base.OnDeactivate (e);
		}
		/// <summary>
		/// Locks the same object as setCurrent, so the current displayable cannot be swapped during
		/// this paint.
		/// </summary>
		protected void OnTick(Object sender, EventArgs e)
		{
			lock (this)
			{
				if (_curDisplayable is Canvas)
				{
					IntPtr hDc = Win32Interop.GetDC(_hwnd);
					((Canvas) _curDisplayable).OnWmPaint(hDc);
					Win32Interop.ReleaseDC(_hwnd, hDc);
				}						
			}
		}
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
		}
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
		}

		/// <summary>
		/// Applies Spell Mode parameters. Used in OnResize.
		/// </summary>
		public void UpdateSpellMode()
		{
			UpdateSpellMode(false);
		}

		/// <summary>
		/// Applies Spell Mode parameters. Used in OnResize.
		/// </summary>
		private void UpdateSpellMode(bool forceOff)
		{
			if (_spellModeOn && !forceOff)
			{
				// Spell mode ON
				IntPtr hIMC = Win32Interop.ImmGetContext(_hwnd);
				Win32Interop.ImmSetOpenStatus(hIMC, true);
				if (PlatformDetection.IsSmartphone())
				{
					Win32Interop.ImmEscape(System.IntPtr.Zero, hIMC, (uint)Win32Interop.IME.IME_ESC_SET_MODE, (IntPtr)0);
				}
				Win32Interop.ImmReleaseContext(_hwnd, hIMC);

				if (PlatformDetection.IsPocketPC())
					SetNumericInput(0);
			}
			else
			{
				// Spell mode OFF
				IntPtr hIMC = Win32Interop.ImmGetContext(_hwnd);
				Win32Interop.ImmSetOpenStatus(hIMC, false);
				Win32Interop.ImmReleaseContext(_hwnd, hIMC);

				if (PlatformDetection.IsPocketPC())
					SetNumericInput(1);
			}
		}

		[DllImport("Interop.dll")]
		public static extern void SetNumericInput(int bNumeric);

		/// <summary>
		/// Turns Spell Mode on. Used in setShowTextBox.
		/// </summary>
		public void SpellModeOn()
		{
			_spellModeOn = true;
			UpdateSpellMode();
		}

		/// <summary>
		/// Turns Spell Mode off. Used in setShowTextBox.
		/// </summary>
		public void SpellModeOff()
		{
			_spellModeOn = false;
			UpdateSpellMode();
		}

		public bool IsSpellModeOn()
		{
			return _spellModeOn;
		}
		#endregion
		#region Redraw
		/// <summary>
		/// Handler for the redraw message. It clears the canvas's pending-redraw flag, gives up if
		/// CheckNeedPaint fails, and otherwise paints through a window DC taken outside BeginPaint.
		/// Any exception is caught and ignored.
		/// </summary>
		public void ControlnvalidateUpdateHandler(Object sender, EventArgs e)
		{
			try 
			{
				((Canvas) _curDisplayable).b_RedrawPending = false;
				if (! CheckNeedPaint())
					return ;

				IntPtr hDc = Win32Interop.GetDC(_hwnd);
				if (_curDisplayable is Canvas)
				{
					((Canvas) _curDisplayable).b_RedrawPending = true;
					((Canvas) _curDisplayable).OnWmPaint(hDc);
				}
				Win32Interop.ReleaseDC(_hwnd, hDc);
			}
			catch (System.Exception)
			{

			}
		}
		#endregion
		#region Paint

		/// <summary>
		/// base is not called, so no background erase happens here. The canvas is told to repaint
		/// everything instead.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).m_bInvalidateAll = true;
			}
		}

		bool bSystemRepaint = false;
		/// <summary>
		/// Returns false while the hiding Width field differs from the screen width, and hides the
		/// text box in that case. Example: field 240 with screen 320 gives false until
		/// HandleResolutionChange updates the field.
		/// </summary>
		public  bool CheckNeedPaint()
		{
			if (this.Width != Screen.PrimaryScreen.Bounds.Width)
			{
				ShowTextBox(false);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Runs on the posted paint message. BeginPaint and EndPaint are always paired, even when
		/// painting is skipped, so the update region is validated either way. The first paint after
		/// setCurrent resizes the new canvas.
		/// </summary>
		private void OnWmPaint()
		{
			Win32Interop.PAINTSTRUCT lpPaint;
			IntPtr hDc = Win32Interop.BeginPaint(_hwnd, out lpPaint);
			if (_bDisplayableChanged && _curDisplayable != null)
			{
				if (_curDisplayable is Canvas)
				{
					((Canvas) _curDisplayable).OnResize(Width, Height);
				}
				_bDisplayableChanged = false;
			}
			if (CheckNeedPaint())
			{
				if (bHideSipFlag)
				{
					IntPtr hWnd = Win32Interop.FindWindow("MS_SIPBUTTON", null);
					Win32Interop.ShowWindow(hWnd, Win32Interop.SW_HIDE);
					bHideSipFlag = false;
				}

				if (_curDisplayable is Canvas)
				{
					((Canvas) _curDisplayable).OnWmPaint(hDc);
				}
			}
			Win32Interop.EndPaint(_hwnd, ref lpPaint);
		}


		#endregion
		
		#region Control TextBox

		public bool IsSipForciblyHidden
		{
			get { return _sipForciblyHidden; }
		}

		/// <summary>
		/// True when hiding the text box in ForceHideTextBox changed the input panel's visibility.
		/// </summary>
		public bool _sipForciblyHidden = false;
		private bool _bWasSpellOn = false;
		private bool _bInsideShowTextBox = false;

		/// <summary>
		/// With flag true, it remembers whether the text box was visible, locks it hidden through
		/// txtBoxHide and switches spell mode off, saving its state. With flag false, it shows the
		/// box again only if it was shown before; otherwise it unlocks and hides. Spell mode comes
		/// back only if it was on. Example: a visible box with spell mode on is hidden with spell
		/// mode off, then restored with spell mode on.
		/// </summary>
		public void ForceHideTextBox(bool flag)
		{
			if (!flag && txtBoxWasShown)
			{
				txtBoxHide = false;
				ShowTextBox(true);
				_sipForciblyHidden = false;
			}
			else
			{
				bool bPrevVisible;
				Sip.GetVisibleState(out bPrevVisible);

				txtBoxWasShown = TextBox.Visible;
				txtBoxHide = flag;
				ShowTextBox(false);

				bool bCurVisible;
				Sip.GetVisibleState(out bCurVisible);

				_sipForciblyHidden = (bPrevVisible != bCurVisible);
			}

			if (flag)
			{
				_bWasSpellOn = IsSpellModeOn();
				SpellModeOff();
			}
			else
			{
				if (_bWasSpellOn)
					SpellModeOn();
			}
		}

		public  void ShowTextBox(bool bShow)
		{
			ShowTextBox(bShow, false);
		}

		/// <summary>
		/// Off the form thread, only bShow is posted, so the message handler calls the one-argument
		/// overload and bDontLooseFocus is lost. Both showing and hiding reset the canvas key
		/// states.
		/// </summary>
		public  void ShowTextBox(bool bShow, bool bDontLooseFocus)
		{
			if (TextBox == null)
				return;

			// If we are not in the correct thread - send WM_USER_SHOWTEXTBOX to the UI thread
			if (FormThread != System.Threading.Thread.CurrentThread)
			{
				Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_SHOWTEXTBOX, bShow ? (IntPtr)1 : (IntPtr)0, IntPtr.Zero);
				Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref msg);
			}
			else
			{
				if (txtBoxHide)
				{
					if (bShow)
					{
						txtBoxWasShown = bShow;
						return;
					}
				}
				
				TextBox.Show(bShow, bDontLooseFocus);

				if (bShow)
				{
					if (_curDisplayable is Canvas)
						((Canvas) _curDisplayable).ResetKeyStates();
				}
				else
				{
					if (_curDisplayable is Canvas)
						((Canvas) _curDisplayable).ResetKeyStates();
				}

			}
		}

		protected void InvokeKeyDown(object o)
		{
			if (_curDisplayable is Canvas) 
				((Canvas) _curDisplayable).OnKeyDown(o as KeyEventArgs);
		}

		protected override void OnKeyPress(KeyPressEventArgs ke)
		{
			if (_curDisplayable is Canvas) 
				((Canvas)_curDisplayable).OnKeyPress(ke);
		}
		/// <summary>
		/// Synthesizes a whole press: key-down and then key-up with the same arguments.
		/// </summary>
		public void FireKeyDown(KeyEventArgs e)
		{
			OnKeyDown(e);
			OnKeyUp(e);
		}
		public void FireKeyPress(KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (_curDisplayable is Canvas) 
				((Canvas) _curDisplayable).OnKeyDown(e);
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (_curDisplayable is Canvas) 
				((Canvas) _curDisplayable).OnKeyUp(e);
			base.OnKeyUp(e);
		}

		#endregion 

		/// <summary>
		/// The Pocket PC menu items reach the canvas as a press and release of the soft key codes.
		/// </summary>
		private void SoftKey1_Click(object sender, EventArgs e)
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).keyPressed(Canvas.Softkey_1);
				((Canvas) _curDisplayable).keyReleased(Canvas.Softkey_1);
			}
		}
		private void SoftKey2_Click(object sender, EventArgs e)
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).keyPressed(Canvas.Softkey_2);
				((Canvas) _curDisplayable).keyReleased(Canvas.Softkey_2);
			}
		}

		/// <summary>
		/// The argument is ignored. The first call constructs the form, and the thread making it
		/// becomes FormThread.
		/// </summary>
		public static Display getDisplay(object o) 
		{		
			if (_display == null)
				_display = new Display();
			return _display;
		}

		/// <summary>
		/// Does nothing and reports success; flashBacklight below reports failure.
		/// </summary>
		public bool vibrate(int duration)
		{
			return true;
		}

		/// <summary>
		/// Objects that are not IThreadRunnable are dropped. Each call posts one message, but a
		/// single HandleCallSerially drains the whole queue, so later messages may find it empty.
		/// </summary>
		public void callSerially(Object r) 
		{ 
			if (!(r is IThreadRunnable))
				return;

			lock (_serialCalls.SyncRoot)
			{
				_serialCalls.Add(r);
				Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_CALLSERIALLY, IntPtr.Zero, IntPtr.Zero);
				Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref msg);
			}
		}

		public int numColors() 
		{ 
			return 65535;
		}

		/// <summary>
		/// Copies and clears the queue under the lock, then runs the copy outside it. A runnable
		/// can therefore call callSerially without blocking, and its new entry runs on the next
		/// message. Entries run in the order they were queued.
		/// </summary>
		private void HandleCallSerially()
		{
			ArrayList copy;
			lock (_serialCalls.SyncRoot)
			{
				copy = _serialCalls.Clone() as ArrayList;
				_serialCalls.Clear();
			}

			for (int p = 0; p < copy.Count; ++p)
			{
				IThreadRunnable r = copy[p] as IThreadRunnable;
				if (r != null)
					r.run();
			}
		}

		private Displayable _newDisplayable = null;
		/// <summary>
		/// Gates the resize, input panel and activation handlers until OnLoad has finished.
		/// </summary>
		private bool _bOnLoadCalled = false;

		/// <summary>
		/// Acts only when _newDisplayable is set. A pending key-up is sent to the old canvas before
		/// it is hidden, so it does not miss a release.
		/// </summary>
		private void HandleSetCurrent()
		{
			if (_newDisplayable != null)
			{
				if (_curDisplayable != null)
				{
					if (_curDisplayable is Canvas)
						((Canvas) _curDisplayable).SendPendingKeyUp();
					_curDisplayable.Hide();
				}

				_curDisplayable = _newDisplayable;
				_curDisplayable.Show();
			}
		}

		/// <summary>
		/// An alert first (its message box waits for its OK), then the next screen.
		/// </summary>
		public void setCurrent(Displayable alert, object nextDisplayable)
		{
			// The cast throws InvalidCastException for a non-Displayable; a null passes and
			// setCurrent ignores it.
			alert.Show();
			setCurrent((Displayable) nextDisplayable);
		}

		public bool flashBacklight(int duration)
		{
			return false;
		}

		/// <summary>
		/// Switches at once on the calling thread under lock(this); null is ignored. It sets
		/// _bDisplayableChanged so the next OnWmPaint resizes the new canvas. Passing the current
		/// displayable again hides it and shows it.
		/// </summary>
		public void setCurrent(Displayable o)	
		{	
			lock (this)
			{
				if (o == null)
					return;
				
				_bDisplayableChanged = true;

				if (_curDisplayable != null)
					_curDisplayable.Hide();
				_curDisplayable = o;
				_curDisplayable.Show();
			}
		}

		public Displayable getCurrent() { return _curDisplayable; }


		/// <summary>
		/// Starts the MIDlet thread before base.OnLoad. _bOnLoadCalled is set last, so the gated
		/// handlers stay idle during loading.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (PlatformDetection.IsSmartphone())
				this.WindowState = FormWindowState.Maximized;
			
			MIDlet._midlet._midletThread.Start();

			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).showNotify(); 
			}

			base.OnLoad (e);
			_bOnLoadCalled = true;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			WMUtils.UnsubclassTray();

			base.OnClosing (e);
		}


		// Handle pen events
		bool _bFirstMouseMove = true;
		int _nMouseDownX = 0;
		int _nMouseDownY = 0;
		/// <summary>
		/// Only the first move after a press is checked. It is dropped when within 4 pixels on both
		/// axes: a press at (100,100) followed by (103,98) is dropped, but (105,100) reaches the
		/// canvas.
		/// </summary>
		int _nSkipDelta = 5;

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).pointerPressed(e.X, e.Y);
			}
			_bFirstMouseMove = true;
			_nMouseDownX = e.X;
			_nMouseDownY = e.Y;

			base.OnMouseDown (e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_bFirstMouseMove)
			{
				_bFirstMouseMove = false;
				if (Math.Abs(e.X - _nMouseDownX) < _nSkipDelta 
					&& Math.Abs(e.Y - _nMouseDownY) < _nSkipDelta)
					return;
			}

			// A pen moves only while it is down; a mouse here also moves with no button held.
			if (_curDisplayable is Canvas && e.Button != MouseButtons.None)
			{
				((Canvas) _curDisplayable).pointerDragged(e.X, e.Y);
			}

			base.OnMouseMove (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_curDisplayable is Canvas)
			{
				((Canvas) _curDisplayable).pointerReleased(e.X, e.Y);
			}
			base.OnMouseUp (e);
		}


		protected override void OnResize(EventArgs e) 
		{
			// Compares Metrics.DisplayWidth, not the Width field, with the screen.
			if (Metrics.DisplayWidth != Screen.PrimaryScreen.Bounds.Width)
			{
				ShowTextBox(false);
			}

			base.OnResize (e);
		}


		/// <summary>
		/// Stored without trailing dots; UpdateTitle adds them.
		/// </summary>
		private string _loadingString = "Loading";

		/// <summary>
		/// Skipped on Smartphone, and the title is set only while the window is displayed. The
		/// loading text cycles through one to three dots: with "Loading...", step 1 drops one char
		/// giving "Loading..", step 2 drops none, and step 3 drops two giving "Loading.".
		/// </summary>
		private void UpdateTitle()
		{
			if (PlatformDetection.IsSmartphone())
				return;

			string strTitle = string.Empty;	

			if (_bProgressOn)
			{
				strTitle = _loadingString + "...";	
				strTitle = strTitle.Substring(0, strTitle.Length - (2 - _progressStep%3));
			}
			else
			{
				strTitle = _statusTitle;
			}

			if (IsWindowDisplayed(_hwnd))
			{
				Win32Interop.SHSetNavBarText(_hwnd, strTitle);
			}
		}

		/// <summary>
		/// Null is ignored. TrimEnd removes every trailing dot, so "Wait...." becomes "Wait", while
		/// text ending in one or two dots keeps them.
		/// </summary>
		public void SetLoadingString(string str)
		{
			if (str != null)
			{
				if (str.EndsWith("..."))
					str = str.TrimEnd('.');

				_loadingString = str;
			}
		}

		public void NextProgressStep()
		{
			if (!PlatformDetection.IsPocketPC())
				return;

			_bProgressOn = true;
			_progressStep++;
			UpdateTitle();
		}

		/// <summary>
		/// Sets the step to 1, so the next NextProgressStep shows three dots.
		/// </summary>
		public void ClearProgress()
		{
			if (!PlatformDetection.IsPocketPC())
				return;

			_bProgressOn = false;
			_progressStep = 1;
			UpdateTitle();
		}

		public void SetStatusTitle(string title)
		{
			if (!PlatformDetection.IsPocketPC())
				return;

			if (title == null)
				title = "";
			_statusTitle = title;
			UpdateTitle();
		}


	}
}
