/*
 * Connection that opens raw or data output streams for writing.
 */
using javaNet.io;
namespace javax.microedition.io
{
    public interface OutputConnection: Connection
    {
		OutputStream openOutputStream();
		DataOutputStream openDataOutputStream();
	}
}
