/*
 * Holds the constants and per-instance state for one part of a search manager built on
 * AbstractManager. Most integer constants name slots in plain object[] records, and most groups
 * come with an ARRAY_LENGTH_*, *_PROPERTY_COUNT or ARRAY_SIZE_* constant that gives the array
 * length. Content element records share slots 0 to 2 and put their type-specific fields at slot 3
 * and above. Power-of-two constants serve as combinable bit flags, and the string constants name
 * dictionary keys, search contexts, link types and colour identifiers. Static fields are shared by
 * every instance, while the instance fields hold the current search and several caches.
 */
using System;
using javaNet.util;

namespace com.yahoo.go.app {
    public sealed partial class SearchManager2 : com.yahoo.go.app.protocol.AbstractManager {
        /// <summary>
        /// Declared internal, so code outside this assembly cannot see it. Its value is 1.
        /// </summary>
        internal const int MBOOSTER_MAX_INSTANCES = 1;

		/// <summary>
		/// These are slots 0 to 3, and ARRAY_LENGTH_STARS = 4 sizes a table that holds exactly one
		/// entry per star state: full, half, empty and no rating.
		/// </summary>
		private const int IDX_STARS_FULL = 0;
		private const int IDX_STARS_HALF = 1;
		private const int IDX_STARS_EMPTY = 2;
		private const int IDX_STARS_NO_RATING = 3;
		private const int ARRAY_LENGTH_STARS = 4;

		/// <summary>
		/// Sizes S2, S3 and S4 each have a string code and a width/height pair. S1 has only its
		/// width/height pair here.
		/// </summary>
		private const String AD_SIZE_S2 = "S2";
		private const String AD_SIZE_S3 = "S3";
		private const String AD_SIZE_S4 = "S4";
		private const int AD_SIZE_S1_WIDTH = 113;
		private const int AD_SIZE_S1_HEIGHT = 16;
		private const int AD_SIZE_S2_WIDTH = 156;
		private const int AD_SIZE_S2_HEIGHT = 21;
		private const int AD_SIZE_S3_WIDTH = 221;
		private const int AD_SIZE_S3_HEIGHT = 30;
		private const int AD_SIZE_S4_WIDTH = 320;
		private const int AD_SIZE_S4_HEIGHT = 44;

		/// <summary>
		/// There are eight four-letter codes and nine shorter ones marked DEPRECATED_. Every value
		/// in the group is distinct, so each code maps back to one constant.
		/// </summary>
		public const String IMAGE_SIZE_SISQ = "sisq";
		public const String IMAGE_SIZE_SIWI = "siwi";
		public const String IMAGE_SIZE_RISQ = "risq";
		public const String IMAGE_SIZE_RIWI = "riwi";
		public const String IMAGE_SIZE_LISQ = "lisq";
		public const String IMAGE_SIZE_LIWI = "liwi";
		public const String IMAGE_SIZE_XISQ = "xisq";
		public const String IMAGE_SIZE_XIWI = "xiwi";
		public const String IMAGE_SIZE_DEPRECATED_S = "s";
		public const String IMAGE_SIZE_DEPRECATED_SW = "sw";
		public const String IMAGE_SIZE_DEPRECATED_D = "d";
		public const String IMAGE_SIZE_DEPRECATED_DW = "dw";
		public const String IMAGE_SIZE_DEPRECATED_M = "m";
		public const String IMAGE_SIZE_DEPRECATED_MW = "mw";
		public const String IMAGE_SIZE_DEPRECATED_T = "t";
		public const String IMAGE_SIZE_DEPRECATED_TL = "tl";
		public const String IMAGE_SIZE_DEPRECATED_B = "b";

		/// <summary>
		/// Neither value is 0, so an int left at its default matches neither layout type.
		/// </summary>
		public const int TYPE_LIST = 1;
		public const int TYPE_GRID = 2;

		public const int ACTION_NONE               = 0;
		public const int ACTION_OPEN_ITEM          = 1;
		public const int ACTION_OPEN_CLUSTER       = 2;
		public const int ACTION_CALL_EXTERNAL      = 3;
		public const int ACTION_OPEN_LINK          = 4;
		public const int ACTION_OPEN_SEARCH        = 5;
		public const int SPECIAL_LINK_ACTION_SHOW_MAP = 6;

		/// <summary>
		/// These two constants bound the range 1 to 5. A test v &gt;= FIRST_ITEM_ACTION &amp;&amp;
		/// v &lt;= LAST_ITEM_ACTION accepts the five item actions and rejects ACTION_NONE (0) and
		/// SPECIAL_LINK_ACTION_SHOW_MAP (6).
		/// </summary>
		public const int FIRST_ITEM_ACTION         = ACTION_OPEN_ITEM;
		public const int LAST_ITEM_ACTION          = ACTION_OPEN_SEARCH;

		/// <summary>
		/// The style ids are plain integers, not bit flags. Comparisons must use equality, not
		/// masking.
		/// </summary>
		public const int STYLE_BoldBlue1_RegularB1_optionalRegularGrey1 = 0;
		public const int STYLE_Rating1_BoldBlue1_RegularBlue1           = 1;
		public const int STYLE_RegularBlue2                             = 2;
		public const int STYLE_BoldBlue1_RegularBlue1_optionalRegularBlue1 = 3;
		public const int STYLE_BoldBlue2_optionalRegularBlue1           = 4;

		/// <summary>
		/// This second group continues at 5, so all eight style ids from 0 to 7 stay distinct.
		/// </summary>
		public const int STYLE_BoldBlue1_RegularB1_URLRegularGrey1      = 5;
		public const int STYLE_BoldBlue1_URLRegularBlue2                = 6;
		public const int STYLE_BoldBlue5_optionalRegularBlue1           = 7;

		/// <summary>
		/// The record has slots 0 to 11 and ARRAY_SIZE_EXTERNAL_CALL_DATA = 12 sizes it. It mixes a
		/// query string, a total, map tile type, zoom, centre coordinates and a manager instance,
		/// so the values sit in an untyped object[].
		/// </summary>
		public const int IDX_EXTERNAL_CALL_DATA_QUERY_STRING        = 0;
		public const int IDX_EXTERNAL_CALL_DATA_TOTAL               = 1;
		public const int IDX_EXTERNAL_CALL_DATA_REFERENCE           = 2;
		public const int IDX_EXTERNAL_CALL_DATA_ITEMS               = 3;
		public const int IDX_EXTERNAL_CALL_DATA_CATEGORY            = 4;
		public const int IDX_EXTERNAL_CALL_DATA_SUBCATEGORY         = 5;
		public const int IDX_EXTERNAL_CALL_DATA_MAP_TILE_TYPE       = 6;
		public const int IDX_EXTERNAL_CALL_DATA_MAP_ZOOM_LEVEL      = 7;
		public const int IDX_EXTERNAL_CALL_DATA_MAP_CENTER_LATITUDE = 8;
		public const int IDX_EXTERNAL_CALL_DATA_MAP_CENTER_LONGITUDE = 9;
		public const int IDX_EXTERNAL_CALL_DATA_WIDGET_PANEL        = 10;
		public const int IDX_EXTERNAL_CALL_DATA_MANAGER_INSTANCE	= 11;
		public const int ARRAY_SIZE_EXTERNAL_CALL_DATA              = 12;

