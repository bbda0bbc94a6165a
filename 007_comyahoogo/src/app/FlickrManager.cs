/*
 * Runs the client side of a photo-sharing account: it builds WBXML requests, queues them as ticket
 * jobs, parses the replies into fixed-layout object arrays and keeps several layers of cache.
 * Public getters look in memory fields first, then in StorageManager cache or protected slots.
 * When data is missing, stale or a refresh is asked, they queue a job and return null, an empty
 * array or stale data, and set Ticket.CACHED when the cache answered. Replies come back through
 * processJob, for jobs that make their own HTTP calls, or through the addServiceRequest and
 * processServiceResponse pair. The parsers write into shared fields such as m_cachedCurrentPage,
 * m_albumList, m_contactList, m_cachePCChannelData and m_photosTotalHash before answering the
 * ticket. initialize builds the full-screen URL template and the alert holder, so it has to run
 * before the full-screen and channel paths use them.
 */
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.io;
using javaNet.lang;
using javaNet.util;
using javax.microedition.io;
using javax.microedition.io.file;
using javax.microedition.lcdui;

namespace com.yahoo.go.app {
	/// <summary>
	/// Only one instance is reached through getInstance. All photo, album, contact, comment,
	/// activity and local-file state lives in its fields, except a few statics that outlive any
	/// single instance.
	/// </summary>
	public class FlickrManager : AbstractManager {
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		/// <summary>
		/// Job ids passed to addJobToQueue or addNonCancelableJob and switched on in processJob,
		/// addServiceRequest and processServiceResponse. METHOD_ADD_TO_FAVORITES,
		/// METHOD_GET_FULL_SCREEN_PHOTO and METHOD_FIND_USER are also used as protected storage
		/// slots for the album list, the contact list and the activity interval. Changing their
		/// values therefore moves that stored data as well as the job routing.
		/// </summary>
		private const  int METHOD_GETALLALBUMS = 0;
		private const  int METHOD_GET_ALBUM_PHOTOS = 1;
		private const  int METHOD_GETPHOTODETAILS = 2;
		public const  int METHOD_GET_PHOTOS = 3;
		private const  int METHOD_METHOD_INSERT_PHOTO = 6;
		private const  int METHOD_DELETE_PHOTOS = 7;
		private const  int METHOD_METHOD_UPLOAD_PHOTO = 8;
		public const  int METHOD_GET_RECENT_CONTACTS_PHOTOS = 9;
		private const  int METHOD_GET_CONTACTS = 10;
		public const  int METHOD_GET_LATEST_PHOTOS = 11;
		public const  int METHOD_GET_COMMENTS = 12;
		public const  int METHOD_CREATE_COMMENT = 13;
		public const  int METHOD_DELETE_COMMENT = 14;
		public const  int METHOD_SEND_INVITATION = 15;
		public const  int METHOD_GET_INTERESTING_PHOTOS = 16;
		private const  int METHOD_GET_LOCAL_PHOTO_NAMES = 17;
		private const  int METHOD_GET_LOCAL_PHOTOS = 18;
		public const  int METHOD_GET_USER_STATUS = 19;
		public const  int METHOD_ENABLE_ACCOUNT = 21;
		public const  int METHOD_GET_RECENT_ACTIVITY = 22;
		public const  int METHOD_GET_WIDGET_CENTER_DATA = 23;
		public const  int METHOD_GET_FAVORITE_PHOTOS = 24;
		public const  int METHOD_ADD_TO_FAVORITES = 25;
		public const  int METHOD_GET_FULL_SCREEN_PHOTO = 26;
		public const  int METHOD_FIND_USER = 27;

		// LOCAL RESPONSE VARS
		public const  int LRV_PIDS = 0;
		public const  int LRV_AIDS = 1;
		public const  int LRV_DATA = 2;

		/// <summary>
		/// Contact records are object arrays laid out by these indices. The first
		/// CONTACT_SHORT_OBJECT_SIZE slots hold id and username, and a full record has
		/// CONTACT_OBJECT_SIZE slots filled by parseGetContactsResponse. MYFLAG holds "1" or "0"
		/// for whether the user selected the contact.
		/// </summary>
		public const  int IDX_CONTACT_ID = 0;
		public const  int IDX_CONTACT_USERNAME = 1;
		public const  int CONTACT_SHORT_OBJECT_SIZE = 2;

		public const  int IDX_CONTACT_REALNAME = 2;
		public const  int IDX_CONTACT_IS_FRIEND = 3;
		public const  int IDX_CONTACT_IS_FAMILY = 4;
		public const  int IDX_CONTACT_MYFLAG = 5;
		public const  int IDX_CONTACT_AVATAR_URL = 6;
		public const  int IDX_CONTACT_AVATAR_SIG = 7;
		public const  int CONTACT_OBJECT_SIZE = 8;

		/// <summary>
		/// Layout of the pair returned by parseGetContactsResponse: the contact array, then the
		/// reply checksum as a Long. getWidgetCenterChecksum reads slot CONTACTS_CHECKSUM.
		/// </summary>
		public const  int CONTACTS_CONTACTLIST = 0;
		public const  int CONTACTS_CHECKSUM = 1;
		public const  int CONTACTS_OBJECT_SIZE = 2;

		/// <summary>
		/// Album records built by parseGetAlbumsResponse and getPhotoStreamAlbumObj. SIZE holds the
		/// server text, or Integer 0 for the generated photostream entry. MYFLAG is "1" or "0" for
		/// the user's selection, and IS_PHOTOSTREAM is "1" only for that generated first entry.
		/// </summary>
		public const  int IDX_ALBUM_ID = 0;
		public const  int IDX_ALBUM_NAME = 1;
		public const  int IDX_ALBUM_SIZE = 2;
		public const  int IDX_ALBUM_DESC = 3;
		public const  int IDX_ALBUM_OWNER = 4;
		public const  int IDX_ALBUM_MYFLAG = 5;
		public const  int IDX_ALBUM_LASTMODIFIED = 6;
		public const  int IDX_ALBUM_IS_PHOTOSTREAM = 7;
		public const  int ALBUM_OBJECT_SIZE = 8;

		/// <summary>
		/// Layout of the pair returned by parseGetAlbumsResponse: album array, then checksum Long.
		/// saveGetAlbumsResponse stores only slot ALBUMS_ALBUMLIST.
		/// </summary>
		public const  int ALBUMS_ALBUMLIST = 0;
		public const  int ALBUMS_CHECKSUM = 1;
		public const  int ALBUMS_OBJECT_SIZE = 2;

		// local photo cache entries
		private const  int MAX_BIG_PIC_CACHED = 4;

		// caching related constants
		private const  int IDX_CACHED_PAGEID = 0;
		/// <summary>
		/// Six-slot page records kept in m_cachedCurrentPage and in the cached-page stores: page
		/// id, start index and count as Integers, the pid array, the photo array, and a save-time
		/// Long. getCachedPage compares that save time with the first-page save time.
		/// </summary>
		private const  int IDX_CACHED_STARTIDX = 1;
		private const  int IDX_CACHED_COUNT = 2;
		private const  int IDX_CACHED_PID = 3;
		private const  int IDX_CACHED_DATA = 4;
		private const  int IDX_CACHED_TIMESTAMP = 5;
		private const  int CACHED_OBJECT_SIZE = 6;
		/// <summary>
		/// First-page records stored under RMS_KEY_FIRST_PAGES_PREFIX plus the page id: pids,
		/// photos and a save-time Long. replacePCChannelPhoto applies the same first two indices to
		/// channel objects, whose slots 0 and 1 match the IDX_PHOTOS layout.
		/// </summary>
		public const  int FIRST_PIDS = 0;
		public const  int FIRST_DATA = 1;
		public const  int FIRST_TIMESTAMP = 2;
		public const  int FIRST_OBJECT_SIZE = 3;

		/// <summary>
		/// Photo records are always allocated with PHOTO_OBJECT_FULL_SIZE slots, and the indices
		/// are not in slot order (URL 7, SIG 13, TYPE 14). TYPE holds PHOTO_OBJECT_TYPE_SHORT for
		/// records from lists or search. It holds PHOTO_OBJECT_TYPE_FULL only for records from the
		/// photo-details reply, and getPhotoDetails uses that to decide whether to fetch again.
		/// </summary>
		public const  int IDX_PHOTO_DATA = 0;
		public const  int IDX_PHOTO_NAME = 1;
		public const  int IDX_PHOTO_UPLOADTIME = 2;
		public const  int IDX_PHOTO_FROM = 3;
		public const  int IDX_PHOTO_FROM_ID = 4;
		public const  int IDX_PHOTO_URL = 7;
		public const  int IDX_PHOTO_SIG = 13;
		public const  int IDX_PHOTO_CAN_COMMENT = 10;
		public const  int IDX_PHOTO_PID = 11;
		public const  int PHOTO_OBJECT_SHORT_SIZE = 9;
		public const  int IDX_PHOTO_RECENT_COUNT = 5;
		public const  int IDX_PHOTO_DESC = 6;
		public const  int IDX_PHOTO_COMMENT_COUNT = 8;
		public const  int IDX_PHOTO_TAGS = 9;
		public const  int IDX_PHOTO_IS_FAVORITE = 12;
		public const  int IDX_PHOTO_TYPE = 14;
		public const  int PHOTO_OBJECT_FULL_SIZE = 15;
		public const  int PHOTO_OBJECT_TYPE_SHORT = 0;
		public const  int PHOTO_OBJECT_TYPE_FULL = 1;

		/// <summary>
		/// Text written into tag 2584 by the query builders: the inline value when binaries are
		/// wanted, the metadata-only value otherwise.
		/// </summary>
		public const string REQUEST_TYPE_METADATA_ONLY = "0";
		public const string REQUEST_TYPE_INLINE_ONLY = "1";
		// idx for CACHED ALBUM PAGES
		public const  int IDX_PHOTOS_PIDS = 0;
		/// <summary>
		/// Result layout of both photo parsers and of each photo channel in m_cachePCChannelData:
		/// pids, photo records, total as Integer, checksum as Long.
		/// </summary>
		public const  int IDX_PHOTOS_DATA = 1;
		public const  int IDX_PHOTOS_TOTAL = 2;
		public const  int IDX_PHOTOS_CHECKSUM = 3;
		public const  int PHOTOS_OBJECT_SIZE = 4;

		/// <summary>
		/// Comment records from _processServiceRequestGetComments. CREATED is a formatted date
		/// string made from seconds since the epoch.
		/// </summary>
		public const  int IDX_COMMENT_ID = 0;
		public const  int IDX_COMMENT_AUTHORID = 1;
		public const  int IDX_COMMENT_AUTHORNAME = 2;
		public const  int IDX_COMMENT_CREATED = 3;
		public const  int IDX_COMMENT_TEXT = 4;
		public const  int COMMENT_OBJECT_SIZE = 5;

		/// <summary>
		/// Entries built by getDataOutOfFolder: last-modified time as a Long at GENERAL_PID, full
		/// path at GENERAL_DATA, and file size as a Long at index GENERAL_OBJECT_SIZE, one past the
		/// named size.
		/// </summary>
		public const  int GENERAL_PID = 0;
		public const  int GENERAL_DATA = 1;
		public const  int GENERAL_OBJECT_SIZE = 2;

		/// <summary>
		/// Bit flags that callers combine. sendInvitation and _addServiceRequestInsertPhoto each
		/// test single bits, so a value of 13 (1|4|8) means public, friends and family together.
		/// </summary>
		public const  int PRIVACY_NONE = 0;
		public const  int PRIVACY_PUBLIC = 1;
		public const  int PRIVACY_PRIVATE = 2;
		public const  int PRIVACY_FRIENDS = 4;
		public const  int PRIVACY_FAMILY = 8;

		/// <summary>
		/// Activity records from parseGetPhotosRecentActivityResponse. DATE is copied from the
		/// first comment, COMMENTS holds comment arrays, FAVORITES holds two-slot entries, and
		/// THUMB holds bytes only when they were sent inline.
		/// </summary>
		public const  int IDX_ACTIVITY_TITLE = 0;
		public const  int IDX_ACTIVITY_COMMENT_COUNT = 1;
		public const  int IDX_ACTIVITY_COMMENTS = 2;
		public const  int IDX_ACTIVITY_DATE = 3;
		public const  int IDX_ACTIVITY_THUMB = 4;
		public const  int IDX_ACTIVITY_PHOTO_ID = 5;
		public const  int IDX_ACTIVITY_OWNER_ID = 6;
		public const  int IDX_ACTIVITY_FAVORITES = 7;
		public const  int IDX_ACTIVITY_URL = 8;
		public const  int IDX_ACTIVITY_SIG = 9;
		public const  int ACTIVITY_OBJECT_SIZE = 10;

		/// <summary>
		/// Container stored per activity filter: the activity array, a checksum Long, and a
		/// save-time Long written by savePhotosRecentActivityResponseData.
		/// </summary>
		public const  int IDX_ACTIVITIES_DATA = 0;
		public const  int IDX_ACTIVITIES_CHECKSUM = 1;
		public const  int IDX_ACTIVITIES_TIMESTAMP = 2;
		public const  int ACTIVITIES_OBJECT_SIZE = 3;

		/// <summary>
		/// Slots of m_cachePCChannelData and m_cachePCChannelStates. Both arrays are allocated with
		/// the literal size 10, which matches PC_CHANNELS_OBJECT_SIZE, so adding a channel means
		/// changing those allocations too.
		/// </summary>
		public const  int IDX_PC_CHANNELS_PHOTOSTREAM = 0;
		public const  int IDX_PC_CHANNELS_CONTACTSPHOTOS = 1;
		public const  int IDX_PC_CHANNELS_LATESTPHOTOS = 2;
		public const  int IDX_PC_CHANNELS_INTERESTINGPHOTOS = 3;
		public const  int IDX_PC_CHANNELS_RECENTACTIVITY = 4;
		public const  int IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY = 5;
		public const  int IDX_PC_CHANNELS_ALBUMS = 6;
		public const  int IDX_PC_CHANNELS_CONTACTS = 7;
		public const  int IDX_PC_CHANNELS_FAVORITES = 8;
		public const  int IDX_PC_CHANNELS_CHECKSUM = 9;
		public const  int PC_CHANNELS_OBJECT_SIZE = 10;

		/// <summary>
		/// Slots of the pair returned by getWidgetCenterData: the channel data array, then the
		/// channel state flags.
		/// </summary>
		public const  int IDX_PC_CHANNELS_INFO_DATAS = 0;
		public const  int IDX_PC_CHANNELS_INFO_STATES = 1;
		public const  int PC_CHANNELS_INFO_OBJECT_SIZE = 2;

		/// <summary>
		/// Layout of the pair kept in protected slot 28, written by saveUserStatus and read back by
		/// the constructor.
		/// </summary>
		public const  int IDX_USER_STATUS_STATE = 0;
		public const  int IDX_USER_STATUS_ID = 1;

		/// <summary>
		/// Bits of m_userStatusState and of the value getUserLoginStatus returns.
		/// LOGGED_IN_YAHOO_FLICKR is 3, the two low bits together, and isMyOwnerId requires both.
		/// </summary>
		public const  int USER_STATUS_LOGGED_IN_YAHOO = 1;
		public const  int USER_STATUS_HAS_FLICKR_ACCOUNT = 2;
		public const  int USER_STATUS_FLICKR_STATE_UNKNOWN = 4;
		public const  int USER_STATUS_LOGGED_IN_YAHOO_FLICKR = 3;

		/// <summary>
		/// Page ids for generated views; they key the page caches, m_photosTotalHash and
		/// pageId2PCChannelIndex. "me" is also sent as the owner id of photostream queries.
		/// "contact" is appended to an owner id to form the page id of another user's photostream,
		/// so owner "42" gives "42contact".
		/// </summary>
		public const string DYNAMIC_ALBUM_RECENT_CONTACTS_ID = "dynamicalbumrecentcontacts";
		public const string DYNAMIC_ALBUM_LATEST_PHOTOS_ID = "dynamicalbumlatestphotos";
		public const string DYNAMIC_ALBUM_INTEREST_PHOTOS_ID = "dynamicalbuminterestphotos";
		public const string DYNAMIC_ALBUM_LOCAL_PHOTOS_ID = "dynamicalbumlocalphotos";
		public const string DYNAMIC_ALBUM_PHOTOSTREAM_ID = "me";
		public const string DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID = "contact";
		public const string DYNAMIC_ALBUM_PHOTOS_ACTIVITY_ID = "dynamicalbumphotosactivity";
		public const string DYNAMIC_ALBUM_COMMENTED_PHOTOS_ACTIVITY_ID = "dynamicalbumcommentactivity";
		public const string DYNAMIC_ALBUM_FAVORITES = "dynamcalbumfavorites";

		/// <summary>
		/// Values stored by setActivityInterval and sent as the filter of activity query 553.
		/// getActivityInterval falls back to the one-month value when nothing is stored.
		/// </summary>
		public const string ACTIVITY_INTERVAL_LAST_LOGIN = "";
		public const string ACTIVITY_INTERVAL_1_HOUR = "1h";
		public const string ACTIVITY_INTERVAL_8_HOURS = "8h";
		public const string ACTIVITY_INTERVAL_1_DAY = "1d";
		public const string ACTIVITY_INTERVAL_7_DAYS = "7d";
		public const string ACTIVITY_INTERVAL_1_MONTH = "30d";

		/// <summary>
		/// Album lists of other owners are cached under this key with the owner id appended.
		/// </summary>
		protected internal const string RMS_KEY_CONTACT_ALBUM_LIST = "flickr.contact_album_list";

		/// <summary>
		/// Holds a single [photo id, comments] pair, so only the comments of the last fetched photo
		/// are cached.
		/// </summary>
		protected internal const string RMS_KEY_COMMENT_LIST = "flickr.comment_list";

		// keys for the PC Channel Cache
		protected internal const string RMS_KEY_PC_CHANNEL_CHECKSUMS = "flickr.pc_channel_checksums";
		/// <summary>
		/// The whole channel array is saved here by freeResources and by both channel pollers, and
		/// loaded lazily by getWidgetCenterData and initialize.
		/// </summary>
		protected internal const string RMS_KEY_PC_CHANNEL_DATA = "flickr.pc_channel_data";
		protected internal const string RMS_KEY_PC_CHANNEL_STATES = "flickr.pc_channel_states"; //states for notification flag

		// keys for the firstpage and cachedpage
		protected internal const string RMS_KEY_FIRST_PAGES_PREFIX = "flickr.firstpages.";
		/// <summary>
		/// Deeper photo pages are stored under this prefix plus page id plus start index. Activity
		/// pages use this prefix plus the activity key, the start index and the filter.
		/// </summary>
		protected internal const string RMS_KEY_CACHED_PAGES_PREFIX = "flickr.cachedpages.";
		/// <summary>
		/// saveToCache stores full photo records under this prefix plus the photo id, with "L"
		/// appended when the status has both login bits. Signed-in and other views of a photo are
		/// therefore cached apart.
		/// </summary>
		protected internal const string RMS_KEY_BIG_PHOTOS_PREFIX = "flickr.bigphotos.";

		/// <summary>
		/// One global slot for a last cached page. getCachedPage checks it for pages past the first
		/// grid, and initEssential loads it into m_cachedCurrentPage.
		/// </summary>
		protected internal const string RMS_KEY_LAST_CACHED_PAGE = "flickr.lastpage";

		// Flickr local upload pid cache names
		protected internal const string RMS_KEY_LOCAL_PHOTO_NAMES = "flickr.local.photonames";

		// storage key for photo total number
		protected internal const string RMS_KEY_PHOTO_COUNTS = "flickr.photo.counts";

		/// <summary>
		/// Activity caches: this key plus the filter holds the first page; later pages go under
		/// RMS_KEY_CACHED_PAGES_PREFIX.
		/// </summary>
		protected internal const string RMS_KEY_ACTIVITY_PHOTOS = "flickr.activity.photos";
		protected internal const string RMS_KEY_ACTIVITY_COMMENTED_PHOTOS = "flickr.activity.commented.photos";
		protected internal const string RMS_KEY_ACTIVITY_INTERVAL = "flickr_activity_interval";

		// check flickr polling time
		protected internal const string RMS_KEY_LAST_TIME_PC_POLLED = "flickr.pc.lastpoll";

		// full screen picture prefix
		protected internal const string RMS_KEY_PREFIX_FULL_SIZE = "flickr_fullsize";
		/// <summary>
		/// Suffix added to photo ids to form full-screen cache keys. It is empty until
		/// setFullScreenPrefix sets it, and "_l" is added there in landscape so both orientations
		/// cache separately.
		/// </summary>
		private static string m_fullSize = "";
		
		/// <summary>
		/// Values for the rotation attribute of the query builders. Every call in this class passes
		/// 0, which writes no attribute.
		/// </summary>
		public const  int ROTATE_NONE = 0;
		public const  int ROTATE_RIGHT = 1;
		public const  int ROTATE_LEFT = 2;

		/// <summary>
		/// Layout of the three-string array produced by parseFindUserResponse.
		/// </summary>
		public const  int IDX_USERNAME_SUGGESTIONS_YAHOO_USERNAME = 0;
		public const  int IDX_USERNAME_SUGGESTIONS_SUGGESTION1 = 1;
		public const  int IDX_USERNAME_SUGGESTIONS_SUGGESTION2 = 2;
		public const  int USERNAME_SUGGESTIONS_OBJECT_SIZE = 3;

		/// <summary>
		/// Slots of m_alertChannelPhotoObjs. IDX_ALERT_CONTACTS_PHOTOS holds the last first photo
		/// recorded for the contacts channel, and a poll compares against it before raising that
		/// channel's state.
		/// </summary>
		private const  int IDX_ALERT_CONTACTS_PHOTOS = 0;
		private const  int IDX_ALERT_RECENT_ACTIVITY = 1;
		private const  int ALERT_OBJ_SIZE = 2;

		/// <summary>
		/// Chooses the activity cache key, the request number and whether the filter is sent.
		/// </summary>
		public const  int ACTIVITY_TYPE_PHOTOS = 0;
		public const  int ACTIVITY_TYPE_COMMENTS = 1;

		/// <summary>
		/// Layout of m_cacheLocalPhotos. Slot 0 holds the start index of the cached window as an
		/// Integer. It is followed by the names, thumbnails, formatted dates and sizes, each an
		/// array as long as the window.
		/// </summary>
		public const  int IDX_LOCAL_PHOTOS_COUNT = 0;
		public const  int IDX_LOCAL_PHOTOS_PIDS = 1;
		public const  int IDX_LOCAL_PHOTOS_DATA = 2;
		public const  int IDX_LOCAL_PHOTOS_DATES = 3;
		public const  int IDX_LOCAL_PHOTOS_SIZES = 4;
		public const  int LOCAL_PHOTOS_OBJECT_SIZE = 5;

		/// <summary>
		/// Maps a local file id passed to uploadPhoto to the id returned by the file server.
		/// _addServiceRequestInsertPhoto reads it, so the upload has to finish before the insert
		/// request for that file is built.
		/// </summary>
		public static javaNet.util.Hashtable tempIdToBinaryId =
					new javaNet.util.Hashtable();

		/// <summary>
		/// Cap on the list of uploaded local ids kept in protected slot 29. addPhotoToUploadedList
		/// drops the oldest entries to stay at or under it.
		/// </summary>
		public const  int MAX_UPLOADED_FILES_TRACKED = 100;

		// mode for free resources
		public const  int FREE_SEARCH_RESULTS = 1 << 6;
		/// <summary>
		/// Bit flags for freeResources, starting at bit 6, that can be combined in one call; each
		/// is tested on its own.
		/// </summary>
		public const  int FREE_LATEST = 1 << 7;
		public const  int FREE_PAGES = 1 << 8;
		public const  int FREE_LOCAL_VARS = 1 << 9;
		public const  int FREE_PERSISTENT_SEARCH_RESULTS = 1 << 10;
		public const  int FREE_OWN_PAGES = 1 << 11;
		public const  int FREE_COMMENTS = 1 << 12;
		public const  int FREE_UPLOAD = 1 << 13;

		/// <summary>
		/// Page id under which search results live in m_cachedCurrentPage, in first-page storage
		/// and in m_photosTotalHash.
		/// </summary>
		public const string SEARCH_PAGEID = "search";

		/// <summary>
		/// Server user id learned from the status or enable-account replies and restored by the
		/// constructor. isMyOwnerId compares owner ids with it.
		/// </summary>
		private string m_userFlickrID = null;
		
		/// <summary>
		/// Starts with the unknown bit so that the first getUserLoginStatus call made while logged
		/// in asks the server. The constructor overwrites it from storage.
		/// </summary>
		private int m_userStatusState = USER_STATUS_FLICKR_STATE_UNKNOWN;

		/// <summary>
		/// Last suggestion array from a find-user reply. getUsernameSuggestions returns it until a
		/// refresh is asked.
		/// </summary>
		private string[] m_tmpUsernameSuggestionsFromServer;

		/// <summary>
		/// Own album list, contact list, and a two-slot [full-screen id, bytes] holder for the one
		/// full-screen image kept in memory.
		/// </summary>
		public object[] m_albumList;
		public object[] m_contactList;
		public object[] m_cacheSingleFullScreenPhoto;

		/// <summary>
		/// Poll state for channel data: a forced flag and the time of the last successful poll. The
		/// time is also persisted under RMS_KEY_LAST_TIME_PC_POLLED.
		/// </summary>
		private bool m_forceCheckforPCChanges = false;
		private long m_lastPCGetChannelDataTime = 0L;

		// current binary cache
		public object[] m_cachePCChannelData;
		/// <summary>
		/// Per-channel flags set true when a poll brought new data for that channel. They are kept
		/// only in memory, and readers such as getRecentActivity and replacePCChannelPhoto clear
		/// them once the new data is consumed.
		/// </summary>
		public bool[] m_cachePCChannelStates;

		// cached page
		private object[] m_cachedCurrentPage;

		// cache of dynamic big pics
		private LRUCache cacheBigPicTable;

		/// <summary>
		/// Full-screen id of the most recent full-screen request. A finished download for any other
		/// id is discarded, so only the newest request fills the memory slot.
		/// </summary>
		private volatile string m_currentLoadingFullScreenPicPid = null;

		/// <summary>
		/// Page totals as Integers keyed by page id, or by page id plus filter for activities. The
		/// parsers and _processLocalPhotos fill it, it is persisted under RMS_KEY_PHOTO_COUNTS, and
		/// getPhotosTotal reads it.
		/// </summary>
		private javaNet.util.Hashtable m_photosTotalHash;

		/// <summary>
		/// Page ids whose cached pages must be fetched again on next view. Entries come from
		/// inserts, from freeResources with FREE_OWN_PAGES and from owner data in photo replies.
		/// getPhotosFromAlbum and savePhotosPageData remove them one page at a time.
		/// </summary>
		private javaNet.util.Vector m_albumsToRefresh = new javaNet.util.Vector(8);
		/// <summary>
		/// Created by initialize; replacePCChannelPhoto and both channel pollers read and write its
		/// contacts slot.
		/// </summary>
		private object[] m_alertChannelPhotoObjs;

		/// <summary>
		/// Set once the first local name scan has been queued. Until then getLocalPhotos starts a
		/// new scan on every call.
		/// </summary>
		public  bool m_localPhotosInit = false;

