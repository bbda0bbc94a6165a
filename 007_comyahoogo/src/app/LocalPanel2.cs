/*
 * Builds and drives a location panel: a start page of shortcuts, a duplicate-checked
 * saved-location flow and a switch to automatic GPS. The constructor ties each instance to the
 * shared LocalManager. It registers the panel as that manager's ticket listener, as an idle
 * listener and as a midlet event listener, then fills the static search-profile strings once.
 * Requests to the manager carry tickets made from the TICKET_ constants, so their results can be
 * told apart when they come back. The popup on screen is tracked by m_layoutPopup, m_popupHandle
 * and the static m_popupMode, which is shared by all instances.
 */
using System;
using System.Text;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.app {
    /// Panel showing results of searchs pertaining to the area in which the user is located
    public partial class LocalPanel2 : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener {
        /// <summary>
        /// Map center and zoom kept across hibernation; the zoom starts at -1 before any level has
        /// been stored.
        /// </summary>
        private com.yahoo.maps.GeoPoint m_hibernateSavedMapCenter = null;
        private int m_hibernateSavedZoomLevel = -1;
        private javaNet.util.Vector[] m_searchPOIPages = null;
        private String[] m_searchPOIicons = null;
        private object[] m_searchLocation = null;
        private object[] m_POIdataResult = null;
        private SearchManager2 m_searchManager = null;
        private String m_searchPOICategory = null;
        private String m_searchPOISubCategory = null;
        private javaNet.lang.Integer m_searchMapTileType = null;
        private javaNet.lang.Integer m_searchMapZoom = null;
        private double[] m_searchMapCenter = null;

        /// <summary>
        /// Declared internal rather than private, so other code in the same assembly can read it.
        /// </summary>
        internal const int MBOOSTER_MAX_INSTANCES = 1;

        /// <summary>
        /// Static readonly rather than const because the value is read from ResolutionSkinData when
        /// the class is initialized, not fixed at compile time.
        /// </summary>
        public static readonly int MAP_ROUTE_DIFF = com.yahoo.go.skinui.ResolutionSkinData.WP_left_route_icon_size; // icon_width of car
        private Component m_LocalizsationCanBeEnabledLater = null;

        public const String WIDGET_ID = "rallalin-local";
        private bool m_gotoPosOverlayDisplayed = false;
        public const String DEFAULT_CATEGORY = "local";
        private Component m_GpsLegalDialog = null;
        private Component m_3rdPatryDialog = null;
        private Component m_3rdPatryGPSCellDialog = null;
        private Component m_3rdPartyGPSDeviceAccessWarning = null;
        private Component m_CellLegalDialog = null;
        private javax.microedition.lcdui.Command m_LocLegalCommand = null;
        public const String FIND_NEARBY_REFERENCE="local;find_nearby";

        private bool m_resetMapCenterToCurrentLocation = false;

        public const int DEFAULT_ZOOM = 3;

        public const int DEFAULT_ZOOM_DD = 4;

        private int m_traffic_current_page = 1;

        private bool m_onlyOneTrafficIcident = false;

        private bool m_flagAutoLocation = false;

        private int m_searchDlgId = -1;

        private Component m_searchDlg = null;

        private object[] m_extLoc = null;

        private bool m_noUserMessage = false;

        private Layout m_layoutCurrent;
        /// <summary>
        /// Popup layout now on screen and the handle pushComponent returned for it;
        /// actionSaveLocation calls removePopup before it replaces both.
        /// </summary>
        private Layout m_layoutPopup;
        private object[] m_relatedLocations;
        private int m_popupHandle;
        private int m_aquirePosPopupHandle;
        private DropDownControl2 searchInput = null;

        /// <summary>
        /// Location row of the start page, stored by createScreen_WidgetCenter; its text is either
        /// the GPS status or the address of the search location.
        /// </summary>
        private FTIControl m_btnLocation;

        private DropDownControl2 m_locationInputField;

        /// <summary>
        /// Shared manager obtained in the constructor; the ticket requests and location data calls
        /// in this class all go through it.
        /// </summary>
        public LocalManager m_Manager;

        private bool m_isCalledExternally;

        private String m_RouteName = "";

        private object[] m_tmpSaveLocation = null;

        private object[] m_tmpDeleteLocation = null;

        /// <summary>
        /// This static text is built when the class is first used, so it reads the country code
        /// once and does not change when the country changes later.
        /// </summary>
        public static String WP_LocalPanel_rules = Str.t[671] + "{-4}" +
                                    "{I:1}" + RallaLin.s_rallalin_intl + "{-4}" +
                                    Str.t[65] + ", " + Str.t[66] + "{-4}" +
                                    Str.t[672] + ", " + Str.t[673];
        /// <summary>
        /// Action ids attached to controls with setActionId. createScreen_WidgetCenter uses
        /// AID_CHANGE_LOCATION and the five AID_WP_ shortcut ids, and actionSaveLocation puts
        /// AID_SAVE_LOCATION_POPUP_BACK on its wait popup.
        /// </summary>
        private const int AID_TRAFFIC = 1;
        private const int AID_CREATE_ROUTE = 2;
        private const int AID_WATCHED_ROUTE = 3;
        private const int AID_GET_AROUND = 4;
        private const int AID_CITY_MAP = 5;
        private const int AID_DELETE_ROUTE = 6;
        private const int AID_SHOW_CHANGE_ROUTE = 7;
        private const int AID_MORE_ALERTS = 8;
        private const int AID_NEW_FAVOURITE_LOC = 9;
        private const int AID_LOCAL_TODAY = 10;
        private const int AID_SETNEWLOCATION = 11;
        private const int AID_SUBMIT_DRIVEDIR = 12;
        private const int AID_REVERSE_ROUTES = 14;
        private const int AID_CHANGE_ROUTE = 15;
        private const int AID_CHANGE_LOCATION = 16;
        private const int AID_REVERSE_ROUTE = 17;
        private const int AID_SAVE_ROUTE = 18;
        private const int AID_MAP_IT = 19;
        private const int AID_START_ROUTE = 19;
        private const int AID_DESTINATION_ROUTE = 20;
        private const int AID_SHOW_TRAFFIC_DETAIL = 21;
        private const int AID_WP_CITY_GUIDE = 22;
        private const int AID_WP_CITY_MAP = 23;
        private const int AID_WP_DRIVING_DIRECTIONS = 24;
        internal const int AID_WP_FIND_NEARBY = 25;
        internal const int AID_WP_TRAFFIC_WATCH = 26;
        private const int AID_WP_ONESEARCH = 27;
        private const int AID_SAVE_LOCATION_POPUP_BACK = 28;
        private const int AID_WP_ABOUT_MAPS = 29;
        private const int AID_AUTOMATIC_GPS = 30;
        private const int AID_CELL_FOLLOW = 31;
        private const int AID_CELL_ONCE = 32;
        private const int AID_AUTOMATIC_GPS_CELL = 33;

        // Values that identify the sub-panels:
        public const int SCREEN_DD_START_DEST = 1;   // Driving directions : where are you going
        public const int SCREEN_DD_CREATE_ROUTES = 10;   // Create a route
        public const int SCREEN_DD_RESULT_LIST = 2;   // Driving directions : multiple results selection
        public const int SCREEN_MAP_DD_OVERVIEW = 5;   // Driving directions : map of entire route
        public const int SCREEN_MAP_DD_TURN_VIEW = 6;   // Driving directions : close-up view of turn
        public const int SCREEN_MAP = 3;   // Map view
        public const int SCREEN_MAP_SEARCH = 17;  // Map search
        public const int STATE_MAP_DO_MAP_SEARCH = 22;  // Map search
        public const int SCREEN_MAP_POIS = 25;  // Map with points of interest
        public const int SCREEN_GETTING_AROUND = 7;   // Getting around (here are the results, tile)
        public const int SCREEN_WATCHED_ROUTES = 9;   // Watched routes
        public const int SCREEN_TRAFFIC = 8;   // Traffic alerts : results
        public const int SCREEN_TRAFFIC_DETAIL = 18;  // Traffic alerts : map detail of traffic alert
        public const int SCREEN_SET_LOC_SET = 19;  // Set location : set
        public const int SCREEN_SET_LOC_CONFIRM = 20;  // Set location : confirm
        public const int SCREEN_SET_LOC_ADD_FAV = 21;  // Set loc : add new fav loc
        /// <summary>
        /// Ids handed to Ticket.getUserTicket to tag requests. No constant in this group has the
        /// value 7, 8, 13 or 14, so a new ticket id must be checked against every value listed
        /// here.
        /// </summary>
        public const int TICKET_UPDATE_CELL_POSITON_ACUIRED = 28;
        public const int TICKET_ZONETAG_QUERY = 27;
        public const int TICKET_LOOKUP_CELL_LOCATION = 26;
        public const int TICKET_REMOVE_LOCATION = 25;
        private const int TICKET_GEO_COORD_LOOKUP = 24;
        public const int TICKET_UPDATE_CONTENT = 23;
        private const int TICKET_ATTACH_GPS_DEVICE = 22;
        private const int TICKET_AUTOMATIC_GPS_OBTAIN_POSITION = 21;
        private const int TICKET_GPS_LISTENING_ON_MAP_IGNORE = 20;
        private const int TICKET_CHECK_SAVED_ROUTES = 19;
        private const int TICKET_START_GPS_AT_BEGINING = 18;
        private const int TICKET_STATE_UPDATE_DD = 17;
        private const int TICKET_UPDATE_GPS_POSITON_ACUIRED = 16;
        private const int TICKET_UPDATE_WP = 15;
        private const int TICKET_STATE_MAP_SEARCH = 12;
        private const int TICKET_STATE_TRAFFICALERT = 11;
        public const int TICKET_USER_LOCATIONS = 10;
        private const int TICKET_STATE_ADD_SAVED_LOC = 9;
        private const int TICKET_STATE_GETTING_AROUND = 6;
        private const int TICKET_STATE_ROUTE_POINTS = 5;
        private const int TICKET_STATE_GET_SAVED_ROUTES = 4;
        private const int TICKET_SAVE_ROUTE = 3;
        public const int TICKET_REMOVE_ROUTE = 2;
        internal const int TICKET_UNIFIED_LOCATION = 1;

        /// <summary>
        /// Slot indexes into a GPS user-data array of USER_DATA_GPS_ARRAY_LENGTH (4) entries; the
        /// named slots are 1 to 3, and no name here is given to slot 0.
        /// </summary>
        public const int USER_DATA_GPS_NOTIFICATION_TYPE = 1;
        public const int USER_DATA_GPS_TICKET_LISTENER = 2;
        public const int USER_DATA_GPS_IS_3RD_PARTY_REQUEST = 3;
        public const int USER_DATA_GPS_ARRAY_LENGTH = 4;

        /// <summary>
        /// Passed as the last argument of startGPS in OnStartAutomaticGPS.
        /// </summary>
        private const int AUTOMATIC_GPS_TIMEOUT = 600;
        private const int AUTOMTIC_GPS_REFRESH_INTERVAL = 3600000;

        public const String ID_TRAFFIC_ALERT = "traffic-alert";
        public const String ID_EVENT = "event";
        public const String ID_LOCAL = "local";

        private const int NOTIFICATION_DD_GPS_ACQUIRE = 1;
        private const int NOTIFICATION_GPS_NO_SIGNAL_SINCE = 2;
        private const int NOTIFICATION_GPS_AUTOMATIC_MODE = 3;
        private const int NOTIFICATION_GPS_TIMEOUT_TIMER = 4;
        private const int NOTIFICATION_3RD_PARTY_GPS_ACQUIRE = 5;

        // Keys for accessing slots in searchManager's state for the getting around, map search, and driving directions contents.
        public const int MAP_SEARCH_PARAMETER_SEARCHTERM = 0;
        public const int MAP_SEARCH_PARAMETER_CONTEXT = 1;
        public const int MAP_SEARCH_PARAMETER_CATEGORY = 2;
        public const int MAP_SEARCH_PARAMETER_SUBCATEGORY = 3;
        public const int MAP_SEARCH_PARAMETER_REFERENCE = 4;
        /// <summary>
        /// Size of a parameter array whose slots are the indexes 0 to 4 above.
        /// </summary>
        public const int MAP_SEARCH_PARAMETER_LENGTH = 5;

        /// <summary>
        /// Each STATEDATA_ group indexes one object[] of state. Its last constant (spelled LENGHT
        /// or LENGTH) is the array size, one past the highest index. For example,
        /// STATEDATA_MAP_SEARCH_LENGHT is 8 for slots 0 to 7, and STATEDATA_DD_LENGTH is 5 for
        /// slots 0 to 4.
        /// </summary>
        public const int STATEDATA_MAP_SEARCH_PARAMETERS = 0;
        public const int STATEDATA_MAP_SEARCH_CATEGORY = 1;
        public const int STATEDATA_MAP_SEARCH_SUBCATEGORY = 2;
        public const int STATEDATA_MAP_SEARCH_CLUSTER_REFERENCE = 3;
        public const int STATEDATA_MAP_SEARCH_CLUSTER_TERM = 4;
        public const int STATEDATA_MAP_SEARCH_PAGE_OFFSET = 5;
        public const int STATEDATA_MAP_SEARCH_SELECTION_INDEX = 6;
        public const int STATEDATA_MAP_SEARCH_TICKET_RETURNED = 7;
        public const int STATEDATA_MAP_SEARCH_LENGHT = 8;

        public const int STATEDATA_TA_INFO_TEXT = 0;
        public const int STATEDATA_TA_ALERT_VECTOR = 1;
        public const int STATEDATA_TA_CURRENT_PAGE = 2;
        public const int STATEDATA_TA_CURRENT_ALERT = 3;
        public const int STATEDATA_TA_SAVED_ROUTES = 4;
        public const int STATEDATA_TA_CURRENT_ROUTE = 5;
        public const int STATEDATA_TA_LENGHT = 6;

        public const int STATEDATA_DD_ORIGIN = 0;
        public const int STATEDATA_DD_DESTINATION = 1;
        public const int STATEDATA_DD_RESULTS = 2;
        public const int STATEDATA_DD_SEL_ROAD_SEGMENT = 3;
        public const int STATEDATA_DD_SEL_ROAD_SEGMENT_IDX = 4;
        public const int STATEDATA_DD_LENGTH = 5;

        /// <summary>
        /// These are command codes, not array indexes, unlike the STATEDATA_ groups around them.
        /// </summary>
        public const int STATEDATA_MAP_CMD_NO_OP = 0;
        public const int STATEDATA_MAP_CMD_UNABLE_TO_MAP = 1;
        public const int STATEDATA_MAP_CMD_SEARCH = 2;
        public const int STATEDATA_MAP_CMD_DETAIL = 3;

        // Map content:
        public const int STATEDATA_MAP_POIS_TITLE = 0;
        public const int STATEDATA_MAP_POIS_ZOOM = 1;
        public const int STATEDATA_MAP_POIS_FLAGS = 2;
        public const int STATEDATA_MAP_POIS_HOOK = 3;
        public const int STATEDATA_MAP_POIS_LOCATIONS = 4;
        public const int STATEDATA_MAP_POIS_POIS = 5;
        public const int STATEDATA_MAP_POIS_CENTER = 6;
        public const int STATEDATA_MAP_POIS_LENGHT = 7;

        // Map return data:
        public const int STATEDATA_RETURN_MAP_POIS_CMD = 0;
        public const int STATEDATA_RETURN_MAP_POIS_HOOK = 1;
        public const int STATEDATA_RETURN_MAP_POIS_LAT_LON = 2;
        public const int STATEDATA_RETURN_MAP_POIS_ITEM_ID = 3;
        public const int STATEDATA_RETURN_MAP_POIS_LENGHT = 4;

        // Change Location
        public const int STATEDATA_CHANGE_LOC_CHANGE_LOC = 0;
        public const int STATEDATA_CHANGE_LOC_HOOK = 0;
        public const int STATEDATA_CHANGE_LOC_LOCATION = 1;
        public const int STATEDATA_CHANGE_LOC_WIDGET_DESCRIPTOR = 2;
        public const int STATEDATA_CHANGE_LOC_IS_YAHOO = 3;
        public const int STATEDATA_CHANGE_LOC_LENGTH = 4;

        public const int STATEDATA_RETURN_CHANGE_LOC_HOOK = 0;
        public const int STATEDATA_RETURN_CHANGE_LOC_LAT_LON = 1;
        public const int STATEDATA_RETURN_CHANGE_LOC_LENGTH = 2;

        private const int ON_ERROR_UNSTACK_EXTERNAL = -1000;
        public const int ON_ERROR_COUNTRY_NOT_SUPPORTED = -2000;
        /// <summary>
        /// Popup modes stored in m_popupMode; the values are grouped by tens (10 delete, 20s
        /// saving, 30s cell lookup, 40 business, 50 searching, 60s address and GPS).
        /// </summary>
        private const int POPUP_DELETE_LOCATION = 10;
        private const int POPUP_SAVE_LOCATION = 20;
        private const int POPUP_SAVE_SUCCESSFULL = 21;
        private const int POPUP_SAVING_LOCATION = 22;
        private const int POPUP_SAVING_LOCATION_ERROR = 23;
        /// <summary>
        /// Static, so one popup mode is shared by every LocalPanel2 instance. actionSaveLocation
        /// sets it to POPUP_SAVING_LOCATION right after it pushes its wait dialog.
        /// </summary>
        private static int m_popupMode = 0;
        private const int POPUP_LOOKING_FOR_CELL_LOC = 30;
        private const int POPUP_NO_ADDRESS_FOUND = 31;
        private const int POPUP_FIND_BUSINESS = 40;
        private const int POPUP_SEARCHING = 50;
        private const int POPUP_AQUIERING_ADDRESS = 60;
        private const int POPUP_AQUIERING_GPS_ERROR = 61;
        private const int POPUP_CELL_TOWER_INFO = 62;
        private const int POPUP_AQUIERING_GPS_LOCATION = 63;
        private static string s_loadingTitle = null;
        public const int UL_MODE_WP = 1;
        public const int UL_MODE_DD_START = 2;
        public const int UL_MODE_DD_DEST = 3;
        public const int UL_MODE_SEARCH = 4;
        public const int UL_MODE_MYCITY = 5;
        public const int UL_MODE_MAP = 6;
        public const int UL_MODE_SHOW_ON_MAP = 7;
        public const int UL_MODE_SAVE_LOCATION = 8;
        public const int UL_MODE_CHANGE_MY_CITY = 9;
        public const int UL_MODE_BLUEPRINT = 10;

        private const int ERR_CODE_DD_SAME_START_END = 1;
        private const int ERR_CODE_DD_NO_ROUTE = 2;
        private const int ERR_CODE_DD_START_UNSUPPORTED = 3;
        private const int ERR_CODE_DD_END_UNSUPPORTED = 4;
        private const int ERR_CODE_TA_NO_COVERAGE = 5;
        private const int ERR_CODE_SERVER_INTERNAL = -1;

        /// <summary>
        /// Key string for a stored flag; changing it would leave any value stored under the old key
        /// unread.
        /// </summary>
        private const string RMS_LOCAL_SHOWN_GPS_CAN_BE_ENABLED_IN_MENU = "Local.gps.can.be.enabled.Menu";

        /// <summary>
        /// Arrow image loaded once in the constructor at symbol size; createScreen_WidgetCenter
        /// uses it as image 0 of the change-location row.
        /// </summary>
        ImageHolder m_arrowImg = null;

        /// <summary>
        /// Search profile names shared by all instances. The constructor fills them from slots 6 to
        /// 9 of the panel data entry, and they stay null if that data does not give exactly one
        /// entry.
        /// </summary>
        private static string sm_searchProfileDefault = null;
        private static string sm_searchProfileNeighborhoodGuide = null;
        private static string sm_searchProfileTodayInTheCity = null;
        public static string sm_searchProfileMapSearchBusiness = null;

        /// <summary>
        /// Instance initializer, so each new panel starts with this default traffic text.
        /// </summary>
        private string m_trafficAlertInfoText = Str.t[85];
        private Ticket m_activeTicket = null;

        private int m_GPSTimerID;

        private int m_nPanelModeBeforePush = 0;
        private string m_inputAddLocCity_Text = "";
        private string[] m_geoCoordReqLatLon = null;
        private string[] m_geoCoordReqCellID = null;
        private YMapComponent m_map = null;
        private object[] m_toAddRoute = null;
        private DialogBox m_pleaseWaitDlg = null;
        private int GPS_ACQUIRE_TIME = 20000;
        private FTIControl m_setAutomaticButton = null;
        private FTIControl m_3rdPartyAutomaticButton = null;
        private FTIControl m_setCellFollowButton = null;
        private FTIControl m_setCellGetPosButton = null;
        private Component m_dialogBoxShouldStartGPS = null;
        private Component m_dialogBoxShouldSwitchGPSAutoOFF = null;
        private Component m_dialogBoxShouldSwitchGPSAutoOFFFailed = null;
        private Component m_dialogBoxGPSConfirm = null;
        /// <summary>
        /// Despite the s_ prefix this is an instance field. getGPSStatusForWP caches the last
        /// location state in it, and once it holds "Available" that method returns without asking
        /// LocationData again.
        /// </summary>
        private string s_lastKnowStatusForAutomaticGPS = null;
        private bool m_shouldPersistState = false;
        private bool forceFreeResources_Renamed_Field = false;
        internal bool m_refreshFlag = true;


        public LocalPanel2():base() {
            
            // Every panel gets the same manager instance and then registers itself as that
            // manager's ticket listener, so ticket results are delivered to this panel.
            m_Manager = LocalManager.getInstance(true);
            m_Manager.setTicketListener(this);
            m_arrowImg = IconManager.getImageHolder(
                       "yicon://symbols/right_triangle",
                       ResolutionSkinData.Symbol_Size,
                       ResolutionSkinData.Symbol_Size);
            // From here on, the UI timer thread calls this panel back while idle.
            UITimerThread.addIdleListener(
                (IIdleTimeListener) this,
                56);

            // The static profiles are read only while the default profile is still null. If panel
            // data gave no single entry earlier, each later construction tries the read again.
            if (sm_searchProfileDefault == null) {
                javaNet.util.Vector vSP = new javaNet.util.Vector(1);
                RallaLin.s_rallalin.appCfgMgr.getPanelData(2, vSP);
                // Only exactly one entry is accepted; an empty or larger result leaves all four
                // profiles unset. Slots 6 to 9 of that entry are cast to string, one for each
                // profile.
                if (vSP.size() == 1) {
                    object[] aoSP = (object[])vSP.elementAt(0);
                    sm_searchProfileDefault = (string)aoSP[6];
                    sm_searchProfileNeighborhoodGuide = (string)aoSP[7];
                    sm_searchProfileTodayInTheCity = (string)aoSP[8];
                    sm_searchProfileMapSearchBusiness = (string)aoSP[9];
                }
            }

            
            //Start observing application state changes
            RallaLin.addMidletEventListener(this);

            // The GPS check flow starts at construction only when the phone supports GPS and the
            // manager's setting allows its use.
            if (PhoneConstants.SupportsGPS && LocalManager.useGPS()) {
                startCheckGPSFlow();
            }

        }// LocalPanel2()


      //Today In The City action
        private void actionLocalToday() {
            // Empty search term, so only the today-in-the-city profile defines the search; the
            // result is pushed as state data for the front-page widget.
            Object searchData = buildSearchObject("", sm_searchProfileTodayInTheCity);
            Object[] USI = PanelController.smCreateUSI("rallalin-frontpage", 1,
                0);
            PanelController.smPushState(USI, -1, searchData);
        }

        /// <summary>
        /// Returns true once an add request has been sent, and false when locObject is null or the
        /// name is already in use. Slot 5 of a location array holds its name.
        /// </summary>
        private bool actionSaveLocation(String locName, object[] locObject) {
            if (locObject != null) {
                // The caller's array is written first, so it carries locName even when the method
                // then returns false.
                locObject[5] = locName;
                Ticket t = Ticket.getUserTicket(TICKET_USER_LOCATIONS);
                // If the manager returns null locations, the duplicate check is skipped and the
                // save goes ahead.
                object[] locations = (object[])m_Manager.getUserLocations(t, true, false, false, false);
                if (locations != null) {
                    bool ifExist = false;
                    for (int i = 0; i < locations.Length; i++) {
                        // String.Equals is case-sensitive, so with "Home" saved, "home" is
                        // accepted as a new name while "Home" is refused.
                        if (((String)((object[])locations[i])[5]).Equals(locName)) {
                            ifExist = true;
                            break;
                        }
                    }
                    // A duplicate name shows a message and sends nothing; no popup is pushed and
                    // m_popupMode is not changed.
                    if (ifExist) {
                        DialogBox.Show(this, Str.t[416], 64);
                        return false;
                    }
                }
                // The old popup is removed before a new one is made, so m_layoutPopup and
                // m_popupHandle always refer to the single popup on screen.
                removePopup();
                m_layoutPopup = new DialogBox(this, Str.t[1050],
                    new javax.microedition.lcdui.Command[] { id2cmd(12) }, 0);
                m_layoutPopup.setActionId(AID_SAVE_LOCATION_POPUP_BACK);
                m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup, 1);
                m_popupMode = POPUP_SAVING_LOCATION;
                // Array.Copy copies the element references, so the manager receives its own
                // top-level array while any nested objects stay shared with the caller.
                object[] location = new object[locObject.Length];
                System.Array.Copy(locObject, 0, location, 0, locObject.Length);
                Ticket ticket = Ticket.getUserTicket(TICKET_STATE_ADD_SAVED_LOC);
                location[5] = locName;
                // The result is not known here; it comes back later tagged with
                // TICKET_STATE_ADD_SAVED_LOC while the saving popup is shown.
                m_Manager.addSavedLocation(location, ticket, null, false);
                return true;
            }
            return false;
        }

        //Remove location
        private void actionRemoveSavedLocation(object[] locObject) {
            // Fire and forget: nothing is shown here, and the outcome comes back tagged with
            // TICKET_REMOVE_LOCATION.
            Ticket userMapLocationTicket = Ticket.getUserTicket(TICKET_REMOVE_LOCATION);
            m_Manager.removeSavedLocation(locObject, userMapLocationTicket);
        }

        /// <summary>
        /// Maps the location provider state to a display string. "Initializing" gives Str.t[1435],
        /// "Available" gives Str.t[1064], and "Temporarily unavailable" or "Unknown" give
        /// Str.t[1065]. Any other state, or GPS being unsupported or turned off, gives Str.t[1066].
        /// C# == compares string contents here.
        /// </summary>
        private String getGPSStatusForWP() {
            if (PhoneConstants.SupportsGPS && LocalManager.useGPS()) {
                if (s_lastKnowStatusForAutomaticGPS == "Available") {
                    return Str.t[1064];
                }
                else {
                    String tempString = Str.t[1066];
                    // The state is queried and cached on every call until it reads "Available";
                    // after that the cached value short-circuits the check above.
                    String currentLocationState = com.yahoo.maps.LocationData.getInstance().getState();
                    s_lastKnowStatusForAutomaticGPS = currentLocationState;

                    if (currentLocationState == "Initializing") {
                        tempString = Str.t[1435];
                    }
                    else if (currentLocationState == "Available") {
                        tempString = Str.t[1064];
                    }
                    else if (currentLocationState == "Temporarily unavailable" || currentLocationState == "Unknown") {
                        tempString = Str.t[1065];
                    }
                    return tempString;
                }
            }
            else {
                return Str.t[1066];
            }
        }


        //PanelController methods

        //WidgetCenter Start
        private Layout createScreen_WidgetCenter() {
            // Builds the start-page layout in a fixed order: ad item, menu, location row,
            // change-location row, then five icon shortcut rows, each followed by a spacer. The
            // layout reports commands and layout events to this panel.
            Layout layout = new Layout();
            layout.setCommandListener(this);
            layout.setLayoutListener(this);
            layout.addChild(AdManager.getInstance().getAdItem(getWidgetId()));
            //local panel menu
            createWCMenu(layout);
            layout.addChild(new SpacerControl(ResolutionSkinData.WP_Layout_Spacing).setVisibility(false).setFixed(true));
            String location = null;
            // GPS status text is used only while automatic GPS is on; otherwise the row shows the
            // address of the current search location.
            if (PhoneConstants.SupportsGPS && LocalManager.useGPS() && LocalManager.IsAutomaticGPSState()) {
                location = getGPSStatusForWP();
            }
            else {
                //unified location name
                location = Util.getAddressFromLoc(LocalManager.getSearchLocation(), 9);
            }

            m_btnLocation = new FTIControl(location, null, 2, -1, 6656);
            m_btnLocation.setMargins(ResolutionSkinData.LOCAL_WP_Margin, ResolutionSkinData.LOCAL_WP_Margin, ResolutionSkinData.LOCAL_WP_Margin, ResolutionSkinData.LOCAL_WP_Margin);
            layout.addChild(m_btnLocation);
            layout.addChild(new SpacerControl().setVisibility(false).setFixed(true));

            StringBuilder optText = new StringBuilder(32);
            optText.Append(Str.t[634]);
            // The {I:0} tag pairs with the single image passed to the control below, which places
            // the arrow after the options text.
            optText.Append("{I:").Append(0).Append("}");


            FTIControl optionsMenuControl1 = new FTIControl(optText.ToString(),
                new ImageHolder[]{m_arrowImg}, 0, -1,
                1281);
            optionsMenuControl1.setHorizontalAlignment(2);
            optionsMenuControl1.setActionId(AID_CHANGE_LOCATION);
            // The link command id is built by OR-ing the CSK string id with COK.
            optionsMenuControl1.setLinkCommand(PanelController.id2cmd(Util.getCSKStringID()|COK));
            layout.addChild(optionsMenuControl1);
            layout.addChild(new SpacerControl().setVisibility(true).setFixed(true));
            layout.addChild(new SpacerControl(0).setVisibility(false));

            // Each shortcut row repeats one pattern: a coloured icon at one-line size, the text
            // "{i:0}{S:1}" plus a label whose {i:0} pairs with the one-image data array, flags
            // 257, an action id, image margins, link command 65558 and vertical alignment 3. This
            // first row carries AID_WP_CITY_MAP.
            AbstractManager.ImageItem1 traffic = new AbstractManager.ImageItem1(
                   "yicon://misc/local_coloured", null);
            ImageHolder icon_traffic = IconManager
                    .getImageHolder(traffic.url,
                    ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
            StringBuilder btnTags_builder = new StringBuilder(32);
            btnTags_builder.Append("{i:0}{S:1}");
            btnTags_builder.Append(Str.t[1038]);

            String btnTags = btnTags_builder.ToString();
            Object[] data = { icon_traffic };
            FTIControl fti_btnTags = new FTIControl(btnTags,
                    data, 2, -1,
                    257);
            fti_btnTags.setActionId(AID_WP_CITY_MAP);
            fti_btnTags.setImageMargins(ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
            fti_btnTags.setLinkCommand(PanelController.id2cmd(65558));
            fti_btnTags.setVerticalAlignment(3);

            layout.addChild(fti_btnTags);
            layout.addChild(new SpacerControl().setVisibility(false));

            //City guide
            AbstractManager.ImageItem1 CityMap = new AbstractManager.ImageItem1(
                    "yicon://misc/info_guide_coloured", null);
            ImageHolder icon_CityMap = IconManager
                    .getImageHolder(CityMap.url,
                    ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
            String btnCGuide = "{i:0}{S:1}" + Str.t[644];
            data = new Object[] { icon_CityMap };
            FTIControl fti_CityMap = new FTIControl(btnCGuide,
                    data, 2, -1,
                    257);
            // This row carries AID_WP_CITY_GUIDE, which selects the handler when the row is
            // activated.
            fti_CityMap.setActionId(AID_WP_CITY_GUIDE);
            fti_CityMap.setImageMargins(ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
            fti_CityMap.setLinkCommand(PanelController.id2cmd(65558));
            fti_CityMap.setVerticalAlignment(3);

            layout.addChild(fti_CityMap);
            layout.addChild(new SpacerControl().setVisibility(false));

            //Getting around
            AbstractManager.ImageItem1 GettingAround = new AbstractManager.ImageItem1(
                    "yicon://misc/getting_around_coloured", null);
            ImageHolder icon_GettingAround = IconManager
                    .getImageHolder(GettingAround.url,
                    ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
            btnTags_builder = new StringBuilder(32);
            btnTags_builder.Append("{i:0}{S:1}");
            btnTags_builder.Append(Str.t[1289]);
            String btnGettingAround = btnTags_builder.ToString();

            data = new Object[] { icon_GettingAround };
            FTIControl fti_GettingAround = new FTIControl(
                    btnGettingAround, data, 2, -1,
                    257);
            // This row is labelled from Str.t[1289] but carries AID_WP_FIND_NEARBY, so the
            // find-nearby action handles it.
            fti_GettingAround.setActionId(AID_WP_FIND_NEARBY);
            fti_GettingAround.setImageMargins(ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
            fti_GettingAround.setLinkCommand(PanelController.id2cmd(65558));
            fti_GettingAround.setVerticalAlignment(3);

            layout.addChild(fti_GettingAround);
            layout.addChild(new SpacerControl().setVisibility(false));

            //Driving Directions
            AbstractManager.ImageItem1 icondd = new AbstractManager.ImageItem1(
                    "yicon://driving/car_coloured", null);
            ImageHolder icon_dd = IconManager
                    .getImageHolder(icondd.url,
                    ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
            btnTags_builder = new StringBuilder(32);
            btnTags_builder.Append("{i:0}{S:1}");
            btnTags_builder.Append(Str.t[774]);
            String DDShortCut = btnTags_builder.ToString();

            data = new Object[] { icon_dd };
            FTIControl fti_DD = new FTIControl(DDShortCut, data,
                    2, -1,
                    257);
            // Driving directions shortcut, identified by AID_WP_DRIVING_DIRECTIONS.
            fti_DD.setActionId(AID_WP_DRIVING_DIRECTIONS);
            fti_DD.setImageMargins(ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
            fti_DD.setLinkCommand(PanelController.id2cmd(65558));
            fti_DD.setVerticalAlignment(3);

            layout.addChild(fti_DD);
            layout.addChild(new SpacerControl().setVisibility(false));

            //Traffic Watch
            AbstractManager.ImageItem1 icontw = new AbstractManager.ImageItem1(
                    "yicon://driving/no_incident_coloured", null);
            ImageHolder icon_tw = IconManager
                    .getImageHolder(icontw.url,
                    ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
            btnTags_builder = new StringBuilder(32);
            btnTags_builder.Append("{i:0}{S:1}");
            btnTags_builder.Append(Str.t[209]);
           String TWShortCut = btnTags_builder.ToString();

            data = new Object[] { icon_tw };
            FTIControl fti_TW = new FTIControl(TWShortCut, data,
                    2, -1,
                    257);
            // Traffic watch shortcut, identified by AID_WP_TRAFFIC_WATCH.
            fti_TW.setActionId(AID_WP_TRAFFIC_WATCH);
            fti_TW.setImageMargins(ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_R, ResolutionSkinData.WP_ImgMargin_LTB, ResolutionSkinData.WP_ImgMargin_LTB);
            fti_TW.setLinkCommand(PanelController.id2cmd(65558));
            fti_TW.setVerticalAlignment(3);

            layout.addChild(fti_TW);
            layout.addChild(new SpacerControl().setVisibility(false));

            // Called once, after every getImageHolder call above, so the icons those calls queued
            // are requested together; a new icon row added below this line would be left out of
            // that request.
            IconManager.requestQueuedIcons(false);
            return layout;
        }
        //WidgetCenter End

        private void OnStartAutomaticGPS() {
            // One-time GPS start with this panel as listener, the TICKET_UPDATE_WP ticket and
            // AUTOMATIC_GPS_TIMEOUT. If startGPS returns false, nothing changes and no message is
            // shown.
            if (m_Manager.startGPS(this, Ticket.getUserTicket(TICKET_UPDATE_WP), LocalManager.GPS_ONE_TIME, AUTOMATIC_GPS_TIMEOUT) == true) {
                // Set before the widget update because createScreen_WidgetCenter reads
                // IsAutomaticGPSState to choose between GPS status and address for the location
                // row.
                LocalManager.setAutomaticGPSState(true);
                //Start automatic refresh
                updateWigdetPanel();
                startGPSAutomaticModeTimer();
                // The automatic button reference is dropped once the mode is on, then the menu is
                // disabled and content refreshed before the confirmation dialog appears.
                m_setAutomaticButton = null;
                RallaLin.s_skinMenuBar.disableMenu();
                RallaLin.s_rallalin.updateContent();
                DialogBox.Show(this, com.yahoo.go.skinui.Str.t[409],
                    64);
            }
        }
    }
}
