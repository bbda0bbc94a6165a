using System;
using com.yahoo.go.j2me.wbxml;

namespace com.yahoo.go.pim {
	/// <summary>
	/// Tags of the contact-sync protocol. They all sit on WBXML code page 0, so a tag code is its
	/// index. A request is TAG_REQUEST holding the header tags and one TAG_COMMAND per command; a
	/// response is TAG_RESPONSE with the same layout. A command holds its type, ids, status and
	/// either a vCard body or an item whose fields carry their field id in ATTR_FIELD_ID.
	/// </summary>
	public class ProtocolConstants {
		public const int TAG_REQUEST = 0;
		public const int TAG_RESPONSE = 1;
		public const int TAG_INFO = 2;
		public const int TAG_STATUS = 3;
		public const int TAG_CMD_ID = 4;
		public const int TAG_SEQ = 5;
		public const int TAG_APP_TYPE = 6;
		public const int TAG_TYPE = 7;
		public const int TAG_ID = 8;
		public const int TAG_COMMAND = 9;
		public const int TAG_LUID = 10;
		public const int TAG_ITEM = 11;
		public const int TAG_TIME = 12;
		/// <summary>A text field of an item.</summary>
		public const int TAG_FIELD = 13;
		public const int TAG_YID = 14;
		public const int TAG_FORMAT = 15;
		public const int TAG_BODY = 16;
		/// <summary>A binary field of an item, as opaque data.</summary>
		public const int TAG_FIELD_BINARY = 17;
		/// <summary>A number field of an item.</summary>
		public const int TAG_FIELD_INT = 18;
		public const int TAG_ANCHOR = 19;
		public const int TAG_NEXT_ANCHOR = 20;
		public const int TAG_CMD_COUNT = 21;
		public const int TAG_FILTER_LIMIT = 22;
		public const int TAG_FILTER_TYPE = 23;
		
		/// <summary>Attribute of the field tags: the field id, as text.</summary>
		public const int ATTR_FIELD_ID = 0;
		
		/// <summary>Writes a tag holding the text; a null text gives an empty tag.</summary>
		public static void stringTag(int tag, string text, WbxmlSerializer ser) {
			ser.stringTag(tag, text);
		}
	}
}
