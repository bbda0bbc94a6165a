/*
 * Handles key presses, ticket completions and browser callbacks for the search panel, and builds
 * and submits the rating and comment form. ticketReturned first removes a popup tied to the
 * finished ticket and clears the loading title, then handles set-content, watchlist, preferences
 * and widget subscription tickets on their own paths, and maps any other return code to a message
 * or a content refresh. createLayoutRating caches its two drop-downs in m_ratingDropdown and
 * m_ratingShowIDDropdown. checkRatingValidity and actionSendSetContent read those same drop-downs
 * back, together with slots 5 and 6 of the current state data, so the form must be built before
 * either of them is useful. Static helpers build list items, load the shared icons lazily and push
 * an ad landing page as a new state.
 */
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.browser.client;
using com.yahoo.go.domainservices;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;


namespace com.yahoo.go.app
{
	
	public partial class SearchPanel2:PanelController, com.yahoo.go.skinui.IKeyListener, ITicketListener, com.yahoo.go.skinui.ILineEditControlObserver
	{
		// The names of this piece, on this version's states (STATE_*), set-content modes
		// (SET_CONTENT_MODE_*), message types and error handler codes.
		private const int MENU_STATE_INDEXPAGE = STATE_SHOW_OVERVIEW;
		private const int MENU_STATE_PAGE_SEARCH = STATE_SHOW_CLUSTER;
		private const int MENU_STATE_SINGLERESULT = STATE_SHOW_ITEM;
		private const int MENU_STATE_ALTDETAIL = STATE_SHOW_LANDINGPAGE;
		private const int MENU_STATE_ALTLISTING = STATE_SHOW_ITEMPAGE;
		private const int MENU_STATE_RECENTSEARCHES = STATE_ADDRESS_BOOK;
		private const int SEARCHMODE_PREFERENCES = SET_CONTENT_MODE_RATING;
		private const int SEARCHMODE_SENDCONTENT_RATED = SET_CONTENT_MODE_REVIEW;
		private const int SEARCHMODE_PREFERENCES_SHOWNAME = SET_CONTENT_MODE_RATING_REVIEW;
		private const int SEARCHMODE_FAVORITES = SET_CONTENT_MODE_INPUT;
		private const int MESSAGE_SHORT = TYPE_NOTIFY;
		private const int MESSAGE_APP_SPECIFIC_MSG = ERROR_OCCURED;
		private const int POP_NOTIFY = STATEFLAG_CONTENT_UPDATE;
		/// <summary>
		/// The numeric 0 key of the canvas is the only key code that onKeyPressEvent passes on to
		/// onPanelKeyEvent.
		/// </summary>
		private const int KEY_0 = javax.microedition.lcdui.Canvas.KEY_NUM0;
		private const int ACTION_OPEN_LINK = SearchManager2.ACTION_OPEN_LINK;
		// This version's server names no usage error for a widget that needs a signed-in user,
		// so this matches none (-1 is "no id").
		private const int USAGE_YID_REQUIRED = int.MinValue;

		
		/// <summary>
		/// Returns true only when the key is consumed. Returning false leaves the key to other
		/// handlers, and that happens whenever the panel is inactive, a skin menu is open, a
		/// component is pushed on top, or the browser panel exists.
		/// </summary>
		public virtual bool onKeyPressEvent(int key, int gameAction)
		{
			if (!isActivePanel())
				return false;
			
			com.yahoo.go.skinui.Component cb = com.yahoo.go.skinui.SkinManager.inst().getCommandBar();
			if (cb is com.yahoo.go.skinui.SkinMenuBar && com.yahoo.go.skinui.SkinMenuBar.isMenuActive())
				return false;
			
			// A non-null peek means something, such as a dialog pushed by ticketReturned, sits
			// above this panel and should get the key instead.
			if (com.yahoo.go.app.RallaLin.s_rallalin.peekComponent() != null)
				return false;
			
			if (m_browserPanel != null)
				return false;
			
			com.yahoo.go.skinui.Layout centerContent = m_centerReference.get() as com.yahoo.go.skinui.Layout;
			
			// Only the alternative detail state intercepts game actions, and only while the
			// selected item carries the switch-page action.
			if (m_currentState == MENU_STATE_ALTDETAIL)
			{
				// keep things smooth - handle the next/previous image command until the change image animation finishes
				com.yahoo.go.skinui.Component c = centerContent.getSelectedItem();
				if (c != null && c.getActionId() == ACTION_SWITCH_PAGE)
				{
					// Game action 19 calls actionSwitcher with true and 20 calls it with false.
					// Any other game action falls through to the key-0 check.
					if (gameAction == 19)
						return actionSwitcher(c, true);
					else if (gameAction == 20)
						return actionSwitcher(c, false);
				}
			}
			
			// Short-circuiting means onPanelKeyEvent is never called for keys other than 0.
			return key == KEY_0 && onPanelKeyEvent();
		}
		
		/// <summary>
		/// Popup cleanup and loading-title reset run even when the panel is inactive, so neither
		/// outlives its ticket. Everything after the activity and browser checks runs only for the
		/// visible panel.
		/// </summary>
		public virtual void  ticketReturned(Ticket ticket, int errorCode, System.String errorMessage)
		{
			int ticketID = Ticket.getTicketStateID(ticket);
			
			// first check removal of a temporary pop up
			
			if (m_popup != null)
			{
				com.yahoo.go.skinui.Layout l = m_popup.get() as com.yahoo.go.skinui.Layout;
				// The comparison is by reference, so only the popup whose layout attribute is this
				// exact ticket object gets removed.
				if (l != null && l.getAttribute() == (System.Object) ticket)
				{
					RallaLin.s_rallalin.popComponent(m_popup_handle);
					m_popup = null;
					// Both fields are cleared together, so a zero handle with a null reference
					// means no popup is tracked.
					m_popup_handle = 0; // reset handle
				}
			}
			
			if (m_loadingTitle != null)
			{
				m_loadingTitle = null;
				if (isActivePanel())
				{
					RallaLin.setStatusBarTitle(null);	// clear the title set by the results loading
				}
			}
			
			if (!isActivePanel())
				return ;
			
			// if the browser is running, don't do anything - ticket returned from a continue call
			if (m_browserPanel != null)
				return ;
			
			// then, check for special treatment
			
			int errStringID = - 1;
			
			// Each special ticket type returns before the generic error switch, so its failures
			// never produce the generic error message.
			if (ticketID == TICKET_SET_CONTENT)
			{
				// special treatment: set content has been completed
				System.Object[] actionData = (System.Object[]) ticket.userdata;
				if (actionData != null)
				{
					// The userdata here is {parameter Vector, display argument}. Slot 0 is
					// searched for the x_success or x_failure text and slot 1 is formatted into
					// it.
					Vector pp = (Vector) actionData[0];
					System.String message = null;
					if (errorCode == AbstractManager.TICKET_RC_SUCCESS)
					{
						message = SearchManager2.getValueForKey("x_success", pp);
						// Only success has a built-in fallback text. A failure without an
						// x_failure value shows no message at all.
						if (message == null)
							message = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_SRC_SETCONTENT_DONE];
					}
					else
					{
						message = SearchManager2.getValueForKey("x_failure", pp);
					}
					if (message != null)
					{
						System.String s = message;
						System.Object[] args = new System.Object[]{actionData[1]};
						message = com.yahoo.go.util.Util.buildString(s, args);
						// The one-element state array names m_currentState, so the panel stays
						// where it is after the message.
						showMessage(MESSAGE_SHORT, message, new int[]{m_currentState});
					}
				}
				return ;
			}
			
