/*
 * Defines the numeric codes for the PROFILE page of a tag-and-attribute protocol. There are three
 * sets: tag codes, attribute-name codes and attribute-value codes. Each code is a page base
 * shifted left eight bits plus an index in the low byte. Nothing here runs, so there is no call
 * order to respect. Because the fields are C# const, their values are copied into referencing code
 * at compile time, so changing one means rebuilding every user. The sibling codepage classes
 * (RELATION, SEARCH2, SHARE) repeat this layout with other bases, and none of their tag or
 * attribute ranges overlap with this page's.
 */
using System;

namespace com.yahoo.go.app.protocol {

public class CodepageProfile 	{ 
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	
	/// <summary>
	/// NAMESPACE is the page's text name, while NAMESPACE_PROFILE below holds its number. They are
	/// separate literals, and neither is derived from the other.
	/// </summary>
	public const System.String NAMESPACE             = "PROFILE";
	
	/// <summary>
	/// A plain string constant; no encoder object is built here.
	/// </summary>
	public const System.String ENCODING              = "UTF-8";
	
	/// <summary>
	/// TAG_PAGE_NUMBER is 5 in every codepage class. In each class the tag base equals the
	/// namespace number times this value.
	/// </summary>
	public const int            TAG_PAGE_NUMBER       = 5;
	
	/// <summary>
	/// ATTR_PAGE_NUMBER is 1, so ATTR_PROFILE_OFFSET (13) equals NAMESPACE_PROFILE × 1.
	/// </summary>
	public const int            ATTR_PAGE_NUMBER      = 1;
	
	public const int            NAMESPACE_PROFILE     = 13;
	
	/// <summary>
	/// 65 equals NAMESPACE_PROFILE × TAG_PAGE_NUMBER (13 × 5), but it is written as a literal.
	/// Editing either of those constants does not move this base, so the three must be kept in step
	/// by hand.
	/// </summary>
	public const int            TAG_PROFILE_OFFSET    = 65;
	
	/// <summary>
	/// All attribute names and values of this page are built on this base, 13 × 256 = 3328.
	/// </summary>
	public const int            ATTR_PROFILE_OFFSET   = 13;
	
	/// <summary>
	/// The first tag is 65 × 256 = 16640. Shifting by eight leaves 256 indexes (0 to 255) per base
	/// before a code would spill into base 66.
	/// </summary>
	public const int            T_PROFILE_QUERY      = (TAG_PROFILE_OFFSET << 8);
	
	/// <summary>
	/// A tag's base and index come back out with code &gt;&gt; 8 and code &amp; 0xFF. For this
	/// 16641, 16641 &gt;&gt; 8 = 65 and 16641 &amp; 0xFF = 1.
	/// </summary>
	public const int            T_PROFILE_RESULT     = ((TAG_PROFILE_OFFSET << 8) + 1);
	
	public const int            T_PROFILE_COMMANDS   = ((TAG_PROFILE_OFFSET << 8) + 2);
	
	public const int            T_PROFILE_COMMAND    = ((TAG_PROFILE_OFFSET << 8) + 3);
	
	/// <summary>
	/// Indexes 0 to 6 (QUERY, RESULT, COMMANDS, COMMAND, ERROR, COUNT, FILTER) have the same names
	/// in every codepage class, so the same tag differs only in its high byte. For example,
	/// T_PROFILE_ERROR is 16644 and T_RELATION_ERROR is 19204.
	/// </summary>
	public const int            T_PROFILE_ERROR      = ((TAG_PROFILE_OFFSET << 8) + 4);
	
	public const int            T_PROFILE_COUNT      = ((TAG_PROFILE_OFFSET << 8) + 5);
	
	public const int            T_PROFILE_FILTER     = ((TAG_PROFILE_OFFSET << 8) + 6);
	
	public const int            T_PROFILE_YID        = ((TAG_PROFILE_OFFSET << 8) + 7);
	
	public const int            T_PROFILE_DATA       = ((TAG_PROFILE_OFFSET << 8) + 8);
	
