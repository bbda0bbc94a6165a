/*
 * Tests client parts that need no server: the map projection and the results map, the mail manager
 * fed hand-built WBXML, emoticon parsing, messenger status and custom texts, and contact names
 * from the address book. The mail tests play both sides. getHeaders queues a request,
 * addServiceRequest gives its bytes, and a WbxmlParser reads them back. processServiceResponse
 * then takes an answer built by Wbxml and Header, after which the same getter answers from the
 * cache. Each test starts from storage reset by the constructor and an empty address book.
 */
using System;
using System.IO;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.pim;
using com.yahoo.go.util;
using com.yahoo.maps;
using javax.microedition.lcdui;
using Xunit;

namespace RallaLinNet.Tests
{
    // Area 5: the map model and view of the local screens, the mail and messenger clients and the
    // contacts behind the messenger. The managers keep settings and contacts through
    // StorageManager, so these share the storage collection.
    [Collection("RallaLin storage")]
    public class MapsMailMessengerTests : IDisposable
    {
        /// <summary>
        /// A new directory for each run; the environment variable names it before the storage
        /// reset.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-area5-" + Guid.NewGuid().ToString("N"));

        public MapsMailMessengerTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            // Emptied so that the contact test sees only the two entries it adds.
            AddressbookStorage.getInstance().deleteAllEntries();
            // the string table comes with the server configuration; commands take their labels from it
            if (com.yahoo.go.skinui.Str.t == null)
            {
                com.yahoo.go.skinui.Str.t = new string[2000];
                for (int i = 0; i < com.yahoo.go.skinui.Str.t.Length; i++)
                    com.yahoo.go.skinui.Str.t[i] = "s" + i;
            }
        }

        public void Dispose()
        {
            Stores.CloseAndDelete(Dir);
        }

        [Fact]
        public void MapProjectsItsCentreToTheMiddleAndScreenPointsBack()
        {
            var map = new GeoMap(null, 240, 320, 5);
            var centre = new GeoPoint(37.7749, -122.4194, 0f, 0);
            map.init(centre);
            // The centre lands at half the 240 by 320 view, 120 across and 160 down.
            Assert.Equal(new[] { 120, 160 }, map.toScreen(centre));

            // a point north-east of the centre is up and right, and comes back as itself
            var ne = new GeoPoint(37.7849, -122.4094, 0f, 0);
            int[] s = map.toScreen(ne);
            // Screen y grows downward, so a point further north has a smaller y and a point
            // further east a larger x.
            Assert.True(s[0] > 120 && s[1] < 160);
            // The screen point must map back to within 0.001 degree on each axis.
            GeoPoint back = map.toMapPoint(s[0], s[1]);
            Assert.InRange(back.m_lat, 37.7849 - 0.001, 37.7849 + 0.001);
            Assert.InRange(back.m_lon, -122.4094 - 0.001, -122.4094 + 0.001);

            // panning east moves the centre east; the view is covered by tiles
            map.pan(64, 0);
            Assert.True(map.getCenterMapPoint().m_lon > centre.m_lon);
            Tile[] tiles = map.getTiles();
            // Integer division counts only whole tiles, so the product is a lower bound on the
            // number of tiles the view needs.
            Assert.True(tiles.Length >= (240 / GeoMap.TILE_SIZE) * (320 / GeoMap.TILE_SIZE));
            // Some tile starts at or above and left of the view's corner, so the top left has no
            // gap.
            Assert.Contains(tiles, t => t.screenX <= 0 && t.screenY <= 0);

            // zoom levels are clamped to the projection's 1..18
            map.setZoom(0);
            // getZoom is static and reads back the level that setZoom left after clamping.
            Assert.Equal(GeoMap.MIN_ZOOM, GeoMap.getZoom());
            map.setZoom(30);
            Assert.Equal(GeoMap.MAX_ZOOM, GeoMap.getZoom());
        }