		/// <summary>
		/// Full paths of local photos, newest first, from the last scan or from storage.
		/// </summary>
		private volatile string[] m_cacheLocalPhotoNames = new string[] { };

		/// <summary>
		/// Static, so the cached thumbnail window survives a new instance from getInstance.
		/// </summary>
		public static object[] m_cacheLocalPhotos = null;

		/// <summary>
		/// Sizes in the same order as m_cacheLocalPhotoNames; set by _getLocalPhotoNames and kept
		/// only in memory.
		/// </summary>
		private volatile javaNet.lang.Long[] m_localPhotoSizes = null;

		/// <summary>
		/// Recursion depth, current size bound and chosen path used by getSmallestThumbFromFile
		/// across its recursive calls.
		/// </summary>
		private int m_callsOfRecursiveFunctions = 0;
		private long m_maxSize = long.MaxValue;
		/// <summary>
		/// Ids of local files already uploaded, loaded from protected slot 29 on first use.
		/// </summary>
		private javaNet.util.Vector m_uploadedPhotos;
		private string m_smallestThumbNailName = null;

		/// <summary>
		/// Set at the end of initialize so that later calls return at once.
		/// </summary>
		private bool m_initialized = false;

		/// <summary>
		/// needForPCChanges compares the current time with the last poll time plus this interval.
		/// </summary>
		private static readonly  int s_flickrPollingInterval = 1800000; //30 minutes

		/// <summary>
		/// Query template whose %1 to %5 are filled by Util.buildString in getFullScreenPhoto: the
		/// encoded photo url, its signature, display width, display height and color count.
		/// setFullScreenPrefix adds the scheme and host in front and further parameters after.
		/// </summary>
		private static string FULL_SCREEN_PREFIX = "/dgw/fwd/?url=%1&sig=%2&x=%3&y=%4&colors=%5";
		/// <summary>
		/// Holds the completed template; it stays null until setFullScreenPrefix runs.
		/// </summary>
		private static string m_fullScreenPrefix;
		/// <summary>
		/// Holder of the single instance; getInstance builds a new instance when its get() yields
		/// null.
		/// </summary>
		private static RallaLinWeakReference weakRefFlickrManager;

		/// <summary>
		/// Returns the existing instance, or null, without ever creating one, under the same type
		/// lock as getInstance.
		/// </summary>
		public static FlickrManager dummyStaticFunction()
		{
			lock (typeof(FlickrManager))
			{
				if (weakRefFlickrManager != null)
					return (FlickrManager) weakRefFlickrManager.get();
				return null;
			}	
		}		

		/// <summary>
		/// The type lock keeps two threads from both building an instance. A new instance reloads
		/// the stored user status in its constructor, so state held only in memory starts over.
		/// </summary>
		public static FlickrManager getInstance()
		{
			lock (typeof(FlickrManager))
			{
				FlickrManager instance = null;
				if (weakRefFlickrManager != null)
					instance = (FlickrManager) weakRefFlickrManager.get();
				if (instance == null)
				{
					instance = new FlickrManager();
					weakRefFlickrManager = new RallaLinWeakReference(instance);
				}
				return instance;
			}
		}

		/// <summary>
		/// Restores the status bits and the server user id from protected slot 28, which
		/// saveUserStatus writes. A missing slot or a null state keeps the unknown default.
		/// </summary>
		private FlickrManager():base("flickr", "1.0.0")
		{
			object[] data = (object[])StorageManager.getProtectedObject_NE(28);
			if (data != null)
			{
				Integer i = (Integer)data[IDX_USER_STATUS_STATE];
				if(i != null)
					m_userStatusState = i.intValue();
				m_userFlickrID = (string)(data[IDX_USER_STATUS_ID]);
			}
		}

		public virtual void setFullScreenPrefix()
		{
			StringBuffer str = new StringBuffer((String)"http://");
			str.append(YHttp.getRallaLinHost());
			str.append(FULL_SCREEN_PREFIX);
			str.append("&imei=").append(YHttp.urlEncode(YHttp.getImei()));
			str.append("&t=").append((System.Math.Abs(YHttp.s_ticket += 1)));
			m_fullScreenPrefix = str.ToString();
			str = null;
			m_fullSize = RMS_KEY_PREFIX_FULL_SIZE;
			bool checkIfNokiaSupported = ResolutionSkinData.Display_Landscape && com.yahoo.go.util.PhoneConstants.SupportsPortraitAndLandscape;
			if (checkIfNokiaSupported)
				m_fullSize += "_l";
		}

		/// <summary>
		/// Keeps memory and storage in step, so initialize can restore the last poll time after a
		/// restart.
		/// </summary>
		private void setLastPCGetChannelDataTime(long aTimestamp)
		{
			m_lastPCGetChannelDataTime = aTimestamp;
			StorageManager.storeDataObject_NE(RMS_KEY_LAST_TIME_PC_POLLED, new javaNet.lang.Long(aTimestamp), 0);
		}


		/// <summary>
		/// True when a check was forced or more than 30 minutes have passed since the last poll.
		/// With the last poll at time T, a call at T + 1,800,001 ms returns true and one at T +
		/// 1,800,000 ms returns false. A stored time of 0 makes it true at once.
		/// </summary>
		public virtual bool needForPCChanges()
		{
			return m_forceCheckforPCChanges || new Date().getTime() > m_lastPCGetChannelDataTime + s_flickrPollingInterval;
		}

		/// <summary>
		/// Forcing stores 0 as the poll time, so needForPCChanges is still true after a restart
		/// even though the forced flag itself is not persisted. Clearing stores the current time,
		/// which both channel pollers do after a successful poll.
		/// </summary>
		public virtual void setForceCheckForPCChanges(bool val)
		{
			m_forceCheckforPCChanges = val;
			setLastPCGetChannelDataTime(val ? 0L : new Date().getTime());
		}

		/// <summary>
		/// Removes one page id from three places: the current page in memory, the global
		/// last-cached-page slot and the first-page store. Deeper pages stored under
		/// RMS_KEY_CACHED_PAGES_PREFIX are left in place.
		/// </summary>
		private void freePage(string aPageId)
		{
			if (m_cachedCurrentPage != null)
			{
				if (m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(aPageId))
				{
					m_cachedCurrentPage = null;
				}
			}
			object[] lastPageCached = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_LAST_CACHED_PAGE);
			if (lastPageCached != null)
			{
				if (lastPageCached[IDX_CACHED_PAGEID].Equals(aPageId))
					StorageManager.deleteCacheObject_NE(RMS_KEY_LAST_CACHED_PAGE);
			}
			StorageManager.deleteCacheObject_NE(RMS_KEY_FIRST_PAGES_PREFIX + aPageId);
		}

