using System;

namespace com.yahoo.go.net
{
	/// <summary>
	/// Response codes of YHttpException that the multi-service envelope gives
	/// (WorkerThread.handleErrorEnvelope).
	/// </summary>
	public class YHttpExceptionTypes
	{
		public const int HTTP_503 = 503;
		/// <summary>The session is gone; the worker blocks and asks for a login.</summary>
		public const int YAHOO_SESSION_FAILURE = YHttpException.NO_TOKEN_EXCEPTION;
		public const int HTTP_SSL_ERROR = 1008;

		public class YEnvelopeExceptionType
		{
			public const int SERVICE_UNDER_EMERGENCY = YHttpException.YSLOT_ERROR;
			public const int ANTIPHISHING_FAIL = 1012;
			public const int ANTIPHISHING_OFF = 1013;
			public const int MULTIPLE_LOG_IN = 1014;
		}
	}
}
