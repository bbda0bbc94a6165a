using System;
namespace com.yahoo.go.app {
	using WbxmlParser = com.yahoo.go.j2me.wbxml.WbxmlParser;
	using WbxmlSerializer = com.yahoo.go.j2me.wbxml.WbxmlSerializer;
	using DataTracking = com.yahoo.go.util.DataTracking;
	using ErrorManager = com.yahoo.go.util.ErrorManager;
	using PhoneConstants = com.yahoo.go.util.PhoneConstants;
	using StorageManager = com.yahoo.go.util.StorageManager;
	using Util = com.yahoo.go.util.Util;
	using RallaLinWeakReference = com.yahoo.go.util.RallaLinWeakReference;
	using Vector = javaNet.util.Vector;
	
	/// <summary>
	/// Manages loading, parsing and saving the AppCfgService configuration data
	/// packages. Handles update notifications as well.
	/// </summary>
	public class AppCfgMgr : com.yahoo.go.app.protocol.AbstractManager, com.yahoo.go.skinui.ILayoutListener, ITicketListener {
		/// <summary>
		/// Builds the end-application command used by the restart dialog and by the security and
		/// mandatory update dialogs; the constructor calls this before its try block, so the
		/// command exists even when loading stored state fails.
		/// </summary>
		private void  InitBlock() {
			m_EndAppCmd = new javax.microedition.lcdui.Command(com.yahoo.go.skinui.Str.t[17], 1, 0);
		}
		
		// Constants for calculating what strings to request with every request type
		private static readonly System.String VERSION_APPCFG_J2ME_PANEL = "_1.1.3";
		/// <summary>
		/// Version suffixes appended to the apptype values in __addServiceRequestConfig, so a
		/// request carries J2MEPanel_1.1.3 and J2MECommon_3.0.30.
		/// </summary>
		private static readonly System.String VERSION_APPCFG_J2ME_COMMON = "_3.0.30";
		internal const int MBOOSTER_MAX_INSTANCES = 0;
		
		// Maximum time (millis) between queries (either on or off the air) 1 day
		private const long CHECK_INTERVALL = 86400000L;
		
		// Constants for storing persist data
		//timestamps of last ALS OTA cfg loading
		private const int STORE_APPCFG_J2ME_COMMON_TS = 0;
		/// <summary>
		/// Slots 0 and 1 hold the revision numbers of Common and Panel. parseConfig stores into
		/// slot readAppId and __addServiceRequestConfig reads slot apps, so these two must stay
		/// first and in the order of APPCFG_J2ME_APPS.
		/// </summary>
		private const int STORE_APPCFG_J2ME_PANEL_TS = STORE_APPCFG_J2ME_COMMON_TS + 1;
		
		/// <summary>
		/// The slot indices run on in sequence to STORE_APPCFG_PANEL (18), so STORE_SIZE is 19. The
		/// constructor pads a shorter saved vector and discards a longer one, so a new slot may
		/// only be added at the end, before STORE_SIZE.
		/// </summary>
		private const int STORE_APPCFG_J2ME_LASTREQUEST = STORE_APPCFG_J2ME_PANEL_TS + 1;
		private const int STORE_APP_CFG_REQUESTURL = STORE_APPCFG_J2ME_LASTREQUEST + 1;
		private const int STORE_SOFTMGR_HUMANDESCRIPTION = STORE_APP_CFG_REQUESTURL + 1;
		private const int STORE_SOFTMGR_HUMANNAME = STORE_SOFTMGR_HUMANDESCRIPTION + 1;
		private const int STORE_SOFTMGR_MANDATORYUPDATE = STORE_SOFTMGR_HUMANNAME + 1;
		private const int STORE_SOFTMGR_PRODUCTVERSION = STORE_SOFTMGR_MANDATORYUPDATE + 1;
		private const int STORE_SOFTMGR_JADURL = STORE_SOFTMGR_PRODUCTVERSION + 1;
		private const int STORE_SOFTMGR_CURRENTPRODUCTVERSION = STORE_SOFTMGR_JADURL + 1;
		private const int STORE_SOFTMGR_DISMISSEDVERSION = STORE_SOFTMGR_CURRENTPRODUCTVERSION + 1;
		private const int STORE_SOFTMGR_SECURITYDISABLED = STORE_SOFTMGR_DISMISSEDVERSION + 1;
		private const int STORE_SOFTMGR_CLIENT_ID = STORE_SOFTMGR_SECURITYDISABLED + 1;
		private const int STORE_APPCFG_NEWCFGEXIST = STORE_SOFTMGR_CLIENT_ID + 1;
		private const int STORE_APPCFG_SKINDATA = STORE_APPCFG_NEWCFGEXIST + 1;
		private const int STORE_APPCFG_SKINDATAICONS = STORE_APPCFG_SKINDATA + 1;
		private const int STORE_APPCFG_DEVICEPARAM = STORE_APPCFG_SKINDATAICONS + 1;
		
		// store names
		private const int STORE_APPCFG_COMMON = STORE_APPCFG_DEVICEPARAM + 1;
		/// <summary>
		/// These slots, like the skin and device-parameter slots before them, hold the
		/// configuration reference strings from the last init-data response. checkForCfgUpdate
		/// compares new references against them, and deleteInitialValues nulls them to force a
		/// refetch.
		/// </summary>
		private const int STORE_APPCFG_PANEL = STORE_APPCFG_COMMON + 1;
		
		// Size
		private const int STORE_SIZE = STORE_APPCFG_PANEL + 1;
		
		// The comon data
		private static System.String STORE_UI_STRINGS_NAME = "y.go.UIStrings";
		
		// The actual contents of y.go.common
		private const int STORE_NAME_POS_COMMON_DATA = 0;
		/// <summary>
		/// Positions of Common and Panel within APPCFG_J2ME_APPS; __addServiceRequestConfig uses
		/// them to choose the version suffix after each apptype.
		/// </summary>
		private const int STORE_NAME_POS_PANEL_DATA = STORE_NAME_POS_COMMON_DATA + 1;
		
		// Changed configuration data that is applied at the next startup
		private static System.String STORE_CHANGEDCONFIGURATION_NAME = "y.go.cfg.changed";
		
		/// <summary>
		/// Storage names for the text that saveInitialData writes. The part of skin or resolution
		/// data before the first '?' goes under the plain name and the part after it under the
		/// mode-2 name. Icons are stored under the prefix plus the icon id, with the offset postfix
		/// added for offset data.
		/// </summary>
		public static System.String STORE_RESDATA_CONFIGURATION_NAME = "y.go.cfg.resdata";
		public static System.String STORE_RESDATA_MODE2_CONFIGURATION_NAME = "y.go.cfg.resdata1";
		public static System.String STORE_SKINDATA_CONFIGURATION_NAME = "y.go.cfg.skindata";
		public static System.String STORE_SKINDATA_MODE2_CONFIGURATION_NAME = "y.go.cfg.skindata2";
		public static System.String STORE_DEVICE_PARAM_CONFIGURATION_NAME = "y.go.cfg.devparam";
		public static System.String STORE_ICON_NAME_PREFIX = "y.go.cfg.icn.";
		public static System.String STORE_ICON_NAME_OFFSET_POSTFIX = "off";
		
		/// <summary>
		/// Job ids dispatched by addServiceRequest, processServiceResponse and
		/// getApiForServiceRequest: the first call and INITDATA go to the initdata API, and PRIO2
		/// and CONFIG go to the appconfig API.
		/// </summary>
		public const int JOB_ID_FIRST_SERVER_CALL = 0;
		public const int JOB_ID_SERVER_INIT_PRIO2 = JOB_ID_FIRST_SERVER_CALL + 1;
		public const int JOB_ID_INITDATA = JOB_ID_SERVER_INIT_PRIO2 + 1;
		public const int JOB_ID_CONFIG = JOB_ID_INITDATA + 1;
		
		/// <summary>
		/// The first version parameter is appended to every regular config request and is part of
		/// the URL saved in STORE_APP_CFG_REQUESTURL. Changing it therefore makes
		/// isConfigRequestRequired and getUpdateCheckTicket treat the saved URL as stale. The
		/// second is used only by the second-priority init request.
		/// </summary>
		private const System.String CFG_URL_VERSION = "&version=1.3";
		private const System.String CFG_INITIALDATA_URL_VERSION = "&version=2.0";
		
		/// <summary>
		/// Value kinds that getPanelData turns tag text into: a plain string, an ImageItem1, a
		/// Boolean or an Integer.
		/// </summary>
		private const int TOKENTYPE_STRING = 0;
		private const int TOKENTYPE_ICON = TOKENTYPE_STRING + 1;
		private const int TOKENTYPE_BOOLEAN = TOKENTYPE_ICON + 1;
		private const int TOKENTYPE_INTEGER = TOKENTYPE_BOOLEAN + 1;
		
		// What actions to take when parsing configuration data
		private const int PARSE_CFG_SAVETOSTORAGE = 0;
		/// <summary>
		/// SAVETOSTORAGE writes settings, revision numbers and UI strings. CHECKNEWSETTINGS only
		/// reports apps that carry a settings block. CHECKNEWREFNOS only reports apps whose
		/// revision differs from the stored one. DEVPARAMSONLY stops after the first
		/// device-parameter data and ignores skin, resolution and icon data.
		/// </summary>
		private const int PARSE_CFG_CHECKNEWSETTINGS = PARSE_CFG_SAVETOSTORAGE + 1;
		private const int PARSE_CFG_CHECKNEWREFNOS = PARSE_CFG_CHECKNEWSETTINGS + 1;
		private const int PARSE_CFG_DEVPARAMSONLY = PARSE_CFG_CHECKNEWREFNOS + 1;
		
		// Parser event for binary content
		private const int WBXML_EVENT_BYTES = 64;
		
		// Dialog support
		private const int DIALOG_NONE = 0;
		/// <summary>
		/// dialogState records which dialog is showing, so componentAction knows what to re-show
		/// after a No answer. isCfgRestartRequired returns false while it is not DIALOG_NONE, and
		/// so does isUpdateAvailable unless the version is security-disabled.
		/// </summary>
		private const int DIALOG_SFT_UPDATE = DIALOG_NONE + 1;
		private const int DIALOG_CFG_RESTART = DIALOG_SFT_UPDATE + 1;
		
		// Constants for Resolution:Data
		public const int RESDATA_DISP_WIDTH = 0;
		/// <summary>
		/// Indices into s_initialDataArray. The same order is used in the comma-separated string
		/// that saveInitialDataArrayToRMS writes and loadInitialResolutionDataOutOfRMS reads, so
		/// reordering these shifts every saved value.
		/// </summary>
		public const int RESDATA_DISP_HEIGHT = RESDATA_DISP_WIDTH + 1;
		public const int RESDATA_SPLASH_SCREEN_START_COLOR = RESDATA_DISP_HEIGHT + 1;
		public const int RESDATA_SPLASH_SCREEN_END_COLOR = RESDATA_SPLASH_SCREEN_START_COLOR + 1;
		public const int RESDATA_SPLASH_SCREEN_NUM_OF_STEPS = RESDATA_SPLASH_SCREEN_END_COLOR + 1;
		public const int RESDATA_SPLASH_FONT_COLOR = RESDATA_SPLASH_SCREEN_NUM_OF_STEPS + 1;
		public const int RESDATA_SPLASH_PB_BG_COLOR = RESDATA_SPLASH_FONT_COLOR + 1;
		public const int RESDATA_SPLASH_PB_FRAME_COLOR = RESDATA_SPLASH_PB_BG_COLOR + 1;
		public const int RESDATA_SPLASH_PB_TOP_COLOR = RESDATA_SPLASH_PB_FRAME_COLOR + 1;
		public const int RESDATA_SPLASH_PB_BOTTOM_COLOR = RESDATA_SPLASH_PB_TOP_COLOR + 1;
		public const int RESDATA_SPLASH_PB_HIGHLIGHT_COLOR = RESDATA_SPLASH_PB_BOTTOM_COLOR + 1;
		public const int RESDATA_SPLASH_PB_NOT_USED_JUST_FOR_COMPATIBILITY1 = RESDATA_SPLASH_PB_HIGHLIGHT_COLOR + 1;
		public const int RESDATA_SPLASH_PB_Height = RESDATA_SPLASH_PB_NOT_USED_JUST_FOR_COMPATIBILITY1 + 1;
		public const int RESDATA_SPLASH_PB_FrameHeight = RESDATA_SPLASH_PB_Height + 1;
		public const int RESDATA_SPLASH_PB_NOT_USED_JUST_FOR_COMPATIBILITY2 = RESDATA_SPLASH_PB_FrameHeight + 1;
		public const int DEVICEPARAMS_RMS_MAX_USAGE_RMS_STORAGES = RESDATA_SPLASH_PB_NOT_USED_JUST_FOR_COMPATIBILITY2 + 1;
		public const int DEVICEPARAMS_RMS_MEM_RECORD_CACHE = DEVICEPARAMS_RMS_MAX_USAGE_RMS_STORAGES + 1;
		public const int DEVICEPARAMS_RMS_USE_STORAGE = DEVICEPARAMS_RMS_MEM_RECORD_CACHE + 1;
		public const int DEVICEPARAMS_RMS_MEM_USE_MAX_FILES = DEVICEPARAMS_RMS_USE_STORAGE + 1;
		public const int UPDATE_DATA_AT_NEXT_STARTUP = DEVICEPARAMS_RMS_MEM_USE_MAX_FILES + 1;
		public const int DEVICEPARAMS_RMS_USE_STORAGE_SIZE = UPDATE_DATA_AT_NEXT_STARTUP + 1;
		public const int DEVICEPARAMS_RMS_REOPEN_STORAGE_AFTER_CREATION = DEVICEPARAMS_RMS_USE_STORAGE_SIZE + 1;
		public const int DEVICEPARAMS_RMS_DONT_USE_LIST_RECORD_STORES = DEVICEPARAMS_RMS_REOPEN_STORAGE_AFTER_CREATION + 1;
		public const int DEVICEPARAMS_RMS_DELETE_OLD_STORAGES_AFTERWARDS = DEVICEPARAMS_RMS_DONT_USE_LIST_RECORD_STORES + 1;
		/// <summary>
		/// The count that follows, RESDATA_NUM_OF_DATA, is 25 and sizes both the array and the
		/// saved string.
		/// </summary>
		public const int DEVICEPARAMS_RMS_CLEAN_UP_OVERHEAD = DEVICEPARAMS_RMS_DELETE_OLD_STORAGES_AFTERWARDS + 1;
		
		// The count of existing resolution data items
		private const int RESDATA_NUM_OF_DATA = DEVICEPARAMS_RMS_CLEAN_UP_OVERHEAD + 1;
		
