// Stand-in for the lost server of 007_comyahoogo: the contact sync (/jpim), over the client's own
// protocol classes (pim/ProtocolConstants, pim/Command, pim/ContactItem). Both of the client's
// syncs speak it, with the online address book of ContactsService.Book:
//   pim/ContactSync (the contact-sync screen, PimPanel): the device contacts as vCards (the dialect
//     of pim/RIMPIMTranscoder); a device contact is known by its luid, the server's id travels as
//     the command's yid.
//   pim/YahooABSync (the phone's copy of the address book, for the messenger): items of fields
//     ("wbxml" format), known by the server's ids; the filter tags choose the contacts it gets.
// Per device and kind, the stand-in keeps which contacts the device holds and in which state. A
// request's commands are applied to the address book: 10 imports a device contact (one of the
// same first and last name is taken as the same contact: the device's fields are set on it, and
// the merged contact goes back to the device), 11 ends the import, add, replace, the
// local replace of some fields (4), delete, 5 maps a server id to the luid the device gave it,
// status answers. When a request says no more follow (no more=true), the answer holds the changes
// the device does not have yet: adds, replaces and deletes, computed by comparing the address
// book with what the device was last given or gave.
using System;
using System.Collections.Generic;
using System.Text;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.pim;
using Command = com.yahoo.go.pim.Command;

namespace PortalServer
{
	public static class PimSyncService
	{
		private class Device
		{
			// device id (luid) -> server id; the item kind uses the server ids themselves
			public Dictionary<string, string> Luids = new Dictionary<string, string>();
			// server id -> the contact's state the device holds
			public Dictionary<string, string> Held = new Dictionary<string, string>();
			public bool Importing;
			public int Anchor;
		}

		private static readonly Dictionary<string, Device> s_devices = new Dictionary<string, Device>();

		// the fields a vCard of RIMPIMTranscoder carries (N, TEL, EMAIL, ORG, TITLE, NOTE)
		private static readonly int[] VCARD_FIELDS = { ContactItem.FIRST_NAME, ContactItem.MIDDLE_NAME, ContactItem.LAST_NAME, ContactItem.TEL_HOME, ContactItem.TEL_WORK, ContactItem.TEL_MOBILE, ContactItem.TEL_PAGER, ContactItem.TEL_FAX, ContactItem.TEL_OTHER, ContactItem.EMAIL1, ContactItem.EMAIL2, ContactItem.EMAIL3, ContactItem.TITLE, ContactItem.MEMO, ContactItem.COMPANY };
		private static readonly string[] TEL_TYPES = { "home", "work", "cell", "pager", "fax" };
		private static readonly int[] TEL_FIELDS = { ContactItem.TEL_HOME, ContactItem.TEL_WORK, ContactItem.TEL_MOBILE, ContactItem.TEL_PAGER, ContactItem.TEL_FAX };

