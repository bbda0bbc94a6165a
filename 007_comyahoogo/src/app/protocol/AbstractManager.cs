using System;
namespace com.yahoo.go.app.protocol
{
	
	using javaNet.io;
	using javaNet.util;
	using com.yahoo.go.j2me.wbxml;
	using com.yahoo.go.net;
	using com.yahoo.go.util;
	using com.yahoo.go.skinui;
	
	/// <summary>
	/// This is generic manager class
	/// All managers should derives from this class and extend the basic services 
	/// or functions.
	/// 
	/// This manager implements the following basic functions 
	/// for querying service(Request/Response):
	/// 
	/// + Opening HTTP session to network
	/// + Sending WBXML data to network
	/// + Parsing common WBXML header infomation
	/// + Show error popups when necessary
	/// 
	/// Futhermore,derived Manager should implement the following methods :
	/// 
	/// + Service Request( compose WBXML data and send it with Http Session)
	/// + Service Response(parse WBXML data after http session closed)
	/// 
	/// </summary>
	public abstract class AbstractManager : IIdleTimeListener
	{
			internal const int MBOOSTER_MAX_INSTANCES = 1;
		/// <summary>
		/// Flags for setApiAndApiVersion()
		/// </summary>
		public const System.String APPTYPE_MAIL = "mail";
		public const System.String APPTYPE_NEWS2 = "news2";
		public const System.String APPTYPE_SEARCH2 = "search2";
		public const System.String APPTYPE_LOCAL = "local";
		public const System.String APPTYPE_FLICKR = "flickr";
		public const System.String APPTYPE_VIDEO = "video";
		public const System.String APPTYPE_WEATHER = "weather";
		public const System.String APPTYPE_BROWSER = "browserpanel";
		public const System.String APPTYPE_YAHOO = "yahoo";
		public const System.String APPTYPE_APPCONFIG = "config";
		public const System.String APPTYPE_INITDATA = "initdata";
		public const System.String APPTYPE_CONTACTS = "contacts";
		public const System.String APPTYPE_UTIL = "util";
		public const System.String APPTYPE_SHARE = "share";
		public const System.String APPTYPE_MESSAGE = "amc_message";
		public const System.String APPTYPE_VITALITY = "vitality";
		public const System.String APPTYPE_RELATIONS = "relations_app";
		public const System.String APPTYPE_PROFILE = "profile_app";
		public const System.String APPTYPE_ADS = "displayads";
		public const System.String APPTYPE_FRONTPAGE = "frontpage";
		public const System.String APPTYPE_GALLERY = "galleryservice";
		
		/// <summary>
		/// @f Return code in processJob method
		/// </summary>
		public const int TICKET_RC_SUCCESS = 0;
		
		public const int TICKET_RC_EXCEPTION = 1;
		public const int TICKET_RC_CANCELED = 2;
		public const int TICKET_RC_SERVER_ERROR = 3;
		public const int TICKET_RC_DATA_NO_LONGER_AVAILABLE = 4;
		public const int TICKET_RC_CAPTCHAREQUEST = 6;
		public const int TICKET_RC_NETWORK_NOT_ALLOWED = 7;
		public const int TICKET_RC_NETWORK_PROBLEM = 8;
		public const int TICKET_RC_SERVER_ERROR_LOGIN = 9;
		public const int TICKET_RC_SERVER_ERROR_TEMPORARY = 10;
		public const int TICKET_RC_SERVER_ERROR_PERMANENT = 11;
		public const int TICKET_RC_INTERNAL_ERROR = 12;
		public const int TICKET_RC_SERVER_ERROR_USAGE = 13;
		public const int TICKET_RC_SERVER_ERROR_SERVICE_DISABLED = 14;
		public const int TICKET_RC_USER_UNDER_13 = 15;
		public const int TICKET_RC_BACK = 16;
		public const int TICKET_RC_BUSY = 17;
		public const int TICKET_RC_NO_NETWORK_COVERAGE = 18;
		public const int TICKET_RC_LOGIN_ERROR = 19;
		public const int TICKET_RC_GROUP_FAILED = 20;
		public const int TICKET_RC_WMA_NOT_ALLOWED = 21;
		
		// parser events under the names YahooManager uses
		public const int XML_PARSER_START_TAG = WbxmlParser.START_TAG;
		public const int XML_PARSER_END_TAG = WbxmlParser.END_TAG;
		public const int XML_PARSER_END_DOCUMENT = WbxmlParser.END_DOCUMENT;
		
		// share page: provider status (YahooPanel.handleShareThisPageResponse) and the error
		// values of the server's reply
		public const int SHARE_TO_SUCCESS = 0;
		public const int SHARE_TO_PARTIAL_COMPLETION = 1;
		public const int SHARE_TO_LIMIT_EXCEED = 3;
		public const int SHARE_TO_ERROR = 4;
		public const int NO_MATCH_ID = CodepageShare.AV_SHARE_ERR_INVALID;
		public const int METHOD_ONLY_SUPPORTS_QUERIES = CodepageShare.AV_SHARE_ERR_GENERAL;
		public const int SHARE_LIMIT_EXCEEDED = (CodepageShare.ATTR_SHARE_OFFSET << 8) + 14;
		
		/// <summary>
		/// @f Return code in processServiceResponse method
		/// </summary>
		public const int STATUS_PERMANENT = 0;
		
		public const int STATUS_TEMPORARY = 1;
		public const int STATUS_REFRESH = 2;
		public const int STATUS_USAGE = 3;
		public const int STATUS_UNKNOWN = 4;
		// @f manager flags
		
		private static bool headersPrinted = false;
		
		protected internal const int LRU_SIZE = 3;

