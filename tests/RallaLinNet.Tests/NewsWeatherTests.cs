/*
 * Integration tests for NewsManager2 and WeatherManager over HTTP against a portal server started
 * once per process on a port the OS chooses. A static field guards the one-time setup of the
 * portal, YHttp, the application object and the worker threads, because xUnit creates a new class
 * instance for each test. The constructor then clears storage, points the client at the portal's
 * port and clears the managers' cached results. Each job is started with a ticket, which is polled
 * until it leaves -1, and a second call with a null ticket then returns the cached result.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using PortalServer;
using Xunit;

namespace RallaLinNet.Tests
{
    // The news widgets (NewsManager2) and the weather widget (WeatherManager) against the
    // server stand-in (stubs/PortalServer: news2 and weather over data/news_*.txt, weather_*.txt),
    // started in-process on a free port. Each job goes through the manager as its panel calls it:
    // a page of jobs (startPage .. endPage) or a background job, then the cached result.
    [Collection("RallaLin storage")]
    public class NewsWeatherTests : IDisposable
    {
        /// <summary>
        /// Static, so all tests of this class share one temporary storage directory; the GUID keeps
        /// runs apart.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-newsweather-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The feed URL passed as the feed key to the news calls below.
        /// </summary>
        const string TOP = "http://news.portal.example/rss/top";
        /// <summary>
        /// Null until the first test starts the portal; later tests reuse it.
        /// </summary>
        static Portal s_portal;

        public NewsWeatherTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000022");
            // Filled only once, with placeholder texts "s0" to "s1999", so that any string index
            // the code looks up has text.
            if (Str.t == null)
            {
                Str.t = new string[2000];
                for (int i = 0; i < Str.t.Length; i++)
                    Str.t[i] = "s" + i;
            }
            // Reset on each test; with 27 and "C" the template gives "27 C".
            Str.t[1338] = "%1 %2";    // a temperature and its unit
            if (s_portal == null)
            {
                // Port 0 lets the OS choose a port, which is read back from s_portal.Port.
                s_portal = Portal.start(0);
                YHttp.initialize();
                // The constructor result is discarded; the next line reaches the instance through
                // RallaLin.s_rallalin.
                new RallaLin();
                RallaLin.s_rallalin.checkCreateAppCfgMgr();
                WorkerThread.initializeWorkers();
            }
            // Set on each test, after the storage reset, to the portal's address.
            YHttp.setRallaLinHost("127.0.0.1:" + s_portal.Port);
            // The imperial test turns metric off, so each test turns it back on.
            RallaLin.s_rallalin.useMetricSystem(true, false);
            // Drops cached news and resets the weather state, so a call with a null ticket does
            // not return data cached by an earlier test.
            NewsManager2.getInstance(true).freeResources(0);
            WeatherManager.getInstance(true).resetCount();
        }

        public void Dispose()
        {
            // Runs after each test; the next constructor resets the storage again.
            StorageManager.close();
        }

        /// <summary>
        /// Polls up to 150 × 100 ms = 15 s. A ticket that is still pending returns -1, so the
        /// caller's assertion fails.
        /// </summary>
        static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 150 && ticket.resultStatus == -1; i++)
                Thread.Sleep(100);
            return ticket.resultStatus;
        }

        // A job the way a panel queues it: one page, its tickets sent together.
        static int Page(AbstractManager manager, Action<Ticket> job)
        {
            // startPage and endPage bracket the job, so its ticket goes out only at endPage.
            Ticket ticket = Ticket.getTicket(1);
            AbstractManager.startPage(manager);
            job(ticket);
            AbstractManager.endPage();
            return Wait(ticket);
        }

        static object[] Items(object[] feed)
        {
            return (object[])feed[NewsManager2.IDX_FEED_ITEMS];
        }

        [Fact]
        public void EachNewsWidgetShowsItsCategoryWithTheNewestHeadlines()
        {
            NewsManager2 news = NewsManager2.getInstance(true);
            foreach (string widget in new[] { "news", "sports", "business", "entertainment" })
            {
                // The call with a ticket starts the fetch; the call on the next line, with a null
                // ticket, reads the cached result.
                Assert.Equal(0, Page(news, t => news.getOverview(t, widget, false)));
                object[] user = (object[])news.getOverview(null, widget, false)[NewsManager2.IDX_CENTER_DATA_USER_CATEGORY];
                Assert.StartsWith("My ", (string)user[NewsManager2.IDX_CATEGORY_TITLE]);
                foreach (object[] feed in (object[])user[NewsManager2.IDX_CATEGORY_ITEMS])
                {
                    // two headlines a feed on the overview, newest first
                    object[] items = Items(feed);
                    Assert.Equal(2, items.Length);
                    // Timestamps are boxed as Long, so they are unwrapped before comparing: item 0
                    // must be newer than item 1.
                    Assert.True(((javaNet.lang.Long)((object[])items[0])[NewsManager2.IDX_HEADLINE_TIMESTAMP]).longValue()
                        > ((javaNet.lang.Long)((object[])items[1])[NewsManager2.IDX_HEADLINE_TIMESTAMP]).longValue());
                }
            }
            // the widgets the carousel lists map to these categories
            Assert.Null(NewsManager2.createPanelInstance("rallalin-weather"));
        }

        [Fact]
        public void AFeedListsAllItsHeadlinesAndRefreshFetchesItAgain()
        {
            NewsManager2 news = NewsManager2.getInstance(true);
            // Nothing is cached yet, so a lookup with a null ticket returns null.
            Assert.Null(news.getFeedData(null, "news", TOP, 0, false));
            Assert.Equal(0, Page(news, t => news.getFeedData(t, "news", TOP, 0, false)));
            object[] feed = news.getFeedData(null, "news", TOP, 0, false);
            Assert.Equal("Top Stories", feed[NewsManager2.IDX_FEED_TITLE]);
            // All four headline ids, in feed order.
            Assert.Equal(new[] { "n101", "n102", "n103", "n104" }, Items(feed).Select(h => (string)((object[])h)[NewsManager2.IDX_HEADLINE_ID]));
            Assert.Equal("Heavy snow cut off three alpine roads overnight.", ((object[])Items(feed)[1])[NewsManager2.IDX_HEADLINE_SUBTITLE]);
            // Asking for a page index past the cached one throws instead of returning null.
            Assert.Throws<ArgumentException>(() => news.getFeedData(null, "news", TOP, 7, false));

            // refresh drops the cached page and fetches it again
            Ticket refresh = Ticket.getTicket(1);
            news.refreshHeadlines(refresh, "news", TOP);
            // refreshHeadlines drops the cached page before returning, so the lookup is null
            // before the refresh ticket completes.
            Assert.Null(news.getFeedData(null, "news", TOP, 0, false));
            Assert.Equal(0, Wait(refresh));
            Assert.Equal(4, Items(news.getFeedData(null, "news", TOP, 0, false)).Length);
        }

        [Fact]
        public void AnArticleHasItsTextAndLeadsToTheNextAndPrevious()
        {
            NewsManager2 news = NewsManager2.getInstance(true);
            // the article screen asks for its image right after the article: that leaves it queued
            Ticket ticket = Ticket.getTicket(1);
            AbstractManager.startPage(news);
            news.getArticleData(ticket, "news", TOP, "n102");
            AbstractManager.endPage();
            // The image request comes after endPage; requestQueuedIcons then sends the queued
            // requests, and only after that does the test wait on the article ticket.
            IconManager.loadImage_func(new AbstractManager.ImageItem1("http://news.portal.example/img/n102.png"), true, 120, 90, false);
            IconManager.requestQueuedIcons();
            Assert.Equal(0, Wait(ticket));
            object[] article = news.getArticleData(null, "news", TOP, "n102");
            Assert.Equal("Storm closes mountain passes", article[NewsManager2.IDX_ARTICLE_TITLE]);
            Assert.StartsWith("(Portal Wire) Heavy snow closed three mountain passes", (string)article[NewsManager2.IDX_ARTICLE_BODY]);
            object[] next = (object[])article[NewsManager2.IDX_ARTICLE_NEXT];
            // The article before n102 is n101; the next one is taken from the article rather than
            // fixed here.
            Assert.Equal("n101", ((object[])article[NewsManager2.IDX_ARTICLE_PREVIOUS])[NewsManager2.IDX_NEIGHBOR_ID]);

            Assert.Equal(0, Page(news, t => news.getArticleData(t, "news", TOP, (string)next[NewsManager2.IDX_NEIGHBOR_ID])));
            object[] second = news.getArticleData(null, "news", TOP, (string)next[NewsManager2.IDX_NEIGHBOR_ID]);
            // The neighbor entry carries the title of the article it points to.
            Assert.Equal(next[NewsManager2.IDX_NEIGHBOR_TITLE], second[NewsManager2.IDX_ARTICLE_TITLE]);
            // the last article of the feed has no next one
            Assert.Equal(0, Page(news, t => news.getArticleData(t, "news", TOP, "n104")));
            // n104 is the last item, so its next entry is null.
            Assert.Null(news.getArticleData(null, "news", TOP, "n104")[NewsManager2.IDX_ARTICLE_NEXT]);
        }

        [Fact]
        public void WatchListTopicsAreAddedAndRemoved()
        {
            NewsManager2 news = NewsManager2.getInstance(true);
            Assert.Equal(0, Page(news, t => news.getOverview(t, "sports", false)));
            // The watch list is a category whose first feed holds the topics.
            object[] watchlist = (object[])news.getOverview(null, "sports", false)[NewsManager2.IDX_CENTER_DATA_WATCHLIST_CATEGORY];
            object[] topics = (object[])((object[])watchlist[NewsManager2.IDX_CATEGORY_ITEMS])[0];
            Assert.True(news.getFeedIsEditableWatchlist(topics));
            string url = (string)topics[NewsManager2.IDX_FEED_URL];
            // the topics are the items of the watch list's feed; add and remove answer with it again
            Func<string[]> titles = () => Items(news.getFeedData(null, "sports", url, 0, false))
                .Select(h => (string)((object[])h)[NewsManager2.IDX_HEADLINE_TITLE]).ToArray();
            Assert.Equal(0, Page(news, t => news.getFeedData(t, "sports", url, 0, false)));
            Assert.Equal(new[] { "Cycling" }, titles());

            Ticket add = Ticket.getTicket(1);
            // A topic is given as title, link type and query; removeTopic below finds it by query
            // and link type.
            news.addTopic(add, "sports", new object[] { "Ski jumping", NewsManager2.LINK_TYPE_SEARCH, "ski jump" });
            Assert.Equal(0, Wait(add));
            // The new topic is appended after the existing one.
            Assert.Equal(new[] { "Cycling", "Ski jumping" }, titles());

            Ticket remove = Ticket.getTicket(1);
            news.removeTopic(remove, "sports", "ski jump", NewsManager2.LINK_TYPE_SEARCH);
            Assert.Equal(0, Wait(remove));
            Assert.Equal(new[] { "Cycling" }, titles());
        }

        [Fact]
        public void AFeedOfTheCatalogIsAddedAndAnUnknownOneIsTakenBack()
        {
            NewsManager2 news = NewsManager2.getInstance(true);
            // The overview is loaded first, then the catalogue, in the order a panel asks for
            // them.
            Assert.Equal(0, Page(news, t => news.getOverview(t, "entertainment", false)));
            Assert.Equal(0, Page(news, t => news.getCatalogueCategories(t, "entertainment")));
            // Single also asserts that the catalogue has exactly one category.
            object[] category = (object[])news.getCatalogueCategories(null, "entertainment").Single();
            Assert.Equal("Television", category[NewsManager2.IDX_CATEGORY_TITLE]);
            Assert.Equal(0, Page(news, t => news.getCatalogueFeeds(t, "entertainment", category, false)));
            object[] tv = (object[])news.getCatalogueFeeds(null, "entertainment", category, false).Single();
            // Not subscribed before addFeed.
            Assert.False(news.isSubscribedToWidget("entertainment", tv));

            Assert.Equal(0, Page(news, t => news.addFeed(t, "entertainment", (string)tv[NewsManager2.IDX_FEED_TITLE], (string)tv[NewsManager2.IDX_FEED_URL])));
            Assert.True(news.isSubscribedToWidget("entertainment", tv));

            // a feed the server does not know comes back as a command that removes it again
            object[] unknown = { "http://nowhere.portal.example/rss", "Nowhere" };
            // The unknown feed ends with status 3 instead of 0 and is not left subscribed.
            Assert.Equal(3, Page(news, t => news.addFeed(t, "entertainment", "Nowhere", (string)unknown[0])));
            Assert.False(news.isSubscribedToWidget("entertainment", unknown));

            // A feed is removed by its URL alone.
            Assert.Equal(0, Page(news, t => news.removeFeed(t, "entertainment", (string)tv[NewsManager2.IDX_FEED_URL])));
            Assert.False(news.isSubscribedToWidget("entertainment", tv));
        }

        /// <summary>
        /// Row 0 is not a city row, so the cities start at row 1; Miami, the fourth city, is
        /// rows[4].
        /// </summary>
        static string[] Cities(object[] rows)
        {
            return rows.Skip(1).Select(r => (string)((object[])r)[WeatherManager.INDEX_WEATHER_CITYNAME]).ToArray();
        }

        [Fact]
        public void TheSavedCitiesShowTheirConditionsInTheUnitsSet()
        {
            WeatherManager weather = WeatherManager.getInstance(true);
            Ticket ticket = Ticket.getTicket(1);
            // The flag is set on the ticket before it is passed to stateChanged with 2.
            ticket.flags |= 2;
            weather.stateChanged(ticket, 2);
            Assert.Equal(0, Wait(ticket));
            string[] ids = weather.getBookmarkedCityIDs();
            // One "0" string is passed for each saved city id.
            object[] rows = weather.getWeatherData(null, ids, ids.Select(i => "0").ToArray(), true);
            Assert.Equal(new[] { "New York", "Chicago", "San Francisco", "Miami" }, Cities(rows));
            object[] miami = (object[])rows[4];
            Assert.Equal("Fair", miami[WeatherManager.INDEX_WEATHER_DESCRIPTION]);
            Assert.Equal("27 C", miami[WeatherManager.INDEX_WEATHER_TEMPERATURE_NOW]);

            // in imperial units the stand-in converts
            RallaLin.s_rallalin.useMetricSystem(false, false);
            Ticket refresh = Ticket.getTicket(1);
            // forceRefresh fetches the data again, so the new unit setting takes effect.
            weather.forceRefresh(refresh);
            Assert.Equal(0, Wait(refresh));
            object[] now = weather.getWeatherData(null, new[] { "USFL0316" }, new[] { "0" });
            // 81 F matches 27 C converted and rounded: 27 × 9/5 + 32 = 80.6.
            Assert.Equal("81 F", ((object[])now[0])[WeatherManager.INDEX_WEATHER_TEMPERATURE_NOW]);
        }

        [Fact]
        public void TheWeatherSummaryShowsTheTemperatureNotTheTime()
        {
            // a city list row as WeatherPanel keeps it for the carousel summary
            object[] row = new object[WeatherManager.INDEX_WEATHER_TIME_STRING + 1];
            row[WeatherManager.INDEX_WEATHER_TEMPERATURE_CHILL] = "29 C";
            // The time string is set too, and the assertion shows that the summary ends with the
            // chill temperature instead.
            row[WeatherManager.INDEX_WEATHER_DATE_TIME_STRING] = "Mon 10:00";
            // the panel in its city list, without the ticket listener and display a start gives it
            var panel = (WeatherPanel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(WeatherPanel));
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // No constructor ran, so the private lock field is given an object by reflection.
            typeof(WeatherPanel).GetField("m_persistSync", flags).SetValue(panel, new object());
            // The widget manager must exist before persistState, whose bubble data is read from it
            // on the next line.
            WidgetManager.createInstance();
            // persistState is private, so it is invoked through reflection.
            typeof(WeatherPanel).GetMethod("persistState", flags).Invoke(panel, new object[] { row });
            object[] bubble = WidgetManager.getInstance().getBubbleData(WeatherPanel.WIDGET_ID);
            Assert.EndsWith("\n29 C", (string)bubble[WidgetManager.IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_BOTTOM_TEXT]);
        }

        [Fact]
        public void ACityDetailHasItsForecastDays()
        {
            WeatherManager weather = WeatherManager.getInstance(true);
            weather.stateChanged(Ticket.getTicket(1), 0);
            Ticket search = Ticket.getTicket(1);
            // The first call returns null and starts the fetch; after the wait the same call
            // returns the rows.
            Assert.Null(weather.getWeatherSearchData(search, "UKXX0085"));
            Assert.Equal(0, Wait(search));
            object[] rows = weather.getWeatherSearchData(Ticket.getTicket(1), "UKXX0085");
            // the current conditions, then one row a forecast day
            Assert.Equal(5, rows.Length);
            Assert.Equal("Light Rain", ((object[])rows[0])[WeatherManager.INDEX_WEATHER_DESCRIPTION]);
            object[] tomorrow = (object[])rows[2];
            Assert.Equal("London", tomorrow[WeatherManager.INDEX_WEATHER_CITYNAME]);
            Assert.Equal("13 C", tomorrow[WeatherManager.INDEX_WEATHER_TEMPERATURE_HIGH]);
            Assert.Equal("7 C", tomorrow[WeatherManager.INDEX_WEATHER_TEMPERATURE_LOW]);

            // an id the stand-in does not know gives no detail
            Ticket unknown = Ticket.getTicket(1);
            weather.getWeatherSearchData(unknown, "XXXX0000");
            // An unknown id finishes with status 11 instead of 0.
            Assert.Equal(11, Wait(unknown));
        }

        [Fact]
        public void ACityFoundByNameIsAddedAndRemoved()
        {
            WeatherManager weather = WeatherManager.getInstance(true);
            weather.stateChanged(Ticket.getTicket(1), 0);
            // A search is a paged job; its result is read back with a fresh ticket on the next
            // line.
            Assert.Equal(0, Page(weather, t => weather.getLocationIDs(t, "Springfield, MA")));
            object[] found = weather.getLocationIDs(Ticket.getTicket(1), "Springfield, MA");
            string id = (string)((object[])found.Single())[WeatherManager.INDEX_LOCATION_ID];
            Assert.Equal(0, Page(weather, t => weather.getLocationIDs(t, "Atlantis")));
            // A search with no match gives an empty array, not null.
            Assert.Empty(weather.getLocationIDs(Ticket.getTicket(1), "Atlantis"));

            Ticket add = Ticket.getTicket(1);
            // addCity returns 0 at once when the job is queued; the ticket reports the server's
            // answer.
            Assert.Equal(0, weather.addCity(add, id));
            Assert.Equal(0, Wait(add));
            // A newly added city comes first in the saved list.
            Assert.Equal(id, weather.getBookmarkedCityIDs()[0]);
            // Adding an id already saved returns -2 at once.
            Assert.Equal(-2, weather.addCity(Ticket.getTicket(1), id));
            // the server refuses a city it does not know, and the list stays
            Ticket bad = Ticket.getTicket(1);
            weather.addCity(bad, "XXXX0000");
            // The server refuses the id with status 3, and it is not saved.
            Assert.Equal(3, Wait(bad));
            Assert.DoesNotContain("XXXX0000", weather.getBookmarkedCityIDs());

            Ticket remove = Ticket.getTicket(1);
            Assert.Equal(0, weather.removeCity(remove, id));
            Assert.Equal(0, Wait(remove));
            Assert.DoesNotContain(id, weather.getBookmarkedCityIDs());
            // Removing an id that is not saved returns -1.
            Assert.Equal(-1, weather.removeCity(Ticket.getTicket(1), id));
        }
    }
}
