using System;
using System.IO;
using System.Linq;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.util;
using PortalServer;
using Xunit;

namespace RallaLinNet.Tests
{
    // Search, the portal home, the gallery and the widgets against the server stand-in
    // (stubs/PortalServer: Search2Service over data/search-*.txt and widgets.txt, WidgetsService over
    // data/widgets-*), started in-process on a free port. Each job goes through the client's manager
    // as its panel calls it (a page of jobs, then the cached result), or through WidgetEngine.
    [Collection("RallaLin storage")]
    public class SearchWidgetsTests : IDisposable
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-search-" + Guid.NewGuid().ToString("N"));
        static Portal s_portal;

        public SearchWidgetsTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000021");
            if (s_portal == null)
            {
                s_portal = Portal.start(0);
                YHttp.initialize();
                new RallaLin();
                WorkerThread.initializeWorkers();
                RallaLin.s_navContent = new NavContentArea();
                SplashScreen.s_screenWidth = 240;
                SplashScreen.s_screenHeight = 294;
                var ftu = new MemoryStream();
                typeof(Str).Assembly.GetManifestResourceStream("RallaLinNet.res.en_US_ftu.wbxml").CopyTo(ftu);
                Str.readFTUStrings(new javaNet.io.ByteArrayInputStream(ftu.ToArray()));
                DialogBox.initializeCommands();
            }
            YHttp.setRallaLinHost("127.0.0.1:" + s_portal.Port);
            FirstServerCall();
            // the carousel's widgets: the device's subscriptions at the gallery service
            WidgetManager.createInstance();
            SyncSubscriptions();
            WidgetManager.getInstance().registerWidgets(false);
            // Layout loads its scroll-bar images once, from the store of the first screen built in
            // the process: a screen an earlier test (or its late reply) built without a skin leaves
            // them null. The screens here load them again from this store, which holds the skin.
            typeof(Layout).GetField("s_staticInitialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        }

        // The first server call and the Panel configuration (the search panel's kinds of results,
        // its content pages), as a start makes them.
        internal static void FirstServerCall()
        {
            Ticket first = Ticket.getTicket(1975);
            first.flags &= ~Ticket.LEGACY_PROCESS;
            first.manager = RallaLin.s_rallalin.checkCreateAppCfgMgr(true);
            first.jobID = AppCfgMgr.JOB_ID_FIRST_SERVER_CALL;
            first.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
            WorkerThread.queueBackgroundJob(first);
            Assert.Equal(Ticket.DONE, Wait(first));
            Assert.Equal(Ticket.DONE, Wait(AppCfgMgr.fetchPanelConfigAndCommonStrings(1, null)));
            SearchManager2.freeInstance();
        }

        // The device's subscriptions at the gallery service, as a start syncs them.
        internal static void SyncSubscriptions()
        {
            Ticket sync = Ticket.getTicket(31);
            sync.flags &= ~Ticket.LEGACY_PROCESS;
            sync.manager = YahooManager.getInstance(true);
            sync.jobID = YahooManager.JOBID_WIDGET_SUBSCRIPTION_SYNC;
            sync.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
            WorkerThread.queueBackgroundJob(sync);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(sync));
        }

        public void Dispose()
        {
            PhoneConstants.CallSeriallyWorkaround = false;
        }

        // The managers hand their results to the UI thread: without a display loop, the program's
        // own way for phones whose callSerially fails runs them here (as StartPathTests does).
        internal static void Pump()
        {
            PhoneConstants.CallSeriallyWorkaround = true;
            RallaLin.doCallSerially();
            Thread.Sleep(100);
        }

