namespace com.yahoo.go.j2me.wbxml
{
	using System;

	using javaNet.io;
	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// WBXML pull parser, the reader of what WbxmlSerializer writes. Tag and attribute names and
	/// token attribute values come as codes, (code page &lt;&lt; 8) + index. Names and values
	/// given as strings come as ids below -1 that getTagNameFromId, getAttributeNameFromId and
	/// getAttributeValueFromId turn into the string; -1 stands for a missing attribute. An
	/// element without content gives START_TAG followed by END_TAG. Opaque content gives the
	/// event OPAQUE (64); its bytes are read on demand (getBytes, getBinaryInputStream) and
	/// skipped by the next call of next(). The header is optional: a stream that starts with a
	/// tag is read as a fragment without string table.
	/// </summary>
	public class WbxmlParser : XmlPullParser
	{
		internal bool m_IsWhitespace;

		private WbxmlInputStream m_In;
		private bool m_HeaderRead;
		private byte[] m_StringTable;
		private int m_TagPage;
		private int m_AttrPage;
		private int m_NextToken;
		private int m_EventType;

		// open elements; m_Name is the name of the current event
		private int[] m_NameStack = new int[16];
		private int m_Depth;
		private int m_Name;
		private bool m_Degenerated;

		private int[] m_AttrNames = new int[8];
		private int[] m_AttrValues = new int[8];
		private int m_AttrCount;

		private System.String m_Text;
		private bool m_OpaqueOpen;
		private byte[] m_Bytes;

		// strings handed out as ids: id = -(index + 2)
		private javaNet.util.Vector m_Strings;
		private javaNet.util.Hashtable m_StringTableIds;

		public WbxmlParser()
		{
		}

		public static void  exception(System.String message)
		{
			throw new System.IO.IOException(message);
		}

		public static void  throwUnexpectedEndOfFile()
		{
			throw new System.IO.EndOfStreamException("Unexpected end of file");
		}

		public virtual void  setInput(javaNet.io.InputStream is_Renamed, System.String encoding)
		{
			// Strings are always read as UTF-8.
			m_In = new WbxmlInputStream(is_Renamed, 2048);
			m_HeaderRead = false;
			m_StringTable = null;
			m_TagPage = 0;
			m_AttrPage = 0;
			m_NextToken = - 2;
			m_EventType = START_DOCUMENT;
			m_Depth = 0;
			m_Name = - 1;
			m_Degenerated = false;
			m_AttrCount = 0;
			m_Text = null;
			m_OpaqueOpen = false;
			m_Bytes = null;
			m_Strings = new javaNet.util.Vector();
			m_StringTableIds = new javaNet.util.Hashtable();
		}

		internal virtual System.String createString(byte[] buffer, int index, int length)
		{
			return m_In.createUTF8String(buffer, index, length);
		}

		public virtual int getEventType()
		{
			return m_EventType;
		}

		public virtual bool isWhitespace()
		{
			return m_EventType == TEXT && m_IsWhitespace;
		}

		public virtual int next()
		{
			if (m_OpaqueOpen)
			{
				// skips what was not read of the opaque data
				m_OpaqueOpen = false;
				m_In.popMaxBytes();
			}
			m_Text = null;
			m_Bytes = null;
			if (!m_HeaderRead)
			{
				readHeader();
			}
			if (m_Degenerated)
			{
				m_Degenerated = false;
				m_Depth--;
				m_Name = m_NameStack[m_Depth];
				m_EventType = END_TAG;
				return m_EventType;
			}
			
			while (true)
			{
				int token = readToken();
				switch (token)
				{
					case - 1: 
						m_EventType = END_DOCUMENT;
						return m_EventType;
					
					case WbxmlSerializer.SWITCH_PAGE: 
						m_TagPage = m_In.readInt8();
						break;
					
					case WbxmlSerializer.END: 
						if (m_Depth == 0)
						{
							exception("END without open tag");
						}
						m_Depth--;
						m_Name = m_NameStack[m_Depth];
						m_EventType = END_TAG;
						return m_EventType;
					
					case WbxmlSerializer.OPAQUE: 
						m_In.pushMaxBytes(m_In.readInt());
						m_OpaqueOpen = true;
						m_Name = m_Depth > 0 ? m_NameStack[m_Depth - 1] : - 1;
						m_EventType = OPAQUE;
						return m_EventType;
					
					case WbxmlSerializer.PI: 
						exception("Processing instructions are not supported");
						break;
					
					default: 
						if (isTextToken(token))
						{
							readText(token);
							m_Name = m_Depth > 0 ? m_NameStack[m_Depth - 1] : - 1;
							m_EventType = TEXT;
							return m_EventType;
						}
						if ((token & 0x3F) < 5 && (token & 0x3F) != WbxmlSerializer.LITERAL)
						{
							// EXT_0..2: extensions without value carry nothing we use
							break;
						}
						readStartTag(token);
						m_EventType = START_TAG;
						return m_EventType;
				}
			}
		}

