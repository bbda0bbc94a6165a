using System;
using System.IO;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.browser.client;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using Xunit;

namespace RallaLinNet.Tests
{
    // Sign-in, the inline browser and the QA recorder, each through the client's own manager
    // or panel against the server stand-in on a free port (the sign-in host through <host>/dgw/login).
    [Collection("RallaLin storage")]
    public class SettingsLoginBrowserTests : IDisposable
    {
        /// <summary>
        /// One directory per class load, named with a random GUID so that separate runs do not
        /// share files; every test in the class reuses it, and Dispose deletes it after each test.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-slb-" + Guid.NewGuid().ToString("N"));
        static readonly PortalServer.Portal s_portal = PortalServer.Portal.start(0);

        public SettingsLoginBrowserTests()
        {
            // Points the record stores at this class's directory before storage is initialised and
            // reset below.
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            // Written after the reset so that each test starts with this value in protected
            // storage.
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000027");
            // The table is filled only while it is null, with "s" plus the index, e.g. entry 17 is
            // "s17"; assertions compare against Str.t entries, so these placeholder texts are
            // enough, but any index used must be below 2000.
            if (Str.t == null)
            {
                Str.t = new string[2000];
                for (int i = 0; i < Str.t.Length; i++)
                    Str.t[i] = "s" + i;
            }
            // Only one RallaLin is created per process; later test instances reuse the one already
            // held.
            if (RallaLin.s_rallalin == null)
                new RallaLin();
            if (WidgetManager.getInstance() == null)
                WidgetManager.createInstance();
            YHttp.initialize();
            YHttp.setRallaLinHost("127.0.0.1:" + s_portal.Port);
            PhoneConstants.ProxyLoginRequests = true;
            PhoneConstants.SupportHTTPS = false;
            // Logging out and then running login with both flags false leaves each test signed
            // out, whatever the previous test did.
            YHttp.logout();
            RallaLin.login(false, false);
        }

        /// <summary>
        /// xUnit calls this after each test, because every test gets its own instance of the class.
        /// </summary>
        public void Dispose()
        {
            PhoneConstants.ProxyLoginRequests = false;
            YahooPanel.s_comeFromeStartUp = false;
            // no account is left for the tests after these
            YHttp.logout();
            // Clears both tokens as well, so no token carries over into the next test.
            YHttp.s_token = YHttp.s_last_token = null;
            RallaLin.login(false, false);
            Stores.CloseAndDelete(Dir);
        }

