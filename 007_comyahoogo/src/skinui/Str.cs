/*
 * Holds the program's table of interface strings and the numbers that pick entries out of it.
 * Three loaders fill the shared array t in blocks. readFTUStrings parses a WBXML stream into slots
 * 0 to 91, readNormalStrings into slots 92 to 1457, and readDeviceSpecificStrings splits one
 * string and writes from slot 1458 on. The two stream loaders share readStrings, which walks the
 * string list, and each accepts a block only if its first entry parses to an expected number; the
 * first write of any block goes through setStrings, which creates t. Once a normal load has been
 * flagged as out of the jar, later normal loads only patch the entries they have text for, and the
 * named constants near the end reuse the slots of earlier ones.
 */
namespace com.yahoo.go.skinui {
    using javaNet.lang;
    using javaNet.io;
    using com.yahoo.go.j2me.wbxml;
    using com.yahoo.go.app;
    using System.IO;
    using com.yahoo.go.util;

    /// <summary>
    /// Nothing here is per-instance: every member is static or const. Public const ints are copied
    /// into calling code when it compiles, so a value changed here reaches another assembly only
    /// after that assembly is rebuilt as well.
    /// </summary>
    public sealed class Str {
        /// <summary>
        /// WBXML tag token of the element that wraps the string list, compared with p.getName() in
        /// readStrings. A start tag with this token is stepped into rather than skipped, and its
        /// end tag ends the read even if the buffer still has room.
        /// </summary>
        private const int T_APPCFG_UISTRINGLIST = 47;
        /// <summary>
        /// WBXML tag token of a single string element. In readStrings its start tag clears the text
        /// buffer and its end tag stores the buffered text as the next entry and advances the
        /// count.
        /// </summary>
        private const int T_APPCFG_STRING = 3;
        /// <summary>
        /// Every constant from here down to XSCROLLTAP_ZX holds the value 1, so comparing against
        /// them can't tell one from another. Two of them can't be case labels in the same C#
        /// switch, because duplicate constant case labels are a compile error.
        /// </summary>
        public const int XMULTITAP_0 = 1;
        public const int XMULTITAP_1 = 1;
        public const int XMULTITAP_2 = 1;
        public const int XMULTITAP_3 = 1;
        public const int XMULTITAP_4 = 1;
        public const int XMULTITAP_5 = 1;
        public const int XMULTITAP_6 = 1;
        public const int XMULTITAP_7 = 1;
        public const int XMULTITAP_8 = 1;
        public const int XMULTITAP_9 = 1;
        public const int XMULTITAP_STAR = 1;
        public const int XMULTITAP_POUND = 1;
        public const int XMULTITAP_abc = 1;
        public const int XMULTITAP_ABC = 1;
        public const int XMULTITAP_Abc = 1;
        public const int XMULTITAP_123 = 1;
        /// <summary>
        /// The digit in the POS_ names is part of the name only; each of these holds 1 like the
        /// rest of the run.
        /// </summary>
        public const int XMULTITAP_POS_0 = 1;
        public const int XMULTITAP_POS_1 = 1;
        public const int XMULTITAP_POS_2 = 1;
        public const int XMULTITAP_POS_3 = 1;
        public const int XMULTITAP_POS_4 = 1;
        public const int XMULTITAP_POS_5 = 1;
        public const int XMULTITAP_POS_6 = 1;
        public const int XMULTITAP_POS_7 = 1;
        public const int XMULTITAP_POS_8 = 1;
        public const int XMULTITAP_POS_9 = 1;
        /// <summary>
        /// The XASCII_ constants follow the same pattern and hold 1 each.
        /// </summary>
        public const int XASCII_DIGITS = 1;
        public const int XASCII_POUND = 1;
        public const int XASCII_STAR = 1;
        public const int XASCII_PLUS = 1;
        /// <summary>
        /// The letter-pair XMULTITAP_ names hold 1 as well; none of them depends on the letters in
        /// its name.
        /// </summary>
        public const int XMULTITAP_AS = 1;
        public const int XMULTITAP_BN = 1;
        public const int XMULTITAP_CV = 1;
        public const int XMULTITAP_DF = 1;
        public const int XMULTITAP_ER = 1;
        public const int XMULTITAP_GH = 1;
        public const int XMULTITAP_JK = 1;
        public const int XMULTITAP_L = 1;
        public const int XMULTITAP_M = 1;
        public const int XMULTITAP_OP = 1;
        public const int XMULTITAP_QW = 1;
        public const int XMULTITAP_SPACE = 1;
        public const int XMULTITAP_SYM = 1;
        public const int XMULTITAP_TY = 1;
        public const int XMULTITAP_UI = 1;
        public const int XMULTITAP_ZX = 1;
        public const int XMULTITAP_ZXSYM = 1;
        /// <summary>
        /// The numeric suffixes of these XSCROLLTAP_ names go from 65 to 90 in order, but the value
        /// of each constant is 1 regardless of its suffix.
        /// </summary>
        public const int XSCROLLTAP_65 = 1;
        public const int XSCROLLTAP_66 = 1;
        public const int XSCROLLTAP_67 = 1;
        public const int XSCROLLTAP_68 = 1;
        public const int XSCROLLTAP_69 = 1;
        public const int XSCROLLTAP_70 = 1;
        public const int XSCROLLTAP_71 = 1;
        public const int XSCROLLTAP_72 = 1;
        public const int XSCROLLTAP_73 = 1;
        public const int XSCROLLTAP_74 = 1;
        public const int XSCROLLTAP_75 = 1;
        public const int XSCROLLTAP_76 = 1;
        public const int XSCROLLTAP_77 = 1;
        public const int XSCROLLTAP_78 = 1;
        public const int XSCROLLTAP_79 = 1;
        public const int XSCROLLTAP_80 = 1;
        public const int XSCROLLTAP_81 = 1;
        public const int XSCROLLTAP_82 = 1;
        public const int XSCROLLTAP_83 = 1;
        public const int XSCROLLTAP_84 = 1;
        public const int XSCROLLTAP_85 = 1;
        public const int XSCROLLTAP_86 = 1;
        public const int XSCROLLTAP_87 = 1;
        public const int XSCROLLTAP_88 = 1;
        public const int XSCROLLTAP_89 = 1;
        public const int XSCROLLTAP_90 = 1;
        /// <summary>
        /// The letter-pair XSCROLLTAP_ names close the run of constants fixed at 1; from
        /// CONFIG_CONFIGURATION_ERROR on, each value differs from the others.
        /// </summary>
        public const int XSCROLLTAP_AS = 1;
        public const int XSCROLLTAP_BN = 1;
        public const int XSCROLLTAP_CV = 1;
        public const int XSCROLLTAP_DF = 1;
        public const int XSCROLLTAP_ER = 1;
        public const int XSCROLLTAP_GH = 1;
        public const int XSCROLLTAP_JK = 1;
        public const int XSCROLLTAP_L = 1;
        public const int XSCROLLTAP_M = 1;
        public const int XSCROLLTAP_OP = 1;
        public const int XSCROLLTAP_QW = 1;
        public const int XSCROLLTAP_SPACE = 1;
        public const int XSCROLLTAP_TY = 1;
        public const int XSCROLLTAP_UI = 1;
        public const int XSCROLLTAP_ZX = 1;

        /// <summary>
        /// From here the values line up with positions in t. Values 1 to 91 fall in the first
        /// block, which readFTUStrings writes at offset 0; position 0 of that block is its check
        /// entry (CRC32_FTU_IDX), which is why numbering starts at 1. Example: CMD_OK = 21 is entry
        /// 21 of the 92 strings readFTUStrings accepts, stored in t[21].
        /// </summary>
        public const int CONFIG_CONFIGURATION_ERROR = 1;
        public const int ERROR_SPLASH_RMS_INIT_FAILS = 2;
        public const int EXT_RALLALIN_HELPTEXT_2 = 3;
        public const int EXT_RALLALIN_HELPTEXT_3 = 4;
        public const int SPLASH_DEVICE_FULL = 5;
        public const int SPLASH_EXIT = 6;
        public const int SPLASH_UNSUPPORTED_DEVICE = 7;
        public const int SPLASH_UNSUPPORTED_RESOLUTION = 8;
        public const int YAHOO_DO_YOU_WANT_TO_QUIT2 = 9;
        public const int YAHOO_DOWNLOAD_COUNTRY = 10;
        public const int YAHOO_ABORTFTU = 11;
        /// <summary>
        /// These command labels sit in the first block, so they are filled as soon as
        /// readFTUStrings succeeds, even if no normal block has been read yet.
        /// </summary>
        public const int CMD_BACK = 12;
        public const int CMD_CANCEL = 13;
        public const int CMD_CHANGE = 14;
        public const int CMD_CLEAR = 15;
        public const int CMD_DONE = 16;
        public const int CMD_EXIT = 17;
        public const int CMD_MORE = 18;
        public const int CMD_NEXT = 19;
        public const int CMD_NO = 20;
        public const int CMD_OK = 21;
        public const int CMD_OPEN = 22;
        public const int CMD_OPTIONS3 = 23;
        public const int CMD_SELECT = 24;
        public const int CMD_YES = 25;
        public const int YAHOO_CMD_SAVE3 = 26;
        public const int CMD_SEARCH = 27;
        public const int CMD_CLOSE = 28;
        public const int CMD_ONESEARCH = 29;
        public const int YAHOO_CMD_LOGIN3 = 30;
        public const int YAHOO_HELP = 31;
        /// <summary>
        /// s_commonStringsOK is set only by readNormalStrings, so it says nothing about whether
        /// these first-block slots hold text; the return value of readFTUStrings is what reports
        /// that.
        /// </summary>
        public const int CONFIG_UPDATING2 = 32;
        public const int EXT_RALLALIN_HELPTEXT_1 = 33;
        public const int FTU_START_TEXT_1 = 34;
        public const int SPLASH_WELCOME = 35;
        public const int SPLASH_WELCOME_NAME = 36;
        /// <summary>
        /// Only the session entry of this group lives in the first block;
        /// YAHOO_SETTINGS_DATA_TRAFFIC_COUNTER and its neighbours are at 1263 to 1265 in the normal
        /// block, so they load at a different time.
        /// </summary>
        public const int YAHOO_SETTINGS_DATA_TRAFFIC_SESSION = 37;
        public const int YAHOO_CONFIGURING_RALLALIN = 38;
        public const int YAHOO = 39;
        public const int YAHOO_GO_SETUP = 40;
        public const int YAHOO_GO_SETUP_CHECKING = 41;
        public const int YAHOO_GO_SETUP_CONFIGURING = 42;
        public const int YAHOO_GO_SETUP_CONNECTING = 43;
        /// <summary>
        /// The two country-choice entries are adjacent, 44 and 45, so the second is the first plus
        /// 1 under the current numbering.
        /// </summary>
        public const int YAHOO_CHOOSE_COUNTRY_INTERNATIONAL = 44;
        public const int YAHOO_CHOOSE_COUNTRY_INTERNATIONAL_1 = 45;
        public const int CMD_WAKE_UP = 46;
        /// <summary>
        /// CMD_SELECT_2 shares the number 47 with T_APPCFG_UISTRINGLIST, but the two are used in
        /// different places: this one as a slot in t, the other as a parser tag token in
        /// readStrings.
        /// </summary>
        public const int CMD_SELECT_2 = 47;
        public const int CONFIG_ERROR_NETWORK = 48;
        public const int SEARCH_LOADING = 49;
        public const int NETWORK_ERROR_1 = 50;
        public const int NETWORK_OUT_OF_RANGE = 51;
        public const int RALLALIN_NETWORK_BUSY_ERROR = 52;
        public const int RALLALIN_NETWORK_BUSY_INFO = 53;
        public const int ERROR_FATAL = 54;
        public const int DATE_ENTRY_MASK = 55;
        public const int CMD_EDIT = 56;
        public const int CMD_LRU = 57;
        public const int CMD_OPENLINK = 58;
        /// <summary>
        /// UTIL_MONDAY to UTIL_SUNDAY run 59 to 65 in week order, so UTIL_MONDAY + n picks the day
        /// n places after Monday for n from 0 to 6; for example n = 4 gives 63, which is
        /// UTIL_FRIDAY.
        /// </summary>
        public const int UTIL_MONDAY = 59;
        public const int UTIL_TUESDAY = 60;
        public const int UTIL_WEDNESDAY = 61;
        public const int UTIL_THURSDAY = 62;
        public const int UTIL_FRIDAY = 63;
        public const int UTIL_SATURDAY = 64;
        public const int UTIL_SUNDAY = 65;
        public const int LABEL_LOADING_PROFILE = 66;
        public const int FLICKR_MORE_CONTACTS = 67;
        public const int SEARCH_TITLE_ENTER_COMMENT = 68;
        public const int CMD_NOT_NOW = 69;
        public const int FTU_RALLALIN_UPDATE_MANDATORY = 70;
        public const int FTU_RALLALIN_UPDATE = 71;
        public const int CMD_BACKTOCAROUSEL = 72;
        public const int CMD_WIDGETHOME = 73;
        public const int CMD_GOTO = 74;
        public const int CMD_YAHOO = 75;
        /// <summary>
        /// The three PIM_ entries 76, 77 and 78 are in the first block; the rest of the PIM_ names
        /// start at 247 in the normal block.
        /// </summary>
        public const int PIM_SYNC_CONTACTS = 76;
        public const int PIM_IMPORT_CONTACTS = 77;
        public const int PIM_READING_CONTACTS = 78;
        public const int CMD_MYWIDGETS = 79;
        public const int YAHOO_SETTINGS_GENERAL = 80;
        public const int CONFIG_ERROR_DEFAULT_URL_IS_MISSING = 81;
        public const int SPLASHCREEN_FTU_ONLINE_CONNECTION = 82;
        public const int CONFIG_ERROR_INITIAL_LOADING_FAILED = 83;
        public const int SPLASHCREEN_FTU_ONLINE_CONNECTION_ERROR = 84;
        public const int LOCAL_LOADING = 85;
        public const int SPLASHCREEN_FTU_INITIALIZATION_ERROR = 86;
        public const int WIDGETS_FOOTER_POWERED_BY = 87;
        public const int WIDGETS_FOOTER_YAHOO_WIDGETS = 88;
        public const int ONE_CONNECT = 89;
        /// <summary>
        /// The _SHORT variants are placed right after the last long command labels, at 90 and 91,
        /// not next to CMD_CANCEL (13) and CMD_OPTIONS3 (23), so a short form is not its long form
        /// plus a fixed offset.
        /// </summary>
        public const int CMD_CANCEL_SHORT = 90;
        /// <summary>
        /// This is slot 91, the last one of the first block, since STRING_COUNT_FTU is 92 and
        /// covers slots 0 to 91. A new first-block constant would need 92, which is the normal
        /// block's check slot, so STRING_COUNT_FTU and every later value would have to move
        /// together.
        /// </summary>
        public const int CMD_OPTIONS3_SHORT = 91;

        /* ------------------ end of first block ------------------ */

        public const int ASK_FOR_PHONE_CALL = 93;
        /// <summary>
        /// Values from here are in the normal block, which readNormalStrings writes at offset
        /// STRING_COUNT_FTU (92); slot 92 holds that block's check entry, so the constants resume
        /// at 93. A value v is entry v - 92 of the normal stream: BROWSER_ERROR_CONNECT = 94 is
        /// normal[2], and ASK_FOR_PHONE_CALL = 93 is normal[1].
        /// </summary>
        public const int BROWSER_ERROR_CONNECT = 94;
        public const int BROWSER_ERROR_EXCEPTION = 95;
        public const int BROWSER_ERROR_OUT_OF_MEMORY = 96;
        public const int BROWSER_ERROR_SECURE_CONNECT = 97;
        public const int BROWSER_ERROR_SECURE_TEXT = 98;
        public const int BROWSER_ERROR_TEXT = 99;
        public const int BROWSER_EXIT_TEXT = 100;
        public const int CANCEL_QUESTION = 101;
        public const int CONTACTS_SEARCH_PROGRESS = 102;
        public const int CONTACTS_SEARCH_TIP = 103;
        public const int EMAIL_CAPTCHA_DIALOG_VERIFICATION = 104;
        public const int EMAIL_CAPTCHA_REQUEST = 105;
        public const int EMAIL_CHECK_ACTIVATION = 106;
        public const int EMAIL_COMPOSE_EMAIL = 107;
        public const int EMAIL_FTU_MSG2 = 108;
        public const int EMAIL_NO_EMAILS = 109;
        public const int EMAIL_NO_RECIPIENT = 110;

