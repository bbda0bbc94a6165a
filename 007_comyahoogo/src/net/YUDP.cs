using System;

namespace com.yahoo.go.net
{
	using com.yahoo.go.app;
	using javax.microedition.io;

	/// <summary>
	/// UDP push channel to the server named by provisioning (YHttp.s_udp_url, "host:port"). The
	/// client registers with its IMEI and repeats that every RallaLin.s_udp_interval ms to keep
	/// the channel open. A packet from the server holds a sequence number (2 bytes, low byte
	/// first) and a notification string, which goes to NotificationManager.
	/// </summary>
	public class YUDP
	{
		private static readonly object s_lock = new object();
		private static UDPDatagramConnection s_connection;
		private static System.Threading.Thread s_receiver;
		private static System.Threading.Thread s_keepAlive;

		/// <summary>Opens the channel unless it is open or no UDP server is known.</summary>
		public static void startUDP()
		{
			lock (s_lock)
			{
				string url = YHttp.s_udp_url;
				if (s_connection != null || url == null || url.Length == 0)
				{
					return ;
				}
				UDPDatagramConnection connection;
				try
				{
					connection = (UDPDatagramConnection) Connector.open("datagram://" + url);
				}
				catch (System.Exception e)
				{
					if (e is System.IO.IOException)
					{
						throw;
					}
					throw new System.IO.IOException("UDP open failed: " + e.Message);
				}
				s_connection = connection;
				s_receiver = new System.Threading.Thread(new System.Threading.ThreadStart(delegate { receive(connection); }));
				s_receiver.IsBackground = true;
				s_receiver.Name = "YUDP receive";
				s_receiver.Start();
				s_keepAlive = new System.Threading.Thread(new System.Threading.ThreadStart(delegate { keepAlive(connection); }));
				s_keepAlive.IsBackground = true;
				s_keepAlive.Name = "YUDP keep-alive";
				s_keepAlive.Start();
			}
		}

		public static void udpClose()
		{
			lock (s_lock)
			{
				UDPDatagramConnection connection = s_connection;
				s_connection = null;
				if (connection != null)
				{
					try
					{
						connection.close();
					}
					catch (System.Exception)
					{
					}
				}
				if (s_keepAlive != null)
				{
					s_keepAlive.Interrupt();
					s_keepAlive = null;
				}
				s_receiver = null;
			}
		}

		/// <summary>Stops the channel while the application is not shown; startUDP opens it again.</summary>
		public static void udpPause()
		{
			udpClose();
		}

		private static bool isOpen(UDPDatagramConnection connection)
		{
			lock (s_lock)
			{
				return s_connection == connection;
			}
		}

		private static void keepAlive(UDPDatagramConnection connection)
		{
			try
			{
				while (isOpen(connection))
				{
					string imei = YHttp.getImei();
					byte[] data = System.Text.Encoding.UTF8.GetBytes(imei == null ? "" : imei);
					Datagram dgram = connection.newDatagram(data.Length);
					dgram.setData(data, 0, data.Length);
					connection.send(dgram);
					System.Threading.Thread.Sleep(System.Math.Max(1000, RallaLin.s_udp_interval));
				}
			}
			catch (System.Threading.ThreadInterruptedException)
			{
			}
			catch (System.Exception)
			{
				// the server cannot be reached; the channel stays closed until the next start
				if (isOpen(connection))
				{
					udpClose();
				}
			}
		}

		private static void receive(UDPDatagramConnection connection)
		{
			try
			{
				while (isOpen(connection))
				{
					Datagram dgram = connection.newDatagram(512);
					connection.receive(dgram);
					byte[] data = dgram.getData();
					int offset = dgram.getOffset();
					int length = dgram.getLength();
					if (length >= 2)
					{
						NotificationManager.udpSeq = (data[offset] & 0xFF) | ((data[offset + 1] & 0xFF) << 8);
						NotificationManager.setNotification(System.Text.Encoding.UTF8.GetString(data, offset + 2, length - 2), true);
					}
				}
			}
			catch (System.Exception)
			{
				// closed
			}
		}
	}
}