        static object[] Poi(string name, string lat, string lon)
        {
            // Only the name and the position are set; the position is two strings, and the rest of
            // the array stays null.
            var poi = new object[LocalManager.POI_ARRAY_LENGTH];
            poi[LocalManager.POI_NAME] = name;
            poi[LocalManager.POI_LATLON] = new[] { lat, lon };
            return poi;
        }

        [Fact]
        public void MapStepsThroughItsResultsAndCentresOnTheSelectedOne()
        {
            var map = new YMapComponent(null);
            map.resize(0, 0, 240, 300);
            // The null in the middle is skipped: after one step right the selection is B, the
            // third entry.
            object[] results = { Poi("A", "40.0", "-74.0"), null, Poi("B", "40.1", "-74.1") };
            Assert.True(map.initPOIDisplay(null, results, null, null, new javaNet.lang.Integer(6), null));
            Assert.Equal(0, map.getSelected());
            Assert.Equal("A", map.getTitle());

            Assert.True(map.keyPressed(0, Canvas.RIGHT));
            Assert.Equal(1, map.getSelected());
            Assert.Equal("B", map.getSelectedItem()[LocalManager.POI_NAME]);
            // Selecting a result centres the map on its latitude, compared to 6 decimals.
            Assert.Equal(40.1, map.gm.getCenterMapPoint().m_lat, 6);
            // left from the first wraps to the last
            map.keyPressed(0, Canvas.LEFT);
            map.keyPressed(0, Canvas.LEFT);
            Assert.Equal(1, map.getSelected());

            // no results and no focus point: nothing to show
            Assert.False(map.initPOIDisplay(null, null, null, null, null, null));
        }

        /// <summary>
        /// Writes a UTF-8 WBXML document through the body callback and returns its bytes, which a
        /// test hands to processServiceResponse as the server's answer.
        /// </summary>
        static byte[] Wbxml(Action<WbxmlSerializer> body)
        {
            var os = new javaNet.io.ByteArrayOutputStream();
            var s = new WbxmlSerializer();
            s.setOutput(os, "UTF-8");
            s.startDocument("UTF-8", null);
            body(s);
            s.endDocument();
            return os.toByteArray();
        }

        /// <summary>
        /// One message element: the id as an attribute, the subject, the sender with a name
        /// attribute and the address as text, and the flags as a decimal string in the state tag.
        /// </summary>
        static void Header(WbxmlSerializer s, string mid, string subject, int flags)
        {
            s.startTag(CodepageMail.T_MAIL_MESSAGE);
            s.attribute(CodepageMail.AN_MAIL_MID, mid);
            s.stringTag(CodepageMail.T_MAIL_SUBJECT, subject);
            s.startTag(CodepageMail.T_MAIL_FROM);
            s.attribute(CodepageMail.AN_MAIL_NAME, "Ann");
            s.text("ann@example.org");
            s.endTag();
            s.stringTag(CodepageMail.T_MAIL_STATE, "" + flags);
            s.endTag();
        }

