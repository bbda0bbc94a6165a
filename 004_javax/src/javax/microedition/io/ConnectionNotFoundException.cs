/*
 * Exception type with only a parameterless constructor and no message.
 */
namespace javax.microedition.io
{
	public class ConnectionNotFoundException : System.Exception
	{
		public ConnectionNotFoundException() : base()
		{
		}
	}
}
