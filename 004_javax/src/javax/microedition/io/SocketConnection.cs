/*
 * Abstract contract for a stream socket connection: socket options keyed by byte constants, local
 * and remote endpoints, stream openers and close.
 */
using System;

using javaNet.io;

namespace javax.microedition.io
{
    public abstract class SocketConnection : StreamConnection
    {
        /// <summary>
        /// Option keys numbered 0 to 4, passed to setSocketOption and getSocketOption.
        /// </summary>
        public const byte DELAY = (byte)0;
        public const byte LINGER = (byte)1;
        public const byte KEEPALIVE = (byte)2;
        public const byte RCVBUF = (byte)3;
        public const byte SNDBUF = (byte)4;
        public abstract void setSocketOption(byte option, int value);
        public abstract int getSocketOption(byte option);
        public abstract String getLocalAddress();
        public abstract int getLocalPort();
        public abstract String getAddress();
        public abstract int getPort();
        public abstract InputStream openInputStream();
        public abstract OutputStream openOutputStream();
        public abstract DataOutputStream openDataOutputStream();
        public abstract DataInputStream openDataInputStream();
        public abstract void close();
    }

}