        /// <summary>
        /// The normal block has no per-entry check: a stream that stops short still loads, and on a
        /// first load the slots past its last entry are set to null. EMAIL_NO_SUBJECT = 111 is
        /// normal[19], so it is filled only if the stream holds at least 20 strings.
        /// </summary>
        public const int EMAIL_NO_SUBJECT = 111;
        public const int EMAIL_OVERWRITE_EXISTING_FILE = 112;
        public const int EXITQUESTION = 113;
        /// <summary>
        /// The EXT_RALLALIN_UPDATE entries run 114 to 122 without gaps; the three
        /// EXT_RALLALIN_CMD_UPDATE_ labels are elsewhere, at 612 to 614.
        /// </summary>
        public const int EXT_RALLALIN_UPDATE = 114;
        public const int EXT_RALLALIN_UPDATE_AVAILABLE = 115;
        public const int EXT_RALLALIN_UPDATE_DLG_MANDATORY = 116;
        public const int EXT_RALLALIN_UPDATE_DLG_NORMAL = 117;
        public const int EXT_RALLALIN_UPDATE_DLG_SECURITY = 118;
        public const int EXT_RALLALIN_UPDATE_IN_3STEPS = 119;
        public const int EXT_RALLALIN_UPDATE_IN_3STEPS_STEPS = 120;
        public const int EXT_RALLALIN_UPDATE_MANDANTORY = 121;
        public const int EXT_RALLALIN_UPGRADING_YAHOO_GO = 122;
        /// <summary>
        /// FLICKER_ and FLICKR_ names share one run starting at 123; the spelling of the prefix has
        /// no effect on where a string is stored.
        /// </summary>
        public const int FLICKER_DELETE_PHOTO_QUERY = 123;
        public const int FLICKER_DELETE_PHOTOS_QUERY = 124;
        public const int FLICKR_ADDED_AS_FAVORITE = 125;
        public const int FLICKR_CHECK_COMMENTS = 126;
        public const int FLICKR_CHECK_CONTACTS_WC = 127;
        public const int FLICKR_CHECK_FAVORITES_WC = 128;
        public const int FLICKR_CHECK_PHOTOS_WC = 129;
        public const int FLICKR_CHOOSE_SCREEN_NAME_AVAILABLE = 130;
        public const int FLICKR_CHOOSE_SCREEN_NAME_TAKEN = 131;
        public const int FLICKR_COMMENT_DELETED = 132;
        public const int FLICKR_COMMENTS_NO_SUB_WC = 133;
        public const int FLICKR_CONTACTS_NO_WC = 134;
        public const int FLICKR_DELETE_COMMENT_QUERY = 135;
        public const int FLICKR_FAVE_NO_SUB_WC = 136;
        public const int FLICKR_INVITE_CANCEL = 137;
        public const int FLICKR_INVITE_DESC = 138;
        public const int FLICKR_INVITE_MARK = 139;
        public const int FLICKR_INVITE_MESSAGE = 140;
        public const int FLICKR_INVITE_SIGNUP_TEXT = 141;
        public const int FLICKR_INVITE_SUB_WC = 142;
        public const int FLICKR_INVITE_SUBJECT = 143;
        public const int FLICKR_MY_PHOTOS_NO_WC = 144;
        public const int FLICKR_NO_ACTIVITY = 145;
        public const int FLICKR_NO_LOCAL_PHOTOS = 146;
        public const int FLICKR_NO_PHOTOS_FOUND_IN_STREAM = 147;
        public const int FLICKR_NO_PHOTOS_SELECTED = 148;
        public const int FLICKR_NO_PHOTOS_SELECTED_DELETE = 149;
        public const int FLICKR_NO_UPLOAD_ACCESS = 150;
        public const int FLICKR_PRIVACY_DESC = 151;
        public const int FLICKR_RECENT_ACTIVITY_NO_SUB_WC = 152;
        public const int FLICKR_SEARCH_NO_RESULTS_BODY = 153;
        public const int FLICKR_SIGN_UP_WAITING = 154;
        public const int FLICKR_UPDATING_INFO_TEXT = 155;
        public const int FLICKR_UPLOAD_CANCEL = 156;
        public const int FLICKR_UPLOAD_GRID_WARNING = 157;
        public const int FLICKR_UPLOAD_SUB_WC = 158;
        /// <summary>
        /// FLICKR_PHOTOS_UPLOADED and UPLOAD_DONE further down are both defined as this constant,
        /// so all three names read slot 159.
        /// </summary>
        public const int FLICKR_UPLOAD_SUCCESS = 159;
        public const int FLICKR_UPLOAD_WARN = 160;
        /// <summary>
        /// readStrings joins the text events of a string element as they come, with no trimming or
        /// substitution, so whatever placeholder text these _X_ entries carry reaches the reader
        /// exactly as stored.
        /// </summary>
        public const int FLICKR_USERNAME_X_COLLISION = 161;
        public const int FLICKR_USERNAME_X_IS_AVAILABLE = 162;
        public const int FLICKR_USERNAME_X_IS_TAKEN = 163;
        public const int FLICKR_WELCOME_X = 164;
        public const int FLICKR_X_PHOTOS_DELETED = 165;
        /// <summary>
        /// INTERSTITIAL_ values 166 to 174 are one run, but more INTERSTITIAL_ entries appear at
        /// 391 to 396, 632 and 1346, so the prefix does not mark one contiguous range.
        /// </summary>
        public const int INTERSTITIAL_ARTICLE = 166;
        public const int INTERSTITIAL_FLICKR_COMMENT = 167;
        public const int INTERSTITIAL_FLICKR_DEFAULT = 168;
        public const int INTERSTITIAL_FLICKR_FULL_SCREEN = 169;
        public const int INTERSTITIAL_FLICKR_STREAM = 170;
        public const int INTERSTITIAL_GENERIC = 171;
        public const int INTERSTITIAL_INLINE_BROWSER = 172;
        public const int INTERSTITIAL_MAIL = 173;
        public const int INTERSTITIAL_SEARCH_RESULT = 174;
        /// <summary>
        /// LOCAL_ entries start at 175 but others are spread up to 1437, with other prefixes in
        /// between; no single range covers all of them.
        /// </summary>
        public const int LOCAL_CONFIRM_ADDRESS = 175;
        public const int LOCAL_DD_NOT_SUPPORTED = 176;
        public const int LOCAL_DD_TIP_NEW = 177;
        public const int LOCAL_DD_VALID_END = 178;
        public const int LOCAL_DD_VALID_START = 179;
        public const int LOCAL_DEL_SAVED_LOC = 180;
        public const int LOCAL_DELETE_ROUTES_PROMPT = 181;
        public const int LOCAL_DELETE_SAVED_LOC_ERROR = 182;
        public const int LOCAL_DELETE_SAVED_ROUTE_ERROR = 183;
        public const int LOCAL_DETAILS = 184;
        public const int LOCAL_DIRECTION = 185;
        public const int LOCAL_ENTER_LOC = 186;
        public const int LOCAL_ENTER_NAME = 187;
        public const int LOCAL_ERROR_DD_NOT_AVAILABLE = 188;
        public const int LOCAL_ESTIMATION = 189;
        public const int LOCAL_INFO_CONTINUE_POINT = 190;
        public const int LOCAL_LOADING_MAP_FOR = 191;
        public const int LOCAL_LOC_SAVED_AS = 192;
        public const int LOCAL_LOOKING_ADDRESS = 193;
        public const int LOCAL_MAP_POI_TIP = 194;
        public const int LOCAL_MORE_ALERTS = 195;
        public const int LOCAL_NO_ADDRESS_FOUND = 196;
        public const int LOCAL_NO_ALERTS = 197;
        public const int LOCAL_NO_INFORMATION = 198;
        public const int LOCAL_NONE_OF_THESE = 199;
        public const int LOCAL_RECENTLY_USED = 200;
        public const int LOCAL_RELATED_LOC = 201;
        public const int LOCAL_ROUTE_ALREADY = 202;
        public const int LOCAL_SAVED_LOCATIONS = 203;
        public const int LOCAL_SEARCH_FOR = 204;
        public const int LOCAL_SELECT_ONE = 205;
        public const int LOCAL_SEVERITY = 206;
        public const int LOCAL_SHOW_ON_MAP = 207;
        public const int LOCAL_TP_DIST_FMT = 208;
        public const int LOCAL_TRAFFIC_WATCH = 209;
        public const int LOCAL_WATCHED_ROUTES = 210;
        public const int LOCAL_YOU_ENTERED = 211;
        public const int LOCAL_YOUR_DESTINATION = 212;
        public const int LOCAL_YOUR_STARTING = 213;
        /// <summary>
        /// The two lines of the age error are adjacent, 214 and 215, so LINE2 = LINE1 + 1 under the
        /// current numbering.
        /// </summary>
        public const int LOGIN_AGE_ERROR_LINE1 = 214;
        public const int LOGIN_AGE_ERROR_LINE2 = 215;
        public const int LOGIN_RECOVERY_INTERSTITIAL = 216;
        public const int LOGIN_REQUIRED_NOTE = 217;
        public const int LOGIN_REQUIRED_QUERY = 218;
        public const int LOGIN_RESTORE_QUESTION = 219;
        public const int NEW_TEXT_SELECTION_CHANGED = 220;
        public const int NEWS_DIALOG_KEEP_ONE_SOURCE = 221;
        public const int NEWS_DIALOG_X_ADDED_TO_X = 222;
        public const int NEWS_ERROR_FETCHING_ARTICLE = 223;
        public const int NEWS_ERROR_FETCHING_CATEGORY = 224;
        public const int NEWS_ERROR_SOURCE_NOT_FOUND = 225;
        public const int NEWS_PROG_REG_DIALOG = 226;
        public const int NEWS_TEXT_ADD_SOURCE_TO = 227;
        public const int NEWS_TEXT_ERROR_FETCHING_FEED = 228;
        public const int NEWS_TEXT_FETCHING_ARTICLES = 229;
        public const int NEWS_TEXT_FETCHING_SOURCES = 230;
        public const int NEWS_TEXT_LOADING_CATALOG = 231;
        public const int NEWS_TEXT_NO_ARTICLE_AVAILABLE = 232;
        public const int NEWS_TEXT_NO_ARTICLES_AVAILABLE = 233;
        public const int NEWS_TEXT_NO_SOURCES_AVAILABLE = 234;
        public const int NEWS_TEXT_X_SOURCE_ADDED = 235;
        public const int NEWS_WATCHLIST_EMPTY_INFO = 236;
        /// <summary>
        /// Where a PHOTO_ body and header pair both exist, the body is one slot below its header:
        /// 237 and 238, 240 and 241, 242 and 243. PHOTO_DELETING_COMMENT_HEADER at 239 has no body
        /// entry.
        /// </summary>
        public const int PHOTO_ADDING_COMMENT_BODY = 237;
        public const int PHOTO_ADDING_COMMENT_HEADER = 238;
        public const int PHOTO_DELETING_COMMENT_HEADER = 239;
        public const int PHOTO_DELETING_PHOTO_BODY = 240;
        public const int PHOTO_DELETING_PHOTO_HEADER = 241;
        public const int PHOTO_DELETING_PHOTOS_BODY = 242;
        public const int PHOTO_DELETING_PHOTOS_HEADER = 243;
        public const int PHOTO_LOADING_CONTENT_HEADER = 244;
        public const int PHOTO_LOADING_PHOTO_HEADER = 245;
        public const int PHOTO_LOADING_PHOTOS_HEADER = 246;
        public const int PIM_CANCELED = 247;
        public const int PIM_CHECK_FOR_CHANGES = 248;
        public const int PIM_ERROR = 249;
        public const int PIM_PROVISION_DEVICE = 250;
        /// <summary>
        /// The singular status texts 251 to 253 and the plural ones 254 to 256 are in the same
        /// order (added, deleted, updated), so each plural is its singular plus 3; for example 252
        /// + 3 = 255.
        /// </summary>
        public const int PIM_STATUS_CONTACT_ADDED = 251;
        public const int PIM_STATUS_CONTACT_DELETED = 252;
        public const int PIM_STATUS_CONTACT_UPDATED = 253;
        public const int PIM_STATUS_CONTACTS_ADDED = 254;
        public const int PIM_STATUS_CONTACTS_DELETED = 255;
        public const int PIM_STATUS_CONTACTS_UPDATED = 256;
        public const int PIM_WAIT = 257;
        public const int PROGRESSIVE_REG_ERROR_NO_PHONE = 258;
        public const int PROGRESSIVE_REG_ERROR_PROGRESS = 259;
        public const int PROGRESSIVE_REG_ERROR_SERVER = 260;
        public const int PROGRESSIVE_REG_TIP_TEXT = 261;
        public const int PROGRESSIVE_SIGN_IN_RESULT_TEXT = 262;
        public const int PROGRESSIVE_SIGN_IN_RESULT_TITLE = 263;
        public const int PROGRESSIVE_SIGN_IN_TIP = 264;
        public const int SEARCH_ADD_FAILURE = 265;
        public const int SEARCH_ADD_SUCCESS = 266;
        public const int SEARCH_DATA_MISSING_OFFLINE = 267;
        public const int SEARCH_LOADING_RESULTS_FAILED = 268;
        /// <summary>
        /// This entry, NEWS_PROG_REG_DIALOG at 226 and YAHOO_PROG_REG_PANEL_DIALOG at 305 are
        /// separate slots, so changing the text of one leaves the others as they are.
        /// </summary>
        public const int SEARCH_PROG_REG_DIALOG = 269;
        public const int SEARCH_RATING_RATE_QUERY = 270;
        public const int SEARCH_RECENT_SEARCHES_QUERY = 271;
        public const int SEARCH_SET_CONTENT_SUCCESSFULL = 272;
        public const int SEARCH_SETTINGS_HOWTOHANDLE = 273;
        public const int SEARCH_TOP_SEARCHES_INFO_DEFAULT = 274;
        /// <summary>
        /// As with the photo pairs, each BODY sits one slot below its HEADER here: 275 and 276, 277
        /// and 278.
        /// </summary>
        public const int SEARCH_TOP_SEARCHES_INFO_NO_RESULTS_BODY = 275;
        public const int SEARCH_TOP_SEARCHES_INFO_NO_RESULTS_HEADER = 276;
        public const int SEARCH_TOP_SEARCHES_INFO_NO_SEARCH_TERM_BODY = 277;
        public const int SEARCH_TOP_SEARCHES_INFO_NO_SEARCH_TERM_HEADER = 278;
        public const int SEARCH2_RATING_IDENTITY = 279;
        /// <summary>
        /// The SEND_INVITATION_ entries 280 to 283 are adjacent; SEND_INVITATION_SEND_PAGE_TO and
        /// SEND_INVITATION_SHARE_RALLALIN_WITH are separate, at 697 and 698.
        /// </summary>
        public const int SEND_INVITATION_ERROR = 280;
        public const int SEND_INVITATION_ERROR_ADDR = 281;
        public const int SEND_INVITATION_ERROR_NO_RETRY = 282;
        public const int SEND_INVITATION_INFORMATION = 283;
        public const int SETTINGS_CHANGES_MADE = 284;
        public const int UPG_SOL_DIALOG = 285;
        public const int UPG_SOL_GET_YAHOO_ID = 286;
        public const int UPG_SOL_MORE_COOL_FEATURES = 287;
        public const int WEATHER_COULDNOT_SETDEFAULT_CITY = 288;
        public const int WEATHER_NO_DATA = 289;
        public const int WEATHER_NO_RESULTS = 290;
        public const int WEATHER_PLEASE_WAIT = 291;
        public const int YAHOO_ABOUT_COPYRIGHT = 292;
        public const int YAHOO_DD_COPYRIGHT = 293;
        public const int YAHOO_ENTER_PW = 294;
        public const int YAHOO_ENTER_USERNAME = 295;
        public const int YAHOO_INTERNAL_ERROR = 296;
        public const int YAHOO_INVALID_INPUT = 297;
        public const int YAHOO_LOGIN_ERROR = 298;
        public const int YAHOO_MAIL_2 = 299;
        public const int YAHOO_MAIL_ALERT_SETTINGS_SAVED = 300;
        public const int YAHOO_MAIL_DEACTIVATE_WARNING = 301;
        public const int YAHOO_MAP_COPYRIGHT = 302;
        public const int YAHOO_NETWORK_INFORMATION = 303;
        public const int YAHOO_PLEASE_WAIT = 304;
        public const int YAHOO_PROG_REG_PANEL_DIALOG = 305;
        public const int YAHOO_RESET_ARE_YOU_SURE = 306;
        public const int YAHOO_RESET_DATA_WARNING = 307;
        public const int YAHOO_RESETTING_IN_PROGRESS = 308;
        public const int YAHOO_SAVE_DONE = 309;
        public const int YAHOO_SECURITY_WARNING = 310;
        public const int YAHOO_SETTINGS_GENERAL_BASIC = 311;
        public const int YAHOO_SETTINGS_GENERAL_CKM = 312;
        public const int YAHOO_SETTINGS_GENERAL_FMI = 313;
        public const int YAHOO_SETTINGS_GENERAL_FOOTER = 314;
        public const int YAHOO_SETTINGS_GENERAL_LOCATION = 315;
        public const int YAHOO_SETTINGS_GENERAL_MYCITY = 316;
        public const int YAHOO_SETTINGS_GENERAL_NIGHTTIME2 = 317;
        public const int YAHOO_SETTINGS_GENERAL_ONLINE2 = 318;
        /// <summary>
        /// PERIOD0 has no _SHORT entry, so the layout is 319, then 320 and 321, 322 and 323, 324
        /// and 325. For n from 1 to 3, PERIODn = 318 + 2n and its _SHORT is one more; n = 0 does
        /// not fit this formula.
        /// </summary>
        public const int YAHOO_SETTINGS_GENERAL_PERIOD0 = 319;
        public const int YAHOO_SETTINGS_GENERAL_PERIOD1 = 320;
        public const int YAHOO_SETTINGS_GENERAL_PERIOD1_SHORT = 321;
        public const int YAHOO_SETTINGS_GENERAL_PERIOD2 = 322;
        public const int YAHOO_SETTINGS_GENERAL_PERIOD2_SHORT = 323;
        public const int YAHOO_SETTINGS_GENERAL_PERIOD3 = 324;
        public const int YAHOO_SETTINGS_GENERAL_PERIOD3_SHORT = 325;
        public const int YAHOO_SETTINGS_GENERAL_TEMPDIST = 326;
        public const int YAHOO_SETTINGS_GENERAL_UNITS = 327;
        public const int YAHOO_SETTINGS_MAIL_ALERT = 328;
        public const int LOCAL_REFRESH_SEARCH = 329;
        public const int WEATHER_ENTRYPOINT_FORECAST = 330;
        public const int AB_CHECKBOX_LABEL_MARK_AS_FAMILY = 331;
        public const int AB_CHECKBOX_LABEL_MARK_AS_FRIEND = 332;
        public const int AB_LABEL_ADD_MAIL_RECIPIENT = 333;
        public const int AB_LABEL_LIST_NO_ENTRIES = 334;
        public const int AB_LABEL_REPORT_ABUSE_EMAIL_MISSING = 335;
        public const int AB_LABEL_REPORT_ABUSE_REPORTEE_MISSING = 336;
        public const int AB_LOADING_TEXT_UPDATES_FROM = 337;
        public const int AB_MSG_DELETE_ERROR = 338;
        public const int AB_MSG_DELETE_QUERY = 339;
        public const int AB_MSG_DELETE_SUCCESS = 340;
        public const int AB_MSG_EDIT_FIELD_ERROR_GENERIC = 341;
        public const int AB_MSG_EDIT_FIELD_ERROR_INVALID_DATE = 342;
        public const int AB_MSG_EDIT_FIELD_ERROR_NO_TEXT = 343;
        public const int AB_MSG_EDIT_FIELD_ERROR_STORE = 344;
        public const int AB_MSG_EDIT_RECORD_CANCEL_QUERY = 345;
        public const int AB_MSG_EDIT_RECORD_ERROR_REQUIRED_FIELDS = 346;
        public const int AB_MSG_EDIT_RECORD_ERROR_STORE = 347;
        public const int AB_MSG_INITIAL_SYNC_QUERY = 348;
        public const int AB_MSG_SEND_SMS_ERROR = 349;
        public const int AB_MSG_SEND_SMS_PROGRESS = 350;
        public const int AB_MSG_SEND_SMS_SUCCESS = 351;
        /// <summary>
        /// The three PRESYNC bullet entries B1 to B3 are adjacent, 352 to 354, followed by the
        /// intro and last entries at 355 to 357.
        /// </summary>
        public const int AB_PRESYNC_B1 = 352;
        public const int AB_PRESYNC_B2 = 353;
        public const int AB_PRESYNC_B3 = 354;
        public const int AB_PRESYNC_INTRO = 355;
        public const int AB_PRESYNC_INTRO_2 = 356;
        public const int AB_PRESYNC_LAST = 357;
        public const int AB_SELECT_MERGECONTACT = 358;
        public const int AB_SYNC_LOCAL_YAHOO_ID_COLLISION = 359;
        public const int AB_SYNC_YAHOO_ID_COLLISION = 360;
        public const int AB_TXT_YALERT_TYPE_CONTACT_1WAY_ADD = 361;
        public const int AB_TXT_YALERT_TYPE_CONTACT_2WAY_ADD = 362;
        public const int AB_VALIDATE_MERGE = 363;
        public const int ASK_FOR_CLOSING_APP_FOR = 364;
        public const int BOTTOM_TEXT_BUBBLE_DATA_DEFAULT = 365;
        public const int CANCELING_SIGN_IN = 366;
        public const int EMAIL_ERROR_FETCHING_ATTACHMENT_FAILED = 367;
        public const int EMAIL_ERROR_IMAGE_SAVING_SECURITY = 368;
        public const int EMAIL_ERROR_OUT_OF_MEMORY = 369;
        public const int EMAIL_LOADING_EMAILS_FOR = 370;
        public const int ERROR_HTTP_ADDR_EMTPY = 371;
        public const int ERROR_HTTP_ADDR_INVALID_CHAR = 372;
        public const int ERROR_HTTP_ADDR_NO_HTTP = 373;
        public const int ERROR_PHONE_NUMBER_EMTPY = 374;
        public const int ERROR_PHONE_NUMBER_INVALID_CHAR = 375;
        public const int EXT_RALLALIN_CONFIG_DLG_RESTART = 376;
        public const int FLICKR_BUBBLE_DATA_DEFAULT = 377;
        public const int FLICKR_NO_FAVORITES_AVAILABLE = 378;
        public const int FLICKR_NO_MY_COMMENTS_AVAILABLE = 379;
        public const int FLICKR_NO_UPLOAD_ACCESS_IGNORABLE = 380;
        public const int FRONTPAGE_PREFERENCES_SAVE_ERROR = 381;
        public const int FRONTPAGE_PREFERENCES_SAVE_PROCESS = 382;
        public const int FRONTPAGE_PREFERENCES_SAVE_SUCCESS = 383;
        /// <summary>
        /// Each subscribe dialog text is followed by its _WITHOUT_NAME form one slot higher: 384
        /// and 385, 386 and 387, 388 and 389. SUCCESS at 390 breaks the pattern, since its
        /// _WITHOUT_NAME form is at 1431.
        /// </summary>
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_FAILURE = 384;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_FAILURE_WITHOUT_NAME = 385;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_PROGRESS = 386;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_PROGRESS_WITHOUT_NAME = 387;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_QUERY = 388;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_QUERY_WITHOUT_NAME = 389;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_SUCCESS = 390;
        /// <summary>
        /// INTERSTITIAL_NEWS_FEED to INTERSTITIAL_WEATHER_SIMPLE are 391 to 396; they are in the
        /// normal block, unlike none of the INTERSTITIAL_ entries, which all live there.
        /// </summary>
        public const int INTERSTITIAL_NEWS_FEED = 391;
        public const int INTERSTITIAL_NEWS_PREVIEW = 392;
        public const int INTERSTITIAL_SEARCH_CITYGUIDE = 393;
        public const int INTERSTITIAL_SEARCH_TODAY = 394;
        public const int INTERSTITIAL_WEATHER_FORECAST = 395;
        public const int INTERSTITIAL_WEATHER_SIMPLE = 396;
        public const int LOCAL_3_TO_RETURN_TO_ROUTE = 397;
        public const int LOCAL_BACK_TO_EXPAND = 398;
        public const int LOCAL_BUBBLE_DATA_DEFAULT = 399;
        public const int LOCAL_CELL_CAN_BE_ENABLED_LATER = 400;
        public const int LOCAL_CELL_CAN_BE_ENABLED_LATER_VIA_MAPS = 401;
        public const int LOCAL_CELL_LOC_FTU = 402;
        public const int LOCAL_ERROR_DD_ROUTE_IMPOSSIBLE = 403;
        public const int LOCAL_ERROR_DD_SAME_START_END = 404;
        public const int LOCAL_GPS_ACQUIRE = 405;
        public const int LOCAL_GPS_ACQUIRE_ERROR = 406;
        public const int LOCAL_GPS_CAN_BE_ENABLED_LATER = 407;
        public const int LOCAL_GPS_NA_ON_START_SWITCH_OFF = 408;
        public const int LOCAL_GPS_VERIFY_SECURITY_SETTINGS = 409;
        public const int LOCAL_LOADING_DIRECTIONS_FROM_TO = 410;
        public const int LOCAL_LOADING_ROUTING_MAP_TO = 411;
        public const int LOCAL_LOADING_TO = 412;
        public const int LOCAL_PRESS_2_TO_GO_TO_CELL_LOC = 413;
        public const int LOCAL_PRESS_2_TO_GO_TO_GPS = 414;
        public const int LOCAL_ROUTE_SAVED = 415;
        public const int LOCAL_SAVING_LOCATION_DUP = 416;
        public const int LOCAL_SAVING_LOCATION_ERROR = 417;
        public const int LOCAL_SET_LOCATION_GENERAL_EXAMPLE = 418;
        public const int LOCAL_SET_LOCATION_HELP_YAHOO_LEARN = 419;
        public const int LOCAL_SET_LOCATION_USE_AUTO_POSITIONING = 420;
        public const int LOCAL_SHOULD_START_GPS_ON_MAP = 421;
        public const int LOCAL_SIGNAL_TO_WEAK = 422;
        public const int LOCAL_TA_NOT_SUPPORTED = 423;
        public const int MAIL_BUBBLE_DATA_DEFAULT = 424;
        public const int MESSENGER_AUTO_LOGIN_QUESTION = 425;
        public const int MESSENGER_AUTO_LOGIN_SELECTED = 426;
        public const int MESSENGER_BLOCK_BUDDY = 427;
        public const int MESSENGER_BLOCK_BUDDY_QUESTION = 428;
        public const int MESSENGER_BUDDY_AUTHORIZATION_QUESTION = 429;
        public const int MESSENGER_CLEAR_HISTORY_QUESTION = 430;
        public const int MESSENGER_CLEAR_WHOLE_HISTORY_QUESTION = 431;
        /// <summary>
        /// The number in these names is not an offset: _12 is 432 and _13 is 433, but _15 is 434,
        /// and suffixes such as 14, 17 and 20 have no entry. No single addition maps a suffix to
        /// its slot.
        /// </summary>
        public const int MESSENGER_COMMAND_ERROR_12 = 432;
        public const int MESSENGER_COMMAND_ERROR_13 = 433;
        public const int MESSENGER_COMMAND_ERROR_15 = 434;
        public const int MESSENGER_COMMAND_ERROR_16 = 435;
        public const int MESSENGER_COMMAND_ERROR_18 = 436;
        public const int MESSENGER_COMMAND_ERROR_19 = 437;
        public const int MESSENGER_COMMAND_ERROR_21 = 438;
        public const int MESSENGER_COMMAND_ERROR_22 = 439;
        public const int MESSENGER_COMMAND_ERROR_23 = 440;
        public const int MESSENGER_COMMAND_ERROR_24 = 441;
        public const int MESSENGER_COMMAND_ERROR_27 = 442;
        public const int MESSENGER_COMMAND_ERROR_37 = 443;
        public const int MESSENGER_CURRENTLY_LOGGING_IN = 444;
        public const int MESSENGER_DENY_ADD = 445;
        /// <summary>
        /// DISCONNECT_1 to DISCONNECT_9 are 446 to 454 in order, so DISCONNECT_n = 445 + n; for
        /// example n = 6 gives 451.
        /// </summary>
        public const int MESSENGER_DISCONNECT_1 = 446;
        public const int MESSENGER_DISCONNECT_2 = 447;
        public const int MESSENGER_DISCONNECT_3 = 448;
        public const int MESSENGER_DISCONNECT_4 = 449;
        public const int MESSENGER_DISCONNECT_5 = 450;
        public const int MESSENGER_DISCONNECT_6 = 451;
        public const int MESSENGER_DISCONNECT_7 = 452;
        public const int MESSENGER_DISCONNECT_8 = 453;
        public const int MESSENGER_DISCONNECT_9 = 454;
        public const int MESSENGER_DISCONNECT_LOGIN_AGAIN_QUESTION = 455;
        public const int MESSENGER_DO_AUTO_LOGIN_CHECK_BOG_TEXT = 456;
        public const int MESSENGER_ERROR_FROM_RTC = 457;
        public const int MESSENGER_FILE_TRANSFER_NOT_SUPPORTED = 458;
        public const int MESSENGER_HISTORY_CLEARED = 459;
        public const int MESSENGER_HISTORY_NOT_CLEARED = 460;
        public const int MESSENGER_HISTORY_NOT_CLEARED_ALL = 461;
        /// <summary>
        /// LOGIN_MESSAGE_1 to LOGIN_MESSAGE_5 are 462 to 466, so LOGIN_MESSAGE_n = 461 + n for n
        /// from 1 to 5.
        /// </summary>
        public const int MESSENGER_LOGIN_MESSAGE_1 = 462;
        public const int MESSENGER_LOGIN_MESSAGE_2 = 463;
        public const int MESSENGER_LOGIN_MESSAGE_3 = 464;
        public const int MESSENGER_LOGIN_MESSAGE_4 = 465;
        public const int MESSENGER_LOGIN_MESSAGE_5 = 466;
        public const int MESSENGER_MORE_HISTORY = 467;
        public const int MESSENGER_NEED_SYNC_AB_BEFORE_RTC = 468;
        public const int MESSENGER_NO_NEW_MESSAGES = 469;
        public const int MESSENGER_NOT_ADDED = 470;
        /// <summary>
        /// The four notification texts are ordered bottom before top and multiple before singular,
        /// so bottom multiple is 471 and top singular is 474.
        /// </summary>
        public const int MESSENGER_PHOTO_NOTIFICATION_BOTTOM_MULTIPLE = 471;
        public const int MESSENGER_PHOTO_NOTIFICATION_BOTTOM_SINGULAR = 472;
        public const int MESSENGER_PHOTO_NOTIFICATION_TOP_MULTIPLE = 473;
        public const int MESSENGER_PHOTO_NOTIFICATION_TOP_SINGULAR = 474;
        public const int MESSENGER_SETTINGS_ALERT_SOUND_TEXT = 475;
        public const int MESSENGER_SETTINGS_ALERT_VIBRATE_TEXT = 476;
        public const int MESSENGER_SETTINGS_AUTO_LOGIN_TEXT = 477;
        public const int MESSENGER_TEXT_BUDDY_ADDED = 478;
        public const int MESSENGER_TOOLTIP_CLICK_TO_TYPE = 479;
        public const int MESSENGER_UNKNOWN_ERROR = 480;
        public const int MESSENGER_YID_NOT_VALID_FOR_ADD = 481;
        /// <summary>
        /// Delete-widget texts run 482 to 485 (failure, progress, query, success) and sync-widget
        /// texts 486 to 488 without a query; the matching dialog titles are far away, at 1138 and
        /// 1143.
        /// </summary>
        public const int MYWIDGETS_DELETE_WIDGET_DLG_FAILURE = 482;
        public const int MYWIDGETS_DELETE_WIDGET_DLG_PROGRESS = 483;
        public const int MYWIDGETS_DELETE_WIDGET_DLG_QUERY = 484;
        public const int MYWIDGETS_DELETE_WIDGET_DLG_SUCCESS = 485;
        public const int MYWIDGETS_SYNC_WIDGETS_DLG_FAILURE = 486;
        public const int MYWIDGETS_SYNC_WIDGETS_DLG_PROGRESS = 487;
        public const int MYWIDGETS_SYNC_WIDGETS_DLG_SUCCESS = 488;
        public const int NEWS_ADD_SOURCES_TO_MYYAHOO = 489;
        public const int NEWS_ENTERTAINMENT_BUBBLE_DATA_DEFAULT = 490;
        public const int NEWS_ERROR_FEED_DOES_NOT_EXIST = 491;
        public const int NEWS_FINANCE_BUBBLE_DATA_DEFAULT = 492;
        public const int NEWS_NEWS_BUBBLE_DATA_DEFAULT = 493;
        public const int NEWS_SIGN_IN_TO_ADD_MYYAHOO_SOURCES = 494;
        public const int NEWS_SPORTS_BUBBLE_DATA_DEFAULT = 495;
        public const int PIM_FETCH_RECENT_UPDATES = 496;
        public const int PIM_PERMISSION_EXTENDED_DIALOG = 497;
        public const int PIM_PERMISSION_SIMPLE_DIALOG = 498;
        public const int PIM_STATUS_CHANGES_PHONE = 499;
        public const int PIM_STATUS_CHANGES_YAHOO = 500;
        public const int PIM_STAY_INSYNC = 501;
        public const int PIM_SYNC_LONG_INITIAL = 502;
        public const int SEARCH_AB_LABEL = 503;
        public const int SEARCH_AB_RECENT_HEADING = 504;
        public const int SEARCH_BUBBLE_DATA_DEFAULT = 505;
        public const int SEARCH_LOADING_YOUR_CALENDAR = 506;
        public const int WEATHER_BUBBLE_DATA_DEFAULT = 507;
        public const int WEATHER_SETTINGS_ABOUT = 508;
        public const int WIDGET_NOT_INSTALLED = 509;
        public const int WIDGETGALERY_BUBBLE_DATA_DEFAULT = 510;
        public const int YAHOO_RESET_2_NEW = 511;
        public const int YAHOO_SETTINGS_ADDRESSBOOK_DISPLAY = 512;
        /// <summary>
        /// The three address-book name display modes are adjacent, 513 to 515, right after the
        /// display heading at 512.
        /// </summary>
        public const int YAHOO_SETTINGS_ADDRESSBOOK_DISPLAYMODE_FIRSTNAMEFIRST = 513;
        public const int YAHOO_SETTINGS_ADDRESSBOOK_DISPLAYMODE_FIRSTNAMELAST = 514;
        public const int YAHOO_SETTINGS_ADDRESSBOOK_DISPLAYMODE_FIRSTNAMELAST_WITH_COMMA = 515;
        public const int YAHOO_SETTINGS_GENERAL_FOOTER_NO_LOCAL = 516;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS_ASK = 517;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS_BETANOTE = 518;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS_DISABLED = 519;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS_ENABLED = 520;
        public const int YAHOO_SETTINGS_MAIL_ASK_FOR_CONFIRMATION = 521;
        public const int YAHOO_SETTINGS_MAIL_HANDLE = 522;
        public const int YAHOO_SETTINGS_PUSH_EMAIL = 523;
        public const int YAHOO_SETTINGS_STARTPANEL_HEADER = 524;
        public const int YAHOO_SETTINGS_SYNC_DESC = 525;
        public const int YAHOO_SHARE_PAGE_SENT = 526;
        public const int YAHOO_SIGNIN_COPY2 = 527;
        public const int YAHOO_RALLALIN_20_HELP = 528;
        /// <summary>
        /// GENERAL_ERROR and MTI_IDX_GTRKEY_RESULTS_GENERALERROR are defined as this constant, so
        /// renumbering it moves both aliases with it.
        /// </summary>
        public const int RALLALIN_ERROR_OCCURRED = 529;
        public const int RALLALIN_NETWORK_SECURITY_ERROR = 530;
        public const int RALLALIN_URL_CANNOT_BE_OPENED = 531;
        public const int EMAIL_ADD_MESSAGE = 532;
        public const int SEARCH_CLEAR_RECENT = 533;
        public const int SEARCH_SAFE_SEARCH = 534;
        public const int SEARCH_SAFE_SEARCH_FMT = 535;
        public const int SEARCH_SAFE_SEARCH_INFO = 536;
        public const int SEARCH_SAFE_SEARCH_OFF_DIALOG = 537;
        public const int WEATHER_EXTRA_FMT = 538;
        public const int WEATHER_HUMIDITY = 539;
        public const int WEATHER_SUNRISE = 540;
        public const int WEATHER_SUNSET = 541;
        public const int WEATHER_VISIBILITY = 542;
        public const int BROWSER_ERROR_HTTPS_NOT_SUPPORTED = 543;
        public const int BROWSER_ERROR_VERSION = 544;
        public const int EMAIL_COMPOSE_EMAIL_DISCARD = 545;
        public const int EMAIL_DELETE_REALLY = 546;
        /// <summary>
        /// The address error texts run 547 to 556 in name order, not in the order in which checks
        /// on an address might be made.
        /// </summary>
        public const int EMAIL_ERROR_ADDR_AT_MISSING = 547;
        public const int EMAIL_ERROR_ADDR_AT_MULTIPLE = 548;
        public const int EMAIL_ERROR_ADDR_AT_START = 549;
        public const int EMAIL_ERROR_ADDR_EMTPY = 550;
        public const int EMAIL_ERROR_ADDR_INVALID_CHAR = 551;
        public const int EMAIL_ERROR_ADDR_INVALID_PRIMARY = 552;
        public const int EMAIL_ERROR_ADDR_PERIOD_AT_1 = 553;
        public const int EMAIL_ERROR_ADDR_PERIOD_AT_2 = 554;
        public const int EMAIL_ERROR_ADDR_PERIOD_MISSING = 555;
        public const int EMAIL_ERROR_ADDR_PERIOD_PERIOD = 556;
        public const int EMAIL_ERROR_IMAGE_SAVING = 557;
        public const int EMAIL_IMAGE_SAVED = 558;
        public const int EMAIL_MARK_REALLY_AS_SPAM = 559;
        public const int EMAIL_MOVE_REALLY = 560;
        public const int EMAIL_NEWMAIL_NOTIFICATION = 561;
        public const int EMAIL_REALLY_DELETE_EMAILS = 562;
        public const int EMAIL_REALLY_MOVE_EMAILS = 563;
        public const int EMAIL_REMOVE_RECIPIENT_1 = 564;
        public const int EMAIL_SAVE_MESSAGE = 565;
        public const int EMAIL_SAVING_IMAGE = 566;
        public const int EMAIL_SENDING_FAILED_MESSAGE_SAVED = 567;
        public const int EMAIL_SENT = 568;
        public const int EMAIL_SERVICE_STOPPED = 569;
        public const int EMAIL_SPAM_REALLY = 570;
        public const int EXT_RALLALIN_OPEN_URL_IN_PHONE_BROWSER = 571;
        public const int GENERAL_RALLALIN_GOT_HIBERNATED = 572;
        public const int LOCAL_DD_TIP_NEW_POINTER = 573;
        public const int LOCAL_NO_RESULTS_FOUND_FOR = 574;
        public const int NEWS_ERROR_ARTICLE_NO_LONGER_EXISTS = 575;
        public const int SEARCH_RECENT_SEARCHES_CLEARED = 576;
        public const int SEARCH_SAFE_SEARCH_OFF_COMLETED = 577;
        public const int SEARCH_SAFE_SEARCH_ON_COMLETED = 578;
        public const int SEARCH_SAFE_SEARCH_QUESTION = 579;
        public const int WEATHER_ERROR_REMOVE_CITY_FAILED = 580;
        public const int WEATHER_EXIST = 581;
        public const int WEATHER_MAX_FIVE_CITY = 582;
        public const int WEATHER_MINIMUM_ONE_CITY = 583;
        public const int WEATHER_QUERY_ADD_CITY = 584;
        public const int WEATHER_QUERY_REMOVE_CITY = 585;
        public const int YAHOO_SETTINGS_AB_SORTING = 586;
        public const int AB_MULTIPLE_PHONE_NO = 587;
        /// <summary>
        /// Command labels from here on live in the normal block, unlike CMD_BACK to
        /// CMD_OPTIONS3_SHORT, so they stay null in t until readNormalStrings has succeeded.
        /// </summary>
        public const int CMD_DESELECT = 588;
        public const int CMD_LOGIN_MESSANGER = 589;
        public const int CMD_MENU_EMAIL_REPLY = 590;
        public const int CMD_MENU_LOCAL_CHANGE_VIEW = 591;
        public const int CMD_MENU_MORE = 592;
        public const int CMD_OPEN_INBOX = 593;
        public const int CMD_REMOVE = 594;
        public const int CMD_SEND = 595;
        public const int CMD_SKIP_AD_ANIM = 596;
        public const int CMD_SUBMIT = 597;
        public const int CMD_TRY_AGAIN = 598;
        /// <summary>
        /// These four phone labels are in name order: home, mobile, other, work. The
        /// AB_LABEL_TEL_TYPE_ set at 894 to 897 has unknown in place of other and is a separate set
        /// of slots.
        /// </summary>
        public const int CONTACT_PHONE_LABEL_HOME = 599;
        public const int CONTACT_PHONE_LABEL_MOBILE = 600;
        public const int CONTACT_PHONE_LABEL_OTHER = 601;
        public const int CONTACT_PHONE_LABEL_WORK = 602;
        public const int CONTACT_SELECTION_ENTER_PHONE = 603;
        public const int CONTINUE_COMMAND = 604;
        public const int EMAIL_CMD_DISCARD = 605;
        public const int EMAIL_CMD_REMOVE = 606;
        public const int EMAIL_ENTER_MAIL_ADDRESS = 607;
        public const int EMAIL_LABEL_MORE_EMAILS = 608;
        public const int EMAIL_RECENTLY_USED_LIST_FIRST = 609;
        public const int EMAIL_SELECTED = 610;
        public const int EMAIL_SELECTED_CLEAR = 611;
        public const int EXT_RALLALIN_CMD_UPDATE_LATER = 612;
        public const int EXT_RALLALIN_CMD_UPDATE_SKIP = 613;
        public const int EXT_RALLALIN_CMD_UPDATE_UPDATE = 614;
        public const int FLICKR_APPLY_TO_ALL = 615;
        public const int FLICKR_CMD_IGNORE = 616;
        public const int FLICKR_CMD_MARK = 617;
        public const int FLICKR_CMD_SIGN_UP = 618;
        public const int FLICKR_CMD_UNMARK = 619;
        public const int FLICKR_CMD_UPLOAD = 620;
        public const int FLICKR_EDIT_EACH_PHOTO = 621;
        public const int FLICKR_INVITE_HEADER = 622;
        public const int FLICKR_INVITE_SEND_TITLE = 623;
        public const int FLICKR_INVITE_SENT = 624;
        public const int FLICKR_MY_COMMENTS = 625;
        public const int FLICKR_NEW_COMMENTS = 626;
        public const int FLICKR_NEXT_PHOTO_SHRT = 627;
        public const int FLICKR_NO_CONTACTS = 628;
        public const int FLICKR_NO_SETS = 629;
        public const int FLICKR_PREV_PHOTO_SHRT = 630;
        public const int GENERAL_VIEW = 631;
        /// <summary>
        /// LOADING and WIDGET_LOADING_MESSAGE further down are both defined as this constant, so
        /// all three names read slot 632.
        /// </summary>
        public const int INTERSTITIAL_BUTTON_LOADING = 632;
        public const int LOCAL_CITY_MAP = 633;
        public const int LOCAL_CMD_CHANGE_LOCATION = 634;
        public const int LOCAL_CMD_EDIT = 635;
        public const int LOCAL_CMD_NEXT_TRAFFIC_ALERT = 636;
        public const int LOCAL_CMD_PREV_TRAFFIC_ALERT = 637;
        public const int LOCAL_CMD_ROUTE = 638;
        public const int LOCAL_CMD_ZOOM = 639;
        public const int LOCAL_CMD_ZOOM_MAP = 640;
        public const int LOCAL_CONFIRM_LOCATION = 641;
        public const int LOCAL_GETTING_AROUND = 642;
        public const int LOCAL_LOCAL_SEARCH = 643;
        public const int LOCAL_NEIGHBORHOOD_GUIDE = 644;
        public const int LOCAL_REVERSE_ROUTE = 645;
        public const int LOCAL_SAVE_ROUTE = 646;
        public const int LOCAL_SEARCHING = 647;
        public const int LOCAL_SET_LOCATION = 648;
        public const int LOCAL_SHOW_FULL_ROUTE = 649;
        public const int LOCAL_TRAFFIC_DETAILS = 650;
        public const int LOCAL_ZOOM_CENTER = 651;
        public const int MAIL_CMD_SIGNIN = 652;
        public const int MESSAGING_CMD_IM = 653;
        public const int MESSAGING_CONTACTS_ONLINE = 654;
        public const int MESSAGING_CONVERSATIONS = 655;
        public const int MESSAGING_M_AGO = 656;
        public const int MESSAGING_ONLINE_STATUS = 657;
        public const int MESSAGING_TODAY = 658;
        public const int MESSENGER_ADD = 659;
        public const int MESSENGER_BLOCK = 660;
        public const int MESSENGER_CMD_CLEAR_ALL_HISTORY = 661;
        public const int MESSENGER_CMD_CLEAR_HISTORY = 662;
        public const int MESSENGER_CMD_LOGOUT = 663;
        public const int MESSENGER_CUSTOM_MESSAGE = 664;
        public const int MESSENGER_DENY = 665;
        public const int MESSENGER_DISMISS = 666;
        public const int MYWIDGETS_SETTINGS = 667;
        public const int NEWS_CMD_ADD = 668;
        public const int NEWS_CMD_MOVE = 669;
        public const int NEWS_CMD_PREVIEW = 670;
        public const int NEWS_CMD_REMOVE = 671;
        public const int NEWS_COMP_ADD_SOURCE = 672;
        public const int NEWS_COMP_ADD_SOURCE_URL = 673;
        public const int NEWS_COMP_EDIT_CURRENT_SOURCES = 674;
        public const int NEWS_COMP_ENTER_RSS_URL = 675;
        public const int NEWS_COMP_LAST_UPDATED = 676;
        public const int NEWS_COMP_MORE_ARTICLES = 677;
        public const int NEWS_COMP_NEXT_ITEMS = 678;
        /// <summary>
        /// The ONE_ forms for day, hour, minute and month are at 679 to 682 and their X_ forms at
        /// 687 to 690, eight slots higher. Week breaks that step: ONE_WEEK_AGO is 683 but
        /// X_WEEKS_AGO is 692, because X_SOURCES_AGO sits at 691 in between.
        /// </summary>
        public const int NEWS_COMP_ONE_DAY_AGO = 679;
        public const int NEWS_COMP_ONE_HOUR_AGO = 680;
        public const int NEWS_COMP_ONE_MINUTE_AGO = 681;
        public const int NEWS_COMP_ONE_MONTH_AGO = 682;
        public const int NEWS_COMP_ONE_WEEK_AGO = 683;
        public const int NEWS_COMP_READ_FULL_ARTICLE = 684;
        public const int NEWS_COMP_REMOVE_SOURCE = 685;
        public const int NEWS_COMP_VIEW_WEBPAGE = 686;
        public const int NEWS_COMP_X_DAYS_AGO = 687;
        public const int NEWS_COMP_X_HOURS_AGO = 688;
        public const int NEWS_COMP_X_MINUTES_AGO = 689;
        public const int NEWS_COMP_X_MONTHS_AGO = 690;
        public const int NEWS_COMP_X_SOURCES = 691;
        public const int NEWS_COMP_X_WEEKS_AGO = 692;
        /// <summary>
        /// OFF and ON are adjacent, 693 and 694, so OFF + 1 is ON under the current numbering.
        /// </summary>
        public const int OFF = 693;
        public const int ON = 694;
        public const int PIM_CMD_IGNORE = 695;
        public const int SEARCH_CMD_REFINE = 696;
        public const int SEND_INVITATION_SEND_PAGE_TO = 697;
        public const int SEND_INVITATION_SHARE_RALLALIN_WITH = 698;
        public const int SETTINGS_CMD_DISCARD = 699;
        public const int WEATHER_RESULT = 700;
        public const int YAHOO_CMD_NEXT = 701;
        public const int YAHOO_SETTINGS_ADDRESSBOOK = 702;
        public const int YAHOO_SETTINGS_ADDRESSBOOK_2 = 703;
        public const int YAHOO_SETTINGS_UNITS_METRIC = 704;
        public const int YAHOO_SETTINGS_UNITS_US = 705;
        public const int YAHOO_SHARE_PAGE_LINK_SENT = 706;
        public const int AB_CMD_ADD_CONTACT = 707;
        public const int AB_CMD_ADD_MAIL_ADDRESS = 708;
        public const int AB_CMD_ADD_SMS_NUMBER = 709;
        public const int AB_CMD_CHANGE_RELATIONSHIP = 710;
        public const int AB_CMD_DELETE_CONTACT = 711;
        public const int AB_CMD_DELETE_RECORD = 712;
        public const int AB_CMD_EDIT_RECORD = 713;
        public const int AB_CMD_FOCUS_SWITCHER = 714;
        public const int AB_CMD_SEND_MESSAGE = 715;
        public const int AB_CMD_START_SYNC = 716;
        public const int AB_CMD_USE_FIELD_MAIL_ADDRESS = 717;
        public const int AB_CMD_USE_FIELD_PHONE_NUMBER = 718;
        public const int AB_CMD_USE_FIELD_WEB_SITE = 719;
        public const int AB_CMD_VIEW_CONTACT_CARD = 720;
        public const int AB_CMD_VIEW_PROFILE = 721;
        public const int AB_CMD_VIEW_UPDATES_FROM = 722;
        public const int AB_CMD_REPORT_ABUSE = 723;
        public const int CMD_CLEARFIELD = 724;
        public const int CMD_DELETE = 725;
        public const int CMD_INSERTSPECCHAR = 726;
        public const int CMD_INVITE_YOUR_FRIENDS = 727;
        public const int CMD_MYWIDGETS_ABOUT = 728;
        public const int CMD_MYWIDGETS_DELETE_WIDGET = 729;
        public const int CMD_MYWIDGETS_REMOVE_FROM_CAROUSEL = 730;
        public const int CMD_MYWIDGETS_SETTINGS = 731;
        public const int CMD_MYWIDGETS_SHOW_ON_CAROUSEL = 732;
        public const int CMD_OTHER_ACTIONS = 733;
        public const int CMD_REFRESH = 734;
        public const int CONTACTS_SEARCH_TIP_LOCAL = 735;
        public const int EMAIL_CMD_ATTACHMENT_SAVE = 736;
        public const int EMAIL_CMD_COMPOSE = 737;
        public const int EMAIL_CMD_FOLDERS = 738;
        public const int EMAIL_CMD_FORWARD = 739;
        public const int EMAIL_CMD_HIDE_DETAIL = 740;
        public const int EMAIL_CMD_MARK_ALL = 741;
        public const int EMAIL_CMD_MARK_AS_READ = 742;
        public const int EMAIL_CMD_MARK_AS_SPAM = 743;
        public const int EMAIL_CMD_MARK_AS_UNREAD = 744;
        public const int EMAIL_CMD_MARK_EMAILS = 745;
        public const int EMAIL_CMD_NEXT_50 = 746;
        public const int EMAIL_CMD_NEXT_EMAIL = 747;
        public const int EMAIL_CMD_PREVIOUS_50 = 748;
        public const int EMAIL_CMD_PREVIOUS_EMAIL = 749;
        public const int EMAIL_CMD_READ = 750;
        public const int EMAIL_CMD_REFRESH = 751;
        public const int EMAIL_CMD_REPLY = 752;
        public const int EMAIL_CMD_REPLY_ALL = 753;
        public const int EMAIL_CMD_SEND = 754;
        public const int EMAIL_CMD_SHOW_DETAIL = 755;
        public const int EMAIL_CMD_UNMARK_ALL = 756;
        public const int EMAIL_COMPOSER_ADD_CC_AND_BCC = 757;
        public const int EMAIL_COMPOSER_ADD_SUBJECT = 758;
        public const int EMAIL_COMPOSER_ADD_TO = 759;
        /// <summary>
        /// The four show options are in name order (8 hours, day, hour, month), not in order of
        /// length of time, so picking one by a duration index needs an explicit mapping.
        /// </summary>
        public const int FLICKR_ACTIVITY_SHOW_LAST_8_HOURS = 760;
        public const int FLICKR_ACTIVITY_SHOW_LAST_DAY = 761;
        public const int FLICKR_ACTIVITY_SHOW_LAST_HOUR = 762;
        public const int FLICKR_ACTIVITY_SHOW_LAST_MONTH = 763;
        public const int FLICKR_CHOOSE_SCREEN_NAME = 764;
        public const int FLICKR_CMD_ADD_COMMENT = 765;
        public const int FLICKR_CMD_DELETE_COMMENT = 766;
        public const int FLICKR_CMD_GO_TO_OWNERS_STREAM = 767;
        public const int FLICKR_NEXT_COMMENTS = 768;
        public const int FLICKR_PREV_COMMENTS = 769;
        public const int FLICKR_SIGN_UP_TITLE = 770;
        public const int LOCAL_CMD_ABOUT_MAPS = 771;
        public const int LOCAL_CMD_BACK_CAROUSEL = 772;
        public const int LOCAL_CMD_CLEAR_MAP = 773;
        public const int LOCAL_CMD_DRIVING_DIRECTION = 774;
        public const int LOCAL_CMD_FIND_BUSINESS = 775;
        public const int LOCAL_CMD_LIST_VIEW = 776;
        public const int LOCAL_CMD_ROUTE_OVERVIEW = 777;
        public const int LOCAL_CMD_SAVE = 778;
        public const int LOCAL_CMD_VIEW_TP_INFO = 779;
        public const int LOCAL_CMD_ZOOM_IN = 780;
        public const int LOCAL_CMD_ZOOM_OUT = 781;
        public const int LOCAL_GO_TO_DEFAULT_CURRENT_POS = 782;
        /// <summary>
        /// The disable and enable entries are adjacent, 783 and 784, with disable first.
        /// </summary>
        public const int LOCAL_MENU_DISABLE_AUTO_POS = 783;
        public const int LOCAL_MENU_ENABLE_AUTO_POS = 784;
        public const int LOCAL_MENU_SHOW_MY_POS = 785;
        public const int LOCAL_NEXT_TURN_POINT_3 = 786;
        public const int LOCAL_POINT_ON_MAP = 787;
        public const int LOCAL_PREVIOUS_TURN_POINT_1 = 788;
        public const int MESSENGER_CMD_DECLINE = 789;
        public const int MESSENGER_CMD_UPLOAD_PHOTO = 790;
        public const int NEWS_CMD_ADD_SOURCES = 791;
        public const int NEWS_CMD_EDIT_SOURCES = 792;
        public const int NEWS_CMD_NEXT_ARTICLE = 793;
        public const int NEWS_CMD_PREVIOUS_ARTICLE = 794;
        public const int NEWS_CMD_REMOVETOPIC = 795;
        public const int PHOTO_ADD_TITLE_ALL = 796;
        public const int PHOTO_CMD_DELETE_PHOTO = 797;
        public const int PHOTO_CMD_DELETE_PHOTOS = 798;
        public const int PHOTO_NEXT_PHOTOS = 799;
        public const int PHOTO_PREVIOUS_PHOTOS = 800;
        public const int SEARCH_CMD_BACKTORESULTS = 801;
        public const int SEARCH_CMD_DISCOVER_ONESEARCH = 802;
        public const int SEARCH_CMD_NEXTITEM = 803;
        public const int SEARCH_CMD_PREVIOUSITEM = 804;
        public const int SEARCH_CMD_REFINESEARCH = 805;
        public const int SEARCH_REFINE_SEARCH = 806;
        public const int WEATHER_CMD_ADD_CITY = 807;
        public const int WEATHER_CMD_CITIES = 808;
        public const int WEATHER_CMD_REMOVE_CITY = 809;
        public const int YAHOO_CMD_ABOUT3 = 810;
        public const int YAHOO_CMD_SHARE_THIS_PAGE = 811;
        public const int YAHOO_SEARCH_2_NEW_NO_SAFE_SEARCH = 812;
        public const int YAHOO_SETTINGS_GENERAL_CAROUSEL_SHORTCUT = 813;
        public const int AB_3PFTU_LOADING = 814;
        public const int AB_BEING_MERGED = 815;
        public const int AB_BUBBLE_CL_ALPHA = 816;
        public const int AB_BUBBLE_CL_DEFAULT = 817;
        public const int AB_BUBBLE_CL_RECENT = 818;
        public const int AB_BUBBLE_CL_STATUS = 819;
        public const int AB_BUBBLE_CL_TOPTEXT = 820;
        public const int AB_BUBBLE_CONTACTCARD_TOPTEXT = 821;
        public const int AB_BUBBLE_CONTAINS = 822;
        public const int AB_BUBBLE_SMS_BOTTOMTEXT = 823;
        public const int AB_BUBBLE_SMS_TOPTEXT = 824;
        public const int AB_BUBBLE_SMS_TOPTEXT_TO = 825;
        public const int AB_BUTTON_LABEL_CALL = 826;
        public const int AB_BUTTON_LABEL_EMAIL = 827;
        public const int AB_BUTTON_LABEL_INSTANT_MESSAGE = 828;
        public const int AB_BUTTON_LABEL_SMS = 829;
        public const int AB_CHECKBOX_LABEL_CONNECTION = 830;
        public const int AB_CMD_ADDR_GET_DIRECTIONS = 831;
        public const int AB_CMD_ADDR_MAP_IT = 832;
        public const int AB_CMD_COMBINE_MENU = 833;
        public const int AB_CMD_COMBINE_SELECT = 834;
        public const int AB_CMD_VIEW_PROFILE_SHORT = 835;
        public const int AB_CONTACT = 836;
        public const int AB_CONTACTS = 837;
        /// <summary>
        /// Each plural form here is one slot below its singular: 838 and 839 for email addresses,
        /// 878 and 879 for IM ids, and 910 and 911 for phone numbers.
        /// </summary>
        public const int AB_EMAIL_ADDRESS_PL = 838;
        public const int AB_EMAIL_ADDRESS_SI = 839;
        public const int AB_FIELD_LABEL_ADDR_CITY = 840;
        public const int AB_FIELD_LABEL_ADDR_COUNTRY = 841;
        public const int AB_FIELD_LABEL_ADDR_STATE = 842;
        public const int AB_FIELD_LABEL_ADDR_STREET = 843;
        public const int AB_FIELD_LABEL_ADDR_ZIP = 844;
        public const int AB_FIELD_LABEL_ANNIVERSARY = 845;
        public const int AB_FIELD_LABEL_BIRTHDAY = 846;
        public const int AB_FIELD_LABEL_COMPANY = 847;
        public const int AB_FIELD_LABEL_EMAIL_ALTERNATE_1 = 848;
        public const int AB_FIELD_LABEL_EMAIL_ALTERNATE_2 = 849;
        public const int AB_FIELD_LABEL_EMAIL_PRIMARY = 850;
        public const int AB_FIELD_LABEL_FORMATTED_ADDRESS = 851;
        public const int AB_FIELD_LABEL_LAST_ACTION_CALL = 852;
        public const int AB_FIELD_LABEL_LAST_ACTION_COMPOSE = 853;
        public const int AB_FIELD_LABEL_LAST_ACTION_IM = 854;
        public const int AB_FIELD_LABEL_LAST_ACTION_SMS = 855;
        public const int AB_FIELD_LABEL_MESSAGING_AIM = 856;
        public const int AB_FIELD_LABEL_MESSAGING_GOOGLE = 857;
        public const int AB_FIELD_LABEL_MESSAGING_ICQ = 858;
        public const int AB_FIELD_LABEL_MESSAGING_IRC = 859;
        public const int AB_FIELD_LABEL_MESSAGING_MSN = 860;
        public const int AB_FIELD_LABEL_MESSAGING_QQ = 861;
        public const int AB_FIELD_LABEL_MESSAGING_SKYPE = 862;
        public const int AB_FIELD_LABEL_MESSAGING_YAHOO = 863;
        public const int AB_FIELD_LABEL_NAME_FIRST = 864;
        public const int AB_FIELD_LABEL_NAME_LAST = 865;
        public const int AB_FIELD_LABEL_NAME_MIDDLE = 866;
        public const int AB_FIELD_LABEL_NAME_NICKNAME = 867;
        public const int AB_FIELD_LABEL_NOTES = 868;
        /// <summary>
        /// The phone field labels run 869 to 875 in name order, with fax first and work last.
        /// </summary>
        public const int AB_FIELD_LABEL_PHONE_FAX = 869;
        public const int AB_FIELD_LABEL_PHONE_HOME = 870;
        public const int AB_FIELD_LABEL_PHONE_MOBILE = 871;
        public const int AB_FIELD_LABEL_PHONE_OTHER = 872;
        public const int AB_FIELD_LABEL_PHONE_PAGER = 873;
        public const int AB_FIELD_LABEL_PHONE_PREFERRED = 874;
        public const int AB_FIELD_LABEL_PHONE_WORK = 875;
        public const int AB_FIELD_LABEL_TITLE = 876;
        public const int AB_FIELD_LABEL_WEBPAGE = 877;
        public const int AB_IM_ID_PL = 878;
        public const int AB_IM_ID_SI = 879;
        public const int AB_LABEL_ALSO_MARK_AS = 880;
        public const int AB_LABEL_CONTACT_NO_NAME = 881;
        public const int AB_LABEL_MODE_ALPHA = 882;
        public const int AB_LABEL_MODE_PHONEBOOK = 883;
        public const int AB_LABEL_MODE_STATUS = 884;
        public const int AB_LABEL_MODE_VITALITY = 885;
        public const int AB_LABEL_REL_FLICKR = 886;
        public const int AB_LABEL_REL_ONECONNECT = 887;
        public const int AB_LABEL_REL_YIM = 888;
        public const int AB_LABEL_REPORT_ABUSE_ADD_MESSAGE = 889;
        public const int AB_LABEL_REPORT_ABUSE_FAILED = 890;
        public const int AB_LABEL_REPORT_ABUSE_INTRO = 891;
        public const int AB_LABEL_REPORT_ABUSE_REQUIRED = 892;
        public const int AB_LABEL_REPORT_ABUSE_SENT = 893;
        /// <summary>
        /// The four telephone type labels are 894 to 897; unknown sits third, between mobile and
        /// work.
        /// </summary>
        public const int AB_LABEL_TEL_TYPE_HOME = 894;
        public const int AB_LABEL_TEL_TYPE_MOBILE = 895;
        public const int AB_LABEL_TEL_TYPE_UNKNOWN = 896;
        public const int AB_LABEL_TEL_TYPE_WORK = 897;
        public const int AB_MULTIPLE_EMAIL = 898;
        /// <summary>
        /// The abuse report options run 899 to 909 in name order; a list shown in another order
        /// needs its own mapping to these slots.
        /// </summary>
        public const int AB_OPTION_REPORT_ABUSE_ADULT = 899;
        public const int AB_OPTION_REPORT_ABUSE_FRAUD = 900;
        public const int AB_OPTION_REPORT_ABUSE_GENERAL = 901;
        public const int AB_OPTION_REPORT_ABUSE_HARASSMENT = 902;
        public const int AB_OPTION_REPORT_ABUSE_IMPERSONATION = 903;
        public const int AB_OPTION_REPORT_ABUSE_INSULTING = 904;
        public const int AB_OPTION_REPORT_ABUSE_MINORS = 905;
        public const int AB_OPTION_REPORT_ABUSE_MISREPRESENTATION = 906;
        public const int AB_OPTION_REPORT_ABUSE_PRIVACY = 907;
        public const int AB_OPTION_REPORT_ABUSE_SPAM = 908;
        public const int AB_OPTION_REPORT_ABUSE_THREATS = 909;
        public const int AB_PHONE_NUMBER_PL = 910;
        public const int AB_PHONE_NUMBER_SI = 911;
        public const int AB_PULSE_LOADING = 912;
        public const int AB_REFRESH_AVATAR = 913;
        public const int AB_SEARCH_LABEL_ADD_EMAIL = 914;
        public const int AB_SEARCH_LABEL_ADD_NUMBER = 915;
        public const int AB_SECTION_LABEL_ADDRESS_HOME = 916;
        public const int AB_SECTION_LABEL_ADDRESS_WORK = 917;
        public const int AB_SECTION_LABEL_CONNECTIONS = 918;
        public const int AB_SECTION_LABEL_DATES = 919;
        public const int AB_SECTION_LABEL_EMAIL = 920;
        public const int AB_SECTION_LABEL_LAST_ACTION = 921;
        public const int AB_SECTION_LABEL_MESSAGING = 922;
        public const int AB_SECTION_LABEL_NAME = 923;
        public const int AB_SECTION_LABEL_OTHER = 924;
        public const int AB_SECTION_LABEL_PHONE_NUMBERS = 925;
        public const int AB_SETTINGS_ACTIVE = 926;
        public const int AB_SETTINGS_NOTACTIVE = 927;
        public const int AB_SMS_NOT_SUPPORTED = 928;
        public const int AB_TITLE_ADD_RECIPIENTS = 929;
        public const int AB_TITLE_ALL_GROUPS = 930;
        public const int AB_TITLE_CC_EDIT = 931;
        public const int AB_TITLE_CONTACTS_ONLINE = 932;
        public const int AB_TITLE_REPORT_ABUSE_ADDRESS = 933;
        public const int AB_TITLE_REPORT_ABUSE_MESSAGE = 934;
        public const int AB_TITLE_REPORT_ABUSE_NAME = 935;
        public const int AB_TITLE_REPORT_ABUSE_TYPE = 936;
        public const int AB_TITLE_REPORT_ABUSE_WHO = 937;
        public const int ALERT_NEW_MAIL = 938;
        public const int BROWSER_CONNECT = 939;
        public const int BROWSER_ERROR_TITLE = 940;
        public const int BUBBLE_DESTINATION_MESSAGE_GENERAL = 941;
        public const int CAROUSEL_TITLE = 942;
        public const int CMD_BOTTOM = 943;
        public const int CMD_TOP = 944;
        public const int CUSTOMWIDGET_SETTINGS_ABOUT = 945;
        public const int CUSTOMWIDGET_SETTINGS_TITLE = 946;
        public const int EMAIL_ATTACHMENTS = 947;
        public const int EMAIL_BCC = 948;
        public const int EMAIL_BUBBLE_STATE_EMAIL_COMPOSER_TEXT = 949;
        public const int EMAIL_BUBBLE_WIDGET_CENTER_TEXT = 950;
        public const int EMAIL_BUBBLE_WIDGET_CENTER_TOP_TEXT = 951;
        public const int EMAIL_CC = 952;
        public const int EMAIL_FTU_MSG1 = 953;
        public const int EMAIL_FW = 954;
        public const int EMAIL_LOADING_ATTACHMENT2 = 955;
        public const int EMAIL_MOVE_TO_FOLDER = 956;
        public const int EMAIL_RE = 957;
        public const int EMAIL_SEARCH_CONTACT = 958;
        public const int EMAIL_SELECT_FOLDER = 959;
        public const int EMAIL_SELECTED_AND_NEW = 960;
        public const int EMAIL_VIEW_ATTACHMENTS = 961;
        public const int FLICKR_1_COMMENT = 962;
        public const int FLICKR_1_PHOTO = 963;
        public const int FLICKR_A_FAVE = 964;
        public const int FLICKR_ABOUT_CONTENT = 965;
        public const int FLICKR_ABOUT_COPYRIGHT = 966;
        public const int FLICKR_ABOUT_GUIDE = 967;
        public const int FLICKR_ABOUT_PP = 968;
        public const int FLICKR_ABOUT_TOS = 969;
        public const int FLICKR_ADD_FAVES = 970;
        public const int FLICKR_ADDING_TO_FAVORITES = 971;
        public const int FLICKR_ALL_PHOTOS = 972;
        public const int FLICKR_BY_USER = 973;
        public const int FLICKR_COMMENTS = 974;
        public const int FLICKR_CONTACTS_PHOTOS = 975;
        public const int FLICKR_DELETE_NOW = 976;
        public const int FLICKR_FAVORITE_PHOTOS = 977;
        public const int FLICKR_FAVORITE_PHOTOS_PC = 978;
        public const int FLICKR_FAVORITE_PHOTOS2 = 979;
        public const int FLICKR_FULL_SCREEN = 980;
        public const int FLICKR_INVITE_ADD_RECIPIENT = 981;
        public const int FLICKR_INVITE_TITLE = 982;
        public const int FLICKR_INVITE_TITLE_WC = 983;
        public const int FLICKR_LOADING_COMMENTS = 984;
        public const int FLICKR_MY_SETS_PC = 985;
        public const int FLICKR_NEW_PHOTOS_PC = 986;
        public const int FLICKR_NUM_CONTACTS_PC = 987;
        public const int FLICKR_ONE_FAVORITE_PHOTO_PC = 988;
        public const int FLICKR_PC_HEADER_CONTACTS_PHOTOS = 989;
        public const int FLICKR_PC_HEADER_EXPLORE = 990;
        public const int FLICKR_RECENT_ACTIVITY_PC = 991;
        public const int FLICKR_RECENT_CONTACTS_TEXT_PC2 = 992;
        public const int FLICKR_SEARCH_NO_RESULTS_HEADER = 993;
        public const int FLICKR_SELECT_CONTACT = 994;
        public const int FLICKR_SETS = 995;
        public const int FLICKR_SETS_X = 996;
        public const int FLICKR_SIGNUP_PP = 997;
        public const int FLICKR_TITLE_GENERIC = 998;
        public const int FLICKR_TITLE_UPLOADING = 999;
        public const int FLICKR_TOP_X_SETS = 1000;
        public const int FLICKR_UPLOAD_FAILURE = 1001;
        public const int FLICKR_UPLOAD_FAILURE_QUOTA = 1002;
        public const int FLICKR_UPLOAD_NOW = 1003;
        public const int FLICKR_UPLOADED_X_OF_X = 1004;
        public const int FLICKR_X_COMMENTS = 1005;
        public const int FLICKR_X_PHOTOS = 1006;
        public const int FLICKR_X_PHOTOS_SELECTED = 1007;
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_TITLE = 1008;
        public const int GENERAL_GET_STARTED = 1009;
        public const int GENERAL_LOAD_PANEL_ERROR = 1010;
        public const int GENERAL_LOAD_PLEASE_REFRESH = 1011;
        public const int LOCAL_0_TO_EXPAND = 1012;
        public const int LOCAL_2_TO_GPS = 1013;
        public const int LOCAL_ADD_ROUTE = 1014;
        public const int LOCAL_BUBBLE_SCREEN_CREATE_ROUTES_TOP_TEXT = 1015;
        public const int LOCAL_BUBBLE_SCREEN_DD_RESULT_LIST_BOTTOM_TEXT = 1016;
        public const int LOCAL_BUBBLE_SCREEN_DD_START_DEST_TOP_TEXT = 1017;
        public const int LOCAL_BUBBLE_SCREEN_MAP_DD_OVERVIEW_TOP_TEXT = 1018;
        public const int LOCAL_BUBBLE_WIDGET_CENTER_BOTTOM_TEXT = 1019;
        public const int LOCAL_BUBBLE_WIDGET_CENTER_TOP_TEXT = 1020;
        public const int LOCAL_CHANGE_LOC_TO_CUR_GPS = 1021;
        public const int LOCAL_CLICK_CHANGE_ROUTE = 1022;
        public const int LOCAL_CMD_CLICK_SET_LOC = 1023;
        public const int LOCAL_COUNT_SAVED_ROUTES = 1024;
        public const int LOCAL_CREATE_NEW_ROUTE = 1025;
        public const int LOCAL_CREATE_ROUTE = 1026;
        public const int LOCAL_DD_REROUTE = 1027;
        public const int LOCAL_DELETE_ROUTE = 1028;
        public const int LOCAL_FORMATTED_TIME = 1029;
        public const int LOCAL_GPS_MODE = 1030;
        public const int LOCAL_GPS_NO_SIGNAL_SINCE = 1031;
        public const int LOCAL_GPS_NO_SIGNAL_SINCE_MORE_THAN_H = 1032;
        public const int LOCAL_INCIDENTS_REPORTED = 1033;
        public const int LOCAL_LOADING_DIRECTIONS = 1034;
        public const int LOCAL_LOADING_LOCATIONS = 1035;
        public const int LOCAL_LOC_NAME_CELL_FOLLOW = 1036;
        public const int LOCAL_LOC_NAME_CELL_ONCE = 1037;
        public const int LOCAL_MAP_VIEW = 1038;
        public const int LOCAL_MENU_GO_TO_GPS = 1039;
        public const int LOCAL_MENU_HIDE_TRAFFIC = 1040;
        public const int LOCAL_MENU_SHOW_TRAFFIC_OVERLAY = 1041;
        public const int LOCAL_METERS = 1042;
        public const int LOCAL_MIN = 1043;
        public const int LOCAL_MY_ROUTE = 1044;
        public const int LOCAL_NEW_PLACE = 1045;
        public const int LOCAL_PLAN_ROUTE = 1046;
        public const int LOCAL_REALTIME_TRAFFIC = 1047;
        public const int LOCAL_REPORTED_AGO2 = 1048;
        public const int LOCAL_REPORTED_AGO3 = 1049;
        public const int LOCAL_SAVING_LOCATION = 1050;
        public const int LOCAL_SECONDS = 1051;
        public const int LOCAL_SET_LOCATION_CELL_FIND = 1052;
        public const int LOCAL_SET_LOCATION_CELL_FOLLOW = 1053;
        public const int LOCAL_SET_NEW_LOCATION = 1054;
        public const int LOCAL_SETTINGS_TITLE = 1055;
        public const int LOCAL_TILE_TYPE_HYBRID = 1056;
        public const int LOCAL_TILE_TYPE_MAP = 1057;
        public const int LOCAL_TILE_TYPE_SATELITTE = 1058;
        public const int LOCAL_TRAFFIC_ALERTS = 1059;
        public const int LOCAL_UPDATING_GPS = 1060;
        public const int LOCAL_VIEW_LOCAL_MAP = 1061;
        public const int LOCAL_WATCHED_ROUTE = 1062;
        public const int LOCAL_WP_GPS = 1063;
        public const int LOCAL_WP_GPS_AVAILABLE = 1064;
        public const int LOCAL_WP_GPS_NO_SIGNAL = 1065;
        public const int LOCAL_WP_GPS_NOT_AVAILABLE = 1066;
        /// <summary>
        /// LOCAL_YARDS = 1067 sits right below the zoom levels, so the formula for
        /// LOCAL_ZOOM_LEVELn below gives this slot for n = 0.
        /// </summary>
        public const int LOCAL_YARDS = 1067;
        /// <summary>
        /// LOCAL_ZOOM_LEVEL1 to LOCAL_ZOOM_LEVEL9 are 1068 to 1076, so LOCAL_ZOOM_LEVELn = 1067 + n
        /// for n from 1 to 9; for example level 4 is 1071.
        /// </summary>
        public const int LOCAL_ZOOM_LEVEL1 = 1068;
        public const int LOCAL_ZOOM_LEVEL2 = 1069;
        public const int LOCAL_ZOOM_LEVEL3 = 1070;
        public const int LOCAL_ZOOM_LEVEL4 = 1071;
        public const int LOCAL_ZOOM_LEVEL5 = 1072;
        public const int LOCAL_ZOOM_LEVEL6 = 1073;
        public const int LOCAL_ZOOM_LEVEL7 = 1074;
        public const int LOCAL_ZOOM_LEVEL8 = 1075;
        public const int LOCAL_ZOOM_LEVEL9 = 1076;
        public const int LOGIN_OWN_YAHOO_ID_DONT_KNOW = 1077;
        public const int LOGIN_OWN_YAHOO_ID_NO = 1078;
        public const int LOGIN_OWN_YAHOO_ID_QUESTION = 1079;
        public const int LOGIN_OWN_YAHOO_ID_TITLE = 1080;
        public const int LOGIN_OWN_YAHOO_ID_YES = 1081;
        public const int LOGIN_RESTORE_DONT_RESTORE = 1082;
        public const int LOGIN_RESTORE_NO_NEVER = 1083;
        public const int LOGIN_RESTORE_YES = 1084;
        public const int LOLCAL_CURRENT_ROUTE_FROM_TO = 1085;
        public const int MESSAGING_CONTACT_ONLINE = 1086;
        public const int MESSAGING_EMPTY_STACK = 1087;
        public const int MESSAGING_LOGIN_QUERY = 1088;
        public const int MESSAGING_PANEL_TITLE = 1089;
        public const int MESSAGING_POST_MESSAGE = 1090;
        public const int MESSAGING_YESTERDAY = 1091;
        public const int MESSENGER_ACTIVE_CONVERSATION = 1092;
        public const int MESSENGER_ACTIVE_CONVERSATIONS = 1093;
        /// <summary>
        /// The availability texts run 1094 to 1106 in name order, but
        /// MESSENGER_AVAILABILITY_AVAILABLE is not part of this run; it is at 1421.
        /// </summary>
        public const int MESSENGER_AVAILABILITY_BERIGHTBACK = 1094;
        public const int MESSENGER_AVAILABILITY_BUSY = 1095;
        public const int MESSENGER_AVAILABILITY_IDLE = 1096;
        public const int MESSENGER_AVAILABILITY_INVISIBLE = 1097;
        public const int MESSENGER_AVAILABILITY_LUNCH = 1098;
        public const int MESSENGER_AVAILABILITY_NOTATHOME = 1099;
        public const int MESSENGER_AVAILABILITY_NOTATMYDESK = 1100;
        public const int MESSENGER_AVAILABILITY_NOTATTHEOFFICE = 1101;
        public const int MESSENGER_AVAILABILITY_OFFLINE = 1102;
        public const int MESSENGER_AVAILABILITY_ONTHEPHONE = 1103;
        public const int MESSENGER_AVAILABILITY_SIGNING_IN = 1104;
        public const int MESSENGER_AVAILABILITY_STEPPEDOUT = 1105;
        public const int MESSENGER_AVAILABILITY_VACATION = 1106;
        public const int MESSENGER_BLOCKED_TEXT = 1107;
        public const int MESSENGER_BUBBLE_BOTTOM_TEXT_HOME_NO_CONVERSATION = 1108;
        public const int MESSENGER_BUBBLE_BOTTOM_TEXT_INSIDE_CONVERSATION = 1109;
        public const int MESSENGER_BUBBLE_BOTTOM_TEXT_MESSENGER_LIST = 1110;
        public const int MESSENGER_BUBBLE_TOP_TEXT_HOME = 1111;
        public const int MESSENGER_BUBBLE_TOP_TEXT_INSIDE_CONVERSATION = 1112;
        public const int MESSENGER_BUBBLE_TOP_TEXT_MESSENGER_LIST = 1113;
        public const int MESSENGER_CMD_CREATE_NEW_MESSAGE = 1114;
        public const int MESSENGER_CMD_FULL_STATUS = 1115;
        public const int MESSENGER_CONVERSTATIONS = 1116;
        public const int MESSENGER_HOUR_AGO = 1117;
        public const int MESSENGER_INPUT_YAHOO_ID = 1118;
        public const int MESSENGER_LABEL_MOTIFICATION_ADD_BUDDY = 1119;
        public const int MESSENGER_LABLE_VIEW_MORE_HISTORY = 1120;
        public const int MESSENGER_ME = 1121;
        public const int MESSENGER_NEW_MESSAGE = 1122;
        public const int MESSENGER_PHOTO_TRANSFER_FINISHED = 1123;
        public const int MESSENGER_PHOTO_UPLOADED_NOTIFY_RECIPIENT = 1124;
        public const int MESSENGER_SAFETY_TIPS = 1125;
        public const int MESSENGER_SENDING = 1126;
        public const int MESSENGER_SETTINGS_ALERT_SOUND = 1127;
        public const int MESSENGER_SETTINGS_ALERT_VIBRATE = 1128;
        public const int MESSENGER_SETTINGS_AUTO_LOGIN = 1129;
        public const int MESSENGER_SETTINGS_TITLE = 1130;
        public const int MESSENGER_UPLOAD_PROGRESS = 1131;
        public const int MESSENGER_UPLOADING = 1132;
        public const int MESSENGER_USER_CANCELLED_YOUR_TRANSFER = 1133;
        public const int MESSENGER_WAITING_ACCEPT_TRANSFER = 1134;
        public const int MESSENGER_YID_REMOVED_FROM_AB = 1135;
        public const int MYWIDGETS_CAROUSEL_IS_FULL_HEADER = 1136;
        public const int MYWIDGETS_CAROUSEL_IS_FULL_TEXT = 1137;
        public const int MYWIDGETS_DELETE_WIDGET_DLG_TITLE = 1138;
        /// <summary>
        /// The two widget list modes are adjacent, 1139 and 1140, alphabetical first.
        /// </summary>
        public const int MYWIDGETS_MODE_ALPHABETICAL = 1139;
        public const int MYWIDGETS_MODE_NEWESTFIRST = 1140;
        public const int MYWIDGETS_NOWIDGETSFOUND = 1141;
        public const int MYWIDGETS_SEARCH_MY_WIDGETS = 1142;
        public const int MYWIDGETS_SYNC_WIDGETS_DLG_TITLE = 1143;
        public const int MYWIDGETS_TITLE = 1144;
        public const int NEWS_ADDTOWATCHLIST_HEADER = 1145;
        public const int NEWS_ARTICLE_NO_TITLE = 1146;
        public const int NEWS_LOADING_ARTICLE = 1147;
        public const int NEWS_SETTINGS_ABOUT = 1148;
        public const int NEWS_SETTINGS_TITLE = 1149;
        public const int OFFLINE = 1150;
        public const int P4P_ADVERTISEMENT_PREFIX = 1151;
        public const int PHOTO_CENTER_MYSETS = 1152;
        public const int PHOTO_CMD_DETAILS = 1153;
        public const int PHOTO_COMMENTS_SAYS = 1154;
        public const int PHOTO_CONTACTS = 1155;
        public const int PHOTO_CONTACTS_PC = 1156;
        public const int PHOTO_INTEREST_PHOTOS_PC = 1157;
        public const int PHOTO_LOADING_SETS = 1158;
        public const int PHOTO_MY_PHOTOSTREAM = 1159;
        public const int PHOTO_RECENT_PHOTOS_PC = 1160;
        public const int PHOTO_SHOW_ME_THESE = 1161;
        public const int PHOTO_UPLOAD_PHOTOS = 1162;
        public const int PHOTO_VIEW_COMMENTS = 1163;
        public const int PIM_ENABLE_NATIVE_QUESTION = 1164;
        public const int PIM_MESSENGER_FIRST_RUN = 1165;
        public const int PIM_RMS_FULL = 1166;
        public const int PIM_SYNC_LONG = 1167;
        public const int PIM_SYNC_MESSENGER = 1168;
        /// <summary>
        /// The progress bar texts 1169 to 1174 are in name order; the minute and second units are
        /// 1170 and 1172, not adjacent.
        /// </summary>
        public const int PROGRESS_BAR_APPROX = 1169;
        public const int PROGRESS_BAR_MIN = 1170;
        public const int PROGRESS_BAR_REMAINING = 1171;
        public const int PROGRESS_BAR_SEC = 1172;
        public const int PROGRESS_BAR_SUCCESS = 1173;
        public const int PROGRESS_BAR_WAITING = 1174;
        public const int PROGRESSIVE_REG_PHONE_LABEL = 1175;
        public const int PROGRESSIVE_REG_VERYFIY_PHONE = 1176;
        public const int PROGRESSIVE_SIGN_IN_LATER = 1177;
        public const int PROGRESSIVE_SIGN_IN_SIGN_IN = 1178;
        public const int PROGRESSIVE_SIGN_IN_SIGN_UP = 1179;
        public const int PROGRESSIVE_SIGN_IN_TITLE = 1180;
        public const int SEARCH_ACTION_GETCONTENT = 1181;
        public const int SEARCH_ACTION_RATE = 1182;
        public const int SEARCH_ACTION_RATE_REVIEW = 1183;
        public const int SEARCH_ACTION_REVIEW = 1184;
        public const int SEARCH_ADD_TO_HEADER = 1185;
        public const int SEARCH_ADD_TO_WATCHLIST = 1186;
        public const int SEARCH_ALL_SUBCATEGORY = 1187;
        /// <summary>
        /// The three calendar view names are 1188 to 1190 and their title forms 1211 to 1213, in
        /// the same agenda, day, week order, so each title is its view plus 23.
        /// </summary>
        public const int SEARCH_CALENDAR_AGENDA_VIEW = 1188;
        public const int SEARCH_CALENDAR_DAY_VIEW = 1189;
        public const int SEARCH_CALENDAR_WEEK_VIEW = 1190;
        public const int SEARCH_CHANGE_LOCATION = 1191;
        public const int SEARCH_CHANGE_LOCATION_HINT = 1192;
        public const int SEARCH_CITY_GUIDE = 1193;
        public const int SEARCH_DID_YOU_MEAN = 1194;
        public const int SEARCH_EDIT_RELATIONS = 1195;
        public const int SEARCH_IN_THE_CITY = 1196;
        public const int SEARCH_LABEL_TOS = 1197;
        public const int SEARCH_MAP_ALL_RESULTS = 1198;
        public const int SEARCH_MORE_RESULTS = 1199;
        public const int SEARCH_MORE_SUBCATEGORY = 1200;
        public const int SEARCH_NEW_SEARCH = 1201;
        public const int SEARCH_OPEN_MAIL = 1202;
        public const int SEARCH_OPEN_VIDEO = 1203;
        public const int SEARCH_RATING_ADD_COMMENT = 1204;
        public const int SEARCH_RELATED_SEARCHES = 1205;
        public const int SEARCH_SEND_INSTANT_MESSAGE = 1206;
        public const int SEARCH_SHARE_THIS_PAGE_SUBLINE = 1207;
        public const int SEARCH_SHOW_CONTACT_CARD = 1208;
        public const int SEARCH_SHOW_FLICKR_PHOTO_STREAM = 1209;
        public const int SEARCH_SHOW_ON_MAP = 1210;
        public const int SEARCH_TITLE_CALENDAR_AGENDA_VIEW = 1211;
        public const int SEARCH_TITLE_CALENDAR_DAY_VIEW = 1212;
        public const int SEARCH_TITLE_CALENDAR_WEEK_VIEW = 1213;
        public const int SEARCH_TOP_SEARCHES_HEADER = 1214;
        public const int SEARCH_WIDGET_ALREADY_SUBSCRIBED = 1215;
        public const int SEARCH_WIDGET_PANEL_HEADER = 1216;
        public const int SEARCH_WIDGET_SUBSCRIBE = 1217;
        public const int SEARCH_WIDGET_UNSUBSCRIBE = 1218;
        public const int SEARCH2_RATING_IDENTITY_ANONYMOUS = 1219;
        public const int SETTINGS_GENERAL_TITLE = 1220;
        public const int SHARE_THIS_PAGE_ADD_CONTACT = 1221;
        public const int UNREAD_EMAILS_FMT = 1222;
        /// <summary>
        /// The twelve month names run 1223 to 1234 in alphabetical order of their names, not in
        /// calendar order, so UTIL_MONTH_JANUARY plus a month number does not give that month;
        /// April is 1223 and January is 1227.
        /// </summary>
        public const int UTIL_MONTH_APRIL = 1223;
        public const int UTIL_MONTH_AUGUST = 1224;
        public const int UTIL_MONTH_DECEMBER = 1225;
        public const int UTIL_MONTH_FEBRUARY = 1226;
        public const int UTIL_MONTH_JANUARY = 1227;
        public const int UTIL_MONTH_JULY = 1228;
        public const int UTIL_MONTH_JUNE = 1229;
        public const int UTIL_MONTH_MARCH = 1230;
        public const int UTIL_MONTH_MAY = 1231;
        public const int UTIL_MONTH_NOVEMBER = 1232;
        public const int UTIL_MONTH_OCTOBER = 1233;
        public const int UTIL_MONTH_SEPTEMBER = 1234;
        public const int WEATHER_AS_OF_DATE_TIME = 1235;
        public const int WEATHER_AS_OF_TIME = 1236;
        public const int WEATHER_COPYRIGHT = 1237;
        public const int WEATHER_DATA_FMT_LINE2 = 1238;
        public const int WEATHER_DATA_HIGH = 1239;
        public const int WEATHER_DATA_LOW = 1240;
        public const int WEATHER_EXTENDED_FORCAST = 1241;
        public const int WEATHER_SEARCH_HINT = 1242;
        public const int WEATHER_SETTINGS_TITLE = 1243;
        public const int WEATHER_TODAYS_WEATHER = 1244;
        public const int WIDGET_ENGINE_BROWSE_WIDGET = 1245;
        public const int WIDGETGALLERY_SETTINGS_ABOUT = 1246;
        public const int WIDGETGALLERY_SETTINGS_TITLE = 1247;
        public const int YAHOO_ABOUT_1 = 1248;
        public const int YAHOO_ABOUT_NOTE = 1249;
        public const int YAHOO_ABOUT_VERSION = 1250;
        public const int YAHOO_ADDRESS_BOOK_BACKUP_1 = 1251;
        public const int YAHOO_GET_YAHOO_ID = 1252;
        public const int YAHOO_GUIDELINES = 1253;
        public const int YAHOO_MAIL_ALERT = 1254;
        public const int YAHOO_MAIL_ALERT_TITLE = 1255;
        public const int YAHOO_MAIL_ASK_FOR_CONFIRMATION = 1256;
        public const int YAHOO_NAME = 1257;
        public const int YAHOO_PASSWORD = 1258;
        public const int YAHOO_PHOTO_CONNECTION = 1259;
        public const int YAHOO_PREVIOUS = 1260;
        public const int YAHOO_PUSH_EMAIL_TITLE = 1261;
        public const int YAHOO_SEARCH_2_NEW = 1262;
        /// <summary>
        /// The traffic counter entries 1263 to 1265 are in the normal block, while the session
        /// entry at 37 is in the first block, so one can be filled while the other is still null.
        /// </summary>
        public const int YAHOO_SETTINGS_DATA_TRAFFIC_COUNTER = 1263;
        public const int YAHOO_SETTINGS_DATA_TRAFFIC_RESET_COUNTER = 1264;
        public const int YAHOO_SETTINGS_DATA_TRAFFIC_TOTAL = 1265;
        public const int YAHOO_SETTINGS_DEVICE_SYNC_HEADING = 1266;
        public const int YAHOO_SETTINGS_FLICKR = 1267;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS = 1268;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS_1 = 1269;
        public const int YAHOO_SETTINGS_LOCAL_AND_MAPS_2 = 1270;
        public const int YAHOO_SETTINGS_MAIL = 1271;
        public const int YAHOO_SETTINGS_SEARCH = 1272;
        public const int YAHOO_SETTINGS_STARTPANEL_BUTTON = 1273;
        public const int YAHOO_SETTINGS_STARTPANEL_HEADER_SHORT = 1274;
        public const int YAHOO_SETTINGS_STARTPANEL_LASTWIDGET = 1275;
        public const int YAHOO_SETTINGS_UNITS = 1276;
        public const int YAHOO_SIGN_IN = 1277;
        public const int YAHOO_SIGNIN_DIFFERENT_ID = 1278;
        public const int YAHOO_SIGNIN_USERS = 1279;
        public const int YAHOO_SIGNIN_USERS_REQUIRED = 1280;
        public const int YAHOO_SIGNING_IN = 1281;
        public const int YAHOO_TERMS_PRIVACY = 1282;
        public const int YAHOO_TIP = 1283;
        public const int YAHOO_USERNAME = 1284;
        public const int YAHOO_SETTINGS_FLICKR_ADDTIONAL_TEXT_NEW = 1285;
        public const int NEWS_SIGN_IN_NOW = 1286;
        public const int FLICKR_FULL_DESC = 1287;
        public const int FLICKR_SHARE = 1288;
        public const int LOCAL_FIND_NEARBY = 1289;
        public const int LOCAL_GPS_ACCURACY_ONLY = 1290;
        public const int NEWS_COMP_NEW_WATCHLIST = 1291;
        public const int NEWS_UPDATING_FEEDS = 1292;
        public const int UNREAD_EMAIL_SINGULAR = 1293;
        public const int WEATHER_FEELS_LIKE = 1294;
        public const int YAHOO_PUSH_EMAIL = 1295;
        public const int SEARCH_ACTION_SEARCH = 1296;
        public const int SEARCH_GET_DIRECTIONS = 1297;
        public const int SEARCH_TITLE_RATE_REVIEW = 1298;
        public const int YAHOO_SIGNIN_NEWUSER = 1299;
        public const int SEARCH_SHARE_THIS_PAGE_TITLE = 1300;
        //Email items..
        public const int EMAIL_ADD_CONTACT = 1301;
        /// <summary>
        /// Email field labels run 1301 to 1307; EMAIL_ADD_CONTACT_LOCALY is far away, at 1432.
        /// </summary>
        public const int EMAIL_DATE = 1302;
        public const int EMAIL_FROM = 1303;
        public const int EMAIL_MESSAGE = 1304;
        public const int EMAIL_MORE = 1305;
        public const int EMAIL_SUBJECT_COMPOSE = 1306;
        public const int EMAIL_TO = 1307;

