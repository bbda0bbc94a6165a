/*
 * Routes soft-key and menu commands for the local and map panel, and keeps the helpers those
 * commands use. commandAction first lets the base controller and the widget-panel switch handle a
 * command. Next it turns a CommandEx carrying an Integer into a component action. After that it
 * dispatches on the open popup (m_popupMode) or, when none is open, on m_currentState. Most
 * handlers act through the PanelController state stack or the popups built by the createPopup_
 * methods, calling clearMap before popping. Fields such as m_tmpSaveLocation, m_activeTicket and
 * m_GPSTimerID carry data from the command that opens a popup to the command that closes it.
 */
using System;

using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;

using com.yahoo.maps;

using com.yahoo.go.skinui;
using com.yahoo.go.app.protocol;
using com.yahoo.go.util;

namespace com.yahoo.go.app {

    public partial class LocalPanel2 : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener {

        /// <summary>
        /// Each branch that handles a command returns or breaks, so a command reaches one handler
        /// at most. Popup handling takes priority over state handling whenever m_popupMode is not
        /// -1.
        /// </summary>
        public override void  commandAction(Command cmd, Displayable disp) {
            // The base controller sees every command before any panel-specific check runs.
            base.commandAction(cmd, disp);

            // When goToWidgetPanel(false) reports true, the panel is switching to the widget panel
            // and nothing below runs.
            if (goToWidgetPanel(false)) {
                return;
            }

            // CID_BACK_TO_MAIN forces the switch by passing true.
            if (isCmd(cmd, CID_BACK_TO_MAIN)) {
                goToWidgetPanel(true);
                return;
            }

            if (cmd is CommandEx) {
                CommandEx cmdEx = (CommandEx)(cmd);
                // An Integer in m_UserData is taken as an action id. A throwaway SpacerControl
                // carries the id, so componentAction can treat it like a control that was
                // activated.
                if (cmdEx.m_UserData != null && cmdEx.m_UserData is javaNet.lang.Integer) {
                    int actionId = ((javaNet.lang.Integer)cmdEx.m_UserData).intValue();
                    componentAction(null, new SpacerControl().setActionId(actionId));
                    return;
                }
            }

            if (m_popupMode != -1) {
                switch (m_popupMode) {
                    case POPUP_LOCATION_NAME: {
                        // Command 21 confirms the name popup. The text of the popup's attribute
                        // component becomes the name for the record held in m_tmpSaveLocation,
                        // which was set when the popup was opened.
                        if (isCmd(cmd, 21)) {
                            string nameLoc = ((Component)m_layoutPopup.getAttribute()).getText();
                            actionSaveLocation(nameLoc, m_tmpSaveLocation);
                        } else if (isCmd(cmd, CID_BACK) || cmd is CommandEx && cmd.getLabel() == Str.t[Str.COMMAND_1_TEXT] || isCmd(cmd, CID_SELECT)) {
                            removePopup();
                        }
                        break;
                    }
                    case POPUP_LOCAL_LOC_NOT_FOUND: {
                        // Any command dismisses this popup. The layout is then invalidated and the
                        // content refreshed so the screen underneath redraws.
                        removePopup();
                        m_layoutCurrent.invalidate();
                        RallaLin.s_rallalin.updateContent();
                        break;
                    }
                    case POPUP_FAIL_CELL_LOCATION: {
                        // Any command closes the failure popup and cancels the job keyed by
                        // m_activeTicket. If the current mode id is 7 the state is popped;
                        // otherwise only the status bar title is restored.
                        removePopup();
                        WorkerThread.cancelJob(m_activeTicket);
                        if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 7) {
                            PanelController.smPopState();
                        } else {
                            RallaLin.setStatusBarTitle(getTitle());
                        }
                        break;
                    }
                    case 31: {
                        // Popup 31 closes on any command.
                        removePopup();
                        break;
                    }
                    case 40:
                        // In popup 40, back, select or the confirm label close the popup and
                        // refresh the map's commands when a map exists. AID_WP_ABOUT_MAPS starts a
                        // map search, and any other command falls through to the GPS-acquire
                        // cancel case.
                        if (isCmd(cmd, CID_BACK)) {
                            removePopup();
                            if (m_map != null) {
                                m_map.updateMapCommands();
                            }
                        } else if ((cmd is CommandEx && cmd.getLabel() != null && cmd.getLabel().Equals(Str.t[Str.COMMAND_1_TEXT])) || isCmd(cmd, CID_SELECT)) {
                            removePopup();
                            if (m_map != null) {
                                m_map.updateMapCommands();
                            }
                        } else if (isCmd(cmd, AID_WP_ABOUT_MAPS)) {
                            // Slot 0 of the search parameters is the search box text, slot 1 the
                            // business search profile and slot 2 "local"; slots 3 and 4 stay null.
                            // m_isCalledExternally is cleared before the search starts.
                            object[] params1 = new object[5];
                            params1[(0)] = searchInput.getText();
                            params1[(2)] = "local";
                            params1[(1)] = sm_searchProfileMapSearchBusiness;
                            m_isCalledExternally = false;
                            doMapSearch(params1);
                        } else {
                            // C# does not fall through between case labels, so control reaches the
                            // GPS-acquire case through an explicit goto case.
                            goto case POPUP_AQUIERING_GPS_LOCATION;
                        }
                        break;
                    case POPUP_AQUIERING_GPS_LOCATION: {
                        // Cancelling a GPS fix removes the observer registered with 16 and cancels
                        // the timeout task started with the request. Neither of them stays active
                        // once the popup is closed.
                        m_Manager.deregisterGPSObserver(this, 16);
                        UITimerThread.cancelTask(m_GPSTimerID);
                        removePopup();
                        // Cancelling also pushes local state 1 and refreshes the route origin, but
                        // only when the current state id is 19 and the mode is
                        // MODE_SET_LOCATION_ON_API.
                        if (PanelController.smGetUSIStateId(PanelController.smGetUSI()) == 19 &&
                            PanelController.smGetUSIModeId(PanelController.smGetUSI()) == MODE_SET_LOCATION_ON_API) {
                            pushLocalState(1);
                            updateRouteOrigin(false);
                            RallaLin.s_rallalin.updateContent();
                        }
                        break;
                    }
					/*
					 *	cell tower info popup cancel
					 */
                    case POPUP_CELL_TOWER_INFO: {
                        // This popup closes only on command 21 or back; other commands leave it
                        // open.
                        if (isCmd(cmd, 21) || isCmd(cmd, CID_BACK)) {
                            removePopup();
                        }
                        break;
                    }
					case POPUP_AQUIERING_GPS_ERROR: {
                        // The GPS error popup closes only on command 21 or back.
                        if (isCmd(cmd, 21) || isCmd(cmd, CID_BACK)) {
                            removePopup();
                        }
                        break;
                    }
                    // Any other popup mode ignores the command, and its popup stays up.
                    default: {
                        break;
                    }
                }
            }
            else {
                // With no popup open, the current state id selects the handler.
                switch (m_currentState) {
                    case 19:
                    case 21: {
                        // States 19 and 21 share the location-picker handling.
                        if (isCmd(cmd, CID_SET_LOCATION)) {
                            doSetLocation(m_locationInputField.getText());
                        }
                        else if (isCmd(cmd, CID_SAVE_LOCATION)) {
                            // The selected item's attribute is the location record. It waits in
                            // m_tmpSaveLocation until the name popup is confirmed.
                            Component loc = m_layoutCurrent.getSelectedItem();
                            m_tmpSaveLocation = (object[])loc.getAttribute();
                            createPopup_SaveLocation("");
                        } else if (isCmd(cmd, Util.getCSKStringID())) {
                            if (m_layoutCurrent.getSelectedItem() == m_setCellFollowButton || m_layoutCurrent.getSelectedItem() == m_setCellGetPosButton) {
								DebugHelper.log(DebugHelper.LOG_INFO, "Start cell loc follow flow");
                                // Cell location requires the legal terms to be accepted. Otherwise
                                // the legal dialog is shown and the command is kept in
                                // m_LocLegalCommand.
                                if (LocalManager.isCellLegalAccepted()) {

                                    // The get-position button's attribute holds the cell lookup
                                    // result. Null or the CELL_LOCATION_NOT_FOUND marker means
                                    // there is no usable location.
                                    if (m_setCellGetPosButton.getAttribute() == null || m_setCellGetPosButton.getAttribute() == LocalManager.CELL_LOCATION_NOT_FOUND)
                                    {

                                        // Since we've seen the location not found screen before, don't try again...
                                        m_setCellGetPosButton.setAttribute(null);

                                        // m_flagAutoLocation is set after the failure dialog. When
                                        // an address is later chosen in state 20, this flag turns
                                        // the app id into appId*10 + 1.
                                        DialogBox.Show(this, Str.t[Str.RETRIEVE_LOCATION_BY_CELL_FAILED], 64);

                                        m_flagAutoLocation = true;
                                        return;
                                    }

                                    // locData is the button's own attribute array, so the writes
                                    // to slots 5 and 9 below change the stored record itself.
                                    object[] locData = (object[])m_setCellGetPosButton.getAttribute();

                                    // "Follow" tags the location as a cell location and ORs
                                    // Util.LOC_FLAG_IS_FOLLOW_MODE into the flags in slot 9, keeping any
                                    // bits already set. A null slot becomes just USE_AUTO. The
                                    // one-shot button only changes the type label.
                                    if (m_layoutCurrent.getSelectedItem() == m_setCellFollowButton)
                                    {
                                        locData[5] = Str.t[Str.LOCATION_TYPE_CELL];
                                        locData[9] = locData[9] != null ? new Integer(((Integer)locData[9]).intValue() | Util.LOC_FLAG_IS_FOLLOW_MODE) : new Integer(Util.LOC_FLAG_IS_FOLLOW_MODE);
                                    }
                                    else
                                    {
                                        locData[5] = Str.t[Str.LOCATION_TYPE_CELL_ONE];
                                    }

                                    // Mode 1 hands the record over as the chosen location, the
                                    // same value the plain stored-location branch uses.
                                    finishSetLocationFlow(1, locData);
                                }
                                else {
                                    m_LocLegalCommand = cmd;
                                    m_CellLegalDialog = DialogBox.Show(this, Str.t[Str.ERROR_MUST_ACCEPT_LEGAL], 12);
                                }
                            }
							else if (m_layoutCurrent.getSelectedItem() == m_3rdPartyAutomaticButton)
							{
								// The button's m_UserData must be a WidgetDescriptor, and its flag
								// 4 decides whether the user is asked before the location is
								// fetched.
								WidgetDescriptor descriptor = (WidgetDescriptor)m_3rdPartyAutomaticButton.m_UserData;

								if (!descriptor.getFlag(4)) {

									// Ask user "start Location by ServiceName?"
									m_3rdPatryGPSCellDialog = DialogBox.Show(this, Util.buildString(
																Str.t[Str.RETRIEVE_LOCATION_PROMPT_HEADER], 
																new string[]{descriptor.dispName}), 12);
									// The descriptor travels with the dialog as its user data, so
									// the service can be identified when the dialog is answered.
									m_3rdPatryGPSCellDialog.m_UserData = descriptor;
								}
								else
								{
									getGPSCellLoc();	// directly fetch location
								}
							}
                            // automatic
                            else if (m_layoutCurrent.getSelectedItem() == m_setAutomaticButton) {
                                if (LocalManager.IsLegalGPSAccepted()) {

                                    // The popup is created first, which sets m_popupMode to
                                    // POPUP_AQUIERING_GPS_LOCATION. Any command issued while
                                    // waiting then reaches the cancel case above.
                                    createPopup_aquirePos(POPUP_AQUIERING_GPS_LOCATION);
                                    // d is the timer payload: slot 1 holds Integer 1, slot 2 this
                                    // panel, and slots 0 and 3 stay null.
                                    object[] d = new object[4];
                                    d[(1)] = new javaNet.lang.Integer(1);
                                    d[(2)] = this;
                                    // The ticket goes into m_activeTicket, the same field that the
                                    // cell-failure popup cancels.
                                    m_activeTicket = Ticket.getUserTicket(TICKET_UPDATE_GPS_POSITON_ACUIRED);
                                    m_GPSTimerID = UITimerThread.registerOneTimeTask(this, GPS_ACQUIRE_TIME, d);
                                    m_Manager.startGPS(this, m_activeTicket, LocalManager.GPS_ONE_TIME, LocalPanel2.AUTOMATIC_GPS_TIMEOUT); //request the GPS location when tapping the automatic mode button

                                    // A task id of -1 means no timer task was registered, so
                                    // executeTimer runs at once with the same payload instead of
                                    // waiting.
                                    if (m_GPSTimerID == -1) {
                                        executeTimer(d);
                                    }
                                }
                                else {
                                    m_LocLegalCommand = cmd;
                                    m_GpsLegalDialog = DialogBox.Show(this, Str.t[Str.ERROR_MUST_ACCEPT_LEGAL], 12);
                                }
                            }
                            else {
                                // For any other selected item, the attribute is taken as a stored
                                // location record. Items without an attribute do nothing.
                                object[] loc = (object[])m_layoutCurrent.getSelectedItem().getAttribute();
                                if (loc != null) {
                                    finishSetLocationFlow(1, loc);
                                }
                            }
                        }
                        else if (isCmd(cmd, CID_DELETE_LOCATION)) {
                            // The record is kept in m_tmpDeleteLocation, and the popup mode is set
                            // before the confirmation appears. The popup switch above has no case
                            // for this mode, so there it falls to the default branch.
                            Component loc = m_layoutCurrent.getSelectedItem();
                            m_tmpDeleteLocation = (object[])loc.getAttribute();
                            m_popupMode = POPUP_LOCAL_DELETE_LOCATION;
                            DialogBox.Wait(this, Str.t[Str.WARNING_DELETE_LOCATION] + "\n" +
                                                  Util.getAddressFromLoc(m_tmpDeleteLocation, 65),
                                                  12);
                        }
                        else if (cmd is CommandEx && cmd.getLabel() == Str.t[Str.COMMAND_1_TEXT] ||
                                (isCmd(cmd, CID_SELECT) || isCmd(cmd, CID_BACK))) {
                            PanelController.smPopState();
                        }
                        break;
                    }
                    case 20: {
                        // In state 20, saving first adds the record's address text (format 16) to
                        // the local search dropdown dictionary, then opens the name popup.
                        if (isCmd(cmd, CID_SAVE_LOCATION)) {
                            Component loc = m_layoutCurrent.getSelectedItem();
                            m_tmpSaveLocation = (object[])loc.getAttribute();
                            string displayName = Util.getAddressFromLoc(m_tmpSaveLocation, 16);
                            DropDownControl2.addStringToDicts(displayName, DropDownControl2.LOCAL_SEARCH_DICT_INDEX);
                            createPopup_SaveLocation("");
                        } else if (isCmd(cmd, Util.getCSKStringID())) {
                            Component c = m_layoutCurrent.getSelectedItem();
                            // A selected item with no attribute simply leaves the state.
                            if (c.getAttribute() == null) {
                                PanelController.smPopState();
                            } else {
                                object[] loc = (object[])c.getAttribute();
                                // With cell data tracking enabled, the record is tagged before it
                                // is packaged. Slot 11 gets the address flag and slot 12 gets an
                                // app id from the current mode. For example, mode 2 gives 4, and
                                // after a failed cell lookup (m_flagAutoLocation set) this becomes
                                // 4*10 + 1 = 41, with the flag cleared. Modes not listed give 0,
                                // or 1 after a failed lookup.
                                if (LocalManager.CELL_DATA_TRACKING_ENABLED) {
                                    loc[11] = new javaNet.lang.Integer(Util.LOC_FLAG_IS_ADRESS);
                                    int appId = 0;
                                    switch (PanelController.smGetUSIModeId(PanelController.smGetUSI())) {
                                        case 1 :
                                            appId = 2;
                                            break;
                                        case 2 :
                                            appId = 4;
                                            break;
                                        case 3 :
                                            appId = 5;
                                            break;
                                        case 9 :
                                            appId = 6;
                                            break;
                                    }
                                    if (m_flagAutoLocation) {
                                        appId = appId*10 + 1;
                                        m_flagAutoLocation = false;
                                    }
                                    loc[12] = new javaNet.lang.Integer(appId);
    
                                    LocalManager.createLocationPackage(loc);
                                }
                                
                                string displayName = Util.getAddressFromLoc(loc, 16);
                                DropDownControl2.addStringToDicts(displayName, DropDownControl2.LOCAL_SEARCH_DICT_INDEX);
                                // This branch passes mode 2, where the picker states pass 1.
                                finishSetLocationFlow(2, loc);
                            }
                        } else if (isCmd(cmd, CID_BACK)) {
                            PanelController.smPopState();
                        }
                        break;
                    }

                    case 251: {
                        // State 251 handles only back.
                        if (isCmd(cmd, CID_BACK)) {
                            PanelController.smPopState();
                        }
                        break;
                    }

                    default: {
                        // In MODE_DEFAULT, AID_WP_ABOUT_MAPS does nothing here, back or the
                        // confirm label free the whole state stack, and settings pushes the system
                        // settings state.
                        if (m_currentState == MODE_DEFAULT) {
                            if (isCmd(cmd, AID_WP_ABOUT_MAPS)) {
                                return;
                            }
                            else if (isCmd(cmd, CID_BACK) || cmd is CommandEx && (cmd).getLabel() != null && (cmd).getLabel() == Str.t[Str.COMMAND_1_TEXT]) {
                                PanelController.smFreeAllStates();
                            }
                            else if (isCmd(cmd, CID_SETTINGS)) {
                                // settings
                                PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", TAS_SYS_SETTINGS, 0), -1);
                            }
                        }
                        else if (m_currentState == 3 || m_currentState == 25 || m_currentState == 17) {
                            // Command 651 zooms to the second entry of possibleZoomLevels and
                            // re-centres the map engine on the selected item's point.
                            if (isCmd(cmd, (651))) {
                                m_map.setToZoomLevel(m_map.possibleZoomLevels[1]);
                                m_map.gm.init(m_map.getSelectedItemMapPoint());
                                RallaLin.s_rallalin.updateContent();
                            }
                            else if (isCmd(cmd, (640))) {
                                m_map.showZoom();
                            } 
                            else if (isCmd(cmd, CID_SEARCH)) {
                                showSearchDialogPopup();
                            }
                            else if (isCmd(cmd, CID_SETTING)) {
                                PanelController.smReplaceState(PanelController.smCreateUSI(LocalPanel2.WIDGET_ID, MODE_LOCAL_SETTING, 0), -1);
                            }
                            else if (isCmd(cmd, CID_GOTO_AUTOCOMPLETE)) {
                                // The autocomplete state receives slots 1 to 5 of the current
                                // state data, shifted down to slots 0 to 4, with slot 5 null. The
                                // map and POIs are cleared after the push.
                                object[] autocompleteUSI = PanelController.smCreateUSI("rallalin-frontpage", MODE_AUTOCOMPLETE, 0);
                                object[] state = (object[])PanelController.smGetStateData();
                                object[] data = {state[1]
                                                    , state[2]
                                                    , state[3]
                                                    , state[4]
                                                    , state[5]
                                                    , null
                                                };
                                PanelController.smPushState(autocompleteUSI, -1, data);
                                clearMap(true, true);
                            }
                            else if (isCmd(cmd, AID_WP_DETAILS)) {
                                actionShowDetails();
                            }
                            else if (isCmd(cmd, CID_DIRECTIONS_HERE)) {
                                actionStartDrivingDirections();
                            }
                            else if (isCmd(cmd, CID_BACK)) {
                                // Back first closes a visible help prompt and stops there.
                                // Otherwise the map and POIs are cleared before the pop. For an
                                // external call in state 17, the external data is freed as well.
                                // The search manager is freed too, unless the previous stacked
                                // panel is "rallalin-frontpage".
                                if (m_map != null && m_map.getVisualMode() == YMapComponent.VMODE_HELP) {
                                    m_map.removeHelpPrompt();
                                    return;
                                }
                                clearMap(true, true);
                                if (m_isCalledExternally && m_currentState == 17) {
                                    m_isCalledExternally = false;
                                    m_extLoc = null;
                                    m_Manager.freeResources(LocalManager.FREE_EXTERNAL_DATA);

                                    m_isCalledExternally = false;
                                    if (m_currentState == 17 && 
                                            !Util.isEqual(PanelController.smGetUSIPanelId(PanelController.smGetPreviousStackedUSI()), "rallalin-frontpage") && m_searchManager != null) {
                                        m_searchManager.freeResources(16);
                                        m_searchManager = null;
                                    }
                                }
                                PanelController.smPopState();
                            }
                            else if (isCmd(cmd, CID_SELECT)) {
                                clearMap(true, true);
                                // Select clears the map and POIs, then returns to the carousel.
                                RallaLin.backToCarousel();
                            }
                        }
                        else if (m_currentState == MODE_TRAFFIC_DETAIL) {
                            // In traffic detail, the state data is made non-null (a new 6-slot
                            // array) and written back. Slot 3 holds the alert being shown, which
                            // prev and command 636 step through with getTrafficAlert.
                            object[] state = (object[])PanelController.smGetStateData();
                            if (state == null) {
                                state = new object[6];
                            }
                            PanelController.smSetStateData(state);
                            if (isCmd(cmd, CID_BACK)) {
                                // Back pops with null data and flag 129, and skips the stepping
                                // below.
                                PanelController.smPopState((object)null, 129);
                                return;
                            }
                            if (isCmd(cmd, CID_PREV)) {
                                state[3] = getTrafficAlert(true);
                                RallaLin.s_rallalin.updateContent();
                            } else if (isCmd(cmd, 636)) {
                                state[3] = getTrafficAlert(false);
                                RallaLin.s_rallalin.updateContent();
                            }
                        }
                        else if (m_currentState == (7)) {
                            // State 7 handles only back.
                            if (isCmd(cmd, CID_BACK)) {
                                PanelController.smPopState();
                            }
                        }
                        else if (m_currentState == MODE_TRAFFIC_BRIEF || m_currentState == MODE_TRAFFIC_FRONT_BRIEF) {
                            if (isCmd(cmd, CID_BACK)) {
                                // When the previous state was 0 or 3 and page 1 is shown, the
                                // state is popped. Otherwise back steps one page, for example from
                                // page 3 to page 2, and redraws. Only on page 1 does it leave: it
                                // pops when the previous stacked state id is 7 or 0, and pushes
                                // local state 7 otherwise.
                                if (m_previousState == 0 || m_previousState == 3) {
                                    if (m_traffic_current_page == 1) {
                                        if (m_previousState == 7 || m_previousState == 0 || m_previousState == 3) {
                                            PanelController.smPopState();
                                        } else {
                                            RallaLin.backToCarousel();
                                        }
                                        return;
                                    }
                                }
                                if (m_traffic_current_page > 1) {
                                    m_traffic_current_page--;
                                    RallaLin.s_rallalin.updateContent();
                                    return;
                                }
                                int appId = PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI());
                                if (appId == 7 || appId == 0) {
                                    PanelController.smPopState();
                                } else {
                                    pushLocalState(7);
                                }
                            }
                            else if (isCmd(cmd, CID_SELECT)) {
                                // Select clears the map but keeps the POIs, removes any overlaid
                                // component, then pushes local state 9.
                                clearMap(true, false);
                                if (RallaLin.s_rallalin.peekComponent() != null) {
                                    RallaLin.s_rallalin.popComponent();
                                }
                                pushLocalState(9);
                            }
                            else if (isCmd(cmd, 734)) {
                                // Command 734 requests traffic alerts again from the manager's
                                // current start index. The front-page variant is used in
                                // MODE_TRAFFIC_FRONT_BRIEF, and this panel listens on a fresh user
                                // ticket.
                                Ticket t = Ticket.getUserTicket(TICKET_STATE_TRAFFICALERT);
                                m_Manager.getTrafficAlerts(t,
                                    m_currentState == MODE_TRAFFIC_FRONT_BRIEF,
                                    m_Manager.getTrafficAlertsStartIndex(),
                                    true, this);
                                RallaLin.s_rallalin.updateContent();
                            }
                        }
                        else if (m_currentState == 1 || m_currentState == 10) {
                            // In states 1 and 10, select first closes an overlaid component if one
                            // is shown. Only when none is shown does it push local state 7.
                            if (isCmd(cmd, CID_SELECT)) {
                                if (RallaLin.s_rallalin.peekComponent() != null) {
                                    RallaLin.s_rallalin.popComponent();
                                    RallaLin.s_rallalin.updateContent();
                                    return;
                                }
                                pushLocalState(7);
                            }
                            else if (isCmd(cmd, CID_BACK)) {
                                PanelController.smPopState();
                            }
                        }
                        else if (m_currentState == 5 || m_currentState == 6) {
                            // This check stands apart from the else-if chain that follows, so that
                            // chain is also tested for the same command.
                            if (isCmd(cmd, CID_BACK_TO_MAIN)) {
                                clearMap(true, false);
                                goToWidgetPanel(true);
                            }            
                            if (isCmd(cmd, 640)) {
                                m_map.showZoom();
                            }
                            else if (isCmd(cmd, CID_BACK)) {
                                // The state data is read before clearMap and handed back to
                                // smPopState, unless the widget-panel switch takes over.
                                object[] state = (object[])PanelController.smGetStateData();
                                clearMap(true, false);
                                if (goToWidgetPanel(false)) {
                                    return;
                                }
                                PanelController.smPopState(state);
                            }
                            else if (isCmd(cmd, CID_SETTING)) {
                                // Settings pops states until the current state id is 1 or 0. A
                                // state with id 1 is popped as well. For example, with ids 0, 1, 5
                                // on the stack, 5 is popped, then 1, and settings is pushed above
                                // 0.
                                int appId = PanelController.smGetUSIStateId(PanelController.smGetUSI());
                                while (appId != 1 && appId != 0) {
                                    PanelController.smPopState();
                                    appId = PanelController.smGetUSIStateId(PanelController.smGetUSI());
                                }
                                if (appId != 0) {
                                    PanelController.smPopState();
                                }
                                pushLocalState(MODE_LOCAL_SETTING);
                            }
                            else if (isCmd(cmd, 777)) {
                                // Command 777 clears the map and POIs and pushes local state 5
                                // again with the current state data.
                                clearMap(true, true);
                                pushLocalState(5, PanelController.smGetStateData());
                            }
                        }
                        else if (m_currentState == MODE_INPUT_BACK_PREV) {
                            if (isCmd(cmd, CID_BACK)) {
                                if (goToWidgetPanel(false)) {
                                    return;
                                }
                                PanelController.smPopState(PanelController.smGetStateData());
                            }
                            else if (isCmd(cmd, CID_SELECT)) {
                                clearMap(true, true);
                                PanelController.smPopState();
                            }
                            else if (isCmd(cmd, CID_LOAD_MORE_RESULTS) || isCmd(cmd, CID_LOAD_MORE_SEARCH)) {
                                // Loading more pushes MODE_INPUT_ADD_SEARCH with the current state
                                // data and flag 9.
                                PanelController.smPushState(PanelController.smCreateUSI(LocalPanel2.WIDGET_ID, MODE_INPUT_ADD_SEARCH, 0) ,
                                                    -1, PanelController.smGetStateData(), 9);
                            }
                            else if (isCmd(cmd, CID_GOTO_SEARCH)) {
                                object[] state = (object[])PanelController.smGetStateData();
                                // Slot 3 receives the selected row's text and slot 4 the value
                                // (index - 1) / 2, which maps layout rows to entries. For example,
                                // index 5 gives 2, and so does index 6, because of integer
                                // division.
                                state[3] = m_layoutCurrent.getSelectedItem().getText();
                                state[4] = new javaNet.lang.Integer((m_layoutCurrent.getSelectedIndex() - 1) / 2);
                                PanelController.smSetStateData(state);
                                pushLocalState(MODE_INPUT_BACK_NEXT);
                                return;
                            }
                            else if (isCmd(cmd, CID_SCROLL_NEXT)) {
                                m_layoutCurrent.selectItem(m_layoutCurrent.getNextSelectableItem(m_layoutCurrent.getSelectedIndex() + 1));
                            }
                            else if (isCmd(cmd, CID_SCROLL_PREV)) {
                                m_layoutCurrent.selectItem(m_layoutCurrent.getPrevSelectableItem(m_layoutCurrent.getSelectedIndex() - 1));
                            }
                            else if (cmd.getLabel().Equals("CMD_HIDDEN_LOCAL_DD_ORIG")) {
                                m_layoutCurrent.setScrollPos(m_layoutCurrent.getNextSelectableItem(0));
                                m_layoutCurrent.selectFirstItem();
                            }
                            else if (cmd.getLabel().Equals("CMD_HIDDEN_LOCAL_DD_DEST")) {
                                m_layoutCurrent.selectLastItem();
                            }
                        }
                        
                    } break;
                }
            }
        }

        /// <summary>
        /// Builds a route array of 17 slots. Slot 0 holds the map centre's latitude and longitude
        /// as strings, and slot 5 the current-location type. Local state 1 is pushed with the route
        /// as its origin (slot 0) and the map cleared afterwards.
        /// </summary>
        private void actionStartDrivingDirections() {
            // route from here to the current item
            object[] routeSidd = new object[17];
            // route refers to the same array as routeSidd, so the write to route[0] below replaces
            // this empty pair with the latitude and longitude strings.
            routeSidd[(0)] = new string[2];
            GeoPoint pos = m_map.gm.getCenterMapPoint();
            object[] route = routeSidd;
            int index = 0;
            string[] t31 = new string[2];
            t31[(0)] = (string)javaNet.lang.String.valueOf(pos.m_lat);
            t31[(1)] = (string)javaNet.lang.String.valueOf(pos.m_lon);
            string[] route1573 = t31;
            route[index] = route1573;
            routeSidd[(5)] = Str.t[Str.LOCATION_TYPE_CUR];

            // The new state's data holds the route in slot 0 and four nulls.
            pushLocalState(1, new object[] { route, null, null, null, null });
            // The map is cleared after the push, and the POIs are kept.
            clearMap(true, false);
            RallaLin.s_rallalin.updateContent();
        }

        /// <summary>
        /// Chooses one of three outcomes. A traffic alert item (its id starts with
        /// ID_TRAFFIC_ALERT) pushes traffic detail with the alert in slot 3. In state 25, the state
        /// pops back to 3, passing the manual-selection label and the item's slot 13. Otherwise a
        /// loaded POI page pushes a map search on the front page; when no POI page is loaded, the
        /// current widget is popped instead.
        /// </summary>
        private void actionShowDetails() {
            int index = m_map.getSelected();
            object[] item = m_map.getSelectedItem();
            object[] content = null;

            if (item != null
                && item[(0)] != null
                && item[(0)] is string
                && ((string)item[(0)]).StartsWith(LocalPanel2.ID_TRAFFIC_ALERT)) {
                //
                // Traffic alert details
                //
                if(index != -1) {
                    Ticket t = Ticket.createOfflineTicket();
                    // Front-page alerts are requested when the current mode or the mode before the
                    // push is MODE_TRAFFIC_FRONT_BRIEF, or when detail was reached from it. The
                    // lookup uses an offline ticket and the current page.
                    Vector trafficAlerts = 
                        m_Manager.getTrafficAlerts(t, m_currentState == MODE_TRAFFIC_FRONT_BRIEF
                                                        || m_nPanelModeBeforePush == MODE_TRAFFIC_FRONT_BRIEF
                                                        || (m_nPanelModeBeforePush == MODE_TRAFFIC_DETAIL && m_previousState == MODE_TRAFFIC_FRONT_BRIEF),
                                                   m_traffic_current_page, false, this);

                    // Any exception while reading the list leaves content null, and then nothing
                    // is pushed.
                    try {
                        if (trafficAlerts.size() == 1) {
                            m_onlyOneTrafficIcident = true;
                        }
                        else {
                            m_onlyOneTrafficIcident = false;
                        }
                        content = (object[])trafficAlerts.elementAt(index); 
                    }
                    catch (System.Exception e) {
                        // content not found, should not happen
                    }
                }
                if (content != null) {
                    object[] data = { null,
                                      null,
                                      null,
                                      content,
                                      null,
                                      null,
                                    };
                    PanelController.smPushState(PanelController.smCreateUSI(LocalPanel2.WIDGET_ID, MODE_TRAFFIC_DETAIL, 0),
                                                    -1, data, TAS_FLG_RSTPROFILE);
                }
            }
            else if (m_currentState == 25) {
                object[] extradata = {Str.t[Str.MANUAL_SEL_LOCATION], item[(13)], null, null};
                PanelController.smPopState(3, extradata, 1);
            }
            else {
                // The current mode is remembered, so the traffic lookup above can still choose
                // front-page alerts after the return.
                m_nPanelModeBeforePush = m_currentState;
                // local search details
                if (m_searchPOIPages != null && m_searchPOIPages[index] != null) {
                    object[] data = (object[])PanelController.smGetStateData();
                    // The detail data is arranged as follows: search string in slot 0, category
                    // and subcategory in 1 and 2, data[4] in 5, data[3] in 6, Long -1 in 7,
                    // data[5] in 8, and the selected index in 9.
                    object[] extradata = {data[0],    // searchString
                                          m_searchPOICategory,
                                          m_searchPOISubCategory,
                                          null,
                                          null,
                                          data[4],
                                          data[3],
                                          new Long(-1),
                                          data[5],
                                          new Integer(index),
                                        };
                    if (data == null) data = new object[8];
                    // The selected map index is written into slot 6 of the current state's data
                    // array before the new state is pushed.
                    data[6] = new Integer(m_map.getSelected());
                    object[] LOCAL_WIDGET_USI2 = PanelController.smCreateUSI("rallalin-frontpage", MODE_MAP_SEARCH, 0);
                    PanelController.smPushState(LOCAL_WIDGET_USI2, -1, extradata, TAS_FLG_RSTPROFILE);
                }
                else {
                    m_isCalledExternally = false;
                    PanelController.smPopCurrentWidget();
                    clearMap(true, true);
                }
            }
        }

        /// <summary>
        /// Finds the alert equal to state slot 3 in the current page's list and returns its
        /// neighbour, wrapping around. With 4 alerts, previous from index 0 gives 3, and next from
        /// 3 gives 0. It also records whether the list holds a single alert, and returns null when
        /// there is no list.
        /// </summary>
        public virtual object getTrafficAlert(bool previous) {
            Ticket t = Ticket.createOfflineTicket();
            Vector v = m_Manager.getCurrentTrafficAlerts(t, m_traffic_current_page, false, this);
            if (v == null) {
                return null;
            }
            
            int index = -1;
            object[] d = (object[])PanelController.smGetStateData();
            for (int i = 0; i < v.size(); i++) {
                if (v.elementAt(i).Equals(d[3])) {
                    index = i;
                    break;
                }
            }
            if (index != -1) {
                if (previous) {
                    index--;
                    if (index < 0) {
                        index = v.size() - 1;
                    }
                } else {
                    index++;
                    if (index == v.size()) {
                        index = 0;
                    }
                }
            }
            if (v.size() == 1) {
                m_onlyOneTrafficIcident = true;
            }
            else {
                m_onlyOneTrafficIcident = false;
            }
            return v.elementAt(index);
        }

        private void createPopup_aquirePos(int pMode) {
            // The mode is set first, so commands arriving while the popup is shown are routed to
            // the popup switch.
            m_popupMode = pMode;

            Layout l = new Layout().enableScrolling(false).setSpacing(1);
            string msg = Str.t[Str.AQUIRING_GPS];

            // The message defaults to the GPS text and is replaced for the cell-failure and
            // location-acquire modes.
            switch(pMode)
            {
				case POPUP_FAIL_CELL_LOCATION:
				msg = Str.t[ Str.FAIL_CELL_LOCATION];
				break;
				case POPUP_AQUIERING_GPS_LOCATION:
				msg = Str.t[ Str.AQUIRING_LOCATION];
				break;
			}

            FTIControl f1 = new FTIControl(msg, null, FTIControl.DEFAULT_NORMAL, FTIControl.NO_CSK_COMMAND, STATEFLAG_HIDE_ONESEARCH);
            l.addChild(f1);

            l.setCommands(id2cmd(new int[] { 262157 }));
            
            l.setCommandListener(this);

            stdPOPUP(l);

            m_layoutPopup = l;
            m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup, 1);
            // The handle is also kept in m_aquirePosPopupHandle, apart from m_popupHandle, which
            // later popups overwrite.
            m_aquirePosPopupHandle = m_popupHandle;
        }

        private void createPopup_GPS_acqire_error() {
            // Shows the GPS failure message with OK, plus back when the BB menu style is used. Its
            // commands reach the POPUP_AQUIERING_GPS_ERROR case.
            m_popupMode = POPUP_AQUIERING_GPS_ERROR;
            Layout l = new Layout().enableScrolling(false).setSpacing(1);
            FTIControl f1 = new FTIControl(Str.t[Str.GPS_POSITION_FAILED], null, FTIControl.DEFAULT_NORMAL, FTIControl.NO_CSK_COMMAND, STATEFLAG_HIDE_ONESEARCH);
            l.addChild(f1);

            if (PhoneConstants.BBMenuStyle) {
                l.setCommands(id2cmd(new int[] { CID_OK, CID_BACK }));
            } else {
                l.setCommands(id2cmd(new int[] { CID_OK }));
            }
            l.setCommandListener(this);
            l.enableCSKCommandMode(true);
            stdPOPUP(l);
            m_layoutPopup = l;
            m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup, 1);
        }

		/// <summary>
		/// Builds the cell tower report from three outcomes: the device is not supported, the
		/// location has not been looked up or is unknown, or a location is known. When a location
		/// is known and a map exists, the map is centred on it at zoom 6, and the text shows the
		/// pair in slot 0 of the location data.
		/// </summary>
		public virtual void createPopup_cell_tower_info()
        {
			m_popupMode = POPUP_CELL_TOWER_INFO;
			string str = "";

			if (! LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE)
			{
				str = "Sorry, location via cell id is not yet supported on your device";
			}
			else
			{
				object[] data = LocalManager.getCellIDLocation();
				str = "Your cell id is " + LocalManager.getCurrentCellID();
				str += LocalManager.getCellStats();

				if (data == null)
				{
					str += "\nThe location has not been looked up yet - come back after a multiservice network request";
				}
				else if (data == LocalManager.CELL_LOCATION_NOT_FOUND)
				{
					str += "\nLocation unknown";
				}
				else
				{
					if (m_map != null)
					{
						m_map.setCurrentLocation(data);
						m_map.setToZoomLevel(6);
                        m_map.doGoToDefaultLocation();
					}
                    str = str + "\nYour approximate location is:\n " + ((object[])data[0])[0] + ", " + ((object[])data[0])[1];
				}
			}

			Layout l = new Layout().enableScrolling(false).setSpacing(1);
			FTIControl f1 = new FTIControl(str, null, FTIControl.DEFAULT_NORMAL, FTIControl.NO_CSK_COMMAND, STATEFLAG_HIDE_ONESEARCH);
			l.addChild(f1);

			if (PhoneConstants.BBMenuStyle) 
			{
				l.setCommands(id2cmd(new int[] { CID_OK, CID_BACK }));
			}
			else
			{
				l.setCommands(id2cmd(new int[] { CID_OK }));
			}

			l.setCommandListener(this);
			l.enableCSKCommandMode(true);
			stdPOPUP(l);

			m_layoutPopup = l;
			m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup, 1);
		}

        /// <summary>
        /// Stops the map and frees its engine. setMapEngineNull also drops the map itself, and
        /// clearPOIs drops every cached search result field, so the next search or resume starts
        /// without them.
        /// </summary>
        private void clearMap(bool setMapEngineNull, bool clearPOIs) {
            if (m_map != null) {
                m_map.Stop();
                if (m_map.gm != null) {
                    m_map.gm.freeResources();
                    m_map.gm = null;
                }
            }
            //eagerly set m_map to null
            // we do that because the next call in smPopState() will be stateResume, which will
            // find an old map and it will then try to do addComponents again, which will throw an exception.
            if (setMapEngineNull) {
                m_map = null;
            }
            if (clearPOIs) {
                m_POIdataResult = null;
                m_searchPOIicons= null;
                m_searchMapTileType= null;
                m_searchMapZoom = null;
                m_searchMapCenter = null;
                m_searchLocation = null;
            }
        }

        public virtual void onWakeup(long time) {
            // Runs only when the panel is active and has a map. The map restarts from the saved
            // centre and zoom when both exist (zoom above -1), or from the default start
            // otherwise. Either way the reset-to-current-location flag is used once and then
            // cleared.
            if (isActivePanel() && m_map != null) {
                if (m_hibernateSavedMapCenter != null && m_hibernateSavedZoomLevel > -1) {
                    m_map.Start(m_hibernateSavedMapCenter, m_hibernateSavedZoomLevel, m_resetMapCenterToCurrentLocation);
                    m_resetMapCenterToCurrentLocation = false;
                } else {
                    m_map.Start(m_resetMapCenterToCurrentLocation);
                    m_resetMapCenterToCurrentLocation = false;
                }

                // The GPS no-signal timer is rescheduled only when the device supports GPS and GPS
                // use is on.
                if (PhoneConstants.SupportsGPS && LocalManager.useGPS() && m_map != null) {
                    doRescheduleGPSNoSignalTimer();
                }
                RallaLin.s_rallalin.updateContent();
            }
            
            // The automatic-mode and GPS-timeout timers restart on every wakeup, whether or not
            // the panel is active.
            startGPSAutomaticModeTimer();
            m_Manager.executeGPSTimeoutTimer(this);
        }

        /// <summary>
        /// Returns false for the call key; the delete key and trackwheel handlers below likewise
        /// take no action of their own.
        /// </summary>
        public override bool handleCallKey() {
            return false;
        }

        public override void handleDeleteKey() {
        }

        public override bool handleTrackWheelClick() {
            return false;
        }

    }

}
