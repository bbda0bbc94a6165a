/*
 * Builds and routes the states of a search panel. getStateContent clears the per-state fields and
 * builds one layout chosen by m_currentState. enteringState redirects entries from outside the
 * panel: the smExternalCallTo methods check a caller's data array and replace the state with a
 * fixed-slot state-data array, or pop the state if the data is malformed. The sm accessors then
 * read fixed slots of that array. persistState saves the current state, cached page data and a
 * preview bubble through WidgetManager. restoreState reads that saved data and pushes the states
 * back.
 */
using System;
using javaNet.util;
using javax.microedition.lcdui;
using Command = javax.microedition.lcdui.Command;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.pim;

namespace com.yahoo.go.app
{
    
	public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver
    {
        /// <summary>
        /// Returns the attribute, cast to UID, of the first VirtualListRendererComponent that
        /// reports needsContactFetch. It checks the fixed component first, then elements from the
        /// end of the layout backward. It returns null if nothing matches.
        /// </summary>
        private UID needContactFetch(Layout l)
        {
            // A null or empty layout returns null before getFixedComponent is called.
            if (l == null || l.size() == 0)
            {
                return null;
            }
            int num = l.size();
            Component component = l.getFixedComponent();
            // The component tested in each pass is the one fetched at the end of the previous
            // pass, so the test runs one step behind the index.
            while (--num >= 0)
            {
                if (component is VirtualListRendererComponent)
                {
                    VirtualListRendererComponent virtualListRendererComponent = (VirtualListRendererComponent)component;
                    if (virtualListRendererComponent.needsContactFetch())
                    {
                        return (UID)virtualListRendererComponent.getAttribute();
                    }
                }
                component = l.elementAt(num);
            }
            return null;
        }

        /// <summary>
        /// Re-renders the current cluster as a grid inside the layout already on screen. It fetches
        /// the results again from the manager using the cluster term, reference, total and offset
        /// held in state-data slots 5 to 8. It also rebuilds the title, tracking data and command
        /// set.
        /// </summary>
        private void updateGridViewLayout()
        {
            // The as-cast makes this a silent no-op when the navigation content is not a Layout.
            Layout layout = RallaLin.s_navContent.getContent() as Layout;
            if (layout == null)
            {
                return;
            }
            object[] stateData = (object[])smGetStateData();
            string clusterTerm = (string)stateData[5];
            Vector clusterReference = (Vector)stateData[6];
            long clusterTotal = ((javaNet.lang.Long)stateData[7]).longValue();
            long clusterOffset = ((javaNet.lang.Long)stateData[8]).longValue();
            // Only the first cluster is rendered. Its slots are read below: 0 category, 2 total, 4
            // title data, 5 rows, 8 tracking value.
            this.m_currentPage = this.m_manager.getCategorizedSearchResults(Ticket.createOfflineTicket(), this.smCurrentCategory(), this.smCurrentSubCategory(), clusterReference, clusterTerm, clusterOffset, false);
            // With no results, the general content update runs instead of the grid rendering, and
            // the layout is left unchanged.
            if (this.m_currentPage == null || this.m_currentPage.size() == 0)
            {
                RallaLin.s_rallalin.updateContent();
                return;
            }
            object[] page = (object[])this.m_currentPage.elementAt(0);
            object[] pageRows = (object[])page[5];
            object[] titleData = (object[])page[4];
            string cat = (string)page[0];
            javaNet.lang.Long newTotal = (javaNet.lang.Long)page[2];
            // A total returned with the page replaces state-data slot 7. Later readers of the
            // state data, including persistState, then see the new count.
            if (newTotal != null)
            {
                stateData[7] = newTotal;
                clusterTotal = newTotal.longValue();
            }
            int rowCount = (pageRows == null) ? 0 : pageRows.Length;
            string title = null;
            if (titleData != null)
            {
                title = (string)titleData[1];
            }
            // Title fallback order: slot 1 of the title data, then the category's type-2 string.
            if (title == null)
            {
                title = this.m_manager.getCategoryStringByType(cat, 2);
            }
            this.m_titleBase = title;
            // The range shown runs from the offset to offset + rowCount - 1. For example, offset
            // 11 with 10 rows and total 42 gives items 11 to 20 of 42.
            this.m_titlePagination = Util.buildTitleString(null, SearchManager2.formatResultCount(clusterTotal), clusterOffset, clusterOffset + (long)rowCount - 1L, 1L, clusterTotal, true);
            this.m_currentTrackingData = SearchPanel2.createTrackingData(this.m_manager.getCurrentSearchTrackingID(), (string)page[8], null, null, null);
            this.renderClusterAsGrid(layout, page, 0, true);
            // Scrolling is turned off, and this panel takes layout and command events for the
            // grid.
            layout.enableScrolling(false);
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setStyle(2);
            // These five navigation commands are always present; the search commands below are
            // only appended.
            Command[] cmds = new Command[]
			{
				PanelController.s_cmdGoToPreviousInPage, 
				PanelController.s_cmdGoToNextInPage, 
				PanelController.s_cmdGoToTopOfPage, 
				PanelController.s_cmdGoToEndOfPage, 
				RallaLin.s_cmdBack
			};
            bool showOneSearch = false;
            bool withShortcut = true;
            // New-search and refine options are considered only when the USI mode id is not 1.
            if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) != 1)
            {
                if (this.m_manager.contextSupportsNewSearch())
                {
                    showOneSearch = true;
                }
                if (this.m_manager.contextSupportsRefineSearch())
                {
                    // The refine command takes the '0' shortcut. withShortcut then becomes false,
                    // and that value is passed to setStateFlagsForOneSearchMenuItem.
                    CommandEx commandEx = new CommandEx(Str.t[805], 4, 0, -1);
                    commandEx.setShortCut('0');
                    withShortcut = false;
                    cmds = PanelController.addCmdToArr(cmds, commandEx);
                }
            }
            this.setStateFlagsForOneSearchMenuItem(showOneSearch, withShortcut);
            layout.setCommands(cmds);
            // The skin is told its commands are stale after setCommands so that the new set takes
            // effect. Queued icons for the grid are requested afterwards.
            SkinManager.inst().invalidateCommands();
            IconManager.requestQueuedIcons(true);
        }

        /// <summary>
        /// Scans m_currentPage from its last cluster to its first. It returns the cluster whose
        /// slot 0 and slot 1 match the state's category and subcategory under Util.isEqual, so with
        /// duplicates the later cluster wins. It returns null when there is no page or no match.
        /// </summary>
        private object[] findCluster()
        {
            if (this.m_currentPage != null)
            {
                string a = this.smCurrentCategory();
                string b = this.smCurrentSubCategory();
                int num = this.m_currentPage.size();
                while (num-- > 0)
                {
                    object[] cluster = (object[])this.m_currentPage.elementAt(num);
                    if (Util.isEqual(a, cluster[0]) && Util.isEqual(b, cluster[1]))
                    {
                        return cluster;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resets every per-state field first, so that titles, forms, tracking and widget data from
        /// the previous state cannot leak into the new layout. It then makes sure the manager holds
        /// the state's search, and builds the layout for m_currentState.
        /// </summary>
        public override Component getStateContent(object[] usi, object data)
        {
            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
            this.m_currentTrackingData = null;
            this.m_titleBase = null;
            this.m_titlePagination = null;
            this.m_submitLink = null;
            this.m_currentForm = null;
            this.m_currentFormFields = null;
            this.m_currentPage = null;
            this.m_pageId = null;
            this.m_switcherObjects = null;
            this.m_currentAnchorElements = null;
            this.m_widgetIsYahoo = false;
            this.m_widgetSpaceID = null;
            this.m_widgetProp = null;
            this.m_backCmd = null;
            this.m_suppressCommands = 0;
            int usistateId = PanelController.smGetUSIStateId(usi);
            Layout layout = null;
            // For USI states 1 to 3, missing search parameters produce the error layout at once,
            // which skips the switch below. Otherwise the manager is reinitialized when its
            // current search differs from the parameters in state data.
            if (usistateId == 1 || usistateId == 2 || usistateId == 3)
            {
                object[] searchParams = this.smCurrentSearchParams();
                if (searchParams == null)
                {
                    layout = this.createLayoutError();
                }
                else if (!this.m_manager.isCurrentSearch(this.smCurrentSearchParams()))
                {
                    this.m_manager.reinitializeSearch(searchParams);
                }
            }
            else if (usistateId == 4 || usistateId == 5)
            {
                object[] searchParams = this.smCurrentSearchParams();
                if (!this.m_manager.isCurrentSearch(this.smCurrentSearchParams()))
                {
                    this.m_manager.reinitializeSearch(searchParams);
                }
            }
            if (layout == null)
            {
                // The switch follows m_currentState, not the USI state id read above.
                switch (this.m_currentState)
                {
                case 0:
                    // Frontpage state 0 without state data gets the plain widget-center layout and
                    // loads the drop-down's dictionaries. With state data, it gets the YMDL
                    // variant.
                    if (PanelController.smGetStateData() == null)
                    {
                        layout = this.createLayoutWidgetCenter();
                        DropDownControl2 dropDownControl = this.m_dropEdit.get() as DropDownControl2;
                        if (dropDownControl != null)
                        {
                            dropDownControl.loadDics();
                        }
                    }else {
						layout = this.createLayoutWidgetCenterYMDL();
					}
                    break;
                case 1:
                    layout = this.createLayoutOverview();
                    break;
                case 2:
                    layout = this.createLayoutCluster();
                    break;
                case 3:
                    layout = this.createLayoutItem();
                    break;
                case 4:
                // States 4, 5 and 9 share one content-page builder, and states 10 and 11 share the
                // top-searches builder.
                case 5:
                case 9:
                    layout = this.createLayoutContentPage();
                    break;
                case 6:
                    layout = this.createLayoutSearchCustomization(false);
                    break;
                case 7:
                    layout = this.createLayoutSearchSafeSearch();
                    break;
                case 8:
                    layout = this.createLayoutRating();
                    break;
                case 10:
                case 11:
                    layout = this.createLayoutTopSearches();
                    break;
                case 12:
                    layout = this.createLayoutAddressBook();
                    break;
                case 251:
                    layout = this.createLayoutSearchCustomization(true);
                    break;
                default:
                    layout = this.createLayoutError();
                    break;
                }
            }
            // Every path records a page view. m_currentTrackingData is null here unless the chosen
            // builder set it.
            DataTracking.newPage(this.getDataTrackingProperty(), this.m_currentState, this.m_currentTrackingData);
            SkinManager.inst().setKeyListener(this);
            RallaLin.setStatusBarTitle(null);
            // A weak reference to the returned layout is kept for later use.
            this.m_centerReference = new RallaLinWeakReference(layout);
            return layout;
        }

        /// <summary>
        /// Runs on entry to a state. For a widget other than the frontpage that lands on state 0
        /// without data, it redirects to the widget's preferred entry point. Entries from outside
        /// the panel are routed to the matching smExternalCallTo method. For stateAction 1, it
        /// applies a location or column control returned by a child state.
        /// </summary>
        public override void enteringState(object[] currentUsi, object data, object[] previousUsi, int returnValue, object returnData, int stateAction, int flags, bool visible)
        {
            this.m_manager.freeResources(8);
            int usistateId = PanelController.smGetUSIStateId(currentUsi);
            // The status-bar icon is cleared only for USI state 250, and only when a status bar
            // exists.
            if (usistateId == 250 && RallaLin.s_statusBar != null)
            {
                RallaLin.s_statusBar.setTitleImageIcon(null);
            }
            // Entry points are object arrays. The code reads slot 1 as an Integer of flags, slot 2
            // as a USI and slot 3 as state data.
            if (!Util.isEqual(this.m_widgetID, "rallalin-frontpage") && usistateId == 0 && data == null)
            {
                WidgetDescriptor widgetDescriptor = WidgetManager.getInstance().getWidgetDescriptor(this.m_widgetID);
                object[] entryPoints = widgetDescriptor.getEntryPoints();
                object[] entryPoint = null;
                if (!Util.isEmpty(entryPoints))
                {
                    for (int i = 0; i < entryPoints.Length; i++)
                    {
                        object[] candidate = (object[])entryPoints[i];
                        if (candidate != null && candidate.Length > 0)
                        {
                            javaNet.lang.Integer entryFlags = (javaNet.lang.Integer)candidate[1];
                            // The first entry whose flags have bit value 2 set is preferred. Flags
                            // 3 match; flags 1 do not. When no entry has that bit, the first entry
                            // is used.
                            if (entryFlags != null && (entryFlags.intValue() & 2) == 2)
                            {
                                entryPoint = candidate;
                                break;
                            }
                        }
                    }
                    if (entryPoint == null)
                    {
                        entryPoint = (object[])entryPoints[0];
                    }
                }
                if (entryPoint != null)
                {
                    object[] entryUsi = (object[])entryPoint[2];
                    object entryData = entryPoint[3];
                    PanelController.smReplaceState(entryUsi, -1, entryData, 0);
                }
                else
                {
                    // Without any entry point, the empty state 0 is popped.
                    PanelController.smPopState();
                }
            }
            // External routing applies only in mode 4, or when the previous USI belonged to
            // another panel. Moves within this panel skip all of it.
            if (PanelController.smGetUSIModeId(currentUsi) == 4 || !Util.isEqual(PanelController.smGetUSIPanelId(previousUsi), this.m_widgetID))
            {
                if (stateAction == 0 || stateAction == 2)
                {
                    // In mode 2, the entry is left as it is, with no redirect.
                    if (PanelController.smGetUSIModeId(currentUsi) == 2)
                    {
                        return;
                    }
                    if (usistateId == 1)
                    {
                        this.smExternalCallToOverview(data);
                        return;
                    }
                    if (usistateId == 2)
                    {
                        this.smExternalCallToCluster(data);
                        return;
                    }
                    if (usistateId == 4)
                    {
                        this.smExternalCallToLandingPage(data);
                        return;
                    }
                    if (usistateId == 5)
                    {
                        this.smExternalCallToItemPage(data);
                        return;
                    }
                    // Top searches (state 10) are replaced by the news panel's feed view when a
                    // feed URL is configured. With an empty or missing URL, the state stays as it
                    // is.
                    if (usistateId == 10)
                    {
                        string feedURLTopSearches = this.m_manager.getFeedURLTopSearches();
                        if (feedURLTopSearches != null && feedURLTopSearches.Length != 0)
                        {
                            PanelController.smReplaceState(NewsPanel2.EXT_USI_FEED_VIEW, -1, new object[]
							{
								feedURLTopSearches, 
								Str.t[802], 
								new javaNet.lang.Integer(0), 
								null, 
								null, 
								this, 
								null
							});
                        }
                    }
                }
                else
                {
                    if (stateAction == 1)
                    {
                        // Return value 2 carries a location. Its validity is checked with
                        // isLocationValid(location, true) before it is used.
                        if (returnValue == 2)
                        {
                            object[] location = (object[])returnData;
                            if (Util.isLocationValid(location, true))
                            {
                                // In the overview and cluster states, the location goes through
                                // actionChooseLocation together with the list from slot 3 of the
                                // manager's location data.
                                if (PanelController.smGetUSIStateId(currentUsi) == 1 || PanelController.smGetUSIStateId(currentUsi) == 2)
                                {
                                    object[] locations = this.m_manager.getLocations();
                                    Vector item = null;
                                    if (locations != null)
                                    {
                                        item = (Vector)locations[3];
                                    }
                                    this.actionChooseLocation(location, item);
                                    return;
                                }
                                // In other states, state-data slot 3 may hold a Hashtable and slot
                                // 4 a key. When both are set, the location is stored there.
                                // Otherwise it becomes the global search location.
                                object[] stateData = (object[])PanelController.smGetStateData();
                                Hashtable hashtable = (Hashtable)stateData[3];
                                string locationKey = (string)stateData[4];
                                if (hashtable != null && locationKey != null)
                                {
                                    hashtable.put(locationKey, location);
                                    return;
                                }
                                LocalManager.setSearchLocation(location);
                                return;
                            }
                        }
                        else if (returnValue == 3)
                        {
                            // Return value 3 carries a ColumnCtrl in slot 1. It is replayed
                            // through componentAction as if it had been activated here.
                            object[] returnedData = (object[])returnData;
                            ColumnCtrl columnCtrl = (ColumnCtrl)returnedData[1];
                            if (columnCtrl != null)
                            {
                                this.componentAction(null, columnCtrl);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// State-data slot 0 holds the search parameters. Like the two accessors below, this
        /// returns null when the state data is not an object array.
        /// </summary>
        private object[] smCurrentSearchParams()
        {
            object obj = PanelController.smGetStateData();
            if (obj is object[])
            {
                return (object[])((object[])obj)[0];
            }
            return null;
        }

        private string smCurrentCategory()
        {
            object obj = PanelController.smGetStateData();
            if (obj is object[])
            {
                return (string)((object[])obj)[1];
            }
            return null;
        }

        private string smCurrentSubCategory()
        {
            object obj = PanelController.smGetStateData();
            if (obj is object[])
            {
                return (string)((object[])obj)[2];
            }
            return null;
        }

        /// <summary>
        /// Reports whether the state was reached from the frontpage. States 0 and 9 always are.
        /// Landing state 4 stores a Boolean in slot 8, and any other state yields null.
        /// </summary>
        private javaNet.lang.Boolean smCurrentViaFrontpage()
        {
            if (this.m_currentState == 0 || this.m_currentState == 9)
            {
                return javaNet.lang.Boolean.TRUE;
            }
            if (this.m_currentState == 4)
            {
                return (javaNet.lang.Boolean)((object[])PanelController.smGetStateData())[8];
            }
            return null;
        }

        /// <summary>
        /// A landing page (state 4) may carry its own widget ID in slot 11. When it does not, the
        /// panel's widget ID is used.
        /// </summary>
        private string smCurrentWidgetID()
        {
            string text = null;
            if (this.m_currentState == 4)
            {
                text = (string)((object[])PanelController.smGetStateData())[11];
            }
            if (text == null)
            {
                text = this.m_widgetID;
            }
            return text;
        }

        /// <summary>
        /// Ad data exists only in item-page state 5, in slot 7.
        /// </summary>
        private object[] smCurrentAdData()
        {
            if (this.m_currentState == 5)
            {
                return (object[])((object[])PanelController.smGetStateData())[7];
            }
            return null;
        }

        /// <summary>
        /// Accepts exactly 8 slots. The query must be a string. The context, reference, location
        /// and slot 5 must be a string, Vector, object array and Boolean, or be null. Slots 4, 6
        /// and 7 are not checked. Any failure pops the state.
        /// </summary>
        private void smExternalCallToOverview(object data)
        {
            if (data is object[])
            {
                object[] searchParams = (object[])data;
                if (searchParams.Length == 8)
                {
                    bool valid = true;
                    object query = searchParams[0];
                    object context = searchParams[1];
                    object searchReference = searchParams[2];
                    object location = searchParams[3];
                    object addToHistory = searchParams[5];
                    if (!(query is string))
                    {
                        valid = false;
                    }
                    else if (context != null && !(context is string))
                    {
                        valid = false;
                    }
                    else if (searchReference != null && !(searchReference is Vector))
                    {
                        valid = false;
                    }
                    else if (location != null && !(location is object[]))
                    {
                        valid = false;
                    }
                    else if (addToHistory != null && !(addToHistory is javaNet.lang.Boolean))
                    {
                        valid = false;
                    }
                    if (valid)
                    {
                        // The trimmed query is written back into the caller's array before the
                        // search starts, so "  pizza " becomes "pizza" there as well.
                        query = ((string)query).Trim();
                        searchParams[0] = query;
                        // A null slot 5 counts as consent to add the query to the dictionaries.
                        // Only an explicit FALSE, or an empty query after trimming, skips the
                        // dictionary and the clearing of the edit box.
                        if (!Util.isEmpty((string)query) && !javaNet.lang.Boolean.FALSE.Equals(addToHistory))
                        {
                            DropDownControl2.addStringToDicts((string)query, 1);
                            DropDownControl2 dropDownControl = this.m_dropEdit.get() as DropDownControl2;
                            if (dropDownControl != null)
                            {
                                dropDownControl.setText("");
                            }
                        }
                        this.m_manager.initializeSearch(searchParams);
                        // The state is replaced with overview state 1. Its five-slot state data
                        // starts with the manager's normalized search parameters, not the caller's
                        // array.
                        PanelController.smReplaceState(PanelController.smCreateUSI(this.m_widgetID, 1, 0), -1, new object[]
						{
							this.m_manager.getCurrentSearchParameters(false), 
							null, 
							null, 
							null, 
							null
						}, 0);
                        return;
                    }
                }
            }
            PanelController.smPopState();
        }

        /// <summary>
        /// Accepts exactly 6 slots. The category must be a string, and the other slots must have
        /// their expected type or be null. Invalid data pops the state.
        /// </summary>
        private void smExternalCallToCluster(object data)
        {
            if (data is object[])
            {
                object[] clusterData = (object[])data;
                if (clusterData.Length == 6)
                {
                    bool valid = true;
                    object categoryId = clusterData[0];
                    object subCategoryId = clusterData[1];
                    object clusterReference = clusterData[2];
                    object clusterTerm = clusterData[3];
                    object clusterOffset = clusterData[4];
                    object clusterTotal = clusterData[5];
                    if (!(categoryId is string))
                    {
                        valid = false;
                    }
                    else if (subCategoryId != null && !(subCategoryId is string))
                    {
                        valid = false;
                    }
                    else if (clusterReference != null && !(clusterReference is Vector))
                    {
                        valid = false;
                    }
                    else if (clusterTerm != null && !(clusterTerm is string))
                    {
                        valid = false;
                    }
                    else if (clusterOffset != null && !(clusterOffset is javaNet.lang.Long))
                    {
                        valid = false;
                    }
                    else if (clusterTotal != null && !(clusterTotal is javaNet.lang.Long))
                    {
                        valid = false;
                    }
                    if (valid)
                    {
                        // Builds the nine-slot cluster state data that updateGridViewLayout and
                        // restoreState read. The input order of offset (slot 4) and total (slot 5)
                        // is swapped into state slots 8 and 7. A missing total defaults to -1 and
                        // a missing offset to 1.
                        PanelController.smReplaceState(PanelController.smCreateUSI(this.m_widgetID, 2, 1), -1, new object[]
						{
							this.m_manager.getCurrentSearchParameters(false), 
							categoryId, 
							subCategoryId, 
							null, 
							null, 
							clusterTerm, 
							clusterReference, 
							(clusterTotal != null) ? clusterTotal : new javaNet.lang.Long(-1L), 
							(clusterOffset != null) ? clusterOffset : new javaNet.lang.Long(1L)
						}, 0);
                        return;
                    }
                }
            }
            PanelController.smPopState();
        }

        /// <summary>
        /// Accepts exactly 4 slots, each one typed or null. Unlike the other validators, every
        /// check runs, but the outcome is the same.
        /// </summary>
        private void smExternalCallToLandingPage(object data)
        {
            if (data is object[])
            {
                object[] landingData = (object[])data;
                if (landingData.Length == 4)
                {
                    bool valid = true;
                    object reference = landingData[0];
                    object useCachedVersion = landingData[1];
                    object loadingText = landingData[2];
                    object viaFrontpage = landingData[3];
                    if (reference != null && !(reference is Vector))
                    {
                        valid = false;
                    }
                    if (useCachedVersion != null && !(useCachedVersion is javaNet.lang.Boolean))
                    {
                        valid = false;
                    }
                    if (loadingText != null && !(loadingText is string))
                    {
                        valid = false;
                    }
                    if (viaFrontpage != null && !(viaFrontpage is javaNet.lang.Boolean))
                    {
                        valid = false;
                    }
                    if (valid)
                    {
                        // Builds the twelve-slot landing-page data, with no search parameters in
                        // slot 0 and empty strings in slots 1 and 2. The reference goes to slot 5,
                        // the cache flag to 6, the loading text to 7, and the viaFrontpage flag to
                        // 8, where smCurrentViaFrontpage reads it.
                        PanelController.smReplaceState(PanelController.smCreateUSI(this.m_widgetID, 4, 0), -1, new object[]
						{
							null, 
							"", 
							"", 
							null, 
							null, 
							reference, 
							useCachedVersion, 
							loadingText, 
							viaFrontpage, 
							null, 
							null, 
							null
						}, 0);
                        return;
                    }
                }
            }
            PanelController.smPopState();
        }

        /// <summary>
        /// Accepts exactly 5 slots. The content must be a Vector and the category a string; the
        /// other slots must be typed or null.
        /// </summary>
        private void smExternalCallToItemPage(object data)
        {
            if (data is object[])
            {
                object[] itemData = (object[])data;
                if (itemData.Length == 5)
                {
                    bool valid = true;
                    object content = itemData[0];
                    object reference = itemData[1];
                    object category = itemData[2];
                    object subCategory = itemData[3];
                    object adData = itemData[4];
                    if (!(content is Vector))
                    {
                        valid = false;
                    }
                    else if (!(category is string))
                    {
                        valid = false;
                    }
                    else if (subCategory != null && !(subCategory is string))
                    {
                        valid = false;
                    }
                    else if (reference != null && !(reference is Vector))
                    {
                        valid = false;
                    }
                    else if (adData != null && !(adData is object[]))
                    {
                        valid = false;
                    }
                    if (valid)
                    {
                        // In the eight-slot item-page data, the content goes to slot 5, the
                        // reference to 6 and the ad data to 7, where smCurrentAdData reads it.
                        PanelController.smReplaceState(PanelController.smCreateUSI(this.m_widgetID, 5, 0), -1, new object[]
						{
							this.m_manager.getCurrentSearchParameters(false), 
							category, 
							subCategory, 
							null, 
							null, 
							content, 
							reference, 
							adData
						}, 0);
                        return;
                    }
                }
            }
            PanelController.smPopState();
        }

        public override void leavingState(object[] currentUsi, object data, int stateAction, int flags)
        {
        }

        /// <summary>
        /// Rebuilds the navigation stack from data saved by persistState and returns true when the
        /// USI is handled. It returns false for state 0 outside the frontpage widget and for any
        /// state id it does not know.
        /// </summary>
        public override bool restoreState(object[] usi, object data, bool noUpdate)
        {
            if (PanelController.smGetUSIStateId(usi) == 0)
            {
                if (Util.isEqual(this.m_widgetID, "rallalin-frontpage"))
                {
                    // A flag of 1 is passed when an update is wanted, and 0 when noUpdate is set.
                    PanelController.smPushState(usi, -1, data, noUpdate ? 0 : 1);
                    return true;
                }
            }
            else
            {
                if (PanelController.smGetUSIStateId(usi) == 1)
                {
                    // Saved layout: slot 0 holds the state data, slot 1 the cached page data, and
                    // slot 2 a Boolean. FALSE means the frontpage states beneath must be pushed
                    // first, so that back navigation has somewhere to go.
                    object[] saved = (object[])data;
                    object[] overviewState = (object[])saved[0];
                    this.m_manager.restoreCachedData((object[])overviewState[0], (object[])saved[1], null, null, null, null, -1L);
                    if (javaNet.lang.Boolean.FALSE.Equals(saved[2]))
                    {
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 0, 0), -1, null, 0);
                    }
                    PanelController.smPushState(usi, -1, overviewState, noUpdate ? 0 : 1);
                    return true;
                }
                if (PanelController.smGetUSIStateId(usi) == 2)
                {
                    object[] saved = (object[])data;
                    object[] clusterState = (object[])saved[0];
                    // A five-slot overview array is derived from the cluster state's search
                    // parameters, matching the shape smExternalCallToOverview produces.
                    object[] overviewState = new object[]
					{
						clusterState[0], 
						null, 
						null, 
						null, 
						null
					};
                    // The cached results are restored with the cluster's category, subcategory,
                    // term, reference and offset (slot 8). A missing offset would throw here.
                    this.m_manager.restoreCachedData((object[])clusterState[0], (object[])saved[1], (string)clusterState[1], (string)clusterState[2], (string)clusterState[5], (Vector)clusterState[6], ((javaNet.lang.Long)clusterState[8]).longValue());
                    if (javaNet.lang.Boolean.FALSE.Equals(saved[2]))
                    {
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 0, 0), -1, null, 0);
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 1, 0), -1, overviewState, 0);
                    }
                    // The 8 is added to the usual update flag. With noUpdate false, the flags come
                    // to 9.
                    PanelController.smPushState(usi, -1, clusterState, (noUpdate ? 0 : 1) | 8);
                    return true;
                }
                if (PanelController.smGetUSIStateId(usi) == 3)
                {
                    object[] saved = (object[])data;
                    object[] itemState = (object[])saved[0];
                    // The overview and cluster arrays are rebuilt from item-state slots 0 to 2 and
                    // 5 to 8, so that state 3 restores with the full chain beneath it.
                    object[] overviewState = new object[]
					{
						itemState[0], 
						null, 
						null, 
						null, 
						null
					};
                    object[] clusterState = new object[]
					{
						itemState[0], 
						itemState[1], 
						itemState[2], 
						null, 
						null, 
						itemState[5], 
						itemState[6], 
						itemState[7], 
						itemState[8]
					};
                    this.m_manager.restoreCachedData((object[])overviewState[0], (object[])saved[1], (string)clusterState[1], (string)clusterState[2], (string)clusterState[5], (Vector)clusterState[6], ((javaNet.lang.Long)clusterState[8]).longValue());
                    if (javaNet.lang.Boolean.FALSE.Equals(saved[2]))
                    {
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 0, 0), -1, null, 0);
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 1, 0), -1, overviewState, 0);
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 2, 0), -1, clusterState, 0);
                    }
                    PanelController.smPushState(usi, -1, itemState, (noUpdate ? 0 : 1) | 8);
                    return true;
                }
                if (PanelController.smGetUSIStateId(usi) == 4)
                {
                    object[] saved = (object[])data;
                    object[] landingState = (object[])saved[1];
                    object[] cachedData = (object[])saved[2];
                    // For landing pages, slot 0 TRUE means the page was saved from the frontpage.
                    // Its search parameters are then restored and frontpage state 0 is pushed
                    // beneath it. FALSE restores the cached data with no parameters and pushes the
                    // page alone.
                    if (javaNet.lang.Boolean.TRUE.Equals(saved[0]))
                    {
                        this.m_manager.restoreCachedDataLP((object[])landingState[0], cachedData);
                        PanelController.smPushState(PanelController.smCreateUSI(this.m_widgetID, 0, 0), -1, null, 0);
                        PanelController.smPushState(usi, -1, landingState, (noUpdate ? 0 : 1) | 8);
                    }
                    else
                    {
                        this.m_manager.restoreCachedDataLP(null, cachedData);
                        PanelController.smPushState(usi, -1, landingState, (noUpdate ? 0 : 1) | 8);
                    }
                    return true;
                }
            }
            return false;
        }

        public override void updatePersistedStateAfterImageLoad()
        {
            // Saves again so that the preview rebuilt by persistState can use icon data that
            // IconManager now reports as cached.
            this.persistState();
        }

        /// <summary>
        /// Saves the current state only when this panel is the frontpage widget and the first
        /// stacked state belongs to a stock widget. State 0 saves only its USI. Landing state 4
        /// saves cached landing data. States 1 to 3 save the state data and cached results together
        /// with a preview bubble taken from one result item.
        /// </summary>
        private void persistState()
        {
            if (!object.ReferenceEquals(this.m_widgetID, "rallalin-frontpage"))
            {
                return;
            }
            WidgetManager instance = WidgetManager.getInstance();
            string usipanelId = PanelController.smGetUSIPanelId(PanelController.smGetFirstStateUSI());
            if (!instance.isStockWidget(usipanelId))
            {
                return;
            }
            string previousPanelId = PanelController.smGetUSIPanelId(PanelController.smGetPreviousStackedUSI());
            object[] stateData = (object[])PanelController.smGetStateData();
            if (this.m_currentState == 0)
            {
                instance.setPersistentState("rallalin-frontpage", PanelController.smGetUSI(), null, null);
                return;
            }
            if (this.m_currentState == 4)
            {
                Vector landingReference = (Vector)stateData[5];
                object[] cachedData = this.m_manager.createCachedDataStructureLP(this.smCurrentCategory(), this.smCurrentSubCategory(), landingReference);
                // Nothing is saved for a landing page that has no cached data or no title yet.
                if (Util.isEmpty(cachedData) || Util.isEmpty(this.m_titleBase))
                {
                    return;
                }
                object[] bubbleDataFromPageData = this.getBubbleDataFromPageData(cachedData);
                object[] saved = new object[3];
                saved[2] = cachedData;
                // When the previous panel is not the frontpage, the landing page is added to that
                // panel's persisted state. It is marked FALSE and carries a four-slot array of
                // reference, cache flag, loading text and null.
                if (!object.ReferenceEquals(previousPanelId, "rallalin-frontpage"))
                {
                    object[] data = new object[]
					{
						stateData[5], 
						stateData[6], 
						stateData[7], 
						null
					};
                    saved[0] = javaNet.lang.Boolean.FALSE;
                    saved[1] = data;
                    instance.extendPersistentState(previousPanelId, PanelController.smGetUSI(), saved, bubbleDataFromPageData);
                    return;
                }
                // When the frontpage itself is first on the stack, the full state data is saved
                // with TRUE, which restoreState uses to push frontpage state 0 beneath the page.
                if (object.ReferenceEquals(usipanelId, "rallalin-frontpage"))
                {
                    saved[0] = javaNet.lang.Boolean.TRUE;
                    saved[1] = stateData;
                    instance.setPersistentState("rallalin-frontpage", PanelController.smGetUSI(), saved, bubbleDataFromPageData);
                    return;
                }
            }
            else
            {
                object[] previewItem = null;
                string cat = null;
                bool previewFirstItem = false;
                // The overview and cluster states preview the first item of the page. Item state 3
                // previews the selected item of the matching cluster.
                if (this.m_currentState == 1)
                {
                    previewFirstItem = true;
                }
                else if (this.m_currentState == 2)
                {
                    previewFirstItem = true;
                }
                else if (this.m_currentState == 3)
                {
                    object[] cluster = this.findCluster();
                    if (cluster != null && !Util.isEmpty((object[])cluster[5]))
                    {
                        object[] items = (object[])cluster[5];
                        int itemIndex = ((javaNet.lang.Integer)stateData[9]).intValue();
                        // A stored item index of -1 selects the first item, and a larger index is
                        // clamped to the cluster's last item. For example, index 7 with 5 items
                        // gives 4.
                        itemIndex = ((itemIndex == -1) ? 0 : Math.Min(itemIndex, items.Length - 1));
                        previewItem = (object[])items[itemIndex];
                        cat = this.smCurrentCategory();
                    }
                }
                object[] bubbleData = null;
                // Advertisement clusters and clusters without items are skipped. Every pass
                // overwrites cat, so cat ends as the category of the cluster that supplied the
                // item, or of the last cluster scanned.
                if (previewFirstItem && !Util.isEmpty(this.m_currentPage))
                {
                    for (int i = 0; i < this.m_currentPage.size(); i++)
                    {
                        object[] pageCluster = (object[])this.m_currentPage.elementAt(i);
                        cat = (string)pageCluster[0];
                        if (!this.m_manager.getCategoryIsAdvertisement(cat))
                        {
                            object[] clusterItems = (object[])pageCluster[5];
                            if (!Util.isEmpty(clusterItems))
                            {
                                previewItem = (object[])clusterItems[0];
                                break;
                            }
                        }
                    }
                }
                if (previewItem != null)
                {
                    // Item slot 4 holds the details: title in 0, summary in 4 and icon data in 6.
                    object[] itemDetails = (object[])previewItem[4];
                    if (itemDetails != null)
                    {
                        string title = (string)itemDetails[0];
                        string summary = (string)itemDetails[4];
                        // For special categories, the item's own category in slot 0 replaces the
                        // cluster's category. This choice then sets the fallback title and the
                        // icon size used for the lookup.
                        if (this.m_manager.getCategoryIsSpecial(cat))
                        {
                            cat = (string)previewItem[0];
                        }
                        if (Util.isEmpty(title))
                        {
                            title = this.m_manager.getCategoryStringByType(cat, 2);
                        }
                        int categoryIconWidth = this.m_manager.getCategoryIconWidth(cat);
                        int categoryIconHeight = this.m_manager.getCategoryIconHeight(cat);
                        object[] iconData = (object[])itemDetails[6];
                        byte[] iconBytes = null;
                        if (iconData != null)
                        {
                            // Icon slot 4 is either raw bytes or a string looked up in the image
                            // cache under the key in slot 13, at the category icon size. Anything
                            // that is not bytes leaves the icon null.
                            object icon = iconData[4];
                            string key = (string)iconData[13];
                            if (icon is byte[])
                            {
                                iconBytes = (byte[])icon;
                            }
                            else
                            {
                                icon = IconManager.checkForCachedImageData((string)icon, key, true, null, categoryIconWidth, categoryIconHeight, false);
                                if (icon is byte[])
                                {
                                    iconBytes = (byte[])icon;
                                }
                            }
                        }
                        // There are two bubble shapes. Without a summary, six slots hold the icon
                        // in 1 and the title in 4. With a summary, eight slots hold the icon in 2,
                        // the title in 3 and the summary in 7. getBubbleDataFromPageData builds
                        // the same shapes.
                        if (Util.isEmpty(summary))
                        {
                            bubbleData = new object[6];
                            bubbleData[1] = iconBytes;
                            bubbleData[4] = title;
                        }
                        else
                        {
                            bubbleData = new object[8];
                            bubbleData[2] = iconBytes;
                            bubbleData[3] = title;
                            bubbleData[7] = summary;
                        }
                    }
                }
                if (bubbleData != null)
                {
                    // When the frontpage is first on the stack, the state is saved under the
                    // frontpage with FALSE, so restoreState pushes frontpage state 0 and the
                    // missing parent states beneath it.
                    if (object.ReferenceEquals(usipanelId, "rallalin-frontpage"))
                    {
                        object[] saved = new object[]
						{
							stateData, 
							this.m_manager.createCachedDataStructure(this.m_currentPage), 
							javaNet.lang.Boolean.FALSE
						};
                        instance.setPersistentState("rallalin-frontpage", PanelController.smGetUSI(), saved, bubbleData);
                        return;
                    }
                    // Otherwise, the state is added to the previous panel's persisted state with
                    // TRUE, under a copy of the USI switched to mode 2.
                    if (!object.ReferenceEquals(previousPanelId, "rallalin-frontpage"))
                    {
                        object[] saved = new object[]
						{
							stateData, 
							this.m_manager.createCachedDataStructure(this.m_currentPage), 
							javaNet.lang.Boolean.TRUE
						};
                        instance.extendPersistentState(previousPanelId, PanelController.smSetModeId(PanelController.smGetUSI(), 2), saved, bubbleData);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the preview bubble for a landing page from its cached data, using the first text
        /// found and the first icon found. A summary longer than 100 characters is cut to its first
        /// 100 and then trimmed, so a 130-character summary keeps at most 100.
        /// </summary>
        private object[] getBubbleDataFromPageData(object[] pageData)
        {
            string summary = this.m_manager.findFirstText(pageData, this.m_titleBase);
            byte[] iconBytes = this.m_manager.findFirstIcon(pageData);
            object[] bubbleData = null;
            if (!Util.isEmpty(summary))
            {
                if (summary.Length > 100)
                {
                    summary = summary.Substring(0, 100).Trim();
                }
                bubbleData = new object[8];
                bubbleData[2] = iconBytes;
                bubbleData[3] = this.m_titleBase;
                bubbleData[7] = summary;
            }
            else
            {
                bubbleData = new object[6];
                bubbleData[1] = iconBytes;
                bubbleData[4] = this.m_titleBase;
            }
            return bubbleData;
        }

        /// <summary>
        /// Accepts only a four-slot item and uses slot 3 as its reference. The reference is wrapped
        /// in a one-element Vector as an "x_reference" key-value pair.
        /// </summary>
        private void actionOpenRecentItem(object[] item)
        {
            if (item == null || item.Length != 4)
            {
                return;
            }
            Vector vector = new Vector(1, 1);
            vector.addElement(new string[]
			{
				"x_reference", 
				(string)item[3]
			});
            // Uses the same twelve-slot landing-page layout as smExternalCallToLandingPage, with
            // the cache flag in slot 6 set to TRUE.
            object[] data = new object[]
			{
				null, 
				"", 
				"", 
				null, 
				null, 
				vector, 
				javaNet.lang.Boolean.TRUE, 
				null, 
				null, 
				null, 
				null, 
				null
			};
            // Pushes landing state 4 of the frontpage widget rather than replacing the current
            // state, so back returns here.
            PanelController.smPushState(PanelController.smCreateUSI("rallalin-frontpage", 4, 0), -1, data);
        }

        /// <summary>
        /// Starts a search in the "addressbook" context for the text of each DropDownControl2 in
        /// the current layout whose text is not empty.
        /// </summary>
        private void actionStartAddressBookSearch()
        {
            Layout layout = (Layout)RallaLin.s_navContent.getContent();
            if (layout != null)
            {
                for (int i = 0; i < layout.size(); i++)
                {
                    Component component = layout.elementAt(i);
                    if (component is DropDownControl2)
                    {
                        string text = component.getText();
                        if (!Util.isEmpty(text))
                        {
                            // The eight-slot array follows the search-parameter layout that
                            // smExternalCallToOverview checks: query in slot 0, context in slot 1,
                            // and the rest null.
                            this.actionStartSearch(new object[]
							{
								text, 
								"addressbook", 
								null, 
								null, 
								null, 
								null, 
								null, 
								null
							}, true);
                        }
                    }
                }
            }
        }
    }
}
