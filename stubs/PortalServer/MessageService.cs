// Stand-in for the lost server of 007_comyahoogo: the messenger (api message, MessengerManager).
// Each device is one messenger user, kept in memory while the stand-in runs. Its buddies and their
// presence come from data/messenger_buddies.txt; who exists at all is the address book
// (ContactsService.Book, the YID field) and the buddy list.
//   sign in, set presence: the user's own presence and custom text are kept; the answer carries the
//     presence (and status text) of every buddy, which the client writes into its address book.
//   get messages (the heartbeat): the messages waiting for the user, and the buddies' presence.
//   send message: kept in the user's archive; a buddy who is not offline answers with the answer
//     of its data line, %s being the text sent, and the answer waits for the next heartbeat. A
//     recipient who does not exist: a permanent error, code 3; signed out: the login tag (offline).
//   buddy commands: add (an unknown id: error 3, a buddy already: error 10), block, accept, deny.
//   delete archive: of one buddy or of all.
//   photo offers and transfers: the recipient must exist (error 3); nothing else is kept.
using System;
using System.Collections.Generic;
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
			// waiting for the next heartbeat: {from, text, seconds}
			public List<string[]> Inbox = new List<string[]>();
			// every message sent and answered: {buddy, from, text}
			public List<string[]> Archive = new List<string[]>();
		}

		private static readonly Dictionary<string, Buddy> s_buddies = loadBuddies();
		private static readonly Dictionary<string, User> s_users = new Dictionary<string, User>();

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
			if (s_buddies.ContainsKey(yid))
			{
				return true;
			}
			lock (ContactsService.Book)
			{
				return ContactsService.findYid(yid) != null;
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
			int command = -1;
			string statusText = null, to = null, text = null, yid = null;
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
				}
			}

			List<string[]> deliver = new List<string[]>();
			bool loggedOut = false;
			User u;
			lock (s_users)
			{
				u = user(call.DeviceId);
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
							u.Inbox.Add(new string[] { b.Yid, answer, "" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
							u.Archive.Add(new string[] { to, b.Yid, answer });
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
					default:
						// the photo offers and transfers name their recipient in the to tag
						if (to != null && !exists(to))
						{
							return error(3, to + " does not exist");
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
					foreach (string[] m in deliver)
					{
						s.startTag(CodepageMessage.T_MESSAGE_MESSAGE);
						s.attribute(CodepageMessage.AN_MESSAGE_TYPE, CodepageMessage.AV_MESSAGE_SEND_MESSAGE);
						s.attribute(CodepageMessage.AN_MESSAGE_TIMESTAMP, m[2]);
						s.stringTag(CodepageMessage.T_MESSAGE_FROM, m[0]);
						s.stringTag(CodepageMessage.T_MESSAGE_DATA, m[1]);
						s.endTag();
					}
					foreach (string id in buddies)
					{
						Buddy b;
						s_buddies.TryGetValue(id, out b);
						s.startTag(CodepageMessage.T_MESSAGE_PRESENCE);
						s.attribute(CodepageMessage.AN_MESSAGE_ID, id);
						s.attribute(CodepageMessage.AN_MESSAGE_STATUS, b != null ? b.Presence : CodepageMessage.AV_MESSAGE_OFFLINE);
						if (b != null && b.Text != null)
						{
							s.text(b.Text);
						}
						s.endTag();
					}
				}
				s.endTag();
			});
		}
	}
}
