/*
 * Holds the integer codes for the vitality WBXML code page: tags, attribute names and attribute
 * values. Each code packs the page offset into the high byte and an index into the low byte. The
 * first indices of each group follow the same order as the other code pages, and the entries
 * specific to this page come after them. Everything is a compile-time constant apart from the null
 * STANDALONE field, so there is no state or call order to keep. A consumer that decodes a token
 * has to compare it against the group it expects, because names and values share one numeric
 * range.
 */
using System;

namespace com.yahoo.go.app.protocol
{

public class CodepageVitality
{

	// WBXML definitions:
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	public const System.String NAMESPACE = null;
	public const System.String ENCODING = "UTF-8";

	// System default codepage:
	public const int TAG_PAGE_NUMBER = 5;
	public const int ATTR_PAGE_NUMBER = 1;
	public const int NAMESPACE_VITALITY = 12;
	/// <summary>
	/// The tag offset 60 equals NAMESPACE_VITALITY × TAG_PAGE_NUMBER (12 × 5), and the attribute
	/// offset 12 equals 12 × ATTR_PAGE_NUMBER. This matches the pattern on the other pages, but
	/// nothing enforces it, so each literal has to be kept in step by hand.
	/// </summary>
	public const int TAG_VITALITY_OFFSET = 60;
	public const int ATTR_VITALITY_OFFSET = 12;



