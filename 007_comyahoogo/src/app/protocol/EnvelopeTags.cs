namespace com.yahoo.go.app.protocol
{
	using System;

	/// <summary>
	/// Tags, attributes and status values of the multi-service envelope (WorkerThread). They lie
	/// on code page 0 of CodepageAll: envelope, meta and service are its tags of that name,
	/// metaEntry is its value tag and serviceGroup its sequence tag. The meta entry codes are the
	/// AV_ALL_* values (YHttp.META_TYPE_*). Status values are attribute value tokens; where
	/// CodepageAll has a value of that meaning it is used, the others take the indexes after its
	/// last one (20 and up).
	/// </summary>
	public class EnvelopeTags
	{
		// tags
		public const int envelope = CodepageAll.T_ALL_ENVELOPE;
		public const int meta = CodepageAll.T_ALL_META;
		public const int metaEntry = CodepageAll.T_ALL_VALUE;
		public const int service = CodepageAll.T_ALL_SERVICE;
		public const int serviceGroup = CodepageAll.T_ALL_SEQUENCE;

		// attributes
		public const int version = CodepageAll.AN_ALL_VERSION;
		public const int code = CodepageAll.AN_ALL_CODE;
		public const int index = CodepageAll.AN_ALL_ID;
		public const int api = CodepageAll.AN_ALL_API;
		public const int api_version = CodepageAll.AN_ALL_APIVER;
		public const int priority = CodepageAll.AN_ALL_PRIO;
		public const int status = CodepageAll.AN_ALL_ERROR;

		// status values of envelope and service
		public const int INVALID_MSG_FIXED = CodepageAll.AV_ALL_INVALID;
		public const int INTERNAL_SERVER_ERROR_FIXED = CodepageAll.AV_ALL_SEVERE;
		/// <summary>The cookies were not accepted: log in again and resend once.</summary>
		public const int AUTH_SUCCESS_FIXED = CodepageAll.AV_ALL_AUTH_FAILURE;
		public const int SERVICE_UNAVAIL_FIXED = CodepageAll.AV_ALL_SERVICE_DISABLED;
		public const int OK_FIXED = 20;
		public const int SERVICE_NOT_AVAIL_FIXED = 21;
		public const int SERVICE_OVERLOAD_FIXED = 22;
		public const int DB_FAILURE_FIXED = 23;
		public const int IDLE_TIMEOUT_FIXED = 24;
		public const int INVALID_XML_FIXED = 25;
	}
}
