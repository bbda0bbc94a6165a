/*
 * Holds the integer codes for the weather WBXML code page: tags for locations, forecasts and
 * conditions, attribute names for their readings, and attribute values that pick a weather
 * request. Each code is the page offset shifted left by eight bits plus an index in the low byte,
 * and each group counts up from zero without gaps. The members are compile-time constants plus one
 * null readonly field, so there is no shared state and no call order. Tags, attribute names and
 * attribute values are separate spaces, so the same word can have different codes in different
 * groups.
 */
using System;

namespace com.yahoo.go.app.protocol
{

public class CodepageWeather
{

	// WBXML definitions:
	internal const int MBOOSTER_MAX_INSTANCES = 0;
	public const System.String NAMESPACE = null;
	public const System.String ENCODING = "UTF-8";

	// System default codepage:
	public const int TAG_PAGE_NUMBER = 5;
	public const int ATTR_PAGE_NUMBER = 1;
	public const int NAMESPACE_WEATHER = 4;
	/// <summary>
	/// The tag offset 20 equals NAMESPACE_WEATHER × TAG_PAGE_NUMBER (4 × 5), and the attribute
	/// offset 4 equals 4 × ATTR_PAGE_NUMBER. Both are written as literals, so they must be updated
	/// together with NAMESPACE_WEATHER.
	/// </summary>
	public const int TAG_WEATHER_OFFSET = 20;
	public const int ATTR_WEATHER_OFFSET = 4;



