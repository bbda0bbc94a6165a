/*
 * Dispatches the mail panel's softkey and menu commands to actions, based on the panel's current
 * state and, for some states, the mode id of the current state-machine entry. commandAction first
 * passes every command to the base class. It then handles two commands that apply in any state,
 * and after that switches on m_currentState; state 0 and states 4/7 also switch on
 * PanelController.smGetUSIModeId. The branches read and change the object[] returned by
 * PanelController.smGetStateData, whose slot layout differs by state. They share the
 * m_popup/m_popupId pair, the m_clipboard dialog and m_sendMailInProgress. The private helpers
 * further down validate recipients, resubmit a send with a captcha code, route reply and forward,
 * and offer a stored draft.
 */
using System;
using com.yahoo.go.skinui;
using javax.microedition.lcdui;
using javaNet.util;
using com.yahoo.go.util;
using javaNet.lang;
using com.yahoo.go.app.protocol;
using javax.microedition.io;
namespace com.yahoo.go.app
{
    public partial class MailPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
    {
        /// <summary>
        /// Every branch either returns or breaks out to the end of the method, so a command never
        /// falls through into another state's case. Unrecognised commands are ignored without any
        /// feedback.
        /// </summary>
        public override void commandAction(Command cmd, Displayable disp)
        {
            // The base class sees the command before any local handling, so its side effects
            // happen even for commands this method then consumes.
            base.commandAction(cmd, disp);
            // Command 772 is checked in every state. In composer states 4 and 7, when the draft
            // can be saved, a wait dialog tagged with action id 33 is stored in m_clipboard and
            // the method returns without calling back2Carousel. In all other cases it goes
            // straight back to the carousel.
            if (isCmd(cmd, 772))
            {
                if (m_currentState == 4 || m_currentState == 7)
                {
                    if (isCurrentEmailReadyToSave())
                    {
                        m_clipboard = DialogBox.Wait(this, Str.t[565], 12);
                        m_clipboard.setActionId(33); //ACTION_COMPOSER_BACK_TO_CAROUSEL
                        return;
                    }
                }
                back2Carousel();
                return;
            }
            // This command is handled before the state switch, so in every state it only opens
            // RallaLin's one-search popup for "mail" with the current state number and nothing
            // else.
            if (isCmd(cmd, MailPanel.ACTION_MARKASUNREAD))
            {
                RallaLin.s_rallalin.showOneSearchPopUp("mail", m_currentState);
                return;
            }
            // Each case below keeps its own meaning for the state-data slots. For example, slot 3
            // holds a folder-view value in state 0 but a Boolean header flag in states 2/6 and the
            // subject string in states 4/7.
            switch (m_currentState)
            {
                case 0:
                    // This is called for every command that reaches state 0, before the service
                    // check and the mode switch.
                    setOverviewIndices();
                    // These commands need the mail service. If RallaLin reports it stopped,
                    // message Str.t[569] is shown and the command is dropped. Command 13 is in the
                    // list, but RallaLin.s_cmdBack is not tested here, and neither are 750, 741 or
                    // 756.
                    if (isCmd(cmd, MailPanel.ACTION_MARKASUNREAD) || isCmd(cmd, 725) || isCmd(cmd, 669) || isCmd(cmd, 743) || isCmd(cmd, 745) || isCmd(cmd, 752) || isCmd(cmd, 753) || isCmd(cmd, 739) || isCmd(cmd, 751) || isCmd(cmd, 738) || isCmd(cmd, 737) || isCmd(cmd, 605) || isCmd(cmd, 635) || isCmd(cmd, 13) || isCmd(cmd, 744) || isCmd(cmd, 742) || isCmd(cmd, 746) || isCmd(cmd, 748))
                    {
                        if (RallaLin.s_rallalin.isMailServiceStopped())
                        {
                            showMessage(1, Str.t[569], new int[1]);
                            return;
                        }
                    }
                    // Without m_passion_center, state 0 does nothing further and control reaches
                    // the break below.
                    if (m_passion_center != null)
                    {
                        // State 0 data layout: slot 0 is the folder id string, slot 1 the Integer
                        // index and slot 2 the Integer page index. Slots 1 and 2 must hold Integer
                        // objects, or the casts and intValue calls throw.
                        object[] state = (object[])PanelController.smGetStateData();
                        int index = ((Integer)state[1]).intValue();
                        string folderId = (string)state[0];
                        int statePageIdx = ((Integer)state[2]).intValue();
                        // Modes 0 and 4 share single-mail handling, mode 5 handles multi-selection
                        // and mode 7 accepts only command 13. Any other mode returns at once.
                        switch (PanelController.smGetUSIModeId(PanelController.smGetUSI()))
                        {
                            case 0:
                            case 4: //SELECTION
                                // Back unwinds one layer per press: an open m_clipboard dialog
                                // first, then a pushed popup, then a scroll position past the
                                // first item, and only after that the folder or panel itself.
                                if (cmd == RallaLin.s_cmdBack || isCmd(cmd, 13))
                                {
                                    if (m_clipboard != null)
                                    {
                                        // DialogBox.Cancel is called before m_clipboard is
                                        // cleared, so the next back press goes on to the popup or
                                        // list checks.
                                        DialogBox.Cancel();
                                        m_clipboard = null;
                                        return;
                                    }
                                    if (m_popup != null)
                                    {
                                        // m_popupId is the id that pushComponent returned when
                                        // m_popup was created. Both fields are set together and
                                        // only m_popup is cleared here.
                                        RallaLin.s_rallalin.popComponent(m_popupId);
                                        SkinManager.inst().redrawScreen();
                                        m_popup = null;
                                        return;
                                    }
                                    // Example: with index 3, back calls selectFirstItem and
                                    // shift(false) and stays in the folder. A second back arrives
                                    // with index 0 and continues below.
                                    if (index > 0)
                                    {
                                        m_passion_center.selectFirstItem();
                                        shift(false);
                                        return;
                                    }
                                    // The panel is left entirely when the mail manager is not
                                    // initialized or the current folder is the inbox. A null
                                    // folderId with an initialized manager falls through to
                                    // opening the inbox instead.
                                    if (!m_mailMan.m_initialized || (folderId != null && folderId.Equals(m_mailMan.m_inboxId)))
                                    {
                                        // Resetting m_folderIndex to -1 means a later command 745
                                        // passes -1 to actionOpenEmailSelection until the index is
                                        // set again.
                                        m_folderIndex = -1;
                                        Ticket userTicket = Ticket.getUserTicket(10);
                                        // The loading title reflects the result: Str.t[1384] when
                                        // checkForPendingCommands returns true, otherwise
                                        // Str.t[1379]. This is set before the browser is closed
                                        // and the state is popped.
                                        bool flag = m_mailMan.checkForPendingCommands(userTicket, true);
                                        setLoadingTitle(userTicket, flag ? Str.t[1384] : Str.t[1379]); //PENDING_FOLDER_ACTIONS : COMPONENT_EMAIL
                                        closeBrowser();
                                        PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);
                                        PanelController.smPopState();
                                        return;
                                    }
                                    actionOpenFolder(m_mailMan.m_inboxId);
                                    return;
                                }
                                else if (isCmd(cmd, 744)) //MARK_EMAIL_AS_UNREAD 
                                {
                                    // Elements 0 and 1 of the focused mail array are passed to
                                    // setRead as its two string ids. If no mail is focused, break
                                    // leaves the inner switch and reaches the outer break, so
                                    // nothing happens.
                                    object[] focusedMail = getFocusedMail();
                                    if (focusedMail == null)
                                    {
                                        break;
                                    }
                                    // Ticket type 12 is issued with this panel as its listener,
                                    // and the loading title is set on that same ticket so the wait
                                    // indicator follows the request.
                                    Ticket userTicket2 = Ticket.getUserTicket(12, this);
                                    m_mailMan.setRead(userTicket2, (string)focusedMail[0], (string)focusedMail[1], false);
                                    setLoadingTitle(userTicket2, Str.t[1381]); //COMPONENT_EMAIL
                                    // updateContent redraws the list right away; the list stays
                                    // open, unlike states 2/6, which pop back after marking.
                                    RallaLin.s_rallalin.updateContent();
                                    return;
                                }
                                else if (isCmd(cmd, 742)) //MARK_EMAIL_AS_READ
                                {
                                    object[] focusedMail = getFocusedMail();
                                    if (focusedMail == null)
                                    {
                                        break;
                                    }
                                    Ticket userTicket2 = Ticket.getUserTicket(12, this);
                                    m_mailMan.setRead(userTicket2, (string)focusedMail[0], (string)focusedMail[1], true);
                                    setLoadingTitle(userTicket2, Str.t[1381]); //COMPONENT_EMAIL
                                    RallaLin.s_rallalin.updateContent();
                                    return;
                                }
                                else if (isCmd(cmd, 738)) //ACTION_COPY_MOVE
                                {
                                    // The dialog is built from the current folder id, and its id
                                    // is kept so the back branch can pop exactly this component.
                                    m_popup = createLayoutFolderSelectionDialog(folderId);
                                    m_popupId = RallaLin.s_rallalin.pushComponent(m_popup);
                                    return;
                                }
                                else if (isCmd(cmd, 737)) //ACTION_COMPOSE
                                {
                                    // Command 737 always starts a fresh composer in state 4 from
                                    // default data.
                                    setState(4, createComposerDefaultData());
                                    return;
                                }
                                else if (isCmd(cmd, 635)) //OPEN_COMPOSER_ACTION
                                {
                                    // Command 635 is one of the three buttons offered by
                                    // showDialogIfMessageStored. The dialog is cancelled and
                                    // forgotten, and the composer opens on the data returned by
                                    // fillAndResetComposer(false).
                                    DialogBox.Cancel();
                                    m_clipboard = null;
                                    setState(4, fillAndResetComposer(false));
                                    return;
                                }
                                else if (isCmd(cmd, 750)) //VIEW_EMAIL
                                {
                                    // getFocusedMail is not null-checked here; its result goes to
                                    // actionOpenEmail along with the page index read from state
                                    // slot 2.
                                    actionOpenEmail(getFocusedMail(), statePageIdx);
                                    return;
                                }
                                else if (isCmd(cmd, 745)) //GO_TO_FOLDER
                                {
                                    // m_folderIndex may be -1 after the back path above reset it.
                                    actionOpenEmailSelection(m_folderIndex);
                                    return;
                                }
                                else if (isCmd(cmd, 725)) //ACTION_DELETE
                                {
                                    actionDeleteEmail();
                                    return;
                                }
                                else if (isCmd(cmd, 669)) //ACTION_MOVE_TO_FOLDER
                                {
                                    object[] focusedMail = getFocusedMail();
                                    if (focusedMail == null)
                                    {
                                        break;
                                    }
                                    // For a single focused mail, the move dialog gets false and
                                    // that mail's element 1; the multi-select path below passes
                                    // true and the list's folder id instead.
                                    m_popup = createLayoutMoveToFolderDialog(false, (string)focusedMail[1]);
                                    m_popupId = RallaLin.s_rallalin.pushComponent(m_popup);
                                    return;
                                }
                                else if (isCmd(cmd, 743)) //ACTION_MARK_AS_SPAM
                                {
                                    actionMarkSpam();
                                    return;
                                }
                                else if (isCmd(cmd, 751)) //ACTION_REFRESH_MAILBOX
                                {
                                    refreshWidget();
                                    return;
                                }
                                else if (isCmd(cmd, 752)) //ACTION_REPLY
                                {
                                    // Mode numbers for replyOrForwardAction: 0 is reply, 1 is
                                    // reply-all and 2 is forward. Passing null mail makes it use
                                    // the focused mail in state 0.
                                    replyOrForwardAction(null, cmd, 0);
                                    return;
                                }
                                else if (isCmd(cmd, 753)) //ACTION_REPLY_ALL
                                {
                                    replyOrForwardAction(null, cmd, 1);
                                    return;
                                }
                                else if (isCmd(cmd, 739)) //ACTION_FORWARD
                                {
                                    replyOrForwardAction(null, cmd, 2);
                                    return;
                                }
                                else if (isCmd(cmd, 746)) //SHIFT_FORWARD
                                {
                                    shift(true);
                                    return;
                                }
                                else if (isCmd(cmd, 748))//SHIFT_BACKWARD
                                {
                                    shift(false);
                                    return;
                                }
                                else
                                {
                                    // Commands not listed above, in modes 0 and 4, are ignored.
                                    return;
                                }
                            // Each bulk action first counts marked rows with anyMarkedEmails. A
                            // count of 0 makes the command do nothing. Example: with 3 rows
                            // marked, delete calls actionDeleteEmails(3).
                            case 5: //SELECTION_DELETE_SPAM
                                if (isCmd(cmd, 725)) //ACTION_DELETE
                                {
                                    int selectedMailCount = anyMarkedEmails(m_passion_center);
                                    if (selectedMailCount > 0)
                                    {
                                        actionDeleteEmails(selectedMailCount);
                                        return;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else if (isCmd(cmd, 743)) //ACTION_MARK_AS_SPAM
                                {
                                    int selectedMailCount = anyMarkedEmails(m_passion_center);
                                    if (selectedMailCount > 0)
                                    {
                                        actionSpamEmails(selectedMailCount);
                                        return;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else if (isCmd(cmd, 744)) //MARK_EMAIL_AS_UNREAD 
                                {
                                    int selectedMailCount = anyMarkedEmails(m_passion_center);
                                    if (selectedMailCount > 0)
                                    {
                                        // Marking as unread or read in bulk goes through
                                        // processEmails, via the helpers below, instead of
                                        // per-mail setRead calls.
                                        actionMultipleMarkAsUnread();
                                        return;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else if (isCmd(cmd, 742)) //MARK_EMAIL_AS_READ
                                {
                                    int selectedMailCount = anyMarkedEmails(m_passion_center);
                                    if (selectedMailCount > 0)
                                    {
                                        actionMultipleMarkAsRead();
                                        return;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else if (isCmd(cmd, 669)) //ACTION_MOVE_TO_FOLDER
                                {
                                    int selectedMailCount = anyMarkedEmails(m_passion_center);
                                    if (selectedMailCount > 0)
                                    {
                                        // Bulk move passes the list's folder id from state slot 0,
                                        // since there is no single focused mail to take it from.
                                        m_popup = createLayoutMoveToFolderDialog(true, folderId);
                                        m_popupId = RallaLin.s_rallalin.pushComponent(m_popup);
                                        return;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else if (isCmd(cmd, 756))
                                {
                                    // Clearing or setting every mark changes which commands apply,
                                    // so the commands are invalidated before the modified content
                                    // is redrawn.
                                    setEmailSelection(m_passion_center, false);
                                    SkinManager.inst().invalidateCommands();
                                    RallaLin.s_navContent.redrawModifiedContent();
                                    return;
                                }
                                else if (isCmd(cmd, 741)) //ACTION_SELECT_ALL
                                {
                                    setEmailSelection(m_passion_center, true);
                                    SkinManager.inst().invalidateCommands();
                                    RallaLin.s_navContent.redrawModifiedContent();
                                    return;
                                }
                                else
                                {
                                    // Only back, via RallaLin.s_cmdBack or command 13, gets past
                                    // this check. It closes an open popup first; otherwise it
                                    // clears all marks and returns to mode 0.
                                    if (cmd != RallaLin.s_cmdBack&&!isCmd(cmd, 13))
                                    {
                                        return;
                                    }
                                    if (m_popup != null)
                                    {
                                        RallaLin.s_rallalin.popComponent(m_popupId);
                                        m_popup = null;
                                        return;
                                    }
                                    setEmailSelection(m_passion_center, false);
                                    // smReplaceState swaps the current entry instead of pushing
                                    // one, and the same state data is reused, so the list returns
                                    // to the same folder, index and page.
                                    PanelController.smReplaceState(PanelController.smCreateUSI(MailPanel.WIDGET_ID, 0, 0), -1, PanelController.smGetStateData());
                                    return;
                                }
                            // Mode 7 reacts only to command 13, which replaces the entry with a
                            // mode 5 entry that keeps the current state data.
                            case 7: //RECIPIENTS_ERROR
                                if (!isCmd(cmd, 13))
                                {
                                    return;
                                }
                                PanelController.smReplaceState(PanelController.smCreateUSI(MailPanel.WIDGET_ID, 0, 5), -1, PanelController.smGetStateData());
                                return;
                            default:
                                return;
                        }
                    }
                    break;
                // States 2 and 6 show one mail. Slot 0 is a descriptor array (element 1 is the
                // folder id and element 2 an Integer index), slot 1 is the mail used for reply and
                // forward, slot 3 is a Boolean header flag, and slot 5 is an Integer count.
                case 2:
                case 6:
                    {
                        // This is the same stopped-service guard as in state 0, for the commands
                        // here that talk to the server. Navigation, header toggles, compose and
                        // mark-unread are not checked.
                        if (isCmd(cmd, 725) || isCmd(cmd, 669) || isCmd(cmd, 743) || isCmd(cmd, 752) || isCmd(cmd, 753) || isCmd(cmd, 739) || isCmd(cmd, MailPanel.ACTION_MARKASUNREAD) || isCmd(cmd, 605) || isCmd(cmd, 635))
                        {
                            if (RallaLin.s_rallalin.isMailServiceStopped())
                            {
                                showMessage(1, Str.t[569], new int[1]);
                                return;
                            }
                        }
                        // Back here closes a popup before a dialog, which is the reverse of state
                        // 0's order. Both states 6 and 2 then pop the state stack the same way.
                        if (cmd == RallaLin.s_cmdBack || isCmd(cmd, 13))
                        {
                            if (m_popup != null)
                            {
                                RallaLin.s_rallalin.popComponent(m_popupId);
                                m_popup = null;
                                return;
                            }
                            if (m_clipboard != null)
                            {
                                DialogBox.Cancel();
                                m_clipboard = null;
                                return;
                            }
                            if (m_currentState == 6)
                            {
                                PanelController.smPopState();
                                return;
                            }
                            PanelController.smPopState();
                            return;
                        }
                        else if (isCmd(cmd, 725)) //ACTION_DELETE
                        {
                            actionDeleteEmail();
                            return;
                        }
                        else if (isCmd(cmd, 669)) //ACTION_MOVE_TO_FOLDER
                        {

                            object[] stateData;
                            object[] mail;
                            stateData = (object[])PanelController.smGetStateData();
                            mail = (object[])stateData[0];
                            // Move uses the folder id from the displayed mail's descriptor, slot 0
                            // element 1, and not from the reply mail in slot 1.
                            m_popup = createLayoutMoveToFolderDialog(false, (string)mail[1]);
                            m_popupId = RallaLin.s_rallalin.pushComponent(m_popup);
                            return;
                        }
                        else if (isCmd(cmd, 743)) //ACTION_MARK_AS_SPAM
                        {
                            actionMarkSpam();
                            return;
                        }
                        else if (isCmd(cmd, 605)) //OPEN_COMPOSER_BACKGROUND
                        {
                            // The stored draft at s_composeIdx is deleted. Then the Command
                            // attached to m_clipboard (as showDialogIfMessageStored does with
                            // setAttribute) selects which action to re-run on the mail in state
                            // slot 1. m_clipboard must still be set here, or getAttribute throws.
                            DialogBox.Cancel();
                            StorageManager.deleteDataObject_NE(s_composeIdx);
                            Command clipboardCmd;
                            clipboardCmd = (Command)m_clipboard.getAttribute();
                            if (isCmd(clipboardCmd, 752))
                            {
                                object[] temporaryStateData;
                                object[] mail;
                                temporaryStateData = (object[])PanelController.smGetStateData();
                                mail = (object[])temporaryStateData[1];
                                if (mail != null)
                                {
                                    // Reply-all passes true to reply and forward calls forward; a
                                    // null mail in slot 1 skips the action silently.
                                    reply(mail, false);
                                }
                            }
                            else if (isCmd(clipboardCmd, 753))
                            {
                                object[] removeState;
                                object[] mail;
                                removeState = (object[])PanelController.smGetStateData();
                                mail = (object[])removeState[1];
                                if (mail != null)
                                {
                                    reply(mail, true);
                                }
                            }
                            else if (isCmd(clipboardCmd, 739))
                            {
                                object[] stateData;
                                object[] mail;
                                stateData = (object[])PanelController.smGetStateData();
                                mail = (object[])stateData[1];
                                if (mail != null)
                                {
                                    forward(mail);
                                }
                            }
                            // m_clipboard is cleared only after its attribute has been read above.
                            m_clipboard = null;
                            return;
                        }
                        else if (isCmd(cmd, 635))//OPEN_COMPOSER_ACTION
                        {
                            DialogBox.Cancel();
                            m_clipboard = null;
                            setState(4, fillAndResetComposer(false));
                            return;
                        }
                        else if (isCmd(cmd, 747))//OPEN_COMPOSER_PREVIOUS
                        {
                            // Moving to another mail resets the header flag in slot 3 and clears
                            // slot 4 before the descriptor in slot 0 is rebuilt.
                            object[] stateData;
                            int idxMsg;
                            object[] mail;
                            int size;
                            stateData = (object[])PanelController.smGetStateData();
                            stateData[3] = javaNet.lang.Boolean.FALSE;
                            stateData[4] = null;
                            size = ((Integer)stateData[5]).intValue();
                            mail = (object[])stateData[0];
                            idxMsg = ((Integer)mail[2]).intValue();
                            // The index rises by one and is clamped to size - 1. Example: size 10
                            // and index 4 gives 5, while index 9 stays 9.
                            if (idxMsg < size - 1)
                            {
                                idxMsg++;
                            }
                            else
                            {
                                idxMsg = size - 1;
                            }
                            setInboxIndex();
                            // The new descriptor keeps only the folder id and the new index;
                            // elements 0 and 3 are null. The data is changed in place and
                            // updateContent redraws from it without a new state entry.
                            stateData[0] = new object[] { null, mail[1], new Integer(idxMsg), null };
                            RallaLin.s_rallalin.updateContent();
                            return;
                        }
                        else if (isCmd(cmd, 749))//OPEN_COMPOSER_NEXT
                        {
                            object[] removeState;
                            int idxMsg2;
                            object[] mail3;
                            int size2;
                            removeState = (object[])PanelController.smGetStateData();
                            removeState[3] = javaNet.lang.Boolean.FALSE;
                            removeState[4] = null;
                            size2 = ((Integer)removeState[5]).intValue();
                            mail3 = (object[])removeState[0];
                            idxMsg2 = ((Integer)mail3[2]).intValue();
                            // This mirrors the previous branch in the other direction: the index
                            // falls by one and is floored at 0. Example: index 3 gives 2, while
                            // index 0 stays 0.
                            if (idxMsg2 > 0)
                            {
                                idxMsg2--;
                            }
                            else
                            {
                                idxMsg2 = 0;
                            }
                            setInboxIndex();
                            removeState[0] = new object[] { null, mail3[1], new Integer(idxMsg2), null };
                            RallaLin.s_rallalin.updateContent();
                            return;
                        }
                        else if (isCmd(cmd, 752))//ACTION_REPLY
                        {
                            object[] stateData;
                            stateData = (object[])PanelController.smGetStateData();
                            // Slot 1 may be null. In that case replyOrForwardAction finds that
                            // m_currentState is not 0, gets no focused mail and does nothing.
                            replyOrForwardAction((object[])stateData[1], cmd, 0);
                            return;
                        }
                        else if (isCmd(cmd, 753))//ACTION_REPLY_ALL
                        {
                            object[] removeState2;
                            removeState2 = (object[])PanelController.smGetStateData();
                            replyOrForwardAction((object[])removeState2[1], cmd, 1);
                            return;
                        }
                        else if (isCmd(cmd, 739))//ACTION_FORWARD
                        {
                            object[] removeState3;
                            removeState3 = (object[])PanelController.smGetStateData();
                            replyOrForwardAction((object[])removeState3[1], cmd, 2);
                            return;
                        }
                        else if (isCmd(cmd, 755))//ACTION_SHOW_FULL_HEADERS
                        {
                            object[] removeState4;
                            removeState4 = (object[])PanelController.smGetStateData();
                            // Slot 3 is the only thing the two header commands change. The redraw
                            // picks the flag up, and it is reset to FALSE whenever the user moves
                            // to another mail.
                            removeState4[3] = javaNet.lang.Boolean.TRUE;
                            RallaLin.s_rallalin.updateContent();
                            return;
                        }
                        else if (isCmd(cmd, 740))//ACTION_HIDE_FULL_HEADERS
                        {
                            object[] stateData;
                            stateData = (object[])PanelController.smGetStateData();
                            stateData[3] = javaNet.lang.Boolean.FALSE;
                            RallaLin.s_rallalin.updateContent();
                            return;
                        }
                        else if (isCmd(cmd, 738)) //ACTION_COPY_MOVE
                        {
                            object[] stateData;
                            object[] mail;
                            stateData = (object[])PanelController.smGetStateData();
                            mail = (object[])stateData[0];
                            // Copy/move takes its folder id from the displayed mail's descriptor
                            // in slot 0.
                            m_popup = createLayoutFolderSelectionDialog((string)mail[1]);
                            m_popupId = RallaLin.s_rallalin.pushComponent(m_popup);
                            return;
                        }
                        else if (isCmd(cmd, 737))  //ACTION_COMPOSE
                        {
                            setState(4, createComposerDefaultData());
                            return;
                        }
                        else if (isCmd(cmd, 744)) //MARK_EMAIL_AS_UNREAD
                        {
                            Ticket userTicket;
                            object[] removeState;
                            object[] mail;
                            removeState = (object[])PanelController.smGetStateData();
                            mail = (object[])removeState[0];
                            // Unlike the list view, marking as unread here requires a mail in slot
                            // 0, and after the request it pops back to the previous state.
                            if (mail == null)
                            {
                                return;
                            }
                            userTicket = Ticket.getUserTicket(12, this);
                            m_mailMan.setRead(userTicket, (string)mail[0], (string)mail[1], false);
                            setLoadingTitle(userTicket, Str.t[1381]); //COMPONENT_EMAIL
                            PanelController.smPopState();
                            return;
                        }
                        else
                        {
                            return;
                        }
                    }
                // State 3 handles only back, which pops the state, and command 736, which records
                // a DataTracking event before calling saveAttachment(false).
                case 3:
                    {
                        if (cmd == RallaLin.s_cmdBack || isCmd(cmd, 13))
                        {
                            PanelController.smPopState();
                            return;
                        }
                        else if (isCmd(cmd, 736))//ACTION_DOWNLOAD_ATTACHMENT
                        {
                            DataTracking.newFunction(9, 2, (string[])null);
                            saveAttachment(false);
                            return;
                        }
                      
                        else
                        {
                            return;
                        }

                    }
                // Composer states use the mode id: modes 0 and 7 are the main form, and modes 1
                // and 2 are text-box editors for the subject and body. Composer data layout: slots
                // 0, 1 and 13 are the to, cc and bcc Vectors, slot 2 a ContactItem1, slot 3 the
                // subject, slot 4 the body, and slot 11 a bookmark.
                case 4:
                case 7:
                    switch (PanelController.smGetUSIModeId(PanelController.smGetUSI()))
                    {
                        case 0:
                        case 7:
                            if (cmd == RallaLin.s_cmdBack || isCmd(cmd, 13))
                            {
                                // A savable draft makes back show a wait dialog tagged 32 instead
                                // of leaving. Otherwise the stored draft is deleted before the
                                // state is popped, so it is not offered again.
                                if (isCurrentEmailReadyToSave())
                                {
                                    RallaLin.s_display.setCurrent(SkinManager.inst());
                                    m_clipboard = DialogBox.Wait(this, Str.t[565], 12);
                                    m_clipboard.setActionId(32); //ACTION_COMPOSER_PROCEED
                                    return;
                                }
                                StorageManager.deleteDataObject_NE(s_composeIdx);
                                PanelController.smPopState();
                                return;
                            }
                            else if (isCmd(cmd, 754)) //ACTION_SEND_MESSAGE 
                            {
                                // The display is switched back to the skin before any check, so a
                                // feedback dialog appears over the form and not over a text box.
                                RallaLin.s_display.setCurrent(SkinManager.inst());
                                if (RallaLin.s_rallalin.isMailServiceStopped())
                                {
                                    showMessage(1, Str.t[569], new int[1]);
                                    return;
                                }
                                // m_sendMailInProgress blocks a second send while one is pending.
                                // It is set just before sendEmail, and nothing in this method
                                // clears it.
                                if (m_sendMailInProgress)
                                {
                                    return;
                                }
                                object[] removeState;
                                Vector to;
                                Vector cc;
                                Vector bcc;
                                removeState = (object[])PanelController.smGetStateData();
                                to = (Vector)removeState[0];
                                cc = (Vector)removeState[1];
                                bcc = (Vector)removeState[13];
                                // At least one of to, cc or bcc must be non-empty. Example: all
                                // three empty shows Str.t[110]; one contact with an unparsable
                                // address shows Str.t[297]; only when both checks pass is the mail
                                // sent.
                                if (Util.isEmpty(to) && Util.isEmpty(cc) && Util.isEmpty(bcc))
                                {
                                    DialogBox.Feedback(this, Str.t[110]);
                                    return;
                                }
                                else if (!IsInputMailAddressValid(to) || !IsInputMailAddressValid(cc) || !IsInputMailAddressValid(bcc))
                                {
                                    DialogBox.Feedback(this, Str.t[297]);
                                    return;
                                }
                                else
                                {
                                    m_sendMailInProgress = true;
                                    Ticket userTicket2 = Ticket.getUserTicket(3, this);
                                    // Besides the recipients and slot 2, sendEmail gets slot 3,
                                    // slot 4 and slots 7, 6, 9 and 8 in that order. The last
                                    // argument is null; actionCaptchaResponse passes a
                                    // pending-send array there instead.
                                    m_mailMan.sendEmail(userTicket2, (string)removeState[3], (ContactsManager.ContactItem1)removeState[2], to, cc, bcc, (string)removeState[4], (string)removeState[7], (string)removeState[6], (string)removeState[9], (string)removeState[8], null);
                                    setLoadingTitle(userTicket2, Str.t[1382]);
                                    m_clipboard = DialogBox.Wait(this, Str.t[1382], PanelController.id2cmd(new int[]
						            {
							            12
						            }));
                                    // The wait dialog is tagged with action id 34, the same id
                                    // that actionCaptchaResponse uses when it resubmits.
                                    m_clipboard.setActionId(34);
                                    return;
                                }
                            }
                            else if (isCmd(cmd, 759))//ACTION_MAXIMIZE_TO 
                            {
                                // Command 759 only saves the form's bookmark into slot 11; it does
                                // not change state.
                                object[] command1;
                                command1 = (object[])PanelController.smGetStateData();
                                if (m_passion_center != null)
                                {
                                    command1[11] = m_passion_center.getBookmarkFromState();
                                }
                                return;
                            }
                            else if (isCmd(cmd, 757))//ACTION_MAXIMIZE_CC
                            {
                                object[] removeState2;
                                removeState2 = (object[])PanelController.smGetStateData();
                                if (m_passion_center != null)
                                {
                                    removeState2[11] = m_passion_center.getBookmarkFromState();
                                }
                                // The bookmark's element 1 is overwritten with m_indexOfCCControl
                                // so the redraw focuses the CC control. updateContent runs only
                                // when slot 11 holds an object[].
                                if (removeState2[11] is object[])
                                {
                                    ((object[])removeState2[11])[1] = new Integer(m_indexOfCCControl);
                                    RallaLin.s_rallalin.updateContent();
                                }
                                // Slot 12 is set to TRUE and the entry is replaced by mode 4 of
                                // the same state, with an extra trailing argument of 1.
                                removeState2[12] = javaNet.lang.Boolean.TRUE;
                                PanelController.smReplaceState(PanelController.smCreateUSI(MailPanel.WIDGET_ID, m_currentState, 4), -1, PanelController.smGetStateData(), 1);
                                return;
                            }
                            else if (isCmd(cmd, 758))//ACTION_ADD_SUBJECT
                            {
                                // The bookmark is saved before the subject editor opens, so focus
                                // can be restored when the edit returns to mode 7; the current
                                // subject from slot 3 seeds the editor.
                                object[] stateData;
                                stateData = (object[])PanelController.smGetStateData();
                                if (m_passion_center != null)
                                {
                                    stateData[11] = m_passion_center.getBookmarkFromState();
                                }
                                actionAddSubject((string)stateData[3]);
                                return;
                            }
                            else if (isCmd(cmd, 532))//ACTION_ADD_MSG_BODY 
                            {
                                // The body editor gets the same bookmark save and is seeded from
                                // slot 4.
                                object[] command1;
                                command1 = (object[])PanelController.smGetStateData();
                                if (m_passion_center != null)
                                {
                                    command1[11] = m_passion_center.getBookmarkFromState();
                                }
                                actionComposeMessage((string)command1[4]);
                                return;
                            }
                            else if (isCmd(cmd, 635)) //OPEN_COMPOSER_ACTION
                            {
                                // Command 635 in the composer discards tempStateData and redraws
                                // the current state data, while command 605 below restores
                                // tempStateData into the state machine before redrawing.
                                DialogBox.Cancel();
                                m_clipboard = null;
                                tempStateData = null;
                                RallaLin.s_rallalin.updateContent();
                                
                                return;
                            }

                            else if (isCmd(cmd, 605))
                            {
                                DialogBox.Cancel();
                                m_clipboard = null;
                                PanelController.smSetStateData(tempStateData);
                                RallaLin.s_rallalin.updateContent();
                              
                                return;
                            }
                            else
                            {
                                return;
                            }
                        // Only command 16 keeps the edited text; any other command discards it.
                        // Both paths return to the skin and replace the entry with mode 7. The
                        // subject's line breaks become spaces, so "Re:\nhi" is stored as "Re: hi".
                        // disp must be a TextBox, or the cast throws.
                        case 1: //SUBJECT 
                            if (isCmd(cmd, 16))
                            {
                                object[] state;
                                state = (object[])PanelController.smGetStateData();
                                state[3] = ((TextBox)disp).getString().Replace('\n', ' '); //replace line breaks with spaces
                            }
                            RallaLin.s_display.setCurrent(SkinManager.inst());
                            PanelController.smReplaceState(PanelController.smCreateUSI(MailPanel.WIDGET_ID, m_currentState, 7), -1, PanelController.smGetStateData());
                            return;
                        // The body is stored as typed, line breaks included, in slot 4.
                        case 2: //BODY 
                            if (isCmd(cmd, 16))
                            {
                                object[] state;
                                state = (object[])PanelController.smGetStateData();
                                state[4] = ((TextBox)disp).getString();
                            }
                            RallaLin.s_display.setCurrent(SkinManager.inst());
                            PanelController.smReplaceState(PanelController.smCreateUSI(MailPanel.WIDGET_ID, m_currentState, 7), -1, PanelController.smGetStateData());
                            return;
                        default:
                            return;
                    }
                // State 5 handles only command 13, which shows a wait dialog tagged with action id
                // 32, the same id as the composer's back-with-draft path.
                case 5:
                    if (isCmd(cmd, 13))
                    {
                        m_clipboard = DialogBox.Wait(this, Str.t[565], 12);
                        m_clipboard.setActionId(32); //ACTION_COMPOSER_PROCEED
                        return;
                    }
                    else
                    {
                        return;
                    }
                // State 251 leaves on command 12; any other command is ignored.
                case 251:
                    if (isCmd(cmd, 12))
                    { //BACK_TO_EMAIL_PREFERENCES
                        actionGoBackInSettings();
                        return;
                    }
                    else
                    {
                        return;
                    }
                case 22:
                    if (isCmd(cmd, 13))
                    {
                        actionGoBackInSettings();
                        return;
                    }
                    else if (isCmd(cmd, MailPanel.ACTION_BODY_LINK))
                    {
                        // The checkbox value is inverted: a checked alert box calls
                        // stopMailAlert(false). If checkShowDiscardDialog returns true, break
                        // keeps the screen open with no feedback; otherwise it goes back and then
                        // shows Str.t[300].
                        bool onOff = RallaLin.checkBoxValue(m_passion_center, ACTION_MAIL_SETTINGS_DO_ALERT);
                        RallaLin.s_rallalin.stopMailAlert(!onOff);
                        if (RallaLin.s_rallalin.checkShowDiscardDialog(this))
                            break;
                        actionGoBackInSettings();
                        DialogBox.Feedback(this, Str.t[300]);
                        return;
                    }
                    else
                    {
                        return;
                    }
                case 23:
                    if (isCmd(cmd, 13))
                    {
                        actionGoBackInSettings();
                        return;
                    }
                    else if (isCmd(cmd, MailPanel.ACTION_BODY_LINK))
                    {
                        // Here feedback Str.t[309] is shown before push email is switched and
                        // before going back, and no discard dialog is checked.
                        bool onOff = RallaLin.checkBoxValue(m_passion_center, ACTION_MAIL_SETTINGS_PUSH_EMAIL_ON);
                        DialogBox.Feedback(this, Str.t[309]);
                        RallaLin.s_rallalin.enablePushEmail(onOff);
                        actionGoBackInSettings();
                        return;
                    }
                    else
                    {
                        return;
                    }
                case 24:
                    if (isCmd(cmd, 13))
                    {
                        actionGoBackInSettings();
                        return;
                    }
                    else if (isCmd(cmd, MailPanel.ACTION_BODY_LINK))
                    {
                        bool flag;
                        // The confirmation checkbox value is passed through unchanged, then the
                        // same feedback and back sequence follows as in state 23.
                        flag = RallaLin.checkBoxValue(m_passion_center, ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_ON);
                        RallaLin.s_rallalin.askForConfirmationInMail(flag);
                        DialogBox.Feedback(this, Str.t[309]);
                        actionGoBackInSettings();
                        return;
                    }
                    else
                    {
                        return;
                    }
                default:
                    // For any other state, command 13 clears the whole state stack, but only when
                    // m_passion_center exists and its action id is 255.
                    if (isCmd(cmd, 13) && m_passion_center != null && m_passion_center.getActionId() == 255)
                    {
                        PanelController.smFreeAllStates();
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies the unread action to every marked row of m_passion_center through processEmails;
        /// the third argument is null.
        /// </summary>
        private void actionMultipleMarkAsUnread()
        {
            processEmails(m_passion_center, MailPanel.ACTION_MARKASUNREAD, null);
        }
        
        /// <summary>
        /// This is the read counterpart of the helper above, with the same call shape.
        /// </summary>
        private void actionMultipleMarkAsRead()
        {
            processEmails(m_passion_center, MailPanel.ACTION_MARKASREAD, null);
        }
        
        /// <summary>
        /// Settings screens leave through this helper. When checkShowDiscardDialog returns true the
        /// state is kept, so the user can first answer that dialog.
        /// </summary>
        private void actionGoBackInSettings()
        {
            if (RallaLin.s_rallalin.checkShowDiscardDialog(this))
            {
                return;
            }
            PanelController.smPopState();
        }
        
        /// <summary>
        /// Resubmits a pending send with a captcha code. It returns true only when a send was
        /// started, and false when the field is empty (after showing Str.t[105]) or when state slot
        /// 10 holds no pending-send array.
        /// </summary>
        private bool actionCaptchaResponse()
        {
            object[] state;
            object[] sendState;
            string code = null;
            Ticket userTicket;
            bool flag = false;
            // The code is read only when element 3 of m_passion_center is a LineEditControl;
            // otherwise code stays null and counts as empty.
            if (m_passion_center.elementAt(3) is LineEditControl)
            {
                code = ((LineEditControl)m_passion_center.elementAt(3)).getText();
            }
            if (Util.isEmpty(code))
            {
                DialogBox.Feedback(this, Str.t[105]);
            }
            else
            {
                state = (object[])PanelController.smGetStateData();
                sendState = (object[])state[10];
                if (sendState != null)
                {
                    // The code goes into element 4 of the pending-send array, and slot 10 is
                    // cleared before sending, so a repeated call finds null and returns false.
                    sendState[4] = code;
                    state[10] = null;
                    userTicket = Ticket.getUserTicket(3, this);
                    // The same composer slots as the main send path are used, plus the pending
                    // array. The in-progress flag, loading title and wait dialog tagged 34 follow
                    // the send.
                    m_mailMan.sendEmail(userTicket, (string)state[3], (ContactsManager.ContactItem1)state[2], (Vector)state[0], (Vector)state[1], (Vector)state[13], (string)state[4], (string)state[7], (string)state[6], (string)state[9], (string)state[8], sendState);
                    m_sendMailInProgress = true;
                    setLoadingTitle(userTicket, Str.t[1382]);
                    m_clipboard = DialogBox.Wait(this, Str.t[1382], 2);
                    m_clipboard.setActionId(34);
                    flag = true;
                }
            }
            return flag;
        }
        
        /// <summary>
        /// With a mail array, mode 2 forwards and any other mode replies, as reply-all when the
        /// mode is 1. With null mail, only state 0 acts: it requires a focused mail but then passes
        /// only the mode to fetchAction.
        /// </summary>
        private void replyOrForwardAction(object[] mail, Command cmd, int mode)
        {
            if (mail == null)
            {
                object[] stateData2 = null;
                if (m_currentState == 0)
                {
                    stateData2 = getFocusedMail();
                }
                if (stateData2 != null)
                {
                    fetchAction(mode);
                    return;
                }
            }
            else
            {
                if (mode == 2)
                {
                    forward(mail);
                    return;
                }
                reply(mail, mode == 1);
            }
        }
        
        /// <summary>
        /// Returns true after showing a dialog when a draft is stored at s_composeIdx. The dialog
        /// offers commands 635, 66141 and back and is kept in m_clipboard; a non-null cmd is
        /// attached so a later handler can read it back through getAttribute.
        /// </summary>
        private bool showDialogIfMessageStored(Command cmd)
        {
            if (StorageManager.getDataObject_NE(MailPanel.s_composeIdx) != null)
            {
                m_clipboard = DialogBox.Show(this, null, Str.t[545], PanelController.id2cmd(new int[]
				{
					635,
					66141,
					PanelController.CID_BACK
				}), false);
                if (cmd != null)
                {
                    m_clipboard.setAttribute(cmd);
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns true for a null or empty Vector. Each element must resolve through
        /// ContactsManager.getMailAddress to a non-null address for which Util.isValidEmailAddress
        /// returns null. A null element ends the scan with the earlier elements deciding the
        /// result.
        /// </summary>
        private bool IsInputMailAddressValid(Vector pListContacts)
        {
            bool b = false;
            string pEmailAddress = null;
            if (!Util.isEmpty(pListContacts))
            {
                for (int i = 0; i < pListContacts.size(); i++)
                {
                    if (pListContacts.elementAt(i) == null)
                        break;
                    pEmailAddress = ContactsManager.getMailAddress(pListContacts.elementAt(i));
                    if (pEmailAddress == null)
                    {
                        b = true;
                        break;
                    }
                    if (Util.isValidEmailAddress(pEmailAddress) != null)
                    {
                        b = true;
                        break;
                    }
                }
            }
            // b marks the first failing address, so the result is its negation. Example: two valid
            // contacts give true; a contact whose address cannot be read gives false.
            return !b;
        }
        
        /// <summary>
        /// Shows a wait dialog that is not stored in m_clipboard, then requests activation with
        /// ticket type 11. The request is placed between AbstractManager.startPage and endPage for
        /// m_mailMan.
        /// </summary>
        private void showCheckActivation()
        {
            DialogBox.Wait(this, Str.t[106], 2);
            Ticket userTicket = null;
            userTicket = Ticket.getUserTicket(11, this);
            AbstractManager.startPage(m_mailMan);
            m_mailMan.checkActivation(userTicket);
            AbstractManager.endPage();
        }
    }
}