        public const int PHOTO_ADD_DESCRIPTION = 1308;
        public const int PHOTO_ADD_DESCRIPTION_ALL = 1309;
        public const int PHOTO_ADD_TAGS = 1310;
        public const int PHOTO_ADD_TAGS_ALL = 1311;
        public const int PHOTO_ADD_TITLE = 1312;
        public const int PHOTO_CONTACTS_NEWEST_PHOTOS = 1313;
        public const int PHOTO_CONTACTS_PHOTOS = 1314;
        public const int PHOTO_EVERYONE_PHOTOS = 1315;
        public const int PHOTO_FAMILY = 1316;
        public const int PHOTO_FRIENDS = 1317;
        public const int PHOTO_INTEREST_PHOTOS = 1318;
        public const int PHOTO_MY_PHOTOS = 1319;
        public const int PHOTO_MY_PHOTOS_PC = 1320;
        public const int PHOTO_ON_MY_PHONE_PC = 1321;
        public const int PHOTO_PRIVACY = 1322;
        public const int PHOTO_PRIVATE = 1323;
        public const int PHOTO_PUBLIC = 1324;
        public const int PHOTO_SET_PRIVACY = 1325;
        public const int PHOTO_SET_PRIVACY_ALL = 1326;
        public const int PHOTO_TAGS = 1327;

