/*
 * Routes UI component activations for the panel, opens first-run startup, and applies a changed
 * local-panel setting through a background job. componentAction first gives the base controller a
 * chance to handle the item. It then checks the cancellable wait popup, then dispatches on the
 * item's action id, and then, in a second switch, on m_currentState to interpret dialog results.
 * setLocalPanelUserSettings can create the popup that componentAction cancels: the queued Ticket
 * is stored as that popup's attribute, and the popup is held in m_popup_update_widgetlist.
 * initializeApplication runs its startup body only while s_isFTU is set, and always clears that
 * flag before leaving.
 */
namespace com.yahoo.go.app
{
	using System;
	using System.Runtime.CompilerServices;
	using com.yahoo.go.net;
	using com.yahoo.go.skinui;
	using com.yahoo.go.util;
	using javax.microedition.lcdui;
	
	public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, com.yahoo.go.app.ITicketListener, IKeyListener, IThreadRunnable
	{
		/// <summary>
		/// Returns true on every path, so callers always treat the item as consumed. Most items
		/// pass through both switches: the action-id switch breaks into the state switch. Only the
		/// cancel popup and actions 248 and 252 return early.
		/// </summary>
		public override bool componentAction(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item)
		{
			// If the base controller consumes the item, none of the panel-specific handling below
			// runs.
			if (base.componentAction(layout, item))
			{
				return true;
			}
			int action = item.getActionId();
			// The cancel popup is checked before any action id. An item on that popup then never
			// reaches the switches, even when its ticket is null or already cancelled.
			if (m_popup_update_widgetlist != null)
			{
				// The as cast yields null when get() returns null or a non-Layout object, and the
				// null check below then skips this block.
				com.yahoo.go.skinui.Layout r = m_popup_update_widgetlist.get() as com.yahoo.go.skinui.Layout;
				if (r != null && layout == r && r.getActionId() == AI_CANCEL_JOB)
				{
					Ticket ticketToCancel = (Ticket) r.getAttribute();
					if (ticketToCancel != null && !ticketToCancel.isCanceled())
					{
						com.yahoo.go.app.protocol.WorkerThread.cancelJob(ticketToCancel);
					}
					return true;
				}
			}
			switch (action)
			{
				case 2: 
					actionLoginNow(true);
					break;
				
				// These ids do nothing in the action switch. They still reach the state switch
				// below, so dialog results that carry them are handled there.
				case 3:
				case 5:
				case 6:
				case 7:
				case 9:
				case 10:
				case 13:
				case 14:
				case 15:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
				case 40:
				case 58:
				case 59:
				case 60:
				case 61:
				case 62:
				case 63:
				case 64:
				case 65:
				case 66:
				case 67:
				case 68:
				case 69:
				case 74:
				case 80:
				case 83:
					break;
				
				case 4:
					actionGetYahooID(40, false, false);
					break;

				case 8:
					saveSelection(true);

					PanelController.smPushState(PanelController.smCreateUSI("rallalin-mail", 251, 0), -1);

					// Resetting the remembered settings selection after saveSelection lets the
					// settings list restart from no selection when the pushed state returns.
					m_settingsSelection = -1;
					break;

				case 11: /// interests
					saveSelection(true);
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-frontpage", 6, 0), -1);
					m_settingsSelection = -1;
					break;

				case 12:
					if (m_currentState == STATE_SETTINGS)
					{
						DialogBox.Wait(this, Str.t[306], 12);
					}
					break;
				
				case 73: // remove yahoo id
					if (m_currentState == EXT_STATE_LOGIN)
					{
						YahooManager.removeYID();
						m_isLoginRequired = false;
						RallaLin.s_rallalin.updateContent();
					}
					break;
				
				case 34:
					saveSelection(true);

					PanelController.smPushState(PanelController.smCreateUSI("rallalin-flickr", 94, 0), -1, null, 257);

					m_settingsSelection = -1;
					break;

				case 35:
					m_settingsSelection = -1;
					actionOpenGeneralSettings();
					break;

				case 38: // units settings
					setState(STATE_UNITS_SETTINGS, true, true);
					break;

				// Decides whether to start the allocation call again. In the restore question, a
				// call with true is issued unless an earlier call already requested restore. For
				// example, after action 71 has set m_doRestore to false, choosing 70 calls again
				// with true.
				case 70:
					if (m_currentState == EXT_STATE_LOGIN_OWN_ID_QUESTION)
					{
						setState(EXT_STATE_LOGIN, true, 1, false);
						SkinManager.inst().invalidateCommands();
					}
					else if (m_currentState == EXT_STATE_LOGIN_RESTORE_QUESTION)
					{
						if (!m_allreadyDidRestore || !m_doRestore)
						{
							RallaLin.startAllocRallaLinCall(true, this, false);
							m_allreadyDidRestore = true;
							m_doRestore = true;
						}

						startStartupLoadingScreen();
					}
					break;

				case 71:
					if (m_currentState == EXT_STATE_LOGIN_OWN_ID_QUESTION)
					{
						// Mirrors case 70 with false. The call is skipped only when an earlier
						// call already ran with m_doRestore false, so the same choice is never
						// requested twice in a row.
						if (!m_allreadyDidRestore || m_doRestore)
						{
							RallaLin.startAllocRallaLinCall(false, this, false);
							m_allreadyDidRestore = true;
							m_doRestore = false;
						}

						startStartupLoadingScreen();
					}
					else if (m_currentState == EXT_STATE_LOGIN_RESTORE_QUESTION)
					{
						startStartupLoadingScreen();
					}
					break;

				case 72:
					if (m_currentState == EXT_STATE_LOGIN_OWN_ID_QUESTION)
					{
						// Without a verified hidden account and without a current id, the user is
						// sent to login instead of continuing startup.
						if (!YahooManager.isHiddenAccountVerfied() && YHttp.s_yid == null)
						{
							actionLogin();
						}
						else
						{
							if (!m_allreadyDidRestore || m_doRestore)
							{
								RallaLin.startAllocRallaLinCall(false, this, false);
								m_allreadyDidRestore = true;
								m_doRestore = false;
							}

							startStartupLoadingScreen();
						}
					}
					else if (m_currentState == EXT_STATE_LOGIN_RESTORE_QUESTION)
					{
						if (!m_allreadyDidRestore || m_doRestore)
						{
							RallaLin.startAllocRallaLinCall(false, this, false);
							m_allreadyDidRestore = true;
							m_doRestore = false;
						}
						
						startStartupLoadingScreen();
					}
					break;

				case 75:
					// Removal goes through the shared ContactsManager using the item's attribute
					// as the key. updateContent then redraws the list without it.
					if (m_passion_center != null)
					{
						ContactsManager.getSingleton().removeFromSelectedItems(item.getAttribute());
						RallaLin.s_rallalin.updateContent();
					}
					break;
				
				case 41:
					setState(STATE_NIGHTTIME_SETTINGS, true, true);
					break;

				case 44:
					setState(STATE_ONLINE_CONNECTION_SETTINGS, true, true);
					break;

				case 55:
					setState(STATE_STOP_LOC_SETTINGS, true, true);
					break;

				case 53:
					actionResetTrafficCounter();
					break;

				case 54:
					setState(STATE_STARTPANEL_SETTINGS, true, true);
					break;
				
				case 90:
					setState(STATE_LOCAL_AND_MAPS_STARTPAGE, true, false);
					break;
				
				case 91:
					actionOpenLocalAndMapsOnOff();
					break;
				
				case 16:
				case 17:
				case 36:
				case 37:
				case 42:
				case 43:
				case 45:
				case 46:
				case 47:
				case 48: /// radio buttons of country selection screen
				case 49:
				case 50:
				case 51:
				case 52:
				case 56:
				case 57:
				case 92:
				case 93:
					// Only a button that has just become checked triggers the group update. The
					// third argument is the negation of its check state, which is false here.
					if (((com.yahoo.go.skinui.ButtonControl) item).getCheck())
					{
						RallaLin.updateRadiobuttons(m_passion_center, action, !((com.yahoo.go.skinui.ButtonControl) item).getCheck());
						SkinManager.inst().redrawScreen();
					}
					break;
				
				case ACTION_GENERAL_MYCITY: 
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-local", 19, 5), -1);
					break;


				case 77:
					actionLogin();
					break;

				case 78:
					actionGetYahooID(40, false, false);
					break;

				case 79:
					PanelController.smUnlock(1);
					PanelController.smPopCurrentWidget(null);
					break;

				case 76:
					setState(EXT_STATE_CONTACT_SEND_INVITATION_VIEW, true, true);
					break;

				case 84:
					if (m_currentState == STATE_LOGIN_USER_UNDER_13)
					{
						commandAction(PanelController.id2cmd(66140), null);
					}
					break;

				case 253:
					// Each branch acts only when nothing is stacked on the navigation content. A
					// press while a dialog or popup is on top is ignored.
					if (m_currentState == EXT_STATE_CONTACT_VIEW && RallaLin.s_navContent.peekComponent() == null)
					{
						actionOpenContactAdd();
					}
					else if (m_currentState == EXT_STATE_CONTACT_SEND_INVITATION_VIEW && RallaLin.s_navContent.peekComponent() == null)
					{
						actionOpenContactAdd();
					}
					else if (m_currentState == STATE_SEND_INVITATION_VIEW && RallaLin.s_navContent.peekComponent() == null)
					{
						setState(EXT_STATE_CONTACT_SEND_INVITATION_VIEW, true, true);
					}
					break;

				case 241:  // multi/single-selection context menu
					// With multiselection on, the item toggles through actionCommandSelectContact.
					// Otherwise the item's attribute is either handed to a pushed state or
					// returned to the widget below by popping this one.
					if (m_enableMultiselection)
					{
						actionCommandSelectContact(item);
					}
					else
					{
						if (m_currentState == EXT_STATE_FLICKR_CONTACT_VIEW)
						{
							System.Object[] kindofAnalogousUsi = PanelController.smCreateUSI("rallalin-flickr", 97, 0);
							PanelController.smPushState(kindofAnalogousUsi, -1, item.getAttribute());
						}
						else
						{
							PanelController.smPopCurrentWidget(item.getAttribute());
						}
					}
					break;

				case 81:
					actionTermsPP();
					break;

				case 82:
					actionGuidelines();
					break;

				case 248:
					// Only a DropDownControl2 supplies a selected entry. Its attribute holds the
					// country code array kept in m_countryCodes until action 252 applies it.
					com.yahoo.go.skinui.Component tmp1 = item is com.yahoo.go.skinui.DropDownControl2 ? ((com.yahoo.go.skinui.DropDownControl2) item).getCurrentSelectedItem() : null;

					if (tmp1 != null)
					{
						m_countryCodes = (System.String[]) tmp1.getAttribute();
					}
					
					return true;

				case 252: // save country selection
					// When no dropdown selection was made, the save only turns spell mode off. The
					// early return skips the state switch in both cases.
					if (m_countryCodes != null)
					{
						com.yahoo.go.skinui.Fonts.inst().enableRallaLinFonts();
						RallaLin.setCountry(m_countryCodes);

						m_canceledCountrySettings = false;
						actionDownloadCountrySetting(true);

						RallaLin.s_rallalin.updateContent();
					}

					WMUtils.SpellModeOff();
					return true;
				
				default:
					// Ids at or above ACTION_GENERAL_STARTPANEL_STARTID are start-panel radio
					// buttons. The panel id is taken from m_UserData whether or not the button
					// ends up checked.
					if (action >= ACTION_GENERAL_STARTPANEL_STARTID)
					{
						m_activatedPanelID = (System.String) item.m_UserData;

						if (((ButtonControl) item).getCheck())
						{
							RallaLin.updateRadiobuttons(m_passion_center, action, false);
							SkinManager.inst().redrawScreen();
						}
					}
					break;
				}

			// Dialog results are recognised by comparing item against the shared
			// DialogBox.RESULT_* instances by reference. Other items fall through each case
			// without effect.
			switch (m_currentState)
			{
				case 1: // login request FTI on left side -> skip to login view
					if (DialogBox.RESULT_OK == item)
					{
						actionLogin();
					}
					else if (DialogBox.RESULT_MORE == item)
					{
						setState(STATE_NETWORK_INFO, true, 1, false);
					}
					else if (DialogBox.RESULT_CANCEL == item)
					{
						actionCancelLogin();
					}
					else if (null != item && item.getAttribute() is javax.microedition.lcdui.Command)
					{
						Command cmd = (Command) item.getAttribute();

						if (PanelController.isCmd(cmd, 65557))
						{
							actionLogin();
						}
						else if (PanelController.isCmd(cmd, 65554))
						{
							setState(STATE_NETWORK_INFO, true, 1, false);
						}
					}
					break;

				case STATE_SEND_INVITATION_VIEW:  // send invitation view answer logic
					if (DialogBox.RESULT_YES == item || DialogBox.RESULT_OK == item)
					{
						m_shareThisPageData = null;
						ContactsManager.getSingleton().setSelectedItemList(null);
						
						PanelController.smPopCurrentWidget();
					}
					break;

				case 183:
					if (DialogBox.RESULT_OK == item)
					{
						m_shareThisPageData = null;
						ContactsManager.getSingleton().setSelectedItemList(null);

						PanelController.smPopCurrentWidget();
					}
					break;

				case 184:
					if (DialogBox.RESULT_CANCEL == item)
					{
						m_shareThisPageData = null;

						ContactsManager.getSingleton().setSelectedItemList(null);
						PanelController.smPopCurrentWidget();
					}
					else
					{
						// Any result other than cancel pops only the current state and keeps the
						// shared selection and share data.
						PanelController.smPopState();
					}
					break;

				case EXT_STATE_LOGIN_RESTORE_QUESTION:
				case EXT_STATE_LOGIN_OWN_ID_QUESTION:
					if (DialogBox.RESULT_YES == item)
					{
						RallaLin.leaveApplication();
					}
					break;
				
				case EXT_STATE_LOGIN:
					if (DialogBox.RESULT_NO == item)
					{
						RallaLin.s_rallalin.popComponent();
					}
					else if (DialogBox.RESULT_YES == item)
					{
						RallaLin.leaveApplication();
					}
					else if (DialogBox.RESULT_CANCEL == item)
					{
						RallaLin.s_rallalin.popComponent();
					}
					break;
				
				case 4:
					// Cancelling here does not close the flow: it opens a further dialog built
					// with 12, the same value that action 12 passes to DialogBox.Wait.
					if (DialogBox.RESULT_CANCEL == item)
					{
						DialogBox.Show(this, Str.t[113], 12);
					}
					else if (DialogBox.RESULT_YES == item)
					{
						RallaLin.leaveApplication();
					}
					break;
				
				case STATE_SETTINGS:
					if (DialogBox.RESULT_YES == item)
					{
						actionResetApplication();
					}
					else if (DialogBox.RESULT_NO == item)	// ">> next" button
					{
						m_settingsSelection = - 1;
						RallaLin.s_rallalin.updateContent();
					}
					else if (item == m_PermissionInfoFTI && m_PermissionInfoFTI != null)
					{
						System.String link = m_PermissionInfoFTI.getSelectedLinkURL();
						if (link != null)
						{
							RallaLin.s_rallalin.openURL(link, false, null);
							closePermissionDialog();
							PanelController.smPopState();
						}
					}
					break;
				
				case EXT_STATE_CONFIG_UPDATE:
					if (DialogBox.RESULT_YES == item)
					{
						// cancel a pending configuration update

						Ticket ticketToCancel = (m_configUpdateTicket == null ? null : (com.yahoo.go.app.Ticket) m_configUpdateTicket.get());
						if (ticketToCancel != null)
						{
							com.yahoo.go.app.protocol.WorkerThread.cancelJob(ticketToCancel);
						}

						RallaLin.leaveApplication();
					}
					else	// ">> next" button
					if (DialogBox.RESULT_NO == item)
					{
						// A pending loading title means the load is still shown, so only the top
						// component is removed. Otherwise the config outcome picks between
						// starting the app and the error state.
						if (m_loadingTitle != null)
						{
							RallaLin.s_rallalin.popComponent();
						}
						else
						{
							if (m_isConfigSuccessful)
							{
								RallaLin.s_rallalin.startApplication(true);
							}
							else
							{
								RallaLin.setStatusBarTitle(Str.t[39]);
								setState(EXT_STATE_CONFIG_ERROR, true, 5, false);
							}
						}
					}
					break;
				
				case 7:
					if (DialogBox.RESULT_NO == item)
					{
						// Both answers release the lock taken with 11 before continuing. The NO
						// path also cancels the dialog and pops the widget before pushing the
						// country chooser.
						PanelController.smUnlock(11);

						DialogBox.Cancel();

						PanelController.smPopCurrentWidget();

						PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_CHOOSE_COUNTRY, 0), - 1, null, 257);
					}
					else if (DialogBox.RESULT_YES == item)
					{
						PanelController.smUnlock(11);

						if (m_countryListIsShown)
						{
							RallaLin.leaveApplication();
						}
						else
						{
							actionResetApplication();
						}
					}
					break;
				
				case 211:
					// The item's attribute is cast to Command directly, so this state expects
					// every item it receives to carry one.
					if (PanelController.isCmd((Command) item.getAttribute(), 65561))
					{
						PanelController.smPopState(null, 0);
						System.Object[] upgradeUsi = PanelController.smCreateUSI(WIDGET_ID, EXT_STATE_UPGRADE_SOLICITATION, 0);
						PanelController.smPushState(upgradeUsi, -1, null, 1, 1);
					}
					else
					{
						PanelController.smUnlock(1);
						PanelController.smPopState();
					}
					break;
				}

