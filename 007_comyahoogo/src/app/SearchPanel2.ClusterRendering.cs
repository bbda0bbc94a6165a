/*
 * Builds the skin UI controls for one search-results panel: cluster headings, per-cluster result
 * layouts and link buttons. renderCluster handles one cluster. It skips clusters with no items,
 * adds a title through renderClusterTitle, then picks a navigation, icon-row or list layout, and
 * only the list layout gets a "more" button or two hidden spacers. Clusters, items and links are
 * positional object arrays read by fixed index. The header renderers and renderClusterTitle share
 * three flags: m_hideNextClusterHeader suppresses one title, m_firstItemRendered adds a gap before
 * later titles, and m_clickToChangeShown keeps the change-location prompt from repeating. The grid
 * and icon-row renderers fill parallel vectors of images, captions, actions and attributes, copy
 * them to arrays and hand them to one ImageWidget.
 */
namespace com.yahoo.go.app {
public partial class SearchPanel2 : PanelController, com.yahoo.go.skinui.IKeyListener, ITicketListener, com.yahoo.go.skinui.ILineEditControlObserver
{
    /// <summary>
    /// Turns a link array into a button whose kind is chosen by the first letter of style. Style
    /// 'O' adds no control: it queues a menu command (only when not readOnly) and returns null.
    /// Every other style adds exactly one control to l and returns it, either the FTIControl itself
    /// or a ColumnCtrl that wraps it with a trailing arrow. The commands vector is touched only in
    /// the 'O' case.
    /// </summary>
    private com.yahoo.go.skinui.Component renderActionButton(com.yahoo.go.skinui.Layout l, object[] link, javaNet.util.Vector itemReference, string label, string subline, string defaultIcon, string style, bool readOnly, javaNet.util.Vector commands)
    {
        // Link fields are read by position: [5] icon, [4] target and [10] context module. A null
        // link makes all three null, so the button falls back to defaultIcon and no target.
        object icon = link == null ? null : link[5];
        string linkTarget = (string)(link == null ? null : link[4]);
        string linkContextModule = (string)(link == null ? null : link[10]);
        // A null or empty style becomes "ALB1". This guarantees style[0] exists for the switch,
        // and it makes an unstyled button a one-line icon button ('A').
        if (style == null || style.Length == 0)
        {
            style = "ALB1";
        }
        object iconToUse = null;
        bool textButton = false;
        bool labelButton = false;
        bool rightAligned = false;
        // These default sizes remain for letters with no case below ('M', 'O', 'C' or anything
        // else). Those letters also leave iconToUse null, so the later buildImageHolder call
        // receives null.
        int height = com.yahoo.go.skinui.ResolutionSkinData.Icon_Height;
        int width = com.yahoo.go.skinui.ResolutionSkinData.Icon_Width;
        // Only the first character matters, and it is upper-cased, so "a..." and "A..." render the
        // same.
        switch (char.ToUpper(style[0]))
        {
            // 'A', 'I' and 'S' differ only in the icon box size. All three prefer the link's own
            // icon and use defaultIcon only when link[5] is null.
            case 'A':
            {
                height = com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line;
                width = com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line;
                if (icon != null)
                {
                    iconToUse = icon;
                }
                else
                {
                    iconToUse = defaultIcon;
                }
                break;
            }

            case 'I':
            {
                height = com.yahoo.go.skinui.ResolutionSkinData.Icon_Height;
                width = com.yahoo.go.skinui.ResolutionSkinData.Icon_Width;
                if (icon != null)
                {
                    iconToUse = icon;
                }
                else
                {
                    iconToUse = defaultIcon;
                }
                break;
            }

            case 'S':
            {
                height = com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size;
                width = com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size;
                if (icon != null)
                {
                    iconToUse = icon;
                }
                else
                {
                    iconToUse = defaultIcon;
                }
                break;
            }

            // 'M' makes a text button that ends with a right-arrow image instead of a leading
            // icon.
            case 'M':
            {
                textButton = true;
                break;
            }

            // 'O' produces a menu command instead of a visible control.
            case 'O':
            {
                labelButton = true;
                break;
            }

            // 'C' chooses no icon and right-aligns the text.
            case 'C':
            {
                rightAligned = true;
                break;
            }
        }
        if (labelButton)
        {
            // In readOnly mode an 'O' button leaves no trace at all. The command's user data pairs
            // link with itemReference, which is the same shape set as the attribute on the visible
            // controls below.
            if (!readOnly)
            {
                com.yahoo.go.skinui.CommandEx cmd = new com.yahoo.go.skinui.CommandEx(label, 4, 0, -1);
                cmd.m_UserData = new object[]{link, itemReference};
                commands.addElement(cmd);
            }
            return null;
        }
        javax.microedition.lcdui.Command[] linkCommands = null;
        // Each entry of link[9] is an object array whose [6] attribute vector supplies a "label".
        // Entries whose label is empty are skipped, so they never become sub-commands.
        if (link != null)
        {
            javaNet.util.Vector linkCmds = (javaNet.util.Vector)link[9];
            if (linkCmds != null)
            {
                javaNet.util.Vector l_commands = new javaNet.util.Vector(linkCmds.size());
                {
                    int i = 0;
                    while (i < linkCmds.size())
                    {
                        object[] cmdInfo = (object[])linkCmds.elementAt(i);
                        javaNet.util.Vector cmdAttribs = (javaNet.util.Vector)cmdInfo[6];
                        string cmdLabel = SearchManager2.getValueForKey("label", cmdAttribs);
                        if (!com.yahoo.go.util.Util.isEmpty(cmdLabel))
                        {
                            com.yahoo.go.skinui.CommandEx cmd = new com.yahoo.go.skinui.CommandEx(cmdLabel, 4, 0, -1);
                            cmd.m_UserData = new object[]{cmdInfo, itemReference};
                            l_commands.addElement(cmd);
                        }
                        i++;
                    }
                }
                // The extra type-5 Command, labelled from Str.t at Util.getCSKStringID(), is
                // appended only when at least one labelled entry exists. For example, two labelled
                // entries give an array of three commands, and zero labelled entries leave
                // linkCommands null.
                if (l_commands.size() != 0)
                {
                    l_commands.addElement(new javax.microedition.lcdui.Command(com.yahoo.go.skinui.Str.t[com.yahoo.go.util.Util.getCSKStringID()], 5, 0));
                    linkCommands = new javax.microedition.lcdui.Command[l_commands.size()];
                    l_commands.CopyTo(linkCommands);
                }
            }
        }
        // The content type comes from link[10] and feeds both buildMarkup and the non-text
        // FTIControl. The text-button branch passes 0 to its FTIControl instead.
        int defaultContentType = SearchManager2.getContentTypeFromString(linkContextModule, false);
        javaNet.lang.StringBuffer markup = SearchManager2.buildMarkup(style, label, subline, defaultContentType);
        com.yahoo.go.skinui.FTIControl buttonFTI = null;
        if (textButton)
        {
            // initializeIcons must run before sm_arrowRightIcon is used. The appended " {I:0} "
            // places image 0, the arrow, after the label text.
            initializeIcons();
            markup.append(" {I:0} ");
            string markupStr = markup.ToString();
            // The low bit is 1 only when not readOnly. Unlike the icon branch, the text button
            // gets its action id and attribute even when readOnly.
            buttonFTI = new com.yahoo.go.skinui.FTIControl(markupStr, new com.yahoo.go.skinui.ImageHolder[]{sm_arrowRightIcon}, 0, -1, (readOnly ? 0 : 1) | STATEFLAG_HIDE_MENU_GLOBAL | COK);
            buttonFTI.setHorizontalAlignment(2);
            buttonFTI.setVerticalAlignment(3);
            buttonFTI.setActionId(4);
            buttonFTI.setAttribute(new object[]{link, itemReference});
            if (!readOnly && linkCommands != null)
            {
                buttonFTI.setLinkCommands(linkCommands);
            }
            // In module rendering, any spacer left at the end of the layout is dropped before this
            // button is added, so the button follows the previous control directly.
            if (m_renderingModule)
            {
                removeTrailingSpacer(l);
            }
        }
        else
        {
            com.yahoo.go.skinui.ImageHolder[] iconHolders = null;
            // The image is requested at the size picked by the switch. When a holder results,
            // "{i:0}" is inserted at position 0 so the icon leads the text, and the holder is
            // forced to that exact width and height.
            com.yahoo.go.skinui.ImageHolder iconHolder = buildImageHolder(iconToUse, width, height, null, true, false, false);
            if (iconHolder != null)
            {
                markup.insert(0, (javaNet.lang.String)"{i:0}");
                iconHolder.setWidth(width);
                iconHolder.setHeight(height);
                iconHolders = new com.yahoo.go.skinui.ImageHolder[]{iconHolder};
            }
            else
            {
                // A "preview" target with no usable icon still reserves the icon slot, using an
                // empty holder marked with not-available type 0.
                if (com.yahoo.go.util.Util.isEqual("preview", linkTarget))
                {
                    markup.insert(0, (javaNet.lang.String)"{i:0}");
                    iconHolder = new com.yahoo.go.skinui.ImageHolder("");
                    iconHolder.setNotAvailableImageType(0);
                    iconHolder.setWidth(width);
                    iconHolder.setHeight(height);
                    iconHolders = new com.yahoo.go.skinui.ImageHolder[]{iconHolder};
                }
            }
            // This constructor receives iconHolders, which stays null when neither an icon nor a
            // preview placeholder exists.
            buttonFTI = new com.yahoo.go.skinui.FTIControl(markup.ToString(), iconHolders, defaultContentType, -1, (readOnly ? 0 : 1) | STATEFLAG_HIDE_MENU_GLOBAL | COK);
            buttonFTI.setVerticalAlignment(3);
            if (rightAligned)
            {
                buttonFTI.setHorizontalAlignment(3);
            }
            // Read-only icon buttons get no action id, no attribute and no sub-commands.
            if (!readOnly)
            {
                buttonFTI.setActionId(4);
                buttonFTI.setAttribute(new object[]{link, itemReference});
                if (linkCommands != null)
                {
                    buttonFTI.setLinkCommands(linkCommands);
                }
                else
                {
                    // Because && binds tighter than ||, the arrow column is used for every
                    // "preview" target, or otherwise only in module rendering when there is no
                    // icon. It applies only when the link has no sub-commands. The column repeats
                    // the action id and attribute and is added in place of buttonFTI, so the FTI
                    // is not also added on its own.
                    if (com.yahoo.go.util.Util.isEqual("preview", linkTarget) || m_renderingModule && iconHolders == null)
                    {
                        com.yahoo.go.skinui.Component previewArrow = new com.yahoo.go.skinui.IconControl(sm_frontpageActionIconGrey, 0);
                        previewArrow.setMargins(0, com.yahoo.go.skinui.ResolutionSkinData.FTI_STANDARD_MARGIN_LR, -1, -1);
                        com.yahoo.go.skinui.ColumnCtrl column = new com.yahoo.go.skinui.ColumnCtrl(2, -1, 0, 1);
                        column.setColumn(0, buttonFTI, 264, -1);
                        column.setColumn(1, previewArrow, 272, -2);
                        column.setActionId(4);
                        column.setAttribute(new object[]{link, itemReference});
                        l.addChild(column);
                        return column;
                    }
                }
            }
        }
        l.addChild(buttonFTI);
        return buttonFTI;
    }

