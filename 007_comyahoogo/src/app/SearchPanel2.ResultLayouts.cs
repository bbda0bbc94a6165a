/*
 * Builds the Layouts that the search panel shows in its result states: a popup that asks for user
 * text, a search box with optional "also try" suggestions, the clustered overview, a single
 * category page as a list or grid, a single item's landing page, and a generic content page. The
 * result builders share one pattern. They open an analytics page with AbstractManager.startPage
 * and request data from m_manager with a user Ticket. If nothing is available and the ticket still
 * has Ticket.NETWORK set, they keep a weak reference to the ticket in m_currentJob and return a
 * loading animation. Otherwise they add controls, commands and listeners, then call endPage and
 * persistState. Cluster arrays are read by position: [0] is the type, [1] the ID, [2] the result
 * count, [4] state title data, [5] the items and [8] a tracking string.
 */
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app
{

    public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver
    {

		/// <summary>
		/// Builds a popup that prompts for text. The label comes from the "x_dialog_label" entry of
		/// linkParams, and a drop-down input control is added before the label, so it comes first
		/// among the layout's children.
		/// </summary>
		private Layout createLayoutCaptureUserText(Vector linkParams, string titleIcon)
		{
			Layout layout = PanelController.createPopup(this);
			StringBuffer s = new StringBuffer();
			s.append(SearchManager2.getValueForKey("x_dialog_label", linkParams));
			FTIControl fticontrol = new FTIControl(s.ToString(), null, 4, -1, 0);
			fticontrol.setVerticalAlignment(3);
			fticontrol.setImageMargins(-1, ResolutionSkinData.CONEXTUALSEARCH_IMAGE_MARGIN, -1, -1);
			// By default the input flags combine 16 with INPUT_STANDARD. A request whose "x_type"
			// is "SMS" keeps only 16 and drops INPUT_STANDARD.
			int input_type = 16 | LineEditControl.INPUT_STANDARD;
			if (Util.isEqual("SMS", SearchManager2.getValueForKey("x_type", linkParams)))
			{
				input_type = 16;
			}
			DropDownControl2 dd = new DropDownControl2("", 0, 4, null, input_type);
			// The link parameters are stored on the control, so they stay with it when its
			// commands reach this panel.
			dd.m_UserData = linkParams;
			// The same command array is given to the drop-down and to the layout, so both offer
			// identical commands.
			Command[] commands = PanelController.id2cmd(new int[]{65557, 13});
			dd.setCommandHandling(commands, this);
			layout.addChild(dd);
			layout.addChild(fticontrol);
			layout.setCommands(commands);
			return layout;
		}

        /// <summary>
        /// Builds the search-box screen. With refine false the box always starts empty, whatever
        /// query was passed. With refine true it is prefilled with the query, and "also try"
        /// suggestions from the manager are listed below it.
        /// </summary>
        private Layout createLayoutContextualSearch(string query, bool refine)
        {

            // If the query is null, make it empty.
            if (query == null)
                query = "";

            Layout l = new Layout();
            l.setStyle(1);

            // Must run before sm_searchIcon is used in the instruction control below.
            initializeIcons(); // prepare our icons

            StringBuffer text = new StringBuffer();
            text.append("\u001Bi:0\u001B");
            text.append(Str.t[1216]);
            if (!refine)
                query = ""; // empty box

            string s = text.ToString();
            FTIControl input = new FTIControl(s, new ImageHolder[]{sm_searchIcon}, 5, -1, 0);
            input.setVerticalAlignment(3);

            // Add the instructions to the layout
            l.addChild(input);

            // Create the search box
            DropDownControl2 dd = new DropDownControl2(query, 1 | DropDownControl2.DIC_OPEN_ON_EMPTY_INPUT,
                    4,
                    null,
                    LineEditControl.INPUT_STANDARD | 16 | 2048);

            // The drop-down gets commands 65565 and CID_BACK, plus an extra CommandEx when
            // PhoneConstants.BBMenuStyle is false. The layout itself only receives the first two,
            // which are set again near the end of the method.
            Command[] cmds = PanelController.id2cmd(new int[]{65565, CID_BACK});
            if (!PhoneConstants.BBMenuStyle)
                cmds = PanelController.addCmdToArr(cmds, new CommandEx(Str.t[13], 4, 2, 0));
            dd.setCommandHandling(cmds, this); // handle back button in this panel

            // Add the search box to the layout
            l.addChild(dd);


            if (refine)
            {

                // Check if we have any "Also try".
                object[] alsoTry = m_manager.getAlsoTry();
                if (alsoTry != null)
                {

                    // Element 5 of the also-try data holds the suggestion list. A null or empty
                    // list adds nothing, not even the heading control.
                    object[] v = (object[])alsoTry[5];
                    if (v != null && v.Length != 0)
                    {
                        l.addChild(new FTIControl(Str.t[1205], null, 5, -1, 0));

                        for (int i = 0; i < v.Length; i++)
                        {
                            // Only string entries become suggestions; entries of any other type
                            // are skipped silently.
                            object o = v[i];
                            if (o is string)
                            {
                                FTIControl fti = new FTIControl((string)o, null, 4, -1, 131073);
                                // The suggestion text is attached as the control's attribute, so
                                // the ACTION_TRY_ALSO handler can get the term from the selected
                                // control.
                                fti.setAttribute(o);
                                fti.setActionId(ACTION_TRY_ALSO);
                                l.addChild(fti);
                            }
                        }
                    }
                }

            }

            l.setCommands(PanelController.id2cmd(new int[]{65565, CID_BACK}));
            l.setCommandListener(this);
            l.setLayoutListener(this);
            return l;
        }

        /// <summary>
        /// Builds the clustered results overview. A null page gives a loading animation while the
        /// request is pending, or else a text layout with only a back command. An empty page
        /// switches to the top-searches layout. Otherwise the order is: the leading ad,
        /// did-you-mean, any special header, each cluster, the update or spacer controls, a
        /// categories heading with item-less categories, a refine or new-search entry, then
        /// sharing.
        /// </summary>
        private Layout createLayoutOverview()
        {
            Ticket ticket = Ticket.getUserTicket(m_currentState, this);
            // Every early return below calls AbstractManager.endPage first, so the analytics page
            // opened here is closed before another layout is returned.
            AbstractManager.startPage(m_manager);
            m_currentPage = m_manager.getClusteredSearchResults(ticket);

            // Ticket.NETWORK on the ticket means the request is still pending. Only a weak reference to
            // the ticket is kept, so this panel does not keep a finished job alive.
            if ((ticket.flags & Ticket.NETWORK) != 0)
            {
                m_currentJob = new RallaLinWeakReference(ticket);
            }

            // Set the title to "Loading..." if needed
            setLoadingTitle(ticket, Str.t[1404]);

            if (m_currentPage == null)
            {
                AbstractManager.endPage();
                if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
                    return showLoadingAnimation(true, true);

                // There is nothing in the cache, let the user know.
                Layout dyingLayout = new Layout();
                dyingLayout.addText(Str.t[267]);
                dyingLayout.setCommands(PanelController.id2cmd(new int[]{CID_BACK}));
                dyingLayout.setLayoutListener(this);
                dyingLayout.setCommandListener(this);
                return dyingLayout;
            }
            else if (m_currentPage.size() == 0)
            {
                // The analytics page is closed before another layout builder takes over.
                AbstractManager.endPage();
                return createLayoutTopSearches();

            }

            Layout l = new Layout();
            l.setLayoutListener(this);
            l.setCommandListener(this);
            l.setStyle(2);
            l.addChildClusteredHeadMarker();

            //Build the commands for the overview
            bool showOneSearch = true;
            Command[] overviewPanelCommands = null;

            // When refine is supported, the refine command takes shortcut 48. showOneSearch then
            // becomes false, and it is passed as the withShortcut argument, so any one-search menu
            // item is flagged to appear without its own shortcut.
            if (m_manager.contextSupportsRefineSearch())
            {
                CommandEx refineCommand = new CommandEx(Str.t[805], 4, 0, -1);
                refineCommand.setShortCut(48);
                showOneSearch = false;
                overviewPanelCommands = new Command[]{refineCommand, PanelController.s_cmdGoToTopOfPage, PanelController.s_cmdGoToEndOfPage, RallaLin.s_cmdBack};
            }
            else
            {
                overviewPanelCommands = new Command[]{PanelController.s_cmdGoToTopOfPage, PanelController.s_cmdGoToEndOfPage, RallaLin.s_cmdBack};
            }
            // Whether the one-search item appears at all depends on contextSupportsNewSearch; the
            // second argument only chooses whether it keeps a shortcut.
            setStateFlagsForOneSearchMenuItem(m_manager.contextSupportsNewSearch(), showOneSearch);
            //Finally, add the commands to the layout
            l.setCommands(overviewPanelCommands);

            // Loop through the clusters and render them.
            m_firstItemRendered = false;
            // These per-render flags are reset before any cluster is drawn, because the render
            // helpers read and update them as they go.
            m_clickToChangeShown = false;
            m_hideNextClusterHeader = false;
            // Overview tracking carries only the current search tracking ID; the other four slots
            // stay null.
            m_currentTrackingData = createTrackingData(m_manager.getCurrentSearchTrackingID(), null, null, null, null);

            // If we have an ad, show it and don't show it with the rest of the content
            if (m_currentPage.size() > 0)
            {
                // The first cluster is offered to the ad renderer at index 0 before anything else.
                // This is why the main loop later skips index 0 when that cluster's category is an
                // advertisement, which prevents drawing it twice.
                renderClusterAsAdvertisement(l, (object[])m_currentPage.elementAt(0), 0);
            }

            //Check if there is a DYM prompt
            renderDidYouMean(l);

            //If there is a special content category, such as Today, show the header, which acts as a category button.
            if (m_manager.isSpecialSearchTodayInTheCity())
            {
                renderHeaderToday(l, true);
            }
            else if (m_manager.isSpecialSearchToday())
            {
                renderHeaderToday(l, false);
            }
            else if (m_manager.isSpecialSearchNeighborhoodGuide())
            {
                renderHeaderNeighborhoodGuide(l);
            }

            for (int i = 0; i < m_currentPage.size(); i++)
            {

                object[] cluster = (object[])m_currentPage.elementAt(i);
                string clusterType = (string)cluster[0];

                // m_titleBase is set only while it is null, so its value comes from the first
                // cluster of the page unless a title was already set. A non-null string in element
                // 0 of the cluster's state data replaces the category-based default.
                if (m_titleBase == null)
                {

                    // Start off with a default name based on the active search type
                    string title = m_manager.getCategoryStringByType(clusterType, 2);

                    // Check if the first cluster has a state title override
                    object[] stateData = (object[])cluster[4];
                    if (stateData != null)
                    {
                        string stateTitle = (string)stateData[0];
                        if (stateTitle != null)
                        {
                            title = stateTitle;
                        }
                    }
                    m_titleBase = title;
                }


                if ((i == 0 && m_manager.getCategoryIsAdvertisement(clusterType)))
                {
                    continue;
                }

                // The renderers are tried in order: ad, then special, then the generic cluster
                // renderer. A false return hands the cluster on to the next one.
                if (!renderClusterAsAdvertisement(l, cluster, i))
                {
                    if (!renderClusterAsSpecial(l, cluster, i))
                    {
                        renderCluster(l, cluster, i);
                    }
                }
            }

            // show "tap here to update"
            if (m_manager.isParsingSERP())
                l.addChild(FTIControl.getUpdateControl(Str.t[49]));

            // add an invisible control to hide the "see in new search" in the event the user scrolls down quickly.
            if (m_firstItemRendered)
            {
                // The spacer is half the height of font 0 and is invisible. It is added only when
                // at least one item was rendered.
                l.addChild((new SpacerControl(Fonts.getHeight(0) / 2)).setVisibility(false));
            }
            //Add the "Categories" breaker
            string categoriesTitle;
            // Neighbourhood-guide and default searches get different heading strings. Calendar and
            // address-book searches get no heading at all, but the head marker is still added.
            if (m_manager.isSpecialSearchNeighborhoodGuide())
            {
                categoriesTitle = Str.t[1196];
            }
            else if (m_manager.isSpecialSearchCalendar() || m_manager.isSpecialSearchAddressBook())
            {
                categoriesTitle = null; //do not want the category breaker
            }
            else
            {
                categoriesTitle = Str.t[1199];
            }
            l.addChildClusteredHeadMarker();
            if (categoriesTitle != null)
            {
                l.addHeadingText(categoriesTitle);
            }

            //Add the category items
            for (int i = 0; i < m_currentPage.size(); i++)
            {

                // Only clusters whose item array is null or empty become category entries here;
                // clusters that have items were already drawn in the loop above.
                object[] category = (object[])m_currentPage.elementAt(i);
                object[] clusterItems = (object[])category[5];
                if (clusterItems == null || clusterItems.Length == 0)
                {
                    renderCategoryItem(l, category, i);
                }

            }

            //Render the options to refine the search or search anew
            ImageHolder iconImg = IconManager.getImageHolder("yicon://search/search",
                    ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);

            // Both branches attach ACTION_REFINE_SEARCH and differ only in their label. Calendar
            // and address-book searches show neither entry.
            if (!m_manager.isSpecialSearchCalendar() && !m_manager.isSpecialSearchAddressBook())
            {
                if (m_manager.contextSupportsRefineSearch())
                {
                    FTIControl refine = createListStyleFTI(Str.t[806], 2, iconImg, null,
                                                           null, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, true,
                                                           -1, -1);
                    refine.setVerticalAlignment(3);
                    refine.setActionId(ACTION_REFINE_SEARCH);
                    l.addChild(refine);
                }
                else
                {
                    FTIControl newSearch = createListStyleFTI(Str.t[1201], 2, iconImg, null, null,
                                                              ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, true, -1, -1);
                    newSearch.setVerticalAlignment(3);
                    newSearch.setActionId(ACTION_REFINE_SEARCH);
                    l.addChild(newSearch);
                }
            }

            // While the results are still being parsed, both the share control and endPage are
            // skipped, and the update control added earlier is shown instead.
            if (!m_manager.isParsingSERP())
            {
                renderShareThisPage(l, null, true);

                // End page analytics data collection
                AbstractManager.endPage();
            }

            // The state is saved only after the whole overview has been built.
            persistState();
            return l;

        }

        /// <summary>
        /// Same as the three-argument form, with no extra loading text.
        /// </summary>
        private Layout showLoadingAnimation(bool useSearchTerm, bool useLoadingTitle)
        {
            return showLoadingAnimation(useSearchTerm, useLoadingTitle, null);
        }

        /// <summary>
        /// Chooses the loading screen in priority order. First, a non-empty search term when
        /// useSearchTerm is set gives phase 1, or 15 for Today searches. Next, a non-empty loading
        /// title when useLoadingTitle is set gives phase 1, 14, 15 or 16 depending on the special
        /// search type. Next, non-empty loadingText gives phase 20. Otherwise phase 7 is used with
        /// no text. For example, useSearchTerm true with the term "pizza" on a Today search gives
        /// phase 15 with {"pizza"}.
        /// </summary>
        private Layout showLoadingAnimation(bool useSearchTerm, bool useLoadingTitle, string loadingText)
        {

            string searchTerm = m_manager.getCurrentSearchTerm();
            int phase = 1; // default loading for loading content
            string loadingTitle;
            if (useSearchTerm && searchTerm != null && searchTerm.Length > 0)
            {
                if (m_manager.isSpecialSearchToday())
                {
                    phase = 15;
                }
                return PanelController.createAnimLoadingScreen(phase, (new string[]{searchTerm}), false, this, this);
            }
            loadingTitle = m_manager.getLoadingTitle();
            if (useLoadingTitle && loadingTitle != null && loadingTitle.Length > 0)
            {
                if (m_manager.isSpecialSearchCalendar() || m_manager.isSpecialSearchAddressBook())
                {
                    phase = 14;
                }
                else if (m_manager.isSpecialSearchToday())
                {
                    phase = 15;
                }
                else if (m_manager.isSpecialSearchNeighborhoodGuide()) {
                    phase = 16;
                }
                return PanelController.createAnimLoadingScreen(phase, new string[]{loadingTitle}, false, this, this);
            }
            else if (!Util.isEmpty(loadingText))
            {
                return PanelController.createAnimLoadingScreen(20, new string[]{loadingText}, false, this, this);
            }

            // Create a loading screen.
            return PanelController.createAnimLoadingScreen(7, null, false, this, this);
        }

        private Layout createLayoutCluster()
        {
            // State data slots: [5] is the cluster filter, [6] the sort order, [7] the result
            // count and [8] the starting ordinal. Slots [7] and [8] are unboxed directly, so they
            // must hold Long values.
            object[] stateData = (object[])PanelController.smGetStateData();
            string clusterFilter = (string)stateData[5];
            Vector sortOrder = (Vector)stateData[6];
            long resultCount = ((Long)stateData[7]).longValue();
            long ordinalStart = ((Long)stateData[8]).longValue();

            Ticket ticket = Ticket.getUserTicket(m_currentState, this);
            AbstractManager.startPage(m_manager);
            // Requests one page of the current category starting at ordinalStart, using the stored
            // sort order and filter.
            m_currentPage = m_manager.getCategorizedSearchResults(ticket, smCurrentCategory(), smCurrentSubCategory(), sortOrder, clusterFilter, ordinalStart, false);

            // Set the title to "Loading..." if needed
            setLoadingTitle(ticket, Str.t[1404]);

            // A null page with no pending request does not return here. It falls through to the
            // empty-page check below, which shows the no-results text.
            if (m_currentPage == null)
            {
                AbstractManager.endPage();

                // If there isn't a page yet, that means we haven't started receiving results of the search,
                // which could take some time especially in an EDGE or GPRS area.
                // So we display the please wait animation and wait for a ticket notification.
                // The ticket is always set to pending status when we attempt to do a search request.
                if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
                {
                    m_currentJob = new RallaLinWeakReference(ticket);

                    // The placeholder shown during loading depends on the category view: view type
                    // 1 gets the search-term animation, and any other type gets an empty thumbnail
                    // grid.
                    int loadingViewType = m_manager.getCategoryViewType(smCurrentCategory());

                    if (loadingViewType == 1)
                    {
                        return showLoadingAnimation(/*useSearchTerm*/true, false);
                    }
                    else
                    {
                        // We need 3 dummy controls..
                        ImageWidget w = new ImageWidget(RallaLin.s_thumbsInRow,
                                ResolutionSkinData.NumOfThumbRows, new ImageHolder[0], new string[3], null, null, null, -1, null, null, -1, -1, null, -1, -1, 1);
                        w.setCommandListener(this);

                        // Scrolling is turned off for the placeholder grid, and it offers only
                        // command 13.
                        Layout gridLayout = new Layout();
                        gridLayout.addChild(w);
                        gridLayout.enableScrolling(false);
                        gridLayout.setCommandListener(this);
                        gridLayout.setLayoutListener(this);
                        gridLayout.setCommands(PanelController.id2cmd(new int[]{13}));

                        return gridLayout;
                    }
                }
            }


            Layout l = new Layout();
            if (Util.isEmpty(m_currentPage))
            {
                StringBuffer s = new StringBuffer();
                s.append(Str.t[268]);

                FTIControl info = new FTIControl(s.ToString(), null, 0, -1, 0);
                l.setMargin(0);
                l.setLayoutListener(this);
                l.setCommandListener(this);
                l.setCommands(PanelController.id2cmd(new int[]{598, 13}));
                l.addChild(info);
                AbstractManager.endPage();
                return l;
            }

            m_firstItemRendered = false;
            m_clickToChangeShown = false;
            m_hideNextClusterHeader = false;


            // Only the first cluster of the page is used; the whole category page is drawn from
            // it.
            object[] cluster = (object[])m_currentPage.elementAt(0);
            object[] items = (object[])cluster[5];
            object[] nextGenInfo = (object[])cluster[4];
            string clusterType = (string)cluster[0];

            // Update the amount of results available if clustering information is present.
            Long clusterResultCount = (Long)cluster[2];
            // When the cluster has its own count, that count replaces the stored result count and
            // is written back to state slot [7], so later states read the updated total.
            if (clusterResultCount != null)
            {
                stateData[7] = clusterResultCount;
                resultCount = clusterResultCount.longValue();
            }

            int nbrOfItems = items == null ? 0 : items.Length;

            // See if we have a state title override
            string stateTitle = null;
            if (nextGenInfo != null)
            {
                stateTitle = (string)nextGenInfo[1];
            }

            // If there isn't a state title, generate a title based on the current search type
            if (stateTitle == null)
            {
                stateTitle = m_manager.getCategoryStringByType(clusterType, 2);
            }
            m_titleBase = stateTitle;
            // The pagination covers ordinalStart to ordinalStart + nbrOfItems - 1 out of
            // resultCount. For example, a start of 10 with 9 items and 40 results gives positions
            // 10 to 18 of 40.
            m_titlePagination = Util.buildTitleString(null, SearchManager2.formatResultCount(resultCount),
                                                      ordinalStart, ordinalStart + nbrOfItems - 1, 1, resultCount, true);

            // remember cluster ID for when we'll need to request more content of this cluster.
            string clusterId = (string)cluster[1];
            m_currentTrackingData = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster[8], null, null, null);

            // Create more info and result count layout
            int viewType = m_manager.getCategoryViewType(clusterType);
            // View type 1 draws a list with ads, a more button, an update control and sharing.
            // View type 2 draws a non-scrolling grid. Any other type leaves the content area
            // empty.
            if (viewType == 1)
            {
                // Render the advertisement (it it exists) at the top of the page, and don't show it with the rest of the content.
                object[] ads = m_manager.getAds();
                object[] adsList = ads == null ? null : (object[])ads[5];
                if (adsList != null && adsList.Length > 0)
                {
                    // The first ad goes above the cluster; a second ad, if present, goes below the
                    // more button.
                    renderAdvertisementItem(l, ads, -1, (object[])adsList[0], 0);
                }

                // all results in one cluster.
                renderClusterTitle(l, cluster);
                renderClusterAsList(l, cluster, 0);

                // render "more"
                // We don't show more button if we reach the end of the result.
                // In that case, ordinalStart + nbrOfItems is equal to resultCount.
                if (resultCount >= nbrOfItems + ordinalStart && nbrOfItems == 9)
                {
                    renderMoreButton(l, clusterType, clusterId, 0, false, nbrOfItems < 9, resultCount);
                }

                //Render the second ad AFTER the more button
                if (adsList != null && adsList.Length > 1)
                {
                    renderAdvertisementItem(l, ads, -1, (object[])adsList[1], 1);
                }

                //If we are still parsing, render the 'tap to update'
                if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
                {
                    l.addChild(FTIControl.getUpdateControl(Str.t[49]));
                }
                //Render the "share"
                renderShareThisPage(l, null, false);
            }
            else if (viewType == 2)
            {
                // all results in one cluster.
                l.enableScrolling(false);
                renderClusterAsGrid(l, cluster, 0, false);
            }

            l.setLayoutListener(this);
            l.setCommandListener(this);
            l.setStyle(2);

            // Every category page gets the previous, next, top, end and back commands. The refine
            // command is appended only when the condition below holds.
            Command[] commands = new Command[]{PanelController.s_cmdGoToPreviousInPage, PanelController.s_cmdGoToNextInPage, PanelController.s_cmdGoToTopOfPage, PanelController.s_cmdGoToEndOfPage, RallaLin.s_cmdBack};

            bool showOneSearch = false;
            bool showOneSearchWithoutShortcut = true;
            // In USI mode 1 neither refine nor one-search is offered, so showOneSearch stays false
            // and the one-search item is hidden.
            if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) != 1)
            {
                if (m_manager.contextSupportsNewSearch())
                    showOneSearch = true;
                if (m_manager.contextSupportsRefineSearch())
                {
                    CommandEx c = new CommandEx(Str.t[805], 4, 0, -1);
                    c.setShortCut(48);
                    showOneSearchWithoutShortcut = false;
                    commands = PanelController.addCmdToArr(commands, c);
                }
            }
            setStateFlagsForOneSearchMenuItem(showOneSearch, showOneSearchWithoutShortcut);
            l.setCommands(commands);


            // A job still in progress is recorded even when some results are already drawn, so the
            // panel can follow later updates from the ticket.
            if ((ticket.flags & Ticket.NETWORK) != 0)
            {
                m_currentJob = new RallaLinWeakReference(ticket);
            }
            persistState();
            AbstractManager.endPage();
            return l;
        }

        /// <summary>
        /// Sets the one-search state flags, with three outcomes. Show with shortcut clears both
        /// HIDE_ONESEARCH and SHOW_ONESEARCH_WITHOUT_SHORTCUT. Show without shortcut clears HIDE
        /// and sets WITHOUT_SHORTCUT. Hide sets HIDE and leaves WITHOUT_SHORTCUT as it was.
        /// </summary>
        private void setStateFlagsForOneSearchMenuItem(bool showOneSearch, bool withShortcut)
        {
            int flags = PanelController.smGetCurrentFlags();
            if (showOneSearch)
            {
                if (withShortcut)
                {
                    smSetCurrentFlags(flags & ~(PanelController.STATEFLAG_HIDE_ONESEARCH | PanelController.STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT));
                }
                else
                {
                    smSetCurrentFlags((flags & ~PanelController.STATEFLAG_HIDE_ONESEARCH) | PanelController.STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT);
                }
            }
            else
            {
                smSetCurrentFlags(flags | PanelController.STATEFLAG_HIDE_ONESEARCH);
            }
        }

        /// <summary>
        /// Builds the landing page for one item. State slot [9] gives the item's position, and -1
        /// selects the first item. When no page is cached, the results are fetched again: clustered
        /// results if the back state is this widget's overview USI, otherwise the categorized
        /// results.
        /// </summary>
        private Layout createLayoutItem()
        {
            object[] stateData = (object[])PanelController.smGetStateData();

            string clusterFilter = (string)stateData[5];
            Vector sortOrder = (Vector)stateData[6];
            long ordinalStart = ((Long)stateData[8]).longValue();
            int subItemPosition = ((Integer)stateData[9]).intValue();

            m_contentPartCount = 0;
            m_firstItemRendered = false;
            AbstractManager.startPage(m_manager);
            // When m_currentPage is already set, the fetch and validation are skipped and the
            // cached page is used as it is.
            if (m_currentPage == null)
            {
                Ticket ticket = Ticket.getUserTicket(m_currentState, this);
                if (PanelController.smUsiEqual(PanelController.smGetBackStateUSI(), PanelController.smCreateUSI(m_widgetID, 1, 0)))
                {
                    m_currentPage = m_manager.getClusteredSearchResults(ticket);
                }
                else
                {
                    m_currentPage = m_manager.getCategorizedSearchResults(ticket, smCurrentCategory(), smCurrentSubCategory(), sortOrder, clusterFilter, ordinalStart, true);
                }

                // Set the title to "Loading Item..." if needed
                setLoadingTitle(ticket, Str.t[1400]);

                // A page counts as unusable when it is null, has no matching cluster, or has too
                // few items for subItemPosition. With position -1, only missing items count as an
                // error.
                bool error = false;
                if (m_currentPage == null)
                {
                    error = true;
                }
                else
                {
                    // Here we check if the current page does have the info that we need.
                    object[] cluster = findCluster();
                    object[] items = cluster == null ? null : (object[])cluster[5];
                    if (items == null || items.Length <= subItemPosition)
                    {
                        error = true;
                    }
                }
                if (error)
                {
                    // The partial page is dropped so that the next build fetches it again.
                    m_currentPage = null;
                    AbstractManager.endPage();
                    if ((ticket.flags & Ticket.NETWORK) != 0)
                    {
                        m_currentJob = new RallaLinWeakReference(ticket);
                    }
                    // Every failure returns the loading animation, but only a pending ticket is
                    // recorded as m_currentJob.
                    return showLoadingAnimation(true, false);
                }
            }
            object[] cluster2 = findCluster();
            if (cluster2 == null)
            {
                return createLayoutError(); // this really shouldn't happen.
            }

            object[] items2 = (object[])cluster2[5];
            // The requested position is clamped to the last item. For example, position 12 with 9
            // items gives index 8, and -1 gives 0.
            int index = subItemPosition == -1 ? 0 : System.Math.Min(subItemPosition, items2.Length - 1);
            // Save the cluster type, cluster ID and result count in the state data.
            stateData[1] = cluster2[0];
            stateData[2] = cluster2[1];
            if (cluster2[2] != null)
            {
                stateData[7] = cluster2[2];
            }
            long resultCountAcrossAllClusters = ((Long)stateData[7]).longValue();
            object[] item = (object[])items2[index];
            // Element 5 of an item holds already-loaded content and element 3 the entries to
            // highlight. When there is no content, it is requested below using those entries.
            Vector contentPage = (Vector)item[5];
            Vector entriesToHighlight = (Vector)item[3];

            m_currentTrackingData = createTrackingData(m_manager.getCurrentSearchTrackingID(), (string)cluster2[8], (string)item[1], null, null);

            if (contentPage == null) // no content?
            {
                Ticket ticket_landing_page = Ticket.getUserTicket(m_currentState, this);

                contentPage = m_manager.getContent(ticket_landing_page, smCurrentCategory(), smCurrentSubCategory(), entriesToHighlight, null, false, false);
                // Counts each content part requested for this page. The counter is reset to 0 at
                // the start of the method.
                m_contentPartCount++;
                if (Util.isEmpty(contentPage))
                {
                    AbstractManager.endPage();

                    // Set the title to "Loading Item..." if needed
                    setLoadingTitle(ticket_landing_page, Str.t[1400]);

                    // No content and no pending request gives a text page with only a back
                    // command.
                    if ((ticket_landing_page.flags & Ticket.NETWORK) == Ticket.NETWORK)
                    {
                        m_currentJob = new RallaLinWeakReference(ticket_landing_page);
                        return showLoadingAnimation(true, /*use loading title*/false);
                    }

                    Layout iResult = new Layout();
                    iResult.addText(Str.t[268]);
                    iResult.setCommands(PanelController.id2cmd(new int[]{CID_BACK}));
                    iResult.setLayoutListener(this);
                    iResult.setCommandListener(this);
                    return iResult;
                }
            }

            // The item's overall position, index plus ordinalStart. For example, start 10 and
            // index 2 give 12: a next command is added when more than 12 results exist, and a
            // previous command when 12 > 1.
            long numAccessibleAcrossAllClustersAfterThis = index + ordinalStart;
            Vector commandPage = new Vector(2, 2);
            commandPage.addElement(PanelController.s_cmdGoToTopOfPage);
            commandPage.addElement(PanelController.s_cmdGoToEndOfPage);
            // In special categories, navigation stays inside the cluster. A neighbouring item gets
            // a command only if its action opens items, which is getCategoryActionOpenItem
            // returning 1. The previous neighbour uses shortcut 49 and the next uses shortcut 51.
            if (m_manager.getCategoryIsSpecial(smCurrentCategory()))
            {
                int localPrevIndex = index - 1; // look backwards in the local items per cluster.
                int localNextIndex = index + 1;// look forward in the local items per cluster.

                if (localPrevIndex >= 0)
                {
                    object[] previousItem = (object[])items2[localPrevIndex];
                    string prevAction = (string)previousItem[0];
                    if (m_manager.getCategoryActionOpenItem(prevAction) == 1)
                    {
                        commandPage.addElement(new CommandEx(Str.t[804], 4, 0, -1).setShortCut(49));
                    }
                }
                if (localNextIndex < items2.Length)
                {
                    object[] rItem = (object[])items2[localNextIndex];
                    string rAction = (string)rItem[0];
                    if (m_manager.getCategoryActionOpenItem(rAction) == 1)
                    {
                        commandPage.addElement(new CommandEx(Str.t[803], 4, 0, -1).setShortCut(51));
                    }
                }
            }
            else
            {
                if (resultCountAcrossAllClusters > numAccessibleAcrossAllClustersAfterThis)
                {
                    commandPage.addElement(new CommandEx(Str.t[803], 4, 0, -1).setShortCut(51));
                }
                if (numAccessibleAcrossAllClustersAfterThis > 1)
                {
                    commandPage.addElement(new CommandEx(Str.t[804], 4, 0, -1).setShortCut(49));
                }
            }

            Layout l = new Layout();
            renderLandingPage(l, contentPage, commandPage, entriesToHighlight, smCurrentCategory(), smCurrentSubCategory());

            renderLandingPageCommands(l, commandPage);

            // End page analytics data collection
            Ticket pageTicket = AbstractManager.endPage();

            if ((pageTicket != null) && ((pageTicket.flags & Ticket.NETWORK) != 0))
            {
                pageTicket.setTicketListener(this);
                m_currentJob = new RallaLinWeakReference(pageTicket);
            }

            // An empty landing page that is still loading is replaced by the loading animation, so
            // the recent-page and pagination updates below do not run for it.
            if (isEmptyLandingPageAndLoading(l))
            {
                return showLoadingAnimation(/*use search term*/false, false);
            }

            // remember this page ID for when the user will go to another search page.
            if (m_pageId == null)
            {
                object[] idInfo = (object[])item[2];
                if (idInfo != null)
                {
                    m_pageId = new object[6];
                    m_pageId[0] = idInfo[0];
                    m_pageId[3] = idInfo[2];
                    m_pageId[4] = idInfo[3];
                    m_pageId[5] = idInfo[4];
                }
            }

            // Missing slots are filled from the item's element 4: slot 3 from its element 0, and
            // slot 2 from attribute 4 when that is a string. If slot 3 is still empty, the title
            // base is used.
            if (m_pageId != null)
            {
                object[] idInfo2 = (object[])item[4];
                if (idInfo2 != null)
                {
                    if (m_pageId[3] == null)
                    {
                        m_pageId[3] = idInfo2[0];
                    }
                    object[] attList = (object[])idInfo2[6];
                    if (attList != null)
                    {
                        object temp = attList[4];
                        if (temp is string)
                        {
                            m_pageId[2] = (string)temp;
                        }
                    }
                }
                if (m_pageId[3] == null)
                {
                    m_pageId[3] = m_titleBase;
                }
                Integer direct = (Integer)m_pageId[1]; // only add if this is not a redirect.
                // A null redirect marker counts as a direct page, so it is added to the recent
                // list.
                if (direct == null || direct.intValue() != 2094)
                {
                    addPageToRecentList(true, null);
                }
            }

            // Update the pagination now that we have more information on what page is being displayed
            if (!m_manager.getCategoryIsSpecial(smCurrentCategory()) && resultCountAcrossAllClusters > 1)
            {
                m_titlePagination = Util.buildTitleString(null, SearchManager2.formatResultCount(resultCountAcrossAllClusters),
                                                          numAccessibleAcrossAllClustersAfterThis, numAccessibleAcrossAllClustersAfterThis, 1, resultCountAcrossAllClusters, true);
            }

            persistState();
            return l;
        }

        /// <summary>
        /// Builds a content page whose source depends on m_currentState. State 5 reads the content
        /// and highlights directly from state slots [5] and [6]. State 4 fetches the content from
        /// the manager. State 9 loads preferences. Any other state leaves the content null and
        /// leads to the loading or no-content path.
        /// </summary>
        private Layout createLayoutContentPage()
        {
            Vector contentPage = null;
            Vector entriesToHighlight = null;
            string category = null, subCategory = null, widgetSpaceID = null;
            m_contentPartCount = 0;
            m_firstItemRendered = false;
            Layout l = new Layout();
            Ticket ticket = Ticket.getUserTicket(m_currentState, this);
            AbstractManager.startPage(m_manager);
            object[] dataArr = (object[])PanelController.smGetStateData();
            category = smCurrentCategory();
            subCategory = smCurrentSubCategory();
            if (m_currentState == 5)
            {
                contentPage = (Vector)dataArr[5];
                entriesToHighlight = (Vector)dataArr[6];
            }
            else if (m_currentState == 4)
            {
                Vector clusterContent = (Vector)dataArr[5];
                Vector entriesFromCluster = (Vector)dataArr[9];
                bool resetCache = true;
                // Only an explicit Boolean.FALSE in slot [6] turns off the cache reset; null or
                // any other value keeps it on.
                if (Boolean.FALSE.Equals(dataArr[6]))
                {
                    resetCache = false;
                }
                // An explicit Boolean.TRUE in slot [10] clears ticket flag 2048 before the content
                // request is made.
                if (Boolean.TRUE.Equals(dataArr[10]))
                {
                    ticket.setFlag(2048, false);
                }
                contentPage = m_manager.getContent(ticket, category, subCategory, clusterContent, entriesFromCluster, resetCache, Boolean.TRUE.Equals(smCurrentViaFrontpage()));
                // This slot value is used later as the loading text, so while content is pending
                // it can produce the phase 20 loading screen.
                widgetSpaceID = (string)dataArr[7];
            }
            else if (m_currentState == 9)
            {
                contentPage = m_manager.getPreferences(ticket, (Vector)dataArr[5]);
            }

            if (contentPage == null) // no content?
            {
                // The ticket returned by endPage replaces the request ticket and can be null,
                // which is why it is checked before its flags are read.
                ticket = AbstractManager.endPage();
                // Set the title to "Loading Item..." if needed
                setLoadingTitle(ticket, Str.t[1400]);

                if (ticket != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
                {
                    m_currentJob = new RallaLinWeakReference(ticket);
                    return showLoadingAnimation(/*use search term*/false, false, widgetSpaceID);
                }
                l.addText(Str.t[267]);
                l.setCommands(PanelController.id2cmd(new int[]{CID_BACK}));
                l.setLayoutListener(this);
                l.setCommandListener(this);
                return l;
            }
            // i've got valid content. i can continue.
            m_contentPartCount++; // +1 because content could load possible more commands

            Vector commandPage = new Vector(2, 2);

            renderLandingPage(l, contentPage, commandPage, entriesToHighlight, category, subCategory);

            renderLandingPageCommands(l, commandPage);

            // Uses the m_widgetSpaceID field, not the local value read from state slot [7].
            m_currentTrackingData = createTrackingData(m_manager.getCurrentSearchTrackingID(), null, null, null, m_widgetSpaceID);

            // End page analytics data collection
            ticket = AbstractManager.endPage();

            if ((ticket != null) && ((ticket.flags & Ticket.NETWORK) != 0))
            {
                ticket.setTicketListener(this);
                m_currentJob = new RallaLinWeakReference(ticket);
            }

            if (isEmptyLandingPageAndLoading(l))
            {
                return showLoadingAnimation( /*use search term*/ false, false);
            }

            // Unlike the item page, this method never creates m_pageId; it only completes an
            // existing one. Slot 2 falls back to the URL of the category's icon.
            if (m_pageId != null)
            {
                if (m_pageId[3] == null)
                {
                    m_pageId[3] = m_titleBase;
                }
                if (m_pageId[2] == null && category != null && category.Length > 0)
                {
                    AbstractManager.ImageItem1 categoryIconImage = m_manager.getCategoryItemIconByType(category, 10);
                    if (categoryIconImage.url != null)
                    {
                        m_pageId[2] = categoryIconImage.url;
                    }
                }

                Integer direct = (Integer)m_pageId[1]; // only add if this is not a redirect.
                if (direct == null || direct.intValue() != 2094)
                {
                    addPageToRecentList(true, null);
                }
            }
            persistState();

            return l;
        }

    }
}