		// Tokens for AppCfg: appconfig
		private const int T_APPCFG_MULTIPLEAPPS = 0;
		/// <summary>
		/// Each token id is its position in this chain, and the parsers compare ids computed as
		/// codePage * 58 + token. Inserting or removing a constant therefore changes every later
		/// id.
		/// </summary>
		private const int T_APPCFG_GETAPPLICATIONCONFIGURATION = T_APPCFG_MULTIPLEAPPS + 1;
		private const int T_APPCFG_SETTINGS = T_APPCFG_GETAPPLICATIONCONFIGURATION + 1;
		private const int T_APPCFG_STRING = T_APPCFG_SETTINGS + 1;
		private const int T_APPCFG_WARNING = T_APPCFG_STRING + 1;
		private const int T_APPCFG_ADDTOADDRESSBOOKBUTTON = T_APPCFG_WARNING + 1;
		private const int T_APPCFG_ADVERTISEMENT = T_APPCFG_ADDTOADDRESSBOOKBUTTON + 1;
		private const int T_APPCFG_ADVERTISEMENTS = T_APPCFG_ADVERTISEMENT + 1;
		private const int T_APPCFG_BANNERTEXT = T_APPCFG_ADVERTISEMENTS + 1;
		private const int T_APPCFG_BGCOLOR = T_APPCFG_BANNERTEXT + 1;
		private const int T_APPCFG_BIGICON = T_APPCFG_BGCOLOR + 1;
		private const int T_APPCFG_CALLMEBUTTON = T_APPCFG_BIGICON + 1;
		private const int T_APPCFG_CATEGORY = T_APPCFG_CALLMEBUTTON + 1;
		private const int T_APPCFG_CHANNEL = T_APPCFG_CATEGORY + 1;
		private const int T_APPCFG_CITY = T_APPCFG_CHANNEL + 1;
		private const int T_APPCFG_CODE = T_APPCFG_CITY + 1;
		private const int T_APPCFG_CONTENTPANEL = T_APPCFG_CODE + 1;
		private const int T_APPCFG_CONTENTPANELS = T_APPCFG_CONTENTPANEL + 1;
		private const int T_APPCFG_COUNTRY = T_APPCFG_CONTENTPANELS + 1;
		private const int T_APPCFG_DISABLED = T_APPCFG_COUNTRY + 1;
		private const int T_APPCFG_DRIVINGDIRICON = T_APPCFG_DISABLED + 1;
		private const int T_APPCFG_EMAILBUTTON = T_APPCFG_DRIVINGDIRICON + 1;
		private const int T_APPCFG_EMAILPANEL = T_APPCFG_EMAILBUTTON + 1;
		private const int T_APPCFG_EXAMPLE = T_APPCFG_EMAILPANEL + 1;
		private const int T_APPCFG_FLICKRPANEL = T_APPCFG_EXAMPLE + 1;
		private const int T_APPCFG_ICON = T_APPCFG_FLICKRPANEL + 1;
		private const int T_APPCFG_ID = T_APPCFG_ICON + 1;
		private const int T_APPCFG_INITIATECALLBUTTON = T_APPCFG_ID + 1;
		private const int T_APPCFG_LATITUDE = T_APPCFG_INITIATECALLBUTTON + 1;
		private const int T_APPCFG_LOCALPANEL = T_APPCFG_LATITUDE + 1;
		private const int T_APPCFG_LOCATION = T_APPCFG_LOCALPANEL + 1;
		private const int T_APPCFG_LONGITUDE = T_APPCFG_LOCATION + 1;
		private const int T_APPCFG_PHOTOPANEL = T_APPCFG_LONGITUDE + 1;
		private const int T_APPCFG_REQUESTNAME = T_APPCFG_PHOTOPANEL + 1;
		private const int T_APPCFG_REQUESTTYPE = T_APPCFG_REQUESTNAME + 1;
		private const int T_APPCFG_SAVESEARCH = T_APPCFG_REQUESTTYPE + 1;
		private const int T_APPCFG_SEARCHPANEL = T_APPCFG_SAVESEARCH + 1;
		private const int T_APPCFG_SEARCHTYPE = T_APPCFG_SEARCHPANEL + 1;
		private const int T_APPCFG_SMALLICON = T_APPCFG_SEARCHTYPE + 1;
		private const int T_APPCFG_STATE = T_APPCFG_SMALLICON + 1;
		private const int T_APPCFG_TEXT = T_APPCFG_STATE + 1;
		private const int T_APPCFG_TIPHEADLINE = T_APPCFG_TEXT + 1;
		private const int T_APPCFG_TIPTEXT = T_APPCFG_TIPHEADLINE + 1;
		private const int T_APPCFG_TITLE = T_APPCFG_TIPTEXT + 1;
		private const int T_APPCFG_TOPIC = T_APPCFG_TITLE + 1;
		private const int T_APPCFG_TOPICICON = T_APPCFG_TOPIC + 1;
		private const int T_APPCFG_UINAME = T_APPCFG_TOPICICON + 1;
		private const int T_APPCFG_UISTRINGLIST = T_APPCFG_UINAME + 1;
		private const int T_APPCFG_WAPBUTTON = T_APPCFG_UISTRINGLIST + 1;
		private const int T_APPCFG_WEATHERPANEL = T_APPCFG_WAPBUTTON + 1;
		private const int T_APPCFG_WEATHERICON = T_APPCFG_WEATHERPANEL + 1;
		private const int T_APPCFG_YPANEL = T_APPCFG_WEATHERICON + 1;
		private const int T_APPCFG_PRELOADEDICONS = T_APPCFG_YPANEL + 1;
		private const int T_APPCFG_PRELOADEDICON = T_APPCFG_PRELOADEDICONS + 1;
		private const int T_APPCFG_UNIQUEID = T_APPCFG_PRELOADEDICON + 1;
		private const int T_APPCFG_INLINEBROWSERPANEL = T_APPCFG_UNIQUEID + 1;
		private const int T_APPCFG_PIMSYNC = T_APPCFG_INLINEBROWSERPANEL + 1;
		private const int T_APPCFG_ENABLEUNSAFESEARCH = T_APPCFG_PIMSYNC + 1;
		/// <summary>
		/// Its value, 58, also serves throughout the class as the width of one WBXML code page when
		/// a (page, token) pair is turned into one id; page 1 token 0 gives 58, this constant
		/// itself.
		/// </summary>
		private const int T_APPCFG_FALLBACKCLUSTERTYPEID = T_APPCFG_ENABLEUNSAFESEARCH + 1;
		private const int T_APPCFG_CLUSTERTYPE = T_APPCFG_FALLBACKCLUSTERTYPEID + 1;
		private const int T_APPCFG_ITEMSTYLE = T_APPCFG_CLUSTERTYPE + 1;
		private const int T_APPCFG_TITLEADDITION = T_APPCFG_ITEMSTYLE + 1;
		private const int T_APPCFG_COLLAPSEDITEMTITLE = T_APPCFG_TITLEADDITION + 1;
		private const int T_APPCFG_COLLAPSEDITEMICON = T_APPCFG_COLLAPSEDITEMTITLE + 1;
		private const int T_APPCFG_COLLAPSEDITEMSUBLINE1 = T_APPCFG_COLLAPSEDITEMICON + 1;
		private const int T_APPCFG_COLLAPSEDITEMSUBLINE2 = T_APPCFG_COLLAPSEDITEMSUBLINE1 + 1;
		private const int T_APPCFG_MOREBUTTONTITLEOVERVIEW = T_APPCFG_COLLAPSEDITEMSUBLINE2 + 1;
		private const int T_APPCFG_MOREBUTTONTITLEPAGE = T_APPCFG_MOREBUTTONTITLEOVERVIEW + 1;
		private const int T_APPCFG_SINGLERESULTITEMICON = T_APPCFG_MOREBUTTONTITLEPAGE + 1;
		private const int T_APPCFG_PURESEARCHVIEWTYPE = T_APPCFG_SINGLERESULTITEMICON + 1;
		private const int T_APPCFG_USESIMPLEITEMS = T_APPCFG_PURESEARCHVIEWTYPE + 1;
		private const int T_APPCFG_ACTIONOPENITEM = T_APPCFG_USESIMPLEITEMS + 1;
		private const int T_APPCFG_EXTERNALPANELIDFORITEM = T_APPCFG_ACTIONOPENITEM + 1;
		private const int T_APPCFG_ACTIONOPENCLUSTER = T_APPCFG_EXTERNALPANELIDFORITEM + 1;
		private const int T_APPCFG_EXTERNALPANELIDFORCLUSTER = T_APPCFG_ACTIONOPENCLUSTER + 1;
		private const int T_APPCFG_SHOWITEMCOUNT = T_APPCFG_EXTERNALPANELIDFORCLUSTER + 1;
		private const int T_APPCFG_FILTERLABEL = T_APPCFG_SHOWITEMCOUNT + 1;
		private const int T_APPCFG_PREFETCHPAGETYPE = T_APPCFG_FILTERLABEL + 1;
		private const int T_APPCFG_LOCATIONBASED = T_APPCFG_PREFETCHPAGETYPE + 1;
		private const int T_APPCFG_SHOWMAPALL = T_APPCFG_LOCATIONBASED + 1;
		private const int T_APPCFG_DIDYOUMEANCLUSTERTYPEID = T_APPCFG_SHOWMAPALL + 1;
		private const int T_APPCFG_ALSOTRYCLUSTERTYPEID = T_APPCFG_DIDYOUMEANCLUSTERTYPEID + 1;
		private const int T_APPCFG_LOCATIONCLUSTERTYPEID = T_APPCFG_ALSOTRYCLUSTERTYPEID + 1;
		private const int T_APPCFG_DIDYOUMEANICON = T_APPCFG_LOCATIONCLUSTERTYPEID + 1;
		private const int T_APPCFG_TICKERFEED = T_APPCFG_DIDYOUMEANICON + 1;
		private const int T_APPCFG_WCCATEGORIES = T_APPCFG_TICKERFEED + 1;
		private const int T_APPCFG_TYPE = T_APPCFG_WCCATEGORIES + 1;
		private const int T_APPCFG_LOGGED_IN_STATE = T_APPCFG_TYPE + 1;
		private const int T_APPCFG_ADVERTISEMENTCLUSTERTYPEID = T_APPCFG_LOGGED_IN_STATE + 1;
		private const int T_APPCFG_SPECIALCLUSTERTYPEID = T_APPCFG_ADVERTISEMENTCLUSTERTYPEID + 1;
		private const int T_APPCFG_READONLYITEMTYPEID = T_APPCFG_SPECIALCLUSTERTYPEID + 1;
		private const int T_APPCFG_LINKITEMTYPEID = T_APPCFG_READONLYITEMTYPEID + 1;
		private const int T_APPCFG_ADDTOWATCHLISTHINT = T_APPCFG_LINKITEMTYPEID + 1;
		private const int T_APPCFG_SUPPORTEDCLASSIFICATIONFORWATCHLIST = T_APPCFG_ADDTOWATCHLISTHINT + 1;
		private const int T_APPCFG_WIDGETPANELITEM = T_APPCFG_SUPPORTEDCLASSIFICATIONFORWATCHLIST + 1;
		private const int T_APPCFG_SEARCHPROFILE = T_APPCFG_WIDGETPANELITEM + 1;
		private const int T_APPCFG_SEARCHPROFILEDEFAULT = T_APPCFG_SEARCHPROFILE + 1;
		private const int T_APPCFG_SEARCHPROFILEADDTOWATCHLIST = T_APPCFG_SEARCHPROFILEDEFAULT + 1;
		private const int T_APPCFG_SEARCHPROFILEADDSOURCES = T_APPCFG_SEARCHPROFILEADDTOWATCHLIST + 1;
		private const int T_APPCFG_SEARCHPROFILENEIGHBORHOODGUIDE = T_APPCFG_SEARCHPROFILEADDSOURCES + 1;
		private const int T_APPCFG_SEARCHPROFILETODAYINTHECITY = T_APPCFG_SEARCHPROFILENEIGHBORHOODGUIDE + 1;
		private const int T_APPCFG_SEARCHPROFILEMAPSEARCHBUSINESS = T_APPCFG_SEARCHPROFILETODAYINTHECITY + 1;
		private const int T_APPCFG_WATCHLISTITEMTYPEID = T_APPCFG_SEARCHPROFILEMAPSEARCHBUSINESS + 1;
		private const int T_APPCFG_TICKERSTYLE = T_APPCFG_WATCHLISTITEMTYPEID + 1;
		private const int T_APPCFG_WIDGETMENUSTRING = T_APPCFG_TICKERSTYLE + 1;
		private const int T_APPCFG_STYLEMAPPINGS = T_APPCFG_WIDGETMENUSTRING + 1;
		private const int T_APPCFG_STYLEMAPPING = T_APPCFG_STYLEMAPPINGS + 1;
		private const int T_APPCFG_TICKERICON = T_APPCFG_STYLEMAPPING + 1;
		private const int T_APPCFG_LISTSTYLE = T_APPCFG_TICKERICON + 1;
		private const int T_APPCFG_LISTICON = T_APPCFG_LISTSTYLE + 1;
		private const int T_APPCFG_CAROUSELICON = T_APPCFG_LISTICON + 1;
		private const int T_APPCFG_ACTIONICON = T_APPCFG_CAROUSELICON + 1;
		private const int T_APPCFG_POPULARSEARCHESFEED = T_APPCFG_ACTIONICON + 1;
		private const int T_APPCFG_SEVERITY_MAPPING = T_APPCFG_POPULARSEARCHESFEED + 1;
		private const int T_APPCFG_DIRECTION_MAPPING = T_APPCFG_SEVERITY_MAPPING + 1;
		private const int T_APPCFG_MAPICON = T_APPCFG_DIRECTION_MAPPING + 1;
		private const int T_APPCFG_WPWATCHLIST_ICON = T_APPCFG_MAPICON + 1;
		private const int T_APPCFG_WPWATCHLIST_STRING = T_APPCFG_WPWATCHLIST_ICON + 1;
		private const int T_APPCFG_WPWATCHLIST_FEED = T_APPCFG_WPWATCHLIST_STRING + 1;
		private const int T_APPCFG_INACTIVE = T_APPCFG_WPWATCHLIST_FEED + 1;
		private const int T_APPCFG_GPS_DISABLED = T_APPCFG_INACTIVE + 1;
		private const int T_APPCFG_COBRANDPANELS = T_APPCFG_GPS_DISABLED + 1;
		private const int T_APPCFG_COBRANDPANEL = T_APPCFG_COBRANDPANELS + 1;
		private const int T_APPCFG_COBRANDPANELCATEGORY = T_APPCFG_COBRANDPANEL + 1;
		private const int T_APPCFG_COBRANDCENTERCATEGORY = T_APPCFG_COBRANDPANELCATEGORY + 1;
		private const int T_APPCFG_COBRANDCENTERLEAVETEXT = T_APPCFG_COBRANDCENTERCATEGORY + 1;
		private const int T_APPCFG_HEADERICON = T_APPCFG_COBRANDCENTERLEAVETEXT + 1;
		private const int T_APPCFG_LINK = T_APPCFG_HEADERICON + 1;
		private const int T_APPCFG_LINKTEXT = T_APPCFG_LINK + 1;
		private const int T_APPCFG_TITLECOLOUR = T_APPCFG_LINKTEXT + 1;
		private const int T_APPCFG_TITLEBACKGROUNDCOLOUR = T_APPCFG_TITLECOLOUR + 1;
		
		/// <summary>
		/// Fixed ids on code page 2, since 2 * 58 + 18 = 134; they sit among the
		/// device-configuration tags below, which start at 131.
		/// </summary>
		private const int T_APPCFG_UPDPOLLING = 134;
		private const int T_APPCFG_INTERVAL = 135;
		
		// TAG types used devices configuration data
		public const int T_APPCFG_SKIN_DATA = 131;
		public const int T_APPCFG_RESOLUTION_DATA = 132;
		private const int T_APPCFG_PHONE_DATA = 133;
		private const int T_APPCFG_INITIAL_ICONS = 136;
		private const int T_APPCFG_INITIAL_ICONS_BINARY = 137;
		private const int T_APPCFG_INITIAL_ICONS_OFFSET = 138;
		public const int T_APPCFG_DEVICEPARAM = 139;
		private const int T_APPCFG_CHECKSUM = 140;
		private const int T_APPCFG_DATA = 141;
		
		private const int T_APPCFG_XSERIES_CHECK = 142;
		private const int T_APPCFG_VALIDATION_SERVER_URL = T_APPCFG_XSERIES_CHECK + 1;
		private const int T_APPCFG_VALIDATION_FAILURE_TOKEN = T_APPCFG_VALIDATION_SERVER_URL + 1;
		private const int T_APPCFG_OPEN_URL_QUERY = T_APPCFG_VALIDATION_FAILURE_TOKEN + 1;
		/// <summary>
		/// The + 3 leaves 146 and 147 unassigned, so the start-panel tag is 148 and the ids after
		/// it run from 149 to 154.
		/// </summary>
		private const int T_APPCFG_STARTPANEL = T_APPCFG_OPEN_URL_QUERY + 3;
		
		private const int T_APPCFG_AUTH_FAIL_SCREEN_URL_LABEL = T_APPCFG_STARTPANEL + 1;
		
		private const int T_APPCFG_CELLID_TRACKING = T_APPCFG_AUTH_FAIL_SCREEN_URL_LABEL + 1;
		private const int T_APPCFG_CELLID_LOCALIZATION = T_APPCFG_CELLID_TRACKING + 1;
		private const int T_APPCFG_ICONSIZE = T_APPCFG_CELLID_LOCALIZATION + 1;
		private const int T_APPCFG_ONECONNECT = T_APPCFG_ICONSIZE + 1;
		private const int T_APPCFG_ABUSEEMAILADDRESS = T_APPCFG_ONECONNECT + 1;
		
		
		// Attributes used in AppCfg: appconfig
		private const int AN_APPCFG_APPLICTATION = 0;
		/// <summary>
		/// Attribute indices passed to findAttributeValueString in parseConfig: the application
		/// name picks Common or Panel, and the change revision becomes the stored revision number.
		/// </summary>
		private const int AN_APPCFG_CHANGEREVISION = AN_APPCFG_APPLICTATION + 1;
		private const int AN_APPCFG_STATUS = AN_APPCFG_CHANGEREVISION + 1;
		private const int AN_APPCFG_RESOLUTION = AN_APPCFG_STATUS + 1;
		
		// Offset for positions in parser translation tables
		private const int COMMON_ID_PIMSYNC_FLAG = 0;
		
		// Array positions for softmgr string data.
		private const int SOFTMGR_STRPOS_HUMANDESCRIPTION = 0;
		/// <summary>
		/// Indices into the arrString buffer of parseInitalDataResponse, which has
		/// SOFTMGR_STRPOS_LEN entries; the text of each matched tag accumulates at its index.
		/// </summary>
		private const int SOFTMGR_STRPOS_HUMANNAME = 1;
		private const int SOFTMGR_STRPOS_MANDATORYUPDATE = 2;
		private const int SOFTMGR_STRPOS_PRODUCTVERSION = 3;
		private const int SOFTMGR_STRPOS_SECURITYDISABLED = 4;
		private const int SOFTMGR_STRPOS_JADURL = 5;
		private const int SOFTMGR_STRPOS_DTID = 6;
		private const int SOFTMGR_STRPOS_ID = 7;
		private const int SOFTMGR_STRPOS_CONFIG = 8;
		private const int SOFTMGR_STRPOS_LEN = 9;
		
		private const System.String ENCODING = "UTF-8";
		
		// Tokens for AppCfg: updateresponse
		private const int T_SOFTMGR_GETUPDATERESPONSE = 0;
		/// <summary>
		/// Token ids of the init-data response. parseInitalDataResponse matches them against
		/// getNameId alone, without the code page, so they are plain positions 0 to 25.
		/// </summary>
		private const int T_SOFTMGR_UPDATE = T_SOFTMGR_GETUPDATERESPONSE + 1;
		private const int T_SOFTMGR_WARNING = T_SOFTMGR_UPDATE + 1;
		private const int T_SOFTMGR_GETCURRENTSOFTWAREDESCRIPTIONRESPONSE = T_SOFTMGR_WARNING + 1;
		private const int T_SOFTMGR_CRC32 = T_SOFTMGR_GETCURRENTSOFTWAREDESCRIPTIONRESPONSE + 1;
		private const int T_SOFTMGR_FEATURE = T_SOFTMGR_CRC32 + 1;
		private const int T_SOFTMGR_FILE = T_SOFTMGR_FEATURE + 1;
		private const int T_SOFTMGR_HUMANDESCRIPTION = T_SOFTMGR_FILE + 1;
		private const int T_SOFTMGR_HUMANNAME = T_SOFTMGR_HUMANDESCRIPTION + 1;
		private const int T_SOFTMGR_MANDATORYUPDATE = T_SOFTMGR_HUMANNAME + 1;
		private const int T_SOFTMGR_PRODUCTNAME = T_SOFTMGR_MANDATORYUPDATE + 1;
		private const int T_SOFTMGR_PRODUCTUID = T_SOFTMGR_PRODUCTNAME + 1;
		private const int T_SOFTMGR_PRODUCTVERSION = T_SOFTMGR_PRODUCTUID + 1;
		private const int T_SOFTMGR_SIZE = T_SOFTMGR_PRODUCTVERSION + 1;
		private const int T_SOFTMGR_URL = T_SOFTMGR_SIZE + 1;
		private const int T_SOFTMGR_SECURITYDISABLED = T_SOFTMGR_URL + 1;
		private const int T_SOFTMGR_IMPORTANT = T_SOFTMGR_SECURITYDISABLED + 1;
		private const int T_SOFTMGR_REBOOT = T_SOFTMGR_IMPORTANT + 1;
		private const int T_SOFTMGR_SECURITY = T_SOFTMGR_REBOOT + 1;
		private const int T_SOFTMGR_UIINTERACTION = T_SOFTMGR_SECURITY + 1;
		
		public const int T_SOFTMGR_COBRAND = T_SOFTMGR_UIINTERACTION + 1;
		public const int T_SOFTMGR_DTID = T_SOFTMGR_COBRAND + 1;
		public const int T_SOFTMGR_DEPLOYID = T_SOFTMGR_DTID + 1;
		public const int T_SOFTMGR_GETINITIALDATA_RESPONSE = T_SOFTMGR_DEPLOYID + 1;
		public const int T_SOFTMGR_ID = T_SOFTMGR_GETINITIALDATA_RESPONSE + 1;
		public const int T_SOFTMGR_CONFIG = T_SOFTMGR_ID + 1;
		
		
		// Attributes used in AppCfg: updateresponse
		private const int AN_SOFTMGR_STATUS = 0;
		/// <summary>
		/// Index of the attribute on a config tag; its value selects the configStrings slot, in the
		/// AV_SOFTMGR_ order below.
		/// </summary>
		private const int AN_SOFTMGR_CFG_NAME = AN_SOFTMGR_STATUS + 1;
		
		// Special approach to Initital values fetching
		private bool initialStringListUpdated = false;
		
		/// <summary>
		/// Slots of the config reference strings from the init-data response, in the order
		/// checkForCfgUpdate compares them: skin data, skin-data icons, device parameters, Common
		/// and Panel.
		/// </summary>
		public const int AV_SOFTMGR_SKINDATA = 0;
		public const int AV_SOFTMGR_SKINDATAICONS = AV_SOFTMGR_SKINDATA + 1;
		public const int AV_SOFTMGR_DEVICEPARAM = AV_SOFTMGR_SKINDATAICONS + 1;
		public const int AV_SOFTMGR_COMMON = AV_SOFTMGR_DEVICEPARAM + 1;
		public const int AV_SOFTMGR_PANEL = AV_SOFTMGR_COMMON + 1;
		public const int AV_SOFTMGR_LEN = AV_SOFTMGR_PANEL + 1;
		
		// What was changed in application configuration data? Updated by
		// parseConfig and notifyChangedConfig respectively
		private int configChangedFlag = 0;
		
		// Do we run out of memory? Changes our behaviour on whether to reload
		// all data or only check for updates or changes
		private bool hasLowMemory = false;
		
		// If change in configuration data was noticed the new data to be parsed
		// after this moment in time is saved to the persist with STORE_CFG_UPDATENAME
		private long configChangeRestartTS = 0;
		
		// Handling the dialogs used to notify the actual end users
		private int dialogState = DIALOG_NONE;
		
		/// <summary>
		/// Persistent state vector of STORE_SIZE slots, read and written only through getPersist
		/// and setPersist; changes stay in memory until commit stores the whole vector.
		/// </summary>
		private javaNet.util.Vector store;
		
		// Global lables, commands and the like
		public bool m_reCreateManager = false;
		/// <summary>
		/// The end-application command is built in InitBlock and the other three lazily in
		/// doUpdateDialog; componentAction tells them apart by reference.
		/// </summary>
		private javax.microedition.lcdui.Command m_EndAppCmd;
		private javax.microedition.lcdui.Command m_UpdateCmd;
		private javax.microedition.lcdui.Command m_SkipCmd;
		private javax.microedition.lcdui.Command m_LaterCmd;
		private com.yahoo.go.skinui.Component m_updateDialogBox;
		
