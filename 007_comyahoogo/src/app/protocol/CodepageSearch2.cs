/*
 * Supplies the numeric codes for the SEARCH2 page: tag codes, attribute-name codes and
 * attribute-value codes, each a base shifted left eight bits plus an index. The tag list spans two
 * bases. Indexes 0 to 58 sit on TAG_SEARCH2_OFFSET (40), and from T_SEARCH2_ADS the list restarts
 * at index 0 on base 41. Attribute names and values both sit on ATTR_SEARCH2_OFFSET (8), so the
 * same number stands for different things in the two sets. Apart from the STANDALONE field, all
 * members are compile-time constants, so nothing needs setting up and there is no call order.
 */
using System;

namespace com.yahoo.go.app.protocol {

public class CodepageSearch2 	{ 
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	
	/// <summary>
	/// The text name includes the digit 2; NAMESPACE_SEARCH2 holds the page number 8.
	/// </summary>
	public const System.String NAMESPACE             = "SEARCH2";
	
	public const System.String ENCODING              = "UTF-8";
	
	public const int            TAG_PAGE_NUMBER       = 5;
	
	public const int            ATTR_PAGE_NUMBER      = 1;
	
	public const int            NAMESPACE_SEARCH2     = 8;
	
	/// <summary>
	/// 40 equals NAMESPACE_SEARCH2 × TAG_PAGE_NUMBER (8 × 5), written as a literal. The second tag
	/// block below is built from this value plus 1, so changing it moves both blocks.
	/// </summary>
	public const int            TAG_SEARCH2_OFFSET    = 40;
	
	/// <summary>
	/// 8 equals 8 × ATTR_PAGE_NUMBER, giving the attribute base 8 × 256 = 2048.
	/// </summary>
	public const int            ATTR_SEARCH2_OFFSET   = 8;
	
	/// <summary>
	/// The first tag is 40 × 256 = 10240, and tags down to ONESEARCH add indexes 0 to 58 to it.
	/// </summary>
	public const int            T_SEARCH2_QUERY      = (TAG_SEARCH2_OFFSET << 8);
	
	public const int            T_SEARCH2_RESULT     = ((TAG_SEARCH2_OFFSET << 8) + 1);
	
	public const int            T_SEARCH2_COMMANDS   = ((TAG_SEARCH2_OFFSET << 8) + 2);
	
	public const int            T_SEARCH2_COMMAND    = ((TAG_SEARCH2_OFFSET << 8) + 3);
	
	public const int            T_SEARCH2_ERROR      = ((TAG_SEARCH2_OFFSET << 8) + 4);
	
	public const int            T_SEARCH2_COUNT      = ((TAG_SEARCH2_OFFSET << 8) + 5);
	
	public const int            T_SEARCH2_FILTER     = ((TAG_SEARCH2_OFFSET << 8) + 6);
	
	public const int            T_SEARCH2_LIST       = ((TAG_SEARCH2_OFFSET << 8) + 7);
	
	public const int            T_SEARCH2_ITEM       = ((TAG_SEARCH2_OFFSET << 8) + 8);
	
	public const int            T_SEARCH2_PRESENTATION= ((TAG_SEARCH2_OFFSET << 8) + 9);
	
	public const int            T_SEARCH2_CONTENT    = ((TAG_SEARCH2_OFFSET << 8) + 10);
	
	public const int            T_SEARCH2_LINKURL    = ((TAG_SEARCH2_OFFSET << 8) + 11);
	
	public const int            T_SEARCH2_REGION     = ((TAG_SEARCH2_OFFSET << 8) + 12);
	
	public const int            T_SEARCH2_PHRASE     = ((TAG_SEARCH2_OFFSET << 8) + 13);
	
	/// <summary>
	/// T_SEARCH2_OFFSET is the tag code 10254 (index 14). Despite the similar name, it is unrelated
	/// to the base value TAG_SEARCH2_OFFSET (40).
	/// </summary>
	public const int            T_SEARCH2_OFFSET     = ((TAG_SEARCH2_OFFSET << 8) + 14);
	
	public const int            T_SEARCH2_PARTS      = ((TAG_SEARCH2_OFFSET << 8) + 15);
	
	public const int            T_SEARCH2_IMAGE      = ((TAG_SEARCH2_OFFSET << 8) + 16);
	
	public const int            T_SEARCH2_ADULT      = ((TAG_SEARCH2_OFFSET << 8) + 17);
	
	public const int            T_SEARCH2_DISPURL    = ((TAG_SEARCH2_OFFSET << 8) + 18);
	
	public const int            T_SEARCH2_CATEGORY   = ((TAG_SEARCH2_OFFSET << 8) + 19);
	
	public const int            T_SEARCH2_REFERENCE  = ((TAG_SEARCH2_OFFSET << 8) + 20);
	
	public const int            T_SEARCH2_KEY        = ((TAG_SEARCH2_OFFSET << 8) + 21);
	
	public const int            T_SEARCH2_TEXT       = ((TAG_SEARCH2_OFFSET << 8) + 22);
	
	public const int            T_SEARCH2_URL        = ((TAG_SEARCH2_OFFSET << 8) + 23);
	
	public const int            T_SEARCH2_PHONE      = ((TAG_SEARCH2_OFFSET << 8) + 24);
	
	public const int            T_SEARCH2_SMS        = ((TAG_SEARCH2_OFFSET << 8) + 25);
	
