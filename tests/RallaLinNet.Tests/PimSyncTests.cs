/*
 * Tests contact sync and the address book: contacts created through the PIM API are gathered by a
 * NativeEnumeration scan into ADD commands, which ProtocolParser writes as a request and parses
 * back; other tests send server changes through PayloadUtil, cap a request's size, round-trip
 * status and body commands, query AddressbookStorage directly, look up UIDs and convert vCard
 * notes and birth dates. The constructor gives each test a storage reset and an empty address
 * book, so entry counts only see that test's own entries.
 */
using System;
using System.IO;
using com.yahoo.go.pim;
using com.yahoo.go.util;
using javax.microedition.pim;
using Xunit;
using PimCommand = com.yahoo.go.pim.Command;

namespace RallaLinNet.Tests
{
    // Contact sync: the device contacts of the 004 PIM list become sync commands, the address
    // book keeps what the server sends. The address book writes through StorageManager, so these
    // share the storage collection.
    [Collection("RallaLin storage")]
    public class PimSyncTests
    {
        /// <summary>
        /// A new Guid per run gives this class a record-store directory of its own; being static,
        /// every test instance of the class shares it.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-pim-" + Guid.NewGuid().ToString("N"));

        public PimSyncTests()
        {
            // The directory is set before the storage reset and the address-book clear that
            // follow, so both work inside it.
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            // Emptied before every test, so the counts asserted later (one entry left) count only
            // what that test added.
            AddressbookStorage.getInstance().deleteAllEntries();
        }

        /// <summary>
        /// Adds a committed device contact and returns its UID. The name array is sized by the
        /// list's NAME field, and only the given and family slots are filled; the phone takes the
        /// caller's attribute, which picks the field it parses into (mobile or work). The UID is
        /// read only after commit.
        /// </summary>
        static string AddDeviceContact(ContactList list, string given, string family, string phone, int phoneAttr, string email)
        {
            Contact c = list.createContact();
            string[] name = new string[list.stringArraySize(Contact.NAME)];
            name[Contact.NAME_GIVEN] = given;
            name[Contact.NAME_FAMILY] = family;
            c.addStringArray(Contact.NAME, PIMItem.ATTR_NONE, name);
            c.addString(Contact.TEL, phoneAttr, phone);
            c.addString(Contact.EMAIL, Contact.ATTR_PREFERRED, email);
            c.commit();
            return c.getString(Contact.UID, 0);
        }

        [Fact]
        public void DeviceContactsBecomeASyncRequestThatParsesBack()
        {
            var list = (ContactList)PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);
            string ann = AddDeviceContact(list, "Ann", "Lee", "+1 (555) 010-2000", Contact.ATTR_MOBILE, "ann@example.org");
            string bob = AddDeviceContact(list, "Bob", "Ray", "555 0300", Contact.ATTR_WORK, "bob@example.org");

            // The scan can return contacts other than the two added here, so only those two UIDs
            // become commands; that keeps the count at exactly two.
            var commands = new javaNet.util.Vector();
            var scan = new NativeEnumeration(true, null, null);
            while (scan.hasMoreElements())
            {
                var item = (ContactItem)scan.nextElement();
                if (item.id == ann || item.id == bob)
                    commands.addElement(new PimCommand(PimCommand.ADD, item.id, item));
            }
            Assert.Equal(2, commands.size());

            var request = new javaNet.io.ByteArrayOutputStream();
            // A null return means every command fit in the request; the size-limit test below gets
            // the leftover commands back instead.
            Assert.Null(ProtocolParser.writeRequest(request, "0", commands, true, -1));

            var parser = new ProtocolParser();
            var back = parser.parse(new javaNet.io.ByteArrayInputStream(request.toByteArray()));
            // Parsed commands are keyed by id, so the checks don't depend on the order they come
            // back in.
            var parsed = new System.Collections.Generic.Dictionary<string, ContactItem>();
            while (back.hasMoreElements())
            {
                var cmd = (PimCommand)back.nextElement();
                Assert.Equal(PimCommand.ADD, cmd.getCommandType());
                parsed[cmd.getId()] = (ContactItem)cmd.getItem();
            }
            Assert.Equal(2, parsed.Count);
            Assert.Equal(3, parser.getAppType());

