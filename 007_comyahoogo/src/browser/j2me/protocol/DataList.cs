/*
 * Keeps the named values of a component as a singly linked chain of DataItems, with a head and a
 * tail. The static setters create the list when it is null, reuse the first item of the same name
 * and give it the new type; the getters return null for a missing list, a missing name or another
 * type. writeWBXML and readWBXMLDataList carry the same chain to and from the server, and
 * writeDataListNull and readDataListNull keep it in storage, each reader taking the fields in the
 * order its writer put them.
 */
namespace com.yahoo.go.browser.j2me.protocol {
		using WbxmlParser = com.yahoo.go.j2me.wbxml.WbxmlParser;
		using WbxmlSerializer = com.yahoo.go.j2me.wbxml.WbxmlSerializer;
		using DataInputStream = javaNet.io.DataInputStream;
		using DataOutputStream = javaNet.io.DataOutputStream;

		/// <summary>
		/// An ordered list of named DataItems: the values, data and server data a component
		/// carries. The static setters take a null list and return the list to store back.
		/// </summary>
		public class DataList
		{
			// the tags of a list inside the tag that holds it
			public const int TAG_ITEM = 5;
			public const int TAG_NAME = 6;
			public const int TAG_TEXT = 7;
			public const int TAG_TEXT_CONTENT = 8;
			public const int TAG_BOOLEAN = 9;
			public const int TAG_LIST = 10;

			/// <summary>
			/// Both are null while the list is empty; m_Last lets addItem append without walking
			/// the chain, so every change to the chain must keep it on the final item.
			/// </summary>
			private DataItem m_First = null;
			private DataItem m_Last = null;

			public DataList() {
			}

			public DataItem getFirst() { return m_First; }

			public void addItem(DataItem item)
			{
				if (m_First == null) {
					m_First = item;
				} else {
					m_Last.m_Next = item;
				}
				m_Last = item;
				// Cleared so that an item taken from another chain does not bring that chain's
				// later items along.
				item.m_Next = null;
			}

			/// <summary>
			/// Returns the first item of that name; name must not be null, since Equals is called
			/// on it, but item names may be.
			/// </summary>
			private DataItem findItem(string name)
			{
				for (DataItem item = m_First; item != null; item = item.m_Next) {
					if (name.Equals(item.m_Name)) {
						return item;
					}
				}
				return null;
			}

			private static DataItem getOrAddItem(DataList list, string name, int type)
			{
				DataItem item = list.findItem(name);
				if (item == null) {
					item = new DataItem();
					item.m_Name = name;
					list.addItem(item);
				}
				// An existing item takes the new type: a "Checked" boolean set again with
				// setItemText becomes a text, and getItemBoolean then returns null for it.
				item.m_Type = type;
				return item;
			}

			//==================================================================
			// item access
			//==================================================================

			public static DataList setItemText(DataList list, string name, string text)
			{
				if (list == null) {
					list = new DataList();
				}
				// The caller stores the result back, for example list = setItemText(list, "Value",
				// text), since a null list is replaced by a new one here.
				getOrAddItem(list, name, DataItem.TYPE_TEXT).m_Text = text;
				return list;
			}

			/// <summary>
			/// Like setItemText, for the body of a multi-line field; the server gets it in its
			/// own tag.
			/// </summary>
			public static DataList setItemTextContent(DataList list, string name, string text)
			{
				if (list == null) {
					list = new DataList();
				}
				getOrAddItem(list, name, DataItem.TYPE_TEXT_CONTENT).m_Text = text;
				return list;
			}

			public static string getItemText(DataList list, string name)
			{
				if (list != null) {
					DataItem item = list.findItem(name);
					// Text and text content are both read as text; only the tag they are written
					// in differs.
					if (item != null && (item.m_Type == DataItem.TYPE_TEXT || item.m_Type == DataItem.TYPE_TEXT_CONTENT)) {
						return item.m_Text;
					}
				}
				return null;
			}

			public static DataList setItemBoolean(DataList list, string name, javaNet.lang.Boolean b)
			{
				if (list == null) {
					list = new DataList();
				}
				// a null value removes the item
				if (b == null) {
					// The list is still created when it was null, so removing from a null list
					// gives an empty list, not null.
					list.removeItem(name);
					return list;
				}
				getOrAddItem(list, name, DataItem.TYPE_BOOLEAN).m_Boolean = b.booleanValue();
				return list;
			}

