/*
 * Turns the device's native contact list into a stream of ContactItem objects, one per enumeration
 * step. The constructor optionally opens the list read-only, and nextElement then converts each
 * native contact through copyFromNative and its address, email, URL and phone helpers. When a
 * NativeSync is supplied, each converted contact also gets an inventory row keyed by its native
 * UID. The caller drives the order through hasMoreElements and nextElement; once the native
 * iterator runs dry, hasMoreElements closes the list. It also writes the last progress value back
 * into the shared progress split.
 */
using System;

using javaNet.util;
using com.yahoo.go.util;

using javax.microedition.pim;

using javaNet.lang;

namespace com.yahoo.go.pim
{
    /// <summary>
    /// Enumeration whose elements are ContactItem objects, or null for a contact whose conversion
    /// threw.
    /// </summary>
    public class NativeEnumeration : Enumeration
    {
        /// <summary>
        /// Native contact list opened read-only; it stays null when no iterator was opened, and
        /// hasMoreElements resets it to null once the contacts are exhausted and the list closes.
        /// </summary>
        internal javax.microedition.pim.ContactList list;
        internal System.String[] data_formats;
        /// <summary>
        /// Native contact iterator; while it is null, hasMoreElements reports no elements.
        /// </summary>
        internal Enumeration contacts;
        internal NativeSync nativeSync;
        internal PimSyncListener listener;
        /// <summary>
        /// Count of elements requested while a listener is set; progress is reported when it is a
        /// multiple of 20.
        /// </summary>
        internal int c = 0;
        /// <summary>
        /// Last progress value sent to the listener, later compared against the shared split in
        /// hasMoreElements.
        /// </summary>
        internal int progress = 0;
        /// <summary>
        /// When openIterator is false, list and contacts stay null, so the enumeration is empty
        /// from the start.
        /// </summary>
        public NativeEnumeration(bool openIterator, NativeSync nativeSync, PimSyncListener listener)
        {
            if (openIterator)
            {
                list = (javax.microedition.pim.ContactList)javax.microedition.pim.PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_ONLY);
                data_formats = javax.microedition.pim.PIM.getInstance().supportedSerialFormats(PIM.CONTACT_LIST);
                contacts = list.items();
            }
            this.nativeSync = nativeSync;
            if (nativeSync != null)
            {
                // Runs even when no list was opened, in which case it receives a null list.
                nativeSync.initSupportedFields(list);
            }
            this.listener = listener;
        }

