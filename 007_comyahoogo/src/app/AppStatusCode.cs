namespace com.yahoo.go.app
{
	using com.yahoo.go.app.protocol;

	/// <summary>
	/// The results SearchManager2.ServiceRequests.cs returns its tickets with, on the AbstractManager.TICKET_RC_*
	/// codes. A stored result set or preference is a success; a category that came back without
	/// the results the panel asked for is data no longer available.
	/// </summary>
	public class AppStatusCode
	{
		public const int NO_ERROR = AbstractManager.TICKET_RC_SUCCESS;
		public const int SAVED_AS_FAVORITES = AbstractManager.TICKET_RC_SUCCESS;
		public const int OBJECT_CANCELED = AbstractManager.TICKET_RC_CANCELED;
		public const int NETWORK_COMMUNICATION_ERROR = AbstractManager.TICKET_RC_NETWORK_PROBLEM;
		public const int NO_ERROR_DISPLAY = AbstractManager.TICKET_RC_DATA_NO_LONGER_AVAILABLE;
	}
}
