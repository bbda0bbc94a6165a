/*
 * Dispatches soft-key and menu commands for this panel by its current state number, and drives the
 * sign-in flow and the online help browser. commandAction first checks for the internal-error
 * screen and then branches on m_currentState. Most branches end by pushing or popping a state,
 * returning a value to the widget below, or going back in settings. setState saves the outgoing
 * state into m_last_state before it pushes the new one, and the state-140 branch later reads that
 * field to decide where to return. getLogInState resolves which sign-in step comes next, and
 * actionLogin turns that step into a state push, a pop or a restore call. onKeyPressEvent and
 * stopAdAnim let any key end the ad animation shown in state 250.
 */
namespace com.yahoo.go.app
{
    using com.yahoo.go.skinui;
    using com.yahoo.go.util;
    using javaNet.util;

    public partial class YahooPanel : PanelController, ILayoutListener, ILineEditControlObserver, ITicketListener, IKeyListener, IThreadRunnable
    {
        public override void commandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable disp)
        {
            // When the skin UI is on screen and its root component carries ACTION_INTERNAL_ERROR,
            // this check takes priority over every state handler. Command 17 leaves the
            // application, and any other command returns to the carousel; the early return keeps
            // the state switch below from also acting on the command.
            if (RallaLin.s_display.getCurrent() == SkinManager.inst() && m_passion_center != null && m_passion_center.getActionId() == ACTION_INTERNAL_ERROR)
            {
                if (isCmd(cmd, 17))
                {
                    RallaLin.leaveApplication();
                }
                else
                {
                    RallaLin.backToCarousel();
                }
                return;
            }

            // States with no case here ignore every command.
            switch (m_currentState)
            {
                case 1:
                    // The popup is popped before the cancel action for both handled ids, so
                    // actionCancelLogin runs with the popup already gone.
                    if (isCmd(cmd, 13))
                    {
                        RallaLin.s_rallalin.popComponent();
                        actionCancelLogin();
                    }
                    else if (isCmd(cmd, 65552))
                    {
                        RallaLin.s_rallalin.popComponent();
                    }
                    break;

                case 3:
                    // Any browser request still in flight is cancelled before the browser is
                    // closed, then the state is popped with no result, and only then is the
                    // country-setting download reported as cancelled.
                    if (isCmd(cmd, 13))
                    {
                        if (m_browserPanel != null)
                        {
                            m_browserPanel.cancelRequest();
                            closeBrowser();
                        }
                        smPopState(null, 0);
                        actionDownloadCountrySettingCanceled();
                    }
                    break;

                case 4:
                    if (isCmd(cmd, 31))
                    {
                        RallaLin.setStatusBarTitle(Str.t[0x1f]);
                        this.setState(STATE_HELP, true, 1, false);
                    }
                    else if (isCmd(cmd, 13))
                    {
                        // The same command 13 has two meanings here: it cancels the download while
                        // the country list is visible, and otherwise opens the abort dialog for
                        // the first-time flow.
                        if (m_countryListIsShown)
                        {
                            actionDownloadCountrySettingCanceled();
                        }
                        else
                        {
                            this.actionOpenAbortFTU();
                        }
                    }
                    break;

                case 30:
                    if (isCmd(cmd, 12))
                    {
                        goBackInSettings();
                    }
                    break;

                case 31:
                    if (isCmd(cmd, 12) || isCmd(cmd, 13))
                    {
                        goBackInSettings();
                    }
                    else if (isCmd(cmd, 26))
                    {
                        // The stored value is inverted relative to the checkbox: a ticked box
                        // passes 0 and an unticked box passes 1.
                        bool bChecked = RallaLin.checkBoxValue(m_passion_center, ACTION_LOCAL_AND_MAPS_OFF);
                        setLocalPanelUserSettings(bChecked ? 0 : 1);
                    }
                    break;

                case 42:
                    if (isCmd(cmd, 12))
                    {
                        smPopState();
                    }
                    break;

                // The three contact-picker states share one handler, and m_currentState tells them
                // apart only where a branch needs it.
                case 110:
                case 160:
                case 181:
                    // This removal test is its own if statement, separate from the else-if chain
                    // below. After an item is removed, the command is still compared against the
                    // later branches.
                    if (isCmd(cmd, 66130) && m_passion_center != null && m_passion_center.getSelectedItem() != null)
                    {
                        Component selectedItem = m_passion_center.getSelectedItem();
                        // The item's attribute is the key in the selected-items table.
                        ContactsManager.getSingleton().removeFromSelectedItems(selectedItem.getAttribute());
                        RallaLin.s_rallalin.updateContent();
                    }
                    if (isCmd(cmd, 65565))
                    {
                        // The flag is set before fetching, and the fetch gets this panel as its
                        // listener, so results arrive later through the listener callback rather
                        // than here.
                        m_justDidContactSearched = true;
                        if (m_editControl != null)
                        {
                            ContactsManager.getSingleton().fetchContacts(m_editControl.getText(), this);
                        }
                        RallaLin.s_rallalin.updateContent();
                    }
                    else if (isCmd(cmd, 12) || isCmd(cmd, 13) || (cmd == m_cancelCommand))
                    {
                        // Dropping m_editControl and clearing the selected-item list before
                        // popping means a cancelled picker leaves no selection behind for the next
                        // time it opens.
                        m_editControl = null;
                        ContactsManager.getSingleton().setSelectedItemList(null);
                        smPopState();
                    }
                    else if (isCmd(cmd, Util.getCSKStringID() | COK))
                    {
                        Component component2 = m_passion_center.getSelectedItem();
                        if (component2 == null)
                        {
                            return;
                        }
                        int actionId = component2.getActionId();
                        // The two action-id tests are independent ifs. A contact row either
                        // toggles selection (multi-select) or closes the picker with the contact's
                        // attribute as the result.
                        if (actionId == EXT_ACTION_CONTACT_SEL)
                        {
                            if (m_enableMultiselection)
                            {
                                actionCommandSelectContact(component2);
                            }
                            else
                            {
                                m_editControl = null;
                                smPopState(component2.getAttribute());
                            }
                        }
                        if (actionId == 0xfb)
                        {
                            // A component with action id 0xfb is cast to LineEditControl, so the
                            // typed text is read straight from that entry row.
                            LineEditControl control = (LineEditControl) component2;
                            string text = control.getText();
                            if (ContactsManager.s_PhoneNumberMode)
                            {
                                addPhoneNumber(text);
                            }
                            else
                            {
                                // Util.isValidEmailAddress returns null for an accepted address
                                // and an error message otherwise, and that message is what the
                                // wait dialog shows.
                                string emailError = Util.isValidEmailAddress(text);
                                if (emailError != null)
                                {
                                    DialogBox.Wait(this, emailError, 0x40);
                                }
                                else if (m_enableMultiselection)
                                {
                                    addToSelectedCommands(text);
                                }
                                else
                                {
                                    ContactsManager.ContactItem1 item2 = new ContactsManager.ContactItem1();
                                    item2.email = text;
                                    m_editControl = null;
                                    smPopCurrentWidget(item2);
                                }
                            }
                        }
                    }
                    else if (isCmd(cmd, 16))
                    {
                        // In the send-invitation variant, the done command moves forward to
                        // STATE_SEND_INVITATION_VIEW instead of returning a value to the caller.
                        if (m_currentState == EXT_STATE_CONTACT_SEND_INVITATION_VIEW)
                        {
                            setState(STATE_SEND_INVITATION_VIEW, true, true);
                            return;
                        }
                        // Multi-select returns the whole selected-items table; single-select
                        // returns a new ContactItem1 whose only set field is the current search
                        // string, with -1 as the last argument.
                        object result = null;
                        if (m_enableMultiselection)
                        {
                            result = ContactsManager.getSingleton().getSelectedItems();
                        }
                        else
                        {
                            result = new ContactsManager.ContactItem1(null, null, null, null, m_contactSearchString, null, -1);
                        }
                        m_editControl = null;
                        smPopCurrentWidget(result);
                    }
                    else if (isCmd(cmd, 21))
                    {
                        // The search string is added as a phone number or as an e-mail address
                        // depending on the global phone-number mode. The screen is then redrawn to
                        // show the addition.
                        if (ContactsManager.s_PhoneNumberMode)
                        {
                            addPhoneNumber(m_contactSearchString);
                        }
                        else
                        {
                            addMailAddress(m_contactSearchString);
                        }
                        SkinManager.inst().redrawScreen();
                    }
                    else if (isCmd(cmd, 772))
                    {
                        // In the plain contact view, command 772 returns a result the same way the
                        // done command does. The other two states of this group jump to the
                        // carousel instead.
                        if (m_currentState == EXT_STATE_CONTACT_VIEW)
                        {
                            object attribute = null;
                            if (m_enableMultiselection)
                            {
                                attribute = ContactsManager.getSingleton().getSelectedItems();
                            }
                            else
                            {
                                attribute = new ContactsManager.ContactItem1(null, null, null, null, m_contactSearchString, null, -1);
                            }
                            m_editControl = null;
                            smPopCurrentWidget(attribute);
                        }
                        else
                        {
                            RallaLin.backToCarousel();
                        }
                    }
                    break;

                case 111:
                    if (isCmd(cmd, Util.getCSKStringID() | COK))
                    {
                        // disp is cast to TextBox, so this state expects its commands to come from
                        // the native text box used for typing an address.
                        string strResult = ((javax.microedition.lcdui.TextBox) disp).getString();
                        string emailError = Util.isValidEmailAddress(strResult);
                        if (emailError == null)
                        {
                            // Only a valid address brings the skin UI back onto the display. After
                            // the cache is cleaned and the item is added to the LRU list, the new
                            // ContactItem1 is returned to the calling widget.
                            RallaLin.s_display.setCurrent(SkinManager.inst());
                            ContactsManager.getSingleton().cleanCache();
                            ContactsManager.ContactItem1 item3 = new ContactsManager.ContactItem1();
                            item3.email = strResult;
                            ContactsManager.getSingleton().addToLRU(item3);
                            m_editControl = null;
                            smPopCurrentWidget(item3);
                        }
                        else
                        {
                            // An invalid address shows an info Alert. Because disp is passed as
                            // the next displayable, the text box returns after the alert so the
                            // user can correct the entry.
                            javax.microedition.lcdui.Alert alert8 = new javax.microedition.lcdui.Alert(Str.t[0x561], emailError, null, javax.microedition.lcdui.AlertType.INFO);
                            RallaLin.s_display.setCurrent(alert8, disp);
                        }
                    }
                    else if (isCmd(cmd, 13))
                    {
                        // Cancelling returns to the skin UI and sets EXT_STATE_CONTACT_VIEW
                        // without updating content, so an explicit redraw follows.
                        RallaLin.s_display.setCurrent(SkinManager.inst());
                        setState(EXT_STATE_CONTACT_VIEW, false, false);
                        SkinManager.inst().redrawScreen();
                    }
                    else if (isCmd(cmd, 12))
                    {
                        m_editControl = null;
                        smPopCurrentWidget();
                    }
                    break;

                case 112:
                    if (isCmd(cmd, 13))
                    {
                        // This is a separate if from the country-selection test below, so command
                        // 13 can open the abort dialog and still be checked against the next
                        // branch.
                        actionOpenAbortFTU();
                    }
                    if (isCmd(cmd, 19) && (m_countryCodes != null))
                    {
                        // Both branches follow the same order: enable the fonts, set the country,
                        // clear the cancelled flag, start the download, then refresh. The only
                        // difference is whether the country comes from m_countryCodes or from the
                        // "preselectedINTL" application property.
                        com.yahoo.go.skinui.Fonts.inst().enableRallaLinFonts();
                        RallaLin.setCountry(m_countryCodes);
                        m_canceledCountrySettings = false;
                        this.actionDownloadCountrySetting(true);
                        RallaLin.s_rallalin.updateContent();
                    }
                    else if (cmd.getCommandType() == 5)
                    {
                        com.yahoo.go.skinui.Fonts.inst().enableRallaLinFonts();
                        string appProp = RallaLin.getRallaLinAppProperty("preselectedINTL");
                        RallaLin.setCountry(appProp);
                        m_canceledCountrySettings = false;
                        this.actionDownloadCountrySetting(true);
                        RallaLin.s_rallalin.updateContent();
                    }
                    break;

                case 130:
                    // The unlock and the pop run for every command that reaches this state, before
                    // the command id is examined.
                    smUnlock(7);
                    smPopCurrentWidget();
                    if (isCmd(cmd, 12))
                    {
                        // Command 12 only shows the update dialog when the update is mandatory;
                        // for an optional update the pop above is the whole effect.
                        if (RallaLin.s_rallalin.appCfgMgr.isUpdateMandantory())
                        {
                            RallaLin.s_rallalin.appCfgMgr.doUpdateDialog();
                        }
                    }
                    else if (isCmd(cmd, 21) || isCmd(cmd, 604))
                    {
                        // If an external browser can be started, the update URL is opened;
                        // otherwise the app exits. When DontAskUserForExternalBrowserStart is set,
                        // exitApp is also called after the URL has been opened.
                        if (PhoneConstants.CanStartExternalBrowser)
                        {
                            RallaLin.s_rallalin.openURL(RallaLin.s_rallalin.appCfgMgr.getUpdateURL(), true, null);
                        }
                        else
                        {
                            RallaLin.s_rallalin.exitApp();
                        }
                        if (PhoneConstants.DontAskUserForExternalBrowserStart)
                        {
                            RallaLin.s_rallalin.exitApp();
                        }
                    }
                    break;

                case 140:
                    // Only command 12 does anything in this state, and the previous state recorded
                    // by setState decides where it goes.
                    if (!isCmd(cmd, 12))
                    {
                        break;
                    }
                    if (m_last_state == 4)
                    {
                        // A non-null m_loadingTitle means loading was still in progress, so the
                        // loading state is pushed again under that title instead of the outcome
                        // screen.
                        if (m_loadingTitle == null)
                        {
                            // After a successful configuration, the first-time flow continues to
                            // the terms setting. A failed one shows the configuration error state
                            // at lock level 5.
                            if (m_isConfigSuccessful)
                            {
                                actionOpenTOSSetting(true);
                            }
                            else
                            {
                                RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
                                setState(EXT_STATE_CONFIG_ERROR, true, 5, true);
                                RallaLin.s_rallalin.updateContent();
                            }
                        }
                        else
                        {
                            RallaLin.setStatusBarTitle(m_loadingTitle);
                            setState(4, true, 5, true);
                        }
                    }
                    else if (m_last_state == EXT_STATE_CONFIG_UPDATE)
                    {
                        if (m_loadingTitle == null)
                        {
                            if (m_isConfigSuccessful)
                            {
                                RallaLin.setStatusBarTitle(Str.t[0x20]);
                                setState(EXT_STATE_CONFIG_UPDATE, true, 5, true);
                                // After a successful configuration update, the update state is
                                // shown and the application is started.
                                RallaLin.s_rallalin.startApplication(true);
                            }
                            else
                            {
                                RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
                                setState(EXT_STATE_CONFIG_ERROR, true, 5, true);
                            }
                        }
                        else
                        {
                            RallaLin.setStatusBarTitle(m_loadingTitle);
                            setState(EXT_STATE_CONFIG_UPDATE, true, 5, true);
                        }
                    }
                    else if (m_last_state == EXT_STATE_CONFIG_ERROR)
                    {
                        RallaLin.setStatusBarTitle(Str.t[ACTION_GENERAL_MYCITY]);
                        setState(EXT_STATE_CONFIG_ERROR, true, 5, true);
                    }
                    else
                    {
                        // For any other previous state, the lock taken at level 5 is released
                        // before the widget is popped.
                        smUnlock(5);
                        smPopCurrentWidget();
                    }
                    break;

                case 142:
                    if (isCmd(cmd, 12))
                    {
                        // -1 is the "no saved selection" marker, so the settings list will not
                        // restore an old index after going back to the root.
                        m_settingsSelection = -1;
                        RallaLin.backToRootState();
                    }
                    break;

                case 143:
                    if (isCmd(cmd, 524305))
                    {
                        RallaLin.leaveApplication();
                    }
                    else if (isCmd(cmd, 31))
                    {
                        RallaLin.setStatusBarTitle(Str.t[0x1f]);
                        this.setState(STATE_HELP, true, 5, false);
                    }
                    break;

                case 144:
                    if (isCmd(cmd, 13))
                    {
                        DialogBox.Show(this, Str.t[0x71], 12);
                    }
                    else if (isCmd(cmd, 31))
                    {
                        RallaLin.setStatusBarTitle(Str.t[0x1f]);
                        this.setState(STATE_HELP, true, 5, false);
                    }
                    break;

                case 146:
                    if (isCmd(cmd, 65552) || isCmd(cmd, 12))
                    {
                        // The state is popped first and the dialog is shown afterwards. The dialog
                        // offers the commands built from ids 21 and 65554.
                        smPopState(NO_RETURN_VALUE, null, 1, 1);
                        DialogBox.Show(this, Str.t[298], id2cmd(new int[] { 21, 65554 }), false);
                    }
                    break;

                case 151:
                    if (isCmd(cmd, 524305))
                    {
                        RallaLin.leaveApplication();
                    }
                    break;

                case 152:
                {
                    // contactAdded is true only when the add helper reports success for the
                    // popup's selected text, and only then are the edit field and search string
                    // cleared.
                    bool contactAdded = false;
                    if (isCmd(cmd, 21) && ((m_ContAddPopup != null) && (m_ContAddPopup.getSelectedItem() != null)))
                    {
                        if (ContactsManager.s_PhoneNumberMode)
                        {
                            contactAdded = this.addPhoneNumber(m_ContAddPopup.getSelectedItem().getText());
                        }
                        else
                        {
                            contactAdded = this.addMailAddress(m_ContAddPopup.getSelectedItem().getText());
                        }
                    }
                    if (contactAdded)
                    {
                        if (m_editControl != null)
                        {
                            m_editControl.setText("");
                        }
                        m_contactSearchString = "";
                    }
                    // The label test uses ReferenceEquals, so it matches only when the CommandEx
                    // label is the same string instance as Str.t[13], not just equal text. A
                    // successful add also closes the popup.
                    if (((cmd is CommandEx) && object.ReferenceEquals(cmd.getLabel(), Str.t[13])) || isCmd(cmd, 12) || isCmd(cmd, 13) || contactAdded)
                    {
                        // The popup is removed by its stored handle before the state is popped, so
                        // the popup does not outlive the state that opened it.
                        RallaLin.s_rallalin.popComponent(m_ContAddPopupHandle);
                        smPopState();
                    }
                    else if (isCmd(cmd, 772))
                    {
                        RallaLin.s_rallalin.popComponent(m_ContAddPopupHandle);
                        RallaLin.backToCarousel();
                    }
                    break;
                }

                case 180:
                    if (isCmd(cmd, 12))
                    {
                        this.goBackInSettings();
                    }
                    break;

                case 182:
                    if (isCmd(cmd, 13))
                    {
                        DialogBox.Wait(this, Str.t[ACTION_MESSENGER], 12);
                    }
                    else if (isCmd(cmd, 595))
                    {
                        // Sharing happens only when at least one contact is selected. With none
                        // selected, command 595 does nothing.
                        Hashtable selectedItems = ContactsManager.getSingleton().getSelectedItems();
                        Enumeration enumeration = selectedItems.elements();
                        if (enumeration.hasMoreElements())
                        {
                            // Slot 2 of m_shareThisPageData receives a Vector with one string
                            // array per selected contact, in the form {SHARE_DEST_TYPE_MSISDN,
                            // null, phone}. Three selected contacts therefore give three entries.
                            Vector source = new Vector();
                            m_shareThisPageData[2] = source;
                            while (enumeration.hasMoreElements())
                            {
                                ContactsManager.ContactItem1 item = (ContactsManager.ContactItem1) enumeration.nextElement();
                                if (m_shareThisPageData != null)
                                {
                                    string[] elements = new string[] { SHARE_DEST_TYPE_MSISDN, null, item.phone };
                                    source.addElement(elements);
                                }
                            }
                            actionShareThisPage();
                            if (m_passion_center != null)
                            {
                                // While the share request runs, the root component's commands are
                                // cleared and redrawn. The wait dialog's handle is kept so the
                                // dialog can be closed later.
                                m_passion_center.setCommands(null);
                                SkinManager.inst().invalidateCommands();
                                SkinManager.inst().redrawControl(m_passion_center);
                            }
                            m_shareThisPageWaitBoxHandle = ((DialogBox)DialogBox.Wait(this, Str.t[0x130], 0)).m_handle;
                        }
                    }
                    else if (isCmd(cmd, 66130))
                    {
                        if (m_passion_center != null && m_passion_center.getSelectedItem() != null)
                        {
                            ContactsManager.getSingleton().removeFromSelectedItems(m_passion_center.getSelectedItem().getAttribute());
                            RallaLin.s_rallalin.updateContent();
                        }
                    }
                    else if (isCmd(cmd, Util.getCSKStringID() | COK))
                    {
                        // The centre soft key returns the share data, including any recipient list
                        // built earlier, to the widget below.
                        smPopState(m_shareThisPageData);
                        RallaLin.s_rallalin.updateContent();
                    }
                    else if (cmd == DialogBox.COMMAND_YES)
                    {
                        smPopCurrentWidget();
                    }
                    break;

                case 190:
                    if (isCmd(cmd, 12) || isCmd(cmd, 13))
                    {
                        goBackInSettings();
                    }
                    else if (isCmd(cmd, 26))
                    {
                        bool useMetric = RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_CELSIUS);
                        // The metric setting is written only when the checkbox differs from the
                        // current value. The confirmation and the return to settings happen either
                        // way.
                        if (useMetric != RallaLin.s_rallalin.usingMetricSystem())
                        {
                            RallaLin.s_rallalin.useMetricSystem(useMetric, true);
                        }
                        DialogBox.Feedback(this, Str.t[309]);
                        goBackInSettings();
                    }
                    break;

                case 191:
                    if (isCmd(cmd, 12) || isCmd(cmd, 13))
                    {
                        this.goBackInSettings();
                    }
                    else if (isCmd(cmd, 26))
                    {
                        // The checkbox with action id 42 supplies the night-time optimisation
                        // flag.
                        bool flag = RallaLin.checkBoxValue(m_passion_center, 42);
                        RallaLin.s_rallalin.useNightTimeOptimization(flag);
                        DialogBox.Feedback(this, Str.t[309]);
                        this.goBackInSettings();
                    }
                    break;

                case 192:
                    if (isCmd(cmd, 12) || isCmd(cmd, 13))
                    {
                        this.goBackInSettings();
                    }
                    else if (isCmd(cmd, 26))
                    {
                        // The confirmation is shown before the interval read from the radio group
                        // is saved.
                        DialogBox.Feedback(this, Str.t[309]);
                        RallaLin.s_rallalin.setOnlineConnectionPeriod(getIntervalFromRadioGroup());
                        this.goBackInSettings();
                    }
                    break;

                case 200:
                case 201:
                    if (isCmd(cmd, 13))
                    {
                        // When reached from start-up, cancelling shows a dialog (with its own
                        // command 12) instead of popping back, because there may be no earlier
                        // state to return to.
                        if (s_comeFromeStartUp)
                        {
                            DialogBox.Show(this, Str.t[0x71], 12);
                        }
                        else
                        {
                            smPopState(NO_RETURN_VALUE, null, 1, 1);
                        }
                    }
                    break;

                case 202:
                    if (isCmd(cmd, 13))
                    {
                        smPopState(NO_RETURN_VALUE, null, 1, 1);
                    }
                    else if (isCmd(cmd, 597))
                    {
                        if (m_ProgressivRegEditControl != null)
                        {
                            string phoneNumber = m_ProgressivRegEditControl.getText();
                            // Verification starts only for a non-empty number. The early return
                            // skips the error dialog below, which otherwise runs both for an empty
                            // field and for a missing edit control.
                            if (phoneNumber != null && phoneNumber.Length > 0)
                            {
                                Ticket ticket = Ticket.getTicket(TICKET_VERIFY_MSISDN);
                                m_manager.verifyMSISDN(ticket, phoneNumber);
                                DialogBox.Show(this, Str.t[259], new javax.microedition.lcdui.Command[] { id2cmd(262157) }, false);
                                return;
                            }
                        }
                        DialogBox.Show(this, Str.t[258], new javax.microedition.lcdui.Command[] { id2cmd(65557) }, false);
                    }
                    break;

                case 203:
                    if (isCmd(cmd, 66140))
                    {
                        // The restore call runs on the first pass and again only when m_doRestore
                        // has been set, which getLogInState does after a fresh sign-in. For
                        // example, a second press with m_allreadyDidRestore true and m_doRestore
                        // false skips straight to the loading screen.
                        if (!m_allreadyDidRestore || m_doRestore)
                        {
                            RallaLin.startAllocRallaLinCall(false, this, false);
                            m_allreadyDidRestore = true;
                            m_doRestore = false;
                        }
                        startStartupLoadingScreen();
                    }
                    else if (isCmd(cmd, 12))
                    {
                        smPopState(NO_RETURN_VALUE, null, 1, 1);
                    }
                    break;

                case 204:
                    if (isCmd(cmd, 66140))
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

                case 205:
                    if (isCmd(cmd, 16))
                    {
                        smPopState(NO_RETURN_VALUE, null, 1, 1);
                    }
                    break;

                case 221:
                    // Command 652 and the id equal to STATE_LOCAL_AND_MAPS_STARTPAGE both start
                    // the login.
                    if (isCmd(cmd, 652) || isCmd(cmd, STATE_LOCAL_AND_MAPS_STARTPAGE))
                    {
                        actionLoginNow(true);
                    }
                    else if (isCmd(cmd, 13))
                    {
                        if (!s_comeFromeStartUp)
                        {
                            smUnlock(1);
                            smPopCurrentWidget();
                        }
                        else
                        {
                            DialogBox.Show(this, Str.t[0x71], 12);
                        }
                    }
                    else if (isCmd(cmd, 524305))
                    {
                        DialogBox.Show(this, Str.t[0x71], 12);
                    }
                    else if (isCmd(cmd, 12) || (cmd == m_cancelCommand))
                    {
                        // Declining clears the login requirement and removes the stored YID, then
                        // reruns actionLogin. With no YID left, getLogInState takes a different
                        // branch the second time.
                        m_isLoginRequired = false;
                        YahooManager.removeYID();
                        actionLogin();
                    }
                    break;

                case 222:
                    if (isCmd(cmd, 12) || isCmd(cmd, 13))
                    {
                        goBackInSettings();
                    }
                    else if (isCmd(cmd, 26))
                    {
                        // A ticked box disables flag 6 on every widget descriptor. Nothing in this
                        // handler sets the flag again when the box is unticked.
                        if (RallaLin.checkBoxValue(m_passion_center, ACTION_STOP_LOC_YES))
                        {
                            foreach (WidgetDescriptor descriptor in WidgetManager.getInstance().getAllWidgetDescriptors())
                            {
                                descriptor.disableFlag(6);
                            }
                        }
                        DialogBox.Feedback(this, Str.t[309]);
                        goBackInSettings();
                    }
                    break;

                case 240:
                    if (isCmd(cmd, 13))
                    {
                        goBackInSettings();
                    }
                    else if (isCmd(cmd, 26))
                    {
                        // The selected settings position is converted into a start-panel object
                        // before it is saved.
                        RallaLin.saveStartPanelInformation(RallaLin.getStartPanelObjectFromSettingsPos(m_activatedPanelID));
                        DialogBox.Feedback(this, Str.t[309]);
                        goBackInSettings();
                    }
                    break;

                case 250:
                    if (isCmd(cmd, 596))
                    {
                        // The state data pushed with the ad state is passed on, cast to an object
                        // array, to the landing page.
                        object[] stateData = (object[]) smGetStateData();
                        SearchPanel2.showAdLandingPage(stateData, true);
                    }
                    break;
            }
        }

        public virtual bool onKeyPressEvent(int keyCode, int gameAction)
        {
            // In the ad state, any key stops the animation and returns true so the key is
            // consumed. In every other state it returns false so other handlers can process the
            // key.
            if (m_currentState == 250)
            {
                this.stopAdAnim();
                return true;
            }
            return false;
        }

        public virtual bool onPointerPressEvent(int x, int y)
        {
            return false;
        }

        public virtual void stopAdAnim()
        {
            // The player's resources are freed and its animations unregistered, then the global
            // command bar and status bar are restored, because the ad had replaced them.
            if (m_adPlayer != null)
            {
                m_adPlayer.freePlayerResources();
                SkinManager.inst().unregisterAnimations(m_adPlayer);
                SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
                SkinManager.inst().setStatus(RallaLin.getStatusBar());
                m_adPlayer = null;
            }
            // The landing page is shown even when no player was active, so calling this twice
            // opens it twice.
            object[] stateData = (object[]) smGetStateData();
            SearchPanel2.showAdLandingPage(stateData, true);
        }

        private void closePermissionDialog()
        {
            RallaLin.s_rallalin.popComponent(m_PermissionInfoPopup);
            permissionInfo = null;
        }

        private void saveSelection(bool saveBeforeStackExt)
        {
            // The list index is saved when forced, or when the panel has just left STATE_SETTINGS,
            // so returning to settings can restore the cursor.
            if (saveBeforeStackExt || (m_currentState != STATE_SETTINGS && m_last_state == STATE_SETTINGS))
            {
                if (m_passion_center != null)
                {
                    m_SelectionSettings = m_passion_center.getSelectedIndex();
                }
            }
        }

        private void restoreSelection()
        {
            // The saved index is applied once and then reset to -1, so later pushes do not
            // reselect a stale row.
            if (m_SelectionSettings != -1 && m_passion_center != null)
            {
                m_passion_center.selectItem(m_SelectionSettings);
                m_SelectionSettings = -1;
            }
        }

        private void setState(int s, bool updateContent, bool hideGlobalMenu)
        {
            // This overload passes -1 as the lock level.
            setState(s, updateContent, -1, hideGlobalMenu);
        }

        private void setState(int s, bool updateContent, int lockLevel, bool hideGlobalMenu)
        {
            // The outgoing state is recorded before the push; the state-140 handler relies on it
            // to choose its return path.
            m_last_state = m_currentState;
            object[] usi = smCreateUSI(WIDGET_ID, s, 0);
            // Flag bit 1 requests a content update, and the hide-menu flag is OR'ed in. For
            // example, updateContent true with hideGlobalMenu true gives 1 |
            // STATEFLAG_HIDE_MENU_GLOBAL.
            int flags = updateContent ? 1 : 0;
            if (hideGlobalMenu)
            {
                flags |= STATEFLAG_HIDE_MENU_GLOBAL;
            }
            smPushState(usi, -1, null, flags, lockLevel);
            // Passing true makes saveSelection store the index unconditionally after the push.
            saveSelection(true);
        }

        public virtual int getLogInState()
        {
            // The result is 1, 2, 3, 4 or 6, and actionLogin branches on it. A fresh sign-in is
            // checked first and consumed by clearing m_justSignedIn, so it affects only one call.
            int state = 1;
            if (m_justSignedIn)
            {
                m_justSignedIn = false;
                // After a fresh sign-in, a verified hidden account without automatic restore asks
                // whether to restore (6). Otherwise it restores directly (2) and sets m_doRestore,
                // which the restore call in actionLogin and states 203 and 204 use.
                if (YahooManager.isHiddenAccountVerfied() && !m_restoreAutomaticly)
                {
                    state = 6;
                }
                else
                {
                    state = 2;
                    m_doRestore = true;
                }
            }
            else if (!s_comeFromeStartUp)
            {
                state = 1;
            }
            else
            {
                // A stored YID means a login is required (1). Otherwise a verified hidden account
                // gives 2 with recent activity or 6 without, the own-ID question state gives 4,
                // and anything else gives 3.
                string yid = YahooManager.getYID();
                if (yid != null && yid.Length > 0)
                {
                    state = 1;
                    m_isLoginRequired = true;
                }
                else if (YahooManager.isHiddenAccountVerfied())
                {
                    if (YahooManager.s_recentActivity)
                    {
                        state = 2;
                    }
                    else
                    {
                        state = 6;
                    }
                }
                else if (m_currentState == EXT_STATE_LOGIN_OWN_ID_QUESTION)
                {
                    state = 4;
                }
                else
                {
                    state = 3;
                }
            }
            return state;
        }

        public virtual void actionLogin()
        {
            // Every widget instance releases its resources before the sign-in screens are built.
            foreach (PanelController widget in smGetAllWidgetInstances())
            {
                widget.freeResources();
            }
            try
            {
                // startUpdate is paired with endUpdate in the finally block, so the skin UI leaves
                // update mode even if a step throws.
                SkinManager.inst().startUpdate();
                if (s_comeFromeStartUp)
                {
                    YahooManager.saveSignInState(true);
                }
                int loginState = getLogInState();
                // The login dialog is dropped for every outcome except a direct restore (2), and
                // it is popped only if it is the topmost component.
                if (m_loginDialog != null && loginState != 2)
                {
                    if (RallaLin.s_rallalin.peekComponent() == m_loginDialog)
                    {
                        RallaLin.s_rallalin.popComponent(m_loginDialogHandle);
                    }
                    m_loginDialog = null;
                }
                switch (loginState)
                {
                    case 3:
                        RallaLin.setStatusBarTitle(Str.t[1080]);
                        // Lock level 1 is taken before the question state is pushed with lock
                        // level 1.
                        smLock(1);
                        smPushState(smCreateUSI(WIDGET_ID, EXT_STATE_LOGIN_OWN_ID_QUESTION, 0), -1, null, 1, 1);
                        break;

                    case 6:
                        smLock(1);
                        RallaLin.setStatusBarTitle(Str.t[1393]);
                        smPushState(smCreateUSI(WIDGET_ID, EXT_STATE_LOGIN_RESTORE_QUESTION, 0), -1, null, 1, 1);
                        break;

                    case 2:
                        // A direct restore passes m_doRestore and marks the restore as done, so
                        // states 203 and 204 will not repeat it unless m_doRestore is set again.
                        RallaLin.startAllocRallaLinCall(m_doRestore, this, true);
                        m_allreadyDidRestore = true;
                        break;

                    case 1:
                        RallaLin.setStatusBarTitle(getWidgetTitle());
                        // If the panel is already in state 1, it pops back with flags 257 instead
                        // of pushing another login state on top.
                        if (m_currentState == 1)
                        {
                            smPopState(NO_RETURN_VALUE, null, 257, 1);
                        }
                        else
                        {
                            smPushState(smCreateUSI(WIDGET_ID, EXT_STATE_LOGIN, 0), -1, null, 257, 1);
                        }
                        break;

                    case 4:
                        // The interstitial is pushed without changing the status-bar title.
                        smPushState(smCreateUSI(WIDGET_ID, EXT_STATE_LOGIN_INTERSTITIAL, 0), -1, null, 1, 1);
                        break;

                    default:
                        RallaLin.setStatusBarTitle(getWidgetTitle());
                        break;
                }
                SkinManager.inst().invalidateCommands();
            }
            finally
            {
                SkinManager.inst().endUpdate();
            }
        }

        private void startOnlineHelp(int state, object data)
        {
            initBrowser();
            string url = "rallalin://help/3/Main";
            if (data != null)
            {
                string query = (string) data;
                if (query.Length > 0)
                {
                    url = url + "?" + query;
                }
            }
            // initBrowser runs first so that m_browserPanel exists when the help URL is loaded
            // under the title Str.t[528].
            m_browserPanel.loadComponent(url, false, false, Str.t[528], true);
        }
    }
}
