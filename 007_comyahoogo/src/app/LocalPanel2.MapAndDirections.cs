/*
 * Builds the screens for local results and driving directions: the loading screen, the POI and
 * route maps, the start and destination form, the turn list and the saved-route picker. It also
 * handles the callbacks that end loading, report errors and free resources. The direction screens
 * read one state array, ddData, where slot 0 is the start, slot 1 the destination, slot 2 the
 * fetched route and slot 4 the selected turn index. These screens share m_map; the route-map
 * builders create it only when it is null and reuse it otherwise. A pending
 * m_resetMapCenterToCurrentLocation request is read by the next map start and then cleared, so it
 * affects one start only. freeResources uses m_nPanelModeBeforePush to decide whether the map and
 * POI data are kept.
 */
using System;
using javax.microedition.lcdui;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;
using com.yahoo.maps;
using com.yahoo.go.app.protocol;

namespace com.yahoo.go.app
{
    public partial class LocalPanel2 : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
    {
        // The command handler (LocalPanel2.Commands.cs) and the driving-directions screens here came from
        // another version, which kept these names on RallaLin and RallaLinPanel. They are pointed at
        // this version's states (the LocalController numbers named in LocalPanel2.GpsAndStates.cs), commands
        // (label ids, as this version's screens set them), action ids, tickets and popups. A name
        // whose command this version's screens never offer is -1: isCmd matches no command for it.
        private const int STATE_RESULTS = 3;                       // map of the results
        private const int STATE_DEFAULTMAP = 25;                   // map of POIs
        private const int STATE_DRIVINGDIRECTIONS = 6;             // map of one turn
        private const int STATE_REVERSEDIRECTIONS = 5;             // map of the route
        private const int STATE_DDGETROUTES = 13;                  // my routes
        private const int STATE_CHANGEROUTE = 10;                  // load directions
        private const int STATE_DDCOMPLETEADDRESSINFO_DEST = 20;   // confirm a location
        private const int STATE_GETADDRESSFROMMAP = 19;            // local search / set location
        private const int STATE_DDMAKEMEDRIVER = 11;               // states without a screen here
        private const int STATE_DDMAKEMEDRIVEREXT = 14;
        private const int STATE_SETGASMILEAGE = 16;
        private const int MODE_DEFAULT = 0;                        // the local centre
        private const int MODE_TRAFFIC_BRIEF = 8;                  // all alerts
        private const int MODE_TRAFFIC_FRONT_BRIEF = 9;            // alerts on the route
        private const int MODE_TRAFFIC_DETAIL = 18;
        private const int MODE_LOCAL_SETTING = 251;
        private const int MODE_INPUT_BACK_PREV = 2;                // list of the turns
        private const int MODE_INPUT_BACK_NEXT = 6;                // map of one turn
        private const int MODE_INPUT_ADD_SEARCH = 13;              // my routes
        private const int MODE_SET_LOCATION_ON_API = UL_MODE_DD_START;
        private const int MODE_AUTOCOMPLETE = 0;                   // front page: search entry
        private const int MODE_MAP_SEARCH = SearchPanel2.STATE_SHOW_ITEM;
        private const int TAS_SYS_SETTINGS = YahooPanel.STATE_SETTINGS;
        private const int TAS_FLG_RSTPROFILE = STATEFLAG_CONTENT_UPDATE | STATEFLAG_DONT_CLEAR_MAP;
        private const int USI_NEARBY_MODE_ID = AID_WP_FIND_NEARBY; // this version pushes its maps in mode 0
        private const int USI_FUEL_MODE_ID = AID_GET_AROUND;
        private const int USI_GEOCODE_MODE_ID = UL_MODE_MAP;
        private const int DDRESULTIDX_SELECTEDIDXONRESLIST = 4;    // selected turn, as createDrivingTurnPointMap reads it
        private const int DDINDEX_ADITEMS = 7;                     // POIs on the route, as createRouteOverviewMap reads them
        private const int LP_NETWORK_ERROR_NO_RELOADABLE_PAGE = ON_ERROR_UNSTACK_EXTERNAL;
        private const int POPUP_LOCATION_NAME = POPUP_SAVE_LOCATION;
        private const int POPUP_LOCAL_LOC_NOT_FOUND = POPUP_SAVE_SUCCESSFULL;
        private const int POPUP_FAIL_CELL_LOCATION = POPUP_LOOKING_FOR_CELL_LOC;
        private const int POPUP_LOCAL_DELETE_LOCATION = POPUP_DELETE_LOCATION;
        private const int CID_SELECT = CID_OKSELECT;
        private const int CID_OK = 21;
        private const int CID_SET_LOCATION = 65557;                // set-location input
        private const int CID_SAVE_LOCATION = 778;                 // location rows, when logged in
        private const int CID_BACK_TO_MAIN = 1391;
        private const int CID_SETTING = 1220;
        private const int CID_SETTINGS = 1220;
        private const int CID_SEARCH = 1289;                       // find nearby
        private const int CID_DIRECTIONS_HERE = 774;               // driving directions
        private const int AID_WP_DETAILS = CID_OKSELECT;           // select on the map opens the details
        private const int CID_PREV = 637;                          // traffic detail (636 is next)
        private const int CID_SCROLL_NEXT = 786;                   // turn list, shortcut 3
        private const int CID_SCROLL_PREV = 788;                   // turn list, shortcut 1
        private const int CID_SHOWONMAPFROMROUTELIST = 65558;      // the list link command
        /// <summary>
        /// Several names share 65558 (and several others share 646 or 1220), so a command that
        /// matches one of these names matches all the names that share its value.
        /// </summary>
        private const int CID_STARTNAVFROMROUTELIST = 65558;
        private const int CID_GOTO_SEARCH = 65558;
        private const int CID_ADDRESSINFO = 65558;
        private const int CID_CSK_WATCHLIST = 65558;
        private const int CMD_FLAG_NO_OSKARROW_REMOVE = 0;         // priority
        private const int CID_SAVEROUTE = 646;                     // my routes
        private const int CID_ADDFAV = 646;
        private const int CID_SAVEROUTE2G = 646;
        private const int CID_LOAD_MORE_RESULTS = 646;
        private const int CID_LOAD_MORE_SEARCH = 646;
        private const int CID_MULTISTARTDRIVING = 777;             // route map of the turn maps
        private const int CID_UPDATEROUTEFROMMAP = 640;            // zoom
        private const int CID_DDSTARTADDRINFO = AID_START_ROUTE;
        private const int CID_DDENDADDRINFO = AID_DESTINATION_ROUTE;
        private const int CID_GETROUTESDD = AID_SAVE_ROUTE;
        private const int CID_SHOWROUTES = AID_SUBMIT_DRIVEDIR;
        private const int CID_CLK_ROUTE = 15;                      // change-route popup: a saved route
        private const int CID_RESTORELAST = 16;
        private const int CID_DELETE_LOCATION = 725;               // saved-location rows, when logged in
        /// <summary>
        /// -1 matches no command, so any branch keyed on CID_GOTO_AUTOCOMPLETE is never taken.
        /// </summary>
        private const int CID_GOTO_AUTOCOMPLETE = -1;

