/*
 * Turns WBXML result elements into positional Object[] records and Vectors of them. Each parse
 * method reads its attributes from the current element, then pulls events from the shared parser
 * until the matching end tag. Known child tags go to other parse methods, and unknown children are
 * dropped with skipCurrentTag so the cursor stays in step. An END_DOCUMENT before the closing tag
 * throws SystemException, so callers never get a half-read element back. Element, text and rating
 * children are grouped with addElementToBlocks, which nests elements marked INLINE_APPEND_TO_BLOCK
 * into the block before them.
 */
using System;
using javaNet.lang;
using String = System.String;

namespace com.yahoo.go.app {

public sealed partial class SearchManager2 : com.yahoo.go.app.protocol.AbstractManager {

  /// <summary>
  /// Builds a 12-slot record from a mixed image/text container and returns it when the container's
  /// end tag (the same tag id it started on) is reached. Slot 0 is Integer 3. Slots 1 to 3 are the
  /// source name, label id and view type, and slot 4 is the primary link. The remaining slots hold
  /// the caption links, the left, center and right block Vectors, the scheme id, the color id, and
  /// an int[3] of the three line styles.
  /// </summary>
  private Object[] parseImageAndText(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      Object[] presentation)
  {
    String src_name = parser.findAttributeValueString(2049);
    int label_name = parser.findAttributeValue(2085);
    int view_type = parser.findAttributeValue(2048);

    String color_id = parser.findAttributeValueString(2076);
    int color_scheme = parser.findAttributeValue(2086);
    String scheme_id = null;
    // Two fixed scheme values map to the light and dark color ids. Any value below -1 is an id the
    // parser resolves to a literal scheme string, and all other values leave scheme_id null.
    if(color_scheme == 2101) {
      scheme_id = COLOR_ID_LIGHT;
    }
    else if(color_scheme == 2102) {
      scheme_id = COLOR_ID_DARK;
    }
    else if(color_scheme < -1) {
      scheme_id = parser.getAttributeValueFromId(color_scheme);
    }
    
    // Only resolvable ids (below -1) are compared as strings. An unmatched string keeps its
    // negative id as the view type, and a known numeric value passes through unchanged.
    if(view_type < -1) {
      if("section".Equals(parser.getAttributeValueFromId(view_type))) {
        view_type = 2112;
      }
      else if("subsection".Equals(parser.getAttributeValueFromId(view_type))) {
        view_type = 2144;
      }
      else if("preview".Equals(parser.getAttributeValueFromId(view_type))) {
        view_type = 2138;
      }
    }
    
    // Records the container's own tag so that only its end tag ends the loop; nested end tags of
    // the same or other kinds just continue.
    int tag = parser.getName();
    Object[] link_info = null;
    javaNet.util.Vector captions = new javaNet.util.Vector(5, 5);
    javaNet.util.Vector left_blocks = new javaNet.util.Vector(5, 5);
    javaNet.util.Vector right_blocks = new javaNet.util.Vector(5, 5);
    javaNet.util.Vector center_blocks = new javaNet.util.Vector(5, 5);
    // Default styles for the three lines, used when no section child overrides them; a section can
    // replace any one of the three.
    int l1_type = 72;
    int l2_type = 72;
    int l3_type = 80;
    while(true) {
      //{{extract
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      // Every start tag is handled here and then continues the loop, so the end-tag check below
      // only ever sees end events.
      if(event_type == 2) {
        int next_tag = parser.getName();
        
        switch(next_tag) {
        //
        // Section
        //
        case 10533: {
          // Attribute 2048 picks which line the style applies to, and attributes 2067 and 2109
          // supply the bits. Example: l1_label 2061, l2_label 2061 and l3_label 2150 give l1_type
          // = 8 | TEXT_STYLE_ALIGN_RIGHT, and l2_type and l3_type stay unchanged.
          int l1_label = parser.findAttributeValue(2048);
          int l2_label = parser.findAttributeValue(2067);
          int l3_label = parser.findAttributeValue(2109);
          // The bits from attribute 2067 and those from attribute 2109 are ORed together. An
          // unmatched value contributes nothing, so a section with no matching values sets the
          // chosen line's style to 0.
          int data_type = 0;
          if(l2_label == 2061) {
            data_type |= 8;
          }
          else if(l2_label == 2073) {
            data_type |= TEXT_STYLE_ALIGN_CENTER;
          }
          else if(l2_label == 2062) {
            data_type |= 16;  
          }
          if(l3_label == 2150) {
            data_type |= TEXT_STYLE_ALIGN_RIGHT;
          }
          else if(l3_label == 2073) {
            data_type |= 256;
          }
          else if(l3_label == 2151) {
            data_type |= 128;
          }
          if(l1_label == 2061) {
            l1_type = data_type;
          }
          else if(l1_label == 2073) {
            l2_type = data_type;
          }
          else if(l1_label == 2062) {
            l3_type = data_type;
          }
        } break;
        
        //
        // Image
        //
        case 10256: {
          // Reads the column attribute before parseImage consumes the element. The last argument
          // tells parseImage whether the tag has content to read.
          int image_col = parser.findAttributeValue(2099); 
          Object[] image = parseImage(parser, presentation, false, !parser.isEmptyElementTag());
          if(image != null) {
            // Images go to the left column unless the column says otherwise. This differs from
            // text and ratings below, which default to center.
            if(image_col == 2073) {
              addElementToBlocks(center_blocks, image, image[11]);
            }
            else if(image_col == 2062) {
              addElementToBlocks(right_blocks, image, image[11]);
            }
            else {
              addElementToBlocks(left_blocks, image, image[11]);
            }
          }
        } break;
        
        //
        // Rendered Text
        //
        case 10262: {
          // For text and ratings, value 2061 sends them left, 2062 sends them right, and anything
          // else, including an absent attribute, sends them center.
          int text_col = parser.findAttributeValue(2099); 
          Object[] text = parseText(parser, presentation, true);
          if(text != null) {
            // Slot 7 of a text record is its inline marker, so addElementToBlocks may merge it
            // into the previous block.
            if(text_col == 2061) {
              addElementToBlocks(left_blocks, text, text[7]);
            }
            else if(text_col == 2062) {
              addElementToBlocks(right_blocks, text, text[7]);
            }
            else {
              addElementToBlocks(center_blocks, text, text[7]);
            }
          }
        } break;

        //
        // Rating
        //
        case 10281: {
          int rate_col = parser.findAttributeValue(2099); 
          Object[] rate = parseRating(parser, presentation);
          if(rate != null) {
            if(rate_col == 2061) {
              // Slot 5 of a rating record is its inline marker.
              addElementToBlocks(left_blocks, rate, rate[5]);
            }
            else if(rate_col == 2062) {
              addElementToBlocks(right_blocks, rate, rate[5]);
            }
            else {
              addElementToBlocks(center_blocks, rate, rate[5]);
            }
          }
        } break;

        //
        // Link
        //
        case 10277: {
          // The first link whose type (slot 4) is not LINK_TYPE_EDIT becomes the primary link.
          // Edit links and all later links are kept as captions in document order.
          Object[] next_link = parseLink(parser, presentation);
          if(next_link != null) {
            if(link_info == null && !com.yahoo.go.util.Util.isEqual(LINK_TYPE_EDIT, next_link[4])) {
              link_info = next_link;
            }
            else {
              captions.addElement((Object) next_link);
            }
          }
        } break;

        // 
        // Map as Link
        //
        case 10508: {
          Object[] next_link = parseMapAsLink(parser);
          if(next_link != null) {
            // A map link has no type check: it becomes primary if no primary link exists yet,
            // otherwise it is added as a caption.
            if(link_info == null) {
              link_info = next_link;
            }
            else {
              captions.addElement((Object) next_link);
            }
          }
        } break;
        
        //
        // MISC
        //
        default:
          // Unknown children, including their subtrees, are consumed here so the next event
          // belongs to this container.
          parser.skipCurrentTag();
          break;                                                                          
        }        
        
        continue;
      }
      //}}extract
      
      //{{terminate
      if(event_type == 3) {
        // End tags of nested children that were not consumed by a child parser fall through to
        // continue; only the container's own end tag breaks out.
        if(parser.getName() == tag) {
          break;
        }
        continue;
      }
      //}}terminate
    }
    
    // If every link was an edit link, the first caption is promoted to primary. With captions
    // [edit A, B], A becomes link_info and captions becomes [B].
    if(link_info == null && !com.yahoo.go.util.Util.isEmpty(captions)) {
      link_info = (Object[]) captions.elementAt(0);
      captions.removeElementAt(0);
    }
    
    // Vectors start with capacity 5 and grow by 5; trimming drops the unused slots before the
    // record is kept.
    left_blocks.trimToSize();
    right_blocks.trimToSize();
    center_blocks.trimToSize();
    captions.trimToSize();
    
    return new Object[] {
      new Integer(3),
      src_name,
      new Integer(label_name),
      new Integer(view_type),
      link_info,
      captions,
      left_blocks,
      center_blocks,
      right_blocks,
      scheme_id,
      color_id,
      new int[] { l1_type, l2_type, l3_type }
    };
  }