			/// <summary>
			/// Null when the list has no boolean of that name.
			/// </summary>
			public static javaNet.lang.Boolean getItemBoolean(DataList list, string name)
			{
				if (list != null) {
					DataItem item = list.findItem(name);
					if (item != null && item.m_Type == DataItem.TYPE_BOOLEAN) {
						return item.m_Boolean ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE;
					}
				}
				return null;
			}

			public static DataList setItemDataList(DataList list, string name, DataList value)
			{
				if (list == null) {
					list = new DataList();
				}
				// a null value removes the item
				if (value == null) {
					list.removeItem(name);
					return list;
				}
				getOrAddItem(list, name, DataItem.TYPE_LIST).m_List = value;
				return list;
			}

			/// <summary>
			/// The first item of the named nested list; the others follow it through getNext().
			/// </summary>
			public static DataItem getItemDataList(DataList list, string name)
			{
				if (list != null) {
					DataItem item = list.findItem(name);
					// A list item whose nested list is null reads like a missing one.
					if (item != null && item.m_Type == DataItem.TYPE_LIST && item.m_List != null) {
						return item.m_List.m_First;
					}
				}
				return null;
			}

			/// <summary>
			/// Only the first item of that name is removed; with a single item, m_First and m_Last
			/// both become null.
			/// </summary>
			private void removeItem(string name)
			{
				DataItem prev = null;
				for (DataItem item = m_First; item != null; item = item.m_Next) {
					if (name.Equals(item.m_Name)) {
						if (prev == null) {
							m_First = item.m_Next;
						} else {
							prev.m_Next = item.m_Next;
						}
						if (m_Last == item) {
							// Without this, m_Last would keep pointing at the removed item and the
							// next addItem would hang new items off it.
							m_Last = prev;
						}
						item.m_Next = null;
						return;
					}
					prev = item;
				}
			}

			//==================================================================
			// WBXML
			//==================================================================

			/// <summary>
			/// Writes the list inside the given tag; a null list writes nothing.
			/// </summary>
			public static void writeWBXML(WbxmlSerializer writer, int tag, DataList list)
			{
				if (list == null) {
					return;
				}
				// Each item goes inside TAG_ITEM as a TAG_NAME, left out when the name is null,
				// followed by one value tag.
				writer.startTag(tag);
				for (DataItem item = list.m_First; item != null; item = item.m_Next) {
					writer.startTag(TAG_ITEM);
					DataItem.writeTextTag(writer, TAG_NAME, item.m_Name);
					switch (item.m_Type) {
					case DataItem.TYPE_TEXT:
						// A null text is written as "" because writeTextTag writes no tag for
						// null, and the item would then carry no value at all.
						DataItem.writeTextTag(writer, TAG_TEXT, item.m_Text == null ? "" : item.m_Text);
						break;
					case DataItem.TYPE_TEXT_CONTENT:
						DataItem.writeTextTag(writer, TAG_TEXT_CONTENT, item.m_Text == null ? "" : item.m_Text);
						break;
					case DataItem.TYPE_BOOLEAN:
						DataItem.writeTextTag(writer, TAG_BOOLEAN, item.m_Boolean ? "1" : "0");
						break;
					case DataItem.TYPE_LIST:
						// A null nested list writes nothing, so the item arrives with its name
						// only and readWBXMLItem keeps the default TYPE_TEXT with a null text.
						writeWBXML(writer, TAG_LIST, item.m_List);
						break;
					}
					writer.endTag();
				}
				writer.endTag();
			}

			/// <summary>
			/// Reads the items up to the end tag of the list; the start tag has been read already.
			/// </summary>
			public static DataList readWBXMLDataList(WbxmlParser reader, int tag)
			{
				DataList list = new DataList();
				while (true) {
					int nextType = reader.next();
					if (nextType == WbxmlParser.START_TAG) {
						if (reader.getName() == TAG_ITEM) {
							list.addItem(readWBXMLItem(reader));
						} else {
							// Tags other than TAG_ITEM are skipped whole, their contents with
							// them.
							reader.skipCurrentTag();
						}
					} else if (nextType == WbxmlParser.END_TAG) {
						// Items and skipped tags use up their own end tags, so the first end tag
						// seen here closes the list.
						break;
					} else if (nextType == WbxmlParser.END_DOCUMENT) {
						WbxmlParser.throwUnexpectedEndOfFile();
					}
				}
				return list;
			}

