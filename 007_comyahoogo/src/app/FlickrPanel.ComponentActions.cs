/*
 * Handles every selection, button press and dialog result the panel receives, and dispatches first
 * on the current state number in m_currentState and then on the item's action id. Most branches
 * fill the m_statedata_* fields and push or replace a Flickr state with getCurrentStateData().
 * Others change the shared 18-element state array in place and store it back with smSetStateData.
 * Invite, settings, upload, edit and delete states are handed to helper methods. When a branch
 * breaks out of the switch, the content is redrawn only if the redraw flag is still set and the
 * panel is active.
 */
using System;

using javaNet.io;
using javaNet.lang;
using javaNet.util;

using javax.microedition.lcdui;

using com.yahoo.go.util;

using Object = System.Object;
using String = System.String;
using Exception = System.Exception;

namespace com.yahoo.go.app {

////////////////////////////////////////////////////////////////////////////////

public partial class FlickrPanel : PanelController, com.yahoo.go.skinui.ILayoutListener, ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener {

    /// <summary>
    /// Builds a bit mask from the checked ButtonControls in the layout shown in
    /// RallaLin.s_navContent. Only action ids 14 to 17 count, and each of them ORs in one bit.
    /// </summary>
    private int getPrivacyFlags() {
	
    	int          flags  = 0;
    	// The cast expects the navigation content to hold a Layout at this point; any other
    	// content type makes the cast throw.
    	com.yahoo.go.skinui.Layout   layout = (com.yahoo.go.skinui.Layout)RallaLin.s_navContent.getContent();
        for (int i=0;i<layout.size();i++) {
            com.yahoo.go.skinui.Component comp = layout.elementAt(i);
            if (comp is com.yahoo.go.skinui.ButtonControl) {
                com.yahoo.go.skinui.ButtonControl cboxName = (com.yahoo.go.skinui.ButtonControl)comp;
                // Several buttons with the same action id all OR in the same bit, so duplicates do
                // not change the result.
                switch (comp.getActionId()) {
                    case 14:
                        if (cboxName.getCheck())
                            flags |= 1;
                        break;
                    case 15:
                        if (cboxName.getCheck())
                            flags |= 2;
                        break;
                    case 16:
                        // Action 16 sets bit 8 and action 17 sets bit 4, so the bits do not follow
                        // action id order. For example, with 14 and 17 checked the result is 1|4 =
                        // 5.
                        if (cboxName.getCheck())
                            flags |= 8;
                        break;
                    case 17:
                        if (cboxName.getCheck())
                            flags |= 4;
                        break;
                }
            }
        }

        // Returns 0 when nothing is checked or the layout has no matching buttons.
        return flags;
    }

    /// <summary>
    /// Handles no key event itself and returns false on every call.
    /// </summary>
    public override bool onPanelKeyEvent() {
	return false;
    }

