using System;

namespace com.yahoo.go.app
{
	/// <summary>
	/// An error the server reported for a request (error tag or service status). The status is
	/// one of the AbstractManager.STATUS_* values; the usage error id is the server's error code.
	/// </summary>
	public class CommunicationException : System.Exception
	{
		// AbstractManager.STATUS_PERMANENT, STATUS_TEMPORARY, STATUS_REFRESH, STATUS_USAGE
		public const int SERVER_FAILURE = 0;
		public const int SERVER_BUSY = 1;
		public const int SERVER_TIMEOUT = 2;
		public const int USAGE_ERROR = 3;

		private string m_text;
		private int m_status;
		private int m_usageErrorID;
		private int m_retryTime;

		public CommunicationException(string text, int status) : this(text, status, -1, 0)
		{
		}

		public CommunicationException(string text, int status, int usageErrorID) : this(text, status, usageErrorID, 0)
		{
		}

		public CommunicationException(string text, int status, int usageErrorID, int retryTime) : base(text)
		{
			m_text = text;
			m_status = status;
			m_usageErrorID = usageErrorID;
			m_retryTime = retryTime;
		}

		public virtual int getStatus()
		{
			return m_status;
		}

		public virtual int getUsageErrorID()
		{
			return m_usageErrorID;
		}

		public virtual string getText()
		{
			return m_text;
		}

		/// <summary>Seconds after which the server allows a retry (temporary errors).</summary>
		public virtual int getRetryTime()
		{
			return m_retryTime;
		}
	}
}
