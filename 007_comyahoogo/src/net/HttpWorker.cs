using System;

namespace com.yahoo.go.net
{
	using javaNet.io;
	using javaNet.util;
	using javax.microedition.io;
	using InputStream = javaNet.io.InputStream;
	using OutputStream = javaNet.io.OutputStream;
	using Integer = javaNet.lang.Integer;
	using Long = javaNet.lang.Long;

	/// <summary>
	/// Pool of HTTP connection workers. A YHttp request takes a worker (aquireWorker), which opens
	/// the connection and sends the request (openAndInitHttp), reads status, headers and body
	/// (startRequest, doRead) and goes back to the pool with releaseWorker. At most POOL_SIZE
	/// requests are open at a time; the others wait (behind the busy dialog) until a worker is free,
	/// the request is canceled or ACQUIRE_TIMEOUT has passed.
	/// </summary>
	public class HttpWorker
	{
		private const int POOL_SIZE = 2;
		private const int ACQUIRE_TIMEOUT = 30000;
		private const int COPY_BUFFER_SIZE = 2048;

		/// <summary>Debug switch: while set, every worker counts as busy.</summary>
		public static bool s_simulatePoolBusy = false;

		private static readonly object s_lock = new object();
		private static HttpWorker[] s_pool;
		private static int s_threads;

		private string m_name;
		private bool m_busy;
		private volatile bool m_canceled;
		private HttpConnection m_connection;
		private long m_responseLength = -1;

		private HttpWorker(string name)
		{
			m_name = name;
		}

		/// <summary>Called by each thread that sends requests before its first one.</summary>
		public static void init()
		{
			lock (s_lock)
			{
				if (s_pool == null)
				{
					s_pool = new HttpWorker[POOL_SIZE];
					for (int i = 0; i < POOL_SIZE; i++)
					{
						s_pool[i] = new HttpWorker("HttpWorker-" + i);
					}
				}
				s_threads++;
			}
		}

		/// <summary>Called by a thread that sends no more requests.</summary>
		public static void deinit()
		{
			lock (s_lock)
			{
				if (s_threads > 0)
				{
					s_threads--;
				}
			}
		}

		/// <summary>
		/// Takes a free worker for the request of owner; null when owner was canceled or no worker
		/// got free in time. With dontWait, null is returned at once when all workers are busy.
		/// </summary>
		public static HttpWorker aquireWorker(YHttp owner, bool dontWait, object waitInfo)
		{
			long start = javaNet.lang.System.currentTimeMillis();
			bool busyShown = false;
			try
			{
				while (true)
				{
					lock (s_lock)
					{
						if (s_pool == null)
						{
							init();
						}
						if (!s_simulatePoolBusy)
						{
							for (int i = 0; i < s_pool.Length; i++)
							{
								if (!s_pool[i].m_busy)
								{
									s_pool[i].m_busy = true;
									s_pool[i].m_canceled = false;
									s_pool[i].m_responseLength = -1;
									return s_pool[i];
								}
							}
						}
						long waited = javaNet.lang.System.currentTimeMillis() - start;
						if (dontWait || (owner != null && owner.isCanceled()) || waited >= ACQUIRE_TIMEOUT)
						{
							return null;
						}
						if (busyShown || owner == null || com.yahoo.go.app.RallaLin.s_rallalin == null)
						{
							System.Threading.Monitor.Wait(s_lock, (int) System.Math.Min(500, ACQUIRE_TIMEOUT - waited));
							continue;
						}
					}
					// the busy dialog, outside the lock; its cancel ends the wait
					busyShown = true;
					com.yahoo.go.app.RallaLin.s_rallalin.showBusyDialog(owner);
				}
			}
			finally
			{
				if (busyShown)
				{
					com.yahoo.go.app.RallaLin.s_rallalin.removeBusyDialog();
				}
			}
		}

		/// <summary>Wakes the requests waiting for a worker, so a canceled one can give up.</summary>
		public static void notifyPool()
		{
			lock (s_lock)
			{
				System.Threading.Monitor.PulseAll(s_lock);
			}
		}

		/// <summary>Closes the response stream and the connection, and frees the worker.</summary>
		public static void releaseWorker(HttpWorker worker, InputStream stream)
		{
			if (stream != null)
			{
				try
				{
					stream.close();
				}
				catch (System.Exception)
				{
				}
			}
			if (worker == null)
			{
				return ;
			}
			worker.closeConnection();
			lock (s_lock)
			{
				worker.m_busy = false;
				System.Threading.Monitor.PulseAll(s_lock);
			}
		}