			return true;
		}
		
		
		/// <summary>
		/// Locks this and then RallaLin.s_navContent, and does its work only while s_isFTU is set.
		/// When m_startupApplication is false, the navigation content is cleared and redraws are
		/// batched between startUpdate and endUpdate. Any exception is caught and discarded. The
		/// finally block still clears s_isFTU and ends the update only if it was started, so later
		/// calls do nothing until the flag is set again.
		/// </summary>
		private void  initializeApplication()
		{
			lock(this)
			{
				lock (RallaLin.s_navContent)
				{
					if (s_isFTU)
					{
						bool startedUpdate = false;

						try
						{
							if (!m_startupApplication)
							{
								RallaLin.s_navContent.setFocus(null);
								RallaLin.s_navContent.setContent(null, false);

								SkinManager.inst().startUpdate();
								startedUpdate = true;

								SkinManager.inst().redrawScreen();
								SkinManager.inst().removeAllCommands();
							}

							// Returning here still runs the finally block, so a started update is
							// ended.
							if (s_stopStartup)
							{
								s_isFTU = false;
								return;
							}
							
							if (m_loginDialog != null)
							{
								// The login dialog is popped only when it is on top, so a
								// component stacked above it is not removed. The reference is
								// dropped either way.
								if (RallaLin.s_navContent.peekComponent() == m_loginDialog)
								{
									RallaLin.s_navContent.popComponent(m_loginDialogHandle);
								}
								m_loginDialog = null;
							}
							
							RallaLin.s_rallalin.startApplication(true);

							stopStartupLoadingScreen();
							RallaLin.s_fullyStarted = true;
						}
						catch (System.Exception)
						{
						}
						finally
						{
							s_isFTU = false;
							
							if (startedUpdate)
							{
								SkinManager.inst().endUpdate();
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Does nothing when val equals the current value. Otherwise it keeps the old value in
		/// m_localPanelUserSettingsBackup, stores the new one, and queues a background job. For
		/// example, changing from 2 to 3 backs up 2 and stores 3, and a second call with 3 then
		/// returns without queuing.
		/// </summary>
		public virtual void  setLocalPanelUserSettings(int val)
		{
			if (val != RallaLin.s_localPanelUserSettings)
			{
				m_localPanelUserSettingsBackup = RallaLin.s_localPanelUserSettings;
				RallaLin.s_localPanelUserSettings = val;

				StorageManager.storeProtectedObject_NE(ACTION_GENERAL_NIGHTTIME, new javaNet.lang.Integer(RallaLin.s_localPanelUserSettings));

				Ticket tick = Ticket.getTicket(40, 0, this);
				
				// -1025 is the complement of 1024, so this clears only that bit. For example,
				// flags 1025 becomes 1.
				tick.flags = (tick.flags & - 1025);
				tick.jobID = 16;
				tick.jobParams = new System.Object[]{javaNet.lang.Boolean.TRUE};
				tick.manager = YahooManager.getInstance(true);

				com.yahoo.go.app.protocol.WorkerThread.queueBackgroundJob(tick);
				
				// Ticket.NETWORK is checked after queueing. When it is set, a cancellable wait popup
				// is shown. The popup carries the ticket, and componentAction uses it through
				// AI_CANCEL_JOB.
				if ((tick.flags & Ticket.NETWORK) == Ticket.NETWORK)
				{
					YahooPanel dl = this;

					// The popup offers only a cancel command. Its action id and ticket attribute
					// are what the popup check at the top of componentAction matches and cancels.
					DialogBox tmp = new DialogBox(dl, Str.t[1269], Str.t[487], new javax.microedition.lcdui.Command[]{DialogBox.COMMAND_CANCEL}, 0);
					
					tmp.setActionId(AI_CANCEL_JOB);
					tmp.setAttribute(tick);

					// The popup is kept through a weak reference, which componentAction reads
					// back. The push handle is kept as well for later removal.
					m_popup_update_widgetlist = new RallaLinWeakReference(tmp);
					m_popup_update_widgetlist_handle = RallaLin.s_rallalin.pushComponent(tmp, 1);
				}
			}
		}
	}
}
