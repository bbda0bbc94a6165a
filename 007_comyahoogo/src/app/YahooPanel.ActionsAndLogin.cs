/*
 * Handles the panel's user actions: the legal pages, login, the country settings download, sharing
 * a page, resetting the application and the upgrade prompt, plus building the login,
 * login-progress, upgrade and about layouts. Legal pages replace the current state and load a
 * browser component whose URI carries the terms-of-service parameters from addFTUTOSParams.
 * Several members share state: m_user and m_pw are created by createLogin and read by
 * actionLoginNow, and m_loginDialog with m_loginDialogHandle is pushed by actionLoginNow and
 * swapped by actionCancelLogin. m_shareThisPageData is passed to the share job, and its slots 3
 * and 4 are then read by handleShareThisPageResponse. run is the thread body for both first
 * startup and application reset, and m_startupApplication picks the branch.
 */
using System;
using System.Threading;
using javaNet.lang;
using String = System.String;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.net;
using com.yahoo.go.app.protocol;

namespace com.yahoo.go.app {
	public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, ITicketListener, IKeyListener, IThreadRunnable
	{
		public static String addFTUTOSParams(String uri) {
			// Looks for a '?' anywhere in the URI, which decides whether the first added parameter
			// starts with '?' or '&'.
			bool haveQM = (uri.IndexOf('?') >= 0);

			String tos_intl = null;
			String tos_ver = null;
			// The stored object is used only when it is an Object array of at least three
			// elements; anything else leaves both values null and returns the URI unchanged.
			object o = StorageManager.getProtectedObject_NE(8);
			if ((o != null) && (o is Object[])) {
				Object[] oa = (Object[])o;
				if (oa.Length >= 3) {
					object tmp = oa[1];
					if (tmp is String) {
						tos_intl = (String)tmp;
					}
					tmp = oa[2];
					if (tmp is String) {
						tos_ver = (String)tmp;
					}
				}
			}

			if ((tos_intl != null) && (tos_intl.Length > 0)) {
				if (haveQM) {
					uri = uri + '&';
				} else {
					uri = uri + '?';
				}
				uri = uri + "TOSINTL=" + tos_intl;
				// Once TOSINTL is added, a following TOSVER is joined with '&' instead of a second
				// '?'.
				haveQM = true;
			}

			if ((tos_ver != null) && (tos_ver.Length > 0)) {
				if (haveQM) {
					uri = uri + '&';
				} else {
					uri = uri + '?';
				}
				uri = uri + "TOSVER=" + tos_ver;
				haveQM = true;
			}
			return uri;
		}

		private void actionTermsPP() {
			// Replaces the current state with the same state id and data but the hide-global-menu
			// flag, so the browser page takes over this entry and no new one is pushed.
			PanelController.smReplaceState(PanelController.smGetUSI(), -1, PanelController.smGetStateData(), STATEFLAG_HIDE_MENU_GLOBAL);
			initBrowser();
			String uri = addFTUTOSParams("rallalin://YUser/YTOSPP/Main3");
			m_browserPanel.loadComponent(uri, false, false, Str.t[1282], true);
		}

		private void actionGuidelines() {
			PanelController.smReplaceState(PanelController.smGetUSI(), -1, PanelController.smGetStateData(), STATEFLAG_HIDE_MENU_GLOBAL);
			initBrowser();
			String uri = addFTUTOSParams("rallalin://YUser/Guidelines/Main3");
			m_browserPanel.loadComponent(uri, false, false, Str.t[1253], true);
		}

		private void actionGetYahooID(int state, bool showSignIn, bool flickrSignUp) {
			// Frees the resources of every widget instance before the get-started flow takes over.
			foreach (PanelController p in smGetAllWidgetInstances()) {
				p.freeResources();
			}

			setState(state, false, 1, true);

			// Clearing m_passion_center turns off the contact-view handling in selectionChanged,
			// which runs only while it is set.
			m_passion_center = null;

			PanelController.smLock(1);
			startGetStarted(showSignIn, flickrSignUp);
		}

		private void actionOpenCustomizeSelection() {
			setState(STATE_SETTINGS, true, false);

			restoreSelection();
		}

		private void actionOpenLocalAndMapsOnOff() {
			// When a discard dialog is shown, the call returns here and no state change happens;
			// goBackInSettings and actionOpenGeneralSettings use the same guard.
			if (RallaLin.s_rallalin.checkShowDiscardDialog(this)) {
				return;
			}

			setState(31, true, true);
		}

		private void goBackInSettings() {
			if (RallaLin.s_rallalin.checkShowDiscardDialog(this)) {
				return;
			}

			smPopState();
		}

		private void actionOpenGeneralSettings() {
			if (RallaLin.s_rallalin.checkShowDiscardDialog(this)) {
				return;
			}

			setState(STATE_GENERAL_SETTINGS, true, false);
		}

		private void actionCancelLogin() {
			// The flag is set before logging out, so it is already true while the logout with user
			// ticket 4 is processed.
			m_loginCanceled = true;
			resetLoadingTitle();
			Ticket ticket = Ticket.getUserTicket(4);
			m_manager.logout(ticket);

			if (m_loginDialog != null) {
				// The progress dialog is popped only if it is still the top component, and is then
				// replaced by the canceled variant, which has no commands and shows string 366 in
				// place of 310.
				if (RallaLin.s_rallalin.peekComponent() == m_loginDialog) {
					RallaLin.s_rallalin.popComponent(m_loginDialogHandle);
				}
				m_loginDialog = createLoginDialog(true);
				m_loginDialogHandle = RallaLin.s_rallalin.pushComponent(m_loginDialog, 1);
				RallaLin.s_rallalin.updateContent();
			}
		}

		private void actionDownloadCountrySettingCanceled() {
			WorkerThread.cancelJob(m_configTicket);
			// Once set, this flag makes every later actionDownloadCountrySetting call do nothing,
			// and clearing m_isCountryStuffLoaded means any load that runs later starts with a
			// fresh config fetch.
			m_canceledCountrySettings = true;
			m_isCountryStuffLoaded = false;
			resetLoadingTitle();
			smPopState(NO_RETURN_VALUE, null, 1, 2);
		}

		private void actionDownloadCountrySetting(bool pushState) {
			if (!m_canceledCountrySettings) {
				// Enters state 4 unless the panel is already in it, either pushing it on top of
				// the current state or replacing that state, as pushState says.
				if (m_currentState != 4) {
					if (pushState) {
						smPushState(
								smCreateUSI(YahooPanel.WIDGET_ID, 4, 0), -1,
								null, PanelController.STATEFLAG_HIDE_MENU_GLOBAL);
					} else {
						smReplaceState(
								smCreateUSI(YahooPanel.WIDGET_ID, 4, 0), -1,
								null, PanelController.STATEFLAG_HIDE_MENU_GLOBAL);
					}
				}

				// With config and common strings not yet loaded, this call only starts that fetch
				// and returns, so job 7 is not queued on this pass.
				if (!m_isCountryStuffLoaded) {
					m_isConfigSuccessful = false;
					m_configTicket = AppCfgMgr.fetchPanelConfigAndCommonStrings(
							1, this);

					setLoadingTitle(m_configTicket, Str.t[ACTION_GENERAL_UNITS]);
					return;
				}

				// With the country data already loaded, job 7 runs on the worker thread through
				// m_manager, and its ticket drives the loading title.
				Ticket ticket = Ticket.getTicket(7);
				ticket.jobID = 7;
				ticket.manager = m_manager;
				WorkerThread.queueForegroundJob(ticket);

				setLoadingTitle(ticket, Str.t[ACTION_GENERAL_UNITS]);
			}
		}

		private void actionShareThisPage() {
				Ticket ticket = Ticket.getTicket(8);

				// Queues job 8 with m_shareThisPageData between startPage and endPage; the same
				// array is where handleShareThisPageResponse later reads the result from slots 3
				// and 4.
				AbstractManager.startPage(m_manager);
				AbstractManager.addJobToQueue(ticket, m_manager, 8,
					m_shareThisPageData);
				AbstractManager.endPage();

				return;
		}

		/// <summary>
		/// Closes the share wait box if its handle is set, then picks a result dialog from the
		/// status in slot 3. Null or 0 means success, where string 706 replaces 526 when slot 0
		/// equals SHARE_APP. 1 lists the rejected entries, 4 and any other value show error texts,
		/// and every path returns true.
		/// </summary>
		private bool handleShareThisPageResponse(int errorCode) {
			if (m_shareThisPageWaitBoxHandle > -1) {
				RallaLin.s_rallalin.popComponent(m_shareThisPageWaitBoxHandle);
			}

			m_shareThisPageWaitBoxHandle = -1;

			Integer statusProvider = (Integer)m_shareThisPageData[3];
			if (statusProvider == null) {
				setState(STATE_SEND_INVITATION_VIEW_OK, false, false);
				int stringId = 526;

				if (SHARE_APP.Equals(m_shareThisPageData[0])) {
					stringId = 706;
				}

				DialogBox.Wait(this, Str.t[stringId], 64);
				// Only the null-status path clears the selected contact list, and it returns
				// before slots 3 and 4 are reset below.
				ContactsManager.getSingleton().setSelectedItemList(null);

				return true;
			}

			switch (statusProvider.intValue())
			{
				case 0:
					setState(STATE_SEND_INVITATION_VIEW_OK, false, false);

					int stringId1 = 526;

					if(SHARE_APP.Equals(m_shareThisPageData[0]))
					{
						stringId1 = 706;
					}

					DialogBox.Wait(this, Str.t[stringId1], 64);

					break;
				case 1:
					setState(STATE_SEND_INVITATION_VIEW_ERROR, false, false);

					Vector rejectList = (Vector)m_shareThisPageData[4];
					String rejectString = null;
					if(rejectList != null)
					{
						// Builds string 281, a space, then the element at index 2 of each rejected
						// entry, separated by commas. Two entries with "a" and "b" give string 281
						// followed by " a,b".
						rejectString = Str.t[281] + " ";
						Enumeration rejectEnum = rejectList.elements();

						bool first = true;
						while (rejectEnum.hasMoreElements())
						{
							if (!first)
							{
								rejectString += ",";
							}
							first = false;

							// Each rejected entry must be a String array with at least three
							// elements, or the cast or index fails.
							String[] reject = (String[])rejectEnum.nextElement();
							rejectString += reject[2];
						}
					}
					else
					{
						rejectString = Str.t[280];
					}

					DialogBox.Wait(this, rejectString, 64);

					break;
				case 4:
					setState(STATE_SEND_INVITATION_VIEW_ERROR, false, false);

					DialogBox.Wait(this, Str.t[280], 6);

					break;
				default:
					setState(STATE_SEND_INVITATION_VIEW_ERROR, false, false);

					DialogBox.Wait(this, Str.t[282], 64);

					break;
			}

			// Resetting the status and reject slots means a later response is not judged by this
			// one's leftovers.
			m_shareThisPageData[3] = null;
			m_shareThisPageData[4] = null;

			return true;
		}

		private void actionLoginNow(bool forceSignIn) {
			// Checks the user field first, then the password, showing feedback and returning on
			// the first blank one; both checks trim, but the values sent below are untrimmed.
			if (m_user.getText().Trim().Length <= 0) {
				DialogBox.Feedback(this, Str.t[295]);
				return;
			}

			if (m_pw.getText().Trim().Length <= 0) {
				DialogBox.Feedback(this, Str.t[294]);
				return;
			}

			m_loginCanceled = false;
			// When login is required, the user field is ignored and the name comes from
			// s_loginUserName, then the Yahoo ID, then the "rallalinId" app property.
			if (m_isLoginRequired) {
				if (s_loginUserName == null) {
					s_loginUserName = YahooManager.getYID();
				}

				if (s_loginUserName == null) {
					s_loginUserName = RallaLin.getRallaLinAppProperty("rallalinId");
				}
			} else {
				s_loginUserName = m_user.getText();
			}
			String passWord = m_pw.getText();

			// The login starts only when no one is logged in or forceSignIn is true; otherwise the
			// call just updates s_loginUserName and m_loginCanceled.
			if (!RallaLin.loggedIn() || forceSignIn) {
				smLock(1);
				Ticket ticket = Ticket.getUserTicket(3);
				m_manager.login(ticket, s_loginUserName, passWord, REG_USER);
				setLoadingTitle(ticket, Str.t[1281]);

				if (m_currentState != 1) {
					setState(1, false, 1, false);
				}

				// The in-progress dialog is pushed after the login request, and actionCancelLogin
				// later swaps it for the canceled variant.
				m_loginDialog = createLoginDialog(false);
				m_loginDialogHandle = RallaLin.s_rallalin.pushComponent(m_loginDialog, 1);
				RallaLin.s_rallalin.updateContent();
			}
		}

		private void actionOpenAbortFTU() {
			// Locks with 11 and enters state 7 with the same value, then shows dialog string 11
			// with flag 12.
			smLock(11);
			setState(7, false, 11,
					true);

			DialogBox.Show(this, Str.t[11], 12);
		}

		private void actionOpenTOSSetting(bool bShowRequestData) {
			LineEditControl.initCommands();
			setState(3, false, true);

			initBrowser();
			m_browserPanel.loadComponent("rallalin://YUser/TOS/Main3", false, false, Str.t[1197], bShowRequestData);
		}

		private void actionResetTrafficCounter() {
			// Zeroes the traffic counter and saves it right away, so the reset outlasts a restart;
			// m_resetByteCounter records that it happened.
			YHttp.s_totalByteCounter = 0;
			YHttp.saveTotalDataCounter();
			m_resetByteCounter = true;

			DialogBox.Feedback(this, Str.t[309]);
			RallaLin.s_rallalin.updateContent();
		}

		private void actionResetApplication() {
			m_loadingTitle = Str.t[ACTION_GENERAL_UNITS];
			smLock(3);

			if (isActivePanel()) {
				RallaLin.setStatusBarTitle(m_loadingTitle);
			}

			RallaLin.busy(true);
			RallaLin.s_rallalin.updateContent();
			// The reset runs on a "ResetApp" thread with run as its body; run takes the reset
			// branch when m_startupApplication is false and clears the busy flag set here in its
			// finally block.
			SupportClass.ThreadClass resetThread = new SupportClass.ThreadClass(
					new ThreadStart(this.run), "ResetApp");
			RallaLin.logThreadActivity(resetThread, true);
			resetThread.Start();
		}

		private Command[] assignLineEditCmds() {
			Command[] cmds;
			if(!PhoneConstants.BBMenuStyle)
			{
				// The second command id depends on the menu style; when the center-soft-key layout
				// is on, TICKET_VERIFY_MSISDN is added as a third command.
				cmds = PanelController.id2cmd(new int[]{65565,
					262157});
			}
			else
			{
				cmds = PanelController.id2cmd(new int[]{65565,
					262156});
			}
			// Add CSK Command
			if (PhoneConstants.Landscape_UseCSKSolution)
			{
				cmds = PanelController.addCmdToArr(cmds, PanelController.id2cmd(TICKET_VERIFY_MSISDN));
			}
			return cmds;
		}

		/** Assign commands to Layout based on which contacts are selected */
		private void assignCommands(Component owner, Command[] commands) {
			// Does nothing for a null owner. Command 16 is put first when either of the first two
			// selected-item counts is positive, and the given commands follow with null entries
			// dropped. Only Layout and LineEditControl owners get the result.
			if (owner != null) {
				int[] numOfItems = ContactsManager.getSingleton().getCountsOfSelectedItems();

				Vector cmds = new Vector();

				if (numOfItems != null && numOfItems.Length >= 2) {
					if (numOfItems[0] > 0 || numOfItems[1] > 0) {
						cmds.addElement(PanelController.id2cmd(16));
					}
				}

				if (commands != null) {
					for (int i = 0; i < commands.Length; i++) {
						if (commands[i] != null)
							cmds.addElement(commands[i]);
					}
				}

				commands = new Command[cmds.size()];
				cmds.CopyTo(commands);

				if (owner is Layout)
				{
					((Layout)owner).setCommands(commands);
				}
				else if (owner is LineEditControl)
				{
					((LineEditControl)owner).setCommandHandling(commands, this);
				}
			}
		}

		/// <summary>
		/// Exceptions in both branches are swallowed; the finally blocks still close the startup
		/// loading screen or clear busy and leave the application.
		/// </summary>
		public virtual void run() {
			if (m_startupApplication) {
				try {
					firstStartOfYahooPanel();
				} catch (System.Exception) {
				} finally {
					stopStartupLoadingScreen();
				}
			} else {
				try {
					// processResetApplication is tried a second time when the first call returns
					// false; the second result is ignored.
					if (!m_manager.processResetApplication()) {
						m_manager.processResetApplication();
					}
				} catch (System.Exception) {
				} finally {
					RallaLin.busy(false);
					RallaLin.leaveApplication();
				}
			}
			RallaLin.logThreadActivity(SupportClass.ThreadClass.Current(), false);
		}

		public override void selectionExceeds(Layout layout, bool bTop) {}

		public override void selectionChanged(Layout layout, Component item) {
			// The contact handling runs only with m_passion_center set and the panel in one of the
			// two contact views; the send-invitation view only invalidates commands.
			if (m_passion_center != null
					&& (m_currentState == EXT_STATE_CONTACT_VIEW || m_currentState == EXT_STATE_CONTACT_SEND_INVITATION_VIEW)) {
				if (item != null) {
					// Action id 253 and 251 get their own command sets, the latter taken from
					// assignLineEditCmds and applied to the filter edit control.
					switch (item.getActionId()) {
						case 253:
							if (!PhoneConstants.BBMenuStyle) {
								assignCommands(layout, PanelController.id2cmd(new int[]{Util.getCSKStringID() | COK, 13}));
							} else {
								assignCommands(layout, PanelController.id2cmd(new int[]{Util.getCSKStringID() | COK, 12}));
							}
							SkinManager.inst().invalidateCommands();
							break;
						case 251:
							assignCommands(m_editControl, assignLineEditCmds());
							SkinManager.inst().invalidateCommands();
							break;
					}
				}

				// Refreshes the tip text only when the edit control's focus differs from the value
				// stored on the previous call, which the next lines update.
				if (m_editControl != null && m_editControl.m_focused != m_filterControlIsFocused && m_mailTipControl != null) {
					m_mailTipControl.setText(getCurrentTipText(-1));
					layout.update();
				}

				if (m_editControl != null) {
					m_filterControlIsFocused = m_editControl.m_focused;
				}

				if (layout == null) {
					return;
				}

				if (item != null) {
					// A selected item gets command 66124, as its link command for FTIControl items
					// or as a layout command otherwise; unselected items fall back to the
					// center-soft-key command.
					if (ContactsManager.getSingleton().isItemSelected(item.getAttribute())) {
						if (item is FTIControl) {
							((FTIControl)item).setLinkCommand(PanelController.id2cmd(66124));
							assignCommands(layout, PanelController.id2cmd(new int[]{13}));
						} else {
							assignCommands(layout, PanelController.id2cmd(new int[]{66124, 13}));
						}
					} else if (item is FTIControl) {
						((FTIControl)item).setLinkCommand(null);
						assignCommands(layout, PanelController.id2cmd(new int[]{13}));
					} else {
						assignCommands(layout, PanelController.id2cmd(new int[]{Util.getCSKStringID() | COK, 13}));
					}
				} else {
					// With no item selected, selection moves to the last item of the layout.
					layout.selectLastItem();
				}
				return;
			}

			if (m_passion_center != null && m_currentState == STATE_SEND_INVITATION_VIEW) {
				SkinManager.inst().invalidateCommands();
			}
		}

		private Layout createLogin() {
			Layout loginLayout = new Layout();
			loginLayout.setLayoutListener(this);
			loginLayout.setCommandListener(this);

			Command[] commmands;
			// Three modes: first-time use adds a Cancel command for the edit fields and clears
			// m_isLoginRequired, a required login uses command 524305, and a normal login uses
			// command 13.
			if (s_isFTU)
			{
				if (m_cancelCommand == null) {
					m_cancelCommand = new CommandEx(Str.t[13],
							Command.OK, 0, 0);
				}
				loginLayout.setCommands(PanelController.id2cmd(new int[]{12}));

				commmands = PanelController.id2cmd(new int[]{12});
				commmands = PanelController.addCmdToArr(commmands, m_cancelCommand);

				// Clearing the flag here also affects the checks later in this method and in
				// actionLoginNow.
				m_isLoginRequired = false;
			}
			else if(m_isLoginRequired)
			{
				commmands = PanelController.id2cmd(new int[]{524305});
				loginLayout.setCommands(PanelController.id2cmd(new int[]{524305}));
			}
			else
			{
				loginLayout.setCommands(PanelController.id2cmd(new int[]{13}));
				commmands = PanelController.id2cmd(new int[]{13});
			}

			String rallalinId = YahooManager.getYID();
			// The stored ID falls back to the "rallalinId" app property and then to an empty
			// string, so rallalinId is never null below.
			if(rallalinId == null || rallalinId.Length == 0)
			{
				rallalinId = RallaLin.getRallaLinAppProperty("rallalinId");
			}
			if (rallalinId == null) {
				rallalinId = "";
			}

			if(!m_isLoginRequired)
				loginLayout.addBoldText(Str.t[1279]);

			// m_user is kept across calls and only gets new commands and text, while m_pw is
			// rebuilt but keeps any password already typed.
			if (m_user == null) {
				m_user = new LineEditControl(255,
						Str.t[1284],
						rallalinId,
						LineEditControl.INPUT_STANDARD | PanelController.STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT | 16);
				m_user.setCommandHandling(commmands, this);
			} else {
				m_user.setCommandHandling(commmands, this);
				m_user.setText(rallalinId);
			}

			// With a required login and a known ID, the ID is shown as text in place of the user
			// field and becomes s_loginUserName.
			if (m_isLoginRequired && rallalinId.Length > 0) {
					StringBuffer desc = new StringBuffer();
					desc.append(Str.t[1280]);
					desc.append("\n");
					desc.append(rallalinId);
					loginLayout.addBoldText(desc.ToString());
					s_loginUserName = rallalinId;
			}

			else {
				loginLayout.addChild(m_user);
			}

			String password = "";
			if (m_pw != null) {
				password = m_pw.getText();
			}
			m_pw = new LineEditControl(255,
					Str.t[1258],
					password,
					PanelController.STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT | LineEditControl.INPUT_SECRET | 16);

			m_pw.setCommandHandling(commmands, this);
			loginLayout.addChild(m_pw);

			FTIControl signOn = new FTIControl(Str.t[30],
					null, 0, -1, 1);
			signOn.setActionId(2);
			loginLayout.addChild(new SpacerControl(3));
			loginLayout.addChild(signOn);
			loginLayout.addChild(new SpacerControl(3));

			// The different-user link appears only for a required login reached from startup.
			if (m_isLoginRequired && s_comeFromeStartUp)
			{
				FTIControl loginDifferentUser = new FTIControl(Str.t[1278],
						null, 0, -1, 1);
				loginDifferentUser.setActionId(ACTION_LOGIN_DIFFERENT_USER);
				loginLayout.addChild(loginDifferentUser);
				loginLayout.addChild(new SpacerControl(3));
			}

			// The sign-up text and link appear only in normal mode, not in first-time use or a
			// required login.
			if (!m_isLoginRequired && !s_isFTU) {
				StringBuffer desc = new StringBuffer();
				desc.append(Str.t[1299]);
				desc.append("\n{F:0}");
				desc.append(Str.t[527]);
				loginLayout.addBoldText(desc.ToString());

				loginLayout.addChild(new SpacerControl(3));

				FTIControl signIn = new FTIControl(Str.t[1252],
						null, 0,
						-1, 1);
				signIn.setActionId(4);
				loginLayout.addChild(signIn);
				loginLayout.addChild(new SpacerControl(3));
			}

			return loginLayout;
		}

		private Layout createLoginDialog(bool canceled) {
			Layout loginDialogLayout = new Layout();

			loginDialogLayout.setCommandListener(this);
			loginDialogLayout.setLayoutListener(this);

			// The canceled variant gets no commands, so only the non-canceled progress dialog can
			// be left with command 13.
			if (!canceled) {
				loginDialogLayout.setCommands(PanelController.id2cmd(new int[]{13}));
			}

			loginDialogLayout.setStyle(1);

			FTIControl logingin = new FTIControl(Str.t[1281], null, 5, -1,
					PanelController.STATEFLAG_HIDE_ONESEARCH);

			FTIControl cancelmessage = new FTIControl(canceled ? Str.t[366]
					: Str.t[310], null, 4, -1,
					PanelController.STATEFLAG_HIDE_ONESEARCH);
			loginDialogLayout.addChild(logingin);
			loginDialogLayout.addChild(new SpacerControl());
			loginDialogLayout.addChild(cancelmessage);

			return loginDialogLayout;
		}

		private Layout createUpgradeSolicitationScreen() {
			Layout upgradeLayout = new Layout();

			upgradeLayout.setLayoutListener(this);
			upgradeLayout.setCommandListener(this);

			upgradeLayout.addBoldText(Str.t[287]);
			upgradeLayout.addText(Str.t[286]);

			upgradeLayout.addChild(new SpacerControl());

			// Each of the three choices has its own action id, and spacers separate them.
			FTIControl signin = new FTIControl(
					Str.t[1178],
					null, 0, -1, 257);
			signin.setActionId(ACTION_PROGRESSIV_SIGNIN);
			upgradeLayout.addChild(signin);

			upgradeLayout.addChild(new SpacerControl());

			FTIControl signup = new FTIControl(Str.t[1179],
					null, 0, -1, 257);
			signup.setActionId(ACTION_PROGRESSIV_SIGNUP);
			upgradeLayout.addChild(signup);

			upgradeLayout.addChild(new SpacerControl());

			FTIControl notnow = new FTIControl(Str.t[1177], null, 0, -1,
					257);
			notnow.setActionId(ACTION_PROGRESSIV_LATER);
			upgradeLayout.addChild(notnow);

			upgradeLayout.addChild(new SpacerControl());

			return upgradeLayout;
		}

		/** Check wether show upgrading dialog or not */
		private void checkForUpgradeSolicitation() {
			bool showSolicitation = false;

			if (YahooManager.isAccountVerified()) {
				if (YahooManager.s_upgradeAccountCounter == -1
						&& YahooManager.s_upgradeAccountStartCounter == -1) {
					// A start number of 0 gives a base of 0 instead of -1.
					YahooManager.s_upgradeAccountStartCounter = (RallaLin.s_rallalin.getStartNum() == 0) ? 0
							: RallaLin.s_rallalin.getStartNum() - 1;
					YahooManager.s_upgradeAccountCounter = 0;
					YahooManager.storeUpgradeAccountCounter();
				} else if (YahooManager.s_upgradeAccountCounter < 3
						&& RallaLin.s_rallalin.getStartNum() >= (YahooManager.s_upgradeAccountStartCounter + 5)) {
					showSolicitation = true;
				}
			}

			if (showSolicitation) {
				// Both counters are stored before the dialog appears, so a prompt counts even if
				// the app stops while it is open.
				smLock(1);
				YahooManager.s_upgradeAccountCounter++;
				YahooManager.s_upgradeAccountStartCounter = RallaLin.s_rallalin.getStartNum();
				YahooManager.storeUpgradeAccountCounter();
				setState(EXT_STATE_UPGRADE_SOLICITATION_DIALOG, false, false);
				DialogBox.Wait(this, Str.t[285],
							new Command[]{PanelController.id2cmd(65561), PanelController.id2cmd(262164)});
			}
		}

		private Layout createAbout() {
			Layout aboutLayout = new Layout();
			aboutLayout.setLayoutListener(this);
			aboutLayout.setCommandListener(this);

			aboutLayout.setCommands(PanelController.id2cmd(new int[]{12}));

			aboutLayout.addChild(new SpacerControl(3).setVisibility(false));
			// add logo image
			aboutLayout.addChild(new IconControl(new
					ImageHolder(SkinManager.skinImage("logo.png")),
					1));
			aboutLayout.addChild(new SpacerControl(3).setVisibility(false));

			String midlet_version_str = RallaLin.s_midlet_version.Substring(0, RallaLin.s_midlet_version.Length-2);
			String midlet_version_num_str = RallaLin.s_midlet_version.Substring(
					RallaLin.s_midlet_version.Length-2,
					RallaLin.s_midlet_version.Length-(RallaLin.s_midlet_version.Length-2));
			if(midlet_version_num_str.Equals("00")==false)
			{
				midlet_version_str = midlet_version_str + "-" + midlet_version_num_str;
			}

			// The text from stored object 42 is shown on the last line of the about text, or an
			// empty line when it is missing.
			String netmessages_version_str = (String)StorageManager.getProtectedObject_NE(42);
			if(netmessages_version_str == null)
			{
				netmessages_version_str = "";
			}

			StringBuffer aboutText = new StringBuffer();
			aboutText.append("{F:2}");
			aboutText.append(Str.t[1257]);
			aboutText.append("\n");
			aboutText.append("{F:0}");
			aboutText.append(Str.t[1249]);
			aboutText.append("\n");
			aboutText.append(Str.t[1250]);
			aboutText.append(" ");
			midlet_version_str = WinClientVersion.VERSION_STRING;
			aboutText.append(midlet_version_str);
			aboutText.append("\n");
			aboutText.append(RallaLin.s_platformString);
			aboutText.append("\n");
			aboutText.append(netmessages_version_str);

			aboutLayout.addText(aboutText.ToString());
			aboutLayout.addChild(new SpacerControl());

			// These links use string ids 1282 and 1253, the same titles that actionTermsPP and
			// actionGuidelines give their browser pages.
			FTIControl termsPp = new FTIControl(Str.t[1282], null, 0,
					-1, 1);
			termsPp.setActionId(ACTION_TERMS_PP);
			aboutLayout.addChild(termsPp);

			FTIControl section2 = new FTIControl(Str.t[1253], null,
					0, -1, 1);
			section2.setActionId(ACTION_GUIDELINES);
			aboutLayout.addChild(section2);

			aboutLayout.addChild(new SpacerControl().setVisibility(true));

			aboutLayout.addText(Str.t[292]);

			aboutLayout.addChild(new SpacerControl());

			// The device id and host are shown as plain text at the end of the about screen.
			aboutLayout.addText("id: " + YHttp.getImei());

			aboutLayout.addChild(new SpacerControl());

			aboutLayout.addText("host: " + YHttp.getRallaLinHost());

			return aboutLayout;
		}
	}
}
