/*
 * Drives the local panel's GPS prompts, its set-location flow and its state-machine hooks.
 * startInitialGPSFlow or tryToConnectToGPS opens a dialog and keeps it in a field;
 * processInitialGPSFlow later matches a closed layout against those fields to move the flow on.
 * When the panel changes state, enteringState first prepares the state data, getStateContent then
 * builds the screen or map for m_currentState, and leavingState stores a summary once per entry.
 * persistState builds that summary from smGetStateData and the current USI state and hands it to
 * WidgetManager. notifyDestroyed undoes the panel's listener registrations.
 */
using System;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;
using String = System.String;
using Object = System.Object;
using Exception = System.Exception;
using Boolean = javaNet.lang.Boolean;
using Double = javaNet.lang.Double;

namespace com.yahoo.go.app
{
    public partial class LocalPanel2 : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
    {
        public static new void releaseInstance()
        {
            lock (typeof(LocalPanel2)) { }
        }

        /// <summary>
        /// Geocodes a typed location string. Input containing '@', '!' or '*' shows a message and
        /// stops before any lookup. When processGeoCoordinates returns null, the method returns
        /// without removing the popup or changing state.
        /// </summary>
        private void doSetLocation(String locationString)
        {
            m_inputAddLocCity_Text = locationString;
            if ((m_inputAddLocCity_Text.IndexOf("@") != -1) || (m_inputAddLocCity_Text.IndexOf("!") != -1) || (m_inputAddLocCity_Text.IndexOf("*") != -1))
            {
                showMessage(1, Str.t[297], new int[] { 19 });
                return;
            }
            createPopup_aquirePos(POPUP_AQUIERING_ADDRESS);
            Object[] locations = null;
            // The ticket is kept in m_activeTicket so that later ticket callbacks can be matched
            // to this request.
            m_activeTicket = Ticket.getUserTicket(1);
            if ((locations = processGeoCoordinates(m_activeTicket, m_inputAddLocCity_Text)) != null)
            {
                removePopup();
                // In mode 7 a single match ends the flow at once. Several matches, or any other
                // mode, push the confirm state (20) with the whole list so the user can choose.
                if (smGetUSIModeId(smGetUSI()) == 7 /* LocalController.MODE_SET_GPS_LOC */ && locations.Length == 1)
                {
                    finishSetLocationFlow(1, (Object[])locations[0]);
                }
                else
                {
                    smPushState(smCreateUSI(WIDGET_ID, 20 /* LocalController.STATE_LOCALPLANNER_CONFIRM_SETLOCATION */, smGetUSIModeId(smGetUSI())), -1, locations);
                }
            }
        }

        /// <summary>
        /// Returns true when the closed layout is one of the GPS dialogs this flow opened, so the
        /// caller treats the event as handled, and false otherwise. Each matched dialog field is
        /// set to null first, so a repeated event for the same layout is no longer matched.
        /// </summary>
        private bool processInitialGPSFlow(Layout layout, Component item)
        {
            // IMPORTANT!! updata the dialog boxes only if the next dialog is going to asking for GPS connecting!!
            if ((layout != null) && (layout == m_dialogBoxShouldStartGPS))
            {
                // Yes tries to start GPS. No takes the same path as a failed start, except that
                // the follow-up dialog goes into the non-failure field.
                m_dialogBoxShouldStartGPS = null;
                if (item == DialogBox.RESULT_YES)
                {
                    tryToConnectToGPS();
                }
                else
                {
                    GPSFlowFailedToAttach(false);
                }
                return true;
            }

            // Both follow-up dialogs offer to turn off automatic GPS. fromAutoOffDialog is saved
            // before the fields are cleared, because on No it picks which message is shown.
            if ((layout != null) && ((m_dialogBoxShouldSwitchGPSAutoOFF == layout) || (m_dialogBoxShouldSwitchGPSAutoOFFFailed == layout)))
            {
                bool fromAutoOffDialog = (m_dialogBoxShouldSwitchGPSAutoOFF == layout);
                m_dialogBoxShouldSwitchGPSAutoOFF = null;
                m_dialogBoxShouldSwitchGPSAutoOFFFailed = null;
                if (item == DialogBox.RESULT_YES)
                {
                    switchOffAutomaticGPS();
                }
                else
                {
                    // When the user declined the first prompt, the once-only menu hint is shown.
                    // When the connection attempt itself failed, the menu is disabled and a
                    // confirm dialog is shown instead.
                    if (fromAutoOffDialog)
                    {
                        showYouCanEnableGPSFromMenu();
                    }
                    else
                    {
                        // disable the menu first
                        RallaLin.s_skinMenuBar.disableMenu();
                        m_dialogBoxGPSConfirm = DialogBox.Show(this, Str.t[409], 64);
                    }
                }
                return true;
            }

            // The confirm dialog ends the flow: closing it only clears its field.
            if ((layout != null) && (layout == m_dialogBoxGPSConfirm))
            {
                m_dialogBoxGPSConfirm = null;
                return true;
            }

            return false;
        }

