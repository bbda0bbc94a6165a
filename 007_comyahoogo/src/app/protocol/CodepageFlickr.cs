/*
 * Defines the Flickr page of integer codes, the largest shown: 55 tags on offset 10, and 28
 * attribute names and 51 attribute values on offset 2. Each code is (offset << 8) + index, so
 * T_FLICKR_Y is 2560 + 54 = 2614 and AV_FLICKR_GET_UPLOAD_STATUS is 512 + 50 = 562. The offsets
 * are NAMESPACE_FLICKR (2) times the page numbers 5 and 1. Every member is a constant, so a
 * changed number alters the code compiled into each caller.
 */
namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    /// <summary>
    /// Like the other Codepage classes, holds no instance state and only constant members.
    /// </summary>
    public class CodepageFlickr
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        /// <summary>
        /// Agrees with CodepageAll.NAMESPACE_FLICKR only because both are the literal 2.
        /// </summary>
        public const int NAMESPACE_FLICKR = 2;
        /// <summary>
        /// Tag offset 10 keeps tag codes well clear of attribute codes on this page. Tags fill 2560
        /// to 2614, while attribute names end at 539 and values at 562, so no tag equals any
        /// attribute on this page.
        /// </summary>
        public const int TAG_FLICKR_OFFSET = 10;
        /// <summary>
        /// Names and values share offset 2 and overlap well past index 0. AN_FLICKR_URL and
        /// AV_FLICKR_FLICKR are both 532, and AN_FLICKR_SCALED_URL and AV_FLICKR_GET_PHOTOS are
        /// both 539. A lookup keyed on the number alone cannot tell them apart. Values 0 to 4
        /// follow the COMMANDS to REFRESH order of the other pages. Unlike Contacts, Finance,
        /// DisplayAds and GalleryService, index 5 here is ALBUMCHANGED, not the service's own name;
        /// FLICKR sits at 20.
        /// </summary>
        public const int ATTR_FLICKR_OFFSET = 2;
        /// <summary>
        /// Tag indexes 0 to 6 repeat the QUERY to FILTER order shared by the service pages, and
        /// indexes 7 to 54 are Flickr-specific. Each index is typed as a literal, so inserting a
        /// new name between two lines does not move the rest. Giving that new name a used index
        /// would make two tags share a code. Names that appear in more than one table keep separate
        /// numbers. ID is tag 2581 but attribute name 513, NAME is tag 2592 and attribute 527, and
        /// PID is tag 2601 and attribute 528. FLICKR is tag 2580, attribute name 524 and attribute
        /// value 532.
        /// </summary>
        public const int T_FLICKR_QUERY = (10 << 8) + 0;
        //0x00000A00
        public const int T_FLICKR_RESULT = (10 << 8) + 1;
        //0x00000A01
        public const int T_FLICKR_COMMANDS = (10 << 8) + 2;
        //0x00000A02
        public const int T_FLICKR_COMMAND = (10 << 8) + 3;
        //0x00000A03
        public const int T_FLICKR_ERROR = (10 << 8) + 4;
        //0x00000A04
        public const int T_FLICKR_COUNT = (10 << 8) + 5;
        //0x00000A05
        public const int T_FLICKR_FILTER = (10 << 8) + 6;
        //0x00000A06
        public const int T_FLICKR_AID = (10 << 8) + 7;
        //0x00000A07
        public const int T_FLICKR_ALBUM = (10 << 8) + 8;
        //0x00000A08
        public const int T_FLICKR_ALBUM_IDS = (10 << 8) + 9;
        //0x00000A09
        public const int T_FLICKR_CHECKSUM = (10 << 8) + 10;
        //0x00000A0A
        public const int T_FLICKR_COLOR = (10 << 8) + 11;
        //0x00000A0B
        public const int T_FLICKR_COMMENT = (10 << 8) + 12;
        //0x00000A0C
        public const int T_FLICKR_COMMENTS = (10 << 8) + 13;
        //0x00000A0D
        public const int T_FLICKR_CONTACT = (10 << 8) + 14;
        //0x00000A0E
        public const int T_FLICKR_CONTACTS = (10 << 8) + 15;
        //0x00000A0F
        public const int T_FLICKR_DATE_LAST_UPDATE = (10 << 8) + 16;
        //0x00000A10
        public const int T_FLICKR_DATE_UPLOAD = (10 << 8) + 17;
        //0x00000A11
        public const int T_FLICKR_DESCRIPTION = (10 << 8) + 18;
        //0x00000A12
        public const int T_FLICKR_EXTRAINFO = (10 << 8) + 19;
        //0x00000A13
        public const int T_FLICKR_FLICKR = (10 << 8) + 20;
        //0x00000A14
        public const int T_FLICKR_ID = (10 << 8) + 21;
        //0x00000A15
        public const int T_FLICKR_IMAGE = (10 << 8) + 22;
        //0x00000A16
        public const int T_FLICKR_INCLUDE_SELF = (10 << 8) + 23;
        //0x00000A17
        public const int T_FLICKR_INLINEIMAGES = (10 << 8) + 24;
        //0x00000A18
        public const int T_FLICKR_IS_FAMILY = (10 << 8) + 25;
        //0x00000A19
        public const int T_FLICKR_IS_FRIEND = (10 << 8) + 26;
        //0x00000A1A
        public const int T_FLICKR_IS_PUBLIC = (10 << 8) + 27;
        //0x00000A1B
        public const int T_FLICKR_JUST_FRIENDS = (10 << 8) + 28;
        //0x00000A1C
        public const int T_FLICKR_LIST = (10 << 8) + 29;
        //0x00000A1D
        public const int T_FLICKR_MESSAGE = (10 << 8) + 30;
        //0x00000A1E
        public const int T_FLICKR_NAID = (10 << 8) + 31;
        //0x00000A1F
        public const int T_FLICKR_NAME = (10 << 8) + 32;
        //0x00000A20
        public const int T_FLICKR_NID = (10 << 8) + 33;
        //0x00000A21
        public const int T_FLICKR_NNAME = (10 << 8) + 34;
        //0x00000A22
        public const int T_FLICKR_NPID = (10 << 8) + 35;
        //0x00000A23
        public const int T_FLICKR_OWNER = (10 << 8) + 36;
        //0x00000A24
        public const int T_FLICKR_OWNER_ID = (10 << 8) + 37;
        //0x00000A25
        public const int T_FLICKR_PAGENUMBER = (10 << 8) + 38;
        //0x00000A26
        public const int T_FLICKR_PERPAGE = (10 << 8) + 39;
        //0x00000A27
        public const int T_FLICKR_PHOTO = (10 << 8) + 40;
        //0x00000A28
        public const int T_FLICKR_PID = (10 << 8) + 41;
        //0x00000A29
        public const int T_FLICKR_PIDS = (10 << 8) + 42;
        //0x00000A2A
        public const int T_FLICKR_POSITION = (10 << 8) + 43;
        //0x00000A2B
        public const int T_FLICKR_REALNAME = (10 << 8) + 44;
        //0x00000A2C
        public const int T_FLICKR_RESOLUTION = (10 << 8) + 45;
        //0x00000A2D
        public const int T_FLICKR_SEARCHTEXT = (10 << 8) + 46;
        //0x00000A2E
        public const int T_FLICKR_SINGLE_PHOTO = (10 << 8) + 47;
        //0x00000A2F
        public const int T_FLICKR_TAGMODE = (10 << 8) + 48;
        //0x00000A30
        public const int T_FLICKR_TAGS = (10 << 8) + 49;
        //0x00000A31
        public const int T_FLICKR_TO_EMAIL = (10 << 8) + 50;
        //0x00000A32
        public const int T_FLICKR_TO_NAME = (10 << 8) + 51;
        //0x00000A33
        public const int T_FLICKR_USERNAME = (10 << 8) + 52;
        //0x00000A34
        public const int T_FLICKR_X = (10 << 8) + 53;
        //0x00000A35
        public const int T_FLICKR_Y = (10 << 8) + 54;
        //0x00000A36
        public const int AN_FLICKR_TYPE = (2 << 8) + 0;
        //0x00000200
        public const int AN_FLICKR_ID = (2 << 8) + 1;
        //0x00000201
        public const int AN_FLICKR_CODE = (2 << 8) + 2;
        //0x00000202
        public const int AN_FLICKR_RETRY = (2 << 8) + 3;
        //0x00000203
        public const int AN_FLICKR_MORE = (2 << 8) + 4;
        //0x00000204
        public const int AN_FLICKR_TIMESTAMP = (2 << 8) + 5;
        //0x00000205
        public const int AN_FLICKR_AID = (2 << 8) + 6;
        //0x00000206
        public const int AN_FLICKR_AUTHOR = (2 << 8) + 7;
        //0x00000207
        public const int AN_FLICKR_AUTHORNAME = (2 << 8) + 8;
        //0x00000208
        public const int AN_FLICKR_CID = (2 << 8) + 9;
        //0x00000209
        public const int AN_FLICKR_COUNT = (2 << 8) + 10;
        //0x0000020A
        public const int AN_FLICKR_DATE_CREATE = (2 << 8) + 11;
        //0x0000020B
        public const int AN_FLICKR_FLICKR = (2 << 8) + 12;
        //0x0000020C
        public const int AN_FLICKR_IS_BINARY = (2 << 8) + 13;
        //0x0000020D
        public const int AN_FLICKR_IS_INLINED_BINARY = (2 << 8) + 14;
        //0x0000020E
        public const int AN_FLICKR_NAME = (2 << 8) + 15;
        //0x0000020F
        public const int AN_FLICKR_PID = (2 << 8) + 16;
        //0x00000210
        public const int AN_FLICKR_STATUS = (2 << 8) + 17;
        //0x00000211
        public const int AN_FLICKR_TOTAL = (2 << 8) + 18;
        //0x00000212
        public const int AN_FLICKR_YINLINEBINARY = (2 << 8) + 19;
        //0x00000213
        public const int AN_FLICKR_URL = (2 << 8) + 20;
        //0x00000214
        public const int AN_FLICKR_RAW_URL = (2 << 8) + 21;
        //0x00000215
        public const int AN_FLICKR_CAN_COMMENT = (2 << 8) + 22;
        //0x00000216
        public const int AN_FLICKR_FAVORITE = (2 << 8) + 23;
        //0x00000217
        public const int AN_FLICKR_ROTATE = (2 << 8) + 24;
        //0x00000218
        public const int AN_FLICKR_SIGNATURE = (2 << 8) + 25;
        //0x00000219
        public const int AN_FLICKR_ICON = (2 << 8) + 26;
        //0x0000021A
        public const int AN_FLICKR_SCALED_URL = (2 << 8) + 27;
        //0x0000021B
        public const int AV_FLICKR_COMMANDS = (2 << 8) + 0;
        //0x00000200
        public const int AV_FLICKR_PERMANENT = (2 << 8) + 1;
        //0x00000201
        public const int AV_FLICKR_TEMPORARY = (2 << 8) + 2;
        //0x00000202
        public const int AV_FLICKR_USAGE = (2 << 8) + 3;
        //0x00000203
        public const int AV_FLICKR_REFRESH = (2 << 8) + 4;
        //0x00000204
        public const int AV_FLICKR_ALBUMCHANGED = (2 << 8) + 5;
        //0x00000205
        public const int AV_FLICKR_ALBUMDELETED = (2 << 8) + 6;
        //0x00000206
        public const int AV_FLICKR_ALBUMIDCHANGED = (2 << 8) + 7;
        //0x00000207
        public const int AV_FLICKR_ALBUMINSERTED = (2 << 8) + 8;
        //0x00000208
        public const int AV_FLICKR_ALBUMPHOTOINSERTED = (2 << 8) + 9;
        //0x00000209
        public const int AV_FLICKR_ALBUMPHOTOREMOVED = (2 << 8) + 10;
        //0x0000020A
        public const int AV_FLICKR_ALBUMREARRANGED = (2 << 8) + 11;
        //0x0000020B
        public const int AV_FLICKR_ALBUMRENAMED = (2 << 8) + 12;
        //0x0000020C
        public const int AV_FLICKR_CHANGED = (2 << 8) + 13;
        //0x0000020D
        public const int AV_FLICKR_COMMENTADDED = (2 << 8) + 14;
        //0x0000020E
        public const int AV_FLICKR_COMMENTCHANGED = (2 << 8) + 15;
        //0x0000020F
        public const int AV_FLICKR_COMMENTIDCHANGED = (2 << 8) + 16;
        //0x00000210
        public const int AV_FLICKR_COMMENTREMOVED = (2 << 8) + 17;
        //0x00000211
        public const int AV_FLICKR_DELETED = (2 << 8) + 18;
        //0x00000212
        public const int AV_FLICKR_FIND_USER = (2 << 8) + 19;
        //0x00000213
        public const int AV_FLICKR_FLICKR = (2 << 8) + 20;
        //0x00000214
        public const int AV_FLICKR_GET_ALBUMS_PHOTOS = (2 << 8) + 21;
        //0x00000215
        public const int AV_FLICKR_GET_CHECKSUMS = (2 << 8) + 22;
        //0x00000216
        public const int AV_FLICKR_GET_COMMENTS = (2 << 8) + 23;
        //0x00000217
        public const int AV_FLICKR_GET_CONTACTS_PHOTOS = (2 << 8) + 24;
        //0x00000218
        public const int AV_FLICKR_GET_INTERESTINGNESS_PHOTOS = (2 << 8) + 25;
        //0x00000219
        public const int AV_FLICKR_GET_PHOTO_DETAILS = (2 << 8) + 26;
        //0x0000021A
        public const int AV_FLICKR_GET_PHOTOS = (2 << 8) + 27;
        //0x0000021B
        public const int AV_FLICKR_GET_RECENT_PHOTOS = (2 << 8) + 28;
        //0x0000021C
        public const int AV_FLICKR_IDCHANGED = (2 << 8) + 29;
        //0x0000021D
        public const int AV_FLICKR_INSERTED = (2 << 8) + 30;
        //0x0000021E
        public const int AV_FLICKR_INVITATION = (2 << 8) + 31;
        //0x0000021F
        public const int AV_FLICKR_LIST_ALBUMS = (2 << 8) + 32;
        //0x00000220
        public const int AV_FLICKR_LIST_CONTACTS = (2 << 8) + 33;
        //0x00000221
        public const int AV_FLICKR_LIST_PHOTOSETS = (2 << 8) + 34;
        //0x00000222
        public const int AV_FLICKR_MOVED = (2 << 8) + 35;
        //0x00000223
        public const int AV_FLICKR_OK = (2 << 8) + 36;
        //0x00000224
        public const int AV_FLICKR_PHOTOSTREAM = (2 << 8) + 37;
        //0x00000225
        public const int AV_FLICKR_RENAMED = (2 << 8) + 38;
        //0x00000226
        public const int AV_FLICKR_SUBSCRIBED = (2 << 8) + 39;
        //0x00000227
        public const int AV_FLICKR_ACCOUNT_ENABLED = (2 << 8) + 40;
        //0x00000228
        public const int AV_FLICKR_GET_PHOTOS_RECENT_ACTIVITY = (2 << 8) + 41;
        //0x00000229
        public const int AV_FLICKR_GET_COMMENTED_PHOTOS_RECENT_ACTIVITY = (2 << 8) + 42;
        //0x0000022A
        public const int AV_FLICKR_GET_FAVORITE_PHOTOS = (2 << 8) + 43;
        //0x0000022B
        public const int AV_FLICKR_FAVORITE_ADDED = (2 << 8) + 44;
        //0x0000022C
        public const int AV_FLICKR_FAVORITE_REMOVED = (2 << 8) + 45;
        //0x0000022D
        public const int AV_FLICKR_CONTACT_ADDED = (2 << 8) + 46;
        //0x0000022E
        public const int AV_FLICKR_CONTACT_CHANGED = (2 << 8) + 47;
        //0x0000022F
        public const int AV_FLICKR_CONTACT_REMOVED = (2 << 8) + 48;
        //0x00000230
        public const int AV_FLICKR_LOCATION_SET = (2 << 8) + 49;
        //0x00000231
        public const int AV_FLICKR_GET_UPLOAD_STATUS = (2 << 8) + 50;
        //0x00000232
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageFlickr
} //End of namespace com.yahoo.go.app.protocol
