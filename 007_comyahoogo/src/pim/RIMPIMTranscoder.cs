using com.yahoo.go.util;

using System;
using javaNet.io;
using javax.microedition.pim;

namespace com.yahoo.go.pim
{
	/// <summary>
	/// A class to work with doing transcoding from VCard String to javax.microedition.pim Object and vice versa. </summary>
	public class RIMPIMTranscoder
	{
		internal const String s_platformLineBreak = "\n";

		/// <summary>
		/// Parallel to s_telAttrsIds; on write every name whose flag bits are all set is emitted,
		/// in this order.
		/// </summary>
		internal static readonly String[] s_telAttrs = new String[] {"home", "msg", "work", "pref", "other", "fax", "cell", "pager", "car"};
		internal static readonly int[] s_telAttrsIds = new int[] {Contact.ATTR_HOME, Contact.ATTR_SMS, Contact.ATTR_WORK, Contact.ATTR_PREFERRED, Contact.ATTR_OTHER, Contact.ATTR_FAX, Contact.ATTR_MOBILE, Contact.ATTR_PAGER, Contact.ATTR_AUTO};

		/// <summary>
		/// Both "internet" and "x400" map to ATTR_OTHER, so on write a value with ATTR_OTHER set
		/// gets both names.
		/// </summary>
		internal static readonly String[] s_mailAttrs = new String[] {"internet", "pref", "x400"};
		internal static readonly int[] s_mailAttrIds = new int[] {Contact.ATTR_OTHER, Contact.ATTR_PREFERRED, Contact.ATTR_OTHER};

		internal static readonly String[] s_addrAttrs = new String[] {"home", "work", "pref"};
		internal static readonly int[] s_addrAttrIds = new int[] {Contact.ATTR_HOME, Contact.ATTR_WORK, Contact.ATTR_PREFERRED};

		/// <summary>
		/// Parallel to s_fieldIds: index i of one names the same field as index i of the other, so
		/// both arrays must be reordered together.
		/// </summary>
		internal static readonly String[] s_fields = new String[] {"NOTE", "N", "ORG", "TITLE", "ADR", "TEL", "EMAIL", "URL", "BDAY", "X-ANNIVERSARY"};

		/// <summary>
		/// The last entry is a raw field id used for X-ANNIVERSARY, kept in step with s_fields.
		/// </summary>
		internal static readonly int[] s_fieldIds = new int[] {Contact.NOTE, Contact.NAME, Contact.ORG, Contact.TITLE, Contact.ADDR, Contact.TEL, Contact.EMAIL, Contact.URL, Contact.BIRTHDAY, 119};
		internal static readonly int[] s_numOfVals = new int[] {5, 1, 1, 5, 1, 1, 1, 1};

		/// <returns> = Get next escaped token from source delimited by delim
		/// = Since the back slashes are escaped already before they get
		/// = to this method, All need to do here is return the token of interest
		/// </returns>
		private static String GetNextEscapedToken(String source, int[] pos, char delim)
		{
			int len = source.Length;
			int start = pos[0];

			int cur, j;
			cur = j = start;

			// Look for delimiter
			if (cur < len)
			{
				// Check for the empty token
				if (source[cur] == delim)
				{
					pos[0] = cur + 1;
					return "";
				}


				bool isEscape = false;

				// Buffer containing the token, with the special chars fixed
				javaNet.lang.StringBuffer fixedSubstr = null;
				// Looking for special char sequences (e.g. newline) may need to be replaces
				for (; cur < len; cur++)
				{
					// A char sequence detected earlier, check for the other part of the sequence
					char c = source[cur];
					if (isEscape)
					{
						switch (c)
						{
							case ',':	/* Found escaped comma, so we replace with comma */
							case ';':	/* Found escaped semicolon, so we replace with semicolon */
							case '\\':	/* Found escaped backslash, so we replace with backslash */
								if (fixedSubstr == null)
								{
									fixedSubstr = new javaNet.lang.StringBuffer();
								}
								// Copies text up to, but not including, the backslash; j then
								// moves past the escaped char.
								fixedSubstr.append(source.Substring(j, cur - 1 - j));
								fixedSubstr.append(c);
								j = (cur + 1);
								break;
							case 'n':
							case 'N':	/* Found escaped newline, so we replace with newline */
								if (fixedSubstr == null)
								{
									fixedSubstr = new javaNet.lang.StringBuffer();
								}
								fixedSubstr.append(source.Substring(j, (cur - 1) - j));
								fixedSubstr.append(s_platformLineBreak);
								j = (cur + 1);
								break;
							// Any other escaped char is left as written, backslash included.
							default:
								break;
						}
						isEscape = false;
						continue;
					}

					// Found delimiter
					if (c == delim)
					{
						break;
					}
					// A backslash only starts an escape when the previous char did not, so "\\\\"
					// is one literal backslash.
					isEscape = (c == '\\' && !isEscape);
				}

				// point to next token
				pos[0] = cur + 1;

				// If we found some escaped token, combine the result and return
				if (fixedSubstr != null && fixedSubstr.Length != 0)
				{
					fixedSubstr.append(source.Substring(j, cur - j));
					return fixedSubstr.ToString();
				}
				else if (cur != len)
				{
					return source.Substring(start, cur - start);
				}
				else
				{
					return source.Substring(start);
				}

			}
			// Null signals that pos is already at or past the end.
			return null;
		}