	public const int            T_PROFILE_LIST       = ((TAG_PROFILE_OFFSET << 8) + 9);
	
	public const int            T_PROFILE_ITEM       = ((TAG_PROFILE_OFFSET << 8) + 10);
	
	/// <summary>
	/// T_PROFILE_RELATION is 16651, a PROFILE tag; it shares no value with the RELATION page's
	/// tags, which start at 19200.
	/// </summary>
	public const int            T_PROFILE_RELATION   = ((TAG_PROFILE_OFFSET << 8) + 11);
	
	public const int            T_PROFILE_FIRST_NAME = ((TAG_PROFILE_OFFSET << 8) + 12);
	
	public const int            T_PROFILE_LAST_NAME  = ((TAG_PROFILE_OFFSET << 8) + 13);
	
	public const int            T_PROFILE_DESCRIPTION= ((TAG_PROFILE_OFFSET << 8) + 14);
	
	public const int            T_PROFILE_LOCATION   = ((TAG_PROFILE_OFFSET << 8) + 15);
	
	public const int            T_PROFILE_MESSAGE    = ((TAG_PROFILE_OFFSET << 8) + 16);
	
	public const int            T_PROFILE_SENDER     = ((TAG_PROFILE_OFFSET << 8) + 17);
	
	public const int            T_PROFILE_GENDER     = ((TAG_PROFILE_OFFSET << 8) + 18);
	
	public const int            T_PROFILE_AGE        = ((TAG_PROFILE_OFFSET << 8) + 19);
	
	public const int            T_PROFILE_PHOTO      = ((TAG_PROFILE_OFFSET << 8) + 20);
	
	public const int            T_PROFILE_EMAIL      = ((TAG_PROFILE_OFFSET << 8) + 21);
	
	public const int            T_PROFILE_PHONENUMBER= ((TAG_PROFILE_OFFSET << 8) + 22);
	
	public const int            T_PROFILE_ADDRESS    = ((TAG_PROFILE_OFFSET << 8) + 23);
	
	public const int            T_PROFILE_STREET     = ((TAG_PROFILE_OFFSET << 8) + 24);
	
	public const int            T_PROFILE_CITY       = ((TAG_PROFILE_OFFSET << 8) + 25);
	
	public const int            T_PROFILE_STATE      = ((TAG_PROFILE_OFFSET << 8) + 26);
	
	public const int            T_PROFILE_ZIP        = ((TAG_PROFILE_OFFSET << 8) + 27);
	
	public const int            T_PROFILE_COUNTRY    = ((TAG_PROFILE_OFFSET << 8) + 28);
	
	public const int            T_PROFILE_URL        = ((TAG_PROFILE_OFFSET << 8) + 29);
	
	public const int            T_PROFILE_COMPANY    = ((TAG_PROFILE_OFFSET << 8) + 30);
	
	public const int            T_PROFILE_TITLE      = ((TAG_PROFILE_OFFSET << 8) + 31);
	
	public const int            T_PROFILE_BIRTHDAY   = ((TAG_PROFILE_OFFSET << 8) + 32);
	
	public const int            T_PROFILE_COMMENTS   = ((TAG_PROFILE_OFFSET << 8) + 33);
	
	public const int            T_PROFILE_PRESENCE   = ((TAG_PROFILE_OFFSET << 8) + 34);
	
	public const int            T_PROFILE_START      = ((TAG_PROFILE_OFFSET << 8) + 35);
	
	public const int            T_PROFILE_PID        = ((TAG_PROFILE_OFFSET << 8) + 36);
	
	public const int            T_PROFILE_SINCE      = ((TAG_PROFILE_OFFSET << 8) + 37);
	
	/// <summary>
	/// COMMAND_RESULT takes index 38 (16678), far from COMMAND at 16643, because indexes rise in
	/// declaration order regardless of name.
	/// </summary>
	public const int            T_PROFILE_COMMAND_RESULT = ((TAG_PROFILE_OFFSET << 8) + 38);
	
	public const int            T_PROFILE_HEADSHOT   = ((TAG_PROFILE_OFFSET << 8) + 39);
	
