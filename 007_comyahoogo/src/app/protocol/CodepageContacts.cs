namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    /// <summary>
    /// Code tables for the contacts namespace (9). Tag codes are (45 &lt;&lt; 8) + index, and
    /// attribute name and value codes are (9 &lt;&lt; 8) + index.
    /// </summary>
    public class CodepageContacts
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        public const int NAMESPACE_CONTACTS = 9;
        /// <summary>
        /// 9 * TAG_PAGE_NUMBER (5) = 45. Shifted left by 8, this gives 45 * 256 = 11520 = 0x2D00,
        /// the first contacts tag code.
        /// </summary>
        public const int TAG_CONTACTS_OFFSET = 45;
        /// <summary>
        /// 9 * ATTR_PAGE_NUMBER (1) = 9, so attribute codes start at 9 * 256 = 2304 = 0x0900.
        /// </summary>
        public const int ATTR_CONTACTS_OFFSET = 9;
        /// <summary>
        /// The index is added into the low byte, so it must stay below 256. An index of 256 would
        /// equal the first code of page 46.
        /// </summary>
        public const int T_CONTACTS_QUERY = (int)((System.Int32)((45 << 8) + 0));
        //0x00002D00
        public const int T_CONTACTS_RESULT = (int)((System.Int32)((45 << 8) + 1));
        //0x00002D01
        public const int T_CONTACTS_COMMANDS = (int)((System.Int32)((45 << 8) + 2));
        //0x00002D02
        public const int T_CONTACTS_COMMAND = (int)((System.Int32)((45 << 8) + 3));
        //0x00002D03
        public const int T_CONTACTS_ERROR = (int)((System.Int32)((45 << 8) + 4));
        //0x00002D04
        public const int T_CONTACTS_COUNT = (int)((System.Int32)((45 << 8) + 5));
        //0x00002D05
        public const int T_CONTACTS_FILTER = (int)((System.Int32)((45 << 8) + 6));
        //0x00002D06
        public const int T_CONTACTS_DATE = (int)((System.Int32)((45 << 8) + 7));
        //0x00002D07
        public const int T_CONTACTS_TYPE = (int)((System.Int32)((45 << 8) + 8));
        //0x00002D08
        public const int T_CONTACTS_SIZE = (int)((System.Int32)((45 << 8) + 9));
        //0x00002D09
        public const int T_CONTACTS_NAME = (int)((System.Int32)((45 << 8) + 10));
        //0x00002D0A
        public const int T_CONTACTS_TARGET = (int)((System.Int32)((45 << 8) + 11));
        //0x00002D0B
        public const int T_CONTACTS_LIST = (int)((System.Int32)((45 << 8) + 12));
        //0x00002D0C
        public const int T_CONTACTS_CONTACT = (int)((System.Int32)((45 << 8) + 13));
        //0x00002D0D
        public const int T_CONTACTS_FIRSTNAME = (int)((System.Int32)((45 << 8) + 14));
        //0x00002D0E
        public const int T_CONTACTS_LASTNAME = (int)((System.Int32)((45 << 8) + 15));
        //0x00002D0F
        public const int T_CONTACTS_NICKNAME = (int)((System.Int32)((45 << 8) + 16));
        //0x00002D10
        public const int T_CONTACTS_COMPANY = (int)((System.Int32)((45 << 8) + 17));
        //0x00002D11
        public const int T_CONTACTS_EMAIL = (int)((System.Int32)((45 << 8) + 18));
        //0x00002D12
        public const int T_CONTACTS_PHONE = (int)((System.Int32)((45 << 8) + 19));
        //0x00002D13
        public const int T_CONTACTS_FIELDS = (int)((System.Int32)((45 << 8) + 20));
        //0x00002D14
        public const int T_CONTACTS_ALLMATCHING = (int)((System.Int32)((45 << 8) + 21));
        //0x00002D15
        public const int AN_CONTACTS_TYPE = (int)((System.Int32)((9 << 8) + 0));
        //0x00000900
        public const int AN_CONTACTS_ID = (int)((System.Int32)((9 << 8) + 1));
        //0x00000901
        public const int AN_CONTACTS_CODE = (int)((System.Int32)((9 << 8) + 2));
        //0x00000902
        public const int AN_CONTACTS_RETRY = (int)((System.Int32)((9 << 8) + 3));
        //0x00000903
        public const int AN_CONTACTS_MORE = (int)((System.Int32)((9 << 8) + 4));
        //0x00000904
        public const int AN_CONTACTS_TIMESTAMP = (int)((System.Int32)((9 << 8) + 5));
        //0x00000905
        public const int AN_CONTACTS_COUNT = (int)((System.Int32)((9 << 8) + 6));
        //0x00000906
        public const int AN_CONTACTS_TOTAL = (int)((System.Int32)((9 << 8) + 7));
        //0x00000907
        public const int AN_CONTACTS_PREF = (int)((System.Int32)((9 << 8) + 8));
        //0x00000908
        public const int AN_CONTACTS_LOCALE = (int)((System.Int32)((9 << 8) + 9));
        //0x00000909
        public const int AN_CONTACTS_FILTER = (int)((System.Int32)((9 << 8) + 10));
        //0x0000090A
        public const int AV_CONTACTS_COMMANDS = (int)((System.Int32)((9 << 8) + 0));
        //0x00000900
        public const int AV_CONTACTS_PERMANENT = (int)((System.Int32)((9 << 8) + 1));
        //0x00000901
        public const int AV_CONTACTS_TEMPORARY = (int)((System.Int32)((9 << 8) + 2));
        //0x00000902
        public const int AV_CONTACTS_USAGE = (int)((System.Int32)((9 << 8) + 3));
        //0x00000903
        public const int AV_CONTACTS_REFRESH = (int)((System.Int32)((9 << 8) + 4));
        //0x00000904
        public const int AV_CONTACTS_CONTACTS = (int)((System.Int32)((9 << 8) + 5));
        //0x00000905
        public const int AV_CONTACTS_SEARCH = (int)((System.Int32)((9 << 8) + 6));
        //0x00000906
        public const int AV_CONTACTS_HOME = (int)((System.Int32)((9 << 8) + 7));
        //0x00000907
        public const int AV_CONTACTS_WORK = (int)((System.Int32)((9 << 8) + 8));
        //0x00000908
        public const int AV_CONTACTS_PAGER = (int)((System.Int32)((9 << 8) + 9));
        //0x00000909
        public const int AV_CONTACTS_MOBILE = (int)((System.Int32)((9 << 8) + 10));
        //0x0000090A
        public const int AV_CONTACTS_FAX = (int)((System.Int32)((9 << 8) + 11));
        //0x0000090B
        public const int AV_CONTACTS_OTHER = (int)((System.Int32)((9 << 8) + 12));
        //0x0000090C
        public const int AV_CONTACTS_FILTER_COUNT = (int)((System.Int32)((9 << 8) + 13));
        //0x0000090D
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageContacts
} //End of namespace com.yahoo.go.app.protocol