        private void showYouCanEnableGPSFromMenu()
        {
            // The stored flag is null until the hint has been shown once. It is then saved as
            // TRUE, so the hint appears at most once per storage.
            Boolean alreadyShow = (Boolean)StorageManager.getDataObject_NE(RMS_LOCAL_SHOWN_GPS_CAN_BE_ENABLED_IN_MENU);
            bool neverShowIt = (alreadyShow == null) ? false : alreadyShow.booleanValue(); // if never saved before, the object will be null.
            if (neverShowIt == false)
            {
                m_dialogBoxGPSConfirm = DialogBox.Show(this, Str.t[407], 64);
                StorageManager.storeDataObject_NE(RMS_LOCAL_SHOWN_GPS_CAN_BE_ENABLED_IN_MENU, Boolean.TRUE, 0);
            }
        }

        /// <summary>
        /// Turns off the stored automatic-GPS setting, refreshes the widget panel and drops this
        /// panel's GPS observer registration for ticket type 15.
        /// </summary>
        private void switchOffAutomaticGPS()
        {
            // SWITCH OFF automatic GPS-connecting!
            LocalManager.setAutomaticGPSState(false);
            updateWigdetPanel();
            m_Manager.deregisterGPSObserver(this, 15);
        }

        /// <summary>
        /// Starts a one-time GPS fix with AUTOMATIC_GPS_TIMEOUT. An exception from startGPS is
        /// caught and treated like a false result, so the user still gets the failure dialog.
        /// </summary>
        private void tryToConnectToGPS()
        {
            bool bStartSucceeded = false;
            try
            {
                bStartSucceeded = m_Manager.startGPS(this, Ticket.getUserTicket(15), LocalManager.GPS_ONE_TIME, AUTOMATIC_GPS_TIMEOUT);
            }
            catch (Exception)
            {
                // Do nothing.
            }
            if (bStartSucceeded == false)
            {
                GPSFlowFailedToAttach(true);
            }
            else
            {
                // The automatic-mode timer is started only after startGPS reports success.
                startGPSAutomaticModeTimer();
                updateWigdetPanel();
            }
        }

        /// <summary>
        /// Shows the dialog that offers to turn off automatic GPS. becauseFailed chooses which
        /// field stores it, and processInitialGPSFlow uses that field to tell a refused prompt from
        /// a failed connection.
        /// </summary>
        private void GPSFlowFailedToAttach(bool becauseFailed)
        {
            Component newDialog = DialogBox.Show(this, Str.t[408], 12);
            if (becauseFailed)
            {
                m_dialogBoxShouldSwitchGPSAutoOFFFailed = newDialog;
            }
            else
            {
                m_dialogBoxShouldSwitchGPSAutoOFF = newDialog;
            }
        }

        /// <summary>
        /// Does nothing unless the phone supports GPS and LocalManager.useGPS() is true. When GPS
        /// is not always on for the map, the user is asked first; otherwise the connection is tried
        /// straight away.
        /// </summary>
        private void startInitialGPSFlow()
        {
            if (PhoneConstants.SupportsGPS && LocalManager.useGPS())
            {
                if (!PhoneConstants.EnableGPSAlwaysOnMap)
                {
                    m_dialogBoxShouldStartGPS = DialogBox.Show(this, Str.t[421], 12);
                }
                else
                {
                    tryToConnectToGPS();
                }
            }
        }

        /// <summary>
        /// Also requires automatic GPS to be on. The check is queued on the manager with a ticket
        /// of type 18 rather than run here.
        /// </summary>
        public virtual void startCheckGPSFlow()
        {
            if (PhoneConstants.SupportsGPS && LocalManager.useGPS() && LocalManager.IsAutomaticGPSState())
            {
                Ticket t = Ticket.getUserTicket(18);
                m_Manager.scheduleAsync(this, t);
            }
        }

        /// <summary>
        /// Queues an attach request with a ticket of type 22 and starts cell-data tracking.
        /// </summary>
        public virtual void attachGPSDevice()
        {
            Ticket t = Ticket.getUserTicket(22);
            m_Manager.scheduleAsync(this, t);
            LocalManager.trackCellData(null, true, null, false);
        }

        /// <summary>
        /// Unlike tryToConnectToGPS, exceptions from startGPS are not caught here. A false result
        /// disables the menu and shows the confirm dialog directly, with no offer to turn off
        /// automatic GPS.
        /// </summary>
        public virtual void connectGPSDevice()
        {
            if (!m_Manager.startGPS(this, Ticket.getUserTicket(15), LocalManager.GPS_ONE_TIME, AUTOMATIC_GPS_TIMEOUT))
            {
                RallaLin.s_skinMenuBar.disableMenu();
                m_dialogBoxGPSConfirm = DialogBox.Show(this, Str.t[409], 64);
            }
            else
            {
                startGPSAutomaticModeTimer();
            }
        }