		// Last version that the user had dismissed: don't activate the
		// mandatory on the carousel, and don't offer update with the update
		// now dialog.
		private System.String m_LaterUpdateVersion;
		
		// Array to hold all precached configuration URLs: J2ME/Common&Panels
		private static readonly System.String[] APPCFG_J2ME_APPS = new System.String[]{"Common", "Panel"};
		
		// Array to hold the names of the actual java record stores
		// where also a timestamp of the last content update is saved
		private static readonly System.String[] STORE_APP_NAMES = new System.String[]{"y.go.cfg.com", "y.go.cfg.pnl"};
		/// <summary>
		/// Query strings built once in the constructor. m_basePayloadInitdata serves the initdata
		/// calls and the background check thread. m_basePayloadConfig serves the appconfig calls
		/// and the URL comparisons that decide whether a new request is due.
		/// </summary>
		private System.String m_basePayloadInitdata;
		private System.String m_basePayloadConfig;
		/// <summary>
		/// Single-entry cache for getPersistConfigData: the name and bytes of the blob last read or
		/// written, guarded by syncObject.
		/// </summary>
		private System.String curAppConfigDataName;
		private byte[] curAppConfigData;
		
		/// <summary>Since there is no guarantee on when the update check will run, or
		/// whether it has yet got it's response, then we must not interfere with
		/// it when we are in the process of doing another check.
		/// </summary>
		private static com.yahoo.go.util.RallaLinWeakReference s_currentCheckTicket;
		
		/// <summary>configuration names that are to be requested with the second init call</summary>
		private static javaNet.util.Vector updateLists;
		
		/// <summary>a lock object to provide a mutex between the config loading thread and
		/// ui threads that access the stored data
		/// </summary>
		private static System.Object syncObject = new System.Object();
		
		/// <summary>string list of inital data values for faster access, contents are:
		/// VALUE  NAME               FILE
		/// [0]    RESOLUTION_WIDTH    ResolutionSkinData.ini
		/// [1]    RESOLUTION_HEIGHT   ResolutionSkinData.ini
		/// [2]    SPLASH_BEGIN_COLOR  SkinData.ini
		/// [3]    SPLASH_END_COLOR    SkinData.ini
		/// [4]    SPLASH_STEPS        SkinData.ini
		/// [5]    SPLASH_FONT_COLOR   SkinData.ini
		/// [6]    PB_BG_COLOR         SkinData.ini
		/// [7]    PB_FRAME_COLOR      SkinData.ini
		/// [8]    PB_TOP_COLOR        SkinData.ini
		/// [9]    PB_BOTTOM_COLOR     SkinData.ini
		/// [10]   PB_HELIGHT_COLOR    SkinData.ini
		/// [11]   AMBULANCE           DeviceParams.ini     -->OBSOLETE!!;not used just for compatibility!
		/// [12]   PB_HEIGHT           ResolutionSkinData.ini
		/// [13]   PB_FRAME_HEIGHT     ResolutionSkinData.ini
		/// [14]   MIN_FREE_HEAPSIZE   DeviceParams.ini     -->OBSOLETE!!;not used just for compatibility!
		/// [15]                       DeviceParams.ini
		/// [16]                       DeviceParams.ini
		/// [17]                       DeviceParams.ini
		/// [18]                       DeviceParams.ini
		/// [19]    UPDATE_INITIAL_VALUES_AT_NEXT_STARTUP       updateresponse
		/// [20]                       DeviceParams.ini
		/// [21]                       DeviceParams.ini
		/// [22]                       DeviceParams.ini
		/// [23]                       DeviceParams.ini
		/// [24]    RMS_CleanUpOverhead	 updateresponse
		/// </summary>
		private static string[] s_initialDataArray;
		
		/// <summary>array of wbxml id maps to translate between panel and cfg specific IDs</summary>
		private static readonly int[][] PANEL_WBXML_ID_MAPS = new int[][]{new int[]{T_APPCFG_ICON, T_APPCFG_ID, T_APPCFG_TITLE, T_APPCFG_CHANNEL, T_APPCFG_TICKERFEED, T_APPCFG_WCCATEGORIES, T_APPCFG_ADDTOWATCHLISTHINT, T_APPCFG_SEARCHPROFILEDEFAULT, T_APPCFG_SEARCHPROFILEADDTOWATCHLIST, T_APPCFG_SEARCHPROFILEADDSOURCES, T_APPCFG_SUPPORTEDCLASSIFICATIONFORWATCHLIST, T_APPCFG_TICKERSTYLE, T_APPCFG_WIDGETMENUSTRING, T_APPCFG_WPWATCHLIST_ICON, T_APPCFG_WPWATCHLIST_STRING, T_APPCFG_WPWATCHLIST_FEED}, new int[]{T_APPCFG_FALLBACKCLUSTERTYPEID, T_APPCFG_ENABLEUNSAFESEARCH, T_APPCFG_DIDYOUMEANCLUSTERTYPEID, T_APPCFG_ALSOTRYCLUSTERTYPEID, T_APPCFG_LOCATIONCLUSTERTYPEID, T_APPCFG_DIDYOUMEANICON, T_APPCFG_ADVERTISEMENTCLUSTERTYPEID, T_APPCFG_SPECIALCLUSTERTYPEID, T_APPCFG_READONLYITEMTYPEID, T_APPCFG_LINKITEMTYPEID, T_APPCFG_WATCHLISTITEMTYPEID, T_APPCFG_TICKERFEED, T_APPCFG_POPULARSEARCHESFEED, T_APPCFG_CLUSTERTYPE}, new int[]{T_APPCFG_DISABLED, T_APPCFG_DRIVINGDIRICON, T_APPCFG_LOCATION, T_APPCFG_CATEGORY, T_APPCFG_SEVERITY_MAPPING, T_APPCFG_DIRECTION_MAPPING, T_APPCFG_SEARCHPROFILEDEFAULT, T_APPCFG_SEARCHPROFILENEIGHBORHOODGUIDE, T_APPCFG_SEARCHPROFILETODAYINTHECITY, T_APPCFG_SEARCHPROFILEMAPSEARCHBUSINESS, T_APPCFG_TICKERFEED, T_APPCFG_INACTIVE, T_APPCFG_GPS_DISABLED, T_APPCFG_CELLID_TRACKING, T_APPCFG_CELLID_LOCALIZATION}, new int[]{T_APPCFG_LOCATION, T_APPCFG_WEATHERICON}, new int[]{T_APPCFG_DISABLED}, new int[]{T_APPCFG_TYPE, T_APPCFG_TICKERSTYLE, T_APPCFG_TICKERICON, T_APPCFG_LISTSTYLE, T_APPCFG_LISTICON}, new int[]{T_APPCFG_TICKERFEED}, new int[]{T_APPCFG_INTERVAL}, new int[]{T_APPCFG_ID}, new int[]{T_APPCFG_ABUSEEMAILADDRESS}};
		
		/// <summary>array of wbxml id map for widget category</summary>
		private static readonly int[] PANEL_WCCATEGORY_WBXML_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_TYPE, T_APPCFG_LOGGED_IN_STATE};
		
