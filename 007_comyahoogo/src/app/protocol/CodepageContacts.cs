/*
 * Defines the Contacts page of integer codes: 22 tags, 11 attribute names and 14 attribute values,
 * all compile-time constants. Each code puts a page offset above the low byte and an index in the
 * low byte, so T_CONTACTS_COMMAND is (45 << 8) + 3 = 11523. Tags use offset 45 and both attribute
 * tables use offset 9. These are NAMESPACE_CONTACTS (9) times the page numbers 5 and 1.
 */
namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    public class CodepageContacts
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        /// <summary>
        /// Same value as CodepageAll.NAMESPACE_CONTACTS, but a separate literal, so the two stay
        /// equal only if both are edited together.
        /// </summary>
        public const int NAMESPACE_CONTACTS = 9;
        /// <summary>
        /// The T_ codes below write 45 directly instead of using this constant, so changing it
        /// alone leaves every tag code where it was.
        /// </summary>
        public const int TAG_CONTACTS_OFFSET = 45;
        /// <summary>
        /// AN_ and AV_ codes share offset 9, so their numbers overlap. AN_CONTACTS_TYPE and
        /// AV_CONTACTS_COMMANDS are both 2304, and AN_CONTACTS_FILTER and AV_CONTACTS_MOBILE are
        /// both 2314. The table a code belongs to must therefore come from context.
        /// </summary>
        public const int ATTR_CONTACTS_OFFSET = 9;
        /// <summary>
        /// Tag indexes 0 to 21 stay inside the low byte, so tag codes run from 11520 to 11541. An
        /// index of 256 would equal (46 &lt;&lt; 8) + 0 and run into the next offset's range.
        /// </summary>
        public const int T_CONTACTS_QUERY = (45 << 8) + 0;
        //0x00002D00
        public const int T_CONTACTS_RESULT = (45 << 8) + 1;
        //0x00002D01
        public const int T_CONTACTS_COMMANDS = (45 << 8) + 2;
        //0x00002D02
        public const int T_CONTACTS_COMMAND = (45 << 8) + 3;
        //0x00002D03
        public const int T_CONTACTS_ERROR = (45 << 8) + 4;
        //0x00002D04
        public const int T_CONTACTS_COUNT = (45 << 8) + 5;
        //0x00002D05
        public const int T_CONTACTS_FILTER = (45 << 8) + 6;
        //0x00002D06
        public const int T_CONTACTS_DATE = (45 << 8) + 7;
        //0x00002D07
        public const int T_CONTACTS_TYPE = (45 << 8) + 8;
        //0x00002D08
        public const int T_CONTACTS_SIZE = (45 << 8) + 9;
        //0x00002D09
        public const int T_CONTACTS_NAME = (45 << 8) + 10;
        //0x00002D0A
        public const int T_CONTACTS_TARGET = (45 << 8) + 11;
        //0x00002D0B
        public const int T_CONTACTS_LIST = (45 << 8) + 12;
        //0x00002D0C
        public const int T_CONTACTS_CONTACT = (45 << 8) + 13;
        //0x00002D0D
        public const int T_CONTACTS_FIRSTNAME = (45 << 8) + 14;
        //0x00002D0E
        public const int T_CONTACTS_LASTNAME = (45 << 8) + 15;
        //0x00002D0F
        public const int T_CONTACTS_NICKNAME = (45 << 8) + 16;
        //0x00002D10
        public const int T_CONTACTS_COMPANY = (45 << 8) + 17;
        //0x00002D11
        public const int T_CONTACTS_EMAIL = (45 << 8) + 18;
        //0x00002D12
        public const int T_CONTACTS_PHONE = (45 << 8) + 19;
        //0x00002D13
        public const int T_CONTACTS_FIELDS = (45 << 8) + 20;
        //0x00002D14
        public const int T_CONTACTS_ALLMATCHING = (45 << 8) + 21;
        //0x00002D15
        public const int AN_CONTACTS_TYPE = (9 << 8) + 0;
        //0x00000900
        public const int AN_CONTACTS_ID = (9 << 8) + 1;
        //0x00000901
        public const int AN_CONTACTS_CODE = (9 << 8) + 2;
        //0x00000902
        public const int AN_CONTACTS_RETRY = (9 << 8) + 3;
        //0x00000903
        public const int AN_CONTACTS_MORE = (9 << 8) + 4;
        //0x00000904
        public const int AN_CONTACTS_TIMESTAMP = (9 << 8) + 5;
        //0x00000905
        public const int AN_CONTACTS_COUNT = (9 << 8) + 6;
        //0x00000906
        public const int AN_CONTACTS_TOTAL = (9 << 8) + 7;
        //0x00000907
        public const int AN_CONTACTS_PREF = (9 << 8) + 8;
        //0x00000908
        public const int AN_CONTACTS_LOCALE = (9 << 8) + 9;
        //0x00000909
        public const int AN_CONTACTS_FILTER = (9 << 8) + 10;
        //0x0000090A
        public const int AV_CONTACTS_COMMANDS = (9 << 8) + 0;
        //0x00000900
        public const int AV_CONTACTS_PERMANENT = (9 << 8) + 1;
        //0x00000901
        public const int AV_CONTACTS_TEMPORARY = (9 << 8) + 2;
        //0x00000902
        public const int AV_CONTACTS_USAGE = (9 << 8) + 3;
        //0x00000903
        public const int AV_CONTACTS_REFRESH = (9 << 8) + 4;
        //0x00000904
        public const int AV_CONTACTS_CONTACTS = (9 << 8) + 5;
        //0x00000905
        public const int AV_CONTACTS_SEARCH = (9 << 8) + 6;
        //0x00000906
        public const int AV_CONTACTS_HOME = (9 << 8) + 7;
        //0x00000907
        public const int AV_CONTACTS_WORK = (9 << 8) + 8;
        //0x00000908
        public const int AV_CONTACTS_PAGER = (9 << 8) + 9;
        //0x00000909
        public const int AV_CONTACTS_MOBILE = (9 << 8) + 10;
        //0x0000090A
        public const int AV_CONTACTS_FAX = (9 << 8) + 11;
        //0x0000090B
        public const int AV_CONTACTS_OTHER = (9 << 8) + 12;
        //0x0000090C
        public const int AV_CONTACTS_FILTER_COUNT = (9 << 8) + 13;
        //0x0000090D
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageContacts
} //End of namespace com.yahoo.go.app.protocol