		/// <summary>
		/// @f panels
		/// </summary>
		public const int PANEL_TYPE_CONTENT = 0;
		public const int PANEL_TYPE_SEARCH = 1;
		public const int PANEL_TYPE_LOCAL = 2;
		public const int PANEL_TYPE_WEATHER = 3;
		public const int PANEL_TYPE_INLINEBROWSER = 4;
		public const int PANEL_TYPE_STYLEMAPPING = 5;
		public const int PANEL_TYPE_FLICKR = 6;
		public const int PANEL_TYPE_UDPPOLLING = 7;
		public const int PANEL_TYPE_STARTPANEL = 8;
		public const int PANEL_TYPE_ONECONNECT = 9;

		/// <summary>
		/// @f CONTENT PANEL
		/// 
		/// index = ICON, data = String : 
		/// index = ID,data = Long : 
		/// index = TITLE , data = String
		/// index = CHANNEL, data = String
		/// index = TICKERFEED, data = String
		/// index = WCCATEGORIES, data = Hashtable<String,Integer>
		/// index = ADDTOHINT, data = Boolean
		/// </summary>
		public const int PANEL_CONTENT_ICON = 0;
		public const int PANEL_CONTENT_ID = 1;
		public const int PANEL_CONTENT_TITLE = 2;
		public const int PANEL_CONTENT_CHANNEL = 3;
		public const int PANEL_CONTENT_TICKERFEED = 4;
		public const int PANEL_CONTENT_WCCATEGORIES = 5;
		public const int PANEL_CONTENT_ADDTOHINT = 6;
		public const int PANEL_CONTENT_SEARCHPROFILEDEFAULT = 7;
		public const int PANEL_CONTENT_SEARCHPROFILEADDTOWATCHLIST = 8;
		public const int PANEL_CONTENT_SEARCHPROFILEADDSOURCES = 9;
		public const int PANEL_CONTENT_SUPPORTEDCLASSIFICATIONS = 10;
		public const int PANEL_CONTENT_TICKERSTYLE = 11;
		public const int PANEL_CONTENT_WIDGETMENUSTRING = 12;
		public const int PANEL_CONTENT_WPWATCHLIST_ICON = 13;
		public const int PANEL_CONTENT_WPWATCHLIST_STRING = 14;
		public const int PANEL_CONTENT_WPWATCHLIST_FEED = 15;
		public const int PANEL_CONTENT_ENTRY_LEN = 16;

		/// WCCATEGORY Entry 
		public const int PANEL_CONTENT_WCCATEGORY_ID = 0;
		public const int PANEL_CONTENT_WCCATEGORY_TYPE = 1;
		public const int PANEL_CONTENT_WCCATEGORY_LOGGED_IN_STATE = 2;
		public const int PANEL_CONTENT_WCCATEGORY_ENTRY_LEN = 3;

		/// <summary>
		/// @f SEARCH PANEL	
		/// 	
		/// 	
		/// index = DEFAULTINITALSEARCHPROFILE, data = String : 
		/// index = LOADMOREITEMS, data = String : 
		/// index = FALLBACKCLUSTERTYPEID, data = String : 
		/// index = SUGGESTIONPROFILE, data = String : 
		/// index = ENABLEUNSAFESEARCH, data = Boolean : 
		/// index = DIDYOUMEANCLUSTERTYPEID, data = String : 
		/// index = LOCATIONCLUSTERTYPEID, data = String : 
		/// index = DIDYOUMEANICON, data = String : 
		/// index = ADVERTISEMENTCLUSTERTYPEID, data = String : 
		/// index = SPECIALCLUSTERTYPEID, data = String : 
		/// index = READONLYITEMTYPEID, data = String : 
		/// index = LINKITEMTYPEID, data = String : 
		/// index = WATCHLISTITEMTYPEID, data = String : 
		/// index = TICKERFEED, data = String : 
		/// index = POPULARSEARCHESFEED, data = String : 
		/// </summary>
		public const int PANEL_SEARCH_FALLBACKCLUSTERTYPEID = 0;
		public const int PANEL_SEARCH_ENABLEUNSAFESEARCH = 1;
		public const int PANEL_SEARCH_DIDYOUMEANCLUSTERTYPEID = 2;
		public const int PANEL_SEARCH_ALSOTRYCLUSTERTYPEID = 3;
		public const int PANEL_SEARCH_LOCATIONCLUSTERTYPEID = 4;
		public const int PANEL_SEARCH_DIDYOUMEANICON = 5;
		public const int PANEL_SEARCH_ADVERTISEMENTCLUSTERTYPEID = 6;
		public const int PANEL_SEARCH_SPECIALCLUSTERTYPEID = 7;
		public const int PANEL_SEARCH_READONLYITEMTYPEID = 8;
		public const int PANEL_SEARCH_LINKITEMTYPEID = 9;
		public const int PANEL_SEARCH_WATCHLISTITEMTYPEID = 10;
		public const int PANEL_SEARCH_TICKERFEED = 11;
		public const int PANEL_SEARCH_POPULARSEARCHESFEED = 12;
		public const int PANEL_SEARCH_CLUSTERTYPES = 13;
		public const int PANEL_SEARCH_ENTRY_LEN = 14;

		// QuickWatchListItem
		public const int PANEL_SEARCH_WCITEM_ICON = 0;
		public const int PANEL_SEARCH_WCITEM_TITLE = 1;
		public const int PANEL_SEARCH_WCITEM_SEARCHPROFILE = 2;
		public const int PANEL_SEARCH_WCITEM_ENTRY_LEN = 3;

