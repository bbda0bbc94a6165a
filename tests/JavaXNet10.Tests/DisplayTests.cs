using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using javax.microedition.lcdui;
using javax.microedition.midlet;
using Graphics = javax.microedition.lcdui.Graphics;
using Form = javax.microedition.lcdui.Form;
using TextBox = javax.microedition.lcdui.TextBox;

namespace JavaXNet10.Tests
{
	// The Display as MIDlet.Start runs it (its form on a UI thread of its own, with the MIDlet's
	// thread started from OnLoad), without MIDlet.Start's end, which ends the process. (Text drawing
	// is not safe on two threads at once here: the screen tests share one collection.)
	[Collection("Screen")]
	public class DisplayTests
	{
		class TestMIDlet : MIDlet
		{
			public override void startApp() { }
			public override void pauseApp() { }
			public override void destroyApp(bool unconditional) { }
		}

		class KeyCanvas : Canvas
		{
			public string Keys = "";
			public int Paints;
			public ManualResetEvent Painted = new ManualResetEvent(false);

			public override void paint(Graphics g)
			{
				Paints++;
				Painted.Set();
			}

			public override void keyPressed(int keyCode) { Keys += "p" + keyCode + " "; }
			public override void keyReleased(int keyCode) { Keys += "r" + keyCode + " "; }
		}

		static Display _display;
		static readonly object Sync = new object();

		static Display Shown()
		{
			lock (Sync)
			{
				if (_display != null)
					return _display;
				ManualResetEvent shown = new ManualResetEvent(false);
				Thread ui = new Thread(() =>
				{
					MIDlet m = new TestMIDlet();
					MIDlet._midlet = m;
					m._midletThread = new Thread(m.startApp);
					Display d = Display.getDisplay(null);
					d.Shown += delegate { shown.Set(); };
					_display = d;
					d.Visible = true;
					Application.Run(d);
				});
				ui.IsBackground = true;
				ui.Start();
				Assert.True(shown.WaitOne(10000), "the display did not show");
				return _display;
			}
		}

		[Fact]
		public void CanvasIsPaintedAndKeysReachIt()
		{
			Display d = Shown();
			KeyCanvas canvas = new KeyCanvas();
			d.setCurrent(canvas);
			// setCurrent invalidates the window; its paint reaches the canvas.
			Assert.True(canvas.Painted.WaitOne(10000), "the canvas was not painted");
			Assert.Equal(d.ClientSize.Width, canvas.getWidth());

			d.Invoke((MethodInvoker)delegate
			{
				d.FireKeyDown(new KeyEventArgs(System.Windows.Forms.Keys.Up));
				d.FireKeyDown(new KeyEventArgs(System.Windows.Forms.Keys.F1));
				d.FireKeyDown(new KeyEventArgs(System.Windows.Forms.Keys.A));
			});
			Assert.Equal("p21 r21 p-6 r-6 ", canvas.Keys);
		}

		[Fact]
		public void TheTextBoxHandsTheArrowsTheActionAndSoftKeysToTheCanvas()
		{
			Display d = Shown();
			KeyCanvas canvas = new KeyCanvas();
			d.setCurrent(canvas);
			Assert.True(canvas.Painted.WaitOne(10000), "the canvas was not painted");
			// the keys as the shown box gets them from the keyboard
			System.Reflection.MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			d.Invoke((MethodInvoker)delegate
			{
				d.ShowTextBox(true);
				foreach (System.Windows.Forms.Keys key in new[] { System.Windows.Forms.Keys.A, System.Windows.Forms.Keys.Left, System.Windows.Forms.Keys.Down, System.Windows.Forms.Keys.F2 })
					keyDown.Invoke(d.TextBox._tb, new object[] { new KeyEventArgs(key) });
			});
			// Down and the right soft key reach the canvas, posted as on the device; the rest stay in the box
			Assert.Equal("p1 r1 p-7 r-7 ", Poll(() => OnUi(d, () => canvas.Keys), k => k.Contains("r-7")));
			d.Invoke((MethodInvoker)delegate { d.ShowTextBox(false); });
		}

		class BackListener : CommandListener
		{
			public Displayable Back;