		/// <summary>
		/// Each flag bit is handled on its own, in a fixed order, and any exception ends the call
		/// silently, so later bits are then skipped. FREE_LOCAL_VARS runs first and nulls
		/// m_albumList. Combining it with FREE_OWN_PAGES therefore frees only the photostream page
		/// and queues no album refreshes.
		/// </summary>
		public override void freeResources(int flags)
		{
			try
			{
				if ((flags & FREE_LOCAL_VARS) == FREE_LOCAL_VARS)
				{
					cacheBigPicTable = null;
					m_albumList = null;
					m_contactList = null;
					m_cachedCurrentPage = null;
					m_cacheLocalPhotoNames = null;
					m_uploadedPhotos = null;
					m_cacheLocalPhotos = null;
					m_cacheSingleFullScreenPhoto = null;
					// Channel data is written to storage before it is dropped, so
					// getWidgetCenterData can load it again later.
					if (m_cachePCChannelData != null)
					{
						StorageManager.storeCacheObject_NE(RMS_KEY_PC_CHANNEL_DATA, m_cachePCChannelData, 2);
						m_cachePCChannelData = null;
					}
					DelayedStoreCache.clearCache();
					IconManager.freeResources();
				}
				// This bit drops search results only from memory and the last-page slot; the
				// stored first search page needs FREE_PERSISTENT_SEARCH_RESULTS.
				if ((flags & FREE_SEARCH_RESULTS) == FREE_SEARCH_RESULTS)
				{
					if (m_cachedCurrentPage != null)
					{
						if (m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(SEARCH_PAGEID))
						{
							m_cachedCurrentPage = null;
						}
					}
					object[] lastPageCached = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_LAST_CACHED_PAGE);
					if (lastPageCached != null)
					{
						if (lastPageCached[IDX_CACHED_PAGEID].Equals(SEARCH_PAGEID))
						{
							StorageManager.deleteCacheObject_NE(RMS_KEY_LAST_CACHED_PAGE);
						}
					}
				}
				if ((flags & FREE_PERSISTENT_SEARCH_RESULTS) == FREE_PERSISTENT_SEARCH_RESULTS)
				{
					com.yahoo.go.util.StorageManager.deleteCacheObject_NE(RMS_KEY_FIRST_PAGES_PREFIX + SEARCH_PAGEID);
				}
				if ((flags & FREE_COMMENTS) == FREE_COMMENTS)
				{
					com.yahoo.go.util.StorageManager.deleteCacheObject_NE(RMS_KEY_COMMENT_LIST);
				}
				// Frees the photostream page and the pages of every album in memory, and queues
				// each album id in m_albumsToRefresh. The next getPhotosFromAlbum for those ids
				// then fetches even if a page is found somewhere.
				if ((flags & FREE_OWN_PAGES) == FREE_OWN_PAGES)
				{
					freePage(DYNAMIC_ALBUM_PHOTOSTREAM_ID);
					if (m_albumList != null)
					{
						for (int i = 0; i < m_albumList.Length; ++i)
						{
							object[] album = (object[]) m_albumList[i];
							string aid= (string) album[IDX_ALBUM_ID];
							freePage(aid);
							m_albumsToRefresh.addElement(aid);
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}


		/// <summary>
		/// Own albums come from m_albumList, or else from protected slot METHOD_ADD_TO_FAVORITES.
		/// If a refresh is forced or nothing is stored, a job is queued and null is returned. For
		/// another owner, albums come from the cache keyed by owner id: a miss or forced refresh
		/// queues the job but still returns any cached list, and a hit sets Ticket.CACHED. Own
		/// results never set that flag.
		/// </summary>
		public virtual object[] getAlbums(Ticket ticket, string ownerID, bool myAlbumsOnly, bool forceRefresh)
		{
			object[] albums = null;
			bool myOwnerId = isMyOwnerId(ownerID);
			if (myOwnerId == true)
			{
				if (m_albumList != null && forceRefresh == false)
				{
					albums = m_albumList;
				}
				else
				{
					// The stored list is read again on every forced refresh, even though it is
					// replaced by the job's reply.
					m_albumList = (object[]) StorageManager.getProtectedObject_NE(METHOD_ADD_TO_FAVORITES);
					if (forceRefresh || m_albumList == null)
					{
						addJobToQueue(ticket, this, METHOD_GETALLALBUMS, new object[]{ownerID});
						return null;
					}
					else
					{
						if (m_albumList != null)
						{
							albums = m_albumList;
						}
					}
				}
				// Filtering copies into a new array but shares the album records, so changing a
				// record changes m_albumList as well.
				if (myAlbumsOnly && albums != null)
				{
					Vector t = new Vector();
					for (int i = 0, len = albums.Length; i < len; ++i)
					{
						object[] album = (object[]) albums[i];
						if ("1".Equals(album[IDX_ALBUM_MYFLAG]))
						{
							t.addElement(album);
						}
					}
					albums = new object[t.size()];
					t.CopyTo(albums);
				}
			}
			else
			{				
				// Lists of other owners are kept per owner id and are not held in memory.
				albums = (object[]) StorageManager.getCacheObject_NE((RMS_KEY_CONTACT_ALBUM_LIST) + ownerID);
				if (albums == null || forceRefresh == true)
				{
					addJobToQueue(ticket, this, METHOD_GETALLALBUMS, new object[]{ownerID});
				}
				else
				{
					ticket.flags |= Ticket.CACHED;
				}
			}
			return albums;
		}

		/// <summary>
		/// Queues a contacts fetch that the queue is not allowed to cancel. The reply is stored by
		/// _processServiceRequestGetContacts, and callers read it through getContacts afterwards.
		/// </summary>
		public virtual void getContactsNonCancelable(Ticket ticket)
		{
			ticket.flags &= ~1024;
			addNonCancelableJob(this, ticket, METHOD_GET_CONTACTS, null);
		}

		/// <summary>
		/// Reads m_contactList, or else protected slot METHOD_GET_FULL_SCREEN_PHOTO. If neither has
		/// data, a fetch is queued and null returned. With aFilterMyContactsOnly, only records
		/// whose MYFLAG is "1" are returned, in a new array that shares the records. No
		/// Ticket.CACHED flag is set on a hit.
		/// </summary>
		public virtual object[] getContacts(Ticket ticket, bool aFilterMyContactsOnly)
		{
			object[] contacts = null;
			if (m_contactList == null)
			{
				m_contactList = (object[]) StorageManager.getProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO);
				if (m_contactList == null)
				{
					ticket.flags &= ~1024;
					addJobToQueue(ticket, this, METHOD_GET_CONTACTS, null);
					return null;
				}
				else
				{
					contacts = m_contactList;
				}
			}
			else
			{
				contacts = m_contactList;
			}
			if (aFilterMyContactsOnly && contacts != null)
			{
				Vector t = new Vector();
				for (int i = 0, len = contacts.Length; i < len; ++i)
				{
					object[] contact = (object[]) contacts[i];
					if ("1".Equals(contact[IDX_CONTACT_MYFLAG]))
					{
						t.addElement(contact);
					}
				}
				contacts = new object[t.size()];
				t.CopyTo(contacts);
			}
			return contacts;
		}

		/// <summary>
		/// Linear scan of the in-memory list only, without a break, so the last matching record
		/// wins. Returns its username, not the real name, or null when the list is not loaded or no
		/// id matches.
		/// </summary>
		public virtual string getContactNameFromId(string aOwnerId)
		{
			string name = null;
			if (m_contactList != null)
			{
				for (int i = 0, len = m_contactList.Length; i < len; ++i)
				{
					object[] contact = (object[]) m_contactList[i];
					if (contact != null)
					{
						if (contact[IDX_CONTACT_ID].Equals(aOwnerId))
						{
							name = (string) contact[IDX_CONTACT_USERNAME];
						}
					}
				}
			}
			return name;
		}

		/// <summary>
		/// Returns the stored suggestions without a request unless aRefresh is set. Otherwise it
		/// queues a find-user job and returns null, and a later call returns the reply once the
		/// ticket comes back.
		/// </summary>
		public virtual string[] getUsernameSuggestions(Ticket aTicket, string username, bool aRefresh)
		{
			string[] result = null;
			if (!aRefresh && m_tmpUsernameSuggestionsFromServer != null)
			{
				result = m_tmpUsernameSuggestionsFromServer;
			}
			else
			{
				aTicket.flags &= ~1024;
				addNonCancelableJob(this, aTicket, METHOD_FIND_USER, new object[]{username});
			}
			return result;
		}

		/// <summary>
		/// Recomputes the status bits and writes them into m_userStatusState. Logged in with a
		/// known account gives 3, and logged in with a known lack of account gives 1. Logged in
		/// with an unknown state gives 5 (1|4), queues a status request and forces a channel poll;
		/// each call made while bit 4 is still set queues another request. Logged out gives 4, so
		/// the next logged-in call asks the server again.
		/// </summary>
		public virtual int getUserLoginStatus(Ticket ticket, bool queueForeground)
		{
			int flags = 0;
			if (YahooManager.isLoggedIn())
			{
				flags |= USER_STATUS_LOGGED_IN_YAHOO;
				if ((m_userStatusState & USER_STATUS_FLICKR_STATE_UNKNOWN) == USER_STATUS_FLICKR_STATE_UNKNOWN)
				{
					flags |= USER_STATUS_FLICKR_STATE_UNKNOWN;
					addNonCancelableJob(this, ticket, METHOD_GET_USER_STATUS, null);
					setForceCheckForPCChanges(true);
				}
				else if ((m_userStatusState & USER_STATUS_HAS_FLICKR_ACCOUNT) == USER_STATUS_HAS_FLICKR_ACCOUNT)
				{
					flags |= USER_STATUS_HAS_FLICKR_ACCOUNT;
				}
			}
			else
			{
				flags = USER_STATUS_FLICKR_STATE_UNKNOWN;
			}
			m_userStatusState = flags;
			return flags;
		}

		public virtual string getUserId()
		{
			return m_userFlickrID;
		}

		/// <summary>
		/// True for a null id or "me" when both login bits are set, or for an id equal to the
		/// stored server user id. Album, photo and cache code uses this to choose between own
		/// caches and per-owner caches.
		/// </summary>
		public virtual bool isMyOwnerId(string anOwnerId)
		{
			if (((m_userStatusState & USER_STATUS_LOGGED_IN_YAHOO_FLICKR) == USER_STATUS_LOGGED_IN_YAHOO_FLICKR && (anOwnerId == null || anOwnerId.Equals(DYNAMIC_ALBUM_PHOTOSTREAM_ID))) || (m_userFlickrID != null && m_userFlickrID.Equals(anOwnerId)))
				return true;
			return false;
		}

		/// <summary>
		/// Needs the status to be exactly 3. Then the owner of the shown photostream may delete any
		/// comment, and anyone else only their own. It calls getUserLoginStatus with an offline
		/// ticket, so a call made while the status is unknown also queues a status request on that
		/// ticket.
		/// </summary>
		public virtual bool canDeleteComment(string currentPhotoOwnerID, object[] comment)
		{
			if (comment == null)
				return false;
			int userStatusFlags = getUserLoginStatus(Ticket.createOfflineTicket(), false);
			if (userStatusFlags == (USER_STATUS_LOGGED_IN_YAHOO_FLICKR))
			{
				// its my photo stream being displayed
				if (isMyOwnerId(currentPhotoOwnerID))
				{
					return true;
				}
				else if (getUserId().Equals(comment[IDX_COMMENT_AUTHORID]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns the contact type bits into the "1"/"0" strings sent in the request. Flags 12 give
		/// family "1" and friend "1"; flags 4 give family "0" and friend "1". With null emails no
		/// job is queued.
		/// </summary>
		public virtual void sendInvitation(Ticket ticket, Vector emails, string message, int contactTypeFlags)
		{
			if (emails != null)
			{
				addNonCancelableJob(this, ticket, METHOD_SEND_INVITATION, new object[]{emails, message, (contactTypeFlags & PRIVACY_FAMILY) == PRIVACY_FAMILY ? "1" : "0", (contactTypeFlags & PRIVACY_FRIENDS) == PRIVACY_FRIENDS ? "1" : "0"});
			}
		}

		/// <summary>
		/// On a device with local photo support, returns true only the first time and stores a
		/// marker under FLICKR_UPLOAD_WARNING so that later calls return false. Without local photo
		/// support it always returns false and stores nothing.
		/// </summary>
		public virtual bool showUploadWarning()
		{
			if(PhoneConstants.NoLocalPhotoSupport == false)
			{
				bool show = true;
				object flag = null;
				flag = StorageManager.getDataObject_NE("FLICKR_UPLOAD_WARNING");
				if (flag != null)
				{
					show = false;
				}
				else
				{
					StorageManager.storeDataObject_NE("FLICKR_UPLOAD_WARNING", new Integer(1), 0);
				}
				return show;
			}
			return false;
		}

		/// <summary>
		/// Loads channel data from storage on first use, and queues a channel request when a
		/// refresh is asked or nothing was stored. The returned pair is built from the current
		/// fields at once, so a queued request never changes it, and either slot may be null.
		/// </summary>
		public virtual object[] getWidgetCenterData(Ticket aTicket, bool aRefresh, int startIdx, int count, int resX, int resY, int resColor)
		{
			bool request = aRefresh;
			if (m_cachePCChannelData == null)
			{
				m_cachePCChannelData = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_PC_CHANNEL_DATA);
				if (m_cachePCChannelData == null)
				{
					request = true;
				}
			}
			if (request)
			{
				// Parameters are packed as Integers in the order read back by processJob,
				// addServiceRequest and processServiceResponse: start, count, resX, resY, colors.
				object[] data = new object[] {new Integer(startIdx), new Integer(count), new Integer(resX), new Integer(resY), new Integer(resColor)};
				addJobToQueue(aTicket, this, METHOD_GET_WIDGET_CENTER_DATA, data);
			}
			object[] cached_PC_Channels = new object[]{m_cachePCChannelData, m_cachePCChannelStates};
			return cached_PC_Channels;
		}

		/// <summary>
		/// The reply handler only checks errors and answers the ticket. RMS_KEY_COMMENT_LIST is
		/// left as it was, so a caller has to refetch comments with refresh to see the new one.
		/// </summary>
		public virtual void createComment(Ticket ticket, string photoId, string comment)
		{
			ticket.flags &= ~1024;
			addNonCancelableJob(this, ticket, METHOD_CREATE_COMMENT, new object[]{photoId, comment});
		}

		/// <summary>
		/// As with createComment, the cached comment list is not changed by the reply.
		/// </summary>
		public virtual void deleteComment(Ticket ticket, string commentID)
		{
			ticket.flags &= ~1024;
			addNonCancelableJob(this, ticket, METHOD_DELETE_COMMENT, new object[]{commentID});
		}

		/// <summary>
		/// The reply handler stores the username passed here as the user id, through
		/// saveUserStatus(true, username).
		/// </summary>
		public virtual void enableAccount(Ticket aTicket, string username, bool autoSignUp)
		{
			aTicket.flags &= ~1024;
			addNonCancelableJob(this, aTicket, METHOD_ENABLE_ACCOUNT, new object[]{username, new Boolean(autoSignUp)});
		}

		/// <summary>
		/// Builds two child tickets that share the caller's listener: an enable-account job, then a
		/// find-user job for the same name. It attaches them to the caller's ticket and queues that
		/// parent as one background job, after setting the FREE_PAGES bit in the parent's flags.
		/// </summary>
		public virtual void enableAccountAndFindUsers(Ticket aTicket, string username, bool autoSignUp)
		{
			Ticket[] childTickets = new Ticket[2];
			childTickets[0] = Ticket.getUserTicket(1002);
			childTickets[0].listener = aTicket.listener;
			childTickets[0].flags &= ~1024;
			childTickets[0].manager = this;
			childTickets[0].jobID = METHOD_ENABLE_ACCOUNT;
			childTickets[0].jobParams = new object[]{username, new Boolean(autoSignUp)};
			childTickets[1] = Ticket.getUserTicket(1001);
			childTickets[1].listener = aTicket.listener;
			childTickets[1].flags &= ~1024;
			childTickets[1].manager = this;
			childTickets[1].jobID = METHOD_FIND_USER;
			childTickets[1].jobParams = new object[]{username};
			Ticket parentTicket = aTicket;
			parentTicket.flags |= FREE_PAGES;
			parentTicket.flags &= ~1024;
			parentTicket.childs = childTickets;
			WorkerThread.queueBackgroundJob(parentTicket);
		}

		/// <summary>
		/// The cache holds one [photo id, comments] pair, and ids are compared without regard to
		/// case. A miss, a different photo or a refresh queues a fetch and returns an empty array.
		/// A hit returns the stored comments and sets Ticket.CACHED.
		/// </summary>
		public virtual object[] getComments(Ticket ticket, string photoId, bool refresh)
		{
			object[] photoComments = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_COMMENT_LIST);
			if (photoComments == null || refresh)
			{
				ticket.flags &= ~1024;
				addJobToQueue(ticket, this, METHOD_GET_COMMENTS, new object[]{photoId});
				photoComments = new object[] { };
			}
			else
			{
				// Slot 0 of the stored pair is the photo id and slot 1 the comment array.
				if (((string) photoComments[0]).ToUpper().Equals((WMUtils.SafeToUpper(photoId))) == false)
				{
					ticket.flags &= ~1024;
					addJobToQueue(ticket, this, METHOD_GET_COMMENTS, new object[]{photoId});
					photoComments = new object[] { };
				}
				else
				{
					ticket.flags |= Ticket.CACHED;
					photoComments = (object[]) photoComments[1];
				}
			}
			return photoComments;
		}

		/// <summary>
		/// Serves activity pages from storage and queues METHOD_GET_RECENT_ACTIVITY when they are
		/// missing, stale or flagged by a poll. It returns null whenever a request is queued, even
		/// if cached data was found, so callers wait for the ticket and call again.
		/// </summary>
		public virtual object[] getRecentActivity(Ticket ticket, string aPageId, string aFilter, int anActivityType, int aStartIdx, int aCount, int aResX, int aResY, int aResColor, bool bRefresh, bool bPerformChannelCheck, bool bGetBinaries)
		{
			bool refresh = bRefresh;
			string rmsCacheKey = (anActivityType == ACTIVITY_TYPE_PHOTOS) ? RMS_KEY_ACTIVITY_PHOTOS : RMS_KEY_ACTIVITY_COMMENTED_PHOTOS;
			object[] activities = null;
			object[] cache = (object[]) StorageManager.getCacheObject_NE(rmsCacheKey + aFilter);
			// First page: cached data is used unless the matching channel state says a poll
			// brought news. That state is cleared here, so the forced refresh happens only once.
			if (aStartIdx == 1)
			{
				if (cache != null)
					activities = (object[]) cache[IDX_ACTIVITIES_DATA];
				if (bPerformChannelCheck)
				{
					int idx = (anActivityType == ACTIVITY_TYPE_PHOTOS) ? IDX_PC_CHANNELS_RECENTACTIVITY : IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY;
					if (m_cachePCChannelStates != null && m_cachePCChannelStates.Length > 0 && m_cachePCChannelStates[idx])
					{
						refresh = true;
						m_cachePCChannelStates[idx] = false;
					}
				}
			}
			else
			{
				// A later page is trusted only if it was saved after the first page; slot 2 of the
				// first-page container is that save time. With the first page saved at 5000 and
				// page 11 at 4000, the page is fetched again. A missing page counts as time 0 and
				// is fetched too.
				if (!refresh)
				{
					long cacheChecksum = 0;
					if (cache != null && cache.Length >= 3)
					{
						if (cache[2] != null)
						{
							cacheChecksum = ((Long) cache[2]).longValue();
						}
						else
						{
							cache = null;
						}
					}
					// get timestamp
					long cachedTimestamp = 0;
					// The key is built the same way as in savePhotosRecentActivityResponseData:
					// prefix + "flickr.activity.photos" + 11 + "1d" gives
					// "flickr.cachedpages.flickr.activity.photos111d".
					StringBuffer rmsCacheKeyPaged = new StringBuffer((String)RMS_KEY_CACHED_PAGES_PREFIX);
					rmsCacheKeyPaged.append(rmsCacheKey);
					rmsCacheKeyPaged.append(aStartIdx);
					rmsCacheKeyPaged.append(aFilter);
					object[] cachePage = (object[]) StorageManager.getCacheObject_NE(rmsCacheKeyPaged.ToString());
					if (cachePage != null && cachePage.Length >= 3)
					{
						if (cachePage[2] != null)
						{
							cachedTimestamp = ((Long) cachePage[2]).longValue();
						}
						else
						{
							cachePage = null;
						}
					}
					if (cachedTimestamp <= cacheChecksum)
					{
						activities = null;
						refresh = true;
					}
					else
					{
						activities = (object[]) cachePage[0];
					}
				}
			}
			// The request carries every argument so the reply handler can save under the same key;
			// the filter is sent only for photo activity.
			if (activities == null || refresh)
			{
				object[] requestParams = new object[] {aPageId, aFilter, new Integer(anActivityType), new Integer(aStartIdx), new Integer(aCount), new Integer(aResX), new Integer(aResY), new Integer(aResColor), new Boolean(bGetBinaries)};
				ticket.flags &= ~1024;
				addJobToQueue(ticket, this, METHOD_GET_RECENT_ACTIVITY, requestParams);
			}
			else
			{
				ticket.flags |= Ticket.CACHED;
			}
			if ((refresh) || activities == null)
			{
				return null;
			}
			else
			{
				return activities;
			}
		}

		/// <summary>
		/// Searches own albums in m_albumList only. Returns null for an unknown id or when the list
		/// is not loaded.
		/// </summary>
		public virtual object[] getAlbumDetails(string aid)
		{
			object[] albums = m_albumList;
			object[] album = null;
			if (albums != null)
			{
				for (int i = 0; i < albums.Length; ++i)
				{
					object[] tmpAlbum = (object[]) albums[i];
					if (tmpAlbum[IDX_ALBUM_ID].Equals(aid))
					{
						album = tmpAlbum;
						break;
					}
				}
			}
			return album;
		}

		/// <summary>
		/// Loads in two stages. The first call, or a refresh, clears the caches, queues a name scan
		/// and returns null. Later calls use the names and queue thumbnail loading when the cached
		/// window does not cover the request. Shapes differ: three slots [names, binaries, 0] when
		/// there are no names, and four slots [names, thumbnails, name count, sizes] from the
		/// cache.
		/// </summary>
		public virtual object[] getLocalPhotos(Ticket ticket, int aStartIdx, int aCount, int aResX, int aResY, bool bRefresh)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				// Every call marks the ticket with FREE_PERSISTENT_SEARCH_RESULTS.
				ticket.flags |= FREE_PERSISTENT_SEARCH_RESULTS;
				if (bRefresh || m_localPhotosInit == false)
				{
					m_cacheLocalPhotos = null;
					m_cacheLocalPhotoNames = null;
					addJobToQueue(ticket, this, METHOD_GET_LOCAL_PHOTO_NAMES, null);
					m_localPhotosInit = true;
					return null;
				}
				string[] names = new string[] { };
				object[] binaries = new object[] { };
				// A call made before the scan finishes falls back to names stored by an earlier
				// scan.
				if (m_cacheLocalPhotoNames == null || m_cacheLocalPhotoNames.Length < 1)
				{
					m_cacheLocalPhotoNames = (string[]) StorageManager.getDataObject_NE(RMS_KEY_LOCAL_PHOTO_NAMES);
					if (m_cacheLocalPhotoNames == null || m_cacheLocalPhotoNames.Length < 1)
					{
						object[] emptyResult = new object[3] { 
				names, binaries, new Integer(0)};
						return emptyResult;
					}
				}
				// The cached window is reused when its start matches and it either holds aCount
				// items or reaches the end of the list. Example: 25 names, start 20, count 10, and
				// a cached window at 20 with 5 thumbnails. 5 is below 10, but 5 + 20 = 25, so the
				// cache is returned.
				if (bRefresh == true || m_cacheLocalPhotos == null 
            || ((Integer) m_cacheLocalPhotos[0]).intValue() != aStartIdx 
            || (((object[]) m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_DATA])
                .Length < aCount 
              && m_cacheLocalPhotoNames.Length != (((object[]) m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_DATA]).Length + aStartIdx)))
				{
					// The name array is handed to the job, so a later rescan does not change the
					// list this load works on.
					object[] requestParams = new object[5] { new Integer(aStartIdx), new Integer(aCount), new Integer(aResX), new Integer(aResY), m_cacheLocalPhotoNames};
					addJobToQueue(ticket, this, METHOD_GET_LOCAL_PHOTOS, requestParams);
					return null;
				}
				else
				{
					object[] tmpResult = new object[4] { 
				m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_PIDS], m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_DATA], new Integer(m_cacheLocalPhotoNames.Length), m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_SIZES]};
					return tmpResult;
				}
			}
			else
			{
				object[] emptyResult = new object[3] { 
				new string[0], new object[0], new Integer(0)};
				return emptyResult;
			}
		}

		/// <summary>
		/// Returns the cached window in the four-slot shape without checks. It expects
		/// getLocalPhotos to have filled m_cacheLocalPhotos and the name list first.
		/// </summary>
		public virtual object[] getCachedLocalPhotos()
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				object[] tmpResult = new object[4] { 
				m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_PIDS], m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_DATA], new Integer(m_cacheLocalPhotoNames.Length), m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_SIZES]};
				return tmpResult;
			}
			return null;
		}

		/// <summary>
		/// Maps a page id to its channel slot, but only for pages starting inside the first grid
		/// (aStartIdx below FlickrPanel.MAX_PICS_ON_GRID); == on C# strings compares by value.
		/// Albums, contacts, search and regular album pages give -1.
		/// </summary>
		public virtual int pageId2PCChannelIndex(string aPageId, int aStartIdx)
		{
			int index = -1;
			if (aStartIdx < FlickrPanel.MAX_PICS_ON_GRID)
			{
				if (aPageId == DYNAMIC_ALBUM_PHOTOSTREAM_ID)
				{
					index = IDX_PC_CHANNELS_PHOTOSTREAM;
				}
				else if (aPageId == DYNAMIC_ALBUM_LATEST_PHOTOS_ID)
				{
					index = IDX_PC_CHANNELS_LATESTPHOTOS;
				}
				else if (aPageId == DYNAMIC_ALBUM_INTEREST_PHOTOS_ID)
				{
					index = IDX_PC_CHANNELS_INTERESTINGPHOTOS;
				}
				else if (aPageId == DYNAMIC_ALBUM_RECENT_CONTACTS_ID)
				{
					index = IDX_PC_CHANNELS_CONTACTSPHOTOS;
				}
				else if (aPageId == DYNAMIC_ALBUM_PHOTOS_ACTIVITY_ID)
				{
					index = IDX_PC_CHANNELS_RECENTACTIVITY;
				}
				else if (aPageId == DYNAMIC_ALBUM_FAVORITES)
				{
					index = IDX_PC_CHANNELS_FAVORITES;
				}
				else if (aPageId == DYNAMIC_ALBUM_COMMENTED_PHOTOS_ACTIVITY_ID)
				{
					index = IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY;
				}
			}
			return index;
		}

		/// <summary>
		/// Looks in the current page when its id matches albumId. Otherwise it looks in the
		/// four-entry LRU table under "albumId_photoId", then in the big-photo store. A
		/// current-page match that lacks the photo returns null without trying the other two.
		/// </summary>
		public virtual object[] getCachedPhoto(string albumId, string photoId, bool loadFromRMSifFail)
		{
			object[] cached = null;
			if (m_cachedCurrentPage != null && m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(albumId))
			{
				string[] pids = (string[]) m_cachedCurrentPage[IDX_CACHED_PID];
				object[] data = (object[]) m_cachedCurrentPage[IDX_CACHED_DATA];
				if (pids != null)
				{
					for (int i = 0; i < pids.Length; i++)
					{
						if (pids[i].Equals(photoId))
						{
							cached = (object[]) data[i];
							break;
						}
					}
				}
			}
			else
			{
				if (cacheBigPicTable == null)
				{
					// The table is created here if freeResources dropped it, so the lookup never
					// runs on null.
					cacheBigPicTable = new LRUCache(MAX_BIG_PIC_CACHED);
				}
				cached = (object[]) cacheBigPicTable.get(albumId + ("_") + photoId);
				if (cached == null)
				{
					// Same key as saveToCache: prefix + photo id, plus "L" when both login bits
					// are set.
					cached = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_BIG_PHOTOS_PREFIX + photoId + ((m_userStatusState & FlickrManager.USER_STATUS_LOGGED_IN_YAHOO_FLICKR) == FlickrManager.USER_STATUS_LOGGED_IN_YAHOO_FLICKR ? "L" : ""));
				}
			}
			return cached;
		}

		/// <summary>
		/// Finds a page in three tiers: the current page in memory (count compared only with
		/// bPerformCountCheck), the first-page store for pages inside the first grid, and for
		/// deeper pages the global last-page slot or the per-start store. Any hit becomes
		/// m_cachedCurrentPage.
		/// </summary>
		private object[] getCachedPage(string aPageId, int aStartIdx, int aCount, bool bPerformCountCheck)
		{
			object[] cachePage = null;
			if (m_cachedCurrentPage != null && m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(aPageId) && m_cachedCurrentPage[IDX_CACHED_STARTIDX].Equals(new Integer(aStartIdx)))
			{
				if ((bPerformCountCheck ? m_cachedCurrentPage[IDX_CACHED_COUNT].Equals(new Integer(aCount)) : true))
				{
					return m_cachedCurrentPage;
				}
			}
			// get timestamp
			Long currentTimestamp = new Long(new Date().getTime());
			long pagecache_timestamp = 0;
			object[] PC_Data_First = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_FIRST_PAGES_PREFIX + aPageId);
			if (PC_Data_First != null)
			{
				// A first-page record of the wrong length or without a save time is ignored, and
				// its time then counts as 0.
				if (PC_Data_First.Length == FIRST_OBJECT_SIZE && PC_Data_First[FIRST_TIMESTAMP] != null)
				{
					pagecache_timestamp = ((Long) PC_Data_First[FIRST_TIMESTAMP]).longValue();
				}
				else
				{
					PC_Data_First = null;
				}
			}
			// retrieve from cache
			if (aStartIdx < FlickrPanel.MAX_PICS_ON_GRID)
			{
				if (PC_Data_First != null)
				{
					int total = getPhotosTotal(aPageId).intValue();
					// A first page counts as complete when it holds at least aCount photos or
					// exactly the page total. With total 7, aCount 12 and 7 stored photos it is
					// used; with 5 stored it is not.
					if (PC_Data_First[FIRST_PIDS] == null || PC_Data_First[FIRST_DATA] == null || ((((object[])PC_Data_First[FIRST_DATA]).Length < aCount) && (total != ((object[])PC_Data_First[FIRST_DATA]).Length)))
					{
						cachePage = null;
					}
					else
					{
						// The first-page record is wrapped in the six-slot page layout and stamped
						// with the current time.
						cachePage = new object[6];
						cachePage[IDX_CACHED_PAGEID] = aPageId;
						cachePage[IDX_CACHED_STARTIDX] = new Integer(aStartIdx);
						cachePage[IDX_CACHED_COUNT] = new Integer(aCount);
						cachePage[IDX_CACHED_PID] = PC_Data_First[FIRST_PIDS];
						cachePage[IDX_CACHED_DATA] = PC_Data_First[FIRST_DATA];
						cachePage[IDX_CACHED_TIMESTAMP] = currentTimestamp;
					}
				}
				else
				{
					cachePage = null;
				}
			}
			else
			{
				// if search - check last cached page
				cachePage = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_LAST_CACHED_PAGE);
				// Deeper pages must match id, start and count and be newer than the first page's
				// save time. Saving a fresh first page therefore retires older deeper pages.
				if (cachePage == null || cachePage[IDX_CACHED_PAGEID].Equals(aPageId) == false || cachePage[IDX_CACHED_STARTIDX].Equals(new Integer(aStartIdx)) == false || cachePage[IDX_CACHED_COUNT].Equals(new Integer(aCount)) == false)
				{
					cachePage = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_CACHED_PAGES_PREFIX + (aPageId) + (aStartIdx));
				}
				if (cachePage == null || ((Long) cachePage[IDX_CACHED_TIMESTAMP]).longValue() <= pagecache_timestamp || cachePage[IDX_CACHED_PAGEID].Equals(aPageId) == false || cachePage[IDX_CACHED_STARTIDX].Equals(new Integer(aStartIdx)) == false || cachePage[IDX_CACHED_COUNT].Equals(new Integer(aCount)) == false)
				{
					cachePage = null;
				}
			}
			if (cachePage != null)
			{
				m_cachedCurrentPage = cachePage;
			}
			return cachePage;
		}

		/// <summary>
		/// Compares the first photo id of the polled channel with the first id of the cached page.
		/// A difference, such as "p9" in the channel against "p7" cached, marks the page stale.
		/// Pages without a channel slot, with empty id lists or with no channel data count as
		/// valid. A null page id or null page counts as invalid.
		/// </summary>
		private bool checkIfValidCachedPage(string aPageId, int aStartIdx, object[] cachedPage)
		{
			bool ret = true;
			int idx = pageId2PCChannelIndex(aPageId, aStartIdx);
			if (aPageId == null || cachedPage == null)
			{
				return false;
			}
			if (idx >= 0 && m_cachePCChannelData != null && m_cachePCChannelData[idx] != null)
			{
				string[] pids = (string[]) ((object[]) m_cachePCChannelData[idx])[0];
				if (pids != null && pids.Length > 0 && cachedPage[IDX_CACHED_PID] != null && ((string[]) cachedPage[IDX_CACHED_PID]).Length > 0 && (pids[0]).Equals(((string[]) cachedPage[IDX_CACHED_PID])[0]) == false)
				{
					ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns cached photos and queues a fetch when there is no cache, when the cached first
		/// photo differs from the channel, or when aRefresh is set. [pids, photos, total] is
		/// returned even while a fetch is queued. Only when a fetch is queued and no pids are
		/// cached is null returned. Ticket.CACHED is set only when nothing was queued.
		/// </summary>
		public virtual object[] getPhotos(Ticket ticket, string aPageId, string anOwnerId, string aTags, string aSearchText, int aStartIdx, int aCount, int aResX, int aResY, int aResColor, bool aRefresh, int aMethodId, bool bNonCancelableJob, bool bPerformCountCheck, bool bGetBinaries)
		{
			// Loads the last page and the stored totals if this runs before initialize.
			initEssential();
			string[] pids = new string[] { };
			object[] binaries = new object[] { };
			bool refresh = aRefresh;
			object[] cachePage = getCachedPage(aPageId, aStartIdx, aCount, bPerformCountCheck);
			bool validCache = true;
			if (cachePage != null)
			{
				validCache = checkIfValidCachedPage(aPageId, aStartIdx, cachePage);
				if (validCache == false)
				{
					refresh = true;
				}
				pids = (string[]) cachePage[IDX_CACHED_PID];
				binaries = (object[]) cachePage[IDX_CACHED_DATA];
				m_cachedCurrentPage = cachePage;
			}
			else
			{
				refresh = true;
			}			
			if (refresh)
			{
				object[] requestParams = null;
				string filteredContactList = null;
				// The recent-contacts query sends the usernames of unselected contacts as its
				// filter.
				if(aMethodId == METHOD_GET_RECENT_CONTACTS_PHOTOS){
					filteredContactList = getFilteredContactList();
				}
				// Same order as processJob unpacks: page id, owner, tags, search text, filter,
				// start, count, resX, resY, colors, binaries.
				requestParams = new object[] { aPageId, anOwnerId, aTags, aSearchText, filteredContactList, new Integer(aStartIdx), new Integer(aCount), new Integer(aResX), new Integer(aResY), new Integer(aResColor), new Boolean(bGetBinaries)};
				if (bNonCancelableJob == false)
				{
					addJobToQueue(ticket, this, aMethodId, requestParams);
				}
				else
				{
					addNonCancelableJob(this, ticket, aMethodId, requestParams);
				}
			}
			else
			{
				ticket.flags |= Ticket.CACHED;
			}
			// After a forced refresh the current page is dropped, so the next call does not serve
			// the old page from memory.
			if (aRefresh && m_cachedCurrentPage != null)
			{
				if (m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(aPageId))
				{
					m_cachedCurrentPage = null;
				}
			}
			if ((refresh) && pids.Length < 1)
			{
				return null;
			}
			else
			{
				object[] result = new object[] { pids, binaries, getPhotosTotal(aPageId) };
				return result;
			}
		}

		/// <summary>
		/// Reloads contacts from storage into m_contactList and joins the usernames of contacts
		/// whose flag is "0", each followed by a comma. Contacts a ("0"), b ("1") and c ("0") give
		/// "a,c,". Returns an empty string when nothing is stored.
		/// </summary>
		private string getFilteredContactList()
		{
			m_contactList = (object[])StorageManager.getProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO);
			string ret = "";
			if (m_contactList != null)
			{
				for (int i = 0, len = m_contactList.Length; i < len; ++i)
				{
					object[] contact = (object[]) m_contactList[i];
					if ("0".Equals(contact[IDX_CONTACT_MYFLAG]))
					{
						ret = ret +(contact[IDX_CONTACT_USERNAME] + (",")) ;
					}
				}    
			}
			return ret;
		}

		/// <summary>
		/// Album pages and photostream pages share one path. The page id is the album id for own
		/// views and for regular albums, but owner id plus album id for another user's photostream:
		/// owner "42" with "contact" gives "42contact", the same form the photo parsers put in
		/// m_albumsToRefresh. Photostreams go out as METHOD_GET_PHOTOS with the owner id, and
		/// albums as METHOD_GET_ALBUM_PHOTOS.
		/// </summary>
		public virtual object[] getPhotosFromAlbum(Ticket ticket, string albumId, string ownerId, int startIdx, int count, int resX, int resY, int resColor, bool aRefresh, bool bGetBinaries, bool bNonCancelableJob)
		{
			initEssential();
			string[] pids = new string[] { };
			object[] binaries = new object[] { };
			bool refresh = aRefresh;
			bool isMyOwnerIdB = isMyOwnerId(ownerId);
			//checking if album id is a photostream one
			bool photostream = (albumId == null || albumId == DYNAMIC_ALBUM_PHOTOSTREAM_ID || albumId == DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID);
			//means that we are looking at other user feed
			string photoPageId = isMyOwnerIdB || !photostream ? albumId : ownerId + albumId;
			object[] cachePage = getCachedPage(photoPageId, startIdx, count, true);
			// A pending refresh for this page is consumed here, so it causes one fetch only.
			if (m_albumsToRefresh.contains(photoPageId))
			{
				refresh = true;
				m_albumsToRefresh.removeElement(photoPageId);
			}
			if (cachePage == null)
			{
				refresh = true;
			}
			else
			{
				if (refresh == false)
				{
					// Only the own photostream is checked against the polled channel; other cached
					// pages are trusted.
					if ((isMyOwnerIdB))
					{
						if (photostream)
						{
							refresh = !checkIfValidCachedPage(DYNAMIC_ALBUM_PHOTOSTREAM_ID, startIdx, cachePage);
						}
					}
				}
				pids = (string[]) cachePage[IDX_CACHED_PID];
				binaries = (object[]) cachePage[IDX_CACHED_DATA];
				// If another page object is current and it is not a first page (start 1), a new
				// record for this page replaces it.
				if (m_cachedCurrentPage != null && m_cachedCurrentPage != cachePage && ((Integer) m_cachedCurrentPage[IDX_CACHED_STARTIDX]).intValue() != 1)
				{
					m_cachedCurrentPage = new object[] {photoPageId, new Integer(startIdx), new Integer(count), pids, binaries, new Long(new Date().getTime()) };
				}
			}
			if (refresh)
			{
				object[] requestParams = null;
				if (photostream)
				{
					// Photostream requests send the owner id and empty tags and search text. Album
					// requests send only page id, paging and resolution.
					requestParams = new object[] {photoPageId, ownerId, "", "", null, new Integer(startIdx), new Integer(count), new Integer(resX), new Integer(resY), new Integer(resColor), new Boolean(bGetBinaries)};
				}
				else
				{
					requestParams = new object[] {photoPageId, null, null, null, null, new Integer(startIdx), new Integer(count), new Integer(resX), new Integer(resY), new Integer(resColor), new Boolean(bGetBinaries)};
				}
				if (bNonCancelableJob == false)
				{
					if (photostream)
					{
						addJobToQueue(ticket, this, METHOD_GET_PHOTOS, requestParams);
					}
					else
					{
						addJobToQueue(ticket, this, METHOD_GET_ALBUM_PHOTOS, requestParams);
					}
				}
				else
				{
					if (photostream)
					{
						addNonCancelableJob(this, ticket, METHOD_GET_PHOTOS, requestParams);
					}
					else
					{
						addNonCancelableJob(this, ticket, METHOD_GET_ALBUM_PHOTOS, requestParams);
					}
				}
			}
			else
			{
				ticket.flags |= Ticket.CACHED;
			}
			// As in getPhotos, a forced refresh drops the current page once the fetch is queued.
			if (aRefresh && m_cachedCurrentPage != null)
			{
				if (m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(photoPageId))
				{
					m_cachedCurrentPage = null;
				}
			}
			if ((refresh) && pids.Length < 1)
			{
				return null;
			}
			else
			{
				object[] result = new object[] { pids, binaries, getPhotosTotal(photoPageId) };
				return result;
			}
		}

		/// <summary>
		/// Full-screen cache key: photo id plus m_fullSize. For example "p1" gives
		/// "p1flickr_fullsize", or "p1flickr_fullsize_l" in landscape.
		/// </summary>
		public virtual string getFullScreenIdFromPID(string photoId)
		{
			return photoId + m_fullSize;
		}

		/// <summary>
		/// Checks the one-image memory slot, then storage under the full-screen id, then queues a
		/// download from the filled-in template and returns null. The id is recorded as the latest
		/// request, so an earlier download that finishes later is dropped. With a null url and no
		/// memory hit it returns null and queues nothing.
		/// </summary>
		public virtual byte[] getFullScreenPhoto(Ticket ticket, string albumId, string photoId, string url, string sig, int resX, int resY, int resColor, bool flip, bool refresh)
		{
			byte[] binary = null;
			string id = getFullScreenIdFromPID(photoId);
			if (m_cacheSingleFullScreenPhoto != null && m_cacheSingleFullScreenPhoto[0].Equals(id) && m_cacheSingleFullScreenPhoto[1] != null)
			{
				binary = (byte[]) m_cacheSingleFullScreenPhoto[1];
			}
			if (binary == null && url != null)
			{
				binary = (byte[]) StorageManager.getCacheObject_NE(id);
				if (binary == null)
				{
					string getPhotoUrl = Util.buildString(m_fullScreenPrefix, new object[] { YHttp.urlEncode(url), sig, new Integer(ResolutionSkinData.Display_Width), new Integer(ResolutionSkinData.getDisplayHeight(true)), new Integer(RallaLin.s_numColors) }) ;
					m_currentLoadingFullScreenPicPid = id;
					addJobToQueue(ticket, this, METHOD_GET_FULL_SCREEN_PHOTO, new object[]{albumId, id, getPhotoUrl});
				}
			}
			return binary;
		}

		/// <summary>
		/// Only the memory slot is freed; the stored copy under the full-screen id stays.
		/// </summary>
		public virtual void releaseFullScreenPhoto()
		{
			m_cacheSingleFullScreenPhoto = null;
		}
        
		/// <summary>
		/// Records from the list parsers and from search carry SHORT; only the details parser
		/// writes FULL.
		/// </summary>
		private bool photoContainFullMetaData(object[] cachedPhoto)
		{
			int data_type = ((Integer)cachedPhoto[IDX_PHOTO_TYPE]).intValue();
			return data_type == PHOTO_OBJECT_TYPE_FULL;
		}

		/// <summary>
		/// Uses the same page-id rule as getPhotosFromAlbum to find the photo. Details are fetched
		/// when a refresh is asked, when the photo is not cached, or when it holds only list data.
		/// The cached record, which may be short or null, is returned even when a fetch is queued,
		/// and the reply is stored through saveToCache.
		/// </summary>
		public virtual object[] getPhotoDetails(Ticket ticket, string albumId, string photoId, string ownerId, int resX, int resY, int resColor, bool refresh, bool inlineImage)
		{
			bool isMyOwnerIdB = isMyOwnerId(ownerId);
			bool photostream = (albumId == null || albumId.Equals(DYNAMIC_ALBUM_PHOTOSTREAM_ID) || albumId.Equals(DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID));
			string photoPageId = isMyOwnerIdB || !photostream ? albumId : ownerId + albumId;
			object[] cachedPhoto = getCachedPhoto(photoPageId, photoId, true);
			bool doRefresh = refresh;
			if (doRefresh == false)
			{
				if (cachedPhoto != null)
				{
					doRefresh = !photoContainFullMetaData(cachedPhoto);
					if (doRefresh == false)
					{
						ticket.flags |= Ticket.CACHED;
					}
				}
				else
				{
					doRefresh = true;
				}
			}
			if (doRefresh)
			{
				ticket.flags &= ~1024;
				addJobToQueue(ticket, this, METHOD_GETPHOTODETAILS, new object[]{albumId, photoId, new Integer(resX), new Integer(resY), new Integer(resColor), new Boolean(inlineImage)});
			}
			return cachedPhoto;
		}

		/// <summary>
		/// Sends the insert with position -1. The request builder needs tempIdToBinaryId to hold
		/// photoId, which _uploadPhoto fills on success. Without that entry, the job is answered
		/// with status 12 and no insert is written.
		/// </summary>
		public virtual void addPhotoDetailsAfterUpload(Ticket ticket, string photoId, string albumId, string photoName, string description, string tags, int privacy)
		{
			Integer position = new Integer(-1);
			ticket.flags &= ~1024;
			addNonCancelableJob(this, ticket, METHOD_METHOD_INSERT_PHOTO, new object[]{photoId, albumId, photoName, description, tags, position, new Integer(privacy)});
		}

		/// <summary>
		/// Queues the upload of a local file. On success _uploadPhoto maps photoId to the server id
		/// needed by addPhotoDetailsAfterUpload.
		/// </summary>
		public virtual void uploadPhoto(Ticket ticket, string photoId, string contentType)
		{
			if (com.yahoo.go.util.PhoneConstants.NoLocalPhotoSupport == false)
			{
				addNonCancelableJob(this, ticket, METHOD_METHOD_UPLOAD_PHOTO, new object[]{photoId, contentType});
			}
		}

		public virtual void addToFavorites(Ticket ticket, string[] photoIds)
		{
			addNonCancelableJob(this, ticket, METHOD_ADD_TO_FAVORITES, new object[]{photoIds});
		}

		/// <summary>
		/// Local photos are not sent to the server. In every case, though, own pages are freed and
		/// queued for refresh and the current page is dropped, so the next view fetches again.
		/// </summary>
		public virtual void deletePhotos(Ticket ticket, string[] photoIds, string albumId)
		{
			if (albumId != DYNAMIC_ALBUM_LOCAL_PHOTOS_ID)
			{
				ticket.flags &= ~1024;
				addNonCancelableJob(this, ticket, METHOD_DELETE_PHOTOS, new object[]{photoIds});
			}
			freeResources(FREE_OWN_PAGES);
			m_cachedCurrentPage = null;
		}

		/// <summary>
		/// Sets MYFLAG "1" on albums whose ids appear in myAids and on the photostream entry, and
		/// "0" on all others. It then stores the list in the protected album slot. The store runs
		/// even when either argument is null, writing whatever m_albumList holds.
		/// </summary>
		public virtual void updateMyAlbums(string[] myAids)
		{
			object[] albums = m_albumList;
			if (albums != null && myAids != null)
			{
				for (int i = 0; i < albums.Length; ++i)
				{
					object[] album = (object[]) albums[i];
					string aid = (string) album[IDX_ALBUM_ID];
					bool found = false;
					for (int n = 0; n < myAids.Length; ++n)
					{
						if (aid.Equals(myAids[n]))
						{
							found = true;
							break;
						}
					}
					if (found == true || "1".Equals(album[IDX_ALBUM_IS_PHOTOSTREAM]) == true)
					{
						album[IDX_ALBUM_MYFLAG] = "1";
					}
					else
					{
						album[IDX_ALBUM_MYFLAG] = "0";
					}
				}
			}
			StorageManager.storeProtectedObject_NE(METHOD_ADD_TO_FAVORITES, albums);
		}

		/// <summary>
		/// Same marking for contacts, without a photostream exception. The list is stored in
		/// protected slot METHOD_GET_FULL_SCREEN_PHOTO even when either argument is null.
		/// </summary>
		public virtual void updateMyContacts(string[] myCids)
		{
			object[] contacts = m_contactList;
			if (contacts != null && myCids != null)
			{
				for (int i = 0; i < contacts.Length; ++i)
				{
					object[] contact = (object[]) contacts[i];
					string cid = (string) contact[IDX_CONTACT_ID];
					bool found = false;
					for (int n = 0; n < myCids.Length; ++n)
					{
						if (cid.Equals(myCids[n]))
						{
							found = true;
							break;
						}
					}
					if (found)
					{
						contact[IDX_CONTACT_MYFLAG] = "1";
					}
					else
					{
						contact[IDX_CONTACT_MYFLAG] = "0";
					}
				}
			}
			StorageManager.storeProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO, contacts);
		}

		/// <summary>
		/// Stored in protected slot METHOD_FIND_USER; defaults to "30d" when nothing is stored.
		/// </summary>
		public virtual string getActivityInterval()
		{
			string interv = (string) StorageManager.getProtectedObject_NE(METHOD_FIND_USER);
			if (interv == null)
			{
				interv = ACTIVITY_INTERVAL_1_MONTH;
			}
			return interv;
		}

		public virtual void setActivityInterval(string anInterval)
		{
			StorageManager.storeProtectedObject_NE(METHOD_FIND_USER, anInterval);
		}

		/// <summary>
		/// Downloads the image bytes, then keeps them only if the ticket was not canceled and the
		/// id is still the latest request; otherwise the ticket gets status 2. A kept image fills
		/// the memory slot and the ticket is answered. Only after that is the image written to
		/// storage, so the caller does not wait for the write.
		/// </summary>
		private void _getFullScreenPhotoPERFORM(Ticket ticket, string albumId, string photoId, string url, YHttp http)
		{
			YInputStream inputStream = null;
			byte[] data = null;
			int size = -1, bufferSize;
			try
			{
				try
				{
					inputStream = (YInputStream) http.getImageInputStream(url, "image/jpeg");
					size = (int)inputStream.getResponseLenght();
					// The buffer size is the response length when it is above 1024, else 9000. A
					// 50,000-byte reply gets 50,000; a reply reporting -1 or 800 gets 9000.
					bufferSize = size > 1024 ? size : 9000;
					data = Util.readAsByteArray(inputStream, bufferSize);
				}
				catch (System.InvalidCastException)
				{
					// A stream that is not a YInputStream is reported as an argument error rather
					// than a cast error.
					throw new System.ArgumentException("Not an HTTP URL");
				}
			}
			finally
			{
				if (inputStream != null)
				{
					try
					{
						inputStream.close();
					}
					catch (System.IO.IOException)
					{
					}
					inputStream = null;
				}
			}
			if ((ticket != null && ticket.isCanceled()) || !photoId.Equals(m_currentLoadingFullScreenPicPid))
			{
				returnTicket(ticket, 2, null);
				return;
			}
			if (m_cacheSingleFullScreenPhoto == null)
				m_cacheSingleFullScreenPhoto = new object[2];
			m_cacheSingleFullScreenPhoto[0] = photoId;
			m_cacheSingleFullScreenPhoto[1] = data;
			returnTicket(ticket, 0, null);
			// Yields once between answering the ticket and the storage write.
			System.Threading.Thread.Sleep(0);
			StorageManager.storeCacheObject_NE(photoId, data, 1, (byte)4);
		}

		/// <summary>
		/// Returns the stored checksum of a channel only if its data is usable. Photo channels need
		/// a non-null first photo, albums and contacts need a list, and activity channels need a
		/// first activity with a thumbnail. Otherwise null is returned and that channel's query
		/// goes out without a checksum.
		/// </summary>
		private object getWidgetCenterChecksum(int aChannelId)
		{
			object checksum = null;
			switch (aChannelId)
			{
				case IDX_PC_CHANNELS_PHOTOSTREAM:
				case IDX_PC_CHANNELS_CONTACTSPHOTOS:
				case IDX_PC_CHANNELS_LATESTPHOTOS:
				case IDX_PC_CHANNELS_INTERESTINGPHOTOS:
				case IDX_PC_CHANNELS_FAVORITES:
					if (m_cachePCChannelData != null && m_cachePCChannelData[aChannelId] != null && ((object[])m_cachePCChannelData[aChannelId])[IDX_PHOTOS_DATA] != null && ((object[])((object[])m_cachePCChannelData[aChannelId])[IDX_PHOTOS_DATA]).Length > 0 && ((object[])((object[])m_cachePCChannelData[aChannelId])[IDX_PHOTOS_DATA])[0] != null)
					{
						checksum = ((object[])m_cachePCChannelData[aChannelId])[IDX_PHOTOS_CHECKSUM];
					}
					break;
				case IDX_PC_CHANNELS_ALBUMS:
					if (m_cachePCChannelData != null && m_cachePCChannelData[aChannelId] != null && ((object[]) m_cachePCChannelData[aChannelId])[0] != null)
					{
						checksum = ((object[]) m_cachePCChannelData[aChannelId])[ALBUMS_CHECKSUM];
					}
					break;
				case IDX_PC_CHANNELS_CONTACTS:
					if (m_cachePCChannelData != null && m_cachePCChannelData[aChannelId] != null && ((object[])m_cachePCChannelData[aChannelId])[0] != null)
					{
						checksum = ((object[])m_cachePCChannelData[aChannelId])[CONTACTS_CHECKSUM];
					}
					break;
				case IDX_PC_CHANNELS_RECENTACTIVITY:
				case IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY:
					if (m_cachePCChannelData != null && m_cachePCChannelData[aChannelId] != null && ((object[]) m_cachePCChannelData[aChannelId])[0] != null && ((object[]) ((object[]) m_cachePCChannelData[aChannelId])[0]).Length > 0 && ((object[]) ((object[]) m_cachePCChannelData[aChannelId])[0])[0] != null && ((object[]) ((object[]) ((object[]) m_cachePCChannelData[aChannelId])[0])[0])[IDX_ACTIVITY_THUMB] != null)
					{
						checksum = ((object[]) m_cachePCChannelData[aChannelId])[IDX_ACTIVITIES_CHECKSUM];
					}
					break;
			}
			return checksum;
		}

		/// <summary>
		/// Writes one query element with the same tag sequence as generateGetPhotosQuery; the
		/// recent-activity request builder uses it. Optional parts are written only when given, and
		/// the checksum is sent in hex, so 255 becomes "ff".
		/// </summary>
		private void generateGetPhotosQuery2(WbxmlSerializer serviceSerializer, int aQueryName, string aPhotoId, string anOwnerId, string anAlbumId, string aTags, string aSearchText, string aFilter, int count, int resX, int resY, int resColor, int aRotateAngle, int pageIndex, Long aChecksum, bool aGetBinary){
			startQuery(aQueryName, serviceSerializer);

			if (aPhotoId != null) {
				serviceSerializer.startTag(2589);
				serviceSerializer.stringTag(2601, aPhotoId);
				serviceSerializer.endTag();
			}

			if (aChecksum != null) {
				serviceSerializer.stringTag(2570, Long.ToString(aChecksum.longValue(), 16));
			}

			if (anOwnerId != null) {
				serviceSerializer.stringTag(2597, anOwnerId);
			}

			if (aTags != null) {
				serviceSerializer.stringTag(2609, aTags);
			}

			if (aSearchText != null) {
				serviceSerializer.stringTag(2606, aSearchText);
			}

			if (aFilter != null) {
				serviceSerializer.stringTag(2566, aFilter);
			}

			// The album id is written only for query 533. Query 536 always gets the interval "7d",
			// whatever filter is passed.
			if (anAlbumId != null && aQueryName == 533) {
				serviceSerializer.stringTag(2567, anAlbumId);
			}

			if (aQueryName == 536) {
				serviceSerializer.stringTag(2577, ACTIVITY_INTERVAL_7_DAYS );
			}

			// The resolution group, count and page index are always written. Tag 2584 carries the
			// inline or metadata-only text and an optional rotation attribute.
			serviceSerializer.startTag(2605);
			serviceSerializer.stringTag(2613, (string)String.valueOf(resX));
			serviceSerializer.stringTag(2614, (string)String.valueOf(resY));
			serviceSerializer.stringTag(2571, (string)String.valueOf(resColor));
			serviceSerializer.endTag();

			serviceSerializer.stringTag(2599, (string)String.valueOf(count));
			serviceSerializer.stringTag(2598, (string)String.valueOf(pageIndex));

			serviceSerializer.startTag(2584);
			if (aRotateAngle > 0) {
				serviceSerializer.attribute(536, (string)String.valueOf(aRotateAngle));
			}
			if (aGetBinary) {
				serviceSerializer.text(REQUEST_TYPE_INLINE_ONLY);
			}else{
				serviceSerializer.text(REQUEST_TYPE_METADATA_ONLY);
			}
			serviceSerializer.endTag();

			// Closes the query element opened by startQuery.
			serviceSerializer.endTag();
		}

		/// <summary>
		/// Writes one complete query element; callers open the document before it and close any
		/// outer element after it. It is used for photo pages, for photo details and for each
		/// channel of the batched poll.
		/// </summary>
		private void generateGetPhotosQuery(WbxmlSerializer serializer, int aQueryName, string aPhotoId, string anOwnerId, string anAlbumId, string aTags, string aSearchText, string aFilter, int count, int resX, int resY, int resColor, int aRotateAngle, int pageIndex, Long aChecksum, bool aGetBinary)
		{
			startQuery(aQueryName, serializer);
			if (aPhotoId != null)
			{
				serializer.startTag(2589);
				serializer.stringTag(2601, aPhotoId);
				serializer.endTag();
			}
			if (aChecksum != null)
			{
				serializer.stringTag(2570, Long.ToString(aChecksum.longValue(), 16));
			}
			if (anOwnerId != null)
			{
				serializer.stringTag(2597, anOwnerId);
			}
			if (aTags != null)
			{
				serializer.stringTag(2609, aTags);
			}
			if (aSearchText != null)
			{
				serializer.stringTag(2606, aSearchText);
			}
			if (aFilter != null)
			{
				serializer.stringTag(2566, aFilter);
			}
			if (anAlbumId != null && aQueryName == 533)
			{
				serializer.stringTag(2567, anAlbumId);
			}
			if (aQueryName == 536)
			{
				serializer.stringTag(2577, ACTIVITY_INTERVAL_7_DAYS);
			}
			serializer.startTag(2605);
			serializer.stringTag(2613, (string)String.valueOf(resX));
			serializer.stringTag(2614, (string)String.valueOf(resY));
			serializer.stringTag(2571, (string)String.valueOf(resColor));
			serializer.endTag();
			serializer.stringTag(2599, (string)String.valueOf(count));
			serializer.stringTag(2598, (string)String.valueOf(pageIndex));
			serializer.startTag(2584);
			if (aRotateAngle > 0)
			{
				serializer.attribute(536, (string)String.valueOf(aRotateAngle));
			}
			if (aGetBinary)
			{
				serializer.text(REQUEST_TYPE_INLINE_ONLY);
			}
			else
			{
				serializer.text(REQUEST_TYPE_METADATA_ONLY);
			}
			serializer.endTag();
			serializer.endTag();
		}

		/// <summary>
		/// Sends the request and parses it with parsePhotosResponsePERFORM, which answers the
		/// ticket when the result element closes. It then saves the page to storage as the current
		/// page without touching channel data. The yield in between lets the caller's thread run
		/// before the storage write.
		/// </summary>
		private void performGetPhotosRequestAndReturnTicket(Ticket ticket, WbxmlParser parser, string aPageId, int startIdx, int count, bool getBinaries, YHttp http, ByteArrayOutputStream req)
		{
			InputStream inputStream = null;
			try
			{
				inputStream = sendRequest(http, req);
				parser.setInput(inputStream, "UTF-8");
				object[] photosResult = parsePhotosResponsePERFORM(ticket, parser, aPageId, -1, getBinaries, startIdx, count, null);
				System.Threading.Thread.Sleep(0);
				savePhotosPageData(startIdx, count, ((Long) photosResult[IDX_PHOTOS_CHECKSUM]).longValue(), aPageId, (string[])photosResult[IDX_PHOTOS_PIDS], (object[])photosResult[IDX_PHOTOS_DATA], true, false);
			}
			finally
			{
				if (inputStream != null)
					inputStream.close();
			}
		}

		/// <summary>
		/// Makes the parsed page current, copies its first photo into the matching channel for
		/// first-grid pages, and answers the ticket when one is given.
		/// </summary>
		private void saveCurrentPageAndReturnTicket(string pageId, int startIdx, int count, Ticket ticket, object[] photos, int status)
		{
			m_cachedCurrentPage = new object[] {pageId, new Integer(startIdx), new Integer(count), (string[]) photos[0], (object[]) photos[1], new Long(new Date().getTime()) };
			if (startIdx < FlickrPanel.MAX_PICS_ON_GRID)
			{
				replacePCChannelPhoto(startIdx, pageId, (string[]) photos[0], (object[]) photos[1]);
			}
			if (ticket != null)
			{
				returnTicket(ticket, status, null);
			}
		}

		/// <summary>
		/// Maps the job id to a query number and clears the fields that query does not send.
		/// METHOD_GET_PHOTOS keeps all fields, and recent contacts keeps only the filter. Other ids
		/// leave the query at -1.
		/// </summary>
		private void _getPhotos(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, int methodId, string pageId, string ownerId, string tags, string searchText, string filter, int startIdx, int count, int resX, int resY, int resColor, bool getBinaries, YHttp http)
		{
			ByteArrayOutputStream req = startRequest(serializer);
			int query = -1;
			switch (methodId)
			{
				case METHOD_GET_ALBUM_PHOTOS:
					query = 533;
					filter = null;
					searchText = null;
					tags = null;
					ownerId = null;
					break;
				case METHOD_GET_PHOTOS:
					query = 539;
					break;
				case METHOD_GET_RECENT_CONTACTS_PHOTOS:
					query = 536;
					searchText = null;
					tags = null;
					ownerId = null;
					break;
				case METHOD_GET_LATEST_PHOTOS:
					query = 540;
					filter = null;
					searchText = null;
					tags = null;
					ownerId = null;
					break;
				case METHOD_GET_INTERESTING_PHOTOS:
					query = 537;
					filter = null;
					searchText = null;
					tags = null;
					ownerId = null;
					break;
				case METHOD_GET_FAVORITE_PHOTOS:
					query = 555;
					filter = null;
					searchText = null;
					tags = null;
					ownerId = null;
					break;
				default:
					break;
			}
			// The page id is passed as album id, but only query 533 writes it.
			int pageIndex = getPageIndexFromPhotoIndex(startIdx, count);
			generateGetPhotosQuery(serializer, query, null, ownerId, pageId, tags, searchText, filter, count, resX, resY, resColor, 0, pageIndex, null, getBinaries);
			// Closes the outer element left open before the query was written, then ends the
			// document.
			serializer.endTag();
			serializer.endDocument();
			performGetPhotosRequestAndReturnTicket(ticket, parser, pageId, startIdx, count, getBinaries, http, req);
		}

		/// <summary>
		/// Pulls activity records until the end of the first element seen (or of aParentTag) or the
		/// end of the stream. Tag 2589 has three roles: inside a comments block it sizes the
		/// comment array, inside a favorites block it sizes the favorite array, and otherwise it
		/// gives the totals. Totals are stored in m_photosTotalHash under query id plus filter. A
		/// result [activities, checksum, null] exists only if that outer 2589 was seen.
		/// </summary>
		private object[] parseGetPhotosRecentActivityResponse(WbxmlParser parser, string aQueryId, string aFilter, int aParentTag, bool bGetBinaries)
		{
			int count = 0;
			int countComments = 0;
			int countSig = 0;
			int tag = -1;
			int cnt = 0;
			int countPages = 0;
			int commentTotal = 0;
			Hashtable iconHash = new Hashtable();
			Vector finalResults = null;
			object[] photo = new object[ACTIVITY_OBJECT_SIZE];
			object[] comment = new object[5];
			object[] comments = null;
			object[] photoSig = new object[2];
			object[] photoSigs = null;
			long checkSum = 0;
			bool isComments = false, isSigs = false, isSingleItem = false;
			int parentTag = aParentTag;
			string iconKey = "0";
			bool parsing = true;
			while (parsing)
			{
				int eventType = parser.next();
				switch (eventType)
				{
					// Start events read attributes. Events 4 (getText) and 64 (getBytes) fill the
					// record for the most recent tag, and end events store finished comments,
					// favorites and activities.
					case 2:
						tag = parser.getName();
						if (parentTag < 0)
						{
							parentTag = tag;
						}
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(parser.findAttributeValueString(7));
								break;
							case 6:
								AbstractManager.checkErrorCode(parser);
								break;
							case 2572:
								comment[0] = parser.findAttributeValueString(513);
								comment[1] = parser.findAttributeValueString(519);
								comment[2] = parser.findAttributeValueString(520);
								string created = parser.findAttributeValueString(523);
								// Seconds become milliseconds by appending "000": "1200000000"
								// turns into 1,200,000,000,000 before formatting.
								if (created != null)
									comment[3] = Util.formatDate(new Date(Long.parseLong(created + "000")), false);
								break;
							case 2573:
								isComments = true;
								break;
							case 2574:
								photoSig[0] = parser.findAttributeValueString(521);
								break;
							case 2575:
								isSigs = true;
								break;
							case 2589:
								isSingleItem = true;
								if (isComments)
								{
									string number = parser.findAttributeValueString(522);
									if (number != null)
									{
										commentTotal = Integer.parseInt(number);
									}
									comments = new object[commentTotal];
								}
								else if (isSigs)
								{
									string number = parser.findAttributeValueString(522);
									int sigTotal = 0;
									if (number != null)
									{
										sigTotal = Integer.parseInt(number);
									}
									photoSigs = new object[sigTotal];
								}
								else
								{
									string number = parser.findAttributeValueString(530);
									if (number != null)
									{
										cnt = Integer.parseInt(number);
									}
									number = parser.findAttributeValueString(522);
									if (number != null)
									{
										countPages = Integer.parseInt(number);
									}
									// When attribute 530 is missing or 0, the value of 522 stands
									// in as the total. For example, 530 absent and 522 "20" give a
									// total of 20.
									cnt = (cnt == 0) ? countPages : cnt;
									if (m_photosTotalHash == null)
									{
										m_photosTotalHash = new Hashtable();
									}
									StringBuffer id = new StringBuffer();
									id.append(aQueryId);
									id.append(aFilter);
									m_photosTotalHash.put(id.ToString(), new Integer(cnt));
									finalResults = new Vector(countPages);
								}
								break;
							case 2596:
								string possession = parser.findAttributeValueString(513);
								// An empty or missing owner attribute means the activity belongs
								// to the signed-in user.
								photo[IDX_ACTIVITY_OWNER_ID] = (possession == null || possession.Length == 0) ? m_userFlickrID : possession;
								break;
							case 2600:
								photo[IDX_ACTIVITY_PHOTO_ID] = parser.findAttributeValueString(528);
								break;
							case 3841:
								// Image data under 3841 is handed to IconManager only after at
								// least one activity has been stored, with iconHash holding the
								// pending thumbnail requests.
								if (parser.findAttributeValue(768) == 774 && isSingleItem && finalResults != null && finalResults.size() > 0)
								{
									IconManager.getInstance().parseResizeImageResponse(parser, iconHash);
								}
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2570:
								checkSum = Long.parseLong(parser.getText(), 16);
								break;
							case 2572:
								comment[4] = parser.getText();
								break;
							case 2582:
								photo[IDX_ACTIVITY_SIG] = parser.findAttributeValueString(537);
								photo[IDX_ACTIVITY_URL] = parser.getText();
								iconKey = parser.findAttributeValueString(513);
								break;
							case 2592:
								photo[IDX_ACTIVITY_TITLE] = parser.getText();
								break;
							case 2612:
								photoSig[1] = parser.getText();
								break;
						}
						break;
					case 64:
						if (tag == 2582)
						{
							photo[IDX_ACTIVITY_THUMB] = parser.getBytes();
						}
						break;
					case 3:
						tag = parser.getName();
						switch (tag)
						{
							case 2573:
								// The activity date is the formatted date of its first comment.
								// COMMENT_COUNT is the array length taken from the server's count,
								// not the number of comments read.
								photo[IDX_ACTIVITY_COMMENTS] = comments;
								if (comments.Length > 0)
								{
									photo[IDX_ACTIVITY_DATE] = ((object[])comments[0])[3];
								}
								photo[IDX_ACTIVITY_COMMENT_COUNT] = new Integer(comments.Length);
								comments = null;
								isComments = false;
								countComments = 0;
								break;
							case 2575:
								photo[IDX_ACTIVITY_FAVORITES] = photoSigs;
								photoSigs = null;
								isSigs = false;
								countSig = 0;
								break;
							case 2572:
								// Comments beyond the announced count are dropped.
								if (comments.Length > countComments)
								{
									comments[countComments] = comment;
									comment = new object[5];
									countComments++;
								}
								break;
							case 2574:
								if (photoSigs.Length > countSig)
								{
									photoSigs[countSig] = photoSig;
									photoSig = new object[2];
									countSig++;
								}
								break;
							case 2600:
								if (bGetBinaries == false && photo[IDX_ACTIVITY_URL] != null)
								{
									// Holds a thumbnail request for IconManager, keyed by the icon
									// attribute of tag 2582.
									object[] holder = new object[10];
									holder[0] = photo[IDX_ACTIVITY_URL];
									holder[2] = new Integer(ResolutionSkinData.Width_LISQ);
									holder[3] = new Integer(ResolutionSkinData.Height_LISQ);
									holder[4] = Boolean.FALSE;
									holder[5] = Boolean.TRUE;
									iconHash.put(iconKey, holder);
								}
								// When binaries were not requested, activities that still came
								// with a thumbnail go to the front, so records with images lead
								// the list.
								if (bGetBinaries == false && photo[IDX_ACTIVITY_THUMB] != null)
								{
									finalResults.insertElementAt(photo, 0);
								}
								else
								{
									finalResults.addElement(photo);
								}
								photo = new object[ACTIVITY_OBJECT_SIZE];
								count++;
								break;
							default:
								break;
						}
						if (tag == parentTag)
							parsing = false;
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			object[] result = null;
			if (isSingleItem)
			{
				object[] dArray = new object[finalResults.size()];
				finalResults.CopyTo(dArray);
				finalResults = null;
				result = new object[ACTIVITIES_OBJECT_SIZE];
				result[IDX_ACTIVITIES_DATA] = dArray;
				result[IDX_ACTIVITIES_CHECKSUM] = new Long(checkSum);
			}
			return result;
		}

		/// <summary>
		/// Stamps the container with the save time that getRecentActivity compares. It stores the
		/// first page under key plus filter, and later pages under the cached-pages prefix plus
		/// key, start index and filter. Photo totals are persisted first when asked.
		/// </summary>
		private void savePhotosRecentActivityResponseData(string aFilter, int anActivityType, int startIdx, object[] activities, bool savePhotosCount)
		{
			if (savePhotosCount)
			{
				com.yahoo.go.util.StorageManager.storeDataObject_NE(RMS_KEY_PHOTO_COUNTS, m_photosTotalHash, 0);
			}
			if (activities != null)
			{
				activities[IDX_ACTIVITIES_TIMESTAMP] = new Long(new Date().getTime());
			}
			string rmsCacheKey = (anActivityType == ACTIVITY_TYPE_PHOTOS) ? RMS_KEY_ACTIVITY_PHOTOS : RMS_KEY_ACTIVITY_COMMENTED_PHOTOS;
			if (startIdx == 1)
			{
				StorageManager.storeCacheObject_NE(rmsCacheKey + aFilter, activities, 1);
			}
			else
			{
				StringBuffer rmsCacheKeyPaged = new StringBuffer((String)RMS_KEY_CACHED_PAGES_PREFIX);
				rmsCacheKeyPaged.append(rmsCacheKey);
				rmsCacheKeyPaged.append(startIdx);
				rmsCacheKeyPaged.append(aFilter);
				StorageManager.storeCacheObject_NE(rmsCacheKeyPaged.ToString(), activities, 1);
			}
		}

		/// <summary>
		/// Updates the status only when both login bits are not yet set, or when an account was
		/// found, so a failed lookup never downgrades state 3. Found with id "u1" gives state 3 and
		/// rewrites the entry points for an account holder; not found with a null id gives 1. The
		/// unknown bit is cleared, the id kept, and [state, id] saved in protected slot 28 for the
		/// constructor.
		/// </summary>
		private void saveUserStatus(bool foundContact, string anId)
		{
			if ((m_userStatusState & USER_STATUS_LOGGED_IN_YAHOO_FLICKR) != USER_STATUS_LOGGED_IN_YAHOO_FLICKR || foundContact)
			{
				if (foundContact)
				{
					m_userStatusState = USER_STATUS_LOGGED_IN_YAHOO_FLICKR;
					overwriteCarouselEntryPoints(true);
				}
				else
				{
					m_userStatusState = USER_STATUS_LOGGED_IN_YAHOO;
				}
				m_userStatusState &= ~ USER_STATUS_FLICKR_STATE_UNKNOWN;
				m_userFlickrID = anId;
				if (anId != null)
				{
					m_userStatusState |= USER_STATUS_HAS_FLICKR_ACCOUNT;
				}
				else
				{
					m_userStatusState &= ~USER_STATUS_HAS_FLICKR_ACCOUNT;
				}
				object[] userData = new object[2] { new Integer(m_userStatusState), anId };
				StorageManager.storeProtectedObject_NE(28, userData);
			}
		}

		/// <summary>
		/// Reads contact records and marks each one selected ("1"), then copies the old flag for
		/// ids already in m_contactList, so the user's choices survive a refresh. With aParentTag
		/// -1 the parent stays -1 and parsing runs to the end of the stream; given a tag, it stops
		/// at that tag's end. Returns [contacts, checksum] and replaces m_contactList only if tag
		/// 2589 was seen, otherwise null.
		/// </summary>
		private object[] parseGetContactsResponse(WbxmlParser parser, int aParentTag)
		{
			Vector contacts = new Vector();
			object[] contact = new object[CONTACT_OBJECT_SIZE];
			long checkSum = 0;
			int tag = -1;
			int parentTag = aParentTag;
			bool parsed = false;
			bool parsing = true;
			while (parsing)
			{
				int eventType = parser.next();
				switch (eventType)
				{
					case 2:
						tag = parser.getName();

						if (parentTag < 0)
						{
							parentTag = aParentTag;
						}
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(parser.findAttributeValueString(7));
								break;

							case 6:
								AbstractManager.checkErrorCode(parser);
								break;

							case 2589:
								parsed = true;
								break;

							case 2574:
								contact[IDX_CONTACT_ID] = parser.findAttributeValueString(521);
								contact[IDX_CONTACT_AVATAR_URL] = parser.findAttributeValueString(538);
								contact[IDX_CONTACT_AVATAR_SIG] = parser.findAttributeValueString(537);
								break;

							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2570:
								// Checksums arrive as hex text, so "ff" parses to 255.
								checkSum = Long.parseLong(parser.getText(), 16);
								break;

							case 2585:
								contact[IDX_CONTACT_IS_FAMILY] = parser.getText();
								break;

							case 2586:
								contact[IDX_CONTACT_IS_FRIEND] = parser.getText();
								break;

							case 2612:
								contact[IDX_CONTACT_USERNAME] = parser.getText();
								break;

							case 2604:
								contact[IDX_CONTACT_REALNAME] = parser.getText();
								break;

							default:
								break;
						}
						break;
					case 3:
						tag = parser.getName();
						switch (tag)
						{
							case 2574:
								contact[IDX_CONTACT_MYFLAG] = "1";
								contacts.addElement(contact);
								contact = new object[CONTACT_OBJECT_SIZE];
								break;
						}
						if (tag == parentTag)
							parsing = false;
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			object[] newContacts = null;
			object[] result = null;
			if (parsed == true)
			{
				newContacts = new object[contacts.size()];
				contacts.CopyTo(newContacts);
				contacts = null;
				if (m_contactList != null && m_contactList.Length > 0)
				{
					// Errors while merging are ignored, and any flags not yet copied stay "1".
					try
					{
						for (int n = 0, nlen = newContacts.Length; n < nlen; ++n)
						{
							for (int i = 0, len = m_contactList.Length; i < len; ++i)
							{
								if (((object[])newContacts[n])[IDX_CONTACT_ID].Equals(((object[])m_contactList[i])[IDX_CONTACT_ID]))
								{
									((object[])newContacts[n])[IDX_CONTACT_MYFLAG] = ((object[])m_contactList[i])[IDX_CONTACT_MYFLAG];
								}
							}
						}
					}
					catch (System.Exception)
					{
					}
				}
				m_contactList = newContacts;
				result = new object[2] {
                newContacts, new Long(checkSum)};
			}
			return result;
		}		

		/// <summary>
		/// Builds the generated photostream album placed first in every parsed album list: id "me"
		/// and selected for own lists, id "contact" and unselected otherwise. Both forms have size
		/// 0 and IS_PHOTOSTREAM "1".
		/// </summary>
		public virtual object[] getPhotoStreamAlbumObj(bool bMyAlbums)
		{
			object[] album = new object[ALBUM_OBJECT_SIZE];
			if (bMyAlbums == true)
			{
				album[IDX_ALBUM_ID] = DYNAMIC_ALBUM_PHOTOSTREAM_ID;
				album[IDX_ALBUM_NAME] = Str.t[1159];
				album[IDX_ALBUM_DESC] = Str.t[1159];
				album[IDX_ALBUM_MYFLAG] = "1";
			}
			else
			{
				album[IDX_ALBUM_ID] = DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID;
				album[IDX_ALBUM_NAME] = Str.t[989];
				album[IDX_ALBUM_DESC] = Str.t[989];
				album[IDX_ALBUM_MYFLAG] = "0";
			}
			album[IDX_ALBUM_SIZE] = new Integer(0);
			album[IDX_ALBUM_OWNER] = "";
			album[IDX_ALBUM_LASTMODIFIED] = null;
			album[IDX_ALBUM_IS_PHOTOSTREAM] = "1";
			return album;
		}

		/// <summary>
		/// Collects albums after the generated photostream entry, each added when its 2568 element
		/// closes and marked selected. For own lists the old selection flags are copied by id and
		/// m_albumList is replaced; for other owners m_albumList is left alone. Returns [albums,
		/// checksum] only if 2589 was seen, with the same parent handling as
		/// parseGetContactsResponse.
		/// </summary>
		private object[] parseGetAlbumsResponse(WbxmlParser parser, int aParentTag, string ownerID)
		{
			bool isMyOwnerIdB = isMyOwnerId(ownerID);
			Vector albums = new Vector();
			object[] album = getPhotoStreamAlbumObj(isMyOwnerIdB);
			albums.addElement(album);
			album = new object[ALBUM_OBJECT_SIZE];
			int tag = -1;
			int parentTag = aParentTag;
			long checkSum = 0;
			bool parsed = false;
			bool parsing = true;
			while (parsing)
			{
				int eventType = parser.next();
				// Resetting the flag on every event keeps each new record marked as a regular
				// album.
				album[IDX_ALBUM_IS_PHOTOSTREAM] = "0";
				switch (eventType)
				{
					case 2:
						tag = parser.getName();

						if (parentTag < 0)
						{
							parentTag = aParentTag;
						}
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(parser.findAttributeValueString(7));
								break;

							case 6:
								AbstractManager.checkErrorCode(parser);
								break;

							case 2589:
								parsed = true;
								break;

							case 2568:
								album[IDX_ALBUM_ID] = parser.findAttributeValueString(518);
								break;

							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2565:
								album[IDX_ALBUM_SIZE] = parser.getText();
								break;

							case 2570:
								string t = parser.getText();
								checkSum = Long.parseLong(t, 16);
								break;

							case 2592:
								album[IDX_ALBUM_NAME] = parser.getText();
								break;

							case 2578:
								album[IDX_ALBUM_DESC] = parser.getText();
								break;

							case 2596:
							case 2597:
								album[IDX_ALBUM_OWNER] = parser.getText();
								break;

							default:
								break;
						}
						break;
					case 3:
						tag = parser.getName();
						switch (tag)
						{
							case 2568:
								album[IDX_ALBUM_MYFLAG] = "1";
								albums.addElement(album);
								album = new object[ALBUM_OBJECT_SIZE];
								break;
						}
						if (tag == parentTag)
							parsing = false;
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			object[] newAlbums = null;
			object[] result = null;
			if (parsed == true)
			{
				newAlbums = new object[albums.size()];
				albums.CopyTo(newAlbums);
				if (isMyOwnerIdB)
				{
					if (m_albumList != null && m_albumList.Length > 0)
					{
						for (int n = 0, nlen = newAlbums.Length; n < nlen; ++n)
						{
							for (int i = 0, len = m_albumList.Length; i < len; ++i)
							{
								if (((object[])newAlbums[n])[IDX_ALBUM_ID].Equals(((object[])m_albumList[i])[IDX_ALBUM_ID]))
								{
									((object[])newAlbums[n])[IDX_ALBUM_MYFLAG] = ((object[])m_albumList[i])[IDX_ALBUM_MYFLAG];
								}
							}
						}
					}
					m_albumList = newAlbums;
				}
				result = new object[2] {
                newAlbums, new Long(checkSum)};
			}
			return result;
		}

		/// <summary>
		/// Stores the album array from slot 0 of the parse result: own lists in the protected album
		/// slot, others in the cache keyed by owner id. The poll passes a null owner, which counts
		/// as own when both login bits are set.
		/// </summary>
		private void saveGetAlbumsResponse(Ticket ticket, object[] albums, string ownerID)
		{
			if (isMyOwnerId(ownerID))
			{
				StorageManager.storeProtectedObject_NE(METHOD_ADD_TO_FAVORITES, albums[0]);
			}
			else
			{
				StorageManager.storeCacheObject_NE(RMS_KEY_CONTACT_ALBUM_LIST + ownerID, albums[0], 1);
			}
		}

		/// <summary>
		/// Keeps at most MAX_UPLOADED_FILES_TRACKED ids: with 100 stored, the oldest is removed
		/// before a new id is added. Duplicates are not added, and the list is saved to protected
		/// slot 29 on every call.
		/// </summary>
		private void addPhotoToUploadedList(string aBinaryId)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				if (m_uploadedPhotos == null)
				{
					m_uploadedPhotos = (Vector) StorageManager.getProtectedObject_NE(29);
					if (m_uploadedPhotos == null)
					{
						m_uploadedPhotos = new Vector();
					}
				}
				while (m_uploadedPhotos.size() >= MAX_UPLOADED_FILES_TRACKED)
				{
					m_uploadedPhotos.removeElementAt(0);
				}
				if (!m_uploadedPhotos.contains(aBinaryId))
				{
					m_uploadedPhotos.addElement(aBinaryId);
				}
				StorageManager.storeProtectedObject_NE(29, m_uploadedPhotos);
			}
		}

		/// <summary>
		/// Loads the list from slot 29 on first use; initialize calls this with null only to
		/// preload it.
		/// </summary>
		private bool checkIfPhotoUploaded(string aBinaryId)
		{
			if (PhoneConstants.NoLocalPhotoSupport)
			{
				return false;
			}
			if (m_uploadedPhotos == null)
			{
				m_uploadedPhotos = (Vector) StorageManager.getProtectedObject_NE(29);
				if (m_uploadedPhotos == null)
				{
					m_uploadedPhotos = new Vector();
					return false;
				}
			}
			return m_uploadedPhotos.contains(aBinaryId);
		}

		/// <summary>
		/// Builds the local id from the file and looks it up. Errors opening the file propagate to
		/// the caller, and the connection is closed in any case.
		/// </summary>
		public virtual bool checkIfPhotoUploadedByPid(string aPid)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				FileConnection fc = null;
				bool found = false;
				try
				{
					fc = (FileConnection) Connector.open(aPid);
					string localBinaryId = getLocalBinaryId(fc);
					found = checkIfPhotoUploaded(localBinaryId);
				}
				finally
				{
					if (fc != null)
					{
						try
						{
							fc.close();
						}
						catch (System.Exception)
						{
						}
					}
				}
				return found;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same id as the FileConnection overload, but any error yields null.
		/// </summary>
		private string getLocalBinaryId(string aFileId)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				FileConnection fc = null;
				string localBinaryId = null;
				try
				{
					fc = (FileConnection) Connector.open(aFileId);
					localBinaryId = getLocalBinaryId(fc);
				}
				catch (System.Exception)
				{
				}
				finally
				{
					try
					{
						if (fc != null)
							fc.close();
					}
					catch (System.Exception)
					{
					}
				}
				return localBinaryId;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The local id is the file name followed by its last-modified time: "a.jpg" changed at
		/// 1200000000000 gives "a.jpg1200000000000", so an edited file counts as a new one.
		/// </summary>
		private string getLocalBinaryId(FileConnection fc)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				return fc.getName() + fc.lastModified();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Uploads the file in up to three attempts, halving the timeout after each failure: 30000,
		/// then 15000, then 7500 ms. Retries pass true as the last argument, and error code 1003
		/// stops retrying. Success maps the caller's id to the server id and answers with 0.
		/// Failure, including an error opening the file, answers with status 1 and then throws.
		/// </summary>
		private void _uploadPhoto(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, string id, string contentType, YHttp http)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				FileConnection fc = null;
				string resultId = null;
				try
				{
					fc = (FileConnection) Connector.open(id);
					bool succeeded = false;
					resultId = getLocalBinaryId(fc);

					// Collects garbage before and after the transfer, which holds the file in
					// memory.
					Runtime.getRuntime().gc();
					int timeout = 30000;
					for (int count = 0; !succeeded && count < 3; count++)
					{
						try
						{
							resultId = http.storeFileOntoFileserver(resultId, fc, contentType, timeout, !(count == 0));
							succeeded = true;
						}
						catch (System.Exception e)
						{
							//only retry if the error code is something other than 1003
							if (e is com.yahoo.go.net.YHttpException)
							{
								int errorCode = ((com.yahoo.go.net.YHttpException) e).getRespCode();
								if (errorCode == 1003)
								{
									break;
								}
							}
							timeout = timeout / 2; //retry with a shorter timeout
						}
					}
					if (!succeeded)
					{
						resultId = null; // the local id was only the name to store the file under
					}
					Runtime.getRuntime().gc();

				}
				catch (System.Exception)
				{
				}
				finally
				{
					try
					{
						if (fc != null)
							fc.close();
					}
					catch (System.Exception)
					{
					}
				}
				if (resultId == null)
				{
					returnTicket(ticket, 1, "F_E_2");
					throw new System.Exception("binary id is null, looks like upload for binary with id " + id + " failed.");
				}
				else
				{
					tempIdToBinaryId.put(id, resultId);
					returnTicket(ticket, 0, null);
				}
			}
		}

		/// <summary>
		/// Parser for single photo-page requests. It works like parsePhotosResponse, but queues
		/// thumbnail requests in iconHash and marks owners' photostreams for refresh on the
		/// recent-contacts page. It also answers the ticket itself through
		/// saveCurrentPageAndReturnTicket when the 2589 element closes. The checksum is kept when
		/// every binary arrived or none were asked for, else 0.
		/// </summary>
		private object[] parsePhotosResponsePERFORM(Ticket ticket, WbxmlParser parser, string aQueryId, int aParentTag, bool getBinaries, int startIdx, int count, Hashtable iconHash)
		{
			Vector pidList = new Vector();
			Vector dataList = new Vector();
			object[] finalResult = new object[4];
			object[] photo = new object[PHOTO_OBJECT_FULL_SIZE];
			photo[IDX_PHOTO_TYPE] = new Integer(PHOTO_OBJECT_TYPE_SHORT);
			int length = 0;
			int tag = -1;
			int cnt = 0;
			int total = 0;
			int photosFound = 0;
			int parentTag = aParentTag;
			string iconKey = "0";
			bool parsed = false;
			long checkSum = 0;
			if (getBinaries == false && iconHash == null)
			{
				iconHash = new Hashtable();
			}
			bool parsing = true;
			while (parsing)
			{
				int eventType = parser.next();
				switch (eventType)
				{
					case 2:
						tag = parser.getName();

						if (parentTag < 0)
						{
							parentTag = tag;
						}
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(parser.findAttributeValueString(7));
								break;

							case 6:
								AbstractManager.checkErrorCode(parser);
								break;

							case 2589:
								parsed = true;
								string number = parser.findAttributeValueString(530);
								if (number != null)
								{
									cnt = Integer.parseInt(number);
								}
								number = parser.findAttributeValueString(522); //the requested page size
								if (number != null)
								{
									total = Integer.parseInt(number);
								}
								cnt = (cnt == 0) ? total : cnt;
								finalResult[IDX_PHOTOS_TOTAL] = new Integer(cnt);
								if (aQueryId != null)
								{
									if (m_photosTotalHash == null)
									{
										m_photosTotalHash = new Hashtable();
									}
									m_photosTotalHash.put(aQueryId, new Integer(cnt));
								}
								break;
							case 2600:
								photo[IDX_PHOTO_IS_FAVORITE] = parser.findAttributeValueString(535);
								photo[IDX_PHOTO_PID] = parser.findAttributeValueString(528);
								break;
							case 2596:
								photo[IDX_PHOTO_FROM_ID] = parser.findAttributeValueString(513);
								// aQueryId must be non-null here. The owner's photostream page id,
								// owner plus "contact", is queued for refresh.
								if (aQueryId.Equals(DYNAMIC_ALBUM_RECENT_CONTACTS_ID))
								{
									StringBuffer s = new StringBuffer();
									s.append(photo[IDX_PHOTO_FROM_ID]);
									s.append(DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID);
									if (m_albumsToRefresh.contains(s.ToString()) == false)
									{
										m_albumsToRefresh.addElement(s.ToString());
									}
								}
								break;
							case 3841:
								// Embedded image data is passed on only after the result element
								// has started.
								if (parser.findAttributeValue(768) == 774 && parsed)
								{
									IconManager.getInstance().parseResizeImageResponse(parser, iconHash);
								}
								break;

							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2570:
								checkSum = Long.parseLong(parser.getText(), 16);
								break;
							case 2573:
								photo[IDX_PHOTO_COMMENT_COUNT] = new Integer(Integer.parseInt(parser.getText()));
								break;
							case 2577:
								string uploadTime = parser.getText();
								if (uploadTime != null)
								{
									photo[IDX_PHOTO_UPLOADTIME] = Util.formatDate(new Date(Long.parseLong(uploadTime + "000")),false);
								}
								break;
							case 2578:
								photo[IDX_PHOTO_DESC] = parser.getText();
								break;
							case 2582:
								photo[IDX_PHOTO_SIG] = parser.findAttributeValueString(537);
								photo[IDX_PHOTO_URL] = parser.getText();
								iconKey = parser.findAttributeValueString(513);
								break;
							case 2587:
								string commentable = parser.findAttributeValueString(534);
								photo[IDX_PHOTO_CAN_COMMENT] = new Integer(Integer.parseInt(commentable));
								break;
							case 2592:
								photo[IDX_PHOTO_NAME] = parser.getText();
								break;
							case 2609:
								photo[IDX_PHOTO_TAGS] = parser.getText();
								break;
							case 2612:
								photo[IDX_PHOTO_FROM] = parser.getText();
								break;
							default:
								break;
						}
						break;
					case 64:
						if (tag == 2582)
						{
							photo[IDX_PHOTO_DATA] = parser.getBytes();
						}
						break;
					case 3:
						tag = parser.getName();
						switch (tag)
						{
							case 2600:
								// When binaries were not requested, photos that arrived with bytes
								// move to the front. Pid and record are inserted at the same index
								// so both lists stay aligned.
								if (getBinaries == false && photo[IDX_PHOTO_DATA] != null)
								{
									dataList.insertElementAt(photo, 0);
									pidList.insertElementAt(photo[IDX_PHOTO_PID], 0);
								}
								else
								{
									dataList.addElement(photo);
									pidList.addElement(photo[IDX_PHOTO_PID]);
								}
								// get icon data to warmup the cache
								if (getBinaries == false && photo[IDX_PHOTO_DATA] == null && (string)photo[IDX_PHOTO_URL] != null)
								{
									object[] holder = new object[10];
									holder[0] = photo[IDX_PHOTO_URL];
									holder[2] = new Integer(ResolutionSkinData.Width_LISQ);
									holder[3] = new Integer(ResolutionSkinData.Height_LISQ);
									holder[4] = Boolean.TRUE;
									holder[5] = Boolean.TRUE;
									iconHash.put(iconKey, holder);
								}
								if (photo[IDX_PHOTO_DATA] != null)
								{
									photosFound++;
								}
								photo = new object[PHOTO_OBJECT_FULL_SIZE];
								photo[IDX_PHOTO_TYPE] = new Integer(PHOTO_OBJECT_TYPE_SHORT);
								length++;
								break;
							case 2589:
								if (parsed)
								{
									string[] pids_page = new string[pidList.size()];
									object[] data_page = new object[dataList.size()];
									pidList.CopyTo(pids_page);
									dataList.CopyTo(data_page);
									finalResult[IDX_PHOTOS_DATA] = data_page;
									finalResult[IDX_PHOTOS_PIDS] = pids_page;
									// Example: 12 announced and 12 photos with bytes keep the
									// checksum. 10 with bytes store 0 when binaries were
									// requested, so the next request does not match the stored
									// data and it is sent again.
									if (photosFound == total || !getBinaries)
									{
										finalResult[IDX_PHOTOS_CHECKSUM] = new Long(checkSum);
									}
									else
									{
										finalResult[IDX_PHOTOS_CHECKSUM] = new Long(0);
									}
								}
								else
								{
									finalResult = null;
								}
								saveCurrentPageAndReturnTicket(aQueryId, startIdx, count, ticket, finalResult, 0);
								pidList = null;
								dataList = null;
								break;
							default:
								break;
						}
						if (tag == parentTag)
							parsing = false;
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			return finalResult;
		}

		/// <summary>
		/// Defaults to expecting binaries, so any photo without bytes zeroes the checksum.
		/// </summary>
		private object[] parsePhotosResponse(WbxmlParser parser, string aQueryId, int aParentTag)
		{
			return parsePhotosResponse(parser, aQueryId, aParentTag, true);
		}

		/// <summary>
		/// Parser for each channel of the batched poll. It returns the four-slot result and never
		/// answers a ticket. Inside an owner element, a recent count above 0 queues that owner's
		/// photostream page for refresh. Thumbnails without bytes are requested from IconManager.
		/// </summary>
		private object[] parsePhotosResponse(WbxmlParser parser, string aQueryId, int aParentTag, bool getBinaries)
		{
			Vector pidList = new Vector();
			Vector dataList = new Vector();
			object[] finalResult = new object[4];
			int length = 0;
			int tag = -1;
			int cnt = 0;
			int total = 0;
			int photosFound = 0;
			object[] photo = new object[PHOTO_OBJECT_FULL_SIZE];
			photo[IDX_PHOTO_TYPE] = new Integer(PHOTO_OBJECT_TYPE_SHORT);
			long checkSum = 0;
			int parentTag = aParentTag;
			bool parsed = false;
			bool inOwner = false;
			bool parsing = true;
			while (parsing)
			{
				int eventType = parser.next();
				switch (eventType)
				{
					case 2:
						tag = parser.getName();

						if (parentTag < 0)
						{
							parentTag = tag;
						}

						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(parser.findAttributeValueString(7));
								break;

							case 6:
								AbstractManager.checkErrorCode(parser);
								break;

							case 2589:
								parsed = true;
								string number = parser.findAttributeValueString(530);
								if (number != null)
								{
									cnt = Integer.parseInt(number);
								}
								number = parser.findAttributeValueString(522);
								if (number != null)
								{
									total = Integer.parseInt(number);
								}
								cnt = (cnt == 0) ? total : cnt;
								finalResult[IDX_PHOTOS_TOTAL] = new Integer(cnt);
								if (aQueryId != null)
								{
									if (m_photosTotalHash == null)
									{
										m_photosTotalHash = new Hashtable();
									}
									m_photosTotalHash.put(aQueryId, new Integer(cnt));
								}
								break;
							case 2600:
								photo[IDX_PHOTO_IS_FAVORITE] = parser.findAttributeValueString(535);
								photo[IDX_PHOTO_PID] = parser.findAttributeValueString(528);
								break;
							case 2596:
								inOwner = true;
								photo[IDX_PHOTO_FROM_ID] = parser.findAttributeValueString(513);
								break;
							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2565:
								if (inOwner)
								{
									string recentCount = parser.getText();
									if (recentCount != null)
									{
										photo[IDX_PHOTO_RECENT_COUNT] = recentCount;
										// For example, owner "42" with recent count "3" queues
										// "42contact" once.
										if (Integer.parseInt(recentCount) > 0 && photo[IDX_PHOTO_FROM_ID] != null)
										{
											StringBuffer s = new StringBuffer();
											s.append(photo[IDX_PHOTO_FROM_ID]);
											s.append(DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID);
											if (m_albumsToRefresh.contains(s.ToString()) == false)
											{
												m_albumsToRefresh.addElement(s.ToString());
											}
										}
									}
								}
								break;
							case 2570:
								checkSum = Long.parseLong(parser.getText(), 16);
								break;
							case 2573:
								photo[IDX_PHOTO_COMMENT_COUNT] = new Integer(Integer.parseInt(parser.getText()));
								break;
							case 2577:
								// date is in posix number format - needs to be converted
								string t = parser.getText();
								if (t != null)
								{
									photo[IDX_PHOTO_UPLOADTIME] = Util.formatDate(new Date(Long.parseLong(t + "000")),false);
								}
								break;
							case 2578:
								photo[IDX_PHOTO_DESC] = parser.getText();
								break;
							case 2582:
								photo[IDX_PHOTO_SIG] = parser.findAttributeValueString(537);
								photo[IDX_PHOTO_URL] = parser.getText();
								break;
							case 2609:
								photo[IDX_PHOTO_TAGS] = parser.getText();
								break;
							case 2587:
								string commentable = parser.findAttributeValueString(534);
								photo[IDX_PHOTO_CAN_COMMENT] = new Integer(Integer.parseInt(commentable));
								break;
							case 2592:
								photo[IDX_PHOTO_NAME] = parser.getText();
								break;
							case 2612:
								photo[IDX_PHOTO_FROM] = parser.getText();
								break;
							default:
								break;
						}
						break;
					case 64:
						if (tag == 2582)
						{
							photo[IDX_PHOTO_DATA] = parser.getBytes();
						}
						break;
					case 3:
						tag = parser.getName();
						switch (tag)
						{
							case 2596:
								inOwner = false;
								break;
							case 2600:
								if (getBinaries == false && photo[IDX_PHOTO_DATA] != null)
								{
									dataList.insertElementAt(photo, 0);
									pidList.insertElementAt(photo[IDX_PHOTO_PID], 0);
								}
								else
								{
									dataList.addElement(photo);
									pidList.addElement(photo[IDX_PHOTO_PID]);
								}
								if (getBinaries == false && photo[IDX_PHOTO_DATA] == null && (string)photo[IDX_PHOTO_URL] != null)
								{
									IconManager.getImageHolder(
										(string)photo[IDX_PHOTO_URL],
										(string)photo[IDX_PHOTO_SIG],
										null,
										ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, false, true);
								}
								// count number of photos that have binaries
								if (photo[IDX_PHOTO_DATA] != null)
								{
									photosFound++;
								}
								photo = new object[PHOTO_OBJECT_FULL_SIZE];
								photo[IDX_PHOTO_TYPE] = new Integer(PHOTO_OBJECT_TYPE_SHORT);
								length++;
								break;
							default:
								break;
						}
						if (tag == parentTag)
						{
							parsing = false;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}

			if (parsed)
			{
				string[] pids_page = new string[pidList.size()];
				object[] data_page = new object[dataList.size()];
				pidList.CopyTo(pids_page);
				dataList.CopyTo(data_page);
				finalResult[IDX_PHOTOS_DATA] = data_page;
				finalResult[IDX_PHOTOS_PIDS] = pids_page;
				// Compared with the 522 value, e.g. 12 announced and 9 with bytes store 0.
				if (photosFound == total)
				{
					finalResult[IDX_PHOTOS_CHECKSUM] = new Long(checkSum);
				}
				else
				{
					// return 0 if some binaries are not found, want to keep trying
					finalResult[IDX_PHOTOS_CHECKSUM] = new Long(0);
				}
			}
			else
			{
				finalResult = null;
			}
			pidList = null;
			dataList = null;
			return finalResult;
		}

		/// <summary>
		/// Copies the first pid and photo of a freshly loaded first page into slot 0 of the
		/// matching channel and clears that channel's state. For the recent-contacts page it also
		/// records the photo as the last alerted one, which the pollers compare against. An empty
		/// page clears the channel's pids and data. Errors during the update are ignored.
		/// </summary>
		private void replacePCChannelPhoto(int startIdx, string aPageId, string[] pids, object[] bins)
		{
			int pc_idx = pageId2PCChannelIndex(aPageId, startIdx);
			if (pids != null)
			{
				if (pc_idx >= 0 && m_cachePCChannelData != null && m_cachePCChannelData[pc_idx] != null && pids.Length > 0)
				{
					object[] bin = (object[]) bins[0];
					try
					{
						if(((object[])m_cachePCChannelData[pc_idx])[FIRST_DATA] == null)
						{
							((object[])m_cachePCChannelData[pc_idx])[FIRST_DATA] = new object[1];
						}
						((object[])((object[])m_cachePCChannelData[pc_idx])[FIRST_DATA])[0] = bin;
						if(((object[])m_cachePCChannelData[pc_idx])[FIRST_PIDS] == null)
						{
							((object[])m_cachePCChannelData[pc_idx])[FIRST_PIDS] = new string[1];
						}
						((string[])((object[])m_cachePCChannelData[pc_idx])[FIRST_PIDS])[0] = pids[0];
						if (m_cachePCChannelStates != null)
						{
							m_cachePCChannelStates[pc_idx] = false;
						}
						if (aPageId.Equals(DYNAMIC_ALBUM_RECENT_CONTACTS_ID))
						{
							m_alertChannelPhotoObjs[IDX_ALERT_CONTACTS_PHOTOS] = bin;
						}
					}
					catch (System.Exception)
					{
					}
				}
				else if (pids.Length == 0 && pc_idx >= 0 && m_cachePCChannelData != null && m_cachePCChannelData[pc_idx] != null)
				{
					((object[]) m_cachePCChannelData[pc_idx])[FIRST_DATA] = null;
					((object[]) m_cachePCChannelData[pc_idx])[FIRST_PIDS] = null;
					if (aPageId.Equals(DYNAMIC_ALBUM_RECENT_CONTACTS_ID))
					{
						m_alertChannelPhotoObjs[IDX_ALERT_CONTACTS_PHOTOS] = null;
					}
				}
			}
		}

		/// <summary>
		/// Saves a loaded page and consumes any pending refresh for it. First-grid pages go to the
		/// first-page store with the save time, optionally updating the channel and the current
		/// page, and totals are persisted; false is returned only if that store fails. Deeper pages
		/// store m_cachedCurrentPage under prefix + page id + start, which is this page only when
		/// bSaveAsCurrentPage made it current.
		/// </summary>
		private bool savePhotosPageData(int startIdx, int count, long checksum, string aPageId, string[] pids, object[] bins, bool bSaveAsCurrentPage, bool bReplaceChannelPhoto)
		{
			string thePageId = aPageId;
			if (aPageId != null && !aPageId.Equals(""))
			{
				m_albumsToRefresh.removeElement(aPageId);
			}
			bool result = true;
			if (pids != null)
			{
				if (startIdx < FlickrPanel.MAX_PICS_ON_GRID)
				{
					if (bReplaceChannelPhoto)
					{
						replacePCChannelPhoto(startIdx, thePageId, pids, bins);
					}		
					string rmsCacheKey = RMS_KEY_FIRST_PAGES_PREFIX + thePageId;
					object[] cacheContentFirst = new object[FIRST_OBJECT_SIZE] {pids, bins, new Long(new Date().getTime())};
					if (StorageManager.storeCacheObject_NE(rmsCacheKey, cacheContentFirst, 1) == false)
					{
						result = false;
					}
					if (bSaveAsCurrentPage)
					{
						// PHOTOS_OBJECT_SIZE + 2 is 6, the cached-page layout.
						m_cachedCurrentPage = new object[PHOTOS_OBJECT_SIZE + 2] {thePageId, new Integer(startIdx), new Integer(count), pids, bins, new Long(new Date().getTime())};
					}		
					StorageManager.storeDataObject_NE(RMS_KEY_PHOTO_COUNTS, m_photosTotalHash, 0);
				}
				else
				{
					if (bSaveAsCurrentPage)
					{
						m_cachedCurrentPage = new object[PHOTOS_OBJECT_SIZE + 2] {thePageId, new Integer(startIdx), new Integer(count), pids, bins, new Long(new Date().getTime())};
					}
					StorageManager.storeCacheObject_NE(RMS_KEY_CACHED_PAGES_PREFIX + (thePageId) + (startIdx), m_cachedCurrentPage, 1);
				}
			}
			return result;
		}

		/// <summary>
		/// Walks a folder and recurses into subfolders, except names starting with "_" and
		/// "RallaLin". Each matching file is inserted as [modified time, path, size] so the list
		/// stays newest first. Security errors propagate; other errors quietly stop the walk of
		/// that folder.
		/// </summary>
		private void getDataOutOfFolder(Vector m_fileList, string folderName, string wildcard)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				FileConnection fc = null;
				string currentFileName = null;
				try
				{
					fc = (FileConnection) Connector.open(folderName, Connector.READ);
				}
				catch (System.Security.SecurityException se)
				{
					throw se;
				}
				catch (System.Exception)
				{
				}
				if (fc == null)
				{
					return;
				}
				Enumeration fileNames = null;
				try
				{
					bool enabledError = false;
					// With subfolder support the whole folder is listed and the wildcard is
					// applied below as a lowercase suffix test, such as ".jpg". Otherwise the
					// listing is filtered by the wildcard with hidden files excluded.
					if (PhoneConstants.PhotoFoldersSupportSubFolders || wildcard == null)
					{
						fileNames = fc.list();
					}
					else
					{
						fileNames = fc.list(wildcard, false);
					}
					if (fileNames == null)
					{
						return;
					}
					// The folder connection is closed before each entry is opened, so only one
					// connection is open at a time.
					if (fc != null)
					{
						fc.close();
						fc = null;
					}
					while (fileNames.hasMoreElements())
					{
						string fileName = (string) fileNames.nextElement();
						currentFileName = folderName + fileName;
						fc = (FileConnection) Connector.open(currentFileName, Connector.READ);
						long lastModifiedTime = 0;
						long fileSize = 0;
						bool isDirectory = fc.isDirectory();
						if (isDirectory == false)
						{
							lastModifiedTime = fc.lastModified();
							fileSize = fc.fileSize();
						}
						if (fc != null)
						{
							fc.close();
							fc = null;
						}
						if (isDirectory)
						{
							// Folders whose names start with "_", and the "RallaLin" folder, are not
							// searched.
							if (fileName.StartsWith("_") == false && fileName.Equals("RallaLin") == false)
							{
								getDataOutOfFolder(m_fileList, currentFileName, wildcard);
							}
							currentFileName = null;
						}
						else if (PhoneConstants.PhotoFoldersSupportSubFolders && wildcard != null && currentFileName.ToLower().EndsWith(wildcard) == false)
						{
							currentFileName = null;
						}
						if (currentFileName != null)
						{
							enabledError = false;
							object[] fileData = new object[GENERAL_OBJECT_SIZE + 1]
							{
								new Long(lastModifiedTime), currentFileName, new Long(fileSize)
							};
							int i;
							// enabledError serves as an "inserted" flag. A file modified at 200
							// goes before the first entry older than it, so [300, 100] becomes
							// [300, 200, 100]; if no entry is older, it is appended.
							for (i = 0; !enabledError && i < m_fileList.size(); i++)
							{
								if (lastModifiedTime > ((Long) ((object[])m_fileList.elementAt(i))[GENERAL_PID]).longValue())
								{
									m_fileList.insertElementAt(fileData, i);
									enabledError = true;
								}
							}
							if (enabledError == false)
							{
								m_fileList.addElement(fileData);
							}
						}
					}
				}
				catch (System.Security.SecurityException se)
				{
					throw se;
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Searches a folder tree for a file whose name contains imageName, using
		/// m_callsOfRecursiveFunctions as the depth and resetting the size bound only at depth 0.
		/// In each folder the first match smaller than the current bound is taken and the scan of
		/// that folder stops. Only the top-level call loads the chosen file and crops it around its
		/// center to at most resX by resY.
		/// </summary>
		public virtual Image getSmallestThumbFromFile(string folderName, string imageName, int resX, int resY)
		{
			Image image = null;
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				if (m_callsOfRecursiveFunctions == 0)
				{
					m_maxSize = long.MaxValue;
				}
				m_callsOfRecursiveFunctions++;
				FileConnection fc = null;
				string currentFileName = null;
				try
				{
					fc = (FileConnection) Connector.open(folderName, Connector.READ);
				}
				catch (System.Security.SecurityException se)
				{
					throw se;
				}
				catch (System.Exception)
				{
					m_callsOfRecursiveFunctions--;
					return image;
				}
				Enumeration fileNames = null;
				try
				{
					fileNames = fc.list("*", true);
					if (fileNames == null)
					{
						return image;
					}
					if (fc != null)
					{
						fc.close();
						fc = null;
					}
					while (fileNames.hasMoreElements())
					{
						string fileName = (string) fileNames.nextElement();
						currentFileName = folderName + fileName;
						long fileSize = long.MaxValue;
						fc = (FileConnection) Connector.open(currentFileName, Connector.READ);
						bool isDirectory = fc.isDirectory();
						if (isDirectory == false && fc.exists())
						{
							try {fileSize = fc.fileSize();}catch(System.IO.IOException){}
						}
						if (fc != null)
						{
							fc.close();
							fc = null;
						}
						if (isDirectory)
						{
							getSmallestThumbFromFile(currentFileName, imageName, resX, resY);
						}
						else if (fileName.IndexOf(imageName) != -1 && fileSize < m_maxSize)
						{
							m_smallestThumbNailName = currentFileName;
							m_maxSize = fileSize;
							break;
						}
					}
					if (m_smallestThumbNailName != null && m_callsOfRecursiveFunctions == 1)
					{
						FileConnection fh = null;
						InputStream imageInputStream = null;
						try
						{
							fh = (FileConnection) Connector.open(m_smallestThumbNailName);
							imageInputStream = null;
							if (fh != null)
							{
								imageInputStream = fh.openInputStream();
							}
							if (imageInputStream != null)
							{
								image = Image.createImage(imageInputStream);
								int imageHeight = image.getHeight();
								int imageWidth = image.getWidth();
								int startX = 0, startY = 0;
								// Center crop: a 160 by 120 image requested at 96 by 96 starts at
								// x 32, y 12 and keeps 96 by 96.
								if (imageHeight > resY)
								{
									startY = (imageHeight - resY) / 2;
									imageHeight = resY;
								}
								if (imageWidth > resX)
								{
									startX = (imageWidth - resX) / 2;
									imageWidth = resX;
								}
								image = Image.createImage(image, startX, startY, imageWidth, imageHeight, 0);	
							}
						}
						catch (System.IO.IOException)
						{
						}
						finally
						{
							if (imageInputStream != null)
							{
								try
								{
									imageInputStream.close();
								}
								catch (System.IO.IOException)
								{
								}
							}
							if (fh != null)
							{
								try
								{
									fh.close();
								}
								catch (System.IO.IOException)
								{
								}
							}
						}
					}
				}
				catch (System.Security.SecurityException se)
				{
					throw	se;
				}
				catch (System.Exception)
				{
				}
				finally
				{
					// Decrementing in finally keeps the depth right for the next top-level call
					// when an error ends this one.
					m_callsOfRecursiveFunctions--;
				}
			}
			return image;
		}

		/// <summary>
		/// True when the folder has an entry starting with fileName, or has a subfolder holding
		/// one. It is true without checks when local photos are unsupported, and false when the
		/// folder cannot be opened.
		/// </summary>
		private bool hasThumbNail(string folderName, string fileName)
		{
			bool found = true;
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				found = false;
				FileConnection fc = null;
				string currentFileName = null;
				try
				{
					fc = (FileConnection) Connector.open(folderName, Connector.READ);
				}
				catch (System.Security.SecurityException se)
				{
					throw se;
				}
				catch (System.Exception)
				{
					return false;
				}
				Enumeration fileNames = null;
				if (fc != null)
				{
					try
					{
						fileNames = fc.list("*", true);
						fc.close();
						fc = null;
						while (fileNames.hasMoreElements())
						{
							string fileName2 = (string) fileNames.nextElement();
							if (fileName2.StartsWith(fileName))
							{
								found = true;
								break;
							}
							currentFileName = folderName + fileName2;
							fc = (FileConnection) Connector.open(currentFileName, Connector.READ);
							if (fc != null)
							{
								bool isDirectory = fc.isDirectory();
								if (isDirectory)
								{
									Enumeration fileNames2 = fc.list((fileName) + "*", true);
 
									fc.close();
									fc = null;
									if (fileNames2.hasMoreElements())
									{
										found = true;
										break;
									}
								}
								else
								{
									fc.close();
									fc = null;
								}
							}
						}
					}
					catch (System.Exception)
					{
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Scans each folder from RallaLin.getPhotoFolders for jpg files and, when the
		/// thumbnail-pruning flag is set, keeps only those with a thumbnail. Names are stored
		/// newest first in memory and under RMS_KEY_LOCAL_PHOTO_NAMES; sizes are kept in memory
		/// only. Any error empties both lists and answers with status 1.
		/// </summary>
		private void _getLocalPhotoNames(Ticket aTicket)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				string[] wildcards = new string[1] { "*.jpg"};
				if (PhoneConstants.PhotoFoldersSupportSubFolders)
				{
					wildcards[0] = ".jpg";
				} //dont filter to allow include subfolders
				FileConnection fc = null;
				try
				{
					string[] photoFolders = RallaLin.getPhotoFolders();
					if (photoFolders == null)
					{
						// A null folder list answers with status 1 and leaves the caches as they
						// were.
						returnTicket(aTicket, 1, "Cannot find folder");
						return;
					}
					Vector nameListWithRecords = new Vector();
					for (int i = 0; i < photoFolders.Length; i++)
					{
						if (photoFolders[i] != null && photoFolders[i].Length != 0)
						{
							try
							{
								if (fc != null)
								{
									fc.close();
									fc = null;
								}
								fc = (FileConnection) Connector.open(photoFolders[i], Connector.READ);
							}
							catch (System.Security.SecurityException se)
							{
								throw se;
							}
							catch (System.Exception)
							{
								continue;
							}
							if (fc != null && fc.exists())
							{
								if (fc != null)
								{
									fc.close();
									fc = null;
								}
								// PhoneConstants.OverrideJPGWildcard replaces the wildcards unless
								// it is the text "null". "*.jpg,*.jpeg" splits at the commas into
								// two entries.
								if (PhoneConstants.OverrideJPGWildcard.Equals("null") == false)
								{
									int count = 0;
									for (int c = 0; c < PhoneConstants.OverrideJPGWildcard.Length; c++)
									{
										if (PhoneConstants.OverrideJPGWildcard[c] == ',')
										{
											count++;
										}
									}
									wildcards = new string[count + 1];
									int idx = 0, f;
									for (int c = 0; c < wildcards.Length; c++)
									{
										f = PhoneConstants.OverrideJPGWildcard.IndexOf(',', idx);
										f = (f != -1) ? f : PhoneConstants.OverrideJPGWildcard.Length;
										wildcards[c] = PhoneConstants.OverrideJPGWildcard.Substring(idx, f - idx);
										idx = f + 1;
									}
								}
								for (int j = 0; j < wildcards.Length; j++)
								{
									getDataOutOfFolder(nameListWithRecords, photoFolders[i], wildcards[j]);
								}
							}
						}
					}
					if (PhoneConstants.UseSymbianThumbs)
					{
						//prune out the ones that dont have a thumbnail
						int size = nameListWithRecords.size();
						string fileName = null;
						int lastSepIdx = 0;
						// Pruning runs backwards so that removing an entry does not shift entries
						// not yet checked. Thumbnails are looked for in the "_PAlbTN/" folder
						// beside each photo.
						for (int i = size - 1; i >= 0; i--)
						{
							fileName = (string) ((object[]) nameListWithRecords.elementAt(i))[GENERAL_DATA];
							lastSepIdx = fileName.LastIndexOf('/');
							if (hasThumbNail(fileName.Substring(0, lastSepIdx + 1) + "_PAlbTN/", fileName.Substring(lastSepIdx + 1)) == false)
							{
								nameListWithRecords.removeElementAt(i);
							}
						}
					}
					int numPhotos = nameListWithRecords.size();
					if (numPhotos > 0)
					{
						string[] tmpNames = new string[numPhotos];
						Long[] tmpSizes = new Long[numPhotos];
						for (int i = 0; i < numPhotos; i++)
						{
							tmpNames[i] = (string) ((object[]) nameListWithRecords.elementAt(i))[GENERAL_DATA];
							tmpSizes[i] = (Long) ((object[]) nameListWithRecords.elementAt(i))[GENERAL_OBJECT_SIZE];
						}
						nameListWithRecords = null;
						m_cacheLocalPhotoNames = tmpNames;
						m_localPhotoSizes = tmpSizes;
					}
					else
					{
						m_cacheLocalPhotoNames = new string[] { };
						m_localPhotoSizes = new Long[] { };
					}
					// Sizes are not persisted, so names loaded later from storage have no matching
					// sizes.
					StorageManager.storeDataObject_NE(RMS_KEY_LOCAL_PHOTO_NAMES, m_cacheLocalPhotoNames, 0);
					returnTicket(aTicket, 0, null);
				}
				catch (System.Exception)
				{
					m_cacheLocalPhotoNames = new string[]{};
					m_localPhotoSizes = new Long[] { };
					returnTicket(aTicket, 1,"F_E_3");
				}
				finally
				{
					if (fc != null)
					{
						try
						{
							fc.close();
						}
						catch (System.Exception)
						{
						}
						fc = null;
					}
				}
			}
		}

		/// <summary>
		/// For "/e/Images/a.jpg" it searches "/e/Images/_PAlbTN/" for a name containing "a.jpg".
		/// The depth counter is reset first, and any error yields null.
		/// </summary>
		private Image getThumbnailOfPhoto(string fotoName, int resX, int resY)
		{
			Image image = null;
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				int lastSepIdx = fotoName.LastIndexOf('/');
				m_callsOfRecursiveFunctions = 0;
				try
				{
					image = getSmallestThumbFromFile(fotoName.Substring(0, lastSepIdx + 1) + "_PAlbTN/", fotoName.Substring(lastSepIdx + 1), resX, resY);
				}
				catch (System.Exception)
				{
					image = null;
				}
			}
			return image;
		}

		/// <summary>
		/// Loads thumbnails, dates and sizes for one window of names. endIdx is the smaller of
		/// start + count and the list length, so 25 names with start 20 and count 10 load 5. Each
		/// success rewrites m_cacheLocalPhotos with the window arrays, and a failed thumbnail
		/// leaves its slot null. With no names the ticket is not answered.
		/// </summary>
		private void _processLocalPhotos(Ticket ticket, int startidx, int count, int resX, int resY, string[] localPhotoNames)
		{
			if (PhoneConstants.NoLocalPhotoSupport == false)
			{
				int photosToLoad = 0;
				object[] binaries = null;
				string[] names = null;
				string[] dates = null;
				long[] sizes = null;
				if (localPhotoNames != null && localPhotoNames.Length > 0)
				{
					int endIdx = startidx + count < localPhotoNames.Length ? startidx + count : localPhotoNames.Length;
					photosToLoad = endIdx - startidx;
					int binIdx = 0;
					ExifXtractor exifXtractor = new ExifXtractor();
					FileConnection fc = null;
					InputStream inputStream = null;
					binaries = new object[photosToLoad];
					names = new string[photosToLoad];
					dates = new string[photosToLoad];
					sizes = new long[photosToLoad];
					if (m_photosTotalHash == null)
					{
						m_photosTotalHash = new Hashtable();
					}
					// The local page total is set to the window size, not to the full name count.
					m_photosTotalHash.put(DYNAMIC_ALBUM_LOCAL_PHOTOS_ID, new Integer(photosToLoad));
					for (int i = startidx; i < endIdx; i++)
					{
						try
						{
							try
							{
								binaries[binIdx] = WMUtils.GetThumbNailFromFile(localPhotoNames[i], resX, resY);
								try
								{
									fc = (FileConnection) Connector.open(localPhotoNames[i]);
									dates[binIdx] = Util.formatDate(new Date(fc.lastModified()),true);
									sizes[binIdx] = fc.fileSize();
								}
								catch (System.Exception)
								{
								}
								finally
								{
									try
									{
										if (fc != null)
											fc.close();
									}
									catch (System.Exception)
									{
									}
									fc = null;
								}
								names[binIdx] = localPhotoNames[i];
								if (m_cacheLocalPhotos == null)
								{
									m_cacheLocalPhotos = new object[LOCAL_PHOTOS_OBJECT_SIZE];
									m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_COUNT] = new Integer(0);
								}
								// Slot 0 records the window start, which getLocalPhotos compares
								// with the next request.
								m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_COUNT] = new Integer(startidx);
								m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_PIDS] = names;
								m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_DATA] = binaries;
								m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_DATES] = dates;
								m_cacheLocalPhotos[IDX_LOCAL_PHOTOS_SIZES] = sizes;
							}
							catch (System.Exception)
							{
								binaries[binIdx] = null;
							}
						}
						finally
						{
							try
							{
								try
								{
									if (inputStream != null)
										inputStream.close();
								}
								catch (System.Exception)
								{
								}
							}
							finally
							{
								inputStream = null;
							}
							try
							{
								try
								{
									if (fc != null)
										fc.close();
								}
								catch (System.Exception)
								{
								}
							}
							finally
							{
								fc = null;
							}
						}
						binIdx++;
					}
					returnTicket(ticket, 0, null);
				}
			}
		}

		/// <summary>
		/// One-based page number from a start index. With 10 per page, start 0 or 9 gives 1, start
		/// 10 gives ceil(11/10) = 2, and start 20 gives 3.
		/// </summary>
		private int getPageIndexFromPhotoIndex(int aStartIdx, int aCountPerPage)
		{
			int pageIndex = 1;
			if ((aStartIdx + 1) > aCountPerPage)
			{
				pageIndex = (int) System.Math.Ceiling((double)(aStartIdx + 1) / (double)aCountPerPage);
			}
			return pageIndex;
		}

		/// <summary>
		/// Returns 0 for pages with no known total.
		/// </summary>
		public virtual Integer getPhotosTotal(string aPageId)
		{
			if (m_photosTotalHash != null && m_photosTotalHash.containsKey(aPageId))
			{
				return (Integer) m_photosTotalHash.get(aPageId);
			}
			return new Integer(0);
		}

		public virtual void addToRecentSearchesList(string searchText)
		{
			DropDownControl2.addStringToDicts(searchText, 2);
		}

		/// <summary>
		/// Forces the next poll and deletes the store under RMS_KEY_PC_CHANNEL_CHECKSUMS; the
		/// stored channel data itself is kept.
		/// </summary>
		public override void serverRequestedRefresh()
		{
			m_forceCheckforPCChanges = true;
			com.yahoo.go.util.StorageManager.deleteCacheObject_NE(RMS_KEY_PC_CHANNEL_CHECKSUMS);
		}

		/// <summary>
		/// Runs the jobs that make their own HTTP calls: full-screen images, all photo pages, local
		/// names, local thumbnails, uploads and the batched channel poll. Other ids fall through
		/// without an answer here.
		/// </summary>
		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
		{
			int id = job;
			switch (id)
			{
				case METHOD_GET_FULL_SCREEN_PHOTO:
					_getFullScreenPhotoPERFORM(ticket, (string)params_Renamed[0], (string)params_Renamed[1], (string)params_Renamed[2], http);
					break;
				case METHOD_GET_ALBUM_PHOTOS:
				case METHOD_GET_PHOTOS:
				case METHOD_GET_RECENT_CONTACTS_PHOTOS:
				case METHOD_GET_LATEST_PHOTOS:
				case METHOD_GET_INTERESTING_PHOTOS:
				case METHOD_GET_FAVORITE_PHOTOS:
					_getPhotos(ticket, serializer, parser, job, (string)params_Renamed[0], (string)params_Renamed[1], (string)params_Renamed[2], (string)params_Renamed[3], (string)params_Renamed[4], ((Integer)params_Renamed[5]).intValue(), ((Integer)params_Renamed[6]).intValue(), ((Integer)params_Renamed[7]).intValue(), ((Integer)params_Renamed[8]).intValue(), ((Integer)params_Renamed[9]).intValue(), ((Boolean)params_Renamed[10]).booleanValue(), http);
					break;
				case METHOD_GET_LOCAL_PHOTO_NAMES:
					_getLocalPhotoNames(ticket);
					break;
				case METHOD_GET_LOCAL_PHOTOS:
					_processLocalPhotos(ticket, ((Integer)params_Renamed[0]).intValue(), ((Integer)params_Renamed[1]).intValue(), ((Integer)params_Renamed[2]).intValue(), ((Integer)params_Renamed[3]).intValue(), (string[]) params_Renamed[4]);
					break;
				case METHOD_METHOD_UPLOAD_PHOTO:
					_uploadPhoto(ticket, serializer, parser, (string) params_Renamed[0], (string) params_Renamed[1], http);
					break;
				case METHOD_GET_WIDGET_CENTER_DATA:
					_getWidgetCenterData(ticket, serializer, parser, ((Integer)params_Renamed[0]).intValue(), ((Integer)params_Renamed[1]).intValue(), ((Integer)params_Renamed[2]).intValue(), ((Integer)params_Renamed[3]).intValue(), ((Integer)params_Renamed[4]).intValue(), http);
					break;
			}
		}		

		/// <summary>
		/// Turns stored search data [query text, checksum, ..., item vector] into photo records,
		/// where each item is [property pairs, thumbnail url, signature]. It returns null for null
		/// data, for a null checksum or item list, or for any item without pairs. Pids come only
		/// from "photoId" pairs, so an item without one adds a photo but no pid. The result becomes
		/// the current "search" page starting at 1, with the pid count as its total.
		/// </summary>
		internal virtual object[] parseReferenceForSEARCHRESULTS(object[] data)
		{
			if(data == null)
			{
				return null;
			}
			
			string searchQueryText = "";
			
			searchQueryText = (string) data[0];
			if(searchQueryText == null)
			{
				searchQueryText = "";
			}
			Long checkSum = (Long) data[1];
			if(checkSum == null)
			{       
				return null;
			}
			Vector itemList = (Vector) data[3];
			if(itemList == null ) {
				return null;
			}
			Vector selectedPhotos = new Vector(itemList.size());
			Vector pids = new Vector(itemList.size());
			Enumeration e = itemList.elements();
			while(e.hasMoreElements())
			{
				object[] item = (object[]) e.nextElement();
				string thumbnailURL = (string) item[1];
				string imageSig = (string) item[2];
				object[] photo = new object[15] 
				{null, null, null, null, null, null, null, null, null, null, null, null, null, null, new Integer(PHOTO_OBJECT_TYPE_SHORT)};
				if(thumbnailURL != null)
				{
					photo[IDX_PHOTO_URL] = thumbnailURL;
					photo[IDX_PHOTO_SIG] = imageSig;
					// Thumbnail bytes are taken from the icon cache when present there.
					photo[IDX_PHOTO_DATA] = IconManager.checkForCachedImageData(new AbstractManager.ImageItem1(thumbnailURL), true, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true);
				}
				Vector ypixPropertyValuePairs = (Vector) item[0];
				if (ypixPropertyValuePairs == null || ypixPropertyValuePairs.size() == 0) 
				{
					return null;
				}
				Enumeration f = ypixPropertyValuePairs.elements();
				while(f.hasMoreElements()) 
				{
					string[] ypixPropertyValuePair = (string[]) f.nextElement();							
					string name = ypixPropertyValuePair[0];
					string value = ypixPropertyValuePair[1];
					if("owner".Equals(name)) 
					{
						photo[IDX_PHOTO_FROM_ID] = value;
					}
					else if("username".Equals(name))
					{
						photo[IDX_PHOTO_FROM]=value;
					}
					else if("photoId".Equals(name))
					{
						pids.addElement(value);
					}
				}
				selectedPhotos.addElement(photo);
			}
			object[] selectedResults = new object[selectedPhotos.size()];
			selectedPhotos.CopyTo(selectedResults);
			string[] selectedPIDs = new string[pids.size()];
			pids.CopyTo(selectedPIDs);
			// The page is stored with a null timestamp.
			m_cachedCurrentPage = new object[PHOTOS_OBJECT_SIZE +2] {
						SEARCH_PAGEID, new Integer(1), new Integer(selectedPIDs.Length),
						selectedPIDs, selectedResults, null};
			m_photosTotalHash.put(SEARCH_PAGEID, new Integer(selectedPIDs.Length));
			return new object[] { searchQueryText, selectedPIDs };
		}

		/// <summary>
		/// Opens a query element with attributes for the id counter, the timestamp and the query
		/// type; the caller writes the closing tag. The counter is post-incremented, so each query
		/// in one request gets a new value.
		/// </summary>
		public override void startQuery(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(2560);
			serializer.attribute(513, "" + id++);
			serializer.attribute(517, timestamp);
			serializer.attribute(512, type);
		}

		/// <summary>
		/// Opens a command element with its type; the caller closes it after writing the command's
		/// fields.
		/// </summary>
		public override void startCommand(int type, WbxmlSerializer serializer)
		{
			serializer.startTag(2563);
			serializer.attribute(512, type);
		}

		/// <summary>
		/// Builds the request body for jobs that go through the shared service path. An unknown job
		/// id returns null.
		/// </summary>
		public override byte[] addServiceRequest(Ticket job)
		{
			object[] params_Renamed = job.jobParams;
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(os, "UTF-8");
			switch (job.jobID)
			{
				case METHOD_GETALLALBUMS:
					_addServiceRequestGetAllAlbums(job, serializer, (string) params_Renamed[0]);
					break;
				case METHOD_GETPHOTODETAILS:
					_addServiceRequestGetPhotoDetails(job, serializer, (string) params_Renamed[0], (string) params_Renamed[1], ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue(), ((Boolean) params_Renamed[5]).booleanValue());
					break;
				case METHOD_ADD_TO_FAVORITES:
					_addServiceRequestAddToFavorites(job, serializer, (string[]) params_Renamed[0]);
					break;
				case METHOD_GET_COMMENTS:
					_addServiceRequestGetComments(job, serializer, (string) params_Renamed[0]);
					break;
				case METHOD_CREATE_COMMENT:
					_addServiceRequestCreateComment(job, serializer, (string) params_Renamed[0], (string) params_Renamed[1]);
					break;
				case METHOD_DELETE_COMMENT:
					_addServiceRequestDeleteComment(job, serializer, (string) params_Renamed[0]);
					break;
				case METHOD_METHOD_INSERT_PHOTO:
					_addServiceRequestInsertPhoto(job, serializer, (string) params_Renamed[0], (string) params_Renamed[1], (string) params_Renamed[2], (string) params_Renamed[3], (string) params_Renamed[4], ((Integer) params_Renamed[5]).intValue(), ((Integer) params_Renamed[6]).intValue());
					break;
				case METHOD_DELETE_PHOTOS:	
					_addServiceRequestDeletePhotos(job, serializer, (string[]) params_Renamed[0]);
					break;
				case METHOD_GET_USER_STATUS:
					_addServiceRequestGetUserStatus(job, serializer);
					break;
				case METHOD_ENABLE_ACCOUNT:
					_addServiceRequestEnableAccount(job, serializer, (string) params_Renamed[0], ((Boolean) params_Renamed[1]).booleanValue());
					break;
				case METHOD_FIND_USER:
					_addServiceRequestFindUser(job, serializer, (string) params_Renamed[0]);
					break;
				case METHOD_SEND_INVITATION:
					_addServiceRequestSendInivitation(job, serializer, (Vector) params_Renamed[0], (string) params_Renamed[1], (string) params_Renamed[2], (string) params_Renamed[3]);
					break;
				case METHOD_GET_CONTACTS:
					_addServiceRequestGetContacts(job, serializer);
					break;
				case METHOD_GET_RECENT_ACTIVITY:
					_addServiceRequestGetRecentActivity(job, serializer, (string) params_Renamed[0], (string) params_Renamed[1], ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue(), ((Integer) params_Renamed[5]).intValue(), ((Integer) params_Renamed[6]).intValue(), ((Integer) params_Renamed[7]).intValue(), ((Boolean) params_Renamed[8]).booleanValue());
					break;
				case METHOD_GET_WIDGET_CENTER_DATA:
					_addServiceRequestGetWidgetCenterData(job, serializer, ((Integer) params_Renamed[0]).intValue(), ((Integer) params_Renamed[1]).intValue(), ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue());
					break;
				default:
					serializer = null;
					return null;
			}
			serializer.flush();
			return os.toByteArray();
		}

		/// <summary>
		/// Routes a reply to its handler by job id. A null ticket is ignored, and a null reply
		/// answers the ticket with status 3.
		/// </summary>
		public override void processServiceResponse(Ticket job, string version, InputStream response)
		{
			if (job == null)
			{
				return;
			}
			if (response == null)
			{
				returnTicket(job, 3, null);
				return;
			}
			object[] params_Renamed = job.jobParams;
			WbxmlParser parser = new WbxmlParser();
			parser.setInput(response, "UTF-8");
			switch (job.jobID)
			{
				case METHOD_GETALLALBUMS:
					_processServiceRequestGetAllAlbums(job, parser, (string) params_Renamed[0]);
					break;
				case METHOD_GETPHOTODETAILS:
					_processServiceRequestGetPhotoDetails(job, parser, (string) params_Renamed[0], (string) params_Renamed[1], ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue(), ((Boolean) params_Renamed[5]).booleanValue());
					break;
				case METHOD_ADD_TO_FAVORITES:
					_processServiceRequestAddToFavorites(job, parser, (string[]) params_Renamed[0]);
					break;
				case METHOD_GET_COMMENTS:
					_processServiceRequestGetComments(job, parser, (string) params_Renamed[0]);
					break;
				case METHOD_CREATE_COMMENT:
					__processServiceRequestCreateComment(job, parser, (string) params_Renamed[0], (string) params_Renamed[1]);
					break;
				case METHOD_DELETE_COMMENT:
					_processServiceRequestDeleteComment(job, parser);
					break;
				case METHOD_METHOD_INSERT_PHOTO:
					_processServiceRequestInsertPhoto(job, parser, (string) params_Renamed[0], (string) params_Renamed[1], (string) params_Renamed[2], (string) params_Renamed[3], (string) params_Renamed[4], ((Integer) params_Renamed[5]).intValue(), ((Integer) params_Renamed[6]).intValue());
					break;
				case METHOD_DELETE_PHOTOS:
					_processServiceRequestDeletePhotos(job, parser, (string[]) params_Renamed[0]);
					break;
				case METHOD_GET_USER_STATUS:
					_processServiceRequestUserStatus(job, parser);
					break;
				case METHOD_ENABLE_ACCOUNT:
					_processServiceRequestEnableAccount(job, parser, (string) params_Renamed[0], ((Boolean) params_Renamed[1]).booleanValue());
					break;
				case METHOD_FIND_USER:
					_processServiceRequestFindUser(job, parser, (string) params_Renamed[0]);
					break;
				case METHOD_GET_CONTACTS:
					_processServiceRequestGetContacts(job, parser);
					break;
				case METHOD_SEND_INVITATION:
					_processServiceRequestSendInvitation(job, parser, (Vector) params_Renamed[0], (string) params_Renamed[1], (string) params_Renamed[2], (string) params_Renamed[3]);
					break;
				case METHOD_GET_RECENT_ACTIVITY:
					_processServiceRequestRecentActivity(job, parser, (string) params_Renamed[0], (string) params_Renamed[1], ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue(), ((Integer) params_Renamed[5]).intValue(), ((Integer) params_Renamed[6]).intValue(), ((Integer) params_Renamed[7]).intValue(), ((Boolean) params_Renamed[8]).booleanValue());
					break;
				case METHOD_GET_WIDGET_CENTER_DATA:
					_processServiceRequestGetWidgetCenterData(job, parser, ((Integer) params_Renamed[0]).intValue(), ((Integer) params_Renamed[1]).intValue(), ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue());
					break;
			}
		}		

		/// <summary>
		/// Writes query 512 around a 2562 block holding one 556 command per photo id. The two final
		/// endTags close the block and then the query.
		/// </summary>
		private void _addServiceRequestAddToFavorites(Ticket job, WbxmlSerializer serviceSerializer, string[] photoIDs)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			int len = photoIDs.Length;
			for (int i = 0; i < len; ++i)
			{
				string photoID = photoIDs[i];
				startCommand(556, serviceSerializer);
				serviceSerializer.stringTag(2601, photoID);
				serviceSerializer.endTag();
			}
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Single query 535 carrying the photo id.
		/// </summary>
		private void _addServiceRequestGetComments(Ticket job, WbxmlSerializer serviceSerializer, string aPhotoID)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(535, serviceSerializer);
			serviceSerializer.stringTag(2601, aPhotoID);
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// The three endTags close the command, the 2562 block and the query, in that order.
		/// </summary>
		private void _addServiceRequestCreateComment(Ticket job, WbxmlSerializer serviceSerializer, string photoId, string comment)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			startCommand(526, serviceSerializer);
			serviceSerializer.stringTag(2601, photoId);
			serviceSerializer.stringTag(2572, comment);
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		private void _addServiceRequestDeleteComment(Ticket job, WbxmlSerializer serviceSerializer, string commentID)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			startCommand(529, serviceSerializer);
			serviceSerializer.stringTag(2581, commentID);
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// The owner id is sent only for other users; own albums are requested without it.
		/// </summary>
		private void _addServiceRequestGetAllAlbums(Ticket job, WbxmlSerializer serviceSerializer, string ownerID)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(544, serviceSerializer);
			serviceSerializer.emptyTag(2578);
			if (isMyOwnerId(ownerID) == false)
			{
				serviceSerializer.stringTag(2597, ownerID);
			}
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Photo-details query 538 with count 0 and page 1, asking for inline image bytes only when
		/// getImage is set.
		/// </summary>
		private void _addServiceRequestGetPhotoDetails(Ticket job, WbxmlSerializer serviceSerializer, string albumID, string photoID, int resX, int resY, int resColor, bool getImage)
		{
			serviceSerializer.startDocument("UTF-8", null);
			generateGetPhotosQuery(serviceSerializer, 538, photoID, null, null, null, null, null, 0, resX, resY, resColor, 0, 1, null, getImage);
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Sends the server id from tempIdToBinaryId in place of the local id. Privacy bits map to
		/// tags: public gives 2587 "1" (else "0"), friends gives 2586 "1", family gives 2585 "1".
		/// Privacy 5 writes 2587 "1" and 2586 "1".
		/// </summary>
		private void _addServiceRequestInsertPhoto(Ticket job, WbxmlSerializer serviceSerializer, string photoId, string albumId, string photoName, string description, string tags, int position, int privacy)
		{
			if (tempIdToBinaryId == null || tempIdToBinaryId.containsKey(photoId) == false)
			{
				returnTicket(job, 12, "FM_1");
				return;
			}
			string resultIdStr = tempIdToBinaryId.get(photoId).ToString();
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			startCommand(542, serviceSerializer);
			serviceSerializer.stringTag(2601, resultIdStr);
			serviceSerializer.stringTag(2567, albumId);
			serviceSerializer.stringTag(2592, photoName);
			serviceSerializer.stringTag(2578, description);
			serviceSerializer.stringTag(2609, tags);
			serviceSerializer.stringTag(2603, (string)String.valueOf(position));
			if ((privacy & PRIVACY_PUBLIC) == PRIVACY_PUBLIC)
			{
				serviceSerializer.stringTag(2587, "1");
			}
			else
			{
				serviceSerializer.stringTag(2587, "0");
			}
			if ((privacy & PRIVACY_FRIENDS) == PRIVACY_FRIENDS)
			{
				serviceSerializer.stringTag(2586, "1");
			}
			if ((privacy & PRIVACY_FAMILY) == PRIVACY_FAMILY)
			{
				serviceSerializer.stringTag(2585, "1");
			}
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Drains the reply for errors and notifications, records the file as uploaded, and queues
		/// the target album for refresh before answering. With no album, the photostream is queued.
		/// </summary>
		private void _processServiceRequestInsertPhoto(Ticket job, WbxmlParser serviceParser, string photoId, string albumId, string photoName, string description, string tags, int position, int privacy)
		{
			int tag = -1;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							default:
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			string localBinaryId = getLocalBinaryId(photoId);
			addPhotoToUploadedList(localBinaryId);
			if (albumId == null)
			{
				albumId = DYNAMIC_ALBUM_PHOTOSTREAM_ID;
			}
			if (m_albumsToRefresh.contains(albumId) == false)
			{
				m_albumsToRefresh.addElement(albumId);
			}
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// One 530 command per photo id inside the 2562 block.
		/// </summary>
		private void _addServiceRequestDeletePhotos(Ticket job, WbxmlSerializer serviceSerializer, string[] photoIDs)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			int len = photoIDs.Length;
			for (int i = 0; i < len; ++i)
			{
				string photoID = photoIDs[i];
				startCommand(530, serviceSerializer);
				serviceSerializer.stringTag(2601, photoID);
				serviceSerializer.endTag();
			}
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// One 543 command per address, each repeating the message and the family and friend flags.
		/// ContactsManager turns each vector element into an address and a display name.
		/// </summary>
		private void _addServiceRequestSendInivitation(Ticket job, WbxmlSerializer serviceSerializer, Vector emailVec, string message, string isFamily, string isFriend)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			for (int i = 0, len = emailVec.size(); i < len; i++)
			{
				startCommand(543, serviceSerializer);
				// extract the email
				serviceSerializer.stringTag(2610, ContactsManager.getMailAddress(emailVec.elementAt(i)));
				serviceSerializer.stringTag(2611, ContactsManager.getFormmattedName(emailVec.elementAt(i)));
				serviceSerializer.stringTag(2590, message);
				serviceSerializer.stringTag(2585, isFamily);
				serviceSerializer.stringTag(2586, isFriend);
				serviceSerializer.endTag();
			}
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Query 531 with no body; _addServiceRequestFindUser sends the same query with a username.
		/// </summary>
		private void _addServiceRequestGetUserStatus(Ticket job, WbxmlSerializer serviceSerializer)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(531, serviceSerializer);
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		private void _addServiceRequestFindUser(Ticket job, WbxmlSerializer serviceSerializer, string username)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(531, serviceSerializer);
			serviceSerializer.stringTag(2612, username);
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		private void _addServiceRequestEnableAccount(Ticket job, WbxmlSerializer serviceSerializer, string username, bool autoSignUp)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(512, serviceSerializer);
			serviceSerializer.startTag(2562);
			startCommand(552, serviceSerializer);
			serviceSerializer.stringTag(2612, username);
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		private void _addServiceRequestGetContacts(Ticket job, WbxmlSerializer serviceSerializer)
		{
			serviceSerializer.startDocument("UTF-8", null);
			startQuery(545, serviceSerializer);
			serviceSerializer.endTag();
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Photo activity uses query 553 with the filter, and comment activity uses 554 without
		/// one; any other type sends query 0.
		/// </summary>
		private void _addServiceRequestGetRecentActivity(Ticket job, WbxmlSerializer serviceSerializer, string aPageId, string aFilter, int anActivityType, int startIdx, int count, int resX, int resY, int resColor, bool getBinaries)
		{
			int pageIndex = getPageIndexFromPhotoIndex(startIdx, count);
			int requestName = 0;
			if (anActivityType == ACTIVITY_TYPE_PHOTOS)
			{
				requestName = 553;
			}
			else if (anActivityType == ACTIVITY_TYPE_COMMENTS)
			{
				requestName = 554;
			}
			serviceSerializer.startDocument("UTF-8", null);
			generateGetPhotosQuery2(serviceSerializer, requestName, null, null, null, null, null, anActivityType == ACTIVITY_TYPE_PHOTOS ? aFilter : null, count, resX, resY, resColor, 0, pageIndex, null, getBinaries);
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Builds one document with a query per channel, each carrying the stored checksum from
		/// getWidgetCenterChecksum. With both login bits set it adds photostream, contacts photos,
		/// activity with the stored interval, comment activity, favorites, contacts and albums. The
		/// interesting-photos query is always sent.
		/// </summary>
		private void _addServiceRequestGetWidgetCenterData(Ticket job, WbxmlSerializer serviceSerializer, int startIdx, int count, int resX, int resY, int resColor)
		{
			int pageIndex = getPageIndexFromPhotoIndex(startIdx, count);
			object cache = null;
			serviceSerializer.startDocument("UTF-8", null);
			if ((m_userStatusState & USER_STATUS_LOGGED_IN_YAHOO_FLICKR) == USER_STATUS_LOGGED_IN_YAHOO_FLICKR)
			{
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_PHOTOSTREAM);
				generateGetPhotosQuery(serviceSerializer, 539, null, DYNAMIC_ALBUM_PHOTOSTREAM_ID, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_CONTACTSPHOTOS);
				generateGetPhotosQuery(serviceSerializer, 536, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_RECENTACTIVITY);
				generateGetPhotosQuery(serviceSerializer, 553, null, null, null, null, null, getActivityInterval(), count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY);
				generateGetPhotosQuery(serviceSerializer, 554, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_FAVORITES);
				generateGetPhotosQuery(serviceSerializer, 555, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_CONTACTS);
				startQuery(545, serviceSerializer);
				if (cache != null)
				{
					serviceSerializer.stringTag(2570, Long.ToString(((Long) cache).longValue(), 16));
				}
				serviceSerializer.endTag();
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_ALBUMS);
				startQuery(544, serviceSerializer);
				if (cache != null)
				{
					serviceSerializer.stringTag(2570, Long.ToString(((Long) cache).longValue(), 16));
				}
				serviceSerializer.emptyTag(2578);
				serviceSerializer.endTag();
			}
			cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_INTERESTINGPHOTOS);
			generateGetPhotosQuery(serviceSerializer, 537, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
			serviceSerializer.endDocument();
		}

		/// <summary>
		/// Only checks errors and notifications. No cached photo is updated, so favorite flags
		/// change on the next fetch.
		/// </summary>
		private void _processServiceRequestAddToFavorites(Ticket job, WbxmlParser serviceParser, string[] photoIDs)
		{
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						switch (serviceParser.getName())
						{
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Collects comments until the stream ends and replaces the single cached [photo id,
		/// comments] pair that getComments reads.
		/// </summary>
		private void _processServiceRequestGetComments(Ticket job, WbxmlParser serviceParser, string photoID)
		{
			Vector comments = new Vector();
			object[] comment = new object[COMMENT_OBJECT_SIZE];
			int tag = -1;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							case 2572:
								comment[IDX_COMMENT_ID] = serviceParser.findAttributeValueString(513);
								comment[IDX_COMMENT_AUTHORID] = serviceParser.findAttributeValueString(519);
								comment[IDX_COMMENT_AUTHORNAME] = serviceParser.findAttributeValueString(520);
								comment[IDX_COMMENT_CREATED] = Util.formatDate(new Date(Long.parseLong(serviceParser.findAttributeValueString(523) + "000")),false);
								break;
							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2572:
								comment[IDX_COMMENT_TEXT] = serviceParser.getText();
								break;
							default:
								break;
						}
						break;
					case 3:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 2572:
								comments.addElement(comment);
								comment = new object[COMMENT_OBJECT_SIZE];
								break;
							default:
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			object[] tmpComments = new object[comments.size()];
			comments.CopyTo(tmpComments);
			comments = null;
			object[] dataContainer = new object[2] { photoID, tmpComments};
			StorageManager.storeCacheObject_NE(RMS_KEY_COMMENT_LIST, dataContainer, 1);
			dataContainer = null;
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Drains the reply for errors and notifications only.
		/// </summary>
		private void __processServiceRequestCreateComment(Ticket job, WbxmlParser serviceParser, string photoId, string comment)
		{
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						int tag = serviceParser.getName();
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							default:
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Drains the reply for errors and notifications only.
		/// </summary>
		private void _processServiceRequestDeleteComment(Ticket job, WbxmlParser serviceParser)
		{
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						int tag = serviceParser.getName();
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							default:
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Drains the reply; cache cleanup for deleted photos is done by deletePhotos when the job
		/// is queued.
		/// </summary>
		private void _processServiceRequestDeletePhotos(Ticket job, WbxmlParser serviceParser, string[] photoIDs)
		{
			int tag = -1;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							default:
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Reads suggestions only inside a 2589 element whose 512 attribute is "suggestions". A
		/// 2612 element marked "username" fills the first slot. Other 2612 texts fill slot 1, then
		/// slot 2, and any later text overwrites slot 2. Returns null when no such element arrives.
		/// </summary>
		private string[] parseFindUserResponse(WbxmlParser parser, int aParentTag)
		{
			string[] r = null;
			int tag = -1, type = 1;
			bool inAccountSuggestion = false, is_FINDUSER = false;
			int parentTag = aParentTag;
			bool parsing = true;
			while (parsing)
			{
				int eventType = parser.next();
				switch (eventType)
				{
					case 2:
						tag = parser.getName();

						if (parentTag < 0)
						{
							parentTag = tag;
						}
						switch (tag)
						{
							case 1:
								AbstractManager.processNotificationData(parser.findAttributeValueString(7));
								break;

							case 6:
								AbstractManager.checkErrorCode(parser);
								break;

							case 2589:
								string type1 = parser.findAttributeValueString(512);
								if ("suggestions".Equals(type1) == false)
								{
									break;
								}
								is_FINDUSER = true;
								r = new string[USERNAME_SUGGESTIONS_OBJECT_SIZE];
								break;

							case 2612:
								if (is_FINDUSER == false)
								{
									break;
								}
								string type2 = parser.findAttributeValueString(512);
								if ("username".Equals(type2))
								{
									inAccountSuggestion = true;
								}
								else
								{
									inAccountSuggestion = false;
								}
								break;

							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2612:
								if (is_FINDUSER == false)
								{
									break;
								}
								if (inAccountSuggestion == true)
								{
									r[IDX_USERNAME_SUGGESTIONS_YAHOO_USERNAME] = parser.getText();
								}
								else
								{
									if (type == 1)
									{
										type = 2;
										r[IDX_USERNAME_SUGGESTIONS_SUGGESTION1] = parser.getText();
									}
									else
									{
										r[IDX_USERNAME_SUGGESTIONS_SUGGESTION2] = parser.getText();
									}
								}
								break;

							default:
								break;
						}
						break;
					case 3:
						tag = parser.getName();
						switch (tag)
						{
							case 2589:
								if (is_FINDUSER == true)
								{
									is_FINDUSER = false;
								}
								break;
							default:
								break;
						}
						if (tag == parentTag)
							parsing = false;
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			return r;
		}

		/// <summary>
		/// A status reply with a user id counts as having an account.
		/// </summary>
		private void _processServiceRequestUserStatus(Ticket aJob, WbxmlParser serviceParser)
		{
			string userId = parseUserStatusResponse(aJob, serviceParser, -1);
			saveUserStatus(userId != null, userId);
			returnTicket(aJob, 0, null);
		}

		/// <summary>
		/// Returns the 521 attribute of the last 2574 element, or null. The 2612 text is read and
		/// dropped.
		/// </summary>
		private string parseUserStatusResponse(Ticket aJob, WbxmlParser serviceParser, int aParentTag)
		{
			int tag = -1;
			string userId = null;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;

							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;

							case 2574:
								userId = serviceParser.findAttributeValueString(521);
								break;

							default:
								break;
						}

						break;
					case 4:
						switch (tag)
						{
							case 2612:
								serviceParser.getText();
								break;
							default:
								break;
						}

						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			return userId;
		}

		/// <summary>
		/// After draining the reply, stores the username passed in as the user id.
		/// </summary>
		private void _processServiceRequestEnableAccount(Ticket job, WbxmlParser serviceParser, string username, bool autoSignup)
		{
			int tag = -1;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							default:
								break;
						}

						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			saveUserStatus(true, username);
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Replaces the stored suggestions, even with null.
		/// </summary>
		private void _processServiceRequestFindUser(Ticket aJob, WbxmlParser serviceParser, string username)
		{
			string[] r = parseFindUserResponse(serviceParser, -1);
			m_tmpUsernameSuggestionsFromServer = r;
			returnTicket(aJob, 0, null);
		}

		/// <summary>
		/// Stores slot 0 of the parse result in the protected contacts slot; the parser has already
		/// replaced m_contactList.
		/// </summary>
		private void _processServiceRequestGetContacts(Ticket job, WbxmlParser serviceParser)
		{
			object[] tmp = parseGetContactsResponse(serviceParser, -1);
			StorageManager.storeProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO, tmp[0]);
			returnTicket(job, 0, null);
		}

		private void _processServiceRequestSendInvitation(Ticket job, WbxmlParser serviceParser, Vector emailVec, string message, string isFamily, string isFriend)
		{
			int tag = -1;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							default:
								break;
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Parses, saves with totals, and answers with no data, so getRecentActivity reads the
		/// stored copy on its next call.
		/// </summary>
		private void _processServiceRequestRecentActivity(Ticket job, WbxmlParser serviceParser, string aPageId, string aFilter, int anActivityType, int startIdx, int count, int resX, int resY, int resColor, bool getBinaries)
		{
			object[] results = parseGetPhotosRecentActivityResponse(serviceParser, aPageId, aFilter, -1, getBinaries);
			savePhotosRecentActivityResponseData(aFilter, anActivityType, startIdx, results, true);
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Reads the batched channel reply, dispatching each 2561 element by its opcode to a parser
		/// that stops at that element's end. It then merges channels into m_cachePCChannelData and
		/// m_cachePCChannelStates, persists all of it and clears the forced-poll flag. A
		/// CommunicationException answers with status 1 and leaves the caches unchanged.
		/// </summary>
		private void _processServiceRequestGetWidgetCenterData(Ticket job, WbxmlParser serviceParser, int startIdx, int count, int resX, int resY, int resColor)
		{
			int photoError = 0;
			object[] channelData = new object[PC_CHANNELS_OBJECT_SIZE];
			int tag = -1;
			try
			{
				bool parsing = true;
				while (parsing)
				{
					int eventType = serviceParser.next();
					switch (eventType)
					{
						case 2:
							tag = serviceParser.getName();
							switch (tag)
							{
								case 1:
									AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
									break;
								case 6:
									AbstractManager.checkErrorCode(serviceParser);
									break;

								case 2561:
									int servieOpCode = serviceParser.findAttributeValue(512);
									// When the numeric lookup gives less than -1, the attribute is
									// read as text, and "get_photos_new_activity" is treated as
									// 553.
									if (servieOpCode < -1)
									{
										string action = serviceParser.findAttributeValueString(512);
										if (action.Equals("get_photos_new_activity"))
										{
											servieOpCode = 553;
										}
									}
									switch (servieOpCode)
									{
										case 539:
											object[] results1 = parsePhotosResponse(serviceParser, DYNAMIC_ALBUM_PHOTOSTREAM_ID, tag);
											channelData[IDX_PC_CHANNELS_PHOTOSTREAM] = results1;
											break;
										case 540:
											object[] results = parsePhotosResponse(serviceParser, DYNAMIC_ALBUM_LATEST_PHOTOS_ID, tag);
											channelData[IDX_PC_CHANNELS_LATESTPHOTOS] = results;
											break;
										case 537:
											object[] results2 = parsePhotosResponse(serviceParser, DYNAMIC_ALBUM_INTEREST_PHOTOS_ID, tag);
											channelData[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = results2;
											break;
										case 555:
											object[] results8 = parsePhotosResponse(serviceParser, DYNAMIC_ALBUM_FAVORITES, tag);
											channelData[IDX_PC_CHANNELS_FAVORITES] = results8;
											break;
										case 536:
											object[] results4 = parsePhotosResponse(serviceParser, DYNAMIC_ALBUM_RECENT_CONTACTS_ID, tag);
											channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS] = results4;
											break;
										case 554:
											object[] results3 = parseGetPhotosRecentActivityResponse(serviceParser, DYNAMIC_ALBUM_COMMENTED_PHOTOS_ACTIVITY_ID, getActivityInterval(), tag, true);
											channelData[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = results3;
											break;
										case 553:
											object[] results5 = parseGetPhotosRecentActivityResponse(serviceParser, DYNAMIC_ALBUM_PHOTOS_ACTIVITY_ID, getActivityInterval(), tag, true);
											channelData[IDX_PC_CHANNELS_RECENTACTIVITY] = results5;
											break;
										case 545:
											object[] results7 = parseGetContactsResponse(serviceParser, tag);
											channelData[IDX_PC_CHANNELS_CONTACTS] = results7;
											break;
										case 544:
											object[] results6 = parseGetAlbumsResponse(serviceParser, tag, null);
											channelData[IDX_PC_CHANNELS_ALBUMS] = results6;
											break;
										default:
											break;
									}
									break;

								default:
									break;
							}
							break;
						case 1:
							parsing = false;
							break;
						default:
							break;
					}
				}
			}
			catch (CommunicationException)
			{
				returnTicket(job, 1,"F_E_4");
				return;
			}
			if (m_cachePCChannelStates == null)
			{
				m_cachePCChannelStates = new bool[10];
			}
			if (m_cachePCChannelData == null)
			{
				m_cachePCChannelData = new object[10];
			}
			// Photo channels present in the reply replace the cached data and raise their state;
			// absent channels keep their old data with state false.
			if (channelData[IDX_PC_CHANNELS_PHOTOSTREAM] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_PHOTOSTREAM] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_PHOTOSTREAM] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_PHOTOSTREAM] = channelData[IDX_PC_CHANNELS_PHOTOSTREAM];
			}
			if (channelData[IDX_PC_CHANNELS_LATESTPHOTOS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_LATESTPHOTOS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_LATESTPHOTOS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_LATESTPHOTOS] = channelData[IDX_PC_CHANNELS_LATESTPHOTOS];
			}
			if (channelData[IDX_PC_CHANNELS_INTERESTINGPHOTOS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = channelData[IDX_PC_CHANNELS_INTERESTINGPHOTOS];
			}
			Long checkSum = null;
			if (channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS] != null && ((object[]) channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS]).Length > 0 && ((object[]) channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[3] != null)
			{
				checkSum = (Long) ((object[]) channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[3];
			}
			// Contacts photos replace the cache only with a nonzero checksum. The state is raised
			// unless the new first photo has the same pid as the one recorded in
			// m_alertChannelPhotoObjs. Without a nonzero checksum the state keeps its earlier
			// value.
			if (channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS] != null && checkSum != null && checkSum.longValue() != 0)
			{
				m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS] = channelData[IDX_PC_CHANNELS_CONTACTSPHOTOS];
				bool alertUser = true;
				if (m_alertChannelPhotoObjs != null)
				{
					object[] oldObj = null;
					object[] newObj = null;
					if (m_alertChannelPhotoObjs.Length > 0 && (object[]) ((object[]) m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA] != null && ((object[]) ((object[]) m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA]).Length > 0 && (object[]) ((object[]) ((object[])m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA])[0] != null)
					{
						oldObj = (object[]) m_alertChannelPhotoObjs[IDX_ALERT_CONTACTS_PHOTOS];
						newObj = (object[]) ((object[]) ((object[])m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA])[0];
						if (oldObj != null && oldObj.Length > 0 && oldObj[IDX_PHOTO_PID] != null && newObj != null && newObj.Length > 0 && oldObj[IDX_PHOTO_PID].Equals(newObj[IDX_PHOTO_PID]))
						{
							alertUser = false;
						}
					}
				}
				m_cachePCChannelStates[IDX_PC_CHANNELS_CONTACTSPHOTOS] = alertUser;
			}
			Long checkSum0 = null;
			if (channelData[IDX_PC_CHANNELS_RECENTACTIVITY] != null && ((object[]) channelData[IDX_PC_CHANNELS_RECENTACTIVITY]).Length > 0 && ((object[]) channelData[IDX_PC_CHANNELS_RECENTACTIVITY])[1] != null)
			{
				checkSum0 = (Long) ((object[]) channelData[IDX_PC_CHANNELS_RECENTACTIVITY])[1];
			}
			// Activity data is taken only with a nonzero checksum; a reply with checksum 0 keeps
			// the old data and clears the state.
			if (channelData[IDX_PC_CHANNELS_RECENTACTIVITY] == null || checkSum0 == null || checkSum0.longValue() == 0)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTACTIVITY] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTACTIVITY] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_RECENTACTIVITY] = channelData[IDX_PC_CHANNELS_RECENTACTIVITY];
			}
			if (channelData[IDX_PC_CHANNELS_CONTACTS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_CONTACTS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_CONTACTS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTS] = channelData[IDX_PC_CHANNELS_CONTACTS];
			}
			if (channelData[IDX_PC_CHANNELS_ALBUMS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_ALBUMS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_ALBUMS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_ALBUMS] = channelData[IDX_PC_CHANNELS_ALBUMS];
			}
			if (channelData[IDX_PC_CHANNELS_FAVORITES] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_FAVORITES] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_FAVORITES] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_FAVORITES] = channelData[IDX_PC_CHANNELS_FAVORITES];
			}
			if (channelData[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] == null || ((Long) ((object[]) channelData[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY])[IDX_ACTIVITIES_CHECKSUM]).longValue() == 0)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = channelData[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY];
			}
			// Albums and contacts are also written to their own stores, so getAlbums and
			// getContacts see them without another request.
			if (channelData[IDX_PC_CHANNELS_ALBUMS] != null)
			{
				saveGetAlbumsResponse(job, (object[]) channelData[IDX_PC_CHANNELS_ALBUMS], null);
			}
			if (channelData[IDX_PC_CHANNELS_CONTACTS] != null)
			{
				StorageManager.storeProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO, ((object[]) channelData[IDX_PC_CHANNELS_CONTACTS])[0]);
			}
			// save data to the cache
			if (StorageManager.storeCacheObject_NE(RMS_KEY_PC_CHANNEL_DATA, m_cachePCChannelData, 2) == false)
			{
				// A failed store turns the answer into status 12, but the caches in memory keep
				// the new data.
				photoError = 12;
			}
			try
			{
				// Unlike the other stores here, this call is not the _NE variant, so its errors
				// are caught explicitly.
				StorageManager.storeDataObject(RMS_KEY_PHOTO_COUNTS, m_photosTotalHash, 0);
			}
			catch (System.Exception)
			{
			}
			// The poll succeeded, so the next one waits the full interval.
			setForceCheckForPCChanges(false);
			returnTicket(job, photoError, "FM_2");
		}

		/// <summary>
		/// Builds a FULL photo record, keeping image bytes only when getImage was set, and stores
		/// it through saveToCache. IS_FAVORITE is stored as an Integer here, while the list parsers
		/// store the attribute string.
		/// </summary>
		private void _processServiceRequestGetPhotoDetails(Ticket job, WbxmlParser serviceParser, string albumID, string photoID, int resX, int resY, int resColor, bool getImage)
		{
			object[] photo = new object[PHOTO_OBJECT_FULL_SIZE];
			photo[IDX_PHOTO_TYPE] = new Integer(PHOTO_OBJECT_TYPE_FULL);
			int tag = -1;
			bool parsing = true;
			while (parsing)
			{
				int eventType = serviceParser.next();
				switch (eventType)
				{
					case 2:
						tag = serviceParser.getName();
						switch (tag)
						{
							case 6:
								AbstractManager.checkErrorCode(serviceParser);
								break;
							case 1:
								AbstractManager.processNotificationData(serviceParser.findAttributeValueString(7));
								break;
							case 2596:
								photo[IDX_PHOTO_FROM_ID] = serviceParser.findAttributeValueString(513);
								break;
							case 2600:
								string favorite = serviceParser.findAttributeValueString(535);
								photo[IDX_PHOTO_IS_FAVORITE] = new Integer(Integer.parseInt(favorite));
								photo[IDX_PHOTO_PID] = serviceParser.findAttributeValueString(528);
								break;
							default:
								break;
						}
						break;
					case 4:
						switch (tag)
						{
							case 2573:
								photo[IDX_PHOTO_COMMENT_COUNT] = new Integer(Integer.parseInt(serviceParser.getText()));
								break;
							case 2577:
								string t = serviceParser.getText();
								if (t == null)
								{
									break;
								}
								photo[IDX_PHOTO_UPLOADTIME] = Util.formatDate(new Date(Long.parseLong(t + "000")),false);
								break;
							case 2578:
								photo[IDX_PHOTO_DESC] = serviceParser.getText();
								break;
							case 2582:
								photo[IDX_PHOTO_SIG] = serviceParser.findAttributeValueString(537);
								photo[IDX_PHOTO_URL] = serviceParser.getText();
								break;
							case 2592:
								photo[IDX_PHOTO_NAME] = serviceParser.getText();
								break;
							case 2612:
								photo[IDX_PHOTO_FROM] = serviceParser.getText();
								break;
							case 2609:
								photo[IDX_PHOTO_TAGS] = serviceParser.getText();
								break;
							case 2587:
								string commentable = serviceParser.findAttributeValueString(534);
								photo[IDX_PHOTO_CAN_COMMENT] = new Integer(Integer.parseInt(commentable));
								break;
							default:
								break;
						}
						break;
					case 64:
						if (tag == 2582)
						{
							if (getImage == true)
							{
								photo[IDX_PHOTO_DATA] = serviceParser.getBytes();
							}
						}
						break;
					case 1:
						parsing = false;
						break;
					default:
						break;
				}
			}
			saveToCache(albumID, photoID, photo);
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// Puts the record in the LRU table under "albumID_photoID" when the table exists. It
		/// replaces the matching entry of the current page, located with the same page-id rule as
		/// getPhotosFromAlbum using the parsed owner. It then stores the record under the big-photo
		/// key with the "L" rule.
		/// </summary>
		private void saveToCache(string albumID, string photoID, object[] photo)
		{
			if (cacheBigPicTable != null)
			{
				cacheBigPicTable.put(albumID + ("_") + photoID, photo);
			}
			string owner = (string)photo[IDX_PHOTO_FROM_ID];
			bool isMyOwnerIdB = isMyOwnerId(owner);
			bool photostream = (albumID == null || albumID == DYNAMIC_ALBUM_PHOTOSTREAM_ID || albumID == DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID);
			string photoPageId = isMyOwnerIdB || !photostream ? albumID : owner + albumID;
			if (m_cachedCurrentPage != null && m_cachedCurrentPage[IDX_CACHED_PAGEID].Equals(photoPageId))
			{
				string[] pids = (string[]) m_cachedCurrentPage[IDX_CACHED_PID];
				object[] data = (object[]) m_cachedCurrentPage[IDX_CACHED_DATA];
				if (pids != null)
				{
					for (int i = 0; i < pids.Length; i++)
					{
						if (photoID.Equals(pids[i]))
						{
							data[i] = photo;
							break;
						}
					}
				}
			}
			StorageManager.storeCacheObject_NE(RMS_KEY_BIG_PHOTOS_PREFIX + photoID + ((m_userStatusState & USER_STATUS_LOGGED_IN_YAHOO_FLICKR) == USER_STATUS_LOGGED_IN_YAHOO_FLICKR ? "L" : ""), photo, 1);
		}

		/// <summary>
		/// For own lists the parser has already replaced m_albumList before this save.
		/// </summary>
		private void _processServiceRequestGetAllAlbums(Ticket job, WbxmlParser serviceParser, string ownerID)
		{
			object[] results = parseGetAlbumsResponse(serviceParser, -1, ownerID);
			saveGetAlbumsResponse(job, results, ownerID);
			returnTicket(job, 0, null);
		}

		/// <summary>
		/// On status 0, or status 1 while logged in, rechecks the login state and writes entry
		/// points only if none are stored yet. The ticket is answered unless Ticket.NETWORK is
		/// set.
		/// </summary>
		public override void stateChanged(Ticket ticket, int status)
		{
			if (status == 0)
			{
				// Like any status check while the state is unknown, this may queue a status
				// request on the given ticket.
				int userLoginStatus = getUserLoginStatus(ticket, false);
				if (WidgetManager.getInstance().getStoredEntryPoints("rallalin-flickr") == null)
				{
					overwriteCarouselEntryPoints((userLoginStatus & USER_STATUS_HAS_FLICKR_ACCOUNT) > 0);
				}
			}
			else if (status == 1)
			{
				if (RallaLin.loggedIn())
				{
					int userLoginStatus = getUserLoginStatus(ticket, false);
					if (WidgetManager.getInstance().getStoredEntryPoints("rallalin-flickr") == null)
					{
						overwriteCarouselEntryPoints((userLoginStatus & USER_STATUS_HAS_FLICKR_ACCOUNT) > 0);
					}
				}
			}
			if ((ticket.flags & Ticket.NETWORK) == 0)
			{
				returnTicket(ticket, 0, null);
			}
		}

		/// <summary>
		/// Loads the last cached page and the photo totals, each only if still null. It does not
		/// set m_initialized, so initialize still does its full work later.
		/// </summary>
		private void initEssential()
		{
			if (m_initialized)
			{
				return;
			}
			if (m_cachedCurrentPage == null)
			{
				m_cachedCurrentPage = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_LAST_CACHED_PAGE);
			}
			if (m_photosTotalHash == null)
			{
				m_photosTotalHash = (Hashtable) StorageManager.getDataObject_NE(RMS_KEY_PHOTO_COUNTS);
				if (m_photosTotalHash == null)
				{
					m_photosTotalHash = new Hashtable();
				}
			}
		}	

		/// <summary>
		/// Runs once under a lock on the instance. It loads the caches, builds the full-screen
		/// template, restores the poll time, preloads the uploaded list and the local names, and
		/// creates the alert holder used by replacePCChannelPhoto. Calls after the first return at
		/// once.
		/// </summary>
		public virtual void initialize()
		{
			lock (this)
			{
				if (m_initialized)
				{
					return;
				}
				initEssential();
				setFullScreenPrefix();
				m_albumList = (object[]) StorageManager.getProtectedObject_NE(METHOD_ADD_TO_FAVORITES);
				m_contactList = (object[]) StorageManager.getProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO);
				cacheBigPicTable = new LRUCache(MAX_BIG_PIC_CACHED);
				m_cachePCChannelData = (object[]) StorageManager.getCacheObject_NE(RMS_KEY_PC_CHANNEL_DATA);
				Long lastPoll = (Long) StorageManager.getDataObject_NE(RMS_KEY_LAST_TIME_PC_POLLED);
				m_lastPCGetChannelDataTime = lastPoll == null ? 0 : lastPoll.longValue();
				// Passing null only loads the uploaded list from slot 29.
				if (PhoneConstants.NoLocalPhotoSupport == false)
				{
					checkIfPhotoUploaded(null);
				}
				m_cacheLocalPhotoNames = (string[]) StorageManager.getDataObject_NE(RMS_KEY_LOCAL_PHOTO_NAMES);
				if (m_alertChannelPhotoObjs == null)
				{
					m_alertChannelPhotoObjs = new object[ALERT_OBJ_SIZE];
				}
				m_initialized = true;
			}
		}

		/// <summary>
		/// Runs the same batched poll as the service path, but over its own HTTP request. It writes
		/// the queries after startRequest, closes the outer element, sends, parses each 2561
		/// element, and merges channels with the same rules as
		/// _processServiceRequestGetWidgetCenterData. A CommunicationException is not caught here,
		/// and the stream is closed in any case.
		/// </summary>
		private void _getWidgetCenterData(Ticket ticket, WbxmlSerializer serializer, WbxmlParser parser, int startIdx, int count, int resX, int resY, int resColor, YHttp http)
		{
			int pageIndex = getPageIndexFromPhotoIndex(startIdx, count);
			ByteArrayOutputStream req = startRequest(serializer);
			object cache = null;
			if ((m_userStatusState & USER_STATUS_LOGGED_IN_YAHOO_FLICKR) == USER_STATUS_LOGGED_IN_YAHOO_FLICKR)
			{
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_PHOTOSTREAM);
				generateGetPhotosQuery(serializer, 539, null, DYNAMIC_ALBUM_PHOTOSTREAM_ID, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_CONTACTSPHOTOS);
				generateGetPhotosQuery(serializer, 536, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_RECENTACTIVITY);
				generateGetPhotosQuery(serializer, 553, null, null, null, null, null, getActivityInterval(), count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY);
				generateGetPhotosQuery(serializer, 554, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_FAVORITES);
				generateGetPhotosQuery(serializer, 555, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_CONTACTS);
				startQuery(545, serializer);
				if (cache != null)
				{
					serializer.stringTag(2570, Long.ToString(((Long) cache).longValue(), 16));
				}
				serializer.endTag();
				cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_ALBUMS);
				startQuery(544, serializer);
				if (cache != null)
				{
					serializer.stringTag(2570, Long.ToString(((Long) cache).longValue(), 16));
				}
				serializer.emptyTag(2578);
				serializer.endTag();
			}
			cache = getWidgetCenterChecksum(IDX_PC_CHANNELS_INTERESTINGPHOTOS);
			generateGetPhotosQuery(serializer, 537, null, null, null, null, null, null, count, resX, resY, resColor, 0, pageIndex, (Long)cache, true);
			serializer.endTag();
			serializer.endDocument();
			int photoError = 0;
			object[] finalResult = new object[PC_CHANNELS_OBJECT_SIZE];
			// Any failure while sending leaves the channel caches and poll time untouched.
			InputStream inputStream = sendRequest(http, req);
			try
			{
				int tag = -1;
				parser.setInput(inputStream, "UTF-8");
				bool parsing = true;
				while (parsing)
				{
					int eventType = parser.next();
					switch (eventType)
					{
						case 2:
							tag = parser.getName();
							switch (tag)
							{
								case 1:
									AbstractManager.processNotificationData(parser.findAttributeValueString(7));
									break;
								case 6:
									AbstractManager.checkErrorCode(parser);
									break;

								case 2561:
									int servieOpCode = parser.findAttributeValue(512);
									if (servieOpCode < -1)
									{
										string action = parser.findAttributeValueString(512);
										if (action.Equals("get_photos_new_activity"))
										{
											servieOpCode = 553;
										}
									}
									switch (servieOpCode)
									{
										case 539:
											object[] results1 = parsePhotosResponse(parser, DYNAMIC_ALBUM_PHOTOSTREAM_ID, tag);
											finalResult[IDX_PC_CHANNELS_PHOTOSTREAM] = results1;
											break;
										case 540:
											object[] results = parsePhotosResponse(parser, DYNAMIC_ALBUM_LATEST_PHOTOS_ID, tag);
											finalResult[IDX_PC_CHANNELS_LATESTPHOTOS] = results;
											break;
										case 537:
											object[] results2 = parsePhotosResponse(parser, DYNAMIC_ALBUM_INTEREST_PHOTOS_ID, tag);
											finalResult[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = results2;
											break;
										case 555:
											object[] results8 = parsePhotosResponse(parser, DYNAMIC_ALBUM_FAVORITES, tag);
											finalResult[IDX_PC_CHANNELS_FAVORITES] = results8;
											break;
										case 536:
											object[] results5 = parsePhotosResponse(parser, DYNAMIC_ALBUM_RECENT_CONTACTS_ID, tag);
											finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS] = results5;
											break;
										case 554:
											object[] results3 = parseGetPhotosRecentActivityResponse(parser, DYNAMIC_ALBUM_COMMENTED_PHOTOS_ACTIVITY_ID, getActivityInterval(), tag, true);
											finalResult[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = results3;
											break;
										case 553:
											object[] results4 = parseGetPhotosRecentActivityResponse(parser, DYNAMIC_ALBUM_PHOTOS_ACTIVITY_ID, getActivityInterval(), tag, true);
											finalResult[IDX_PC_CHANNELS_RECENTACTIVITY] = results4;
											break;
										case 545:
											object[] results7 = parseGetContactsResponse(parser, tag);
											finalResult[IDX_PC_CHANNELS_CONTACTS] = results7;
											break;
										case 544:
											object[] results6 = parseGetAlbumsResponse(parser, tag, null);
											finalResult[IDX_PC_CHANNELS_ALBUMS] = results6;
											break;
										default:
											break;
									}
									break;

								default:
									break;
							}
							break;
						case 1:
							parsing = false;
							break;
						default:
							break;
					}
				}
			}
			finally
			{
				inputStream.close();
			}
			if (m_cachePCChannelStates == null)
			{
				m_cachePCChannelStates = new bool[10];
			}
			if (m_cachePCChannelData == null)
			{
				m_cachePCChannelData = new object[10];
			}
			if (finalResult[IDX_PC_CHANNELS_PHOTOSTREAM] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_PHOTOSTREAM] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_PHOTOSTREAM] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_PHOTOSTREAM] = finalResult[IDX_PC_CHANNELS_PHOTOSTREAM];
			}
			if (finalResult[IDX_PC_CHANNELS_LATESTPHOTOS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_LATESTPHOTOS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_LATESTPHOTOS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_LATESTPHOTOS] = finalResult[IDX_PC_CHANNELS_LATESTPHOTOS];
			}
			if (finalResult[IDX_PC_CHANNELS_INTERESTINGPHOTOS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_INTERESTINGPHOTOS] = finalResult[IDX_PC_CHANNELS_INTERESTINGPHOTOS];
			}
			Long checkSum = null;
			if (finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS] != null && ((object[]) finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS]).Length > 0 && ((object[]) finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS])[3] != null)
			{
				checkSum = (Long) ((object[]) finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS])[3];
			}
			if (finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS] != null && checkSum != null && checkSum.longValue() != 0)
			{
				m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS] = finalResult[IDX_PC_CHANNELS_CONTACTSPHOTOS];
				bool alertUser = true;
				if (m_alertChannelPhotoObjs != null)
				{
					object[] oldObj = null;
					object[] newObj = null;
					if (m_alertChannelPhotoObjs.Length > 0 && (object[]) ((object[]) m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA] != null && ((object[]) ((object[]) m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA]).Length > 0 && (object[]) ((object[]) ((object[])m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA])[0] != null)
					{
						oldObj = (object[]) m_alertChannelPhotoObjs[IDX_ALERT_CONTACTS_PHOTOS];
						newObj = (object[]) ((object[]) ((object[])m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTSPHOTOS])[FIRST_DATA])[0];
						if (oldObj != null && oldObj.Length > 0 && oldObj[IDX_PHOTO_PID] != null && newObj != null && newObj.Length > 0 && oldObj[IDX_PHOTO_PID].Equals(newObj[IDX_PHOTO_PID]))
						{
							alertUser = false;
						}
					}
				}
				m_cachePCChannelStates[IDX_PC_CHANNELS_CONTACTSPHOTOS] = alertUser;
			}
			Long checkSum0 = null;
			if (finalResult[IDX_PC_CHANNELS_RECENTACTIVITY] != null && ((object[]) finalResult[IDX_PC_CHANNELS_RECENTACTIVITY]).Length > 0 && ((object[]) finalResult[IDX_PC_CHANNELS_RECENTACTIVITY])[1] != null)
			{
				checkSum0 = (Long) ((object[]) finalResult[IDX_PC_CHANNELS_RECENTACTIVITY])[1];
			}
			if (finalResult[IDX_PC_CHANNELS_RECENTACTIVITY] == null || checkSum0 == null || checkSum0.longValue() == 0)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTACTIVITY] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTACTIVITY] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_RECENTACTIVITY] = finalResult[IDX_PC_CHANNELS_RECENTACTIVITY];
			}
			if (finalResult[IDX_PC_CHANNELS_CONTACTS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_CONTACTS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_CONTACTS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_CONTACTS] = finalResult[IDX_PC_CHANNELS_CONTACTS];
			}
			if (finalResult[IDX_PC_CHANNELS_ALBUMS] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_ALBUMS] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_ALBUMS] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_ALBUMS] = finalResult[IDX_PC_CHANNELS_ALBUMS];
			}
			if (finalResult[IDX_PC_CHANNELS_FAVORITES] == null)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_FAVORITES] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_FAVORITES] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_FAVORITES] = finalResult[IDX_PC_CHANNELS_FAVORITES];
			}
			if (finalResult[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] == null || ((Long) ((object[]) finalResult[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY])[IDX_ACTIVITIES_CHECKSUM]).longValue() == 0)
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = false;
			}
			else
			{
				m_cachePCChannelStates[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = true;
				m_cachePCChannelData[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY] = finalResult[IDX_PC_CHANNELS_RECENTCOMMENTSACTIVITY];
			}
			if (finalResult[IDX_PC_CHANNELS_ALBUMS] != null)
			{
				saveGetAlbumsResponse(ticket, (object[]) finalResult[IDX_PC_CHANNELS_ALBUMS], null);
			}
			if (finalResult[IDX_PC_CHANNELS_CONTACTS] != null)
			{
				StorageManager.storeProtectedObject_NE(METHOD_GET_FULL_SCREEN_PHOTO, ((object[]) finalResult[IDX_PC_CHANNELS_CONTACTS])[0]);
			}
			// save data to the cache
			if (StorageManager.storeCacheObject_NE(RMS_KEY_PC_CHANNEL_DATA, m_cachePCChannelData, 2) == false)
			{
				photoError = 12;
			}
			// Saves the totals gathered by the channel parsers.
			StorageManager.storeDataObject(RMS_KEY_PHOTO_COUNTS, m_photosTotalHash, 0);
			setForceCheckForPCChanges(false);
			returnTicket(ticket, photoError,"FM_3");
		}
        
		/// <summary>
		/// Replaces the stored entry points for "rallalin-flickr" with four entries when the user
		/// has an account, or three otherwise. Each entry is [label from Str.t, number, value from
		/// PanelController.smCreateUSI, FlickrPanel.getDefaultStateData()].
		/// </summary>
		public virtual void overwriteCarouselEntryPoints(bool hasFlickrAccount)
		{
			object[] entries = null;
			if (hasFlickrAccount)
			{
				entries = new object[4] {
					new object[] {Str.t[998], new Integer(0), PanelController.smCreateUSI("rallalin-flickr", 0, 0), FlickrPanel.getDefaultStateData()},
					new object[] {Str.t[22], new Integer(10), PanelController.smCreateUSI("rallalin-flickr", 0, 0), FlickrPanel.getDefaultStateData()},
					new object[] {Str.t[1160], new Integer(0), PanelController.smCreateUSI("rallalin-flickr", 31, 0), FlickrPanel.getDefaultStateData()},
					new object[] {Str.t[1319], new Integer(0), PanelController.smCreateUSI("rallalin-flickr", 35, 0), FlickrPanel.getDefaultStateData()}
				};
			}
			else
			{
				entries = new object[3] {
					new object[] {Str.t[998], new Integer(0), PanelController.smCreateUSI("rallalin-flickr", 0, 0), FlickrPanel.getDefaultStateData()},
					new object[] {Str.t[22], new Integer(10), PanelController.smCreateUSI("rallalin-flickr", 0, 0), FlickrPanel.getDefaultStateData()},
					new object[] {Str.t[1160], new Integer(0), PanelController.smCreateUSI("rallalin-flickr", 31, 0), FlickrPanel.getDefaultStateData()}
				};
			}
			WidgetManager.getInstance().overwriteEntryPoints("rallalin-flickr", entries, true, true);
		}
	}
}