		/// <summary>
		/// Most likely one attribute will not contain multiple types.
		/// Returns -1 when there is no more attribute, 0 when the tag has no type,
		/// otherwise the combined type flags. </summary>
		private static int getNextTypeAttr(String s, String[] paramArr, int[] attrArr, int[] lastPos)
		{
			int type = 0;
			String tmp = GetNextEscapedToken(s, lastPos, ';');
			if (tmp == null)
			{
				return -1;
			}
			int pos = tmp.IndexOf('=');
			if (pos == -1)
			{
				return 0;
			}
			// Only TYPE parameters count; a parameter without '=' yields 0 and unknown names add
			// no flag.
			if (tmp.Substring(0, pos).Trim().ToUpper().Equals(WMUtils.SafeToUpper("TYPE")))
			{
				int tmpLastPos = pos;
				bool last = false;
				while (!last)
				{
					pos = tmpLastPos + 1;
					tmpLastPos = tmp.IndexOf(',', pos);
					if (tmpLastPos == -1)
					{
						tmpLastPos = tmp.Length;
						last = true;
					}
					for (int i = 0; i < paramArr.Length; i++)
					{
						// Needs an exact length and a case-insensitive match, so "WORK" matches
						// "work" but "workx" does not.
						if ((tmpLastPos - pos) == paramArr[i].Length && String.Compare(tmp, pos, paramArr[i], 0, (tmpLastPos - pos), true) == 0)
						{
							type |= attrArr[i];
							break;
						}
					}
				}
			}
			return type;
		}

		private static bool getAttrArray(int fieldID, object[] arrays)
		{
			//types attribute
			switch (fieldID)
			{
				case Contact.ADDR:
					arrays[0] = s_addrAttrs;
					arrays[1] = s_addrAttrIds;
					break;

				case Contact.TEL:
					arrays[0] = s_telAttrs;
					arrays[1] = s_telAttrsIds;
					break;

				case Contact.EMAIL:
					arrays[0] = s_mailAttrs;
					arrays[1] = s_mailAttrIds;
					break;

				default:
					return false;
			}
			return true;
		}

		private static int parseAttribute(String s, int fieldID, int[] lastPos)
		{
			int idx = s.IndexOf(':', lastPos[0]);
			if (idx == -1)
			{
				throw new Exception("The Payload is wrong!");
			}
			// A colon right at the start means no parameters, so the type is 0 and the value
			// starts after it.
			if (idx == lastPos[0])
			{
				lastPos[0]++;
				return 0;
			}
			//types attribute
			String[] pararr = null;
			int[] attrarr = null;
			object[] arrays = new object[2];

			// Fields without type tables skip their parameter text and return here with lastPos
			// just after the colon, so the value is read from there.
			if (!getAttrArray(fieldID, arrays))
			{
				//must have :
				lastPos[0] = idx + 1;
				return 0;
			}
			pararr = (String[]) arrays[0];
			attrarr = (int[]) arrays[1];

			String tmp = s.Substring(lastPos[0], idx - lastPos[0]);
			lastPos[0] = idx + 1;
			int[] attrPos = {0};
			int type = 0;
			int attr;
			while ((attr = getNextTypeAttr(tmp, pararr, attrarr, attrPos)) != -1)
			{
				type |= attr;
			}
			return type;
		}

