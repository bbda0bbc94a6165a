// Part of the stand-in for the lost portal server: a request document read into a tree over the
// client's own WBXML codec, answers written with it, and the plain data files of data/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
    public class WbxmlNode
    {
        public int Tag;
        public string Text;
        public readonly List<WbxmlNode> Children = new List<WbxmlNode>();
        readonly Dictionary<int, int> m_tokens = new Dictionary<int, int>();
        readonly Dictionary<int, string> m_strings = new Dictionary<int, string>();

        public static WbxmlNode read(byte[] data)
        {
            WbxmlParser p = new WbxmlParser();
            p.setInput(new javaNet.io.ByteArrayInputStream(data), "UTF-8");
            Stack<WbxmlNode> open = new Stack<WbxmlNode>();
            WbxmlNode root = null;
            for (int e = p.next(); e != WbxmlParser.END_DOCUMENT; e = p.next())
            {
                if (e == WbxmlParser.START_TAG)
                {
                    WbxmlNode n = new WbxmlNode { Tag = p.getName() };
                    for (int i = 0; i < p.getAttributeCount(); i++)
                    {
                        string value = p.getAttributeValueString(i);
                        if (value != null)
                            n.m_strings[p.getAttributeName(i)] = value;
                        else
                            n.m_tokens[p.getAttributeName(i)] = p.getAttributeValue(i);
                    }
                    if (open.Count > 0)
                        open.Peek().Children.Add(n);
                    else
                        root = n;
                    open.Push(n);
                }
                else if (e == WbxmlParser.END_TAG)
                    open.Pop();
                else if (e == WbxmlParser.TEXT && open.Count > 0)
                    open.Peek().Text += p.getText();
            }
            return root;
        }

        public static byte[] write(Action<WbxmlSerializer> body)
        {
            javaNet.io.ByteArrayOutputStream os = new javaNet.io.ByteArrayOutputStream();
            WbxmlSerializer s = new WbxmlSerializer();
            s.setOutput(os, "UTF-8");
            s.startDocument("UTF-8", null);
            body(s);
            s.endDocument();
            return os.toByteArray();
        }

        public WbxmlNode child(int tag)
        {
            return Children.FirstOrDefault(c => c.Tag == tag);
        }

        public List<WbxmlNode> all(int tag)
        {
            return Children.Where(c => c.Tag == tag).ToList();
        }

        public string text(int tag)
        {
            WbxmlNode c = child(tag);
            return c == null ? null : c.Text;
        }

        public int number(int tag, int otherwise)
        {
            int n;
            return int.TryParse(text(tag), out n) ? n : otherwise;
        }

        public int token(int attr)
        {
            int v;
            return m_tokens.TryGetValue(attr, out v) ? v : -1;
        }

        public string attr(int attr)
        {
            string v;
            return m_strings.TryGetValue(attr, out v) ? v : null;
        }
    }

    public static class Data
    {
        public static string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        /// <summary>The records of a data file: one a line, tab-separated; '#' starts a comment line.</summary>
        public static List<string[]> lines(string file, int columns)
        {
            return File.ReadAllLines(Path.Combine(Dir, file))
                .Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split('\t'))
                .Where(f => f.Length >= columns)
                .ToList();
        }

        /// <summary>Seconds since 1970 of a "yyyy-MM-dd HH:mm" date in UTC.</summary>
        public static long seconds(string date)
        {
            DateTime d = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return (long)(d - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public static long now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