		// ClusterTypes
		public const int PANEL_SEARCH_CLSTRTP_ID = 0;
		public const int PANEL_SEARCH_CLSTRTP_ITEMSTYLE = 1;
		public const int PANEL_SEARCH_CLSTRTP_TITLE = 2;
		public const int PANEL_SEARCH_CLSTRTP_TITLEADDITION = 3;
		public const int PANEL_SEARCH_CLSTRTP_ICON = 4;
		public const int PANEL_SEARCH_CLSTRTP_COLLAPSEDITEMTITLE = 5;
		public const int PANEL_SEARCH_CLSTRTP_COLLAPSEDITEMICON = 6;
		public const int PANEL_SEARCH_CLSTRTP_COLLAPSEDITEMSUBLINE1 = 7;
		public const int PANEL_SEARCH_CLSTRTP_MOREBUTTONTITLEOVERVIEW = 8;
		public const int PANEL_SEARCH_CLSTRTP_MOREBUTTONTITLEPAGE = 9;
		public const int PANEL_SEARCH_CLSTRTP_SINGLERESULTITEMICON = 10;
		public const int PANEL_SEARCH_CLSTRTP_PURESEARCHVIEWTYPE = 11;
		public const int PANEL_SEARCH_CLSTRTP_USESIMPLEITEMS = 12;
		public const int PANEL_SEARCH_CLSTRTP_ACTIONOPENITEM = 13;
		public const int PANEL_SEARCH_CLSTRTP_EXTERNALPANELIDFORITEM = 14;
		public const int PANEL_SEARCH_CLSTRTP_ACTIONOPENCLUSTER = 15;
		public const int PANEL_SEARCH_CLSTRTP_EXTERNALPANELIDFORCLUSTER = 16;
		public const int PANEL_SEARCH_CLSTRTP_LOCATIONBASED = 17;
		public const int PANEL_SEARCH_CLSTRTP_SHOWMAPALL = 18;
		public const int PANEL_SEARCH_CLSTRTP_ICONSIZE = 19;
		public const int PANEL_SEARCH_CLSTRTP_ENTRY_LEN = 20;


		/// <summary>
		/// @f  LOCAL PANEL
		/// index = DISABLED, data=Boolean
		/// index = DRIVDIRICONS, data = Hashtable<String,String>
		/// index = LOCATIONS, data = ?
		/// index = CATEGORIES, data = ?
		/// index = SEVERITY_MAPPING,
		/// index = DIRECTION_MAPPING
		/// index = SEARCHPROFILEDEFAULT, data = String
		/// index = SEARCHPROFILENEIGHBORHOODGUIDE, data = String
		/// index = SEARCHPROFILETODAYINTHECITY, data = String
		/// index = SEARCHPROFILEMAPSEARCHBUSINESS, data = String
		/// index = TICKERFEED, data = Integer
		/// index = INACTIVE, data = Integer
		/// index = GPS_DISABLED, data = Boolean
		/// index = CELLID_TRACKING, data = Boolean
		/// index = CELLID_LOCALIZATION, data = Boolean
		/// </summary>
		public const int PANEL_LOCAL_DISABLED = 0;
		public const int PANEL_LOCAL_DRIVDIRICONS = 1;
		public const int PANEL_LOCAL_LOCATIONS = 2;
		public const int PANEL_LOCAL_CATEGORIES = 3;
		public const int PANEL_LOCAL_SEVERITY_MAPPING = 4;
		public const int PANEL_LOCAL_DIRECTION_MAPPING = 5;
		public const int PANEL_LOCAL_SEARCHPROFILEDEFAULT = 6;
		public const int PANEL_LOCAL_SEARCHPROFILENEIGHBORHOODGUIDE = 7;
		public const int PANEL_LOCAL_SEARCHPROFILETODAYINTHECITY = 8;
		public const int PANEL_LOCAL_SEARCHPROFILEMAPSEARCHBUSINESS = 9;
		public const int PANEL_LOCAL_TICKERFEED = 10;
		public const int PANEL_LOCAL_INACTIVE = 11;
		public const int PANEL_LOCAL_GPS_DISABLED = 12;
		public const int PANEL_LOCAL_CELLID_TRACKING = 13;
		public const int PANEL_LOCAL_CELLID_LOCALIZATION = 14;
		public const int PANEL_LOCAL_ENTRY_LEN = 15;

		/// Direction Way Entry
		public const int PANEL_LOCAL_DRIVDIRICON_ID = 0;
		public const int PANEL_LOCAL_DRIVDIRICON_ICON = 1;
		public const int PANEL_LOCAL_DRIVDIRICON_ENTRY_LEN = 2;

		/// locations entry
		public const int PANEL_LOCAL_LOCATION_UINAME = 0;
		public const int PANEL_LOCAL_LOCATION_COUNTRY = 1;
		public const int PANEL_LOCAL_LOCATION_STATE = 2;
		public const int PANEL_LOCAL_LOCATION_CITY = 3;
		public const int PANEL_LOCAL_LOCATION_LATITUDE = 4;
		public const int PANEL_LOCAL_LOCATION_LONGITUDE = 5;
		public const int PANEL_LOCAL_LOCATION_ENTRY_LEN = 6;

		//category entry
		public const int PANEL_LOCAL_CATEGORY_ID = 0;
		public const int PANEL_LOCAL_CATEGORY_UINAME = 1;
		public const int PANEL_LOCAL_CATEGORY_ENTRY_LEN = 2;

		/// sever mappink entry
		public const int PANEL_LOCAL_SEVERITY_MAPPING_ID = 0;
		public const int PANEL_LOCAL_SEVERITY_MAPPING_ICON = 1;
		public const int PANEL_LOCAL_SEVERITY_MAPPING_MAP_ICON = 2;
		public const int PANEL_LOCAL_SEVERITY_MAPPING_UINAME = 3;
		public const int PANEL_LOCAL_SEVERITY_MAPPING_ENTRY_LEN = 4;

		/// direction mapping entry
		public const int PANEL_LOCAL_DIRECTION_MAPPING_ID = 0;
		public const int PANEL_LOCAL_DIRECTION_MAPPING_UINAME = 1;
		public const int PANEL_LOCAL_DIRECTION_MAPPING_ENTRY_LEN = 2;
		/// <summary>
		/// @f WEATHER PANEL 
		/// index = ICON, data = Hashtable<String,String>
		/// </summary>

