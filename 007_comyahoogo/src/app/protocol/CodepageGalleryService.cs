/*
 * Defines the GalleryService page of integer codes: 34 tags on offset 90, and 13 attribute names
 * and 11 attribute values on offset 18. Each code is (offset << 8) + index. Its namespace, 18, is
 * the highest listed in CodepageAll, so these are the largest offsets shown.
 * T_GALLERYSERVICE_DETAILS is 23040 + 33 = 23073, far inside the int range. All members are
 * compile-time constants with no logic.
 */
namespace com.yahoo.go.app.protocol
{
    using System;
    using javaNet.lang;
    using System = global::System;
    public class CodepageGalleryService
    {
        internal const int MBOOSTER_MAX_INSTANCES = 0;
        public const string NAMESPACE = null;
        public const string ENCODING = "UTF-8";
        public const int TAG_PAGE_NUMBER = 5;
        public const int ATTR_PAGE_NUMBER = 1;
        /// <summary>
        /// A literal repeat of CodepageAll.NAMESPACE_GALLERYSERVICE; the two are equal only while
        /// both say 18.
        /// </summary>
        public const int NAMESPACE_GALLERYSERVICE = 18;
        /// <summary>
        /// 90 is 18 times TAG_PAGE_NUMBER, matching the pattern on the other service pages. The T_
        /// lines repeat 90 instead of using this constant, so changing it alone leaves them
        /// unchanged.
        /// </summary>
        public const int TAG_GALLERYSERVICE_OFFSET = 90;
        /// <summary>
        /// AN_ and AV_ share offset 18 and collide by index. AN_GALLERYSERVICE_DETAILS and
        /// AV_GALLERYSERVICE_SETCAROUSELFLAG are both 4618, and AN_GALLERYSERVICE_DEFAULT and
        /// AV_GALLERYSERVICE_SUBSCRIBE are both 4614.
        /// </summary>
        public const int ATTR_GALLERYSERVICE_OFFSET = 18;
        /// <summary>
        /// QUERY to FILTER take indexes 0 to 6, as on every service page shown. The shared
        /// attribute names TYPE to TIMESTAMP take 0 to 5, but COUNT is attribute 7 here because
        /// DEFAULT holds 6. DETAILS is both tag 23073 and attribute name 4618, so the same name
        /// gives a different number in each table.
        /// </summary>
        public const int T_GALLERYSERVICE_QUERY = (90 << 8) + 0;
        //0x00005A00
        public const int T_GALLERYSERVICE_RESULT = (90 << 8) + 1;
        //0x00005A01
        public const int T_GALLERYSERVICE_COMMANDS = (90 << 8) + 2;
        //0x00005A02
        public const int T_GALLERYSERVICE_COMMAND = (90 << 8) + 3;
        //0x00005A03
        public const int T_GALLERYSERVICE_ERROR = (90 << 8) + 4;
        //0x00005A04
        public const int T_GALLERYSERVICE_COUNT = (90 << 8) + 5;
        //0x00005A05
        public const int T_GALLERYSERVICE_FILTER = (90 << 8) + 6;
        //0x00005A06
        public const int T_GALLERYSERVICE_LIST = (90 << 8) + 7;
        //0x00005A07
        public const int T_GALLERYSERVICE_WIDGET = (90 << 8) + 8;
        //0x00005A08
        public const int T_GALLERYSERVICE_ID = (90 << 8) + 9;
        //0x00005A09
        public const int T_GALLERYSERVICE_YUID = (90 << 8) + 10;
        //0x00005A0A
        public const int T_GALLERYSERVICE_TYPE = (90 << 8) + 11;
        //0x00005A0B
        public const int T_GALLERYSERVICE_LOCATION = (90 << 8) + 12;
        //0x00005A0C
        public const int T_GALLERYSERVICE_VERSION = (90 << 8) + 13;
        //0x00005A0D
        public const int T_GALLERYSERVICE_TITLE = (90 << 8) + 14;
        //0x00005A0E
        public const int T_GALLERYSERVICE_AUTHOR = (90 << 8) + 15;
        //0x00005A0F
        public const int T_GALLERYSERVICE_PUBLISHER = (90 << 8) + 16;
        //0x00005A10
        public const int T_GALLERYSERVICE_CATEGORY = (90 << 8) + 17;
        //0x00005A11
        public const int T_GALLERYSERVICE_TAGS = (90 << 8) + 18;
        //0x00005A12
        public const int T_GALLERYSERVICE_PLATFORM = (90 << 8) + 19;
        //0x00005A13
        public const int T_GALLERYSERVICE_PARTNER = (90 << 8) + 20;
        //0x00005A14
        public const int T_GALLERYSERVICE_REGION = (90 << 8) + 21;
        //0x00005A15
        public const int T_GALLERYSERVICE_DESCRIPTION = (90 << 8) + 22;
        //0x00005A16
        public const int T_GALLERYSERVICE_ICON = (90 << 8) + 23;
        //0x00005A17
        public const int T_GALLERYSERVICE_LOGO = (90 << 8) + 24;
        //0x00005A18
        public const int T_GALLERYSERVICE_BUBBLE = (90 << 8) + 25;
        //0x00005A19
        public const int T_GALLERYSERVICE_ENTRYPOINTS = (90 << 8) + 26;
        //0x00005A1A
        public const int T_GALLERYSERVICE_LABEL = (90 << 8) + 27;
        //0x00005A1B
        public const int T_GALLERYSERVICE_ISSUBSCRIBED = (90 << 8) + 28;
        //0x00005A1C
        public const int T_GALLERYSERVICE_ONCAROUSEL = (90 << 8) + 29;
        //0x00005A1D
        public const int T_GALLERYSERVICE_ITEM = (90 << 8) + 30;
        //0x00005A1E
        public const int T_GALLERYSERVICE_SNIPPET = (90 << 8) + 31;
        //0x00005A1F
        public const int T_GALLERYSERVICE_FEED = (90 << 8) + 32;
        //0x00005A20
        public const int T_GALLERYSERVICE_DETAILS = (90 << 8) + 33;
        //0x00005A21
        public const int AN_GALLERYSERVICE_TYPE = (18 << 8) + 0;
        //0x00001200
        public const int AN_GALLERYSERVICE_ID = (18 << 8) + 1;
        //0x00001201
        public const int AN_GALLERYSERVICE_CODE = (18 << 8) + 2;
        //0x00001202
        public const int AN_GALLERYSERVICE_RETRY = (18 << 8) + 3;
        //0x00001203
        public const int AN_GALLERYSERVICE_MORE = (18 << 8) + 4;
        //0x00001204
        public const int AN_GALLERYSERVICE_TIMESTAMP = (18 << 8) + 5;
        //0x00001205
        public const int AN_GALLERYSERVICE_DEFAULT = (18 << 8) + 6;
        //0x00001206
        public const int AN_GALLERYSERVICE_COUNT = (18 << 8) + 7;
        //0x00001207
        public const int AN_GALLERYSERVICE_TOTAL = (18 << 8) + 8;
        //0x00001208
        public const int AN_GALLERYSERVICE_START = (18 << 8) + 9;
        //0x00001209
        public const int AN_GALLERYSERVICE_DETAILS = (18 << 8) + 10;
        //0x0000120A
        public const int AN_GALLERYSERVICE_FULLSIZE = (18 << 8) + 11;
        //0x0000120B
        public const int AN_GALLERYSERVICE_SIG = (18 << 8) + 12;
        //0x0000120C
        public const int AV_GALLERYSERVICE_COMMANDS = (18 << 8) + 0;
        //0x00001200
        public const int AV_GALLERYSERVICE_PERMANENT = (18 << 8) + 1;
        //0x00001201
        public const int AV_GALLERYSERVICE_TEMPORARY = (18 << 8) + 2;
        //0x00001202
        public const int AV_GALLERYSERVICE_USAGE = (18 << 8) + 3;
        //0x00001203
        public const int AV_GALLERYSERVICE_REFRESH = (18 << 8) + 4;
        //0x00001204
        public const int AV_GALLERYSERVICE_GALLERYSERVICE = (18 << 8) + 5;
        //0x00001205
        public const int AV_GALLERYSERVICE_SUBSCRIBE = (18 << 8) + 6;
        //0x00001206
        public const int AV_GALLERYSERVICE_UNSUBSCRIBE = (18 << 8) + 7;
        //0x00001207
        public const int AV_GALLERYSERVICE_GETALL = (18 << 8) + 8;
        //0x00001208
        public const int AV_GALLERYSERVICE_GETSUBSCRIPTIONS = (18 << 8) + 9;
        //0x00001209
        public const int AV_GALLERYSERVICE_SETCAROUSELFLAG = (18 << 8) + 10;
        //0x0000120A
        public static readonly javaNet.lang.Boolean STANDALONE = null;
    } //End of class CodepageGalleryService
} //End of namespace com.yahoo.go.app.protocol
