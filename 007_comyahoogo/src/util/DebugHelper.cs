using System;
using System.Text;

namespace com.yahoo.go.util
{
	/// <summary>
	/// The application log. Every line is kept in a short in-memory history (shown by
	/// ErrorManager.showLogs); with PhoneConstants.DoFileLogging set it is also written to the
	/// error output. The category is the caller's log area, e.g. 1024 for the record stores.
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
				Console.Error.WriteLine(line);
		}

		/// <summary>
		/// Fills the values into the message: %1 .. %9 name a value by position, and each %s or %d
		/// takes the next value in turn. For example "DELETE OBJECT: %1 %2" with {"a", 4} gives
		/// "DELETE OBJECT: a 4".
		/// </summary>
		public static void log(int category, String message, Object[] values)
		{
			StringBuilder sb = new StringBuilder();
			int next = 0;
			for (int i = 0; i < message.Length; i++)
			{
				char c = message[i];
				if (c == '%' && i + 1 < message.Length && values != null)
				{
					char p = message[i + 1];
					int index = -1;
					if (p >= '1' && p <= '9')
						index = p - '1';
					else if (p == 's' || p == 'd')
						index = next++;
					if (index >= 0)
					{
						sb.Append(index < values.Length ? Convert.ToString(values[index]) : "");
						i++;
						continue;
					}
				}
				sb.Append(c);
			}
			log(category, sb.ToString());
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
