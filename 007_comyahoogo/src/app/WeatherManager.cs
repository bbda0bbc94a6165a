/*
 * Runs the weather feature: it keeps a persisted list of bookmarked city IDs and a cached array of
 * per-city forecasts, talks to the weather service in WBXML, and turns the cache into flat rows
 * for the UI. Requests go out in two ways. Jobs 2, 3 and 4 are serialized and sent inside
 * processJob. Jobs 0, 1 and 5 are built as byte arrays by addServiceRequest and answered through
 * processServiceResponse. Every response path passes through parseWeatherData or a similar parse
 * loop, stores its result under a storage key or in a field guarded by m_syncObject, then reports
 * a status number through returnTicket. stateChanged must run first, because processJob ignores
 * every job until m_initialized is set. Entry points are rebuilt from the bookmark list and the
 * cache after each successful change.
 */
using System;
using System.Collections.Generic;
using com.yahoo.go.util;
using com.yahoo.go.net;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.skinui;
using com.yahoo.go.app.protocol;
using Vector = javaNet.util.Vector;
using Calendar = javaNet.util.Calendar;
using Long = javaNet.lang.Long;
using Integer = javaNet.lang.Integer;
using Boolean = javaNet.lang.Boolean;
using StringBuffer = javaNet.lang.StringBuffer;
using InputStream = javaNet.io.InputStream;
using ByteArrayOutputStream = javaNet.io.ByteArrayOutputStream;

namespace com.yahoo.go.app
{
	/// <summary>
	/// Work is queued through the AbstractManager base (addJobToQueue, addNonCancelableJob) and
	/// comes back into this class through processJob or the
	/// addServiceRequest/processServiceResponse pair, depending on the job ID.
	/// </summary>
	public class WeatherManager : com.yahoo.go.app.protocol.AbstractManager
	{
        internal const int MBOOSTER_MAX_INSTANCES = 1;

        //Constants
        private const String RMS_WEATHER_DATA = "weather.data8";
        /// <summary>
        /// Bookmarked city IDs are stored as a Vector under this key. The cache under
        /// RMS_WEATHER_DATA is an object array: element 0 is a Long sync time in seconds, and each
        /// later element is a per-city array laid out by the INDEX_CACHED_* constants.
        /// </summary>
        private const String RMS_WEATHER_BOOKMARKED = "weather.cities";
        private const String RMS_WEATHER_USERUNIT = "weather.unit";
        /// <summary>
        /// Holds Boolean.TRUE once any server weather or settings data has been received;
        /// stateChanged reads it to decide between fetching settings and refreshing weather.
        /// </summary>
        private const String RMS_WEATHER_ALLREADY_INITIALIZED = "weather.init";
        /// <summary>
        /// Written only after a successful __getSavedLocations run; it records whether the user was
        /// logged in at that time.
        /// </summary>
        internal const string RMS_USER_IS_LOGGEDIN = "weather.loggedin";

        /// <summary>
        /// Job IDs. 0, 1 and 5 are dispatched by addServiceRequest and processServiceResponse, and
        /// 2, 3 and 4 by processJob. The value 5 of METHOD_REMOVE_CITY is also the cap that
        /// updateWeatherData compares its request counter against.
        /// </summary>
        private const int METHOD_UPDATE_WEATHER_DATA = 0;
        private const int METHOD_GET_LOCATION_IDS = 1;
        private const int METHOD_WEATHER_SEARCH = 2;
        private const int METHOD_ADD_CITY = 3;
        private const int METHOD_GET_USER_SETTINGS = 4;
        private const int METHOD_REMOVE_CITY = 5;

        //Weather manager definition of days.
        public const int DATE_BASE_TODAY = 0;

        //Indexes for panel array
        public const int INDEX_PANEL_DETAILS = 0;
        /// <summary>
        /// Slots of the two-element array returned by getWeatherDataForPanel: the detail rows and
        /// the city list.
        /// </summary>
        public const int INDEX_PANEL_CITY_LIST = 1;
        public const int PANEL_PROPERTIES_COUNT = 2;

        //Score Data indexes: Needs to update when new property added
        public const int INDEX_WEATHER_WEEKDAY = 0;
        /// <summary>
        /// Slot layout of each 17-element display row built by getWeatherData and
        /// getWeatherSearchData from cached day arrays; any slot not filled stays null.
        /// </summary>
        public const int INDEX_WEATHER_CITYNAME = 1;
        public const int INDEX_WEATHER_IMAGE = 2;
        public const int INDEX_WEATHER_DESCRIPTION = 3;
        public const int INDEX_WEATHER_TEMPERATURE_LOW = 4;
        public const int INDEX_WEATHER_TEMPERATURE_HIGH = 5;
        public const int INDEX_WEATHER_HUMIDITY = 6;
        public const int INDEX_WEATHER_VISIBILITY = 7;
        public const int INDEX_WEATHER_SUNRISE = 8;
        public const int INDEX_WEATHER_SUNSET = 9;
        public const int INDEX_WEATHER_LOCATION_ID = 10;
        public const int INDEX_WEATHER_CODE = 11;
        public const int INDEX_WEATHER_TEMPERATURE_NOW = 12;
        public const int INDEX_WEATHER_TIME = 13;
        public const int INDEX_WEATHER_TEMPERATURE_CHILL = 14;
        public const int INDEX_WEATHER_DATE_TIME_STRING = 15;
        public const int INDEX_WEATHER_TIME_STRING = 16;
        private const int WEATHER_PROPERTIES_COUNT = 17;

        //Location Data index to access array
        public const int INDEX_LOCATION_ID = 0;
        /// <summary>
        /// Slot layout of each location search result built in
        /// __processServiceResponseGetLocationIDs.
        /// </summary>
        public const int INDEX_LOCATION_CITY = 1;
        public const int INDEX_LOCATION_REGION = 2;
        public const int INDEX_LOCATION_COUNTRY = 3;
        private const int LOCATION_PROPERTIES_COUNT = 4;

        //Cache
        private const int INDEX_CACHED_ID = 0;
        /// <summary>
        /// Layout of one cached city entry (5 slots) built at the end of each location in
        /// parseWeatherData. Slot 0 holds the city ID, while element 0 of the whole cache array is
        /// read through the same INDEX_CACHED_ID as the Long timestamp.
        /// </summary>
        private const int INDEX_CACHED_NAME = 1;
        private const int INDEX_CACHED_DATA = 2;
        private const int INDEX_CACHED_NOW = 3;
        public const int INDEX_CACHED_SHORT_NAME = 4;
        private const int CACHED_PROPERTIES_COUNT = 5;

        //Cached data index to access array
        private const int INDEX_CACHED_DATA_WEEKDAY = 0;
        /// <summary>
        /// Layout of one 14-slot day array. Forecast days fill the high/low, humidity, visibility
        /// and sun times. The current-conditions array fills the now/chill temperatures and the
        /// time fields instead, leaving the others as empty strings.
        /// </summary>
        private const int INDEX_CACHED_DATA_CODE = 1;
        private const int INDEX_CACHED_DATA_DESCRIPTION = 2;
        private const int INDEX_CACHED_DATA_TEMPERATURE_HIGH = 3;
        private const int INDEX_CACHED_DATA_TEMPERATURE_LOW = 4;
        private const int INDEX_CACHED_DATA_HUMIDITY = 5;
        private const int INDEX_CACHED_DATA_VISIBILITY = 6;
        private const int INDEX_CACHED_DATA_SUNRISE = 7;
        private const int INDEX_CACHED_DATA_SUNSET = 8;
        private const int INDEX_CACHED_DATA_TIME = 9;
        private const int INDEX_CACHED_DATA_TEMPERATURE_NOW = 10;
        private const int INDEX_CACHED_DATA_TEMPERATURE_CHILL = 11;
        private const int INDEX_CACHED_DATA_DATE_TIME_STRING = 12;
        private const int INDEX_CACHED_DATA_TIME_STRING = 13;
        private const int CACHED_DATA_PROPERTIES_COUNT = 14;

        //Min and max weather cities allowed
        public const int MIN_BOOKMARKED_CITIES = 1;
        /// <summary>
        /// addCity refuses to go past MAX, removeCity refuses to go below MIN, and merges from the
        /// server trim the list back to MAX entries.
        /// </summary>
        public const int MAX_BOOKMARKED_CITIES = 10;

        //Initialization information
        private bool m_initialized;

        //Last Location Set containing location IDs
        private Boolean m_gotFirstServerData;
        /// <summary>
        /// The last phrase sent to the location search and its result array. The result stays null
        /// while a request is pending, and getLocationIDs returns it as-is.
        /// </summary>
        private String m_lastLocationSearchPhrase;
        private object[] m_lastLocationSearchData;

        //Last Search Data containing weather search data
        private String m_lastSearchLocationID;
        /// <summary>
        /// The single cached city entry (5 slots) from the last one-city weather search, together
        /// with the ID it was requested for; both are guarded by m_syncObject.
        /// </summary>
        private object[] m_lastSearchData;
        /// <summary>
        /// Weather icons indexed by weather code; filled lazily by getImageForWeatherCode and
        /// dropped by freeResources.
        /// </summary>
        private ImageItem1[] m_icons;

        //My bookmarked cities
        private String m_currentCityID;

        //Singleton reference: we only allow one instance of weather manager
        private static RallaLinWeakReference sm_instance;

        //Entry Points
        private bool m_commmandsNotInitialized;

        //getWeatherDataIfNecesary
        private bool m_forceUpdate;

        //monitor
        private int m_getDataCount = 0;
        /// <summary>
        /// m_getDataCount counts the refreshes queued by updateWeatherData until resetCount clears
        /// it. m_syncObject guards the search fields and the cache and bookmark writes made from
        /// job threads.
        /// </summary>
        private object m_syncObject = new Object();

