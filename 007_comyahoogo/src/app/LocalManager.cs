/*
 * Manages local search and navigation data on the device. It holds the search location, the GPS
 * and cell-id locations, saved locations and routes, added top cities, map state, driving
 * directions and traffic alerts, keeping them in static or instance caches backed by
 * StorageManager. Server work takes two paths: processJob builds, sends and parses direction,
 * route-point, traffic and saved-route requests inline over YHttp, while addServiceRequest builds
 * request bytes and processServiceResponse parses the answer for the other jobs. Most getters
 * answer from cache at once and queue a job when data is absent or stale, so callers get null or
 * an empty array first and read again after the ticket returns. Cell-id state lives in statics
 * guarded by SYNC, and saved-location edits run under lock(this).
 */
using javaNet.lang;
using com.yahoo.go.j2me.wbxml;
using javaNet.util;
using javaNet.io;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.maps;

namespace com.yahoo.go.app
{
    /// <summary>
    /// Manager of the local application. It handles the communication with the backend for
    /// searched and saved locations, saved routes, driving directions, traffic alerts,
    /// GPS positions and cell based locations, and caches the results on the device.
    /// </summary>
    public class LocalManager : AbstractManager, ProviderListener {
        /// <summary>
        /// Set once a search location has been chosen, either by the user or by a server default
        /// applied through setSearchLocation. init restores it from the RMS_LOCATION_CHANGED
        /// marker, and while it is true the server default location is neither requested nor
        /// applied.
        /// </summary>
        public static bool LOCATION_CHANGED = false;
        /// <summary>
        /// Radius text sent, with the unit "miles", only in city traffic-alert requests.
        /// </summary>
        private string TRAFFIC_ALERT_RADIUS = "10";

        /// <summary>
        /// Version passed to the base constructor together with the manager name "local".
        /// </summary>
        public const string API_VERSION_LOCAL = "1.0.0";

        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// Number of milliseconds in a day, to be used when checking if the saved locations need updated
        /// </summary>
        public const long TIME_DIFF_SAVED_LOCATIONS = 86400000;
        /// <summary>
        /// Bit flags that callers OR together for freeResources, where each tested flag releases
        /// one cache. For example FREE_SAVED_ROUTES | FREE_MAP, 256 | 4096 = 4352, drops the cached
        /// routes and the in-memory driving directions.
        /// </summary>
        public const int FREE_CITIES                = 64;
        public const int FREE_NEIGHBOURS            = 128;
        public const int FREE_SAVED_ROUTES          = 256;
        public const int FREE_IMAGES                = 512;
        public const int FREE_TRAFFIC_ALERTS        = 1024;
        public const int FREE_MAP                   = 4096;
        public const int FREE_SAVEDLOCATIONS        = 8192;
        public const int FREE_ADDEDTOPCITIES        = 16384;
        public const int FREE_EXTERNAL_DATA         = 32768;

        // --- constants related to country data
        public const int COU_NAME = 0;
        public const int COU_CODE = 1;
        public const int CAT_ID = 0;
        public const int CAT_NAME = 1;
        public const int CAT_HASSUB = 2;

        // --- constants related to the POI data
        public const int POI_ID = 0;
        /// <summary>
        /// Slot positions in the POI arrays built by parsePOI, with POI_ARRAY_LENGTH as the array
        /// size. That parser leaves slot POI_PLACARD empty.
        /// </summary>
        public const int POI_NAME = 1;
        public const int POI_STREET = 2;
        public const int POI_CITY = 3;
        public const int POI_LATLON = 4;
        public const int POI_DIST = 5;
        public const int POI_VECTOR = 6;
        public const int POI_PHONE = 7;
        public const int POI_INTRO = 8;
        public const int POI_AVG_RATING = 9;
        public const int POI_TOT_RATINGS = 10;
        public const int POI_CAT_TEXT = 11;
        public const int POI_CROSS = 12;
        public const int POI_PLACARD = 13;
        public const int POI_ARRAY_LENGTH = 14;

        // --- constants related to reviews
        public const int REV_TITLE = 0;
        public const int REV_DESC = 1;
        public const int REV_RATING = 2;
        public const int REV_REVIEWER = 3;
        public const int REV_DATE = 4;

        // --- constants related to driving directions
        public const int DRIV_DIR_DIST = 0;
        /// <summary>
        /// Slots of the nine-element driving-direction array filled while a directions response is
        /// parsed. They hold distance and units, time, magnification, the start and end places, the
        /// route array, and the overview and turn-view point vectors.
        /// </summary>
        public const int DRIV_DIR_DIST_UNITS = 1;
        public const int DRIV_DIR_TIME = 2;
        public const int DRIV_DIR_MAG = 3;
        public const int DRIV_DIR_START_LOC = 4;
        public const int DRIV_DIR_END_LOC = 5;
        public const int DRIV_DIR_ROAD_SEG = 6;
        public const int DRIV_DIR_OVERVIEW_POINTS = 7;
        public const int DRIV_DIR_TURNVIEW_POINTS = 8;
        public const int SEG_NUMBER = 0;
        public const int SEG_TURN_TYPE = 1;
        public const int SEG_DESC = 2;
        public const int SEG_DIST = 3;
        public const int SEG_TPOINTS = 4;
        public const int SEG_TBOUNDS = 5;
        public const int SEG_TURN_INFO = 6;
        public const int SEG_STREET = 7;
        public const int TURN_MAG = 0;
        public const int TURN_POINT_LATLON = 1;
        public const int TURN_POINT_TILE = 2;
        public const int TURN_TPOINTS = 3;
        public const int TURN_TBOUNDS = 4;

        // --- constants related to traffic alerts --- //
        public const int TRF_NAME = 0;
        /// <summary>
        /// Traffic alert field positions. updateRMSCache and getTrafficAlerts also reuse them as
        /// plain positions 0 to 6 of the persisted traffic cache: TRF_NAME holds the timestamp,
        /// TRF_LATLON the alert vector, TRF_SEVERITY and TRF_DESC the start and destination
        /// coordinates, TRF_DIR the start page, TRF_RTIME the total and TRF_ENDTIME the server
        /// time.
        /// </summary>
        public const int TRF_LATLON = 1;
        public const int TRF_SEVERITY = 2;
        public const int TRF_DESC = 3;
        public const int TRF_DIR = 4;
        public const int TRF_RTIME = 5;
        public const int TRF_ENDTIME = 6;
        public const int TRF_ARRAY_LENGTH = 7;

        // --- constants for saved routes ---//
        public const int SVR_NAME = 0;
        /// <summary>
        /// Layout of a saved route: name, start location and destination location. isRouteValid
        /// requires exactly SVR_ARRAY_LENGTH slots.
        /// </summary>
        public const int SVR_START_LOC = 1;
        public const int SVR_DEST_LOC = 2;
        public const int SVR_ARRAY_LENGTH = 3;
        
        // jobs
        private const int METHOD_GETGEOCOORDS           = 0;
        /// <summary>
        /// Job ids carried in tickets. processJob handles directions, route points, traffic alerts,
        /// and saving and removing routes itself, while addServiceRequest and
        /// processServiceResponse handle the others.
        /// </summary>
        private const int METHOD_GETDRIVINGDIR          = 1;
        private const int METHOD_GETDRIVINGROUTEPOINTS  = 2;
        private const int METHOD_GETUSERLOCATIONS       = 3;
        private const int METHOD_REMOVESAVEDLOCATION    = 4;
        private const int METHOD_ADDSAVEDLOCATION       = 5;
        private const int METHOD_UPDATESAVEDLOCATION    = 6;
        private const int METHOD_GETSAVEDROUTES         = 7;
        private const int METHOD_SAVEROUTES             = 9; // special method, no actual request is made
        private const int METHOD_REMOVESAVEDROUTES      = 10;
        private const int METHOD_GETTRAFFICALERTS       = 11;
        private const int METHOD_ZONETAGSUBMIT          = 12;
        private const int METHOD_ZONETAGQUERY           = 13;
	    
        // RMS - related ids
        private const string RMS_LRU_LOCATION           = "local.lru.locations";
        private const string RMS_LAST_LOCATION          = "local.last.location";
        private const string RMS_LAST_KNOWN_GPS_LOCATION= "local.last.gps.location";
        private const string RMS_GPS_LEGAL_CONFIRMED    = "local.gps.legal";
        private const string RMS_CELL_LEGAL_CONFIRMED   = "local.cell.legal";
        private const string RMS_CELL_LOC_ACTIVE        = "local.cell.active"; 
        private const string RMS_AUTOMATIC_GPS_LOCATION = "local.automatic.gps";
	    
        /// <summary>
        /// Marker keys whose presence alone restores LOCATION_CHANGED, DEFAULT_FETCHED and
        /// MYCITY_FETCHED in init; the stored value is never read.
        /// </summary>
        private const string RMS_LOCATION_CHANGED       = "local.idx.locationChanged";
        private const string RMS_DEFAULT_LOC_FETCHED    = "local.idx.defaultLocFetched";
        private const string RMS_MYCITY_FETCHED         = "local.idx.mycityfetched";
        /// <summary>
        /// Holds the tile version the server reports in TILE elements. tileVersion() reads it
        /// before falling back to the built-in default.
        /// </summary>
        public const string  RMS_MAP_TILE_VERSION       = "local.tile.version";
        /// <summary>
        /// Set once the server default location has been fetched, and persisted through the
        /// RMS_DEFAULT_LOC_FETCHED marker. Together with LOCATION_CHANGED it decides whether
        /// stateChanged asks the server for a default.
        /// </summary>
        public bool DEFAULT_FETCHED = false;
        /// <summary>
        /// Set after the my-city location was fetched. stateChanged requests my city only when none
        /// is known and this flag is false, and a status-1 refresh clears it again through
        /// myCityFetchedReset.
        /// </summary>
        public bool MYCITY_FETCHED = false;

        private const string RMS_SAVED_LOCATIONS        = "local.saved.location";
        private const string RMS_MAP_STATE              = "Map.mode";
        private const string RMS_SAVED_LOCATIONS_TIME   = "local.savedlocation.timestamp";
        private const string RMS_SAVED_ROUTES_TIME      = "local.savedroutes.timestamp";
        private const string RMS_SAVED_ROUTES           = "local.saved.routes";
        private const string RMS_LAST_ROUTE             = "local.last.route";
        private const string RMS_TRAFFIC_ALERTS         = "local.traffic.alerts";
        private const string RMS_ADDED_TOP_CITIES       = "local.added.topcities";
        private const string RMS_LRU_SERVER             = "local.lru.server";

        // request types
        private const int REQUEST_DRIVING_DIRECTIONS = 0;
        private const int REQUEST_TRAFFIC_ALERT_ROUTE = 2;
        private const int REQUEST_TRAFFIC_ALERT_CITY = 3;
        private const int REQUEST_DRIVING_ROUTE_POINTS = 4;

        public const int SEARCH_LOCATION = 1;
        public const int SEARCH_LOCATION_AFTER_AUTO = 11;
        public const int CURRENT_POSITION = 2;
        public const int CURRENT_POSITION_AFTER_AUTO = 21;
        public const int WEATHER_LOCATION = 3;
        public const int WEATHER_LOCATION_AFTER_AUTO = 31;
        public const int DD_ORGIGIN_LOCATION = 4;
        public const int DD_ORGIGIN_LOCATION_AFTER_AUTO = 41;
        public const int DD_DEST_LOCATION = 5;
        public const int DD_DEST_LOCATION_AFTER_AUTO = 51;
        public const int CHANGE_MY_CITY = 6;
        public const int CHANGE_MY_CITY_AFTER_AUTO = 61;

        // GPS observer entries
        private const int GPS_OBS_IDX_LISTENER = 0;
        private const int GPS_OBS_IDX_TICKET = 1;
        private const int GPS_OBS_IDX_NOT_TYPE = 2;
        private const int GPS_OBS_IDX_TIMEOUT = 3;

        // map state
        public const int MAP_LAST_STATE_LAT = 0;
        public const int MAP_LAST_STATE_LON = 1;
        public const int MAP_LAST_STATE_ZOOM = 2;
        public const int MAP_LAST_STATE_TILE_TYPE = 3;
        public const int MAP_LAST_STATE_LENGTH = 4;

        /// <summary>
        /// getTrafficAlerts requests alerts again once they are older than 300000 ms, which is five
        /// minutes.
        /// </summary>
        private const long s_trf_timediff = 300000;
        /// <summary>
        /// Number of extra remove-route jobs queued after failures before an error is raised.
        /// </summary>
        private const int MAX_RETRY = 3;
        /// <summary>
        /// Upper bound on pending cell ids plus the cell ids held in location packets.
        /// setCurrentCellID starts evicting once the count reaches it.
        /// </summary>
        private const int MAX_CACHED_TUPLES = 100;
        public const int CELL_DATA_TRACKING_PERIOD = 30000;
        /// <summary>
        /// Cached cell-id locations older than 86400000 ms, one day, count as absent and are
        /// dropped.
        /// </summary>
        public const long MAX_CELL_LOC_CACHE_TIME = 86400000;
        /// <summary>
        /// At most ten cell-id query answers are kept in s_cachedCellLocations, and the oldest goes
        /// first.
        /// </summary>
        public const int MAX_CELL_LOCATIONS_QUERY_CACHE = 10;
        /// <summary>
        /// When more than 60 location packets wait for upload, createLocationPackage forces a
        /// submit job.
        /// </summary>
        public const int MAX_CELL_LOCATIONS_SUBMIT_CACHE = 60;
        /// <summary>
        /// Positions in each s_cachedCellLocations entry: the cell id key, the Long time it was
        /// stored or last hit, and the location or CELL_LOCATION_NOT_FOUND.
        /// </summary>
        private const int CELL_LOC_CACHE_CELL_ID = 0;
        private const int CELL_LOC_CACHE_TIMESTAMP = 1;
        private const int CELL_LOC_CACHE_LOCATION = 2;
        private const int CELL_LOC_CACHE_ARR_LENGHT = 3;

        /// <summary>
        /// Notification types for startGPS observers. stateChanged compares them with ==, so
        /// callers must pass these exact instances; a new Integer(0) would match none of them.
        /// </summary>
        public static readonly Integer GPS_ONE_TIME = new Integer(0);
        public static readonly Integer GPS_ALWAYS = new Integer(1);
        public static readonly Integer GPS_ONE_ON_CHANGE = new Integer(2);
        public static readonly Integer GPS_JUST_HOLD = new Integer(4);
        /// <summary>
        /// State that a GPS_ONE_ON_CHANGE observer moves to after its first notification; the entry
        /// stays registered.
        /// </summary>
        private static readonly Integer GPS_ONE_ON_CHANGE_PROCESSED = new Integer(3);

        /// <summary>
        /// Becomes true after a successful driving-directions response. From then on, requests no
        /// longer send the map tile version.
        /// </summary>
        private static bool tileVersionFetched = false;
        /// <summary>
        /// Tile version sent with requests, filled lazily by tileVersion().
        /// </summary>
        public static string s_tileVersion = null;
        /// <summary>
        /// Weak reference to the last cell-id query or submit ticket handed out. Both ticket
        /// getters refuse to create a new ticket while this one is still reachable and its flag bit
        /// 8 is clear.
        /// </summary>
        private static RallaLinWeakReference s_currentTicket;
        /// <summary>
        /// Two flags read from panel configuration slots 0 and 11. The array stays null until
        /// cacheConfiguration succeeds, which is how a failed read gets retried on the next call.
        /// </summary>
        private static bool[] s_localPanelDisabledInactive;
        /// <summary>
        /// GPS flag from configuration slot 12: -1 while not yet read, 1 when the slot holds true,
        /// and 0 otherwise.
        /// </summary>
        private static int s_GPSDisabled = -1;
        /// <summary>
        /// Weak reference to the single instance handed out by getInstance.
        /// </summary>
        private static RallaLinWeakReference lm_instance;
        
        /// <summary>
        /// Time of the last completed saved-locations fetch. It stays -1 until read from storage in
        /// this session.
        /// </summary>
        private long m_lastSavedLocationsRequest = -1;
        /// <summary>
        /// Time the last saved-routes fetch was queued. getSavedRoutes waits a day after this as
        /// well as after the last completed fetch.
        /// </summary>
        private long m_lastAddedRequest = -1;
        /// <summary>
        /// Remembers whether the last getTrafficAlerts call was for a route, so
        /// getCurrentTrafficAlerts repeats the same kind.
        /// </summary>
        private bool m_wasLastTrafficAlertsForRoute = false;
        /// <summary>
        /// Routes removed locally whose deletion the server has not yet confirmed.
        /// undeleteSavedRoutes puts them back after repeated failures.
        /// </summary>
        internal Vector m_lastRemovedRoutes = null;
        /// <summary>
        /// Saved locations removed locally. undeleteRemovedSavedLocation restores one of them when
        /// its server removal fails.
        /// </summary>
        internal Vector m_lastRemovedLocations = null;
        private string m_lastGPSState = null;
        /// <summary>
        /// Registered GPS observers, each an object[] laid out by the GPS_OBS_IDX_* positions.
        /// Whenever the list empties, Bufor.deregister(this) is called.
        /// </summary>
        private Vector m_GPSPositionObservers = new Vector();
        /// <summary>
        /// Added top cities, newest first and at most five, mirrored to RMS_ADDED_TOP_CITIES.
        /// </summary>
        private object[] m_cachedAddedTopCities = null;

        // ---
        private string m_cachedGetGeoCSZ = "";
        private string[] m_cachedGeoLatLon = null;
        private string[] m_cachedCellID = null;
	    
        // ---
        private object[] m_cachedGeoCoords = null;
        /// <summary>
        /// Saved locations, newest first. They are loaded lazily from RMS_SAVED_LOCATIONS and
        /// replaced by server answers.
        /// </summary>
        private object[] m_cachedSavedLocations = null;
        /// <summary>
        /// Traffic alerts currently held, beginning at the first alert of page m_trf_startPage.
        /// Null means nothing is cached or a request is in flight.
        /// </summary>
        public volatile Vector m_trf_current = null;
        /// <summary>
        /// Time in ms when the current alerts were stored. 0 means never fetched, which makes the
        /// five-minute age check always request again.
        /// </summary>
        private long m_trf_timestamp = 0;
        /// <summary>
        /// Origin and destination coordinate arrays of the cached alerts. They are compared by
        /// reference with the next request's arrays to detect a new place.
        /// </summary>
        private volatile string[] m_trf_start_latlon = null;
        private volatile string[] m_trf_dest_latlon = null;
        /// <summary>
        /// Total alert count reported by the server, as opposed to the number of alerts held.
        /// </summary>
        public int m_trf_total = 0;
        /// <summary>
        /// Server time parsed from the response's time element; 0 when that element is absent or
        /// not a number.
        /// </summary>
        public long m_trf_server_time = 0;
        /// <summary>
        /// Page number, counted from 1 with TRAFFIC_MAX_PER_PAGE alerts per page, at which
        /// m_trf_current starts.
        /// </summary>
        public int m_trf_startPage = 1;
        /// <summary>
        /// Alerts per display page. One request asks for five pages, 45 alerts, at once.
        /// </summary>
        public int TRAFFIC_MAX_PER_PAGE = 9;

        // ---
        private string m_memoryStartCSZ = "";
        private string m_memoryDestinationCSZ = "";
        private object[] m_memoryDrivingDirections = null;

        // saved routes
        private long m_lastSavedRoutesRequest = -1;
        /// <summary>
        /// Saved routes, newest first; null while a fetch is pending.
        /// </summary>
        private object[] m_cachedRoutes;
        /// <summary>
        /// Route chosen by the user, persisted under RMS_LAST_ROUTE, with the first saved route as
        /// fallback.
        /// </summary>
        private object[] m_currentRoute;
        /// <summary>
        /// Failed remove-route attempts so far; reset after a success.
        /// </summary>
        private int retriesToDeleteSavedRoutes = 0;
        /// <summary>
        /// Set once the error for exhausted retries has been raised. On the next exhaustion the
        /// routes are restored instead.
        /// </summary>
        private bool errorSavedRoutesShown = false;
        public bool isFetchingSavedRoutes = false;
        public bool isFetchingSavedLocations = false;

        /// <summary>
        /// Turn icons loaded from configuration slot 1, indexed by turn type code.
        /// </summary>
        internal AbstractManager.ImageItem1[] m_icons = null;
        /// <summary>
        /// Set by getIconFromServer when any icon is still unavailable, so that endIcons asks
        /// IconManager to fetch the queue.
        /// </summary>
        internal bool needImagesFromServer = false;
        /// <summary>
        /// Time the last GPS position was written to storage; positions are persisted at most once
        /// a minute.
        /// </summary>
        private long m_lastTimeOfGPSLocationSaving = 0;

        /// <summary>
        /// The constructor is private so instances come from getInstance. It runs init, which loads
        /// the static location caches from storage.
        /// </summary>
        private LocalManager() : base("local", API_VERSION_LOCAL){
            init();
        }

        /// <summary>
        /// Gets the local manager, creating it if requested.
        /// </summary>
        public static LocalManager getInstance(bool createIfNecessary) {
            LocalManager lm = null;
            // A collected instance reads as null through get(). A fresh instance is then built and
            // stored only when the caller allows creation; with false the result can be null.
            if (lm_instance != null) {
                lm = (LocalManager)lm_instance.get();
            }
            if (createIfNecessary && lm == null) {
                lm = new LocalManager();
                lm_instance = new RallaLinWeakReference(lm);
            }
            return lm;
        }
        public static void freeInstance() {
            // Drops the reference, so the next getInstance(true) builds a new manager and reruns
            // init.
            lm_instance = null;
        }