        /// <summary>
        /// Builds the animated loading screen whose text depends on m_currentState. ddData is read
        /// only for the direction states, where slots 0 and 1 must hold start and destination
        /// location arrays. Unknown states fall back to the generic Str.t[85] text.
        /// </summary>
        private  Layout createScreen_Loading(object[] ddData)
        {
            // Locked on the panel, like mapLoaded, so the loading text is chosen while
            // m_currentState and m_map are stable.
            lock (this)
            {
                StringBuffer loadingText = new StringBuffer();
                bool enableLocationLong = false;

                switch (m_currentState)
                {
                    // For a results map, the text is the loading phrase followed by either the
                    // route name or the location being searched.
                    case STATE_RESULTS:
                    case 17:
                        loadingText.append(Str.t[191]).append("{M}");

                        // A route opened from "my routes" or from change-route is labelled with
                        // m_RouteName, not with a place.
                        if (m_nPanelModeBeforePush == STATE_DDGETROUTES ||  m_nPanelModeBeforePush == STATE_CHANGEROUTE)
                        {
                            loadingText.append(m_RouteName);
                        }
                        else
                        {
                            // Prefers the map's current location label (element 1) and falls back
                            // to the stored search location when there is no map or no current
                            // location.
                            loadingText.append(m_map == null || m_map.m_LOCcurrentLocation == null ? LocalManager.getSearchLocation()[1] : m_map.m_LOCcurrentLocation[1]);
                        }

                        enableLocationLong = true;
                        break;
                    case 1:
                    case 2:
                    // For route states the template Str.t[410] gets the start and end addresses,
                    // each wrapped in {M}...{m} markup, with a line break after the end address.
                    case STATE_DDGETROUTES:
                        {
                            StringBuffer start = new StringBuffer();
                            StringBuffer end = new StringBuffer();
                            start.append("{M}").append(
                                Util.getAddressFromLoc(((object[])ddData[0]), 1)).append("{m}");
                            end.append("{M}").append(
                                Util.getAddressFromLoc((object[])ddData[1], 1)).append("{m}").append("\n");
                            loadingText.append(Util.buildString(Str.t[410], start.ToString(), end.ToString()));
                        }
                        break;
                    case STATE_DRIVINGDIRECTIONS:
                    // Same start and end formatting as above, but with the Str.t[411] template,
                    // and the long location display is enabled.
                    case STATE_REVERSEDIRECTIONS:
                        {
                            StringBuffer start = new StringBuffer();
                            StringBuffer end = new StringBuffer();
                            start.append("{M}").append(
                                Util.getAddressFromLoc(((object[])ddData[0]), 1)).append("{m}");
                            end.append("{M}").append(
                                Util.getAddressFromLoc((object[])ddData[1], 1)).append("{m}").append("\n");
                            loadingText.append(Util.buildString(Str.t[411], start.ToString(), end.ToString()));
                            enableLocationLong = true;
                        }
                        break;
                    default:
                        loadingText.append(Str.t[85]);
                        break;
                }

                // The single-element array is the text the animation shows; the panel is passed as
                // both listeners so it receives the screen's callbacks.
                return createAnimLoadingScreen(10, new string[] { loadingText.ToString() }, enableLocationLong, this, this);
            }
        }

