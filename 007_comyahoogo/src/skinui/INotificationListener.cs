namespace com.yahoo.go.skinui
{
	/// <summary>
	/// Listener for changes to a notification queue. Each notification arrives as an untyped object
	/// array.
	/// </summary>
	public interface INotificationListener
	{
		/// <summary>
		/// Callback to the listener, when a new notification has been added to the queue
		/// </summary>
		/// <param name="notificationData"></param>
		void notificationAdded(object[] notificationData);

		/// <summary>
		/// Callback to the listener, when a new notification has been removed to the queue
		/// </summary>
		/// <param name="notificationData"></param>
		void notificationRemoved(object[] notificationData);
	}	
}