		public const int PANEL_WEATHER_LOCATION = 0;
		public const int PANEL_WEATHER_ICONS = 1;
		public const int PANEL_WEATHER_ENTRY_LEN = 2;
		public const int PANEL_WEATHER_ICON_ID = 0;
		public const int PANEL_WEATHER_ICON_ICON = 1;
		public const int PANEL_WEATHER_ICON_ENTRY_LEN = 2;

		/// <summary>
		/// @f InlinebrowerPanel
		/// 
		/// index = DISABLED, data = Boolean
		/// 
		/// </summary>
		public const int PANEL_INLINEBROWSER_DISABLED = 0;
		public const int PANEL_INLINEBROWSER_ENTRY_LEN = 1;

		/// <summary>
		/// @f StyleMapping
		/// 
		/// index = TYPE, data = String
		/// index = TICKERSTYLE, data = String 
		/// index = TICKERICON, data = Integer
		/// index = LISTSTYLE , data = String
		/// index = LISTICON, data = Integer
		/// </summary>
		public const int PANEL_STYLEMAPPING_TYPE = 0;
		public const int PANEL_STYLEMAPPING_TICKERSTYLE = 1;
		public const int PANEL_STYLEMAPPING_TICKERICON = 2;
		public const int PANEL_STYLEMAPPING_LISTSTYLE = 3;
		public const int PANEL_STYLEMAPPING_LISTICON = 4;
		public const int PANEL_STYLEMAPPING_ENTRY_LEN = 5;

		///<summary>
		///@f FlickrPanel
		///index = TICKERFEED, data = String
		///</summary>
		public const int PANEL_FLICKR_TICKERFEED = 0;
		public const int PANEL_FLICKR_ENTRY_LEN = 1;

		///<summary>
		///@f UDPPollingPanel
		///index = UDPMapping, data = Integer
		///</summary>
		public const int PANEL_UDPMAPPING_INTERVAL = 0;
		public const int PANEL_UDPMAPPING_ENTRY_LEN = 1;

		/// <summary>
		/// Start Panel
		/// index = STARTPANEL, data = Integer
		/// </summary>
		public const int PANEL_STARTPANEL_ID = 0;
		public const int PANEL_STARTPANEL_ENTRY_LEN = 1;
		/// <summary>
		/// One Conect Panel
		/// index = ABUSEMAILADDRESS, data = String
		/// </summary>
		public const int PANEL_ONECONNECT_ABUSEEMAILADDRESS = 0;
		public const int PANEL_ONECONNECT_ENTRY_LEN = 1;


		/// <summary>
		/// @f panel dependent informations
		/// </summary>
		public const int FREE_ALL = 0xffff;
				
		public const int STATE_GET_INITIAL_DATA = 0;
		public const int STATE_LOGGED_IN = 1;
		public const int STATE_UNITS_CHANGED = 2;


		
		private static System.Object obj2Sync = new object();
		private static Vector s_queuedTickets = null;
		
		// log attribute
		int logCat;  // log category
		System.String logName; // log tag (identifier)
		
		// Serial number of download image/content data
		protected internal System.String timestamp = "0";
		protected internal int id = 1; // id
		public System.String api;// supported api name
		protected internal System.String apiver; // supported api version
		
        /// <summary>
        /// The app type sets both the api name used in requests and the log category and name. It
        /// must not be null, because the lookups call Equals on it.
        /// </summary>
        public AbstractManager(System.String appType, System.String apiver)
        {
			api = appType;
            this.apiver = apiver;
			logCat = getLogCategory(appType);
			logName = getLogName(appType);
		}
		
		/// <summary>
		/// Maps an app type to a debug log category bit. Types not listed here share 1048576, which
		/// is also the category used by the static log methods.
		/// </summary>
		private int getLogCategory(System.String appType)
        {
			if (appType.Equals(APPTYPE_MAIL))
            {
				return 32;
			}
			if (appType.Equals(APPTYPE_LOCAL))
            {
				return 2;
			}
			if (appType.Equals(APPTYPE_FLICKR))
            {
				return 64;
			}
			if (appType.Equals(APPTYPE_WEATHER))
            {
				return 256;
			}
			if (APPTYPE_APPCONFIG.Equals(appType))
			{
				return 2048;
			}
			if (appType.Equals(APPTYPE_NEWS2))
			{ 
				return 16;
			}
			if (appType.Equals(APPTYPE_SEARCH2))
			{
                return 8;
			}

			if (appType.Equals(APPTYPE_YAHOO)){
				return 4;
			}

			return 1048576;
		}
		
		/// <summary>
		/// Same order as getLogCategory, with one difference: util gets its own name here but falls
		/// back to the shared category there.
		/// </summary>
		private System.String getLogName(System.String appType)
		{
			if (appType.Equals(APPTYPE_MAIL))
			{
				return "MailManager";
			}
			if (appType.Equals(APPTYPE_LOCAL))
			{
				return "LocalManager";
			}
			if (appType.Equals(APPTYPE_FLICKR))
			{
				return "FlickrManager";
			}
			if (appType.Equals(APPTYPE_WEATHER))
			{
				return "WeatherManager";
			}
			if (APPTYPE_APPCONFIG.Equals(appType))
			{
				return "AppCfgMgr";
			}
			if (appType.Equals(APPTYPE_NEWS2))
			{ 
				return "NewsManager2";
			}
			if (appType.Equals(APPTYPE_SEARCH2))
			{
				return "SearchManager2";
			}
			if (appType.Equals(APPTYPE_YAHOO))
			{
				return "YahooManager";
			}

			if (appType.Equals(APPTYPE_UTIL))
			{
				return "Util";
			}
			return "AbstractManager";
		}
		
