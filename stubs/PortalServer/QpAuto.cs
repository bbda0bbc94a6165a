// Stand-in for the lost server of 007_comyahoogo: the test-case server of the QA recorder (api
// qpauto, app/qa/*). The client reaches it when its application properties name it
// (testcaseServer: <name>.portal.example/qpauto, testClientId) and asks
// <server>/<method>&midversion=..&uniqueid=<client>... with a small WBXML body:
//   gettestcase  the client's next test case of data/qa_testcases.txt (each is given once to each
//                client, in the file's order), or nothing when none is left
//   logmessage   a line for the log
//   sendbytes    the results (the keys and checks recorded, or the failed steps of a replay),
//                in slices flagged start/end; kept in Results and written to the console
// A test case is the lines of one id: "option:<NAME> <TAB> value" sets an option of the recorder
// (QaAutoManager.ATTR_VAL_<NAME>: RECORD, TEXT, LAYOUT, ...), "key <TAB> code" is a key to press,
// "step:<NAME> <TAB> value" a step of that type (TEXTCMP, CLAYOUT, FTICAPTIONCMP, WAIT, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using com.yahoo.go.app.qa;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public static class QpAuto
	{
		/// <summary>The results sent by the clients: "client testcase: key=value ..." one a test case.</summary>
		public static readonly List<string> Results = new List<string>();

		private static readonly Dictionary<string, int> s_next = new Dictionary<string, int>();
		private static readonly Dictionary<string, MemoryStream> s_parts = new Dictionary<string, MemoryStream>();

		private static int value(string name)
		{
			return (int) typeof(QaAutoManager).GetField(name, BindingFlags.Static | BindingFlags.Public).GetValue(null);
		}

		[Path("/qpauto/")]
		public static Reply qpauto(Request request)
		{
			// the method and its parameters follow the folder, divided by '&'
			string[] parts = request.Path.Substring("/qpauto/".Length).Split('&');
			Dictionary<string, string> args = Request.parseQuery(string.Join("&", parts, 1, parts.Length - 1));
			string client;
			args.TryGetValue("uniqueid", out client);
			client = client ?? "";
			switch (parts[0])
			{
				case "gettestcase":
					return new Reply(200, testcase(client));
				case "logmessage":
					Console.WriteLine("PortalServer: qpauto " + client + ": " + texts(request.Body));
					return Reply.text("ok");
				case "sendbytes":
					MemoryStream whole;
					lock (s_parts)
					{
						if (!s_parts.TryGetValue(client, out whole) || args.ContainsKey("start") && args["start"] == "true")
						{
							whole = s_parts[client] = new MemoryStream();
						}
						whole.Write(request.Body, 0, request.Body.Length);
						if (args.ContainsKey("end") && args["end"] == "false")
						{
							return Reply.text("ok");
						}
						s_parts.Remove(client);
					}
					string result = client + " " + texts(whole.ToArray());
					lock (Results)
					{
						Results.Add(result);
					}
					Console.WriteLine("PortalServer: qpauto result " + result);
					return Reply.text("ok");
			}
			return new Reply(404, Encoding.UTF8.GetBytes("No such method: " + parts[0]));
		}

		/// <summary>The client's next test case as the recorder reads it; empty when none is left.</summary>
		private static byte[] testcase(string client)
		{
			List<string> ids = new List<string>();
			List<string[]> records = Data.records("qa_testcases.txt");
			foreach (string[] r in records)
			{
				if (!ids.Contains(r[0]))
				{
					ids.Add(r[0]);
				}
			}
			int next;
			lock (s_next)
			{
				s_next.TryGetValue(client, out next);
				if (next >= ids.Count)
				{
					return new byte[0];
				}
				s_next[client] = next + 1;
			}
			string id = ids[next];
			return Wbxml.document(s =>
			{
				s.startTag(QaAutoManager.TAG_TESTCASES);
				s.startTag(QaAutoManager.TAG_TESTCASE);
				s.attribute(QaAutoManager.ATTR_ID, id);
				s.startTag(QaAutoManager.TAG_TESTDATA);
				s.attribute(QaAutoManager.ATTR_KEY, QaAutoManager.ATTR_VAL_OPTIONS);
				foreach (string[] r in records)
				{
					if (r[0] == id && r[1].StartsWith("option:"))
					{
						entry(s, value("ATTR_VAL_" + r[1].Substring(7)), r[2]);
					}
				}
				s.endTag();
				s.startTag(QaAutoManager.TAG_TESTDATA);
				s.attribute(QaAutoManager.ATTR_KEY, QaAutoManager.ATTR_VAL_KEYS);
				int n = 0;
				foreach (string[] r in records)
				{
					if (r[0] == id && (r[1] == "key" || r[1].StartsWith("step:")))
					{
						s.startTag(QaAutoManager.TAG_TESTDATA);
						s.attribute(QaAutoManager.ATTR_KEY, (n++).ToString());
						if (r[1] != "key")
						{
							s.attribute(QaAutoManager.ATTR_DATATYPE, value("ATTR_VAL_" + r[1].Substring(5)));
						}
						s.startTag(QaAutoManager.TAG_VALUE);
						s.text(r[2]);
						s.endTag();
						s.endTag();
					}
				}
				s.endTag();
				s.endTag();
				s.endTag();
			});
		}

		private static void entry(WbxmlSerializer s, int key, string text)
		{
			s.startTag(QaAutoManager.TAG_TESTDATA);
			s.attribute(QaAutoManager.ATTR_KEY, key);
			s.startTag(QaAutoManager.TAG_VALUE);
			s.text(text);
			s.endTag();
			s.endTag();
		}

		/// <summary>A document of the recorder as text: each value with its key and type (key:type=value).</summary>
		private static string texts(byte[] data)
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				WbxmlParser p = Wbxml.parser(data);
				string key = null;
				int type;
				int datatype = -1;
				while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
				{
					if (type == WbxmlParser.START_TAG && p.getName() == QaAutoManager.TAG_TESTCASE)
					{
						sb.Append(p.findAttributeValueString(QaAutoManager.ATTR_ID)).Append(':');
					}
					else if (type == WbxmlParser.START_TAG && p.getName() == QaAutoManager.TAG_TESTDATA)
					{
						key = p.findAttributeValueString(QaAutoManager.ATTR_KEY) ?? p.findAttributeValue(QaAutoManager.ATTR_KEY).ToString();
						datatype = p.findAttributeValue(QaAutoManager.ATTR_DATATYPE);
					}
					else if (type == WbxmlParser.TEXT)
					{
						sb.Append(' ').Append(key).Append(datatype >= 0 ? ":" + datatype : "").Append('=').Append(p.getText().Trim());
					}
				}
			}
			catch (Exception e)
			{
				sb.Append(" (cut off: " + e.Message + ")");
			}
			return sb.ToString().Trim();
		}
	}
}