		/// <summary>
		/// This is a four-slot record (0 to 3) sized by ARRAY_SIYE_EXTERNAL_CALL_ITEM. Reference,
		/// icon URL, icon signature and content always sit at the same positions.
		/// </summary>
		public const int IDX_EXTERNAL_CALL_ITEM_REFERENCE           = 0;
		public const int IDX_EXTERNAL_CALL_ITEM_ICON_URL            = 1;
		public const int IDX_EXTERNAL_CALL_ITEM_ICON_SIG            = 2;
		public const int IDX_EXTERNAL_CALL_ITEM_CONTENT             = 3;
		public const int ARRAY_SIYE_EXTERNAL_CALL_ITEM              = 4;

		/// <summary>
		/// The value is 1, not 0, so any position computed from it starts counting at one.
		/// </summary>
		public const int INDEX_OF_FIRST_RESULT = 1;

        /// <summary>
        /// MAX_CACHED_CONTENT_PAGES is public, while the categorized-page limit of 10 and the
        /// frontpage constant are private to this class.
        /// </summary>
        private const int MAX_CACHED_CATEGORIZED_PAGES = 10;
        public const int MAX_CACHED_CONTENT_PAGES = 5;
        private const int MAX_FRONTPAGE_CACHE_TIME = 300000;

		/// <summary>
		/// These are eight distinct private ids from 0 to 7, one for each request kind in the
		/// names. They are identifiers, not flags.
		/// </summary>
		private const int METHOD_PERFORM_CLUSTERED_SEARCH = 0;
		private const int METHOD_PERFORM_CATEGORIZED_SEARCH = 1;
		private const int METHOD_GET_CONTENT_SEARCH = 2;
		private const int METHOD_GET_CONTENT_FRONTPAGE = 3;
		private const int METHOD_SET_CONTENT = 4;
		private const int METHOD_GET_FRONTPAGE = 5;
		private const int METHOD_GET_PREFERENCES = 6;
		private const int METHOD_SET_PREFERENCES = 7;

		/// <summary>
		/// The values are separate powers of two, so callers can combine them with |. For example,
		/// SEARCH_FREE_CACHE_1 | SEARCH_FREE_CACHED_CONTENT = 5, and (flags &amp;
		/// SEARCH_FREE_CACHE_2) != 0 tests one bit. SEARCH_FREE_ALL is its own bit (16), not the
		/// union 15 of the other four.
		/// </summary>
		public const int SEARCH_FREE_CACHE_1 = 1;
		public const int SEARCH_FREE_CACHE_2 = 2;
		public const int SEARCH_FREE_CACHED_CONTENT = 4;
		public const int SEARCH_FREE_CACHED_CONTENT_NO_CACHE = 8;
		public const int SEARCH_FREE_ALL = 16;


		/// <summary>
		/// Several values are slash paths. The three calendar sub-contexts start with "calendar/"
		/// and the full address book context starts with "addressbook/", so a prefix test on
		/// "calendar" matches four contexts while an equality test matches one.
		/// </summary>
		public const String SEARCH_CONTEXT_FLICKR = "flickr";
		public const String SEARCH_CONTEXT_MAIL = "mail";
		public const String SEARCH_CONTEXT_TODAY = "today";
		public const String SEARCH_CONTEXT_CALENDAR = "calendar";
		public const String SEARCH_CONTEXT_CALENDAR_AGENDA = "calendar/agenda";
		public const String SEARCH_CONTEXT_CALENDAR_DAY = "calendar/day";
		public const String SEARCH_CONTEXT_CALENDAR_WEEK = "calendar/week";
		public const String SEARCH_CONTEXT_ADDRESS_BOOK = "addressbook";
		public const String SEARCH_CONTEXT_ADDRESS_BOOK_ALL = "addressbook/all";
		public const String SEARCH_CONTEXT_SEARCH_BY_CATEGORY = "local/search_by_category";
		public const String SEARCH_CONTEXT_SEARCH_NEIGHBORHOOD = "local/neighborhood";
		public const String SEARCH_CONTEXT_SEARCH_MESSENGER = "messenger";

		/// <summary>
		/// The key joins five numbered placeholders with '#'. Filling them in order with a, b, c, d
		/// and e gives "a#b#c#d#e".
		/// </summary>
		private const String CACHE_KEY_LIST   = "%1#%2#%3#%4#%5";

		/// <summary>
		/// The search parameter record has eight slots (0 to 7) and ARRAY_LENGTH_SEARCH_PARAMS
		/// sizes it.
		/// </summary>
		public const int IDX_SEARCH_PARAMS_TERM = 0;
		public const int IDX_SEARCH_PARAMS_CONTEXT = 1;
		public const int IDX_SEARCH_PARAMS_REFERENCE = 2;
		public const int IDX_SEARCH_PARAMS_LOCATION = 3;
		public const int IDX_SEARCH_PARAMS_LOCATION_EXPLICIT = 4;
		public const int IDX_SEARCH_PARAMS_ADD_TO_LRU = 5;
		public const int IDX_SEARCH_PARAMS_LOADING_TITLE = 6;
		public const int IDX_SEARCH_PARAMS_SERVER_REFERENCE = 7;
		public const int ARRAY_LENGTH_SEARCH_PARAMS = 8;

		/// <summary>
		/// The cluster parameter record has six slots. The offset and total sit in the last two, 4
		/// and 5.
		/// </summary>
		public const int IDX_CLUSTER_PARAMS_CATEGORY = 0;
		public const int IDX_CLUSTER_PARAMS_SUB_CATEGORY = 1;
		public const int IDX_CLUSTER_PARAMS_CLUSTER_REFERENCE = 2;
		public const int IDX_CLUSTER_PARAMS_CLUSTER_TERM = 3;
		public const int IDX_CLUSTER_PARAMS_OFFSET = 4;
		public const int IDX_CLUSTER_PARAMS_TOTAL = 5;
		public const int ARRAY_LENGTH_CLUSTER_PARAMS = 6;

		/// <summary>
		/// These are the landing-page request parameters, four slots in all. They differ from the
		/// IDX_LANDING_PAGE_* cache entry layout further down: slot 2 here is loading text, but
		/// there it is page data.
		/// </summary>
		public const int IDX_LANDINGPAGE_REFERENCE = 0;
		public const int IDX_LANDINGPAGE_USE_CACHED_VERSION = 1;
		public const int IDX_LANDINGPAGE_LOADING_TEXT = 2;
		public const int IDX_LANDINGPAGE_VIA_FRONTPAGE = 3;
		public const int ARRAY_LENGTH_LANDINGPAGE_PARAMS = 4;

		/// <summary>
		/// This is a five-slot item page record. The reference sits at 1, before category and
		/// sub-category, unlike the ext-item layout below, where the reference comes last.
		/// </summary>
		public const int IDX_ITEMPAGE_DATA = 0;
		public const int IDX_ITEMPAGE_REFERENCE = 1;
		public const int IDX_ITEMPAGE_CATEGORY = 2;
		public const int IDX_ITEMPAGE_SUB_CATEGORY = 3;
		public const int IDX_ITEMPAGE_AD_DATA = 4;
		public const int ARRAY_LENGTH_ITEMPAGE_PARAMS = 5;

		/// <summary>
		/// This is a three-slot record: category 0, sub-category 1, reference 2.
		/// </summary>
		public const int IDX_EXT_ITEM_CATEGORY = 0;
		public const int IDX_EXT_ITEM_SUB_CATEGORY = 1;
		public const int IDX_EXT_ITEM_REFERENCE = 2;
		public const int EXT_ITEM_PROPERTY_COUNT = 3;

