/*
 * A panel controller for a photo-sharing screen: it defines the state, action, ticket and
 * array-index codes that the rest of the partial class shares, and builds UI controls from data
 * held by the FlickrManager singleton. The constructor wires that manager, the midlet event list
 * and the idle timer to this panel, and notifyDestroyed removes the listeners again. getTitle
 * chooses a title from m_currentState. buildItemMarkup turns a style code and up to three text
 * parts into markup strings. createStaticCenterChannel and addMoreButton wrap that markup in
 * FTIControl items. setAlbumsContent and setContactsListContent read cached data through offline
 * tickets and return null when there is nothing to show.
 */
using System;
using javaNet.util;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app {
    public partial class FlickrPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener {
        /// <summary>
        /// Public widget identifier string for this panel; it is not read anywhere in the code
        /// shown here.
        /// </summary>
        public const string WIDGET_ID = "rallalin-flickr";

        /// <summary>
        /// Style codes 0 to 8 select a branch in buildItemMarkup. Styles 0 and 1 share one branch.
        /// Styles 4, 7 and 8 share another. The names describe the intended look, but the markup
        /// that buildItemMarkup emits is what actually decides it.
        /// </summary>
        public const int STYLE_BoldBlue1S_RegularBlue1_optionalRegularBlue1 = 0;

        public const int STYLE_BoldBlue1_RegularBlue1_optionalRegularBlue1 = 1;

        public const int STYLE_BoldBlue1_RegularBlue1 = 2;

        public const int STYLE_RegularBlueS2 = 3;

        public const int STYLE_BoldBlue1S_RegularBlue1S_RegularBlue1S = 4;

        public const int STYLE_BoldBlue_RegularGray1S_RegularBlue2S = 5;

        public const int STYLE_RegularBlue1S_MoreArrow = 6;

        public const int STYLE_BoldBlue1S_RegularGray1S_RegularBlue1S = 7;

        public const int STYLE_BoldGray1S_RegularGray1S_RegularBlue1S = 8;

        /// <summary>
        /// Action ids are attached to controls through setActionId or the widget constructors. The
        /// values have gaps, for example 7, 13, 25 and 34 are unused, so a new id must not reuse a
        /// value that is already taken.
        /// </summary>
        private const int ACTION_PHONEPHOTOS = 0;

        private const int ACTION_MYPHOTOS = 1;

        private const int ACTION_NEWEST = 2;

        private const int ACTION_CONTACTS = 3;

        private const int ACTION_SEARCH = 4;

        private const int ACTION_SEARCH_FILTER_CHOSEN = 5;

        private const int ACTION_COMMENTS_CONTACTS = 6;

        private const int ACTION_LATEST = 8;

        private const int ACTION_INTEREST = 9;

        private const int ACTION_CONTACTS_NEWEST = 10;

        private const int ACTION_VIEW_COMMENTS = 11;

        private const int ACTION_ADD_COMMENT = 12;

        private const int ACTION_PRIV_PUBLIC = 14;

        private const int ACTION_PRIV_PRIVATE = 15;

        private const int ACTION_PRIV_FAMILY = 16;

        private const int ACTION_PRIV_FRIENDS = 17;

        private const int ACTION_SIGN_IN = 18;

        private const int ACTION_SIGN_UP = 19;

        private const int ACTION_SIGN_UP_SET_NAME = 20;

        private const int ACTION_SET_ACTIVITY_INTERVAL = 21;

        private const int ACTION_RECENT_ACTIVITY = 22;

        private const int ACTION_MY_COMMENTS = 23;

        private const int ACTION_INVITE = 24;

        private const int ACTION_NEXT_PHOTOS = 26;

        private const int ACTION_PHOTO_SELECTED = 27;

        private const int ACTION_BEGIN_UPLOAD = 28;

        private const int ACTION_BEGIN_DELETION = 29;

        private const int ACTION_FULL_DESC = 30;

        private const int ACTION_FAVORITE = 31;

        private const int ACTION_ADD_TO_FAVORITES = 32;

        private const int ACTION_FULL_SCREEN = 33;

        private const int ACTION_ABOUT_TOS = 35;

        private const int ACTION_ABOUT_PP = 36;

        private const int ACTION_ABOUT_GUIDE = 37;

        private const int ACTION_ABOUT_COPYRIGHT = 38;

        private const int ACTION_VIEW_TAG = 39;

        private const int ACTION_MORE = 40;

        private const int ACTION_GET_STARTED = 43;

        private const int ACTION_APPLY_ALL = 44;

        private const int ACTION_NO_PHOTOS_SELECTED = 45;

        private const int ACTION_PREVIOUS_PHOTOS = 46;

        internal const int ACTION_ADD_RECIPIENT = 50;

        internal const int ACTION_REMOVE_RECIPIENT = 51;

        internal const int ACTION_START_TEXT_EDIT = 52;

        internal const int ACTION_PREVIOUS = 55;

        /// <summary>
        /// Slot indexes into a photo object array. getImageHolderFromPhotoObj reads IDX_PHOTO_DATA
        /// for raw image bytes. renderImageWidget reads IDX_PHOTO_NAME for the description and
        /// copies slots 3 and 4.
        /// </summary>
        public const int IDX_PHOTO_DATA = 0;

        public const int IDX_PHOTO_NAME = 1;

        public const int IDX_PHOTO_DESC = 2;

        public const int IDX_PHOTO_PID = 3;

        public const int IDX_PHOTO_TAGS = 4;

        public const int IDX_PHOTO_PRIV = 5;

        public const int PHOTO_OBJ_SIZE = 7;

        private string m_currentSignUpFlickrUsername;

        private int m_signUpMode = 0;

        /// <summary>
        /// The private local-photos state and the public EXT_STATE_LOCAL_PHOTOS share the value 3,
        /// so either one matches the same m_currentState case.
        /// </summary>
        private const int STATE_LOCAL_PHOTOS = 3;

        public const int EXT_STATE_LOCAL_PHOTOS = 3;

        public const int STATE_MY_PHOTOS = 4;

        private const int STATE_CONTACTS_NEWEST_PHOTOS = 5;

        private const int STATE_CONTACTS_PHOTOS = 6;

        private const int STATE_PHOTO_DETAIL = 7;

        private const int STATE_SETTINGS = 12;

        private const int STATE_DELETE_MULTIPLE = 18;

        private const int STATE_UPLOAD_METADATA_LIST = 19;

        private const int STATE_UPLOAD_EDIT = 20;

        private const int STATE_SETDESC_ALL = 21;

        private const int STATE_SETDESC_SINGLE = 22;

        private const int STATE_SETTITLE_SINGLE = 23;

        private const int STATE_LATEST = 24;

        private const int STATE_SEARCH = 25;

        private const int STATE_VIEW_COMMENTS = 28;

        private const int STATE_ADD_COMMENT = 29;

        public const int STATE_INTEREST = 31;

        private const int STATE_SETPRIV_ALL = 32;

        private const int STATE_SETPRIV_SINGLE = 33;

        public const int STATE_ALBUM_SEL = 35;

        private const int STATE_CONFIRM_DELETE_PHOTOS = 45;

        private const int STATE_CONFIRM_DELETE_PHOTO = 46;

        private const int STATE_CONFIRMATION = 47;

        private const int STATE_CONFIRM_DELETE_COMMENT = 48;

        private const int STATE_UPDATE_PC_CHANNEL_STATES = 58;

        private const int STATE_SETTAGS_ALL = 59;

        private const int STATE_SETTAGS_SINGLE = 60;

        private const int STATE_UPLOAD_DONE = 61;

        private const int STATE_UPLOAD_METADATA_DONE = 62;

        private const int STATE_UPLOAD_PROGRESS = 63;

        private const int STATE_INTEREST_PP = 65;

        public const int STATE_UPDATE_LOCAL_GRID = 66;

        private const int STATE_INVITE = 67;

        private const int STATE_INVITE_CANCEL = 69;

        private const int STATE_INVITE_REMOVE_RECP = 70;

        private const int STATE_INVITE_CONTACT_TYPE = 71;

        public const int STATE_FLICKR_SIGNUP = 72;

        private const int STATE_MY_PHOTOS_ACTIVITY = 73;

        private const int STATE_OTHERS_PHOTOS_ACTIVITY = 74;

        private const int STATE_UPDATE_TICKER = 77;

        private const int STATE_FULL_TEXT = 79;

        private const int STATE_FAVORITE_PHOTOS = 80;

        public const int STATE_FULL_SCREEN = 82;

        private const int STATE_ABOUT = 83;

        private const int STATE_SETTITLE_ALL = 84;

        private const int STATE_UPDATE_TICKER_TIPS = 86;

        private const int STATE_CONTACTS_ALBUM_SEL = 87;

        private const int STATE_ERROR = 91;

        private const int STATE_UPDATE_IMAGE_WIDGET = 92;

        private const int STATE_UPDATE_FULL_SCREEN = 93;

        public const int EXT_STATE_SETTINGS = 94;

        public const int EXT_STATE_FULL_SCREEN = 95;

        public const int EXT_STATE_SEARCH_RESULTS = 96;

        public const int EXT_STATE_CONTACTS_ALBUM_SEL = 97;

        public const int EXT_STATE_FLICKR_SIGNUP = 98;

        public const int EXT_STATE_MY_PHOTOS = 99;

        public const int STATE_SHARE = 100;

        public const int EXT_STATE_MY_PHOTOS_ACTIVITY = 101;

        public const int EXT_STATE_CONTACTS_NEWEST_PHOTOS = 102;

        /// <summary>
        /// Ticket codes live in their own range starting at 1000 so they stay apart from the state
        /// codes below 1000. The exceptions are TICKET_GENERIC_WAIT, TICKET_LOCALNAMES_RETRIEVED
        /// and TICKET_ADD_TO_FAVORITES, which sit in the lower range.
        /// </summary>
        private const int TICKET_CHECK_USER_STATUS = 1000;

        public const int TICKET_FIND_USER = 1001;

        public const int TICKET_ENABLE_ACCOUNT = 1002;

        public const int TICKET_ENABLE_ACCOUNT_FIND_USER = 1003;

        public const int TICKET_GET_PHOTO_DETAILS = 1004;

        public const int TICKET_TMP = 2000;

        private const int TICKET_GENERIC_WAIT = 50;

        public const int TICKET_LOCALNAMES_RETRIEVED = 78;

        private const int TICKET_ADD_TO_FAVORITES = 81;

        public const int EXT_STATEMODE_FULL_SCREEN_FROM_SEARCH = 1;

        public const int STATEMODE_WITH_RETURNDATA = 222;

        /// <summary>
        /// Indexes into a per-state data array of STATE_DATA_ARRAY_SIZE slots, numbered 0 to 17.
        /// onWakeup writes a boxed Integer into the IDX_STATE_DATA_GRIDVIEWSTARTIDX slot, so the
        /// slot types must match whatever the state code reads back.
        /// </summary>
        private const int IDX_STATE_DATA_AID = 0;

        private const int IDX_STATE_DATA_OID = 1;

        private const int IDX_STATE_DATA_CONTACTOID = 2;

        private const int IDX_STATE_DATA_ONAME = 3;

        private const int IDX_STATE_DATA_ANAME = 4;

        private const int IDX_STATE_DATA_PID = 5;

        private const int IDX_STATE_DATA_POID = 6;

        private const int IDX_STATE_DATA_COMMENTID = 7;

        private const int IDX_STATE_DATA_PIDS = 8;

        private const int IDX_STATE_DATA_GRIDVIEWSTARTIDX = 9;

        private const int IDX_STATE_DATA_GRIDVIEWSELECTEDIDX = 10;

        private const int IDX_STATE_DATA_CONTACTTYPEFLAGS = 11;

        private const int IDX_STATE_DATA_RECIPIENTIDX = 12;

        private const int IDX_STATE_DATA_ROWVIEW_STARTIDX = 13;

        private const int IDX_STATE_DATA_ROWVIEW_SELECTEDIDX = 14;

        private const int IDX_STATE_DATA_SEARCHTEXT = 15;

        private const int IDX_STATE_DATA_SEARCHFILTER = 16;

        private const int IDX_STATE_DATA_REFRESH = 17;

        /// <summary>
        /// Equals the highest IDX_STATE_DATA index plus one. Adding an index means raising this
        /// value as well.
        /// </summary>
        private const int STATE_DATA_ARRAY_SIZE = 18;

        private const int MODE_DEFAULT = 0;

        public const int MODE_YIM = 1;

        private const string SEARCH_USERID = "userid";

        private const string SEARCH_USERNAME = "username";

        internal const byte IMG_MORE_ARROW = 0;

        private const string IGNORED_PERMISSIONS_COUNT = "flickr.ignored.counts";

        public const int WAITING_SCREEN_NONE = 0;

        public const int WAITING_SCREEN_GENERIC = 1;

        public const int WAITING_SCREEN_ADD_COMMENT = 2;

        private const int SIGNUP_STATE_MODE_INITIAL = 0;

        private const int SIGNUP_STATE_MODE_NAME_COLLISION = 2;

        /// <summary>
        /// Single-element and two-element command lists of string ids. They are static, so every
        /// panel instance shares them.
        /// </summary>
        private static readonly int[] COMMANDS_UNMARK = new int[] { Str.FLICKR_CMD_UNMARK };

        private static readonly int[] COMMANDS_MARK = new int[] { Str.FLICKR_CMD_MARK };

        private static readonly int[] COMMANDS_SELECT_OSTREAM = new int[] { Str.CMD_SELECT, Str.FLICKR_CMD_GO_TO_OWNERS_STREAM };

        private const int COMMENTS_PER_PAGE = 20;

        public static readonly int STATE_FLICKR_CENTER;

        public static Hashtable newDebugTable;

        private int MAX_TAGS = 20;

        private int TEMPLATE_NONE = 0;

        private int TEMPLATE_A = 1;

        private int TEMPLATE_B = 2;

        /// <summary>
        /// Per-state values default to the string "-1", or to an empty string, as a not-set marker.
        /// m_statedata_oid is filled with "me" by InitBlock.
        /// </summary>
        private string m_statedata_aid = "-1";

        private string m_statedata_oid;

        private string m_statedata_contactOid = "-1";

        private string m_statedata_oName = "-1";

        private string m_statedata_aName = "";

        private string m_statedata_pid = "-1";

        private string m_statedata_pOid = "-1";

        private string m_statedata_commentId = "-1";

        private string m_statedata_searchText = "";

        private string m_statedata_searchFilter = "";

        /// <summary>
        /// The grid start index counts from 1. onWakeup resets the stored value to 1 for the same
        /// reason.
        /// </summary>
        private int m_statedata_gridViewStartIdx = 1;

        private int m_statedata_gridViewSelectedIdx = 0;

        /// <summary>
        /// These two flags are static, so they are shared by all panel instances rather than kept
        /// per panel.
        /// </summary>
        private static bool s_onNavbarBeforeRefresh = false;

        private static bool m_statedata_manualRefresh = false;

        private bool m_refreshAlbumList = true;

        private int m_waitingScreenId = 0;

        private string m_sWaitMessage;

        private string m_resultPassionTitle = "";

        private string[] m_statedata_gridPids;

        private int m_streamUpdatedToStartIdx = -1;

        /// <summary>
        /// Static value computed in the constructor as thumbnails per row times the number of
        /// thumbnail rows. For example, 4 per row and 3 rows gives 12. Each new panel overwrites
        /// it.
        /// </summary>
        public static int MAX_PICS_ON_GRID;

        private int m_statedata_contactTypeFlags;

        private int m_selectedWidgetCenterIdx = 0;

        /// <summary>
        /// The comment paging position counts from 1, next to COMMENTS_PER_PAGE.
        /// </summary>
        private int m_statedata_currentCommentsStartIdx = 1;

        private string[] m_pidsToBeDeleted;

        private int m_statedata_inviteRecipientIdx = -1;

        private object[] m_currentActivityObject;

        private int m_upload_num_selected_images;

        private string m_upload_target;

        private int m_upload_num_of_items;

        private object[] m_upload_items;

        private string m_upload_allDescription;

        private string m_upload_allTags;

        private string m_upload_allTitle;

        private string m_upload_tempDescription;

        private int m_upload_num_completed;

        private int m_upload_num_processed;

        private int m_upload_meta_num_completed;

        private int m_upload_meta_num_processed;

        private bool m_upload_meta_quotaError;

        private bool m_upload_metadataDoneClicked;

        private int m_upload_meta_item_idx;

        private Layout m_upload_grid_layout;

        private int m_uploadSelectedIdx;

        private bool m_upload_InProgress;

        private bool m_refreshClusterSearchResults;

        private string m_loadingTitle;

        private Layout m_ContSearchPopup;

        private bool m_bFlipFullScreen;

        private ImageHolder m_FullScreenImgHolder;

        private object[] m_currentLayoutBookmark;

        private Vector m_recipient;

        private string m_message;

        private string m_subject;

        private Component permissionInfo;

        private int m_SettingAlbumListLen = 0;

        private bool[] m_SettingAlbumList;

        private int m_SettingContactListLen = 0;

        private bool[] m_SettingContactList;

        private string m_activityInterval;

        private ImageHolder m_moreArrowIcon;

        private FlickrManager myFlickrManager;

        private static int m_retHandle;

        /// <summary>
        /// Runs first in the constructor because the constructor calls into myFlickrManager right
        /// afterwards. Without it that field would still be null.
        /// </summary>
        private void InitBlock() {
            m_statedata_oid = "me";
            m_statedata_contactTypeFlags = 0;
            myFlickrManager = FlickrManager.getInstance();
        }

        /// <summary>
        /// Order matters here. InitBlock fetches the manager. Registration then makes this panel
        /// the manager's ticket listener and a midlet event listener. The grid size is computed
        /// before the manager frees resources and initializes. Last, the panel joins the idle timer
        /// with the value 20 and high priority. notifyDestroyed undoes the two listener
        /// registrations.
        /// </summary>
        public FlickrPanel() {
            InitBlock();
            myFlickrManager.setTicketListener(this);
            RallaLin.addMidletEventListener(this);
            MAX_PICS_ON_GRID = RallaLin.s_thumbsInRow* ResolutionSkinData.NumOfThumbRows;
            myFlickrManager.freeResources(64);
            m_moreArrowIcon = IconManager.getImageHolder("yicon://symbols/right_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            myFlickrManager.initialize();
            UITimerThread.addIdleListener(this, 20, UITimerThread.IDLE_PRIO_HIGH);
        }

        /// <summary>
        /// Removes the idle and midlet listeners added by the constructor, then drops the manager
        /// reference. Any member that uses myFlickrManager must not run after this.
        /// </summary>
        public override void notifyDestroyed() {
            UITimerThread.removeIdleListener(this);
            RallaLin.deregisterMidletEventListener(this);
            myFlickrManager = null;
        }

        /// <summary>
        /// Does no work on idle ticks and returns false.
        /// </summary>
        public virtual bool onIdle(long time) {
            return false;
        }

        public virtual bool onUpdate(long time) {
            return false;
        }

        public virtual void onHibernation(long time) {
        }

        /// <summary>
        /// Re-initialization happens only when file access is allowed and no upload is in progress,
        /// so an upload keeps the manager state it is using. Clearing m_localPhotosInit makes local
        /// photos load again. If the panel is showing local photos, the grid restarts at index 1,
        /// the manual-refresh flag is set and content is updated.
        /// </summary>
        public virtual void onWakeup(long time) {
            if (RallaLin.s_rallalin.isFileAccessAllowed() && !m_upload_InProgress) {
                myFlickrManager.initialize();
                myFlickrManager.m_localPhotosInit = false;
                if (isActivePanel() && m_currentState == STATE_LOCAL_PHOTOS) {
                    // The state data comes back as an object array indexed by the IDX_STATE_DATA
                    // constants. The boxed Integer written below replaces the grid start position.
                    object[] stateData = (object[])PanelController.smGetStateData();
                    stateData[IDX_STATE_DATA_GRIDVIEWSTARTIDX] = new javaNet.lang.Integer(1);
                    m_statedata_manualRefresh = true;
                    RallaLin.s_rallalin.updateContent();
                }
            }
        }

        public override string ToString() {
            return getTitle();
        }

        /// <summary>
        /// A non-null m_loadingTitle wins over every state. Photo-list states return
        /// m_resultPassionTitle when it is set and otherwise fall through to string id 998. A few
        /// other codes, including the literal value 251, choose their own string ids. Every
        /// remaining state uses 998 as well.
        /// </summary>
        public override string getTitle() {
            if (m_loadingTitle != null) {
                return m_loadingTitle;
            }
            // Default string id, used whenever no case below changes it.
            int id = 998;
            switch (m_currentState) {
            case STATE_LOCAL_PHOTOS:
            case STATE_MY_PHOTOS:
            case STATE_CONTACTS_NEWEST_PHOTOS:
            case STATE_CONTACTS_PHOTOS:
            case STATE_PHOTO_DETAIL:
            case STATE_LATEST:
            case STATE_VIEW_COMMENTS:
            case STATE_INTEREST:
            case STATE_MY_PHOTOS_ACTIVITY:
            case STATE_OTHERS_PHOTOS_ACTIVITY:
            case STATE_FULL_TEXT:
            case STATE_FAVORITE_PHOTOS:
            case EXT_STATE_SEARCH_RESULTS:
            case STATE_CONTACTS_ALBUM_SEL:
            case EXT_STATE_MY_PHOTOS:
            case EXT_STATE_MY_PHOTOS_ACTIVITY:
            case EXT_STATE_CONTACTS_NEWEST_PHOTOS:
                // Only a null title falls back. An empty m_resultPassionTitle, its initial value,
                // is returned as it is.
                if (m_resultPassionTitle != null) {
                    return m_resultPassionTitle;
                }
                break;
            case STATE_UPLOAD_METADATA_LIST:
                id = 999;
                break;
            case EXT_STATE_SETTINGS:
                id = 1267;
                break;
            case 251:
                id = 1220;
                break;
            }
            return Str.t[id];
        }

        public override string getDataTrackingProperty() {
            return DataTracking.getInternalProperty(10);
        }

        public override string getDataTrackingWidgetId() {
            return DataTracking.getInternalWidgetId(10);
        }

        /// <summary>
        /// Public entry point that forwards unchanged to renderImageWidget.
        /// </summary>
        public virtual void renderImageWidgetForPassionPanel(Layout layout, object[] pids, object[] bins, string text, string link, int actionId, int imgActionId) {
            renderImageWidget(layout, pids, bins, text, link, actionId, imgActionId);
        }

        /// <summary>
        /// Builds one ImageWidget row, adds it to the layout and tags the layout with the action id
        /// as a boxed Integer. When pids is null, the widget receives null arrays for images,
        /// descriptions, action ids and items.
        /// </summary>
        private void renderImageWidget(Layout layout, object[] pids, object[] bins, string text, string link, int actionId, int imgActionId) {
            ImageHolder[] images = null;
            object[] items = null;
            int[] imgActionIds = null;
            string[] imgDesc = null;
            if (pids != null) {
                // Counts the non-null ids, then fills that many slots from the start of both pids
                // and bins. For example, pids {a, b, null} with three bins uses indexes 0 and 1
                // only.
                int nonNullLength = 0;
                for (int i = 0; i < pids.Length; i++) {
                    if (pids[i] != null) {
                        nonNullLength++;
                    }
                }
                images = new ImageHolder[nonNullLength];
                items = new object[nonNullLength];
                imgActionIds = new int[nonNullLength];
                imgDesc = new string[nonNullLength];
                for (int i = 0; i < nonNullLength; i++) {
                    // Each bins entry is a photo object array, so the image, the name and slots 3
                    // and 4 come from the same entry as the matching pid.
                    ImageHolder image = getImageHolderFromPhotoObj((object[])bins[i]);
                    images[i] = image;
                    imgActionIds[i] = imgActionId;
                    imgDesc[i] = (string)((object[])bins[i])[IDX_PHOTO_NAME];
                    // Each widget item is a 15-slot array. The pid goes in slot 11, and slots 3
                    // and 4 are copied from the photo entry at the same indexes.
                    object[] item = new object[15];
                    item[11] = pids[i];
                    item[4] = ((object[])bins[i])[4];
                    item[3] = ((object[])bins[i])[3];
                    items[i] = item;
                }
            }
            // Passes s_thumbsInRow columns and one row, and the same imgActionId for every image.
            ImageWidget imageWidget = new ImageWidget(RallaLin.s_thumbsInRow, 1, images, imgDesc, imgActionIds, items, link, actionId, pids, null, -1, -1, null, Util.getCSKStringID(), -1, 8);
            imageWidget.setCommandListener(this);
            layout.addChild(imageWidget);
            layout.setAttribute(new javaNet.lang.Integer(actionId));
        }

        /// <summary>
        /// The markup for style 6 references image index 0, which is why m_moreArrowIcon is the
        /// first and only element of the image array passed to the control.
        /// </summary>
        private void addMoreButton(Layout layout, int strId, int actionId) {
            string markup = buildItemMarkup(STYLE_RegularBlue1S_MoreArrow, false, Str.t[strId], null, null);
            FTIControl more = new FTIControl(markup, new object[] {m_moreArrowIcon}, 0, -1, 1);
            more.setActionId(actionId);
            more.setImageMargins(0, 2, 1, 1);
            more.setVerticalAlignment(3);
            more.setHorizontalAlignment(2);
            more.setLinkCommand(PanelController.id2cmd(65558));
            layout.addChild(more);
        }

        /// <summary>
        /// Assembles escape-delimited tags around the given texts according to the style. A part is
        /// emitted only when it is non-null, and a newline separates only parts that are actually
        /// present. subline2 counts only when non-empty. A style value outside 0 to 8 returns an
        /// empty string.
        /// </summary>
        private string buildItemMarkup(int style, bool includeImage, string title, string subline1, string subline2) {
            bool isMore = subline2 != null && subline2.Length != 0;
            bool imageLeft = false;
            javaNet.lang.StringBuffer text = new javaNet.lang.StringBuffer();
            switch (style) {
            case STYLE_BoldBlue1S_RegularBlue1_optionalRegularBlue1:
            case STYLE_BoldBlue1_RegularBlue1_optionalRegularBlue1:
                // Styles 0 and 1 differ only in the extra tags wrapped around the title when style
                // 0 is chosen.
                if (style == STYLE_BoldBlue1S_RegularBlue1_optionalRegularBlue1) {
                    imageLeft = true;
                }
                // This image tag points at image index 0, so callers that set includeImage must
                // pass an image array whose first element is the picture.
                if (includeImage) {
                    text.append("\u001Bi:0\u001B");
                }
                if (title != null) {
                    text.append("\u001BF:2\u001B");
                    if (imageLeft) {
                        text.append("\u001BS:1\u001B");
                    }
                    text.append(title);
                    if (imageLeft) {
                        text.append("\u001BS0\u001B");
                    }
                }
                if (subline1 != null) {
                    if (title != null) {
                        text.append('\n');
                    }
                    text.append("\u001BF:0\u001B");
                    text.append("\u001BS:2\u001B");
                    text.append(subline1);
                    text.append("\u001BS0\u001B");
                }
                if (isMore) {
                    if (subline1 != null || title != null) {
                        text.append('\n');
                    }
                    text.append("\u001BF:0\u001B");
                    text.append("\u001BS:1\u001B");
                    text.append(subline2);
                    text.append("\u001BS0\u001B");
                }
                break;
            // In this style the closing tag is always written, and subline1 follows on the same
            // line after a space rather than a newline.
            case STYLE_BoldBlue1_RegularBlue1:
                if (includeImage) {
                    text.append("\u001Bi:0\u001B");
                }
                if (title != null) {
                    text.append("\u001BF:2\u001B");
                    text.append(title);
                }
                text.append("\u001BF:0\u001B");
                if (subline1 != null) {
                    text.append(" ");
                    text.append(subline1);
                }
                break;
            case STYLE_RegularBlueS2:
                if (title != null) {
                    text.append("\u001BF:0\u001B");
                    text.append("\u001BS:2\u001B");
                    text.append(title);
                    text.append("\u001BS0\u001B");
                }
                break;
            case STYLE_BoldBlue1S_RegularBlue1S_RegularBlue1S:
            case STYLE_BoldBlue1S_RegularGray1S_RegularBlue1S:
            case STYLE_BoldGray1S_RegularGray1S_RegularBlue1S:
                if (includeImage) {
                    text.append("\u001Bi:0\u001B");
                }
                if (title != null) {
                    // Style 8 wraps the title in a colour tag built from the hex of skin colour 3
                    // and closes it afterwards. Style 7 applies the same colour wrapping to
                    // subline1 instead.
                    if (style == STYLE_BoldGray1S_RegularGray1S_RegularBlue1S) {
                        text.append("\u001BFC:" + javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3)) + "\u001B");
                    }
                    text.append("\u001BF:2\u001B");
                    text.append("\u001BS:1\u001B");
                    text.append(title);
                    text.append("\u001BS0\u001B");
                    if (style == STYLE_BoldGray1S_RegularGray1S_RegularBlue1S) {
                        text.append("\u001BFC0\u001B");
                    }
                }
                if (subline1 != null) {
                    if (title != null) {
                        text.append('\n');
                    }
                    text.append("\u001BF:0\u001B");
                    if (style == STYLE_BoldBlue1S_RegularGray1S_RegularBlue1S) {
                        text.append("\u001BFC:" + javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3)) + "\u001B");
                    }
                    text.append("\u001BS:1\u001B");
                    text.append(subline1);
                    text.append("\u001BS0\u001B");
                    if (style == STYLE_BoldBlue1S_RegularGray1S_RegularBlue1S) {
                        text.append("\u001BFC0\u001B");
                    }
                }
                if (isMore) {
                    if (subline1 != null || title != null) {
                        text.append('\n');
                    }
                    text.append("\u001BF:0\u001B");
                    text.append("\u001BS:1\u001B");
                    text.append(subline2);
                    text.append("\u001BS0\u001B");
                }
                break;
            case STYLE_BoldBlue_RegularGray1S_RegularBlue2S:
                if (includeImage) {
                    text.append("\u001Bi:0\u001B");
                }
                if (title != null) {
                    text.append("\u001BF:2\u001B");
                    text.append(title);
                }
                if (subline1 != null) {
                    if (title != null) {
                        text.append('\n');
                    }
                    text.append("\u001BF:0\u001B");
                    text.append("\u001BFC:" + javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3)) + "\u001B");
                    text.append("\u001BS:1\u001B");
                    text.append(subline1);
                    text.append("\u001BS0\u001B");
                    text.append("\u001BFC0\u001B");
                }
                if (isMore) {
                    if (subline1 != null || title != null) {
                        text.append('\n');
                    }
                    text.append("\u001BF:0\u001B");
                    text.append("\u001BS:2\u001B");
                    text.append(subline2);
                    text.append("\u001BS0\u001B");
                }
                break;
            // Writes the title followed by an image tag for IMG_MORE_ARROW, which is 0. Nothing is
            // written when the title is null.
            case STYLE_RegularBlue1S_MoreArrow:
                if (title != null) {
                    text.append(title);
                    text.append(" \u001BI:" + IMG_MORE_ARROW + "\u001B");
                }
                break;
            }
            return text.ToString();
        }

        /// <summary>
        /// Takes the photo list from slot 1 of the cached object and builds a holder from the first
        /// photo only. A null object, an empty list, or any exception while reading or building
        /// gives null, and setAlbumsContent then substitutes a default icon.
        /// </summary>
        private ImageHolder getImageHolderFromPhotosObj(object[] cachedObj) {
            ImageHolder imgHolder = null;
            if (cachedObj != null) {
                object[] photos = (object[])cachedObj[1];
                if (photos != null && 0 < photos.Length) {
                    try {
                        imgHolder = getImageHolderFromPhotoObj((object[])photos[0]);
                    } catch (Exception) {
                        imgHolder = null;
                    }
                }
            }
            return imgHolder;
        }

        /// <summary>
        /// Tries three sources in order: raw bytes in IDX_PHOTO_DATA, then the string in slot 7
        /// loaded through IconManager together with slot 13, and otherwise a holder around a null
        /// image. The method never returns null.
        /// </summary>
        private ImageHolder getImageHolderFromPhotoObj(object[] photo) {
            ImageHolder imgHolder;
            byte[] imgBytes = (byte[])photo[IDX_PHOTO_DATA];
            if (imgBytes != null) {
                imgHolder = new ImageHolder(imgBytes, true);
            } else if (((string)photo[7]) != null) {
                imgHolder = IconManager.getImageHolder((string)photo[7], (string)photo[13], null, ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ, true, true);
            } else {
                imgHolder = new ImageHolder((javax.microedition.lcdui.Image)null);
            }
            return imgHolder;
        }

        /// <summary>
        /// Always uses style 1 with the image included, so imgHolder becomes image index 0 of the
        /// control.
        /// </summary>
        private FTIControl createStaticCenterChannel(string title, string subline, ImageHolder imgHolder, int actionId, javax.microedition.lcdui.Command linkCmd, int flags, bool showNotification) {
            string markup = buildItemMarkup(STYLE_BoldBlue1_RegularBlue1_optionalRegularBlue1, true, title, subline, null);
            // The notification overlay is added only when there is an image to carry it. It grows
            // by twice IMAGE_MARGIN in each dimension, so a 16-pixel icon with a margin of 2
            // becomes 20.
            if (showNotification && imgHolder != null) {
                ImageHolder notification = new ImageHolder(SkinManager.skinImage("nalert_stat.png"));
                notification.setWidth(notification.getWidth() + 2 * ResolutionSkinData.IMAGE_MARGIN);
                notification.setHeight(notification.getHeight() + 2 * ResolutionSkinData.IMAGE_MARGIN);
                imgHolder.setIconOverlay(notification, 2);
            }
            FTIControl item = new FTIControl( markup, new object[] {imgHolder}, 0, -1, flags);
            // An actionId of -1 or a null linkCmd means that setting is left unset on the control.
            if (actionId != -1) {
                item.setActionId(actionId);
            }
            if (linkCmd != null) {
                item.setLinkCommand(linkCmd);
            }
            if (imgHolder != null) {
                item.setImageMargins(0, 4, 2, 2);
            }
            return item;
        }

        /// <summary>
        /// Returns true only when the manager's channel state cache exists and the flag at this
        /// index is set.
        /// </summary>
        private bool hasChannelChanged(int pcChannelIndex) {
            if (myFlickrManager.m_cachePCChannelStates != null && myFlickrManager.m_cachePCChannelStates[pcChannelIndex]) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the album cache holds no photos and no network call was made. The
        /// count is read from slot 2 of albumPhotos as an Integer, so a non-null array must carry
        /// one there.
        /// </summary>
        private FTIControl setAlbumsContent(string[] myAlbumNames, object[] albumPhotos, bool bNetworkCallMade) {
            int cachePhotoCount = 0;
            string myAlbumsSubline = null;
            if (albumPhotos != null) {
                cachePhotoCount = ((javaNet.lang.Integer)albumPhotos[2]).intValue();
            }
            // The subline is built only for two or more names, and it shows the count minus one.
            // For example, 4 names passes 3 to string 985.
            if (myAlbumNames != null && 0 < myAlbumNames.Length && 1 < myAlbumNames.Length) {
                myAlbumsSubline = Util.buildString(Str.t[985], new object[] {new javaNet.lang.Integer(myAlbumNames.Length - 1)});
            }
            FTIControl myAlbumsChannel = null;
            if (0 < cachePhotoCount || bNetworkCallMade) {
                ImageHolder myAlbumsImg = getImageHolderFromPhotosObj(albumPhotos);
                if (myAlbumsImg == null) {
                    myAlbumsImg = IconManager.getImageHolder("yicon://image/image", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ);
                }
                string title;
                // A count of 0, which is reachable only when bNetworkCallMade is true, uses string
                // 1319. A count of 7 formats string 1320 with 7.
                if (cachePhotoCount <= 0) {
                    title = Str.t[1319];
                } else {
                    title = Util.buildString(Str.t[1320], new object[] {new javaNet.lang.Integer(cachePhotoCount)});
                }
                // While a network call is in flight, string 129 replaces the album subline. Flag
                // value 1 is used when cached photos exist, and STATEFLAG_HIDE_ONESEARCH is used
                // otherwise.
                myAlbumsChannel = createStaticCenterChannel(title, bNetworkCallMade ? Str.t[129] : myAlbumsSubline, myAlbumsImg, ACTION_MYPHOTOS, PanelController.id2cmd(65558), (0 < cachePhotoCount) ? 1 : STATEFLAG_HIDE_ONESEARCH, false);
            }
            return myAlbumsChannel;
        }

        /// <summary>
        /// Reads albums through an offline ticket and returns the name in slot 1 of each entry.
        /// With no albums it returns an empty array rather than null, so callers can read Length
        /// directly.
        /// </summary>
        private string[] getMyAlbumNames() {
            string[] myAlbumNames = new string[0];
            Ticket ticket = Ticket.createOfflineTicket();
            object[] myAlbums = myFlickrManager.getAlbums(ticket, null, true, false);
            if (myAlbums != null) {
                myAlbumNames = new string[myAlbums.Length];
                for (int i = 0; i < myAlbumNames.Length; i++) {
                    myAlbumNames[i] = (string)((object[])myAlbums[i])[1];
                }
            }
            return myAlbumNames;
        }

        /// <summary>
        /// Starts with STATEFLAG_HIDE_ONESEARCH and switches to flag 1 only when a cached contact
        /// list exists and no network call was made. A call in flight shows string 127 instead of a
        /// count. For example, 5 cached contacts formats string 987 with 5.
        /// </summary>
        private FTIControl setContactsListContent(bool bNetworkCallMade) {
            int tmpFlags = STATEFLAG_HIDE_ONESEARCH;
            Ticket ticket = Ticket.createOfflineTicket();
            object[] response = myFlickrManager.getContacts(ticket, true);
            string subline = null;
            if (bNetworkCallMade) {
                subline = Str.t[127];
            } else if (response != null) {
                tmpFlags = 1;
                subline = Util.buildString(Str.t[987], new object[] {new javaNet.lang.Integer(response.Length)});
            }
            FTIControl friendsChannel = null;
            // Returns null when there are no cached contacts, whether the response is null or
            // empty, unless a network call is in flight.
            if ((response != null && 0 < response.Length) || bNetworkCallMade) {
                friendsChannel = createStaticCenterChannel(Str.t[1156], subline, IconManager.getImageHolder("yicon://misc/contact", ResolutionSkinData.Width_LISQ, ResolutionSkinData.Height_LISQ), ACTION_CONTACTS, PanelController.id2cmd(65558), tmpFlags, false);
            }
            return friendsChannel;
        }
    }
}