        public const int SEARCH_RESULT_COUNT_FMT = 1328;
        public const int WEATHER_ADD_LOCATION2 = 1329;
        public const int WEATHER_CURRENT_CONDITIONS = 1330;
        /// <summary>
        /// The weekday names with the WEATHER_ prefix are not contiguous: Friday is 1331, Monday
        /// 1334, Saturday 1336, Sunday 1337, Thursday 1339, Tuesday 1342 and Wednesday 1344, with
        /// other WEATHER_ entries in between. Unlike UTIL_MONDAY to UTIL_SUNDAY, no single offset
        /// maps a day number to one of them.
        /// </summary>
        public const int WEATHER_FRIDAY = 1331;
        public const int WEATHER_HUMIDITY_FMT = 1332;
        public const int WEATHER_LIST_SECONDARY_FMT = 1333;
        public const int WEATHER_MONDAY = 1334;
        public const int WEATHER_RESULTS = 1335;
        public const int WEATHER_SATURDAY = 1336;
        public const int WEATHER_SUNDAY = 1337;
        public const int WEATHER_TEMPERATURE_FMT = 1338;
        public const int WEATHER_THURSDAY = 1339;
        public const int WEATHER_TIME_FMT = 1340;
        public const int WEATHER_TODAY = 1341;
        public const int WEATHER_TUESDAY = 1342;
        public const int WEATHER_VISIBILITY_FMT = 1343;
        public const int WEATHER_WEDNESDAY = 1344;
        public const int WEATHER_WEEK_AHEAD = 1345;

