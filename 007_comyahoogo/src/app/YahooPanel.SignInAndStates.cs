/*
 * Builds the Layout screens shown by this panel and picks one per state: getStateContent switches
 * on m_currentState, calls the matching create method, and stores the result in m_passion_center.
 * enteringState runs per-state side effects such as login, contact setup and state pops. The
 * startup loading screen depends on the shared m_startupApplication flag. Several login and age
 * states show that screen instead of their own while the flag is set. Screen creation and
 * start/stop of that flag lock on this, and the date helpers lock on typeof(Util) around calendar
 * use.
 */
using System;
using System.Threading;
using javaNet.util;
using javaNet.lang;

namespace com.yahoo.go.app 
{
	using AdComponent = com.yahoo.go.rentador.AdComponent;
	using IKeyListener = com.yahoo.go.skinui.IKeyListener;
	using SpacerControl = com.yahoo.go.skinui.SpacerControl;
	using FTIControl = com.yahoo.go.skinui.FTIControl;
	using ILineEditControlObserver = com.yahoo.go.skinui.ILineEditControlObserver;
	using ButtonControl = com.yahoo.go.skinui.ButtonControl;
	using LineEditControl = com.yahoo.go.skinui.LineEditControl;
	using SkinManager = com.yahoo.go.skinui.SkinManager;
	using SkinMenuBar = com.yahoo.go.skinui.SkinMenuBar;
	using Fonts = com.yahoo.go.skinui.Fonts;
	using CommandEx = com.yahoo.go.skinui.CommandEx;
	using Component = com.yahoo.go.skinui.Component;
	using DropDownControl2 = com.yahoo.go.skinui.DropDownControl2;
	using ResolutionSkinData = com.yahoo.go.skinui.ResolutionSkinData;
	using Layout = com.yahoo.go.skinui.Layout;
	using ILayoutListener = com.yahoo.go.skinui.ILayoutListener;
	using Command = javax.microedition.lcdui.Command;
	using Vector = javaNet.util.Vector;
	using Str = com.yahoo.go.skinui.Str;
	using Date = javaNet.util.Date;
	using Calendar = javaNet.util.Calendar;
	using Util = com.yahoo.go.util.Util;
	using PhoneConstants = com.yahoo.go.util.PhoneConstants;
	using DataTracking = com.yahoo.go.util.DataTracking;
	using RallaLinWeakReference = com.yahoo.go.util.RallaLinWeakReference;
	using AbstractManager = com.yahoo.go.app.protocol.AbstractManager;

