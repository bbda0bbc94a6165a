/*
 * Turns positional content records (object arrays read by fixed slot index) into controls in a
 * Layout and commands in a command vector, and opens the map view for map records. Form-field
 * rendering records each control with its source record in the shared m_currentFormFields vector.
 * Options records in direction 3 are stored in m_switcherObjects, and renderContentTypeSwitcherRef
 * later looks them up by id, so an options record must be rendered before any switcher reference
 * that names it. Pagination rows are registered by anchor in m_currentAnchorElements.
 * renderContentTypeMap attaches the whole record to a button with ACTION_OPEN_MAP, and
 * actionOpenMap later repacks that record into new panel state data.
 */
using System;
using System.Collections;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
    public partial class SearchPanel2: PanelController, IKeyListener, ITicketListener, ILineEditControlObserver
    {
        /// <summary>
        /// Renders one form-field record and uses these slots of data: [3] widget type, [4] client
        /// id, [5] last checked value, [6] label source, [7] options vector and [8] value. It
        /// builds at most one control per call. If a control is built, it is recorded with its
        /// record in m_currentFormFields. Unknown widget types produce no control and record
        /// nothing.
        /// </summary>
        private void renderContentTypeField(Layout l,javaNet.util.Vector c,object[] data,javaNet.util.Vector itemReference) {
            int widgetType = ((javaNet.lang.Integer)data[3]).intValue();
            string clientId = (string)data[4];
            object labelData = data[6];
            object valueData = data[8];
            object lastValueData = data[5];
            javaNet.util.Vector optionsData = (javaNet.util.Vector)data[7];

            // If we're coming back from a search page, the previous search parameters
            // are stored in the state data. In this case use their values instead.

            object[] stateData = (object[])PanelController.smGetStateData();
            // Slot 3 of the panel state is read as a Hashtable keyed by client id. It may be null,
            // and the next check handles that, but the state array itself must exist.
            javaNet.util.Hashtable previousSearchData = (javaNet.util.Hashtable)stateData[3];

            // For types 2108 and 2110 the saved entry replaces lastValueData rather than
            // valueData. For those types valueData becomes the button's user data, while
            // lastValueData decides whether the button starts checked.
            if (previousSearchData != null && previousSearchData.containsKey(clientId)) {
                if (widgetType == 2108 || widgetType == 2110) {
                    lastValueData = previousSearchData.get(clientId);
                }
                else {
                    valueData = previousSearchData.get(clientId);
                }
            }

            // Built before the type branches because the toggle branches reuse its text
            // (m_UserData) as their caption. The result may be null.
            FTIControl label = buildComponentFromBlocksOrLabel(labelData,false,false);
            Component formElement = null;

            // Simple case: Build the text input controls (single line and secret).

            if (widgetType == 2111)
            {
                string newValue = (string)valueData;

                // A null or empty value becomes "", so the edit control always starts from a real
                // string.
                if (Util.isEmpty(newValue)) {
                    newValue = "";
                }

                // Command id 13 is converted by id2cmd, and its handling is routed to this panel.
                formElement = new LineEditControl(STATEFLAG_HIDE_MENU_GLOBAL,newValue,LineEditControl.INPUT_STANDARD|LineEditControl.INPUT_NUMBERS);
                ((LineEditControl)formElement).setCommandHandling(id2cmd(new int[] {13}),this);
            }
            else if (widgetType == 2135) {
                string newValue = (string)valueData;

                if (Util.isEmpty(newValue)) {
                    newValue = "";
                }

                // Identical to the 2111 branch except that INPUT_SECRET replaces INPUT_STANDARD.
                formElement = new LineEditControl(STATEFLAG_HIDE_MENU_GLOBAL,newValue,LineEditControl.INPUT_SECRET|LineEditControl.INPUT_NUMBERS);
                ((LineEditControl)formElement).setCommandHandling(id2cmd(new int[] {13}),this);
            }
            else

            // Checkbox and radio buttons are slightly more involved, we need to build the text
            // label first, then build the toggle button with the label that we've previously built.

            if (widgetType == 2108) {
                // Without a label no button is created, formElement stays null, and the field is
                // neither recorded nor shown.
                if (label != null) {
                    // The caption is a single space followed by the trimmed label text. For
                    // example, a label "  Open now " gives the caption " Open now". m_UserData
                    // must hold a string here.
                    javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer((javaNet.lang.String)" ").append(((string)label.m_UserData).Trim());
                    formElement = new ButtonControl(sb.ToString(),2);
                    formElement.m_UserData = valueData;

                    // Only a Boolean TRUE checks the button. A null or FALSE value leaves it
                    // unchecked.
                    if (javaNet.lang.Boolean.TRUE.Equals(lastValueData)) {
                        ((ButtonControl)formElement).setCheck(true);
                    }
                }

                // Label is null here, this will prevent us from building another label.

                label = null;
            }
            else if (widgetType == 2110) {
                if (label != null) {
                    javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer((javaNet.lang.String)" ").append(((string)label.m_UserData).Trim());
                    // Same as the 2108 branch, but the button is created with style 2050 instead
                    // of 2.
                    formElement = new ButtonControl(sb.ToString(),2050);
                    formElement.m_UserData = valueData;

                    if (javaNet.lang.Boolean.TRUE.Equals(lastValueData)) {
                        ((ButtonControl)formElement).setCheck(true);
                    }
                }

                // Label is null here, this will prevent us from building another label.

                label = null;
            }
            else

            // Option menus are built from options/item containers pair. Just make sure
            // that we select the current option that we've received.

            if (widgetType == 2109) {
                FTIControl selectedOption = null;

                // Each option is an array holding [0] its label source and [1] its value. Slots
                // are filled by index, so the array keeps the vector's order even though the loop
                // runs backwards.
                FTIControl[] optionComponents = new FTIControl[optionsData.size()];

                // The loop runs from size-1 down to 0. When several options equal valueData, the
                // lowest index wins because it is visited last.
                for (int i = optionsData.size(); --i>=0;) {
                    object[] option = ((object[])optionsData.elementAt(i));

                    FTIControl label2 = buildComponentFromBlocksOrLabel(option[0],true,false);
                    // The option's value is stored as the attribute of its label control, so the
                    // chosen value can be read back from the selected item.
                    label2.setAttribute(option[1]);

                    optionComponents[i] = label2;

                    if (Util.isEqual(option[1],valueData)) {
                        selectedOption = label2;
                    }
                }

                // Last ditch attempt to pick an option in case the requested option
                // doesn't exist, just pick the first one.

                if (selectedOption == null && !Util.isEmpty((object[])optionComponents)) {
                    // With an empty options vector selectedOption stays null, and the dropdown is
                    // built with no items.
                    selectedOption = optionComponents[0];
                }

                formElement = new DropDownControl2(selectedOption,optionComponents);
                ((DropDownControl2)formElement).setCurrentSelectedItem(selectedOption);
            }
            else

            // Special text area

            if (widgetType == 2145) {
                string newValue = (string)valueData;

                if (Util.isEmpty(newValue)) {
                    // An empty value shows a placeholder made from localized string 1445 between
                    // newlines. m_UserData below keeps the original value, which may be null, so
                    // the placeholder is never taken for entered text.
                    newValue = "\n"+Str.t[1445]+"\n\n";
                }

                // This is a plain text control that opens an editor through
                // ACTION_FORM_EDIT_TEXTAREA; it is not an edit control itself.
                formElement = new FTIControl(newValue,null,0,ResolutionSkinData.general_switcher_fill_color,1);
                formElement.setActionId(ACTION_FORM_EDIT_TEXTAREA);
                formElement.m_UserData = valueData;
            }
            else

            // Submit button
            if (widgetType == 2130) {
                // we don't show a submit button unless value is not blank.

                if (!Util.isEmpty((string)valueData)) {
                    // The non-blank value doubles as the button caption.
                    formElement = new ButtonControl((string)valueData,TICKET_ADD_TO_WATCHLIST);
                    formElement.setActionId(ACTION_SUBMIT_FORM);
                    // m_currentFormFields is passed by reference, not copied. Fields recorded
                    // after this button therefore also reach the submit action.
                    formElement.setAttribute(new object[] {m_currentForm,m_currentFormFields,itemReference});
                }
            }
            else

            // A spacer.

            if (widgetType == 2140) {
                formElement = new SpacerControl();
                // Keeping the value as user data lets it travel with the other recorded fields
                // even though the spacer is never laid out.
                formElement.m_UserData = valueData;
            }
            else

            // A button that change the address (empty search form)

            if (widgetType == 2155) {
                // Here valueData is a location array. An invalid location yields no address, so
                // the placeholder below is shown instead.
                object[] loc = (object[])valueData;
                string newValue = "";

                if (Util.isLocationValid(loc,false)) {
                    newValue = Util.getAddressFromLoc(loc,281);
                }

                if (Util.isEmpty(newValue)) {
                    newValue = "\n"+Str.t[1445]+"\n\n";
                }

                formElement = new FTIControl(newValue,null,-1,-1,1);
                formElement.setActionId(ACTION_FORM_CHANGE_LOCATION);
                formElement.m_UserData = valueData;
                // The attribute is the live m_currentFormFields vector, which gives the
                // change-location action access to every field recorded for this form.
                formElement.setAttribute(m_currentFormFields);
            }

            // After we've built the formElement we put it on the current formElement vector
            // so that we can update its value should we have to change address.

            if (formElement != null) {
                // Each entry pairs the raw record with its control, so a later pass can map a
                // control back to its client id and widget type.
                m_currentFormFields.addElement(new object[] {data,formElement});

                // A spacer is only recorded, it is not added to the layout.

                if (widgetType != 2140)
                {
                    // If the previous control is a checkbox, put a small spacer
                    // in front of the checkbox or radio button.

                    if (widgetType == 2108 || widgetType == 2110) {
                        // For example, two checkboxes in a row become checkbox, spacer, checkbox.
                        // A checkbox that follows a text field gets no spacer, and neither does
                        // one placed first in an empty layout.
                        if (l.size() > 0) {
                            Component c2 = l.elementAt(l.size()-1);

                            if (c2 is ButtonControl) {
                                if (((ButtonControl)c2).isCheckbox()) {
                                    l.addChild(new SpacerControl(1,1));
                                }
                            }
                        }
                    }

                    // The toggle branches clear label, so a checkbox or radio button adds only
                    // itself. Other types add their label followed by their control.
                    if (label != null) {
                        l.addChild(label);
                    }
                    l.addChild(formElement);
                }
            }
        }

        /// <summary>
        /// Renders an options record using [3] as the direction and [5] as an array of option
        /// arrays. Direction 2 adds each command straight to c. Direction 1 groups them under one
        /// CommandEx titled with string 733. Direction 3 builds nothing and only stores the record
        /// for switcher references. Any other direction is ignored.
        /// </summary>
        private void renderContentTypeOptions(Layout l,javaNet.util.Vector c,object[] data,javaNet.util.Vector itemReference) {
            int options_direction = ((javaNet.lang.Integer)data[3]).intValue();
            object[] options = (object[])data[5];

            // if no options, then reject.
            if (Util.isEmpty(options)) {
                return;
            }

            if (options_direction == 2) {
                // Get the Back command separately from the rest of the commands.

                for (int i = 0; i<options.Length; i++) {
                    object[] o = (object[])options[i];
                    // buildCommand can return null, and such options are skipped.
                    Command cmd = buildCommand(o,itemReference);

                    if (cmd != null) {
                        // A command of type 0 is kept as m_backCmd instead of joining c. If
                        // several have type 0, the last one wins.
                        if (cmd.getCommandType() == 0) {
                            m_backCmd = cmd;
                        }
                        else {
                            c.addElement(cmd);
                        }
                    }
                }
            }
            else if (options_direction == 1) {
                javaNet.util.Vector cv = new javaNet.util.Vector(5,5);

                for (int i = 0; i<options.Length; i++)  {
                    object[] o = (object[])options[i];
                    Command cmd = buildCommand(o,itemReference);

                    if (cmd != null) {
                        cv.addElement(cmd);
                    }
                }

                // If every option fails to build, no submenu is added at all.
                if (!Util.isEmpty(cv)) {
                    Command[] cmds = new Command[cv.size()];
                    cv.CopyTo(cmds);
                    c.addElement(new CommandEx(Str.t[733],cmds,4,0,-1));
                }
            }
            else if (options_direction == 3) {
                // simply store this ref in memory.

                if (m_switcherObjects == null) {
                    m_switcherObjects = new javaNet.util.Hashtable();
                }

                // Keyed by data[1]. A later record with the same id replaces the earlier one, so a
                // switcher reference sees only the most recent.
                m_switcherObjects.put(data[1],data);
            }
        }

        /// <summary>
        /// Adds data[7] ad items, each taken from the AdManager instance for this panel's widget
        /// id. The other slots read here do not affect the output.
        /// </summary>
        private void renderContentTypeAds(Layout l,javaNet.util.Vector c,object[] data) {
            javaNet.lang.Integer numItems = (javaNet.lang.Integer)data[7];
            string max = (string)data[5];
            string spot = (string)data[6];
            string src = (string)data[3];
            string display = (string)data[4];

            int len = numItems.intValue();

            // The post-decrement loop runs exactly len times for a positive count, and not at all
            // for zero or a negative count.
            while (len-->0) {
                l.addChild(AdManager.getInstance().getAdItem(getWidgetId()));
            }
        }

        /// <summary>
        /// Uses data[3] as the image source, [4] as the alt text and [5] as an optional action. The
        /// image is sized to the advertisement dimensions reported by SearchManager2.
        /// </summary>
        private void renderContentTypeBannerAds(Layout l,javaNet.util.Vector c,object[] data,javaNet.util.Vector itemReference) {
            object[] src = (object[])data[3];
            object[] action = (object[])data[5];
            string altText = (string)data[4];

            ImageHolder h = buildImageHolder(src,SearchManager2.getAdvertisementImageWidth(),SearchManager2.getAdvertisementImageHeight(),null,true,false,false);
            h.setNotAvailableTypeAltText(altText);

            // The banner always gets flags 32776. Bit 1 is added only when there is no action.
            // When an action exists, the banner instead gets action id 4 with the action and item
            // reference, which is the same wiring the pagination links use.
            int flags = 32776;

            if (action == null) {
                flags |= 1;
            }

            IconControl banner = new IconControl(h,flags);

            if (action != null) {
                banner.setActionId(4);
                banner.setAttribute(new object[] {action,itemReference});
            }

            l.addChild(banner);
        }

        private void renderContentTypeHorizontalRule(Layout l,javaNet.util.Vector c,object[] data) {
            string type = (string)data[3];

            // "dotted" gives a default spacer, "none" gives an invisible spacer, and any other
            // type, including null, gives a 1x1 spacer.
            if (Util.isEqual(type,"dotted")) {
                l.addChild(new SpacerControl());
            }
            else if (Util.isEqual(type,"none")) {
                l.addChild(new SpacerControl().setVisibility(false));
            }
            else {
                l.addChild(new SpacerControl(1,1));
            }
        }

        /// <summary>
        /// Renders a reference to a switcher record stored earlier by renderContentTypeOptions,
        /// using data[3] as the display mode and [4] as the id. The stored record supplies [4] its
        /// label and [5] its options. Each option supplies [5] a header, [6] a selected flag and
        /// [7] label blocks. An unknown id or an empty store renders nothing.
        /// </summary>
        private void renderContentTypeSwitcherRef(Layout l,javaNet.util.Vector c,object[] data,javaNet.util.Vector itemReference) {
            if (m_switcherObjects == null) {
                return;
            }

            string display = (string)data[3];
            string refId = (string)data[4];

            object[] switcherObject = (object[])m_switcherObjects.get(refId);

            if (switcherObject == null) {
                return;
            }

            string label = (string)switcherObject[4];
            object[] options = (object[])switcherObject[5];

            if (Util.isEqual("header",display)) {
                string hLabel = null;

                for (int i = 0; i<options.Length; i++) {
                    object[] opt = (object[])options[i];

                    // Only options flagged Boolean TRUE are read. When several are flagged, a
                    // later one can overwrite the name found for an earlier one.
                    if (Util.isEqual(javaNet.lang.Boolean.TRUE,opt[6])) {
                        object[] header = (object[])opt[5];
                        javaNet.util.Vector lblCb = (javaNet.util.Vector)opt[7];

                        FTIControl h = buildComponentFromBlocksOrLabel(lblCb,false,false);

                        if (h != null) {
                            hLabel = (string)h.m_UserData;
                        }

                        // The "label" key in header[6] is used only when the block label produced
                        // no text.
                        if (header != null && Util.isEmpty(hLabel)) {
                            javaNet.util.Vector lblpd = (javaNet.util.Vector)header[6];
                            hLabel = SearchManager2.getValueForKey("label",lblpd);
                        }
                    }
                }

                // If no selected option yields a name, header mode adds nothing. Otherwise the
                // text is the trimmed switcher label, then " {CT:16}", then the name. For example,
                // "Sort" and "Distance" give "Sort {CT:16}Distance".
                if (!Util.isEmpty(hLabel)) {
                    javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer((javaNet.lang.String)label.Trim()).append(" {CT:16}").append(hLabel);
                    FTIControl headerCtrl = new FTIControl(sb.ToString(),null,10,-1,69889);
                    headerCtrl.setHorizontalAlignment(2);
                    headerCtrl.setActionId(ACTION_SWITCHER_HEADER);
                    headerCtrl.setAttribute(new object[] {switcherObject,itemReference});

                    int[] gradientSt = SearchManager2.getColorGradientFromString("fade_in");

                    if (gradientSt != null) {
                        headerCtrl.setGradientColors(gradientSt[0],gradientSt[1]);
                    }

                    l.addChild(headerCtrl);
                    return;
                }
            }
            else if (Util.isEqual("short",display)) {
                // Short mode lists every option, separated by " - ". The selected option is
                // wrapped in {CT:16} and {CT:10}, and every other option is wrapped in {A:i} and
                // {A0}, where i is its index in options.
                javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();

                for (int i = 0; i<options.Length; i++) {
                    object[] opt = (object[])options[i];
                    object[] header = (object[])opt[5];
                    javaNet.util.Vector lblCb = (javaNet.util.Vector)opt[7];

                    FTIControl h = buildComponentFromBlocksOrLabel(lblCb,false,false);

                    if (h != null) {
                        // label is reassigned for each option. When
                        // buildComponentFromBlocksOrLabel returns null and there is no header, the
                        // previous option's text, or for the first option the switcher label, is
                        // reused.
                        label = (string)h.m_UserData;
                    }

                    if (header != null && Util.isEmpty(label)) {
                        javaNet.util.Vector lblpd = (javaNet.util.Vector)header[6];
                        label = SearchManager2.getValueForKey("label",lblpd);
                    }

                    if (Util.isEqual(javaNet.lang.Boolean.TRUE,opt[6])) {
                        sb.append("{CT:16}").append(label).append("{CT:10} - ");
                    }
                    else {
                        sb.append("{A:").append(i).append('}').append(label).append("{A0} - ");
                    }
                }

                // Removes the trailing " - ", which is three characters. With no options the
                // buffer stays empty and nothing is removed.
                if (sb.Length>3) {
                    sb.setLength(sb.Length-3);
                }

                FTIControl headerCtrl = new FTIControl(sb.ToString(),null,10,-1,69889);

                headerCtrl.setLinkColors(-1,-1,-1,-1,0,0);

                headerCtrl.setHorizontalAlignment(2);
                headerCtrl.setActionId(ACTION_SWITCHER_HEADER_SHORT);
                headerCtrl.setAttribute(new object[] {switcherObject,itemReference});

                int[] gradientSt = SearchManager2.getColorGradientFromString("fade_in");

                if (gradientSt != null) {
                    headerCtrl.setGradientColors(gradientSt[0],gradientSt[1]);
                }

                l.addChild(headerCtrl);
            }
        }

        /// <summary>
        /// Builds a pagination row from data[5] (current), [4] (next) and [3] (previous). Each slot
        /// is either a plain string, shown as inert text, or a link array. In a link array, [6]
        /// holds key/value pairs including "label", and for next and previous [5] optionally
        /// replaces the default triangle icon.
        /// </summary>
        private void renderContentTypePaginate(Layout l,javaNet.util.Vector c,object[] data,javaNet.util.Vector itemReference) {
            object lbl1 = data[5];
            object lbl2 = data[4];
            object lbl3 = data[3];

            string label = null;
            string label2 = null;
            string label3 = null;

            object[] l1 = null;
            object[] l2 = null;
            object[] l3 = null;

            object right_triangle = "yicon://symbols/right_triangle";
            object left_triangle = "yicon://symbols/left_triangle";

            // The current entry reads no icon override. It only contributes its label and its
            // link.
            if (lbl1 is string) {
                label = (string)lbl1;
            }
            else if (lbl1 is object[]) {
                javaNet.util.Vector lblpd = (javaNet.util.Vector)(((object[])lbl1)[6]);
                label = SearchManager2.getValueForKey("label",lblpd);
                l1 = (object[])lbl1;
            }

            if (lbl2 is string) {
                label2 = (string)lbl2;
            }
            else if (lbl2 is object[]) {
                l2 = (object[])lbl2;
                javaNet.util.Vector lblpd2 = (javaNet.util.Vector)l2[6];
                label2 = SearchManager2.getValueForKey("label",lblpd2);

                if (l2[5] != null) {
                    right_triangle = l2[5];
                }
            }

            if (lbl3 is string) {
                label3 = (string)lbl3;
            }
            else if (lbl3 is object[]) {
                l3 = (object[])lbl3;
                javaNet.util.Vector lblpd3 = (javaNet.util.Vector)l3[6];
                label3 = SearchManager2.getValueForKey("label",lblpd3);

                if (l3[5] != null) {
                    left_triangle = l3[5];
                }
            }

            FTIControl prv = null;
            FTIControl nxt = null;
            FTIControl cff = null;

            // Both icons are built once and shared by all three controls through attachment. The
            // previous text uses {I:0} and the next text uses {I:1}, matching the left and right
            // positions in attachment.
            ImageHolder left = buildImageHolder(left_triangle,ResolutionSkinData.Width_SISQ,ResolutionSkinData.Height_SISQ,null,true,false,false);
            ImageHolder right = buildImageHolder(right_triangle,ResolutionSkinData.Width_SISQ,ResolutionSkinData.Height_SISQ,null,true,false,false);

            object[] attachment = new object[] {left,right};


            // Counts the columns: one for current plus one each for previous and next. With all
            // three present it reaches 3, and it is reset below to serve as the column index.
            int rangeSt = 0;

            if (label3 != null) {
                javaNet.lang.StringBuffer prvSb = new javaNet.lang.StringBuffer();
                int prvFlags = 65792;

                // A plain-string entry gets STATEFLAG_HIDE_ONESEARCH and {CT:3}. A link entry gets
                // bit 1 and {CT:10}, and below it gets action id 4 with the link and item
                // reference. The next and current blocks follow the same rule.
                if (l3 == null) {
                    prvFlags |= STATEFLAG_HIDE_ONESEARCH;
                    prvSb.append("{CT:3}");
                }
                else {
                    prvFlags |= 1;
                    prvSb.append("{CT:10}");
                }

                prvSb.append("{I:0} ").append(label3);

                prv = new FTIControl(prvSb.ToString(),attachment,10,-1,prvFlags);
                prv.setVerticalAlignment(3);
                prv.setMargins(0,0,0,0);

                if (l3 != null) {
                    prv.setActionId(4);
                    prv.setAttribute(new object[] {l3,itemReference});
                }

                rangeSt++;
            }

            if (label2 != null) {
                javaNet.lang.StringBuffer nxtSb = new javaNet.lang.StringBuffer();
                int nxtFlags = 65792;

                if (l2 == null) {
                    nxtFlags |= STATEFLAG_HIDE_ONESEARCH;
                    nxtSb.append("{CT:3}");
                }
                else {
                    nxtFlags |= 1;
                    nxtSb.append("{CT:10}");
                }

                nxtSb.append(label2).append(" {I:1}");

                nxt = new FTIControl(nxtSb.ToString(),attachment,10,-1,nxtFlags);
                nxt.setVerticalAlignment(3);
                nxt.setMargins(0,0,0,0);

                if (l2 != null) {
                    nxt.setActionId(4);
                    nxt.setAttribute(new object[] {l2,itemReference});
                }

                rangeSt++;
            }

            int ctflags;
            javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
            ctflags = 65792;

            if (l1 == null) {
                ctflags |= STATEFLAG_HIDE_ONESEARCH;
                sb.append("{CT:3}");
            }
            else {
                ctflags |= 1;
                sb.append("{CT:10}");
            }

            if (label != null) {
                sb.append(label);
            }

            cff = new FTIControl(sb.ToString(),attachment,10,-1,ctflags);
            cff.setVerticalAlignment(3);
            cff.setMargins(0,0,0,0);

            if (l1 != null) {
                cff.setActionId(4);
                cff.setAttribute(new object[] {l1,itemReference});
            }

            rangeSt++;

            ColumnCtrl searchPaginate = new ColumnCtrl(rangeSt,-1,0,2);

            rangeSt = 0;
            // Column order is always current, then previous, then next, whatever order the record
            // lists them in. Current uses 264/-1 and the others use 272/-2.
            searchPaginate.setColumn(rangeSt++,cff,264,-1);

            if (prv != null) {
                searchPaginate.setColumn(rangeSt++,prv,272,-2);
            }

            if (nxt != null) {
                searchPaginate.setColumn(rangeSt++,nxt,272,-2);
            }

            l.addChild(searchPaginate);
            l.addChild(new SpacerControl());

            // Anchor targetting here.

            string anchorTarget = (string)data[1];

            // data[1] names the anchor that this row answers to. A repeated anchor overwrites the
            // earlier row.
            if (anchorTarget != null) {
                if (m_currentAnchorElements == null) {
                    m_currentAnchorElements = new javaNet.util.Hashtable();
                }

                m_currentAnchorElements.put(anchorTarget,searchPaginate);
            }
        }

        /// <summary>
        /// Chooses one map button. A valid location in data[8] or [9] gives the "car" button with
        /// string 1297. Otherwise the "location" button with string 1210 is used, but only if there
        /// is something to show.
        /// </summary>
        private void renderContentTypeMap(Layout l,javaNet.util.Vector c,object[] data) {
            object[] oneSearch = (object[])data[8];
            object[] listing = (object[])data[9];

            if (!Util.isLocationValid(oneSearch,true)) {
                oneSearch = null;
            }

            if (!Util.isLocationValid(listing,true)) {
                listing = null;
            }

            Component act;

            if (oneSearch != null || listing != null) {
                act = renderActionButton(l,null,null,Str.t[1297],null,"yicon://action/car",null,false,c);
                // renderActionButton can return null, in which case no action is attached.
                if (act != null) {
                    act.setActionId(ACTION_OPEN_MAP);
                    // The whole record is the attribute, so actionOpenMap receives the same slots.
                    act.setAttribute(data);
                }
            }
            else {
                object[] loc = (object[])data[6];
                object[] listingData = (object[])data[10];
                if (listingData != null) {
                    // For example, listing data whose [3] is empty plus an invalid data[6] gives
                    // no button. If [3] has listings, the button appears even when the location is
                    // invalid.
                    if (Util.isEmpty((object[])listingData[3]) && !Util.isLocationValid(loc,true)) {
                        return;
                    }
                }
                else if (!Util.isLocationValid(loc,true)) {
                    return;
                }

                act = renderActionButton(l,null,null,Str.t[1210],null,"yicon://action/location",null,false,c);
                if (act != null) {
                    act.setActionId(ACTION_OPEN_MAP);
                    act.setAttribute(data);
                }
            }
        }

        /// <summary>
        /// Repeats the validity tests from renderContentTypeMap, so the branch taken matches the
        /// button that was shown.
        /// </summary>
        private void actionOpenMap(object[] data) {
            object[] oneSearch = (object[])data[8];
            object[] listing = (object[])data[9];

            if (!Util.isLocationValid(oneSearch,true)) {
                oneSearch = null;
            }
            if (!Util.isLocationValid(listing,true)) {
                listing = null;
            }

            if (oneSearch != null || listing != null) {
                // Five-slot state data holding [0] the one-search location and [1] the listing
                // location. The remaining slots stay null.
                object[] replacementData = new object[5];

                replacementData[0] = oneSearch;
                replacementData[1] = listing;

                // Resources in group 2 are released through the manager before the new state is
                // pushed.
                m_manager.freeResources(2);
                PanelController.smPushState(PanelController.smCreateUSI("rallalin-local",1,0),-1,replacementData);
            }
            else {
                object[] listingData = (object[])data[10];
                // rowsFirst stays null when there is no listing data or its [3] is empty.
                object[] associated_listings = listingData==null ? null : (object[])listingData[3];
                object[] rowsFirst = null;
                if (!Util.isEmpty(associated_listings)) {
                    rowsFirst = new object[associated_listings.Length];
                    // Each associated listing supplies [3] a value, [4] a name and [5] an id, and
                    // becomes a 17-slot row with [0] set to {name, id}. A string value goes to
                    // slot 5, and an array value becomes a compound control in slot 16. Any other
                    // value leaves both slots null.
                    for (int i = 0, len = associated_listings.Length; i < len; i++) {
                        object[] inAssoc = (object[])associated_listings[i];
                        string name = (string)inAssoc[4];
                        string id = (string)inAssoc[5];
                        object[] outAssoc = new object[17];
                        outAssoc[0] = new string[] {name,id};
                        object value = inAssoc[3];
                        if (value is string) {
                            outAssoc[5] = value;
                        }
                        else if (value is object[]) {
                            outAssoc[16] = buildCompoundControl(null,null,(object[])value,null,true,true);
                        }
                        rowsFirst[i] = outAssoc;
                    }
                }

                // Seven-slot state data holding [6] the location from data[6], [4] the rows, [2]
                // data[4] and [1] data[5]. The other slots stay null.
                object[] replData = new object[7];

                replData[6] = data[6];
                replData[4] = rowsFirst;
                replData[2] = data[4];
                replData[1] = data[5];

                PanelController.smPushState(PanelController.smCreateUSI("rallalin-local",25,0),-1,replData);
            }
        }

        /// <summary>
        /// Builds the search box: a keyword edit control plus an optional companion control. The
        /// record supplies [3] the display mode, [5] the default text, [8] the editable flag, [9]
        /// one-search availability, [10] a custom string, [12]/[13] the button label and the
        /// empty-field text, [14] the location mode and [15] a location.
        /// </summary>
        private void renderContentTypeSearch(Layout l,javaNet.util.Vector c,object[] data) {
            string display = (string)data[3];
            string defaultStr = (string)data[5];
            javaNet.lang.Boolean editable = (javaNet.lang.Boolean)data[8];
            javaNet.lang.Boolean oneSearchAvailable = (javaNet.lang.Boolean)data[9];
            string customString = (string)data[10];
            string oneSearchLabel = (string)data[12];
            string oneSearchEmpty = (string)data[13];
            string locationMode = (string)data[14];
            object[] locationObj = (object[])data[15];

            if (defaultStr == null) {
                defaultStr = "";
            }

            LineEditControl keyword = null;
            Component oneButton = null;

            keyword = new LineEditControl(50,defaultStr,LineEditControl.INPUT_STANDARD);
            keyword.setActionId(ACTION_SEARCH);
            keyword.setEmptyText(oneSearchEmpty);
            keyword.resize(0,0,100,1000);

            // The "custom" display registers command 65563 and every other display registers
            // 65565. Both also register CID_BACK.
            if (Util.isEqual(display,"custom")) {
                keyword.setCommandHandling(id2cmd(new int[] {65563,CID_BACK}),this);
            }
            else {
               keyword.setCommandHandling(id2cmd(new int[] {65565,CID_BACK}),this);
            }

            // With both strings present the companion is a toggle button of style 2, with 32 added
            // when one-search is available. It starts checked only when editable is TRUE.
            if (!Util.isEmpty(customString) && !Util.isEmpty(oneSearchLabel)) {
                int ct = 2;

                if (Util.isEqual(javaNet.lang.Boolean.TRUE,oneSearchAvailable)) {
                    ct |= 32;
                }

                oneButton = new ButtonControl(oneSearchLabel,ct);

                if (Util.isEqual(javaNet.lang.Boolean.TRUE,editable)) {
                    ((ButtonControl)oneButton).setCheck(true);
                }
            }
            else {
                // In "user" mode with LocalManager enabled, the user's own one-search location
                // replaces data[15].
                if (Util.isEqual(locationMode,"user") && LocalManager.isEnabled()) {
                    locationObj = LocalManager.getOneSearchLocation();
                }

                if (Util.isLocationValid(locationObj,false)) {
                    // The address is formatted in modes 9 and 8. When both results match, the
                    // mode-9 line is dropped so the same text is not shown twice.
                    string str1 = Util.getAddressFromLoc(locationObj,9);
                    string str1b = Util.getAddressFromLoc(locationObj,8);

                    if (Util.isEqual(str1,str1b)) {
                        str1 = null;
                    }

                    // The text always starts with localized string 1444. If the location is
                    // invalid, oneButton stays null.
                    javaNet.lang.StringBuffer sb2 = new javaNet.lang.StringBuffer((javaNet.lang.String)Str.t[1444]);

                    if (!Util.isEmpty(str1)) {
                        sb2.append("\u001BM\u001B").
                            append(str1).
                            append("\n\u001Bm\u001B");
                    }

                    sb2.append(str1b);

                    string str2c = sb2.ToString();

                    // Only "user" mode makes the address actionable, through
                    // ACTION_CHANGE_LOCATION and link command 65550. Other modes show it as plain
                    // text flagged STATEFLAG_HIDE_ONESEARCH.
                    if (Util.isEqual(locationMode,"user")) {
                        if (Util.isEqual("page",m_renderingModuleType)) {
                            string str2b = "\u001BA:xxx\u001B%1\u001BA0\u001B";
                            // buildString replaces %1 in the link template with the address text.
                            str2c = Util.buildString(str2b,new object[] {str2c});
                            oneButton = new FTIControl(str2c,null,-1,-1,0);
                            ((FTIControl)oneButton).setLinkColors(Fonts.getSkinColor(0),-1,Fonts.getSkinColor(12),ResolutionSkinData.general_switcher_fill_color,0,0);
                        }
                        else {
                            oneButton = new FTIControl(str2c,null,0,-1,1);
                        }
                        oneButton.setActionId(ACTION_CHANGE_LOCATION);
                        ((FTIControl)oneButton).setLinkCommand(id2cmd(65550));
                    }
                    else {
                            oneButton = new FTIControl(str2c,null,0,-1,STATEFLAG_HIDE_ONESEARCH);
                    }
                }
            }

            // In a "page" module both controls go into one SwitcherControl. It is inserted at
            // position 0 so it precedes anything already in the layout, and spacing before it is
            // suppressed. oneButton may be null here.
            if (Util.isEqual("page",m_renderingModuleType)) {
                SwitcherControl onesearch_switcher = new SwitcherControl();
                onesearch_switcher.setOptions(null);
                onesearch_switcher.setComponent1(keyword);
                onesearch_switcher.setComponent2(oneButton);
                onesearch_switcher.setForwardLayoutListener(this);
                if (l.size() > 0) {
                    l.insertChild(onesearch_switcher,0);
                }
                else {
                    l.addChild(onesearch_switcher);
                }
                l.ignoreSpacingOnFirstItem(true);
            }
            else {
                l.addChild(keyword);
                if (oneButton != null) {
                    l.addChild(oneButton);
                }
            }
            // The two controls are cross-linked: the keyword holds the record and its companion,
            // and the companion holds the keyword, so the handler for either one can reach the
            // other.
            keyword.setAttribute(new object[] {data,oneButton});
            if (oneButton != null) {
                oneButton.setAttribute(keyword);
            }
        }
    }
}