			private static DataItem readWBXMLItem(WbxmlParser reader)
			{
				DataItem item = new DataItem();
				// The field tag whose text is being read; -1 while none is open.
				int currentTag = -1;
				while (true) {
					int nextType = reader.next();
					if (nextType == WbxmlParser.START_TAG) {
						currentTag = reader.getName();
						switch (currentTag) {
						case TAG_TEXT:
							item.m_Type = DataItem.TYPE_TEXT;
							// Set at the start tag so that an empty text tag gives "" instead of
							// null.
							item.m_Text = "";
							break;
						case TAG_TEXT_CONTENT:
							item.m_Type = DataItem.TYPE_TEXT_CONTENT;
							item.m_Text = "";
							break;
						case TAG_BOOLEAN:
							item.m_Type = DataItem.TYPE_BOOLEAN;
							break;
						case TAG_LIST:
							item.m_Type = DataItem.TYPE_LIST;
							// The nested reader uses up the end tag of TAG_LIST itself, so no
							// field is open after it.
							item.m_List = readWBXMLDataList(reader, currentTag);
							currentTag = -1;
							break;
						case TAG_NAME:
							break;
						default:
							reader.skipCurrentTag();
							currentTag = -1;
							break;
						}
					} else if (nextType == WbxmlParser.TEXT) {
						string text = reader.getText();
						switch (currentTag) {
						case TAG_NAME:
							item.m_Name = DataItem.parseString(item.m_Name, text);
							break;
						case TAG_TEXT:
						case TAG_TEXT_CONTENT:
							item.m_Text = DataItem.parseString(item.m_Text, text);
							break;
						case TAG_BOOLEAN:
							// Each piece is parsed alone, so with text in two pieces the last one
							// decides: "1" or "true" in any case gives true.
							item.m_Boolean = DataItem.parseBoolean(text);
							break;
						}
					} else if (nextType == WbxmlParser.END_TAG) {
						// the end of a field tag, or of the item when no field is open
						if (currentTag == -1) {
							break;
						}
						currentTag = -1;
					} else if (nextType == WbxmlParser.END_DOCUMENT) {
						WbxmlParser.throwUnexpectedEndOfFile();
					}
				}
				return item;
			}

			//==================================================================
			// file storage
			//==================================================================

			public static void writeDataListNull(DataOutputStream out_Renamed, DataList list)
			{
				// Stored as: a present flag, the item count, then for each item its name, its type
				// as a byte and its value.
				out_Renamed.writeBoolean(list != null);
				if (list == null) {
					return;
				}
				// The list keeps no size, so the items are counted before they are written.
				int count = 0;
				for (DataItem item = list.m_First; item != null; item = item.m_Next) {
					count++;
				}
				out_Renamed.writeInt(count);
				for (DataItem item = list.m_First; item != null; item = item.m_Next) {
					DataItem.writeStringNull(out_Renamed, item.m_Name);
					out_Renamed.writeByte(item.m_Type);
					switch (item.m_Type) {
					case DataItem.TYPE_BOOLEAN:
						out_Renamed.writeBoolean(item.m_Boolean);
						break;
					case DataItem.TYPE_LIST:
						writeDataListNull(out_Renamed, item.m_List);
						break;
					// Covers TYPE_TEXT and TYPE_TEXT_CONTENT, both kept as a nullable string.
					default:
						DataItem.writeStringNull(out_Renamed, item.m_Text);
						break;
					}
				}
			}

			public static DataList readDataListNull(DataInputStream in_Renamed)
			{
				if (!in_Renamed.readBoolean()) {
					return null;
				}
				DataList list = new DataList();
				// The reads below must follow writeDataListNull field by field; any change to one
				// needs the same change in the other.
				int count = in_Renamed.readInt();
				for (int i = 0; i < count; i++) {
					DataItem item = new DataItem();
					item.m_Name = DataItem.readStringNull(in_Renamed);
					item.m_Type = in_Renamed.readByte();
					switch (item.m_Type) {
					case DataItem.TYPE_BOOLEAN:
						item.m_Boolean = in_Renamed.readBoolean();
						break;
					case DataItem.TYPE_LIST:
						// Nested lists are read the same way, their present flag included, so a
						// null nested list comes back as null.
						item.m_List = readDataListNull(in_Renamed);
						break;
					default:
						item.m_Text = DataItem.readStringNull(in_Renamed);
						break;
					}
					list.addItem(item);
				}
				return list;
			}
		}
}