	public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, ITicketListener, IKeyListener, IThreadRunnable
	{

        private static string REG_USER = null;

		/// <summary>
		/// Each question row gets its own action id so the layout listener (this) can tell which
		/// answer was chosen; the help text is added only when it is non-null, and the screen
		/// offers the single command id 13.
		/// </summary>
		private Layout createLogInQuestionScreen(string headline, string question1, string question2, string question3, string help)
		{
			Layout screen = new Layout();
			screen.setLayoutListener(this);
			screen.setCommandListener(this);
			screen.addBoldText(headline);
			screen.addChild(new SpacerControl().setVisibility(false));
			screen.addChild(new SpacerControl());

			// Question 1
			FTIControl question1Control = new FTIControl(question1, null, 0, -1, 1);
			question1Control.setActionId(ACTION_LOGIN_ANSWER_1);
			screen.addChild(question1Control);
			screen.addChild(new SpacerControl());

			// Question 2
			FTIControl question2Control = new FTIControl(question2, null, 0, -1, 1);
			question2Control.setActionId(ACTION_LOGIN_ANSWER_2);
			screen.addChild(question2Control);
			screen.addChild(new SpacerControl());

			// Question 3
			FTIControl question3Control = new FTIControl(question3, null, 0, -1, 1);
			question3Control.setActionId(ACTION_LOGIN_ANSWER_3);
			screen.addChild(question3Control);
			screen.addChild(new SpacerControl());

			// Help if any
			if (help != null)
			{
				screen.addText(help);
			}

			screen.setCommands(new Command[] { id2cmd(13) });
			screen.update();
			return screen;
		}

		private static int ANIM_ID_AD = 5000;
		
		/// <summary>
		/// Only a command listener is set here, not a layout listener, so this screen reacts only
		/// to its two commands in CSK command mode.
		/// </summary>
		private Layout createLogInterstitial()
		{
			Layout screen = new Layout();
			screen.setCommandListener(this);
			screen.addChild(new SpacerControl().setVisibility(false));
			screen.setCommands(new Command[] { id2cmd(66140), id2cmd(12) });
			screen.enableCSKCommandMode(true);
			FTIControl logInterstitial = new FTIControl(Str.t[216], null, 0, -1, 0);
			screen.addChild(logInterstitial);
			screen.update();
			return screen;
		}

		private static string s_loginUserName = null;
		public override string getCarouselImageName() {
			return "yicon://misc/ybang";
		}

		/// <summary>
		/// The layout depends on whether the CSK label is hidden: if so, an actionable sign-in row
		/// and a layout listener are added; otherwise the commands are reached through CSK command
		/// mode.
		/// </summary>
		public virtual Layout createAgeError()
		{
			Layout layout = new Layout();
			layout.addText(Str.t[214]);
			layout.addChild(new SpacerControl().setVisibility(false));
			layout.addText(Str.t[215]);
			if (SkinMenuBar.isCSKLabelHidden())
			{
				layout.addChild(new SpacerControl().setVisibility(false).setHeight(2));
				layout.addChild(new SpacerControl());
				FTIControl ageControl = new FTIControl(Str.t[604], null, 2, Fonts.getSkinColor(2), 1);
				// On BlackBerry-style menus the row also carries a back command, since it would
				// otherwise offer none.
				if (PhoneConstants.BBMenuStyle) ageControl.setCommands(id2cmd(new int[] { CID_BACK }));
				ageControl.setActionId(ACTION_SIGN_IN_AFTER_AGE_ERROR);
				layout.addChild(ageControl);
				layout.addChild(new SpacerControl());
				layout.setLayoutListener(this);
			}
			else
			{
				layout.enableCSKCommandMode(true);
			}
			
			layout.setCommands(new Command[] { id2cmd(66140) });
			layout.setCommandListener(this);
			return layout;
		}


		/// <summary>
		/// The edit control is kept in m_ProgressivRegEditControl because
		/// createProgressiveRegResult later reads its text, so this screen must be built before the
		/// result screen.
		/// </summary>
		public virtual Layout createProgressiveReg()
		{
			Layout layout = new Layout();
			layout.enableCSKCommandMode(true);
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.addBoldText(Str.t[1176]);
			layout.addChild(new SpacerControl().setVisibility(false));
			layout.addChild(new SpacerControl());
			layout.addChild(new SpacerControl().setVisibility(false));
			layout.addText(Str.t[261]);
			layout.addChild(new SpacerControl().setVisibility(false));
			layout.addBoldText(Str.t[1175]);
			m_ProgressivRegEditControl = new LineEditControl(40, (string)null, "", LineEditControl.INPUT_NUMBERS);
			m_ProgressivRegEditControl.setObserver(this);
			
			Command[] commands = { id2cmd(66133), id2cmd(262157) };
			layout.setCommands(commands);
			// The same command array is given to the edit control so the commands still work while
			// the field has focus.
			m_ProgressivRegEditControl.setCommandHandling(commands, this);

			layout.addChild(m_ProgressivRegEditControl);
			layout.addChild(new SpacerControl().setVisibility(false));
			// Focus starts in the number field so the user can type at once.
			layout.selectItem(m_ProgressivRegEditControl);
            return layout;
		}

		public virtual Layout createProgressiveRegResult()
		{
			Layout layout = new Layout();
			layout.enableCSKCommandMode(true);
			layout.setCommandListener(this);
			// The text entered on the registration screen is inserted as the first parameter of
			// the headline format.
			layout.addBoldText(Util.buildString(Str.t[263], new object[] { m_ProgressivRegEditControl.getText() }));
			layout.addChild(new SpacerControl().setVisibility(false));
			layout.addText(Str.t[262]);
			layout.setCommands(new Command[] { id2cmd(65552) });
            return layout;
		}

		/// <summary>
		/// The three choices are told apart by their action ids, which reach this through the
		/// layout listener.
		/// </summary>
		public virtual Layout createProgressiveSignIn()
		{
			Layout layout = new Layout();
			layout.enableCSKCommandMode(true);
			layout.setCommandListener(this);
			layout.setLayoutListener(this);
			layout.addBoldText(Str.t[1180]);
			layout.addText(Str.t[264]);
			FTIControl signIn = new FTIControl(Str.t[1178], null, 2, -1, 1);
			signIn.setActionId(ACTION_PROGRESSIV_SIGNIN);
			layout.addChild(new SpacerControl());
			layout.addChild(signIn);
			layout.addChild(new SpacerControl());
			FTIControl signUp = new FTIControl(Str.t[1179], null, 2, -1, 1);
			signUp.setActionId(ACTION_PROGRESSIV_SIGNUP);
			layout.addChild(signUp);
			layout.addChild(new SpacerControl());
			FTIControl later = new FTIControl(Str.t[1177], null, 2, -1, 1);
			later.setActionId(ACTION_PROGRESSIV_LATER);
			layout.addChild(later);
			layout.addChild(new SpacerControl());
			return layout;
		}

        /// <summary>
        /// Runs under the same lock as start/stop so that m_buttonControl and its animation
        /// registration under id 12345 are not replaced while the other methods run.
        /// </summary>
        Layout createStartupLoadingScreen()
        {
			Layout layout;
            Monitor.Enter(this);
            try
            {
                layout = new Layout();

                layout.enableScrolling(false);
                
                SpacerControl sp = new SpacerControl().setVisibility(false);
                sp.setGrowY(-1, 2);
                layout.addChild(sp);

                // Any previous button is unregistered before it is replaced; otherwise its
                // animation would stay registered under 12345.
                if (m_buttonControl != null)
                {
                    SkinManager.inst().unregisterAnimation(12345, m_buttonControl);
                }

                m_buttonControl = new ButtonControl(Str.t[632], 1568, 2, Fonts.getSkinColor(2));
                layout.addChild(m_buttonControl);

                sp = new SpacerControl(3).setVisibility(false);
                layout.addChild(sp);
                layout.addText(Str.t[1257]);

                // Invisible growing spacers take up the spare height around the button and text.
                sp = new SpacerControl().setVisibility(false);
                sp.setGrowY(-1, 2);
                layout.addChild(sp);

                sp = new SpacerControl().setVisibility(false);
                sp.setGrowY(-1, 2);
                layout.addChild(sp);

                // The loading flag is set and the button animation registered with a 1000 ms
                // interval only after the layout is fully built.
                RallaLin.setLoadingScreenRunning(true);
                SkinManager.inst().registerAnimation(12345, m_buttonControl, 1000L);
            }
            finally
            {
                Monitor.Exit(this);
            }
            return layout;
        }

		/// <summary>
		/// Only the first call while the flag is false sets it and asks RallaLin to update content;
		/// repeated calls do nothing until stopStartupLoadingScreen clears the flag.
		/// </summary>
		public virtual void startStartupLoadingScreen()
		{
            Monitor.Enter(this);
            try
            {
                if (!m_startupApplication)
                {
                    m_startupApplication = true;
                    RallaLin.s_rallalin.updateContent();
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
		}

		/// <summary>
		/// Clears both startup flags, unregisters and drops the button so the next
		/// createStartupLoadingScreen starts fresh, and stops any current loading animation.
		/// </summary>
		public virtual void stopStartupLoadingScreen()
		{
            Monitor.Enter(this);
            try
            {
                m_startupApplication = false;
                RallaLin.setLoadingScreenRunning(false);
                if (m_buttonControl != null)
                {
                    SkinManager.inst().unregisterAnimation(12345, m_buttonControl);
                    m_buttonControl = null;
                }
                if (currentLoadingScreen != null)
                    stopLoadingScreenAnim(currentLoadingScreen, this);
            }
            finally
            {
                Monitor.Exit(this);
            }
		}

		/// <summary>
		/// The USI is taken from the state data and the ad binary is requested between startPage
		/// and endPage on the ad manager. If a binary comes back, a full-screen ad player is shown;
		/// otherwise centered loading text with a skip command is shown.
		/// </summary>
		private Layout createAdAnimScreen()
		{
			Layout layout;
            Monitor.Enter(this);
            try
            {
                layout = new Layout();
                object[] usi = (object[])smGetStateData();
                AbstractManager.startPage(AdManager.getInstance());
                byte[] animBin = AdManager.getInstance().getAdAnimBinary(Ticket.getUserTicket(m_currentState, this), usi);
                AbstractManager.endPage();
                if (animBin != null)
                {
                    m_adPlayer = new AdComponent(animBin, this);
                    layout.addChild(m_adPlayer);
                    // The ad player is animated at its own frame rate under ANIM_ID_AD, keys go to
                    // this, and the command bar, status and margins are removed so the ad fills
                    // the display width.
                    SkinManager.inst().registerAnimation(ANIM_ID_AD, m_adPlayer, AdComponent.FRAME_RATE);
                    SkinManager.inst().setKeyListener(this);
                    SkinManager.inst().setCommandBar(null);
                    SkinManager.inst().setStatus(null);
                    SkinManager.inst().setStatusBarConstraints(0, ResolutionSkinData.Display_Width);
                    SkinManager.inst().adjustDimensions(true, true, true, true);
                    layout.setMargin(0);
                    layout.setSpacing(0);
                }
                else
                {
                    SpacerControl spacer = new SpacerControl(2).setVisibility(false);
                    spacer.setGrowY(-1, 2);
                    layout.addChild(spacer);
                    FTIControl text = new FTIControl(AdManager.getInstance().getAnimLoadingText(usi), null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
                    text.setHorizontalAlignment(3);
                    layout.addChild(text);
                    spacer = new SpacerControl(2).setVisibility(false);
                    spacer.setGrowY(-1, 2);
                    layout.addChild(spacer);
                    layout.setCommandListener(this);
                    // Only the fallback text screen gets a command listener and the skip command;
                    // the ad branch relies on the key listener instead.
                    Command skipAnimCommand = new CommandEx(Str.t[596], 4, 0, 2);
                    layout.setCommands(new Command[] { skipAnimCommand });
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
			return layout;
        }

		/// <summary>
		/// Returns three millisecond timestamps in descending order: midnight today, midnight seven
		/// days earlier, and midnight on the same date one year earlier. For example, at 15:00 on
		/// 10 March they are 10 March 00:00, 3 March 00:00 and 10 March 00:00 of the previous year.
		/// </summary>
		private static long[] getTimeThresholds()
		{
			long[] timeThresholds;
            Monitor.Enter(typeof(Util));
            try
            {
                Calendar calendar = Util.getCalendar(null);
                calendar.set(Calendar.MILLISECOND, 0);
                calendar.set(Calendar.SECOND, 0);
                calendar.set(Calendar.MINUTE, 0);
                calendar.set(Calendar.HOUR_OF_DAY, 0);
                long timestampCurrentDay = calendar.getTime().getTime();
                // 7*24*60*60*1000 is 604,800,000, which is computed in int and fits before being
                // widened to long.
                long timestampCurrentWeek = timestampCurrentDay - (7 * 24 * 60 * 60 * 1000);
                calendar.set(Calendar.YEAR, calendar.get(Calendar.YEAR) - 1);
                long timestampCurrentYear = calendar.getTime().getTime();
                timeThresholds = new long[] { timestampCurrentDay, timestampCurrentWeek, timestampCurrentYear };
            }
            finally
            {
                Monitor.Exit(typeof(Util));
            }
            return timeThresholds;
		}

		/// <summary>
		/// Expects the array from getTimeThresholds. Today gives a time; the last seven days give a
		/// short weekday; the last year gives day and month; anything older gives the year. With
		/// the thresholds above, 5 March gives a weekday name and 1 January gives "1" plus the
		/// month name.
		/// </summary>
		private static string getDateString(long timestamp, long[] timeThresholds)
		{
			string dateString = null;
            Monitor.Enter(typeof(Util));
            try
            {
                Calendar dateF = Util.getCalendar(new Date(timestamp));
                // The comparisons are strict, so a timestamp exactly at midnight today falls into
                // the weekday branch.
                if (timestamp > timeThresholds[0])
                {
                    dateString = Util.getTimeString(dateF, false);
                }
                else if (timestamp > timeThresholds[1])
                {
                    dateString = Util.getShortWeekdayString(javaNet.lang.Integer.ToString(dateF.get(Calendar.DAY_OF_WEEK)));
                }
                else if (timestamp > timeThresholds[2])
                {
                    string format = "%1 %2";
                    object[] parameters = {
				javaNet.lang.Integer.ToString(dateF.get(Calendar.DAY_OF_MONTH)),
				Util.getMonthString(dateF.get(Calendar.MONTH))};
                    dateString = Util.buildString(format, parameters);
                }
                else
                {
                    dateString = javaNet.lang.Integer.ToString(dateF.get(Calendar.YEAR));
                }
            }
            finally
            {
                Monitor.Exit(typeof(Util));
            }
            return dateString;
		}

		/// <summary>
		/// The profile is opened by pushing the rallalin-frontpage state with an x_reference cookie
		/// pair of the form "profile;view;yid=&lt;yid&gt;" in the first USI slot.
		/// </summary>
		public static void actionGotoProfile(string yid)
		{
            string x_reference = Util.buildString("profile;view;yid=%1", new object[] { yid });
            Vector cookies = new Vector();
            cookies.addElement(new string[] { "x_reference", x_reference });
			object[] usi = {cookies, null, Str.t[66], null};
			smPushState(smCreateUSI("rallalin-frontpage", 4, 0), -1, usi);
		}

		/// <summary>
		/// The bookmark is taken before the update so the previous position can be restored
		/// afterwards; it is restored and redrawn only when the center component has focus.
		/// </summary>
		private void updateContentKeepSelection()
		{
			if (!isActivePanel())
				return;
			object[] bookmark = m_passion_center.getBookmarkFromState();
			RallaLin.s_rallalin.updateContent();
			if (m_passion_center.m_focused)
			{
				m_passion_center.gotoBookmark(bookmark);
				RallaLin.s_rallalin.redrawModifiedContent();
			}
		}

		/// <summary>
		/// s_isFTU is set on entering the first-run country state 112 and, together with
		/// s_comeFromeStartUp, decides whether states 1 and 221 show the startup loading screen.
		/// </summary>
		public static bool s_isFTU = false;
		public static bool s_comeFromeStartUp = false;
		private static bool s_stopStartup = false;

		/// <summary>
		/// Holds the detail code passed as Integer data when entering the config error state 143.
		/// </summary>
		public static int s_configErrorDetail = 0;

		/// <summary>
		/// Only the country chooser and state 4 are rebuilt on a resolution change, and an open
		/// drop-down is collapsed first so it is not left expanded across the rebuild.
		/// </summary>
		public override void switchResolution() {
			if (isActivePanel())
			{
				if (m_currentState == EXT_STATE_CHOOSE_COUNTRY || m_currentState == 4)
				{
					Component item = m_passion_center.getSelectedItem();
					if (item != null && item is DropDownControl2)
						((DropDownControl2)item).collapseDropDown();
					RallaLin.s_rallalin.updateContent();
				}
			}
		}

		/// <summary>
		/// Any running loading animation is stopped first. The new screen for m_currentState then
		/// replaces m_passion_center, except state 111, which returns the existing one. State 3
		/// without startup leaves panel null, and null is stored and returned.
		/// </summary>
		public override Component getStateContent(object[] usi, object data)
		{
			stopLoadingScreenAnim(currentLoadingScreen, this);
			Layout panel = null;
			switch (m_currentState)
			{
				case 1: /* fall-through */
				case 221:
				{
					// State 221 shows the startup screen whenever startup runs; state 1 does so
					// only on a first run that came from startup. Otherwise both show the login
					// screen.
					if (m_currentState == 221 && m_startupApplication)
						panel = createStartupLoadingScreen();
					else if (s_isFTU && m_startupApplication && RallaLin.s_startedFirstTime && s_comeFromeStartUp)
						panel = createStartupLoadingScreen();
					else
						panel = createLogin();
					break;
				}
				case 142:                              panel = createCustomizeSelection(); break;
				case 160:
				{
					// The contact search starts empty, and the selection comes from data. The
					// saved bookmark is applied once and then cleared so a later visit starts at
					// the top.
					m_contactSearchString = "";
					ContactsManager.getSingleton().setSelectedItemList((Vector)data);
					ContactsManager.getSingleton().setPhoneNumberMode(false);
					ContactsManager.getSingleton().setTicketListener(this);
					m_enableMultiselection = false;
					m_useFlickrContacts = true;
					m_showPhoneNumbers = false;
					panel = createFindContact();
					panel.setBookmark(m_savedBookmark);
					m_savedBookmark = null;
					break;
				}
				case 181:
				{
					ContactsManager.getSingleton().setTicketListener(this);
					m_enableMultiselection = true;
					m_useFlickrContacts = false;
					m_showPhoneNumbers = true;
					panel = createFindContact();
					break;
				}
				case 110:
				{
					m_enableMultiselection = true;
					m_useFlickrContacts = false;
					m_showPhoneNumbers = false;
					panel = createFindContact();
					break;
				}
				case 111:
				{
					panel = m_passion_center;
					break;
				}
				
				case 112:
				{
					DataTracking.newWidget(DataTracking.getInternalWidgetId(4));
					s_isFTU = true;

					// With exactly one locale in the JAD, the chooser is skipped: the country is
					// set, its settings download starts, and the config screen is shown. A null
					// list or any other count shows the chooser.
					Vector staticIntlLocaleList = Util.loadIntlListFromJAD();
					if (staticIntlLocaleList == null || staticIntlLocaleList.size() != 1)
					{
						m_countryListIsShown = true;
						panel = createChooseCountry();
						WMUtils.SpellModeOn();
					}
					else
					{
						m_countryListIsShown = false;
						RallaLin.setCountry((string)staticIntlLocaleList.elementAt(0));
						m_canceledCountrySettings = false;
						actionDownloadCountrySetting(false);
						panel = createConfigScreen(Str.t[10]);
					}
					break;
				}

				case 4:
				{
					panel = createConfigScreen(Str.t[10]);
					break;
				}
				
				/** Edit settings. */
				case 180:
				{
					panel = createGeneralSettings();
					break;
				}

				case 192:
				{
					panel = createOnlineConnectionSettings();
					break;
				}

				case 190:
				{
					panel = createUnitsSettings();
					break;
				}
				case 222:
				{
					panel = createStopLocSettings();
					break;
				}
				case 30:
				{
					panel = createLocalAndMapsStartPage();
					break;
				}
				case 31:
				{
					panel = createLocalAndMapsOnOff();
					break;
				}
				case 191:
				{
					panel = createNightTimeSettings();
					break;
				}
				case 140:
				{
					panel = createScreenHelp();
					break;
				}
				
				case 42:                               panel = createAbout(); break;
				case 130:                              panel = createUpdateScreen(); break;
				
				case 143:
				{
					smLock(5);
					if (data is javaNet.lang.Integer)
						s_configErrorDetail = ((javaNet.lang.Integer)data).intValue();

					panel = createConfigErrorScreen();
					break;
				}
				
				case 144:
				{
					smLock(5);
					m_isConfigSuccessful = false;
					// A fresh config fetch is started; m_isConfigSuccessful is reset first, and
					// only a weak reference to the ticket is kept.
					Ticket t = AppCfgMgr.fetchPanelConfigAndCommonStrings(6, this);
					m_configUpdateTicket = new RallaLinWeakReference(t);
					setLoadingTitle(t, Str.t[ACTION_GENERAL_UNITS]);
					panel = createConfigScreen(Str.t[32]);
					break;
				}

				case 146:
				{
					panel = createNetworkInfo();
					break;
				}
				
				case 151:
				{
					panel = createNoHttpScreen();
					break;
				}

				// The loading screen's commands are removed, so this state offers none.
				case 2: panel = createLoadingScreen(null, Str.t[308], Str.t[307]); panel.setCommands(null); break;
				
				case 182:
				{
					panel = createSendIvitationSMS();
					break;
				}

				// States 204, 200, 201 and 203 each show the startup loading screen while startup
				// runs and their own screen otherwise.
				case 204:
				{
					if (m_startupApplication) {
                        panel = createStartupLoadingScreen();
					}
					else {
						panel = createAgeError();
					}
					break;
				}
				case 200:
				{
					if (m_startupApplication) {
						panel = createStartupLoadingScreen();
					}
					else {
						panel = createLogInRestoreQuestionScreen();
					}
					break;
				}
				case 201:
				{
					if (m_startupApplication) {
						panel = createStartupLoadingScreen();
					}
					else {
						panel = createLogInOwnIDQuestionScreen();
					}
					break;
				}
				case 203:
				{
					if (m_startupApplication) {
						panel = createStartupLoadingScreen();
					}
					else {
						panel = createLogInterstitial();
					}
					break;
				}

				case 3:
				{
					if (!m_startupApplication) break;
                    panel = createStartupLoadingScreen();
					break;
				}

				case 202:
				{
					panel = createProgressiveReg();
					break;
				}

				case 205:
				{
					panel = createProgressiveRegResult();
					break;
				}
				case 206:
				{
					panel = createProgressiveSignIn();
					break;
				}

				case 210:
				{
					panel = createUpgradeSolicitationScreen();
					break;
				}

				case 240:
				{
					panel = createStartPanelSettings();
					break;
				}

				case 250:
				{
					panel = createAdAnimScreen();
					break;
				}
				
				/** Don't know this state? App error! */
				default: 
				{
					// Any unhandled state shows an error screen; its single command is 13 once the
					// app is fully started and 17 before that.
					panel = new Layout();
					panel.setActionId(ACTION_INTERNAL_ERROR);
					panel.addChild(new FTIControl("Unknown error", null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
					panel.addChild(new SpacerControl(5));
					panel.addChild(new FTIControl(Util.buildString(Str.t[296], new object[] { "(SH)" }), null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
					panel.setCommandListener(this);
					if (RallaLin.s_fullyStarted) panel.setCommands(new Command[] { id2cmd(13) });
					else panel.setCommands(new Command[] { id2cmd(17) });
					break;
				}
			}
            m_passion_center = panel;
			return m_passion_center;
		}

		private Layout createStopLocSettings()
		{
			Layout panel = new Layout();
			panel.setLayoutListener(this);
			panel.setCommandListener(this);

			Command[] commands = id2cmd(new int[] { 26, 13 });
			panel.setCommands(commands);
			panel.addText(Str.t[1449]);
			panel.addChild(new SpacerControl(10).setVisibility(false));
			ButtonControl stop_location_lib = new ButtonControl(Str.t[25], 4);
			stop_location_lib.setActionId(ACTION_STOP_LOC_YES);
			// Yes shows checked while no widget keeps a location flag (2, 4: what Save clears),
			// so exactly one of the two buttons shows as checked.
			bool stopped = true;
			// stopped stays true only if no descriptor has flag 6 set, and with no widgets at all
			// it stays true.
			foreach (WidgetDescriptor descriptor in WidgetManager.getInstance().getAllWidgetDescriptors())
			{
				stopped &= !descriptor.getFlag(6);
			}
			stop_location_lib.setCheck(stopped);
			// Each button carries commands 26 and 13 plus the CSK string id with COK OR'd in.
			commands = id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 });
			stop_location_lib.setCommands(commands);
			panel.addChild(stop_location_lib);
			stop_location_lib = new ButtonControl(Str.t[20], 4);
			stop_location_lib.setActionId(ACTION_STOP_LOC_NO);
			stop_location_lib.setCheck(!stopped);
			commands = id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 });
			stop_location_lib.setCommands(commands);
			panel.addChild(stop_location_lib);
			return panel;
		}

		/// <summary>
		/// The first switch runs side effects for m_currentState; the second switches on the state
		/// id read from currentUsi, which may differ.
		/// </summary>
		public override void enteringState(object[] currentUsi, object data, object[] previousUsi, int returnValue, object returnData, int stateAction, int flags, bool visible)
		{
			switch (m_currentState)
			{
				
				case 220:
				{
					// The login-required flag is taken from data only when it is a Boolean;
					// automatic restore is enabled only when the app did not come from startup.
					if (data is javaNet.lang.Boolean) m_isLoginRequired = ((javaNet.lang.Boolean)data).booleanValue();
					if (!s_comeFromeStartUp) m_restoreAutomaticly = true;
					smLock(1);
					actionLogin();
					break;
				}

				case 208:
				{
					startOnlineHelp(STATE_ONLINE_HELP, data);
					break;
				}

				case 180:
				{
					if (returnData != null)
					{
						SearchManager2.setMyCity((object[])returnData);
						DialogBox.Feedback(this, Str.t[309]);
					}
					break;
				}
				case 202:
				{
					m_restoreAutomaticly = true;
                    // Once the account is verified, the registration state is popped and the
                    // sign-in state is set; otherwise the state is left unchanged.
                    if (!YahooManager.isAccountVerified()) break;
                    smPopState(null, 0);
					setState(STATE_PROGRESSIVE_REGISTRATION_SIGNIN, false, 1, false);
					break;
				}
				case 142:
				{
					// The originating panel type picks the settings entry. The checks run in order
					// and later matches overwrite earlier ones, and the mail entry applies only
					// when mail is not hidden on stop or is still running.
					if (!(data is PanelController)) break;
					m_settingsSelection = -1;

					if (!PhoneConstants.MAIL_ON_STOP_HIDE || !RallaLin.s_rallalin.isMailServiceStopped())
					{
						if (data is MailPanel)
						{
							m_settingsSelection = 8;
						}
					}
					if (data is SearchPanel2) {
						m_settingsSelection = 11;
					}
					if (data is FlickrPanel)
					{
						m_settingsSelection = ACTION_FLICKR_SETTINGS;
					}
					break;
				}

				case 2:
				{
					actionResetApplication();
					break;
				}

				case 181:
				{
					m_contactSearchString = "";
					m_editControl = null;
					ContactsManager.getSingleton().setPhoneNumberMode(true);
					m_shareThisPageData = (object[])data;
					break;
				}


				case 110:
				{
					m_contactSearchString = "";
					m_editControl = null;
					// The selected list is replaced from data only when stateAction is 0, so other
					// entries keep the current selection.
					if (stateAction == 0)
					{
						ContactsManager.getSingleton().setSelectedItemList((Vector)data);
					}
					ContactsManager.getSingleton().setPhoneNumberMode(false);
					break;
				}
				case 207:
				{
					// data, when a Boolean, says whether the Yahoo ID request is made in feedback
					// mode; the state is popped before the request is made.
					bool _isFeedback = false;
					if (data is javaNet.lang.Boolean)
						_isFeedback = ((javaNet.lang.Boolean)data).booleanValue();
					smPopState(null, 0);
					actionGetYahooID(40, true, _isFeedback);
					RallaLin.s_rallalin.updateContent();
					break;
				}
				default:
					break;
			}
			int state = PanelController.smGetUSIStateId(currentUsi);
			switch (state)
			{
				
				case 249:
				{
					string permission = (string)data;
					break;
				}
                case 250:
                {
					// Entering state 250 drops the contacts singleton.
					ContactsManager.removeSingleton();
                    break;
                }
                default:
                {
                    break;
                }
			}
			return;
		}

		public override void leavingState(object[] currentUsi, object data, int stateAction, int flags)
		{
		}

		/// <summary>
		/// Always reports that nothing was restored.
		/// </summary>
		public override bool restoreState(object[] usi, object data, bool noUpdate)
		{
			return false;
		}
		
		public override string getWidgetId() {
			return WIDGET_ID;
		}
	}
}