		/// <summary>
		/// The cached content record has ten slots. Its cache flags, max age and ETag at 1 to 3 are
		/// the IDX_CACHE_INFO_* slots 0 to 2 shifted up by one, because a timestamp takes slot 0.
		/// For example, IDX_CACHE_INFO_ETAG (2) lines up with IDX_CACHED_CONTENT_CACHE_ETAG (3).
		/// </summary>
		private const int IDX_CACHED_CONTENT_CACHE_TIMESTAMP = 0;
		private const int IDX_CACHED_CONTENT_CACHE_FLAGS = 1;
		private const int IDX_CACHED_CONTENT_CACHE_MAX_AGE = 2;
		private const int IDX_CACHED_CONTENT_CACHE_ETAG = 3;
		private const int IDX_CACHED_CONTENT_CATEGORY = 4;
		private const int IDX_CACHED_CONTENT_SUBCATEGORY = 5;
		private const int IDX_CACHED_CONTENT_REFERENCE = 6;
		private const int IDX_CACHED_CONTENT_DATA = 7;
		private const int IDX_CACHED_CONTENT_LOCATION = 8;
		private const int IDX_CACHED_CONTENT_FORMVALUES = 9;
		private const int ARRAY_LENGTH_CACHED_CONTENT = 10;

		/// <summary>
		/// This three-slot layout has the same data, timestamp and login status as the instance
		/// fields m_cachedFrontpage, m_cachedFrontpageTimeStamp and m_cachedFrontpageSignedIn.
		/// </summary>
		private const int IDX_CACHED_FRONTPAGE_DATA = 0;
		private const int IDX_CACHED_FRONTPAGE_TIMESTAMP = 1;
		private const int IDX_CACHED_FRONTPAGE_LOGIN_STATUS = 2;
		private const int ARRAY_LENGTH_CACHED_FRONTPAGE = 3;

		/// <summary>
		/// The map points container has four slots: base name, auto-number, coordinate format and
		/// the points. Its length constant is private.
		/// </summary>
		public const int IDX_MAP_POINTS_BASENAME = 0;
		public const int IDX_MAP_POINTS_AUTONUMBER = 1;
		public const int IDX_MAP_POINTS_COORDFORMAT = 2;
		public const int IDX_MAP_POINTS_POINTS = 3;
		private const int ARRAY_LENGTH_MAP_POINTS = 4;

		/// <summary>
		/// A single map point has six slots, with latitude and longitude in the last two (4 and 5).
		/// </summary>
		public const int IDX_MAP_POINT_INDEX = 0;
		public const int IDX_MAP_POINT_NAME = 1;
		public const int IDX_MAP_POINT_ICON = 2;
		public const int IDX_MAP_POINT_TEXT = 3;
		public const int IDX_MAP_POINT_LATITUDE = 4;
		public const int IDX_MAP_POINT_LONGITUDE = 5;
		private const int ARRAY_LENGTH_MAP_POINT = 6;

		/**
		 * Maximum number of items that can be shown on screen. Only used to determine when
		 * to automatically show the total amount of results.
		 */
		private const int RESULT_COUNT_DISPLAY_LIMIT = 1000000;

		/// <summary>
		/// These are string keys for dictionary-style data. The "x_" prefix marks most of them
		/// apart from plain names such as "label", "number" or "rating".
		/// </summary>
		public const String KEY_LABEL = "label";
		public const String KEY_SUBLINE = "subline";
		public const String KEY_DATE = "x_date";
		public const String KEY_ADVERTISEMENT_INDEX = "x_ad_idx";
		public const String KEY_TRACKING_ID = "x_tracking_id";
		public const String KEY_DIALOG_LABEL    = "x_dialog_label";
		public const String KEY_SUCCESS_MESSAGE = "x_success_message";
		public const String KEY_TYPE = "x_type";
		public const String KEY_SUBMIT_URL_PREFIX = "x_submit_url_prefix";
		public const String KEY_ICON = "x_icon";
		public const String KEY_URL_LINK = "link_url";
		public const String KEY_URL_SIG = "signature";
		public const String KEY_URL_RENDER = "render";
		public const String KEY_URL_FORMAT = "x_format";
		public const String KEY_URL_TOS = "tos";
		public const String KEY_PHONE_NUMBER = "number";
		public const String KEY_RATING_NAME = "name";
		public const String KEY_RATING_VALUE = "rating";
		public const String KEY_RATING_COMMENT = "review";
		public const String KEY_RATING_DISPLAYID = "displayId";
		public const String KEY_RATING_TITLE = "title";
		/// <summary>
		/// KEY_SEARCH_TYPE, KEY_TYPE and KEY_WATCHLIST_TYPE all hold "x_type", so a lookup through
		/// any of the three reads the same entry.
		/// </summary>
		public const String KEY_SEARCH_TYPE = "x_type";
		public const String KEY_SEARCH_TERM = "x_term";
		public const String KEY_SEARCH_CONTEXT = "x_context";
		public const String KEY_SEARCH_TOTAL = "x_total";
		public const String KEY_SEARCH_CATEGORY = "x_cat";
		public const String KEY_SEARCH_SUB_CATEGORY = "x_subcat";
		public const String KEY_FEED_URL = "feed_url";
		public const String KEY_FEED_TITLE = "feed_title";
		public const String KEY_ITEM_ID = "item_id";
		public const String KEY_ITEM_TITLE = "item_title";
		public const String KEY_CONTENT_REFERENCE = "x_reference";
		public const String KEY_INVALIDATE = "x_invalidate";
		public const String KEY_TEXT = "text";
		public const String KEY_SETCONTENT_OPTIONS_HEADER = "x_header";
		public const String KEY_SETCONTENT_OPTIONS_COUNT = "x_count";
		/// <summary>
		/// The label, icon and key templates carry a %1 placeholder. Filling it with 2 yields
		/// "x_label_2", "x_icon_2" and "x_key_2", one key per numbered option, with the count under
		/// x_count.
		/// </summary>
		public const String KEY_SETCONTENT_OPTIONS_LABEL = "x_label_%1";
		public const String KEY_SETCONTENT_OPTIONS_ICON = "x_icon_%1";
		public const String KEY_SETCONTENT_OPTIONS_KEY = "x_key_%1";
		public const String KEY_SETCONTENT_OPTIONS_SUCCESS = "x_success";
		public const String KEY_SETCONTENT_OPTIONS_FAILURE = "x_failure";
		public const String KEY_SETCONTENT_OPTIONS_CHOSEN = "x_chosen";
		public const String KEY_WATCHLIST_CLASSIFICATION = "x_classification";
		public const String KEY_WATCHLIST_TITLE = "x_title";
		public const String KEY_WATCHLIST_TYPE  = "x_type";
		public const String KEY_WATCHLIST_DATA  = "x_data";
		public const String KEY_MAIL_TO          = "x_to";
		public const String KEY_MAIL_CC          = "x_cc";
		public const String KEY_MAIL_SUBJECT     = "x_subject";
		public const String KEY_MAIL_BODY        = "x_body";
		public const String KEY_MAIL_MESSAGE_ID  = "x_mid";
		public const String KEY_MAIL_FOLDER_ID   = "x_fid";
		public const String KEY_LOCATION         = "location";
		public const String KEY_CITY             = "city";
		public const String KEY_STATE            = "state";
		public const String KEY_COUNTRY          = "country";
		public const String KEY_AB_ID            = "x_abid";
		public const String KEY_YAHOO_ID         = "x_yid";
		public const String KEY_FLICKR_ID        = "x_nsid";
		public const String KEY_MERGED_AB_ID     = "x_m_abid";
		public const String KEY_SPACE_ID         = "x_spaceid";
		public const String KEY_PROP             = "x_prop";
		public const String KEY_ETAG             = "x_etag";
		public const String KEY_CACHE_CONTROL    = "x_cache_control";

