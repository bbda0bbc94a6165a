/*
 * Handles the results of asynchronous tickets, list selection, key and idle events for a local map
 * panel, as one part of the partial LocalPanel2 class. Route points come from the manager's cache
 * when it has them; otherwise a ticketed request is issued, and its completion returns through
 * ticketReturned, which dispatches on the ticket's state ID. Successful results are acted on only
 * while this panel is active, except state 10. Failures first get handling for each state and then
 * may reach a shared message chosen by returnStatus. Many handlers read and rewrite the state
 * machine's data array, so they depend on its fixed slot positions.
 */
namespace com.yahoo.go.app
{
	using System;
	using javaNet.util;
	using com.yahoo.go.skinui;
	using com.yahoo.go.util;
	using com.yahoo.maps;
	using com.yahoo.go.app.protocol;
	using javaNet.lang;
	using System = global::System;
	public partial class LocalPanel2 : PanelController, com.yahoo.go.skinui.ILayoutListener, com.yahoo.go.app.ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener
	{
		/// <summary>
		/// Slots 0 and 1 of the state data hold the two route locations. A cache hit draws the
		/// route at once. A miss requests the points with a ticket of state ID 5, and case 5 of
		/// ticketReturned redraws the route when that ticket completes.
		/// </summary>
		virtual public void  fetchRoutePoints(int zoomLevel, System.Object gm2, int currentScreen)
		{
			System.Object[] stateData = (System.Object[]) smGetStateData();
			System.Object result = m_Manager.getDDDataFromCache(true, (System.Object[]) stateData[0], (System.Object[]) stateData[1]);
			if (result != null)
			{
				// The result is stored in LocalManager first because refreshRoute is given it back
				// through getfetchedRoutePoints, the same accessor case 5 of ticketReturned reads.
				LocalManager.setFetchedRoutePoints((System.Object[]) result);
				m_map.refreshRoute(LocalManager.getfetchedRoutePoints());
				com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
			}
			else
			{
				com.yahoo.go.app.protocol.AbstractManager.startPage(m_Manager);
				
				Ticket ticket = null;
				ticket = Ticket.getUserTicket(5);
				m_Manager.getDrivingRoutePoints(ticket, (System.Object[]) stateData[0], (System.Object[]) stateData[1], zoomLevel);
				com.yahoo.go.app.protocol.AbstractManager.endPage();
				
				// The title is set only after the request has been issued. Case 5 of
				// ticketReturned clears the status bar title again when the result arrives.
				setLoadingTitle(ticket, Str.t[1035]);
			}
		}
		private void  setLoadingTitle(Ticket ticket, System.String title)
		{
			// The title is kept only when Ticket.NETWORK is set on the ticket. It is shown at once
			// only if this panel is the active one, but it is always stored in s_loadingTitle.
			if (ticket != null && title != null && ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK))
			{
				// A null ticket or title, or a ticket without the NETWORK flag, leaves the
				// previous s_loadingTitle unchanged.
				s_loadingTitle = title;
				if (this == smGetActiveWidgetInstance())
				{
					RallaLin.setStatusBarTitle(s_loadingTitle);
				}
			}
		}
		public override System.String getDataTrackingProperty()
		{
			// Both tracking lookups use internal index 12, so the property and the widget ID stay
			// paired.
			return DataTracking.getInternalProperty(12);
		}
		public override System.String getDataTrackingWidgetId()
		{
			return DataTracking.getInternalWidgetId(12);
		}

		/// <summary>
		/// Refreshes the location button text, and ticketReturned calls it for state ID 15. With a
		/// null m_btnLocation nothing happens.
		/// </summary>
		virtual public void  updateWigdetPanel()
		{
			if (m_btnLocation != null)
			{
				System.String locationAddress = null;
				if (LocalManager.IsAutomaticGPSState())
				{
					// In the automatic GPS state the text is a GPS status string; otherwise it is
					// the search location's address built with limit argument 73.
					locationAddress = getGPSStatusForWP();
				}
				else
				{
					locationAddress = Util.getAddressFromLoc(LocalManager.getSearchLocation(), 73);
				}
				m_btnLocation.setText(locationAddress);
				
				// The screen is redrawn only in panel mode, with navigation content present and
				// this instance active; otherwise only the button text changes.
				if (isPanelMode() && RallaLin.s_navContent != null && this == smGetActiveWidgetInstance())
				{
					com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
				}
			}
		}
		