		public static string getDebugInfo()
		{
			lock (s_lock)
			{
				if (s_pool == null)
				{
					return "no pool";
				}
				int busy = 0;
				for (int i = 0; i < s_pool.Length; i++)
				{
					if (s_pool[i].m_busy)
					{
						busy++;
					}
				}
				return busy + "/" + s_pool.Length + " busy, " + s_threads + " threads" + (s_simulatePoolBusy ? ", simulated busy" : "");
			}
		}

		public virtual string getName()
		{
			return m_name;
		}

		/// <summary>Aborts the running request; its reads and writes end with TRANSFER_CANCELED.</summary>
		public virtual void cancel()
		{
			m_canceled = true;
			closeConnection();
		}

		/// <summary>
		/// Opens the connection and sends the request: GET, or POST of the post data (all of it, or
		/// numBytesToSend bytes when that is not negative).
		/// </summary>
		public virtual void openAndInitHttp(string url, InputStream postData, long numBytesToSend, Hashtable requestHeaders)
		{
			checkCanceled();
			m_connection = (HttpConnection) Connector.open(url);
			m_connection.setRequestMethod(postData != null ? HttpConnection.POST : HttpConnection.GET);
			Enumeration keys = requestHeaders.keys();
			while (keys.hasMoreElements())
			{
				string key = (string) keys.nextElement();
				m_connection.setRequestProperty(key, (string) requestHeaders.get(key));
			}
			if (postData != null)
			{
				OutputStream os = m_connection.openOutputStream();
				try
				{
					byte[] buffer = new byte[COPY_BUFFER_SIZE];
					long left = numBytesToSend >= 0 ? numBytesToSend : long.MaxValue;
					while (left > 0)
					{
						checkCanceled();
						int n = postData.read(buffer, 0, (int) System.Math.Min(buffer.Length, left));
						if (n < 0)
						{
							break;
						}
						os.write(buffer, 0, n);
						YHttp.addOutByteCounter(n);
						left -= n;
					}
					os.flush();
				}
				finally
				{
					os.close();
				}
			}
		}

		/// <summary>
		/// Waits for the response. Fills responseHeaders (names in lower case) and gives
		/// { status code, status message, content length, body stream }.
		/// </summary>
		public virtual object[] startRequest(Hashtable responseHeaders)
		{
			checkCanceled();
			int code;
			try
			{
				code = m_connection.getResponseCode();
			}
			catch (System.Exception e)
			{
				checkCanceled();
				throw e is System.IO.IOException ? (System.IO.IOException) e : new System.IO.IOException(e.Message);
			}
			string message = m_connection.getResponseMessage();
			for (int i = 0; ; i++)
			{
				string key = m_connection.getHeaderFieldKey(i);
				if (key == null)
				{
					break;
				}
				string value_Renamed = m_connection.getHeaderField(i);
				if (value_Renamed != null)
				{
					responseHeaders.put(key.ToLower(), value_Renamed);
				}
			}
			m_responseLength = m_connection.getLength();
			InputStream body = m_connection.openInputStream();
			return new object[]{new Integer(code), message, new Long(m_responseLength), body};
		}

		/// <summary>
		/// Reads up to length bytes of the response; with readFully until length bytes or the end.
		/// Gives the number of bytes read, or -1 at the end.
		/// </summary>
		public virtual int doRead(InputStream stream, byte[] buffer, int offset, int length, bool readFully)
		{
			int total = 0;
			while (total < length)
			{
				checkCanceled();
				int n;
				try
				{
					n = stream.read(buffer, offset + total, length - total);
				}
				catch (System.IO.IOException)
				{
					checkCanceled();
					throw;
				}
				if (n < 0)
				{
					return total > 0 ? total : -1;
				}
				total += n;
				if (!readFully && n > 0)
				{
					break;
				}
			}
			return total;
		}

		internal virtual long getResponseLength()
		{
			return m_responseLength;
		}

		private void checkCanceled()
		{
			if (m_canceled)
			{
				throw new YHttpException(YHttpException.TRANSFER_CANCELED, YHttp.CANCEL_MSG);
			}
		}

		private void closeConnection()
		{
			HttpConnection connection = m_connection;
			m_connection = null;
			if (connection != null)
			{
				try
				{
					connection.close();
				}
				catch (System.Exception)
				{
				}
			}
		}
	}
}
