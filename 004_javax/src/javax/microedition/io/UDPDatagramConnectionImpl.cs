/*
 * UDP connection with one remote endpoint parsed from "address:port" and a client bound to local
 * port 9050; all sends and receives go through that single UdpClient.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;

namespace javax.microedition.io
{
    public class UDPDatagramConnectionImpl : UDPDatagramConnection
    {
        private UdpClient _mUdpClient;
        private IPEndPoint _mRemoteEndpoint;
        private UdpClient _mUdpServer = null;


        public UDPDatagramConnectionImpl(String hostname)
            : base()
        {
            String[] parts = hostname.Split(':');
            _mRemoteEndpoint = new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));

            _mUdpClient = new UdpClient(9050);
        }

        public override Datagram newDatagram(int size)
        {
            return new Datagram(size);
        }

        public override void send(Datagram dgram)
        {
            // Sends exactly getLength bytes, starting at getOffset in the datagram's buffer.
            byte[] payload = new byte[dgram.getLength()];
            Array.Copy(dgram.getData(), dgram.getOffset(), payload, 0, payload.Length);
            _mUdpClient.Send(payload, payload.Length, _mRemoteEndpoint);
        }

        public override void receive(Datagram dgram)
        {
            try
            {
                // Receive blocks, then overwrites _mRemoteEndpoint with the sender, so later sends
                // go to whoever sent last. Any failure becomes a bare IOException.
                byte[] dataBytes = _mUdpClient.Receive(ref _mRemoteEndpoint);
                Datagram reply = new Datagram(dataBytes.Length);
                dgram.setData(dataBytes, 0, dataBytes.Length);
            }
            catch (Exception)
            {
                throw new IOException();
            }
        }

        public override void close()
        {
            _mUdpClient.Close();
        }

        public override string getLocalAddress()
        {
            return IPAddress.Any.Address.ToString();
        }

        public override int getLocalPort()
        {
            return 9050;
        }
    }
}