		public override short getPlacementID()
		{
			return 4096;
		}
		public override void selectionChanged(Layout layout, Component item)
		{
			// Map commands are refreshed only when the newly selected item is this panel's map.
			if (item != null && item == m_map && m_map != null)
			{
				m_map.updateMapCommands();
			}
			if (layout != null)
			{
				System.Object[] stateData = (System.Object[]) smGetStateData();
				int cs = m_currentState;
				if (cs == 2 || cs == 6)
				{
					if (stateData != null && stateData.Length == 5)
					{
						// Converts the layout index to an entry index by treating rows in pairs
						// after the first two. For example, index 6 or 7 gives 2, and index 2 or 3
						// gives 0. C# integer division truncates toward zero, so (1 - 2) / 2 is
						// also 0.
						stateData[4] = new Integer((layout.getSelectedIndex() - 2) / 2);
						smSetStateData(stateData);
					}
				}
			}
			// Runs on every call, including a null layout or a state other than 2 and 6.
			com.yahoo.go.skinui.SkinManager.inst().invalidateCommands();
		}
		public override void selectionExceeds(Layout layout, bool bTop)
		{
		}
		// stop GPS reporting when the App is finished.
		virtual public void  mapRelatedFlowCompleted()
		{
			if (m_Manager != null)
			{
				// Uses ID 20, the same ID as the ticket startmapRelatedFlow passes to startGPS.
				m_Manager.deregisterGPSObserver(this, 20);
			}
		}
		
		virtual public void  startmapRelatedFlow()
		{
			// The ticket has state ID 20, and ticketReturned returns at once for that ID, so
			// starting GPS here produces no UI reaction of its own.
			m_Manager.startGPS(this, Ticket.getUserTicket(20), LocalManager.GPS_JUST_HOLD, - 1);
		}
		