		private static bool isTextToken(int token)
		{
			return token == WbxmlSerializer.STR_I || token == WbxmlSerializer.STR_T || token == WbxmlSerializer.ENTITY || (token >= WbxmlSerializer.EXT_I_0 && token <= WbxmlSerializer.EXT_I_0 + 2) || (token >= WbxmlSerializer.EXT_T_0 && token <= WbxmlSerializer.EXT_T_0 + 2);
		}

		private int readToken()
		{
			int token = m_NextToken;
			if (token != - 2)
			{
				m_NextToken = - 2;
				return token;
			}
			return m_In.read();
		}

		private void  readHeader()
		{
			m_HeaderRead = true;
			int version = m_In.read();
			// Versions 1.1 to 1.3 (0x01..0x03) are no token a document body may start with, so
			// anything else is the first token of a fragment.
			if (version < 0x01 || version > 0x03)
			{
				m_NextToken = version;
				return ;
			}
			int publicId = m_In.readInt();
			if (publicId == 0)
			{
				m_In.readInt(); // public id as string table index
			}
			m_In.readInt(); // charset
			int length = m_In.readInt();
			m_StringTable = new byte[length];
			m_In.readBytes(m_StringTable, 0, length);
		}

		private void  readText(int token)
		{
			javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
			m_IsWhitespace = true;
			while (true)
			{
				if (token == WbxmlSerializer.SWITCH_PAGE)
				{
					m_TagPage = m_In.readInt8();
				}
				else if (isTextToken(token))
				{
					sb.append(readTextPart(token));
				}
				else
				{
					m_NextToken = token;
					break;
				}
				token = m_In.read();
			}
			m_Text = sb.ToString();
		}

		/// <summary>Reads one string part (inline, table reference, entity or extension).</summary>
		private System.String readTextPart(int token)
		{
			if (token == WbxmlSerializer.STR_I || (token >= WbxmlSerializer.EXT_I_0 && token <= WbxmlSerializer.EXT_I_0 + 2))
			{
				return m_In.readInlineString(this);
			}
			if (token == WbxmlSerializer.ENTITY)
			{
				int c = m_In.readInt();
				if (c > 32)
				{
					m_IsWhitespace = false;
				}
				return System.Convert.ToString((char) c);
			}
			// STR_T or EXT_T_0..2
			System.String s = readTableString(m_In.readInt());
			if (s.Trim().Length > 0)
			{
				m_IsWhitespace = false;
			}
			return s;
		}

		private System.String readTableString(int offset)
		{
			if (m_StringTable == null || offset < 0 || offset >= m_StringTable.Length)
			{
				exception("Invalid string table reference: " + offset);
			}
			int end = offset;
			while (end < m_StringTable.Length && m_StringTable[end] != 0)
			{
				end++;
			}
			return createString(m_StringTable, offset, end - offset);
		}

		private int tableStringId(int offset)
		{
			javaNet.lang.Integer key = new javaNet.lang.Integer(offset);
			javaNet.lang.Integer id = (javaNet.lang.Integer) m_StringTableIds.get(key);
			if (id == null)
			{
				id = new javaNet.lang.Integer(stringId(readTableString(offset)));
				m_StringTableIds.put(key, id);
			}
			return id.intValue();
		}

		private int stringId(System.String s)
		{
			m_Strings.addElement(s);
			return - (m_Strings.size() + 1);
		}

		private System.String stringFromId(int id)
		{
			int index = - id - 2;
			if (index < 0 || index >= m_Strings.size())
			{
				return null;
			}
			return (System.String) m_Strings.elementAt(index);
		}