			public void commandAction(Command c, Displayable d)
			{
				Display.getDisplay(null).setCurrent(Back);
			}
		}

		static T OnUi<T>(Control c, Func<T> f)
		{
			return (T)c.Invoke(f);
		}

		static T Poll<T>(Func<T> get, Func<T, bool> done)
		{
			T value = get();
			for (int i = 0; i < 100 && !done(value); i++)
			{
				Thread.Sleep(100);
				value = get();
			}
			return value;
		}

		[Fact]
		public void KeysReturnToTheCanvasWhenAFormCloses()
		{
			Display d = Shown();
			KeyCanvas canvas = new KeyCanvas();
			d.setCurrent(canvas);
			Form form = new Form("Form", new Item[] { new StringItem(null, "text", Item.BUTTON) });
			form.addCommand(new Command("Done", Command.OK, 1));
			BackListener listener = new BackListener();
			listener.Back = canvas;
			form.setCommandListener(listener);
			// As a key or command handler does: the form's dialog runs on the display's thread.
			d.BeginInvoke((MethodInvoker)delegate { d.setCurrent(form); });

			System.Windows.Forms.Form shown = Poll(() => OnUi(d, delegate
			{
				foreach (System.Windows.Forms.Form f in Application.OpenForms)
					if (f != d && f.Visible)
						return f;
				return null;
			}), f => f != null);
			Assert.NotNull(shown);
			try
			{
				// The device's window rules: no frame, the screen's work area.
				Assert.Equal(FormBorderStyle.None, shown.FormBorderStyle);
				Assert.Equal(Screen.PrimaryScreen.WorkingArea, shown.Bounds);
				Assert.True(Poll(() => OnUi(d, () => shown.ContainsFocus), v => v), "the form did not take the keys");

				// Its Done command goes back to the canvas; the display is activated again.
				OnUi(d, delegate { shown.Menu.MenuItems[0].PerformClick(); return 0; });
				Assert.True(Poll(() => OnUi(d, () => !shown.Visible), v => v), "the form did not close");
				Assert.Same(canvas, d.getCurrent());
				Assert.True(Poll(() => OnUi(d, () => d.Focused), v => v), "the display did not take the keys back");
			}
			finally
			{
				// A dialog left open would hold the display's lock for the other tests.
				OnUi(d, delegate { shown.Close(); return 0; });
			}
		}

		[Fact]
		public void AFormIsShownWhileItsDialogIsOpenAndNotAfterItCloses()
		{
			Display d = Shown();
			KeyCanvas canvas = new KeyCanvas();
			d.setCurrent(canvas);
			Form form = new Form("Shown", new Item[0]);
			form.addCommand(new Command("Done", Command.OK, 1));
			BackListener listener = new BackListener();
			listener.Back = canvas;
			form.setCommandListener(listener);
			d.BeginInvoke((MethodInvoker)delegate { d.setCurrent(form); });
			System.Windows.Forms.Form shown = OpenForm(d, "");
			Assert.NotNull(shown);
			try
			{
				Assert.True(form.isShown());
				OnUi(d, delegate { shown.Menu.MenuItems[0].PerformClick(); return 0; });
				Assert.True(Poll(() => OnUi(d, () => !shown.Visible), v => v), "the form did not close");
				Assert.False(Poll(() => form.isShown(), v => !v));
			}
			finally
			{
				OnUi(d, delegate { shown.Close(); return 0; });
			}
		}

		// As 007's address box does with an invalid address: an alert, then the text box again.
		class AlertListener : CommandListener
		{
			public bool Stop;

			public void commandAction(Command c, Displayable d)
			{
				if (!Stop)
					Display.getDisplay(null).setCurrent(new Alert("Error", "Address invalid", null, AlertType.INFO), d);
			}
		}

		static System.Windows.Forms.Form OpenForm(Display d, string title, System.Windows.Forms.Form other = null)
		{
			return Poll(() => OnUi(d, delegate
			{
				foreach (System.Windows.Forms.Form f in Application.OpenForms)
					if (f != d && f != other && f.Visible && f.Text == title)
						return f;
				return null;
			}), f => f != null);
		}

