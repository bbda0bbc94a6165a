/*
 * Routes user and global commands, text-box results, errors and title requests for a search panel
 * whose behaviour depends on m_currentState. commandAction handles in-page paging for state 2
 * before anything else, then calls the base class. After that it either resolves the answer to the
 * open popup dialog, which is tracked by the m_popup weak reference and m_popup_handle, or
 * dispatches the command by state. Paging commands rewrite slots 8 and 9 of the shared state data
 * array and then ask RallaLin to rebuild the content. Subscribe and unsubscribe jobs that run over
 * the network push a cancellable dialog, and its ticket comes back through the same popup path.
 * getTitle builds the title from the state, the manager's search information and the widget
 * descriptor.
 */
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

using javaNet.lang;
using javaNet.util;

using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
public partial class SearchPanel2 : PanelController, IKeyListener, ITicketListener, ILineEditControlObserver {

	/// <summary>
	/// The paging commands for state 2 return before base.commandAction, so the base class never
	/// sees them in that state.
	/// </summary>
	public override void commandAction(Command cmd, Displayable disp) {
		// The array can be null; state 0 checks for this at the refresh command, while the other
		// states cast its slots directly and so expect an array.
		object[] stateData = 
		(object[]) (PanelController.smGetStateData());
		 
		if(m_currentState == 2) {
			long iPageIndex = ((Long)(stateData[7])).longValue();
			long iStart = ((Long)(stateData[8])).longValue();
			// Page size is 9 when the category view type is 1, otherwise GRID_RESULTS_PER_PAGE.
			int per_page = (m_manager.getCategoryViewType(smCurrentCategory()) == 1) ? 9 : GRID_RESULTS_PER_PAGE;

			if(cmd == PanelController.s_cmdGoToPreviousInPage) 
			{
				// Slot 8 is the 1-based start of the visible page. With per_page 9 and a start of
				// 10, previous sets it to 1; at a start of 1 nothing changes.
				if(iStart > 1) {
					stateData[8]  = new Long (iStart - per_page);
					RallaLin.s_rallalin.updateContent();
				}

				return;
			}
			else if(cmd == PanelController.s_cmdGoToNextInPage) 
			{
				// Slot 7 is compared as the last reachable index. With slot 7 at 20 and a start of
				// 10: 20 >= 19, so next moves to 19; from 19, 20 >= 28 fails and the page stays.
				if(iPageIndex >= (iStart + per_page)) {
					stateData[8]  = new Long (iStart + per_page);
					RallaLin.s_rallalin.updateContent();
				}

				return;
			}
		}
		
		base.commandAction(cmd, disp);

		if(m_popup != null) {
			Layout dialog = m_popup.get() as Layout;
			// The finally block clears the popup fields even when the weak reference was already
			// collected and the method returns early.
			try {
				RallaLin.s_rallalin.popComponent(m_popup_handle);
				if(dialog == null)
					return;
			}
			finally {
				m_popup = null;
				m_popup_handle = 0;
			}

			// The selected item and action id are read after the dialog is popped; the dialog
			// object stays usable through the local reference.
			Component c = dialog.getSelectedItem();

			if(sm_searchIcon != null)
				sm_searchIcon.release();

			int id = dialog.getActionId();

			// The PIM query dialog needs nothing beyond being dismissed.
			if(id == ACTION_PIM_QUERY)
				return;
			else if(id == ACTION_REFINE_SEARCH || id == ACTION_NEW_SEARCH) {
				// Only these three command ids start a search; any other command closes the dialog
				// with no further action.
				if(PanelController.isCmd(cmd, 696) || PanelController.isCmd(cmd, 27) || 
				   			     PanelController.isCmd(cmd, 29)) {
					// Element 1 of the search dialog is expected to be the DropDownControl2
					// holding the term.
					DropDownControl2 dropEdit = (DropDownControl2)dialog.elementAt(1);
					string s = dropEdit.getText();

					if(s != null && s.Length != 0) {
						object[] searchParams = null;
						// A refine reuses the current parameters, replaces the term and clears
						// slots 2 and 5, and keeps the context in slot 1 only if the manager
						// supports refining. Slot 5 left null means actionStartSearch adds the
						// term to history.
						if(id == ACTION_REFINE_SEARCH) {
							searchParams = m_manager.getCurrentSearchParameters(true);
							searchParams[0] = s;
							searchParams[2] = null;
							searchParams[5] = null;
							if(!m_manager.contextSupportsRefineSearch()) {
								searchParams[1] = null;
							}
						}
						else {
							// A new search starts from a fresh 8-slot array holding only the term,
							// plus the current context when refining is supported.
							searchParams = new object[8];
							searchParams[0] = s;
							if(m_manager.contextSupportsRefineSearch()) {
								searchParams[1] = m_manager.getCurrentSearchContext();
							}
						}

						actionStartSearch(searchParams, true);
						return;
					}

					// An empty term opens the top searches instead.
					actionOpenTopSearches();
					return;
				}

			}
			else if(id == ACTION_SET_CONTENT_OPTIONS) {
				if(PanelController.isCmd(cmd, CID_OKSELECT) && c != null) {
					actionSendSetContentOption(c);
					return;
				}
			}
			else if(id == ACTION_SET_CONTENT_CONFIRM) {
				if(cmd == DialogBox.COMMAND_YES) {
					doSendSetContent((Vector)dialog.getAttribute(), null);
					return;
				}
			}
			else if(id == ACTION_ADD_TO_WATCHLIST) {
				if(PanelController.isCmd(cmd, CID_OKSELECT) && c != null) {
					actionSendAddWatchlist(c);
					return;
				}
			}
			else if(id == ACTION_CAPTURE_USER_TEXT) {
				if(PanelController.isCmd(cmd, 21) && c != null) {
					actionCaptureUserText(c);
					return;
				}
			}
			else if(id == ACTION_CANCEL_JOB) {
				// The cancel dialog carries the job's ticket as its attribute; a ticket that is
				// already canceled is left alone.
				if(PanelController.isCmd(cmd, 13)) {
					Ticket ticket = (Ticket)dialog.getAttribute();
					if(ticket != null && !ticket.isCanceled())
						WorkerThread.cancelJob(ticket);
					return;
				}
			} // ACTION_CANCEL_JOB
			else if(id == ACTION_WIDGET_UNSUBSCRIBE) {
				if(cmd == DialogBox.COMMAND_YES) {
					// The attribute is a two-element array of content site and content id; the
					// site becomes the ticket's userdata.
					string[] vals = (string[])dialog.getAttribute();
					string contentsite = vals[0];
					string contentID = vals[1];

					Ticket t = Ticket.getUserTicket(TICKET_UNSUBSCRIBE_WIDGET, this);
					t.userdata = contentsite;
					YahooManager.getInstance(true).unsubscribeWidget(t, contentID);
					// Ticket.NETWORK on the ticket is taken to mean the job runs asynchronously, so a
					// cancellable progress dialog is shown. Its ticket is then handled by the
					// ACTION_CANCEL_JOB branch.
					if((t.flags & Ticket.NETWORK) == Ticket.NETWORK) {
						string msg = Util.buildString(Str.t[483], new object[]{contentsite});
						DialogBox box = new DialogBox(this, Str.t[1138], 
											msg, new Command[]{DialogBox.COMMAND_CANCEL}, 0);
						box.setActionId(ACTION_CANCEL_JOB);
						box.setAttribute(t);
						m_popup = new RallaLinWeakReference(box);
						m_popup_handle = RallaLin.s_rallalin.pushComponent(box, 1);
						return;
					}
				}
			}
			else if(id == ACTION_WIDGET_SUBSCRIBE) {
				// args is read before the command test because the NO branch also uses the flag in
				// slot 2.
				object[] args = (object[])dialog.getAttribute();
			
				if(cmd == DialogBox.COMMAND_YES) {
					string StoreLabel = (string)(args[0]);
					string DisplayLabel = (string)(args[1]);

					Ticket t = Ticket.getUserTicket(TICKET_SUBSCRIBE_WIDGET, this);
					// The ticket keeps the store label and the slot-2 flag together as userdata.
					t.userdata = new object[]{StoreLabel, args[2]};
					YahooManager.getInstance(true).subscribeWidget(t, DisplayLabel, true);

					if((t.flags & Ticket.NETWORK) == Ticket.NETWORK) {
						string msg = null;
						// An empty store label picks the message without a label argument.
						if(Util.isEmpty(StoreLabel))
							msg = Str.t[387];
						else
							msg = Util.buildString(Str.t[386], new object[]{StoreLabel});
						DialogBox box = new DialogBox(this, Str.t[1008], 
											msg, new Command[]{DialogBox.COMMAND_CANCEL}, 0);
						box.setActionId(ACTION_CANCEL_JOB);
						box.setAttribute(t);
						m_popup = new RallaLinWeakReference(box);
						m_popup_handle = RallaLin.s_rallalin.pushComponent(box, 1);
						return;
					}
				}
				else if(cmd == DialogBox.COMMAND_NO) {
					// Declining pops the panel state only when slot 2 holds Boolean.TRUE.
					if(Boolean.TRUE == args[2])
						PanelController.smPopState();
				}
			} // ACTION_WIDGET_SUBSCRIBE
		} // popup
		else {

			// A long hold of back leaves for the carousel before any per-state back handling runs.
			if(PanelController.isCmd(cmd, CID_BACK)
				&& SkinMenuBar.isBackCmdKeyLongHold()) {

				// Return to carousel
				RallaLin.backToCarousel();
				return;
			}

			Display display = Display.getDisplay(RallaLin.s_rallalin);
			// While a native TextBox is shown, every command belongs to that editor.
			if(display.getCurrent() is TextBox) {
				handleEditBoxCommand(cmd);
				return;
			}

			// Extensibility links in item details
			if(cmd is CommandEx && ((CommandEx)cmd).m_UserData is object[]) {
				// m_UserData is a pair of the links array and the row Vector of the item.
				object[] links_and_row = (object[])(((CommandEx)cmd).m_UserData);
				object[] links = (object[])links_and_row[0];
				Vector row = (Vector)links_and_row[1];
				actionOpenLink(links, row);
				return;
			}
		
			// Fwd unused search button command from search content to hosting panel.
			if(PanelController.isCmd(cmd, 27) || PanelController.isCmd(cmd, 29)) {
				// The selected item is used first, and the focused LineEditControl when nothing is
				// selected. Only items whose action id is ACTION_SEARCH start a search; otherwise
				// the command falls through, so in state 0 the same ids search with the dropdown
				// text.
				Component c = RallaLin.s_navContent.getContent();

				if(c is Layout) {
					Component search = ((Layout)c).getSelectedItem();
					if(search == null && Component.s_currentFocus is LineEditControl) {
						search = Component.s_currentFocus;
					}

					if(search != null && search.getActionId() == ACTION_SEARCH) {
						object[] searchparams = (object[]) search.getAttribute();
						actionSearch((LineEditControl)search, searchparams);
						return;
					}
				}
			}

			if(m_currentState == 0) {
				if(PanelController.isCmd(cmd, 27) || PanelController.isCmd(cmd, 22) ||
						PanelController.isCmd(cmd, 29)) {
					startSearchWithCurrentText();
				}
				else if(PanelController.isCmd(cmd, 810)) {
					PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 42, 0), -1);
				}
				else if(PanelController.isCmd(cmd, 734)) {
					// Without state data the cached front page is dropped; otherwise the current
					// page and the cached page keyed by category, subcategory and slot 5 are
					// dropped.
					if(stateData == null)
						m_manager.removeCachedFrontpage();
					else {
						m_manager.removeCurrentPage();
						SearchManager2.removeCachedPage(smCurrentCategory(), smCurrentSubCategory(), 
								(Vector)stateData[5], (Vector)null);
					}
					RallaLin.s_rallalin.updateContent();
				}
				else if(PanelController.isCmd(cmd, CID_BACK) || PanelController.isCmd(cmd, 13)) {
					// The pending job, if its weak reference is still alive, is cancelled before
					// leaving the state.
					if(m_currentJob != null)
						WorkerThread.cancelJob((Ticket)m_currentJob.get());

					PanelController.smPopState();
				}
				else if(cmd is CommandEx && cmd.getLabel() != null && cmd.getLabel() == Str.t[13]) {
					DropDownControl2 dropEdit = m_dropEdit.get() as DropDownControl2;
					if(dropEdit != null)
						dropEdit.setText("");
				}
			}
			else if(m_currentState == 1) {
				if(PanelController.isCmd(cmd, CID_BACK) || PanelController.isCmd(cmd, 13)) {
					if(m_currentJob != null)
						WorkerThread.cancelJob((Ticket)m_currentJob.get());

					// Resources are freed with flag 16 before the state is popped.
					m_manager.freeResources(16);

					PanelController.smPopState();
				}
				else if(PanelController.isCmd(cmd, 805)) {
					actionNewSearch(true);
				}
			}
			else if(m_currentState == 2) {
				if(PanelController.isCmd(cmd, CID_BACK) || PanelController.isCmd (cmd, 13)) {
					if(m_currentJob != null)
						WorkerThread.cancelJob((Ticket)m_currentJob.get());

					long iStart = ((Long)(stateData[8])).longValue();
					int per_page = (m_manager.getCategoryViewType(smCurrentCategory()) == 1) ? 9 : GRID_RESULTS_PER_PAGE;
					// Back steps back one page while one exists: a start of 19 with 9 per page
					// becomes 10. At the first page the state is popped and the previous state
					// receives start 1 and index 0.
					if(iStart > 1) {
						stateData[8] = new Long(iStart - per_page);
						RallaLin.s_rallalin.updateContent();
					}
					else {
						PanelController.smPopState(new object[]{new Long(1), new Integer(0)});
					}
				}
				else if(PanelController.isCmd(cmd, 598)) {
					long iStart = ((Long)(stateData[8])).longValue();
					string szCategory = (string)stateData[5];
					Vector vCategoryGroups = (Vector)stateData[6];
					// The cache entry is keyed by category, subcategory, the groups in slot 6, the
					// string in slot 5 and the page start.
					m_manager.dropPageFromCache(smCurrentCategory(), smCurrentSubCategory(), vCategoryGroups, szCategory, iStart);
					RallaLin.s_rallalin.updateContent();
				}
				else if(PanelController.isCmd(cmd, 805)) {
					actionNewSearch(true);
				}
			}
			else if(m_currentState == 3) {
				if(PanelController.isCmd(cmd, CID_BACK) || PanelController.isCmd(cmd, 13)) {
					// Slots 8 and 9 are handed back so the previous state can restore its
					// position.
					PanelController.smPopState(new object[]{stateData[8], stateData[9]});
				}
				else if(PanelController.isCmd(cmd, 597)) {
					actionSubmit();
				}
				else if(PanelController.isCmd(cmd, 803)) {
					// In the item state, slot 8 is the page start and slot 9 the item's index
					// within the page.
					long nextItemID = ((Long)(stateData[8])).longValue();
					int itemInPageIndex = ((Integer)stateData[9]).intValue();

					object[] result = findCluster ();
					object[] currentItemsCluster = (object[])result[5];

					int newPageInPageIndex = itemInPageIndex + 1;

					// Moving past the last item of the current cluster moves to another page;
					// otherwise only the in-page index grows.
					if (newPageInPageIndex >= currentItemsCluster.Length) {
						int itemsPerPage = (m_manager.getCategoryViewType(smCurrentCategory()) == 1) ? 
												9 : 
												GRID_RESULTS_PER_PAGE;

						// When the previous state is this widget's mode 1, a mode 2 paging state
						// is inserted behind the current one, so back returns to the page that
						// holds the new item.
						if(PanelController.smUsiEqual(PanelController.smGetBackStateUSI(), PanelController.smCreateUSI(m_widgetID, 1, 0))) {
							// Integer division rounds down to a page boundary: an index of 9 with
							// 9 per page gives 9/9*9+1 = 10, and slot 9 becomes 9 % 9 = 0.
							long newPageID = newPageInPageIndex / itemsPerPage*itemsPerPage +1;
							object[] savedStateData = new object[9];
							savedStateData[0] = smCurrentSearchParams();
							savedStateData[1] = result[0];
							savedStateData[2] = result[1];
							savedStateData[7] = result[2];
							savedStateData[8] = new Long(newPageID);

							PanelController.smInsertBackState(PanelController.smCreateUSI(m_widgetID, 2, 0), -1, savedStateData);

							stateData[8] = new Long(newPageID);
							stateData[9] = new Integer(newPageInPageIndex % itemsPerPage);
						}
						else {
							// Otherwise the start moves forward one page, for example 1 to 10, and
							// the index restarts at 0.
							stateData[8] = new Long(nextItemID + itemsPerPage);
							stateData[9] = new Integer(0);
						}
						// Clearing m_currentPage makes the next update load the new page.
						m_currentPage = null;
					}
					else
						stateData[9] = new Integer(newPageInPageIndex);

					RallaLin.s_rallalin.updateContent();
				}
				else if(PanelController.isCmd(cmd, 804)) {
					long nextItemID = ((Long)(stateData[8])).longValue();
					int itemInPageIndex = ((Integer)stateData[9]).intValue();

					// At index 0 the start moves back one page and the last item is selected: a
					// start of 10 with 9 per page gives a start of 1 and index 8.
					if(itemInPageIndex > 0)
						stateData[9] = new Integer(itemInPageIndex - 1);
					else {
						int itemsPerPage = (m_manager.getCategoryViewType(smCurrentCategory()) == 1) ? 
												9 : 
												GRID_RESULTS_PER_PAGE;

						stateData[8] = new Long(nextItemID - itemsPerPage);
						stateData[9] = new Integer(itemsPerPage - 1);
						m_currentPage = null;
					}

					RallaLin.s_rallalin.updateContent();
				}
				else if(PanelController.isCmd(cmd, 805)) {
					actionNewSearch(true);
				}
			}
			else if(m_currentState == 4 || m_currentState == 5) {
				if(PanelController.isCmd(cmd, CID_BACK) || PanelController.isCmd(cmd, 13)) {
					// States 4 and 5 leave with null data and the value 129.
					PanelController.smPopState((object)null, 129);
				}
				else if(PanelController.isCmd(cmd, 734)) {
					actionRefresh();
				}
				else if(PanelController.isCmd(cmd, 805)) {
					actionNewSearch(true);
				}
				else if(PanelController.isCmd(cmd, 597)) {
					actionSubmit();
				}
				else if(PanelController.isCmd(cmd, 801)) {
					object[][] Args = new object[][]{
						PanelController.smCreateUSI(WIDGET_ID, 1, 0),
						PanelController.smCreateUSI(WIDGET_ID, 2, 0)
					};

					// The state stack is reset to this widget's mode 1 state followed by its mode
					// 2 state.
					PanelController.smResetState(Args, -1);
				}
			}
			else if(m_currentState == 12) {
				if(PanelController.isCmd(cmd, 29)) {
					actionStartAddressBookSearch();
				}
				else if(PanelController.isCmd(cmd, CID_BACK)) {
					PanelController.smPopState();
				}
			}
			else if(m_currentState == 9) {
				if(PanelController.isCmd(cmd, CID_BACK)|| PanelController.isCmd(cmd, 13)) {
					// Cached preferences are dropped both on leaving and on refresh, so the next
					// view reloads them.
					m_manager.removeCachedPreferences();
					PanelController.smPopState();
				}
				else if(PanelController.isCmd(cmd, 734)) {
					m_manager.removeCachedPreferences();
					actionRefresh();
				}
				else if(PanelController.isCmd(cmd, 805)) {
					actionNewSearch(true);
				}
				else if(PanelController.isCmd(cmd, 597)) {
					actionSubmit();
				}
			}
			else if(m_currentState == 10) {
				if(PanelController.isCmd(cmd, CID_BACK)) {
					PanelController.smPopState();
				}
			}
			else if(m_currentState == 11) {
				if(PanelController.isCmd(cmd, CID_BACK)) {
					PanelController.smPopState();

					// The search field is cleared after popping, if its weak reference is still
					// alive.
					DropDownControl2 dropEdit = m_dropEdit.get() as DropDownControl2;
					if(dropEdit != null)
						dropEdit.setText("");
				}
			} 
			else if(m_currentState == 6 || m_currentState == 251) {
				if(PanelController.isCmd(cmd, CID_BACK)) {
					PanelController.smPopState();
					return;
				}
				else if(cmd == DialogBox.COMMAND_YES) {
					// Confirming deletes LRU entries from RMS with argument 1, then reloads the
					// dictionaries into the dropdown so it shows the result.
					DropDownControl2.deleteLRUsFromRMS(1);
					DropDownControl2 dropEdit = m_dropEdit.get() as DropDownControl2;
					if(dropEdit != null)
						dropEdit.loadDics();
					DialogBox.Feedback(this, Str.t[576]);
				}
			}
			else if(m_currentState == 7) {
				if(PanelController.isCmd(cmd, 26)) {
					// Turning the checkbox on applies at once; turning it off opens a wait dialog
					// whose YES and NO answers are handled by the branches below.
					bool bOn = RallaLin.checkBoxValue((Layout)RallaLin.s_navContent.getContent(),EXT_ACTION_SAFE_SEARCH_ON);

					if(bOn) {
						DialogBox.Feedback(this, Str.t[578]);
						SearchManager2.setSafeSearchSetting(true);
					}
					else {
						DialogBox.Wait(this, Str.t[579], 12);
					}
				}
				else if(PanelController.isCmd(cmd, 13)) {
					// The state is popped only when no discard dialog was shown.
					if(!RallaLin.s_rallalin.checkShowDiscardDialog(this)) {
						PanelController.smPopState();
					}
				}
				else if(cmd == DialogBox.COMMAND_YES) {
					DialogBox.Feedback(this, Str.t[577]);
					SearchManager2.setSafeSearchSetting(false);
				}
				else if(cmd == DialogBox.COMMAND_NO) {
					// NO re-enables the setting if it is off; otherwise it just leaves the state.
					if(!SearchManager2.getSafeSearchSetting()) {
						DialogBox.Feedback(this, Str.t[578]);
						SearchManager2.setSafeSearchSetting(true);
					}
					else {
						PanelController.smPopState();
					}
				}
			}
			else if(m_currentState == 8) {

				// The select flag comes from command 16; the mode id of the current state tells
				// actionSendSetContent which form is sent.
				bool bSelect = PanelController.isCmd(cmd, 16);

				actionSendSetContent (PanelController.smGetUSIModeId(PanelController.smGetUSI()), bSelect);
			}
			else if(m_currentState == STATE_ERROR) {
				PanelController.smPopState();
			}