        /// <summary>
        /// SEARCH_UPDATING_RESULTS further down is defined as this constant, so both names read
        /// slot 1346.
        /// </summary>
        public const int INTERSTITIAL_BUTTON_UPLOADING = 1346;
        public const int NEWS_COMP_SEARCH_NEW_SOURCES = 1347;
        public const int NEWS_CMD_ADDTOWATCHLIST = 1348;
        public const int YAHOO_RESET_1 = 1349;

        /// <summary>
        /// DATE_FORMAT, TIME_FORMAT and the other format entries come out of the table as strings
        /// like any other entry; nothing in this class parses or applies them.
        /// </summary>
        public const int DATE_FORMAT = 1350;
        public const int EMAIL_ADDRESS_FMT = 1351;
        /// <summary>
        /// The four hour-and-minute forms are ordered so that slot = 1352 + 2 × (hours &gt; 1) +
        /// (minutes &gt; 1). Example: 3 hours and 1 minute gives 1352 + 2 + 0 = 1354,
        /// NEWS_COMP_X_HOURS_ONE_MINUTE_AGO.
        /// </summary>
        public const int NEWS_COMP_ONE_HOUR_ONE_MINUTE_AGO = 1352;
        public const int NEWS_COMP_ONE_HOUR_X_MINUTES_AGO = 1353;
        public const int NEWS_COMP_X_HOURS_ONE_MINUTE_AGO = 1354;
        public const int NEWS_COMP_X_HOURS_X_MINUTES_AGO = 1355;
        public const int SEARCH_EMPTY = 1356;
        public const int SEARCH_RATING_SELECT_STARS = 1357;
        public const int SEARCH_WATCHLIST_PART_OF = 1358;
        /// <summary>
        /// TIME_AM (1359) and TIME_PM (1362) are not adjacent; the two TIME_FORMAT entries sit
        /// between them.
        /// </summary>
        public const int TIME_AM = 1359;
        public const int TIME_FORMAT = 1360;
        public const int TIME_FORMAT_WITH_SECONDS = 1361;
        public const int TIME_PM = 1362;
        public const int WEATHER_DATE_FORMAT = 1363;

