/*
 * Stream connection that also reports its content type, encoding and length.
 */
using javaNet.io;
namespace javax.microedition.io
{
    public interface ContentConnection: StreamConnection, InputConnection, OutputConnection, Connection
    {
		string getType();
		string getEncoding();
		long getLength();
	}
}
