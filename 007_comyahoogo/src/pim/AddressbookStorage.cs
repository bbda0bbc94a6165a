using System;
using javaNet.util;
using com.yahoo.go.util;

namespace com.yahoo.go.pim {
	/// <summary>
	/// The phone-side copy of the address book. Each entry holds one value per field id
	/// (0..FIELD_COUNT-1): a string, a byte[] or an Integer, or null when the field is empty.
	/// Field 1 holds the entry's id (the address-book id, "Y" + number, or a device luid until
	/// the server maps it), and that id as byte[] is the handle the other methods take and
	/// return. The entries live in memory and are written to the data store "abook" by flush.
	///
	/// Field ids: 1 id, 3 first name, 4 middle name, 5 last name, 6 nickname, 7..12 home, work,
	/// mobile, pager, fax and other phone, 13 preferred phone (Integer field id), 14..16 e-mails,
	/// 17 birthday, 18 title, 19 notes, 20 real YID, 21 YID, 30..35 home street,
	/// postcode, city, state, country and web, 36..41 the same for work, 42 company, 45 relation
	/// flags (byte[]), 47 status text, 48 online status (Integer), 49 vitality text, 50 messenger
	/// status text, 52 last status type, 53 last vitality time, 54 vitality queue (byte[]),
	/// 55 other vitality text, 56/57 time and type of the last outgoing contact.
	/// </summary>
	public class AddressbookStorage {
		public const int FIELD_COUNT = 58;
		
		/// <summary>
		/// Returned in place of a value the store cannot give: a field id it does not keep, or any
		/// field of an entry it does not hold. An empty field gives null instead.
		/// </summary>
		public static readonly object FIELD_NOT_AVAILABLE_OBJECT = new object();
		
		/// <summary>Every field id, in order, so values[i] of a full read belongs to field i.</summary>
		public static readonly int[] ALL_FIELDS;
		
		/// <summary>Set in a vitality queue byte once the user has seen that update.</summary>
		public const byte VITALITY_FLAG_CONSUMED = unchecked((byte) 0x80);
		
		// Filter bits of findMatchingEntries above the relation bits (low byte, field 45).
		public const int FILTER_VITALITY = 1024;
		public const int FILTER_STATUS = 2048;
		
		/// <summary>Names are shown as "first last"; the store knows no other display format.</summary>
		public const int DISPLAY_FIRST_LAST = 0;
		
		internal const int FIELD_ID = 1;
		internal const int FIELD_FIRST_NAME = 3;
		internal const int FIELD_MIDDLE_NAME = 4;
		internal const int FIELD_LAST_NAME = 5;
		internal const int FIELD_NICKNAME = 6;
		internal const int FIELD_EMAIL = 14;
		internal const int FIELD_YAHOO_ID = 21;
		internal const int FIELD_COMPANY = 42;
		internal const int FIELD_RELATION = 45;
		internal const int FIELD_ONLINE_STATUS = 48;
		internal const int FIELD_VITALITY_QUEUE = 54;
		
		// Fields tried in this order for a name when no name field is set.
		private static readonly int[] ADDITIONAL_NAME_FIELDS = new int[]{FIELD_COMPANY, FIELD_EMAIL, 15, 16, FIELD_YAHOO_ID, 9, 7, 8, 12, 10, 11};
		
		/// <summary>
		/// Recent times count seconds from 2000-01-01 00:00 UTC, so they fit an Integer field.
		/// </summary>
		public const long RECENT_TIME_BASE_SECONDS = 946684800L;
		
		private const string STORE_NAME = "abook";
		
		private static AddressbookStorage s_instance = null;
		
		// id string -> object[FIELD_COUNT]
		private Hashtable m_entries;
		private bool m_dirty = false;
		
		static AddressbookStorage() {
			ALL_FIELDS = new int[FIELD_COUNT];
			for (int i = 0; i < FIELD_COUNT; i++) {
				ALL_FIELDS[i] = i;
			}
		}
		
		private AddressbookStorage() {
			m_entries = new Hashtable();
			Vector stored = (Vector) StorageManager.getDataObject_NE(STORE_NAME);
			if (stored != null) {
				for (int i = 0; i < stored.size(); i++) {
					object[] values = (object[]) stored.elementAt(i);
					string id = idString(values[FIELD_ID]);
					if (id != null) {
						m_entries.put(id, values);
					}
				}
			}
		}
		
		public static AddressbookStorage getInstance() {
			lock (typeof(AddressbookStorage)) {
				if (s_instance == null) {
					s_instance = new AddressbookStorage();
				}
				return s_instance;
			}
		}
		
		/// <summary>
		/// Turns UTC seconds into the recent time kept in the store (seconds since 2000); earlier
		/// times give 0.
		/// </summary>
		public static int getRecentTimeFromUTCSeconds(long utcSeconds) {
			long recent = utcSeconds - RECENT_TIME_BASE_SECONDS;
			if (recent < 0) {
				return 0;
			}
			if (recent > System.Int32.MaxValue) {
				return System.Int32.MaxValue;
			}
			return (int) recent;
		}
		
