using System;

namespace com.yahoo.go.net
{
	/// <summary>
	/// An HTTP request that failed. The response code is the HTTP status, or one of the client's
	/// own codes below, which the callers map to ticket results (AbstractManager.process,
	/// WorkerThread.handleErrorEnvelope).
	/// </summary>
	public class YHttpException : System.IO.IOException
	{
		/// <summary>A token exists but no cookies could be fetched: the user must log in.</summary>
		public const int NO_TOKEN_EXCEPTION = 1001;
		public const int HTTP_ERROR = 1002;
		public const int TRANSFER_CANCELED = 1003;
		/// <summary>The login server refused the user (reply "1238": under 13).</summary>
		public const int UNDER13 = 1238;
		public const int PROVISION_ERROR = 1006;
		/// <summary>The server disabled the service (x-ystatus 403).</summary>
		public const int YSLOT_ERROR = 1007;
		/// <summary>The user left the busy dialog.</summary>
		public const int BUSY_CANCEL_EXCEPTION = 1009;
		/// <summary>No connection worker became free in time.</summary>
		public const int REQ_TIMEOUT_EXCEPTION = 1010;

		public int mRespCode;

		public YHttpException(int respCode, string message) : base(message)
		{
			mRespCode = respCode;
		}

		public YHttpException(string url, string message) : base(message + " (" + url + ")")
		{
			mRespCode = -1;
		}

		public YHttpException(string url, string responseMessage, int respCode, string errorMessage) : base("HTTP " + respCode + " " + responseMessage + (errorMessage == null ? "" : ": " + errorMessage) + " (" + url + ")")
		{
			mRespCode = respCode;
		}

		public virtual int getRespCode()
		{
			return mRespCode;
		}
	}
}
