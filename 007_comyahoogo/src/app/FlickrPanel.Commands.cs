/*
 * Routes the panel's soft-key and menu commands to handlers chosen by the current state-machine
 * state. commandAction lets the base class act first, drops error-dialog commands, loads the
 * state-data array, then either passes the command to a per-state helper or lets it fall through
 * to a chain of commands shared by many states. Handlers change slots of the state-data array
 * (page start, selected grid index, photo id, refresh flag) and instance fields, then push, pop,
 * reset or replace states through the sm* methods and ask RallaLin.s_rallalin.updateContent to
 * redraw. Grid paging moves in steps of MAX_PICS_ON_GRID and comment paging in steps of 20.
 */
namespace com.yahoo.go.app {
    using System;
    using javax.microedition.io;
    using javax.microedition.lcdui;
    using javaNet.lang;
    using javaNet.util;
	using javaNet.io;
    using com.yahoo.go;
    using com.yahoo.go.skinui;
    using com.yahoo.go.util;
public partial class FlickrPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener {
	// This command handler came from another version of the panel. Its names are pointed at this
	// version's commands (label ids, as the screens of this version set them), states and
	// state-data slots.
	private const int CMD_FOR_BACKBUTTON = CID_BACK;
	private const int CMD_FOR_CANCELBUTTON = 13;               // cancel on the upload, delete and edit screens
	private const int CMD_BUILTIN_REFRESH = 734;               // offered on every photo screen
	private const int CMD_FLICKR_PREV_PHOTO = 630;             // photo detail and full screen, shortcut 1
	private const int CMD_FLICKR_NEXT_PHOTO = 627;             // photo detail and full screen, shortcut 3
	private const int CMD_SELECT_IMAGE = 1153;                 // full screen: back to the detail view
	private const int CMD_FLICKR_DELETE_PHOTO = 797;           // photo detail of the user's own photos
	/// <summary>
	/// Shares 797 with CMD_FLICKR_DELETE_PHOTO; in state 28 the state switch consumes it as a
	/// comment delete before the shared chain could treat it as a photo delete.
	/// </summary>
	private const int CMD_FLICKR_COMMENT_DELETE_COMMENT = 797;
	private const int CMD_VIEW_OWNER_STREAM = 767;             // photo detail of other members' photos
	/// <summary>
	/// The next and previous comment-page commands move the comment offset in state-data slot 13 by
	/// 20.
	/// </summary>
	private const int CMD_FLICKR_COMMENT_NEXT_DETAIL_PAGE = 768;
	private const int CMD_FLICKR_COMMENT_PREV_DETAIL_PAGE = 769;
	private const int MYPHOTOS_ADD_COMMENT = 765;
	private const int CMD_FLICKR_I_HEARD_ABOUT_FLICKR = 29;    // search
	private const int CMD_FOR_EDITBUTTON = 798;                // the user's photos: delete several
	private const int CMD_FOR_DESELECT = 976;                  // delete the marked photos
	private const int CMD_UPLOAD = 620;                        // phone photos: upload the marked ones
	private const int CMD_NO = 616;                            // photo permission notice: go on
	private const int CMD_SEND = 595;                          // invitation
	private const int CMD_FLICKR_REMOVE_FROM_LIST = 606;       // invitation recipient
	private const int CMD_CHOOSE = 701;                        // invitation contact type
	private const int CMD_SIGNUP_ENABLE_FLICKR_ACC = 66154;    // sign-up screen
	/// <summary>
	/// Both tab commands resolve to CID_OKSELECT, so in the local-photos handler either test
	/// matches the same select command.
	/// </summary>
	private const int CMD_FLICKR_SELECT_TAB_LEFT = CID_OKSELECT;
	private const int CMD_FLICKR_SELECT_TAB_RIGHT = CID_OKSELECT;
	private const int CMD_FLICKR_SIGNUP = ACTION_SIGN_UP;      // the centre offers these as channels
	private const int CMD_VIEW_MY_PHOTOS = ACTION_MYPHOTOS;
	private const int CMD_UPLOADPHOTO = ACTION_PHONEPHOTOS;
	private const int CMD_VIEW_PUBLIC_PHOTOS = ACTION_CONTACTS_NEWEST;
	private const int CMD_FOR_PUBLIC_PHOTOS = ACTION_CONTACTS_NEWEST;
	/// <summary>
	/// In the shared chain these shift the page-start slot by MAX_PICS_ON_GRID; in state 3 they go
	/// through handlePreviousNextForUpload instead.
	/// </summary>
	private const int ACTION_NEXT_PAGE = 799;                  // grid paging commands
	private const int ACTION_PREV_PAGE = 800;
	private const int STATE_TOP = STATE_WIDGET_CENTER;
	private const int STATE_DELETE = STATE_DELETE_MULTIPLE;
	private const int WAITSCREEN_NO = WAITING_SCREEN_NONE;
	private const int UPLOAD_ARRAY_PRIVACY_INDEX = IDX_PHOTO_PRIV;
	/// <summary>
	/// Slot indices into the state-data array, which is read and written by position throughout
	/// this handler.
	/// </summary>
	private const int STATE_STATEDATA_USERPHOTOTYPE = IDX_STATE_DATA_AID;
	private const int STATE_STATEDATA_USERNAME = IDX_STATE_DATA_ONAME;
	private const int STATE_STATEDATA_PID = IDX_STATE_DATA_PID;
	private const int STATE_STATEDATA_CURPAGE = IDX_STATE_DATA_GRIDVIEWSTARTIDX;
	private const int STATE_STATEDATA_GRIDVIEW_SELECTED_IDX = IDX_STATE_DATA_GRIDVIEWSELECTEDIDX;
	private const int STATE_STATEDATA_NEEDREFRESH = IDX_STATE_DATA_REFRESH;