        static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 200 && ticket.resultStatus == -1; i++)
                Thread.Sleep(50);
            if (ticket.resultStatus == -1) throw new Exception("timeout " + string.Join(",", s_portal.Log));
            return ticket.resultStatus;
        }

        [Fact]
        public void SignInWithNameAndPasswordGivesTheAccountsCookiesAndSignOutDropsThem()
        {
            // the sign-in of a first start (the start-up sends the panels' notifications itself)
            YahooPanel.s_comeFromeStartUp = true;
            var ticket = Ticket.getUserTicket(3);
            // The call returns before the result is in; the outcome is read from the ticket's
            // resultStatus.
            YahooManager.getInstance(true).login(ticket, "rita_rallalin", "sunny42", null);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(ticket));
            Assert.True(RallaLin.loggedIn());
            Assert.Equal("rita_rallalin", YHttp.s_yid);
            Assert.Contains("l=rita_rallalin", YHttp.s_yCookie);
            Assert.StartsWith("T=", YHttp.s_tCookie);
            Assert.Equal(8, YHttp.s_crumb.Length);
            Assert.Contains("path /dgw/login/ws/get_challenge", s_portal.Log);

            ticket = Ticket.getUserTicket(4);
            YahooManager.getInstance(true).logout(ticket);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(ticket));
            Assert.False(RallaLin.loggedIn());
            Assert.Null(YHttp.s_yCookie);
        }

        [Fact]
        public void AWrongPasswordAndAnUnder13AccountAreRefused()
        {
            var ticket = Ticket.getUserTicket(3);
            // Same account as the successful test, but with a different password, so only the
            // password is refused.
            YahooManager.getInstance(true).login(ticket, "rita_rallalin", "rainy42", null);
            Assert.Equal(YahooManager.YAHOO_MANAGER_ERROR, Wait(ticket));
            Assert.False(RallaLin.loggedIn());
            Assert.Null(YHttp.s_yCookie);

            // the code the panel turns into the age screen (state 204)
            ticket = Ticket.getUserTicket(3);
            YahooManager.getInstance(true).login(ticket, "kim_young", "crayons9", null);
            Assert.Equal(15, Wait(ticket));
            Assert.False(RallaLin.loggedIn());

            // an empty password goes nowhere
            ticket = Ticket.getUserTicket(3);
            // The password is one space, not an empty string; 12 is the status the manager reports
            // for it.
            YahooManager.getInstance(true).login(ticket, "rita_rallalin", " ", null);
            Assert.Equal(12, Wait(ticket));
        }

        // The panel the inline browser belongs to: it takes the browser's client calls.
        internal class Panel : PanelController
        {
            public string call;
            public string[] args;
            public override void doBrowserCall(BrowserPanel panel, string type, string[] p) { call = type ?? "(back)"; args = p; }
            public override string getWidgetId() { return "rallalin-yahoo"; }
            public override string getDataTrackingWidgetId() { return null; }
            public override string getDataTrackingProperty() { return null; }
            public override Component getStateContent(object[] usi, object data) { return null; }
            public override void enteringState(object[] u, object d, object[] p, int r, object rd, int a, int f, bool v) { }
            public override void leavingState(object[] u, object d, int a, int f) { }
            public override short getPlacementID() { return 0; }
            public override string getOneSearchContext() { return null; }
            public override string getCarouselImageName() { return null; }
            public override string getTitle() { return null; }
            public override void freePanelResources() { }
            public override bool isManagerInstanceUsed(AbstractManager m) { return false; }
            public override bool restoreState(object[] usi, object data, bool noUpdate) { return false; }
            public override bool handleCallKey() { return false; }
        }

        // The page at uri as the browser shows it (the manager keeps one component per address),
        // once its reply has arrived (the browser has its title).
        internal static BrowserComponent Page(BrowserPanel browser, string uri)
        {
            for (int i = 0; i < 200 && browser.getTitle() == null; i++)
                Thread.Sleep(50);
            BrowserComponentManager manager = BrowserComponentManager.getInstance();
            BrowserComponent page = manager.requestComponent(null, uri, false);
            manager.releaseComponent(page);
            return page;
        }

        /// <summary>
        /// Looks only at the page's direct children and needs an exact text match; the exception
        /// names the missing text.
        /// </summary>
        internal static BrowserComponent Child(BrowserComponent page, string text)
        {
            for (BrowserComponent c = page.getFirstChild(); c != null; c = c.getNext())
                if (text.Equals(c.getText()))
                    return c;
            throw new Exception("no " + text);
        }

        // What the user selects on the page: the component's screen item.
        internal static void Select(BrowserPanel browser, BrowserComponent c)
        {
            var item = new FTIControl(c.getText(), null, 0, -1, FTIControl.ENABLE_SELECT);
            item.setActionId(1);
            item.setAttribute(c);
            browser.componentAction(null, item);
        }

        [Fact]
        public void TheSignUpFormSendsItsValuesAndTheNextPageDependsOnThem()
        {
            var panel = new Panel();
            panel.initBrowser();
            BrowserPanel browser = panel.getBrowserPanel();
            // The query carries SI=1 and leaves HTKN and CTX empty.
            string address = "rallalin://YUser/SignUp3/Main?SI=1&HTKN=&CTX=";
            browser.loadComponent(address, false, true, null, true);
            BrowserComponent form = Page(browser, address);
            Assert.Equal("Get an ID", browser.getTitle());
            Child(form, "ID").setValueText("Value", "new_walker");
            Child(form, "Password").setValueText("Value", "steps5");
            Select(browser, Child(form, "Sign up"));
            BrowserComponent done = Page(browser, "rallalin://YUser/SignUp3/Done");
            Assert.Equal("Welcome", browser.getTitle());
            Assert.Equal("Your ID new_walker is ready.", done.getFirstChild().getText());
            // On the Done page the sign-in link reaches the panel as a SIGNIN call carrying the ID
            // and password that were typed.
            Select(browser, Child(done, "Sign in as new_walker"));
            Assert.Equal("SIGNIN", panel.call);
            Assert.Equal(new[] { "new_walker", "steps5" }, panel.args);
            Assert.NotNull(PortalServer.Login.account("new_walker"));

            // Back returns to the form; the ID is taken now
            browser.commandAction(PanelController.id2cmd(PanelController.CID_BACK), null);
            Assert.Equal("Get an ID", browser.getTitle());
            Select(browser, Child(form, "Sign up"));
            Assert.StartsWith("The ID new_walker is taken.", Page(browser, "rallalin://YUser/SignUp3/Done").getFirstChild().getText());
            panel.closeBrowser();
        }

        [Fact]
        public void AnUnknownPageShowsTheBrowsersErrorAndBackFromTheFirstPageLeaves()
        {
            var panel = new Panel();
            panel.initBrowser();
            BrowserPanel browser = panel.getBrowserPanel();
            browser.loadComponent("rallalin://help/3/Main?HCTXS=0&HCTXP=rallalin-weather", false, false, null, true);
            Page(browser, "rallalin://help/3/Main?HCTXS=0&HCTXP=rallalin-weather");
            Assert.Equal("Weather help", browser.getTitle());
            browser.loadComponent("rallalin://YUser/Nowhere/Main", false, false, null, true);
            // The browser's error text sits in a private field that is read by reflection; it is
            // polled for up to about five seconds.
            var error = typeof(BrowserPanel).GetField("m_error", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < 100 && error.GetValue(browser) == null; i++)
                Thread.Sleep(50);
            Assert.Equal(Str.t[Str.BROWSER_ERROR_TEXT], error.GetValue(browser));
            // The first Back leaves the error and returns to the help page; a second Back on that
            // first page goes to the panel as a call with a null type.
            browser.commandAction(PanelController.id2cmd(PanelController.CID_BACK), null);
            Assert.Equal("Weather help", browser.getTitle());
            browser.commandAction(PanelController.id2cmd(PanelController.CID_BACK), null);
            Assert.Equal("(back)", panel.call);
            panel.closeBrowser();
        }

        [Fact]
        public void TheSettingsSavedAreWhatTheNextStartReads()
        {
            // The current values are kept so that the finally block can restore them, because the
            // settings live in the storage shared with the other tests.
            RallaLin r = RallaLin.s_rallalin;
            int period = r.getOnlineConnectionPeriod();
            bool night = r.usingNightTimeOptimization(), metric = r.usingMetricSystem();
            object[] startPanel = RallaLin.m_startPanelSettings;
            try
            {
                // what the settings screens' Save calls (YahooPanel states 192, 191, 190 and 240)
                r.setOnlineConnectionPeriod(60);
                r.useNightTimeOptimization(!night);
                r.useMetricSystem(!metric, false);
                RallaLin.saveStartPanelInformation(RallaLin.getStartPanelObjectFromSettingsPos(SearchPanel2.WIDGET_ID));
                // a second start: the store opened again and read under the keys initStep2 reads
                StorageManager.close();
                RallaLin.m_startPanelSettings = null;
                // Stored values come back boxed in the javaNet wrapper types, so each is cast
                // before it is compared.
                Assert.Equal(60, ((javaNet.lang.Integer)StorageManager.getProtectedObject_NE(30)).intValue());
                Assert.Equal(!night, ((javaNet.lang.Boolean)StorageManager.getProtectedObject_NE(31)).booleanValue());
                Assert.Equal(!metric, ((javaNet.lang.Boolean)StorageManager.getProtectedObject_NE(32)).booleanValue());
                Assert.Equal(SearchPanel2.WIDGET_ID, RallaLin.getStartPanelID());
                Assert.True(RallaLin.isStartPanelChangedByUser());
            }
            finally
            {
                r.setOnlineConnectionPeriod(period);
                r.useNightTimeOptimization(night);
                r.useMetricSystem(metric, false);
                RallaLin.m_startPanelSettings = startPanel;
            }
        }

        // A start's widgets: the subscription list as the gallery sync gives it, registered the
        // way the start does (WidgetManager.registerWidgets, which reads each widget's stored flags).
        static void Start()
        {
            var bind = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            typeof(WidgetManager).GetField("s_instance", bind).SetValue(null, null);
            typeof(WidgetManager).GetField("s_subscribedWidgets", bind).SetValue(null, null);
            WidgetManager.createInstance();
            var list = new javaNet.util.Vector();
            list.addElement(new object[] { "rallalin-mail", "widget", "Mail", "yicon://mail/mail", null, null, null, null, javaNet.lang.Boolean.TRUE });
            list.addElement(new object[] { "recipes", "widget", "Recipes", "yicon://carousel/widget", null, null,
                new object[] { new object[] { "Today", "today", javaNet.lang.Boolean.TRUE } }, null, javaNet.lang.Boolean.TRUE });
            WidgetManager.getInstance().storeWidgetList(list, false);
            typeof(WidgetManager).GetField("s_subscribedWidgets", bind).SetValue(null, null);
            WidgetManager.getInstance().registerWidgets(false);
        }

        [Fact]
        public void StopLocationAccessIsKeptAtTheNextStart()
        {
            var bind = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // The live manager and its subscription list are kept and put back in finally, so
            // later tests see the manager they had before.
            object instance = WidgetManager.getInstance(), subscribed = typeof(WidgetManager).GetField("s_subscribedWidgets", bind).GetValue(null);
            try
            {
                Start();
                // a third-party widget let use the location (LocalPanel2's Yes: flags 2 and 4)
                WidgetManager.getInstance().getWidgetDescriptor("recipes").enableFlag(WidgetDescriptor.FLAG_LOC_LEGAL | WidgetDescriptor.FLAG_LOC_GPS_CELL_LEGAL);
                // The flag is checked after another simulated start, so it must have been stored,
                // not just held in memory.
                Start();
                Assert.True(WidgetManager.getInstance().getWidgetDescriptor("recipes").getFlag(6));
                // Yes and Save (YahooPanel state 222): every widget loses its location flags
                foreach (WidgetDescriptor descriptor in WidgetManager.getInstance().getAllWidgetDescriptors())
                    descriptor.disableFlag(6);
                Start();
                Assert.False(WidgetManager.getInstance().getWidgetDescriptor("recipes").getFlag(6));
                // After the location flags are cleared, the mail entry still carries
                // FLAG_LOGGEDIN.
                Assert.True(WidgetManager.getInstance().getWidgetDescriptor("rallalin-mail").getFlag(WidgetDescriptor.FLAG_LOGGEDIN));
            }
            finally
            {
                typeof(WidgetManager).GetField("s_instance", bind).SetValue(null, instance);
                typeof(WidgetManager).GetField("s_subscribedWidgets", bind).SetValue(null, subscribed);
            }
        }

        [Fact]
        public void TheAskBeforeDeletingScreenIsTitledWithoutTheRowsValue()
        {
            // the mail settings' row "Ask before deleting: %1" opens state 24, which the state
            // machine sets on the panel before it asks the title (the panel's start, which asks
            // the mail server, is left out)
            var mail = (MailPanel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MailPanel));
            typeof(PanelController).GetField("m_currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(mail, 24);
            Assert.Equal(Str.t[Str.YAHOO_MAIL_ASK_FOR_CONFIRMATION_TITLE], mail.getTitle());
        }
    }
}