		virtual public void  ticketReturned(Ticket ticket, int returnStatus, System.String errorMessage)
		{
			// These early checks come before returnStatus is examined, so IDs 23, 22, 21, 20, 15
			// and 18 are handled the same way on success and on failure.
			if (Ticket.getTicketStateID(ticket) == 23)
			{
				if (isActivePanel())
				{
					RallaLin.s_rallalin.updateContent();
				}
				return ;
			}
			if (Ticket.getTicketStateID(ticket) == 22)
			{
				if (m_map != null && m_map.gm != null)
				{
					m_map.gm.attachGPSDevice();
				}
				return ;
			}
			if (Ticket.getTicketStateID(ticket) == 21)
			{
				onAutomaticGPSTicketObtainPosition();
				return ;
			}
			if (Ticket.getTicketStateID(ticket) == 20)
			{
				return ;
			}
			if (Ticket.getTicketStateID(ticket) == 15)
			{
				updateWigdetPanel();
				return ;
			}
			if (Ticket.getTicketStateID(ticket) == 18)
			{
				startInitialGPSFlow();
				return ;
			}
			
			try
			{
				int stateId = Ticket.getTicketStateID(ticket);
				// Check Error Status
				if (returnStatus == 0)
				{
					Ticket ticket_gi;
					System.Object[] tmpHistory;
					Ticket historyTicket;
					// On success, only state ID 10 has a branch for an inactive panel; every other
					// success result is dropped unless this panel is active.
					if (isActivePanel())
					{
						switch (stateId)
						{
							
							// In states 9 and 7 the saved route becomes current, and state 7 moves
							// on to 9. In states 10 and 1, a new 5-slot state array takes
							// m_toAddRoute[1] and [2] as slots 0 and 1, which are the slots
							// fetchRoutePoints reads as the two locations.
							case 3: 
								// if saved ok and truecurr select saved route in main screen
								if (m_currentState == 9 || m_currentState == 7)
								{
									m_Manager.setCurrentRoute(m_toAddRoute);
									if (m_currentState == 7)
									{
										pushLocalState(9);
									}
									RallaLin.s_rallalin.updateContent();
								}
								else if (m_currentState == 10 || m_currentState == 1)
								{
									m_Manager.setCurrentRoute(m_toAddRoute);
									System.Object[] temp;
									temp = new System.Object[5];
									temp[0] = m_toAddRoute[1];
									temp[1] = m_toAddRoute[2];
									smSetStateData(temp);
								}
								RallaLin.s_rallalin.popComponent(m_pleaseWaitDlg.m_handle);
								createPopup_SaveSuccessfull(true);
								return ;
							
							case 12: 
								if (isActivePanel())
								{
									if (m_currentState == 17)
									{
										System.Object[] stateDeleteData = (System.Object[]) smGetStateData();
										// Writing slot 7 requires the state data for state 17 to
										// have at least eight slots.
										stateDeleteData[7] = javaNet.lang.Boolean.TRUE;
										smSetStateData(stateDeleteData);
										RallaLin.s_rallalin.updateContent();
									}
								}
								return ;
							
							case 6: 
								System.Object[] locs = (System.Object[]) smGetStateData();
								// The directions are run again for the same two locations with an
								// offline ticket; case 17 does the same but passes true.
								fetchDrivingDirections(Ticket.createOfflineTicket(), (System.Object[]) locs[0], (System.Object[]) locs[1], false);
								break;
							
							case 17: 
								if (returnStatus == 0)
								{
									locs = (System.Object[]) smGetStateData();
									fetchDrivingDirections(Ticket.createOfflineTicket(), (System.Object[]) locs[0], (System.Object[]) locs[1], true);
									// The state data is read a second time after the fetch, so
									// refreshMapDD receives whatever array is stored at that
									// point.
									locs = (System.Object[]) smGetStateData();
									refreshMapDD(locs);
									com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
								}
								break;
							
							case 5: 
								RallaLin.setStatusBarTitle(null);
								if (returnStatus == 0)
								{
									m_map.refreshRoute(LocalManager.getfetchedRoutePoints());
									com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
								}
								break;
							
							case 1: 
								RallaLin.setStatusBarTitle(null);

								System.Object[] inputLocations;
								// The typed city text is geocoded offline, and null means no
								// match. In USI mode 7, a single match ends the flow directly. Two
								// or more matches, or any other mode, push state 20 with the match
								// list as its data.
								if ((inputLocations = processGeoCoordinates(Ticket.createOfflineTicket(), m_inputAddLocCity_Text)) != null)
								{
									removePopup();
									if (smGetUSIModeId(smGetUSI()) == 7 && inputLocations.Length == 1)
									{
										finishSetLocationFlow(1, (System.Object[]) inputLocations[0]);
									}
									else
									{
										smPushState(smCreateUSI(WIDGET_ID, 20, smGetUSIModeId(smGetUSI())), - 1, inputLocations);
									}
								}
								else
								{
									removePopup();
									createPopup_NoAddressFound();
								}
								break;
							
							case 19: 
								processAddRoute(Ticket.createOfflineTicket());
								break;
							
							case 10: 
								RallaLin.s_rallalin.popComponent();
								if (m_currentState == 21 || m_currentState == 19)
								{
									RallaLin.s_rallalin.updateContent();
								}
								break;
							
							case 11: 
								if (m_currentState == 8 || m_currentState == 9)
								{
									setTrafficAlertsInfoText(Str.t[197]);
									System.Object[] data = (System.Object[]) smGetStateData();
									if (data == null)
									{
										data = new System.Object[6];
									}
									ticket_gi = Ticket.getUserTicket(11);
									// The second argument is true unless the state is 8, and the
									// page comes from m_traffic_current_page. Missing state data
									// is replaced with six empty slots before slot 1 is filled.
									data[1] = m_Manager.getTrafficAlerts(ticket_gi, m_currentState != 8, m_traffic_current_page, false, this);
									smSetStateData(data);
									RallaLin.s_rallalin.updateContent();
								}
								break;
							
							case 4: 
								m_Manager.setIsFetchingSavedRoutes(false); // a double-check
								if (m_currentState == 7)
								{
									tmpHistory = (System.Object[]) smGetStateData();
									if (tmpHistory == null)
									{
										tmpHistory = new System.Object[6];
									}
									historyTicket = Ticket.getUserTicket(4);
									// Slot 4 receives the saved routes and slot 5 the current
									// route, so the history state data needs at least six slots.
									tmpHistory[4] = m_Manager.getSavedRoutes(historyTicket);
									tmpHistory[5] = m_Manager.getCurrentRoute();
									smSetStateData(tmpHistory);
									RallaLin.s_rallalin.updateContent();
								}
								break;
							
							case 9: 
								removePopup();
								if (m_tmpSaveLocation != null)
								{
									if (!m_noUserMessage)
									{
										createPopup_SaveSuccessfull(false);
									}
									m_tmpSaveLocation = null;
								}
								// Resetting the flag on every result makes a suppressed message
								// last for one save result only.
								m_noUserMessage = false;
								break;
							
							case 16: 
								// The GPS timer task is cancelled before the position is used. A
								// null last-known position only removes the popup and leaves the
								// flow unfinished.
								UITimerThread.cancelTask(m_GPSTimerID);
								removePopup();
								System.Object[] lastCoordinates = LocalManager.getLastKnownGPSPosition();
								if (lastCoordinates != null)
								{
									finishSetLocationFlow(1, lastCoordinates);
								}
								break;
							
							case 28: 
								if (smGetUSIStateId(smGetUSI()) == 19 && smGetUSIModeId(smGetUSI()) == 10)
								{
									removePopup();
									finishSetLocationFlow(1, LocalManager.getCellIDLocation());
								}
								break;
							
							case 27: 
								if (smGetUSIStateId(smGetUSI()) == 19)
								{
									if (smGetUSIModeId(smGetUSI()) == 10)
									{
										finishSetLocationFlow(1, LocalManager.getCellIDLocation());
									}
								}
								else
								{
									// The zone answer refreshes the screen once, because the
									// static flag is cleared here. The overlay appears at most
									// once while m_gotoPosOverlayDisplayed stays true, and only in
									// states 3, 5, 6, 25 and 17.
									if (LocalManager.s_refreshScreenOnZoneTagAnswer)
									{
										LocalManager.s_refreshScreenOnZoneTagAnswer = false;
										RallaLin.s_rallalin.updateContent();
										if (!m_gotoPosOverlayDisplayed)
										{
											if (m_currentState == 3 || m_currentState == 5 || m_currentState == 6 || m_currentState == 25 || m_currentState == 17)
											{
												m_map.showOverlayOnce(Str.t[413], 6);
												m_gotoPosOverlayDisplayed = true;
											}
										}
									}
								}
								break;
							
							default: 
								break;
							
						}
					}
					else if (stateId == 10)
					{
						createScreen_WidgetCenter();
					}
				}
				else
				{
					// Most cases return early unless returnStatus is 17, so the shared message
					// below is reached only with status 17, by state IDs 1 and 3 with any status,
					// and by unlisted IDs. The exceptions are case 16, which always returns, and
					// the USI branch of case 28.
					switch (stateId)
					{
						
						case 28: 
							if (smGetUSIStateId(smGetUSI()) == 19 && smGetUSIModeId(smGetUSI()) == 10)
							{
								// If the GPS is off, then remove the dialog, ignore the cellId and the bar menu stays there.
								removePopup();
								DialogBox.Show(this, Str.t[1448], 64);
								return ;
							}
							if (returnStatus != 17)
							{
								return ;
							}
							m_Manager.setIsFetchingSavedRoutes(false);
							break;
						
						case 5: 
						case 27: 
							if (returnStatus != 17)
							{
								return ;
							}
							m_Manager.setIsFetchingSavedRoutes(false);
							break;
						
						case 4: 
							m_Manager.setIsFetchingSavedRoutes(false);
							if (returnStatus != 17)
							{
								return ;
							}
							break;
						
						case 12: 
							// Status 2 is dropped silently. Status 16 only removes the popup. Any
							// other status except 17 shows the not-found text with the address
							// from slot 0 of the first state-data element, or an empty string, and
							// then pops the state.
							if (returnStatus == 2)
							{
								return ;
							}
							if (returnStatus != 16 && returnStatus != 17)
							{
								removePopup();
								if (m_map != null)
								{
									m_map.updateMapCommands();
								}
								System.Object[] stateDataParams = (System.Object[]) smGetStateData();
								System.String address = (stateDataParams != null && stateDataParams[0] != null && ((System.Object[]) stateDataParams[0])[0] != null ? (System.String) ((System.Object[]) stateDataParams[0])[0] : "");
								StringBuffer expandedMsg = new StringBuffer((javaNet.lang.String) Str.t[574]);
								expandedMsg.append(" \"");
								expandedMsg.append(address);
								expandedMsg.append("\"");
								DialogBox.Show(this, expandedMsg.ToString(), 64);
								smPopState(); // restore the state to the previous one to let the user re-enter save flow
							}
							//if the wait window is still there we need to remove it.
							if (returnStatus != 17)
							{
								removePopup();
								return ;
							}
							break;
						
						case 10: 
							if (returnStatus != 17)
							{
								return ;
							}
							break;
						
						case 11: 
							if (returnStatus != 16 && returnStatus != 17)
							{
								// Status 13 with usage error 5 selects its own text. Status 16
								// returns to the carousel and stops there, while status 17 returns
								// to the carousel and then falls through to the shared message.
								if ((returnStatus == 13) && (ticket.usageErrorID == 5))
								{
									setTrafficAlertsInfoText(Str.t[423]);
								}
								else
								{
									setTrafficAlertsInfoText(Str.t[188]);
								}
								m_refreshFlag = false;
								RallaLin.s_rallalin.updateContent();
								m_refreshFlag = true;
								return ;
							}
							RallaLin.backToCarousel();
							if (returnStatus != 17)
							{
								return ;
							}
							break;
						
						case 9: 
							if (returnStatus != 16 && returnStatus != 17)
							{
								if (!m_noUserMessage)
								{
									removePopup();
									showMessage(1, Str.t[417], new int[]{- 1});
								}
								m_noUserMessage = false;
								if (m_tmpSaveLocation != null)
								{
									//will just send the ticket, don't handle the ticket as it will make the UI come out laggy
									Ticket ticket_sl = Ticket.createOfflineTicket();
									// The pending save location is passed to removeSavedLocation
									// and then cleared on every failure other than 16 or 17.
									m_Manager.removeSavedLocation(m_tmpSaveLocation, ticket_sl);
								}
								m_tmpSaveLocation = null;
							}
							if (returnStatus != 17)
							{
								return ;
							}
							break;
						
						case 6: 
							if (currentLoadingScreen != null)
							{
								// If a loading screen is showing, command 13 is dispatched before
								// the error is handled.
								commandAction(id2cmd(13), null);
							}
							if (returnStatus != 16 && returnStatus != 17)
							{
								System.String errorString = Str.t[188];
								int usageErrorID = ticket.usageErrorID;
								switch (usageErrorID)
								{
									
									case 1: 
										errorString = Str.t[404];
										break;
									
									case 2: 
										errorString = Str.t[403];
										break;
									
									case 3: 
									case 4: 
										errorString = Str.t[176];
										break;
									
									default: 
										break;
									
								}
								// Status 10 overrides any usage-error text. For example, status 10
								// with usage error 1 shows the network-busy string rather than
								// string 404.
								if (returnStatus == 10)
								{
									errorString = Str.t[Str.RALLALIN_NETWORK_BUSY_ERROR];
								}
								RallaLin.s_rallalin.updateContent();
								showMessage(1, errorString, new int[]{- 1});
							}
							if (returnStatus != 17)
							{
								return ;
							}
							break;
						
						case 16: 
							UITimerThread.cancelTask(m_GPSTimerID);
							
							removePopup();
							DialogBox.Show(this, Str.t[1448], 64);
							// In USI mode 2 the route origin is reset through local state 1. This
							// case always returns, so no shared message follows.
							if (smGetUSIModeId(smGetUSI()) == 2)
							{
								pushLocalState(1);
								updateRouteOrigin(true);
							}
							RallaLin.s_rallalin.updateContent();
							return ;
						
						case 1: 
						case 3: 
							removePopup();
							break;
						
						case 2: 
							if (returnStatus != 17)
							{
								return ;
							}
							showMessage(1, Str.t[183], new int[]{- 1});
							break;
						
						case 25: 
							if (returnStatus != 17)
							{
								return ;
							}
							showMessage(1, Str.t[182], new int[]{- 1});
							break;
						
						default: 
							break;
						
					}
					//Display Message to the user
					{
						System.String msg = null;
						// A value of -1000 when the panel was called externally, otherwise -1, is
						// passed to showMessage as its option array.
						int t = m_isCalledExternally?(- 1000):(- 1);
						
						switch (returnStatus)
						{
							
							case 2: 
								// This does not show an error and just can be ignored.
								return ;
							
							case 1: 
							case 12: 
								msg = Str.t[296];
								break;
							
							case 17: 
								msg = Str.t[52];
								break;
							
							case 7: 
								msg = Str.t[530];
								break;
							
							case 3: 
							case 4: 
							case 8: 
							case 9: 
							case 10: 
							case 11: 
							case 13: 
								msg = Str.t[50];
								break;
							
							case 18: 
								msg = Str.t[51];
								break;
							
							default: 
								msg = Str.t[296];
								break;
							
						}
						// The popup is removed only while a search dialog ID is recorded.
						if (m_searchDlgId != -1)
						{
							removePopup();
						}
						// The ticket's own errorMessage is passed alongside the chosen text.
						showMessage(1, msg, errorMessage, new int[]{t});
					}
				}
			}
			catch (System.Exception e)
			{
			}
		}
		
