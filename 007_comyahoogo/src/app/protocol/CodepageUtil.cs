/*
 * Holds the integer codes for one WBXML code page of the protocol: tag tokens, attribute-name
 * tokens and attribute-value tokens. Each code is built the same way, with the page offset shifted
 * into the high byte and a small index in the low byte. The class holds only constants and one
 * null static field, so nothing here runs or needs a call order. Because the ints are const, their
 * values are compiled into every caller, so renumbering one means rebuilding the code that uses
 * it.
 */
using System;

namespace com.yahoo.go.app.protocol
{

public class CodepageUtil
{

	// WBXML definitions:
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	public const System.String NAMESPACE = null;
	public const System.String ENCODING = "UTF-8";

	// System default codepage:
	public const int TAG_PAGE_NUMBER = 5;
	public const int ATTR_PAGE_NUMBER = 1;
	public const int NAMESPACE_UTIL = 3;
	/// <summary>
	/// The tag offset 15 equals NAMESPACE_UTIL × TAG_PAGE_NUMBER (3 × 5), and the attribute offset
	/// 3 equals 3 × ATTR_PAGE_NUMBER. These are literals, not computed, so changing one does not
	/// move the others.
	/// </summary>
	public const int TAG_UTIL_OFFSET = 15;
	public const int ATTR_UTIL_OFFSET = 3;



	//
	// System defined tag values:
	//
	public const int T_UTIL_QUERY = (TAG_UTIL_OFFSET << 8) + 0x00;
	/// <summary>
	/// The high byte is 0x0F, so tags run from 0x0F00 (QUERY, 3840) to 0x0F0A (BINARY, 3850). The
	/// low byte limits one page to 256 entries.
	/// </summary>
	public const int T_UTIL_RESULT = (TAG_UTIL_OFFSET << 8) + 0x01;
	public const int T_UTIL_COMMANDS = (TAG_UTIL_OFFSET << 8) + 0x02;
	public const int T_UTIL_COMMAND = (TAG_UTIL_OFFSET << 8) + 0x03;
	public const int T_UTIL_ERROR = (TAG_UTIL_OFFSET << 8) + 0x04;
	public const int T_UTIL_COUNT = (TAG_UTIL_OFFSET << 8) + 0x05;
	public const int T_UTIL_FILTER = (TAG_UTIL_OFFSET << 8) + 0x06;
	public const int T_UTIL_IMAGESET = (TAG_UTIL_OFFSET << 8) + 0x07;
	public const int T_UTIL_IMAGE = (TAG_UTIL_OFFSET << 8) + 0x08;
	public const int T_UTIL_BINARYSET = (TAG_UTIL_OFFSET << 8) + 0x09;
	public const int T_UTIL_BINARY = (TAG_UTIL_OFFSET << 8) + 0x0A;
	//
	// System defined attribute values:
	//
	public const int AN_UTIL_TYPE = (ATTR_UTIL_OFFSET << 8) + 0x00;
	/// <summary>
	/// Attribute names start at 0x0300 (768). Indices 0x00–0x05, TYPE through TIMESTAMP, have the
	/// same order on the other code pages.
	/// </summary>
	public const int AN_UTIL_ID = (ATTR_UTIL_OFFSET << 8) + 0x01;
	public const int AN_UTIL_CODE = (ATTR_UTIL_OFFSET << 8) + 0x02;
	public const int AN_UTIL_RETRY = (ATTR_UTIL_OFFSET << 8) + 0x03;
	public const int AN_UTIL_MORE = (ATTR_UTIL_OFFSET << 8) + 0x04;
	public const int AN_UTIL_TIMESTAMP = (ATTR_UTIL_OFFSET << 8) + 0x05;
	public const int AN_UTIL_COUNT = (ATTR_UTIL_OFFSET << 8) + 0x06;
	public const int AN_UTIL_TOTAL = (ATTR_UTIL_OFFSET << 8) + 0x07;
	public const int AN_UTIL_WIDTH = (ATTR_UTIL_OFFSET << 8) + 0x08;
	public const int AN_UTIL_HEIGHT = (ATTR_UTIL_OFFSET << 8) + 0x09;
	public const int AN_UTIL_CROPX = (ATTR_UTIL_OFFSET << 8) + 0x0A;
	public const int AN_UTIL_CROPY = (ATTR_UTIL_OFFSET << 8) + 0x0B;
	public const int AN_UTIL_URL = (ATTR_UTIL_OFFSET << 8) + 0x0C;
	public const int AN_UTIL_SIGNATURE = (ATTR_UTIL_OFFSET << 8) + 0x0D;
	public const int AN_UTIL_STATUS = (ATTR_UTIL_OFFSET << 8) + 0x0E;
	public const int AN_UTIL_EXTRA = (ATTR_UTIL_OFFSET << 8) + 0x0F;
	//
	// System defined attribute values:
	//
	public const int AV_UTIL_COMMANDS = (ATTR_UTIL_OFFSET << 8) + 0x00;
	/// <summary>
	/// Attribute values reuse the name range, so AV_UTIL_COMMANDS and AN_UTIL_TYPE are both 0x0300.
	/// Only whether a name or a value is expected tells them apart.
	/// </summary>
	public const int AV_UTIL_PERMANENT = (ATTR_UTIL_OFFSET << 8) + 0x01;
	public const int AV_UTIL_TEMPORARY = (ATTR_UTIL_OFFSET << 8) + 0x02;
	public const int AV_UTIL_USAGE = (ATTR_UTIL_OFFSET << 8) + 0x03;
	public const int AV_UTIL_REFRESH = (ATTR_UTIL_OFFSET << 8) + 0x04;
	public const int AV_UTIL_UTIL = (ATTR_UTIL_OFFSET << 8) + 0x05;
	public const int AV_UTIL_RESIZEIMAGE = (ATTR_UTIL_OFFSET << 8) + 0x06;
	public const int AV_UTIL_GETBINARY = (ATTR_UTIL_OFFSET << 8) + 0x07;
	//
	// Pseudo boolean codes:
	//
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
