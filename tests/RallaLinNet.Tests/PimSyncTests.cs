using System;
using System.IO;
using com.yahoo.go.pim;
using com.yahoo.go.util;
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
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-pim-" + Guid.NewGuid().ToString("N"));

        public PimSyncTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            AddressbookStorage.getInstance().deleteAllEntries();
        }

        [Fact]
        public void ARequestStopsGrowingAtThePostLimitAndHandsBackTheRest()
        {
            var commands = new javaNet.util.Vector();
            for (int i = 0; i < 40; i++)
            {
                var item = new ContactItem();
                item.addField(ContactItem.MEMO, new string('x', 1000));
                commands.addElement(new PimCommand(PimCommand.ADD, "T" + i, item));
            }
            var pending = ProtocolParser.writeRequest(new javaNet.io.ByteArrayOutputStream(), null, commands, false, 7);
            Assert.NotNull(pending);
            Assert.InRange(pending.size(), 1, 39);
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
            Assert.Same(got, response.getCommands());
            Assert.Equal(2, got.size());
            var s = (PimCommand)got.elementAt(0);
            Assert.Equal(new object[] { PimCommand.STATUS, "T1", "12", 201, "Y77" }, new object[] { s.getCommandType(), s.getId(), s.getCmdId(), s.getStatus(), s.getLuid() });
            var v = (PimCommand)got.elementAt(1);
            Assert.Equal("BEGIN:VCARD\r\nN:Lee;Ann\r\nEND:VCARD", v.getBody());
            Assert.Null(v.getItem() as ContactItem);
            Assert.Equal("y7", v.getYid());
        }

        [Fact]
        public void TheAddressBookFindsEntriesByIdNameAndFilter()
        {
            AddressbookStorage store = AddressbookStorage.getInstance();
            byte[] id = new javaNet.lang.String("Y42").getBytes();
            store.addEntry(new[] { ContactItem.UID, ContactItem.FIRST_NAME, ContactItem.LAST_NAME }, new object[] { id, "Ann", "Lee" });
            store.addEntry(new[] { ContactItem.UID, ContactItem.COMPANY, 48 }, new object[] { new javaNet.lang.String("Y43").getBytes(), "Acme", new javaNet.lang.Integer(1) });

            object entry = store.findEntry(id);
            Assert.Equal("Ann Lee", store.getEntryDisplayName(entry));
            Assert.Same(AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT, store.getEntryField(new byte[] { 1 }, 3));
            Assert.Null(store.getEntryField(entry, ContactItem.COMPANY));
            Assert.Equal(new[] { "Acme", "Ann Lee" }, Array.ConvertAll(store.findMatchingEntries(null, 0, true), store.getEntryDisplayName));
            Assert.Single(store.findMatchingEntries("le", 0, true));
            Assert.Equal("Acme", store.getEntryDisplayName(store.findMatchingEntries(null, AddressbookStorage.FILTER_STATUS, false)[0]));

            store.updateUID(entry, new javaNet.lang.String("Y99").getBytes());
            Assert.Null(store.findEntry(id));
            store.deleteEntry(store.findEntry(new javaNet.lang.String("Y99").getBytes()));
            Assert.Equal(1, store.getEntryCount());
        }

        [Fact]
        public void ADateOfBirthKeepsItsDay()
        {
            long millis = (long)(new DateTime(1980, 2, 29, 0, 0, 0, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            byte[] stored = ContactItem.convertDate(millis + 3600 * 1000);
            Assert.Equal("19800229", (string)new javaNet.lang.String(stored));
            Assert.Equal(millis, ContactItem.readDate(stored));
        }
    }
}