	public const int            T_PROFILE_NSID       = ((TAG_PROFILE_OFFSET << 8) + 40);
	
	public const int            T_PROFILE_USERNAME   = ((TAG_PROFILE_OFFSET << 8) + 41);
	
	public const int            T_PROFILE_CHECKSUM   = ((TAG_PROFILE_OFFSET << 8) + 42);
	
	public const int            T_PROFILE_ID         = ((TAG_PROFILE_OFFSET << 8) + 43);
	
	public const int            T_PROFILE_NEWID      = ((TAG_PROFILE_OFFSET << 8) + 44);
	
	/// <summary>
	/// IS_FAMILY and IS_FRIEND (16685, 16686) reuse names that the RELATION page also defines,
	/// where they sit at indexes 12 and 13 of base 75.
	/// </summary>
	public const int            T_PROFILE_IS_FAMILY  = ((TAG_PROFILE_OFFSET << 8) + 45);
	
	public const int            T_PROFILE_IS_FRIEND  = ((TAG_PROFILE_OFFSET << 8) + 46);
	
	public const int            T_PROFILE_PRIVACY    = ((TAG_PROFILE_OFFSET << 8) + 47);
	
	public const int            T_PROFILE_ABID       = ((TAG_PROFILE_OFFSET << 8) + 48);
	
	public const int            T_PROFILE_MAX_VITALITY_ICONS= ((TAG_PROFILE_OFFSET << 8) + 49);
	
	public const int            T_PROFILE_VITALITY   = ((TAG_PROFILE_OFFSET << 8) + 50);
	
	public const int            T_PROFILE_LOCATION_LONGITUDE= ((TAG_PROFILE_OFFSET << 8) + 51);
	
	/// <summary>
	/// The last tag index is 52, giving 16692 (16692 &gt;&gt; 8 = 65, 16692 &amp; 0xFF = 52). An
	/// appended tag would take index 53, and each index must stay unique or two tags would share
	/// one code.
	/// </summary>
	public const int            T_PROFILE_LOCATION_LATITUDE= ((TAG_PROFILE_OFFSET << 8) + 52);
	
	// ------------AOffset 3328---------------------
	public const int            AN_PROFILE_TYPE        = (ATTR_PROFILE_OFFSET << 8);
	
	/// <summary>
	/// AN_PROFILE_ID is 3328 + 1 = 3329.
	/// </summary>
	public const int            AN_PROFILE_ID          = ((ATTR_PROFILE_OFFSET << 8) + 1);
	
	public const int            AN_PROFILE_CODE        = ((ATTR_PROFILE_OFFSET << 8) + 2);
	
	public const int            AN_PROFILE_RETRY       = ((ATTR_PROFILE_OFFSET << 8) + 3);
	
	public const int            AN_PROFILE_MORE        = ((ATTR_PROFILE_OFFSET << 8) + 4);
	
	public const int            AN_PROFILE_TIMESTAMP   = ((ATTR_PROFILE_OFFSET << 8) + 5);
	
	public const int            AN_PROFILE_CLASS       = ((ATTR_PROFILE_OFFSET << 8) + 6);
	
	public const int            AN_PROFILE_PROPERTY    = ((ATTR_PROFILE_OFFSET << 8) + 7);
	
	public const int            AN_PROFILE_TOTAL       = ((ATTR_PROFILE_OFFSET << 8) + 8);
	
	public const int            AN_PROFILE_COUNT       = ((ATTR_PROFILE_OFFSET << 8) + 9);
	
	public const int            AN_PROFILE_URL         = ((ATTR_PROFILE_OFFSET << 8) + 10);
	
	public const int            AN_PROFILE_SIGNATURE   = ((ATTR_PROFILE_OFFSET << 8) + 11);
	
	/// <summary>
	/// AN_PROFILE_OFFSET is the attribute-name code 3340, not the page base ATTR_PROFILE_OFFSET
	/// (13) it is built from.
	/// </summary>
	public const int            AN_PROFILE_OFFSET      = ((ATTR_PROFILE_OFFSET << 8) + 12);
	