		/// <summary>
		/// Send Request
		/// </summary>
		public virtual ByteArrayOutputStream startRequest(WbxmlSerializer serializer, System.String aApi)
        {
			ByteArrayOutputStream os = new ByteArrayOutputStream();

			serializer.setOutput(os, "UTF-8");
			serializer.startDocument("UTF-8", null);
			serializer.startTag(0);
			// Attribute 10 joins the platform string and the device platform with "*". When the
			// device property is absent, "generic" is used.
			serializer.attribute(10,
				RallaLin.s_platformString + "*" + (javaNet.lang.System.getProperty("microedition.platform") != null
				? javaNet.lang.System.getProperty("microedition.platform")
				: "generic"));
			// When the deployment ID or version is unknown, the literal "unknown" is sent instead
			// of null.
			serializer.attribute(1,
				RallaLin.s_deploymentId == null ? "unknown" : RallaLin.s_deploymentId);
			serializer.attribute(2, "Go");
			
			serializer.attribute(3,
				RallaLin.s_midlet_version == null ? "unknown" : RallaLin.s_midlet_version);
			serializer.attribute(4, aApi);
			serializer.attribute(5, apiver);
            // The 16-bit UDP sequence number is sent low byte first. For example, 0x1234 gives the
            // bytes {0x34, 0x12}, which are then hex-encoded by NotificationManager.
            byte lb = (byte)SupportClass.Identity((long)NotificationManager.udpSeq);
            byte hb = (byte)SupportClass.URShift(NotificationManager.udpSeq, 8);
			
			System.String udpSeqHex;
			
			byte[] seqBytes = new byte[2];
			seqBytes[0] = lb;
			seqBytes[1] = hb;
			udpSeqHex = NotificationManager.toHexString(seqBytes);

			serializer.attribute(8, udpSeqHex);

			return os;
		}
		
		public virtual ByteArrayOutputStream startRequest(WbxmlSerializer serializer)
        {
			return startRequest(serializer, api);
		}

		public virtual InputStream sendRequest(YHttp http, ByteArrayOutputStream data)
        {
			return sendRequest(http, data, api);
		}

		public virtual InputStream sendRequest(YHttp http, ByteArrayOutputStream data, System.String api)
        {
			// The URL is chosen by the api name, so a request built with one api can be posted to
			// another.
			InputStream is_Renamed = http.getInputStream(YHttp.getRallaLinUrl(api), data.toByteArray());
			return is_Renamed;
		}
		
		/// <summary>
		/// Ticket handling
		/// </summary>
		RallaLinWeakReference m_ticketListener;

		public virtual void setTicketListener(ITicketListener listener)
		{
			// The listener is held through a weak reference, so setting a listener does not keep
			// it alive.
			m_ticketListener = new RallaLinWeakReference(listener);
		}

		public virtual RallaLinWeakReference getDefaultListener()
		{
			return m_ticketListener;
		}

		/// <summary>
		/// Compose WBXML data for a query
		/// </summary>
		public abstract void  startQuery(int type, WbxmlSerializer serializer);
		
		public abstract void  startCommand(int type, WbxmlSerializer serializer);
		
		public abstract void  processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, System.Object[] params_Renamed);
		
		/// <summary>
		/// This method is called by the http session class just before 
		/// performing the post REQUEST.
		/// Using user specific header fields can be added.
		/// </summary>
		/// <param name="job"></param>
		/// <returns>
		/// POST: Byte array containing data to send
		/// GET: return null
		/// </returns>
		public abstract byte[] addServiceRequest(Ticket job);

		/// <summary>
		/// This method is implemented by the derived class.
		/// Called after HTTP session closed on parsing WBXML response:
		/// </summary>
		/// <param name="job"></param>
		public abstract void  processServiceResponse(Ticket job, System.String version, javaNet.io.InputStream response);

	
		/// <summary>
		/// This method is called by WorkerThread class when the workerthreads changes
		/// state and it is doing a transaction over the HTTP connection
		/// </summary>
		/// <param name="status">
		/// Value of the new state, STATUS_IDLE, STATE_WRITING, 
		/// STATE_READING, STATE_WAITING normally,
		/// STATE_EXCEPTION on an exception
		/// </param>
		/// 
		public abstract void  stateChanged(Ticket ticket, int status);
		
		/// <summary>
		/// Reads the next start tags, handling notification and error tags.
		/// </summary>
		/// <returns>The parser event which ended the loop</returns>
		protected internal static int nextHandleErrors(WbxmlParser p)
		{
			int returnCode;
			// Event 2 is a start tag. Notification tags (name 1) and error tags (name 6) are
			// consumed inside the loop, and the first other start tag, or any non-start event,
			// ends it. An error tag never returns normally, because checkErrorCode always throws.
			while ((returnCode = p.next()) == 2)
			{
				switch (p.getName())
				{
					case 1:
						processNotificationData(p.findAttributeValueString(7));
						break;
					
					case 6: 
						AbstractManager.checkErrorCode(p);
						break;
					
					default: 
						return returnCode;
					
				}
			}
			return returnCode;
		}
		
		protected internal static void  processNotificationData(System.String notification)
		{
            NotificationManager.setNotification(notification, true);
		}
		
		/// <summary>
		/// This method is similar processNotificationData() function, but overrideable   
		/// </summary>
		/// <param name="notification">notifcation string</param>
		/// <param name="doProcess">whether the notification is processed</param>
		public virtual void  processNotificationData(System.String notification, bool doProcess)
		{
            NotificationManager.setNotification(notification, doProcess);
		}
		
		public virtual void  freeResources(int freeFlags)
		{
		}

		/// <summary>
		/// This method processes the server initiated Refresh action. 
		/// By default the method doesn't do anything.
		/// </summary>
		public virtual void serverRequestedRefresh()
		{
		}
		