        /// <summary>
        /// Progress is reported before the contact is read, so the first call reports 0 contacts
        /// scanned and each 20th call after that reports the running count.
        /// </summary>
        public virtual System.Object nextElement()
        {
		
            if (listener != null)
            {
                if (c % 20 == 0)
                {
                    // With a hypothetical split of 40: c = 200 gives p = 10 and progress 10; c =
                    // 600 gives p = 30 and progress 20 + 15 = 35; c = 800 or more gives progress
                    // 40.
                    int p = c / 20;
                    if (p < YahooABSync.PROGRESS_BAR_SPLIT_PERCENT / 2)
                    {
                        progress = p;
                    }
                    else if (p < YahooABSync.PROGRESS_BAR_SPLIT_PERCENT)
                    {
                        // Past half the split, each further 20 contacts moves the bar by only half
                        // a step, starting from half the split.
                        progress = YahooABSync.PROGRESS_BAR_SPLIT_PERCENT / 2 + p / 2;
                    }
                    else
                    {
                        progress = YahooABSync.PROGRESS_BAR_SPLIT_PERCENT;
                    }
                    listener.onProgress(progress);
                    listener.onStatus(PimSyncListener_Fields.CONTACTS_SCANNED, new object[]{new Integer(c)});
                }
                c++;
            }
            // This read sits outside the try, so an exception from the native iterator reaches the
            // caller instead of producing a null element.
            javax.microedition.pim.Contact contact = (javax.microedition.pim.Contact) contacts.nextElement();
            System.String nativeId = contact.getString(Contact.UID, 0);
            try
            {
                ContactItem destination = new ContactItem();
                destination.id = nativeId;
                // The native UID is stored both as the item id and as a UID field holding the
                // string's bytes.
                destination.addField(ContactItem.UID, new javaNet.lang.String(nativeId).getBytes());
                copyFromNative(list, contact, destination, true);
                return destination;
            }
            catch (System.Exception e)
            {
                // Any failure during conversion produces a null element rather than ending the
                // enumeration, so callers must expect null items.
                return null;
            }
        }
        /// <summary>
        /// Copies the recognized native fields into destination, optionally records an inventory
        /// row for the contact, and returns the phone slot positions. That result is three zeros
        /// when the contact has no TEL field, and otherwise the six-slot array built by addPhones.
        /// </summary>
        public virtual int[] copyFromNative(javax.microedition.pim.ContactList list, javax.microedition.pim.Contact source, ContactItem destination, bool addToInventory)
        {
            int[] fields = source.getFields();
            bool addedHomeAddress = false;
            bool addedWorkAddress = false;
            System.String displayName = null;
            bool usedFormatted = false;
            int[] phonePositions = new int[3];
            System.String nativeId = source.getString(Contact.UID, 0);
            for (int i = 0; i < fields.Length; i++)
            {
                // When full sync is on and a supported-field map exists, fields missing from the
                // map are skipped; otherwise every field is considered.
                if (!PhoneConstants.PIM_FullSync || NativeSync.supportedNativeFields == null || NativeSync.supportedNativeFields.containsKey(new Integer(fields[i])))
                {
                    switch (fields[i])
                    {
                        case Contact.NAME: 
                        {
                            System.String[] name = source.getStringArray(Contact.NAME, 0);
                            if (name[Contact.NAME_GIVEN] != null)
                            {
                                destination.addField(ContactItem.FIRST_NAME, name[Contact.NAME_GIVEN]);
                                // A given or family name marks the structured name as used, which
                                // suppresses the formatted-name fallback at the end; a middle name
                                // alone does not.
                                usedFormatted = true;
                            }
                            if (name[Contact.NAME_FAMILY] != null)
                            {
                                destination.addField(ContactItem.LAST_NAME, name[Contact.NAME_FAMILY]);
                                usedFormatted = true;
                            }
                            if (name[Contact.NAME_OTHER] != null)
                            {
                                destination.addField(ContactItem.MIDDLE_NAME, name[Contact.NAME_OTHER]);
                            }
                            break;
                        }
                        
                        case Contact.FORMATTED_NAME: 
                        {
                            // Held until all fields are seen, because NAME may come before or
                            // after FORMATTED_NAME.
                            displayName = source.getString(fields[i], 0);
                            break;
                        }
                        
                        case Contact.ADDR: 
                        {
                            // At most two addresses are kept. The first home-tagged address fills
                            // home and the first work-tagged one fills work. Untagged or repeated
                            // addresses fill whichever slot is still empty, home first, so a
                            // second home-tagged address lands in the work slot. Any address after
                            // both slots are full is dropped.
                            int addrCount = source.countValues(fields[i]);
                            for (int k = 0; k < addrCount; k++)
                            {
                                
                                System.String[] addr = source.getStringArray(Contact.ADDR, k);
                                int attributes = source.getAttributes(Contact.ADDR, k);
                                if (!addedHomeAddress && (attributes & javax.microedition.pim.Contact.ATTR_HOME) != 0)
                                {
                                    addHomeAddress(addr, destination);
                                    addedHomeAddress = true;
                                }
                                else if (!addedWorkAddress && (attributes & javax.microedition.pim.Contact.ATTR_WORK) != 0)
                                {
                                    addWorkAddress(addr, destination);
                                    addedWorkAddress = true;
                                }
                                else if (!addedHomeAddress)
                                {
                                    addHomeAddress(addr, destination);
                                    addedHomeAddress = true;
                                }
                                else if (!addedWorkAddress)
                                {
                                    addWorkAddress(addr, destination);
                                    addedWorkAddress = true;
                                }
                            }
                            break;
                        }
                        
                        case Contact.EMAIL: 
                        {
                            addEmails(fields[i], source, destination);
                            break;
                        }
                        
                        case Contact.TEL: 
                        {
                            // Six phone slots are used here, replacing the default three-slot
                            // array.
                            phonePositions = addPhones(source, destination, 6);
                            break;
                        }
                        
                        case Contact.URL: 
                        {
                            addURLs(fields[i], source, destination);
                            break;
                        }
                        
                        case Contact.ORG: 
                        {
                            destination.addField(ContactItem.COMPANY, source.getString(fields[i], 0));
                            break;
                        }
                        
                        case Contact.TITLE: 
                        {
                            destination.addField(ContactItem.TITLE, source.getString(fields[i], 0));
                            break;
                        }
                        
                        case Contact.BIRTHDAY: 
                        {
                        	
                            long bday = source.getDate(fields[i], 0);
                            // The native date value is converted to ContactItem's byte form before
                            // being stored.
                            byte[] bytes = ContactItem.convertDate(bday);
                            destination.addField(ContactItem.BDAY, bytes);
                            break;
                        }
                        
                        case Contact.NICKNAME: 
                        {
                            destination.addField(ContactItem.NICKNAME, source.getString(fields[i], 0));
                            break;
                        }
                        
                        case Contact.NOTE: 
                        {
                            destination.addField(ContactItem.MEMO, source.getString(fields[i], 0));
                        }
                        
                        break;
                    }
                }
            }
            // The formatted display name is used only when no given or family name was found.
            if (!usedFormatted && displayName != null)
            {
                writeFormatted(destination, displayName);
            }
            // The CRC is computed after all fields are copied, so it covers the whole converted
            // item, including the UID field added by nextElement.
            if (addToInventory && nativeSync != null)
            {
                int crc = nativeSync.computeCrc(destination);
                // The row starts with 0 and a zeroed three-byte array before the phone positions
                // are written into it; an existing entry for the same UID is replaced by put.
                byte[] row = nativeSync.createInventoryRow(new Integer(0), new byte[3], nativeId, crc);
                nativeSync.writePhonePositions(phonePositions, row);
                nativeSync.inventory.put(nativeId, row);
            }
            return phonePositions;
        }
		
