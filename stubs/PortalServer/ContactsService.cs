// Stand-in for the lost server of 007_comyahoogo: the online address book and its contacts search.
//   Book: the address book of data/contacts_book.txt, kept in memory while the stand-in runs; the
//     contact sync (/jpim, PimSyncService) changes it, the messenger (MessageService) asks it who
//     exists. A contact is its fields by the client's address-book field ids (pim/ContactItem,
//     pim/AddressbookStorage).
//   contacts (legacy request, ContactsManager): the search of the address picker. It answers the
//     contacts whose first or last name, nickname, e-mail, company or a phone starts with the text
//     asked (any case; no text: all), with the fields asked (phones or e-mails), at most the count
//     asked, and the total and count of the answer.
using System;
using System.Collections.Generic;
using System.Reflection;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.pim;

namespace PortalServer
{
	/// <summary>One contact of the address book: its server id and its fields.</summary>
	public class Card
	{
		public string Id;
		public SortedDictionary<int, string> Fields = new SortedDictionary<int, string>();
		/// <summary>Fields a change empties (a local replace sends them as " ").</summary>
		public List<int> Empty = new List<int>();

		public string get(int field)
		{
			string value;
			return Fields.TryGetValue(field, out value) ? value : null;
		}

		public void set(int field, string value)
		{
			if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
			{
				Fields.Remove(field);
			}
			else
			{
				Fields[field] = value.Trim();
			}
		}

		/// <summary>The fields in one text, to see whether a contact changed.</summary>
		public string hash()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (KeyValuePair<int, string> f in Fields)
			{
				sb.Append(f.Key).Append('=').Append(f.Value).Append('\n');
			}
			return sb.ToString();
		}

