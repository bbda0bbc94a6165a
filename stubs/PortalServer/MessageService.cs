// Stand-in for the lost server of 007_comyahoogo: the messenger (api message, MessengerManager).
// Each device, or the portal ID it is signed in with (its Y cookie's), is one messenger user, kept
// in memory while the stand-in runs. Its buddies and their
// presence come from data/messenger_buddies.txt; who exists at all is the address book
// (ContactsService.Book, the YID field), the buddy list and the accounts.
//   sign in, set presence: the user's own presence and custom text are kept; the answer carries the
//     presence (and status text) of every buddy, which the client writes into its address book.
//   get messages (the heartbeat): the messages waiting for the user, and the buddies' presence.
//   send message: kept in the user's archive; a buddy who is not offline answers with the answer
//     of its data line, %s being the text sent, and the answer waits for the next heartbeat (a
//     message to an account waits for that account's). A
//     recipient who does not exist: a permanent error, code 3; signed out: the login tag (offline).
//   buddy commands: add (an unknown id: error 3, a buddy already: error 10), block, accept, deny.
//   delete archive: of one buddy or of all.
//   photo offers and transfers: the recipient must exist (error 3). An account of
//     data/login_accounts.txt (the user of the clients signed in with it) gets the
//     offer (photo name and size), the answer (accept or decline) and the transfer (the address of
//     the uploaded photo) with its next heartbeat; a buddy of the data who is not offline and
//     answers messages accepts an offer at once. An uploaded photo is kept under a signature of
//     its own; the util service answers its address with its picture.
//   buddy requests: an add of an account (not yet asking for the user) is its request, an accept
//     or deny its answer, delivered the same way.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class MessageService
	{
		private class Buddy
		{
			public string Yid;
			public int Presence;
			public string Text;
			public string Answer;
		}

		private class User
		{
			public bool SignedIn;
			public int Presence = CodepageMessage.AV_MESSAGE_OFFLINE;
			public string Text;
			public List<string> Buddies = new List<string>();
			public List<string> Blocked = new List<string>();
			// waiting for the next heartbeat
			public List<Note> Inbox = new List<Note>();
			// every message sent and answered: {buddy, from, text}
			public List<string[]> Archive = new List<string[]>();
		}

		/// <summary>A message, buddy request or photo offer, answer or transfer for a user.</summary>
		private class Note
		{
			public int Kind = CodepageMessage.AV_MESSAGE_SEND_MESSAGE;
			public string From, Text, Stamp = "" + DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			public int Action = -1;
			// the photo tag's attributes and their values
			public int[] Photo;
			public string[] Values;
		}

		private static readonly Dictionary<string, Buddy> s_buddies = loadBuddies();
		private static readonly Dictionary<string, User> s_users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
		// uploaded photos by signature: {file name, bytes}
		private static readonly Dictionary<string, object[]> s_photos = new Dictionary<string, object[]>();
		private const string PHOTO_PATH = "/messenger/photo/";

		private static Dictionary<string, Buddy> loadBuddies()
		{
			Dictionary<string, Buddy> result = new Dictionary<string, Buddy>(StringComparer.OrdinalIgnoreCase);
			foreach (string[] r in Data.records("messenger_buddies.txt"))
			{
				Buddy b = new Buddy();
				b.Yid = r[0];
				b.Presence = presence(r[1]);
				b.Text = r.Length > 2 && r[2].Length > 0 ? r[2] : null;
				b.Answer = r.Length > 3 && r[3].Length > 0 ? r[3] : null;
				result[b.Yid] = b;
			}
			return result;
		}

		private static int presence(string name)
		{
			switch (name)
			{
				case "available":
					return CodepageMessage.AV_MESSAGE_PRESENCE_AVAILABLE;
				case "busy":
					return CodepageMessage.AV_MESSAGE_PRESENCE_BUSY;
				case "idle":
					return CodepageMessage.AV_MESSAGE_PRESENCE_IDLE;
				default:
					return CodepageMessage.AV_MESSAGE_OFFLINE;
			}
		}

		private static User user(string device)
		{
			User u;
			if (!s_users.TryGetValue(device ?? "", out u))
			{
				u = new User();
				u.Buddies.AddRange(s_buddies.Keys);
				s_users[device ?? ""] = u;
			}
			return u;
		}

		/// <summary>Whether the id is someone: a buddy of the data or a YID of the address book.</summary>
		private static bool exists(string yid)
		{
			if (yid == null)
			{
				return false;
			}
			if (s_buddies.ContainsKey(yid) || Login.account(yid) != null)
			{
				return true;
			}
			lock (ContactsService.Book)
			{
				return ContactsService.findYid(yid) != null;
			}
		}

		/// <summary>The user of an account, or null for someone who is no account.</summary>
		private static User account(string yid)
		{
			string[] a = Login.account(yid);
			return a == null ? null : user(a[0]);
		}

		/// <summary>The picture of an uploaded photo at its address, fitted into w by h; null for another address.</summary>
		public static byte[] photo(string url, int w, int h)
		{
			int at = url == null ? -1 : url.IndexOf(PHOTO_PATH);
			object[] photo;
			lock (s_users)
			{
				if (at < 0 || !s_photos.TryGetValue(url.Substring(at + PHOTO_PATH.Length), out photo))
				{
					return null;
				}
			}
			using (Image source = Image.FromStream(new MemoryStream((byte[]) photo[1])))
			{
				double scale = Math.Min(1.0, Math.Min((double) w / source.Width, (double) h / source.Height));
				using (Bitmap target = new Bitmap(source, Math.Max(1, (int) (source.Width * scale)), Math.Max(1, (int) (source.Height * scale))))
				using (MemoryStream os = new MemoryStream())
				{
					target.Save(os, ImageFormat.Jpeg);
					return os.ToArray();
				}
			}
		}

		/// <summary>The reply's error tag, as AbstractManager.checkErrorCode reads it.</summary>
		private static byte[] error(int code, string message)
		{
			return Wbxml.document(s =>
			{
				s.startTag(CodepageMessage.T_MESSAGE_RESULT);
				s.startTag(CodepageAll.T_ALL_ERROR);
				s.attribute(CodepageAll.AN_ALL_CODE, 1); // type: permanent
				s.attribute(CodepageAll.AN_ALL_ID, "" + code);
				s.text(message);
				s.endTag();
				s.endTag();
			});
		}

		[Api("message")]
		public static byte[] message(ServiceCall call)
		{
			int method = -1;
			int status = -1;
			int command = -1, action = -1;
			string statusText = null, to = null, text = null, yid = null, signature = null, size = null, name = null;
			byte[] data = null;
			WbxmlParser p = call.parser();
			int e;
			while ((e = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (e != WbxmlParser.START_TAG)
				{
					continue;
				}
				switch (p.getName())
				{
					case CodepageMessage.T_MESSAGE_QUERY:
						method = p.findAttributeValue(CodepageMessage.AN_MESSAGE_TYPE);
						break;
					case CodepageMessage.T_MESSAGE_COMMAND:
						command = p.findAttributeValue(CodepageMessage.AN_MESSAGE_TYPE);
						break;
					case CodepageMessage.T_MESSAGE_PRESENCE:
						status = p.findAttributeValue(CodepageMessage.AN_MESSAGE_STATUS);
						statusText = p.nextText();
						break;
					case CodepageMessage.T_MESSAGE_TO:
						to = p.nextText();
						break;
					case CodepageMessage.T_MESSAGE_DATA:
						text = p.nextText();
						break;
					case CodepageMessage.T_MESSAGE_YID:
						yid = p.nextText();
						break;
					case CodepageMessage.T_MESSAGE_ACTION:
						action = p.findAttributeValue(CodepageMessage.AN_MESSAGE_TYPE);
						break;
					case CodepageMessage.T_MESSAGE_PHOTO:
						signature = p.findAttributeValueString(CodepageMessage.AN_MESSAGE_SIGNATURE);
						size = p.findAttributeValueString(CodepageMessage.AN_MESSAGE_FILESIZE);
						name = p.findAttributeValueString(CodepageMessage.AN_MESSAGE_FILENAME);
						if (p.next() == WbxmlParser.OPAQUE)
						{
							data = p.getBytes();
						}
						break;
				}
			}

			List<Note> deliver = new List<Note>();
			bool loggedOut = false;
			string me = Accounts.portalId(call) ?? call.DeviceId;
			string uploaded = null;
			User u;
			lock (s_users)
			{
				u = user(me);
				User peer = account(to ?? yid);
				switch (method)
				{
					case CodepageMessage.AV_MESSAGE_SIGN_IN:
					case CodepageMessage.AV_MESSAGE_SET_PRESENCE:
						u.SignedIn = true;
						u.Presence = status;
						u.Text = statusText;
						break;
					case CodepageMessage.AV_MESSAGE_SIGN_OUT:
						u.SignedIn = false;
						u.Presence = CodepageMessage.AV_MESSAGE_OFFLINE;
						break;
					case CodepageMessage.AV_MESSAGE_GET_MESSAGES:
						loggedOut = !u.SignedIn;
						deliver.AddRange(u.Inbox);
						u.Inbox.Clear();
						break;
					case CodepageMessage.AV_MESSAGE_SEND_MESSAGE:
						if (!u.SignedIn)
						{
							loggedOut = true;
							break;
						}
						if (!exists(to))
						{
							return error(3, to + " does not exist");
						}
						u.Archive.Add(new string[] { to, null, text });
						Buddy b;
						if (u.Buddies.Contains(to) && s_buddies.TryGetValue(to, out b) && b.Answer != null && b.Presence != CodepageMessage.AV_MESSAGE_OFFLINE)
						{
							string answer = b.Answer.Replace("%s", text);
							u.Inbox.Add(new Note { From = b.Yid, Text = answer });
							u.Archive.Add(new string[] { to, b.Yid, answer });
						}
						else if (peer != null)
						{
							peer.Inbox.Add(new Note { From = me, Text = text });
						}
						break;
					case CodepageMessage.AV_MESSAGE_COMMANDS:
						if (!exists(yid))
						{
							return error(3, yid + " does not exist");
						}
						if (command == CodepageMessage.AV_MESSAGE_ADD_BUDDY)
						{
							if (u.Buddies.Contains(yid))
							{
								return error(10, yid + " is already a buddy");
							}
							u.Buddies.Add(yid);
							u.Blocked.Remove(yid);
							// an account asking for this user already has its answer
							if (peer != null && !peer.Buddies.Contains(me))
							{
								peer.Inbox.Add(new Note { Kind = CodepageMessage.AV_MESSAGE_AUTHORIZATION_REQUEST, From = me });
							}
						}
						else if ((command == CodepageMessage.AV_MESSAGE_ACCEPT_BUDDY || command == CodepageMessage.AV_MESSAGE_DENY_BUDDY) && peer != null && peer.Buddies.Contains(me))
						{
							// accepted: no text (the client says the user was added); denied: the text the client shows after its name
							peer.Inbox.Add(new Note { Kind = CodepageMessage.AV_MESSAGE_AUTHORIZATION_RESPONSE, From = me, Text = command == CodepageMessage.AV_MESSAGE_DENY_BUDDY ? "" : null });
							if (command == CodepageMessage.AV_MESSAGE_DENY_BUDDY)
							{
								peer.Buddies.Remove(me);
							}
						}
						else if (command == CodepageMessage.AV_MESSAGE_BLOCK_USER)
						{
							u.Buddies.Remove(yid);
							u.Blocked.Add(yid);
						}
						break;
					case CodepageMessage.AV_MESSAGE_DEL_ARCHIVE:
						u.Archive.RemoveAll(m => yid == null || m[0].Equals(yid, StringComparison.OrdinalIgnoreCase));
						break;
					case CodepageMessage.AV_MESSAGE_PHOTO:
						uploaded = "m" + (s_photos.Count + 1) + "x" + data.Length;
						s_photos[uploaded] = new object[] { name, data };
						break;
					default:
						// the photo offers and transfers name their recipient in the to tag
						if (to != null && !exists(to))
						{
							return error(3, to + " does not exist");
						}
						Buddy contact;
						if (method == CodepageMessage.AV_MESSAGE_PHOTO_INVITE_REQUEST && peer != null)
						{
							// the offer's id is the photo's signature, which names the photo
							peer.Inbox.Add(new Note { Kind = method, From = me, Text = signature, Photo = new int[] { CodepageMessage.AN_MESSAGE_FILENAME, CodepageMessage.AN_MESSAGE_FILESIZE }, Values = new string[] { signature, size } });
						}
						else if (method == CodepageMessage.AV_MESSAGE_PHOTO_INVITE_REQUEST && s_buddies.TryGetValue(to, out contact) && contact.Answer != null && contact.Presence != CodepageMessage.AV_MESSAGE_OFFLINE)
						{
							u.Inbox.Add(new Note { Kind = CodepageMessage.AV_MESSAGE_PHOTO_INVITE_RESPONSE, From = contact.Yid, Text = signature, Action = CodepageMessage.AV_MESSAGE_ACTION_ACCEPT });
						}
						else if (method == CodepageMessage.AV_MESSAGE_PHOTO_INVITE_RESPONSE && peer != null)
						{
							peer.Inbox.Add(new Note { Kind = method, From = me, Text = signature, Action = action });
						}
						else if (method == CodepageMessage.AV_MESSAGE_PHOTO_TRANSFER && action == CodepageMessage.AV_MESSAGE_ACTION_INVITE && peer != null && signature != null && s_photos.ContainsKey(signature))
						{
							string url = "http://" + (call.Request.header("Host") ?? call.Request.Host) + PHOTO_PATH + signature;
							peer.Inbox.Add(new Note { Kind = method, From = me, Photo = new int[] { CodepageMessage.AN_MESSAGE_URL, CodepageMessage.AN_MESSAGE_SIGNATURE, CodepageMessage.AN_MESSAGE_FILENAME }, Values = new string[] { url, signature, (string) s_photos[signature][0] } });
						}
						break;
				}
			}

			List<string> buddies;
			lock (s_users)
			{
				buddies = new List<string>(u.Buddies);
			}
			return Wbxml.document(s =>
			{
				s.startTag(CodepageMessage.T_MESSAGE_RESULT);
				if (loggedOut)
				{
					s.startTag(CodepageMessage.T_MESSAGE_LOGIN);
					s.attribute(CodepageMessage.AN_MESSAGE_STATUS, CodepageMessage.AV_MESSAGE_OFFLINE);
					s.attribute(CodepageMessage.AN_MESSAGE_TYPE, CodepageMessage.AV_MESSAGE_LOGIN_PROMPT);
					s.attribute(CodepageMessage.AN_MESSAGE_CODE, "1");
					s.endTag();
				}
				else if (method != CodepageMessage.AV_MESSAGE_SIGN_OUT)
				{
					if (uploaded != null)
					{
						s.startTag(CodepageMessage.T_MESSAGE_PHOTO);
						s.attribute(CodepageMessage.AN_MESSAGE_SIGNATURE, uploaded);
						s.endTag();
					}
					foreach (Note m in deliver)
					{
						s.startTag(CodepageMessage.T_MESSAGE_MESSAGE);
						s.attribute(CodepageMessage.AN_MESSAGE_TYPE, m.Kind);
						s.attribute(CodepageMessage.AN_MESSAGE_TIMESTAMP, m.Stamp);
						s.stringTag(CodepageMessage.T_MESSAGE_FROM, m.From);
						if (m.Text != null)
						{
							s.stringTag(CodepageMessage.T_MESSAGE_DATA, m.Text);
						}
						if (m.Action != -1)
						{
							s.startTag(CodepageMessage.T_MESSAGE_ACTION);
							s.attribute(CodepageMessage.AN_MESSAGE_TYPE, m.Action);
							s.endTag();
						}
						if (m.Photo != null)
						{
							s.startTag(CodepageMessage.T_MESSAGE_PHOTO);
							for (int i = 0; i < m.Photo.Length; i++)
							{
								s.attribute(m.Photo[i], m.Values[i] ?? "");
							}
							s.endTag();
						}
						s.endTag();
					}
					foreach (string id in buddies)
					{
						Buddy b;
						s_buddies.TryGetValue(id, out b);
						int presence = b != null ? b.Presence : CodepageMessage.AV_MESSAGE_OFFLINE;
						string status = b != null ? b.Text : null;
						User other;
						lock (s_users)
						{
							// an account: as it is signed in
							if (b == null && s_users.TryGetValue(id, out other) && other.SignedIn)
							{
								presence = other.Presence;
								status = other.Text;
							}
						}
						s.startTag(CodepageMessage.T_MESSAGE_PRESENCE);
						s.attribute(CodepageMessage.AN_MESSAGE_ID, id);
						s.attribute(CodepageMessage.AN_MESSAGE_STATUS, presence);
						if (status != null)
						{
							s.text(status);
						}
						s.endTag();
					}
				}
				s.endTag();
			});
		}
	}
}