	/// <summary>
	/// VISIBILITY, at index 13 (3341), is the only attribute name past index 12. The RELATION page
	/// has the same names in the same order from 0 to 12 and stops there.
	/// </summary>
	public const int            AN_PROFILE_VISIBILITY  = ((ATTR_PROFILE_OFFSET << 8) + 13);
	
	
	// ------------AValue 3328---------------------
	public const int            AV_PROFILE_COMMANDS      = ((ATTR_PROFILE_OFFSET << 8) + 0);
	
	/// <summary>
	/// Attribute values restart at index 0 of the same base as attribute names. This one is 3329,
	/// the same number as AN_PROFILE_ID, so a bare number cannot say which set it came from.
	/// </summary>
	public const int            AV_PROFILE_PERMANENT     = ((ATTR_PROFILE_OFFSET << 8) + 1);
	
	public const int            AV_PROFILE_TEMPORARY     = ((ATTR_PROFILE_OFFSET << 8) + 2);
	
	public const int            AV_PROFILE_USAGE         = ((ATTR_PROFILE_OFFSET << 8) + 3);
	
	public const int            AV_PROFILE_REFRESH       = ((ATTR_PROFILE_OFFSET << 8) + 4);
	
	public const int            AV_PROFILE_FRIEND        = ((ATTR_PROFILE_OFFSET << 8) + 5);
	
	public const int            AV_PROFILE_FAMILY        = ((ATTR_PROFILE_OFFSET << 8) + 6);
	
	public const int            AV_PROFILE_PUBLIC        = ((ATTR_PROFILE_OFFSET << 8) + 7);
	
	public const int            AV_PROFILE_PRIVATE       = ((ATTR_PROFILE_OFFSET << 8) + 8);
	
	public const int            AV_PROFILE_RELATIONS     = ((ATTR_PROFILE_OFFSET << 8) + 9);
	
	public const int            AV_PROFILE_CH_RELATIONS  = ((ATTR_PROFILE_OFFSET << 8) + 10);
	
	public const int            AV_PROFILE_RM_RELATIONS  = ((ATTR_PROFILE_OFFSET << 8) + 11);
	
	public const int            AV_PROFILE_GET_CONTACT   = ((ATTR_PROFILE_OFFSET << 8) + 12);
	
	public const int            AV_PROFILE_GET_PRIVACY_SETTINGS= ((ATTR_PROFILE_OFFSET << 8) + 13);
	
	public const int            AV_PROFILE_CHANGE_PRIVACY= ((ATTR_PROFILE_OFFSET << 8) + 14);
	
	public const int            AV_PROFILE_CH_UDB_INFO   = ((ATTR_PROFILE_OFFSET << 8) + 15);
	
	public const int            AV_PROFILE_GET_COREID    = ((ATTR_PROFILE_OFFSET << 8) + 16);
	
	public const int            AV_PROFILE_COMMENT_VITALITY= ((ATTR_PROFILE_OFFSET << 8) + 17);
	
	public const int            AV_PROFILE_CONTACT_VITALITY= ((ATTR_PROFILE_OFFSET << 8) + 18);
	
	public const int            AV_PROFILE_CH_COREID     = ((ATTR_PROFILE_OFFSET << 8) + 19);
	
	public const int            AV_PROFILE_SET_AVATAR    = ((ATTR_PROFILE_OFFSET << 8) + 20);
	
	public const int            AV_PROFILE_GET_PIM       = ((ATTR_PROFILE_OFFSET << 8) + 21);
	
	public const int            AV_PROFILE_CH_PIM        = ((ATTR_PROFILE_OFFSET << 8) + 22);
	
	public const int            AV_PROFILE_GET_RTC_PRESENCE= ((ATTR_PROFILE_OFFSET << 8) + 23);
	
	public const int            AV_PROFILE_PRESENCE      = ((ATTR_PROFILE_OFFSET << 8) + 24);
	
	public const int            AV_PROFILE_ONLINE        = ((ATTR_PROFILE_OFFSET << 8) + 25);
	
