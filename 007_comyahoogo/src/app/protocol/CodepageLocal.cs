/*
 * Holds the fixed strings and numbers of the "local" codepage: a namespace name and encoding, page
 * numbers and offsets, and three runs of integer codes prefixed T_, AN_ and AV_. Nothing is
 * computed at run time. Each code is a literal, yet each run follows one rule: offset × 256 plus
 * the constant's position in the run, with no gaps. The T_ run is based on TAG_LOCAL_OFFSET, and
 * both the AN_ and AV_ runs are based on ATTR_LOCAL_OFFSET, so those two runs reuse the same
 * numbers. A new code has to be numbered by hand to keep this pattern.
 */
using javaNet.lang;

namespace com.yahoo.go.app.protocol{

	public class CodepageLocal
	{

	    internal const int MBOOSTER_MAX_INSTANCES = 0;

		/// <summary>
		/// The namespace as text, kept beside NAMESPACE_LOCAL, the number that both offsets below
		/// are multiples of.
		/// </summary>
		public const string NAMESPACE = "local";
	    public const string ENCODING = "UTF-8";
	    /// <summary>
	    /// Both page numbers are the same in every codepage class shown, 5 and 1. Each offset is
	    /// NAMESPACE_LOCAL times one of them: 7 × 5 = 35 and 7 × 1 = 7. Changing a page number or
	    /// the namespace number therefore means rewriting every offset and every literal code by
	    /// hand.
	    /// </summary>
	    public const int TAG_PAGE_NUMBER = 5;
	    public const int ATTR_PAGE_NUMBER = 1;
	    public const int NAMESPACE_LOCAL = 7;
	    public const int TAG_LOCAL_OFFSET = 35;
	    public const int ATTR_LOCAL_OFFSET = 7;
	    /// <summary>
	    /// Codes in this run start at TAG_LOCAL_OFFSET × 256 = 35 × 256 = 8960 and rise by one per
	    /// constant, so T_LOCAL_ITEM at position 8 is 8968. QUERY through FILTER hold positions 0
	    /// to 6 here and in the mail, message and news2 pages alike.
	    /// </summary>
	    public const int T_LOCAL_QUERY = 8960;
	    public const int T_LOCAL_RESULT = 8961;
	    public const int T_LOCAL_COMMANDS = 8962;
	    public const int T_LOCAL_COMMAND = 8963;
	    public const int T_LOCAL_ERROR = 8964;
	    public const int T_LOCAL_COUNT = 8965;
	    public const int T_LOCAL_FILTER = 8966;
	    public const int T_LOCAL_CAT_ID = 8967;
	    public const int T_LOCAL_ITEM = 8968;
	    public const int T_LOCAL_QUALITY = 8969;
	    public const int T_LOCAL_NAME = 8970;
	    public const int T_LOCAL_LOCATION = 8971;
	    public const int T_LOCAL_COUNTRY = 8972;
	    public const int T_LOCAL_CSZ = 8973;
	    public const int T_LOCAL_STREET = 8974;
	    public const int T_LOCAL_LAT = 8975;
	    public const int T_LOCAL_LON = 8976;
	    public const int T_LOCAL_SEARCH = 8977;
	    public const int T_LOCAL_CATEGORIES = 8978;
	    public const int T_LOCAL_RADIUS = 8979;
	    public const int T_LOCAL_DESCRIPTION = 8980;
	    public const int T_LOCAL_STARTINDEX = 8981;
	    public const int T_LOCAL_CITY = 8982;
	    public const int T_LOCAL_STATE = 8983;
	    public const int T_LOCAL_ZIP = 8984;
	    public const int T_LOCAL_POI = 8985;
	    public const int T_LOCAL_TITLE = 8986;
	    public const int T_LOCAL_DISTANCE = 8987;
	    public const int T_LOCAL_CROSSSTREET = 8988;
	    public const int T_LOCAL_RATING = 8989;
	    public const int T_LOCAL_LIST = 8990;
	    public const int T_LOCAL_PHONE = 8991;
	    public const int T_LOCAL_DIRECTIONVECTOR = 8992;
	    public const int T_LOCAL_CODE = 8993;
	    public const int T_LOCAL_MAG = 8994;
	    public const int T_LOCAL_TIME = 8995;
	    public const int T_LOCAL_REALBOUND = 8996;
	    public const int T_LOCAL_DIRECTIONS = 8997;
	    public const int T_LOCAL_ROADSEGMENT = 8998;
	    public const int T_LOCAL_TPOINTS = 8999;
	    public const int T_LOCAL_TBOUNDS = 9000;
	    public const int T_LOCAL_TURNVIEW = 9001;
	    public const int T_LOCAL_TURNPOINT = 9002;
	    public const int T_LOCAL_ADDRESS = 9003;
	    public const int T_LOCAL_POINT = 9004;
	    public const int T_LOCAL_TILE = 9005;
	    public const int T_LOCAL_CONTINUE = 9006;
	    public const int T_LOCAL_TYPE = 9007;
	    public const int T_LOCAL_TRAFFIC = 9008;
	    public const int T_LOCAL_DIR = 9009;
	    public const int T_LOCAL_SEVERITY = 9010;
	    public const int T_LOCAL_REPORTTIME = 9011;
	    public const int T_LOCAL_ENDTIME = 9012;
	    public const int T_LOCAL_SOURCE = 9013;
	    public const int T_LOCAL_LANGUAGE = 9014;
	    public const int T_LOCAL_WOEID = 9015;
	    public const int T_LOCAL_LOCKEY = 9016;
	    public const int T_LOCAL_DATA = 9017;
	    /// <summary>
	    /// The last tag is at position 58 (9018 − 8960), so a new one takes 9019. The run stays
	    /// within 8960 to 9215 only while it has at most 256 entries, because 36 × 256 = 9216.
	    /// </summary>
	    public const int T_LOCAL_CELL = 9018;
	    /// <summary>
	    /// Codes here start at ATTR_LOCAL_OFFSET × 256 = 7 × 256 = 1792, and TYPE, ID, CODE, RETRY,
	    /// MORE and TIMESTAMP take positions 0 to 5, as in every page shown.
	    /// </summary>
	    public const int AN_LOCAL_TYPE = 1792;
	    public const int AN_LOCAL_ID = 1793;
	    public const int AN_LOCAL_CODE = 1794;
	    public const int AN_LOCAL_RETRY = 1795;
	    public const int AN_LOCAL_MORE = 1796;
	    public const int AN_LOCAL_TIMESTAMP = 1797;
	    public const int AN_LOCAL_COUNT = 1798;
	    public const int AN_LOCAL_TOTAL = 1799;
	    public const int AN_LOCAL_NAME = 1800;
	    public const int AN_LOCAL_INLINE = 1801;
	    public const int AN_LOCAL_SIZE = 1802;
	    public const int AN_LOCAL_MINLAT = 1803;
	    public const int AN_LOCAL_MINLON = 1804;
	    public const int AN_LOCAL_MAXLAT = 1805;
	    public const int AN_LOCAL_MAXLON = 1806;
	    public const int AN_LOCAL_TURNTYPE = 1807;
	    public const int AN_LOCAL_DISPLAY = 1808;
	    public const int AN_LOCAL_AVG = 1809;
	    public const int AN_LOCAL_TOTALREVIEWS = 1810;
	    public const int AN_LOCAL_REVIEWER = 1811;
	    public const int AN_LOCAL_REVIEWDATE = 1812;
	    public const int AN_LOCAL_COL = 1813;
	    public const int AN_LOCAL_ROW = 1814;
	    public const int AN_LOCAL_NCOLS = 1815;
	    public const int AN_LOCAL_NROWS = 1816;
	    public const int AN_LOCAL_SCREEN_W = 1817;
	    public const int AN_LOCAL_SCREEN_H = 1818;
	    public const int AN_LOCAL_NUM_TILES = 1819;
	    public const int AN_LOCAL_SEQ = 1820;
	    public const int AN_LOCAL_X = 1821;
	    public const int AN_LOCAL_Y = 1822;
	    public const int AN_LOCAL_VERSION = 1823;
	    public const int AN_LOCAL_UNITS = 1824;
	    public const int AN_LOCAL_CELLID = 1825;
	    public const int AN_LOCAL_LAC = 1826;
	    public const int AN_LOCAL_MNC = 1827;
	    public const int AN_LOCAL_MCC = 1828;
	    public const int AN_LOCAL_CLTYPE = 1829;
	    public const int AN_LOCAL_INTL = 1830;
	    public const int AN_LOCAL_LATITUDE = 1831;
	    public const int AN_LOCAL_LONGITUDE = 1832;
	    public const int AN_LOCAL_ALTITUDE = 1833;
	    public const int AN_LOCAL_HORIZONTALACCURACY = 1834;
	    public const int AN_LOCAL_VERTICALACCURACY = 1835;
	    public const int AN_LOCAL_QUALITY = 1836;
	    public const int AN_LOCAL_SPEED = 1837;
	    public const int AN_LOCAL_CATEGORY = 1838;
	    public const int AN_LOCAL_OFFSET = 1839;
	    /// <summary>
	    /// This run restarts at 1792, so its numbers equal the AN_LOCAL_ ones: AV_LOCAL_COMMANDS
	    /// and AN_LOCAL_TYPE are both 1792. A number alone does not say which run it belongs to;
	    /// where it is used must decide. COMMANDS through REFRESH fill positions 0 to 4 in each
	    /// page.
	    /// </summary>
	    public const int AV_LOCAL_COMMANDS = 1792;
	    public const int AV_LOCAL_PERMANENT = 1793;
	    public const int AV_LOCAL_TEMPORARY = 1794;
	    public const int AV_LOCAL_USAGE = 1795;
	    public const int AV_LOCAL_REFRESH = 1796;
	    public const int AV_LOCAL_GETCATEGORIES = 1797;
	    public const int AV_LOCAL_GETGEOCORDS = 1798;
	    public const int AV_LOCAL_GETPOI = 1799;
	    public const int AV_LOCAL_GETPOIDETAILS = 1800;
	    public const int AV_LOCAL_GETCOUNTRIES = 1801;
	    public const int AV_LOCAL_GETCITIES = 1802;
	    public const int AV_LOCAL_GETNEIGHBORHOODS = 1803;
	    public const int AV_LOCAL_LOCAL = 1804;
	    public const int AV_LOCAL_GETDRIVINGDIRECNS = 1805;
	    public const int AV_LOCAL_GETREVIEWS = 1806;
	    public const int AV_LOCAL_START = 1807;
	    public const int AV_LOCAL_END = 1808;
	    public const int AV_LOCAL_SETRATING = 1809;
	    public const int AV_LOCAL_SETREVIEW = 1810;
	    public const int AV_LOCAL_ADD_USERLOCATION = 1811;
	    public const int AV_LOCAL_GETSTOREDLOCATIONS = 1812;
	    public const int AV_LOCAL_GETROUTEPOINTS = 1813;
	    public const int AV_LOCAL_GETDRIVINGROUTEPOINTS = 1814;
	    public const int AV_LOCAL_REMOVE_USER_LOCATION = 1815;
	    public const int AV_LOCAL_UPDATE_USER_LOCATION = 1816;
	    public const int AV_LOCAL_NO_ROUTE_POINTS = 1817;
	    public const int AV_LOCAL_GET_ROUTES = 1818;
	    public const int AV_LOCAL_SAVE_ROUTES = 1819;
	    public const int AV_LOCAL_REMOVE_ROUTES = 1820;
	    public const int AV_LOCAL_ZONETAGLOOKUP = 1821;
	    public const int AV_LOCAL_ZONETAGSUBMIT = 1822;
	    public const int AV_LOCAL_GPS = 1823;
	    public const int AV_LOCAL_ENTERED = 1824;
	    public const int AV_LOCAL_SEARCHED = 1825;
	    /// <summary>
	    /// The last value is at position 34, and 1826 is also AN_LOCAL_LAC, an example of the
	    /// overlap between the two runs.
	    /// </summary>
	    public const int AV_LOCAL_VIEWED_ON_MAP = 1826;

		/// <summary>
		/// Typed as the javaNet.lang Boolean rather than bool and set to null by the static
		/// constructor. Any reader therefore gets null, not true or false, and has to allow for
		/// that.
		/// </summary>
		public readonly static Boolean STANDALONE; 
		static CodepageLocal() { STANDALONE = null; }
	}

}