        /// <summary>
        /// Creates a new POI map for m_map, sets which location it centres on and marks, loads
        /// results or a single point into it, and starts it. Returns what initPOIDisplay reports
        /// about found results. An existing m_map is replaced, not reused.
        /// </summary>
        private bool createScreenMapIntern(object[] results, string[] resultIcons, Integer overrideTileType, Integer overrideZoom, double[] overrideCenter, object[] stateData)
        {
            m_map = new YMapComponent(this);
            // Fills the full display width and the navigation content height, anchored at 0,0.
            m_map.resize(0, 0, ResolutionSkinData.Display_Width, RallaLin.s_navContent.m_height);
            m_map.setCommandListener(this);

            // After the saved-routes screen (STATE_DDGETROUTES) the map starts with no current
            // location.
            if (m_previousState == STATE_DDGETROUTES || (m_previousState == STATE_CHANGEROUTE && m_previousState == STATE_DDGETROUTES))
            {
                m_map.setCurrentLocation(null);
            }
            else
            {
                // In nearby or fuel mode with state data, the map centres on the passed location
                // without marking it. Otherwise it centres on the search location and marks
                // stateData as the found location.
                int usiId = smGetUSIModeId(smGetUSI());
                // Allow the map to navigate to base location, if coming back via certain route
                if (stateData != null && (usiId == USI_NEARBY_MODE_ID || usiId == USI_FUEL_MODE_ID))
                    m_map.setCurrentLocation(stateData); // setting current location gets the map centered on it - DOES NOT MARK
                else
                {
                    m_map.setCurrentLocation(LocalManager.getSearchLocation());
                    m_map.setFindLocation(stateData); // marking location invokes the mark drawing
                }

                // Mark original search location
                if (m_searchLocation != null)
                    m_map.setSearchLocation(m_searchLocation);
             }

            

            // Set by one of three initPOIDisplay calls: an external point, a single focus point,
            // or a result list.
            bool foundResults;

            // Special case for displaying an externally supplied POI location without performing a search
            if (results == null && m_extLoc != null && m_isCalledExternally)
            {
                // Clears the saved map state before showing a location handed in from outside, so
                // that no earlier map view is restored over it.
                LocalManager.deleteMapState();
                foundResults = m_map.initPOIDisplay(new GeoPoint((string)(((object[])(m_extLoc[0])))[0], (string)((object[])(m_extLoc[0]))[1], -1), null, resultIcons, overrideTileType, overrideZoom, overrideCenter);
            }
            // Simple maps destination focus
            else if (results == null)
            {
                 // In nearby mode the focus point is the search location's coordinates. Otherwise
                 // it is stateData's, when present. With neither, a null point is passed.
                 object[] temSearchLoc = LocalManager.getSearchLocation();
                 GeoPoint temSearchPoint = null;
                 if (smGetUSIModeId(smGetUSI()) == USI_NEARBY_MODE_ID)
                 {
                     // Element 0 of a location is a string array whose first two entries become
                     // the GeoPoint's two coordinate arguments.
                     temSearchPoint = new GeoPoint(((string[])temSearchLoc[0])[0], ((string[])temSearchLoc[0])[1], -1);
                 }
                 else if (stateData != null)
                 { 
                     temSearchPoint = new GeoPoint(((string[])stateData[0])[0], ((string[])stateData[0])[1], -1);
                 }
                
                 foundResults = m_map.initPOIDisplay(temSearchPoint, null, resultIcons, overrideTileType, overrideZoom, overrideCenter);
            }
            // Simple maps results list interaction
            else
            {
                // No focus point here; the map shows the results array itself.
                foundResults = m_map.initPOIDisplay(null, results, resultIcons, overrideTileType, overrideZoom, overrideCenter);

            }

            // Let the map have the focus of handling button presses
            m_map.setEventListener(this);
            // The third argument asks for re-centring on the current location only for an internal
            // map with a pending reset request when returning from STATE_DEFAULTMAP.
            m_map.Start(null, -1,
                !m_isCalledExternally                       &&      // execute only for usual maps 
                m_resetMapCenterToCurrentLocation           &&      // ... if asked for re-center the map
                m_previousState == STATE_DEFAULTMAP);           // ... coming back from the map      

            // The reset request is cleared only in the case where it could have been used, so it
            // persists across starts from other states.
            if (m_previousState == STATE_DEFAULTMAP)
                m_resetMapCenterToCurrentLocation = false; // reset                

            if (m_map != null)
            {
                // Refreshes the softkey commands now that the map content is loaded.
                m_map.updateMapCommands();
            }

            return foundResults;
        }

        /// <summary>
        /// Copies a Vector of commands into a Command array of the same size; a null vector yields
        /// an empty array, not null.
        /// </summary>
        public static Command[] generateCommandArray(Vector vecCmds)
        {
            if (vecCmds == null) return new Command[0];
            Command[] r = new Command[vecCmds.size()];
            vecCmds.CopyTo(r);
            return r;
        }

        /// <summary>
        /// Map callback: ends the loading animation. For the two driving-direction map states it
        /// also forces a full screen redraw.
        /// </summary>
        virtual public void mapLoaded()
        {
            lock (this)
            {
                stopLoadingScreenAnim(currentLoadingScreen, this);
                if (m_currentState == STATE_DRIVINGDIRECTIONS || m_currentState == STATE_REVERSEDIRECTIONS)
                {
                    SkinManager.inst().redrawScreen();
                }
            }
        }