        public const int NEWS_TITLE_REMOVING_SOURCE = 1364;
        public const int NEWS_TITLE_REMOVING_TOPIC = 1365;
        public const int NEWS_TITLE_UPDATING_SOURCES = 1366;
        public const int AB_TITLE_COMPOSE_SMS = 1367;
        public const int AB_TITLE_CONTACT_CARD = 1368;
        public const int AB_TITLE_CONTACT_LIST = 1369;
        public const int AB_TITLE_GENERAL = 1370;
        public const int AB_TITLE_LOADING_CONTACT = 1371;
        public const int CELL_LOC_ACC_FT = 1372;
        public const int CELL_LOC_ACC_M = 1373;
        /// <summary>
        /// FAIL_CELL_LOCATION and RETRIEVE_LOCATION_BY_CELL_FAILED further down are both defined as
        /// this constant, so all three names read slot 1374.
        /// </summary>
        public const int CELL_LOC_UNAVAILABLE = 1374;
        public const int EMAIL = 1375;
        public const int EMAIL_CHECKING_EMAILS = 1376;
        public const int EMAIL_ERROR_TITLE = 1377;
        public const int EMAIL_FETCH_EMAIL = 1378;
        public const int EMAIL_FETCH_EMAILS = 1379;
        public const int EMAIL_LOADING_ATTACHMENT = 1380;
        public const int EMAIL_MARK_AS_READ = 1381;
        public const int EMAIL_SENDING = 1382;
        public const int EMAIL_TITLE_FOLDERCOUNT = 1383;
        public const int EMAIL_UPDATING_INBOX = 1384;
        /// <summary>
        /// The six headers 1385 to 1390 add last login and last week to the four show options at
        /// 760 to 763. The distance between a show option and its header is 625 for day and hour
        /// but 626 for month, so no single offset links the two sets.
        /// </summary>
        public const int FLICKR_ACTIVITY_HEADER_LAST_8_HOURS = 1385;
        public const int FLICKR_ACTIVITY_HEADER_LAST_DAY = 1386;
        public const int FLICKR_ACTIVITY_HEADER_LAST_HOUR = 1387;
        public const int FLICKR_ACTIVITY_HEADER_LAST_LOGIN = 1388;
        public const int FLICKR_ACTIVITY_HEADER_LAST_MONTH = 1389;
        public const int FLICKR_ACTIVITY_HEADER_LAST_WEEK = 1390;
        public const int LOCAL = 1391;
        public const int LOCAL_SAVING_ROUTE = 1392;
        public const int LOGIN_RESTORE_TITLE = 1393;
        public const int MESSENGER_CMD_ADD_TO_BUDDY_LIST = 1394;
        public const int MESSENGER_CMD_MESSAGE_A_YID = 1395;
        public const int NEWS_TITLE_EDIT_CURRENT_SOURCES = 1396;
        public const int NEWS_TITLE_EDIT_WATCHLIST = 1397;
        public const int NEWS_UPDATING_CONTENT = 1398;
        public const int SEARCH_AB_TITLE = 1399;
        public const int SEARCH_FETCHING_CONTENT = 1400;
        public const int SEARCH_FETCHING_MORE_CONTENT = 1401;
        public const int SEARCH_FRONTPAGE_TITLE = 1402;
        public const int SEARCH_RESULTS_FOR = 1403;
        public const int SEARCH_SEARCHING = 1404;
        public const int SEARCH_TITLE_NO_RESULTS = 1405;
        public const int SEARCH_TITLE_PANEL = 1406;
        public const int SEARCH_TITLE_RATE = 1407;
        public const int SEARCH_TITLE_REVIEW = 1408;
        public const int SEARCH_TITLE_TOP_SEARCHES = 1409;
        public const int SEARCH_TITLEBAR_CITY_GUIDE = 1410;
        public const int SEARCH_TITLEBAR_TODAY = 1411;
        public const int SEARCH_TITLEBAR_TODAY_IN_THE_CITY = 1412;
        public const int WEATHER = 1413;
        public const int WEATHER_UPDATING_DATA = 1414;
        public const int YAHOO_SETTINGS_GENERAL_NIGHTTIME = 1415;
        public const int YAHOO_SETTINGS_GENERAL_ONLINE = 1416;

