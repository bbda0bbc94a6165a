using System;
using com.yahoo.go.j2me.wbxml;

namespace com.yahoo.go.pim {
	/// <summary>
	/// One contact as the sync sends it: parallel arrays of field ids (the AddressbookStorage
	/// ids) and values (string, byte[] or Integer; null for empty). An item made by the empty
	/// constructor, or with byId set, is laid out by field id, so values[f] is field f; the sync
	/// code relies on that layout (values[FIELD_PREFERRED_PHONE], copyContact).
	/// </summary>
	public class ContactItem {
		public const int UID = 1;
		public const int FIRST_NAME = 3;
		public const int MIDDLE_NAME = 4;
		public const int LAST_NAME = 5;
		public const int NICKNAME = 6;
		public const int TEL_HOME = 7;
		public const int TEL_WORK = 8;
		public const int TEL_MOBILE = 9;
		public const int TEL_PAGER = 10;
		public const int TEL_FAX = 11;
		public const int TEL_OTHER = 12;
		/// <summary>Holds the field id (Integer) of the preferred phone.</summary>
		public const int PREF_PHONE = 13;
		public const int EMAIL1 = 14;
		public const int EMAIL2 = 15;
		public const int EMAIL3 = 16;
		/// <summary>Holds the date as convertDate gives it.</summary>
		public const int BDAY = 17;
		public const int TITLE = 18;
		public const int MEMO = 19;
		public const int HOME_ADDR1 = 30;
		public const int HOME_ADDR_POSTCODE = 31;
		public const int HOME_ADDR_CITY = 32;
		public const int HOME_ADDR3 = 33;
		public const int HOME_ADDR_COUNTRY = 34;
		public const int HOME_WEB = 35;
		public const int WORK_ADDR1 = 36;
		public const int WORK_ADDR_POSTCODE = 37;
		public const int WORK_ADDR_CITY = 38;
		public const int WORK_ADDR3 = 39;
		public const int WORK_ADDR_COUNTRY = 40;
		public const int WORK_WEB = 41;
		public const int COMPANY = 42;
		
		public int[] fields;
		public object[] values;
		/// <summary>The device luid or the server id of the contact, when known.</summary>
		public string id;
		
		/// <summary>An empty item laid out by field id, holding every field of the store.</summary>
		public ContactItem() {
			fields = (int[]) AddressbookStorage.ALL_FIELDS.Clone();
			values = new object[fields.Length];
		}
		
		public ContactItem(int[] fields, object[] values) {
			this.fields = fields;
			this.values = values;
		}
		
		/// <summary>
		/// With byId the values are moved to the field-id layout of the empty constructor;
		/// otherwise the arrays are kept as given.
		/// </summary>
		public ContactItem(int[] fields, object[] values, bool byId) : this(fields, values) {
			if (byId) {
				this.fields = (int[]) AddressbookStorage.ALL_FIELDS.Clone();
				this.values = new object[this.fields.Length];
				for (int i = 0; i < fields.Length; i++) {
					addField(fields[i], values[i]);
				}
			}
		}
		
