/*
 * Static helpers used across the app: text templating (buildString), stream and line readers, an
 * MD5 digest, calendar and timestamp formatting, location arrays, locale lookup, series-based math
 * functions and input validators. Location data travels as object arrays indexed by the LOC_*
 * constants: parseLOC builds them, and getAddressFromLoc, checkLocaleIdentical and isLocationValid
 * read them. Date and time helpers go through getCalendar, which hands out one shared Calendar and
 * sets the s_timeZone offset on first use; several callers that read many fields lock on
 * typeof(Util) so the calendar's time is not reset in between. The intl and locale loaders build
 * on split and readUTF8Line, and many formatters and validators return Str.t entries, filled in
 * through buildString where they take values.
 */
namespace com.yahoo.go.util
{
	using RallaLin = com.yahoo.go.app.RallaLin;
	using Str = com.yahoo.go.skinui.Str;
	using InputStream = javaNet.io.InputStream;
	using StringBuffer = javaNet.lang.StringBuffer;
	using Calendar = javaNet.util.Calendar;
	using Date = javaNet.util.Date;
	using Graphics = javax.microedition.lcdui.Graphics;
	using Image = javax.microedition.lcdui.Image;
	using System;

	public partial class Util
	{
		 internal const int MBOOSTER_MAX_INSTANCES = 1;

		 /// <summary>
		 /// Column indices into each row returned by loadIntlData; rows shorter than
		 /// INTL_ARRAY_LENGTH are padded with nulls up to it, and getLocale_string only uses rows
		 /// of exactly that length.
		 /// </summary>
		 public const int INTL_CODE = 0;
		 public const int INTL_LABEL = 1;
		 public const int INTL_LANGUAGE_CODE = 2;
		 public const int INTL_COUNTRY_CODE = 3;
		 public const int INTL_ARRAY_LENGTH = 4;

		 /// <summary>
		 /// Unit codes for unitConversion; only UNIT_DIST_M and UNIT_DIST_FOOT are handled as the
		 /// source unit.
		 /// </summary>
		 public const int UNIT_DIST_M = 0;
		 public const int UNIT_DIST_FOOT = 1;
		 public const int UNIT_DIST_KM = 2;
		 public const int UNIT_DIST_YARD = 3;
		 public const int UNIT_DIST_MI = 4;
		 /// <summary>
		 /// Feet per metre and kilometres per metre; yards and miles are reached through feet, so
		 /// metre-to-yard multiplies by both CONST_1M_1FOOT and CONST_1FOOT_1YARD.
		 /// </summary>
		 private const double CONST_1M_1FOOT = 3.2808399;
		 private const double CONST_1M_1KM = 0.001;
		 private static double CONST_1FOOT_1YARD = 0.3333333333333333;
		 private const double CONST_1FOOT_1MILE = 0.00019;

		 /// <summary>
		 /// Slot indices into a location array of LOC_ARRAY_LENGTH objects; LOC_LATLON holds a
		 /// two-element string array {lat, lon}, LOC_TYPE a javaNet.lang.Integer of LOC_FLAG_*
		 /// bits, and the text slots hold strings.
		 /// </summary>
		 public const int LOC_LATLON = 0;
		 public const int LOC_CITY = 1;
		 public const int LOC_STATE = 2;
		 public const int LOC_STREET = 3;
		 public const int LOC_COUNTRY = 4;
		 public const int LOC_NAME = 5;
		 public const int LOC_ZIP = 6;
		 public const int LOC_WOEID = 7;
		 public const int LOC_LOKEY = 8;
		 public const int LOC_TYPE = 9;
		 public const int LOC_RADIUS = 10;
		 public const int LOC_SOURCE_TYPE = 11;
		 public const int LOC_SOURCE_CATEGORY = 12;
		 public const int LOC_QUALITY = 13;
		 public const int LOC_SPEED = 14;
		 public const int LOC_CSZ = 15;
		 public const int LOC_PLACARD = 16;
		 public const int LOC_ARRAY_LENGTH = 17;
		 /// <summary>
		 /// Bits combined in the LOC_TYPE integer; parseLOC stores 1, which is LOC_FLAG_IS_ADRESS,
		 /// and getAddressFromLoc tests the GPS and cell bits together.
		 /// </summary>
		 public const int LOC_FLAG_IS_ADRESS = 1;
		 public const int LOC_FLAG_IS_GPS_POSITION = 2;
		 public const int LOC_FLAG_UNRELIABLE = 4;
		 public const int LOC_FLAG_IS_FOLLOW_MODE = 8;
		 public const int LOC_FLAG_IS_CELL_POSITION = 0x10;

		 /// <summary>
		 /// Bit flags for getAddressFromLoc, combined with |; each one is tested on its own, so any
		 /// mix can be set.
		 /// </summary>
		 public const int LOC2STRING_FLAG_NO_FLAGS = 0;
		 public const int LOC2STRING_FLAG_REPLACE_WITH_NAME = 1;
		 public const int LOC2STRING_FLAG_JUST_CITY_STATE = 2;
		 public const int LOC2STRING_FLAG_JUST_CITY = 4;
		 public const int LOC2STRING_FLAG_NO_STATE_IF_DUB = 8;
		 public const int LOC2STRING_FLAG_WITH_LAT_LON = 0x10;
		 public const int LOC2STRING_FLAG_LAT_LON_OPTIONAL = 0x20;
		 public const int LOC2STRING_FLAG_NO_UI = 0x40;
		 public const int LOC2STRING_INCLUDE_COUNTRY = 0x80;
		 public const int LOC2STRING_IF_AUTO_LOC_SHOW_LAT_LON = 0x100;

