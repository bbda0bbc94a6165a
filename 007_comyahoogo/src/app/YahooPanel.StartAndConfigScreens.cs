/*
 * Builds the skin-UI screens for choosing the start panel, the connection period and the
 * local-and-maps switch, the no-HTTP and config-error messages, the config download progress
 * screen, the settings menu and the contact list, and reacts to edits in the contact filter field.
 * Each create method makes a new Layout, registers this panel as layout and command listener, adds
 * text and controls, and attaches commands built by id2cmd. Checkmarks and subtitles are read from
 * the current settings in RallaLin and the managers. The config screen and executeTimer form a
 * loop: while m_currentState is 4 and peekComponent() is null, a five-second one-time timer
 * advances m_configDownloadAnimationStep and requests a content update. LEC_stringChanged removes
 * the contact rows below the selected row of m_passion_center and rebuilds them through
 * addContactsToLayout, which adds the tip from getCurrentTipText ahead of the rows.
 */
namespace com.yahoo.go.app
{
	using ILayoutListener = com.yahoo.go.skinui.ILayoutListener;
	using IKeyListener = com.yahoo.go.skinui.IKeyListener;
	using ILineEditControlObserver = com.yahoo.go.skinui.ILineEditControlObserver;
	using com.yahoo.go.util;

	using Command = javax.microedition.lcdui.Command;
	using Displayable = javax.microedition.lcdui.Displayable;
	using Vector = javaNet.util.Vector;
	using StringBuffer = javaNet.lang.StringBuffer;
	using Integer = javaNet.lang.Integer;

	using javax.microedition.lcdui;
	using com.yahoo.go.skinui;

