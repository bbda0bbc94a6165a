/*
 * Connection that opens raw or data input streams for reading.
 */
using javaNet.io;
namespace javax.microedition.io
{
    public interface InputConnection: Connection
    {
		InputStream openInputStream();
		DataInputStream openDataInputStream();
	}
}