		/// <summary>
		/// Call by WorkerThread when ticket executed. (JobRunnable.Run)
		/// </summary>
		protected internal virtual int process(Ticket ticket, int methodId, System.Object[] params_Renamed, bool cancelable, YHttp http)
		{
			try
			{
				WbxmlSerializer serializer = new WbxmlSerializer();
				WbxmlParser parser = new WbxmlParser();
				processJob(ticket, http, serializer, parser, methodId, params_Renamed);
			}
			catch (System.Security.SecurityException /*SecurityException*/)
			{
				returnTicket(ticket, AbstractManager.TICKET_RC_NETWORK_NOT_ALLOWED, "s32");
			}
			catch (YHttpException e)
			{
				// Response code 1001 is not reported to the listener. It returns -2 to the worker
				// instead, and every other path returns 0. HTTP 503 is treated as temporary, and
				// any code not listed here as permanent. Each code after "y" is written into the
				// error string.
				switch (e.getRespCode())
				{
					
					case 1001: 
						return - 2;
					
					case 1002: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_PERMANENT, "y1002");
						break;
					
					case 1003: 
						returnTicket(ticket, AbstractManager.TICKET_RC_CANCELED, "y1003");
						break;
					
					case 1006: 
						returnTicket(ticket, AbstractManager.TICKET_RC_NETWORK_PROBLEM, "y1006");
						break;
					
					case 1005: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_TEMPORARY, "y1005");
						break;
					
					case 1007: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_SERVICE_DISABLED, "y1007");
						break;
					
					case 1009: 
						returnTicket(ticket, AbstractManager.TICKET_RC_BACK, "y1009");
						break;
					
					case 1010: 
						returnTicket(ticket, AbstractManager.TICKET_RC_BUSY, "y1010");
						break;
					
					case 1011: 
						returnTicket(ticket, AbstractManager.TICKET_RC_NO_NETWORK_COVERAGE, "y1011");
						break;
					