        /// <summary>
        /// Splits at the first space only when it sits beyond index 2. For example, "John Smith"
        /// gives first "John" and last "Smith", and "Mary Ann Lee" gives "Mary" and "Ann Lee". "Jo
        /// Smith" has its space at index 2, so the whole string becomes the first name and last
        /// stays null.
        /// </summary>
        private static void writeFormatted(ContactItem destination, System.String formatted)
        {
            if (formatted != null && formatted.Length > 0)
            {
                System.String first = null;
                System.String last = null;
                int spaceIndex = formatted.IndexOf(" ");
                if (spaceIndex > 2)
                {
                    first = formatted.Substring(0, (spaceIndex) - (0));
                    last = formatted.Substring(spaceIndex + 1, (formatted.Length) - (spaceIndex + 1));
                }
                else
                {
                    first = formatted;
                }
                destination.addField(ContactItem.FIRST_NAME, first);
                // Called even when last is null, that is, when no split happened.
                destination.addField(ContactItem.LAST_NAME, last);
            }
        }
		
        /// <summary>
        /// Copies each non-null address part; the region goes into the third home address line, and
        /// no second address line is filled.
        /// </summary>
        private static void addHomeAddress(System.String[] addr, ContactItem destination)
        {
            if (addr[Contact.ADDR_LOCALITY] != null)
            {
                destination.addField(ContactItem.HOME_ADDR_CITY, addr[Contact.ADDR_LOCALITY]);
            }
            if (addr[Contact.ADDR_COUNTRY] != null)
            {
                destination.addField(ContactItem.HOME_ADDR_COUNTRY, addr[Contact.ADDR_COUNTRY]);
            }
            if (addr[Contact.ADDR_STREET] != null)
            {
                destination.addField(ContactItem.HOME_ADDR1, addr[Contact.ADDR_STREET]);
            }
            if (addr[Contact.ADDR_POSTALCODE] != null)
            {
                destination.addField(ContactItem.HOME_ADDR_POSTCODE, addr[Contact.ADDR_POSTALCODE]);
            }
            if (addr[Contact.ADDR_REGION] != null)
            {
                destination.addField(ContactItem.HOME_ADDR3, addr[Contact.ADDR_REGION]);
            }
        }
		
        /// <summary>
        /// Mirrors addHomeAddress for the work fields, with the region likewise in the third line.
        /// </summary>
        private static void addWorkAddress(System.String[] addr, ContactItem destination)
        {
            if (addr[Contact.ADDR_LOCALITY] != null)
            {
                destination.addField(ContactItem.WORK_ADDR_CITY, addr[Contact.ADDR_LOCALITY]);
            }
            if (addr[Contact.ADDR_COUNTRY] != null)
            {
                destination.addField(ContactItem.WORK_ADDR_COUNTRY, addr[Contact.ADDR_COUNTRY]);
            }
            if (addr[Contact.ADDR_STREET] != null)
            {
                destination.addField(ContactItem.WORK_ADDR1, addr[Contact.ADDR_STREET]);
            }
            if (addr[Contact.ADDR_POSTALCODE] != null)
            {
                destination.addField(ContactItem.WORK_ADDR_POSTCODE, addr[Contact.ADDR_POSTALCODE]);
            }
            if (addr[Contact.ADDR_REGION] != null)
            {
                destination.addField(ContactItem.WORK_ADDR3, addr[Contact.ADDR_REGION]);
            }
        }
		
        private static void addEmails(int field, javax.microedition.pim.Contact source, ContactItem destination)
        {
            int count = source.countValues(field);
            for (int i = 0; i < count; i++)
            {
                System.String email = source.getString(field, i);
                // Only the first three email values are kept, in EMAIL1 to EMAIL3 order; any
                // further values are ignored.
                switch (i)
                {
                    case 0: 
                        destination.addField(ContactItem.EMAIL1, email);
                        break;
					
                    case 1: 
                        destination.addField(ContactItem.EMAIL2, email);
                        break;
					
                    case 2: 
                        destination.addField(ContactItem.EMAIL3, email);
                        break;
                }
            }
        }
		