	public override void commandAction(Command cmd, Displayable disp) {
		// The base class sees every command first; the four error-dialog commands then stop here,
		// so the state switch never reinterprets them.
		base.commandAction(cmd, disp);
		if (cmd == CMD_ERROR_OK || cmd == CMD_ERROR_CANCEL || cmd == CMD_ERROR_YES || cmd == CMD_ERROR_NO) { return; }
		//prevent null pointer exception
		object[] statedata = null;
		object stateDataObj = smGetStateData();
		// Only an object array of exactly 18 slots is accepted as state data; null or any other
		// shape is replaced by getDefaultStateData, so the indexing below does not fail.
		if (stateDataObj is object[] && ((object[])stateDataObj).Length == 18){
			statedata = (object[])stateDataObj;
		} else {
			statedata = getDefaultStateData();
		}
		// A case that returns consumes the command; a case that breaks lets the shared chain after
		// the switch try it.
		switch (m_currentState) {
		case STATE_TOP:
			if (isCmd(cmd, CMD_FLICKR_SIGNUP)) {
				smPushState(smCreateUSI("rallalin-yahoo", 42, 0), -1);
				return;
			} else if (isCmd(cmd, CMD_VIEW_MY_PHOTOS)) {
				// Grid start indices are 1-based here (the cancel handler treats a value of 1 or
				// less as the first page), so 1 opens the first page.
				m_statedata_gridViewStartIdx = 1;
				smPushFlickrState(31, -1, 0, getCurrentStateData());
				RallaLin.s_rallalin.updateContent();
				return;
			} else if (isCmd(cmd, CMD_UPLOADPHOTO)) {
				startUploadScreenFlow();
				return;
			}
			break;
		case 3: commandActionForStateLOCALPHOTOS(cmd, disp, statedata); return;
		case 7:
			if (isCmd(cmd, CMD_FLICKR_PREV_PHOTO)) {
				goForwardsOrBackwardsInFullScreenOrDetailView(statedata, false);
				return;
			} else if (isCmd(cmd, CMD_FLICKR_NEXT_PHOTO)) {
				goForwardsOrBackwardsInFullScreenOrDetailView(statedata, true);
				return;
			}
			break;
		case 12:
		case 94:
		// Three states share the settings handler; whether it pops afterwards depends on which of
		// them is current.
		case 251: commandActionForStateSETTINGS(cmd, disp); return;
		case 19:
		case 21:
		case 22:
		case 23:
		case 32:
		case 33:
		case 59:
		case 60:
		case 63:
		case 84: commandActionForStateUPLOADEdit(cmd, disp); return;
		case 25: commandActionForStateSearch(cmd, disp); return;
		case 67:
		case 69:
		case 71: commandActionForStateINVITE(cmd, disp, statedata); return;
		case 72:
		// These helpers return false when they did not consume the command, so break passes it on
		// to the shared chain.
		case 98: if (commandActionForStateSIGNUP(cmd, disp)) {return;} break;
		case 73:
		case 101: if (commandActionForStateMYPHOTOSACTIVITY(cmd, disp)) {return;} break;
		case 82:
		case 95:
			if (isCmd(cmd, CMD_SELECT_IMAGE)) {
				restoreCmdAndStatusBars();
				// Leaving this view goes to state 7: when the stacked state below is already 7 it
				// is reset to, otherwise the current state is replaced by 7.
				if (smGetUSIStateId(smGetPreviousStackedUSI()) == 7) {
					smResetFlickrState(7);
				} else {
					smReplaceFlickrState(7);
				}
				return;
			}
			break;
		case 28:
			if (isCmd(cmd, CMD_FLICKR_COMMENT_DELETE_COMMENT)) {
				onDeleteComment();
				return;
			} else if (isCmd(cmd, CMD_FLICKR_COMMENT_NEXT_DETAIL_PAGE)) {
				// Slot 13 holds the offset of the first comment shown; next adds 20 (0 becomes
				// 20), previous subtracts 20.
				int nextPage = ((Integer)statedata[13]).intValue() + 20;
				statedata[13] = new Integer(nextPage);
				RallaLin.s_rallalin.updateContent();
				return;
			} else if (isCmd(cmd, CMD_FLICKR_COMMENT_PREV_DETAIL_PAGE)) {
				int prevPage = ((Integer)statedata[13]).intValue() - 20;							
				statedata[13] = new Integer(prevPage);
				RallaLin.s_rallalin.updateContent();
				return;
			} else if (isCmd(cmd, CMD_FOR_BACKBUTTON) || isCmd(cmd, CID_BACK)) {
				// A pending long jump takes priority; after it, the saved layout bookmark is
				// restored unless the state being returned to is 7.
				if (doLongJumpIfNeeded()) {
					if (smGetUSIStateId(smGetBackStateUSI()) != 7 && m_currentLayoutBookmark != null) {
						((Layout)RallaLin.s_navContent.getContent()).gotoBookmark(m_currentLayoutBookmark);
					}
					return;
				}
				//see if we can back to page 0 first.
				int curpage = ((Integer)statedata[13]).intValue();
				// Back steps through comment pages before leaving: an offset of 40 becomes 20 and
				// the view redraws, but an offset of 20 or less pops the state.
				if (curpage > 20) {
					curpage -= 20;
					statedata[13] = new Integer(curpage);
					smSetStateData(statedata);
					RallaLin.s_rallalin.updateContent();
				} else {
					smPopState();
				}
				return;
			} 
			break;
		case STATE_ADD_COMMENT: 
			// Command 16 submits the typed comment; empty or whitespace-only text returns at once
			// and leaves the text box on screen.
			if (isCmd(cmd, 16)) {
				TextBox localbox = (TextBox)Display.getDisplay(RallaLin.s_rallalin).getCurrent();
				string textBoxValue = localbox.getString();
				if (textBoxValue == null || textBoxValue.Length <= 0 || textBoxValue.Trim().Length == 0) {
					return;
				}
				// The comment is sent on a user ticket, the loading title is tied to that ticket,
				// and waiting screen 2 is shown with its message.
				Ticket outgoingTicket = Ticket.getUserTicket(50);
				myFlickrManager.createComment(outgoingTicket, m_statedata_pid, textBoxValue);
				setLoadingTitleForOutgoingTicket(outgoingTicket, Str.t[238]);
				m_waitingScreenId = 2;
				m_sWaitMessage = Str.t[237];
			}
			// Every other command in this state, and command 16 after sending, restores the skin
			// screen, flags a refresh and pops with return data, so the previous screen reloads.
			Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
			statedata[STATE_STATEDATA_NEEDREFRESH] = javaNet.lang.Boolean.TRUE;
			smPopState(statedata, STATEMODE_WITH_RETURNDATA);
			return;
		}
		// Shared chain: the first matching test wins, so, for example, a command of type 1 is
		// taken as a cancel before the back tests are reached.
		if (isCmd(cmd, CMD_FLICKR_I_HEARD_ABOUT_FLICKR)) {
			RallaLin.s_rallalin.showOneSearchPopUp("flickr", -1);
		} else if (isCmd(cmd, CMD_BUILTIN_REFRESH)) {
			// set manual refresh flag
			m_statedata_manualRefresh = true;
			// The refresh flag is written to the array and saved with smSetStateData before
			// redrawing.
			statedata[STATE_STATEDATA_NEEDREFRESH] = javaNet.lang.Boolean.TRUE;
			smSetStateData(statedata);
			// Redraws only while this panel is active; if the navigation bar had focus beforehand,
			// backToCarousel is called after the redraw.
			if (isActivePanel()) {
				s_onNavbarBeforeRefresh = NavigationBar3.getInstance().m_focused;
				RallaLin.s_rallalin.updateContent();
				if (s_onNavbarBeforeRefresh) RallaLin.backToCarousel();
			}
		} else if (cmd.getCommandType() == 1 || isCmd(cmd, CMD_FOR_CANCELBUTTON)) {
			// Commands of type 1 and the cancel button share one handler, which decides per state.
			commandActionInternal_PrimaryCancelCommands(cmd); 
		} else if (isCmd(cmd, CMD_FOR_BACKBUTTON) || isCmd(cmd, CID_BACK)) {
			// A back press while a permission notice is pending only clears permissionInfo; the
			// next back press reaches the back handler.
			if (permissionInfo != null) {
				permissionInfo = null;
			} else {
				commandActionInternal_PrimaryBackCommands(cmd, disp);
			}
		} else if (isCmd(cmd, MYPHOTOS_ADD_COMMENT)) {
			// Pushes the add-comment state, removes the current component and shows a text box
			// titled by string-table entry MYPHOTOS_ADD_COMMENT; command 16 on it is handled in
			// the STATE_ADD_COMMENT case.
			smPushFlickrState(STATE_ADD_COMMENT, -1, 0, getCurrentStateData());
			RallaLin.s_rallalin.popComponent();
			Display.getDisplay(RallaLin.s_rallalin).setCurrent(createScreenTextBox(Str.t[MYPHOTOS_ADD_COMMENT], null, STATEFLAG_HIDE_ONESEARCH, 0));
		} else if (isCmd(cmd, ACTION_NEXT_PAGE)) {
			// Grid paging resets the selection to the first cell, moves the page start by
			// MAX_PICS_ON_GRID (start S becomes S + MAX_PICS_ON_GRID) and flags a refresh.
			statedata[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(0);
			int nextPage = ((Integer)statedata[STATE_STATEDATA_CURPAGE]).intValue() + MAX_PICS_ON_GRID;
			statedata[STATE_STATEDATA_CURPAGE] = new Integer(nextPage);
			statedata[STATE_STATEDATA_NEEDREFRESH] = javaNet.lang.Boolean.TRUE;							
			RallaLin.s_rallalin.updateContent();
		} else if (isCmd(cmd, ACTION_PREV_PAGE)) {
			statedata[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(0);
			int prevPage = ((Integer)statedata[STATE_STATEDATA_CURPAGE]).intValue() - MAX_PICS_ON_GRID;							
			statedata[STATE_STATEDATA_CURPAGE] = new Integer(prevPage);
			statedata[STATE_STATEDATA_NEEDREFRESH] = javaNet.lang.Boolean.TRUE;
			RallaLin.s_rallalin.updateContent();
		} else if (isCmd(cmd, CMD_FLICKR_NEXT_PHOTO)) {
			goForwardsOrBackwardsInFullScreenOrDetailView(statedata, true);
		} else if (isCmd(cmd, CMD_FLICKR_PREV_PHOTO)) {
			goForwardsOrBackwardsInFullScreenOrDetailView(statedata, false);
		} else if (isCmd(cmd, CMD_FLICKR_DELETE_PHOTO) && (m_currentState == 7 || m_currentState == EXT_STATE_MY_PHOTOS || m_currentState == 4)) {
			onDeletePhoto(false);
		} else if (isCmd(cmd, CMD_FOR_EDITBUTTON) && (m_currentState == 4 || m_currentState == EXT_STATE_MY_PHOTOS)) {
			smPushFlickrState(STATE_DELETE, -1, getCurrentStateData());
		} else if ((isCmd(cmd, 16) || isCmd(cmd, CMD_FOR_DESELECT)) && m_currentState == STATE_DELETE) {
			Layout gridLayout = (Layout)((SkinManager)disp).getContent().elementAt(0);		
			onDeletePhotos(gridLayout);
		} else if (isCmd(cmd, CMD_VIEW_OWNER_STREAM)) {
			onGoToOwnersStream(disp, null, null);
		} else if (isCmd(cmd, CMD_CHOOSE)) {
			m_message = null;
			m_subject = null;
			// Choosing a new contact type drops the draft message and subject before resetting to
			// the contact-type state.
			smResetFlickrState(STATE_INVITE_CONTACT_TYPE, 0);
			RallaLin.s_rallalin.updateContent();
		} else if (isCmd(cmd, CMD_VIEW_PUBLIC_PHOTOS) || isCmd(cmd, CMD_FOR_PUBLIC_PHOTOS)) {
			m_statedata_gridViewStartIdx = 1;
			smPushFlickrState(5, -1, 0, getCurrentStateData());
			RallaLin.s_rallalin.updateContent();
		} else if (isCmd(cmd, CMD_NO)) {
			//handle the upload photo from local phone			
			permissionInfo = null;
			//update the ignored permissions count					
			Integer nIgnoredCount = (Integer)StorageManager.getDataObject_NE(IGNORED_PERMISSIONS_COUNT);
			if (nIgnoredCount == null) {
				nIgnoredCount = new Integer(1);
			} else {
				nIgnoredCount = new Integer(nIgnoredCount.intValue() + 1);
			}
			StorageManager.storeDataObject_NE(IGNORED_PERMISSIONS_COUNT, nIgnoredCount, 0);
			
			// After the count is stored, the local photo grid is opened.
			startLocalPhotos();
			RallaLin.s_rallalin.updateContent();
		}
	}

	/// <summary>
	/// Cancel on a settings screen returns early when checkShowDiscardDialog reports that it showed
	/// its dialog, so the state is not popped.
	/// </summary>
	private void commandActionForStateSETTINGS(Command cmd, Displayable disp) {
		if (isCmd(cmd, CMD_FOR_CANCELBUTTON) && RallaLin.s_rallalin.checkShowDiscardDialog(this)){
			return;
		}else if (isCmd(cmd, ACTION_NEXT_PHOTOS)) {
			// Checked buttons are assigned by their position in the layout: action id 21 sets the
			// activity interval, others go to the album list until an FTIControl with attribute
			// "contact" is passed, and to the contact list after it.
			Layout inputGroup = (Layout)((SkinManager)disp).getContent().elementAt(0);		
			Vector albumSelections = new Vector();
			Vector contactSelections = new Vector();
			bool inContactSection = false;
			int numItems = inputGroup.size();
			for (int index = 0; index < numItems; ++index) {
				if (inputGroup.elementAt(index) is ButtonControl) {
					ButtonControl curbtn = (ButtonControl)inputGroup.elementAt(index);									
					if (curbtn.getCheck()) {
						if (curbtn.getActionId() == 21) {
							myFlickrManager.setActivityInterval(curbtn.getAttribute().ToString());
						} else if (!inContactSection) {
							albumSelections.addElement(curbtn.getAttribute());
						} else {
							contactSelections.addElement(curbtn.getAttribute());
						}
					}
				} else if (inputGroup.elementAt(index) is FTIControl) {
					FTIControl ftiControl = (FTIControl)inputGroup.elementAt(index);
					if ("contact".Equals(ftiControl.getAttribute())) {
						inContactSection = true;
					}
				}
			}
			// Album and contact lists are sent even when empty, then feedback is shown and a check
			// for PC-side changes is forced.
			string[] albums = new string[albumSelections.size()];
			albumSelections.CopyTo(albums);
			myFlickrManager.updateMyAlbums(albums);
			string[] contacts = new string[contactSelections.size()];
			contactSelections.CopyTo(contacts);
			myFlickrManager.updateMyContacts(contacts);
			DialogBox.Feedback(this, Str.t[309]);
			myFlickrManager.setForceCheckForPCChanges(true);
		}
		// Both setting lists are dropped for every command that reaches this point.
		m_SettingAlbumList = null;
		m_SettingContactList = null;
		// State 251 stays on screen unless the command is back; the other settings states always
		// pop.
		if (m_currentState != 251 || isCmd(cmd, CID_BACK)) {
			smPopState();
		}
	}

	/// <summary>
	/// Maps commands 762, 760, 761 and 763 to the intervals 1h, 8h, 1d and 30d and returns whether
	/// one matched; the grid start is reset and an active panel refreshes even when nothing
	/// matched.
	/// </summary>
	private bool commandActionForStateMYPHOTOSACTIVITY(Command cmd, Displayable disp) {
		bool statechanged = false;
		m_statedata_gridViewStartIdx = 1;
		if (isCmd(cmd, 762)) {
			m_activityInterval = "1h";
			statechanged = true;
		} else if(isCmd(cmd, 760)) {
			m_activityInterval = "8h";
			statechanged = true;
		}else if(isCmd(cmd, 761)) {
			m_activityInterval = "1d";
			statechanged = true;
		}else if(isCmd(cmd, 763)) {
			m_activityInterval = "30d";
			statechanged = true;
		}
		if (isActivePanel()) {
			m_statedata_manualRefresh = true;
			RallaLin.s_rallalin.updateContent();
		}
		return statechanged;
	}

	/// <summary>
	/// Steps the selected photo forward or back; within a page it moves the grid index, and at a
	/// page edge it pops back to the grid and shifts the page start.
	/// </summary>
	void goForwardsOrBackwardsInFullScreenOrDetailView(object[] stateData, bool bGoForward) {
  	int index = ((Integer)stateData[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX]).intValue();
		int pagenum = ((Integer)stateData[STATE_STATEDATA_CURPAGE]).intValue();
		string tempPid = (string)stateData[STATE_STATEDATA_PID];
		string userType = 	(string)stateData[STATE_STATEDATA_USERPHOTOTYPE];
		// Totals for a contact's photos are looked up under the user name followed by "contact".
		if ("contact".Equals(userType)) {
			userType = (string)stateData[STATE_STATEDATA_USERNAME] + userType;
		}
		int size = myFlickrManager.getPhotosTotal(userType).intValue();
		// With no photos known nothing changes, and no redraw happens.
		if (size > 0) {
			int numPagedPhotos = 0;
			// Computes the 1-based position of the photo: index + 1 in state 3, otherwise index +
			// page start; page start 1 with index 2 gives 3, and forward is allowed while 3 is
			// below the total.
			if (m_currentState == 3) {
				numPagedPhotos = (index + 1);
			} else {
				numPagedPhotos = (index + pagenum);
			}
			if (bGoForward) {
				if (numPagedPhotos < size){
					if (index + 1 < MAX_PICS_ON_GRID) {
						++index;
						// The new photo id comes from m_statedata_gridPids when it covers the
						// index; otherwise the previous id is kept.
						if (m_statedata_gridPids != null && m_statedata_gridPids.Length > index)
							tempPid = m_statedata_gridPids[index];
						// update stateData
						stateData[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(index);
						stateData[STATE_STATEDATA_PID] = tempPid;
						smSetStateData(stateData);
					} else {
						// When the state below is 3, stepping past a page edge changes nothing and
						// only redraws.
						if (smGetUSIStateId(smGetBackStateUSI()) != 3) {
							// keep getting the next page for forward iterating
							if (isInFullscreen()) {
								restoreCmdAndStatusBars();
							}
							// The viewer state is popped first so the shifted page start and index
							// 0 are saved into the grid's state data.
							smPopState(null, 0);
							
							pagenum += MAX_PICS_ON_GRID;
							index = 0;
							// update stateData
							stateData[STATE_STATEDATA_CURPAGE] = new Integer(pagenum);
							stateData[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(index);
							smSetStateData(stateData);
						} 			
					}
				}			
			} else {
				if (numPagedPhotos > 1){
					if (index - 1 >= 0) {
						--index;
						if (m_statedata_gridPids != null && m_statedata_gridPids.Length > index)
							tempPid = m_statedata_gridPids[index];
						// update stateData
						stateData[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(index);		
						stateData[STATE_STATEDATA_PID] = tempPid;
						smSetStateData(stateData);
					} else {
						// Stepping back past the first cell moves to the previous page, with the
						// selection set to index 0 of that page.
						if (smGetUSIStateId(smGetBackStateUSI()) != 3) {
							// keep getting the previous page for backward iterating
							if (isInFullscreen()) {
								restoreCmdAndStatusBars();
							}
							smPopState(null, 0);
							pagenum -= MAX_PICS_ON_GRID;
							index = 0;
							// update stateData
							stateData[STATE_STATEDATA_CURPAGE] = new Integer(pagenum);
							stateData[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(index);
							smSetStateData(stateData);
						} 	
					}			
				}			
			}
			RallaLin.s_rallalin.updateContent();
		}
	}
	
	/// <summary>
	/// Works only when the phone supports local photos; command 16 stores the edited value, cancel
	/// leaves the editor.
	/// </summary>
	void commandActionForStateUPLOADEdit(Command cmd, Displayable disp) {
		if (!PhoneConstants.NoLocalPhotoSupport) {
			if (isCmd(cmd, 16)) {
				bool addOrDelete = false;
				switch (m_currentState) {
				case 21:
				case 59:
				case 84: {
					string uploadTags = ((TextBox)disp).getString();
					// Bulk text goes into field 2 for state 21, field 4 for STATE_SETTAGS_ALL and
					// field 1 otherwise, for every upload item.
					int tindex = m_currentState == 21 ? 2 : m_currentState == STATE_SETTAGS_ALL ? 4 : 1;

					// set the text across the board
					for (int i = 0; i < m_upload_items.Length; ++i) {
						((object[])m_upload_items[i])[tindex] = uploadTags;
					}
					switch (m_currentState) {
					case 59: m_upload_allTags = uploadTags; break;
					case 84: m_upload_allTitle = uploadTags; break;
					case 21: m_upload_allDescription = uploadTags; break;
					}
					addOrDelete = true;
					} break;
				// States 22, 23 and 60 edit a single item, m_upload_meta_item_idx, in fields 2, 1
				// and 4.
				case 22: {
					m_upload_tempDescription = ((TextBox)disp).getString();	
					((object[])m_upload_items[m_upload_meta_item_idx])[2] = m_upload_tempDescription;
					addOrDelete = true;
					} break;
				case 23: {
					m_upload_tempDescription = ((TextBox)disp).getString();	
					((object[])m_upload_items[m_upload_meta_item_idx])[1] = m_upload_tempDescription;
					addOrDelete = true;
					} break;
				case 60: {
					m_upload_tempDescription = ((TextBox)disp).getString();	
					((object[])m_upload_items[m_upload_meta_item_idx])[4] = m_upload_tempDescription;
					addOrDelete = true;
					} break;
				// State 32 writes the privacy flags from getPrivacyFlags to every upload item;
				// state 33 writes them to the current item only.
				case 32: {//convert our new info to the privacy flag array
					//set it to all of them.	
					int privFlags = getPrivacyFlags();
					for (int i = 0; i < m_upload_items.Length; ++i) {
						((object[])m_upload_items[i])[UPLOAD_ARRAY_PRIVACY_INDEX] = new Integer(privFlags);							
					}
					addOrDelete = true;			
					} break;
				case 33: { //convert our new info to the privacy flag array
					((object[])m_upload_items[m_upload_meta_item_idx])[UPLOAD_ARRAY_PRIVACY_INDEX] = new Integer(getPrivacyFlags());							
					addOrDelete = true;
					} break;				
				// Command 16 in the non-editor states that the dispatcher sends here finishes the
				// upload flow without popping.
				default:
					handleUploadDoneCommand();
					return;
				}
				if (addOrDelete) {
					Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
					smPopState();
				}
			} else if (isCmd(cmd, CMD_FOR_CANCELBUTTON)) {
				switch (m_currentState) {
				case 21:
				case 22:
				case 23:
				case 32:
				case 33:
				case 59:
				case 60:
				case 84:
							Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
							smPopState();
					break;
				// Cancel in a non-editor upload state shows confirmation dialog 156 with action id
				// 12 instead of leaving.
				default:
					DialogBox.Show(this, Str.t[156], 12);
					break;
				}				
			}
		}
	}

	/// <summary>
	/// Returns true when the sign-up command or cancel/back was handled, so the dispatcher stops.
	/// </summary>
	bool commandActionForStateSIGNUP(Command cmd, Displayable disp) {
		if (isCmd(cmd, CMD_SIGNUP_ENABLE_FLICKR_ACC)) {	
			Layout content = (Layout)((SkinManager)disp).getContent().elementAt(0);
			LineEditControl flickrUsernameControl = (LineEditControl)content.getSelectedItem();						
			// The selected layout item is expected to be the user-name field; a blank name
			// consumes the command with no request.
			m_currentSignUpFlickrUsername = flickrUsernameControl.getText().Trim();
			if (m_currentSignUpFlickrUsername == null || m_currentSignUpFlickrUsername.Length == 0) {
				return true;
			}
			// A dialog with an empty command array is shown while the enable-account request goes
			// out on its own ticket.
			DialogBox.Show(this, Str.t[154], new Command[0], false);
			myFlickrManager.enableAccount(Ticket.getUserTicket(TICKET_ENABLE_ACCOUNT), m_currentSignUpFlickrUsername, false);
			return true;
		} else if (isCmd(cmd, CMD_FOR_CANCELBUTTON) || isCmd(cmd, CID_BACK)) {
			m_signUpMode = 0;
			smPopState();
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Handles three invitation states: the composer, the contact-type chooser and the cancel
	/// confirmation.
	/// </summary>
	void commandActionForStateINVITE(Command cmd, Displayable disp, object[] statDat) {
		if (m_currentState == STATE_INVITE) {
			if (isCmd(cmd, CMD_FOR_CANCELBUTTON)) {
				smPushFlickrState(STATE_INVITE_CANCEL, -1, 0, getCurrentStateData());
				RallaLin.s_display.setCurrent(SkinManager.inst());
				DialogBox.Wait(this, Str.t[137], 12);
			} else if (isCmd(cmd, CMD_SEND)) {
				RallaLin.s_display.setCurrent(SkinManager.inst());
				smResetFlickrState(STATE_TOP);
				Ticket outgoingTicket = Ticket.getUserTicket(STATE_INVITE);
				// Bit 1024 is cleared from the ticket's flags before the invitation is sent; the
				// state is reset to the top first.
				outgoingTicket.flags &= ~1024;
				myFlickrManager.sendInvitation(outgoingTicket, m_recipient, m_message, m_statedata_contactTypeFlags);
				setLoadingTitleForOutgoingTicket(outgoingTicket, Str.t[623]);
			} else if (isCmd(cmd, CMD_FLICKR_REMOVE_FROM_LIST)) {
				Layout layout = (Layout)RallaLin.s_navContent.getContent();
				Component ctrl = layout.getSelectedItem();
				if (ctrl != null) {
					DialogBox.Show(this, Str.t[564], 12);
					// The recipient's index is taken from the selected item's attribute, then the
					// remove state is pushed; nothing happens without a selection.
					m_statedata_inviteRecipientIdx = ((Integer)ctrl.getAttribute()).intValue();
					smPushFlickrState(STATE_INVITE_REMOVE_RECP, -1, 0, getCurrentStateData());
				}
			}
		} else if (m_currentState == STATE_INVITE_CONTACT_TYPE) {
			if (isCmd(cmd, CID_BACK)) {
				smPopState();
				return;
			}
			// Any command other than back saves the chosen contact-type flags and pushes the
			// composer.
			m_statedata_contactTypeFlags = getPrivacyFlags();
			smPushFlickrState(STATE_INVITE, -1, 1, getCurrentStateData());
		} else if (m_currentState == STATE_INVITE_CANCEL) {
			// The wait dialog is dismissed first; COK discards the draft and pops, and any other
			// command returns to the composer.
			DialogBox.Cancel();
			if (isCmd(cmd, COK)) {
				m_recipient = null;
				m_message = null;
				m_subject = null;
				m_statedata_contactTypeFlags = 0;
				smPopState(null, 0);
			} else {
				RallaLin.s_display.setCurrent(SkinManager.inst());
				smResetFlickrState(STATE_INVITE);
			}
		}
	}
	
	void commandActionForStateLOCALPHOTOS(Command cmd, Displayable disp, object[] stateData) {
		if (!PhoneConstants.NoLocalPhotoSupport) {
			// Command type 0 or the cancel button ends the upload flow: counts, the photo cache
			// and the grid layout are cleared before popping.
			if (cmd.getCommandType() == 0 || isCmd(cmd, CMD_FOR_CANCELBUTTON)) {
				resetUploadCounts(true, true, true);  // explicit user cancel
				FlickrManager.m_cacheLocalPhotos = null;
				m_upload_grid_layout = null;
				smPopState();
			} else if (isCmd(cmd, ACTION_NEXT_PAGE)) {
				handlePreviousNextForUpload(false, stateData);
			} else if (isCmd(cmd, ACTION_PREV_PAGE)){
				handlePreviousNextForUpload(true, stateData);
			} else if (isCmd(cmd, CMD_SELECT_IMAGE) && selectLocalImage(disp)) {
				return;
			} else if (isCmd(cmd, 16) || isCmd(cmd, CMD_UPLOAD)) {
				startPhotoUpload();
			} else if (PhoneConstants.Landscape_UseCSKSolution && (isCmd(cmd, CMD_FLICKR_SELECT_TAB_LEFT) || isCmd(cmd, CMD_FLICKR_SELECT_TAB_RIGHT))) {
				if (m_upload_grid_layout != null) {
					Component curComp = m_upload_grid_layout.getSelectedItem();
					if (curComp != null) {
						componentAction(m_upload_grid_layout, curComp);
					}
				}
			} else if (isCmd(cmd, CMD_BUILTIN_REFRESH)) {
				// set manual refresh flag
				if (stateData != null) {
					stateData[STATE_STATEDATA_NEEDREFRESH] = new javaNet.lang.Boolean(true);
				}
				m_statedata_manualRefresh = true;
				smSetStateData(getCurrentStateData());
				if (isActivePanel()) {
					RallaLin.s_rallalin.updateContent();
				}
			}
		}
	}

	/// <summary>
	/// Opens the photo under the grid cursor in state 7; returns false when the first element is
	/// not an ImageWidget or the cell has no photo id.
	/// </summary>
	private bool selectLocalImage(Displayable disp) {
		Layout docLayout = (Layout)((SkinManager)disp).getContent().elementAt(0);
		if (docLayout.elementAt(0) is ImageWidget) {
			ImageWidget gridview = (ImageWidget)docLayout.elementAt(0);
			object attribute = gridview.getAttribute(gridview.getSelectedSubItemIndex());
			if (attribute != null) {
				m_statedata_gridViewSelectedIdx = gridview.getSelectedSubItemIndex();
				m_statedata_pid = (string)attribute;
				smPushFlickrState(7, -1, getCurrentStateData());		
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Some states cancel the same way for any command that reaches here; all others react only to
	/// the cancel button.
	/// </summary>
	private void commandActionInternal_PrimaryCancelCommands(Command cmd) {
		switch (m_currentState) {
		case 12:
		case 251:
			smPopState();
			return;
		case STATE_DELETE:
		case 99:
			smPopState();
			return;
		case 20:
			// The component for m_retHandle is removed and the state popped before the previous
			// upload selection is restored.
			RallaLin.s_rallalin.popComponent(m_retHandle);
			smPopState(null, 0);
			((Layout)RallaLin.s_navContent.getContent()).selectItem(m_uploadSelectedIdx);
			return;
		case STATE_ADD_COMMENT:
			m_waitingScreenId = WAITSCREEN_NO;
			Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
			smPopState();
			return;
		case 72:
		case 98:
			smPopCurrentWidget();
			return;
		}
		if (isCmd(cmd, CMD_FOR_CANCELBUTTON)) {
			// Full-screen states restore the command and status bars before popping.
			if (m_currentState == STATE_FULL_SCREEN || m_currentState == EXT_STATE_FULL_SCREEN) {
				restoreCmdAndStatusBars();
				smPopState();
			} else if (m_currentState == 46 || m_currentState == 45) {//retaining it in flow
				m_statedata_manualRefresh = true; // just refresh to allow for the new cancel button to be shown.
				m_waitingScreenId = WAITSCREEN_NO;
				smPopState();
			} else {
				// On the first page, state 6 resets to the top, state 4 resets to 35 and others
				// pop; deeper pages step back one page, e.g. 1 + MAX_PICS_ON_GRID becomes 1.
				if (m_statedata_gridViewStartIdx <= 1) {
					switch (m_currentState) {
					case 6:
						smResetFlickrState(STATE_TOP);
						return;
					case 4:
						smResetFlickrState(35);
						return;
					default:
						smPopState();
						return;
					}
				} else {
					m_statedata_gridViewStartIdx -= MAX_PICS_ON_GRID;
					RallaLin.s_rallalin.updateContent();
				}
			}
		}
	}
	
	/// <summary>
	/// Back from grid and viewer states tries a long jump before popping; states 82 and 95 restore
	/// the bars first; any unlisted state only redraws.
	/// </summary>
	private void commandActionInternal_PrimaryBackCommands(Command cmd, Displayable display) {
		switch (m_currentState) {
		case 4:
		case 6:
		case 7:
		case STATE_DELETE:
		case 24:
		case 31:
		case 80:
		case 99:
				if (doLongJumpIfNeeded()) {
					return;
				}
				smPopState();
			break;
		case STATE_TOP:
		case 5:
		case 12:
		case 35:
		case 72:
		case 73:
		case 74:
		case 79:
		case 83:
		case 87:
		case 96:
		case 97:
		case 98:
		case 101:
		case 102:
		case 251:
				smPopState();
			break;
		case 82:
		case 95:
			restoreCmdAndStatusBars();
			smPopState();
			break;
		default:
			RallaLin.s_rallalin.updateContent();
			break;
		}
	}

	/// <summary>
	/// Paging is refused while images are marked: dialog 157 is shown, carrying ACTION_NEXT_PHOTOS
	/// on the next-page path.
	/// </summary>
	private void handlePreviousNextForUpload(bool bPrevSelected, object[] stateData) {
		if (m_upload_num_selected_images > 0) {
			if (bPrevSelected) {
				DialogBox.Show(this, Str.t[157], 12);
			} else {
				DialogBox.Show(this, Str.t[157], 12).setActionId(ACTION_NEXT_PHOTOS);
			}
			return;
		}
		int pagenum = ((Integer)stateData[STATE_STATEDATA_CURPAGE]).intValue();
		if (bPrevSelected) {
			pagenum -= MAX_PICS_ON_GRID;
		} else {
			pagenum += MAX_PICS_ON_GRID;
		}
		stateData[STATE_STATEDATA_CURPAGE] = new Integer(pagenum);
		// The marked count and selection are reset and the grid layout is dropped, so the next
		// redraw rebuilds it for the new page.
		m_upload_num_selected_images = 0;
		stateData[STATE_STATEDATA_GRIDVIEW_SELECTED_IDX] = new Integer(0);
		m_upload_grid_layout = null;
		if (isActivePanel()) {
			RallaLin.s_rallalin.updateContent();
		}
	}
}
}
