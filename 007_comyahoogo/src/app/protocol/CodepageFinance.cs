/*
 * Defines the Finance page of integer codes: 15 tags on offset 25, and 8 attribute names and 10
 * attribute values on offset 5. Each code is (offset << 8) + index. Offset 25 is NAMESPACE_FINANCE
 * times TAG_PAGE_NUMBER, so T_FINANCE_AMOUNT is 6400 + 14 = 6414. The attribute codes start at
 * 1280.
 */
namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    public class CodepageFinance
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        public const int NAMESPACE_FINANCE = 5;
        /// <summary>
        /// Distinct from T_FINANCE_OFFSET below, which is a tag code worth 6411. This is the bare
        /// offset 25, which the T_ lines repeat as a literal rather than reading from here.
        /// </summary>
        public const int TAG_FINANCE_OFFSET = 25;
        /// <summary>
        /// AN_ and AV_ share offset 5, so AN_FINANCE_TOTAL and AV_FINANCE_GET_CHART are both 1287.
        /// What a code means depends on which table is being read.
        /// </summary>
        public const int ATTR_FINANCE_OFFSET = 5;
        public const int T_FINANCE_QUERY = (25 << 8) + 0;
        //0x00001900
        public const int T_FINANCE_RESULT = (25 << 8) + 1;
        //0x00001901
        public const int T_FINANCE_COMMANDS = (25 << 8) + 2;
        //0x00001902
        public const int T_FINANCE_COMMAND = (25 << 8) + 3;
        //0x00001903
        public const int T_FINANCE_ERROR = (25 << 8) + 4;
        //0x00001904
        public const int T_FINANCE_COUNT = (25 << 8) + 5;
        //0x00001905
        public const int T_FINANCE_FILTER = (25 << 8) + 6;
        //0x00001906
        public const int T_FINANCE_LIST = (25 << 8) + 7;
        //0x00001907
        public const int T_FINANCE_SYMBOL = (25 << 8) + 8;
        //0x00001908
        public const int T_FINANCE_RANGE = (25 << 8) + 9;
        //0x00001909
        public const int T_FINANCE_PHRASE = (25 << 8) + 10;
        //0x0000190A
        public const int T_FINANCE_OFFSET = (25 << 8) + 11;
        //0x0000190B
        public const int T_FINANCE_FROM = (25 << 8) + 12;
        //0x0000190C
        public const int T_FINANCE_TO = (25 << 8) + 13;
        //0x0000190D
        public const int T_FINANCE_AMOUNT = (25 << 8) + 14;
        //0x0000190E
        public const int AN_FINANCE_TYPE = (5 << 8) + 0;
        //0x00000500
        public const int AN_FINANCE_ID = (5 << 8) + 1;
        //0x00000501
        public const int AN_FINANCE_CODE = (5 << 8) + 2;
        //0x00000502
        public const int AN_FINANCE_RETRY = (5 << 8) + 3;
        //0x00000503
        public const int AN_FINANCE_MORE = (5 << 8) + 4;
        //0x00000504
        public const int AN_FINANCE_TIMESTAMP = (5 << 8) + 5;
        //0x00000505
        public const int AN_FINANCE_COUNT = (5 << 8) + 6;
        //0x00000506
        public const int AN_FINANCE_TOTAL = (5 << 8) + 7;
        //0x00000507
        public const int AV_FINANCE_COMMANDS = (5 << 8) + 0;
        //0x00000500
        public const int AV_FINANCE_PERMANENT = (5 << 8) + 1;
        //0x00000501
        public const int AV_FINANCE_TEMPORARY = (5 << 8) + 2;
        //0x00000502
        public const int AV_FINANCE_USAGE = (5 << 8) + 3;
        //0x00000503
        public const int AV_FINANCE_REFRESH = (5 << 8) + 4;
        //0x00000504
        public const int AV_FINANCE_FINANCE = (5 << 8) + 5;
        //0x00000505
        public const int AV_FINANCE_GET_QUOTES = (5 << 8) + 6;
        //0x00000506
        public const int AV_FINANCE_GET_CHART = (5 << 8) + 7;
        //0x00000507
        public const int AV_FINANCE_GET_SYMBOL = (5 << 8) + 8;
        //0x00000508
        public const int AV_FINANCE_CONVERT_CURRENCY = (5 << 8) + 9;
        //0x00000509
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageFinance
} //End of namespace com.yahoo.go.app.protocol