	/// <summary>
	/// COUNT_TOTAL (10266) and OFFSET_TOTAL (10267) pair with COUNT (10245) and OFFSET (10254) only
	/// by name; their indexes are nowhere near each other.
	/// </summary>
	public const int            T_SEARCH2_COUNT_TOTAL= ((TAG_SEARCH2_OFFSET << 8) + 26);
	
	public const int            T_SEARCH2_OFFSET_TOTAL= ((TAG_SEARCH2_OFFSET << 8) + 27);
	
	public const int            T_SEARCH2_CONTEXT    = ((TAG_SEARCH2_OFFSET << 8) + 28);
	
	public const int            T_SEARCH2_TIME       = ((TAG_SEARCH2_OFFSET << 8) + 29);
	
	public const int            T_SEARCH2_ADDRESS    = ((TAG_SEARCH2_OFFSET << 8) + 30);
	
	public const int            T_SEARCH2_STREET     = ((TAG_SEARCH2_OFFSET << 8) + 31);
	
	public const int            T_SEARCH2_CITY       = ((TAG_SEARCH2_OFFSET << 8) + 32);
	
	public const int            T_SEARCH2_STATE      = ((TAG_SEARCH2_OFFSET << 8) + 33);
	
	public const int            T_SEARCH2_COUNTRY    = ((TAG_SEARCH2_OFFSET << 8) + 34);
	
	public const int            T_SEARCH2_LAT        = ((TAG_SEARCH2_OFFSET << 8) + 35);
	
	public const int            T_SEARCH2_LON        = ((TAG_SEARCH2_OFFSET << 8) + 36);
	
	public const int            T_SEARCH2_LINK       = ((TAG_SEARCH2_OFFSET << 8) + 37);
	
	public const int            T_SEARCH2_TYPE       = ((TAG_SEARCH2_OFFSET << 8) + 38);
	
	public const int            T_SEARCH2_ZIP        = ((TAG_SEARCH2_OFFSET << 8) + 39);
	
	/// <summary>
	/// IMAGE_AND_TEXT takes index 40, 10240 + 40 = 10280, and is unrelated to IMAGE at index 16
	/// (10256).
	/// </summary>
	public const int            T_SEARCH2_IMAGE_AND_TEXT = ((TAG_SEARCH2_OFFSET << 8) + 40);
	
	public const int            T_SEARCH2_RATING     = ((TAG_SEARCH2_OFFSET << 8) + 41);
	
	public const int            T_SEARCH2_TITLE      = ((TAG_SEARCH2_OFFSET << 8) + 42);
	
	public const int            T_SEARCH2_GRID       = ((TAG_SEARCH2_OFFSET << 8) + 43);
	
	public const int            T_SEARCH2_CLIENTTYPE = ((TAG_SEARCH2_OFFSET << 8) + 44);
	
	public const int            T_SEARCH2_PAGEID     = ((TAG_SEARCH2_OFFSET << 8) + 45);
	
	public const int            T_SEARCH2_MAP        = ((TAG_SEARCH2_OFFSET << 8) + 46);
	
	public const int            T_SEARCH2_ALT        = ((TAG_SEARCH2_OFFSET << 8) + 47);
	
	public const int            T_SEARCH2_SWITCHER   = ((TAG_SEARCH2_OFFSET << 8) + 48);
	
	public const int            T_SEARCH2_HEADER     = ((TAG_SEARCH2_OFFSET << 8) + 49);
	
	public const int            T_SEARCH2_SUPPRESSDEFAULTCOMMANDS= ((TAG_SEARCH2_OFFSET << 8) + 50);
	
	public const int            T_SEARCH2_MODULE     = ((TAG_SEARCH2_OFFSET << 8) + 51);
	
	public const int            T_SEARCH2_FORM       = ((TAG_SEARCH2_OFFSET << 8) + 52);
	
	public const int            T_SEARCH2_FIELD      = ((TAG_SEARCH2_OFFSET << 8) + 53);
	
	public const int            T_SEARCH2_VALUE      = ((TAG_SEARCH2_OFFSET << 8) + 54);
	
	public const int            T_SEARCH2_FORMVALUES = ((TAG_SEARCH2_OFFSET << 8) + 55);
	
	public const int            T_SEARCH2_PAGE       = ((TAG_SEARCH2_OFFSET << 8) + 56);
	
	public const int            T_SEARCH2_COMPONENTS = ((TAG_SEARCH2_OFFSET << 8) + 57);
	
	/// <summary>
	/// ONESEARCH is the last tag on base 40: index 58, code 10298 (10298 &gt;&gt; 8 = 40, 10298
	/// &amp; 0xFF = 58). Adding tags here must stay below index 256, since 10240 + 256 = 10496 is
	/// already T_SEARCH2_ADS.
	/// </summary>
	public const int            T_SEARCH2_ONESEARCH  = ((TAG_SEARCH2_OFFSET << 8) + 58);
	
	/// <summary>
	/// From here on, tags use base TAG_SEARCH2_OFFSET + 1 = 41, so ADS is 41 × 256 = 10496 and
	/// indexes restart at 0. The parentheses matter: (40 + 1) &lt;&lt; 8 is 10496, while (40
	/// &lt;&lt; 8) + 1 is 10241, which is T_SEARCH2_RESULT.
	/// </summary>
	public const int            T_SEARCH2_ADS        = ((TAG_SEARCH2_OFFSET + 1) << 8);
	