        /// <summary>
        /// Looks up an icon in a config vector whose entries are object[]{id string, image}. The
        /// Integer id is turned into a string and compared with element 0. For example, id 12
        /// matches the entry {"12", img} and returns img. Returns the first match, or null for a
        /// null vector or no match.
        /// </summary>
        public static AbstractManager.ImageItem1 getIconFromCfgVector(Vector v, Integer id)
        {
            if (v == null) return null;
            string strID = id.ToString();
            for (int i = 0, s = v.size(); i < s; ++i)
            {
                object[] icon = (object[])v.elementAt(i);
                if (strID.Equals(icon[0]))
                {
                    return (AbstractManager.ImageItem1)icon[1];
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the screen title as the panel's string form.
        /// </summary>
        override public string ToString()
        {
            return getTitle();
        }

        override public string getTitle()
        {
            // temp is not used on the route-map path until it is reloaded below; other states
            // ignore it.
            object[] temp = (object[])smGetStateData();
            switch (m_currentState)
            {
                case STATE_DDGETROUTES:
                    return Str.t[210];
                case STATE_DDMAKEMEDRIVER:
                case STATE_DDMAKEMEDRIVEREXT:
                    // In geocode mode both driver states and the confirm-location state show the
                    // Str.t[1452] title.
                    if (smGetUSIModeId(smGetUSI()) == USI_GEOCODE_MODE_ID)
                    {
                        return Str.t[1452];
                    }
                    else
                    {
                        return Str.t[648];
                    }
                case STATE_DDCOMPLETEADDRESSINFO_DEST:
                    if (smGetUSIModeId(smGetUSI()) == USI_GEOCODE_MODE_ID)
                    {
                        return Str.t[1452];
                    }
                    else
                    {
                        return Str.t[641];
                    }
                case 17:
                    return Str.t[643];
                case STATE_RESULTS:
                    // && binds tighter than ||, so the route name is shown after
                    // STATE_DDGETROUTES, or after STATE_CHANGEROUTE when the previous state was
                    // STATE_DDGETROUTES.
                    if (m_nPanelModeBeforePush == STATE_DDGETROUTES ||  m_nPanelModeBeforePush == STATE_CHANGEROUTE && m_previousState == STATE_DDGETROUTES)
                    {
                        return m_RouteName;
                    }
                    else
                    {
                        // Falls through three sources: the map's own title, then the search
                        // location address (format 5), then the fixed Str.t[1038] text when both
                        // are empty.
                        string temp4 = null;

                        if (m_map != null)
                        {
                            temp4 = m_map.getTitle();
                        }
                        if (temp4 == null || temp4.Length == 0)
                        {
                            temp4 = Util.getAddressFromLoc(LocalManager.getSearchLocation(), 5);
                        }

                        if (temp4 == null || temp4.Length == 0)
                        {
                            return Str.t[1038];
                        }
                        else
                        {
                            return temp4;
                        }

                    }
                case STATE_DEFAULTMAP:
                    return Str.t[1391];
                case 1:
                case 2:
                    return Str.t[774];
                case STATE_SETGASMILEAGE:
                    return Str.t[642];
                case STATE_CHANGEROUTE:
                    return Str.t[650];
                case STATE_DRIVINGDIRECTIONS:
                case STATE_REVERSEDIRECTIONS:
                    // With a turn selected, the title shows its position counted from 1 out of the
                    // total. For example, selected index 2 of 10 turn points gives position 3 of
                    // 10.
                    if (m_map != null && m_map.getSelected() >= 0)
                    {
                        return Util.buildTitleString(Str.t[1391],
                            "" + m_map.getTotalTPCount(), (long)(m_map.getSelected() + 1),
                            (long)(m_map.getSelected() + 1), (long)(1),
                            m_map.getTotalTPCount(), true);
                    }
                    else
                    {
                        temp = (object[])smGetStateData();

                        // With no selection, the title is Str.t[412] plus the destination address
                        // from state data slot 1. It falls back to Str.t[1220] when that is
                        // missing.
                        if (temp != null && temp[1] != null)
                        {
                            return Str.t[412] + Util.getAddressFromLoc(((object[])temp[1]), 65);
                        }
                        return Str.t[1220];
                    }
                case 251:
                    return Str.t[1220];
                default:
                    return Str.t[1391];
            }
        }


        /// <summary>
        /// Builds the start and destination form: a start field, a destination field, a Str.t[645]
        /// row with action 14, an optional "my routes" row and an optional show-routes button.
        /// ddData slots 0 and 1 preset the fields and may be null.
        /// </summary>
        private Layout createScreen_DDStartDest(object[] ddData)
        {
            // Frees map resources before showing a map-free form.
            m_Manager.freeResources(LocalManager.FREE_MAP);
            RallaLin.setStatusBarTitle(null);

            Layout temp = new Layout();
            temp.addChild(AdManager.getInstance().getAdItem(getWidgetId()));

            // Starting from heading 
            temp.addChild(new FTIControl(Str.t[213], null, FTIControl.TYPE_TITLE, -1, STATEFLAG_HIDE_ONESEARCH));


            FTIControl startAdd = new FTIControl("", null, FTIControl.TYPE_FTI, -1,
                FTIAssistPopup.FTI_ASSIST_FULL_AND_FTI_CONTROL);

            if (ddData != null && ddData[0] != null)
            {
                // The location array is kept as the field's attribute. Later steps use that
                // attribute, not the text, to tell a filled field from an empty one.
                startAdd.setAttribute(ddData[0]);
                startAdd.setText(
                    Util.getAddressFromLoc(((object[])ddData[0]), 65));
            }
            else
                startAdd.setText("");

            startAdd.setActionId(CID_DDSTARTADDRINFO);
            temp.addChild(startAdd);

            // Heading to
            temp.addChild(new FTIControl(Str.t[212], null, FTIControl.TYPE_TITLE, -1, STATEFLAG_HIDE_ONESEARCH));
            

            FTIControl endAdd = new FTIControl("", null, FTIControl.TYPE_FTI, -1,
                FTIAssistPopup.FTI_ASSIST_FULL_AND_FTI_CONTROL);

            if (ddData != null && ddData[1] != null)
            {
                endAdd.setAttribute(ddData[1]);
                endAdd.setText(
                    Util.getAddressFromLoc(((object[])ddData[1]), 65));
            }
            else
                endAdd.setText("");

            endAdd.setActionId(CID_DDENDADDRINFO);
            temp.addChild(endAdd);
            temp.addChild(new FTIControl(Str.t[645], null, FTIControl.TYPE_FTI, -1, FTIControl.ENABLE_SELECT).setActionId(14));
            temp.addChild(new SpacerControl());


            FTIControl myroutes = null;
            // The saved-routes entry is offered only to a logged-in user.
            if (YahooManager.isLoggedIn())
            {
                myroutes = new FTIControl(Str.t[646], null, FTIControl.TYPE_FTI, -1, FTIControl.ENABLE_SELECT);
                myroutes.setActionId(CID_GETROUTESDD);
                temp.addChild(myroutes);
                temp.addChild(new SpacerControl());
            }

            FTIControl b = null;
            // The show-routes button is left out in STATE_GETADDRESSFROMMAP, where the form is
            // used to pick an address.
            if (m_currentState != STATE_GETADDRESSFROMMAP)
            {
                b = new FTIControl(Str.t[1297], null, FTIControl.TYPE_FTI, -1, FTIControl.ENABLE_SELECT);
                b.setActionId(CID_SHOWROUTES);
                b.setHorizontalAlignment(Component.ALIGN_CENTER);
                temp.addChild(b);
                temp.addChild(new SpacerControl());
            }

            // An empty field gets placeholder text in the body colour and the centre-softkey OK
            // command. A filled field links to CID_ADDRESSINFO. This overrides the empty text set
            // above.
            if (startAdd.getAttribute() == null)
            {
                startAdd.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
                startAdd.setText(getEscaped("FC:" + Integer.toHexString(Fonts.getSkinColor(Fonts.COLOR_BODY))) + getEscaped("S:1") + Str.t[1023]);
            }
            else
                startAdd.setLinkCommand(id2cmd(CID_ADDRESSINFO));

            if (endAdd.getAttribute() == null)
            {
                endAdd.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
                endAdd.setText(getEscaped("FC:" + Integer.toHexString(Fonts.getSkinColor(Fonts.COLOR_BODY))) + getEscaped("S:1") + Str.t[1023]);
            }
            else
                endAdd.setLinkCommand(id2cmd(CID_ADDRESSINFO));
            

            temp.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, CID_BACK }));
            temp.setCommandListener(this);
            temp.setLayoutListener(this);
            // The Integer(1) attribute is stored on this form's layout.
            temp.setAttribute(new Integer(1));
            
            // Focus goes to the first thing still needed: the start if it is missing, then the
            // destination, then the show-routes button, then "my routes". With none of these, the
            // layout default applies.
            if (ddData == null || ddData[0] == null)
                temp.selectItem(startAdd);
            else if (ddData == null || ddData[1] == null)
                temp.selectItem(endAdd);
            else if (b != null)
                temp.selectItem(b);
            else if (myroutes != null)
                temp.selectItem(myroutes);

            // The panel takes key events while this form is shown.
            SkinManager.inst().setKeyListener(this);
            return temp;
        }

