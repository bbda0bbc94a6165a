/*
 * Abstract datagram connection: creates datagrams of a given size, sends and receives them, and
 * reports the local endpoint.
 */
using System;

namespace javax.microedition.io
{
    public abstract class UDPDatagramConnection : Connection
    {
        public abstract Datagram newDatagram(int size);
        public abstract void send(Datagram dgram);
        public abstract void receive(Datagram dgram);
        public abstract String getLocalAddress();
        public abstract int getLocalPort();
        public abstract void close();
    }
}
