using System;
using javaNet.lang;
using javaNet.util;
using javaNet.io;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using Boolean = javaNet.lang.Boolean;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The mail service client behind MailPanel. It speaks the "mail" codepage (CodepageMail)
	/// through the multi-service envelope and keeps what the panel shows: the folders, the
	/// sender addresses, a page cache of message headers per folder, the fetched messages and the
	/// read/move commands that still have to reach the server.
	///
	/// A getter answers from the cache when it can (ticket flag Ticket.CACHED); otherwise it queues
	/// a job (flag Ticket.NETWORK, set by addJobToQueue) and returns null, and the panel's ticket
	/// listener builds the screen again when the answer is in.
	///
	/// Data layouts, as MailPanel reads them:
	/// header  {subject, from address, from name, date (seconds), Integer flags, mid, fid}
	/// message {mid, fid, from name, from address, date (seconds), subject, Integer flags,
	///          delivered-to (the sender a reply starts from), Vector to, Vector cc, reply-to, body, Boolean more, Vector attachments}
	///          with recipients {name, address} and attachments {aid, name, type, mid, aid}
	/// flags   1 unread, 2 marked (on the phone only), 4 replied, 8 forwarded, 16 attachments
	/// </summary>
	public class MailManager : AbstractManager
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		private const int METHOD_INITIALIZE = 0;
		private const int METHOD_GET_HEADERS = 1;
		private const int METHOD_GET_EMAIL = 2;
		private const int METHOD_GET_ATTACHMENT = 3;
		private const int METHOD_SEND_EMAIL = 4;
		private const int METHOD_COMMANDS = 5;
		private const int METHOD_CHECK_UNREAD = 6;

		private const int IDX_HEADER_SUBJECT = 0;
		private const int IDX_HEADER_ADDRESS = 1;
		private const int IDX_HEADER_NAME = 2;
		private const int IDX_HEADER_DATE = 3;
		private const int IDX_HEADER_FLAGS = 4;
		private const int IDX_HEADER_MID = 5;
		private const int IDX_HEADER_FID = 6;
		private const int HEADER_LENGTH = 7;

		private const int IDX_MAIL_MID = 0;
		private const int IDX_MAIL_FID = 1;
		private const int IDX_MAIL_NAME = 2;
		private const int IDX_MAIL_ADDRESS = 3;
		private const int IDX_MAIL_DATE = 4;
		private const int IDX_MAIL_SUBJECT = 5;
		private const int IDX_MAIL_FLAGS = 6;
		private const int IDX_MAIL_DELIVEREDTO = 7;
		private const int IDX_MAIL_TO = 8;
		private const int IDX_MAIL_CC = 9;
		private const int IDX_MAIL_REPLYTO = 10;
		private const int IDX_MAIL_BODY = 11;
		private const int IDX_MAIL_MORE = 12;
		private const int IDX_MAIL_ATTACHMENTS = 13;
		private const int MAIL_LENGTH = 14;

		public const int FLAG_UNREAD = 1;

		private static MailManager s_instance = null;

		public volatile bool m_initialized = false;
		public volatile bool m_serviceDisabled = false;
		public string m_inboxId = null;
		public Vector m_emailAddresses = null;
		public ContactsManager.ContactItem1 m_defaultAddress = null;
		public object[] m_captchaRequest = null;
		public volatile bool m_triggerFolderAndAccountsCheck = false;
		public volatile bool m_triggerSlowSyncNotification = false;

		// folder id -> {name, type, Integer total, Integer unread}
		private Hashtable m_folders = null;
		// folder id -> {Vector headers by position, Integer total, Integer unread}
		private Hashtable m_headers = new Hashtable();
		// mid -> message
		private Hashtable m_emails = new Hashtable();
		// {Integer command type, mid, fid, value} not yet confirmed by the server
		private Vector m_pendingCommands = new Vector();
		private Hashtable m_delayed = new Hashtable();
		private bool m_refreshFolder = false;
		private volatile bool m_commandsInFlight = false;
		private long m_commandsSentAt = 0;

		/// <summary>
		/// A failed request never reaches processServiceResponse, so commands sent this long ago
		/// no longer count as in flight.
		/// </summary>
		private const long COMMANDS_TIMEOUT = 60000L;
		private int m_lastUnread = -1;

		private MailManager() : base("mail", "1.0.0")
		{
		}

		public static MailManager getInstance()
		{
			lock (typeof(MailManager))
			{
				if (s_instance == null)
				{
					s_instance = new MailManager();
				}
				return s_instance;
			}
		}

		public static bool hasInstance()
		{
			return s_instance != null;
		}

		/// <summary>
		/// Loads the folders and the sender addresses. Until the answer is in, m_initialized
		/// stays false and the panel shows its loading screen. The panel asks from outside a page
		/// (its constructor, refresh, a reply), so the job is queued at once.
		/// </summary>
		public virtual void initialize(Ticket ticket)
		{
			if (m_serviceDisabled)
			{
				returnTicket(ticket, TICKET_RC_SERVER_ERROR_SERVICE_DISABLED, null);
				return;
			}
			m_triggerFolderAndAccountsCheck = false;
			addNonCancelableJob(this, multiService(ticket), METHOD_INITIALIZE, null);
		}

		/// <summary>
		/// Asks the server whether the mail account is set up; it answers like initialize.
		/// </summary>
		public virtual void checkActivation(Ticket ticket)
		{
			addJobToQueue(multiService(ticket), this, METHOD_INITIALIZE, null);
		}

		public virtual void disableService(bool disabled)
		{
			m_serviceDisabled = disabled;
			if (disabled)
			{
				m_initialized = false;
			}
		}

		public virtual void flagFolderToRefresh()
		{
			m_refreshFolder = true;
		}

		public virtual string getFidByType(string type)
		{
			Hashtable folders = m_folders;
			if (folders != null && type != null)
			{
				Enumeration e = folders.keys();
				while (e.hasMoreElements())
				{
					string fid = (string)e.nextElement();
					if (type.Equals(((object[])folders.get(fid))[1]))
					{
						return fid;
					}
				}
			}
			return null;
		}

		public virtual string getFolderId(string type)
		{
			return getFidByType(type);
		}

		public virtual string getFolderName(string fid)
		{
			Hashtable folders = m_folders;
			if (folders == null || fid == null || folders.get(fid) == null)
			{
				return null;
			}
			return (string)((object[])folders.get(fid))[0];
		}

		/// <summary>
		/// Folder id to folder name, or null before the folders are known.
		/// </summary>
		public virtual Hashtable getFolderMapping()
		{
			Hashtable folders = m_folders;
			if (folders == null)
			{
				return null;
			}
			Hashtable mapping = new Hashtable();
			Enumeration e = folders.keys();
			while (e.hasMoreElements())
			{
				string fid = (string)e.nextElement();
				mapping.put(fid, ((object[])folders.get(fid))[0]);
			}
			return mapping;
		}

		/// <summary>
		/// {Vector headers, Integer total, Integer unread} for count headers from position start
		/// of the folder, or null while they are fetched.
		/// </summary>
		public virtual object[] getHeaders(Ticket ticket, string fid, int start, int count)
		{
			lock (this)
			{
				object[] cached = (object[])m_headers.get(fid);
				if (m_refreshFolder)
				{
					m_refreshFolder = false;
					cached = null;
					m_headers.remove(fid);
				}
				if (cached != null)
				{
					Vector all = (Vector)cached[0];
					int total = ((Integer)cached[1]).intValue();
					int end = System.Math.Min(start + count, total);
					Vector page = new Vector();
					bool complete = true;
					for (int i = start; i < end; i++)
					{
						if (i >= all.size() || all.elementAt(i) == null)
						{
							complete = false;
							break;
						}
						page.addElement(all.elementAt(i));
					}
					if (complete)
					{
						ticket.flags |= Ticket.CACHED;
						return new object[] { page, cached[1], cached[2] };
					}
				}
			}
			addJobToQueue(multiService(ticket), this, METHOD_GET_HEADERS, new object[] { fid, new Integer(start), new Integer(count) });
			return null;
		}

		/// <summary>
		/// The message, fetched with at most maxChars of its body, or null while it is fetched.
		/// A cached message with a shorter body than asked is fetched again.
		/// </summary>
		public virtual object[] getEmail(Ticket ticket, string mid, string fid, int maxChars, bool markAsRead)
		{
			object[] mail = (object[])m_emails.get(mid);
			if (mail != null)
			{
				bool more = ((Boolean)mail[IDX_MAIL_MORE]).booleanValue();
				string body = (string)mail[IDX_MAIL_BODY];
				if (!more || (body != null && body.Length >= maxChars))
				{
					ticket.flags |= Ticket.CACHED;
					return mail;
				}
			}
			addJobToQueue(multiService(ticket), this, METHOD_GET_EMAIL, new object[] { mid, fid, new Integer(maxChars) });
			return null;
		}

		/// <summary>
		/// The image attachment scaled by the server to fit width x height, or null while it is
		/// fetched.
		/// </summary>
		public virtual byte[] getImageAttachment(Ticket ticket, string mid, string aid, int width, int height)
		{
			byte[] data = (byte[])DelayedStoreCache.instance().getFromCache(attachmentKey(mid, aid, width, height));
			if (data != null)
			{
				ticket.flags |= Ticket.CACHED;
				return data;
			}
			addJobToQueue(multiService(ticket), this, METHOD_GET_ATTACHMENT, new object[] { mid, aid, new Integer(width), new Integer(height) });
			return null;
		}

		private static string attachmentKey(string mid, string aid, int width, int height)
		{
			return "mail.att." + mid + "." + aid + "." + width + "x" + height;
		}

		/// <summary>
		/// Sends a message from the given sender. fwdMid/fwdFid or replyMid/replyFid name the
		/// message forwarded or answered; captcha is the captcha request answered by the user
		/// (its slot 4 holds the typed code), or null.
		/// </summary>
		public virtual void sendEmail(Ticket ticket, string subject, ContactsManager.ContactItem1 from, Vector to, Vector cc, Vector bcc, string body, string fwdMid, string fwdFid, string replyMid, string replyFid, object[] captcha)
		{
			addNonCancelableJob(this, multiService(ticket), METHOD_SEND_EMAIL, new object[] { subject, from, to, cc, bcc, body, fwdMid, fwdFid, replyMid, replyFid, captcha });
		}

		/// <summary>
		/// Marks a message read or unread at once in the cache; the server learns it with the next
		/// request of pending commands.
		/// </summary>
		public virtual void setRead(Ticket ticket, string mid, string fid, bool read)
		{
			setReadLocally(mid, fid, read);
			addCommand(CodepageMail.AV_MAIL_READ, mid, fid, read ? "1" : "0");
			checkForPendingCommands(ticket, true);
		}

		public virtual void setReadEmails(Vector mids, string fid, bool read)
		{
			for (int i = 0; i < mids.size(); i++)
			{
				string mid = (string)mids.elementAt(i);
				setReadLocally(mid, fid, read);
				addCommand(CodepageMail.AV_MAIL_READ, mid, fid, read ? "1" : "0");
			}
			checkForPendingCommands(Ticket.getTicket(255), true);
		}

		public virtual void moveEmail(string mid, string fid, string targetFid)
		{
			moveLocally(mid, fid, targetFid);
			addCommand(CodepageMail.AV_MAIL_MOVED, mid, fid, targetFid);
			checkForPendingCommands(Ticket.getTicket(255), true);
		}

		public virtual void moveEmails(Vector mids, string fid, string targetFid)
		{
			for (int i = 0; i < mids.size(); i++)
			{
				string mid = (string)mids.elementAt(i);
				moveLocally(mid, fid, targetFid);
				addCommand(CodepageMail.AV_MAIL_MOVED, mid, fid, targetFid);
			}
			checkForPendingCommands(Ticket.getTicket(255), true);
		}

		private void addCommand(int type, string mid, string fid, string value)
		{
			lock (m_pendingCommands)
			{
				m_pendingCommands.addElement(new object[] { new Integer(type), mid, fid, value });
			}
		}

		/// <summary>
		/// Sends the commands not yet confirmed by the server. Returns whether there were any;
		/// with send false it only reports that, and gives the ticket back when there are none.
		/// </summary>
		public virtual bool checkForPendingCommands(Ticket ticket, bool send)
		{
			object[] commands;
			lock (m_pendingCommands)
			{
				if (m_pendingCommands.size() == 0)
				{
					if (!send)
					{
						returnTicket(ticket, TICKET_RC_SUCCESS, null);
					}
					return false;
				}
				commands = new object[m_pendingCommands.size()];
				m_pendingCommands.CopyTo(commands);
			}
			if (send && ticket != null && !ticket.isOffline())
			{
				m_commandsInFlight = true;
				m_commandsSentAt = javaNet.lang.System.currentTimeMillis();
				addNonCancelableJob(this, multiService(ticket), METHOD_COMMANDS, commands);
			}
			return true;
		}

		private void setReadLocally(string mid, string fid, bool read)
		{
			lock (this)
			{
				object[] header = findHeader(mid, fid);
				if (header != null)
				{
					int flags = ((Integer)header[IDX_HEADER_FLAGS]).intValue();
					bool wasUnread = (flags & FLAG_UNREAD) != 0;
					header[IDX_HEADER_FLAGS] = new Integer(read ? flags & ~FLAG_UNREAD : flags | FLAG_UNREAD);
					if (wasUnread == read)
					{
						object[] cached = (object[])m_headers.get(fid);
						int unread = ((Integer)cached[2]).intValue() + (read ? -1 : 1);
						cached[2] = new Integer(System.Math.Max(0, unread));
					}
				}
				object[] mail = (object[])m_emails.get(mid);
				if (mail != null)
				{
					int flags = ((Integer)mail[IDX_MAIL_FLAGS]).intValue();
					mail[IDX_MAIL_FLAGS] = new Integer(read ? flags & ~FLAG_UNREAD : flags | FLAG_UNREAD);
				}
			}
		}

		/// <summary>
		/// Takes the message out of its folder's header cache; the target folder is fetched again
		/// when it is opened.
		/// </summary>
		private void moveLocally(string mid, string fid, string targetFid)
		{
			lock (this)
			{
				object[] cached = (object[])m_headers.get(fid);
				if (cached != null)
				{
					Vector all = (Vector)cached[0];
					for (int i = 0; i < all.size(); i++)
					{
						object[] header = (object[])all.elementAt(i);
						if (header != null && mid.Equals(header[IDX_HEADER_MID]))
						{
							all.removeElementAt(i);
							cached[1] = new Integer(System.Math.Max(0, ((Integer)cached[1]).intValue() - 1));
							if ((((Integer)header[IDX_HEADER_FLAGS]).intValue() & FLAG_UNREAD) != 0)
							{
								cached[2] = new Integer(System.Math.Max(0, ((Integer)cached[2]).intValue() - 1));
							}
							break;
						}
					}
				}
				m_headers.remove(targetFid);
				m_emails.remove(mid);
			}
		}

		private object[] findHeader(string mid, string fid)
		{
			object[] cached = (object[])m_headers.get(fid);
			if (cached == null)
			{
				return null;
			}
			Vector all = (Vector)cached[0];
			for (int i = 0; i < all.size(); i++)
			{
				object[] header = (object[])all.elementAt(i);
				if (header != null && mid.Equals(header[IDX_HEADER_MID]))
				{
					return header;
				}
			}
			return null;
		}

		/// <summary>
		/// The manager's idle work: the read/move commands still pending are sent. Returns true
		/// while that is going on, so the panel's idle processing goes on too.
		/// </summary>
		public virtual bool doIdleCheck()
		{
			if (m_commandsInFlight && javaNet.lang.System.currentTimeMillis() - m_commandsSentAt < COMMANDS_TIMEOUT)
			{
				return true;
			}
			if (!m_initialized || m_serviceDisabled)
			{
				return false;
			}
			return checkForPendingCommands(Ticket.getTicket(13, 0, getListener()), true);
		}

		/// <summary>
		/// Asks the server for the number of unread messages in the inbox. When it has grown, the
		/// inbox headers are fetched again and the ticket (state 17) tells the panel.
		/// </summary>
		public virtual void checkForUnreadMails()
		{
			if (m_serviceDisabled || m_inboxId == null)
			{
				return;
			}
			RallaLin.s_rallalin.m_needToCheckForNewMail = false;
			addNonCancelableJob(this, multiService(Ticket.getTicket(17, 0, getListener())), METHOD_CHECK_UNREAD, new object[] { m_inboxId });
		}

		/// <summary>
		/// Mail goes in the multi-service envelope (addServiceRequest), so its tickets leave the
		/// legacy path that every ticket starts on, as IconManager's do.
		/// </summary>
		private static Ticket multiService(Ticket ticket)
		{
			if (ticket != null)
			{
				ticket.flags &= ~Ticket.LEGACY_PROCESS;
			}
			return ticket;
		}

		private ITicketListener getListener()
		{
			RallaLinWeakReference listener = getDefaultListener();
			return listener == null ? null : (ITicketListener)listener.get();
		}

		/// <summary>
		/// Keeps a value for the store and writes it with the next persistDelayedStore, so a value
		/// changed on every screen does not cost a store write each time.
		/// </summary>
		public virtual void storeDelayed(string key, Long value, int flags)
		{
			lock (m_delayed)
			{
				m_delayed.put(key, new object[] { value, new Integer(flags) });
			}
		}

		public virtual void persistDelayedStore()
		{
			lock (m_delayed)
			{
				Enumeration e = m_delayed.keys();
				while (e.hasMoreElements())
				{
					string key = (string)e.nextElement();
					object[] entry = (object[])m_delayed.get(key);
					StorageManager.storeDataObject_NE(key, entry[0], ((Integer)entry[1]).intValue());
				}
				m_delayed.clear();
			}
		}

		public override void freeResources(int flags)
		{
			lock (this)
			{
				m_headers.clear();
				m_emails.clear();
			}
		}

		public override void startQuery(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(CodepageMail.T_MAIL_QUERY);
			serializer.attribute(CodepageMail.AN_MAIL_ID, "" + (this.id++));
			serializer.attribute(CodepageMail.AN_MAIL_TIMESTAMP, timestamp);
			serializer.attribute(CodepageMail.AN_MAIL_TYPE, type);
		}

		public override void startCommand(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(CodepageMail.T_MAIL_COMMAND);
			serializer.attribute(CodepageMail.AN_MAIL_TYPE, type);
		}

		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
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
				case METHOD_INITIALIZE:
					startQuery(CodepageMail.AV_MAIL_FOLDERS, serializer);
					serializer.endTag();
					startQuery(CodepageMail.AV_MAIL_LISTACCOUNTS, serializer);
					serializer.endTag();
					break;
				case METHOD_GET_HEADERS:
					startQuery(CodepageMail.AV_MAIL_MESSAGELISTINFOLDER, serializer);
					serializer.stringTag(CodepageMail.T_MAIL_FID, (string)p[0]);
					serializer.stringTag(CodepageMail.T_MAIL_STARTINDEX, p[1].ToString());
					serializer.stringTag(CodepageMail.T_MAIL_COUNT, p[2].ToString());
					serializer.endTag();
					break;
				case METHOD_GET_EMAIL:
					startQuery(CodepageMail.AV_MAIL_MESSAGEDETAILS, serializer);
					serializer.stringTag(CodepageMail.T_MAIL_MID, (string)p[0]);
					serializer.stringTag(CodepageMail.T_MAIL_FID, (string)p[1]);
					serializer.stringTag(CodepageMail.T_MAIL_SIZE, p[2].ToString());
					serializer.endTag();
					break;
				case METHOD_GET_ATTACHMENT:
					startQuery(CodepageMail.AV_MAIL_ATTACHMENT, serializer);
					serializer.stringTag(CodepageMail.T_MAIL_MID, (string)p[0]);
					serializer.startTag(CodepageMail.T_MAIL_ITEM);
					serializer.attribute(CodepageMail.AN_MAIL_AID, (string)p[1]);
					serializer.endTag();
					serializer.startTag(CodepageMail.T_MAIL_RESOLUTION);
					serializer.stringTag(CodepageMail.T_MAIL_X, p[2].ToString());
					serializer.stringTag(CodepageMail.T_MAIL_Y, p[3].ToString());
					serializer.endTag();
					serializer.endTag();
					break;
				case METHOD_SEND_EMAIL:
					serializeSend(serializer, p);
					break;
				case METHOD_COMMANDS:
					startQuery(CodepageMail.AV_MAIL_COMMANDS, serializer);
					serializer.startTag(CodepageMail.T_MAIL_COMMANDS);
					for (int i = 0; i < p.Length; i++)
					{
						object[] command = (object[])p[i];
						startCommand(((Integer)command[0]).intValue(), serializer);
						serializer.stringTag(CodepageMail.T_MAIL_MID, (string)command[1]);
						serializer.stringTag(CodepageMail.T_MAIL_FID, (string)command[2]);
						serializer.stringTag(((Integer)command[0]).intValue() == CodepageMail.AV_MAIL_MOVED ? CodepageMail.T_MAIL_NFID : CodepageMail.T_MAIL_VALUE, (string)command[3]);
						serializer.endTag();
					}
					serializer.endTag();
					serializer.endTag();
					break;
				case METHOD_CHECK_UNREAD:
					startQuery(CodepageMail.AV_MAIL_CHECKFORUNREAD, serializer);
					serializer.stringTag(CodepageMail.T_MAIL_FID, (string)p[0]);
					serializer.endTag();
					break;
				default:
					return null;
			}
			serializer.endDocument();
			serializer.flush();
			return os.toByteArray();
		}

		private void serializeSend(WbxmlSerializer serializer, object[] p)
		{
			startQuery(CodepageMail.AV_MAIL_COMMANDS, serializer);
			serializer.startTag(CodepageMail.T_MAIL_COMMANDS);
			startCommand(CodepageMail.AV_MAIL_MAIL, serializer);
			ContactsManager.ContactItem1 from = (ContactsManager.ContactItem1)p[1];
			if (from != null)
			{
				serializeAddress(serializer, CodepageMail.T_MAIL_FROM, from);
			}
			serializeAddressList(serializer, CodepageMail.T_MAIL_TOLIST, (Vector)p[2]);
			serializeAddressList(serializer, CodepageMail.T_MAIL_CCLIST, (Vector)p[3]);
			serializeAddressList(serializer, CodepageMail.T_MAIL_BCCLIST, (Vector)p[4]);
			serializer.stringTag(CodepageMail.T_MAIL_SUBJECT, p[0] == null ? "" : (string)p[0]);
			serializer.stringTag(CodepageMail.T_MAIL_BODY, p[5] == null ? "" : (string)p[5]);
			if (p[6] != null)
			{
				serializer.startTag(CodepageMail.T_MAIL_FORWARD);
				serializer.attribute(CodepageMail.AN_MAIL_MID, (string)p[6]);
				serializer.attribute(CodepageMail.AN_MAIL_FID, (string)p[7]);
				serializer.endTag();
			}
			if (p[8] != null)
			{
				serializer.startTag(CodepageMail.T_MAIL_REPLY);
				serializer.attribute(CodepageMail.AN_MAIL_MID, (string)p[8]);
				serializer.attribute(CodepageMail.AN_MAIL_FID, (string)p[9]);
				serializer.endTag();
			}
			object[] captcha = (object[])p[10];
			if (captcha != null)
			{
				serializer.startTag(CodepageMail.T_MAIL_ANSWER);
				serializer.attribute(CodepageMail.AN_MAIL_ID, (string)captcha[1]);
				serializer.text(captcha[4] == null ? "" : captcha[4].ToString());
				serializer.endTag();
			}
			serializer.endTag();
			serializer.endTag();
			serializer.endTag();
		}

		private static void serializeAddressList(WbxmlSerializer serializer, int tag, Vector contacts)
		{
			if (Util.isEmpty(contacts))
			{
				return;
			}
			serializer.startTag(tag);
			for (int i = 0; i < contacts.size(); i++)
			{
				serializeAddress(serializer, CodepageMail.T_MAIL_ADDRESS, contacts.elementAt(i));
			}
			serializer.endTag();
		}

		private static void serializeAddress(WbxmlSerializer serializer, int tag, object contact)
		{
			serializer.startTag(tag);
			if (contact is ContactsManager.ContactItem1)
			{
				string name = ((ContactsManager.ContactItem1)contact).getDisplayName();
				if (name != null)
				{
					serializer.attribute(CodepageMail.AN_MAIL_NAME, name);
				}
			}
			serializer.text(ContactsManager.getMailAddress(contact));
			serializer.endTag();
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
				switch (job.jobID)
				{
					case METHOD_INITIALIZE:
						parseInitialize(parser);
						break;
					case METHOD_GET_HEADERS:
						parseHeaders(parser, job.jobParams);
						break;
					case METHOD_GET_EMAIL:
						parseEmail(parser, (string)job.jobParams[1]);
						break;
					case METHOD_GET_ATTACHMENT:
						parseAttachment(parser, job.jobParams);
						break;
					case METHOD_SEND_EMAIL:
						if (parseSendResult(parser))
						{
							status = TICKET_RC_CAPTCHAREQUEST;
						}
						break;
					case METHOD_COMMANDS:
						skipToEnd(parser);
						lock (m_pendingCommands)
						{
							for (int i = 0; i < job.jobParams.Length; i++)
							{
								m_pendingCommands.removeElement(job.jobParams[i]);
							}
						}
						break;
					case METHOD_CHECK_UNREAD:
						if (!parseUnread(parser, (string)job.jobParams[0]))
						{
							status = TICKET_RC_CANCELED;
						}
						break;
				}
			}
			catch (CommunicationException e)
			{
				status = (e.getStatus() == STATUS_TEMPORARY) ? TICKET_RC_SERVER_ERROR_TEMPORARY : TICKET_RC_SERVER_ERROR_PERMANENT;
				message = e.Message;
			}
			if (job.jobID == METHOD_COMMANDS)
			{
				m_commandsInFlight = false;
			}
			if (job.isCanceled())
			{
				status = TICKET_RC_CANCELED;
			}
			returnTicket(job, status, message);
		}

		private static void skipToEnd(WbxmlParser parser)
		{
			while (nextHandleErrors(parser) != WbxmlParser.END_DOCUMENT)
			{
			}
		}

		private static string attribute(WbxmlParser parser, int attr)
		{
			return parser.findAttributeValueString(attr);
		}

		private static Integer parseInteger(string text)
		{
			try
			{
				return new Integer(text == null ? 0 : Integer.parseInt(text.Trim()));
			}
			catch (System.FormatException)
			{
				return new Integer(0);
			}
		}

		private void parseInitialize(WbxmlParser parser)
		{
			Hashtable folders = new Hashtable();
			Vector addresses = new Vector();
			ContactsManager.ContactItem1 defaultAddress = null;
			string inbox = null;
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt != WbxmlParser.START_TAG)
				{
					continue;
				}
				switch (parser.getName())
				{
					case CodepageMail.T_MAIL_FOLDER:
						{
							string fid = attribute(parser, CodepageMail.AN_MAIL_FID);
							string type = attribute(parser, CodepageMail.AN_MAIL_TYPE);
							string total = attribute(parser, CodepageMail.AN_MAIL_TOTAL);
							string unread = attribute(parser, CodepageMail.AN_MAIL_UNREAD);
							string name = parser.nextText();
							folders.put(fid, new object[] { name, type, parseInteger(total), parseInteger(unread) });
							if ("inbox".Equals(type))
							{
								inbox = fid;
							}
						}
						break;
					case CodepageMail.T_MAIL_ADDRESS:
						{
							bool isDefault = "1".Equals(attribute(parser, CodepageMail.AN_MAIL_DEFAULT));
							string name = attribute(parser, CodepageMail.AN_MAIL_NAME);
							string email = parser.nextText();
							ContactsManager.ContactItem1 item = ContactsManager.createContactItem(name, null, null, null, email);
							addresses.addElement(item);
							if (isDefault || defaultAddress == null)
							{
								defaultAddress = item;
							}
						}
						break;
				}
			}
			lock (this)
			{
				m_folders = folders;
				m_inboxId = inbox;
				m_emailAddresses = addresses;
				m_defaultAddress = defaultAddress;
				m_initialized = true;
			}
		}

		private void parseHeaders(WbxmlParser parser, object[] p)
		{
			string fid = (string)p[0];
			int start = ((Integer)p[1]).intValue();
			Vector page = new Vector();
			Integer total = null;
			Integer unread = null;
			object[] header = null;
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt == WbxmlParser.START_TAG)
				{
					switch (parser.getName())
					{
						case CodepageMail.T_MAIL_TOTAL:
							total = parseInteger(parser.nextText());
							break;
						case CodepageMail.T_MAIL_UNREAD:
							unread = parseInteger(parser.nextText());
							break;
						case CodepageMail.T_MAIL_MESSAGE:
							header = new object[HEADER_LENGTH];
							header[IDX_HEADER_MID] = attribute(parser, CodepageMail.AN_MAIL_MID);
							header[IDX_HEADER_FID] = fid;
							header[IDX_HEADER_FLAGS] = new Integer(0);
							break;
						case CodepageMail.T_MAIL_SUBJECT:
							header[IDX_HEADER_SUBJECT] = parser.nextText();
							break;
						case CodepageMail.T_MAIL_FROM:
							header[IDX_HEADER_NAME] = attribute(parser, CodepageMail.AN_MAIL_NAME);
							header[IDX_HEADER_ADDRESS] = parser.nextText();
							break;
						case CodepageMail.T_MAIL_DATE:
							header[IDX_HEADER_DATE] = parser.nextText();
							break;
						case CodepageMail.T_MAIL_STATE:
							header[IDX_HEADER_FLAGS] = parseInteger(parser.nextText());
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG && parser.getName() == CodepageMail.T_MAIL_MESSAGE && header != null)
				{
					page.addElement(header);
					header = null;
				}
			}
			lock (this)
			{
				object[] cached = (object[])m_headers.get(fid);
				if (cached == null)
				{
					cached = new object[] { new Vector(), new Integer(0), new Integer(0) };
					m_headers.put(fid, cached);
				}
				Vector all = (Vector)cached[0];
				for (int i = 0; i < page.size(); i++)
				{
					int pos = start + i;
					while (all.size() <= pos)
					{
						all.addElement(null);
					}
					all.setElementAt(page.elementAt(i), pos);
				}
				cached[1] = total != null ? total : new Integer(System.Math.Max(((Integer)cached[1]).intValue(), start + page.size()));
				if (unread != null)
				{
					cached[2] = unread;
					if (fid.Equals(m_inboxId))
					{
						m_lastUnread = unread.intValue();
					}
				}
			}
		}

		private void parseEmail(WbxmlParser parser, string fid)
		{
			object[] mail = new object[MAIL_LENGTH];
			mail[IDX_MAIL_FID] = fid;
			mail[IDX_MAIL_FLAGS] = new Integer(0);
			mail[IDX_MAIL_TO] = new Vector();
			mail[IDX_MAIL_CC] = new Vector();
			mail[IDX_MAIL_BODY] = "";
			mail[IDX_MAIL_MORE] = Boolean.FALSE;
			mail[IDX_MAIL_ATTACHMENTS] = new Vector();
			Vector recipients = null;
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt != WbxmlParser.START_TAG)
				{
					continue;
				}
				switch (parser.getName())
				{
					case CodepageMail.T_MAIL_MESSAGE:
						mail[IDX_MAIL_MID] = attribute(parser, CodepageMail.AN_MAIL_MID);
						break;
					case CodepageMail.T_MAIL_FROM:
						mail[IDX_MAIL_NAME] = attribute(parser, CodepageMail.AN_MAIL_NAME);
						mail[IDX_MAIL_ADDRESS] = parser.nextText();
						break;
					case CodepageMail.T_MAIL_DATE:
						mail[IDX_MAIL_DATE] = parser.nextText();
						break;
					case CodepageMail.T_MAIL_SUBJECT:
						mail[IDX_MAIL_SUBJECT] = parser.nextText();
						break;
					case CodepageMail.T_MAIL_STATE:
						mail[IDX_MAIL_FLAGS] = parseInteger(parser.nextText());
						break;
					case CodepageMail.T_MAIL_DELIVEREDTO:
						mail[IDX_MAIL_DELIVEREDTO] = ContactsManager.createContactItem(null, null, null, null, parser.nextText());
						break;
					case CodepageMail.T_MAIL_TOLIST:
						recipients = (Vector)mail[IDX_MAIL_TO];
						break;
					case CodepageMail.T_MAIL_CCLIST:
						recipients = (Vector)mail[IDX_MAIL_CC];
						break;
					case CodepageMail.T_MAIL_ADDRESS:
						{
							string name = attribute(parser, CodepageMail.AN_MAIL_NAME);
							string address = parser.nextText();
							if (recipients != null)
							{
								recipients.addElement(new object[] { name, address });
							}
							else
							{
								mail[IDX_MAIL_REPLYTO] = address;
							}
						}
						break;
					case CodepageMail.T_MAIL_BODY:
						mail[IDX_MAIL_MORE] = "1".Equals(attribute(parser, CodepageMail.AN_MAIL_MORE)) ? Boolean.TRUE : Boolean.FALSE;
						mail[IDX_MAIL_BODY] = parser.nextText();
						recipients = null;
						break;
					case CodepageMail.T_MAIL_ITEM:
						{
							string aid = attribute(parser, CodepageMail.AN_MAIL_AID);
							string name = attribute(parser, CodepageMail.AN_MAIL_NAME);
							string type = attribute(parser, CodepageMail.AN_MAIL_TYPE);
							((Vector)mail[IDX_MAIL_ATTACHMENTS]).addElement(new object[] { aid, name, type == null ? "" : type, mail[IDX_MAIL_MID], aid });
						}
						break;
				}
			}
			if (mail[IDX_MAIL_MID] != null)
			{
				m_emails.put(mail[IDX_MAIL_MID], mail);
			}
		}

		private void parseAttachment(WbxmlParser parser, object[] p)
		{
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt == WbxmlParser.START_TAG && parser.getName() == CodepageMail.T_MAIL_BINARY)
				{
					byte[] data = parser.nextBytes();
					DelayedStoreCache.instance().putIntoCache(attachmentKey((string)p[0], (string)p[1], ((Integer)p[2]).intValue(), ((Integer)p[3]).intValue()), data);
				}
			}
		}

		/// <summary>
		/// True when the server wants a captcha answered first; m_captchaRequest then holds
		/// {image URL, captcha id, null, null, answer}.
		/// </summary>
		private bool parseSendResult(WbxmlParser parser)
		{
			bool captcha = false;
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt == WbxmlParser.START_TAG && parser.getName() == CodepageMail.T_MAIL_RESULT
					&& parser.findAttributeValue(CodepageMail.AN_MAIL_TYPE) == CodepageMail.AV_MAIL_CAPTCHA_REQUEST)
				{
					captcha = true;
					m_captchaRequest = new object[] { attribute(parser, CodepageMail.AN_MAIL_URL), attribute(parser, CodepageMail.AN_MAIL_ID), null, null, null };
				}
			}
			if (!captcha)
			{
				lock (this)
				{
					m_headers.remove(getFidByType("sent"));
				}
			}
			return captcha;
		}

		/// <summary>
		/// Stores the inbox unread count. Returns whether it grew beyond the cached inbox's count
		/// (which a message read or moved there lowers); the inbox headers are then fetched again
		/// on the next getHeaders.
		/// </summary>
		private bool parseUnread(WbxmlParser parser, string fid)
		{
			int unread = -1;
			int evt;
			while ((evt = nextHandleErrors(parser)) != WbxmlParser.END_DOCUMENT)
			{
				if (evt == WbxmlParser.START_TAG && parser.getName() == CodepageMail.T_MAIL_UNREAD)
				{
					unread = parseInteger(parser.nextText()).intValue();
				}
			}
			object[] cached = (object[])m_headers.get(fid);
			int last = cached != null ? ((Integer)cached[2]).intValue() : m_lastUnread;
			bool grown = unread > last && last >= 0;
			if (unread >= 0)
			{
				m_lastUnread = unread;
			}
			if (grown)
			{
				lock (this)
				{
					m_headers.remove(fid);
				}
			}
			return grown;
		}

		public override void stateChanged(Ticket ticket, int status)
		{
			returnTicket(ticket, 0, null);
		}
	}
}