  /// <summary>
  /// Appends element to blocks, or merges it into the last block when mode is the
  /// INLINE_APPEND_TO_BLOCK marker. Example: [A], then inline B gives [[A, B]], then inline C gives
  /// [[A, B, C]], then a non-inline D gives [[A, B, C], D].
  /// </summary>
  private void addElementToBlocks(
      javaNet.util.Vector blocks,
      Object element,
      Object mode)
  {
    // The marker is compared by reference. An inline element arriving first in an empty list
    // starts a plain entry, because there is nothing to join.
    if((mode != (Object) INLINE_APPEND_TO_BLOCK) || (blocks.size() == 0)) {
      blocks.addElement(element);
    }
    else {
      Object last = blocks.lastElement();
      
      // A previous Vector is already a merged block, so the element joins it.
      if(last is javaNet.util.Vector) {
        ((javaNet.util.Vector)last).addElement(element);
      }
      else {
        // A single previous element is replaced by a new Vector holding it and the new element,
        // keeping the order last-then-element.
        javaNet.util.Vector new_block = new javaNet.util.Vector(5, 5);
        new_block.addElement(last);
        new_block.addElement(element);
        
        blocks.removeElementAt(blocks.size() - 1);
        blocks.addElement((Object) new_block); 
      }
    }
  }

