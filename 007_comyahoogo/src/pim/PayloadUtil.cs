/*
 * Reads, adds, updates and deletes address-book contacts by their byte-array id, and replaces an
 * entry's id, all through one lazily cached AddressbookStorage instance from getStore. Each lookup
 * first turns the id into an opaque entry handle with findEntry and then acts on that handle.
 * Adding or deleting a contact marks VirtualListComponent dirty; updateContact marks it only when
 * it falls back to adding. The nested ContactsEnumaration walks an array of entry handles and
 * builds a ContactItem with its id for each one.
 */
using System;
using com.yahoo.go.skinui;

namespace com.yahoo.go.pim {
	public class PayloadUtil {
		/// <summary>
		/// Returns null when the id matches no entry. Unlike ContactsEnumaration.nextElement, it
		/// does not set the item's id.
		/// </summary>
		public static com.yahoo.go.pim.ContactItem getContact(byte[] id) {
			object entry = getStore().findEntry(id);
			if (entry == null) {
				return null;
			}

			object[] values = getStore().getEntryFields(entry, AddressbookStorage.ALL_FIELDS);
			com.yahoo.go.pim.ContactItem c = new com.yahoo.go.pim.ContactItem(AddressbookStorage.ALL_FIELDS, values);
			return c;
		}
        
        public PayloadUtil() {}
        private const int FIELD_COUNT = 20;
        	    
        public static void addContact(com.yahoo.go.pim.ContactItem item)
        {
        	item.Trim();
        	getStore().addEntry(item.fields, item.values);
        	// Only adds and deletes flag the list component; an in-place update does not.
        	VirtualListComponent.markDirty();
        }

        public static void updateContact(com.yahoo.go.pim.ContactItem item, byte[] id)
        {
			item.Trim();
			object entry = getStore().findEntry(id);
			// An unknown id turns the update into an add, and Trim then runs a second time inside
			// addContact.
			if (entry == null) {
				addContact(item);
				return;
			}
			getStore().updateEntryFields(entry, item.fields, item.values);
		}
		
		public static void deleteContact(byte[] id) {
			object entry = getStore().findEntry(id);
			// Deleting an unknown id does nothing, and the list is not marked dirty.
			if (entry == null) {
				return;
			}
			getStore().deleteEntry(entry);
			VirtualListComponent.markDirty();
		}
		
		public static void updateLuid(byte[] oldluid, byte[] newluid) {
			object entry = getStore().findEntry(oldluid);
			if (entry == null) {
				// Unlike the other operations, a missing entry is an error here; the message
				// decodes the old id bytes into a string.
				throw new System.SystemException("Object not found: " + (string)new javaNet.lang.String(oldluid));
			}
			getStore().updateUID(entry, newluid);
		}
		
		
		private static AddressbookStorage store;
		/// <summary>
		/// The first call caches the storage singleton, and every later call reuses it.
		/// </summary>
		public static AddressbookStorage getStore() {
			if (store == null) {
				store = AddressbookStorage.getInstance();
			}
			return store;
		}

        /// <summary>
        /// Yields one ContactItem per entry handle in keys, in array order, moving index forward
        /// once per nextElement call.
        /// </summary>
        internal sealed class ContactsEnumaration : javaNet.util.Enumeration
        {
   	   	   	internal int index = 0;
   			internal object[] keys;
   			
   			// keys can be allowed to be null, makes loops more code-friendly
        	public ContactsEnumaration(object[] keys) {
	        	if (keys == null) {
   					keys = new object[0];
   				}
   				this.keys = keys;
        	}

			public bool hasMoreElements() {
   				return index < keys.Length;
   			}

   			public object nextElement() {
   				if (index >= keys.Length) {
					throw new javaNet.util.NoSuchElementException("No more elements");
   				}
		        
   				object[] values = getStore().getEntryFields(keys[index], AddressbookStorage.ALL_FIELDS);
   				// Index 1 of the ALL_FIELDS values is cast to byte[] and decoded to become the
   				// item's id, so that field must hold bytes.
   				string id = (string)new javaNet.lang.String((byte[])values[1]);
		        com.yahoo.go.pim.ContactItem c = new com.yahoo.go.pim.ContactItem(AddressbookStorage.ALL_FIELDS, values);
		        c.id = id;
		        // The index moves only after the read succeeds, so if getEntryFields throws, the
		        // next call retries the same key.
		        index++;
		        return c;
			}	        
        }
    }
}
