// Stand-in for coredll.dll's window calls on a Windows CE device (GetFocus, SetFocus, GetCapture,
// GetParent, IsWindow, InvalidateRect, UpdateWindow, MoveWindow, ShowWindow, GetWindowRect,
// PostMessage, SendMessage, Get/SetWindowText, CreateWindowExW), aygshell.dll's
// SHSetNavBarText and the device-side Interop.dll's SubclassDisplay and IsWindowDisplayed, acting
// on the Windows Forms controls of this process. stubs/native/javax_win.c forwards those calls here.
//
// A window handle is the control's own Handle. On the device a control has its window from the
// moment it is made, so a window's constructor reads its handle through focus (Focus(), then
// GetFocus()); here the form gets its window only when it is shown. GetFocus called from a
// window's constructor therefore hands out a stand-in handle that stands for the next form to open
// (one not open at the time of the call); every call on it reaches that form once it has opened,
// and what was asked before (its bounds, child windows, an invalidation, the paint hook) is
// applied then.
//
// SubclassDisplay: the device's hook turns the window's WM_PAINT into the given paint message,
// posted to the notify window (a Microsoft.WindowsCE.Forms.MessageWindow); here the form's Paint
// event posts it.
//
// A Windows CE top-level window has no frame (its title shows in the shell's navigation bar) and
// fills the screen's work area unless moved; when it closes, the window below it is activated.
// So is every form of the process here, from the moment it loads (Mono's Application.FormAdded,
// raised as a form loads, before it is first shown).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace WinCE.Native
{
	public static class Windows
	{
		const int WM_CLOSE = 0x0010;
		const int EM_GETINPUTMODE = 0x00DD;
		const int EM_SETINPUTMODE = 0x00DE;
		const int WS_CHILD = 0x40000000;
		const int WS_VISIBLE = 0x10000000;
		const int WS_HSCROLL = 0x00100000;
		const int WS_VSCROLL = 0x00200000;
		const int ES_MULTILINE = 0x0004;
		const int ES_AUTOHSCROLL = 0x0080;
		const int ES_WANTRETURN = 0x1000;
		const int SW_HIDE = 0;

		// A handle GetFocus gave out to a window's constructor: the next form to open.
		class Pending
		{
			public IntPtr Handle;
			public List<Form> OpenBefore;
			public Form Form;
			public Rectangle? Bounds;
			public bool Invalid;
			public string Title;
			public List<Control> Children = new List<Control>();
		}

		// The paint message the device's SubclassDisplay hook posts for a window.
		class Hook
		{
			public IntPtr Notify;
			public int PaintMsg;
			public bool Installed;
		}

		static readonly object _sync = new object();
		static readonly Dictionary<IntPtr, Pending> _pending = new Dictionary<IntPtr, Pending>();
		static readonly Dictionary<IntPtr, Hook> _hooks = new Dictionary<IntPtr, Hook>();
		static readonly Dictionary<IntPtr, int> _inputModes = new Dictionary<IntPtr, int>();
		static readonly List<Control> _wantFocus = new List<Control>();
		static readonly List<Form> _ruled = new List<Form>();
		static int _nextPending = 0x5E000000;
		static Timer _bindTimer;

		static Windows()
		{
			EventInfo added = typeof(Application).GetEvent("FormAdded", BindingFlags.Static | BindingFlags.NonPublic);
			if (added != null)
				added.GetAddMethod(true).Invoke(null, new object[] { new EventHandler(OnFormAdded) });
		}

		// Raised on the form's thread as it loads, and again each time it is activated.
		static void OnFormAdded(object sender, EventArgs e)
		{
			Form f = sender as Form;
			if (f != null && f.TopLevel)
				DeviceRules(f);
		}

		// The device's rules for a top-level window, applied once to each form.
		static void DeviceRules(Form f)
		{
			lock (_sync)
			{
				if (_ruled.Contains(f))
					return;
				_ruled.Add(f);
			}
			f.FormBorderStyle = FormBorderStyle.None;
			// The device's shell sizes a top-level window to the screen's work area.
			f.Bounds = Screen.PrimaryScreen.WorkingArea;
			f.FormClosed += delegate
			{
				lock (_sync)
					_ruled.Remove(f);
				// Once its window is gone (a dialog's after its loop has enabled the other forms
				// again), the window below it is activated, as the device's window manager does.
				f.HandleDestroyed += delegate
				{
					List<Form> open = OpenForms();
					open.Remove(f);
					if (open.Count > 0)
					{
						Form below = open[open.Count - 1];
						if (below.IsHandleCreated)
							below.BeginInvoke((MethodInvoker)delegate { below.Activate(); below.Focus(); });
					}
				};
			};
		}

		static readonly Type XplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");

		static object Xplat(string name, object[] args)
		{
			MethodInfo m = XplatUI == null ? null : XplatUI.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(null, args);
		}

		// Runs a on the control's thread and waits for it.
		static void OnUi(Control c, MethodInvoker a)
		{
			if (c.IsHandleCreated && c.InvokeRequired)
				c.Invoke(a);
			else
				a();
		}

		// Queues a on the control's thread (runs it now when the control has no window yet).
		static void Later(Control c, MethodInvoker a)
		{
			if (c.IsHandleCreated)
				c.BeginInvoke(a);
			else
				a();
		}

		static List<Form> OpenForms()
		{
			List<Form> forms = new List<Form>();
			try
			{
				foreach (Form f in Application.OpenForms)
					forms.Add(f);
			}
			catch (InvalidOperationException)
			{
				// The list changed while it was read (a form opening on the UI thread).
			}
			return forms;
		}

		// Binds the pending handles whose form has opened; what was asked of them is applied.
		static void BindPending()
		{
			List<Pending> bound = new List<Pending>();
			lock (_sync)
			{
				List<Form> open = null;
				foreach (Pending p in _pending.Values)
				{
					if (p.Form != null)
						continue;
					if (open == null)
						open = OpenForms();
					foreach (Form f in open)
					{
						if (!p.OpenBefore.Contains(f) && f.IsHandleCreated && !f.IsDisposed)
						{
							p.Form = f;
							bound.Add(p);
							break;
						}
					}
				}
			}
			foreach (Pending p in bound)
				Bound(p);
		}

		static void Bound(Pending p)
		{
			Form f = p.Form;
			Later(f, delegate
			{
				DeviceRules(f);
				if (p.Bounds.HasValue)
					f.Bounds = p.Bounds.Value;
				if (p.Title != null)
					f.Text = p.Title;
				foreach (Control child in p.Children)
				{
					f.Controls.Add(child);
					child.BringToFront();
				}
				foreach (Control child in p.Children)
					if (_wantFocus.Remove(child))
						child.Focus();
				InstallHook(p.Handle, f);
				if (p.Invalid)
					f.Invalidate();
			});
		}

		static void InstallHook(IntPtr hwnd, Control c)
		{
			Hook h;
			lock (_sync)
			{
				if (!_hooks.TryGetValue(hwnd, out h) || h.Installed)
					return;
				h.Installed = true;
			}
			c.Paint += delegate
			{
				Microsoft.WindowsCE.Forms.Message m = Microsoft.WindowsCE.Forms.Message.Create(h.Notify, h.PaintMsg, IntPtr.Zero, IntPtr.Zero);
				Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref m);
			};
			c.Invalidate();
		}

		// Looks for the forms of the pending handles while any is waiting.
		static void OnBindTimer(object sender, EventArgs e)
		{
			bool waiting = false;
			lock (_sync)
				foreach (Pending p in _pending.Values)
					waiting |= p.Form == null;
			if (waiting)
				BindPending();
			else
				_bindTimer.Stop();
		}

		static Pending PendingOf(IntPtr hwnd)
		{
			Pending p;
			lock (_sync)
				if (!_pending.TryGetValue(hwnd, out p))
					return null;
			if (p.Form == null)
				BindPending();
			return p;
		}

		/// <summary>
		/// The control whose window hwnd is (the form, for a handle from GetFocus once that form
		/// has opened); null when there is none.
		/// </summary>
		public static Control FromHandle(IntPtr hwnd)
		{
			if (hwnd == IntPtr.Zero)
				return null;
			Pending p = PendingOf(hwnd);
			if (p != null)
				return p.Form == null || p.Form.IsDisposed ? null : p.Form;
			Control c = Control.FromHandle(hwnd);
			return c == null || c.IsDisposed ? null : c;
		}

		static IntPtr HandleOf(Control c)
		{
			if (c == null)
				return IntPtr.Zero;
			lock (_sync)
				foreach (Pending p in _pending.Values)
					if (p.Form == c)
						return p.Handle;
			return c.IsHandleCreated ? c.Handle : IntPtr.Zero;
		}

		// Whether the caller of the coredll call (the method that called its DllImport, the frame
		// after the DllImport's own) is the constructor of a window, whose own window does not
		// exist yet here.
		static bool CalledFromWindowConstructor()
		{
			StackFrame[] frames = new StackTrace().GetFrames();
			int outside = 0;
			for (int i = 0; frames != null && i < frames.Length && outside < 2; i++)
			{
				MethodBase m = frames[i].GetMethod();
				if (m == null || m.DeclaringType == null || m.DeclaringType.Assembly == typeof(Windows).Assembly)
					continue;
				outside++;
				if (m is ConstructorInfo && typeof(Control).IsAssignableFrom(m.DeclaringType))
					return true;
			}
			return false;
		}

		// The window with focus. Asked from a window's constructor (after its Focus()), the answer
		// is that window, which opens with its form: a stand-in handle for the next form to open.
		public static IntPtr GetFocus()
		{
			if (!CalledFromWindowConstructor())
			{
				object focus = Xplat("GetFocus", null);
				return focus is IntPtr ? (IntPtr)focus : IntPtr.Zero;
			}
			Pending p = new Pending();
			p.OpenBefore = OpenForms();
			lock (_sync)
			{
				p.Handle = new IntPtr(_nextPending++);
				_pending[p.Handle] = p;
				if (_bindTimer == null)
				{
					// The form opens when this (UI) thread runs its message loop.
					_bindTimer = new Timer();
					_bindTimer.Interval = 20;
					_bindTimer.Tick += OnBindTimer;
				}
				_bindTimer.Start();
			}
			return p.Handle;
		}

		public static IntPtr SetFocus(IntPtr hwnd)
		{
			IntPtr previous = (IntPtr)(Xplat("GetFocus", null) ?? IntPtr.Zero);
			Control c = FromHandle(hwnd);
			if (c == null)
				return IntPtr.Zero;
			if (c.Parent == null && !(c is Form))
			{
				// A child window whose form has not opened yet takes focus when it is added.
				lock (_sync)
					_wantFocus.Add(c);
				return previous;
			}
			OnUi(c, delegate { c.Focus(); });
			return previous;
		}

		public static IntPtr GetCapture()
		{
			object[] args = new object[] { IntPtr.Zero, false, Rectangle.Empty };
			Xplat("GrabInfo", args);
			return args[0] is IntPtr ? (IntPtr)args[0] : IntPtr.Zero;
		}

		public static IntPtr GetParent(IntPtr hwnd)
		{
			Control c = FromHandle(hwnd);
			if (c == null)
				return IntPtr.Zero;
			if (c.Parent != null)
				return HandleOf(c.Parent);
			lock (_sync)
				foreach (Pending p in _pending.Values)
					if (p.Children.Contains(c))
						return p.Handle;
			return IntPtr.Zero;
		}

		// A handle from GetFocus is a window until its form is gone.
		public static int IsWindow(IntPtr hwnd)
		{
			Pending p = PendingOf(hwnd);
			if (p != null && p.Form == null)
				return 1;
			return FromHandle(hwnd) != null ? 1 : 0;
		}

		// Shown and not minimized.
		public static int IsWindowDisplayed(IntPtr hwnd)
		{
			Control c = FromHandle(hwnd);
			if (c == null || !c.Visible)
				return 0;
			Form f = c.FindForm();
			return f == null || f.WindowState != FormWindowState.Minimized ? 1 : 0;
		}

		// rect: a RECT (left, top, right, bottom) or zero for the whole window.
		public static int InvalidateRect(IntPtr hwnd, IntPtr rect, int erase)
		{
			Pending p = PendingOf(hwnd);
			if (p != null && p.Form == null)
			{
				p.Invalid = true;
				return 1;
			}
			Control c = FromHandle(hwnd);
			if (c == null)
				return 0;
			Rectangle? r = null;
			if (rect != IntPtr.Zero)
				r = Rectangle.FromLTRB(Marshal.ReadInt32(rect, 0), Marshal.ReadInt32(rect, 4), Marshal.ReadInt32(rect, 8), Marshal.ReadInt32(rect, 12));
			if (c.IsHandleCreated)
				Later(c, delegate
				{
					if (r.HasValue)
						c.Invalidate(r.Value);
					else
						c.Invalidate();
				});
			return 1;
		}

		// Paints what is invalid now; from another thread the paint is queued to the window's thread.
		public static int UpdateWindow(IntPtr hwnd)
		{
			Control c = FromHandle(hwnd);
			if (c == null)
				return 0;
			if (c.IsHandleCreated)
				Later(c, delegate { c.Update(); });
			return 1;
		}

		public static int MoveWindow(IntPtr hwnd, int x, int y, int width, int height, int repaint)
		{
			Rectangle bounds = new Rectangle(x, y, width, height);
			Pending p = PendingOf(hwnd);
			if (p != null && p.Form == null)
			{
				p.Bounds = bounds;
				return 1;
			}
			Control c = FromHandle(hwnd);
			if (c == null)
				return 0;
			OnUi(c, delegate
			{
				c.Bounds = bounds;
				if (repaint != 0)
					c.Invalidate();
			});
			return 1;
		}

		// Nonzero when the window was visible before.
		public static int ShowWindow(IntPtr hwnd, int cmd)
		{
			Control c = FromHandle(hwnd);
			if (c == null)
				return 0;
			bool was = c.Visible;
			OnUi(c, delegate { c.Visible = cmd != SW_HIDE; });
			return was ? 1 : 0;
		}

		// Writes the window's screen rectangle (left, top, right, bottom) to rect.
		public static int GetWindowRect(IntPtr hwnd, IntPtr rect)
		{
			Rectangle r;
			Pending p = PendingOf(hwnd);
			Control c = FromHandle(hwnd);
			if (p != null && p.Form == null && p.Bounds.HasValue)
				r = p.Bounds.Value;
			else if (c == null || rect == IntPtr.Zero)
				return 0;
			else
			{
				Rectangle bounds = Rectangle.Empty;
				OnUi(c, delegate { bounds = c.Parent == null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds); });
				r = bounds;
			}
			Marshal.WriteInt32(rect, 0, r.Left);
			Marshal.WriteInt32(rect, 4, r.Top);
			Marshal.WriteInt32(rect, 8, r.Right);
			Marshal.WriteInt32(rect, 12, r.Bottom);
			return 1;
		}

		// Whether hwnd is a Microsoft.WindowsCE.Forms.MessageWindow (its table of windows).
		static bool IsMessageWindow(IntPtr hwnd)
		{
			FieldInfo fi = typeof(Microsoft.WindowsCE.Forms.MessageWindow).GetField("_windows", BindingFlags.Static | BindingFlags.NonPublic);
			Hashtable windows = fi == null ? null : fi.GetValue(null) as Hashtable;
			return windows != null && windows[hwnd] != null;
		}

		// The message as the control's window procedure gets it.
		static IntPtr Deliver(Control c, IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(hwnd, msg, wParam, lParam);
			MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(System.Windows.Forms.Message).MakeByRefType() }, null);
			object[] args = new object[] { m };
			wndProc.Invoke(c, args);
			return ((System.Windows.Forms.Message)args[0]).Result;
		}

		public static int PostMessage(IntPtr hwnd, int msg, int wParam, int lParam)
		{
			if (IsMessageWindow(hwnd))
			{
				Microsoft.WindowsCE.Forms.Message m = Microsoft.WindowsCE.Forms.Message.Create(hwnd, msg, new IntPtr(wParam), new IntPtr(lParam));
				Microsoft.WindowsCE.Forms.MessageWindow.PostMessage(ref m);
				return 1;
			}
			Control c = FromHandle(hwnd);
			if (c == null || !c.IsHandleCreated)
				return 0;
			IntPtr real = c.Handle;
			c.BeginInvoke((MethodInvoker)delegate
			{
				Form f = c as Form;
				if (msg == WM_CLOSE && f != null)
					f.Close();
				else
					Deliver(c, real, msg, new IntPtr(wParam), new IntPtr(lParam));
			});
			return 1;
		}

		public static int SendMessage(IntPtr hwnd, int msg, int wParam, int lParam)
		{
			// The input mode of a device edit (spell, ambiguous, numbers, text) is kept per window.
			if (msg == EM_SETINPUTMODE || msg == EM_GETINPUTMODE)
			{
				if (IsWindow(hwnd) == 0)
					return 0;
				lock (_sync)
				{
					if (msg == EM_SETINPUTMODE)
					{
						_inputModes[hwnd] = lParam;
						return 1;
					}
					int mode;
					return _inputModes.TryGetValue(hwnd, out mode) ? mode : 0;
				}
			}
			Control c = FromHandle(hwnd);
			if (c == null || !c.IsHandleCreated)
				return 0;
			IntPtr result = IntPtr.Zero;
			Form f = c as Form;
			OnUi(c, delegate
			{
				if (msg == WM_CLOSE && f != null)
					f.Close();
				else
					result = Deliver(c, c.Handle, msg, new IntPtr(wParam), new IntPtr(lParam));
			});
			return result.ToInt32();
		}

		// The text as UTF-8 into buf (capacity bytes, terminated); returns the bytes written.
		public static int GetWindowText(IntPtr hwnd, IntPtr buf, int capacity)
		{
			Control c = FromHandle(hwnd);
			if (c == null || buf == IntPtr.Zero || capacity <= 0)
				return 0;
			string text = "";
			OnUi(c, delegate { text = c.Text ?? ""; });
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			int n = Math.Min(bytes.Length, capacity - 1);
			Marshal.Copy(bytes, 0, buf, n);
			Marshal.WriteByte(buf, n, 0);
			return n;
		}

		// The length of the text in UTF-8 bytes (what GetWindowText needs, less the terminator).
		public static int GetWindowTextLength(IntPtr hwnd)
		{
			Control c = FromHandle(hwnd);
			if (c == null)
				return 0;
			string text = "";
			OnUi(c, delegate { text = c.Text ?? ""; });
			return Encoding.UTF8.GetByteCount(text);
		}

		// text: UTF-8.
		public static int SetWindowText(IntPtr hwnd, IntPtr text)
		{
			string s = Marshal.PtrToStringAnsi(text) ?? "";
			Pending p = PendingOf(hwnd);
			if (p != null && p.Form == null)
			{
				p.Title = s;
				return 1;
			}
			Control c = FromHandle(hwnd);
			if (c == null)
				return 0;
			OnUi(c, delegate { c.Text = s; });
			return 1;
		}

		// The device's EDIT class is a TextBox here; any other class (e.g. the shell's SIPPREF, a
		// window with no look of its own) a plain control. className, windowName: UTF-8.
		public static IntPtr CreateWindow(int exStyle, IntPtr className, IntPtr windowName, int style, int x, int y, int width, int height, IntPtr parent)
		{
			string cls = Marshal.PtrToStringAnsi(className) ?? "";
			Control c;
			if (String.Equals(cls, "EDIT", StringComparison.OrdinalIgnoreCase))
			{
				TextBox tb = new TextBox();
				tb.Multiline = (style & ES_MULTILINE) != 0;
				tb.AcceptsReturn = (style & ES_WANTRETURN) != 0;
				tb.WordWrap = (style & ES_AUTOHSCROLL) == 0;
				bool h = (style & WS_HSCROLL) != 0, v = (style & WS_VSCROLL) != 0;
				tb.ScrollBars = h && v ? ScrollBars.Both : h ? ScrollBars.Horizontal : v ? ScrollBars.Vertical : ScrollBars.None;
				// The shell's menu bar takes the soft keys from the edit: F1 and F2 press the first
				// and second item of its form's menu.
				tb.KeyDown += delegate(object s, KeyEventArgs e)
				{
					Form f = tb.FindForm();
					int i = e.KeyCode == Keys.F1 ? 0 : e.KeyCode == Keys.F2 ? 1 : -1;
					if (i >= 0 && f != null && f.Menu != null && i < f.Menu.MenuItems.Count && f.Menu.MenuItems[i].Enabled)
					{
						e.Handled = true;
						f.Menu.MenuItems[i].PerformClick();
					}
				};
				c = tb;
			}
			else
				c = new Control();
			c.Text = Marshal.PtrToStringAnsi(windowName) ?? "";
			c.Bounds = new Rectangle(x, y, width, height);
			c.Visible = (style & WS_VISIBLE) != 0;
			IntPtr handle = c.Handle;
			if ((style & WS_CHILD) != 0 && parent != IntPtr.Zero)
			{
				Pending p = PendingOf(parent);
				if (p != null && p.Form == null)
				{
					lock (_sync)
						p.Children.Add(c);
				}
				else
				{
					Control owner = FromHandle(parent);
					if (owner == null)
					{
						c.Dispose();
						return IntPtr.Zero;
					}
					OnUi(owner, delegate
					{
						owner.Controls.Add(c);
						c.BringToFront();
					});
				}
			}
			return handle;
		}

		// Registers the paint message of the device's SubclassDisplay hook for hwnd.
		public static void SubclassDisplay(IntPtr hwnd, IntPtr notify, int paintMsg)
		{
			lock (_sync)
			{
				Hook h = new Hook();
				h.Notify = notify;
				h.PaintMsg = paintMsg;
				_hooks[hwnd] = h;
			}
			Pending p = PendingOf(hwnd);
			Control c = FromHandle(hwnd);
			if (c != null && (p == null || p.Form != null))
				Later(c, delegate { InstallHook(hwnd, c); });
		}
	}
}