		[Path("/jpim")]
		public static Reply jpim(Request request)
		{
			WbxmlParser p = Wbxml.parser(request.Body);
			bool items = false;
			int filterType = 0, filterLimit = 0, last = -1, e;
			List<Command> commands = new List<Command>();
			while ((e = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (e == WbxmlParser.START_TAG && p.getName() == ProtocolConstants.TAG_COMMAND)
				{
					Command c = new Command();
					c.parse(p);
					commands.Add(c);
				}
				else if (e == WbxmlParser.START_TAG)
				{
					last = p.getName();
				}
				else if (e == WbxmlParser.TEXT)
				{
					if (last == ProtocolConstants.TAG_FORMAT)
					{
						items = "wbxml".Equals(p.getText());
					}
					else if (last == ProtocolConstants.TAG_FILTER_TYPE)
					{
						filterType = int.Parse(p.getText());
					}
					else if (last == ProtocolConstants.TAG_FILTER_LIMIT)
					{
						filterLimit = int.Parse(p.getText());
					}
				}
			}

			List<Command> reply = new List<Command>();
			int anchor;
			lock (ContactsService.Book)
			{
				Device d = device(request.DeviceId + (items ? "/items" : "/vcard"));
				foreach (Command c in commands)
				{
					apply(d, c, items, reply);
				}
				if (request.param("more") != "true")
				{
					changes(d, items, filterType, filterLimit, reply);
				}
				anchor = ++d.Anchor;
			}

			int count = 0;
			foreach (Command c in reply)
			{
				count += c.getCommandType() == Command.STATUS ? 0 : 1;
			}
			return new Reply(200, Wbxml.document(s =>
			{
				s.startTag(ProtocolConstants.TAG_RESPONSE);
				s.stringTag(ProtocolConstants.TAG_APP_TYPE, "3");
				s.stringTag(ProtocolConstants.TAG_STATUS, "200");
				s.stringTag(ProtocolConstants.TAG_NEXT_ANCHOR, "" + anchor);
				s.stringTag(ProtocolConstants.TAG_CMD_COUNT, "" + count);
				foreach (Command c in reply)
				{
					c.output(s);
				}
				s.endTag();
			}));
		}

		private static Device device(string key)
		{
			Device d;
			if (!s_devices.TryGetValue(key, out d))
			{
				d = new Device();
				s_devices[key] = d;
			}
			return d;
		}

		private static Command status(int code, string id, string luid)
		{
			Command c = new Command(Command.STATUS, id);
			c.setStatus(code);
			c.setLuid(luid);
			return c;
		}

		/// <summary>Applies one command of the device to the address book (locked).</summary>
		private static void apply(Device d, Command c, bool items, List<Command> reply)
		{
			string id = c.getId();
			string sid = items ? id : (c.getYid() ?? (id == null || !d.Luids.ContainsKey(id) ? null : d.Luids[id]));
			Card card = c.getItem() == null ? null : (items ? fromItem((ContactItem) c.getItem()) : fromVCard(c.getBody()));
			switch (c.getCommandType())
			{
				case YahooABSync.FILTER_YID_AND_PHONE: // 10: a device contact of the import
				case YahooABSync.FILTER_YID_AND_EMAIL_AND_PHONE: // 11: the import is done
					if (!d.Importing)
					{
						d.Luids.Clear();
						d.Held.Clear();
					}
					d.Importing = card != null;
					if (card != null)
					{
						sid = sameName(card);
						if (sid == null)
						{
							sid = ContactsService.add(card.copy());
						}
						else
						{
							update(ContactsService.Book[sid], card, null);
						}
						d.Luids[id] = sid;
						d.Held[sid] = state(card, items);
						if (items)
						{
							reply.Add(status(201, id, sid));
						}
					}
					break;
				case Command.ADD:
					sid = ContactsService.add(card.copy());
					d.Luids[id] = sid;
					d.Held[sid] = state(card, items);
					if (items)
					{
						reply.Add(status(201, id, sid));
					}
					break;
				case Command.REPLACE:
				case Command.TMP_REPLACE:
					if (sid == null || !ContactsService.Book.ContainsKey(sid))
					{
						reply.Add(status(404, id, null));
						break;
					}
					update(ContactsService.Book[sid], card, items ? null : VCARD_FIELDS);
					d.Held[sid] = state(ContactsService.Book[sid], items);
					if (items)
					{
						reply.Add(status(200, id, null));
					}
					break;
				case Command.DELETE:
					if (sid != null)
					{
						ContactsService.Book.Remove(sid);
						d.Held.Remove(sid);
					}
					d.Luids.Remove(id ?? "");
					break;
				case 5: // the luid the device gave a contact the stand-in added
					d.Luids[c.getLuid()] = id;
					break;
			}
		}

		/// <summary>
		/// Sets the card's fields on the contact: with fields, those fields are replaced (the
		/// others kept); without, only the fields the card holds ("" or " " empties one).
		/// </summary>
		private static void update(Card contact, Card card, int[] fields)
		{
			if (fields != null)
			{
				foreach (int f in fields)
				{
					contact.set(f, card.get(f));
				}
				return;
			}
			foreach (KeyValuePair<int, string> f in card.Fields)
			{
				contact.set(f.Key, f.Value);
			}
			foreach (int f in card.Empty)
			{
				contact.set(f, null);
			}
		}

		private static string sameName(Card card)
		{
			foreach (Card c in ContactsService.Book.Values)
			{
				if (c.get(ContactItem.FIRST_NAME) == card.get(ContactItem.FIRST_NAME) && c.get(ContactItem.LAST_NAME) == card.get(ContactItem.LAST_NAME))
				{
					return c.Id;
				}
			}
			return null;
		}

		/// <summary>The contact's state as the device holds it: a vCard holds only its fields.</summary>
		private static string state(Card card, bool items)
		{
			if (items)
			{
				return card.hash();
			}
			Card only = new Card();
			foreach (int f in VCARD_FIELDS)
			{
				only.set(f, card.get(f));
			}
			return only.hash();
		}

		private static bool passes(Card c, int filter)
		{
			bool y = c.get(ContactsService.FIELD_YID) != null;
			bool e = ContactsService.firstOf(c, ContactsService.EMAILS) != null;
			bool p = ContactsService.firstOf(c, ContactsService.PHONES) != null;
			switch (filter)
			{
				case YahooABSync.FILTER_YID_OR_EMAIL_OR_PHONE: return y || e || p;
				case YahooABSync.FILTER_EMAIL_OR_PHONE: return e || p;
				case YahooABSync.FILTER_YID_OR_PHONE: return y || p;
				case YahooABSync.FILTER_PHONE: return p;
				case YahooABSync.FILTER_YID_OR_EMAIL: return y || e;
				case YahooABSync.FILTER_EMAIL: return e;
				case YahooABSync.FILTER_EMAIL_AND_PHONE: return e && p;
				case YahooABSync.FILTER_YID: return y;
				case YahooABSync.FILTER_YID_AND_EMAIL: return y && e;
				case YahooABSync.FILTER_YID_AND_PHONE: return y && p;
				case YahooABSync.FILTER_YID_AND_EMAIL_AND_PHONE: return y && e && p;
				default: return true;
			}
		}

		/// <summary>The changes of the address book the device does not hold yet (the book locked).</summary>
		private static void changes(Device d, bool items, int filter, int limit, List<Command> reply)
		{
			List<string> ids = new List<string>(ContactsService.Book.Keys);
			ids.Sort((a, b) => int.Parse(a.Substring(1)).CompareTo(int.Parse(b.Substring(1))));
			foreach (string sid in ids)
			{
				Card card = ContactsService.Book[sid];
				string now = state(card, items);
				string held;
				Command c;
				if (!d.Held.TryGetValue(sid, out held))
				{
					if (!passes(card, filter) || (limit > 0 && d.Held.Count >= limit))
					{
						continue;
					}
					c = new Command(Command.ADD, sid, items ? (object) toItem(card) : toVCard(card));
				}
				else if (held != now)
				{
					string luid = items ? sid : luidOf(d, sid);
					if (luid == null)
					{
						continue;
					}
					c = new Command(Command.REPLACE, luid, items ? (object) toItem(card) : toVCard(card));
				}
				else
				{
					continue;
				}
				if (!items)
				{
					c.setYid(sid);
				}
				d.Held[sid] = now;
				reply.Add(c);
			}
			foreach (string sid in new List<string>(d.Held.Keys))
			{
				if (!ContactsService.Book.ContainsKey(sid))
				{
					string luid = items ? sid : luidOf(d, sid);
					d.Held.Remove(sid);
					if (luid != null)
					{
						d.Luids.Remove(luid);
						reply.Add(new Command(Command.DELETE, luid));
					}
				}
			}
		}

		private static string luidOf(Device d, string sid)
		{
			foreach (KeyValuePair<string, string> m in d.Luids)
			{
				if (m.Value == sid)
				{
					return m.Key;
				}
			}
			return null;
		}

		private static ContactItem toItem(Card card)
		{
			int[] fields = new int[card.Fields.Count];
			object[] values = new object[card.Fields.Count];
			int i = 0;
			foreach (KeyValuePair<int, string> f in card.Fields)
			{
				fields[i] = f.Key;
				values[i++] = f.Value;
			}
			return new ContactItem(fields, values);
		}

		private static Card fromItem(ContactItem item)
		{
			Card card = new Card();
			for (int i = 0; i < item.fields.Length; i++)
			{
				object v = item.values[i];
				if (v is string && ((string) v).Trim().Length == 0)
				{
					card.Empty.Add(item.fields[i]);
				}
				else if (v is string || v is javaNet.lang.Integer)
				{
					card.set(item.fields[i], v.ToString());
				}
			}
			return card;
		}

		private static string escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\n", "\\n");
		}