  /// <summary>
  /// Reads a text element into a 9-slot record. Slot 0 is Integer 1, slots 1 and 2 are the source
  /// name and label id, and slot 3 holds the combined style bits. Slots 4 to 8 are the color id,
  /// scheme id, text, inline marker, and an optional Integer parsed from attribute 2093. Two type
  /// values instead produce a 4-slot record with slot 0 Integer 2 and a Boolean in slot 3. Returns
  /// null when no text is available.
  /// </summary>
  private Object[] parseText(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      Object[] presentation,
      bool forImageText)
  {
    // These attributes are read before nextText consumes the element body.
    String src_name = parser.findAttributeValueString(2049);
    int label_name = parser.findAttributeValue(2085);
    int text_type = parser.findAttributeValue(2048);
    String numberString = parser.findAttributeValueString(2093);
    String text = parser.nextText();
    
    // These two types return before the null-text check, so they produce a record even when the
    // element is empty; they differ only in the Boolean in slot 3.
    if(text_type == 2077) {
      return new Object[] {
        new Integer(2), src_name,
        null,
        javaNet.lang.Boolean.FALSE
      };
    }

    if(text_type == 2078) {
      return new Object[] {
        new Integer(2), src_name,
        null,
        javaNet.lang.Boolean.TRUE                   
      };
    }

    // With a presentation array, types 2056 and 2057 take their text from slots 0 and 4 of it
    // instead of the element body, and their style type becomes 0.
    if(text_type == 2056 && presentation != null) {
      text = (String) presentation[0];
      text_type = 0;
    }
    else if(text_type == 2057 && presentation != null) {
      text = (String) presentation[4];
      text_type = 0;
    }
    else if(text_type == 2082) {
      text_type = TEXT_STYLE_TYPE_TITLEBAR;
    }
    else if(text_type == 2053) {
      text_type = TEXT_STYLE_TYPE_HEADING;
    }
    else if(text_type == -1) {
      text_type = 0;
    }

    // Reached for 2056 or 2057 only when no presentation was given, so the element's own text is
    // styled as title or summary.
    if(text_type == 2056) {
      text_type = TEXT_STYLE_TYPE_TITLE;
    }
    else if(text_type == 2057) {
      text_type = TEXT_STYLE_TYPE_SUMMARY;
    }
    else if(text_type < -1) {
      // The resolved strings "description" and "subline" both map to the summary style.
      if(com.yahoo.go.util.Util.isEqual("description", parser.getAttributeValueFromId(text_type))) {
        text_type = TEXT_STYLE_TYPE_SUMMARY;
      }
      else if(com.yahoo.go.util.Util.isEqual("subline", parser.getAttributeValueFromId(text_type))) {
        text_type = TEXT_STYLE_TYPE_SUMMARY;
      }
    }

    // Masking keeps only the type bits. Unmatched values, such as an unresolved negative id, are
    // reduced to whatever bits of theirs fall inside the mask.
    text_type = text_type & TEXT_STYLE_TYPE_MASK;
    
    // The null check comes after type mapping, so presentation-supplied text can rescue an empty
    // element.
    if(text == null) {
      return null;
    }

    // Case becomes 2 for value 2063 and 1 otherwise; these low values are ORed into the style word
    // together with the type and alignment.
    int text_case = parser.findAttributeValue(2068);
    if(text_case == 2063) {
      text_case = 2;
    }
    else {
      text_case = 1;
    }
    
    // Alignment defaults to 16 when the attribute is absent or unmatched.
    int text_align = parser.findAttributeValue(2067);
    if(text_align == 2062) {
      text_align = TEXT_STYLE_ALIGN_RIGHT;
    }
    else if(text_align == 2073) {
      text_align = TEXT_STYLE_ALIGN_CENTER;
    }
    else {
      text_align = 16;
    }

    // A fixed value selects the grey color id, and values below -1 resolve to a literal color
    // string.
    int color_attr = parser.findAttributeValue(2059);
    String color_id = null;
    if(color_attr == 2088) {
      color_id = COLOR_ID_GREY;
    }
    else if(color_attr < -1) {
      color_id = parser.getAttributeValueFromId(color_attr);
    }

    int color_scheme = parser.findAttributeValue(2086);
    String scheme_id = null;
    if(color_scheme == 2101) {
      scheme_id = COLOR_ID_LIGHT;
    }
    else if(color_scheme == 2102) {
      scheme_id = COLOR_ID_DARK;
    }
    else if(color_scheme < -1) {
      scheme_id = parser.getAttributeValueFromId(color_scheme);
    }

    int breaking = parser.findAttributeValue(2092);
    Object[] new_element = new Object[9];
    new_element[0] = new Integer(1);
    new_element[1] = src_name;
    new_element[2] = new Integer(label_name);
    new_element[4] = color_id;
    new_element[5] = scheme_id;
    // Type, case and alignment are packed into one Integer. Example: the summary type with case 1
    // and the default alignment 16 gives TEXT_STYLE_TYPE_SUMMARY | 1 | 16.
    new_element[3] = new Integer(text_type | text_case | text_align);
    new_element[6] = text;
    // The same inline marker object is stored so addElementToBlocks can recognise it by reference.
    new_element[7] = ((breaking == 2106) ? INLINE_APPEND_TO_BLOCK : null);
    // A number that fails to parse leaves slot 8 null instead of failing the whole text.
    try {
      new_element[8] = javaNet.lang.Integer.valueOf(numberString);
    }
    catch(System.FormatException ex) {}
    return new_element;
  }

  //----

