/*
 * Keeps the news widgets' data in memory and in StorageManager, and refreshes it from the server
 * through queued jobs that write WBXML queries and parse the replies. For each widget it holds
 * center data (a watchlist category and a user category of feeds), plus shared headline pages,
 * articles and catalogue listings. The data getters return whatever is cached at once, and queue a
 * job through addJobToQueue or addNonCancelableJob when data is missing, stale or expired. The job
 * later runs in processJob or in addServiceRequest and processServiceResponse, stores the parsed
 * result and answers the ticket. Each job writes its queries into one request and reads the reply
 * sections back in that same order, so build and process calls must stay paired. Local edits such
 * as adding a topic or a feed change the cached objects first and are then sent to the server; the
 * in-memory caches share the static lock sm_syncObj.
 */
namespace com.yahoo.go.app
{
	using System;
	using com.yahoo.go.app.protocol;
	using com.yahoo.go.j2me.wbxml;
	using com.yahoo.go.net;
	using com.yahoo.go.util;
	using J2ME = javaNet.lang;
	using javaNet.io;
	using javaNet.util;

	/// <summary>
	/// Instances are created only through getInstance, because the constructor is private.
	/// </summary>
	public class NewsManager2 : AbstractManager
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		/// <summary>
		/// Slot layout of the center-data array that loadCenterData and getOverview return:
		/// watchlist timestamp and category, user timestamp and category, and a Boolean flag.
		/// Stored timestamps are currentTimeMillis values; a reset user timestamp and getOverview's
		/// placeholders are 0.
		/// </summary>
		public const int IDX_CENTER_DATA_WATCHLIST_TIMESTAMP = 0;
		public const int IDX_CENTER_DATA_WATCHLIST_CATEGORY = 1;
		public const int IDX_CENTER_DATA_USER_TIMESTAMP = 2;
		public const int IDX_CENTER_DATA_USER_CATEGORY = 3;
		public const int IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE = 4;
		public const int ARRAY_LENGTH_CENTER_DATA = 5;

		/// <summary>
		/// The stored user-category record uses this three-slot order: timestamp, category,
		/// only-first-feed flag. storeCenterDataUserCategory builds it and loadCenterData reads it
		/// back.
		/// </summary>
		public const int IDX_CATEGORY_STORAGE_TIMESTAMP = 0;
		public const int IDX_CATEGORY_STORAGE_CATEGORY = 1;
		public const int IDX_CATEGORY_STORAGE_ONLY_FIRST_FEED = 2;
		public const int ARRAY_LENGTH_CATEGORY_STORAGE = 3;

		// Catalogue Categories
		// { Long timestamp, Object[] catalogueData }
		private const int IDX_CATALOGUE_CATEGORIES_TIMESTAMP = 0;
		private const int IDX_CATALOGUE_CATEGORIES_DATA = 1;
		private const int ARRAY_LENGTH_CATALOGUE_CATEGORIES = 2;

		// Catalogue Feeds
		// { Long timestamp, Object[] catalogueData }
		private const int IDX_CATALOGUE_FEEDS_TIMESTAMP = 0;
		private const int IDX_CATALOGUE_FEEDS_DATA = 1;
		private const int ARRAY_LENGTH_CATALOGUE_FEEDS = 2;

		/// <summary>
		/// Decides where the user-category record lives: when the product of the two storage
		/// constants is below the threshold, it goes to the cache store, otherwise to the data
		/// store. loadCenterData and storeCenterDataUserCategory both branch on this flag, so reads
		/// and writes reach the same store.
		/// </summary>
		private static readonly bool RMS_CENTER_DATA_2_CACHE = (PhoneConstants.RMS_UseStorageSize * PhoneConstants.RMS_UseStorages) < 265000;
		/// <summary>
		/// Storage key patterns, expanded by Util.buildString with the parameters given at each
		/// call site. The center-data and watchlist records are keyed per widget, but stored first
		/// headline pages (RMS_FEED_KEY) are keyed by feed URL only, so widgets that show the same
		/// feed share that record.
		/// </summary>
		private const string RMS_CENTER_DATA_USER_KEY = "n.ud.%1";
		private const string RMS_CENTER_DATA_WATCHLIST_KEY = "n.wd.%1";
		private const string RMS_WATCHLIST_KEY = "n.w.%1";
		private const string RMS_FEED_KEY = "feed.%1";
		private const string RMS_LAST_ARTICLE = "article.%1";
		private const string RMS_CATALOGUE_CATEGORIES_KEY = "n.cc.%1";
		private const string RMS_CATALOGUE_FEEDS_KEY = "n.cf.%1.%2";
		/// <summary>
		/// In-memory LRU keys. HEADLINES_KEY is built from widget id, feed URL and page offset, and
		/// ARTICLES_KEY from feed URL and article id; getArticleData and
		/// __processServiceResponseGetArticle must build the article key from the same pair.
		/// </summary>
		private const string HEADLINES_KEY = "%1#%3#%2";
		private const string ARTICLES_KEY = "%2#%1";

		/// <summary>
		/// Refresh intervals in seconds: 24*60*60 = 86400 is one day and 7*24*60*60 = 604800 is one
		/// week. getOverview multiplies the watchlist-data interval by 1000 before comparing it
		/// with millisecond timestamps.
		/// </summary>
		private const int UPDATE_FREQUENCY_WATCHLIST = 24 * 60 * 60; // the refresh delay for the watchlist
		private const int UPDATE_FREQUENCY_CATALOGUE_FEEDS = 7 * 24 * 60 * 60;
		private const int UPDATE_FREQUENCE_CATALOGUE_MYYAHOO = 1 * 24 * 60 * 60;
		private const int UPDATE_FREQUENCY_WATCHLIST_DATA = 7 * 24 * 60 * 60; // the watchlist data refresh delay

		/// <summary>
		/// Values returned by getCategoryType; CATEGORY_TYPE_HIDE is returned when the category's
		/// source has no entry in the widget's configured category list.
		/// </summary>
		public const int CATEGORY_TYPE_HIDE = -1;
		public const int CATEGORY_TYPE_NORMAL = 0;
		public const int CATEGORY_TYPE_FEATURED = 1;
		public const int CATEGORY_TYPE_WATCHLIST = 2;

		public const string LINK_TYPE_DEFAULT = "default";
		public const string LINK_TYPE_SEARCH = "search";
		public const string LINK_TYPE_CONTENT = "content";

		public const string ITEM_TYPE_INFO_NEW = "info/new";
		public const string ITEM_TYPE_INFO_TIP = "info/tip";

		/// <summary>
		/// Feed type strings compared with IDX_FEED_TYPE. watchlist/topics marks the editable
		/// watchlist feed (getFeedIsEditableWatchlist), and news marks a feed that
		/// getFeedIsSubscribable accepts.
		/// </summary>
		private const string FEED_TYPE_WATCHLIST_TOPICS = "watchlist/topics";
		public const string FEED_TYPE_CATALOG = "catalog";
		private const string FEED_TYPE_NEWS = "news";

		public const int TICKET_UPDATE_PANEL = 41;

		public const int TICKET_UPDATE_CATALOGUE = 42;

		public const int TICKET_UPDATE_OVERVIEW = 43;

		public const int TICKET_GET_RSS_URL = 44;

		public const int TICKET_ADD_RSS_URL = 45;

		/// <summary>
		/// in order to make this a valid 0 <= data.length
		/// have to wait for procedure to complete in order to return a valid payload
		/// </summary>
		/// <returns> { { Object[] watchlistData, Object[] watchlistFeedsData} };
		/// watchlistData must have length >= 1 to be considered valid
		/// </returns>
		public const int TICKET_GET_INITIAL_DATA = 46;

		public const int TICKET_UPDATE_USER_SOURCES = 49;

		public const int TICKET_RELOAD_PANEL = 50;

		/// <summary>
		/// Source values written into queries and compared with IDX_CATEGORY_SOURCE;
		/// parseTagCategory does not require a title when the source is the watchlist one.
		/// </summary>
		private const string SOURCE_CATALOGUE = "catalog";
		private const string SOURCE_WATCHLIST = "watchlist";
		public const string SOURCE_USER = "user";

		public const string CATALOGUE_CATEGORY_MYYAHOO = "myyahoo";

		/// <summary>
		/// Tokens that checkHint looks for among a feed's comma-separated hints.
		/// </summary>
		private const string HINT_SUMMARY_ONLY = "summary";
		private const string HINT_FULL_POST = "fullpost";

		/// <summary>
		/// Written as the 1545 attribute inside each 7690 request element built in this class.
		/// </summary>
		private const string MAX_CHARS_FOR_DESCRIPTION = "150";

		/// <summary>
		/// Returned by getFeedArticleViewType. The summary hint takes priority over the full-post
		/// hint, and link-only is the result when neither hint is present.
		/// </summary>
		public const int ARTICLE_VIEW_TYPE_SUMMARY_ONLY = 0;
		public const int ARTICLE_VIEW_TYPE_FULL_POST = 1;
		public const int ARTICLE_VIEW_TYPE_LINK_ONLY = 2;

		// category info: { String title, String identifier, String feedURL }
		public const int IDX_WATCHLIST_INFO_PRESENT = 0;
		public const int IDX_WATCHLIST_INFO_SUPPORT = 1;
		private const int ARRAY_LENGTH_WATCHLIST_INFO = 2;

		// category: { String identifier, String title, ImageItem icon }
		public const int IDX_WATCHLIST_ID = 0;
		public const int IDX_WATCHLIST_TITLE = 1;
		public const int IDX_WATCHLIST_ICON = 2;
		private const int ARRAY_LENGTH_WATCHLIST = 3;

		// watchlist record store: { Long timestamp, Vector watchlistIDs };
		private const int IDX_WATCHLIST_RMS_TIMESTAMP = 0;
		/// <summary>
		/// Layout of the per-widget watchlist record that processFetchWatchlistResponse writes and
		/// getWatchlistInfo reads: a Long timestamp in seconds (currentTimeMillis()/1000) and a
		/// Vector of topic data strings.
		/// </summary>
		private const int IDX_WATCHLIST_RMS_ITEMS = 1;
		private const int ARRAY_LENGTH_WATCHLIST_RMS = 2;

		/// <summary>
		/// Category array layout produced by parseTagCategory. IDX_CATEGORY_ITEMS holds feeds or
		/// topics, never both: parseTagCategory fills it with feeds when any were parsed, and with
		/// topics otherwise.
		/// </summary>
		public const int IDX_CATEGORY_TITLE = 0;
		public const int IDX_CATEGORY_NAME = 1;
		public const int IDX_CATEGORY_SOURCE = 2;
		public const int IDX_CATEGORY_TIMESTAMP = 3;
		public const int IDX_CATEGORY_ITEMS = 4;
		public const int IDX_CATEGORY_HINTS = 5;
		public const int IDX_CATEGORY_DESCRIPTION = 6;
		public const int IDX_CATEGORY_ICON = 7;
		public const int ARRAY_LENGTH_CATEGORY = 8;

		/// <summary>
		/// Feed array layout produced by parseTagFeed. IDX_FEED_TIMESTAMP is the server timestamp,
		/// or 0 when absent. IDX_FEED_EXPIRES is an absolute currentTimeMillis value, set only when
		/// both an expiry and a timestamp were received.
		/// </summary>
		public const int IDX_FEED_URL = 0;
		public const int IDX_FEED_TITLE = 1;
		public const int IDX_FEED_DESCRIPTION = 2;
		public const int IDX_FEED_ICON = 3;
		public const int IDX_FEED_ITEMS = 4;
		public const int IDX_FEED_TIMESTAMP = 5;
		public const int IDX_FEED_COUNT = 6;
		public const int IDX_FEED_TOTAL = 7;
		public const int IDX_FEED_HINTS = 8;
		public const int IDX_FEED_TYPE = 9;
		public const int IDX_FEED_EXPIRES = 10;
		public const int ARRAY_LENGTH_FEED = 11;

		/// <summary>
		/// Headline layout from parseTagHeadline; IDX_HEADLINE_LINK holds { type, url, sig } in the
		/// IDX_LINK_* order.
		/// </summary>
		public const int IDX_HEADLINE_ID = 0;
		public const int IDX_HEADLINE_TITLE = 1;
		public const int IDX_HEADLINE_SUBTITLE = 2;
		public const int IDX_HEADLINE_TIMESTAMP = 3;
		public const int IDX_HEADLINE_HINTS = 4;
		public const int IDX_HEADLINE_LINK = 5;
		public const int IDX_HEADLINE_IMAGE = 6;
		public const int IDX_HEADLINE_TYPE = 7;
		public const int ARRAY_LENGTH_HEADLINE = 8;

		/// <summary>
		/// Article layout from parseTagArticle. searchArticle builds a partial article from a
		/// headline and fills only the id, title, image and timestamp slots.
		/// </summary>
		public const int IDX_ARTICLE_ID = 0;
		public const int IDX_ARTICLE_TITLE = 1;
		public const int IDX_ARTICLE_IMAGE = 2;
		public const int IDX_ARTICLE_BODY = 3;
		public const int IDX_ARTICLE_TIMESTAMP = 4;
		public const int IDX_ARTICLE_LINK = 5;
		public const int IDX_ARTICLE_NEXT = 6;
		public const int IDX_ARTICLE_PREVIOUS = 7;
		public const int ARRAY_LENGTH_ARTICLE = 8;

		public const int IDX_NEIGHBOR_ID = 0;
		public const int IDX_NEIGHBOR_TITLE = 1;
		public const int ARRAY_LENGTH_NEIGHBOR = 2;

		/// <summary>
		/// Topic layout from parseTagTopic. removeTopic reuses this order for its link info (type
		/// at 1, data at 2, no title), so __addOrRemoveTopic serializes both in the same way.
		/// </summary>
		public const int IDX_TOPIC_TITLE = 0;
		public const int IDX_TOPIC_TYPE = 1;
		public const int IDX_TOPIC_DATA = 2;
		public const int ARRAY_LENGTH_TOPIC = 3;

		public const int IDX_LINK_TYPE = 0;
		public const int IDX_LINK_URL = 1;
		public const int IDX_LINK_SIG = 2;
		public const int ARRAY_LENGTH_LINK = 3;

		/// <summary>
		/// Image layout from parseTagImage; the original width and height stay null when their
		/// attributes fail to parse.
		/// </summary>
		public const int IDX_IMAGE_ITEM = 0;
		public const int IDX_IMAGE_ORIGINAL_WIDTH = 1;
		public const int IDX_IMAGE_ORIGINAL_HEIGHT = 2;
		public const int ARRAY_LENGTH_IMAGE = 3;

		// indices for job types
		private const int METHOD_GET_INITIAL_DATA = 0;
		/// <summary>
		/// Job ids. processJob dispatches all of them except METHOD_GET_FEED_DATA and
		/// METHOD_GET_ARTICLE_DATA, which go through addServiceRequest and processServiceResponse
		/// instead.
		/// </summary>
		private const int METHOD_AUTO_UPDATE_CENTER = 2;
		private const int METHOD_GET_FEED_DATA = 3;
		private const int METHOD_GET_ARTICLE_DATA = 4;
		private const int METHOD_GET_CATALOGUE_CATEGORIES = 5;
		private const int METHOD_GET_CATALOGUE_FEEDS = 6;
		private const int METHOD_REFRESH_WATCHLIST = 7;
		private const int METHOD_ADD_TOPICS = 8;
		private const int METHOD_REMOVE_TOPICS = 9;
		private const int METHOD_ADD_FEED = 10;
		private const int METHOD_REMOVE_FEED = 11;
		private const int METHOD_UPDATE_FEEDS = 12;
		//We're only keeping a few pages of headlines in memory
		private const int MAX_CACHED_HEADLINE_PAGES = 3;
		/// <summary>
		/// The article LRU that __processServiceResponseGetArticle creates holds two entries.
		/// MAX_CACHED_HEADLINE_PAGES bounds the single headline-page LRU that all widgets and feeds
		/// share.
		/// </summary>
		private const int MAX_CACHED_ARTICLES = 2;

		//widget item: { String textLabel, ImageItem imageData, String feedData }
		public const int IDX_WATCHLIST_ITEM_LABEL = 0;
		public const int IDX_WATCHLIST_ITEM_IMAGEDATA = 1;
		public const int IDX_WATCHLIST_ITEM_FEEDDATA = 2;
		public const int ARRAY_LENGTH_WATCHLIST_ITEM = 3;

		/// <summary>
		/// Index layout of the watchlist entry-point config passed to getWatchlistItemData: icon,
		/// label and feed URL for the filled state, the same three for the empty state, and the
		/// feed URL whose contents decide between the two.
		/// </summary>
		public const int IDX_WPWATCHLIST_ICON = 0;
		public const int IDX_WPWATCHLIST_STRING = 1;
		public const int IDX_WPWATCHLIST_FEED = 2;
		public const int IDX_WPWATCHLIST_ICON_EMPTY = 3;
		public const int IDX_WPWATCHLIST_STRING_EMPTY = 4;
		public const int IDX_WPWATCHLIST_FEED_EMPTY = 5;
		public const int IDX_WPWATCHLIST_FEED_CHECK = 6;
		public const int ARRAY_LENGTH_WPWATCHLIST = 7;

		/// <summary>
		/// finance: no watchlist
		/// </summary>
		public const string STR_WPWATCHLIST_EMPTY = "empty";

		/// <summary>
		/// finance: show watchlist
		/// 
		/// sports: feedURL present but no items yet
		/// </summary>
		public const string STR_WPWATCHLIST_NOT_EMPTY = "not_empty";

		/// <summary>
		/// finance: if the finance watchlists has at least one
		/// item
		/// </summary>
		public const string STR_WPWATCHLIST_CHECK = "check";

		// timestamp handling when storing the user category
		private const int KEEP_TIMESTAMP = 0;
		/// <summary>
		/// Timestamp modes for storeCenterDataUserCategory. KEEP leaves the stored user timestamp
		/// as it is. RESET writes 0, so the next time-checked getOverview treats the data as
		/// expired. UPDATE writes the current time.
		/// </summary>
		private const int RESET_TIMESTAMP = 1;
		private const int UPDATE_TIMESTAMP = 2;

		/// <summary>
		/// Static lock for the instance caches and for sm_styles. C# Monitor locks are reentrant,
		/// so helpers such as storeCenterDataWatchlistCategory can call loadCenterData while they
		/// already hold it.
		/// </summary>
		private static object sm_syncObj = new object();
		private static Hashtable sm_styles;

		/// <summary>
		/// Holds the manager instance; getInstance creates a replacement when get() yields null.
		/// </summary>
		private static RallaLinWeakReference sm_instance;

		/// <summary>
		/// Returns the manager held in sm_instance. When there is none, or get() yields null, a new
		/// manager is created and stored only if createIfNecessary is true; otherwise the method
		/// returns null.
		/// </summary>
		public static NewsManager2 getInstance(bool createIfNecessary)
		{
			NewsManager2 mgr = null;

			if (sm_instance != null)
				mgr = (NewsManager2) sm_instance.get();

			if (createIfNecessary && mgr == null)
			{
				mgr = new NewsManager2();
				sm_instance = new RallaLinWeakReference(mgr);
			}

			return mgr;
		}

		/// <summary>
		/// State { USI(idx timestamp category), String title, Integer icon, Boolean unread }
		/// Data  { String feedURL, USI(article-overview+READ_ONLY) }
		/// </summary>
		public static object[] createEntryPoints(string widgetID, Vector specialStates, Vector stateData)
		{
			// Maps the widget id to a feed type, and an unknown id returns null. The config lookup
			// below is done with that feed type, not the widget id, so entry points are built only
			// when a configuration entry carries the feed type as its id.
			string feedType = null;
			if (Util.isEqual("rallalin-news", widgetID))
				feedType = FEED_TYPE_NEWS;
			else if (Util.isEqual("rallalin-sports", widgetID))
				feedType = "sports";
			else if (Util.isEqual("rallalin-finance", widgetID))
				feedType = "business";
			else if (Util.isEqual("rallalin-entertainment", widgetID))
				feedType = "entertainment";

			if (feedType == null)
				return null;

			object[] widgetConfig = getWidgetConfig(feedType);

			if (widgetConfig == null)
				return null;

			string title = (string)widgetConfig[2];
			// Two fixed entries plus one slot per special state. Example: two special states give
			// four slots. Slot 0 is the titled main state, slot 1 uses the Str.t[22] label with
			// Integer 10, and slots 2 and 3 take the states. A state string of length 0 or 1
			// leaves its slot null, so callers must accept null entries.
			int ssCnt = (specialStates == null) ? 2 : 2 + specialStates.size();

