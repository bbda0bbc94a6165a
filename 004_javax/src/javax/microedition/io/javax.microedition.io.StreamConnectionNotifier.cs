/*
 * Connection that returns a new StreamConnection from each acceptAndOpen call.
 */
namespace javax.microedition.io
{
    public interface StreamConnectionNotifier: Connection
    {
		StreamConnection acceptAndOpen();
	}
}
