/*
 * Holds the integer codes for the widgets WBXML code page, together with a lowercase text name for
 * most tags and a table that lists those names in tag order. Each numeric code packs the page
 * offset into the high byte and an index into the low byte. The tag codes and the name table are
 * kept in step only by listing order: two tags have no name, so the table is shorter than the tag
 * range. Apart from the name table and the null STANDALONE field, all members are compile-time
 * constants, and nothing here holds mutable state or needs a call order.
 */
using System;

namespace com.yahoo.go.app.protocol
{

public class CodepageWidgets
{

	// WBXML definitions:
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	public const System.String NAMESPACE = null;
	public const System.String ENCODING = "UTF-8";

	// System default codepage:
	public const int TAG_PAGE_NUMBER = 5;
	public const int ATTR_PAGE_NUMBER = 1;
	public const int NAMESPACE_WIDGETS = 16;
	/// <summary>
	/// The tag offset 80 equals NAMESPACE_WIDGETS × TAG_PAGE_NUMBER (16 × 5), and the attribute
	/// offset 16 equals 16 × ATTR_PAGE_NUMBER. The attribute constants below are built from
	/// ATTR_WIDGET_OFFSET, spelled in the singular.
	/// </summary>
	public const int TAG_WIDGETS_OFFSET = 80;
	public const int ATTR_WIDGET_OFFSET = 16;