        /// <summary>
        /// Picks a display name in priority order: the given location's city, optionally followed
        /// by ", " and slot 2 (for example "Springfield" and "IL" give "Springfield, IL"); then a
        /// name from the locations vector; then the current search location's address.
        /// </summary>
        public virtual String getCityText(Object[] location, Vector locations)
        {
            String str = "";
            if ((location != null) && (location[1] != null) && (((String)location[1]).Length > 0))
            {
                str = (String)location[1];
                str += ((location[2] != null) && (((String)location[2]).Length > 0)) ? ", " + location[2] : "";
            }
            else if (locations != null)
            {
                // A single entry with a non-null slot 1 gives that value. Otherwise the first
                // entry with a non-null slot 3 wins. If no entry matches, the result stays "".
                if ((locations.size() == 1) && ((((Object[])locations.elementAt(0)))[1] != null))
                {
                    str = (String)((Object[])locations.elementAt(0))[1];
                }
                else
                {
                    for (int i = 0; i < locations.size(); i++)
                    {
                        if (((Object[])locations.elementAt(i))[3] != null)
                        {
                            str = (String)((Object[])locations.elementAt(i))[3];
                            break;
                        }
                    }
                }
            }
            else
            {
                // Only reached when locations is null, including the case where location is given
                // but its slot 1 is null or empty.
                str = Util.getAddressFromLoc(LocalManager.getSearchLocation(), 19);
            }
            return str;
        }

        /// <summary>
        /// Builds the component for m_currentState. Map states set isMap and return the shared
        /// m_map. Every other state returns m_layoutCurrent, which stays null for a state with no
        /// case here. persistState runs for every state that does not fail.
        /// </summary>
        public override Component getStateContent(Object[] usi, Object data)
        {
            bool isMap = false;

            if (m_currentState == -1)
            {
                throw new System.SystemException("ERROR: Local::getStateContent with state == -1!");
            }
            // Reset so a map state, or a state with no case, cannot return a layout left over from
            // an earlier state.
            m_layoutCurrent = null;

            switch (m_currentState)
            {
                case /*LocalController.NO_STATE*/ 0: /*the Local widget wide screen*/
                    m_layoutCurrent = createScreen_WidgetCenter();
                    break;
                case /*LocalController.STATE_LOAD_DIR_SELECT*/ 10: /*the screen to load directions!*/
                    m_layoutCurrent = createScreen_DDStartDest((Object[])data);
                    break;
                case /*LocalController.STATE_MAP_POIS*/ 25:
                    createScreenMapIntern(m_POIdataResult, m_searchPOIicons, m_searchMapTileType, m_searchMapZoom, m_searchMapCenter, null);
                    if (m_map != null) m_map.updateMapCommands();
                    isMap = true;
                    break;
                // The state data holds the search parameters in slot 0. Slots 1 to 5 are the
                // arguments for getCategorizedSearchResults, and slot 7 is a one-shot Boolean flag
                // for prepareMapWithSearchResults.
                case /*LocalController.STATE_MAPSEARCH_RESULTS*/ 17:
                    Object[] dataArray = null, searchParams = null;
                    if (smGetStateData() != null)
                    {
                        dataArray = (Object[])smGetStateData();
                        searchParams = (Object[])dataArray[0];
                        m_searchManager = SearchManager2.getInstance(true);
                        // The search is initialised again only when the stored parameters are not
                        // the current search. Slot 0 is then replaced with the manager's own copy
                        // of the parameters, so the next rebuild matches and skips this step.
                        if (!m_searchManager.isCurrentSearch(searchParams))
                        {
                            m_searchManager.initializeSearch(searchParams);
                            dataArray[0] = m_searchManager.getCurrentSearchParameters(false);
                        }
                        Ticket t = Ticket.getUserTicket(12, this);
                        // startPage and endPage bracket the result request on the search manager.
                        AbstractManager.startPage(m_searchManager);
                        Vector searchResults = m_searchManager.getCategorizedSearchResults(t, (String)dataArray[1], (String)dataArray[2], (Vector)dataArray[3], (String)dataArray[4], ((Long)dataArray[5]).longValue(), false);
                        AbstractManager.endPage();
                        prepareMapWithSearchResults(searchResults, dataArray[7] != null ? ((Boolean)dataArray[7]).booleanValue() : false);
                        // The flag is reset and written back, so only the first build after it was
                        // set passes true to prepareMapWithSearchResults.
                        dataArray[7] = new Boolean(false);
                        smSetStateData(dataArray);
                    }
                    if (m_map == null)
                    {
                        // If no map was created, the map parameters are read from slot 3 of the
                        // search parameters in data[0].
                        Object[] parms = (Object[])((Object[])((Object[])data)[0])[3];
                        createScreenMapIntern(m_POIdataResult, m_searchPOIicons, m_searchMapTileType, m_searchMapZoom, m_searchMapCenter, parms);
                    }
                    if (m_map != null) m_map.updateMapCommands();
                    isMap = true;
                    break;
                case /*LocalController.STATE_LOADED_DIR_LIST*/3:
                    if (m_map == null)
                    {
                        createScreenMapIntern(m_POIdataResult, m_searchPOIicons, m_searchMapTileType, m_searchMapZoom, m_searchMapCenter, (Object[])data);
                    }
                    if (m_map != null) m_map.updateMapCommands();
                    isMap = true;
                    break;
                case 7:
                    m_layoutCurrent = createScreen_GettingAround();
                    break;
                case 8:
                case /*LocalController.STATE_TRAFFIC_INDEX_LOCAL*/ 9:
                    m_layoutCurrent = createScreen_MyRoutes_Traffic();
                    break;
                case /*LocalController.STATE_PLAN_DIR_SELECT*/ 1:
                    m_layoutCurrent = createScreen_DDStartDest((Object[])data);
                    break;
                // A null data[2] means no result yet, so the loading screen is shown in its place.
                case /*LocalController.STATE_PLAN_DIR_RESULT*/ 2:
                    if (((Object[])data)[2] == null)
                        m_layoutCurrent = createScreen_Loading((Object[])data);
                    else
                        m_layoutCurrent = createScreen_DDResultList((Object[])data);
                    break;
                case /*LocalController.STATE_MAP_ROUTE*/5:
                    try
                    {
                        if (((Object[])data)[2] == null)
                        {// ..m_searchLocation == null indicates querying or searching for location...
                            m_layoutCurrent = createScreen_Loading((Object[])data); // show animation ..loading...
                        }
                        else
                        {
                            // there's a route; draw the overview map...
                            createRouteOverviewMap((Object[])data, false);
                            isMap = true;
                        }
                    }
                    catch (Exception)
                    {// Error processing directions; go back to get directions?
                        showMessage(1, Str.t[296], new int[] { 2 });
                        return null;
                    }
                    break;
                case /*LocalController.STATE_MAP_DRIVING_STEP*/6: // show turn-by-turn driving instruction!
                    try
                    {
                        // Keeps the current zoom handling only when a map already exists and a
                        // zoom is in progress.
                        bool bZoom = (m_map != null) && YMapComponent.s_isZooming;
                        createDrivingTurnPointMap((Object[])data, bZoom);
                        isMap = true;
                    }
                    catch (Exception)
                    {// Error processing directions; go back to get directions?
                        showMessage(1, Str.t[296], new int[] { 2 });
                        return null;
                    }
                    break;

                case /*LocalController.STATE_TRAFFIC_DETAIL*/ 18:
                    m_layoutCurrent = createScreen_TrafficDetail();
                    break;
                case /*LocalController.STATE_SETLOCATION*/ 21:
                    m_layoutCurrent = createScreen_SetLocation(true, data);
                    break;
                case /*LocalController.STATE_LOCALSEARCH*/ 19:
                    // In mode 7 the string in data[0] is geocoded at once and the map is shown
                    // behind the popup. In other modes the data is kept in m_relatedLocations for
                    // the set-location screen.
                    if (smGetUSIModeId(smGetUSI()) == 7 /* LocalController.MODE_SET_GPS_LOC */)
                    {
                        doSetLocation((String)((Object[])data)[0]);
                        if (m_map == null)
                        {
                            createScreenMapIntern(m_POIdataResult, m_searchPOIicons, m_searchMapTileType, m_searchMapZoom, m_searchMapCenter, null);
                        }
                        isMap = true;
                    }
                    else
                    {
                        m_relatedLocations = (Object[])data;

                        m_layoutCurrent = createScreen_SetLocation(false, data);
                    }
                    break;
                case /*LocalController.STATE_LOCALPLANNER_CONFIRM_SETLOCATION*/ 20:
                    m_layoutCurrent = createScreen_ConfirmLocation((Object[])data);
                    break;
                case /*XGoLightWidget.WIDGET_STATE_SETTINGS*/ 251:
                    m_layoutCurrent = createLayoutSettings();
                    break;
            }

            persistState(data);

            if (isMap)
            {
                return m_map;
            }
            return m_layoutCurrent;
        }

