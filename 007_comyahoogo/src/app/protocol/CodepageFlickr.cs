namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    /// <summary>
    /// Code tables for the photo sharing namespace (2). Tag codes are (10 &lt;&lt; 8) + index, and
    /// attribute codes are (2 &lt;&lt; 8) + index. This is the largest table: tag indices reach 54
    /// and attribute value indices reach 50, all still within one 256-code page.
    /// </summary>
    public class CodepageFlickr
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        public const int NAMESPACE_FLICKR = 2;
        /// <summary>
        /// 2 * 5 = 10, so tag codes start at 10 * 256 = 2560 = 0x0A00.
        /// </summary>
        public const int TAG_FLICKR_OFFSET = 10;
        /// <summary>
        /// 2 * 1 = 2, so attribute codes start at 2 * 256 = 512 = 0x0200.
        /// </summary>
        public const int ATTR_FLICKR_OFFSET = 2;
        /// <summary>
        /// After index 6, the tag list follows alphabetical order only up to index 54. Entries
        /// added later are still appended at the end rather than inserted, because inserting would
        /// shift every later code.
        /// </summary>
        public const int T_FLICKR_QUERY = (int)((System.Int32)((10 << 8) + 0));
        //0x00000A00
        public const int T_FLICKR_RESULT = (int)((System.Int32)((10 << 8) + 1));
        //0x00000A01
        public const int T_FLICKR_COMMANDS = (int)((System.Int32)((10 << 8) + 2));
        //0x00000A02
        public const int T_FLICKR_COMMAND = (int)((System.Int32)((10 << 8) + 3));
        //0x00000A03
        public const int T_FLICKR_ERROR = (int)((System.Int32)((10 << 8) + 4));
        //0x00000A04
        public const int T_FLICKR_COUNT = (int)((System.Int32)((10 << 8) + 5));
        //0x00000A05
        public const int T_FLICKR_FILTER = (int)((System.Int32)((10 << 8) + 6));
        //0x00000A06
        public const int T_FLICKR_AID = (int)((System.Int32)((10 << 8) + 7));
        //0x00000A07
        public const int T_FLICKR_ALBUM = (int)((System.Int32)((10 << 8) + 8));
        //0x00000A08
        public const int T_FLICKR_ALBUM_IDS = (int)((System.Int32)((10 << 8) + 9));
        //0x00000A09
        public const int T_FLICKR_CHECKSUM = (int)((System.Int32)((10 << 8) + 10));
        //0x00000A0A
        public const int T_FLICKR_COLOR = (int)((System.Int32)((10 << 8) + 11));
        //0x00000A0B
        public const int T_FLICKR_COMMENT = (int)((System.Int32)((10 << 8) + 12));
        //0x00000A0C
        public const int T_FLICKR_COMMENTS = (int)((System.Int32)((10 << 8) + 13));
        //0x00000A0D
        public const int T_FLICKR_CONTACT = (int)((System.Int32)((10 << 8) + 14));
        //0x00000A0E
        public const int T_FLICKR_CONTACTS = (int)((System.Int32)((10 << 8) + 15));
        //0x00000A0F
        public const int T_FLICKR_DATE_LAST_UPDATE = (int)((System.Int32)((10 << 8) + 16));
        //0x00000A10
        public const int T_FLICKR_DATE_UPLOAD = (int)((System.Int32)((10 << 8) + 17));
        //0x00000A11
        public const int T_FLICKR_DESCRIPTION = (int)((System.Int32)((10 << 8) + 18));
        //0x00000A12
        public const int T_FLICKR_EXTRAINFO = (int)((System.Int32)((10 << 8) + 19));
        //0x00000A13
        public const int T_FLICKR_FLICKR = (int)((System.Int32)((10 << 8) + 20));
        //0x00000A14
        public const int T_FLICKR_ID = (int)((System.Int32)((10 << 8) + 21));
        //0x00000A15
        public const int T_FLICKR_IMAGE = (int)((System.Int32)((10 << 8) + 22));
        //0x00000A16
        public const int T_FLICKR_INCLUDE_SELF = (int)((System.Int32)((10 << 8) + 23));
        //0x00000A17
        public const int T_FLICKR_INLINEIMAGES = (int)((System.Int32)((10 << 8) + 24));
        //0x00000A18
        public const int T_FLICKR_IS_FAMILY = (int)((System.Int32)((10 << 8) + 25));
        //0x00000A19
        public const int T_FLICKR_IS_FRIEND = (int)((System.Int32)((10 << 8) + 26));
        //0x00000A1A
        public const int T_FLICKR_IS_PUBLIC = (int)((System.Int32)((10 << 8) + 27));
        //0x00000A1B
        public const int T_FLICKR_JUST_FRIENDS = (int)((System.Int32)((10 << 8) + 28));
        //0x00000A1C
        public const int T_FLICKR_LIST = (int)((System.Int32)((10 << 8) + 29));
        //0x00000A1D
        public const int T_FLICKR_MESSAGE = (int)((System.Int32)((10 << 8) + 30));
        //0x00000A1E
        public const int T_FLICKR_NAID = (int)((System.Int32)((10 << 8) + 31));
        //0x00000A1F
        public const int T_FLICKR_NAME = (int)((System.Int32)((10 << 8) + 32));
        //0x00000A20
        public const int T_FLICKR_NID = (int)((System.Int32)((10 << 8) + 33));
        //0x00000A21
        public const int T_FLICKR_NNAME = (int)((System.Int32)((10 << 8) + 34));
        //0x00000A22
        public const int T_FLICKR_NPID = (int)((System.Int32)((10 << 8) + 35));
        //0x00000A23
        public const int T_FLICKR_OWNER = (int)((System.Int32)((10 << 8) + 36));
        //0x00000A24
        public const int T_FLICKR_OWNER_ID = (int)((System.Int32)((10 << 8) + 37));
        //0x00000A25
        public const int T_FLICKR_PAGENUMBER = (int)((System.Int32)((10 << 8) + 38));
        //0x00000A26
        public const int T_FLICKR_PERPAGE = (int)((System.Int32)((10 << 8) + 39));
        //0x00000A27
        public const int T_FLICKR_PHOTO = (int)((System.Int32)((10 << 8) + 40));
        //0x00000A28
        public const int T_FLICKR_PID = (int)((System.Int32)((10 << 8) + 41));
        //0x00000A29
        public const int T_FLICKR_PIDS = (int)((System.Int32)((10 << 8) + 42));
        //0x00000A2A
        public const int T_FLICKR_POSITION = (int)((System.Int32)((10 << 8) + 43));
        //0x00000A2B
        public const int T_FLICKR_REALNAME = (int)((System.Int32)((10 << 8) + 44));
        //0x00000A2C
        public const int T_FLICKR_RESOLUTION = (int)((System.Int32)((10 << 8) + 45));
        //0x00000A2D
        public const int T_FLICKR_SEARCHTEXT = (int)((System.Int32)((10 << 8) + 46));
        //0x00000A2E
        public const int T_FLICKR_SINGLE_PHOTO = (int)((System.Int32)((10 << 8) + 47));
        //0x00000A2F
        public const int T_FLICKR_TAGMODE = (int)((System.Int32)((10 << 8) + 48));
        //0x00000A30
        public const int T_FLICKR_TAGS = (int)((System.Int32)((10 << 8) + 49));
        //0x00000A31
        public const int T_FLICKR_TO_EMAIL = (int)((System.Int32)((10 << 8) + 50));
        //0x00000A32
        public const int T_FLICKR_TO_NAME = (int)((System.Int32)((10 << 8) + 51));
        //0x00000A33
        public const int T_FLICKR_USERNAME = (int)((System.Int32)((10 << 8) + 52));
        //0x00000A34
        public const int T_FLICKR_X = (int)((System.Int32)((10 << 8) + 53));
        //0x00000A35
        public const int T_FLICKR_Y = (int)((System.Int32)((10 << 8) + 54));
        //0x00000A36
        public const int AN_FLICKR_TYPE = (int)((System.Int32)((2 << 8) + 0));
        //0x00000200
        public const int AN_FLICKR_ID = (int)((System.Int32)((2 << 8) + 1));
        //0x00000201
        public const int AN_FLICKR_CODE = (int)((System.Int32)((2 << 8) + 2));
        //0x00000202
        public const int AN_FLICKR_RETRY = (int)((System.Int32)((2 << 8) + 3));
        //0x00000203
        public const int AN_FLICKR_MORE = (int)((System.Int32)((2 << 8) + 4));
        //0x00000204
        public const int AN_FLICKR_TIMESTAMP = (int)((System.Int32)((2 << 8) + 5));
        //0x00000205
        public const int AN_FLICKR_AID = (int)((System.Int32)((2 << 8) + 6));
        //0x00000206
        public const int AN_FLICKR_AUTHOR = (int)((System.Int32)((2 << 8) + 7));
        //0x00000207
        public const int AN_FLICKR_AUTHORNAME = (int)((System.Int32)((2 << 8) + 8));
        //0x00000208
        public const int AN_FLICKR_CID = (int)((System.Int32)((2 << 8) + 9));
        //0x00000209
        public const int AN_FLICKR_COUNT = (int)((System.Int32)((2 << 8) + 10));
        //0x0000020A
        public const int AN_FLICKR_DATE_CREATE = (int)((System.Int32)((2 << 8) + 11));
        //0x0000020B
        public const int AN_FLICKR_FLICKR = (int)((System.Int32)((2 << 8) + 12));
        //0x0000020C
        public const int AN_FLICKR_IS_BINARY = (int)((System.Int32)((2 << 8) + 13));
        //0x0000020D
        public const int AN_FLICKR_IS_INLINED_BINARY = (int)((System.Int32)((2 << 8) + 14));
        //0x0000020E
        public const int AN_FLICKR_NAME = (int)((System.Int32)((2 << 8) + 15));
        //0x0000020F
        public const int AN_FLICKR_PID = (int)((System.Int32)((2 << 8) + 16));
        //0x00000210
        public const int AN_FLICKR_STATUS = (int)((System.Int32)((2 << 8) + 17));
        //0x00000211
        public const int AN_FLICKR_TOTAL = (int)((System.Int32)((2 << 8) + 18));
        //0x00000212
        public const int AN_FLICKR_YINLINEBINARY = (int)((System.Int32)((2 << 8) + 19));
        //0x00000213
        public const int AN_FLICKR_URL = (int)((System.Int32)((2 << 8) + 20));
        //0x00000214
        public const int AN_FLICKR_RAW_URL = (int)((System.Int32)((2 << 8) + 21));
        //0x00000215
        public const int AN_FLICKR_CAN_COMMENT = (int)((System.Int32)((2 << 8) + 22));
        //0x00000216
        public const int AN_FLICKR_FAVORITE = (int)((System.Int32)((2 << 8) + 23));
        //0x00000217
        public const int AN_FLICKR_ROTATE = (int)((System.Int32)((2 << 8) + 24));
        //0x00000218
        public const int AN_FLICKR_SIGNATURE = (int)((System.Int32)((2 << 8) + 25));
        //0x00000219
        public const int AN_FLICKR_ICON = (int)((System.Int32)((2 << 8) + 26));
        //0x0000021A
        public const int AN_FLICKR_SCALED_URL = (int)((System.Int32)((2 << 8) + 27));
        //0x0000021B
        public const int AV_FLICKR_COMMANDS = (int)((System.Int32)((2 << 8) + 0));
        //0x00000200
        public const int AV_FLICKR_PERMANENT = (int)((System.Int32)((2 << 8) + 1));
        //0x00000201
        public const int AV_FLICKR_TEMPORARY = (int)((System.Int32)((2 << 8) + 2));
        //0x00000202
        public const int AV_FLICKR_USAGE = (int)((System.Int32)((2 << 8) + 3));
        //0x00000203
        public const int AV_FLICKR_REFRESH = (int)((System.Int32)((2 << 8) + 4));
        //0x00000204
        public const int AV_FLICKR_ALBUMCHANGED = (int)((System.Int32)((2 << 8) + 5));
        //0x00000205
        public const int AV_FLICKR_ALBUMDELETED = (int)((System.Int32)((2 << 8) + 6));
        //0x00000206
        public const int AV_FLICKR_ALBUMIDCHANGED = (int)((System.Int32)((2 << 8) + 7));
        //0x00000207
        public const int AV_FLICKR_ALBUMINSERTED = (int)((System.Int32)((2 << 8) + 8));
        //0x00000208
        public const int AV_FLICKR_ALBUMPHOTOINSERTED = (int)((System.Int32)((2 << 8) + 9));
        //0x00000209
        public const int AV_FLICKR_ALBUMPHOTOREMOVED = (int)((System.Int32)((2 << 8) + 10));
        //0x0000020A
        public const int AV_FLICKR_ALBUMREARRANGED = (int)((System.Int32)((2 << 8) + 11));
        //0x0000020B
        public const int AV_FLICKR_ALBUMRENAMED = (int)((System.Int32)((2 << 8) + 12));
        //0x0000020C
        public const int AV_FLICKR_CHANGED = (int)((System.Int32)((2 << 8) + 13));
        //0x0000020D
        public const int AV_FLICKR_COMMENTADDED = (int)((System.Int32)((2 << 8) + 14));
        //0x0000020E
        public const int AV_FLICKR_COMMENTCHANGED = (int)((System.Int32)((2 << 8) + 15));
        //0x0000020F
        public const int AV_FLICKR_COMMENTIDCHANGED = (int)((System.Int32)((2 << 8) + 16));
        //0x00000210
        public const int AV_FLICKR_COMMENTREMOVED = (int)((System.Int32)((2 << 8) + 17));
        //0x00000211
        public const int AV_FLICKR_DELETED = (int)((System.Int32)((2 << 8) + 18));
        //0x00000212
        public const int AV_FLICKR_FIND_USER = (int)((System.Int32)((2 << 8) + 19));
        //0x00000213
        public const int AV_FLICKR_FLICKR = (int)((System.Int32)((2 << 8) + 20));
        //0x00000214
        public const int AV_FLICKR_GET_ALBUMS_PHOTOS = (int)((System.Int32)((2 << 8) + 21));
        //0x00000215
        public const int AV_FLICKR_GET_CHECKSUMS = (int)((System.Int32)((2 << 8) + 22));
        //0x00000216
        public const int AV_FLICKR_GET_COMMENTS = (int)((System.Int32)((2 << 8) + 23));
        //0x00000217
        public const int AV_FLICKR_GET_CONTACTS_PHOTOS = (int)((System.Int32)((2 << 8) + 24));
        //0x00000218
        public const int AV_FLICKR_GET_INTERESTINGNESS_PHOTOS = (int)((System.Int32)((2 << 8) + 25));
        //0x00000219
        public const int AV_FLICKR_GET_PHOTO_DETAILS = (int)((System.Int32)((2 << 8) + 26));
        //0x0000021A
        public const int AV_FLICKR_GET_PHOTOS = (int)((System.Int32)((2 << 8) + 27));
        //0x0000021B
        public const int AV_FLICKR_GET_RECENT_PHOTOS = (int)((System.Int32)((2 << 8) + 28));
        //0x0000021C
        public const int AV_FLICKR_IDCHANGED = (int)((System.Int32)((2 << 8) + 29));
        //0x0000021D
        public const int AV_FLICKR_INSERTED = (int)((System.Int32)((2 << 8) + 30));
        //0x0000021E
        public const int AV_FLICKR_INVITATION = (int)((System.Int32)((2 << 8) + 31));
        //0x0000021F
        public const int AV_FLICKR_LIST_ALBUMS = (int)((System.Int32)((2 << 8) + 32));
        //0x00000220
        public const int AV_FLICKR_LIST_CONTACTS = (int)((System.Int32)((2 << 8) + 33));
        //0x00000221
        public const int AV_FLICKR_LIST_PHOTOSETS = (int)((System.Int32)((2 << 8) + 34));
        //0x00000222
        public const int AV_FLICKR_MOVED = (int)((System.Int32)((2 << 8) + 35));
        //0x00000223
        public const int AV_FLICKR_OK = (int)((System.Int32)((2 << 8) + 36));
        //0x00000224
        public const int AV_FLICKR_PHOTOSTREAM = (int)((System.Int32)((2 << 8) + 37));
        //0x00000225
        public const int AV_FLICKR_RENAMED = (int)((System.Int32)((2 << 8) + 38));
        //0x00000226
        public const int AV_FLICKR_SUBSCRIBED = (int)((System.Int32)((2 << 8) + 39));
        //0x00000227
        public const int AV_FLICKR_ACCOUNT_ENABLED = (int)((System.Int32)((2 << 8) + 40));
        //0x00000228
        public const int AV_FLICKR_GET_PHOTOS_RECENT_ACTIVITY = (int)((System.Int32)((2 << 8) + 41));
        //0x00000229
        public const int AV_FLICKR_GET_COMMENTED_PHOTOS_RECENT_ACTIVITY = (int)((System.Int32)((2 << 8) + 42));
        //0x0000022A
        public const int AV_FLICKR_GET_FAVORITE_PHOTOS = (int)((System.Int32)((2 << 8) + 43));
        //0x0000022B
        public const int AV_FLICKR_FAVORITE_ADDED = (int)((System.Int32)((2 << 8) + 44));
        //0x0000022C
        public const int AV_FLICKR_FAVORITE_REMOVED = (int)((System.Int32)((2 << 8) + 45));
        //0x0000022D
        public const int AV_FLICKR_CONTACT_ADDED = (int)((System.Int32)((2 << 8) + 46));
        //0x0000022E
        public const int AV_FLICKR_CONTACT_CHANGED = (int)((System.Int32)((2 << 8) + 47));
        //0x0000022F
        public const int AV_FLICKR_CONTACT_REMOVED = (int)((System.Int32)((2 << 8) + 48));
        //0x00000230
        public const int AV_FLICKR_LOCATION_SET = (int)((System.Int32)((2 << 8) + 49));
        //0x00000231
        public const int AV_FLICKR_GET_UPLOAD_STATUS = (int)((System.Int32)((2 << 8) + 50));
        //0x00000232
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageFlickr
} //End of namespace com.yahoo.go.app.protocol
