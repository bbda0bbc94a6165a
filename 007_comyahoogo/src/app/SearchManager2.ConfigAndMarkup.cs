/*
 * Builds what the search screens show and send: per-category settings, text markup for result
 * lists, star ratings, share parameters and the data handed to external views. Category settings
 * come from a config panel loaded once under a lock. Lookups of that config then cache the last
 * category found. The markup builders are static and stateless apart from a shared star-icon
 * array. They emit inline tokens in two notations: brace tokens from buildMarkup and text-style
 * ratings, and escape-delimited tokens from buildItemMarkup and the default rating style. Other
 * members read the current search params, the current search context and the result caches kept by
 * the rest of the class.
 */
namespace com.yahoo.go.app
{
	using System;
	using com.yahoo.go.app.protocol;
	using com.yahoo.go.j2me.wbxml;
	using com.yahoo.go.util;
	using com.yahoo.go.skinui;
	
	public sealed partial class SearchManager2 : AbstractManager
	{
	
		/// <summary>
		/// Chooses an action code for opening a category, and the order of the checks decides which
		/// code wins. The link category is checked first, then navigation, then read-only and
		/// watchlist. Only after these is the config consulted, with fallback allowed, through its
		/// slot 15. A configured 3 is only kept when the external view named in slot 16 is
		/// supported; otherwise it becomes 2, which is also the result when there is no config or
		/// slot 15 is null.
		/// </summary>
		public int getCategoryActionOpenCluster(System.String category)
		{
			if (m_categoryLink != null && m_categoryLink.Equals(category))
			{
				return 4;
			}
			if (getCategoryIsNavigation(category))
			{
				return 5;
			}
			if (getCategoryIsReadOnly(category))
				return 0;
			if (getCategoryIsWatchlist(category))
				return 0;
			object[] referenceData = getCategoryConfig(category, true);
			if (referenceData != null)
			{
				javaNet.lang.Integer actionType = (javaNet.lang.Integer) referenceData[15];
				if (actionType != null)
				{
					if (actionType.intValue() == 3 && !isExternalViewSupported((System.String) referenceData[16]))
						return 2;
					return actionType.intValue();
				}
			}
			return 2;
		}
		
		/// <summary>
		/// Reads the config without falling back to the default cluster type, so an unknown
		/// category gives null. The type argument indexes the 20-slot definition directly, and that
		/// slot is cast to a string.
		/// </summary>
		public System.String getCategoryStringByType(System.String category, int type)
		{
			object[] referenceData = getCategoryConfig(category, false);
			if (referenceData != null)
				return (System.String) referenceData[type];
			return null;
		}
		
