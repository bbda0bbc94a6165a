namespace com.yahoo.go.pim
{
	public interface PimSyncListener
	{
		void onStatus(int status, object[] values);

		void onStatus(string status);

		void onSyncFinished(bool isInitial, int state, javaNet.util.Vector changed);
		

		/// <param name="sa">server added</param>
		/// <param name="su">server updated</param>
		/// <param name="sd">server deleted</param>
		/// <param name="da">device added</param>
		/// <param name="du">device updated</param>
		/// <param name="dd">device deleted</param>
		void onSyncCompleted(int sa, int su, int sd, int da, int du, int dd);

		void onIdMapped(string oldID, string newId);

		void onProgress(int percent);

		void onPermanentError(string id, int errorCode, bool addCommand);

		// asked by ContactSync, the sync PimPanel runs
		bool isCanceled();

		void onLog(string s);

		void pimThreadDone(bool wasCanceled);
	}

	/// <summary>
	/// Holds the status constants for PimSyncListener, since interfaces in this language version
	/// cannot declare constants.
	/// </summary>
	public struct PimSyncListener_Fields
	{
		public const int SYNC_OK = 0, SYNC_FAILED = 1, SYNC_CANCELED = 2;

		/// <summary>onStatus code of the scan of the device contacts; its value is the count so far.</summary>
		public const int CONTACTS_SCANNED = 248;
	}
}
