/*
 * Handles replies to mail tickets, key and layout events, back navigation and the per-mail actions
 * of the mail panel. ticketReturned is the hub. Each reply first clears the loading title. Error
 * codes are then mapped either to an error message or to a recovery step, and successful replies
 * are dispatched by ticket state ID to restart initialization, fetch, finish a send or refresh the
 * screen. Navigation runs through the PanelController state stack, whose state data is an object
 * array that goBack, shift, refreshAfterMoving and the key handler read and rewrite in place. Mail
 * actions either confirm first, by replacing the state and keeping a Wait dialog in m_clipboard
 * that carries the target folder ID, or call the mail manager directly and then refresh.
 */
using com.yahoo.go.skinui;
using javax.microedition.lcdui;
using javaNet.lang;
using com.yahoo.go.util;
using javaNet.util;
using com.yahoo.go.app.protocol;

namespace com.yahoo.go.app
{
    public partial class MailPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
    {

        #region ITicketListener

        /// <summary>
        /// Callback for each finished ticket. The local result is carried across cases: grouped
        /// error codes set it to a Str.t index and jump into case 0, where a value other than -1
        /// means "show an error" instead of "process a success". Example: errorCode 7 sets result
        /// to 530 and goes to case 0. There, if no component is on top and the panel is active, the
        /// reply shows Str.t[530] together with the server's errorMessage.
        /// </summary>
        public virtual void ticketReturned(Ticket ticket, int errorCode, string errorMessage)
        {
            // The state ID is read before anything else because the ticket variable is reassigned
            // further down when initialization restarts. The later switch must still act on the
            // reply that arrived.
            int ticketId = Ticket.getTicketStateID(ticket);
            // A non-null loading title was set by setLoadingTitle for a network ticket. It is
            // cleared on every reply, including failures and ignored ones, so the status bar is
            // never left showing a loading text. The status bar is only touched while this panel
            // is active.
            if (m_loadingTitle != null)
            {
                m_loadingTitle = null;
                if (isActivePanel())
                    RallaLin.setStatusBarTitle(null);
                SkinManager.inst().redrawScreen();
            }

            // Replies with state ID 255 are ignored unless they carry error code 14, which still
            // has to disable the service and return to the carousel.
            if (ticketId == 255 && errorCode != 14)
                return;

            // -1 means that no error title has been chosen. The error cases below set it to a
            // Str.t index before they fall into case 0.
            int result = -1;
            switch (errorCode)
            {
                // Error code 6 closes any wait dialog. If a send was pending, the flag is cleared
                // and state 5 is entered again with the current state data.
                case 6:
                    DialogBox.Cancel();
                    m_clipboard = null;
                    if (m_sendMailInProgress)
                    {
                        m_sendMailInProgress = false;
                        setState(5, PanelController.smGetStateData());
                    }
                    return;
                // Error code 14 disables the mail service, which also blocks re-initialization in
                // the success path. The panel then leaves for the carousel.
                case 14:
                    m_mailMan.disableService(true);
                    back2Carousel();
                    return;
                case 1:
                case 12:
                case 13:
                    // These three codes share one error title, and goto case 0 routes them to the
                    // common error display.
                    result = 296;
                    goto case 0;
                case 7:
                    result = 530;
                    goto case 0;
                case 3:
                case 4:
                case 8:
                case 9:
                case 10:
                case 11:
                    // Six codes share error title 50 and go on to the common display.
                    result = 50;
                    goto case 0;
                case 18:
                    result = 51;
                    goto case 0;
                case 17:
                    result = 52;
                    goto case 0;
                case 16:
                    // Error code 16 only navigates back, and only if this panel is on screen.
                    if (isActivePanel())
                        goBack();
                    return;
                case 2:
                    // Error code 2 leaves the switch, so only the final redraw after the switch
                    // runs.
                    break;
                // Case 0 serves both real successes (result still -1) and the errors redirected
                // above (result set).
                case 0:
                    if (result != -1)
                    {
                        // A failed reply for state 3 shows an error only if a send was pending. In
                        // that case the composed message is stored first and a new wait dialog
                        // replaces the old one, so the text is kept. Without a pending send the
                        // error is dropped silently.
                        if (ticketId == 3)
                        {
                            if (m_sendMailInProgress)
                            {
                                m_sendMailInProgress = false;
                                storeComposedMessage();
                                DialogBox.Cancel();
                                m_clipboard = DialogBox.Wait(this, Str.t[567], 64);
                            }
                            else
                                return;
                        }
                        // The message is shown only when no other component is on top and this
                        // panel is active, so it never stacks over another dialog.
                        if (RallaLin.s_rallalin.peekComponent() == null && isActivePanel())
                        {
                            this.showMessage(1, Str.t[result], errorMessage, new int[1]);
                        }
                        return;
                    }
                    // Either of Ticket.RALLALIN_INITIALIZED or Ticket.LOGGED_IN on a successful reply starts a fresh
                    // initialization. The last-update time comes from stored "mail.updatets" and
                    // falls back to the current time when nothing is stored.
                    if ((ticket.flags & Ticket.RALLALIN_INITIALIZED) == Ticket.RALLALIN_INITIALIZED ||
                        (ticket.flags & Ticket.LOGGED_IN) == Ticket.LOGGED_IN)
                    {
                        // Re-initialization needs a logged-in user and a service that error 14 has
                        // not disabled.
                        if (RallaLin.loggedIn() && !m_mailMan.m_serviceDisabled)
                        {
                            Long tsLong = (Long)StorageManager.getDataObject_NE("mail.updatets");
                            if (tsLong == null)
                            {
                                m_lastUpdate = javaNet.lang.System.currentTimeMillis();
                            }
                            else
                            {
                                m_lastUpdate = tsLong.longValue();
                            }
                            // The new ticket with state 10 goes to the mail manager, while
                            // ticketId still holds the state of the reply being handled.
                            ticket = Ticket.getUserTicket(10, this);
                            m_mailMan.initialize(ticket);
                            setLoadingTitle(ticket, Str.t[1379]);
                        }
                    }
                    // Success handling by the reply's state ID. Any ID not listed goes straight on
                    // to the screen update below.
                    switch (ticketId)
                    {
                        // State 16 initializes the mail manager if that has not happened yet, then
                        // shares the state-11 step that closes the wait dialog on the overview.
                        case 16:
                            if (!m_mailMan.m_initialized)
                            {
                                m_mailMan.initialize(ticket);
                            }
                            goto case 11;
                        case 11:
                            if (m_currentState == 0)
                            {
                                DialogBox.Cancel();
                                m_clipboard = null;
                            }
                            break;
                        case 6:
                            // States 6, 7 and 9 call fetchAction with 0, 1 and 2.
                            fetchAction(0);
                            break;
                        case 7:
                            fetchAction(1);
                            break;
                        case 9:
                            fetchAction(2);
                            break;
                        case 3:
                            // A successful send removes the stored draft under s_composeIdx. If
                            // the send was pending, a panel in state 5 closes its dialog and
                            // resets to the overview; any other state closes the composer.
                            com.yahoo.go.util.StorageManager.deleteDataObject_NE(s_composeIdx);
                            if (m_sendMailInProgress)
                            {
                                m_sendMailInProgress = false;
                                if (m_currentState == 5)
                                {
                                    DialogBox.Cancel();
                                    m_clipboard = null;
                                    PanelController.smResetState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1);
                                }
                                else
                                {
                                    this.closeComposer(false);
                                }
                            }
                            break;
                        case 4:
                            // State 4 returns before the screen update.
                            return;
                        case 17:
                            handleNewMail();
                            break;
                    }
                    // Only the active panel updates its screen.
                    if (isActivePanel())
                    {
                        // After a send the overview is rebuilt, or state 5 is reset to the
                        // overview, and then feedback is shown. The return skips the general
                        // update below.
                        if (ticketId == 3)
                        {
                            if (m_currentState == 0)
                            {
                                RallaLin.s_rallalin.updateContent();
                            }
                            else if (m_currentState == 5)
                            {
                                PanelController.smResetState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1);
                            }
                            DialogBox.Feedback(this, Str.t[568]);
                            return;
                        }
                        if (ticketId == 15)
                        {
                            // For state 15, errorMessage is passed on to paintBodySnippet as the
                            // text it paints.
                            paintBodySnippet(errorMessage);
                            return;
                        }
                        // A new-mail reply (state 17) rebuilds the overview only when it shows the
                        // inbox from start index 0. The state data holds the folder ID at [0] and
                        // the start index at [1]. Anywhere else the screen is left as it is.
                        if (ticketId == 17)
                        {
                            if (m_currentState == 0)
                            {
                                object[] data = (object[])PanelController.smGetStateData();
                                if (data != null)
                                {
                                    int idx = ((Integer)data[1]).intValue();
                                    string folderId = (string)data[0];
                                    if (idx == 0 && folderId != null && folderId.Equals(m_mailMan.m_inboxId))
                                    {
                                        RallaLin.s_rallalin.updateContent();
                                        return;
                                    }
                                }
                            }
                        }
                        else if (ticketId != 10 && ticketId != 13 || m_currentState == 0)
                        {
                            RallaLin.s_rallalin.updateContent();
                        }
                    }
                    return;
                default:
                    return;
            }

