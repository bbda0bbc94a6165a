using System;
using javax.microedition.lcdui;

namespace com.yahoo.go.util
{
	/// <summary>
	/// Collects the errors the application meets (connection, configuration, start-up) with a
	/// code saying where they happened, and shows them, the log and the storage statistics on a
	/// screen of their own (the key cheats in SkinManager). The screen's Back returns to the
	/// screen that was shown before.
	/// </summary>
	public class ErrorManager : CommandListener
	{
		/// <summary>The server's session reply was missing or could not be read.</summary>
		public const int ERROR_GET_SESSION_RESPONSE = 103;

		/// <summary>Number of errors kept; the oldest is dropped first.</summary>
		private const int MAX_ERRORS = 50;

		private static ErrorManager s_instance = null;

		private javaNet.util.Vector m_errors = new javaNet.util.Vector(MAX_ERRORS);
		private Command m_backCommand = new Command("Back", Command.OK, 1);
		private Displayable m_previous = null;

		public static ErrorManager getInstance()
		{
			lock (typeof(ErrorManager))
			{
				if (s_instance == null)
				{
					s_instance = new ErrorManager();
				}
				return s_instance;
			}
		}

		public virtual void addError(int code, String text)
		{
			String line = DateTime.Now.ToString("HH:mm:ss") + " " + code + ": " + text;
			lock (m_errors)
			{
				if (m_errors.size() >= MAX_ERRORS)
					m_errors.removeElementAt(0);
				m_errors.addElement(line);
			}
			DebugHelper.log(code, "[ErrorManager] " + text);
		}

		public virtual void showHttpErrors()
		{
			String[] lines;
			lock (m_errors)
			{
				lines = new String[m_errors.size()];
				m_errors.copyInto(lines);
			}
			show("Errors", lines);
		}

		public virtual void showLogs()
		{
			show("Log", DebugHelper.getLogLines());
		}

		public virtual void showRMSStatistic()
		{
			String stats = RmsManager.getDebugStats() + "hit ratio: " + RmsManager.getCacheHitRatio() + "\nrms store,get,delete: " + DataTracking.getRmsStats();
			DataTracking.fullResetRmsStats();
			show("Storage", stats.Split('\n'));
		}

		private void show(String title, String[] lines)
		{
			// 004's StringItem takes only the BUTTON appearance (its Form shows it as a label).
			Item[] items = new Item[lines.Length > 0 ? lines.Length : 1];
			if (lines.Length == 0)
				items[0] = new StringItem(null, "(none)", Item.BUTTON);
			for (int i = 0; i < lines.Length; i++)
				items[i] = new StringItem(null, lines[i], Item.BUTTON);
			Form form = new Form(title, items);
			form.addCommand(m_backCommand);
			form.setCommandListener(this);
			Display display = Display.getDisplay(null);
			if (!(display.getCurrent() is Form))
				m_previous = display.getCurrent();
			display.setCurrent(form);
		}

		public virtual void commandAction(Command c, Displayable d)
		{
			if (c == m_backCommand && m_previous != null)
				Display.getDisplay(null).setCurrent(m_previous);
		}
	}
}