  private Object[] parsePageId(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      bool forContent)
  {
    // Reads a page reference. Returns a 5-slot array [page id, offset, label, phone number,
    // content reference], or with forContent an 8-slot record with Integer 14 in slot 0 and those
    // values from slot 3 on.
    javaNet.lang.Integer page_id = null;
    javaNet.lang.Integer offset = null;
    String phone_number = null;
    String label = null;
    String sublabel = null;
    
    try {
      // A page id that does not parse ends the method at once with null, before any child events
      // are read.
      page_id = javaNet.lang.Integer.valueOf(parser.findAttributeValueString(2048));
    }
    catch(System.FormatException ex) {
      return null;
    }
    // The offset is stored as given, so an absent attribute gives the parser's absent value.
    offset = new Integer(parser.findAttributeValue(2065));

    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();

        // Each variable child is matched by name against the three known keys; unknown names are
        // read and ignored, and a repeated name keeps the last value.
        if(next_tag == 10261) {
          String var_name = parser.findAttributeValueString(2063);
          String var_value = parser.nextText();
          if(com.yahoo.go.util.Util.isEqual(KEY_LABEL, var_name)) {
            label = var_value;
          }
          else if(com.yahoo.go.util.Util.isEqual(KEY_PHONE_NUMBER, var_name)) {
            phone_number = var_value;
          }
          else if(com.yahoo.go.util.Util.isEqual(KEY_CONTENT_REFERENCE, var_name)) {
            sublabel = var_value;
          }
        }
        else {
          parser.skipCurrentTag();
        }
      }      
      else {
        if(event_type == 3) {
          // Only end tag 10285 ends the loop; all other end events continue.
          if(parser.getName() == 10285) {
            break;
          }
        }
      }
    }
    
    // A page reference without a content reference variable is dropped, even when the page id
    // parsed.
    if(page_id == null || sublabel == null) {
      return null;
    }

    if(forContent) {
      return new Object[] {
        new Integer(14),
        null,
        null,
        page_id,
        offset,
        label,
        phone_number,
        sublabel
      };        
    }
    
