/*
 * Dispatches every component action of the local panel through componentAction. The event first
 * goes to the base controller, carousel handling, advertisement filtering and the GPS, third-party
 * and location legal dialog handlers, then to branches chosen by m_currentState and the
 * component's action id. Most branches either push a new state with PanelController.smPushState,
 * or edit the object[] from smGetStateData in place and redraw with updateContent. The helpers
 * below copy the map center into the search location, fetch driving directions into the current
 * state, leave for the carousel, start GPS or cell position lookup, and answer the legal dialogs.
 */
using javax.microedition.lcdui;
using javaNet.lang;
using javaNet.util;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.maps;
namespace com.yahoo.go.app
{
	public partial class LocalPanel2 : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
	{
		/// <summary>
		/// Every path through this method ends in return true, so the caller always sees the action
		/// as consumed. The order of checks matters: dialog results and the GPS and legal flows are
		/// handled before the state switches, so their items are never read as state-specific
		/// action ids.
		/// </summary>
		public override bool componentAction(Layout layout, Component item)
		{
			if (base.componentAction(layout, item))
			{
				return true;
			}
			// In state 251 the carousel gets the action under the "rallalin-local" key before any
			// other handling.
			if (this.m_currentState == 251)
			{
				if (CarouselPanel.gsComponentAction(layout, item, "rallalin-local"))
				{
					return true;
				}
			}
			// With no popup open, states 1 and 10 act on the layout's selected item rather than on
			// the item argument. Ids 19 and 20 differ only in the sub-mode (2 or 3) of the pushed
			// state 19.
			if (LocalPanel2.m_popupMode == -1)
			{
				if (this.m_currentState == 1 || this.m_currentState == 10)
				{
					if (this.m_layoutCurrent.getSelectedItem() != null)
					{
						Component selectedItem = this.m_layoutCurrent.getSelectedItem();
						int actionId = selectedItem.getActionId();
						if (actionId == 19)
						{
							if (selectedItem.getAttribute() != null)
							{
								// The attribute is a location object[], formatted with flag 16
								// into the text the add-location input starts with; a null
								// attribute leaves the input empty.
								this.m_inputAddLocCity_Text = Util.getAddressFromLoc((object[])selectedItem.getAttribute(), 16);
							}
							else
							{
								this.m_inputAddLocCity_Text = "";
							}
							PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 19, 2), -1, null, 9);
							return true;
						}
						if (actionId == 20)
						{
							if (selectedItem.getAttribute() != null)
							{
								this.m_inputAddLocCity_Text = Util.getAddressFromLoc((object[])selectedItem.getAttribute(), 16);
							}
							else
							{
								this.m_inputAddLocCity_Text = "";
							}
							PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 19, 3), -1, null, 9);
							return true;
						}
					}
				}
			}
			// Advertisement icons are swallowed here so that no later branch treats them as a
			// state action.
			if (item is IconControl && ((IconControl)item).isAdvertisement())
			{
				return true;
			}
			// Because of short-circuit evaluation, processInitialGPSFlow only runs when the device
			// supports GPS and LocalManager enables it.
			if ((PhoneConstants.SupportsGPS && LocalManager.useGPS()) && this.processInitialGPSFlow(layout, item))
			{
				return true;
			}
			// process3rdPartyLegalDialogs always returns false, so its side effects run and
			// dispatch continues below.
			if (this.process3rdPartyLegalDialogs(layout, item))
			{
				return true;
			}
			// The location legal dialog is handled when GPS is usable, or when cell tracking is
			// supported by the device, enabled in the UI and enabled for tracking.
			if (((PhoneConstants.SupportsGPS && LocalManager.useGPS())  ||  
				(LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && LocalManager.ENABLE_CELL_LOC_UI && LocalManager.CELL_DATA_TRACKING_ENABLED)) &&
				this.processLocLegalDialog(layout, item))
			{
				return true;
			}
			// Cancel on the please-wait dialog pops the state only while that dialog is still the
			// top component.
			if (item == DialogBox.RESULT_CANCEL && this.m_pleaseWaitDlg != null && RallaLin.s_rallalin.peekComponent() == this.m_pleaseWaitDlg)
			{
				PanelController.smPopState();
				return true;
			}
			// Command 13 from the search dialog tears down the search: popup, help prompt in
			// visual mode 255, map, external location, search location and search manager, then
			// pops the widget. No return follows, so the same item is still dispatched below.
			if (layout == this.m_searchDlg && item == DialogBox.RESULT_CUSTOM && item.getAttribute() is Command && PanelController.isCmd((Command)item.getAttribute(), 13))
			{
				this.removePopup();
				if (this.m_map != null && this.m_map.getVisualMode() == 255)
				{
					this.m_map.removeHelpPrompt();
				}
				this.clearMap(true, true);
				this.m_isCalledExternally = false;
				this.m_extLoc = null;
				this.m_Manager.freeResources(32768);
				this.m_searchLocation = null;
				if (m_searchManager != null)
				{
					this.m_searchManager.freeResources(16);
					this.m_searchManager = null;
				}
				PanelController.smPopCurrentWidget();
			}
			// Ids 10 and 16 are handled here in every state, before any state check runs.
			if (item != null)
			{
				int actionId2 = item.getActionId();
				if (actionId2 == 10)
				{
					this.actionLocalToday();
					return true;
				}
				if (actionId2 == 16)
				{
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 19, 1), -1);
					return true;
				}
			}
			// The map center is copied into the search location first, so a find-nearby search
			// started from a map state uses the visible area. The pushed state data carries the
			// reference pair in slot 0 of a four-slot array.
			if (item != null && item.getActionId() == 25)
			{
				this.checkForMapStateAndUpdateLocation();
				Vector vector = new Vector(1, 1);
				vector.addElement(new string[]
				{
					"x_reference",
					"local;find_nearby"
				});
				object[] sMData = new object[]
				{
					vector,
					null,
					null,
					null
				};
				object[] sUI = PanelController.smCreateUSI("rallalin-frontpage", 4, 0);
				PanelController.smPushState(sUI, -1, sMData);
				return true;
			}
			// Pushes state 7 for a logged-in user and state 8 otherwise, after clearing the
			// current traffic alert and resetting the page to 1.
			if (item != null && item.getActionId() == 26)
			{
				this.m_Manager.removeCurrentTrafficAlert();
				this.m_traffic_current_page = 1;
				if (YahooManager.isLoggedIn())
				{
					this.pushLocalState(7);
				}
				else
				{
					this.pushLocalState(8);
				}
				return true;
			}
			// In state 0 a null item is consumed at once, and a dialog result clears
			// m_searchLocation and redraws. Ids with no matching case fall through to the final
			// return true.
			if (this.m_currentState == 0)
			{
				if (item == null)
				{
					return true;
				}
				if (layout is DialogBox)
				{
					this.m_searchLocation = null;
					RallaLin.s_rallalin.updateContent();
					return true;
				}
				switch (item.getActionId())
				{
					case 29:
					{
						object[] sUI3 = PanelController.smCreateUSI("rallalin-yahoo", 42, 0);
						PanelController.smPushState(sUI3, -1);
						return true;
					}
					case 16:
					{
						this.m_inputAddLocCity_Text = "";
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 19, 1), -1);
						return true;
					}
					case 10:
					{
						this.actionLocalToday();
						return true;
					}
					case 22:
					{
						// Builds a search with an empty query and the neighborhood-guide profile,
						// then hands it to frontpage state 1 as state data.
						object sMData3 = this.buildSearchObject("", LocalPanel2.sm_searchProfileNeighborhoodGuide);
						object[] sUI4 = PanelController.smCreateUSI("rallalin-frontpage", 1, 0);
						PanelController.smPushState(sUI4, -1, sMData3);
						return true;
					}
					case 23:
					{
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 3, 0), -1);
						return true;
					}
					case 24:
					{
						this.pushLocalState(1);
						return true;
					}
					case 27:
					{
						RallaLin.s_rallalin.showOneSearchPopUp(LocalPanel2.sm_searchProfileDefault, -1);
						return true;
					}
				}
			}
			// In map states 3, 25 and 17, selecting the map leaves visual mode 255 for mode 0 and
			// refreshes the map commands, or in mode 1 opens details. Every other action is
			// consumed with no effect.
			if (this.m_currentState == 3 || this.m_currentState == 25 || this.m_currentState == 17)
			{
				if (item == this.m_map)
				{
					if (this.m_map.getVisualMode() == 255)
					{
						this.m_map.m_currentDetail = null;
						this.m_map.setVisualMode(0);
						if (this.m_map != null)
						{
							this.m_map.updateMapCommands();
						}
					}
					else if (this.m_map.getVisualMode() == 1)
					{
						this.actionShowDetails();
					}
				}
				return true;
			}
			// Slot 3 of state 18's data holds the alert object written by the id-21 branch below.
			// It is wrapped in a one-element Vector, converted into a POI object in slot 5 of a
			// seven-slot state, and state 25 is pushed with flag 129.
			if (this.m_currentState == 18)
			{
				if (item.getActionId() == 19)
				{
					object[] sMData4 = (object[])PanelController.smGetStateData();
					Vector trafficAlerts = new Vector();
					trafficAlerts.addElement(sMData4[3]);
					this.m_nPanelModeBeforePush = this.m_currentState;
					object[] sMData5 = new object[]
					{
						null,
						null,
						null,
						null,
						null,
						this.createPOIObjFromTrafficAlertObj(trafficAlerts),
						null
					};
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 25, 0), -1, sMData5, 129);
				}
				return true;
			}
			// In states 9 and 8, YES deletes the current route by its id in slot 0, reloads saved
			// routes and makes the first one current. If none remain, it clears the current route
			// and slot 5 and pushes state 7.
			if (this.m_currentState == 9 || this.m_currentState == 8)
			{
				if (item == DialogBox.RESULT_YES)
				{
					RallaLin.s_rallalin.popComponent();
					object[] currentRoute = this.m_Manager.getCurrentRoute();
					Ticket userTicket = Ticket.getUserTicket(2);
					this.m_Manager.removeSavedRoute(new string[]
					{
						(string)currentRoute[0]
					}, userTicket);
					Ticket userTicket2 = Ticket.getUserTicket(4);
					object[] savedRoutes = this.m_Manager.getSavedRoutes(userTicket2);
					object[] array = (object[])PanelController.smGetStateData();
					if (savedRoutes != null && savedRoutes.Length > 0)
					{
						if (this.m_Manager.setCurrentRoute((object[])savedRoutes[0]))
						{
							array[5] = savedRoutes[0];
						}
					}
					else
					{
						this.m_Manager.setCurrentRoute(null);
						array[5] = null;
						this.pushLocalState(7);
					}
					PanelController.smSetStateData(array);
					RallaLin.s_rallalin.updateContent();
				}
				else if (item == DialogBox.RESULT_NO)
				{
					RallaLin.s_rallalin.popComponent();
				}
				// The switch also runs after YES and NO, using the dialog result's own action id.
				switch (item.getActionId())
				{
					case 2:
					{
						RallaLin.s_rallalin.popComponent();
						this.pushLocalState(10);
						return true;
					}
					case 3:
					{
						break;
					}
					case 4:
					{
						// Get Start and End Location object from route, push YMap
						object[] currentRoute2 = this.m_Manager.getCurrentRoute();
						// Route arrays hold the id at 0, the start at 1 and the destination at 2,
						// and the directions state takes start and destination in slots 0 and 1.
						object[] routeState = new object[]
						{
							(object[])currentRoute2[1],
							(object[])currentRoute2[2],
							null,
							null,
							null
						};
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 2, 0), -1, routeState);
						// Fetching after the push lets fetchDrivingDirections write its state data
						// into the newly pushed state 2.
						this.fetchDrivingDirections(Ticket.getUserTicket(6, this), (object[])currentRoute2[1], (object[])currentRoute2[2], false);
						return true;
					}
					case 5:
					{
						this.m_nPanelModeBeforePush = this.m_currentState;
						object[] sMData6 = new object[]
						{
							null,
							null,
							null,
							null,
							null,
							this.createPOIObjFromTrafficAlertObj(),
							null
						};
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 25, 0), -1, sMData6, 129);
						return true;
					}
					case 6:
					{
						DialogBox.Wait(this, Str.t[181], 12);
						return true;
					}
					case 7:
					{
						RallaLin.s_rallalin.pushComponent(this.createChangeRoute());
						return true;
					}
					case 8:
					{
						// The page number only counts up here and is reset to 1 when the route or
						// alert changes.
						this.m_traffic_current_page++;
						RallaLin.s_rallalin.updateContent();
						return true;
					}
					case 15:
					{
						// Saved route selection
						object[] currentRoute3 = (object[])item.getAttribute();
						// Slot 5 of the state data is updated only when the manager accepts the
						// route; the popup is closed either way.
						this.m_traffic_current_page = 1;
						object[] routeState = (object[])PanelController.smGetStateData();
						if (this.m_Manager.setCurrentRoute(currentRoute3))
						{
							routeState[5] = currentRoute3;
						}
						RallaLin.s_rallalin.popComponent();
						RallaLin.s_rallalin.updateContent();
						return true;
					}
					case 16:
					{
						break;
					}
					case 17:
					{
						// Swaps start and destination in place on the manager's current route
						// array, then sets it current again, so a route from A to B becomes B to
						// A.
						object[] swappedRoute = this.m_Manager.getCurrentRoute();
						object[] oldStart = (object[])swappedRoute[1];
						swappedRoute[1] = swappedRoute[2];
						swappedRoute[2] = oldStart;
						object[] routeState = (object[])PanelController.smGetStateData();
						if (this.m_Manager.setCurrentRoute(swappedRoute))
						{
							routeState[5] = swappedRoute;
						}
						RallaLin.s_rallalin.popComponent();
						RallaLin.s_rallalin.updateContent();
						return true;
					}
					default:
					{
						// Id 21 places the item's object[] in slot 3, where state 18 reads it. No
						// state is pushed when the attribute is null.
						if (item.getActionId() == 21)
						{
							object[] sMData7 = new object[]
							{
								null,
								null,
								null,
								(object[])item.getAttribute(),
								null,
								null
							};
							if (sMData7[3] != null)
							{
								this.pushLocalState(18, sMData7);
							}
							return true;
						}
						break;
					}
				}
				return true;
			}
			// State 7 reads its data once. Ids 1 and 3 clear the alert and reset the page before
			// pushing state 8 or 9, and id 4 replaces the data with a five-slot array holding the
			// search location in slot 0.
			if (this.m_currentState == 7)
			{
				object[] trafficState = (object[])PanelController.smGetStateData();
				switch (item.getActionId())
				{
					case 1:
					{
						this.m_Manager.removeCurrentTrafficAlert();
						this.m_traffic_current_page = 1;
						this.pushLocalState(8);
						return true;
					}
					case 2:
					{
						this.pushLocalState(10);
						return true;
					}
					case 3:
					{
						this.m_Manager.removeCurrentTrafficAlert();
						this.m_traffic_current_page = 1;
						this.pushLocalState(9);
						return true;
					}
					case 4:
					{
						trafficState = new object[]
						{
							(object)LocalManager.getSearchLocation(),
							null,
							null,
							null,
							null
						};
						this.pushLocalState(1, trafficState);
						return true;
					}
					case 5:
					{
						// Records 7 as the mode to return to before pushing state 3.
						this.m_nPanelModeBeforePush = 7;
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 3, 0), -1);
						return true;
					}
					case 9:
					{
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 21, 8), -1);
						return true;
					}
					default:
					{
						return true;
					}
				}
			}
			else
			{
				if (this.m_currentState == 1 || this.m_currentState == 10)
				{
					// In states 1 and 10 the state data holds the start in slot 0 and the
					// destination in slot 1.
					object[] routeState = (object[])PanelController.smGetStateData();
					// add destination Reverse
					if (item.getActionId() == 14)
					{
						if (routeState != null)
						{
							object[] start = (object[])routeState[0];
							routeState[0] = routeState[1];
							routeState[1] = start;
						}
						RallaLin.s_rallalin.updateContent();
						return true;
					}
					// Saving a route needs both ends, and a missing start is reported before a
					// missing destination. The new route gets the id "rdm" followed by the current
					// time in milliseconds.
					if (item.getActionId() == 18)
					{
						if (routeState == null || routeState[0] == null)
						{
							this.showMessage(1, Str.t[179], new int[]
							{
								this.m_currentState
							});
							return true;
						}
						if (routeState == null || routeState[1] == null)
						{
							this.showMessage(1, Str.t[178], new int[]
							{
								this.m_currentState
							});
							return true;
						}
						this.m_toAddRoute = new object[3];
						this.m_toAddRoute[0] = "rdm" + javaNet.lang.System.currentTimeMillis();
						this.m_toAddRoute[1] = ((routeState != null) ? routeState[0] : null);
						this.m_toAddRoute[2] = ((routeState != null) ? routeState[1] : null);
						// Kept in m_pleaseWaitDlg so that the cancel branch near the top can pop
						// the state while the route is being added.
						this.m_pleaseWaitDlg = (DialogBox)DialogBox.Wait(this, Str.t[257], 1);
						Ticket userTicket3 = Ticket.getUserTicket(19);
						this.processAddRoute(userTicket3);
						return true;
					}
					if (item.getActionId() == 12)
					{
						// Slot 2 is cleared before validation, so even a rejected request drops
						// the old directions from this state.
						if (routeState != null)
						{
							routeState[2] = null;
						}
						if (routeState == null || routeState[0] == null)
						{
							this.showMessage(1, Str.t[179], new int[]
							{
								this.m_currentState
							});
							return true;
						}
						if (routeState == null || routeState[1] == null)
						{
							this.showMessage(1, Str.t[178], new int[]
							{
								this.m_currentState
							});
							return true;
						}
						this.clearMap(true, false);
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 2, 0), -1, routeState);
						this.fetchDrivingDirections(Ticket.getUserTicket(6), (object[])routeState[0], (object[])routeState[1], false);
						return true;
					}
				}
				// List rows map to step indexes as (index - 2) / 2: rows 6 and 7 both give step 2.
				// The row text goes into slot 3 and the index into slot 4 before state 6 is pushed
				// with flag 8.
				if (this.m_currentState == 2)
				{
					RallaLin.setStatusBarTitle(null);
					if (layout.getSelectedIndex() != -1 && layout.getSelectedItem() != null)
					{
						object[] directionsState = (object[])PanelController.smGetStateData();
						directionsState[3] = layout.getSelectedItem().getText();
						directionsState[4] = new Integer((layout.getSelectedIndex() - 2) / 2);
						PanelController.smSetStateData(directionsState);
						PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 6, 0), -1, directionsState, 8);
						RallaLin.s_rallalin.updateContent();
						return true;
					}
					return true;
				}
				else
				{
					// In states 19 and 20, a layout with action id 28 closes the popup and sets
					// m_noUserMessage. Item id 30 starts automatic GPS only when GPS is usable,
					// and is consumed either way.
					if (this.m_currentState == 19 || this.m_currentState == 20)
					{
						if (layout.getActionId() == 28)
						{
							this.removePopup();
							this.m_noUserMessage = true;
						}
						if (item.getActionId() == 30)
						{
							if (PhoneConstants.SupportsGPS && LocalManager.useGPS())
							{
								// Start the popup to aquire the users position
								this.OnStartAutomaticGPS();
							}
							return true;
						}
					}
					// Popup mode 10 confirms deletion of m_tmpDeleteLocation. YES removes it and
					// redraws, NO only closes, and the pending location is cleared after any
					// action in that mode.
					if (LocalPanel2.m_popupMode != -1)
					{
						int num = LocalPanel2.m_popupMode;
						if (num == 10)
						{
							if (item == DialogBox.RESULT_YES)
							{
								this.actionRemoveSavedLocation(this.m_tmpDeleteLocation);
								this.removePopup();
								RallaLin.s_rallalin.updateContent();
							}
							else if (item == DialogBox.RESULT_NO)
							{
								this.removePopup();
							}
							this.m_tmpDeleteLocation = null;
							return true;
						}
					}
					return true;
				}
			}
		}
		/// <summary>
		/// Acts only in map states 3, 5, 6, 25 and 17 with a live map engine. It writes a
		/// seventeen-slot location whose slot 0 holds the center latitude and longitude as strings
		/// and slot 5 holds the label string.
		/// </summary>
		private void checkForMapStateAndUpdateLocation()
		{
			if (this.m_currentState == 3 || this.m_currentState == 5 || this.m_currentState == 6 || this.m_currentState == 25 || this.m_currentState == 17)
			{
				if (this.m_map != null && this.m_map.gm != null)
				{
					GeoPoint centerMapPoint = this.m_map.gm.getCenterMapPoint();
					object[] searchLocation = new object[]
					{
						new string[]
						{
							javaNet.lang.Double.ToString(centerMapPoint.m_lat),
							javaNet.lang.Double.ToString(centerMapPoint.m_lon)
						},
						null,
						null,
						null,
						null,
						Str.t[787],
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null
					};
					LocalManager.setSearchLocation(searchLocation);
				}
			}
		}
		/// <summary>
		/// Returns false without touching state when either end is null. A five-slot state (start,
		/// destination, directions, null, step 0) is stored before any request, so the endpoints
		/// survive a failed fetch. On a cache miss the manager request is wrapped in
		/// startPage/endPage. It is sized to the display width and to the content height minus
		/// MAP_ROUTE_DIFF and one font-2 line. Zoom is GeoMap.getZoom() only when currentZoomLevel
		/// is set and the map exists, otherwise 4. A failed fetch sets the loading title only when
		/// currentZoomLevel is false. The map is marked loaded only for a non-empty result.
		/// </summary>
		private bool fetchDrivingDirections(Ticket ticket, object[] startLocation, object[] destinationLocation, bool currentZoomLevel)
		{
			if (startLocation == null || destinationLocation == null)
			{
				return false;
			}
			object[] array = (object[])this.m_Manager.getDDDataFromCache(false, startLocation, destinationLocation);
			object[] stateData = new object[]
			{
				startLocation,
				destinationLocation,
				array,
				null,
				new Integer(0)
			};
			PanelController.smSetStateData(stateData);
			if (array == null)
			{
				AbstractManager.startPage(this.m_Manager);
				int contentHeight = RallaLin.s_navContent.getContentHeight();
				int display_Width = ResolutionSkinData.Display_Width;
				array = this.m_Manager.getDrivingDirection(ticket, startLocation, destinationLocation, RallaLin.s_rallalin_intl, display_Width, contentHeight - LocalPanel2.MAP_ROUTE_DIFF - Fonts.getHeight(2), (currentZoomLevel && this.m_map != null && this.m_map.gm != null) ? GeoMap.getZoom() : 4, 20);
				AbstractManager.endPage();
				if (array != null)
				{
					stateData[2] = array;
					stateData[4] = new Integer(0);
					PanelController.smSetStateData(stateData);
				}
				else if (!currentZoomLevel)
				{
					this.setLoadingTitle(ticket, Str.t[1034]);
				}
			}
			if (array != null && array.Length > 0)
			{
				this.mapLoaded();
				RallaLin.s_rallalin.updateContent();
			}
			return array != null;
		}
		/// <summary>
		/// Leaves for the carousel only when forced or when the back key is long-held. Map states
		/// 3, 5, 6 and 17 clear the map, and all other states free the panel's resources. Returns
		/// whether the switch happened.
		/// </summary>
		private bool goToWidgetPanel(bool forceStateSwitch)
		{
			if (forceStateSwitch || SkinMenuBar.isBackCmdKeyLongHold())
			{
				int currentState = this.m_currentState;
				switch (currentState)
				{
					case 3:
					case 5:
					case 6:
					case 17:
						this.clearMap(true, false);
						break;
					default:
						this.freeResources();
						break;
				}
				RallaLin.backToCarousel();
				return true;
			}
			return false;
		}
		/// <summary>
		/// On the GPS path, one data array (null, 5, this, TRUE) serves as both the ticket's
		/// userdata and the timer payload. The one-time timer is registered before GPS starts. If
		/// registration returns -1, executeTimer runs at once with the same data. Without usable
		/// GPS, cell location is tried with a ticket that reports back to this panel.
		/// </summary>
		private void getGPSCellLoc()
		{
			if (PhoneConstants.SupportsGPS && LocalManager.useGPS())
			{
				this.createPopup_aquirePos(63);
				object[] data = new object[]
				{
					null,
					new Integer(5),
					this,
					javaNet.lang.Boolean.TRUE
				};
				this.m_activeTicket = Ticket.getUserTicket(16);
				this.m_activeTicket.userdata = data;
				this.m_GPSTimerID = UITimerThread.registerOneTimeTask(this, this.GPS_ACQUIRE_TIME, data);
				this.m_Manager.startGPS(this, this.m_activeTicket, LocalManager.GPS_ONE_TIME, 600);
				if (this.m_GPSTimerID == -1)
				{
					this.executeTimer(data);
					return;
				}
			}
			else
			{
				if (LocalManager.isCellLocationSupported())
				{
					this.createPopup_aquirePos(30);
					Ticket userTicket = Ticket.getUserTicket(28);
					userTicket.setTicketListener(this);
					LocalManager.trackCellData(null, true, userTicket, true);
				}
			}
		}
		/// <summary>
		/// Always returns false so that componentAction keeps dispatching. Each dialog is popped by
		/// its own handle before its result is read, and the layout's m_UserData is the widget
		/// descriptor whose flag 2 or 4 is set on YES.
		/// </summary>
		private bool process3rdPartyLegalDialogs(Layout l, Component item)
		{
			if (l == null)
			{
				return false;
			}
			if (l == this.m_3rdPatryDialog)
			{
				RallaLin.s_rallalin.popComponent(((DialogBox)this.m_3rdPatryDialog).m_handle);
				if (item == DialogBox.RESULT_YES)
				{
						((WidgetDescriptor)l.m_UserData).enableFlag(2);
				}
				else if (item == DialogBox.RESULT_NO)
				{
					PanelController.smPopState();
				}
			}
			else if (l == this.m_3rdPatryGPSCellDialog)
			{
				RallaLin.s_rallalin.popComponent(((DialogBox)this.m_3rdPatryGPSCellDialog).m_handle);
				if (item == DialogBox.RESULT_YES)
				{
					((WidgetDescriptor)l.m_UserData).enableFlag(4);
					// If GPS is usable but its legal terms are not yet accepted, the device-access
					// warning is shown and its OK starts the lookup. Otherwise the lookup starts
					// at once.
					if (PhoneConstants.SupportsGPS && LocalManager.useGPS() && !LocalManager.IsLegalGPSAccepted())
					{
						this.m_3rdPartyGPSDeviceAccessWarning = DialogBox.Show(this, Str.t[1456], 1);
					}
					else
					{
						this.getGPSCellLoc();
					}
				}
			}
			else if (l == this.m_3rdPartyGPSDeviceAccessWarning)
			{
				RallaLin.s_rallalin.popComponent(((DialogBox)this.m_3rdPartyGPSDeviceAccessWarning).m_handle);
				if (item == DialogBox.RESULT_OK)
				{
					this.getGPSCellLoc();
				}
			}
			return false;
		}
		/// <summary>
		/// YES on the GPS legal dialog accepts both GPS and cell terms. YES on the cell dialog
		/// accepts cell terms only. Both replay the deferred m_LocLegalCommand through
		/// commandAction before clearing it, then force a cell-id job.
		/// </summary>
		private bool processLocLegalDialog(Layout l, Component item)
		{
			if (l == null)
			{
				return false;
			}
			if (l == this.m_GpsLegalDialog && item == DialogBox.RESULT_YES)
			{
				LocalManager.setLegalGPSAccepted(true);
				LocalManager.setLegalCellAccepted(true);
				LocalManager.setCellLocActive(true);
				this.m_GpsLegalDialog = null;
				this.commandAction(this.m_LocLegalCommand, SkinManager.inst());
				this.m_LocLegalCommand = null;
				this.m_Manager.forceCellIDJob(true, null, false);
				return true;
			}
			if (l == this.m_CellLegalDialog)
			{
				if (item == DialogBox.RESULT_YES)
				{
					LocalManager.setLegalCellAccepted(true);
					LocalManager.setCellLocActive(true);
					this.m_GpsLegalDialog = null;
					this.commandAction(this.m_LocLegalCommand, SkinManager.inst());
					this.m_LocLegalCommand = null;
					this.m_Manager.forceCellIDJob(true, null, false);
					return true;
				}
				if (item == DialogBox.RESULT_NO)
				{
					// NO shows the "can be enabled later" notice and records that the cell legal
					// screen was shown. The notice is cleared and consumed on any action from it.
					this.m_LocalizsationCanBeEnabledLater = DialogBox.Show(this, Str.t[401], 64);
					this.m_GpsLegalDialog = null;
					this.m_LocLegalCommand = null;
					YMapComponent.setCellFTULegalShown(true);
				}
			}
			if (l == this.m_LocalizsationCanBeEnabledLater)
			{
				this.m_LocalizsationCanBeEnabledLater = null;
				return true;
			}
			return false;
		}
	}
}