		/// <summary>
		/// Builds the change-route screen: a Str.t[645] button (action 17), one button per saved
		/// route, and a restore-last button. Saved routes come from an offline ticket, so the list
		/// is read without a new request.
		/// </summary>
		private Layout createChangeRoute()
        {
            Layout temp = new Layout();
            temp.enableScrolling(true);
            temp.setStyle(Layout.STYLE_NO_BACKGROUND);

            object[] tickets = m_Manager.getSavedRoutes(Ticket.createOfflineTicket());
            FTIControl c = new FTIControl(Str.t[645], null, FTIControl.TYPE_BUTTON, -1, (FTIControl.ENABLE_OK|FTIControl.ENABLE_SELECT));
            c.setActionId(17);
            temp.addChild(c);

            temp.addChild(new SpacerControl());
            if (tickets != null && tickets.Length > 0)
            {
                // Each saved route is an array whose slots 1 and 2 are the start and end
                // locations; the row reads "start I:0 end" with a "next" symbol icon.
                for (int i = 0; i < tickets.Length; ++i)
                {
                    object[] ticket = (object[])tickets[i];
                    StringBuffer name = new StringBuffer((javaNet.lang.String)Util.getAddressFromLoc((object[])ticket[1], 17));
                    name.append(" ").append(getEscaped("I:0")).append(" "); 
                    name.append(Util.getAddressFromLoc((object[])ticket[2], 17));

                    ImageHolder icon = IconManager.getImageHolder("yicon://symbols/next", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);

                    c = new FTIControl(name.ToString(), new ImageHolder[] { icon }, FTIControl.TYPE_BUTTON, -1, (FTIControl.ENABLE_OK | FTIControl.ENABLE_SELECT));
                    // The whole route array is the button attribute, so the CID_CLK_ROUTE handler
                    // gets the route it should load.
                    c.setAttribute(ticket);
                    c.setActionId(CID_CLK_ROUTE);
                    temp.addChild(c);
                }
                // The restore-last button appears only when at least one saved route exists.
                temp.addChild(getSpacer(1, true));
                c = new FTIControl(Str.t[1026], null, FTIControl.TYPE_BUTTON, -1, (FTIControl.ENABLE_OK | FTIControl.ENABLE_SELECT));
                c.setActionId(CID_RESTORELAST);
                temp.addChild(c);
            }
            temp.setCommands(id2cmd(new int[] { 262157 }));
            temp.setCommandListener(this);
            temp.setLayoutListener(this);
            return temp;
        }

        /// <summary>
        /// Turns a minutes string into hours and minutes text through the Str.t[1029] template.
        /// Null or non-numeric input gives an empty string, so the caller prints nothing after the
        /// slash.
        /// </summary>
        private string getFormattedTimeString(string input)
        {

            if(input == null)
                return "";

            int totalMinutes = 0;
            try
            {
                totalMinutes = Integer.parseInt(input);
            }
            catch (System.FormatException)
            {
                return "";
            }
                int hours = totalMinutes / POPUP_AQUIERING_ADDRESS;
            int minutes = totalMinutes - hours * POPUP_AQUIERING_ADDRESS;

            return Util.buildString(Str.t[1029], new Integer(hours).ToString(),
                new Integer(minutes).ToString());
        }

