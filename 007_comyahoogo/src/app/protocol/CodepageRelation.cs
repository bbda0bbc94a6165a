/*
 * Holds the numeric codes for the RELATION page. Tag codes are built on TAG_RELATION_OFFSET << 8
 * (starting at 19200), and attribute names and values on ATTR_RELATION_OFFSET << 8 (starting at
 * 3840), each plus a low-byte index. Its entries repeat the first names of the PROFILE page's
 * lists in the same order, but on different bases and with shorter lists.
 */
using System;

namespace com.yahoo.go.app.protocol {

public class CodepageRelation 	{ 
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	
	public const System.String NAMESPACE             = "RELATION";
	
	public const System.String ENCODING              = "UTF-8";
	
	public const int            TAG_PAGE_NUMBER       = 5;
	
	public const int            ATTR_PAGE_NUMBER      = 1;
	
	public const int            NAMESPACE_RELATION    = 15;
	
	/// <summary>
	/// 75 equals NAMESPACE_RELATION × TAG_PAGE_NUMBER (15 × 5), and ATTR_RELATION_OFFSET equals 15
	/// × ATTR_PAGE_NUMBER. Each is its own literal, so they must be changed together by hand.
	/// </summary>
	public const int            TAG_RELATION_OFFSET    = 75;
	
	public const int            ATTR_RELATION_OFFSET   = 15;
	
	/// <summary>
	/// The first tag is 75 × 256 = 19200, and every tag below adds its index to that.
	/// </summary>
	public const int            T_RELATION_QUERY      = (TAG_RELATION_OFFSET << 8);
	
	public const int            T_RELATION_RESULT     = ((TAG_RELATION_OFFSET << 8) + 1);
	
	public const int            T_RELATION_COMMANDS   = ((TAG_RELATION_OFFSET << 8) + 2);
	
	public const int            T_RELATION_COMMAND    = ((TAG_RELATION_OFFSET << 8) + 3);
	
	public const int            T_RELATION_ERROR      = ((TAG_RELATION_OFFSET << 8) + 4);
	
	public const int            T_RELATION_COUNT      = ((TAG_RELATION_OFFSET << 8) + 5);
	
	public const int            T_RELATION_FILTER     = ((TAG_RELATION_OFFSET << 8) + 6);
	
	public const int            T_RELATION_YID        = ((TAG_RELATION_OFFSET << 8) + 7);
	
	public const int            T_RELATION_DATA       = ((TAG_RELATION_OFFSET << 8) + 8);
	
	public const int            T_RELATION_LIST       = ((TAG_RELATION_OFFSET << 8) + 9);
	
	public const int            T_RELATION_ITEM       = ((TAG_RELATION_OFFSET << 8) + 10);
	
	public const int            T_RELATION_RELATION   = ((TAG_RELATION_OFFSET << 8) + 11);
	
	public const int            T_RELATION_IS_FAMILY  = ((TAG_RELATION_OFFSET << 8) + 12);
	
	public const int            T_RELATION_IS_FRIEND  = ((TAG_RELATION_OFFSET << 8) + 13);
	
	/// <summary>
	/// T_RELATION_ABID is 19200 + 14 = 19214, whereas T_PROFILE_ABID is 16688. The same name on the
	/// two pages gives different codes, with high bytes 75 and 65.
	/// </summary>
	public const int            T_RELATION_ABID       = ((TAG_RELATION_OFFSET << 8) + 14);
	
	// ------------AOffset 3840---------------------
	public const int            AN_RELATION_TYPE        = (ATTR_RELATION_OFFSET << 8);
	
	/// <summary>
	/// AN_RELATION_ID is 3840 + 1 = 3841; AV_RELATION_PERMANENT, on the same base, is also 3841.
	/// </summary>
	public const int            AN_RELATION_ID          = ((ATTR_RELATION_OFFSET << 8) + 1);
	
	public const int            AN_RELATION_CODE        = ((ATTR_RELATION_OFFSET << 8) + 2);
	
	public const int            AN_RELATION_RETRY       = ((ATTR_RELATION_OFFSET << 8) + 3);
	
	public const int            AN_RELATION_MORE        = ((ATTR_RELATION_OFFSET << 8) + 4);
	
	public const int            AN_RELATION_TIMESTAMP   = ((ATTR_RELATION_OFFSET << 8) + 5);
	
	public const int            AN_RELATION_CLASS       = ((ATTR_RELATION_OFFSET << 8) + 6);
	
	public const int            AN_RELATION_PROPERTY    = ((ATTR_RELATION_OFFSET << 8) + 7);
	
	public const int            AN_RELATION_TOTAL       = ((ATTR_RELATION_OFFSET << 8) + 8);
	
	public const int            AN_RELATION_COUNT       = ((ATTR_RELATION_OFFSET << 8) + 9);
	
	public const int            AN_RELATION_URL         = ((ATTR_RELATION_OFFSET << 8) + 10);
	
	public const int            AN_RELATION_SIGNATURE   = ((ATTR_RELATION_OFFSET << 8) + 11);
	
	/// <summary>
	/// AN_RELATION_OFFSET is the attribute-name code 3852, distinct from the base
	/// ATTR_RELATION_OFFSET (15).
	/// </summary>
	public const int            AN_RELATION_OFFSET      = ((ATTR_RELATION_OFFSET << 8) + 12);
	
	
	// ------------AValue 3840---------------------
	public const int            AV_RELATION_COMMANDS      = ((ATTR_RELATION_OFFSET << 8) + 0);
	
	public const int            AV_RELATION_PERMANENT     = ((ATTR_RELATION_OFFSET << 8) + 1);
	
	public const int            AV_RELATION_TEMPORARY     = ((ATTR_RELATION_OFFSET << 8) + 2);
	
	public const int            AV_RELATION_USAGE         = ((ATTR_RELATION_OFFSET << 8) + 3);
	
	public const int            AV_RELATION_REFRESH       = ((ATTR_RELATION_OFFSET << 8) + 4);
	
	public const int            AV_RELATION_FRIEND        = ((ATTR_RELATION_OFFSET << 8) + 5);
	
	public const int            AV_RELATION_FAMILY        = ((ATTR_RELATION_OFFSET << 8) + 6);
	
	public const int            AV_RELATION_PUBLIC        = ((ATTR_RELATION_OFFSET << 8) + 7);
	
	public const int            AV_RELATION_PRIVATE       = ((ATTR_RELATION_OFFSET << 8) + 8);
	
	public const int            AV_RELATION_RELATIONS     = ((ATTR_RELATION_OFFSET << 8) + 9);
	
	public const int            AV_RELATION_CH_RELATIONS  = ((ATTR_RELATION_OFFSET << 8) + 10);
	
	/// <summary>
	/// RM_RELATIONS is 3851, the same number as AN_RELATION_SIGNATURE, so the number alone cannot
	/// tell them apart.
	/// </summary>
	public const int            AV_RELATION_RM_RELATIONS  = ((ATTR_RELATION_OFFSET << 8) + 11);
	
	/// <summary>
	/// Static readonly, set to null and never assigned in this class, so readers must handle null.
	/// </summary>
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