		private void  readStartTag(int token)
		{
			int name;
			if ((token & 0x3F) == WbxmlSerializer.LITERAL)
			{
				name = tableStringId(m_In.readInt());
			}
			else
			{
				name = (m_TagPage << 8) + (token & 0x3F) - 5;
			}
			m_AttrCount = 0;
			if ((token & WbxmlSerializer.HAS_ATTRIBUTES) != 0)
			{
				readAttributes();
			}
			if (m_Depth == m_NameStack.Length)
			{
				int[] stack = new int[m_Depth * 2];
				javaNet.lang.System.arraycopy(m_NameStack, 0, stack, 0, m_Depth);
				m_NameStack = stack;
			}
			m_NameStack[m_Depth] = name;
			m_Depth++;
			m_Name = name;
			m_Degenerated = (token & WbxmlSerializer.HAS_CONTENT) == 0;
		}

		private void  readAttributes()
		{
			int token = m_In.readInt8();
			while (token != WbxmlSerializer.END)
			{
				int name;
				if (token == WbxmlSerializer.SWITCH_PAGE)
				{
					m_AttrPage = m_In.readInt8();
					token = m_In.readInt8();
					continue;
				}
				if (token == WbxmlSerializer.LITERAL)
				{
					name = tableStringId(m_In.readInt());
				}
				else if (token >= 0x05 && token < 0x80 && (token < 0x40 || token > 0x44))
				{
					name = (m_AttrPage << 8) + (token < 0x40 ? token - 5 : token - 0x45 + (0x40 - 5));
				}
				else
				{
					exception("Unexpected attribute token: " + token);
					return ;
				}
				
				// value: one token, or string parts joined
				int valueCode = - 1;
				javaNet.lang.StringBuffer sb = null;
				m_IsWhitespace = true;
				while (true)
				{
					token = m_In.readInt8();
					if (token == WbxmlSerializer.SWITCH_PAGE)
					{
						m_AttrPage = m_In.readInt8();
					}
					else if (isTextToken(token))
					{
						if (sb == null)
						{
							sb = new javaNet.lang.StringBuffer();
						}
						sb.append(readTextPart(token));
					}
					else if (token == WbxmlSerializer.OPAQUE)
					{
						if (sb == null)
						{
							sb = new javaNet.lang.StringBuffer();
						}
						byte[] b = new byte[m_In.readInt()];
						m_In.readBytes(b, 0, b.Length);
						sb.append(createString(b, 0, b.Length));
					}
					else if (token >= 0x85 && token != WbxmlSerializer.OPAQUE && (token < 0xC0 || token > 0xC4))
					{
						valueCode = (m_AttrPage << 8) + (token < 0xC0 ? token - 0x85 : token - 0xC5 + (0xC0 - 0x85));
					}
					else
					{
						// the next attribute or the END of the list
						break;
					}
				}
				if (sb != null || valueCode == - 1)
				{
					valueCode = stringId(sb == null ? "" : sb.ToString());
				}
				
				if (m_AttrCount == m_AttrNames.Length)
				{
					int[] names = new int[m_AttrCount * 2];
					int[] values = new int[m_AttrCount * 2];
					javaNet.lang.System.arraycopy(m_AttrNames, 0, names, 0, m_AttrCount);
					javaNet.lang.System.arraycopy(m_AttrValues, 0, values, 0, m_AttrCount);
					m_AttrNames = names;
					m_AttrValues = values;
				}
				m_AttrNames[m_AttrCount] = name;
				m_AttrValues[m_AttrCount] = valueCode;
				m_AttrCount++;
			}
		}

		/// <summary>Code of the current tag ((page &lt;&lt; 8) + index) or the id of its name string.</summary>
		public virtual int getName()
		{
			return m_Name;
		}

		public virtual int getNameId()
		{
			return m_Name < 0 ? m_Name : (m_Name & 0xFF);
		}

		public virtual int getNameCodePage()
		{
			return m_Name < 0 ? - 1 : (m_Name >> 8);
		}

		public virtual System.String getTagNameFromId(int id)
		{
			return stringFromId(id);
		}

		public virtual bool isEmptyElementTag()
		{
			return m_EventType == START_TAG && m_Degenerated;
		}

		public virtual System.String getText()
		{
			return m_Text;
		}