    /**
     * Return false if TransitionSelector should handle the ACTION_GO event.
     */
    public override bool componentAction(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item) {

    	// The base controller gets the first chance, and anything it consumes goes no further.
    	if (base.componentAction(layout, item)) {
			return true;
    	}
		// A custom dialog result, while permissionInfo is set, is passed on as the Command stored
		// in the item's attribute.
		if (item == DialogBox.RESULT_CUSTOM && permissionInfo != null) {
			commandAction((Command)item.getAttribute(), null);
			return true;
		}

		Object[]    state = null;
    	// The shared state data is used only if it is an Object[] of exactly 18 entries; otherwise
    	// defaults are used. Later branches index entries 7, 9, 10, 13 and 17 of this array.
    	if (PanelController.smGetStateData() == null || !(PanelController.smGetStateData() is Object[]) || ((Object[])PanelController.smGetStateData()).Length != 18) {
    		state = getDefaultStateData();
    	}else {
    		state = (Object[]) PanelController.smGetStateData();
        }

        // Only the invite helper and the sign-up branch clear this flag; every other branch that
        // breaks redraws the content.
        bool redraw = true;
        int action;
        switch (m_currentState) {
            // In state 0, an action id not listed below returns at once without a redraw.
            case 0:
                action = item.getActionId();
                switch (action) {
                    case 0:
                    	startUploadScreenFlow();
						break;
                    case 1: // my photos
                        // "me" is used both as the album id and as the owner id before state 35 is
                        // pushed.
                        m_statedata_aid              = "me";
                        m_statedata_oid              = m_statedata_aid;
						smPushFlickrState(35,           -1,  0, getCurrentStateData());
                        break;
                    case 3:
                        // Pushes a state created by smCreateUSI for "rallalin-yahoo" rather than a
                        // Flickr state.
                        PanelController.smPushState( PanelController.smCreateUSI("rallalin-yahoo", 160, 0), -1 );
                        break;
                    case 2: //recent contacts
                        // The grid start index is 1-based and moves in steps of MAX_PICS_ON_GRID,
                        // so a new album view starts again at 1.
                        m_statedata_gridViewStartIdx = 1 ;
                        m_statedata_aid               = "dynamicalbumrecentcontacts";
                        smPushFlickrState(5,     -1, 0, getCurrentStateData());
                        break;
                    case 8: //latest photos
                        m_statedata_gridViewStartIdx = 1 ;
                        m_statedata_aid               = "dynamicalbumlatestphotos";
                        smPushFlickrState(24,     -1, 0, getCurrentStateData());
                        break;
                    case 9: // interesting photos
                        m_statedata_gridViewStartIdx = 1 ;
                        m_statedata_aid               = "dynamicalbuminterestphotos";
                        smPushFlickrState(31,     -1, 0, getCurrentStateData());
                        break;
                    case 31: // favorites
                        {
                            // The attribute must be a non-null Integer here. A view state of 1 or
                            // less turns on manual refresh.
                            Integer viewState = (Integer)item.getAttribute();
                            if (viewState.intValue() <= 1)
                                m_statedata_manualRefresh = true;
                        }
                        m_statedata_gridViewStartIdx = 1 ;
                        m_statedata_aid               = "dynamcalbumfavorites";
                        smPushFlickrState(STATE_FAVORITE_PHOTOS,     -1, 0, getCurrentStateData());
                        break;
                    case 22: // activities
                        m_statedata_gridViewStartIdx = 1 ;
                        smPushFlickrState(STATE_MY_PHOTOS_ACTIVITY,     -1, 0, getCurrentStateData());
                        break;
                    case 23: //friends and family activity
                        m_statedata_gridViewStartIdx = 1 ;
                        smPushFlickrState(STATE_OTHERS_PHOTOS_ACTIVITY,     -1, 0, getCurrentStateData());
                        break;
                    case 24: //send invites
                        // Clears any earlier message and subject so they do not carry over into
                        // the new invite flow.
                        m_message = null;
                        m_subject = null;
                        smPushFlickrState(STATE_INVITE_CONTACT_TYPE, -1, 0, getCurrentStateData());
                        break;
                    case 43:
                	    // guest mode is not allowed
                	    if(!RallaLin.loggedIn()){
                		    PanelController.smPushState(PanelController.smCreateUSI("rallalin-yahoo", 207, 0),-1,javaNet.lang.Boolean.TRUE);
                		    return true;
                	    }
                        smPushFlickrState(STATE_FLICKR_SIGNUP, -1, 0, getCurrentStateData());
                        break;
                    default:
                        return true;
                }
                break;

            case 251:
                // The carousel handler gets the first chance with this panel's WIDGET_ID. The
                // settings helper's return value is ignored, and that helper redraws the screen
                // itself.
                if (CarouselPanel.gsComponentAction(layout, item, WIDGET_ID)) {
                    return true;
                }
                componentActionForStateSETTINGS(layout, item);
                return true;

            case 12:
            case 94:
                componentActionForStateSETTINGS(layout, item);
                return true;

            case 91:
                // Drops every stacked state, then falls through to the redraw at the end.
                PanelController.smFreeAllStates();
                break;

            case 28:
                action = item.getActionId();
                if (action == 6) {   // Contact
                    // In this state the attribute is an Object[] holding the owner id at [1] and a
                    // display name at [2].
                    String ownerId = (String)((Object[])item.getAttribute())[1];

                    // For users having more than one account
                    if (ownerId != null && myFlickrManager.isMyOwnerId(ownerId)) {
                        m_statedata_aid              = "me";
                        m_statedata_oid             = ownerId;
                        m_statedata_aName            = com.yahoo.go.skinui.Str.t[1159];
                        m_statedata_gridViewSelectedIdx = 0;
                        m_statedata_gridViewStartIdx = 1;
                        m_statedata_currentCommentsStartIdx = 1;
                        smPushFlickrState(4, -1, 0, getCurrentStateData());
                    }
                    else {
                        m_statedata_oid             = ownerId;
                        m_statedata_aid              = "contact";
                        m_statedata_aName            = (String)((Object[])item.getAttribute())[2];
                        m_statedata_gridViewSelectedIdx = 0;
                        m_statedata_gridViewStartIdx = 1;
                        m_statedata_currentCommentsStartIdx = 1;
                        smPushFlickrState(6, -1, 0, getCurrentStateData());
                    }
                }
                else if (action == 12) { //Help Button
                    // Pushes state 29 and then shows a text box as the current Displayable. It
                    // returns before updateContent because the panel is no longer on screen.
                    smPushFlickrState(29,    -1,  0, getCurrentStateData());
                    Display.getDisplay(RallaLin.s_rallalin).setCurrent((Displayable)createScreenTextBox(com.yahoo.go.skinui.Str.t[765], null, STATEFLAG_HIDE_ONESEARCH, 0 ) );
                    return true;
                }
                else if (action == 33)
                {
                   // The current data is stored as the live state data before the full-screen
                   // state is pushed. This push uses the three-argument overload.
                   PanelController.smSetStateData(getCurrentStateData());
                   smPushFlickrState(STATE_FULL_SCREEN, -1, getCurrentStateData()); 
                        return true;
                }
                else if (action == ACTION_MORE) {
                    // Each ACTION_MORE adds 20 to entry 13. For example, 1 becomes 21 and then 41,
                    // and the array is stored back.
                    state[13] = new Integer(((Integer)state[13]).intValue()+20);
                    PanelController.smSetStateData(state);
                }
                break;

            case 35:
            case 87:
            case 97:
                if (item != null && item.getAttribute() != null) {
                    // The attribute holds an album array at [0], where [0] is the id, [1] the name
                    // and [7] a flag, plus an optional alternate name at [1]. When the flag is "1"
                    // and an alternate name exists, that name is used.
                    Object[] attr = (Object[])item.getAttribute();
                    Object[] album = (Object[])attr[0];
                    m_statedata_aid = (String)album[0];
                    if (album[7].Equals("1") && attr[1] != null) {
                        m_statedata_aName = (String)attr[1];
                    }
                    else {
                        m_statedata_aName = (String)album[1];
                    }
                    // State 35 opens the album as state 4 and the other two states open it as
                    // state 6. Both pushes pass 1 as the third argument rather than 0.
                    smPushFlickrState(m_currentState == 35 ? 4 : 6, -1, 1, getCurrentStateData());
                }
                break;

            case 4:
            case 6:
            case 24:
            case 31:
            case 80:
            case 96:
            case 99:
                action = item.getActionId();
                // Next page: with a start index of 1, the index moves to 1 + MAX_PICS_ON_GRID, and
                // the selection is taken from the grid's footer selection.
                if (action == ACTION_NEXT_PHOTOS) {
                    com.yahoo.go.skinui.ImageWidget grid = (com.yahoo.go.skinui.ImageWidget)item;
                    m_statedata_gridViewStartIdx += MAX_PICS_ON_GRID;
                    m_statedata_gridViewSelectedIdx = grid.m_selection_Footer;
                    PanelController.smSetStateData(getCurrentStateData());
                }
                else if (action == 46) {
                    // Previous page mirrors next: the start index drops by MAX_PICS_ON_GRID and
                    // the selection comes from the grid's previous-footer field.
                    com.yahoo.go.skinui.ImageWidget grid = (com.yahoo.go.skinui.ImageWidget)item;
                    m_statedata_gridViewStartIdx -= MAX_PICS_ON_GRID;
                    m_statedata_gridViewSelectedIdx = grid.m_selection_Footer_Prev;
                    PanelController.smSetStateData(getCurrentStateData());
                }
                else if (action == ACTION_PHOTO_SELECTED) {
                    Object[] photo = (Object[])item.getAttribute();
                    if (photo != null && item is com.yahoo.go.skinui.ImageWidget) {
                        com.yahoo.go.skinui.ImageWidget grid = (com.yahoo.go.skinui.ImageWidget)item;
                        // The photo array supplies the photo id at [11] and the owner id at [4].
                        // The selected cell index is saved into the state data before the
                        // full-screen state is pushed.
                        m_statedata_pid = (String)photo[11];
                        m_statedata_oid = (String)photo[4];
                        m_statedata_gridViewSelectedIdx = grid.getSelectedSubItemIndex();
                        PanelController.smSetStateData(getCurrentStateData());
                        smPushFlickrState(STATE_FULL_SCREEN, -1, 1, getCurrentStateData());
                        return true;
                    }
                }
                break;

            case 5:
            case 102:
                // ACTION_MORE widens entry 9 by MAX_PICS_ON_GRID and resets entry 10 to 0. Any
                // other action goes to onGoToOwnersStream and returns without the final redraw.
                if (item.getActionId() == ACTION_MORE) {
                    int nCols = ((Integer)state[9]).intValue()+MAX_PICS_ON_GRID;
                    state[9] = new Integer(nCols);
                    state[10] = new Integer(0);
                    PanelController.smSetStateData(state);
                }
                else {
                    onGoToOwnersStream(null, layout, item);
                    return true;
                }
                break;

            case 7:
                action = item.getActionId();
                if (action == 11) {
                    // Action 11 opens the comments state 28, starting its list at index 1.
                    m_statedata_currentCommentsStartIdx = 1;
                    smPushFlickrState(28, -1, 0, getCurrentStateData());
                }
                else if (action == ACTION_VIEW_TAG) {
                    object[] usi = PanelController.smCreateUSI("rallalin-frontpage", 1, 0);
                    // Pushes a front-page search state for the tag text in the item's attribute,
                    // scoped to "flickr".
                    PanelController.smPushState(usi, -1, createSearchData((String)item.getAttribute(), "flickr", (String)null, (String)null, false));
                }
                else if (action == 12) {
                    smPushFlickrState(29, -1, 0, getCurrentStateData());
                    // Unlike the help action in state 28, this path pops the current component
                    // before showing the text box.
                    RallaLin.s_rallalin.popComponent();
                    Display.getDisplay(RallaLin.s_rallalin).setCurrent((Displayable)createScreenTextBox(com.yahoo.go.skinui.Str.t[765], null, STATEFLAG_HIDE_ONESEARCH, 0));
                    return true;
                }
                else if (action == ACTION_FULL_DESC) {
                    smPushFlickrState(STATE_FULL_TEXT, -1, 0, getCurrentStateData());
                }
                else if (action == 32) {
                    // The tapped item must be an FTIControl. Its text and icon are replaced in
                    // place, and its action id becomes -1, so selecting it again reaches the -1
                    // branch below, which does nothing.
                    com.yahoo.go.skinui.FTIControl fti = (com.yahoo.go.skinui.FTIControl)item;
                    String markup = buildItemMarkup(2, true, com.yahoo.go.skinui.Str.t[971], null, null);
                    com.yahoo.go.skinui.ImageHolder icon = IconManager.getImageHolder("yicon://misc/favourite",
                        com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
                    fti.setActionId(-1);
                    fti.resetContent(markup, new Object[]{icon});
                    layout.update();
                    Ticket ticket = Ticket.getUserTicket(TICKET_ADD_TO_FAVORITES);
                    ticket.flags &= ~0x400;
                    // The add-to-favorites request is sent for the current photo id, and the
                    // loading title is tied to that ticket.
                    myFlickrManager.addToFavorites(ticket, new String[]{m_statedata_pid});
                    setLoadingTitleForOutgoingTicket(ticket, com.yahoo.go.skinui.Str.t[971]);
                    return true;
                }
                else if (action == 33) {
                    // Replaces the current state with the full-screen one instead of stacking a
                    // new state.
                    smReplaceFlickrState(STATE_FULL_SCREEN);
                }
                else if (action == -1) {
                    return true;
                }
                break;

            case 3:
                onCA_UploadScreensAndPopups(layout, item);
                return true;

            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 32:
            case 33:
            case 59:
            case 60:
            case 63:
            case 84:
					// Every edit-related state is handled by the edit helper, which does its own
					// redraw.
					componentActionForStateUploadEdit(layout, item);
					return true;

            case 18:
					onCA_Delete(layout, item);
					return true;

            case 45:
            case 46:
                if (item == DialogBox.RESULT_YES) {

                    // Confirming sends one delete request for all ids in m_pidsToBeDeleted. The
                    // loading title uses the plural text when more than one photo is being
                    // deleted.
                    Ticket ticket = Ticket.getUserTicket(m_currentState);
                    // send upload by account request
                    myFlickrManager.deletePhotos(ticket, m_pidsToBeDeleted, m_statedata_aid);

                    setLoadingTitleForOutgoingTicket(ticket,
                        (m_pidsToBeDeleted.Length > 1) ? com.yahoo.go.skinui.Str.t[243] : com.yahoo.go.skinui.Str.t[241]);

                    m_waitingScreenId = 1;
                    m_sWaitMessage = (m_currentState == 46)
                                ? com.yahoo.go.skinui.Str.t[240] : com.yahoo.go.skinui.Str.t[242];
                    // Update state
                    int totalPhotos = myFlickrManager.getPhotosTotal(m_statedata_aid).intValue();
                    // When the album would be left empty, the code checks the "me" total instead.
                    // For example, an album of 3 with 3 deleted falls back to a "me" stream of 10,
                    // and since 10 > 3 the view switches to "me".
                    if (totalPhotos <= m_pidsToBeDeleted.Length) {

                        totalPhotos = m_statedata_aid.Equals("me")
                                    ? totalPhotos
                                    : myFlickrManager.getPhotosTotal("me").intValue();
                        if (totalPhotos > m_pidsToBeDeleted.Length) {
                            m_statedata_aid = "me";
                            m_statedata_aName = com.yahoo.go.skinui.Str.t[1159];
                            m_statedata_gridViewSelectedIdx = 0;
                        }
                        else {
                            m_statedata_gridViewSelectedIdx = 0;
                        }

                    }
                    else {
                        m_statedata_gridViewSelectedIdx = 0;
                        // When photos remain in the album, only the selection and the stream
                        // update index are reset.
                        m_streamUpdatedToStartIdx = 0;
                    }
                }
                else {
                    // A declined delete returns to state 18 from state 45, or pops the state from
                    // state 46.
                    if (m_currentState == 45)
                        smResetFlickrState(18,     1);
                    else
                        PanelController.smPopState(null, 0);
                    return true;
                }
                break;

            case 48:
                // The dialog is closed before either answer is handled.
                DialogBox.Cancel();
                if (item == DialogBox.RESULT_YES) {
                    myFlickrManager.setTicketListener(this);
                    Ticket ticket = Ticket.getUserTicket(m_currentState);
                    // Entry 7 of the state array holds the comment id. After the request is sent,
                    // entry 13 is reset to 1 and entry 17 is set to TRUE, and the array is stored
                    // back.
                    myFlickrManager.deleteComment(ticket, (String)state[7]);
                    setLoadingTitleForOutgoingTicket(ticket, com.yahoo.go.skinui.Str.t[239]);
                    myFlickrManager.freeResources(4096);

                    state[13] = new Integer(1);
                    state[17] = javaNet.lang.Boolean.TRUE;
                    PanelController.smSetStateData(state);
                    return true;
                }
                else {
                    smResetFlickrState(28, 0);
                }
                return true;

            case 25:
                // State 25 ignores every action.
                return true;

            case STATE_INVITE:
            case STATE_INVITE_CANCEL:
            case STATE_INVITE_REMOVE_RECP:
            case STATE_INVITE_CONTACT_TYPE:
                // The helper's result decides the redraw, and it returns false in every path
                // except a successful recipient removal.
                redraw = componentActionForStateINVITE(layout, item);
                break;

            case STATE_FLICKR_SIGNUP:
                if (20 == item.getActionId()) {
                    //If OK -continue signUp, we want to keep the ticket data
                    redraw = false;
                    // Action 20 keeps the trimmed entered name and sets the sign-up mode. It then
                    // copies the name into every LineEditControl in the layout without redrawing.
                    m_currentSignUpFlickrUsername = item.getText().Trim();
                    m_signUpMode = (0x02);
                    for (int i = 0, sz = layout.size(); i < sz; i++) {
                        com.yahoo.go.skinui.Component comp = layout.elementAt(i);
                        if (comp is com.yahoo.go.skinui.LineEditControl) {
                            comp.setText(m_currentSignUpFlickrUsername);
                        }

                    }
                }
                break;
            case STATE_MY_PHOTOS_ACTIVITY:
            case STATE_OTHERS_PHOTOS_ACTIVITY:
            case 101:
                if (item.getActionId() == 11) {
                    Object[] currentActivityObject = (Object[]) item.getAttribute();
                    // The activity array gives the photo id at [5] and the owner at [6]. The
                    // activity object, the owner and the layout bookmark are stored in fields
                    // after the push.
                    m_statedata_pid                    = (String)currentActivityObject[5];
                    m_statedata_oid                   = (String)currentActivityObject[6];
                    m_statedata_currentCommentsStartIdx   = 1;
                    smPushFlickrState(28,     -1,  0, getCurrentStateData());
                    this.m_currentActivityObject = currentActivityObject;
                    m_statedata_pOid = m_statedata_oid;
                    m_currentLayoutBookmark = layout.getBookmarkFromState();
                }
                else if (item.getActionId() == ACTION_MORE) {
                    // Paging moves entry 9 up or down by MAX_PICS_ON_GRID. Unlike states 5 and
                    // 102, entry 10 is left unchanged.
                    int nCols = ((Integer)state[9]).intValue()+MAX_PICS_ON_GRID;
                    state[9] = new Integer(nCols);
                    PanelController.smSetStateData(state);
                }
                else if (item.getActionId() == ACTION_PREVIOUS) {
                    int nCols = ((Integer)state[9]).intValue()-MAX_PICS_ON_GRID;
                    state[9] = new Integer(nCols);
                    PanelController.smSetStateData(state);
                }
                break;

            case 83:
                String url = null;
                action = item.getActionId();
                if (action == ACTION_ABOUT_GUIDE) {
                    url = "rallalin://Flickr/Guidelines/Main";
                }
                else if (action == 35) {
                    url = "rallalin://Flickr/TOS/Main";
                }
                else if (action == ACTION_ABOUT_PP) {
                    url = "rallalin://Flickr/PP/Main";
                }
                else if (action == ACTION_ABOUT_COPYRIGHT) {
                    url = "rallalin://Flickr/CopyIP/Main";
                }
                // Any open browser is closed and a new one is created before the URL, with
                // parameters added by addFTUTOSParams, is loaded. The method then returns without
                // updateContent.
                if (url != null) {
                    // we only need one browser. close current browser
                    if (m_browserPanel != null)
                        m_browserPanel.close();
                    // create new browser
                    initBrowser();
                    // add params
                    url = YahooPanel.addFTUTOSParams(url);
                    m_browserPanel.loadComponent(url, false, false, (String)null, true);
                }
                return true;
        }

        // Only branches that break out of the switch get here.
        if (redraw && isActivePanel()) RallaLin.s_rallalin.updateContent();
        return true;
    }

    /// <summary>
    /// Returns true only when a recipient has actually been removed; every other path returns
    /// false.
    /// </summary>
    private bool componentActionForStateINVITE(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item) {

        if (m_currentState == STATE_INVITE_CONTACT_TYPE) {
            if (item is com.yahoo.go.skinui.ButtonControl) {
                return false; // no RedrawScreen
            }
        }
        else if (m_currentState == STATE_INVITE_CANCEL) {
            // Confirming the cancel clears the recipients and pops three states. Declining shows
            // the skin screen again and pops only the dialog state.
            DialogBox.Cancel();
            if (item == DialogBox.RESULT_YES) {
                m_recipient = null;
                PanelController.smPopState();
                PanelController.smPopState();
                PanelController.smPopState();
            }
            else {
                RallaLin.s_display.setCurrent(com.yahoo.go.skinui.SkinManager.inst());
                PanelController.smPopState();
            }
        }
        else if (m_currentState == STATE_INVITE_REMOVE_RECP) {
            DialogBox.Cancel();
            if (item == DialogBox.RESULT_YES) {
                // The index was saved when the remove dialog was opened. A negative index removes
                // nothing, and the method still returns false.
                int idx = m_statedata_inviteRecipientIdx;
                if (idx >= 0) {
                    m_recipient.removeElementAt(idx);
                    PanelController.smPopState();
                    return true;
                }
            }
            else {
                PanelController.smPopState();
            }
        }
        else if (m_currentState == STATE_INVITE) {
            switch (item.getActionId()) {
                case 50:  // send
                    object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 110, 0);
                    // Sends the recipient list to the "rallalin-yahoo" 110 state, together with
                    // the value 257.
                    PanelController.smPushState(usi, -1, m_recipient, 257);
                    break;
                case 51: // remove
                    // The recipient index is read from the item after the dialog is shown. It is
                    // used when the dialog's answer comes back in the STATE_INVITE_REMOVE_RECP
                    // branch.
                    smPushFlickrState(STATE_INVITE_REMOVE_RECP,  -1,  0, getCurrentStateData());
                    DialogBox.Show((com.yahoo.go.skinui.ILayoutListener)this, com.yahoo.go.skinui.Str.t[564], 12);
                    m_statedata_inviteRecipientIdx = ((Integer)item.getAttribute()).intValue();
                    break;
            }
        }
        return false;
    }