        internal static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 150 && ticket.resultStatus == -1; i++)
                Pump();
            return ticket.resultStatus;
        }

        // A job the way a panel queues it: one page, its tickets sent together.
        internal static int Page(AbstractManager manager, Action<Ticket> job)
        {
            Ticket ticket = Ticket.getTicket(1);
            AbstractManager.startPage(manager);
            job(ticket);
            AbstractManager.endPage();
            return Wait(ticket);
        }

        internal static object[] All(Vector v)
        {
            object[] a = new object[v.size()];
            v.copyInto(a);
            return a;
        }

        internal static Vector Reference(params string[] pairs)
        {
            Vector v = new Vector();
            for (int i = 0; i < pairs.Length; i += 2)
                v.addElement(new string[] { pairs[i], pairs[i + 1] });
            return v;
        }

        class Listener : ITicketListener
        {
            public int Status = -1;
            public void ticketReturned(Ticket ticket, int status, string message) { Status = status; }
        }

        // A search as the overview asks for it; its last answer goes to the panel (its listener).
        internal static SearchManager2 Search(string phrase, object[] location = null)
        {
            SearchManager2 m = SearchManager2.getInstance(true);
            m.initializeSearch(new object[] { phrase, null, null, location, null, null, null, null });
            Listener panel = new Listener();
            Ticket ticket = Ticket.getUserTicket(1, panel);
            AbstractManager.startPage(m);
            m.getClusteredSearchResults(ticket);
            AbstractManager.endPage();
            for (int i = 0; i < 150 && (panel.Status == -1 || m.isParsingSERP()); i++)
                Pump();
            Assert.Equal(0, panel.Status);
            return m;
        }

        // The titles of a list's results (the item's presentation: title, summary, address).
        internal static string[] Titles(object[] list)
        {
            return ((object[])list[5]).Select(item => (string)((object[])((object[])item)[4])[0]).ToArray();
        }

        // The texts of a content page's elements (text elements: slot 6).
        internal static string[] Texts(Vector page)
        {
            return All(page).Cast<object[]>().Where(e => ((javaNet.lang.Integer)e[0]).intValue() == 1).Select(e => (string)e[6]).ToArray();
        }

        internal static Vector Links(Vector page)
        {
            Vector links = new Vector();
            foreach (object[] e in All(page))
                if (((javaNet.lang.Integer)e[0]).intValue() == 4)
                    links.addElement(e);
            return links;
        }

        [Fact]
        public void ASearchGivesAListOfEachKindWithItsFirstResultsAndTotal()
        {
            // at Valencia St, San Francisco (LocalManager's location array: lat/lon, then the address)
            object[] here = new object[Util.LOC_ARRAY_LENGTH];
            here[0] = new[] { "37.7629", "-122.4217" };
            for (int i = 1; i <= 5; i++)
                here[i] = "";
            SearchManager2 m = Search("coffee", here);
            object[][] lists = All(m.getClusteredSearchResults(Ticket.getTicket(1))).Cast<object[]>().ToArray();
            Assert.Equal(new[] { "web", "images", "news", "local" }, lists.Select(l => (string)l[0]));
            Assert.Equal(12L, ((javaNet.lang.Long)lists[0][2]).longValue());
            Assert.Equal(new[] { "Coffee brewing basics", "The history of coffee", "Coffee roasting at home" }, Titles(lists[0]));
            // the local list: the local service's places whose name or kind hold the words, nearest first
            object[] place = (object[])((object[])((object[])lists[3][5])[0])[4];
            Assert.Equal("Valencia Roasters", place[0]);
            Assert.Equal("598 Valencia St, San Francisco. 415-555-0103", place[4]);
            Assert.Equal("http://valenciaroasters.portal.example/", place[5]);
            // the kind's settings from the panel configuration: its "more" button
            Assert.Equal("All 12 results", m.getCategoryConfigStringByType("web", 12, 8));
        }

        // The carousel's Search command (the 0 key is its shortcut) opens the pop-up with its edit box.
        [Fact]
        public void TheSearchCommandOpensThePopUpOnTheCarousel()
        {
            var handler = typeof(PanelController).GetField("s_currentStateHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object before = handler.GetValue(null);
            // the program's commands (the pop-up's Search and Back among them)
            typeof(RallaLin).GetMethod("initializeCommands", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            handler.SetValue(null, CarouselPanel.getInstance());
            try
            {
                Assert.Equal(48, RallaLin.s_cmdGlobOneSearch.m_shortCut);
                Assert.True(RallaLin.s_rallalin.processCommandAction(RallaLin.s_cmdGlobOneSearch, null));
                Assert.IsType<DropDownControl2>(((Layout)RallaLin.s_rallalin.peekComponent()).elementAt(0));
            }
            finally
            {
                if (RallaLin.s_rallalin.peekComponent() != null)
                    RallaLin.s_rallalin.popComponent();
                handler.SetValue(null, before);
            }
        }

        [Fact]
        public void ASearchWithoutMatchGivesNoLists()
        {
            // SearchPanel2 shows its "no results" screen for an empty page
            SearchManager2 m = Search("zebra coffee");
            Assert.Equal(0, m.getClusteredSearchResults(Ticket.getTicket(1)).size());
        }

        [Fact]
        public void ASearchMatchesWholeWords()
        {
            // "of" is a word of six web results, and a part of "coffee" in seven more
            SearchManager2 m = Search("of");
            object[] web = (object[])m.getClusteredSearchResults(Ticket.getTicket(1)).elementAt(0);
            Assert.Equal("web", web[0]);
            Assert.Equal(6L, ((javaNet.lang.Long)web[2]).longValue());
            Assert.Equal(new[] { "Coffee brewing basics", "The history of coffee", "Choosing a coffee grinder" }, Titles(web));
        }

        [Fact]
        public void TheNextPageOfAListStartsAtTheOffsetAsked()
        {
            SearchManager2 m = Search("coffee");
            // the cluster screen's second page: nine to a page, from the tenth result
            Assert.Equal(0, Page(m, t => m.getCategorizedSearchResults(t, "web", null, null, null, 10, true)));
            object[] list = (object[])m.getCategorizedSearchResults(Ticket.getTicket(1), "web", null, null, null, 10, true).elementAt(0);
            Assert.Equal(new[] { "Decaffeinated coffee", "Coffee storage tips", "Pour-over coffee guide" }, Titles(list));
        }

        // The search panel on the overview's web list's result at that index (state 3), with no
        // screen to build its pages on: act runs there, and the state handler comes back after.
        static void OnOverviewResult(object[] search, int index, Action<SearchPanel2> act)
        {
            SearchPanel2 panel = new SearchPanel2(SearchPanel2.WIDGET_ID);
            PanelController._getStateHandlerRegistry().put(SearchPanel2.WIDGET_ID, new RallaLinWeakReference(panel));
            PanelController.smPushState(PanelController.smCreateUSI(SearchPanel2.WIDGET_ID, 0, 0), -1, null, 0);
            PanelController.smPushState(PanelController.smCreateUSI(SearchPanel2.WIDGET_ID, 1, 0), -1, new object[] { search, null, null, null, null }, 0);
            PanelController.smPushState(PanelController.smCreateUSI(SearchPanel2.WIDGET_ID, 3, 0), -1,
                new object[] { search, "web", null, null, null, null, null, new javaNet.lang.Long(-1), new javaNet.lang.Long(1), new javaNet.lang.Integer(index) }, 0);
            var handler = typeof(PanelController).GetField("s_currentStateHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object before = handler.GetValue(null);
            handler.SetValue(null, null);
            try
            {
                act(panel);
            }
            finally
            {
                handler.SetValue(null, before);
                PanelController.smUnregisterStateHandler(panel);
            }
        }

        // A result opened from the overview, its page's last item: the next item is the next page's
        // first, and Back from it goes to the list's page that holds it.
        [Fact]
        public void TheNextItemAfterAPageOpenedFromTheOverviewGoesBackToItsListPage()
        {
            SearchManager2 m = Search("coffee");
            Assert.Equal(0, Page(m, t => m.getCategorizedSearchResults(t, "web", null, null, null, 1, true)));
            // the web list's ninth result
            OnOverviewResult(new object[] { "coffee", null, null, null, null, null, null, null }, 8, panel =>
            {
                typeof(SearchPanel2).GetField("m_currentPage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(panel, m.getCategorizedSearchResults(Ticket.getTicket(1), "web", null, null, null, 1, true));
                panel.commandAction(PanelController.id2cmd(803), null);
                Assert.Equal(10L, ((javaNet.lang.Long)((object[])PanelController.smGetStateData())[8]).longValue());
                Assert.Equal(2, PanelController.smGetUSIStateId(PanelController.smGetBackStateUSI()));
            });
        }

        // The overview's third web result opened: it is shown from the overview's list, so the next
        // item is the list's fourth, and Back from it goes to the list's first page.
        [Fact]
        public void TheNextItemPastTheOverviewsResultsGoesBackToTheListPage()
        {
            SearchManager2 m = Search("coffee");
            OnOverviewResult(m.getCurrentSearchParameters(false), 2, panel =>
            {
                // the item's page, built again when the requests it made have come back
                panel.getStateContent(PanelController.smGetUSI(), PanelController.smGetStateData());
                for (int i = 0; i < 20; i++)
                    Pump();
                panel.getStateContent(PanelController.smGetUSI(), PanelController.smGetStateData());
                panel.commandAction(PanelController.id2cmd(803), null);
                Assert.Equal(3, ((javaNet.lang.Integer)((object[])PanelController.smGetStateData())[9]).intValue());
                Assert.Equal(2, PanelController.smGetUSIStateId(PanelController.smGetBackStateUSI()));
            });
        }

        [Fact]
        public void AResultOpensItsContentPage()
        {
            SearchManager2 m = Search("jazz");
            object[] item = (object[])((object[])((object[])m.getClusteredSearchResults(Ticket.getTicket(1)).elementAt(0))[5])[0];
            Vector reference = (Vector)item[3];
            Assert.Equal(0, Page(m, t => m.getContent(t, "web", null, reference, null, false, false)));
            Vector page = m.getContent(Ticket.getTicket(1), "web", null, reference, null, false, false);
            Assert.Equal(new[] { "Jazz for beginners", "Where to start with jazz: ten records and the stories behind them." }, Texts(page));
            Assert.Equal("http://music.portal.example/jazz", SearchManager2.getValueForKey("link_url", (Vector)((object[])Links(page).elementAt(0))[6]));

            // a reference the server does not know gives an empty page (the panel's "no content" text)
            Vector unknown = Reference("x_id", "9999");
            Assert.Equal(0, Page(m, t => m.getContent(t, "web", null, unknown, null, false, false)));
            Assert.Equal(0, m.getContent(Ticket.getTicket(1), "web", null, unknown, null, false, false).size());
        }

        [Fact]
        public void ThePortalHomeListsItsModulesAfterTheSearchesMade()
        {
            Search("bicycle");
            SearchManager2 m = SearchManager2.getInstance(true);
            m.removeCachedFrontpage();
            Assert.Equal(0, Page(m, t => m.getFrontpage(t)));
            object[][] modules = All(m.getFrontpage(Ticket.getTicket(1))).Cast<object[]>().ToArray();
            // module: type 11, its elements in slot 5: a heading, then search links
            Vector first = (Vector)modules[0][5];
            Assert.Equal("Your searches", Texts(first)[0]);
            Vector link = (Vector)((object[])Links(first).elementAt(0))[6];
            Assert.Equal("bicycle", SearchManager2.getValueForKey("x_term", link));
            Assert.Equal("clustered", SearchManager2.getValueForKey("x_type", link));
            Assert.Equal(new[] { "Your searches", "Top searches", "Widgets" }, modules.Select(mod => Texts((Vector)mod[5])[0]));
        }

        [Fact]
        public void TheGalleryAddsAWidgetToTheCarouselAndRemovesIt()
        {
            SearchManager2 m = SearchManager2.getInstance(true);
            Vector gallery = Reference("usecrosspoint", "true", "id", "gallery");
            Assert.Equal(0, Page(m, t => m.getContent(t, "", "", gallery, null, true, true)));
            Vector page = m.getContent(Ticket.getTicket(1), "", "", gallery, null, true, true);
            Assert.Contains("Recipes", Texts(page));
            object[] add = All(Links(page)).Cast<object[]>().First(l => ((javaNet.lang.Integer)l[3]).intValue() == CodepageSearch2.AV_SEARCH2_WIDGET_SUBSCRIBE
                && SearchManager2.getValueForKey("widget_id", (Vector)l[6]) == "recipes");

            // the add link's widget through the gallery service, as SearchPanel2 subscribes it
            YahooManager yahoo = YahooManager.getInstance(true);
            Ticket subscribe = Ticket.getTicket(1);
            yahoo.subscribeWidget(subscribe, SearchManager2.getValueForKey("widget_id", (Vector)add[6]), true);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(subscribe));
            WidgetManager widgets = WidgetManager.getInstance();
            Assert.True(widgets.isWidgetSubscribed("recipes"));
            Assert.Contains("Recipes", widgets.getAllVisibleWidgetDescriptors().Select(w => w.dispName));
            // a second start: the subscriptions the stand-in keeps still hold it
            SyncSubscriptions();
            Assert.True(widgets.isWidgetSubscribed("recipes"));

            // the remove link of the gallery's page, confirmed as its dialog asks
            object[] remove = All(Links(page)).Cast<object[]>().First(l => ((javaNet.lang.Integer)l[3]).intValue() == CodepageSearch2.AV_SEARCH2_WIDGET_UNSUBSCRIBE
                && SearchManager2.getValueForKey("widget_id", (Vector)l[6]) == "recipes");
            SearchPanel2 panel = (SearchPanel2)widgets.createWidgetInstance("gallery");
            typeof(SearchPanel2).GetMethod("actionOpenLinkWidgetUnsubscribe", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(panel, new object[] { remove[6] });
            panel.commandAction(DialogBox.COMMAND_YES, null);
            for (int i = 0; i < 100 && widgets.isWidgetSubscribed("recipes"); i++)
                Pump();
            Assert.False(widgets.isWidgetSubscribed("recipes"));
            Assert.DoesNotContain("Recipes", widgets.getAllVisibleWidgetDescriptors().Select(w => w.dispName));
        }

        [Fact]
        public void AYMDLWidgetShowsItsPageAndItsLinkTheNextOne()
        {
            YahooManager yahoo = YahooManager.getInstance(true);
            Ticket subscribe = Ticket.getTicket(1);
            yahoo.subscribeWidget(subscribe, "recipes", true);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(subscribe));
            // the carousel opens it as a search panel of its own at its entry point's page
            Assert.IsType<SearchPanel2>(WidgetManager.getInstance().createWidgetInstance("recipes"));
            object[] entry = (object[])WidgetManager.getInstance().getWidgetDescriptor("recipes").getEntryPoints()[0];
            Vector reference = (Vector)((object[])entry[3])[5];
            Assert.Equal("today", SearchManager2.getValueForKey("path", reference));

            SearchManager2 m = SearchManager2.getInstance(true);
            Assert.Equal(0, Page(m, t => m.getContent(t, "", "", reference, null, true, true)));
            Vector page = m.getContent(Ticket.getTicket(1), "", "", reference, null, true, true);
            Assert.Equal("Recipe of the day: tomato soup", Texts(page)[0]);
            Vector next = (Vector)((object[])Links(page).elementAt(0))[6];
            Assert.Equal(0, Page(m, t => m.getContent(t, "", "", next, null, true, true)));
            Assert.Equal("Ingredients", Texts(m.getContent(Ticket.getTicket(1), "", "", next, null, true, true))[0]);
            yahoo.unsubscribeWidget(Ticket.getTicket(1), "recipes");
        }

        // The texts a widget page renders to.
        static string[] Rendered(WidgetEngine engine, WidgetRenderer renderer)
        {
            Layout l = engine._renderPage(null, renderer);
            return Enumerable.Range(0, l.size()).Select(i => l.elementAt(i)).OfType<FTIControl>().Select(c => c.getText()).ToArray();
        }

        [Fact]
        public void AWidgetFromTheWidgetGalleryShowsItsDataAndItsLinkLoadsTheNextPage()
        {
            // the widget gallery: registered beside the subscribed widgets, its list of packages
            WidgetManager widgets = WidgetManager.getInstance();
            WidgetRenderer gallery = (WidgetRenderer)widgets.createWidgetInstance("Gallery");
            WidgetEngine engine = gallery.getWidgetEngine();
            engine.removeWidgetList();
            Ticket list = Ticket.getTicket(1);
            Assert.Null(engine.getWidgetList(list, null, null));
            Assert.Equal(0, Wait(list));
            SimpleXMLNode package = engine.getWidgetList(null, null, null).getFirstChild().getFirstChild().getFirstChild();
            Assert.Equal("Word of the Day", package.getChildValueByName("name", 1));

            // installed: on the carousel, opened by WidgetEngine
            Ticket install = Ticket.getTicket(1);
            engine.installPackage(install, package);
            Assert.Equal(0, Wait(install));
            WidgetRenderer widget = (WidgetRenderer)widgets.createWidgetInstance("dictionary");
            Assert.NotNull(widget);
            WidgetEngine we = widget.getWidgetEngine();
            Ticket load = Ticket.getTicket(1);
            AbstractManager.startPage(we);
            we.loadNewPage(load, we.getCurrentPage());
            AbstractManager.endPage();
            Assert.Equal(0, Wait(load));
            // its data through /dgw/submit: the first page of words
            string[] shown = Rendered(we, widget);
            Assert.Equal(new[] { "Words of the day", "serendipity", "Finding something good without looking for it.", "ephemeral" }, shown.Take(4));

            // its trigger opens the next page, whose data is the second page of words
            Layout l = we._renderPage(null, widget);
            object[] hint = (object[])Enumerable.Range(0, l.size()).Select(i => l.elementAt(i)).OfType<FTIControl>().Last().getAttribute();
            Ticket action = Ticket.getTicket(1);
            AbstractManager.startPage(we);
            we.performAction(action, (SimpleXMLNode)hint[4], WidgetEngine.DOMActivate, (object[])hint[1]);
            AbstractManager.endPage();
            Assert.Equal(0, Wait(action));
            Assert.Equal(new[] { "More words", "sonder" }, Rendered(we, widget).Take(2));
            Assert.Contains("path /dgw/submit", s_portal.Log);
        }

        [Fact]
        public void AWidgetTheGalleryDoesNotOfferFailsToInstall()
        {
            WidgetEngine engine = new WidgetRenderer(true, "Gallery").getWidgetEngine();
            SimpleXMLNode meta = new SimpleXMLNode(null, "widget", null, SimpleXMLNode.TYPE_ELEMENT);
            meta.addChildWithText("id", "nosuch");
            meta.addChildWithText("version", "1.0");
            Ticket install = Ticket.getTicket(1);
            engine.installPackage(install, meta);
            Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_PERMANENT, Wait(install));
            Assert.Null(WidgetManager.getInstance().getWidgetDescriptor("nosuch"));
        }

        // A widget whose only page is the XML given, stored as an installed widget's pages are,
        // and opened on it.
        static WidgetRenderer Opened(string wuid, string xml)
        {
            var fromXml = typeof(WidgetsService).GetMethod("fromXml", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var os = new javaNet.io.ByteArrayOutputStream();
            ((SimpleXMLNode)fromXml.Invoke(null, new object[] { xml })).serializeDocument(os, null);
            StorageManager.storeDataObject(WidgetEngine.STORAGE_WIDGETS_PAGES_PRFX + wuid + "/index.xml", os.toByteArray(), 0);
            WidgetRenderer widget = new WidgetRenderer(false, wuid);
            WidgetEngine we = widget.getWidgetEngine();
            Ticket load = Ticket.getTicket(1);
            AbstractManager.startPage(we);
            we.loadNewPage(load, we.getCurrentPage());
            AbstractManager.endPage();
            Assert.Equal(0, Wait(load));
            return widget;
        }

        // Return on the page's trigger of that label.
        static void Activate(WidgetRenderer widget, string label)
        {
            WidgetEngine we = widget.getWidgetEngine();
            Layout l = we._renderPage(null, widget);
            object[] hint = (object[])Enumerable.Range(0, l.size()).Select(i => l.elementAt(i)).OfType<FTIControl>().First(c => c.getText() == label).getAttribute();
            Ticket action = Ticket.getTicket(1);
            AbstractManager.startPage(we);
            we.performAction(action, (SimpleXMLNode)hint[4], WidgetEngine.DOMActivate, (object[])hint[1]);
            AbstractManager.endPage();
            Assert.Equal(0, Wait(action));
        }

        const string Send = "<trigger><label>Send</label><send ev:event='DOMActivate' submission='s'/></trigger>";

        [Fact]
        public void AWidgetsSubmissionToASecureAddressGoesToTheGatewayOverTls()
        {
            var gateway = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            gateway.Start();
            var first = new System.Collections.Concurrent.ConcurrentQueue<int>();
            new Thread(() => { try { while (true) using (var c = gateway.AcceptTcpClient()) first.Enqueue(c.GetStream().ReadByte()); } catch (Exception) { } }) { IsBackground = true }.Start();
            YHttp.setRallaLinHost("127.0.0.1:" + ((System.Net.IPEndPoint)gateway.LocalEndpoint).Port);
            WidgetRenderer widget = Opened("bank", "<html xmlns:ev='e'><head><model><instance><pin>4711</pin></instance>"
                + "<submission id='s' action='https://bank.portal.example/login' method='get'/></model></head><body>" + Send + "</body></html>");
            Activate(widget, "Send");
            gateway.Stop();
            Assert.Equal(new[] { 0x16 }, first.Distinct()); // a TLS handshake, not "GET /dgw/submit?url=..." in the clear
        }

        [Fact]
        public void ASubmissionWithAHeaderPerNodeStillResolvesItsResource()
        {
            WidgetRenderer widget = Opened("tagged", "<html xmlns:ev='e'><head><model>"
                + "<instance id='tags'><tags><tag>a</tag><tag>b</tag></tags></instance><instance id='answer'><words/></instance>"
                + "<submission id='s' method='get' replace='instance' instance='answer' serialize='false'>"
                + "<header nodeset=\"instance('tags')/tag\"><name>X-Tag</name><value value='.'/></header>"
                + "<resource value=\"concat('http://dictionary.portal.example/words?page=', 2)\"/></submission>"
                + "</model></head><body>" + Send + "<output ref=\"instance('answer')/word/term\"/></body></html>");
            Activate(widget, "Send");
            Assert.Equal("sonder", Rendered(widget.getWidgetEngine(), widget).Last());
        }

        [Fact]
        public void ASubmissionWithoutTargetOrInstanceFillsTheDefaultInstance()
        {
            WidgetRenderer widget = Opened("plain", "<html xmlns:ev='e'><head><model><instance id='answer'><words/></instance>"
                + "<submission id='s' action='http://dictionary.portal.example/words?page=2' method='get' serialize='false'/>"
                + "</model></head><body>" + Send + "<output ref=\"instance('answer')/word/term\"/></body></html>");
            Activate(widget, "Send");
            Assert.Equal("sonder", Rendered(widget.getWidgetEngine(), widget).Last());
        }

        [Fact]
        public void AControlAfterARepeatOfAnotherModelResolvesInItsOwnModel()
        {
            WidgetRenderer widget = Opened("shelf", "<html><head>"
                + "<model id='people'><instance id='person'><person><name>Ann</name></person></instance></model>"
                + "<model id='shelf'><instance id='books'><books><book>Dune</book><book>Emma</book></books></instance></model>"
                + "</head><body><repeat model='shelf' nodeset='book'><output ref='.'/></repeat>"
                + "<output ref=\"instance('person')/name\"/></body></html>");
            Assert.Equal(new[] { "Dune", "Emma", "Ann" }, Rendered(widget.getWidgetEngine(), widget).Where(t => t.Length > 0));
        }

        [Fact]
        public void TheSDKReloadCommandOpensTheWidgetAgain()
        {
            // on a screen of its own: the content updates and their dialogs (also the gallery
            // list's, which comes later) stay there
            NavContentArea nav = RallaLin.s_navContent;
            RallaLin.s_navContent = new NavContentArea();
            try
            {
                PanelController.smPushState(PanelController.smCreateUSI("Gallery", 2, 0), -1, null, PanelController.STATEFLAG_NO_CONTENT_UPDATE);
                WidgetEngine engine = new WidgetRenderer(true, "Gallery").getWidgetEngine();
                Assert.Equal("OK", engine.processSDKCommand("reload", "Gallery"));
                Assert.Equal(0, PanelController.smGetUSIStateId(PanelController.smGetUSI()));
            }
            finally
            {
                for (int i = 0; i < 20; i++)
                    Pump();
                RallaLin.s_navContent = nav;
            }
        }

        [Fact]
        public void AResultsGreyAddressEndsItsColour()
        {
            // SearchManager2's item markup closes the grey address with F0
            object[] markup = SearchManager2.buildItemMarkup(0, "Title", "Summary", "http://a.portal.example/", null, null, null, false);
            FTIControl item = new FTIControl((string)markup[0], null, 2, -1, 0);
            Assert.DoesNotContain("F0", item.getPlainText());
        }

        // A panel's menu commands made by id2cmd stay in the menu while a row is selected, and
        // COK | label is the centre key's command (the weather list's Refresh, Add city, Open).
        [Fact]
        public void LayoutKeepsPanelMenuCommandsWhileARowIsSelected()
        {
            javax.microedition.lcdui.Command open = PanelController.id2cmd(PanelController.COK | 22);
            javax.microedition.lcdui.Command refresh = PanelController.id2cmd(734), add = PanelController.id2cmd(807);
            Layout layout = new Layout();
            FTIControl row = new FTIControl("Chicago", null, 0, -1, 0);
            row.setLinkCommand(open);
            layout.addChild(row);
            layout.setCommands(new[] { open, refresh, add, PanelController.id2cmd(PanelController.CID_BACK) });
            layout.resize(0, 0, 240, 300);
            layout.selectItem(row);
            Assert.Same(row, layout.getSelectedItem());
            var commands = layout.getCommands();
            Assert.Contains(refresh, commands);
            Assert.Contains(add, commands);
            Assert.Equal(new[] { open }, System.Array.FindAll(commands, c => c.getCommandType() == javax.microedition.lcdui.Command.OK));
        }
    }
}
