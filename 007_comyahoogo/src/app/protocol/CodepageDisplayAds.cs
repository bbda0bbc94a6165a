namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    /// <summary>
    /// Code tables for the display ads namespace (14). Tag codes are (70 &lt;&lt; 8) + index, and
    /// attribute codes are (14 &lt;&lt; 8) + index.
    /// </summary>
    public class CodepageDisplayAds
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        public const int NAMESPACE_DISPLAYADS = 14;
        /// <summary>
        /// 14 * 5 = 70, so tag codes start at 70 * 256 = 17920 = 0x4600.
        /// </summary>
        public const int TAG_DISPLAYADS_OFFSET = 70;
        /// <summary>
        /// 14 * 1 = 14, so attribute codes start at 14 * 256 = 3584 = 0x0E00.
        /// </summary>
        public const int ATTR_DISPLAYADS_OFFSET = 14;
        /// <summary>
        /// The first seven tag indices (query through filter) follow the same order as in the other
        /// service tables. The service-specific tags start at index 7.
        /// </summary>
        public const int T_DISPLAYADS_QUERY = (int)((System.Int32)((70 << 8) + 0));
        //0x00004600
        public const int T_DISPLAYADS_RESULT = (int)((System.Int32)((70 << 8) + 1));
        //0x00004601
        public const int T_DISPLAYADS_COMMANDS = (int)((System.Int32)((70 << 8) + 2));
        //0x00004602
        public const int T_DISPLAYADS_COMMAND = (int)((System.Int32)((70 << 8) + 3));
        //0x00004603
        public const int T_DISPLAYADS_ERROR = (int)((System.Int32)((70 << 8) + 4));
        //0x00004604
        public const int T_DISPLAYADS_COUNT = (int)((System.Int32)((70 << 8) + 5));
        //0x00004605
        public const int T_DISPLAYADS_FILTER = (int)((System.Int32)((70 << 8) + 6));
        //0x00004606
        public const int T_DISPLAYADS_DEVINFO = (int)((System.Int32)((70 << 8) + 7));
        //0x00004607
        public const int T_DISPLAYADS_ADWIDTH = (int)((System.Int32)((70 << 8) + 8));
        //0x00004608
        public const int T_DISPLAYADS_ADHEIGHT = (int)((System.Int32)((70 << 8) + 9));
        //0x00004609
        public const int T_DISPLAYADS_LIST = (int)((System.Int32)((70 << 8) + 10));
        //0x0000460A
        public const int T_DISPLAYADS_REQID = (int)((System.Int32)((70 << 8) + 11));
        //0x0000460B
        public const int T_DISPLAYADS_SPACEID = (int)((System.Int32)((70 << 8) + 12));
        //0x0000460C
        public const int T_DISPLAYADS_LOCATION = (int)((System.Int32)((70 << 8) + 13));
        //0x0000460D
        public const int T_DISPLAYADS_ADDETAILS = (int)((System.Int32)((70 << 8) + 14));
        //0x0000460E
        public const int T_DISPLAYADS_IMPSTRING = (int)((System.Int32)((70 << 8) + 15));
        //0x0000460F
        public const int T_DISPLAYADS_TEXT = (int)((System.Int32)((70 << 8) + 16));
        //0x00004610
        public const int T_DISPLAYADS_URL = (int)((System.Int32)((70 << 8) + 17));
        //0x00004611
        public const int T_DISPLAYADS_TYPE = (int)((System.Int32)((70 << 8) + 18));
        //0x00004612
        public const int T_DISPLAYADS_IMAGEURL = (int)((System.Int32)((70 << 8) + 19));
        //0x00004613
        public const int T_DISPLAYADS_ID = (int)((System.Int32)((70 << 8) + 20));
        //0x00004614
        public const int T_DISPLAYADS_IMPINFO = (int)((System.Int32)((70 << 8) + 21));
        //0x00004615
        public const int T_DISPLAYADS_CLICKINFO = (int)((System.Int32)((70 << 8) + 22));
        //0x00004616
        public const int T_DISPLAYADS_ADSTATS = (int)((System.Int32)((70 << 8) + 23));
        //0x00004617
        public const int T_DISPLAYADS_TIMESTAMP = (int)((System.Int32)((70 << 8) + 24));
        //0x00004618
        public const int T_DISPLAYADS_ADS = (int)((System.Int32)((70 << 8) + 25));
        //0x00004619
        public const int T_DISPLAYADS_EXPIRATION = (int)((System.Int32)((70 << 8) + 26));
        //0x0000461A
        public const int T_DISPLAYADS_IMGBINARY = (int)((System.Int32)((70 << 8) + 27));
        //0x0000461B
        public const int T_DISPLAYADS_PANELID = (int)((System.Int32)((70 << 8) + 28));
        //0x0000461C
        public const int T_DISPLAYADS_LPID = (int)((System.Int32)((70 << 8) + 29));
        //0x0000461D
        public const int T_DISPLAYADS_LANDINGPAGE = (int)((System.Int32)((70 << 8) + 30));
        //0x0000461E
        public const int AN_DISPLAYADS_TYPE = (int)((System.Int32)((14 << 8) + 0));
        //0x00000E00
        public const int AN_DISPLAYADS_ID = (int)((System.Int32)((14 << 8) + 1));
        //0x00000E01
        public const int AN_DISPLAYADS_CODE = (int)((System.Int32)((14 << 8) + 2));
        //0x00000E02
        public const int AN_DISPLAYADS_RETRY = (int)((System.Int32)((14 << 8) + 3));
        //0x00000E03
        public const int AN_DISPLAYADS_MORE = (int)((System.Int32)((14 << 8) + 4));
        //0x00000E04
        public const int AN_DISPLAYADS_TIMESTAMP = (int)((System.Int32)((14 << 8) + 5));
        //0x00000E05
        public const int AN_DISPLAYADS_SPACEID = (int)((System.Int32)((14 << 8) + 6));
        //0x00000E06
        public const int AN_DISPLAYADS_COUNT = (int)((System.Int32)((14 << 8) + 7));
        //0x00000E07
        public const int AN_DISPLAYADS_TOTAL = (int)((System.Int32)((14 << 8) + 8));
        //0x00000E08
        public const int AN_DISPLAYADS_ADROTATIONPERIOD = (int)((System.Int32)((14 << 8) + 9));
        //0x00000E09
        public const int AN_DISPLAYADS_ADNEXTFETCHPERIOD = (int)((System.Int32)((14 << 8) + 10));
        //0x00000E0A
        public const int AN_DISPLAYADS_ALTTEXT = (int)((System.Int32)((14 << 8) + 11));
        //0x00000E0B
        public const int AN_DISPLAYADS_MINDEVICEWIDTH = (int)((System.Int32)((14 << 8) + 12));
        //0x00000E0C
        public const int AN_DISPLAYADS_HEIGHT = (int)((System.Int32)((14 << 8) + 13));
        //0x00000E0D
        public const int AN_DISPLAYADS_WIDTH = (int)((System.Int32)((14 << 8) + 14));
        //0x00000E0E
        public const int AN_DISPLAYADS_PANELID = (int)((System.Int32)((14 << 8) + 15));
        //0x00000E0F
        public const int AN_DISPLAYADS_SUPPORTS_ANIMS = (int)((System.Int32)((14 << 8) + 16));
        //0x00000E10
        public const int AV_DISPLAYADS_COMMANDS = (int)((System.Int32)((14 << 8) + 0));
        //0x00000E00
        public const int AV_DISPLAYADS_PERMANENT = (int)((System.Int32)((14 << 8) + 1));
        //0x00000E01
        public const int AV_DISPLAYADS_TEMPORARY = (int)((System.Int32)((14 << 8) + 2));
        //0x00000E02
        public const int AV_DISPLAYADS_USAGE = (int)((System.Int32)((14 << 8) + 3));
        //0x00000E03
        public const int AV_DISPLAYADS_REFRESH = (int)((System.Int32)((14 << 8) + 4));
        //0x00000E04
        public const int AV_DISPLAYADS_DISPLAYADS = (int)((System.Int32)((14 << 8) + 5));
        //0x00000E05
        public const int AV_DISPLAYADS_GET_BATCH_ADS = (int)((System.Int32)((14 << 8) + 6));
        //0x00000E06
        public const int AV_DISPLAYADS_REPORT_BATCH_ADCOUNTS = (int)((System.Int32)((14 << 8) + 7));
        //0x00000E07
        public const int AV_DISPLAYADS_EVENT_IMPRESSION = (int)((System.Int32)((14 << 8) + 8));
        //0x00000E08
        public const int AV_DISPLAYADS_EVENT_LANDING_PAGE_VIEW = (int)((System.Int32)((14 << 8) + 9));
        //0x00000E09
        public const int AV_DISPLAYADS_EVENT_WAP_CLICK_THROUGH = (int)((System.Int32)((14 << 8) + 10));
        //0x00000E0A
        public const int AV_DISPLAYADS_EVENT_CALL_CLICK_THROUGH = (int)((System.Int32)((14 << 8) + 11));
        //0x00000E0B
        public const int AV_DISPLAYADS_EVENT_EMAIL_CLICK_THROUGH = (int)((System.Int32)((14 << 8) + 12));
        //0x00000E0C
        public const int AV_DISPLAYADS_EVENT_SMS_CLICK_THROUGH = (int)((System.Int32)((14 << 8) + 13));
        //0x00000E0D
        public const int AV_DISPLAYADS_SUBMIT_URL = (int)((System.Int32)((14 << 8) + 14));
        //0x00000E0E
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageDisplayAds
} //End of namespace com.yahoo.go.app.protocol