		/// <summary>
		/// VALUE_SMS is upper case while the other two values are lower case, so an exact string
		/// comparison must use that casing.
		/// </summary>
		public const String VALUE_EMAIL         = "email";
		public const String VALUE_PHONE         = "phone";
		public const String VALUE_SMS           = "SMS";

		/// <summary>
		/// Three search type strings, one of which is "map". They are distinct from the
		/// SEARCH_CONTEXT_* values above.
		/// </summary>
		public const String SEARCH_TYPE_CLUSTERED      = "clustered";
		public const String SEARCH_TYPE_CATEGORIZED    = "categorized";
		public const String SEARCH_TYPE_MAP            = "map";

		/// <summary>
		/// The cache flags are bits 1, 2 and 4 and combine into one int. For example, CF_NO_CACHE |
		/// CF_MUST_REVALIDATE = 5, and CF_NO_STORE tests as (flags &amp; 2) != 0.
		/// </summary>
		private const int CF_NO_CACHE         = 1;
		private const int CF_NO_STORE         = 2;
		private const int CF_MUST_REVALIDATE  = 4;

        // Content layout
        public const String SWITCHER_STYLE_LR = "lr";
        public const String SWITCHER_STYLE_L  = "l";
        public const String SWITCHER_STYLE_R  = "r";

        /// <summary>
        /// LINK_TYPE_AUTO holds the string "reference", not a word matching its name, so data must
        /// carry "reference" to match it. Every link type string here is distinct.
        /// </summary>
        public const String LINK_TYPE_RATING        = "rating";
        public const String LINK_TYPE_REVIEW        = "review";
        public const String LINK_TYPE_RATING_REVIEW = "rating_review";
        public const String LINK_TYPE_OPTIONS       = "options";
        public const String LINK_TYPE_INPUT         = "input";
        public const String LINK_TYPE_SIMPLE        = "simple";
        public const String LINK_TYPE_SIMPLE_BOLD   = "simple_bold";
        public const String LINK_TYPE_MORE          = "more";
        public const String LINK_TYPE_SUBMIT        = "submit";
        public const String LINK_TYPE_CONFIRM       = "confirm";
        public const String LINK_TYPE_EDIT          = "edit";
        public const String LINK_TYPE_AUTO          = "reference";
        public const String LINK_TYPE_NEW_PAGE      = "new";
        public const String LINK_TYPE_RESET         = "reset";

        /// <summary>
        /// These are three distinct reference type strings: header, short and body.
        /// </summary>
        public const String REF_TYPE_HEADER         = "header";
        public const String REF_TYPE_SHORT          = "short";
        public const String REF_TYPE_BODY           = "body";

        /// <summary>
        /// These short storage keys are private. Together with RMS_KEY_RECENT and
        /// RMS_KEY_LANDING_PAGES below, all four strings differ.
        /// </summary>
        private const String RMS_KEY_RESET_COUNTER  = "src";
        private const String RMS_KEY_CACHED_FRONTPAGE = "sfp";

		/// <summary>
		/// The cached search data record has six slots. The results come last at 5, after
		/// did-you-mean, also-try, locations, date and tracking id.
		/// </summary>
		private const int IDX_CACHED_DATA_DID_YOU_MEAN	= 0;
		private const int IDX_CACHED_DATA_ALSO_TRY		= 1;
		private const int IDX_CACHED_DATA_LOCATIONS		= 2;
		private const int IDX_CACHED_DATA_DATE			= 3;
		private const int IDX_CACHED_DATA_TRACKING_ID	= 4;
		private const int IDX_CACHED_DATA_RESULTS		= 5;
		private const int ARRAY_LENGTH_CACHED_DATA		= 6;

		// List result
		public const int IDX_LIST_CATEGORY		 = 0;
		/// <summary>
		/// The list record has nine slots (0 to 8). LIST_PROPERTY_COUNT is private while the slot
		/// indices are public, a pattern repeated for most groups below. Outside code can read
		/// fields by index, but only this class, across its partial files, can use the constant to
		/// size such an array.
		/// </summary>
		public const int IDX_LIST_SUB_CATEGORY	 = 1;
		public const int IDX_LIST_TOTAL			 = 2;
		public const int IDX_LIST_REFERENCE		 = 3;
		public const int IDX_LIST_PRESENTATION	 = 4;
		public const int IDX_LIST_ITEMS			 = 5;
		public const int IDX_LIST_MAP_DATA		 = 6;
		public const int IDX_LIST_LINK		     = 7;
		public const int IDX_LIST_TRACKING_ID    = 8;
		private const int LIST_PROPERTY_COUNT	 = 9;

		// Item presentation & commands
		public const int IDX_ITEM_CATEGORY		 = 0;
		/// <summary>
		/// The item record has six slots. The presentation at slot 4 is described by its own
		/// IDX_PRESENTATION_* layout.
		/// </summary>
		public const int IDX_ITEM_TRACKING_ID    = 1;
		public const int IDX_ITEM_PAGE_ID		 = 2;
		public const int IDX_ITEM_REFERENCE		 = 3;
		public const int IDX_ITEM_PRESENTATION	 = 4;
		public const int IDX_ITEM_CONTENT		 = 5;
		private const int ITEM_PROPERTY_COUNT	 = 6;

		// Item presentation
		public const int IDX_PRESENTATION_TITLE		   = 0;
		/// <summary>
		/// The presentation record has eight slots, including two separate subline slots (4 and 5)
		/// and a rating value and count (2 and 3).
		/// </summary>
		public const int IDX_PRESENTATION_TITLEBAR	   = 1;
		public const int IDX_PRESENTATION_RATING_VALUE = 2;
		public const int IDX_PRESENTATION_RATING_COUNT = 3;
		public const int IDX_PRESENTATION_SUBLINE_1    = 4;
		public const int IDX_PRESENTATION_SUBLINE_2    = 5;
		public const int IDX_PRESENTATION_ICON         = 6;
		public const int IDX_PRESENTATION_LINK	       = 7;
		private const int PRESENTATION_PROPERTY_COUNT  = 8;

		// Page ID
		public const int IDX_PAGEID_TYPE		= 0;
		/// <summary>
		/// The page id record has five slots. The IDX_CONTENT_PAGEID_* layout holds the same five
		/// fields three places later, after the shared content header. For example, IDX_PAGEID_TYPE
		/// 0 lines up with IDX_CONTENT_PAGEID_TYPE 3.
		/// </summary>
		public const int IDX_PAGEID_ACTION		= 1;
		public const int IDX_PAGEID_LABEL		= 2;
		public const int IDX_PAGEID_PHONE_NUMBER	= 3;
		public const int IDX_PAGEID_REFERENCE   = 4;
		private const int PAGEID_PROPERTY_COUNT	= 5;

