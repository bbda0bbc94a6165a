namespace com.yahoo.go.j2me.wbxml
{
	using System;

	using com.yahoo.go.j2me.wbxml;

	/// <summary>
	/// Node of a doubly linked tree: each node keeps its parent, first and last child, and previous
	/// and next sibling. Attributes are stored as children of their element, mixed with text and
	/// element children in insertion order.
	/// </summary>
	public class SimpleXMLNode
	{
		public System.Object m_CookieObj; // used for temporary storage (e.g. in XSLT processing)
		public int m_Cookieflags; // used for temporary storage (e.g. in XSLT processing)
		public SimpleXMLNode m_parent; // parent in the tree
		private SimpleXMLNode m_firstElement; // first child in the tree, lastElement is only used when creating a tree
		private SimpleXMLNode m_lastElement; // last child in the tree, only used when generating a tree
		public SimpleXMLNode m_next; // next node with the same parent
		public SimpleXMLNode m_prev; // prev node with the same parent
		public System.String m_name = ""; // tag name in the case of a tag, attribute name in the case of an attribute
		public System.String m_value = ""; // value in the case of an attribute or text
		public int m_type = TYPE_ELEMENT; // 1=tag, 2=attribute, 4=pure text

		public const int TYPE_ELEMENT = 1;
		public const int TYPE_ATTRIBUTE = 2;
		public const int TYPE_TEXT = 4;
		public const int TYPE_ALL = 7;
		// the names the widget code uses for the same types
		public const int NODE = TYPE_ELEMENT;
		public const int ELEMENT_DATA = TYPE_ATTRIBUTE;
		public const int PCDATA = TYPE_TEXT;

		/// <summary> Node factory with optional insertion into an existing DOM
		/// 
		/// </summary>
		/// <param name="parent">pointer to parent, or null, in the case of a root node
		/// </param>
		/// <param name="name">the tag name or the attribute name (null for content)
		/// </param>
		/// <param name="value_Renamed">the string value (null for other types than content and attributes)
		/// </param>
		/// <param name="type">the node type (should be one of the TYPE_ constants)
		/// 
		/// </param>
		public SimpleXMLNode(SimpleXMLNode parent, System.String name, System.String value_Renamed, int type)
		{
			// Null name or value leaves the field at the empty string, so later Equals and Length
			// calls on them do not need null checks.
			m_type = type;
			if (name != null)
			{
				m_name = name;
			}
			if (value_Renamed != null)
			{
				m_value = value_Renamed;
			}
			if (parent != null)
			{
				// Appending to the parent here means a new node always lands after every existing
				// child, including its attributes.
				parent.addChildDirect(this);
			}
		}

		public virtual SimpleXMLNode getParent()
		{
			return (m_parent);
		}

		public virtual SimpleXMLNode getFirstChild()
		{
			return (m_firstElement);
		}
		
		public virtual SimpleXMLNode getPrev()
		{
			return (m_prev);
		}
		
		public virtual SimpleXMLNode getNext()
		{
			return (m_next);
		}
		
		/// <summary> Detaches all children matching the given type mask, keeping the other children.
		/// 
		/// </summary>
		public virtual void  removeAllChildrenWithType(int type)
		{
			// The next pointer is taken before detach because detach rewires m_next of the
			// neighbours.
			SimpleXMLNode node = m_firstElement;
			SimpleXMLNode next;
			while (node != null)
			{
				next = node.m_next;
				if ((node.m_type & type) != 0)
				{
					// primitive type comparison:
					node.detach(); // unlink the parent if it matches!
				}
				node = next;
			}
		}
		
		private void  addChildDirect(SimpleXMLNode node)
		{
			// Appends at the tail in O(1); the last-child pointer is what makes this possible
			// without walking the list.
			if (m_lastElement != null)
			{
				node.m_prev = m_lastElement;
				m_lastElement.m_next = node;
			}
			else
			{
				m_firstElement = node;
			}
			m_lastElement = node;
			node.m_parent = this;
		}
		
		public virtual void  addChild(SimpleXMLNode node)
		{
			// Text and attribute nodes silently ignore added children, as does a null node.
			if (m_type != TYPE_ELEMENT || node == null)
			{
				return ; // only tags can have children!
			}
			addChildDirect(node);
		}
		
		public virtual void  setValue(System.String value_Renamed)
		{
			if (m_type == TYPE_ELEMENT)
			{
				// lets see if we have a content child to set!
				for (SimpleXMLNode node = m_firstElement; node != null; node = node.m_next)
				{
					if (node.m_type == TYPE_TEXT)
					{
						if (value_Renamed != null)
							node.m_value = value_Renamed;
						else
							node.m_value = "";
						return ;
					}
				}
				// if it doesn't exist, then we have to create one, by convention this will ALWAYS be the only child
				new SimpleXMLNode(this, null, value_Renamed, TYPE_TEXT);
			}
			else
			{
				if (value_Renamed != null)
					m_value = value_Renamed;
				else
					m_value = "";
			}
		}
		
		public virtual void  detach()
		{
			// A node without a parent is left untouched; its sibling links are not cleared here.
			if (m_parent != null)
			{
				if (m_prev != null)
					m_prev.m_next = m_next;
				else
					m_parent.m_firstElement = m_next;
				if (m_next != null)
					m_next.m_prev = m_prev;
				else
					m_parent.m_lastElement = m_prev;
				m_parent = null;
			}
		}
		
		/// <summary> 
		/// Replaces this node with a new prebuild node.
		/// </summary>
		/// <param name="newNode">node to replace
		/// </param>
		/// <returns> true when replacing successful
		/// </returns>
		public virtual bool replaceNodeBy(SimpleXMLNode newNode)
		{
			// A root node cannot be replaced because there is no parent list to splice into.
			if (m_parent == null)
				return false;
			if (m_prev != null)
				m_prev.m_next = newNode;
			else
				m_parent.m_firstElement = newNode;
			if (m_next != null)
				m_next.m_prev = newNode;
			else
				m_parent.m_lastElement = newNode;
			
			// newNode is not detached from any earlier position first, so it should not already
			// sit in another list.
			newNode.m_next = m_next;
			newNode.m_prev = m_prev;
			newNode.m_parent = m_parent;
			m_next = null;
			m_prev = null;
			m_parent = null;
			return true;
		}

		/// <summary> <summary>Looks up the string value of a child with a specific name.</summary>
		/// 
		/// <param name="name">name of child or node value
		/// </param>
		/// <param name="type">value of node should be one of the TYPE_ constants, or
		/// fully compared with !=
		/// </param>
		/// <returns> String the value of the attribute x of an SimpleXMLNode node
		/// </returns>
		/// </summary>
		public virtual System.String getChildValueByName(System.String name, int type)
		{
			SimpleXMLNode child = getChildByName(name, type);
			if (child != null)
				return child.getStringValue();
			else
				return null;
		}
		
		/// <summary> namespace neutral version of getChildValueByName. </summary>
		/// <seealso cref=" getChildValueByName">
		/// </seealso>
		public virtual System.String getChildValueByQName(System.String name, int type)
		{
			SimpleXMLNode child = getChildByQName(name, type);
			if (child != null)
				return child.getStringValue();
			else
				return null;
		}
		
		/// <summary> <summary>Retrieve child node with specific name.
		/// </summary>
		/// 
		/// <param name="name">name of child or node value
		/// </param>
		/// <param name="type">value of node should be one of the TYPE_ constants, or
		/// fully compared with !=
		/// 
		/// </param>
		/// <returns> SimpleXMLNode the SimpleXMLNode node with name x
		/// </returns>
		/// </summary>
		public virtual SimpleXMLNode getChildByName(System.String name, int type)
		{
			return (_getChildByName(name, type, true));
		}
		
		/// <summary> namespace neutral version of getChildByName. </summary>
		/// <seealso cref=" getChildByName">
		/// </seealso>
		public virtual SimpleXMLNode getChildByQName(System.String name, int type)
		{
			return (_getChildByName(name, type, false));
		}

		private static bool isQName(System.String name, System.String eq)
		{
			int nlen = name.Length;
			int eqlen = eq.Length;
			int offset = nlen - eqlen;
			// Matches the whole name or the part after a prefix colon, e.g. "a:href" and "href"
			// both match "href", while "xhref" does not.
			return (name.EndsWith(eq) && ((offset == 0) || (name[offset - 1] == ':')));
		}
		
		private SimpleXMLNode _getChildByName(System.String name, int type, bool fullmatch)
		{
			for (SimpleXMLNode node = m_firstElement; node != null; node = node.m_next)
			{
				// type is a bit mask, so TYPE_ALL (7) searches elements, attributes and text
				// alike.
				if ((node.m_type & type) != 0)
				{
					if (fullmatch)
					{
						if (node.m_name.Equals(name))
						{
							return node;
						}
					}
					else if (isQName(node.m_name, name))
					{
						return node;
					}
				}
			}
			return (null); // not found!
		}
		
		public virtual bool isRoot()
		{
			return (m_parent == null);
		}
		
		public virtual SimpleXMLNode getRoot()
		{
			SimpleXMLNode node = this;
			while (node.m_parent != null)
			{
				node = node.m_parent;
			}
			return (node);
		}

		public static SimpleXMLNode createDOM(javaNet.io.InputStream is_Renamed, System.String[][] codePages)
		{
			WbxmlParser parser = new WbxmlParser();
			SimpleXMLNode root = null;
			SimpleXMLNode current = null;
			parser.setInput(is_Renamed, "UTF-8");

			while (true)
			{
				int type = parser.next();
				// Parser event codes: 2 start tag, 3 end tag, 4 text, 1 end of document; any other
				// event is skipped.
				if (type == 2) // start tag
				{
					System.String tagName;
					int tagNameID = parser.getNameId();
					// Negative ids refer to names the parser already holds as strings rather than
					// to a code page token.
					if (tagNameID < 0)
						tagName = parser.getTagNameFromId(tagNameID);
					else
					{
						int codePage = parser.getNameCodePage();
						// codePages holds three arrays per page: index page*3 for tags, page*3+1
						// for attribute names, page*3+2 for attribute values. For page 2, the tag
						// list is codePages[6].
						if ((codePage >= 0) && (codePages != null) && (codePages.Length > (codePage*3+0)) && (codePages[codePage*3+0] != null) && (codePages[codePage*3+0].Length > tagNameID))
						{
							tagName = codePages[codePage*3+0][tagNameID];
						}
						else
						{
							// An unknown token falls back to its number as text, so the tree keeps
							// a name instead of failing.
							tagName = System.Convert.ToString(tagNameID);
						}
						// Reached only when the code page array contains a null entry at that
						// token index.
						if (tagName == null)
						{
							throw new System.IO.IOException("Unexpected Tag CodePage: " + codePage + ":" + tagNameID);
						}
					}
					SimpleXMLNode child = new SimpleXMLNode(current, tagName, null, TYPE_ELEMENT); // insert us as a new node
					current = child;
					if (root == null)
					{
						root = child;
					}
					
					int attrCount = parser.getAttributeCount();
					for (int i = 0; i < attrCount; i++)
					{
						System.String attrName;
						int attrNameID = parser.getAttributeNameId(i);
						if (attrNameID < 0)
							attrName = parser.getAttributeNameFromId(attrNameID);
						else
						{
							int codePage = parser.getAttributeNameCodePage(i);
							if ((codePage >= 0) && (codePages != null) && (codePages.Length > (codePage*3+1)) && (codePages[codePage*3+1] != null) && (codePages[codePage*3+1].Length > attrNameID))
							{
								attrName = codePages[codePage*3+1][attrNameID];
							}
							else
							{
								attrName = System.Convert.ToString(attrNameID);
							}
							if (attrName == null)
							{
								throw new System.IO.IOException("Unexpected AttrName CodePage: " + codePage + ":" + attrNameID);
							}
						}
						
						System.String attrValue;
						int attrValueID = parser.getAttributeValueId(i);
						if (attrValueID < 0)
							attrValue = parser.getAttributeValueFromId(attrValueID);
						else
						{
							int codePage = parser.getAttributeValueCodePage(i);
							if ((codePage >= 0) && (codePages != null) && (codePages.Length > (codePage*3+2)) && (codePages[codePage*3+2] != null) && (codePages[codePage*3+2].Length > attrValueID))
							{
								attrValue = codePages[codePage*3+2][attrValueID];
							}
							else
							{
								attrValue = System.Convert.ToString(attrValueID);
							}
							if(attrValue == null)
							{
								throw new System.IO.IOException("Unexpected AttrValue CodePage: " + codePage + ":" + attrValueID);
							}
						}
						new SimpleXMLNode(child, attrName, attrValue, TYPE_ATTRIBUTE);
					}
				}
				else if (type == 1) // end of document
				{
					break;
				}
				else if (type == 3) // end tag
				{
					// An end tag with no open element means the input is unbalanced.
					if (current != null)
					{
						current = current.m_parent;
					}
					else
					{
						throw new System.IO.IOException("Unexpected END_TAG");
					}
				}
				else if (type == 4) // text
				{
					// Text before the first start tag or after the root closes is dropped.
					if (current != null)
					{
						// if inside parsing
						new SimpleXMLNode(current, null, parser.getText(), TYPE_TEXT);
					}
				}
			}
			// Null when the stream contained no start tag.
			return (root);
		}
		
		public virtual SimpleXMLNode copy(SimpleXMLNode parent)
		{
			// Deep copy in original child order; the copy is appended to parent, or becomes a new
			// root when parent is null.
			SimpleXMLNode node = new SimpleXMLNode(parent, m_name, m_value, m_type);
			for (SimpleXMLNode next = m_firstElement; next != null; next = next.m_next)
			{
				next.copy(node);
			}
			return (node);
		}
		
		public virtual bool applyNodeTest(System.String nodeTest, int principleType)
		{
			if ((nodeTest == null) || (nodeTest.Length == 0))
			{
				return (false);
			}
			if (nodeTest.Equals("*"))
			{
				return (((principleType & m_type) != 0));
			}
			if (nodeTest.Equals("text()"))
			{
				return (m_type == TYPE_TEXT);
			}
			if (nodeTest.Equals("node()"))
			{
				return (true);
			}
			if (nodeTest.Equals("comment()"))
			{
				return (false);
			}
			if (nodeTest.StartsWith("processing-instruction("))
			{
				return (false);
			}
			if (nodeTest.EndsWith(":*"))
			{
				// For "ns:*" the first length-1 characters, including the colon, must match the
				// start of the name.
				return (((principleType & m_type) != 0) && (String.Compare(nodeTest, 0, m_name, 0, nodeTest.Length - 1, false) == 0));
			}
			return (((principleType & m_type) != 0) && (nodeTest.Equals(m_name)));
		}
		
		public virtual void  getDescendants(System.String nodeTest, javaNet.util.Vector selection, bool onlyChildren, bool self)
		{
			// self adds this node before its descendants, giving document order.
			if (self && applyNodeTest(nodeTest, TYPE_ELEMENT))
			{
				selection.addElement(this);
			}
			for (SimpleXMLNode node = m_firstElement; node != null; node = node.m_next)
			{
				if (node.applyNodeTest(nodeTest, TYPE_ELEMENT))
				{
					selection.addElement(node);
				}
				if (!onlyChildren)
				{
					// Recursion passes self=false since each child was already tested in this
					// loop.
					node.getDescendants(nodeTest, selection, onlyChildren, false);
				}
			}
		}
		
		public virtual void  getAncestors(System.String nodeTest, javaNet.util.Vector selection, bool onlyParent, bool self)
		{
			if (self && applyNodeTest(nodeTest, TYPE_ELEMENT))
			{
				selection.addElement(this);
			}
			if (m_parent != null)
			{
				if (m_parent.applyNodeTest(nodeTest, TYPE_ELEMENT))
				{
					selection.addElement(m_parent);
				}
				if (!onlyParent)
				{
					m_parent.getAncestors(nodeTest, selection, onlyParent, false);
				}
			}
		}
		
		public virtual void  getSiblings(System.String nodeTest, javaNet.util.Vector selection, bool prec)
		{
			// Attribute nodes yield nothing here, but an element's sibling walk still visits
			// attribute siblings; the type mask in applyNodeTest filters them.
			if (m_type != TYPE_ATTRIBUTE)
			{
				// attributes can't have any siblings per definition.
				if (prec)
				{
					// Preceding siblings are collected nearest first, i.e. in reverse document
					// order.
					for (SimpleXMLNode node = m_prev; node != null; node = node.m_prev)
					{
						if (node.applyNodeTest(nodeTest, TYPE_ELEMENT))
						{
							selection.addElement(node);
						}
					}
				}
				else
				{
					for (SimpleXMLNode node = m_next; node != null; node = node.m_next)
					{
						if (node.applyNodeTest(nodeTest, TYPE_ELEMENT))
						{
							selection.addElement(node);
						}
					}
				}
			}
		}
		
		public virtual void  getPrecOrFoll(System.String nodeTest, javaNet.util.Vector selection, bool prec)
		{
			getSiblings(nodeTest, selection, prec);
			if (m_parent != null)
			{
				// Walks up through every ancestor, adding their siblings after this node's own.
				m_parent.getPrecOrFoll(nodeTest, selection, prec);
			}
		}
		
		public virtual void  getAtributes(System.String nodeTest, javaNet.util.Vector selection)
		{
			if (m_type != TYPE_ELEMENT)
			{
				return ;
			}
			for (SimpleXMLNode node = m_firstElement; node != null; node = node.m_next)
			{
				if (node.applyNodeTest(nodeTest, TYPE_ATTRIBUTE))
				{
					selection.addElement(node);
				}
			}
		}
		
		public virtual System.String getStringValue()
		{
			if (TYPE_ELEMENT == m_type)
			{
				javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
				addStringValue(sb); // gather all contenst recursivly
				return sb.ToString();
			}
			else
				return m_value;
		}


		public virtual void  addStringValue(javaNet.lang.StringBuffer sb)
		{
			if (TYPE_ELEMENT == m_type)
			{
				for (SimpleXMLNode n = m_firstElement; n != null; n = n.m_next)
				{
					// Attribute values are excluded, so the string value of an element is the
					// concatenated text of its subtree.
					if (n.m_type != TYPE_ATTRIBUTE)
					{
						// only add non content and or tag attributes!
						n.addStringValue(sb); // iterate thru children;
					}
				}
			}
			else
			{
				sb.append(m_value);
			}
		}
		
		private static void  addContentString(javaNet.util.Hashtable table, javaNet.util.Vector keys, System.String str)
		{
			// strings are only inserted into the string table if they are longer than 4 characters and shorter than 256 characters
			if ((str.Length >= 5) && (str.Length < 256))
			{
				javaNet.lang.Boolean hit = (javaNet.lang.Boolean) table.get(str); // lets see if it already exists
				if (hit != null)
				{
					// The table records FALSE after the first sighting and TRUE after the second,
					// so only strings seen at least twice go into keys, and each only once.
					if (hit.booleanValue())
					{
						return ; // we encountered it before and already inserted it so we are done!
					}
					hit = javaNet.lang.Boolean.TRUE;
					keys.addElement(str); // second time we see this string, so we insert it only once!
				}
				else
				{
					hit = javaNet.lang.Boolean.FALSE;
				}
				table.put(str, hit); // remember whether the string has already been inserted
			}
			return ;
		}
		
		private void  generateStringTables(javaNet.util.Hashtable[] codePageTables, javaNet.util.Hashtable tagAndAttrNameTable, javaNet.util.Hashtable valueAndContentTable, javaNet.util.Vector valueAndContentVector)
		{
			if (m_type == TYPE_ELEMENT)
			{
				// Names that have a code page token are written as tokens and need no string table
				// entry.
				if (codePageTables == null || codePageTables[0] == null || !codePageTables[0].containsKey(m_name))
				{
					tagAndAttrNameTable.put(m_name, javaNet.lang.Boolean.TRUE);
				}
			}
			else if (m_type == TYPE_ATTRIBUTE)
			{
				if (codePageTables == null || codePageTables[1] == null || !codePageTables[1].containsKey(m_name))
				{
					tagAndAttrNameTable.put(m_name, javaNet.lang.Boolean.TRUE);
				}
				if (codePageTables == null || codePageTables[2] == null || !codePageTables[2].containsKey(m_value))
				{
					addContentString(valueAndContentTable, valueAndContentVector, m_value);
				}
			}
			else if (m_type == TYPE_TEXT)
			{
				// Text content is always considered, even when a code page token exists for the
				// same string.
				addContentString(valueAndContentTable, valueAndContentVector, m_value);
			}
			for (SimpleXMLNode nextNode = m_firstElement; nextNode != null; nextNode = nextNode.m_next)
			{
				nextNode.generateStringTables(codePageTables, tagAndAttrNameTable, valueAndContentTable, valueAndContentVector);
			}
		}
		
		private System.String[] generateStringTable(javaNet.util.Hashtable tagAndAttrNameTable, javaNet.util.Vector valueAndContentVector)
		{
			// based on tagAndAttrNameTable and valueAndContentVector
			
			// generate single string table (tag and attribute names first followed by values and content)
			int cnt, len;
			for (cnt = 0, len = valueAndContentVector.size(); cnt < len; cnt++)
			{
				// Content strings are merged into the name table, so the one table then serves as
				// the membership set that writeWBXML checks for text.
				tagAndAttrNameTable .put(valueAndContentVector.elementAt(cnt), javaNet.lang.Boolean.TRUE);
			}
			// Hashtable enumeration order is unspecified, so the table order may differ between
			// runs with the same tree.
			javaNet.util.Enumeration names = tagAndAttrNameTable.keys();
			System.String[] stringTable = new System.String[tagAndAttrNameTable.size()];
			cnt = 0;
			while (names.hasMoreElements())
			{
				System.String name = (System.String) names.nextElement();
				stringTable[cnt] = name;
				cnt++;
			}
			return stringTable;
		}
		
		private void  writeWBXML(WbxmlSerializer serializer, javaNet.util.Hashtable[] codePageTables, javaNet.util.Hashtable contentTable)
		{
			if (m_type == TYPE_ELEMENT)
			{
				System.Object ids;
				int[] cp_ids;
				
				if (codePageTables != null && codePageTables[0] != null)
					ids = codePageTables[0].get(m_name);
				else
					ids = null;
				
				if (ids != null)
				{
					cp_ids = (int[]) ids;
					serializer.startTag(cp_ids[0], cp_ids[1]);
				}
				else
				{
					serializer.startTag(m_name);
				}
				// All attributes are written before any content because WBXML places attributes
				// inside the start tag.
				for (SimpleXMLNode node = m_firstElement; node != null; node = node.m_next)
				{
					// process all attributes (needs to be processed before content)
					if (node.m_type == TYPE_ATTRIBUTE)
					{
						
						if (codePageTables != null && codePageTables[1] != null)
							ids = codePageTables[1].get(node.m_name);
						else
							ids = null;
						
						if (ids != null)
						{
							cp_ids = (int[]) ids;
							System.Object ids2;
							
							if (codePageTables != null && codePageTables[2] != null)
								ids2 = codePageTables[2].get(node.m_value);
							else
								ids2 = null;
							
							if (ids2 != null)
							{
								// value is an ID token too
								int[] cp2_ids = (int[]) ids2;
								// A value token is used only when it lies on the same code page as
								// its attribute name; otherwise the value is written as a string.
								if (cp2_ids[0] == cp_ids[0])
								{
									serializer.attribute(cp_ids[0], cp_ids[1], cp2_ids[1]);
								}
								else
								{
									serializer.attribute(cp_ids[0], cp_ids[1], node.m_value);
								}
							}
							else
							{
								serializer.attribute(cp_ids[0], cp_ids[1], node.m_value);
							}
						}
						else
						{
							serializer.attribute(node.m_name, node.m_value);
						}
					}
				}
				for (SimpleXMLNode node2 = m_firstElement; node2 != null; node2 = node2.m_next)
				{
					// process contents
					if (node2.m_type != TYPE_ATTRIBUTE)
					{
						// only add non content and or tag attributes!
						node2.writeWBXML(serializer, codePageTables, contentTable);
					}
				}
				serializer.endTag();
			}
			else if (m_type == TYPE_TEXT)
			{
				// The lookup table also contains tag and attribute names, so text equal to such a
				// name is written as a string table reference as well.
				if (contentTable.containsKey(m_value))
				{
					serializer.stringtable_text(m_value);
				}
				else
				{
					serializer.text(m_value);
				}
			}
		}
		
		private javaNet.util.Hashtable[] fillCodePageTables(javaNet.util.Hashtable[] codePageTables, int table, int page, System.String[] strings, int offset)
		{
			if (strings != null)
			{
				for (int i = 0; i < strings.Length; i++)
				{
					System.String tokenName = strings[i];
					if (tokenName != null)
					{
						if (codePageTables == null)
						{
							codePageTables = new javaNet.util.Hashtable[3];
						}
						if (codePageTables[table] == null)
						{
							codePageTables[table] = new javaNet.util.Hashtable();
						}
						// A non-null put result means the same token name already exists in this
						// table, on this or another page.
						if (codePageTables[table].put(tokenName, new int[]{page, i+offset}) != null)
						{
							throw new System.IO.IOException(tokenName + "is defined more than once in two codepages");
						}
					}
				}
			}
			return codePageTables;
		}
		
		/// <summary> Creates a few hash table to translate a b/w tag names/attributes
		/// and tag numbers to speed up the serializer
		/// </summary>
		private javaNet.util.Hashtable[] fillCodePageTables(System.String[][] codePages)
		{
			javaNet.util.Hashtable[] codePageTables = null;
			
			// codePages length must be a multiple of three; otherwise codePages[i] past the end
			// throws IndexOutOfRangeException.
			for (int i = 0, k = 0; i < codePages.Length; ++k)
			{
				// create all three mapping tables (0 for tags, 1 for attributes, 2 for their values)
				codePageTables = fillCodePageTables(codePageTables, 0, k, codePages[i], 0);
				++i;
				codePageTables = fillCodePageTables(codePageTables, 1, k, codePages[i], 0);
				++i;
				codePageTables = fillCodePageTables(codePageTables, 2, k, codePages[i], 0);
				++i;
			}
			return codePageTables;
		}
		
		public virtual void  serializeDocument(javaNet.io.OutputStream os, System.String[][] codePages)
		{
			javaNet.util.Hashtable[] codePageTables = null;

			// pass1: collect all content strings and tag/attr names
			javaNet.util.Hashtable tagAndAttrNameTable = new javaNet.util.Hashtable();
			javaNet.util.Hashtable valueAndContentTable = new javaNet.util.Hashtable();
			javaNet.util.Vector valueAndContentVector = new javaNet.util.Vector();

			if (codePages != null)
			{
				codePageTables = fillCodePageTables(codePages);
			}
			
			// Pass 1 builds the string table, which must be handed to the serializer before output
			// starts because WBXML writes it in the header.
			generateStringTables(codePageTables, tagAndAttrNameTable, valueAndContentTable, valueAndContentVector);
			valueAndContentTable = null;
			System.String[] stringTable = generateStringTable(tagAndAttrNameTable, valueAndContentVector);
			valueAndContentVector = null;
			
			////////////////////////////////// serialize output
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setStringTable(stringTable);
			serializer.setOutput(os, "UTF-8");
			// Pass 2 writes the tree itself.
			serializer.startDocument(null, javaNet.lang.Boolean.FALSE);
			writeWBXML(serializer, codePageTables, tagAndAttrNameTable);
			serializer.endDocument();
		}
		
		public virtual void  addChildWithText(System.String childName, System.String textValue)
		{
			SimpleXMLNode textWrapper = new SimpleXMLNode(this, childName, null, SimpleXMLNode.TYPE_ELEMENT);
			new SimpleXMLNode(textWrapper, null, textValue, SimpleXMLNode.TYPE_TEXT);
		}
	}
}