		/// <summary>
		/// Writes a debug summary of both result caches. Each cached result keeps its name in slot
		/// 0 and its item array in slot 5. A categorized entry is reported as invalid unless it is
		/// a vector holding exactly one result.
		/// </summary>
		private void  dumpCache()
		{
			writeDebugLog("~~~~~~~~~~ Cached data ~~~~~~~~~~");
			if (m_clusteredSearchResults != null)
			{
				writeDebugLog("Clustered: %1 lists", new object[]{new javaNet.lang.Integer(m_clusteredSearchResults.size())});
				javaNet.util.Enumeration e = m_clusteredSearchResults.elements();
				while (e.hasMoreElements())
				{
					object[] result = (object[]) e.nextElement();
					object[] items = (object[]) result[5]; // Items
					if (items == null || items.Length == 0)
					{
						writeDebugLog("           - %s [NO items]", new object[]{result[0]}); // Name
					}
					else
					{
						writeDebugLog("           - %s [%s items]", new object[]{result[0], new javaNet.lang.Integer(items.Length)}); // Name
					}
				}
			}
			else
				writeDebugLog("Clustered: <null>");
			
			if (m_categorizedSearchResults != null)
			{
				writeDebugLog("Categorized: %1 entries", new object[]{new javaNet.lang.Integer(m_categorizedSearchResults.size())});
				object[] keyList = m_categorizedSearchResults.getKeys();
				for (int ii = 0; ii < keyList.Length; ii++)
				{
					javaNet.util.Vector subList = (javaNet.util.Vector) m_categorizedSearchResults.get(keyList[ii]);
					if (subList == null || subList.size() != 1)
					{
						writeDebugLog("             - %s [INVALID ENTRY]", new object[]{keyList[ii]});
					}
					else
					{
						object[] result = (object[]) subList.elementAt(0);
						object[] items = (object[]) result[5]; // Items
						if (items == null || items.Length == 0)
						{
							writeDebugLog("             - %s [NO items]", new object[]{keyList[ii]});
						}
						else
						{
							writeDebugLog("             - %s [%s items]", new object[]{keyList[ii], new javaNet.lang.Integer(items.Length)});
						}
					}
				}
			}
			else
				writeDebugLog("Categorized: <null>");
			writeDebugLog("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
		}
		
		/// <summary>
		/// Logs each key/value pair of a reference vector. Each element's two strings fill the %1
		/// and %2 placeholders.
		/// </summary>
		public static void  dumpReference(javaNet.util.Vector ref_Renamed)
		{
			AbstractManager.writeDebugLogStatic("~~~~~~~~~~ Reference ~~~~~~~~~~");
			if (ref_Renamed != null)
			{
				javaNet.util.Enumeration e = ref_Renamed.elements();
				while (e.hasMoreElements())
				{
					System.String[] element = (System.String[]) e.nextElement();
					AbstractManager.writeDebugLogStatic("%1 = %2", element);
				}
			}
			else
				AbstractManager.writeDebugLogStatic("Reference is <null>");
			AbstractManager.writeDebugLogStatic("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
		}
		
		/// <summary>
		/// Shortens counts of a million or more to whole millions plus one tenth digit, truncated
		/// rather than rounded. For example, 1,523,000 passes "1" and "5" to the format string,
		/// while 999,999 is returned as "999999".
		/// </summary>
		public static System.String formatResultCount(long results)
		{
			if (results >= 1000000)
			{
				// 1.5M or 1.0M
				return Util.buildString(Str.t[1328], new System.String[]{javaNet.lang.Long.ToString(results / 1000000), javaNet.lang.Long.ToString((results % 1000000) / 100000)});
			}
			else
			{
				return javaNet.lang.Long.ToString(results);
			}
		}
		
		public object[] getAds()
		{
			return m_advertisement;
		}
		
		public object[] getAlsoTry()
		{
			return m_alsoTry;
		}
		
		public object[] getDidYouMean()
		{
			return m_didYouMean;
		}
		
		public object[] getLocations()
		{
			return m_locations;
		}
		
		public System.String getCurrentTitle()
		{
			return m_currentTitle;
		}
		
		/// <summary>
		/// Scans the reference pairs in order and returns the value of the first pair whose key
		/// matches, so with duplicate keys the earliest one wins. A null key, a null reference or
		/// no match gives null.
		/// </summary>
		public static System.String getValueForKey(System.String key, javaNet.util.Vector reference)
		{
			if (key != null && reference != null)
			{
				javaNet.util.Enumeration e = reference.elements();
				while (e.hasMoreElements())
				{
					System.String[] element = (System.String[]) e.nextElement();
					if (key.Equals(element[0]))
					{
						return element[1];
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds a category's 20-slot definition inside slot 13 of the 14-slot config, matching the
		/// category name in slot 0. The name and index of the last hit are cached so that repeated
		/// lookups skip the scan. The scan runs from the end, so when two definitions share a name
		/// the later one is used. With allowFallback, a miss retries once with
		/// m_fallbackClusterType. That retry passes false and is skipped when the name already is
		/// the fallback, so the recursion is at most one level deep.
		/// </summary>
		private object[] getCategoryConfig(System.String categoryName, bool allowFallback)
		{
			if (categoryName != null)
			{
				loadConfig();
				
				if (m_configData == null || m_configData.Length != 14)
					return null;
				
				javaNet.util.Vector definitions = (javaNet.util.Vector) m_configData[13];
				
				if (definitions != null && definitions.size() > 0)
				{
					if (Util.isEqual(categoryName, m_chachedCategoryName))
					{
						return ((object[]) definitions.elementAt(m_chachedCategoryPosition));
					}
					
					// Example: with 3 definitions, ii takes the values 2, 1 and 0 inside the loop.
					int ii = definitions.size();
					while (ii-- > 0)
					{
						object[] cfg = (object[]) definitions.elementAt(ii);
						if (cfg != null && cfg.Length == 20 && categoryName.Equals(cfg[0]))
						{
							m_chachedCategoryName = categoryName;
							m_chachedCategoryPosition = ii;
							return cfg;
						}
					}
				}
				if (allowFallback && !Util.isEqual(categoryName, m_fallbackClusterType))
				{
					return getCategoryConfig(m_fallbackClusterType, false);
				}
			}
			return null;
		}
		/// <summary>
		/// Loads the search config panel on first use. The lock keeps concurrent callers from
		/// loading it twice. The result is kept only when exactly one panel comes back; otherwise
		/// m_configData stays null and the next call tries again.
		/// </summary>
		private void  loadConfig()
		{
			// For thread safety
			lock (m_currentSearchSyncObject)
			{
				if (m_configData == null)
				{
					javaNet.util.Vector panels = new javaNet.util.Vector();
					RallaLin.s_rallalin.appCfgMgr.getPanelData(1, panels);
					if (panels.size() == 1)
					{
						m_configData = (object[]) panels.elementAt(0);
					}
				}
			}
		}

		private void dumpConfig()
		{
		}

		
		public object[] getCurrentSearchLocation()
		{
			if (m_currentSearchParams == null)
				return null;
			else
				return (object[])m_currentSearchParams[3];
		}
		
		/// <summary>
		/// Computes the date once from the current time and reuses it afterwards, so every later
		/// call returns that same first date until the field is cleared.
		/// </summary>
		public System.String getCurrentSearchDate()
		{
			if (m_currentSearchDate == null)
			{
				// YYYY-MM-DD
				m_currentSearchDate = Util.formatDate(new javaNet.util.Date(), false);
			}
			return m_currentSearchDate;
		}
		
		/// <summary>
		/// Writes a request carrying the category and sub-category ids. Both are written with the
		/// same tag, and the sub-category copy carries an extra attribute. Either id is omitted
		/// when null. The reference pairs are written inside the inner tag before the closing
		/// endTag calls.
		/// </summary>
		private void  buildQueryForSetContent(WbxmlSerializer serializer, System.String categoryId, System.String subCategoryId, javaNet.util.Vector reference)
		{
			startQuery(2048, serializer);
			// Envelope
			serializer.startTag(10242);
			serializer.startTag(10243);
			serializer.attribute(2048, 2080);
			if (categoryId != null)
			{
				// Category
				serializer.startTag(10259);
				serializer.text(categoryId);
				serializer.endTag();
			}
			if (subCategoryId != null)
			{
				// Sub-category
				serializer.startTag(10259);
				serializer.attribute(2075, 2059);
				serializer.text(subCategoryId);
				serializer.endTag();
			}
			// Reference
			buildTagReference(serializer, reference, null, null, false);
			serializer.endTag();
			serializer.endTag();
			serializer.endTag();
		}
		
		/// <summary>
		/// Turns a style string into brace-token markup. The character at index 0 is skipped. From
		/// index 1, groups of two letters are read: L picks the label and S picks the subline,
		/// while any other first letter skips the group. An optional digit after a group adds an
		/// {S:n} ... {S0} wrapper. Only lines with non-empty text are written, joined by newlines.
		/// If nothing is written, a single space is returned so the result is never empty.
		/// </summary>
		public static javaNet.lang.StringBuffer buildMarkup(System.String style, System.String label, System.String subline, int baseContentType)
		{
			javaNet.lang.StringBuffer markup = new javaNet.lang.StringBuffer(50);
			int styleLen = style.Length;
			int pos = 1;
			bool skipSep = true;
			// Example: style "xLGSB1" gives {CT:3} plus the label, then a newline, {CT:2} and the
			// subline wrapped in {S:1} and {S0}. A trailing lone character is ignored because a
			// group needs two characters.
			while (pos + 1 < styleLen)
			{
				char mp1 = System.Char.ToUpper(style[pos++]);
				char mp2 = System.Char.ToUpper(style[pos++]);
				char mp3 = (char) 0;
				if (pos < styleLen)
				{
					mp3 = System.Char.ToUpper(style[pos]);
					// When the third character is not a digit, pos is not advanced, so that
					// character becomes the first letter of the next group.
					if (System.Char.IsDigit(mp3))
						pos++;
				}
				System.String txt = null;
				if (mp1 == 'L')
					txt = label;
				else if (mp1 == 'S')
					txt = subline;
				else
					continue;
				if (txt != null && txt.Length != 0)
				{
					if (! skipSep)
						markup.append('\n');
					if (mp2 == 'G')
						markup.append("{CT:3}");
					else if (mp2 == 'B')
						markup.append("{CT:2}");
					else if (mp2 == 'X')
					{
						// X, for MAP_URL, tries to tolerate an addres or just a site name
						markup.append("{CT:3}");
						// Example: "Main St" becomes {CT:3}Main{CT:n} St. The part after the split
						// keeps its leading space. Text without a space is written whole after
						// {CT:3}.
						int separator = txt.IndexOf(' ');
						if (separator != - 1)
						{
							markup.append(txt.Substring(0, separator));
							markup.append("{CT:").append(baseContentType).append("}");
							txt = txt.Substring(separator);
						}
					}
					else
						markup.append("{CT:").append(baseContentType).append("}");
					if (System.Char.IsDigit(mp3))
						markup.append("{S:").append(mp3).append("}");
					markup.append(txt);
					if (System.Char.IsDigit(mp3))
						markup.append("{S0}");
					skipSep = false;
				}
			}
			if (skipSep)
			{
				markup.append(' ');
			}
			return markup;
		}
		
		/// <returns>a) String, b) icons</returns>
		public static System.Object[] buildItemMarkup(int style, System.String title, System.String subline1, System.String subline2, System.String url, System.String ratingValue, System.String ratingCount, bool twoLinesOnly)
		{
			// Skin color 3 is written as a hex string inside the FC tokens that render URLs and
			// second sublines.
			System.String grey = javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3));
			bool hasTitle = (title != null && title.Length != 0);
			bool hasSubline1 = (subline1 != null && subline1.Length != 0);
			bool hasSubline2 = (subline2 != null && subline2.Length != 0);
			bool hasUrl = (url != null && url.Length != 0);
			System.Text.StringBuilder markup = new System.Text.StringBuilder(150);
			ImageHolder[] additionalItems = null;
			switch (style)
			{
				
				case 6: 
					// title
					// url      maybe larger
					if (hasTitle)
					{
						markup.Append("\u001BS:1\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					if (hasUrl)
					{
						if (hasTitle)
							markup.Append('\n');
						markup.Append("\u001BF:0\u001B");
						if (twoLinesOnly)
							markup.Append("\u001BS:1\u001B");
						else
							markup.Append("\u001BS:2\u001B");
						markup.Append(url);
						markup.Append("\u001BS0\u001B");
					}
					break;
				
				
				case 5: 
					// title
					// subline
					// grey url
					if (hasTitle)
					{
						markup.Append("\u001BS:1\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					if (hasSubline1)
					{
						if (hasTitle)
							markup.Append('\n');
						markup.Append("\u001BF:0\u001B");
						markup.Append("\u001BS:1\u001B");
						markup.Append(subline1);
						markup.Append("\u001BS0\u001B");
					}
					if (hasUrl)
					{
						// With two lines only, the URL gives way to the subline; without a
						// subline, the URL still fills the second line.
						if (twoLinesOnly && hasSubline1)
						{
							// skip
						}
						else
						{
							if (hasTitle || hasSubline1)
								markup.Append('\n');
							markup.Append("\u001BFC:").Append(grey).Append("\u001B");
							markup.Append("\u001BS:1\u001B");
							markup.Append(url);
							markup.Append("\u001BS0\u001B");
							markup.Append("\u001BF0\u001B");
						}
					}
					break;

				
				case 0:  // without URL
					// title
					// subline
					// grey subline
					if (hasTitle)
					{
						markup.Append("\u001BS:1\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					// Both sublines present: the first goes on line two and the grey second on
					// line three. Only subline1: it takes the S:2 wrapper when there is room. Only
					// subline2: it is shown grey in place of subline1.
					if (hasSubline1 && hasSubline2)
					{
						if (hasTitle)
							markup.Append('\n');
						markup.Append("\u001BF:0\u001B");
						markup.Append("\u001BS:1\u001B");
						markup.Append(subline1);
						markup.Append("\u001BS0\u001B");

						if (!twoLinesOnly)
						{
							markup.Append('\n');
							markup.Append("\u001BFC:").Append(grey).Append("\u001B");
							markup.Append("\u001BS:1\u001B");
							markup.Append(subline2);
							markup.Append("\u001BS0\u001B");
							markup.Append("\u001BF0\u001B");
						}
					}
					else if (hasSubline1 && !hasSubline2)
					{
						if (hasTitle)
							markup.Append('\n');
						markup.Append("\u001BF:0\u001B");
						if (twoLinesOnly)
							markup.Append("\u001BS:1\u001B");
						else
							markup.Append("\u001BS:2\u001B");
						markup.Append(subline1);
						markup.Append("\u001BS0\u001B");
					}
					else if (! hasSubline1)
					{
						if (hasSubline2)
						{
							if (hasTitle)
								markup.Append('\n');
							markup.Append("\u001BFC:").Append(grey).Append("\u001B");
							markup.Append("\u001BS:1\u001B");
							markup.Append(subline2);
							markup.Append("\u001BS0\u001B");
							markup.Append("\u001BF0\u001B");
						}
					}
					break;
				
				
				case 1:  // without URL
					// star star star star, n reviews
					// title
					// subline
					//
					object[] ratingPart = createRatingPart(ratingValue, ratingCount, 1, false);
					additionalItems = (ImageHolder[]) ratingPart[1];
					markup.Append(ratingPart[0]);
					markup.Append('\n');
					if (hasTitle)
					{
						markup.Append("\u001BS:1\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					if (! twoLinesOnly)
					{
						if (hasSubline1)
						{
							markup.Append('\n');
							markup.Append("\u001BF:0\u001B");
							markup.Append("\u001BS:1\u001B");
							markup.Append(subline1);
							markup.Append("\u001BS0\u001B");
						}
					}
					break;
				
				
				case 2: 
					//   title only, larger
					if (hasTitle)
					{
						markup.Append("\u001BF:0\u001B");
						markup.Append("\u001BS:2\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					break;
				
				
				case 3: 
					// title
					// subline
					// second subline
					if (hasTitle)
					{
						markup.Append("\u001BS:1\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					if (hasSubline1)
					{
						if (hasTitle)
							markup.Append('\n');
						markup.Append("\u001BF:0\u001B");
						markup.Append("\u001BS:1\u001B");
						markup.Append(subline1);
						markup.Append("\u001BS0\u001B");
					}
					if (! twoLinesOnly)
					{
						if (hasSubline2)
						{
							if (hasTitle || hasSubline1)
								markup.Append('\n');
							markup.Append("\u001BS:1\u001B");
							markup.Append(subline2);
							markup.Append("\u001BS0\u001B");
						}
					}
					break;
				
				
				case 4: 
					//   two line title
					if (hasTitle)
					{
						markup.Append("\u001BS:2\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					if (! twoLinesOnly)
					{
						if (hasSubline1)
						{
							if (hasTitle)
								markup.Append('\n');
							markup.Append("\u001BF:0\u001B");
							markup.Append("\u001BS:1\u001B");
							markup.Append(subline1);
							markup.Append("\u001BS0\u001B");
						}
					}
					break;
				
				
				case 7: 
					//   Title: large
					//   content: small
					if (hasTitle)
					{
						markup.Append("\u001BS:5\u001B");
						markup.Append(title);
						markup.Append("\u001BS0\u001B");
					}
					if (! twoLinesOnly)
					{
						if (hasSubline1)
						{
							if (hasTitle)
								markup.Append('\n');
							markup.Append("\u001BF:0\u001B");
							markup.Append("\u001BS:1\u001B");
							markup.Append(subline1);
							markup.Append("\u001BS0\u001B");
						}
					}
					break;
			}
			object[] ret = new object[2];
			// Copying the star icons from index 1 lines up with offset 1 above. For example, a
			// full star is written as I:1 and allOfThem[1] holds sm_stars[0], the full-star icon.
			ImageHolder[] allOfThem = new ImageHolder[additionalItems == null ? 1 : additionalItems.Length + 1];
			if (additionalItems != null)
				{
					System.Array.Copy(additionalItems, 0, allOfThem, 1, additionalItems.Length);
				}
			ret[0] = markup.ToString();
			ret[1] = allOfThem;
			return ret;
		}
		
		/// <summary>
		/// Builds a five-icon star row followed by an optional review count, and returns it with
		/// the shared star icons. The icons are created on first call and reused for every later
		/// call. I:n tokens use offset for a full star, offset+1 for a half star, offset+2 for an
		/// empty star and offset+3 for not rated. textStyleDelimiters picks brace tokens over
		/// escape-delimited ones.
		/// </summary>
		public static object[] createRatingPart(System.String rating, System.String count, int offset, bool textStyleDelimiters)
		{
			if (sm_stars == null)
			{
				sm_stars = new ImageHolder[4];
				sm_stars[0] = IconManager.getImageHolder("yicon://symbols/rating_full", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				sm_stars[1] = IconManager.getImageHolder("yicon://symbols/rating_half", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				sm_stars[2] = IconManager.getImageHolder("yicon://symbols/rating_empty", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				sm_stars[3] = IconManager.getImageHolder("yicon://symbols/rating_not_rated", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
			}
			double rate = - 1;
			
			try
			{
				// Any parse failure, including a missing rating, falls through to -1 and so to the
				// not-rated row.
				rate = javaNet.lang.Double.parseDouble(rating);
			}
			catch (System.Exception)
			{
				rate = - 1;
			}
			
			System.Text.StringBuilder starsPart = new System.Text.StringBuilder(50);
			
			// An unrated row ignores the count and never shows a review number.
			if (rate < 0)
			{
				// no rating, display empty images
				for (int ii = 0; ii < 5; ii++)
				{
					if (textStyleDelimiters)
						starsPart.Append("{I:").Append(offset + 3).Append('}');
					else
						starsPart.Append("\u001BI:").Append(offset + 3).Append("\u001B");
				}
			}
			else
			{
				int starCount = 0;
				// Example: "3.5" gives three full stars, a half star for the 0.5 left over, and
				// one empty star. "4" gives four full and one empty. A rating above 5 gives more
				// than five full stars and no empty ones, because emptyStars goes negative.
				while (rate >= 1)
				{
					if (textStyleDelimiters)
						starsPart.Append("{I:").Append(offset).Append('}');
					else
						starsPart.Append("\u001BI:").Append(offset).Append("\u001B");
					rate--;
					starCount++;
				}
				if (rate > 0)
				{
					if (textStyleDelimiters)
						starsPart.Append("{I:").Append(offset + 1).Append('}');
					else
						starsPart.Append("\u001BI:").Append(offset + 1).Append("\u001B");
					starCount++;
				}
				int emptyStars = 5 - starCount;
				while (emptyStars-- > 0)
				{
					if (textStyleDelimiters)
						starsPart.Append("{I:").Append(offset + 2).Append('}');
					else
						starsPart.Append("\u001BI:").Append(offset + 2).Append("\u001B");
				}
				if (count != null)
				{
					int reviewCount = - 1;
					try
					{
						// Only a FormatException is caught here. A count that parses to 0 or less,
						// or fails to parse and stays at -1, adds no review text.
						reviewCount = javaNet.lang.Integer.parseInt(count);
					}
					catch (System.FormatException)
					{
					}
					if (reviewCount > 0)
					{
						if (textStyleDelimiters)
						{
							starsPart.Append(" {F:0}(").Append(reviewCount).Append(')');
						}
						else
						{
							// In escape style the review count is drawn in the skin's grey color
							// 3, and the font and color tokens are reset afterwards.
							starsPart.Append("\u001BFC:").Append(javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3))).Append("\u001B");
							starsPart.Append("\u001BF:0\u001B (");
							starsPart.Append(reviewCount);
							starsPart.Append(")\u001BF:2\u001B");
							starsPart.Append("\u001BFC0\u001B");
						}
					}
				}
			}
			
			object[] retVal = new object[2];
			retVal[0] = starsPart.ToString();
			retVal[1] = sm_stars;
			return retVal;
		}
		
		/// <summary>
		/// Maps the skin's advertisement size setting to a pixel width. Any setting other than S2,
		/// S3 or S4 falls back to the S1 width.
		/// </summary>
		public static int getAdvertisementImageWidth()
		{
			if (Util.isEqual(AD_SIZE_S2, ResolutionSkinData.SEARCH_Advertisement_Size))
				return AD_SIZE_S2_WIDTH;
			if (Util.isEqual(AD_SIZE_S3, ResolutionSkinData.SEARCH_Advertisement_Size))
				return AD_SIZE_S3_WIDTH;
			if (Util.isEqual(AD_SIZE_S4, ResolutionSkinData.SEARCH_Advertisement_Size))
				return AD_SIZE_S4_WIDTH;
			return AD_SIZE_S1_WIDTH;
		}
		
		/// <summary>
		/// Works like the width lookup; sizes S2 and S3 give fixed heights of 21 and 30.
		/// </summary>
		public static int getAdvertisementImageHeight()
		{
			if (Util.isEqual(AD_SIZE_S2, ResolutionSkinData.SEARCH_Advertisement_Size))
				return 21;
			if (Util.isEqual(AD_SIZE_S3, ResolutionSkinData.SEARCH_Advertisement_Size))
				return 30;
			if (Util.isEqual(AD_SIZE_S4, ResolutionSkinData.SEARCH_Advertisement_Size))
				return AD_SIZE_S4_HEIGHT;
			return 16; // size s1
		}
		
		/// <summary>
		///     0 => String query,
		///     1 => String category,
		///     2 => Vector reference, i.e. other parameters like ("lat","-2.20141") ("lon","55.1415")
		///     3 => Vector items,
		///     4 => String category id,
		///     5 => String sub-category id,
		///     6,7,8,9 => non local search center (or null),
		///     11 => SearchManager2 instance
		/// </summary>
		/// <param name="instance">search manager object</param>
		/// <param name="cluster">search context data: current query, cluster properties</param>
		/// <param name="indexItem">specific index associated with the driving search result;
		/// used when we display results on map, and only one search result corresponding to a certain index is displayed
		/// </param>
		/// <param name="useFirstPage">if true, it also sends the search results from the first page</param>
		public static System.Object[] buildExternalCallStructure(SearchManager2 instance, object[] cluster, int indexItem, bool useFirstPage)
		{
			// The cluster array provides the category id in slot 0, the sub-category id in slot 1,
			// the category in slot 2, the reference in slot 3, items in slot 5 and the non-local
			// center in slot 6.
			if (cluster != null)
			{
				System.String categoryId = (System.String) cluster[0];
				System.String subCategoryId = (System.String) cluster[1];
				javaNet.util.Vector reference = (javaNet.util.Vector) cluster[3];
				object[] items = (object[]) cluster[5];
				javaNet.util.Vector itemList = new javaNet.util.Vector();
				
				// With useFirstPage, results for offset 1 are read with an offline ticket. When
				// that page exists, every one of its items is used and indexItem is ignored. When
				// it does not, the cluster's own items are used, filtered by indexItem.
				if (useFirstPage)
				{
					javaNet.util.Vector firstPage = instance.getCategorizedSearchResults(Ticket.createOfflineTicket(), categoryId, subCategoryId, null, null, 1L, false);
					if (firstPage == null || firstPage.size() == 0)
					{
						extractItems(indexItem, items, itemList);
					}
					else
					{
						object[] firstCategoryResults = (object[]) firstPage.elementAt(0);
						object[] firstCategoryItems = (object[]) firstCategoryResults[5];
						extractItems(- 1, firstCategoryItems, itemList);
					}
				}
				else
				{
					extractItems(indexItem, items, itemList);
				}
				
				itemList.trimToSize();
				
				// Slot 10 is never set and stays null.
				object[] ret = new object[12];
				ret[11] = instance;
				ret[0] = instance.getCurrentSearchTerm();
				ret[1] = cluster[2]; // category
				ret[2] = reference;
				ret[3] = itemList;
				ret[4] = categoryId;
				ret[5] = subCategoryId;
				object[] nonLocalCenter = (object[]) cluster[6];
				if (nonLocalCenter != null)
				{
					ret[6] = nonLocalCenter[0]; // string prev. name/addr
					ret[7] = nonLocalCenter[1]; // location
					// Lat and lon are copied only when both the location and the latitude are
					// present; otherwise slots 8 and 9 stay null.
					if (nonLocalCenter[1] != null && nonLocalCenter[2] != null)
					{
						ret[8] = nonLocalCenter[2]; // lat
						ret[9] = nonLocalCenter[3]; // lon
					}
				}
				return ret;
			}
			return null;
		}
		
		
		
		
		/// <summary>
		/// Copies items into 4-slot entries: location vector, latitude, longitude and bookmark.
		/// indexItem -1 takes every item; any other value takes only the item at that index. A
		/// value outside the range takes none.
		/// </summary>
		private static void  extractItems(int indexItem, object[] items, javaNet.util.Vector itemList)
		{
			if (items == null || items.Length == 0)
			{
				return ;
			}
			for (int itemdx = 0; itemdx < items.Length; itemdx++)
			{
				object[] item = (object[]) items[itemdx];
				if (indexItem == - 1 || itemdx == indexItem)
				{
					object[] prop = (object[]) item[4];
					javaNet.util.Vector loc = (javaNet.util.Vector) item[3];
					System.String latitude = null;
					System.String longitude = null;
					object[] opts;
					if (prop != null)
					{
						opts = (object[]) prop[6];
						// Coordinates are read from slots 4 and 6 of the item's options. They are
						// taken only when slot 4 holds a string; otherwise both stay null.
						if (opts != null && opts[4] is System.String)
						{
							latitude = (System.String) opts[4];
							longitude = (System.String) opts[6];
						}
					}
					
					object[] newItem = new object[4];
					newItem[0] = loc;
					newItem[1] = latitude;
					newItem[2] = longitude;
					newItem[3] = item[5]; // bookmark
					itemList.addElement(newItem);
				}
			}
			return ;
		}
		
		/// <summary>
		/// Returns the stored city only when it is an object array and passes the location check;
		/// anything else gives null.
		/// </summary>
		public static object[] getMyCity()
		{
			object myCityData = StorageManager.getProtectedObject_NE(37);
			if (myCityData is object[])
			{
				object[] myCity = (object[]) myCityData;
				if (Util.isLocationValid(myCity, true))
				{
					return myCity;
				}
			}
			return null;
		}

		/// <summary>
		/// Invalid locations are ignored. A valid one is first added to the saved locations and
		/// then stored under the same slot that getMyCity reads.
		/// </summary>
		public static void  setMyCity(object[] location)
		{
			if (!Util.isLocationValid(location, true))
				return ;
			
			// 1st, add "My City" to our saved locations
			LocalManager.getInstance(true).addSavedLocation((location), Ticket.getUserTicket(0), null, true);
			
			// 2nd, set it as "My City"
			StorageManager.storeProtectedObject_NE(37, location);
		}
		
		public bool isSpecialSearchTodayInTheCity()
		{
			return Util.isEqual(getCurrentSearchContext(), m_searchProfileTodayInTheCity);
		}

		public bool isSpecialSearchNeighborhoodGuide()
		{
			return Util.isEqual(getCurrentSearchContext(), m_searchProfileNeighborhoodGuide);
		}

		public bool isSpecialSearchSearchByCategory()
		{
			return Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_SEARCH_BY_CATEGORY);
		}

		public bool isSpecialSearchToday()
		{
			return Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_TODAY);
		}

		/// <summary>
		/// Any of the four calendar contexts counts as a calendar search.
		/// </summary>
		public bool isSpecialSearchCalendar()
		{
			return Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_CALENDAR)
				|| Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_CALENDAR_AGENDA)
				|| Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_CALENDAR_DAY)
				|| Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_CALENDAR_WEEK);
		}

		public bool isSpecialSearchAddressBook()
		{
			return Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_ADDRESS_BOOK)
				|| Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_ADDRESS_BOOK_ALL);
		}
		
		public bool isSpecialSearchMessenger()
		{
			return Util.isEqual(getCurrentSearchContext(), SEARCH_CONTEXT_SEARCH_MESSENGER);
		}
		
		/// <summary>
		/// Returns null when no search has run. Otherwise it adds a clustered search_type to the
		/// common share pairs.
		/// </summary>
		public javaNet.util.Vector buildShareParamsForOverview()
		{
			if (m_currentSearchParams == null)
				return null;
			javaNet.util.Vector shareParams = buildShareParamsBase();
			shareParams.addElement(new System.String[]{"search_type", SEARCH_TYPE_CLUSTERED});
			return shareParams;
		}

		/// <summary>
		/// Adds the categorized search_type, the category, the sub-category and the offset to the
		/// common pairs. The result is null when no search is current.
		/// </summary>
		public javaNet.util.Vector buildShareParamsForCluster(System.String category, System.String subCategory, long offset)
		{
			if (m_currentSearchParams == null)
				return null;
			javaNet.util.Vector shareParams = buildShareParamsBase();
			shareParams.addElement(new System.String[]{"search_type", SEARCH_TYPE_CATEGORIZED});
			shareParams.addElement(new System.String[]{"cat", category});
			shareParams.addElement(new System.String[]{"subcat", subCategory});
			shareParams.addElement(new System.String[]{"offset", javaNet.lang.Long.ToString(offset)});
			return shareParams;
		}

		/// <summary>
		/// Collects query, context, language and region, then address fields when search params
		/// slot 3 holds a location. That location has lat/lon in slot 0, city in 1, state in 2,
		/// street in 3 and zip in 6. The remaining reference pairs are appended after that.
		/// </summary>
		private javaNet.util.Vector buildShareParamsBase()
		{
			javaNet.util.Vector shareParams = new javaNet.util.Vector();
			shareParams.addElement(new System.String[]{"query", (System.String) m_currentSearchParams[0]});
			shareParams.addElement(new System.String[]{"context", (System.String) m_currentSearchParams[1]});
			shareParams.addElement(new System.String[]{"language", Util.getLanguage_string()});
			shareParams.addElement(new System.String[]{"region", RallaLin.s_rallalin_intl});
			if (m_currentSearchParams[3] is object[])
			{
				object[] searchLocation = (object[]) m_currentSearchParams[3];
				System.String[] latLon = (System.String[]) searchLocation[0];
				shareParams.addElement(new System.String[]{KEY_STATE, (System.String) searchLocation[2]});
				shareParams.addElement(new System.String[]{KEY_CITY, (System.String) searchLocation[1]});
				shareParams.addElement(new System.String[]{"zip", (System.String) searchLocation[6]});
				shareParams.addElement(new System.String[]{"street", (System.String) searchLocation[3]});
				shareParams.addElement(new System.String[]{"lat", latLon[0]});
				shareParams.addElement(new System.String[]{"lon", latLon[1]});
			}
			if (m_currentSearchParams[2] is javaNet.util.Vector)
			{
				javaNet.util.Vector searchReference = (javaNet.util.Vector) m_currentSearchParams[2];
				int ii = searchReference.size();
				// Walks the reference backwards, so its pairs come out in reverse order. Keys
				// already covered above, or the excluded rating, search term and date keys, are
				// skipped so they do not appear twice.
				while (ii-- > 0)
				{
					System.String[] keyValue = (System.String[]) searchReference.elementAt(ii);
					System.String key = keyValue[0];
					if ("lat".Equals(key) || "lon".Equals(key) || KEY_CITY.Equals(key) || KEY_STATE.Equals(key) || "zip".Equals(key) || KEY_RATING_NAME.Equals(key) || "street".Equals(key) || KEY_SEARCH_TERM.Equals(key) || KEY_DATE.Equals(key))
					{
						continue;
					}
					shareParams.addElement(new System.String[]{key, keyValue[1]});
				}
			}
			return shareParams;
		}
		
		public static System.String locationToString(object[] location)
		{
			return Util.getAddressFromLoc(location, 80);
		}
		
		/// <summary>
		/// Joins pairs as "k1=v1|k2=v2". The trailing pipe is cut, and a null or empty reference
		/// gives an empty string. Because this string is part of the cache key, the order of the
		/// pairs changes the key.
		/// </summary>
		public static System.String referenceToString(javaNet.util.Vector reference)
		{
			System.Text.StringBuilder buf = new System.Text.StringBuilder(50);
			if (reference != null)
			{
				javaNet.util.Enumeration e = reference.elements();
				while (e.hasMoreElements())
				{
					System.String[] keyValue = (System.String[]) e.nextElement();
					buf.Append(keyValue[0]).Append('=').Append(keyValue[1]).Append('|');
				}
				if (buf.Length > 0)
					buf.Length = buf.Length - 1;
			}
			return buf.ToString();
		}

		/// <summary>
		/// Rebuilds the cache key from the ids, offset, term and reference string, and removes that
		/// single page. Nothing is removed unless every part matches the stored key exactly.
		/// </summary>
		public void  dropPageFromCache(System.String categoryId, System.String subCategoryId, javaNet.util.Vector clusterReference, System.String clusterTerm, long offset)
		{
			if (m_categorizedSearchResults != null && !m_categorizedSearchResults.isEmpty())
			{
				System.String key = Util.buildString(CACHE_KEY_LIST, new System.String[]{categoryId, subCategoryId, javaNet.lang.Long.ToString(offset), clusterTerm, referenceToString(clusterReference)});
				m_categorizedSearchResults.remove(key);
			}
		}
		
		/// <summary>
		/// Slot 12 of the config is read only when the config has exactly 14 slots.
		/// </summary>
		public System.String getFeedURLTopSearches()
		{
			loadConfig();
			if (m_configData != null && m_configData.Length == 14) // [12] for "FeedURL" to "Top searches"
			{
				return (System.String) m_configData[12];
			}
			return null;
		}
		
		/// <summary>
		/// True while the parsing counter is above zero.
		/// </summary>
		public bool isParsingSERP()
		{
			return m_parsingSERP > 0;
		}
		
		/// <summary>
		/// Some contexts do not support new search terms.
		/// </summary>
		public bool contextSupportsRefineSearch()
		{
			// Address book and messenger contexts allow refining; only the five contexts listed
			// here refuse it.
			if (isSpecialSearchNeighborhoodGuide()
				|| isSpecialSearchTodayInTheCity()
				|| isSpecialSearchToday()
				|| isSpecialSearchSearchByCategory()
				|| isSpecialSearchCalendar())
				return false;
			return true;
		}

		public bool contextSupportsNewSearch()
		{
			// Only the calendar contexts block a new search.
			if (isSpecialSearchCalendar())
				return false;
			return true;
		}
	}
}