		private static string idString(object id) {
			if (id is byte[]) {
				return (string) new javaNet.lang.String((byte[]) id);
			}
			if (id != null) {
				return id.ToString();
			}
			return null;
		}
		
		private object[] getValues(object entry) {
			string id = idString(entry);
			if (id == null) {
				return null;
			}
			return (object[]) m_entries.get(id);
		}
		
		/// <summary>The handle of the entry with this id, or null.</summary>
		public virtual object findEntry(byte[] id) {
			lock (this) {
				object[] values = getValues(id);
				if (values == null) {
					return null;
				}
				return values[FIELD_ID];
			}
		}
		
		/// <summary>The handle of the first entry whose field holds this text, or null.</summary>
		public virtual object findEntry(int field, string value) {
			lock (this) {
				if (value == null || field < 0 || field >= FIELD_COUNT) {
					return null;
				}
				Enumeration e = m_entries.elements();
				while (e.hasMoreElements()) {
					object[] values = (object[]) e.nextElement();
					if (value.Equals(idString(values[field]))) {
						return values[FIELD_ID];
					}
				}
				return null;
			}
		}
		
		public virtual object getEntryField(object entry, int field) {
			return getEntryFields(entry, new int[]{field})[0];
		}
		
		/// <summary>One value per requested field, in the order of fields.</summary>
		public virtual object[] getEntryFields(object entry, int[] fields) {
			lock (this) {
				object[] values = getValues(entry);
				object[] result = new object[fields.Length];
				for (int i = 0; i < fields.Length; i++) {
					if (values == null || fields[i] < 0 || fields[i] >= FIELD_COUNT) {
						result[i] = FIELD_NOT_AVAILABLE_OBJECT;
					} else {
						result[i] = values[fields[i]];
					}
				}
				return result;
			}
		}
		
		public virtual int getEntryCount() {
			lock (this) {
				return m_entries.size();
			}
		}
		
		/// <summary>
		/// Adds an entry from parallel field and value arrays; field 1 must hold its id. An entry
		/// with the same id is replaced. Field ids the store does not keep are dropped.
		/// </summary>
		public virtual void addEntry(int[] fields, object[] values) {
			lock (this) {
				object[] entry = new object[FIELD_COUNT];
				setValues(entry, fields, values);
				string id = idString(entry[FIELD_ID]);
				if (id == null) {
					throw new System.ArgumentException("Entry without id");
				}
				entry[FIELD_ID] = new javaNet.lang.String(id).getBytes();
				m_entries.put(id, entry);
				m_dirty = true;
			}
		}
		
		private static void setValues(object[] entry, int[] fields, object[] values) {
			for (int i = 0; i < fields.Length && i < values.Length; i++) {
				if (fields[i] >= 0 && fields[i] < FIELD_COUNT && values[i] != FIELD_NOT_AVAILABLE_OBJECT) {
					entry[fields[i]] = values[i];
				}
			}
		}
		
		public virtual void updateEntryFields(object entry, int[] fields, object[] values) {
			updateEntryFields(entry, fields, values, false);
		}
		
		/// <summary>
		/// Sets the given fields of the entry; the others keep their values. The id (field 1) is
		/// kept: updateUID changes it. With flushNow the store is written at once.
		/// </summary>
		public virtual void updateEntryFields(object entry, int[] fields, object[] values, bool flushNow) {
			lock (this) {
				object[] stored = getValues(entry);
				if (stored == null) {
					return;
				}
				object id = stored[FIELD_ID];
				setValues(stored, fields, values);
				stored[FIELD_ID] = id;
				m_dirty = true;
			}
			if (flushNow) {
				flush(true);
			}
		}
		
		/// <summary>Gives the entry a new id; its handle changes to the new id.</summary>
		public virtual void updateUID(object entry, byte[] newId) {
			lock (this) {
				object[] stored = getValues(entry);
				if (stored == null) {
					return;
				}
				m_entries.remove(idString(entry));
				stored[FIELD_ID] = newId;
				m_entries.put(idString(newId), stored);
				m_dirty = true;
			}
		}
		
		public virtual void deleteEntry(object entry) {
			lock (this) {
				if (m_entries.remove(idString(entry)) != null) {
					m_dirty = true;
				}
			}
		}
		
		public virtual void deleteAllEntries() {
			lock (this) {
				m_entries.clear();
				m_dirty = true;
			}
		}
		
		/// <summary>
		/// Writes the entries to the data store when they changed since the last flush; with
		/// force they are written at once, otherwise with the next store flush.
		/// </summary>
		public virtual void flush(bool force) {
			Vector toStore;
			lock (this) {
				if (!m_dirty) {
					return;
				}
				toStore = new Vector(m_entries.size());
				Enumeration e = m_entries.elements();
				while (e.hasMoreElements()) {
					toStore.addElement(e.nextElement());
				}
				m_dirty = false;
			}
			StorageManager.storeDataObject_NE(STORE_NAME, toStore, force ? StorageManager.STORE_NOW : 0);
		}
		
