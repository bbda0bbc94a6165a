/*
 * Holds the numeric codes for the SHARE page, with 12 tags, 9 attribute names and 14 attribute
 * values. Tags sit on TAG_SHARE_OFFSET << 8 (12800), and names and values on ATTR_SHARE_OFFSET <<
 * 8 (2560), each plus a low-byte index. Names and values share one base, so the same number
 * appears in both sets.
 */
using System;

namespace com.yahoo.go.app.protocol {

public class CodepageShare 	{ 
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	
	public const System.String NAMESPACE             = "SHARE";
	
	public const System.String ENCODING              = "UTF-8";
	
	public const int            TAG_PAGE_NUMBER       = 5;
	
	public const int            ATTR_PAGE_NUMBER      = 1;
	
	public const int            NAMESPACE_SHARE       = 10;
	
	/// <summary>
	/// 50 equals NAMESPACE_SHARE × TAG_PAGE_NUMBER (10 × 5), but it is a separate literal, so the
	/// two must be kept in step by hand.
	/// </summary>
	public const int            TAG_SHARE_OFFSET      = 50;
	
	public const int            ATTR_SHARE_OFFSET     = 10;
	
	/// <summary>
	/// The first tag is 50 × 256 = 12800.
	/// </summary>
	public const int            T_SHARE_QUERY        = (TAG_SHARE_OFFSET << 8);
	
	public const int            T_SHARE_RESULT       = ((TAG_SHARE_OFFSET << 8) + 1);
	
	public const int            T_SHARE_COMMANDS     = ((TAG_SHARE_OFFSET << 8) + 2);
	
	public const int            T_SHARE_COMMAND      = ((TAG_SHARE_OFFSET << 8) + 3);
	
	/// <summary>
	/// T_SHARE_ERROR is the tag 12804, while AN_SHARE_ERROR below is the attribute-name code 2568.
	/// </summary>
	public const int            T_SHARE_ERROR        = ((TAG_SHARE_OFFSET << 8) + 4);
	
	public const int            T_SHARE_COUNT        = ((TAG_SHARE_OFFSET << 8) + 5);
	
	public const int            T_SHARE_FILTER       = ((TAG_SHARE_OFFSET << 8) + 6);
	
	public const int            T_SHARE_COUNTRY      = ((TAG_SHARE_OFFSET << 8) + 7);
	
	public const int            T_SHARE_REF          = ((TAG_SHARE_OFFSET << 8) + 8);
	
	public const int            T_SHARE_VALUE        = ((TAG_SHARE_OFFSET << 8) + 9);
	
	public const int            T_SHARE_DEST         = ((TAG_SHARE_OFFSET << 8) + 10);
	
	/// <summary>
	/// INTL is the last tag, index 11, or 12811, so tags span 12800 to 12811.
	/// </summary>
	public const int            T_SHARE_INTL         = ((TAG_SHARE_OFFSET << 8) + 11);

	
	// ------------AOffset 2560---------------------
	public const int            AN_SHARE_TYPE          = (ATTR_SHARE_OFFSET << 8);
	
	/// <summary>
	/// AN_SHARE_ID is 2560 + 1 = 2561, the same number as AV_SHARE_PERMANENT.
	/// </summary>
	public const int            AN_SHARE_ID            = ((ATTR_SHARE_OFFSET << 8) + 1);
	
	public const int            AN_SHARE_CODE          = ((ATTR_SHARE_OFFSET << 8) + 2);
	
	public const int            AN_SHARE_RETRY         = ((ATTR_SHARE_OFFSET << 8) + 3);
	
	public const int            AN_SHARE_MORE          = ((ATTR_SHARE_OFFSET << 8) + 4);
	
	public const int            AN_SHARE_TIMESTAMP     = ((ATTR_SHARE_OFFSET << 8) + 5);
	
	/// <summary>
	/// SERVICE, at index 6 (2566), is where this page's attribute names stop matching the
	/// TYPE-to-TIMESTAMP run that all codepage classes share.
	/// </summary>
	public const int            AN_SHARE_SERVICE       = ((ATTR_SHARE_OFFSET << 8) + 6);
	
	public const int            AN_SHARE_KEY           = ((ATTR_SHARE_OFFSET << 8) + 7);
	
	public const int            AN_SHARE_ERROR         = ((ATTR_SHARE_OFFSET << 8) + 8);
	
	
	// ------------AValue 2560---------------------
	public const int            AV_SHARE_COMMANDS        = ((ATTR_SHARE_OFFSET << 8) + 0);
	
	public const int            AV_SHARE_PERMANENT       = ((ATTR_SHARE_OFFSET << 8) + 1);
	
	public const int            AV_SHARE_TEMPORARY       = ((ATTR_SHARE_OFFSET << 8) + 2);
	
	public const int            AV_SHARE_USAGE           = ((ATTR_SHARE_OFFSET << 8) + 3);
	
	public const int            AV_SHARE_REFRESH         = ((ATTR_SHARE_OFFSET << 8) + 4);
	
	public const int            AV_SHARE_SHARE           = ((ATTR_SHARE_OFFSET << 8) + 5);

	public const int            AV_SHARE_SHAREIT         = ((ATTR_SHARE_OFFSET << 8) + 6);

	public const int            AV_SHARE_APP             = ((ATTR_SHARE_OFFSET << 8) + 7);

	public const int            AV_SHARE_ONESEARCH       = ((ATTR_SHARE_OFFSET << 8) + 8);

	public const int            AV_SHARE_NEWS            = ((ATTR_SHARE_OFFSET << 8) + 9);

	public const int            AV_SHARE_MSISDN          = ((ATTR_SHARE_OFFSET << 8) + 10);

	/// <summary>
	/// ERR_INVALID (2571) and ERR_GENERAL (2572) are adjacent. WEATHER follows at 2573, so the
	/// error values are not at the end of the list.
	/// </summary>
	public const int            AV_SHARE_ERR_INVALID     = ((ATTR_SHARE_OFFSET << 8) + 11);

	public const int            AV_SHARE_ERR_GENERAL     = ((ATTR_SHARE_OFFSET << 8) + 12);

	public const int            AV_SHARE_WEATHER         = ((ATTR_SHARE_OFFSET << 8) + 13);
	
	/// <summary>
	/// Static readonly, set to null and never assigned in this class, so readers must handle null.
	/// </summary>
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