		private int indexOf(int field) {
			if (field >= 0 && field < fields.Length && fields[field] == field) {
				return field;
			}
			for (int i = 0; i < fields.Length; i++) {
				if (fields[i] == field) {
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>Sets the field, replacing its earlier value; a field not yet held is appended.</summary>
		public virtual void addField(int field, object value) {
			int i = indexOf(field);
			if (i < 0) {
				int[] newFields = new int[fields.Length + 1];
				object[] newValues = new object[fields.Length + 1];
				javaNet.lang.System.arraycopy(fields, 0, newFields, 0, fields.Length);
				javaNet.lang.System.arraycopy(values, 0, newValues, 0, fields.Length);
				i = fields.Length;
				newFields[i] = field;
				fields = newFields;
				values = newValues;
			}
			values[i] = value;
		}
		
		/// <summary>The text of the field, or null when it is empty or holds no text.</summary>
		public virtual string getStringField(int field) {
			int i = indexOf(field);
			if (i < 0) {
				return null;
			}
			return values[i] as string;
		}
		
		/// <summary>Removes the leading and trailing white space of every text value.</summary>
		public virtual void Trim() {
			for (int i = 0; i < values.Length; i++) {
				string s = values[i] as string;
				if (s != null) {
					values[i] = s.Trim();
				}
			}
		}
		
		public virtual object Clone() {
			ContactItem copy = new ContactItem((int[]) fields.Clone(), (object[]) values.Clone());
			copy.id = id;
			return copy;
		}
		
		/// <summary>
		/// The device phone type for the attribute bits of a TEL value; a value with none of the
		/// known bits is an other phone.
		/// </summary>
		public static int getPhoneType(int attributes) {
			if ((attributes & javax.microedition.pim.Contact.ATTR_MOBILE) != 0) {
				return TEL_MOBILE;
			}
			if ((attributes & javax.microedition.pim.Contact.ATTR_PAGER) != 0) {
				return TEL_PAGER;
			}
			if ((attributes & javax.microedition.pim.Contact.ATTR_FAX) != 0) {
				return TEL_FAX;
			}
			if ((attributes & javax.microedition.pim.Contact.ATTR_WORK) != 0) {
				return TEL_WORK;
			}
			if ((attributes & javax.microedition.pim.Contact.ATTR_HOME) != 0) {
				return TEL_HOME;
			}
			return TEL_OTHER;
		}
		
		/// <summary>A date (milliseconds since 1970, UTC) as the bytes of its "yyyyMMdd" text.</summary>
		public static byte[] convertDate(long millis) {
			DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(millis);
			return new javaNet.lang.String(date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)).getBytes();
		}
		
		/// <summary>Reverses convertDate: midnight UTC of that day, in milliseconds since 1970.</summary>
		public static long readDate(byte[] date) {
			string text = (string) new javaNet.lang.String(date);
			DateTime day = DateTime.ParseExact(text, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
			return (long) (day - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
		
		/// <summary>Writes the item tag with one tag per field that holds a value.</summary>
		internal virtual void output(WbxmlSerializer ser) {
			ser.startTag(ProtocolConstants.TAG_ITEM);
			for (int i = 0; i < fields.Length; i++) {
				object value = values[i];
				if (value == null || value == AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT) {
					continue;
				}
				if (value is byte[]) {
					ser.startTag(ProtocolConstants.TAG_FIELD_BINARY);
					ser.attribute(ProtocolConstants.ATTR_FIELD_ID, "" + fields[i]);
					ser.bytes((byte[]) value);
				} else if (value is javaNet.lang.Integer) {
					ser.startTag(ProtocolConstants.TAG_FIELD_INT);
					ser.attribute(ProtocolConstants.ATTR_FIELD_ID, "" + fields[i]);
					ser.text("" + ((javaNet.lang.Integer) value).intValue());
				} else {
					ser.startTag(ProtocolConstants.TAG_FIELD);
					ser.attribute(ProtocolConstants.ATTR_FIELD_ID, "" + fields[i]);
					ser.text(value.ToString());
				}
				ser.endTag();
			}
			ser.endTag();
		}
		
		/// <summary>
		/// Reads the fields of the next item tag: the one the parser is on, or else the first one
		/// that follows. Without an item tag up to the end of the document, nothing is read.
		/// </summary>
		public virtual void parse(WbxmlParser xpp) {
			int eventType = xpp.getEventType();
			while (!(eventType == WbxmlParser.START_TAG && xpp.getName() == ProtocolConstants.TAG_ITEM)) {
				if (eventType == WbxmlParser.END_DOCUMENT) {
					return;
				}
				eventType = xpp.next();
			}
			if (xpp.isEmptyElementTag()) {
				xpp.next();
				return;
			}
			while ((eventType = xpp.next()) != WbxmlParser.END_TAG) {
				if (eventType == WbxmlParser.END_DOCUMENT) {
					WbxmlParser.throwUnexpectedEndOfFile();
				}
				if (eventType != WbxmlParser.START_TAG) {
					continue;
				}
				int tag = xpp.getName();
				string fieldId = xpp.findAttributeValueString(ProtocolConstants.ATTR_FIELD_ID);
				if (fieldId == null) {
					xpp.skipCurrentTag();
					continue;
				}
				int field = javaNet.lang.Integer.parseInt(fieldId);
				if (tag == ProtocolConstants.TAG_FIELD) {
					string text = xpp.nextText();
					addField(field, text == null ? "" : text);
				} else if (tag == ProtocolConstants.TAG_FIELD_BINARY) {
					byte[] data = xpp.nextBytes();
					addField(field, data == null ? new byte[0] : data);
				} else if (tag == ProtocolConstants.TAG_FIELD_INT) {
					addField(field, new javaNet.lang.Integer(javaNet.lang.Integer.parseInt(xpp.nextText())));
				} else {
					xpp.skipCurrentTag();
				}
			}
		}
	}
}