		 /// <summary>
		 /// Lower-case digits used by rhex, so hex digests come out in lower case.
		 /// </summary>
		 public static readonly char[] HEX_CHARS = new char[] {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f'};
		 /// <summary>
		 /// Created on the first getCalendar call and then reused; every getCalendar call
		 /// overwrites its time, so a returned instance is only valid until the next call.
		 /// </summary>
		 private static Calendar sm_calendar = null;
		 /// <summary>
		 /// Offset from UTC in seconds, set once when sm_calendar is created; it stays 0 when
		 /// PhoneConstants.TimeCorrection is non-zero at that moment.
		 /// </summary>
		 private static int s_timeZone = 0;
		 /// <summary>
		 /// Multiply degrees by this to get radians.
		 /// </summary>
		 public static double RAD_PER_DEG = 0.017453292519943295;

		 /// <summary>
		 /// Fills a template: %1 to %9 take data[0] to data[8] by position, each %s takes the next
		 /// element through its own counter, and %% yields one %. For "Hi %1, %s!" with {"A","B"}
		 /// the result is "Hi A, A!", since the first %s starts at data[0] whatever positional
		 /// placeholders came before. A null element is written as "&lt;null&gt;", a position past
		 /// the end of data produces nothing, and a % followed by any other character, or ending
		 /// the string, is copied unchanged.
		 /// </summary>
		 public static string buildString(string @base, object[] data)
		 {
			  // A null template gives "", and null data returns the template as is, so even %%
			  // stays doubled.
			  if (@base == null)
			  {
					return "";
			  }
			  if (data == null)
			  {
					return @base;
			  }

			  // consider every % as variable replace-point

			  StringBuffer result = new StringBuffer(@base.Length + 10 * data.Length);
			  // pos marks the start of template text not yet copied; pos2 is the scan position for
			  // the next %.
			  int pos = 0;
			  int pos2 = 0;
			  int dataid = 0;
			  while ((pos2 = @base.IndexOf('%', pos2)) != -1)
			  {
					// pos2 now points at the character after the %.
					pos2++;
					// A trailing % has nothing after it; the loop stops and the final append
					// copies it.
					if (pos2 == @base.Length)
					{
						 break;
					}
					// parse
					char c = @base[pos2];
					if (c >= '1' && c <= '9')
					{
						 // Copies the text before the %, which sits at pos2 - 1, then skips both
						 // characters of the placeholder.
						 result.append(@base.Substring(pos, pos2 - 1 - pos));
						 pos = pos2 = pos2 + 1;
						 // '1' maps to index 0, so %9 reads data[8].
						 int v = c - '1';
						 // An out-of-range position produces nothing, but the placeholder is still
						 // consumed.
						 if (v < data.Length)
						 {
							  object o = data[v];
							  if (o == null)
							  {
									result.append("<null>");
							  }
							  else
							  {
									result.append(o);
							  }
						 }
					}
					else if (c == 's')
					{
						 result.append(@base.Substring(pos, pos2 - 1 - pos));
						 pos = pos2 = pos2 + 1;
						 if (dataid < data.Length)
						 {
							  object o = data[dataid];
							  if (o == null)
							  {
									result.append("<null>");
							  }
							  else
							  {
									result.append(o);
							  }
						 }
						 // The sequential counter advances even when data is exhausted, so later
						 // %s placeholders also produce nothing.
						 dataid++;
					}
					else if (c == '%')
					{
						 // its %-escaping: not a var => leave it as %
						 result.append(@base.Substring(pos, pos2 - pos));
						 pos = pos2 = pos2 + 1;
					}
			  }
			  // Appends the tail, including any %x pair with an unrecognised x, which never moved
			  // pos and so is copied literally.
			  result.append(@base.Substring(pos));
			  return result.ToString();
		 }

		 /// <summary>
		 /// Boxes the values into the seven-slot array the other overload reads and delegates to
		 /// it.
		 /// </summary>
		 public static string buildTitleString(string leftText, string totalCountText, long firstResultOnPage, long lastResultOnPage, long firstResultTotal, long lastResultTotal, bool allowTotal)
		 {
			  object[] @params = new object[] {leftText, totalCountText, new long?(firstResultOnPage), new long?(lastResultOnPage), new long?(firstResultTotal), new long?(lastResultTotal), new bool?(allowTotal)};
			  return buildTitleString(@params);
		 }

		 /// <summary>
		 /// Expects param[0..6] as: left text, total text, page first, page last, total first,
		 /// total last, allowTotal. Builds "left\tfirst-last/total"; with left "Results", first 11,
		 /// last 20, lastResultTotal 57 and total text "57" it returns "Results\t11-20/57".
		 /// </summary>
		 public static string buildTitleString(object[] @param)
		 {
			  string leftText = (string)@param[0];
			  string totalCountText = (string)@param[1];
			  long firstResultOnPage = (long)@param[2];
			  long lastResultOnPage = (long)@param[3];
			  long firstResultTotal = (long)@param[4];
			  long lastResultTotal = (long)@param[5];
			  bool allowTotal = (bool)@param[6];

			  StringBuffer result = new StringBuffer();
			  // A null leftText omits both the text and its tab.
			  if (leftText != null)
			  {
					result.append(leftText).append("\t");
			  }

			  result.append(firstResultOnPage);
			  // A one-item page shows a single number instead of a range.
			  if (firstResultOnPage != lastResultOnPage)
			  {
					result.append("-").append(lastResultOnPage);
			  }

			  // The total is appended only when allowTotal is set and the page span, last minus
			  // first, is below lastResultTotal.
			  if (allowTotal && (lastResultOnPage - firstResultOnPage) < lastResultTotal)
			  {
					result.append('/').append(totalCountText);
			  }
			  return result.ToString();
		 }

		 /// <param name="from"> contains an integer constant saying in which unit the passed distance is </param>
		 /// <param name="to"> contains an integer constant saying in which unit should the distance be converted </param>
		 /// <param name="value"> is value of distance </param>
		 public static string unitConversion(int from, int to, int value)
		 {
			  // Only metre and foot sources are handled; any other pair, including a unit
			  // converted to itself, leaves temp at 0. For 1000 m to feet temp is 3280.8399,
			  // returned as "3280.8".
			  double temp = 0;

			  switch (from)
			  {
			  case UNIT_DIST_M:
					switch (to)
					{
					case UNIT_DIST_FOOT:
						 temp = value * CONST_1M_1FOOT;
						 break;
					case UNIT_DIST_KM:
						 temp = value * CONST_1M_1KM;
						 break;
					case UNIT_DIST_YARD:
						 temp = (value * CONST_1M_1FOOT) * CONST_1FOOT_1YARD;
						 break;
					case UNIT_DIST_MI:
						 temp = (value * CONST_1M_1FOOT) * CONST_1FOOT_1MILE;
						 break;
					}
					break;
			  case UNIT_DIST_FOOT:
					switch (to)
					{
					case UNIT_DIST_M:
						 temp = value / CONST_1M_1FOOT;
						 break;
					case UNIT_DIST_KM:
						 temp = (value / CONST_1M_1FOOT) * CONST_1M_1KM;
						 break;
					case UNIT_DIST_YARD:
						 temp = value * CONST_1FOOT_1YARD;
						 break;
					case UNIT_DIST_MI:
						 temp = value * CONST_1FOOT_1MILE;
						 break;
					}
					break;
			  }

			  // Keeps one digit after the decimal point by cutting, not rounding: 5280 feet to
			  // miles is 1.0032, returned as "1.0".
			  string retStr = javaNet.lang.Double.ToString(temp);
			  if (retStr.IndexOf('.') != -1)
			  {
					return retStr.Substring(0, retStr.IndexOf('.') + 2);
			  }

			  return retStr;
		 }

		 // the forms some callers use: no data, or two values
		 public static string buildString(string @base)
		 {
			  // Passing null data returns the template unchanged.
			  return buildString(@base, null);
		 }

		 public static string buildString(string @base, object data1, object data2)
		 {
			  // Wraps the two values so they feed %1 and %2, or the first two %s placeholders.
			  return buildString(@base, new object[] {data1, data2});
		 }

		 /// <summary>
		 /// Rewrites every % pair, whatever its second character, into %s and then calls
		 /// buildString, so arguments are used strictly in order. "a %d b %x" with {"1","2"}
		 /// becomes "a %s b %s" and then "a 1 b 2"; "%%" is rewritten the same way and consumes an
		 /// argument.
		 /// </summary>
		 public static string buildStringOLDFormat(string @base, object[] data)
		 {
			  // Same null handling as buildString.
			  if (@base == null)
			  {
					return "";
			  }
			  if (data == null)
			  {
					return @base;
			  }

			  // consider every % as variable replace-point
			  StringBuffer result = new StringBuffer(@base.Length + 10 * data.Length);
			  int pos = 0;
			  int pos2 = 0;
			  while ((pos2 = @base.IndexOf('%', pos2)) != -1)
			  {
					pos2++;
					// A trailing % is left as is and copied with the tail.
					if (pos2 == @base.Length)
					{
						 break;
					}
					// parse
					result.append(@base.Substring(pos, pos2 - 1 - pos)).append("%s");
					// Skips the character that followed the %.
					pos = pos2 = pos2 + 1;
			  }
			  result.append(@base.Substring(pos));
			  // The rewritten template holds only %s placeholders, plus any trailing lone %.
			  return buildString(result.ToString(), data);
		 }

		 /// <summary>
		 /// Splits on every occurrence of cSep and keeps empty fields: "a,,b" gives {"a","","b"},
		 /// ",x" gives {"","x"}, and "" gives {""}. A null string returns null.
		 /// </summary>
		 public static string[] split(string str, char cSep)
		 {
			  if (str == null)
			  {
					return null;
			  }

			  // One more field than separators; this first pass only counts them.
			  int size = 1;
			  int val = 0;
			  int length = str.Length;

			  for (; val < length; val++)
			  {
					if (str[val] == cSep)
					{
						 size++;
					}
			  }

			  string[] result = new string[size];
			  if (size > 1)
			  {
					int n1 = val = 0;
					int local = 0;

					for (; val < length; val++)
					{
						 char c = str[val];

						 if (c == cSep)
						 {
							  result[local] = str.Substring(n1, val - n1);
							  n1 = val + 1;
							  local++;
							  // Once the last separator is reached the loop stops, and the
							  // remainder goes into the final slot.
							  if (local >= size - 1)
							  {
									break;
							  }
						 }
					}

					// Whatever follows the last separator, possibly "", fills the last slot.
					result[local] = str.Substring(n1);
			  }
			  else
			  {
					result[0] = str;
			  }

			  return result;
		 }

		 /// <summary>
		 /// Reads the stream to its end and returns the bytes read. Data goes into a chain of up to
		 /// eight buffers, each new one twice the total read so far; when all eight slots are used
		 /// their contents are merged into one buffer. When the stream is exactly estimatedLength
		 /// bytes long, the first buffer is returned without a copy.
		 /// </summary>
		 public static byte[] readAsByteArray(InputStream inStream, int estimatedLength)
		 {
			  // do not do it with to small arrays, so that
			  // sequential input streams can also be read
			  if (estimatedLength < 16)
			  {
					// Small or unknown estimates fall back to available(), and to 128 bytes if
					// that is below 32.
					estimatedLength = inStream.available();
					if (estimatedLength < 32)
					{
						 estimatedLength = 128;
					}
			  }

			  // Up to eight chunks; readBuf is always the chunk at arrays[idx].
			  byte[][] arrays = new byte[8][];
			  arrays[0] = new byte[estimatedLength];

			  byte[] data = null;
			  byte[] readBuf = arrays[0];
			  int idx = 0; // the index of the readBuf
			  int last = 0; // the last byte of the readBuf filled with data from the inStream
			  int total = 0; // the total length of all arrays

			  for (;;)
			  {
					// fill the buffer, the return value
					// indicates the amount of data in the buffer!
					int n = inStream.read(readBuf, last, readBuf.Length - last);
					// eof?
					if (n == -1)
					{
						 break;
					}
					last += n;
					total += n;
					// check if the buffer is filled up, which means, we
					// have no free space in it to read more
					if (last == readBuf.Length)
					{
						 int b = -1;

						 // check if the size indicates we should try to read another byte
						 if (total == estimatedLength)
						 {
							  b = inStream.read();
							  // end reached?
							  if (b == -1)
							  {
									break;
							  }
						 }

						 idx++;
						 // All eight slots are used and every chunk is full, so they are copied
						 // back to back into one buffer of twice the total, last is placed after
						 // the copied bytes, and the chain restarts from that buffer.
						 if (idx >= arrays.Length)
						 {
							  // we ran out of space in the arrays
							  // allcoate a new big array and copy all existing content into it
							  readBuf = new byte[total * 2];
							  last = 0;
							  for (int i = 0; i < arrays.Length; i++)
							  {
									byte[] cbuf = arrays[i];
									javaNet.lang.System.arraycopy(cbuf, 0, readBuf, last, cbuf.Length);
									last += cbuf.Length;
									arrays[i] = null;
							  }
							  arrays[0] = readBuf;
							  idx = 0;
						 }
						 else
						 {
							  // allcoate a new big array
							  readBuf = new byte[total * 2];
							  // concat the new array
							  arrays[idx] = readBuf;
							  // start indices from zero on
							  last = 0;
						 } // if-else

						 // and we read too much in order to detect the end
						 if (b >= 0)
						 {
							  readBuf[last] = (byte)b;
							  last++;
							  total++;
						 }
					}
			  }

			  // The only chunk is exactly full, so it already is the result.
			  if (idx == 0 && readBuf.Length == total)
			  {
					// only one big array, can return it as is
					data = readBuf;
			  }
			  else
			  {
					// Otherwise the full earlier chunks and the used part of the current one are
					// joined into an array of exactly total bytes.
					data = new byte[total];
					int offset = 0;
					for (int i = 0; i < idx; i++)
					{
						 byte[] cbuf = arrays[i];
						 javaNet.lang.System.arraycopy(cbuf, 0, data, offset, cbuf.Length);
						 offset += cbuf.Length;
						 arrays[i] = null;
					}
					javaNet.lang.System.arraycopy(readBuf, 0, data, offset, last);
			  }

			  return data;
		 }

		 /// <summary>
		 /// Reads single bytes up to divider or end of stream, widening each byte to a char without
		 /// decoding and dropping every '\r'; the divider is not included. Returns null only when
		 /// the stream ends before any character is kept, so an empty line ending in the divider
		 /// gives "", while "\r" followed by end of stream gives null.
		 /// </summary>
		 public static string readUntilDivider(InputStream @in, char divider)
		 {
			  StringBuffer result = new StringBuffer(128);

			  for (;;)
			  {
					int b = @in.read();
					// End of stream with nothing collected signals that no lines are left.
					if (b == -1 && result.Length == 0)
					{
						 return null;
					}
					// End of stream after some text returns that text as the last line.
					if (b == -1)
					{
						 break;
					}
					if (b == divider)
					{
						 break;
					}
					if (b != '\r')
					{
						 result.append((char) b);
					}
			  }

			  return result.ToString();
		 }

		 public static string readLine(InputStream @in)
		 {
			  // A "\r\n" ending loses its '\r' in readUntilDivider, so both endings give the same
			  // text.
			  return readUntilDivider(@in, '\n');
		 }

		 /// <summary>
		 /// Like readLine, but decodes two- and three-byte UTF-8 sequences into chars. Any lead
		 /// byte of 128 or more that is not 110xxxxx takes the three-byte path, and a missing or
		 /// non-10xxxxxx continuation byte throws IOException. A decoded 0xFEFF at the start of the
		 /// line, the byte order mark, is removed.
		 /// </summary>
		 public static string readUTF8Line(InputStream @in)
		 {
			  StringBuffer result = new StringBuffer(128);

			  for (;;)
			  {
					int b = @in.read();

					// reconstruct utf8 characters
					if (b >= 128)
					{
						 // 110xxxxx lead: five payload bits plus six from the continuation byte.
						 // Bytes C3 A9 give (0x03 << 6) + 0x29 = 0xE9.
						 if ((b & 0xe0) == 0xc0)
						 {
							  int c = @in.read();
							  if (c == -1 || (c & 0xc0) != 0x80)
							  {
									// End of stream inside a sequence also lands here, since c is
									// then -1.
									throw new System.IO.IOException("Encoding error");
							  }
							  b &= 0x1f;
							  b <<= 6;
							  b += c & 0x3f;
						 }
						 else
						 {
							  int c1 = @in.read();
							  if (c1 == -1 || (c1 & 0xc0) != 0x80)
							  {
									throw new System.IO.IOException("Encoding error");
							  }

							  int c2 = @in.read();
							  if (c2 == -1 || (c2 & 0xc0) != 0x80)
							  {
									throw new System.IO.IOException("Encoding error");
							  }

							  // Three-byte form: four bits from the lead and six from each
							  // continuation byte, giving values up to 0xFFFF.
							  b &= 0x0F;
							  b <<= 6;
							  b += c1 & 0x3f;
							  b <<= 6;
							  b += c2 & 0x3f;
						 }
						 // Decoded values are at least 0x80, so they never match '\n' or '\r'.
						 result.append((char) b);
					}
					else
					{
						 // Same end-of-line rules as readUntilDivider.
						 if (b == -1 && result.Length == 0)
						 {
							  return null;
						 }
						 if (b == -1)
						 {
							  break;
						 }
						 if (b == '\n')
						 {
							  break;
						 }
						 if (b != '\r')
						 {
							  result.append((char) b);
						 }
					} // else
			  } // for
			  // The mark is removed from the start of any line that begins with it, not only the
			  // first line of a stream.
			  if (result.Length > 0 && result.charAt(0) == 0xFEFF)
			  {
					result.deleteCharAt(0);
			  }
			  return result.ToString();
		 }

		 /// <summary>
		 /// Writes the four bytes of num lowest first, each as two hex digits high nibble first, so
		 /// 0x12345678 becomes "78563412"; j advances twice per pass, giving four passes.
		 /// </summary>
		 private static string rhex(int num)
		 {
			  char[] robert = new char[8];
			  for (int j = 0; j < 8; j++)
			  {
					robert[j++] = HEX_CHARS[(num >> 4) & 0x0F];
					robert[j] = HEX_CHARS[num & 0x0F];
					num >>= 8;
			  }
			  return new string(robert);
		 }

		 /// <summary>
		 /// 32-bit addition with wraparound built from 31-bit parts: the low 31 bits add, their
		 /// carry landing in bit 31, and the two sign bits are XORed in. add(0x7FFFFFFF, 1) gives
		 /// int.MinValue.
		 /// </summary>
		 private static int add(int x, int y)
		 {
			  return ((x & 0x7FFFFFFF) + (y & 0x7FFFFFFF)) ^ (x & unchecked((int)0x80000000)) ^ (y & unchecked((int)0x80000000));
		 }

		 private static int rol(int num, int cnt)
		 {
			  // Rotates left by cnt; the uint cast makes the right shift fill with zeros instead
			  // of copies of the sign bit.
			  return (num << cnt) | ((int)((uint)num >> (32 - cnt)));
		 }

		 /// <summary>
		 /// One MD5 step: adds a, the round function value q, the message word x and the constant
		 /// t, rotates by s and adds b.
		 /// </summary>
		 private static int cmn(int q, int a, int b, int x, int s, int t)
		 {
			  return add(rol(add(add(a, q), add(x, t)), s), b);
		 }

		 /// <summary>
		 /// ff, gg, hh and ii differ only in the bitwise function of b, c and d passed to cmn;
		 /// computeMD5 uses each for 16 steps in turn.
		 /// </summary>
		 private static int ff(int a, int b, int c, int d, int x, int s, int t)
		 {
			  return cmn((b & c) | ((~b) & d), a, b, x, s, t);
		 }

		 private static int gg(int a, int b, int c, int d, int x, int s, int t)
		 {
			  return cmn((b & d) | (c & (~d)), a, b, x, s, t);
		 }

		 private static int hh(int a, int b, int c, int d, int x, int s, int t)
		 {
			  return cmn(b ^ c ^ d, a, b, x, s, t);
		 }

		 private static int ii(int a, int b, int c, int d, int x, int s, int t)
		 {
			  return cmn(c ^ (b | (~d)), a, b, x, s, t);
		 }

		 public static string hashYahooPassword(string password, string challenge)
		 {
			  // Hashes the password's UTF-8 bytes, appends the challenge to that lower-case hex
			  // digest and hashes the result again, giving 32 hex characters. The password must be
			  // non-empty, since getUTF8String returns null for an empty one.
			  return calcMD5(calcMD5(getUTF8String(password)) + challenge);
		 }

		 public static string calcMD5(string str)
		 {
			  // The result is 32 lower-case hex characters: the four state words in order, each
			  // written low byte first by rhex.
			  int[] tst = computeMD5(str);
			  string retVal = rhex(tst[0]) + rhex(tst[1]) + rhex(tst[2]) + rhex(tst[3]);
			  return retVal;
		 }

		 private static void intToByteArray(int intValue, byte[] data, int offset)
		 {
			  // Stores intValue little-endian, low byte at offset; each byte is masked, so the
			  // arithmetic shifts do no harm.
			  data[offset++] = (byte)(intValue & 0xff);
			  intValue >>= 8;
			  data[offset++] = (byte)(intValue & 0xff);
			  intValue >>= 8;
			  data[offset++] = (byte)(intValue & 0xff);
			  intValue >>= 8;
			  data[offset] = (byte)(intValue & 0xff);
		 }

		 public static byte[] calcMD5Bytes(string str)
		 {
			  // The same 16 digest bytes that calcMD5 spells out in hex.
			  int[] tst = computeMD5(str);
			  byte[] ret = new byte[16];
			  intToByteArray(tst[0], ret, 0);
			  intToByteArray(tst[1], ret, 4);
			  intToByteArray(tst[2], ret, 8);
			  intToByteArray(tst[3], ret, 12);
			  return ret;
		 }

		 /// <summary>
		 /// The MD5 input blocks of a string: one byte per character, little-endian words, padded
		 /// with 0x80 and the bit length in the second-last word.
		 /// </summary>
		 private static int[] str2blks_MD5(string str)
		 {
			  // Enough 64-byte blocks for the text, the 0x80 byte and the 8-byte length: 55 chars
			  // need one block, 56 need two, since 56 + 1 + 8 exceeds 64.
			  int nblk = ((str.Length + 8) >> 6) + 1;
			  int[] blks = new int[nblk * 16];
			  int i;
			  for (i = 0; i < str.Length; i++)
			  {
					// Four chars per int, first char in the low byte; only the low 8 bits of each
					// char enter the hash, which suits getUTF8String output where each char holds
					// one byte.
					blks[i >> 2] |= (str[i] & 0xff) << ((i % 4) * 8);
			  }
			  // After the loop i equals the length, so the 0x80 marker lands right after the last
			  // char.
			  blks[i >> 2] |= 0x80 << ((i % 4) * 8);
			  // The bit length goes in the low word of the 64-bit length field; the high word
			  // stays 0.
			  blks[nblk * 16 - 2] = str.Length * 8;
			  return blks;
		 }

		 public static int[] computeMD5(string str)
		 {
			  // Runs the 64 steps over each 16-word block and adds the block's starting state back
			  // in, returning the four state words a, b, c, d. str must not be null, as
			  // str2blks_MD5 reads its length.
			  int[] x = str2blks_MD5(str);
			  int a = 1732584193;
			  int b = -271733879;
			  int c = -1732584194;
			  int d = 271733878;

			  for (int i = 0; i < x.Length; i += 16)
			  {
					// Saved so the state before this block can be added back after the 64 steps.
					int olda = a;
					int oldb = b;
					int oldc = c;
					int oldd = d;

					a = ff(a, b, c, d, x[i + 0], 7, -680876936);
					d = ff(d, a, b, c, x[i + 1], 12, -389564586);
					c = ff(c, d, a, b, x[i + 2], 17, 606105819);
					b = ff(b, c, d, a, x[i + 3], 22, -1044525330);
					a = ff(a, b, c, d, x[i + 4], 7, -176418897);
					d = ff(d, a, b, c, x[i + 5], 12, 1200080426);
					c = ff(c, d, a, b, x[i + 6], 17, -1473231341);
					b = ff(b, c, d, a, x[i + 7], 22, -45705983);
					a = ff(a, b, c, d, x[i + 8], 7, 1770035416);
					d = ff(d, a, b, c, x[i + 9], 12, -1958414417);
					c = ff(c, d, a, b, x[i + 10], 17, -42063);
					b = ff(b, c, d, a, x[i + 11], 22, -1990404162);
					a = ff(a, b, c, d, x[i + 12], 7, 1804603682);
					d = ff(d, a, b, c, x[i + 13], 12, -40341101);
					c = ff(c, d, a, b, x[i + 14], 17, -1502002290);
					b = ff(b, c, d, a, x[i + 15], 22, 1236535329);
					a = gg(a, b, c, d, x[i + 1], 5, -165796510);
					d = gg(d, a, b, c, x[i + 6], 9, -1069501632);
					c = gg(c, d, a, b, x[i + 11], 14, 643717713);
					b = gg(b, c, d, a, x[i + 0], 20, -373897302);
					a = gg(a, b, c, d, x[i + 5], 5, -701558691);
					d = gg(d, a, b, c, x[i + 10], 9, 38016083);
					c = gg(c, d, a, b, x[i + 15], 14, -660478335);
					b = gg(b, c, d, a, x[i + 4], 20, -405537848);
					a = gg(a, b, c, d, x[i + 9], 5, 568446438);
					d = gg(d, a, b, c, x[i + 14], 9, -1019803690);
					c = gg(c, d, a, b, x[i + 3], 14, -187363961);
					b = gg(b, c, d, a, x[i + 8], 20, 1163531501);
					a = gg(a, b, c, d, x[i + 13], 5, -1444681467);
					d = gg(d, a, b, c, x[i + 2], 9, -51403784);
					c = gg(c, d, a, b, x[i + 7], 14, 1735328473);
					b = gg(b, c, d, a, x[i + 12], 20, -1926607734);
					a = hh(a, b, c, d, x[i + 5], 4, -378558);
					d = hh(d, a, b, c, x[i + 8], 11, -2022574463);
					c = hh(c, d, a, b, x[i + 11], 16, 1839030562);
					b = hh(b, c, d, a, x[i + 14], 23, -35309556);
					a = hh(a, b, c, d, x[i + 1], 4, -1530992060);
					d = hh(d, a, b, c, x[i + 4], 11, 1272893353);
					c = hh(c, d, a, b, x[i + 7], 16, -155497632);
					b = hh(b, c, d, a, x[i + 10], 23, -1094730640);
					a = hh(a, b, c, d, x[i + 13], 4, 681279174);
					d = hh(d, a, b, c, x[i + 0], 11, -358537222);
					c = hh(c, d, a, b, x[i + 3], 16, -722521979);
					b = hh(b, c, d, a, x[i + 6], 23, 76029189);
					a = hh(a, b, c, d, x[i + 9], 4, -640364487);
					d = hh(d, a, b, c, x[i + 12], 11, -421815835);
					c = hh(c, d, a, b, x[i + 15], 16, 530742520);
					b = hh(b, c, d, a, x[i + 2], 23, -995338651);
					a = ii(a, b, c, d, x[i + 0], 6, -198630844);
					d = ii(d, a, b, c, x[i + 7], 10, 1126891415);
					c = ii(c, d, a, b, x[i + 14], 15, -1416354905);
					b = ii(b, c, d, a, x[i + 5], 21, -57434055);
					a = ii(a, b, c, d, x[i + 12], 6, 1700485571);
					d = ii(d, a, b, c, x[i + 3], 10, -1894986606);
					c = ii(c, d, a, b, x[i + 10], 15, -1051523);
					b = ii(b, c, d, a, x[i + 1], 21, -2054922799);
					a = ii(a, b, c, d, x[i + 8], 6, 1873313359);
					d = ii(d, a, b, c, x[i + 15], 10, -30611744);
					c = ii(c, d, a, b, x[i + 6], 15, -1560198380);
					b = ii(b, c, d, a, x[i + 13], 21, 1309151649);
					a = ii(a, b, c, d, x[i + 4], 6, -145523070);
					d = ii(d, a, b, c, x[i + 11], 10, -1120210379);
					c = ii(c, d, a, b, x[i + 2], 15, 718787259);
					b = ii(b, c, d, a, x[i + 9], 21, -343485551);

					// add keeps the 32-bit wraparound the digest needs.
					a = add(a, olda);
					b = add(b, oldb);
					c = add(c, oldc);
					d = add(d, oldd);
			  }
			  int[] retVal = new int[4];
			  retVal[0] = a;
			  retVal[1] = b;
			  retVal[2] = c;
			  retVal[3] = d;
			  return retVal;
		 }

		 public static Calendar getCalendar(Date timeToSet)
		 {
			  // Returns the shared Calendar set to timeToSet, or to getCurrentTime() when it is
			  // null. The same instance comes back every time, so its fields must be read before
			  // another getCalendar call; formatDate, getNowInMessageHistoryFormat,
			  // getNowInLogFormat and formatTimestampAbsolute lock on typeof(Util) around it.
			  if (object.ReferenceEquals(sm_calendar, null))
			  {
					sm_calendar = Calendar.getInstance();
					// The zone offset comes from the device only when no manual correction is set;
					// getRawOffset is in milliseconds and is stored in seconds.
					if (PhoneConstants.TimeCorrection == 0)
					{
						 s_timeZone = sm_calendar.getTimeZone().getRawOffset() / 1000;
					}
			  }
			  if (object.ReferenceEquals(timeToSet, null))
			  {
					sm_calendar.setTime(getCurrentTime());
			  }
			  else
			  {
					sm_calendar.setTime(timeToSet);
			  }
			  return sm_calendar;
		 }

		 public static Date getLocalTime(long date)
		 {
			  return new Date(date + getTimeZone());
		 }

		 // returns the offset from UTC in seconds according to the phone setting
		 public static int getTimeZone()
		 {
			  // Makes sure the offset has been computed by creating the shared calendar first.
			  if (object.ReferenceEquals(sm_calendar, null))
			  {
					getCalendar(null);
			  }
			  return s_timeZone;
		 }

		 public static Date getCurrentTime()
		 {
			  // Device clock shifted by PhoneConstants.TimeCorrection hours; a correction of 2
			  // adds 7,200,000 ms.
			  Date d = new Date();
			  if (PhoneConstants.TimeCorrection != 0)
			  {
					d.setTime(d.getTime() + PhoneConstants.TimeCorrection * 3600 * 1000L); // ms per hour
			  }
			  return d;
		 }

		 public static string getShortWeekdayString(string date)
		 {
			  // date is the text form of a Calendar day-of-week number; anything that does not
			  // parse or matches no weekday gives "".
			  int index = -1;
			  if (!string.ReferenceEquals(date, null) && date.Length > 0)
			  {
					try
					{

						 // parseInt failures are swallowed below, leaving index at -1.
						 switch (javaNet.lang.Integer.parseInt(date))
						 {
						 case Calendar.MONDAY:
							  index = 59;
							  break;
						 case Calendar.TUESDAY:
							  index = 60;
							  break;
						 case Calendar.WEDNESDAY:
							  index = 61;
							  break;
						 case Calendar.THURSDAY:
							  index = 62;
							  break;
						 case Calendar.FRIDAY:
							  index = 63;
							  break;
						 case Calendar.SATURDAY:
							  index = 64;
							  break;
						 case Calendar.SUNDAY:
							  index = 65;
							  break;
						 }
					}
					catch (System.FormatException)
					{
					}
			  }
			  if (index != -1)
			  {
					return Str.t[index];
			  }
			  return "";
		 }

		 public static string getWeekdayString(string date)
		 {
			  // Same day-of-week parsing as getShortWeekdayString, mapped to a different set of
			  // Str.t entries.
			  int index = -1;
			  if (!string.ReferenceEquals(date, null) && date.Length > 0)
			  {
					try
					{
						 switch (javaNet.lang.Integer.parseInt(date))
						 {
						 case Calendar.MONDAY:
							  index = 1334;
							  break;
						 case Calendar.TUESDAY:
							  index = 1342;
							  break;
						 case Calendar.WEDNESDAY:
							  index = 1344;
							  break;
						 case Calendar.THURSDAY:
							  index = 1339;
							  break;
						 case Calendar.FRIDAY:
							  index = 1331;
							  break;
						 case Calendar.SATURDAY:
							  index = 1336;
							  break;
						 case Calendar.SUNDAY:
							  index = 1337;
							  break;
						 }
					}
					catch (System.FormatException)
					{
					}
			  }
			  if (index != -1)
			  {
					return Str.t[index];
			  }
			  return "";
		 }

		 /// <summary>
		 /// Month names indexed by Calendar month constants, built once on first use.
		 /// </summary>
		 private static string[] MONTH_STRINGS = null;

		 public static string getMonthString(int month)
		 {
			  if (MONTH_STRINGS == null)
			  {
					lock (typeof(Util))
					{
						 // Checked again under the lock so only one thread builds the table.
						 if (MONTH_STRINGS == null)
						 {
							  MONTH_STRINGS = new string[Calendar.DECEMBER + 1];
							  MONTH_STRINGS[Calendar.JANUARY] = Str.t[1227];
							  MONTH_STRINGS[Calendar.FEBRUARY] = Str.t[1226];
							  MONTH_STRINGS[Calendar.MARCH] = Str.t[1230];
							  MONTH_STRINGS[Calendar.APRIL] = Str.t[1223];
							  MONTH_STRINGS[Calendar.MAY] = Str.t[1231];
							  MONTH_STRINGS[Calendar.JUNE] = Str.t[1229];
							  MONTH_STRINGS[Calendar.JULY] = Str.t[1228];
							  MONTH_STRINGS[Calendar.AUGUST] = Str.t[1224];
							  MONTH_STRINGS[Calendar.SEPTEMBER] = Str.t[1234];
							  MONTH_STRINGS[Calendar.OCTOBER] = Str.t[1233];
							  MONTH_STRINGS[Calendar.NOVEMBER] = Str.t[1232];
							  MONTH_STRINGS[Calendar.DECEMBER] = Str.t[1225];
						 }
					}
			  }
			  // month uses Calendar numbering, as formatDate passes cal.get(Calendar.MONTH)
			  // directly; values outside JANUARY..DECEMBER throw.
			  return MONTH_STRINGS[month];
		 }

		 public static string formatDate(Date date, bool includeTime)
		 {
			  // Fills the Str.t[1350] template with %1 day, %2 1-based month number, %3 month name
			  // and %4 year, optionally followed by a space and the time with seconds. The lock
			  // keeps the shared calendar's time from changing between getCalendar and the field
			  // reads.
			  lock (typeof(Util))
			  {
					Calendar cal = getCalendar(date);
					int year = cal.get(Calendar.YEAR);
					int month = cal.get(Calendar.MONTH);
					int day = cal.get(Calendar.DAY_OF_MONTH);
					// Calendar.MONTH is 0-based here, hence month + 1 for the number while
					// getMonthString takes it unchanged.
					string formattedDate = buildString(Str.t[1350], new object[] {javaNet.lang.Integer.ToString(day), javaNet.lang.Integer.ToString(month + 1), getMonthString(month), javaNet.lang.Integer.ToString(year)});
					return includeTime == false ? formattedDate : formattedDate + " " + getTimeString(cal,true);
			  }
		 }

		 public static string formatDate(int day, int month, int year)
		 {
			  // Same output as the Date overload, but month is 1-based, so the name lookup
			  // subtracts one.
			  return buildString(Str.t[1350], new object[] {javaNet.lang.Integer.ToString(day), javaNet.lang.Integer.ToString(month), getMonthString(month - 1), javaNet.lang.Integer.ToString(year)});
		 }

		 public static string getTimeString(Calendar cal, bool showSeconds)
		 {
			  // Fills a Str.t template with %1 24-hour hour, %2 12-hour hour, %3 the entry picked
			  // by AM or PM, %4 two-digit minutes and %5 two-digit seconds; the template decides
			  // which appear. At 0:05:09 the values are "0", "12", the AM entry, "05" and "09".
			  int hour = cal.get(Calendar.HOUR_OF_DAY);
			  int foolturkeyday = cal.get(Calendar.HOUR);
			  // Calendar.HOUR runs 0 to 11, so 0 is shown as 12 on the 12-hour clock.
			  int hour12 = foolturkeyday == 0 ? 12 : foolturkeyday;
			  int minute = cal.get(Calendar.MINUTE);
			  int second = cal.get(Calendar.SECOND);
			  string sHour = javaNet.lang.Integer.ToString(hour);
			  string sHour12 = javaNet.lang.Integer.ToString(hour12);
			  string sMinute = javaNet.lang.Integer.ToString(minute);
			  string sSecond = javaNet.lang.Integer.ToString(second);
			  string ampm = cal.get(Calendar.AM_PM) == Calendar.AM ? Str.t[1359] : Str.t[1362];
			  if (minute < 10)
			  {
					sMinute = new StringBuffer("0").append(sMinute).ToString();
			  }
			  if (second < 10)
			  {
					sSecond = new StringBuffer("0").append(sSecond).ToString();
			  }
			  // Separate templates with and without seconds.
			  string formatting = showSeconds ? Str.t[1361] : Str.t[1360];

			  String format = formatting;
			  return buildString(format, new object[] {sHour, sHour12, ampm, sMinute, sSecond});
		 }

		 public static string getNowInMessageHistoryFormat()
		 {
			  // Current time as the year followed by two-digit month, day, hour, minute and second
			  // with no separators; the year itself is not padded.
			  StringBuffer sb = new StringBuffer(6);
			  lock (typeof(Util))
			  {
					Calendar cal = getCalendar(null);
					int data = cal.get(Calendar.YEAR);
					sb.append(data);
					data = cal.get(Calendar.MONTH) + 1;
					if (data < 10)
					{
						 sb.append('0');
					}
					sb.append(data);
					data = cal.get(Calendar.DAY_OF_MONTH);
					if (data < 10)
					{
						 sb.append('0');
					}
					sb.append(data);
					data = cal.get(Calendar.HOUR_OF_DAY);
					if (data < 10)
					{
						 sb.append('0');
					}
					sb.append(data);
					data = cal.get(Calendar.MINUTE);
					if (data < 10)
					{
						 sb.append('0');
					}
					sb.append(data);
					data = cal.get(Calendar.SECOND);
					if (data < 10)
					{
						 sb.append('0');
					}
					sb.append(data);
			  }
			  return sb.ToString();
		 }

		 public static string getNowInLogFormat()
		 {

			  // Current time as "MM-dd HH:mm:ss.millis"; the milliseconds are not padded, so 7 ms
			  // appears as ".7".
			  StringBuffer sb = new StringBuffer(24);
			  int[] data = new int[7];
			  // Fields are copied under the lock and formatted after it, so the shared calendar is
			  // held only briefly.
			  lock (typeof(Util))
			  {
					Calendar cal = getCalendar(null);
					data[0] = cal.get(Calendar.YEAR);
					data[1] = cal.get(Calendar.MONTH) + 1;
					data[2] = cal.get(Calendar.DAY_OF_MONTH);
					data[3] = cal.get(Calendar.HOUR_OF_DAY);
					data[4] = cal.get(Calendar.MINUTE);
					data[5] = cal.get(Calendar.SECOND);
					data[6] = cal.get(Calendar.MILLISECOND);
			  }
			  if (data[1] < 10)
			  {
					sb.append('0');
			  }
			  sb.append(data[1]).append('-');
			  if (data[2] < 10)
			  {
					sb.append('0');
			  }
			  sb.append(data[2]).append(' ');
			  if (data[3] < 10)
			  {
					sb.append('0');
			  }
			  sb.append(data[3]).append(':');
			  if (data[4] < 10)
			  {
					sb.append('0');
			  }
			  sb.append(data[4]).append(':');
			  if (data[5] < 10)
			  {
					sb.append('0');
			  }
			  sb.append(data[5]).append('.');
			  sb.append(data[6]);
			  return sb.ToString();
		 }

		 public static Image getThumbPlaceHolder(int aWidth, int aHeight)
		 {
			  // Draws a placeholder image: a grey rectangle offset by 3 pixels as a shadow, a
			  // white face over it and a black outline around the face. Any exception, such as
			  // failing to create the image, returns null.
			  Image result;
			  try
			  {
					result = Image.createImage(aWidth, aHeight);
					Graphics g;
					g = result.getGraphics();
					// The shadow goes first so the white face drawn next covers all of it except
					// its right and bottom 3-pixel edges.
					g.setColor(200 - 8, 200 - 8, 200 - 8);
					g.fillRect(3, 3, aWidth - 3, aHeight - 3);
					g.setColor(255, 255, 255);
					g.fillRect(0, 0, aWidth - 3, aHeight - 3);
					g.setColor(0, 0, 0);
					g.drawRect(0, 0, aWidth - 3, aHeight - 3);
					g = null;
			  }
			  catch (Exception)
			  {
					result = null;
			  }

			  return result;
		 }

		 public static string trimPhoneNumber(string phone)
		 {
			  // Keeps only digits and '+' signs, wherever they occur: "+1 (555) 0102" becomes
			  // "+15550102". char.IsDigit also accepts decimal digits of other scripts; phone must
			  // not be null.
			  StringBuffer sb = new StringBuffer();
			  int j = phone.Length;
			  for (int i = 0; i < j; i++)
			  {
					char c = phone[i];
					if (char.IsDigit(c))
					{
						 sb.append(c);
						 continue;
					}
					else if (c == '+')
					{
						 sb.append(c);
					}
			  }
			  return sb.ToString();
		 }

		 public static string bytesToMBString(long bytes)
		 {
			  // Converts bytes to a megabyte figure by dividing by 1.024e6 and multiplying by
			  // 1.18; values under 0.001 become 0.
			  float mb = bytes / 1.024e6f * 1.18f;
			  if (mb < 0.001) // round to 0.0 if less then 1 KB
			  {
					mb = 0.0f;
			  }
			  string mbString = javaNet.lang.Double.ToString(mb);
			  int dot = mbString.IndexOf('.');
			  // With a decimal point, keeps up to two digits after it by cutting, not rounding;
			  // end is clamped to the text length.
			  int end = dot == -1 ? mbString.Length - 1 : dot + 3;
			  if (end > mbString.Length)
			  {
					end = mbString.Length;
			  }
			  return mbString.Substring(0, end);
		 }

		 public static bool isEqual(object str1, object str2)
		 {
			  // Null-safe equality: two nulls are equal, a null and a non-null are not, otherwise
			  // str1.Equals decides.
			  return object.ReferenceEquals(str1, null) ? object.ReferenceEquals(str1, str2) : str1.Equals(str2);
		 }

		 public static object[] parseLOC(javaNet.util.Vector reference)
		 {
			  // Builds a location array from a Vector of {key, value} string pairs. Recognised
			  // keys are lat, lon, city, state, name, street and country; others are ignored, and
			  // a repeated key keeps its last value. Returns null for a null or empty vector, or
			  // when both lat and lon are present but either does not parse as a number.
			  if (object.ReferenceEquals(reference, null) || reference.size() == 0)
			  {
					return null;
			  }

			  string lat = null;
			  string lon = null;
			  string city = null;
			  string state = null;
			  string zip = null;
			  string name = null;
			  string street = null;
			  string country = null;

			  javaNet.util.Enumeration it = reference.elements();
			  while (it.hasMoreElements())
			  {
					// Each element must be a string array with the key at 0 and the value at 1.
					string[] entry = (string[]) it.nextElement();
					string k = entry[0];
					string v = entry[1];
					if ("lat".Equals(k))
					{
						 lat = v;
					}
					else if ("lon".Equals(k))
					{
						 lon = v;
					}
					else if ("city".Equals(k))
					{
						 city = v;
					}
					else if ("state".Equals(k))
					{
						 state = v;
					}
					else if ("name".Equals(k))
					{
						 name = v;
					}
					else if ("street".Equals(k))
					{
						 street = v;
					}
					else if ("country".Equals(k))
					{
						 country = v;
					}
			  }
			  // Coordinates are validated only when both are non-empty; a lone lat or lon is
			  // dropped below.
			  if (!string.ReferenceEquals(lat, null) && lat.Length > 0 && !string.ReferenceEquals(lon, null) && lon.Length > 0)
			  {
					// validate whether they are valid
					try
					{
						 javaNet.lang.Double.parseDouble(lat);
						 javaNet.lang.Double.parseDouble(lon);
					}
					catch (System.FormatException)
					{
						 return null;
					}
			  }

			  object[] location = new object[LOC_ARRAY_LENGTH];
			  // LOC_LATLON is set only when both values are non-empty.
			  location[LOC_LATLON] = ((string.ReferenceEquals(lat, null) || lat.Length <= 0) || (string.ReferenceEquals(lon, null) || lon.Length <= 0)) ? null : (new string[] {lat, lon});
			  // City, street and name default to ""; state, country and zip may stay null.
			  location[LOC_CITY] = string.ReferenceEquals(city, null) ? "" : city;
			  location[LOC_STATE] = state;
			  location[LOC_STREET] = string.ReferenceEquals(street, null) ? "" : street;
			  location[LOC_COUNTRY] = country;
			  location[LOC_NAME] = string.ReferenceEquals(name, null) ? "" : name;
			  location[LOC_ZIP] = zip;
			  // Type 1 equals LOC_FLAG_IS_ADRESS.
			  location[LOC_TYPE] = new javaNet.lang.Integer(1);
			  return location;
		 }

		 public static string getAddressFromLoc(object[] location, int flags)
		 {
			  // Turns a location array into text according to LOC2STRING_* flags. With no flags
			  // and slots street S, city C, state ST, zip Z it gives "S, C, ST Z"; JUST_CITY_STATE
			  // drops the street, JUST_CITY drops state and zip, and INCLUDE_COUNTRY adds the
			  // country after a space. An invalid location gives "" unless LAT_LON_OPTIONAL is
			  // set; WITH_LAT_LON also requires valid coordinates.
			  if (!isLocationValid(location, (flags & LOC2STRING_FLAG_WITH_LAT_LON) != 0) && (flags & LOC2STRING_FLAG_LAT_LON_OPTIONAL) == 0)
			  {
					return "";
			  }
			  StringBuffer result = new StringBuffer();
			  // For GPS or cell positions, with this flag, only "lat / lon" is returned; the
			  // lat/lon slot must then hold two numeric strings.
			  if ((flags & LOC2STRING_IF_AUTO_LOC_SHOW_LAT_LON) != 0 && location[LOC_TYPE] != null && (((javaNet.lang.Integer)location[LOC_TYPE]).intValue() & (LOC_FLAG_IS_GPS_POSITION | LOC_FLAG_IS_CELL_POSITION)) != 0)
			  {
					string[] latLon = (string[])location[LOC_LATLON];
					result.append((double)(javaNet.lang.Double.parseDouble(latLon[0]) * 10000d) / 10000d);
					result.append(" / ");
					result.append((double)(javaNet.lang.Double.parseDouble(latLon[1]) * 10000d) / 10000d);
					return result.ToString();
			  }
			  // REPLACE_WITH_NAME returns the name alone whenever it is non-empty, skipping every
			  // other field.
			  if ((flags & LOC2STRING_FLAG_REPLACE_WITH_NAME) != 0 && !isEmpty((string)location[LOC_NAME]))
			  {
					result.append(location[LOC_NAME]);
			  }
			  else
			  {
					string city = (string)location[LOC_CITY];
					string street = (string)location[LOC_STREET];
					string state = (string)location[LOC_STATE];
					string zip = (string)location[LOC_ZIP];
					string country = (string)location[LOC_COUNTRY];
					string[] latLon = (string[])location[LOC_LATLON];
					if ((flags & LOC2STRING_FLAG_JUST_CITY_STATE) == 0 && !isEmpty(street))
					{
						 result.append(street);
					}
					if (!isEmpty(city))
					{
						 if (result.Length > 0)
						 {
							  result.append(", ");
						 }
						 result.append(city);
					}
					if (!isEmpty(state) && (flags & LOC2STRING_FLAG_JUST_CITY) == 0)
					{
						 // With NO_STATE_IF_DUB a state equal to the city is not repeated.
						 if ((flags & LOC2STRING_FLAG_NO_STATE_IF_DUB) == 0 || !state.Equals(city))
						 {
							  if (result.Length > 0)
							  {
									result.append(", ");
							  }
							  result.append(state);
						 }
					}
					if (!isEmpty(zip) && (flags & LOC2STRING_FLAG_JUST_CITY) == 0)
					{
						 if (result.Length > 0)
						 {
							  result.append(" ");
						 }
						 result.append(zip);
					}
					if (!isEmpty(country) && (flags & LOC2STRING_INCLUDE_COUNTRY) != 0)
					{
						 if (result.Length > 0)
						 {
							  result.append(" ");
						 }
						 result.append(country);
					}
					// Raw coordinates are appended directly after the rest, with no separator,
					// only when both WITH_LAT_LON and NO_UI are set.
					if ((flags & LOC2STRING_FLAG_WITH_LAT_LON) != 0 && (flags & LOC2STRING_FLAG_NO_UI) != 0 && latLon != null && !isEmpty(latLon[0]) && !isEmpty(latLon[1]))
					{
						 result.append(latLon[0]);
						 result.append(latLon[1]);
					}
			  }
			  return result.ToString();
		 }

		 public static bool ptInRect(int px, int py, int rx, int ry, int rwidth, int rheight)
		 {
			  // Inclusive on all edges: a 10 by 10 rectangle at 0,0 contains both 0,0 and 10,10.
			  if (px < rx)
			  {
					return false;
			  }
			  if (px > rx + rwidth)
			  {
					return false;
			  }
			  if (py < ry)
			  {
					return false;
			  }
			  if (py > ry + rheight)
			  {
					return false;
			  }
			  return true;
		 }

		 public static bool isEmpty(string text)
		 {
			  // The isEmpty overloads treat null and zero length alike.
			  return text == null || text.Length == 0;
		 }

		 public static bool isEmpty(javaNet.util.Vector vector)
		 {
			  return object.ReferenceEquals(vector, null) || vector.size() == 0;
		 }

		 public static bool isEmpty(object[] array)
		 {
			  return array == null || array.Length == 0;
		 }

		 public static bool checkLocaleIdentical(object[] locA, object[] locB, bool withStreetCheck, bool checkWithName)
		 {
			  // Compares two location arrays field by field, ignoring case: two nulls match, one
			  // null does not. For each text slot, both must be empty or both non-empty, and
			  // non-null values must agree after upper-casing, so null and "" count as the same.
			  // Name is compared only with checkWithName and street only with withStreetCheck;
			  // city, country and state always; zip last through isEqual, which is case-sensitive
			  // and treats null and "" as different.
			  if (object.ReferenceEquals(locA, null) && object.ReferenceEquals(locB, null))
			  {
					return true;
			  }
			  else if (object.ReferenceEquals(locA, null) || object.ReferenceEquals(locB, null))
			  {
					return false;
			  }
			  // locname
			  if (checkWithName)
			  {
					// The first test catches one side empty and the other not; the second compares
					// the values.
					if (isEmpty((string)locA[LOC_NAME]) != isEmpty((string)locB[LOC_NAME]))
					{
						 return false;
					}
					else if (!Object.ReferenceEquals(locA[LOC_NAME], null) && !Object.ReferenceEquals(locB[LOC_NAME], null) && !((string)locA[LOC_NAME]).ToUpper().Equals(WMUtils.SafeToUpper((string)locB[LOC_NAME])))
					{
						 return false;
					}
			  }
			  if (withStreetCheck)
			  {
					// LOC_STREET
					if (isEmpty((string)locA[LOC_STREET]) != isEmpty((string)locB[LOC_STREET]))
					{
						 return false;
					}
					else if (!Object.ReferenceEquals(locA[LOC_STREET], null) && !Object.ReferenceEquals(locB[LOC_STREET], null) && !((string)locA[LOC_STREET]).ToUpper().Equals(WMUtils.SafeToUpper((string)locB[LOC_STREET])))
					{
						 return false;
					}
			  }
			  // LOC_CITY
			  if (isEmpty((string)locA[LOC_CITY]) != isEmpty((string)locB[LOC_CITY]))
			  {
					return false;
			  }
			  else if (!Object.ReferenceEquals(locA[LOC_CITY], null) && !Object.ReferenceEquals(locB[LOC_CITY], null) && !((string)locA[LOC_CITY]).ToUpper().Equals(WMUtils.SafeToUpper((string)locB[LOC_CITY])))
			  {
					return false;
			  }
			  // LOC_COUNTRY
			  if (isEmpty((string)locA[LOC_COUNTRY]) != isEmpty((string)locB[LOC_COUNTRY]))
			  {
					return false;
			  }
			  else if (!Object.ReferenceEquals(locA[LOC_COUNTRY], null) && !Object.ReferenceEquals(locB[LOC_COUNTRY], null) && !((string)locA[LOC_COUNTRY]).ToUpper().Equals(WMUtils.SafeToUpper((string)locB[LOC_COUNTRY])))
			  {
					return false;
			  }
			  // LOC_STATE
			  if (isEmpty((string)locA[LOC_STATE]) != isEmpty((string)locB[LOC_STATE]))
			  {
					return false;
			  }
			  else if (!Object.ReferenceEquals(locA[LOC_STATE], null) && !Object.ReferenceEquals(locB[LOC_STATE], null) && !((string)locA[LOC_STATE]).ToUpper().Equals(WMUtils.SafeToUpper((string)locB[LOC_STATE])))
			  {
					return false;
			  }
			  // LOC_ZIP
			  if (!isEqual(locA[LOC_ZIP], locB[LOC_ZIP]))
			  {
					return false;
			  }
			  return true;
		 }

		 public static javaNet.util.Vector loadIntlListFromJAD()
		 {
			  // Reads the releasedINTL application property and returns its comma-separated
			  // entries in order, untrimmed, or null when the property is absent.
			  string releasedINTL = com.yahoo.go.app.RallaLin.getRallaLinAppProperty("releasedINTL");
			  javaNet.util.Vector result = null;
			  if (!object.ReferenceEquals(releasedINTL, null))
			  {
					result = new javaNet.util.Vector();
					string[] explicitList = split(releasedINTL, ',');
					if (explicitList != null && explicitList.Length > 0)
					{
						 for (int i = 0; i < explicitList.Length; i++)
						 {
							  result.addElement(explicitList[i]);
						 }
					}
			  }
			  return result;
		 }

		 public static string[][] loadIntlData()
		 {
			  // Parses the /intl.dat resource: UTF-8 lines, lines starting with # skipped, each
			  // remaining line split on '=' into a row. Rows shorter than INTL_ARRAY_LENGTH are
			  // padded with nulls; longer rows are kept as they are. Returns an empty array when
			  // no rows were read and null when the resource is missing or reading fails.
			  InputStream resource = null;
			  try
			  {
					resource = ResourceReader.getResourceAsStream("/intl.dat");
					if (!object.ReferenceEquals(resource, null))
					{
						 string line = null;
						 string[] contents = null;
						 javaNet.util.Vector lines = new javaNet.util.Vector(45);
						 // readUTF8Line returns null at end of stream, ending the loop; a blank
						 // line becomes a row whose code is "".
						 while (!object.ReferenceEquals((line = readUTF8Line(resource)), null))
						 {
							  if (line.StartsWith("#"))
							  {
									continue;
							  }
							  if (!object.ReferenceEquals((contents = split(line, '=')), null))
							  {
									// Padding lets callers index INTL_COUNTRY_CODE without a
									// bounds check.
									if (contents.Length < INTL_ARRAY_LENGTH)
									{
										 string[] fixedContents = new string[INTL_ARRAY_LENGTH];
										 javaNet.lang.System.arraycopy(contents, 0, fixedContents, 0, contents.Length);
										 contents = fixedContents;
									}
									lines.addElement(contents);
							  }
						 }
						 if (lines.size() > 0)
						 {
							  string[][] result = new string[lines.size()][];
							  lines.CopyTo(result);
							  return result;
						 }
						 else
						 {
							  return new string[0][];
						 }
					}
			  }
			  catch (System.Exception)
			  {

			  }
			  finally
			  {
					// The stream is closed on every path, and a failing close is ignored.
					try
					{
						 if (!object.ReferenceEquals(resource, null))
						 {
							  resource.close();
						 }
					}
					catch (System.Exception) // most ignore
					{
					}
			  }
			  return null;
		 }

		 public static javaNet.util.Hashtable loadLocaleIntlMappingTable()
		 {
			  // Maps the text before the first ':' in each line of /intl_pre.dat to the
			  // comma-separated values after it; # lines and lines without ':' are skipped, and
			  // with more colons only the text up to the second one is used. Returns null when the
			  // resource is missing or reading fails.
			  InputStream resource = null;
			  try
			  {
					resource = ResourceReader.getResourceAsStream("/intl_pre.dat");
					if (!object.ReferenceEquals(resource, null))
					{
						 javaNet.util.Hashtable result = new javaNet.util.Hashtable(65);
						 string line = null;
						 while (!object.ReferenceEquals((line = readUTF8Line(resource)), null))
						 {
							  if (line.StartsWith("#"))
							  {
									continue;
							  }
							  string[] contents = split(line, ':');
							  if (contents != null && contents.Length > 1)
							  {
									string[] subcontents = split(contents[1], ',');
									result.put(contents[0], subcontents);
							  }
						 }
						 return result;
					}
			  }
			  catch (System.Exception)
			  {

			  }
			  finally
			  {
					try
					{
						 if (!object.ReferenceEquals(resource, null))
						 {
							  resource.close();
						 }
					}
					catch (System.Exception) // most ignore
					{
					}
			  }
			  return null;
		 }

		 // looks up the intl entry of this code; loads the intl data if none is passed
		 public static string[] getIntlEntry(string intlCode, string[][] intlData)
		 {
			  // Returns the first row whose code matches intlCode, ignoring case, or null. Passing
			  // preloaded intlData avoids rereading the resource on each call, as getLocale_string
			  // does in its loop.
			  if (!object.ReferenceEquals(intlCode, null))
			  {
					if (object.ReferenceEquals(intlData, null))
					{
						 intlData = loadIntlData();
					}
					if (!object.ReferenceEquals(intlData, null))
					{
						 for (int i = 0; i < intlData.Length; i++)
						 {
							  if (intlCode.ToUpper().Equals(WMUtils.SafeToUpper(intlData[i][INTL_CODE])))
							  {
									return intlData[i];
							  }
						 }
					}
			  }
			  return null;
		 }

		 public static string getLocale_string()
		 {
			  // Uses RallaLin's language, joined to its country with '_' when one is set. When
			  // both are null, the phone locale is tried against each releasedINTL entry's row: a
			  // row with a country code needs language and country equal and ends the search,
			  // while a row without one, or a phone locale without a country, matches on language
			  // alone and the search goes on, so a later match replaces it. Falls back to "en_US".
			  string locale = (RallaLin.s_language_country == null ? RallaLin.s_language : RallaLin.s_language + '_' + RallaLin.s_language_country);
			  if (locale == null)
			  {
					string[] phoneLocale = getPhoneLocale();
					if (!object.ReferenceEquals(phoneLocale, null))
					{
						 javaNet.util.Vector mylist = com.yahoo.go.util.Util.loadIntlListFromJAD();
						 if (!object.ReferenceEquals(mylist, null) && mylist.size() > 0)
						 {
							  string[][] intlData = loadIntlData();
							  javaNet.util.Enumeration elis = mylist.elements();
							  while (elis.hasMoreElements())
							  {
									string intlCode = (string) elis.nextElement();
									string[] intlEntry = getIntlEntry(intlCode, intlData);
									// Only rows with exactly INTL_ARRAY_LENGTH fields take part.
									if (!object.ReferenceEquals(intlEntry, null) && intlEntry.Length == INTL_ARRAY_LENGTH)
									{
										 if (!object.ReferenceEquals(intlEntry[INTL_COUNTRY_CODE], null) && phoneLocale.Length > 1)
										 {
											  // check language_country
											  if (isEqual(intlEntry[INTL_LANGUAGE_CODE], phoneLocale[0]) && isEqual(intlEntry[INTL_COUNTRY_CODE], phoneLocale[1]))
											  {
													locale = phoneLocale[0] + "_" + phoneLocale[1];
													break;
											  }
										 }
										 else
										 {
											  // check language
											  if (isEqual(intlEntry[INTL_LANGUAGE_CODE], phoneLocale[0]))
											  {
													locale = phoneLocale[0];
											  }
										 }
									}
							  }
						 }
					}
			  }
			  if (locale == null)
			  {
					locale = "en_US"; // general default
			  }
			  return locale;
		 }

		 public static string getLanguage_string()
		 {
			  // Language tag joined with '-' and lower-cased, defaulting to "en"; "pt" with "BR"
			  // gives "pt-br".
			  string result = (RallaLin.s_language_country == null ? RallaLin.s_language : RallaLin.s_language + '-' + RallaLin.s_language_country);
			  if (result == null)
			  {
					result = "en";
			  }
			  return result.ToLower();
		 }

		 public static string[] getPhoneLocale()
		 {
			  // Splits the microedition.locale property at the first '-', or '_' when there is
			  // none, into {lower-case language, upper-case country}. A value without a separator
			  // becomes {language} if at least two chars long, otherwise null. Language zh alone
			  // or with TW or HK becomes "zh-hant": "zh-TW" yields {"zh-hant", "TW"}, while
			  // "zh-CN" stays {"zh", "CN"}.
			  string locale = javaNet.lang.System.getProperty("microedition.locale");
			  string[] result = null;
			  if (!object.ReferenceEquals(locale, null))
			  {
					int index = locale.IndexOf('-');
					if (index == -1)
					{
						 index = locale.IndexOf('_'); // just in case it starts using underscore
					}
					if (index == -1)
					{
						 if (locale.Length >= 2)
						 {
							  result = new string[] {locale.ToLower()};
						 }
					}
					else
					{
						 result = new string[] {locale.Substring(0, index).ToLower(), locale.Substring(index + 1).ToUpper()};
					}
					if (result != null && result[0].ToUpper().Equals(WMUtils.SafeToUpper("zh")))
					{
						 if (result.Length == 1 || result[1].ToUpper().Equals(WMUtils.SafeToUpper("tw")) || result[1].ToUpper().Equals(WMUtils.SafeToUpper("hk")))
						 {
							  result[0] = "zh-hant"; // traditional
						 }
					}
			  }
			  return result;
		 }

		 // convert to current temperature units
		 // param fahrenheit in degree fahrenheit
		 public static int getTemperatureUnits(int fahrenheit)
		 {
			  // Returns the value unchanged unless metric is in use; the int form truncates, so
			  // 100 °F gives 37 and 0 °F gives -17.
			  return com.yahoo.go.app.RallaLin.s_rallalin.usingMetricSystem() == false ? fahrenheit : (fahrenheit - 32) * 5 / 9;
		 }

		 // convert to current temperature units
		 // param fahrenheit in degree fahrenheit
		 public static double getTemperatureUnits(double fahrenheit)
		 {
			  // The double form keeps the fraction: 100 °F gives 37.77...
			  return com.yahoo.go.app.RallaLin.s_rallalin.usingMetricSystem() == false ? fahrenheit : (fahrenheit - 32) * 5 / 9;
		 }

		 public static int getLengthUnits(int miles)
		 {
			  // Miles become kilometres as miles * 16 / 10 in integer arithmetic, so 3 gives 4.
			  return com.yahoo.go.app.RallaLin.s_rallalin.usingMetricSystem() == false ? miles : miles * 16 / 10;
		 }

		 public static double getLengthUnits(double miles)
		 {
			  return com.yahoo.go.app.RallaLin.s_rallalin.usingMetricSystem() == false ? miles : miles * 1.6;
		 }

		 public static bool isLocationValid(object[] location, bool withLatLon)
		 {
			  // True when the array has exactly LOC_ARRAY_LENGTH slots and, if withLatLon is set,
			  // slot 0 holds two non-null strings that both parse as numbers.
			  if (location == null)
			  {
					return false;
			  }
			  if (location.Length != LOC_ARRAY_LENGTH)
			  {
					return false;
			  }
			  if (withLatLon)
			  {
					if (!(location[0] is string[]))
					{
						 return false;
					}
					if ((string[])location[0] == null || ((string[])location[0])[0] == null || ((string[])location[0])[1] == null)
					{
						 return false;
					}
					string[] ll = (string[])location[0];
					if (ll.Length != 2)
					{
						 return false;
					}
					try
					{
						 javaNet.lang.Double.parseDouble(ll[0]);
						 javaNet.lang.Double.parseDouble(ll[1]);
					}
					catch (System.FormatException)
					{
						 return false;
					}
			  }
			  return true;
		 }

		 public static double sinh(double x)
		 {
			  // sinh as (e^x - e^-x) / 2, with e^-x taken as 1 / e^x.
			  double t = _exp(x);
			  t = (t - 1.0d / t) / 2.0d;
			  return t;
		 }

		 private static double _exp(double x)
		 {
			  // Taylor series for e^x up to the x^48/48! term. A negative x is made positive and
			  // the sum inverted, so every summed term is positive.
			  if (x == 0.0)
			  {
					return 1.0;
			  }
			  // Fact stays 1; Div carries the current term x^k/k! from step to step.
			  double Sum = 1.0;
			  long Fact = 1;
			  bool do_division = x < 0.0;
			  if (do_division)
			  {
					x = -x;
			  }
			  double Div = x / Fact;
			  for (long i = 2; i < 50; i++)
			  {
					Sum = Sum + Div;
					Div = Div * x / i;
			  }
			  if (do_division)
			  { // 1/Sum
					return 1.0 / Sum;
			  }
			  else
			  {
					return Sum;
			  }
		 }

		 public static double atan(double xv)
		 {
			  // Arctangent by argument reduction and a short rational approximation. Negative
			  // inputs use atan(-x) = -atan(x), values above 1 use atan(x) = pi/2 - atan(1/x), and
			  // while x exceeds pi/12 it applies atan(x) = pi/6 + atan((x*sqrt3 - 1)/(x + sqrt3)).
			  // For x = 1 two reductions give about -0.268, the approximation about -0.2618, and
			  // adding pi/6 twice gives about 0.7854, which is pi/4.
			  double x = xv;
			  bool inv = false;
			  bool c1 = false;
			  int shifts = 0;

			  if (x < 0)
			  {
					x = -x;
					inv = !inv;
			  }

			  if (x > 1)
			  {
					x = 1.0 / x;
					c1 = !c1;
			  }

			  // Each pass lowers x; one pi/6 per pass is added back after the approximation.
			  while (x > Math.PI / 12)
			  {
					double z1 = x + Math.Sqrt(3);
					z1 = 1 / z1;
					x *= Math.Sqrt(3);
					x--;
					x *= z1;
					shifts++;
			  }

			  // The approximation only has to cover the small reduced range.
			  double z2 = x * x;
			  double y = z2 + 1.4087812;
			  y = 0.55913709 / y;
			  y += 0.60310579;
			  y -= z2 * 0.05160454;
			  y *= x;
			  while (shifts > 0)
			  {
					y += Math.PI / 6;
					shifts--;
			  }
			  // The reductions are undone in reverse order: the shifts, then the reciprocal, then
			  // the sign.
			  if (c1)
			  {
					y = Math.PI / 2 - y;
			  }
			  if (inv)
			  {
					y = -y;
			  }
			  return y;
		 }

		 public static double asin(double x)
		 {
			  // asin(x) = atan(x / sqrt(1 - x^2)); the ends ±1 are returned directly since the
			  // quotient would divide by zero, and values outside [-1, 1] give NaN. asin(0.5)
			  // takes atan(0.577...) = pi/6.
			  if ((x < -1) || (x > 1))
			  {
					return double.NaN;
			  }
			  if (x == -1)
			  {
					return -Math.PI / 2;
			  }
			  if (x == 1)
			  {
					return Math.PI / 2;
			  }
			  double t = x / Math.Sqrt(1 - x * x);
			  return atan(t);
		 }

		 public static double ln(double x)
		 {
			  // x not above 0, including NaN, returns -1. Values above 1 use ln(x) = -ln(1/x), so
			  // _ln only sees values in (0, 1).
			  if (!(x > 0))
			  {
					return -1;
			  }
			  if (x == 1)
			  {
					return 0;
			  }
			  if (x > 1)
			  {
					return -_ln(1.0d / x);
			  }
			  else
			  {
					return _ln(x);
			  }
		 }

		 private static double _ln(double x)
		 {
			  // Scales x by powers of two into [0.5, 1), sums ln(x) = 2 * (y + y^3/3 + y^5/5 +
			  // ...) with y = (x-1)/(x+1) over 25 odd terms, then subtracts ln 2 once per
			  // remaining doubling. For 0.25 it doubles twice to 1, halves back to 0.5 with pow 1,
			  // sums ln 0.5 and subtracts ln 2, giving about -1.386.
			  if (!(x > 0))
			  {
					return -1;
			  }

			  double Sum = 0.0d;
			  int pow = 0;
			  while (x > 0 && x < 1)
			  {
					x = x * 2;
					pow = pow + 1;
			  }
			  // The loop stops at a value in [1, 2); halving once lands in [0.5, 1).
			  x = x / 2;
			  pow -= 1;

			  double Dividend = x - 1.0;
			  double Divisor = x + 1.0;
			  double y = Dividend / Divisor;

			  double Div = y;
			  // Divisor is reused to hold y squared, the factor between successive odd powers.
			  Divisor = Div * y;

			  for (long i = 1; i < 50; i += 2)
			  {
					Sum = Sum + Div / i;
					Div = Div * Divisor;
			  }
			  Sum = Sum * 2;
			  for (int i = 0; i < pow; i++)
			  {
					Sum += -0.69314718055994530941722664593755d; // -ln(2)
			  }
			  return Sum;
		 }

		 public static int getIdxFromKey(int keyCode)
		 {
			  // use time based numeric here
			  int[] timeNumberSkin = new int[] {-1, 16, 0, 0};
			  int keyChar = com.yahoo.go.skinui.LineEditControl.getCharFromKeyCode(keyCode, timeNumberSkin, false);
			  if (keyChar > '0' && keyChar <= '9')
			  {
					// e.g. numbers '1','2','3',... <=> 0,1,2...
					return keyChar - '1';
			  }
			  return -1;
		 }

		 public static int getIdxFromKey0Based(int keyCode)
		 {
			  // use time based numeric here
			  int[] timeNumberSkin = new int[] {-1, 16, 0, 0};
			  int keyChar = com.yahoo.go.skinui.LineEditControl.getCharFromKeyCode(keyCode, timeNumberSkin, false);
			  if (keyChar >= '0' && keyChar <= '9')
			  {
					// e.g. numbers '0','1','2','3',... <=> 0,1,2...
					return keyChar - '0';
			  }
			  return -1;
		 }

		 public static string getShortenedText(string text, int countChars, bool withDots)
		 {
			  // Cuts text to countChars characters; with dots, the last three become "...", so
			  // "abcdefgh" at 6 gives "abc...". With dots and countChars of 3 or less, or without
			  // dots and countChars of 0 or less, the text is returned unchanged, as is a null or
			  // short text.
			  if (text != null && text.Length > countChars)
			  {
					if (withDots && countChars > 3)
					{
						 text = text.Substring(0, countChars - 3);
						 text += "...";
					}
					else if (!withDots && countChars > 0)
					{
						 text = text.Substring(0, countChars);
					}
			  }
			  return text;
		 }

		 public static bool checkAge(javaNet.lang.Long timestamp, long maxAge)
		 {
			  // timestamp is in seconds. True means the value needs updating: no timestamp, a
			  // timestamp in the future, or an age above maxAge seconds; an age of exactly maxAge
			  // still counts as fresh.
			  if (timestamp == null)
			  {
					return true; // needs to be updated
			  }
			  long age = javaNet.lang.System.currentTimeMillis() / 1000 - timestamp.longValue();
			  if (age < 0)
			  {
					return true; // needs update
			  }
			  if (age > maxAge)
			  {
					return true;  // needs update
			  }
			  return false; // age is ok
		 }

		 public static string formatTimestamp(javaNet.lang.Long timeStamp)
		 {
			  // Describes how long ago timeStamp, in seconds, was, using Str.t templates filled
			  // with %1 days, %2 hours and %3 minutes. Under a day the template depends on whether
			  // hours and minutes are zero or one: 3,900 seconds, 1 hour 5 minutes, picks
			  // Str.t[1353]. One day and 2 to 6 days have their own templates; beyond that %1
			  // holds weeks or months. A null stamp gives "", a future one null.
			  if (timeStamp == null)
			  {
					return "";
			  }

			  long age = javaNet.lang.System.currentTimeMillis() / 1000 - timeStamp.longValue();
			  if (age < 0)
			  {
					return null; // future time stamp entries??
			  }
			  // Age split into whole days, hours within the day and minutes within the hour;
			  // 90,061 seconds gives 1, 1 and 1.
			  int days = (int)(age / (24 * 60 * 60));
			  int hrs = (int)((age % (24 *60 * 60)) / (60 * 60));
			  int mins = (int)((age % (60 * 60)) / 60);
			  string timeString = null;
			  if (days == 0)
			  {
					if (hrs == 0)
					{
						 if (mins == 1)
						 {
							  timeString = Str.t[681];
						 }
						 else
						 {
							  timeString = Str.t[689];
						 }
					}
					else if (mins == 0)
					{
						 if (hrs == 1)
						 {
							  timeString = Str.t[680];
						 }
						 else
						 {
							  timeString = Str.t[688];
						 }
					}
					else
					{
						 if (hrs == 1)
						 {
							  if (mins == 1)
							  {
									timeString = Str.t[1352];
							  }
							  else
							  {
									timeString = Str.t[1353];
							  }
						 }
						 else if (mins == 1)
						 {
							  timeString = Str.t[1354];
						 }
						 else
						 {
							  timeString = Str.t[1355];
						 }
					}
			  }
			  else if (days == 1)
			  {
					timeString = Str.t[679];
			  }
			  else if (days < 7)
			  {
					timeString = Str.t[687];
			  }
			  else if (days < 30)
			  {
					// From here days counts weeks; 20 days gives 2.
					days = days / 7;
					if (days == 1)
					{
						 timeString = Str.t[683];
					}
					else
					{
						 timeString = Str.t[692];
					}
			  }
			  else if (days >= 30)
			  {
					// Months are counted as 30 days; 65 days gives 2.
					days = days / 30;
					if (days == 1)
					{
						 timeString = Str.t[682];
					}
					else
					{
						 timeString = Str.t[690];
					}
			  }
			  if (timeString == null)
			  {
					return null;
			  }
			  return buildString(timeString, new object[] {javaNet.lang.Integer.ToString(days), javaNet.lang.Integer.ToString(hrs), javaNet.lang.Integer.ToString(mins)});
		 }

		 public static string formatTimestampAbsolute(long timeStamp)
		 {
			  // timeStamp is in seconds. A stamp whose formatted date equals today's gives just
			  // the time without seconds; otherwise the date alone.
			  Date msgDate = new Date(timeStamp * 1000);
			  string msgDateStr = formatDate(msgDate, false);
			  string todayDateStr = formatDate(new Date(javaNet.lang.System.currentTimeMillis()), false);

			  if (!object.ReferenceEquals(todayDateStr, null) && todayDateStr.ToUpper().Equals(WMUtils.SafeToUpper(msgDateStr)))
			  {
					// getCalendar returns the shared instance, so the lock keeps its time fixed
					// until getTimeString has read it.
					lock (typeof(Util))
					{
						 return getTimeString(getCalendar(msgDate), false);
					}
			  }
			  return msgDateStr;
		 }

		 public static void addUpdatePanelControl(com.yahoo.go.skinui.Layout layout, string loadingTitle)
		 {
			  // Adds an update control sized to the panel width, preceded by an invisible spacer
			  // of half the free height so the control sits vertically centred: a 300-pixel panel
			  // and a 100-pixel control give a 100-pixel spacer.
			  com.yahoo.go.skinui.FTIControl update = com.yahoo.go.skinui.FTIControl.getUpdateControl(loadingTitle);
			  update.resize(0, 0, com.yahoo.go.app.RallaLin.s_navContent.getPanelWidth(), 5000);
			  int topSpace = (com.yahoo.go.app.RallaLin.s_navContent.getPanelHeight() - update.getPreferredHeight()) >> 1;
			  layout.addChild(new com.yahoo.go.skinui.SpacerControl(topSpace).setVisibility(false));
			  layout.addChild(update);
		 }

		 public static void showUpdatePanelError(com.yahoo.go.skinui.Layout layout, int stringid, string component)
		 {
			  // Adds a heading from the Str.t entry stringid, with component filling its %1 or
			  // first %s, followed by the text of Str.t[1011]; -1 selects entry 1010.
			  if (stringid == -1)
			  {
					stringid = 1010;
			  }
			  layout.addHeadingText(buildString(Str.t[stringid], new object[] {component}));
			  layout.addText(Str.t[1011]);
		 }

		 public static string isValidEmailAddress(string addr)
		 {
			  if (addr == null || addr.Length == 0)
			  {
					return Str.t[550];
			  }

			  // chars forbidden anywhere in the email
			  string forbiddenChars = "/\'\\ \";:?!()[]{}^|";
			  for (int i = 0; i < forbiddenChars.Length; i++)
			  {
					if (addr.IndexOf(forbiddenChars[i], 0) > -1)
					{
						 return Str.t[551];
					}
			  }
			  // check for any control or extended chars
			  for (int i = 0; i < addr.Length; i++)
			  {
					// Codes 31 and below are control characters; codes above 127 are outside
					// ASCII.
					if (addr[i] <= 31)
					{
						 return Str.t[551];
					}
					if (addr[i] > 127)
					{
						 return Str.t[551];
					}
			  }
			  int at = addr.IndexOf('@', 0);
			  if (at == -1)
			  {
					return Str.t[547];
			  }
			  if (at == 0)
			  {
					return Str.t[549];
			  }
			  if (addr.IndexOf("@", at + 1) > -1)
			  {
					return Str.t[548];
			  }
			  if (addr.IndexOf(".", at) == -1)
			  {
					return Str.t[555];
			  }
			  if (addr.IndexOf("@.", 0) != -1)
			  {
					return Str.t[553];
			  }
			  if (addr.IndexOf(".@", 0) != -1)
			  {
					return Str.t[554];
			  }
			  if (addr.IndexOf("..", 0) != -1)
			  {
					return Str.t[556];
			  }
			  // The text after the last '.', which the earlier check guarantees exists after the
			  // '@'.
			  string endString = addr.Substring(addr.LastIndexOf('.') + 1).ToLower();
			  if (endString.Length < 2)
			  {
					return Str.t[552];
			  }
			  return null;
		 }

		 public static string isValidHTTPAddress(string text)
		 {
			  if (text == null || text.Length == 0)
			  {
					return Str.t[371];
			  }

			  if (!text.StartsWith("http://"))
			  {
					return Str.t[373];
			  }

			  string illegal = " ";
			  for (int i = 0; i < text.Length; i++)
			  {
					if (text[i] <= 31)
					{
						 return Str.t[372];
					}
					if (illegal.IndexOf(text[i]) != -1)
					{
						 return Str.t[372];
					}
			  }
			  return null;
		 }

		 public static string isValidPhoneNumber(string text)
		 {
			  // Returns null for a valid number, else a Str.t entry. After trimming, an optional
			  // leading '+' may be followed only by digits, spaces, parentheses, '#', '*', 'p' and
			  // 'w': "+1 (555) 0102" passes, "555-0102" fails on '-'.
			  if (text == null || text.Length == 0)
			  {
					return Str.t[374];
			  }
			  text = text.Trim();
			  if (text.Length == 0)
			  {
					return Str.t[374];
			  }
			  int i = 0;
			  if (text[0] == '+')
			  {
					i = 1;
			  }
			  string allowedChars = "()0123456789 #*pw";
			  for (; i < text.Length; i++)
			  {
					if (allowedChars.IndexOf(text[i]) == -1)
					{
						 return Str.t[375];
					}
			  }
			  return null;
		 }

		 public static bool isNumber(string text)
		 {
			  string allowedChars = "0123456789%.,";
			  // True when every character after the first is a digit, '%', '.' or ','; the first
			  // character is not checked, and an empty string gives true. text must not be null.
			  for (int i = 1; i < text.Length; i++)
			  {
					if (allowedChars.IndexOf(text[i]) == -1)
					{
						 return false;
					}
			  }
			  return true;
		 }

		 // month is 1-based (1 = January)
		 private static int daysInMonth(int month, int year)
		 {
			  // Gregorian leap rule: year 1900 gives February 28 days, year 2000 gives 29.
			  if (month == 2)
			  {
					return !(year % 4 == 0) || year % 100 == 0 && year % 400 != 0 ? 28 : 29;
			  }
			  else if (month == 4 || month == 6 || month == 9 || month == 11)
			  {
					return 30;
			  }
			  else
			  {
					return 31;
			  }
		 }

		 public static bool isValidDateString(string text, string mask)
		 {
			  // MM/DD/YY, DD/MM/YY, YY/MM/DD
			  if (!object.ReferenceEquals(text, null) && text.Length == 8 && !object.ReferenceEquals(mask, null) && mask.Length == 8)
			  {
					try
					{
						 int d = 0;
						 int m = 0;
						 int y = 0;

						 // now convert characters in the string 0-9 to digit numbers 0-9 and store into array
						 int[] data = new int[8];
						 for (int i = 0; i < 8; i++)
						 {
							  // Each char becomes its offset from '0'; non-digits are not rejected
							  // here and just give other numbers.
							  data[i] = text[i] - '0';
						 }
						 for (int i = 0; i < 8; i++)
						 {
							  if (mask[i] == 'd')
							  {
									d = d * 10 + data[i];
							  }
							  else if (mask[i] == 'm')
							  {
									m = m * 10 + data[i];
							  }
							  else if (mask[i] == 'y')
							  {
									y = y * 10 + data[i];
							  }
						 }
						 if (m < 1 || m > 12)
						 {
							  return false;
						 }
						 // The leap check uses the parsed year.
						 if (d < 1 || d > daysInMonth(m,y))
						 {
							  return false;
						 }
						 if (y < 1800 || y > 2500)
						 {
							  return false;
						 }
						 return true;
					}
					catch (System.FormatException)
					{
					}
			  }
			  return false;
		 }

		 public static int str2int(string value)
		 {
			  // Parses a decimal integer; null or unparsable text gives -1, which is also what
			  // "-1" itself gives.
			  int result = -1;
			  if (!object.ReferenceEquals(value, null))
			  {
					try
					{
						 result = javaNet.lang.Integer.parseInt(value);
					}
					catch (System.FormatException)
					{
					}
			  }
			  return result;
		 }

		 public static int hex2int(string value)
		 {
			  // Hexadecimal form: "ff" gives 255, and null or unparsable text gives -1.
			  int result = -1;
			  if (!object.ReferenceEquals(value, null))
			  {
					try
					{
						 result = javaNet.lang.Integer.parseInt(value, 16);
					}
					catch (System.FormatException)
					{
					}
			  }
			  return result;
		 }

		 public static int getCSKStringID()
		 {
			  // Picks one of two Str.t indices by PhoneConstants.ShortenCSKString.
			  if (!PhoneConstants.ShortenCSKString)
			  {
					return 24;
			  }
			  else
			  {
					return 47;
			  }
		 }

		 public static int arrayIndexOf(int[] array, int value)
		 {
			  // Searches from the end, so the last matching index is returned: {3, 5, 3} and 3
			  // give 2.
			  int pos = array.Length;
			  while (pos-- > 0)
			  {
					if (array[pos] == value)
					{
						 return pos;
					}
			  }
			  return -1;
		 }

		 /// <summary>
		 /// Encodes the string as UTF-8 bytes; returns null for a null or empty string.
		 /// </summary>
		 public static byte[] getUTF8Bytes(string @string)
		 {
			  if (isEmpty(@string))
			  {
					return null;
			  }

			  // Encodes each UTF-16 char on its own in one to three bytes, surrogate halves
			  // included; 'é' (0xE9) gives C3 A9. The buffer allows three bytes per char and is
			  // trimmed to the bytes used.
			  int pos = 0;
			  int i = 0;
			  int j = @string.Length;
			  byte[] bytes = new byte[j * 3];
			  for (; i < j; i++)
			  {
					char c = @string[i];
					if (c < 128)
					{
						 bytes[pos++] = (byte) c;
					}
					else if (c < 2048)
					{
						 bytes[pos++] = (byte) (0xc0 | ((c >> 6) & 0x1f));
						 bytes[pos++] = (byte) (0x80 | (c & 0x3f));
					}
					else
					{
						 bytes[pos++] = (byte) (0xe0 | ((c >> 12) & 0x0f));
						 bytes[pos++] = (byte) (0x80 | ((c >> 6) & 0x3f));
						 bytes[pos++] = (byte) (0x80 | (c & 0x3f));
					}
			  }

			  // Only when every char took three bytes is the buffer returned untrimmed.
			  if (pos < bytes.Length)
			  {
					byte[] truncated = new byte[pos];
					javaNet.lang.System.arraycopy(bytes, 0, truncated, 0, pos);
					return truncated;
			  }
			  else
			  {
					return bytes;
			  }
		 }

		 public static string getUTF8String(string @string)
		 {
			  // Widens each UTF-8 byte to a char of 0 to 255, so the result has one char per byte;
			  // null for a null or empty string. The MD5 input builder reads just the low byte of
			  // each char, so this text hashes as the UTF-8 bytes.
			  byte[] bytes = getUTF8Bytes(@string);
			  if (bytes == null)
			  {
					return null;
			  }

			  char[] chars = new char[bytes.Length];
			  int i = bytes.Length;
			  while (i > 0)
			  {
					i--;
					chars[i] = (char)(bytes[i] & 0xFF);
			  }

			  return new string(chars);
		 }

		 public static string createDateString(Date date, bool includeDate)
		 {
			  // Time without seconds comes from getTimeString; with includeDate, Str.t[1363] is
			  // filled with day and 1-based month and combined with the time through Str.t[1235],
			  // otherwise the time alone goes into Str.t[1236]. A null date means the current
			  // time.
			  string result = null;
			  Calendar cal = getCalendar(date);
			  string timeString = getTimeString(cal, false);
			  if (includeDate)
			  {
					int month = cal.get(Calendar.MONTH);
					int day = cal.get(Calendar.DAY_OF_MONTH);
					string dateString = buildString(Str.t[1363], new object[] {javaNet.lang.Integer.ToString(day), javaNet.lang.Integer.ToString(month + 1)});
					result = buildString(Str.t[1235], new object[] {dateString, timeString});
			  }
			  else
			  {
					result = buildString(Str.t[1236], new object[] {timeString});
			  }
			  return result;
		 }
	}

}
