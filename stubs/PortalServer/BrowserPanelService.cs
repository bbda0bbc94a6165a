// Stand-in for the lost server of 007_comyahoogo: the inline browser's pages (/dgw/browser,
// BrowserComponentManager of the api browserpanel). A request names the pages asked
// (rallalin://<page>?<query>) and the components submitted with their values; the answer holds one
// page component per page asked, built from data/browser_pages.txt:
//   <page>[?name=value&...] <TAB> <class>[#name] <TAB> <text> [<TAB> <action>]
// one component a line, in order. Of the keys of a page, the one whose conditions the query
// fulfils with the most conditions is taken. A class is one of the client's (Page: the title, Text,
// Title, Link, Button, Edit, Password, Check, Image, Separator, List: its text, then its entries
// "|value=label|..."); a named component gets the page's address + "#name", so an action can submit
// it (a check box sends 1 or 0, a list the value of the entry picked, which runs the list's action).
// {x} in a text or an action is the query's value x, {#x} the value submitted for the component x,
// {intl} the device's country; a value submitted for x also stands for the query's x where the
// address names none (so the keys of a page may ask for it). An action is
// Load=<address> (the next page), Submit=#a,#b (the components sent with it), Call=<name> and
// Params=a,b (a call of the client), divided by ';'. A page nothing describes gets no answer, which
// the client shows as its browser error.
// Decided here: YUser/SignUp3/Done, the sign-up form's result, takes the account the form names
// (Login.register) and shows YUser/SignUp3/Done?result=ok, taken or empty; a mail's document
// attachment (b?TYPE=MA&URL=<message id>&YZ=<attachment id>) fills {document} with its text
// (MailService.document).
using System;
using System.Collections.Generic;
using System.Text;
using com.yahoo.go.browser.client;
using com.yahoo.go.browser.j2me.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class BrowserPanelService
	{
		private const string SCHEME = "rallalin://";

		[Path("/dgw/browser")]
		public static Reply browser(Request request)
		{
			List<BrowserComponent> asked = new List<BrowserComponent>();
			Dictionary<string, string> values = new Dictionary<string, string>();
			values["intl"] = "";
			WbxmlParser p = Wbxml.parser(request.Body);
			int list = -1;
			int type;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type != WbxmlParser.START_TAG)
				{
					continue;
				}
				int tag = p.getName();
				if (tag == 3 || tag == 4)
				{
					list = tag;
				}
				else if (tag == 38)
				{
					values["intl"] = p.nextText();
				}
				else if (tag == 16)
				{
					BrowserComponent c = read(p);
					if (list == 3)
					{
						asked.Add(c);
					}
					else if (c.getURI() != null && c.getURI().IndexOf('#') >= 0)
					{
						string name = c.getURI().Substring(c.getURI().IndexOf('#'));
						javaNet.lang.Boolean check = c.getValueBoolean("Checked");
						DataItem picked = c.getSelectedValue();
						values[name] = check != null ? (check.booleanValue() ? "1" : "0") : picked != null ? picked.getName() : (c.getValueText("Value") ?? "");
					}
				}
				else if (tag == 2)
				{
					p.skipCurrentTag();
				}
			}
			byte[] body = Wbxml.document(s =>
			{
				s.startTag(DataItem.TAG_ROOT);
				s.startTag(3);
				foreach (BrowserComponent c in asked)
				{
					page(s, c.getURI(), values);
				}
				s.endTag();
				s.endTag();
			});
			return new Reply(200, body);
		}

		/// <summary>One component of the request, read by the client's own component class.</summary>
		private static BrowserComponent read(WbxmlParser p)
		{
			BrowserComponent c = new BrowserComponent();
			int depth = 1;
			int tag = 16;
			while (depth > 0)
			{
				int type = p.next();
				if (type == WbxmlParser.START_TAG)
				{
					tag = p.getName();
					if (tag == 28)
					{
						c.setValueData(DataList.readWBXMLDataList(p, tag));
					}
					else if (c.parseStartTag(tag))
					{
						depth++;
					}
					else
					{
						p.skipCurrentTag();
					}
				}
				else if (type == WbxmlParser.TEXT)
				{
					c.parseText(tag, p.getText());
				}
				else if (type == WbxmlParser.END_TAG)
				{
					depth--;
				}
				else if (type == WbxmlParser.END_DOCUMENT)
				{
					break;
				}
			}
			return c;
		}

		/// <summary>Writes the page at uri, or nothing when no data describes it.</summary>
		private static void page(WbxmlSerializer s, string uri, Dictionary<string, string> values)
		{
			if (uri == null || !uri.StartsWith(SCHEME))
			{
				return;
			}
			string address = uri.Substring(SCHEME.Length);
			int q = address.IndexOf('?');
			string path = q < 0 ? address : address.Substring(0, q);
			Dictionary<string, string> query = Request.parseQuery(q < 0 ? "" : address.Substring(q + 1));
			if (path == "YUser/SignUp3/Done")
			{
				string yid, pw;
				values.TryGetValue("#yid", out yid);
				values.TryGetValue("#pw", out pw);
				query["result"] = string.IsNullOrEmpty(yid) || string.IsNullOrEmpty(pw) ? "empty" : Login.register(yid.Trim(), pw) ? "ok" : "taken";
			}
			if (path == "b" && query.ContainsKey("TYPE") && query["TYPE"] == "MA")
			{
				string mid, aid;
				query.TryGetValue("URL", out mid);
				query.TryGetValue("YZ", out aid);
				values["document"] = MailService.document(mid, aid);
			}
			foreach (KeyValuePair<string, string> v in new List<KeyValuePair<string, string>>(values))
			{
				if (v.Key.StartsWith("#") && !query.ContainsKey(v.Key.Substring(1)))
				{
					query[v.Key.Substring(1)] = v.Value;
				}
			}
			foreach (KeyValuePair<string, string> v in query)
			{
				values[v.Key] = v.Value;
			}

			// the key of this path whose conditions hold, with the most conditions
			string best = null;
			int bestCount = -1;
			List<string[]> records = Data.records("browser_pages.txt");
			foreach (string[] r in records)
			{
				int c = matches(r[0], path, query);
				if (c > bestCount)
				{
					best = r[0];
					bestCount = c;
				}
			}
			if (best == null)
			{
				return;
			}
			bool open = false;
			foreach (string[] r in records)
			{
				if (r[0] != best)
				{
					continue;
				}
				string[] cls = r[1].Split('#');
				string text = r.Length > 2 ? fill(r[2], values) : null;
				if (cls[0] == "Page")
				{
					s.startTag(16);
					DataItem.writeTextTag(s, 17, "Page");
					DataItem.writeTextTag(s, 19, uri);
					DataItem.writeTextTag(s, 24, text);
					s.startTag(3);
					open = true;
					continue;
				}
				if (!open)
				{
					continue;
				}
				s.startTag(16);
				DataItem.writeTextTag(s, 17, cls[0]);
				if (cls.Length > 1)
				{
					DataItem.writeTextTag(s, 19, uri + "#" + cls[1]);
					string value;
					if (values.TryGetValue("#" + cls[1], out value) && cls[0] != "Password")
					{
						DataList.writeWBXML(s, 28, cls[0] == "Check" ? DataList.setItemBoolean(null, "Checked", value == "1" ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE) : DataList.setItemText(null, "Value", value));
					}
				}
				if (cls[0] == "List")
				{
					// the entries after the list's text: |value=label|...
					string[] entries = text.Split('|');
					text = entries[0];
					DataList list = new DataList();
					for (int i = 1; i < entries.Length; i++)
					{
						int eq = entries[i].IndexOf('=');
						list.addItem(new DataItem(entries[i].Substring(0, eq), entries[i].Substring(eq + 1)));
					}
					DataList.writeWBXML(s, 29, DataList.setItemDataList(null, "List", list));
				}
				DataItem.writeTextTag(s, 24, text);
				if (r.Length > 3)
				{
					DataList.writeWBXML(s, 30, action(fill(r[3], values), uri));
				}
				s.endTag();
			}
			if (open)
			{
				s.endTag();
				s.endTag();
			}
		}

		/// <summary>-1 when the key is not for this path or a condition fails, else its number of conditions.</summary>
		private static int matches(string key, string path, Dictionary<string, string> query)
		{
			int q = key.IndexOf('?');
			if ((q < 0 ? key : key.Substring(0, q)) != path)
			{
				return -1;
			}
			Dictionary<string, string> conditions = Request.parseQuery(q < 0 ? "" : key.Substring(q + 1));
			foreach (KeyValuePair<string, string> c in conditions)
			{
				string value;
				if (!query.TryGetValue(c.Key, out value) || value != c.Value)
				{
					return -1;
				}
			}
			return conditions.Count;
		}

		private static string fill(string text, Dictionary<string, string> values)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				int end = text[i] == '{' ? text.IndexOf('}', i) : -1;
				if (end < 0)
				{
					sb.Append(text[i]);
					continue;
				}
				string value;
				values.TryGetValue(text.Substring(i + 1, end - i - 1), out value);
				sb.Append(value);
				i = end;
			}
			return sb.ToString();
		}

		/// <summary>The action data of "Load=...;Submit=#a,#b;Call=...;Params=a,b".</summary>
		private static DataList action(string text, string uri)
		{
			DataList list = null;
			foreach (string part in text.Split(';'))
			{
				int eq = part.IndexOf('=');
				if (eq < 0)
				{
					continue;
				}
				string name = part.Substring(0, eq).Trim();
				string value = part.Substring(eq + 1);
				if (name == "Submit" || name == "Params")
				{
					DataList items = new DataList();
					foreach (string item in value.Split(','))
					{
						items.addItem(new DataItem("", name == "Submit" && item.StartsWith("#") ? uri + item : item));
					}
					list = DataList.setItemDataList(list, name, items);
				}
				else
				{
					list = DataList.setItemText(list, name, value);
				}
			}
			return list;
		}
	}
}