		public virtual int getDisplayFormat() {
			return DISPLAY_FIRST_LAST;
		}
		
		private static bool isSet(object value) {
			if (value == null || value == FIELD_NOT_AVAILABLE_OBJECT) {
				return false;
			}
			string s = idString(value);
			return s != null && s.Trim().Length > 0;
		}
		
		/// <summary>
		/// The name from the name fields: first (or else middle) and last name, else the nickname, else null.
		/// </summary>
		public virtual string getDisplayNameFromAvailableData(string nickName, string firstName, string firstName2, string lastName) {
			string first = isSet(firstName) ? firstName.Trim() : (isSet(firstName2) ? firstName2.Trim() : null);
			string last = isSet(lastName) ? lastName.Trim() : null;
			if (first != null && last != null) {
				return first + " " + last;
			}
			if (first != null) {
				return first;
			}
			if (last != null) {
				return last;
			}
			if (isSet(nickName)) {
				return nickName.Trim();
			}
			return null;
		}
		
		/// <summary>
		/// A name for an entry without name fields: its company, else an e-mail, YID or
		/// phone number; null when it has none of them.
		/// </summary>
		public virtual string getEntryDisplayNameFromAdditionalFields(object entry) {
			object[] values = getEntryFields(entry, ADDITIONAL_NAME_FIELDS);
			for (int i = 0; i < values.Length; i++) {
				if (isSet(values[i])) {
					return idString(values[i]).Trim();
				}
			}
			return null;
		}
		
		public virtual string getEntryDisplayName(object entry) {
			if (entry == null) {
				return null;
			}
			object[] values = getEntryFields(entry, new int[]{FIELD_NICKNAME, FIELD_FIRST_NAME, FIELD_MIDDLE_NAME, FIELD_LAST_NAME});
			string name = getDisplayNameFromAvailableData(text(values[0]), text(values[1]), text(values[2]), text(values[3]));
			if (name == null) {
				name = getEntryDisplayNameFromAdditionalFields(entry);
			}
			return name;
		}
		
		private static string text(object value) {
			return isSet(value) ? idString(value) : null;
		}
		
		/// <summary>
		/// The handles of the entries that pass the filter bits and whose display name has a word
		/// starting with the filter text (any case; null or "" matches all). Filter bits: the low
		/// byte must share a bit with the first relation byte (field 45), FILTER_VITALITY needs a
		/// vitality queue, FILTER_STATUS a non-zero online status. Sorted by display name when
		/// sorted is set.
		/// </summary>
		public virtual object[] findMatchingEntries(string filter, int filterFlags, bool sorted) {
			Vector names = new Vector();
			Vector handles = new Vector();
			string lowFilter = (filter == null) ? null : filter.Trim().ToLower();
			lock (this) {
				Enumeration e = m_entries.elements();
				while (e.hasMoreElements()) {
					object[] values = (object[]) e.nextElement();
					if (!matchesFlags(values, filterFlags)) {
						continue;
					}
					string name = getEntryDisplayName(values[FIELD_ID]);
					if (name == null) {
						name = "";
					}
					if (lowFilter != null && lowFilter.Length > 0 && !matchesText(name.ToLower(), lowFilter)) {
						continue;
					}
					int pos = handles.size();
					if (sorted) {
						pos = 0;
						while (pos < names.size() && string.Compare((string) names.elementAt(pos), name, StringComparison.OrdinalIgnoreCase) <= 0) {
							pos++;
						}
					}
					names.insertElementAt(name, pos);
					handles.insertElementAt(values[FIELD_ID], pos);
				}
			}
			object[] result = new object[handles.size()];
			for (int i = 0; i < result.Length; i++) {
				result[i] = handles.elementAt(i);
			}
			return result;
		}
		
		private static bool matchesFlags(object[] values, int flags) {
			int relationBits = flags & 0xFF;
			if (relationBits != 0) {
				byte[] relation = values[FIELD_RELATION] as byte[];
				if (relation == null || relation.Length == 0 || (relation[0] & relationBits) == 0) {
					return false;
				}
			}
			if ((flags & FILTER_VITALITY) != 0) {
				byte[] queue = values[FIELD_VITALITY_QUEUE] as byte[];
				if (queue == null || queue.Length == 0) {
					return false;
				}
			}
			if ((flags & FILTER_STATUS) != 0) {
				javaNet.lang.Integer status = values[FIELD_ONLINE_STATUS] as javaNet.lang.Integer;
				if (status == null || status.intValue() == 0) {
					return false;
				}
			}
			return true;
		}
		
		private static bool matchesText(string name, string filter) {
			if (name.StartsWith(filter)) {
				return true;
			}
			int space = name.IndexOf(' ');
			while (space >= 0) {
				if (name.Substring(space + 1).StartsWith(filter)) {
					return true;
				}
				space = name.IndexOf(' ', space + 1);
			}
			return false;
		}
	}
}