    /// <summary>
    /// Removes at most one SpacerControl, and only when it is the last child. An empty layout is
    /// left unchanged.
    /// </summary>
    private void removeTrailingSpacer(com.yahoo.go.skinui.Layout l)
    {
        if (l.size() > 0)
        {
            int idx = l.size() - 1;
            com.yahoo.go.skinui.Component lastComponent = l.elementAt(idx);
            if (lastComponent is com.yahoo.go.skinui.SpacerControl)
            {
                l.removeChild(idx);
            }
        }
    }

    /// <summary>
    /// Cluster fields: [0] category key, [1] lm index, [2] total result count as a Long, [5] items.
    /// A cluster with null or no items renders nothing, not even its title, so a pending
    /// m_hideNextClusterHeader stays set for the next cluster.
    /// </summary>
    private void renderCluster(com.yahoo.go.skinui.Layout l, object[] cluster, int indexCluster)
    {
        object[] items = (object[])cluster[5];
        if (items == null || items.Length == 0)
        {
            return;
        }
        // The title is rendered before the layout is chosen, so navigation, icon-row and list
        // clusters all get the same heading logic.
        renderClusterTitle(l, cluster);
        string categoryKey = (string)cluster[0];
        string lmIndex = (string)cluster[1];
        int categoryViewType = m_manager.getCategoryViewType(categoryKey);
        // The navigation check wins over view type 2. Both of these paths return before the spacer
        // and "more" logic that follows.
        if (m_manager.getCategoryIsNavigation(categoryKey))
        {
            renderClusterAsNavigation(l, cluster, indexCluster);
            return;
        }
        if (categoryViewType == 2)
        {
            renderClusterAsIconRow(l, cluster, indexCluster);
            return;
        }
        renderClusterAsList(l, cluster, indexCluster);
        l.addChild(new com.yahoo.go.skinui.SpacerControl());
        // The "more" button appears only when the server-side total exceeds the items held. For
        // example, a total of 25 with 10 items gives a "more" button carrying 25, while a total of
        // 10 with 10 items gives two invisible spacers instead.
        javaNet.lang.Long totalNumOfResults = (javaNet.lang.Long)cluster[2];
        if (totalNumOfResults.longValue() > items.Length)
        {
            renderMoreButton(l, categoryKey, lmIndex, indexCluster, true, false, totalNumOfResults.longValue());
        }
        else
        {
            l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
            l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
        }
    }