        /// <summary>
        /// Builds the settings screen: a back command, a styled title row, a second text row, then
        /// the shared settings entries added by CarouselPanel for this widget.
        /// </summary>
        private Layout createLayoutSettings()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setCommands(PanelController.id2cmd(new int[] { PanelController.CID_BACK }));

            // The title text is wrapped in the skin's style markup before and after the string.
            StringBuffer title = new StringBuffer((javaNet.lang.String)"{S:1}");
            title.append(Str.t[1055]);
            title.append("{S0}");

            FTIControl ftiticket = new FTIControl(title.ToString(), null, 1, SkinManager.inst().getSkinColor(ResolutionSkinData.graphics_background,
                                    ResolutionSkinData.graphics_background_top), 768);
            ftiticket.setHorizontalAlignment(3);
            layout.addChild(ftiticket);

            ftiticket = new FTIControl(Str.t[1420], null, 0,
                                    -1, STATEFLAG_HIDE_ONESEARCH);
            layout.addChild(ftiticket);

            CarouselPanel.gsAppendSettingsItems(layout, WIDGET_ID);

            return layout;
        }

        /// <summary>
        /// Builds a summary (contentData) for the current USI state and saves it with the state
        /// data through WidgetManager.setPersistentState. The summary comes from smGetStateData,
        /// not from the argument. The slot layout of contentData (6 or 8 entries) depends on the
        /// state. States with no branch here save nothing.
        /// </summary>
        private void persistState(Object data)
        {
            Object[] dataArray = (Object[])smGetStateData();
            int state = smGetUSIStateId(smGetUSI());
            if (state == /*LocalController.STATE_LOCALPLANNER_INDEX*/ 0)
            {
                // With a map center the summary holds the two center-tile images. Without one it
                // falls back to the local icon, two strings and an Integer 10 in slot 3.
                Object[] centerTileData = getCurrentMapCenterTiles();
                Object[] contentData = null;
                if (centerTileData == null)
                {
                    contentData = new Object[6];
                    contentData[1] = IconManager.checkForCachedImageData("yicon://misc/local_coloured", true, null, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ, false);
                    contentData[4] = Str.t[1020];
                    contentData[5] = Str.t[1019];
                    contentData[3] = new Integer(10);
                }
                else
                {
                    contentData = new Object[6];
                    if (centerTileData != null)
                    {
                        contentData[1] = centerTileData[0];
                        contentData[2] = centerTileData[1];
                    }
                }
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
            else if ((state == /*LocalController.STATE_TRAFFIC_INDEX_ALL*/8) || (state == /*LocalController.STATE_TRAFFIC_INDEX_LOCAL*/9))
            {
                String iconURL = "";
                Object area = null, arr = null;
                // A missing data array is created here, so a traffic summary can still be saved
                // before enteringState has filled it.
                if (dataArray == null)
                    dataArray = new Object[6];

                dataArray[2] = new Integer(m_traffic_current_page);

                // The severity key is slot 2 of the first alert, which enteringState stores in
                // slot 3. It selects the icon, and iconURL stays "" when no mapping exists.
                if ((dataArray[3] != null) && (((Object[])dataArray[3]))[2] != null)
                {
                    Object[] severityData = m_Manager.getSeverityMapping((String)(((Object[])dataArray[3])[2]));
                    if ((severityData != null) && (severityData[1] != null))
                    {
                        iconURL = ((AbstractManager.ImageItem1)severityData[1]).getIconURL();
                    }
                }

                // Only the local traffic state uses the route in slot 5, and then only its element
                // 1. Otherwise, or when that is null, the current search location gives the city
                // text.
                if (state == /*LocalController.STATE_TRAFFIC_INDEX_LOCAL*/9)
                {
                    area = dataArray[5];
                    if (!Util.isEmpty((Object[])area) && ((Object[])area).Length > 1)
                    {
                        arr = ((Object[])area)[1];
                    }
                }

                if (arr == null)
                    arr = LocalManager.getSearchLocation();
                Object[] contentData = new Object[8];
                contentData[2] = IconManager.checkForCachedImageData(iconURL, true, null, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ, false);
                contentData[3] = getCityText((Object[])arr, null);
                // Uses the manager's alert count unless it is -1, then the size of the alert
                // vector in slot 1, else 0. For example, -1 with three stored alerts gives 3.
                contentData[7] = Util.buildString(Str.t[1033],
                        new Object[]{ new Integer((m_Manager.getCurrentTrafficAlertCount() != -1)?m_Manager.getCurrentTrafficAlertCount():
                            dataArray[1] != null?((Vector)dataArray[1]).size():0) });
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
            else if (state == /*LocalController.STATE_TRAFFIC_DETAIL*/18)
            {
                Object[] imageStyle = null;
                Object desc = null;
                if ((dataArray != null) && (dataArray[3] != null) && (((Object[])dataArray[3]))[2] != null)
                {
                    // traffic detail now assume the same as the traffic index icon style
                    imageStyle = m_Manager.getSeverityMapping((String)(((Object[])dataArray[3])[2]));
                    desc = ((Object[])dataArray[3])[3];
                }

                Object[] contentData = new Object[8];
                contentData[2] = imageStyle != null && imageStyle[1] != null ? IconManager.checkForCachedImageData(((AbstractManager.ImageItem1)imageStyle[1]).getIconURL(),
                        true, null, ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height, false) : null;
                contentData[3] = desc;
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
            else if ((state == /*LocalController.STATE_PLAN_DIR_SELECT*/1) || (state == /*LocalController.STATE_LOAD_DIR_SELECT*/10))
            {
                String startingAddress = null;
                String endingAddress = null;
                Object[] contentData = null;
                contentData = new Object[8];
                // With no data array, only slot 3 is filled, with a fixed string.
                if (dataArray == null)
                {
                    contentData[3] = Str.t[1025];
                }
                else
                {
                    contentData[3] = (state == 1) ? Str.t[1017] : ((state == 10) ? Str.t[1015] : ((state == 5) ? Str.t[1018] : null));

                    if (dataArray[0] != null)
                    {
                        startingAddress = Util.getAddressFromLoc((Object[])dataArray[0], 1);
                        if ((startingAddress != null) && (startingAddress.Length > 20))
                            startingAddress = startingAddress.Substring(0, 19);
                    }
                    else
                    {
                        startingAddress = "";
                    }
                    if (dataArray[1] != null)
                    {
                        endingAddress = Util.getAddressFromLoc((Object[])dataArray[1], 1);
                    }
                    else
                    {
                        endingAddress = "";
                    }
                    contentData[7] = Util.buildString(Str.t[1085], new String[] { startingAddress, endingAddress });

                    // Directions icon
                    contentData[2] = IconManager.checkForCachedImageData("yicon://driving/car_coloured", true, null, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, false);
                }
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
            else if ((state == /*LocalController.STATE_PLAN_DIR_RESULT*/2) || (state == /*LocalController.STATE_MAP_ROUTE*/5) || (
                 state == /*LocalController.STATE_MAP_DRIVING_STEP*/6))
            {
                String iconURL = null;
                String nextAction = null;
                String distance = null;
                String inNMiles = null;
                StringBuffer tBuf = null;
                Object[] pointDesc = null;

                tBuf = new StringBuffer();

                // The route is in slot 2, and slot 4 indexes its list of step descriptions (route
                // element 6). Each step holds the turn code in 1, the action text in 2 and the
                // distance text in 3.
                if ((dataArray != null) && (dataArray[2] != null)
                        && (dataArray[4] != null) && (((Object[])dataArray[2])[6] != null))
                {
                    // The index is not range-checked here, so slot 4 must be within the step list.
                    pointDesc = (Object[])((Object[])((Object[])dataArray[2])[6])[((Integer)dataArray[4]).intValue()];

                    distance = (String)((Object[])dataArray[2])[1];

                    inNMiles = (pointDesc != null) ? (String)pointDesc[3] : "";
                    tBuf.append(Str.t[1016]);
                    tBuf.append(" ");
                    tBuf.append(inNMiles);
                    tBuf.append(" ");
                    tBuf.append(distance);

                    nextAction = (pointDesc != null) ? (String)pointDesc[2] : "";// step turn by turn tells to
                    // turn icons: checks for cached images
                    if ((pointDesc != null) && (pointDesc[1] != null))
                    {
                        int turnCode = ((Integer)pointDesc[1]).intValue();
                        AbstractManager.ImageItem1 ii = m_Manager.getImageForTurnTypeCode(turnCode);
                        iconURL = ((ii != null) ? ii.getIconURL() : null);
                    }
                }

                // Without route data the summary holds an empty text, a null action and no icon.
                Object[] contentData = new Object[8];
                contentData[2] = (iconURL != null) ? IconManager.checkForCachedImageData(iconURL, true, null, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ, false)/*turn icons*/ : null;
                contentData[3] = nextAction;
                contentData[7] = tBuf.ToString();
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
            else if (state == /*LocalController.STATE_LOCALPLANNER_PICKLOCATION_FOR_ROUTE*/7)
            {
                Object[] contentData = null;
                contentData = new Object[6];
                contentData[1] = IconManager.checkForCachedImageData("yicon://driving/car_coloured", true, null, ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line, false); ;
                // The text is built from the number of entries in the state data array.
                contentData[4] = (dataArray != null) ? Util.buildString(Str.t[STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT], new String[] { "" + dataArray.Length }) : null;
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
            else if ((state == /*LocalController.STATE_LOADED_DIR_LIST*/3) || (state == /*LocalController.STATE_MAP_POIS*/25) || (state == /*LocalController.STATE_MAPSEARCH_RESULTS*/17))
            {
                Object[] centerTileData = null;
                // The center tiles come from the live map. If either tile is missing, the branch
                // uses the fallback icon, whose text depends on whether this is the search-results
                // state (17).
                if ((m_map != null) && (m_map.gm != null))
                {
                    centerTileData = m_map.gm.getCenterTiles();
                }
                Object[] contentData = null;
                if ((centerTileData == null) || (centerTileData[0] == null) || (centerTileData[1] == null))
                {
                    contentData = new Object[6];
                    contentData[1] = IconManager.checkForCachedImageData("yicon://misc/local_coloured", true, null, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ, false);
                    if (state == 17)
                    {
                        contentData[4] = Str.t[1419];
                    }
                    else // LocalController.STATE_LOADED_DIR_LIST || LocalController.STATE_MAP_POIS
                    {
                        contentData[4] = Str.t[1038];
                    }
                    contentData[3] = new Integer(10);
                }
                else
                {
                    contentData = new Object[6];
                    contentData[1] = centerTileData[0];
                    contentData[2] = centerTileData[1];
                }
                WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), dataArray, contentData);
            }
        }

        // Override base implementation to do something before UI transition
        public override void enteringState(Object[] currentUsi, Object data, Object[] previousUsi, int returnValue,
                                            Object returnData, int stateAction, int flags, bool visible)
        {
            // Arms leavingState to save a summary once for this entry.
            m_shouldPersistState = true;
            m_isCalledExternally = true;
            // Bit 128 in flags keeps the current map; without it the map is cleared before the new
            // state is built.
            if ((flags & 128) <= 0)
            {
                clearMap(true, true);
            }
            Object[] dataArray = null; // just for being used in tmp
            WidgetDescriptor wd = null; // just for being used in tmp
            switch (m_currentState)
            {
                case /*LocalController.STATE_LOAD_DIR_SELECT*/10:
                case /*LocalController.STATE_PLAN_DIR_SELECT*/1: // driving direction intro,
                    try
                    {
                        // Directions selection: returned data becomes the state data when there is
                        // none. Otherwise its non-null entries overwrite the matching entries.
                        if (returnData != null)
                        {
                            if (data == null)
                            {
                                smSetStateData(returnData);
                                data = returnData;
                            }
                            else
                            {
                                // The counter runs from 4 down to 0, so only the first five slots
                                // are copied.
                                for (int i = 5; --i >= 0; )
                                    if (((Object[])returnData)[i] != null)
                                        ((Object[])data)[i] = ((Object[])returnData)[i];
                            }
                        }
                        if (data != null)
                        {
                            Object[] temp = (Object[])data;
                            Object[] loc = (Object[])temp[0];

                            // Start (slot 0) and destination (slot 1) get a display address in
                            // their slot 5 when it is empty, so later screens can show it without
                            // formatting it again.
                            if ((loc != null) && (Util.isEmpty((String)loc[5])))
                            {
                                loc[5] = Util.getAddressFromLoc(loc, 1);
                            }

                            loc = (Object[])temp[1];
                            if ((loc != null) && (Util.isEmpty((String)loc[5])))
                            {
                                loc[5] = Util.getAddressFromLoc(loc, 1);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while merging or formatting shows an error message instead
                        // of leaving the state.
                        showMessage(1, Str.t[296], new int[] { -1000 });
                    }
                    break;
                case /*LocalController.STATE_PLAN_DIR_RESULT*/2: // loading driving directions; default screen..
                case /*LocalController.STATE_MAP_DRIVING_STEP*/6: // map of a turn point in driving-directions
                    if (returnData != null)
                    {// it's a way-point included from poi list page...
                        // The array references are compared, not their contents. Returned data
                        // with a different slot 0 replaces the stored state data.
                        if (((Object[])returnData)[0] != ((Object[])data)[0])
                             smSetStateData(returnData);   // overwrite the searching string
                    }
                    break;
                case /*LocalController.STATE_MAP_POIS*/25:
                    // The content descriptor holds POI data in slot 5 or location objects in slot
                    // 4. Zoom is in slot 1, tile type in slot 2 and map options in slot 6. POI
                    // data in slot 5 is used as it is.
                    Object[] contentDesc = (Object[])data;
                    if (contentDesc[5] != null)
                    {
                        m_POIdataResult = (Object[])contentDesc[5];
                        m_searchPOIicons = null;
                    }
                    else if ((contentDesc[4] != null) && (((Object[])contentDesc[4]).Length == 1))
                    {
                            Object[] locObj = (Object[])((Object[])contentDesc[4])[0];
                            if (locObj[0] != null)
                            {
                                m_POIdataResult = createPOIObjFromLocationObj((Object[])contentDesc[4]);
                                m_searchPOIicons = null;
                            }
                            else
                            {
                                Object[] d = new Object[] { Util.getAddressFromLoc(locObj, 224) };
                                smReplaceState(smCreateUSI(WIDGET_ID, /*LocalController.STATE_LOCALSEARCH*/19,  /* LocalController.MODE_SET_GPS_LOC */7), -1, d, 8);
                            }
                    }
                    else
                    {
                        m_POIdataResult = createPOIObjFromLocationObj((Object[])contentDesc[4]);
                        m_searchPOIicons = null;
                    }
                    // The center is reset each time and set only when map options give exactly two
                    // non-null strings. For example, {"37.4", "-122.1"} becomes {37.4, -122.1}.
                    m_searchMapCenter = null;
                    m_searchMapZoom = (Integer)contentDesc[1];
                    m_searchMapTileType = (Integer)contentDesc[2];
                    Object[] mapOptions = (Object[])contentDesc[6];
                    if (mapOptions != null)
                    {
                        String[] center = (String[])mapOptions[0];
                        if ((center != null) && (center.Length == 2) &&
                                (center[0] != null) && (center[1] != null))
                        {
                            m_searchMapCenter = new double[] { Double.parseDouble(center[0]), Double.parseDouble(center[1]) };
                        }
                    }
                    break;
                case /*LocalController.STATE_MAPSEARCH_RESULTS*/17:
                    // default state of map, from local search or from "Near ..." button
                    if (returnData is Object[])
                    {
                        // Slots 0 and 1 of the returned data are copied into slots 5 and 6 only
                        // while no map is running, so a running map is not given new data under
                        // it.
                        if ((m_map == null) || (!m_map.isRunning()))
                        {
                            dataArray = (Object[])data;    // Special handle here for the pop-up panel item which might be removed already.
                            Object[] retArray = (Object[])returnData;
                            dataArray[5] = retArray[0];
                            dataArray[6] = retArray[1];
                            smSetStateData(dataArray);
                        }
                    }
                    break;
                case /*LocalController.STATE_MAP_SEARCH*/22:
                    doMapSearch((Object[])data);
                    break;
                case /*LocalController.STATE_LOCALSEARCH*/19:
                    // In mode 10, slot 2 holds a widget descriptor. When its flag 2 is not set, a
                    // dialog is shown, and the descriptor is attached to it for whoever handles
                    // the result.
                    if (smGetUSIModeId(currentUsi) == 10)
                    {
                        wd = (WidgetDescriptor)((Object[])data)[2];
                        if (!wd.getFlag(2))
                        {
                            m_3rdPatryDialog = DialogBox.Show(this, Str.t[1454], 12);
                            m_3rdPatryDialog.m_UserData = wd;
                        }
                    }
                    break;
                case /*XGoLightWidget.WIDGET_STATE_SETTINGS*/251:
                    break;
                case 11:
                    break;
                case /*LocalController.STATE_WEATHER_INDEX*/12:
                    break;
                case /*LocalController.STATE_MY_ROUTES_INDEX*/13:
                    break;
                case 14:
                    break;
                case /*LocalController.STATE_LOCALPLANNER_INDEX*/0:
                    break;
                case /*LocalController.STATE_LOADED_DIR_HEADER*/15:
                    break;
                case /*LocalController.STATE_LOADED_DIR_LIST*/3:
                case /*LocalController.STATE_MAP_DRIVING_TURN*/4:
                case /*LocalController.STATE_MAP_ROUTE*/5:
                    break;
                case /*LocalController.STATE_LOCALPLANNER_PICKLOCATION_FOR_ROUTE*/7:
                    break;
                case /*LocalController.STATE_TRAFFIC_INDEX_ALL*/8:
                case /*LocalController.STATE_TRAFFIC_INDEX_LOCAL*/9:
                    // Traffic index states fetch fresh data on each entry. Alerts go in slot 1,
                    // local only when the state is not 8, with the first alert in slot 3. Saved
                    // routes go in slot 4 and the current route in slot 5. The array is then
                    // written back as the state data.
                    if (data == null)
                        data = new Object[6];
                    Ticket t = Ticket.getUserTicket(11);
                    Ticket t1 = Ticket.getUserTicket(4);
                    ((Object[])data)[1] = m_Manager.getTrafficAlerts(t, m_currentState != 8, m_traffic_current_page, false, this);
                    if (((Object[])data)[1] != null)
                    {
                        Vector v = (Vector)((Object[])data)[1];
                        if (v.size() > 0)
                        {
                            ((Object[])data)[3] = v.firstElement();
                        }
                    }
                    ((Object[])data)[4] = m_Manager.getSavedRoutes(t1);
                    ((Object[])data)[5] = m_Manager.getCurrentRoute();
                    smSetStateData(data);
                    break;
                case /*LocalController.STATE_TRAFFIC_DETAIL*/ 18:
                    break;
                case /*LocalController.STATE_SETLOCATION*/21:
                    break;
            }
        }

        // Override base implementation to do something before UI transition
        public override void leavingState (Object[] currentUsi, object data, int stateAction, int flags)
        {
            // Saves a summary at most once per enteringState, because the flag is cleared before
            // saving. Map states always save. Route and traffic states save only when state data
            // exists, and all other states save nothing here.
            Object persistStateData = null;
            int currentState = 0;
            if (m_shouldPersistState)
            {
                m_shouldPersistState = false;
                persistStateData = smGetStateData(currentUsi);
                currentState = smGetUSIStateId(currentUsi);
                switch (currentState)
                {
                    case /*LocalController.STATE_LOADED_DIR_LIST*/3:
                    case /*LocalController.STATE_MAPSEARCH_RESULTS*/17:
                    case /*LocalController.STATE_MAP_POIS*/25:
                        persistState(persistStateData);
                        break;
                    case /*LocalController.STATE_PLAN_DIR_RESULT*/2:
                    case /*LocalController.STATE_MAP_ROUTE*/5:
                    case /*LocalController.STATE_MAP_DRIVING_STEP*/6:
                    case /*LocalController.STATE_TRAFFIC_INDEX_ALL*/8:
                    case /*LocalController.STATE_TRAFFIC_INDEX_LOCAL*/9:
                        if (persistStateData != null)
                            persistState(persistStateData);
                        break;
                    case /*LocalController.STATE_MAP_DRIVING_TURN*/4:
                    case /*LocalController.STATE_LOADED_DIR_HEADER*/15:
                    case /*LocalController.STATE_PLAN_DIR_SELECT*/1:
                    case /*LocalController.STATE_LOAD_DIR_SELECT*/10:
                    case /*XGoLightWidget.WIDGET_STATE_SETTINGS*/251:
                    case 11:
                    case /*LocalController.STATE_WEATHER_INDEX*/12:
                    case /*LocalController.STATE_MY_ROUTES_INDEX*/13:
                    case 14:
                    case /*LocalController.STATE_LOCALPLANNER_INDEX*/0:
                    case /*LocalController.STATE_LOCALPLANNER_PICKLOCATION_FOR_ROUTE*/7:
                    case /*LocalController.STATE_TRAFFIC_DETAIL*/18:
                    case /*LocalController.STATE_LOCALSEARCH*/19:
                    case /*LocalController.STATE_MAP_SEARCH*/22:
                    case /*LocalController.STATE_SETLOCATION*/21:
                    default:
                        break;
                }
            }
        }

        // Override base implementation to do clean up
        public override void notifyDestroyed()
        {
            // Frees the panel's resources and removes its event and idle listeners.
            freeResources();
            RallaLin.deregisterMidletEventListener(this);
            UITimerThread.removeIdleListener(this);

            // also esure it deregistered itself from SkinManager!
            if (SkinManager.inst().getKeyListener() == this)
            {
                SkinManager.inst().setKeyListener(null);
            }
        }
    }
}
