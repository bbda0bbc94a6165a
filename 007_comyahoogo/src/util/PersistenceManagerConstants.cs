using javaNet.io;
using javax.microedition.rms;

namespace com.yahoo.go.util
{
    /**
	 * Constants of the persitence manager. The storage is allocated in discreet sized blocks.
	 * storage is apportioned from top in the following fashion.
	 * MAIL part 
	 * NEWS part
	 * LOCACL part
	 * SEARCH part
	 * FLICKR part
	 */
    public class PersistencemanagerConstants
    {

        /**
         * The part of the storage  occupied by the protected store,
         * (the store that hold the zip file and other protected data).
         */
        public const int PROTECTED_STORE = 0;

        /**
         * The part of storage reserved for mail.
         */
        public const int APP_MAIL = 1;

        /**
         * The part of storage reserved for news.
         */
        public const int APP_NEWS = 2;


        /**
         * The part of storage reserved for local.
         */
        public const int APP_LOCAL = 3;

        /**
         * The part of the storage reserved for search.
         */
        public const int APP_SEARCH = 4;


        /**
         * The part of the storage reserved for flickr.
         */
        public const int APP_FLICKR = 5;


        /**
         * The part of the storage reserved for weather.
         */
        public const int APP_WEATHER = 6;


        /**
         * This is the recods with the common settings.
        */
        public const int APP_CONFIG = 7;


        /**
         * This is the data space for Address Book app.
        */
        public const int APP_ADDRESSBOOK = 8;

        /**
         * The part of the storage reserved for contacts.
         */
        public const int APP_CONTACTS = 9;

        //--------------------------------
        //Record Id for the weather.
        //--------------------------------

        /**
         * Keep weather data.
        */
        public const int WEATHER_DATA = 0;


        /**
         * Keep city settings.
        */
        public const int WEATHER_CITIES = 1;

        /**
         * Keep unit settings.
        */
        public const int WEATHER_UNIT = 2;

        //--------------------------------
        //Record Id for the Search.
        //--------------------------------

        /**
         * Keep search setting.
        */
        public const int SEARCH_SETTINGS = 0; //not used. HISTORYCATEGORY_ID reserved in Search class

        /**
         * Keep search count.
        */
        public const int SEARCH_COUNT = 0;

        // Record Id's for config settings
        /**
         * Under Config App id to store common conf.
        */
        public const int CONFIG_COMMON_CONF = 0;

        /**
         * Under Config App id to store panel conf.
        */
        public const int CONFIG_PANEL_CONF = 0;

        /**
         * Under Config App id to store advertisments data.
        */
        public const int CONFIG_ADVERTISMENT = 0;

        /**
         * Under Config App id to store preloaded skin icons.
        */
        public const int CONFIG_PRELOADED_ICONS = 0;

        /**
         * Under Config App id to store string resources.
        */
        public const int CONFIG_UISTRINGS = 0;

        /**
         * Under Config App id to store changed conf id.
        */
        public const int CONFIG_CHANGED_CONF = 0;

        /**
         * Under Config App id to store properties.
        */
        public const int CONFIG_PROPERTIES = 0;


        /**
         * This is to store news config string
        */
        public const int NEWS_CONFIG = 0;


        /**
         * This is to store headlines string
        */
        public const int NEWS_HEADLINES = 0;


        /**
         * This is to store Panel data
        */
        public const int NEWS_PANEL = 0;

        /**
         * This is to store article strings
        */
        public const int NEWS_ARTICLE = 0;

        /**
         * This is to store recentlink list
        */
        public const int NEWS_RECENT = 0;

        /**
         * This is to store saved article list
        */
        public const int NEWS_SAVED = 0;

        /**
         * This is to store custom settings
        */
        public const int NEWS_CUSTOM = 0;


        // Record Id's for flickr

        /**
         * Now used to store Flickr's taglist.
         **/
        public const int FLICKR_LOCAL_PHOTONAMES = 0;

