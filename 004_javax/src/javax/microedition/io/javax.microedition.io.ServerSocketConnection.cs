/*
 * Connection notifier that also reports its local address and port number.
 */
using System;
namespace javax.microedition.io
{
    public interface ServerSocketConnection: StreamConnectionNotifier, Connection
    {
		String getLocalAddress();
		int getLocalPort();
	}
}
