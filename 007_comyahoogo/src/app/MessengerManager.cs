using System;
using javaNet.lang;
using javaNet.util;
using javaNet.io;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.pim;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using Boolean = javaNet.lang.Boolean;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The instant-messenger client behind MessengerPanel. It speaks the "message" codepage
	/// (CodepageMessage) through the multi-service envelope: sign in and out, presence, the
	/// conversations, buddy-list requests and photo sharing. While signed in, a heartbeat asks the
	/// server for new messages every HEARTBEAT_PERIOD; they go to the conversations and to
	/// MessengerPanel.handleNewMessages, and buddy presence goes to the address book (field 48).
	///
	/// Status: -1 available, -2 busy, -3 idle, -4 offline, -5 signing in, 0 or more a stored
	/// custom status text. Data layouts, as MessengerPanel reads them:
	/// message      {id, sender yid, text, Date, Integer type, emoticons, Vector files}
	/// conversation {partner yid, sender, last text, Date, Boolean from me, Boolean unread,
	///               emoticons, Vector files, Integer type}
	/// type         0 received, 1 sent, 2 photo received, 3 not delivered, 10 buddy request,
	///              11 buddy answer, 13 photo offered (text is the request id)
	/// emoticons    int[] {position, length, index into the panel's emoticon images}
	/// files        String[] {url, signature, name} for a photo, {name, size} for an offer
	/// settings     {sound off, vibrate off, automatic sign-in, do not ask for sign-in}
	/// </summary>
	public class MessengerManager : AbstractManager
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		public const int STATUS_AVAILABLE = -1;
		public const int STATUS_BUSY = -2;
		public const int STATUS_IDLE = -3;
		public const int STATUS_OFFLINE = -4;
		public const int STATUS_SIGNING_IN = -5;

		public const int TYPE_RECEIVED = 0;
		public const int TYPE_SENT = 1;
		public const int TYPE_PHOTO = 2;
		public const int TYPE_NOT_DELIVERED = 3;
		public const int TYPE_BUDDY_REQUEST = 10;
		public const int TYPE_BUDDY_ANSWER = 11;
		public const int TYPE_PHOTO_OFFER = 13;

		private const int METHOD_SIGN_IN = 0;
		private const int METHOD_SIGN_OUT = 1;
		private const int METHOD_SET_PRESENCE = 2;
		private const int METHOD_HEARTBEAT = 3;
		private const int METHOD_SEND_MESSAGE = 4;
		private const int METHOD_BUDDY_COMMAND = 5;
		private const int METHOD_CLEAR_HISTORY = 6;
		private const int METHOD_PHOTO_COMMAND = 7;
		private const int METHOD_UPLOAD_PHOTO = 8;

		private const int MAX_CONVERSATIONS = 10;
		private const int MAX_MESSAGES = 50;
		private const int MAX_CUSTOM_STATUS = 5;
		private const int MAX_FAILED_HEARTBEATS = 3;
		private const long HEARTBEAT_PERIOD = 30000L;

		private const string RMS_SETTINGS = "messenger.settings";
		private const string RMS_CUSTOM_STATUS = "messenger.customstatus";
		private const string RMS_LAST_STATUS = "messenger.laststatus";

		private const int FIELD_YAHOO_ID = 21;
		private const int FIELD_ONLINE_STATUS = 48;
		private const int FIELD_MESSENGER_STATUS_TEXT = 50;

		/// <summary>
		/// The text codes of the panel's emoticon images, in the order of its emoticonUrlSig
		/// table. Longer codes that start like a shorter one come first when searching.
		/// </summary>
		private static readonly string[] EMOTICON_CODES = new string[] { ":)", ":(", ";)", ":D", ":P", ":*", ":x", ":((", ":))", "B-)", "L-)", ":O" };
		private static readonly int[] EMOTICON_SEARCH_ORDER = new int[] { 7, 8, 9, 10, 0, 1, 2, 3, 4, 5, 6, 11 };

		private static MessengerManager s_instance = null;
		private static int s_failedHeartbeats = 0;

		private volatile int m_status = STATUS_OFFLINE;
		private int m_previousStatus = STATUS_OFFLINE;
		// partner yid -> Vector of messages, oldest first
		private Hashtable m_conversations = new Hashtable();
		// partner yids, most recent first
		private Vector m_recent = new Vector();
		private Hashtable m_unread = new Hashtable();
		private HeartbeatTask m_heartbeat = null;
		private int m_messageId = 0;

		private MessengerManager() : base("message", "1.0.0")
		{
		}

		public static MessengerManager getInstance()
		{
			lock (typeof(MessengerManager))
			{
				if (s_instance == null)
				{
					s_instance = new MessengerManager();
				}
				return s_instance;
			}
		}

		// ---- settings and stored status

		public static int[] getMessengerSettings()
		{
			int[] settings = (int[])StorageManager.getDataObject_NE(RMS_SETTINGS);
			return settings != null ? settings : new int[] { 0, 0, 0, 0 };
		}

		public static void saveMessengerSettings(int[] settings)
		{
			StorageManager.storeDataObject_NE(RMS_SETTINGS, settings, 0);
		}

		/// <summary>
		/// The status used at the last sign-in, so a new sign-in can come back to it.
		/// </summary>
		public static int getLastOnlineStatus()
		{
			Integer last = (Integer)StorageManager.getDataObject_NE(RMS_LAST_STATUS);
			return last != null ? last.intValue() : STATUS_AVAILABLE;
		}

		public static bool isSignedInToRtc()
		{
			MessengerManager manager = s_instance;
			return manager != null && manager.m_status != STATUS_OFFLINE && manager.m_status != STATUS_SIGNING_IN;
		}

		public static void resetNrFailedHearbeats()
		{
			s_failedHeartbeats = 0;
		}

		/// <summary>
		/// After MAX_FAILED_HEARTBEATS heartbeats in a row failed, the connection counts as lost:
		/// the heartbeat stops and the status is offline.
		/// </summary>
		public static void bumpUpNrFailedHearbeats()
		{
			s_failedHeartbeats++;
			if (s_failedHeartbeats >= MAX_FAILED_HEARTBEATS && s_instance != null)
			{
				s_failedHeartbeats = 0;
				s_instance.stopHeartbeat();
				s_instance.m_status = STATUS_OFFLINE;
				VirtualListRendererComponent.displayOnlineStatus(false);
			}
		}

		/// <summary>
		/// The YID (field 21) of the address-book entry with this id, or null.
		/// </summary>
		public static string lookupYidMatchForAbId(string abId)
		{
			AddressbookStorage book = AddressbookStorage.getInstance();
			object entry = book.findEntry(new javaNet.lang.String(abId).getBytes());
			if (entry == null)
			{
				return null;
			}
			object yid = book.getEntryField(entry, FIELD_YAHOO_ID);
			return (yid is string && ((string)yid).Length > 0) ? (string)yid : null;
		}

		public virtual object[][] getStoredCustomStatusTexts()
		{
			Vector stored = (Vector)StorageManager.getDataObject_NE(RMS_CUSTOM_STATUS);
			if (stored == null || stored.size() == 0)
			{
				return null;
			}
			object[][] result = new object[stored.size()][];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (object[])stored.elementAt(i);
			}
			return result;
		}

		/// <summary>
		/// Stores a custom status text and returns its index, which is the status value for it.
		/// A text stored already keeps its index (with the new busy flag); beyond
		/// MAX_CUSTOM_STATUS the oldest text is dropped.
		/// </summary>
		public virtual int storeCustomStatusText(bool busy, string text)
		{
			Vector stored = (Vector)StorageManager.getDataObject_NE(RMS_CUSTOM_STATUS);
			if (stored == null)
			{
				stored = new Vector();
			}
			object[] entry = new object[] { new Boolean(busy), text };
			int index = -1;
			for (int i = 0; i < stored.size(); i++)
			{
				if (text.Equals(((object[])stored.elementAt(i))[1]))
				{
					index = i;
					stored.setElementAt(entry, i);
					break;
				}
			}
			if (index < 0)
			{
				if (stored.size() >= MAX_CUSTOM_STATUS)
				{
					stored.removeElementAt(0);
				}
				stored.addElement(entry);
				index = stored.size() - 1;
			}
			StorageManager.storeDataObject_NE(RMS_CUSTOM_STATUS, stored, 0);
			return index;
		}

		// ---- status

		public virtual int getMessengerStatus()
		{
			return m_status;
		}

		/// <summary>
		/// Offline signs out. Any other status signs in first when offline (the status is
		/// "signing in" until the server answers), else it is sent as the new presence.
		/// </summary>
		public virtual void setMessengerStatus(Ticket ticket, int status)
		{
			m_previousStatus = m_status;
			if (status == STATUS_OFFLINE)
			{
				stopHeartbeat();
				m_status = STATUS_OFFLINE;
				addNonCancelableJob(this, ticket, METHOD_SIGN_OUT, null);
				return;
			}
			StorageManager.storeDataObject_NE(RMS_LAST_STATUS, new Integer(status), 0);
			if (m_status == STATUS_OFFLINE || m_status == STATUS_SIGNING_IN)
			{
				m_status = STATUS_SIGNING_IN;
				addNonCancelableJob(this, ticket, METHOD_SIGN_IN, new object[] { new Integer(status) });
			}
			else
			{
				m_status = status;
				addNonCancelableJob(this, ticket, METHOD_SET_PRESENCE, new object[] { new Integer(status) });
			}
		}

		/// <summary>
		/// Goes back to the status before the last setMessengerStatus, when the server refused it.
		/// </summary>
		public virtual void rollbackState()
		{
			m_status = m_previousStatus;
			if (m_status == STATUS_OFFLINE)
			{
				stopHeartbeat();
			}
		}

		// ---- conversations

		/// <summary>
		/// The conversations, most recent first, packed from the front of an array of
		/// MAX_CONVERSATIONS slots.
		/// </summary>
		public virtual object[] getActiveConversations()
		{
			object[] result = new object[MAX_CONVERSATIONS];
			lock (this)
			{
				for (int i = 0; i < m_recent.size() && i < MAX_CONVERSATIONS; i++)
				{
					string yid = (string)m_recent.elementAt(i);
					Vector messages = (Vector)m_conversations.get(yid);
					object[] last = (object[])messages.lastElement();
					int type = ((Integer)last[4]).intValue();
					bool fromMe = type == TYPE_SENT || type == TYPE_NOT_DELIVERED;
					result[i] = new object[] { yid, last[1], last[2], last[3], new Boolean(fromMe), new Boolean(m_unread.get(yid) != null), last[5], last[6], last[4] };
				}
			}
			return result;
		}

		/// <summary>
		/// The messages with this partner, oldest first; the conversation counts as read now.
		/// Null when there are none.
		/// </summary>
		public virtual Vector getConversationMessages(string yid)
		{
			lock (this)
			{
				string key = yid.ToLower();
				m_unread.remove(key);
				Vector messages = (Vector)m_conversations.get(key);
				if (messages == null)
				{
					return null;
				}
				Vector copy = new Vector(messages.size());
				for (int i = 0; i < messages.size(); i++)
				{
					copy.addElement(messages.elementAt(i));
				}
				return copy;
			}
		}

		private object[] addMessage(string partner, string senderYid, string text, Date date, int type, Vector files, bool unread)
		{
			object[] message = new object[] { "" + (++m_messageId), senderYid, text, date, new Integer(type), findEmoticons(text), files };
			lock (this)
			{
				string key = partner.ToLower();
				Vector messages = (Vector)m_conversations.get(key);
				if (messages == null)
				{
					messages = new Vector();
					m_conversations.put(key, messages);
				}
				messages.addElement(message);
				if (messages.size() > MAX_MESSAGES)
				{
					messages.removeElementAt(0);
				}
				m_recent.removeElement(key);
				m_recent.insertElementAt(key, 0);
				if (unread)
				{
					m_unread.put(key, Boolean.TRUE);
				}
			}
			return message;
		}

		// ---- emoticons

		/// <summary>
		/// The emoticons in the text, in order: {position, length, image index}. Null when none.
		/// </summary>
		public static object[] findEmoticons(string text)
		{
			if (text == null)
			{
				return null;
			}
			Vector found = new Vector();
			int pos = 0;
			while (pos < text.Length)
			{
				int hit = -1;
				for (int k = 0; k < EMOTICON_SEARCH_ORDER.Length; k++)
				{
					string code = EMOTICON_CODES[EMOTICON_SEARCH_ORDER[k]];
					if (string.CompareOrdinal(text, pos, code, 0, code.Length) == 0)
					{
						hit = EMOTICON_SEARCH_ORDER[k];
						break;
					}
				}
				if (hit >= 0)
				{
					found.addElement(new int[] { pos, EMOTICON_CODES[hit].Length, hit });
					pos += EMOTICON_CODES[hit].Length;
				}
				else
				{
					pos++;
				}
			}
			if (found.size() == 0)
			{
				return null;
			}
			object[] result = new object[found.size()];
			found.CopyTo(result);
			return result;
		}

		/// <summary>
		/// The text as FTI markup with its emoticons as images: the n-th emoticon becomes image
		/// imageOffset + n, as MessengerPanel places the emoticon images after its own. The codes
		/// are looked up again in this text, so a shortened or quoted preview of the message
		/// works too: emoticons cut off are left out. With singleLine, line breaks become spaces.
		/// </summary>
		public static string createEmoticonFTIText(object[] emoticonData, int imageOffset, string text, bool singleLine)
		{
			if (text == null)
			{
				return "";
			}
			if (singleLine)
			{
				text = text.Replace('\n', ' ');
			}
			if (emoticonData == null)
			{
				return text;
			}
			StringBuffer sb = new StringBuffer();
			int from = 0;
			for (int n = 0; n < emoticonData.Length; n++)
			{
				string code = EMOTICON_CODES[((int[])emoticonData[n])[2]];
				int at = text.IndexOf(code, from, StringComparison.Ordinal);
				if (at < 0)
				{
					break;
				}
				sb.append(text.Substring(from, at - from));
				sb.append("\u001B").append("I:").append(imageOffset + n).append("\u001B");
				from = at + code.Length;
			}
			sb.append(text.Substring(from));
			return sb.ToString();
		}

		// ---- sending

		public virtual void sendConversationMessage(Ticket ticket, string text, string yid)
		{
			object[] message = addMessage(yid, YahooManager.getYID(), text, new Date(), TYPE_SENT, null, false);
			addNonCancelableJob(this, ticket, METHOD_SEND_MESSAGE, new object[] { yid, text, message });
		}

		public virtual void sendAddToBuddyList(Ticket ticket, string yid)
		{
			sendBuddyCommand(ticket, CodepageMessage.AV_MESSAGE_ADD_BUDDY, yid, null);
		}

		public virtual void sendBlockBuddy(Ticket ticket, string yid)
		{
			sendBuddyCommand(ticket, CodepageMessage.AV_MESSAGE_BLOCK_USER, yid, null);
		}

		public virtual void sendDenyBuddylistAuthorization(Ticket ticket, string yid)
		{
			sendBuddyCommand(ticket, CodepageMessage.AV_MESSAGE_DENY_BUDDY, yid, null);
		}

		/// <summary>
		/// Accepts the buddy request of yid; with addBack the requester also joins this user's
		/// buddy list.
		/// </summary>
		public virtual void sendAcceptBuddylistAuthorization(Ticket ticket, string yid, bool addBack)
		{
			sendBuddyCommand(ticket, CodepageMessage.AV_MESSAGE_ACCEPT_BUDDY, yid, addBack ? "1" : "0");
		}

		private void sendBuddyCommand(Ticket ticket, int command, string yid, string value)
		{
			addNonCancelableJob(this, ticket, METHOD_BUDDY_COMMAND, new object[] { yid, new Integer(command), value });
		}

		/// <summary>
		/// Deletes the server archive of the conversation with yid, or of all conversations when
		/// yid is null, and the copies here.
		/// </summary>
		public virtual void sendClearHistory(Ticket ticket, string yid)
		{
			addNonCancelableJob(this, ticket, METHOD_CLEAR_HISTORY, new object[] { yid });
		}

		// ---- photos

		public virtual void sendConversationImageRequest(Ticket ticket, int filesize, string sig, string yid)
		{
			ticket.flags &= ~Ticket.LEGACY_PROCESS;
			addJobToQueue(ticket, this, METHOD_PHOTO_COMMAND, new object[] { yid, new Integer(CodepageMessage.AV_MESSAGE_PHOTO_INVITE_REQUEST), sig, "" + filesize, null });
		}

		public virtual void sendResponseToConversationImageRequest(Ticket ticket, string requestId, string yid, bool accept)
		{
			addNonCancelableJob(this, ticket, METHOD_PHOTO_COMMAND, new object[] { yid, new Integer(CodepageMessage.AV_MESSAGE_PHOTO_INVITE_RESPONSE), requestId, null, new Integer(accept ? CodepageMessage.AV_MESSAGE_ACTION_ACCEPT : CodepageMessage.AV_MESSAGE_ACTION_DECLINE) });
		}

		public virtual void sendCancelCurrentPhotoUpload(Ticket ticket, string yid)
		{
			addNonCancelableJob(this, ticket, METHOD_PHOTO_COMMAND, new object[] { yid, new Integer(CodepageMessage.AV_MESSAGE_PHOTO_TRANSFER), null, null, new Integer(CodepageMessage.AV_MESSAGE_ACTION_CANCEL) });
		}

		/// <summary>
		/// Tells yid that the photo uploaded under sig (offered before as origSig) is there.
		/// </summary>
		public virtual void sendConversationImage(Ticket ticket, string sig, string yid, string origSig)
		{
			addNonCancelableJob(this, ticket, METHOD_PHOTO_COMMAND, new object[] { yid, new Integer(CodepageMessage.AV_MESSAGE_PHOTO_TRANSFER), sig, origSig, new Integer(CodepageMessage.AV_MESSAGE_ACTION_INVITE) });
		}

		/// <summary>
		/// Uploads the photo file. statusArray[0] follows the progress in percent; when done,
		/// the ticket's jobParams[0] holds the signature the server gave the photo.
		/// </summary>
		public virtual void uploadPhoto(Ticket ticket, string file, int[] statusArray)
		{
			addNonCancelableJob(this, ticket, METHOD_UPLOAD_PHOTO, new object[] { file, statusArray });
		}

		/// <summary>
		/// The messenger's jobs go into the multi-service envelope (addServiceRequest), not out
		/// as legacy requests, which every new ticket is marked for.
		/// </summary>
		private static new void addNonCancelableJob(AbstractManager manager, Ticket ticket, int methodId, object[] jobParams)
		{
			if (ticket != null)
			{
				ticket.flags &= ~Ticket.LEGACY_PROCESS;
			}
			AbstractManager.addNonCancelableJob(manager, ticket, methodId, jobParams);
		}

		private static byte[] readFile(string file)
		{
			InputStream input = javax.microedition.io.Connector.openInputStream(file.StartsWith("file:") ? file : "file://" + file);
			try
			{
				ByteArrayOutputStream data = new ByteArrayOutputStream(4096);
				byte[] buffer = new byte[4096];
				int read;
				while ((read = input.read(buffer, 0, buffer.Length)) > 0)
				{
					data.write(buffer, 0, read);
				}
				return data.toByteArray();
			}
			finally
			{
				input.close();
			}
		}

		// ---- heartbeat

		private sealed class HeartbeatTask : TimerTask
		{
			private MessengerManager m_manager;

			internal HeartbeatTask(MessengerManager manager)
			{
				m_manager = manager;
			}

			public override void run()
			{
				m_manager.sendHeartbeat();
			}
		}

		private void startHeartbeat()
		{
			lock (this)
			{
				Timer timer = UITimerThread.getTimer();
				if (m_heartbeat == null && timer != null)
				{
					m_heartbeat = new HeartbeatTask(this);
					timer.schedule(m_heartbeat, HEARTBEAT_PERIOD, HEARTBEAT_PERIOD);
				}
			}
		}

		private void stopHeartbeat()
		{
			lock (this)
			{
				if (m_heartbeat != null)
				{
					m_heartbeat.cancel();
					m_heartbeat = null;
				}
			}
		}

		internal void sendHeartbeat()
		{
			if (isSignedInToRtc())
			{
				addNonCancelableJob(this, Ticket.getTicket(MessengerPanel.TICKET_SEND_HEARTBEAT), METHOD_HEARTBEAT, null);
			}
		}

		/// <summary>
		/// Drops the conversations that getActiveConversations no longer shows.
		/// </summary>
		public override void freeResources(int flags)
		{
			lock (this)
			{
				while (m_recent.size() > MAX_CONVERSATIONS)
				{
					string key = (string)m_recent.lastElement();
					m_recent.removeElementAt(m_recent.size() - 1);
					m_conversations.remove(key);
					m_unread.remove(key);
				}
			}
		}

		// ---- protocol

		public override void startQuery(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(CodepageMessage.T_MESSAGE_QUERY);
			serializer.attribute(CodepageMessage.AN_MESSAGE_ID, "" + (this.id++));
			serializer.attribute(CodepageMessage.AN_MESSAGE_TIMESTAMP, timestamp);
			serializer.attribute(CodepageMessage.AN_MESSAGE_TYPE, type);
		}

		public override void startCommand(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(CodepageMessage.T_MESSAGE_COMMAND);
			serializer.attribute(CodepageMessage.AN_MESSAGE_TYPE, type);
		}

		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
		}

		private static int presenceValue(int status)
		{
			switch (status)
			{
				case STATUS_BUSY:
					return CodepageMessage.AV_MESSAGE_PRESENCE_BUSY;
				case STATUS_IDLE:
					return CodepageMessage.AV_MESSAGE_PRESENCE_IDLE;
				default:
					return CodepageMessage.AV_MESSAGE_PRESENCE_AVAILABLE;
			}
		}

		private void serializePresence(WbxmlSerializer serializer, int status)
		{
			int presence = status;
			string text = null;
			if (status >= 0)
			{
				object[][] custom = getStoredCustomStatusTexts();
				bool busy = custom != null && status < custom.Length && ((Boolean)custom[status][0]).booleanValue();
				text = (custom != null && status < custom.Length) ? (string)custom[status][1] : null;
				presence = busy ? STATUS_BUSY : STATUS_AVAILABLE;
			}
			serializer.startTag(CodepageMessage.T_MESSAGE_PRESENCE);
			serializer.attribute(CodepageMessage.AN_MESSAGE_STATUS, presenceValue(presence));
			if (text != null)
			{
				serializer.text(text);
			}
			serializer.endTag();
		}

		public override byte[] addServiceRequest(Ticket job)
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream(512);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(os, "UTF-8");
			serializer.startDocument("UTF-8", null);
			object[] p = job.jobParams;
			switch (job.jobID)
			{
				case METHOD_SIGN_IN:
					startQuery(CodepageMessage.AV_MESSAGE_SIGN_IN, serializer);
					serializePresence(serializer, ((Integer)p[0]).intValue());
					serializer.endTag();
					break;
				case METHOD_SIGN_OUT:
					startQuery(CodepageMessage.AV_MESSAGE_SIGN_OUT, serializer);
					serializer.endTag();
					break;
				case METHOD_SET_PRESENCE:
					startQuery(CodepageMessage.AV_MESSAGE_SET_PRESENCE, serializer);
					serializePresence(serializer, ((Integer)p[0]).intValue());
					serializer.endTag();
					break;
				case METHOD_HEARTBEAT:
					startQuery(CodepageMessage.AV_MESSAGE_GET_MESSAGES, serializer);
					serializer.endTag();
					break;
				case METHOD_SEND_MESSAGE:
					startQuery(CodepageMessage.AV_MESSAGE_SEND_MESSAGE, serializer);
					serializer.stringTag(CodepageMessage.T_MESSAGE_TO, (string)p[0]);
					serializer.stringTag(CodepageMessage.T_MESSAGE_DATA, (string)p[1]);
					serializer.endTag();
					break;
				case METHOD_BUDDY_COMMAND:
					startQuery(CodepageMessage.AV_MESSAGE_COMMANDS, serializer);
					serializer.startTag(CodepageMessage.T_MESSAGE_COMMANDS);
					startCommand(((Integer)p[1]).intValue(), serializer);
					serializer.stringTag(CodepageMessage.T_MESSAGE_YID, (string)p[0]);
					if (p[2] != null)
					{
						serializer.stringTag(CodepageMessage.T_MESSAGE_AUTHORIZED, (string)p[2]);
					}
					serializer.endTag();
					serializer.endTag();
					serializer.endTag();
					break;
				case METHOD_CLEAR_HISTORY:
					startQuery(CodepageMessage.AV_MESSAGE_DEL_ARCHIVE, serializer);
					if (p[0] != null)
					{
						serializer.stringTag(CodepageMessage.T_MESSAGE_YID, (string)p[0]);
					}
					serializer.endTag();
					break;
				case METHOD_PHOTO_COMMAND:
					startQuery(((Integer)p[1]).intValue(), serializer);
					serializer.stringTag(CodepageMessage.T_MESSAGE_TO, (string)p[0]);
					serializer.startTag(CodepageMessage.T_MESSAGE_PHOTO);
					if (p[2] != null)
					{
						serializer.attribute(CodepageMessage.AN_MESSAGE_SIGNATURE, (string)p[2]);
					}
					if (p[3] != null)
					{
						serializer.attribute(CodepageMessage.AN_MESSAGE_FILESIZE, (string)p[3]);
					}
					serializer.endTag();
					if (p[4] != null)
					{
						serializer.startTag(CodepageMessage.T_MESSAGE_ACTION);
						serializer.attribute(CodepageMessage.AN_MESSAGE_TYPE, ((Integer)p[4]).intValue());
						serializer.endTag();
					}
					serializer.endTag();
					break;
				case METHOD_UPLOAD_PHOTO:
					{
						string file = (string)p[0];
						byte[] data = readFile(file);
						startQuery(CodepageMessage.AV_MESSAGE_PHOTO, serializer);
						serializer.startTag(CodepageMessage.T_MESSAGE_PHOTO);
						serializer.attribute(CodepageMessage.AN_MESSAGE_FILENAME, file.Substring(file.LastIndexOf('/') + 1));
						serializer.attribute(CodepageMessage.AN_MESSAGE_FILESIZE, "" + data.Length);
						serializer.bytes(data);
						serializer.endTag();
						serializer.endTag();
						((int[])p[1])[0] = 50;
					}
					break;
				default:
					return null;
			}
			serializer.endDocument();
			serializer.flush();
			return os.toByteArray();
		}

		public override void processServiceResponse(Ticket job, string version, InputStream response)
		{
			if (job == null)
			{
				return;
			}
			if (response == null)
			{
				returnTicket(job, TICKET_RC_SERVER_ERROR, null);
				return;
			}
			WbxmlParser parser = new WbxmlParser();
			parser.setInput(response, "UTF-8");
			int status = TICKET_RC_SUCCESS;
			string message = null;
			try
			{
				Vector news = parseResponse(parser, job);
				switch (job.jobID)
				{
					case METHOD_SIGN_IN:
						m_status = ((Integer)job.jobParams[0]).intValue();
						job.flags |= Ticket.RTC_LOGIN_STATUS_CHANGED;
						resetNrFailedHearbeats();
						startHeartbeat();
						break;
					case METHOD_SIGN_OUT:
						job.flags |= Ticket.RTC_LOGIN_STATUS_CHANGED;
						break;
					case METHOD_CLEAR_HISTORY:
						clearHistory((string)job.jobParams[0]);
						break;
					case METHOD_UPLOAD_PHOTO:
						((int[])job.jobParams[1])[0] = 100;
						break;
				}
				if (news.size() > 0)
				{
					MessengerPanel.getInstance().handleNewMessages(news);
				}
			}
			catch (CommunicationException e)
			{
				status = (e.getStatus() == STATUS_TEMPORARY) ? TICKET_RC_SERVER_ERROR_TEMPORARY : TICKET_RC_SERVER_ERROR_PERMANENT;
				message = e.Message;
				if (job.jobID == METHOD_SIGN_IN)
				{
					m_status = STATUS_OFFLINE;
				}
				else if (job.jobID == METHOD_SEND_MESSAGE)
				{
					((object[])job.jobParams[2])[4] = new Integer(TYPE_NOT_DELIVERED);
				}
				else if (job.jobID == METHOD_CLEAR_HISTORY)
				{
					MessengerPanel.getInstance().doClearMessageHistory(1, (string)job.jobParams[0]);
				}
				else if (job.jobID == METHOD_BUDDY_COMMAND || job.jobID == METHOD_PHOTO_COMMAND)
				{
					MessengerPanel.getInstance().doCommandFailed(e.getUsageErrorID(), (string)job.jobParams[0]);
					status = TICKET_RC_CANCELED; // shown above: the panel's own error would cover it
				}
			}
			returnTicket(job, status, message);
		}

		private void clearHistory(string yid)
		{
			lock (this)
			{
				if (yid == null)
				{
					m_conversations.clear();
					m_recent.removeAllElements();
					m_unread.clear();
				}
				else
				{
					string key = yid.ToLower();
					m_conversations.remove(key);
					m_recent.removeElement(key);
					m_unread.remove(key);
				}
			}
			MessengerPanel.getInstance().doClearMessageHistory(0, yid);
		}

		/// <summary>
		/// Reads any answer: the new messages (returned, and added to the conversations), buddy
		/// presence (into the address book), a signature for an uploaded photo (into the ticket)
		/// and a sign-out by the server.
		/// </summary>
		private Vector parseResponse(WbxmlParser parser, Ticket job)
		{
			Vector news = new Vector();
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt != WbxmlParser.START_TAG)
				{
					continue;
				}
				switch (parser.getName())
				{
					case CodepageMessage.T_MESSAGE_MESSAGE:
						parseMessage(parser, news);
						break;
					case CodepageMessage.T_MESSAGE_PRESENCE:
						{
							string yid = parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_ID);
							int presence = parser.findAttributeValue(CodepageMessage.AN_MESSAGE_STATUS);
							string text = parser.nextText();
							storePresence(yid, presence, text);
						}
						break;
					case CodepageMessage.T_MESSAGE_PHOTO:
						if (job.jobID == METHOD_UPLOAD_PHOTO)
						{
							job.jobParams[0] = parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_SIGNATURE);
						}
						break;
					case CodepageMessage.T_MESSAGE_LOGIN:
						if (parser.findAttributeValue(CodepageMessage.AN_MESSAGE_STATUS) == CodepageMessage.AV_MESSAGE_OFFLINE)
						{
							string code = parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_CODE);
							int action = parser.findAttributeValue(CodepageMessage.AN_MESSAGE_TYPE);
							stopHeartbeat();
							m_status = STATUS_OFFLINE;
							job.flags |= Ticket.RTC_LOGIN_STATUS_CHANGED;
							MessengerPanel.getInstance().doLoggedOutFromServer(action, code == null ? 0 : Integer.parseInt(code));
						}
						break;
				}
			}
			return news;
		}

		private void parseMessage(WbxmlParser parser, Vector news)
		{
			int kind = parser.findAttributeValue(CodepageMessage.AN_MESSAGE_TYPE);
			string stamp = parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_TIMESTAMP);
			string from = null;
			string text = null;
			Vector files = null;
			int action = -1;
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt == WbxmlParser.END_TAG && parser.getName() == CodepageMessage.T_MESSAGE_MESSAGE)
				{
					break;
				}
				if (evt != WbxmlParser.START_TAG)
				{
					continue;
				}
				switch (parser.getName())
				{
					case CodepageMessage.T_MESSAGE_FROM:
						from = parser.nextText();
						break;
					case CodepageMessage.T_MESSAGE_DATA:
						text = parser.nextText();
						break;
					case CodepageMessage.T_MESSAGE_ACTION:
						action = parser.findAttributeValue(CodepageMessage.AN_MESSAGE_TYPE);
						break;
					case CodepageMessage.T_MESSAGE_PHOTO:
						if (files == null)
						{
							files = new Vector();
						}
						if (kind == CodepageMessage.AV_MESSAGE_PHOTO_INVITE_REQUEST)
						{
							files.addElement(new string[] { parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_FILENAME), parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_FILESIZE) });
						}
						else
						{
							files.addElement(new string[] { parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_URL), parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_SIGNATURE), parser.findAttributeValueString(CodepageMessage.AN_MESSAGE_FILENAME) });
						}
						break;
				}
			}
			if (from == null)
			{
				return;
			}
			Date date = new Date();
			if (stamp != null)
			{
				try
				{
					date = new Date(Long.parseLong(stamp) * 1000L);
				}
				catch (System.FormatException)
				{
				}
			}
			int type;
			switch (kind)
			{
				case CodepageMessage.AV_MESSAGE_AUTHORIZATION_REQUEST:
					type = TYPE_BUDDY_REQUEST;
					break;
				case CodepageMessage.AV_MESSAGE_AUTHORIZATION_RESPONSE:
					type = TYPE_BUDDY_ANSWER;
					break;
				case CodepageMessage.AV_MESSAGE_PHOTO_INVITE_REQUEST:
					type = TYPE_PHOTO_OFFER;
					break;
				case CodepageMessage.AV_MESSAGE_PHOTO_INVITE_RESPONSE:
					// The answer to this user's photo offer goes to the panel's sending screen.
					PanelController.smPushState(PanelController.smCreateUSI(MessengerPanel.WIDGET_ID, MessengerPanel.STATE_PHOTO_INVITE_RESPONSE, 0), -1,
						new object[] { from, text, new Integer(action == CodepageMessage.AV_MESSAGE_ACTION_ACCEPT ? 0 : 1) });
					return;
				case CodepageMessage.AV_MESSAGE_PHOTO_TRANSFER:
					type = TYPE_PHOTO;
					break;
				default:
					type = TYPE_RECEIVED;
					break;
			}
			if (type < 10)
			{
				news.addElement(addMessage(from, from, text == null ? "" : text, date, type, files, true));
			}
			else
			{
				news.addElement(new object[] { "" + (++m_messageId), from, text, date, new Integer(type), null, files });
			}
		}

		/// <summary>
		/// Writes the buddy's presence into the address book: field 48 as bits 1 available,
		/// 2 busy, 4 idle (0 offline), and the status text into field 50.
		/// </summary>
		private static void storePresence(string yid, int presence, string text)
		{
			AddressbookStorage book = AddressbookStorage.getInstance();
			object entry = book.findEntry(FIELD_YAHOO_ID, yid);
			if (entry == null)
			{
				return;
			}
			int bits;
			if (presence == CodepageMessage.AV_MESSAGE_PRESENCE_AVAILABLE)
			{
				bits = 1;
			}
			else if (presence == CodepageMessage.AV_MESSAGE_PRESENCE_IDLE)
			{
				bits = 4;
			}
			else if (presence == CodepageMessage.AV_MESSAGE_OFFLINE || presence == CodepageMessage.AV_MESSAGE_PRESENCE_INVISIBLE || presence < 0)
			{
				bits = 0;
			}
			else
			{
				bits = 2;
			}
			book.updateEntryFields(entry, new int[] { FIELD_ONLINE_STATUS, FIELD_MESSENGER_STATUS_TEXT }, new object[] { new Integer(bits), text });
		}

		public override void stateChanged(Ticket ticket, int status)
		{
			returnTicket(ticket, 0, null);
		}
	}
}