        /// <summary>
        /// Builds the turn list from a fetched route in ddData[2], whose slots are [0] distance,
        /// [1] units, [2] time in minutes, [5] end location and [6] turns. The first child is a
        /// summary, followed by one control and one spacer per turn. Returns null after showing a
        /// notice when the route has no end location.
        /// </summary>
        private Layout createScreen_DDResultList(object[] ddData)
        {
            Layout resList = new Layout();

            resList.setStyle(Layout.STYLE_BACKGROUND);

            // A missing end location in the route data means the route cannot be shown, so the
            // user is told and no screen is built.
            if (((object[])ddData[2])[5] == null)
            {
                showMessage(TYPE_NOTIFY, Str.t[188], new int[] { 1 }); //providing a dialog instead since this is a src data issue, and could also point to the possibility of geocoding failure
                return null;
            }

            string distUnits = (string)(((object[])ddData[2])[1]);
            StringBuffer routeInfo = new StringBuffer();

            // Calculate driving time
            routeInfo.append(Util.getShortenedText(
                Util.getAddressFromLoc(((object[])ddData[0]), 1), 35, true));
            routeInfo.append(" -> ").append(
                Util.getShortenedText(
                Util.getAddressFromLoc((object[])ddData[1], 1), 35, true));

            // Second summary line, for example "12.3 mi/" followed by the formatted drive time.
            StringBuffer drivetimesDist = new StringBuffer();
            drivetimesDist.append(((object[])ddData[2])[0]);
            drivetimesDist.append(" ");
            drivetimesDist.append(distUnits);
            drivetimesDist.append("/");
            drivetimesDist.append(
                getFormattedTimeString((string)((object[])ddData[2])[2]));

            StringBuffer resInfo = new StringBuffer();
            resInfo.append(routeInfo.ToString());
            resInfo.append("\n{F:0}");
            resInfo.append(drivetimesDist.ToString());
            resList.addChild(new FTIControl(resInfo.ToString(), null, FTIControl.TYPE_DATA));

            resList.addChild(new SpacerControl());

            drivetimesDist = null;
            routeInfo = null;

            object[] turns = (object[])(((object[])ddData[2])[6]);
            
            int viewTotal = turns.Length;

            RallaLin.setStatusBarTitle(null);
            for (int i = 0; i < viewTotal; ++i)
            {
                object[] roadSegment = (object[])turns[i];
                Integer roadSegmentIndex = (Integer)(roadSegment[1]);
                // The turn type code in segment slot 1 selects the turn icon. Without a configured
                // image, the row has a null image holder.
                ImageHolder turnImage = null; AbstractManager.ImageItem1 turnImg = m_Manager.getImageForTurnTypeCode(roadSegmentIndex.intValue());
                if (turnImg != null)
                {
                    turnImage = IconManager.getImageHolder(turnImg.url, null, null, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ, false, true);
                    turnImage.setHeight(ResolutionSkinData.Height_RISQ); turnImage.setWidth(ResolutionSkinData.Width_RISQ);
                }
                string roadSegmentText = getEscaped("i:0") + getRoadSegmentText(roadSegment, distUnits);

                FTIControl routeSegment = new FTIControl(roadSegmentText, new ImageHolder[] { turnImage }, FTIControl.TYPE_FTI, -1, FTIAssistPopup.FTI_ASSIST_POPUP_AND_LINE | FTIControl.ENABLE_SELECT);
                routeSegment.setImageMargins(0, 2, 2, 2);
                // The turn type code is kept on the row.
                routeSegment.setAttribute(roadSegmentIndex);
                // BlackBerry-style menus link rows to the start-navigation command, others to
                // show-on-map; both names share id 65558.
                if (PhoneConstants.BBMenuStyle)
                    routeSegment.setLinkCommand(id2cmd(CID_STARTNAVFROMROUTELIST));
                else
                    routeSegment.setLinkCommand(id2cmd(CID_SHOWONMAPFROMROUTELIST));

                resList.addChild(routeSegment);
                resList.addChild(new SpacerControl());
            }

            resList.addChild(new FTIControl(Str.t[293], null, FTIControl.TYPE_FTI, -1, STATEFLAG_HIDE_ONESEARCH));
            Vector cmdVec = new Vector();
            if (PhoneConstants.BBMenuStyle)
                cmdVec.addElement(id2cmd(CID_SAVEROUTE));
            else
                cmdVec.addElement(id2cmd(CID_ADDFAV));
            // Unnamed OSK commands with shortcuts 3 and 1 (next and previous) and hidden 7 and 9
            // commands for origin and destination are added, so keypad keys work without menu
            // entries.
            cmdVec.addElement(new CommandEx(Str.t[786], Command.OK, 0, -1).setShortCut('3').setFlags(CommandEx.FLAG_OSK_COMMAND));
            cmdVec.addElement(new CommandEx(Str.t[788], Command.OK, 0, -1).setShortCut('1').setFlags(CommandEx.FLAG_OSK_COMMAND));
            cmdVec.addElement(new CommandEx("CMD_HIDDEN_LOCAL_DD_ORIG", Command.OK, 0, -1).setShortCut('7').setFlags(CommandEx.FLAG_OSK_COMMAND));
            cmdVec.addElement(new CommandEx("CMD_HIDDEN_LOCAL_DD_DEST", Command.OK, 0, -1).setShortCut('9').setFlags(CommandEx.FLAG_OSK_COMMAND));
            cmdVec.addElement(id2cmd(CID_BACK));
            resList.setCommands(generateCommandArray(cmdVec));
            resList.setCommandListener(this);
            resList.setLayoutListener(this);

            // Restores the previous turn selection. The summary and its spacer are children 0 and
            // 1, and turn i's row is child 2i+2, so index 3 bookmarks child 8.
            if (ddData[DDRESULTIDX_SELECTEDIDXONRESLIST] != null)
            {
                object[] temp = new object[] { new Integer(-1), new Integer(((Integer)ddData[DDRESULTIDX_SELECTEDIDXONRESLIST]).intValue() * 2 + 2), null };
                resList.setBookmark(temp);
            }
            else if (viewTotal > 0)
            {
                resList.selectItem(1);
            }
            else
            {
                resList.getFixedComponent().selected();
            }

            return resList;
        }

        /// <summary>
        /// Builds one row text as "number. instruction" from segment slots 0 and 2. Slot 3 holds
        /// the distance, which is appended through Str.t[208] with the units unless it is null or
        /// exactly "0". For example, {5, code, "Turn left", "0.4"} with "mi" gives "5. Turn left"
        /// plus the formatted "0.4" and "mi".
        /// </summary>
        virtual public string getRoadSegmentText(object[] roadSegment, string distUnits)
        {
            StringBuffer roadSegmentText = new StringBuffer();
            roadSegmentText.append(((Integer)(roadSegment[0])).intValue());
            roadSegmentText.append(". ");
            roadSegmentText.append((string)roadSegment[3 - 1]);
            string roadSegmentDistance = (string)(roadSegment[5 - 2]);

            if (roadSegmentDistance != null && string.CompareOrdinal(roadSegmentDistance, "0") != 0)
            {
                roadSegmentText.append(Util.buildString(Str.t[208], roadSegmentDistance, distUnits)); // returns " ..." including leading space, as well as trailing space if units is present
            }

            return roadSegmentText.ToString();
        }

        /// <summary>
        /// Shows the whole route on m_map. The start and end coordinates come from ddData[2] slots
        /// 4 and 5, the zoom from slot 3 and the route POIs from slot 7. The map is created only
        /// when m_map is null and this is not a refresh; otherwise the existing map is
        /// reinitialised.
        /// </summary>
        private void createRouteOverviewMap(object[] ddData, bool refresh)
        {
            object[] resMap = new object[2];
            object[] stLoc = (object[])((object[])ddData[2])[4];
            resMap[0] = (string[])stLoc[0];
            object[] endLoc = (object[])((object[])ddData[2])[5];
            resMap[1] = (string[])endLoc[0];
            // The route's zoom string replaces ZOOM_8 when it parses as an integer; null or
            // non-numeric text keeps ZOOM_8.
            string zoomLaId = (string)(((object[])ddData[2])[3]);
            int zoomLevel = YMapComponent.ZOOM_8;



            if (zoomLaId != null)
            {
                try
                {
                    zoomLevel = Integer.parseInt(zoomLaId);
                }
                catch (System.FormatException) { }
            }

            Vector adItems = (Vector)((object[])ddData[2])[7]; // POIs on the route (if any)

            if (m_map == null && !refresh)
            {
                // The new map gets the turn list (slot 6) and distance units (slot 1) at
                // construction.
                m_map = new YMapComponent(this,
                    (object[])((object[])ddData[2])[6],
                    (string)((object[])ddData[2])[1]);

                m_map.resize(0, 0, ResolutionSkinData.Display_Width, RallaLin.s_navContent.m_height);
                m_map.setCommandListener(this);
                // The landscape centre-softkey layout adds the CID_UPDATEROUTEFROMMAP command
                // between the turn-map and back commands.
                if (PhoneConstants.Landscape_UseCSKSolution)
                {
                    m_map.setCommands(new Command[]{
                        id2cmd(CID_SAVEROUTE2G),                      
                        id2cmd(CID_MULTISTARTDRIVING), 
                        id2cmd(CID_UPDATEROUTEFROMMAP), 
                        id2cmd(CID_BACK) } 
                    );
                }
                else
                {
                    m_map.setCommands(new Command[]{
                        id2cmd(CID_SAVEROUTE2G),                      
                        id2cmd(CID_MULTISTARTDRIVING), 
                        id2cmd(CID_BACK) } 
                    );
                }
            }
            // ddData[0] slot 9, when present, is passed as an integer (0 when null). ddData[4]
            // passes the selected turn, with -1 meaning none.
            m_map.initRouteDisplay(resMap, zoomLevel, adItems, true, YMapComponent.MODE_RESULTS_LIST,
                ((object[])ddData[0])[9] != null ? ((Integer)((object[])ddData[0])[9]).intValue() : 0,
                ddData[4] == null ? -1 : ((Integer)ddData[4]).intValue());

            // The pending re-centre request is used for this start and then cleared.
            m_map.Start(m_resetMapCenterToCurrentLocation);
            m_resetMapCenterToCurrentLocation = false; // reset
        }