		[Fact]
		public void AnAlertShowsItsMessageBoxThenTheNextScreen()
		{
			Display d = Shown();
			TextBox box = new TextBox("Address", "sam@", 100, TextField.ANY);
			box.addCommand(new Command("OK", Command.OK, 1));
			AlertListener listener = new AlertListener();
			box.setCommandListener(listener);
			d.BeginInvoke((MethodInvoker)delegate { d.setCurrent(box); });
			System.Windows.Forms.Form first = OpenForm(d, "Address");
			Assert.NotNull(first);
			System.Windows.Forms.Form alert = null, again = null;
			try
			{
				// (clicked as posted: the alert and the box again are dialogs that wait)
				d.BeginInvoke((MethodInvoker)delegate { first.Menu.MenuItems[0].PerformClick(); });
				alert = OpenForm(d, "Error");
				Assert.NotNull(alert);
				// (Mono's message box draws its text, held in its field msgbox_text)
				Assert.Equal("Address invalid", alert.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(alert));
				// its OK closes it; the text box is back with what was typed
				d.BeginInvoke((MethodInvoker)delegate { ((Button)alert.AcceptButton).PerformClick(); });
				again = OpenForm(d, "Address", first);
				Assert.NotNull(again);
				Assert.Same(box, d.getCurrent());
				Assert.Equal("sam@", OnUi(d, () => box.getString()));
			}
			finally
			{
				// (a text box closed without its command fires its OK)
				listener.Stop = true;
				OnUi(d, delegate
				{
					foreach (System.Windows.Forms.Form f in new[] { again, alert, first })
						if (f != null)
							f.Close();
					return 0;
				});
			}
		}

		[Fact]
		public void ATextBoxGivesTheTextLastSetBeforeAndAfterItIsShown()
		{
			Display d = Shown();
			KeyCanvas canvas = new KeyCanvas();
			d.setCurrent(canvas);
			TextBox box = new TextBox("Note", "tea", 100, TextField.ANY);
			box.setString("milk");
			Assert.Equal("milk", box.getString());
			box.addCommand(new Command("OK", Command.OK, 1));
			BackListener listener = new BackListener();
			listener.Back = canvas;
			box.setCommandListener(listener);
			d.BeginInvoke((MethodInvoker)delegate { d.setCurrent(box); });
			System.Windows.Forms.Form shown = OpenForm(d, "Note");
			Assert.NotNull(shown);
			try
			{
				OnUi(d, delegate { shown.Menu.MenuItems[0].PerformClick(); return 0; });
				Assert.True(Poll(() => OnUi(d, () => !shown.Visible), v => v), "the text box did not close");
				box.setString("bread");
				Assert.Equal("bread", OnUi(d, () => box.getString()));
			}
			finally
			{
				OnUi(d, delegate { shown.Close(); return 0; });
			}
		}

		class CountTask : javaNet.util.TimerTask
		{
			public int Runs;
			public Thread RanOn;
			public ManualResetEvent Ran = new ManualResetEvent(false);
			public int Until = 1;

			public override void run()
			{
				RanOn = Thread.CurrentThread;
				if (++Runs >= Until)
				{
					Ran.Set();
					cancel();
				}
			}
		}

		[Fact]
		public void TimerTasksRunOnTheDisplayThread()
		{
			Display d = Shown();
			javaNet.util.Timer timer = new javaNet.util.Timer();
			// Scheduled from another thread: queued and handed to the display's thread; a delay and
			// a period of up to 50 ms use the shortest timer interval.
			CountTask once = new CountTask();
			CountTask repeated = new CountTask();
			repeated.Until = 3;
			timer.schedule(once, 10);
			timer.schedule(repeated, 0, 20);

			Assert.True(once.Ran.WaitOne(10000), "the task did not run");
			Assert.True(repeated.Ran.WaitOne(10000), "the periodic task did not run 3 times");
			Assert.Same(Display.FormThread, once.RanOn);
			Thread.Sleep(200);
			Assert.Equal(1, once.Runs);
			Assert.Equal(3, repeated.Runs);
		}
	}
}