					case 503: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_TEMPORARY, "y" + e.getRespCode());
						break;
					
					default: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_PERMANENT, "y" + e.getRespCode());
						break;
					
				}
			}
			catch (System.IO.IOException e)
			{
				System.String msg = "i32";
				// EndOfStreamException derives from IOException, so it has to be tested before the
				// general IOException case.
				if (e is System.IO.EndOfStreamException)
				{
					msg = "i34";
				}
				else if (e != null)
				{
					msg = "i38";
				}
				returnTicket(ticket, TICKET_RC_NETWORK_PROBLEM, msg);
			}
			catch (CommunicationException e)
			{
				switch (e.getStatus())
				{
					
					case AbstractManager.STATUS_PERMANENT: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_PERMANENT, "c" + AbstractManager.STATUS_PERMANENT);
						break;
					
					case AbstractManager.STATUS_TEMPORARY: 
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_TEMPORARY, "c" + AbstractManager.STATUS_TEMPORARY);
						break;
					
					// The refresh hook runs before the ticket is returned, so a subclass override
					// can act before the listener sees a temporary error.
					case AbstractManager.STATUS_REFRESH: 
						serverRequestedRefresh();
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_TEMPORARY, "c" + AbstractManager.STATUS_REFRESH);
						break;
					
					case AbstractManager.STATUS_USAGE: 
						// The usage error ID is stored on the ticket before returnTicket, so the
						// listener can read it there as well as from the error string, for example
						// "c3:42" for ID 42.
						ticket.usageErrorID = e.getUsageErrorID();
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_USAGE, "c" + AbstractManager.STATUS_USAGE + ":" + e.getUsageErrorID());
						break;
					
					// STATUS_UNKNOWN and any other status are reported as temporary errors rather
					// than permanent ones.
					default:
						returnTicket(ticket, AbstractManager.TICKET_RC_SERVER_ERROR_TEMPORARY, "c" + e.getStatus());
						break;

				}
			}
			catch (System.Exception e)
			{
				// This catch comes after the specific catches, which take precedence. It reports
				// anything left over as an internal error, with a code per exception type. For
				// example, a NullReferenceException gives "e34".
				System.String msg = "e33";

				if (e is System.NullReferenceException)
				{
					msg = "e34";
				}
				else if (e is System.IndexOutOfRangeException)
				{
					msg = "e35";
				}
				else if (e is System.InvalidCastException)
				{
					msg = "e36";
				}
				else if (e is System.ArgumentException)
				{
					msg = "e37";
				}
				returnTicket(ticket, TICKET_RC_INTERNAL_ERROR, msg);
			}
			return 0;
		}
		
		/// <summary>
		/// return the result_ to the listener thread.
		/// </summary>
		/// <param name="errorMsg">should be 4 chars max</param>
		public virtual void returnTicket(Ticket ticket, int status)
		{
			returnTicket(ticket, status, null);
		}
		
		public virtual void returnTicket(Ticket ticket, int status, System.String errorMsg)
		{
			if (ticket == null)
				return;
			WorkerThread.returnTicket(ticket, status, errorMsg, false);
		}

		/// <summary>
		/// Reads an error tag and throws the matching CommunicationException.
		/// </summary>
		protected internal static void checkErrorCode(WbxmlParser parser)
		{
			// The error type is read before parser.next() moves past the tag, because the
			// attributes are read from the current tag. The retry attribute (12) is still read
			// after the text has been read, in the temporary case only.
			int errorType = parser.findAttributeValue(11);
			int errorCode;
			int codeIndex;
			// A missing code attribute gives -1 as the error code. A present but non-numeric code
			// makes parseInt throw, and that happens before any CommunicationException is built.
			if ((codeIndex = parser.findAttributeValue(9)) != -1)
			{
				errorCode = javaNet.lang.Integer.parseInt(parser.getAttributeValueFromId(codeIndex));
			}
			else
			{
				errorCode = -1;
			}
			System.String message = "";
			// The message text is optional. An IOException while reading it is swallowed, so the
			// error tag still produces a CommunicationException, using the default wording.
			try
			{
				if (parser.next() == 4)
				{
					message = parser.getText();
				}
			}
			catch (System.IO.IOException)
			{
			}
			// Server error types map to statuses as follows: 1 gives permanent, 2 temporary, 3
			// usage, 4 refresh, and anything else unknown. Type 4 maps to STATUS_REFRESH, not to
			// STATUS_USAGE.
			switch (errorType)
			{
				case 1:
					throw new CommunicationException(!message.Equals("") ? message : "permanent error occured.", STATUS_PERMANENT, errorCode, 0);
				
				case 2:
					System.String retryValue = parser.findAttributeValueString(12);
					// When the server gives no retry attribute, 60 is used as the retry time. The
					// other error types always pass 0.
					int retryTime = retryValue != null ? javaNet.lang.Integer.parseInt(retryValue) : 60;
					throw new CommunicationException(!message.Equals("") ? message : "temporary error occured.", STATUS_TEMPORARY, errorCode, retryTime);
				
				case 4:
					throw new CommunicationException(!message.Equals("") ? message : "refresh error occured.", STATUS_REFRESH, errorCode, 0);
				
				case 3:
					throw new CommunicationException(!message.Equals("") ? message : "usage error occured.", STATUS_USAGE, errorCode, 0);
				
				default:
					throw new CommunicationException(!message.Equals("") ? message : "unknown error occured.", STATUS_UNKNOWN, errorCode, 0);
			}
		}
        
		public static void startPage(AbstractManager jobObject)
		{
			lock (obj2Sync)
			{
				// Starting a page discards any jobs already queued and not yet ended. The manager
				// argument is not used. Until startPage has run, s_queuedTickets is null and
				// addJobToQueue silently drops every job.
				s_queuedTickets = new Vector(5,5);
            }
		}
		
		/// <summary>
		/// Add Job to starting page queue.
		/// </summary>
		public static void addJobToQueue(Ticket job, AbstractManager manager, int jobID, System.Object[] jobParameters)
		{
			lock (obj2Sync)
			{
                // Null and offline tickets are dropped rather than queued. Setting Ticket.NETWORK marks
                // the ticket as part of a page batch; manager, jobID and jobParams are stored on
                // the ticket so the worker can call back the right manager later.
                if (s_queuedTickets != null && job != null && !job.isOffline())
                {
                    job.manager = manager;
                    job.jobID = jobID;
                    job.jobParams = jobParameters;
                    job.flags |= Ticket.NETWORK;
                    s_queuedTickets.addElement(job);
                }
            }
		}
		
		/// <summary>
		/// Add Queued jobs as one starting page Job.
		/// </summary>
		public static Ticket endPage()
		{
			Ticket ret;
			lock (obj2Sync)
			{
				// An empty or never-started queue yields null and queues nothing. A single job is
				// queued as it is, without a wrapper. Two or more jobs are wrapped as children of
				// one page ticket, so the server is reached with one foreground job. For example,
				// three added jobs give a ticket whose childs array has length 3, in the order
				// they were added.
				if (Util.isEmpty(s_queuedTickets))
				{
					ret = null;
				} 
				else if (s_queuedTickets.size() == 1)
				{
					Ticket job = (Ticket) s_queuedTickets.elementAt(0);
					WorkerThread.queueForegroundJob(job);
					ret = job;
				}
				else
				{
					// multi-page
					Ticket mpTicket = Ticket.getTicket(0, Ticket.JOB_TYPE_GROUP_PARALLEL | Ticket.NETWORK);
					mpTicket.childs = new Ticket[s_queuedTickets.size()];
					
					// determine if all panels uninterested in job completion
					//  or all monitored by Backhodge
					int hasBackhodgeMonitoredJob = -1;
					
					for (int i = 0; i < s_queuedTickets.size(); i++)
					{
						mpTicket.childs[i] = (Ticket) s_queuedTickets.elementAt(i);
						if ((mpTicket.childs[i].flags & 1024) == 0)
						{	 
							// this ticket requires a JobDone Ticket
							if (hasBackhodgeMonitoredJob == 1)
							{
								throw new System.SystemException("a72");
							}
							hasBackhodgeMonitoredJob = 0;
						}
						else
						{ 
							// this ticket won't generate a JobDone Ticket
							if (hasBackhodgeMonitoredJob == 0)
							{ 
								throw new System.SystemException("a72");
							}
							hasBackhodgeMonitoredJob = 1;
						}
						// Flag 2048 stays set on the page ticket only while it is set on the page
						// ticket itself; the first child that also carries 2048 clears it, and
						// later children do not set it again.
						if ((mpTicket.childs[i].flags & 2048) == 2048 && 
							(mpTicket.flags & 2048) == 2048)
						{
							mpTicket.setFlag(2048, false);
						}
					}
					// When every child lacks flag 1024 the page ticket drops 1024 as well, so its
					// flags match its children's. When all children carry it, the page ticket
					// keeps whatever 1024 state Ticket.getTicket gave it.
					if (hasBackhodgeMonitoredJob == 0)
					{ 
						// not monitored
						mpTicket.flags &= ~1024;
					}
					WorkerThread.queueForegroundJob(mpTicket);
					ret = mpTicket; 
				}
			}
			return ret;
		}
		
		// if the application is supposed to relogin after app update login
		// this method is used to queue the job in WorkThread after sending startLogin() message.
		// if job is not cancellable, ticket for this job is set to background ticket
		//
		public static void queueLoginJob(AbstractManager manager, Ticket job, int methodId, System.Object[] jobParams)
		{
            if (job != null && !job.isOffline())
            {
                // The job is marked a login job and, as addJobToQueue marks page jobs,
                // Ticket.NETWORK. It goes to the background queue and is not
                // added to any page batch.
                job.flags |= Ticket.JOB_TYPE_LOGIN | Ticket.NETWORK;
                job.manager = manager;
                job.jobID = methodId;
                job.jobParams = jobParams;
                WorkerThread.queueBackgroundJob(job);
            }
		}
		public static void addNonCancelableJob(AbstractManager manager, Ticket ticket, int methodId, System.Object[] jobParams)
		{
			// Unlike queueLoginJob, this sets no flags on the ticket, so the ticket's own flags
			// decide how it is handled. Null and offline tickets are ignored.
			if (ticket != null && !ticket.isOffline())
            {
                ticket.manager = manager;
                ticket.jobID = methodId;
                ticket.jobParams = jobParams;
                WorkerThread.queueBackgroundJob(ticket);
            }
		}

		/// <summary>
		/// If notification flag is enabled ,this func is called. 
		/// </summary>
		public static void processNotification()
		{
            // Mail notifications are handled only when mail-on-stop hiding is off or the mail
            // service is running. Otherwise their bits stay set until a later call. The slow-sync
            // case also clears the new-mail bit, so processNewMailFlag does not run in the same
            // pass.
            if (!PhoneConstants.MAIL_ON_STOP_HIDE || !RallaLin.s_rallalin.isMailServiceStopped())
            {
                if (NotificationManager.isNotified(32, 1))
                {
                    MailPanel.getInstance().handleSlowSyncNotification();
                    NotificationManager.unsetNotification(32, 1);
                    NotificationManager.unsetNotification(8, 1);
                    NotificationManager.unsetNotification(8, 1);
                }
                if (NotificationManager.isNotified(8, 0))
                {
                    MailPanel.getInstance().mailHasChanged();
                    NotificationManager.unsetNotification(8, 0);
                }
                if (NotificationManager.isNotified(8, 1))
                {
                    MailPanel.getInstance().processNewMailFlag();
                    NotificationManager.unsetNotification(8, 1);
                }
                if (NotificationManager.isNotified(16, 1))
                {
                    MailPanel.getInstance().handleSettingsChanges();
                    NotificationManager.unsetNotification(16, 1);
                }
            }
			
			// Bits 64 and 128 are only cleared here; nothing else acts on them.
			if (NotificationManager.isNotified(64, 1))
			{
				NotificationManager.unsetNotification(64, 1);
			}
			if (NotificationManager.isNotified(128, 1))
			{
				NotificationManager.unsetNotification(128, 1);
			}
		}
		
		public virtual void  onHibernation(long time)
		{
			// A failure to close UDP is ignored, so the worker thread is still stopped and storage
			// is still flushed before hibernating.
			try
			{
				YUDP.udpClose();						
			}
			catch(System.Exception)
			{
			}
			RallaLin.stopWorkerThread(false);
			try
			{
				StorageManager.flush();
			}
			catch (javax.microedition.rms.RecordStoreException)
			{
			}
		}
			
		public virtual void  onWakeup(long time)
		{
			// Restarts both the worker thread and UDP that onHibernation shut down.
			RallaLin.initWorkerAndUDP();
		}
		
		public virtual bool onIdle(long time)
		{
			return false;
		}
		
		public virtual bool onUpdate(long time)
		{
			return false;
		}
		
		
		public class ImageItem1
		{
			internal const int MBOOSTER_MAX_INSTANCES = 50;

        public System.String id; // NOT SERIALIZABLE - For internal use only
        public System.String url;
        public System.String sig;
        public byte[] data;
			
		/// <summary>
		/// To Represent the Image Icon item provided by the content providers. </summary>
		/// <param name="url"> </param>
		/// <param name="sig"> </param>
		public ImageItem1(System.String url, System.String sig)
			{
				this.url = url;
				this.sig = sig;
			}
			
			public ImageItem1(System.String url) : this(url, null)
			{
			}
			
			public ImageItem1(byte[] data) : this(null, null)
			{
				this.data = data;
			}
			
			public ImageItem1() : this(null, null)
			{
			}
			
			public override System.String ToString()
			{
				return "ImageItem info: ImageItem - url=" + url + ", sig=" + sig;
			}
			
			public virtual byte[] getIconData()
			{
				return data;
			}
			
			public virtual System.String getIconURL()
			{
				return url;
			}
		}
		
		protected internal static void  writeDebugLogStatic(System.String str)
		{
			writeDebugLogStatic(str, null);
		}
		
		protected internal static void  writeDebugLogStatic(System.String str, System.Object[] array)
		{
			DebugHelper.log(1048576, "[AbstractManager] <static> " + str, array);
		}
		
		protected internal static void  writeDebugLogStatic(System.Exception t)
		{
			DebugHelper.logError(1048576, t);
		}
		
		public virtual void  writeDebugLog(System.Exception t)
		{	
			DebugHelper.logError(logCat, t);
		}

        public virtual void writeDebugLog(System.String name, int category, System.String str, System.Object[] array)
		{
			DebugHelper.log(category, new System.Text.StringBuilder("[").Append(name).Append("] ").Append(str).ToString(), array);
		}
		
		public virtual void  writeDebugLog(System.String name, int category, System.String str)
		{
			writeDebugLog(name, category, str, null);
		}
		
		public virtual void  writeDebugLog(System.String str, System.Object[] array)
		{
			writeDebugLog(logName, logCat, str, array);
		}
		
		public virtual void  writeDebugLog(System.String str)
		{
			writeDebugLog(logName, logCat, str, null);
		}
		
		/// <summary>
		/// Does nothing for a null array. Nested Object[] entries are flattened one level, joined
		/// by spaces.
		/// </summary>
		public virtual void  printArray(System.Object[] result)
		{
			if (result == null)
			{
				return ;
			}
			for (int i = 0; i < result.Length; i++)
			{
				System.Text.StringBuilder tmpSB = new System.Text.StringBuilder(" - ").Append(i).Append(": ");
				if (result[i] is System.Object[])
				{
					System.Object[] subArray = (System.Object[]) result[i];
					for (int j = 0; j < subArray.Length; j++)
					{
						tmpSB.Append(subArray[j]).Append(" ");
					}
				}
				else
				{
					tmpSB.Append(result[i]);
				}
			}
		}
		
		/// <summary>
		/// Same as WType.getYTypeAppId() except the ApiName is dynamic.
		/// </summary>
		public virtual System.String getApiForServiceRequest(Ticket job)
		{
			return api;
		}
		
		/// <summary>
		/// Same as WType.getYTypeAppId() except the ApiName is dynamic.
		/// </summary>
		public virtual System.String getApiVersionForServiceRequest(Ticket job)
		{
			return apiver;
		}
	}
}
