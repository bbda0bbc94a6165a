/*
 * Runs xUnit tests that drive the client's managers, browser panel, ad manager and widget engine
 * against a portal server started in-process, then check what each call caches or shows. The
 * constructor runs before every test. It points the record stores at a temporary folder and resets
 * them, fills the string table once, and starts the server and the client's static singletons
 * once. It then aims the client's HTTP host at that server's port. Tests send work in pages
 * bracketed by startPage and endPage, wait on the ticket, then call the same getter again to read
 * the cached result. Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.browser.client;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.util;
using PortalServer;
using Xunit;
using Browser = RallaLinNet.Tests.SettingsLoginBrowserTests;

namespace RallaLinNet.Tests
{
    // What the stand-in's pages and data now hold for the client's jobs that never ran:
    // the browser's check box, list and panel calls, a banner ad with its landing page, the news
    // feeds' article hints and content links, a photo that takes no comments, a mail's document
    // attachment, and a widget's form elements. Each through the client's manager (or browser,
    // or widget engine) against the server stand-in on a free port.
    [Collection("RallaLin storage")]
    public class PagesAdsTests : IDisposable
    {
        /// <summary>
        /// One folder per class load: the Guid in "N" form (32 hex digits, no hyphens) keeps it
        /// apart from the folders of other test classes that share the storage collection.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-pagesads-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static, so the server started by the first test is reused by every later test in the
        /// class. It is null only before that first start.
        /// </summary>
        static Portal s_portal;

        public PagesAdsTests()
        {
            // Set before any StorageManager call, so the stores it opens are created under Dir.
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            // This runs in every constructor, so each test starts from the reset stores rather
            // than from what the previous test left there.
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000048");
            // Fills the table with placeholders "s0" to "s1999" so lookups by index return text.
            // It only does so when the table is null, so a table another class already filled is
            // kept.
            if (Str.t == null)
            {
                Str.t = new string[2000];
                for (int i = 0; i < Str.t.Length; i++)
                    Str.t[i] = "s" + i;
            }
            // Port 0 lets the server pick a free port. The client's statics (HTTP layer, RallaLin
            // instance, workers, navigation area, screen size, dialog commands) are set up only
            // alongside that first start, and later tests reuse them.
            if (s_portal == null)
            {
                s_portal = Portal.start(0);
                YHttp.initialize();
                if (RallaLin.s_rallalin == null)
                    new RallaLin();
                WorkerThread.initializeWorkers();
                RallaLin.s_navContent = new NavContentArea();
                SplashScreen.s_screenWidth = 240;
                SplashScreen.s_screenHeight = 294;
                DialogBox.initializeCommands();
            }
            // Set on every test, not only at first start, because another class in the same
            // collection may have pointed YHttp at its own server's port.
            YHttp.setRallaLinHost("127.0.0.1:" + s_portal.Port);
            // (the search's content pages, which an ad's landing page is)
            SearchWidgetsTests.FirstServerCall();
            WidgetManager.createInstance();
        }

        public void Dispose()
        {
            // Cleared after every test whatever it set, then the whole store folder is closed and
            // deleted.
            PhoneConstants.CallSeriallyWorkaround = false;
            Stores.CloseAndDelete(Dir);
        }

        /// <summary>
        /// Uses the search tests' wait, so both classes give a ticket the same time to finish and
        /// read its status the same way.
        /// </summary>
        static int Wait(Ticket ticket)
        {
            return SearchWidgetsTests.Wait(ticket);
        }

        // A job the way a panel queues it: one page, its tickets sent together.
        static int Page(AbstractManager manager, Action<Ticket> job)
        {
            // Wait comes only after endPage: until the page is closed, the job's request is part
            // of a page that has not been sent yet.
            Ticket ticket = Ticket.getUserTicket(1);
            AbstractManager.startPage(manager);
            job(ticket);
            AbstractManager.endPage();
            return Wait(ticket);
        }

        static BrowserPanel OpenBrowser(Browser.Panel panel, string address)
        {
            // initBrowser must run before getBrowserPanel. Browser.Page then waits until the
            // address has loaded; its component is dropped here, and callers fetch it again.
            panel.initBrowser();
            BrowserPanel browser = panel.getBrowserPanel();
            browser.loadComponent(address, false, true, null, true);
            Browser.Page(browser, address);
            return browser;
        }

        [Fact]
        public void TheSignUpFormsCheckBoxAndTheHelpListsEntryAreSentAndDecideTheNextPage()
        {
            var panel = new Browser.Panel();
            string address = "rallalin://YUser/SignUp3/Main?SI=1&HTKN=&CTX=";
            BrowserPanel browser = OpenBrowser(panel, address);
            BrowserComponent form = Browser.Page(browser, address);
            Browser.Child(form, "ID").setValueText("Value", "box_ticker");
            Browser.Child(form, "Password").setValueText("Value", "ticks4");
            // The done page's wording below depends on this box being checked when Sign up is
            // selected.
            Browser.Child(form, "Send me the portal's news by mail").setValueBoolean("Checked", javaNet.lang.Boolean.TRUE);
            Browser.Select(browser, Browser.Child(form, "Sign up"));
            BrowserComponent done = Browser.Page(browser, "rallalin://YUser/SignUp3/Done");
            // The confirmation is the second child of the done page.
            Assert.Equal("The portal's news will come to you by mail.", done.getFirstChild().getNext().getText());
            panel.closeBrowser();

            // the help's list of topics: the entry picked is sent, its topic's page comes back
            browser = OpenBrowser(panel, "rallalin://help/3/Main");
            BrowserComponent list = Browser.Child(Browser.Page(browser, "rallalin://help/3/Main"), "Help topics");
            // getNext on the head of the data list gives the second entry of the list, which is
            // the one picked.
            var entry = list.getDataList().getNext();
            Assert.Equal("Mail help", entry.getText());
            // The test builds the picked row itself. componentAction reads action id 2, and the
            // list and entry in its attribute, to know which entry was chosen.
            var item = new FTIControl(entry.getText(), null, 0, -1, FTIControl.ENABLE_SELECT);
            item.setActionId(2);
            item.setAttribute(new object[] { list, entry });
            browser.componentAction(null, item);
            Browser.Page(browser, "rallalin://help/3/Main?TOPIC=1");
            Assert.Equal("Mail help", browser.getTitle());
            // Counts the linked entries after the pick. Four means the pick removed nothing from
            // the list.
            int entries = 0;
            for (var e = list.getDataList(); e != null; e = e.getNext())
                entries++;
            Assert.Equal(4, entries);   // the pick keeps the list whole for the next one
            panel.closeBrowser();
        }

        [Fact]
        public void AMailsDocumentOpensAsABrowserPageWhoseLinksCallThePanel()
        {
            MailManager mail = MailManager.getInstance();
            // Drops the cached mail first, so initialize and getEmail go to the server instead of
            // answering from an earlier test's data.
            mail.freeResources(0);
            Assert.Equal(0, Page(mail, t => mail.initialize(t)));
            object[] message = null;
            Assert.Equal(0, Page(mail, t => message = mail.getEmail(t, "m3", mail.m_inboxId, 3000, false)));
            // If the queued call returned nothing because the data was not cached yet, the same
            // call is made again after the ticket has finished, and this time it reads the cache.
            message = message ?? mail.getEmail(Ticket.getUserTicket(1), "m3", mail.m_inboxId, 3000, false);
            // Element 13 of the message is a Vector of attachments. In each attachment, [1] is
            // used as the title, [2] as the MIME type, [3] as the URL and [4] as the YZ value.
            var attachment = (object[])((Vector)message[13]).elementAt(0);
            Assert.Equal("application/pdf", attachment[2]);

            // MailPanel's action 27: the browser asked for the message's attachment by its ids
            var panel = new Browser.Panel();
            // URL and TITLE are escaped with encodeURIParam, while YZ is appended as it stands.
            string address = "rallalin://b?TYPE=MA&URL=" + BrowserPanel.encodeURIParam((string)attachment[3]) + "&TC=A&YZ=" + attachment[4]
                + "&TITLE=" + BrowserPanel.encodeURIParam((string)attachment[1]);
            BrowserPanel browser = OpenBrowser(panel, address);
            BrowserComponent page = Browser.Page(browser, address);
            Assert.Equal("booking-4711.pdf", browser.getTitle());
            Assert.StartsWith("Booking 4711\nFlight TD 208", page.getFirstChild().getText());
            Browser.Select(browser, Browser.Child(page, "Back to the carousel"));
            Assert.Equal("CSL", panel.call);
            Browser.Select(browser, Browser.Child(page, "New search"));
            Assert.Equal("NNS", panel.call);
            panel.closeBrowser();
        }

        [Fact]
        public void ABannerAdComesWithItsLandingPageAndTheAddressTypedThereIsSent()
        {
            // a fresh manager over the emptied store
            typeof(AdManager).GetField("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            AdManager ads = AdManager.getInstance();
            Assert.Null(ads.getAdItem("rallalin-weather"));
            // The first of the required requests is the ad batch. It is queued and waited on like
            // a worker job.
            Ticket batch = ads.getRequiredServiceRequests(true)[0];
            WorkerThread.queueForegroundJob(batch);
            Assert.Equal(Ticket.DONE, Wait(batch));

            Component banner = ads.getAdItem("rallalin-weather");
            Assert.True(((IconControl)banner).isAdvertisement());
            var ad = (object[])banner.m_UserData;
            Assert.Equal("http://harbourcafe.example/", ad[AdManager.INDEX_AD_DIRECT_URL]);
            // Compared as strings because the stored dimension and the display width are of
            // different types.
            Assert.Equal(ResolutionSkinData.Display_Width.ToString(), ad[AdManager.INDEX_AD_IMAGE_XDIM].ToString());
            Assert.Equal("40", ad[AdManager.INDEX_AD_IMAGE_YDIM].ToString());
            Assert.Null(ads.getAnimLoadingText(ad));   // the click opens the landing page (no animation)
            Vector landing = ads.getLandingPageContent((javaNet.lang.Integer)ad[AdManager.INDEX_AD_LANDING_PAGE_ID]);
            Assert.Equal("Harbour Cafe", SearchWidgetsTests.Texts(landing)[0]);
            Vector links = SearchWidgetsTests.Links(landing);
            Assert.Equal(4, links.size());   // web page, call, e-mail, SMS
            // Element 6 of a link row is its Vector of key/value pairs. The third link is the
            // e-mail one.
            Vector email = (Vector)((object[])links.elementAt(2))[6];
            Assert.Equal("email", SearchManager2.getValueForKey("x_type", email));

            // what SearchPanel2.actionCaptureUserText queues for the address typed on the page
            ads.queueUrlForSubmission(SearchManager2.getValueForKey("x_submit_url_prefix", email) + YHttp.urlEncode("sam@mail.example"), ad);
            // This time the test takes the third required request as the queued submission.
            Ticket submit = ads.getRequiredServiceRequests(true)[2];
            WorkerThread.queueForegroundJob(submit);
            Assert.Equal(Ticket.DONE, Wait(submit));
            Assert.Contains("http://ads.portal.example/submit?ad=a1&email=sam%40mail.example", DisplayAds.Submitted);
        }

        [Fact]
        public void AnAdWhoseImpressionCountFollowsItsImageIsShownWithItsAltText()
        {
            typeof(AdManager).GetField("s_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            AdManager ads = AdManager.getInstance();
            Assert.Null(ads.getAdItem("rallalin-news"));
            // This ticket is never queued. The response is fed to processServiceResponse directly,
            // with the ticket only naming the batch it answers.
            Ticket batch = ads.getRequiredServiceRequests(true)[0];
            // a server's batch (the stand-in sends no count): the count tag after the image tag
            ads.processServiceResponse(batch, "1.0", new javaNet.io.ByteArrayInputStream(Wbxml.document(s =>
            {
                s.startTag(CodepageDisplayAds.T_DISPLAYADS_RESULT);
                s.startTag(CodepageDisplayAds.T_DISPLAYADS_ADS);
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_COUNT, "1");
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_PANELID, "rallalin-news");
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ADROTATIONPERIOD, "30");
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ADNEXTFETCHPERIOD, "3600");
                s.startTag(CodepageDisplayAds.T_DISPLAYADS_ADDETAILS);
                s.stringTag(CodepageDisplayAds.T_DISPLAYADS_ID, "a2");
                s.stringTag(CodepageDisplayAds.T_DISPLAYADS_IMPSTRING, "a2.t");
                s.stringTag(CodepageDisplayAds.T_DISPLAYADS_LPID, "1");
                s.startTag(CodepageDisplayAds.T_DISPLAYADS_IMAGEURL);
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_ALTTEXT, "Ferry tickets");
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_WIDTH, "240");
                s.attribute(CodepageDisplayAds.AN_DISPLAYADS_HEIGHT, "40");
                s.text("http://ads.portal.example/a2.png");
                s.endTag();
                s.stringTag(CodepageDisplayAds.T_DISPLAYADS_SPACEID, "3");   // AdManager's TAG_AD_IMPRESSIONS
                s.stringTag(CodepageDisplayAds.T_DISPLAYADS_EXPIRATION, (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000).ToString());   // good for an hour more
                s.endTag();
                s.endTag();
                s.endTag();
            })));
            Component banner = ads.getAdItem("rallalin-news");
            Assert.NotNull(banner);
            Assert.Equal("Ferry tickets", ((object[])banner.m_UserData)[AdManager.INDEX_AD_ALT_TEXT]);
        }

        [Fact]
        public void NewsFeedsHintHowTheirArticlesOpenAndAHeadlineLinksToALandingPage()
        {
            // Freed before the overview so the first getOverview asks the server. The second
            // getOverview, called with a null ticket, reads what that first one cached.
            NewsManager2 news = NewsManager2.getInstance(true);
            news.freeResources(0);
            Assert.Equal(0, Page(news, t => news.getOverview(t, "news", false)));
            object[] user = (object[])news.getOverview(null, "news", false)[NewsManager2.IDX_CENTER_DATA_USER_CATEGORY];
            object[][] feeds = ((object[])user[NewsManager2.IDX_CATEGORY_ITEMS]).Cast<object[]>().ToArray();
            object[] world = feeds.First(f => "World".Equals(f[NewsManager2.IDX_FEED_TITLE]));
            object[] tech = feeds.First(f => "Technology".Equals(f[NewsManager2.IDX_FEED_TITLE]));
            // World: a summary and "Read full article"; Top Stories the full post
            Assert.Equal(NewsManager2.ARTICLE_VIEW_TYPE_SUMMARY_ONLY, news.getFeedArticleViewType(world));
            Assert.Equal(NewsManager2.ARTICLE_VIEW_TYPE_FULL_POST, news.getFeedArticleViewType(feeds[0]));

            // Technology's newest headline links to a search landing page (NewsPanel2 action 11)
            var headline = (object[])((object[])tech[NewsManager2.IDX_FEED_ITEMS])[0];
            var link = (object[])headline[NewsManager2.IDX_HEADLINE_LINK];
            // A link's [0] is its kind and [1] is the reference value, which is wrapped under
            // x_reference for getContent.
            Assert.Equal("content", link[0]);
            SearchManager2 search = SearchManager2.getInstance(true);
            Vector reference = SearchWidgetsTests.Reference("x_reference", (string)link[1]);
            Assert.Equal(0, Page(search, t => search.getContent(t, "", "", reference, null, true, true)));
            // Read back after the page finished, so this call returns the content already fetched.
            Vector page = search.getContent(Ticket.getTicket(1), "", "", reference, null, true, true);
            Assert.Equal("Find nearby", SearchWidgetsTests.Texts(page)[0]);

            // Music has no hint: its headline opens the web page at once
            Assert.Equal(0, Page(news, t => news.getOverview(t, "entertainment", false)));
            user = (object[])news.getOverview(null, "entertainment", false)[NewsManager2.IDX_CENTER_DATA_USER_CATEGORY];
            object[] music = ((object[])user[NewsManager2.IDX_CATEGORY_ITEMS]).Cast<object[]>().First(f => "Music".Equals(f[NewsManager2.IDX_FEED_TITLE]));
            Assert.Equal(NewsManager2.ARTICLE_VIEW_TYPE_LINK_ONLY, news.getFeedArticleViewType(music));
        }

        [Fact]
        public void APhotoWhoseOwnerAllowsNoCommentsSaysSo()
        {
            FlickrManager flickr = FlickrManager.getInstance();
            flickr.initialize();
            // p2003 and p2002 belong to the same owner; only the can-comment flag in the cached
            // photo tells them apart.
            Assert.Equal(Ticket.DONE, Page(flickr, t => flickr.getPhotoDetails(t, "m201", "p2003", "m201", 40, 40, 65536, true, false)));
            Assert.Equal(0, ((javaNet.lang.Integer)flickr.getCachedPhoto("m201", "p2003", true)[FlickrManager.IDX_PHOTO_CAN_COMMENT]).intValue());
            Assert.Equal(Ticket.DONE, Page(flickr, t => flickr.getPhotoDetails(t, "m201", "p2002", "m201", 40, 40, 65536, true, false)));
            Assert.Equal(1, ((javaNet.lang.Integer)flickr.getCachedPhoto("m201", "p2002", true)[FlickrManager.IDX_PHOTO_CAN_COMMENT]).intValue());
        }

        // A job of the widget's engine, as its screen starts it.
        static void Engine(WidgetEngine we, Action<Ticket> job)
        {
            // Unlike Page, this takes Ticket.getTicket and checks the status here instead of
            // returning it.
            Ticket ticket = Ticket.getTicket(1);
            AbstractManager.startPage(we);
            job(ticket);
            AbstractManager.endPage();
            Assert.Equal(0, Wait(ticket));
        }

        static Component[] Shown(WidgetEngine we, WidgetRenderer widget)
        {
            // _renderPage lays out the engine's current page. It is copied into an array so the
            // tests can filter controls by type.
            Layout l = we._renderPage(null, widget);
            return Enumerable.Range(0, l.size()).Select(i => l.elementAt(i)).ToArray();
        }

        [Fact]
        public void AWidgetsGalleryTabsAndFormReserveABookWithTheCardTyped()
        {
            // the carousel's widgets, as a start syncs and registers them (the widget gallery among them)
            SearchWidgetsTests.SyncSubscriptions();
            WidgetManager widgets = WidgetManager.getInstance();
            widgets.registerWidgets(false);
            WidgetEngine engine = ((WidgetRenderer)widgets.createWidgetInstance("Gallery")).getWidgetEngine();
            // Removing the cached list makes getWidgetList fetch it again. The second
            // getWidgetList, with a null ticket, reads the fetched list.
            engine.removeWidgetList();
            Ticket list = Ticket.getTicket(1);
            engine.getWidgetList(list, null, null);
            Assert.Equal(0, Wait(list));
            // Goes down three first children to the first package node, then follows m_next
            // siblings until the one whose id is "library".
            SimpleXMLNode package = engine.getWidgetList(null, null, null).getFirstChild().getFirstChild().getFirstChild();
            while (package.getChildValueByName("id", 1) != "library")
                package = package.m_next;
            Ticket install = Ticket.getTicket(1);
            engine.installPackage(install, package);
            Assert.Equal(0, Wait(install));
            var widget = (WidgetRenderer)widgets.createWidgetInstance("library");
            Assert.NotNull(widget);
            WidgetEngine we = widget.getWidgetEngine();
            // Loads the widget's current page through the engine before anything is rendered.
            Engine(we, t => we.loadNewPage(t, we.getCurrentPage()));

            // the first tab: the new books' covers; picking one takes it into the form's tab
            ImageWidget covers = Shown(we, widget).OfType<ImageWidget>().Single();
            // A cover's attribute holds the action's node at [4] and its arguments at [1], which
            // performAction takes as they are.
            var cover = (object[])covers.getAttribute(1);
            Engine(we, t => we.performAction(t, (SimpleXMLNode)cover[4], WidgetEngine.DOMActivate, (object[])cover[1]));
            Component[] form = Shown(we, widget);
            Assert.Empty(form.OfType<ImageWidget>());
            DropDownControl2[] fields = form.OfType<DropDownControl2>().ToArray();
            Assert.Equal("Tomatoes on the Balcony", fields[0].getCurrentSelectedItem().getText());

            // the card and PIN typed, Reserve: the library's answer shows on the form
            var read = typeof(WidgetRenderer).GetMethod("readDataFromComponents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The page is rendered again on each call because each action replaces it. Fields [1]
            // and [2] take the card and PIN. The answer is the last non-empty text that is not the
            // site link's label.
            Func<string, string, string> reserve = (card, pin) =>
            {
                Layout l = we._renderPage(null, widget);
                DropDownControl2[] f = Enumerable.Range(0, l.size()).Select(i => l.elementAt(i)).OfType<DropDownControl2>().ToArray();
                f[1].setText(card);
                f[2].setText(pin);
                // Run after the fields are filled and before Reserve is performed, so the action
                // sends what was typed.
                read.Invoke(widget, new object[] { l });
                var submit = (object[])Enumerable.Range(0, l.size()).Select(i => l.elementAt(i)).OfType<FTIControl>().First(c => c.getText() == "Reserve").getAttribute();
                Engine(we, t => we.performAction(t, (SimpleXMLNode)submit[4], WidgetEngine.DOMActivate, (object[])submit[1]));
                return Shown(we, widget).OfType<FTIControl>().Select(c => c.getText()).Last(text => text.Length > 0 && text != "Library web site");
            };
            Assert.Equal("\"Tomatoes on the Balcony\" is reserved for Sam Tester. Pick it up at the front desk within 7 days.", reserve("20471", "4711"));
            // Run on the same form again with the wrong PIN: the answer replaces the earlier
            // success text.
            Assert.Equal("The card number or the PIN is wrong.", reserve("20471", "1111"));
        }
    }
}
