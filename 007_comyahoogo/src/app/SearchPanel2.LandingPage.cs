/*
 * Builds the search landing page's skin UI by turning a vector of content elements into components
 * on a Layout and assembling the page's soft-key commands. Each element is an Object[] with an
 * Integer type code in slot 0 and an optional anchor string in slot 1. renderLandingPage drives
 * renderLandingPageRecursive, which dispatches on the type code; form and module elements recurse
 * back into it with their child vectors. Rendering also updates instance state, such as
 * m_suppressCommands, m_widgetIsYahoo, m_titleBase, m_pageId and the anchor table.
 * renderLandingPageCommands reads m_suppressCommands, so the commands it builds depend on whether
 * a page has already been rendered.
 */
using System;
using javaNet.lang;
using String = System.String;
using javaNet.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.app {



    public partial class SearchPanel2 : PanelController, com.yahoo.go.skinui.IKeyListener, ITicketListener, com.yahoo.go.skinui.ILineEditControlObserver {

        /// <summary>
        /// Builds the final command array for the layout. Ordinary commands stay in place up to a
        /// limit, and any overflow is folded into one submenu command. After them come the optional
        /// Y-search command at the front, the single submenu command taken from the input, and then
        /// Back, Top of page and End of page. The caller's commands vector is also changed: refine
        /// and 801 commands are added to it.
        /// </summary>
        private void renderLandingPageCommands(com.yahoo.go.skinui.Layout l, Vector commands) {

            Command cmdYSearch = null;
            bool oneSearchMenuItems = false;
            bool defaultItemOneSearch = true;
            // With a pending submit link, only command 597 is added, and the Y-search, new-search
            // and refine checks are all skipped.
            if (m_submitLink != null) {
                commands.addElement(id2cmd(597));
            }
            else {
                // Bits of m_suppressCommands, which a type-10 content element sets, switch off
                // commands. Bit 1 hides Y-search, bit 2 hides the new-search menu items and bit 4
                // hides refine.
                if ((m_suppressCommands & 1) == 0) {
                    if (m_currentState != 5 || m_contentPartCount > 1) {
                        cmdYSearch = id2cmd(734);
                    }
                }
                if (((m_suppressCommands & 2) == 0) && m_manager.contextSupportsNewSearch()) {
                    oneSearchMenuItems = true;
                }
                if (m_manager.getCurrentSearchParameters(false) != null) {
                    if (((m_suppressCommands & 4) == 0) && m_manager.contextSupportsRefineSearch()) {
                        // The refine command is built directly rather than through id2cmd. When it
                        // is present, the one-search item is no longer the default menu item.
                        com.yahoo.go.skinui.CommandEx cmd = new com.yahoo.go.skinui.CommandEx(
                            com.yahoo.go.skinui.Str.t[805], 
                            4, 0, -1);
                        cmd.setShortCut(48);
                        defaultItemOneSearch = false;
                        commands.addElement(cmd);
                    }
                    if (m_currentState == 4) {
                        // In state 4, command 801 goes to the front of the caller's vector, ahead
                        // of anything already added.
                        commands.insertElementAt(id2cmd(801), 0);
                    }
                }
            }
        
            setStateFlagsForOneSearchMenuItem(oneSearchMenuItems, defaultItemOneSearch);
        
            // The three reserved slots hold Back, Top and End; a fourth slot is added when
            // Y-search exists. The submenu command, if any, reuses the slot its own entry in the
            // commands vector would have taken.
            int nExtraCmds = 3 + (cmdYSearch == null ? 0 : 1); 
            Command[] commandsArray = new Command[commands.size() + nExtraCmds];
            Command otherCmd = null;
        
            int index = 0;
            int i;
            // Plain commands are packed into commandsArray, and a CommandEx that carries a submenu
            // is held back as otherCmd. If there are several such commands, the later one replaces
            // the earlier.
            for (i = 0; i < commands.size(); ++i) {
                Command cmd = (Command)commands.elementAt(i);
                if (cmd is com.yahoo.go.skinui.CommandEx && ((com.yahoo.go.skinui.CommandEx)cmd).m_subMenu != null) {
                    otherCmd = cmd;
                }
                else {
                    commandsArray[index++] = cmd;
                }
            }
            // At most five commands may show in place, and the submenu command and Y-search each
            // take one of those spots. For example, with both present, only 3 plain commands fit.
            int nMaxCmdsInPlace = 5 - (otherCmd == null ? 0 : 1) - (cmdYSearch == null ? 0 : 1);
            
            // On overflow, one spot is kept for the folding menu. For example, with 6 plain
            // commands and Y-search but no otherCmd, the limit is 4: 3 stay in place, 3 go into
            // the menu, and index becomes 4. newCommands then has 4+4+1=9 slots, Y-search is
            // copied to slot 0 and the rest to slots 1 to 4.
            if (index > nMaxCmdsInPlace) {
                int nCmdsInPlace = nMaxCmdsInPlace - 1;
                int nCmdsOnMenu = index - nCmdsInPlace;
                Command[] menuCmd = new Command[nCmdsOnMenu];
                
                javaNet.lang.System.arraycopy(commandsArray, nCmdsInPlace, menuCmd, 0, nCmdsOnMenu);
                index = nCmdsInPlace; 
                commandsArray[index++] = new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[18], menuCmd, 4, 0, -1);
            
                // The extra +1 slot leaves room for otherCmd. When there is no otherCmd, the last
                // slot stays null.
                Command[] newCommands = new Command[index + nExtraCmds + 1];
                if (cmdYSearch == null) {
                    javaNet.lang.System.arraycopy(commandsArray, 0, newCommands, 0, index);
                }
                else {
                    newCommands[0] = cmdYSearch;
                    javaNet.lang.System.arraycopy(commandsArray, 0, newCommands, 1, index);
                }
                commandsArray = newCommands;
            }
            else if (cmdYSearch != null) {
                // Without overflow, the plain commands shift right by one so Y-search can take
                // slot 0. For example, with 2 plain commands and Y-search, the array has 6 slots
                // and ends up as Y-search, plain, plain, Back, Top, End.
                javaNet.lang.System.arraycopy(commandsArray, 0, commandsArray, 1, index);
                commandsArray[0] = cmdYSearch;
            }
            // index counted only the plain commands and the menu entry, so it is moved past the
            // Y-search slot here before the trailing commands are written.
            if (cmdYSearch != null) {
                ++index;
            }
            if (otherCmd != null) {
                commandsArray[index++] = otherCmd;
            }
            // m_backCmd, when set, takes the place of the standard Back command.
            if (m_backCmd == null) {
                commandsArray[index++] = id2cmd(CID_BACK);
            }
            else {
                commandsArray[index++] = m_backCmd;
            }
            commandsArray[index++] = PanelController.s_cmdGoToTopOfPage;
            commandsArray[index++] = PanelController.s_cmdGoToEndOfPage;
        
            l.setCommands(commandsArray);
        }
        
        /// <summary>
        /// Builds the layout that offers the top-searches entry. Depending on the state, a notice
        /// comes first: state 10 shows a single line, while states 1 and 11 show a warning line
        /// with an icon and an indented hint. Any other state shows only the entry. The only
        /// command is Back.
        /// </summary>
        private com.yahoo.go.skinui.Layout createLayoutTopSearches() {
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
            com.yahoo.go.skinui.ImageHolder iconWarning = IconManager.getImageHolder(
                "yicon://misc/warning", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
            
            if (m_currentState == 10) {
                l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[274], null, 0, -1, 0));
            }
            else if (m_currentState == 1) {
                StringBuffer firstLine = new StringBuffer();
                // The {i:0} marker goes with the one warning image passed in the array beside this
                // text.
                firstLine.append("{i:0}");
                firstLine.append(com.yahoo.go.skinui.Str.t[276]);
                com.yahoo.go.skinui.FTIControl warning = new com.yahoo.go.skinui.FTIControl(firstLine.ToString(), new com.yahoo.go.skinui.ImageHolder[] { iconWarning }, 
                    0, -1, 1280);
                warning.setImageMargins(0, com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R, -1, -1);
                warning.setVerticalAlignment(3);
                l.addChild(warning);
                l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
                com.yahoo.go.skinui.FTIControl hint = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[275], null, 0, -1, 0);
                // The hint is indented by the icon height plus its right margin, so it lines up
                // under the warning text rather than under the icon.
                hint.setListStyle("", com.yahoo.go.skinui.ResolutionSkinData.Icon_Height + com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R);
                l.addChild(hint);
        
                // Only state 1 changes the title; states 10 and 11 leave m_titleBase as it is.
                m_titleBase = com.yahoo.go.skinui.Str.t[1405];
            }
            else if (m_currentState == 11) {
                StringBuffer firstLine = new StringBuffer();
                firstLine.append("{i:0}");
                firstLine.append(com.yahoo.go.skinui.Str.t[278]);
                com.yahoo.go.skinui.FTIControl warning = new com.yahoo.go.skinui.FTIControl(firstLine.ToString(), new com.yahoo.go.skinui.ImageHolder[] { iconWarning }, 
                    0, -1, STATEFLAG_HIDE_MENU_GLOBAL);
                warning.setImageMargins(0, com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R, -1, -1);
                l.addChild(warning);
                l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
                com.yahoo.go.skinui.FTIControl hint = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[277], null, 0, -1, 0);
                hint.setListStyle("", com.yahoo.go.skinui.ResolutionSkinData.Icon_Height + com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R);
                l.addChild(hint);
            }
        
            l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
            com.yahoo.go.skinui.FTIControl topSearches = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[1214], 
                null, 2, -1, 1);
            // Selecting this entry raises ACTION_TOP_SEARCHES through the layout listener set
            // below.
            topSearches.setActionId(ACTION_TOP_SEARCHES);
            l.addChild(topSearches);

            l.setLayoutListener(this);
            l.setCommandListener(this);
            l.setCommands(id2cmd(new int[] { CID_BACK }));

            return l;
        }
        
        /// <summary>
        /// Builds a layout that has only a fixed message from the string table and a Back command.
        /// </summary>
        private com.yahoo.go.skinui.Layout createLayoutError() {
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
            l.addText(com.yahoo.go.util.Util.buildString(com.yahoo.go.skinui.Str.t[296]));
            l.setLayoutListener(this);
            l.setCommandListener(this);
            l.setCommands(id2cmd(new int[]{CID_BACK}));
            return l;
        }

        /// <summary>
        /// Renders a page's content tree into the layout, then clears slots 3 and 4 of the state
        /// data. For third-party widgets it also adds the footer and takes the title and title icon
        /// from the widget's descriptor.
        /// </summary>
        private void renderLandingPage(com.yahoo.go.skinui.Layout l, Vector content, Vector commands, Vector itemReference, String category, String subCategory) {
        
            // Icons are set up before rendering, because element renderers and the footer build on
            // them.
            initializeIcons();
            renderLandingPageRecursive(l, content, commands, itemReference, category, subCategory);
            Object[] data = (Object[])smGetStateData();
            if (data != null) {
                data[3] = null;
                data[4] = null;
            }
            
            // This check has to come after rendering, because a type-23 element in the content
            // sets m_widgetIsYahoo while rendering.
            if (!m_widgetIsYahoo && !com.yahoo.go.util.Util.isEqual(smCurrentWidgetID(), WIDGET_ID)) {
                renderLandingPageFooter(l);
                WidgetManager wmgr = WidgetManager.getInstance();
                WidgetDescriptor wdesc = wmgr.getWidgetDescriptor(smCurrentWidgetID());
                
                if (wdesc != null)
                {
                    byte[] iconData = IconManager.getWidgetIconData(wdesc.carouselIcons, 
                        com.yahoo.go.skinui.ResolutionSkinData.Widget_Icon_Size_TNY, com.yahoo.go.skinui.ResolutionSkinData.Widget_Icon_Size_TNY);

                    // If the icon bytes are missing, empty or can't be decoded, the title icon is
                    // left as it was. Decoding errors are caught and ignored.
                    if (iconData != null && iconData.Length != 0 && RallaLin.s_statusBar != null) {
                        try {
                            RallaLin.s_statusBar.setTitleImageIcon(javax.microedition.lcdui.Image.createImage(iconData, 0, iconData.Length));
                        } catch (System.SystemException) {}
                    }
                    // The widget's display name replaces the title only when its descriptor is
                    // found.
                    m_titleBase = wdesc.dispName;
                }
            }
        }
        
        /// <summary>
        /// Appends the build-info and powered-by lines, both right-aligned as set by alignment
        /// value 3. Both carry STATEFLAG_HIDE_ONESEARCH. The I:0 escape in the powered-by text goes
        /// with sm_footerIcon, the one image passed with it.
        /// </summary>
        private void renderLandingPageFooter(com.yahoo.go.skinui.Layout l) {
            com.yahoo.go.skinui.FTIControl buildInfo = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[87], null, 3, -1, STATEFLAG_HIDE_ONESEARCH);
            buildInfo.setHorizontalAlignment(3);
            buildInfo.setVerticalAlignment(3);
            StringBuffer format = new StringBuffer();
            format.append("\u001BI:0\u001B ");
            format.append(com.yahoo.go.skinui.Str.t[88]);
            com.yahoo.go.skinui.FTIControl poweredBy = new com.yahoo.go.skinui.FTIControl(
                format.ToString(), new com.yahoo.go.skinui.ImageHolder[] { sm_footerIcon }, 0, -1, STATEFLAG_HIDE_ONESEARCH);
            poweredBy.setHorizontalAlignment(3);
            poweredBy.setVerticalAlignment(3);
            // An invisible spacer one font line high separates the footer from the content above
            // it.
            l.addChild(new com.yahoo.go.skinui.SpacerControl(com.yahoo.go.skinui.Fonts.getHeight(0)).setVisibility(false));
            l.addChild(buildInfo);
            l.addChild(new com.yahoo.go.skinui.SpacerControl(4, 1));
            l.addChild(poweredBy);
            l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
        }

        /// <summary>
        /// Walks one level of content elements. Rendering types add components to the layout; types
        /// 10, 14, 23 and 25 only change panel state. Type 9 and unknown types are skipped. After
        /// each element, any anchor is mapped to the component last added. Inside a non-plain
        /// module, a spacer is added after each new item.
        /// </summary>
        private void renderLandingPageRecursive(com.yahoo.go.skinui.Layout l, Vector content, Vector commands, Vector itemReference, String category, String subCategory) {
        
            Enumeration iter = content.elements();
            while (iter.hasMoreElements()) {
                bool newItem = false;
                // The last component before this element is remembered, so the code can later tell
                // whether the element added anything.
                com.yahoo.go.skinui.Component cmpPrev = l.size() > 0 ? l.elementAt(l.size() - 1) : null;
                Object[] contentElement = (Object[])iter.nextElement();
                // newItem marks elements that count as visible items for module spacing; spacers,
                // rules, switchers and state-only types do not count.
                int type = ((Integer)contentElement[0]).intValue();
        
                if (type == 0) {
                    renderContentTypeImage(l, commands, contentElement, itemReference);
                    newItem = true;
                }
                else if (type == 1) {
                    renderContentTypeText(l, commands, contentElement);
                    newItem = true;
                }
                else if (type == 4) {
                    renderContentTypeLink(l, commands, contentElement, itemReference, category, subCategory);
                    newItem = true;
                }
                else if (type == 2) {
                    renderContentTypeSpacer(l, commands, contentElement);
                }
                else if (type == 26) {
                    renderContentTypeHorizontalRule(l, commands, contentElement);
                }
                else if (type == 3) {
                    renderContentTypeImageText(l, commands, contentElement, itemReference);
                    newItem = true;
                }
                else if (type == 5) {
                    renderContentTypeRating(l, commands, contentElement);
                    newItem = true;
                }
                else if (type == 6) {
                    renderContentTypeGrid(l, commands, contentElement, itemReference);
                    newItem = true;
                }
                else if (type == 8) {
                    renderContentTypeSwitcher(l, commands, contentElement);
                }
                else if (type == 9) {
                    // content subsets are no longer supported
                }
                else if (type == 11) {
                    renderContentTypeModule(l, commands, itemReference, category, subCategory, contentElement);
                }
                else if (type == 22) {
                    renderContentTypeHeader(l, commands, contentElement, itemReference);
                    // A header counts as an item only when more elements follow, so a module never
                    // gets spacing after a trailing header.
                    newItem = iter.hasMoreElements();
                }
                else if (type == 12) {
                    renderContentTypeForm(l, commands, itemReference, category, subCategory, contentElement);
                }
                else if (type == 13) {
                    renderContentTypeField(l, commands, contentElement, itemReference);
                }
                else if (type == 16) {
                    renderContentTypeOptions(l, commands, contentElement, itemReference);
                }
                else if (type == 15) {
                    renderContentTypeAds(l, commands, contentElement);
                }
                else if (type == 24) {
                    renderContentTypeBannerAds(l, commands, contentElement, itemReference);
                }
                else if (type == 21) {
                    renderContentTypeSwitcherRef(l, commands, contentElement, itemReference);
                }
                else if (type == 18) {
                    renderContentTypeSearch(l, commands, contentElement);
                }
                else if (type == 19) {
                    renderContentTypePaginate(l, commands, contentElement, itemReference);
                }
                else if (type == 20) {
                    renderContentTypeMap(l, commands, contentElement);
                }
                else if (type == 27) {
                    try {
                    // A table that fails to render is skipped, and the rest of the page still
                    // renders.
                    renderContentTypeTable(l, commands, contentElement);
                    }
                    catch (System.SystemException) {}
                }
                else if (type == 10) {
                    // Slot 3 holds the suppress bits that renderLandingPageCommands reads later.
                    m_suppressCommands = ((Integer)contentElement[3]).intValue();
                }
                else if (type == 14) {
                    // The page id copies slots 3 to 7 of the element, with null in the third
                    // position.
                    m_pageId = new Object[] {
                        contentElement[3], contentElement[4], null,
                        contentElement[5], contentElement[6], contentElement[7]};
                }
                else if (type == 23) {
                    // Marks the page as Yahoo's own, which stops renderLandingPage from adding the
                    // footer and widget title, and clears any widget title icon.
                    m_widgetIsYahoo = true;
                    if (RallaLin.s_statusBar != null) {
                        RallaLin.s_statusBar.setTitleImageIcon(null);
                    }
                }
                else if (type == 25) {
                    Vector attr = (Vector)contentElement[3];
                    m_widgetSpaceID = SearchManager2.getValueForKey("x_spaceid", attr);
                    m_widgetProp = SearchManager2.getValueForKey("x_prop", attr);
                    if (m_widgetProp != null) {
                        // Tracking data is sent only when an x_prop value is present; x_spaceid
                        // alone is just stored.
                        newDataTrackingWidget(smCurrentWidgetID(), new String[] {"prop=" + m_widgetProp});
                    }
                }
                // m_firstItemRendered is set as soon as the layout holds anything, even if it came
                // from an earlier call. Text headers use it to decide whether to add a spacer
                // above themselves.
                if (l.size() != 0) {
                    m_firstItemRendered = true;
                    // The element added something only if the last component changed. The anchor
                    // is then mapped to that last component, which is the final one the element
                    // added, not the first.
                    if (l.elementAt(l.size() - 1) != cmpPrev) {
                        cmpPrev = l.elementAt(l.size() - 1);
                        if (!(cmpPrev is com.yahoo.go.skinui.SpacerControl)) {
                            String anchor = (String)contentElement[1];
                            if (anchor != null) {
                                if (m_currentAnchorElements == null) {
                                    m_currentAnchorElements = new Hashtable();
                                }
                                m_currentAnchorElements.put(anchor, cmpPrev);
                            }
                        }
                        if (m_renderingModule) {
                            // Spacing goes after each item in any module whose type is not
                            // "plain". It is skipped after a spacer, or after a column or text
                            // control with a gradient. The last element gets a 1x1 spacer instead
                            // of a full one.
                            if (newItem && !com.yahoo.go.util.Util.isEqual(m_renderingModuleType, "plain")) {
                                bool shouldAddSpace = !(cmpPrev is com.yahoo.go.skinui.SpacerControl);
                                if (shouldAddSpace && cmpPrev is com.yahoo.go.skinui.ColumnCtrl) shouldAddSpace = !((com.yahoo.go.skinui.ColumnCtrl)cmpPrev).hasGradient();
                                if (shouldAddSpace && cmpPrev is com.yahoo.go.skinui.FTIControl) shouldAddSpace = !((com.yahoo.go.skinui.FTIControl)cmpPrev).hasGradient();
                                if (shouldAddSpace) {
                                    if (iter.hasMoreElements()) {
                                        l.addChild(new com.yahoo.go.skinui.SpacerControl());
                                    }
                                    else {
                                        l.addChild(new com.yahoo.go.skinui.SpacerControl(1, 1));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            l.setLayoutListener(this);
            l.setCommandListener(this);
        }

        /// <summary>
        /// Makes this element the current form, with a new field vector (capacity 5, growing by 5),
        /// then renders the form's children from slot 5 into the same layout. Both fields stay set
        /// after the children are rendered.
        /// </summary>
        private void renderContentTypeForm(com.yahoo.go.skinui.Layout l, Vector commands, Vector itemReference, String category, String subCategory, Object[] contentElement) {
            m_currentForm = contentElement;
            m_currentFormFields = new Vector(5, 5);
            
            Vector contents = (Vector)contentElement[5];
            renderLandingPageRecursive(l, contents, commands, itemReference, category, subCategory);
        }

        /// <summary>
        /// Renders a module's children from slot 5 with the module flags set; the spacing logic and
        /// text headers read these flags. The style comes from slot 4 or, if that is null, from
        /// slot 10 of the first header child. If neither is set, the style is "strong".
        /// </summary>
        private void renderContentTypeModule(com.yahoo.go.skinui.Layout l, Vector commands, Vector itemReference, String category, String subCategory,
            Object[] contentElement) {
        
            String modtype = (String)contentElement[3];
            String modstyle = (String)contentElement[4];
            Vector modcontents = (Vector)contentElement[5];
            
            if (modstyle == null) {
                Enumeration modcontentsIt = modcontents.elements();
                while (modcontentsIt.hasMoreElements()) {
                    Object[] modcontentsElem = (Object[])modcontentsIt.nextElement();
                    int modtype1 = ((Integer)modcontentsElem[0]).intValue();
                    if (modtype1 == 22) {
                        modstyle = (String)modcontentsElem[10];
                        break;
                    }
                }
            }
            if (modstyle == null) {
                modstyle = "strong";
            }
        
            m_renderingModule = true;
            m_renderingModuleType = modtype;
            m_renderingModuleStyle = modstyle;
            renderLandingPageRecursive(l, modcontents, commands, itemReference, category, subCategory);
            // The module flags are reset to off and null once the children are rendered, not put
            // back to earlier values.
            m_renderingModule = false;
            m_renderingModuleType = null;
            m_renderingModuleStyle = null;
        }

        /// <summary>
        /// Renders an image element, optionally with an action and a row of alternate-asset links.
        /// The slots read are 2 (placement), 3 (horizontal alignment), 8 (size string), 9 and 10
        /// (asset list and selected index) and 12 (item reference).
        /// </summary>
        private void renderContentTypeImage(com.yahoo.go.skinui.Layout l, Vector c, Object[] data, Vector itemReference) {

            Integer alignment = (Integer)data[2];
            int acquireW = com.yahoo.go.skinui.ResolutionSkinData.SEARCH_PANEL_IMAGE_MAX_WIDTH;
            int acquireH = com.yahoo.go.skinui.ResolutionSkinData.SEARCH_PANEL_IMAGE_MAX_HEIGHT;
            Object[] itemRef = (Object[])data[12];
            bool autoresize = true;
            // An explicit size string replaces the panel's maximum image size and turns off
            // auto-resize at acquisition. If either dimension is missing (-1), the maximum size is
            // used.
            int[] imageSize = SearchManager2.getImageSizeFromString((String)data[8], -1, -1);
            if (imageSize[0] != -1 && imageSize[1] != -1) {
                acquireW = imageSize[0];
                acquireH = imageSize[1];
                autoresize = false;
            }
        
            com.yahoo.go.skinui.ImageHolder img = null;
            Vector assets = (Vector)data[9];
            Integer asset = (Integer)data[10];
            // Without an asset list and a selected index, the image comes from the element itself.
            // Otherwise it is taken from slots 1 and 2 of the selected asset, which must be a
            // valid index into the list.
            if (assets == null || asset == null) {
                img = buildImageHolder(data, acquireW, acquireH, null, false, false, autoresize);
            }
            else {
                Object[] assetElem = (Object[])assets.elementAt(asset.intValue());
                com.yahoo.go.app.protocol.AbstractManager.ImageItem1 item = new com.yahoo.go.app.protocol.AbstractManager.ImageItem1((String)assetElem[1], (String)assetElem[2]);
                img = buildImageHolder(item, acquireW, acquireH, null, false, false, autoresize);
            }
        
            if (img != null) {
                // The size is reset to zero with auto-resize after loading, so the component takes
                // its size from the image once it arrives.
                img.setWidth(0);
                img.setHeight(0);
                img.setAutoResizeAfterLoading(true);
                Integer actionAttrType = (Integer)data[3];
                int horizAlign = 3;
                // Value 3 is the default. Slot 3 values 2061 and 2062 select alignments 1 and 2,
                // and those are rendered as a text control holding the image instead of a plain
                // icon control.
                if (actionAttrType != null) {
                    if (actionAttrType.intValue() == 2061) {
                        horizAlign = 1;
                    }
                    else if (actionAttrType.intValue() == 2062) {
                        horizAlign = 2;
                    }
                }
                
                com.yahoo.go.skinui.Component compImg;
                if (horizAlign == 3) {	
                    compImg = new com.yahoo.go.skinui.IconControl(img, itemRef == null ? 1 : 0);
                }
                else {
                    int attr = itemRef == null ? STATEFLAG_HIDE_ONESEARCH : 1;
                    com.yahoo.go.skinui.FTIControl imgText = new com.yahoo.go.skinui.FTIControl("\u001Bi:0\u001B", new com.yahoo.go.skinui.ImageHolder[] { img },
                        0, -1, attr);
                    imgText.setHorizontalAlignment(horizAlign);
                    compImg = imgText;
                }
                // A linked image raises action 4 and carries both its item reference and the
                // page's item-reference vector.
                if (itemRef != null) {
                    compImg.setActionId(4);
                    compImg.setAttribute(new Object[] { itemRef, itemReference });
                }

                if (alignment != null && alignment.intValue() == 2096) { 
                    l.setFixedComponent(compImg);
                }
                else {
                    l.addChild(compImg);
                }
                
                // A fixed image (2096) is not followed by alternate-asset links.
                if (alignment != null && alignment.intValue() == 2096) { 
                    return;
                }
        
                if (assets != null && assets.size() != 0) {
                    initializeIcons();
                    StringBuffer sb = new StringBuffer(TICKET_SET_PREFERENCES);
                    for (int i = 0; i < assets.size(); ++i) {
                        Object[] assetElem = (Object[])assets.elementAt(i);
                        
                        // The selected asset, or asset 0 when no index is given, gets the F:2/F:0
                        // wrapping. Every other asset becomes an A:index link, so the chosen index
                        // can be read back. For example, with 3 assets and index 1, the text is
                        // link 0, then selected 1, then link 2, with " | " separators after
                        // entries 0 and 1.
                        if ((asset == null && i == 0) || (asset != null && asset.intValue() == i)) {
                            sb.append("\u001BF:2\u001B");
                            sb.append(assetElem[0]);
                            sb.append("\u001BF:0\u001B");
                        }
                        else {
                            sb.append("\u001BA:").append(i).append("\u001B");
                            sb.append(assetElem[0]);
                            sb.append("\u001BA0\u001B");
                        }
                        if (i + 1 < assets.size()) {
                            // Each separator is drawn in skin colour 3, and the colour switches
                            // back to skin colour 0 for the next entry.
                            sb.append("\u001BFC:").append(Integer.toHexString(com.yahoo.go.skinui.Fonts.getSkinColor(3))).append("\u001B");
                            sb.append(" | ");
                            sb.append("\u001BFC:").append(Integer.toHexString(com.yahoo.go.skinui.Fonts.getSkinColor(0))).append("\u001B");
                        }
                    }
                    com.yahoo.go.skinui.FTIControl otherChoices = new com.yahoo.go.skinui.FTIControl(
                        sb.ToString(), null, 0, -1, 0);
                    otherChoices.setHorizontalAlignment(3);
                    otherChoices.setLinkColors(-1, -1, -1, -1, 0, 0);
                    // Choosing an alternate raises ACTION_SELECT_ALTERNATE with the whole image
                    // element attached, so the handler can see the asset list.
                    otherChoices.setActionId(ACTION_SELECT_ALTERNATE);
                    otherChoices.setAttribute(data);
                    l.addChild(otherChoices);
                }
            }
        }

        /// <summary>
        /// Renders a text element as one text control. The top four bits of the options mask in
        /// slot 3 choose the style, and bits 0xF0 choose the horizontal alignment. Slot 5 holds a
        /// background colour or gradient, slot 6 a title, and a placement of 2096 in slot 2 makes
        /// it the fixed component.
        /// </summary>
        private void renderContentTypeText(com.yahoo.go.skinui.Layout l, Vector c, Object[] data) {
        
            Integer alignment = (Integer)data[2];
            int optionsMask = ((Integer)data[3]).intValue();
            String tileTitle = (String)data[6];
            String bgHexColor = (String)data[5];
            int bgColor = -1;
            int bgGradientStartColor = -1;
            int bgGradientEndColor = -1;
        
            // The mask -268435456 is 0xF0000000. Style 0x10000000 marks a tile title, which only
            // sets m_titleBase and adds no component.
            int style = optionsMask & -268435456;
            if (style == 268435456) { // tile title
                m_titleBase = tileTitle;
                return;
            }
        
            int styleFont = 0;
            int horizAlign = 1;
            int vAlign = optionsMask & 240;
            // Style 0x20000000 is a heading, drawn in font 9 on the header background. Inside a
            // module, the trailing module spacer is removed first; elsewhere, half a line of space
            // is added unless this is the first item on the page.
            if (style == 536870912) {
                styleFont = 9;
                bgColor = com.yahoo.go.skinui.ResolutionSkinData.panel_all_header_background_color;
                if (m_renderingModule) {
                    removeTrailingSpacer(l);
                }
                else if (m_firstItemRendered) {
                    l.addChild(new com.yahoo.go.skinui.SpacerControl(com.yahoo.go.skinui.Fonts.getHeight(0) / 2)
                        .setVisibility(false));
                }
            }
            // Despite the name, vAlign sets horizontal alignment: 64 gives 2, 32 gives 3 and
            // anything else 1. For example, options 0x20000040 give a heading with alignment 2.
            if (vAlign == 64) {
                horizAlign = 2;
            }
            else if (vAlign == 32) {
                horizAlign = 3;
            }
            
            if (bgHexColor != null) {
                // A gradient string wins over a plain colour. A plain colour in slot 5 also
                // replaces the heading background.
                int[] grad = SearchManager2.getColorGradientFromString(bgHexColor);
                if (grad != null) {
                    bgGradientStartColor = grad[0];
                    bgGradientEndColor = grad[1];
                }
                else {
                    bgColor = SearchManager2.getColorFromString(bgHexColor);
                    bgGradientStartColor = -1;
                    bgGradientEndColor = -1;
                }
            }
            
            int attributes = 66304;
            // With a gradient, attribute bit 4096 is set and the solid background is turned off
            // (-1), so only the gradient is drawn. The module spacing check looks at this
            // gradient.
            if (bgGradientStartColor != -1) {
                attributes |= 4096;
                bgColor = -1;
            }
            
            StringBuffer text = new StringBuffer();
            addFormattedText(text, data, false, styleFont);
            com.yahoo.go.skinui.FTIControl textControl = new com.yahoo.go.skinui.FTIControl(text.ToString(),
                null, styleFont, bgColor, attributes);
            textControl.setHorizontalAlignment(horizAlign);
            if (bgGradientStartColor != -1) {
                textControl.setGradientColors(bgGradientStartColor, bgGradientEndColor);
            }
            if (style == 536870912) {
                textControl.setMargins(-1, -1, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
            }
        
            if (alignment != null && alignment.intValue() == 2096) { 
                l.setFixedComponent(textControl);
            }
            else {
                l.addChild(textControl);
            }
        }

        /// <summary>
        /// Chooses a link renderer from the action type in slot 3. Types 2097, 2098 and 2104 render
        /// nothing. 2069 and 2070 need LocalManager to be enabled, and 2069 also renders nothing in
        /// state 5. 2147 renders only when logged out, and 2105 and unknown types use the default
        /// renderer.
        /// </summary>
        private void renderContentTypeLink(com.yahoo.go.skinui.Layout l, Vector c, Object[] data, Vector itemReference, String category, String subCategory) {
        
            int actionType = ((Integer)data[3]).intValue();
            
            switch (actionType) {
            case 2072:
                renderActionTypeURL(l, c, data, itemReference);
                break;
            case 2068:
                renderActionTypePhone(l, c, data, itemReference);
                break;
            case 2071:
                renderActionTypeSearch(l, c, data, itemReference);
                break;
            case 2070:
                if (LocalManager.isEnabled()) {
                    renderActionTypeDD(l, c, data, itemReference);
                }
                break;            
            case 2069:
                if (m_currentState == 5) return;
                if (LocalManager.isEnabled()) {
                    renderActionTypePlot(l, c, data, itemReference);
                }
                break;
            case 2080:
                renderActionTypeSetContent(l, c, data, itemReference);
                break;
            case 2076:
                renderActionTypeGetContent(l, c, data, itemReference, category, subCategory);
                break;
            case 2084: // feed overview
                renderActionTypeRSSFeed(l, c, data, itemReference);
                break;
            case 2083: // feed item detail
                renderActionTypeRSSItem(l, c, data, itemReference);
                break;
            case 2085:
                renderActionTypeWatchlist(l, c, data, itemReference);
                break;
            case 2090:
                renderActionTypeSendMail(l, c, data, itemReference);
                break;
            case 2089:
                renderActionTypeViewMail(l, c, data, itemReference);
                break;
            case 2091:
                renderShareThisPage(l, data, false);
                break;
            case 2095:
                renderActionTypeVideo(l, c, data, itemReference);
                break;
            case 2099:
                renderActionTypeFlickrStream(l, c, data, itemReference);
                break;
            case 2097:
            case 2098:
            case 2104:
                break;
            case 2105:
            default:
                renderActionTypeDefault(l, c, data, itemReference);
                break;
            case 2141:
                renderActionTypeWidgetSubscribe(l, c, data, itemReference);
                break;
            case 2142:
                renderActionTypeWidgetUnsubscribe(l, c, data, itemReference);
                break;
            case 2147:
                if (!RallaLin.loggedIn()) {
                    renderActionTypeDefault(l, c, data, itemReference);
                }
                break;
            }
        
        }

        /// <summary>
        /// Image-text and header elements are built by the same compound-control builder; only the
        /// header passes true as the first flag.
        /// </summary>
        private void renderContentTypeImageText(com.yahoo.go.skinui.Layout l, Vector c, Object[] data, Vector itemReference) {
            buildCompoundControl(l, c, data, itemReference, false, false);
        }

        private void renderContentTypeHeader(com.yahoo.go.skinui.Layout l, Vector c, Object[] data, Vector itemReference) {
            buildCompoundControl(l, c, data, itemReference, true, false);
        }


    }
}
