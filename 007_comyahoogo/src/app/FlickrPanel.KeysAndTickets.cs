/*
 * Handles user actions for this panel's upload-metadata menus, photo and comment deletion, upload
 * permission checks, key and pointer navigation in detail and full-screen views, and the results
 * of background tickets. Most handlers branch on m_currentState and move through screens by
 * pushing, popping, replacing or resetting entries on the PanelController state stack. Fields
 * carry data between steps: m_pidsToBeDeleted is filled before a delete confirmation and read
 * again when the ticket for state 45 or 46 returns, and the m_upload_* fields pass the chosen
 * image index and the text being edited from one upload menu to the next. ticketReturned sends
 * each finished ticket by its state id and return code to a screen refresh, a dialog, an error
 * message or a state change.
 */
using System;
using javaNet;
using javaNet.lang;
using com.yahoo.go.skinui;
using javaNet.util;
using System.Windows.Forms;
using System.Web;
using com.yahoo.go.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
    public partial class FlickrPanel : PanelController, ILayoutListener, ITicketListener,
        IKeyListener, IIdleTimeListener
    {
          /// <summary>
          /// Does nothing at all when PhoneConstants.NoLocalPhotoSupport is set; otherwise the
          /// meaning of item depends on which upload state is current.
          /// </summary>
          private void componentActionForStateUploadEdit(Layout layout,
        Component item) {
      if (!PhoneConstants.NoLocalPhotoSupport) {
        // In state 20 the item is a row from the metadata menu built under state 19. The menu's
        // state is popped and the row's action id is pushed as the new state, and the inner switch
        // then picks the field to edit.
        switch (m_currentState) {
        case 20:
          // a bit odd, if user hits cancel, we will update detail, but whatever..
          PanelController.smPopState(null, 0);

          smPushFlickrState(item.getActionId(), -1, 0,
              getCurrentStateData());

          // The case values below match the action ids given to the rows built under state 19. If
          // no case matches, the text box opens with an empty title and whatever
          // m_upload_tempDescription already holds.
          string editTitle = "";
          switch (m_currentState) {
          case 21:
            m_upload_tempDescription = m_upload_allDescription;
            editTitle = Str.t[1309];
            break;
          case 22:
            // Each entry of m_upload_items is an object[] of per-image fields. Slot 2 is read
            // here, slot 1 for state 23 and slot 4 for state 60, each matching the label on the
            // row that was picked.
            m_upload_tempDescription = (string)(((object[])m_upload_items[m_upload_meta_item_idx])[2]);
            editTitle = Str.t[1308];
            break;
          case 23:
            m_upload_tempDescription = (string)(((object[])m_upload_items[m_upload_meta_item_idx])[1]);
            editTitle = Str.t[1312];
            break;
          case 84:
            m_upload_tempDescription = m_upload_allTitle;
            editTitle = Str.t[796];
            break;
          case 59:
            m_upload_tempDescription = m_upload_allTags;
            editTitle = Str.t[1311];
            break;
          case 60:
            m_upload_tempDescription = (string)(((object[])m_upload_items[m_upload_meta_item_idx])[4]);
            editTitle = Str.t[1310];
            break;
          // Rows 32 and 33 open the privacy options in place, so only the menu is popped and the
          // screen refreshed; the return skips the text box.
          case 32:
          case 33:
            RallaLin.s_rallalin.popComponent();
            RallaLin.s_rallalin.updateContent();
            return;
          }
          // The menu is popped before the text box is shown, so the text box starts from the
          // current value copied into m_upload_tempDescription.
          RallaLin.s_rallalin.popComponent();
          Display.getDisplay(RallaLin.s_rallalin).setCurrent(createScreenTextBox(editTitle,
              m_upload_tempDescription,
              STATEFLAG_HIDE_ONESEARCH, 0));
          // Don't update content in case we are still editing
          break;
        // item is compared by reference with DialogBox's shared result objects; anything other
        // than YES or NO is taken as a row chosen from the upload grid.
        case 19:
          // That's the confirmation personal questions.
          if (item == DialogBox.RESULT_YES) {
            // User selected selected "Yes"..
            m_uploadSelectedIdx = 0;
            m_upload_num_selected_images = 0;
            // After YES the selection counters are cleared before the state is popped, so no
            // earlier selection remains.
            PanelController.smPopState(null, 1);
          } else if (item == DialogBox.RESULT_NO) {
            RallaLin.s_rallalin.updateContent();
          } else {
            // State 20 is pushed first so that the next choice from the menu below reaches the
            // state 20 branch.
            smPushFlickrState(20, -1, 0, getCurrentStateData());
            m_uploadSelectedIdx = layout.getSelectedIndex();
            // The apply-all row opens a menu with shared title, description, tags and privacy
            // rows; any other row opens the same menu for a single image, with different action
            // ids.
            if (item.getActionId() == ACTION_APPLY_ALL) {
              // Add metadata for all dialog
              Layout layout1 = new Layout();
              layout1.addChild(new FTIControl(
                  Str.t[1312],
                  null, 4, -1, 131073).setActionId(STATE_SETTITLE_ALL));
              layout1.addChild(new FTIControl(
                  Str.t[1308],
                  null, 4, -1, 131073).setActionId(21));
              layout1.addChild(new FTIControl(
                  Str.t[1310],
                  null, 4, -1, 131073).setActionId(
                  STATE_SETTAGS_ALL));
              layout1.addChild(new FTIControl(
                  Str.t[1325],
                  null, 4, -1, 131073).setActionId(32));
              layout1.setLayoutListener(this);
              layout1.setCommandListener(this);
              layout1.setCommands(new Command[] { RallaLin.s_cmdCancel, RallaLin.s_cmdOKSelect });
              layout1.setStyle(1);
              m_retHandle = RallaLin.s_rallalin.pushComponent(layout1);
            } else {
              // Add metadata for one dialog
              m_upload_meta_item_idx = ((Integer)item.getAttribute()).intValue();
              Layout layout2 = new Layout();
              layout2.addChild(new FTIControl(
                  Str.t[1312],
                  null, 4, -1, 131073).setActionId(23));
              layout2.addChild(new FTIControl(
                  Str.t[1308],
                  null, 4, -1, 131073).setActionId(22));
              layout2.addChild(new FTIControl(
                  Str.t[1310],
                  null, 4, -1, 131073).setActionId(
                  STATE_SETTAGS_SINGLE));
              layout2.addChild(new FTIControl(
                  Str.t[1325],
                  null, 4, -1, 131073).setActionId(33));
              layout2.setLayoutListener(this);
              layout2.setCommandListener(this);
              layout2.setCommands(new Command[] { RallaLin.s_cmdCancel, RallaLin.s_cmdOKSelect });
              layout2.setStyle(1);
              m_retHandle = RallaLin.s_rallalin.pushComponent(layout2);
            }
          }
          break;
        case 32:
        case 33:
          // 1) handle private/public mode
          int actionId = item.getActionId();
          // Checking 16 or 17 forces button 15 on and button 14 off. The screen is redrawn even
          // when the press unchecked the box.
          switch (actionId) {
          case 16: // fall through
          case 17:
            if (((ButtonControl)item).getCheck()) {
              for (int i = 0, n = layout.size(); i < n; i++) {
                Component item1 = layout.elementAt(i);
                if (item1 is ButtonControl) {
                  ButtonControl buttonItem = (ButtonControl)item1;
                  if (item1.getActionId() == 15) {
                    buttonItem.setCheck(true);
                  } else if (item1.getActionId() == 14) {
                    buttonItem.setCheck(false);
                  }
                }
              }
            }
            SkinManager.inst().redrawScreen();
            break;

          // Radio buttons only act when the pressed one is now checked. They pass the negated
          // check state, which is false at that point, to RallaLin.updateRadiobuttons.
          case 14: // fall through
          case 15:
            // since this is radiobutton, UNCHECK need never be done
            if (((ButtonControl)item).getCheck()) {
              RallaLin.updateRadiobuttons(layout, actionId, !((ButtonControl)item).getCheck());
              SkinManager.inst().redrawScreen();
            }
            break;
          } // end of switch for private setting
          break;
        // Only YES or the custom result clears the upload counters and resets the stack to state
        // 3; any other result leaves everything as it was.
        case 63:
          if ((item == DialogBox.RESULT_YES) || (item == DialogBox.RESULT_CUSTOM)) {
            m_upload_meta_item_idx = 0;
            m_upload_num_selected_images = 0;
            smResetFlickrState(3);
            RallaLin.s_rallalin.updateContent();
          }
          break;
        }
      }
    }

    /// <summary>
    /// Handles presses on the delete grid: toggling a photo's mark, starting the delete with row
    /// 29, or going back.
    /// </summary>
    private void onCA_Delete(Layout layout, Component item) {
      if (item.getActionId() == ACTION_PHOTO_SELECTED) {
        if (item is ImageWidget) {
          ImageWidget imgGrid = (ImageWidget)item;
          int index = imgGrid.getSelectedSubItemIndex();

          // XOR with IMAGE_CHECKED flips the mark. Bit value 1 is then tested, the same bit
          // onDeletePhotos uses to collect ids. With bit 1 clear the photo offers COMMANDS_MARK;
          // with it set it offers COMMANDS_UNMARK.
          imgGrid.setImageState(index, (byte)(imgGrid.getImageState(index) ^ ImageWidget.IMAGE_CHECKED));
          if ((imgGrid.getImageState(index) & 1) == 0) {
            // show 'mark for delete' command
            imgGrid.setImageCommand(index, COMMANDS_MARK);
          } else {
            // reset it to default
            imgGrid.setImageCommand(index, COMMANDS_UNMARK);
          }
          SkinManager.inst().invalidateCommands();
          // The count of marked images controls the BlackBerry-style commands, the header flags (4
          // when some are marked, 8 when none), the count shown in the description and the row's
          // state flag.
          int len = imgGrid.getNumCheckedItems();

          if (PhoneConstants.BBMenuStyle) {
              if (len > 0) {
                  // add command
                  imgGrid.setCommands(new Command[] { PanelController.id2cmd(976),
                          PanelController.id2cmd(13) });
              } else {
                  // only put cancel
                  imgGrid.setCommands(new Command[] { PanelController.id2cmd(13) });
              }
          }

          int topflags = len > 0 ? 4 : 8;
          bool wrap = true;
          string title = Str.t[976];
          string desc;
          // The count line appears only when the info area shows more than one detail line;
          // Util.buildString puts len into Str.t[1007].
          if (ResolutionSkinData.Num_Details_For_InfoArea > 1)
              desc = Util.buildString(Str.t[1007],
                  new object[] { new Integer(len) });
          else
              desc = null;
          string strItemMarkup = buildItemMarkup(topflags, wrap, title, desc, null);
          // The icon is fetched at the one-line size and made taller only for the multi-line
          // layout, so the icon matches the row's height.
          ImageHolder deleteImgHolder = IconManager.getImageHolder("yicon://action/delete", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
          if(ResolutionSkinData.Num_Details_For_InfoArea > 1)
              deleteImgHolder.setHeight(ResolutionSkinData.Icon_Height);
          FTIControl control = new FTIControl(strItemMarkup, new object[]{deleteImgHolder}, 0, -1, len > 0 ? 1 : STATEFLAG_HIDE_ONESEARCH);
          control.setActionId(29);
          control.setVerticalAlignment(3);
          // The row at index 2 is replaced on each toggle so that its text and flags follow the
          // new count. Its action id 29 sends the next press to onDeletePhotos.
          layout.replaceComponent(control, 2);
        }
      } else if (item.getActionId() == 29) {
        onDeletePhotos(layout);
      } else {  // back
        // On back, the screen is refreshed only for the layout whose action id is 45, the same id
        // given to the nothing-marked dialog in onDeletePhotos.
        if (layout.getActionId() == 45) {
          RallaLin.s_rallalin.updateContent();
        }
      }
    }
    
    /// <summary>
    /// Replaces m_recipient with the values, not the keys, of the Hashtable. Each value must be a
    /// ContactsManager.ContactItem1, and the order follows the Hashtable's enumeration.
    /// </summary>
    private void addInviteRecipients(object recipients) {
      m_recipient.removeAllElements();
      Hashtable invitees = (Hashtable)recipients;
      Enumeration emails = invitees.elements();
      while (emails.hasMoreElements()) 
      {
        ContactsManager.ContactItem1 item =  (ContactsManager.ContactItem1) emails.nextElement();
          m_recipient.addElement(item);
      }
    }

    /// <summary>
    /// Result 1 of the file-access check opens the local grid at once, and result 2 shows a message
    /// and stops. Any value other than 1, 2 or 3 does nothing.
    /// </summary>
    private void startUploadScreenFlow() {
      // 0) any permission to photo for non-camera phone
      int resultPhotoPermission = RallaLin.s_rallalin.checkForFileAccess();
      if (resultPhotoPermission == 1) {
        startLocalPhotos();
      } else if (resultPhotoPermission == 3) {
        // Ignore permission warning after 2 times
        Integer num_times_permissions_ignored = (Integer)StorageManager.getDataObject_NE(IGNORED_PERMISSIONS_COUNT);
        // The stored count gates the warning. For example, null or 1 shows the dialog, while 2 or
        // more goes straight to the local photos.
        if (num_times_permissions_ignored == null ||
            num_times_permissions_ignored.intValue() < 2) {
          // The dialog is kept in permissionInfo, so its result can be told apart from other
          // dialogs shown by this panel.
          permissionInfo = DialogBox.Show(this, Str.t[380],
            id2cmd(new int[] { 616, CID_BACK }), true);
        } else {
          // Ignored 2 times
          startLocalPhotos();
        }
      } else if (resultPhotoPermission == 2) {
        DialogBox.Show(this, Str.t[150], 64);
      }
    }
    
    /// <summary>
    /// A long hold of the back key clears every stacked state; returning true tells the caller the
    /// key is already handled.
    /// </summary>
    private bool doLongJumpIfNeeded() {
      if (SkinMenuBar.isBackCmdKeyLongHold()) {
        smFreeAllStates();
        return true;
      }
      return false;
    }
    /// <summary>
    /// Only the settings states can report changes. The check compares the live check marks in the
    /// first content layout with snapshot arrays.
    /// </summary>
    public override bool hasUnsavedChanges() {
      if (m_currentState != STATE_SETTINGS &&
          m_currentState != EXT_STATE_SETTINGS &&
          m_currentState != 251) {
        return false;
      }
      Layout layout = (Layout)SkinManager.inst().getContent().elementAt(0);
      bool bContactList = false;
      int contactIdx = 0;
      int albumIdx = 0;
      // Buttons before the row whose attribute is "contact" are matched in order against
      // m_SettingAlbumList, and buttons after it against m_SettingContactList. Each index moves on
      // only after a match. For example, a snapshot of [true, false] with both buttons checked
      // returns true at the second button, and buttons beyond a snapshot's length are ignored.
      for (int ii = 0, n = layout.size(); ii < n; ++ii) {
        if (layout.elementAt(ii) is ButtonControl) {
          ButtonControl button = (ButtonControl)layout.elementAt(ii);
          if (button.getActionId() == ACTION_SET_ACTIVITY_INTERVAL) {
            // Only a checked interval button counts, and it counts when its attribute text differs
            // from the manager's current interval.
            if (button.getCheck() &&
              !myFlickrManager.getActivityInterval().Equals(
                  button.getAttribute().ToString())) {
                return true;
            }
          } else if (!bContactList) {
            if (m_SettingAlbumList != null &&
                albumIdx < m_SettingAlbumListLen) {
              if (m_SettingAlbumList[albumIdx]
                      != button.getCheck()) {
                return true;
              } else {
                ++albumIdx;
              }
            }
          } else if (m_SettingContactList != null &&
                     contactIdx < m_SettingContactListLen) {
            if (m_SettingContactList[contactIdx]
                    != button.getCheck()) {
              return true;
            } else {
              ++contactIdx;
            }
          }
        } else if (layout.elementAt(ii) is FTIControl &&
                   "contact".Equals(((FTIControl)layout.elementAt(ii)).getAttribute())) {
          bContactList = true;
        }
      }
      return false;
    }

    public virtual bool isInFullscreen() {
      return m_currentState == STATE_FULL_SCREEN
          || m_currentState == EXT_STATE_FULL_SCREEN;
    }
    /// <summary>
    /// A tap anywhere in full screen brings back the bars and replaces the state with the detail
    /// state 7.
    /// </summary>
    public virtual bool onPointerPressEvent(int x, int y) {
      if (m_currentState == STATE_FULL_SCREEN ||
          m_currentState == EXT_STATE_FULL_SCREEN) {
        restoreCmdAndStatusBars();
        smReplaceFlickrState(7);
        return true;
      }
      return false;
    }
    /// <summary>
    /// Returns false unless this panel is active and the state data is an object[], which the
    /// navigation helpers need.
    /// </summary>
    public virtual bool onKeyPressEvent(int key, int gameAction) {
      if (!isActivePanel())
        return false;
      Component cmds = SkinManager.inst().getCommandBar();
      object state_data = PanelController.smGetStateData();
      object[] sd = null;
      if (state_data != null && state_data is object[]) {
        sd = (object[])state_data;
      }
      if (sd == null)
        return false;
      // Navigate back and forth whether using the menu or not
      if (cmds is SkinMenuBar && SkinMenuBar.isMenuActive()) {
        if (m_currentState == 7) {
          int menuKeycode = Util.getIdxFromKey(key);
          if (menuKeycode == 0) {
            ((SkinMenuBar)cmds).disableMenu();
            goForwardsOrBackwardsInFullScreenOrDetailView(sd, false);
            return true;
          } else if (menuKeycode == 2) {
            ((SkinMenuBar)cmds).disableMenu();
            goForwardsOrBackwardsInFullScreenOrDetailView(sd, true);
            return true;
          }
        }
        return false;
      } else if (RallaLin.s_rallalin.peekComponent() != null) {
        return false;
      }
      int keycode = Util.getIdxFromKey(key);
      switch(m_currentState) {
      case 7:
        // Key index 0 steps with false and index 2 with true; other keys fall through and return
        // false.
        if (keycode == 0) {
          goForwardsOrBackwardsInFullScreenOrDetailView(sd, false);
          return true;
        } else if (keycode == 2) {
          goForwardsOrBackwardsInFullScreenOrDetailView(sd, true);
          return true;
        }
        break;
      case 82:
      case 95:
        // When the state behind is 28, any key except game actions 21 and 1 leaves full screen by
        // popping. Those two fall through and return false.
        if (smGetUSIStateId(smGetBackStateUSI()) == 28) {
          if (gameAction != 21 && gameAction != 1) {
            restoreCmdAndStatusBars();
            smPopState();
            return true;
          }
        } else if (keycode == 0 || gameAction == 19 ||
            gameAction == 21) {
          // The current full-screen image is released before stepping so that only one large image
          // is held at a time.
          releaseFullScreenImage();
          goForwardsOrBackwardsInFullScreenOrDetailView(sd, false);
          return true;
        } else if (keycode == 2 || gameAction == 20 ||
            gameAction == 1) {
          releaseFullScreenImage();
          goForwardsOrBackwardsInFullScreenOrDetailView(sd, true);
          return true;
        } else if (key == SkinMenuBar.KEY_SOFT_ABORT ||
            (PhoneConstants.HasBackKey &&
            key == PhoneConstants.BackKeyCode)) {
          restoreCmdAndStatusBars();
          smPopState();
          return true;
        } else {
          // Any other key leaves full screen. The state is replaced with 7 unless the previous
          // stacked entry is this widget's state 7, in which case the state is popped with return
          // data.
          restoreCmdAndStatusBars();
          if (!PanelController.smGetUSIPanelId(PanelController.smGetPreviousStackedUSI()).Equals(WIDGET_ID)) {
            smReplaceFlickrState(7);
          } else if (PanelController.smGetUSIStateId(PanelController.smGetPreviousStackedUSI()) == 7) {
            PanelController.smPopState(getCurrentStateData(), STATEMODE_WITH_RETURNDATA);
          } else {
            smReplaceFlickrState(7);
          }
          return true;
        }
        break;
      }

      return false;
    }
    /// <summary>
    /// m_statedata_gridViewStartIdx is 1-based. Above 1 it steps back one page of MAX_PICS_ON_GRID
    /// and returns true so the caller redraws; for example 1 + MAX_PICS_ON_GRID becomes 1.
    /// Otherwise a non-negative backLevelScreen is pushed and false is returned.
    /// </summary>
    private bool setPreviousScreen(int backLevelScreen) {
      bool bRefreshScreen = false;
      if (m_statedata_gridViewStartIdx > 1) {   // don't use m_batch_items!!
        m_statedata_gridViewStartIdx -= MAX_PICS_ON_GRID;
        m_statedata_gridViewSelectedIdx = 0;
        bRefreshScreen = true;
      } else if (backLevelScreen >= 0) {
        smPushFlickrState(backLevelScreen, -1, 0, getCurrentStateData());
      }
      return bRefreshScreen;
    }

    private void onDeletePhoto(bool fromGridView) {
      // The single id is stored before confirming because the state 45/46 ticket result reads the
      // array's length for its message.
      m_pidsToBeDeleted = new string[] {m_statedata_pid};
      // State 45 is used when the delete starts from the grid and 46 otherwise; both lead to the
      // same ticket handling.
      smPushFlickrState(fromGridView ? 45
          : 46, -1, 0, getCurrentStateData());
      string strDeleteConfirm = Str.t[123];
      DialogBox.Show(this, strDeleteConfirm, 12);
    }
    /// <summary>
    /// Paging is reset to the first page and first item so that the grid always opens at its start.
    /// </summary>
    private void startLocalPhotos() {
      // even for empty screen, user can invoke 'display selection'
      // to grab new pics
      m_statedata_gridViewStartIdx = 1;
      m_statedata_gridViewSelectedIdx = 0;
      // show the grid view...
      smPushFlickrState(3,
                        -1, 1, getCurrentStateData());
    }
    
    private void onDeletePhotos(Layout layout) {
      // The display is switched back from any text box to the skin screen before the dialogs below
      // are shown.
      Display.getDisplay(RallaLin.s_rallalin).setCurrent(SkinManager.inst());
      // if grid -> image widget
      Vector images = new Vector();
      // Nothing happens unless the first element is the image grid and it has image states.
      if (layout.elementAt(0) is ImageWidget) {
          ImageWidget imgWdgt = (ImageWidget)layout.elementAt(0);
        byte[] imgState = imgWdgt.getImageStates();
        if (imgState != null) {
          for (int jj = 0; jj < imgState.Length; ++jj) {
            if ((imgState[jj] & 1) != 0) {
              // this is marked for deletion
              try {
                  string pid = (string)imgWdgt.getAttribute(jj);
                images.addElement(pid);
              } catch (System.Exception) {
              }
            }
          }
          m_pidsToBeDeleted = new string[images.size()];
          images.CopyTo(m_pidsToBeDeleted);
          // The loading title uses the singular text only when exactly one id was collected.
          Ticket t = Ticket.getUserTicket(18);
          setLoadingTitleForOutgoingTicket(t,
              Str.t[(images.size() == 1) ?
              241 : 243]);
          string confirmString = null;
          // With nothing marked, the dialog carries action id 45, which the back branch of
          // onCA_Delete matches in order to refresh the screen.
          if (m_pidsToBeDeleted.Length < 1) {
            DialogBox.Show(this, Str.t[149],
                new Command[] { RallaLin.s_cmdOK }, false).setActionId(45);
          } else {
            smPushFlickrState(45,
                -1, 0, getCurrentStateData());
            // Text 124 is shown for more than one photo and 123 for exactly one.
            confirmString = Str.t[m_pidsToBeDeleted.Length > 1
                ? 124
                : 123];
            DialogBox.Show(this, confirmString, 12);
          }
        }
      }
    }
    
    private void onDeleteComment() {
      // The confirm state is pushed before the dialog so that the dialog's answer is handled in
      // that state.
      smPushFlickrState(STATE_CONFIRM_DELETE_COMMENT,
                        -1, 0, getCurrentStateData());
      DialogBox.Show(this, Str.t[135],
        12);
    }
    
    //////////////// TicketListener /////////////////
    public virtual void ticketReturned(Ticket ticket, int retCode, string errorMessage) {
      // Locking on this keeps ticket callbacks from running at the same time as each other or as
      // other code that locks on this panel.
      lock (this) {
        int stateID =Ticket.getTicketStateID(ticket);
        bool doUpdate = false;
        // Upload tickets go to their own handler whatever the return code, and nothing below runs
        // for them.
        if (stateID == STATE_UPLOAD_DONE ||
            stateID == STATE_UPLOAD_METADATA_DONE) {
          handleTicketUpdateUploadStatus(ticket, retCode);
          return;
        } else if (stateID == TICKET_ENABLE_ACCOUNT &&
            retCode != 0) {
          DialogBox.Cancel();
        }

        // Cases that return skip the final refresh and the status-title reset; cases that break
        // reach both.
        switch (retCode) {
        case 0:
          switch (stateID) {
          case 3:
            m_upload_grid_layout = null; // reset this page
            doUpdate = true;
            break;
          case 12:
          case 94:
            // Settings tickets refresh the screen only while one of the settings screens is
            // showing.
            if (isActivePanel() &&
                (m_currentState == 12 ||
                 m_currentState == EXT_STATE_SETTINGS ||
                 m_currentState == 251)) {
              RallaLin.s_rallalin.updateContent();
              resetStatusBarTitle();
            }
            return;
          case 45:
          case 46:
            if (isActivePanel()) {
              DialogBox.Cancel();
              m_waitingScreenId = 0;
              // The count comes from m_pidsToBeDeleted before it is cleared, so this has to run
              // before the clear below.
              string strDeletedPhotos = Util.buildString(Str.t[165],
                  new object[]{new Integer(m_pidsToBeDeleted.Length)});
              DialogBox.Show(this, strDeletedPhotos,
                  new Command[] { RallaLin.s_cmdOK }, false);
              m_pidsToBeDeleted = null; // clear out
              smResetFlickrState(4, 1);
            }
            // always reset so that service won't lie 2 minutes later...
            myFlickrManager.setForceCheckForPCChanges(true);
            break;
          case 48:
            if (isActivePanel()) {
              m_waitingScreenId = 0;
              DialogBox.Cancel();
              DialogBox.Show(this, Str.t[132],
                  new Command[] { RallaLin.s_cmdOK }, false);
              smResetFlickrState(28, 1);
              doUpdate = true;
            }
            break;
          case 50:
            if (isActivePanel()) {
              // refresh the sets because one of the pics
              // might below to a set...
              m_waitingScreenId = 0;
              // Both the field and slot 17 of the current state's object[] are set. The state data
              // must be an object[] with at least 18 slots.
              m_statedata_manualRefresh = true; // must set
              ((object[])PanelController.smGetStateData())[17] = javaNet.lang.Boolean.TRUE; // the screen reads the state's own flag (as for 81)
              RallaLin.s_rallalin.updateContent();
            }
            return;
          case 58:
            if (isActivePanel() && m_currentState == 0) {
              // refresh screen
              RallaLin.s_rallalin.updateContent();
            }
            break;
          case 66:
            return; // ignore case
          case 67:
            if (isActivePanel()) {
              DialogBox.Feedback(this, Str.t[624]);
            }
            break;
          case 77:
          case 86:
          case 1003:
            break;
          case 78:
            if (m_currentState == 3 && isActivePanel()) {
              RallaLin.s_rallalin.updateContent();
            }
            return;
          case 81:
            if (isActivePanel()) {
              myFlickrManager.setForceCheckForPCChanges(true);
              m_statedata_manualRefresh = true;
              // Same refresh flags as state 50, but the array is also stored back through
              // smSetStateData.
              object[] data = (object[])PanelController.smGetStateData();
              data[17] = javaNet.lang.Boolean.TRUE;
              PanelController.smSetStateData(data);
              RallaLin.s_rallalin.updateContent();
            }
            return;
          case 92:
            createScreenGridView(getCurrentStateData(), 0, false, true);
            return;
          case 93:
            updateFullScreenImage();
            return;
          case 1000:
            myFlickrManager.setForceCheckForPCChanges(true);
            doUpdate = true;
            break;
          case 1001:
            if (m_currentState == STATE_FLICKR_SIGNUP) {
              doUpdate = true;
            }
            break;
          case 1002:
            DialogBox.Cancel();
            onFlickrSignupCompleted();
            return;
          default:
            doUpdate = true;
            break;
          }
          break;
        case 13:
          // Return code 13 matters only for the enable-account ticket; it switches sign-up mode to
          // 2 and refreshes.
          if (stateID == TICKET_ENABLE_ACCOUNT) {
            DialogBox.Cancel();
            m_signUpMode = 2;
            doUpdate = true;
          }
          break;
        // These codes show the generic error text together with the server's errorMessage.
        case 3:
        case 8:
        case 9:
        case 10:
        case 11:
          if (isActivePanel()) { 
            showMessage(1, Str.t[50],
                errorMessage, new int[] { STATE_ERROR });
          }
          return;
        case 7:
          if (isActivePanel()) {
            showMessage(1, Str.t[530], new int[] { STATE_ERROR });
          }
          return;
        case 18:
          if (isActivePanel()) { 
            showMessage(1, Str.t[ACTION_REMOVE_RECIPIENT],
                new int[] { STATE_ERROR });
          }
          return;
        case 16:
          if (isActivePanel()) {
            // The bars are restored only when leaving full screen, but the state is popped in
            // either case.
            if (m_currentState == STATE_FULL_SCREEN ||
                m_currentState == EXT_STATE_FULL_SCREEN) {
              restoreCmdAndStatusBars();
            }
            PanelController.smPopState();
          }
          return;
        case 17:
          if (isActivePanel()) {
            // Here the pop happens only from full screen, and the error message is shown either
            // way.
            if (m_currentState == STATE_FULL_SCREEN ||
                m_currentState == EXT_STATE_FULL_SCREEN) {
              restoreCmdAndStatusBars();
              PanelController.smPopState();
            }
            showMessage(1, Str.t[ACTION_START_TEXT_EDIT],
                new int[] { STATE_ERROR });
          }
          return;
        // Return code 2 gives no message and falls through to the status-title reset.
        case 2:
          break;
        case 1:
        default:  //all other errors => show error message
          if (isActivePanel()) { 
            showMessage(1, Str.t[296],
                errorMessage, new int[] { STATE_ERROR });
          }
          return;
        }
        if (doUpdate && isActivePanel()) {
          RallaLin.s_rallalin.updateContent();
        }
        resetStatusBarTitle();
      }
    }

    /// <summary>
    /// The null check and the reset to null make repeated calls harmless, as in onKeyPressEvent and
    /// restoreCmdAndStatusBars.
    /// </summary>
    private void releaseFullScreenImage() {
      if (m_FullScreenImgHolder != null) {
        m_FullScreenImgHolder.release();
        m_FullScreenImgHolder = null;
      }
    }
    /// <summary>
    /// Undoes full-screen mode by freeing the image and putting back the shared menu bar and status
    /// bar; on Pocket PC the window also leaves full screen.
    /// </summary>
    public virtual void restoreCmdAndStatusBars() {
      this.releaseFullScreenImage();
      SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
      if (PlatformDetection.IsPocketPC()) {
        WMUtils.SetFullScreen(false); // false == "not" fullscreen
      }
      SkinManager.inst().setStatus(RallaLin.getStatusBar());
    }

    /// <summary>
    /// Opens the selected photo owner's stream as state 6, with aid "contact" and the grid at its
    /// first page.
    /// </summary>
    private void onGoToOwnersStream(Displayable display, Layout layout, Component comp) {
      Layout current = null;
      // With no layout given, the first element of the display's content is used, which needs
      // display to be a SkinManager.
      if (layout == null) {
        current = (Layout)((SkinManager)display).getContent().elementAt(0);
      } else {
        current = layout;
      }
      object[] attribs = null;
      if (current != null) {
        // In detail state 7 the owner is taken from the photo's own owner fields, not from any
        // list item.
        if (m_currentState == 7) {
          m_statedata_aid = "contact";
          m_statedata_oid = m_statedata_pOid;
          m_statedata_gridViewSelectedIdx = 0;
          m_statedata_gridViewStartIdx = 1;
          m_statedata_aName = m_statedata_oName;
          smPushFlickrState(6, -1,                            
                            getCurrentStateData());
        } else {
          if (m_currentState == 5 ||                            
              m_currentState == EXT_STATE_CONTACTS_NEWEST_PHOTOS)
          {
            // On the contacts-newest screens the selected row's attribute is used; on other
            // screens it is the selected grid image's attribute. Either must be an object[].
            if (current.getSelectedItem() is FTIControl) {
              Component selectedItem = current.getSelectedItem();
              if (selectedItem != null) {
                attribs = (object[])selectedItem.getAttribute();
              }
            }
          } else {
            if (current.elementAt(0) is ImageWidget) {
              ImageWidget iw = (ImageWidget)current.elementAt(0);
              attribs = (object[])iw.getAttribute(iw.getSelectedSubItemIndex());
            }
          }
          // Slot 4 of attribs holds the owner id and slot 3 the name. If no attribs are found, no
          // state is pushed.
          if (attribs != null) {
            m_statedata_aid = "contact";
            m_statedata_oid = (string)attribs[4];
            m_statedata_gridViewSelectedIdx = 0;
            m_statedata_gridViewStartIdx = 1;
            m_statedata_aName = (string)attribs[3];
            smPushFlickrState(6, -1, getCurrentStateData());
          }
        }
      }
    }
    
  }
}