	/// <summary>
	/// Tags in this block decode to high byte 41, not 40. For example, OPTIONS is 10497, and 10497
	/// &gt;&gt; 8 = 41 while 10497 &amp; 0xFF = 1.
	/// </summary>
	public const int            T_SEARCH2_OPTIONS    = (((TAG_SEARCH2_OFFSET + 1) << 8) + 1);
	
	public const int            T_SEARCH2_OPTION     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 2);
	
	public const int            T_SEARCH2_GOTO       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 3);
	
	public const int            T_SEARCH2_PAGINATE   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 4);
	
	public const int            T_SEARCH2_PREVIOUS   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 5);
	
	public const int            T_SEARCH2_MORE       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 6);
	
	public const int            T_SEARCH2_CENTER     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 7);
	
	public const int            T_SEARCH2_MODE       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 8);
	
	public const int            T_SEARCH2_ZOOM       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 9);
	
	public const int            T_SEARCH2_POINTS     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 10);
	
	public const int            T_SEARCH2_POINT      = (((TAG_SEARCH2_OFFSET + 1) << 8) + 11);
	
	public const int            T_SEARCH2_SHOW_MAP   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 12);
	
	public const int            T_SEARCH2_BACK       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 13);
	
	public const int            T_SEARCH2_ORIGIN     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 14);
	
	public const int            T_SEARCH2_DESTINATION= (((TAG_SEARCH2_OFFSET + 1) << 8) + 15);
	
	public const int            T_SEARCH2_EDGE       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 16);
	
	public const int            T_SEARCH2_SHOWTRAFFIC= (((TAG_SEARCH2_OFFSET + 1) << 8) + 17);
	
	public const int            T_SEARCH2_GOTO_REF   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 18);
	
	public const int            T_SEARCH2_SWITCHER_REF = (((TAG_SEARCH2_OFFSET + 1) << 8) + 19);
	
	/// <summary>
	/// T_SEARCH2_WIDGET is the tag 10516, while AV_SEARCH2_WIDGET below is the value 2148; a shared
	/// suffix implies no shared number.
	/// </summary>
	public const int            T_SEARCH2_WIDGET     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 20);
	
	public const int            T_SEARCH2_YAHOO      = (((TAG_SEARCH2_OFFSET + 1) << 8) + 21);
	
	/// <summary>
	/// T_SEARCH2_VIEW is 10518, unrelated to the attribute value AV_SEARCH2_VIEW (2093) or to the
	/// AV_SEARCH2_VIEW_ family.
	/// </summary>
	public const int            T_SEARCH2_VIEW       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 22);
	
	public const int            T_SEARCH2_SUBCAT     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 23);
	
	public const int            T_SEARCH2_CATLABEL   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 24);
	
	public const int            T_SEARCH2_SEARCHLABEL= (((TAG_SEARCH2_OFFSET + 1) << 8) + 25);
	
	/// <summary>
	/// T_SEARCH2_LOCATION is 10522, whereas AV_SEARCH2_LOCATION is 2155.
	/// </summary>
	public const int            T_SEARCH2_LOCATION   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 26);
	
	public const int            T_SEARCH2_CSZ        = (((TAG_SEARCH2_OFFSET + 1) << 8) + 27);
	
	public const int            T_SEARCH2_SEARCH     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 28);
	
	public const int            T_SEARCH2_META       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 29);
	
	public const int            T_SEARCH2_SNIPPET    = (((TAG_SEARCH2_OFFSET + 1) << 8) + 30);
	
	public const int            T_SEARCH2_ICON       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 31);
	
	public const int            T_SEARCH2_BANNER_AD  = (((TAG_SEARCH2_OFFSET + 1) << 8) + 32);
	
	public const int            T_SEARCH2_DEVINFO    = (((TAG_SEARCH2_OFFSET + 1) << 8) + 33);
	
	public const int            T_SEARCH2_ADWIDTH    = (((TAG_SEARCH2_OFFSET + 1) << 8) + 34);
	
	public const int            T_SEARCH2_ADHEIGHT   = (((TAG_SEARCH2_OFFSET + 1) << 8) + 35);
	
	public const int            T_SEARCH2_HR         = (((TAG_SEARCH2_OFFSET + 1) << 8) + 36);
	
	/// <summary>
	/// T_SEARCH2_SECTION is 10533; AN_SEARCH2_SECTION is 2099 and AV_SEARCH2_SECTION is 2112, three
	/// different codes for one word.
	/// </summary>
	public const int            T_SEARCH2_SECTION    = (((TAG_SEARCH2_OFFSET + 1) << 8) + 37);
	
	public const int            T_SEARCH2_TABLE      = (((TAG_SEARCH2_OFFSET + 1) << 8) + 38);
	
	public const int            T_SEARCH2_COLUMNS    = (((TAG_SEARCH2_OFFSET + 1) << 8) + 39);
	
	public const int            T_SEARCH2_COLUMN     = (((TAG_SEARCH2_OFFSET + 1) << 8) + 40);
	
	public const int            T_SEARCH2_ROWS       = (((TAG_SEARCH2_OFFSET + 1) << 8) + 41);
	
	/// <summary>
	/// ROW is the last tag, index 42 on base 41, or 10538. The two tag blocks cover 10240 to 10298
	/// and 10496 to 10538, and this class uses no code in between.
	/// </summary>
	public const int            T_SEARCH2_ROW        = (((TAG_SEARCH2_OFFSET + 1) << 8) + 42);
	
	// ------------AOffset 2048---------------------
	public const int            AN_SEARCH2_TYPE        = (ATTR_SEARCH2_OFFSET << 8);
	
	/// <summary>
	/// AN_SEARCH2_ID is 2048 + 1 = 2049. Names and values share base 2048, so, for example,
	/// AN_SEARCH2_URL (2060) equals AV_SEARCH2_FALSE.
	/// </summary>
	public const int            AN_SEARCH2_ID          = ((ATTR_SEARCH2_OFFSET << 8) + 1);
	
	public const int            AN_SEARCH2_CODE        = ((ATTR_SEARCH2_OFFSET << 8) + 2);
	
	public const int            AN_SEARCH2_RETRY       = ((ATTR_SEARCH2_OFFSET << 8) + 3);
	
	public const int            AN_SEARCH2_MORE        = ((ATTR_SEARCH2_OFFSET << 8) + 4);
	
	public const int            AN_SEARCH2_TIMESTAMP   = ((ATTR_SEARCH2_OFFSET << 8) + 5);
	
	/// <summary>
	/// COUNT sits at index 6 here, but at index 9 on the PROFILE and RELATION pages. Only
	/// attribute-name indexes 0 to 5 carry the same names in every codepage class.
	/// </summary>
	public const int            AN_SEARCH2_COUNT       = ((ATTR_SEARCH2_OFFSET << 8) + 6);
	
	public const int            AN_SEARCH2_TOTAL       = ((ATTR_SEARCH2_OFFSET << 8) + 7);
	
	public const int            AN_SEARCH2_SIZE        = ((ATTR_SEARCH2_OFFSET << 8) + 8);
	
	public const int            AN_SEARCH2_WIDTH       = ((ATTR_SEARCH2_OFFSET << 8) + 9);
	
	public const int            AN_SEARCH2_HEIGHT      = ((ATTR_SEARCH2_OFFSET << 8) + 10);
	
	public const int            AN_SEARCH2_COLOR       = ((ATTR_SEARCH2_OFFSET << 8) + 11);
	
	/// <summary>
	/// AN_SEARCH2_URL is 2060, AV_SEARCH2_URL is 2072 and T_SEARCH2_URL is 10263.
	/// </summary>
	public const int            AN_SEARCH2_URL         = ((ATTR_SEARCH2_OFFSET << 8) + 12);
	
	public const int            AN_SEARCH2_CROP        = ((ATTR_SEARCH2_OFFSET << 8) + 13);
	
	public const int            AN_SEARCH2_CAT         = ((ATTR_SEARCH2_OFFSET << 8) + 14);
	
	public const int            AN_SEARCH2_NAME        = ((ATTR_SEARCH2_OFFSET << 8) + 15);
	
	public const int            AN_SEARCH2_MTYPE       = ((ATTR_SEARCH2_OFFSET << 8) + 16);
	
	public const int            AN_SEARCH2_ACTION      = ((ATTR_SEARCH2_OFFSET << 8) + 17);
	
	public const int            AN_SEARCH2_TRANSCODE   = ((ATTR_SEARCH2_OFFSET << 8) + 18);
	
	/// <summary>
	/// ALIGN is the name code 2067, while the values LEFT, RIGHT and CENTER sit at 2061, 2062 and
	/// 2073.
	/// </summary>
	public const int            AN_SEARCH2_ALIGN       = ((ATTR_SEARCH2_OFFSET << 8) + 19);
	
	public const int            AN_SEARCH2_FONT        = ((ATTR_SEARCH2_OFFSET << 8) + 20);
	
	public const int            AN_SEARCH2_BINARY      = ((ATTR_SEARCH2_OFFSET << 8) + 21);
	
	public const int            AN_SEARCH2_RES_TYPE    = ((ATTR_SEARCH2_OFFSET << 8) + 22);

	public const int            AN_SEARCH2_SIGNATURE   = ((ATTR_SEARCH2_OFFSET << 8) + 23);

	public const int            AN_SEARCH2_GUID        = ((ATTR_SEARCH2_OFFSET << 8) + 24);

	public const int            AN_SEARCH2_TEXT        = ((ATTR_SEARCH2_OFFSET << 8) + 25);

	public const int            AN_SEARCH2_LANGUAGE    = ((ATTR_SEARCH2_OFFSET << 8) + 26);

	public const int            AN_SEARCH2_SUBCAT      = ((ATTR_SEARCH2_OFFSET << 8) + 27);

	public const int            AN_SEARCH2_STYLE       = ((ATTR_SEARCH2_OFFSET << 8) + 28);

	public const int            AN_SEARCH2_UNITS       = ((ATTR_SEARCH2_OFFSET << 8) + 29);

	public const int            AN_SEARCH2_TRACKING_ID = ((ATTR_SEARCH2_OFFSET << 8) + 30);

	public const int            AN_SEARCH2_DEPLOY_ID   = ((ATTR_SEARCH2_OFFSET << 8) + 31);

	public const int            AN_SEARCH2_COBRAND_ID  = ((ATTR_SEARCH2_OFFSET << 8) + 32);

	public const int            AN_SEARCH2_ZOOM        = ((ATTR_SEARCH2_OFFSET << 8) + 33);

	public const int            AN_SEARCH2_LATITUDE    = ((ATTR_SEARCH2_OFFSET << 8) + 34);

	public const int            AN_SEARCH2_LONGITUDE   = ((ATTR_SEARCH2_OFFSET << 8) + 35);

	public const int            AN_SEARCH2_CACHE       = ((ATTR_SEARCH2_OFFSET << 8) + 36);

	public const int            AN_SEARCH2_POS         = ((ATTR_SEARCH2_OFFSET << 8) + 37);

	public const int            AN_SEARCH2_BGCOLOR     = ((ATTR_SEARCH2_OFFSET << 8) + 38);

	/// <summary>
	/// AN_SEARCH2_REFRESH is the name code 2087 (index 39), but AV_SEARCH2_REFRESH is the value
	/// code 2052 (index 4), so the two are not interchangeable.
	/// </summary>
	public const int            AN_SEARCH2_REFRESH     = ((ATTR_SEARCH2_OFFSET << 8) + 39);

	public const int            AN_SEARCH2_NEW_SEARCH  = ((ATTR_SEARCH2_OFFSET << 8) + 40);

	public const int            AN_SEARCH2_REFINE_SEARCH= ((ATTR_SEARCH2_OFFSET << 8) + 41);

	public const int            AN_SEARCH2_LABEL       = ((ATTR_SEARCH2_OFFSET << 8) + 42);

	public const int            AN_SEARCH2_VALUE       = ((ATTR_SEARCH2_OFFSET << 8) + 43);

	public const int            AN_SEARCH2_RENDER      = ((ATTR_SEARCH2_OFFSET << 8) + 44);

	public const int            AN_SEARCH2_SHORTEN     = ((ATTR_SEARCH2_OFFSET << 8) + 45);

	public const int            AN_SEARCH2_SELECTED    = ((ATTR_SEARCH2_OFFSET << 8) + 46);

	public const int            AN_SEARCH2_DISPLAY     = ((ATTR_SEARCH2_OFFSET << 8) + 47);

	public const int            AN_SEARCH2_KEY         = ((ATTR_SEARCH2_OFFSET << 8) + 48);

	public const int            AN_SEARCH2_KEYWORDS    = ((ATTR_SEARCH2_OFFSET << 8) + 49);

	public const int            AN_SEARCH2_REF         = ((ATTR_SEARCH2_OFFSET << 8) + 50);

	public const int            AN_SEARCH2_SECTION     = ((ATTR_SEARCH2_OFFSET << 8) + 51);

	public const int            AN_SEARCH2_BASENAME    = ((ATTR_SEARCH2_OFFSET << 8) + 52);

	public const int            AN_SEARCH2_AUTONUMBER  = ((ATTR_SEARCH2_OFFSET << 8) + 53);

	public const int            AN_SEARCH2_COORDFORMAT = ((ATTR_SEARCH2_OFFSET << 8) + 54);

	public const int            AN_SEARCH2_INDEX       = ((ATTR_SEARCH2_OFFSET << 8) + 55);

	public const int            AN_SEARCH2_REFID       = ((ATTR_SEARCH2_OFFSET << 8) + 56);

	public const int            AN_SEARCH2_SCHEME      = ((ATTR_SEARCH2_OFFSET << 8) + 57);

	public const int            AN_SEARCH2_METHOD      = ((ATTR_SEARCH2_OFFSET << 8) + 58);

	public const int            AN_SEARCH2_SOURCE      = ((ATTR_SEARCH2_OFFSET << 8) + 59);

	public const int            AN_SEARCH2_CLASS       = ((ATTR_SEARCH2_OFFSET << 8) + 60);

	public const int            AN_SEARCH2_VALIGN      = ((ATTR_SEARCH2_OFFSET << 8) + 61);

	public const int            AN_SEARCH2_EXTRA       = ((ATTR_SEARCH2_OFFSET << 8) + 62);

	public const int            AN_SEARCH2_RATIO       = ((ATTR_SEARCH2_OFFSET << 8) + 63);

	public const int            AN_SEARCH2_CONTEXT     = ((ATTR_SEARCH2_OFFSET << 8) + 64);

	/// <summary>
	/// SERIALIZATION follows the same formula as its neighbours despite the different spacing:
	/// index 65, 2048 + 65 = 2113.
	/// </summary>
	public const int            AN_SEARCH2_SERIALIZATION=((ATTR_SEARCH2_OFFSET << 8) + 65);

	public const int            AN_SEARCH2_REQUIRED    = ((ATTR_SEARCH2_OFFSET << 8) + 66);

	public const int            AN_SEARCH2_SECURE      = ((ATTR_SEARCH2_OFFSET << 8) + 67);

	public const int            AN_SEARCH2_BIAS        = ((ATTR_SEARCH2_OFFSET << 8) + 68);

	public const int            AN_SEARCH2_NUMERIC_EMPHASIS = ((ATTR_SEARCH2_OFFSET << 8) + 69);
	
	/// <summary>
	/// EMPHASISED, at index 70 (2118), is the last attribute name, so names span 2048 to 2118.
	/// </summary>
	public const int            AN_SEARCH2_EMPHASISED = ((ATTR_SEARCH2_OFFSET << 8) + 70);
	
	
	// ------------AValue 2048---------------------
	public const int            AV_SEARCH2_COMMANDS      = ((ATTR_SEARCH2_OFFSET << 8) + 0);
	
	/// <summary>
	/// PERMANENT is 2049, equal to AN_SEARCH2_ID, because values restart at index 0 of the base
	/// shared with names.
	/// </summary>
	public const int            AV_SEARCH2_PERMANENT     = ((ATTR_SEARCH2_OFFSET << 8) + 1);
	
	public const int            AV_SEARCH2_TEMPORARY     = ((ATTR_SEARCH2_OFFSET << 8) + 2);
	
	public const int            AV_SEARCH2_USAGE         = ((ATTR_SEARCH2_OFFSET << 8) + 3);
	
	public const int            AV_SEARCH2_REFRESH       = ((ATTR_SEARCH2_OFFSET << 8) + 4);
	
	public const int            AV_SEARCH2_HEADING       = ((ATTR_SEARCH2_OFFSET << 8) + 5);
	
	public const int            AV_SEARCH2_ICON          = ((ATTR_SEARCH2_OFFSET << 8) + 6);
	
	public const int            AV_SEARCH2_SCREEN        = ((ATTR_SEARCH2_OFFSET << 8) + 7);
	
	public const int            AV_SEARCH2_TITLE         = ((ATTR_SEARCH2_OFFSET << 8) + 8);
	
	public const int            AV_SEARCH2_SUMMARY       = ((ATTR_SEARCH2_OFFSET << 8) + 9);
	
	public const int            AV_SEARCH2_FETCH         = ((ATTR_SEARCH2_OFFSET << 8) + 10);
	
	/// <summary>
	/// TRUE (2059) and FALSE (2060) are ordinary integer codes, not 1 and 0, and nothing in this
	/// class turns them into a bool.
	/// </summary>
	public const int            AV_SEARCH2_TRUE          = ((ATTR_SEARCH2_OFFSET << 8) + 11);
	
	public const int            AV_SEARCH2_FALSE         = ((ATTR_SEARCH2_OFFSET << 8) + 12);
	
	/// <summary>
	/// LEFT (2061) and RIGHT (2062) are adjacent, but CENTER is 2073, so a range test from LEFT to
	/// RIGHT would leave CENTER out.
	/// </summary>
	public const int            AV_SEARCH2_LEFT          = ((ATTR_SEARCH2_OFFSET << 8) + 13);
	
	public const int            AV_SEARCH2_RIGHT         = ((ATTR_SEARCH2_OFFSET << 8) + 14);
	
	public const int            AV_SEARCH2_BOLD          = ((ATTR_SEARCH2_OFFSET << 8) + 15);
	
	public const int            AV_SEARCH2_SEARCH2       = ((ATTR_SEARCH2_OFFSET << 8) + 16);
	
	public const int            AV_SEARCH2_GET_SEARCH_RESULTS= ((ATTR_SEARCH2_OFFSET << 8) + 17);
	
	public const int            AV_SEARCH2_GET_IMAGE     = ((ATTR_SEARCH2_OFFSET << 8) + 18);
	
	public const int            AV_SEARCH2_RATING        = ((ATTR_SEARCH2_OFFSET << 8) + 19);
	
	public const int            AV_SEARCH2_PHONE         = ((ATTR_SEARCH2_OFFSET << 8) + 20);
	
	public const int            AV_SEARCH2_PLOT          = ((ATTR_SEARCH2_OFFSET << 8) + 21);
	
	public const int            AV_SEARCH2_DD            = ((ATTR_SEARCH2_OFFSET << 8) + 22);
	
	public const int            AV_SEARCH2_SEARCH        = ((ATTR_SEARCH2_OFFSET << 8) + 23);
	
	public const int            AV_SEARCH2_URL           = ((ATTR_SEARCH2_OFFSET << 8) + 24);
	
	public const int            AV_SEARCH2_CENTER        = ((ATTR_SEARCH2_OFFSET << 8) + 25);
	
	public const int            AV_SEARCH2_WRAP          = ((ATTR_SEARCH2_OFFSET << 8) + 26);
	
	public const int            AV_SEARCH2_LISTSTYLE     = ((ATTR_SEARCH2_OFFSET << 8) + 27);
	
	public const int            AV_SEARCH2_GET_CONTENT   = ((ATTR_SEARCH2_OFFSET << 8) + 28);
	
	public const int            AV_SEARCH2_SPACER        = ((ATTR_SEARCH2_OFFSET << 8) + 29);
	
	public const int            AV_SEARCH2_HRULE         = ((ATTR_SEARCH2_OFFSET << 8) + 30);
	
	public const int            AV_SEARCH2_THUMB         = ((ATTR_SEARCH2_OFFSET << 8) + 31);
	
	public const int            AV_SEARCH2_SETCONTENT    = ((ATTR_SEARCH2_OFFSET << 8) + 32);
	
	public const int            AV_SEARCH2_SETCONTENTERROR= ((ATTR_SEARCH2_OFFSET << 8) + 33);
	
	public const int            AV_SEARCH2_TITLEBAR      = ((ATTR_SEARCH2_OFFSET << 8) + 34);
	
	public const int            AV_SEARCH2_RSS_ITEM      = ((ATTR_SEARCH2_OFFSET << 8) + 35);
	
	public const int            AV_SEARCH2_RSS_FEED      = ((ATTR_SEARCH2_OFFSET << 8) + 36);
	
	public const int            AV_SEARCH2_ADD_WATCHLIST = ((ATTR_SEARCH2_OFFSET << 8) + 37);
	
	public const int            AV_SEARCH2_METRIC        = ((ATTR_SEARCH2_OFFSET << 8) + 38);
	
	public const int            AV_SEARCH2_ENGLISH       = ((ATTR_SEARCH2_OFFSET << 8) + 39);
	
	public const int            AV_SEARCH2_GREY          = ((ATTR_SEARCH2_OFFSET << 8) + 40);
	
	public const int            AV_SEARCH2_READ_MAIL     = ((ATTR_SEARCH2_OFFSET << 8) + 41);
	
	public const int            AV_SEARCH2_SEND_MAIL     = ((ATTR_SEARCH2_OFFSET << 8) + 42);
	
	public const int            AV_SEARCH2_SEND_PAGE     = ((ATTR_SEARCH2_OFFSET << 8) + 43);
	
	public const int            AV_SEARCH2_BANNER        = ((ATTR_SEARCH2_OFFSET << 8) + 44);
	
	public const int            AV_SEARCH2_VIEW          = ((ATTR_SEARCH2_OFFSET << 8) + 45);
	
	public const int            AV_SEARCH2_CLICK         = ((ATTR_SEARCH2_OFFSET << 8) + 46);
	
	public const int            AV_SEARCH2_VIDEO         = ((ATTR_SEARCH2_OFFSET << 8) + 47);
	
	public const int            AV_SEARCH2_FIXED_TOP     = ((ATTR_SEARCH2_OFFSET << 8) + 48);
	
	public const int            AV_SEARCH2_CONTACT_CARD  = ((ATTR_SEARCH2_OFFSET << 8) + 49);
	
	public const int            AV_SEARCH2_SEND_MESSAGE  = ((ATTR_SEARCH2_OFFSET << 8) + 50);
	
	public const int            AV_SEARCH2_FLICKR_STREAM = ((ATTR_SEARCH2_OFFSET << 8) + 51);
	
	public const int            AV_SEARCH2_CONTACT       = ((ATTR_SEARCH2_OFFSET << 8) + 52);
	
	public const int            AV_SEARCH2_LIGHT         = ((ATTR_SEARCH2_OFFSET << 8) + 53);
	
	public const int            AV_SEARCH2_DARK          = ((ATTR_SEARCH2_OFFSET << 8) + 54);
	
	public const int            AV_SEARCH2_ADD_COMMENT   = ((ATTR_SEARCH2_OFFSET << 8) + 55);
	
	public const int            AV_SEARCH2_EDIT_RELATIONS= ((ATTR_SEARCH2_OFFSET << 8) + 56);
	
	public const int            AV_SEARCH2_CAPTURE_USER_TEXT= ((ATTR_SEARCH2_OFFSET << 8) + 57);
	
	public const int            AV_SEARCH2_INLINE        = ((ATTR_SEARCH2_OFFSET << 8) + 58);
	
	public const int            AV_SEARCH2_SUBMITFORM    = ((ATTR_SEARCH2_OFFSET << 8) + 59);
	
	public const int            AV_SEARCH2_SELECT        = ((ATTR_SEARCH2_OFFSET << 8) + 60);
	
	public const int            AV_SEARCH2_SELECT1       = ((ATTR_SEARCH2_OFFSET << 8) + 61);
	
	public const int            AV_SEARCH2_SUB_SELECT    = ((ATTR_SEARCH2_OFFSET << 8) + 62);
	
	public const int            AV_SEARCH2_INPUT         = ((ATTR_SEARCH2_OFFSET << 8) + 63);
	
	public const int            AV_SEARCH2_SECTION       = ((ATTR_SEARCH2_OFFSET << 8) + 64);
	
	/// <summary>
	/// VIEW_ADDRESSBOOK through VIEW_SCORES take consecutive indexes 65 to 79 (2113 to 2127).
	/// VIEW_FORECAST (2136), VIEW_HOME (2146) and VIEW_SIGNIN (2147) lie outside that run, so a
	/// range test over the first run would miss them. Note also that 2113 equals
	/// AN_SEARCH2_SERIALIZATION.
	/// </summary>
	public const int            AV_SEARCH2_VIEW_ADDRESSBOOK= ((ATTR_SEARCH2_OFFSET << 8) + 65);
	
	public const int            AV_SEARCH2_VIEW_CALENDAR = ((ATTR_SEARCH2_OFFSET << 8) + 66);
	
	public const int            AV_SEARCH2_VIEW_DD       = ((ATTR_SEARCH2_OFFSET << 8) + 67);
	
	public const int            AV_SEARCH2_VIEW_FINANCE  = ((ATTR_SEARCH2_OFFSET << 8) + 68);
	
	public const int            AV_SEARCH2_VIEW_FLICKR   = ((ATTR_SEARCH2_OFFSET << 8) + 69);
	
	public const int            AV_SEARCH2_VIEW_LOCAL    = ((ATTR_SEARCH2_OFFSET << 8) + 70);
	
	public const int            AV_SEARCH2_VIEW_MAIL     = ((ATTR_SEARCH2_OFFSET << 8) + 71);
	
	public const int            AV_SEARCH2_VIEW_MAP      = ((ATTR_SEARCH2_OFFSET << 8) + 72);
	
	public const int            AV_SEARCH2_VIEW_MESSENGER = ((ATTR_SEARCH2_OFFSET << 8) + 73);
	
	public const int            AV_SEARCH2_VIEW_NEWS     = ((ATTR_SEARCH2_OFFSET << 8) + 74);
	
	public const int            AV_SEARCH2_VIEW_SPORTS    = ((ATTR_SEARCH2_OFFSET << 8) + 75);
	
	public const int            AV_SEARCH2_VIEW_ENTERTAINMENT= ((ATTR_SEARCH2_OFFSET << 8) + 76);
	
	public const int            AV_SEARCH2_VIEW_WEATHER  = ((ATTR_SEARCH2_OFFSET << 8) + 77);
	
	public const int            AV_SEARCH2_VIEW_STOCKS   = ((ATTR_SEARCH2_OFFSET << 8) + 78);
	
	public const int            AV_SEARCH2_VIEW_SCORES   = ((ATTR_SEARCH2_OFFSET << 8) + 79);
	
	public const int            AV_SEARCH2_FLICKR_ACTIVITY= ((ATTR_SEARCH2_OFFSET << 8) + 80);

	public const int            AV_SEARCH2_FLICKR_CONTACT_PHOTOS= ((ATTR_SEARCH2_OFFSET << 8) + 81);
	
	public const int            AV_SEARCH2_SUBMIT        = ((ATTR_SEARCH2_OFFSET << 8) + 82);
	
	public const int            AV_SEARCH2_FRONTPAGE     = ((ATTR_SEARCH2_OFFSET << 8) + 83);
	
	/// <summary>
	/// GETPREFERENCES (2132) and SETPREFERENCES (2133) are adjacent indexes 84 and 85.
	/// </summary>
	public const int            AV_SEARCH2_GETPREFERENCES= ((ATTR_SEARCH2_OFFSET << 8) + 84);
	
	public const int            AV_SEARCH2_SETPREFERENCES= ((ATTR_SEARCH2_OFFSET << 8) + 85);
	
	public const int            AV_SEARCH2_SEARCH_CONTENT= ((ATTR_SEARCH2_OFFSET << 8) + 86);
	
	public const int            AV_SEARCH2_SECRET        = ((ATTR_SEARCH2_OFFSET << 8) + 87);
	
	public const int            AV_SEARCH2_VIEW_FORECAST = ((ATTR_SEARCH2_OFFSET << 8) + 88);
	
	public const int            AV_SEARCH2_ADDMIDGETS    = ((ATTR_SEARCH2_OFFSET << 8) + 89);
	
	public const int            AV_SEARCH2_PREVIEW       = ((ATTR_SEARCH2_OFFSET << 8) + 90);
	
	public const int            AV_SEARCH2_FLICKR_PHOTO  = ((ATTR_SEARCH2_OFFSET << 8) + 91);
	
	public const int            AV_SEARCH2_HIDDEN        = ((ATTR_SEARCH2_OFFSET << 8) + 92);
	
	/// <summary>
	/// WIDGET_SUBSCRIBE and WIDGET_UNSUBSCRIBE are adjacent at 2141 and 2142, apart from WIDGET
	/// itself at 2148.
	/// </summary>
	public const int            AV_SEARCH2_WIDGET_SUBSCRIBE= ((ATTR_SEARCH2_OFFSET << 8) + 93);
	
	public const int            AV_SEARCH2_WIDGET_UNSUBSCRIBE= ((ATTR_SEARCH2_OFFSET << 8) + 94);
	
	public const int            AV_SEARCH2_ANCHOR        = ((ATTR_SEARCH2_OFFSET << 8) + 95);
	
	public const int            AV_SEARCH2_SUBSECTION    = ((ATTR_SEARCH2_OFFSET << 8) + 96);
	
	public const int            AV_SEARCH2_TEXTAREA      = ((ATTR_SEARCH2_OFFSET << 8) + 97);
	
	public const int            AV_SEARCH2_VIEW_HOME     = ((ATTR_SEARCH2_OFFSET << 8) + 98);
	
	public const int            AV_SEARCH2_VIEW_SIGNIN   = ((ATTR_SEARCH2_OFFSET << 8) + 99);
	
	public const int            AV_SEARCH2_WIDGET        = ((ATTR_SEARCH2_OFFSET << 8) + 100);
	
	public const int            AV_SEARCH2_SNIPPET       = ((ATTR_SEARCH2_OFFSET << 8) + 101);
	
	public const int            AV_SEARCH2_TOP           = ((ATTR_SEARCH2_OFFSET << 8) + 102);
	
	public const int            AV_SEARCH2_BOTTOM        = ((ATTR_SEARCH2_OFFSET << 8) + 103);
	
	/// <summary>
	/// NOT_MODIFIED and FORBIDDEN get their numbers only from the base-plus-index formula: 2048 +
	/// 104 = 2152 and 2048 + 105 = 2153.
	/// </summary>
	public const int            AV_SEARCH2_NOT_MODIFIED  = ((ATTR_SEARCH2_OFFSET << 8) + 104);
	
	public const int            AV_SEARCH2_FORBIDDEN     = ((ATTR_SEARCH2_OFFSET << 8) + 105);
	
	public const int            AV_SEARCH2_ADDRESS_LIST  = ((ATTR_SEARCH2_OFFSET << 8) + 106);
	
	/// <summary>
	/// LOCATION, at index 107 (2155), is the highest value, so values span 2048 to 2155, inside the
	/// 256 slots of base 8.
	/// </summary>
	public const int            AV_SEARCH2_LOCATION      = ((ATTR_SEARCH2_OFFSET << 8) + 107);
	
	/// <summary>
	/// Static readonly, set to null and never assigned in this class, so readers must handle null.
	/// </summary>
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