        /// <summary>
        /// Updates the existing map's route in place after a recalculation: new POIs, turns, start
        /// and end points and units, all from ddData[2]. Does nothing without a map or a route.
        /// </summary>
        private void refreshMapDD(object[] ddData)
        {
            if (m_map != null && ddData[2] != null)
            {
                Vector adItems = (Vector)((object[])ddData[2])[DDINDEX_ADITEMS];
                object[] resMap = new object[2];
                object[] destLoc = (object[])((object[])ddData[2])[4];
                resMap[0] = (string[])destLoc[0];
                object[] curLoc = (object[])((object[])ddData[2])[5];
                resMap[1] = (string[])curLoc[0];

                m_map.refreshDrivingDirectionWithTPs(adItems,
                    (object[])((object[])ddData[2])[6],
                    resMap, (string)((object[])ddData[2])[1]);
            }
        }

        /// <summary>
        /// Shows the map for one turn. The selected turn's slot 6 holds a zoom string at [0] and
        /// the halo position at [1]. Zoom defaults to 4 when there is no selection or the text does
        /// not parse. POIs are read from ddData[2] slot 8.
        /// </summary>
        private void createDrivingTurnPointMap(object[] ddData, bool dontStopMapOnlyZoom)
        {
            object[] haloRes = new object[1];
            int zoomLevel = 4;
            object[] turnsLocs = (object[])((object[])ddData[2])[6]; // turns
            Vector adItems = (Vector)((object[])ddData[2])[8]; // POIs on the route
            int selectedIndex = -1;
            if (ddData[4] != null)
            {
                selectedIndex = ((Integer)ddData[4]).intValue();
            }
            // Without a selection (index -1) haloRes stays {null} and the turns list is not
            // indexed.
            if (selectedIndex != -1)
            {
                object[] temp3 = (object[])turnsLocs[selectedIndex];
                object[] temp4 = (object[])temp3[6];

                haloRes[0] = temp4[1];
                string zoomLaId = (string)temp4[0];

                if (zoomLaId != null)
                {
                    try
                    {
                        zoomLevel = Integer.parseInt(zoomLaId);
                    }
                    catch (System.FormatException) { }
                }
            }

            // A new map is placed at the navigation content's origin, not at 0,0 as the overview
            // map is.
            if (m_map == null)
            {
                m_map = new YMapComponent(this,
                    (object[])((object[])ddData[2])[6], (string)((object[])ddData[2])[1]);
                m_map.resize(RallaLin.s_navContent.m_x, RallaLin.s_navContent.m_y, ResolutionSkinData.Display_Width, RallaLin.s_navContent.m_height);
                m_map.setCommandListener(this);
            }
            // In zoom-only mode the halo and zoom still come from the real selection, but the map
            // is given turn index 0.
            if (dontStopMapOnlyZoom)
            {
                selectedIndex = 0;
            }



            m_map.initRouteDisplay(haloRes, zoomLevel, adItems, true, YMapComponent.MODE_ROUTE_DETAILMAP,
                ((object[])ddData[0])[9] != null ? ((Integer)((object[])ddData[0])[9]).intValue() : 0, selectedIndex);
            // Sets the commands for the turn map before it starts.
            m_map.updateDDCommands();
            m_map.Start(m_resetMapCenterToCurrentLocation);
            m_resetMapCenterToCurrentLocation = false; // reset
        }


        /// <summary>
        /// Reacts to an error screen type. LP_NETWORK_ERROR_NO_RELOADABLE_PAGE clears the external
        /// flag and pops this widget. An unsupported country does nothing further. Another type
        /// pushes that local state. -1 ends a running loading screen and acts as Back. In every
        /// case except the first two, the content is refreshed afterwards.
        /// </summary>
        override public void errorHandler(int screentype)
        {
            removeMessage();

            if (screentype == LP_NETWORK_ERROR_NO_RELOADABLE_PAGE)
            {                
                // Cleared before popping so the next map build does not take the external-location
                // path.
                m_isCalledExternally = false;
                smPopCurrentWidget();
                return;
            }
            else if (screentype == ON_ERROR_COUNTRY_NOT_SUPPORTED)
            {
                return;
            }
            else if (screentype != -1)
            {
                pushLocalState(screentype);  
            } else if (screentype == -1 && currentLoadingScreen != null) {
                stopLoadingScreenAnim(currentLoadingScreen, this);
                this.commandAction(PanelController.id2cmd(CID_BACK), null);
            }
            RallaLin.s_rallalin.updateContent();
        }

