// Stand-in for the lost server of 007_comyahoogo: the mail service (api "mail", the tags of
// CodepageMail), as MailManager asks and reads it. One mailbox, loaded from data/mail_folders.txt,
// data/mail_messages.txt and data/mail_account.txt and kept in memory while the stand-in runs:
//   folders with their total and unread counts, the account's addresses; a folder's headers from
//   the position and for the count asked, newest first; a message with its body cut to the size
//   asked; an image attachment as a blank placeholder fitted into the size asked (a document
//   attachment is a page of the inline browser stand-in, its text: document); read/unread and
//   move commands; sending (kept in Sent, delivered to the Inbox when it goes to one of the
//   account's own addresses, the answered or forwarded message flagged and its text added under
//   the typed one), with a captcha round once
//   captcha_after messages were sent since the client opened the mailbox (asked for its folders):
//   the message waits for the answer, a wrong one asks again, and the util service draws the code
//   into the image of the captcha's URL; the unread count of a folder.
// New mail in the Inbox is told to the client in the notification attribute (CodepageAll) of a
// response tag at the end of the next mail answer: word 1, bit 8, the new-mail flag of
// AbstractManager.processNotification.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class MailService
	{
		private const int UNREAD = 1, REPLIED = 4, FORWARDED = 8, ATTACHMENTS = 16;
		/// <summary>The notification of new mail: flag word 0 empty, word 1 bit 8.</summary>
		private const string NEW_MAIL = "0008";

		private class Address
		{
			public string Name, Mail;
		}

		private class Attachment
		{
			public string Aid, Name, Type, Text;
			public int Width, Height;
		}

		private class Message
		{
			public string Mid, Fid, Subject, Body;
			public long Date;
			public int Flags;
			public Address From;
			public List<Address> To = new List<Address>(), Cc = new List<Address>(), Bcc = new List<Address>();
			public List<Attachment> Attachments = new List<Attachment>();
		}

		private static readonly object s_lock = new object();
		private static List<string[]> s_folders;
		private static List<Message> s_messages;
		private static List<Address> s_addresses;
		private static int s_captchaAfter;
		private static int s_sent;
		private static int s_nextId;
		private static bool s_newMail;
		// captcha id -> {code, the send command it was asked for}
		private static readonly Dictionary<string, object[]> s_captchas = new Dictionary<string, object[]>();
		private static readonly Random s_random = new Random();

		private static void load()
		{
			if (s_messages != null)
			{
				return;
			}
			s_folders = Data.records("mail_folders.txt");
			s_addresses = new List<Address>();
			s_captchaAfter = int.MaxValue;
			foreach (string line in Data.lines("mail_account.txt"))
			{
				int eq = line.IndexOf('=');
				string value = line.Substring(eq + 1).Trim();
				switch (line.Substring(0, eq).Trim())
				{
					case "address":
						s_addresses.Add(address(value));
						break;
					case "captcha_after":
						s_captchaAfter = int.Parse(value);
						break;
				}
			}
			s_messages = new List<Message>();
			foreach (string[] r in Data.records("mail_messages.txt"))
			{
				Message m = new Message();
				m.Mid = r[0];
				m.Fid = r[1];
				m.Date = (long) (DateTime.ParseExact(r[2], "yyyy-MM-dd HH:mm", null) - new DateTime(1970, 1, 1)).TotalSeconds;
				m.Flags = int.Parse(r[3]);
				m.From = address(r[4]);
				m.To = addresses(r[5]);
				m.Cc = addresses(r[6]);
				m.Subject = r[7];
				m.Body = r[8].Replace("\\n", "\n");
				if (r.Length > 9 && r[9].Length > 0)
				{
					string[] a = r[9].Split('|');
					if (!a[1].StartsWith("image/"))
					{
						m.Attachments.Add(new Attachment { Aid = "1", Name = a[0], Type = a[1], Text = a[2].Replace("\\n", "\n") });
					}
					else
					{
						string[] size = a[2].Split('x');
						m.Attachments.Add(new Attachment { Aid = "1", Name = a[0], Type = a[1], Width = int.Parse(size[0]), Height = int.Parse(size[1]) });
					}
				}
				s_messages.Add(m);
				s_nextId = Math.Max(s_nextId, int.Parse(m.Mid.Substring(1)));
			}
		}

		/// <summary>"Name &lt;address&gt;" or a plain address.</summary>
		private static Address address(string text)
		{
			text = text.Trim();
			int lt = text.IndexOf('<');
			if (lt < 0)
			{
				return new Address { Mail = text };
			}
			return new Address { Name = text.Substring(0, lt).Trim(), Mail = text.Substring(lt + 1, text.IndexOf('>') - lt - 1).Trim() };
		}

		private static List<Address> addresses(string text)
		{
			List<Address> list = new List<Address>();
			foreach (string part in text.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
			{
				list.Add(address(part));
			}
			return list;
		}

		private static string folderId(string type)
		{
			foreach (string[] f in s_folders)
			{
				if (f[1] == type)
				{
					return f[0];
				}
			}
			return null;
		}

		/// <summary>The messages of a folder, newest first.</summary>
		private static List<Message> folder(string fid)
		{
			List<Message> list = s_messages.FindAll(m => m.Fid == fid);
			list.Sort((a, b) => b.Date != a.Date ? b.Date.CompareTo(a.Date) : string.CompareOrdinal(b.Mid, a.Mid));
			return list;
		}

		private static int unread(string fid)
		{
			return s_messages.FindAll(m => m.Fid == fid && (m.Flags & UNREAD) != 0).Count;
		}

		private static Message find(string mid)
		{
			return s_messages.Find(m => m.Mid == mid);
		}

		private static bool isOwn(string mail)
		{
			return s_addresses.Exists(a => string.Equals(a.Mail, mail, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// One node of a request: its tag, attributes (value codes and strings), text and children.
		/// (WbxmlNode reads a document of one root; a mail request holds its queries side by side.)
		/// </summary>
		private class Node
		{
			public int Tag;
			public Dictionary<int, int> Codes = new Dictionary<int, int>();
			public Dictionary<int, string> Attrs = new Dictionary<int, string>();
			public string Text = "";
			public List<Node> Kids = new List<Node>();

			public Node kid(int tag)
			{
				return Kids.Find(k => k.Tag == tag);
			}

			public string text(int tag)
			{
				Node k = kid(tag);
				return k == null ? null : k.Text;
			}

			public string attr(int name)
			{
				string value;
				return Attrs.TryGetValue(name, out value) ? value : null;
			}

			public static Node read(WbxmlParser p)
			{
				Node n = new Node();
				n.Tag = p.getName();
				for (int i = 0; i < p.getAttributeCount(); i++)
				{
					n.Codes[p.getAttributeName(i)] = p.getAttributeValue(i);
					n.Attrs[p.getAttributeName(i)] = p.getAttributeValueString(i);
				}
				int type;
				while ((type = p.next()) != WbxmlParser.END_TAG && type != WbxmlParser.END_DOCUMENT)
				{
					if (type == WbxmlParser.START_TAG)
					{
						n.Kids.Add(read(p));
					}
					else if (type == WbxmlParser.TEXT)
					{
						n.Text += p.getText();
					}
				}
				return n;
			}
		}

		/// <summary>
		/// The notification of new mail in the Inbox not yet told to the client (then it counts as
		/// told), or null: for the notification attribute of an answer.
		/// </summary>
		public static string newMailNotification()
		{
			lock (s_lock)
			{
				bool tell = s_newMail;
				s_newMail = false;
				return tell ? NEW_MAIL : null;
			}
		}

		/// <summary>Answers each query of the request, in one response.</summary>
		[Api("mail")]
		public static byte[] mail(ServiceCall call)
		{
			List<Node> queries = new List<Node>();
			WbxmlParser p = call.parser();
			while (p.next() != WbxmlParser.END_DOCUMENT)
			{
				if (p.getEventType() == WbxmlParser.START_TAG && p.getName() == CodepageMail.T_MAIL_QUERY)
				{
					queries.Add(Node.read(p));
				}
			}
			lock (s_lock)
			{
				load();
				return Wbxml.document(s =>
				{
					s.startTag(CodepageAll.T_ALL_RESPONSE);
					foreach (Node q in queries)
					{
						s.startTag(CodepageMail.T_MAIL_RESULT);
						answer(s, q, call.Request.Host);
						s.endTag();
					}
					// after the answers, which may have delivered mail
					string notification = newMailNotification();
					if (notification != null)
					{
						s.startTag(CodepageAll.T_ALL_RESPONSE);
						s.attribute(CodepageAll.AN_ALL_NOTIFICATION, notification);
						s.endTag();
					}
					s.endTag();
				});
			}
		}

		private static void answer(WbxmlSerializer s, Node q, string host)
		{
			int type;
			q.Codes.TryGetValue(CodepageMail.AN_MAIL_TYPE, out type);
			switch (type)
			{
				case CodepageMail.AV_MAIL_FOLDERS:
					s_sent = 0; // the client opens the mailbox: a new run
					foreach (string[] f in s_folders)
					{
						s.startTag(CodepageMail.T_MAIL_FOLDER);
						s.attribute(CodepageMail.AN_MAIL_FID, f[0]);
						s.attribute(CodepageMail.AN_MAIL_TYPE, f[1]);
						s.attribute(CodepageMail.AN_MAIL_TOTAL, "" + folder(f[0]).Count);
						s.attribute(CodepageMail.AN_MAIL_UNREAD, "" + unread(f[0]));
						s.text(f[2]);
						s.endTag();
					}
					break;
				case CodepageMail.AV_MAIL_LISTACCOUNTS:
					for (int i = 0; i < s_addresses.Count; i++)
					{
						s.startTag(CodepageMail.T_MAIL_ADDRESS);
						s.attribute(CodepageMail.AN_MAIL_DEFAULT, i == 0 ? "1" : "0");
						if (s_addresses[i].Name != null)
						{
							s.attribute(CodepageMail.AN_MAIL_NAME, s_addresses[i].Name);
						}
						s.text(s_addresses[i].Mail);
						s.endTag();
					}
					break;
				case CodepageMail.AV_MAIL_MESSAGELISTINFOLDER:
					headers(s, q.text(CodepageMail.T_MAIL_FID), int.Parse(q.text(CodepageMail.T_MAIL_STARTINDEX)), int.Parse(q.text(CodepageMail.T_MAIL_COUNT)));
					break;
				case CodepageMail.AV_MAIL_MESSAGEDETAILS:
					details(s, find(q.text(CodepageMail.T_MAIL_MID)), int.Parse(q.text(CodepageMail.T_MAIL_SIZE)));
					break;
				case CodepageMail.AV_MAIL_ATTACHMENT:
					attachment(s, find(q.text(CodepageMail.T_MAIL_MID)), q.kid(CodepageMail.T_MAIL_ITEM).attr(CodepageMail.AN_MAIL_AID), q.kid(CodepageMail.T_MAIL_RESOLUTION));
					break;
				case CodepageMail.AV_MAIL_COMMANDS:
					foreach (Node c in q.kid(CodepageMail.T_MAIL_COMMANDS).Kids)
					{
						command(s, c, host);
					}
					break;
				case CodepageMail.AV_MAIL_CHECKFORUNREAD:
					s.stringTag(CodepageMail.T_MAIL_UNREAD, "" + unread(q.text(CodepageMail.T_MAIL_FID)));
					break;
				default:
					error(s, "unknown mail query " + type);
					break;
			}
		}

		/// <summary>A permanent error, as AbstractManager.checkErrorCode reads it (type in attribute 11, code in 9).</summary>
		private static void error(WbxmlSerializer s, string message)
		{
			s.startTag(CodepageAll.T_ALL_ERROR);
			s.attribute(11, 1);
			s.attribute(9, "1");
			s.text(message);
			s.endTag();
		}

		private static void headers(WbxmlSerializer s, string fid, int start, int count)
		{
			List<Message> list = folder(fid);
			s.stringTag(CodepageMail.T_MAIL_TOTAL, "" + list.Count);
			s.stringTag(CodepageMail.T_MAIL_UNREAD, "" + unread(fid));
			for (int i = Math.Max(0, start); i < Math.Min(list.Count, start + count); i++)
			{
				Message m = list[i];
				s.startTag(CodepageMail.T_MAIL_MESSAGE);
				s.attribute(CodepageMail.AN_MAIL_MID, m.Mid);
				s.stringTag(CodepageMail.T_MAIL_SUBJECT, m.Subject);
				address(s, CodepageMail.T_MAIL_FROM, m.From);
				s.stringTag(CodepageMail.T_MAIL_DATE, "" + m.Date);
				s.stringTag(CodepageMail.T_MAIL_STATE, "" + flags(m));
				s.endTag();
			}
		}

		private static int flags(Message m)
		{
			return m.Attachments.Count > 0 ? m.Flags | ATTACHMENTS : m.Flags;
		}

		private static void address(WbxmlSerializer s, int tag, Address a)
		{
			s.startTag(tag);
			if (a.Name != null)
			{
				s.attribute(CodepageMail.AN_MAIL_NAME, a.Name);
			}
			s.text(a.Mail);
			s.endTag();
		}

		private static void addressList(WbxmlSerializer s, int tag, List<Address> list)
		{
			s.startTag(tag);
			foreach (Address a in list)
			{
				address(s, CodepageMail.T_MAIL_ADDRESS, a);
			}
			s.endTag();
		}

		private static void details(WbxmlSerializer s, Message m, int size)
		{
			if (m == null)
			{
				error(s, "no such message");
				return;
			}
			s.startTag(CodepageMail.T_MAIL_MESSAGE);
			s.attribute(CodepageMail.AN_MAIL_MID, m.Mid);
			address(s, CodepageMail.T_MAIL_FROM, m.From);
			s.stringTag(CodepageMail.T_MAIL_DATE, "" + m.Date);
			s.stringTag(CodepageMail.T_MAIL_SUBJECT, m.Subject);
			s.stringTag(CodepageMail.T_MAIL_STATE, "" + flags(m));
			Address own = m.To.Concat(m.Cc).FirstOrDefault(a => isOwn(a.Mail));
			s.stringTag(CodepageMail.T_MAIL_DELIVEREDTO, (own ?? s_addresses[0]).Mail);
			addressList(s, CodepageMail.T_MAIL_TOLIST, m.To);
			addressList(s, CodepageMail.T_MAIL_CCLIST, m.Cc);
			bool more = m.Body.Length > size;
			s.startTag(CodepageMail.T_MAIL_BODY);
			s.attribute(CodepageMail.AN_MAIL_MORE, more ? "1" : "0");
			s.text(more ? m.Body.Substring(0, size) : m.Body);
			s.endTag();
			foreach (Attachment a in m.Attachments)
			{
				s.startTag(CodepageMail.T_MAIL_ITEM);
				s.attribute(CodepageMail.AN_MAIL_AID, a.Aid);
				s.attribute(CodepageMail.AN_MAIL_NAME, a.Name);
				s.attribute(CodepageMail.AN_MAIL_TYPE, a.Type);
				s.endTag();
			}
			s.endTag();
		}

		/// <summary>The image scaled to fit width x height, keeping its proportions: a blank placeholder.</summary>
		private static void attachment(WbxmlSerializer s, Message m, string aid, Node resolution)
		{
			Attachment a = m == null ? null : m.Attachments.Find(x => x.Aid == aid);
			if (a == null || !a.Type.StartsWith("image/"))
			{
				error(s, "no such image");
				return;
			}
			int width = int.Parse(resolution.text(CodepageMail.T_MAIL_X));
			int height = int.Parse(resolution.text(CodepageMail.T_MAIL_Y));
			double scale = Math.Min(1.0, Math.Min((double) width / a.Width, (double) height / a.Height));
			s.startTag(CodepageMail.T_MAIL_BINARY);
			s.bytes(Images.blank((int) (a.Width * scale), (int) (a.Height * scale)));
			s.endTag();
		}

		private static void command(WbxmlSerializer s, Node c, string host)
		{
			int type;
			c.Codes.TryGetValue(CodepageMail.AN_MAIL_TYPE, out type);
			Message m = find(c.text(CodepageMail.T_MAIL_MID));
			if (m != null && m.Fid != c.text(CodepageMail.T_MAIL_FID))
			{
				m = null; // no longer in the folder the client names
			}
			switch (type)
			{
				case CodepageMail.AV_MAIL_READ:
					if (m != null)
					{
						m.Flags = c.text(CodepageMail.T_MAIL_VALUE) == "1" ? m.Flags & ~UNREAD : m.Flags | UNREAD;
					}
					break;
				case CodepageMail.AV_MAIL_MOVED:
					if (m != null)
					{
						m.Fid = c.text(CodepageMail.T_MAIL_NFID);
					}
					break;
				case CodepageMail.AV_MAIL_MAIL:
					send(s, c, host);
					break;
			}
		}

		/// <summary>
		/// Keeps the message in Sent and delivers it to the Inbox for the account's own addresses;
		/// past captcha_after messages a run it first asks for a captcha, which the next send answers.
		/// </summary>
		private static void send(WbxmlSerializer s, Node c, string host)
		{
			if (s_sent >= s_captchaAfter)
			{
				// the message a captcha was asked for is the one sent once it is answered (a wrong
				// answer carries it on to the next captcha)
				Node answer = c.kid(CodepageMail.T_MAIL_ANSWER);
				object[] asked;
				if (answer != null && s_captchas.TryGetValue(answer.attr(CodepageMail.AN_MAIL_ID) ?? "", out asked))
				{
					s_captchas.Remove(answer.attr(CodepageMail.AN_MAIL_ID));
					c = (Node) asked[1];
				}
				else
				{
					asked = null;
				}
				if (asked == null || !string.Equals((string) asked[0], answer.Text.Trim(), StringComparison.OrdinalIgnoreCase))
				{
					string id = "c" + (++s_nextId);
					s_captchas[id] = new object[] { captchaCode(), c };
					Console.WriteLine("PortalServer: mail captcha " + id + " asked, code " + s_captchas[id][0]); // for a driver that cannot read the image
					s.startTag(CodepageMail.T_MAIL_RESULT);
					s.attribute(CodepageMail.AN_MAIL_TYPE, CodepageMail.AV_MAIL_CAPTCHA_REQUEST);
					s.attribute(CodepageMail.AN_MAIL_URL, "http://" + host + "/mail/captcha/" + id);
					s.attribute(CodepageMail.AN_MAIL_ID, id);
					s.endTag();
					return;
				}
			}
			s_sent++;
			Message m = new Message();
			m.Mid = "m" + (++s_nextId);
			m.Fid = folderId("sent");
			m.Date = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			Node from = c.kid(CodepageMail.T_MAIL_FROM);
			m.From = from == null ? s_addresses[0] : new Address { Name = from.attr(CodepageMail.AN_MAIL_NAME), Mail = from.Text };
			m.To = list(c.kid(CodepageMail.T_MAIL_TOLIST));
			m.Cc = list(c.kid(CodepageMail.T_MAIL_CCLIST));
			m.Bcc = list(c.kid(CodepageMail.T_MAIL_BCCLIST));
			m.Subject = c.text(CodepageMail.T_MAIL_SUBJECT) ?? "";
			m.Body = c.text(CodepageMail.T_MAIL_BODY) ?? "";
			Node forward = c.kid(CodepageMail.T_MAIL_FORWARD);
			Node reply = c.kid(CodepageMail.T_MAIL_REPLY);
			Message original = forward != null ? find(forward.attr(CodepageMail.AN_MAIL_MID)) : reply != null ? find(reply.attr(CodepageMail.AN_MAIL_MID)) : null;
			if (original != null)
			{
				original.Flags |= forward != null ? FORWARDED : REPLIED;
				m.Body = m.Body.Length > 0 ? m.Body + "\n\n" + original.Body : original.Body; // under the typed text, as the composer shows it
				if (forward != null)
				{
					m.Attachments.AddRange(original.Attachments);
				}
			}
			s_messages.Add(m);
			if (m.To.Concat(m.Cc).Concat(m.Bcc).Any(a => isOwn(a.Mail)))
			{
				s_messages.Add(new Message { Mid = "m" + (++s_nextId), Fid = folderId("inbox"), Flags = UNREAD, Date = m.Date, From = m.From,
					To = m.To, Cc = m.Cc, Subject = m.Subject, Body = m.Body, Attachments = m.Attachments });
				s_newMail = true;
			}
		}

		private static List<Address> list(Node node)
		{
			List<Address> result = new List<Address>();
			if (node != null)
			{
				foreach (Node a in node.Kids)
				{
					result.Add(new Address { Name = a.attr(CodepageMail.AN_MAIL_NAME), Mail = a.Text });
				}
			}
			return result;
		}

		private static string captchaCode()
		{
			const string letters = "ABCDEFGHJKLMNPRSTUVWXYZ23456789";
			char[] code = new char[5];
			for (int i = 0; i < code.Length; i++)
			{
				code[i] = letters[s_random.Next(letters.Length)];
			}
			return new string(code);
		}

		/// <summary>
		/// The text of a message's document attachment (the inline browser's page of it, asked
		/// with the message's and the attachment's ids), or null for no such document.
		/// </summary>
		public static string document(string mid, string aid)
		{
			lock (s_lock)
			{
				load();
				Message m = find(mid);
				Attachment a = m == null ? null : m.Attachments.Find(x => x.Aid == aid && x.Text != null);
				return a == null ? null : a.Text;
			}
		}

		/// <summary>
		/// The image of a captcha URL this service gave (the util service asks for it, as for
		/// every image the client shows): its code drawn in black on white, at most width x height;
		/// null for any other URL.
		/// </summary>
		public static byte[] captchaImage(string url, int width, int height)
		{
			object[] asked;
			lock (s_lock)
			{
				int at = url == null ? -1 : url.IndexOf("/mail/captcha/");
				if (at < 0 || !s_captchas.TryGetValue(url.Substring(at + "/mail/captcha/".Length), out asked))
				{
					return null;
				}
			}
			string code = (string) asked[0];
			using (Bitmap bitmap = new Bitmap(Math.Max(1, Math.Min(width, 160)), Math.Max(1, Math.Min(height, 48))))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericMonospace, 20, FontStyle.Bold))
			using (MemoryStream ms = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawString(code, font, Brushes.Black, 4, 6);
				bitmap.Save(ms, ImageFormat.Png);
				return ms.ToArray();
			}
		}
	}
}
