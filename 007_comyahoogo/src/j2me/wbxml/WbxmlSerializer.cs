namespace com.yahoo.go.j2me.wbxml
{
	using System;

	using javaNet.io;
	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// WBXML 1.3 writer. A tag or attribute code is (code page &lt;&lt; 8) + index, as in the
	/// app/protocol/Codepage*.cs tables; the index becomes a token of that code page (see
	/// tagToken, attrStartToken and attrValueToken). Output goes straight to the stream: only the
	/// start tag that is still open for attributes is held back, because its token tells whether
	/// attributes and content follow. startDocument writes the header with the string table; a
	/// writer that starts with startTag writes a fragment without header.
	/// </summary>
	public class WbxmlSerializer
	{
		// global tokens
		internal const int SWITCH_PAGE = 0x00;
		internal const int END = 0x01;
		internal const int ENTITY = 0x02;
		internal const int STR_I = 0x03;
		internal const int LITERAL = 0x04;
		internal const int EXT_I_0 = 0x40;
		internal const int PI = 0x43;
		internal const int EXT_T_0 = 0x80;
		internal const int STR_T = 0x83;
		internal const int EXT_0 = 0xC0;
		internal const int OPAQUE = 0xC3;
		// tag token flags
		internal const int HAS_ATTRIBUTES = 0x80;
		internal const int HAS_CONTENT = 0x40;

		internal const int WBXML_VERSION = 0x03; // 1.3
		internal const int PUBLIC_ID_UNKNOWN = 0x01;
		internal const int CHARSET_UTF8 = 106; // IANA MIBenum
		
		// Tag tokens 0x05..0x3F: indexes 0..58.
		internal const int MAX_TAG_INDEX = 0x3F - 5;
		// Attribute start tokens 0x05..0x7F without the global tokens 0x40..0x44: indexes 0..117.
		internal const int MAX_ATTR_INDEX = (0x40 - 5) + (0x80 - 0x45) - 1;
		// Attribute value tokens 0x85..0xFF without the global tokens 0xC0..0xC4: indexes 0..117.
		internal const int MAX_VALUE_INDEX = (0xC0 - 0x85) + (0x100 - 0xC5) - 1;

		private javaNet.io.OutputStream m_Out;
		private int m_Length;
		private int m_TagPage;
		private int m_AttrPage;
		private int m_Depth;
		
		// string table (header) and the offset of each of its strings
		private byte[] m_StringTableBytes;
		private javaNet.util.Hashtable m_StringTable;

		// the start tag that waits for its attributes
		private bool m_Pending;
		private int m_PendingTag;
		private System.String m_PendingName;
		private System.IO.MemoryStream m_PendingAttributes = new System.IO.MemoryStream();

		public WbxmlSerializer()
		{
		}

		internal static int tagToken(int index)
		{
			if (index < 0 || index > MAX_TAG_INDEX)
			{
				throw new System.ArgumentException("Tag index out of range: " + index);
			}
			return index + 5;
		}

		internal static int attrStartToken(int index)
		{
			if (index < 0 || index > MAX_ATTR_INDEX)
			{
				throw new System.ArgumentException("Attribute index out of range: " + index);
			}
			return index < 0x40 - 5 ? index + 5 : index - (0x40 - 5) + 0x45;
		}

		internal static int attrValueToken(int index)
		{
			if (index < 0 || index > MAX_VALUE_INDEX)
			{
				throw new System.ArgumentException("Attribute value index out of range: " + index);
			}
			return index < 0xC0 - 0x85 ? index + 0x85 : index - (0xC0 - 0x85) + 0xC5;
		}

		/// <summary>Strings for the string table of the header; set it before startDocument.</summary>
		public virtual void  setStringTable(System.String[] strings)
		{
			System.IO.MemoryStream table = new System.IO.MemoryStream();
			m_StringTable = new javaNet.util.Hashtable();
			if (strings != null)
			{
				for (int i = 0; i < strings.Length; i++)
				{
					if (strings[i] != null && !m_StringTable.containsKey(strings[i]))
					{
						m_StringTable.put(strings[i], new javaNet.lang.Integer((int) table.Length));
						byte[] b = System.Text.Encoding.UTF8.GetBytes(strings[i]);
						table.Write(b, 0, b.Length);
						table.WriteByte(0);
					}
				}
			}
			m_StringTableBytes = table.ToArray();
		}

		public virtual void  setOutput(javaNet.io.OutputStream os, System.String encoding)
		{
			// Strings are always written as UTF-8, whatever encoding is named.
			m_Out = os;
			m_Length = 0;
			m_TagPage = 0;
			m_AttrPage = 0;
			m_Depth = 0;
			m_Pending = false;
		}

		public virtual void  startDocument(System.String encoding, javaNet.lang.Boolean standalone)
		{
			write(WBXML_VERSION);
			writeInt(PUBLIC_ID_UNKNOWN);
			writeInt(CHARSET_UTF8);
			if (m_StringTableBytes == null)
			{
				writeInt(0);
			}
			else
			{
				writeInt(m_StringTableBytes.Length);
				write(m_StringTableBytes, 0, m_StringTableBytes.Length);
			}
		}

		/// <summary>Closes the tags that are still open and flushes the output.</summary>
		public virtual void  endDocument()
		{
			while (m_Depth > 0)
			{
				endTag();
			}
			flush();
		}

		public virtual void  flush()
		{
			checkPending(false);
			m_Out.flush();
		}

		public virtual int getDepth()
		{
			return m_Depth;
		}

		/// <summary>Number of bytes written so far, the held-back start tag not counted.</summary>
		public virtual int getLength()
		{
			return m_Length;
		}

		public virtual void  startTag(int tag)
		{
			checkPending(false);
			m_Pending = true;
			m_PendingTag = tag;
			m_PendingName = null;
			m_PendingAttributes.SetLength(0);
			m_Depth++;
		}

		public virtual void  startTag(int page, int index)
		{
			startTag((page << 8) + index);
		}

		/// <summary>A tag without code page token; its name must be in the string table.</summary>
		public virtual void  startTag(System.String name)
		{
			startTag(0);
			m_PendingName = name;
		}

		public virtual void  endTag()
		{
			if (m_Depth == 0)
			{
				throw new System.InvalidOperationException("endTag without open tag");
			}
			if (m_Pending)
			{
				// no content: the tag token says so and no END follows
				checkPending(true);
			}
			else
			{
				write(END);
			}
			m_Depth--;
		}

		public virtual void  emptyTag(int tag)
		{
			startTag(tag);
			endTag();
		}

		/// <summary>A tag holding text; a null text gives an empty tag.</summary>
		public virtual void  stringTag(int tag, System.String text)
		{
			startTag(tag);
			this.text(text);
			endTag();
		}

		/// <summary>A list tag with one item tag per element of the vector, holding its text.</summary>
		public virtual void  vectorTag(int listTag, int itemTag, javaNet.util.Vector items)
		{
			startTag(listTag);
			if (items != null)
			{
				for (int i = 0; i < items.size(); i++)
				{
					System.Object item = items.elementAt(i);
					stringTag(itemTag, item == null ? null : item.ToString());
				}
			}
			endTag();
		}

		public virtual void  attribute(int attr, System.String value_Renamed)
		{
			attributeStart(attr);
			attributeString(value_Renamed);
		}

		/// <summary>An attribute whose value is a code page token, (page &lt;&lt; 8) + index.</summary>
		public virtual void  attribute(int attr, int value_Renamed)
		{
			attributeStart(attr);
			int page = value_Renamed >> 8;
			if (page != m_AttrPage)
			{
				m_PendingAttributes.WriteByte(SWITCH_PAGE);
				m_PendingAttributes.WriteByte((byte) page);
				m_AttrPage = page;
			}
			m_PendingAttributes.WriteByte((byte) attrValueToken(value_Renamed & 0xFF));
		}

		public virtual void  attribute(int page, int index, System.String value_Renamed)
		{
			attribute((page << 8) + index, value_Renamed);
		}

		public virtual void  attribute(int page, int index, int valueIndex)
		{
			attribute((page << 8) + index, (page << 8) + valueIndex);
		}

		/// <summary>An attribute without code page token; its name must be in the string table.</summary>
		public virtual void  attribute(System.String name, System.String value_Renamed)
		{
			checkAttributeAllowed();
			m_PendingAttributes.WriteByte(LITERAL);
			writeInt(m_PendingAttributes, stringTableIndex(name));
			attributeString(value_Renamed);
		}

		public virtual void  text(System.String text)
		{
			if (text == null)
			{
				return ;
			}
			checkPending(false);
			write(STR_I);
			writeString(text);
		}

		/// <summary>Text written as a reference into the string table.</summary>
		public virtual void  stringtable_text(System.String text)
		{
			checkPending(false);
			write(STR_T);
			writeInt(stringTableIndex(text));
		}

		/// <summary>Opaque (binary) content.</summary>
		public virtual void  bytes(byte[] data)
		{
			checkPending(false);
			write(OPAQUE);
			writeInt(data.Length);
			write(data, 0, data.Length);
		}

		private void  attributeStart(int attr)
		{
			checkAttributeAllowed();
			int page = attr >> 8;
			if (page != m_AttrPage)
			{
				m_PendingAttributes.WriteByte(SWITCH_PAGE);
				m_PendingAttributes.WriteByte((byte) page);
				m_AttrPage = page;
			}
			m_PendingAttributes.WriteByte((byte) attrStartToken(attr & 0xFF));
		}

		private void  attributeString(System.String value_Renamed)
		{
			if (value_Renamed == null)
			{
				return ;
			}
			if (m_StringTable != null && m_StringTable.containsKey(value_Renamed))
			{
				m_PendingAttributes.WriteByte(STR_T);
				writeInt(m_PendingAttributes, stringTableIndex(value_Renamed));
			}
			else
			{
				m_PendingAttributes.WriteByte(STR_I);
				byte[] b = System.Text.Encoding.UTF8.GetBytes(value_Renamed);
				m_PendingAttributes.Write(b, 0, b.Length);
				m_PendingAttributes.WriteByte(0);
			}
		}

		private void  checkAttributeAllowed()
		{
			if (!m_Pending)
			{
				throw new System.InvalidOperationException("attribute outside of a start tag");
			}
		}

		private int stringTableIndex(System.String s)
		{
			javaNet.lang.Integer offset = m_StringTable == null ? null : (javaNet.lang.Integer) m_StringTable.get(s);
			if (offset == null)
			{
				throw new System.ArgumentException("Not in the string table: " + s);
			}
			return offset.intValue();
		}

		/// <summary>Writes the held-back start tag; degenerated means it has no content.</summary>
		private void  checkPending(bool degenerated)
		{
			if (!m_Pending)
			{
				return ;
			}
			m_Pending = false;
			int token;
			int offset = -1;
			if (m_PendingName != null)
			{
				token = LITERAL;
				offset = stringTableIndex(m_PendingName);
			}
			else
			{
				int page = m_PendingTag >> 8;
				if (page != m_TagPage)
				{
					write(SWITCH_PAGE);
					write(page);
					m_TagPage = page;
				}
				token = tagToken(m_PendingTag & 0xFF);
			}
			if (m_PendingAttributes.Length > 0)
			{
				token |= HAS_ATTRIBUTES;
			}
			if (!degenerated)
			{
				token |= HAS_CONTENT;
			}
			write(token);
			if (offset >= 0)
			{
				writeInt(offset);
			}
			if (m_PendingAttributes.Length > 0)
			{
				byte[] attributes = m_PendingAttributes.ToArray();
				write(attributes, 0, attributes.Length);
				write(END);
				m_PendingAttributes.SetLength(0);
			}
		}

		private void  write(int b)
		{
			m_Out.write(b);
			m_Length++;
		}

		private void  write(byte[] b, int off, int len)
		{
			m_Out.write(b, off, len);
			m_Length += len;
		}

		private void  writeString(System.String s)
		{
			byte[] b = System.Text.Encoding.UTF8.GetBytes(s);
			write(b, 0, b.Length);
			write(0);
		}

		/// <summary>Multi-byte integer, 7 bits per byte, high bit set on all but the last byte.</summary>
		private void  writeInt(int value_Renamed)
		{
			byte[] b = encodeInt(value_Renamed);
			write(b, 0, b.Length);
		}

		private static void  writeInt(System.IO.MemoryStream ms, int value_Renamed)
		{
			byte[] b = encodeInt(value_Renamed);
			ms.Write(b, 0, b.Length);
		}

		private static byte[] encodeInt(int value_Renamed)
		{
			byte[] buf = new byte[5];
			int idx = 0;
			do
			{
				buf[idx++] = (byte) (value_Renamed & 0x7f);
				value_Renamed = (int) ((uint) value_Renamed >> 7);
			}
			while (value_Renamed != 0);
			byte[] result = new byte[idx];
			for (int i = 0; i < idx; i++)
			{
				result[i] = (byte) (buf[idx - 1 - i] | (i < idx - 1 ? 0x80 : 0));
			}
			return result;
		}
	}
}
