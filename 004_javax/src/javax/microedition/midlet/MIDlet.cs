using System;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
using System.Collections;
using System.Threading;
using JavaXNet10;
using javax.microedition.pim;
using javax.microedition.lcdui;

namespace javax.microedition.midlet
{
	public abstract class MIDlet
	{
		public static MIDlet _midlet;
		public Thread _midletThread;
		private volatile bool _bDestroyed;
		private static ArrayList _arResFolder = new ArrayList();
		private static ArrayList _resAssemblies = new ArrayList();
		IniFileReader _iniFileReader = null;
		private System.Threading.Thread _stopThread = null;
		// event handle
		private IntPtr _exitEvent = IntPtr.Zero; 

		[DllImport("Interop.dll", EntryPoint="ShellExecLink")] 
		public static extern void ShellExecLink(IntPtr hwnd,string cmdLine);

		public static MIDlet GetMidlet()
		{
			return _midlet;
		}

		public static ArrayList ResFolders
		{
			get
			{
				return _arResFolder;
			}
		}

		public static ArrayList ResAssemblies
		{
			get
			{
				return _resAssemblies;
			}
		}

		/// <summary>
		/// Runs on its own thread and blocks until the named event is signaled, either by
		/// notifyDestroyed or by any other process that opens the event by this name.
		/// </summary>
		private void StopThreadProc()
		{
			// Manual-reset and initially unsignaled; the wait below has no timeout.
			_exitEvent = Win32Interop.CreateEventW(IntPtr.Zero, 1, 0, "YahooGoNet_ExitEvent");
			Win32Interop.WaitForSingleObject(_exitEvent, uint.MaxValue);
			javaNet.util.Timer.StopTimersTracking();
			// After notifyDestroyed the form is already being ended, so the display window is only
			// told to close when the signal came from elsewhere.
			if (!_bDestroyed)
			{
				Display d = Display.getDisplay(null);
				if (d != null)
				{
					Message msg = Message.Create(d.MsgWindow.Hwnd, Display.DisplayMessageWindow.WM_USER_QUITAPP, (IntPtr)0, (IntPtr)0);
					MessageWindow.PostMessage(ref msg);
				}
			}
		}

		public static void Start(MIDlet midlet)
		{
			// We need to make this call for every form where we're using the PIMList, because otherwise
			// we receive events when closing the form. This is the mechanism Pocket Outlook component uses to 
			// handle the connection to Outlook; it's a reference counting thing. The reference count is incremented
			// when The PIM is open and that's why we need to open the PIM in all forms that use it.
			PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);

			Win32Interop.SHInitExtraControls();
			Profiler.Start("All");
			_midlet = midlet;
			Display d = Display.getDisplay(null);
			midlet._midletThread = new Thread(new ThreadStart(midlet.startApp));
			midlet._midletThread.Priority = ThreadPriority.BelowNormal;
			midlet._stopThread = new Thread(new ThreadStart(midlet.StopThreadProc));
			midlet._stopThread.Start();
			javaNet.util.Timer.StartTimersTracking();
			d.Visible = true;
			try
			{
				// Blocks until the display form closes; the finally block saves profiler stats and
				// restores the tray even if the loop throws.
				System.Windows.Forms.Application.Run(d);
			}
			finally
			{
				Profiler.Stop("All");
				Profiler.SaveStats("\\yagonetstat.csv");
				WMUtils.UnsubclassTray();
			}
			// The process is ended here instead of returning to the caller.
			Win32Interop.ExitProcess();
		}

		public void Exit()
		{
			// destroyApp runs before the exit event is set, so application cleanup finishes before
			// shutdown starts.
			destroyApp(true);
			notifyDestroyed();
		}

		public int checkPermission(string permission)
		{
			return 1;
		}

		public virtual void startApp()
		{
		}

		protected void notifyDestroyed()
		{
			// Set before signaling so the stop thread sees it and skips posting its close message.
			_bDestroyed = true;
			Win32Interop.SetEvent(_exitEvent); 
			Display d = Display.getDisplay(null);
			d.EndForm();
		}

		public string getAppProperty(string key)
		{
			// The ini reader is created on first use and then reused.
			if (_iniFileReader == null)
			{
				_iniFileReader = new IniFileReader();
			}
			return _iniFileReader.getAppProperty(key);
		}

		public bool platformRequest(string URL)
		{
			ShellExecLink(Display.getDisplay(null)._hwnd, URL);
			return false;
		}

		public abstract void pauseApp();
		public abstract void destroyApp(bool unconditional);
	}
}