		// Content cell items
		public const int CONTENT_ELEMENT_IMAGE       = 0;
		/// <summary>
		/// The element type codes run from 0 to 27. Each group of IDX_CONTENT_* indices below
		/// describes the record for one of these codes.
		/// </summary>
		public const int CONTENT_ELEMENT_TEXT        = 1;
		public const int CONTENT_ELEMENT_SPACER      = 2;
		public const int CONTENT_ELEMENT_IMAGE_TEXT  = 3;
		public const int CONTENT_ELEMENT_LINK        = 4;
		public const int CONTENT_ELEMENT_RATING      = 5;
		public const int CONTENT_ELEMENT_GRID        = 6;
		public const int CONTENT_ELEMENT_SWITCHER    = 8;
		public const int CONTENT_ELEMENT_CONTACT_HEADER   = 9;
		public const int CONTENT_ELEMENT_SUPPRESS_COMMANDS = 10;
		public const int CONTENT_ELEMENT_MODULE      = 11;
		public const int CONTENT_ELEMENT_FORM        = 12;
		public const int CONTENT_ELEMENT_FIELD       = 13;
		public const int CONTENT_ELEMENT_PAGEID      = 14;
		public const int CONTENT_ELEMENT_ADS         = 15;
		public const int CONTENT_ELEMENT_OPTIONS     = 16;
		public const int CONTENT_ELEMENT_OPTION      = 17;
		public const int CONTENT_ELEMENT_SEARCH      = 18;
		public const int CONTENT_ELEMENT_PAGINATE    = 19;
		public const int CONTENT_ELEMENT_MAP         = 20;
		public const int CONTENT_ELEMENT_SWITCHER_REF = 21;
		public const int CONTENT_ELEMENT_HEADER      = 22;
		public const int CONTENT_ELEMENT_YAHOO       = 23;
		public const int CONTENT_ELEMENT_BANNER_AD   = 24;
		public const int CONTENT_ELEMENT_META        = 25;
		public const int CONTENT_ELEMENT_HR          = 26;
		public const int CONTENT_ELEMENT_TABLE       = 27;

		/// <summary>
		/// These three header slots (type, id, position) come first in every content element layout
		/// below, so each group's own fields start at index 3. A text record, for example, has
		/// CONTENT_TEXT_PROPERTY_COUNT = 9 slots: 0 to 2 shared, and 3 to 8 for style, colour,
		/// background colour, data, inline and shorten.
		/// </summary>
		public const int IDX_CONTENT_ELEMENT_TYPE = 0;
		public const int IDX_CONTENT_ELEMENT_ID = 1;
		public const int IDX_CONTENT_ELEMENT_POS = 2;

		// Link
        public const int IDX_CONTENT_LINK_ACTION = 3;
        /// <summary>
        /// The link record has 13 slots (0 to 12). The secure slot is last at 12, and tracking id,
        /// commands, colour and extra fill 8 to 11.
        /// </summary>
        public const int IDX_CONTENT_LINK_TYPE = 4;
		public const int IDX_CONTENT_LINK_ICON = 5;
		public const int IDX_CONTENT_LINK_PARAMS = 6;          // style, inline links or number of ref depending on element type
		public const int IDX_CONTENT_LINK_STYLE = 7;
		public const int IDX_CONTENT_LINK_TRACKING_ID = 8;
		public const int IDX_CONTENT_LINK_COMMANDS = 9;
		public const int IDX_CONTENT_LINK_COLOR = 10;
		public const int IDX_CONTENT_LINK_EXTRA = 11;
		public const int IDX_CONTENT_LINK_SECURE = 12;
		public const int CONTENT_LINK_PROPERTY_COUNT = 13;

		// Icon
		public const int IDX_CONTENT_ICON_ALIGN = 3;
		/// <summary>
		/// The icon record has 14 slots. Slots 9 and 10 pair a set of alternates with the index of
		/// the chosen one.
		/// </summary>
		public const int IDX_CONTENT_ICON_DATA = 4;
		public const int IDX_CONTENT_ICON_PREVIEW = 5;
		public const int IDX_CONTENT_ICON_SIG = 6;
		public const int IDX_CONTENT_ICON_TEXT = 7;
		public const int IDX_CONTENT_ICON_SIZE = 8;
		public const int IDX_CONTENT_ICON_ALTERNATES = 9;
		public const int IDX_CONTENT_ICON_ALTERNATE_SELECTED = 10;
		public const int IDX_CONTENT_ICON_INLINE = 11;
		public const int IDX_CONTENT_ICON_LINK = 12;
		public const int IDX_CONTENT_ICON_EXTRA = 13;
		private const int CONTENT_ICON_PROPERTY_COUNT = 14;

		// Spacer
		public const int IDX_CONTENT_SPACER_VISIBILITY = 3;
		/// <summary>
		/// The spacer record has four slots: the shared header plus one visibility slot.
		/// </summary>
		private const int CONTENT_SPACER_PROPERTY_COUNT = 4;

		// Image Text
		public const int IDX_CONTENT_IMAGE_TEXT_TYPE = 3;
		/// <summary>
		/// The image-text record has twelve slots. Left, centre and right data are separate slots
		/// (6 to 8) next to primary and other links (4 and 5).
		/// </summary>
		public const int IDX_CONTENT_IMAGE_TEXT_LINK_PRIMARY = 4;
		public const int IDX_CONTENT_IMAGE_TEXT_LINK_OTHER = 5;
		public const int IDX_CONTENT_IMAGE_TEXT_DATA_LEFT = 6;
		public const int IDX_CONTENT_IMAGE_TEXT_DATA_CENTER = 7;
		public const int IDX_CONTENT_IMAGE_TEXT_DATA_RIGHT = 8;
		public const int IDX_CONTENT_IMAGE_TEXT_BGCOLOR = 9;
		public const int IDX_CONTENT_IMAGE_TEXT_STYLE = 10;
		public const int IDX_CONTENT_IMAGE_TEXT_SECTION_FLAGS = 11;
		private const int CONTENT_IMAGE_TEXT_PROPERTY_COUNT = 12;

		// Text
		public const int IDX_CONTENT_TEXT_STYLE = 3;
		public const int IDX_CONTENT_TEXT_COLOR = 4;
		public const int IDX_CONTENT_TEXT_BGCOLOR = 5;
		public const int IDX_CONTENT_TEXT_DATA = 6;
		public const int IDX_CONTENT_TEXT_INLINE = 7;
		public const int IDX_CONTENT_TEXT_SHORTEN = 8;
		private const int CONTENT_TEXT_PROPERTY_COUNT = 9;

		// Rating
		public const int IDX_CONTENT_RATING_VALUE	  = 3;
		/// <summary>
		/// The rating record has six slots: value, count and inline after the header.
		/// </summary>
		public const int IDX_CONTENT_RATING_COUNT     = 4;
		public const int IDX_CONTENT_RATING_INLINE	  = 5;
		private const int CONTENT_RATING_PROPERTY_COUNT = 6;

		// Grid
		public const int IDX_CONTENT_GRID_STYLE	     = 3;
		/// <summary>
		/// The grid record has six slots: style, items and footer. The GRID_STYLE_* bits are
		/// defined below.
		/// </summary>
		public const int IDX_CONTENT_GRID_ITEMS = 4;
		public const int IDX_CONTENT_GRID_FOOTER = 5;
		private const int CONTENT_GRID_PROPERTY_COUNT = 6;

		// Switcher
		public const int IDX_CONTENT_SWITCHER_STYLE = 3;
		/// <summary>
		/// The switcher record has seven slots, with two link slots at 5 and 6. The
		/// SWITCHER_STYLE_* strings "lr", "l" and "r" are defined above.
		/// </summary>
		public const int IDX_CONTENT_SWITCHER_LABEL = 4;
		public const int IDX_CONTENT_SWITCHER_LINK_1 = 5;
		public const int IDX_CONTENT_SWITCHER_LINK_2 = 6;
		private const int CONTENT_SWITCHER_PROPERTY_COUNT = 7;