    private bool componentActionForStateSETTINGS(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item) {

        // Makes buttons with action id 21 act as a single choice: every other such button is
        // unchecked, and the pressed one is left as it is.
        if (item is com.yahoo.go.skinui.ButtonControl && item.getActionId() == 21) {
            for (int i=0, sz=layout.size(); i<sz; i++) {
                com.yahoo.go.skinui.Component comp = layout.elementAt(i);
                if (comp is com.yahoo.go.skinui.ButtonControl && comp != item) {
                    com.yahoo.go.skinui.ButtonControl cb = (com.yahoo.go.skinui.ButtonControl)comp;
                    if (comp.getActionId() == 21) {
                        cb.setCheck(false);
                    }
                }
            }
            com.yahoo.go.skinui.SkinManager.inst().redrawScreen();
        }
        return false;
    }

	private void onCA_UploadScreensAndPopups(com.yahoo.go.skinui.Layout layout, com.yahoo.go.skinui.Component item) {

		// Does nothing unless local photos are supported and the panel is in the upload screen
		// state 3.
		if (!PhoneConstants.NoLocalPhotoSupport && (m_currentState == 3)) { // Flickr upload screen
            object[] state = (object[]) PanelController.smGetStateData();
            if (item is com.yahoo.go.skinui.ButtonControl) {
                if (item == DialogBox.RESULT_NO) {
                    // When the user declines, the selected count is cleared and the page moves
                    // backward unless the layout's action id is ACTION_NEXT_PHOTOS, in which case
                    // it moves forward.
                    if (layout.getActionId() != ACTION_NEXT_PHOTOS) {
                        m_upload_num_selected_images = 0;
                        handlePreviousNextForUpload(true, state);
                    }
                    else {
                        m_upload_num_selected_images = 0;
                        handlePreviousNextForUpload(false, state);
                    }
                }
				else if (item == DialogBox.RESULT_YES) { // YES selected
                  startPhotoUpload();
				}
				else if (item == DialogBox.RESULT_OK) {
					smResetFlickrState(3);
				}
                else {
					RallaLin.s_rallalin.updateContent();
				}
            }
            else if (item.getActionId() == ACTION_PHOTO_SELECTED) {
                if (item is com.yahoo.go.skinui.ImageWidget) {
					com.yahoo.go.skinui.ImageWidget icg = (com.yahoo.go.skinui.ImageWidget)item;
					int idx = icg.getSelectedSubItemIndex();
                    // Update UI
					icg.setImageState(idx, (byte)(icg.getImageState(idx) ^ com.yahoo.go.skinui.ImageWidget.IMAGE_CHECKED));
                    // In mode 1 the pick is returned to the previous state as a 7-entry array: [0]
                    // the image, [1] the display name, [2] the size as a Long, and [3] the path.
                    if (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 1) {
                        String file = (String)icg.getAttribute(idx);
                        object[] temp = new object[7];
                        temp[0] = icg.getImageHolder(idx).getImage();
                        temp[3] = file;
					    temp[1] = getDisplayName(file);
					    object[] localPhotos = myFlickrManager.getCachedLocalPhotos();
                        // The size defaults to 4 and is replaced only when the path matches a name
                        // in the cached local photo list, which holds names at [0] and sizes at
                        // [3].
                        long len = 4L;
					    if (localPhotos != null) {
					        long[] localPhotosSize = (long[])localPhotos[3];
    					    String[] localPhotosFilename = (String[])localPhotos[0];
						    for (int j = 0; j < localPhotosFilename.Length; j++) {
							    if (file.Equals(localPhotosFilename[j])) {
							        len = localPhotosSize[j];
							        break;
							    }
						    }
					    }
                        temp[2] = new Long(len);
                        PanelController.smPopState((Object)temp);
                    }
                    else {
                        // After the toggle, bit 1 of the image state decides whether the cell
                        // offers the mark or the unmark command.
                        if ((icg.getImageState(idx) & 1) == 0) {
    						icg.setImageCommand(idx, COMMANDS_MARK);
                        }
    					else {
    						icg.setImageCommand(idx, COMMANDS_UNMARK);
                        }
    					com.yahoo.go.skinui.SkinManager.inst().invalidateCommands();
                        m_upload_num_selected_images = icg.getNumCheckedItems();
    					com.yahoo.go.skinui.ImageHolder iconUpload = IconManager.getImageHolder("yicon://action/upload_coloured",
							com.yahoo.go.skinui.ResolutionSkinData.Icon_Width_1_Line, com.yahoo.go.skinui.ResolutionSkinData.Icon_Height_1_Line);
    					String msgs = com.yahoo.go.skinui.Str.t[TICKET_ENABLE_ACCOUNT_FIND_USER];
    					bool visible = true;
    					// The details line is built only when the skin shows more than one detail
    					// line per item.
    					String details = (com.yahoo.go.skinui.ResolutionSkinData.Num_Details_For_InfoArea <= 1) ? null : Util.buildString(com.yahoo.go.skinui.Str.t[1007], new object[]{new Integer(m_upload_num_selected_images)});

    					String markup = buildItemMarkup(m_upload_num_selected_images > 0 ? 4 : 8, visible, msgs, details, null);
    					com.yahoo.go.skinui.FTIControl ftitem = new com.yahoo.go.skinui.FTIControl(markup, new object[]{iconUpload}, 0, -1, (m_upload_num_selected_images > 0)?1:STATEFLAG_HIDE_ONESEARCH);
    					ftitem.setActionId(28); // start processing
    					ftitem.setVerticalAlignment(3);
    					// The rebuilt info item replaces layout slot 2. Its action id 28 makes
    					// selecting it start the upload in the branch below.
    					layout.replaceComponent(ftitem, 2);
                    }
                }
            }
			// Upload start pressed
			else if (item.getActionId() == 28) {
                // Starting an upload resets both the grid selection and the upload index to 0.
                m_statedata_gridViewSelectedIdx = 0;
                m_uploadSelectedIdx = 0;
				startPhotoUpload();
			}
			else if (item.getActionId() == ACTION_NEXT_PHOTOS) {
				// Next and previous page through the upload grid with the current state data.
				handlePreviousNextForUpload(false, state);
			}
			else if (item.getActionId() == 46) {
				handlePreviousNextForUpload(true, state);
			}
		}
	}
}

}
/////////////