            ContactItem a = parsed[ann];
            Assert.Equal("Ann", a.getStringField(ContactItem.FIRST_NAME));
            Assert.Equal("Lee", a.getStringField(ContactItem.LAST_NAME));
            // The phone text comes back character for character, punctuation included, under the
            // mobile field because it was added with ATTR_MOBILE; Bob's ATTR_WORK number lands in
            // TEL_WORK.
            Assert.Equal("+1 (555) 010-2000", a.getStringField(ContactItem.TEL_MOBILE));
            Assert.Equal("ann@example.org", a.getStringField(ContactItem.EMAIL1));
            // The UID is held as raw bytes in values, so it is turned back into a string to
            // compare.
            Assert.Equal(ann, (string)new javaNet.lang.String((byte[])a.values[ContactItem.UID]));
            ContactItem b = parsed[bob];
            Assert.Equal("555 0300", b.getStringField(ContactItem.TEL_WORK));
        }

        [Fact]
        public void ServerChangesForUnknownIdsAddOrFail()
        {
            var item = new ContactItem();
            item.addField(ContactItem.COMPANY, "Acme");
            item.addField(ContactItem.UID, new javaNet.lang.String("Y43").getBytes());
            // Y43 is not yet in the empty address book, so this update adds it, and getContact
            // reads it back.
            PayloadUtil.updateContact(item, new javaNet.lang.String("Y43").getBytes());
            Assert.Equal("Acme", PayloadUtil.getContact(new javaNet.lang.String("Y43").getBytes()).getStringField(ContactItem.COMPANY));
            // Changing the luid of an unknown id throws, while deleting an unknown id does not,
            // and it leaves the one added entry alone.
            Assert.Throws<SystemException>(() => PayloadUtil.updateLuid(new byte[] { 9 }, new byte[] { 8 }));
            PayloadUtil.deleteContact(new byte[] { 9 });
            Assert.Equal(1, AddressbookStorage.getInstance().getEntryCount());
        }

        [Fact]
        public void ARequestStopsGrowingAtThePostLimitAndHandsBackTheRest()
        {
            var commands = new javaNet.util.Vector();
            // Forty commands with a 1000-character memo each, far beyond the request limit passed
            // as the last argument.
            for (int i = 0; i < 40; i++)
            {
                var item = new ContactItem();
                item.addField(ContactItem.MEMO, new string('x', 1000));
                commands.addElement(new PimCommand(PimCommand.ADD, "T" + i, item));
            }
            var pending = ProtocolParser.writeRequest(new javaNet.io.ByteArrayOutputStream(), null, commands, false, 7);
            Assert.NotNull(pending);
            Assert.InRange(pending.size(), 1, 39);
            // Commands are written in order, so what is handed back is the tail: with 10 pending,
            // 30 were written and the first pending one is T30.
            Assert.Equal("T" + (40 - pending.size()), ((PimCommand)pending.elementAt(0)).getId());
        }

        [Fact]
        public void StatusAndBodyCommandsSurviveTheWire()
        {
            var status = new PimCommand(PimCommand.STATUS, "T1");
            status.setCmdId("12");
            status.setStatus(201);
            status.setLuid("Y77");
            var vcard = new PimCommand(2, "luid-9", "BEGIN:VCARD\r\nN:Lee;Ann\r\nEND:VCARD");
            vcard.setYid("y7");
            var sent = new javaNet.util.Vector();
            sent.addElement(status);
            sent.addElement(vcard);
            var request = new ProtocolParser(sent);
            request.setSeq(4);
            var bytes = new javaNet.io.ByteArrayOutputStream();
            request.writeRequest(bytes);

            var response = new ProtocolParser();
            response.parse(new javaNet.io.ByteArrayInputStream(bytes.toByteArray()));
            var got = response.getCommands();
            // getCommands returns the same Vector on each call.
            Assert.Same(got, response.getCommands());
            Assert.Equal(2, got.size());
            var s = (PimCommand)got.elementAt(0);
            Assert.Equal(new object[] { PimCommand.STATUS, "T1", "12", 201, "Y77" }, new object[] { s.getCommandType(), s.getId(), s.getCmdId(), s.getStatus(), s.getLuid() });
            var v = (PimCommand)got.elementAt(1);
            Assert.Equal("BEGIN:VCARD\r\nN:Lee;Ann\r\nEND:VCARD", v.getBody());
            // A command sent with a body string comes back with its body and no ContactItem.
            Assert.Null(v.getItem() as ContactItem);
            Assert.Equal("y7", v.getYid());
        }

