using System;

namespace com.yahoo.go.net
{
	using com.yahoo.go.app.protocol;
	using com.yahoo.go.j2me.wbxml;
	using com.yahoo.go.pim;

	/// <summary>
	/// Server notifications: flag words that tell the client what changed on the server (mail,
	/// contacts, settings...). A notification string, from the notification attribute of a reply,
	/// an alerts reply or a UDP packet, holds two hex digits per flag word (word 0 first); its bits
	/// are added to the flags and, when processed, the notified parts act on them and clear them.
	/// udpSeq is the sequence number of the last UDP notification; requests report it back.
	/// </summary>
	public class NotificationManager
	{
		private const int WORDS = 4;
		private static readonly int[] s_flags = new int[WORDS];

		/// <summary>Sequence number of the last notification received by UDP.</summary>
		public static int udpSeq = 0;

		public static bool isNotified(int mask, int word)
		{
			lock (s_flags)
			{
				return word >= 0 && word < WORDS && (s_flags[word] & mask) != 0;
			}
		}

		public static void unsetNotification(int mask, int word)
		{
			lock (s_flags)
			{
				if (word >= 0 && word < WORDS)
				{
					s_flags[word] &= ~ mask;
				}
			}
		}

		/// <summary>Adds the flags of a notification string; with doProcess the notified parts act on them.</summary>
		public static void setNotification(string notification, bool doProcess)
		{
			if (notification == null)
			{
				return ;
			}
			lock (s_flags)
			{
				for (int word = 0; word < WORDS && word * 2 + 2 <= notification.Length; word++)
				{
					try
					{
						s_flags[word] |= System.Convert.ToInt32(notification.Substring(word * 2, 2), 16);
					}
					catch (System.FormatException)
					{
						return ;
					}
				}
			}
			if (doProcess)
			{
				process();
			}
		}

		private static void process()
		{
			AbstractManager.processNotification();
			YahooABSync.processNotification();
		}

		public static string toHexString(byte[] data)
		{
			javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer(data.Length * 2);
			for (int i = 0; i < data.Length; i++)
			{
				sb.append("0123456789abcdef"[(data[i] >> 4) & 0x0F]);
				sb.append("0123456789abcdef"[data[i] & 0x0F]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The alerts request of the envelope: a query that acknowledges the last UDP
		/// notification (udpSeq, low byte first, in hex).
		/// </summary>
		public static byte[] getServiceRequest()
		{
			javaNet.io.ByteArrayOutputStream os = new javaNet.io.ByteArrayOutputStream(64);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(os, "UTF-8");
			serializer.startDocument("UTF-8", null);
			serializer.startTag(CodepageAll.T_ALL_QUERY);
			serializer.attribute(CodepageAll.AN_ALL_ACKNOTIFICATION, toHexString(new byte[]{(byte) udpSeq, (byte) (udpSeq >> 8)}));
			serializer.endTag();
			serializer.endDocument();
			return os.toByteArray();
		}

		/// <summary>The alerts reply: every tag with a notification attribute adds its flags.</summary>
		public static void processServiceResponse(javaNet.io.InputStream stream)
		{
			WbxmlParser parser = new WbxmlParser();
			parser.setInput(stream, "UTF-8");
			bool notified = false;
			while (parser.next() != WbxmlParser.END_DOCUMENT)
			{
				if (parser.getEventType() == WbxmlParser.START_TAG)
				{
					string notification = parser.findAttributeValueString(CodepageAll.AN_ALL_NOTIFICATION);
					if (notification != null)
					{
						setNotification(notification, false);
						notified = true;
					}
				}
			}
			if (notified)
			{
				process();
			}
		}
	}
}