        /// <summary>
        /// Requests geocoding for searchText between startPage and endPage on m_Manager, passing
        /// the stored lat/lon and cell-id request values, then sets the loading title. Returns the
        /// results when there are any, otherwise null.
        /// </summary>
        private object[] processGeoCoordinates(Ticket ticket, string searchText)
        {
            AbstractManager.startPage(m_Manager);
            object[] result = m_Manager.getGeoCoordinates(ticket, 
                searchText, 
                "", RallaLin.s_rallalin_intl, m_geoCoordReqLatLon, m_geoCoordReqCellID);
            // Read before endPage so the check uses the flags this request left on the ticket.
            bool breakAfter = (ticket.flags & Ticket.CACHED)>0;
            AbstractManager.endPage();
            setLoadingTitle(ticket, Str.t[1035]);
            if(result.Length>0)
            {
                return result;
            }
            if (!breakAfter && result.Length == 0)
            {
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Saves m_toAddRoute unless a saved route with the same start and end already exists. In
        /// that case an open please-wait dialog is dismissed and the Str.t[202] feedback is shown.
        /// </summary>
        private void processAddRoute(Ticket ticket)
        {
            object[] rss = m_Manager.getSavedRoutes(ticket);
            if (rss == null)
            {
                rss = new object[0];
            }
            // A cached ticket shows that the saved list may be stale. An empty cached list
            // therefore does not trigger a save; the fresh reply is expected to call this again.
            bool breakAfter = (ticket.flags & Ticket.CACHED) > 0;
            // Start the save process
            setLoadingTitle(ticket, Str.t[1392]);
            bool done = false;
            if (rss != null && rss.Length > 0)
            {
                for (int i = 0; i < rss.Length; ++i)
                {
                    bool isSameRoute = false;
                    object[] route = (object[])rss[i];
                    // Only well-formed entries (three slots with start and end) are compared; both
                    // start and end must match under checkLocaleIdentical.
                    if (route != null && route.Length == 3 && route[1] != null && route[2] != null)
                    {
                        isSameRoute = Util.checkLocaleIdentical((object[])route[1], (object[])m_toAddRoute[1], true, true) &&
                            Util.checkLocaleIdentical((object[])route[2], (object[])m_toAddRoute[2], true, true);
                    }
                    if (isSameRoute)
                    {
                        // The dialog is cancelled only if it is the top component, so other
                        // screens are not closed.
                        if (RallaLin.s_rallalin.peekComponent() != null && RallaLin.s_rallalin.peekComponent() == m_pleaseWaitDlg)
                        {
                            DialogBox.Cancel();
                        }
                        DialogBox.Feedback(this, Str.t[202]);
                        
                        return;
                    }
                }
                done = true;
            }

            // Saves when the list had entries and none matched, or when a fresh (uncached) reply
            // is empty. The new route is sent on its own under a user ticket.
            if (done || (!breakAfter && rss != null && rss.Length == 0))
            {
                // Save route preserving existing routes
                m_Manager.saveRoutes(new object[] { m_toAddRoute }, 
                    Ticket.getUserTicket(TICKET_SAVE_ROUTE));
            }
        }

        public override void freePanelResources()
        {
            freeResources();
        }

        /// <summary>
        /// Sets the force flag only around freeResources, so the map is cleared even in results
        /// modes and clearMap receives false as its first argument.
        /// </summary>
        public virtual void forceFreeResources()
        {
            forceFreeResources_Renamed_Field = true;
            freeResources();
            forceFreeResources_Renamed_Field = false;
        }

        /// <summary>
        /// In results mode (previous panel mode 17 or STATE_RESULTS) the map and POI data are kept
        /// unless the call is forced, so returning to the results screen can reuse them. Manager
        /// resources for CLABELMASK are freed in every case.
        /// </summary>
        override public void freeResources()
        {
            if (forceFreeResources_Renamed_Field ||  (m_nPanelModeBeforePush != 17 && m_nPanelModeBeforePush != STATE_RESULTS))
            {
                clearMap(!forceFreeResources_Renamed_Field, false);
            }
            // This is not covered by the force flag, so a forced free in results mode clears the
            // map but keeps the external location, the POI results and their icons.
            if (m_nPanelModeBeforePush != 17 && m_nPanelModeBeforePush != STATE_RESULTS)
            {
                m_extLoc = null;
                m_POIdataResult = null;
                m_searchPOIicons = null;
            }
            m_Manager.freeResources(CLABELMASK);
        }

        /// <summary>
        /// Reports use only for the exact manager instance this panel holds.
        /// </summary>
        override public bool isManagerInstanceUsed(AbstractManager manager)
        {
            return manager == m_Manager;
        }

        virtual public void setTrafficAlertsInfoText(string text)
        {
            m_trafficAlertInfoText = text;
        }

        /// <summary>
        /// Gives the layout a watchlist command and Back; a null layout is ignored.
        /// </summary>
        private void createWCMenu(Layout layout)
        {
            if (layout != null)
            {
                Vector cmdVec = new Vector();
                // CMD_FLAG_NO_OSKARROW_REMOVE is 0 and is passed as the second argument to
                // id2cmdEx.
                cmdVec.addElement(id2cmdEx(CID_CSK_WATCHLIST, CMD_FLAG_NO_OSKARROW_REMOVE));
                cmdVec.addElement(id2cmd(CID_BACK));

                Command[] res = new Command[cmdVec.size()];
                cmdVec.CopyTo(res);
                layout.setCommands(res);
            }
        }

        /// <summary>
        /// Fetches a new route from newloc to the current destination (state data slot 1) and
        /// refreshes the map in place if the fetch succeeds. The zoomLevel and gm2 arguments are
        /// not read.
        /// </summary>
        virtual public void recalculateRoute(object[] newloc, int zoomLevel, object gm2)
        {
            Ticket ticket_orig = Ticket.getUserTicket(TICKET_STATE_UPDATE_DD);
            object[] ddData = (object[])smGetStateData();
            // fetchDrivingDirections fills ddData's route slot before refreshMapDD reads it.
            bool newRouteSuccess = fetchDrivingDirections(ticket_orig, newloc, (object[])ddData[1], true);
            if (newRouteSuccess)
            {
                refreshMapDD(ddData);
            }
        }

        /// <summary>
        /// Packs a search request into an 8-slot array: [0] the term, [1] the context, [3] the
        /// one-search location. Slot 2 and the remaining slots are null.
        /// </summary>
        private object[] buildSearchObject(string searchTerm, string context)
        {
            object[] tr = new object[8];
            tr[1] = context;
            tr[3] = LocalManager.getOneSearchLocation();
            tr[2] = null;
            tr[0] = searchTerm;
            return tr;
        }
    }
}