        [Fact]
        public void TheAddressBookFindsEntriesByIdNameAndFilter()
        {
            AddressbookStorage store = AddressbookStorage.getInstance();
            byte[] id = new javaNet.lang.String("Y42").getBytes();
            // Entries are parallel arrays of field ids and values; the UID is stored as bytes.
            store.addEntry(new[] { ContactItem.UID, ContactItem.FIRST_NAME, ContactItem.LAST_NAME }, new object[] { id, "Ann", "Lee" });
            // Only this entry carries field 48, and the status-filtered lookup below returns it.
            store.addEntry(new[] { ContactItem.UID, ContactItem.COMPANY, 48 }, new object[] { new javaNet.lang.String("Y43").getBytes(), "Acme", new javaNet.lang.Integer(1) });

            object entry = store.findEntry(id);
            Assert.Equal("Ann Lee", store.getEntryDisplayName(entry));
            // An id with no entry gives the FIELD_NOT_AVAILABLE_OBJECT sentinel, while a found
            // entry missing a field gives null.
            Assert.Same(AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT, store.getEntryField(new byte[] { 1 }, 3));
            Assert.Null(store.getEntryField(entry, ContactItem.COMPANY));
            // A null pattern matches every entry, and they come back in display-name order: "Acme"
            // before "Ann Lee".
            Assert.Equal(new[] { "Acme", "Ann Lee" }, Array.ConvertAll(store.findMatchingEntries(null, 0, true), store.getEntryDisplayName));
            // "le" matches "Ann Lee" but not "Acme".
            Assert.Single(store.findMatchingEntries("le", 0, true));
            Assert.Equal("Acme", store.getEntryDisplayName(store.findMatchingEntries(null, AddressbookStorage.FILTER_STATUS, false)[0]));

            // After the UID change the entry is reachable only under the new id.
            store.updateUID(entry, new javaNet.lang.String("Y99").getBytes());
            Assert.Null(store.findEntry(id));
            store.deleteEntry(store.findEntry(new javaNet.lang.String("Y99").getBytes()));
            Assert.Equal(1, store.getEntryCount());
        }

        [Fact]
        public void AMessengerIdFindsItsContact()
        {
            AddressbookStorage store = AddressbookStorage.getInstance();
            // Field 21 holds the messenger id that UID.fromYID looks up.
            store.addEntry(new[] { ContactItem.UID, ContactItem.FIRST_NAME, 21 }, new object[] { new javaNet.lang.String("Y7").getBytes(), "Bo", "bo_y" });

            UID uid = UID.fromYID("bo_y");
            Assert.Equal("bo_y", uid.getYID());
            Assert.Null(uid.getNSID());
            Assert.Equal("Bo", store.getEntryDisplayName(uid.findEntry()));
            // The address-book id "7" finds the entry stored under UID "Y7".
            Assert.Equal("Bo", store.getEntryDisplayName(UID.fromABID("7").findEntry()));
            Assert.Null(UID.fromYID("nobody").findEntry());
            Assert.Equal("n1", UID.fromNSID("n1").getNSID());
            Assert.Null(UID.fromNSID("n1").getYID());
        }

        [Fact]
        public void AVCardNoteWithACharsetKeepsItsText()
        {
            var list = (ContactList)PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);
            // The CHARSET parameter must not end up in the note's text.
            Contact c = RIMPIMTranscoder.parseVCARD(list, "BEGIN:VCARD\r\nN:Lee;Ann\r\nNOTE;CHARSET=UTF-8:Call after six\r\nEND:VCARD\r\n")[0];
            Assert.Equal("Call after six", c.getString(Contact.NOTE, 0));
        }

        [Fact]
        public void ADateOfBirthKeepsItsDay()
        {
            // Midnight UTC on a leap day; the date is stored one hour later, so it still gives
            // 19800229, and reading it back gives midnight, without the hour.
            long millis = (long)(new DateTime(1980, 2, 29, 0, 0, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            byte[] stored = ContactItem.convertDate(millis + 3600 * 1000);
            Assert.Equal("19800229", (string)new javaNet.lang.String(stored));
            Assert.Equal(millis, ContactItem.readDate(stored));
        }
    }
}