        private static void addURLs(int field, javax.microedition.pim.Contact source, ContactItem destination)
        {
            int count = source.countValues(field);
            for (int i = 0; i < count; i++) {
                System.String url = source.getString(field, i);
                int attributes = source.getAttributes(field, i);
                // Values tagged work go to WORK_WEB and every other value goes to HOME_WEB, so
                // several values can add several entries of the same field.
                if ((attributes & javax.microedition.pim.Contact.ATTR_WORK) != 0) {
                    destination.addField(ContactItem.WORK_WEB, url);
                } else {
                    destination.addField(ContactItem.HOME_WEB, url);
                }
            }
        }
		
        /// <summary>
        /// To edit phones, you should preserve positions (TEL_HOME, etc.) as much as possible
        /// and use "put" instead of "add" (or just let the server handle this part).
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="max"></param>
        /// <returns>positions of phones (1-7).</returns>
        public static int[] addPhones(javax.microedition.pim.Contact source, ContactItem destination, int max)
        {
            int field = Contact.TEL;
            int count = source.countValues(field);
            // Each slot holds the 1-based index of the native value placed there, and 0 means the
            // slot is empty.
            int[] positions = new int[max];
            Vector valuesExtra = new Vector();
            Vector valuePositionsExtra = new Vector();
            bool addedPreferred = false;
            for (int i = 0; i < count; i++)
            {
                System.String phone = source.getString(field, i);
                // Values equal to "0" are skipped entirely and take no slot.
                if (!"0".Equals(phone))
                {
                    int attributes = source.getAttributes(field, i);
                    int destType = ContactItem.getPhoneType(attributes);
                    // The slot index is the mapped phone type minus 7; the fill pass below writes
                    // slot j as type TEL_HOME + j.
                    int destPosition = destType - 7;
                    // Only the first value flagged preferred sets PREF_PHONE, using its mapped
                    // type.
                    if (!addedPreferred && ((attributes & javax.microedition.pim.Contact.ATTR_PREFERRED) != 0))
                    {
                        destination.addField(ContactItem.PREF_PHONE, new Integer(destType));
                        addedPreferred = true;
                    }
                    // A value whose slot is out of range or already taken is queued, with its
                    // 1-based native index, for the fill pass.
                    if (destPosition < max && positions[destPosition] == 0)
                    {
                        destination.addField(destType, phone);
                        positions[destPosition] = (i + 1);
                    }
                    else
                    {
                        valuesExtra.addElement(phone);
                        valuePositionsExtra.addElement(new Integer(i + 1));
                    }
                }
            }
        	
            // Fill in empty positions with extra values
            for (int i = 0, j = 0; i < valuesExtra.size(); i++)
            {
                // Since j only moves forward past filled slots, extras fill empty slots left to
                // right. Example with max 6: three mobile values mapped to slot 1 put value 1 in
                // slot 1, value 2 in slot 0 and value 3 in slot 2.
                while (j < max && positions[j] != 0)
                {
                    j++;
                }
                if (j == max)
                {
                    // Once no slot is free, jumping i to the end stops the loop, and the remaining
                    // extras are dropped.
                    i = valuesExtra.size();
                }
                else
                {
                    System.String phone = (System.String) valuesExtra.elementAt(i);
                    int valuePosition = ((Integer) valuePositionsExtra.elementAt(i)).intValue();
                    destination.addField((ContactItem.TEL_HOME + j), phone);
                    // If no value was flagged preferred, the first relocated value becomes the
                    // preferred phone.
                    if (!addedPreferred)
                    {
                        destination.addField(ContactItem.PREF_PHONE, new Integer(ContactItem.TEL_HOME + j));
                        addedPreferred = true;
                    }
                    positions[j] = valuePosition;
                }
            }
        	
            return positions;
        }
		
        /// <summary>
        /// When the native iterator is exhausted, the list is closed and both references are
        /// cleared, so later calls return false at the null check.
        /// </summary>
        public virtual bool hasMoreElements()
        {
            if (contacts == null)
            {
                return false;
            }
            bool ret = contacts.hasMoreElements();
            if (!ret)
            {
                try
                {
                    // If close throws PIMException, the exception is ignored and list and contacts
                    // keep their values, because the assignments below close are skipped.
                    list.close();
                    list = null;
                    contacts = null;
                }
                catch (javax.microedition.pim.PIMException)
                {
                }
                // Lowers the shared static split to the last reported progress when scanning ended
                // below it; the new value is seen by every later reader of that field.
                if (progress < YahooABSync.PROGRESS_BAR_SPLIT_PERCENT)
                {
                    YahooABSync.PROGRESS_BAR_SPLIT_PERCENT = progress;
                }
            }
            return ret;
        }
    }
}
