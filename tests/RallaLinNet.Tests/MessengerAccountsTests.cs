using System;
using System.Collections.Generic;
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
    public class MessengerAccountsTests : IDisposable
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
            StorageManager.close();
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
        }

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
        static void Heartbeat(Func<bool> done)
        {
            typeof(MessengerManager).GetMethod("sendHeartbeat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(MessengerManager.getInstance(), null);
            for (int i = 0; i < 200 && !done(); i++)
            {
                RallaLin.doCallSerially();
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        // the notification of that id the messenger shows (as its dialog lists them)
        static object[] Notified(string id)
        {
            var all = (Vector)typeof(NavContentArea).GetField("globalNotifications", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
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

        static string Text(object[] notification)
        {
            return ((FTIControl)notification[4]).getText();
        }
    }
}
