/*
 * Turns a WBXML service payload into nested Object[] content elements that describe a page. Each
 * parse method starts with the parser on a start tag and calls next() until it reaches that
 * element's end tag. Along the way it hands child tags to sub-parsers and skips unknown ones with
 * skipCurrentTag; if the document ends first, it throws. Content elements put their Integer type
 * in slot 0 and an id in slot 1, followed by type-specific fields.
 * parseFrontpageOrGetContentOrGetPreferences is the top-level loop: it gathers modules, ads and
 * meta, derives cache settings from the meta entries, and then lets postprocessSwitcher adjust
 * switcher references across the finished tree.
 */
using System;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using String = System.String;
using javaNet.util;
using Boolean = javaNet.lang.Boolean;
using Double = javaNet.lang.Double;

namespace com.yahoo.go.app {

	public sealed partial class SearchManager2 : AbstractManager {

		/// <summary>
		/// Reads a banner-ad element up to its own closing tag. If a child kind repeats, the last
		/// one wins: a later link or map-as-link replaces an earlier action, and a later image
		/// replaces an earlier image.
		/// </summary>
		private Object[] parseBannerAd(WbxmlParser parser) {
			string adView = null;
			Object[] image = null;
			Object[] action = null;
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					if (tag == 10256) { // WbxmlTags.SERVICE_IMAGE = 10256;
						// isEmptyElementTag is evaluated while the parser still sits on the image
						// start tag, before parseImage advances it.
						image = parseImage(parser, null, false, !parser.isEmptyElementTag());
					}
					else if (tag == 10262) { // WbxmlTags.SERVICE_TEXT = 10262;
						adView = parser.nextText();
					}
					else if (tag == 10277) { // WbxmlTags.SERVICE_LINK = 10277;
						action = parseLink(parser, null);
					}
					else if (tag == 10508) { // WbxmlTags.SERVICE_MAP_AS_LINK = 10508;
						action = parseMapAsLink(parser);
					}
					else {
						parser.skipCurrentTag();
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					// End tags with any other name belong to nested children and are ignored; only
					// the banner's own end tag stops the loop.
					if (parser.getName() == 10528) { // WbxmlTags.SERVICE_BANNER_AD = 10528;
						break;
					}
				}
			}
			// A banner without an image yields null, and parseElements drops null banners, so text
			// and action alone are not enough to produce an element.
			if (image == null) {
				return null;
			}
			// Missing text becomes an empty string rather than null. Slot 3 is the image array and
			// slot 5 is the action, which may still be null.
			return new Object[]{new Integer(CONTENT_ELEMENT_BANNER_AD), null, null, image, adView == null ? "" : adView, action};
		}

		/// <summary>
		/// Reads only the id attribute and does not advance the parser. The HR end tag is then
		/// reached by the caller's loop, which ignores it because its name differs from the
		/// caller's node.
		/// </summary>
		private Object[] parseHorizontalRule(WbxmlParser parser) {
			String id = parser.findAttributeValueString(2108); // WbxmlAttributes.HR_ATTR_ID);
			return new Object[]{new Integer(CONTENT_ELEMENT_HR), null, null, id};
		}

