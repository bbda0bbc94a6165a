using System;

namespace com.yahoo.go.net
{
	/// <summary>
	/// Remote mode 1 (a debug key sequence): each key press is reported on the standard output,
	/// for a remote observer of the device.
	/// </summary>
	public class RemoteNotification
	{
		public static void notifyKeyPressed(int keyCode)
		{
			System.Console.Out.WriteLine("[REMOTE] key " + keyCode);
			System.Console.Out.Flush();
		}
	}
}
