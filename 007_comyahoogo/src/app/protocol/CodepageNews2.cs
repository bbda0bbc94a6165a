/*
 * Gives the "news2" codepage its namespace, encoding, offsets and three gap-free runs of literal
 * codes. As in the other codepage classes, the T_ run and the shared-number AN_ and AV_ runs are
 * each built as offset × 256 plus position.
 */
using javaNet.lang;

namespace com.yahoo.go.app.protocol{

    public class CodepageNews2
    {
	    internal const int MBOOSTER_MAX_INSTANCES = 0;
		
		public const string NAMESPACE = "news2";
	    public const string ENCODING = "UTF-8";
	    /// <summary>
	    /// The offsets derive from NAMESPACE_NEWS2: 6 × 5 = 30 for tags and 6 × 1 = 6 for
	    /// attributes.
	    /// </summary>
	    public const int TAG_PAGE_NUMBER = 5;
	    public const int ATTR_PAGE_NUMBER = 1;
	    public const int NAMESPACE_NEWS2 = 6;
	    public const int TAG_NEWS2_OFFSET = 30;
	    public const int ATTR_NEWS2_OFFSET = 6;
	    /// <summary>
	    /// Tag codes begin at 30 × 256 = 7680, so T_NEWS2_ITEM at position 17 is 7697.
	    /// </summary>
	    public const int T_NEWS2_QUERY = 7680;
	    public const int T_NEWS2_RESULT = 7681;
	    public const int T_NEWS2_COMMANDS = 7682;
	    public const int T_NEWS2_COMMAND = 7683;
	    public const int T_NEWS2_ERROR = 7684;
	    public const int T_NEWS2_COUNT = 7685;
	    public const int T_NEWS2_FILTER = 7686;
	    public const int T_NEWS2_CATEGORY = 7687;
	    public const int T_NEWS2_CREATEDBEFORE = 7688;
	    public const int T_NEWS2_CREATEDSINCE = 7689;
	    public const int T_NEWS2_DESCRIPTION = 7690;
	    public const int T_NEWS2_FEED = 7691;
	    public const int T_NEWS2_FEEDINDEX = 7692;
	    public const int T_NEWS2_FEEDSPERCATEGORY = 7693;
	    public const int T_NEWS2_ID = 7694;
	    public const int T_NEWS2_IMAGE = 7695;
	    public const int T_NEWS2_INTL = 7696;
	    public const int T_NEWS2_ITEM = 7697;
	    public const int T_NEWS2_ITEMINDEX = 7698;
	    public const int T_NEWS2_ITEMSPERFEED = 7699;
	    public const int T_NEWS2_LINK = 7700;
	    public const int T_NEWS2_LIST = 7701;
	    public const int T_NEWS2_MODIFIEDBEFORE = 7702;
	    public const int T_NEWS2_MODIFIEDSINCE = 7703;
	    public const int T_NEWS2_NAME = 7704;
	    public const int T_NEWS2_PARTS = 7705;
	    public const int T_NEWS2_SORT = 7706;
	    public const int T_NEWS2_SOURCE = 7707;
	    public const int T_NEWS2_START = 7708;
	    public const int T_NEWS2_TIME = 7709;
	    public const int T_NEWS2_TIMESTAMP = 7710;
	    public const int T_NEWS2_TITLE = 7711;
	    public const int T_NEWS2_TYPE = 7712;
	    public const int T_NEWS2_URL = 7713;
	    public const int T_NEWS2_TOPIC = 7714;
	    public const int T_NEWS2_DATA = 7715;
	    public const int T_NEWS2_SUBTITLE = 7716;
	    public const int T_NEWS2_STATUS = 7717;
	    public const int T_NEWS2_NEXT = 7718;
	    public const int T_NEWS2_PREVIOUS = 7719;
	    public const int T_NEWS2_EXPIRES = 7720;
	    /// <summary>
	    /// The last tag is at position 41 (7721 − 7680), and a new tag would take 7722.
	    /// </summary>
	    public const int T_NEWS2_END = 7721;
	    /// <summary>
	    /// Codes begin at 6 × 256 = 1536 and run for 23 values up to 1558.
	    /// </summary>
	    public const int AN_NEWS2_TYPE = 1536;
	    public const int AN_NEWS2_ID = 1537;
	    public const int AN_NEWS2_CODE = 1538;
	    public const int AN_NEWS2_RETRY = 1539;
	    public const int AN_NEWS2_MORE = 1540;
	    public const int AN_NEWS2_TIMESTAMP = 1541;
	    public const int AN_NEWS2_BINARY = 1542;
	    public const int AN_NEWS2_COUNT = 1543;
	    public const int AN_NEWS2_GUID = 1544;
	    public const int AN_NEWS2_LENGTH = 1545;
	    public const int AN_NEWS2_LONGDEC = 1546;
	    public const int AN_NEWS2_NAME = 1547;
	    public const int AN_NEWS2_SRC = 1548;
	    public const int AN_NEWS2_TOTAL = 1549;
	    public const int AN_NEWS2_HINT = 1550;
	    public const int AN_NEWS2_SIGNATURE = 1551;
	    public const int AN_NEWS2_WIDTH = 1552;
	    public const int AN_NEWS2_HEIGHT = 1553;
	    public const int AN_NEWS2_URL = 1554;
	    public const int AN_NEWS2_INLINE = 1555;
	    public const int AN_NEWS2_CROPX = 1556;
	    public const int AN_NEWS2_CROPY = 1557;
	    public const int AN_NEWS2_START = 1558;
	    /// <summary>
	    /// This run restarts at 1536, so each value equals an AN_NEWS2_ number; for example,
	    /// AV_NEWS2_UPDATETOPICS and AN_NEWS2_SIGNATURE are both 1551. Context, not the number,
	    /// decides which run applies.
	    /// </summary>
	    public const int AV_NEWS2_COMMANDS = 1536;
	    public const int AV_NEWS2_PERMANENT = 1537;
	    public const int AV_NEWS2_TEMPORARY = 1538;
	    public const int AV_NEWS2_USAGE = 1539;
	    public const int AV_NEWS2_REFRESH = 1540;
	    public const int AV_NEWS2_LISTCATEGORIES = 1541;
	    public const int AV_NEWS2_LISTFEEDS = 1542;
	    public const int AV_NEWS2_LISTITEMS = 1543;
	    public const int AV_NEWS2_NEWS2 = 1544;
	    public const int AV_NEWS2_ADDFEEDS = 1545;
	    public const int AV_NEWS2_REMOVEFEEDS = 1546;
	    public const int AV_NEWS2_UPDATEFEEDS = 1547;
	    public const int AV_NEWS2_LISTTOPICS = 1548;
	    public const int AV_NEWS2_ADDTOPICS = 1549;
	    public const int AV_NEWS2_REMOVETOPICS = 1550;
	    public const int AV_NEWS2_UPDATETOPICS = 1551;

		/// <summary>
		/// Left null by the static constructor although typed as javaNet.lang Boolean, so code
		/// reading it must allow for a null value.
		/// </summary>
		public readonly static Boolean STANDALONE; 
		static CodepageNews2() { STANDALONE = null; }
	}
}