        [Fact]
        public void MailHeadersAreFetchedOnceThenServedFromTheCache()
        {
            var mail = MailManager.getInstance();
            AbstractManager.startPage(mail);
            var ticket = Ticket.getUserTicket(2);
            // Nothing is cached yet, so the getter returns null and marks the ticket for a network
            // request.
            Assert.Null(mail.getHeaders(ticket, "f1", 0, 2));
            Assert.Equal(Ticket.NETWORK, ticket.flags & Ticket.NETWORK);

            // the request names the folder and the page
            var request = new WbxmlParser();
            // addServiceRequest gives the request's bytes. Read back, they must show the query tag
            // with the message-list type and the folder id as its first child.
            request.setInput(new javaNet.io.ByteArrayInputStream(mail.addServiceRequest(ticket)), "UTF-8");
            Assert.Equal(WbxmlParser.START_TAG, request.next());
            Assert.Equal(CodepageMail.T_MAIL_QUERY, request.getName());
            Assert.Equal(CodepageMail.AV_MAIL_MESSAGELISTINFOLDER, request.findAttributeValue(CodepageMail.AN_MAIL_TYPE));
            request.next();
            Assert.Equal(CodepageMail.T_MAIL_FID, request.getName());
            Assert.Equal("f1", request.nextText());

            byte[] response = Wbxml(s =>
            {
                s.startTag(CodepageMail.T_MAIL_RESULT);
                // The total says 5 but only two headers come, which fills the page at positions 0
                // and 1 that was asked for.
                s.stringTag(CodepageMail.T_MAIL_TOTAL, "5");
                s.stringTag(CodepageMail.T_MAIL_UNREAD, "1");
                Header(s, "m1", "Hello", MailManager.FLAG_UNREAD);
                Header(s, "m2", "Again", 0);
                s.endTag();
            });
            mail.processServiceResponse(ticket, "1.0", new javaNet.io.ByteArrayInputStream(response));
            Assert.Equal(AbstractManager.TICKET_RC_SUCCESS, ticket.resultStatus);

            var again = Ticket.getUserTicket(2);
            object[] page = mail.getHeaders(again, "f1", 0, 2);
            Assert.Equal(Ticket.CACHED, again.flags & Ticket.CACHED);
            var headers = (javaNet.util.Vector)page[0];
            Assert.Equal(2, headers.size());
            Assert.Equal(5, ((javaNet.lang.Integer)page[1]).intValue());
            // Header fields by index: subject 0, address 1, sender name 2, message id 5 and folder
            // id 6.
            object[] first = (object[])headers.elementAt(0);
            Assert.Equal("Hello", first[0]);
            Assert.Equal("ann@example.org", first[1]);
            Assert.Equal("Ann", first[2]);
            Assert.Equal("m1", first[5]);
            Assert.Equal("f1", first[6]);

            // reading the unread one lowers the folder's unread count once; a page not yet
            // fetched (positions 2..3) is asked for again
            mail.setRead(Ticket.createOfflineTicket(), "m1", "f1", true);
            mail.setRead(Ticket.createOfflineTicket(), "m1", "f1", true);
            Assert.Equal(0, ((javaNet.lang.Integer)mail.getHeaders(Ticket.getUserTicket(2), "f1", 0, 2)[2]).intValue());
            // Positions 2 and 3 were never in an answer, so the getter asks for them and returns
            // null.
            Assert.Null(mail.getHeaders(Ticket.getUserTicket(2), "f1", 2, 2));
            // After the offline read marks and the request for that page, the check must answer
            // true.
            Assert.True(mail.checkForPendingCommands(null, false));
        }

        [Fact]
        public void AServerErrorInTheAnswerFailsTheTicket()
        {
            var mail = MailManager.getInstance();
            AbstractManager.startPage(mail);
            var ticket = Ticket.getUserTicket(2);
            mail.getHeaders(ticket, "f9", 0, 1);
            byte[] response = Wbxml(s =>
            {
                s.startTag(CodepageMail.T_MAIL_RESULT);
                // A tag and an attribute are given by raw number inside the result; any status
                // other than success passes.
                s.startTag(6);
                s.attribute(2, "2");
                s.endTag();
                s.endTag();
            });
            mail.processServiceResponse(ticket, "1.0", new javaNet.io.ByteArrayInputStream(response));
            Assert.NotEqual(AbstractManager.TICKET_RC_SUCCESS, ticket.resultStatus);
        }

