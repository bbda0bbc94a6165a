/*
 * Keeps the phone's native contact list, read through the JSR 75 PIM API, in step with the address
 * book storage in both directions. Pending address book edits live in the static changeStore (yid
 * to action byte), which openChangeStore and closeChangeStore load and save. The per-contact
 * inventory maps a luid to a packed byte row holding yid, CRC, phone positions and luid. It is
 * loaded by init together with the reverse luidMapping, and saved by commit. sync diffs the native
 * list against the inventory in checkForChanges, drops pending store changes that the device also
 * changed, pushes the remaining store changes to the device in applyChanges, and then applies the
 * native-side commands to the address book and inventory. A change is found by comparing a 16-bit
 * fingerprint of the normalised fields, called CRC here, with the one stored in the inventory row;
 * openChangeStore must run before addChange or applyChanges.
 */
using System;
using System.Text;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.pim
{
    using ContactList = javax.microedition.pim.ContactList;
    using Contact = javax.microedition.pim.Contact;
    using PIM = javax.microedition.pim.PIM;
    using Integer = javaNet.lang.Integer;
    using Enumeration = javaNet.util.Enumeration;
    using Boolean = System.Boolean;
    using Hashtable = javaNet.util.Hashtable;
    using Vector = javaNet.util.Vector;

    public partial class NativeSync
    {
        internal const String LOGGING_NAME = "[PIMSYNC]";
        /// <summary>
        /// Byte offsets inside an inventory row. Bytes 0-1 hold the yid as a little-endian short,
        /// bytes 2-3 the CRC, and bytes 4-5 three packed 4-bit phone positions. The luid text runs
        /// from byte 6 to the end of the row, so a row for luid "abc" is 9 bytes long.
        /// </summary>
        public const Int32 INVENTORY_YID_INDEX = 0;
        public const Int32 INVENTORY_CRC_INDEX = 2;
        public const Int32 INVENTORY_PHONEPOS_INDEX = 4;
        public const Int32 INVENTORY_LUID_INDEX = 6;

        // PIM_CSTORE
        public const String STORE_NAME = "PIM_CSTORE";

        // native contact list access
        private const Int32 PIM_CONTACT_LIST = 1;
        /// <summary>
        /// Together with PIM_CONTACT_LIST, this is the list type and access mode passed to
        /// PIM.openPIMList every time the native contact list is opened here.
        /// </summary>
        private const Int32 PIM_READ_WRITE = 3;

        // native contact fields
        private const Int32 NATIVE_ADDR = 100;
        private const Int32 NATIVE_BIRTHDAY = 101;
        private const Int32 NATIVE_EMAIL = 103;
        private const Int32 NATIVE_NAME = 106;
        private const Int32 NATIVE_NICKNAME = 107;
        private const Int32 NATIVE_NOTE = 108;
        private const Int32 NATIVE_ORG = 109;
        private const Int32 NATIVE_TEL = 115;
        private const Int32 NATIVE_TITLE = 116;
        private const Int32 NATIVE_UID = 117;
        private const Int32 NATIVE_URL = 118;

        // native field attributes
        private const Int32 ATTR_NONE = 0;
        /// <summary>
        /// Attribute values are single bits, so they can be OR'ed together. copyFullToNative adds
        /// ATTR_PREFERRED to a phone's type this way: ATTR_MOBILE | ATTR_PREFERRED = 16 | 128 =
        /// 144.
        /// </summary>
        private const Int32 ATTR_FAX = 4;
        private const Int32 ATTR_HOME = 8;
        private const Int32 ATTR_MOBILE = 16;
        private const Int32 ATTR_OTHER = 32;
        private const Int32 ATTR_PAGER = 64;
        private const Int32 ATTR_PREFERRED = 128;
        private const Int32 ATTR_WORK = 512;

        // native name and address array elements
        private const Int32 NAME_FAMILY = 0;
        /// <summary>
        /// Indexes into the native name string array, which is NAME_ELEMENTS long. Only family,
        /// given and other are written or read here, and other carries the middle name.
        /// </summary>
        private const Int32 NAME_GIVEN = 1;
        private const Int32 NAME_OTHER = 2;
        private const Int32 NAME_ELEMENTS = 5;
        /// <summary>
        /// Indexes into the native address string array, which is ADDR_ELEMENTS long. Indexes below
        /// ADDR_STREET are left null whenever an address is written.
        /// </summary>
        private const Int32 ADDR_STREET = 2;
        private const Int32 ADDR_LOCALITY = 3;
        private const Int32 ADDR_REGION = 4;
        private const Int32 ADDR_POSTALCODE = 5;
        private const Int32 ADDR_COUNTRY = 6;
        private const Int32 ADDR_ELEMENTS = 7;

        // address book field ids
        private const Int32 FIELD_EXTERNALID = 1;
        /// <summary>
        /// Address book field ids. Several ranges are walked arithmetically: phones run from
        /// FIELD_HOME_PHONE to FIELD_OTHER_PHONE (7-12), home address fields are 30-34 and work
        /// address fields are 36-40, so these numbers must stay contiguous. ContactItem values are
        /// also indexed by these ids, as in copyContact and updateFromNative.
        /// </summary>
        private const Int32 FIELD_FIRST_NAME = 3;
        private const Int32 FIELD_MIDDLE_NAME = 4;
        private const Int32 FIELD_LAST_NAME = 5;
        private const Int32 FIELD_HOME_PHONE = 7;
        private const Int32 FIELD_WORK_PHONE = 8;
        private const Int32 FIELD_MOBILE_PHONE = 9;
        private const Int32 FIELD_PAGER_PHONE = 10;
        private const Int32 FIELD_FAX_PHONE = 11;
        private const Int32 FIELD_OTHER_PHONE = 12;
        private const Int32 FIELD_PREFERRED_PHONE = 13;
        private const Int32 FIELD_EMAIL = 14;
        private const Int32 FIELD_EMAIL2 = 15;
        private const Int32 FIELD_EMAIL3 = 16;
        private const Int32 FIELD_BIRTHDAY = 17;
        private const Int32 FIELD_NOTES = 19;
        private const Int32 FIELD_HOME_STREET = 30;
        private const Int32 FIELD_HOME_POSTAL = 31;
        private const Int32 FIELD_HOME_CITY = 32;
        private const Int32 FIELD_HOME_STATE = 33;
        private const Int32 FIELD_HOME_COUNTRY = 34;
        private const Int32 FIELD_HOME_URL = 35;
        private const Int32 FIELD_WORK_STREET = 36;
        private const Int32 FIELD_WORK_POSTAL = 37;
        private const Int32 FIELD_WORK_CITY = 38;
        private const Int32 FIELD_WORK_STATE = 39;
        private const Int32 FIELD_WORK_COUNTRY = 40;
        private const Int32 FIELD_WORK_URL = 41;
        private const Int32 FIELD_COMPANY = 42;

        // command types
        private const Int32 COMMAND_ADD = 1;
        /// <summary>
        /// Command types carried by the Command objects that checkForChanges returns.
        /// COMMAND_CHANGE_FULL is produced in full-sync mode and COMMAND_CHANGE otherwise, and sync
        /// handles both the same way.
        /// </summary>
        private const Int32 COMMAND_CHANGE_FULL = 2;
        private const Int32 COMMAND_DELETE = 3;
        private const Int32 COMMAND_CHANGE = 4;

        // change store actions
        private const byte CHANGE_ADD = 1;
        /// <summary>
        /// Action bytes stored per yid in changeStore. Each one is persisted as the third byte of a
        /// change-store row.
        /// </summary>
        private const byte CHANGE_UPDATE = 2;
        private const byte CHANGE_DELETE = 3;

        /// <summary>
        /// Status code passed to the listener's onStatus while checkForChanges walks the native
        /// list, together with the count of contacts seen so far.
        /// </summary>
        private const Int32 STATUS_CHECK_NATIVE = 248;
        private const Int32 LOG_CAT_TEMP = 512;
        /// <summary>
        /// Prefix of textual yids. Code here strips it with Substring(1), so it must stay one
        /// character long: "Y42" gives 42.
        /// </summary>
        private const String YID_PREFIX = "Y";

        /// <summary>
        /// Shared placeholder value for hashtables that are used only as sets of keys, such as the
        /// luid set handed to findItems.
        /// </summary>
        private static readonly Object dummy = new Object();
        /// <summary>
        /// Fields handled in the non-full sync mode. The order is relied on, because
        /// updateFromNative fills a value array by position: first name, last name, company, then
        /// home, work and mobile phone.
        /// </summary>
        public static readonly Int32[] BASE_FIELDS = new Int32[]
                                                           {
                                                               FIELD_FIRST_NAME, FIELD_LAST_NAME,
                                                               FIELD_COMPANY, FIELD_HOME_PHONE, FIELD_WORK_PHONE,
                                                               FIELD_MOBILE_PHONE
                                                           };
        /// <summary>
        /// Native fields probed by initSupportedFields. Only these can end up in
        /// supportedNativeFields and drive the field mapping.
        /// </summary>
        private static Int32[] chgableFields = new Int32[] 
                                                    { 
                                                        NATIVE_NAME, NATIVE_NOTE, NATIVE_TITLE, 
                                                        NATIVE_ORG, NATIVE_EMAIL, NATIVE_TEL, 
                                                        NATIVE_URL, NATIVE_NICKNAME, NATIVE_ADDR, 
                                                        NATIVE_BIRTHDAY
                                                    };

        // maps field id to support yes/no
        internal static Hashtable supportedNativeFields = null;
        /// <summary>
        /// supportedNativeFields and supportedItemFields are built once by initSupportedFields and
        /// used only as key sets. The first holds native field ids the device supports; the second
        /// holds address book field ids that can be stored on the device. Both are static and
        /// shared by all instances.
        /// </summary>
        private static Hashtable supportedItemFields = null;
        /// <summary>
        /// Keyed by native luid string; each value is a packed row laid out as in
        /// createInventoryRow. Set to null by commit.
        /// </summary>
        internal Hashtable inventory; // luid -> rawdata
        /// <summary>
        /// Reverse index from yid (as Integer) to luid. init rebuilds it from the rows, and
        /// mapLuid, applyChanges and the delete paths keep it in step.
        /// </summary>
        internal Hashtable luidMapping; // yid -> luid
        /// <summary>
        /// Pending address book changes, mapping yid (Integer) to action byte. It is null until
        /// openChangeStore runs and null again after closeChangeStore.
        /// </summary>
        internal static Hashtable changeStore;

        /// <summary>
        /// Loads the stored inventory at construction, so inventory and luidMapping are non-null
        /// until commit releases the inventory.
        /// </summary>
        public NativeSync()
        {
            init();
        }

        /// <summary>
        /// Records that the native contact with this luid now has server id yid, for example luid
        /// "17" and yid "Y42". If an inventory row exists (a native add stored by sync with yid 0),
        /// its first two bytes are overwritten with 42. Otherwise an add for 42 is queued in
        /// changeStore so that applyChanges creates the native contact. Either way luidMapping gets
        /// 42 → luid. Any exception, such as a yid that does not parse or a closed change store, is
        /// swallowed, and luidMapping is then left without the new entry.
        /// </summary>
        public virtual void mapLuid(String luid, String yid)
        {
            try
            {
                log("map luid: " + luid + " " + yid
                    + " inv size: " + inventory.size());
                Int32 intyid = Integer.parseInt(yid.Substring(1));
                byte[] raw = (byte[]) inventory.get(luid);
                if (raw != null)
                {
                    log("raw found");
                    writeShort(intyid, raw, INVENTORY_YID_INDEX);
                }
                else
                {
                    log("raw not found adding change");
                    addChange(intyid, CHANGE_ADD);
                }
                luidMapping.put(new Integer(intyid), luid);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// One complete pass. It returns the commands found on the native side, keyed by command
        /// id, after applying them to the address book storage. The native list stays open for the
        /// whole pass and is closed in finally, even when a step throws. The listener only receives
        /// progress from checkForChanges.
        /// </summary>
        public virtual Hashtable sync(PimSyncListener listener)
        {
            PIM pim = PIM.getInstance();
            log("native sync start");
            ContactList natList = (ContactList)
                                  pim.openPIMList(PIM_CONTACT_LIST, PIM_READ_WRITE);
            try
            {
            // Probed once per process; the static tables then serve every later call.
            if (supportedNativeFields == null)
            {
                initSupportedFields(natList);
            }
            log("list opened");

            Hashtable commands = checkForChanges(listener, natList);
            Enumeration commandsenum = commands.elements();
            // we can remove the change after we computed the diff
            while (commandsenum.hasMoreElements())
            {
                Command c = (Command)commandsenum.nextElement();
                // A native change or delete wins over a pending address book change for the same
                // yid: that change is removed from changeStore before applyChanges can push it to
                // the device. Non-add command ids are YID_PREFIX plus the yid, so stripping one
                // character gives the change-store key. Adds are keyed by luid and have no store
                // entry to remove.
                if (c.getCommandType() != COMMAND_ADD)
                {
                    Int32 yid = Integer.parseInt(c.getId().Substring(1));
                    changeStore.remove(new Integer(yid));
                }
            }

            // Runs between the diff and the command loop. The commands were computed before this
            // call, so contacts it creates or updates on the device are not seen as native changes
            // in this pass.
            applyChanges(natList);

            commandsenum = commands.elements();
            while (commandsenum.hasMoreElements())
            {
                Command c = (Command)commandsenum.nextElement();
                AddressbookStorage addrStorage = AddressbookStorage.getInstance();
                switch (c.getCommandType())
                {
                    // Change: the address book entry is found by the bytes of the command id ("Y"
                    // plus yid) and its fields are overwritten. The inventory row, reached through
                    // luidMapping, then gets the CRC computed from the native contact, so the next
                    // diff sees no change.
                    case COMMAND_CHANGE_FULL:
                    case COMMAND_CHANGE:
                        Int32 intYid = Integer.parseInt(c.getId().Substring(1));
                        byte[] luid = SupportClass.ToSByteArray(SupportClass.ToByteArray(c.getId()));
                        ContactItem ci = (ContactItem) c.getItem();
                        Object found = addrStorage.findEntry(luid);
                        if (found != null)
                        {
                            addrStorage.updateEntryFields(found, ci.fields, ci.values, true);
                        }
                        else
                        {
                            log("Update for " + intYid + " but no  item exists");
                        }

                        // MODIFY existing inventory entry with new crc
                        String luidstr = (String) luidMapping.get(new Integer(intYid));
                        byte[] raw = (byte[]) inventory.get(luidstr);
                        writeShort(c.crc, raw, INVENTORY_CRC_INDEX);
                        break;
                    // Delete: removes the address book entry if it is present, then the inventory
                    // row for its luid, and calls VirtualListComponent.markDirty.
                    case COMMAND_DELETE:
                        Int32 intYid2 = Integer.parseInt(c.getId().Substring(1));
                        byte[] luid2 = SupportClass.ToSByteArray(SupportClass.ToByteArray(c.getId()));
                        Object found2 = addrStorage.findEntry(luid2);
                        if (found2 != null)
                        {
                            addrStorage.deleteEntry(found2);
                        }
                        else
                        {
                            log("Delete for " + intYid2 + " but item does not exists");
                        }

                        // REMOVE INVENTORY ENTRY
                        String luidYid2 = (String) luidMapping.get(new Integer(intYid2));
                        inventory.remove(luidYid2);
                        VirtualListComponent.markDirty();
                        break;
                    // Add: the native contact becomes a new address book entry carrying its luid
                    // as FIELD_EXTERNALID. Its inventory row is stored with yid 0, and mapLuid
                    // later writes the server yid into it. Until then checkForChanges skips the
                    // row, and a row still at yid 0 when its contact disappears is simply dropped.
                    case COMMAND_ADD:
                        ContactItem citem = (ContactItem) c.getItem();
                        citem.addField(FIELD_EXTERNALID, new javaNet.lang.String(citem.id).getBytes());
                        citem.Trim();
                        // c.phonepos holds the positions found by checkForChanges, so the new row
                        // already knows where the tracked phones sit in the native TEL list.
                        byte[] rawadd = createInventoryRow(new Integer(0), c.phonepos, citem.id, c.crc);
                        // INSERT INVENTORY ENTRY
                        inventory.put(citem.id, rawadd);
                        addrStorage.addEntry(citem.fields, citem.values);
                        break;
                }
            }
            return commands;
            }
            finally
            {
                natList.close();
            }
        }

        /// <summary>
        /// Opens the native list for this call only and always closes it; the overload below does
        /// the work.
        /// </summary>
        public virtual void applyChanges()
        {
            ContactList natList = (ContactList)
                                  PIM.getInstance().openPIMList(PIM_CONTACT_LIST, PIM_READ_WRITE);
            try
            {
                applyChanges(natList);
            }
            finally
            {
                natList.close();
            }
        }

        /// <summary>
        /// Pushes every pending changeStore entry to the native list and removes each entry once it
        /// is handled. An entry whose handling throws is still removed. Updates and deletes need
        /// the native Contact objects, which findItems collects in a single scan of the list.
        /// </summary>
        public virtual void applyChanges(ContactList contactList)
        {
            if (supportedNativeFields == null)
            {
                initSupportedFields(contactList);
            }

            // assemble luids to get
            Hashtable luidsToGet = new Hashtable();
            // First pass: collects the luids of updated or deleted yids as a set, so the native
            // list is scanned once rather than once per change.
            Enumeration changelistEnum = changeStore.keys();
            while (changelistEnum.hasMoreElements())
            {
                Integer yid = (Integer)changelistEnum.nextElement();
                byte actionByte = (byte)changeStore.get(yid);
                if (actionByte == CHANGE_DELETE ||
                    actionByte == CHANGE_UPDATE)
                {
                    String luid = (String)luidMapping.get(yid);
                    if (luid != null)
                    {
                        luidsToGet.put(luid, dummy);
                    }
                    else
                    {
                        log("UPDATE OR  DELETE command but no mapping exists: " + yid);
                    }
                }
            }
            // get hooks for luids
            Hashtable luidToItem =
                findItems(contactList, luidsToGet);

            // The second pass over the same keys does the actual work.
            changelistEnum = changeStore.keys();
            while (changelistEnum.hasMoreElements())
            {
                Integer yid = (Integer)changelistEnum.nextElement();
                byte actionByte = (byte)changeStore.get(yid);
                try
                {
                    if (actionByte == CHANGE_ADD ||
                        actionByte == CHANGE_UPDATE)
                    {
                        // An update for a yid that has no native counterpart yet is treated as an
                        // add.
                        if (actionByte == CHANGE_UPDATE)
                        {
                            String luid = (String)luidMapping.get(yid);
                            if (luid == null)
                            {
                                actionByte = CHANGE_ADD;
                            }
                        }

                        // Reads the entry in full or base form, depending on PIM_FullSync.
                        // getContact may fall back to the server when local fields are missing.
                        ContactItem cont = getContact(YID_PREFIX + yid,
                            PhoneConstants.PIM_FullSync);

                        // detect records without name and company or without phones and email
                        Boolean hasnames = false;
                        Boolean hasCompany = false;
                        Boolean hasPhones = false;
                        Boolean hasEmail = false;
                        for (Int32 i = 0; i < cont.fields.Length; i++)
                        {
                            Int32 field = cont.fields[i];
                            Object value_Renamed = cont.values[i];
                            // Null, empty and single-space values count as absent.
                            if (value_Renamed != null && !("".Equals(value_Renamed)) && !(" ".Equals(value_Renamed)))
                            {
                                switch (field)
                                {
                                    case FIELD_FIRST_NAME:
                                    case FIELD_LAST_NAME:
                                        hasnames = true;
                                        break;
                                    case FIELD_COMPANY:
                                        hasCompany = true;
                                        break;
                                    case FIELD_EMAIL:
                                        hasEmail = true;
                                        break;
                                    case FIELD_HOME_PHONE:
                                    case FIELD_WORK_PHONE:
                                    case FIELD_MOBILE_PHONE:
                                        hasPhones = true;
                                        break;
                                }
                            }
                        }
                        // such records are dropped from the change store
                        if (!hasnames && !hasCompany || !hasPhones && !hasEmail)
                        {
                            // The test is (no name and no company) or (no phone and no email). A
                            // contact with only a company and an email is kept. One with a first
                            // name but neither phone nor email is dropped, as is one with phones
                            // but no name or company. A dropped entry leaves the store without
                            // touching the device.
                            changeStore.remove(yid);
                            continue;
                        }
                        if (cont != null)
                        {
                            cont.Trim();
                            if (actionByte == CHANGE_ADD)
                            {
                                // ++ ADD
                                YahooABSync.da++;
                                Contact destination = contactList.createContact();
                                // Phone positions start at 0, meaning "not placed". In base mode,
                                // setPhone fills in the 1-based TEL index each phone receives and
                                // the row stores it; in full-sync mode they stay 0.
                                byte[] phonePositions = new byte[3];
                                if (PhoneConstants.PIM_FullSync)
                                {
                                    copyFullToNative(contactList, cont, destination, false);
                                }
                                else
                                {
                                    copyToNative(contactList, cont, destination, BASE_FIELDS,
                                        phonePositions);
                                }
                                destination.commit();
                                // The luid is read only after commit, once the stored contact has
                                // its UID.
                                String luid = destination.getString(NATIVE_UID, 0);
                                Int32 crc = computeCrc(cont);
                                byte[] rawdata = createInventoryRow(yid,
                                    phonePositions, luid, crc);
                                inventory.put(luid, rawdata);
                                luidMapping.put(yid, luid);
                            }
                            else if (actionByte == CHANGE_UPDATE)
                            {
                                // ==== UPDATE START
                                String luid = (String)luidMapping.get(yid);
                                if (luid != null)
                                {
                                    Contact destination = (Contact)luidToItem.get(luid);
                                    if (destination != null)
                                    {
                                        // The device is written only when the address book
                                        // contact's CRC differs from the stored one. Equal CRCs
                                        // mean the native copy already matches.
                                        Int32 crc = computeCrc(cont);
                                        byte[] rawdata = (byte[])inventory.get(luid);
                                        Int32 oldCrc = readShort(rawdata,
                                            INVENTORY_CRC_INDEX);
                                        if (oldCrc != crc)
                                        {
                                            // ++ UPDATE
                                            YahooABSync.du++;
                                            // The stored positions let setPhone overwrite the same
                                            // native phone slots instead of adding new ones.
                                            byte[] phonePositions =
                                                readPhonePositions(rawdata);
                                            if (PhoneConstants.PIM_FullSync)
                                            {
                                                copyFullToNative(
                                                    contactList, cont, destination, true);
                                            }
                                            else
                                            {
                                                copyToNative(contactList, cont, destination, BASE_FIELDS,
                                                    phonePositions);
                                            }
                                            destination.commit();
                                            byte[] inventoryEntry =
                                                createInventoryRow(yid, phonePositions,
                                                luid, crc);
                                            inventory.put(luid, inventoryEntry);
                                        }
                                        else
                                        {
                                            log("Update with equal crc for: " + yid);
                                        }
                                    }
                                }
                                else
                                {
                                    log("Update but no luid found: " + yid);
                                }
                            }
                        }
                    } // is update/add
                    else if (actionByte == CHANGE_DELETE)
                    {
                        // ==== DELETE START
                        String luid = (String)luidMapping.get(yid);
                        // Delete: the inventory row and the mapping are removed even when the
                        // native contact is no longer found.
                        if (luid != null)
                        {
                            Contact destination = (Contact)luidToItem.get(luid);
                            if (destination != null)
                            {
                                // ++ DELETE
                                YahooABSync.dd++;
                                contactList.removeContact(destination);
                            }
                            inventory.remove(luid);
                            luidMapping.remove(yid);
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Reached for every entry the drop filter did not already remove, including
                // entries whose handling threw.
                changeStore.remove(yid);
            }
        }

        /// <summary>
        /// Fills the two static key sets once, and returns at once if both already exist. For each
        /// probed native field the list supports, the native id is recorded and the address book
        /// fields it can carry are added. Extra fields are enabled where the PIM API's maxValues
        /// returns -1 (no limit) or enough slots: more than one address enables the work address,
        /// and more than one or two email slots enable FIELD_EMAIL2 and FIELD_EMAIL3.
        /// PIM_EXCLUDE_POSTAL forces addresses off.
        /// </summary>
        internal virtual void initSupportedFields(ContactList contactList)
        {
            if (supportedNativeFields != null && supportedItemFields != null)
            {
                return;
            }
            supportedNativeFields = new Hashtable();
            supportedItemFields = new Hashtable();
            for (Int32 i = 0; i < chgableFields.Length; i++)
            {
                Int32 @field = chgableFields[i];
                Boolean supported = contactList.isSupportedField(@field);
                if (PhoneConstants.PIM_EXCLUDE_POSTAL)
                {
                    if (@field == NATIVE_ADDR)
                    {
                        supported = false;
                    }
                }
                Integer one = new Integer(0);
                if (supported)
                {
                    Integer nf = new Integer(@field);
                    supportedNativeFields.put(nf, nf);
                    switch (@field)
                    {
                        case NATIVE_NAME:
                            supportedItemFields.put(new Integer(FIELD_FIRST_NAME), one);
                            supportedItemFields.put(new Integer(FIELD_LAST_NAME), one);
                            Int32[] nameArr =
                                contactList.getSupportedArrayElements(NATIVE_NAME);
                            // The middle name is supported only when the device's name array
                            // exposes the NAME_OTHER element.
                            for (Int32 i2 = 0; i2 < nameArr.Length; i2++)
                            {
                                if (nameArr[i2] == NAME_OTHER)
                                {
                                    supportedItemFields.put(new Integer(FIELD_MIDDLE_NAME), one);
                                }
                            }
                            break;
                        case NATIVE_ADDR:
                            Int32 maxAddrs = contactList.maxValues(NATIVE_ADDR);
                            for (Int32 fld = FIELD_HOME_STREET;
                                 fld <= FIELD_HOME_COUNTRY; fld++)
                            {
                                supportedItemFields.put(new Integer(fld), one);
                            }
                            if (maxAddrs > 1 || maxAddrs == -1)
                            {
                                for (Int32 fld = FIELD_WORK_STREET;
                                     fld <= FIELD_WORK_COUNTRY; fld++)
                                {
                                    supportedItemFields.put(new Integer(fld), one);
                                }
                            }
                            break;
                        case NATIVE_EMAIL:
                            Int32 maxEmails = contactList.maxValues(NATIVE_EMAIL);
                            supportedItemFields.put(new Integer(FIELD_EMAIL), one);
                            if (maxEmails > 1 || maxEmails == -1)
                            {
                                supportedItemFields.put(new Integer(FIELD_EMAIL2), one);
                            }
                            if (maxEmails > 2 || maxEmails == -1)
                            {
                                supportedItemFields.put(new Integer(FIELD_EMAIL3), one);
                            }
                            break;
                        // All six phone kinds, home through other, are enabled together by range.
                        case NATIVE_TEL:
                            for (Int32 fld = FIELD_HOME_PHONE;
                                 fld <= FIELD_OTHER_PHONE; fld++)
                            {
                                supportedItemFields.put(new Integer(fld), one);
                            }
                            break;
                        case NATIVE_NOTE:
                            supportedItemFields.put(new Integer(FIELD_NOTES), one);
                            break;
                        case NATIVE_ORG:
                            supportedItemFields.put(new Integer(FIELD_COMPANY), one);
                            break;
                        case NATIVE_BIRTHDAY:
                            supportedItemFields.put(new Integer(FIELD_BIRTHDAY), one);
                            break;
                        case NATIVE_URL:
                            // A work URL is enabled only when the list allows more than two URL
                            // values or has no limit.
                            Int32 maxUrls = contactList.maxValues(NATIVE_URL);
                            supportedItemFields.put(new Integer(FIELD_HOME_URL), one);
                            if (maxUrls > 2 || maxUrls == -1)
                            {
                                supportedItemFields.put(new Integer(FIELD_WORK_URL), one);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks the three 4-bit phone positions from bytes 4 and 5 of a row. Bytes 0x61 then
        /// 0x30 give home 6, work 1 and mobile 3. The low nibble of byte 5 is unused.
        /// </summary>
        private Byte[] readPhonePositions(byte[] raw)
        {
            byte full = raw[INVENTORY_PHONEPOS_INDEX];
            byte full2 = raw[INVENTORY_PHONEPOS_INDEX + 1];
            Int32[] first = splitByte(full);
            Int32[] second = splitByte(full2);
            Byte[] phonepos = new Byte[3];
            phonepos[0] = (byte)first[0];
            phonepos[1] = (byte)first[1];
            phonepos[2] = (byte)second[0];
            return phonepos;
        }

        /// <summary>
        /// Scans the whole native list once and returns a table from luid to Contact for the luids
        /// in the requested set. Luids not found on the device are absent from the result. An empty
        /// request returns an empty table without scanning.
        /// </summary>
        private Hashtable findItems(ContactList list, Hashtable luids)
        {
            Enumeration items = list.items();
            Hashtable res = new Hashtable();
            if (luids.isEmpty())
            {
                return res;
            }
            while (items.hasMoreElements())
            {
                Contact item = (Contact)items.nextElement();
                String luid = item.getString(NATIVE_UID, 0);
                if (luids.containsKey(luid))
                {
                    res.put(luid, item);
                }
            }
            return res;
        }

        /// <summary>
        /// Builds a row of 6 header bytes plus the luid bytes. The yid and CRC are stored as 16-bit
        /// little-endian values, so only their low 16 bits survive; CRCs from computeCrc are
        /// already masked to that range. Phone positions are packed as nibbles: {6,1,3} gives bytes
        /// 0x61 and 0x30, and a position above 15 loses its high bits.
        /// </summary>
        internal virtual byte[] createInventoryRow(Integer yid, byte[] phonePositions, String luid, Int32 crc)
        {
            byte[] luidBytes = new javaNet.lang.String(luid).getBytes();
            byte[] raw = new byte[6 + luidBytes.Length];
            writeShort(yid.intValue(), raw, INVENTORY_YID_INDEX);
            writeShort(crc, raw, INVENTORY_CRC_INDEX);
            // write 3 phone positions into only 2 bytes : -(
            byte pos01 = writeByte(new Int32[] { phonePositions[0], phonePositions[1] });
            byte pos02 = writeByte(new Int32[] { phonePositions[2], 0 });
            raw[INVENTORY_PHONEPOS_INDEX] = pos01;
            raw[INVENTORY_PHONEPOS_INDEX + 1] = pos02;
            javaNet.lang.System.arraycopy(luidBytes, 0, raw, INVENTORY_LUID_INDEX, luidBytes.Length);
            return raw;
        }

        /// <summary>
        /// Returns the address book entry with this id (for example "Y42"), or null when none
        /// exists. In full mode all fields are requested. If the storage marks any of them as
        /// FIELD_NOT_AVAILABLE_OBJECT, the whole contact is fetched over HTTP instead of using the
        /// partial local values.
        /// </summary>
        private ContactItem getContact(String yid, bool full)
        {
            Int32[] fieldsToGet = null;
            if (full)
            {
                fieldsToGet = AddressbookStorage.ALL_FIELDS;
            }
            else
            {
                fieldsToGet = BASE_FIELDS;
            }
            AddressbookStorage adrBook = AddressbookStorage.getInstance();
            Object entry = adrBook.findEntry(new javaNet.lang.String(yid).getBytes());
            if (entry == null)
            {
                return null;
            }
            Object[] values = adrBook.getEntryFields(entry, fieldsToGet);
            Boolean hasAllfields = true;
            for (Int32 i = 0; i < values.Length; i++)
            {
                Object value_Renamed = values[i];
                if (value_Renamed == AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
                {
                    hasAllfields = false;
                    break;
                }
            }
            if (hasAllfields)
            {
                ContactItem citem = new ContactItem(fieldsToGet, values, !full);
                return citem;
            }
            else
            {
                ContactItem citem = YahooABSync.getContact(yid, YHttp.getDefaultInstance());
                return citem;
            }
        }

        /// <summary>
        /// Diffs the native list against the inventory. Every inventory luid starts in
        /// deletedLuids, and each native contact removes its own luid. A luid that was not there is
        /// a new native contact, giving an add keyed by luid. A known luid with a nonzero yid and a
        /// different CRC gives a change keyed by yid, and luids still left at the end are
        /// deletions. The native list and the address book are untouched; the inventory changes
        /// only when yid-0 rows lose their contact or, in base mode, when phone positions are
        /// refreshed.
        /// </summary>
        public virtual Hashtable checkForChanges(PimSyncListener listener, ContactList contactsList)
        {
            NativeEnumeration natEnumr = new NativeEnumeration(false, this, listener);
            Hashtable commands = new Hashtable();
            Hashtable deletedLuids = new Hashtable();
            // Reloads the inventory if commit has released it.
            if (inventory == null)
            {
                init();
            }

            Enumeration expEnumeration = inventory.keys();
            Boolean @true = true;
            while (expEnumeration.hasMoreElements())
            {
                deletedLuids.put(expEnumeration.nextElement(), @true);
            }

            Enumeration itemsenum = contactsList.items();
            String[] nativePhoneFormats;
            PIM pim;
            // A NullReferenceException from the PIM calls is logged and rethrown to the caller.
            try
            {
                pim = PIM.getInstance();
                nativePhoneFormats = pim.supportedSerialFormats(PIM_CONTACT_LIST);
            }
            catch (NullReferenceException e)
            {
                log("supportedSerialFormats method caused NullPointer Exception");
                throw e;
            }

            Int32 cnt = 0;
            while (itemsenum.hasMoreElements())
            {
                // ++ NATVIRTCHECK
                if (listener != null)
                {
                    // Progress is reported every 20 contacts, starting with the first, and only
                    // when a listener is given. With P = PROGRESS_BAR_SPLIT_PERCENT and
                    // percentcount = cnt/20, the reported value is percentcount below P/2, P/2 +
                    // percentcount/2 (integer division) below P, and P from then on. For example,
                    // cnt 40 gives percentcount 2.
                    if (((cnt % 20) == 0))
                    {
                        Int32 percentcount = cnt / 20;
                        Int32 percentage;
                        if (percentcount < YahooABSync.PROGRESS_BAR_SPLIT_PERCENT / 2)
                        {
                            percentage = percentcount;
                        }
                        else if (percentcount < YahooABSync.PROGRESS_BAR_SPLIT_PERCENT)
                        {
                            percentage = YahooABSync.PROGRESS_BAR_SPLIT_PERCENT / 2 + (percentcount / 2);
                        }
                        else
                        {
                            percentage = YahooABSync.PROGRESS_BAR_SPLIT_PERCENT;
                        }
                        listener.onProgress(percentage);
                        listener.onStatus(STATUS_CHECK_NATIVE, new Integer[] { new Integer(cnt) });
                    }
                    cnt++;
                }

                Contact natItem = (Contact)itemsenum.nextElement();
                String luid = natItem.getString(NATIVE_UID, 0);
                byte[] rawdata = (byte[])inventory.get(luid);
                // Hashtable.remove returns the previous value, so null means the luid was not in
                // the inventory: a contact created on the device since the last sync.
                if (deletedLuids.remove(luid) == null)
                {
                    ContactItem copy = new ContactItem();
                    // Copies all native fields and records where the home, work and mobile phones
                    // sit in the native TEL list, for the future inventory row.
                    Int32[] phonePositions = natEnumr.copyFromNative(
                        contactsList, natItem, copy, true);
                    Int32 crc = computeCrc(copy);
                    Command c = new Command(COMMAND_ADD, luid, copy);
                    c.phonepos = new Byte[3];
                    c.phonepos[0] = (byte)phonePositions[0];
                    c.phonepos[1] = (byte)phonePositions[1];
                    c.phonepos[2] = (byte)phonePositions[2];
                    copy.id = luid;
                    c.crc = crc;
                    c.fromNative = true;
                    commands.put(c.getId(), c);
                    YahooABSync.na++;
                }
                else
                {
                    Int32 yidFromInventory =
                        readShort(rawdata, INVENTORY_YID_INDEX);
                    // A zero yid marks a native add that mapLuid has not yet tied to a server id,
                    // so it is not checked for changes.
                    if (yidFromInventory != 0)
                    {
                        String yid = YID_PREFIX + yidFromInventory;
                        ContactItem copy;
                        if (PhoneConstants.PIM_FullSync)
                        {
                            copy = new ContactItem();
                            natEnumr.copyFromNative(contactsList,
                                natItem, copy, false);
                        }
                        else
                        {
                            // Base mode reads only BASE_FIELDS, and as a side effect refreshes the
                            // phone positions stored in this row.
                            copy = updateFromNative(contactsList,
                                natItem, luid);
                        }
                        Int32 crc = computeCrc(copy);
                        Int32 checksum = readShort(rawdata, INVENTORY_CRC_INDEX);
                        if (checksum != crc)
                        {
                            // In full mode the command carries the address book contact with every
                            // device-supported field overwritten by the native value, so fields
                            // the device cannot hold keep their address book values.
                            if (PhoneConstants.PIM_FullSync)
                            {
                                ContactItem newItem = copy;
                                copy = getContact(yid, true);
                                copyContact(newItem, copy);
                            }
                            Int32 op;
                            if (PhoneConstants.PIM_FullSync)
                            {
                                op = COMMAND_CHANGE_FULL;
                            }
                            else
                            {
                                op = COMMAND_CHANGE;
                            }
                            Command c = new Command(op, yid, copy);
                            c.crc = crc;
                            c.fromNative = true;
                            commands.put(c.getId(), c);
                            YahooABSync.nu++;
                        }
                    }
                }
            } // end while netContacts.hasMoreElements

            // Luids still in the set were in the inventory but are no longer on the device.
            Enumeration delsenum = deletedLuids.keys();
            while (delsenum.hasMoreElements())
            {
                String luid = (String)delsenum.nextElement();
                byte[] inventoryEntry = (byte[])inventory.get(luid);
                Int32 yidValue = readShort(inventoryEntry,
                    INVENTORY_YID_INDEX);
                if (yidValue != 0)
                {
                    Command c = new Command(COMMAND_DELETE,
                        YID_PREFIX + yidValue);
                    c.fromNative = true;
                    commands.put(c.getId(), c);
                    YahooABSync.nd++;
                }
                else
                {
                    inventory.remove(luid);
                }
            }
            return commands;
        }

        /// <summary>
        /// Has an empty body, so log messages are discarded, although callers still build their
        /// arguments.
        /// </summary>
        public static void log(String s)
        {
        }

        /// <summary>
        /// Overwrites, in dest, every field the device supports with the source value, indexing
        /// values by field id. Fields the device cannot hold keep dest's value. A null source value
        /// also overwrites.
        /// </summary>
        private void copyContact(ContactItem source, ContactItem dest)
        {
            Enumeration supportedFields = supportedItemFields.keys();
            while (supportedFields.hasMoreElements())
            {
                Int32 fieldid = ((Integer)supportedFields.nextElement()).intValue();
                dest.values[fieldid] = source.values[fieldid];
            }
        }

        /// <summary>
        /// Writes a full contact onto a native Contact. With clean set, existing values of every
        /// supported native field are first removed one at a time at index 0, ignoring values the
        /// device refuses to remove. Only supported fields whose value is non-null and not a single
        /// space are written. Name and address parts are gathered into arrays and added once after
        /// the loop.
        /// </summary>
        private void copyFullToNative(ContactList list, ContactItem source,
            Contact destination, Boolean clean)
        {
            if (clean)
            {
                // delete all non readonly fields
                Enumeration supportedFields = supportedNativeFields.keys();
                while (supportedFields.hasMoreElements())
                {
                    Int32 fieldid = ((Integer)supportedFields.nextElement()).intValue();
                    if (list.isSupportedField(fieldid))
                    {
                        Int32 values = destination.countValues(fieldid);
                        for (Int32 i = 0; i < values; i++)
                        {
                            try
                            {
                                destination.removeValue(fieldid, 0);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            String[] name = new String[NAME_ELEMENTS];
            String[] homeAddress = new String[ADDR_ELEMENTS];
            String[] workAddress = new String[ADDR_ELEMENTS];
            for (Int32 i = 0; i < source.fields.Length; i++)
            {
                if (source.values[i] != null && ! (" ".Equals(source.values[i])) &&
                    supportedItemFields.containsKey(new Integer(source.fields[i])))
                {
                    switch (source.fields[i])
                    {
                        case FIELD_HOME_PHONE:
                        case FIELD_WORK_PHONE:
                        case FIELD_MOBILE_PHONE:
                        case FIELD_PAGER_PHONE:
                        case FIELD_FAX_PHONE:
                        case FIELD_OTHER_PHONE:
                            // The phone kind maps to a native attribute, which falls back to
                            // ATTR_NONE if the list does not support it. FIELD_PREFERRED_PHONE
                            // holds the field id of the preferred phone: a value of 9 marks the
                            // mobile phone, giving ATTR_MOBILE | ATTR_PREFERRED = 144.
                            Int32 type = getNativePhoneAttribute(source.fields[i]);
                            type = (list.isSupportedAttribute(
                                NATIVE_TEL, type)) ? type : ATTR_NONE;
                            Integer pref = (Integer)source.values[FIELD_PREFERRED_PHONE];
                            if ((pref != null) && (pref.intValue() == source.fields[i]))
                            {
                                type |= ATTR_PREFERRED;
                            }
                            String phone = (String)source.values[i];
                            // Phones are normalised here only when PIM_ConvertPhones is set.
                            // computeCrc normalises in every case, so formatting differences alone
                            // do not change the CRC.
                            if (PhoneConstants.PIM_ConvertPhones)
                            {
                                phone = convertPhone(phone);
                            }
                            destination.addString(NATIVE_TEL, type, phone);
                            break;
                        // The first email is written as preferred; the second and third are
                        // written without attributes.
                        case FIELD_EMAIL:
                            destination.addString(NATIVE_EMAIL,
                                ATTR_PREFERRED, (String)source.values[i]);
                            break;
                        case FIELD_EMAIL2:
                            destination.addString(NATIVE_EMAIL,
                                ATTR_NONE, (String)source.values[i]);
                            break;
                        case FIELD_EMAIL3:
                            destination.addString(NATIVE_EMAIL,
                                ATTR_NONE, (String)source.values[i]);
                            break;
                        case FIELD_FIRST_NAME:
                            name[NAME_GIVEN] = (String)source.values[i];
                            break;
                        case FIELD_MIDDLE_NAME:
                            name[NAME_OTHER] = (String)source.values[i];
                            break;
                        case FIELD_LAST_NAME:
                            name[NAME_FAMILY] = (String)source.values[i];
                            break;
                        case FIELD_HOME_CITY:
                            homeAddress[ADDR_LOCALITY] = (String)source.values[i];
                            break;
                        case FIELD_HOME_COUNTRY:
                            homeAddress[ADDR_COUNTRY] = (String)source.values[i];
                            break;
                        case FIELD_HOME_STATE:
                            homeAddress[ADDR_REGION] = (String)source.values[i];
                            break;
                        case FIELD_HOME_STREET:
                            homeAddress[ADDR_STREET] = (String)source.values[i];
                            break;
                        case FIELD_HOME_POSTAL:
                            homeAddress[ADDR_POSTALCODE] = (String)source.values[i];
                            break;
                        case FIELD_WORK_CITY:
                            workAddress[ADDR_LOCALITY] = (String)source.values[i];
                            break;
                        case FIELD_WORK_COUNTRY:
                            workAddress[ADDR_COUNTRY] = (String)source.values[i];
                            break;
                        case FIELD_WORK_STATE:
                            workAddress[ADDR_REGION] = (String)source.values[i];
                            break;
                        case FIELD_WORK_STREET:
                            workAddress[ADDR_STREET] = (String)source.values[i];
                            break;
                        case FIELD_WORK_POSTAL:
                            workAddress[ADDR_POSTALCODE] = (String)source.values[i];
                            break;
                        case FIELD_NOTES:
                            destination.addString(NATIVE_NOTE,
                                ATTR_NONE, (String)source.values[i]);
                            break;
                        case FIELD_COMPANY:
                            destination.addString(NATIVE_ORG,
                                ATTR_NONE, (String)source.values[i]);
                            break;
                        case FIELD_HOME_URL:
                            // The home URL falls back to no attribute when ATTR_HOME is
                            // unsupported. The work URL is always written with ATTR_WORK.
                            Int32 type2 = (list.isSupportedAttribute(NATIVE_URL,
                                ATTR_HOME))
                                ? ATTR_HOME
                                : ATTR_NONE;
                            destination.addString(NATIVE_URL,
                                type2, (String)source.values[i]);
                            break;
                        case FIELD_WORK_URL:
                            destination.addString(NATIVE_URL,
                                ATTR_WORK, (String)source.values[i]);
                            break;
                        case FIELD_BIRTHDAY:
                            // The birthday is held as bytes and converted by ContactItem.readDate
                            // into the long date value passed to addDate.
                            Int64 value = ContactItem.readDate((byte[])source.values[i]);
                            destination.addDate(NATIVE_BIRTHDAY,
                                ATTR_NONE,
                                value);
                            break;
                    }
                }
            }


            // An all-null array is not written, so a contact with no name or address parts gets no
            // such native field.
            if (isNotNull(name))
            {
                destination.addStringArray(NATIVE_NAME,
                    ATTR_NONE, name);
            }
            if (isNotNull(homeAddress))
            {
                destination.addStringArray(NATIVE_ADDR,
                    ATTR_HOME, homeAddress);
            }
            if (isNotNull(workAddress))
            {
                destination.addStringArray(NATIVE_ADDR,
                    ATTR_WORK, workAddress);
            }
        }

        /// <summary>
        /// Returns true as soon as any element is non-null, and false for an empty array.
        /// </summary>
        private Boolean isNotNull(Object[] arr)
        {
            for (Int32 i = 0; i < arr.Length; i++)
            {
                if (arr[i] != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps an address book phone field to its native TEL attribute bit. Any other field maps
        /// to ATTR_NONE.
        /// </summary>
        private static Int32 getNativePhoneAttribute(Int32 goPhoneType)
        {
            switch (goPhoneType)
            {
                case FIELD_HOME_PHONE:
                    return ATTR_HOME;
                case FIELD_WORK_PHONE:
                    return ATTR_WORK;
                case FIELD_MOBILE_PHONE:
                    return ATTR_MOBILE;
                case FIELD_PAGER_PHONE:
                    return ATTR_PAGER;
                case FIELD_FAX_PHONE:
                    return ATTR_FAX;
                case FIELD_OTHER_PHONE:
                    return ATTR_OTHER;
                default:
                    return ATTR_NONE;
            }
        }


        /// <summary>
        /// Base-mode write. It updates the name, the three tracked phones and the company on a
        /// native contact, new or existing, and leaves other native data in place. setPhone reads
        /// and updates phonePositions in place, and the caller stores the result in the inventory
        /// row.
        /// </summary>
        private void copyToNative(ContactList list, ContactItem source,
            Contact destination, Int32[] supportedFields, byte[] phonePositions)
        {
            String[] name = null;
            // always name
            Int32 fieldCount = destination.countValues(NATIVE_NAME);
            // An existing name array is reused, so parts not managed here, such as the middle
            // name, survive. Last and first name are then overwritten, possibly with null.
            if (fieldCount > 0)
            {
                name = destination.getStringArray(NATIVE_NAME, 0);
            }
            else
            {
                name = new String[NAME_ELEMENTS];
            }
            name[NAME_FAMILY] = source.getStringField(FIELD_LAST_NAME);
            name[NAME_GIVEN] = source.getStringField(FIELD_FIRST_NAME);

            // On an existing name, the value is replaced while any of family, given or other is
            // set, and removed otherwise. A new contact only gets a name when first or last name
            // is set.
            if (fieldCount > 0)
            {
                if (name[NAME_FAMILY] != null ||
                    name[NAME_GIVEN] != null ||
                    name[NAME_OTHER] != null)
                {
                    destination.setStringArray(NATIVE_NAME,
                        0,
                        ATTR_NONE,
                        name);
                }
                else
                {
                    destination.removeValue(NATIVE_NAME, 0);
                }
            }
            else
            {
                if (name[NAME_FAMILY] != null ||
                    name[NAME_GIVEN] != null)
                {
                    destination.addStringArray(NATIVE_NAME,
                        ATTR_NONE, name);
                }
            }

            // other stuff
            for (Int32 i = 0; i < source.fields.Length; i++)
            {
                // Null and single-space values are skipped, so clearing a base phone or the
                // company in the address book leaves the device's value as it was.
                if (source.values[i] != null && !(" ".Equals(source.values[i])))
                {
                    switch (source.fields[i])
                    {
                        case FIELD_HOME_PHONE:
                            setPhone(source, destination, phonePositions, i, ATTR_HOME);
                            break;
                        case FIELD_WORK_PHONE:
                            setPhone(source, destination, phonePositions, i, ATTR_WORK);
                            break;
                        case FIELD_MOBILE_PHONE:
                            setPhone(source, destination, phonePositions, i, ATTR_MOBILE);
                            break;
                        case FIELD_COMPANY:
                            setSingleField(list, destination, NATIVE_ORG, (String)source.values[i]);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value into the first slot of a native field, or adds it when the field has no
        /// value yet. Does nothing if the list does not support the field.
        /// </summary>
        private void setSingleField(ContactList list, Contact destination, Int32 type, String value_Renamed)
        {
            if (list.isSupportedField(type))
            {
                Int32 fieldCount = destination.countValues(type);
                if (fieldCount >= 1)
                {
                    destination.setString(type, 0,
                        ATTR_NONE,
                        value_Renamed);
                }
                else
                {
                    destination.addString(type,
                        ATTR_NONE, value_Renamed);
                }
            }
        }

        /// <summary>
        /// Returns the first value of a native field, or null when the field is unsupported or
        /// empty.
        /// </summary>
        private String getSingleField(ContactList list, Contact source, int type)
        {
            String result = null;
            if (list.isSupportedField(type))
            {
                int fieldCount = source.countValues(type);
                if (fieldCount >= 1)
                {
                    result = source.getString(type, 0);
                }
            }
            return result;
        }

        // get firstname,name,company,phone1,phone2,phone3
        private ContactItem updateFromNative(ContactList list, Contact source, String luid)
        {
            // values in the order of BASE_FIELDS
            Object[] fields = new Object[BASE_FIELDS.Length];
            // Builds a base-mode item in BASE_FIELDS order from the native contact. getName
            // returns given then family, which matches the first and last name positions.
            String[] name = getName(source);
            fields[0] = name[0];
            fields[1] = name[1];
            String company = getSingleField(list, source, NATIVE_ORG);
            fields[2] = company;

            ContactItem parsePhone = new ContactItem();
            // With a limit of 3, addPhones also returns the 1-based native positions of the home,
            // work and mobile phones. They are written into this luid's inventory row, so reading
            // for a diff also updates the stored positions. The row must exist, which holds
            // because the luid came from a known inventory entry.
            Int32[] phonePositions = NativeEnumeration.addPhones(source, parsePhone, 3);

            fields[3] = parsePhone.values[FIELD_HOME_PHONE];
            fields[4] = parsePhone.values[FIELD_WORK_PHONE];
            fields[5] = parsePhone.values[FIELD_MOBILE_PHONE];

            byte[] raw = (byte[])inventory.get(luid);
            writePhonePositions(phonePositions, raw);

            ContactItem citem = new ContactItem(
                BASE_FIELDS, fields);
            return citem;
        }

        /// <summary>
        /// Packs the positions into bytes 4 and 5 of the row, with the same layout as
        /// createInventoryRow: {2,0,1} gives 0x20 and 0x10.
        /// </summary>
        internal virtual void writePhonePositions(Int32[] positions, byte[] raw)
        {
            byte first = writeByte(new Int32[] { positions[0], positions[1] });
            byte second = writeByte(new Int32[] { positions[2], 0 });
            raw[INVENTORY_PHONEPOS_INDEX] = first;
            raw[INVENTORY_PHONEPOS_INDEX + 1] = second;
        }

        /// <summary>
        /// Writes one tracked phone into the native TEL list; phoneIndex selects its slot in
        /// phonePositions: home 0, work 1, mobile 2. A stored position p means TEL index p-1 is
        /// overwritten. A position of 0 means the phone is added and its position becomes the new
        /// TEL count, for example 3 when the list held two numbers. The number is always normalised
        /// with convertPhone here.
        /// </summary>
        private void setPhone(ContactItem source, Contact destination,
            byte[] phonePositions, Int32 i, Int32 attr)
        {
            Int32 phoneIndex = source.fields[i] - FIELD_HOME_PHONE;
            Int32 position = phonePositions[phoneIndex];
            String phone = (String)source.values[i];
            phone = convertPhone(phone);
            if (position != 0)
            {
                destination.setString(NATIVE_TEL, position - 1, attr, phone);
            }
            else
            {
                destination.addString(NATIVE_TEL, attr, phone);
                phonePositions[phoneIndex] = (byte)destination.countValues(NATIVE_TEL);
            }
        }

        /// <summary>
        /// Linear search of an id array; returns false for an empty array.
        /// </summary>
        public static Boolean isFieldSupported(Int32 field, Int32[] supportedFields)
        {
            for (Int32 i = 0; i < supportedFields.Length; i++)
            {
                if (supportedFields[i] == field)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decodes the luid from byte 6 to the end of the row, using the same default encoding that
        /// createInventoryRow used with getBytes.
        /// </summary>
        private String getLuid(byte[] raw)
        {
            String luid = (String)new javaNet.lang.String(raw, INVENTORY_LUID_INDEX,
                raw.Length - INVENTORY_LUID_INDEX);
            return luid;
        }

        /// <summary>
        /// Little-endian unsigned 16-bit read: bytes 0x34, 0x12 give 0x1234 = 4660. The result
        /// always lies in 0..65535.
        /// </summary>
        public static Int32 readShort(byte[] b, Int32 offset)
        {
            Int32 num = 0;
            num += (b[offset] & 0xff);
            num += ((b[offset + 1] & 0xff) << 8);
            return num;
        }


        /// <summary>
        /// Writes the low 16 bits in little-endian order: 300 gives bytes 44 and 1, and 70000 is
        /// stored as 4464.
        /// </summary>
        private static void writeShort(Int32 value_Renamed, byte[] data, Int32 offset)
        {
            data[offset] = (byte)(value_Renamed & 0xff);
            offset++;
            value_Renamed >>= 8;
            data[offset] = (byte)(value_Renamed & 0xff);
        }

        /// <summary>
        /// Exercises convertPhone, writeByte and splitByte. writeByte({6,1}) gives 0x61, and
        /// splitByte turns that back into {6,1}.
        /// </summary>
        public static void Main1(String[] args)
        {
            NativeSync sync = new NativeSync();
            sync.convertPhone("0172 AFAIK KDEMTMADPAD!  ");
            byte b = sync.writeByte(new Int32[]{6, 1});
            splitByte(b);
        }

        /// <summary>
        /// Replaces both maps with fresh tables and refills them from the stored vector of rows;
        /// with nothing stored, both stay empty. luidMapping is derived from each row's yid, so
        /// unmapped rows all share key 0 and only the last luid read is kept under it.
        /// </summary>
        public virtual void init()
        {
            Vector inventory =
                (Vector)StorageManager.getDataObject_NE("inventory");
            this.inventory = new Hashtable();
            this.luidMapping = new Hashtable();
            if (inventory == null)
            {
                return;
            }
            Int32 size = inventory.size();
            for (Int32 i = 0; i < size; i++)
            {
                byte[] row = (byte[])inventory.elementAt(i);
                String luid = getLuid(row);
                Int32 yid = readShort(row, INVENTORY_YID_INDEX);
                this.inventory.put(luid, row);
                this.luidMapping.put(new Integer(yid), luid);
            }
        }

        /// <summary>
        /// Saves every inventory row as a vector under the same key init reads, then releases the
        /// table. init, or checkForChanges which calls it, must run before the inventory is used
        /// again. Does nothing when the table is already released.
        /// </summary>
        public virtual void commit()
        {
            if (inventory != null)
            {
                Vector toStore = new Vector(inventory.size());
                Enumeration li = inventory.elements();
                while (li.hasMoreElements())
                {
                    byte[] raw = (byte[])li.nextElement();
                    toStore.addElement(raw);
                }
                StorageManager.storeDataObject_NE("inventory", toStore, 0);
                inventory = null;
            }
        }

        /// <summary>
        /// Returns [given, family] from the first native name, or two nulls when the contact has no
        /// name.
        /// </summary>
        private String[] getName(Contact contact)
        {
            if (contact.countValues(NATIVE_NAME) == 0)
            {
                return new String[2];
            }
            String[] name = contact.getStringArray(NATIVE_NAME, 0);
            String[] result = new String[2];
            result[0] = name[NAME_GIVEN];
            result[1] = name[NAME_FAMILY];
            return result;
        }

        /// <summary>
        /// Fingerprint used to decide whether a contact changed; the result always lies in
        /// 0..65535. In full-sync mode only supported fields with non-empty string values count.
        /// Each normalised phone and each other value, cut to 20 characters and reduced to ASCII
        /// letters and digits, adds its hash code, and first plus last name are hashed as one
        /// string, so field order does not matter. Otherwise the six base fields are folded into
        /// one string through the overload below.
        /// </summary>
        internal virtual Int32 computeCrc(ContactItem item)
        {
            if (PhoneConstants.PIM_FullSync)
            {
                String name = null;
                String lname = null;
                int crc_hash = 0;

                for (Int32 i = 0; i < item.values.Length; i++)
                {
                    if (supportedItemFields.containsKey(new Integer(item.fields[i])) && 
                        item.values[i] is String )
                    {
                        String strValue = (String)(item.values[i]);
                        if (strValue.Length != 0 && !" ".Equals(strValue))
                        {
                            if ((item.fields[i] >= FIELD_HOME_PHONE) &&
                                (item.fields[i] <= FIELD_OTHER_PHONE))
                            {
                                String phone = convertPhone(strValue);
                                if (phone != null && phone.Length > 0){
                                    crc_hash = crc_hash + phone.GetHashCode();
                                }
                            }
                            else if (item.fields[i] == FIELD_FIRST_NAME)
                            {
                                name = convertName(strValue);
                            }
                            else if (item.fields[i] == FIELD_LAST_NAME)
                            {
                                lname = convertName(strValue);
                            }
                            else
                            {
                                // Only the first 20 characters count, so edits beyond them leave
                                // the CRC unchanged.
                                if (strValue.Length > 20)
                                {
                                    strValue = strValue.Substring(0, 20);
                                }
                                String bla = convertName(strValue);
                                if (bla != null &&  bla.Length > 0)
                                {
                                    crc_hash = crc_hash + bla.GetHashCode() ;
                                }
                            }
                        }
                    }
                }
                StringBuilder namebuf = new StringBuilder();
                if (name != null)
                {
                    namebuf.Append(name);
                }
                if (lname != null)
                {
                    namebuf.Append(lname);
                }
                crc_hash = crc_hash + (namebuf.ToString().GetHashCode());
                // Masking keeps the sum within 16 bits, so it fits the inventory row's CRC slot.
                crc_hash &= 65535;
                if (crc_hash < 0)
                {
                    crc_hash *= -1;
                }
                return crc_hash;
            }
            String firstname = null;
            String lastname = null;
            String company = null;
            String home = null;
            String work = null;
            String mobile = null;
            for (Int32 i = 0; i < item.fields.Length; i++)
            {
                switch (item.fields[i])
                {
                    case FIELD_FIRST_NAME:
                        firstname = (String)item.values[i];
                        break;
                    case FIELD_LAST_NAME:
                        lastname = (String)item.values[i];
                        break;
                    case FIELD_COMPANY:
                        company = (String)item.values[i];
                        break;
                    case FIELD_HOME_PHONE:
                        home = (String)item.values[i];
                        break;
                    case FIELD_WORK_PHONE:
                        work = (String)item.values[i];
                        break;
                    case FIELD_MOBILE_PHONE:
                        mobile = (String)item.values[i];
                        break;
                }
            }
            String fir = firstname;
            String last = lastname;
            String com = company;
            String[] phones = new String[]{home, work, mobile};
            return computeCrc(fir, last, com, phones);
        }

        /// <summary>
        /// Concatenates first name, last name and company, skipping null, empty and single-space
        /// values, then the normalised phones. Nothing separates the parts, and the joined text is
        /// hashed.
        /// </summary>
        private Int32 computeCrc(String first,
            String last, String company, String[] phones)
        {
            StringBuilder buf = new StringBuilder();
            crcAppendString(buf, first);
            crcAppendString(buf, last);
            crcAppendString(buf, company);
            for (Int32 i = 0; i < phones.Length; i++)
            {
                String tmp = convertPhone(phones[i]);
                if (tmp != null)
                {
                    buf.Append(tmp);
                }
            }
            Int32 res = computeCrc(buf);
            return res;
        }

        /// <summary>
        /// A string hash masked to 16 bits, matching what writeShort can store.
        /// </summary>
        private Int32 computeCrc(StringBuilder buf)
        {
            Int32 hash = buf.ToString().GetHashCode();
            hash &= 65535;
            if (hash < 0)
            {
                hash *= -1;
            }

            log("CRC: " + buf.ToString() + "=" + hash);
            return hash;
        }

        private void crcAppendString(StringBuilder buf, String first)
        {
            if (first != null
                && first.Length > 0 &&
                !(" ".Equals(first)))
            {
                buf.Append(first);
            }
        }

        /// <summary>
        /// Normalises a phone number so device formatting does not count as a change: the
        /// digits and '+' that Util.trimPhoneNumber keeps. Returns null for null.
        /// </summary>
        private String convertPhone(String number)
        {
            return number == null ? null : Util.trimPhoneNumber(number);
        }

        /// <summary>
        /// Normalises text for the CRC by keeping only ASCII letters and digits: "O'Neil-Smith 2"
        /// becomes "ONeilSmith2". Null, empty and single-space input return null, and text with
        /// none of those characters returns an empty string.
        /// </summary>
        private String convertName(String number)
        {
            if (number == null ||  number.Length == 0 || " ".Equals(number))
            {
                return null;
            }
            number.Trim();
            Char[] chars = number.ToCharArray();
            Char[] out_Renamed = new Char[chars.Length];
            Int32 outpos = 0;
            for (Int32 i = 0; i < chars.Length; i++)
            {
                if ((chars[i] >= '0' && chars[i] <= '9')
                    || (chars[i] >= 'A' && chars[i] <= 'Z')
                    || (chars[i] >= 'a' && chars[i] <= 'z'))
                {
                    out_Renamed[outpos++] = chars[i];
                }
            }
            return (String)new javaNet.lang.String(out_Renamed, 0, outpos);
        }

        /// <summary>
        /// Packs the low four bits of two values into one byte, with the first value high: {6,1}
        /// gives 0x61 = 97, and a value of 17 would be stored as 1.
        /// </summary>
        private byte writeByte(Int32[] parts)
        {
            Int32 residual = 0;
            residual |= parts[0] & 15;
            residual <<= 4;
            residual |= parts[1] & 15;
            return (byte)residual;
        }

        /// <summary>
        /// Inverse of writeByte: 97 gives {6,1}.
        /// </summary>
        private static Int32[] splitByte(byte full)
        {
            Int32[] result = new Int32[2];
            result[0] = full >> 4;
            result[1] = full & 15;
            return result;
        }

        /// <summary>
        /// Replaces changeStore with a fresh table filled from the stored 3-byte rows, each a
        /// little-endian yid short followed by the action byte. Calling it again discards any
        /// unsaved changes held in memory.
        /// </summary>
        public static void openChangeStore()
        {
            Vector calllistdata =
                (Vector)StorageManager.getDataObject_NE(STORE_NAME);
            changeStore = new Hashtable();
            if (calllistdata == null)
            {
                return;
            }
            Int32 size = calllistdata.size();
            for (Int32 i = 0; i < size; i++)
            {
                byte[] clitem = (byte[])calllistdata.elementAt(i);
                Int32 yid = readShort(clitem, 0);
                changeStore.put(new Integer(yid), clitem[2]);
            }
        }


        /// <summary>
        /// Queues an action for a yid, and a later call for the same yid replaces the earlier one.
        /// For example, an add followed by an update leaves only the update, which applyChanges
        /// turns back into an add when no luid is mapped. Throws when the store is not open.
        /// </summary>
        public static void addChange(Int32 yid, Int32 change)
        {
            if (changeStore == null)
            {
                throw new SystemException("change store not opened");
            }
            changeStore.put(new Integer(yid), (byte)change);
        }

        /// <summary>
        /// Serialises every entry to a 3-byte row under STORE_NAME and releases the table. After
        /// that, addChange throws until openChangeStore runs again.
        /// </summary>
        public static void closeChangeStore()
        {
            if (changeStore != null)
            {
                Vector toStore = new Vector();
                Enumeration li = changeStore.keys();
                while (li.hasMoreElements())
                {
                    Integer yid = (Integer)li.nextElement();
                    byte change = (byte)changeStore.get(yid);
                    byte[] raw = new byte[3];
                    writeShort(yid.intValue(), raw, 0);
                    raw[2] = change;
                    toStore.addElement(raw);
                }
                StorageManager.storeDataObject_NE(STORE_NAME, toStore, 0);
                changeStore = null;
            }
        }

        /// <summary>
        /// Returns false without running test.
        /// </summary>
        public static Boolean doTest()
        {
            return false;
        }

        /// <summary>
        /// Round-trip check of the full-sync mapping. It writes item to a new native contact, reads
        /// it back through NativeEnumeration by luid, copies the fields read onto a clone of item,
        /// and compares the CRCs of the original and the clone. True means the CRCs of the original
        /// and the read-back copy match.
        /// </summary>
        private Boolean test(ContactItem item)
        {
            PIM pim = PIM.getInstance();
            ContactList list =
                (ContactList)pim.openPIMList(PIM_CONTACT_LIST, PIM_READ_WRITE);
            Contact contact = list.createContact();
            initSupportedFields(list);
            copyFullToNative(list, item, contact, false);
            contact.commit();
            String luid = contact.getString(NATIVE_UID, 0);
            list.close();
            NativeEnumeration itemenumr = new NativeEnumeration(
                true, this, null);
            ContactItem read = null;
            while (itemenumr.hasMoreElements())
            {
                ContactItem next = (ContactItem)itemenumr.nextElement();
                if (next.id.Equals(luid))
                {
                    read = next;
                    break;
                }
            }
            DebugHelper.log(LOG_CAT_TEMP, "Orgin: " + item);
            DebugHelper.log(LOG_CAT_TEMP, "Copy: " + read);
            // at this point, read only contains
            // the fields we wrote, plus the external id
            // we have to add the rest of the items...
            ContactItem cleanCopy = (ContactItem)item.Clone();
            copyContact(read, cleanCopy);
            Int32 crc1 = computeCrc(item);
            Int32 crc2 = computeCrc(cleanCopy);
            DebugHelper.log(LOG_CAT_TEMP, "FinalCopy: " + cleanCopy);
            return (crc1 == crc2);
        }
    }
}
