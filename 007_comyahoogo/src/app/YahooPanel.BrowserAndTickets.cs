/*
 * Runs the panel's embedded-browser flows (sign-up, terms acceptance, help) and handles finished
 * background tickets, sending each result to login, a configuration-error state or a content
 * refresh. Browser pages report back through doBrowserCall and browserLogin, which close the
 * browser and then pick the next step from m_currentState. ticketReturned first clears the loading
 * title that setLoadingTitle set, lets handleWidgetListUpdate claim widget-list tickets, and
 * passes config tickets to configLoadDone. Everything else is dispatched on the error code and
 * then on the ticket's state ID. The remaining helpers build the loading, contact-search and
 * invitation layouts and keep ContactsManager's selection in step with the checkbox controls.
 */
namespace com.yahoo.go.app
{
	using System;
	using com.yahoo.go.app.protocol;
	using com.yahoo.go.browser.client;
	using com.yahoo.go.net;
	using com.yahoo.go.skinui;
	using com.yahoo.go.util;

	// =================================================================
	//  CLASS YahooPanel
	// =================================================================
	public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, ITicketListener, IKeyListener, IThreadRunnable
	{
		private void startGetStarted(bool bSignInOption, bool bFlickrSignUp)
		{
			// Runs first so m_browserPanel exists before loadComponent is called at the end.
			initBrowser();

			string url = "rallalin://YUser/SignUp3/Main";

			if (bSignInOption)
			{
				// Both branches append '?', so the parameters always follow. "SI=1&" ends in an
				// ampersand so that HTKN joins on correctly.
				url += '?';
				url += "SI=1&";
			}
			else
			{
				url += '?';
			}

			string TOKEN = YHttp.s_token;
			// The token is URI-encoded. A null or empty token still yields an HTKN parameter, with
			// an empty value.
			if (TOKEN != null && TOKEN.Length > 0)
			{
				TOKEN = BrowserPanel.encodeURIParam(TOKEN);
			}
			else
			{
				TOKEN = "";
			}

			url += "HTKN=" + TOKEN;

			String CTX;
			if (bFlickrSignUp)
			{
				CTX = "FLKR";
			}
			else
			{
				CTX = "";
			}

			url += "&CTX=" + CTX;

			// addFTUTOSParams gets the finished URL, and its return value replaces it.
			url = addFTUTOSParams(url);

			m_browserPanel.loadComponent(url, false, true, null, true);
		}


		/// <summary>
		/// Reacts only to calls from this panel's own m_browserPanel. In most states
		/// handleBrowserCall gets the first chance, and this method acts only when that returns
		/// false. State 3's ACCEPT is the exception and is handled here first.
		/// </summary>
		public override void doBrowserCall(BrowserPanel panel, string type, string[] params_Renamed)
		{
			if (panel == m_browserPanel)
			{
				// In state 40 the page reports either SIGNUP or SIGNIN. Any other type, or a null
				// type, takes the unlock-and-pop path below.
				if (m_currentState == 40)
				{
					if (!handleBrowserCall(panel, type, params_Renamed))
					{
						string C = null;
						string D = null;
						bool yIDGiven = false;
						if (type != null)
						{
							if (type.Equals("SIGNUP"))
							{
								if (params_Renamed != null && params_Renamed.Length >= 1)
								{
									// The first parameter becomes the login name. It is persisted
									// to protected slot 7 only when non-empty, but the static
									// field is overwritten either way.
									s_loginUserName = params_Renamed[0];
									if (s_loginUserName != null && s_loginUserName.Length > 0)
									{
										StorageManager.storeProtectedObject_NE(7, s_loginUserName);
									}
								}
							}
							else if (type.Equals("SIGNIN"))
							{
								// yIDGiven is set even when no parameters came, so a bare SIGNIN
								// still opens the login screen. Parameter 0 is the user and
								// parameter 1 the password.
								yIDGiven = true;
								if (params_Renamed != null && params_Renamed.Length >= 1)
								{
									C = params_Renamed[0];
									if (params_Renamed.Length >= 2)
									{
										D = params_Renamed[1];
									}
								}
							}
						}

						// The browser is closed before either branch so the next screen is not
						// covered by it.
						closeBrowser();
						if (yIDGiven)
						{
							// With a user and a password the login runs at once. With only a user
							// the form is shown prefilled. With neither, the login screen is shown
							// empty.
							actionLogin();
							if (C != null && C.Length > 0)
							{
								REG_USER = C;
								m_user.setText(C);
								if (D != null && D.Length > 0)
								{
									m_pw.setText(D);
									actionLoginNow(false);
									return;
								}
							}
						}
						else
						{
							// SIGNUP and unrecognised calls release lock 1 and pop the current
							// widget.
							smUnlock(1);
							smPopCurrentWidget();
							return;
						}
					}
				}
				else if (m_currentState == 3)
				{
					// In state 3, ACCEPT saves {TRUE, country code, currency} to protected slot 8
					// and proceeds to login. Any missing parameter is stored as null.
					bool handled = false;
					if (type != null && type.Equals("ACCEPT"))
					{
						string isoCountryCode_1 = null;
						string currency = null;
						if (params_Renamed != null && params_Renamed.Length >= 1)
						{
							isoCountryCode_1 = params_Renamed[0];
							if (params_Renamed.Length >= 2)
							{
								currency = params_Renamed[1];
							}
						}
						handled = true;
						closeBrowser();
						object[] userData = new object[3];
						userData[0] = javaNet.lang.Boolean.TRUE;
						userData[1] = isoCountryCode_1;
						userData[2] = currency;
						StorageManager.storeProtectedObject_NE(8, userData);
						actionLogin();
					}

					// If the call was neither ACCEPT nor handled, the terms were not accepted and
					// the application is left.
					if (!handled && !handleBrowserCall(panel, type, params_Renamed))
					{
						closeBrowser();
						RallaLin.leaveApplication();
						return;
					}
				}
				else if (m_currentState == STATE_ONLINE_HELP)
				{
					if (!handleBrowserCall(panel, type, params_Renamed))
					{
						closeBrowser();
						smPopCurrentWidget();
						return;
					}
				}
				else if (m_currentState == 42)
				{
					if (!handleBrowserCall(panel, type, params_Renamed))
					{
						closeBrowser();
						// State 42 replaces the current state with itself, reusing the same USI
						// and state data.
						smReplaceState(smGetUSI(), -1, smGetStateData(), 1);
						return;
					}
				}
				else
				{
					// In any other state an unhandled call just closes the browser and refreshes
					// the content.
					if (!handleBrowserCall(panel, type, params_Renamed))
					{
						closeBrowser();
						RallaLin.s_rallalin.updateContent();
					}
				}
			}
		}

		/// <summary>
		/// Same end result as SIGNIN in doBrowserCall, but REG_USER is set only when userReg is
		/// true. actionLogin runs even with an empty yid.
		/// </summary>
		public virtual void browserLogin(BrowserPanel panel, string yid, string password, bool userReg)
		{
			if (panel == m_browserPanel)
			{
				closeBrowser();

				if (userReg)
				{
					REG_USER = yid;
				}

				actionLogin();

				if (yid != null && yid.Length > 0)
				{
					m_user.setText(yid);
					if (password != null && password.Length > 0)
					{
						m_pw.setText(password);
						actionLoginNow(false);
					}
				}
			}
		}


		public override void notifyDestroyed()
		{
			RallaLin.deregisterMidletEventListener(this);
		}

		/// <summary>
		/// Runs under a lock on s_navContent. It stops startup, records error 105 with detail 5,
		/// and releases all locks. The config-error screen is then shown directly if this panel is
		/// active, or pushed as a state otherwise.
		/// </summary>
		public virtual void handleAssocRallaLinError()
		{
			lock (RallaLin.s_navContent)
			{
				RallaLin.s_rallalin.popComponent();
				// Set before the loading screen stops. leaveLogInState checks this flag and
				// returns early.
				s_stopStartup = true;
				stopStartupLoadingScreen();
				s_configErrorDetail = 5;
				ErrorManager.getInstance().addError(105, " Anonymous login (aloc_rallalin) failed");
				smUnlockAll();
				if (isActivePanel())
				{
					setState(EXT_STATE_CONFIG_ERROR, true, false);
				}
				else
				{
					smPushState(smCreateUSI(WIDGET_ID, EXT_STATE_CONFIG_ERROR, 0), -1);
					RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
				}
				RallaLin.CleanUpForClosing();
				s_comeFromeStartUp = false;
			}
		}

		/// <summary>
		/// Releases lock 1 and ends the login state. On a first-time start it initialises the
		/// application and continues. If startup was stopped, it returns before any storage
		/// cleanup. Otherwise it saves the sign-out state, unblocks worker jobs and persists any
		/// login name to slot 7. It then removes the "loginRequired" entry, clears the name and
		/// deletes the stored ID.
		/// </summary>
		public virtual void leaveLogInState()
		{
			smUnlock(1);
			if (s_isFTU)
			{
				initializeApplication();
			}
			else if (s_stopStartup)
			{
				return;
			}
			YahooManager.saveSignInState(false);
			WorkerThread.doUnBlockJobProcessing();

			if (s_loginUserName != null)
			{
				StorageManager.storeProtectedObject_NE(7, s_loginUserName);
			}
			StorageManager.deleteDataObject_NE("loginRequired");
			s_loginUserName = null;
			YahooManager.deleteYIDOutOFRMS();
		}

		/// <summary>
		/// Returns true only for tickets with state ID 40. The matching update popup is closed for
		/// any ticket whose popup attribute is this ticket. Error 2 quietly restores the settings
		/// backup. Error 0 shows string 488 and goes back in settings. Any other code restores the
		/// backup and shows string 486.
		/// </summary>
		private bool handleWidgetListUpdate(Ticket ticket, int errorCode)
		{
			bool handled = false;
			int ticketStateID = Ticket.getTicketStateID(ticket);

			if (m_popup_update_widgetlist != null)
			{
				// The popup is removed only if it is still a Layout tied to this exact ticket, so
				// a popup for a different update stays open.
				Layout popup = m_popup_update_widgetlist.get() as Layout;
				if (popup != null && popup.getAttribute() == ticket)
				{
					RallaLin.s_rallalin.popComponent(m_popup_update_widgetlist_handle);
					m_popup_update_widgetlist = null;
					m_popup_update_widgetlist_handle = 0;
				}
			}

			bool errorOccured = false;

			if (ticketStateID == 40)
			{
				handled = true;
				if (errorCode == 2)
				{
					// Both the in-memory value and the stored copy are rolled back to
					// m_localPanelUserSettingsBackup.
					RallaLin.s_localPanelUserSettings = m_localPanelUserSettingsBackup;
					StorageManager.storeProtectedObject_NE(ACTION_GENERAL_NIGHTTIME, new javaNet.lang.Integer(RallaLin.s_localPanelUserSettings));
				}
				else
				{
					string text;
					if (errorCode == 0)
					{
						text = Str.t[488];
					}
					else
					{
						text = Str.t[486];
						errorOccured = true;
					}

					if (errorOccured)
					{
						RallaLin.s_localPanelUserSettings = m_localPanelUserSettingsBackup;
						StorageManager.storeProtectedObject_NE(ACTION_GENERAL_NIGHTTIME, new javaNet.lang.Integer(RallaLin.s_localPanelUserSettings));
					}
					else
					{
						goBackInSettings();
					}

					showMessage(1, text, new int[] { m_currentState });
				}
			}

			return handled;
		}


		/// <summary>
		/// Called when a background ticket finishes. The order matters: clear the title, check
		/// widget-list updates, then route config tickets. After that, the error code (0, 8/18, 15,
		/// 2, or anything else) selects a switch over the ticket's state ID.
		/// </summary>
		public virtual void ticketReturned(Ticket ticket, int errorCode, string errorMessage)
		{
			int ticketStateID = Ticket.getTicketStateID(ticket);

			// Runs for every returned ticket, so a network title set by setLoadingTitle never
			// outlives its ticket.
			resetLoadingTitle();

			if (handleWidgetListUpdate(ticket, errorCode))
			{
				return;
			}

			// State IDs 1 and 6 go to configLoadDone whatever the error code.
			if (ticketStateID == 1 || ticketStateID == 6)
			{
				configLoadDone(ticket, errorCode);
				return;
			}


			switch (errorCode)
			{
				case 0:
					// This is an exact comparison of flags with 8192, not a bit test, and it
					// applies only while logged out.
					if (ticket.flags == 8192 && !RallaLin.loggedIn())
					{
						checkForUpgradeSolicitation();
					}

					switch (ticketStateID)
					{
						case 29:
							if (RallaLin.s_rallalin.peekComponent() != null)
							{
								RallaLin.s_rallalin.popComponent();
							}
							setState(STATE_PROGRESSIVE_REGISTRATION_RESULT, true, 1, false);
							break;
						case 7:
							// Acts only in state 4. If neither PhoneConstants.ShowTOS nor the
							// "EnableTOS" property asks for terms, acceptance is recorded in slot
							// 8 and login follows. Otherwise the terms setting opens.
							if (m_currentState == 4)
							{
								StorageManager.storeDataObject_NE("SessionInfo", javaNet.lang.Boolean.TRUE, (byte)0);
								if (!PhoneConstants.ShowTOS && !"true".Equals(RallaLin.s_rallalin.getAppProperty("EnableTOS")))
								{
									StorageManager.storeProtectedObject_NE(8, javaNet.lang.Boolean.TRUE);
									actionLogin();
								}
								else
								{
									actionOpenTOSSetting(false);
								}
							}
							break;
						case 3:
							// A sign-in ticket that returns after the user cancelled is ignored.
							if (!m_loginCanceled)
							{
								m_justSignedIn = true;
								m_allreadyDidRestore = false;
								actionLogin();
							}
							break;
						case 4:
							actionLogin();
							break;
						case 3745:
							// If the last online search in phone-number mode found no native
							// contacts, the search is forced online and reissued through command
							// 65563. Otherwise the content is just refreshed.
							if (ContactsManager.getSingleton().m_lastSearchWasOnline && ContactsManager.s_PhoneNumberMode && !ContactsManager.getSingleton().searchResultContaintsNativeContacts())
							{
								ContactsManager.getSingleton().m_forceOnlineSearch = true;
								commandAction(id2cmd(65563), null);
							}
							else
							{
								RallaLin.s_rallalin.updateContent();
							}
							break;
						case 8:
							handleShareThisPageResponse(errorCode);
							break;
						case 250:
							RallaLin.s_rallalin.updateContent();
							break;
						case 31:
							updateContentKeepSelection();
							break;
					}

					break;
				// Codes 18 and 8 are treated alike. For state 1982 the initial config values are
				// also deleted before the config error is shown with detail 4.
				case 18:
				case 8:
					switch (ticketStateID)
					{
						case 1982:
						case 7:
							if (ticketStateID == 1982)
							{
								AppCfgMgr.deleteInitialValues();
							}
							s_configErrorDetail = 4;
							RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
							setState(EXT_STATE_CONFIG_ERROR, true, 5, false);
							break;
						case 4:
							actionLogin();
							break;
						case 31:
						case 250:
							// The state data is cast to object[], so any other kind of state data
							// throws here.
							SearchPanel2.showAdLandingPage((object[])smGetStateData(), true);
							break;
					}
					break;
				case 15:
					// Code 15 on a sign-in ticket drops the stored login name (field and slot 7)
					// before showing the under-13 state.
					if (ticketStateID == 3)
					{
						s_loginUserName = null;
						StorageManager.deleteProtectedObject_NE(7);
						if (RallaLin.s_rallalin.peekComponent() != null)
						{
							RallaLin.s_rallalin.popComponent();
						}
						setState(STATE_LOGIN_USER_UNDER_13, true, 1, false);
					}
					else if (ticketStateID == 4)
					{
						actionLogin();
					}
					break;
				case 2:
					// A cancellation leads to the config error only when the system cancelled the
					// ticket. A user cancel skips that switch.
					if ((ticket.flags & Ticket.HAS_BEEN_SYSTEM_CANCELED) == Ticket.HAS_BEEN_SYSTEM_CANCELED)
					{
						switch (ticketStateID)
						{
							case 1982:
							case 7:
								if (ticketStateID == 1982)
								{
									AppCfgMgr.deleteInitialValues();
								}
								s_configErrorDetail = 4;
								RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
								setState(EXT_STATE_CONFIG_ERROR, true, 5, false);
								break;
						}
					}
					// State 4 returns to login for every error code, including cancellation.
					if (ticketStateID == 4)
					{
						actionLogin();
					}
					break;
				default:
					// Covers every error code that none of the cases above matches.
					switch (ticketStateID)
					{
						case 1982:
							s_configErrorDetail = 0;
							RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
							setState(EXT_STATE_CONFIG_ERROR, true, false);
							break;
						case 3745:
							RallaLin.s_rallalin.updateContent();
							break;
						case 29:
							if (RallaLin.s_rallalin.peekComponent() != null)
							{
								RallaLin.s_rallalin.popComponent();
							}
							DialogBox.Show(this, Str.t[260], new javax.microedition.lcdui.Command[] { id2cmd(262157) }, false);
							break;
						case 7:
							// Avoids replacing the help screen with the config error.
							if (m_currentState != STATE_HELP)
							{
								RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
								setState(EXT_STATE_CONFIG_ERROR, true, false);
							}
							break;
						case 3:
							if (!m_loginCanceled)
							{
								// Unlike the other branches, this pop happens without first
								// checking peekComponent.
								RallaLin.s_rallalin.popComponent();
								DialogBox.Show(this, Str.t[298], id2cmd(new int[] { 21, 65554 }), false);
							}
							break;
						case 4:
							actionLogin();
							break;
						case 8:
							handleShareThisPageResponse(errorCode);
							break;
						case 250:
							SearchPanel2.showAdLandingPage((object[])smGetStateData(), true);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Canceled jobs are ignored. Each failed check forces errorCode to 11, so a ticket that
		/// reported 0 can still end in the error branch. Example: common strings fine but common
		/// config unchanged gives errorCode 11 while s_configErrorDetail stays as it was.
		/// </summary>
		private void configLoadDone(Ticket job, int errorCode)
		{
			if (job.isCanceled())
			{
				return;
			}

			RallaLin.setStatusBarTitle(null);

			AppCfgMgr appmgr = RallaLin.s_rallalin.checkCreateAppCfgMgr();
			if (!Str.s_commonStringsOK)
			{
				s_configErrorDetail = 2;
				errorCode = 11;
				ErrorManager.getInstance().addError(106, "Common string config failed");
			}
			if (!appmgr.isCommonConfigChanged())
			{
				errorCode = 11;
				ErrorManager.getInstance().addError(106, "Common config failed");
			}
			if (!appmgr.isPanelConfigChanged())
			{
				s_configErrorDetail = 3;
				errorCode = 11;
				ErrorManager.getInstance().addError(106, "Panel config failed");
			}
			// A non-null ticket means icons still need preloading, and that is counted as a config
			// failure.
			Ticket next = IconManager.getTicketForIconPreload(-1, null, null);
			if (next != null)
			{
				s_configErrorDetail = 3;
				errorCode = 11;
				ErrorManager.getInstance().addError(106, "Icon preload failed");
			}

			int ticketStateID = Ticket.getTicketStateID(job);

			if (errorCode == 0)
			{
				if (ticketStateID == 1)
				{
					// Only the current m_configTicket counts, and only with no error detail and no
					// country-settings cancel. Stale or cancelled loads change nothing.
					if (!m_canceledCountrySettings && s_configErrorDetail == 0 && m_configTicket == job)
					{
						m_isCountryStuffLoaded = true;
						m_isConfigSuccessful = true;
						actionDownloadCountrySetting(true);
					}
				}
				else if (ticketStateID == 6)
				{
					// When the widget list needs syncing, a type-31 background job with jobID 16
					// and flag 1024 cleared is queued instead. configUpdateDoneSuccessfully is not
					// called on this path.
					if (WidgetManager.isWidgetListSyncRequired())
					{
						Ticket sync_header_ticket = Ticket.getTicket(31, 0, RallaLin.s_rallalin);
						sync_header_ticket.flags &= ~1024;
						sync_header_ticket.jobID = 16;
						sync_header_ticket.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
						sync_header_ticket.manager = YahooManager.getInstance(true);
						sync_header_ticket.userdata = this;
						WorkerThread.queueBackgroundJob(sync_header_ticket);
					}
					else
					{
						configUpdateDoneSuccessfully();
					}
				}
			}
			else if (errorCode == 2)
			{
				// Error 2 without the system-cancel flag does nothing further.
				if ((job.flags & Ticket.HAS_BEEN_SYSTEM_CANCELED) == Ticket.HAS_BEEN_SYSTEM_CANCELED)
				{
					s_configErrorDetail = 4;
					setState(EXT_STATE_CONFIG_ERROR, true, 5, false);
					return;
				}
			}
			else
			{
				// Takes the status of a child that failed with something other than 0 or 2. The
				// loop runs from the last child to the first, so the lowest-index failure wins.
				// Example: statuses [8, 0, 5] set 5 and then 8, which selects detail 4.
				Ticket[] childs = job.childs;
				if (childs != null)
				{
					int i = childs.Length;
					while (i-- > 0)
					{
						Ticket ticket = childs[i];
						if (ticket != null && ticket.resultStatus != 2 && ticket.resultStatus != 0)
						{
							errorCode = ticket.resultStatus;
						}
					}
				}

				if (errorCode == 8 || errorCode == 18)
				{
					s_configErrorDetail = 4;
					setState(EXT_STATE_CONFIG_ERROR, true, 5, false);
					return;
				}

				// A failed initial config (state 1) discards its stored initial values.
				if (ticketStateID == 1)
				{
					AppCfgMgr.deleteInitialValues();
				}

				if (m_currentState != STATE_HELP)
				{
					setState(EXT_STATE_CONFIG_ERROR, true, false);
				}
			}
		}

		/// <summary>
		/// Releases lock 5. Only in the config-update state does it pop the top component and
		/// restart the application. This restart is wrapped in SkinManager's update bracket, and
		/// the finally block closes the bracket even if startApplication throws.
		/// </summary>
		public virtual void configUpdateDoneSuccessfully()
		{
			m_isConfigSuccessful = true;

			smUnlock(5);

			if (m_currentState == EXT_STATE_CONFIG_UPDATE)
			{
				SkinManager.inst().startUpdate();
				try
				{
					if (RallaLin.s_rallalin.peekComponent() != null)
					{
						RallaLin.s_rallalin.popComponent();
					}
					s_comeFromeStartUp = false;
					RallaLin.s_rallalin.startApplication(true);
				}
				finally
				{
					SkinManager.inst().endUpdate();
				}
			}
		}

		public override string getDataTrackingProperty()
		{
			return DataTracking.getInternalProperty(6);
		}

		public override string getDataTrackingWidgetId()
		{
			return null;
		}


		/// <summary>
		/// The current message is always removed first. Layout 221 returns to login, and 142 resets
		/// the settings selection to -1 before reopening customisation.
		/// </summary>
		public override void errorHandler(int sequenceLayout)
		{
			removeMessage();

			switch (sequenceLayout)
			{
				case 221:
					actionLogin();
					break;
				case 142:
					m_settingsSelection = -1;
					actionOpenCustomizeSelection();
					break;
			}
		}

		/// <summary>
		/// Only tickets with the NETWORK flag set a title. The title is kept even when this panel
		/// is inactive, but it reaches the status bar only when active.
		/// </summary>
		private void setLoadingTitle(Ticket ticket, string title)
		{
			if (ticket != null && title != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				m_loadingTitle = title;
				if (isActivePanel())
				{
					RallaLin.setStatusBarTitle(m_loadingTitle);
				}
			}
		}

		/// <summary>
		/// Touches the status bar only if a title was set, so tickets that never set one do not
		/// clear titles other code put there.
		/// </summary>
		private void resetLoadingTitle()
		{
			if (m_loadingTitle != null)
			{
				m_loadingTitle = null;
				if (isActivePanel())
				{
					RallaLin.setStatusBarTitle(null);
				}
			}
		}

		/// <summary>
		/// Fills the given layout, or a new one. Blank text falls back to string 291. The tip text
		/// is added untrimmed after a hidden spacer one font line high. Command 13 is the only
		/// command, and scrolling is off.
		/// </summary>
		private Layout createLoadingScreen(Layout layout, string text, string tiptext)
		{
			if (layout == null)
			{
				layout = new Layout();
			}

			if (text == null || text.Trim().Length <= 0)
			{
				text = Str.t[291];
			}
			layout.addText(text.Trim());
			layout.addChild(new SpacerControl(Fonts.getHeight(0)).setVisibility(false));

			if (tiptext != null && tiptext.Trim().Length != 0)
			{
				layout.addText(tiptext);
			}

			layout.setCommandListener(this);
			layout.setCommands(new javax.microedition.lcdui.Command[] { id2cmd(13) });
			layout.enableScrolling(false);

			return layout;
		}

		public override short getPlacementID()
		{
			return 16384;
		}

		public override bool handleCallKey()
		{
			return false;
		}

		public override void handleDeleteKey()
		{
		}

		/// <summary>
		/// Reference comparison: only this panel's own m_manager counts.
		/// </summary>
		public override bool isManagerInstanceUsed(com.yahoo.go.app.protocol.AbstractManager manager)
		{
			return manager == m_manager;
		}

		/// <summary>
		/// Toggles the selection of a contact checkbox. Anything other than an FTIControl is
		/// ignored. Image 0 marks unselected and image 1 selected. Link commands and commands are
		/// reassigned only when m_passion_center exists.
		/// </summary>
		private void actionCommandSelectContact(com.yahoo.go.skinui.Component item)
		{
			if (!(item is FTIControl))
			{
				return;
			}

			if (ContactsManager.getSingleton().isItemSelected(item.getAttribute()))
			{
				ContactsManager.getSingleton().removeFromSelectedItems(item.getAttribute());

				((FTIControl)item).setImages(new javax.microedition.lcdui.Image[] { checkBoxImages[0] });

				if (m_passion_center != null)
				{
					(item as FTIControl).setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
					assignCommands(m_passion_center, id2cmd(new[] { 13 }));
				}
			}
			else
			{
				ContactsManager.getSingleton().addToSelectedItems(item.getAttribute());

				((FTIControl)item).setImages(new javax.microedition.lcdui.Image[] { checkBoxImages[1] });

				if (m_passion_center != null)
				{
					// A newly selected item that has focus gets link command 66124. Otherwise it
					// keeps the OK command.
					if (item.isSelected())
					{
						(item as FTIControl).setLinkCommand(id2cmd(66124));
					}
					else
					{
						(item as FTIControl).setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
					}

					assignCommands(m_passion_center, id2cmd(new[] { 13 }));
				}
			}

			// Invalidated after each toggle so the soft keys reflect the new selection.
			SkinManager.inst().invalidateCommands();

			if (m_passion_center != null)
			{
				m_passion_center.update();
				// When a tip control exists, its text depends on the selection, so the whole
				// screen is redrawn. Otherwise only the toggled item is redrawn.
				if (m_mailTipControl != null)
				{
					m_mailTipControl.setText(getCurrentTipText(-1));
					SkinManager.inst().redrawScreen();
				}
				else
				{
					SkinManager.inst().redrawControl(item);
				}
			}
		}

		public override void freePanelResources()
		{
		
		}

		/// <summary>
		/// Wraps the typed address as a contact, adds it to the LRU list and the selection, and
		/// rebuilds the list part of m_passion_center. Children from index 2 on are removed while
		/// the first two stay. The loop never advances i, so it depends on removeChild shrinking
		/// size().
		/// </summary>
		private void addToSelectedCommands(string mailAddress)
		{
			ContactsManager.ContactItem1 item;
			if (ContactsManager.s_PhoneNumberMode)
			{
				item = new ContactsManager.ContactItem1(null, null, null, null, null, mailAddress, 2314);
			}
			else
			{
				item = ContactsManager.createContactItem(null, null, null, null, mailAddress);
			}
			ContactsManager.getSingleton().addToLRU(item);
			ContactsManager.getSingleton().addToSelectedItems(item);

			int i = 2;
			while (i < m_passion_center.size())
			{
				m_passion_center.removeChild(i);
			}
			addContactsToLayout(m_passion_center, null, mailAddress);
		}

		/// <summary>
		/// Any non-empty number is accepted without format checks, and it is added only when
		/// multiselection is on. Null or empty returns false.
		/// </summary>
		private bool addPhoneNumber(string phoneNumber)
		{
			bool validAddress = false;

			if (phoneNumber != null && phoneNumber.Length > 0)
			{
				validAddress = true;
				if (m_enableMultiselection)
				{
					addToSelectedCommands(phoneNumber);
				}
			}

			return validAddress;
		}


		/// <summary>
		/// Unlike addPhoneNumber, an empty address counts as valid (true). A non-empty address must
		/// pass Util.isValidEmailAddress. Otherwise its message is shown in a wait dialog and false
		/// is returned.
		/// </summary>
		private bool addMailAddress(string mailAddress)
		{
			bool validAddress = false;

			if (mailAddress != null && mailAddress.Length > 0)
			{
				string ErrorMsg = Util.isValidEmailAddress(mailAddress);
				if (ErrorMsg == null || ErrorMsg.Length == 0)
				{
					validAddress = true;
					if (m_enableMultiselection)
					{
						addToSelectedCommands(mailAddress);
					}
				}
				else
				{
					DialogBox.Wait(this, ErrorMsg, 64);
				}
			}
			else
			{
				validAddress = true;
			}

			return validAddress;
		}

		/// <summary>
		/// The search text is copied from m_editControl before createContextualSearchScreen
		/// replaces m_ContAdd_Input. It is put into the new input only outside phone-number mode.
		/// </summary>
		private void actionOpenContactAdd()
		{
			setState(STATE_CONTACT_ADD_POPUP, false, false);

			if (m_editControl != null && m_editControl.getText() != null)
			{
				m_contactSearchString = m_editControl.getText();
			}

			m_ContAddPopup = createContextualSearchScreen();

			if (m_ContAdd_Input != null && m_contactSearchString != null && !ContactsManager.s_PhoneNumberMode)
			{
				m_ContAdd_Input.setText(m_contactSearchString);
			}

			m_ContAddPopupHandle = RallaLin.s_rallalin.pushComponent(m_ContAddPopup);
		}

		/// <summary>
		/// The caption uses string 607, or 603 in phone-number mode. The input takes 20 characters
		/// and uses input mode 16 for phone numbers. The edit control and the layout each get their
		/// own command array, and both gain the extra CommandEx when BBMenuStyle is off.
		/// </summary>
		private Layout createContextualSearchScreen()
		{
			Layout theLayout = new Layout();
			theLayout.enableScrolling(false);

			int captionstr_id = 607;
			if (ContactsManager.s_PhoneNumberMode)
			{
				captionstr_id = 603;
			}

			string captionstr = Str.t[captionstr_id];
			javax.microedition.lcdui.Image img = null;

			string sImageName = getSearchImageName();
			if (sImageName != null && !sImageName.ToUpper().Equals("".ToUpper()))
			{
				// Any failure to load the skin image is swallowed, leaving the caption without an
				// image.
				try
				{
					img = SkinManager.skinImage(sImageName);
				}
				catch (Exception)
				{
				}
			}

			string FITCAP = "{I:0}{S:1}" + captionstr + "{S0}";
			FTIControl captionFti = new FTIControl(FITCAP, new javax.microedition.lcdui.Image[] { img }, 4, -1, 768);
			captionFti.setVerticalAlignment(3);
			theLayout.addChild(captionFti);

			int maxChars = 20;
			m_ContAdd_Input = new LineEditControl(ACTION_INTERNAL_ERROR, "", maxChars);
			if (ContactsManager.s_PhoneNumberMode)
			{
				m_ContAdd_Input.setInputMode(16);
			}
			javax.microedition.lcdui.Command[] okCommands = id2cmd(new[] { 21, 12 });
			if (!PhoneConstants.BBMenuStyle)
			{
				okCommands = PanelController.addCmdToArr(okCommands, new com.yahoo.go.skinui.CommandEx(Str.t[13], 4, 2, 0));
			}
			m_ContAdd_Input.setCommandHandling(okCommands, this);
			theLayout.addChild(m_ContAdd_Input);

			theLayout.setCommandListener(this);
			okCommands = id2cmd(new[] { 21, 12 });
			if (!PhoneConstants.BBMenuStyle)
			{
				okCommands = PanelController.addCmdToArr(okCommands, new com.yahoo.go.skinui.CommandEx(Str.t[13], 4, 2, 0));
			}
			theLayout.setCommands(okCommands);
			theLayout.setStyle(1);

			return theLayout;
		}

		/// <summary>
		/// Builds the recipient screen: an add-recipient link, then a title (698 for SHARE_APP
		/// data, else 697), then one removable entry per selected contact. Each entry carries its
		/// contact as the attribute and shows the phone number when the display name is empty.
		/// Command 595 is offered only when at least one recipient exists.
		/// </summary>
		private Layout createSendIvitationSMS()
		{
			Layout theLayout = new Layout();
			theLayout.setLayoutListener(this);
			theLayout.setCommandListener(this);
			theLayout.addChild(new SpacerControl());

			com.yahoo.go.skinui.ImageHolder addIco = IconManager.getImageHolder("yicon://action/add_contact", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
			com.yahoo.go.skinui.FTIControl fti = new com.yahoo.go.skinui.FTIControl("\u001Bi:0\u001B" + Str.t[1221], new[] { addIco }, 0, -1, 3);
			fti.setLinkCommand(id2cmd(Util.getCSKStringID() | COK));
			fti.setActionId(ACTION_ADD_RECIPIENT);
			fti.setVerticalAlignment(3);
			theLayout.addChild(fti);

			theLayout.addChild(new SpacerControl());
			int indexOfTitle = 697;
			if (m_shareThisPageData != null && SHARE_APP.Equals(m_shareThisPageData[0]))
			{
				indexOfTitle = 698;
			}
			FTIControl forwardInfoFti = new FTIControl(Str.t[indexOfTitle], null, 2, -1, 0);
			theLayout.addChild(forwardInfoFti);

			ContactsManager.ContactItem1 selectedCnt = null;
			string displayName = null;
			bool NonEmptyRecepientList = false;
			javaNet.util.Enumeration selectedItems = ContactsManager.getSingleton().getSelectedItems().elements();
			while (selectedItems.hasMoreElements())
			{
				selectedCnt = (ContactsManager.ContactItem1)selectedItems.nextElement();
				displayName = selectedCnt.getDisplayName();
				if (displayName == null || displayName.Length < 1)
				{
					displayName = selectedCnt.phone;
				}
				fti = new FTIControl(displayName, null, 0, -1, 1);
				fti.setLinkCommand(id2cmd(66130));
				fti.setAttribute(selectedCnt);
				fti.setActionId(ACTION_REMOVE_RECIPIENT);
				theLayout.addChild(fti);
				NonEmptyRecepientList = true;
			}

			theLayout.addChild(new SpacerControl());

			theLayout.addText(Str.t[283]);

			if (NonEmptyRecepientList)
			{
				theLayout.setCommands(id2cmd(new[] { 595, 13 }));
			}
			else
			{
				theLayout.setCommands(new javax.microedition.lcdui.Command[] { id2cmd(13) });
			}

			theLayout.enableCSKCommandMode(true);
			theLayout.update();

			return theLayout;
		}

		public override string getOneSearchContext()
		{
			return null;
		}

		/// <summary>
		/// Closes the browser and stops the loading animation before returning to the carousel.
		/// </summary>
		public override void back2WidgetPanel()
		{
			closeBrowser();
			stopLoadingScreenAnim(currentLoadingScreen, this);
			RallaLin.backToCarousel();
		}

		/// <summary>
		/// Both question screens differ only in the four strings passed to
		/// createLogInQuestionScreen.
		/// </summary>
		private Layout createLogInOwnIDQuestionScreen()
		{
			return createLogInQuestionScreen(Str.t[1079], Str.t[1081], Str.t[1078], Str.t[1077], null);
		}

		private Layout createLogInRestoreQuestionScreen()
		{
			return createLogInQuestionScreen(Str.t[219], Str.t[1084], Str.t[1082], Str.t[1083], null);
		}
	}
}