		// Header Contact
		public const int IDX_CONTENT_CONTACT_HEADER_USER_ID = 3;
		/// <summary>
		/// The contact header record has four slots, with a user id at 3.
		/// </summary>
		private const int CONTENT_CONTACT_HEADER_PROPERTY_COUNT = 4;

		// Suppress Commands
		public const int IDX_CONTENT_SUPPRESS_COMMANDS_FLAGS = 3;
		/// <summary>
		/// The suppress-commands record has four slots, with a flags slot at 3. The SUPPRESS_CMD_*
		/// bits are defined below.
		/// </summary>
		private const int CONTENT_SUPPRESS_COMMANDS_PROPERTY_COUNT = 4;

		// Module
		public const int IDX_CONTENT_MODULE_TYPE = 3;
		/// <summary>
		/// The module record has six slots: type, style and a nested elements slot.
		/// </summary>
		public const int IDX_CONTENT_MODULE_STYLE = 4;
		public const int IDX_CONTENT_MODULE_ELEMENTS = 5;
		private const int CONTENT_MODULE_PROPERTY_COUNT = 6;

		// Form
		public const int IDX_CONTENT_FORM_ACTION = 3;
		/// <summary>
		/// The form record has nine slots. Action, link, elements, type, scheme and serialization
		/// occupy 3 to 8.
		/// </summary>
		public const int IDX_CONTENT_FORM_LINK = 4;
		public const int IDX_CONTENT_FORM_ELEMENTS = 5;
		public const int IDX_CONTENT_FORM_TYPE = 6;
		public const int IDX_CONTENT_FORM_SCHEME = 7;
		public const int IDX_CONTENT_FORM_SERIALIZATION = 8;
		private const int CONTENT_FORM_PROPERTY_COUNT = 9;

		// Field
		public const int IDX_CONTENT_FIELD_TYPE = 3;
		/// <summary>
		/// The field record has ten slots. Both a list of selectable values (7) and the current
		/// value (8) are kept.
		/// </summary>
		public const int IDX_CONTENT_FIELD_ID = 4;
		public const int IDX_CONTENT_FIELD_SELECTED = 5;
		public const int IDX_CONTENT_FIELD_LABEL = 6;
		public const int IDX_CONTENT_FIELD_SELECTABLE_VALUES = 7;
		public const int IDX_CONTENT_FIELD_CURRENT_VALUE = 8;
		public const int IDX_CONTENT_FIELD_SERIALIZATION = 9;
		private const int CONTENT_FIELD_PROPERTY_COUNT = 10;

		// Page ID
		public const int IDX_CONTENT_PAGEID_TYPE = 3;
		/// <summary>
		/// This is the content-element form of the page id, with the fields from IDX_PAGEID_* moved
		/// up by three.
		/// </summary>
		public const int IDX_CONTENT_PAGEID_ACTION = 4;
		public const int IDX_CONTENT_PAGEID_LABEL = 5;
		public const int IDX_CONTENT_PAGEID_PHONE_NUMBER = 6;
		public const int IDX_CONTENT_PAGEID_REFERENCE = 7;
		private const int CONTENT_PAGEID_PROPERTY_COUNT = 8;

		// Ads
		public const int IDX_CONTENT_ADS_REFERENCE = 3;
		/// <summary>
		/// The ads record has eight slots: reference, type, keywords, partner id and count.
		/// </summary>
		public const int IDX_CONTENT_ADS_TYPE = 4;
		public const int IDX_CONTENT_ADS_KEYWORDS = 5;
		public const int IDX_CONTENT_ADS_PARTNERID = 6;
		public const int IDX_CONTENT_ADS_COUNT = 7;
		private const int CONTENT_ADS_PROPERTY_COUNT = 8;

		// Options container
		public const int IDX_CONTENT_OPTIONS_TYPE = 3;
		/// <summary>
		/// The options container has six slots, with its type at 3. The OPTIONS_TYPE_* values are
		/// defined below.
		/// </summary>
		public const int IDX_CONTENT_OPTIONS_LABEL = 4;
		public const int IDX_CONTENT_OPTIONS_ITEMS = 5;
		private const int CONTENT_OPTIONS_PROPERTY_COUNT = 6;

		// Option
		public const int IDX_CONTENT_OPTION_TYPE = 3;
		/// <summary>
		/// A single option record has eight slots: type, key, link, selected flag and blocks.
		/// </summary>
		public const int IDX_CONTENT_OPTION_KEY = 4;
		public const int IDX_CONTENT_OPTION_LINK = 5;
		public const int IDX_CONTENT_OPTION_SELECTED = 6;
		public const int IDX_CONTENT_OPTION_BLOCKS = 7;
		private const int CONTENT_OPTION_PROPERTY_COUNT = 8;

		// Search
		public const int IDX_CONTENT_SEARCH_TYPE = 3;
		/// <summary>
		/// The search record has 17 slots (0 to 16), the largest content layout in this class.
		/// </summary>
		public const int IDX_CONTENT_SEARCH_BGCOLOR = 4;
		public const int IDX_CONTENT_SEARCH_QUERY = 5;
		public const int IDX_CONTENT_SEARCH_QUERYNAME = 6;
		public const int IDX_CONTENT_SEARCH_CONTEXT = 7;
		public const int IDX_CONTENT_SEARCH_CAT_SELECTED = 8;
		public const int IDX_CONTENT_SEARCH_CAT_FIXED = 9;
		public const int IDX_CONTENT_SEARCH_CAT = 10;
		public const int IDX_CONTENT_SEARCH_SUBCAT = 11;
		public const int IDX_CONTENT_SEARCH_LABEL_CAT = 12;
		public const int IDX_CONTENT_SEARCH_LABEL = 13;
		public const int IDX_CONTENT_SEARCH_LOCATION_SOURCE = 14;
		public const int IDX_CONTENT_SEARCH_LOCATION = 15;
		public const int IDX_CONTENT_SEARCH_LINK = 16;
		private const int CONTENT_SEARCH_PROPERTY_COUNT = 17;

		// Paginate
		public const int IDX_CONTENT_PAGINATE_PREVIOUS = 3;
		/// <summary>
		/// The paginate record has six slots: previous, next and back.
		/// </summary>
		public const int IDX_CONTENT_PAGINATE_NEXT = 4;
		public const int IDX_CONTENT_PAGINATE_BACK = 5;
		private const int CONTENT_PAGINATE_PROPERTY_COUNT = 6;

		// Map
		public const int IDX_CONTENT_MAP_TYPE = 3;
		/// <summary>
		/// The map record has eleven slots. Origin and destination are separate slots (8 and 9)
		/// from the points slot (10).
		/// </summary>
		public const int IDX_CONTENT_MAP_FLAGS = 4;
		public const int IDX_CONTENT_MAP_ZOOM = 5;
		public const int IDX_CONTENT_MAP_CENTER = 6;
		public const int IDX_CONTENT_MAP_EDGE = 7;
		public const int IDX_CONTENT_MAP_DD_ORIGIN = 8;
		public const int IDX_CONTENT_MAP_DD_DESTINATION = 9;
		public const int IDX_CONTENT_MAP_POINTS = 10;
		private const int CONTENT_MAP_PROPERTY_COUNT = 11;