		/// <summary>The contact as the vCard RIMPIMTranscoder.parseVCARD reads.</summary>
		private static string toVCard(Card card)
		{
			StringBuilder sb = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
			sb.Append("N:").Append(escape(card.get(ContactItem.LAST_NAME) ?? "")).Append(';').Append(escape(card.get(ContactItem.FIRST_NAME) ?? ""))
				.Append(';').Append(escape(card.get(ContactItem.MIDDLE_NAME) ?? "")).Append(";;\r\n");
			for (int i = 0; i < TEL_FIELDS.Length; i++)
			{
				if (card.get(TEL_FIELDS[i]) != null)
				{
					sb.Append("TEL;TYPE=").Append(TEL_TYPES[i]).Append(':').Append(escape(card.get(TEL_FIELDS[i]))).Append("\r\n");
				}
			}
			if (card.get(ContactItem.TEL_OTHER) != null)
			{
				sb.Append("TEL;TYPE=other:").Append(escape(card.get(ContactItem.TEL_OTHER))).Append("\r\n");
			}
			foreach (int f in ContactsService.EMAILS)
			{
				if (card.get(f) != null)
				{
					sb.Append("EMAIL;TYPE=internet:").Append(escape(card.get(f))).Append("\r\n");
				}
			}
			string[][] texts = { new[] { "ORG", card.get(ContactItem.COMPANY) }, new[] { "TITLE", card.get(ContactItem.TITLE) }, new[] { "NOTE", card.get(ContactItem.MEMO) } };
			foreach (string[] t in texts)
			{
				if (t[1] != null)
				{
					sb.Append(t[0]).Append(':').Append(escape(t[1])).Append("\r\n");
				}
			}
			return sb.Append("END:VCARD").ToString();
		}