	public const int            AV_PROFILE_OFFLINE       = ((ATTR_PROFILE_OFFSET << 8) + 26);
	
	public const int            AV_PROFILE_MESSAGE       = ((ATTR_PROFILE_OFFSET << 8) + 27);
	
	public const int            AV_PROFILE_SEND_MESSAGE  = ((ATTR_PROFILE_OFFSET << 8) + 28);
	
	public const int            AV_PROFILE_GET_MICROBLOG = ((ATTR_PROFILE_OFFSET << 8) + 29);
	
	public const int            AV_PROFILE_ADD_MICROBLOG = ((ATTR_PROFILE_OFFSET << 8) + 30);
	
	public const int            AV_PROFILE_GET_COMMENT   = ((ATTR_PROFILE_OFFSET << 8) + 31);
	
	public const int            AV_PROFILE_ADD_COMMENT   = ((ATTR_PROFILE_OFFSET << 8) + 32);
	
	public const int            AV_PROFILE_GET_BLOCKLIST = ((ATTR_PROFILE_OFFSET << 8) + 33);
	
	public const int            AV_PROFILE_BLOCK_USER    = ((ATTR_PROFILE_OFFSET << 8) + 34);
	
	public const int            AV_PROFILE_UNBLOCK_USER  = ((ATTR_PROFILE_OFFSET << 8) + 35);
	
	public const int            AV_PROFILE_CHANGE_MBLOG_ID= ((ATTR_PROFILE_OFFSET << 8) + 36);
	
	public const int            AV_PROFILE_REMOVE_MBLOG  = ((ATTR_PROFILE_OFFSET << 8) + 37);
	
	public const int            AV_PROFILE_CHANGE_COMMENT_ID= ((ATTR_PROFILE_OFFSET << 8) + 38);
	
	public const int            AV_PROFILE_REMOVE_COMMENT= ((ATTR_PROFILE_OFFSET << 8) + 39);
	
	public const int            AV_PROFILE_GET_DESCRIPTION= ((ATTR_PROFILE_OFFSET << 8) + 40);
	
	public const int            AV_PROFILE_SET_DESCRIPTION= ((ATTR_PROFILE_OFFSET << 8) + 41);
	
	public const int            AV_PROFILE_LATEST_MBLOG  = ((ATTR_PROFILE_OFFSET << 8) + 42);
	
	public const int            AV_PROFILE_AGE           = ((ATTR_PROFILE_OFFSET << 8) + 43);
	
	public const int            AV_PROFILE_GENDER        = ((ATTR_PROFILE_OFFSET << 8) + 44);
	
	public const int            AV_PROFILE_LOCATION      = ((ATTR_PROFILE_OFFSET << 8) + 45);
	
	public const int            AV_PROFILE_STATUS_TEXT   = ((ATTR_PROFILE_OFFSET << 8) + 46);
	
	/// <summary>
	/// VISIBLE, INVISIBLE and RESTRICTED take the consecutive values 3375, 3376 and 3377 (indexes
	/// 47 to 49).
	/// </summary>
	public const int            AV_PROFILE_VISIBLE       = ((ATTR_PROFILE_OFFSET << 8) + 47);
	
	public const int            AV_PROFILE_INVISIBLE     = ((ATTR_PROFILE_OFFSET << 8) + 48);
	
	public const int            AV_PROFILE_RESTRICTED    = ((ATTR_PROFILE_OFFSET << 8) + 49);
	
	public const int            AV_PROFILE_EDIT_ME   = ((ATTR_PROFILE_OFFSET << 8) + 50);
	
	/// <summary>
	/// The highest value index is 51, or 3379, well inside the low byte. Attribute codes of this
	/// page therefore run from 3328 to 3379.
	/// </summary>
	public const int            AV_PROFILE_GET_UNIVERSAL_HEADER   = ((ATTR_PROFILE_OFFSET << 8) + 51);
	
	/// <summary>
	/// STANDALONE is static readonly, starts as null and is never assigned in this class, so any
	/// reader must handle null.
	/// </summary>
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
