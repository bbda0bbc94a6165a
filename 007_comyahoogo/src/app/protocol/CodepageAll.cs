/*
 * Declares the shared page of integer codes: the namespace numbers 0 to 18, plus tag codes (T_),
 * attribute-name codes (AN_) and attribute-value codes (AV_) that belong to no single service.
 * Every member is const or static readonly, so nothing is computed at run time. C# copies const
 * values into each caller when that caller is compiled, so a changed value reaches only callers
 * that are rebuilt. With both offsets at 0, each code equals its index, so T_ALL_VALUE is 22 and
 * AV_ALL_DEPLOYID is 19.
 */
namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    /// <summary>
    /// Declares no instance fields or methods; its const and static members are reached through the
    /// class name.
    /// </summary>
    public class CodepageAll
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        /// <summary>
        /// Null here and on every service page in this document, so any code that prints or
        /// compares NAMESPACE has to cope with a null string.
        /// </summary>
        public const string NAMESPACE = null;
        /// <summary>
        /// Each Codepage class in this document declares its own UTF-8 copy, so editing one leaves
        /// the others as they were.
        /// </summary>
        public const string ENCODING = "UTF-8";
        /// <summary>
        /// TAG_PAGE_NUMBER and ATTR_PAGE_NUMBER are 5 and 1 on every page shown. On the service
        /// pages the tag offset equals the namespace number times 5, and the attribute offset
        /// equals it times 1. For example, Finance is namespace 5, so its offsets are 25 and 5.
        /// </summary>
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        /// <summary>
        /// Namespace numbers run from 0 to 18 with no gap or repeat. Contacts, Finance, Flickr,
        /// DisplayAds and GalleryService each repeat their own number as a literal, so renumbering
        /// one here is not seen there.
        /// </summary>
        public const int NAMESPACE_ALL = 0;
        public const int NAMESPACE_MAIL = 1;
        public const int NAMESPACE_FLICKR = 2;
        public const int NAMESPACE_UTIL = 3;
        public const int NAMESPACE_WEATHER = 4;
        public const int NAMESPACE_FINANCE = 5;
        public const int NAMESPACE_NEWS2 = 6;
        public const int NAMESPACE_LOCAL = 7;
        public const int NAMESPACE_SEARCH2 = 8;
        public const int NAMESPACE_CONTACTS = 9;
        public const int NAMESPACE_SHARE = 10;
        public const int NAMESPACE_MESSAGE = 11;
        public const int NAMESPACE_VITALITY = 12;
        public const int NAMESPACE_PROFILE = 13;
        public const int NAMESPACE_DISPLAYADS = 14;
        public const int NAMESPACE_RELATION = 15;
        public const int NAMESPACE_WIDGETS = 16;
        public const int NAMESPACE_FRONTPAGE = 17;
        public const int NAMESPACE_GALLERYSERVICE = 18;
        /// <summary>
        /// Both offsets are 0, so the (offset &lt;&lt; 8) + index form used on the service pages
        /// reduces to the bare index, written below as 0 + index.
        /// </summary>
        public const int TAG_ALL_OFFSET = 0;
        /// <summary>
        /// Tags, attribute names and attribute values here all start from 0, so T_ALL_REQUEST,
        /// AN_ALL_TYPE and AV_ALL_COMMANDS are all 0. A code only has meaning once the reader knows
        /// which of the three tables it came from.
        /// </summary>
        public const int ATTR_ALL_OFFSET = 0;
        /// <summary>
        /// Tag indexes run 0 to 22. REQUEST and RESPONSE come first, so QUERY is 2 and ERROR is 6
        /// here. Each service page shown instead starts with QUERY at 0 and has ERROR at 4, so
        /// codes match across pages by name, not by number.
        /// </summary>
        public const int T_ALL_REQUEST = 0 + 0;
        //0x00000000
        public const int T_ALL_RESPONSE = 0 + 1;
        //0x00000001
        public const int T_ALL_QUERY = 0 + 2;
        //0x00000002
        public const int T_ALL_RESULT = 0 + 3;
        //0x00000003
        public const int T_ALL_COMMANDS = 0 + 4;
        //0x00000004
        public const int T_ALL_COMMAND = 0 + 5;
        //0x00000005
        public const int T_ALL_ERROR = 0 + 6;
        //0x00000006
        public const int T_ALL_COUNT = 0 + 7;
        //0x00000007
        public const int T_ALL_FILTER = 0 + 8;
        //0x00000008
        public const int T_ALL_ENVELOPE = 0 + 9;
        //0x00000009
        public const int T_ALL_META = 0 + 10;
        //0x0000000A
        public const int T_ALL_SERVICE = 0 + 11;
        //0x0000000B
        public const int T_ALL_SEQUENCE = 0 + 12;
        //0x0000000C
        public const int T_ALL_COOKIES = 0 + 13;
        //0x0000000D
        public const int T_ALL_PROVDET = 0 + 14;
        //0x0000000E
        public const int T_ALL_GOID = 0 + 15;
        //0x0000000F
        public const int T_ALL_REGION = 0 + 16;
        //0x00000010
        public const int T_ALL_CLIENTTYPE = 0 + 17;
        //0x00000011
        public const int T_ALL_CLIENTVERSION = 0 + 18;
        //0x00000012
        public const int T_ALL_LANGUAGE = 0 + 19;
        //0x00000013
        public const int T_ALL_CRUMB = 0 + 20;
        //0x00000014
        public const int T_ALL_PARTNERSRC = 0 + 21;
        //0x00000015
        public const int T_ALL_VALUE = 0 + 22;
        //0x00000016
        public const int AN_ALL_TYPE = 0 + 0;
        //0x00000000
        public const int AN_ALL_DEPLOYVER = 0 + 1;
        //0x00000001
        public const int AN_ALL_APP = 0 + 2;
        //0x00000002
        public const int AN_ALL_APPVER = 0 + 3;
        //0x00000003
        public const int AN_ALL_API = 0 + 4;
        //0x00000004
        public const int AN_ALL_APIVER = 0 + 5;
        //0x00000005
        public const int AN_ALL_TIMESTAMP = 0 + 6;
        //0x00000006
        public const int AN_ALL_NOTIFICATION = 0 + 7;
        //0x00000007
        public const int AN_ALL_ACKNOTIFICATION = 0 + 8;
        //0x00000008
        public const int AN_ALL_ID = 0 + 9;
        //0x00000009
        public const int AN_ALL_DEVTYPE = 0 + 10;
        //0x0000000A
        public const int AN_ALL_CODE = 0 + 11;
        //0x0000000B
        public const int AN_ALL_RETRY = 0 + 12;
        //0x0000000C
        public const int AN_ALL_MORE = 0 + 13;
        //0x0000000D
        public const int AN_ALL_VERSION = 0 + 14;
        //0x0000000E
        public const int AN_ALL_PRIO = 0 + 15;
        //0x0000000F
        public const int AN_ALL_ERROR = 0 + 16;
        //0x00000010
        public const int AN_ALL_REFID = 0 + 17;
        //0x00000011
        public const int AN_ALL_KEY = 0 + 18;
        //0x00000012
        public const int AV_ALL_COMMANDS = 0 + 0;
        //0x00000000
        public const int AV_ALL_PERMANENT = 0 + 1;
        //0x00000001
        public const int AV_ALL_TEMPORARY = 0 + 2;
        //0x00000002
        public const int AV_ALL_USAGE = 0 + 3;
        //0x00000003
        public const int AV_ALL_REFRESH = 0 + 4;
        //0x00000004
        public const int AV_ALL_INVALID = 0 + 5;
        //0x00000005
        public const int AV_ALL_SEVERE = 0 + 6;
        //0x00000006
        public const int AV_ALL_AUTH_FAILURE = 0 + 7;
        //0x00000007
        public const int AV_ALL_SERVICE_DISABLED = 0 + 8;
        //0x00000008
        public const int AV_ALL_COOKIES = 0 + 9;
        //0x00000009
        public const int AV_ALL_CRUMB = 0 + 10;
        //0x0000000A
        public const int AV_ALL_PARTNERSRC = 0 + 11;
        //0x0000000B
        public const int AV_ALL_PROVDET = 0 + 12;
        //0x0000000C
        public const int AV_ALL_GOID = 0 + 13;
        //0x0000000D
        public const int AV_ALL_REGION = 0 + 14;
        //0x0000000E
        public const int AV_ALL_LANGUAGE = 0 + 15;
        //0x0000000F
        public const int AV_ALL_CLIENTTYPE = 0 + 16;
        //0x00000010
        public const int AV_ALL_CLIENTVERSION = 0 + 17;
        //0x00000011
        public const int AV_ALL_DETECTID = 0 + 18;
        //0x00000012
        public const int AV_ALL_DEPLOYID = 0 + 19;
        //0x00000013
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageAll
} //End of namespace com.yahoo.go.app.protocol