        /// <summary>
        /// Returns the single live instance held through a weak reference. It creates a new one
        /// only when asked, so with createIfNecessary false the result is null once the old
        /// instance has been collected.
        /// </summary>
        public static WeatherManager getInstance(bool createIfNecessary)
        {
            WeatherManager ret;

            lock (typeof(WeatherManager))
            {
                ret = null;
                if (sm_instance != null)
                {
                    // The weak reference can yield null after collection, which is treated the
                    // same as never having created one.
                    ret = (WeatherManager)(sm_instance.get());
                }

                if (createIfNecessary)
                {
                    if (ret == null)
                    {
                        // The fresh instance is reachable only through the weak reference, so
                        // callers must keep their own reference to keep it alive.
                        ret = new WeatherManager();
                        sm_instance = new RallaLinWeakReference(ret);
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Icons are not loaded here (false); getImageForWeatherCode loads them on first use.
        /// </summary>
        private WeatherManager()
            : base("weather", "1.0.0")
        {
            //Load Configuration
            m_lastLocationSearchData = null;
            m_lastSearchData = null;

            loadConfiguration(false);
        }

        /// <summary>
        /// Reads panel configuration 3. That configuration must contain exactly one entry of
        /// PANEL_PROPERTIES_COUNT slots, with the city Vector in slot 0 and the icon Vector in slot
        /// 1. Only the icons are used here, and only when loadWeatherIcons is true.
        /// </summary>
        private void loadConfiguration(bool loadWeatherIcons)
        {
            Vector panelData = new Vector();

            // The same panel ID 3 is read by getOrInitializeBookmarkedCityIDs for the default city
            // list.
            RallaLin.s_rallalin.appCfgMgr.getPanelData(3, panelData);

            //One config only
            if (panelData.size() == 1)
            {
                object[] config = (object[])(panelData.elementAt(0));

                // Any other shape of configuration leaves m_icons as it was, except when icons are
                // requested, in which case m_icons was already set to null just below.
                if (config != null && config.Length == PANEL_PROPERTIES_COUNT)
                {
                    if (loadWeatherIcons == true)
                    {
                        m_icons = null;
                        Vector icons = (Vector)(config[1]);

                        if (icons != null && icons.size() > 0)
                        {
                            m_icons = new ImageItem1[icons.size()];

                            // Icons are taken as [key, image] pairs and the image is stored at the
                            // same position, so icon i serves weather code i. An entry that is not
                            // a two-element array leaves a null hole, and getImageForWeatherCode
                            // then returns null for that code.
                            for (int i = icons.size(); i-- > 0; )
                            {
                                object[] icon = (object[])(icons.elementAt(i));
                                if (icon != null && icon.Length == 2)
                                {
                                    m_icons[i] = (ImageItem1)icon[1];
                                }
                            }
                        }
                    }
                }
            }
        }

        public virtual bool isInitialized()
        {
            return m_initialized;
        }

        /// <summary>
        /// The first call performs setup. If the server has delivered data before, status 1 fetches
        /// user settings and status 2 forces a weather refresh. If it has not, a logged-in user
        /// with no stored unit gets a forced settings fetch, and everyone else gets a normal
        /// refresh check. Later calls only react to status 2 (forced refresh) or 1 (settings).
        /// </summary>
        public override void stateChanged(Ticket ticket, int status)
        {
            if (!m_initialized)
            {
                // The unit is read before m_initialized is set, so a missing unit can steer the
                // first-run branch below.
                String userUnit = (String)StorageManager.getDataObject_NE(RMS_WEATHER_USERUNIT);
                m_initialized = true;

                // Stays null when the flag was never stored, and processJob and the weather
                // response use that null to store the flag once.
                m_gotFirstServerData = (Boolean)StorageManager.getDataObject_NE(RMS_WEATHER_ALLREADY_INITIALIZED);
                if (Boolean.TRUE.Equals(m_gotFirstServerData))
                {
                    //server locations
                    if (status == 1)
                    {
                        // The first argument false means the settings job is queued only when no
                        // unit is stored yet.
                        getUserSettings(ticket, false);
                    }
                    else if (status == 2)
                    {
                        // The flag makes updateWeatherDataIfNecessary skip the age and city checks
                        // and queue a refresh straight away.
                        m_forceUpdate = true;
                        updateWeatherDataIfNecessary(ticket, false, (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA));
                    }
                }
                else if (YHttp.isLoggedIn() && userUnit == null)
                {
                    //force refresh server cities
                    getUserSettings(ticket, true);
                }
                else
                {
                    updateWeatherDataIfNecessary(ticket, false, (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA));
                }
            }
            //Manager is initalized and we got a change
            else if (status == 2)
            {
                m_forceUpdate = true;
                updateWeatherDataIfNecessary(ticket, false, (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA));
            }
            else if (status == 1)
            {
                getUserSettings(ticket, false);
            }

            //it means none of the valid requests were initiated
            if ((ticket.flags & Ticket.NETWORK) == 0)
            {
                // When the NETWORK flag is still clear after the branches above, the ticket is
                // completed here with status 0 so the caller is not left waiting.
                returnTicket(ticket, 0, null);
            }
        }

        /// <summary>
        /// Clears the search results and icons under the lock. The location result becomes an empty
        /// array rather than null, while the phrase becomes null, so the next getLocationIDs call
        /// queues a new search.
        /// </summary>
        public override void freeResources(int flags)
        {
            lock (m_syncObject)
            {
                this.m_lastLocationSearchPhrase = null;
                this.m_lastLocationSearchData = new object[0];
                this.m_lastSearchLocationID = null;
                this.m_lastSearchData = null;
                this.m_icons = null;
            }
        }

        /// <summary>
        /// Queues a refresh when it is forced, when the cache is empty, when the sync time is
        /// missing or too old, or when a bookmarked ID has no cached entry. Otherwise it does
        /// nothing. A null ticket returns at once.
        /// </summary>
        private void updateWeatherDataIfNecessary(Ticket ticket,
                                                  bool cancelable,
                                                  object[] cachedData)
        {
            if (ticket == null)
            {
                return;
            }

            // This also creates and stores the bookmark list on first use, so callers get that
            // side effect even when no refresh is queued.
            Vector cities = getOrInitializeBookmarkedCityIDs(true);

            if (m_forceUpdate ||
                cachedData == null ||
                cachedData.Length == 0)
            {
                // The force flag is one-shot: it is cleared before queuing so the next call goes
                // back to the normal checks.
                m_forceUpdate = false;
                updateWeatherData(ticket, cancelable);
                return;
            }

            // Element 0 of the cache is the sync time in seconds. The age limit passed on is the
            // connection period times 60; a period of 30 gives 1800.
            Long message = (Long)(cachedData[INDEX_CACHED_ID]);
            if (message == null || //never been synced
                Util.checkAge(message,
                              RallaLin.s_rallalin.getOnlineConnectionPeriod() * 60)) //expired
            {
                updateWeatherData(ticket, cancelable);
                return;
            }

            //If we have a new city we need to update
            for (int i = cities.size(); i-- > 0; )
            {
                bool found = false;

                // Scans from the end down to index 1; index 0 is the timestamp, not a city entry.
                for (int j = cachedData.Length; j-- > 1; )
                {
                    if (cities.elementAt(i).Equals(((Object[])cachedData[j])[INDEX_CACHED_ID]))
                    {
                        found = true;
                        break;
                    }
                }

                //this one was not cached.
                if (!found)
                {
                    updateWeatherData(ticket,
                                      cancelable);
                    return;
                }
            }
        }

        /// <summary>
        /// Queues a non-cancelable update job while fewer than 5 have been queued since the last
        /// resetCount. Once the count reaches 5, further calls do nothing until resetCount is
        /// called. The cancelable argument has no effect on the job.
        /// </summary>
        private void updateWeatherData(Ticket ticket, bool cancelable)
        {
            if (m_getDataCount < METHOD_REMOVE_CITY && ticket != null)
            {
                m_getDataCount++;
                // Bit 1024 of the ticket flags is cleared before queuing; every other path that
                // queues network work with a ticket does the same.
                ticket.flags &= ~1024;
                addNonCancelableJob(this, ticket, METHOD_UPDATE_WEATHER_DATA, null);
            }
        }

        public override bool onIdle(long time)
        {
            return false;
        }

        public override bool onUpdate(long time)
        {
            return false;
        }

        /// <summary>
        /// Copies the persisted bookmark Vector into a new array, so callers can change the array
        /// without touching storage.
        /// </summary>
        public virtual String[] getBookmarkedCityIDs()
        {
            Vector cities = getOrInitializeBookmarkedCityIDs(true);
            String[] ids = new String[cities.size()];
            cities.CopyTo(ids);
            return ids;
        }

        /// <summary>
        /// Returns 0 when a remove job was queued, -1 when the ID is not bookmarked, and -3 when
        /// only MIN_BOOKMARKED_CITIES or fewer remain. The bookmark list itself changes only when
        /// the server confirms, in __processServiceResponseRemoveCity.
        /// </summary>
        public virtual sbyte removeCity(Ticket ticket, String cityID)
        {
            Vector bookmarks = getOrInitializeBookmarkedCityIDs(true);

            sbyte errorState = 0;
            if (!bookmarks.contains(cityID))
            {
                errorState = -1;
            }
            else if (bookmarks.size() <= MIN_BOOKMARKED_CITIES)
            {
                errorState = -3;
            }
            else
            {
                // startPage and endPage bracket the queued job, as in addCity and
                // getWeatherSearchData.
                startPage(this);

                if (ticket != null)
                {
                    ticket.flags &= ~1024;
                }

                addJobToQueue(ticket,
                              this,
                              METHOD_REMOVE_CITY,
                              new Object[] { cityID });

                endPage();
            }

            return errorState;
        }

        /// <summary>
        /// Returns -2 for a duplicate ID, -4 when MAX_BOOKMARKED_CITIES are already stored, and 0
        /// once the add job is queued. The real insert and server round trip happen later in
        /// __addCity.
        /// </summary>
        public virtual sbyte addCity(Ticket ticket, String cityID)
        {
            Vector cities = getOrInitializeBookmarkedCityIDs(true);

            sbyte result = 0;
            if (cities.contains(cityID))
            {
                result = -2;
            }
            else if (cities.size() >= MAX_BOOKMARKED_CITIES)
            {
                result = -4;
            }
            else
            {
                //Add to the page
                startPage(this);

                addJobToQueue(ticket,
                              this,
                              METHOD_ADD_CITY,
                              new Object[] { cityID });

                endPage();
            }

            return result;
        }

        /// <summary>
        /// Returns the stored bookmark Vector. When none is stored, it seeds one from slot 0 of
        /// panel configuration 3, or from four fixed IDs, and stores it. Only in that seeding case,
        /// and only when saveInitializedEPS is true, does it also rebuild entry points.
        /// </summary>
        private Vector getOrInitializeBookmarkedCityIDs(bool saveInitializedEPS)
        {
            Vector cities = (Vector)(StorageManager.getDataObject_NE(RMS_WEATHER_BOOKMARKED));

            //Only get initial settings if we don't have RMS data for it
            if (cities == null)
            {
                Vector panelData = new Vector();
                RallaLin.s_rallalin.appCfgMgr.getPanelData(3, panelData);

                if (panelData.size() == 1)
                {
                    object[] panels = (object[])(panelData.elementAt(0));

                    if (panels != null && panels.Length == PANEL_PROPERTIES_COUNT)
                    {
                        cities = (Vector)(panels[0]);
                    }
                }

                //default settings
                if (cities == null)
                {
                    // Fallback list of four fixed IDs, used only when neither storage nor panel
                    // configuration supplies cities.
                    cities = new Vector();

                    //Default cities
                    cities.addElement("USNY0996");
                    cities.addElement("USIL0225");
                    cities.addElement("USCA0987");
                    cities.addElement("USFL0316");
                }

                // Stored before entry points are built, because createAndSaveEntryPoints reads the
                // list back through this method.
                StorageManager.storeDataObject_NE(RMS_WEATHER_BOOKMARKED, cities, 0);

                // createAndSaveEntryPoints calls back in with false. This stops it from triggering
                // itself again when the store above failed and the list is still missing.
                if (saveInitializedEPS)
                {
                    createAndSaveEntryPoints();
                }
            }

            return cities;
        }

        /// <summary>
        /// Builds a yyyyMMdd string from the current calendar. Single-digit months and days get a
        /// leading zero, so month 3 and day 9 appear as 03 and 09 after the year.
        /// </summary>
        public virtual String getTodayDateString()
        {
            int dateYear;
            int dateMonth;
            int dateDay;

            // The calendar comes from Util and is read under a lock on the Util type, so the three
            // fields are taken from one consistent state.
            lock (typeof(Util))
            {
                Calendar dateToCheck = Util.getCalendar(null);
                dateYear = dateToCheck.get(Calendar.YEAR);
                // Calendar.MONTH counts from 0, hence the +1.
                dateMonth = dateToCheck.get(Calendar.MONTH) + 1;
                dateDay = dateToCheck.get(Calendar.DATE);
            }

            StringBuffer todaydatestring = new StringBuffer();
            todaydatestring.append(dateYear);

            if (dateMonth < 10)
            {
                todaydatestring.append('0');
            }
            todaydatestring.append(dateMonth);

            if (dateDay < 10)
            {
                todaydatestring.append('0');
            }
            todaydatestring.append(dateDay);

            return todaydatestring.ToString();
        }

        /// <summary>
        /// Asynchronous in two steps. A new location ID (or no stored result) queues a search job,
        /// records the ID, and returns null. A later call with the same ID, after
        /// __performWeatherSearch has stored the entry, returns the rows: a current-conditions row
        /// first when present, then one row per forecast day. The ticket must be non-null on that
        /// second path.
        /// </summary>
        public virtual Object[] getWeatherSearchData(Ticket ticket, String locationID)
        {

            lock (m_syncObject)
            {
                if (!Util.isEqual(m_lastSearchLocationID, locationID) ||
                    m_lastSearchData == null)
                {
                    startPage(this);
                    addJobToQueue(ticket, this, METHOD_WEATHER_SEARCH, new Object[] { locationID });
                    endPage();
                    // The ID is recorded at once, so repeated calls while the search is pending do
                    // not queue it again; they return null through the null-data check above.
                    m_lastSearchLocationID = locationID;
                    m_lastSearchData = null;
                    return null;
                }

                // Marks the ticket as answered from cached data.
                ticket.flags |= Ticket.CACHED;

                Vector locations = new Vector();

                //invalid data
                if (m_lastSearchData == null || m_lastSearchData.Length != 5)
                {
                    // Anything other than a full 5-slot cached entry (CACHED_PROPERTIES_COUNT) is
                    // treated as invalid.
                    return null;
                }

                object[] dayData;
                String cityName = (String)m_lastSearchData[INDEX_CACHED_SHORT_NAME];

                object[] days = (object[])m_lastSearchData[INDEX_CACHED_DATA];
                object[] todayData = (object[])m_lastSearchData[INDEX_CACHED_NOW];

                if (days == null || days.Length == 0)
                {
                    return null;
                }

                int i = 0;
                dayData = null;
                object[] data = null;

                //We have today data
                if (todayData != null)
                {
                    // The current-conditions row carries only the now and chill temperatures, time
                    // strings, code, description and image; weekday, city name and forecast fields
                    // stay null.
                    data = new object[WEATHER_PROPERTIES_COUNT];
                    //mixing something we need from today and something we
                    //need from the days array
                    data[INDEX_WEATHER_TEMPERATURE_CHILL] = todayData[INDEX_CACHED_DATA_TEMPERATURE_CHILL];
                    data[INDEX_WEATHER_TEMPERATURE_NOW] = todayData[INDEX_CACHED_DATA_TEMPERATURE_NOW];
                    data[INDEX_WEATHER_TIME] = todayData[INDEX_CACHED_DATA_TIME];
                    data[INDEX_WEATHER_TIME_STRING] = todayData[INDEX_CACHED_DATA_TIME_STRING];
                    data[INDEX_WEATHER_DATE_TIME_STRING] = todayData[INDEX_CACHED_DATA_DATE_TIME_STRING];
                    data[INDEX_WEATHER_CODE] = (Integer)todayData[INDEX_CACHED_DATA_CODE];
                    data[INDEX_WEATHER_DESCRIPTION] = todayData[INDEX_CACHED_DATA_DESCRIPTION];
                    // The icon comes from the code mapped through m_icons; a code of -1 (parse
                    // failure) gives a null image.
                    data[INDEX_WEATHER_IMAGE] = getImageForWeatherCode(((Integer)todayData[INDEX_CACHED_DATA_CODE]).intValue());
                    locations.addElement(data);
                }

                //Previsions
                while (true)
                {
                    dayData = null;
                    // The loop ends at the end of the days array or at the first null day entry,
                    // whichever comes first.
                    if (i < days.Length)
                    {
                        dayData = ((object[])(days[i]));
                    }

                    if (dayData == null)
                    {
                        break;
                    }

                    // Forecast rows have no location ID (slot left null), unlike getWeatherData,
                    // which fills in the requested city ID.
                    data = new object[WEATHER_PROPERTIES_COUNT];
                    data[INDEX_WEATHER_WEEKDAY] = Util.getWeekdayString((String)dayData[INDEX_CACHED_DATA_WEEKDAY]);
                    data[INDEX_WEATHER_CITYNAME] = cityName;
                    data[INDEX_WEATHER_IMAGE] = getImageForWeatherCode(((Integer)dayData[INDEX_CACHED_DATA_CODE]).intValue());
                    data[INDEX_WEATHER_DESCRIPTION] = dayData[INDEX_CACHED_DATA_DESCRIPTION];
                    data[INDEX_WEATHER_TEMPERATURE_HIGH] = dayData[INDEX_CACHED_DATA_TEMPERATURE_HIGH];
                    data[INDEX_WEATHER_TEMPERATURE_LOW] = dayData[INDEX_CACHED_DATA_TEMPERATURE_LOW];

                    //visibility and Humidity
                    data[INDEX_WEATHER_HUMIDITY] = dayData[INDEX_CACHED_DATA_HUMIDITY];
                    data[INDEX_WEATHER_VISIBILITY] = dayData[INDEX_CACHED_DATA_VISIBILITY];
                    data[INDEX_WEATHER_SUNRISE] = dayData[INDEX_CACHED_DATA_SUNRISE];
                    data[INDEX_WEATHER_SUNSET] = dayData[INDEX_CACHED_DATA_SUNSET];
                    data[INDEX_WEATHER_LOCATION_ID] = null;
                    data[INDEX_WEATHER_CODE] = (Integer)dayData[INDEX_CACHED_DATA_CODE];

                    //Today's time and such
                    data[INDEX_WEATHER_TEMPERATURE_NOW] = dayData[INDEX_CACHED_DATA_TEMPERATURE_NOW];
                    data[INDEX_WEATHER_TEMPERATURE_CHILL] = dayData[INDEX_CACHED_DATA_TEMPERATURE_CHILL];
                    data[INDEX_WEATHER_TIME] = dayData[INDEX_CACHED_DATA_TIME];

                    locations.addElement(data);

                    i++;
                }

                // Copies the Vector into an array; with no current data and an empty days array
                // the method returned null earlier, so this array has at least one row.
                Object[] ret = new Object[locations.size()];
                locations.CopyTo(ret);

                return ret;
            }
        }

        /// <summary>
        /// Returns null when there are no bookmarks or no cache. Otherwise it returns [detail rows,
        /// city list], where the detail rows are today plus the next two forecast days of the first
        /// bookmarked city.
        /// </summary>
        public virtual Object[] getWeatherDataForPanel()
        {
            String[] cities = getBookmarkedCityIDs();

            if (cities.Length == 0)
            {
                return null;
            }

            String cityID = getBookmarkedCityIDs()[0];

            // PANEL_PROPERTIES_COUNT + 1 is 3, so the arrays hold three requests: date "0" reads
            // the current conditions, and "1" and "2" read forecast days 0 and 1.
            String[] cityIDs = new String[PANEL_PROPERTIES_COUNT + 1] { cityID, cityID, cityID };
            String[] dates = new String[PANEL_PROPERTIES_COUNT + 1] { "0", "1", "2" };
            object[] cachedData = (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA);

            if (cachedData == null)
            {
                return null;
            }

            object[] ret = new object[PANEL_PROPERTIES_COUNT];
            // With a null ticket no refresh is queued from inside getWeatherData, because
            // updateWeatherDataIfNecessary returns early on null.
            ret[INDEX_PANEL_DETAILS] = getWeatherData(null, cityIDs, dates, cachedData, false);
            ret[INDEX_PANEL_CITY_LIST] = getCityList(cities, cachedData);

            return ret;
        }

        /// <summary>
        /// Both public overloads read the stored cache and delegate; only the second can ask for
        /// the sync timestamp to be placed in front.
        /// </summary>
        public virtual Object[] getWeatherData(Ticket ticket, String[] cityIDs, String[] dates)
        {
            return getWeatherData(ticket, cityIDs, dates, (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA), false);
        }

        public virtual Object[] getWeatherData( Ticket ticket, 
                                        String[]cityIDs,
                                        String[]dates,
                                        bool addMessageDate)
        {
            return getWeatherData(ticket,
                                  cityIDs,
                                  dates,
                                  (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA),
                                  addMessageDate);
        }

        /// <summary>
        /// Builds one display row per (cityIDs[i], dates[i]) pair found in the cache, then lets
        /// updateWeatherDataIfNecessary decide whether to queue a refresh. Pairs beyond the shorter
        /// of the two arrays are ignored, and IDs with no cached entry are silently skipped.
        /// </summary>
        private Object[] getWeatherData(Ticket ticket,
                                        String[]cityIDs,
                                        String[]dates,
                                        object[] cachedCities,
                                        bool addMessageDate)
        {
            //Minimum requirement of 1 day
            if (cachedCities == null || cachedCities.Length < DATE_BASE_TODAY + 1)
            {
                // An empty or missing cache queues a refresh (when a ticket is given) and returns
                // an empty array rather than null.
                updateWeatherDataIfNecessary(ticket, true, cachedCities);
                return new object[0];
            }

            int len = Math.Min(cityIDs.Length, dates.Length);

            //Locations data for weather panel
            Vector locations = new Vector();
            object[] today = null;

            for (int i = 0; i < len; i++)
            {
                String cityId = cityIDs[i];
                object[] city = null;
                //find the city we are looking for in the cached list
                for (int j = cachedCities.Length; j-- > 1; )
                {
                    // The search runs from the end down to index 1 because index 0 holds the
                    // timestamp; the first match from the end wins.
                    if (cityId.Equals(((Object[])cachedCities[j])[INDEX_CACHED_ID]))
                    {
                        city = (object[])(cachedCities[j]);
                        break;
                    }
                }

                //found a valid id
                if (city != null)
                {
                    //Day index
                    int index = Integer.parseInt(dates[i]);

                    // dates[i] is parsed as an integer. 0 selects the current-conditions array,
                    // and n > 0 selects forecast entry n - 1, so "2" reads prevision[1]. An index
                    // past the end leaves cachedData null and adds no row, and a non-numeric date
                    // throws from parseInt.
                    object[] cachedData = null;
                    //get today data if it exists
                    if (index == DATE_BASE_TODAY)
                    {
                        cachedData = (object[])city[INDEX_CACHED_NOW];
                    }
                    else
                    {
                        object[] prevision = (object[])city[INDEX_CACHED_DATA];
                        // The current-conditions array is kept in a variable declared outside the
                        // loop, so later rows in the same call can take their time strings from
                        // it.
                        today = (object[])city[INDEX_CACHED_NOW];

                        //without valid data, no adding
                        if (prevision == null)
                        {
                            // A city without a forecast array contributes nothing for non-today
                            // dates.
                            continue;
                        }
                        //out of bounds check
                        else if ((index - 1) < prevision.Length)
                        {
                            cachedData = (object[])prevision[index - 1];
                        }
                    }

                    if (cachedData != null)
                    {
                        // Each row is a fresh array, so callers can keep rows without later parses
                        // changing them.
                        object[] data = new object[WEATHER_PROPERTIES_COUNT];
                        data[INDEX_WEATHER_WEEKDAY] = Util.getWeekdayString((String)cachedData[INDEX_CACHED_DATA_WEEKDAY]);
                        data[INDEX_WEATHER_CITYNAME] = city[INDEX_CACHED_SHORT_NAME];
                        data[INDEX_WEATHER_IMAGE] = getImageForWeatherCode(((Integer)cachedData[INDEX_CACHED_DATA_CODE]).intValue());
                        data[INDEX_WEATHER_DESCRIPTION] = cachedData[INDEX_CACHED_DATA_DESCRIPTION];
                        data[INDEX_WEATHER_TEMPERATURE_HIGH] = cachedData[INDEX_CACHED_DATA_TEMPERATURE_HIGH];
                        data[INDEX_WEATHER_TEMPERATURE_LOW] = cachedData[INDEX_CACHED_DATA_TEMPERATURE_LOW];
                        data[INDEX_WEATHER_HUMIDITY] = cachedData[INDEX_CACHED_DATA_HUMIDITY];
                        data[INDEX_WEATHER_VISIBILITY] = cachedData[INDEX_CACHED_DATA_VISIBILITY];
                        data[INDEX_WEATHER_SUNRISE] = cachedData[INDEX_CACHED_DATA_SUNRISE];
                        data[INDEX_WEATHER_SUNSET] = cachedData[INDEX_CACHED_DATA_SUNSET];
                        data[INDEX_WEATHER_LOCATION_ID] = cityId;
                        data[INDEX_WEATHER_CODE] = ((Integer)cachedData[INDEX_CACHED_DATA_CODE]);
                        data[INDEX_WEATHER_TEMPERATURE_NOW] = cachedData[INDEX_CACHED_DATA_TEMPERATURE_NOW];
                        data[INDEX_WEATHER_TEMPERATURE_CHILL] = cachedData[INDEX_CACHED_DATA_TEMPERATURE_CHILL];

                        // Time fields come from the current-conditions array when one was
                        // captured; forecast day arrays hold null time fields themselves.
                        if (today != null)
                        {
                            data[INDEX_WEATHER_TIME] = today[INDEX_CACHED_DATA_TIME];
                            data[INDEX_WEATHER_TIME_STRING] = today[INDEX_CACHED_DATA_TIME_STRING];
                            data[INDEX_WEATHER_DATE_TIME_STRING] = today[INDEX_CACHED_DATA_DATE_TIME_STRING];
                        }
                        else
                        {
                            data[INDEX_WEATHER_TIME] = cachedData[INDEX_CACHED_DATA_TIME];
                            data[INDEX_WEATHER_TIME_STRING] = cachedData[INDEX_CACHED_DATA_TIME_STRING];
                            data[INDEX_WEATHER_DATE_TIME_STRING] = cachedData[INDEX_CACHED_DATA_DATE_TIME_STRING];
                        }

                        locations.addElement(data);
                        if (ticket != null)
                        {
                            // The ticket is flagged as cached only when at least one row was
                            // produced.
                            ticket.flags |= Ticket.CACHED;
                        }
                    }
                }
            }

            // Runs after the rows are built, so callers get stale data immediately while a refresh
            // may be queued behind it.
            updateWeatherDataIfNecessary(ticket, true, cachedCities);

            //Add time stamp at first object if exists
            if (addMessageDate && cachedCities != null && cachedCities.Length > 0)
            {
                // With addMessageDate, slot 0 of the result is the cache's Long sync time and the
                // rows start at 1.
                locations.insertElementAt(cachedCities[0], 0);
            }

            Object[] ret = new Object[locations.size()];
            locations.CopyTo(ret);

            return ret;
        }

        /// <summary>
        /// Returns the results for userEntry if that phrase was already searched; the result is
        /// null while the request is still pending. A different phrase queues a new search, clears
        /// the old results, and returns null. The ticket must be non-null when the phrase repeats.
        /// </summary>
        public virtual object[] getLocationIDs(Ticket ticket, String userEntry)
        {

            lock (m_syncObject)
            {
                if (m_lastLocationSearchPhrase == null ||
                    !m_lastLocationSearchPhrase.Equals(userEntry))
                {
                    if (ticket != null)
                    {
                        ticket.flags &= ~1024;
                    }

                    // The phrase travels as the job parameter; the response handler compares it
                    // with m_lastLocationSearchPhrase and drops the results if a newer phrase
                    // replaced it.
                    addJobToQueue(ticket, this, METHOD_GET_LOCATION_IDS, new Object[] { userEntry });

                    m_lastLocationSearchPhrase = userEntry;
                    m_lastLocationSearchData = null;
                }
                else
                {
                    // Sets bit 1 of the ticket flags for a repeated phrase.
                    ticket.flags |= 1;
                }

                return m_lastLocationSearchData;
            }
        }

        /// <summary>
        /// Queues a non-cancelable settings job when no temperature unit is stored yet or when
        /// forceRefresh is set; otherwise it does nothing.
        /// </summary>
        public virtual void getUserSettings(Ticket ticket, bool forceRefresh)
        {
            Object unit = StorageManager.getDataObject_NE(RMS_WEATHER_USERUNIT);
            if (unit == null || forceRefresh)
            {
                addNonCancelableJob(this, ticket, METHOD_GET_USER_SETTINGS, null);
            }
        }

        /// <summary>
        /// Sends a one-city weather query (type 1031) for locationID with language and unit, parses
        /// the reply, and keeps the first entry only if its ID matches the request. Status 2 means
        /// canceled, 0 means found, and 11 means no matching entry.
        /// </summary>
        private void __performWeatherSearch(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, String locationID)
        {
            InputStream wbxmlIs = null;
            http.apiType = api;
            // The request type tag is "T:" followed by the query type number, matching the query
            // started below.
            http.apiReqType = "T:" + 1031;

            //Do Request
            try
            {
                ByteArrayOutputStream os = startRequest(serializer);

                // The query element opened by startQuery and the 5127 list element are both closed
                // by the endTag calls that follow.
                startQuery(1031, serializer);

                serializer.startTag(5127);
                serializer.stringTag(5129, locationID);
                serializer.endTag();
                serializer.stringTag(5143, Util.getLanguage_string());
                serializer.stringTag(5135, getRequestUnit());
                serializer.endTag();
                serializer.endTag();
                serializer.endDocument();

                // The stream is closed in the finally block whether parsing succeeds or throws.
                wbxmlIs = sendRequest(http, os);

                parser.setInput(wbxmlIs, "UTF-8");

                Vector locationData = new Vector();

                parseWeatherData(parser, locationData);

                //validate cache
                if (ticket.isCanceled())
                {
                    // A canceled search drops any stored result, so the next getWeatherSearchData
                    // call queues a new request.
                    this.m_lastSearchData = null;

                    returnTicket(ticket, 2, null);
                }
                //lock this data
                else
                {
                    lock (m_syncObject)
                    {
                        // INDEX_LOCATION_ID and INDEX_CACHED_ID are both 0, so this compares the
                        // entry's city ID with the one requested.
                        if (locationData.size() > 0 && //at least one item
                            locationID.Equals(((Object[])locationData.elementAt(0))[INDEX_LOCATION_ID]))
                        {
                            this.m_lastSearchData = (Object[])locationData.elementAt(0);
                        }
                        else
                        {
                            this.m_lastSearchData = null;
                        }
                    }

                    //Notify
                    if (m_lastSearchData != null)
                    {
                        // The result is read outside the lock; a concurrent freeResources could
                        // change which status is sent.
                        returnTicket(ticket, 0, null);
                    }
                    else
                    {
                        returnTicket(ticket, 11, null);
                    }
                }
            }
            finally
            {
                // Only the response stream is closed here; the serializer output belongs to
                // startRequest and sendRequest.
                if (wbxmlIs != null) wbxmlIs.close();
            }
        }

        /// <summary>
        /// Reads the command part of a response until the end of the document or the closing 5121
        /// tag. That stop point leaves the parser positioned at the following weather data when
        /// both come in one stream. The returned flag is never cleared, so callers see failures
        /// only as exceptions raised while parsing.
        /// </summary>
        private bool processCommandsResponse(WbxmlParser parser)
        {
            bool successfulServerRequest = true;

            while (true)
            {
                int thisEventType = parser.next();
                int name = parser.getName();

                if (thisEventType == WbxmlParser.END_DOCUMENT)
                {
                    break;
                }
                else if (thisEventType == WbxmlParser.START_TAG)
                {
                    switch (name)
                    {
                        // Tag 6 goes to checkErrorCode and tag 1 passes attribute 7 to
                        // processNotificationData; every other start tag is stepped over without
                        // skipping its children.
                        case 6:
                            checkErrorCode(parser);
                            break;
                        case 1:
                            processNotificationData(parser.findAttributeValueString(7));
                            break;

                        case 5121:
                        case 5122:
                        default:
                            //do nothing
                            break;
                    }
                }
                else if (thisEventType == WbxmlParser.END_TAG)
                {
                    // Ending at 5121 instead of the document end is what lets __addCity keep
                    // reading the same stream.
                    if (name == 5121)
                    {
                        break;
                    }
                }
             }

            return successfulServerRequest;
        }

        /// <summary>
        /// Puts the new ID first in the bookmark list, trims the list to MAX_BOOKMARKED_CITIES, and
        /// sends one request with two parts: an add command and a weather query for the whole new
        /// list. It keeps the result only if every listed city came back with data, and stores
        /// cache and bookmarks together, restoring the old values if either store fails. Status is
        /// 0 for success, 2 for canceled, 3 or 4 for communication errors, 11 when a city is
        /// missing, and 12 when storage fails.
        /// </summary>
        private void __addCity(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, String cityID)
        {
            int error = 0;

            Vector cities = getOrInitializeBookmarkedCityIDs(true);
            // With a list already at 10, inserting makes 11 and the oldest last entry is dropped
            // just below.
            cities.insertElementAt(cityID, 0);

            //remove last if necessary
            if (cities.size() > MAX_BOOKMARKED_CITIES)
            {
                // setSize truncates the Vector from the end.
                cities.setSize(MAX_BOOKMARKED_CITIES);
            }

            InputStream wbxmlIs = null;

            try
            {
                http.apiType = api;
                http.apiReqType = "T:" + 1031;

                ByteArrayOutputStream os = startRequest(serializer);

                //Command First
                startQuery(1024, serializer);

                // The 5122 element wraps the single add command (1035) carrying the city ID.
                serializer.startTag(5122);
                createCommandWithWeatherID(serializer, 1035, cityID);
                serializer.endTag();

                serializer.endTag();

                //Then weather request
                startQuery(1031, serializer);
                
                // The weather query asks for the full trimmed list, so the reply can replace the
                // whole cache.
                serializer.vectorTag(5127, 5129, cities);
                serializer.stringTag(5143, Util.getLanguage_string());
                serializer.stringTag(5135, getRequestUnit());
                serializer.endTag();
                
                serializer.endTag();
                serializer.endDocument();

                wbxmlIs = sendRequest(http, os);

                // The loop runs at most once; it serves as a block that the error checks can break
                // out of.
                while (true)
                {
                    try
                    {
                        parser.setInput(wbxmlIs, "UTF-8");

                        // The command part is parsed first so its error tags are seen before the
                        // weather data that follows in the same stream.
                        if (!processCommandsResponse(parser))
                        {
                            error = 3;
                        }
                    }
                    catch (CommunicationException e)
                    {
                        // A CommunicationException with status 2 becomes error 4; any other
                        // failure becomes 3.
                        if (e.getStatus() == 2)
                        {
                            error = 4;
                        }
                        else
                        {
                            error = 3;
                        }
                    }
                    catch (Exception)
                    {
                        error = 3;
                    }

                    if (error != 0)
                    {
                        break;
                    }

                    // startCall false continues on the already-open parser instead of sending a
                    // new request; the result starts with a fresh timestamp at index 0.
                    object[] cachedCities = requestWeatherData(serializer, http, parser, cities, getRequestUnit(), false);

                    //validate search results
                    int i = cities.size();

                    // Each requested ID must appear among cache entries 1 and up; a single missing
                    // ID ends with status 11 and nothing is stored.
                    while (i-- > 0)
                    {
                        String city = (String)(cities.elementAt(i));
                        bool found = false;

                        //If search does not contain all cities it's not totally valid.
                        int j = cachedCities.Length;
                        while (j-- > 1)
                        {
                            if (city.Equals(((Object[])cachedCities[j])[INDEX_CACHED_ID]))
                            {
                                found = true;
                                break;
                            }
                        }

                        //this one was not anywhere...
                        if (!found)
                        {
                            returnTicket(ticket, 11, null);
                            return;
                        }
                    }

                    // The previous values are read before the lock so they can be written back if
                    // a store fails.
                    Vector oldCities = getOrInitializeBookmarkedCityIDs(true);
                    Object oldCachedCitiesObject = StorageManager.getCacheObject_NE(RMS_WEATHER_DATA);
                    lock (m_syncObject)
                    {
                        // Cancellation is checked under the same lock as the stores, so a canceled
                        // ticket never writes the new cache or bookmarks.
                        if (ticket.isCanceled())
                        {
                            error = 2;
                        }
                        else if (!StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA,
                                                                     cachedCities,
                                                                     WEATHER_PROPERTIES_COUNT))
                        {
                            // A failed cache store restores the previous cache and leaves the
                            // bookmarks untouched.
                            StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA,
                                                               oldCachedCitiesObject,
                                                               WEATHER_PROPERTIES_COUNT);

                            error = 12;
                        }
                        else if (!StorageManager.storeDataObject_NE(RMS_WEATHER_BOOKMARKED, cities, 0))
                        {
                            //recover data cache
                            StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA,
                                                               oldCachedCitiesObject,
                                                               WEATHER_PROPERTIES_COUNT);
                            // A failed bookmark store after a good cache store rolls back both,
                            // keeping the cache and the list consistent.
                            StorageManager.storeDataObject_NE(RMS_WEATHER_BOOKMARKED,
                                                              oldCities, 0);

                            error = 12;
                        }
                    }

                    // Leaves the single-pass loop after the storage step, whatever its outcome.
                    break;
                }
            }
            finally
            {
                if (wbxmlIs != null)
                {
                    wbxmlIs.close();
                }
            }

            if (error == 0)
            {
                // Entry points are rebuilt only when the new cache and list were both stored.
                createAndSaveEntryPoints();
            }

            returnTicket(ticket, error, null);
        }

        /// <summary>
        /// Returns a cache array with a Long of the current time in seconds at index 0, followed by
        /// one cached city entry per parsed location. With startCall true it sends its own query
        /// for the given cities and unit. With false it reads on from the parser's current input,
        /// and no stream is opened or closed here.
        /// </summary>
        private object[] requestWeatherData(WbxmlSerializer serializer, YHttp http, WbxmlParser parser, Vector cities, String unit, bool startCall)
        {
            InputStream wbxmlIs = null;
            object[] locations = null;

            try
            {
                //Locations
                if (startCall)
                {
                    // The API fields are set only when this method sends the request; otherwise
                    // the caller's earlier request settings apply.
                    http.apiType = api;
                    http.apiReqType = "T:" + 1031;

                    ByteArrayOutputStream os = startRequest(serializer);

                    startQuery(1031, serializer);

                    serializer.vectorTag(5127, 5129, cities);
                    serializer.stringTag(5143, Util.getLanguage_string());
                    serializer.stringTag(5135, unit);
                    serializer.endTag();

                    serializer.endTag();
                    serializer.endDocument();

                    wbxmlIs = sendRequest(http, os);

                    parser.setInput(wbxmlIs, "UTF-8");
                }

                // The timestamp is the local time at parse, not a server time, and the cache age
                // check reads it.
                Vector locationData = new Vector();
                //Message date
                locationData.addElement(new Long(javaNet.lang.System.currentTimeMillis() / 1000L));

                // parseWeatherData appends one entry per location, so index i of the result for i
                // at least 1 is the i-th location of the reply.
                parseWeatherData(parser, locationData);

                locations = new Object[locationData.size()];
                locationData.CopyTo(locations);
            }
            finally
            {
                if (wbxmlIs != null)
                {
                    wbxmlIs.close();
                }
            }

            return locations;
        }

        /// <summary>
        /// Fetches the server's saved cities and unit (query type 1034). It merges them to the
        /// front of the local list, requests weather for the merged list, and stores cache,
        /// bookmarks and unit together. It then switches the metric setting to match the unit.
        /// Status is 2 for canceled and 12 for a storage failure, with the previous values
        /// restored.
        /// </summary>
        private void __getSavedLocations(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser)
        {
            int error = 0;

            http.apiType = api;
            http.apiReqType = "T:" + 1034;
            InputStream wbxmlIs = null;

            try
            {
                ByteArrayOutputStream os = startRequest(serializer);

                // The query carries only the language; the server decides which cities and unit to
                // return.
                startQuery(1034, serializer);

                serializer.stringTag(5143, Util.getLanguage_string());

                serializer.endTag();

                serializer.endTag();
                serializer.endDocument();

                wbxmlIs = sendRequest(http, os);

                parser.setInput(wbxmlIs, "UTF-8");

                // Each 5129 element adds one city ID in document order; 5135 gives the unit text.
                Vector cities = new Vector();

                //configuration
                String unit = null;

                while (true)
                {
                    int thisEventType = parser.next();

                    if (thisEventType == WbxmlParser.END_DOCUMENT)
                    {
                        break;
                    }
                    else if (thisEventType == WbxmlParser.START_TAG)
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

                            case 5121:
                            case 5127:
                            case 5128:
                                //do nothing
                                break;

                            case 5129:
                                cities.addElement(parser.nextText());
                                break;

                            case 5135:
                                unit = parser.nextText();
                                break;

                            // Unknown tags are skipped with their children so nested data cannot
                            // be mistaken for cities.
                            default:
                                parser.skipCurrentTag();
                                break;
                        }
                    }
                }

                //validate cache
                if (ticket.isCanceled())
                {
                    returnTicket(ticket, 2, null);
                }
                //lock this data
                else
                {
                    //Check if we got any city
                    if (cities.isEmpty())
                    {
                        // An empty server list falls back to an ordinary refresh check on a
                        // separate ticket, and this ticket is completed with 0 only if that check
                        // did not start network work.
                        Ticket freeSpaceJob = Ticket.getTicket(0);
                        //Corrupted user data?
                        updateWeatherDataIfNecessary(freeSpaceJob,
                                                   false,
                                                   (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA));

                        // When the separate ticket did start a network job, this method returns
                        // without calling returnTicket for the original ticket.
                        if ((freeSpaceJob.flags & Ticket.NETWORK) == 0)
                        {
                            returnTicket(ticket, 0, null);
                        }

                        // The finally block still runs with error 0, so the logged-in flag is
                        // written on this path too, as it is after a cancel.
                        return;
                    }

                    //clean cities, check list valid latst modfied at the begining
                    Vector citiesOld = getOrInitializeBookmarkedCityIDs(true);

                    //latest item to first is the right order.
                    int i = cities.size();
                    // Walking the server list from last to first and moving each ID to the front
                    // keeps the server order ahead of local-only IDs. With server [A, B] and local
                    // [C, A], B gives [B, C, A] and then A gives [A, B, C].
                    while (i-- > 0)
                    {
                        Object city = cities.elementAt(i);
                        citiesOld.removeElement(city);
                        citiesOld.insertElementAt(city, 0);
                    }

                    //remove last if necessary
                    if (citiesOld.size() > MAX_BOOKMARKED_CITIES)
                    {
                        // Local-only IDs at the tail are what get dropped when the merge exceeds
                        // 10.
                        citiesOld.setSize(MAX_BOOKMARKED_CITIES);
                    }

                    if (unit == null)
                    {
                        // Without a unit from the server, the current metric setting decides
                        // between "c" and "f".
                        unit = getRequestUnit();
                    }

                    //Data request
                    object[] locations = requestWeatherData(serializer,
                                                            http,
                                                            parser,
                                                            citiesOld,
                                                            unit,
                                                            true);
                    // The stored list is read again after the network call to serve as the
                    // rollback value for the bookmarks.
                    Vector citiesNew = getOrInitializeBookmarkedCityIDs(true);

                    //validate cache
                    Object oldCachedCitiesObject = StorageManager.getCacheObject_NE(RMS_WEATHER_DATA);
                    lock (m_syncObject)
                    {
                        if (ticket.isCanceled())
                        {
                            error = 2;
                        }
                        else if (!StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA, locations, WEATHER_PROPERTIES_COUNT))
                        {
                            //recover data cache
                            StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA,
                                                               oldCachedCitiesObject,
                                                               WEATHER_PROPERTIES_COUNT);
                            error = 12;
                        }
                        else if (!StorageManager.storeDataObject_NE(RMS_WEATHER_BOOKMARKED, citiesOld, 0))
                        {
                            //recover data cache
                            StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA,
                                                               oldCachedCitiesObject,
                                                               WEATHER_PROPERTIES_COUNT);
                            // The bookmarks are restored from the list read after the request, so
                            // a change saved meanwhile by another path is what gets put back.
                            StorageManager.storeDataObject_NE(RMS_WEATHER_BOOKMARKED,
                                                              citiesNew,
                                                              0);

                            error = 12;
                        }
                        else
                        {
                            // Only the exact unit "f" turns the metric system off; any other value
                            // turns it on.
                            if (Util.isEqual(unit, "f"))
                            {
                                RallaLin.s_rallalin.useMetricSystem(false, false);
                            }
                            else
                            {
                                RallaLin.s_rallalin.useMetricSystem(true, false);
                            }

                            // The unit is stored only after cache and bookmarks were saved, and
                            // getUserSettings uses its presence to skip later fetches.
                            StorageManager.storeDataObject_NE(RMS_WEATHER_USERUNIT, unit, 0);
                        }
                    }

