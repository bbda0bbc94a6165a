// Stand-in for the lost server of 007_comyahoogo: sharing a page or the application with contacts
// (legacy request of api share, YahooManager's share job behind YahooPanel's invitation screens).
// The request names what is shared (its kind and key/value pairs) and the recipients: phone
// numbers (sent as SMS) or e-mail addresses. The stand-in sends nothing: it writes one line per
// message it would send to its console. A recipient data/share_unknown.txt lists is rejected and
// named in the answer (the client shows the names rejected); with every recipient rejected, or
// none given, the answer is an invalid-recipient error; more than MAX_RECIPIENTS is over the limit.
using System;
using System.Collections.Generic;
using System.Text;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class ShareService
	{
		private const int MAX_RECIPIENTS = 10;

		private static string digits(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
			{
				if (char.IsDigit(c))
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		private static bool unknown(string recipient)
		{
			foreach (string line in Data.lines("share_unknown.txt"))
			{
				string known = line.Trim();
				if (known.Contains("@") ? known.Equals(recipient.Trim(), StringComparison.OrdinalIgnoreCase) : digits(known) == digits(recipient))
				{
					return true;
				}
			}
			return false;
		}

		[Api("share")]
		public static byte[] share(ServiceCall call)
		{
			int kind = -1;
			StringBuilder content = new StringBuilder();
			List<string[]> recipients = new List<string[]>();
			WbxmlParser p = call.parser();
			int e;
			while ((e = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (e != WbxmlParser.START_TAG)
				{
					continue;
				}
				if (p.getName() == MobileCcmTags.MAIL_MAILBOXES)
				{
					kind = p.findAttributeValue(MobileCcmTags.MAIL_QUERY);
				}
				else if (p.getName() == MobileCcmTags.MAIL_MAILBOX)
				{
					content.Append(' ').Append(p.findAttributeValueString(MobileCcmTags.MAIL_ITEM_ID)).Append('=').Append(p.nextText());
				}
				else if (p.getName() == MobileCcmTags.MAIL_TO)
				{
					bool sms = p.findAttributeValue(MobileCcmTags.MAIL_AUTH) == MobileCcmTags.SHARE_OF_SMS;
					recipients.Add(new string[] { sms ? "sms" : "mail", p.nextText() ?? "" });
				}
			}

			int error = -1;
			List<string> rejected = new List<string>();
			if (recipients.Count > MAX_RECIPIENTS)
			{
				error = AbstractManager.SHARE_LIMIT_EXCEEDED;
			}
			else
			{
				foreach (string[] r in recipients)
				{
					if (r[1].Trim().Length == 0 || unknown(r[1]))
					{
						rejected.Add(r[1]);
					}
					else
					{
						Console.WriteLine("PortalServer: share " + r[0] + " to " + r[1] + ": kind " + kind + content);
					}
				}
				if (rejected.Count == recipients.Count)
				{
					error = AbstractManager.NO_MATCH_ID;
				}
			}

			return Wbxml.document(s =>
			{
				s.startTag(CodepageAll.T_ALL_RESPONSE);
				s.startTag(MobileCcmTags.MAIL_RESP);
				if (error >= 0)
				{
					s.startTag(MobileCcmTags.MAIL_ERROR);
					s.attribute(MobileCcmTags.MAIL_ARGS, error);
					s.endTag();
				}
				else
				{
					for (int i = 0; i < rejected.Count; i++)
					{
						s.startTag(MobileCcmTags.MAIL_TO);
						s.attribute(MobileCcmTags.MAIL_VALUE, "" + i);
						s.text(rejected[i]);
						s.endTag();
					}
				}
				s.endTag();
				s.endTag();
			});
		}
	}
}