        [Fact]
        public void EmoticonsBecomeImagesAlsoInAQuotedShortenedPreview()
        {
            // Two faces are found, and each of the two int arrays is compared as a whole.
            object[] found = MessengerManager.findEmoticons(":(( hi :)");
            Assert.Equal(2, found.Length);
            Assert.Equal(new[] { 0, 3, 7 }, (int[])found[0]);   // crying, not sad
            Assert.Equal(new[] { 7, 2, 0 }, (int[])found[1]);
            // Text without faces gives null, not an empty array.
            Assert.Null(MessengerManager.findEmoticons("no faces"));

            // Each face becomes an escape-delimited image reference, and the quotes and the text
            // between the faces are kept.
            Assert.Equal("\"\u001BI:2\u001B hi \u001BI:3\u001B\"",
                MessengerManager.createEmoticonFTIText(found, 2, "\":(( hi :)\"", true));
            // a preview cut before the second face shows only the first
            Assert.Equal("\u001BI:0\u001B h...", MessengerManager.createEmoticonFTIText(found, 0, ":(( h...", true));
            // With no faces, the newline still becomes a space.
            Assert.Equal("a b", MessengerManager.createEmoticonFTIText(null, 0, "a\nb", true));
        }

        [Fact]
        public void MessengerStatusAndCustomTextsFollowTheirRules()
        {
            var messenger = MessengerManager.getInstance();
            Assert.Equal(MessengerManager.STATUS_OFFLINE, messenger.getMessengerStatus());
            // going online from offline is "signing in" until the server answers; a refusal
            // goes back
            messenger.setMessengerStatus(Ticket.createOfflineTicket(), MessengerManager.STATUS_BUSY);
            // While signing in, the requested status is kept as the last online one. rollbackState
            // then returns the manager to offline.
            Assert.Equal(MessengerManager.STATUS_SIGNING_IN, messenger.getMessengerStatus());
            Assert.False(MessengerManager.isSignedInToRtc());
            Assert.Equal(MessengerManager.STATUS_BUSY, MessengerManager.getLastOnlineStatus());
            messenger.rollbackState();
            Assert.Equal(MessengerManager.STATUS_OFFLINE, messenger.getMessengerStatus());

            // a text stored again keeps its index; past five the oldest goes
            Assert.Equal(0, messenger.storeCustomStatusText(true, "t0"));
            Assert.Equal(1, messenger.storeCustomStatusText(false, "t1"));
            Assert.Equal(0, messenger.storeCustomStatusText(false, "t0"));
            // Storing t2 to t5 makes six texts for five places. t0 goes even though it was stored
            // again after t1, so t1 comes first, with each row's text at index 1.
            for (int i = 2; i < 6; i++)
                messenger.storeCustomStatusText(false, "t" + i);
            object[][] stored = messenger.getStoredCustomStatusTexts();
            Assert.Equal(5, stored.Length);
            Assert.Equal("t1", stored[0][1]);
        }

        [Fact]
        public void ContactsAreNamedFromTheAddressBookWithFallbacks()
        {
            var book = AddressbookStorage.getInstance();
            // Field ids and values are paired by position. The first entry has names, and the
            // second has only its id and one more value.
            book.addEntry(new[] { 1, 3, 5, 21, 48 }, new object[] { "Y42", "Ann", "Lee", "ann_l", new javaNet.lang.Integer(1) });
            book.addEntry(new[] { 1, 21, 48 }, new object[] { "Y43", "bob_b", new javaNet.lang.Integer(0) });
            var contacts = ContactManager.getInstance();

            // The first and last names are joined with one space.
            Assert.Equal("Ann Lee", contacts.getContactDisplayName(UID.fromABID("42"), false));
            // without name fields the YID names the entry
            Assert.Equal("bob_b", contacts.getContactDisplayName(UID.fromABID("43"), false));
            // a contact the book does not hold: its id, or the placeholder
            Assert.Equal("99", contacts.getContactDisplayName(UID.fromABID("99"), true));
            // getContact gives null for a contact the book does not hold. For the known one, the
            // asked field 3 comes back first.
            Assert.Null(contacts.getContact(UID.fromABID("99"), new[] { 3 }, Ticket.createOfflineTicket(), true));
            Assert.Equal("Ann", contacts.getContact(UID.fromABID("42"), new[] { 3 }, Ticket.createOfflineTicket(), true)[0]);
            // Exactly one of the two stored entries counts as online.
            Assert.Equal(1, ContactManager.getNumberOfRtcOnlineContacts());
        }
    }
}
