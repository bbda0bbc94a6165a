namespace com.yahoo.go.browser.j2me.protocol {
		using WbxmlParser = com.yahoo.go.j2me.wbxml.WbxmlParser;
		using WbxmlSerializer = com.yahoo.go.j2me.wbxml.WbxmlSerializer;
		using ByteArrayOutputStream = javaNet.io.ByteArrayOutputStream;
		using DataInputStream = javaNet.io.DataInputStream;
		using DataOutputStream = javaNet.io.DataOutputStream;
		using InputStream = javaNet.io.InputStream;

		/// <summary>
		/// One named value of a DataList: a text, a text content, a boolean or a nested list.
		/// The static helpers read and write the fields of the inline browser protocol.
		/// </summary>
		public class DataItem
		{
			/// <summary>
			/// The root tag of every browser request and response.
			/// </summary>
			public const int TAG_ROOT = 0;

			// the kinds of values an item carries
			public const int TYPE_TEXT = 0;
			public const int TYPE_TEXT_CONTENT = 1;
			public const int TYPE_BOOLEAN = 2;
			public const int TYPE_LIST = 3;

			// the component classes, as the server names them in the class tag
			public const int CLASS_UNKNOWN = 0;
			public const int CLASS_PAGE = 1;
			public const int CLASS_TEXT = 2;
			public const int CLASS_LINK = 3;
			public const int CLASS_IMAGE = 4;
			public const int CLASS_EDIT = 5;
			public const int CLASS_CHECK = 6;
			public const int CLASS_BUTTON = 7;
			public const int CLASS_LIST = 8;
			public const int CLASS_TITLE = 9;
			public const int CLASS_SEPARATOR = 10;
			public const int CLASS_PASSWORD = 11;

			private static readonly string[] CLASS_NAMES = {
				null, "Page", "Text", "Link", "Image", "Edit", "Check", "Button", "List", "Title", "Separator", "Password"
			};

			internal string m_Name;
			internal int m_Type;
			internal string m_Text;
			internal bool m_Boolean;
			internal DataList m_List;
			internal DataItem m_Next;

			public DataItem() {
			}

			public DataItem(string name, string text) {
				m_Name = name;
				m_Type = TYPE_TEXT;
				m_Text = text;
			}

			public string getName() { return m_Name; }
			public int getType() { return m_Type; }
			public string getText() { return m_Text; }
			public bool getBoolean() { return m_Boolean; }
			public DataList getList() { return m_List; }
			public DataItem getNext() { return m_Next; }

			//==================================================================
			// value parsing
			//==================================================================

			/// <summary>
			/// A text may arrive in several pieces; each one is added to what was read before.
			/// </summary>
			public static string parseString(string current, string text)
			{
				if (current == null) {
					return text;
				}
				if (text == null) {
					return current;
				}
				return current + text;
			}

			/// <summary>
			/// An empty or malformed number gives -1, the "not set" value of the components.
			/// </summary>
			public static int parseInt(string text)
			{
				if (text == null) {
					return -1;
				}
				try {
					return int.Parse(text.Trim());
				} catch (System.FormatException) {
					return -1;
				} catch (System.OverflowException) {
					return -1;
				}
			}

			public static bool parseBoolean(string text)
			{
				if (text == null) {
					return false;
				}
				text = text.Trim();
				return text.Equals("1") || text.ToLower().Equals("true");
			}

			/// <summary>
			/// The class is sent by name ("Page", "Link", ...) or by its number.
			/// </summary>
			public static int getComponentClassId(string text)
			{
				if (text == null) {
					return CLASS_UNKNOWN;
				}
				text = text.Trim();
				for (int i = 1; i < CLASS_NAMES.Length; i++) {
					if (CLASS_NAMES[i].Equals(text)) {
						return i;
					}
				}
				int id = parseInt(text);
				if (id > 0 && id < CLASS_NAMES.Length) {
					return id;
				}
				return CLASS_UNKNOWN;
			}

			//==================================================================
			// WBXML
			//==================================================================

			public static void startReading(WbxmlParser reader, InputStream stream)
			{
				reader.setInput(stream, "UTF-8");
			}

			public static void endReading(WbxmlParser reader)
			{
				// the stream belongs to the caller, who closes it
			}

			public static void startWriting(WbxmlSerializer writer, ByteArrayOutputStream stream)
			{
				writer.setOutput(stream, "UTF-8");
				writer.startDocument("UTF-8", null);
				writer.startTag(TAG_ROOT);
			}

			public static void endWriting(WbxmlSerializer writer)
			{
				writer.endTag();
				writer.endDocument();
				writer.flush();
			}

			/// <summary>
			/// A null text writes no tag at all, so the server sees the field as not set.
			/// </summary>
			public static void writeTextTag(WbxmlSerializer writer, int tag, string text)
			{
				if (text != null) {
					writer.startTag(tag);
					writer.text(text);
					writer.endTag();
				}
			}

			public static void writeIntTag(WbxmlSerializer writer, int tag, int value)
			{
				writeTextTag(writer, tag, value.ToString());
			}

			//==================================================================
			// file storage
			//==================================================================

			public static void writeStringNull(DataOutputStream out_Renamed, string text)
			{
				out_Renamed.writeBoolean(text != null);
				if (text != null) {
					out_Renamed.writeUTF(text);
				}
			}

			public static string readStringNull(DataInputStream in_Renamed)
			{
				if (in_Renamed.readBoolean()) {
					return in_Renamed.readUTF();
				}
				return null;
			}
		}
}