		/// <summary>
		/// Only the first result element is used. Its built structure supplies category,
		/// subcategory, tile type, zoom and center in slots 4 to 9, and the parsed map data
		/// supplies POIs, pages and icons in slots 1, 2 and 4.
		/// </summary>
		private void  prepareMapWithSearchResults(Vector result, bool tickerReturned)
		{
			if (result != null && result.size() > 0)
			{
				removePopup();
				System.Object[] resultData = SearchManager2.buildExternalCallStructure(m_searchManager, (System.Object[]) result.elementAt(0), - 1, false);
				System.Object[] resultForMap = LocalManager.parseReferenceForMAPPOI(resultData);
				
				if (resultForMap != null && resultForMap[1] != null)
				{
					Vector resultPOIs = (Vector) resultForMap[1];
					
					// Icons are reset first so that icons from an earlier search do not remain
					// when slot 4 is null. An empty POI vector, however, leaves m_POIdataResult as
					// it was.
					m_searchPOIicons = null;
					
					if (resultPOIs.size() > 0)
					{
						m_POIdataResult = new System.Object[resultPOIs.size()];
						resultPOIs.CopyTo(m_POIdataResult);
					}
					
					if (resultForMap[2] != null)
					{
						m_searchPOIPages = (Vector[])resultForMap[2];
						m_searchPOICategory = (System.String) resultData[4];
						m_searchPOISubCategory = (System.String) resultData[5];
					}
					if (resultForMap[4] != null)
					{
						// icons 
						m_searchPOIicons = (System.String[])resultForMap[4];
					}
					m_searchMapTileType = (Integer) resultData[6];
					m_searchMapZoom = (Integer) resultData[7];
					
					m_searchMapCenter = null;
					javaNet.lang.Double x = (javaNet.lang.Double) resultData[8];
					javaNet.lang.Double y = (javaNet.lang.Double) resultData[9];
					// The center is set only when both coordinates are present; otherwise it stays
					// null.
					if (x != null && y != null)
					{
						m_searchMapCenter = new double[]{x.doubleValue(), y.doubleValue()};
					}
				}
				// The map is cleared for any non-empty result, even when parsing produced no map
				// data.
				clearMap(true, false);
			}
			else if (tickerReturned)
			{
				removePopup();
				if (m_map != null)
				{
					m_map.updateMapCommands();
				}
				//display not found
				System.Object[] rsl = (System.Object[]) smGetStateData();
				System.Object[] queryLoc = (rsl != null && rsl[0] != null ? (System.Object[]) rsl[0] : null);
				System.String name = ((queryLoc != null && queryLoc.Length > 0 && queryLoc[0] != null) ? ((System.String) queryLoc[0]) : "");
				StringBuffer expandedMessage;
				// A non-empty query name, taken from the first element of state-data slot 0, is
				// quoted after string 574; otherwise the generic string 276 is shown.
				if (name.Length != 0)
				{
					expandedMessage = new StringBuffer((javaNet.lang.String) Str.t[574]);
					expandedMessage.append(" \"");
					expandedMessage.append(name);
					expandedMessage.append("\"");
				}
				else
				{
					expandedMessage = new StringBuffer((javaNet.lang.String) Str.t[276]);
				}
				DialogBox.Show(this, expandedMessage.ToString(), 64);
				return ;
			}
			if (m_map != null)
			{
				m_map.updateMapCommands();
			}
		}
		
		virtual public bool onPointerPressEvent(int x, int y)
		{
			return false;
		}
		/// <summary>
		/// Returns false in every case, so no key press is consumed here. In state 3, game action 2
		/// also refreshes the map commands.
		/// </summary>
		virtual public bool onKeyPressEvent(int keyCode, int gameAction)
		{
			if (m_currentState == 3)
			{
				if (gameAction == 2)
				{
					if (m_map != null)
					{
						m_map.updateMapCommands();
					}
				}
				return false;
			}
			else
			{
				return false;
			}
		}
		
		virtual public void  onHibernation(long time)
		{
			// The center and zoom are stored in fields before the map stops, and only while the
			// map is running.
			if (m_map != null && m_map.isRunning())
			{
				m_hibernateSavedMapCenter = m_map.gm.getCenterMapPoint();
				m_hibernateSavedZoomLevel = GeoMap.getZoom();
				m_map.Stop(false);
			}
		}
		
		/// <summary>
		/// Idle and update ticks both return false without touching the panel.
		/// </summary>
		virtual public bool onIdle(long time)
		{
			return false;
		}
		
		virtual public bool onUpdate(long time)
		{
			return false;
		}
	}
}
