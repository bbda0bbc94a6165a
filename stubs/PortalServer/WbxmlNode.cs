// Part of the stand-in for the lost server of 007_comyahoogo: a WBXML request document read into
// a tree (over the client's own codec), for the services that look up its parts by tag.
using System;
using System.Collections.Generic;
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
}