	//
	// System defined tag values:
	//
	public const int T_VITALITY_QUERY = (TAG_VITALITY_OFFSET << 8) + 0x00;
	/// <summary>
	/// With a high byte of 0x3C, the 25 tags run from QUERY at 0x3C00 (15360) to ABID at 0x3C18
	/// (15384). The indices are contiguous, so the next new tag takes 0x19.
	/// </summary>
	public const int T_VITALITY_RESULT = (TAG_VITALITY_OFFSET << 8) + 0x01;
	public const int T_VITALITY_COMMANDS = (TAG_VITALITY_OFFSET << 8) + 0x02;
	public const int T_VITALITY_COMMAND = (TAG_VITALITY_OFFSET << 8) + 0x03;
	public const int T_VITALITY_ERROR = (TAG_VITALITY_OFFSET << 8) + 0x04;
	public const int T_VITALITY_COUNT = (TAG_VITALITY_OFFSET << 8) + 0x05;
	public const int T_VITALITY_FILTER = (TAG_VITALITY_OFFSET << 8) + 0x06;
	/// <summary>
	/// Indices 0x00–0x06, QUERY through FILTER, repeat the order shared with the other pages. From
	/// YID at 0x07 onward the tags are specific to this page.
	/// </summary>
	public const int T_VITALITY_YID = (TAG_VITALITY_OFFSET << 8) + 0x07;
	public const int T_VITALITY_DATA = (TAG_VITALITY_OFFSET << 8) + 0x08;
	public const int T_VITALITY_LIST = (TAG_VITALITY_OFFSET << 8) + 0x09;
	public const int T_VITALITY_ITEM = (TAG_VITALITY_OFFSET << 8) + 0x0A;
	public const int T_VITALITY_DESCRIPTION = (TAG_VITALITY_OFFSET << 8) + 0x0B;
	public const int T_VITALITY_TITLE = (TAG_VITALITY_OFFSET << 8) + 0x0C;
	public const int T_VITALITY_SINCE = (TAG_VITALITY_OFFSET << 8) + 0x0D;
	public const int T_VITALITY_NSID = (TAG_VITALITY_OFFSET << 8) + 0x0E;
	public const int T_VITALITY_USERNAME = (TAG_VITALITY_OFFSET << 8) + 0x0F;
	public const int T_VITALITY_PHOTO = (TAG_VITALITY_OFFSET << 8) + 0x10;
	public const int T_VITALITY_HEADSHOT = (TAG_VITALITY_OFFSET << 8) + 0x11;
	public const int T_VITALITY_SOURCE = (TAG_VITALITY_OFFSET << 8) + 0x12;
	public const int T_VITALITY_TARGET = (TAG_VITALITY_OFFSET << 8) + 0x13;
	public const int T_VITALITY_ITEMS = (TAG_VITALITY_OFFSET << 8) + 0x14;
	public const int T_VITALITY_ALERT = (TAG_VITALITY_OFFSET << 8) + 0x15;
	public const int T_VITALITY_MESSAGE = (TAG_VITALITY_OFFSET << 8) + 0x16;
	public const int T_VITALITY_CLEAR = (TAG_VITALITY_OFFSET << 8) + 0x17;
	public const int T_VITALITY_ABID = (TAG_VITALITY_OFFSET << 8) + 0x18;
	//
	// System defined attribute values:
	//
	public const int AN_VITALITY_TYPE = (ATTR_VITALITY_OFFSET << 8) + 0x00;
	/// <summary>
	/// Attribute names start at 0x0C00 (3072) and run contiguously to SENDER at 0x0C10 (3088).
	/// </summary>
	public const int AN_VITALITY_ID = (ATTR_VITALITY_OFFSET << 8) + 0x01;
	public const int AN_VITALITY_CODE = (ATTR_VITALITY_OFFSET << 8) + 0x02;
	public const int AN_VITALITY_RETRY = (ATTR_VITALITY_OFFSET << 8) + 0x03;
	public const int AN_VITALITY_MORE = (ATTR_VITALITY_OFFSET << 8) + 0x04;
	public const int AN_VITALITY_TIMESTAMP = (ATTR_VITALITY_OFFSET << 8) + 0x05;
	/// <summary>
	/// Index 0x06 here is PROPERTY, while the Util and Weather pages put COUNT at 0x06.
	/// AN_VITALITY_COUNT sits at 0x08 instead, so same-named attributes cannot be assumed to share
	/// an index across pages.
	/// </summary>
	public const int AN_VITALITY_PROPERTY = (ATTR_VITALITY_OFFSET << 8) + 0x06;
	public const int AN_VITALITY_TOTAL = (ATTR_VITALITY_OFFSET << 8) + 0x07;
	public const int AN_VITALITY_COUNT = (ATTR_VITALITY_OFFSET << 8) + 0x08;
	public const int AN_VITALITY_URL = (ATTR_VITALITY_OFFSET << 8) + 0x09;
	public const int AN_VITALITY_SIGNATURE = (ATTR_VITALITY_OFFSET << 8) + 0x0A;
	public const int AN_VITALITY_CLASS = (ATTR_VITALITY_OFFSET << 8) + 0x0B;
	public const int AN_VITALITY_UID = (ATTR_VITALITY_OFFSET << 8) + 0x0C;
	public const int AN_VITALITY_NSID = (ATTR_VITALITY_OFFSET << 8) + 0x0D;
	public const int AN_VITALITY_YID = (ATTR_VITALITY_OFFSET << 8) + 0x0E;
	public const int AN_VITALITY_DESCRIPTION = (ATTR_VITALITY_OFFSET << 8) + 0x0F;
	public const int AN_VITALITY_SENDER = (ATTR_VITALITY_OFFSET << 8) + 0x10;
	//
	// System defined attribute values:
	//
	public const int AV_VITALITY_COMMANDS = (ATTR_VITALITY_OFFSET << 8) + 0x00;
	/// <summary>
	/// Values use the same 0x0C00 base as names, so each value equals a name numerically. For
	/// example, GET_AB at 0x0C05 equals AN_VITALITY_TIMESTAMP.
	/// </summary>
	public const int AV_VITALITY_PERMANENT = (ATTR_VITALITY_OFFSET << 8) + 0x01;
	public const int AV_VITALITY_TEMPORARY = (ATTR_VITALITY_OFFSET << 8) + 0x02;
	public const int AV_VITALITY_USAGE = (ATTR_VITALITY_OFFSET << 8) + 0x03;
	public const int AV_VITALITY_REFRESH = (ATTR_VITALITY_OFFSET << 8) + 0x04;
	/// <summary>
	/// The request kinds specific to this page begin at 0x05, after the five shared values COMMANDS
	/// through REFRESH.
	/// </summary>
	public const int AV_VITALITY_GET_AB = (ATTR_VITALITY_OFFSET << 8) + 0x05;
	public const int AV_VITALITY_GET_PULSE = (ATTR_VITALITY_OFFSET << 8) + 0x06;
	public const int AV_VITALITY_GET_USER = (ATTR_VITALITY_OFFSET << 8) + 0x07;
	public const int AV_VITALITY_COMMENT = (ATTR_VITALITY_OFFSET << 8) + 0x08;
	public const int AV_VITALITY_CONTACT = (ATTR_VITALITY_OFFSET << 8) + 0x09;
	public const int AV_VITALITY_STATUS = (ATTR_VITALITY_OFFSET << 8) + 0x0A;
	public const int AV_VITALITY_AVATAR = (ATTR_VITALITY_OFFSET << 8) + 0x0B;
	public const int AV_VITALITY_LOCATION = (ATTR_VITALITY_OFFSET << 8) + 0x0C;
	public const int AV_VITALITY_NAME = (ATTR_VITALITY_OFFSET << 8) + 0x0D;
	public const int AV_VITALITY_CHANGE_DESCRIPTION = (ATTR_VITALITY_OFFSET << 8) + 0x0E;
	public const int AV_VITALITY_CITY = (ATTR_VITALITY_OFFSET << 8) + 0x0F;
	public const int AV_VITALITY_CH_HEADSHOT = (ATTR_VITALITY_OFFSET << 8) + 0x10;
	public const int AV_VITALITY_FLICKR_COMMENT = (ATTR_VITALITY_OFFSET << 8) + 0x11;
	public const int AV_VITALITY_FLICKR_PHOTO = (ATTR_VITALITY_OFFSET << 8) + 0x12;
	public const int AV_VITALITY_RATE_REVIEW = (ATTR_VITALITY_OFFSET << 8) + 0x13;
	public const int AV_VITALITY_RECEIVED_COMMENT = (ATTR_VITALITY_OFFSET << 8) + 0x14;
	/// <summary>
	/// GET_ALERTS is the highest value, at 0x0C15 (3093), so a value appended after it would take
	/// 0x16.
	/// </summary>
	public const int AV_VITALITY_GET_ALERTS = (ATTR_VITALITY_OFFSET << 8) + 0x15;
	//
	// Pseudo boolean codes:
	//
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