	//
	// System defined tag values:
	//
	public const int T_WEATHER_QUERY = (TAG_WEATHER_OFFSET << 8) + 0x00;
	/// <summary>
	/// The high byte is 0x14 (5120), so tags run from QUERY at 0x1400 to COUNTRYNAME at 0x1419
	/// (5145), a total of 26 tags.
	/// </summary>
	public const int T_WEATHER_RESULT = (TAG_WEATHER_OFFSET << 8) + 0x01;
	public const int T_WEATHER_COMMANDS = (TAG_WEATHER_OFFSET << 8) + 0x02;
	public const int T_WEATHER_COMMAND = (TAG_WEATHER_OFFSET << 8) + 0x03;
	public const int T_WEATHER_ERROR = (TAG_WEATHER_OFFSET << 8) + 0x04;
	public const int T_WEATHER_COUNT = (TAG_WEATHER_OFFSET << 8) + 0x05;
	public const int T_WEATHER_FILTER = (TAG_WEATHER_OFFSET << 8) + 0x06;
	/// <summary>
	/// LIST at 0x07 is the first tag specific to this page. The seven before it follow the order
	/// shared with the other code pages.
	/// </summary>
	public const int T_WEATHER_LIST = (TAG_WEATHER_OFFSET << 8) + 0x07;
	public const int T_WEATHER_ITEM = (TAG_WEATHER_OFFSET << 8) + 0x08;
	public const int T_WEATHER_ID = (TAG_WEATHER_OFFSET << 8) + 0x09;
	public const int T_WEATHER_CITY = (TAG_WEATHER_OFFSET << 8) + 0x0A;
	public const int T_WEATHER_COUNTRY = (TAG_WEATHER_OFFSET << 8) + 0x0B;
	public const int T_WEATHER_REGION = (TAG_WEATHER_OFFSET << 8) + 0x0C;
	public const int T_WEATHER_PHRASE = (TAG_WEATHER_OFFSET << 8) + 0x0D;
	/// <summary>
	/// T_WEATHER_OFFSET is an ordinary tag code, 0x140E (5134), not the page shift.
	/// TAG_WEATHER_OFFSET is the shift, and the two are easy to confuse.
	/// </summary>
	public const int T_WEATHER_OFFSET = (TAG_WEATHER_OFFSET << 8) + 0x0E;
	public const int T_WEATHER_UNIT = (TAG_WEATHER_OFFSET << 8) + 0x0F;
	public const int T_WEATHER_LOCATION = (TAG_WEATHER_OFFSET << 8) + 0x10;
	/// <summary>
	/// UNITS (0x11) is a separate tag from UNIT (0x0F). The one-letter difference is the only thing
	/// telling them apart in code.
	/// </summary>
	public const int T_WEATHER_UNITS = (TAG_WEATHER_OFFSET << 8) + 0x11;
	public const int T_WEATHER_WIND = (TAG_WEATHER_OFFSET << 8) + 0x12;
	public const int T_WEATHER_ATMOSPHERE = (TAG_WEATHER_OFFSET << 8) + 0x13;
	public const int T_WEATHER_ASTRONOMY = (TAG_WEATHER_OFFSET << 8) + 0x14;
	public const int T_WEATHER_CONDITION = (TAG_WEATHER_OFFSET << 8) + 0x15;
	public const int T_WEATHER_FORECAST = (TAG_WEATHER_OFFSET << 8) + 0x16;
	public const int T_WEATHER_LANGUAGE = (TAG_WEATHER_OFFSET << 8) + 0x17;
	public const int T_WEATHER_REGIONNAME = (TAG_WEATHER_OFFSET << 8) + 0x18;
	public const int T_WEATHER_COUNTRYNAME = (TAG_WEATHER_OFFSET << 8) + 0x19;
	//
	// System defined attribute values:
	//
	public const int AN_WEATHER_TYPE = (ATTR_WEATHER_OFFSET << 8) + 0x00;
	/// <summary>
	/// Attribute names start at 0x0400 (1024). The 32 names fill indices 0x00–0x1F without gaps,
	/// ending at COUNTRYNAME, 0x041F (1055).
	/// </summary>
	public const int AN_WEATHER_ID = (ATTR_WEATHER_OFFSET << 8) + 0x01;
	public const int AN_WEATHER_CODE = (ATTR_WEATHER_OFFSET << 8) + 0x02;
	public const int AN_WEATHER_RETRY = (ATTR_WEATHER_OFFSET << 8) + 0x03;
	public const int AN_WEATHER_MORE = (ATTR_WEATHER_OFFSET << 8) + 0x04;
	public const int AN_WEATHER_TIMESTAMP = (ATTR_WEATHER_OFFSET << 8) + 0x05;
	public const int AN_WEATHER_COUNT = (ATTR_WEATHER_OFFSET << 8) + 0x06;
	public const int AN_WEATHER_TOTAL = (ATTR_WEATHER_OFFSET << 8) + 0x07;
	/// <summary>
	/// CITY, REGION and COUNTRY appear both as attribute names (0x0408–0x040A) and as tags
	/// (0x140A–0x140C). Their codes differ because tags and attributes use different offsets.
	/// </summary>
	public const int AN_WEATHER_CITY = (ATTR_WEATHER_OFFSET << 8) + 0x08;
	public const int AN_WEATHER_REGION = (ATTR_WEATHER_OFFSET << 8) + 0x09;
	public const int AN_WEATHER_COUNTRY = (ATTR_WEATHER_OFFSET << 8) + 0x0A;
	public const int AN_WEATHER_TEMPERATURE = (ATTR_WEATHER_OFFSET << 8) + 0x0B;
	public const int AN_WEATHER_DISTANCE = (ATTR_WEATHER_OFFSET << 8) + 0x0C;
	public const int AN_WEATHER_PRESSURE = (ATTR_WEATHER_OFFSET << 8) + 0x0D;
	public const int AN_WEATHER_SPEED = (ATTR_WEATHER_OFFSET << 8) + 0x0E;
	public const int AN_WEATHER_CHILL = (ATTR_WEATHER_OFFSET << 8) + 0x0F;
	public const int AN_WEATHER_DIRECTION = (ATTR_WEATHER_OFFSET << 8) + 0x10;
	public const int AN_WEATHER_HUMIDITY = (ATTR_WEATHER_OFFSET << 8) + 0x11;
	public const int AN_WEATHER_VISIBILITY = (ATTR_WEATHER_OFFSET << 8) + 0x12;
	public const int AN_WEATHER_RISING = (ATTR_WEATHER_OFFSET << 8) + 0x13;
	public const int AN_WEATHER_SUNRISE = (ATTR_WEATHER_OFFSET << 8) + 0x14;
	public const int AN_WEATHER_SUNSET = (ATTR_WEATHER_OFFSET << 8) + 0x15;
	/// <summary>
	/// TEMP (0x16) is a separate token from TEMPERATURE (0x0B). Each one decodes only to its own
	/// name.
	/// </summary>
	public const int AN_WEATHER_TEMP = (ATTR_WEATHER_OFFSET << 8) + 0x16;
	public const int AN_WEATHER_TIME = (ATTR_WEATHER_OFFSET << 8) + 0x17;
	public const int AN_WEATHER_TEXT = (ATTR_WEATHER_OFFSET << 8) + 0x18;
	public const int AN_WEATHER_DAYOFWEEK = (ATTR_WEATHER_OFFSET << 8) + 0x19;
	public const int AN_WEATHER_LOW = (ATTR_WEATHER_OFFSET << 8) + 0x1A;
	public const int AN_WEATHER_HIGH = (ATTR_WEATHER_OFFSET << 8) + 0x1B;
	public const int AN_WEATHER_MOONFACEVISABLE = (ATTR_WEATHER_OFFSET << 8) + 0x1C;
	public const int AN_WEATHER_MOONPHASE = (ATTR_WEATHER_OFFSET << 8) + 0x1D;
	public const int AN_WEATHER_REGIONNAME = (ATTR_WEATHER_OFFSET << 8) + 0x1E;
	public const int AN_WEATHER_COUNTRYNAME = (ATTR_WEATHER_OFFSET << 8) + 0x1F;
	//
	// System defined attribute values:
	//
	public const int AV_WEATHER_COMMANDS = (ATTR_WEATHER_OFFSET << 8) + 0x00;
	/// <summary>
	/// Attribute values share the 0x0400 base with the names, so the codes overlap numerically. For
	/// example, COMMANDS at 0x0400 equals AN_WEATHER_TYPE.
	/// </summary>
	public const int AV_WEATHER_PERMANENT = (ATTR_WEATHER_OFFSET << 8) + 0x01;
	public const int AV_WEATHER_TEMPORARY = (ATTR_WEATHER_OFFSET << 8) + 0x02;
	public const int AV_WEATHER_USAGE = (ATTR_WEATHER_OFFSET << 8) + 0x03;
	public const int AV_WEATHER_REFRESH = (ATTR_WEATHER_OFFSET << 8) + 0x04;
	/// <summary>
	/// From 0x05 onward the values name weather requests. WEATHER at 0x0405 has the same number as
	/// AN_WEATHER_TIMESTAMP.
	/// </summary>
	public const int AV_WEATHER_WEATHER = (ATTR_WEATHER_OFFSET << 8) + 0x05;
	public const int AV_WEATHER_GET_LOCATIONID = (ATTR_WEATHER_OFFSET << 8) + 0x06;
	public const int AV_WEATHER_GET_FORECAST_BY_LOCATIONID = (ATTR_WEATHER_OFFSET << 8) + 0x07;
	public const int AV_WEATHER_GET_FORECAST_BY_LOCATION = (ATTR_WEATHER_OFFSET << 8) + 0x08;
	public const int AV_WEATHER_GET_MY_LOCATIONS = (ATTR_WEATHER_OFFSET << 8) + 0x09;
	public const int AV_WEATHER_GET_SAVED_LOCATIONS = (ATTR_WEATHER_OFFSET << 8) + 0x0A;
	public const int AV_WEATHER_ADD_SAVED_LOCATION = (ATTR_WEATHER_OFFSET << 8) + 0x0B;
	/// <summary>
	/// REMOVE_SAVED_LOCATION is the highest value, at 0x040C (1036), so an added value would take
	/// 0x0D.
	/// </summary>
	public const int AV_WEATHER_REMOVE_SAVED_LOCATION = (ATTR_WEATHER_OFFSET << 8) + 0x0C;
	//
	// Pseudo boolean codes:
	//
	public static readonly javaNet.lang.Boolean STANDALONE = null;
}
}