		/// <summary>The parts of a vCard value divided by unescaped ';', unescaped.</summary>
		private static List<string> parts(string value)
		{
			List<string> result = new List<string>();
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == '\\' && i + 1 < value.Length)
				{
					char n = value[++i];
					sb.Append(n == 'n' || n == 'N' ? '\n' : n);
				}
				else if (c == ';')
				{
					result.Add(sb.ToString());
					sb.Length = 0;
				}
				else
				{
					sb.Append(c);
				}
			}
			result.Add(sb.ToString());
			return result;
		}

		/// <summary>A device contact from the vCard RIMPIMTranscoder.writeVCARD writes.</summary>
		private static Card fromVCard(string vcard)
		{
			Card card = new Card();
			int email = 0;
			foreach (string raw in vcard.Replace("\r", "").Split('\n'))
			{
				int colon = raw.IndexOf(':');
				if (colon < 0)
				{
					continue;
				}
				string[] head = raw.Substring(0, colon).Split(';');
				string type = head.Length > 1 ? string.Join(",", head, 1, head.Length - 1).ToLowerInvariant() : "";
				List<string> value = parts(raw.Substring(colon + 1));
				switch (head[0].ToUpperInvariant())
				{
					case "N":
						card.set(ContactItem.LAST_NAME, value[0]);
						card.set(ContactItem.FIRST_NAME, value.Count > 1 ? value[1] : null);
						card.set(ContactItem.MIDDLE_NAME, value.Count > 2 ? value[2] : null);
						break;
					case "TEL":
						int field = ContactItem.TEL_OTHER;
						for (int i = 0; i < TEL_TYPES.Length; i++)
						{
							if (type.Contains(TEL_TYPES[i]) && card.get(TEL_FIELDS[i]) == null)
							{
								field = TEL_FIELDS[i];
								break;
							}
						}
						card.set(field, value[0]);
						break;
					case "EMAIL":
						if (email < ContactsService.EMAILS.Length)
						{
							card.set(ContactsService.EMAILS[email++], value[0]);
						}
						break;
					case "ORG":
						card.set(ContactItem.COMPANY, value[0]);
						break;
					case "TITLE":
						card.set(ContactItem.TITLE, value[0]);
						break;
					case "NOTE":
						card.set(ContactItem.MEMO, value[0]);
						break;
				}
			}
			return card;
		}
	}
}