			object[] entries = new object[ssCnt];
			entries[0] = new object[] { title, new J2ME.Integer(0), PanelController.smCreateUSI(widgetID, 0, 0), null };
			entries[1] = new object[] { com.yahoo.go.skinui.Str.t[22], new J2ME.Integer(10), PanelController.smCreateUSI(widgetID, 0, 0), null };

			if (specialStates != null)
			{
				for (int ss = 0; ss < specialStates.size(); ss++)
				{
					String info = (string)specialStates.elementAt(ss);
					if (info != null && info.Length > 1)
					{
						string title2 = info;
						// Special states call smCreateUSI with 2 as the second argument and carry
						// the matching stateData element as the fourth item. stateData must
						// therefore have at least as many elements as specialStates.
						entries[2 + ss] = new object[] { title2, new J2ME.Integer(0), PanelController.smCreateUSI(widgetID, 2, 0), stateData.elementAt(ss) };
					}
				}
			}

			return entries;
		}

		/// <returns>Hashtable { String panelID, String[] { widgetLabel, imageName } }</returns>
		public static Hashtable listNewsWidgets()
		{
			// Reads panel type 0 from the app config. Each panel gives its id at index 3, its
			// label at index 2, and an ImageItem1 at index 0 whose url is used. A later panel with
			// the same id replaces an earlier one, and without RallaLin.s_rallalin the table is
			// empty.
			Vector data = new Vector();

			if (RallaLin.s_rallalin != null)
				RallaLin.s_rallalin.appCfgMgr.getPanelData(0, data);

			Hashtable widgets = new Hashtable();

			for (int i = 0; i < data.size(); i++)
			{
				object[] panel = (object[])data.elementAt(i);
				string id = (string)panel[3];
				widgets.put(id, new String[] { (String)panel[2], ((ImageItem1)panel[0]).url });
			}

			return widgets;
		}

		public static NewsPanel2 createPanelInstance(string uniqueWidgetID)
		{
			// Uses the same widget-id-to-feed-type mapping as createEntryPoints; an unknown id
			// yields null instead of a panel.
			String feedType = null;
			if (Util.isEqual("rallalin-news", uniqueWidgetID))
				feedType = FEED_TYPE_NEWS;
			else if (Util.isEqual("rallalin-sports", uniqueWidgetID))
				feedType = "sports";
			else if (Util.isEqual("rallalin-finance", uniqueWidgetID))
				feedType = "business";
			else if (Util.isEqual("rallalin-entertainment", uniqueWidgetID))
				feedType = "entertainment";

			if (feedType == null)
				return null;

			return new NewsPanel2(feedType, uniqueWidgetID);
		}

		public static void openNewsView(int action)
		{
			// Action codes map to widget ids: 2122 to news, 2123 and 2127 to sports, 2124 to
			// entertainment, 2116 and 2126 to finance. Any other code pushes no state.
			String widgetId = null;
			if (action == 2122)
				widgetId = "rallalin-news";
			else if (action == 2123 || action == 2127)
				widgetId = "rallalin-sports";
			else if (action == 2124)
				widgetId = "rallalin-entertainment";
			else if (action == 2116 || action == 2126)
				widgetId = "rallalin-finance";

			if (widgetId != null)
			{
				// 2126 and 2127 push the same widget's state with 21 as the second smCreateUSI
				// argument instead of 0.
				if (action == 2126 || action == 2127)
				{
					PanelController.smPushState(PanelController.smCreateUSI(widgetId, 21, 0), -1);
				}
				else
				{
					PanelController.smPushState(PanelController.smCreateUSI(widgetId, 0, 0), -1);
				}
			}
		}

		// cached rms data
		private object[] m_cachedCenterData;
		/// <summary>
		/// One-entry caches: only the center data and catalogue categories of the widget id last
		/// loaded or stored are held, so switching widgets reads storage again. A null result is
		/// cached too, so loadCenterData keeps returning null for that widget until data is stored
		/// for it.
		/// </summary>
		private string m_cachedCenterDataWidgetId;
		private object[] m_cachedCatalogueData;
		private string m_cachedCatalogueDataWidgetId;
		// cached rms/memory data
		private LRUCache m_cachedHeadlines;
		/// <summary>
		/// Both LRU caches are created lazily on their first put, so every reader checks them for
		/// null first.
		/// </summary>
		private LRUCache m_cachedArticles;

		/// <summary>
		/// Set when stateChanged queues METHOD_GET_INITIAL_DATA and cleared in the finally block of
		/// __getInitialData. While it is set, stateChanged queues no further initial-data job.
		/// </summary>
		private bool m_getInitialDataRunning;

		private NewsManager2()
			: base("news2", "1.0.0")
		{
		}

		/// <summary>
		/// Dispose all references
		/// </summary>
		/// <param name="flags"> a bitwise that identifies what type of resource should be freed up </param>
		public override void freeResources(int flags)
		{
			// The flags argument is not read. Every call drops all cached center, catalogue,
			// headline and article data and the shared style table, which getStyles and the load
			// methods rebuild on demand.
			lock (sm_syncObj)
			{
				m_cachedCenterData = null;
				m_cachedCenterDataWidgetId = null;
				m_cachedCatalogueData = null;
				m_cachedCatalogueDataWidgetId = null;
				if (m_cachedHeadlines != null)
					m_cachedHeadlines.clear();
				if (m_cachedArticles != null)
					m_cachedArticles.clear();

				sm_styles = null;
			}
		}

		public static Hashtable getStyles()
		{
			// Loads the style table on first use under the lock, so concurrent callers share one
			// table until freeResources clears it.
			lock (sm_syncObj)
			{
				if (sm_styles == null)
				{
					sm_styles = loadStyles();
				}
				return sm_styles;
			}
		}

		/// <summary>
		/// Reads panel type 5 and keys each style array by its first element; a later style with
		/// the same key replaces an earlier one. When the configuration supplies no styles, one
		/// news/article entry is installed so lookups for that key still succeed.
		/// </summary>
		private static Hashtable loadStyles()
		{
			Vector panelData = new Vector();
			if (RallaLin.s_rallalin != null)
				RallaLin.s_rallalin.appCfgMgr.getPanelData(5, panelData);
			Hashtable styles = new Hashtable();

			if (panelData.size() > 0)
			{
				for (int i = 0; i < panelData.size(); i++)
				{
					object[] tileStyle = (object[])panelData.elementAt(i);
					string style = (string)tileStyle[0];
					styles.put(style, tileStyle);
				}
			}
			if (styles.isEmpty())
			{
				// this is just for the default values
				styles.put("news/article", new object[] { "", "XTR2", "yicon://rss/news_article", "LTR2DG1", null });
			}

			return styles;
		}

		/// <returns> Object[] with entries { Long timestamp, Object[] watchlistData, Long timestamp, Object[] userData, Boolean hasUnparsedFeeds }
		/// watchlistData entries { String id, String title, ImageItem image, String type, Object[] items }
		/// userData entries { String id, String title, ImageItem image, String type, Object[] feedsOrHeadlines, }
		/// Item is Headline OR Feed
		/// Headline entries  { String id, String title, String subtitle, Long timestamp, Object[] linkData, ImageItem image, String type }
		/// Feed entries      { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </returns>
		private object[] loadCenterData(string widgetId)
		{
			lock (sm_syncObj)
			{

				// A matching widget id returns the cached value, including a cached null.
				// Otherwise the watchlist record is read from the data store, and the user record
				// from the store chosen by RMS_CENTER_DATA_2_CACHE, and their slots are merged
				// into a new five-slot array.
				if (Util.isEqual(m_cachedCenterDataWidgetId, widgetId))
					return m_cachedCenterData;

				object[] recordParams = { widgetId };

				// { Long timestamp, Vector watchlistIDs };
				string strKey = Util.buildString(RMS_CENTER_DATA_WATCHLIST_KEY, recordParams);
				Object[]watchlistCategory = (Object[])StorageManager.getDataObject_NE(strKey);

				strKey = Util.buildString(RMS_CENTER_DATA_USER_KEY, recordParams);
				Object[]userCategory = (Object[])(RMS_CENTER_DATA_2_CACHE ? StorageManager.getCacheObject_NE(strKey) : StorageManager.getDataObject_NE(strKey));

				object[] centerData = null;
				// When neither record exists, the result is null rather than an empty array. When
				// only one record exists, the other side's slots stay null.
				if (userCategory != null || watchlistCategory != null)
				{
					centerData = new object[ARRAY_LENGTH_CENTER_DATA];
					if (watchlistCategory != null)
					{
						centerData[IDX_CENTER_DATA_WATCHLIST_TIMESTAMP] = watchlistCategory[0];
						centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY] = watchlistCategory[1];
					}
					if (userCategory != null)
					{
						centerData[IDX_CENTER_DATA_USER_TIMESTAMP] = userCategory[0];
						centerData[IDX_CENTER_DATA_USER_CATEGORY] = userCategory[1];
						centerData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE] = userCategory[2];
					}
				}