		private static void setField(ContactList cl, Contact ct, String s, int fieldID, int startPos)
		{
			int[] lastPos = new int[] {startPos};
			int type = parseAttribute(s, fieldID, lastPos);
			// Once the list's limit for this field is reached further values are ignored, but the
			// attribute text has already been consumed.
			if (((Contact) ct).countValues(fieldID) == ((ContactList) cl).maxValues(fieldID)) return;
			// If we have more values than the server defination, we're going to drop them; If we have less values, we don't
			// have to add them.

			switch (((ContactList) cl).getFieldDataType(fieldID))
			{
				case PIMItem.STRING_ARRAY:
				{
					int len = ((ContactList) cl).stringArraySize(fieldID);
					String[] values = new String[len];
					for (int i = 0; i < len; i++)
					{
						// Fewer parts than the array size leave the remaining slots null; extra
						// parts are not read.
						String tmp1 = GetNextEscapedToken(s, lastPos, ';');
						if (tmp1 == null)
						{
							break;
						}
						values[i] = tmp1;
					}
					((Contact) ct).addStringArray(fieldID, type, values);
					break;
				}
				case PIMItem.STRING:
				{
					String s1 = GetNextEscapedToken(s, lastPos, ';');
					// Empty single values are not stored.
					if (s1 != null && s1.Length != 0)
					{
						((Contact) ct).addString(fieldID, type, s1);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Removes values from the last index down, so the indices still to be removed stay valid.
		/// </summary>
		private static void cleanContact(Contact ct)
		{
			if (s_fieldIds != null)
			{
				for (int i = 0; i < s_fieldIds.Length; i++)
				{
					for (int j = ((Contact) (ct)).countValues(s_fieldIds[i]); j > 0; j--)
					{
						((Contact) (ct)).removeValue(s_fieldIds[i], j - 1);
					}
				}
			}
		}

		internal virtual String getNextString(String source, int[] pos)
		{
			// Returns only text ended by a line break; trailing text without one gives null.
			int i = source.IndexOf(s_platformLineBreak[0], pos[0]);
			if (i != -1)
			{
				return source.Substring(pos[0], i - pos[0]);
			}
			return null;
		}

		/// <summary>Reads one line from the stream, dropping CR and LF characters, and decodes it as UTF-8.
		/// 
		/// </summary>
		/// <returns> System.String - the line read, or null at the end of the stream </returns>
		public static String readLine(InputStream in_Renamed)
		{
			javaNet.io.ByteArrayOutputStream sb = new ByteArrayOutputStream(128);
			byte c = 0;
			while (true)
			{
				int read;
				if ((read = in_Renamed.read()) == -1)
				{
					// At end of stream, pending bytes form the last line; with none read, null
					// marks the end.
					return sb.size() > 0 ? (String) new javaNet.lang.String(sb.toByteArray(), "UTF-8") : null;
				}
				c = (byte) read;

				switch (c)
				{
					// CR and LF are not stored; only LF ends the line, so a lone CR is dropped and
					// joins the text around it.
					case 10:
					case 13:
						break;

					default:
						sb.write(c);
						break;
				}
				if (c == 10) // break on newline
				{
					break;
				}
			}

			return (String) new javaNet.lang.String(sb.toByteArray(), "UTF-8");
		}

		/// <summary>
		/// Parses a vCard payload into a single contact.
		/// </summary>
		public static Contact[] parseVCARD(ContactList cl, String source)
		{
			if (source == null || source.Length == 0)
			{
				throw new ArgumentException("PAYLOAD IS NULL");
			}
			Contact ct = cl.createContact();
			String tmp = null;
			int idx = 0, lastPos = 0;

			// Read till the end of the file
			try
			{
				while (true)
				{
					idx = source.IndexOf(s_platformLineBreak[0], lastPos);
					if (idx != -1)
					{
						// Drops a trailing CR so CRLF and LF line ends give the same line; a final
						// line with no LF is never read.
						tmp = source.Substring(lastPos, (idx != 0 && source[idx - 1] == '\r' ? idx - 1 : idx) - lastPos);
						lastPos = (idx + 1);
					}
					else
					{
						tmp = null;
					}
					// If we're done with the file, break....
					if (tmp == null)
					{
						break;
					}

					// Go thru the list of supported fields
					for (int i = 0; i < s_fields.Length; i++)
					{
						//If we have a match, then lets parse it..
						if (tmp.StartsWith(s_fields[i]))
						{
							try
							{
								setField(cl, ct, tmp, s_fieldIds[i], s_fields[i].Length);
								break; // we are done with this one..
							}
							catch (Exception e)
							{
								DebugHelper.log(-268435457, "Some problem occured during setting of contact fields %d", new Object[] {new javaNet.lang.Integer(s_fieldIds[i])});
								DebugHelper.logError(-268435457, e);
								throw e;
							}
						}
					}
				}
			}
			catch (System.IO.IOException)
			{
			}
			return new Contact[]{ct};
		}

		private static String escape(String source)
		{
			if (source == null)
			{
				return null;
			}
			int len = source.Length;
			int start = 0;
			int cur = start;
			bool escaped = false;

			// Look for delimiter
			if (cur < len)
			{
				javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
				for (; cur < len; cur++)
				{
					char c = source[cur];
					switch (c)
					{
						// LF becomes the two characters "\n", and ',', ';' and '\' get a leading
						// backslash, matching what GetNextEscapedToken undoes.
						case '\n':
						case ',':
						case ';':
						case '\\':
							// append preceeding text
							sb.append(source.Substring(start, cur - start));
							sb.append('\\');
							sb.append(c == '\n' ? 'n' : c);
							start = cur + 1;
							continue;

						case '\r':
							// substitute \n for CRLF pairs, a lone CR is kept
							if (cur + 1 >= len || source[cur + 1] != '\n')
							{
								continue;
							}

							// append preceeding text
							sb.append(source.Substring(start, cur - start));
							sb.append("\\n");
							++cur;
							start = cur + 1;
							continue;

						case '\0':
							// NUL characters are dropped
							break;
						default:
							continue;
					}
					if (cur != start)
					{
						// append preceeding text
						sb.append(source.Substring(start, cur - start));
					}
					start = cur + 1;
					escaped = true;
				}

				// When nothing was rewritten the input string itself is returned.
				if (sb.Length > 0 || escaped)
				{
					sb.append(source.Substring(start, cur - start));
					return sb.ToString();
				}

				return source;
			}
			return source;
		}

		/// <summary>
		/// Writes the contact to the stream as a vCard 3.0.</summary>
		/// <param name="cl"> </param>
		/// <param name="ct"> </param>
		/// <param name="out_Renamed"> </param>
		/// <returns> false if the contact has no fields </returns>
		public static bool writeVCARD(ContactList cl, Contact ct, OutputStream out_Renamed)
		{
			int[] fields = ((Contact) ct).getFields();
			// Only a null field list counts as empty here.
			if (fields == null)
			{
				DebugHelper.log(-268435457, "The contact is empty");
				return false;
			}
			OutputStreamWriter osw = new OutputStreamWriter(out_Renamed, "UTF-8");
			osw.write("BEGIN:VCARD\r\nVERSION:3.0\r\n");
			for (int i = 0; i < s_fields.Length; i++)
			{
				int k = ((Contact) ct).countValues(s_fieldIds[i]);
				for (int j = 0; j < k; j++)
				{
					try
					{
						String s1 = null;
						if (((ContactList) cl).getFieldDataType(s_fieldIds[i]) == PIMItem.STRING)
						{
							String tmp = ((Contact) ct).getString(s_fieldIds[i], j);
							if (tmp != null)
							{
								s1 = escape(tmp);
							}

							// Empty or null string values are skipped before the tag is written,
							// so no bare "TAG:" line appears for them.
							if (s1 == null || s1.Length == 0)
							{
								continue;
							}
						}

						osw.write(s_fields[i]);
						object[] attrarr = new object[2];

						if (getAttrArray(s_fieldIds[i], attrarr))
						{
							//types attribute
							String[] pararr = null;
							int[] attrarr1 = null;
							pararr = (String[]) attrarr[0];
							attrarr1 = (int[]) attrarr[1];

							int attr = ((Contact) ct).getAttributes(s_fieldIds[i], j);

							bool isFirst = false;
							for (int k1 = 0; k1 < pararr.Length; k1++)
							{
								// All bits of the flag must be present, not just one.
								if ((attr & attrarr1[k1]) == attrarr1[k1])
								{
									if (!isFirst)
									{
										osw.write(";TYPE=");
										isFirst = true;
									}
									else
									{
										osw.write(",");
									}
									osw.write(pararr[k1]);
								}
							}
						}
						osw.write(":");
						switch (((ContactList) cl).getFieldDataType(s_fieldIds[i]))
						{
							case PIMItem.STRING_ARRAY:
							{
								String[] values = ((Contact) ct).getStringArray(s_fieldIds[i], j);
								// Null parts are written as nothing between the semicolons,
								// keeping part positions intact.
								if (values[0] != null)
								{
									osw.write(escape(values[0]));
								}
								for (int i1 = 1; i1 < values.Length; i1++)
								{
									osw.write(';');
									if (values[i1] != null)
									{
										osw.write(escape(values[i1]));
									}
								}
								break;
							}
							case PIMItem.STRING:
								if (s1 != null)
								{
									osw.write(s1);
								}
								break;

							default:
								break;
						}
						osw.write("\r\n");
					}
					catch (Exception e)
					{
						DebugHelper.log(-268435457, "Some problem occured during reading of contact fields %d", new Object[] {new javaNet.lang.Integer(s_fieldIds[i])});
						DebugHelper.logError(-268435457, e);
					}
				}
			}

			// No CRLF follows END:VCARD.
			osw.write("END:VCARD");
			osw.flush();
			return true;
		}
	}
}
