/*
 * Builds the WBXML body of a search request and turns WBXML search responses into positional
 * object arrays. On the request side, buildBaseQuery writes the term, settings, device and image
 * sizes, location and external-view categories, and buildTagContext and buildTagReference append
 * optional context and reference keys. On the response side, parseList reads one list and hands
 * its children to parseItemNormal, parseItemLocation, parsePresentation, parseImage and parseLink;
 * each reads until its own end tag and throws if the document ends first. splitList and
 * addListToCache then store a list's items page by page in m_categorizedSearchResults. parseList
 * and parseItemNormal set m_iconCategory, and parseImage reads it to size the icons it records in
 * m_iconMapping.
 */
using System;
using com.yahoo.go.app.protocol;
using com.yahoo.go.util;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.skinui;
using javaNet.lang;
using javaNet.util;
namespace com.yahoo.go.app
{
	public sealed partial class SearchManager2 : com.yahoo.go.app.protocol.AbstractManager
	{
		/// <summary>
		/// Writes the common part of a query after startQuery. Every tag this method opens it also
		/// closes, so a caller can append further tags such as the context or reference tags
		/// afterwards.
		/// </summary>
		private void buildBaseQuery(WbxmlSerializer serializer, int type, string term, object[] location, bool locationExplicit)
		{
			startQuery(type, serializer);
			if (term != null)
			{
				serializer.stringTag(10253, term);
			}
			// Tag 10257 with "1" is written only when getSafeSearchSetting returns false;
			// otherwise the tag is left out entirely.
			if (!getSafeSearchSetting())
			{
				serializer.stringTag(10257, "1");
			}
			serializer.startTag(10252);
			serializer.attribute(2074, Util.getLanguage_string());
			// Attribute 2077 carries token 2086 or token 2087 depending on usingMetricSystem.
			serializer.attribute(2077, RallaLin.s_rallalin.usingMetricSystem() ? 2086 : 2087);
			serializer.text(RallaLin.s_rallalin_intl);
			serializer.endTag();
			serializer.startTag(10284);
			// A null brand is sent as an empty string and a null deployment id as "unknown", so
			// both attributes are always present.
			serializer.attribute(2080, (RallaLin.s_brand == null) ? "" : RallaLin.s_brand);
			serializer.attribute(2079, (RallaLin.s_deploymentId == null) ? "unknown" : RallaLin.s_deploymentId);
			serializer.endTag();
			serializer.startTag(10269);
			serializer.attribute(2048, javaNet.util.TimeZone.getDefault().getID());
			serializer.endTag();
			// Two 10256 tags are written. The first, typed 2079, gives the LISQ size and the
			// thumbnails per row; the second, typed 2092, gives the advertisement image size,
			// which tag 10529 then repeats as child text.
			serializer.startTag(10256);
			serializer.attribute(2048, 2079);
			serializer.attribute(2057, Integer.ToString(ResolutionSkinData.Width_LISQ));
			serializer.attribute(2058, Integer.ToString(ResolutionSkinData.Height_LISQ));
			serializer.attribute(2054, Integer.ToString(RallaLin.s_thumbsInRow));
			serializer.endTag();
			serializer.startTag(10256);
			serializer.attribute(2048, 2092);
			serializer.attribute(2057, Integer.ToString(getAdvertisementImageWidth()));
			serializer.attribute(2058, Integer.ToString(getAdvertisementImageHeight()));
			serializer.endTag();
			serializer.startTag(10529);
			serializer.stringTag(10530, Integer.ToString(getAdvertisementImageWidth()));
			serializer.stringTag(10531, Integer.ToString(getAdvertisementImageHeight()));
			serializer.endTag();
			// An invalid location is replaced by a local placeholder; the caller's array is not
			// touched because only the parameter is reassigned. The casts below need slot 0 to be
			// a two-string array and slots 1 to 4 to be strings, which the placeholder provides.
			if (!Util.isLocationValid(location, true))
			{
				location = new object[17];
				location[0] = new string[] { "", "" };
				location[1] = "";
				location[2] = "";
				location[3] = "";
				location[4] = "";
				location[5] = "";
			}
			serializer.startTag(10270);
			// The "explicit" attribute is added only when the caller passes locationExplicit;
			// otherwise the tag has no attributes.
			if (locationExplicit)
			{
				serializer.attribute(2048, "explicit");
			}
			// The slot-to-tag pairing here mirrors parseItemLocation: 10275 and 10276 hold the two
			// halves of slot 0, and 10272, 10273, 10271 and 10274 hold slots 1 to 4. A parsed
			// location array can therefore be sent back unchanged.
			serializer.stringTag(10275, ((string[])location[0])[0]);
			serializer.stringTag(10276, ((string[])location[0])[1]);
			serializer.stringTag(10272, (string)location[1]);
			serializer.stringTag(10273, (string)location[2]);
			serializer.stringTag(10271, (string)location[3]);
			serializer.stringTag(10274, (string)location[4]);
			serializer.endTag();
			serializer.startTag(10255);
			// Walks m_categoriesExternal from last to first. Each entry is a pair of a name and a
			// category, and a 10247 tag with an empty 10249 child is written only for categories
			// that isExternalViewSupported accepts. The surrounding 10255 tag is written even when
			// no entry qualifies.
			int i = this.m_categoriesExternal.size();
			while (i-- > 0)
			{
				string[] entry = (string[])this.m_categoriesExternal.elementAt(i);
				string categoryName = entry[0];
				string category = entry[1];
				if (this.isExternalViewSupported(category))
				{
					serializer.startTag(10247);
					serializer.attribute(2062, categoryName);
					serializer.emptyTag(10249);
					serializer.endTag();
				}
			}
			serializer.endTag();
			// The map tag, with tile type, zoom and map size, is sent only when LocalManager is
			// enabled.
			if (LocalManager.isEnabled())
			{
				serializer.startTag(10286);
				serializer.attribute(2048, Integer.ToString(LocalManager.getMapTilesType()));
				serializer.attribute(2081, Integer.ToString(LocalManager.getMapZoom()));
				serializer.attribute(2057, Integer.ToString(YMapComponent.mapWidth()));
				serializer.attribute(2058, Integer.ToString(YMapComponent.mapHeight()));
				serializer.endTag();
			}
		}
		/// <summary>
		/// Adds the context held in slot 1 of m_currentSearchParams as tag 10268, but only when
		/// that string is non-null and non-empty.
		/// </summary>
		private void buildTagContext(WbxmlSerializer serializer)
		{
			string context = (string)this.m_currentSearchParams[1];
			if (context != null && context.Length != 0)
			{
				serializer.stringTag(10268, context);
			}
		}
		/// <summary>
		/// Wraps the keys of up to three reference vectors, in argument order, in one 10260 tag.
		/// When every vector is null or empty and no ad index is asked for, nothing at all is
		/// written.
		/// </summary>
		private void buildTagReference(WbxmlSerializer serializer, Vector reference1, Vector reference2, Vector reference3, bool withAdIndex)
		{
			bool hasReference1 = reference1 != null && reference1.size() != 0;
			bool hasReference2 = reference2 != null && reference2.size() != 0;
			bool hasReference3 = reference3 != null && reference3.size() != 0;
			if (!hasReference1 && !hasReference2 && !hasReference3 && !withAdIndex)
			{
				return;
			}
			serializer.startTag(10260);
			this.buildTagReferenceKey(serializer, reference1);
			this.buildTagReferenceKey(serializer, reference2);
			this.buildTagReferenceKey(serializer, reference3);
			if (withAdIndex)
			{
				// The ad index is sent as an extra key named "x_ad_idx", with
				// m_currentAdvertisementIdx as its decimal text.
				serializer.startTag(10261);
				serializer.attribute(2063, "x_ad_idx");
				serializer.text(Long.ToString(this.m_currentAdvertisementIdx));
				serializer.endTag();
			}
			serializer.endTag();
		}
		/// <summary>
		/// Each entry is a two-string array holding a key and a value, the same shape parseLink
		/// builds for its references, so parsed references can be echoed back. Entries keyed
		/// "x_invalidate" are skipped. A null value yields a key tag with no text.
		/// </summary>
		private void buildTagReferenceKey(WbxmlSerializer serializer, Vector reference)
		{
			bool hasReference = reference != null && reference.size() != 0;
			if (hasReference)
			{
				Enumeration enumeration = reference.elements();
				while (enumeration.hasMoreElements())
				{
					string[] entry = (string[])enumeration.nextElement();
					if (!"x_invalidate".Equals(entry[0]))
					{
						serializer.startTag(10261);
						serializer.attribute(2063, entry[0]);
						if (entry[1] != null)
						{
							serializer.text(entry[1]);
						}
						serializer.endTag();
					}
				}
			}
		}
		/// <summary>
		/// Walks the lists from last to first and splits only lists whose category has view type 1
		/// or 2 and that have at least one item. Each split treats the first item as position 1 and
		/// uses no cluster term or reference.
		/// </summary>
		private void splitOverview(Vector lists, Vector reference)
		{
			int count = lists.size();
			int index = count;
			while (index-- > 0)
			{
				object[] list = (object[])lists.elementAt(index);
				string category = (string)list[0];
				object[] items = (object[])list[5];
				int categoryViewType = this.getCategoryViewType(category);
				if (categoryViewType == 2 || categoryViewType == 1)
				{
					if (items != null && items.Length > 0)
					{
						this.splitList(list, null, null, 1L);
					}
				}
			}
		}
		/// <summary>
		/// Caches the items of one list as page-sized slices. offset is the 1-based position of
		/// items[0]. The page size is 9 for view type 1 and GRID_RESULTS_PER_PAGE otherwise. Slices
		/// are stored from the end backwards: a partial tail page, then full pages, and finally the
		/// leading items, which are appended to a page cached earlier.
		/// </summary>
		private void splitList(object[] list, string clusterTerm, Vector clusterReference, long offset)
		{
			string category = (string)list[0];
			string subCategory = (string)list[1];
			object[] items = (object[])list[5];
			if (items == null || items.Length <= 0)
			{
				return;
			}
			offset -= 1L;
			int itemCount = items.Length;
			int pageSize = (this.getCategoryViewType(category) == 1) ? 9 : SearchPanel2.GRID_RESULTS_PER_PAGE;
			// headCount is the number of leading items that complete a page started by an earlier
			// response, and tailCount is the size of the trailing partial page. Example with page
			// size 9, offset 5 and 20 items: offset becomes 4, headCount is (9-4)%9 = 5, tailCount
			// is (20-5)%9 = 6, and baseOffset is 1.
			int headCount = (pageSize - (int)(offset % pageSize)) % pageSize;
			int tailCount = (itemCount - headCount) % pageSize;
			// 1-based offset of the page that the first item falls in. The earlier partial page is
			// keyed by this; later pages by the request offset plus an index into items. Example:
			// offset 1 gives baseOffset 1, so with 20 items the pages are keyed 1 and 10 and the
			// tail is keyed 19.
			long baseOffset = offset - offset % pageSize + 1L;
			object[] previousList = null;
			// The earlier page is reused only when its cache entry holds exactly one list.
			if (headCount != 0)
			{
				object[] keyParts = new object[5];
				keyParts[0] = category;
				keyParts[1] = subCategory;
				keyParts[2] = Long.ToString(baseOffset);
				keyParts[3] = clusterTerm;
				keyParts[4] = referenceToString(clusterReference);
				string key = Util.buildString(CACHE_KEY_LIST, keyParts);
				Vector cached = (Vector)this.m_categorizedSearchResults.get(key);
				if (cached != null && cached.size() == 1)
				{
					previousList = (object[])cached.elementAt(0);
				}
			}
			// Continuing the example: the tail covers items 14 to 19 and is keyed 4+1+14 = 19. One
			// full page covers items 5 to 13 and is keyed 10. The loop then stops because -4 is
			// below headCount 5, and items 0 to 4 are left for the merge.
			int position = itemCount;
			if (tailCount > 0)
			{
				position -= tailCount;
				object[] tailList = new object[9];
				// All nine slots are copied shallowly and only slot 5 is replaced, so each slice
				// shares its other slot values with the source list. The list must have at least
				// nine slots, which parseList provides.
				Array.Copy(list, 0, tailList, 0, 9);
				object[] tailItems = new object[tailCount];
				tailList[5] = tailItems;
				Array.Copy(items, position, tailItems, 0, tailCount);
				Vector tailLists = new Vector();
				tailLists.addElement(tailList);
				this.addListToCache(category, subCategory, clusterTerm, clusterReference, offset + 1L + position, tailLists);
			}
			// A full page starts pageSize items before the current position, and paging continues
			// while that start does not reach into the head items.
			position -= pageSize;
			while (position >= headCount)
			{
				object[] pageList = new object[9];
				Array.Copy(list, 0, pageList, 0, 9);
				object[] pageItems = new object[pageSize];
				pageList[5] = pageItems;
				Array.Copy(items, position, pageItems, 0, pageSize);
				Vector pageLists = new Vector();
				pageLists.addElement(pageList);
				this.addListToCache(category, subCategory, clusterTerm, clusterReference, offset + 1L + position, pageLists);
				position -= pageSize;
			}
			// The earlier page's items come first, followed by the head items. previousList is the
			// array already held in the cache, so its slot 5 is replaced in place before it is
			// stored again under baseOffset.
			if (headCount != 0 && previousList != null)
			{
				object[] previousItems = (object[])previousList[5];
				// appendCount caps the head at the number of items actually received, so
				// Array.Copy never reads past the end of items.
				int appendCount = System.Math.Min(headCount, items.Length);
				object[] mergedItems = new object[appendCount + previousItems.Length];
				Array.Copy(previousItems, 0, mergedItems, 0, previousItems.Length);
				Array.Copy(items, 0, mergedItems, previousItems.Length, appendCount);
				previousList[5] = mergedItems;
				Vector mergedLists = new Vector();
				mergedLists.addElement(previousList);
				this.addListToCache(category, subCategory, clusterTerm, clusterReference, baseOffset, mergedLists);
			}
		}
		/// <summary>
		/// Stores a vector of lists under a key built from CACHE_KEY_LIST. The parts are category,
		/// subcategory, offset, cluster term and serialized reference, in the same order splitList
		/// uses for its lookup, so both must change together.
		/// </summary>
		private void addListToCache(string category, string subCategory, string clusterTerm, Vector clusterReference, long baseOffset, Vector cachedLists)
		{
			cachedLists.trimToSize();
			string format = CACHE_KEY_LIST;
			object[] keyParts = new object[5];
			keyParts[0] = category;
			keyParts[1] = subCategory;
			keyParts[2] = Long.ToString(baseOffset);
			keyParts[3] = clusterTerm;
			keyParts[4] = referenceToString(clusterReference);
			string key = Util.buildString(format, keyParts);
			this.m_categorizedSearchResults.put(key, cachedLists);
		}
		/// <summary>
		/// Reads one list, starting from its opening tag, into nine slots: 0 category, 1 attribute
		/// 2075, 2 a Long from attribute 2055, 3 reference, 4 presentation, 5 items, 6 map, 7 link
		/// and 8 attribute 2078. Reading stops at the 10247 end tag. Parser event 1 is end of
		/// document, as the exception message says; 2 opens a tag and 3 closes one.
		/// </summary>
		private object[] parseList(WbxmlParser parser)
		{
			string category = parser.findAttributeValueString(2062);
			// m_iconCategory is set before any child is read so that images inside this list are
			// sized for its category.
			this.m_iconCategory = category;
			object[] list = new object[]
			{
				category,
				parser.findAttributeValueString(2075),
				null,
				null,
				null,
				null,
				null,
				null,
				parser.findAttributeValueString(2078)
			};
			try
			{
				// A count that fails to parse is stored as 0 rather than aborting the list.
				list[2] = new Long(Long.parseLong(parser.findAttributeValueString(2055)));
			}
			catch (FormatException)
			{
				list[2] = new Long(0L);
			}
			Vector parsedItems = new Vector();
			while (true)
			{
				int eventType = parser.next();
				if (eventType == 1)
				{
					throw new SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				if (eventType == 2)
				{
					switch (parser.getName())
					{
					case 10248:
						// The location category yields location arrays, categories marked as
						// simple yield plain text, and any other category yields full item arrays.
						if (category.Equals(this.m_categoryLocation))
						{
							parsedItems.addElement(this.parseItemLocation(parser));
						}
						else if (this.getCategoryUseSimpleItem(category))
						{
							parsedItems.addElement(parser.nextText());
						}
						else
						{
							parsedItems.addElement(this.parseItemNormal(parser));
						}
						break;
					case 10249:
						list[4] = this.parsePresentation(parser);
						break;
					case 10260:
						list[3] = this.parseReference(parser);
						break;
					// The link gets whatever presentation was read before it. If 10277 arrives
					// before 10249, slot 4 is still null and the link cannot inherit from the
					// presentation link.
					case 10277:
						list[7] = this.parseLink(parser, (object[])list[4]);
						break;
					case 10286:
						list[6] = this.parseMapForList(parser);
						break;
					default:
						parser.skipCurrentTag();
						break;
					}
				}
				else if (eventType == 3 && parser.getName() == 10247)
				{
					break;
				}
			}
			object[] items = new object[parsedItems.size()];
			for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
			{
				items[itemIndex] = parsedItems.elementAt(itemIndex);
			}
			list[5] = items;
			// Lists without a category, and the location, did-you-mean and try-also lists, return
			// null to the caller. The last three are kept in their own fields instead.
			if (category == null)
			{
				return null;
			}
			if (category.Equals(this.m_categoryLocation))
			{
				this.m_locations = list;
				return null;
			}
			if (category.Equals(this.m_categoryDidYouMean))
			{
				this.m_didYouMean = list;
				return null;
			}
			if (category.Equals(this.m_categoryTryAlso))
			{
				this.m_alsoTry = list;
				return null;
			}
			return list;
		}
		/// <summary>
		/// Reads one item into six slots: 0 category, 1 attribute 2078, 2 page id, 3 reference, 4
		/// presentation and 5 an element vector. Elements receive slot 4, so a presentation that
		/// follows the 10250 tag is not seen by them.
		/// </summary>
		private object[] parseItemNormal(WbxmlParser parser)
		{
			object[] item = new object[6];
			item[0] = parser.findAttributeValueString(2062);
			item[1] = parser.findAttributeValueString(2078);
			if (item[0] != null)
			{
				// An item category replaces m_iconCategory and is not restored afterwards, so
				// later items in the same list that carry no category keep using it.
				this.m_iconCategory = (string)item[0];
			}
			while (true)
			{
				int eventType = parser.next();
				if (eventType == 1)
				{
					throw new SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				if (eventType == 2)
				{
					switch (parser.getName())
					{
					case 10260:
						item[3] = this.parseReference(parser);
						break;
					case 10249:
						item[4] = this.parsePresentation(parser);
						break;
					case 10250:
					{
						Vector elements = new Vector(10, 10);
						this.parseElements(parser, elements, null, (object[])item[4]);
						elements.trimToSize();
						item[5] = elements;
						break;
					}
					case 10285:
						item[2] = this.parsePageId(parser, false);
						break;
					default:
						parser.skipCurrentTag();
						break;
					}
				}
				else if (eventType == 3 && parser.getName() == 10248)
				{
					break;
				}
			}
			return item;
		}
		/// <summary>
		/// Fills slots 0 to 6 and 15 of a 17-slot array; all other slots stay null. Reading ends at
		/// the end tag whose name matches the tag that was open on entry, so any enclosing tag
		/// works.
		/// </summary>
		private object[] parseItemLocation(WbxmlParser parser)
		{
			object[] location = new object[17];
			location[0] = new string[2];
			int tagName = parser.getName();
			while (true)
			{
				int eventType = parser.next();
				if (eventType == 1)
				{
					throw new SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				if (eventType == 2)
				{
					switch (parser.getName())
					{
					case 10275:
						((string[])location[0])[0] = parser.nextText();
						break;
					case 10276:
						((string[])location[0])[1] = parser.nextText();
						break;
					case 10282:
						location[5] = parser.nextText();
						break;
					case 10272:
						location[1] = parser.nextText();
						break;
					case 10273:
						location[2] = parser.nextText();
						break;
					case 10271:
						location[3] = parser.nextText();
						break;
					case 10274:
						location[4] = parser.nextText();
						break;
					case 10279:
						location[6] = parser.nextText();
						break;
					case 10523:
						location[15] = parser.nextText();
						break;
					default:
						parser.skipCurrentTag();
						break;
					}
				}
				else if (eventType == 3 && parser.getName() == tagName)
				{
					break;
				}
			}
			return location;
		}
		/// <summary>
		/// Reads a presentation into eight slots: 0, 1, 4 and 5 text chosen by the type attribute,
		/// 2 and 3 rating and scale, 6 image and 7 link. Text of any unlisted type lands in slot 5,
		/// and a repeated tag overwrites the earlier value.
		/// </summary>
		private object[] parsePresentation(WbxmlParser parser)
		{
			object[] presentation = new object[8];
			while (true)
			{
				int eventType = parser.next();
				if (eventType == 1)
				{
					throw new SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				if (eventType == 2)
				{
					switch (parser.getName())
					{
					case 10256:
						// An empty element has no children, so parseImage is told not to look for
						// any.
						presentation[6] = this.parseImage(parser, null, true, !parser.isEmptyElementTag());
						break;
					case 10262:
					{
						int textType = parser.findAttributeValue(2048);
						if (textType == 2056)
						{
							presentation[0] = parser.nextText();
						}
						else if (textType == 2082)
						{
							presentation[1] = parser.nextText();
						}
						else if (textType == 2057)
						{
							presentation[4] = parser.nextText();
						}
						else
						{
							presentation[5] = parser.nextText();
						}
						break;
					}
					case 10277:
						presentation[7] = this.parseLink(parser, null);
						break;
					case 10281:
					{
						string ratingScale = parser.findAttributeValueString(2055);
						string rating = parser.nextText();
						try
						{
							// "-1" is stored first. When the rating text fails to parse, slot 2
							// therefore reads "-1" and slot 3 keeps its earlier value, null for a
							// new presentation.
							presentation[2] = "-1";
							presentation[2] = javaNet.lang.Double.valueOf(rating).ToString();
							presentation[3] = ratingScale;
						}
						catch (FormatException)
						{
						}
						break;
					}
					default:
						parser.skipCurrentTag();
						break;
					}
				}
				else if (eventType == 3 && parser.getName() == 10249)
				{
					break;
				}
			}
			return presentation;
		}
		/// <summary>
		/// Returns a 14-slot image array whose slot 0 holds 0; parseLink's arrays hold 4 there. The
		/// source is the attribute value when attribute 2060 is present and otherwise the element's
		/// byte content, read with nextBytes.
		/// </summary>
		private object[] parseImage(WbxmlParser parser, object[] presentation, bool fromPresentation, bool hasChildTags)
		{
			string imageId = parser.findAttributeValueString(2049);
			int imageFlags = parser.findAttributeValue(2085);
			int imageOptions = parser.findAttributeValue(2067);
			int appendInline = parser.findAttributeValue(2092);
			int newInline = parser.findAttributeValue(2095);
			int sourceId = parser.findAttributeValue(2060);
			string contentType = parser.findAttributeValueString(2071);
			string caption = parser.findAttributeValueString(2073);
			string title = parser.findAttributeValueString(2056);
			string extra = parser.findAttributeValueString(2110);
			object source = null;
			object presentationSource = null;
			object[] link = null;
			if (sourceId != -1)
			{
				source = parser.getAttributeValueFromId(sourceId);
			}
			else
			{
				source = parser.nextBytes();
			}
			object[] presentationImage;
			// With a presentation that has an image, that image's source is kept in slot 5. When
			// no source was found here, the source, content type and caption are also taken from
			// it.
			if (presentation != null && imageId != null && (presentationImage = (object[])presentation[6]) != null)
			{
				presentationSource = presentationImage[4];
				if (source == null)
				{
					source = presentationImage[4];
					if (contentType == null)
					{
						contentType = (string)presentationImage[6];
					}
					if (caption == null)
					{
						caption = (string)presentationImage[7];
					}
				}
			}
			// An icon entry is recorded only for presentation images with an id and a string
			// source; byte sources are skipped. The size comes from m_iconCategory, or is the LISQ
			// size with the LISQ flag set when the category's item style is 2. A later image with
			// the same id replaces the entry.
			if (fromPresentation && this.m_iconMapping != null && this.m_iconCategory != null && imageId != null && source is string)
			{
				int iconWidth = this.getCategoryIconWidth(this.m_iconCategory);
				int iconHeight = this.getCategoryIconHeight(this.m_iconCategory);
				javaNet.lang.Boolean isLisq = javaNet.lang.Boolean.FALSE;
				if (this.getCategoryItemStyleID(this.m_iconCategory) == 2)
				{
					iconWidth = ResolutionSkinData.Width_LISQ;
					iconHeight = ResolutionSkinData.Height_LISQ;
					isLisq = javaNet.lang.Boolean.TRUE;
				}
				object[] icon = new object[]
				{
					source,
					null,
					new Integer(iconWidth),
					new Integer(iconHeight),
					isLisq,
					javaNet.lang.Boolean.TRUE,
					null,
					null,
					null,
					null
				};
				this.m_iconMapping.put(imageId, icon);
			}
			Vector alternatives = new Vector();
			// nextBytes may already have moved the parser onto the end tag, and the getEventType
			// check keeps the loop from reading past the image in that case.
			if (hasChildTags && parser.getEventType() != 3)
			{
				while (true)
				{
					int eventType = parser.next();
					if (eventType == 1)
					{
						throw new SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
					}
					if (eventType == 2)
					{
						switch (parser.getName())
						{
						case 10287:
						{
							string alternativeSource = parser.findAttributeValueString(2060);
							string alternativeType = parser.findAttributeValueString(2071);
							string alternativeText = parser.nextText();
							// An alternative is kept only when both its source and its text are
							// non-empty. It is stored as text, source and type.
							if (alternativeSource != null && alternativeSource.Length != 0 && alternativeText != null && alternativeText.Length != 0)
							{
								alternatives.addElement(new object[]
								{
									alternativeText,
									alternativeSource,
									alternativeType
								});
							}
							break;
						}
						case 10262:
							caption = parser.nextText();
							break;
						case 10277:
							link = this.parseLink(parser, presentation);
							break;
						// Both 10277 and 10508 set the same link, so the last one read wins.
						case 10508:
							link = this.parseMapAsLink(parser);
							break;
						default:
							parser.skipCurrentTag();
							break;
						}
					}
					else if (eventType == 3 && parser.getName() == 10256)
					{
						break;
					}
				}
			}
			alternatives.trimToSize();
			// A 2106 value on attribute 2095 selects INLINE_NEW_BLOCK and takes precedence over a
			// 2106 value on attribute 2092.
			return new object[]
			{
				new Integer(0),
				imageId,
				new Integer(imageFlags),
				new Integer(imageOptions),
				source,
				presentationSource,
				contentType,
				caption,
				title,
				(alternatives.size() == 0) ? null : alternatives,
				null,
				(newInline == 2106) ? SearchManager2.INLINE_NEW_BLOCK : ((appendInline == 2106) ? SearchManager2.INLINE_APPEND_TO_BLOCK : null),
				link,
				extra
			};
		}
		/// <summary>
		/// Reads one link into a 13-slot array and recurses into nested links. An action below -1
		/// refers to an attribute string, and the names listed below map to fixed action codes. An
		/// unlisted name keeps the negative value. "view_messenger" and "view_msngr" give the same
		/// code.
		/// </summary>
		private object[] parseLink(WbxmlParser parser, object[] presentation)
		{
			string linkId = parser.findAttributeValueString(2049);
			int linkFlags = parser.findAttributeValue(2085);
			int action = parser.findAttributeValue(2065);
			string target = parser.findAttributeValueString(2059);
			string linkType = parser.findAttributeValueString(2048);
			string style = parser.findAttributeValueString(2076);
			string trackingId = parser.findAttributeValueString(2078);
			string scheme = parser.findAttributeValueString(2105);
			int security = parser.findAttributeValue(2115);
			// A type attribute equal to token 2138 overrides any string type with "preview".
			if (parser.findAttributeValue(2048) == 2138)
			{
				linkType = "preview";
			}
			if (action < -1)
			{
				string actionName = parser.getAttributeValueFromId(action);
				if ("capturetext".Equals(actionName))
				{
					action = 2105;
				}
				else if ("view_addressbook".Equals(actionName))
				{
					action = 2113;
				}
				else if ("view_calendar".Equals(actionName))
				{
					action = 2114;
				}
				else if ("view_dd".Equals(actionName))
				{
					action = 2115;
				}
				else if ("view_finance".Equals(actionName))
				{
					action = 2116;
				}
				else if ("view_flickr".Equals(actionName))
				{
					action = 2117;
				}
				else if ("view_local".Equals(actionName))
				{
					action = 2118;
				}
				else if ("view_mail".Equals(actionName))
				{
					action = 2119;
				}
				else if ("view_map".Equals(actionName))
				{
					action = 2120;
				}
				else if ("view_messenger".Equals(actionName))
				{
					action = 2121;
				}
				else if ("view_msngr".Equals(actionName))
				{
					action = 2121;
				}
				else if ("view_news".Equals(actionName))
				{
					action = 2122;
				}
				else if ("view_sports".Equals(actionName))
				{
					action = 2123;
				}
				else if ("view_entertainment".Equals(actionName))
				{
					action = 2124;
				}
				else if ("view_weather".Equals(actionName))
				{
					action = 2125;
				}
				else if ("view_stocks".Equals(actionName))
				{
					action = 2126;
				}
				else if ("view_scores".Equals(actionName))
				{
					action = 2127;
				}
				else if ("flickr_activity".Equals(actionName))
				{
					action = 2128;
				}
				else if ("flickr_contact_photos".Equals(actionName))
				{
					action = 2129;
				}
				else if ("getpreferences".Equals(actionName))
				{
					action = 2132;
				}
				else if ("search_content".Equals(actionName))
				{
					action = 2134;
				}
				else if ("view_forecast".Equals(actionName))
				{
					action = 2136;
				}
				else if ("addmidgets".Equals(actionName))
				{
					action = 2137;
				}
				else if ("flickr_photo".Equals(actionName))
				{
					action = 2139;
				}
				else if ("widget_subscribe".Equals(actionName))
				{
					action = 2141;
				}
				else if ("widget_unsubscribe".Equals(actionName))
				{
					action = 2142;
				}
				else if ("anchor".Equals(actionName))
				{
					action = 2143;
				}
				else if ("view_home".Equals(actionName))
				{
					action = 2146;
				}
				else if ("view_signin".Equals(actionName))
				{
					action = 2147;
				}
				else if ("widget".Equals(actionName))
				{
					action = 2148;
				}
				else if ("snippet".Equals(actionName))
				{
					action = 2149;
				}
			}
			object[] image = null;
			Vector references = new Vector();
			Vector subLinks = new Vector();
			while (true)
			{
				int eventType = parser.next();
				if (eventType == 1)
				{
					throw new SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				if (eventType == 2)
				{
					int name = parser.getName();
					// Images, reference pairs with non-empty keys, nested links and map links are
					// collected; null sub-links are dropped and any other child is skipped.
					if (name != 10256)
					{
						if (name != 10261)
						{
							if (name != 10277)
							{
								if (name != 10508)
								{
									parser.skipCurrentTag();
								}
								else
								{
									object[] subLink = this.parseMapAsLink(parser);
									if (subLink != null)
									{
										subLinks.addElement(subLink);
									}
								}
							}
							else
							{
								object[] subLink = this.parseLink(parser, presentation);
								if (subLink != null)
								{
									subLinks.addElement(subLink);
								}
							}
						}
						else
						{
							string key = parser.findAttributeValueString(2063);
							string value = parser.nextText();
							if (!Util.isEmpty(key))
							{
								references.addElement(new string[]
								{
									key,
									value
								});
							}
						}
					}
					else
					{
						image = this.parseImage(parser, null, false, !parser.isEmptyElementTag());
					}
				}
				else if (eventType == 3 && parser.getName() == 10277)
				{
					break;
				}
			}
			// A link without an action takes the action, type, style, image, references and
			// tracking id from the presentation's link when both ids are equal. The slot numbers
			// read are those this method itself returns.
			if (action == -1 && presentation != null)
			{
				object[] presentationLink;
				if ((presentationLink = (object[])presentation[7]) != null && linkId != null)
				{
					string presentationLinkId = (string)presentationLink[1];
					if (linkId.Equals(presentationLinkId))
					{
						action = ((Integer)presentationLink[3]).intValue();
						linkType = (string)presentationLink[4];
						style = (string)presentationLink[7];
						image = (object[])presentationLink[5];
						references = (Vector)presentationLink[6];
						trackingId = (string)presentationLink[8];
					}
				}
			}
			// The default style depends on the type. For example, "reference" gives "MLG1", while
			// a null or unknown type gives "ALB1".
			if (style == null)
			{
				if (linkType == null)
				{
					style = "ALB1";
				}
				else if (linkType.Equals("simple"))
				{
					style = "NLR1";
				}
				else if (linkType.Equals("simple_bold"))
				{
					style = "NLB1";
				}
				else if (linkType.Equals("more"))
				{
					style = "MLG1";
				}
				else if (linkType.Equals("reference"))
				{
					style = "MLG1";
				}
				else if (linkType.Equals("new"))
				{
					style = "MLG1";
				}
				else if (linkType.Equals("preview"))
				{
					style = "AL 1";
				}
				else
				{
					style = "ALB1";
				}
			}
			references.trimToSize();
			subLinks.trimToSize();
			// A link is secure when attribute 2115 holds token 2059 or when the scheme equals
			// "https" in any letter case.
			bool secure = false;
			if (security == 2059)
			{
				secure = true;
			}
			else if (scheme != null && Util.isEqual(scheme.ToLower(), "https"))
			{
				secure = true;
			}
			// A null type is reported as "new", but the style was already chosen for a null type,
			// so it is "ALB1" and not "MLG1". The last slot is Boolean.TRUE for secure links and
			// null otherwise.
			return new object[]
			{
				new Integer(4),
				linkId,
				new Integer(linkFlags),
				new Integer(action),
				(linkType == null) ? "new" : linkType,
				image,
				references,
				style,
				trackingId,
				subLinks,
				target,
				null,
				secure ? javaNet.lang.Boolean.TRUE : null
			};
		}
	}
}