				m_cachedCenterDataWidgetId = widgetId;
				m_cachedCenterData = centerData;
				return m_cachedCenterData;
			}
		}

		private void storeCenterDataWatchlistCategory(string widgetId, Object[]watchlistCategory)
		{
			lock (sm_syncObj)
			{
				// Updates the cached array in place, or a new one when nothing is stored, stamps
				// the watchlist side with currentTimeMillis, and writes { timestamp, category,
				// null } to the data store. A null category is also stored, which clears the
				// watchlist side.
				object[] centerData = loadCenterData(widgetId);
				if (centerData == null)
				{
					centerData = new object[ARRAY_LENGTH_CENTER_DATA];
				}
				centerData[IDX_CENTER_DATA_WATCHLIST_TIMESTAMP] = new J2ME.Long(J2ME.System.currentTimeMillis());
				centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY] = watchlistCategory;
                
				object[] recordData = { centerData[IDX_CENTER_DATA_WATCHLIST_TIMESTAMP], centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY], null };

				object[] recordParams = { widgetId };

				String key = Util.buildString(RMS_CENTER_DATA_WATCHLIST_KEY, recordParams);
				StorageManager.storeDataObject_NE(key, recordData, 0);

				m_cachedCenterDataWidgetId = widgetId;
				m_cachedCenterData = centerData;

				// Rebuilds the widget's entry points from the new watchlist category's first
				// feeds. createMenuShortCuts catches its own exceptions, so a failure there does
				// not undo the store above.
				createMenuShortCuts(widgetId, watchlistCategory);
			}
		}

		private void storeCenterDataUserCategory(string widgetId, Object[]userCategory, J2ME.Boolean onlyFirstFeed, int modifyTimestamp)
		{
			lock (sm_syncObj)
			{
				Object[]centerData = loadCenterData(widgetId);
				if (centerData == null)
				{
					centerData = new Object[ARRAY_LENGTH_CENTER_DATA];
				}

				centerData[IDX_CENTER_DATA_USER_CATEGORY] = userCategory;
				if (!ReferenceEquals(onlyFirstFeed, null))
				{
					centerData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE] = onlyFirstFeed;
				}

				// A null onlyFirstFeed above keeps the stored flag. Example for the timestamp:
				// RESET writes Long(0), so getOverview's test 0 + period < now is true and the
				// next time-checked call refreshes the data.
				if (modifyTimestamp != KEEP_TIMESTAMP)
				{
					centerData[IDX_CENTER_DATA_USER_TIMESTAMP] = (modifyTimestamp == UPDATE_TIMESTAMP) ? new J2ME.Long(J2ME.System.currentTimeMillis()) : new J2ME.Long(0);
				}

				// as the caller function just work with references, they can't differentiate wether the data has been stored successfully
				// so we'll just try to store it again and assume a) this won't happen very often and b) problem might solve itself somehow
				Object[]recordData = { centerData[IDX_CENTER_DATA_USER_TIMESTAMP], centerData[IDX_CENTER_DATA_USER_CATEGORY], centerData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE] };
				Object[]recordParams = { widgetId };

				String key = Util.buildString(RMS_CENTER_DATA_USER_KEY, recordParams);
				// Must stay in step with loadCenterData, which reads this record from the same
				// store chosen by RMS_CENTER_DATA_2_CACHE.
				if (RMS_CENTER_DATA_2_CACHE)
				{
					StorageManager.storeCacheObject_NE(key, recordData, 2);
				}
				else
				{
					StorageManager.storeDataObject_NE(key, recordData, 0);
				}

				// The cache points at the updated array, so later loadCenterData calls see the
				// change without reading storage.
				m_cachedCenterDataWidgetId = widgetId;
				m_cachedCenterData = centerData;
			}

			//remove stored feeds if any
			if (userCategory != null)
			{
				// After the lock is released, this deletes the stored first page of every feed in
				// the new category and then empties the headline LRU, so pages cached before the
				// change are fetched again.
				object[] userFeeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
				if (userFeeds != null && userFeeds.Length != 0)
				{
					int length = userFeeds.Length;
					while (length-- > 0)
					{
						object[] userFeed = (object[])userFeeds[length];
						String feedURL = (String)userFeed[IDX_FEED_URL];
						String key = Util.buildString(RMS_FEED_KEY, new object[] { feedURL });
						StorageManager.deleteCacheObject_NE(key);
					}
				}
			}
			if (m_cachedHeadlines != null)
				m_cachedHeadlines.clear();
		}

		private void storeFeedData(string widgetId, String feedURL, J2ME.Integer offset, object[] feedData, bool propagateUpdate)
		{
			// Every page goes into the headline LRU. Only page 0 with a non-null item array is
			// also stored under the feed URL; getFeedData falls back to that record after the LRU
			// has evicted the page.
			String key = Util.buildString(HEADLINES_KEY, new object[] { widgetId, feedURL, offset });
			lock (sm_syncObj)
			{
				if (m_cachedHeadlines == null)
				{
					m_cachedHeadlines = new LRUCache(MAX_CACHED_HEADLINE_PAGES);
				}
				m_cachedHeadlines.put(key, feedData);

				object[] itemArray = (object[])feedData[IDX_FEED_ITEMS];
				if (itemArray != null)
				{
					if (offset.intValue() == 0)
					{
						key = Util.buildString(RMS_FEED_KEY, new object[] { feedURL });
						StorageManager.storeCacheObject_NE(key, feedData, 2);
					}

					// With propagateUpdate, the page is merged back into the matching user feed
					// and watchlist feed, so the center overview shows the newest items without a
					// separate fetch.
					if (propagateUpdate)
					{
						// try to find feed in userCategory and update it
						object[] centerData = loadCenterData(widgetId);
						if (centerData != null)
						{
							object[] userCategory = (object[])centerData[IDX_CENTER_DATA_USER_CATEGORY];
							if (userCategory != null)
							{
								object[] userFeeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
								if (userFeeds != null)
								{
									for (int i = 0; i < userFeeds.Length; i++)
									{
										object[] userFeed = (object[])userFeeds[i];
										object[] oldFastItems = (object[])userFeed[IDX_FEED_ITEMS];
										if (feedURL.Equals(userFeed[IDX_FEED_URL]))
										{
											// just these fields are relevant on NewsCenter
											bool feedHasBeenUpdated = false;
											// The feed counts as updated when the new page is
											// empty, when the cached entry has no items, or when
											// the first items' timestamps (index 3) differ.
											// Example: an old first item at 1000 and a new first
											// item at 1200 replace the entry's items.
											if (itemArray.Length == 0)
											{
												feedHasBeenUpdated = true;
											}
											else if (oldFastItems != null && oldFastItems.Length != 0)
											{
												object[] newItem = (object[])itemArray[0];
												object[] oldItem = (object[])oldFastItems[0];

												J2ME.Long newTs = (J2ME.Long)newItem[3];
												J2ME.Long oldTs = (J2ME.Long)oldItem[3];

												if (!Util.isEqual(newTs, oldTs))
												{
													feedHasBeenUpdated = true;
												}
											}
											else
											{
												feedHasBeenUpdated = true;
											}
											if (feedHasBeenUpdated)
											{
												// The user feed keeps at most two fast items: a
												// 30-item page becomes a two-element array, and a
												// one-item page stays at one item.
												Object[]fastItems = new Object[Math.Min(2, itemArray.Length)];
												J2ME.System.arraycopy(itemArray, 0, fastItems, 0, fastItems.Length);
												userFeed[IDX_FEED_ITEMS] = fastItems;
												userFeed[IDX_FEED_TIMESTAMP] = feedData[IDX_FEED_TIMESTAMP];
												userFeed[IDX_FEED_COUNT] = feedData[IDX_FEED_COUNT];
												userFeed[IDX_FEED_TOTAL] = feedData[IDX_FEED_TOTAL];
												// This re-stores the whole user category for every
												// changed feed. It also clears the headline LRU
												// cache and stored first pages, so this page is put
												// back afterwards.
												storeCenterDataUserCategory(widgetId, userCategory, null, UPDATE_TIMESTAMP);
												if (offset.intValue() == 0)
												{
													StorageManager.storeCacheObject_NE(Util.buildString(RMS_FEED_KEY, new object[] { feedURL }), feedData, 2);
												}
												m_cachedHeadlines.put(Util.buildString(HEADLINES_KEY, new object[] { widgetId, feedURL, offset }), feedData);
											}
										}
									}
								}
							}
							// also try to find feed in watchlistCategory and update it
							userCategory = (object[])centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
							if (userCategory != null)
							{
								object[] userFeeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
								if (userFeeds != null)
								{
									for (int i = 0; i < userFeeds.Length; i++)
									{
										object[] userFeed = (object[])userFeeds[i];
										// Watchlist feeds take only timestamp, count and total,
										// never items. The category is re-stored only when the
										// timestamp differs, and the loop stops at the first URL
										// match.
										if (feedURL.Equals(userFeed[IDX_FEED_URL]))
										{
											// just these fields are relevant on NewsCenter
											if (!Util.isEqual(userFeed[IDX_FEED_TIMESTAMP], feedData[IDX_FEED_TIMESTAMP]))
											{
												userFeed[IDX_FEED_TIMESTAMP] = feedData[IDX_FEED_TIMESTAMP];
												userFeed[IDX_FEED_COUNT] = feedData[IDX_FEED_COUNT];
												userFeed[IDX_FEED_TOTAL] = feedData[IDX_FEED_TOTAL];
												storeCenterDataWatchlistCategory(widgetId, userCategory);
											}
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// cached rms/memory data
		private object[] loadCatalogueDataCategories(string widgetId)
		{
			lock (sm_syncObj)
			{
				// Same one-entry pattern as loadCenterData. A stored record whose length is not
				// two is deleted and treated as missing, so getCatalogueCategories then queues a
				// fetch.
				if (widgetId.Equals(m_cachedCatalogueDataWidgetId))
					return m_cachedCatalogueData;

				String key = Util.buildString(RMS_CATALOGUE_CATEGORIES_KEY, new object[] { widgetId });
				object[] result = (object[])StorageManager.getDataObject_NE(key);
				if (result != null && result.Length != ARRAY_LENGTH_CATALOGUE_CATEGORIES)
				{
					// discard invalid cached data
					StorageManager.deleteDataObject_NE(key);
					result = null;
				}

				m_cachedCatalogueData = result;
				m_cachedCatalogueDataWidgetId = widgetId;
				return m_cachedCatalogueData;
			}
		}

		private void storeCatalogueDataCategories(string widgetId, Object[]catalogue)
		{
			String key = Util.buildString(RMS_CATALOGUE_CATEGORIES_KEY, new object[] { widgetId });
			Object[]data = new Object[ARRAY_LENGTH_CATALOGUE_CATEGORIES];
			// Catalogue timestamps are stored in seconds (currentTimeMillis()/1000), while center
			// data uses millisecond timestamps.
			data[IDX_CATALOGUE_CATEGORIES_TIMESTAMP] = new J2ME.Long(J2ME.System.currentTimeMillis()/1000);
			data[IDX_CATALOGUE_CATEGORIES_DATA] = catalogue;

			lock (sm_syncObj)
			{
				StorageManager.storeDataObject_NE(key, data, 0);
				m_cachedCatalogueData = data;
				m_cachedCatalogueDataWidgetId = widgetId;
			}
		}

		public virtual void removeCatalogueDataMyYahoo(string widgetId)
		{
			String key;
			lock (sm_syncObj)
			{
				// The key uses the special catalogue category constant as both name and source,
				// the same key loadCatalogueDataFeeds builds for that category's feed list. The
				// in-memory category list is dropped only when it belongs to widgetId.
				key = Util.buildString(RMS_CATALOGUE_FEEDS_KEY, new object[] {CATALOGUE_CATEGORY_MYYAHOO, CATALOGUE_CATEGORY_MYYAHOO});
				StorageManager.deleteCacheObject_NE(key);
				if (widgetId.Equals(m_cachedCatalogueDataWidgetId))
				{
					m_cachedCatalogueData = null;
					m_cachedCatalogueDataWidgetId = null;
				}
			}
		}

		private object[] loadCatalogueDataFeeds(string name, string source)
		{
			// Feed lists are not kept in memory. Each call reads the cache store and discards a
			// record that does not have the two-slot { timestamp, feeds } shape.
			String key = Util.buildString(RMS_CATALOGUE_FEEDS_KEY, new object[] {name, source});
			object[] result = (object[])StorageManager.getCacheObject_NE(key);
			if (result != null && result.Length != ARRAY_LENGTH_CATALOGUE_FEEDS)
			{
				// discard invalid cached data
				StorageManager.deleteCacheObject_NE(key);
				result = null;
			}
			return result;
		}

		private void storeCatalogueDataFeeds(string name, string source, object[] feeds)
		{
			// Writes { seconds timestamp, feeds } under the category name and source;
			// getCatalogueFeeds checks that timestamp against a refresh interval given in seconds.
			String key = Util.buildString(RMS_CATALOGUE_FEEDS_KEY, new object[] {name, source});
			Object[]data = new Object[ARRAY_LENGTH_CATALOGUE_FEEDS];
			data[IDX_CATALOGUE_FEEDS_TIMESTAMP] = new J2ME.Long(J2ME.System.currentTimeMillis()/1000);
			data[IDX_CATALOGUE_FEEDS_DATA] = feeds;
			StorageManager.storeCacheObject_NE(key, data, 1);
		}

		public override void stateChanged(Ticket ticket, int status)
		{
			// Status 2 is ignored, and nothing is queued while an initial-data job is still
			// running. Status 1 resets every widget: its watchlist record and watchlist pages are
			// deleted, and both panel and watchlist data are requested. Otherwise only widgets
			// with no center data get both requests, and widgets lacking only a watchlist category
			// get the watchlist request.
			if (status != 2 && !m_getInitialDataRunning)
			{
				bool resetPanel = status == 1;
				Vector widgetsNeedingPanelData = new Vector();
				Vector widgetsNeedingWatchlistData = new Vector();
				Hashtable widgets = listNewsWidgets();
				Enumeration keys = widgets.keys();
				while (keys.hasMoreElements())
				{
					string id = (string)keys.nextElement();
					Object[]centerData = loadCenterData(id);
					if (resetPanel || centerData == null)
					{
						String key = Util.buildString(RMS_WATCHLIST_KEY, new object[] { id });
						StorageManager.deleteDataObject_NE(key);
						// Removes the watchlist pages from the LRU and the stored first pages, but
						// only when the LRU already exists.
						deleteWatchlistFeedsAndHeadlines(id);
						widgetsNeedingWatchlistData.addElement(id);
						widgetsNeedingPanelData.addElement(id);
					}
					else
					{
						Object[]watchlistCategoryData = (Object[])centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
						if (watchlistCategoryData == null)
						{
							widgetsNeedingWatchlistData.addElement(id);
						}
					}
				}
				if (widgetsNeedingPanelData.size() != 0 || widgetsNeedingWatchlistData.size() != 0)
				{
					// Both id lists go into one job, so a single request covers every widget;
					// __getInitialData answers the ticket when it finishes.
					String[] panels = new String[widgetsNeedingPanelData.size()];
					String[] watchlists = new String[widgetsNeedingWatchlistData.size()];
					widgetsNeedingPanelData.CopyTo(panels);
					widgetsNeedingWatchlistData.CopyTo(watchlists);
					m_getInitialDataRunning = true; // addNonCancelableJob() accepts one job per state change
					addNonCancelableJob(this, ticket, METHOD_GET_INITIAL_DATA, new object[] { panels, watchlists });
				}
			}
			// The ticket is answered here only when Ticket.NETWORK is clear. Otherwise it is left for the
			// queued job to return.
			if ((ticket.flags & Ticket.NETWORK) == 0)
			{
				returnTicket(ticket, 0, null);
			}
		}

		/// <param name="ticket"> (optional) the ticket for asynchronous requests;
		/// the request returns (PayloadUnavailableException) immediately, if the data needs to be refreshed but the ticket is null </param>
		/// <param name="withTimeCheck"> to enable the timestamp check </param>
		/// <returns> Object[] with entries { Long timestamp, Object[] watchlistData, Long timestamp, Object[] userData, Boolean hasUnparsedFeeds }
		/// watchlistData entries { String id, String title, ImageItem image, String type, Object[] items }
		/// Item is Headline OR Feed
		/// Headline entries  { String id, String title, String subtitle, Long timestamp, Object[] linkData, ImageItem image, String type }
		/// Feed entries      { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </returns>
		public virtual object[] getOverview(Ticket ticket, string widgetId, bool withTimeCheck)
		{
			// The result is built first from placeholders (zero timestamps, empty eight-slot
			// categories, flag TRUE), so the caller gets a five-slot array even when nothing is
			// cached and a full refresh has been queued.
			object[] centerData = new object[ARRAY_LENGTH_CENTER_DATA];
			centerData[0] = new J2ME.Long(0);
			centerData[1] = new Object[ARRAY_LENGTH_CATEGORY];
			centerData[2] = new J2ME.Long(0);
			centerData[3] = new Object[ARRAY_LENGTH_CATEGORY];
			centerData[4] = J2ME.Boolean.TRUE;
			object[] cachedCenterData = loadCenterData(widgetId);

			if (cachedCenterData != null && cachedCenterData.Length == ARRAY_LENGTH_CENTER_DATA)
			{
				object[] watchlistCategory = (object[])cachedCenterData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
				object[] userCategory = (object[])cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY];
				J2ME.Long centerTimestamp = (J2ME.Long)cachedCenterData[IDX_CENTER_DATA_USER_TIMESTAMP];
				J2ME.Long watchlistTimestamp = (J2ME.Long)cachedCenterData[IDX_CENTER_DATA_WATCHLIST_TIMESTAMP];

				// Three levels: refreshForSure queues a job that also fetches the watchlist
				// section, fastItemsMissing queues one without it, and emptyCategory hides the
				// user category's items from this call's result.
				bool refreshForSure = false;
				bool fastItemsMissing = false;
				bool emptyCategory = false;

				if (userCategory == null || userCategory.Length != ARRAY_LENGTH_CATEGORY)
				{
					refreshForSure = true;
				}
				else if (watchlistCategory == null || watchlistCategory.Length != ARRAY_LENGTH_CATEGORY)
				{
					refreshForSure = true;
				}
				else if (!J2ME.Boolean.FALSE.Equals(cachedCenterData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE]))
				{
					// A flag that is anything other than Boolean.FALSE, null included, counts as
					// missing fast items.
					fastItemsMissing = true;
				}

				if (userCategory != null)
				{
					object[] userFeeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
					if (userFeeds != null)
					{
						for (int i = 0; i < userFeeds.Length; i++)
						{
							object[] userFeed = (object[])userFeeds[i];
							if (userFeed != null && userFeed[IDX_FEED_ITEMS] == null)
							{
								fastItemsMissing = true;
							}
						}
					}
				}

				// A connection period of -1 turns off the time checks, so stale data is shown
				// without a refresh unless something else is missing.
				if (RallaLin.s_rallalin.getOnlineConnectionPeriod() == -1)
				{
					withTimeCheck = false;
				}

				// always refresh on time-out
				if (withTimeCheck)
				{
					// Example: a period of 30 gives 30*60*1000 = 1,800,000 ms. A user timestamp
					// older than that, or a null one, counts as expired: its items are withheld
					// and a fast-item refresh is queued.
					if (centerTimestamp == null || (centerTimestamp.longValue() + RallaLin.s_rallalin.getOnlineConnectionPeriod() * 60 * 1000) < J2ME.System.currentTimeMillis())
					{
						emptyCategory = true;
						fastItemsMissing = true;
						cachedCenterData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE] = J2ME.Boolean.TRUE;
					}
					// The watchlist side expires after 604800 * 1000 = 604,800,000 ms, which is
					// one week.
					if (watchlistTimestamp == null || ((watchlistTimestamp.longValue() + UPDATE_FREQUENCY_WATCHLIST_DATA * 1000L) < J2ME.System.currentTimeMillis()))
					{
						refreshForSure = true;
					}
				}

				if (refreshForSure)
				{
					cachedCenterData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE] = J2ME.Boolean.TRUE;
					// The element at index 1 decides whether the watchlist section is fetched.
					// processJob passes indexes 1 and 3 to __autoUpdateCenter and does not read
					// index 2.
					addJobToQueue(ticket, this, METHOD_AUTO_UPDATE_CENTER, new object[] { widgetId, J2ME.Boolean.TRUE, J2ME.Boolean.TRUE, J2ME.Boolean.TRUE });
				}
				else if (fastItemsMissing)
				{
					addJobToQueue(ticket, this, METHOD_AUTO_UPDATE_CENTER, new object[] { widgetId, J2ME.Boolean.FALSE, J2ME.Boolean.TRUE, J2ME.Boolean.TRUE });
				}

				centerData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE] = cachedCenterData[IDX_CENTER_DATA_ONLY_FIRST_FEED_AVAILABLE];
				centerData[IDX_CENTER_DATA_USER_TIMESTAMP] = centerTimestamp;
				centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY] = watchlistCategory;

				if (userCategory != null)
				{
					if (!emptyCategory && userCategory[IDX_CATEGORY_ITEMS] != null)
					{
						centerData[IDX_CENTER_DATA_USER_CATEGORY] = userCategory;
					}
					else
					{
						// force this temporarily, although most likely not kept in mem (would invalidate cached data otherwise)
						Object[]d = new object[ARRAY_LENGTH_CATEGORY];
						// The copy is shallow: only its items slot is nulled, so the cached
						// category keeps its feeds for the refresh job.
						J2ME.System.arraycopy(userCategory, 0, d, 0, ARRAY_LENGTH_CATEGORY);
						d[IDX_CATEGORY_ITEMS] = null;
						centerData[IDX_CENTER_DATA_USER_CATEGORY] = d;
					}
				}
			}
			else
			{
				// Nothing usable is cached, or the cached array has the wrong length, so a full
				// refresh is queued and the placeholders are returned.
				addJobToQueue(ticket, this, METHOD_AUTO_UPDATE_CENTER, new object[] { widgetId, J2ME.Boolean.TRUE, J2ME.Boolean.TRUE, J2ME.Boolean.TRUE });
			}
			return centerData;
		}

		/// <summary>
		/// Just stores the updated category result in rms.
		/// </summary>
		private void storeCenterData(string widgetId, object[] overview, int timestampAction)
		{
			// A null overview is ignored. The user side is stored only when the category and its
			// items are non-null, with the only-first-feed flag set to FALSE. The watchlist side
			// is stored whenever its category is non-null.
			if (overview == null)
			{
				return;
			}
			object[] index = (object[])overview[IDX_CENTER_DATA_USER_CATEGORY];
			if (index != null)
			{
				J2ME.Boolean onlyFirstFeed = J2ME.Boolean.FALSE;
				object[] feeds = (object[])index[IDX_CATEGORY_ITEMS];
				if (feeds != null)
				{
					storeCenterDataUserCategory(widgetId, index, onlyFirstFeed, timestampAction);
				}
			}
			object[] watchlist = (object[])overview[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
			if (watchlist != null)
			{
				storeCenterDataWatchlistCategory(widgetId, watchlist);
			}
		}

		/// <param name="ticket"> (optional) the ticket for asynchronous requests;
		///  the request returns (PayloadUnavailableException) immediately, if the data needs to be refreshed but the ticket is null </param>
		/// <param name="feedURL"> </param>
		/// <param name="offset"> </param>
		/// <param name="limitByCenterData"> evaluates if the first cached item matches with the last item of the new one
		/// 
		/// </param>
		/// <returns> Object[] feed OR <code>null</code>
		/// Feed entries { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </returns>
		public virtual object[] getFeedData(Ticket ticket, string widgetId, string feedURL, int offset, bool limitByCenterData)
		{
			// Pages hold 30 items, and offsets must be multiples of 30: 0, 30 and 60 are accepted,
			// while 45 throws ArgumentException.
			if (offset % 30 != 0)
				throw new System.ArgumentException("invalid offset");

			object[] feedData = null;
			String key;

			// Lookup order: the headline LRU; then, for page 0 only, the stored first page; then
			// the user category's entry for this feed, which holds at most two fast items.
			key = Util.buildString(HEADLINES_KEY, new object[] { widgetId, feedURL, J2ME.Integer.ToString(offset) });
			bool refreshWasPossible = false;
			lock (sm_syncObj)
			{
				if (m_cachedHeadlines != null)
				{
					feedData = (object[])m_cachedHeadlines.get(key);
				}
				if (feedData == null && offset == 0)
				{
					String rmsKey = Util.buildString(RMS_FEED_KEY, new object[] { feedURL });
					object[] result = (object[])StorageManager.getCacheObject_NE(rmsKey);
					if (result != null)
					{
						feedData = result;
						if (m_cachedHeadlines == null)
						{
							m_cachedHeadlines = new LRUCache(MAX_CACHED_HEADLINE_PAGES);
						}
						m_cachedHeadlines.put(key, feedData);
					}
					if (feedData == null)
					{
						// Set whenever page 0 was found in neither the LRU nor storage, so a
						// refresh is queued even when the center-data fallback returns something.
						refreshWasPossible = true;
						object[] centerData = loadCenterData(widgetId);
						if (centerData != null)
						{
							Object[]userCategory = (Object[])centerData[IDX_CENTER_DATA_USER_CATEGORY];
							if (userCategory != null)
							{
								object[] userFeeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
								if (userFeeds != null)
								{
									int length = userFeeds.Length;
									while (length-- > 0)
									{
										object[] userFeed = (object[])userFeeds[length];
										if (feedURL.Equals(userFeed[IDX_FEED_URL]))
										{
											// partially outdated = better than nothing
											feedData = userFeed;
										}
									}
								}
							}
						}
					}
				}
			}
			// A page past its IDX_FEED_EXPIRES time is still returned, but a refresh is also
			// queued.
			bool refresh = refreshWasPossible || feedData == null;
			if (feedData != null)
			{
				J2ME.Long expires = (J2ME.Long)feedData[IDX_FEED_EXPIRES];
				if ((expires != null) && (J2ME.System.currentTimeMillis() > expires.longValue()))
				{
					refresh = true;
				}
			}
			// Without a ticket nothing is queued, which lets addTopic, removeTopic and the request
			// builders read cached pages without starting a fetch. Bit 1024 of the ticket flags is
			// cleared before queuing.
			if (refresh && ticket != null)
			{
				ticket.flags &= ~1024;
				// Index 5 is a null placeholder that __addServiceRequestGetFeed overwrites with
				// the computed start id for processServiceResponse to read.
				addJobToQueue(ticket, this, METHOD_GET_FEED_DATA, new object[] { widgetId, feedURL, J2ME.Integer.valueOf(offset), limitByCenterData ? J2ME.Boolean.TRUE : J2ME.Boolean.FALSE, J2ME.Boolean.FALSE, null });
			}
			return feedData;
		}

		/// <returns> Object[] article { String id, String title, String subtitle, ImageItem image, String body, Long timestamp, Object[] linkData } </returns>
		public virtual object[] getArticleData(Ticket ticket, string widgetId, string feedURL, string articleID)
		{
			// A full article comes from the article LRU, or from the article last persisted for
			// this widget when both the feed URL and the id match. Otherwise a fetch is queued and
			// the method returns a partial article built from headlines, or null.
			object[] result = null;
			String key = Util.buildString(ARTICLES_KEY, new object[] { feedURL, articleID });
			lock (sm_syncObj)
			{
				if (m_cachedArticles != null)
				{
					object[] articleData = (object[])m_cachedArticles.get(key);
					if (articleData != null)
					{
						return articleData;
					}
				}
				key = Util.buildString(RMS_LAST_ARTICLE, new object[] { widgetId });
				object[] lastArticle = (object[])StorageManager.getCacheObject_NE(key);
				if (lastArticle != null && Util.isEqual(lastArticle[0], feedURL) && Util.isEqual(lastArticle[1], articleID))
				{
					return (Object[])lastArticle[2];
				}
			}
			// The ticket must not be null here, because it is dereferenced without a check.
			ticket.flags &= ~1024;
			addJobToQueue(ticket, this, METHOD_GET_ARTICLE_DATA, new object[] { feedURL, articleID });
			object[] feed = new object[ARRAY_LENGTH_FEED];
			feed[IDX_FEED_URL] = feedURL;
			// A feed array that holds only the URL is enough, since findFeedInCenterData matches
			// on IDX_FEED_URL alone.
			object[] data = findFeedInCenterData(widgetId, feed);
			if (data != null)
			{
				object[] items = (object[])data[IDX_FEED_ITEMS];
				result = searchArticle(articleID, items);
				// it's OK to return NULL
			}
			if (result == null && m_cachedHeadlines != null)
			{
				// Walks the cached pages at offsets 0, 30, 60 and so on, and stops at the first
				// missing page or the first match. Example: with pages 0 and 30 cached and the
				// article on neither, the walk stops when page 60 is missing.
				bool more = true;
				int offset = 0;
				while (more)
				{
					key = Util.buildString(HEADLINES_KEY, new object[]{widgetId, feedURL, J2ME.Integer.ToString(offset)});
					data = (object[]) m_cachedHeadlines.get(key);
					if (data == null)
					{
						// reached end of cached data
						more = false;
					}
					else
					{
						object[] items = (object[]) data[IDX_FEED_ITEMS];
						result = searchArticle(articleID, items);
						if (result != null)
						{
							// end of search
							more = false;
						}
					}
					offset += 30;
				}
			}
			return result;
		}

		public virtual void persistArticle(string widgetId, string feedURL, object[] article)
		{
			// Keeps one article per widget as { feedURL, article id, article }; getArticleData
			// returns it when both the URL and the id match.
			String key = Util.buildString(RMS_LAST_ARTICLE, new object[] { widgetId });
			StorageManager.storeCacheObject_NE(key, new object[] { feedURL, article[IDX_ARTICLE_ID], article }, 2);
		}

		private object[] searchArticle(string articleID, object[] itemArray)
		{
			// Null items are skipped, and the first headline with a matching id wins.
			object[] result = null;
			if (itemArray != null)
			{
				for (int i = 0; i < itemArray.Length; i++)
				{
					object[] item = (object[]) itemArray[i];
					if (item != null && articleID.Equals(item[IDX_HEADLINE_ID]))
					{
						result = new object[ARRAY_LENGTH_ARTICLE];
						result[IDX_ARTICLE_ID] = item[IDX_HEADLINE_ID];
						result[IDX_ARTICLE_TITLE] = item[IDX_HEADLINE_TITLE];
						result[IDX_ARTICLE_TIMESTAMP] = item[IDX_HEADLINE_TIMESTAMP];
						result[IDX_ARTICLE_IMAGE] = item[IDX_HEADLINE_IMAGE];
						break;
					}
				}
			}
			return result;
		}

		///<returns> Object[][] all categories; each entry has type Object[] { String title, String identifier, String feedURL, Object[] items }
		/// return null if nothing is cached and no ticket provided  </returns>
		/// <param name="ticket"> (optional) </param>
		public virtual object[] getCatalogueCategories(Ticket ticket, string widgetId)
		{
			// Stored categories are served with no age check. Only a missing or invalid record
			// queues METHOD_GET_CATALOGUE_CATEGORIES and returns null.
			object[] rmsCategories = loadCatalogueDataCategories(widgetId);

			object[] catalogue = null;

			if (rmsCategories == null)
			{
				addJobToQueue(ticket, this, METHOD_GET_CATALOGUE_CATEGORIES, new object[] {widgetId});
			}
			else
			{
				catalogue = (object[])rmsCategories[IDX_CATALOGUE_CATEGORIES_DATA];
			}
			return catalogue;
		}

		/// <param name="ticket"> (optional) </param>
		/// <returns> Object[] feeds </returns>
		public virtual object[] getCatalogueFeeds(Ticket ticket, string widgetId, object[] category, bool forceRefresh)
		{
			String name = (String) category[IDX_CATEGORY_NAME];
			String source = (String) category[IDX_CATEGORY_SOURCE];

			object[] rmsFeeds = loadCatalogueDataFeeds(name, source);
			object[] feeds = null;

			// Feeds of the special catalogue source refresh after one day, all others after seven
			// days. A missing or expired record, or forceRefresh, returns null and queues a fetch.
			int refreshFrequence = UPDATE_FREQUENCY_CATALOGUE_FEEDS;
			if (CATALOGUE_CATEGORY_MYYAHOO.Equals(source))
			{
				refreshFrequence = UPDATE_FREQUENCE_CATALOGUE_MYYAHOO;
			}

			if (rmsFeeds != null && !forceRefresh && !Util.checkAge((J2ME.Long) rmsFeeds[IDX_CATALOGUE_FEEDS_TIMESTAMP], refreshFrequence))
			{
				feeds = (Object[])rmsFeeds[IDX_CATALOGUE_FEEDS_DATA];
			}
			if (feeds == null)
			{
				addJobToQueue(ticket, this, METHOD_GET_CATALOGUE_FEEDS, new object[] { widgetId, name, source });
			}
			return feeds;
		}

		public virtual void addTopic(Ticket ticket, string widgetId, object[] topic)
		{
			// The topic is applied to the cached watchlist page first, so the change shows at
			// once. A non-cancelable server job is then queued with the watchlist URL, so it can
			// fetch the watchlist and that page again.
			String watchlistURL = null;

			object[] centerData = loadCenterData(widgetId);
			object[] storedWatchlistCategory = null;
			if (centerData != null)
			{
				storedWatchlistCategory = (object[])centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
				if (storedWatchlistCategory != null)
				{
					object[] watchlistFeeds = (object[])storedWatchlistCategory[IDX_CATEGORY_ITEMS];
					if (watchlistFeeds != null)
					{
						// The backward scan reassigns on every editable feed, so when there are
						// several, the one at the lowest index is used.
						int length = watchlistFeeds.Length;
						while (length-- > 0)
						{
							object[] feed = (object[])watchlistFeeds[length];
							if (getFeedIsEditableWatchlist(feed))
							{
								watchlistURL = (String)feed[IDX_FEED_URL];
							}
						}
					}
				}
			}

			if (watchlistURL != null)
			{
				// Read with a null ticket so that no fetch is queued; only a cached page can be
				// edited locally.
				object[] watchlistFeedData = getFeedData(null, widgetId, watchlistURL, 0, false);
				if (watchlistFeedData != null)
				{
					// The total is raised before the page is checked, so it also grows when the
					// page already holds 30 items and no headline is appended. Example: total 5
					// with 5 items becomes total 6 with 6 items.
					int count = ((J2ME.Integer)watchlistFeedData[IDX_FEED_TOTAL]).intValue();
					count++;
					watchlistFeedData[IDX_FEED_TOTAL] = J2ME.Integer.valueOf(count);
					object[] itemArray = (object[])watchlistFeedData[IDX_FEED_ITEMS];
					if (itemArray != null && itemArray.Length < 30)
					{
						String title = (String)topic[IDX_TOPIC_TITLE];
						String data = (String)topic[IDX_TOPIC_DATA];
						String type = (String)topic[IDX_TOPIC_TYPE];

						int length = itemArray.Length;
						while (length-- > 0)
						{
							object[] headline = (object[])itemArray[length];
							object[] link = (object[])headline[IDX_HEADLINE_LINK];
							if (link != null)
							{
								String linkData = (String)link[IDX_LINK_URL];
								String linkVerb = (String)link[IDX_LINK_TYPE];
								// A headline whose link data and type both match means the topic
								// is already present. The method then returns without changing the
								// cached pages, the category or the server.
								if (Util.isEqual(data, linkData) && Util.isEqual(type, linkVerb))
								{
									// topic is already in watchlist
									return;
								}
							}
						}
						object[] newLink = new object[ARRAY_LENGTH_LINK];
						newLink[IDX_LINK_TYPE] = type;
						newLink[IDX_LINK_URL] = data;
						object[] newHeadline = new object[ARRAY_LENGTH_HEADLINE];
						newHeadline[IDX_HEADLINE_ID] = data;
						newHeadline[IDX_HEADLINE_TITLE] = title;
						newHeadline[IDX_HEADLINE_LINK] = newLink;
						newHeadline[IDX_HEADLINE_TYPE] = "watchlist/item";
						// The new headline goes at the end: a 4-item page becomes 5 items with the
						// topic at index 4.
						object[] newWatchlist = new object[itemArray.Length + 1];
						newWatchlist[itemArray.Length] = newHeadline;
						J2ME.System.arraycopy(itemArray, 0, newWatchlist, 0, itemArray.Length);
						watchlistFeedData[IDX_FEED_ITEMS] = newWatchlist;
						// Setting the expiry to now makes the page count as expired on the next
						// getFeedData call, so it is fetched from the server again.
						watchlistFeedData[IDX_FEED_EXPIRES] = new J2ME.Long(J2ME.System.currentTimeMillis());
					}
					if (m_cachedHeadlines != null)
					{
						// Drops every cached page whose key contains the watchlist URL text, later
						// pages included, because their offsets shift by the new item.
						foreach (string cachedKey in m_cachedHeadlines.getKeys())
						{
							if (cachedKey.IndexOf(watchlistURL) != -1)
							{
								m_cachedHeadlines.remove(cachedKey);
							}
						}
					}

					// Stored without propagation; the watchlist category's total is updated
					// explicitly below instead.
					storeFeedData(widgetId, watchlistURL, J2ME.Integer.valueOf(0), watchlistFeedData, false);

					if (storedWatchlistCategory != null)
					{
						object[] watchlistFeeds = (object[])storedWatchlistCategory[IDX_CATEGORY_ITEMS];
						if (watchlistFeeds != null)
						{
							for (int i = 0; i < watchlistFeeds.Length; i++)
							{
								object[] feed = (object[])watchlistFeeds[i];
								if (watchlistURL.Equals(feed[IDX_FEED_URL]))
								{
									feed[IDX_FEED_TOTAL] = J2ME.Integer.valueOf(count);
								}
							}
							storeCenterDataWatchlistCategory(widgetId, storedWatchlistCategory);
						}
					}
				}
			}
			addNonCancelableJob(this, ticket, METHOD_ADD_TOPICS, new object[] { widgetId, topic, watchlistURL });
		}

		public virtual void removeTopic(Ticket ticket, string widgetId, string linkData, string linkType)
		{
			// Shaped like a topic with no title (type at 1, data at 2), which is the form
			// __addOrRemoveTopic serializes.
			object[] linkInfo = new object[3];
			linkInfo[2] = linkData;
			linkInfo[1] = linkType;

			String watchlistURL = null;

			object[] centerData = loadCenterData(widgetId);
			object[] storedWatchlistCategory = null;
			if (centerData != null)
			{
				storedWatchlistCategory = (object[])centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
				if (storedWatchlistCategory != null)
				{
					object[] watchlistFeeds = (object[])storedWatchlistCategory[IDX_CATEGORY_ITEMS];
					if (watchlistFeeds != null)
					{
						int length = watchlistFeeds.Length;
						while (length-- > 0)
						{
							object[] feed = (object[])watchlistFeeds[length];
							if (getFeedIsEditableWatchlist(feed))
							{
								watchlistURL = (String)feed[IDX_FEED_URL];
							}
						}
					}
				}
			}

			if (watchlistURL != null)
			{
				object[] watchlistFeedData = getFeedData(null, widgetId, watchlistURL, 0, false);
				if (watchlistFeedData != null)
				{
					int count = ((J2ME.Integer)watchlistFeedData[IDX_FEED_TOTAL]).intValue();
					// The total is kept from going below zero.
					if (count > 0)
					{
						count--;
					}
					watchlistFeedData[IDX_FEED_TOTAL] = J2ME.Integer.valueOf(count);
					object[] itemArray = (object[])watchlistFeedData[IDX_FEED_ITEMS];
					if (itemArray != null)
					{
						int length = itemArray.Length;
						while (length-- > 0)
						{
							object[] headline = (object[])itemArray[length];
							object[] link = (object[])headline[IDX_HEADLINE_LINK];
							if (link != null)
							{
								String type = (String)link[IDX_LINK_TYPE];
								String data = (String)link[IDX_LINK_URL];
								if (Util.isEqual(linkData, data) && Util.isEqual(linkType, type))
								{
									// Example: 5 items with a match at index 2 give a 4-item
									// array: items 0 and 1, then items 3 and 4 moved down one
									// place.
									object[] newWatchlist = new Object[itemArray.Length - 1];
									J2ME.System.arraycopy(itemArray, 0, newWatchlist, 0, length);
									J2ME.System.arraycopy(itemArray, length + 1, newWatchlist, length, itemArray.Length - length - 1);
									watchlistFeedData[IDX_FEED_ITEMS] = newWatchlist;
								}
							}
						}
					}
					if (m_cachedHeadlines != null)
					{
						foreach (string cachedKey in m_cachedHeadlines.getKeys())
						{
							if (cachedKey.IndexOf(watchlistURL) != -1)
							{
								m_cachedHeadlines.remove(cachedKey);
							}
						}
					}

					storeFeedData(widgetId, watchlistURL, J2ME.Integer.valueOf(0), watchlistFeedData, false);

					if (storedWatchlistCategory != null)
					{
						object[] watchlistFeeds = (object[])storedWatchlistCategory[IDX_CATEGORY_ITEMS];
						if (watchlistFeeds != null)
						{
							for (int i = 0; i < watchlistFeeds.Length; i++)
							{
								object[] feed = (object[])watchlistFeeds[i];
								if (watchlistURL.Equals(feed[IDX_FEED_URL]))
								{
									feed[IDX_FEED_TOTAL] = J2ME.Integer.valueOf(count);
								}
							}
							storeCenterDataWatchlistCategory(widgetId, storedWatchlistCategory);
						}
					}
				}
			}
			addNonCancelableJob(this, ticket, METHOD_REMOVE_TOPICS, new object[] { widgetId, linkInfo, watchlistURL });
		}

		/// <param name="feedURL"> </param>
		/// <param name="feedTitle"> </param>
		/// <param name="widgetId"> </param>
		public virtual void addFeed(Ticket ticket, string widgetId, string feedTitle, string feedURL)
		{
			// Adds the feed to the cached user category at once, keeping its timestamp, then
			// queues the server command. The new entry has no items, so getOverview will ask for
			// its fast items.
			object[] cachedCenterData = loadCenterData(widgetId);

			Object[]cachedUserCategory = null;
			if (cachedCenterData != null && cachedCenterData.Length == ARRAY_LENGTH_CENTER_DATA)
			{
				cachedUserCategory = (Object[])cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY];
			}
			if (cachedUserCategory != null)
			{
				object[] feed = new object[ARRAY_LENGTH_FEED];
				feed[IDX_FEED_URL] = feedURL;
				feed[IDX_FEED_TITLE] = feedTitle;
				feed[IDX_FEED_DESCRIPTION] = ""; // not used
				object[] source = new object[ARRAY_LENGTH_CATEGORY];
				// addRemoveEntities edits the cached category only when its name and source equal
				// these, so the user category must be named after widgetId.
				source[IDX_CATEGORY_NAME] = widgetId;
				source[IDX_CATEGORY_SOURCE] = SOURCE_USER;
				source[IDX_CATEGORY_ITEMS] = new object[]{feed};

				lock (sm_syncObj){
					addRemoveEntities(cachedUserCategory, source, true);
					storeCenterDataUserCategory(widgetId, cachedUserCategory, null, KEEP_TIMESTAMP);
				}
			}
			addJobToQueue(ticket, this, METHOD_ADD_FEED, new object[] { widgetId, feedURL });
		}

		/// <param name="feedURL"> </param>
		/// <param name="widgetId"> </param>
		public virtual void removeFeed(Ticket ticket, string widgetId, string feedURL)
		{
			// Mirrors addFeed, but removes by URL and queues a non-cancelable job; the title
			// fields are placeholders because only the URL is matched.
			object[] cachedCenterData = loadCenterData(widgetId);

			Object[]cachedUserCategory = null;
			if (cachedCenterData != null && cachedCenterData.Length == ARRAY_LENGTH_CENTER_DATA)
			{
				cachedUserCategory = (Object[])cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY];
			}
			if (cachedUserCategory != null)
			{
				object[] feed = new object[ARRAY_LENGTH_FEED];
				feed[IDX_FEED_URL] = feedURL;
				feed[IDX_FEED_TITLE] = ""; // not used
				feed[IDX_FEED_DESCRIPTION] = ""; // not used
				object[] source = new object[ARRAY_LENGTH_CATEGORY];
				source[IDX_CATEGORY_NAME] = widgetId;
				source[IDX_CATEGORY_SOURCE] = SOURCE_USER;
				source[IDX_CATEGORY_ITEMS] = new object[]{feed};

				lock (sm_syncObj){
					addRemoveEntities(cachedUserCategory, source, false);
					storeCenterDataUserCategory(widgetId, cachedUserCategory, null, KEEP_TIMESTAMP);
				}
			}
			addNonCancelableJob(this, ticket, METHOD_REMOVE_FEED, new object[] { widgetId, feedURL });
		}

		public virtual void updateFeeds(Ticket ticket, string widgetId, object[] feeds)
		{
			// A null or empty list returns at once, without storing or queuing anything.
			if (feeds == null || feeds.Length < 1)
			{
				return;
			}
			// Rebuilds the user feed list in the given order, reusing cached entries found by URL
			// so their fast items are kept. An unknown feed is taken from the argument itself with
			// its items set to null, which changes the caller's array.
			object[] cachedFeeds = new object[feeds.Length];
			for (int i = 0; i < feeds.Length; i++)
			{
				object[] feed = (object[]) feeds[i];
				object[] cachedFeed = findFeedInCenterData(widgetId, feed);
				if (cachedFeed == null)
				{
					// the trick is that the client HAS to know about this difference,
					// as it doesn't load&decode the whole category previously
					cachedFeed = feed;
					cachedFeed[IDX_FEED_ITEMS] = null;
				}
				cachedFeeds[i] = cachedFeed;
			}
			object[] cachedCenterData = loadCenterData(widgetId);
			if (cachedCenterData != null)
			{
				object[] userCategory = (object[])cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY];
				userCategory[IDX_CATEGORY_ITEMS] = cachedFeeds;
				storeCenterDataUserCategory(widgetId, userCategory, null, KEEP_TIMESTAMP);
			}
			// The server job gets the original feeds array; __updateFeeds serializes only their
			// URLs.
			addJobToQueue(ticket, this, METHOD_UPDATE_FEEDS, new object[] { widgetId, feeds });
		} 

		/// <param name="identifiers"> comma-delimited </param>
		/// <param name="data"> </param>
		/// <returns> Object[] { Vector idsWatchlistContains, Vector watchlists }
		/// idsWatchlistContains contains a list of all identifiers
		/// watchlist is an index array containing indices for identifiers
		/// { String id, String title, String feedURL, Object[] items }
		/// { String TYPE, String DATA } </returns>
		public static Object[]getWatchlistInfo(String identifiers, String data)
		{
			// Each configured widget whose watchlist id list (config index 10) contains one of the
			// comma-separated identifiers is checked for stored watchlist data. A stale record
			// also queues a refresh under a new ticket.
			Vector data2 = new Vector();
			if (RallaLin.s_rallalin != null)
				RallaLin.s_rallalin.appCfgMgr.getPanelData(0, data2);
			string[] ids = Util.split(identifiers, ',');
			Vector containedIdentifiers = new Vector(2, 2);
			Vector noDataItems = new Vector(2, 2);
			if (data2.size() > 0)
			{
				int widgetCnt = data2.size();
				while (widgetCnt-- > 0)
				{
					object[] widget = (object[])data2.elementAt(widgetCnt);
					string widgetId = (string)widget[3];
					Vector includedWatchlists = (Vector)widget[10];
					int idsCnt = ids.Length;
					while (idsCnt-- > 0)
					{
						if (includedWatchlists.contains(ids[idsCnt]))
						{
							String key = Util.buildString(RMS_WATCHLIST_KEY, new object[] { widgetId });
							object[] watchlistStore = (object[])StorageManager.getDataObject_NE(key);
							Vector containedCategories = null;
							J2ME.Long timestamp = null;
							if (watchlistStore != null && watchlistStore.Length == ARRAY_LENGTH_WATCHLIST_RMS)
							{
								containedCategories = (Vector)watchlistStore[IDX_WATCHLIST_RMS_ITEMS];
								timestamp = (J2ME.Long)watchlistStore[IDX_WATCHLIST_RMS_TIMESTAMP];
							}
							// The record timestamp is in seconds (processFetchWatchlistResponse
							// stores currentTimeMillis()/1000), the same unit as
							// UPDATE_FREQUENCY_WATCHLIST.
							if (Util.checkAge(timestamp, UPDATE_FREQUENCY_WATCHLIST))
							{
								// stored watchlist is too old
								addNonCancelableJob(getInstance(true), Ticket.getTicket(0), METHOD_REFRESH_WATCHLIST, new object[] { widgetId });
							}
							// Widgets whose stored ids include data add their title (config index
							// 2). The others add { widgetId, title, config index 0 } to the second
							// list.
							if (containedCategories != null && containedCategories.contains(data))
							{
								// complete data exists in store
								containedIdentifiers.addElement(widget[2]);
							}
							else
							{
                                noDataItems.addElement(new object[] { widgetId, widget[2], widget[0] });
							}
							// Only the first matching identifier is considered for each widget.
							break;
						}
					}
				}
			}
			containedIdentifiers.trimToSize();
			noDataItems.trimToSize();
			object[]result = { containedIdentifiers, noDataItems };
			return result;
		}

		public override byte[] addServiceRequest(Ticket job)
		{
			// Only article and feed-page jobs build a standalone request here; any other job id
			// gets null.
			object[] jobParams = job.jobParams;
			switch (job.jobID)
			{
				case METHOD_GET_ARTICLE_DATA:
					return __addServiceRequestGetArticle(job, (String) jobParams[0], (String) jobParams[1]);

				case METHOD_GET_FEED_DATA:
					return __addServiceRequestGetFeed(job, (String) jobParams[0], (String) jobParams[1], (J2ME.Integer) jobParams[2], (J2ME.Boolean) jobParams[3], (J2ME.Boolean) jobParams[4]);
				default:
					return null;
			}
		}

		public override void processServiceResponse(Ticket job, String version, InputStream response)
		{
			if (job == null)
			{
				return;
			}
			// A null job is ignored, and a missing response answers the ticket with status 3.
			if (response == null)
			{
				returnTicket(job, 3, null);
				return;
			}
			object[] jobParams = job.jobParams;
			WbxmlParser serviceParser = new WbxmlParser();
			serviceParser.setInput(response, "UTF-8");
			switch (job.jobID)
			{
			default:
					return;
			case METHOD_GET_ARTICLE_DATA:
					__processServiceResponseGetArticle(job, serviceParser, (String)jobParams[0], (String)jobParams[1]);
					return;
			case METHOD_GET_FEED_DATA:
					// Index 5 holds the start id written by __addServiceRequestGetFeed, and index
					// 4 holds the propagate flag.
					__processServiceResponseGetFeed(job, serviceParser, (String)jobParams[0], (String)jobParams[1], (J2ME.Integer)jobParams[2], (String)jobParams[5], (J2ME.Boolean)jobParams[4]);
					return;
			}
		}

		private byte[] __addServiceRequestGetArticle(Ticket job, String feedURL, String articleID)
		{
			// Builds one query naming the feed URL and the article id; the final endTag before
			// endDocument closes the element that startQuery opened.
			ByteArrayOutputStream request = new ByteArrayOutputStream(1024);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(request, "UTF-8");
			serializer.startDocument("UTF-8", null);
			startQuery(1543, serializer);
			// feed URI
			serializer.startTag(7691);
			serializer.stringTag(7713, feedURL);
			serializer.endTag();
			// article ID
			serializer.startTag(7708);
				serializer.startTag(7697);
				serializer.stringTag(7694, articleID);
				serializer.endTag();
			serializer.endTag();
			serializer.startTag(7685);
			serializer.stringTag(7697, "1");
			serializer.endTag();
			serializer.endTag();
			serializer.endDocument();
			serializer.flush();
			return request.toByteArray();
		}

		private void __processServiceResponseGetArticle(Ticket job, WbxmlParser serviceParser, String feedURL, String articleID)
		{
			object[] result = null;
			// Loops until a feed is parsed or the document ends. Elements 7681 and 7701 are
			// entered rather than skipped, so the feed nested inside them is reached.
			while (result == null)
			{
				int parserEvent = nextHandleErrors(serviceParser);
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					int tag = serviceParser.getName();
					switch (tag)
					{
						case 7681:
						continue;
						case 7701:
						continue;
						case 7691:
						// fullItems true makes parseTagFeed read the feed's items as full articles
						// (parseTagArticle) rather than headlines.
						result = parseTagFeed(serviceParser, true);
						continue;
						default:
						serviceParser.skipCurrentTag();
						continue;
					}
				}
			}
			// Status stays 11 when no feed was parsed. It becomes 0 when exactly one article came
			// back and was cached under the key getArticleData reads, and 4 for any other item
			// count.
			int status = 11;
			// result can be NULL if status is OK
			if (result != null)
			{
				object[] itemArray = (object[])result[IDX_FEED_ITEMS];

				if (itemArray != null && itemArray.Length == 1)
				{
					object[] item = (object[])itemArray[0];
					String key;
					key = Util.buildString(ARTICLES_KEY, new object[] {feedURL, articleID});
					lock (sm_syncObj)
					{
						if (m_cachedArticles == null)
						{
							m_cachedArticles = new LRUCache(MAX_CACHED_ARTICLES);
						}
						m_cachedArticles.put(key, item);
					}
					status = 0;
				}
				else
				{
					status = 4;
				}
			}
			returnTicket(job, status, null);
		}

		private byte[] __addServiceRequestGetFeed(Ticket job, String widgetId, String feedURL, J2ME.Integer offset, J2ME.Boolean limitByCenterData, J2ME.Boolean propagateUpdate)
		{
			// With limitByCenterData, a start id anchors the page. For page 0 it is the id of the
			// first fast item stored for this feed in the user category; for later pages it is the
			// id of the last item on the previous cached page. Without a match it stays null and
			// plain offset paging is used.
			String startId = null;

			if (J2ME.Boolean.TRUE.Equals(limitByCenterData))
			{
				int requestedOffset = offset.intValue();
				if (requestedOffset == 0)
				{
					object[] centerData = loadCenterData(widgetId);
					if (centerData != null)
					{
						Object[]userCategory = (Object[])centerData[IDX_CENTER_DATA_USER_CATEGORY];
						if (userCategory != null)
						{
							object[] feeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
							if (feeds != null)
							{
								int length = feeds.Length;
								while (startId == null && length-- > 0)
								{
									object[] feed = (object[])feeds[length];
									if (feedURL.Equals(feed[IDX_FEED_URL]))
									{
										// just these fields are relevant on NewsCenter
										Object[]items = (Object[])feed[IDX_FEED_ITEMS];
										if (items != null && items.Length != 0)
										{
											object[] item = (object[])items[0];
											if (item != null)
											{
												String stationID = (String)item[0];
												startId = stationID;
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Reads the previous page from the cache with a null ticket, so nothing is
					// queued. Example: offset 60 looks at the page at 30.
					object[] centerData = getFeedData(null, widgetId, feedURL, requestedOffset - 30, false);
					if (centerData != null)
					{
						Object[]items = (Object[])centerData[IDX_FEED_ITEMS];
						if (items != null && items.Length != 0)
						{
							Object[]item = (Object[])items[items.Length - 1];
							if (item != null)
							{
								String stationID = (String)item[0];
								startId = stationID;
							}
						}
					}
				}
			}

			// Saved in the job so that processServiceResponse can pass it to
			// processFetchFeedDataResponse, which drops the anchor item on later pages.
			job.jobParams[5] = startId;

			ByteArrayOutputStream request = new ByteArrayOutputStream(1024);
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(request, "UTF-8");
			serializer.startDocument("UTF-8", null);
			buildFetchFeedDataQuery(serializer, widgetId, feedURL, offset, startId);
			serializer.endDocument();
			serializer.flush();
			return request.toByteArray();
		}

		private void __processServiceResponseGetFeed(Ticket job, WbxmlParser serviceParser, String widgetId, String feedURL, J2ME.Integer offset, String startId, J2ME.Boolean propagateUpdate)
		{
			bool feedHandled = processFetchFeedDataResponse(serviceParser, widgetId, feedURL, offset, startId, propagateUpdate.booleanValue());
			if (feedHandled)
			{
				returnTicket(job, 0, null);
			}
			else
			{
				returnTicket(job, 4, null);
			}
		}

		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
			// The command values 1549 and 1550 select topic add or remove, and 1545 and 1546
			// select feed add or remove. extractCommands sorts the server's reply by the same four
			// values.
			switch (job)
			{
			case METHOD_GET_INITIAL_DATA:
				__getInitialData(ticket, serializer, parser, (string[]) params_Renamed[0], (string[]) params_Renamed[1], http);
				return;

			case METHOD_AUTO_UPDATE_CENTER:
				__autoUpdateCenter(ticket, serializer, parser, (string) params_Renamed[0], (J2ME.Boolean) params_Renamed[1], (J2ME.Boolean) params_Renamed[3], http);
				return;

			case METHOD_GET_CATALOGUE_CATEGORIES:
				__getCatalogueCategories(ticket, serializer, parser, (string) params_Renamed[0], http);
				return;

			case METHOD_GET_CATALOGUE_FEEDS:
				__getCatalogueFeeds(ticket, serializer, parser, (string) params_Renamed[0], (string) params_Renamed[1], (string) params_Renamed[2], http);
				return;

			case METHOD_REFRESH_WATCHLIST:
				__refreshWatchlist(ticket, serializer, parser, (string) params_Renamed[0], http);
				return;

			case METHOD_ADD_TOPICS:
				__addOrRemoveTopic(ticket, serializer, parser, 1549, (string) params_Renamed[0], (object[]) params_Renamed[1], (string) params_Renamed[2], http);
				return;

			case METHOD_REMOVE_TOPICS:
				__addOrRemoveTopic(ticket, serializer, parser, 1550, (string) params_Renamed[0], (object[]) params_Renamed[1], (string) params_Renamed[2], http);
				return;

			case METHOD_ADD_FEED:
				__addOrRemoveFeed(ticket, serializer, parser, 1545, (string) params_Renamed[0], (string) params_Renamed[1], http);
				return;

			case METHOD_REMOVE_FEED:
				__addOrRemoveFeed(ticket, serializer, parser, 1546, (string) params_Renamed[0], (string) params_Renamed[1], http);
				return;

			case METHOD_UPDATE_FEEDS:
				// reverts non-committed changes in user profile
				__updateFeeds(ticket, serializer, parser, (string) params_Renamed[0], (object[]) params_Renamed[1], http);
				return;
			}
		}

		private void __getInitialData(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, string[] widgetsNeedingPanelData, string[] widgetsNeedingWatchlistData, YHttp http)
		{
			// All panel queries, then a watchlist-feeds and watchlist query pair for each
			// watchlist widget, go into one request. The reply sections are read back in exactly
			// that order and direction.
			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				int count = System.Math.Max(widgetsNeedingPanelData.Length, widgetsNeedingWatchlistData.Length);
				LRUCache panelDataRequested = new LRUCache(count);
				int panelIterator = widgetsNeedingPanelData.Length;
				while (panelIterator-- > 0)
				{
					buildFetchPanelHeadlinesQuery(serializer, widgetsNeedingPanelData[panelIterator], null);
					panelDataRequested.put(widgetsNeedingPanelData[panelIterator], widgetsNeedingPanelData[panelIterator]);
				}
				int watchlistIterator = widgetsNeedingWatchlistData.Length;
				while (watchlistIterator-- > 0)
				{
					buildFetchWatchlistFeedsQuery(serializer, widgetsNeedingWatchlistData[watchlistIterator]);
					buildFetchWatchlistQuery(serializer, widgetsNeedingWatchlistData[watchlistIterator]);
					if (panelDataRequested.get(widgetsNeedingWatchlistData[watchlistIterator]) == null)
					{
						panelDataRequested.put(widgetsNeedingWatchlistData[watchlistIterator], widgetsNeedingWatchlistData[watchlistIterator]);
					}
				}
				// Closes the outermost open element; each build helper has already closed the
				// query element that startQuery opened.
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				panelIterator = widgetsNeedingPanelData.Length;
				while (panelIterator-- > 0)
				{
					processFetchPanelHeadlinesResponse(parser, widgetsNeedingPanelData[panelIterator], true);
				}
				watchlistIterator = widgetsNeedingWatchlistData.Length;
				while (watchlistIterator-- > 0)
				{
					processFetchWatchlistFeedsResponse(parser, widgetsNeedingWatchlistData[watchlistIterator]);
					processFetchWatchlistResponse(parser, widgetsNeedingWatchlistData[watchlistIterator]);
				}
				returnTicket(ticket, 0, null);
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
				// Cleared even when the request or the parsing throws, so a failed run does not
				// block later state changes.
				m_getInitialDataRunning = false;
			}
		}

		private void __autoUpdateCenter(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, String widgetId, J2ME.Boolean fetchWatchlistSection, J2ME.Boolean fetchCompleteUserCategory, YHttp http)
		{
			// When fetchCompleteUserCategory is true, or no user feeds are cached, the full user
			// category is fetched. Otherwise the request asks only for category changes since its
			// timestamp, plus the headlines of each expired or empty feed.
			bool newCenter = true;

			object[] cachedCenterData = loadCenterData(widgetId);
			object[] storedCatalogueCategory = null;
			object[] storedCatalogueFeeds = null;

			int cachedCount = 0;
			int fetchedCount = 0;

			///////////////////////////
			// usercategory is set?  //
			///////////////////////////
			if (!fetchCompleteUserCategory.booleanValue() && cachedCenterData != null && cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY] != null)
			{
				storedCatalogueCategory = (Object[])cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY];
				storedCatalogueFeeds = (object[])storedCatalogueCategory[IDX_CATEGORY_ITEMS];

				if (storedCatalogueFeeds != null)
				{
					newCenter = false;
					cachedCount = storedCatalogueFeeds.Length;
				}
			}

			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				if (J2ME.Boolean.TRUE.Equals(fetchWatchlistSection))
				{
					buildFetchWatchlistFeedsQuery(serializer, widgetId);
				}
				// fetch new userData
				if (newCenter)
				{
					///////////////////////////////////////////////////////
					// shortened version just retrieving headline feeds  //
					///////////////////////////////////////////////////////
					buildFetchCenterHeadlinesQuery(serializer, widgetId, false, null);
				}
				else
				{
					J2ME.Long timestamp = (J2ME.Long)storedCatalogueCategory[IDX_CATEGORY_TIMESTAMP];
					buildFetchCenterHeadlinesQuery(serializer, widgetId, true, timestamp);
					// fetch single feed headlines
					long currentTimeMillis = J2ME.System.currentTimeMillis();
                    for (int i = 0; i < cachedCount; i++)
					{
						object[] feed = (object[])storedCatalogueFeeds[i];
						if (feed != null)
						{
							// A feed with no expiry gets now - 1, so it counts as expired and its
							// headlines are requested.
							J2ME.Long fastItemsExpires = (J2ME.Long)feed[IDX_FEED_EXPIRES];
							if (fastItemsExpires == null)
							{
								fastItemsExpires = new J2ME.Long(currentTimeMillis-1);
							}
							if (currentTimeMillis > fastItemsExpires.longValue() || feed[IDX_FEED_ITEMS] == null)
							{
								buildFetchFeedHeadlinesQuery(serializer, widgetId, feed, false);
								// fetchedCount must equal the number of feed queries written,
								// because the reply loop reads exactly that many feed sections.
								fetchedCount++;
							}
						}
					}
				}
				serializer.endTag();
				serializer.endDocument();

				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");

				// Sections are read in the order they were written: watchlist feeds, center
				// headlines, then each feed's headlines.
				if (J2ME.Boolean.TRUE.Equals(fetchWatchlistSection))
				{
					processFetchWatchlistFeedsResponse(parser, widgetId);
				}

				if (newCenter)
				{
					processFetchCenterHeadlinesResponse(parser, widgetId, true);
				}
				else
				{
					bool updatedSomeFeeds = false;
					bool userCategory2Updated = false;
					object[] fullFetchedCategory = processFetchCenterHeadlinesResponse(parser, widgetId, false);

					if (fullFetchedCategory != null)
					{
						// Merged into the cached category object. When feeds were added, the user
						// timestamp is reset to 0, so the next time-checked getOverview refreshes
						// again.
						userCategory2Updated = mergeUserCategoryFeeds(storedCatalogueCategory, fullFetchedCategory);

						if (userCategory2Updated)
						{
							storeCenterData(widgetId, cachedCenterData, RESET_TIMESTAMP);
						}
					}
					for (int i = 0; i < fetchedCount; i++)
					{
						processFetchFeedHeadlinesQuery(parser, widgetId);
					}
					// When the merge changed nothing, the user timestamp is set to now, which
					// marks the center as fresh.
					if (storedCatalogueCategory != null && !updatedSomeFeeds && !userCategory2Updated)
					{
						storeCenterData(widgetId, cachedCenterData, UPDATE_TIMESTAMP);
					}
				}
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
			// Runs after the finally block, so it is skipped when the request or the parsing
			// throws.
			returnTicket(ticket, 0, null);
		}

		private void __getFeedData(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, String widgetId, String feedURL, J2ME.Integer offset, J2ME.Boolean limitByPanelOrCenterData, J2ME.Boolean propagateUpdate, YHttp http)
		{
			// Uses the same start-id rule as __addServiceRequestGetFeed, but also sends the
			// request and parses the reply within this one call.
			String startId = null;

			if (J2ME.Boolean.TRUE.Equals(limitByPanelOrCenterData))
			{
				int requestedOffset = offset.intValue();
				if (requestedOffset == 0)
				{
					object[] centerData = loadCenterData(widgetId);
					if (centerData != null)
					{
						Object[]userCategory = (Object[])centerData[IDX_CENTER_DATA_USER_CATEGORY];
						if (userCategory != null)
						{
							object[] feeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
							if (feeds != null)
							{
								int length = feeds.Length;
								while (startId == null && length-- > 0)
								{
									object[] feed = (object[])feeds[length];
									if (feedURL.Equals(feed[IDX_FEED_URL]))
									{
										// just these fields are relevant on NewsCenter
										object[] items = (object[])feed[IDX_FEED_ITEMS];
										if (items != null && items.Length != 0)
										{
											object[] item = (object[])items[0];
											if (item != null)
											{
												String stationID = (String)item[0];
												startId = stationID;
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					object[] data = getFeedData(null, widgetId, feedURL, requestedOffset - 30, false);
					if (data != null)
					{
						object[] items = (object[])data[IDX_FEED_ITEMS];
						if (items != null && items.Length != 0)
						{
							Object[]item = (Object[])items[items.Length - 1];
							if (item != null)
							{
								String stationID = (String)item[0];
								startId = stationID;
							}
						}
					}
				}
			}

			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				buildFetchFeedDataQuery(serializer, widgetId, feedURL, offset, startId);
				serializer.endTag();
				serializer.endDocument();

				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				bool feedHandled = processFetchFeedDataResponse(parser, widgetId, feedURL, offset, startId, propagateUpdate.booleanValue());
				if (feedHandled)
				{
					returnTicket(ticket, 0, null);
				}
				else
				{
					returnTicket(ticket, 4, null);
				}
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
		}

		private void __getCatalogueCategories(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, String widgetId, YHttp http)
		{
			// Fetches and stores the category list. The ticket is answered with 0 even when no
			// category came back, and an empty list is stored then.
			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				buildFetchCatalogueCategoriesQuery(serializer, widgetId);
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				processFetchCatalogueCategoriesResponse(parser, widgetId);
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
			returnTicket(ticket, 0, null);
		}

		private void __getCatalogueFeeds(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, String widgetId, String categoryName, String categorySource, YHttp http)
		{
			// Finds the category in the cached catalogue to reuse its stored timestamp; a match
			// makes the request ask only for changes since that time.
			J2ME.Long feedsTimestamp = null;
			object[] cachedCategories = loadCatalogueDataCategories(widgetId);
			object[] currentCategory = null;
			object[] cachedCategory = null;
			if (cachedCategories != null)
			{
				cachedCategory = (Object[])cachedCategories[IDX_CATALOGUE_CATEGORIES_DATA];
				if (cachedCategory != null)
				{
					for (int i = 0; i < cachedCategory.Length; i++)
					{
						currentCategory = (Object[])cachedCategory[i];
						if (categoryName.Equals((string)currentCategory[IDX_CATEGORY_NAME]) && categorySource.Equals((string)currentCategory[IDX_CATEGORY_SOURCE]))
						{
							feedsTimestamp = (J2ME.Long) currentCategory[IDX_CATEGORY_TIMESTAMP];
							break;
						}
						currentCategory = null;
					}
				}
			}

			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				startQuery(1542, serializer);
				serializer.startTag(7687);
				serializer.stringTag(7704, categoryName);
				serializer.stringTag(7707, categorySource);
				serializer.stringTag(7696, RallaLin.s_rallalin_intl);
				serializer.endTag();
				serializer.startTag(7705);
				serializer.startTag(7691);
				serializer.emptyTag(7713);
				serializer.emptyTag(7711);
				serializer.emptyTag(7695);
				serializer.startTag(7690);
				serializer.attribute(1545, MAX_CHARS_FOR_DESCRIPTION);
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				if (feedsTimestamp != null)
				{
					// request updates only
					serializer.startTag(7721);
					serializer.startTag(7687);
					serializer.stringTag(7710, feedsTimestamp.ToString());
					serializer.endTag();
					serializer.endTag();
				}
				serializer.endTag();
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				// If the reply holds several categories, only the last one is kept.
				object[] feedsInCategory = null;
				while (true)
				{
					int parserEvent = parser.next();
					if (parserEvent == 1)
					{
						break;
					}
					if (parserEvent == 2)
					{
						int name = parser.getName();
						switch (name)
						{
							case 6:
								checkErrorCode(parser);
								break;
							case 1:
								processNotificationData(parser.findAttributeValueString(7));
								break;
							case 7681:
								break;
							case 7701:
								break;
							case 7687:
								feedsInCategory = parseTagCategory(parser, true, false, false);
								break;
							default:
								parser.skipCurrentTag();
								break;
						}
					}
				}
				// When no category came back, status is 10 if the full list was requested and 0 if
				// only changes were requested; the stored feeds stay as they are.
				if (feedsInCategory == null)
				{
					// no data, so result is up to date?
					if (feedsTimestamp == null)
					{
						returnTicket(ticket, 10, null);
					}
					else
					{
						returnTicket(ticket, 0, null);
					}
				}
				else
				{
					// The catalogue entry takes the reply's timestamp and the whole catalogue is
					// stored again, so the next fetch asks for changes since this reply.
					storeCatalogueDataFeeds(categoryName, categorySource, (object[])feedsInCategory[IDX_CATEGORY_ITEMS]);
					// currentCategory is the matching entry from the loop above, or null when no
					// category matched.
					if (currentCategory != null)
					{
						currentCategory[IDX_CATEGORY_TIMESTAMP] = feedsInCategory[IDX_CATEGORY_TIMESTAMP];
						storeCatalogueDataCategories(widgetId, cachedCategory);
					}
					returnTicket(ticket, 0, null);
				}
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
		}

		private void __refreshWatchlist(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, String widgetId, YHttp http)
		{
			// Clears the ticket listener, then fetches the watchlist record for the widget and
			// stores it.
			setTicketListener(null);

			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				buildFetchWatchlistQuery(serializer, widgetId);
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				processFetchWatchlistResponse(parser, widgetId);
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
		}

		private void __addOrRemoveTopic(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, int commandType, String widgetId, object[] topic, String watchlistURL, YHttp http)
		{
			// One request holds three parts in order: the batch command, a watchlist fetch and,
			// when a watchlist URL is known, page 0 of that feed. The reply is processed in the
			// same order, and the page is stored with propagation, which also updates the
			// watchlist entry in center data.
			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				startQuery(1536, serializer);
				// start a batch command
				serializer.startTag(7682);
				serializer.startTag(7683);
				serializer.attribute(1536, commandType);
				// specify a source which has to be modified
				serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_WATCHLIST);
				serializer.endTag();
				// provide a topic to be added/removed
				serializer.startTag(7714);
				if (topic[0] != null)
				{
					serializer.stringTag(7711, (String)topic[0]);
				}
				if (topic[1] != null)
				{
					serializer.stringTag(7712, (String)topic[1]);
				}
				if (topic[2] != null)
				{
					serializer.stringTag(7715, (String)topic[2]);
				}
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				// get watchlist
				buildFetchWatchlistQuery(serializer, widgetId);
				// get feeds in watchlist
				J2ME.Integer offset = J2ME.Integer.valueOf(0);
				if (watchlistURL != null)
				{
					buildFetchFeedDataQuery(serializer, widgetId, watchlistURL, offset, null);
				}
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				// process results
				bool result = processCommandsResponse(widgetId, parser);
				// if command successful, response must contain new watchlist data
				processFetchWatchlistResponse(parser, widgetId);
				// if command successful, response must contain new feeds in watchlist
				if (watchlistURL != null)
				{
					processFetchFeedDataResponse(parser, widgetId, watchlistURL, offset, null, true);
				}
				returnTicket(ticket, result ? 0 : 3, null);
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
		}

		private void __addOrRemoveFeed(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, int commandType, String widgetId, String feedURL, YHttp http)
		{
			// Sends a single add or remove command for one feed URL in the user source; the
			// reply's echoed commands are applied to the cached user category.
			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				startQuery(1536, serializer);
				// start a batch command
				serializer.startTag(7682);
				serializer.startTag(7683);
				serializer.attribute(1536, commandType);
				// specify a source which has to be modified
				serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_USER);
				serializer.endTag();
				// provide a feed to be added/removed
				serializer.startTag(7691);
				serializer.stringTag(7713, feedURL);
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				// process results
				bool result = processCommandsResponse(widgetId, parser);
				returnTicket(ticket, result ? 0 : 3, null);
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
		}

		private void __updateFeeds(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, String widgetId, object[] feeds, YHttp http)
		{
			// Sends command 1547, which lists the feeds in their new order by URL only.
			InputStream request = null;
			try
			{
				ByteArrayOutputStream outputStream = startRequest(serializer);
				startQuery(1536, serializer);
				// start a batch command
				serializer.startTag(7682);
				serializer.startTag(7683);
				serializer.attribute(1536, 1547);
				// specify a source which has to be modified
				serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_USER);
				serializer.endTag();
				// provide the feeds in their new order
				for (int i = 0; i < feeds.Length; i++)
				{
					object[] feed = (object[]) feeds[i];
					serializer.startTag(7691);
					serializer.stringTag(7713, (String)feed[IDX_FEED_URL]);
					serializer.endTag();
				}
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				serializer.endTag();
				serializer.endDocument();
				request = sendRequest(http, outputStream);
				parser.setInput(request, "UTF-8");
				// process results
				bool result = processCommandsResponse(widgetId, parser);
				returnTicket(ticket, result ? 0 : 3, null);
			}
			finally
			{
				if (request != null)
				{
					request.close();
				}
			}
		}

		private void buildFetchPanelHeadlinesQuery(WbxmlSerializer serializer, string widgetId, J2ME.Long categoryTimestamp)
		{
			// Asks for the widget's user category with headline and feed fields; a given category
			// timestamp appends a changes-only block. __getInitialData passes null, so the full
			// category is requested.
			startQuery(1543, serializer);

			// category
			serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_USER);
				serializer.stringTag(7696, RallaLin.s_rallalin_intl);
			serializer.endTag();
			serializer.startTag(7685);
				serializer.stringTag(7697, "2");
				serializer.stringTag(7691, "1");
			serializer.endTag();
			serializer.startTag(7705);
				// headline
				serializer.startTag(7697);
				serializer.emptyTag(7694);
				serializer.emptyTag(7711);
				serializer.emptyTag(7716);
				serializer.emptyTag(7710);
				serializer.emptyTag(7700);
				serializer.endTag();
				// feed
				serializer.startTag(7691);
				serializer.emptyTag(7713);
				serializer.emptyTag(7709);
				serializer.emptyTag(7711);
				serializer.emptyTag(7695);
				serializer.emptyTag(7685);
				serializer.startTag(7690);
				serializer.attribute(1545, MAX_CHARS_FOR_DESCRIPTION);
				serializer.endTag();
				serializer.endTag();
			serializer.endTag();

			// return changes only
			if (categoryTimestamp != null)
			{
				serializer.startTag(7721);
				serializer.startTag(7687);
				serializer.stringTag(7710, categoryTimestamp.ToString());
				serializer.endTag();
				serializer.endTag();
			}
			serializer.endTag();
		}

		private void processFetchPanelHeadlinesResponse(WbxmlParser parser, String widgetId, bool initFeedsInCategory)
		{
			// The category is parsed with a title required, empty feeds dropped and its timestamp
			// ignored. With initFeedsInCategory a category without feeds is still kept; without it
			// such a category is skipped. A stored result sets the only-first-feed flag to TRUE
			// and the user timestamp to now.
			object[] result = null;

			while (true)
			{
				int parserEvent = parser.next();
				int name = parser.getName();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7701:
							break;
						case 7687:
							object[] category = parseTagCategory(parser, true, true, true);
							if (category == null)
							{
								break;
							}
							// parseTagCategory does not return a category whose items slot is
							// null, so this branch does not change the result, which is assigned
							// below anyway.
							if (initFeedsInCategory && category[IDX_CATEGORY_ITEMS] == null)
							{
								category[IDX_CATEGORY_ITEMS] = new Object[0];
								result = category;
							}
							object[] feeds = (Object[])category[IDX_CATEGORY_ITEMS];
							if (feeds == null || feeds.Length <= 0)
							{
								if (!initFeedsInCategory)
								{
									break;
								}
							}
							result = category;
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (name == 7681)
					{
						break;
					}
				}
			}
			// result can be NULL if status is OK
			if (result != null)
			{
				storeCenterDataUserCategory(widgetId, result, J2ME.Boolean.TRUE, UPDATE_TIMESTAMP);
			}
		}

		private void buildFetchWatchlistFeedsQuery(WbxmlSerializer serializer, string widgetId)
		{
			// Requests the watchlist category's feeds, including field 7720, which parseTagFeed
			// reads as the expiry used to set IDX_FEED_EXPIRES.
			startQuery(1542, serializer);

			// category
			serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_WATCHLIST);
				serializer.stringTag(7696, RallaLin.s_rallalin_intl);
			serializer.endTag();
			serializer.startTag(7705);
				// feed
				serializer.startTag(7691);
				serializer.emptyTag(7713);
				serializer.emptyTag(7711);
				serializer.emptyTag(7695);
				serializer.emptyTag(7720);
				serializer.emptyTag(7685);
				serializer.endTag();
			serializer.endTag();
			serializer.endTag();
		}

		private void processFetchWatchlistFeedsResponse(WbxmlParser parser, String widgetId)
		{
			object[] result = null;
			while (true)
			{
				int parserEvent = parser.next();
				int name = parser.getName();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7701:
							break;
						case 7687:
							result = parseTagCategory(parser, true, false, false);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (name == 7681)
					{
						break;
					}
				}
			}
			// Stores whatever was parsed, null included when no category arrived; null sets the
			// watchlist side to null and rebuilds the entry points without watchlist states.
			storeCenterDataWatchlistCategory(widgetId, result);
		}

		private void buildFetchCenterHeadlinesQuery(WbxmlSerializer serializer, string widgetId, bool onlyFeeds, J2ME.Long categoryTimestamp)
		{
			// onlyFeeds sends 0 instead of 2 for tag 7699, leaves out the headline field list and
			// several feed fields, and may add a changes-only block with the category timestamp.
			startQuery(1543, serializer);
			// category
			serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_USER);
				serializer.stringTag(7696, RallaLin.s_rallalin_intl);
			serializer.endTag();
			serializer.startTag(7685);
			if (onlyFeeds)
			{
				serializer.stringTag(7699, J2ME.Integer.ToString(0));
			}
			else
			{
				serializer.stringTag(7699, J2ME.Integer.ToString(2));
			}
			serializer.endTag();
			serializer.startTag(7705);
			if (!onlyFeeds)
			{
				// headline
				serializer.startTag(7697);
				serializer.emptyTag(7694);
				serializer.emptyTag(7711);
				serializer.emptyTag(7710);
				serializer.emptyTag(7700);
				serializer.endTag();
			}
				// feed
				serializer.startTag(7691);
				serializer.emptyTag(7713);
				serializer.emptyTag(7709);
				serializer.emptyTag(7711);
			if (!onlyFeeds)
			{
				serializer.emptyTag(7710);
				serializer.emptyTag(7720);
				serializer.emptyTag(7695);
			}
				serializer.emptyTag(7685);
				serializer.endTag();
			serializer.endTag();
			if (onlyFeeds && categoryTimestamp != null)
			{
				// return changes only
				serializer.startTag(7721);
				serializer.startTag(7687);
				serializer.stringTag(7710, categoryTimestamp.ToString());
				serializer.endTag();
				serializer.endTag();
			}
			serializer.endTag();
		}

		private void buildFetchFeedHeadlinesQuery(WbxmlSerializer serializer, string widgetId, object[] feed, bool panelFeed)
		{
			// panelFeed adds field 7695 to the headline fields requested. The changes-only block
			// below is always written, using the feed's own timestamp.
			startQuery(1543, serializer);
			serializer.startTag(7691);
			//{ String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total }
			serializer.stringTag(7713, (String)feed[IDX_FEED_URL]);
			serializer.endTag();
			serializer.startTag(7685);
				serializer.stringTag(7699, J2ME.Integer.ToString(2));
			serializer.endTag();
			serializer.startTag(7705);
				serializer.startTag(7697);
				serializer.emptyTag(7694);
				serializer.emptyTag(7711);
				serializer.emptyTag(7710);
				serializer.emptyTag(7700);
				if (panelFeed)
				{
					serializer.emptyTag(7695);
				}
				serializer.endTag();
				serializer.startTag(7691);
				serializer.emptyTag(7713);
				serializer.emptyTag(7709);
				serializer.emptyTag(7710);
				serializer.emptyTag(7720);
				serializer.emptyTag(7711);
				serializer.emptyTag(7695);
				serializer.emptyTag(7685);
				serializer.endTag();
			serializer.endTag();
			// return changes only
			serializer.startTag(7721);
			serializer.startTag(7691);
			J2ME.Long timestamp;
			// A feed without a timestamp sends 0, so it asks for everything since 0.
			if (feed[IDX_FEED_TIMESTAMP] == null)
			{
				timestamp = new J2ME.Long(0);
			}
			else
			{
				timestamp = (J2ME.Long)feed[IDX_FEED_TIMESTAMP];
			}
			serializer.stringTag(7710, timestamp.ToString());
			serializer.endTag();
			serializer.endTag();
			serializer.endTag();
		}

		/// <returns> <code>true</code> if a feed has been received and stored </returns>
		private bool processFetchFeedHeadlinesQuery(WbxmlParser parser, string widgetId)
		{
			// Reads each feed section up to the closing 7681 and stores it as page 0 with
			// propagation, which copies its first two items into the matching user feed.
			bool requestSucceeded = false;
			object[] result1 = null;
			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7701:
							break;
						case 7691:
							result1 = parseTagFeed(parser, false);
							if (result1 == null)
							{
								break;
							}
							String url = (String)result1[IDX_FEED_URL];
							storeFeedData(widgetId, url, J2ME.Integer.valueOf(0), result1, true);
							requestSucceeded = true;
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7681)
					{
						break;
					}
				}
			}
			return requestSucceeded;
		}

		private object[] processFetchCenterHeadlinesResponse(WbxmlParser parser, String widgetId, bool storeNewCategory)
		{
			// Keeps the last valid category parsed. It is stored as the user category only when
			// storeNewCategory is true; otherwise it is returned for the caller to merge.
			object[] result = null;

			while (true)
			{
				int parserEvent = nextHandleErrors(parser);
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					switch (name)
					{
						case 6:
						// continue inside the switch restarts the while loop; tags 6 and 1 are
						// passed over here without checkErrorCode or processNotificationData.
						continue;
						case 1:
						continue;
						case 7681:
						continue;
						case 7701:
						continue;
						case 7687:
						object[] category = parseTagCategory(parser, true, false, false);
						if (category == null)
						{
							continue;
						}
						result = category;
						continue;
						default:
						parser.skipCurrentTag();
						continue;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7681)
					{
						break;
					}
				}
			}
			if (result != null)
			{
				if (storeNewCategory)
				{
					storeCenterDataUserCategory(widgetId, result, J2ME.Boolean.FALSE, UPDATE_TIMESTAMP);
				}
			}
			return result;
		}

		private void buildFetchFeedDataQuery(WbxmlSerializer serializer, string widgetId, string feedURL, J2ME.Integer offset, string startId)
		{
			// Paging uses either an anchor or an offset. With a start id, 30 items are requested
			// on page 0 and 31 on later pages, the extra one being the anchor that
			// processFetchFeedDataResponse drops. Without one, the offset itself is sent with a
			// count of 30; with neither, no paging part is written.
			startQuery(1543, serializer);

			serializer.startTag(7691);
			serializer.stringTag(7713, feedURL);
			serializer.endTag();
			if (startId != null)
			{
				// headline
				serializer.startTag(7708);
					serializer.startTag(7697);
				serializer.stringTag(7694, startId);
				serializer.endTag();
				serializer.endTag();
				// paging parameters
				if (offset.intValue() == 0)
				{
					// start id of previous page: first element
					serializer.startTag(7685);
						serializer.stringTag(7699, J2ME.Integer.ToString(30));
					serializer.endTag();
				}
				else
				{
					// start id of previous page: second element
					serializer.startTag(7685);
						serializer.stringTag(7699, J2ME.Integer.ToString(31));
					serializer.endTag();
				}
			}
			else if (offset != null)
			{
				// paging parameters
				serializer.startTag(7708);
				serializer.stringTag(7698, offset.ToString());
				serializer.endTag();
				serializer.startTag(7685);
				serializer.stringTag(7699, J2ME.Integer.ToString(30));
				serializer.endTag();
			}
				// requested fields
				serializer.startTag(7705);
				serializer.startTag(7697);
				serializer.emptyTag(7694);
				serializer.emptyTag(7711);
				serializer.emptyTag(7716);
				serializer.emptyTag(7710);
				serializer.emptyTag(7695);
				serializer.emptyTag(7700);
				serializer.endTag();
				serializer.startTag(7691);
				serializer.emptyTag(7713);
				serializer.emptyTag(7709);
				serializer.emptyTag(7710);
				// Field 7720 is requested only for feeds in the cached watchlist category, so only
				// their replies are asked to carry the expiry that parseTagFeed turns into
				// IDX_FEED_EXPIRES.
				if (isWatchlistFeed(widgetId, feedURL))
				{
					serializer.emptyTag(7720);
				}
				serializer.emptyTag(7711);
				serializer.emptyTag(7695);
				serializer.emptyTag(7685);
				serializer.startTag(7690);
				serializer.attribute(1545, MAX_CHARS_FOR_DESCRIPTION);
				serializer.endTag();
				serializer.endTag();
			serializer.endTag();
			serializer.endTag();
		}

		/// <summary>
		/// doesn't check wether the feed's data has changed
		/// </summary>
		/// <returns> <code>true</code> if the content of feedData is valid </returns>
		private bool processFetchFeedDataResponse(WbxmlParser parser, string widgetId, string feedURL, J2ME.Integer offset, string startId, bool propagateUpdates)
		{
			// Keeps the last feed parsed, stores it through storeFeedData, and reports whether any
			// feed arrived.
			object[] result = null;
			while (true)
			{
				int parserEvent = parser.next();
				int name = parser.getName();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7701:
							break;
						case 7691:
							result = parseTagFeed(parser, false);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (name == 7681)
					{
						break;
					}
				}
			}
			if (result != null)
			{
				// strip out special flag
				if (startId != null && offset.intValue() != 0)
				{
					// On anchored later pages the first item is the anchor from the previous page,
					// so it is removed and the total is shifted. Example: offset 30 with 31 items
					// returned leaves 30, and a server total of 25 becomes 25 + 30 - 1 = 54.
					object[] items = (object[])result[IDX_FEED_ITEMS];
					if (items != null)
					{
						if (items.Length > 1)
						{
							// strip out first, too
							object[] temp = new object[items.Length - 1];
							J2ME.System.arraycopy(items, 1, temp, 0, items.Length - 1);
							result[IDX_FEED_ITEMS] = temp;
						}
						else
						{
							result[IDX_FEED_ITEMS] = new Object[0];
						}
					}
					J2ME.Integer total = (J2ME.Integer)result[IDX_FEED_TOTAL];
					if (total != null)
					{
						result[IDX_FEED_TOTAL] = J2ME.Integer.valueOf(total.intValue() + offset.intValue() - 1);
					}
				}
				storeFeedData(widgetId, feedURL, offset, result, propagateUpdates);
			}
			return result != null;
		}

		private void buildFetchCatalogueCategoriesQuery(WbxmlSerializer serializer, string widgetId)
		{
			// Asks only for the list of catalogue categories for the widget; their feeds are
			// fetched one category at a time by __getCatalogueFeeds.
			startQuery(1541, serializer);

			serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_CATALOGUE);
				serializer.stringTag(7696, RallaLin.s_rallalin_intl);
			serializer.endTag();
			serializer.endTag();
		}

		private void processFetchCatalogueCategoriesResponse(WbxmlParser parser, string widgetId)
		{
			// Collects every valid category until the closing 7701. Items and timestamps are
			// cleared, so __getCatalogueFeeds finds no timestamp and asks for the full feed list
			// the first time.
			Vector data = new Vector(2, 2);

			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7701:
							break;
						case 7687:
							object[] category = parseTagCategory(parser, true, false, false);
							if (category == null)
							{
								break;
							}
							// all categories are equal; load will set them differently
							category[IDX_CATEGORY_ITEMS] = null;
							category[IDX_CATEGORY_TIMESTAMP] = null;
							data.addElement(category);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7701)
					{
						break;
					}
				}
			}
			object[] categories = new object[data.size()];
			data.CopyTo(categories);
			storeCatalogueDataCategories(widgetId, categories);
		}

		private bool processCommandsResponse(String widgetId, WbxmlParser parser)
		{
			// Reads the reply's echoed batch commands through extractCommands and, under the lock,
			// applies them to the cached user category.
			Vector[] commands = null;
			while (true)
			{
				int parserEvent = parser.next();
				int name = parser.getName();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7682:
							commands = extractCommands(parser);
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (name == 7681)
					{
						break;
					}
				}
			}
			// Feed additions and removals (commands[0] and [1]) are applied to the cached user
			// category, which is then stored with its timestamp kept; the topic lists in
			// commands[2] and [3] are not applied here.
			if (commands != null)
			{
				lock (sm_syncObj)
				{
					Vector feedsToBeAdded = commands[0];
					Vector feedsToBeRemoved = commands[1];
					object[] centerData = loadCenterData(widgetId);
					if (centerData != null)
					{
						object[] userCategory = (object[])centerData[IDX_CENTER_DATA_USER_CATEGORY];
						Enumeration i = feedsToBeAdded.elements();
						while (i.hasMoreElements())
						{
							addRemoveEntities(userCategory, (object[]) i.nextElement(), true);
						}
						Enumeration j = feedsToBeRemoved.elements();
						while (j.hasMoreElements())
						{
							addRemoveEntities(userCategory, (object[]) j.nextElement(), false);
						}
						storeCenterData(widgetId, centerData, KEEP_TIMESTAMP);
					}
				}
				return false;
			}
			return true;
		}

		private void buildFetchWatchlistQuery(WbxmlSerializer serializer, string widgetId)
		{
			startQuery(1548, serializer);
			serializer.startTag(7687);
				serializer.stringTag(7704, widgetId);
				serializer.stringTag(7707, SOURCE_WATCHLIST);
				serializer.stringTag(7696, RallaLin.s_rallalin_intl);
			serializer.endTag();
			serializer.endTag();
		}

		private bool processFetchWatchlistResponse(WbxmlParser parser, string widgetId)
		{
			// Parses the watchlist category without requiring a title, and stores only its topics'
			// data strings, with a seconds timestamp, under RMS_WATCHLIST_KEY for
			// getWatchlistInfo.
			object[] result = null;
			while (true)
			{
				int parserEvent = parser.next();
				int name = parser.getName();
				if (parserEvent == 1)
				{
					break;
				}
				if (parserEvent == 2)
				{
					switch (name)
					{
						case 6:
							checkErrorCode(parser);
							break;
						case 1:
							processNotificationData(parser.findAttributeValueString(7));
							break;
						case 7681:
							break;
						case 7701:
							break;
						case 7687:
							result = parseTagCategory(parser, false, false, false);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (name == 7681)
					{
						break;
					}
				}
			}
			if (result != null)
			{
				object[] watchlistItems = (object[])result[IDX_CATEGORY_ITEMS];
				int cnt = (watchlistItems == null) ? 0 : watchlistItems.Length;
				Vector ids = new Vector(cnt, 2);
				int i = cnt;
				while (i-- > 0)
				{
					// The items here are topics, so IDX_TOPIC_DATA is read; the ids are collected
					// in reverse item order.
					ids.addElement(((object[])watchlistItems[i])[IDX_TOPIC_DATA]);
				}
				ids.trimToSize();
				object[] recordData = { new J2ME.Long(J2ME.System.currentTimeMillis()/1000), ids };
				object[] recordParams = { widgetId };
				String key = Util.buildString(RMS_WATCHLIST_KEY, recordParams);
				StorageManager.storeDataObject_NE(key, recordData, 0);
			}
			return result != null;
		}

		private bool isWatchlistFeed(string widgetId, string feedURL)
		{
			// True only when the feed URL appears among the cached watchlist category's feeds;
			// with no center data or no watchlist category the answer is false.
			object[] centerData = loadCenterData(widgetId);
			if (centerData != null)
			{
				object[] watchlistCategory = (object[])centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
				if (watchlistCategory != null)
				{
					object[] watchlistFeeds = (object[])watchlistCategory[IDX_CATEGORY_ITEMS];
					if (watchlistFeeds != null)
					{
						int length = watchlistFeeds.Length;
						while (length-- > 0)
						{
							object[] feed = (object[])watchlistFeeds[length];
							if (feedURL.Equals(feed[IDX_FEED_URL]))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <param name="feed"> { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </param>
		public virtual bool getFeedIsEditableWatchlist(object[] feed)
		{
			return feed != null && feed.Length == ARRAY_LENGTH_FEED && FEED_TYPE_WATCHLIST_TOPICS.Equals(feed[IDX_FEED_TYPE]);
		}

		/// <param name="feed"> { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </param>
		public virtual bool getFeedIsSubscribable(object[] feed)
		{
			// Feeds of type news, or with no type, can be subscribed; arrays that are not eleven
			// slots long are rejected.
			if (feed != null && feed.Length == ARRAY_LENGTH_FEED)
			{
				string type = (String)feed[IDX_FEED_TYPE];
				if (FEED_TYPE_NEWS.Equals(type))
				{
					return true;
				}
				if (type == null)
				{
					return true;
				}
			}
			return false;
		}

		public virtual int getFeedArticleViewType(object[] feed)
		{
			// Example: hints "fullpost, summary" split on commas and trimmed give two tokens; both
			// checks would match, and summary-only is returned because it is tested first.
			if (checkHint(HINT_SUMMARY_ONLY, feed))
			{
				return ARTICLE_VIEW_TYPE_SUMMARY_ONLY;
			}
			if (checkHint(HINT_FULL_POST, feed))
			{
				return ARTICLE_VIEW_TYPE_FULL_POST;
			}
			// defaults
			return ARTICLE_VIEW_TYPE_LINK_ONLY;
		}

		/// <param name="feed"> { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </param>
		private static bool checkHint(String hint, object[] feed)
		{
			// Hints are split on commas and each token is trimmed before an exact comparison, so
			// "summary" matches " summary" but not "Summary".
			string hintsString = (string)feed[IDX_FEED_HINTS];
			if (hintsString != null)
			{
				string[] hints = Util.split(hintsString, ',');
				int i = hints.Length;
				while (i-- > 0)
				{
					if (hints[i].Trim().Equals(hint))
					{
						return true;
					}
				}
			}
			return false;
		}

		public virtual int getCategoryType(string widgetId, object[] category)
		{
			if (category != null)
			{
				// Looks up the category's source, not its name, among the widget's configured {
				// String key, Integer type } pairs at config index 5. The scan runs backward, so
				// with duplicate keys the last pair wins.
				string data = (String)category[IDX_CATEGORY_SOURCE];
				Vector v = getWidgetCategories(widgetId);
				if (v != null)
				{
					int i = v.size();
					while (i-- > 0)
					{
						object[] kvPair = (object[])v.elementAt(i);
						if (kvPair != null)
						{
							String key = (String)kvPair[0];
							J2ME.Integer value = (J2ME.Integer)kvPair[1];
							if (data.Equals(key))
							{
								return value.intValue();
							}
						}
					}
				}
			}
			return CATEGORY_TYPE_HIDE;
		}

		/// <param name="feed"> { String url } </param>
		public virtual bool isSubscribedToWidget(string widgetId, object[] feed)
		{
			// An empty or missing URL is never reported as subscribed, even if such an entry
			// exists in the user category.
			if (Util.isEmpty((string)feed[IDX_FEED_URL]))
			{
				return false;
			}
			return !(findFeedInCenterData(widgetId, feed) == null);
		}

		/// <param name="feed"> { String url, String title, String description, ImageItem icon, Object[] headlines, Long timestamp, Integer count, Integer total } </param>
		public virtual object[] findFeedInCenterData(string widgetId, object[] feed)
		{
			// Returns the live cached feed array, not a copy, so a caller that changes it changes
			// the cached center data. With duplicate URLs the last entry wins.
			String feedURL = (String)feed[IDX_FEED_URL];
			object[] centerData = loadCenterData(widgetId);
			object[] userCategory = null;
			if (centerData != null && centerData.Length == ARRAY_LENGTH_CENTER_DATA)
			{
				userCategory = (Object[])centerData[IDX_CENTER_DATA_USER_CATEGORY];
			}
			if (userCategory != null && userCategory.Length == ARRAY_LENGTH_CATEGORY)
			{
				object[] feeds = (object[])userCategory[IDX_CATEGORY_ITEMS];
				if (feeds != null)
				{
					int length = feeds.Length;
					while (length-- > 0)
					{
						if (Util.isEqual(feedURL, ((object[])feeds[length])[IDX_FEED_URL]))
						{
							return (object[])feeds[length];
						}
					}
				}
			}
			return null;
		}

		public virtual string getCarouselIconName(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				ImageItem1 imageData = (ImageItem1)widgetConfig[0];
				if (imageData != null)
				{
					return imageData.url;
				}
			}
			return null;
		}

		public virtual string getWidgetTitle(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[2];
			}
			return "";
		}

		public virtual string getWidgetMenuString(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[12];
			}
			return "";
		}

		private static object[] getWidgetConfig(string widgetId)
		{
			// Rebuilds the panel list from configuration on every call and returns the last entry
			// whose id (index 3) equals widgetId; widgetId must be non-null.
			Vector data = new Vector();
			if (RallaLin.s_rallalin != null)
				RallaLin.s_rallalin.appCfgMgr.getPanelData(0, data);

			if (data.size() > 0)
			{
				int size = data.size();
				while (size-- > 0)
				{
					object[] widget = (object[])data.elementAt(size);
					string id = (string)widget[3];
					if (widgetId.Equals(id))
					{
						return widget;
					}
				}
			}
			return null;
		}

		private Vector getWidgetCategories(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (Vector)widgetConfig[5];
			}
			return null;
		}

		/// <summary>
		/// Returns all widgets' ids as declared in config.
		/// </summary>
		public static string[] getWidgetIds()
		{
			// The order follows the Hashtable enumeration and is not fixed; the result is null
			// rather than an empty array when no widget is configured.
			Hashtable widgets = listNewsWidgets();
			if (widgets != null && widgets.size() > 0)
			{
				string[] ids = new string[widgets.size()];
				Enumeration idsSource = widgets.keys();
				int iterator = 0;
				while (idsSource.hasMoreElements())
				{
					ids[iterator++] = (String)idsSource.nextElement();
				}
				return ids;
			}
			return null;
		}

		public virtual string getWidgetPanelID(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[1];
			}
			return null;
		}

		public virtual string getWidgetAddToWatchlistHint(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[6];
			}
			return "";
		}

		/// <returns> format is given as folows: header,msg,timeout,idNow,idLators,idIgnore   [height] </returns>
		public virtual string getSearchProfileAddSources(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[9];
			}
			return null;
		}

		/// <returns> format is given as folows: header,msg,feedURL,timeout and height </returns>
		public virtual object getSearchProfileAddWatchlist(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[8];
			}
			return null;
		}

		public virtual object getSearchProfileContextualSearch(string widgetId)
		{
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				return (string)widgetConfig[7];
			}
			return null;
		}

		private static void addRemoveEntities(object[] cachedCategory, object[] category, bool add)
		{
			// Edits cachedCategory only when its name and source equal the given category's, and
			// acts on at most one feed because every editing path returns. Example: adding B to
			// [A, C] gives [A, C, B], adding A again changes nothing, and removing C then gives
			// [A, B].
			String source = (String)category[IDX_CATEGORY_NAME];
			String type = (String)category[IDX_CATEGORY_SOURCE];

			object[] feeds = (object[])category[IDX_CATEGORY_ITEMS];
			for (int i = 0; i < feeds.Length; i++)
			{
				object[] newFeed = (object[])feeds[i];
				String url = (String)newFeed[IDX_FEED_URL];
				String cacheSource = (String)cachedCategory[IDX_CATEGORY_NAME];
				String cacheType = (String)cachedCategory[IDX_CATEGORY_SOURCE];
				if (source.Equals(cacheSource) && type.Equals(cacheType))
				{
					object[] cachedFeeds = (object[])cachedCategory[IDX_CATEGORY_ITEMS];
					int pos = -1;
					int length = cachedFeeds.Length;
					while (pos == -1 && length-- > 0)
					{
						object[] cachedFeed = (object[])cachedFeeds[length];
						if (url.Equals(cachedFeed[IDX_FEED_URL]))
						{
							pos = length;
						}
					}
					if (add)
					{
						// have to skip duplicates
						if (pos != -1)
						{
							return;
						}
						object[] newCache = new object[cachedFeeds.Length + 1];
						J2ME.System.arraycopy(cachedFeeds, 0, newCache, 0, cachedFeeds.Length);
						newCache[cachedFeeds.Length] = newFeed;
						cachedCategory[IDX_CATEGORY_ITEMS] = newCache;
						return;
					}
					else
					{
						// doesn't exist,
						if (pos == -1)
						{
							return;
						}
						object[] newCache = new object[cachedFeeds.Length - 1];
						J2ME.System.arraycopy(cachedFeeds, 0, newCache, 0, pos);
						J2ME.System.arraycopy(cachedFeeds, pos + 1, newCache, pos, cachedFeeds.Length - pos - 1);
						cachedCategory[IDX_CATEGORY_ITEMS] = newCache;
						return;
					}
				}
			}
		}

		private void deleteWatchlistFeedsAndHeadlines(string widgetId)
		{
			// Removes page 0 of each watchlist feed from the LRU and from the cache store; nothing
			// is deleted when the LRU has not been created yet.
			Object[]cachedCenterData = loadCenterData(widgetId);
			if (cachedCenterData != null && m_cachedHeadlines != null)
			{
				object[] cachedWatchlistCategory = (object[])cachedCenterData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
				if (cachedWatchlistCategory != null)
				{
					object[] feeds = (object[])cachedWatchlistCategory[IDX_CATEGORY_ITEMS];
					if (feeds != null)
					{
						for (int i = 0; i < feeds.Length; i++)
						{
							object[] feed = (object[])feeds[i];
							if (feeds != null)
							{
								String feedURL = (String)feed[IDX_FEED_URL];
								if (feedURL != null)
								{
									String headlineKey = Util.buildString(HEADLINES_KEY, new object[] { widgetId, feedURL, J2ME.Integer.ToString(0) });
									m_cachedHeadlines.remove(headlineKey);
									String feedKey = Util.buildString(RMS_FEED_KEY, new object[] { feedURL });
									StorageManager.deleteCacheObject_NE(feedKey);
								}
							}
						}
					}
				}
			}
		}

		private Vector[] extractCommands(WbxmlParser parser)
		{
			// Reads a 7682 batch. Each 7683 command's type is its first attribute and its 7687
			// category becomes the parent source; the 7691 feeds collected meanwhile are attached
			// to that source's items when the command closes.
			int name = -1;
			bool done = false;
			Vector a1 = new Vector(1, 2); // sources to feeds added
			Vector r1 = new Vector(1, 2); // sources to feeds removed
			Vector a2 = new Vector(1, 2); // sources to topics added
			Vector r2 = new Vector(1, 2); // sources to topics removed
			Vector tmpFeeds = new Vector(1, 2); // temporary useage during comand execution
			while (!done)
			{
				int parserEvent = parser.next();
				if (parserEvent == 2)
				{
					name = parser.getName();
					if (name == 7683)
					{
						// get type
						bool subItemsDone = false;
						object[] parentSource = null;
						int type = parser.getAttributeValue(0);
						while (!subItemsDone)
						{
							parserEvent = parser.next();
							if (parserEvent == 2)
							{
								name = parser.getName();
								if (name == 7687)
								{
									parentSource = parseTagCategory(parser, false, false, false);
								}
								else if (name == 7691)
								{
									object[] addedFeed = parseTagFeed(parser, false);
									tmpFeeds.addElement(addedFeed);
								}
							}
							else if (parserEvent == 3)
							{
								name = parser.getName();
								if (name == 7683)
								{
									int s = tmpFeeds.size();
									if (s > 0)
									{
										parentSource[IDX_CATEGORY_ITEMS] = new Object[s];
										object[] feeds = (object[])parentSource[IDX_CATEGORY_ITEMS];
										int index = 0;
										Enumeration ts = tmpFeeds.elements();
										while (ts.hasMoreElements())
										{
											object[] obj = (object[]) ts.nextElement();
											feeds[index++] = obj;
										}
									}
									tmpFeeds.removeAllElements();
									subItemsDone = true;
								}
							}
							else if (parserEvent == 1)
							{
								throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
							}
						}
						// Types 1545, 1546, 1549 and 1550 fill the four lists returned as [added
						// feeds, removed feeds, added topics, removed topics]; the result is null
						// when all four stay empty.
						if (type == 1545)
						{
							a1.addElement(parentSource);
						}
						else if (type == 1546)
						{
							r1.addElement(parentSource);
						}
						else if (type == 1549)
						{
							a2.addElement(parentSource);
						}
						else if (type == 1550)
						{
							r2.addElement(parentSource);
						}
					}
				}
				else if (parserEvent == 3)
				{
					name = parser.getName();
					if (name == 7682)
					{
						done = true;
					}
				}
				else if (parserEvent == 1)
				{
					break;
				}
			}
			if (a1.isEmpty() && r1.isEmpty() && a2.isEmpty() && r2.isEmpty())
			{
				return null;
			}
			Vector[] result = new Vector[4];
			result[0] = a1;
			result[1] = r1;
			result[2] = a2;
			result[3] = r2;
			return result;
		}

		private object[] parseTagCategory(WbxmlParser parser, bool requireTitle, bool dropEmptyFeeds, bool ignoreCategoryTimestamp)
		{
			// Reads one category element up to its closing 7687. Source and name are required, and
			// so is a title when requireTitle is set, unless the source is the watchlist; failing
			// a check returns null.
			object[] result = new object[ARRAY_LENGTH_CATEGORY];
			result[IDX_CATEGORY_HINTS] = parser.findAttributeValueString(1550);
			Vector feeds = new Vector(2, 2);
			Vector topics = new Vector(2, 2);
			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					// not a complete category
					throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					object[] tag;
					switch (name)
					{
						case 7690:
							result[IDX_CATEGORY_DESCRIPTION] = parser.nextText();
							break;
						case 7711:
							result[IDX_CATEGORY_TITLE] = parser.nextText();
							break;
						case 7710:
							if (ignoreCategoryTimestamp)
							{
								break;
							}
							// Unlike in parseTagFeed, a malformed timestamp here throws instead of
							// being ignored.
							result[IDX_CATEGORY_TIMESTAMP] = new J2ME.Long(J2ME.Long.parseLong(parser.nextText()));
							break;
						case 7704:
							result[IDX_CATEGORY_NAME] = parser.nextText();
							break;
						case 7707:
							result[IDX_CATEGORY_SOURCE] = parser.nextText();
							break;
						case 7695:
							result[IDX_CATEGORY_ICON] = parseTagImage(parser);
							break;
						case 7696:
							break;
						case 7701:
							break;
						case 7691:
							tag = parseTagFeed(parser, false);
							if (tag == null)
							{
								break;
							}
							// dropEmptyFeeds discards feeds that came back without items.
							if (dropEmptyFeeds)
							{
								object[] items = (object[])tag[IDX_FEED_ITEMS];
								if (items == null)
								{
									break;
								}
								if (items.Length == 0)
								{
									break;
								}
								feeds.addElement(tag);
							}
							else
							{
								feeds.addElement(tag);
							}
							break;
						case 7714:
							tag = parseTagTopic(parser);
							if (tag == null)
							{
								break;
							}
							topics.addElement(tag);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7687)
					{
						break;
					}
				}
			}

			// data minimum
			// category	: name, source
			if (!((result[IDX_CATEGORY_SOURCE] is String)))
			{
				return null; // invalid pack (source required)
			}
			if (!((result[IDX_CATEGORY_NAME] is String)))
			{
				return null; // invalid pack (id required)
			}
			if (requireTitle)
			{
				if (SOURCE_WATCHLIST.Equals(result[IDX_CATEGORY_SOURCE]))
				{
					// watchlist won't get title
				}
				else if (!((result[IDX_CATEGORY_TITLE] is String)))
				{
					return null; // invalid pack (Title required)
				}
			}
			// anyway, just feeds or topics get set
			if (feeds.size() != 0)
			{
				object[] temp = new object[feeds.size()];
				feeds.CopyTo(temp);
				result[IDX_CATEGORY_ITEMS] = temp;
			}
			else
			{
				// With no feeds, the topics are used, possibly as an empty array, so a returned
				// category never has null items.
				object[] topicArray = new object[topics.size()];
				topics.CopyTo(topicArray);
				result[IDX_CATEGORY_ITEMS] = topicArray;
			}
			return result;
		}

		/// <param name="fullItems"> if TRUE, items are parsed as complete articles </param>
		/// <returns> Object[] feed  { String url, String title, String description, ImageItem icon, Object[] items, Long timestamp, Integer count, Integer total } </returns>
		private object[] parseTagFeed(WbxmlParser parser, bool fullItems)
		{
			object[] result = new object[ARRAY_LENGTH_FEED];
			// Type and hints are read from the attributes of the opening tag, before its children
			// are read.
			result[IDX_FEED_TYPE] = parser.findAttributeValueString(1536);
			result[IDX_FEED_HINTS] = parser.findAttributeValueString(1550);
			Vector items = new Vector(2, 2);
			string maxDescription = null;
			long expiration = -1;
			long timestamp = -1;
			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					// not a complete feed
					throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					string value;
					object[] article;
					switch (name)
					{
						case 7713:
							result[IDX_FEED_URL] = parser.nextText();
							break;
						case 7690:
							result[IDX_FEED_DESCRIPTION] = parser.nextText();
							break;
						case 7711:
							result[IDX_FEED_TITLE] = parser.nextText();
							break;
						case 7695:
							result[IDX_FEED_ICON] = parseTagImage(parser);
							break;
						case 7685:
							value = parser.nextText();
							result[IDX_FEED_TOTAL] = J2ME.Integer.valueOf(value);
							break;
						case 7697:
							article = (fullItems) ? parseTagArticle(parser) : parseTagHeadline(parser);
							if (article == null)
							{
								break;
							}
							items.addElement(article);
							break;
						case 7710:
							try
							{
								timestamp = J2ME.Long.parseLong(parser.nextText());
							}
							catch (System.FormatException)
							{
							}
							break;
						case 7717:
							maxDescription = parser.nextText();
							break;
						case 7720:
							try
							{
								expiration = J2ME.Long.parseLong(parser.nextText());
							}
							catch (System.FormatException)
							{
							}
							break;
						case 7701:
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7691)
					{
						break;
					}
				}
			}
			// A feed that carries a 7717 element is dropped as a whole.
			if (maxDescription != null)
			{
				return null;
			}

			object[] itemArray = new object[items.size()];
			items.CopyTo(itemArray);
			result[IDX_FEED_ITEMS] = itemArray;

			// A missing or unparsable timestamp becomes 0.
			result[IDX_FEED_TIMESTAMP] = new J2ME.Long((timestamp != -1) ? timestamp : 0);

			if (!((result[IDX_FEED_URL] is String)))
			{
				return null;
			}
			// The expiry is the server's expiration minus its timestamp, times 1000, added to the
			// local clock. Example: timestamp 1000 and expiration 1300 give now + 300,000; equal
			// values are bumped by 2, giving now + 2000.
			if (expiration != -1 && timestamp != -1)
			{
				if (expiration == timestamp)
				{
					expiration += 2;
				}
				result[IDX_FEED_EXPIRES] = new J2ME.Long(J2ME.System.currentTimeMillis() + 1000 * (expiration - timestamp));
			}
			return result;
		}

		private object[] parseTagTopic(WbxmlParser parser)
		{
			// A topic needs a title and a type; its data is optional and may stay null.
			object[] result = new object[ARRAY_LENGTH_TOPIC];

			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					switch (name)
					{
						case 7711:
							result[IDX_TOPIC_TITLE] = parser.nextText();
							break;
						case 7712:
							result[IDX_TOPIC_TYPE] = parser.nextText();
							break;
						case 7715:
							result[IDX_TOPIC_DATA] = parser.nextText();
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7714)
					{
						break;
					}
				}
			}

			// data minimum
			// topic	:  title, type
			if (!((result[IDX_TOPIC_TITLE] is String)))
			{
				return null; // invalid pack (title required)
			}
			if (!((result[IDX_TOPIC_TYPE] is String)))
			{
				return null;
			}
			return result;
		}

		private object[] parseTagHeadline(WbxmlParser parser)
		{
			// No id is required here, unlike in parseTagArticle. A headline without a title is
			// kept only if it has a timestamp, and a missing or empty title is replaced by the
			// Str.t[1146] text.
			object[] result = new object[ARRAY_LENGTH_HEADLINE];
			result[IDX_HEADLINE_TYPE] = parser.findAttributeValueString(1536);
			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					switch (name)
					{
						case 7694:
							result[IDX_HEADLINE_ID] = parser.nextText();
							break;
						case 7711:
							result[IDX_HEADLINE_TITLE] = parser.nextText();
							break;
						case 7716:
							result[IDX_HEADLINE_SUBTITLE] = parser.nextText();
							break;
						case 7695:
							result[IDX_HEADLINE_IMAGE] = parseTagImage(parser);
							break;
						case 7710:
							result[IDX_HEADLINE_TIMESTAMP] = new J2ME.Long(J2ME.Long.parseLong(parser.nextText()));
							break;
						case 7700:
							string linkType = parser.findAttributeValueString(1536);
							string linkSig = parser.findAttributeValueString(1551);
							string linkData = parser.nextText();
							result[IDX_HEADLINE_LINK] = new Object[]{ linkType, linkData, linkSig };
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7697)
					{
						break;
					}
				}
			}

			// use title if summary is missing
			String title = (String)result[IDX_HEADLINE_TITLE];
			if (title == null)
			{
				if (!((result[IDX_HEADLINE_TIMESTAMP] is J2ME.Long)))
				{
					return null; // invalid pack (title required)
				}
			}
			if (title == null || title.Length == 0)
			{
				result[IDX_HEADLINE_TITLE] = com.yahoo.go.skinui.Str.t[1146];
			}
			return result;
		}

		private object[] parseTagArticle(WbxmlParser parser)
		{
			// Fills all eight article slots from the element. An article needs an id, and a title
			// unless a timestamp is present; a missing or empty title is replaced as in
			// parseTagHeadline.
			object[] result = new object[ARRAY_LENGTH_ARTICLE];
			while (true)
			{
				int parserEvent = parser.next();
				if (parserEvent == 1)
				{
					throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
				}
				if (parserEvent == 2)
				{
					int name = parser.getName();
					switch (name)
					{
						case 7694:
							result[IDX_ARTICLE_ID] = parser.nextText();
							break;
						case 7711:
							result[IDX_ARTICLE_TITLE] = parser.nextText();
							break;
						case 7695:
							result[IDX_ARTICLE_IMAGE] = parseTagImage(parser);
							break;
						case 7690:
							result[IDX_ARTICLE_BODY] = parser.nextText();
							break;
						case 7710:
							result[IDX_ARTICLE_TIMESTAMP] = new J2ME.Long(J2ME.Long.parseLong(parser.nextText()));
							break;
						case 7700:
							string hrefType = parser.findAttributeValueString(1536);
							string hrefSig = parser.findAttributeValueString(1551);
							string hrefData = parser.nextText();
							result[IDX_ARTICLE_LINK] = new object[]{ hrefType, hrefData, hrefSig };
							break;
						case 7718:
							result[IDX_ARTICLE_NEXT] = parseTagNextOrPrevious(parser);
							break;
						case 7719:
							result[IDX_ARTICLE_PREVIOUS] = parseTagNextOrPrevious(parser);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (parser.getName() == 7697)
					{
						break;
					}
				}
			}

			// data minimum
			// headline	: id
			if (!((result[IDX_ARTICLE_ID] is String)))
			{
				return null; // invalid pack (self-id required)
			}

			// use title if summary is missing
			String title = (String)result[IDX_ARTICLE_TITLE];
			if (title == null)
			{
				if (!((result[IDX_ARTICLE_TIMESTAMP] is J2ME.Long)))
				{
					return null; // invalid pack (title required)
				}
			}
			if (title == null || title.Length == 0)
			{
				result[IDX_ARTICLE_TITLE] = com.yahoo.go.skinui.Str.t[1146];
			}
			return result;
		}

		private object[] parseTagNextOrPrevious(WbxmlParser parser)
		{
			// Ends at the closing tag of either 7718 or 7719, whichever opened it; an entry
			// without an id yields null.
			object[] result = new object[ARRAY_LENGTH_NEIGHBOR];

			while (true)
			{
				int parserEvent = parser.next();
				int name = parser.getName();
				if (parserEvent == 1)
				{
					throw new System.SystemException("NewsManager2: invalid payload - unexpected END_DOCUMENT");
				}
				if (parserEvent == 2)
				{
					switch (name)
					{
						case 7694:
							result[IDX_NEIGHBOR_ID] = parser.nextText();
							break;
						case 7711:
							result[IDX_NEIGHBOR_TITLE] = parser.nextText();
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (parserEvent == 3)
				{
					if (name == 7718 || name == 7719)
					{
						break;
					}
				}
			}
			// data minimum
			if (!((result[IDX_NEIGHBOR_ID] is String)))
			{
				return null; // invalid pack (self-id required)
			}
			return result;
		}

		private object parseTagImage(WbxmlParser parser)
		{
			// Attributes are read first, while the parser is still on the start tag. Inline bytes
			// are returned as a raw byte[], so image slots may hold either a byte[] or the
			// three-slot image array.
			string uri = parser.findAttributeValueString(1554);
			string alt = parser.findAttributeValueString(1544);
			string lbl = parser.findAttributeValueString(1551);
			string wd = parser.findAttributeValueString(1552);
			string ht = parser.findAttributeValueString(1553);
			byte[] data = parser.nextBytes();
			if (data != null)
			{
				return data;
			}
			// Without a uri, the alt text is used as the address and the label is dropped; with
			// neither, the result is null.
			if (uri == null || uri.Length == 0)
			{
				if (alt == null || alt.Length == 0)
				{
					return null;
				}
				else
				{
					uri = alt;
					lbl = null; // too long
				}
			}
			// use original image size to maintain aspect ratio
			J2ME.Integer originalW = null;
			J2ME.Integer originalH = null;
			// If the width parses and the height does not, the width keeps its value and the
			// height stays null.
			try
			{
				originalW = J2ME.Integer.valueOf(wd);
				originalH = J2ME.Integer.valueOf(ht);
			}
			catch (System.Exception)
			{
			}
			object[] result = new object[ARRAY_LENGTH_IMAGE];
			result[IDX_IMAGE_ITEM] = new ImageItem1(uri, lbl);
			result[IDX_IMAGE_ORIGINAL_WIDTH] = originalW;
			result[IDX_IMAGE_ORIGINAL_HEIGHT] = originalH;
			return result;
		}

		public virtual void refreshHeadlines(Ticket ticket, string widgetId, string feedURL)
		{
			// Queues a non-cancelable fetch of page 0 with propagation and no anchor. It then
			// removes the stored first page and every cached page whose key contains the feed URL
			// text.
			if (ticket != null)
			{
				ticket.flags &= ~1024;
				addNonCancelableJob(this, ticket, METHOD_GET_FEED_DATA, new object[] { widgetId, feedURL, J2ME.Integer.valueOf(0), J2ME.Boolean.FALSE, J2ME.Boolean.TRUE, null });
			}
			String key = Util.buildString(RMS_FEED_KEY, new object[] { feedURL });
			StorageManager.deleteCacheObject_NE(key);
			if (m_cachedHeadlines != null)
			{
				foreach (Object keyObj in m_cachedHeadlines.getKeys())
				{
					key = (string) keyObj;
					if (key.IndexOf(feedURL) != -1)
					{
						m_cachedHeadlines.remove(key);
					}
				}
			}
		}

		public virtual object[] getCategory(string widgetId, string categoryName, string categorySource)
		{
			// Search order: the cached watchlist category, the cached user category, then the
			// catalogue categories from the end of the list. The result is null when none matches
			// both name and source.
			Object[]cachedCenterData = loadCenterData(widgetId);

			if (cachedCenterData != null)
			{
				lock (sm_syncObj)
				{
					Object[]cachedWatchlistCategory = (Object[])cachedCenterData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
					Object[]cachedUserCategory = (Object[])cachedCenterData[IDX_CENTER_DATA_USER_CATEGORY];

					if (cachedWatchlistCategory != null)
					{
						string name = (string)cachedWatchlistCategory[IDX_CATEGORY_NAME];
						string source = (string)cachedWatchlistCategory[IDX_CATEGORY_SOURCE];
						if (Util.isEqual(categoryName, name) && Util.isEqual(categorySource, source))
						{
							return cachedWatchlistCategory;
						}
					}
					if (cachedUserCategory != null)
					{
						string name = (String)cachedUserCategory[IDX_CATEGORY_NAME];
						string source = (string)cachedUserCategory[IDX_CATEGORY_SOURCE];
						if (Util.isEqual(categoryName, name) && Util.isEqual(categorySource, source))
						{
							return cachedUserCategory;
						}
					}
				}
			}

			object[] cachedCats = loadCatalogueDataCategories(widgetId);
			if (cachedCats != null)
			{
				lock (sm_syncObj)
				{
					object[] cats = (object[])cachedCats[IDX_CATALOGUE_CATEGORIES_DATA];
					int length = cats.Length;
					while (length-- > 0)
					{
						object[] cat = (object[])cats[length];
						if (cat != null)
						{
							string name = (String)cat[IDX_CATEGORY_NAME];
							string source = (String)cat[IDX_CATEGORY_SOURCE];
							if (Util.isEqual(categoryName, name) && Util.isEqual(categorySource, source))
							{
								return cat;
							}
						}
					}
				}
			}

			return null;
		}

		public virtual void refreshCenter(Ticket ticket, string widgetId)
		{
			// Queues a non-cancelable center refresh that skips the watchlist section and requests
			// the full user category.
			addNonCancelableJob(this, ticket, METHOD_AUTO_UPDATE_CENTER, new object[] { widgetId, J2ME.Boolean.FALSE, J2ME.Boolean.TRUE, J2ME.Boolean.TRUE });
		}

		public virtual object[] getWatchlistItemData(string widgetId, object[] wpWatchlistConfig)
		{
			// Picks the filled or empty label, icon and target URL from the watchlist feed named
			// in config slot 6: items or a positive total select the filled set. It returns {
			// label, icon, { category, feed } } for the watchlist feed whose URL equals the chosen
			// target; otherwise it returns a placeholder with an add icon, the Str.t[1291] label
			// and a null third slot.
			object[] feedData = null;

			//{option1[0], option2[1], feedUrl1[2], forwardImage[3], forwardOption1,2[4,5], feedUrl2[6]}
			object[] centerData = loadCenterData(widgetId);
			if (centerData != null && centerData.Length == ARRAY_LENGTH_CENTER_DATA)
			{
				if (centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY] is object[])
				{
					object[] category = (object[])centerData[IDX_CENTER_DATA_WATCHLIST_CATEGORY];
					if (category != null)
					{
						object[] feeds = (object[])category[IDX_CATEGORY_ITEMS];
						if (feeds != null)
						{
							string optStr = null;
							ImageItem1 img = null;
							object[] itemArr = null;
							String feedUrl = null;

							for (int i = 0; i < feeds.Length; i++)
							{
								object[] feed = (object[])feeds[i];
								if (feed != null && feed[IDX_FEED_URL] != null && feed[IDX_FEED_URL] is String)
								{
									string cfgUrl = (string)feed[IDX_FEED_URL];
									if (cfgUrl.Equals(wpWatchlistConfig[IDX_WPWATCHLIST_FEED_CHECK]))
									{
										object[] itemArray = (object[])feed[IDX_FEED_ITEMS];
										J2ME.Integer total = (J2ME.Integer)feed[IDX_FEED_TOTAL];
										int feedTotal = (total != null) ? total.intValue() : 0;

										if (itemArray.Length > 0 || feedTotal > 0)
										{
											img = new ImageItem1((string)wpWatchlistConfig[IDX_WPWATCHLIST_ICON]);
											optStr = (string)wpWatchlistConfig[IDX_WPWATCHLIST_STRING];
											feedUrl = (string)wpWatchlistConfig[IDX_WPWATCHLIST_FEED];
										}
										else
										{
											img = new ImageItem1((string)wpWatchlistConfig[IDX_WPWATCHLIST_ICON_EMPTY]);
											optStr = (string)wpWatchlistConfig[IDX_WPWATCHLIST_STRING_EMPTY];
											feedUrl = (string)wpWatchlistConfig[IDX_WPWATCHLIST_FEED_EMPTY];
										}
									}
								}
							}
							// No watchlist feed matched the check URL, so the empty set is used.
							if (feedUrl == null)
							{
								img = new ImageItem1((string)wpWatchlistConfig[IDX_WPWATCHLIST_ICON_EMPTY]);
								optStr = (string)wpWatchlistConfig[IDX_WPWATCHLIST_STRING_EMPTY];
								feedUrl = (string)wpWatchlistConfig[IDX_WPWATCHLIST_FEED_EMPTY];
							}
							string temp = null;
							// A later match in this loop replaces an earlier one.
							for (int i = 0; i < feeds.Length; i++)
							{
								itemArr = (object[])feeds[i];
								if (itemArr != null)
								{
									temp = (string)itemArr[0];
									if (temp != null && temp.Equals(feedUrl))
									{
										feedData = itemArr;
									}
								}
							}
							if (feedData != null)
							{
								object[] result1 = new object[2];
								result1[0] = category;
								result1[1] = feedData;
								//{title, iconImageItem, {categoryObj, feedObj}}
								object[] result = new object[3];
								result[0] = optStr;
								result[1] = img;
								result[2] = result1;
								return result;
							}
						}
					}
				}
			}
			//if either data is missing, the entry point will have to be amended later. Add watchlist title & image for now
			ImageItem1 addImg = new ImageItem1("yicon://action/add_coloured", (string)null);
			string addTitle = com.yahoo.go.skinui.Str.t[1291];
			object[] addEntryPointprep = new object[3];
			addEntryPointprep[0] = addTitle;
			addEntryPointprep[1] = addImg;
			return addEntryPointprep;
		}

		/// <returns> <code>true</code> if a feed has been added internally </returns>
		private bool mergeUserCategoryFeeds(object[] oldUserCategory, object[] newUserCategory)
		{
			// Example: old [A, B] and new [B, C] give [B as cached, C with timestamp 0 and null
			// items], and the method returns true; a feed only in the old list is dropped without
			// setting the flag. In both branches the category timestamp comes from the new
			// category.
			object[] newFeeds = (object[])newUserCategory[IDX_CATEGORY_ITEMS];
			object[] oldFeeds = (object[])oldUserCategory[IDX_CATEGORY_ITEMS];
			bool changedFeeds = false;
			if (newFeeds != null)
			{
				if (oldFeeds != null)
				{
					int len = newFeeds.Length;
					object[] resized = new object[len];
					for (int i = 0; i < len; i++)
					{
						object[] feed2 = (object[])newFeeds[i];
						string url2 = (string)feed2[IDX_FEED_URL];
						bool exists = false;
						for (int j = 0; j < oldFeeds.Length && !exists; j++)
						{
							object[] feed = (object[])oldFeeds[j];
							if (feed != null)
							{
								string url = (String)feed[IDX_FEED_URL];
								if (url2.Equals(url))
								{
									resized[i] = feed;
									exists = true;
								}
							}
						}
						if (!exists)
						{
							// not in RMS
							feed2[IDX_FEED_TIMESTAMP] = new J2ME.Long(0);
							feed2[IDX_FEED_ITEMS] = null;
							resized[i] = feed2;
							changedFeeds = true;
						}
					}
					oldUserCategory[IDX_CATEGORY_ITEMS] = resized;
					oldUserCategory[IDX_CATEGORY_TIMESTAMP] = newUserCategory[IDX_CATEGORY_TIMESTAMP];
				}
				else
				{
					oldUserCategory[IDX_CATEGORY_ITEMS] = newUserCategory[IDX_CATEGORY_ITEMS];
					oldUserCategory[IDX_CATEGORY_TIMESTAMP] = newUserCategory[IDX_CATEGORY_TIMESTAMP];
					changedFeeds = true;
				}
			}
			return changedFeeds;
		}

		public override void startQuery(int type, WbxmlSerializer serializer)
		{
			// Each query takes the next value of the inherited id counter, so queries in one
			// request carry increasing ids; the element opened here is closed by the query's final
			// endTag.
			serializer.startTag(7680);
				serializer.attribute(1537, "" + id++);
				serializer.attribute(1541, timestamp);
				serializer.attribute(1536, type);
		}

		public override void startCommand(int type, WbxmlSerializer serializer)
		{
			// Opens a 7683 command element typed by the given value; the caller must close it.
			serializer.startTag(7683);
			serializer.attribute(1536, type);
		}

		public virtual string getEditableWatchlistFeedURL(string widgetId)
		{
			// Looks in config slot 15 for a pair keyed check and returns its value; the backward
			// scan returns the last such pair.
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				Vector attributes = (Vector)widgetConfig[15];
				if (!Util.isEmpty(attributes))
				{
					int size = attributes.size();
					while (size-- > 0)
					{
						object[] attributePair = (object[])attributes.elementAt(size);
						if (Util.isEqual(attributePair[0], STR_WPWATCHLIST_CHECK))
						{
							return (String)attributePair[1];
						}
					}
				}
			}
			return null;
		}

		public virtual string getEditableWatchlistFeedTitle(string widgetId)
		{
			// Looks in config slot 14 for a pair keyed not_empty and returns its value, again
			// taking the last such pair.
			object[] widgetConfig = getWidgetConfig(widgetId);
			if (widgetConfig != null)
			{
				Vector attributes = (Vector)widgetConfig[14];
				if (!Util.isEmpty(attributes))
				{
					int size = attributes.size();
					while (size-- > 0)
					{
						object[] attributePair = (object[])attributes.elementAt(size);
						if (Util.isEqual(attributePair[0], STR_WPWATCHLIST_NOT_EMPTY))
						{
							return (String)attributePair[1];
						}
					}
				}
			}
			return null;
		}

		private void createMenuShortCuts(String widgetID, object[] watchlistData)
		{
			try
			{
				// Turns up to two watchlist feeds into special states (their titles) and state
				// data { url, title, Integer 0 }, then overwrites the widget's entry points.
				// Exceptions are caught, so storing the watchlist does not fail because of this
				// step.
				object[] cachedCenterData = getWidgetConfig(widgetID);
				if (cachedCenterData != null)
				{
					Vector specialStates = new Vector(5);
					Vector stateData = new Vector(5);
					if (watchlistData != null)
					{
						if (watchlistData[IDX_CATEGORY_ITEMS] != null)
						{
							// i < 2 caps the shortcuts at two: a watchlist of five feeds yields
							// two.
							for (int i = 0; i < ((object[])watchlistData[IDX_CATEGORY_ITEMS]).Length && i < 2; i++)
							{
								object[] temp = new object[7];
								temp[0] = (string)((object[])((object[])watchlistData[IDX_CATEGORY_ITEMS])[i])[IDX_FEED_URL];
								temp[1] = (string)((object[])((object[])watchlistData[IDX_CATEGORY_ITEMS])[i])[IDX_FEED_TITLE];
								temp[2] = new J2ME.Integer(0);
								specialStates.addElement(temp[1]);
								stateData.addElement(temp);
							}
						}
					}
					string widget = null;
					// The widget id is compared with feed type names here, not with the rallalin-* ids.
					if (Util.isEqual(FEED_TYPE_NEWS, widgetID))
					{
						widget = "rallalin-news";
					}
					else if (Util.isEqual("sports", widgetID))
					{
						widget = "rallalin-sports";
					}
					else if (Util.isEqual("business", widgetID))
					{
						widget = "rallalin-finance";
					}
					else if (Util.isEqual("entertainment", widgetID))
					{
						widget = "rallalin-entertainment";
					}
					if (widget != null)
					{
						WidgetManager.getInstance().overwriteEntryPoints(widget, createEntryPoints(widget, specialStates, stateData), true, true);
					}
				}
			}
			catch (System.Exception)
			{
			}

		}
	}
}