			// Runs after the state dispatch for every state, unless a branch above returned.
			if(PanelController.isCmd(cmd, 1251)) {
				if (!RallaLin.loggedIn()) actionSignIn();
			}
		}
	} // commandAction(Command cmd, Displayable disp)

	public override bool handleGlobalCommand(CommandEx cmd) {
		// Both global search commands open a new search without pushing a state, and report the
		// command as handled.
		if(cmd == RallaLin.s_cmdGlobOneSearch || cmd == RallaLin.s_cmdGlobOneSearchNoShortcut) {
			actionNewSearch(false);
			return true;
		}

		return base.handleGlobalCommand(cmd);
	}

	/// <summary>
	/// Only command 16 reads the edited text; any command puts SkinManager back on the display. In
	/// state 8 the text goes to slot 6 of the state data, and mode 3 sends at once while other
	/// modes refresh. In other states the text fills the selected form text area.
	/// </summary>
	private void handleEditBoxCommand(Command cmd) {
		string retObj = null;
		if(PanelController.isCmd(cmd, 16)) {
			retObj = ((TextBox)Display.getDisplay(RallaLin.s_rallalin).getCurrent()).getString().Trim();
		}

		Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());

		if(m_currentState == 8) {
			if(retObj != null) {
				object[] dataStateArgs = (object[]) PanelController.smGetStateData();
				dataStateArgs[6] = retObj;
			}

			if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 3) {
				actionSendSetContent(3, PanelController.isCmd(cmd, 16));

			} else {
				RallaLin.s_rallalin.updateContent();
			}

		} else {

			if(retObj != null) {
				Component c = RallaLin.s_navContent.getContent();

				if(c is Layout) {
					Component d = ((Layout)c).getSelectedItem();
					if((d is FTIControl) && d.getActionId() == ACTION_FORM_EDIT_TEXTAREA) {
							// m_UserData keeps the plain text, and the control shows a placeholder
							// when it is empty or the text wrapped in escape-delimited markers.
							d.m_UserData = retObj;
							if(Util.isEmpty(retObj))
								retObj = "\n" + Str.t[1445] + "\n\n";
							else
								retObj = "\u001BS:5\u001B"
									+ retObj + "\u001BS0\u001B";
							d.setText(retObj);
						RallaLin.s_rallalin.redrawModifiedContent();
					}
				}

			}
		}
	} // handleEditBoxCommand(Command cmd)

	// Checks permission levels for search
	private void checkPermissionDisplayDialog() {
 		// A result of 1 shows the PIM panel and 2 shows a message. With 3 the query dialog appears
 		// until the ignore count reaches 2, then the panel is shown directly. Other values do
 		// nothing.
 		int perm = RallaLin.s_rallalin.checkForPIM();
		switch(perm) {
		case 1:
			showPimPanel();
			break;

		case 3:
			int n = RallaLin.s_rallalin.getPIMIgnoreCount();
			if(n < 2) {
				DialogBox box = new DialogBox(this, null, Str.t[497], PanelController.id2cmd(new int[]{695, CID_BACK}), 0, true);
				box.setActionId(ACTION_PIM_QUERY);

				m_popup = new RallaLinWeakReference(box);
				m_popup_handle = RallaLin.s_rallalin.pushComponent(box, 1);
			}
			else
				showPimPanel();

			break;
		case 2:
			DialogBox.Show(this, Str.t[498], 1088);
			break;
		}
	} // checkPermissionDisplayDialog

	private void showPimPanel() {
		RallaLin.s_rallalin.pushComponent(new PimPanel(), 1);
	}

	/// <summary>
	/// A failure for the state already on screen only redraws the existing content. Screen types -5
	/// and -6 pop one state, and any other value pops the whole widget.
	/// </summary>
	public override void errorHandler(int screentype) {
		PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
		removeMessage();

		// optimization: We can keep the content the way it was
		if(m_currentState == screentype) {
			RallaLin.s_rallalin.updateContent();
			return;
		}

		if(screentype == -5) {
			PanelController.smPopState();
		}
		else if(screentype == -6) {
			PanelController.smPopState();
		}
		else {
			PanelController.smPopCurrentWidget();
		}
	} // errorHandler(int screentype)

	/// <summary>
	/// A null term is stored as "" in the array while the local stays null, so nothing is added to
	/// history. A non-empty term is added unless slot 5 holds false. The new 5-slot state data
	/// holds the parameters after the manager has initialized them.
	/// </summary>
	private void actionStartSearch(object[] searchParams, bool pushState) {
		string term = (string)(searchParams[0]);
		if(term == null)
			searchParams[0] = "";

		if(term != null && term.Length > 0) {
			Boolean addToHistory = (Boolean)searchParams[5];
			if(addToHistory == null || addToHistory.booleanValue()) {
				DropDownControl2.addStringToDicts(term, 1);
				DropDownControl2 dropEdit = m_dropEdit.get() as DropDownControl2;
				if(dropEdit != null)
					dropEdit.setText("");
			}
		}

		m_manager.initializeSearch(searchParams);
		object[] stateData = new object[5];
		stateData[0] = m_manager.getCurrentSearchParameters(false);

		if(pushState) {
			PanelController.smPushState(PanelController.smCreateUSI(m_widgetID, 1, 0), -1, stateData);
		}
		else {
			RallaLin.s_rallalin.updateContent();
		}
	} //  actionStartSearch

	public override string getTitle() {
		 return getTitle(true);
	}

	/// <summary>
	/// A loading title overrides every state.
	/// </summary>
	public virtual string getTitle(bool withPaginationInfo) {
		if(m_loadingTitle != null)
			return m_loadingTitle;

		switch(m_currentState) {

		case 1:
			string searchTitle = m_manager.getCurrentTitle();
			if(searchTitle != null)
				return searchTitle;

			if(m_manager.isSpecialSearchNeighborhoodGuide())
				return Str.t[1410];

			if(m_manager.isSpecialSearchToday())
				return Str.t[1411];

			if(m_manager.isSpecialSearchTodayInTheCity()) {
				object[] loc = m_manager.getCurrentSearchLocation();
				string city = Util.getAddressFromLoc(loc, 18);
				return Util.buildString(Str.t[1412], new object[]{city});
			}

			if(m_manager.isSpecialSearchCalendar()) {
				string context = m_manager.getCurrentSearchContext();
				if(Util.isEqual(context, "calendar"))
					return Str.t[1211]; //First Title for Calendar topmost state
				if(Util.isEqual(context, "calendar/agenda"))
					return Str.t[1211]; //Second Title for Calendar topmost state
				else if(Util.isEqual(context, "calendar/day"))
					return Str.t[1212]; //Title for Day View
				else if(Util.isEqual(context, "calendar/week"))
					return Str.t[1213]; //Title for Week View
			}

			string strTerm = m_manager.getCurrentSearchTerm();
			// With no term, a non-empty base title is used; otherwise the term, or a fallback
			// string, is formatted into string 1403.
			if(Util.isEmpty(strTerm) && !Util.isEmpty(m_titleBase)) {
				return m_titleBase;
			}

			return Util.buildString(Str.t[1403], new object[]{Util.isEmpty(strTerm) ? Str.t[1356] : strTerm});

		case 2:
		case 3:
		case 4:
		case 5:
		case 8:
		case 9:
			// State 4 of a widget other than this search panel shows that widget's display name,
			// or "" when it has no descriptor.
			if(m_currentState == 4 && !Util.isEqual(m_widgetID, SearchPanel2.WIDGET_ID)) {
				WidgetDescriptor widgetDesc = WidgetManager.getInstance().getWidgetDescriptor(m_widgetID);
				if(widgetDesc != null) {
					return widgetDesc.dispName;
				}

				return "";
			}

			// Pagination info is appended after a tab only when requested and present.
			if(!withPaginationInfo || Util.isEmpty(m_titlePagination))
				return m_titleBase;
			else
				return m_titleBase + "\t" + m_titlePagination;

		case 10:
		case 11:
			return Str.t[1409];

		case 6:
			return Str.t[1406];

		case 251:
			return Str.t[1220];

		case 7:
			return Str.t[534];

		case 12:
			return Str.t[1399];

		default:
			// States not listed above use a fixed string for this panel's own widget id and the
			// descriptor name for any other widget.
			if(Util.isEqual(m_widgetID, SearchPanel2.WIDGET_ID))
				return Str.t[1402];

			WidgetDescriptor desc = WidgetManager.getInstance().getWidgetDescriptor(m_widgetID);
			if(desc != null) {
				return desc.dispName;
			}

			return "";

		} // switch
	} // getTitle(bool withPaginationInfo)

	public override bool handleTrackWheelClick() {
		return false;
	}

	/// <summary>
	/// The trimmed dropdown text starts a search with a pushed state and then clears the field.
	/// Empty text, or a collected dropdown, goes to actionNoSearchTerm.
	/// </summary>
	private void startSearchWithCurrentText() {
		DropDownControl2 dropEdit = m_dropEdit.get() as DropDownControl2;
		if(dropEdit != null) {
			string term = dropEdit.getText();
			if(term != null) term = term.Trim();

			if(!Util.isEmpty(term)) {
				object[] searchparams = new object[8];
				searchparams[0] = term;

				actionStartSearch(searchparams, true);
				dropEdit.setText("");
				return;
			}
		}

		actionNoSearchTerm();
	} // startSearchWithCurrentText()

	/// <summary>
	/// Drops the page references and releases each shared static icon that is present.
	/// </summary>
	private void deleteTemporary() {
		m_currentPage = null;
		m_pageId = null;

		if(sm_searchIcon != null)
			sm_searchIcon.release();

		if(sm_footerIcon != null)
			sm_footerIcon.release();

		if(sm_arrowRightIcon != null)
			sm_arrowRightIcon.release();

		if(sm_arrowLeftIcon != null)
			sm_arrowLeftIcon.release();

		if(sm_frontpageActionIconWhite != null)
			sm_frontpageActionIconWhite.release();

		if(sm_frontpageActionIconGrey != null)
			sm_frontpageActionIconGrey.release();

		if(sm_frontpageActionIconBlue != null)
			sm_frontpageActionIconBlue.release();

		if(sm_invisible != null)
			sm_invisible.release();
	}

	public override void selectionChanged(Layout layout, Component item) {
		// Outside state 0, and when the phone constant asks for it, images of off-screen items are
		// freed on every selection change.
		if(PhoneConstants.FreeNonVisibleImagesOnPage && m_currentState != 0) {
			Component c = RallaLin.s_navContent.getContent();

			if(c is Layout)
				((Layout) c).freeNoneVisibleResources();
		}
	}

	public override void selectionExceeds(Layout layout, bool bTop) {
		// Moving up past the first item gives focus to the switcher and passes it the first
		// element.
		if(bTop && layout.getFixedComponent() is SwitcherControl) {
			SwitcherControl switcher = (SwitcherControl) layout.getFixedComponent();
			switcher.setFocus(layout.elementAt(0));
		}
	}

	/// <summary>
	/// Consumes a key only in state 0 with no active menu, no focused line editor, both weak
	/// references alive and nothing pushed on top. It then selects the search dropdown and returns
	/// true if that dropdown was not already focused and selected.
	/// </summary>
	public override bool onPanelKeyEvent() {
		if(m_currentState != 0)
			return false;

		Component c = SkinManager.inst().getCommandBar();
		if(c is SkinMenuBar && SkinMenuBar.isMenuActive())
			return false;

		if(Component.s_currentFocus is LineEditControl)
			return false;

		DropDownControl2 dropEdit = m_dropEdit.get() as DropDownControl2;
		Layout centerLayout = m_centerReference.get() as Layout;

		if(dropEdit == null || centerLayout == null)
			return false;

		if(RallaLin.s_rallalin.peekComponent() == null) {
			if(!dropEdit.getDropDownHeader().m_focused || (centerLayout.getSelectedItem() != dropEdit)) {
				centerLayout.selectItem(dropEdit);
				return true;
			}
		}

		return false;
	}

	public virtual bool onPointerPressEvent(int x, int y) {
		return false;
	}

}
}