    /// <summary>
    /// The clustered-head marker is added before any early return, so it is present even when the
    /// title is hidden or empty. A pending hide flag is consumed here, which suppresses exactly one
    /// title.
    /// </summary>
    private void renderClusterTitle(com.yahoo.go.skinui.Layout l, object[] cluster)
    {
        l.addChildClusteredHeadMarker();
        if (m_hideNextClusterHeader)
        {
            m_hideNextClusterHeader = false;
            return;
        }
        string categoryKey = (string)cluster[0];
        // Defaults come from category config: icon type 4, title type 2 and subline type 3.
        // cluster[4] can override each of them.
        com.yahoo.go.app.protocol.AbstractManager.ImageItem1 iconToUse = m_manager.getCategoryItemIconByType(categoryKey, 4);
        string title = m_manager.getCategoryStringByType(categoryKey, 2);
        string subline = m_manager.getCategoryStringByType(categoryKey, 3);
        object[] modRepaintData = (object[])cluster[4];
        object[] link = (object[])cluster[7];
        // Override fields: [0] title, [4] subline, and [6] an image array whose [4] is either
        // bytes or a string. A string is paired with [6] of that image array; any other type keeps
        // the default icon.
        if (modRepaintData != null)
        {
            string modTitle = (string)modRepaintData[0];
            if (modTitle != null)
            {
                title = modTitle;
            }
            string modSubline = (string)modRepaintData[4];
            if (modSubline != null)
            {
                subline = modSubline;
            }
            object[] modImgAtl = (object[])modRepaintData[6];
            if (modImgAtl != null)
            {
                object iconRef = modImgAtl[4];
                if (iconRef is byte[])
                {
                    iconToUse = new com.yahoo.go.app.protocol.AbstractManager.ImageItem1((byte[])iconRef);
                }
                else
                {
                    if (iconRef is string)
                    {
                        iconToUse = new com.yahoo.go.app.protocol.AbstractManager.ImageItem1((string)iconRef, (string)modImgAtl[6]);
                    }
                }
            }
        }
        // An empty title adds nothing further and leaves m_firstItemRendered unchanged, so it does
        // not count as the first heading.
        if (title == null || title.Length == 0)
        {
            return;
        }
        // Every heading after the first is preceded by an invisible gap. With a font-0 height of
        // 16 px, the gap is 4 px when HALF_SPACE_AFTER_CLUSTER is set and 8 px when it is not.
        if (m_firstItemRendered)
        {
            if (com.yahoo.go.skinui.ResolutionSkinData.HALF_SPACE_AFTER_CLUSTER)
            {
                l.addChild(new com.yahoo.go.skinui.SpacerControl(com.yahoo.go.skinui.Fonts.getHeight(0) / 4).setVisibility(false));
            }
            else
            {
                l.addChild(new com.yahoo.go.skinui.SpacerControl(com.yahoo.go.skinui.Fonts.getHeight(0) / 2).setVisibility(false));
            }
        }
        // When the cluster has a link in [7], the whole title becomes a button for
        // ACTION_OPEN_CLUSTER_LINK that carries the link. The link's "label" from link[6], if
        // non-empty, is added on a second line after a font-0 escape.
        if (link != null)
        {
            javaNet.util.Vector cmdAttribs = (javaNet.util.Vector)link[6];
            string cmdLabel = SearchManager2.getValueForKey("label", cmdAttribs);
            javaNet.lang.StringBuffer clusterTitle = new javaNet.lang.StringBuffer();
            clusterTitle.append(title);
            if (cmdLabel != null && cmdLabel.Length != 0)
            {
                clusterTitle.append("\n\u001BF:0\u001B");
                clusterTitle.append(cmdLabel);
            }
            com.yahoo.go.skinui.FTIControl buttonFTI = new com.yahoo.go.skinui.FTIControl(clusterTitle.ToString(), null, 2, -1, 4097);
            buttonFTI.setActionId((short)ACTION_OPEN_CLUSTER_LINK);
            buttonFTI.setAttribute(link);
            buttonFTI.setMargins(-1, -1, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
            l.addChild(buttonFTI);
        }
        else
        {
            // The change-location prompt is added only with LocalManager enabled, only for
            // categories whose boolean type 17 is set, and only while m_clickToChangeShown is
            // false. Setting the flag keeps later titles from repeating the prompt.
            if (LocalManager.isEnabled() && !m_clickToChangeShown && m_manager.getCategoryBooleanByType(categoryKey, 17))
            {
                javaNet.lang.StringBuffer clusterTitle = new javaNet.lang.StringBuffer();
                clusterTitle.append(title);
                clusterTitle.append("\n\u001BF:0\u001B");
                clusterTitle.append(com.yahoo.go.skinui.Str.t[1192]);
                m_clickToChangeShown = true;
                com.yahoo.go.skinui.FTIControl buttonFTI = new com.yahoo.go.skinui.FTIControl(clusterTitle.ToString(), null, 2, -1, 4097);
                buttonFTI.setActionId((short)ACTION_CHANGE_LOCATION);
                buttonFTI.setMargins(-1, -1, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
                l.addChild(buttonFTI);
            }
            else
            {
                // The plain heading reserves an icon box at least as wide as the widest image
                // overlay. Its text is the subline in font 0, then a line break, then the title in
                // font 2.
                com.yahoo.go.skinui.ImageHolder iconHolder = buildImageHolder(iconToUse, com.yahoo.go.skinui.ResolutionSkinData.Icon_Width, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height, null, true, false, false);
                com.yahoo.go.skinui.ImageHolder[] iconHolders = null;
                javaNet.lang.StringBuffer bufContents = new javaNet.lang.StringBuffer();
                if (iconHolder != null)
                {
                    iconHolder.setWidth(System.Math.Max(com.yahoo.go.skinui.ResolutionSkinData.Icon_Width, com.yahoo.go.skinui.ImageHolder.getMaxOverlayWidth()));
                    iconHolder.setHeight(com.yahoo.go.skinui.ResolutionSkinData.Icon_Height);
                    bufContents.append("{I:0}");
                    iconHolders = new com.yahoo.go.skinui.ImageHolder[]{iconHolder};
                }
                if (subline != null && subline.Length != 0)
                {
                    bufContents.append("{F:0}");
                    bufContents.append(subline);
                    bufContents.append("{F:2}\n");
                }
                bufContents.append(title);
                // The images are attached after addHeadingText creates the control. iconHolders is
                // null when no icon could be built.
                com.yahoo.go.skinui.FTIControl titleFTI = l.addHeadingText(bufContents.ToString());
                titleFTI.setImages(iconHolders);
                titleFTI.setVerticalAlignment(3);
            }
        }
        // Set only when a non-empty title was actually rendered.
        m_firstItemRendered = true;
    }

    /// <summary>
    /// Adds a date heading, optionally followed by a second line holding the current search
    /// location's address (format 18). The image array always holds iconHolder, but the "i:0"
    /// escape is written only when that holder is non-null.
    /// </summary>
    private void renderHeaderToday(com.yahoo.go.skinui.Layout l, bool withLocation)
    {
        string searchDate = m_manager.getCurrentSearchDate();
        javaNet.lang.StringBuffer title = new javaNet.lang.StringBuffer();
        com.yahoo.go.skinui.ImageHolder iconHolder = buildImageHolder("yicon://misc/today_in_city", com.yahoo.go.skinui.ResolutionSkinData.Icon_Width, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height, null, true, false, false);
        if (iconHolder != null)
        {
            title.append("\u001Bi:0\u001B");
        }
        title.append(searchDate);
        if (withLocation)
        {
            object[] locData = m_manager.getCurrentSearchLocation();
            string locAdr = com.yahoo.go.util.Util.getAddressFromLoc(locData, 18);
            if (locAdr != null && locAdr.Length != 0)
            {
                title.append('\n');
                title.append("\u001BF:2\u001B");
                title.append("\u001BS:1\u001B");
                title.append(locAdr);
                title.append("\u001BS0\u001B");
            }
        }
        string titleStr = title.ToString();
        com.yahoo.go.skinui.FTIControl headingFTI = new com.yahoo.go.skinui.FTIControl(titleStr, new com.yahoo.go.skinui.ImageHolder[]{iconHolder}, 0, -1, 4608);
        headingFTI.setVerticalAlignment(3);
        headingFTI.setImageMargins(0, com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R, -1, -1);
        headingFTI.setMargins(-1, -1, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
        l.addChild(headingFTI);
        // The change-location line needs both LocalManager and withLocation. Setting
        // m_clickToChangeShown here stops the next cluster title from adding its own prompt.
        if (LocalManager.isEnabled())
        {
            if (withLocation)
            {
                initializeIcons();
                title = new javaNet.lang.StringBuffer();
                title.append(com.yahoo.go.skinui.Str.t[1191]);
                title.append("\u001BI:0\u001B");
                string changeLocationStr = title.ToString();
                com.yahoo.go.skinui.FTIControl clickToChangeFTI = new com.yahoo.go.skinui.FTIControl(changeLocationStr, new com.yahoo.go.skinui.ImageHolder[]{sm_arrowRightIcon}, 0, -1, 1);
                clickToChangeFTI.setHorizontalAlignment(2);
                clickToChangeFTI.setActionId((short)ACTION_CHANGE_LOCATION);
                l.addChild(clickToChangeFTI);
                l.addChild(new com.yahoo.go.skinui.SpacerControl());
                m_clickToChangeShown = true;
            }
        }
        // Both flags are set on every call, so the next cluster's title is skipped and a gap
        // precedes any later heading.
        m_hideNextClusterHeader = true;
        m_firstItemRendered = true;
    }

    /// <summary>
    /// Like renderHeaderToday but without an icon or date: the title is the Str.t[1193] text with
    /// an optional address line. The spacer and all three flags are set unconditionally, so
    /// m_clickToChangeShown becomes true even when LocalManager is disabled and no prompt was
    /// shown.
    /// </summary>
    private void renderHeaderNeighborhoodGuide(com.yahoo.go.skinui.Layout l)
    {
        javaNet.lang.StringBuffer title = new javaNet.lang.StringBuffer();
        title.append(com.yahoo.go.skinui.Str.t[1193]);
        object[] locData = m_manager.getCurrentSearchLocation();
        string locAdr = com.yahoo.go.util.Util.getAddressFromLoc(locData, 18);
        if (locAdr != null && locAdr.Length != 0)
        {
            title.append('\n');
            title.append("\u001BF:2\u001B");
            title.append("\u001BS:1\u001B");
            title.append(locAdr);
            title.append("\u001BS0\u001B");
        }
        com.yahoo.go.skinui.FTIControl headingFTI = new com.yahoo.go.skinui.FTIControl(title.ToString(), null, 0, -1, 4608);
        headingFTI.setVerticalAlignment(3);
        headingFTI.setImageMargins(0, com.yahoo.go.skinui.ResolutionSkinData.WP_ImgMargin_R, -1, -1);
        headingFTI.setMargins(-1, -1, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
        l.addChild(headingFTI);
        initializeIcons();
        if (LocalManager.isEnabled())
        {
            title = new javaNet.lang.StringBuffer();
            title.append(com.yahoo.go.skinui.Str.t[1191]);
            title.append("\u001BI:0\u001B");
            string changeLocationStr = title.ToString();
            com.yahoo.go.skinui.FTIControl clickToChangeFTI = new com.yahoo.go.skinui.FTIControl(changeLocationStr, new com.yahoo.go.skinui.ImageHolder[]{sm_arrowRightIcon}, 0, -1, 1);
            clickToChangeFTI.setHorizontalAlignment(2);
            clickToChangeFTI.setActionId((short)ACTION_CHANGE_LOCATION);
            l.addChild(clickToChangeFTI);
        }
        l.addChild(new com.yahoo.go.skinui.SpacerControl());
        m_hideNextClusterHeader = true;
        m_clickToChangeShown = true;
        m_firstItemRendered = true;
    }

    private void renderClusterAsList(com.yahoo.go.skinui.Layout l, object[] cluster, int indexCluster)
    {
        // Categories with boolean type 18 get a leading arrow line for ACTION_OPEN_LOCAL_MAPPOI.
        // Its attribute holds the cluster index with -1 in the item slot.
        if (LocalManager.isEnabled())
        {
            string categoryKey = (string)cluster[0];
            if (m_manager.getCategoryBooleanByType(categoryKey, 18))
            {
                initializeIcons();
                int[] attribs = new int[]{indexCluster, -1};
                javaNet.lang.StringBuffer title = new javaNet.lang.StringBuffer();
                title.append(com.yahoo.go.skinui.Str.t[1198]);
                title.append("\u001BI:0\u001B");
                string changeLocationStr = title.ToString();
                com.yahoo.go.skinui.FTIControl clickToChangeFTI = new com.yahoo.go.skinui.FTIControl(changeLocationStr, new com.yahoo.go.skinui.ImageHolder[]{sm_arrowRightIcon}, 0, -1, 1);
                clickToChangeFTI.setHorizontalAlignment(2);
                clickToChangeFTI.setActionId((short)ACTION_OPEN_LOCAL_MAPPOI);
                clickToChangeFTI.setAttribute(attribs);
                l.addChild(clickToChangeFTI);
                l.addChild(new com.yahoo.go.skinui.SpacerControl());
            }
        }
        object[] items = (object[])cluster[5];
        {
            int i = 0;
            // A spacer goes between items only when renderItem returned true and another item
            // follows. Items that render nothing therefore add no gap of their own.
            while (i < items.Length)
            {
                if (renderItem(l, cluster, (object[])items[i], indexCluster, i) && i + 1 < items.Length)
                {
                    l.addChild(new com.yahoo.go.skinui.SpacerControl());
                }
                i++;
            }
        }
        // Drops a trailing spacer left by the loop or the map line. For example, with three items
        // where only item 0 returns true, the spacer after it ends up last and is removed here.
        if (l.elementAt(l.size() - 1) is com.yahoo.go.skinui.SpacerControl)
        {
            l.removeChild(l.size() - 1);
        }
    }

    /// <summary>
    /// Builds a thumbnail grid from at most GRID_RESULTS_PER_PAGE items, or rebuilds the existing
    /// grid in place when updateOnly is set. Item info is items[i][4], read as [0] title, [4]
    /// subline, [5] tag, [6] image and [7] link.
    /// </summary>
    private void renderClusterAsGrid(com.yahoo.go.skinui.Layout l, object[] cluster, int indexCluster, bool updateOnly)
    {
        javaNet.util.Vector iconHolders = new javaNet.util.Vector(3, 3);
        javaNet.util.Vector iconInfos = new javaNet.util.Vector(3, 3);
        javaNet.util.Vector actions = new javaNet.util.Vector(3, 3);
        javaNet.util.Vector attribs = new javaNet.util.Vector(3, 3);
        string categoryKey = (string)cluster[0];
        string lmIndex = (string)cluster[1];
        javaNet.lang.Long totalNumOfResults = (javaNet.lang.Long)cluster[2];
        object[] items = (object[])cluster[5];
        int limit = System.Math.Min(items.Length, GRID_RESULTS_PER_PAGE);
        {
            int i = 0;
            while (i < limit)
            {
                object[] itemAtl = (object[])items[i];
                object[] itemInfo = (object[])itemAtl[4];
                com.yahoo.go.skinui.ImageHolder iconHolder = buildImageHolder(itemInfo[6], com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ, null, true, true, false);
                // A missing thumbnail becomes an empty holder, so the four vectors stay the same
                // length and index i still matches item i.
                if (iconHolder == null)
                {
                    iconHolder = new com.yahoo.go.skinui.ImageHolder("");
                }
                iconHolders.addElement(iconHolder);
                actions.addElement(new javaNet.lang.Integer(m_manager.getCategoryActionOpenItem(categoryKey)));
                // Each cell's attribute pairs {indexCluster, i} with the item's link, matching the
                // action id pushed just before it.
                attribs.addElement(new object[]{new int[]{indexCluster, i}, itemInfo[7]});
                string iconInfoTitle = (string)itemInfo[0];
                string iconInfoSubline = (string)itemInfo[4];
                string iconInfoTag = (string)itemInfo[5];
                object[] iconInfoLink = (object[])itemInfo[7];
                // A missing title falls back to category config string type 5, which is given the
                // cluster's total result count.
                if (iconInfoTitle == null || iconInfoTitle.Length == 0)
                {
                    iconInfoTitle = m_manager.getCategoryConfigStringByType(categoryKey, totalNumOfResults.longValue(), 5);
                }
                string linkStr = null;
                // The link caption prefers the link's "label" and falls back to its "link_url"
                // when the label is null or empty.
                if (iconInfoLink != null)
                {
                    javaNet.util.Vector linkAttribs = (javaNet.util.Vector)iconInfoLink[6];
                    linkStr = SearchManager2.getValueForKey("label", linkAttribs);
                    if (linkStr == null || linkStr.Length == 0)
                    {
                        linkStr = SearchManager2.getValueForKey("link_url", linkAttribs);
                    }
                }
                // With a one-detail info area, a non-empty link caption replaces the title, and
                // the result is a single line wrapped in size escapes. Otherwise buildItemMarkup
                // builds the caption, and only its first element is kept.
                if (com.yahoo.go.skinui.ResolutionSkinData.Num_Details_For_InfoArea == 1)
                {
                    if (linkStr != null && linkStr.Length != 0)
                    {
                        iconInfoTitle = linkStr;
                    }
                    javaNet.lang.StringBuffer title = new javaNet.lang.StringBuffer();
                    title.append("\u001BS:1\u001B");
                    title.append(iconInfoTitle);
                    title.append("\u001BS0\u001B");
                    iconInfos.addElement(title.ToString());
                }
                else
                {
                    if (iconInfoSubline == null || iconInfoSubline.Length == 0)
                    {
                        iconInfoSubline = m_manager.getCategoryConfigStringByType(categoryKey, totalNumOfResults.longValue(), 7);
                    }
                    int styleId = m_manager.getCategoryItemStyleID(categoryKey);
                    styleId = 6;                    object[] markup = SearchManager2.buildItemMarkup(styleId, iconInfoTitle, iconInfoSubline, iconInfoTag, linkStr, null, null, com.yahoo.go.skinui.ResolutionSkinData.Num_Details_For_InfoArea == 2);
                    iconInfos.addElement(markup[0]);
                }
                i++;
            }
        }
        com.yahoo.go.skinui.ImageHolder[] iconsArray = new com.yahoo.go.skinui.ImageHolder[iconHolders.size()];
        iconHolders.CopyTo(iconsArray);
        string[] iconInfoArray = new string[iconInfos.size()];
        iconInfos.CopyTo(iconInfoArray);
        int[] actionsArray = new int[actions.size()];
        int size = actions.size();
        // Post-decrement walks the indices from last to first. For a size of 3 it fills indices 2,
        // 1 and 0.
        while (size-- > 0)
        {
            actionsArray[size] = ((javaNet.lang.Integer)actions.elementAt(size)).intValue();
        }
        object[] attribsArray = new object[attribs.size()];
        attribs.CopyTo(attribsArray);
        // The show-all text is category config type 9. When the cluster has an lm index,
        // Str.t[1200] replaces it.
        string showAllStr = m_manager.getCategoryConfigStringByType(categoryKey, totalNumOfResults.longValue(), 9);
        if (lmIndex != null)
        {
            showAllStr = com.yahoo.go.skinui.Str.t[1200];
        }
        // Panel state data holds the result offset at [7] and the previous limit at [8], both as
        // Longs. The last widget argument is 0 when offset >= items.Length + limit_old, else 1.
        // For example, offset 20 with 9 items and limit 10 gives 20 >= 19, so 0.
        object[] resultOffset_limit = (object[])PanelController.smGetStateData();
        long offset = ((javaNet.lang.Long)resultOffset_limit[7]).longValue();
        long limit_old = ((javaNet.lang.Long)resultOffset_limit[8]).longValue();
        if (updateOnly)
        {
            // updateOnly requires the grid to be the layout's first child. The current selection
            // is restored after the reset, and -1 (nothing selected) becomes 0.
            com.yahoo.go.skinui.ImageWidget img_grid = (com.yahoo.go.skinui.ImageWidget)l.elementAt(0);
            int y = img_grid.getSelectedSubItemIndex();
            img_grid.resetContent(RallaLin.s_thumbsInRow, com.yahoo.go.skinui.ResolutionSkinData.NumOfThumbRows, iconsArray, iconInfoArray, actionsArray, attribsArray, showAllStr, ACTION_NEXT_PAGE, new int[]{indexCluster, -1}, null, -1, -1, null, -1, -1, offset >= items.Length + limit_old ? 0 : 1);
            img_grid.selectSubItem(y == -1 ? 0 : y);
        }
        else
        {
            com.yahoo.go.skinui.ImageWidget img_grid = new com.yahoo.go.skinui.ImageWidget(RallaLin.s_thumbsInRow, com.yahoo.go.skinui.ResolutionSkinData.NumOfThumbRows, iconsArray, iconInfoArray, actionsArray, attribsArray, showAllStr, ACTION_NEXT_PAGE, new int[]{indexCluster, -1}, null, -1, -1, null, -1, -1, offset >= items.Length + limit_old ? 0 : 1);
            l.addChild(img_grid);
        }
    }

    /// <summary>
    /// Builds a single row of thumbnails from at most RallaLin.s_thumbsInRow items, capped further
    /// at 3 for the special calendar search. Missing images become empty holders so positions stay
    /// aligned with item indices.
    /// </summary>
    private void renderClusterAsIconRow(com.yahoo.go.skinui.Layout l, object[] cluster, int indexCluster)
    {
        javaNet.util.Vector iconHolders = new javaNet.util.Vector(3, 1);
        javaNet.util.Vector iconInfos = new javaNet.util.Vector(3, 1);
        javaNet.util.Vector actions = new javaNet.util.Vector(3, 1);
        javaNet.util.Vector attribs = new javaNet.util.Vector(3, 1);
        string categoryKey = (string)cluster[0];
        string lmIndex = (string)cluster[1];
        javaNet.lang.Long totalNumOfResults = (javaNet.lang.Long)cluster[2];
        object[] items = (object[])cluster[5];
        int limit = System.Math.Min(items.Length, RallaLin.s_thumbsInRow);
        if (m_manager.isSpecialSearchCalendar())
        {
            limit = System.Math.Min(3, limit);
        }
        {
            int i = 0;
            while (i < limit)
            {
                object[] itemAtl = (object[])items[i];
                object[] itemInfo = (object[])itemAtl[4];
                object[] iconInfoLink = (object[])itemInfo[7];
                com.yahoo.go.skinui.ImageHolder iconHolder = buildImageHolder(itemInfo[6], com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ, com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ, null, true, true, false);
                if (iconHolder == null)
                {
                    iconHolder = new com.yahoo.go.skinui.ImageHolder("");
                }
                string iconInfoTitle = (string)itemInfo[0];
                string linkStr = null;
                if (iconInfoLink != null)
                {
                    javaNet.util.Vector linkAttribs = (javaNet.util.Vector)iconInfoLink[6];
                    linkStr = SearchManager2.getValueForKey("label", linkAttribs);
                    if (linkStr == null || linkStr.Length == 0)
                    {
                        linkStr = SearchManager2.getValueForKey("link_url", linkAttribs);
                    }
                }
                // Any non-null link caption replaces the item title, even an empty one when both
                // label and link_url are empty.
                if (linkStr != null)
                {
                    iconInfoTitle = linkStr;
                }
                iconHolders.addElement(iconHolder);
                iconInfos.addElement(iconInfoTitle);
                actions.addElement(new javaNet.lang.Integer(m_manager.getCategoryActionOpenItem(categoryKey)));
                attribs.addElement(new object[]{new int[]{indexCluster, i}, itemInfo[7]});
                i++;
            }
        }
        com.yahoo.go.skinui.ImageHolder[] iconsArray = new com.yahoo.go.skinui.ImageHolder[iconHolders.size()];
        iconHolders.CopyTo(iconsArray);
        string[] iconInfoArray = new string[iconInfos.size()];
        iconInfos.CopyTo(iconInfoArray);
        int[] actionsArray = new int[actions.size()];
        int size = actions.size();
        while (size-- > 0)
        {
            actionsArray[size] = ((javaNet.lang.Integer)actions.elementAt(size)).intValue();
        }
        object[] attribsArray = new object[attribs.size()];
        attribs.CopyTo(attribsArray);
        // The show-all text is category config type 8, paired with the category's open-cluster
        // action. An lm index replaces the text with Str.t[1200].
        string showAllStr = m_manager.getCategoryConfigStringByType(categoryKey, totalNumOfResults.longValue(), 8);
        int open_clusload_action = m_manager.getCategoryActionOpenCluster(categoryKey);
        if (lmIndex != null)
        {
            showAllStr = com.yahoo.go.skinui.Str.t[1200];
        }
        int styleMode = 10;
        int preselectIndex = 0;
        // When every result fits in one row, the show-all entry is removed: its label is emptied,
        // its action becomes -1 and the global menu is hidden. For example, a total of 4 with 5
        // thumbs per row triggers this.
        if (totalNumOfResults.longValue() <= RallaLin.s_thumbsInRow)
        {
            styleMode |= STATEFLAG_HIDE_MENU_GLOBAL;
            showAllStr = "";
            open_clusload_action = -1;
        }
        if (m_manager.isSpecialSearchCalendar())
        {
            styleMode |= STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT;
        }
        // Calendar contexts then set the show-all label again, even when the row fits. "calendar"
        // and "calendar/agenda" use index 1188 with preselection 0, "calendar/day" uses 1189 with
        // preselection 1, and "calendar/week" uses 1190 with preselection 2. Any other context
        // keeps the label chosen earlier.
        if (m_manager.isSpecialSearchCalendar())
        {
            string searchContext = m_manager.getCurrentSearchContext();
            if (com.yahoo.go.util.Util.isEqual(searchContext, "calendar"))
            {
                showAllStr = com.yahoo.go.skinui.Str.t[1188];
            }
            else
            {
                if (com.yahoo.go.util.Util.isEqual(searchContext, "calendar/agenda"))
                {
                    showAllStr = com.yahoo.go.skinui.Str.t[1188];
                }
                else
                {
                    if (com.yahoo.go.util.Util.isEqual(searchContext, "calendar/day"))
                    {
                        showAllStr = com.yahoo.go.skinui.Str.t[1189];
                        preselectIndex = 1;
                    }
                    else
                    {
                        if (com.yahoo.go.util.Util.isEqual(searchContext, "calendar/week"))
                        {
                            showAllStr = com.yahoo.go.skinui.Str.t[1190];
                            preselectIndex = 2;
                        }
                    }
                }
            }
            styleMode |= STATEFLAG_HIDE_ONESEARCH;
        }
        // In calendar mode the column count equals limit, so up to three items fill the row.
        // Otherwise the row always has s_thumbsInRow columns, even when fewer items are present.
        com.yahoo.go.skinui.ImageWidget img_row = new com.yahoo.go.skinui.ImageWidget(m_manager.isSpecialSearchCalendar() ? limit : RallaLin.s_thumbsInRow, 1, iconsArray, iconInfoArray, actionsArray, attribsArray, showAllStr, open_clusload_action, new int[]{indexCluster, -1}, null, -1, -1, null, -1, -1, styleMode);
        img_row.setPreselectIndex(preselectIndex);
        l.addChild(img_row);
    }
}
}
