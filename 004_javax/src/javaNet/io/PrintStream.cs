/*
 * Writes text lines to a wrapped output stream through a StreamWriter that flushes after each
 * write.
 */
using System.IO;

namespace javaNet.io
{
	public class PrintStream
	{
		protected StreamWriter _sw;

		public PrintStream(OutputStream obj)
		{
			// obj must be an OutputStreamWrapper; the explicit operator then yields its .NET
			// stream.
			_sw = new StreamWriter((Stream)(OutputStreamWrapper)obj);
			_sw.AutoFlush = true;
		}
		public void println(string str)
		{
			WriteLine(str);
		}
		public void WriteLine(string str)
		{
            // Write errors are swallowed here.
            try
            {
                _sw.WriteLine(str);
            }
            catch
            {
            }
		}

		public void flush()
		{
			_sw.Flush();
		}

        public void Flush()
        {
            _sw.Flush();
        }

		public void close()
		{
            try
            {
                _sw.Close();
            }
            catch
            {
            }
		}

	}
}