                    if (error == 0)
                    {
                        this.createAndSaveEntryPoints();
                    }

                    returnTicket(ticket, error, null);
                }
            }
            finally
            {
                if (wbxmlIs != null)
                {
                    wbxmlIs.close();
                }

                // Runs on success and on the cancel and empty-list returns alike, since error
                // stays 0 on those paths.
                if (error == 0)
                {
                    if (YahooManager.isLoggedIn())
                    {
                        //Reset user, in case it logs in
                        WeatherPanel.s_weatherHasLoggedIn = true;
                        StorageManager.storeDataObject_NE(RMS_USER_IS_LOGGEDIN, Boolean.TRUE, 0);
                    }
                    else
                    {
                        StorageManager.storeDataObject_NE(RMS_USER_IS_LOGGEDIN, Boolean.FALSE, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Event-driven parse of a weather reply until the end of the document. Each 5128 block is
        /// one location: location, unit, humidity and sun tags set values shared by the whole
        /// location, each 5142 adds a forecast day using those shared values, and 5141 and 5138
        /// fill the current-conditions array. At the closing 5128 one cached city entry is appended
        /// to locations. Current-conditions tags that arrive before any 5128 have no array to write
        /// into.
        /// </summary>
        private void parseWeatherData(WbxmlParser parser, Vector locations)
        {
            String locId = null;
            String city = null;
            String tempUnit = null;
            String distanceUnit = null;
            String humidity = null;
            String visibility = null;
            String sunrise = null;
            String sunset = null;
            String state = null;
            String userstate = null;
            String country = null;
            String usercountry = null;

            //Days Vector
            Vector days = null;

            //Today data
            object[] todayData = null;
            // type records the tag being handled but is only read inside the switch.
            int type = -1; //tag that is being processed
            int dayCount = 0;

            while (true)
            {
                // nextHandleErrors is used instead of parser.next, unlike processCommandsResponse.
                int thisEventType = nextHandleErrors(parser);

                if (thisEventType == WbxmlParser.END_DOCUMENT)
                {
                    return;
                }
                else if (thisEventType == WbxmlParser.START_TAG)
                {
                    type = parser.getName();
                    switch (type)
                    {
                        case 1:
                        case 6:
                        case 5121:
                        case 5127:
                            break;

                        //New location
                        case 5128:
                            // Every field is reset so nothing carries over from the previous
                            // location.
                            locId = null;
                            city = null;
                            tempUnit = null;
                            distanceUnit = null;
                            humidity = null;
                            visibility = null;
                            sunrise = null;
                            sunset = null;
                            state = null;
                            userstate = null;
                            country = null;
                            usercountry = null;
                            days = new Vector();
                            dayCount = 0;
                            // The current-conditions array exists before its tags arrive; if they
                            // never come, its slots stay null.
                            todayData = new object[CACHED_DATA_PROPERTIES_COUNT];
                            break;

                        //Location Data
                        case 5136:
                            // A location without these attributes keeps null values, and the
                            // closing step then works with null city and ID.
                            locId = parser.findAttributeValueString(1025);
                            city = parser.findAttributeValueString(1032);
                            state = parser.findAttributeValueString(1033);
                            country = parser.findAttributeValueString(1034);
                            usercountry = parser.findAttributeValueString(1055);
                            userstate = parser.findAttributeValueString(1054);
                            break;

                        //Units
                        case 5137:
                            tempUnit = parser.findAttributeValueString(1035);
                            distanceUnit = parser.findAttributeValueString(1036);
                            break;

                        //Humidity and visibility
                        case 5139:
                            humidity = parser.findAttributeValueString(1041);
                            visibility = parser.findAttributeValueString(1042);
                            if (visibility != null)
                            {
                                try
                                {
                                    // Visibility arrives as an integer in hundredths: 1609 becomes
                                    // 16.09. Text that fails to parse with a FormatException is
                                    // kept unchanged.
                                    visibility = javaNet.lang.Double.ToString(Integer.parseInt(visibility) / 100d);
                                }
                                catch (FormatException)
                                {
                                    //Bad weather source data
                                }
                            }
                            break;

                        //Sunrise and sunset
                        case 5140:
                            sunrise = parser.findAttributeValueString(1044);
                            sunset = parser.findAttributeValueString(1045);
                            // A four-character time such as 0645 is split into 06 and 45 and
                            // passed to the format string; other lengths are kept as received.
                            if (sunrise != null && sunrise.Length == 4)
                            {
                                sunrise = Util.buildString(Str.t[1340],
                                                           new object[] { sunrise.Substring(0, 2), sunrise.Substring(2, 2) });
                            }
                            if (sunset != null && sunset.Length == 4)
                            {
                                sunset = Util.buildString(Str.t[1340],
                                                          new object[] { sunset.Substring(0, 2), sunset.Substring(2, 2) });
                            }
                            break;

                        //Single day data
                        case 5142:
                            String weekday = parser.findAttributeValueString(1049);
                            // The first forecast day's weekday is replaced with "0" whatever the
                            // server sent, and later days keep their attribute.
                            if (dayCount == 0)
                            {
                                weekday = "0";
                            }
                            dayCount++;

                            String temperatureL = parser.findAttributeValueString(1050);
                            String temperatureH = parser.findAttributeValueString(1051);
                            String description = parser.findAttributeValueString(1048);
                            Integer code = null;
                            try
                            {
                                // A missing or non-numeric code becomes -1 below, which
                                // getImageForWeatherCode turns into a null image.
                                code = Integer.valueOf(parser.findAttributeValueString(1026));
                            }
                            catch (Exception)
                            {
                                //Bad weather source data
                            }

                            object[] dayData;
                            dayData = new Object[CACHED_DATA_PROPERTIES_COUNT];

                            dayData[INDEX_CACHED_DATA_WEEKDAY] = weekday == null ? "" : weekday;
                            dayData[INDEX_CACHED_DATA_CODE] = (code == null) ? new Integer(-1) : code;
                            dayData[INDEX_CACHED_DATA_DESCRIPTION] = description == null ? "" : description;

                            // Temperatures are formatted together with the unit read from the 5137
                            // tag. Day tags that come before that tag format with a null unit.
                            dayData[INDEX_CACHED_DATA_TEMPERATURE_HIGH] = temperatureH != null ?
                                                                          Util.buildString(Str.t[1338], 
                                                                                          new object[]{ temperatureH, tempUnit }) :
                                                                          "";
                            dayData[INDEX_CACHED_DATA_TEMPERATURE_LOW] = temperatureL != null ?
                                                                         Util.buildString(Str.t[1338], 
                                                                                         new object[] { temperatureL, tempUnit }) :
                                                                         "";
                            // Humidity, visibility and sun times are copied from the
                            // location-level values, so each day shows the values parsed so far
                            // for that location.
                            dayData[INDEX_CACHED_DATA_HUMIDITY] = humidity != null ? Util.buildString(Str.t[1332], new object[] { humidity }) : "";

                            dayData[INDEX_CACHED_DATA_VISIBILITY] = visibility != null ? Util.buildString(Str.t[1343], new object[] { visibility, distanceUnit }) : "";

                            dayData[INDEX_CACHED_DATA_SUNRISE] = sunrise == null ? "" : sunrise;
                            dayData[INDEX_CACHED_DATA_SUNSET] = sunset == null ? "" : sunset;

                            // Forecast days carry no time or current temperatures; getWeatherData
                            // takes time fields from the current-conditions array instead.
                            dayData[INDEX_CACHED_DATA_TIME] = null;
                            dayData[INDEX_CACHED_DATA_TIME_STRING] = null;
                            dayData[INDEX_CACHED_DATA_DATE_TIME_STRING] = null;
                            dayData[INDEX_CACHED_DATA_TEMPERATURE_NOW] = "";
                            dayData[INDEX_CACHED_DATA_TEMPERATURE_CHILL] = "";

                            // Days are kept in the order received, and getWeatherData addresses
                            // them as prevision[dayIndex - 1].
                            days.addElement(dayData);
                            break;

                        //Current date, also has current temperature
                        case 5141:
                            String temperatureNow = parser.findAttributeValueString(1046);
                            String timestamp = parser.findAttributeValueString(1029);
                            String descriptionToday = parser.findAttributeValueString(1048);
                            Integer codeToday = null;
                            try
                            {
                                codeToday = Integer.valueOf(parser.findAttributeValueString(1026));
                            }
                            catch (Exception)
                            {
                                //Bad weather source data
                            }

                            try
                            {
                                // The timestamp is in seconds; -1 means the current local time. A
                                // missing or non-numeric value throws, and the time fields then
                                // stay null.
                                long dtime = Long.parseLong(timestamp);
                                if (dtime == -1)
                                {
                                    //set to now
                                    dtime = javaNet.lang.System.currentTimeMillis() / 1000L;
                                }

                                //count for timezones
                                todayData[INDEX_CACHED_DATA_TIME] = new Long((dtime + Util.getTimeZone()));

                                // The date strings are built from the raw seconds, while the
                                // stored time has the time zone offset added to it.
                                javaNet.util.Date localDate = Util.getLocalTime(dtime * 1000L);

                                todayData[INDEX_CACHED_DATA_DATE_TIME_STRING] = Util.createDateString(localDate, true);
                                todayData[INDEX_CACHED_DATA_TIME_STRING] = Util.createDateString(localDate, false);
                            }
                            catch (System.Exception)
                            {
                                //if server timestamp is worng
                                //Don't fake anything
                            }

                            // The remaining current-conditions slots are set to empty strings so
                            // readers find text rather than null.
                            todayData[INDEX_CACHED_DATA_WEEKDAY] = "";
                            todayData[INDEX_CACHED_DATA_CODE] = (codeToday == null) ? new Integer(-1) : codeToday;
                            todayData[INDEX_CACHED_DATA_DESCRIPTION] = descriptionToday == null ? "" : descriptionToday;

                            todayData[INDEX_CACHED_DATA_TEMPERATURE_NOW] = temperatureNow != null ?
                                                                         Util.buildString(Str.t[1338],
                                                                                         new object[] { temperatureNow, tempUnit }) :
                                                                         "";

                            todayData[INDEX_CACHED_DATA_TEMPERATURE_HIGH] = "";
                            todayData[INDEX_CACHED_DATA_TEMPERATURE_LOW] = "";
                            todayData[INDEX_CACHED_DATA_HUMIDITY] = "";
                            todayData[INDEX_CACHED_DATA_VISIBILITY] = "";
                            todayData[INDEX_CACHED_DATA_SUNRISE] = "";
                            todayData[INDEX_CACHED_DATA_SUNSET] = "";
                            break;

                        //Today Data, only quick data
                        case 5138:
                            String currentTemperature = parser.findAttributeValueString(1039);

                            // The value of attribute 1039 fills the chill slot, formatted with the
                            // location's unit.
                            todayData[INDEX_CACHED_DATA_TEMPERATURE_CHILL] = currentTemperature != null ?
                                                                           Util.buildString(Str.t[1338],
                                                                                           new object[] { currentTemperature, tempUnit }) :
                                                                           "";
                            break;

                        //We don't have anything for this type yet
                        default:
                            // Unknown tags are skipped with their content so their children cannot
                            // be taken for weather tags.
                            parser.skipCurrentTag();
                            break;
                    }
                }
                else if (thisEventType == WbxmlParser.END_TAG)
                {
                    if (parser.getName() == 5128)
                    {
                        // Reached at the close of each location; the collected days become a fixed
                        // array.
                        object[] daysData = new object[days.size()];
                        days.CopyTo(daysData);

                        StringBuffer sb = new StringBuffer((javaNet.lang.String)city);

                        //We have priority in state
                        if (userstate != null && userstate.Length != 0)
                        {
                            // A user-given state takes priority. Otherwise the server state is
                            // appended unless it is empty, "*", or already at the end of the name.
                            sb.append(", ").append(userstate);

                        }
                        else if (state != null && state.Length != 0 && !state.Equals("*"))
                        {
                            String tempState = new StringBuffer((javaNet.lang.String)", ").append(state).ToString();
                            if (!sb.ToString().EndsWith(tempState))
                            {
                                sb.append(tempState);
                            }
                        }

                        //country then
                        if (usercountry != null && usercountry.Length != 0)
                        {
                            // A user-given country is always appended. The server country is left
                            // out when it matches the device's international setting,
                            // case-insensitively.
                            sb.append(", ").append(usercountry);
                        }
                        else if (country != null && country.Length != 0 &&
                                 !country.ToUpper().Equals(WMUtils.SafeToUpper(RallaLin.s_rallalin_intl)))
                        {
                            sb.append(", ").append(country);
                        }

                        // The short name is the bare city and the full name carries the state and
                        // country suffixes; getCityList and the entry points use both.
                        object[] cachedWeather = new object[CACHED_PROPERTIES_COUNT];
                        cachedWeather[INDEX_CACHED_ID] = locId;
                        cachedWeather[INDEX_CACHED_SHORT_NAME] = city;
                        cachedWeather[INDEX_CACHED_NAME] = sb.ToString();
                        cachedWeather[INDEX_CACHED_DATA] = daysData;
                        cachedWeather[INDEX_CACHED_NOW] = todayData;

                        // A null Vector lets a caller parse without collecting entries.
                        if (locations != null)
                        {
                            locations.addElement(cachedWeather);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the icon for a weather code, loading icons from panel configuration on first
        /// need. Negative codes, codes past the icon count, and empty slots give null.
        /// </summary>
        public virtual ImageItem1 getImageForWeatherCode(int code)
        {
            if (m_icons == null)
            {
                loadConfiguration(true);
            }

            // If loading leaves m_icons null, every call repeats the configuration read.
            if (m_icons != null && code > -1 && code < m_icons.Length)
            {
                return m_icons[code];
            }

            return null;
        }

        //Service communication
        public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, Object[] params_Renamed)
        {
            // Jobs that reach here before stateChanged has run are dropped without returning their
            // ticket.
            if (!m_initialized)
            {
                return;
            }

            switch (job)
            {
                case METHOD_WEATHER_SEARCH:
                __performWeatherSearch(ticket, http, serializer, parser, (String)params_Renamed[0]);
                break;

                case METHOD_ADD_CITY:
                __addCity(ticket, http, serializer, parser, (String)params_Renamed[0]);
                break;

                case METHOD_GET_USER_SETTINGS:
                __getSavedLocations(ticket, http, serializer, parser);

                // After a settings fetch the first-server-data flag is stored once, whatever the
                // fetch's status was.
                if (m_gotFirstServerData == null)
                {
                    StorageManager.storeDataObject_NE(RMS_WEATHER_ALLREADY_INITIALIZED, Boolean.TRUE, 0);
                    m_gotFirstServerData = Boolean.TRUE;
                }
                break;
                default:
                break;
            }
        }

        //Aux
        private Vector getCityList(String[] cities, object[] cachedCities)
        {
            // Builds [id, full name, short name] rows in bookmark order for IDs present in the
            // cache, or returns null with no cache. Bookmarks with no cached entry are left out.
            if (cachedCities == null)
            {
                return null;
            }

            Vector cc = new Vector();
            int len = cities.Length;

            for (int i = 0; i < len; i++)
            {
                String cityId = cities[i];
                int j = cachedCities.Length;
                // Pre-decrement stops before index 0, the timestamp. There is no break, so an ID
                // cached twice yields two rows.
                while ((j = j - 1) > 0)
                {
                    if (cityId.Equals(((Object[])cachedCities[j])[INDEX_CACHED_ID]))
                    {
                        cc.addElement(new String[]{cityId,
                                                 (String)(((Object[])cachedCities[j])[INDEX_CACHED_NAME]),
                                                 (String)(((Object[])cachedCities[j])[INDEX_CACHED_SHORT_NAME]) });
                    }
                }
            }

            return cc;
        }

        /// <summary>
        /// Before initialization a forced settings fetch stands in for the weather refresh.
        /// </summary>
        public virtual void forceRefresh(Ticket ticket)
        {
            if (isInitialized())
            {
                updateWeatherData(ticket, true);
            }
            else
            {
                getUserSettings(ticket, true);
            }
        }

        /// <summary>
        /// Same as forceRefresh, but after initialization the refresh is queued only when the cache
        /// is stale or incomplete.
        /// </summary>
        public virtual void refreshIfNecessary(Ticket ticket)
        {
            if (isInitialized())
            {
                updateWeatherDataIfNecessary(ticket,
                                             true,
                                             (object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA));
            }
            else
            {
                getUserSettings(ticket, true);
            }
        }

        /// <summary>
        /// Returns the first bookmark, or an empty string when the list is empty.
        /// </summary>
        public virtual String getDefaultCityID()
        {
            String[] cities = getBookmarkedCityIDs();
            if (cities != null && cities.Length != 0)
            {
                return cities[0];
            }

            return "";
        }

        /// <summary>
        /// Unit letter sent with every weather query, following the app's metric setting.
        /// </summary>
        private String getRequestUnit()
        {
            if (RallaLin.s_rallalin.usingMetricSystem())
            {
                return "c";
            }

            return "f";
        }

        /// <summary>
        /// Name/value pairs of language, city ID and unit for sharing a city's overview.
        /// </summary>
        public virtual Vector buildShareParamsForOverview(String cityID)
        {
            Vector paramsV = new Vector();

            //Language and country
            paramsV.addElement(new String[] { "language", Util.getLanguage_string() });
            paramsV.addElement(new String[] { "id", cityID });

            //Unit
            paramsV.addElement(new String[] { "unit", getRequestUnit() });

            return paramsV;
        }

        //Wbxmlserilizer overriding
        private void createCommandWithWeatherID(
            WbxmlSerializer serializer, int commandID, String commandValue)
        {
            // Writes one command element holding the city ID in a 5129 tag; the caller closes the
            // surrounding 5122 wrapper.
            startCommand(commandID, serializer);
            serializer.stringTag(5129, commandValue);
            serializer.endTag();
        }

        /// <summary>
        /// Lets updateWeatherData queue again after it has reached its limit of 5.
        /// </summary>
        public virtual void resetCount()
        {
            m_getDataCount = 0;
        }
        //Quick string for weather
        public virtual String getLastSyncedTimeString(object[] data)
        {
            // data is a cache array whose slot 0 is the Long sync time in seconds. A null time
            // gives an empty string, and 0 is treated as the current time.
            Long cachedDate = (Long)(data[INDEX_CACHED_ID]);

            //No weather data
            String lastSyncedString = "";
            if (cachedDate != null)
            {
                long timestamp = cachedDate.longValue() == 0 ?
                                    javaNet.lang.System.currentTimeMillis() / 1000L :
                                    cachedDate.longValue();

                lastSyncedString = Util.formatTimestamp(new Long(timestamp));

                // When the relative format gives null, an absolute time is placed into the
                // Str.t[676] template instead.
                if (lastSyncedString == null)
                {
                    lastSyncedString = Util.buildString(Str.t[676],
                                                     new object[]{ Util.formatTimestampAbsolute(timestamp) });

                }
            }

            return lastSyncedString;
        }

        /// <summary>
        /// Opens the 5120 query element with an increasing request id, the manager's timestamp and
        /// the query type. Every caller closes it with a matching endTag.
        /// </summary>
        public override void startQuery(int type, WbxmlSerializer serializer)
        {
            serializer.startTag(5120);
            // Each query takes the current id and then increments it, so queries in one request
            // get consecutive ids.
            serializer.attribute(1025, "" + (this.id++));
            serializer.attribute(1029, timestamp);
            serializer.attribute(1024, type);
        }

        /// <summary>
        /// Opens a 5123 command element tagged with its type; createCommandWithWeatherID fills and
        /// closes it.
        /// </summary>
        public override void startCommand(int type, WbxmlSerializer serializer)
        {
            serializer.startTag(5123);
            serializer.attribute(1024, type);
        }

        /**
        * Creates and saves WEATHER entry points
        */
        private void createAndSaveEntryPoints()
        {
            // The list is fetched with false so that, when seeding happens, this method is not
            // called again from inside itself.
            try
            {
                // Both the bookmark list and the cache are needed; if either is missing the flag
                // is set so the next weather response tries again.
                Vector cities = getOrInitializeBookmarkedCityIDs(false);
                object[] cachedCities = (Object[])StorageManager.getCacheObject_NE(RMS_WEATHER_DATA);

                if (cities != null && cachedCities != null)
                {
                    String city = null;

                    Vector buff = new Vector();

                    //user might change cities use standard order from cache.
                    //IMPORTANT: first cached city is a metada timestampt.
                    buff.addElement(new Object[] { Str.t[330], new Integer(0), PanelController.smCreateUSI("rallalin-weather", 0, 0), null });
                    // Two fixed entries come first; city entries follow in bookmark order, not
                    // cache order.
                    buff.addElement(new Object[] { Str.t[22], new Integer(10), PanelController.smCreateUSI("rallalin-weather", 0, 0), null });

                    //Search for every city
                    for (int i = 0; i < cities.size(); i++)
                    {
                        city = (String)cities.elementAt(i);

                        if (city != null)
                        {
                            // The search starts at 1 to skip the timestamp. Setting j to the
                            // length ends the search after the first match, so each city gives at
                            // most one entry.
                            for (int j = 1; j < cachedCities.Length; j++)
                            {
                                //Make sure city and cachea data matches
                                if (city.Equals(((Object[])cachedCities[j])[INDEX_CACHED_ID]))
                                {
                                    buff.addElement(new Object[] {
                                        ((Object[])cachedCities[j])[INDEX_CACHED_SHORT_NAME],
                                        new Integer(0),
                                        PanelController.smCreateUSI("rallalin-weather", 50, 0), 
                                        city});

                                    //Just one per city
                                    j = cachedCities.Length;
                                }
                            }

                            // With the two fixed entries, at most two cities are added before the
                            // list reaches 4.
                            if (buff.size() == 4) //Only save 4 entries
                            {
                                break;
                            }
                        }
                    }

                    object[] result = new Object[buff.size()];
                    buff.CopyTo(result);

                    // The whole set replaces the existing entry points for this widget id.
                    WidgetManager.getInstance().overwriteEntryPoints(
                        "rallalin-weather", result, true, true);

                    m_commmandsNotInitialized = false;
                }
                else
                {
                    // Any exception thrown while building is caught and ignored below, which
                    // leaves the flag unchanged.
                    m_commmandsNotInitialized = true;
                }
            }
            catch (System.Exception)
            { }
        }

        //Service communications
        public override byte[] addServiceRequest(Ticket job)
        {
            // Only jobs 0, 1 and 5 have request bodies here; others return null. Jobs 2 to 4 are
            // sent by processJob.
            switch (job.jobID)
            {
                case METHOD_UPDATE_WEATHER_DATA:
                    return __addServiceRequestGetWeatherData(job);
                case METHOD_GET_LOCATION_IDS:
                    return __addServiceRequestGetLocationIDs(job);
                case METHOD_REMOVE_CITY:
                    return __addServiceRequestRemoveCity(job);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null job is ignored, and a missing response completes the ticket with status 3 before
        /// any parsing.
        /// </summary>
        public override void processServiceResponse(Ticket job, String version, InputStream response)
        {
            if (job == null)
            {
                return;
            }
            else if (response == null)
            {
                returnTicket(job, 3, null);
                return;
            }

            // Each response gets its own parser, unlike the shared parser passed to processJob.
            WbxmlParser serviceParser = new WbxmlParser();
            serviceParser.setInput(response, "UTF-8");

            switch (job.jobID)
            {
                case METHOD_UPDATE_WEATHER_DATA:
                __processServiceResponseGetWeatherData(job, serviceParser);
                break;
                case METHOD_GET_LOCATION_IDS:
                __processServiceResponseGetLocationIDs(job, serviceParser);
                break;
                case METHOD_REMOVE_CITY:
                __processServiceResponseRemoveCity(job, serviceParser);
                break;
                default:
                break;
            }
        }

        /// <summary>
        /// Builds a self-contained weather query for the current bookmark list, with language and
        /// unit, and returns the encoded bytes.
        /// </summary>
        private byte[] __addServiceRequestGetWeatherData(Ticket job)
        {
            ByteArrayOutputStream os = new ByteArrayOutputStream(1024);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);

            //Weather request, with bookmarked locations
            startQuery(1031, serializer);

            // Reading the list here can seed it on first use, like the other callers.
            serializer.vectorTag(5127, 5129, getOrInitializeBookmarkedCityIDs(true));
            serializer.stringTag(5143, Util.getLanguage_string());
            serializer.stringTag(5135, getRequestUnit());

            serializer.endTag();

            serializer.endDocument();
            // Flush before toByteArray so buffered serializer output ends up in the stream.
            serializer.flush();

            return os.toByteArray();
        }

        /// <summary>
        /// Stores a full cache (timestamp plus one entry per location) and reports 12 if the store
        /// fails. It retries entry points when an earlier build lacked data, and marks that server
        /// data has arrived. Unlike __addCity, it does not check that every bookmark is present.
        /// </summary>
        private void __processServiceResponseGetWeatherData(Ticket job, WbxmlParser serviceParser)
        {
            Vector locationData = new Vector();
            // The local time in seconds at parse becomes element 0, which the age check and
            // getLastSyncedTimeString read.
            locationData.addElement(new Long(javaNet.lang.System.currentTimeMillis() / 1000L));

            //fill the vector
            parseWeatherData(serviceParser, locationData);

            //validate search results
            object[] locations = new Object[locationData.size()];
            locationData.CopyTo(locations);
            int returnState = 0;

            lock (m_syncObject)
            {
                // No rollback here: a failed store leaves whatever the storage layer kept.
                if (!StorageManager.storeCacheObject_NE(RMS_WEATHER_DATA,
                                                        locations,
                                                        WEATHER_PROPERTIES_COUNT))
                {
                    returnState = 12;
                }
            }

            // Entry points are rebuilt only if the last attempt found no list or no cache.
            if (m_commmandsNotInitialized)
            {
                createAndSaveEntryPoints();
            }

            // Stored once per instance; later responses see a non-null value and skip it.
            if (m_gotFirstServerData == null)
            {
                StorageManager.storeDataObject_NE(RMS_WEATHER_ALLREADY_INITIALIZED, Boolean.TRUE, 0);
                m_gotFirstServerData = Boolean.TRUE;
            }

            returnTicket(job, returnState, null);
        }

        /// <summary>
        /// Location search query (type 1030) with the user's phrase in 5133 and the language.
        /// </summary>
        private byte[] __addServiceRequestGetLocationIDs(Ticket job)
        {
            ByteArrayOutputStream os = new ByteArrayOutputStream(1024);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);

            startQuery(1030, serializer);

            // jobParams[0] is the phrase given to getLocationIDs, and the response handler
            // compares it again.
            serializer.stringTag(5133, (String)job.jobParams[0]);
            serializer.stringTag(5143, Util.getLanguage_string());

            serializer.endTag();

            serializer.endDocument();
            serializer.flush();

            return os.toByteArray();
        }

        /// <summary>
        /// Fills an array sized by the count attribute on 5127, putting one 4-slot location per
        /// closing 5128 in order. It publishes the array only if the phrase is still the latest,
        /// and answers 2 when canceled or outdated, otherwise 0.
        /// </summary>
        private void __processServiceResponseGetLocationIDs(Ticket job, WbxmlParser serviceParser)
        {
            //List with location data
            Object[] locationData = null;
            //Single Location Data
            Object[] locData = null;
            int currLocation = 0;
            int thisEventType;
            int type;
            // Cancellation stops parsing early, and the status check below then returns 2.
            while (!job.isCanceled())
            {
                thisEventType = nextHandleErrors(serviceParser);

                if (thisEventType == WbxmlParser.END_DOCUMENT)
                {
                    break;
                }
                else if (thisEventType == WbxmlParser.START_TAG)
                {
                    type = serviceParser.getName();
                    switch (type)
                    {
                        case 1:
                        case 6:
                        case 5121:
                            break;
                        case 5127:
                            // The result array is sized from the server's count, so it needs 5127
                            // before any location and no more locations than the count; unfilled
                            // slots stay null.
                            locationData = new Object[Integer.parseInt(serviceParser.findAttributeValueString(1030))];
                            break;
                        case 5128:
                            locData = new Object[LOCATION_PROPERTIES_COUNT];
                            break;
                        case 5129:
                            // The ID, city, region and country tags write into the location opened
                            // by the last 5128.
                            locData[INDEX_LOCATION_ID] = serviceParser.nextText();
                            break;
                        case 5130:
                            locData[INDEX_LOCATION_CITY] = serviceParser.nextText();
                            break;
                        case 5144:
                            locData[INDEX_LOCATION_REGION] = serviceParser.nextText();
                            break;
                        case 5145:
                            locData[INDEX_LOCATION_COUNTRY] = serviceParser.nextText();
                            break;
                        default:
                            serviceParser.skipCurrentTag();
                            break;
                    }
                }
                else if (thisEventType == WbxmlParser.END_TAG)
                {
                    if (serviceParser.getName() == 5128)
                    {
                        // A location is placed only at its closing tag, so a location cut short is
                        // never added.
                        locationData[currLocation++] = locData;
                    }
                }
            }

            //validate cache
            if (job.isCanceled())
            {
                returnTicket(job, 2, null);
                return;
            }
            //lock this data
            else
            {
                lock (m_syncObject)
                {
                    String searchPhrase = (String)job.jobParams[0];
                    // Results for an outdated phrase are discarded so a slower earlier search
                    // cannot overwrite a newer one.
                    if (!Util.isEqual(searchPhrase, m_lastLocationSearchPhrase))
                    {
                        returnTicket(job, 2, null);
                        return;
                    }

                    this.m_lastLocationSearchData = locationData;
                }
            }

            returnTicket(job, 0, null);
        }

        /// <summary>
        /// Wraps a single remove command (1036) for the city ID in a 1024 query; no weather data is
        /// requested.
        /// </summary>
        private byte[] __addServiceRequestRemoveCity(Ticket job)
        {
            ByteArrayOutputStream os = new ByteArrayOutputStream(1024);
            WbxmlSerializer serializer = new WbxmlSerializer();
            serializer.setOutput(os, "UTF-8");
            serializer.startDocument("UTF-8", null);

            //Command First
            startQuery(1024, serializer);

            serializer.startTag(5122);
            // jobParams[0] is the city ID passed to removeCity.
            createCommandWithWeatherID(serializer, 1036, (String)job.jobParams[0]);
            serializer.endTag();

            serializer.endTag();

            serializer.endDocument();
            serializer.flush();

            return os.toByteArray();
        }

        /// <summary>
        /// Removes the city from the stored bookmarks only after the command response parses
        /// without error and the job is not canceled. It then rebuilds entry points and returns 0,
        /// 2 or 4.
        /// </summary>
        private void __processServiceResponseRemoveCity(Ticket job, WbxmlParser serviceParser)
        {
            int error = 0;

            try
            {
                if (!processCommandsResponse(serviceParser))
                {
                    error = 3;
                }
            }
            catch (CommunicationException e)
            {
                // Status 2 becomes error 4, as in __addCity.
                if (e.getStatus() == 2)
                {
                    error = 4;
                }
                else
                {
                    // Other communication errors are rethrown instead of being turned into a
                    // status, so this method does not return the ticket in that case.
                    throw e;
                }
            }

            if (error == 0)
            {
                if (job.isCanceled())
                {
                    error = 2;
                }
                else
                {
                    // The change is made on the stored list under the lock; removing an ID that is
                    // already gone leaves the list unchanged.
                    lock (m_syncObject)
                    {
                        Vector cities = getOrInitializeBookmarkedCityIDs(true);
                        // The cache is not trimmed; the removed city's entry stays in it but is no
                        // longer listed or shown through the bookmark-driven lookups.
                        cities.removeElement(job.jobParams[0]);
                        StorageManager.storeDataObject_NE(RMS_WEATHER_BOOKMARKED, cities, 0);
                    }
                }
            }

            if (error == 0)
            {
                // The entry points drop the removed city because they are rebuilt from the updated
                // list.
                this.createAndSaveEntryPoints();
            }

            returnTicket(job, error, null);
        }
    }
}