        /// <summary>
        /// Caches received configuration if not already done, including deciding if local is enabled based
        /// on the configuration.
        /// Returns true if the cache succeeds, false if something goes wrong.
        /// </summary>
        public static bool cacheConfiguration() {
            // Runs only until both values are cached. A failure keeps s_localPanelDisabledInactive
            // null or s_GPSDisabled at -1, so the next call reads the configuration again.
            if (s_localPanelDisabledInactive == null || s_GPSDisabled==-1 ) {
                try {
                    Vector vecPData = new Vector();
                    if (RallaLin.s_rallalin.appCfgMgr == null)
                        return false;
                    // Panel data for id 2 must come back as exactly one entry holding a 15-slot
                    // array. Otherwise nothing is cached and false is returned.
                    RallaLin.s_rallalin.appCfgMgr.getPanelData(2, vecPData);
                    if (vecPData.size() != 1) {
                        s_localPanelDisabledInactive = null;
                        return false;
                    }

                    object[] pData = (object[])vecPData.elementAt(0);
                    if (pData == null || pData.Length != 15){
                        s_localPanelDisabledInactive = null;
                        return false;
                    }

                    // --- convert the select status into booleans for easy querying --- //
                    s_localPanelDisabledInactive = new bool[2];
                    // Slots 0 and 11 become the two flags, and an empty slot counts as false.
                    if (pData[0] == null) {
                        s_localPanelDisabledInactive[0] = false;
                    } else {
                        s_localPanelDisabledInactive[0] = ((Boolean)pData[0]).booleanValue();
                    }
                    if (pData[11] == null){
                        s_localPanelDisabledInactive[1] = false;
                    } else {
                        s_localPanelDisabledInactive[1] = ((Boolean)pData[11]).booleanValue();
                    }

                    // For GPS
                    if (pData[12] == null) {
                        // An empty GPS slot counts as not disabled.
                        s_GPSDisabled = 0;
                    } else {
                        s_GPSDisabled = ((Boolean) pData[12]).booleanValue() ? 1: 0;
                    }
                } catch (System.Exception) {
                    // Any cast failure, such as a slot holding a non-Boolean, also reports
                    // failure.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the configuration to see if local is enabled for this user.
        /// Returns true if enabled, false otherwise.
        /// </summary>
        public static bool isEnabled() {
            // Local is enabled unless configuration slot 0 is set. When only slot 11 is set, the
            // user's local-panel setting decides: -1 gives disabled, 1 gives enabled, and any
            // other value gives disabled. If the configuration cannot be read, local counts as
            // enabled.
            if (cacheConfiguration()) {
                if (s_localPanelDisabledInactive[0])
                    return !s_localPanelDisabledInactive[0];
                else if (s_localPanelDisabledInactive[1]){
                    if (RallaLin.s_rallalin.localPanelUserSettings() == -1){
                        return !s_localPanelDisabledInactive[1];
                    } else {
                        return (RallaLin.s_rallalin.localPanelUserSettings() == 1);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determine if a local switch should be shown in the settings.
        /// Returns true if it should be shown, false otherwise.
        /// </summary>
        public static bool showLocalSwitchInSettings() {
            // The switch is shown only when configuration slot 11 is set, and not at all when the
            // configuration is unreadable.
            return cacheConfiguration() && s_localPanelDisabledInactive[1];
        }

        /// <summary>
        /// Determine if GPS should be used.
        /// Returns true if it can use, false otherwise.
        /// </summary>
        public static bool useGPS() {
            // GPS is allowed when configuration slot 12 is not true. When it is true, only a user
            // setting of 1 allows GPS. An unreadable configuration means no GPS.
            if (cacheConfiguration()) {
                if (RallaLin.s_rallalin.localPanelUserSettings() == -1) {
                    return s_GPSDisabled == 0;
                } else {
                    return s_GPSDisabled == 0 || RallaLin.s_rallalin.localPanelUserSettings() == 1;
                }
            }
            return false;     
        }

        /// <summary>
        /// Restores the manager's state from storage in a fixed order. Cell tracking options come
        /// first, then recent locations, the last search location, the last GPS position, the
        /// changed and fetched markers, and finally the saved and current routes. The search
        /// location is static, so every construction reloads it.
        /// </summary>
        public virtual void init() {
            object obj = null;
            Vector tmp = new Vector(1);
            // The panel data read here feeds both cell tracking and the default-location fallback
            // below.
            RallaLin.s_rallalin.appCfgMgr.getPanelData(2, tmp);
            initCellIDTracking(tmp);
            // Get most recent searches
            obj = StorageManager.getDataObject_NE(RMS_LRU_LOCATION);
            if (obj != null) {
                s_lruLocations = (object[]) obj;
            }
            // Get last search
            obj = StorageManager.getDataObject_NE(RMS_LAST_LOCATION);
            // Get last known GPS location
            if (PhoneConstants.SupportsGPS && useGPS()) {
                // The stored GPS position is loaded only on devices and configurations that allow
                // GPS. Otherwise s_lastKnownGPSLocation keeps its previous value.
                s_lastKnownGPSLocation = (object[]) StorageManager.getDataObject_NE(RMS_LAST_KNOWN_GPS_LOCATION);
            }

            // obj still holds the last search location read above.
            if (obj != null) {
                s_searchLocation = (object[]) obj;
            } else if (tmp.size() == 1) {
                // No last search; get the default location from the config
                object[] panData = (object[])tmp.elementAt(0);
                // With no stored search, the first configured default location is copied into a
                // 17-slot search location. Its entries 4 and 5 become latitude and longitude,
                // entry 0 goes to slot 3, entry 3 to slot 1, entry 2 to slot 2 and entry 1 to slot
                // 4. The new location is then pushed to the head of the recent list, and that list
                // is stored.
                Vector vecLoc = (Vector) panData[2];
                if (vecLoc.size() != 0) {
                    object[] loc = ((object[])vecLoc.elementAt(0));
                    s_searchLocation = new object[17];
                    s_searchLocation[0] = new string[] {
                        (string) loc[4],(string)loc[5]
                    };
                    s_searchLocation[3] = loc[0];
                    s_searchLocation[1] = loc[3];
                    s_searchLocation[2] = loc[2];
                    s_searchLocation[4] = loc[1];
                    updateCacheArray(s_searchLocation, s_lruLocations, 0, true);
                    updateRMSCacheStatic(RMS_LRU_LOCATION);
                }
            }
            // See if a location was chosen by the user
            obj = StorageManager.getDataObject_NE(RMS_LOCATION_CHANGED);
            // Only the presence of each marker matters; an absent marker leaves its flag
            // unchanged.
            if (obj != null) {
                LOCATION_CHANGED = true;
            }
            obj = StorageManager.getDataObject_NE(RMS_MYCITY_FETCHED);
            if (obj != null) {
                MYCITY_FETCHED = true;
            }
            obj = StorageManager.getDataObject_NE(RMS_DEFAULT_LOC_FETCHED);
            if (obj != null) {
                DEFAULT_FETCHED = true;
            }

            // Saved Routes stuff
            obj = StorageManager.getDataObject_NE(RMS_SAVED_ROUTES);
            // The current route prefers the stored last route, then the first saved route, and is
            // null otherwise.
            m_cachedRoutes = (object[])obj;
            obj = StorageManager.getDataObject_NE(RMS_LAST_ROUTE);
            if (obj != null) {
                m_currentRoute = (object[])obj;
            } else if (m_cachedRoutes != null && m_cachedRoutes.Length > 0) {
                m_currentRoute = (object[])m_cachedRoutes[0];
            } else {
                m_currentRoute = null;
            }
        }

        /// <summary>
        /// Sets the fetched route points
        /// </summary>
        public static void setFetchedRoutePoints(object[] routePoints) {
            // Locks on the type. _getDrvDirTAlertsDrvRoutePoints and getfetchedRoutePoints write
            // the volatile field directly.
            lock (typeof(LocalManager)) {
                fetchedRoutePoints = routePoints;
            }
        }

        /// <summary>
        /// Ten-slot recent-locations array kept newest first and filled from the front by
        /// updateCacheArray, which changes it in place.
        /// </summary>
        private static object[] s_lruLocations = new object[10];
        /// <summary>
        /// Current search location, shared by all instances and persisted under RMS_LAST_LOCATION.
        /// </summary>
        private static object[] s_searchLocation;
        /// <summary>
        /// Last GPS position, persisted under RMS_LAST_KNOWN_GPS_LOCATION when
        /// setLastKnownGPSPosition is asked to save.
        /// </summary>
        private static object[] s_lastKnownGPSLocation = null;
        /// <summary>
        /// Stores storage locations in storage.
        /// 
        /// @param rmsId RMS ID of the location to store
        /// </summary>
        protected internal static void updateRMSCacheStatic(string rmsId) {
            // Keys other than these two store nothing.
            if (rmsId == RMS_LAST_LOCATION) {
                StorageManager.storeDataObject_NE(rmsId, s_searchLocation, 0);
            } else if (rmsId == RMS_LRU_LOCATION) {
                StorageManager.storeDataObject_NE(rmsId, s_lruLocations, 0);
            }
        }

        /// <summary>
        /// Stores data in RMS. 
        /// 
        /// @param rmsId RMS ID of the data to store
        /// </summary>
        public  virtual void updateRMSCache(string rmsId) {
            // Writes the field that matches the key. Keys other than these five store nothing.
            if (rmsId == RMS_SAVED_LOCATIONS) {
                StorageManager.storeDataObject_NE(rmsId, m_cachedSavedLocations, 0);
            }
            if (rmsId == RMS_SAVED_ROUTES) {
                StorageManager.storeDataObject_NE(rmsId, m_cachedRoutes, 0);
            }
            if (rmsId == RMS_ADDED_TOP_CITIES) {
                StorageManager.storeDataObject_NE(rmsId, m_cachedAddedTopCities, 0);
            }
            if (rmsId == RMS_LAST_ROUTE){
                StorageManager.storeDataObject_NE(rmsId, m_currentRoute, 0);
            }
            if (rmsId == (RMS_TRAFFIC_ALERTS)) {
                // Traffic alerts are packed into a seven-slot array, with the TRF_* constants used
                // only as positions. getTrafficAlerts unpacks them with the same positions.
                object[] toBeCached = new object[7];
                toBeCached[TRF_NAME] = new Long(m_trf_timestamp);
                toBeCached[TRF_LATLON] = m_trf_current;
                toBeCached[TRF_SEVERITY] = m_trf_start_latlon;
                toBeCached[TRF_DESC] = m_trf_dest_latlon;
                toBeCached[TRF_DIR] = new Integer(m_trf_startPage);
                toBeCached[TRF_RTIME] = new Integer(m_trf_total);
                toBeCached[TRF_ENDTIME] = new Long(m_trf_server_time);

                // This uses the cache-object store, unlike the data-object calls above, so the
                // data is read back with getCacheObject_NE.
                StorageManager.storeCacheObject_NE(RMS_TRAFFIC_ALERTS, toBeCached, 1);
            }
        }
        /// <summary>
        /// Updates array cache by pushing the new item to the top
        /// of the array. If the item already exists in the array,
        /// it will be pushed to the top. It is at the responsibility of
        /// the calling method to check if the caller array is not of size 0,
        /// trying to update an empty array will throw an exception
        /// 
        /// @param newItem The item to add
        /// @param array The array to add the item to
        /// @param replaceIdx Index of the item to replace
        /// </summary>
        public static  int updateCacheArray(object[] newItem, object[] array, int replaceIdx, bool isLocation) {
            // replaceIdx must lie inside the array, so an empty array always throws.
            if (replaceIdx >= array.Length) {
                throw new System.ArgumentException();
            }
            int oldIdx = -1;
            // The first slot that is null, holds the same object, or (for locations) holds an
            // equal place according to Util.checkLocaleIdentical is the slot freed for the new
            // item.
            for (int i = 0; i < array.Length; i++) {
                if (array[i] == null || array[i] == newItem || (isLocation && Util.checkLocaleIdentical(newItem, (object[])array[i],true,false))) {
                    oldIdx = i;
                    break;
                }
            }
            // Rebuilds the array without the freed slot and inserts newItem at replaceIdx. Trace
            // with [A,B,C,null], new item D and replaceIdx 0: the null at 3 is dropped and D is
            // written first, giving [D,A,B,C]. With B passed again instead, the result is
            // [B,A,C,null].
            if (oldIdx >= 0) {
                object[] temp = new object[array.Length];
                for (int i = 0, j = 0; i < array.Length; i++) {
                    if (i != oldIdx) {
                        if (j == replaceIdx) {
                            temp[j] = newItem;
                            // i steps back so that the source element at i is not skipped after
                            // newItem is inserted.
                            i--;
                            j++;
                        } else {
                            temp[j] = array[i];
                            j++;
                        }
                    }
                }
                javaNet.lang.System.arraycopy(temp, 0, array, 0, array.Length);
            } else { // If item doesn't exist, push it to the top of the array
                // With a full array and no match, everything shifts one place right, the last item
                // falls off, and newItem is written at replaceIdx.
                for (int i = array.Length - 1; i > 0; i--) {
                    array[i] = array[i - 1];
                }
                array[replaceIdx] = newItem;
            }
            // Returns the slot after replaceIdx, wrapping to 0: replaceIdx 0 in a ten-slot array
            // gives 1, and replaceIdx 9 gives 0.
            return ((replaceIdx + 1) % array.Length);
        }
        /// <summary>
        /// Repackages the cached array: shrinks the array down to the real number of entries,
        /// provided there are holes due to removed entries
        /// 
        /// @param array Array to be packed
        /// </summary>
        public static object[] getLRUFromCacheArray(object[] array) {
            // Copies the non-null entries, in order, into a new array sized to fit. An all-null
            // input yields a zero-length array.
            Vector arr = new Vector(array.Length);
            int i;
            for (i = 0; i < array.Length; i++) {
                if (array[i] != null) {
                    arr.addElement(array[i]);
                }
            }
            object[] lru = new object[arr.size()];
            if (lru.Length != 0) {
                arr.CopyTo(lru); // Put it back into an array
            }
            return lru;
        }

        /// <summary>
        /// Gets the recently used locations
        /// </summary>
        public static object[] getLRULocations() {
            // Returns a new compacted array, so callers cannot reorder s_lruLocations through it;
            // the location arrays inside are the same objects.
            return LocalManager.getLRUFromCacheArray(s_lruLocations);
        }

        /// <summary>
        /// Creates a Location Object from POIObject according to product spec. In addition add a string that represents the country
        /// used when returning from details/reviews to the srp 
        /// 
        /// @param POI POI we want to extract location data from
        /// </summary>
        public static object[] createLocObjFromPOIObj(object[] POI, string Country) {
            // Builds a six-slot location: the POI coordinates, the city or an empty string, an
            // empty slot 2, the street, the given country text and the POI name.
            object[] Location = new object[6];
            Location[0] = POI[POI_LATLON];
            Location[1] = POI[POI_CITY] != null ? POI[POI_CITY] : "";
            Location[2] = "";
            Location[3] = POI[POI_STREET];
            Location[4] = Country; 	
            Location[5] = POI[POI_NAME]; 	
            return Location;
        }

        /// <summary>
        /// Gets the recently searched location
        /// </summary>
        public static object[] getSearchLocation(){
            // When flag bit 8 is set in slot 9 of the search location, the current cell-id
            // location replaces it. This does not happen when no cell location is known or the
            // cell is marked not found. The replacement becomes the new static search location
            // without being stored.
            if (s_searchLocation != null && s_searchLocation[9] != null && (((Integer)s_searchLocation[9]).intValue() & 8) != 0){
                object[] cellIDLocation = LocalManager.getCellIDLocation();
                if (cellIDLocation != null && cellIDLocation != CELL_LOCATION_NOT_FOUND)
                    s_searchLocation = cellIDLocation;
            } else if (s_searchLocation != null && s_searchLocation[1] == null){
                // Otherwise an empty address slot is filled with an empty string so callers can
                // use it as text.
                s_searchLocation[1] = "";
            }
            return s_searchLocation;
        }

        public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job,
                                        object[] args) {
            // Spreads args into the shared request method, with zeros for the parameters each job
            // type does not use. Route points pass args[3] as the zoom level and args[4] as the
            // request type. Traffic alerts pass ten arguments, including the start index and the
            // count.
            switch (job) {
                case METHOD_GETDRIVINGDIR:
                    _getDrvDirTAlertsDrvRoutePoints(ticket, serializer, parser, (object[])args[0],
                                            (object[])args[1], (string)args[2],
                                            (Integer)args[3], (Integer)args[4], (Integer)args[5], (Integer)args[6],
                                            (Integer)args[7], new Integer(0), new Integer(0), http);
                    break;
                case METHOD_GETDRIVINGROUTEPOINTS:
                    _getDrvDirTAlertsDrvRoutePoints(ticket, serializer, parser, (object[])args[0],
                                            (object[])args[1], (string)args[2], new Integer(0), new Integer(0),
                                            (Integer)args[3], new Integer(0),
                                            (Integer)args[4], new Integer(0), new Integer(0), http);
                    break;
                case METHOD_GETTRAFFICALERTS:
                    _getDrvDirTAlertsDrvRoutePoints(ticket, serializer, parser, (object[])args[0],
                                            (object[])args[1], (string)args[2], (Integer)args[3], (Integer)args[4],
                                            (Integer)args[5], (Integer)args[6],
                                            (Integer)args[7], (Integer)args[8], (Integer)args[9], http);
                    break;
                case METHOD_SAVEROUTES:
                    _saveRoutes(ticket, (object[])args[0], serializer, parser, http);
                    break;
                case METHOD_REMOVESAVEDROUTES:
                    _removeSavedRoutes(ticket, (string[])args[0], serializer, parser, http);
                    break;
            }
        }
        /// <summary>
        /// Request driving directions, traffic alerts or driving route points.
        /// 
        /// @param location Origin city, street and zip. Origin latitude and longitude can also be used (mandatory).
        /// @param destination Destination city, street and zip. Destination latitude and longitude can also be used (mandatory for driving
        /// direction and route points requests, omitted for traffic alerts for a city).
        /// @param country Country code according to ISO-3166.
        /// @param resX Display's width.
        /// @param resY Display's height.
        /// @param magLevel Routepoints zoom level.
        /// @param numTiles Routepoints number of tiles.
        /// @param reqType Type of the request, one of 0 (driving directions), 2 (traffic alerts for a route), 3 (traffic alerts for a city), 4 (route points)
        /// @param startIndex Listing starting parameter (only used in listing request for 2 and 3 request types).
        /// @param maxCount Listing ending parameter (only used in listing request for 2 and 3 request types).
        /// </summary>
        public virtual void _getDrvDirTAlertsDrvRoutePoints(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, object[] o_location,
                                         object[] d_location, string country, Integer resX, 
                                         Integer resY, Integer magLevel, Integer numTiles, Integer reqType, Integer startIndex, Integer maxCount, YHttp http) {
            // Previous directions are dropped first. A failed request therefore leaves
            // getDrivingDirection with nothing in memory, so that method queues again on its next
            // call.
            m_memoryDrivingDirections = null;
            Vector routes = new Vector(9, 2);
            InputStream serviceIS = null;
            try {
                // Nine slots, indexed by the DRIV_DIR_* constants.
                object[] drivingDir = new object[9];
               
                // startRequest opens the document, and startQuery adds the request element with
                // type 1814 for route points and 1805 otherwise.
                ByteArrayOutputStream os = startRequest(serializer);
                startQuery(reqType.intValue() == REQUEST_DRIVING_ROUTE_POINTS ? 1814 : 1805, serializer);

                // add user input data
                serializer.startTag(8973);//loc
                // The origin is sent twice under type 1807. It goes once as address text, and once
                // as a latloncode element that carries lat and lon only when slot 0 has
                // coordinates.
                serializer.attribute(1792, 1807); //type
                serializer.text(Util.getAddressFromLoc(o_location, 0));
                serializer.endTag();
                serializer.startTag(9003);//latloncode
                serializer.attribute(1792, 1807); //type
                if (o_location[0] != null) {
                    serializer.startTag(8975);//lat
                    serializer.text(((string[])o_location[0])[0]);
                    serializer.endTag();
                    serializer.startTag(8976);//lon                    
                    serializer.text(((string[])o_location[0])[1]);
                    serializer.endTag();                                  
                }
                serializer.endTag();
                
                // City traffic requests have no destination. Every other type sends the
                // destination under type 1808 in the same two forms.
                if (reqType.intValue() != REQUEST_TRAFFIC_ALERT_CITY) {
                    serializer.startTag(8973);//destLoc.loc
                    serializer.attribute(1792, 1808); //type
                    serializer.text(Util.getAddressFromLoc(d_location, 0));
                    serializer.endTag();
                    serializer.startTag(9003);//latloncode
                    serializer.attribute(1792, 1808); //type
                    if (d_location[0] != null) {
                        serializer.startTag(8975);//lat
                        serializer.text(((string[])d_location[0])[0]);
                        serializer.endTag();
                        serializer.startTag(8976);//lon                    
                        serializer.text(((string[])d_location[0])[1]);
                        serializer.endTag();
                    }
                    serializer.endTag();
                }

                // The screen size is sent for every type except route points.
                if (reqType.intValue() != REQUEST_DRIVING_ROUTE_POINTS) {
                    serializer.startTag(8996);//components
                    serializer.attribute(1817, resX.ToString()); //resx
                    serializer.attribute(1818, resY.ToString()); //resy
                    serializer.endTag();
                }

                // The zoom level goes out for all types; traffic requests from getTrafficAlerts
                // send 4.
                serializer.stringTag(8994, magLevel.ToString());//magLevel

                // Only driving directions carry distance units, km when the metric setting is on
                // and mi otherwise, plus the language.
                if (reqType.intValue() == REQUEST_DRIVING_DIRECTIONS) {
                    serializer.startTag(8987);//meas
                    serializer.attribute(1824, RallaLin.s_rallalin.usingMetricSystem() ? "km" : "mi");//units
                    serializer.endTag();
                    serializer.startTag(9014);//locale
                    serializer.text(Util.getLanguage_string());
                    serializer.endTag();
                }

                // Route points always ask for 20 tiles in a tile element. Other types send
                // numTiles in the geoquery element.
                if (reqType.intValue() != REQUEST_DRIVING_ROUTE_POINTS) {
                    serializer.startTag(9001);//geoquery
                    serializer.attribute(1819, numTiles.ToString());//numtiles
                    serializer.endTag();
                } else {
                    serializer.startTag(9005);
                    serializer.attribute(1819,"20");//numtiles
                    serializer.endTag();
                }

                if (reqType.intValue() != REQUEST_DRIVING_ROUTE_POINTS) {
                    // The map tile version is sent until a driving-directions response sets
                    // tileVersionFetched. tileVersion() fills s_tileVersion first so the attribute
                    // has a value.
                    if (!tileVersionFetched)
                    {
                        serializer.startTag(9005);//maptile version
                        tileVersion();
                        serializer.attribute(1823, s_tileVersion);
                        serializer.endTag();
                    }

                    serializer.startTag(9008);//task
                    serializer.attribute(1792, reqType.ToString());
                    // City traffic adds a radius in miles around the origin.
                    if (reqType.intValue() == REQUEST_TRAFFIC_ALERT_CITY) {
                        serializer.startTag(8979);//radius
                        serializer.attribute(1824, "miles");
                        serializer.text(TRAFFIC_ALERT_RADIUS);
                        serializer.endTag();
                    }

                    // Traffic requests carry paging. start is the 1-based index of the first alert
                    // and count is how many to return, for example start 46 and count 45 for the
                    // bundle that begins at page 6.
                    if (reqType.intValue() == REQUEST_TRAFFIC_ALERT_CITY ||
                        reqType.intValue() == REQUEST_TRAFFIC_ALERT_ROUTE) {
                        serializer.startTag(8981); //start
                        serializer.text((string)String.valueOf(startIndex.intValue()));
                        serializer.endTag();
                        serializer.startTag(8965); //count
                        serializer.text((string)String.valueOf(maxCount.intValue()));
                        serializer.endTag();													
                    }
                    serializer.endTag();
                }

                // These calls close the query element from startQuery and the outer element from
                // startRequest, as the labels say, before the document ends.
                serializer.endTag();//geolocalsearch
                serializer.endTag();//service
                serializer.endDocument();

                // The response stream is closed in the finally block, whatever happens during
                // parsing.
                serviceIS = sendRequest(http, os);

                #region ParseAndSaveToMemory

                //temp containers
                Vector routeSegments = null; // segments (or alerts) of the task
                // Parser state. segment and desc collect one BRANCH, route collects one ROUTE,
                // place is the current origin or destination, and routeTileData is the tile data
                // of a GEOQUERY. The flags record which element is open, because text is routed by
                // the last start tag plus that context.
                object[] segment = null;
                bool hasRoute = false; // inside a task
                bool isDDOrigin = false; // origin location
                bool isDDDestination = false; // destination location
                bool hasPlace = false; // inside a geoquery
                object[] place = null; // the place to parse
                object[] route = null; // the route to parse
                object[] routeTileData = null;
                // Turns found outside a GEOQUERY become overview segments and those inside become
                // turn-view segments. Each kind keeps its own running tile number.
                Vector turns = new Vector(); // turn segments outside geoqueries
                int turnNumber = 0;
                Vector routeSectors = new Vector(); // segments inside geoqueries
                int tileSectorNumber = 0;
                // localSegment and mySegment are the open overview and turn-view segments.
                // localTurn points at whichever one is open, so TILE and BOUNDS end tags add to
                // it.
                RoadSegmentInfo localSegment = null;
                RoadSegmentInfo mySegment = null;
                RoadSegmentInfo localTurn = null;
                // Resolution attributes of the latest TILE, reused by the tile and bounds handling
                // at its end tag.
                int[] resolutionsHolder = new int[2];
                int[] boundsTemp = new int[4];
                short[] slayers = null;
                bool isTileBounds = false;
                bool isTileTurn = false;
                // defSectorUL holds the upper-left corners of the tiles inside a BOUNDS element.
                // segmentUL holds the sector coordinate strings of the current tile, and
                // continuePoints the continue-point arrays of the current segment.
                Vector defSectorUL = new Vector();
                Vector segmentUL = new Vector();
                Vector continuePoints = new Vector();
                string[] desc = new string[2];

                // tag keeps the last start tag until the next end tag resets it to -1, so text
                // that follows an end tag is ignored.
                parser.setInput(serviceIS, "UTF-8");
                int tag = -1; //the current tag name
                int numResults = 0;
                int tt;
                do {
                    tt = AbstractManager.nextHandleErrors(parser);

                    if (tt == WbxmlParser.START_TAG) {
                        tag = parser.getName();
                        switch (tag) {
                            // A ROUTE starts a new eight-slot route, with slot 0 taken from
                            // attribute 1793 and slot 1 from the id in 1807. A non-numeric id
                            // leaves both slots empty. Clearing localTurn detaches the previous
                            // route's segment.
                            case 8998://ROUTE
                                localTurn = null;
                                route = new object[8];
                                string id_str = parser.findAttributeValueString(1807);
                                int routeId = 0;
                                try {
                                    routeId = Integer.parseInt(id_str);
                                    route[0] = Integer.valueOf(parser.findAttributeValueString(1793));
                                    route[1] = new Integer(routeId);
                                } catch (System.FormatException) {
                                }
                                break;
                            // The numresults count becomes the traffic total; an absent or
                            // non-numeric value gives 0.
                            case 8990://numresults
                                string attribute_value = parser.findAttributeValueString(1799);
                                try {
                                    numResults = Integer.parseInt(attribute_value);
                                } catch (System.FormatException) {
                                    numResults = 0;
                                }
                                break;
                            // A latloncode opens a 17-slot place. Type 1807 makes it the start
                            // location and 1808 the end location, and the flags route the
                            // following lat, lon and address text into it. A place of any other
                            // type is not stored.
                            case 9003://latloncode
                                int locType = parser.getAttributeValue(0);
                                place = new object[17];
                                place[0] = new string[2];
                                if (locType == 1807) { //LOC_1
                                    isDDOrigin = true;
                                    drivingDir[DRIV_DIR_START_LOC] = place;
                                } else if (locType == 1808) { //LOC_2
                                    isDDDestination = true;
                                    drivingDir[DRIV_DIR_END_LOC] = place;
                                }
                                break;
                            // The unit attribute of the measure element becomes the distance unit;
                            // its text is handled separately below.
                            case 8987://MEAS
                                string attribute_value_units = parser.getAttributeValueString(0);
                                if (attribute_value_units == null) {
                                    break;
                                }
                                drivingDir[DRIV_DIR_DIST_UNITS] = attribute_value_units;
                                break;
                            // A GEOQUERY stores a five-slot tile-data array in slot 6 of the open
                            // route, so it must appear inside a ROUTE.
                            case 9001: //GEOQUERY
                                hasPlace = true;
                                routeTileData = new object[5];
                                routeTileData[1] = new string[2];
                                route[6] = routeTileData;
                                break;
                            // The turn type attribute creates a new segment: an overview segment
                            // outside a GEOQUERY, a turn-view segment inside one. A non-numeric
                            // type leaves both the segment and isTileTurn unchanged.
                            case 8999: //TURN
                                try {
                                    if (!hasPlace) {
                                        localSegment = new RoadSegmentInfo(Integer.parseInt(parser.getAttributeValueString(0)));
                                        localTurn = localSegment;
                                    } else {
                                        mySegment = new RoadSegmentInfo(Integer.parseInt(parser.getAttributeValueString(0)));
                                        localTurn = mySegment;
                                    }
                                    isTileTurn = true;
                                } catch (System.FormatException) {
                                }
                                break;
                            // Reads the tile resolution pair and stores any tile version the
                            // server reports. tileVersion() reads storage only while s_tileVersion
                            // is null, so the stored value is used after a restart.
                            case 9005: //TILE
                                try {
                                    resolutionsHolder[0] = Integer.parseInt(parser.findAttributeValueString(1813));
                                    resolutionsHolder[1] = Integer.parseInt(parser.findAttributeValueString(1814));
                                    string tileVersionValue = parser.findAttributeValueString(1823);
                                    if (tileVersionValue != null) {
                                        StorageManager.storeDataObject_NE(RMS_MAP_TILE_VERSION, tileVersionValue, 0);
                                    }
                                } catch (System.FormatException) {
                                }
                                break;
                            // Each sector adds its x and y strings, which are converted to shorts
                            // when the TILE ends.
                            case 9004: //SECTORS
                                segmentUL.addElement(parser.findAttributeValueString(1821));//s_x
                                segmentUL.addElement(parser.findAttributeValueString(1822));//s_y
                                break;
                            case 9000: //BOUNDS
                                isTileBounds = true;
                                break;
                            // Continue points carry resolution and sector attributes. A
                            // non-numeric attribute leaves its position at 0, and the array is
                            // still added.
                            case 9006: //continue point
                                int[] bounds = new int[4];
                                try {
                                    bounds[0] = Integer.parseInt(parser.findAttributeValueString(1813));//resx
                                    bounds[1] = Integer.parseInt(parser.findAttributeValueString(1814));//resy
                                    bounds[2] = Integer.parseInt(parser.findAttributeValueString(1821));//s_x
                                    bounds[3] = Integer.parseInt(parser.findAttributeValueString(1822));//s_y
                                } catch (System.FormatException) {
                                }
                                continuePoints.addElement(bounds);
                                bounds = null;
                                break;
                            // A TASK starts the vector that collects BRANCH entries, which become
                            // traffic alerts or route segments.
                            case 9008: //TASK
                                routeSegments = new Vector();
                                hasRoute = true;
                                break;
                            // A BRANCH outside a task is ignored. Inside a task it starts an
                            // eight-slot entry and a fresh coordinate pair.
                            case 8968: //BRANCH
                                if (!hasRoute || routeSegments == null)
                                    break;
                                segment = new object[8];
                                desc = new string[2];
                                break;
                            // Error elements are handed to checkErrorCode.
                            case 6: //error
                                AbstractManager.checkErrorCode(parser);
                                break;
                            default:
                                break;
                        }
                    }

                    // Text is routed by the last start tag. Inside a branch, the tags fill the
                    // entry's slots 0, 2, 3, 4, 5 and 6 and its coordinates. Outside a branch they
                    // fill the open place, the route, the tile data or the driving-direction
                    // summary.
                    if (tt == WbxmlParser.TEXT) {
                        string text = parser.getText();
                        switch (tag) { 
                            case 8970:
                                if (hasRoute && segment != null)
                                    segment[0] = text;
                                break;
                            // Address tags write into the current place, so they must follow a
                            // latloncode start tag.
                            case 8972:
                                place[4] = text;
                                break;
                            case 8973:
                                place[1] = text != null ? text : "";
                                break;
                            // Outside an origin or destination place, the text of tag 8974 becomes
                            // route slot 7, with Str.t[787] as fallback.
                            case 8974:
                                if (!(isDDOrigin || isDDDestination)) {
                                    route[7] = text != null ? text : Str.t[787];
                                }
                                break;
                            // Latitude text goes, in order of precedence, to the open branch, the
                            // origin or destination place, or the GEOQUERY tile data; longitude
                            // below follows the same order.
                            case 8975:
                                if (hasRoute && segment != null)
                                    desc[0] = text;
                                else if (isDDOrigin || isDDDestination)
                                    ((string[])place[0])[0] = text;
                                else if (hasPlace)
                                    ((string[])routeTileData[1])[0] = text;
                                break;
                            case 8976:
                                if (hasRoute && segment != null)
                                    desc[1] = text;
                                else if (isDDOrigin || isDDDestination)
                                    ((string[])place[0])[1] = text;
                                else if (hasPlace)
                                    ((string[])routeTileData[1])[1] = text;
                                break;
                            // Inside a task branch, tag 8980 text is the entry's slot 3; outside
                            // any place it is route slot 2.
                            case 8980:
                                if (hasRoute && segment != null)
                                    segment[3] = text;
                                else if (!(isDDOrigin || isDDDestination))
                                    route[2] = text;
                                break;
                            case 8983:
                                place[2] = text;
                                break;
                            // Measure text is the route's own distance while a ROUTE is open, and
                            // the overall distance otherwise.
                            case 8987:
                                if (route != null)
                                    route[3] = text;
                                else
                                    drivingDir[DRIV_DIR_DIST] = text;
                                break;
                            case 8995:
                                drivingDir[DRIV_DIR_TIME] = text;
                                break;
                            // Zoom text inside a GEOQUERY belongs to its tile data. Outside one it
                            // is the overall magnification, which saveDDData later puts into the
                            // route-points cache name.
                            case 8994:
                                if (hasPlace) {
                                    routeTileData[0] = text;
                                } else {
                                    drivingDir[DRIV_DIR_MAG] = text;
                                }
                                break;
                            case 9010:
                                if (hasRoute && segment != null)
                                    segment[2] = text;
                                break;
                            case 9002:
                                routeTileData[2] = text;
                                break;
                            case 9009:
                                if (hasRoute && segment != null)
                                    segment[4] = text;
                                break;
                            case 9011:
                                if (hasRoute && segment != null)
                                    segment[5] = text;
                                break;
                            case 9012:
                                if (hasRoute && segment != null)
                                    segment[6] = text;
                                break;
                            default:
                                break;
                        }
                    }
                    // End tags close the open structures and attach what was collected for them.
                    if (tt == WbxmlParser.END_TAG) { 
                        tag = parser.getName();
                        switch (tag) {
                            // A finished branch gets its coordinate pair in slot 1 and is added to
                            // the task's list.
                            case 8968: //BRANCH
                                if (hasRoute && segment != null) {
                                    segment[1] = desc;
                                    routeSegments.addElement(segment);
                                }
                                break;
                            case 9008: //TASK
                                hasRoute = false;
                                break;
                            // Closing a ROUTE moves its overview segment into turns, attaching the
                            // continue points collected so far when route points were requested.
                            // It also restarts overview tile numbering and adds the route to
                            // routes.
                            case 8998://ROUTE
                                if (localSegment != null) {
                                    if (reqType.intValue() == REQUEST_DRIVING_ROUTE_POINTS && continuePoints != null && continuePoints.size() > 0) {
                                        localSegment.continuePoints = new int[continuePoints.size()][];
                                        for (int i = 0; i < continuePoints.size(); i++) {
                                            localSegment.continuePoints[i] = (int[])continuePoints.elementAt(i);
                                        }
                                    }
                                    turns.addElement(localSegment);
                                    localSegment = null;
                                    turnNumber = 0;
                                }
                                routes.addElement(route);
                                route = null;
                                break;
                            case 9003: //latloncode
                                isDDOrigin = false;
                                isDDDestination = false;
                                break;
                            // Closing a GEOQUERY attaches the collected continue points to the
                            // turn-view segment, starts a fresh list and adds the segment to
                            // routeSectors.
                            case 9001: //GEOQUERY
                                hasPlace = false;
                                if (mySegment != null) {
                                    if (continuePoints != null && continuePoints.size() > 0) {
                                        mySegment.continuePoints = new int[continuePoints.size()][];
                                        for (int i = 0; i < continuePoints.size(); i++) {
                                            mySegment.continuePoints[i] = (int[])continuePoints.elementAt(i);
                                        }
                                    }
                                    continuePoints = new Vector();
                                    routeSectors.addElement(mySegment);
                                    mySegment = null;
                                    tileSectorNumber = 0;
                                }
                                break;
                            // Inside a TURN, the tile's sector strings become shorts, and the tile
                            // is added to the open segment under the next number of that segment's
                            // counter. Inside BOUNDS, only the tile's resolution pair is kept, as
                            // a corner.
                            case 9005: //TILE
                                if (isTileTurn) {
                                    slayers = new short[segmentUL.size()];
                                    int j = 0;
                                    for (Enumeration iter1 = segmentUL.elements(); iter1.hasMoreElements();) {
                                        if (j < slayers.Length) {
                                            slayers[j] = Short.parseShort((string)iter1.nextElement());                                        
                                            j += 1;
                                        }
                                    }
                                    segmentUL.removeAllElements();
                                    int tileNumber;
                                    if (hasPlace) {
                                        tileNumber = tileSectorNumber;
                                        tileSectorNumber += 1;
                                    } else {
                                        tileNumber = turnNumber;
                                        turnNumber += 1;
                                    }
                                    localTurn.addTile(tileNumber, resolutionsHolder, slayers);
                                } else if (isTileBounds) {
                                    int[] boundsUL = new int[2];
                                    boundsUL[0] = resolutionsHolder[0];
                                    boundsUL[1] = resolutionsHolder[1];
                                    defSectorUL.addElement(boundsUL);
                                }
                                break;
                            // Bounds span from the first to the last recorded corner, so corners
                            // (3,4), (5,6) and (7,8) give [3,4,7,8]. The corner list is then
                            // emptied for the next BOUNDS.
                            case 9000: //BOUNDS
                                int[] firstBounds = (int[])defSectorUL.firstElement();
                                int[] lastBounds = (int[])defSectorUL.lastElement();
                                boundsTemp[0] = firstBounds[0];
                                boundsTemp[1] = firstBounds[1];
                                boundsTemp[2] = lastBounds[0];
                                boundsTemp[3] = lastBounds[1];
                                localTurn.addSegmentBounds(boundsTemp);
                                defSectorUL.removeAllElements();
                                isTileBounds = false;
                                break;
                            case 8999: //TURN
                                isTileTurn = false;
                                break;
                            default:
                                break;
                        }
                        // Reset so that text after an end tag is not credited to the previous
                        // element.
                        tag = -1;
                    } 
                } while (tt != WbxmlParser.END_DOCUMENT);

                // Both point vectors are stored for every request type.
                drivingDir[DRIV_DIR_OVERVIEW_POINTS] = turns;
                drivingDir[DRIV_DIR_TURNVIEW_POINTS] = routeSectors;

                // Route points are cached by start, destination and current zoom and handed on
                // through getfetchedRoutePoints. An answer with no overview segment returns the
                // ticket with status 1 and skips the status-0 return below.
                if (reqType.intValue() == REQUEST_DRIVING_ROUTE_POINTS) {
                    object[] toBeAdded1 = new object[turns.size()];
                    if (toBeAdded1.Length > 0){
                        turns.CopyTo(toBeAdded1);
                        saveRoutePointsInCache(o_location, d_location, toBeAdded1);
                        fetchedRoutePoints = toBeAdded1;   
                    } else {
                        returnTicket(ticket, 1, null);
                        return;
                    }
                } else if (reqType.intValue() == REQUEST_DRIVING_DIRECTIONS) {
                    // Directions keep their routes array, stay in memory for getDrivingDirection
                    // and are written to storage by saveDDData.
                    object[] toBeAdded = new object[routes.size()];
                    if (toBeAdded.Length > 0) {
                        routes.CopyTo(toBeAdded);
                    }
                    drivingDir[DRIV_DIR_ROAD_SEG] = toBeAdded;
                    m_memoryDrivingDirections = drivingDir;
                    
                    // drivingDir always has nine slots, so any successful directions response
                    // stops the tile version from being sent again.
                    if (drivingDir.Length > 0) {
                        tileVersionFetched = true;
                    }

                    saveDDData(drivingDir, true);
                    // The start and destination places are written into slots 0 and 1 of the panel
                    // controller's state data. A place with no name and no address gets Str.t[787]
                    // as its name.
                    object[] data = (object[]) PanelController.smGetStateData();
                    object[] tempO = (object[])drivingDir[DRIV_DIR_START_LOC];
                    object[] tempD = (object[])drivingDir[DRIV_DIR_END_LOC];
                    if (tempO[5] == null && tempO[1] == null && tempO[2] == null && tempO[3] == null &&
                        tempO[4] == null) {
                        tempO[5] = Str.t[787];                                        
                    } 
                    if (tempD[5] == null && tempD[1] == null && tempD[2] == null && tempD[3] == null &&
                        tempD[4] == null) {
                        tempD[5] = Str.t[787];
                    }
                    
                    data[0] = tempO;
                    data[1] = tempD;
                    PanelController.smSetStateData(data);
                } else if (reqType.intValue() == REQUEST_TRAFFIC_ALERT_CITY ||
                           reqType.intValue() == REQUEST_TRAFFIC_ALERT_ROUTE) {
                    // Traffic results replace the cached alerts along with their origin,
                    // destination, time and server total. The start page comes from the start
                    // index: index 46 with nine alerts per page gives 46 / 9 + 1 = 6.
                    m_trf_current = routeSegments;
                    m_trf_timestamp = javaNet.lang.System.currentTimeMillis();
                    m_trf_start_latlon = (string[]) o_location[0];
                    if (reqType.intValue() == REQUEST_TRAFFIC_ALERT_ROUTE) {
                        m_trf_dest_latlon = (string[])d_location[0];
                    }
                    m_trf_startPage = startIndex.intValue() / TRAFFIC_MAX_PER_PAGE + 1;
                    m_trf_total = numResults;
                    try {
                        // The server time is read from the response's time text, and anything
                        // non-numeric stores 0.
                        m_trf_server_time = Long.parseLong((string)drivingDir[DRIV_DIR_TIME]);
                    } catch (System.FormatException){
                        m_trf_server_time = 0;
                    }

                    updateRMSCache(RMS_TRAFFIC_ALERTS);
                }
                // The ticket is returned with status 0 only after every cache for this request
                // type has been updated.
                returnTicket(ticket, 0, null);
                #endregion
            } catch (CommunicationException e) {
                // A failed traffic request still stores an empty list with the current time and
                // coordinates before the exception is rethrown. getTrafficAlerts then returns that
                // empty list for page 1 of the same origin for five minutes instead of asking
                // again.
                if (reqType.intValue() == REQUEST_TRAFFIC_ALERT_CITY || reqType.intValue() == REQUEST_TRAFFIC_ALERT_ROUTE) {
                    m_trf_current = new Vector();
                    m_trf_timestamp = javaNet.lang.System.currentTimeMillis();
                    m_trf_start_latlon = (string[])o_location[0];
                    if (reqType.intValue() == REQUEST_TRAFFIC_ALERT_ROUTE) {
                        m_trf_dest_latlon = (string[])d_location[0];
                    }
                    m_trf_startPage = 1;
                    m_trf_total = 0;
                    m_trf_server_time = 0;
                    updateRMSCache(RMS_TRAFFIC_ALERTS);
                }
                throw e;
            } finally {
                if (serviceIS != null) {
                    try {
                        serviceIS.close();
                    } catch (System.IO.IOException) {}
                }
            }
        }

        /// <summary>
        /// Reads the cached tile version, falling back to the default version.
        /// </summary>
        public static void tileVersion() {
            // The version is looked up once per run: first the in-memory value, then the stored
            // server value, then "3.54".
            if (s_tileVersion == null) {
                s_tileVersion = (string)StorageManager.getDataObject_NE(RMS_MAP_TILE_VERSION);
                if(s_tileVersion == null) {
                    s_tileVersion = "3.54";
                }
            }
        }
        /// <summary>
        /// Caller of _getDrvDirTAlertsDrvRoutePoints(0). Extracts the driving directions from memory.
        /// </summary>
        public virtual object[] getDrivingDirection(Ticket ticket, object[] o_location, object[] d_location, string country, int resX, int resY, int magLevel, int numTiles) {
            // Requests are keyed by the two address strings from Util.getAddressFromLoc with
            // argument 80. A different pair, or no directions in memory, stores the new pair,
            // queues a job and returns null, and the caller reads again after the ticket returns.
            // The same pair returns the kept directions at once.
            if (!Util.getAddressFromLoc(o_location, 80).Equals(m_memoryStartCSZ) || !Util.getAddressFromLoc(d_location, 80).Equals(m_memoryDestinationCSZ) || m_memoryDrivingDirections == null) {
                m_memoryStartCSZ = Util.getAddressFromLoc(o_location, 80);
                m_memoryDestinationCSZ = Util.getAddressFromLoc(d_location, 80);
                m_memoryDrivingDirections = null;
                addJobToQueue(ticket, this, METHOD_GETDRIVINGDIR, new object[] { o_location, d_location, country, new Integer(resX),
                                                          new Integer(resY), new Integer(magLevel),
                                                          new Integer(numTiles), new Integer(REQUEST_DRIVING_DIRECTIONS) });
            } else {
                return m_memoryDrivingDirections;
            }
            return null;
        }

        /// <summary>
        /// Caller of _getDrvDirTAlertsDrvRoutePoints(4). Extracts the driving route points.
        /// </summary>
        public virtual void getDrivingRoutePoints(Ticket ticket, object[] origLoc, object[] destLoc, int zoomLevel) {
            // Queues a route-points job. The result arrives through getfetchedRoutePoints and the
            // route-points cache rather than as a return value.
            addJobToQueue(ticket, this, METHOD_GETDRIVINGROUTEPOINTS, new object[] { origLoc, destLoc, RallaLin.s_rallalin_intl,
                                                                  new Integer(zoomLevel),
                                                                  new Integer(REQUEST_DRIVING_ROUTE_POINTS) });
        }

        /// <summary>
        /// Returns the cached geocoding results for the given cell id, coordinates or address,
        /// or queues a geocoding request to the server.
        /// </summary>
        public virtual object[] getGeoCoordinates(Ticket ticket, string csz, string street, string country,
                                                  string[] latlon, string[] cellID) {
            // A null input clears its own stored key, so a cached result can no longer be matched
            // through that kind of key.
            if (cellID == null) {
                m_cachedCellID = null;
            }
            if (latlon == null) {
                m_cachedGeoLatLon = null;
            }
            if (csz == null) {
                m_cachedGetGeoCSZ = null;
            }
            // A hit needs stored results plus a matching key: the same cell id (all four parts),
            // the same lat and lon, or the same csz. The cell id and lat/lon arrays must have at
            // least four and two entries.
            if (((cellID != null && cellID.Length != 0 && m_cachedCellID != null && m_cachedCellID.Length != 0 && cellID[0].Equals(m_cachedCellID[0]) && cellID[1].Equals(m_cachedCellID[1]) && cellID[2].Equals(m_cachedCellID[2]) && cellID[3].Equals(m_cachedCellID[3])) ||
                (latlon != null && latlon.Length != 0 && m_cachedGeoLatLon != null && m_cachedGeoLatLon.Length != 0 && latlon[0].Equals(m_cachedGeoLatLon[0]) && latlon[1].Equals(m_cachedGeoLatLon[1])) ||
                 ((csz != null) && (m_cachedGetGeoCSZ != null && csz.Equals(m_cachedGetGeoCSZ)))) &&
                m_cachedGeoCoords != null) {
                return m_cachedGeoCoords;
            } else {
                // On a miss, the results are cleared and all three keys replaced before the job is
                // queued, with bit 1024 of the ticket flags cleared first. The caller gets an
                // empty array meaning pending and reads again after the ticket returns.
                m_cachedGeoCoords = null;
                m_cachedGeoLatLon = latlon;
                m_cachedCellID = cellID;
                m_cachedGetGeoCSZ = csz;
                if (ticket != null)
                    ticket.flags = ticket.flags & ~1024;
                addJobToQueue(ticket, this, METHOD_GETGEOCOORDS, new object[] { csz, street, country, latlon, cellID });
            }

            return new object[0];
        }

        /// <summary>
        /// Sends a ZONETAG query or submit packet to the server.
        /// </summary>
        public virtual bool forceCellIDJob(bool query, Ticket pTicket, bool pOverrideLegalActive){
            // Picks a cell-id query ticket or a submit ticket. Either getter returns null when
            // nothing can be sent; then nothing is queued and false is returned.
            Ticket t;
            if (query)
                t = getBeaconDBQueryTicket(pTicket, pOverrideLegalActive);
            else
                t = getBeaconDBSubmitTicket();
            if (t != null)
                WorkerThread.queueForegroundJob(t);
            return (t != null);
        }

        /// <summary>
        /// Sets the search location
        /// 
        /// @param location Location array to be set
        /// </summary>
        public static bool setSearchLocation(object[] location) {
            // If no address field, fill it in with an empty string
            if (location != null && location[1] == null) {
                location[1] = "";
            }
            // Setting the same array again does nothing and returns false. A new location becomes
            // the static search location and goes to the head of the recent list unless its name
            // is Str.t[1036]. Both are then stored and LOCATION_CHANGED is set; location must not
            // be null here.
            if (location != s_searchLocation) { // Are we resetting to the same location?
                s_searchLocation = location;
                if (location[5] != null && !location[5].Equals(Str.t[1036])) {
                    updateCacheArray(location, s_lruLocations, 0, true);
                }

                updateRMSCacheStatic(RMS_LRU_LOCATION);
                updateRMSCacheStatic(RMS_LAST_LOCATION);
                locationChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the last GPS position and names it Str.t[787]; location must not be null. With
        /// cell tracking supported and enabled, the position also goes to trackCellData, which can
        /// pair it with the current cell id for upload. The position is written to storage only
        /// when save is true.
        /// </summary>
        public static void setLastKnownGPSPosition(object[] location, bool save) {
            s_lastKnownGPSLocation = location;
            s_lastKnownGPSLocation[5] = Str.t[787];
            
            if (CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && CELL_DATA_TRACKING_ENABLED){
                LocalManager.trackCellData(location, false, null, false);
            }

            if (location != null)
            {
                // save the last-known GPS location when it changes
                if (save) { StorageManager.storeDataObject_NE(RMS_LAST_KNOWN_GPS_LOCATION, s_lastKnownGPSLocation, 0); }
            }
        }
        /// <summary>
        /// Gets the map tile type
        /// </summary>
        public static int getMapTilesType() {
            // The map state accessors load it lazily on first use through initMapState.
            if (!s_mapStateInitialized) {
                initMapState();
            }
            return ((Integer)s_mapState[MAP_LAST_STATE_TILE_TYPE]).intValue();
        }
        /// <summary>
        /// Gets the zoom of the map
        /// </summary>
        public static int getMapZoom(){
            if (!s_mapStateInitialized) {
                initMapState();
            }
            return ((Integer)s_mapState[MAP_LAST_STATE_ZOOM]).intValue();
        }
        /// <summary>
        /// Gets the last state of the map
        /// </summary>
        public static object[] getMapState() {
            if (!s_mapStateInitialized) {
                initMapState();
            }
            return s_mapState;
        }
        /// <summary>
        /// Sets the map tile type
        /// </summary>
        public static void setMapTilesType(int type) {
            if (!s_mapStateInitialized) {
                initMapState();
            }
            // Stores only when the value changes, so repeated calls with the same value write
            // nothing.
            if (type != ((Integer)s_mapState[MAP_LAST_STATE_TILE_TYPE]).intValue()) {
                s_mapState[MAP_LAST_STATE_TILE_TYPE] = new Integer(type);
                storeMapState(s_mapState);
            }
        }
        /// <summary>
        /// Sets the zoom level of the map
        /// </summary>
        public static void setMapZoom(int zoom) {
            if (!s_mapStateInitialized) {
                initMapState();
            }
            if (zoom != ((Integer)s_mapState[MAP_LAST_STATE_ZOOM]).intValue()) {
                s_mapState[MAP_LAST_STATE_ZOOM] = new Integer(zoom);
                storeMapState(s_mapState);
            }
        }
        /// <summary>
        /// Stores the map state
        /// </summary>
        public static void storeMapState(object[] mapState) {
            // Replaces the in-memory state with the given array and writes it to the cache store.
            s_mapState = mapState;
            StorageManager.storeCacheObject_NE(RMS_MAP_STATE, mapState, 4);
        }
        /// <summary>
        /// Deletes the map state
        /// </summary>
        public static void deleteMapState() {
            // After the delete, the next accessor rebuilds the default state.
            StorageManager.deleteCacheObject_NE(RMS_MAP_STATE);
            s_mapStateInitialized = false;
            s_mapState = null;
        }
        private static object[] s_mapState;
        private static bool s_mapStateInitialized = false;
        /// <summary>
        /// Initializes the current map state
        /// Initially without center, zoom 3 and tile type 0
        /// </summary>
        private static void initMapState() {
            // Falls back to no center, zoom 3 and tile type 0, and writes that default back at
            // once.
            s_mapState = (object[])StorageManager.getCacheObject_NE(RMS_MAP_STATE);
            if (s_mapState == null) {
                s_mapState = new object[4];
                s_mapState[MAP_LAST_STATE_LAT] = null;
                s_mapState[MAP_LAST_STATE_LON] = null;
                s_mapState[MAP_LAST_STATE_ZOOM] = new Integer(3);
                s_mapState[MAP_LAST_STATE_TILE_TYPE] = new Integer(0);
                storeMapState(s_mapState);
            }
            s_mapStateInitialized = true;
        }

        /// <summary>
        /// Gets the Last Known GPS Position
        /// 
        /// @return The the location of the device
        /// </summary>
        public static object[] getLastKnownGPSPosition() {
            return s_lastKnownGPSLocation;
        }

        /// <summary>
        /// Returns the last GPS position when automatic GPS is on, otherwise the search location.
        /// If no search location is loaded yet, constructing a throwaway LocalManager runs init,
        /// which fills the static field from storage or configuration.
        /// </summary>
        public static object[] getOneSearchLocation(){
            if (IsAutomaticGPSState())
                return s_lastKnownGPSLocation;
            else{
                if (s_searchLocation == null)
                    new LocalManager();
                return s_searchLocation;
            }

        }

        /// <summary>
        /// Called to see what is the button the user has pressed in Local Search Page
        /// If user has pressed "my location", shall return true - otherwise returns false
        /// </summary>
        public static bool IsAutomaticGPSState() {
            // Read from storage once per run; an absent or non-Boolean value means off.
            if (!s_AutomaticGPSInitialized) {
                object objJNI = StorageManager.getDataObject_NE(RMS_AUTOMATIC_GPS_LOCATION);
                if ((objJNI != null) && (objJNI is Boolean)) {
                    s_AutomaticGPS = ((Boolean)objJNI).booleanValue();
                } else {
                    s_AutomaticGPS = false;
                }
                s_AutomaticGPSInitialized = true;
            }
            return s_AutomaticGPS;
        }

        private static bool s_AutomaticGPS = false;
        private static bool s_AutomaticGPSInitialized = false;

        /// <summary>
        /// Stores the "automatic gps" state, so that the last known GPS location
        /// is used (or not) as the search location.
        /// </summary>
        public static void setAutomaticGPSState(bool automaticGPSState) {
            // Memory and storage are written together, so IsAutomaticGPSState returns this value
            // whether or not it has loaded yet.
            s_AutomaticGPS = automaticGPSState;
            StorageManager.storeDataObject_NE(RMS_AUTOMATIC_GPS_LOCATION, s_AutomaticGPS ? Boolean.TRUE : Boolean.FALSE, 0);
        }

        /// <summary>
        /// Called from locallandingpage when pressing back, or pressing search
        /// </summary>
        public static void switchOffGPS() {
            // Acts only where GPS is supported and allowed. It turns automatic GPS off and, when
            // an instance exists, drops all observers and calls Bufor.deregister for that
            // instance.
            if (PhoneConstants.SupportsGPS && useGPS()) {

                setAutomaticGPSState(false);
                LocalManager l = LocalManager.getInstance(false);
                if (l != null) {
                    l.m_GPSPositionObservers.removeAllElements();
                    Bufor.deregister(l);
                }
            }
        }

        /// <summary>
        /// Called when recently-used or find-a-city results selected
        /// </summary>
        public virtual void updateLRU(object[] location) {
            // Locations with flag bit 2 in slot 9, which validLocationUpdated sets for GPS
            // positions, are not stored. Otherwise only the recent list is written; the location
            // itself is not added here.
            if (location[9] != null && (((Integer) location[9]).intValue() & 2) != 0) {
                return;
            }
            updateRMSCacheStatic(RMS_LRU_LOCATION);
        }

        /// <summary>
        /// Called from LP Saved Routes List
        /// gets current route
        /// @return the current route array
        /// </summary>
        public virtual object[] getCurrentRoute(){
            // Falls back to the first saved route and remembers it; returns null when there are no
            // saved routes.
            if (m_currentRoute == null) {
                if (m_cachedRoutes == null || m_cachedRoutes.Length == 0) {
                    return null;
                } else {
                    m_currentRoute = (object[])m_cachedRoutes[0];
                }
            }
            return m_currentRoute;
        }

        /// <summary>
        /// Called from saved routes list in LP
        /// sets current routes
        /// @param array route - The current route selected
        /// @return True if the route was updated, false otherwise.
        /// </summary>
        public virtual bool setCurrentRoute(object[] route){
            // A valid route that differs from the current one is stored, and true is returned.
            // Null deletes the stored route, and other invalid routes change nothing.
            if (isRouteValid(route)) {
                if (route != null && m_currentRoute != route) {
                    m_currentRoute = route;
                    updateRMSCache(RMS_LAST_ROUTE);
                    return true;
                }
            } else if (route == null) {
                StorageManager.deleteDataObject_NE(RMS_LAST_ROUTE);
                m_currentRoute = null;
            }
            return false;
        }

        /// <summary>
        /// Frees memory resources
        /// 
        /// @param flags The memory to be freed
        /// </summary>
        public override void freeResources(int flags) {
            // Each flag present in the argument clears one cache. Freeing traffic alerts also
            // clears the timestamp and coordinates, which makes getTrafficAlerts read the stored
            // alerts back from storage.
            if ((flags & FREE_SAVED_ROUTES) > 0) {
                m_cachedRoutes = null;
            }
            if ((flags & FREE_TRAFFIC_ALERTS) > 0) {
                m_trf_current = null;
                m_trf_start_latlon = null;
                m_trf_dest_latlon = null;
                m_trf_timestamp = 0;
            }
            if ((flags & FREE_MAP) > 0) {
                m_memoryDrivingDirections = null;
            }
            if ((flags & FREE_SAVEDLOCATIONS) > 0) {
                m_cachedSavedLocations = null;
            }
            if ((flags & FREE_ADDEDTOPCITIES) > 0) {
                m_cachedAddedTopCities = null;
            }
        }

        /// <summary>
        /// Route points from the last route-points response, waiting to be taken by one call to
        /// getfetchedRoutePoints.
        /// </summary>
        static volatile object[] fetchedRoutePoints = null;

        /// <summary>
        /// return the fetched route points to be saved in the MapState
        /// @return      Vector      vector containing the route points in Tile Coordinate
        /// </summary>
        public static Vector getfetchedRoutePoints() {
            // Copies the points into a Vector and clears the field, so a second call returns an
            // empty Vector until the next response arrives. Running out of memory also yields an
            // empty Vector.
            Vector result = new Vector();
            try {
                if (fetchedRoutePoints != null) {
                    for (int i = 0; i < fetchedRoutePoints.Length; i++) {
                        result.addElement(fetchedRoutePoints[i]);
                    }
                }
                fetchedRoutePoints = null;
            } catch (System.OutOfMemoryException) {
                result = new Vector();
            }
            return result;
        }

        /// <summary>
        /// Builds the cache name of route points or driving directions data.
        /// 
        /// @param isRoute     true for route points, false for driving directions
        /// @param zoom        zoom level of the route points
        /// @param startLocation   the start location
        /// @param destinationLocation     the destination location
        /// </summary>
        public static string getFileNameForRouteData(bool isRoute, string zoom, object[] startLocation, object[] destinationLocation) {
            // The name joins the start and destination address strings from Util.getAddressFromLoc
            // with argument 112. If those strings are "A" and "B", route points at zoom "5" give
            // "routepoints_AB5" and directions give "dd_AB".
            StringBuffer result = new StringBuffer();
            StringBuffer concat = new StringBuffer((String)Util.getAddressFromLoc(startLocation, 112));
            concat.append(Util.getAddressFromLoc(destinationLocation, 112));
            if (isRoute) {
                result.append("routepoints_").append(concat.ToString()).append(zoom);
            } else {
                result.append("dd_").append(concat.ToString());
            }
            return result.ToString();
        }

        public virtual bool saveRoutePointsInCache(object[] startLocation, object[] destinationLocation, object[] data) {
            // The cache is keyed by the map's current zoom.
            return StorageManager.storeCacheObject_NE(getFileNameForRouteData(true, "" + GeoMap.getZoom(), startLocation, destinationLocation), data, 1, (byte)0);
        }

        public virtual object getDDDataFromCache(bool isRoutePoints, object[] startLocation, object[] destinationLocation) {
            // Route points are looked up by the current zoom, while driving directions ignore
            // zoom.
            return StorageManager.getCacheObject_NE(getFileNameForRouteData(isRoutePoints, isRoutePoints ? "" + GeoMap.getZoom() : null, startLocation, destinationLocation));
        }

        /// <summary>
        /// Stores the overview points under the route-points name built from the response's
        /// magnification text, so getDDDataFromCache finds them only when GeoMap's zoom prints the
        /// same. It stores the whole directions array under the directions name and returns that
        /// second store's result.
        /// </summary>
        public virtual bool saveDDData(object[] data, bool isDD) {
            object[] obj = new object[((Vector)data[DRIV_DIR_OVERVIEW_POINTS]).size()];
            ((Vector)data[DRIV_DIR_OVERVIEW_POINTS]).CopyTo(obj);
            StorageManager.storeCacheObject_NE(
                getFileNameForRouteData(true, (string)data[DRIV_DIR_MAG], (object[])data[DRIV_DIR_START_LOC], (object[])data[DRIV_DIR_END_LOC]),
                obj,
                1, (byte)0);
            return StorageManager.storeCacheObject_NE(
                getFileNameForRouteData(false, null, (object[])data[DRIV_DIR_START_LOC], (object[])data[DRIV_DIR_END_LOC]),
                data, 
                1, (byte)0);
        }

        /// <summary>
        /// Saved and recent locations are requested together, at most once every 24 hours and only
        /// while logged in, unless updateWoTest skips the wait. My city and the default location
        /// are requested whenever asked for. The stored saved locations are returned at once,
        /// possibly stale or null, and the job's result replaces them later.
        /// </summary>
        public virtual object getUserLocations(Ticket ticket, bool getSavedLocations, bool getMyCity, bool getMyDefaultLocation, bool updateWoTest) {
            Boolean myCityToSend = new Boolean(getMyCity);
            Boolean myDefaultToSend = new Boolean(getMyDefaultLocation);
            Boolean savedToSend = Boolean.FALSE;
            Boolean recentToSend = Boolean.FALSE;
            if (getSavedLocations) {
                // On the first call in a session the last fetch time is read from storage. An
                // absent value throws on unboxing, is caught, and leaves -1, which makes the
                // 24-hour check pass.
                if (!updateWoTest && m_lastSavedLocationsRequest == -1) { // Haven't requested in this session
                    try {
                        m_lastSavedLocationsRequest = ((Long)StorageManager.getDataObject_NE(RMS_SAVED_LOCATIONS_TIME)).longValue();
                    } catch (System.NullReferenceException) {}
                }
                if (RallaLin.loggedIn()) {
                    if (updateWoTest || javaNet.lang.System.currentTimeMillis() - m_lastSavedLocationsRequest > TIME_DIFF_SAVED_LOCATIONS) {
                        isFetchingSavedLocations = true;
                        savedToSend = Boolean.TRUE;
                        recentToSend = Boolean.TRUE;
                    }
                }
            }
            if (myDefaultToSend.booleanValue() || myCityToSend.booleanValue() || savedToSend.booleanValue() || recentToSend.booleanValue()) {
                if (ticket != null) {
                    ticket.flags &= ~1024;
                }
                // Queued as a non-cancelable job with the arguments in the order my city, default,
                // saved, recent; __addServiceRequestGetUserLocations reads them by position.
                addNonCancelableJob(this, ticket, METHOD_GETUSERLOCATIONS,
                                    new object[] { myCityToSend, myDefaultToSend, savedToSend, recentToSend });
            }
            return StorageManager.getDataObject_NE(RMS_SAVED_LOCATIONS);
        }

        /// <summary>
        /// Adds a saved location item and updates the cache
        /// 
        /// @param loc Location item to be saved
        /// @param ticket Ticket to be processed
        /// </summary>
        public virtual void addSavedLocation(object[] loc, Ticket ticket, string newName, bool isSaveMyCity) {
            // Runs under lock(this), like the other saved-location edits, so the cached array is
            // replaced as one step. Saving my city only sends the update job and leaves the local
            // list alone.
            lock(this) {
                if (ticket != null) {
                    ticket.flags &= ~1024;
                }
                if (isSaveMyCity) { addNonCancelableJob(this, ticket, METHOD_UPDATESAVEDLOCATION, new object[] { loc, newName, new Boolean(isSaveMyCity) }); return; }
                if (m_cachedSavedLocations == null) {
                    m_cachedSavedLocations = (object[])StorageManager.getDataObject_NE(RMS_SAVED_LOCATIONS);
                    if (m_cachedSavedLocations == null) {
                        m_cachedSavedLocations = new object[0];
                    }
                }
                // Any existing entry for the same place is removed first, so saving it again moves
                // it to the top. That entry is also recorded in m_lastRemovedLocations.
                removeSavedLocationFromArray(loc);
                // The new list holds the new entry plus up to 19 old ones: 3 stored entries give
                // 4, and 25 stored entries give 20, the oldest six falling off.
                int objectLocationToSendLength = m_cachedSavedLocations.Length;
                // Only save the first 20
                if (objectLocationToSendLength > 19) {
                    objectLocationToSendLength = 20;
                } else {
                    objectLocationToSendLength += 1;
                }
                object[] objectLocationToSend = new object[objectLocationToSendLength];
                if (objectLocationToSendLength > 0) {
                    javaNet.lang.System.arraycopy(m_cachedSavedLocations, 0, objectLocationToSend, 1, objectLocationToSendLength-1);
                }
                // A rename sends the update job and stores a copy of the 17-slot location with
                // slot 5 replaced by the new name, so loc needs all 17 slots. A new location is
                // stored as the given array itself.
                if (newName != null) {
                    addNonCancelableJob(this, ticket, METHOD_UPDATESAVEDLOCATION,
                                        new object[] { loc, newName, new Boolean(isSaveMyCity) });
                    objectLocationToSend[0] = new object[17];
                    for (int i = 0; i < 17; i++) {
                        if (i != 5) {
                            ((object[])objectLocationToSend[0])[i] = loc[i];
                        } else {
                            ((object[])objectLocationToSend[0])[i] = newName;
                        }
                    }
                } else { // new location
                    addNonCancelableJob(this, ticket, METHOD_ADDSAVEDLOCATION,
                                        new object[] { loc, null, null });
                    objectLocationToSend[0] = loc;
                }
                m_cachedSavedLocations = objectLocationToSend;
                updateRMSCache(RMS_SAVED_LOCATIONS);
            }
        }

        /// <summary>
        /// Gets the cached saved routes. If no cached saved routes, 
        /// extracts from local cache. Sends request to server for most
        /// updated saved results.
        /// </summary>
        public virtual object[] getSavedRoutes(Ticket ticket) {
            // Routes are refreshed only when both the last completed fetch and the last queued
            // fetch are more than a day old. A refresh clears the cache and returns null, and the
            // routes arrive when the job completes. Otherwise the cached routes are returned, or
            // null when there are none or the user is not logged in.
            if (m_lastSavedRoutesRequest == -1) { // Haven't requested in this session
                try {
                    m_lastSavedRoutesRequest = ((Long)StorageManager.getDataObject_NE(RMS_SAVED_ROUTES_TIME)).longValue();
                } catch (System.NullReferenceException) {
                }
            }
            if (m_cachedRoutes == null) {
                m_cachedRoutes = (object[])StorageManager.getDataObject_NE(RMS_SAVED_ROUTES);
            }
            if (RallaLin.loggedIn()) {
                if (javaNet.lang.System.currentTimeMillis() - m_lastSavedRoutesRequest > LocalManager.TIME_DIFF_SAVED_LOCATIONS &&
                    javaNet.lang.System.currentTimeMillis() - m_lastAddedRequest > LocalManager.TIME_DIFF_SAVED_LOCATIONS) {
                    if (ticket != null) {
                        ticket.flags &= ~1024;
                    }
                    m_lastAddedRequest = javaNet.lang.System.currentTimeMillis();
                    setIsFetchingSavedRoutes(true);
                    addNonCancelableJob(this, ticket, METHOD_GETSAVEDROUTES, null);
                    m_cachedRoutes = null;
                    return null;
                } else {
                    if (m_cachedRoutes != null && m_cachedRoutes.Length > 0) {
                        setIsFetchingSavedRoutes(false);
                        return m_cachedRoutes;
                    } else {
                        return null;
                    }
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// Sends one remove command that lists every route name. A CommunicationException hands
        /// over to retryToDeleteSavedRoutes, which may queue another attempt or throw, while IO
        /// errors propagate. Only after a clean answer are the retry count and error flag reset and
        /// the names cleared from the pending-removal list.
        /// </summary>
        private void _removeSavedRoutes(Ticket ticket, string[] routes, WbxmlSerializer serializer, WbxmlParser parser, YHttp http) {
            bool throwException = false;
            InputStream serviceIS = null;
            try {
                ByteArrayOutputStream os = startRequest(serializer);
                startQuery(1792, serializer);
                serializer.startTag(8962); //pd
                serializer.startTag(8963); //command
                serializer.attribute(1792, 1820); //action
                serializer.startTag(8990);
                for (int i = 0; i < routes.Length; i++) {
                    serializer.startTag(8968); //plocation
                    serializer.startTag(8970); //name
                    serializer.text(routes[i]);
                    serializer.endTag();
                    serializer.endTag();
                }
                serializer.endTag();
                serializer.endTag();
                serializer.endTag();
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();

                serviceIS = sendRequest(http, os);
                parser.setInput(serviceIS, "UTF-8");

                // Reads until an error element or the end of the document; checkErrorCode handles
                // any error element.
                bool done = false;
                while (!done) {
                    int status = AbstractManager.nextHandleErrors(parser);
                    if (status == WbxmlParser.START_TAG) {
                        int tag = parser.getName();
                        if (tag == 6) { // error tag
                            done = true;
                            AbstractManager.checkErrorCode(parser);
                        }
                    }
                    if (status == WbxmlParser.END_DOCUMENT) {
                        done = true;
                    }
                }
            } catch (System.IO.IOException e) {
                throw e;
            } catch (CommunicationException) {
                throwException = true;
                retryToDeleteSavedRoutes(routes);
            } finally {
                if (serviceIS != null) {
                    try {
                        serviceIS.close();
                    } catch (System.IO.IOException) {}
                }
            }

            if (throwException != true) {
                retriesToDeleteSavedRoutes = 0;
                errorSavedRoutesShown = false;
                deleteRemovedSavedRoutes(routes);
            }
        }

        /// <summary>
        /// Up to three retries are queued on a user ticket. Trace: failures 1 to 3 each queue a
        /// retry, failure 4 sets errorSavedRoutesShown and throws a CommunicationException, and
        /// failure 5 puts the routes back into the cached list through undeleteSavedRoutes.
        /// </summary>
        private void retryToDeleteSavedRoutes(string[] routes) {
            if (retriesToDeleteSavedRoutes < MAX_RETRY) {
                addNonCancelableJob(this, Ticket.getUserTicket(2), METHOD_REMOVESAVEDROUTES,
                                    new object[] { routes });
                retriesToDeleteSavedRoutes++;
            } else {
                if (errorSavedRoutesShown != true) {
                    errorSavedRoutesShown = true;
                    throw new CommunicationException("delete saved location", 4);
                } else {
                    undeleteSavedRoutes(routes);
                }
            }
        }

        /// <summary>
        /// Collects locally removed routes so they can be restored if the server deletion keeps
        /// failing.
        /// </summary>
        private void addToRemovedSavedRoutes(object[] routes) {
            if (m_lastRemovedRoutes == null) {
                m_lastRemovedRoutes = new Vector();
            }

            for (int i = 0; i < routes.Length; i++) {
                m_lastRemovedRoutes.addElement(routes[i]);
            }
        }

        /// <summary>
        /// Builds a new pending-removal list. For each deleted name that matches no pending entry
        /// ignoring case, the pending entry at that name's index is kept; a null pending entry
        /// counts as a match. Any exception leaves the list unchanged.
        /// </summary>
        private void deleteRemovedSavedRoutes(string[] routes) {
            try {
                if (m_lastRemovedRoutes == null) {
                    return;
                }
                Vector temp = new Vector();
                object[] curLastRemoved;
                for (int i = 0; i < routes.Length; i++) {
                    bool found = false;
                    for (int j = 0; j < m_lastRemovedRoutes.size(); j++) {
                        curLastRemoved = (object[])m_lastRemovedRoutes.elementAt(j);
                        if (curLastRemoved == null){
                            found = true;
                            break;
                        }
                        if (((string)curLastRemoved[SVR_NAME]).ToUpper().Equals(WMUtils.SafeToUpper(routes[i]))) {
                            found = true;
                            break;
                        }
                    }

                    if (!found) {
                        temp.addElement(m_lastRemovedRoutes.elementAt(i));
                    }
                }

                m_lastRemovedRoutes = temp;
            } catch (System.Exception) {
            }
        }

        /// <summary>
        /// Splits the pending removals into those named in routes, compared ignoring case, and the
        /// rest. Named ones are appended to the end of the cached routes, which are stored, and the
        /// rest stay pending. A null routes argument empties the pending list and restores nothing.
        /// User ticket 23 is returned with status 0 in every case.
        /// </summary>
        private void undeleteSavedRoutes(string[] routes) {
            lock(this) {
                Vector removedPackageArray = new Vector();
                Vector newLastRemovedLocations = new Vector(m_lastRemovedRoutes.size());
                if (routes != null) {
                    for (int i = 0; i < m_lastRemovedRoutes.size(); i++) {
                        bool found = false;
                        for (int j = 0; j < routes.Length; j++) {
                            object[] curLastRemoved = (object[])m_lastRemovedRoutes.elementAt(i);
                            if (routes[j] != null && routes[j].ToUpper().Equals(WMUtils.SafeToUpper((string)curLastRemoved[SVR_NAME]))) {
                                found = true;
                                break;
                            }
                        }
                        if (found) {
                            removedPackageArray.addElement(m_lastRemovedRoutes.elementAt(i));
                        } else {
                            newLastRemovedLocations.addElement(m_lastRemovedRoutes.elementAt(i));
                        }
                    }
                }
                m_lastRemovedRoutes = newLastRemovedLocations;

                if (removedPackageArray.size() > 0) {
                    int newArrayLength = m_cachedRoutes.Length+removedPackageArray.size();
                    object[] temp = new object[newArrayLength];
                    for (int i = 0; i < m_cachedRoutes.Length; i++) {
                        temp[i] = m_cachedRoutes[i];
                    }
                    for (int i = 0; i < removedPackageArray.size(); i++) {
                        temp[m_cachedRoutes.Length+i] = removedPackageArray.elementAt(i);
                    }
                    m_cachedRoutes = temp;
                    this.updateRMSCache(RMS_SAVED_ROUTES);
                }
                returnTicket(Ticket.getUserTicket(23), 0, null);
            }
        }

        /// <summary>
        /// Removes previously saved routes from cached saved routes, if the 
        /// cache version exists, and schedules a remote call for server deletion 
        /// 
        /// @param routes Array of names of routes to be removed
        /// @param ticket Ticket object to be used for more detailed remote calls
        /// </summary>
        public virtual void removeSavedRoute(string[] routes, Ticket ticket) {
            // The server job is queued first. Each cached route whose name equals one of the given
            // names, ignoring case, then moves to the pending-removal list, and the remaining
            // routes are stored. Any exception, such as having no cached routes, is swallowed
            // after the job has been queued.
            try {
                addNonCancelableJob(this, ticket, METHOD_REMOVESAVEDROUTES, new object[] { routes });
                Vector validRoutes = new Vector();
                string savedRoute = null;
                string r = null;
                for (int i = 0; i < m_cachedRoutes.Length; i++) {
                    bool isRouteToBeDeleted = false;
                    object[] route = (object[])m_cachedRoutes[i];
                    r = (string)route[0];
                    for (int j = 0; j < routes.Length; j++) {
                        savedRoute = routes[j];
                        if (r.ToUpper().Equals(WMUtils.SafeToUpper(savedRoute))) {
                            isRouteToBeDeleted = true;
                            break;
                        }
                    }

                    if (isRouteToBeDeleted == true) {
                        addToRemovedSavedRoutes(new object[] { (object[])m_cachedRoutes[i] });
                    } else {
                        validRoutes.addElement((object[])m_cachedRoutes[i]);
                    }
                }

                object[] updatedRouteObject = new object[validRoutes.size()];
                validRoutes.CopyTo(updatedRouteObject);
                m_cachedRoutes = updatedRouteObject;

                updateRMSCache(RMS_SAVED_ROUTES);
            } catch (System.Exception) {}
        }

        /// <summary>
        /// Routes reach the local cache only after the server accepts them, in _saveRoutes.
        /// </summary>
        public virtual void saveRoutes(object[] routes, Ticket ticket) {
            addNonCancelableJob(this, ticket, METHOD_SAVEROUTES, new object[] { routes });
        }

        /// <summary>
        /// Adds the new routes to the head of the cached routes.
        /// @param routes: the new routes to add to the cached routes
        /// </summary>
        private void saveRoutesAfterServerRequest(object[] routes) {
            // New routes go first in their given order and cached ones follow, so new [n0, n1]
            // with cached [c0, c1, c2] gives [n0, n1, c0, c1, c2].
            object[] saveTotalRouteObject;
            if (m_cachedRoutes != null) {
                saveTotalRouteObject = new object[routes.Length + m_cachedRoutes.Length];
            } else {
                saveTotalRouteObject = new object[routes.Length];
            }
            // Move up added routes in order of addition
            for (int i = 0; i < routes.Length; i++) {
                saveTotalRouteObject[i] = routes[i];
            }
            // Move down all preserved cached routes
            if (m_cachedRoutes != null) {
                for (int i = 0; i < m_cachedRoutes.Length; i++) {
                    saveTotalRouteObject[routes.Length + i] = m_cachedRoutes[i];
                }
            }
            m_cachedRoutes = saveTotalRouteObject;

            updateRMSCache(RMS_SAVED_ROUTES);
        }

        /// <summary>
        /// Sends an add command (action 1819) with each route's name and its start and destination
        /// addresses, typed 1807 and 1808 as in the directions request. A command in the answer
        /// that carries attribute value 1820 counts as a failure.
        /// </summary>
        private void _saveRoutes(Ticket ticket, object[] routes, WbxmlSerializer serializer, WbxmlParser parser, YHttp http) {
            bool isSucceed = true;
            InputStream serviceIS = null;
            try {
                ByteArrayOutputStream os = startRequest(serializer);
                serializer.startTag(8960);//request
                serializer.attribute(1792, 1792);//type
                serializer.attribute(1793, "10");//tid
                serializer.attribute(1797, "0");//timestamp

                serializer.startTag(8962);//pd
                serializer.startTag(8963);//command
                serializer.attribute(1792, 1819);//action
                serializer.startTag(8990);//plocations
                for (int i = 0; i < routes.Length; i++) {
                    serializer.startTag(8968);//plocation
                    serializer.startTag(8970);//name
                    serializer.text((string)((object[])routes[i])[SVR_NAME]);
                    serializer.endTag();//name
                    serializer.startTag(9003);//address.latloncode
                    serializer.attribute(1792, 1807);//type=srclocation
                    serializeAddress(serializer, (object[])((object[])routes[i])[SVR_START_LOC]);
                    serializer.endTag();
                    serializer.startTag(9003);//address.latloncode
                    serializer.attribute(1792, 1808);//type=dstlocation
                    serializeAddress(serializer, (object[])((object[])routes[i])[SVR_DEST_LOC]);
                    serializer.endTag();
                    serializer.endTag();//plocation
                }
                serializer.endTag();//plocations
                serializer.endTag();//command
                serializer.endTag();//pd
                serializer.endTag();//request
                serializer.endTag();//service
                serializer.endDocument();

                serviceIS = sendRequest(http, os);
                parser.setInput(serviceIS, "UTF-8");

                bool done = false;
                while (!done) {
                    int status = AbstractManager.nextHandleErrors(parser);
                    if (status == WbxmlParser.START_TAG) {
                        int tag = parser.getName();
                        switch (tag) {
                        // The first command element ends the reading either way, once its
                        // attribute values are checked.
                        case 8963://command
                            int attributeCount = parser.getAttributeCount();
                            for (int i = 0; i < attributeCount; i++) {
                                if (parser.getAttributeValue(i) == 1820) {
                                    throw new CommunicationException("remove saved route", 4);
                                }
                            }
                            done = true;
                            break;
                        case 6: // error tag
                            AbstractManager.checkErrorCode(parser);
                            done = true;
                            break;
                        }
                    }
                    if (status == WbxmlParser.END_DOCUMENT) {
                        done = true;
                    }
                }
            } catch (System.IO.IOException e) {
                // IO errors and unexpected exceptions propagate. A CommunicationException only
                // marks failure, in which case neither the cache changes nor the ticket is
                // returned here.
                isSucceed = false;
                throw e;
            } catch (CommunicationException) {
                isSucceed = false;
            } catch (System.Exception e) {
                isSucceed = false;
                throw e;
            } finally {
                if (serviceIS != null) {
                    try {
                        serviceIS.close();
                    } catch (System.IO.IOException) {}
                }
            }

            // Only a successful answer adds the routes locally and returns status 0.
            if (isSucceed == true) {
                saveRoutesAfterServerRequest(routes);
                returnTicket(ticket, 0, null);
            }
        }

        /// <summary>
        /// Writes one location as name, country code, address slots 1 and 2, address text and
        /// coordinates, sending empty text for absent fields. A null location writes nothing, which
        /// leaves the enclosing latloncode element empty.
        /// </summary>
        private void serializeAddress(WbxmlSerializer serializer, object[] loc) {
            if (loc == null) {
                return;
            }
            serializer.startTag(8970); //name
            serializer.text((loc[5] != null ? (string)loc[5] : ""));
            serializer.endTag();
            serializer.startTag(8974); //countrycode
            serializer.text((loc[3] != null ? (string)loc[3] : ""));
            serializer.endTag();
            serializer.startTag(8982); //addr2
            serializer.text((loc[1] != null ? (string)loc[1] : ""));
            serializer.endTag();
            serializer.startTag(8983); //addr3
            serializer.text((loc[2] != null ? (string)loc[2] : ""));
            serializer.endTag();
            serializer.startTag(8972); //addrtext
            serializer.text((loc[4] != null ? (string)loc[4] : ""));
            serializer.endTag();
            string[] latlon = (string[])loc[0];
            if (latlon != null) {
                serializer.startTag(8975);//lat
                serializer.text(latlon[0]);
                serializer.endTag();
                serializer.startTag(8976);//lon                    
                serializer.text(latlon[1]);
                serializer.endTag();
            }
        }

        /// <summary>
        /// Removes item from the local cache and schedules a remote call to delete the saved 
        /// item from the server
        /// 
        /// @param loc Saved location (in the LRU array format)
        /// @param ticket Ticket to order the job's priority
        /// </summary>
        public virtual void removeSavedLocation(object[] loc, Ticket ticket) {
            // Remove from local cache
            removeSavedLocationFromArray(loc);
            // The local list is changed and stored before the server is asked. A failed removal
            // restores the entry through undeleteRemovedSavedLocation, and the job carries only
            // the name in slot 5.
            updateRMSCache(RMS_SAVED_LOCATIONS);
            // Make server request
            if (ticket != null) {
                ticket.flags &= ~1024;
            }
            addNonCancelableJob(this, ticket, METHOD_REMOVESAVEDLOCATION, new object[] { loc[5] });
        }

        /// <summary>
        /// Removes the saved locations from the saved locations array, if
        /// it exists in the cached saved locations array
        /// Returns true if there were matches and it rebuilt the cached array,
        /// it returns false otherwise
        /// 
        /// @param loc Corresponding saved location
        /// </summary>
        public virtual bool removeSavedLocationFromArray(object[] loc) {
            // Loads the list lazily, then keeps every entry that Util.checkLocaleIdentical, with
            // both flags true, finds different from loc. Removed entries go to
            // m_lastRemovedLocations. The array is replaced only when something was removed, and
            // nothing is written to storage here.
            lock(this) {
                if (m_cachedSavedLocations == null) {
                    m_cachedSavedLocations = (object[])StorageManager.getDataObject_NE(RMS_SAVED_LOCATIONS);
                    if (m_cachedSavedLocations == null) {
                        m_cachedSavedLocations = new object[0];
                    }
                }
                Vector newSavedLocations = new Vector(m_cachedSavedLocations.Length);
                bool hasFounded = false;
                for (int i = 0; i < m_cachedSavedLocations.Length; i++) {
                    if (!Util.checkLocaleIdentical((object[])m_cachedSavedLocations[i], loc, true,true)) {
                        newSavedLocations.addElement(m_cachedSavedLocations[i]);
                    } else {
                        addToRemovedLocations((object[])m_cachedSavedLocations[i]);
                        hasFounded = true;
                    }
                }
                if (hasFounded == true) {
                    m_cachedSavedLocations = new object[newSavedLocations.size()];
                    newSavedLocations.CopyTo(m_cachedSavedLocations);
                }
                return hasFounded;
            }
        }

        private void addToRemovedLocations(object[] loc) {
            if (m_lastRemovedLocations == null) {
                m_lastRemovedLocations = new Vector();
            }
            m_lastRemovedLocations.addElement(loc);
        }

        /// <summary>
        /// Finds the removed entry whose slot 5 is the same string object as name, since the
        /// comparison is by reference. It takes that entry off the removed list and appends it to
        /// the end of the saved list, which is then stored. With no match, nothing happens.
        /// </summary>
        private void undeleteRemovedSavedLocation(string name) {
            lock(this) {
                object[] loc = null;
                for (int i = 0; i < m_lastRemovedLocations.size(); i++) {
                    object[] pd = (object[])m_lastRemovedLocations.elementAt(i);
                    if (pd[5] == (object)name) {
                        loc = pd;
                        m_lastRemovedLocations.removeElementAt(i);
                        break;
                    }
                }
                if (loc == null) {
                    return;
                }
                if (m_cachedSavedLocations == null) {
                    m_cachedSavedLocations = new object[0];
                }
                object[] locs = new object[m_cachedSavedLocations.Length+1];
                for (int i = 0; i < m_cachedSavedLocations.Length; i++) {
                    locs[i] = m_cachedSavedLocations[i];
                }
                locs[locs.Length-1] = loc;
                m_cachedSavedLocations = locs;
                updateRMSCache(RMS_SAVED_LOCATIONS);
            }
        }

        /// <summary>
        /// Adds a TopCity 
        /// 
        /// @param location Location item to be saved
        /// </summary>
        public virtual void addTopCity(object[] location) {
            //Internal constant
            int MAX_QUERY = 5;
            // The first city is stored as given. Later cities are checked for duplicates and then
            // prepended as a six-slot copy whose slot 3 is empty.
            if (m_cachedAddedTopCities == null) {
                m_cachedAddedTopCities = new object[1];
                m_cachedAddedTopCities[0] = location;
                updateRMSCache(RMS_ADDED_TOP_CITIES);
                return;
            }
            //add unique location
            bool existing = false;
            for (int i = 0; i < m_cachedAddedTopCities.Length && !existing; i++) {
                existing = Util.checkLocaleIdentical(location, (object[])m_cachedAddedTopCities[i],false,false);
            }
            if (!existing) {
                int addedTopCityLength = m_cachedAddedTopCities.Length;
                int maxLength = addedTopCityLength;
                // At most MAX_QUERY cities are kept: with five stored, the new city plus the first
                // four remain; with three stored, all four remain.
                if (addedTopCityLength >= MAX_QUERY) {
                    maxLength = MAX_QUERY - 1;
                }
                object[] addedTopCities = new object[maxLength+1];
                addedTopCities[0] = new object[] { location[0], location[1], location[2],
                                        "", location[4], location[5] };
                javaNet.lang.System.arraycopy(m_cachedAddedTopCities, 0, addedTopCities, 1, maxLength);
                m_cachedAddedTopCities = addedTopCities;
                updateRMSCache(RMS_ADDED_TOP_CITIES);
            }
        }

        /// <summary>
        /// Returns added top cities
        /// </summary>
        public virtual object[] getAddedTopCity() {
            //Check if in cached - if not get from storage
            if (m_cachedAddedTopCities  == null) {
                // Loads from storage once, and returns null when no city was ever added.
                object tempObj = StorageManager.getDataObject_NE(RMS_ADDED_TOP_CITIES);
                if (tempObj != null) {
                    m_cachedAddedTopCities = (object[])tempObj;
                }
            }
            
            return m_cachedAddedTopCities;
        }

        /// <summary>
        /// Returns most recently used locations
        /// 
        /// @return The object array of most recent searches or null
        /// </summary>
        public virtual object[] getRecentlyUsedLocationsOnServer() {
            // Recent locations last returned by the server, read straight from storage and not
            // cached in memory.
            return (object[])StorageManager.getDataObject_NE(RMS_LRU_SERVER);
        }

        /// <summary>
        /// Parse raw data to POI objects
        /// </summary>
        public static object[] parseReferenceForMAPPOI(object[] data) {
            // Input layout: slot 2 is a LOC vector for the center, slot 3 the POI list and slot 4
            // an optional type text. Each POI entry holds name/value pairs in 0, a sign name in 1
            // and navigation data in 3.
            object[] dataArray = data;
            // --- center ---
            object[] ctrLocObj = Util.parseLOC((Vector)dataArray[2]);

            // --- POI list ---
            Vector dataHolder = (Vector)dataArray[3];
            object[] results;
            // Without a POI list, the result has four slots holding only the center and an empty
            // vector, so callers must not expect the other arrays.
            if (dataHolder == null) {
                results = new object[4];
                results[0] = ctrLocObj;
                results[1] = new Vector();
                return results;
            }
            int size = dataHolder.size();
            Vector poiObjList = new Vector(size);
            Vector[] navDataList = new Vector[size];
            Vector[] genData = new Vector[size];
            string[] poiTRSignNameList = new string[size];
            int index = 0;
            for (Enumeration iter = dataHolder.elements(); iter.hasMoreElements(); ) {
                object[] poi = (object[])iter.nextElement();

                Vector poiReference = (Vector)poi[0];
                poiTRSignNameList[index] = (string)poi[1];
                object[] poiObj = LocalManager.parsePOI(poiReference);

                // A parsed POI without an id gets one from the type text: "traffic", "event" or
                // APPTYPE_LOCAL.
                if (poiObj != null && poiObj[0] == null && data[4] != null) {
                    if (((string)data[4]).Equals("traffic"))
                        poiObj[0] = "traffic-alert_I3";
                    else if (((string)data[4]).Equals("event"))
                        poiObj[0] = "event";
                    else if (((string)data[4]).Equals(APPTYPE_LOCAL))
                        poiObj[0] = APPTYPE_LOCAL;
                }
                // Navigation data and the POI's reference pairs are kept at the POI's input
                // position, and only when navigation data is present.
                if (poi[3] != null) {
                    navDataList[index] = (Vector)poi[3];
                    genData[index] = poiReference;
                }
                // POIs that fail to parse are left out of poiObjList, but the other arrays still
                // use the input index. Positions therefore line up only when no POI was dropped.
                if (poiObj != null) {
                    poiObjList.addElement(poiObj);
                }
                index++;
            }
			
            results = new object[5];
            results[0] = ctrLocObj;
            results[1] = poiObjList;
            results[2] = navDataList;
            results[3] = genData;
            results[4] = poiTRSignNameList;

            return results;
        }

        private static object[] parsePOI(Vector reference) {
            // Collects name/value pairs by known names, later pairs overwriting earlier ones;
            // unknown names are ignored.
            if (reference == null || reference.size() == 0) {
                return null;
            }
            string poiID = null;
            string poiProdBizName = null;
            string poiStreet = null;
            string poiCity = null;
            string poiLat = null;
            string poiLon = null;
            string poiDist = null;
            string poiVector = null;
            string poiPhone = null;
            string poiIntro = null;
            string poiRating = null;
            string crossSt = null;

            for (Enumeration iter = reference.elements(); iter.hasMoreElements(); ) {
                string[] entry = (string[])iter.nextElement();
                string name = entry[0];
                string value = entry[1];

                if ("id".Equals(name)) {
                    poiID = value;
                } else if ("name".Equals(name)) {
                    poiProdBizName = value;
                } else if ("street".Equals(name)) {
                    poiStreet = value;
                } else if ("city".Equals(name)) {
                    poiCity = value;
                } else if ("lat".Equals(name)) {
                    poiLat = value;
                } else if ("lon".Equals(name)) {
                    poiLon = value;
                } else if ("dist".Equals(name)) {
                    poiDist = value;
                } else if ("vector".Equals(name)) {
                    poiVector = value;
                } else if ("phone".Equals(name)) {
                    poiPhone = value;
                } else if ("intro".Equals(name)) {
                    poiIntro = value;
                } else if ("avg_rating".Equals(name)) {
                    poiRating = value;
                } else if ("cross".Equals(name)) {
                    crossSt = value;
                }
            }

            // A POI needs both coordinates, and both must parse as doubles; otherwise null is
            // returned.
            if (poiLat == null || poiLon == null) {
                return null;
            }
            try {
                Double.parseDouble(poiLat);
                Double.parseDouble(poiLon);
            } catch (System.Exception) {
                return null;
            }
            // An absent city becomes an empty string, the category text is empty, the rating count
            // is fixed at 1000, and the vector text is split at commas.
            object[] poiObj = new object[POI_ARRAY_LENGTH];
            poiObj[POI_ID] = poiID;
            poiObj[POI_NAME] = poiProdBizName;
            poiObj[POI_STREET] = poiStreet;
            poiObj[POI_CITY] = poiCity != null ? poiCity : "";
            poiObj[POI_LATLON] = new string[] { poiLat, poiLon };
            poiObj[POI_DIST] = poiDist;
            poiObj[POI_VECTOR] = Util.split(poiVector, ',');
            poiObj[POI_PHONE] = poiPhone;
            poiObj[POI_INTRO] = poiIntro;
            poiObj[POI_CAT_TEXT] = "";
            poiObj[POI_AVG_RATING] = poiRating;
            poiObj[POI_TOT_RATINGS] = new Integer(1000);
            poiObj[POI_CROSS] = crossSt;
            return poiObj;
        }

        public static void printLocTemp(object[] location)
        {
        }

        // Traffic alerts related
        /// <summary>
        /// Gets the current traffic alerts
        /// </summary>
        public virtual Vector getCurrentTrafficAlerts(Ticket ticket, int page, bool force, LocalPanel2 panel) {
            // Repeats the kind of the last getTrafficAlerts call, route or city.
            return getTrafficAlerts(ticket, m_wasLastTrafficAlertsForRoute, page, force, panel);
        }

        /// <summary>
        /// Gets the current number of traffic alerts
        /// 
        /// @return Integer representing the current traffic alerts
        /// </summary>
        public virtual int getCurrentTrafficAlertCount() {
            // Number of alerts held rather than the server total; -1 when nothing is cached.
            if (m_trf_current != null) {
                return m_trf_current.size();
            } else {
                return -1;
            }
        }

        /// <summary>
        /// Returns cached traffic alerts, removing outdated cache
        /// </summary>
        public virtual Vector getTrafficAlerts(Ticket ticket, bool isRoute, int page, bool force, LocalPanel2 panel) {
            object[] currRoute = null;
            object[] o_location = null;
            object[] d_location = null;
            // The kind is recorded first, so getCurrentTrafficAlerts repeats it even when this
            // call returns early.
            m_wasLastTrafficAlertsForRoute = isRoute;
            //Extract traffic from storage
            if (m_trf_start_latlon == null) { // Get this one time
                // Empty coordinates mean nothing is loaded, so the persisted alerts are read back
                // using the positions updateRMSCache wrote, with defaults for empty slots.
                object[] trafficAlertCache = null;
                trafficAlertCache = (object[])StorageManager.getCacheObject_NE(RMS_TRAFFIC_ALERTS);
                if (trafficAlertCache != null) {
                    m_trf_timestamp = (trafficAlertCache[TRF_NAME] != null ? ((Long)trafficAlertCache[TRF_NAME]).longValue() : 0);
                    m_trf_current = trafficAlertCache[TRF_LATLON] != null ? (Vector)trafficAlertCache[TRF_LATLON] : null;
                    m_trf_start_latlon = trafficAlertCache[TRF_SEVERITY] != null ? (string[])trafficAlertCache[TRF_SEVERITY] : null;
                    m_trf_dest_latlon = trafficAlertCache[TRF_DESC] != null ? (string[])trafficAlertCache[TRF_DESC] : null;
                    m_trf_startPage = trafficAlertCache[TRF_DIR] != null ? ((Integer)trafficAlertCache[TRF_DIR]).intValue() : 1;
                    m_trf_total = trafficAlertCache[TRF_RTIME] != null ? ((Integer)trafficAlertCache[TRF_RTIME]).intValue() : 0;
                    m_trf_server_time = trafficAlertCache[TRF_ENDTIME] != null ? ((Long)trafficAlertCache[TRF_ENDTIME]).longValue() : 0;
                }
            }
            // --- Initialize variables --- //
            if (isRoute) {
                // Route alerts use the current route's start and destination. City alerts use the
                // GPS position when automatic GPS is on, and the search location otherwise.
                // Without coordinates, null is returned before any request is made.
                currRoute = getCurrentRoute();
                if (currRoute == null || currRoute.Length == 0)
                    return null;
                if (currRoute[1] != null)
                    o_location = (object[])currRoute[1];
                if (currRoute[2] != null)
                    d_location = (object[])currRoute[2];
            } else {	
                if (IsAutomaticGPSState())
                    o_location = getLastKnownGPSPosition();
                else
                    o_location = getSearchLocation();
                d_location = null;
            }

            if(o_location == null || o_location[0] == null || ((string[])o_location[0]).Length < 2)
                return null;
            
            if (isRoute) {
                if(d_location[0] == null || ((string[])d_location[0]).Length < 2)
                    return null;
            }
            // --- Check for validity ---
            bool queryForSpecificRoutePage = false;
            // force asks again from the start page of the five-page bundle that contains page.
            if (force) {
                queryForSpecificRoutePage = true;
                m_trf_current = null; // Empty cache
                m_trf_startPage = getStartPage(page);
            }
            // A different page is answered from the cache when its first alert is held. Example: a
            // cache from page 6 with 45 alerts covers alerts 46 to 90, and page 7 starts at (7 -
            // 1) * 9 + 1 = 55, so entries 9 to 17 are returned. A page outside the cache queries
            // its own bundle instead.
            if (!queryForSpecificRoutePage && m_trf_startPage != page && m_trf_timestamp != 0) {
                if (m_trf_current != null) {
                    int nrFirstPage = (m_trf_startPage -1) * TRAFFIC_MAX_PER_PAGE +1;
                    int nrLastPage = nrFirstPage + m_trf_current.size() -1;
                    int nrPage = (page -1) * TRAFFIC_MAX_PER_PAGE +1;
                    if (nrPage >= nrFirstPage && nrPage <= nrLastPage) { // Within all cached ones
                        Vector tempTAHolder2 = new Vector();
                        for (int i = 0; nrPage + i <= nrLastPage && i < TRAFFIC_MAX_PER_PAGE; i++) {
                            tempTAHolder2.addElement(m_trf_current.elementAt(nrPage - nrFirstPage + i));
                        }
                        return tempTAHolder2;
                    }
                }
                queryForSpecificRoutePage = true;
                m_trf_current = null; // Empty cache
                m_trf_startPage = getStartPage(page);
            }
            if(!queryForSpecificRoutePage){
                // A new origin, or a new destination for route alerts, restarts from page 1; the
                // arrays are compared by reference, not by content.
                if(m_trf_start_latlon != o_location[0] || (isRoute && m_trf_dest_latlon != d_location[0])) {
                    queryForSpecificRoutePage = true;
                    m_trf_current = null; // Empty cache
                    m_trf_startPage = 1;
                }
            }
            // A request is queued when one is needed or the cache is over five minutes old. The
            // cache is emptied, so the caller gets null while the request runs, and the panel
            // shows Str.t[85]. The packet asks for five pages from the first alert of
            // m_trf_startPage, so page 6 gives start 46 and count 45, with zoom 4 and 20 tiles.
            if (queryForSpecificRoutePage || javaNet.lang.System.currentTimeMillis() - m_trf_timestamp > s_trf_timediff || force) {
                m_trf_current = null; // Empty cache
                Integer resolutionYTemp = new Integer(RallaLin.s_navContent.getContentHeight());
                Integer resolutionXTemp = new Integer(ResolutionSkinData.Display_Width);
                object[] tempPacket = new object[] { o_location, d_location, RallaLin.s_rallalin_intl, resolutionYTemp, resolutionXTemp, new Integer(4), new Integer(20),
                                                     new Integer((isRoute ? REQUEST_TRAFFIC_ALERT_ROUTE : REQUEST_TRAFFIC_ALERT_CITY)),
                                                     new Integer((m_trf_startPage - 1) * TRAFFIC_MAX_PER_PAGE + 1),new Integer(TRAFFIC_MAX_PER_PAGE*5)
                };
                panel.setTrafficAlertsInfoText(Str.t[85]);
                addNonCancelableJob(this, ticket, METHOD_GETTRAFFICALERTS, tempPacket);
            }
            // Answers from the cache when page falls inside it, returning up to nine alerts.
            // Otherwise it returns the whole cached list, or null while a request runs.
            if (m_trf_current != null) { //Return cached alert results
                int nrFirstPage = (m_trf_startPage - 1) * TRAFFIC_MAX_PER_PAGE + 1;
                int nrLastPage = nrFirstPage + m_trf_current.size() - 1;
                int nrPage = (page - 1) * TRAFFIC_MAX_PER_PAGE + 1;
                if (nrPage >= nrFirstPage && nrPage <= nrLastPage) { // Within all cached ones
                    Vector tempTAHolder2 = new Vector();
                    for (int i = 0; nrPage + i <= nrLastPage && i < TRAFFIC_MAX_PER_PAGE; i++) {
                        tempTAHolder2.addElement(m_trf_current.elementAt(nrPage - nrFirstPage + i));
                    }
                    return tempTAHolder2;
                }
            }
            return m_trf_current;
        }

        /// <summary>
        /// Pages come in bundles of five, so pages 1 to 5 start at 1 and pages 6 to 10 at 6. Page 7
        /// gives 6 and page 12 gives 11. Only 20 bundles, pages 1 to 100, are covered; page 101, or
        /// anything below 1, gives 1.
        /// </summary>
        private int getStartPage(int requestPage) {
            int MENU_VISIBLE_PAGE = 5;//visible page to the user
            int MENU_BUNDLE_COUNT = 20;//count of the bundle used to cover all search results
            int startPage = 1;
            for(int a = 0; a < MENU_BUNDLE_COUNT; a++) {
                startPage = a * MENU_VISIBLE_PAGE + 1;
                if(requestPage >= startPage && requestPage < startPage + MENU_VISIBLE_PAGE) {
                    return startPage;
                }
            }
            return 1;
        }
        /// <summary>
        /// Gets total count of cached traffic alerts 
        /// 
        /// @return Integer representing traffic alert count
        /// </summary>
        public virtual int getTotalTrafficAlertsCount() {
            return m_trf_total;
        }


        /// <summary>
        /// Gets the section cached start index 
        /// 
        /// @return Integer representing the start index of the cached traffic alerts
        /// </summary>
        public virtual int getTrafficAlertsStartIndex() {
            return m_trf_startPage;
        }

        public virtual void setIsFetchingSavedRoutes(bool _isFetchingSavedRoutes) {
            isFetchingSavedRoutes = _isFetchingSavedRoutes;
        }
        /// <summary>
        /// Removes cached traffic alert
        /// </summary>
        public virtual void removeCurrentTrafficAlert() {            
            // Resets to page 1 and zeroes the timestamp, which makes the next getTrafficAlerts
            // call request again. When already on page 1, nothing changes.
            if (m_trf_startPage != 1) {
                m_trf_startPage = 1;
                m_trf_timestamp = 0;
            }
        }
        /// <summary>
        /// Get the difference between two times, resulting in an array of three
        /// Integers: One for hours, one for minutes, one for seconds
        /// 
        /// @param sourceTime The earliest time in Seconds 
        /// @param destTime The later time in seconds
        /// </summary>
        public virtual int[] getDiffTime(long sourceTime, long destTime) {
            // A zero source time means now, converted from ms to seconds. The result ignores whole
            // days and the order of the two times: a 3725-second gap gives 1 h 2 min 5 s, and a
            // 90000-second gap gives 1 h 0 min 0 s.
            if (sourceTime == 0) {
                sourceTime = javaNet.lang.System.currentTimeMillis();
                sourceTime /= 1000;
            }
            long diff;
            if (destTime > sourceTime) {
                diff = destTime - sourceTime;
            } else {
                diff = sourceTime - destTime;
            }
            int[] temp = new int[3];
            temp[0] = (int)(diff % 86400 / 3600);
            temp[1] = (int)(diff % 3600 / 60);
            temp[2] = (int)(diff % 60);
            return temp;
        }

        /// <summary>
        /// Gets the time of the latest update on traffic from the server
        /// 
        /// @return Latest update on traffic from the server
        /// </summary>
        public virtual long getTrafficServerTime() {
            return m_trf_server_time;
        }

        /// <summary>
        /// Gets the icon from server and sets "needImagesFromServer" to true if
        /// the image is not downloaded yet.
        /// 
        /// @param	url: URL from server relative to the server
        /// </summary>
        public virtual ImageHolder getIconFromServer(string url, bool isActionId ) {
            // Uses the one-line icon size for action ids. Call beginIcons before a batch and
            // endIcons after it, so a single request fetches every icon found unavailable.
            ImageHolder holder = null;
            if(isActionId)
            {
                holder = IconManager.getImageHolder(url, null,null,ResolutionSkinData.Icon_Width_1_Line,ResolutionSkinData.Icon_Height_1_Line, false, true);
            } else {
                holder = IconManager.getImageHolder(url, null,null,ResolutionSkinData.Icon_Width,ResolutionSkinData.Icon_Height, false, true);
            }
            if (!holder.isImageAvailable()) {
                needImagesFromServer = true;
            }
            return holder;
        }

        private object[][] m_severityMapping;
        /// <summary>
        /// Loads configuration slot 4 once, then returns the first entry whose text at position 0
        /// equals severity ignoring case, or null. If the configuration cannot be read, the load is
        /// tried again on each call.
        /// </summary>
        public virtual object[] getSeverityMapping(string severity) {
            if (m_severityMapping == null) {
                Vector configurationHolder = new Vector();
                RallaLin.s_rallalin.appCfgMgr.getPanelData(2, configurationHolder);
                if (configurationHolder.size() == 1) {
                    object[] conf = (object[])configurationHolder.elementAt(0);
                    if (conf != null && conf.Length == 15) {                        
                        Vector sm = (Vector)conf[4];
                        if (sm != null) {
                            m_severityMapping = new object[sm.size()][];
                            for (int i = 0; i < sm.size(); i++) {
                                m_severityMapping[i] = new object[4];
                            }
                            sm.CopyTo(m_severityMapping);
                        }
                    }
                }
            }
            if (m_severityMapping != null) {
                for (int i = 0; i < m_severityMapping.Length; i++) {
                    if (((string)m_severityMapping[i][0]).ToLower().Equals(severity.ToLower())) {
                        return m_severityMapping[i];
                    }
                }
            }
            return null;
        }

        private object[][] m_directionMapping;

        /// <summary>
        /// Same lookup for direction texts, loaded from configuration slot 5.
        /// </summary>
        public virtual object[] getDirectionMapping(string direction) {
            if (m_directionMapping == null) {
                Vector configurationHolder = new Vector();
                RallaLin.s_rallalin.appCfgMgr.getPanelData(2, configurationHolder);
                if (configurationHolder.size() == 1) {
                    object[] conf = (object[])configurationHolder.elementAt(0);
                    if (conf != null && conf.Length == 15) {                        
                        Vector panData = (Vector)conf[5];
                        if (panData != null) {
                            m_directionMapping = new object[panData.size()][];
                            for (int i = 0; i < panData.size(); i++) {
                                m_directionMapping[i] = new object[2];
                            }
                            panData.CopyTo(m_directionMapping);
                        }
                    }
                }
            }
            if (m_directionMapping != null) {
                for (int i = 0; i < m_directionMapping.Length; i++) {
                    if (((string)m_directionMapping[i][0]).ToLower().Equals(direction.ToLower())) {
                        return m_directionMapping[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Memory related methods for images
        /// </summary>
        public virtual void beginIcons() {
            needImagesFromServer = false;
        }

        /// <summary>
        /// Requests the queued icons if any image is missing
        /// </summary>
        public virtual void endIcons() {
            if (needImagesFromServer) {
                IconManager.requestQueuedIcons(false);
            }
        }

        /// <summary>
        /// Get image for specified turn type code
        /// 
        /// @param code - int value
        /// </summary>
        public virtual AbstractManager.ImageItem1 getImageForTurnTypeCode(int code) {
            // Loads the icons on first use; codes outside the table return null.
            if(m_icons == null)
                getDDIconsFromConfig();
            if(m_icons != null && code > - 1 && code < m_icons.Length)
                return m_icons[code];
            return null;
        }

        /// <summary>
        /// Get images for turnViewImages from config
        /// </summary>
        public virtual void getDDIconsFromConfig() {
            // Reads configuration slot 1, a vector of pairs whose second item is the image, into
            // an array indexed like the vector; malformed entries stay null. A readable
            // configuration without icons leaves m_icons null, so the next lookup reads it again.
            Vector config = new Vector();
            RallaLin.s_rallalin.appCfgMgr.getPanelData(2, config);
            if(config.size() == 1) {
                object[] obj = (object[]) config.elementAt(0);
                if(obj != null && obj.Length == 15) {
                    m_icons = null;
                    Vector icons = (Vector) obj[1];
                    if(icons != null && icons.size() > 0) {
                        m_icons = new AbstractManager.ImageItem1[icons.size()];
                        for(int i = icons.size(); i-- > 0;) {
                            object[] icon = (object[]) icons.elementAt(i);
                            if(icon != null && icon.Length == 2) {
                                m_icons[i] = (AbstractManager.ImageItem1) icon[1];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// setSearchLocation calls this, so a server default applied through it also counts as a
        /// chosen location on later starts.
        /// </summary>
        public static void locationChanged() {
            StorageManager.storeDataObject_NE(RMS_LOCATION_CHANGED, "xyz",0); //Storing Object not String Because deleteCacheObject will check 'instanceOf'which will fail for String
            LOCATION_CHANGED = true;
        }

        public virtual void defaultLocationFetched()
        {
            // Only the marker's presence matters when init reads it back.
            StorageManager.storeDataObject_NE(RMS_DEFAULT_LOC_FETCHED, "xyz", 0);
            DEFAULT_FETCHED = true;
        }

        public virtual void myCityFetched()
        {
            StorageManager.storeDataObject_NE(RMS_MYCITY_FETCHED, "xyz", 0);
            MYCITY_FETCHED = true;
        }

        public virtual void myCityFetchedReset()
        {
            // Deleting the marker makes the next start treat my city as not fetched.
            StorageManager.deleteDataObject_NE(RMS_MYCITY_FETCHED);
            MYCITY_FETCHED = false;
        }

        /// <summary>
        /// A route needs exactly three slots, a name, and two locations that Util.isLocationValid
        /// accepts with its second argument true.
        /// </summary>
        public virtual bool isRouteValid(object[] route) {
            if(route == null)
                return false;
            if(route.Length != 3)
                return false;
            if(route[0] == null)
                return false;
            if(! Util.isLocationValid((object[])route[1], true))
                return false;
            if(! Util.isLocationValid((object[])route[2], true))
                return false;
            return true;
        }

        public virtual void invaildLocationUpdated() {
        }

        /// <summary>
        /// Marks the location data as initializing until the first valid position arrives.
        /// </summary>
        public virtual void providerDetected() {
            LocationData.getInstance().setState("Initializing");
            m_lastGPSState = "Initializing";
        }

        /// <summary>
        /// Walks the observers once. One-time, always and on-change observers have their listener
        /// set and their ticket returned with status 0. On-change observers then move to the
        /// processed state and one-time observers are removed. When no observer remains,
        /// Bufor.deregister(this) is called.
        /// </summary>
        public virtual void stateChanged(string State) {
            m_lastGPSState = State;
            bool validRecieved = (object)m_lastGPSState != (object)"Available";
            m_lastGPSState = "Available";
            for (int i = 0, c = m_GPSPositionObservers.size(); i < c; i++) {
                object[] element = (object[])m_GPSPositionObservers.elementAt(i);
                Integer notificationType = (Integer)element[GPS_OBS_IDX_NOT_TYPE];
                if (GPS_ONE_TIME == notificationType || GPS_ALWAYS == notificationType || GPS_ONE_ON_CHANGE == notificationType ||
                    ((validRecieved == true) && (GPS_ONE_ON_CHANGE_PROCESSED == notificationType))) {
                    Ticket t = (Ticket)element[GPS_OBS_IDX_TICKET];
                    t.setTicketListener((ITicketListener)element[GPS_OBS_IDX_LISTENER]);
                    WorkerThread.returnTicket(t, 0, null, false);
                }
                if (GPS_ONE_ON_CHANGE == notificationType) {
                    element[GPS_OBS_IDX_NOT_TYPE] = GPS_ONE_ON_CHANGE_PROCESSED;
                } else if (GPS_ONE_TIME == notificationType) {
                    // Removing moves the next entry into this slot, so the index and count step
                    // back.
                    m_GPSPositionObservers.removeElementAt(i);
                    i--;
                    c--;
                }
            }
            if (m_GPSPositionObservers.size() == 0) {
                Bufor.deregister(this);
            }
        }

        /// <summary>
        /// Turns a position into a 17-slot location named Str.t[1030], with empty address fields
        /// and flag 2 in slot 9, then notifies observers through stateChanged.
        /// </summary>
        public virtual void validLocationUpdated(LocationData ld) {
            LocationData.getInstance().setState("Available");
            object[] tempLoc = new object[17];
            tempLoc[0] = new string[] { (string)String.valueOf(ld.getLatitude()), (string)String.valueOf(ld.getLongitude()) };
            tempLoc[1] = "";
            tempLoc[2] = "";
            tempLoc[3] = "";
            tempLoc[4] = "";
            tempLoc[5] = Str.t[1030];
            tempLoc[6] = "";
            tempLoc[9] = new Integer(2); //GPS Type

            // The position is written to storage at most once a minute. After a write at time T,
            // positions at T+30 s and T+50 s only update memory, and one at T+61 s is stored. The
            // first position after the manager is created is always stored.
            bool saveGPS = javaNet.lang.System.currentTimeMillis() - m_lastTimeOfGPSLocationSaving > 60000;

            setLastKnownGPSPosition(tempLoc, saveGPS);
            
            if (saveGPS == true)
                m_lastTimeOfGPSLocationSaving = javaNet.lang.System.currentTimeMillis();

            stateChanged("Available");
        }


        /// <summary>
        /// Removes the GPS observers of the given listener and ticket state
        /// </summary>
        public virtual void deregisterGPSObserver(ITicketListener listener, int ticketId) {
            // Removes every entry with the same listener object and the same ticket state id. The
            // index and count step back after each removal so no entry is skipped.
            if (PhoneConstants.SupportsGPS && useGPS()) {
                for(int i = 0, c = m_GPSPositionObservers.size(); i < c; i++) {
                    object[] gpsObserver = (object[])m_GPSPositionObservers.elementAt(i);
                    if (gpsObserver[GPS_OBS_IDX_LISTENER] == listener && Ticket.getTicketStateID((Ticket)gpsObserver[GPS_OBS_IDX_TICKET]) == ticketId){
                        m_GPSPositionObservers.removeElementAt(i);
                        i--;
                        c--;
                    }
                }
                if (m_GPSPositionObservers.size() == 0) {
                    Bufor.deregister(this);
                }
            }
        }

        /// <summary>
        /// Needs GPS support and permission, plus either accepted legal terms or a ticket whose
        /// userdata slot 3 is true. The observer is registered when Bufor.init succeeds, or for
        /// on-change observers even if it fails, and only once per panel and ticket state id. The
        /// return value is Bufor.init's result.
        /// </summary>
        public virtual bool startGPS(LocalPanel2 panel, Ticket t, Integer notificationType, int timeout) {
            if (PhoneConstants.SupportsGPS && useGPS()) {
                if (IsLegalGPSAccepted() || (((object[])t.userdata)!=null && ((Boolean)((object[])t.userdata)[3]).booleanValue() == true) ) {
                    bool result = false;
                    result = Bufor.init(this);
                    if (result || (notificationType == GPS_ONE_ON_CHANGE)) {
                        if (panel != null) {
                            bool found = false;
                            for(int i = 0, c = m_GPSPositionObservers.size(); i < c; i++) {
                                object[] gpsObserver = (object[])m_GPSPositionObservers.elementAt(i);
                                if (gpsObserver[GPS_OBS_IDX_LISTENER] == panel && Ticket.getTicketStateID((Ticket)gpsObserver[GPS_OBS_IDX_TICKET]) == Ticket.getTicketStateID(t)){
                                    found = true;
                                }
                            }
                            if (found == false) {
                                long now = javaNet.lang.System.currentTimeMillis();
                                // The deadline is absolute, so timeout 30 gives now + 30000 ms.
                                // The panel's timer is started for 31000 ms, which fires after
                                // that deadline has passed.
                                m_GPSPositionObservers.addElement(new object[]{panel, t, notificationType, timeout <= 0 ? null : new Long(now + timeout * 1000L)});
                                if (timeout > 0) {
                                    panel.startGPSTimeoutTimer(timeout * 1000L + 1000L);
                                }
                            }
                        }
                    }
                    return result;
                }
            }
            return false;
        }

        public static bool isCellLocationSupported(){
            return CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE;
        }

        /// <summary>
        /// Drops observers past their deadline and restarts the timer for the earliest remaining
        /// one, so deadlines 5000 and 2000 ms ahead restart it for 2000 ms. With no observers left,
        /// Bufor.deregister(this) is called.
        /// </summary>
        public virtual void executeGPSTimeoutTimer(LocalPanel2 panel) {
            if (PhoneConstants.SupportsGPS && useGPS()) {
                long nextTimeout = -1;
                long now = javaNet.lang.System.currentTimeMillis();
                for(int i = 0, c = m_GPSPositionObservers.size(); i < c; i++) {
                    object[] gpsObserver = (object[])m_GPSPositionObservers.elementAt(i);
                    if (gpsObserver[GPS_OBS_IDX_TIMEOUT] != null) {
                        long thisTimeout = ((Long)gpsObserver[GPS_OBS_IDX_TIMEOUT]).longValue();
                        if (now > thisTimeout) {
                            m_GPSPositionObservers.removeElementAt(i);
                            i--;
                            c--;
                        } else {
                            nextTimeout = nextTimeout > thisTimeout || nextTimeout == -1 ? thisTimeout : nextTimeout;
                        }
                    }
                }
                if (nextTimeout != -1) {
                    panel.startGPSTimeoutTimer(nextTimeout - now);
                }
                if (m_GPSPositionObservers.size() == 0) {
                    Bufor.deregister(this);
                }
            }
        }

        /// <summary>
        /// Returns the ticket to the given listener right away with status 0.
        /// </summary>
        public virtual void scheduleAsync(ITicketListener listener, Ticket t) {
            t.setTicketListener(listener);
            WorkerThread.returnTicket(t, 0, null, false);
        }

        private static bool m_GPSLegalConfirmed = false;
        private static bool m_GPSLegalConfirmedInitialized = false;
        /// <summary>
        /// Reads storage once and caches the answer. Without GPS support or permission, the cached
        /// value is returned without a read, and that value is false unless set earlier.
        /// </summary>
        public static bool IsLegalGPSAccepted(){
            if (PhoneConstants.SupportsGPS && useGPS()) {
                if (m_GPSLegalConfirmedInitialized) {
                    return m_GPSLegalConfirmed;
                }
                object objJNI = StorageManager.getDataObject_NE(RMS_GPS_LEGAL_CONFIRMED);
                m_GPSLegalConfirmedInitialized = true;
                if (objJNI != null) {
                    m_GPSLegalConfirmed = ((Boolean)objJNI).booleanValue();
                } else {
                    m_GPSLegalConfirmed = false;
                }
            }
            return m_GPSLegalConfirmed;
        }

        /// <summary>
        /// Memory and storage are updated together, only where GPS is supported and allowed.
        /// </summary>
        public static void setLegalGPSAccepted(bool confirmed){
            if (PhoneConstants.SupportsGPS && useGPS()) {
                m_GPSLegalConfirmedInitialized = true;
                m_GPSLegalConfirmed = confirmed;
                StorageManager.storeDataObject_NE(RMS_GPS_LEGAL_CONFIRMED, confirmed ? Boolean.TRUE : Boolean.FALSE, 0);
            }
        }

        private static bool m_CellLocActive = false;
        private static bool m_CellLocActiveInitialized = false;
        /// <summary>
        /// Same lazy pattern as the GPS flag, gated by device support and the tracking flag.
        /// </summary>
        public static bool isCellLocActive() { //Active vs Inactive differentiation required due to Settings Switch.
            if (CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && CELL_DATA_TRACKING_ENABLED) {
                if (m_CellLocActiveInitialized) {
                    return m_CellLocActive;
                }
                object objJNI = StorageManager.getDataObject_NE(RMS_CELL_LOC_ACTIVE);
                m_CellLocActiveInitialized = true;
                if (objJNI != null) {
                    m_CellLocActive = ((Boolean)objJNI).booleanValue();
                } else {
                    m_CellLocActive = false;
                }
            }
            return m_CellLocActive;
        }

        public static void setCellLocActive(bool confirmed){
            if (CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && CELL_DATA_TRACKING_ENABLED) {
                m_CellLocActiveInitialized = true;
                m_CellLocActive = confirmed;
                StorageManager.storeDataObject_NE(RMS_CELL_LOC_ACTIVE, confirmed ? Boolean.TRUE : Boolean.FALSE, 0);
            }
        }

        private static bool m_CellLegalConfirmed = false;
        private static bool m_GCellLegalConfirmedInitialized = false;
        /// <summary>
        /// Lazy read of the cell legal flag, cached after the first read; without cell support or
        /// tracking, the cached value is returned.
        /// </summary>
        public static bool isCellLegalAccepted() {
            if (CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && CELL_DATA_TRACKING_ENABLED) {
                if (m_GCellLegalConfirmedInitialized) {
                    return m_CellLegalConfirmed;
                }
                object objJNI = StorageManager.getDataObject_NE(RMS_CELL_LEGAL_CONFIRMED);
                m_GCellLegalConfirmedInitialized = true;
                if (objJNI != null) {
                    m_CellLegalConfirmed = ((Boolean)objJNI).booleanValue();
                } else {
                    m_CellLegalConfirmed = false;
                }
            }
            return m_CellLegalConfirmed;
        }

        public static void setLegalCellAccepted(bool confirmed){
            if (CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && CELL_DATA_TRACKING_ENABLED) {
                m_GCellLegalConfirmedInitialized = true;
                m_CellLegalConfirmed = confirmed;
                StorageManager.storeDataObject_NE(RMS_CELL_LEGAL_CONFIRMED, confirmed ? Boolean.TRUE : Boolean.FALSE, 0);
            }
        }

        /// <summary>
        /// Common part of AbstractManager.addServiceRequest for LocalManager.
        /// </summary>
        public override void startQuery(int type, WbxmlSerializer serializer)
        {
            // Opens the request element, which the caller must close. It carries a transaction id
            // that grows by one per request, the timestamp, the type, and a location source text.
            // That text is chosen by Bufor.IsDeviceAttached() on GPS devices and is "onnetwork"
            // otherwise; the international setting follows it.
            serializer.startTag(8960);
            serializer.attribute(1793, "" + id++);
            serializer.attribute(1797, timestamp);
            serializer.attribute(1792, type); //localsearchtype
            if(PhoneConstants.SupportsGPS){
                serializer.attribute(1829, Bufor.IsDeviceAttached() ? "ygogps" : "onnetwork");
            } else {
                serializer.attribute(1829, "onnetwork");
            }

            serializer.attribute(1830, RallaLin.s_rallalin_intl);
        }

        /// <summary>
        /// Common part of AbstractManager.addServiceRequest for LocalManager.
        /// </summary>
        public override void startCommand(int type, WbxmlSerializer serializer){
            // Opens a command element carrying the action type; the caller closes it.
            serializer.startTag(8963);
            serializer.attribute(1792, type);
        }

        /// <summary>
        /// Handles state changes from non-background requests.
        /// Refreshes the local's app saved/recent locations,
        /// if needed.
        /// 
        /// @param	ticket		ticket/request to be handled
        /// @param	status		status of the ticket/request
        /// </summary>
        public override void stateChanged(Ticket ticket, int status) {
            // Status 2 just returns the ticket.
            if (status == 2) {
                returnTicket(ticket, 0, null);
                return;
            }
            // Status 1 forces a saved-locations refresh and clears the my-city marker. My city is
            // requested when it is unknown and not fetched, and the default location when the user
            // never chose one and it was never fetched.
            object[] myCity = SearchManager2.getMyCity();
            if (status == 1) {
                myCityFetchedReset();
            }
            // This first call, with every request flag false, queues nothing and only reads the
            // stored saved locations. Null means none are stored, which also triggers a fetch.
            bool getSaved = getUserLocations(null, false, false, false, false) == null;
            bool getMyCity = myCity == null && !MYCITY_FETCHED;
            bool getMyDefault = !LOCATION_CHANGED && !DEFAULT_FETCHED;
            // updateWoTest true skips the 24-hour wait for the saved-locations refresh.
            getUserLocations(ticket, getSaved || status == 1, getMyCity, getMyDefault, true);
            // With Ticket.NETWORK the job returns the ticket itself.
            if ((ticket.flags & Ticket.NETWORK) == 0) {
                returnTicket(ticket, 0, null);
            }
        }

        // Cell location caches
        private static readonly object SYNC = new object();
        /// <summary>
        /// Sentinel meaning the server knows no location for a cell. It is compared by reference,
        /// so it must never be copied into a new array.
        /// </summary>
        public static readonly object[] CELL_LOCATION_NOT_FOUND = new object[17];
        /// <summary>
        /// Location packets waiting for upload. Keys are built by createLocationPackage and values
        /// are the cell-id vectors seen before that position; one vector can sit under two keys.
        /// </summary>
        private static Hashtable s_beaconDBPackets;
        /// <summary>
        /// Cell ids seen since the last location packet, oldest first.
        /// </summary>
        private static Vector s_beaconDBCellIDs;
        /// <summary>
        /// Location of the current cell; null while unknown or while a query is pending.
        /// </summary>
        private static object[] s_currentCellIDLocation;
        /// <summary>
        /// Copy of the previous cell's location, returned by getCellIDLocation while the current
        /// cell has none.
        /// </summary>
        static object[] s_lastKnownCellLocation;

        /// <summary>
        /// Set when the server answered that the current cell has no location.
        /// </summary>
        private static bool s_currentCellIDLocationNotFound;

        /// <summary>
        /// Set when setCurrentCellID sends a cell query.
        /// </summary>
        public static bool s_refreshScreenOnZoneTagAnswer = false;
        /// <summary>
        /// initCellIDTracking clears this unless configuration slot 13 is true and the device
        /// supports cell reporting.
        /// </summary>
        public static bool CELL_DATA_TRACKING_ENABLED = true;
        /// <summary>
        /// Taken from configuration slot 14 and reread by initCellIDTracking.
        /// </summary>
        public static bool ENABLE_CELL_LOC_UI = false;
        /// <summary>
        /// True when the device exposes cell data through either of the two property families read
        /// by trackCellData.
        /// </summary>
        public static bool CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE = javaNet.lang.System.getProperty("com.sonyericsson.net.cmcc") != null || javaNet.lang.System.getProperty("CellID") != null;
        /// <summary>
        /// Time of the last cell read, used to skip reads within 30 s of it.
        /// </summary>
        public static long s_lastDataTrackedTime;
        /// <summary>
        /// Debug log buffer, allocated at type initialization while the tracking flag still holds
        /// its initial true.
        /// </summary>
        public static StringBuffer s_cellTowerTestingLog = CELL_DATA_TRACKING_ENABLED ? new StringBuffer(500) : null;
        public static long s_debugStartTime = CELL_DATA_TRACKING_ENABLED ? javaNet.lang.System.currentTimeMillis() : 0;


        /// <summary>
        /// Initializes the beacon DB in-memory cache if it doesn't exist yet.
        /// </summary>
        private static void initBeaconDBDataIfNeeded()
        {
            // Creates the packet table and the pending cell-id vector on first use. Callers
            // already hold SYNC, and C# monitors allow the same thread to enter it again.
            lock(SYNC)
            {
                if (s_beaconDBPackets == null)
                {
                    s_beaconDBPackets = new Hashtable();
                }
                if (s_beaconDBCellIDs == null)
                {
                    s_beaconDBCellIDs = new Vector(15, 5);
                }
            }
        }
        /// <summary>
        /// Current and previous cell ids in the form "cid:lac:mnc:mcc"; createLocationPackage
        /// compares them to detect a cell change.
        /// </summary>
        private static string s_currentCellID;
        private static string s_previousCellID;
        /// <summary>
        /// Recent query answers, oldest first, each laid out by CELL_LOC_CACHE_*; hits are moved to
        /// the end.
        /// </summary>
        private static Vector s_cachedCellLocations = new Vector(MAX_CELL_LOCATIONS_QUERY_CACHE+1);

        /// <summary>
        /// Updates the current CellID. The CellID cache is updated accordingly. If the new cellID was not found to
        /// have the user's location (from recent packages/server), the ticket will be sent to the server.
        /// </summary>
        public static void setCurrentCellID(string cellID, string lac, string mnc, string mcc, Ticket pTicket, bool pOverrideLegalActive)
        {
            // Joins the four parts with colons, for example "1234:56:7:89". The request builders
            // split the same format apart again.
            string newID= (new StringBuffer()).append(cellID).append(':').append(lac).append(':').append(mnc).append(':').append(mcc).ToString();
            bool returnedTicket = false;
            lock(SYNC)
            {
                // A new id is recorded before anything else, so nested calls see the cell as
                // unchanged.
                if (!Util.isEqual(s_currentCellID,newID))
                {
                    initBeaconDBDataIfNeeded();
                    s_previousCellID = s_currentCellID;
                    //need to update cell id so we don't recurse here
                    s_currentCellID=newID;

                    //check if we've got the location of the current CellID cached in memory
                    bool cachedLocationFound=false;
                    int size = s_cachedCellLocations.size();
                    // Searches from newest to oldest. An expired hit is removed and treated as
                    // absent. A valid hit becomes the current location, flagged when it is the
                    // sentinel, returns the ticket with status 0, and moves to the end with a
                    // fresh time.
                    for(int i=size-1;i>=0; i--)
                    {
                        if (((string)((object[])s_cachedCellLocations.elementAt(i))[CELL_LOC_CACHE_CELL_ID]).Equals(s_currentCellID))
                        {
                            object[] cachedCellLoc = (object[])s_cachedCellLocations.elementAt(i);
                            if ((javaNet.lang.System.currentTimeMillis()-((Long)cachedCellLoc[CELL_LOC_CACHE_TIMESTAMP]).longValue())>MAX_CELL_LOC_CACHE_TIME)
                            {
                                s_cachedCellLocations.removeElementAt(i);
                                break;
                            }
                            //found in memory cache - set as current and update the cached timestamp
                            s_currentCellIDLocation = (object[])cachedCellLoc[CELL_LOC_CACHE_LOCATION];
                            if(s_currentCellIDLocation == CELL_LOCATION_NOT_FOUND)
                                s_currentCellIDLocationNotFound = true;
                            else
                                s_currentCellIDLocationNotFound = false;
                            if(pTicket != null) {
                                LocalManager.getInstance(true).returnTicket(pTicket, 0, null);
                                returnedTicket = true;
                            }

                            cachedCellLoc[CELL_LOC_CACHE_TIMESTAMP] = new Long(javaNet.lang.System.currentTimeMillis());
                            // Appending first keeps index i pointing at the old entry, which is
                            // then removed.
                            s_cachedCellLocations.addElement(cachedCellLoc);
                            s_cachedCellLocations.removeElementAt(i);
                            cachedLocationFound = true;
                            break;
                        }
                    }

                    // On a miss, the previous cell's real location is kept as the last known one
                    // and the current location is cleared.
                    if (!cachedLocationFound)
                    {
                        //Keep the existing location as last known before clearing it
                        if( s_currentCellIDLocation != null &&
                            s_currentCellIDLocation != CELL_LOCATION_NOT_FOUND)
                        {
                            s_lastKnownCellLocation = new object[s_currentCellIDLocation.Length];
                            javaNet.lang.System.arraycopy(s_currentCellIDLocation, 0, s_lastKnownCellLocation, 0, s_lastKnownCellLocation.Length);
                            // Slot 9 of the copy becomes 4 when empty; otherwise only bit 4 of its
                            // value is kept, so a cell answer flagged 16 becomes 0.
                            s_lastKnownCellLocation[9] = (s_lastKnownCellLocation[9] == null) ? new Integer(4) :
                                new Integer(((Integer)s_lastKnownCellLocation[9]).intValue() & 4);
                        }
                        s_currentCellIDLocation=null;
                    }

                    //may not have the location of the new CellID
                    //readd the cellID to the queue
                    int cellidsLimitThreshold=s_beaconDBCellIDs.size();
                    // Counts pending ids plus every id held in packets, and a vector stored under
                    // both an in key and an out key counts twice. Below 100, the new id is
                    // appended. At 100, the oldest pending id is evicted first; with none pending,
                    // one packet holding several ids is cut to its first id and the new id added.
                    // If no packet can be cut, the new id is dropped.
                    Enumeration it = s_beaconDBPackets.keys();
                    while(it.hasMoreElements())
                    {
                        string key=(string)it.nextElement();
                        Vector data=(Vector)s_beaconDBPackets.get(key);
                        cellidsLimitThreshold += data.size();
                    }
                    //need to clean up our data as it grows too big for memory
                    if (cellidsLimitThreshold < MAX_CACHED_TUPLES)
                    {
                        s_beaconDBCellIDs.addElement(newID);
                    }
                    //have to start removing some entries
                    else
                    {
                        //first remove all the unsent CellIDs if any
                        if (s_beaconDBCellIDs.size() > 0)
                        {
                            s_beaconDBCellIDs.removeElementAt(0);
                            s_beaconDBCellIDs.addElement(newID);
                        }
                        //only have locations left
                        else
                        {
                            //want to remove all queries if possible
                            bool removedQueries = false;
                            Enumeration it2=s_beaconDBPackets.elements();
                            while(!removedQueries && it2.hasMoreElements())
                            {
                                Vector tempVector=(Vector)it2.nextElement();
                                if (tempVector.size() > 1)
                                {
                                    //only remove first one in case server is still processing, will still send whole packet.
                                    tempVector.setSize(1);
                                    removedQueries=true;
                                }
                            }

                            //possible that there are no locations yet.
                            if (removedQueries)
                            {
                                s_beaconDBCellIDs.addElement(newID);
                            }
                        }
                    }

                    // Query the server only when no valid GPS location is available.
                    if ((cachedLocationFound == false) &&
                        (!PhoneConstants.SupportsGPS || !useGPS() ||
                         ((object)LocationData.getInstance().getState() != (object)"Available")))
                    {
                        // A cell with no cached answer is queried only when GPS is unsupported,
                        // not allowed or not currently available, and the query ticket may take
                        // over pTicket.
                        s_refreshScreenOnZoneTagAnswer = true;
                        returnedTicket = LocalManager.getInstance(true).forceCellIDJob(true, pTicket, pOverrideLegalActive);
                    }
                }
                else // No cell ID change
                {
                    // ensure that this refresh doesn't happen over and over.
                    bool inCachedLocation = false;
                    // Same cell as before. A ticket is answered at once with status 0 when the
                    // cell has a cached answer, without another query.
                    int size = s_cachedCellLocations.size();
                    for(int i=size-1;i>=0; i--)
                    {
                        if (((string)((object[])s_cachedCellLocations.elementAt(i))[CELL_LOC_CACHE_CELL_ID]).Equals(s_currentCellID))
                        {
                            inCachedLocation = true;
                            break;
                        }
                    }
                    if(pTicket != null)
                    {
                        if(inCachedLocation)
                        {
                            // immediately return the query ticket because we don't want this to spam the server.
                            LocalManager.getInstance(true).returnTicket(pTicket, 0, null);
                            returnedTicket = true;
                        }
                    }
                }
                // Any ticket neither returned nor taken over by a queued query comes back with
                // status 12.
                if(!returnedTicket && pTicket != null)
                {
                    LocalManager.getInstance(true).returnTicket(pTicket, 12, null);
                }
            }
        }
        /// <summary>
        /// Returns the last set current cell ID
        /// </summary>
        public static string getCurrentCellID()
        {
            return s_currentCellID;
        }

        #region cellid_tracking

        /// <summary>
        /// Returns the location corresponding to the current cell id, or CELL_LOCATION_NOT_FOUND, or the last known cell location if the current cell id has no location yet.
        /// </summary>
        public static object[] getCellIDLocation()
        {
            object[] res;
            lock(SYNC)
            {
                // The sentinel wins; when the current location is unknown, the last known location
                // is returned, which may be null.
                if (s_currentCellIDLocationNotFound)
                    res=CELL_LOCATION_NOT_FOUND;
                else if (s_currentCellIDLocation == null)
                {
                    res = s_lastKnownCellLocation;
                }
                else
                    res=s_currentCellIDLocation;
            }
            return res;

        }

        /// <summary>
        /// Returns true if a location for the current cell id is available.
        /// </summary>
        public static bool currentCellIDLocationAvailable()
        {
            bool res;
            lock(SYNC)
            {
                // True only for a real location, not the sentinel and not the fallback.
                res=!s_currentCellIDLocationNotFound && s_currentCellIDLocation != null;
            }
            return res;
        }

        /// <summary>
        /// Pairs a position with the cell ids seen since the previous position. Only 17-slot
        /// locations typed 1823 or 1824 in slot 11 count, and only while ids are pending.
        /// </summary>
        public static void createLocationPackage(object[] location)
        {
            if (Util.isEmpty(s_beaconDBCellIDs))
            {
                return;
            }
            if (location==null || location.Length != 17 || location[11] == null)
            {
                return;
            }
            int type = ((Integer)location[11]).intValue();
            if (type != 1823 && type != 1824)
            {
                return;
            }
            object lat=((object[])location[0])[0];
            object lon=((object[])location[0])[1];
            object alt = location[13];
            if (alt == null)
            {
                alt = new Integer(-1);
            }
            object accuracy = location[12];
            if (accuracy == null)
            {
                accuracy = new Integer(-1);
            }
            object heading = location[14];
            if (heading == null)
            {
                heading = new Integer(-1);
            }
            // The key joins type, latitude, longitude, heading, altitude and accuracy, writes
            // absent values as -1, and ends in ":in", for example "1823:1.5:2.5:-1:-1:-1:in". An
            // identical position replaces the earlier vector under the same key.
            string locationName= (new StringBuffer()).append(type).append(':').append(lat).append(':').append(lon).append(':').append(heading).append(':').append(alt).append(':').append(accuracy).append(":in").ToString();
            string locationNameCellChange=null;
            // After a cell change, a second key ending in ":out" is stored with the same vector.
            if (!Util.isEqual(s_currentCellID, s_previousCellID))
            {
                locationNameCellChange=(new StringBuffer()).append(type).append(':').append(lat).append(':').append(lon).append(':').append(heading).append(':').append(alt).append(':').append(accuracy).append(":out").ToString();
            }
            lock(SYNC)
            {
                initBeaconDBDataIfNeeded();
                if (!Util.isEmpty(s_beaconDBCellIDs))
                {
                    s_beaconDBPackets.put(locationName,s_beaconDBCellIDs);
                    //advance the cell id from the previous packet
                    if (locationNameCellChange != null)
                    {
                        s_beaconDBPackets.put(locationNameCellChange,s_beaconDBCellIDs);
                    }
                    //flush the packets when there are too many
                    if (s_beaconDBPackets.size() > MAX_CELL_LOCATIONS_SUBMIT_CACHE)
                    {
                        LocalManager.getInstance(true).forceCellIDJob(false, null, false);
                    }

                    s_beaconDBCellIDs=new Vector(15, 5);
                }
            }
        }
        /// <summary>
        /// Retrieves a beacondb submit ticket to be sent to the server if there are tuples waiting to be sent.
        /// Returns null if (a) there is no cellid location to send (b) the user has not consented to legal terms (c) upcoming submit ticket is waiting to be serviced i.e., forwarding blocked.
        /// </summary>
        public static Ticket getBeaconDBSubmitTicket()
        {
            // Snapshots every packet as a {key, cell-id vector} pair into a new type-0 ticket with
            // bit 1024 cleared. Packets stay in the table until the answer confirms the upload, so
            // new ones can arrive meanwhile. The ticket is remembered weakly, and no other ticket
            // is issued until it carries flag 8 or is collected.
            if (isCellLegalAccepted() && isCellLocActive())
            {
                if (s_currentTicket != null)
                {
                    Ticket t = s_currentTicket.get() as Ticket;
                    if (t != null && (t.flags & 8) == 0)
                    {
                        //there's still a submit/send ticket waiting to be sent, so return null.
                        return null;
                    }
                }
                object[] locations = null;

                lock(SYNC)
                {
                    initBeaconDBDataIfNeeded();
                    if (s_beaconDBPackets.size() > 0)
                    {
                        locations = new object[s_beaconDBPackets.size()];

                        int pos = 0;
                        Enumeration it = s_beaconDBPackets.keys();
                        while (it.hasMoreElements())
                        {
                            string sss= (string)it.nextElement();
                            //initiate an array of cellids
                            object[] data = {sss, s_beaconDBPackets.get(sss)};
                            locations[pos++] = data;
                        }
                    }
                }
                if (locations != null)
                {
                    Ticket t = Ticket.getTicket(0);
                    t.flags = t.flags & ~1024;
                    t.jobID = METHOD_ZONETAGSUBMIT;
                    t.jobParams = locations;
                    t.manager = LocalManager.getInstance(true);

                    s_currentTicket = new RallaLinWeakReference(t);
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves a ticket to be sent to the server for the current cell id, or null if the ticket cannot be sent.
        /// Returns null if (a) the user has not consented to legal terms (b) there are no updated current cell ids available to query (c) upcoming query is waiting to be serviced i.e., forwarding blocked.
        /// </summary>
        public static Ticket getBeaconDBQueryTicket(Ticket t, bool overrideLegalAcitve)
        {
            // The caller can override the legal and active checks. A query is built only for a
            // known cell that has no location and no not-found answer. The caller's ticket is
            // reused when given, otherwise a ticket of type 27 is made, and the cell id becomes
            // its only parameter.
            if ((isCellLegalAccepted() && isCellLocActive())|| overrideLegalAcitve)
            {
                if (s_currentTicket != null)
                {
                    Ticket t2 = s_currentTicket.get() as Ticket;
                    if (t2 != null && (t2.flags & 8) == 0)
                    {
                        //there's still a submit/send ticket waiting to be sent, so return null.
                        return null;
                    }
                }
                string currCellId = null;
                lock(SYNC)
                {
                    if (!Util.isEmpty(s_currentCellID) && s_currentCellIDLocation == null && !s_currentCellIDLocationNotFound)
                        currCellId = s_currentCellID;
                }
                if (currCellId != null)
                {
                    //if t is not null, it is a user ticket or a send ticket
                    Ticket newTicket = t != null ? t : Ticket.getTicket(27);
                    newTicket.flags = newTicket.flags & ~1024;
                    newTicket.jobID = METHOD_ZONETAGQUERY;
                    newTicket.jobParams = new object[] {currCellId};
                    newTicket.manager = LocalManager.getInstance(true);

                    s_currentTicket = new RallaLinWeakReference(newTicket);
                    return newTicket;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds request bytes for the jobs that processJob does not handle; unknown job ids
        /// return null.
        /// </summary>
        public override byte[] addServiceRequest(Ticket job) {
            switch (job.jobID) {
                case METHOD_ZONETAGSUBMIT:
                    return __addServiceRequestBeaconDBSubmit(job);
                case METHOD_ZONETAGQUERY:
                    return __addServiceRequestBeaconDBQuery(job);
                case METHOD_GETUSERLOCATIONS:
                    return __addServiceRequestGetUserLocations(job);
                case METHOD_GETGEOCOORDS:
                    return __addServiceRequestGetGeoCoordinates(job);
                case METHOD_GETSAVEDROUTES:
                    return __addServiceRequestGetSavedRoutes(job);
                case METHOD_ADDSAVEDLOCATION:
                case METHOD_UPDATESAVEDLOCATION:
                    return __addServiceRequestAddOrUpdateSavedLocation(job);
                case METHOD_REMOVESAVEDLOCATION:
                    return __addServiceRequestRemoveSavedLocation(job);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null response returns the ticket with status 3. The saved-locations fetching flag is
        /// cleared even if parsing throws.
        /// </summary>
        public override void processServiceResponse(Ticket job, string version, InputStream response){
            if (job == null){
                return;
            }
            if (response == null){
                returnTicket(job, 3, null);
                return;
            }

            WbxmlParser serviceParser = new WbxmlParser();
            serviceParser.setInput(response, "UTF-8");
            switch (job.jobID) {
                case METHOD_ZONETAGSUBMIT:
                    __processServiceResponseBeaconDBSubmit(job, serviceParser);
                    break;
                case METHOD_ZONETAGQUERY:
                    __processServiceResponseBeaconDBQuery(job, serviceParser);
                    break;
                case METHOD_GETUSERLOCATIONS:
                    try {
                        __processServiceResponseGetUserLocations(job, serviceParser);
                    } finally {
                        isFetchingSavedLocations = false;
                    }
                    break;
                case METHOD_GETGEOCOORDS:
                    __processServiceResponseGetGeoCoordinates(job, serviceParser);
                    break;
                case METHOD_GETSAVEDROUTES:
                    __processServiceResponseGetSavedRoutes(job, serviceParser);
                    break;
                case METHOD_ADDSAVEDLOCATION:
                case METHOD_UPDATESAVEDLOCATION:
                    __processServiceResponseAddOrUpdateSavedLocation(job, serviceParser);
                    break;
                case METHOD_REMOVESAVEDLOCATION:
                    __processServiceResponseRemoveSavedLocation(job, serviceParser);
                    break;
            }
        }

        /// <summary>
        /// Writes one element per packet with its type and coordinates, then one child per cell id,
        /// walking both lists backwards. Type 1823 adds the heading part of the key, and 1824 adds
        /// the altitude and accuracy parts. The buffer starts at 1024 bytes.
        /// </summary>
        private byte[] __addServiceRequestBeaconDBSubmit(Ticket job) {
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);
            startQuery(1792, serializer);
            serializer.startTag(8962); //pd
            serializer.startTag(8963); //command
            serializer.attribute(1792, 1822);
            object[] events = job.jobParams;
            int count = events.Length;
            while (count-- > 0) {
                object[] pair = (object[])events[count];
                // Splits the packet key back into the parts createLocationPackage joined; position
                // 0 is the type.
                string[] source = Util.split((string)pair[0], ':');
                int locationType = Integer.parseInt(source[0]);
                serializer.startTag(9017);
                serializer.attribute(1792, locationType);
                serializer.attribute(1831, source[1]);
                serializer.attribute(1832, source[2]);
                if (locationType == 1823)
                {
                    serializer.attribute(1837, source[3]);
                } else if (locationType == 1824)
                {
                    serializer.attribute(1836, source[4]);
                    serializer.attribute(1838, source[5]);
                }

                Vector cellids = (Vector)pair[1];
                int num = cellids.size();
                while (num-- > 0) {
                    // Each id splits into cell id, lac, mnc and mcc, in that order.
                    string[] cells=Util.split((string)cellids.elementAt(num), ':');
                    serializer.startTag(9018);
                    serializer.attribute(1793, cells[0]);
                    serializer.attribute(1826, cells[1]);
                    serializer.attribute(1827, cells[2]);
                    serializer.attribute(1828, cells[3]);
                    serializer.endTag();
                }
                serializer.endTag();
            }
            serializer.endTag();
            serializer.endTag();
            serializer.endTag();
            serializer.endDocument();
            serializer.flush();
            return os.toByteArray();
        }

        /// <summary>
        /// The result is 0 unless the pd element's first child is a command, which sets 12; other
        /// top-level elements are skipped whole. On 0 the uploaded keys are removed from the packet
        /// table, including a newer packet that replaced one under the same key.
        /// </summary>
        private void __processServiceResponseBeaconDBSubmit(Ticket job, WbxmlParser serviceParser) {
            int done = 0;
            while (true) {
                int parserEvent = AbstractManager.nextHandleErrors(serviceParser);
                if (parserEvent == WbxmlParser.END_DOCUMENT)
                    break;
                if (parserEvent != WbxmlParser.START_TAG) continue;
                int tag = serviceParser.getName();
                switch (tag) {
                    case 8961://error
                        break;
                    case 8962://pd
                        parserEvent = serviceParser.next();
                        if (parserEvent != WbxmlParser.START_TAG) continue;
                        int command = serviceParser.getName();
                        if (command != 8963)
                            continue;
                        done = 12;
                        break;
                    default:
                        serviceParser.skipCurrentTag();
                        break;
                }
            }
            if (done == 0) {
                object[] packets = job.jobParams;
                lock(SYNC){
                    initBeaconDBDataIfNeeded();
                    //remove uploaded data
                    int count = packets.Length;
                    while (count-- > 0) {
                        object[] removed = (object[])packets[count];
                        s_beaconDBPackets.remove(removed[0]);
                    }
                }
            }
            returnTicket(job, done, null);
        }

        /// <summary>
        /// The cell id parameter is split into its four parts; an absent or malformed id sends four
        /// unset attributes.
        /// </summary>
        private byte[] __addServiceRequestBeaconDBQuery(Ticket job){
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);
            startQuery(1821, serializer);
            string[] cellID=job.jobParams[0] != null ? Util.split((string)job.jobParams[0], ':') : new string[4];
            if(cellID.Length != 4)
                cellID=new string[4];
            serializer.startTag(8990);
            serializer.startTag(8993);
            serializer.attribute(1825, cellID[0]);
            serializer.attribute(1826, cellID[1]);
            serializer.attribute(1827, cellID[2]);
            serializer.attribute(1828, cellID[3]);
            serializer.endTag();
            serializer.endTag();
            serializer.endTag();
            serializer.endDocument();
            serializer.flush();
            return os.toByteArray();
        }

        /// <summary>
        /// Handles the answer to a cell id location query
        /// </summary>
        private void __processServiceResponseBeaconDBQuery(Ticket job, WbxmlParser serviceParser) {
            // Parses the plocation, a later one replacing an earlier one, and marks it with flag
            // 16 in slot 9. If the cell is still current, the answer updates the current location,
            // with status 0 for a location and 4 otherwise. The answer is cached either way, a
            // miss as the sentinel, so a late answer for a cell already left still fills the
            // cache.
            object[] cellidLocation = null;
            while (true) {
                int event1 = AbstractManager.nextHandleErrors(serviceParser);
                if (event1 == WbxmlParser.END_DOCUMENT)
                    break;
                if (event1 != WbxmlParser.START_TAG) continue;
                int tag = serviceParser.getName();
                switch (tag) {
                    case 8961://error
                        break;
                    case 8968://plocation
                        cellidLocation = parseLocation(serviceParser);
                        if (cellidLocation != null) {
                            cellidLocation[9] = new Integer(16);
                        }
                        break;
                    default:
                        serviceParser.skipCurrentTag();
                        break;
                }
            }
            int ret = 4;
            string cellidQueried = (string)job.jobParams[0];
            lock(SYNC){
                if (Util.isEqual(s_currentCellID,cellidQueried))
                {
                    if(cellidLocation == null)
                    {
                        s_currentCellIDLocationNotFound = true;
                    } else
                    {
                        s_lastKnownCellLocation=s_currentCellIDLocation;
                        s_currentCellIDLocation = cellidLocation;
                        s_currentCellIDLocation[5] = Str.t[1037];
                        s_currentCellIDLocationNotFound = false;
                        ret = 0;
                    }
                }
                // Save the cached location
                updateCellLocCache(cellidLocation == null ? CELL_LOCATION_NOT_FOUND : cellidLocation,
                    cellidQueried);
            }
            returnTicket(job, ret, null);
        }

        /// <summary>
        /// Update the cached cell location values
        /// </summary>
        private void updateCellLocCache(object[] location, string cellID)
        {
            //Remove old entries
            for(int i = s_cachedCellLocations.size() - 1; i >= 0; i--)
            {
                // Scanning from newest, expired entries are removed until the entry for this cell
                // is found and removed; older entries beyond it are not checked.
                if(((string)((object[])s_cachedCellLocations.elementAt(i))[CELL_LOC_CACHE_CELL_ID]).Equals(cellID))
                {
                    //already in the cache, remove the entry
                    s_cachedCellLocations.removeElementAt(i);
                    break;
                } else if(javaNet.lang.System.currentTimeMillis() - ((Long)((object[])s_cachedCellLocations.elementAt(i))[CELL_LOC_CACHE_TIMESTAMP]).longValue() > MAX_CELL_LOC_CACHE_TIME)
                {
                    s_cachedCellLocations.removeElementAt(i);
                }
            }
            //Add new entry
            s_cachedCellLocations.addElement(new object[] {cellID, new Long(javaNet.lang.System.currentTimeMillis()), location});
            //Remove if size is greater than MAX_CELL_LOCATIONS_QUERY_CACHE
            if(s_cachedCellLocations.size() > MAX_CELL_LOCATIONS_QUERY_CACHE)
            {
                // Adding an eleventh entry drops the oldest, at position 0.
                s_cachedCellLocations.removeElementAt(0);
            }
        }

        /// <summary>
        /// Adds one searchtype element per requested kind, reading the four Boolean arguments by
        /// position; the closing tag ends the query element from startQuery.
        /// </summary>
        private byte[] __addServiceRequestGetUserLocations(Ticket job) {
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);
            startQuery(1812, serializer);
            object[] args = job.jobParams;
            if (Boolean.TRUE.Equals(args[0])) {
                serializer.stringTag(9007, "mycity");
            }
            if (Boolean.TRUE.Equals(args[1])) {
                serializer.stringTag(9007, "default");
            }
            if (Boolean.TRUE.Equals(args[2])) {
                serializer.stringTag(9007, "saved");
            }
            if (Boolean.TRUE.Equals(args[3])) {
                serializer.stringTag(9007, "recent");
            }
            serializer.endTag();
            serializer.endDocument();
            serializer.flush();

            return os.toByteArray();
        }

        /// <summary>
        /// Sorts the locations by their searchtype text in slot 9 and then clears that slot;
        /// locations of other kinds are dropped. A canceled ticket returns status 2 before any
        /// cache changes.
        /// </summary>
        private void __processServiceResponseGetUserLocations(Ticket job, WbxmlParser serviceParser) {
            object[] args = job.jobParams;
            Vector savedLocationsHolder = new Vector(20);
            Vector recentHolder = new Vector(5);
            object[] myCityloc = null;
            object[] myDefaultloc = null;
            while (true) {
                int event1 = AbstractManager.nextHandleErrors(serviceParser);
                if (event1 == WbxmlParser.END_DOCUMENT)
                    break;
                if (event1 == WbxmlParser.START_TAG) {
                    int tag = serviceParser.getName();
                    switch (tag) {
                        case 8968:
                            object[] loc = parseLocation(serviceParser);
                            if (loc != null) {
                                string localName = (string)loc[9];
                                loc[9] = null;
                                if (Util.isEqual(localName, "saved"))
                                {
                                    savedLocationsHolder.addElement(loc);
                                }
                                else if (Util.isEqual(localName, "recent"))
                                {
                                    recentHolder.addElement(loc);
                                }
                                else if (Util.isEqual(localName, "default"))
                                {
                                    myDefaultloc = loc;
                                }
                                else if (Util.isEqual(localName, "mycity"))
                                {
                                    myCityloc = loc;
                                }
                            }
                            break;
                    }
                }
            }
            if (job.isCanceled()) {
                returnTicket(job, 2, null);
                return;
            }

            object[] temp;

            lock(SYNC)
            {
                // Saved locations are replaced, and the time and storage updated, only when they
                // were requested.
                if (Boolean.TRUE.Equals(args[2])) {
                    m_cachedSavedLocations = new object[savedLocationsHolder.size()];
                    savedLocationsHolder.CopyTo(m_cachedSavedLocations);
                }
                if (Boolean.TRUE.Equals(args[3])) {
                    // Recent server locations go straight to storage and are read back by
                    // getRecentlyUsedLocationsOnServer.
                    temp = new object[recentHolder.size()];
                    recentHolder.CopyTo(temp);
                    StorageManager.storeDataObject_NE(RMS_LRU_SERVER, temp, 0);
                }

                // The fetch time is stored with the saved list, which restarts the 24-hour wait.
                if (Boolean.TRUE.Equals(args[2])) {
                    m_lastSavedLocationsRequest = javaNet.lang.System.currentTimeMillis();
                    StorageManager.storeDataObject_NE(RMS_SAVED_LOCATIONS_TIME, new Long(m_lastSavedLocationsRequest), 0);
                    updateRMSCache(RMS_SAVED_LOCATIONS);
                }

                updateRMSCache(RMS_LRU_SERVER);

                // A server my-city location fills only an empty slot, and the default location is
                // applied only while the user has not chosen one. Applying it through
                // setSearchLocation sets LOCATION_CHANGED, so later defaults are ignored.
                if (Util.isLocationValid(myCityloc, true) && SearchManager2.getMyCity() == null) {
                    SearchManager2.setMyCity(myCityloc);
                }
                if (Util.isLocationValid(myDefaultloc, true) && !LOCATION_CHANGED) {
                    setSearchLocation(myDefaultloc);
                }
            }
            returnTicket(job, 0, null);
        }

        /// <summary>
        /// A cell id selects query type 1821 and is sent in four parts. Otherwise the type is 1798,
        /// and lat and lon are sent when given, else args[0], args[1] and the language.
        /// </summary>
        private byte[] __addServiceRequestGetGeoCoordinates(Ticket job) {
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);
            object[] args = job.jobParams;
            string[] latlon = (string[])args[3];
            string[] cellID = (string[])args[4];
            if (cellID == null) {
                startQuery(1798, serializer);
            } else {
                startQuery(1821, serializer);
            }
            if (cellID != null && cellID.Length != 0) {
                serializer.startTag(8993);
                serializer.attribute(1825, cellID[0]);
                serializer.attribute(1826, cellID[1]);
                serializer.attribute(1827, cellID[2]);
                serializer.attribute(1828, cellID[3]);
                serializer.endTag();
            } else if (latlon != null && latlon.Length != 0) {
                serializer.stringTag(8975, latlon[0]);
                serializer.stringTag(8976, latlon[1]);
            } else {
                serializer.stringTag(8973, (string)args[0]);
                serializer.stringTag(8974, (string)args[1]);
                serializer.stringTag(9014, Util.getLanguage_string());
            }
            serializer.endTag();
            serializer.endDocument();
            serializer.flush();
            return os.toByteArray();
        }

        /// <summary>
        /// Handle the response from the geocoding request to the server
        /// @param   job   Ticket
        /// @param   serviceParser   WbxmlParser
        /// </summary>
        private void __processServiceResponseGetGeoCoordinates(Ticket job, WbxmlParser serviceParser){
            // Keeps only valid locations that have an address slot, and a canceled ticket returns
            // status 2. With no results, null is stored, so the next getGeoCoordinates call with
            // the same key asks again.
            Vector alert = new Vector(5);
            while (true) {
                int event1 = AbstractManager.nextHandleErrors(serviceParser);
                if (event1 == WbxmlParser.END_DOCUMENT)
                    break;
                if (event1 == WbxmlParser.START_TAG) {
                    int tag = serviceParser.getName();
                    switch (tag) {
                        case 8968:
                            object[] loc = parseLocation(serviceParser);
                            if (loc != null && loc[1] != null) {
                                alert.addElement(loc);
                            }
                            break;
                    }
                }
            }
            if (job.isCanceled()) {
                returnTicket(job, 2, null);
                return;
            }
            object[] resultArray = null;
            lock(SYNC) { 
                if (!Util.isEmpty(alert)) {
                    resultArray = new object[alert.size()];
                    alert.CopyTo(resultArray);
                }
                m_cachedGeoCoords = resultArray;
            }
            returnTicket(job, 0, null);
        }

        /// <summary>
        /// Builds the saved routes request
        /// </summary>
        private byte[] __addServiceRequestGetSavedRoutes(Ticket job) {
            // Built without startQuery: a fixed type 1818, transaction id "103", timestamp "0" and
            // no body.
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);
            serializer.startTag(8960);//request
            serializer.attribute(1792, 1818);//type
            serializer.attribute(1793, "103");//tid
            serializer.attribute(1797, "0");//timestamp
            serializer.endTag();
            serializer.endDocument();
            serializer.flush();

            return os.toByteArray();
        }

        /// <summary>
        /// Handles the saved routes response
        /// @param   job   Ticket
        /// @param   serviceParser   WbxmlParser
        /// </summary>
        private void __processServiceResponseGetSavedRoutes(Ticket job, WbxmlParser serviceParser) {
            // Each route element starts a three-slot route, filled by its name and by the two
            // latloncode locations typed 1807 and 1808. At the route's end tag, only routes that
            // pass isRouteValid are kept.
            Vector alert = new Vector(10);
            object[] route = null;
            while (true) {
                int event1 = AbstractManager.nextHandleErrors(serviceParser);
                if (event1 == WbxmlParser.END_DOCUMENT)
                    break;
                if (event1 == WbxmlParser.START_TAG) {
                    int tag = serviceParser.getName();
                    switch (tag) {
                        case 8968: //route
                            route = new object[SVR_ARRAY_LENGTH];
                            break;
                        case 8969:
                            break;
                        case 8970: //name
                            route[SVR_NAME] = serviceParser.nextText();
                            break;
                        case 9003: //srcloc
                            int type = serviceParser.findAttributeValue(1792);
                            if (type == 1807) //1807-s_loc 1808-d_loc
                            {
                                route[SVR_START_LOC] = parseLocation(serviceParser);
                            } else if (type == 1808) {
                                route[SVR_DEST_LOC] = parseLocation(serviceParser);
                            }
                            break;
                    }
                } else if (event1 == WbxmlParser.END_TAG) {
                    int tag = serviceParser.getName();
                    switch (tag) {
                        case 8968:
                            if (isRouteValid(route)) {
                                alert.addElement(route);
                            }
                            break;
                    }
                }
            }
            // A canceled ticket leaves the cache as it was. Otherwise the list replaces the cache,
            // and both the fetch time and the list are stored.
            if (job.isCanceled()) {
                returnTicket(job, 2, null);
                return;
            }

            object[] temp = new object[alert.size()];
            alert.CopyTo(temp);
            lock(SYNC) {
                m_cachedRoutes = temp;
                m_lastSavedRoutesRequest = javaNet.lang.System.currentTimeMillis();
                StorageManager.storeDataObject_NE(RMS_SAVED_ROUTES_TIME, new Long(m_lastSavedRoutesRequest), 0);
                updateRMSCache(RMS_SAVED_ROUTES);
            }
            returnTicket(job, 0, null);
        }

        /// <summary>
        /// Builds the add/update saved location request out of the job parameters
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        private byte[] __addServiceRequestAddOrUpdateSavedLocation(Ticket job) {
            // Uses action 1816 for renames and my city, and 1811 for new locations. The name
            // element carries the address from Util.getAddressFromLoc with argument 1, and a
            // rename adds a second name element typed "new". Coordinates in slot 0 are required.
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");

            serializer.startDocument("UTF-8", null);
            object[] args = job.jobParams;
            object[] location = (object[])args[0];
            string updatedName = (string)args[1];
            bool bSaveMyCity = Boolean.TRUE.Equals(args[2]);
            startQuery(1792, serializer);
            serializer.startTag(8962); //pd

            serializer.startTag(8963); //command
            if (bSaveMyCity || updatedName != null) {
                serializer.attribute(1792, 1816); //action
            } else {
                serializer.attribute(1792, 1811); //action
            }

            //If MyCity - add this information
            if (bSaveMyCity) {
                serializer.startTag(9007); // searchtype
                serializer.text("mycity");
                serializer.endTag();
            }
            
            serializer.stringTag(8970, Util.getAddressFromLoc(location, 1)); //name
            //only when renaming
            if (updatedName != null) {
                serializer.startTag(8970);
                serializer.attribute(1792, "new");
                serializer.text(updatedName);
                serializer.endTag();
            }
            
            serializer.stringTag(8974, (string)location[3]); //countrycode
            serializer.stringTag(8982, (string)location[1]); //addr2
            serializer.stringTag(8984, (string)location[6]); //loctype
            serializer.stringTag(8983, (string)location[2]); //addr3
            serializer.stringTag(8972, (string)location[4]); //addrtext
            
            serializer.stringTag(8975, ((string[])location[0])[0]);//lat
            serializer.stringTag(8976, ((string[])location[0])[1]);//lon
            serializer.endTag();
            serializer.endTag();
            serializer.endTag();

            serializer.endDocument();
            serializer.flush();
            return os.toByteArray();
        }

        /// <summary>
        /// A command whose attribute value is 1815 throws a CommunicationException; otherwise the
        /// ticket returns 0, or 2 if canceled. addSavedLocation already updated the local list, and
        /// nothing changes it here.
        /// </summary>
        private void __processServiceResponseAddOrUpdateSavedLocation(Ticket job, WbxmlParser serviceParser) {
            while (true) {
                int parserEvent = AbstractManager.nextHandleErrors(serviceParser);
                if (parserEvent == WbxmlParser.END_DOCUMENT) {
                    break;
                }
                if (parserEvent == WbxmlParser.START_TAG) {
                    int tag = serviceParser.getName();
                    if (tag == 8963) {//command
                        int countAttr = serviceParser.getAttributeCount();
                        while (countAttr-- > 0) {
                            if (serviceParser.getAttributeValue(countAttr) == 1815) {
                                throw new CommunicationException("", 4);
                            }
                        }
                    }
                }
            }
            if (job.isCanceled()) {
                returnTicket(job, 2, null);
                return;
            }
            returnTicket(job, 0, null);
        }

        /// <summary>
        /// Sends a remove command (action 1815) naming the location.
        /// </summary>
        private byte[] __addServiceRequestRemoveSavedLocation(Ticket job)  {
            ByteArrayOutputStream os = new ByteArrayOutputStream(FREE_TRAFFIC_ALERTS);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);
            string locationName = (string)job.jobParams[0];
            startQuery(1792, serializer);
            serializer.startTag(8962);
            serializer.startTag(8963);
            serializer.attribute(1792, 1815);
            serializer.stringTag(8970, locationName);
            serializer.endTag();
            serializer.endTag();
            serializer.endTag();

            serializer.endDocument();
            serializer.flush();
            return os.toByteArray();
        }

        /// <summary>
        /// Reads the whole answer. If reading throws, the finally block puts the location back into
        /// the saved list before the exception propagates.
        /// </summary>
        private void __processServiceResponseRemoveSavedLocation(Ticket job, WbxmlParser serviceParser) {
            bool failed = true;
            try {
                int parserEvent;
                do {
                    parserEvent = AbstractManager.nextHandleErrors(serviceParser);
                } while (parserEvent != WbxmlParser.END_DOCUMENT);
                failed = false;
                if (job.isCanceled()) {
                    returnTicket(job, 2, null);
                } else {
                    returnTicket(job, 0, null);
                }
            } finally {
                if (failed) {
                    undeleteRemovedSavedLocation((string)job.jobParams[0]);
                }
            }
        }


        /// <summary>
        /// Parses a location out of the current element.
        /// 
        /// @param parser The xml parser
        /// @return the parsed location, or null if it is not valid
        /// </summary>
        private static object[] parseLocation(WbxmlParser parser) {
            // Reads children until the end tag matching the element it started on, filling a
            // 17-slot location. Slot 0 gets lat/lon, 1 and 2 the address lines, 3 the country
            // code, 4 the address text, 5 the name, 6 the location type and 9 the searchtype text;
            // unknown children are skipped whole. Slot 1 defaults to an empty string, and null is
            // returned when Util.isLocationValid rejects the result.
            object[] temp = new object[17];
            temp[0] = new string[2];
            temp[1] = "";

            int mptag = parser.getName();
            while (true) {
                int status = AbstractManager.nextHandleErrors(parser);
                if (status == WbxmlParser.END_TAG) {
                    if (parser.getName() == mptag) {
                        break;
                    }
                } else if (status == WbxmlParser.START_TAG) {
                    int tag = parser.getName();
                    switch (tag) {
                        case 8975: //lat
                            ((string[])temp[0])[0] = parser.nextText();
                            break;
                        case 8976: //lon
                            ((string[])temp[0])[1] = parser.nextText();
                            break;
                        case 8974: //countrycode
                            temp[3] = parser.nextText();
                            break;
                        case 8982: //addr2
                            temp[1] = parser.nextText();
                            break;
                        case 8983: //addr3
                            temp[2] = parser.nextText();
                            break;
                        case 8984: //loctype
                            temp[6] = parser.nextText();
                            break;
                        case 8972: //addrtext
                            temp[4] = parser.nextText();
                            break;
                        case 8970: //name
                            temp[5] = parser.nextText();
                            break;
                        case 9015:
                            temp[7] = parser.nextText();
                            break;
                        case 9016:
                            temp[8] = parser.nextText();
                            break;
                        case 9007: //searchtype
                            temp[9] = parser.nextText();
                            break;
                        case 8979:
                            temp[10] = parser.nextText();
                            break;
                        case 8969:
                            temp[13] = parser.nextText();
                            break;
                        default:
                            parser.skipCurrentTag();
                            break;
                    }
                }
            }
            if (Util.isLocationValid(temp, true)) {
                return temp;
            }
            return null;
        }

        #region CellID Locations
        /// <summary>
        /// Serialized on the type. Runs only where cell data is supported and enabled, and only
        /// with legal and active consent unless that is overridden. Without a position and without
        /// force, reads within 30 s of the last one are skipped.
        /// </summary>
        public static void trackCellData(object[] location, bool forceUpdate, Ticket pTicket, bool pOverrideLegalActive){
            lock (typeof(LocalManager)) {
                if (CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && CELL_DATA_TRACKING_ENABLED) {
                    if ((isCellLegalAccepted() && isCellLocActive()) || pOverrideLegalActive) {
                        try {
                            long now = javaNet.lang.System.currentTimeMillis();
                            if (!forceUpdate && location == null && (now - LocalManager.s_lastDataTrackedTime) < 30000) {
                                return;
                            }
                            LocalManager.s_lastDataTrackedTime = now;
                            string cid = "";
                            string lac = "";
                            string mnc = "";
                            string mcc = "";
                            // The first property family gives a hex cell id and area code, which
                            // are converted to decimal, so "1A2B" becomes "6699". Country and
                            // network codes are parsed as decimal. A value that does not parse
                            // stays as read.
                            if (javaNet.lang.System.getProperty("com.sonyericsson.net.cmcc") != null) {
                                mcc = javaNet.lang.System.getProperty("com.sonyericsson.net.cmcc");
                                mnc = javaNet.lang.System.getProperty("com.sonyericsson.net.cmnc");
                                cid = javaNet.lang.System.getProperty("com.sonyericsson.net.cellid");
                                lac = javaNet.lang.System.getProperty("com.sonyericsson.net.lac");
                                try {
                                    if (cid != null) {
                                        cid = ""+Integer.parseInt(cid, 16);
                                    }
                                } catch (System.Exception) {}
                                try {
                                    if (lac != null) {
                                        lac = ""+Integer.parseInt(lac, 16);
                                    }
                                } catch (System.Exception) {}
                                try {
                                    if(mcc != null) {
                                        mcc = ""+Integer.parseInt(mcc);
                                    }
                                } catch (System.Exception) {}
                                try {
                                    if(mnc != null) {
                                        mnc = ""+Integer.parseInt(mnc);
                                    }
                                } catch (System.Exception) {}
                            } else if(javaNet.lang.System.getProperty("CellID") != null) {
                                // The other family gives the cell id and area code directly. It
                                // takes the country and network codes from the first three and
                                // next three IMSI digits, so "123456789" gives "123" and "456".
                                // Any failure leaves them empty.
                                cid = javaNet.lang.System.getProperty("CellID");
                                lac = javaNet.lang.System.getProperty("LocAreaCode");
                                try {
                                    string x = javaNet.lang.System.getProperty("IMSI");
                                    mcc = x.Substring(0, 3);
                                    mnc = x.Substring(3, 3);
                                } catch (System.Exception) {
                                }
                            }
                            // Updates the current cell, then pairs a real position with the
                            // pending cell ids unless the call is an override. All exceptions are
                            // swallowed.
                            setCurrentCellID(cid, lac, mnc, mcc, pTicket, pOverrideLegalActive);
                            if(location != null && !pOverrideLegalActive)
                                createLocationPackage(location);
                        } catch (System.Exception) {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the location option for cell id tracking
        /// </summary>
        public static void initCellIDTracking(Vector vecPData) {
            // Reads configuration slots 13 and 14 when exactly one panel entry exists, after
            // resetting the UI flag to false. Tracking stays off unless slot 13 is true and the
            // device supports cell reporting.
            if (vecPData == null) {
                vecPData = new Vector(1);
                RallaLin.s_rallalin.appCfgMgr.getPanelData(2, vecPData);
            }
            object[] pData;
            bool enableCellLocationTracking = false;
            ENABLE_CELL_LOC_UI = false;
            if (vecPData.size() == 1) {
                pData = (object[])vecPData.elementAt(0);
                Boolean ena = (Boolean)pData[13];
                if (ena != null) {
                    enableCellLocationTracking = ena.booleanValue();
                }
                ena = (Boolean)pData[14];
                if (ena != null) {
                    ENABLE_CELL_LOC_UI = ena.booleanValue();
                }
            }
            CELL_DATA_TRACKING_ENABLED = PhoneConstants.SupportsCellReporting == false ? false : enableCellLocationTracking;
        }

        /// <summary>
        /// Logs debugging output for cell tower activity
        /// </summary>
        /// <param name="logLine">The text to log</param>
        public static void debugLogCellActivity(string logLine) {
            // Prefixes the seconds since start, and empties the buffer once it holds 2048
            // characters before appending.
            logLine = "["+(javaNet.lang.System.currentTimeMillis()-s_debugStartTime)/1000 + "s] "+logLine;
            if(s_cellTowerTestingLog.Length >= 2048) {
                s_cellTowerTestingLog.delete(0, s_cellTowerTestingLog.Length);
            }
            s_cellTowerTestingLog.append(logLine);
            s_cellTowerTestingLog.append("\n");
        }

        /// <summary>
        /// Returns debugging output of current status of cell tower storage
        /// </summary>
        /// <returns>Body of text with relevant debugging information on cell tower</returns>
        public static string getCellStats() {
            // Builds a text report of the packets, pending ids and cached locations. Packet keys
            // are cut to the part from their last colon, so a key ending in ":in" prints ":in".
            string returnText = "";
            returnText += "\nCachedSubmitPackets: "+ (s_beaconDBPackets != null ? new Integer(s_beaconDBPackets.size()).ToString() : "0")+"\n";
            if(s_beaconDBPackets != null && s_beaconDBPackets.size() > 0) {
                for(Enumeration enumeration = s_beaconDBPackets.keys(); enumeration.hasMoreElements(); ) {
                    string cellID = (string)enumeration.nextElement();
                    object locationPackets = s_beaconDBPackets.get(cellID);
                    cellID = cellID.Substring(cellID.LastIndexOf(':'));
                    returnText += "  "+cellID+" "+locationPackets+"\n";
                }
            }
            returnText += "CachedCells(query)   : "+ (s_beaconDBCellIDs != null ? new Integer(s_beaconDBCellIDs.size()).ToString() : "0")+"\n";
            if(s_beaconDBCellIDs != null && s_beaconDBCellIDs.size() > 0) {
                for(Enumeration enumeration = s_beaconDBCellIDs.elements(); enumeration.hasMoreElements(); ) {
                    returnText += "  "+(string)enumeration.nextElement()+"\n";
                }
            }
            returnText += "CachedCellLocations  : "+ (s_cachedCellLocations!=null ? new Integer(s_cachedCellLocations.size()).ToString() : "0")+"\n";
            if(s_cachedCellLocations != null && s_cachedCellLocations.size() > 0) {
                for(Enumeration enumeration = s_cachedCellLocations.elements(); enumeration.hasMoreElements(); ) {
                    object[] entry = (object[])enumeration.nextElement();
                    object[] location = (object[])entry[2];
                    returnText += "  "+(string)entry[0]+" "+((string[])location[0])[0]+" "+((string[])location[0])[1];
                }
            }
            return returnText;
        }
        #endregion
        #endregion
    }
}
