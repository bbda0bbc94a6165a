using System;

namespace com.yahoo.go.util
{
	/// <summary>
	/// The application log. Every line is kept in a short in-memory history (shown by
	/// ErrorManager.showLogs); with PhoneConstants.DoFileLogging set it is also written to 004's
	/// file log (MyLog). The category is the caller's log area, e.g. 1024 for the record stores.
	/// </summary>
	public class DebugHelper
	{
		public const int NO_ERROR = 0;
		public const int LOG_INFO = 1;

		/// <summary>Number of lines kept for showLogs; the oldest is dropped first.</summary>
		private const int MAX_KEPT_LINES = 100;

		private static javaNet.util.Vector s_lines = new javaNet.util.Vector(MAX_KEPT_LINES);

		public static void log(int category, String message)
		{
			String line = "[" + category + "] " + message;
			lock (s_lines)
			{
				if (s_lines.size() >= MAX_KEPT_LINES)
					s_lines.removeElementAt(0);
				s_lines.addElement(line);
			}
			if (PhoneConstants.DoFileLogging)
				MyLog.log(Util.getNowInLogFormat() + " " + line);
		}

		/// <summary>
		/// Fills the values into the message with Util.buildString (%1 .. %9 by position, %s in
		/// turn; %d is taken as %s).
		/// </summary>
		public static void log(int category, String message, Object[] values)
		{
			log(category, Util.buildString(message.Replace("%d", "%s"), values));
		}

		public static void logError(int category, Exception e)
		{
			log(category, "ERROR " + e.ToString());
		}

		public static void logError(int category, String message, Exception e)
		{
			log(category, "ERROR " + message + ": " + e.ToString());
		}

		/// <summary>Logs the message as a failed assertion when the condition does not hold.</summary>
		public static void assertTrue(int category, bool condition, String message)
		{
			if (!condition)
				log(category, "ASSERTION FAILED: " + message);
		}

		/// <summary>The kept log lines, oldest first.</summary>
		public static String[] getLogLines()
		{
			lock (s_lines)
			{
				String[] lines = new String[s_lines.size()];
				s_lines.copyInto(lines);
				return lines;
			}
		}
	}
}
