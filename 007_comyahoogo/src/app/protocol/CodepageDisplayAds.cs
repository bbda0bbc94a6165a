/*
 * Defines the DisplayAds page of integer codes: 31 tags on offset 70, and 17 attribute names and
 * 15 attribute values on offset 14. Each code is (offset << 8) + index. Offset 70 is
 * NAMESPACE_DISPLAYADS times TAG_PAGE_NUMBER, so T_DISPLAYADS_LANDINGPAGE works out to 17920 + 30
 * = 17950. Offset 14 is the namespace times ATTR_PAGE_NUMBER, so attribute codes start at 3584.
 * All members are constants, with no logic between them.
 */
namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    public class CodepageDisplayAds
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        /// <summary>
        /// Matches the DisplayAds entry in CodepageAll only because both hold the literal 14.
        /// </summary>
        public const int NAMESPACE_DISPLAYADS = 14;
        /// <summary>
        /// Each T_DISPLAYADS_ code repeats 70 as a literal, so this constant states the offset but
        /// does not feed it.
        /// </summary>
        public const int TAG_DISPLAYADS_OFFSET = 70;
        /// <summary>
        /// Names and values share offset 14, so AN_DISPLAYADS_TYPE and AV_DISPLAYADS_COMMANDS are
        /// both 3584. The shared names TYPE, ID, CODE, RETRY, MORE and TIMESTAMP take indexes 0 to
        /// 5, as on Contacts and Finance. SPACEID sits at 6 here, which pushes COUNT to 7 where
        /// those pages use 6.
        /// </summary>
        public const int ATTR_DISPLAYADS_OFFSET = 14;
        /// <summary>
        /// Several names occur both as tags and as attributes with unrelated numbers.
        /// T_DISPLAYADS_SPACEID is 17932 while AN_DISPLAYADS_SPACEID is 3590, and the same split
        /// holds for TYPE, ID, PANELID, COUNT and TIMESTAMP. A decoder needs to know which table
        /// applies before it looks up a number.
        /// </summary>
        public const int T_DISPLAYADS_QUERY = (70 << 8) + 0;
        //0x00004600
        public const int T_DISPLAYADS_RESULT = (70 << 8) + 1;
        //0x00004601
        public const int T_DISPLAYADS_COMMANDS = (70 << 8) + 2;
        //0x00004602
        public const int T_DISPLAYADS_COMMAND = (70 << 8) + 3;
        //0x00004603
        public const int T_DISPLAYADS_ERROR = (70 << 8) + 4;
        //0x00004604
        public const int T_DISPLAYADS_COUNT = (70 << 8) + 5;
        //0x00004605
        public const int T_DISPLAYADS_FILTER = (70 << 8) + 6;
        //0x00004606
        public const int T_DISPLAYADS_DEVINFO = (70 << 8) + 7;
        //0x00004607
        public const int T_DISPLAYADS_ADWIDTH = (70 << 8) + 8;
        //0x00004608
        public const int T_DISPLAYADS_ADHEIGHT = (70 << 8) + 9;
        //0x00004609
        public const int T_DISPLAYADS_LIST = (70 << 8) + 10;
        //0x0000460A
        public const int T_DISPLAYADS_REQID = (70 << 8) + 11;
        //0x0000460B
        public const int T_DISPLAYADS_SPACEID = (70 << 8) + 12;
        //0x0000460C
        public const int T_DISPLAYADS_LOCATION = (70 << 8) + 13;
        //0x0000460D
        public const int T_DISPLAYADS_ADDETAILS = (70 << 8) + 14;
        //0x0000460E
        public const int T_DISPLAYADS_IMPSTRING = (70 << 8) + 15;
        //0x0000460F
        public const int T_DISPLAYADS_TEXT = (70 << 8) + 16;
        //0x00004610
        public const int T_DISPLAYADS_URL = (70 << 8) + 17;
        //0x00004611
        public const int T_DISPLAYADS_TYPE = (70 << 8) + 18;
        //0x00004612
        public const int T_DISPLAYADS_IMAGEURL = (70 << 8) + 19;
        //0x00004613
        public const int T_DISPLAYADS_ID = (70 << 8) + 20;
        //0x00004614
        public const int T_DISPLAYADS_IMPINFO = (70 << 8) + 21;
        //0x00004615
        public const int T_DISPLAYADS_CLICKINFO = (70 << 8) + 22;
        //0x00004616
        public const int T_DISPLAYADS_ADSTATS = (70 << 8) + 23;
        //0x00004617
        public const int T_DISPLAYADS_TIMESTAMP = (70 << 8) + 24;
        //0x00004618
        public const int T_DISPLAYADS_ADS = (70 << 8) + 25;
        //0x00004619
        public const int T_DISPLAYADS_EXPIRATION = (70 << 8) + 26;
        //0x0000461A
        public const int T_DISPLAYADS_IMGBINARY = (70 << 8) + 27;
        //0x0000461B
        public const int T_DISPLAYADS_PANELID = (70 << 8) + 28;
        //0x0000461C
        public const int T_DISPLAYADS_LPID = (70 << 8) + 29;
        //0x0000461D
        public const int T_DISPLAYADS_LANDINGPAGE = (70 << 8) + 30;
        //0x0000461E
        public const int AN_DISPLAYADS_TYPE = (14 << 8) + 0;
        //0x00000E00
        public const int AN_DISPLAYADS_ID = (14 << 8) + 1;
        //0x00000E01
        public const int AN_DISPLAYADS_CODE = (14 << 8) + 2;
        //0x00000E02
        public const int AN_DISPLAYADS_RETRY = (14 << 8) + 3;
        //0x00000E03
        public const int AN_DISPLAYADS_MORE = (14 << 8) + 4;
        //0x00000E04
        public const int AN_DISPLAYADS_TIMESTAMP = (14 << 8) + 5;
        //0x00000E05
        public const int AN_DISPLAYADS_SPACEID = (14 << 8) + 6;
        //0x00000E06
        public const int AN_DISPLAYADS_COUNT = (14 << 8) + 7;
        //0x00000E07
        public const int AN_DISPLAYADS_TOTAL = (14 << 8) + 8;
        //0x00000E08
        public const int AN_DISPLAYADS_ADROTATIONPERIOD = (14 << 8) + 9;
        //0x00000E09
        public const int AN_DISPLAYADS_ADNEXTFETCHPERIOD = (14 << 8) + 10;
        //0x00000E0A
        public const int AN_DISPLAYADS_ALTTEXT = (14 << 8) + 11;
        //0x00000E0B
        public const int AN_DISPLAYADS_MINDEVICEWIDTH = (14 << 8) + 12;
        //0x00000E0C
        public const int AN_DISPLAYADS_HEIGHT = (14 << 8) + 13;
        //0x00000E0D
        public const int AN_DISPLAYADS_WIDTH = (14 << 8) + 14;
        //0x00000E0E
        public const int AN_DISPLAYADS_PANELID = (14 << 8) + 15;
        //0x00000E0F
        public const int AN_DISPLAYADS_SUPPORTS_ANIMS = (14 << 8) + 16;
        //0x00000E10
        public const int AV_DISPLAYADS_COMMANDS = (14 << 8) + 0;
        //0x00000E00
        public const int AV_DISPLAYADS_PERMANENT = (14 << 8) + 1;
        //0x00000E01
        public const int AV_DISPLAYADS_TEMPORARY = (14 << 8) + 2;
        //0x00000E02
        public const int AV_DISPLAYADS_USAGE = (14 << 8) + 3;
        //0x00000E03
        public const int AV_DISPLAYADS_REFRESH = (14 << 8) + 4;
        //0x00000E04
        public const int AV_DISPLAYADS_DISPLAYADS = (14 << 8) + 5;
        //0x00000E05
        public const int AV_DISPLAYADS_GET_BATCH_ADS = (14 << 8) + 6;
        //0x00000E06
        public const int AV_DISPLAYADS_REPORT_BATCH_ADCOUNTS = (14 << 8) + 7;
        //0x00000E07
        public const int AV_DISPLAYADS_EVENT_IMPRESSION = (14 << 8) + 8;
        //0x00000E08
        public const int AV_DISPLAYADS_EVENT_LANDING_PAGE_VIEW = (14 << 8) + 9;
        //0x00000E09
        public const int AV_DISPLAYADS_EVENT_WAP_CLICK_THROUGH = (14 << 8) + 10;
        //0x00000E0A
        public const int AV_DISPLAYADS_EVENT_CALL_CLICK_THROUGH = (14 << 8) + 11;
        //0x00000E0B
        public const int AV_DISPLAYADS_EVENT_EMAIL_CLICK_THROUGH = (14 << 8) + 12;
        //0x00000E0C
        public const int AV_DISPLAYADS_EVENT_SMS_CLICK_THROUGH = (14 << 8) + 13;
        //0x00000E0D
        public const int AV_DISPLAYADS_SUBMIT_URL = (14 << 8) + 14;
        //0x00000E0E
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageDisplayAds
} //End of namespace com.yahoo.go.app.protocol