        public const int NEWS_TITLE_ADD_CONTENT_SOURCES = 1417;
        public const int CMD_POST_MESSAGE = 1418;

        public const int LOCAL_BUBBLE_BACK_TO_MAP_SEARCH = 1419;
        public const int LOCAL_SETTINGS_ABOUT = 1420;

        /// <summary>
        /// Added after the other availability texts, so this one is 1421 rather than within 1094 to
        /// 1106.
        /// </summary>
        public const int MESSENGER_AVAILABILITY_AVAILABLE = 1421;
        public const int PIM_OTHER_SYNC_IN_PROGRESS = 1422;
        public const int PIM_TURN_NATIVE_LATER = 1423;
        public const int OSL_MULTI_LINK_DLG_HEADER = 1424;
        public const int AB_CAROUSEL_TITLE = 1425;
        public const int AB_NETWORK_PULSE_CAROUSEL_TITLE = 1426;
        public const int AB_MY_NETWORKS_CAROUSEL_TITLE = 1427;
        public const int MESSENGER_JUST_NOW = 1428;
        public const int MESSENGER_ACCEPT = 1429;
        public const int YAHOO_MAIL_ASK_FOR_CONFIRMATION_TITLE = 1430;
        /// <summary>
        /// The _WITHOUT_NAME form of the subscribe success text, placed here at 1431 rather than
        /// next to GALLERY_SUBSCRIBE_WIDGET_DLG_SUCCESS at 390.
        /// </summary>
        public const int GALLERY_SUBSCRIBE_WIDGET_DLG_SUCCESS_WITHOUT_NAME = 1431;
        public const int EMAIL_ADD_CONTACT_LOCALY = 1432;
        public const int PIM_TOO_MANY_CONTACTS = 1433;
        public const int YAHOO_SETTINGS_AB_SYNC_TITLE = 1434;
        public const int LOCAL_WP_GPS_SEARCHING = 1435;
        public const int LOCAL_TURN_POINT_NEXT_OUT_OF_SCREEN = 1436;
        public const int LOCAL_TURN_POINT_OUT_OF_SCREEN = 1437;
        public const int MESSENGER_SETTINGS_ABOUT = 1438;
        public const int PIM_RESYNC_QUESTION = 1439;
        public const int PIM_CANCEL_SYNC_QUESTION = 1440;
        public const int NEWS_BUBBLE_DATA_ADD_SOURCES = 1441;
        public const int OSL_PAGINATION_DLG_HEADER = 1442;
        public const int SEARCH_MORE_CONVERSATIONS = 1443;
        public const int OSL_SEARCH_LOCATION_PREFIX = 1444;
        public const int EMPTY_TEXTAREA_INDICATOR = 1445;
        /// <summary>
        /// The two colour entries are stored and returned as text from the normal block like any
        /// other entry; this class does nothing with them beyond that.
        /// </summary>
        public const int RGB_COLOR_POSITIVE = 1446;
        public const int RGB_COLOR_NEGATIVE = 1447;
        public const int LOC_CHOOSER_UNABLE_TO_LOCATE = 1448;
        public const int YAHOO_SETTINGS_SETTINGS_STOP_LOCATION_ACCESS_QUESTION = 1449;
        public const int YAHOO_SETTINGS_GENERAL_THIRD_PARTY_WIDGETS = 1450;
        public const int YAHOO_SETTINGS_STOP_LOCATION_ACCESS = 1451;
        public const int LOC_CHOOSER_HEADLINE = 1452;
        public const int LOC_CHOOSER_LOC_ACCESS = 1453;
        public const int LOC_CHOOSER_3RD_PARTY_LEGAL = 1454;
        public const int LOC_CHOOSER_3RD_PARTY_GPS_CELL_LEGAL = 1455;
        public const int LOC_CHOOSER_3RD_PARTY_GPS_1ST_TIME = 1456;
        /// <summary>
        /// 1457 is the last slot of t, whose length STRING_COUNT_TOTAL is 1458 while the
        /// device-specific count is 0. Adding another normal string means raising
        /// STRING_COUNT_NORMAL and STRING_COUNT_TOTAL together. AQUIRING_LOCATION further down is
        /// defined as this constant.
        /// </summary>
        public const int LOC_CHOOSER_LOOKING_UP_CELL_LOC = 1457;