		/// <summary>array of wbxml id map for search cluster types</summary>
		private static readonly int[] PANEL_SEARCHCLUSTERTYPE_WBXML_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_ITEMSTYLE, T_APPCFG_TITLE, T_APPCFG_TITLEADDITION, T_APPCFG_ICON, T_APPCFG_COLLAPSEDITEMTITLE, T_APPCFG_COLLAPSEDITEMICON, T_APPCFG_COLLAPSEDITEMSUBLINE1, T_APPCFG_MOREBUTTONTITLEOVERVIEW, T_APPCFG_MOREBUTTONTITLEPAGE, T_APPCFG_SINGLERESULTITEMICON, T_APPCFG_PURESEARCHVIEWTYPE, T_APPCFG_USESIMPLEITEMS, T_APPCFG_ACTIONOPENITEM, T_APPCFG_EXTERNALPANELIDFORITEM, T_APPCFG_ACTIONOPENCLUSTER, T_APPCFG_EXTERNALPANELIDFORCLUSTER, T_APPCFG_LOCATIONBASED, T_APPCFG_SHOWMAPALL, T_APPCFG_ICONSIZE};
		
		/// <summary>
		/// Each map's order fixes where getPanelData puts a tag's value in the item array it
		/// builds: the value of the tag at map index i lands in item[i].
		/// </summary>
		private static readonly int[] PANEL_DRIVEDIR_ICONS_WBXML_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_ICON};
		private static readonly int[] PANEL_LOCAL_LOCATIONS_WBXML_ID_MAP = new int[]{T_APPCFG_UINAME, T_APPCFG_COUNTRY, T_APPCFG_STATE, T_APPCFG_CITY, T_APPCFG_LATITUDE, T_APPCFG_LONGITUDE};
		private static readonly int[] PANEL_LOCAL_CATEGORIES_WBXML_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_UINAME};
		private static readonly int[] PANEL_LOCAL_SEVERITY_MAPPING_WBXML_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_ICON, T_APPCFG_MAPICON, T_APPCFG_UINAME};
		private static readonly int[] PANEL_LOCAL_DIRECTION_MAPPING_WBXML_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_UINAME};
		private static readonly int[] PANEL_WEATHER_ICONS_WBXML_ID_MAP = new int[]{T_APPCFG_CODE, T_APPCFG_ICON};
		/// <summary>
		/// Indexed by the panelType passed to getPanelData. Entry i pairs with
		/// PANEL_WBXML_ID_MAPS[i], so both arrays must keep the same order. setUDPPollingInterval
		/// asks for type 7, the polling tag, and setStartPanel for type 8, the start-panel tag.
		/// </summary>
		private static readonly int[] PANEL_TYPE_WBXML_ID_MAP = new int[]{T_APPCFG_CONTENTPANEL, T_APPCFG_SEARCHPANEL, T_APPCFG_LOCALPANEL, T_APPCFG_WEATHERPANEL, T_APPCFG_INLINEBROWSERPANEL, T_APPCFG_STYLEMAPPING, T_APPCFG_FLICKRPANEL, T_APPCFG_UPDPOLLING, T_APPCFG_STARTPANEL, T_APPCFG_ONECONNECT};
		/// <summary>
		/// Common-settings tags for getCommonSetting, indexed by the COMMON_ID_ constants; index 0
		/// is the PIM sync flag.
		/// </summary>
		private static readonly int[] COMMON_ID_WBXML_ID_MAP = new int[]{T_APPCFG_PIMSYNC};
		private static readonly int[] PANEL_CONTENT_WPWATCHLIST_ICON_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_ICON};
		private static readonly int[] PANEL_CONTENT_WPWATCHLIST_STRING_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_UINAME};
		private static readonly int[] PANEL_CONTENT_WPWATCHLIST_FEED_ID_MAP = new int[]{T_APPCFG_ID, T_APPCFG_TICKERFEED};
		
		/// <summary>connection used by the initial data check thread</summary>
		private static com.yahoo.go.net.YHttp s_initialDataCallCheck;
		
		
		/// <summary>Constructs the AppCfgService by loading the persistent states from
		/// persistent storages. Data will be requested from the server
		/// instantly or later depending on the updated and changed states.
		/// </summary>
		/// <param name="dispW">Display width used with interactions with service</param>
		/// <param name="dispH">Display height used with interactions with service</param>
		/// <param name="language">Language queried from the server</param>
		/// <param name="country">Country queried from the server</param>
		/// <param name="intl">International flag used with the server requests</param>
		/// <param name="coBrand">cobrand used with the server requests</param>
		/// <param name="deployID">deployment id used with the server requests</param>
		/// <param name="carrier">carrier flag used with the server requests</param>
		/// <param name="instSrc">installation source used with the server requests</param>
		public AppCfgMgr(int dispW, int dispH, System.String language, System.String country, System.String intl, System.String coBrand, System.String deployID, System.String carrier, System.String instSrc, System.String uniqueJadID):base("config", "1.0.0")
		{
			InitBlock();
			try
			{
				// The state vector is a protected storage object keyed by the value of
				// T_APPCFG_TOPICICON (45); commit writes it back under the same key.
				store = (javaNet.util.Vector)com.yahoo.go.util.StorageManager.getProtectedObject(T_APPCFG_TOPICICON);
				// A missing vector, or one longer than STORE_SIZE, is replaced by STORE_SIZE nulls
				// and saved at once. A shorter one is padded with nulls, so every index below
				// STORE_SIZE is valid for getPersist.
				if (store == null || store.size() > STORE_SIZE)
				{
					// Invalid data (or first time launch), need to fetch data
					store = new javaNet.util.Vector(STORE_SIZE);
					for (int i = 0; i < STORE_SIZE; i++)
						store.addElement(null);
					com.yahoo.go.util.StorageManager.storeProtectedObject_NE(T_APPCFG_TOPICICON, store);
				}
				else
				{
					// Fill up missing items with null pointers
					for (int i = store.size(); i < STORE_SIZE; i++)
						store.addElement(null);
				}
				
				// Construct the beginning of the request
				System.Text.StringBuilder sb = new System.Text.StringBuilder("/appconfigmgr/getglobalconfig?outputformat=wbxml").Append("&language=").Append(language).Append("&filter=resolution%3A").Append(dispW).Append('x').Append(dispH).Append(",isrc%3A").Append(instSrc).Append("&deviceid=").Append(com.yahoo.go.net.YHttp.getImei()).Append("&cobrand=").Append(RallaLin.s_isCoBranded?RallaLin.s_brand:"unknown").Append("&country=").Append(country != null?country:"unknown").Append("&intl=").Append(intl).Append("&appv=").Append(RallaLin.s_appAndVersion);
				
				// Example: a 240x320 display yields a filter of resolution%3A240x320 followed by
				// the install source. parameterChanged later compares the part of this string from
				// '?' onward.
				m_basePayloadConfig = sb.ToString();
				
				// This returns the current J2ME version
				System.String curVersion = getCurrentVersion();
				
				//check if version change happened -> SW update event!
				System.Text.StringBuilder sb2 = new System.Text.StringBuilder("v=1.0&outputformat=wbxml").Append("&appv=").Append(RallaLin.s_appAndVersion).Append("&provgo=").Append(RallaLin.s_prov).Append("&deviceid=").Append(com.yahoo.go.net.YHttp.getImei()).Append("&filter=resolution%3A").Append(dispW).Append('x').Append(dispH).Append(",isrc%3A").Append(instSrc).Append("&pintl=").Append(intl).Append("&cobrand=").Append(RallaLin.s_isCoBranded?RallaLin.s_brand:"unknown").Append("&carrier=").Append(carrier).Append("&jdd=").Append(uniqueJadID).Append("&provdet=").Append(com.yahoo.go.net.YHttp.urlEncode(RallaLin.s_provisionDet)).Append("&pltfrm=").Append(com.yahoo.go.net.YHttp.urlEncode(RallaLin.s_platformString)).Append("&xpltfrm=").Append(com.yahoo.go.net.YHttp.urlEncode(RallaLin.s_platformStringExtended));
				
				// Unlike the config payload, the init-data payload has no path;
				// InitialGetCheckThread prefixes it with the service URL and '&'.
				m_basePayloadInitdata = sb2.ToString();
				
				// A running version that differs from the one saved at the last start means the
				// software changed. Offers, dismissals and the security flag recorded for the old
				// version are then reset in memory; they reach storage with the next commit.
				System.String savedVersion = (System.String) getPersist(STORE_SOFTMGR_CURRENTPRODUCTVERSION);
				if (!curVersion.Equals(savedVersion))
				{
					//erase all software update data!
					setPersist(STORE_SOFTMGR_HUMANDESCRIPTION, null);
					setPersist(STORE_SOFTMGR_HUMANNAME, null);
					setPersist(STORE_SOFTMGR_MANDATORYUPDATE, null);
					setPersist(STORE_SOFTMGR_PRODUCTVERSION, null);
					setPersist(STORE_SOFTMGR_JADURL, null);
					
					setPersist(STORE_SOFTMGR_CURRENTPRODUCTVERSION, curVersion);
					setPersist(STORE_SOFTMGR_DISMISSEDVERSION, null);
					setPersist(STORE_SOFTMGR_SECURITYDISABLED, javaNet.lang.Boolean.FALSE);
				}
				
				// Settings that __processServiceResponseConfig found changed during an earlier run
				// were saved under this name. They are applied here at start-up, and the pending
				// copy is then deleted so they are applied only once.
				byte[] cfgChanged = getPersistConfigData(STORE_CHANGEDCONFIGURATION_NAME);
				if (cfgChanged != null)
				{
					// Parsing in SAVETOSTORAGE mode writes the settings and revision numbers; the
					// returned bits (1 for Common, 2 for Panel) feed isCommonConfigChanged and
					// isPanelConfigChanged.
					configChangedFlag = parseConfig(new javaNet.io.ByteArrayInputStream(cfgChanged), PARSE_CFG_SAVETOSTORAGE);
					notifyChangedConfig(configChangedFlag);
					com.yahoo.go.util.StorageManager.deleteDataObject(STORE_CHANGEDCONFIGURATION_NAME);
				}
				else
				{
					configChangedFlag = 0;
				}
				
				// Listen for new tickets
				RallaLin.addMidletEventListener(this);

				// notifyChangedConfig above may already have loaded the strings and set
				// initialStringListUpdated, which avoids reading them twice.
				if (!initialStringListUpdated)
				{
					updateStringList();
				}
				
				Runtime.getRuntime();
			}
			catch (System.Exception)
			{
			}
		}
		
		
		// begin ILayoutListener implementation
		public virtual bool componentAction(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item)
		{
			// The state is read and reset before the answer is handled. A later callback therefore
			// finds DIALOG_NONE, and isUpdateAvailable and isCfgRestartRequired are no longer
			// blocked.
			int state = dialogState;
			dialogState = DIALOG_NONE;
			
			bool exitgomef = false;
			// Custom results carry the chosen Command as their attribute. The three update
			// commands exist only after doUpdateDialog has run, and comparing by reference keeps
			// commands with the same label apart.
			if (item == DialogBox.RESULT_CUSTOM)
			{
				javax.microedition.lcdui.Command cmd = (javax.microedition.lcdui.Command) item.getAttribute();
				// Update records the choice and pushes a panel state built from fixed arguments;
				// the stored offer is left as it is.
				if (cmd == m_UpdateCmd)
				{
					DataTracking.newFunction(1, 1, (System.String[]) null);
					object[] panelState = PanelController.smCreateUSI("rallalin-yahoo", T_APPCFG_TITLEBACKGROUNDCOLOUR, 0);
					PanelController.smPushState(panelState, - 1);
					m_updateDialogBox = null;
				}
				else if (cmd == m_SkipCmd)
				{
					// Skip persists the offered version as dismissed, so isUpdateAvailable stays
					// false for it across restarts until a different version is offered.
					DataTracking.newFunction(1, 2, (System.String[]) null);
					dismissUpdate();
					m_updateDialogBox = null;
					RallaLin.backToCarousel();
				}
				else if (cmd == m_LaterCmd)
				{
					// Later keeps the offered version in memory only, so the offer comes back on
					// the next start.
					DataTracking.newFunction(1, 3, (System.String[]) null);
					laterUpdate();
					m_updateDialogBox = null;
					RallaLin.backToCarousel();
				}
				// exit the app for any listed command
				else if (cmd == m_EndAppCmd)
				{
					exitgomef = true;
				}
			}
			else if (DialogBox.RESULT_YES == item)
			{
				// exit the app
				exitgomef = true;
			}
			else if (DialogBox.RESULT_NO == item)
			{
				// Which message did we show, update or config
				if (DIALOG_SFT_UPDATE == state)
				{
					// No re-shows whichever dialog was open, using the state saved at the top;
					// doUpdateDialog shows nothing while m_updateDialogBox is still set.
					doUpdateDialog();
				}
				else if (DIALOG_CFG_RESTART == state)
				{
					doConfigRestartDialog();
				}
			}
			
			if (exitgomef)
			{
				// Both exit answers, Yes and the end-application command, leave the application
				// after all other handling.
				RallaLin.leaveApplication();
			}
			
			return true;
		}
		
		public virtual void  selectionExceeds(com.yahoo.go.skinui.Layout layout, bool bTop)
		{
		}
		
		public virtual void  selectionChanged(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item)
		{
		}
		// end ILayoutListener implementation;
		
		// begin ITicketListener implementation;
		public virtual void  ticketReturned(Ticket ticket, int errorCode, System.String errorMessage)
		{
			// Ticket.RALLALIN_INITIALIZED marks a finished ticket that carries polling data.
			if ((ticket.flags & Ticket.RALLALIN_INITIALIZED) == Ticket.RALLALIN_INITIALIZED)
			{
				// Each ticket carrying that flag re-reads the polling interval from the stored
				// panel configuration, so the interval follows whatever configuration is stored at
				// that moment.
				setUDPPollingInterval();
			}
		}
		// end ITicketListener implementation;
		
		/// <summary>Checks if re-loading or an update of configuration data is needed.
		/// </summary>
		/// <returns>
		/// true if config request is required, false if all the data is up
		/// to date.
		/// </returns>
		public virtual bool isConfigRequestRequired()
		{
			// The first matching branch of the chain below decides; the common-strings check after
			// the chain can only add a request, never cancel one.
			bool configRequestRequired = false;
			
			System.String lastRequestURL = (System.String) getPersist(STORE_APP_CFG_REQUESTURL);
			// A null URL means no config call has finished yet. On phones that support both
			// orientations parameterChanged ignores the resolution filter, so rotating the screen
			// alone does not force a refetch.
			if (lastRequestURL == null || parameterChanged(lastRequestURL, m_basePayloadConfig + CFG_URL_VERSION)
				)
			{
				// Invalid URL: we have a different prov, language etc.
				configRequestRequired = true;
			}
			else if (isVersionSecurityDisabled())
			{
				// Always request update check from server an newer version to be available
				// Has to be done before checking timestamps
				configRequestRequired = true;
			}
			else if (javaNet.lang.Boolean.TRUE.Equals(getPersist(STORE_APPCFG_NEWCFGEXIST)))
			{
				// if temp low memory was detected during startup (initial server call omits this for efficiency),
				// and following configuration files or refnos have changed, request has to be performed.
				// This way the memory is safe but we only request a config update when required (saving bandwith).
				// When the temporary low memory situation has been circumvented (app has restarted), user will
				// be notified of new configuration files that are pending.
				configRequestRequired = true;
			}
			else if (getPersistConfigData(STORE_APP_NAMES[0]) == null || getPersistConfigData(STORE_UI_STRINGS_NAME) == null || getPersistConfigData(STORE_APP_NAMES[1]) == null
				)
			{
				// Check if persisted data has been deleted or gone otherwise corrupted
				configRequestRequired = true;
			}
			
			// Missing or broken common strings force a request, whatever the stored state.
			if (!com.yahoo.go.skinui.Str.s_commonStringsOK)
			{
				configRequestRequired = true;
			}
			
			// Need to fetch all content?
			if (configRequestRequired)
			{
				// clearTimestamps nulls slots 0 and 1, the Common and Panel revisions, so the next
				// config request carries no revno parameters; the change stays in memory until the
				// next commit.
				clearTimestamps();
			}
			
			return configRequestRequired;
		}
		
		
		public virtual bool isCfgRestartRequired()
		{
			// __processServiceResponseConfig sets configChangeRestartTS to the detection time plus
			// CHECK_INTERVALL. A change detected at T becomes due after T + 86400000 ms, and only
			// while no dialog is showing; zero means nothing is pending.
			return dialogState == DIALOG_NONE && 0 != configChangeRestartTS && configChangeRestartTS < javaNet.lang.System.currentTimeMillis();
		}
		
		public virtual void  doConfigRestartDialog()
		{
			// Prevent showing before first paint
			if (RallaLin.s_fullyStarted == false)
				return ;
			
			// Close any previous dialog
			DialogBox.Cancel();
			
			// Set modality
			dialogState = DIALOG_CFG_RESTART;
			
			// Only the end-application command is offered; componentAction exits on it and shows
			// this dialog again on a No result.
			DialogBox.Show(this, com.yahoo.go.skinui.Str.t[376], new javax.microedition.lcdui.Command[]{m_EndAppCmd}, false);
		}
		
		
		/// <summary>Clear all update timestamps when new cfg URL is valid.</summary>
		private void  clearTimestamps()
		{
			// Clear all update timestamps when new cfg URL is valid.
			for (int i = 0; i < APPCFG_J2ME_APPS.Length; i++)
				setPersist(i, null);
		}

		/// <summary>Check if parameter not related to prov is changed for cfg server URL. Currently
		/// resolution is the only known parameter.
		/// </summary>
		private static bool parameterChanged(System.String lastRequestURL, System.String cfgServerURL)
		{
			
			// Cut out prov name from URL
			int ipos;
			// Substring(ipos) keeps the '?' and everything after it, so the path before the query
			// is ignored; a URL without '?' is reduced to the empty string.
			System.String lastRequestURLWithoutParms;
			if ((ipos = lastRequestURL.IndexOf('?')) != - 1)
			{
				lastRequestURLWithoutParms = lastRequestURL.Substring(ipos);
			}
			else
			{
				lastRequestURLWithoutParms = "";
			}
			
			System.String cfgServerURLWithoutParms;
			if ((ipos = cfgServerURL.IndexOf('?')) != - 1)
			{
				cfgServerURLWithoutParms = cfgServerURL.Substring(ipos);
			}
			else
			{
				cfgServerURLWithoutParms = "";
			}
			
			// Example: "?a=1&filter=resolution%3A240x320,isrc%3Ax&deviceid=9" becomes
			// "?a=1&deviceid=9". The cut ends at the next '&', so the isrc value inside the filter
			// is dropped too, and a filter that is the last parameter is not removed.
			if (com.yahoo.go.util.PhoneConstants.SupportsPortraitAndLandscape)
			{
				// Considered equal when only resolution orientation is changed
				// since there are explicit support for it for all full screen j2me.
				int resPos = lastRequestURLWithoutParms.IndexOf("&filter=resolution");
				int nextParamPos = lastRequestURLWithoutParms.IndexOf("&", resPos + 1);
				if (resPos != - 1 && nextParamPos != - 1)
				{
					lastRequestURLWithoutParms = lastRequestURLWithoutParms.Substring(0, (resPos) - (0)) + lastRequestURLWithoutParms.Substring(nextParamPos, (lastRequestURLWithoutParms.Length) - (nextParamPos));
				}
				
				// The same cut is made on the current URL, so the two sides are compared without
				// their filter.
				resPos = cfgServerURLWithoutParms.IndexOf("&filter=resolution");
				nextParamPos = cfgServerURLWithoutParms.IndexOf("&", resPos + 1);
				if (resPos != - 1 && nextParamPos != - 1)
				{
					cfgServerURLWithoutParms = cfgServerURLWithoutParms.Substring(0, (resPos) - (0)) + cfgServerURLWithoutParms.Substring(nextParamPos, (cfgServerURLWithoutParms.Length) - (nextParamPos));
				}
			}
			// Compare and return result
			return !lastRequestURLWithoutParms.Equals(cfgServerURLWithoutParms);
		}
		
		
		/// <returns>
		/// true if the common configuration data was changed by last update check,
		/// false if there are no updates to common configuration data.
		/// </returns>
		public virtual bool isCommonConfigChanged()
		{
			// parseConfig sets bit 1 for readAppId 0, which is Common. The flag holds the bits
			// from the constructor's pending-config parse or from the last forced config response
			// that changed something.
			return (0 != (configChangedFlag & 1));
		}
		
		/// <returns>
		/// true if the panel configuration data was changed by last update check,
		/// false if there are no updates to panel configuration data.
		/// </returns>
		public virtual bool isPanelConfigChanged()
		{
			// Bit 2 (1 << 1) marks the Panel app, readAppId 1.
			return (0 != (configChangedFlag & 2));
		}
		
		/// <summary>Too late to do anything: the connection is already gone</summary>
		public override void  stateChanged(Ticket ticket, int status)
		{
			// A state change ends the ticket with code 0 here, whatever the status.
			returnTicket(ticket, 0, null);
		}
		
		/// <summary>
		/// Requests and responses go through addServiceRequest and processServiceResponse; this
		/// hook does nothing.
		/// </summary>
		public override void  processJob(Ticket ticket, com.yahoo.go.net.YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, System.Object[] params_Renamed)
		{
		}
		
		/// <summary>Checks the values in the RMS against those in the Device.ini,
		/// if they differ the RMS data is deleted and the values are copied
		/// to the PhoneConstant class.
		/// </summary>
		public static void  checkValuesAnInitRMS(System.String data)
		{
			// The array may not exist yet when this runs from the jar copy or from the first
			// server call. It is created empty, so the device-parameter fields can be filled
			// without loading saved values first.
			if (s_initialDataArray == null)
			{
				s_initialDataArray = new System.String[RESDATA_NUM_OF_DATA];
			}
			
			try
			{
				// Fills only the device-parameter indices 15 to 18 and 20 to 24 of
				// s_initialDataArray; saving the array is left to saveInitialDataArrayToRMS.
				checkForProtectedDeviceParams(data);
				RallaLin.s_rallalin.verifyVersion(true);
				// Stores the device identifier under protected key 5. Any exception from these
				// steps is swallowed, and the values already parsed stay in memory.
				com.yahoo.go.util.StorageManager.storeProtectedObject_NE(5, com.yahoo.go.net.YHttp.getImei());
			}
			catch (System.Exception)
			{
			}
		}
		
		public virtual void  savePhoneParamsInitializedOutOfJar()
		{
			// Index 16 is the same slot as STORE_APPCFG_DEVICEPARAM. This marker therefore shares
			// it with the device-parameter reference that checkForCfgUpdate writes and
			// deleteInitialValues clears. commit persists the marker at once.
			setPersist(16, "InitializedByJar");
			commit();
		}
		
		public virtual bool phoneParamsInitalized()
		{
			// Any non-null value in slot 16 counts, including a device-parameter reference string.
			return getPersist(16) != null;
		}
		
		private System.Object getPersist(int element)
		{
			// The index must be below STORE_SIZE; the constructor makes sure the vector has that
			// many slots.
			return store.elementAt(element);
		}
		private void  setPersist(int element, System.Object o)
		{
			// Changes the in-memory vector only; commit is needed to persist it.
			store.setElementAt(o, element);
		}
		private byte[] getPersistConfigData(System.String name)
		{
			// LOCK FOR TO PROTECT THREADS
			lock (syncObject)
			{
				// Returns the cached bytes when this name was the last one read or written;
				// otherwise it reads storage and makes this name the cached one. A null result is
				// cached too, so later reads of that name return null until setPersistConfigData
				// stores it.
				if (name.Equals(curAppConfigDataName))
					return curAppConfigData;
				else
					return curAppConfigData = (byte[]) com.yahoo.go.util.StorageManager.getDataObject_NE(curAppConfigDataName = name);
			}
		}
		
		private void  setPersistConfigData(System.String name, byte[] data)
		{
			// Written to storage before the cache is touched. The cache is updated when it holds
			// that name, so a later read gets the new data.
			com.yahoo.go.util.StorageManager.storeDataObject_NE(name, data, 20);

			// LOCK FOR TO PROTECT THREADS
			lock (syncObject)
			{
				if (name.Equals(curAppConfigDataName))
				{
					curAppConfigData = data;
					curAppConfigDataName = name;
				}
			}
		}
		private void  commit()
		{
			// Writes the whole state vector under the key the constructor read it from, so every
			// setPersist change since the last commit is saved together.
			com.yahoo.go.util.StorageManager.storeProtectedObject_NE(T_APPCFG_TOPICICON, store);
		}
		
		/// <summary>Returns the ticket of the current update check.
		/// Both init call and a regular config call will occur in current implementation
		/// depending on online flag etc.
		/// </summary>
		/// <returns>ticket handling the config updates</returns>
		public static Ticket getUpdateCheckTicket()
		{
			//check for currently executed call -> get the handle of this call
			if (s_currentCheckTicket != null)
			{
				// The earlier group ticket is held weakly. While it is still reachable and bit 8
				// of its flags is clear, no new check is started.
				Ticket ticket = s_currentCheckTicket.get() as Ticket;
				if (ticket != null && (ticket.flags & 8) == 0)
					return null;
			}
			
			// No activity while starting up.
			if (RallaLin.s_workerInitialized == false)
				return null;
			
			// Check if need for server call here?
			AppCfgMgr appCfgMgr = RallaLin.s_rallalin.checkCreateAppCfgMgr();
			
			// No check is made when the last config call is younger than CHECK_INTERVALL and used
			// the same URL. Last request at T, now T + 3600000 (one hour): T + 86400000 > now, so
			// null is returned.
			javaNet.lang.Long ts = (javaNet.lang.Long) appCfgMgr.getPersist(STORE_APPCFG_J2ME_LASTREQUEST);
			System.String lastRequestURL = (System.String) appCfgMgr.getPersist(STORE_APP_CFG_REQUESTURL);
			if (null != ts && lastRequestURL != null && ts.longValue() + CHECK_INTERVALL > javaNet.lang.System.currentTimeMillis() && com.yahoo.go.util.Util.isEqual(lastRequestURL, appCfgMgr.m_basePayloadConfig + CFG_URL_VERSION))
				return null;
			
			// we will be doing a call
			Ticket jobInit = Ticket.getTicket(JOB_ID_INITDATA);
			jobInit.flags &= ~ 1024;
			jobInit.jobID = JOB_ID_INITDATA;
			// FALSE makes __addServiceRequestInitdata append cfgreq=0, and it makes
			// __processServiceResponseInitdata skip two length bytes and parse the whole response
			// as software data.
			jobInit.jobParams = new System.Object[]{javaNet.lang.Boolean.FALSE}; // this is not the 0'th call
			jobInit.manager = appCfgMgr;
			
			Ticket jobConfig = Ticket.getTicket(JOB_ID_CONFIG);
			jobConfig.flags &= ~ 1024;
			jobConfig.jobID = JOB_ID_CONFIG;
			// FALSE lets __addServiceRequestConfig send the stored revno values, and lets
			// __processServiceResponseConfig keep changed settings for the next start.
			jobConfig.jobParams = new System.Object[]{javaNet.lang.Boolean.FALSE}; // this is not the 0'th call
			jobConfig.manager = appCfgMgr;
			
			// A widget load ticket, reported to WidgetManager, runs alongside the two config jobs.
			Ticket widgetLoadTicket = Ticket.getTicket(15, 0, (ITicketListener) WidgetManager.getInstance());
			widgetLoadTicket.flags &= ~ 1024;
			widgetLoadTicket.jobID = 15;
			widgetLoadTicket.manager = YahooManager.getInstance(true);
			
			// The group runs its three children in parallel over the network; it is returned to
			// the caller, not queued here.
			Ticket jobs = Ticket.getTicket(0, Ticket.JOB_TYPE_GROUP_PARALLEL | Ticket.NETWORK);
			jobs.childs = new Ticket[]{jobInit, jobConfig, widgetLoadTicket};
			
			// Held weakly, so once a finished group is dropped it no longer blocks the next check.
			s_currentCheckTicket = new com.yahoo.go.util.RallaLinWeakReference(jobs);
			
			return jobs;
		}
		
		/// <summary>This method is used to fetch needed panel configuration and common software
		/// configuration from the server before proceeding the the wanted panel state.
		/// The reason is that previously there was a bug with some phones regarding
		/// that after the configuration update, a system restart was needed in order to get
		/// correct resolution and other values to the application. Now the default
		/// values will be used in that case.
		/// </summary>
		/// <param name="state">New state to be proceeded after request has been ok.</param>
		public static Ticket fetchPanelConfigAndCommonStrings(int state, ITicketListener listener)
		{
			YahooPanel.s_configErrorDetail = 0;
			
			AppCfgMgr appCfgMgr = RallaLin.s_rallalin.checkCreateAppCfgMgr(true);
			
			Ticket jobConfig = Ticket.getTicket(- 1);
			jobConfig.flags &= ~ 1024;
			jobConfig.jobID = JOB_ID_CONFIG;
			// TRUE forces a full fetch: the request omits revno and checknewer, and the response
			// is saved and applied at once instead of being kept for the next start.
			jobConfig.jobParams = new System.Object[]{javaNet.lang.Boolean.TRUE};
			jobConfig.manager = appCfgMgr;
			
			// The icon preload is added only when IconManager returns a ticket for it.
			Ticket jobIconPreload = IconManager.getTicketForIconPreload(- 1, null, null);
			
			Ticket jobs = Ticket.getTicket(state, 514);
			jobs.setTicketListener(listener);
			jobs.flags &= ~ 1024;
			if (jobIconPreload == null)
				jobs.childs = new Ticket[]{jobConfig};
			else
				jobs.childs = new Ticket[]{jobConfig, jobIconPreload};
			
			// Unlike the update-check group, this group is queued here as a foreground job, and
			// the listener receives its result.
			com.yahoo.go.app.protocol.WorkerThread.queueForegroundJob(jobs);
			
			return jobs;
		}
		
		
		// UI Language and common terms.
		private void  notifyChangedConfig(int changedConfig)
		{
			// A Common change (bit 1) reloads the stored UI strings and re-initialises line
			// editing. A Panel change needs nothing here, since getPanelData reads the stored blob
			// on every call.
			if ((changedConfig & 1) != 0)
			{
				updateStringList();
				RallaLin.initLineEdit();
			}
		}
		
		
		private int parseConfig(javaNet.io.InputStream input, int parseCfgMode)
		{
			// One serializer and one parser per call; the serializer is swapped out while a UI
			// string list is copied and restored afterwards.
			WbxmlSerializer s = new WbxmlSerializer();
			WbxmlParser p = new WbxmlParser();
			
			// Bit mask returned to the caller: bit readAppId is set for each app whose data counts
			// as changed under the chosen mode.
			int changedConfig = 0;
			
			int tokid = - 1;
			int namecp = - 1;
			
			int readAppId = - 1;
			System.String readAppTimestamp = null;
			
			bool exitLoop = false;
			
			// Get the lock to protect the threads
			lock (syncObject)
			{

				// The whole parse holds syncObject, so getPanelData and getCommonSetting wait
				// until new blobs are written. The nested lock in setPersistConfigData re-enters
				// the same monitor without blocking.
				p.setInput(input, ENCODING);
				
				// Holds the outer output stream and serializer while a UI string list is written
				// to its own document.
				object[] resumeSerializer = null;
				
				// Flags for initial-data blocks outside settings: inside a SKIN_DATA,
				// RESOLUTION_DATA or DEVICEPARAM block, a checksum text may come before the DATA
				// element that carries the payload.
				bool isInitialDataTag = false;
				bool isChecksumTag = false;
				bool isIconIdTag = false;
				bool isDataTag = false;
				System.String iconId = null;
				System.String checksum = "";
				// Non-null while settings, or a UI string list, are being copied; most branches
				// test it to decide between copying a tag and interpreting it.
				javaNet.io.ByteArrayOutputStream configOut = null;
				int tagType = - 1;
				
				// The loop ends at END_DOCUMENT or, in DEVPARAMSONLY mode, right after the
				// device-parameter data.
				while (!exitLoop)
				{
					switch (p.next())
					{
						
						case WbxmlParser.START_TAG: 
							//Get the next token
							tokid = p.getNameId();
							namecp = p.getNameCodePage();
							// Tags are identified as page * 58 + token, so code page 2 token 15
							// gives 131, T_APPCFG_SKIN_DATA; ids on page 0 equal their tokens.
							int startTagId = namecp * T_APPCFG_FALLBACKCLUSTERTYPEID + tokid;
							
							switch (startTagId)
							{
								// <appconfig> with the application name and revision
								case T_APPCFG_GETAPPLICATIONCONFIGURATION: 
								{
									// Without an application name readAppId stays -1, so that
									// app's settings, revision and string list are ignored.
									System.String appName = p.findAttributeValueString(AN_APPCFG_APPLICTATION);
									if (appName == null)
									{
										// error case: mandatory attribute missing
										break;
									}
									// The change revision, when present, becomes the stored
									// revision at </appconfig> in save mode, and is compared with
									// the stored one in CHECKNEWREFNOS mode.
									readAppTimestamp = p.findAttributeValueString(AN_APPCFG_CHANGEREVISION);
									
									// The name is matched by substring against Common and Panel,
									// and the first match wins: a name containing "Panel" yields
									// 1, and one containing neither leaves readAppId at -1.
									for (int app = 0, limit = APPCFG_J2ME_APPS.Length; app < limit; app++)
									{
										if (-1 != appName.IndexOf(APPCFG_J2ME_APPS[app]))
										{
											readAppId = app;
											break;
										}
									}
									break;
								}
								
								// start of the settings, reset stream and serializer
								case T_APPCFG_SETTINGS: 
								{
									// Settings of an unrecognised app are not copied; their inner
									// tags still reach the default case, but nothing is written
									// because configOut stays null.
									if (-1 == readAppId)
									{
										break;
									}
									
									// Each settings block gets a fresh output stream, whose bytes
									// become the stored blob at </appconfig>.
									configOut = new javaNet.io.ByteArrayOutputStream();
									s.setOutput((javaNet.io.OutputStream) configOut, ENCODING);
									s.startDocument(ENCODING, null);
									break;
								}
								
								case T_APPCFG_ID: 
								{
									// Inside settings an id tag is copied like any other tag;
									// outside settings it announces the id of the next icon data.
									if (configOut != null)
									{
										s.startTag(namecp, tokid);
										break;
									}
									
									// the following text is the id of the next icon
									isIconIdTag = true;
									iconId = null;
									break;
								}
								
								case T_APPCFG_SKIN_DATA: 
								case T_APPCFG_RESOLUTION_DATA: 
								{
									// In DEVPARAMSONLY mode skin and resolution blocks are
									// ignored, so only device parameters can reach the DATA
									// branch.
									if (parseCfgMode == PARSE_CFG_DEVPARAMSONLY)
										break;
									
									isInitialDataTag = true;
									tagType = startTagId;
									break;
								}
								
								case T_APPCFG_DEVICEPARAM: 
								{
									// Device parameters are handled in every mode, including
									// DEVPARAMSONLY.
									isInitialDataTag = true;
									tagType = startTagId;
									break;
								}
								
								case T_APPCFG_INITIAL_ICONS_BINARY: 
								{
									if (parseCfgMode == PARSE_CFG_DEVPARAMSONLY)
										break;

									// The binary payload is read directly with nextBytes and saved
									// under the id from the preceding id tag; nothing is saved if
									// no id was seen.
									saveIconsToRMS(iconId, p.nextBytes(), false);
									break;
								}

								case T_APPCFG_INITIAL_ICONS_OFFSET:
								{
									if (parseCfgMode == PARSE_CFG_DEVPARAMSONLY)
										break;

									saveIconsToRMS(iconId, p.nextBytes(), true);
									break;
								}
								
								// got the data
								case T_APPCFG_DATA: 
								{
									isDataTag = true;
									// DATA content is read as raw bytes and turned into a string;
									// inside settings it is copied as text.
									System.String value = (System.String) new javaNet.lang.String(p.nextBytes());
									
									// Append the text to the serialized settings
									if (configOut != null)
									{
										s.text(value);
										break;
									}
									
									// Continue only inside initial data, otherwise skip
									if (!isInitialDataTag || !isDataTag || isChecksumTag)
									{
										break;
									}
									// In DEVPARAMSONLY mode the first device-parameter payload is
									// parsed into s_initialDataArray and parsing stops; the caller
									// then rewinds the stream and parses all of it again in
									// SAVETOSTORAGE mode.
									if (parseCfgMode == PARSE_CFG_DEVPARAMSONLY)
									{
										checkValuesAnInitRMS(value);
										
										// Interrupt the execute and read cycle when the data is got from Ini file
										exitLoop = true;
									}
									else
									{
										// Save the initial data to rms
										saveInitialData(tagType, checksum, value);
									}
									// Reset so the next initial-data block starts without a
									// leftover type or checksum.
									tagType = - 1;
									checksum = "";
									isInitialDataTag = false;
									isDataTag = false;
									break;
								}
								
								// got the checksum
								case T_APPCFG_CHECKSUM: 
								{
									// The next text outside settings is taken as the checksum of
									// the current initial-data block.
									isChecksumTag = true;
									break;
								}
								
								case T_APPCFG_PRELOADEDICONS: 
								{
									// continue if we are to (or have already) save changes
									if (-1 == readAppId || parseCfgMode != PARSE_CFG_SAVETOSTORAGE)
									{
										break;
									}
									// When saving, the whole preloaded-icons subtree is skipped,
									// so it never ends up in the stored settings.
									p.skipCurrentTag();
									break;
								}
								
								
								// Translate this
								case T_APPCFG_UISTRINGLIST: 
								{
									// continue if we are to (or have already) save changes
									if (-1 == readAppId || parseCfgMode != PARSE_CFG_SAVETOSTORAGE)
									{
										break;
									}
									
									// Store the serializer and its output for later continue
									resumeSerializer = new object[]{configOut, s};
									configOut = new javaNet.io.ByteArrayOutputStream();
									
									// Create a new serializer for the string list
									s = new WbxmlSerializer();
									s.setOutput((javaNet.io.OutputStream) configOut, ENCODING);
									s.startDocument(ENCODING, null);
									s.startTag(namecp, tokid);
									break;
								}
								
								default: 
								{
									// continue if we are saving the settings
									if (configOut != null)
									{
										// Any other tag inside settings is re-emitted with its
										// original page and token, so the stored blob keeps the
										// server's tag ids for getPanelData.
										s.startTag(namecp, tokid);
									}
									break;
								}

							}
							break;
							
						case WbxmlParser.END_TAG: 
							//Get the next token
							tokid = p.getNameId();
							namecp = p.getNameCodePage();
							// The same page * 58 + token id as for start tags.
							switch (namecp * T_APPCFG_FALLBACKCLUSTERTYPEID + tokid)
							{
								case T_APPCFG_PRELOADEDICONS: 
								{
									break;
								}
								
								// The end </appconfig>
								case T_APPCFG_GETAPPLICATIONCONFIGURATION: 
								{
									// End of one app block. Example in save mode for Panel with
									// revision "1234": slot 1 becomes 1234, the settings go to
									// y.go.cfg.pnl, and bit 2 is set. A block without settings
									// still updates the revision but sets no bit.
									if (-1 != readAppId && parseCfgMode == PARSE_CFG_SAVETOSTORAGE)
									{
										// Save if there are something changes
										if (readAppTimestamp != null)
										{
											// Long.parseLong throws on a non-numeric revision. The
											// exception reaches the caller before this block's
											// settings blob is stored.
											setPersist(readAppId, new javaNet.lang.Long(javaNet.lang.Long.parseLong(readAppTimestamp)));
										}
										if (configOut != null)
										{
											setPersistConfigData(STORE_APP_NAMES[readAppId], configOut.toByteArray());
											changedConfig |= (1 << readAppId);
										}
									}
									else if (parseCfgMode == PARSE_CFG_CHECKNEWSETTINGS && -1 != readAppId && configOut != null)
									{
										// Something changed
										changedConfig |= (1 << readAppId);
									}
									else if (parseCfgMode == PARSE_CFG_CHECKNEWREFNOS && -1 != readAppId && readAppTimestamp != null && !readAppTimestamp.Equals((System.String) javaNet.lang.String.valueOf(getPersist(readAppId))))
									{
										// The timestamps changed
										changedConfig |= (1 << readAppId);
									}
									// State is reset so the next app block in the same response
									// starts fresh. CHECKNEWREFNOS compares the revision text with
									// the stored value's string form, so stored 1234 and received
									// "1235" set the bit.
									readAppId = - 1;
									readAppTimestamp = null;
									configOut = null;
									break;
								}
								
								case T_APPCFG_SETTINGS: 
								{
									if (-1 != readAppId)
									{
										// Closes the settings document; its bytes are taken at
										// </appconfig>.
										s.endDocument();
									}
									break;
								}
								
								//
								// Resume to the last serializer
								//
								
								case T_APPCFG_UISTRINGLIST: 
								{
									if (-1 != readAppId && resumeSerializer != null)
									{
										// Closes and saves the string-list document, then restores
										// the outer stream and serializer so copying of the
										// settings continues.
										s.endTag(); // </uistringlist>
										s.endDocument();
										if (configOut != null)
											setPersistConfigData(STORE_UI_STRINGS_NAME, configOut.toByteArray());
										
										configOut = ((javaNet.io.ByteArrayOutputStream) resumeSerializer[0]);
										s = ((WbxmlSerializer) resumeSerializer[1]);
										
										resumeSerializer = null;
									}
									break;
								}
								
								default: 
								{
									// continue if we are saving the settings
									if (configOut != null)
									{
										s.endTag();
									}
									break;
								}

							}
							break;
							
						case WbxmlParser.TEXT: 
							
							// Write the current text to the serialized settings
							if (configOut != null)
							{
								// Text inside settings is copied. Outside settings, the first text
								// after a checksum tag becomes the checksum, and other text after
								// an id tag becomes the icon id.
								s.text(p.getText());
							}
							// Save the checksum of the initial data
							else if (isInitialDataTag && isDataTag == false && isChecksumTag != false)
							{
								checksum = p.getText();
								isChecksumTag = false;
							}
							else if (isIconIdTag)
							{
								iconId = p.getText();
							}
							
							break;
							
						case WBXML_EVENT_BYTES: 
							
							// Write the current bytes to serializer
							if (configOut != null)
							{
								// Binary content inside settings is copied as bytes. Outside
								// settings it is ignored here, because icon payloads are read with
								// nextBytes at their start tag.
								s.bytes(p.getBytes());
							}
							break;
							
						case WbxmlParser.END_DOCUMENT: 
							exitLoop = true;
							break;
					}
				}
			}
			return changedConfig;
		}
		
		
		private static System.String parseOneValue(System.String configString, System.String key, int startIndex)
		{
			System.String value = null;
			// Finds key at or after startIndex, then takes the value between the next
			// DATA_SEPARATOR and the next OUTPUT_FIELD_SEPARATOR. With D and F as the two
			// separators, "xD1FkeyD42F" and key "key" give "42". Matching is by plain substring,
			// and a missing key gives null.
			int keyIndex = configString.IndexOf(key, startIndex);
			if (keyIndex > - 1)
			{
				keyIndex = configString.IndexOf(ConfigDataParserConstants.DATA_SEPARATOR, keyIndex);
				int valueIndex = configString.IndexOf(ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR, keyIndex);
				if (valueIndex == - 1)
				{
					// A value at the end of the text, with no field separator after it, runs to
					// the end of the string.
					valueIndex = configString.Length;
				}
				// The value starts one character past the data separator, so that separator is
				// taken to be a single character long.
				value = configString.Substring(keyIndex + 1, (valueIndex) - (keyIndex + 1));
			}
			return value;
		}
		
		/// <summary>Checks if the configString contains values regarding resolution or
		/// some skin data. This method should be called before programs has
		/// started normal execution, so that some common values could be set.
		/// </summary>
		/// <param name="configString">java strings with referencenumber</param>
		private static void  checkForProtectedResData(System.String configString, bool resData)
		{
			// Null text leaves the array unchanged. Precondition: s_initialDataArray already
			// exists, because the parsed values are written into it.
			if (configString == null)
			{
				return ;
			}
			
			int startIndex;
			// Resolution text fills the display width and height and the two progress-bar heights
			// (indices 0, 1, 12 and 13); skin text fills the splash and progress-bar colours (2 to
			// 10). The search starts at the first section name, so keys before that name are not
			// found.
			if (resData)
			{
				startIndex = configString.IndexOf(com.yahoo.go.skinui.ResolutionSkinData.m_names[AV_SOFTMGR_SKINDATA]);
				s_initialDataArray[RESDATA_DISP_HEIGHT] = parseOneValue(configString, com.yahoo.go.skinui.ResolutionSkinData.TAG_NAME_DISPLAY_HEIGHT, startIndex);
				s_initialDataArray[RESDATA_DISP_WIDTH] = parseOneValue(configString, com.yahoo.go.skinui.ResolutionSkinData.TAG_NAME_DISPLAY_WIDTH, startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_Height] = parseOneValue(configString, com.yahoo.go.skinui.ResolutionSkinData.TAG_NAME_PROGRESSBARHEIGHT, startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_FrameHeight] = parseOneValue(configString, com.yahoo.go.skinui.ResolutionSkinData.TAG_NAME_PROGRESSBARFRAMEHEIGHT, startIndex);
			}
			else
			{
				startIndex = configString.IndexOf(com.yahoo.go.skinui.ResolutionSkinData.m_skinNames[AV_SOFTMGR_SKINDATA]);
				s_initialDataArray[RESDATA_SPLASH_SCREEN_START_COLOR] = parseOneValue(configString, "general.RallaLin.SplashScreen.start.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_SCREEN_END_COLOR] = parseOneValue(configString, "general.RallaLin.SplashScreen.end.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_SCREEN_NUM_OF_STEPS] = parseOneValue(configString, "general.RallaLin.SplashScreen.numofsteps", startIndex);
				s_initialDataArray[RESDATA_SPLASH_FONT_COLOR] = parseOneValue(configString, "general.RallaLin.SplashScreen.font.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_BG_COLOR] = parseOneValue(configString, "general.RallaLin.ProgressBar.background.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_FRAME_COLOR] = parseOneValue(configString, "general.RallaLin.ProgressBar.backgroundFrame.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_TOP_COLOR] = parseOneValue(configString, "general.RallaLin.ProgressBar.Top.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_BOTTOM_COLOR] = parseOneValue(configString, "general.RallaLin.ProgressBar.Bottom.color", startIndex);
				s_initialDataArray[RESDATA_SPLASH_PB_HIGHLIGHT_COLOR] = parseOneValue(configString, "general.RallaLin.ProgressBar.Highlight.color", startIndex);
			}
		}
		
		private static void  checkForProtectedDeviceParams(System.String configString)
		{
			if (configString == null)
			{
				return ;
			}
			
			// The search starts at the first PhoneConstants section name. Results go to indices 15
			// to 18 and 20 to 24, and index 19, the update marker, is left alone. Keys not present
			// become null and overwrite earlier values.
			int startIndex = configString.IndexOf(com.yahoo.go.util.PhoneConstants.m_names[AV_SOFTMGR_SKINDATA]);
			
			s_initialDataArray[DEVICEPARAMS_RMS_MAX_USAGE_RMS_STORAGES] = parseOneValue(configString, "RMS_UseMaxStorages", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_MEM_RECORD_CACHE] = parseOneValue(configString, "RMS_MemRecordCache", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_USE_STORAGE] = parseOneValue(configString, "RMS_UseStorages", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_USE_STORAGE_SIZE] = parseOneValue(configString, "RMS_UseStorageSize", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_MEM_USE_MAX_FILES] = parseOneValue(configString, "RMS_UseMaxFiles", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_REOPEN_STORAGE_AFTER_CREATION] = parseOneValue(configString, "RMS_ReopenStorageAfterCreation", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_DONT_USE_LIST_RECORD_STORES] = parseOneValue(configString, "RMS_DontUseListRecordStores", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_DELETE_OLD_STORAGES_AFTERWARDS] = parseOneValue(configString, "RMS_DeleteOldStoragesAfterwards", startIndex);
			s_initialDataArray[DEVICEPARAMS_RMS_CLEAN_UP_OVERHEAD] = parseOneValue(configString, "RMS_CleanUpOverhead", startIndex);
			
		}
		
		/// <summary>
		/// Returns an initial value, when property is not found returns null
		/// </summary>
		/// <param name="key">DeviceParams-Property key</param>
		/// <returns>System.String Value as String or null</returns>
		public static System.String getInitialDataValue(int key)
		{
			
			// Ensure that values are available
			if (s_initialDataArray == null)
			{
				// Loads the saved string on first use; if nothing is saved the array stays null
				// and every key returns null.
				loadInitialResolutionDataOutOfRMS(false);
			}
			
			// Keys at or above RESDATA_NUM_OF_DATA (25) return null.
			if (s_initialDataArray != null && key < RESDATA_NUM_OF_DATA)
			{
				return s_initialDataArray[key];
			}
			
			return null;
		}
		
		
		public static bool saveInitialDataToRmsAndResetUpdate()
		{
			// Returns false when no values are in memory; __processServiceResponseInitdata turns
			// that into code 13 on the first server call.
			bool ret = true;
			if (s_initialDataArray != null)
			{
				// The update-at-next-start marker set by parseInitalDataResponse is cleared before
				// saving, so the saved state no longer asks for an update.
				s_initialDataArray[UPDATE_DATA_AT_NEXT_STARTUP] = null;
				saveInitialDataArrayToRMS();
			}
			else
			{
				ret = false;
			}
			
			return ret;
		}
		
		public static void  saveInitialData(int type, System.String checksum, System.String text)
		{
			// Each stored text ends with exactly one field separator, which is appended only when
			// the text does not already end with it. Skin and resolution data also write into
			// s_initialDataArray, which must exist.
			System.String separator = (System.String) javaNet.lang.String.valueOf(ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR);
			
			switch (type)
			{
				
				case T_APPCFG_SKIN_DATA:  {
					if (text != null)
					{
						System.String rawLine;
						// Text after the first '?' is a second variant, stored under the mode-2
						// name; with '?' absent or at index 0 the whole text is stored as the
						// plain variant. With F as separator, "aFbF?cF" stores "aFbF" and "cF".
						int dataPos = text.IndexOf("?");
						if (dataPos > 0)
						{
							rawLine = text.Substring(0, (dataPos) - (0));
							com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_SKINDATA_CONFIGURATION_NAME, rawLine + (rawLine.EndsWith(separator) ? "" : separator), 20);
							com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_SKINDATA_MODE2_CONFIGURATION_NAME, text.Substring(dataPos + 1) + (text.EndsWith(separator) ? "" : separator), 20);
						}
						else
						{
							rawLine = text;
							com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_SKINDATA_CONFIGURATION_NAME, text + (text.EndsWith(separator) ? "" : separator), 20);
						}
						// Only the part before '?' feeds the splash and progress-bar colours.
						checkForProtectedResData(rawLine, false);
					}
					break;
				}

				
				case T_APPCFG_DEVICEPARAM: {
					if (text != null)
					{
						// Somet JARs came with leading whitespace, lets trim that
						text = text.Trim();
						// The device-parameter text is stored and PhoneConstants is then told that
						// data is available. s_initialDataArray is not touched here;
						// checkValuesAnInitRMS fills it.
						com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_DEVICE_PARAM_CONFIGURATION_NAME, text + (text.EndsWith(separator) ? "" : separator), 20);
						com.yahoo.go.util.PhoneConstants.dataIsAvailable();
					}
					break;
				}

					
				case T_APPCFG_RESOLUTION_DATA:  {
					if (text != null)
					{
						System.String rawLine;
						int dataPos = text.IndexOf("?");
						if (dataPos > 0)
						{
							rawLine = text.Substring(0, (dataPos) - (0));
							com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_RESDATA_CONFIGURATION_NAME, rawLine + (rawLine.EndsWith(separator) ? "" : separator), 20);
							com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_RESDATA_MODE2_CONFIGURATION_NAME, text.Substring(dataPos + 1) + (text.EndsWith(separator) ? "" : separator), 20);
						}
						else
						{
							rawLine = text;
							com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_RESDATA_CONFIGURATION_NAME, text + (text.EndsWith(separator) ? "" : separator), 20);
						}
						
						// Resolution values from the plain part go to indices 0, 1, 12 and 13, and
						// ResolutionSkinData.inst() is called after the text is stored.
						checkForProtectedResData(rawLine, true);
						com.yahoo.go.skinui.ResolutionSkinData.inst();
					}

                    break;
                }

            }
		}
		
		private void  saveIconsToRMS(System.String iconId, byte[] imgData, bool isOffset)
		{
			// Both the id and the bytes are required. For example, id "12" with offset data is
			// stored as y.go.cfg.icn.12off, and plain data as y.go.cfg.icn.12.
			if (iconId != null && imgData != null)
			{
				com.yahoo.go.util.StorageManager.storeDataObject_NE(STORE_ICON_NAME_PREFIX + iconId + ((isOffset != false) ? STORE_ICON_NAME_OFFSET_POSTFIX : ""), imgData, 4);
			}
		}
		
		/// <summary>Save the initial data to RMS</summary>
		private static void  saveInitialDataArrayToRMS()
		{
			// Put the array to a string in order to be able to put it to the rms
			javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer(128);
			
			// The first value holds the structure version
			sb.append("1,");
			// The layout is a version field followed by 25 comma-terminated values, with nulls
			// written as a single space. Width 240, height 320 and the rest null give "1,240,320,
			// , ,...,". Values must not contain commas, or loading shifts every later index.
			for (int i = 0; i < RESDATA_NUM_OF_DATA; i++)
			{
				if (s_initialDataArray[i] != null)
				{
					sb.append(s_initialDataArray[i]);
				}
				else
				{
					sb.append(" ");
				}
				
				sb.append(",");
			}
			
			// Stored as a protected object keyed by the value of T_APPCFG_TOPIC (44);
			// loadInitialResolutionDataOutOfRMS reads the same key.
			com.yahoo.go.util.StorageManager.storeProtectedObject_NE(T_APPCFG_TOPIC, sb.ToString());
		}
		
		public static bool loadInitialResolutionDataOutOfRMS(bool reload)
		{
			// LOCK FOR TO PROTECT THREADS
			lock (syncObject)
			{
				// Without reload an existing array is kept; with reload the saved string replaces
				// it.
				if (s_initialDataArray == null || reload)
				{
					System.String stringDataArray = (System.String) com.yahoo.go.util.StorageManager.getProtectedObject_NE(T_APPCFG_TOPIC);
					if (stringDataArray == null)
					{
						// Returns false when nothing is saved, leaving any existing array
						// untouched.
						return false;
					}
					
					int pos = 0, i = 0;
					int nextPos;
					s_initialDataArray = new System.String[RESDATA_NUM_OF_DATA];
					// Skips the version field; each following value is the text up to the next
					// comma. Spaces saved for nulls come back as " ", not null. An empty value
					// (two commas in a row) ends the loop, leaving that index and all later ones
					// null.
					pos = stringDataArray.IndexOf(',') + 1;
					while ((nextPos = stringDataArray.IndexOf(',', pos)) > pos)
					{
						s_initialDataArray[i] = stringDataArray.Substring(pos, (nextPos) - (pos));
						i++;
						pos = nextPos + 1;
					}
				}
			}
			return true;
		}
		
		
		/// <summary>
		/// Returns the specified panel stored configuration data, or null if there are
		/// no data exists. Each panel configuration type is specified
		/// with such as SEARCH_TYPE, LOCAL_TYPE
		/// </summary>
		/// <param name="panelType">Panel type</param>
		/// <param name="list">Vector containing the data objects of specified panel type or empty Vector</param>
		public virtual void  getPanelData(int panelType, javaNet.util.Vector list)
		{
			// The Panel blob is parsed afresh on every call; only the raw bytes are cached.
			byte[] panelData = getPersistConfigData(STORE_APP_NAMES[1]);
			if (panelData == null || panelData.Length == 0)
			{
				// No data found
				return ;
			}
			
			
			int iType;
			// An unknown panel type returns with list unchanged. iType is the panel tag to look
			// for; type 7, for example, looks for T_APPCFG_UPDPOLLING.
			if (0 <= panelType && panelType < PANEL_TYPE_WBXML_ID_MAP.Length)
			{
				iType = PANEL_TYPE_WBXML_ID_MAP[panelType];
			}
			else
			{
				return ;
			}
			
			// Init the wbxml id mapping for current panel
			int[] panelWbXmlIdMap = PANEL_WBXML_ID_MAPS[panelType];
			
			try
			{
				
				// LOCK FOR TO PROTECT THREADS
				lock (syncObject)
				{
					// Parsing holds syncObject, so a concurrent parseConfig cannot write new blobs
					// during the read; the bytes used are the array fetched before the lock.
					WbxmlParser p = new WbxmlParser();
					p.setInput(new javaNet.io.ByteArrayInputStream(panelData), ENCODING);
					bool exitLoop = false;
					// isAppPanel becomes true at the first start tag equal to iType, and tags
					// before it are ignored. item is the array being filled: either the panel item
					// or a sub-item inside one of its collections.
					bool isAppPanel = false;
					object[] item = null;
					// nameMapPos and returnType say where the next text is stored and as what; -1
					// discards the text.
					int nameMapPos = - 1;
					int returnType = TOKENTYPE_STRING;
					
					while (!exitLoop)
					{
						
						switch (p.next())
						{
							
							case WbxmlParser.START_TAG: 
								int nameid = p.getNameCodePage() * T_APPCFG_FALLBACKCLUSTERTYPEID + p.getNameId();

                                // Set when a collection tag opens: the collection's sub-items go
                                // into a Vector at this index of the panel item.
                                int panelCollectionPositionInList = -1;
                                switch (nameid)
                                {
                                    // Positions are fixed per collection and match the panel maps:
                                    // WCCATEGORIES is index 5 of the content map, and CLUSTERTYPE
                                    // is index 13 of the search map.
                                    case T_APPCFG_WCCATEGORIES:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_WCCATEGORY_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 5;
                                        }
                                        break;
                                    case T_APPCFG_CLUSTERTYPE:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_SEARCHCLUSTERTYPE_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 13;
                                        }
                                        break;
                                    case T_APPCFG_DRIVINGDIRICON:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_DRIVEDIR_ICONS_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 1;
                                        }
                                        break;
                                    case T_APPCFG_CATEGORY:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_LOCAL_CATEGORIES_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 3;
                                        }
                                        break;
                                    case T_APPCFG_SEVERITY_MAPPING:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_LOCAL_SEVERITY_MAPPING_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 4;
                                        }
                                        break;
                                    case T_APPCFG_DIRECTION_MAPPING:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_LOCAL_DIRECTION_MAPPING_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 5;
                                        }
                                        break;
                                    case T_APPCFG_WEATHERICON:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_WEATHER_ICONS_WBXML_ID_MAP;
                                            panelCollectionPositionInList = 1;
                                        }
                                        break;
                                    case T_APPCFG_WPWATCHLIST_ICON:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_CONTENT_WPWATCHLIST_ICON_ID_MAP;
                                            panelCollectionPositionInList = 13;
                                        }
                                        break;
                                    case T_APPCFG_WPWATCHLIST_STRING:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_CONTENT_WPWATCHLIST_STRING_ID_MAP;
                                            panelCollectionPositionInList = 14;
                                        }
                                        break;
                                    case T_APPCFG_WPWATCHLIST_FEED:
                                        if (isAppPanel)
                                        {
                                            panelWbXmlIdMap = PANEL_CONTENT_WPWATCHLIST_FEED_ID_MAP;
                                            panelCollectionPositionInList = 15;
                                        }
                                        break;
                                    default:
                                        // The default case covers either the panel tag itself,
                                        // which opens a new item, or a field tag looked up in the
                                        // current map.
                                        nameMapPos = -1;
                                        if (nameid == iType)
                                        {
                                            isAppPanel = true;
                                            // Each occurrence of the panel tag adds a new item, so
                                            // a list of content panels or style mappings yields
                                            // one entry each.
                                            item = new object[panelWbXmlIdMap.Length];
                                            list.addElement(item);

                                            // Weather location (index 0) and content-panel field
                                            // 10 may repeat. Creating a Vector there in advance
                                            // makes the TEXT branch append each value instead of
                                            // overwriting it.
                                            if (3 == panelType)
                                            {
                                                item[0] = new javaNet.util.Vector();
                                            }
                                            else if (panelType == 0)
                                            {
                                                item[10] = new javaNet.util.Vector();
                                            }

                                        }
                                        else if (isAppPanel)
                                        {
                                            // In the local panel, a location opens a sub-item with
                                            // its own map (name, country, state, city, latitude,
                                            // longitude), collected at index 2. In the weather
                                            // panel the same tag is a plain repeated field.
                                            if (nameid == T_APPCFG_LOCATION && 2 == panelType)
                                            {
                                                panelWbXmlIdMap = PANEL_LOCAL_LOCATIONS_WBXML_ID_MAP;
                                                panelCollectionPositionInList = 2;
                                            }
                                            else
                                            {
                                                // Linear search of the current map; the index found
                                                // is where the tag's text will be stored.
                                                for (int iMap = 0; iMap < panelWbXmlIdMap.Length; iMap++)
                                                {
                                                    if (panelWbXmlIdMap[iMap] == nameid)
                                                    {
                                                        // nameMapPos = java index for wbxml id collection
                                                        nameMapPos = iMap;

                                                        // set type of the value
                                                        switch (nameid)
                                                        {
                                                            case T_APPCFG_BIGICON:
                                                            case T_APPCFG_ICON:
                                                            case T_APPCFG_SMALLICON:
                                                            case T_APPCFG_COLLAPSEDITEMICON:
                                                            case T_APPCFG_SINGLERESULTITEMICON:
                                                            case T_APPCFG_DIDYOUMEANICON:
                                                            case T_APPCFG_MAPICON:
                                                                returnType = TOKENTYPE_ICON;
                                                                break;
                                                            case T_APPCFG_DISABLED:
                                                            case T_APPCFG_ENABLEUNSAFESEARCH:
                                                            case T_APPCFG_USESIMPLEITEMS:
                                                            case T_APPCFG_LOCATIONBASED:
                                                            case T_APPCFG_SHOWMAPALL:
                                                            case T_APPCFG_INACTIVE:
                                                            case T_APPCFG_GPS_DISABLED:
                                                            case T_APPCFG_CELLID_TRACKING:
                                                            case T_APPCFG_CELLID_LOCALIZATION:
                                                                returnType = TOKENTYPE_BOOLEAN;
                                                                break;
                                                            case T_APPCFG_CODE:
                                                            case T_APPCFG_ITEMSTYLE:
                                                            case T_APPCFG_PURESEARCHVIEWTYPE:
                                                            case T_APPCFG_ACTIONOPENITEM:
                                                            case T_APPCFG_ACTIONOPENCLUSTER:
                                                            case T_APPCFG_PREFETCHPAGETYPE:
                                                            case T_APPCFG_LOGGED_IN_STATE:
                                                            case T_APPCFG_INTERVAL:
                                                                returnType = TOKENTYPE_INTEGER;
                                                                break;
                                                            // Style mappings (panelType 5) keep the type as
                                                            // text, and other panels parse it as an integer.
                                                            case T_APPCFG_TYPE:
                                                                // type is a string in style mappings
                                                                if (5 == panelType)
                                                                {
                                                                    returnType = TOKENTYPE_STRING;
                                                                }
                                                                else
                                                                {
                                                                    returnType = TOKENTYPE_INTEGER;
                                                                }
                                                                break;
                                                            default:
                                                                returnType = TOKENTYPE_STRING;
                                                                break;
                                                        }
                                                        break;
                                                    }
                                                }
                                                // Unmapped tags are skipped together with their
                                                // subtree, so their text cannot land in a field.
                                                if (nameMapPos == - 1)
                                                {
                                                    p.skipCurrentTag(); // Not interested in this
                                                }
                                            }
                                        }
                                        break;
                                }

                                if (-1 != panelCollectionPositionInList)
                                {
                                    // Each collection tag appends a new sub-item sized to the
                                    // collection's map; two category tags in the local panel, for
                                    // example, give item[3] a Vector of two object[2].
                                    javaNet.util.Vector nestedElements = (javaNet.util.Vector) item[panelCollectionPositionInList];
                                    if (null == nestedElements)
                                    {
                                        item[panelCollectionPositionInList] = nestedElements = new javaNet.util.Vector();
                                    }
                                    item = new object[panelWbXmlIdMap.Length];
                                    nestedElements.addElement(item);
                                }
                                break;
								
							case WbxmlParser.END_TAG: 
								int tagId = p.getNameCodePage() * T_APPCFG_FALLBACKCLUSTERTYPEID + p.getNameId();
								switch (tagId)
								{
									// several panels of these types follow each other
									case T_APPCFG_CONTENTPANEL: 
									// The end of a single content panel or style mapping does not
									// stop the scan, so following siblings are read; the closing
									// list tags below stop it.
									case T_APPCFG_STYLEMAPPING: 
										break;
									
									case T_APPCFG_CONTENTPANELS: 
										if (isAppPanel && T_APPCFG_CONTENTPANEL == iType)
										{
											exitLoop = true;
										}
										break;
									
									case T_APPCFG_STYLEMAPPINGS: 
										if (isAppPanel && T_APPCFG_STYLEMAPPING == iType)
										{
											exitLoop = true;
										}
										break;
									
									// end of a nested collection, back to the panel item
									case T_APPCFG_CATEGORY: 
									// Closing a collection restores the panel's map and goes back
									// to filling the last panel item in list.
									case T_APPCFG_DRIVINGDIRICON: 
									case T_APPCFG_WEATHERICON: 
									case T_APPCFG_CLUSTERTYPE: 
									case T_APPCFG_WCCATEGORIES: 
									case T_APPCFG_SEVERITY_MAPPING: 
									case T_APPCFG_DIRECTION_MAPPING: 
									case T_APPCFG_WPWATCHLIST_ICON: 
									case T_APPCFG_WPWATCHLIST_STRING: 
									case T_APPCFG_WPWATCHLIST_FEED: 
										if (isAppPanel)
										{
											panelWbXmlIdMap = PANEL_WBXML_ID_MAPS[panelType];
											item = (object[])(object) list.lastElement();
										}
										break;
									
									default:
										if (isAppPanel)
										{
											// A local location ends the same way as a collection.
											if (tagId == T_APPCFG_LOCATION && 2 == panelType)
											{
												panelWbXmlIdMap = PANEL_WBXML_ID_MAPS[panelType];
												item = (object[])(object) list.lastElement();
											}
											else if (tagId == iType)
											{
												// Closing the panel tag ends the scan for panel
												// types that appear only once.
												exitLoop = true;
											}
										}
										break;
								}
								
								break;
								
							case WbxmlParser.TEXT: 
								// Text goes to item[nameMapPos]; a Vector stored there collects
								// repeated values instead.
								if (nameMapPos != - 1)
								{
									if (item[nameMapPos] != null && item[nameMapPos] is javaNet.util.Vector)
									{
										((javaNet.util.Vector) item[nameMapPos]).addElement(p.getText());
									}
									else if (p.getText() == null)
									{
										item[nameMapPos] = null;
									}
									else
									{
										// convert stringvalues   TOKENTYPE_STRING is the default case
										switch (returnType)
										{
											
											case TOKENTYPE_ICON: 
												item[nameMapPos] = new com.yahoo.go.app.protocol.AbstractManager.ImageItem1(p.getText());
												break;
											
											// "true" in any letter case gives TRUE; any other text
											// gives FALSE.
											case TOKENTYPE_BOOLEAN: 
												if ("true".Equals(p.getText().ToLower()))
													item[nameMapPos] = javaNet.lang.Boolean.TRUE;
												else
													item[nameMapPos] = javaNet.lang.Boolean.FALSE;
												break;
											
											case TOKENTYPE_INTEGER: 
												int intVal;
												try
												{
													intVal = javaNet.lang.Integer.parseInt(p.getText());
												}
												catch (System.FormatException)
												{
													// Text that does not parse as an integer becomes 0;
													// "abc", for example, gives Integer 0.
													intVal = 0;
												}
												item[nameMapPos] = javaNet.lang.Integer.valueOf(intVal);
												break;
											
											default: 
												item[nameMapPos] = p.getText();
												break;
										}
									}
								}
								break;
								
							case WBXML_EVENT_BYTES: 
								
								// Support binary content for images
								if (nameMapPos != - 1)
								{
									// Binary content becomes an ImageItem1 for icon fields and a
									// byte stream otherwise.
									if (returnType == TOKENTYPE_ICON)
									{
										item[nameMapPos] = new com.yahoo.go.app.protocol.AbstractManager.ImageItem1(p.getBytes());
									}
									else
									{
										item[nameMapPos] = new javaNet.io.ByteArrayInputStream(p.getBytes());
									}
								}
								break;
								
							case WbxmlParser.END_DOCUMENT: 
								exitLoop = true;
								break;
						}
					}
				}
			}
			catch (System.IO.IOException)
			{
				// On a read error the list is emptied, including any entries it held before the
				// call.
				list.removeAllElements();
			}
		}

        public virtual bool isPIMSyncDisabled()
        {
            javaNet.lang.Boolean ret = (javaNet.lang.Boolean)getCommonSetting(COMMON_ID_PIMSYNC_FLAG);
            // A missing common blob, a missing tag or a read error gives null, which counts as not
            // disabled; only text equal to "true", ignoring case, disables sync.
            return !(((javaNet.lang.Boolean) null) == ret) && ret.booleanValue();
        }
		
		private void setUDPPollingInterval()
		{
			javaNet.util.Vector refreshComponents = new javaNet.util.Vector(1);
			// Type 7 finds the polling tag, whose single field is the interval, parsed as an
			// integer.
			getPanelData(7, refreshComponents);
			if (!refreshComponents.isEmpty())
			{
				//get first component & setup over RallaLin.s_udp_interval
				
				object[] vecCfgPanel = (object[])(object) refreshComponents.firstElement();
				object[] t_content = vecCfgPanel;
				if (vecCfgPanel != null && 1 == t_content.Length)
				{
					//got it
					javaNet.lang.Integer intAtrNum = (javaNet.lang.Integer)t_content[0];
					if (intAtrNum != null)
					{
						// Seconds become milliseconds, so 300 gives 300000. A missing interval
						// leaves the field null and keeps the current value.
						RallaLin.s_udp_interval = intAtrNum.intValue() * 1000; // sec to msec
					}
				}
			}
		}
		
		public virtual void  setStartPanel()
		{
			javaNet.util.Vector refreshComponents = new javaNet.util.Vector(1);
			// Type 8 is the start-panel tag with a single string field holding its id; an empty id
			// changes nothing.
			getPanelData(8, refreshComponents);
			if (!refreshComponents.isEmpty())
			{
				//Update start panel.
				object[] vecCfgPanel = (object[])(object) refreshComponents.firstElement();
				object[] t_content = vecCfgPanel;
				if (vecCfgPanel != null && 1 == t_content.Length)
				{
					System.String c_startPanelID = (System.String)t_content[0];
					if (c_startPanelID != null && c_startPanelID.Length > 0)
					{
						// parseInt throws on a non-numeric id, and the exception reaches the
						// caller.
						int startPanelId = javaNet.lang.Integer.parseInt(c_startPanelID);
						RallaLin.saveStartPanelInformation(RallaLin.getStartPanelSettingsByConfigID(startPanelId));
					}
				}
			}
		}
		
		/// <summary>Return common setting or null if it is not found</summary>
		/// <param name="settingID">Common setting to obtain</param>
		private object getCommonSetting(int settingID)
		{
			
			// STORE_APP_NAMES[0] is the Common blob; the index constant used here has the value 0.
			byte[] panelData = getPersistConfigData(STORE_APP_NAMES[STORE_APPCFG_J2ME_COMMON_TS]);
			if (panelData == null || panelData.Length == 0)
			{
				// No data found
				return null;
			}
			
			
			// Only index 0 is valid, since COMMON_ID_WBXML_ID_MAP has one entry.
			if (0 > settingID || settingID >= COMMON_ID_WBXML_ID_MAP.Length)
			{
				return null;
			}
			
			object ret = null;
			// Init the wbxml id mapping for current panel
			int commonWbXmlId = COMMON_ID_WBXML_ID_MAP[settingID];
			
			try
			{
				// LOCK FOR TO PROTECT THREADS
				lock (syncObject)
				{
					WbxmlParser p = new WbxmlParser();
					p.setInput(new javaNet.io.ByteArrayInputStream(panelData), ENCODING);
					bool exitLoop = false;
					System.Text.StringBuilder strSettingValue = null;
					bool correctSettingSection = false;
					
					while (!exitLoop)
					{
						switch (p.next())
						{
							
							case WbxmlParser.START_TAG: 
								int nameCPNum = p.getNameCodePage();
								int nameId = p.getNameId();
								int nameid = nameCPNum * T_APPCFG_FALLBACKCLUSTERTYPEID + nameId;
								
								// Text is collected from the matching start tag up to its end tag;
								// several text events are concatenated.
								if (commonWbXmlId == nameid)
								{
									correctSettingSection = true;
									strSettingValue = new System.Text.StringBuilder();
								}
								break;
								
							case WbxmlParser.END_TAG: 
								int tagPage = p.getNameCodePage();
								int tagNameId = p.getNameId();
								int tagId = tagPage * T_APPCFG_FALLBACKCLUSTERTYPEID + tagNameId;
								
								// The first matching end tag ends the scan; if the tag never
								// appears, the document end yields null.
								if (commonWbXmlId == tagId)
								{
									exitLoop = true;
									switch (settingID)
									{
										
										case COMMON_ID_PIMSYNC_FLAG: 
											// Check for bool value
											if ("true".Equals(strSettingValue.ToString().ToLower()))
												ret = javaNet.lang.Boolean.TRUE;
											else
												ret = javaNet.lang.Boolean.FALSE;
											break;
										}
								}
								break;
								
							case WbxmlParser.TEXT: 
								if (correctSettingSection)
								{
									strSettingValue.Append(p.getText());
								}
								break;
								
							case WbxmlParser.END_DOCUMENT: 
								exitLoop = true;
								break;
						}
					}
				}
			}
			catch (System.IO.IOException)
			{
				ret = null;
			}
			
			return ret;
		}
		
		private void  updateStringList()
		{
			// Marked first, so the constructor does not call this again even when no strings are
			// stored.
			initialStringListUpdated = true;

			byte[] stringData = getPersistConfigData(STORE_UI_STRINGS_NAME);

			if (stringData == null || stringData.Length == 0)
			{
				return ;
			}

			// Read the strings from perststorage and update fonts.
			com.yahoo.go.skinui.Str.readNormalStrings(new javaNet.io.ByteArrayInputStream(stringData), false);
			// Font colours are re-initialised after the strings have been read.
			com.yahoo.go.skinui.Fonts.inst().initializeFontColors();
		}
		
		private bool checkForCfgUpdate(System.String[] cfgArr, javaNet.util.Vector[] vector)
		{
			// A null new value never counts as a change. Skin-data and device-parameter references
			// are stored at once. Icon, Common and Panel references are queued as {name, slot}
			// pairs and stored only after the second-priority request succeeds, so a failed fetch
			// leaves the old reference and the change is seen again.
			javaNet.util.Vector updateLists = new javaNet.util.Vector();
			bool changed = false;
			
			// resdata
			if (cfgArr[AV_SOFTMGR_SKINDATA] != null && !cfgArr[AV_SOFTMGR_SKINDATA].Equals((System.String) getPersist(STORE_APPCFG_SKINDATA)))
			{
				// The caller has already committed, so this write waits in memory for a later
				// commit.
				setPersist(STORE_APPCFG_SKINDATA, cfgArr[AV_SOFTMGR_SKINDATA]);
				changed = true;
			}
			if (cfgArr[AV_SOFTMGR_SKINDATAICONS] != null && !cfgArr[AV_SOFTMGR_SKINDATAICONS].Equals((System.String) getPersist(STORE_APPCFG_SKINDATAICONS)))
			{
				updateLists.addElement(new object[]{cfgArr[AV_SOFTMGR_SKINDATAICONS], javaNet.lang.Integer.valueOf(STORE_APPCFG_SKINDATAICONS)});
				changed = true;
			}
			if (cfgArr[AV_SOFTMGR_DEVICEPARAM] != null && !cfgArr[AV_SOFTMGR_DEVICEPARAM].Equals((System.String) getPersist(STORE_APPCFG_DEVICEPARAM)))
			{
				setPersist(STORE_APPCFG_DEVICEPARAM, cfgArr[AV_SOFTMGR_DEVICEPARAM]);
				changed = true;
			}
			if (cfgArr[AV_SOFTMGR_COMMON] != null && !cfgArr[AV_SOFTMGR_COMMON].Equals((System.String) getPersist(STORE_APPCFG_COMMON)))
			{
				updateLists.addElement(new object[]{cfgArr[AV_SOFTMGR_COMMON], javaNet.lang.Integer.valueOf(STORE_APPCFG_COMMON)});
				changed = true;
			}
			if (cfgArr[AV_SOFTMGR_PANEL] != null && !cfgArr[AV_SOFTMGR_PANEL].Equals((System.String) getPersist(STORE_APPCFG_PANEL)))
			{
				updateLists.addElement(new object[]{cfgArr[AV_SOFTMGR_PANEL], javaNet.lang.Integer.valueOf(STORE_APPCFG_PANEL)});
				changed = true;
			}

			// The queued list is returned through a one-element array because the method already
			// returns the change flag.
			vector[0] = updateLists;
			
			return changed;
		}
		
		private void  parseInitalDataResponse(javaNet.io.InputStream stream, bool cfgRequest)
		{
            // arrString gathers the update-offer texts; configStrings gathers the config reference
            // strings by AV_SOFTMGR_ slot.
            System.String[] arrString = new System.String[SOFTMGR_STRPOS_LEN];
			System.String[] configStrings = new System.String[AV_SOFTMGR_LEN];
			
			bool securityDisabled = false;
			try
			{
				WbxmlParser p = new WbxmlParser();
				p.setInput(stream, ENCODING);

				int token;
				int lastElement = - 1;
				bool exitLoop = false;
				int index = - 1;
				// token counts open elements. The loop ends when the count drops back to zero,
				// which is when the first element closes, or at the document end.
				for (token = 0; !exitLoop; )
				{
					switch (p.next())
					{
						
						case WbxmlParser.START_TAG: 
							// Reset at every start tag, so text is only collected for the tags
							// listed below; text of any other tag is ignored.
							lastElement = - 1;
							int tag = p.getNameId();
							switch (tag)
							{
								
								case T_SOFTMGR_HUMANDESCRIPTION:  {
									lastElement = SOFTMGR_STRPOS_HUMANDESCRIPTION;
									break;
								}

								
								case T_SOFTMGR_HUMANNAME:  {
									lastElement = SOFTMGR_STRPOS_HUMANNAME;
									break;
								}

								
								case T_SOFTMGR_MANDATORYUPDATE:  {
									lastElement = SOFTMGR_STRPOS_MANDATORYUPDATE;
									break;
								}

								
								case T_SOFTMGR_PRODUCTVERSION:  {
									lastElement = SOFTMGR_STRPOS_PRODUCTVERSION;
									break;
								}

								
								case T_SOFTMGR_SECURITYDISABLED:  {
									securityDisabled = true;
									break;
								}
								
								case T_SOFTMGR_URL:  {
									lastElement = SOFTMGR_STRPOS_JADURL;
									break;
								}
								
								case T_SOFTMGR_DTID:  {
									lastElement = SOFTMGR_STRPOS_DTID;
									break;
								}
								
								case T_SOFTMGR_CONFIG:  {
									lastElement = SOFTMGR_STRPOS_CONFIG;
									// The value of the name attribute, read as a number, selects
									// the configStrings slot for this tag's text.
									index = p.findAttributeValue(AN_SOFTMGR_CFG_NAME);
									break;
								}

								
								case T_SOFTMGR_ID:  {
									lastElement = SOFTMGR_STRPOS_ID;
									break;
								}

							}
							token++;
							break;
							
						case WbxmlParser.TEXT: 
							if (lastElement != - 1 && p.getText() != null)
							{
							    // Only the first text of a config tag is kept, because index is
							    // reset after use; out-of-range slots are ignored.
							    if(lastElement == SOFTMGR_STRPOS_CONFIG && index >= 0 && index < configStrings.Length)
								{
								    configStrings[index] = p.getText();
									index = -1;
								}
								// if this is true we are adding to an unfinished string. case exists since events may not be aligned
								// with Body text.
								if (arrString[lastElement] == null)
								{
									arrString[lastElement] = p.getText();
								}
								else
								{
									arrString[lastElement] = arrString[lastElement] + p.getText();
								}
							}
							break;
						
						case WbxmlParser.END_TAG: 
							if (--token == 0)
							{
								exitLoop = true;
							}
							break;
							
						case WbxmlParser.END_DOCUMENT: 
							exitLoop = true;
							break;
					}
				}
			}
			catch (System.Exception e)
			{
				// A parse error is logged, and whatever was read up to that point is still stored
				// below.
				com.yahoo.go.util.ErrorManager.getInstance().addError(T_APPCFG_STYLEMAPPING, "Can't parse software update response: " + e.ToString());
			}
			
			// When the server disables the running version, only that flag is saved. Otherwise
			// each received field replaces the stored one, fields that did not arrive keep their
			// old values, and the flag is cleared.
			if (securityDisabled)
			{
				setPersist(STORE_SOFTMGR_SECURITYDISABLED, javaNet.lang.Boolean.TRUE);
			}
			else
			{
				if (arrString[SOFTMGR_STRPOS_HUMANDESCRIPTION] != null)
					setPersist(STORE_SOFTMGR_HUMANDESCRIPTION, arrString[SOFTMGR_STRPOS_HUMANDESCRIPTION]);
				if (arrString[SOFTMGR_STRPOS_HUMANNAME] != null)
					setPersist(STORE_SOFTMGR_HUMANNAME, arrString[SOFTMGR_STRPOS_HUMANNAME]);
				if (arrString[SOFTMGR_STRPOS_MANDATORYUPDATE] != null)
					setPersist(STORE_SOFTMGR_MANDATORYUPDATE, arrString[SOFTMGR_STRPOS_MANDATORYUPDATE]);
				if (arrString[SOFTMGR_STRPOS_PRODUCTVERSION] != null)
					setPersist(STORE_SOFTMGR_PRODUCTVERSION, arrString[SOFTMGR_STRPOS_PRODUCTVERSION]);
				if (arrString[SOFTMGR_STRPOS_JADURL] != null)
					setPersist(STORE_SOFTMGR_JADURL, arrString[SOFTMGR_STRPOS_JADURL]);
				
				setPersist(STORE_SOFTMGR_SECURITYDISABLED, javaNet.lang.Boolean.FALSE);
			}
			
			// The update fields are persisted before the config references are compared.
			commit();
			
			if (arrString[SOFTMGR_STRPOS_ID] != null)
			{
				RallaLin.s_rallalin.setDetectId(arrString[SOFTMGR_STRPOS_ID]);
			}

			javaNet.util.Vector[] updateLists = new javaNet.util.Vector[1];
			bool configUpdate = checkForCfgUpdate(configStrings, updateLists);
			// Kept in the static field for __addServiceRequestInitPrio2 and
			// __processServiceResponseInitPrio2; every init-data response replaces it.
			AppCfgMgr.updateLists = updateLists[0];
			// For a regular check (cfgRequest false) a change is only flagged. The saved initial
			// values are reloaded, replacing the in-memory array, then marked with "1" at index 19
			// and saved again. Nothing is flagged when no values are saved.
			if (configUpdate && cfgRequest == false && loadInitialResolutionDataOutOfRMS(true))
			{
				s_initialDataArray[UPDATE_DATA_AT_NEXT_STARTUP] = "1";
				saveInitialDataArrayToRMS();
			}
		}
		
		public static System.String getCurrentVersion()
		{
			System.String version = RallaLin.s_midlet_version;
			
			// A missing midlet version is reported as "0.0.000", so comparisons with a saved
			// version still work.
			if (version == null || version.Length == 0)
			{
				version = "0.0.000";
			}
			
			return version;
		}
		
		public virtual System.String getUpdateName()
		{
			return (System.String) getPersist(STORE_SOFTMGR_HUMANNAME);
		}
		
		public virtual System.String getUpdateDescription()
		{
			return (System.String) getPersist(STORE_SOFTMGR_HUMANDESCRIPTION);
		}
		
		public virtual System.String getUpdateVersion()
		{
			return (System.String) getPersist(STORE_SOFTMGR_PRODUCTVERSION);
		}
		
		public virtual System.String getDismissVersion()
		{
			return (System.String) getPersist(STORE_SOFTMGR_DISMISSEDVERSION);
		}
		
		public virtual void  dismissUpdate()
		{
			// Persists the offered version as dismissed. isUpdateAvailable stays false for it
			// until a different version is offered or the running version changes, which makes the
			// constructor clear the dismissal.
			setPersist(STORE_SOFTMGR_DISMISSEDVERSION, (System.String) getPersist(STORE_SOFTMGR_PRODUCTVERSION));
			commit();
		}
		
		public virtual void  laterUpdate()
		{
			// In memory only, so the offer comes back after a restart.
			m_LaterUpdateVersion = (System.String) getPersist(STORE_SOFTMGR_PRODUCTVERSION);
		}
		
		public virtual bool isUpdateAvailable(bool forceUpdateCheck)
		{
			// Before start-up has completed, only a forced check goes on.
			if (RallaLin.s_fullyStarted == false && forceUpdateCheck == false)
			{
				return false;
			}
			
			// A security-disabled running version always reports an update, even while a dialog is
			// showing.
			if (isVersionSecurityDisabled())
			{
				return true;
			}
			
			// Cannot be an update when a carousel warning is already showing
			if (dialogState != DIALOG_NONE)
			{
				return false;
			}
			
			System.String currVersion = getCurrentVersion();
			System.String updateVersion = getUpdateVersion();
			System.String dissmisVersion = (System.String) getPersist(STORE_SOFTMGR_DISMISSEDVERSION);
			// Example: running 1.2.0 and offered 1.3.0 gives true, and Skip or Later on 1.3.0
			// turns it to false. An offer equal to the running version is never an update.
			return updateVersion != null && !updateVersion.Equals(currVersion) && !updateVersion.Equals(dissmisVersion) && !updateVersion.Equals(m_LaterUpdateVersion);
		}
		
		public virtual bool isUpdateMandantory()
		{
			System.String mandatoty = (System.String) getPersist(STORE_SOFTMGR_MANDATORYUPDATE);
			// Only a stored text of exactly eight characters counts as mandatory; null or any
			// other length does not.
			return mandatoty != null && 8 == mandatoty.Length;
		}
		
		public virtual System.String getUpdateURL()
		{
			return ((System.String) getPersist(STORE_SOFTMGR_JADURL));
		}
		
		public virtual bool isVersionSecurityDisabled()
		{
			javaNet.lang.Boolean val = (javaNet.lang.Boolean) getPersist(STORE_SOFTMGR_SECURITYDISABLED);
			// A missing flag counts as not disabled. The flag is cleared on each version change
			// and by each init-data response that does not disable the version.
			return (null != val) && val.booleanValue();
		}
		

		
		public virtual void  doUpdateDialog()
		{
			
			// LOCK FOR TO PROTECT THREADS
			lock (this)
			{
				
				// Locking on this together with the m_updateDialogBox check keeps two threads from
				// opening the dialog twice; componentAction clears the field after Update, Skip or
				// Later.
				if (m_updateDialogBox == null)
				{
					// Prevent showing before first paint
					if (RallaLin.s_fullyStarted == false)
						return ;

					// Load "Update" label lazily and other common ones
					if (m_UpdateCmd == null)
						m_UpdateCmd = new javax.microedition.lcdui.Command(com.yahoo.go.skinui.Str.t[614], 5, 0);
					if (m_SkipCmd == null)
						m_SkipCmd = new javax.microedition.lcdui.Command(com.yahoo.go.skinui.Str.t[613], 1, 0);
					if (m_LaterCmd == null)
						m_LaterCmd = new javax.microedition.lcdui.Command(com.yahoo.go.skinui.Str.t[612], 5, 0);
					
					// Set message state
					dialogState = DIALOG_SFT_UPDATE;
					
					// A disabled version offers only ending the application, a mandatory update
					// offers Update or End, and an optional update offers Update, Skip or Later;
					// the security check takes precedence over the mandatory one.
					if (isVersionSecurityDisabled())
					{
						m_updateDialogBox = DialogBox.Show(this, com.yahoo.go.skinui.Str.t[118], new javax.microedition.lcdui.Command[]{m_EndAppCmd}, false);
					}
					else if (isUpdateMandantory())
					{
						m_updateDialogBox = DialogBox.Show(this, com.yahoo.go.skinui.Str.t[116], new javax.microedition.lcdui.Command[]{m_UpdateCmd, m_EndAppCmd}, false);
					}
					else
					{
						m_updateDialogBox = DialogBox.Show(this, com.yahoo.go.skinui.Str.t[117], new javax.microedition.lcdui.Command[]{m_UpdateCmd, m_SkipCmd, m_LaterCmd}, false);
					}
				}
			}
		}

        public static void deleteInitialValues()
        {
            // application has been installed to different prov / building variant?
            // make sure icons, color settings etc are refreshed
            com.yahoo.go.util.StorageManager.deleteDataObject_NE(STORE_RESDATA_CONFIGURATION_NAME);
            // Together with the line above, this removes the stored skin, resolution and
            // device-parameter text in both variants.
            com.yahoo.go.util.StorageManager.deleteDataObject_NE(STORE_RESDATA_MODE2_CONFIGURATION_NAME);
            com.yahoo.go.util.StorageManager.deleteDataObject_NE(STORE_SKINDATA_CONFIGURATION_NAME);
            com.yahoo.go.util.StorageManager.deleteDataObject_NE(STORE_SKINDATA_MODE2_CONFIGURATION_NAME);
            com.yahoo.go.util.StorageManager.deleteDataObject_NE(STORE_DEVICE_PARAM_CONFIGURATION_NAME);

            // have to clear this one aswell so resdata will be
            // re-collected even if it seems that some has changed..
            com.yahoo.go.util.StorageManager.deleteProtectedObject_NE(6);
            com.yahoo.go.util.StorageManager.deleteProtectedObject_NE(12);

            // Nulling the reference slots makes checkForCfgUpdate treat every non-null reference
            // in the next init-data response as changed. STORE_APPCFG_DEVICEPARAM is index 16, so
            // this also clears the jar-initialised marker that phoneParamsInitalized reads.
            AppCfgMgr appCfgMgr = RallaLin.s_rallalin.checkCreateAppCfgMgr();
            appCfgMgr.setPersist(STORE_APPCFG_SKINDATA, null);
            appCfgMgr.setPersist(STORE_APPCFG_SKINDATAICONS, null);
            appCfgMgr.setPersist(STORE_APPCFG_DEVICEPARAM, null);
            appCfgMgr.setPersist(STORE_APPCFG_COMMON, null);
            appCfgMgr.setPersist(STORE_APPCFG_PANEL, null);
            appCfgMgr.commit();

            appCfgMgr.m_reCreateManager = true;
        }

		public override void  startQuery(int type, WbxmlSerializer serializer)
		{
		}
		public override void  startCommand(int type, WbxmlSerializer serializer)
		{
		}

		private static bool readFileIntoBuffer(javaNet.lang.StringBuffer text, javaNet.io.InputStream fileStream) {
			bool result = true;
			System.String line = null;
			// A null stream returns false and leaves the buffer unchanged.
			if (fileStream != null) 
			{
				while (true) 
				{
					try 
					{
						line = com.yahoo.go.util.Util.readLine(fileStream);
					} catch (System.IO.IOException) 
					{
						result = false;
					}
					
					if (line == null) 
					{
						break;
					}
					// Each line is appended followed by OUTPUT_FIELD_SEPARATOR, so lines "a" and
					// "b" become aFbF; saveInitialData then finds the text already ending in F.
					text.append(line + ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR);
				}
				
				try 
				{
					// The stream is closed whenever it was non-null, and close errors are ignored.
					fileStream.close();
				} catch (System.IO.IOException) 
				{
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		
		// Device param data is initialized from the resource file

		private static bool copyPhoneParamJarDataToRMS() {
			// Reads the device-parameter resource from the jar.
			javaNet.io.InputStream fileStream = ResourceReader.getResourceAsStream("/DeviceParams.dat");

			javaNet.lang.StringBuffer text = new javaNet.lang.StringBuffer(1024);
			bool ok = readFileIntoBuffer(text, fileStream);

			if (ok) {
				// The text is first parsed into s_initialDataArray, which is created if needed,
				// and then stored as device-parameter text.
				checkValuesAnInitRMS(text.ToString());
                saveInitialData(AppCfgMgr.T_APPCFG_DEVICEPARAM, "", text.ToString());
			}

			return ok;
		}

        // Resolution and skin data are initialized from the resource files

        private static bool copyResDefJarDataToRMS()
        {
			// __processServiceResponseInitdata calls copyPhoneParamJarDataToRMS first, which
			// creates s_initialDataArray when its file was read; the resolution and skin values
			// below are written into that array.
			javaNet.io.InputStream fileStream = ResourceReader.getResourceAsStream(com.yahoo.go.skinui.ResolutionSkinData.RES_DEF_FILE);

			javaNet.lang.StringBuffer text = new javaNet.lang.StringBuffer(1024);
			bool ok = readFileIntoBuffer(text, fileStream);

			if (ok) {
                // The resolution text is stored first. The skin file named by SkinManager is read
                // only if that succeeded, and the result is true only when both files were read.
                saveInitialData(AppCfgMgr.T_APPCFG_RESOLUTION_DATA, "", text.ToString());
			}

			if (ok) {
				text = new javaNet.lang.StringBuffer(1024);
				fileStream = ResourceReader.getResourceAsStream(com.yahoo.go.skinui.SkinManager.getSkinName(false));
				ok = readFileIntoBuffer(text, fileStream);
				if (ok) {
                    saveInitialData(AppCfgMgr.T_APPCFG_SKIN_DATA, "", text.ToString());
				}
			}

			return ok;
		}

        /// <summary>The service request is created by this method.</summary>
        /// <param name="job">from which this method is called from.</param>
        /// <returns>
        /// constructed serviceRequest.
        /// </returns>
        public override byte[] addServiceRequest(Ticket job)
        {
            // An unknown job id produces no request (null).
            switch (job.jobID)
            {
                case JOB_ID_FIRST_SERVER_CALL:
                    return __addServiceRequestFirstServerCall(job);
                case JOB_ID_SERVER_INIT_PRIO2:
                    return __addServiceRequestInitPrio2(job);
                case JOB_ID_INITDATA:
                    return __addServiceRequestInitdata(job);
                case JOB_ID_CONFIG:
                    return __addServiceRequestConfig(job);
                default:
                    return null;
            }
        }

        /// <summary>processes the response from the server.</summary>
        /// <param name="job">original job</param>
        /// <param name="version">version number of the response</param>
        /// <param name="response">response stream</param>
        public override void processServiceResponse(Ticket job, System.String version, javaNet.io.InputStream response)
        {
            if (job == null)
            {
                return;
            }

            // A null job is ignored, and a missing response ends the ticket with code 3.
            if (response == null)
            {
                returnTicket(job, 3, null);
                return;
            }

            // The first server call and regular init-data calls share one handler, which tells
            // them apart by jobID and jobParams.
            switch (job.jobID)
            {
                case JOB_ID_SERVER_INIT_PRIO2:
                    __processServiceResponseInitPrio2(job, response);
                    break;
                case JOB_ID_FIRST_SERVER_CALL:
                case JOB_ID_INITDATA:
                    __processServiceResponseInitdata(job, response);
                    break;
                case JOB_ID_CONFIG:
                    __processServiceResponseConfig(job, response);
                    break;
            }
        }

        public override System.String getApiForServiceRequest(Ticket job)
        {
            switch (job.jobID)
            {
                case JOB_ID_FIRST_SERVER_CALL:
                case JOB_ID_INITDATA:
                    return APPTYPE_INITDATA;
                case JOB_ID_SERVER_INIT_PRIO2:
                case JOB_ID_CONFIG:
                    return APPTYPE_APPCONFIG;
            }

            // Other jobs fall back to the base class.
            return base.getApiForServiceRequest(job);
        }

        /// <summary>The service request to boot strap the client</summary>
        /// <param name="job">from which this method is called from.</param>
        /// <returns>serviceRequest.</returns>
        private byte[] __addServiceRequestFirstServerCall(Ticket job)
        {
            System.Text.StringBuilder request = new System.Text.StringBuilder(m_basePayloadInitdata);

            // Device parameters and skin data are requested from the server only when they are not
            // shipped in the jar.
            if (!RallaLin.s_rallalin.checkForDataInJarFile())
                request.Append("&appname=DeviceParam,SkinData");
            
            System.String fullConfigRequest = request.ToString();
            return com.yahoo.go.util.Util.getUTF8Bytes(fullConfigRequest);
        }

        /// <summary>The service request is created by this method.</summary>
        /// <param name="job">from which this method is called from.</param>
        /// <returns>serviceRequest.</returns>
        private byte[] __addServiceRequestInitPrio2(Ticket job)
        {
            System.Text.StringBuilder request = new System.Text.StringBuilder(m_basePayloadConfig).Append(CFG_INITIALDATA_URL_VERSION);

            // Precondition: an earlier init-data response has set updateLists. With queued names A
            // and B the request ends in "&version=2.0&apptype=A&apptype1=B".
            for (int i = 0; i < updateLists.size(); i++)
            {
                if (i == 0)
                {
                    request.Append("&apptype=");
                }
                else
                {
                    request.Append("&apptype").Append(i).Append("=");
                }

                request.Append(((object[])(object)updateLists.elementAt(i))[0]);
            }

            return com.yahoo.go.util.Util.getUTF8Bytes(request.ToString());
        }

        /// <summary>process service response Prio2</summary>
        /// <param name="job"></param>
        /// <param name="response"></param>
        private void __processServiceResponseInitPrio2(Ticket job, javaNet.io.InputStream response)
        {
            // A cancelled job ends with code 2 and stores nothing.
            if (job.isCanceled())
            {
                returnTicket(job, 2, null);
                return;
            }

            // The configuration is saved before the queued references are written, so an exception
            // here leaves the old references in place and the change is detected again later.
            parseConfig(response, PARSE_CFG_SAVETOSTORAGE);

            javaNet.util.Enumeration elements = updateLists.elements();
            object[] item = null;
            
            while (elements.hasMoreElements())
            {
                item = (object[])(object)elements.nextElement();
                // Each entry is {reference string, Integer slot}; {"x", 17}, for example, stores
                // "x" in STORE_APPCFG_COMMON.
                if (item != null && item.Length == 2)
                    setPersist(((javaNet.lang.Integer)item[1]).intValue(), item[0]);
            }

            commit();

            returnTicket(job, 0, null);
        }

        /// <summary>The service request is created by this method.</summary>
        /// <param name="job">from which this method is called from.</param>
        /// <returns>serviceRequest.</returns>
        private byte[] __addServiceRequestInitdata(Ticket job)
        {
            System.Text.StringBuilder request = new System.Text.StringBuilder(m_basePayloadInitdata);

            // for first call we do ADS in same request so add on only certain params.
            if (javaNet.lang.Boolean.TRUE.Equals(job.jobParams[0]))
            {
                // TRUE marks the zeroth call, which also asks for device parameters and skin data;
                // other calls send cfgreq=0.
                request.Append("&appname=DeviceParam,SkinData");
            }
            else
            {
                request.Append("&cfgreq=0");
            }

            return com.yahoo.go.util.Util.getUTF8Bytes(request.ToString());
        }

        /// <summary>process service response prio1</summary>
        /// <param name="job"></param>
        /// <param name="response"></param>
        private void __processServiceResponseInitdata(Ticket job, javaNet.io.InputStream response)
        {
            // Sets userdata on the first-call ticket when it is empty.
            if (job.jobID == JOB_ID_FIRST_SERVER_CALL && job.userdata == null)
            {
                job.userdata = javaNet.lang.Boolean.TRUE;
            }

            int userErrorCode = 0;

            // the zeroth call includes request for devparams and skindata
            if (javaNet.lang.Boolean.TRUE.Equals(job.jobParams[0]))
            {
                // The zeroth-call response starts with a two-byte big-endian length of the
                // software-data part; the appconfig WBXML follows it.
                byte[] scanSize = new byte[2];

                if (2 == response.read(scanSize))
                {
                    // Example: bytes 0x01 0x2C give (1 << 8) + 44 = 300, so the next 300 bytes are
                    // software data.
                    int fieldLength = ((scanSize[0] & 0xFF) << 8) + (scanSize[1] & 0xFF);

                    scanSize = null;
                    byte[] insidePayLoad = com.yahoo.go.util.Util.readAsByteArray(response, -1);

                    try
                    {
                        // A length larger than the bytes that follow fails the call with code 13
                        // through the catch below.
                        if (insidePayLoad == null || fieldLength > insidePayLoad.Length)
                        {
                            throw new System.IO.IOException("Invalid payload length");
                        }

                        javaNet.io.ByteArrayInputStream skinDataPhoneParamsStream = new javaNet.io.ByteArrayInputStream(insidePayLoad, 0, fieldLength);
                        // Both streams share insidePayLoad; the second one starts at fieldLength.
                        javaNet.io.ByteArrayInputStream restResponseStream = new javaNet.io.ByteArrayInputStream(insidePayLoad, fieldLength, insidePayLoad.Length - fieldLength);

                        // If the data comes with the application write all the necessary intial data out of it
                        if (RallaLin.s_rallalin.checkForDataInJarFile())
                        {
                            // With data in the jar, device parameters come from the jar, then the
                            // software part is parsed, then resolution and skin come from the jar
                            // and all initial values are saved. The config part of the response is
                            // not parsed in this branch, and a failed jar read gives code 12.
                            if (copyPhoneParamJarDataToRMS())
                            {
                                com.yahoo.go.util.StorageManager.storeDataObject_NE("FIC_DONE", javaNet.lang.Boolean.TRUE, 4);
                                savePhoneParamsInitializedOutOfJar();
                            }
                            else
                            {
                                userErrorCode = 12;
                            }

                            parseInitalDataResponse(skinDataPhoneParamsStream, true);
                            if (copyResDefJarDataToRMS())
                            {
                                saveInitialDataToRmsAndResetUpdate();
                            }
                            else
                            {
                                userErrorCode = 12;
                            }
                        }
                        else
                        {
                            // Without jar data, device parameters are taken from the config part
                            // first, and the software part is parsed in finally even if that pass
                            // throws. The config part is then rewound and parsed again in
                            // SAVETOSTORAGE mode to store skin, resolution, icons and settings.
                            try
                            {
                                // Now handle the initial resolution data
                                parseConfig(restResponseStream, PARSE_CFG_DEVPARAMSONLY);
                            }
                            finally
                            {
                                parseInitalDataResponse(skinDataPhoneParamsStream, true);
                            }
                            // Read the rest of the response again
                            restResponseStream.reset();

                            // And then handle the config data
                            parseConfig(restResponseStream, PARSE_CFG_SAVETOSTORAGE);
                        }
                    }
                    catch (System.Exception)
                    {
                        // Any exception in this block, parse errors included, becomes code 13.
                        userErrorCode = 13;
                    }
                }
                else
                {
                    // Fewer than two bytes available also gives code 13.
                    userErrorCode = 13;
                }
            }
            else
            {
                // Now parse the software response directly
                response.read();
                // Together with the line above, this skips the two length bytes; a regular call
                // then treats the rest as software data with cfgRequest false, so config changes
                // are flagged for the next start.
                response.read();
                parseInitalDataResponse(response, false);
            }

            // first call - the initial data has to be saved
            if (job.jobID == JOB_ID_FIRST_SERVER_CALL && userErrorCode == 0
                && !RallaLin.s_rallalin.checkForDataInJarFile()
                && !saveInitialDataToRmsAndResetUpdate())
            {
                // For the first server call without jar data, the collected initial values must
                // exist and be saved; otherwise the call ends with code 13.
                userErrorCode = 13;
            }

            returnTicket(job, userErrorCode, null);
        }

        /// <summary>The service request is created by this method.</summary>
        /// <param name="job">from which this method is called from.</param>
        /// <returns>serviceRequest.</returns>
        private byte[] __addServiceRequestConfig(Ticket job)
        {
            // Example without forcing, with revision 11 for Common and 22 for Panel: the payload
            // gets
            // "&version=1.3&apptype1=J2MEPanel_1.1.3&revno1=22&apptype=J2MECommon_3.0.30&revno=11".
            // Panel comes first because the loop counts down.
            bool forcedConfigUpdate = javaNet.lang.Boolean.TRUE.Equals(job.jobParams[0]);
            System.Text.StringBuilder request = new System.Text.StringBuilder(m_basePayloadConfig).Append(CFG_URL_VERSION);

            int apps = APPCFG_J2ME_APPS.Length;

            while (apps-- > 0)
            {
                // Set the params before every URL part
                request.Append("&apptype");
                // Index 0 has no number after apptype and revno; index 1 gets "1".
                if (apps != 0)
                {
                    request.Append(apps);
                }
                // Specify the apptypes
                request.Append("=J2ME").Append(APPCFG_J2ME_APPS[apps]);
                if (apps == STORE_NAME_POS_COMMON_DATA)
                {
                    request.Append(VERSION_APPCFG_J2ME_COMMON);
                }
                else if (apps == STORE_NAME_POS_PANEL_DATA)
                {
                    request.Append(VERSION_APPCFG_J2ME_PANEL);
                }
                else
                {
                    request.Append("_1.0");
                }

                // Specify the references if they exists
                javaNet.lang.Long revno = (javaNet.lang.Long) getPersist(apps);

                // A forced update, or a slot cleared by clearTimestamps, leaves out revno for that
                // app.
                if (!forcedConfigUpdate && revno != null)
                {
                    request.Append("&revno");
                    if (apps != 0)
                    {
                        request.Append(apps);
                    }
                    request.Append('=').Append(revno.longValue());
                }
            }

            // Also append the checknewer thingie
            if (!forcedConfigUpdate && hasLowMemory)
            {
                // HACK: The servers thinks that an empty value is
                // the same as true
                request.Append("&checknewer=");
            }

            return com.yahoo.go.util.Util.getUTF8Bytes(request.ToString());
        }
        

        /// <summary>process service response</summary>
        /// <param name="job"></param>
        /// <param name="response"></param>
        private void __processServiceResponseConfig(Ticket job, javaNet.io.InputStream response)
        {
            // jobParams[0] is TRUE only for requests built by fetchPanelConfigAndCommonStrings.
            bool forcedConfigUpdate = javaNet.lang.Boolean.TRUE.Equals(job.jobParams[0]);
            int userErrorCode = 0;

            // A cancelled job ends with code 2 and records neither URL nor time, so the next check
            // is not delayed.
            if (job.isCanceled())
            {
                userErrorCode = 2;
            }
            else
            {
                // The pending flag is cleared first; only the low-memory branch sets it again.
                setPersist(STORE_APPCFG_NEWCFGEXIST, javaNet.lang.Boolean.FALSE);

                if (forcedConfigUpdate)
                {
                    // Forced: the response is saved and applied now, and the change flags are
                    // updated only when something was saved.
                    int cfgChanged = parseConfig(response, PARSE_CFG_SAVETOSTORAGE);
                    if (cfgChanged != 0)
                    {
                        configChangedFlag = cfgChanged;
                        notifyChangedConfig(cfgChanged);
                    }
                }
                else if (hasLowMemory)
                {
                    // Low memory: only revisions are compared, and a difference sets the flag that
                    // isConfigRequestRequired checks later.
                    int cfgChanged = parseConfig(response, PARSE_CFG_CHECKNEWREFNOS);
                    if (cfgChanged != 0)
                    {
                        setPersist(STORE_APPCFG_NEWCFGEXIST, javaNet.lang.Boolean.TRUE);
                    }
                }
                else
                {
                    // Normal case: the response is buffered so it can be checked and also kept.
                    // Changed settings are stored under STORE_CHANGEDCONFIGURATION_NAME and
                    // applied by the constructor at the next start, and a restart becomes due one
                    // day later.
                    byte[] newConfig = com.yahoo.go.util.Util.readAsByteArray(response, -1);
                    int cfgChanged = parseConfig(new javaNet.io.ByteArrayInputStream(newConfig), PARSE_CFG_CHECKNEWSETTINGS);

                    if (cfgChanged != 0)
                    {
                        setPersistConfigData(STORE_CHANGEDCONFIGURATION_NAME, newConfig);
                        configChangeRestartTS = javaNet.lang.System.currentTimeMillis() + CHECK_INTERVALL;
                    }
                }

                // Set CFG url to identify if a new request is needed later on
                setPersist(STORE_APP_CFG_REQUESTURL, m_basePayloadConfig + CFG_URL_VERSION);
                // getUpdateCheckTicket compares this URL and time to skip checks within
                // CHECK_INTERVALL.
                setPersist(STORE_APPCFG_J2ME_LASTREQUEST, new javaNet.lang.Long(javaNet.lang.System.currentTimeMillis()));

                // The flag, URL and timestamp are committed together.
                commit();
            }

            returnTicket(job, userErrorCode, null);
        }

        /// <summary>
        /// Performs startup check call to initdata in order to get all start panels. Initdata protocol
        /// requires dtid and imei to identify the product, it is not yet needed at the first point of
        /// the startup, therefore the initial data call is peformed in Thread.
        /// Response of this call is neglected since all the data will be fetched in any case later from
        /// initial data call.
		/// </summary>
		/// <param name="http">YHttp object used for initdata call.</param>
		public virtual void  doInitialGetCheckCall(com.yahoo.go.net.YHttp http)
		{
		    // The connection is handed over through a static field, which the thread reads when it
		    // runs.
		    s_initialDataCallCheck = http;
		    // The call runs on its own thread so start-up does not wait, and its response is never
		    // read.
		    new InitialGetCheckThread(this).Start();
		}
		
		/// <summary>
		/// Background thread for doInitialGetCheckCall; it keeps the manager only to read its
		/// init-data payload.
		/// </summary>
		private class InitialGetCheckThread:SupportClass.ThreadClass
		{
			public InitialGetCheckThread(AppCfgMgr enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			private void  InitBlock(AppCfgMgr enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private AppCfgMgr enclosingInstance;
			public AppCfgMgr Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			public override void  run()
			{
				javaNet.io.InputStream stream = null;
				try
				{
					AppCfgMgr.s_initialDataCallCheck.apiType = "initdata";
					// The URL is the multi-service URL, then '&', then the init-data payload.
					System.Text.StringBuilder httpURL = (new System.Text.StringBuilder(com.yahoo.go.net.YHttp.getRallaLinUrlMultiService(false))).Append('&').Append(Enclosing_Instance.m_basePayloadInitdata);
					stream = AppCfgMgr.s_initialDataCallCheck.getInputStream(httpURL.ToString(), null, false);
				}
				catch (System.Exception e)
				{
					com.yahoo.go.util.ErrorManager.getInstance().addError(T_APPCFG_STYLEMAPPING, "initgetcheck failed with Exception: " + e.ToString());
				}
				finally
				{
					// Opening the connection is all that matters; the stream is closed unread, and
					// close errors are ignored.
					if (stream != null)
					{
						try
						{
							stream.close();
						}
						catch (System.Exception)
						{
						}
					}
				}
			}
		}
	}
}