		/// <summary>Reads the opaque data of the current OPAQUE event.</summary>
		public virtual byte[] getBytes()
		{
			if (m_EventType != OPAQUE)
			{
				return null;
			}
			if (m_Bytes == null)
			{
				m_Bytes = m_In.readRemainBytes();
			}
			return m_Bytes;
		}

		/// <summary>
		/// The opaque data of the current OPAQUE event as a stream that ends with the data; an
		/// event without data gives an empty stream.
		/// </summary>
		public virtual javaNet.io.InputStream getBinaryInputStream()
		{
			if (m_EventType == OPAQUE)
			{
				if (m_Bytes == null)
				{
					return m_In;
				}
				return new javaNet.io.ByteArrayInputStream(m_Bytes);
			}
			return new javaNet.io.ByteArrayInputStream(new byte[0]);
		}

		/// <summary>
		/// From a START_TAG, reads the text of the element and stops at its END_TAG; null when
		/// the element holds no text.
		/// </summary>
		public virtual System.String nextText()
		{
			if (m_EventType != START_TAG)
			{
				exception("START_TAG expected");
			}
			System.String text = null;
			int type = next();
			if (type == TEXT)
			{
				text = m_Text;
				type = next();
			}
			if (type != END_TAG)
			{
				exception("END_TAG expected");
			}
			return text;
		}

		/// <summary>
		/// From a START_TAG, reads the opaque data of the element and stops at its END_TAG; null
		/// when the element holds none.
		/// </summary>
		public virtual byte[] nextBytes()
		{
			if (m_EventType != START_TAG)
			{
				exception("START_TAG expected");
			}
			byte[] data = null;
			int type = next();
			if (type == OPAQUE)
			{
				data = getBytes();
				type = next();
			}
			if (type != END_TAG)
			{
				exception("END_TAG expected");
			}
			return data;
		}

		/// <summary>From a START_TAG, skips to the END_TAG of that element.</summary>
		public virtual void  skipCurrentTag()
		{
			if (m_EventType != START_TAG)
			{
				return ;
			}
			int level = 1;
			while (level > 0)
			{
				int type = next();
				if (type == START_TAG)
				{
					level++;
				}
				else if (type == END_TAG)
				{
					level--;
				}
				else if (type == END_DOCUMENT)
				{
					throwUnexpectedEndOfFile();
				}
			}
		}

		public virtual int getAttributeCount()
		{
			return m_AttrCount;
		}

		/// <summary>Code of attribute i ((page &lt;&lt; 8) + index) or the id of its name string.</summary>
		public virtual int getAttributeName(int i)
		{
			return m_AttrNames[i];
		}

		public virtual int getAttributeNameId(int i)
		{
			return m_AttrNames[i] < 0 ? m_AttrNames[i] : (m_AttrNames[i] & 0xFF);
		}

		public virtual int getAttributeNameCodePage(int i)
		{
			return m_AttrNames[i] < 0 ? - 1 : (m_AttrNames[i] >> 8);
		}

		public virtual System.String getAttributeNameFromId(int id)
		{
			return stringFromId(id);
		}

		/// <summary>Value code of attribute i, or the id of its value string.</summary>
		public virtual int getAttributeValue(int i)
		{
			return m_AttrValues[i];
		}

		public virtual int getAttributeValueId(int i)
		{
			return m_AttrValues[i] < 0 ? m_AttrValues[i] : (m_AttrValues[i] & 0xFF);
		}

		public virtual int getAttributeValueCodePage(int i)
		{
			return m_AttrValues[i] < 0 ? - 1 : (m_AttrValues[i] >> 8);
		}

		/// <summary>String value of attribute i; null when the value is a token.</summary>
		public virtual System.String getAttributeValueString(int i)
		{
			return stringFromId(m_AttrValues[i]);
		}

		public virtual System.String getAttributeValueFromId(int id)
		{
			return stringFromId(id);
		}

		/// <summary>Value code (or string id) of the attribute with the given code; -1 if absent.</summary>
		public virtual int findAttributeValue(int attr)
		{
			for (int i = 0; i < m_AttrCount; i++)
			{
				if (m_AttrNames[i] == attr)
				{
					return m_AttrValues[i];
				}
			}
			return - 1;
		}

		/// <summary>String value of the attribute with the given code; null if absent or a token.</summary>
		public virtual System.String findAttributeValueString(int attr)
		{
			return stringFromId(findAttributeValue(attr));
		}
	}
}