		// Switcher Ref
		public const int IDX_CONTENT_SWREF_TYPE = 3;
		/// <summary>
		/// The switcher reference record has five slots: type and ref id.
		/// </summary>
		public const int IDX_CONTENT_SWREF_REFID = 4;
		private const int CONTENT_SWREF_PROPERTY_COUNT = 5;

		/// <summary>
		/// The count is 3, so this element carries only the shared type, id and position slots and
		/// no fields of its own.
		/// </summary>
		public const int CONTENT_YAHOO_PROPERTY_COUNT = 3;

		// Banner ads
		public const int IDX_CONTENT_BANNER_AD_IMAGE = 3;
		/// <summary>
		/// The banner ad record has six slots: image, text and link.
		/// </summary>
		public const int IDX_CONTENT_BANNER_AD_TEXT = 4;
		public const int IDX_CONTENT_BANNER_AD_LINK = 5;
		private const int CONTENT_BANNER_AD_PROPERTY_COUNT = 6;

		// Meta (reserved in IDL)
		public const int IDX_CONTENT_META_VALUES = 3;
		/// <summary>
		/// The meta record has four slots, with one values slot at 3.
		/// </summary>
		private const int CONTENT_META_PROPERTY_COUNT = 4;

		// Hr
		public const int IDX_CONTENT_HR_TYPE = 3;
		/// <summary>
		/// The rule record has four slots, with a type slot at 3.
		/// </summary>
		private const int CONTENT_HR_PROPERTY_COUNT = 4;

		// Table
		public const int IDX_CONTENT_TABLE_BIAS                  = 3;

		/// <summary>
		/// The bias sits at 3, so the table record runs from the header to the drop rule at 6,
		/// seven slots in all.
		/// </summary>
		public const int IDX_CONTENT_TABLE_COLUMN_DEFINITONS     = 4;
		public const int IDX_CONTENT_TABLE_ROW_DATA              = 5;
		public const int IDX_CONTENT_TABLE_DROP_RULE             = 6;
		private const int CONTENT_TABLE_PROPERTY_COUNT           = 7;

		// Text/span styling
		public const int TEXT_STYLE_FONT_REGULAR = 0x0001;
		/// <summary>
		/// Font bits sit in the low nibble, alignment in bits 4 to 6 and element type in the top
		/// nibble, so one int can hold all three. For example, FONT_BOLD | ALIGN_CENTER |
		/// TYPE_TITLE = 0x40000022.
		/// </summary>
		public const int TEXT_STYLE_FONT_BOLD = 0x0002;
		public const int TEXT_STYLE_ALIGN_LEFT = 0x0010;
		public const int TEXT_STYLE_ALIGN_CENTER = 0x0020;
		public const int TEXT_STYLE_ALIGN_RIGHT = 0x0040;
		public const int TEXT_STYLE_TYPE_TITLEBAR = 0x10000000;
		public const int TEXT_STYLE_TYPE_HEADING = 0x20000000;
		public const int TEXT_STYLE_TYPE_TITLE = 0x40000000;
		/// <summary>
		/// 0x80000000 exceeds int.MaxValue, so unchecked is needed to compile it. As an int it is
		/// negative (int.MinValue), so type tests must mask rather than compare with greater-than.
		/// </summary>
		public const int TEXT_STYLE_TYPE_SUMMARY = unchecked((int)0x80000000);

		/// <summary>
		/// Each mask pulls out one field. For example, 0x40000022 &amp; TEXT_STYLE_ALIGN_MASK =
		/// 0x20 (centre), and &amp; TEXT_STYLE_FONT_MASK = 0x2 (bold).
		/// </summary>
		public const int TEXT_STYLE_FONT_MASK = 0x000F;
		public const int TEXT_STYLE_ALIGN_MASK = 0x00F0;
		public const int TEXT_STYLE_TYPE_MASK = unchecked((int)0xF0000000);

		// Grid styling
		public const int GRID_STYLE_INFOAREA = 0x0001;
		/// <summary>
		/// The grid style bits are 1, 2 and 4 and can be combined. For example, INFOAREA |
		/// SMALL_THUMBS = 5.
		/// </summary>
		public const int GRID_STYLE_NO_FOOTER = 0x0002;
		public const int GRID_STYLE_SMALL_THUMBS = 0x0004;

		public const int SUPPRESS_CMD_REFRESH = 0x0001;
		/// <summary>
		/// The suppression bits are 1, 2 and 4, so suppressing refresh and new search together
		/// gives 3.
		/// </summary>
		public const int SUPPRESS_CMD_NEW_SEARCH = 0x0002;
		public const int SUPPRESS_CMD_REFINE_SEARCH = 0x0004;

		/// <summary>
		/// The option types start at 1, so a default 0 matches none of them.
		/// </summary>
		public const int OPTIONS_TYPE_GOTO = 1;
		public const int OPTIONS_TYPE_OPTIONS = 2;
		public const int OPTIONS_TYPE_SWITCHER = 3;

		public const int MAP_MODE_MAP = 1;
		/// <summary>
		/// The map modes are 1 to 3 and none is 0, so an unset int matches no mode.
		/// </summary>
		public const int MAP_MODE_HYBRID = 2;
		public const int MAP_MODE_SATELLITE = 3;

		/// <summary>
		/// This field is static, so one array is shared by every instance.
		/// </summary>
		private static com.yahoo.go.skinui.ImageHolder[] sm_stars;

		// References for Refine Search dialog
		public const int IDX_REFERENCE_KEY = 0;
		/// <summary>
		/// These are two-slot key/value pairs: key 0, value 1.
		/// </summary>
		public const int IDX_REFERENCE_VALUE = 1;

		// Table parsing
		private const int MAX_NUMBER_OF_TABLE_ROWS = 30;
		/// <summary>
		/// A column definition has five slots: title, required, alignment, emphasised and numeric
		/// emphasis.
		/// </summary>
		public const int IDX_TABLE_COLUMN_TITLE = 0;
		public const int IDX_TABLE_COLUMN_REQUIRED = 1;
		public const int IDX_TABLE_COLUMN_ALIGNMENT = 2;
		public const int IDX_TABLE_COLUMN_EMPHASISED = 3;
		public const int IDX_TABLE_COLUMN_NUMERIC_EMPHASIS = 4;
		private const int TABLE_COLUMN_PROPERTY_COUNT = 5;

		/// <summary>
		/// A row has four slots: title, cells, action and emphasised.
		/// </summary>
		public const int IDX_TABLE_ROW_TITLE = 0;
		public const int IDX_TABLE_ROW_CELLS = 1;
		public const int IDX_TABLE_ROW_ACTION = 2;
		public const int IDX_TABLE_ROW_EMPHASISED = 3;
		private const int TABLE_ROW_PROPERTY_COUNT = 4;

		/// <summary>
		/// A cell record is three slots long, but only slots 1 and 2 are named here.
		/// </summary>
		public const int IDX_TABLE_CELL_DATA = 1;
		public const int IDX_TABLE_CELL_EMPHASISED = 2;
		private const int TABLE_CELL_PROPERTY_COUNT = 3;

		// Parsing of content
		private const int IDX_PARSED_CONTENT_PAGE_DATA = 0;
		/// <summary>
		/// Parsed content has four slots: page data, the cache info record and an error code and
		/// message. The cache info uses the IDX_CACHE_INFO_* layout.
		/// </summary>
		private const int IDX_PARSED_CONTENT_CACHE_INFO = 1;
		private const int IDX_PARSED_CONTENT_ERROR_CODE = 2;
		private const int IDX_PARSED_CONTENT_ERROR_MSG = 3;
		private const int ARRAY_LENGTH_PARSED_CONTENT = 4;

