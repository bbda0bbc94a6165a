using System;
using System.IO;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.pim;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using Xunit;
using Vector = javaNet.util.Vector;

namespace RallaLinNet.Tests
{
    // What the stand-in starts for the accounts of data/login_accounts.txt: the messenger's photo
    // offers and buddy requests between two signed-in accounts, the update offer, a disabled
    // service, the photo sign-up and the session's verified phone number, each through the
    // client's own managers against the stand-in on a free port.
    [Collection("RallaLin storage")]
    public class MessengerAccountsTests : IDisposable, ITicketListener
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-acc-" + Guid.NewGuid().ToString("N"));
        static readonly PortalServer.Portal s_portal = PortalServer.Portal.start(0);

        public MessengerAccountsTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000047");
            AddressbookStorage.getInstance().deleteAllEntries();
            if (Str.t == null)
            {
                Str.t = new string[2000];
                for (int i = 0; i < Str.t.Length; i++)
                    Str.t[i] = "s" + i;
            }
            if (RallaLin.s_rallalin == null)
                new RallaLin();
            if (WidgetManager.getInstance() == null)
                WidgetManager.createInstance();
            YHttp.initialize();
            YHttp.setRallaLinHost("127.0.0.1:" + s_portal.Port);
            PhoneConstants.ProxyLoginRequests = true;
            PhoneConstants.SupportHTTPS = false;
            // past the first start: the envelope carries the account's cookies
            Str.s_commonStringsOK = true;
            StorageManager.storeDataObject_NE("FIC_DONE", javaNet.lang.Boolean.TRUE, StorageManager.STORE_NOW);
        }

        public void Dispose()
        {
            PhoneConstants.ProxyLoginRequests = false;
            PhoneConstants.CallSeriallyWorkaround = false;
            YHttp.logout();
            YHttp.s_token = YHttp.s_last_token = null;
            RallaLin.login(false, false);
            Stores.CloseAndDelete(Dir);
        }

        // (a ticket of this test's own: no panel hears its answer)
        public void ticketReturned(Ticket ticket, int errorCode, string text) { }

        static int Wait(Ticket ticket)
        {
            return MessengerContactsTests.Wait(ticket);
        }

        // a first sign-in with the account's name and password, as the sign-in screen starts it
        static void SignIn(string name, string password)
        {
            // (the device parameters of a first server call name the phone's own sign-in)
            PhoneConstants.ProxyLoginRequests = true;
            PhoneConstants.SupportHTTPS = false;
            YHttp.logout();
            RallaLin.login(false, false);
            var ticket = Ticket.getUserTicket(3);
            YahooManager.getInstance(true).login(ticket, name, password, null);
            int rc = Wait(ticket);
            Assert.True(rc == YahooManager.YAHOO_MANAGER_OK, rc + " " + string.Join("\n", s_portal.Log));
            Assert.Equal(name, YHttp.s_yid);
        }

        static void Messenger(int status)
        {
            var ticket = Ticket.getTicket(MessengerPanel.TICKET_SET_PRESENCE);
            MessengerManager.getInstance().setMessengerStatus(ticket, status);
            Assert.Equal(Ticket.DONE, Wait(ticket));
        }

        // the heartbeat, as its timer task asks for it; done when the condition holds
        static void Heartbeat(Func<bool> done, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            typeof(MessengerManager).GetMethod("sendHeartbeat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(MessengerManager.getInstance(), null);
            for (int i = 0; i < 200 && !done(); i++)
            {
                RallaLin.doCallSerially();
                Thread.Sleep(50);
            }
            Assert.True(done(), "the heartbeat of line " + line);
        }

        // the notifications the program shows (kept in memory: a start has none)
        static Vector Notifications()
        {
            return (Vector)typeof(NavContentArea).GetField("globalNotifications", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        }

        // the notification of that id the messenger shows (as its dialog lists them)
        static object[] Notified(string id)
        {
            var all = Notifications();
            lock (all)
            {
                for (int i = 0; i < all.size(); i++)
                    if (id.Equals(((object[])all.elementAt(i))[1]))
                        return (object[])all.elementAt(i);
            }
            return null;
        }

        // the messenger on a screen whose widget list holds it
        static void MessengerOnScreen()
        {
            MessengerContactsTests.OnScreen();
            var widgets = Ticket.getTicket(4711);
            widgets.flags &= ~Ticket.LEGACY_PROCESS;
            widgets.manager = YahooManager.getInstance(true);
            widgets.jobID = 16;
            widgets.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
            WorkerThread.queueBackgroundJob(widgets);
            Assert.Equal(Ticket.DONE, Wait(widgets));
            Assert.True(WidgetManager.getInstance().isWidgetSubscribed(MessengerPanel.WIDGET_ID));
            Notifications().removeAllElements();
            // the messenger's screen hears its manager's tickets, as when it was made (an earlier
            // test's widget list may have destroyed it, which lets them go)
            MessengerManager.getInstance().setTicketListener(MessengerPanel.getInstance());
        }

        [Fact]
        public void ABuddyRequestReachesTheOtherAccountAndItsAnswerComesBack()
        {
            MessengerOnScreen();
            var messenger = MessengerManager.getInstance();
            SignIn("tom.field", "north-wind7");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            var ticket = Ticket.getTicket(MessengerPanel.TICKET_ADD_TO_BUDDYLIST);
            messenger.sendAddToBuddyList(ticket, "rita_rallalin");
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Messenger(MessengerManager.STATUS_OFFLINE);

            // the other account is told with its next heartbeat, and accepts
            SignIn("rita_rallalin", "sunny42");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            Heartbeat(() => Notified("req:tom.field") != null);
            ticket = Ticket.getTicket(MessengerPanel.TICKET_ACCEPT_AUTHORIZATION);
            messenger.sendAcceptBuddylistAuthorization(ticket, "tom.field", false);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Messenger(MessengerManager.STATUS_OFFLINE);

            // the asking account hears the answer: no text, "was added to your contacts"
            SignIn("tom.field", "north-wind7");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            Heartbeat(() => Notified("rita_rallalin") != null);
            Assert.Contains(Util.buildString(Str.t[478], new object[] { "rita_rallalin" }), Text(Notified("rita_rallalin")));
            Messenger(MessengerManager.STATUS_OFFLINE);
        }

        [Fact]
        public void APhotoOfferedToAnotherAccountIsAcceptedUploadedAndArrives()
        {
            MessengerOnScreen();
            var messenger = MessengerManager.getInstance();
            Directory.CreateDirectory(Dir);
            string file = Path.Combine(Dir, "sunset.jpg");
            using (var picture = new System.Drawing.Bitmap(64, 48))
                picture.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
            long size = new FileInfo(file).Length;

            // the sending screen, as the picker leaves it: the recipient and the picked photo
            // (its thumbnail, signature, size and file), over a start's screens; its first paint
            // offers the photo
            SignIn("tom.field", "north-wind7");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            PanelController.smUnlockAll();
            PanelController.smFreeAllStates();
            var sending = new object[] { UID.fromYID("rita_rallalin"), new object[] { null, "sunset.jpg", new javaNet.lang.Long(size), file }, null, null, null };
            PanelController.smPushState(PanelController.smCreateUSI(MessengerPanel.WIDGET_ID, MessengerPanel.STATE_UPLOADING_IMAGE, 0), 0, sending, 0);
            var offer = Ticket.getUserTicket(MessengerPanel.TICKET_SEND_IMAGE_REQUEST);
            AbstractManager.startPage(messenger);
            messenger.sendConversationImageRequest(offer, (int)size, "sunset.jpg", "rita_rallalin");
            AbstractManager.endPage();
            Assert.Equal(Ticket.DONE, Wait(offer));
            Messenger(MessengerManager.STATUS_OFFLINE);

            // the other account is offered the photo (its name and size) and accepts
            SignIn("rita_rallalin", "sunny42");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            Heartbeat(() => Notified("photo:tom.field") != null);
            Assert.Contains("sunset.jpg", Text(Notified("photo:tom.field")));
            string request = (string)((object[])Notified("photo:tom.field")[10])[1];
            var answer = Ticket.getUserTicket(MessengerPanel.TICKET_RESPOND_IMAGE_REQUEST);
            messenger.sendResponseToConversationImageRequest(answer, request, "tom.field", true);
            Assert.Equal(Ticket.DONE, Wait(answer));
            Messenger(MessengerManager.STATUS_OFFLINE);

            // the sender's screen hears the answer, uploads the photo and tells the recipient
            SignIn("tom.field", "north-wind7");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            Heartbeat(() => sending[2] != null && ((javaNet.lang.Integer)sending[2]).intValue() == 90);
            Messenger(MessengerManager.STATUS_OFFLINE);

            // the recipient gets the photo in the conversation: its address, signature and name
            SignIn("rita_rallalin", "sunny42");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            Heartbeat(() => messenger.getConversationMessages("tom.field") != null);
            var photo = (object[])messenger.getConversationMessages("tom.field").elementAt(0);
            Assert.Equal(MessengerManager.TYPE_PHOTO, ((javaNet.lang.Integer)photo[4]).intValue());
            var item = (string[])((Vector)photo[6]).elementAt(0);
            Assert.Equal("sunset.jpg", item[2]);
            Assert.StartsWith("http://", item[0]);
            Messenger(MessengerManager.STATUS_OFFLINE);
            PanelController.smFreeAllStates();
        }

        [Fact]
        public void AReceivedPhotoFullScreenIsLeftByAKeyForItsConversation()
        {
            MessengerOnScreen();
            SignIn("rita_rallalin", "sunny42");
            Messenger(MessengerManager.STATUS_AVAILABLE);
            YahooABSync.getInstance().messengerInSync = true;   // (as its first open's sync leaves it)
            var panel = MessengerPanel.getInstance();
            PanelController._getStateHandlerRegistry().put(MessengerPanel.WIDGET_ID, new RallaLinWeakReference(panel));
            try
            {
                // the conversation with tom.field, his photo opened full screen as its row opens it:
                // no bars, the messenger's screen hears the keys
                PanelController.smUnlockAll();
                PanelController.smFreeAllStates();
                MessengerPanel.pushInsideConversationState(0, UID.fromYID("tom.field"));
                var conversation = PanelController.smGetUSI();
                PanelController.smPushState(PanelController.smCreateUSI(MessengerPanel.WIDGET_ID, MessengerPanel.STATE_FULLSCREEN_PICTURE, 0), -1, new string[] { "http://127.0.0.1/sunset.jpg", "sunset", "sunset.jpg" });
                Assert.Null(SkinManager.inst().getCommandBar());
                Assert.Same(panel, SkinManager.inst().getKeyListener());

                // a key (F1) leaves it: the conversation with the program's bars and keys
                SkinManager.inst().keyPressed(SkinMenuBar.KEY_SOFT_1);
                Assert.Equal(conversation, PanelController.smGetUSI());
                Assert.Same(RallaLin.s_skinMenuBar, SkinManager.inst().getCommandBar());
                Assert.Same(RallaLin.s_navContent, SkinManager.inst().getKeyListener());
            }
            finally
            {
                // (the screen leaves the conversation, and no key was pressed lately, for the
                // next tests' answers)
                PanelController.smUnregisterStateHandler(panel);
                PanelController.smFreeAllStates();
                typeof(PanelController).GetField("m_currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, 0);
                UITimerThread.s_lastActivity = 0;
                Messenger(MessengerManager.STATUS_OFFLINE);
            }
        }

        // a start of a client of that version (the meta an earlier start kept is gone): its first
        // server call names it
        static void Start(string version)
        {
            RallaLin.s_midlet_version = version;
            StorageManager.deleteDataObject_NE("w.meta");
            typeof(WorkerThread).GetField("s_meta", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            MessengerContactsTests.OnScreen();
        }

        [Fact]
        public void ANewerVersionInTheDataBringsTheUpdateOfferTheClientsOwnNone()
        {
            string own = RallaLin.s_midlet_version;
            var config = RallaLin.s_rallalin.checkCreateAppCfgMgr();
            try
            {
                // the client's own version (midlet.ini: 3.0, patch 12) is the data's
                Start("3.012");
                Assert.False(config.isUpdateAvailable(true));
                // an older client is offered the data's version, its address on the stand-in
                Start("3.011");
                Assert.True(config.isUpdateAvailable(true));
                Assert.Equal("3.012", config.getUpdateVersion());
                Assert.Equal("RallaLin 3.0", config.getUpdateName());
                Assert.EndsWith(s_portal.Port + "/dgw/update?version=3.012", config.getUpdateURL());
                Assert.False(config.isUpdateMandantory());
            }
            finally
            {
                config.dismissUpdate();
                RallaLin.s_midlet_version = own;
            }
        }

        [Fact]
        public void AServiceTheDataDisablesForAnAccountIsNotAvailableToIt()
        {
            string data = Path.Combine(PortalServer.Data.Dir, "disabled_services.txt");
            string kept = File.ReadAllText(data);
            var mail = MailManager.getInstance();
            try
            {
                File.AppendAllText(data, "tom.field\tmail\n");
                // a sign-in provisions the device for the account
                SignIn("rita_rallalin", "sunny42");
                Assert.False(mail.m_serviceDisabled);
                SignIn("tom.field", "north-wind7");
                Assert.True(mail.m_serviceDisabled);
                var ticket = Ticket.getUserTicket(1, this);
                mail.initialize(ticket);
                Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_SERVICE_DISABLED, Wait(ticket));
                // a device whose provisioning did not say so asks: the answer's x-ystatus does
                mail.disableService(false);
                ticket = Ticket.getUserTicket(1, this);
                mail.initialize(ticket);
                Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_SERVICE_DISABLED, Wait(ticket));
            }
            finally
            {
                File.WriteAllText(data, kept);
                mail.disableService(false);
            }
        }

        [Fact]
        public void AnAccountWithoutPhotosSignsUpAndATakenNameGetsSuggestions()
        {
            var flickr = FlickrManager.getInstance();
            flickr.initialize();
            // signed out the account is unknown; signed in, it is asked for
            YHttp.logout();
            RallaLin.login(false, false);
            flickr.getUserLoginStatus(Ticket.createOfflineTicket(), false);
            SignIn("rita_rallalin", "sunny42");
            var ticket = Photos(Ticket.getUserTicket(1));
            flickr.getUserLoginStatus(ticket, true);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Assert.Equal(FlickrManager.USER_STATUS_LOGGED_IN_YAHOO, flickr.getUserLoginStatus(Ticket.createOfflineTicket(), false));

            // a taken name: not offered, two free ones suggested; signing up with it is refused
            ticket = Photos(Ticket.getUserTicket(1));
            flickr.getUsernameSuggestions(ticket, "robin", true);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Assert.Equal(new[] { "", "robin1", "robin2" }, flickr.getUsernameSuggestions(Ticket.createOfflineTicket(), "robin", false));
            ticket = Photos(Ticket.getUserTicket(1));
            flickr.enableAccount(ticket, "robin", false);
            Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_USAGE, Wait(ticket));

            // a free one: the account has photos now, and the next account status says so
            ticket = Photos(Ticket.getUserTicket(1));
            flickr.enableAccount(ticket, "robin1", false);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            ticket = Photos(Ticket.getUserTicket(1));
            flickr.getUsernameSuggestions(ticket, "robin1", true);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Assert.Equal("", flickr.getUsernameSuggestions(Ticket.createOfflineTicket(), "robin1", false)[0]);
            Assert.Equal(FlickrManager.USER_STATUS_LOGGED_IN_YAHOO_FLICKR, flickr.getUserLoginStatus(Ticket.createOfflineTicket(), false));
        }

        // the photo screens send their requests in the multi-service envelope
        static Ticket Photos(Ticket ticket)
        {
            ticket.flags &= ~Ticket.LEGACY_PROCESS;
            return ticket;
        }

        [Fact]
        public void AVerifiedPhoneNumberStaysVerifiedThroughTheNextSessionInfo()
        {
            var yahoo = YahooManager.getInstance(true);
            var ticket = Ticket.getUserTicket(1);
            yahoo.verifyMSISDN(ticket, "+1 303 555 0147");
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(ticket));
            ticket = Ticket.getUserTicket(1);
            yahoo.isVerifiedMSISDN(ticket);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(ticket));
            Assert.True(YahooManager.isAccountVerified());

            // the session info the start asks for keeps it
            ticket = Ticket.getUserTicket(1);
            ticket.manager = yahoo;
            ticket.jobID = YahooManager.JOBID_SESSION_INFO_MANAGER;
            WorkerThread.queueBackgroundJob(ticket);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(ticket));
            Assert.True(YahooManager.isAccountVerified());
        }

        static string Text(object[] notification)
        {
            return ((FTIControl)notification[4]).getText();
        }
    }
}