	public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, ITicketListener, IKeyListener, IThreadRunnable
	{
		/// <summary>
		/// Each choice is a style-4 button that carries its panel ID in m_UserData and gets a
		/// consecutive action ID starting at ACTION_GENERAL_STARTPANEL_STARTID. The button whose ID
		/// matches m_activatedPanelID is checked. As a side effect, m_activatedPanelID is set to
		/// the saved value or to the fallback.
		/// </summary>
		private Layout createStartPanelSettings()
		{
			Layout saLayout = new Layout();
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);
			saLayout.setCommands(id2cmd(new int[] { 26, 13 }));
			saLayout.addText(Str.t[524]);
			// Element 0 of the saved information holds the stored panel ID; if it is null, "luw"
			// is used.
			object[] startPanelSettings = RallaLin.getSavedStartPanelInformation();
			int iStartPanelActionIDCounter = ACTION_GENERAL_STARTPANEL_STARTID;
			if (startPanelSettings[0] != null)
			{
				m_activatedPanelID = (string)startPanelSettings[0];
			}
			else
			{
				m_activatedPanelID = "luw";
			}

			WidgetManager widgetManager = WidgetManager.getInstance();
			// A saved ID with no widget descriptor, for example one whose widget is gone, is
			// replaced by "luw", so a button matching the ID still exists.
			if ((!((object)m_activatedPanelID == (object)"luw")) && (widgetManager.getWidgetDescriptor(m_activatedPanelID) == null))
			{
				m_activatedPanelID = "luw";
			}

			ButtonControl bc = null;
			// The three fixed entries come first, so with a start ID S they get S, S+1 and S+2.
			bc = new ButtonControl(Str.t[1275], 4);
			bc.setActionId(iStartPanelActionIDCounter);
			bc.m_UserData = "luw";
			bc.setCheck((object)m_activatedPanelID == (object)"luw");
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Str.t[1216], 4);
			// The pre-increment gives each later button the next number, so widgets continue at
			// S+3, S+4 and so on.
			bc.setActionId(++iStartPanelActionIDCounter);
			bc.m_UserData = "rallalin-frontpage";
			bc.setCheck(Util.isEqual(m_activatedPanelID, "rallalin-frontpage"));
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Str.t[1375], 4);
			bc.setActionId(++iStartPanelActionIDCounter);
			bc.m_UserData = "rallalin-mail";
			bc.setCheck(Util.isEqual(m_activatedPanelID, "rallalin-mail"));
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			WidgetDescriptor[] widgetDescriptors = widgetManager.getAllWidgetDescriptors();

			for (int i = 0; i < widgetDescriptors.Length; ++i)
			{
				string widgetID = widgetDescriptors[i].widgetID;

				// The two fixed IDs and WIDGET_ID are skipped so they are not listed twice.
				// Skipped widgets consume no action ID, which keeps the numbering contiguous.
				if (!Util.isEqual(widgetID, "rallalin-mail") && !Util.isEqual(widgetID, "rallalin-frontpage") && !Util.isEqual(widgetID, WIDGET_ID))//not customized mails and mail
				{
					bc = new ButtonControl(widgetDescriptors[i].dispName, 4);
					bc.setActionId(++iStartPanelActionIDCounter);
					bc.m_UserData = widgetID;
					bc.setCheck(Util.isEqual(m_activatedPanelID, widgetID));
					bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
					saLayout.addChild(bc);
				}
			}

			return saLayout;
		}

		/// <summary>
		/// There are eight buttons, each checked only when getOnlineConnectionPeriod() equals its
		/// value. Where Str.t[324] is filled with a number N, the value compared is N times 60; for
		/// example, "12" is paired with 720 and "24" with 1440.
		/// </summary>
		private Layout createOnlineConnectionSettings()
		{
			Layout saLayout = new Layout();
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);
			saLayout.setCommands(id2cmd(new int[] { 26, 13 }));
			saLayout.addText(Str.t[318]);

			ButtonControl bc = new ButtonControl(Str.t[319], 4);
			bc.setActionId(ACTION_GENERAL_PERIOD0);
			// A stored period of -1 selects the first entry.
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == -1);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Str.t[320], 4);
			bc.setActionId(ACTION_GENERAL_PERIOD1);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == STATE_LOCAL_AND_MAPS_STARTPAGE);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Str.t[322], 4);
			bc.setActionId(ACTION_GENERAL_PERIOD2);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == 60);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Util.buildString(Str.t[324], new object[] { "2" }), 4);
			bc.setActionId(ACTION_GENERAL_PERIOD3);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == 120);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Util.buildString(Str.t[324], new object[] { "4" }), 4);
			bc.setActionId(ACTION_GENERAL_PERIOD4);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == STATE_STARTPANEL_SETTINGS);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Util.buildString(Str.t[324], new object[] { "6" }), 4);
			bc.setActionId(ACTION_GENERAL_PERIOD5);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == 360);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Util.buildString(Str.t[324], new object[] { "12" }), 4);
			bc.setActionId(ACTION_GENERAL_PERIOD6);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == 720);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			bc = new ButtonControl(Util.buildString(Str.t[324], new object[] { "24" }), 4);
			bc.setActionId(ACTION_GENERAL_PERIOD7);
			bc.setCheck(RallaLin.s_rallalin.getOnlineConnectionPeriod() == 1440);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);

			return saLayout;
		}

		/// <summary>
		/// The screen has one selectable row whose text is Str.t[1268] with one of two strings
		/// inserted. Str.t[694] is inserted when localPanelUserSettings() is 1, and Str.t[693] for
		/// any other value. Selecting the row raises ACTION_LOCAL_AND_MAPS_ON_OFF.
		/// </summary>
		private Layout createLocalAndMapsStartPage()
		{
			Layout saLayout = new Layout();
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);
			saLayout.setCommands(id2cmd(new int[] { 12 }));
			saLayout.addText(Str.t[518]);
			saLayout.addChild(new SpacerControl());

			string s = Util.buildString(Str.t[1268], new object[] { RallaLin.s_rallalin.localPanelUserSettings() == 1 ? Str.t[694] : Str.t[693] });
			FTIControl ftic = new FTIControl(s, null, 0, -1, 1);
			ftic.setActionId(ACTION_LOCAL_AND_MAPS_ON_OFF);
			ftic.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
			saLayout.addChild(ftic);

			return saLayout;
		}

		private Layout createLocalAndMapsOnOff()
		{
			Layout saLayout = new Layout();
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);
			saLayout.setCommands(id2cmd(new int[] { 26, 13 }));
			saLayout.addText(Str.t[517]);
			ButtonControl bc = new ButtonControl(Str.t[25], 4);
			bc.setActionId(ACTION_LOCAL_AND_MAPS_ON);
			// Only a value of exactly 1 counts as on.
			bc.setCheck(RallaLin.s_rallalin.localPanelUserSettings() == 1);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);
			bc = new ButtonControl(Str.t[20], 4);
			bc.setActionId(ACTION_LOCAL_AND_MAPS_OFF);
			// This test is the negation of the one above, so exactly one of the two buttons is
			// checked.
			bc.setCheck((RallaLin.s_rallalin.localPanelUserSettings() == 1) == false);
			bc.setCommands(id2cmd(new int[] { 26, Util.getCSKStringID() | COK, 13 }));
			saLayout.addChild(bc);
			return saLayout;
		}

		/// <summary>
		/// smLock(6) is called before the screen is built. The layout carries only the single
		/// command 524305, so no list commands are offered.
		/// </summary>
		private Layout createNoHttpScreen()
		{
			PanelController.smLock(6);
			Layout saLayout = (new Layout()).setMargin(5).setSpacing(5);
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);

			saLayout.addText(Str.t[33]);
			saLayout.addText(Str.t[3]);
			saLayout.addText(Str.t[4]);
			saLayout.setCommands(new Command[]{id2cmd(524305)});
			return saLayout;
		}

		/// <summary>
		/// The key listener is cleared before this screen is shown. The message defaults to
		/// Str.t[1]; only a s_configErrorDetail of 4 selects a different entry, and every other
		/// detail keeps the default.
		/// </summary>
		private Layout createConfigErrorScreen()
		{
			Layout saLayout = (new Layout()).setMargin(5).setSpacing(5);
			SkinManager.inst().setKeyListener(null);
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);
			string errorMessage = Str.t[1];
			switch (s_configErrorDetail)
			{
			case 4:
				errorMessage = Str.t[ACTION_GENERAL_PERIOD3];
				break;

			default:
				break;
			}
			saLayout.addText(errorMessage);
			saLayout.setCommands(id2cmd(new int[] { 31, 524305 }));
			return saLayout;
		}

		/// <summary>
		/// Spacers sized at one sixth and one fifteenth of the display height place the logo below
		/// the top, with the progress text under it. The text depends on
		/// m_configDownloadAnimationStep: steps 0 and 1 have their own entries, and step 2 and
		/// beyond all use 42, so the text stops changing after step 2. Scrolling is disabled, and
		/// the status bar title is set to text.
		/// </summary>
		private Layout createConfigScreen(string text)
		{
			Layout saLayout = new Layout();
			saLayout.setCommandListener(this);
			saLayout.enableScrolling(false);
			RallaLin.setStatusBarTitle(text);
			saLayout.addChild(new SpacerControl().setVisibility(false).setHeight(ResolutionSkinData.Display_Height / 6));
			ImageHolder imgWidget = new ImageHolder(SkinManager.skinImage("logo.png"));
			IconControl logoControl = new IconControl(imgWidget, 1);
			saLayout.addChild(logoControl);
			saLayout.addChild(new SpacerControl(ResolutionSkinData.Display_Height / 15).setVisibility(false));
			int textId = 42;
			switch (m_configDownloadAnimationStep)
			{
			case 0:
				textId = ACTION_GENERAL_NIGHTTIMEOPT_DEACTIVATE;
				break;

			case 1:
				textId = ACTION_GENERAL_NIGHTTIME;
				break;

			case 2:
				textId = 42;
				break;

			default:
				textId = 42;
				break;
			}
			FTIControl ftiProgressText = new FTIControl(Str.t[textId], null, 0, -1, 0);
			ftiProgressText.setHorizontalAlignment(3);
			saLayout.addChild(ftiProgressText);
			SpacerControl scY = new SpacerControl();
			scY.setVisibility(false);
			scY.setGrowY(-1, 2);
			saLayout.addChild(scY);
			saLayout.setCommands(id2cmd(new int[] { 13 }));
			// A timer is scheduled only in state 4, only when no component is peeked, and only on
			// step 0 or after the step has changed since the last schedule. Trace: at step 0 a
			// timer is set and old becomes 0; the timer raises the step to 1, and a rebuild at
			// step 1 sees 1 != 0 and sets a new timer. A second rebuild still at step 1 sees old
			// == step and does not add a duplicate timer.
			if (m_currentState == 4)
			{
				if (m_configDownloadAnimationStep == 0 || m_configDownloadAnimationStepOld != m_configDownloadAnimationStep)
				{
					if (RallaLin.s_rallalin.peekComponent() == null)
					{
						m_configDownloadAnimationStepOld = m_configDownloadAnimationStep;
						// This registers a one-shot callback to executeTimer on this panel after
						// 5000 ms, with no data.
						UITimerThread.registerOneTimeTask(this, 5000, null);
					}
				}
			}

			return saLayout;
		}

		/// <summary>
		/// The state and peekComponent() are checked again because either may have changed during
		/// the five seconds. If either check fails, the step stays as it is and no update is
		/// requested, which ends the chain of timers. The step keeps growing without a bound, but
		/// the config screen maps every value from 2 upward to the same text.
		/// </summary>
		public override void executeTimer(object[] data)
		{
			if (m_currentState == 4)
			{
				if (RallaLin.s_rallalin.peekComponent() == null)
				{
					m_configDownloadAnimationStep++;
					RallaLin.s_rallalin.updateContent();
				}
			}
		}

		/// <summary>
		/// Each row is a two-line FTIControl with style 257: "{F:2}" plus a title, then a newline,
		/// "{F:0}" and a subtitle. A spacer follows every row except the last. The account row and
		/// the row with ACTION_FLICKR_SETTINGS appear only when RallaLin.loggedIn() is true, and
		/// the location row only when showLocalSwitchInSettings() is true, so the row count varies
		/// from 4 to 6.
		/// </summary>
		private Layout createCustomizeSelection()
		{
			Layout saLayout = new Layout();
			saLayout.setLayoutListener(this);
			saLayout.setCommandListener(this);
			saLayout.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
			saLayout.setStyle(2);

            StringBuffer buffer;

            {
                FTIControl ftic;
                buffer = new StringBuffer();
                buffer.append("{F:2}");
                buffer.append(Str.t[ACTION_PROGRESSIV_REGISTRATION]);
                buffer.append("\n{F:0}");
                // The subtitle shows the current state: Str.t[314] when LocalManager is enabled,
                // otherwise Str.t[516].
                buffer.append(LocalManager.isEnabled() ? Str.t[314] : Str.t[516]);
                ftic = new FTIControl(buffer.ToString(), null, 0, -1, 257);
                ftic.setActionId(ACTION_GENERAL);
                saLayout.addChild(ftic);
                saLayout.addChild(new SpacerControl());
            }
			FTIControl ftiControl_AccountSetting = null;
			if (RallaLin.loggedIn())
			{
				buffer = new StringBuffer();
				buffer.append("{F:2}");
				buffer.append(Str.t[1271]);
				buffer.append("\n{F:0}");
				buffer.append(Str.t[299]);
				ftiControl_AccountSetting = new FTIControl(buffer.ToString(), null, 0, -1, 257);
				ftiControl_AccountSetting.setActionId(8);
				saLayout.addChild(ftiControl_AccountSetting);
				saLayout.addChild(new SpacerControl());
			}

			buffer = new StringBuffer();
			buffer.append("{F:2}");
			buffer.append(Str.t[1272]);
			buffer.append("\n{F:0}");
			// The subtitle reflects the current safe-search setting.
			if (SearchManager2.safeSearchSettingDisabled())
			{
				buffer.append(Str.t[812]);
			}
			else
			{
				buffer.append(Str.t[1262]);
			}

			FTIControl ftiControl_SafeSearch = new FTIControl(buffer.ToString(), null, 0, -1, 257);
			ftiControl_SafeSearch.setActionId(11);
			saLayout.addChild(ftiControl_SafeSearch);
			saLayout.addChild(new SpacerControl());

			FTIControl ftiControl_FlickrSettings = null;
			if (RallaLin.loggedIn())
			{
				buffer = new StringBuffer();
				buffer.append("{F:2}");
				buffer.append(Str.t[1267]);
				buffer.append("\n{F:0}");
				buffer.append(Str.t[1285]);
				ftiControl_FlickrSettings = new FTIControl(buffer.ToString(), null, 0, -1, 257);
				ftiControl_FlickrSettings.setActionId(ACTION_FLICKR_SETTINGS);
				saLayout.addChild(ftiControl_FlickrSettings);
				saLayout.addChild(new SpacerControl());
			}

			FTIControl ftiControl_LocationAndMaps = null;
			if (LocalManager.showLocalSwitchInSettings())
			{
				buffer = new StringBuffer();
				buffer.append("{F:2}");
				buffer.append(Str.t[1269]);
				buffer.append("\n{F:0}");
				buffer.append(Str.t[1270]);
				ftiControl_LocationAndMaps = new FTIControl(buffer.ToString(), null, 0, -1, 257);
				ftiControl_LocationAndMaps.setActionId(ACTION_LOCAL_AND_MAPS);
				saLayout.addChild(ftiControl_LocationAndMaps);
				saLayout.addChild(new SpacerControl());
			}
			FTIControl ftiConnectionPeriod = null;
			FTIControl ftiAutoCorrect = null;

			buffer = new StringBuffer();
			buffer.append("{F:2}");
			buffer.append(Str.t[1349]);
			buffer.append("\n{F:0}");
			buffer.append(Str.t[511]);
			FTIControl ftiControl_Other = new FTIControl(buffer.ToString(), null, 0, -1, 257);
			ftiControl_Other.setActionId(12);
			saLayout.addChild(ftiControl_Other);

			//selection
			switch (m_settingsSelection)
			{
			// The switch re-selects the row named by m_settingsSelection. Values not listed,
			// including -1, keep the layout's default selection.
			case 100:
				saLayout.selectItem(ftiConnectionPeriod);
				break;

			case 8:
				saLayout.selectItem(ftiControl_AccountSetting);
				break;

			case 11:
				saLayout.selectItem(ftiControl_SafeSearch);
				break;

			case 34:
				saLayout.selectItem(ftiControl_FlickrSettings);
				break;

			case 101:
				saLayout.selectItem(ftiAutoCorrect);
				break;

			default:
				break;
			}

			// The bookmark stores the row that is now selected; -1 in the other two slots leaves
			// the marker and the slider unset.
			if (m_settingsSelection != -1)
			{
				object[] bookmarkitem = new object[3];
				bookmarkitem[0] = new Integer(-1); // markerRowIndex: Peristed for Footers
				bookmarkitem[1] = new Integer(saLayout.getSelectedIndex()); // focusedRowIndex: Persisted for Selection
				bookmarkitem[2] = new Integer(-1); // sliderPosition : Persisted for Slider
				saLayout.setBookmark(bookmarkitem);
			}

			return saLayout;
		}

		/// <summary>
		/// Returns the tip line shown above the contact list, or null in
		/// EXT_STATE_FLICKR_CONTACT_VIEW. The first match wins: a running search, then an empty
		/// result just after a search, then a message built from the counts. Element 0 and element
		/// 1 of getCountsOfSelectedItems() are used separately or summed.
		/// </summary>
		private string getCurrentTipText(int numberOfContacts)
		{
			string currentTipText = null;
			if (m_currentState == EXT_STATE_FLICKR_CONTACT_VIEW)
			{
				return currentTipText;
			}

			if (ContactsManager.getSingleton().m_contactSearchRunning)
			{
				currentTipText = Str.t[102];
			}
			else if (m_justDidContactSearched && numberOfContacts == 0)
			{
				currentTipText = Str.t[1405];
				// The flag is cleared so the no-results tip appears only on the first rebuild
				// after a search.
				m_justDidContactSearched = false;
			}
			else
			{
				if (numberOfContacts > 0)
				{
					// A non-empty result also clears the flag, so an earlier empty search does not
					// show its tip later.
					m_justDidContactSearched = false;
				}
				int[] selCounts = ContactsManager.getSingleton().getCountsOfSelectedItems();
				if (selCounts[0] > 0)
				{
					// While the focused filter field holds text, the tip shows the sum of both
					// counts; for example, 3 and 2 give 5.
					if (m_editControl != null && m_editControl.m_focused && m_editControl.getText().Length > 0)
					{
						currentTipText = Util.buildString(Str.t[611], new object[] { new Integer(selCounts[0] + selCounts[1]) });
					}
					else if (selCounts[1] > 0)
					{
						currentTipText = Util.buildString(Str.t[960], new object[] { new Integer(selCounts[0]), new Integer(selCounts[1]) });
					}
					else
					{
						currentTipText = Util.buildString(Str.t[610], new object[] { new Integer(selCounts[0]) });
					}
				}
				else if (ContactsManager.getSingleton().m_lruListHasEntries)
				{
					currentTipText = Util.buildString(Str.t[609], new object[] { new Integer(0) });
				}
				else if (selCounts[1] > 0)
				{
					currentTipText = Util.buildString(Str.t[611], new object[] { new Integer(selCounts[1]) });
				}
				else
				{
					currentTipText = Util.buildString(Str.t[610], new object[] { new Integer(0) });
				}
			}

			return currentTipText;
		}

		/// <summary>
		/// A null or empty tip adds nothing. While a search is running, the control comes from
		/// FTIControl.getUpdateControl. Otherwise a new control is stored in m_mailTipControl and
		/// followed by a spacer.
		/// </summary>
		private void addStatusStringToLayout(Layout layout, int numberOfFoundContacts)
		{
			string combinedInfoString = getCurrentTipText(numberOfFoundContacts);
			if (combinedInfoString != null && combinedInfoString.Length > 0)
			{
				if (ContactsManager.getSingleton().m_contactSearchRunning)
				{
					layout.addChild(FTIControl.getUpdateControl(combinedInfoString));
				}
				else
				{
					m_mailTipControl = null;
					m_mailTipControl = new FTIControl(combinedInfoString, null, 0, -1, STATEFLAG_HIDE_ONESEARCH);

					layout.addChild(m_mailTipControl);
					layout.addChild(new SpacerControl());
				}
			}
		}

		/// <summary>
		/// Contacts come from getFlickrContactList when m_useFlickrContacts is set. Otherwise they
		/// come from getMergedList, which receives the two marker indices, both initialised to -1.
		/// The tip is added first, using the list size, or 0 for a null list.
		/// </summary>
		private bool addContactsToLayout(Layout layout, LineEditControl filterControl, string searchString)
		{
			int[] odhMarkerRowIndices = new int[]{-1, -1};
			int contactCount = 0;

			Vector vContacts = null;
			if (m_useFlickrContacts)
			{
				vContacts = ContactsManager.getSingleton().getFlickrContactList(searchString);
			}
			else
			{
				vContacts = ContactsManager.getSingleton().getMergedList(searchString, false, odhMarkerRowIndices);
			}
			addStatusStringToLayout(layout, (vContacts == null) ? 0 : vContacts.size());

			if ((vContacts != null) && (vContacts.size() > 0))
			{
				contactCount = vContacts.size();
				int selected = 0;
				for (int i = 0; i < contactCount; i++)
				{
					ContactsManager.ContactItem1 ci = (ContactsManager.ContactItem1)vContacts.elementAt(i);

					// && binds tighter than ||, so each marker is tested on its own. A spacer goes
					// before the row at a marker index greater than 0, while an index of 0 or -1
					// never adds one.
					if (odhMarkerRowIndices[0] > 0 && i == odhMarkerRowIndices[0] || odhMarkerRowIndices[1] > 0 && i == odhMarkerRowIndices[1])
					{
						layout.addChild(new SpacerControl());
					}

					// The row shows either the phone number or the email, depending on
					// s_PhoneNumberMode. A contact whose chosen address is null gets no row.
					string comAddr = (ContactsManager.s_PhoneNumberMode) ? ci.getPhonenumber() : ci.email;
					if (comAddr != null)
					{
						selected = ContactsManager.getSingleton().isItemSelected(ci) ? 1 : 0;
						// The selection state, 0 or 1, indexes checkBoxImages; no image is shown
						// unless multiselection is enabled.
						ImageHolder imageHolder = new ImageHolder(m_enableMultiselection ? checkBoxImages[selected] : null);
						// The row text is built from escape-delimited format codes: an optional
						// name line, then the address. In m_useFlickrContacts mode both the
						// leading code and the address text are left empty.
						string sToText = (m_useFlickrContacts) ? "" : "\u001Bi:0\u001B";
						string disp_name = ci.getDisplayName();
						if (disp_name != null)
						{
							sToText += "\u001BS:1\u001B" + disp_name + "\u001BS0\u001B" + "\n\u001BF:0\u001B";
						}
						sToText += "\u001BS:1\u001B" + ((m_useFlickrContacts) ? "" : comAddr) + "\u001BS0\u001B";
						ImageHolder[] _imageHolder = new ImageHolder[]{imageHolder};
						FTIControl fti = new FTIControl(sToText, _imageHolder, 2, -1, 1);

						// The image is centred vertically against the text height, and >> 1 halves
						// the difference. Example: font 2 of height 16, a name line of height 14,
						// line spacing 2 and an image of height 20 give (16 + 14 + 2 - 20) >> 1 =
						// 6. A taller image gives a negative offset.
						int imageYOffset = ((Fonts.getHeight(2) + ((disp_name == null) ? 0 : Fonts.getHeight(0)) + Fonts.getLineSpacing(2)) - imageHolder.getHeight()) >> 1;
						fti.setImageMargins(2, 4, imageYOffset, 0);
						fti.setMargins(2, 2, 2, 2);
						fti.setVerticalAlignment(3);
						fti.setActionId(EXT_ACTION_CONTACT_SEL);
						// The contact item is attached to the row so that the
						// EXT_ACTION_CONTACT_SEL handler can reach it.
						fti.setAttribute(ci);
						layout.addChild(fti);
					}
				}

			}

			// Outside m_useFlickrContacts mode, a header and a hint always follow the list. The
			// extra spacers appear only when the list had entries; contactCount counts entries
			// even when some were skipped for a null address.
			if (m_useFlickrContacts == false)
			{
				if (contactCount > 0)
				{
					layout.addChild(new SpacerControl().setVisibility(false));
					layout.addChild(new SpacerControl());
				}

				FTIControl ftiNetHeader = new FTIControl(Str.t[1283], null, 2, -1, STATEFLAG_HIDE_ONESEARCH);
				layout.addChild(ftiNetHeader);
				string hintText = Str.t[103];
				FTIControl ftiData = new FTIControl(hintText, null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
				layout.addChild(ftiData);
			}

			bool movedFlag = false;

			if (filterControl != null)
			{
				// The filter field gets the back command plus either a cancel command or command
				// 772, depending on BBMenuStyle. The cancel CommandEx is created once and cached
				// in m_cancelCommand, so later rebuilds reuse the same object.
				if (m_useFlickrContacts)
				{
					Vector vCmds = new Vector();
					vCmds.addElement(id2cmd(CID_BACK));
					if (PhoneConstants.BBMenuStyle == false)
					{
						if (m_cancelCommand == null)
						{
							m_cancelCommand = new CommandEx(Str.t[13], Command.OK, 0, 0);
						}
						vCmds.addElement(m_cancelCommand);
					}
					else
					{
						vCmds.addElement(id2cmd(772));
					}
					// The array is sized to the vector so CopyTo fills it exactly.
					Command[] allCommands = new Command[vCmds.size()];
					vCmds.CopyTo(allCommands);
					filterControl.setCommandHandling(allCommands, this);
				}
				else
				{
					assignCommands(filterControl, assignLineEditCmds());
				}
			}

			if (m_useFlickrContacts)
			{
				layout.setCommands(id2cmd(new int[] { Util.getCSKStringID() | COK, 12 }));
			}
			else
			{
				assignCommands(layout, id2cmd(new int[] { Util.getCSKStringID() | COK, 13 }));
			}

			// The softkeys are invalidated and the layout updated so the new rows and commands
			// take effect.
			SkinManager.inst().invalidateCommands();
			layout.update();
			return movedFlag;
		}

		/// <summary>
		/// This acts only in the four contact states, and the redraw happens even when
		/// m_passion_center is null. Rows are rebuilt with the new search string below the selected
		/// item. If that item is a LineEditControl it is passed on, so its commands are reassigned.
		/// </summary>
		public virtual void LEC_stringChanged(string string_Renamed)
		{
			if (m_currentState == EXT_STATE_FLICKR_CONTACT_VIEW || m_currentState == EXT_STATE_ADD_CONTACT || m_currentState == EXT_STATE_CONTACT_SEND_INVITATION_VIEW || m_currentState == EXT_STATE_CONTACT_VIEW)
			{
				if (m_passion_center != null)
				{
					m_contactSearchString = string_Renamed;
					// Children shift down after each removal, so the same index is removed until
					// the size drops to it. For example, with 10 children and index 2 selected,
					// index 3 is removed seven times, leaving 3 children.
					int iChildIndex = m_passion_center.getSelectedIndex() + 1;
					while (iChildIndex < m_passion_center.size())
					{
						m_passion_center.removeChild(iChildIndex);
					}
					if (m_passion_center.getSelectedItem() is LineEditControl)
					{
						addContactsToLayout(m_passion_center, (LineEditControl)m_passion_center.getSelectedItem(), m_contactSearchString);
					}
					else
					{
						addContactsToLayout(m_passion_center, null, m_contactSearchString);
					}
				}
				SkinManager.inst().redrawScreen();
			}
		}

		/// <summary>
		/// No key is consumed here; returning false leaves handling to the caller.
		/// </summary>
		public virtual bool LEC_handleKey(int key, int gameAction)
		{
			return false;
		}

		/// <summary>
		/// Returning null means the filter field adds no commands of its own through this callback.
		/// </summary>
		public virtual Command[] LEC_getCommands()
		{
			return null;
		}

		/// <summary>
		/// Returning false reports the command as not handled here.
		/// </summary>
		public virtual bool LEC_commandAction(Command command, Displayable displayable)
		{
			return false;
		}
	}

}