        /**
         *  stores the current user's status(un-authorized/authorized/activated)
         **/
        public const int FLICKR_USER_STATUS = 0;

        /**
         *  stores the selected uploaded album/photo names
         **/
        public const int FLICKR_UPLOADED_PHOTOS = 0;

        /**
         * stores the album details for the current user
         **/
        public const int FLICKR_ALBUM_LIST = 0;

        /**
         * stores the contacts of the user
         **/
        public const int FLICKR_CONTACT_LIST = 0;

        /**
         * stores the number of uploaded and total photos
         **/
        public const int FLICKR_PHOTO_COUNTS = 0;

        /**
         * stores the flickr activity interval
         **/
        public const int FLICKR_ACTIVITY_INTERVAL = 0;

        /**
         * stores the flickr PC channel checksum
         **/
        public const int FLICKR_PCCHANNEL_CHECKSUM = 0;

        /**
        * LRU Locations record
        **/
        public const int LOCAL_LRU_LOCATIONS = 0;

        /**
        * LRU Categories record
        **/
        public const int LOCAL_LRU_CATEGORIES = 0;

        /**
        * LRU categories to pois map record
        **/
        public const int LOCAL_LRU_CAT2POI = 0;

        /**
        * Last location used record
        **/
        public const int LOCAL_LAST_LOCATION = 0;

        /**
        * Last category used record
        **/
        public const int LOCAL_LAST_CATEGORY = 0;

        /**
        * Pool of Categories sent from server.
        **/
        public const int LOCAL_IDX_CATEGORY = 0;

        /**
        * Pool of Locations sent from server.
        **/
        public const int LOCAL_IDX_LOCATIONS = 0;

        /**
        * Last seen location for a given category.
        **/
        public const int LOCAL_LAST_STARTIDX_POI = 0;

        /**
        * Last country query. 
        **/
        public const int LOCAL_LAST_COUNTRY = 0;

        /**
        * List used by City Guide with Locations and Categories.
        **/
        public const int LOCAL_ALL_CATEGORIES = 0;

        /**
        * City MP tile version.
        **/
        public const int LOCAL_TILE_VERSION = 0;

        /**
        * Cities list update timestamp
        **/
        public const int LOCAL_TOPCITIES_TIMESTAMP = 0;

        /**
        * Cities list (All the cities list is stored below)
        **/
        public const int LOCAL_TOPCITIES_DATA = 0;


        /**
        * Saved Location for City Guide in City Nearby ControlsIf enabled.
        **/
        public const int LOCAL_SAVED_LOCATION = 0;

        /**
         * Saved Location TimeStamp for City Guide (stored along with city nearby location).
         **/
        public const int LOCAL_SAVED_LOCATION_TIMESTAMP = 0;

        /**
        * Added Top Cities CityGuide record.
        **/
        public const int LOCAL_ADDED_TOP_CITIES = 0;

        /**
        * LRU Used to store the country.
        **/
        public const int LOCAL_LRU_SERVER = 0;

        /************************************************
        * Data Constants used by Mail controls
        ************************************************/
        public const int MAIL_SETTINGS = 0;

        /***
        * Defining the Inbox filename
        **/
        public const int MAIL_INBOX = 0;

        /***
        * Defining the cached mail serializaton name
        **/
        public const int MAILS_CACHED_MAILS = 0;

        /***
        * Defining the cached mail timestamp
        **/
        public const int MAILS_ts = 0;

        /***
        * Defining Inventory to store all Unique ContactIds 
        **/
        public const int ADDRESSBOOK_INVENTORY = 0;

        /***
        * Defining LRU to store all Lru ContactIds 
        **/
        public const int ADDRESSBOOK_LRU_CONTACTS = 0;

        /**
         * Public empty constructor, no need to have such for this type.
         */
        public PersistencemanagerConstants()
        {
        }
    }
}