        /* CRC32 value of the strings in the FTU string array */
        private const int STRING_COUNT_FTU = 92;
        /// <summary>
        /// readFTUStrings parses the first FTU entry as a long and compares it with this; a stream
        /// whose first entry gives any other number is rejected and t is left unchanged.
        /// </summary>
        private const long CRC32_FTU_VALUE = 416669528;
        /// <summary>
        /// Position of that check entry within the FTU block. Because it is 0 and the whole block
        /// is copied, the check text also lands in t[0], which no named constant uses.
        /// </summary>
        private const int CRC32_FTU_IDX = 0;
        /// <summary>
        /// Size of the normal block, from t[92] through t[1457]. readNormalStrings sizes its buffer
        /// with it, so a longer stream stops being read after this many entries.
        /// </summary>
        private const int STRING_COUNT_NORMAL = 1366;
        /// <summary>
        /// readNormalStrings compares normal[CRC32_NORMAL_IDX], parsed as a long, with this value;
        /// a mismatch returns false before t is changed.
        /// </summary>
        private const long CRC32_NORMAL_VALUE = 342764558;
        /// <summary>
        /// With no device-specific entries, STRING_COUNT_TOTAL is 92 + 1366 + 0 = 1458, which
        /// leaves readDeviceSpecificStrings no room in t.
        /// </summary>
        private const int STRING_COUNT_DEVICESPECIFIC = 0;
        /// <summary>
        /// Position of the check entry within the normal block; since it is 0, that entry ends up
        /// in t[92], the slot the named constants skip.
        /// </summary>
        private const int CRC32_NORMAL_IDX = 0;
        /// <summary>
        /// Length of t. It equals STRING_COUNT_FTU + STRING_COUNT_NORMAL +
        /// STRING_COUNT_DEVICESPECIFIC (92 + 1366 + 0); setStrings clips every copy to it, so these
        /// counts and this total must change together.
        /// </summary>
        private const int STRING_COUNT_TOTAL = 1458;
        // Names some callers use, pointed at the strings of that meaning
        public const int OK = CMD_OK;
        /// <summary>
        /// An alias takes its target's value at compile time: CANCEL is 13 and reads the same slot
        /// as CMD_CANCEL. Renumbering a target renumbers every alias of it without any edit here.
        /// </summary>
        public const int CANCEL = CMD_CANCEL;
        public const int BACK = CMD_BACK;
        public const int YES = CMD_YES;
        public const int NO = CMD_NO;
        /// <summary>
        /// GENERAL_ERROR = 529 lands in the normal block at entry 529 - 92 = 437, so it stays null
        /// until readNormalStrings succeeds, whereas OK, CANCEL, BACK, YES and NO (21, 13, 12, 25,
        /// 20) come from the first block.
        /// </summary>
        public const int GENERAL_ERROR = RALLALIN_ERROR_OCCURRED;
        public const int LOADING = INTERSTITIAL_BUTTON_LOADING;
        public const int SEARCH_UPDATING_RESULTS = INTERSTITIAL_BUTTON_UPLOADING;
        /// <summary>
        /// LOADING_TEXT and SEARCH_LOADING_RESULTS both resolve to 49, a first-block slot, while
        /// LOADING and WIDGET_LOADING_MESSAGE both resolve to 632 in the normal block; names with
        /// the same value always show the same text.
        /// </summary>
        public const int LOADING_TEXT = SEARCH_LOADING;
        public const int SEARCH_LOADING_RESULTS = SEARCH_LOADING;
        public const int WIDGET_LOADING_MESSAGE = INTERSTITIAL_BUTTON_LOADING;
        public const int map_copyright = YAHOO_MAP_COPYRIGHT;
        public const int ARTICLE_LOADING_TEXT = NEWS_LOADING_ARTICLE;
        public const int TODAY_CATEGORIES_LOADING = NEWS_TEXT_LOADING_CATALOG;
        public const int CITYGUIDE_CATEGORIES_LOADING = LOCAL_LOADING;
        public const int FLICKR_STREAM_LOADING_TEXT = PHOTO_LOADING_PHOTOS_HEADER;
        public const int COMMENTS_LOADING_TEXT = FLICKR_LOADING_COMMENTS;
        public const int IMAGE_LOADING_TEXT = PHOTO_LOADING_PHOTO_HEADER;
        public const int MAIL_LOADING_TEXT = EMAIL_LOADING_EMAILS_FOR;
        public const int EMAIL_ATTACHMENT_LOADING_TEXT = EMAIL_LOADING_ATTACHMENT;
        public const int EMAIL_FOLDER_LOADING_TEXT = EMAIL_UPDATING_INBOX;
        public const int NEWS_FEED_LOADING_TEXT = NEWS_UPDATING_FEEDS;
        public const int NEWS_EDIT_LOADING_TEXT = NEWS_TITLE_UPDATING_SOURCES;
        public const int DETECTING_LOCATION = LOCAL_UPDATING_GPS;
        public const int WEATHER_LOADING_TEXT = WEATHER_UPDATING_DATA;
        /// <summary>
        /// COMMAND_1_TEXT resolves to 13, the same slot as CANCEL and CMD_CANCEL.
        /// </summary>
        public const int COMMAND_1_TEXT = CMD_CANCEL;
        public const int AQUIRING_GPS = LOCAL_GPS_ACQUIRE;
        public const int AQUIRING_LOCATION = LOC_CHOOSER_LOOKING_UP_CELL_LOC;
        public const int GPS_POSITION_FAILED = LOCAL_GPS_ACQUIRE_ERROR;
        /// <summary>
        /// FAIL_CELL_LOCATION and RETRIEVE_LOCATION_BY_CELL_FAILED both resolve to 1374, so they
        /// can't be given different texts without giving one of them its own slot.
        /// </summary>
        public const int FAIL_CELL_LOCATION = CELL_LOC_UNAVAILABLE;
        public const int RETRIEVE_LOCATION_BY_CELL_FAILED = CELL_LOC_UNAVAILABLE;
        public const int RETRIEVE_LOCATION_PROMPT_HEADER = LOC_CHOOSER_HEADLINE;
        public const int ERROR_MUST_ACCEPT_LEGAL = LOC_CHOOSER_3RD_PARTY_GPS_CELL_LEGAL;
        public const int LOCATION_TYPE_CELL = LOCAL_LOC_NAME_CELL_FOLLOW;
        public const int LOCATION_TYPE_CELL_ONE = LOCAL_LOC_NAME_CELL_ONCE;
        public const int LOCATION_TYPE_CUR = LOCAL_WP_GPS;
        public const int MANUAL_SEL_LOCATION = LOCAL_SET_LOCATION;
        public const int WARNING_DELETE_LOCATION = CMD_DELETE;
        public const int LBL_FLICKR = FLICKR_TITLE_GENERIC;
        public const int FLICKR_MY_PHOTOS = PHOTO_MY_PHOTOS;
        /// <summary>
        /// FLICKR_PHOTOS_UPLOADED and UPLOAD_DONE both resolve to 159 and so always show the same
        /// text.
        /// </summary>
        public const int FLICKR_PHOTOS_UPLOADED = FLICKR_UPLOAD_SUCCESS;
        public const int UPLOAD_DONE = FLICKR_UPLOAD_SUCCESS;
        public const int UPLOADING_PHOTOS_COUNT = FLICKR_UPLOADED_X_OF_X;
        public const int PLEASE_SELECT_ONE_MORE_PHOTOS_FOR_UPLOAD = FLICKR_NO_PHOTOS_SELECTED;
        public const int FAILED_TO_ADD_DETAILS = FLICKR_UPLOAD_FAILURE;
        public const int FAILED_TO_ADD_DETAILS_OVER_QUOTA = FLICKR_UPLOAD_FAILURE_QUOTA;
        /// <summary>
        /// The MTI_IDX_ names are further aliases, each equal to the constant on its right; for
        /// example MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBESUCCEEDED is 390 and
        /// MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBEFAILED is 385.
        /// </summary>
        public const int MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBESUCCEEDED = GALLERY_SUBSCRIBE_WIDGET_DLG_SUCCESS;
        public const int MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBEFAILED = GALLERY_SUBSCRIBE_WIDGET_DLG_FAILURE_WITHOUT_NAME;
        public const int MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBEFAILED_WITHID = GALLERY_SUBSCRIBE_WIDGET_DLG_FAILURE;
        public const int MTI_IDX_GTRKEY_DB_WIDGET_UNSUBSCRIBESUCCEEDED = MYWIDGETS_DELETE_WIDGET_DLG_SUCCESS;
        public const int MTI_IDX_GTRKEY_DB_WIDGET_UNSUBSCRIBEFAILED = MYWIDGETS_DELETE_WIDGET_DLG_FAILURE;
        public const int MTI_IDX_GTRKEY_DIALOG_TITLE_WIDGET_SUBSCRIBE = GALLERY_SUBSCRIBE_WIDGET_DLG_TITLE;
        public const int MTI_IDX_GTRKEY_DIALOG_TITLE_WIDGET_UNSUBSCRIBE = MYWIDGETS_DELETE_WIDGET_DLG_TITLE;
        /// <summary>
        /// Unlike the other MTI_IDX_ aliases, the three network texts that follow resolve into the
        /// first block (50, 51 and 52), while MTI_IDX_GTRKEY_RESULTS_GENERALERROR resolves to 529
        /// in the normal block, so they become available at different load steps.
        /// </summary>
        public const int MTI_IDX_GTRKEY_GENERAL_CANTDOITNOW = NETWORK_ERROR_1;
        public const int MTI_IDX_GTRKEY_RESULTS_GENERALERROR = RALLALIN_ERROR_OCCURRED;
        public const int MTI_IDX_GTRKEY_RESULTS_NONETWORK = NETWORK_OUT_OF_RANGE;
        public const int MTI_IDX_GTRKEY_RESULTS_TIMEDOUT = RALLALIN_NETWORK_BUSY_ERROR;
        public const int MTI_IDX_GTRKEY_RESULTS_WEBSITEERROR = RALLALIN_URL_CANNOT_BE_OPENED;
        public const int MTI_IDX_GTRKEY_MYYAHOOID_DIALOG_TITLE_SHOWIDENTITY = SEARCH2_RATING_IDENTITY_ANONYMOUS;
        public const int MTI_IDX_GTRKEY_RESULTS_YOURYID = SEARCH2_RATING_IDENTITY;
        public const int MTI_IDX_GTRKEY_RESULTS_RATE_THIS_RESULT = SEARCH_RATING_SELECT_STARS;
        public const int MTI_IDX_GTRKEY_RESULTS_YOUARERATING = SEARCH_RATING_RATE_QUERY;
        public const int MTI_IDX_GTRKEY_RESULTS_OPTIONALLY_COMMENT = SEARCH_RATING_ADD_COMMENT;
        public const int MTI_IDX_GTRKEY_RESULTS_SHOWID_RATING_COMMENT = SEARCH_TITLE_RATE_REVIEW;
        public const int MTI_IDX_GTRKEY_RESULTS_SHOWID_RATING = SEARCH_TITLE_RATE;
        public const int MTI_IDX_GTRKEY_RESULTS_SHOWID_COMMENT = SEARCH_TITLE_REVIEW;
        public const int MTI_IDX_GTRKEY_SRC_SETCONTENT_DONE = SEARCH_SET_CONTENT_SUCCESSFULL;
        public const int MTI_IDX_GTRKEY_SRC_SETPREFERENCES_DONE = FRONTPAGE_PREFERENCES_SAVE_SUCCESS;
        public const int MTI_IDX_GTRKEY_SRC_SETPREFERENCES_FAILED = FRONTPAGE_PREFERENCES_SAVE_ERROR;
        public const int MTI_IDX_GTRKEY_SS_PREFFERRED_SEARCH = SEARCH_ADD_SUCCESS;
        public const int MTI_IDX_GTRKEY_SS_ADD_TO_PREFERRED_FAILED = SEARCH_ADD_FAILURE;
        /// <summary>
        /// Resolves to 1186, SEARCH_ADD_TO_WATCHLIST, in the normal block.
        /// </summary>
        public const int MTI_IDX_TRACKING_ACTION_FAVORITES_ADD = SEARCH_ADD_TO_WATCHLIST;
        // Markers around the data items of a loading text (emphasised in an FTIControl), and the
        // mark of a shortened item.
        public const string sm = "{M}";
        /// <summary>
        /// The two markers differ only in the case of one letter, so any search for one of them
        /// must compare case-sensitively or it will also match the other.
        /// </summary>
        public const string ms = "{m}";
        /// <summary>
        /// Because this is a const string, Fonts.ELLIPSIS must stay a compile-time constant; its
        /// value is copied here and into callers when they compile.
        /// </summary>
        public const string truncateSymbol = Fonts.ELLIPSIS;

        /// <summary>
        /// Shared string table. It stays null until the first setStrings call and then has
        /// STRING_COUNT_TOTAL (1458) slots; slots of a block that hasn't loaded are null. After
        /// creation the loaders write into this same array and never replace it.
        /// </summary>
        public static string[] t;

        /* Safe switch variable which is set to true only after commonily used
           string list has been read in */
        public static bool s_commonStringsOK;

        /* Stream out of jar resource OK  */
        private static bool s_stringsOutOfJarOK;
        /// <summary>
        /// Copies a block of strings into the shared table t starting at the given offset, creating
        /// the table on first use. Every loader goes through here, so whichever loader runs first
        /// decides when t exists. Strings that would run past STRING_COUNT_TOTAL (1458) are left
        /// out.
        /// </summary>
        private static void setStrings(string[] strings,
                                      int offset)
        {
            // Created by whichever loader runs first; later blocks write into the same array, so
            // the loaders can run in any order without losing a block already loaded.
            if (t == null)
            {
                // Every slot starts null, and a block that never loads leaves its slots null.
                t = new string[STRING_COUNT_TOTAL];
            }
            // Copies min(strings.Length, 1458 - offset) entries. For the normal block that is
            // min(1366, 1458 - 92) = 1366; for the device block at offset 1458 it is min(n, 0) =
            // 0, so nothing is copied. Null entries in strings are copied as null and overwrite
            // what the slot held.
            System.arraycopy(strings,
                             0,
                             t,
                             offset,
                             global::System.Math.Min(strings.Length, STRING_COUNT_TOTAL - offset));
        }

        /// <summary>
        /// Reads string elements from a WBXML stream into strings in document order and returns how
        /// many it stored. It stops when the array is full, the list element ends or the document
        /// ends; other elements are skipped with their content. Returns -1 for a null stream or an
        /// IOException; entries past the returned count stay null. Exceptions other than
        /// IOException are not caught here and reach the caller.
        /// </summary>
        private static int readStrings(InputStream inStream,
                                      string[] strings)
        {
            // A missing stream gives -1, the same as a read error; both callers treat it as
            // failure (readFTUStrings because -1 is not 92, readNormalStrings because -1 is not
            // above 0).
            if (inStream == null)
            {
                return -1;
            }
            // Stored for an element with no text, so every stored entry is non-null; a slot stays
            // null only if the loop never reached it.
            string zeroLength = "";
            // Buffers the text of the current element; null means no text has been seen since the
            // last string start tag.
            string s = null;
            // Set by the list's end tag or by END_DOCUMENT; apart from the count limit and an
            // exception it is the only way out of the loop.
            bool end = false;
            // Number of strings stored so far, and also the index the next one is written to.
            int count = 0;
            try
            {
                // A new parser per call, so no parse state carries over between the FTU and normal
                // reads.
                WbxmlParser p = new WbxmlParser();
                p.setInput(inStream,
                           "UTF-8");
                // The count limit means a stream with more strings than the buffer stops after
                // filling it; for example a stream of 100 strings read into the 92-slot FTU buffer
                // returns 92, and the remaining 8 are never parsed.
                while (count < strings.Length && !end)
                {
                    // Event types not handled below fall to default and are ignored.
                    switch (p.next())
                    {
                        case XmlPullParser.START_TAG:
                            {
                                // getName() gives a numeric tag token here, which is compared with
                                // the T_APPCFG_ constants.
                                int items2values = p.getName();
                                if (items2values == T_APPCFG_STRING)
                                {
                                    // Starting a new string drops any text buffered before this
                                    // tag, such as whitespace between elements, so it can't leak
                                    // into the next entry.
                                    s = null;
                                }
                                else if (items2values != T_APPCFG_UISTRINGLIST)
                                {
                                    // An element that is neither the list nor a string is skipped
                                    // with all its children, so unknown elements inside the list
                                    // add no entries and no text.
                                    p.skipCurrentTag();
                                }
                            }
                            break;
                        case XmlPullParser.END_TAG:
                            {
                                int items2values = p.getName();
                                // On a string's end tag the buffered text is stored and count
                                // advances, even when the element had no text.
                                if (items2values == T_APPCFG_STRING)
                                {
                                    if (s == null)
                                    {
                                        // An element with no TEXT event stores the empty string,
                                        // which keeps each entry at the same position as its
                                        // element in the stream.
                                        s = zeroLength;
                                    }
                                    // count can't run past strings.Length here because the loop
                                    // condition checks it before every event.
                                    strings[count++] = s;
                                }
                                else if (items2values == T_APPCFG_UISTRINGLIST)
                                {
                                    // The list's end tag stops the read even if the buffer isn't
                                    // full, so the result can be less than strings.Length.
                                    end = true;
                                }
                            }
                            break;
                        case XmlPullParser.TEXT:
                            {
                                // The text of one element can arrive in several TEXT events; they
                                // are joined in the order received.
                                string text = p.getText();
                                if (s == null)
                                    s = text;
                                else
                                {
                                    // Appends to the running text, so two events "Sign" and " in"
                                    // give "Sign in".
                                    s += text;
                                }
                            }
                            break;
                        case XmlPullParser.END_DOCUMENT:
                            {
                                // Input that ends before the list closes still returns the strings
                                // read up to this point.
                                end = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (global::System.IO.IOException)
            {
                // The caller gets -1 rather than the count reached, although entries already
                // written into strings stay there.
                return -1;
            }
            // A count from 0 to strings.Length; the callers decide whether that many is enough.
            return count;
        }

        /**
         * Reads FTU strings from inStream into FTU string array
         */
        public static bool readFTUStrings(InputStream inStream)
        {
            // The buffer is sized to the exact FTU block, so readStrings can return at most 92
            // here.
            string[] ftu = new string[STRING_COUNT_FTU];
            int count = readStrings(inStream,
                                    ftu);
            // All or nothing: a short stream, a null stream (-1) or a read error leaves t
            // untouched. With count equal to 92 every entry is non-null, so the check entry below
            // always has a string to parse.
            if (count == STRING_COUNT_FTU)
            {
                // The first entry must parse to CRC32_FTU_VALUE as a long. Text that isn't a
                // number is not caught in this method, so whatever Long.parseLong does with it
                // reaches the caller.
                if (Long.parseLong(ftu[CRC32_FTU_IDX]) == CRC32_FTU_VALUE)
                {
                    // Writes all 92 entries, the check entry included, to t[0] through t[91].
                    setStrings(ftu, 0);
                    return true;
                }
            }
            // False leaves t and both flags exactly as they were.
            return false;
        }

        /**
         * Reads normal strings from inStream into normal string array
         */
        public static bool readNormalStrings(InputStream inStream, bool streamOutOfJar)
        {
            // One normal block; entries beyond the stream's count stay null and matter on the copy
            // below.
            string[] normal = new string[STRING_COUNT_NORMAL];

            int count = readStrings(inStream, normal);
            // Unlike the FTU read, a partial block is accepted: any count from 1 up continues.
            // Zero strings, or -1 for a null stream or IOException, fails before t is touched.
            if (count <= 0)
            {
                return false;
            }


            // normal[0] is non-null here because count is at least 1.
            if (Long.parseLong(normal[CRC32_NORMAL_IDX]) != CRC32_NORMAL_VALUE)
            {
                return false;
            }

            // The normal block always starts right after the FTU block, at t[92], whether or not
            // the FTU block has loaded.
            int offset = STRING_COUNT_FTU;

            // Check if the normal strings are read out of jar.
            // If yes, then only available strings are put into normal
            // string array leaving rest of them to their current default value.
            if (!s_stringsOutOfJarOK)
            {
                // On this path the whole buffer is copied, so slots the stream didn't reach are
                // overwritten with null. Example: a stream of 1000 entries fills t[92] through
                // t[1091] and sets t[1092] through t[1457] to null.
                setStrings(normal,
                           offset);
            }
            else
            {
                // Merge path. It only runs after an earlier successful call passed streamOutOfJar
                // as true, and that call went through setStrings, so t exists here. The loop walks
                // from the last index down to 0.
                for (int idx = normal.Length; idx-- > 0;)
                {
                    // Null entries (not reached by the stream) and empty ones keep the string
                    // already in t, so a shorter stream only patches the slots it has text for; on
                    // this path an empty element can't blank a slot.
                    if (normal[idx] == null || normal[idx].Length == 0)
                    {
                        // It is OK to retain old string value
                        continue;
                    }
                    // Entry idx goes to t[92 + idx]; for example normal[437] lands in t[529], the
                    // slot of GENERAL_ERROR.
                    t[offset + idx] = normal[idx];
                }
            }

            // This class only ever sets the flag to true; once set, every later successful call
            // takes the merge path, including calls that pass streamOutOfJar as false.
            if (streamOutOfJar)
            {
                s_stringsOutOfJarOK = true;
            }

            // These strings are used in many classes and should be availabel
            // for all classes. Therefore switch the commonStringsOK to true
            // after commonly used strings have been read in.
            s_commonStringsOK = true;

            // True also means s_commonStringsOK is now set, and it stays set after any later
            // failed call.
            return true;
        }

        /**
         * Reads device specific strings from the given separated string
         * into the string array
         */
        public static bool readDeviceSpecificStrings(string multiTabs)
        {
            // The field separator comes from ConfigDataParserConstants; how empty or malformed
            // input is split is decided by Util.split.
            string[] deviceSpecific = Util.split(multiTabs,
                                                 ConfigDataParserConstants.SUB_OUTPUT_FIELD_SEPERATOR);
            // A null split result leaves the table unchanged and reports failure. Any non-null
            // result is written after the normal block, as far as the table has room.
            if (deviceSpecific != null)
            {
                // The offset is 92 + 1366 = 1458, equal to STRING_COUNT_TOTAL, so with the current
                // counts setStrings copies min(n, 0) = 0 entries; the call still creates t if no
                // other loader has run yet.
                setStrings(deviceSpecific,
                           STRING_COUNT_FTU + STRING_COUNT_NORMAL);
                // True means the split produced an array, not that any slot changed; this method
                // never changes s_commonStringsOK.
                return true;
            }
            return false;
        }
    }
}