	//
	// System defined tag values:
	//
	public const int T_WIDGETS_QUERY = (TAG_WIDGETS_OFFSET << 8) + 0x00;
	/// <summary>
	/// The high byte is 0x50 (20480), so the 31 tags run from QUERY at 0x5000 to HEADER at 0x501E
	/// (20510).
	/// </summary>
	public const int T_WIDGETS_RESULT = (TAG_WIDGETS_OFFSET << 8) + 0x01;
	public const int T_WIDGETS_COMMANDS = (TAG_WIDGETS_OFFSET << 8) + 0x02;
	public const int T_WIDGETS_COMMAND = (TAG_WIDGETS_OFFSET << 8) + 0x03;
	public const int T_WIDGETS_ERROR = (TAG_WIDGETS_OFFSET << 8) + 0x04;
	public const int T_WIDGETS_COUNT = (TAG_WIDGETS_OFFSET << 8) + 0x05;
	public const int T_WIDGETS_FILTER = (TAG_WIDGETS_OFFSET << 8) + 0x06;
	/// <summary>
	/// WIDGET at 0x07 is the first tag specific to this page, after the seven shared ones QUERY
	/// through FILTER.
	/// </summary>
	public const int T_WIDGETS_WIDGET = (TAG_WIDGETS_OFFSET << 8) + 0x07;
	public const int T_WIDGETS_MODEL = (TAG_WIDGETS_OFFSET << 8) + 0x08;
	public const int T_WIDGETS_PAGE = (TAG_WIDGETS_OFFSET << 8) + 0x09;
	public const int T_WIDGETS_STRING = (TAG_WIDGETS_OFFSET << 8) + 0x0A;
	public const int T_WIDGETS_NAME = (TAG_WIDGETS_OFFSET << 8) + 0x0B;
	public const int T_WIDGETS_DESCRIPTION = (TAG_WIDGETS_OFFSET << 8) + 0x0C;
	public const int T_WIDGETS_AUTHOR = (TAG_WIDGETS_OFFSET << 8) + 0x0D;
	public const int T_WIDGETS_VERSION = (TAG_WIDGETS_OFFSET << 8) + 0x0E;
	public const int T_WIDGETS_ID = (TAG_WIDGETS_OFFSET << 8) + 0x0F;
	public const int T_WIDGETS_WEBSITE = (TAG_WIDGETS_OFFSET << 8) + 0x10;
	public const int T_WIDGETS_LIST = (TAG_WIDGETS_OFFSET << 8) + 0x11;
	public const int T_WIDGETS_ICON = (TAG_WIDGETS_OFFSET << 8) + 0x12;
	/// <summary>
	/// EMAIL (0x13) and RIGHTS (0x14) have no string constant below and no entry in
	/// T_WIDGETS_STR_TABLE. Every other tag has both.
	/// </summary>
	public const int T_WIDGETS_EMAIL = (TAG_WIDGETS_OFFSET << 8) + 0x13;
	public const int T_WIDGETS_RIGHTS = (TAG_WIDGETS_OFFSET << 8) + 0x14;
	public const int T_WIDGETS_RESID = (TAG_WIDGETS_OFFSET << 8) + 0x15;
	public const int T_WIDGETS_WIDGETID = (TAG_WIDGETS_OFFSET << 8) + 0x16;
	public const int T_WIDGETS_SUBMISSIONID = (TAG_WIDGETS_OFFSET << 8) + 0x17;
	public const int T_WIDGETS_PAGEID = (TAG_WIDGETS_OFFSET << 8) + 0x18;
	public const int T_WIDGETS_URL = (TAG_WIDGETS_OFFSET << 8) + 0x19;
	public const int T_WIDGETS_METHOD = (TAG_WIDGETS_OFFSET << 8) + 0x1A;
	public const int T_WIDGETS_CONTENTTYPE = (TAG_WIDGETS_OFFSET << 8) + 0x1B;
	public const int T_WIDGETS_CONTENTCODING = (TAG_WIDGETS_OFFSET << 8) + 0x1C;
	public const int T_WIDGETS_BODY = (TAG_WIDGETS_OFFSET << 8) + 0x1D;
	public const int T_WIDGETS_HEADER = (TAG_WIDGETS_OFFSET << 8) + 0x1E;
	/// <summary>
	/// Each string is the lowercase form of its tag's name. These strings, in this order, make up
	/// T_WIDGETS_STR_TABLE.
	/// </summary>
	public const System.String T_WIDGETS_STR_QUERY = "query";
	public const System.String T_WIDGETS_STR_RESULT = "result";
	public const System.String T_WIDGETS_STR_COMMANDS = "commands";
	public const System.String T_WIDGETS_STR_COMMAND = "command";
	public const System.String T_WIDGETS_STR_ERROR = "error";
	public const System.String T_WIDGETS_STR_COUNT = "count";
	public const System.String T_WIDGETS_STR_FILTER = "filter";
	public const System.String T_WIDGETS_STR_WIDGET = "widget";
	public const System.String T_WIDGETS_STR_MODEL = "model";
	public const System.String T_WIDGETS_STR_PAGE = "page";
	public const System.String T_WIDGETS_STR_STRING = "string";
	public const System.String T_WIDGETS_STR_NAME = "name";
	public const System.String T_WIDGETS_STR_DESCRIPTION = "description";
	public const System.String T_WIDGETS_STR_AUTHOR = "author";
	public const System.String T_WIDGETS_STR_VERSION = "version";
	public const System.String T_WIDGETS_STR_ID = "id";
	public const System.String T_WIDGETS_STR_WEBSITE = "website";
	public const System.String T_WIDGETS_STR_LIST = "list";
	public const System.String T_WIDGETS_STR_ICON = "icon";
	/// <summary>
	/// RESID has the tag code 0x5015, with low byte 21, but sits at index 19 in the name table.
	/// This is because the two unnamed tags before it are skipped.
	/// </summary>
	public const System.String T_WIDGETS_STR_RESID = "resid";
	public const System.String T_WIDGETS_STR_WIDGETID = "widgetid";
	public const System.String T_WIDGETS_STR_SUBMISSIONID = "submissionid";
	public const System.String T_WIDGETS_STR_PAGEID = "pageid";
	public const System.String T_WIDGETS_STR_URL = "url";
	public const System.String T_WIDGETS_STR_METHOD = "method";
	public const System.String T_WIDGETS_STR_CONTENTTYPE = "contenttype";
	public const System.String T_WIDGETS_STR_CONTENTCODING = "contentcoding";
	public const System.String T_WIDGETS_STR_BODY = "body";
	public const System.String T_WIDGETS_STR_HEADER = "header";
	//
	// System defined attribute values:
	//
	public const int AN_WIDGETS_TYPE = (ATTR_WIDGET_OFFSET << 8) + 0x00;
	/// <summary>
	/// Attribute names start at 0x1000 (4096). After the six shared ones, only NAME at 0x1006 is
	/// specific to this page.
	/// </summary>
	public const int AN_WIDGETS_ID = (ATTR_WIDGET_OFFSET << 8) + 0x01;
	public const int AN_WIDGETS_CODE = (ATTR_WIDGET_OFFSET << 8) + 0x02;
	public const int AN_WIDGETS_RETRY = (ATTR_WIDGET_OFFSET << 8) + 0x03;
	public const int AN_WIDGETS_MORE = (ATTR_WIDGET_OFFSET << 8) + 0x04;
	public const int AN_WIDGETS_TIMESTAMP = (ATTR_WIDGET_OFFSET << 8) + 0x05;
	public const int AN_WIDGETS_NAME = (ATTR_WIDGET_OFFSET << 8) + 0x06;
	//
	// System defined attribute values:
	//
	public const int AV_WIDGETS_COMMANDS = (ATTR_WIDGET_OFFSET << 8) + 0x00;
	/// <summary>
	/// Values share the 0x1000 base with the names, so PERMANENT at 0x1001 equals AN_WIDGETS_ID.
	/// </summary>
	public const int AV_WIDGETS_PERMANENT = (ATTR_WIDGET_OFFSET << 8) + 0x01;
	public const int AV_WIDGETS_TEMPORARY = (ATTR_WIDGET_OFFSET << 8) + 0x02;
	public const int AV_WIDGETS_USAGE = (ATTR_WIDGET_OFFSET << 8) + 0x03;
	public const int AV_WIDGETS_REFRESH = (ATTR_WIDGET_OFFSET << 8) + 0x04;
	/// <summary>
	/// The package requests start at 0x05. LISTPACKAGES, at 0x1005, has the same number as
	/// AN_WIDGETS_TIMESTAMP.
	/// </summary>
	public const int AV_WIDGETS_LISTPACKAGES = (ATTR_WIDGET_OFFSET << 8) + 0x05;
	public const int AV_WIDGETS_GETPACKAGE = (ATTR_WIDGET_OFFSET << 8) + 0x06;
	public const int AV_WIDGETS_GETPACKAGERES = (ATTR_WIDGET_OFFSET << 8) + 0x07;
	/// <summary>
	/// The page's own value; it follows the package commands, at 0x1008.
	/// </summary>
	public const int AV_WIDGETS_WIDGETS = (ATTR_WIDGET_OFFSET << 8) + 0x08;
	//
	// Pseudo boolean codes:
	//
	public static readonly javaNet.lang.Boolean STANDALONE = null;
	/// <summary>
	/// The table holds 29 names. A table index matches a tag's low byte only from query to icon
	/// (0–18). From resid on, the index is two lower, so header is at 28 while its tag low byte is
	/// 0x1E (30). Low bytes 29 and 30 are past the end of the array.
	/// </summary>
	public static readonly System.String[] T_WIDGETS_STR_TABLE =  new System.String[]{T_WIDGETS_STR_QUERY, T_WIDGETS_STR_RESULT, T_WIDGETS_STR_COMMANDS, T_WIDGETS_STR_COMMAND, T_WIDGETS_STR_ERROR, T_WIDGETS_STR_COUNT, T_WIDGETS_STR_FILTER, T_WIDGETS_STR_WIDGET, T_WIDGETS_STR_MODEL, T_WIDGETS_STR_PAGE, T_WIDGETS_STR_STRING, T_WIDGETS_STR_NAME, T_WIDGETS_STR_DESCRIPTION, T_WIDGETS_STR_AUTHOR, T_WIDGETS_STR_VERSION, T_WIDGETS_STR_ID, T_WIDGETS_STR_WEBSITE, T_WIDGETS_STR_LIST, T_WIDGETS_STR_ICON, T_WIDGETS_STR_RESID, T_WIDGETS_STR_WIDGETID, T_WIDGETS_STR_SUBMISSIONID, T_WIDGETS_STR_PAGEID, T_WIDGETS_STR_URL, T_WIDGETS_STR_METHOD, T_WIDGETS_STR_CONTENTTYPE, T_WIDGETS_STR_CONTENTCODING, T_WIDGETS_STR_BODY, T_WIDGETS_STR_HEADER};
}
}