		public Card copy()
		{
			Card c = new Card();
			c.Id = Id;
			c.Fields = new SortedDictionary<int, string>(Fields);
			return c;
		}
	}

	public static class ContactsService
	{
		// the YID field of the address book (AddressbookStorage.FIELD_YAHOO_ID)
		public static readonly int FIELD_YID = (int) typeof(AddressbookStorage).GetField("FIELD_YAHOO_ID", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

		public static readonly int[] PHONES = { ContactItem.TEL_MOBILE, ContactItem.TEL_HOME, ContactItem.TEL_WORK, ContactItem.TEL_PAGER, ContactItem.TEL_FAX, ContactItem.TEL_OTHER };
		public static readonly int[] EMAILS = { ContactItem.EMAIL1, ContactItem.EMAIL2, ContactItem.EMAIL3 };

		/// <summary>The address book by server id; lock it to use it.</summary>
		public static readonly Dictionary<string, Card> Book = load();
		private static int s_nextId;

		private static Dictionary<string, Card> load()
		{
			int[] columns = { ContactItem.FIRST_NAME, ContactItem.LAST_NAME, ContactItem.NICKNAME, FIELD_YID, ContactItem.EMAIL1, ContactItem.TEL_MOBILE, ContactItem.TEL_HOME, ContactItem.TEL_WORK, ContactItem.COMPANY };
			Dictionary<string, Card> book = new Dictionary<string, Card>();
			foreach (string[] r in Data.records("contacts_book.txt"))
			{
				Card c = new Card();
				c.Id = r[0];
				for (int i = 0; i < columns.Length && i + 1 < r.Length; i++)
				{
					c.set(columns[i], r[i + 1]);
				}
				book[c.Id] = c;
				s_nextId = Math.Max(s_nextId, int.Parse(c.Id.Substring(1)));
			}
			return book;
		}

		/// <summary>Adds the contact under a new id (the book locked) and returns the id.</summary>
		public static string add(Card c)
		{
			c.Id = "Y" + (++s_nextId);
			Book[c.Id] = c;
			return c.Id;
		}

		/// <summary>The contact with this YID (any case), or null; the book locked.</summary>
		public static Card findYid(string yid)
		{
			foreach (Card c in Book.Values)
			{
				if (yid != null && yid.Equals(c.get(FIELD_YID), StringComparison.OrdinalIgnoreCase))
				{
					return c;
				}
			}
			return null;
		}

		private static bool startsWith(string value, string text)
		{
			return value != null && value.StartsWith(text, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether a name field, the nickname, an e-mail, the company or a phone starts with the text.</summary>
		public static bool matches(Card c, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return true;
			}
			List<int> fields = new List<int> { ContactItem.FIRST_NAME, ContactItem.LAST_NAME, ContactItem.NICKNAME, ContactItem.COMPANY };
			fields.AddRange(EMAILS);
			fields.AddRange(PHONES);
			foreach (int f in fields)
			{
				if (startsWith(c.get(f), text))
				{
					return true;
				}
			}
			return false;
		}

		[Api("contacts")]
		public static byte[] contacts(ServiceCall call)
		{
			string text = null;
			bool phones = false, emails = false;
			int count = 100;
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
					case CodepageContacts.T_CONTACTS_FILTER:
						text = p.nextText();
						break;
					case CodepageContacts.T_CONTACTS_PHONE:
						phones = true;
						break;
					case CodepageContacts.T_CONTACTS_EMAIL:
						emails = true;
						break;
					case CodepageContacts.T_CONTACTS_COUNT:
						count = int.Parse(p.nextText());
						break;
				}
			}
			text = text == null ? null : text.Trim();

			List<Card> found = new List<Card>();
			lock (Book)
			{
				foreach (Card c in Book.Values)
				{
					// a contact is listed for what was asked: one with a phone, or with an e-mail
					bool has = (phones && firstOf(c, PHONES) != null) || (emails && firstOf(c, EMAILS) != null);
					if (has && matches(c, text))
					{
						found.Add(c.copy());
					}
				}
			}
			found.Sort((a, b) => string.Compare(a.get(ContactItem.FIRST_NAME) + " " + a.get(ContactItem.LAST_NAME), b.get(ContactItem.FIRST_NAME) + " " + b.get(ContactItem.LAST_NAME), StringComparison.OrdinalIgnoreCase));
			int sent = Math.Min(count, found.Count);

			return Wbxml.document(s =>
			{
				s.startTag(CodepageAll.T_ALL_RESPONSE);
				s.startTag(CodepageContacts.T_CONTACTS_RESULT);
				// ContactsManager reads the list's first attribute as the total, the second as the count
				s.startTag(CodepageContacts.T_CONTACTS_LIST);
				s.attribute(CodepageContacts.AN_CONTACTS_TOTAL, "" + found.Count);
				s.attribute(CodepageContacts.AN_CONTACTS_COUNT, "" + sent);
				for (int i = 0; i < sent; i++)
				{
					Card c = found[i];
					s.startTag(CodepageContacts.T_CONTACTS_CONTACT);
					textTag(s, CodepageContacts.T_CONTACTS_FIRSTNAME, c.get(ContactItem.FIRST_NAME));
					textTag(s, CodepageContacts.T_CONTACTS_LASTNAME, c.get(ContactItem.LAST_NAME));
					textTag(s, CodepageContacts.T_CONTACTS_NICKNAME, c.get(ContactItem.NICKNAME));
					textTag(s, CodepageContacts.T_CONTACTS_COMPANY, c.get(ContactItem.COMPANY));
					if (emails)
					{
						foreach (int f in EMAILS)
						{
							textTag(s, CodepageContacts.T_CONTACTS_EMAIL, c.get(f));
						}
					}
					if (phones)
					{
						foreach (int f in PHONES)
						{
							if (c.get(f) != null)
							{
								s.startTag(CodepageContacts.T_CONTACTS_PHONE);
								s.attribute(CodepageContacts.AN_CONTACTS_TYPE, phoneType(f));
								s.text(c.get(f));
								s.endTag();
							}
						}
					}
					s.endTag();
				}
				s.endTag();
				s.endTag();
				s.endTag();
			});
		}

		public static string firstOf(Card c, int[] fields)
		{
			foreach (int f in fields)
			{
				if (c.get(f) != null)
				{
					return c.get(f);
				}
			}
			return null;
		}

		private static void textTag(WbxmlSerializer s, int tag, string text)
		{
			if (text != null)
			{
				s.stringTag(tag, text);
			}
		}

		private static int phoneType(int field)
		{
			switch (field)
			{
				case ContactItem.TEL_MOBILE:
					return CodepageContacts.AV_CONTACTS_MOBILE;
				case ContactItem.TEL_HOME:
					return CodepageContacts.AV_CONTACTS_HOME;
				case ContactItem.TEL_WORK:
					return CodepageContacts.AV_CONTACTS_WORK;
				case ContactItem.TEL_PAGER:
					return CodepageContacts.AV_CONTACTS_PAGER;
				case ContactItem.TEL_FAX:
					return CodepageContacts.AV_CONTACTS_FAX;
				default:
					return CodepageContacts.AV_CONTACTS_OTHER;
			}
		}
	}
}