    return new Object[] {
      page_id,
      offset,
      label,
      phone_number,
      sublabel
    };
  }

  /// <summary>
  /// Reads a switcher into a 7-slot record: Integer 8, source name, label id, style, alt text, top
  /// link and bottom link. The first link or map link is the top link, and every later one
  /// overwrites the bottom link, so with three links the third is kept as bottom.
  /// </summary>
  private Object[] parseSwitcher(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      Object[] presentation)
  {
    String src_name = parser.findAttributeValueString(2049);
    int label_name = parser.findAttributeValue(2085);
    String style = parser.findAttributeValueString(2076);
    String alt_text = null;
    Object[] top_link = null;
    Object[] bottom_link = null;

    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();

        switch(next_tag) {
        case 10262: {
          alt_text = parser.nextText();
        } break;

        case 10277: {
          if(top_link == null) {
            top_link = parseLink(parser, presentation);
          }
          else {
            bottom_link = parseLink(parser, presentation);
          }
        } break;

        case 10508: {
          if(top_link == null) {
            top_link = parseMapAsLink(parser);
          }
          else {
            bottom_link = parseMapAsLink(parser);
          }
        } break;

        default:
          parser.skipCurrentTag();
          break;                                                                          
        }
        continue;
      }
      
      // Here the end check requires event 3 and tag 10288 together; any other event simply loops.
      if(event_type == 3 && parser.getName() == 10288) {
        break;
      }
    }
    
    // The style must be SWITCHER_STYLE_LR, "l" or "r". A missing style fails all three comparisons
    // and returns null.
    if(!SWITCHER_STYLE_LR.Equals(style) && !"l".Equals(style) && !"r".Equals(style)) {
      return null;
    }
    
    if(top_link == null) {
      return null;
    }
  
    // The LR style needs both links, while "l" and "r" need only the top link.
    if(SWITCHER_STYLE_LR.Equals(style) && (bottom_link == null)) {
      return null;
    }
    
    return new Object[] {
      new Integer(8),
      src_name,
      new Integer(label_name),
      style,
      alt_text,
      top_link,
      bottom_link
    };
  }

  /// <summary>
  /// Reads a header element. View type 2100 gives a 4-slot text header with Integer 9 in slot 0;
  /// any other view type is parsed as an image/text container and relabelled.
  /// </summary>
  private Object[] parseHeader(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    String src_name = parser.findAttributeValueString(2049);
    int label_name = parser.findAttributeValue(2085);
    int view_type = parser.findAttributeValue(2048);

    // A text header with empty or missing text yields null.
    if(view_type == 2100) {
      String header_name = parser.nextText();
      if(com.yahoo.go.util.Util.isEmpty(header_name)) {
        return null;
      }
      return new Object[] {
        new Integer(9),
        src_name,
        new Integer(label_name),
        header_name
      };
    }
    
    // No presentation is passed, so text inside the header uses its own content and never
    // presentation values.
    Object[] collection_element = parseImageAndText(parser, null);
    if(collection_element != null) {
      // Only slot 0 is overwritten; the remaining slots keep the layout produced by
      // parseImageAndText.
      collection_element[0] = new Integer(CONTENT_ELEMENT_HEADER);
    }
    return collection_element;
  }
  
  /// <summary>
  /// Collects three on/off attributes into a bit mask. Each attribute equal to 2059 sets one bit:
  /// 1, 2 or 4. Example: the first and third set give 5.
  /// </summary>
  private Object[] parseSuppressCommands(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    int show_media_controller = parser.findAttributeValue(2087);
    int show_layout_toggle = parser.findAttributeValue(2088);
    int no_scrolling_result = parser.findAttributeValue(2089);
    
    int value = 0;
    if(show_media_controller == 2059) {
      value |= 1;
    }
    if(show_layout_toggle == 2059) {
      value |= 2;
    }
    if(no_scrolling_result == 2059) {
      value |= 4;
    }
    
    // With no bits set there is nothing to suppress, so null is returned instead of a record with
    // value 0.
    if(value != 0) {
      return new Object[] {
        new Integer(10),
        null,
        null,
        new Integer(value)
      };
    }
    
    return null;
  }

  /// <summary>
  /// Reads four numeric attributes into a 4-slot array: attributes 2048 and 2081 as Integers, then
  /// 2082 and 2083 as Doubles. Returns null only when all four are missing or unparsed.
  /// </summary>
  private Object[] parseMapForList(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    javaNet.lang.Integer lat_true = null;
    javaNet.lang.Integer lon_true = null;
    javaNet.lang.Double lat = null;
    javaNet.lang.Double lon = null;
    String pin_id = parser.findAttributeValueString(2048);
    String lat_true_value = parser.findAttributeValueString(2081);
    String lon_true_value = parser.findAttributeValueString(2082);
    String lat_value = parser.findAttributeValueString(2083);
    
    // One try covers all four conversions, so the first format error leaves that value and every
    // later one null.
    try {
      if(pin_id != null) {
        lat_true = javaNet.lang.Integer.valueOf(pin_id); 
      }
      if(lat_true_value != null) {
        lon_true = javaNet.lang.Integer.valueOf(lat_true_value);
      }
      if(lon_true_value != null) {
        lat = javaNet.lang.Double.valueOf(parser.findAttributeValueString(2082));
      }
      if(lat_value != null) {
        lon = javaNet.lang.Double.valueOf(parser.findAttributeValueString(2083));
      }
    }
    catch(System.FormatException ex) {}
    
    // A partial result is still returned. For example, only attribute 2048 parsing gives [n, null,
    // null, null].
    if((lat_true != null) || (lon_true != null) || (lat != null) || (lon != null)) {
      return new Object[] {
        lat_true,
        lon_true,
        lat,
        lon
      };
    }
    
    return null;
  }

  /// <summary>
  /// Reads a rating into a 6-slot record: Integer 5, source name, label id, score string, score
  /// type, and the inline marker.
  /// </summary>
  private Object[] parseRating(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      Object[] presentation)
  {
    String src_name = parser.findAttributeValueString(2049);
    int label_name = parser.findAttributeValue(2085);
    String score_type = parser.findAttributeValueString(2055);
    String score = "-1";
    
    // With both a presentation and a source name, score and type come from presentation slots 2
    // and 3. The element text is not read in that case.
    if(presentation != null && src_name != null) {
      score = (String) presentation[2];
      score_type = (String) presentation[3];
    }
    else {
      // The text is parsed as a double and written back through ToString, so "4" becomes the
      // double's string form. A parse failure keeps the "-1" score.
      String number = parser.nextText();
      try {
        score = javaNet.lang.Double.valueOf(number).ToString();
      }
      catch(System.FormatException ex) {}
    }

    int breaking = parser.findAttributeValue(2092);
    return new Object[] {
      new Integer(5),
      src_name,
      new Integer(label_name),
      score,
      score_type,
      ((breaking == 2106) ? INLINE_APPEND_TO_BLOCK : null)
    };
  }

  /// <summary>
  /// Reads a grid into a 6-slot record: Integer 6, source name, label id, the column count, the
  /// Vector of item entries, and one link found outside any list item. Returns null when no item
  /// entries were collected.
  /// </summary>
  private Object[] parseGrid(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      Object[] presentation)
  {
    String src_name = parser.findAttributeValueString(2049);
    int label_name = parser.findAttributeValue(2085);
    String columns = parser.findAttributeValueString(2076);
    javaNet.util.Vector links = new javaNet.util.Vector();
    Object[] other_link = null;
    
    // List-item start and end tags only toggle this flag; they are not skipped, so the item's
    // children are handled by this same loop.
    bool is_in_list_item = false;

    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();
                                                                        
        if(next_tag == 10247) {
          is_in_list_item = true;
        }
        else if(next_tag == 10277) {
          if(is_in_list_item) {
            links.addElement((Object) parseLink(parser, presentation));
          }
          else {
            // Outside a list item, each link or map link replaces the previous one, so the last
            // one wins.
            other_link = parseLink(parser, presentation);
          }
        }
        else if(next_tag == 10508) {
          if(is_in_list_item) {
            links.addElement((Object) parseMapAsLink(parser));
          }
          else {
            other_link = parseMapAsLink(parser);
          }
        }
        else if(next_tag == 10256) {
          // The image is always parsed so its content is consumed, but it is kept only inside a
          // list item.
          Object[] images = parseImage(parser, presentation, false, !parser.isEmptyElementTag());
          if(is_in_list_item) {
            if(images != null) {
              links.addElement((Object) images);
            }
          }
        }
        else {
          parser.skipCurrentTag();
        }
        continue;
      }
      else if(event_type == 3) {
        int tag = parser.getName();
        if(tag == 10247) {
          is_in_list_item = false;
        }
        else {
          if(tag == 10283) {
            break;
          }
        }
      }
    }
    
    links.trimToSize();
    // Entries are counted after the loop, so a grid whose only content is outside list items
    // returns null.
    if(links.size() == 0) {
      return null;
    }

    Object[] grid = new Object[] {
      new Integer(6),
      src_name,
      new Integer(label_name),
      null,
      links,
      other_link
    }; 
    // A column attribute that does not parse as an integer falls back to a column count of 0.
    try {
      grid[3] = javaNet.lang.Integer.valueOf(columns);
    }
    catch(System.FormatException ex) {
      grid[3] = new Integer(0);
    }
    return grid;
  }

  /// <summary>
  /// Collects name/value pairs from variable children as two-element string arrays in document
  /// order, until end tag 10260. Pairs with an empty or missing name are dropped, and null is
  /// returned when none remain.
  /// </summary>
  private javaNet.util.Vector parseReference(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    javaNet.util.Vector references = new javaNet.util.Vector();
    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        if(parser.getName() == 10261) {
          String var_name = parser.findAttributeValueString(2063);
          String var_value = parser.nextText();
          if(!com.yahoo.go.util.Util.isEmpty(var_name)) {
            references.addElement(new string[] { var_name, var_value });
          }
        }
        else {
          parser.skipCurrentTag();
        }
      }      
      else {
        if(event_type == 3) {
          if(parser.getName() == 10260) {
            break;
          }
        }
      }
    }
    references.trimToSize();
    return references.size() <= 0 ? null : references; 
  }

  /// <summary>
  /// Reads a form. Returns a 9-slot record with Integer 12 in slot 0 only when parseElements added
  /// at least one element; otherwise returns null.
  /// </summary>
  private Object[] parseForm(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    int type = parser.findAttributeValue(2065);
    String whole_bookmark = parser.findAttributeValueString(2048);
    String stats_type = parser.findAttributeValueString(2105);
    String method_name = parser.findAttributeValueString(2113);

    // Form types given as strings are resolved to codes; an unmatched string keeps its negative
    // id.
    if(type < -1) {
      if("submitform".Equals(parser.getAttributeValueFromId(type))) {
        type = 2107;
      }
      else if("setpreference".Equals(parser.getAttributeValueFromId(type))) {
        type = 2133;
      }
    }
    
    javaNet.util.Vector form_elements = new javaNet.util.Vector(5, 5);
    // parseElements fills form_elements; its return value is stored as-is in slot 4 of the record.
    Object[] just = parseElements(
        parser,
        form_elements,
        null,
        null);

    if(!com.yahoo.go.util.Util.isEmpty(form_elements)) {
      form_elements.trimToSize();
      // A non-empty stats type is stored lower-cased, and an empty or missing one becomes null.
      return new Object[] {
        new Integer(12),
        null,
        null,
        new Integer(type),
        just,
        form_elements,
        whole_bookmark,
        com.yahoo.go.util.Util.isEmpty(stats_type) ? (String) null : stats_type.ToLower(),
        method_name
      };
    }
    
    return null;
  }

  /// <summary>
  /// Reads a form field into a 10-slot record with Integer 13 in slot 0 and the type and name in
  /// slots 3 and 4. Slot 6 holds the default value, or the asset blocks when any image, text or
  /// rating children exist. Slots 5, 7 and 8 depend on the type, and slot 9 holds attribute 2113.
  /// </summary>
  private Object[] parseField(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    int type = parser.findAttributeValue(2048);
    String name = parser.findAttributeValueString(2049);
    String default_value = parser.findAttributeValueString(2090);
    String selection = parser.findAttributeValueString(2094);
    String is_required_field = parser.findAttributeValueString(2113);
    String image_src_name = parser.findAttributeValueString(2091);

    // Nine type strings are resolved to codes. An unmatched string keeps its negative id and takes
    // the general branch at the end.
    if(type < -1) {
      if(LINK_TYPE_INPUT.Equals(parser.getAttributeValueFromId(type))) {
        type = 2111;
      }
      else if("select".Equals(parser.getAttributeValueFromId(type))) {
        type = 2108;
      }
      else if("select1".Equals(parser.getAttributeValueFromId(type))) {
        type = 2109;
      }
      else if("sub_select".Equals(parser.getAttributeValueFromId(type))) {
        type = 2110;
      }
      else if(LINK_TYPE_SUBMIT.Equals(parser.getAttributeValueFromId(type))) {
        type = 2130;
      }
      else if("secret".Equals(parser.getAttributeValueFromId(type))) {
        type = 2135;
      }
      else if("hidden".Equals(parser.getAttributeValueFromId(type))) {
        type = 2140;
      }
      else if("textarea".Equals(parser.getAttributeValueFromId(type))) {
        type = 2145;
      }
      else if("location".Equals(parser.getAttributeValueFromId(type))) {
        type = 2155;
      }
    }

    javaNet.util.Vector options = new javaNet.util.Vector();
    javaNet.util.Vector assets = new javaNet.util.Vector(5, 5);
    Object[] location_config = null;
    while(true) {                          
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();
        // For type 2155 this child carries location settings; for other types it is an option
        // whose name is attribute 2090 and whose value is the element text.
        if(next_tag == 10294) {
          if(type == 2155) {
            location_config = parseItemLocation(parser);
          }
          else {
            String option_name = parser.findAttributeValueString(2090);
            String option_value = parser.nextText();
            options.addElement(new Object[] { option_name, option_value });
          }
        } 
        else if(next_tag == 10522) {
          if(type == 2155) {
            location_config = parseItemLocation(parser);
          }
          else {
            parser.skipCurrentTag();
          }
        } 
        else if(next_tag == 10248) {
          // An option group is a label plus the block list read by parseFieldItem, stored in the
          // order [list, label].
          String option_group_label = parser.findAttributeValueString(2091);
          javaNet.util.Vector option_group_list = parseFieldItem(parser);
          options.addElement(new Object[] { option_group_list, option_group_label });
        }
        else if(next_tag == 10256) {
          // Image, text and rating children become assets, grouped by their inline markers just as
          // in an image/text container.
          Object[] image = parseImage(parser, null, false, !parser.isEmptyElementTag());
          if(image != null) {
            addElementToBlocks(assets, image, image[11]);
          }
        }
        else if(next_tag == 10262) {
          Object[] text = parseText(parser, null, true);
          if(text != null) {
            addElementToBlocks(assets, text, text[7]);
          }
        }
        else if(next_tag == 10281) {
          Object[] rate = parseRating(parser, null);
          if(rate != null) {
            addElementToBlocks(assets, rate, rate[5]);
          }
        }
        else {
          parser.skipCurrentTag();
        }
      }
      else {
        if(event_type == 3) {
          if(parser.getName() == 10293) {
            break;
          }
        }
      }
    }

    // Slot 6 prefers the assets over the default value whenever assets is non-empty.
    Object[] field = new Object[] {
      new Integer(13),
      null,
      null,
      new Integer(type),
      name,
      null,
      com.yahoo.go.util.Util.isEmpty(assets) ? (Object) default_value : (Object) assets,
      null,
      null,
      is_required_field
    };
    
    // Options are collected for every type, but only type 2109 stores them, and it returns null
    // when there are none.
    if(type == 2111 || type == 2130) {
      field[8] = image_src_name;
    }
    else if(type == 2109) {
      if(com.yahoo.go.util.Util.isEmpty(options)) {
        return null;
      }
      
      field[7] = options;
      field[8] = image_src_name;
    }
    else if(type == 2155) {
      field[8] = location_config;
    }
    else {
      // In the general branch a missing image name becomes "". The selection attribute counts as
      // selected only when it equals "1".
      field[8] = com.yahoo.go.util.Util.isEmpty(image_src_name) ? "" : image_src_name;
      field[5] = com.yahoo.go.util.Util.isEqual(selection, "1") ? javaNet.lang.Boolean.TRUE : javaNet.lang.Boolean.FALSE;
    }
    return field;
  }
                
  /// <summary>
  /// Reads the children of an option group until end tag 10248 and returns them as a block list,
  /// with inline elements merged by addElementToBlocks.
  /// </summary>
  private javaNet.util.Vector parseFieldItem(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    javaNet.util.Vector option_group_list = new javaNet.util.Vector(5, 5);
    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();
        if(next_tag == 10256) {
          Object[] image = parseImage(parser, null, false, !parser.isEmptyElementTag());
          if(image != null) {
            addElementToBlocks(option_group_list, image, image[11]);
          }
        }
        else if(next_tag == 10262) {
          Object[] text = parseText(parser, null, true);
          if(text != null) {
            addElementToBlocks(option_group_list, text, text[7]);
          }
        }
        else if(next_tag == 10281) {
          Object[] rate = parseRating(parser, null);
          if(rate != null) {
            addElementToBlocks(option_group_list, rate, rate[5]);
          }
        }
        else {
          parser.skipCurrentTag();
        }
      }      
      else {
        if(event_type == 3) {
          if(parser.getName() == 10248) {
            break;
          }
        }
      }
    }
    option_group_list.trimToSize();
    return option_group_list;
  }

  /// <summary>
  /// Reads a table into a 7-slot record: kind CONTENT_ELEMENT_TABLE, two nulls, source name, column
  /// array, row array and the attribute string. Empty tables still produce a record, with
  /// zero-length arrays.
  /// </summary>
  private Object[] parseTable(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    String src_name = parser.findAttributeValueString(2116);
    String attributes = parser.findAttributeValueString(2093);
    javaNet.util.Vector table_rows = new javaNet.util.Vector(30, 10);
    javaNet.util.Vector table_columns = new javaNet.util.Vector(10, 10);
    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }

      if(event_type == 2) {
        int next_tag = parser.getName();
        if(next_tag == 10536) {
          Object[] column_info = parseColumn(parser);
          if(column_info != null) {
            table_columns.addElement(column_info);
          }
        }
        else if(next_tag == 10538) {
          // The check happens before each row is added, so rows are parsed while the count is at
          // most 30. The 31st row is kept, and every row after it is skipped.
          if(table_rows.size() > 30) {
            parser.skipCurrentTag();
          }
          else {
            Object[] row = parseRow(parser);
            if(row != null) {
              table_rows.addElement(row);
            }
          }
        }
        else if(next_tag != 10535 && next_tag != 10537) {
          // Tags 10535 and 10537 are neither parsed nor skipped, so their children (columns and
          // rows) reach this loop directly.
          parser.skipCurrentTag();
        }
      }
      else {
        if(event_type == 3) {
          if(parser.getName() == 10534) {
            break;
          }
        }
      }
    }
    
    // The Vectors are copied into plain arrays of exactly their size.
    Object[] columns = new object[table_columns.size()];
    table_columns.CopyTo((System.Array) columns);

    Object[] rows = new Object[table_rows.size()];
    table_rows.CopyTo((System.Array) rows);
    
    return new object[] {
      new javaNet.lang.Integer(CONTENT_ELEMENT_TABLE),
      null,
      null,
      src_name,
      columns,
      rows,
      attributes
    };
  }
  
  /// <summary>
  /// Reads a column header into a 5-slot array: header text, selection flag, alignment, emphasis
  /// flag and hidden flag. Each flag is Boolean.TRUE when its attribute equals 2059 and null
  /// otherwise.
  /// </summary>
  private Object[] parseColumn(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {                          
    int column_align = parser.findAttributeValue(2067);
    int column_emphasis = parser.findAttributeValue(2118);
    int is_hidden_column = parser.findAttributeValue(2117);
    int is_selection_column = parser.findAttributeValue(2114);
    
    String text = null;
    
    // An absent alignment (-1) defaults to 2061; any other value is stored unchanged.
    if(column_align == -1) {
      column_align = 2061;
    }
    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();
        if(next_tag == 10282) {
          text = parser.nextText();
        }
        else {
          parser.skipCurrentTag();
        }
      }
      else {
        if(event_type == 3) {
          if(parser.getName() == 10536) {
            break;
          }
        }
      }
    }

    return new object[] {
      text,
      (is_selection_column == 2059) ? javaNet.lang.Boolean.TRUE : null,
      new Integer(column_align),
      (column_emphasis == 2059) ? javaNet.lang.Boolean.TRUE : null,
      (is_hidden_column == 2059) ? javaNet.lang.Boolean.TRUE : null
    };
  }                                                       

  /// <summary>
  /// Reads a table row into a 4-slot array: the header cell, an array of text cells, the row link,
  /// and a flag that is TRUE when attribute 2118 equals 2059.
  /// </summary>
  private Object[] parseRow(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  {
    int row_type = parser.findAttributeValue(2118);
    
    Object[] row_header = null;
    Object[] row_link = null;

    javaNet.util.Vector row_images = new javaNet.util.Vector(10, 10);

    while(true) {
      int event_type = parser.next();
      if(event_type == 1) {
        throw new System.SystemException("SearchManager: invalid payload - unexpected END_DOCUMENT");
      }
      if(event_type == 2) {
        int next_tag = parser.getName();
        // Each header child replaces the previous one, so only the last non-null header text is
        // kept.
        if(next_tag == 10282) {
          int is_header = parser.findAttributeValue(2118);
          String string_value = parser.nextText();
          if(string_value != null) {
            row_header = new Object[] {
                null,
                string_value,
                (is_header == 2059) ? javaNet.lang.Boolean.TRUE : null
                };
          }
        }
        else if(next_tag == 10277) {
          // Links and map links share one slot, so the last link in the row wins.
          row_link = parseLink(parser, null);
        }
        else if(next_tag == 10508) {
          row_link = parseMapAsLink(parser);
        }
        else if(next_tag == 10262) {
          int is_header = parser.findAttributeValue(2118);
          String text = parser.nextText();
          if(text != null) {
            // Text cells use the same 3-slot layout as the header (null, text, header flag) and
            // keep document order.
            row_images.addElement(new Object[] {
                null,
                text,
                (is_header == 2059) ? javaNet.lang.Boolean.TRUE : null
                });
          }
        }
        else {
          parser.skipCurrentTag();
        }
      }
      else {
        if(event_type == 3) {
          if(parser.getName() == 10538) {
            break;
          }
        }
      }
    }
    
    Object[] images = new Object[row_images.size()];
    row_images.CopyTo((System.Array) images);

    return new object[] {
      row_header,
      images,
      row_link,
      (row_type == 2059) ? javaNet.lang.Boolean.TRUE : null
    };
  }

  /// <summary>
  /// Reads a module into a 6-slot record: Integer 11, module name, null, variant, variable name and
  /// the elements Vector. parseElements fills module_elements and its return value is not used; an
  /// empty module yields null.
  /// </summary>
  private Object[] parseModule(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser,
      Object[] presentation)
  {
    String module_name = parser.findAttributeValueString(2049);
    String variant_name = parser.findAttributeValueString(2048);
    String variable_name = parser.findAttributeValueString(2076);
    javaNet.util.Vector module_elements = new javaNet.util.Vector(10, 10);

    parseElements(
        parser,
        module_elements,
        null,
        presentation);

    module_elements.trimToSize();
    if(!com.yahoo.go.util.Util.isEmpty(module_elements)) {
      return new Object[] {
        new Integer(11),
        module_name,
        null,
        variant_name,
        variable_name,
        module_elements
      };
    }

    return null;
  }

  private Object[] parseAds(
      com.yahoo.go.j2me.wbxml.WbxmlParser parser)
  { 
    String scid = parser.findAttributeValueString(2098);
    string position = parser.findAttributeValueString(2048);
    string k = parser.findAttributeValueString(2097);
    string src = parser.findAttributeValueString(2049);
    
    javaNet.lang.Integer count = null;
    // The count is parsed first, and any exception, not only a format error, makes the whole ad
    // element null.
    try {
      count = javaNet.lang.Integer.valueOf(parser.findAttributeValueString(2054));
    }
    catch (System.Exception e) {
      return null;
    }
    
    // An ad needs a non-empty attribute 2098; without it null is returned even when the count
    // parsed.
    if(com.yahoo.go.util.Util.isEmpty(scid)) {
      return null;
    }
        
    return new object[] {
      new javaNet.lang.Integer(15),
      null,
      null,
      scid,
      position,
      k,
      src,
      count
    };
  }
}
}
