using System;

namespace com.yahoo.go.net
{
	using InputStream = javaNet.io.InputStream;

	/// <summary>
	/// The body of a successful YHttp response. Reads go through the worker (so a cancel ends
	/// them) and count into the data counter; close, or reading to the end, gives the worker back
	/// to the pool (a reader that keeps the stream, as WidgetEngine does, holds no worker).
	/// </summary>
	public class YInputStream : InputStream
	{
		private InputStream m_in;
		private YHttp m_http;
		private HttpWorker m_worker;
		private long m_length;

		public YInputStream(InputStream stream, YHttp http, HttpWorker worker)
		{
			m_in = stream;
			m_http = http;
			m_worker = worker;
			m_length = worker.getResponseLength();
		}

		/// <summary>Content length of the response, -1 when the server did not give it.</summary>
		public virtual long getResponseLenght()
		{
			return m_length;
		}

		public override int read()
		{
			byte[] b = new byte[1];
			int n = read(b, 0, 1);
			return n <= 0 ? -1 : (b[0] & 0xFF);
		}

		public override int read(byte[] b, int off, int len)
		{
			HttpWorker worker = m_worker;
			if (worker == null)
			{
				return -1;
			}
			if (len == 0)
			{
				return 0;
			}
			int n = worker.doRead(m_in, b, off, len, false);
			if (n > 0)
			{
				YHttp.addInByteCounter(n);
			}
			else if (n < 0)
			{
				close();
			}
			return n;
		}

		public override int available()
		{
			return m_worker == null ? 0 : m_in.available();
		}

		public override void close()
		{
			HttpWorker worker = m_worker;
			m_worker = null;
			if (worker != null)
			{
				HttpWorker.releaseWorker(worker, m_in);
			}
		}
	}
}