		private const int IDX_CACHE_INFO_FLAGS = 0;
		private const int IDX_CACHE_INFO_MAXAGE = 1;
		private const int IDX_CACHE_INFO_ETAG = 2;
		private const int ARRAY_LENGTH_CACHE_INFO = 3;

		/// <summary>
		/// A recent-item record has four slots: icon, label, subline and reference.
		/// </summary>
		public const int IDX_RECENT_ICON = 0;
		public const int IDX_RECENT_LABEL = 1;
		public const int IDX_RECENT_SUBLINE = 2;
		public const int IDX_RECENT_REFERENCE = 3;
		public const int ARRAY_LENGTH_RECENT_ITEM = 4;

		/// <summary>
		/// A cached landing page record has three slots: reference, timestamp and data. It is not
		/// the four-slot IDX_LANDINGPAGE_* parameter layout above.
		/// </summary>
		public const int IDX_LANDING_PAGE_REFERENCE = 0;
		public const int IDX_LANDING_PAGE_TIMESTAMP = 1;
		public const int IDX_LANDING_PAGE_DATA = 2;
		public const int ARRAY_LENGTH_LANDING_PAGE = 3;

		/// <summary>
		/// The value is 0, so an int left at its default already equals this type.
		/// </summary>
		public const int RECENT_TYPE_ADDRESS_BOOK = 0;

		/// <summary>
		/// Both limits are 50. The recent key has a %1 placeholder, so filling it with 0 gives
		/// "r.0", while the landing-page key "s.lp" is fixed.
		/// </summary>
		private const int MAX_RECENT_ENTRIES = 50;
		private const int MAX_CACHED_LANDING_PAGES = 50;
		private const String RMS_KEY_RECENT = "r.%1";
		private const String RMS_KEY_LANDING_PAGES = "s.lp";

		// Color identifiers
		public const String COLOR_ID_GARGOYLE_GREY   = "gargoyle_grey";
		/// <summary>
		/// Colour ids fall into named-colour, plain-colour, tone and meaning groups. All values are
		/// distinct lower-case strings.
		/// </summary>
		public const String COLOR_ID_ASPHALT_GREY    = "asphalt_grey";
		public const String COLOR_ID_ACTION_RED      = "action_red";
		public const String COLOR_ID_INK_BLUE        = "ink_blue";
		public const String COLOR_ID_SKY_BLUE        = "sky_blue";
		public const String COLOR_ID_SNOW_WHITE      = "snow_white";

		public const String COLOR_ID_GREY            = "grey";
		public const String COLOR_ID_RED             = "red";
		public const String COLOR_ID_BLUE            = "blue";
		public const String COLOR_ID_WHITE           = "white";

		public const String COLOR_ID_DARK            = "dark";
		public const String COLOR_ID_LIGHT           = "light";
		public const String COLOR_ID_SUBDUED         = "subdued";

		public const String COLOR_ID_POSITIVE        = "positive";
		public const String COLOR_ID_NEGATIVE        = "negative";
		public const String COLOR_ID_IMPORTANT       = "important";

		/// <summary>
		/// The gradient ids are distinct from the solid colour ids above. For example,
		/// "sky_blue_gradient" differs from "sky_blue".
		/// </summary>
		public const String COLOR_GRADIENT_ID_SKY_BLUE   = "sky_blue_gradient";
		public const String COLOR_GRADIENT_ID_PALE_BLUE  = "pale_blue_gradient";
		public const String COLOR_GRADIENT_ID_FADE_OUT   = "fade_out";
		public const String COLOR_GRADIENT_ID_FADE_IN    = "fade_in";

		/**
		 * Keep a reference to last loaded SearchManager.
		 */
		private static com.yahoo.go.util.RallaLinWeakReference sm_instance;

        /// <summary>
        /// These initializers repeat the C# defaults (false and 0), so the statics start the same
        /// with or without them. Being static, they are shared by all instances.
        /// </summary>
        private static bool sm_staticSettingsInitialized = false;
        private static bool sm_safeSearchSettingDisabled = false;

        private static int  sm_resetCounter = 0;

        /// <summary>
        /// String and string both refer to System.String, so the mixed spelling in these fields
        /// makes no difference.
        /// </summary>
        private object[]   m_currentSearchParams;
        private string     m_currentSearchDate;
        private string     m_currentSearchTrackingID;
        /// <summary>
        /// This index is held as a long, unlike the int indices used elsewhere.
        /// </summary>
        private long       m_currentAdvertisementIdx;
        /// <summary>
        /// Declared volatile, so a read sees the latest value written by another thread and the
        /// compiler does not cache it in a register.
        /// </summary>
        private volatile int m_parsingSERP;
        /// <summary>
        /// With System.Collections not imported, Vector and Hashtable in this class resolve to the
        /// javaNet.util types.
        /// </summary>
        private Vector     m_clusteredSearchResults;
        private object[]   m_advertisement;
        private object[]   m_didYouMean;
        private object[]   m_alsoTry;
        private object[]   m_locations;
        private string     m_currentTitle;
        /// <summary>
        /// The categorized results are held in an LRUCache, while content parts and the frontpage
        /// use plain Vector fields.
        /// </summary>
        private com.yahoo.go.util.LRUCache m_categorizedSearchResults;

        /// <summary>
        /// The current page data is kept as an object[] record apart from the vector of cached
        /// content parts.
        /// </summary>
        private object[]   m_currentPageData;
        private Vector     m_cachedContentParts;

		/// <summary>
		/// These three fields keep frontpage data, the time it was stored and whether it was
		/// fetched while signed in. A cached copy is only meaningful with all three set together.
		/// </summary>
		private Vector	 m_cachedFrontpage;
		private long	 m_cachedFrontpageTimeStamp;
		private bool	 m_cachedFrontpageSignedIn;

		/// <summary>
		/// The preferences and their type string are separate fields, so one must be updated with
		/// the other.
		/// </summary>
		private Vector	 m_cachedPreferences;
		private String	 m_cachedPreferencesType;

		private object [] m_configData;

		/// <summary>
		/// This is a single flag per instance, false until assigned.
		/// </summary>
		private bool	 m_useInlineBrowser;

		private String	m_fallbackClusterType;

		/// <summary>
		/// These nine strings each hold one category name, such as did-you-mean, also-try, location
		/// or advertisement.
		/// </summary>
		private String  m_categoryDidYouMean;
		private String  m_categoryTryAlso;
		private String  m_categoryLocation;
		private String  m_categoryAdvertisement;
		private String  m_categorySpecial;
		private String  m_categoryReadOnly;
		private String  m_categoryLink;
		private String	 m_categoryWatchlist;
		private String	 m_categoryNavigation;

		/// <summary>
		/// These are two separate profile strings per instance.
		/// </summary>
		private String m_searchProfileNeighborhoodGuide;
		private String m_searchProfileTodayInTheCity;

		/// <summary>
		/// m_chachedCategoryName and m_chachedCategoryPosition are separate fields describing one
		/// entry, so they stay consistent only if both are set together.
		/// </summary>
		private Vector m_categoriesExternal;
		private String m_chachedCategoryName;
		private int m_chachedCategoryPosition;
        /// <summary>
        /// A javaNet.util Hashtable plus a single category string, both per instance.
        /// </summary>
        private Hashtable m_iconMapping;
        private string m_iconCategory;
    }
}
