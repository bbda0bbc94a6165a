using System;
using System.IO;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.pim;
using com.yahoo.go.util;
using javax.microedition.pim;
using Xunit;
using Vector = javaNet.util.Vector;

namespace RallaLinNet.Tests
{
    // The messenger, the address book and its syncs, the contacts search and sharing, each through
    // the client's own manager against the server stand-in on a free port, reached as the client's
    // HTTP proxy. The stand-in keeps its address book in memory for the whole run, so the tests
    // change only contacts of their own.
    [Collection("RallaLin storage")]
    public class MessengerContactsTests : IDisposable
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-msg-" + Guid.NewGuid().ToString("N"));
        static readonly PortalServer.Portal s_portal = PortalServer.Portal.start(0);

        public MessengerContactsTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            Environment.SetEnvironmentVariable("WINCE_CONTACTS", Path.Combine(Dir, "contacts.xml"));
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000001");
            AddressbookStorage.getInstance().deleteAllEntries();
            if (com.yahoo.go.skinui.Str.t == null)
            {
                com.yahoo.go.skinui.Str.t = new string[2000];
                for (int i = 0; i < com.yahoo.go.skinui.Str.t.Length; i++)
                    com.yahoo.go.skinui.Str.t[i] = "s" + i;
            }
            // the stand-in as the client's HTTP proxy, the client's own host name
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("127.0.0.1", s_portal.Port);
            YHttp.initialize();
            YHttp.setRallaLinHost("rallalin.portal.example");
            YHttp.s_provisioned = true;
        }

        public void Dispose()
        {
            System.Net.WebRequest.DefaultWebProxy = null;
            PhoneConstants.CallSeriallyWorkaround = false;
            Stores.CloseAndDelete(Dir);
        }

        // The managers hand their results to the UI thread; there is no display loop here, so the
        // program's own way for phones whose callSerially fails is used (as StartPathTests does).
        internal static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 200 && ticket.resultStatus == -1; i++)
            {
                PhoneConstants.CallSeriallyWorkaround = true;
                RallaLin.doCallSerially();
                Thread.Sleep(50);
            }
            return ticket.resultStatus;
        }

        // What a sync tells its screen.
        class Screen : PimSyncListener
        {
            public int[] counts;
            public bool finished;
            public void onStatus(int status, object[] values) { }
            public System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            public void onStatus(string status) { shown.Add(status); }
            public void onSyncFinished(bool isInitial, int state, Vector changed) { finished = state == 0; }
            public void onSyncCompleted(int sa, int su, int sd, int da, int du, int dd) { counts = new[] { sa, su, sd, da, du, dd }; }
            public void onIdMapped(string oldID, string newId) { }
            public void onProgress(int percent) { }
            public void onPermanentError(string id, int errorCode, bool addCommand) { }
            public bool isCanceled() { return false; }
            public void onLog(string s) { }
            public void pimThreadDone(bool wasCanceled) { }
        }

        // the messenger's address-book sync, as AddressBookPanel starts it
        static Screen SyncForMessenger()
        {
            var screen = new Screen();
            var sync = YahooABSync.getInstance();
            sync.messengerInSync = false;
            Assert.True(sync.acquireForSync(screen));
            sync.doOnlyMessengerSync = true;
            sync.run();
            return screen;
        }

        [Fact]
        public void TheMessengerSyncBringsTheContactsWithAMessengerId()
        {
            Screen screen = SyncForMessenger();
            Assert.True(screen.finished);
            Assert.True(YahooABSync.getInstance().messengerInSync);
            var book = AddressbookStorage.getInstance();
            Assert.Equal(7, book.getEntryCount());
            Assert.Equal("Ann Lee", ContactManager.getInstance().getContactDisplayName(UID.fromYID("ann_lee"), false));
            Assert.Null(book.findEntry(21, "emma.stone"));
            // each answer gave its connection back: the pool's two are free
            var a = HttpWorker.aquireWorker(new YHttp(), true, null);
            var b = HttpWorker.aquireWorker(new YHttp(), true, null);
            Assert.NotNull(a);
            Assert.NotNull(b);
            HttpWorker.releaseWorker(a, null);
            HttpWorker.releaseWorker(b, null);
        }

        [Fact]
        public void TheMessengerSignsInSendsAndBringsTheBuddysAnswer()
        {
            SyncForMessenger();
            var messenger = MessengerManager.getInstance();
            var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
            messenger.setMessengerStatus(ticket, MessengerManager.STATUS_AVAILABLE);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Assert.True(MessengerManager.isSignedInToRtc());
            // the buddies' presence is in the address book: available, busy, idle count as online
            Assert.Equal(4, ContactManager.getNumberOfRtcOnlineContacts());

            ticket = Ticket.getUserTicket(MessengerPanel.TICKET_SEND_MESSAGE);
            messenger.sendConversationMessage(ticket, "hello :)", "ann_lee");
            Assert.Equal(Ticket.DONE, Wait(ticket));

            // the buddy's answer comes with the heartbeat, as its timer task asks for it, and goes
            // to the messenger's screen as a notification
            if (RallaLin.s_rallalin == null)
                new RallaLin();
            RallaLin.s_navContent = new com.yahoo.go.skinui.NavContentArea();
            typeof(MessengerManager).GetMethod("sendHeartbeat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(messenger, null);
            for (int i = 0; i < 100 && messenger.getConversationMessages("ann_lee").size() < 2; i++)
                Thread.Sleep(50);
            Vector conversation = messenger.getConversationMessages("ann_lee");
            Assert.Equal(2, conversation.size());
            object[] answer = (object[])conversation.elementAt(1);
            Assert.Equal("ann_lee", answer[1]);
            Assert.Equal("You wrote: hello :)", answer[2]);
            Assert.NotNull(answer[5]);   // its emoticon

            ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
            messenger.setMessengerStatus(ticket, MessengerManager.STATUS_OFFLINE);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Assert.False(MessengerManager.isSignedInToRtc());
        }

        [Fact]
        public void AMessageToSomeoneWhoDoesNotExistIsNotDelivered()
        {
            var messenger = MessengerManager.getInstance();
            var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
            messenger.setMessengerStatus(ticket, MessengerManager.STATUS_BUSY);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            ticket = Ticket.getUserTicket(MessengerPanel.TICKET_SEND_MESSAGE);
            messenger.sendConversationMessage(ticket, "anyone?", "no_such_id");
            Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_PERMANENT, Wait(ticket));
            object[] sent = (object[])messenger.getConversationMessages("no_such_id").elementAt(0);
            Assert.Equal(MessengerManager.TYPE_NOT_DELIVERED, ((javaNet.lang.Integer)sent[4]).intValue());
            ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
            messenger.setMessengerStatus(ticket, MessengerManager.STATUS_OFFLINE);
            Assert.Equal(Ticket.DONE, Wait(ticket));
        }

        [Fact]
        public void TheAddressBookSearchFindsContactsByAnyNameWithTheirPhones()
        {
            var contacts = ContactsManager.getSingleton();
            contacts.cleanCache();
            contacts.setPhoneNumberMode(true);
            contacts.fetchContacts("k", null);
            for (int i = 0; i < 200 && contacts.m_contactSearchRunning; i++)
                Thread.Sleep(50);
            Vector found = contacts.getContacts("k");
            // Kai Tanaka by his first name, Grace Kim by her last name and company; Grace's
            // second phone is an entry of its own
            Assert.Equal(3, found.size());
            var grace = (ContactsManager.ContactItem1)found.elementAt(0);
            Assert.Equal("Grace Kim", grace.getDisplayName());
            Assert.Equal(CodepageContacts.AV_CONTACTS_WORK, grace.phoneType);
            Assert.Equal("+82 2 555 0107", ((ContactsManager.ContactItem1)found.elementAt(1)).phone);
            Assert.Equal("Kai Tanaka", ((ContactsManager.ContactItem1)found.elementAt(2)).getDisplayName());
            contacts.setPhoneNumberMode(false);
        }

        [Fact]
        public void MailAndPhoneModeEachKeepTheirOwnRecentContacts()
        {
            var contacts = ContactsManager.getSingleton();
            contacts.cleanCache();
            contacts.setPhoneNumberMode(false);
            var ann = new ContactsManager.ContactItem1();
            ann.first = "Ann";
            ann.email = "ann.lee@mail.example";
            contacts.addToLRU(ann);   // picked as a mail's recipient
            contacts.setPhoneNumberMode(true);
            Assert.Equal(0, contacts.getLRU(null).size());
            contacts.setPhoneNumberMode(false);
            Assert.Equal("ann.lee@mail.example", ((ContactsManager.ContactItem1)contacts.getLRU(null).elementAt(0)).email);
        }

        /// <summary>
        /// Signed in to the messenger and available, on a screen with the program's commands and
        /// the skin the lists draw with.
        /// </summary>
        static MessengerManager AvailableOnScreen()
        {
            SyncForMessenger();
            var messenger = MessengerManager.getInstance();
            var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
            messenger.setMessengerStatus(ticket, MessengerManager.STATUS_AVAILABLE);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            OnScreen();
            return messenger;
        }

        /// <summary>
        /// A screen with the program's commands and the skin, from the first server call
        /// (initdata) as a start gets it.
        /// </summary>
        internal static void OnScreen()
        {
            if (RallaLin.s_rallalin == null)
                new RallaLin();
            RallaLin.s_navContent = new com.yahoo.go.skinui.NavContentArea();
            // (no key pressed lately: a first screen starts the UI timer as if one just was, and for
            // 500 ms answers would wait on that timer, which no display loop runs here)
            com.yahoo.go.skinui.UITimerThread.s_lastActivity = 0;
            typeof(RallaLin).GetMethod("initializeCommands", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            var init = Ticket.getTicket(1975);
            init.flags &= ~Ticket.LEGACY_PROCESS;
            init.manager = RallaLin.s_rallalin.checkCreateAppCfgMgr();
            init.jobID = AppCfgMgr.JOB_ID_FIRST_SERVER_CALL;
            init.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
            WorkerThread.queueBackgroundJob(init);
            Assert.Equal(Ticket.DONE, Wait(init));
        }

        [Fact]
        public void AContactOpenedInTheAddressBookShowsItsDetail()
        {
            var messenger = AvailableOnScreen();
            try
            {
                // the address book's list, its first row (Ann Lee) selected: the item it hands its
                // listener names her, and the panel shows her detail over the list
                var list = new com.yahoo.go.skinui.VirtualListComponent(null, null, null, "", com.yahoo.go.skinui.VirtualListComponent.COMMANDS_ADDRESSBOOK);
                var item = list.getSelectedItem();
                Assert.Equal("Ann Lee", ContactManager.getInstance().getContactDisplayName((UID)item.getAttribute(), false));
                Assert.True(new AddressBookPanel().componentAction(list, item));
                Assert.NotNull(RallaLin.s_navContent.peekComponent());
                RallaLin.s_rallalin.popComponent();
                // the messenger's contact list hands its menu's Full status (1115) to the same detail
                var panel = new AddressBookPanel();
                typeof(PanelController).GetField("m_currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, AddressBookPanel.STATE_MESSENGER_CONTACTS);
                var contacts = (com.yahoo.go.skinui.VirtualListComponent)panel.getStateContent(null, null);
                contacts.commandAction(PanelController.id2cmd(com.yahoo.go.skinui.Str.MESSENGER_CMD_FULL_STATUS), null);
                Assert.NotNull(RallaLin.s_navContent.peekComponent());
            }
            finally
            {
                var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
                messenger.setMessengerStatus(ticket, MessengerManager.STATUS_OFFLINE);
                Wait(ticket);
                RallaLin.s_rallalin.popComponent();
            }
        }

        [Fact]
        public void TheMessengersContactListOffersFullStatusWhileSignedIn()
        {
            SyncForMessenger();
            OnScreen();
            var messengerScreen = MessengerPanel.getInstance();   // takes its manager's answers
            var messenger = MessengerManager.getInstance();
            var panel = new AddressBookPanel();
            typeof(PanelController).GetField("m_currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, AddressBookPanel.STATE_MESSENGER_CONTACTS);
            Func<int, com.yahoo.go.skinui.VirtualListComponent> contactsAfter = status =>
            {
                // no key pressed lately, so the answer reaches the screen at once
                com.yahoo.go.skinui.UITimerThread.s_lastActivity = 0;
                PhoneConstants.CallSeriallyWorkaround = true;
                var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
                messenger.setMessengerStatus(ticket, status);
                Assert.Equal(Ticket.DONE, Wait(ticket));
                for (int i = 0; i < 100 && (ticket.flags & Ticket.CALLED) == 0; i++)
                {
                    RallaLin.doCallSerially();
                    Thread.Sleep(50);
                }
                return (com.yahoo.go.skinui.VirtualListComponent)panel.getStateContent(null, null);
            };
            Func<com.yahoo.go.skinui.VirtualListComponent, bool> offersFullStatus = contacts =>
                Array.Exists(contacts.getCommands(), c => PanelController.isCmd(c, com.yahoo.go.skinui.Str.MESSENGER_CMD_FULL_STATUS));
            Func<com.yahoo.go.skinui.VirtualListComponent, int[]> firstRow = contacts =>
            {
                var row = contacts.getSelectedItem();
                row.resize(0, 0, 240, 60);
                var image = javax.microedition.lcdui.Image.createImage(240, 60);
                row.paint(image.getGraphics());
                int[] pixels = new int[240 * 60];
                image.getRGB(pixels, 0, 240, 0, 0, 240, 60);
                return pixels;
            };
            try
            {
                // signed in, the first row (Ann Lee, online) offers her full status and draws her
                // presence icon and status text; signed out, neither
                var signedIn = contactsAfter(MessengerManager.STATUS_AVAILABLE);
                Assert.True(offersFullStatus(signedIn));
                int[] rowSignedIn = firstRow(signedIn);
                var signedOut = contactsAfter(MessengerManager.STATUS_OFFLINE);
                Assert.False(offersFullStatus(signedOut));
                Assert.NotEqual(rowSignedIn, firstRow(signedOut));
            }
            finally
            {
                messenger.setTicketListener(null);
                GC.KeepAlive(messengerScreen);
            }
        }

        [Fact]
        public void TheStatusListStaysOpenThroughAHeartbeatAndOpensAgain()
        {
            var messenger = AvailableOnScreen();
            if (WidgetManager.getInstance() == null)
                WidgetManager.createInstance();
            YahooManager.setLogIn(true);
            var panel = MessengerPanel.getInstance();
            PanelController._getStateHandlerRegistry().put(MessengerPanel.WIDGET_ID, new RallaLinWeakReference(panel));
            try
            {
                // the messenger's screen; Return on its status row opens the list
                RallaLin.s_navContent.resize(0, 20, 240, 254);
                PanelController.smPushState(PanelController.smCreateUSI(MessengerPanel.WIDGET_ID, 0, 0), -1);
                var screen = (com.yahoo.go.skinui.Layout)RallaLin.s_navContent.getContent();
                int row = 0;
                while (!(screen.elementAt(row) is com.yahoo.go.skinui.DropDownControl2))
                    row++;
                var status = (com.yahoo.go.skinui.DropDownControl2)screen.elementAt(row);
                status.activate(screen);
                Assert.Same(status.getDropDownListLayout(), RallaLin.s_rallalin.peekComponent());

                // a heartbeat's answer leaves it open
                panel.ticketReturned(Ticket.getTicket(MessengerPanel.TICKET_SEND_HEARTBEAT), 0, null);
                Assert.Same(status.getDropDownListLayout(), RallaLin.s_rallalin.peekComponent());

                // a rebuilt screen closes it; Return opens it again
                RallaLin.s_rallalin.updateContent();
                Assert.Null(RallaLin.s_rallalin.peekComponent());
                status.activate((com.yahoo.go.skinui.Layout)RallaLin.s_navContent.getContent());
                Assert.Same(status.getDropDownListLayout(), RallaLin.s_rallalin.peekComponent());
                status.collapseDropDown();
            }
            finally
            {
                messenger.setTicketListener(null);
                PanelController.smUnregisterStateHandler(panel);
                YahooManager.setLogIn(false);
                var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
                messenger.setMessengerStatus(ticket, MessengerManager.STATUS_OFFLINE);
                Wait(ticket);
            }
        }

        [Fact]
        public void ASyncThatChangedNothingSaysTheContactsAreInSync()
        {
            // the summary's one line when no count is positive (it read the weather's Forecast)
            OnScreen();
            var panel = new PimPanel();
            typeof(PimPanel).GetMethod("_onSyncCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { 0, 0, 0, 0, 0, 0 });
            Assert.Equal(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_STAY_INSYNC], panel.elementAt(panel.size() - 1).getText());
        }

        static object[] Share(params string[] numbers)
        {
            var destinations = new Vector();
            foreach (string n in numbers)
                destinations.addElement(new string[] { YahooPanel.SHARE_DEST_TYPE_MSISDN, null, n });
            object[] data = new object[YahooPanel.LENGTH_SHARE_PAGE];
            data[YahooPanel.IDX_SHARE_PAGE_SERVICE] = YahooPanel.SHARE_APP;
            data[YahooPanel.IDX_SHARE_PAGE_DEST] = destinations;
            // as YahooPanel.actionShareThisPage queues it
            var manager = YahooManager.getInstance(true);
            Ticket ticket = Ticket.getTicket(8);
            AbstractManager.startPage(manager);
            AbstractManager.addJobToQueue(ticket, manager, YahooManager.JOBID_SHARE_THIS_PAGE, data);
            AbstractManager.endPage();
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(ticket));
            return data;
        }

        [Fact]
        public void AnInvitationBySmsNamesTheRecipientItCouldNotReach()
        {
            object[] data = Share("+1 415 555 0101", "+1 (303) 555-0199");
            Assert.Equal(AbstractManager.SHARE_TO_PARTIAL_COMPLETION, ((javaNet.lang.Integer)data[YahooPanel.IDX_SHARE_PAGE_ERROR]).intValue());
            var rejected = (Vector)data[YahooPanel.IDX_SHARE_PAGE_RESP];
            Assert.Equal(1, rejected.size());
            Assert.Equal("+1 (303) 555-0199", ((string[])rejected.elementAt(0))[2]);
            // nobody reachable: the share fails as a whole
            data = Share("+1 303 555 0199");
            Assert.Equal(AbstractManager.SHARE_TO_ERROR, ((javaNet.lang.Integer)data[YahooPanel.IDX_SHARE_PAGE_ERROR]).intValue());
        }

        static string AddDeviceContact(ContactList list, string given, string family, string mobile)
        {
            Contact c = list.createContact();
            string[] name = new string[list.stringArraySize(Contact.NAME)];
            name[Contact.NAME_GIVEN] = given;
            name[Contact.NAME_FAMILY] = family;
            c.addStringArray(Contact.NAME, PIMItem.ATTR_NONE, name);
            c.addString(Contact.TEL, Contact.ATTR_MOBILE, mobile);
            c.commit();
            return c.getString(Contact.UID, 0);
        }

        static Screen s_screen;

        static int[] SyncDevice()
        {
            var screen = s_screen = new Screen();
            new ContactSync(new YHttp(), screen).run();
            Assert.NotNull(screen.counts);
            return screen.counts;
        }

        [Fact]
        public void TheContactSyncSendsTheDeviceContactsThenOnlyWhatChanged()
        {
            var list = (ContactList)PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);
            int before = 0;
            for (var e = list.items(); e.hasMoreElements(); e.nextElement())
                before++;
            AddDeviceContact(list, "Lena", "Sync", "+1 555 0001");
            AddDeviceContact(list, "Hugo", "Berg", "+49 170 555 0002");
            // the device parameters as DeviceParams.dat sets them: 004 has no vCard format of
            // its own; the sync compares the default fields
            PhoneConstants.BlackberryContactParserWorkaround = true;
            PhoneConstants.PIM_Changable_Fields = null;
            ContactSync.inSync = false;

            // {server added, updated, deleted on the device; device added, updated, deleted}
            int[] counts = SyncDevice();
            Assert.Equal(before + 2, counts[3]);
            // the screen's progress: the phone's changes sent, then the server's taken, with their counts
            Assert.Contains(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_STATUS_CHANGES_PHONE] + " " + (before + 2), s_screen.shown);
            Assert.Contains(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_STATUS_CHANGES_YAHOO] + " " + (counts[0] + counts[1] + counts[2]), s_screen.shown);
            // the server's other contacts came to the device, and Hugo (known there) was updated
            Assert.True(counts[0] >= 10 && counts[1] >= 1);
            int onDevice = 0;
            Contact lena = null, hugo = null;
            for (var e = list.items(); e.hasMoreElements(); onDevice++)
            {
                var c = (Contact)e.nextElement();
                string given = c.getStringArray(Contact.NAME, 0)[Contact.NAME_GIVEN];
                if (given == "Lena") lena = c;
                if (given == "Hugo") hugo = c;
            }
            Assert.Equal(before + 2 + counts[0], onDevice);
            Assert.Equal("hugo@berg.example", hugo.getString(Contact.EMAIL, 0));

            // the program is ended without its clean-up (the window closed) and starts again: its
            // stores hold what was written, and the sync reads its state back from them
            var files = new System.Collections.Generic.Dictionary<string, byte[]>();
            foreach (string f in Directory.GetFiles(Dir, "*.rms"))
                files[f] = File.ReadAllBytes(f);
            StorageManager.close();
            foreach (var f in files)
                File.WriteAllBytes(f.Key, f.Value);
            ContactSync.inventory = null;
            ContactSync.inSync = false;
            ContactSync.CHANGES_CHECK_STATE = 0;
            // a second sync with one contact changed sends only that change
            lena.setString(Contact.TEL, 0, Contact.ATTR_MOBILE, "+1 555 0009");
            lena.commit();
            counts = SyncDevice();
            Assert.Equal(new[] { 0, 0, 0, 0, 1, 0 }, counts);
            lock (PortalServer.ContactsService.Book)
            {
                Assert.Contains(PortalServer.ContactsService.Book.Values, c => c.get(ContactItem.TEL_MOBILE) == "+1 555 0009");
            }
        }

        // The contact-sync screen's status line after each callback the UI thread takes (PimPanel.run).
        static System.Collections.Generic.List<string> Shown(PimPanel panel)
        {
            var status = panel.elementAt(2);
            var shown = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 200; i++)
            {
                panel.run();
                shown.Add(status.getText());
            }
            RallaLin.doCallSerially();
            return shown;
        }

        [Fact]
        public void TheContactSyncScreenNamesItsStepsAndACancel()
        {
            // its Cancel and progress lines read settings texts (the reset question, the units, "Every 30 minutes")
            OnScreen();
            PhoneConstants.CallSeriallyWorkaround = true;
            PhoneConstants.BlackberryContactParserWorkaround = true;
            ContactSync.inSync = false;
            var list = (ContactList)PIM.getInstance().openPIMList(PIM.CONTACT_LIST, PIM.READ_WRITE);
            YahooManager.setLogIn(true);
            try
            {
                // Cancel on the screen as the program opens it (its sync started on focus) says so
                // at once, and the sync ends saying so
                var panel = new PimPanel();
                panel.focused(null);
                panel.commandAction((javax.microedition.lcdui.Command)typeof(PimPanel).GetField("m_cancelCmd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel), null);
                Assert.Equal(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_CANCELED], panel.elementAt(2).getText());
                ((SupportClass.ThreadClass)typeof(PimPanel).GetField("thread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).Join();
                Assert.Equal(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_CANCELED], Shown(panel)[199]);
                // a refresh already past its cancel check runs to its end and keeps the phone in
                // sync; the phone as a first sync finds it again: no sync state stored
                RmsManager.deleteObject((string)typeof(ContactSync).GetField("PERSISTENT_RECORD_NAME", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null), RmsManager.PRIORITY_ESSENTIAL);
                ContactSync.inSync = false;
                // a first sync: the phone's contacts read, the server's changes fetched
                panel = new PimPanel();
                new ContactSync(new YHttp(), panel).run();
                var shown = Shown(panel);
                Assert.Contains(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_READING_CONTACTS], shown);
                Assert.Contains(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_FETCH_RECENT_UPDATES], shown);
            }
            finally
            {
                YahooManager.setLogIn(false);
                // the server's contacts it brought leave the phone (its contacts stay in memory for the run)
                var all = new Vector();
                for (var e = list.items(); e.hasMoreElements();)
                    all.addElement(e.nextElement());
                for (int i = 0; i < all.size(); i++)
                    list.removeContact((Contact)all.elementAt(i));
            }
        }

        [Fact]
        public void AContactSyncWithoutTheServerSaysItFailed()
        {
            // nothing listens on the proxy's port
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("127.0.0.1", 1);
            var screen = new Screen();
            new ContactSync(new YHttp(), screen).run();
            Assert.Equal(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.PIM_ERROR], screen.shown[screen.shown.Count - 1]);
        }
    }
}