			if (ticketID == TICKET_ADD_TO_WATCHLIST)
			{
				// special treatment: add to Watchlist has been completed
				System.Object[] actionData = (System.Object[]) ticket.userdata;
				// actionSendAddWatchlist sets userdata to {resultName} only for network tickets.
				// Other tickets reach here with null userdata and show nothing.
				if (actionData != null)
				{
					System.String message = null;
					if (errorCode == AbstractManager.TICKET_RC_SUCCESS)
					{
						// Analytics
						YahooManager.addCustomizeEvent(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_TRACKING_ACTION_FAVORITES_ADD], this);
						
						message = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_SS_PREFFERRED_SEARCH];
					}
					else
					{
						message = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_SS_ADD_TO_PREFERRED_FAILED];
					}
					if (message != null)
					{
						System.String s = message;
						System.Object[] args = new System.Object[]{actionData[0]};
						message = com.yahoo.go.util.Util.buildString(s, args);
						showMessage(MESSAGE_SHORT, message, new int[]{m_currentState});
					}
				}
				return ;
			}
			
			// A canceled ticket does nothing, not even drop the cache. Otherwise the cached
			// preferences are removed whether the request succeeded or failed.
			if (ticketID == TICKET_SET_PREFERENCES)
			{
				// special treatment: set preferences has been completed
				if (!ticket.isCanceled())
				{
					m_manager.removeCachedPreferences();
					if (errorCode == AbstractManager.TICKET_RC_SUCCESS)
					{
						// Success passes -5 as the state target instead of m_currentState, while
						// failure keeps the current state.
						showMessage(MESSAGE_SHORT, com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_SRC_SETPREFERENCES_DONE], new int[]{- 5});
					}
					else
					{
						showMessage(MESSAGE_SHORT, com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_SRC_SETPREFERENCES_FAILED], new int[]{m_currentState});
					}
				}
				return ;
			}
			
			if (ticketID == TICKET_SUBSCRIBE_WIDGET)
			{
				// special treatment: widget subscription has been completed
				System.Object[] attr = (System.Object[]) ticket.userdata;
				// The userdata is {widget id, Boolean}. The id is formatted into the dialog text,
				// and the Boolean chooses between popping the state and refreshing.
				System.String wID = (System.String) attr[0];
				System.String subscribeMsg = null;
				if (errorCode == AbstractManager.TICKET_RC_SUCCESS)
				{
					System.String s = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBESUCCEEDED];
					System.Object[] args = new System.Object[]{wID};
					subscribeMsg = com.yahoo.go.util.Util.buildString(s, args);
				}
				else if (errorCode != AbstractManager.TICKET_RC_CANCELED)
				{
					if (com.yahoo.go.util.Util.isEmpty(wID))
					{
						subscribeMsg = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBEFAILED];
					}
					else
					{
						System.String s = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DB_WIDGET_SUBSCRIBEFAILED_WITHID];
						System.Object[] args = new System.Object[]{wID};
						subscribeMsg = com.yahoo.go.util.Util.buildString(s, args);
					}
				}
				if (subscribeMsg != null)
				{
					// The dialog is tracked through m_popup and m_popup_handle, the same fields
					// that the cleanup at the top of this method clears.
					DialogBox expPopup = new DialogBox(this, com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DIALOG_TITLE_WIDGET_SUBSCRIBE], subscribeMsg, new javax.microedition.lcdui.Command[]{com.yahoo.go.app.DialogBox.COMMAND_OK_CENTER}, 0);
					m_popup = new com.yahoo.go.util.RallaLinWeakReference(expPopup);
					m_popup_handle = com.yahoo.go.app.RallaLin.s_rallalin.pushComponent(expPopup, 1);
				}
				
				// This is a reference comparison with the shared TRUE constant. Any other object,
				// including an equal but distinct Boolean, only refreshes the content.
				if (attr[1] == (System.Object) javaNet.lang.Boolean.TRUE)
					smPopState();
				else
					RallaLin.s_rallalin.updateContent();
				
				return ;
			}
			
			if (ticketID == TICKET_UNSUBSCRIBE_WIDGET)
			{
				// special treatment: widget unsubscription has been completed
				System.String unsubscribeMsg = null;
				if (errorCode == AbstractManager.TICKET_RC_SUCCESS)
				{
					System.String s = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DB_WIDGET_UNSUBSCRIBESUCCEEDED];
					// For unsubscribe tickets the userdata object itself is the argument formatted
					// into the message.
					System.Object[] args = new System.Object[]{ticket.userdata};
					unsubscribeMsg = com.yahoo.go.util.Util.buildString(s, args);
				}
				else if (errorCode != AbstractManager.TICKET_RC_CANCELED)
				{
					System.String s = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DB_WIDGET_UNSUBSCRIBEFAILED];
					System.Object[] args = new System.Object[]{ticket.userdata};
					unsubscribeMsg = com.yahoo.go.util.Util.buildString(s, args);
				}
				if (unsubscribeMsg != null)
				{
					DialogBox expPopup = new DialogBox(this, com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_DIALOG_TITLE_WIDGET_UNSUBSCRIBE], unsubscribeMsg, new javax.microedition.lcdui.Command[]{com.yahoo.go.app.DialogBox.COMMAND_OK_CENTER}, 0);
					m_popup = new com.yahoo.go.util.RallaLinWeakReference(expPopup);
					m_popup_handle = com.yahoo.go.app.RallaLin.s_rallalin.pushComponent(expPopup, 1);
				}
				
				return ;
			}
			
			// otherwise, deal with an error that could have been returned
			
			switch (errorCode)
			{
				
				// The two cases fall through to the same website-error text.
				case Ticket.SERVER_FAILURE_NEED_LOGIN:
				// yid is wrong or not set
				case Ticket.CERTIFICATE_ERROR:
				// too many redirections
					errStringID = com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_WEBSITEERROR;
					break;
				
				
				case AbstractManager.TICKET_RC_SERVER_ERROR_USAGE:
					// WS could not understand the request: most likely, the yid is wrong (we do not submit a password) or the app id is incorrect/expired
					if (ticket.usageErrorID == USAGE_YID_REQUIRED && SearchManager2.isGetContentTicket(ticket))
					{
						System.String wId = SearchManager2.getWidgetIdFromGetContentTicket(ticket);
						System.String description = ticket.usageErrorMsg;
						
						actionAskForWidgetSubscription(wId, description, true);
						return ;
					}
					
					errStringID = com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_WEBSITEERROR;
					break;
				
				
				case AbstractManager.TICKET_RC_NO_NETWORK_COVERAGE:
					errStringID = com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_NONETWORK;
					break;
				
				// These raw return codes all share the cannot-do-it-now message.
				case 3:
				case 4:
				case 8:
				case 9:
				case 10:
				case 11:
				case 20:
					errStringID = com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_GENERAL_CANTDOITNOW;
					break;
				
				
				case AbstractManager.TICKET_RC_BUSY:
					errStringID = com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_TIMEDOUT;
					break;
				
				
				case AbstractManager.TICKET_RC_EXCEPTION:
					errStringID = com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_GENERALERROR;
					break;
				
				// Success leaves errStringID at -1, so control goes on to the refresh logic below.
				case AbstractManager.TICKET_RC_SUCCESS:
					break;
				
				// Code 16 returns to the carousel without a message.
				case 16:
					RallaLin.backToCarousel();
					return ;
				
				case AbstractManager.TICKET_RC_CANCELED:
				case 19:
					return ;
				
				
				// Any return code not listed here throws, so a new code must be added to this
				// switch before tickets can return it.
				default:
					throw new System.SystemException("SearchPanel.ticketReturned() - unhandled error type");
				
			}
			
			// Errors show the mapped text together with the server's errorMessage, and
			// MESSAGE_APP_SPECIFIC_MSG is the state target.
			if (errStringID != - 1)
			{
				showMessage(MESSAGE_SHORT, com.yahoo.go.skinui.Str.t[errStringID], errorMessage, new int[]{MESSAGE_APP_SPECIFIC_MSG});
			}
			else if (ticketID == TICKET_UPDATE_GRID)
			{
				// A grid-update ticket in the cluster state whose category uses grid view only
				// redraws the grid layout and skips the full content update.
				if ((m_currentState == MENU_STATE_PAGE_SEARCH))
				{
					int viewType = m_manager.getCategoryViewType(smCurrentCategory());
					if (viewType == SearchManager2.TYPE_GRID)
					{
						updateGridViewLayout();
						return ;
					}
				}
				RallaLin.s_rallalin.updateContent();
			}
			else
			{
				// Any other ticket refreshes the screen only if it is the current job, matched by
				// the same object or the same jobID. Results of replaced requests therefore do not
				// redraw. m_currentJob.get() may return null, and then only the jobID test is
				// skipped.
				Ticket currentTicket = null;
				if (m_currentJob != null)
					currentTicket = (Ticket) m_currentJob.get();
				if (ticket == currentTicket || (currentTicket != null && currentTicket.jobID == ticket.jobID))
					RallaLin.s_rallalin.updateContent();
			}
		}
		
		public override System.String getDataTrackingProperty()
		{
			return DataTracking.getInternalProperty(DataTracking.INTERNAL_PROP_SEARCH);
		}
		
		public override System.String getDataTrackingWidgetId()
		{
			return null;
		}
		
		/// <summary>
		/// Records the title only when both arguments are non-null and the ticket has the NETWORK
		/// flag. ticketReturned clears m_loadingTitle again when any ticket comes back.
		/// </summary>
		internal virtual void  setLoadingTitle(Ticket ticket, System.String title)
		{
			if (ticket != null && title != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				// set title from either RESULTS_LOADING_FROM or RESULTS_STILL_LOADING_FROM string
				m_loadingTitle = title;
				if (isActivePanel())
				{
					RallaLin.setStatusBarTitle(null);
				}
			}
		}
		
		/// <summary>
		/// Calls from any panel other than m_browserPanel are ignored. The three overridden
		/// commands close the browser before acting, and actionNewSearch receives false for the
		/// no-preferences search and true for the set-content search.
		/// </summary>
		public override void  doBrowserCall(BrowserPanel panel, System.String type, System.String[] params_Renamed)
		{
			if (panel == m_browserPanel)
			{
				bool handled = false;
				
				// Overridden commands
				
				if (type != null)
				{
					if (type.Equals(YPhoneHelper.RALLALIN_COMMAND_NEW_NOPREFS_SEARCH))
					{
						closeBrowser();
						RallaLin.s_rallalin.updateContent();
						actionNewSearch(false);
						handled = true;
					}
					else if (type.Equals(YPhoneHelper.RALLALIN_COMMAND_NEW_SETCONTENT_SEARCH))
					{
						closeBrowser();
						RallaLin.s_rallalin.updateContent();
						actionNewSearch(true);
						handled = true;
					}
					else if (type.Equals(YPhoneHelper.RALLALIN_COMMAND_GOTO_CAROUSEL))
					{
						closeBrowser();
						RallaLin.backToCarousel();
						handled = true;
					}
				}
				
				// defer to parent's method if none of the commands has been handled
				if (!handled && !handleBrowserCall(panel, type, params_Renamed))
				{
					// normal behaviour - close browser, update content and exit calling method
					closeBrowser();
					RallaLin.s_rallalin.updateContent();
				}
			}
		}
		
		public override short getPlacementID()
		{
			return com.yahoo.go.domainservices.Placement.SEARCH_UI_BASE;
		}
		
		/// <summary>
		/// Returns true when the call key is consumed. In the recent-searches state it always
		/// returns true, even when the selected item cannot be dialled.
		/// </summary>
		public override bool handleCallKey()
		{
			if (isActivePanel())
			{
				com.yahoo.go.skinui.Layout l = (Layout) com.yahoo.go.app.RallaLin.s_navContent.getContent();
				if (l != null)
				{
					com.yahoo.go.skinui.Component cmp = l.getSelectedItem();
					if (m_currentState == MENU_STATE_RECENTSEARCHES)
					{
						if (cmp != null && cmp.getActionId() == ACTION_OPEN_RECENT_ITEM)
						{
							System.Object[] attr = (System.Object[]) cmp.getAttribute();
							// A recent item's attribute must be a four-element array read through
							// the Constants.O_* indices. Any other shape is ignored.
							if (attr != null && attr.Length == 4)
							{
								System.String recentSearchAddress = (System.String) attr[Constants.O_SOURCE_URL];
								if (recentSearchAddress != null && recentSearchAddress.Length != 0)
								{
									// The item is re-added to the recent list at index 0 before
									// the phone call starts.
									m_manager.addToRecentList(0, false, (System.String) attr[Constants.O_DISPLAY_TITLE], (System.String) attr[Constants.O_DISPLAY_ICON], (System.String) attr[Constants.O_SOURCE_URL], (System.String) attr[Constants.O_ACTION_SEND_SETCONTENT], null);
									
									// Redraw the layout with the updated list
									
									int curIndex = - 1;
									// The loop runs backwards so that removing a child does not
									// shift indices still to be visited. curIndex ends one past
									// the lowest removed index: removing items at 2 through 5
									// leaves curIndex 3.
									for (int i = l.size(); i-- > 0; )
									{
										com.yahoo.go.skinui.Component c = l.elementAt(i);
										if (c.getActionId() == ACTION_OPEN_RECENT_ITEM)
										{
											l.removeChild(i);
											curIndex = i + 1;
										}
									}
									
									// The bookmark is overwritten with {0, curIndex} and restored
									// after renderRecentList rebuilds the list under the text of
									// element 0. That element survives the removal only because
									// its action id differs.
									System.Object[] bm = l.getBookmarkFromState();
									bm[0] = new Integer(0);
									bm[1] = new Integer(curIndex);
									renderRecentList(l, 0, l.elementAt(0).getText());
									l.gotoBookmark(bm);
									com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
									
									// Now initiate phone call to the URL for user to confirm
									com.yahoo.go.app.RallaLin.s_rallalin.startPhoneCall(recentSearchAddress);
								}
							}
						}
						return true;
					}
					else if (cmp != null && cmp.getActionId() == ACTION_OPEN_LINK)
					{
						// this could be a list announcer with a call link, or a list item
						if (m_currentState == MENU_STATE_INDEXPAGE || (m_currentState == MENU_STATE_PAGE_SEARCH))
						{
							// in a list - call announcer or item. If the list has announcer, its attribute should be int[]
							int[] indices = getIndicesFromAttribute(cmp.getAttribute());
							int indexPage = indices[0];
							int indexItem = indices[1];
							// check that this is not an announcer (-1)
							if (indexItem != - 1)
							{
								System.Object[] currentPage = null;
								if (indexPage == - 1)
								{
									// An ad listItem
									currentPage = m_manager.getAds();
								}
								else
								{
									currentPage = (System.Object[]) m_currentPage.elementAt(indexPage);
								}
								if (currentPage != null)
								{
									// The link is reached through page, result list, result entry,
									// use-case map, openable URL and finally its function code.
									System.Object[] u = (System.Object[]) currentPage[Constants.PAGE_RESULT_LIST];
									System.Object[] csr = (System.Object[]) u[indexItem];
									System.Object[] primaryLink = (System.Object[]) csr[Constants.CSR_USE_CASE_MAP];
									System.Object[] hp = (System.Object[]) primaryLink[Constants.O_OPENABLE_URL];
									// phone call ad
									if (hp != null)
									{
										int hpFunctionId = ((Integer) hp[Constants.TI_FUNCTION_CODE]).intValue();
										// Only protected-call links are opened here. Anything else
										// falls through to return false, so the key goes back to
										// the caller.
										if (hpFunctionId == TokenManager.TI_INSTRUCTD_HOOK_PROTECTED_CALL)
										{
											actionOpenLink(hp, (Vector) csr[Constants.CSR_XCONFIG]);
											return true;
										}
									}
								}
							}
						}
						else if (m_currentState == MENU_STATE_ALTLISTING || m_currentState == MENU_STATE_ALTDETAIL || m_currentState == MENU_STATE_SINGLERESULT)
						{
							// In the detail - action attribute is local data, [Object, Vector]
							System.Object[] attr = (System.Object[]) cmp.getAttribute();
							System.Object[] primaryLink = (System.Object[]) attr[0];
							Vector xc = (Vector) attr[1];
							int hpFunctionId = ((Integer) primaryLink[Constants.TI_FUNCTION_CODE]).intValue();
							if (hpFunctionId == TokenManager.TI_INSTRUCTD_HOOK_PROTECTED_CALL)
							{
								actionOpenLink(primaryLink, xc);
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		
		public override void  handleDeleteKey()
		{
			// do nothing (allow only navigation on the app)
		}
		
		public override bool isManagerInstanceUsed(AbstractManager manager)
		{
			return manager == m_manager;
		}
		
		/// <summary>
		/// Reads the set-content mode from the current state, with the parameter Vector in
		/// state-data slot 5 and the initial comment text in slot 6. For example,
		/// SET_CONTENT_MODE_RATING_REVIEW sets both flags and gives the rating-and-comment title,
		/// the stars, the identity drop-down and the comment field. A mode that is neither rating
		/// nor review still gets the comment title.
		/// </summary>
		private Layout createLayoutRating()
		{
			com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout();
			
			int modeId = smGetUSIModeId(smGetUSI());
			System.Object[] data = (System.Object[]) smGetStateData();
			Vector xc = (Vector) data[5];
			System.String initialRating = (System.String) data[6];
			
			// The mode id is the set-content mode; stars and the comment field are shown together
			// in the rating-and-review mode, and each combination picks a different title.
			bool flagShowRating = modeId == SET_CONTENT_MODE_RATING || modeId == SET_CONTENT_MODE_RATING_REVIEW;
			bool flagSendContent = modeId == SET_CONTENT_MODE_REVIEW || modeId == SET_CONTENT_MODE_RATING_REVIEW;
			
			if (flagShowRating && flagSendContent)
				m_titleBase = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_SHOWID_RATING_COMMENT];
			else if (flagShowRating)
				m_titleBase = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_SHOWID_RATING];
			else
				m_titleBase = com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_SHOWID_COMMENT];
			
			// The drop-downs are held by weak references. If one has been collected, get() yields
			// null and it is rebuilt below, which drops its earlier selection.
			com.yahoo.go.skinui.DropDownControl2 ratingDropDown = m_ratingDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
			com.yahoo.go.skinui.DropDownControl2 showIdDropDown = m_ratingShowIDDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
			
			
			if (flagShowRating)
			{
				// create the drop down for the rating, if not already there
				if (ratingDropDown == null)
				{
					// The entries are added from 5 down to 1, so selected index 0 is five stars.
					// actionSendSetContent undoes this with 5 minus the index.
					System.Object[] rat5 = SearchManager2.createRatingPart("5", null, SEARCHMODE_PREFERENCES, true);
					System.Object[] rat4 = SearchManager2.createRatingPart("4", null, SEARCHMODE_PREFERENCES, true);
					System.Object[] rat3 = SearchManager2.createRatingPart("3", null, SEARCHMODE_PREFERENCES, true);
					System.Object[] rat2 = SearchManager2.createRatingPart("2", null, SEARCHMODE_PREFERENCES, true);
					System.Object[] rat1 = SearchManager2.createRatingPart("1", null, SEARCHMODE_PREFERENCES, true);
					com.yahoo.go.skinui.FTIControl[] ratings = new com.yahoo.go.skinui.FTIControl[]{new com.yahoo.go.skinui.FTIControl((System.String) rat5[0], (com.yahoo.go.skinui.ImageHolder[]) rat5[1], 0, - 1, com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.Component.FLAG_IS_COMMAND), new com.yahoo.go.skinui.FTIControl((System.String) rat4[0], (com.yahoo.go.skinui.ImageHolder[]) rat4[1], 0, - 1, com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.Component.FLAG_IS_COMMAND), new com.yahoo.go.skinui.FTIControl((System.String) rat3[0], (com.yahoo.go.skinui.ImageHolder[]) rat3[1], 0, - 1, com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.Component.FLAG_IS_COMMAND), new com.yahoo.go.skinui.FTIControl((System.String) rat2[0], (com.yahoo.go.skinui.ImageHolder[]) rat2[1], 0, - 1, com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.Component.FLAG_IS_COMMAND), new com.yahoo.go.skinui.FTIControl((System.String) rat1[0], (com.yahoo.go.skinui.ImageHolder[]) rat1[1], 0, - 1, com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.Component.FLAG_IS_COMMAND)};
					ratingDropDown = new com.yahoo.go.skinui.DropDownControl2(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_RATE_THIS_RESULT], null, com.yahoo.go.skinui.DropDownControl2.headerFont, - 1, com.yahoo.go.skinui.FTIControl.FLAG_IS_HEADER | com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN), ratings);
					ratingDropDown.setCommandListener(this);
					ratingDropDown.setActionId(ACTION_RATING_CHOOSE_STARS);
					m_ratingDropdown = new com.yahoo.go.util.RallaLinWeakReference(ratingDropDown);
				}
				
				l.addText(com.yahoo.go.util.Util.buildString(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_YOUARERATING], new System.Object[]{SearchManager2.getValueForKey(SearchManager2.KEY_RATING_NAME, xc)}));
				l.addChild(ratingDropDown);
				l.addChild(new com.yahoo.go.skinui.SpacerControl());
			}
			
			if (showIdDropDown == null)
			{
				// The first entry shows the current yid, or a single space when there is none, and
				// the second shows the identity title. actionSendSetContent treats a selection of
				// index 0 as showing the ID.
				com.yahoo.go.skinui.FTIControl[] showIdControls = new com.yahoo.go.skinui.FTIControl[]{new com.yahoo.go.skinui.FTIControl(com.yahoo.go.net.YHttp.s_yid == null?" ":YHttp.s_yid, null, 0, - 1, com.yahoo.go.skinui.Component.FLAG_IS_COMMAND | com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.FTIControl.FLAG_IS_HEADER), new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_MYYAHOOID_DIALOG_TITLE_SHOWIDENTITY], null, 0, - 1, com.yahoo.go.skinui.Component.FLAG_IS_COMMAND | com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN | com.yahoo.go.skinui.FTIControl.FLAG_IS_HEADER)};
				showIdDropDown = new com.yahoo.go.skinui.DropDownControl2(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_MYYAHOOID_DIALOG_TITLE_SHOWIDENTITY], null, com.yahoo.go.skinui.DropDownControl2.headerFont, - 1, com.yahoo.go.skinui.FTIControl.FLAG_IS_HEADER | com.yahoo.go.skinui.FTIControl.FLAG_PADDING_LEFT_ALIGN), showIdControls);
				showIdDropDown.setCommandListener(this);
				m_ratingShowIDDropdown = new com.yahoo.go.util.RallaLinWeakReference(showIdDropDown);
			}
			l.addText(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_YOURYID]);
			l.addChild(showIdDropDown);
			l.addChild(new com.yahoo.go.skinui.SpacerControl());
			
			if (flagSendContent)
			{
				// The comment prompt carries ACTION_RATING_ADD_COMMENT. The field below it
				// displays the text from state-data slot 6.
				com.yahoo.go.skinui.FTIControl submitComment = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[com.yahoo.go.skinui.Str.MTI_IDX_GTRKEY_RESULTS_OPTIONALLY_COMMENT], null, 2, - 1, com.yahoo.go.skinui.Component.FLAG_IS_COMMAND);
				submitComment.setActionId(ACTION_RATING_ADD_COMMENT);
				com.yahoo.go.skinui.FTIControl commentField = new com.yahoo.go.skinui.FTIControl(initialRating, null, 0, - 1, 0);
				l.addChild(submitComment);
				l.addChild(new com.yahoo.go.skinui.SpacerControl());
				l.addChild(commentField);
			}
			
			// Passing false sets the initial commands without a redraw, because this layout is not
			// on screen yet.
			checkRatingValidity(l, false);
			
			l.setCommandListener(this);
			l.setLayoutListener(this);
			
			return l;
		}
		
		/// <summary>
		/// Does nothing unless m_submitLink is set. Otherwise it sends the link's O_XCONFIG
		/// parameters and then runs the back command.
		/// </summary>
		private void  actionSubmit()
		{
			if (m_submitLink != null)
			{
				doSendSetContent((Vector) m_submitLink[Constants.O_XCONFIG], null);
				commandAction(id2cmd(CID_BACK), null);
			}
		}
		
		/// <summary>
		/// The item attribute is {base link, option key, chosen value}. The chosen key is appended
		/// as a KEY_SETCONTENT_OPTIONS_CHOSEN pair to a copy of the link's parameters.
		/// </summary>
		private void  actionSendSetContentOption(com.yahoo.go.skinui.Component item)
		{
			System.Object[] attr = (System.Object[]) item.getAttribute();
			System.Object[] base_Renamed = (System.Object[]) attr[0];
			System.String key = (System.String) attr[1];
			System.String chosenValue = (System.String) attr[2];
			
			Vector xconf = (Vector) base_Renamed[Constants.O_XCONFIG];
			
			// In this case we really need to clone the hashtable,
			// since further changes may be done to it
			
			Vector clone = cloneParams(xconf);
			clone.addElement(new System.String[]{SearchManager2.KEY_SETCONTENT_OPTIONS_CHOSEN, key});
			
			// Send the new data over, now with the key set by the user
			doSendSetContent(clone, chosenValue);
		}
		
		/// <summary>
		/// When sendData is false the state is only popped. When it is true, the rating, identity
		/// choice and comment are appended to the parameter Vector from state-data slot 5, which is
		/// modified directly rather than copied, and then sent.
		/// </summary>
		private void  actionSendSetContent(int mode, bool sendData)
		{
			Vector sendDataStuffs = null;
			
			if (sendData)
			{
				System.Object[] data = (System.Object[]) smGetStateData();
				sendDataStuffs = (Vector) data[5];
				
				System.String comment = (System.String) data[6];
				int rating = - 1;
				bool showId = false;
				
				if (mode == SEARCHMODE_PREFERENCES || mode == SEARCHMODE_PREFERENCES_SHOWNAME)
				{
					com.yahoo.go.skinui.DropDownControl2 ddc = m_ratingDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
					if (ddc != null)
						rating = ddc.getCurrentSelectedIndex();
					// With no star selected, or with the drop-down collected, the method returns
					// before popping the state, so the form stays open.
					if (rating == - 1)
						return ;
						// unselected rating - nothing to send
					else
						rating = 5 - rating;
				}
				
				// showId stays false when the drop-down is gone or its second entry is selected.
				if (mode == SEARCHMODE_PREFERENCES || mode == SEARCHMODE_SENDCONTENT_RATED || mode == SEARCHMODE_PREFERENCES_SHOWNAME)
				{
					com.yahoo.go.skinui.DropDownControl2 ddc = m_ratingShowIDDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
					if (ddc != null)
					{
						showId = ddc.getCurrentSelectedIndex() == 0;	// Real Y! ID is first item in drop-down
					}
				}
				
				if (!com.yahoo.go.util.Util.isEmpty(comment))
				{
					System.String title;
					// Comments longer than 20 characters get a title of their first 20 characters,
					// trimmed, plus "...". A 25-character comment therefore yields at most 23
					// characters. Shorter comments are used whole as the title.
					if (comment.Length > 20)
						title = comment.Substring(0, 20).Trim() + "...";
					else
						title = comment;
					
					sendDataStuffs.addElement(new System.String[]{SearchManager2.KEY_RATING_COMMENT, comment});
					sendDataStuffs.addElement(new System.String[]{SearchManager2.KEY_RATING_TITLE, title});
				}
				
				sendDataStuffs.addElement(new System.String[]{SearchManager2.KEY_RATING_DISPLAYID, showId?"1":"0"});
				// Modes without stars send -1 as the rating value, and the display-ID flag is
				// always sent as "1" or "0".
				sendDataStuffs.addElement(new System.String[]{SearchManager2.KEY_RATING_VALUE, Integer.ToString(rating)});
			}
			
			// The state is popped before the request is sent. Favorites mode pops with the
			// POP_NOTIFY flag.
			if (mode == SEARCHMODE_FAVORITES)
				smPopState(null, POP_NOTIFY);
			else
				smPopState();
			
			if (sendDataStuffs != null)
			{
				doSendSetContent(sendDataStuffs, null);
			}
		}
		
		/// <summary>
		/// The item attribute is {parameter Vector, profile id, result name}. The title, type and
		/// data for the new topic are looked up in that Vector, and the request uses a user ticket
		/// that reports back to this panel.
		/// </summary>
		private void  actionSendAddWatchlist(com.yahoo.go.skinui.Component item)
		{
			System.Object[] base_Renamed = (System.Object[]) item.getAttribute();
			Vector xc = (Vector) base_Renamed[0];
			System.String pubSourceProfileID = (System.String) base_Renamed[1];
			System.String resultName = (System.String) base_Renamed[2];
			
			System.String title = SearchManager2.getValueForKey(SearchManager2.KEY_WATCHLIST_TITLE, xc);
			System.String type = SearchManager2.getValueForKey(SearchManager2.KEY_WATCHLIST_TYPE, xc);
			System.String data = SearchManager2.getValueForKey(SearchManager2.KEY_WATCHLIST_DATA, xc);
			
			System.Object[] o = new System.Object[]{title, type, data};
			
			Ticket ticket = Ticket.getUserTicket(TICKET_ADD_TO_WATCHLIST, this);
			
			NewsManager2.getInstance(true).addTopic(ticket, pubSourceProfileID, o);
			
			// userdata is set after addTopic returns and only for network tickets. ticketReturned
			// reads the result name from it to build its message.
			if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
			{
				ticket.userdata = new System.Object[]{resultName};
			}
		}
		
		/// <summary>
		/// The parameters come from the item's m_UserData. The submission is queued only when ad
		/// context exists, and the URL is the submit prefix followed by the URL-encoded item text.
		/// </summary>
		private void  actionCaptureUserText(com.yahoo.go.skinui.Component item)
		{
			Vector xc = (Vector) item.m_UserData;
			
			// get sms data here
			System.String submitURL = SearchManager2.getValueForKey(SearchManager2.KEY_SUBMIT_URL_PREFIX, xc);
			
			// Get current portal context.
			System.Object[] portal_Renamed = smCurrentAdData();
			
			if (portal_Renamed != null)
			{
				// Track the "SMS/Email submit" click per-context
				// event (portal depth - S1/S2=1, S3/S4=2, S5=3)
				System.String type = SearchManager2.getValueForKey(SearchManager2.KEY_WATCHLIST_TYPE, xc);
				// The type test is exact and case-sensitive: only "email" and "SMS" are tracked,
				// while other types are still queued.
				if ("email".Equals(type))
				{
					AdManager.getInstance().trackAdEvent(portal_Renamed, AdManager.TI_ADEVT_CSP_SEMAIL);
				}
				else if ("SMS".Equals(type))
				{
					AdManager.getInstance().trackAdEvent(portal_Renamed, AdManager.TI_ADEVT_CSP_SMS);
				}
				AdManager.getInstance().queueUrlForSubmission(submitURL + YHttp.urlEncode(item.getText()), portal_Renamed);
			}
			
			// The success message is shown even when no ad context existed and nothing was queued.
			System.String successMessage = SearchManager2.getValueForKey(SearchManager2.KEY_SUCCESS_MESSAGE, xc);
			showMessage(MESSAGE_SHORT, successMessage, new int[]{m_currentState} // Stay in current MS
			);
		}
		
		/// <summary>
		/// Every element must be a String[] with at least two entries. Each pair is copied into a
		/// new two-element array, so adding or replacing pairs in the clone leaves the source
		/// untouched, and the strings themselves are shared.
		/// </summary>
		private Vector cloneParams(Vector source)
		{
			Vector clone = new Vector(source.size(), 1);
			for (int i = 0; i < source.size(); i++)
			{
				System.String[] pair = (System.String[]) source.elementAt(i);
				System.String[] copy = new System.String[2];
				javaNet.lang.System.arraycopy(pair, 0, copy, 0, 2);
				clone.addElement(copy);
			}
			return clone;
		}
		
		/// <summary>
		/// In rating modes the form is valid only when a star is selected, and a collected
		/// drop-down counts as invalid. In other modes it is valid only when the comment in slot 6
		/// is non-empty. A valid form gets command 16 ahead of Back.
		/// </summary>
		private void  checkRatingValidity(com.yahoo.go.skinui.Layout layout, bool notifyUpdate)
		{
			int modeId = smGetUSIModeId(smGetUSI());
			System.Object[] data = (System.Object[]) smGetStateData();
			System.String comment = (System.String) data[6];
			
			bool flagShowRating = modeId == SET_CONTENT_MODE_RATING || modeId == SET_CONTENT_MODE_RATING_REVIEW;
			bool valid = false;
			
			if (flagShowRating)
			{
				com.yahoo.go.skinui.DropDownControl2 ddc = m_ratingDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
				if (ddc != null)
					valid = ddc.getCurrentSelectedIndex() != - 1;
			}
			else
			{
				valid = !com.yahoo.go.util.Util.isEmpty(comment);
			}
			
			if (valid)
				layout.setCommands(id2cmd(new int[]{16, CID_BACK}));
			else
				layout.setCommands(id2cmd(new int[]{CID_BACK}));
			
			// Callers pass true once the layout is already on screen, so the command bar is
			// refreshed.
			if (notifyUpdate)
			{
				com.yahoo.go.skinui.SkinManager.inst().invalidateCommands();
				com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
			}
		}
		
		/// <summary>
		/// A null icon is replaced by an empty ImageHolder. The width becomes the larger of
		/// imageWidth and the overlay width, and the height grows by 2 plus the height of font 1
		/// when overlay text exists: imageHeight 40 with a 12-pixel font gives 54. A caller's
		/// images array has slot 0 overwritten in place.
		/// </summary>
		private com.yahoo.go.skinui.FTIControl createListStyleFTI(System.String itemText, int itemFont, com.yahoo.go.skinui.ImageHolder icon, com.yahoo.go.skinui.ImageHolder[] images, System.String imageOverlay, int imageWidth, int imageHeight, bool flagAsLink, int backColor, int textColor)
		{
			if (icon == null)
				icon = new com.yahoo.go.skinui.ImageHolder("");
			
			icon.setWidth(System.Math.Max(imageWidth, com.yahoo.go.skinui.ImageHolder.getMaxOverlayWidth()));
			icon.setHeight(imageHeight + (imageOverlay == null ? 0 : 2 + com.yahoo.go.skinui.Fonts.getHeight(1)));
			icon.setInfoText(imageOverlay);
			
			if (images == null)
				images = new com.yahoo.go.skinui.ImageHolder[]{icon};
			else
				images[0] = icon;
			
			javaNet.lang.StringBuffer text = new javaNet.lang.StringBuffer(150);
			text.append("\u001Bi:0\u001B");
			text.append(itemText);
			
			// FLAG_IS_COMMAND is set only for links, while
			// STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT is always added.
			int flags = (flagAsLink ? com.yahoo.go.skinui.Component.FLAG_IS_COMMAND : 0) | STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT;
			com.yahoo.go.skinui.FTIControl fti = new com.yahoo.go.skinui.FTIControl(text.ToString(), images, itemFont, backColor, flags);
			fti.setVerticalAlignment(3);
			return fti;
		}
		
		public override void  freePanelResources()
		{
			deleteTemporary();
		}
		
		/// <summary>
		/// Each static icon is created only while its field is null, so repeated calls reuse the
		/// same shared instances.
		/// </summary>
		private static void  initializeIcons()
		{
			if (sm_footerIcon == null)
			{
				sm_footerIcon = IconManager.getImageHolder("yicon://misc/ybang", com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size, com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size);
			}
			
			if (sm_searchIcon == null)
			{
				sm_searchIcon = new com.yahoo.go.skinui.ImageHolder("icn_search_sml.png");
				sm_searchIcon.setWidth(com.yahoo.go.skinui.ResolutionSkinData.Widget_Icon_Size_SML);
				sm_searchIcon.setHeight(com.yahoo.go.skinui.ResolutionSkinData.Widget_Icon_Size_SML);
			}
			
			if (sm_arrowRightIcon == null)
			{
				sm_arrowRightIcon = IconManager.getImageHolder(com.yahoo.go.skinui.ASkinData.IMAGE_ICONRIGHT, com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size, com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size);
			}
			
			if (sm_arrowLeftIcon == null)
			{
				sm_arrowLeftIcon = IconManager.getImageHolder(com.yahoo.go.skinui.ASkinData.IMAGE_ICONLEFT, com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size, com.yahoo.go.skinui.ResolutionSkinData.Symbol_Size);
			}
			
			// action icons for frontpage list style control
			if (sm_frontpageActionIconWhite == null)
				sm_frontpageActionIconWhite = new com.yahoo.go.skinui.ImageHolder(com.yahoo.go.skinui.SkinManager.skinImage("submenu_arrow.png"));
			
			if (sm_frontpageActionIconGrey == null)
				sm_frontpageActionIconGrey = new com.yahoo.go.skinui.ImageHolder(com.yahoo.go.skinui.SkinManager.skinImage("submenu_arrow_grey.png"));
			
			if (sm_frontpageActionIconBlue == null)
				sm_frontpageActionIconBlue = new com.yahoo.go.skinui.ImageHolder(com.yahoo.go.skinui.SkinManager.skinImage("submenu_arrow_blue.png"));
			
			// blank image icon if no icon is wanted
			if (sm_invisible == null)
			{
				// sm_invisible is a zero-sized holder used where no icon should take space.
				sm_invisible = new com.yahoo.go.skinui.ImageHolder("");
				sm_invisible.setNotAvailableImageType(com.yahoo.go.skinui.ASkinData.IMAGE_NOIMAGE);
				sm_invisible.setWidth(0);
				sm_invisible.setHeight(0);
			}
		}
		
		/// <summary>
		/// Accepts either an int[] or an Object[] whose first element is an int[]. Anything else,
		/// including an empty array, returns null.
		/// </summary>
		private int[] getIndicesFromAttribute(System.Object attribute)
		{
			if (attribute is int[])
				return (int[]) attribute;
			if (attribute is System.Object[])
			{
				System.Object[] attributeSet = (System.Object[]) attribute;
				if (attributeSet.Length > 0 && attributeSet[0] is int[])
					return (int[]) attributeSet[0];
			}
			return null;
		}
		
		public override System.String getOneSearchContext()
		{
			// A null context keeps the search key from acting in Recent Searches, while every
			// other state returns an empty context.
			if (m_currentState == MENU_STATE_RECENTSEARCHES)
				return null; // SEARCH_KEY has no effect on Recent Searches
			return "";
		}
		
		public override System.String getCarouselImageName()
		{
			return "yicon://misc/ybang";
		}
		
		/// <summary>
		/// When the panel is active, any open drop-down is collapsed. The grid page size is then
		/// recomputed as thumbnail rows times thumbnails per row, so 3 rows of 4 give 12, and
		/// cached images are freed before the redraw.
		/// </summary>
		public override void  switchResolution()
		{
			if (isActivePanel())
			{
				// since the visibility of this panel is active the LineEdit here should exist
				com.yahoo.go.skinui.DropDownControl2 dde = m_dropEdit.get() as com.yahoo.go.skinui.DropDownControl2;
				com.yahoo.go.skinui.DropDownControl2 rdd = m_ratingDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
				com.yahoo.go.skinui.DropDownControl2 userDropDeal = m_ratingShowIDDropdown.get() as com.yahoo.go.skinui.DropDownControl2;
				
				// may be null, if not visible
				if (dde != null)
					dde.collapseDropDown();
				
				// may be null, if not visible
				if (rdd != null)
					rdd.collapseDropDown();
				
				// may be null, if not visible
				if (userDropDeal != null)
					userDropDeal.collapseDropDown();
			}
			
			GRID_RESULTS_PER_PAGE = com.yahoo.go.skinui.ResolutionSkinData.NumOfThumbRows * com.yahoo.go.app.RallaLin.s_thumbsInRow;
			
			// clear the image cache - no need to hold too many
			m_manager.freeResources(1); // 1 == Image type
			RallaLin.s_rallalin.updateContent();
		}
		
		/// <summary>
		/// Returns false without changing any state when the ad has no landing-page content.
		/// Otherwise it builds the state data for the item page and either replaces the top state
		/// or pushes a new one, and returns true.
		/// </summary>
		public static bool showAdLandingPage(System.Object[] ad, bool replace)
		{
			// Get the landing page content associated with this ad, bail if
			// none could be found.
			Vector lpcontent = AdManager.getInstance().getLandingPageContent((Integer) ad[Constants.ADLOC_CSR_ALSO_RELEVANT_LOC]);
			if (lpcontent == null)
			{
				return false;
			}
			
			// Create the state data of an external content page.  Careful!
			// The category is "" not null, this kills the cached search
			// mode which will get us wrong modes on alt- sets.
			System.Object[] args = new System.Object[ARRAY_LENGTH_STATE_DATA_EXTERNAL_CONTENT_PAGE];
			args[IDX_STATE_DATA_EXTERNAL_CONTENT_PAGE_CONTENT] = lpcontent;
			args[IDX_STATE_DATA_SEARCH_PARAMS] = null;
			args[IDX_STATE_DATA_CATEGORY] = "";
			args[IDX_STATE_DATA_SUBCATEGORY] = "";
			args[IDX_STATE_DATA_EXTERNAL_CONTENT_PAGE_AD_DATA] = ad;
			// From another panel the push is an external call to the item page, which takes
			// {content, reference, category, subcategory, ad} (smExternalCallToItemPage).
			if (!WIDGET_ID.Equals(smGetUSIPanelId(smGetUSI()))) args = new System.Object[]{lpcontent, null, "", "", ad};
			
			// Create state params and push the screen. 
			System.Object[] usi = PanelController.smCreateUSI(WIDGET_ID, STATE_SHOW_ITEMPAGE, IDX_FIRST);
			// Replacing swaps out the top state, while pushing adds a new state above it.
			if (replace == true)
			{
				smReplaceState(usi, - 1, args);
			}
			else
			{
				smPushState(usi, - 1, args);
			}
			
			// Indicate to the caller that the landing page was successfully handled.
			return true;
		}
		
		/// <summary> 
		/// Determine if a layout has no content excluding a loading announcer
		/// </summary>
		private bool isEmptyLandingPageAndLoading(com.yahoo.go.skinui.Layout l)
		{
			// just check to see if announcer is only content
			if (l == null || l.size() == 0)
			{
				return false;
			}
			
			// Scans from the end and stops at the first child whose action id is not -5. The
			// result is true only when every child has action id -5: [item, loader] gives false,
			// [loader] gives true, and an empty or null layout gives false.
			bool itemsIsLoading = false;
			bool nonLoadingItems = true;
			for (int i = l.size(); i-- > 0;)
			{
				com.yahoo.go.skinui.Component c = l.elementAt(i);
				if (c.getActionId() == - 5)
				{
					itemsIsLoading = true;
				}
				else
				{
					nonLoadingItems = false;
					break;
				}
			}
			if (nonLoadingItems)
			{
				return itemsIsLoading;
			}
			
			return false;
		}
	}
}