            // Reached only through error code 2 breaking out of the switch.
            SkinManager.inst().redrawScreen();
            return;
        }
        #endregion

        /// <summary>
        /// Back navigation chosen by panel state and, in the overview, by the mode ID of the
        /// current USI. In overview mode 0 the order is: a later page goes back one page, a folder
        /// other than the inbox switches to the inbox, and the first page of the inbox leaves for
        /// the carousel. Modes 5 and 7 step back one mode and keep the same state data.
        /// </summary>
        private void goBack()
        {
            switch (m_currentState)
            {
                case 0:
                    if (m_passion_center != null)
                    {
                        switch (PanelController.smGetUSIModeId(PanelController.smGetUSI()))
                        {
                            case 0:
                                object[] data = (object[])PanelController.smGetStateData();
                                int idx = ((Integer)data[1]).intValue();
                                string folderId = (string)data[0];
                                // idx is the start index of the page. shift(false) pages back by
                                // MAX_ON_PAGE, but only if the result stays at zero or above.
                                if (idx > 0)
                                {
                                    m_passion_center.selectFirstItem();
                                    shift(false);
                                }
                                else if (folderId != null && folderId.Equals(m_mailMan.m_inboxId))
                                {
                                    this.back2Carousel();
                                }
                                else
                                {
                                    this.actionOpenFolder(m_mailMan.m_inboxId);
                                }
                                break;
                            case 5:
                                // Mode 5 clears the email marks before returning to mode 0 with
                                // the same data.
                                setEmailSelection(m_passion_center, false);
                                PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1, PanelController.smGetStateData());
                                break;
                            case 7:
                                // Mode 7 returns to mode 5 and keeps the state data.
                                PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 5), -1, PanelController.smGetStateData());
                                break;
                        }
                    }
                    break;
                case 6:
                    // States 6, 2 and 3 just pop the state stack.
                    PanelController.smPopState();
                    break;
                case 2:
                    PanelController.smPopState();
                    break;
                case 3:
                    PanelController.smPopState();
                    break;
                case 4:
                case 7:
                    // States 4 and 7 ask before leaving when the current email is ready to save.
                    // The display is set back to the skin first, because a text box may be
                    // current, and the wait dialog gets action ID 32 so its answer can be told
                    // apart. Otherwise the state is popped without asking.
                    if (isCurrentEmailReadyToSave())
                    {
                        RallaLin.s_display.setCurrent(SkinManager.inst());
                        m_clipboard = DialogBox.Wait(this, Str.t[565], 12);
                        m_clipboard.setActionId(32);
                    }
                    else
                        PanelController.smPopState();
                    break;
                case 5:
                    // State 5 always asks with the same dialog and action ID 32, without checking
                    // readiness.
                    m_clipboard = DialogBox.Wait(this,
                        Str.t[565],
                        12);
                    m_clipboard.setActionId(32);
                    break;
            }
        }

        public override string ToString()
        {
            // Uses the panel title, so the same state-dependent rules apply.
            return getTitle();
        }

        /// <summary>
        /// States 24, 22, 23 and 251 have fixed titles. Otherwise a non-empty loading title wins
        /// over m_title, and Str.t[1375] is the fallback when neither is set.
        /// </summary>
        public override string getTitle()
        {

            if (m_currentState == 24)
            {
                return Str.t[Str.YAHOO_MAIL_ASK_FOR_CONFIRMATION_TITLE];
            }
            else if (m_currentState == 22)
            {
                return Str.t[1255];
            }
            else if (m_currentState == 23)
            {
                return Str.t[1261];
            }
            else if (m_currentState == 251)
            {
                return Str.t[1220];
            }
            else
            {
                if (m_loadingTitle != null && m_loadingTitle.Length > 0)
                    return m_loadingTitle;

                if (m_title != null)
                    return m_title;
            }
            return Str.t[1375];
        }

        public override bool onPanelKeyEvent()
        {

            return false;
        }

        public virtual bool isPanelMode()
        {
            return false;
        }

        public virtual bool onPointerPressEvent(int x, int y)
        {
            return false;
        }

        /// <summary>
        /// Always reports the key as unhandled by returning false, and acts only through side
        /// effects. It does nothing while a menu bar menu or a component on top is active.
        /// </summary>
        public virtual bool onKeyPressEvent(int key, int gameAction)
        {
            Component c = SkinManager.inst().getCommandBar();
            if (c is SkinMenuBar
                    && SkinMenuBar.isMenuActive())
            {
                return false;
            }
            if (RallaLin.s_rallalin.peekComponent() != null)
            {
                return false;
            }

            // In the email view (state 2), key index 0 steps to the previous email and 2 to the
            // next. The data used: [0] the shown email with its position at [2], [3] a flag reset
            // to FALSE, [4] a bookmark cleared to null, and [5] the total. Example: with total 5
            // at position 3, index 2 moves to 4. Pressing it again does nothing, because 4 is not
            // below total - 1.
            if (m_currentState == 2)
            {
                int idx = Util.getIdxFromKey(key);
                if (idx == 0 || idx == 2)
                {
                    object[] data = (object[])PanelController.smGetStateData();
                    data[3] = Boolean.FALSE;
                    data[4] = null;
                    int total = ((Integer)data[5]).intValue();
                    object[] state = (object[])data[0];
                    int position = ((Integer)state[2]).intValue();
                    if (idx == 0 && position > 0)
                    {
                        if (position > 0)
                        {
                            position--;
                        }
                        else
                        {
                            position = 0;
                        }
                        this.setInboxIndex();
                        // The new email array keeps only the folder ID at [1] and sets the
                        // position at [2]. Entries [0] and [3] are null, and updateContent
                        // rebuilds the view from this.
                        data[0] = new object[]{null, state[1], new Integer(position), null};
                        RallaLin.s_rallalin.updateContent();
                    }
                    else if (idx == 2 && position < total - 1)
                    {
                        if (position < total - 1)
                        {
                            position++;
                        }
                        else
                        {
                            position = total - 1;
                        }
                        this.setInboxIndex();
                        data[0] = new object[]{null, state[1], new Integer(position), null};
                        RallaLin.s_rallalin.updateContent();
                    }
                }
            }
            return false;
        }

        #region ILayoutListener

        /// <summary>
        /// States 2, 4, 6 and 7 ignore the event. Other states select the first item when bTop is
        /// true and the last item otherwise.
        /// </summary>
        public override void selectionExceeds(Layout layout, bool bTop)
        {
            switch (m_currentState)
            {
                case 2:
                case 4:
                case 6:
                case 7:
                    break;
                default:
                    if (bTop)
                        layout.selectFirstItem();
                    else
                        layout.selectLastItem();
                    break;
            }
        }

        /// <summary>
        /// Only state 0 reacts. In modes 0 and 4 the commands follow the focused item. An email
        /// item (an FTIControl with action ID 0) gets mail commands, using its read flag from
        /// m_UserData, which counts as TRUE when missing or not a Boolean. Any other item gets the
        /// non-mail commands, unless a popup is open. Modes 0, 4 and 5 then remember the selected
        /// index.
        /// </summary>
        public override void selectionChanged(Layout layout, Component component)
        {
            switch (m_currentState)
            {
                case 0:
                    {
                        switch (PanelController.smGetUSIModeId(PanelController.smGetUSI()))
                        {
                            case 0:
                            case 4:
                                if (component is FTIControl && component.getActionId() == 0)
                                {
                                    Boolean isReadB = Boolean.TRUE;
                                    if (component.m_UserData != null && component.m_UserData is Boolean)
                                        isReadB = (Boolean)(component.m_UserData);
                                    this.addCommandsToLayoutOfOverviewOnMail(layout, isReadB.booleanValue());
                                }
                                else if (this.m_popup == null)
                                {
                                    this.addCommandsToLayoutOfOverviewNotOnMail(layout);
                                }
                                SkinManager.inst().invalidateCommands();
                                goto case 5;
                            case 5:
                                if (m_passion_center != null)
                                    m_folderIndex = m_passion_center.getSelectedIndex();
                                break;

                        }

                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The reply to either ticket comes back through ticketReturned. If the mail manager is not
        /// initialized, initialization starts with a state-10 ticket. Otherwise the folder is
        /// flagged for refresh and pending commands are checked with a state-14 ticket.
        /// </summary>
        public override void refresh()
        {
            DataTracking.newFunction(9, 3, null);
            if (!m_mailMan.m_initialized)
            {
                Ticket tk = Ticket.getUserTicket(10, this);
                m_mailMan.initialize(tk);
                setLoadingTitle(tk, Str.t[1379]);
            }
            else
            {
                m_mailMan.flagFolderToRefresh();
                Ticket tk = Ticket.getUserTicket(14, this);
                checkForPendingCommands(tk);
            }
        }

        /// <summary>
        /// Passes false as the second argument, where back2Carousel passes true. It then sets the
        /// loading title, which only takes effect for network tickets, and redraws so the title
        /// appears.
        /// </summary>
        public virtual void checkForPendingCommands(Ticket ticket)
        {
            this.m_mailMan.checkForPendingCommands(ticket, false);
            setLoadingTitle(ticket, Str.t[1376]);
            SkinManager.inst().redrawScreen();
        }

        public override string getDataTrackingProperty()
        {
            return DataTracking.getInternalProperty(9);
        }

        public override string getDataTrackingWidgetId()
        {
            return DataTracking.getInternalWidgetId(9);
        }

        public override short getPlacementID()
        {
            return STATEFLAG_HIDE_MENU_GLOBAL;
        }

        /// <summary>
        /// On a screen error, removes the message and the loading animation. If this panel is
        /// active it also navigates back through goBack.
        /// </summary>
        public override void errorHandler(int screentype)
        {
            removeMessage();
            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
            if (isActivePanel())
                this.goBack();
        }

        /// <summary>
        /// Routes the selected link of an FTIControl by URL scheme. tel: is opened directly.
        /// mailto: opens the composer with the text after the 7-character prefix as recipient. http
        /// and https open in the browser, using the signature path only when a signature exists.
        /// Anything else shows an error. Controls without sub-items, and items that are not
        /// FTIControl, are ignored.
        /// </summary>
        private void handleLinkActionInControl(Component item)
        {
            if (item is FTIControl)
            {
                FTIControl r = (FTIControl)item;
                if (r.getNumSubItems() == 0)
                    return;
                string urlString = r.getSelectedLinkURL();
                if (urlString.StartsWith("tel:"))
                {
                    RallaLin.s_rallalin.openURL(urlString, false, null);
                }
                else if (urlString.StartsWith("mailto:"))
                {
                    // The recipient goes into slot 1 of the string array at [0].
                    // convertComposerData turns this into the data that state 4 expects.
                    object[] data = new object[]{new string[]{null, urlString.Substring(7)}, null, null, null};
                    this.setState(4, convertComposerData(data));
                }
                else if (urlString.StartsWith("http://") || urlString.StartsWith("https://"))
                {
                    string signature = r.getSelectedLinkSignature();
                    bool useYsnp = true;
                    if (Util.isEmpty(signature))
                    {
                        useYsnp = false;
                    }
                    this.actionOpenURL(null, urlString, signature, useYsnp, false);
                }
                else
                {
                    this.showMessage(1, Str.t[296], new int[]{-1});
                }
            }
        }

        /// <summary>
        /// The call key acts only in states 2 and 6. There it is always consumed, even when no item
        /// is selected.
        /// </summary>
        public override bool handleCallKey()
        {
            if (m_currentState != 2 && m_currentState != 6)
            {
                return false;
            }

            Layout content = (Layout)RallaLin.s_navContent.getContent();
            if (content.getSelectedItem() == null)
                return true;
            Component item = content.getSelectedItem();
            this.handleLinkActionInControl(item);
            return true;
        }

        public override void handleDeleteKey()
        {
            // Delete maps to command 725, unless a popup is open.
            if (this.m_popup == null)
                commandAction(PanelController.id2cmd(725), SkinManager.inst());
        }

        public override bool handleTrackWheelClick()
        {
            return false;
        }

        #region IIdleTimeListener

        /// <summary>
        /// Returns true while the mail manager's idle check asks to continue. Otherwise it checks
        /// for unread mail when m_needToCheckForNewMail is set, and returns false.
        /// </summary>
        public virtual bool onIdle(long time)
        {
            bool startIdleCheck = m_mailMan.doIdleCheck();
            if (startIdleCheck)
                return true;
            if (RallaLin.s_rallalin.m_needToCheckForNewMail)
            {
                m_mailMan.checkForUnreadMails();
            }
            return false;

        }

        public virtual void onHibernation(long time)
        {
        }

        public virtual void onWakeup(long time)
        {
        }

        public virtual bool onUpdate(long time)
        {
            return false;
        }
        #endregion

        public override bool isManagerInstanceUsed(AbstractManager manager)
        {
            // A reference comparison against this panel's own mail manager.
            return m_mailMan == manager;
        }

        /// <summary>
        /// States 2, 4, 5, 6 and 7 have no search context (null); all other states use "mail".
        /// </summary>
        public override string getOneSearchContext()
        {
            switch (m_currentState)
            {
                case 2:
                case 4:
                case 5:
                case 6:
                case 7:
                    return null;
                default:
                    return "mail";
            }
        }

        /// <summary>
        /// Clears the remembered selection and sends pending commands with a state-10 ticket,
        /// passing true as the second argument. The loading title depends on whether a pending
        /// action was found. The browser and the loading animation are closed before the panel
        /// returns to the carousel.
        /// </summary>
        public virtual void back2Carousel()
        {
            m_folderIndex = -1;
            Ticket ticket = Ticket.getUserTicket(10);

            bool pendingActionFound = m_mailMan.checkForPendingCommands(ticket, true);
            setLoadingTitle(ticket, pendingActionFound ? Str.t[1384] : Str.t[1379]);

            closeBrowser();
            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
            RallaLin.backToCarousel();
        }

        public override string getCarouselImageName()
        {
            return "yicon://mail/mail";
        }

        public override void freePanelResources()
        {
            // Drops the two cached image holders so their images can be released.
            mImageHolderCheck = null;
            mImageHolderUncheck = null;
        }

        /// <summary>
        /// A null layout is left alone. Otherwise the text is added as an FTIControl when present,
        /// and the layout gets only command 13, with this panel as listener.
        /// </summary>
        private void createErrorScreen(Layout layout, string text)
        {
            if (layout != null)
            {
                if (text != null)
                {
                    layout.addChild(new FTIControl(text, null, 0, -1, STATEFLAG_HIDE_ONESEARCH));
                }
                layout.setCommandListener(this);
                layout.setCommands(new javax.microedition.lcdui.Command[]{PanelController.id2cmd(13)});
            }
        }

        /// <summary>
        /// Builds control markup delimited by ESC (char 27): an i:0 tag, then a CT tag that is 2
        /// when attribute bit 0x1 is set and 0 otherwise, the sender between S:1 and S0, a newline,
        /// and the subject between the same S tags with CT 0.
        /// </summary>
        private StringBuffer getESCSequenceForControl(int attributes, string subject, string sender)
        {
            StringBuffer buf = new StringBuffer();
            buf.append((char)27).append("i:").append(0)
                   .append((char)27).append((char)27).append("CT:")
                   .append((attributes & 0x00000001) != 0 ? 2 : 0)
                   .append((char)27).append((char)27).append("S:1")
                   .append((char)27)
                   .append(sender)
                   .append((char)27).append("S0")
                   .append((char)27).append('\n')
                   .append((char)27).append("CT:")
                   .append(0)
                   .append((char)27).append((char)27).append("S:1")
                   .append((char)27)
                   .append(subject)
                   .append((char)27).append("S0")
                   .append((char)27);
            return buf;
        }

        /// <summary>
        /// m_folderIndex -1 drops the remembered selection. In the overview the state data is
        /// edited in place (folder ID at [0], start index 0 at [1]) and the content rebuilt. In any
        /// other state the stack is reset to the overview, which forgets folderId.
        /// </summary>
        private void actionOpenFolder(string folderId)
        {
            this.m_folderIndex = -1;
            if (m_currentState == 0)
            {
                object[] data = (object[])PanelController.smGetStateData();
                data[1] = new Integer(0);
                data[0] = folderId;
                RallaLin.s_rallalin.updateContent();
            }
            else
            {
                PanelController.smResetState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1);
            }
        }

        /// <summary>
        /// Enters selection mode 5 with the same state data and preselects the given item. A
        /// negative index leaves the selection as it is.
        /// </summary>
        private void actionOpenEmailSelection(int selectionIndex)
        {
            PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 5), -1,
                                  PanelController.smGetStateData());
            if (selectionIndex >= 0)
                m_passion_center.selectItem(selectionIndex);
        }

        /// <summary>
        /// Only email arrays with exactly four elements open. The pushed state-2 data has the
        /// layout that onKeyPressEvent and refreshAfterMoving read: [0] email, [1] null, [2] the
        /// character count EMAIL_DETAIL_CHARS, [3] FALSE, [4] null bookmark, [5] the total count.
        /// </summary>
        private void actionOpenEmail(object[] selectedEmail, int total)
        {
            if (selectedEmail != null && selectedEmail.Length == 4)
            {
                object[] data = new object[]{selectedEmail, null, new Integer(EMAIL_DETAIL_CHARS), Boolean.FALSE, null, new Integer(total)};
                PanelController.smPushState(PanelController.smCreateUSI(WIDGET_ID, 2, 0), -1, data);
            }
        }

        /// <summary>
        /// Raises the character count at [2] by another EMAIL_DETAIL_CHARS and stores the current
        /// bookmark at [4] before the view is rebuilt.
        /// </summary>
        private void actionOpenEmailMore()
        {
            object[] data = (object[])PanelController.smGetStateData();
            int nbMsg = ((Integer)data[2]).intValue();
            data[2] = new Integer(nbMsg + EMAIL_DETAIL_CHARS);
            if (m_passion_center != null)
                data[4] = m_passion_center.getBookmarkFromState();
            RallaLin.s_rallalin.updateContent();
        }

        private void actionComposeMessage(string message)
        {
            // Mode 2 of the current state is recorded before the text box takes over the display.
            PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, m_currentState, 2), -1,
                                 PanelController.smGetStateData(), 0);
            TextBox composer = createScreenTextBox(Str.t[1304], message, 4096, 0);
            RallaLin.s_display.setCurrent(composer);
        }

        /// <summary>
        /// The image view (state 3) gets the attachment data and a FALSE flag.
        /// </summary>
        private void actionOpenImageAttachment(object data)
        {
            setState(3, new object[]{data, Boolean.FALSE});
        }

        /// <summary>
        /// Zero emails does nothing. With confirmation enabled, mode 7 is entered and a wait dialog
        /// is shown, with singular or plural text by count, holding the trash folder ID as its
        /// attribute. Without confirmation the marked emails move to trash at once through
        /// processEmails with action 24.
        /// </summary>
        private void actionDeleteEmails(int numberOfEmails)
        {
            if (numberOfEmails > 0)
            {
                if (RallaLin.s_rallalin.askForConfirmationInMail())
                {
                    PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 7),
                                        -1, PanelController.smGetStateData());
                    m_clipboard = DialogBox.Wait(this,
                        numberOfEmails > 1 ? Str.t[562] : Str.t[546],
                        12);
                    m_clipboard.setAttribute(m_mailMan.getFidByType("trash"));
                }
                else
                {
                    this.processEmails(this.m_passion_center, 24, m_mailMan.getFidByType("trash"));
                }
            }
        }

        /// <summary>
        /// Same flow as actionDeleteEmails, but the target is the folder of type "bulk", with its
        /// own singular and plural texts.
        /// </summary>
        private void actionSpamEmails(int numberOfEmails)
        {
            if (numberOfEmails > 0)
            {
                if (RallaLin.s_rallalin.askForConfirmationInMail())
                {
                    PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 7), -1,
                                        PanelController.smGetStateData());
                    m_clipboard = DialogBox.Wait(this,
                        numberOfEmails > 1 ? Str.t[570] : Str.t[559],
                        12);
                    m_clipboard.setAttribute(m_mailMan.getFidByType("bulk"));
                }
                else
                {
                    this.processEmails(this.m_passion_center, 24, m_mailMan.getFidByType("bulk"));
                }
            }
        }

        /// <summary>
        /// Same flow with a caller-given target folder. The folder ID travels on the dialog until
        /// the user confirms.
        /// </summary>
        private void actionMoveEmails(int numberOfEmails, string targetFid)
        {
            if (numberOfEmails > 0)
            {
                if (RallaLin.s_rallalin.askForConfirmationInMail())
                {
                    PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 7), -1,
                                        PanelController.smGetStateData());
                    m_clipboard = DialogBox.Wait(this,
                            numberOfEmails > 1 ? Str.t[563] : Str.t[560],
                        12);
                    m_clipboard.setAttribute(targetFid);
                }
                else
                {
                    this.processEmails(this.m_passion_center, 24, targetFid);
                }
            }
        }

        private void actionAddSubject(string subject)
        {
            // Records mode 1 of the current state before showing the subject text box.
            PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, m_currentState, 1), -1,
                                PanelController.smGetStateData(), 0);
            TextBox composer = createScreenTextBox(Str.t[1306], subject, STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT, 0);
            RallaLin.s_display.setCurrent(composer);
        }

        /// <summary>
        /// With confirmation enabled, the target folder ID is kept on the dialog in mode 2 of the
        /// current state and nothing moves yet. Otherwise message mid moves from fid to targetFid
        /// and the view is refreshed.
        /// </summary>
        private void actionMoveEmail(string targetFid, string mid, string fid)
        {
            if (RallaLin.s_rallalin.askForConfirmationInMail())
            {
                PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, m_currentState, 2), -1,
                                        PanelController.smGetStateData());
                m_clipboard = DialogBox.Wait(this, Str.t[560], 12);
                m_clipboard.setAttribute(targetFid);
                return;
            }
            m_mailMan.moveEmail(mid, fid, targetFid);
            refreshAfterMoving();
        }

        /// <summary>
        /// The email comes from state data [0] in the email view, or from the focused item in the
        /// overview. Its [0] is the message ID and its [1] the current folder. In any other state,
        /// or when nothing is focused, nothing moves.
        /// </summary>
        private void actionDeleteEmail()
        {
            if (RallaLin.s_rallalin.askForConfirmationInMail())
            {
                PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, m_currentState, 2), -1,
                                    PanelController.smGetStateData());
                m_clipboard = DialogBox.Wait(this, Str.t[546], 12);
                m_clipboard.setAttribute(m_mailMan.getFidByType("trash"));
                return;
            }
            object[] data = null;
            if (m_currentState == 2)
            {
                object[] state = (object[])PanelController.smGetStateData();
                data = (object[])state[0];
            }
            else if (m_currentState == 0)
            {
                data = getFocusedMail();
            }
            if (data != null)
            {
                m_mailMan.moveEmail((string)data[0], (string)data[1], m_mailMan.getFidByType("trash"));
                refreshAfterMoving();
            }
        }

        /// <summary>
        /// Mirrors actionDeleteEmail but targets the folder of type "bulk".
        /// </summary>
        private void actionMarkSpam()
        {
            if (RallaLin.s_rallalin.askForConfirmationInMail())
            {
                PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, m_currentState, 2), -1,
                                    PanelController.smGetStateData());
                m_clipboard = DialogBox.Wait(this, Str.t[559], 12);
                m_clipboard.setAttribute(m_mailMan.getFidByType("bulk"));
                return;
            }
            object[] data = null;
            if (m_currentState == 2)
            {
                object[] state = (object[])PanelController.smGetStateData();
                data = (object[])state[0];
            }
            else if (m_currentState == 0)
            {
                data = getFocusedMail();
            }
            if (data != null)
            {
                m_mailMan.moveEmail((string)data[0], (string)data[1], m_mailMan.getFidByType("bulk"));
                refreshAfterMoving();
            }
        }

        /// <summary>
        /// After a move the email view stays at the same position unless the email was the last
        /// one, in which case it steps back one. A negative result pops the view. Example: total 3
        /// at position 2 gives 1; total 1 at position 0 gives -1, which pops.
        /// </summary>
        private void refreshAfterMoving()
        {
            switch (m_currentState)
            {
                case 2:
                    object[] data = (object[])PanelController.smGetStateData();
                    int total = ((Integer)data[5]).intValue();
                    object[] state = (object[])data[0];
                    int position = ((Integer)state[2]).intValue();
                    if (position == total - 1)
                    {
                        position--;
                        this.setInboxIndex();
                    }
                    if (position < 0)
                    {
                        PanelController.smPopState();
                        return;
                    }
                    data[0] = new object[]{null, state[1], new Integer(position), null};
                    // Outside mode 0 the state is replaced to return to mode 0; in mode 0 the
                    // content is rebuilt in place.
                    if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) != 0)
                    {
                        PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 2, 0), -1,
                                            PanelController.smGetStateData());
                    }
                    else
                    {
                        RallaLin.s_rallalin.updateContent();
                    }
                    break;
                case 0:
                    if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) != 0)
                    {
                        PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1,
                                            PanelController.smGetStateData());
                    }
                    else
                    {
                        RallaLin.s_rallalin.updateContent();
                    }
                    break;
                default:
                    // Any other state goes back to the overview through a stack reset.
                    PanelController.smResetState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1);
                    break;
            }
        }

        /// <summary>
        /// The loading title is only set for tickets that carry Ticket.NETWORK. Other tickets load without
        /// changing the title.
        /// </summary>
        private void setLoadingTitle(Ticket ticket, string title)
        {
            // A null ticket or title leaves the current loading title unchanged.
            if (ticket != null && title != null)
            {
                if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
                {
                    m_loadingTitle = title;
                    if (isActivePanel())
                        RallaLin.setStatusBarTitle(m_loadingTitle);
                }
            }
        }
        private Layout createLoadingScreen(int type, string[] text)
        {
            // Stops any running loading animation before another one is created. The text array is
            // passed on when present.
            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
            if (text != null)
                return PanelController.createAnimLoadingScreen(type, text, false, this, this);
            return PanelController.createAnimLoadingScreen(type, null, false, this, this);
        }

        /// <summary>
        /// Icon precedence is bit 4, then 8, then 1, with bit 16 choosing the attachment variant;
        /// no bit gives the read icon. Example: attributes 0x15 (16, 4 and 1) gives the
        /// reply-with-attachment icon, because bit 4 is checked before bit 1.
        /// </summary>
        private ImageHolder getImageByAttributes(int pAttributes)
        {
            ImageHolder img = null;
            bool hasAttachement = false;

            hasAttachement = ((pAttributes & 16) != 0);
            if ((pAttributes & 4) != 0)
            {
                if (hasAttachement)
                    img = getImageHolderReplyMailAttachement();
                else
                    img = getImageHolderReplyMail();
            }
            else if ((pAttributes & 8) != 0)
            {
                if (hasAttachement)
                    img = getImageHolderForwardMailAttachement();
                else
                    img = getImageHolderForwardMail();
            }
            else if ((pAttributes & 1) != 0)
            {
                if (hasAttachement)
                    img = getImageHolderUnreadMailAttachement();
                else
                    img = getImageHolderUnreadMail();
            }
            else
            {
                if (hasAttachement)
                    img = getImageHolderReadMailAtachement();
                else
                    img = getImageHolderReadMail();
            }
            return img;
        }

        /// <summary>
        /// Uses mail[2] and falls back to mail[1] when [2] is null or empty.
        /// </summary>
        private string formatMailAddressForDisplay(object[] mail)
        {
            string sender = (string)mail[2];
            if (Util.isEmpty(sender))
                sender = (string)mail[1];
            return sender;

        }

        /// <summary>
        /// Pages the overview by MAX_ON_PAGE only while the new start stays in range: forward needs
        /// start + MAX_ON_PAGE &lt; nbMsg, back needs start - MAX_ON_PAGE &gt;= 0. Example: start 0
        /// with nbMsg equal to MAX_ON_PAGE has no next page. After a page forward m_folderIndex is
        /// -1; after a page back it is int.MaxValue.
        /// </summary>
        private void shift(bool next)
        {
            if (m_currentState == 0)
            {
                object[] data = (object[])PanelController.smGetStateData();
                int startMsg = ((Integer)data[1]).intValue();
                int nbMsg = ((Integer)data[2]).intValue();
                if ((startMsg + MAX_ON_PAGE < nbMsg && next == true) ||
                    (startMsg - MAX_ON_PAGE >= 0 && next == false))
                {
                    int shift;
                    if (next)
                        shift = MAX_ON_PAGE;
                    else
                        shift = -MAX_ON_PAGE;
                    data[1] = new Integer(startMsg + shift);
                    this.m_folderIndex = next ? -1 : int.MaxValue;
                    RallaLin.s_rallalin.updateContent();
                }
            }
        }

        private void showSignUp()
        {
            // Pushes a state for another widget ID onto the stack instead of changing this panel's
            // state.
            object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 207, 0);
            PanelController.smPushState(usi, -1);
        }

        /// <summary>
        /// Counts email items (action ID 0) whose attribute bit 0x2 is set. As a side effect it
        /// stores the selected index in m_folderIndex. Items whose attribute data fails the casts
        /// are skipped by the empty catch. A null layout gives 0.
        /// </summary>
        private int anyMarkedEmails(Layout layout)
        {
            if (layout == null)
                return 0;

            int attributes;
            int nbSelectedMsg = 0;
            int nbMsg = layout.size();

            this.m_folderIndex = layout.getSelectedIndex();
            for (int i = 0; i < nbMsg; i++)
            {
                try
                {
                    Component item = layout.elementAt(i);
                    if (item.getActionId() == 0)
                    {
                        object[] info = (object[])item.getAttribute();
                        attributes = ((Integer)info[4]).intValue();
                        if ((attributes & 0x00000002) != 0)
                        {
                            nbSelectedMsg++;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
            return nbSelectedMsg;
        }

        /// <summary>
        /// Collects the message IDs ([5]) and space IDs ([6]) of marked email items and applies the
        /// action in one manager call. The space ID of the first marked item is used for all of
        /// them. Action 24 moves, and the two mark actions set the read flag.
        /// </summary>
        private void processEmails(Layout layout, int action, string folderId)
        {
            if (layout != null)
            {
                int attributes;
                int nbSelectedMsg = 0;
                int nbMsg = layout.size();
                Component item;
                object[] info;
                Vector mids = new Vector();
                Vector spaceids = new Vector();
                for (int i = 0; i < nbMsg; i++)
                {
                    item = layout.elementAt(i);
                    if (item.getActionId() == 0)
                    {
                        // nbSelectedMsg counts every email item, marked or not. The comparison
                        // below is therefore true only when all listed emails were marked.
                        nbSelectedMsg++;
                        info = (object[])item.getAttribute();
                        attributes = ((Integer)info[4]).intValue();
                        if ((attributes & 0x00000002) == 0x00000002)
                        {
                            string mid = (string)info[5];
                            string spaceid = (string)info[6];
                            mids.addElement(mid);
                            spaceids.addElement(spaceid);
                        }
                    }
                }

                if (spaceids.size() > 0 && mids.size() > 0)
                {
                    if (action == 24)
                    {
                        m_mailMan.moveEmails(mids, (string)spaceids.elementAt(0), folderId);
                    }
                    else if (action == ACTION_MARKASREAD)
                    {
                        m_mailMan.setReadEmails(mids, (string)spaceids.elementAt(0), true);
                    }
                    else if (action == ACTION_MARKASUNREAD)
                    {
                        m_mailMan.setReadEmails(mids, (string)spaceids.elementAt(0), false);
                    }
                    // When every email on the page was acted on, the panel pages back and returns
                    // to overview mode 0, by replacing the state in state 0 outside mode 0 and by
                    // a stack reset otherwise.
                    if (spaceids.size() == nbSelectedMsg ||
                        mids.size() == nbSelectedMsg)
                    {
                        this.shift(false);
                        if (m_currentState == 0 &&
                            PanelController.smGetUSIModeId(PanelController.smGetUSI()) != 0)
                        {
                            PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 0), -1,
                                    PanelController.smGetStateData());
                        }
                        else
                        {
                            PanelController.smResetState(new object[][]{PanelController.smCreateUSI(WIDGET_ID, 0, 0)}, -1,
                                    PanelController.smGetStateData());
                        }
                        return;
                    }
                }
            }
            // Reached with a null layout, with nothing marked, or when only some emails were acted
            // on. From the overview, mode 7 returns to mode 5, while modes 0 and 5 rebuild the
            // content.
            if (m_currentState == 0)
            {

                switch (PanelController.smGetUSIModeId(PanelController.smGetUSI()))
                {
                    case 7:
                        PanelController.smReplaceState(PanelController.smCreateUSI(WIDGET_ID, 0, 5), -1,
                                            PanelController.smGetStateData());
                        break;
                    case 0:
                    case 5:
                        RallaLin.s_rallalin.updateContent();
                        break;
                    default:
                        break;
                }
            }

        }

    }
}