		/// <summary>
		/// Collects name/value children of a meta element into a Vector of two-string arrays,
		/// keeping them in document order.
		/// </summary>
		private Object[] parseMeta(WbxmlParser parser) {
			Vector vector = new Vector();
			int evt;
			while (true) {
				evt = parser.next(); // skip text - name value pair will be parsed now
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					if (parser.getName() == 10261) { // WbxmlTags.SERVICE_NAME_VALUE_PAIR = 10261;
						String name = parser.findAttributeValueString(2063); // WbxmlAttributes.NAME_VALUE_PAIR_ATTR_NAME);
						String value = parser.nextText();
						// Pairs with an empty or missing name are dropped. Duplicate names are all
						// kept, one entry each.
						if (!Util.isEmpty(name)) {
							vector.addElement((Object)new String[]{name, value });
						}
					}
					else {
						parser.skipCurrentTag();
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == 10525) { // WbxmlTags.SERVICE_META = 10525;
						break;
					}
				}
			}
			vector.trimToSize();
			// Slot 3 holds the pair Vector, which parseFrontpageOrGetContentOrGetPreferences later
			// reads back with getValueForKey.
			return new Object[]{new Integer(CONTENT_ELEMENT_META), null, null, vector};
		}

		/// <summary>
		/// Serves options, option groups and forms alike. The start tag's name is stored in
		/// blockNode so that the loop stops at the matching end tag, whichever of these tags opened
		/// it.
		/// </summary>
		private Object[] parseOptions(WbxmlParser parser) {
			String id = parser.findAttributeValueString(2049); // WbxmlAttributes.OPTIONS_OPTION_ATTR_ID);
			String hint = null;
			Vector optionsBlocks = new Vector(5, 5);
			int blockNode = parser.getName();
			int evt;
			int tag;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					tag = parser.getName();
					switch (tag) {
						case 10262:	// WbxmlTags.SERVICE_TEXT:
							// If several text children appear, the last one becomes the hint.
							hint = parser.nextText();
							break;
						case 10498:	// WbxmlTags.SERVICE_OPTION:
							Object[] block = parseOption(parser);
							if (block != null) {
								optionsBlocks.addElement(block);
							}
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == blockNode) {
						break;
					}
				}
			}
			// The Vector is copied into a fixed-size array. Zero parsed options gives an empty
			// array, not null.
			Object[] blocks = new Object[optionsBlocks.size()];
			optionsBlocks.CopyTo(blocks);
			Object[] element = {new Integer(16)/*CONTENT_ELEMENT_OPTIONS*/, id, null, null, hint, blocks};
			// Slot 3 records which tag opened the block: options gives 1, option group gives 2 and
			// form gives 3. Any other tag leaves it null. postprocessSwitcher looks for the value
			// 3.
			if (blockNode == 10499) { // WbxmlTags.SERVICE_OPTIONS:
				element[3] = new Integer(1);
			}
			else if (blockNode == 10497) { // WbxmlTags.SERVICE_OPTION_GROUP:
				element[3] = new Integer(2);
			}
			else if (blockNode == 10288) { // WbxmlTags.SERVICE_FORM:
				element[3] = new Integer(3);
			}
			return element;
		}

		/// <summary>
		/// All attributes are read before the first next(), because findAttributeValueString reads
		/// the tag the parser is currently on.
		/// </summary>
		private Object[] parseOption(WbxmlParser parser) {
			int optionNode = parser.getName();
			String id = parser.findAttributeValueString(2049); // WbxmlAttributes.OPTION_ATTR_ID);
			String name = parser.findAttributeValueString(2048); // WbxmlAttributes.OPTION_ATTR_NAME);
			String value = parser.findAttributeValueString(2096); // WbxmlAttributes.OPTION_ATTR_VALUE);
			String selected = parser.findAttributeValueString(2094); // WbxmlAttributes.OPTION_ATTR_SELECTED);
			Object[] onSelect = null;
			Vector optionsContent = new Vector(5, 5);
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					switch (tag) {
						case 10256: // WbxmlTags.SERVICE_IMAGE:
							Object[] image = parseImage(parser, null, false, !parser.isEmptyElementTag());
							if (image != null) {
								// Slot 11 of a parsed image is used as the block key for
								// addElementToBlocks. Images whose slot 11 is null are not added
								// to the option's content.
								Object imageSlide = image[11];
								if (imageSlide != null) {
									addElementToBlocks(optionsContent, image, imageSlide);
								}
							}
							break;
						case 10262:	// WbxmlTags.SERVICE_TEXT:
							Object[] text = parseText(parser, null, true);
							if (text != null) {
								addElementToBlocks(optionsContent, text, text[7]);
							}
							break;
						case 10277:	// WbxmlTags.SERVICE_LINK:
							// A link and a map-as-link both fill onSelect, so whichever appears
							// last decides what selecting the option does.
							onSelect = parseLink(parser, null);
							break;
						case 10508:	// WbxmlTags.SERVICE_MAP_AS_LINK:
							onSelect = parseMapAsLink(parser);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == optionNode) {
						break;
					}
				}
			}
			optionsContent.trimToSize();
			// The selected flag is TRUE only when the attribute is exactly "1". A missing
			// attribute or any other value gives FALSE.
			return new Object[]{new Integer(17)/*CONTENT_ELEMENT_OPTION*/, id, null, name, value, onSelect, Util.isEqual("1", selected) ? Boolean.TRUE : Boolean.FALSE, optionsContent };
		}

		/// <summary>
		/// An empty search tag returns null before any attribute is read, and parseElements skips
		/// it.
		/// </summary>
		private Object[] parseSearch(WbxmlParser parser) {
			if (parser.isEmptyElementTag()) {
				return null;
			}
			String id = parser.findAttributeValueString(2049); // WbxmlAttributes.ATTR_GID
			String mode = parser.findAttributeValueString(2048); // WbxmlAttributes.ATTR_MODE
			String morePageId = parser.findAttributeValueString(2086); // WbxmlAttributes.ATTR_MORE
			String name = null;
			String nameId = null;
			String descriptionId = null;
			String description = null;
			String rateable = null;
			String hideFixedActions = null;
			String ratingCount = null;
			String imageHeight = null;
			String imageWidth = null;
			String phones = null;
			Object[] itemLocation = null;
			Object[] action = null;
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					switch (parser.getName()) {
						case 10240:	// WbxmlTags.SERVICE_ADDRESS:
							// The name id comes from an attribute of the address tag and the name
							// from its text, so the attribute must be read first.
							nameId = parser.findAttributeValueString(2063); // WbxmlAttributes.ADDRESS_ATTR_NAME_ID
							name = parser.nextText();
							break;
						case 10268: // WbxmlTags.SERVICE_DESCRIPTION:
							description = parser.nextText();
							break;
						case 10259: // WbxmlTags.SERVICE_STAR_RATING:
							// One star-rating tag supplies three fields: the rateable flag, the
							// label (stored as descriptionId) and the rating count from its text.
							rateable = parser.findAttributeValueString(2094); // WbxmlAttributes.ATTR_RATEABLE
							descriptionId = parser.findAttributeValueString(2048); // WbxmlAttributes.ATTR_LABEL
							ratingCount = parser.nextText();
							break;
						case 10519: // WbxmlTags.SERVICE_IMAGE_HEIGHT:
							imageHeight = parser.nextText();
							break;
						case 10520: // WbxmlTags.SERVICE_IMAGE_WIDTH:
							imageWidth = parser.nextText();
							break;
						case 10521: // WbxmlTags.SERVICE_PHONES:
							phones = parser.nextText();
							break;
						case 10522: // WbxmlTags.SERVICE_ITEM_LOCATION:
							// The hide-fixed-actions attribute is taken even from an empty
							// item-location tag. parseItemLocation runs only when the tag has
							// children.
							hideFixedActions = parser.findAttributeValueString(2107); // WbxmlAttributes.ATTR_HIDE_FIXED_ACTIONS
							if (!parser.isEmptyElementTag()) {
								itemLocation = parseItemLocation(parser);
							}
							break;
						case 10277: // WbxmlTags.SERVICE_LINK:
							action = parseLink(parser, null);
							break;
						case 10508: // WbxmlTags.SERVICE_MAP_AS_LINK:
							action = parseMapAsLink(parser);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == 10524) { // WbxmlTags.SERVICE_SEARCH:
						break;
					}
				}
			}
			// Slot 8 becomes TRUE only when rateable equals "1", and slot 9 becomes TRUE only when
			// the label equals "fixed". Otherwise both are null rather than FALSE.
			return new Object[]{
				new Integer(18),	// CONTENT_ELEMENT_SEARCH,
				id,
				null,
				mode,
				morePageId,
				name,
				nameId,
				description,
				Util.isEqual("1", rateable) ? Boolean.TRUE : null,
				Util.isEqual("fixed", descriptionId) ? Boolean.TRUE : null,
				ratingCount,
				imageHeight,
				imageWidth,
				phones,
				hideFixedActions,
				itemLocation,
				action
			};
		}

		/// <summary>
		/// Builds pagination from prev, next and label sections. Those section tags are not
		/// consumed, so their children arrive in this same loop.
		/// </summary>
		private Object[] parsePaginate(WbxmlParser parser) {
			Object previousAction = null;
			Object nextAction = null;
			Object labelAction = null;
			// blockType remembers the most recently opened section tag. Text, link or map content
			// before any section tag finds blockType at -1 and is discarded.
			int blockType = -1;
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					switch (tag) {
						case 10262: // WbxmlTags.SERVICE_TEXT:
							Object[] textObj = parseText(parser, null, false);
							if (textObj != null) {
								// Only the string in slot 6 of the parsed text is kept. For
								// example, prev containing a link followed by next containing text
								// yields a link array in slot 3 and a string in slot 4.
								String text = (String)textObj[6];
								if (blockType == 10501) { // WbxmlTags.SERVICE_PREV:
									previousAction = text;
								}
								else if (blockType == 10502) { // WbxmlTags.SERVICE_NEXT:
									nextAction = text;
								}
								else if (blockType == 10509) { // WbxmlTags.SERVICE_LABEL:
									labelAction = text;
								}
							}
							break;
						case 10277: // WbxmlTags.SERVICE_LINK:
							Object[] linkObj = parseLink(parser, null);
							if (linkObj != null) {
								if (blockType == 10501) { // WbxmlTags.SERVICE_PREV:
									previousAction = linkObj;
								} else if (blockType == 10502) { // WbxmlTags.SERVICE_NEXT:
									nextAction = linkObj;
								} else if (blockType == 10509) { // WbxmlTags.SERVICE_LABEL:
									labelAction = linkObj;
								}
							}
							break;
						case 10508: // WbxmlTags.SERVICE_MAP_AS_LINK:
							Object[] mapForPageAsLink = parseMapAsLink(parser);
							if (mapForPageAsLink != null) {
								if (blockType == 10501) { // WbxmlTags.SERVICE_PREV:
									previousAction = mapForPageAsLink;
								} else if (blockType == 10502) { // WbxmlTags.SERVICE_NEXT:
									nextAction = mapForPageAsLink;
								} else if (blockType == 10509) { // WbxmlTags.SERVICE_LABEL:
									labelAction = mapForPageAsLink;
								}
							}
							break;
						case 10501: // WbxmlTags.SERVICE_PREV:
						case 10502: // WbxmlTags.SERVICE_NEXT:
						case 10509: // WbxmlTags.SERVICE_LABEL:
							// Section end tags are ignored, so content that appears after a
							// section closes is still assigned to that section until another
							// section tag opens.
							blockType = parser.getName();
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == 10500) { // WbxmlTags.SERVICE_PAGINATE
						break;
					}
				}
			}
			return new Object[]{new Integer(19)/*CONTENT_ELEMENT_PAGINATE*/, null, null,
								previousAction,
								nextAction,
								labelAction};
		}

		/// <summary>
		/// The opening tag's name is stored both to end the loop at the matching close and to be
		/// returned in slot 3, so callers can tell which map tag produced the element.
		/// </summary>
		private Object[] parseMapForPage(WbxmlParser parser) {
			int node = parser.getName(); // WbxmlTags.SERVICE_ADDRESS_MAP_AS_LINK or WbxmlTags.SERVICE_LOCATIONS_MAP_AS_LINK
			String id = parser.findAttributeValueString(2049); // WbxmlAttributes.MAP_AS_LINK_ATTR_ID
			Object[] centerInDegrees = null;
			Object[] centerInRadians = null;
			Object[] selection = null;
			Object[] quads = null;
			int flags = 0;
			Integer radiusInMeters = null;
			Object[] points = null;
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					switch (tag) {
						case 10503:	// WbxmlTags.SERVICE_CENTER
							// Each location tag yields null when its coordinates fail
							// Util.isLocationValid.
							centerInDegrees = parseLocationFromAttributes(parser);
							break;
						case 10512:	// WbxmlTags.SERVICE_CENTER_IN_RADIANS
							centerInRadians = parseLocationFromAttributes(parser);
							break;
						case 10510:	// WbxmlTags.SERVICE_SELECTION
							selection = parseLocationFromAttributes(parser);
							break;
						case 10511:	// WbxmlTags.SERVICE_QUAD
							quads = parseLocationFromAttributes(parser);
							break;
						case 10513:	// WbxmlTags.SERVICE_HAS_TRAFFIC_INFO
							if (Util.isEqual("1", parser.nextText())) {
								// The flags form a bit set: 0x04 marks traffic info, 0x02 hybrid
								// view and 0x01 satellite view. A plain map view adds nothing. For
								// example, hybrid view with traffic info gives 0x06.
								flags |= 0x04;
							}
							break;
						case 10504: // WbxmlTags.SERVICE_VIEW_TYPE
							String viewType = parser.nextText();
							if (Util.isEqual("hybrid", viewType)) {
								flags |= 0x02;
							}
							else if (Util.isEqual("satellite", viewType)) {
								flags |= 0x01;
							}
							else if (Util.isEqual(SEARCH_TYPE_MAP, viewType)) {
								flags |= 0x00;
							}
							break;
						case 10505: // WbxmlTags.SERVICE_RADIUS
							try {
								// If the radius text is not a valid integer, the FormatException
								// is swallowed and the radius stays null.
								radiusInMeters = Integer.valueOf(parser.nextText());
							}
							catch (System.FormatException) {
							}
							break;
						case 10506: // WbxmlTags.SERVICE_POINTS
							points = parsePoints(parser);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == node) {
						break;
					}
				}
			}
			// Selection and quads are checked again with Util.isLocationValid, and the results are
			// stored in slots 8 and 9. parseMapAsLink reads those two slots.
			if (!Util.isLocationValid(selection, true)) {
				selection = null;
			}
			if (!Util.isLocationValid(quads, true)) {
				quads = null;
			}
			return new Object[]{new Integer(20)/*CONTENT_ELEMENT_MAP*/, id, null, new Integer(node), new Integer(flags), radiusInMeters,
								centerInDegrees,
								centerInRadians,
								selection,
								quads,
								points};
		}

		/// <summary>
		/// Wraps a parsed map in a link element that opens a new page. The map's id goes into link
		/// slot 1 and the full map array into slot 11.
		/// </summary>
		private Object[] parseMapAsLink(WbxmlParser parser) {
			Object[] map = parseMapForPage(parser);
			Vector onSelect = new Vector();
			// Whether selection or quads survived validation decides which of the two label
			// strings the link shows.
			if (map[8] != null || map[9] != null) { // selection != null || quads != null
				onSelect.addElement(new String[]{KEY_LABEL, Str.t[1297]/*SHOW_RESULTS*/});
			}
			else {
				onSelect.addElement(new String[]{KEY_LABEL, Str.t[1210]/*SHOW_MAP*/});
			}
			onSelect.trimToSize();
			return new Object[]{new Integer(4/*CONTENT_ELEMENT_LINK*/), map[1], new Integer(-1), new Integer(6),
								LINK_TYPE_NEW_PAGE,
								null,
								onSelect,
								null,
								null,
								null,
								null,
								map,
								null};
		}

		/// <summary>
		/// Builds a location record from the lat and lon attributes without advancing the parser.
		/// The coordinate strings go in slot 0, an empty string in slot 1 and a placeholder name in
		/// slot 5.
		/// </summary>
		private Object[] parseLocationFromAttributes(WbxmlParser parser) {
			String lat = parser.findAttributeValueString(2082); // WbxmlAttributes.LOCATIONS_ATTR_LAT);
			String lon = parser.findAttributeValueString(2083); // WbxmlAttributes.LOCATIONS_ATTR_LON);
			Object[] location = new Object[]{new String[]{lat, lon } , "", null, null, null, Str.t[787]/*NO_NAME*/, null,
												null, null, null, null, null, null, null, null, null, null };
			// The record is returned only when Util.isLocationValid accepts it, so callers see
			// either a valid location or null.
			if (Util.isLocationValid(location, true)) {
				return location;
			}
			return null;
		}

		/// <summary>
		/// The grouping attributes are read before the parser moves on to the point children.
		/// </summary>
		private Object[] parsePoints(WbxmlParser parser) {
			Vector vectorOfPoints = new Vector(5, 5);
			String correction = parser.findAttributeValueString(2100); // WbxmlAttributes.POINTS_ATTR_CORRECTION );
			String groupPins = parser.findAttributeValueString(2101); // WbxmlAttributes.POINTS_ATTR_GROUPPINS );
			String stylePrefix = parser.findAttributeValueString(2102); // WbxmlAttributes.POINTS_ATTR_STYLEPREFIX );
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					if (tag == 10507) { // WbxmlTags.SERVICE_POINT;
						Object[] point = parsePoint(parser);
						if (point != null) {
							vectorOfPoints.addElement(point);
						}
					}
					else {
						parser.skipCurrentTag();
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == 10506) { // WbxmlTags.SERVICE_POINTS;
						break;
					}
				}
			}
			// If no point survives parsing, the whole points element becomes null instead of an
			// empty array.
			if (Util.isEmpty(vectorOfPoints)) {
				return null;
			}
			Object[] pointsArray = new Object[vectorOfPoints.size()];
			vectorOfPoints.CopyTo(pointsArray);
			// Pin grouping is on unless the attribute is exactly "n", so a missing attribute means
			// TRUE.
			return new Object[]{correction, Util.isEqual("n", groupPins) ? Boolean.FALSE : Boolean.TRUE, stylePrefix, pointsArray};
		}

		/// <summary>
		/// Parses one map point. Its coordinates and reference attributes come from the point tag
		/// itself, and the image offsets come from a child image tag.
		/// </summary>
		private Object[] parsePoint(WbxmlParser parser) {
			String reference = parser.findAttributeValueString(2103); // WbxmlAttributes.POINT_ATTR_REFERENCE);
			String pointIndex = parser.findAttributeValueString(2063); // WbxmlAttributes.POINT_ATTR_INDEX);
			String lat = parser.findAttributeValueString(2082); // WbxmlAttributes.POINT_ATTR_LAT);
			String lon = parser.findAttributeValueString(2083); // WbxmlAttributes.POINT_ATTR_LON);
			Object[] image = null;
			String[] imageOffset = null;
			string text = null;
			int evt;
			while (true) {
				evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					switch (tag) {
						case 10256: // WbxmlTags.SERVICE_IMAGE:
							// From the image tag only the offset attributes are kept. They are
							// stored as a two-string array, either of which may be null.
							String offsetX = parser.findAttributeValueString(2060); // WbxmlAttributes.IMAGE_ATTR_OFFSET_X
							String offsetY = parser.findAttributeValueString(2071); // WbxmlAttributes.IMAGE_ATTR_OFFSET_Y
							imageOffset = new[]{offsetX, offsetY};
							break;
						case 10262: // WbxmlTags.SERVICE_TEXT:
							// Text and image-and-text are both captured, and in the result an
							// image-and-text takes precedence over plain text in slot 3.
							text = parser.nextText();
							break;
						case 10280: // WbxmlTags.SERVICE_IMAGE_AND_TEXT:
							image = parseImageAndText(parser, null);
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == 10507) { // WbxmlTags.SERVICE_POINT:
						break;
					}
				}
			}
			object[] result = null;
			try {
				// Both coordinates are parsed only to validate them; the stored values stay the
				// original strings. Any exception from either parse leaves result null, so
				// parsePoints drops the point.
				Double.parseDouble(lat);
				Double.parseDouble(lon);
				result = new object[] { null, pointIndex, imageOffset, image != null ? (object)image : text, lat, lon };
			}
			catch (System.Exception) {
			}
			return result;
		}

		/// <summary>
		/// A switcher reference needs a non-empty id and a type equal to either the header or the
		/// body ref type; otherwise it returns null. It is stored as type 21 with the type in slot
		/// 3 and the id in slot 4, which is the layout findSwitcherRef matches against.
		/// </summary>
		private object[] parseSwitcherRef(WbxmlParser parser) {
			string id = parser.findAttributeValueString(2104); // WbxmlAttributes.SWITCHER_REF_ID
			string type = parser.findAttributeValueString(2048); // WbxmlAttributes.SWITCHER_REF_TYPE
			if (Util.isEmpty(id) || !(Util.isEqual(type, REF_TYPE_HEADER) || Util.isEqual(type, REF_TYPE_BODY ))) {
				return null;
			}
			return new Object[]{new Integer(21), null, null, type, id };
		}
		/// <summary>
		/// Top-level parse of a page response. It returns the content Vector, a cache-info triple,
		/// the max-age from the expires header and the expires text.
		/// </summary>
		private Object[] parseFrontpageOrGetContentOrGetPreferences(Ticket job, WbxmlParser serviceParser, Object[] cachedVersion) {
			int cacheType = 0;
			int maxAgeOfAHour = 31536000;
			String eTag = null;
			// A cached version seeds the cache flags from slot 1, the max age from slot 2 and the
			// etag from slot 3. Without one, they start at 0, 31536000 and null.
			if (cachedVersion != null) {
				cacheType = ((Integer)cachedVersion[1]).intValue();
				maxAgeOfAHour = ((Integer)cachedVersion[2]).intValue();
				eTag = (string)cachedVersion[3];
			}
			int cacheMaxAge = 0;
			String expires = null;
			bool opaqueDataSet = false;
			Object[] meta = null;
			Vector content = new Vector(5, 5);
			Vector ads = new Vector(5, 5);
			int evt;
			// Reaching END_DOCUMENT is the normal exit here, unlike in the nested parsers. A
			// canceled job stops the loop early and returns whatever has been collected so far.
			while (!job.isCanceled()) {
				evt = serviceParser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					break;
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = serviceParser.getName();
					switch(tag) {
						case 10241: // WbxmlTags.SERVICE_EXPIRES:
							// Inside the switch, continue moves to the next event without skipping
							// this tag, so the children of these wrapper tags are parsed as if
							// they were at top level.
							continue;
						case 10244: // WbxmlTags.SERVICE_EXPIRES_HEADER:
							cacheMaxAge = serviceParser.findAttributeValue(2050); // WbxmlAttributes.EXPIRES_ATTR_MAX_AGE);
							expires = serviceParser.nextText();
							break;
						case 10250: // WbxmlTags.SERVICE_EXTEND
						case 10296: // WbxmlTags.SERVICE_WATERFALL
							try {
								// If the max-age attribute is not a number, the previous value is
								// kept.
								maxAgeOfAHour = Integer.parseInt(serviceParser.findAttributeValueString(2084)); // WbxmlAttributes.EXTEND_ATTR_MAX_AGE
							}
							catch (System.FormatException) {
							}
							// The ads Vector is passed as components, so any promo found inside is
							// collected with the ads instead of the content.
							parseElements(serviceParser, content, ads, null);
							break;
						case 10516: // WbxmlTags.SERVICE_OPAQUE_DATA
							continue;
						case 10525: // WbxmlTags.SERVICE_META
							meta = parseMeta(serviceParser);
							break;
						case 10526: // WbxmlTags.SERVICE_OPAQUE_DATA_MODULE
							continue;
						case 10517: // WbxmlTags.SERVICE_OPAQUE_DATA_SET
							// This tag only sets a flag. It is not skipped, so its children are
							// still processed by this loop.
							opaqueDataSet = true;
							break;
						case 10297: // WbxmlTags.SERVICE_PROMO
							// Promo elements and any promo nested inside them all go to the ads
							// Vector.
							parseElements(serviceParser, ads, ads, null);
							break;
						case 10292: // WbxmlTags.SERVICE_INTERSTITIAL
							Object[] form = parseForm(serviceParser);
							if (form != null) {
								content.addElement((Object)form);
							}
							break;
						case 10291: // WbxmlTags.SERVICE_MODULE
							Object[] module = parseModule(serviceParser, null);
							if (module != null) {
								content.addElement((Object)module);
							}
							break;
						default:
							serviceParser.skipCurrentTag();
							break;
					}

				}
			}
			// Ads are inserted at index 0 from last to first, which keeps their order. For
			// example, ads [A, B] and content [X] become [A, B, X].
			if (!Util.isEmpty(ads)) {
				int i = ads.size();
				while (i-- > 0) {
					content.insertElementAt(ads.elementAt(i), 0);
				}
			}
			if (meta != null) {
				Vector metaVector = (Vector)meta[3];
				String cacheControl = getValueForKey(KEY_CACHE_CONTROL, metaVector);
				String etag = getValueForKey(KEY_ETAG, metaVector);
				if (!Util.isEmpty(cacheControl)) {
					// Cache-control tokens are handled from last to first. A "max-age=N" token
					// sets the max age, other "key=value" tokens are reduced to their key, and a
					// token whose split does not give exactly two parts is compared whole.
					String[] cacheControlItems = Util.split(cacheControl, ',');
					int i = cacheControlItems.Length;
					while (i-- > 0) {
						String t = cacheControlItems[i].Trim();
						if (t.IndexOf('=') != -1) {
							String[] aux = Util.split(t, '=');
							if (aux.Length == 2) {
								if (Util.isEqual("max-age", aux[0].Trim())) {
									try {
										maxAgeOfAHour = Integer.parseInt(aux[1].Trim());
									}
									catch (System.FormatException) {
									}
								}
								else {
									t = aux[0];
								}
							}
						}
						// Each directive sets one bit: no-cache sets 1, no-store sets 2 and
						// must-revalidate sets 4. Bits from the cached version are kept. For
						// example, "no-cache, max-age=60" adds bit 1 and sets the max age to 60.
						if (Util.isEqual("no-cache", t)) {
							cacheType |= 1;
						}
						else if (Util.isEqual("no-store", t)) {
							cacheType |= 2;
						}
						else if (Util.isEqual("must-revalidate", t)) {
							cacheType |= 4;
						}
					}
				}
				// Whenever meta is present, the etag is replaced by whatever getValueForKey
				// returns, replacing any cached etag.
				eTag = etag;
				// Meta is inserted after the ads were moved to the front, so it ends up first,
				// ahead of them.
				content.insertElementAt(meta, 0);
			}
			if (opaqueDataSet) {
				// The opaque-data marker always goes at the very end of the content.
				Object[] opaqueData = {new Integer(CONTENT_ELEMENT_YAHOO), null, null};
				content.addElement(opaqueData);
			}
			content.trimToSize();
			// Runs on the final, ordered content so that switcher references inside nested blocks
			// are already in place.
			postprocessSwitcher(content);
			Object[] cacheInfo =  {new Integer(cacheType), new Integer(maxAgeOfAHour), eTag};
			Object[] result = {content, cacheInfo, new Integer(cacheMaxAge), expires};
			return result;
		}

		/// <summary>
		/// Checks top-level options elements with slot 3 equal to 3 (the form variant built by
		/// parseOptions). When such a switcher has a header reference but no body reference, the
		/// header's type is changed to the short ref type.
		/// </summary>
		private void postprocessSwitcher(Vector content) {
			int i = content.size();
			while (i-- > 0) {
				Object[] element = (Object[])content.elementAt(i);
				int type = ((Integer)element[0]).intValue();
				if (type == 16) {
					int sizeAttribute = ((Integer)element[3]).intValue();
					if (sizeAttribute == 3) {
						// Make sure header and body are grouped together
						// and also that only switchers with defined IDs are
						// grouped
						Object[] refs = findSwitcherRef((string)element[1] /* switcheritemid */, content);
						Object[] refHeader = (Object[])refs[0];
						Object[] refBody = (Object[])refs[1];
						if (refHeader != null && refBody == null) {
							// The reference array is changed in place, so the new type is visible
							// wherever that array is held in the content tree.
							refHeader[3] = REF_TYPE_SHORT;
						}
					}
				}
			}
		}

		/// <summary>
		/// Searches the content tree recursively for header and body references with the given id.
		/// It always returns a two-slot array, and either slot may be null.
		/// </summary>
		private static Object[] findSwitcherRef(string id, Vector content) {
			Object[] header = null;
			Object[] body = null;
			int i = content.size();
			// The list is scanned from end to start, so among several matches at the same level,
			// the one that comes first in list order is assigned last and wins.
			while (i-- > 0) {
				Object[] element = (Object[])content.elementAt(i);
				int type = ((Integer)element[0]).intValue();
				if (type == 21) {
					if (Util.isEqual(id, element[4])) {
						if (Util.isEqual(REF_TYPE_BODY, element[3])) {
							body = element;
						}
						else  {
							// Any matching reference whose type is not the body type counts as the
							// header.
							header = element;
						}
					}
				}
				else if (type == 12) { // Lookup in block
					Object[] bodyHeader = findSwitcherRef(id, (Vector)element[5]);
					// A result from a nested block replaces the current one only when it is
					// non-null, so a match deeper in the tree can override a match found earlier
					// in the scan.
					if (bodyHeader[0] != null) {
						header = (Object[])bodyHeader[0];
					}
					if (bodyHeader[1] != null) {
						body = (Object[])bodyHeader[1];
					}
				}
				else if (type == 11) { // Lookup in switcher groups
					Object[] bodyHeader = findSwitcherRef(id, (Vector)element[5]);
					if (bodyHeader[0] != null) {
						header = (Object[])bodyHeader[0];
					}
					if (bodyHeader[1] != null) {
						body = (Object[])bodyHeader[1];
					}
				}
			}
			Object[] result = { header, body };
			return result;
		}

		/// <summary>
		/// Public entry point with no components Vector and no presentation, which means promo tags
		/// are skipped.
		/// </summary>
		public Object[] parseElements(WbxmlParser parser, Vector elements) {
			return parseElements(parser, elements, null, null);
		}
		/// <summary>
		/// Appends each child of the current element to elements until the element's matching end
		/// tag. It returns a main link only when the element is an interstitial, and null
		/// otherwise.
		/// </summary>
		private Object[] parseElements(WbxmlParser parser, Vector elements, Vector components, Object[] presentation) {
			Object[] mainLink = null;
			int node = parser.getName();
			while (true) {
				int evt = parser.next();
				if (evt == WbxmlParser.END_DOCUMENT) {
					throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
				}
				else if (evt == WbxmlParser.START_TAG) {
					int tag = parser.getName();
					switch (tag) {
						case 10496: // WbxmlTags.SERVICE_ADS:
							Object[] ads = parseAds(parser);
							if (ads != null) {
								elements.addElement((Object)ads);
							}
							break;
						case 10500: // WbxmlTags.SERVICE_PAGINATE
							Object[] paginate = parsePaginate(parser);
							if (paginate != null) {
								elements.addElement((Object)paginate);
							}
							break;
						case 10297: // WbxmlTags.SERVICE_PROMO
							if (components != null) {
								// Promo content goes into the components Vector for both of its
								// arguments, so nested promos land in the same place.
								parseElements(parser, components, components, null);
							}
							else {
								parser.skipCurrentTag();
							}
							break;
						case 10256: // WbxmlTags.SERVICE_IMAGE:
							object[] image = parseImage(parser, presentation, false, !parser.isEmptyElementTag());
							if (image != null) {
								elements.addElement((Object)image);
							}
							break;
						case 10262:	// WbxmlTags.SERVICE_TEXT:
							object[] text = parseText(parser, presentation, false);
							if (text != null) {
								elements.addElement((Object)text);
							}
							break;
						case 10277:	// WbxmlTags.SERVICE_LINK:
							object[] link = parseLink(parser, presentation);
							// Inside an interstitial, a link is not added to the elements. Instead
							// it becomes the returned main link, and a later link replaces an
							// earlier one.
							if (node == 10292) {
								mainLink = link;
							}
							else {
								elements.addElement((Object)link);
							}
							break;
						case 10280: // WbxmlTags.SERVICE_IMAGE_AND_TEXT:
							object[] imageAndText = parseImageAndText(parser, presentation);
							if (imageAndText != null) {
								elements.addElement((Object)imageAndText);
							}
							break;
						case 10281: // WbxmlTags.SERVICE_RATING:
							elements.addElement((Object)parseRating(parser, presentation));
							break;
						case 10283: // WbxmlTags.SERVICE_GRID:
							Object grid = parseGrid(parser, presentation);
							if (grid != null) {
								elements.addElement(grid);
							}
							break;
						case 10288: // WbxmlTags.SERVICE_FORM:
						{
							string type = parser.findAttributeValueString(2048); // WbxmlAttributes.OPTION_ATTR_NAME);
							Object element = null;
							// The form tag's type attribute decides the parser: the options type
							// becomes an options block (slot 3 set to 3), and any other value is
							// parsed as a switcher.
							if (Util.isEqual(LINK_TYPE_OPTIONS, type)) {
								element = parseOptions(parser);	// we are embedded in another CONTENT_ELEMENT_BLOCK
							}
							else {
								element = parseSwitcher(parser, presentation);
							}
							if (element != null) {
								elements.addElement(element);
							}
						}
						break;
						case 10515:
							Object[] switcherRef = parseSwitcherRef(parser);
							if (switcherRef != null) {
								elements.addElement(switcherRef);
							}
							break;
						case 10289: // WbxmlTags.SERVICE_HEADER:
							Object[] header = parseHeader(parser);
							if (header != null) {
								elements.addElement(header);
							}
							break;
						case 10290: // WbxmlTags.SERVICE_SUPPRESS_COMMANDS
							Object[] menu = parseSuppressCommands(parser);
							if (menu != null) {
								elements.addElement(menu);
							}
							break;
						case 10285: // WbxmlTags.SERVICE_PAGE_ID
							elements.addElement((Object)parsePageId(parser, true));
							break;
						case 10499: // WbxmlTags.SERVICE_OPTIONS:
						case 10497: // WbxmlTags.SERVICE_OPTION_GROUP:
							Object[] options = parseOptions(parser);
							if (options != null) {
								elements.addElement(options);
							}
							break;
						case 10508: // WbxmlTags.SERVICE_MAP_AS_LINK:
						case 10286:
							object[] map = parseMapForPage(parser);
							if (map != null) {
								elements.addElement(map);
							}
							break;
						case 10292: // WbxmlTags.SERVICE_INTERSTITIAL
							Object[] form = parseForm(parser);
							if (form != null) {
								elements.addElement((Object)form);
							}
							break;
						case 10293: // WbxmlTags.SERVICE_REQUEST_PARAMS
							// Request parameters are parsed only directly inside an interstitial;
							// anywhere else the tag is skipped.
							if (node == 10292) {
								Object[] field = parseField(parser);
								if (field != null) {
									elements.addElement((Object)field);
								}
							}
							else {
								parser.skipCurrentTag();
							}
							break;
						case 10524: // WbxmlTags.SERVICE_SEARCH:
							object[] search = parseSearch(parser);
							if (search != null) {
								elements.addElement((Object)search);
							}
							break;
						case 10525: // WbxmlTags.SERVICE_META
							elements.addElement((Object)parseMeta(parser));
							break;
						case 10291: // WbxmlTags.SERVICE_MODULE
							Object[] module = parseModule(parser, presentation);
							if (module != null) {
								elements.addElement((Object)module);
							}
							break;
						case 10528: // WbxmlTags.SERVICE_BANNER_AD:
							Object[] banner = parseBannerAd(parser);
							if (banner != null) {
								elements.addElement((Object)banner);
							}
							break;
						case 10532: // WbxmlTags.SERVICE_HR
							elements.addElement((Object)parseHorizontalRule(parser));
							break;
						case 10534: // WbxmlTags.PRIVATE_LIST
							object[] table = parseTable(parser);
							if (table != null) {
								elements.addElement((Object)table);
							}
							break;
						default:
							parser.skipCurrentTag();
							break;
					}
				}
				else if (evt == WbxmlParser.END_TAG) {
					if (parser.getName() == node) {
						break;
					}
				}
			}
			return mainLink;
		}

		public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, Object[] params_Renamed) {
		}

		/// <summary>
		/// Jobs 3, 5, 6 and 7 are sent to the frontpage API, and all other jobs are handled by the
		/// base class.
		/// </summary>
		public override String getApiForServiceRequest(Ticket job) {
			if (job.jobID == 3 ||
					job.jobID == 5 ||
					job.jobID == 6 ||
					job.jobID == 7) {
				return APPTYPE_FRONTPAGE;
			}
			return base.getApiForServiceRequest(job);
		}

		/// <summary>
		/// The set of job ids here matches the one in getApiForServiceRequest, so those jobs also
		/// get version "1.0.1" and all others are handled by the base class.
		/// </summary>
		public override String getApiVersionForServiceRequest(Ticket job) {
			if (job.jobID == 3 ||
					job.jobID == 5 ||
					job.jobID == 6 ||
					job.jobID == 7) {
				return "1.0.1";
			}
			return base.getApiVersionForServiceRequest(job);
		}
	}
}
