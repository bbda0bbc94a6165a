/*
 * Builds the screens and popups used to pick, confirm and save a location, and finishes the flow
 * by passing the chosen location back through the panel state stack. createScreen_SetLocation puts
 * together several parts: a text input whose suggestions come from buildLocationList, optional
 * automatic (GPS or cell) buttons, and lists of related, recent and saved locations. Which parts
 * appear depends on the USI mode id and on device flags. createScreen_ConfirmLocation lists
 * candidate matches for the user to pick from. finishSetLocationFlow passes the choice to
 * m_Manager.updateLRU, then pops or replaces panel states in a way chosen by the current mode id.
 * The popups share m_popupMode, m_layoutPopup and m_popupHandle with removePopup, and case 8 of
 * finishSetLocationFlow sets m_tmpSaveLocation, which the save-success popup later reads.
 */
namespace com.yahoo.go.app {
    
    
    public partial class LocalPanel2 : PanelController, com.yahoo.go.skinui.ILayoutListener, ITicketListener, com.yahoo.go.skinui.IKeyListener, com.yahoo.go.skinui.IIdleTimeListener {
        
        /// <summary>
        /// Builds the set-location screen from top to bottom: a header, the input field with
        /// suggestions, an optional automatic-location section, then the location lists. The lists
        /// are left out when the mode id is 10. onlySave is read only in the GPS button check for
        /// modes other than 10. stateData is read only in the mode-10 automatic branch, where it
        /// must be an object[] with at least three entries.
        /// </summary>
        private com.yahoo.go.skinui.Layout createScreen_SetLocation(bool onlySave, object stateData) {
            int usiModeId = PanelController.smGetUSIModeId(PanelController.smGetUSI());
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout().enableScrolling(true).setSpacing(1);
            l.enableCSKCommandMode(true);
            // Half the height of font 0, rounded down by the shift, so a 15-pixel font gives 7. It
            // is used as the gap above each list section.
            int margin = (com.yahoo.go.skinui.Fonts.getHeight(0) >> 1);
            // With every flag false and no edit command, the suggestions come without titles or
            // spacers. Saved user locations come first, each with an empty command array, followed
            // by recent locations not already among them.
            javaNet.util.Vector locationVec = this.buildLocationList(false, false, null, false);
            // The vector is copied into an array of the same size, because the drop-down control
            // takes an array.
            com.yahoo.go.skinui.Component[] locationListArray = new com.yahoo.go.skinui.Component[locationVec.size()];
            locationVec.CopyTo(locationListArray);
            l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[186], null, 0, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            // The input field is rebuilt on each visit with the current suggestions. Each later
            // visit clears its text and closes the drop-down, so text from an earlier visit does
            // not show up again.
            if (this.m_locationInputField == null) {
                this.m_inputAddLocCity_Text = "";
                this.m_locationInputField = new com.yahoo.go.skinui.DropDownControl2(this.m_inputAddLocCity_Text, locationListArray, 4, null, (com.yahoo.go.skinui.LineEditControl.INPUT_STANDARD | 16));
            }
            else {
                this.m_inputAddLocCity_Text = "";
                this.m_locationInputField = new com.yahoo.go.skinui.DropDownControl2(this.m_inputAddLocCity_Text, locationListArray, 4, null, (com.yahoo.go.skinui.LineEditControl.INPUT_STANDARD | 16));
                this.m_locationInputField.setText(this.m_inputAddLocCity_Text);
                this.m_locationInputField.collapseDropDown();
            }
            // The input field gets commands 65557 and back, then a third command chosen by
            // BBMenuStyle: a CommandEx labelled Str.t[13] when it is off, id 772 when it is on.
            javaNet.util.Vector lineEditInputCmds = new javaNet.util.Vector();
            lineEditInputCmds.addElement(PanelController.id2cmd(65557));
            lineEditInputCmds.addElement(PanelController.id2cmd(PanelController.CID_BACK));
            if (!com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                lineEditInputCmds.addElement(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[13], 4, 0, 0));
            }
            else {
                lineEditInputCmds.addElement(PanelController.id2cmd(772));
            }
            javax.microedition.lcdui.Command[] lineEditInputCmdsArray = new javax.microedition.lcdui.Command[lineEditInputCmds.size()];
            lineEditInputCmds.CopyTo(lineEditInputCmdsArray);
            // This panel receives the input field's commands.
            this.m_locationInputField.setCommandHandling(lineEditInputCmdsArray, this);
            l.addChild(this.m_locationInputField);
            // This second header sits between the input field and the automatic or list sections
            // below.
            l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[418], null, 0, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            javax.microedition.lcdui.Command[] cmdArr;
            // Mode id 10 has its own rule for the automatic button, and no location lists follow
            // it.
            if ((usiModeId == 10)) {
                // The automatic button appears if GPS is supported and in use, or if all three
                // cell-tracking flags are set.
                if (( (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS())
                    || (LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && com.yahoo.go.util.PhoneConstants.SupportsCellReporting && LocalManager.ENABLE_CELL_LOC_UI)
                )) {
                    m_3rdPartyAutomaticButton = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[420], null, 0, -1, 1);
                    m_3rdPartyAutomaticButton.setActionId(AID_AUTOMATIC_GPS_CELL);
                    this.m_3rdPartyAutomaticButton.setCommands(new javax.microedition.lcdui.Command[] {
                                PanelController.id2cmd(12)});
                    // The button carries the third entry of stateData. This cast and index throw
                    // unless stateData is an object[] of length three or more.
                    m_3rdPartyAutomaticButton.m_UserData = ((object[])(stateData))[2];
                    // The CSK string id is combined with PanelController.COK by bitwise OR before
                    // id2cmd turns the ids into commands. This array is the set the button ends up
                    // with.
                    cmdArr = PanelController.id2cmd(new int[] {
                                (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                PanelController.CID_BACK});
                    this.m_3rdPartyAutomaticButton.setCommands(cmdArr);
                    l.addChild(this.m_3rdPartyAutomaticButton);
                    l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(true));
                }
            }
            else {
                // The GPS button is considered only when GPS is supported and in use, this is not
                // a save-only visit, and automatic GPS is not already on.
                if ((com.yahoo.go.util.PhoneConstants.SupportsGPS 
                            && (LocalManager.useGPS() 
                            && (!onlySave && !LocalManager.IsAutomaticGPSState())))) {
                    // Even then, the button is shown only for mode ids 2 or 4, or for 1 or 6 when
                    // the phone has built-in GPS. Mode 3, for example, gets neither this button
                    // nor the cell buttons, because the else branch below is not reached.
                    if ((com.yahoo.go.util.PhoneConstants.BuildInGPS && ((usiModeId == 1) || (usiModeId == 6))) || ((usiModeId == 2) || (usiModeId == 4))) {
                        l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(false));
                        m_setAutomaticButton = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[1021], null, 0, -1, 1);
                        m_setAutomaticButton.setActionId(30);
                        this.m_setAutomaticButton.setCommands(new javax.microedition.lcdui.Command[] {
                                    PanelController.id2cmd(12)});
                        // The button's attribute is the last known GPS position.
                        m_setAutomaticButton.setAttribute(LocalManager.getLastKnownGPSPosition());
                        cmdArr = PanelController.id2cmd(new int[] {
                                    (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                    PanelController.CID_BACK});
                        this.m_setAutomaticButton.setCommands(cmdArr);
                        l.addChild(this.m_setAutomaticButton);
                        l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(true));
                    }
                }
                else {
                    // Cell buttons require GPS not to be both supported and in use, plus all three
                    // cell flags. Example: with GPS in use and onlySave true, both the GPS check
                    // above and this check fail, so no automatic option is shown at all.
                    if (((com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS()) == false) && LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && com.yahoo.go.util.PhoneConstants.SupportsCellReporting && LocalManager.ENABLE_CELL_LOC_UI) {
                        // Mode id 3 never gets the cell buttons.
                        if (usiModeId != 3)
                        {
                          l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(true));
                          l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[420], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                          // Three leading spaces indent the two cell options under the title added
                          // just above.
                          string string2Display = "   " + com.yahoo.go.skinui.Str.t[1053];
                          m_setCellFollowButton = new com.yahoo.go.skinui.FTIControl(string2Display, null, 0, -1, 1);
                          m_setCellFollowButton.setActionId(31);
                          this.m_setCellFollowButton.setCommands(new javax.microedition.lcdui.Command[] {
                                      PanelController.id2cmd(12)});
                          // The two cell buttons carry the same cell-ID location as their
                          // attribute; only their action ids, 31 and 32, differ.
                          m_setCellFollowButton.setAttribute(LocalManager.getCellIDLocation());
                          cmdArr = PanelController.id2cmd(new int[] {
                                      (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                      PanelController.CID_BACK});
                          this.m_setCellFollowButton.setCommands(cmdArr);
                          l.addChild(this.m_setCellFollowButton);

                          string2Display = "   " + com.yahoo.go.skinui.Str.t[1052];
                          m_setCellGetPosButton = new com.yahoo.go.skinui.FTIControl(string2Display, null, 0, -1, 1);
                          m_setCellGetPosButton.setActionId(32);
                          this.m_setCellGetPosButton.setCommands(new javax.microedition.lcdui.Command[] {
                                      PanelController.id2cmd(12)});
                          m_setCellGetPosButton.setAttribute(LocalManager.getCellIDLocation());
                          cmdArr = PanelController.id2cmd(new int[] {
                                      (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                      PanelController.CID_BACK});
                          this.m_setCellGetPosButton.setCommands(cmdArr);
                          l.addChild(this.m_setCellGetPosButton);

                          l.addChild(new com.yahoo.go.skinui.SpacerControl().setVisibility(true));
                        }
                    }
                }
            }
            if ((usiModeId != 10)) {
                // This stays null in mode 8. That leaves out the saved-locations section and the
                // duplicate check against it below.
                object[] UserLocations = null;
                if ((usiModeId != 8)) {
                    // Saved user locations are fetched from m_Manager with a user ticket. Each
                    // entry of the result is itself cast to object[] below.
                    Ticket tkt = Ticket.getUserTicket(10);
                    UserLocations = ((object[])(this.m_Manager.getUserLocations(tkt, true, false, false, false)));
                }
                // Slot 0 holds recently used locations from the server, slot 1 the local list.
                // Both are scanned in that order below.
                object[] LRULocations = new object[2];
                LRULocations[0] = this.m_Manager.getRecentlyUsedLocationsOnServer();
                LRULocations[1] = LocalManager.getLRULocations();
                // The shared header Str.t[205] is added once if any of the four sources has
                // entries. Related locations count here whatever the mode id.
                if (((((this.m_relatedLocations != null) && (this.m_relatedLocations.Length > 0)) 
                            || (((UserLocations != null) 
                            && (UserLocations.Length > 0)) 
                            || (((LRULocations[0] != null) 
                            && (((object[])(LRULocations[0])).Length > 0)) 
                            || ((LRULocations[1] != null) 
                            && (((object[])(LRULocations[1])).Length > 0))))))) {
                    l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[205], null, 0, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                }
                // Related locations are listed only in modes 4 and 5, and only the first three.
                if (((usiModeId == 4) || (usiModeId == 5))) {
                    if ((this.m_relatedLocations != null)) {
                        if ((this.m_relatedLocations.Length > 0)) {
                            l.addChild(new com.yahoo.go.skinui.SpacerControl(margin).setVisibility(false));
                            l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[201], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                            l.addChild(new com.yahoo.go.skinui.SpacerControl());
                        }
                        // This small spacer is added whenever m_relatedLocations is not null, even
                        // if it is empty.
                        l.addChild(new com.yahoo.go.skinui.SpacerControl(2).setVisibility(false));
                        for (int i = 0; (i < this.m_relatedLocations.Length) && (i < 3); i++) {
                            object[] tmpLocation = ((object[])(this.m_relatedLocations[i]));
                            // Related rows use address format 16 and no escape prefix.
                            com.yahoo.go.skinui.FTIControl ft = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.util.Util.getAddressFromLoc(tmpLocation, 16), null, 0, -1, 1);
                            javax.microedition.lcdui.Command[] cmds;
                            // Logged-in users get the extra command 778 ahead of OK and back.
                            if (RallaLin.loggedIn()) {
                                cmds = PanelController.id2cmd(new int[] {
                                            778, 
                                            (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                            PanelController.CID_BACK});
                            }
                            else {
                                cmds = PanelController.id2cmd(new int[] {
                                            (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                            PanelController.CID_BACK});
                            }
                            ft.setCommands(cmds);
                            // The control's attribute is the raw location entry, not the display
                            // string.
                            ft.setAttribute(this.m_relatedLocations[i]);
                            l.addChild(ft);
                        }
                    }
                }
                // At most three recent entries are examined across both lists together. The cap
                // counts every entry looked at, including ones dropped as duplicates of a saved
                // location. So if the first three recent entries all match saved ones, no recent
                // section appears. The break ends only the inner loop; the next list then stops at
                // its first entry.
                int locationCount = 0;
                bool first = true;
                for (int i = 0; (i < LRULocations.Length); i++) {
                    object[] Locations = ((object[])(LRULocations[i]));
                    if (((Locations != null) && (Locations.Length > 0))) {
                        for (int j = 0; (j < Locations.Length); j++) {
                            if ((locationCount >= 3)) {
                                break;
                            }
                            locationCount++;
                            object[] tmpLoc = ((object[])(Locations[j]));
                            bool found = false;
                            if ((UserLocations != null)) {
                                for (int k = 0; (k < UserLocations.Length); k++) {
                                    object[] LocationSearch = ((object[])(UserLocations[k]));
                                    // A recent entry that checkLocaleIdentical finds equal to a
                                    // saved location is skipped, since it already appears in the
                                    // saved section.
                                    if (com.yahoo.go.util.Util.checkLocaleIdentical(tmpLoc, LocationSearch, true, false)) {
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if ((found == false)) {
                                // The recent-locations title and its spacers are added once, just
                                // before the first entry that survives the duplicate check.
                                if ((first == true)) {
                                    l.addChild(new com.yahoo.go.skinui.SpacerControl(margin).setVisibility(false));
                                    l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[200], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                                    l.addChild(new com.yahoo.go.skinui.SpacerControl());
                                    l.addChild(new com.yahoo.go.skinui.SpacerControl(2).setVisibility(false));
                                    first = false;
                                }
                                // Recent rows use address format 17 and are prefixed with the
                                // getEscaped("S:1") sequence.
                                string displayText = com.yahoo.go.util.Util.getAddressFromLoc(tmpLoc, 17);
                                com.yahoo.go.skinui.FTIControl ft = new com.yahoo.go.skinui.FTIControl((getEscaped("S:1") + displayText), null, 0, -1, 1);
                                javax.microedition.lcdui.Command[] cmds;
                                if (RallaLin.loggedIn()) {
                                    cmds = PanelController.id2cmd(new int[] {
                                                778, 
                                                (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                                PanelController.CID_BACK});
                                }
                                else {
                                    cmds = PanelController.id2cmd(new int[] {
                                                (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                                PanelController.CID_BACK});
                                }
                                ft.setCommands(cmds);
                                // setAttribute returns the control, so it can be added to the
                                // layout in the same call.
                                l.addChild(ft.setAttribute(Locations[j]));
                            }
                        }
                    }
                }
                // Every saved location is listed, with no cap. Logged-in users get command 725
                // here instead of the 778 used on other rows.
                if (((UserLocations != null) && (UserLocations.Length > 0))) {
                    l.addChild(new com.yahoo.go.skinui.SpacerControl(margin).setVisibility(false));
                    l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[203], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                    l.addChild(new com.yahoo.go.skinui.SpacerControl());
                    l.addChild(new com.yahoo.go.skinui.SpacerControl(2).setVisibility(false));
                    for (int i = 0; (i < UserLocations.Length); i++) {
                        object[] tmpLoc = ((object[])(UserLocations[i]));
                        // Saved rows use address format 65, unlike the 17 used for recent rows.
                        string tmpAddress = com.yahoo.go.util.Util.getAddressFromLoc(tmpLoc, 65);
                        com.yahoo.go.skinui.FTIControl ft = new com.yahoo.go.skinui.FTIControl((getEscaped("S:1") + tmpAddress), null, 0, -1, 1);
                        javax.microedition.lcdui.Command[] cmds;
                        if (RallaLin.loggedIn()) {
                            cmds = PanelController.id2cmd(new int[] {
                                        725, 
                                        (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                        PanelController.CID_BACK});
                        }
                        else {
                            cmds = PanelController.id2cmd(new int[] {
                                        (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                        PanelController.CID_BACK});
                        }
                        ft.setCommands(cmds);
                        l.addChild(ft.setAttribute(UserLocations[i]));
                    }
                }
            }
            // When BBMenuStyle is set, the layout itself also gets command 772 and back.
            if (com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                l.setCommands(PanelController.id2cmd(new int[] {
                            772, 
                            PanelController.CID_BACK}));
            }
            // Commands and layout events from the whole screen go to this panel.
            l.setCommandListener(this);
            l.setLayoutListener(this);
            return l;
        }
        
        /// <summary>
        /// Pads a popup with an invisible spacer of half a font-0 height at top and bottom.
        /// insertChild at index 0 puts the first spacer ahead of content already added, so callers
        /// invoke this after adding the popup's children.
        /// </summary>
        private void stdPOPUP(com.yahoo.go.skinui.Layout l) {
            int margin = (com.yahoo.go.skinui.Fonts.getHeight(0) >> 1);
            l.insertChild(new com.yahoo.go.skinui.SpacerControl(margin).setVisibility(false), 0);
            l.addChild(new com.yahoo.go.skinui.SpacerControl(margin).setVisibility(false));
        }
        
        /// <summary>
        /// Ends the set-location flow: it records the location, then unwinds the state stack in a
        /// way chosen by the current mode id. numberOfPops is how many states to leave. Most cases
        /// pop numberOfPops - 1 states with no data, then pop once more while passing a result.
        /// location must have at least six entries, because index 5 is read.
        /// </summary>
        private void finishSetLocationFlow(int numberOfPops, object[] location) {
            // The recent list is not updated when entry 5 is null or equals Str.t[1036].
            if ((location[5] != null)) {
                if (!location[5].Equals(com.yahoo.go.skinui.Str.t[1036])) {
                    this.m_Manager.updateLRU(location);
                }
            }
            int usiModeId = PanelController.smGetUSIModeId(PanelController.smGetUSI());
            // Mode 1 also makes the location the search location and turns automatic GPS off when
            // GPS is in use. It sets the map to recenter and deletes the stored map state; the
            // pops for mode 1 follow in the switch.
            if ((usiModeId == 1)) {
                LocalManager.setSearchLocation(location);
                if (com.yahoo.go.util.PhoneConstants.SupportsGPS && LocalManager.useGPS())
                {
                  switchOffAutomaticGPS();
                }
                this.m_resetMapCenterToCurrentLocation = true;
                LocalManager.deleteMapState();
                updateWigdetPanel();
            }
            switch (usiModeId) {
                case 1:
                    // Example: numberOfPops 3 pops two states with no data, then one with the
                    // plain pop, three in all. With 0 or 1 the loop does nothing but the final pop
                    // still happens, so one state is always popped.
                    for (int i = 0; (i < (numberOfPops - 1)); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smPopState();
                    break;
                case 2:
                    // For mode 2 the location travels in slot 0 of a five-slot array passed with
                    // the last pop. Mode 3 uses slot 1 instead.
                    object[] searchLocation = new object[5];
                    searchLocation[0] = location;
                    for (int i = 0; (i < (numberOfPops - 1)); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smPopState(searchLocation);
                    // The typed text is cleared so it does not carry over into the next visit.
                    this.m_inputAddLocCity_Text = "";
                    break;
                case 3:
                    object[] searchLocation1 = new object[5];
                    searchLocation1[1] = location;
                    for (int i = 0; (i < (numberOfPops - 1)); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smPopState(searchLocation1);
                    this.m_inputAddLocCity_Text = "";
                    break;
                // Mode 6 clears the map and m_extLoc, sets the search location and resets the map
                // state. It then pops all numberOfPops states with no final data and replaces the
                // state now on top with a new rallalin-local USI.
                case 6:
                    clearMap(true, true);
                    this.m_extLoc = null;
                    LocalManager.setSearchLocation(location);
                    this.m_resetMapCenterToCurrentLocation = true;
                    LocalManager.deleteMapState();

                    for (int i = 0; (i < numberOfPops); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smReplaceState(PanelController.smCreateUSI("rallalin-local", 3, 0), -1);
                    break;
                // Mode 7 pops nothing. It replaces the current state with a new rallalin-local USI
                // and passes the location wrapped in a one-element array at slot 4 of a seven-slot
                // array.
                case 7:
                    clearMap(true, true);
                    LocalManager.deleteMapState();

                    object[] searchLocation2 = new object[7];
                    searchLocation2[4] = new object[] {
                        location};
                    PanelController.smReplaceState(PanelController.smCreateUSI("rallalin-local", 25, 0), -1, searchLocation2);
                    break;
                // Mode 8 pops every state, keeps the location in m_tmpSaveLocation, and opens the
                // save popup with an empty name.
                case 8:
                    for (int i = 0; (i < numberOfPops); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    m_tmpSaveLocation = location;
                    this.createPopup_SaveLocation("");
                    break;
                // Modes 4, 5 and 10 pass the location back with smPopState(2, location, 1). Modes
                // 4 and 5 first clear the typed text and call freeResources(32768); only mode 4
                // also sets the location as the search location.
                case 4:
                    this.m_inputAddLocCity_Text = "";
                    this.m_Manager.freeResources(32768);
                    LocalManager.setSearchLocation(location);
                    for (int i = 0; (i < (numberOfPops - 1)); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smPopState(2, location, 1);
                    break;
                case 10:
                    for (int i = 0; (i < (numberOfPops - 1)); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smPopState(2, location, 1);
                    break;
                case 5:
                    this.m_inputAddLocCity_Text = "";
                    this.m_Manager.freeResources(32768);
                    for (int i = 0; (i < (numberOfPops - 1)); i++) {
                        PanelController.smPopState(null, 0);
                    }
                    PanelController.smPopState(2, location, 1);
                    break;
                // Other mode ids clear m_setAutomaticButton and pop numberOfPops states with the
                // plain pop, so a count of 0 pops nothing.
                default:
                    m_setAutomaticButton = null;
                    for (int i = 0; i < numberOfPops; i++) {
                        PanelController.smPopState();
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Lists the candidate locations in locData, each as a row whose attribute is the location.
        /// A final Str.t[199] row gets only a CSK OK command. locData must be non-null, and each
        /// entry must be an object[].
        /// </summary>
        private com.yahoo.go.skinui.Layout createScreen_ConfirmLocation(object[] locData) {
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout().enableScrolling(true).setMargin(1);
            l.enableCSKCommandMode(true);
            // Outside mode 7 the screen shows the typed text between two headers.
            if (PanelController.smGetUSIModeId(PanelController.smGetUSI())!= 7)
            {
              l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[211], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
              l.addChild(new com.yahoo.go.skinui.FTIControl(m_inputAddLocCity_Text, null, 0, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
              l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[175], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            }
            javax.microedition.lcdui.Command[] cmds;
            // For logged-in users whose saved locations are not still being fetched, the rows get
            // 66314 and back when the previous state is 21. They get OK and back in mode 7 or 10,
            // and 778, OK and back otherwise.
            if (RallaLin.loggedIn() && !this.m_Manager.isFetchingSavedLocations)
            {
                if (m_previousState == 21) {
                    if (!com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                        cmds = PanelController.id2cmd(new int[] {
                            66314, 
                            PanelController.CID_BACK});
                    }
                    else {
                        cmds = PanelController.id2cmd(new int[] {
                                    66314, 
                                    PanelController.CID_BACK});
                    }
                }
                else if ((PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 7) || (PanelController.smGetUSIModeId(PanelController.smGetUSI()) == 10)) {
                    if (!com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                        cmds = PanelController.id2cmd(new int[] {
                            (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                            PanelController.CID_BACK});
                    }
                    else {
                        cmds = PanelController.id2cmd(new int[] {
                                    (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                    PanelController.CID_BACK});
                    }
                }
                else {
                    if (!com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                        cmds = PanelController.id2cmd(new int[] {
                                778, 
                                (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                PanelController.CID_BACK});
                    }
                    else {
                        cmds = PanelController.id2cmd(new int[] {
                                    778, 
                                    (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                    PanelController.CID_BACK});
                    }
                }
            }
            else {
                // When not logged in, or while saved locations are still being fetched, rows get
                // OK and back. With BBMenuStyle, 778 is added ahead of them.
                if (!com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                    cmds = PanelController.id2cmd(new int[] {
                            (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                            PanelController.CID_BACK});
                }
                else {
                    cmds = PanelController.id2cmd(new int[] {
                                778, 
                                (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK), 
                                PanelController.CID_BACK});
                }
            }
            // All rows share one command array.
            for (int i = 0; (i < locData.Length); i++) {
                com.yahoo.go.skinui.FTIControl ft = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.util.Util.getAddressFromLoc(((object[])(locData[i])), 16), null, 0, -1, 1);
                ft.setAttribute(((object[])(locData[i])));
                ft.setCommands(cmds);
                l.addChild(ft);
            }
            com.yahoo.go.skinui.FTIControl c = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[199], null, 0, -1, 1);
            c.setCommands(PanelController.id2cmd(new int[] {
                        (com.yahoo.go.util.Util.getCSKStringID() | PanelController.COK)}));
            l.addChild(c);
            l.addChild(new com.yahoo.go.skinui.SpacerControl(5).setVisibility(false));
            // The layout itself carries only the back command.
            l.setCommands(PanelController.id2cmd(new int[] {
                        PanelController.CID_BACK}));
            l.setCommandListener(this);
            l.setLayoutListener(this);
            return l;
        }
        
        /// <summary>
        /// Opens the save-location popup as popup mode 20. It holds a title with an icon, the given
        /// text, and an input field prefilled with that text. The handle returned by pushComponent
        /// is kept in m_popupHandle for removePopup.
        /// </summary>
        private void createPopup_SaveLocation(string location) {
            m_popupMode = 20;
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout().enableScrolling(false).setSpacing(1);
            javax.microedition.lcdui.Image favIcon = null;
            // A failure loading the icon is swallowed, leaving favIcon null. The title is built
            // either way, with the icon array passed alongside its escape-prefixed text.
            try {
                favIcon = com.yahoo.go.skinui.SkinManager.skinImage("local_map.png");
            }
            catch (System.Exception) {
            }
            l.addChild(new com.yahoo.go.skinui.FTIControl('\u001B' + "I:0\u001B" + com.yahoo.go.skinui.Str.t[187], new object[] {
                            favIcon}, 4, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            l.addChild(new com.yahoo.go.skinui.FTIControl(getEscaped("S:1") + location, null, 4, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            com.yahoo.go.skinui.DropDownControl2 input = new com.yahoo.go.skinui.DropDownControl2(location, 64, 4, null, 30);
            javax.microedition.lcdui.Command[] lineEditInputCmds;
            // With BBMenuStyle the input gets 65557 and back; otherwise only 65557. In both cases
            // a CommandEx labelled Str.t[13] is then appended.
            if (com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                lineEditInputCmds = PanelController.id2cmd(new int[] {
                            65557, 
                            PanelController.CID_BACK});
            }
            else {
                lineEditInputCmds = PanelController.id2cmd(new int[] {
                            65557});
            }
            lineEditInputCmds = PanelController.addCmdToArr(lineEditInputCmds, new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[13], 4, 2, 0));
            input.setCommandHandling(lineEditInputCmds, this);
            l.addChild(input);
            // The input control is stored as the layout's attribute, so it can be reached later
            // through m_layoutPopup.
            l.setAttribute(input);
            // Padding is added after all content, so the top spacer lands before the title.
            this.stdPOPUP(l);
            this.m_layoutPopup = l;
            this.m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup);
        }
        
        /// <summary>
        /// Shows the save confirmation as popup mode 21. route picks Str.t[415] or Str.t[192]. When
        /// route is false the popup also shows the address of m_tmpSaveLocation in format 65, so
        /// that field must already be set.
        /// </summary>
        private void createPopup_SaveSuccessfull(bool route) {
            m_popupMode = 21;
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout().enableScrolling(false).setSpacing(1);
            l.addChild(new com.yahoo.go.skinui.FTIControl(route?com.yahoo.go.skinui.Str.t[415]:com.yahoo.go.skinui.Str.t[192], null, 4, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            if (!route) {
                l.addChild(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.util.Util.getAddressFromLoc(m_tmpSaveLocation, 65), null, 4, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
            }
            if (com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                l.setCommands(PanelController.id2cmd(new int[] {
                            65557, 
                            PanelController.CID_BACK}));
            }
            else {
                l.setCommands(PanelController.id2cmd(new int[] {
                            65557}));
            }
            l.setCommandListener(this);
            l.enableCSKCommandMode(true);
            this.stdPOPUP(l);
            this.m_layoutPopup = l;
            // This push passes a second argument of 1, unlike the save-location popup.
            this.m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup, 1);
        }
        
        /// <summary>
        /// Shows Str.t[196] as popup mode 31, with the same commands and padding as the
        /// save-success popup.
        /// </summary>
        private void createPopup_NoAddressFound() {
            m_popupMode = 31;
            com.yahoo.go.skinui.Layout l = new com.yahoo.go.skinui.Layout().enableScrolling(false).setSpacing(1);          
            com.yahoo.go.skinui.FTIControl ftiNoAddress = new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[196], null, 4, -1, PanelController.STATEFLAG_HIDE_ONESEARCH);          
            l.addChild(ftiNoAddress);          
            if (com.yahoo.go.util.PhoneConstants.BBMenuStyle) {
                l.setCommands(PanelController.id2cmd(new int[] {
                            65557,
                            PanelController.CID_BACK}));
            }
            else {
                l.setCommands(PanelController.id2cmd(new int[] {
                            65557}));
            }
            l.setCommandListener(this);
            l.enableCSKCommandMode(true);
            this.stdPOPUP(l);
            this.m_layoutPopup = l;
            this.m_popupHandle = RallaLin.s_rallalin.pushComponent(m_layoutPopup, 1);
        }
        
        /// <summary>
        /// Closes the open popup: the search dialog if m_searchDlgId is not -1, otherwise the one
        /// at m_popupHandle, never both. It then resets every popup field to -1 or null so no stale
        /// handle remains.
        /// </summary>
        private void removePopup() {
            if ((this.m_searchDlgId != -1)) {
                RallaLin.s_rallalin.popComponent(this.m_searchDlgId);
            }
            else {
                RallaLin.s_rallalin.popComponent(this.m_popupHandle);
            }
            m_popupMode = -1;
            this.m_searchDlgId = -1;
            this.m_layoutPopup = null;
            this.m_popupHandle = -1;
            this.m_searchDlg = null;
        }
        
        /// <summary>
        /// True only while m_currentState is 0.
        /// </summary>
        public virtual bool isPanelMode() {
            return (this.m_currentState == 0);
        }
        
        /// <summary>
        /// Builds a vector of location controls: an optional title, the saved user locations, then
        /// recent locations from the server and the local list that do not match a saved one.
        /// listWithTitlesAndCmds adds the titles and spacers. EditCmd becomes the only command on
        /// saved rows, which otherwise get an empty array. Recent rows get no commands and no
        /// listener.
        /// </summary>
        private javaNet.util.Vector buildLocationList(bool ShowPOI, bool SelectPOI, javax.microedition.lcdui.Command EditCmd, bool listWithTitlesAndCmds) {
            // The vector starts with capacity 10 and grows by 10.
            javaNet.util.Vector v = new javaNet.util.Vector(10, 10);
            com.yahoo.go.skinui.Component locationDataEntry = null;
            if (listWithTitlesAndCmds) {
                v.addElement(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[1054], null, com.yahoo.go.skinui.DropDownControl2.listFont, -1, 0).setActionId(11));
                v.addElement(new com.yahoo.go.skinui.SpacerControl());
            }
            // The current search location is used to mark the saved row whose display text equals
            // its entry 5.
            object[] sl = LocalManager.getSearchLocation();
            if (listWithTitlesAndCmds) {
                v.addElement(new com.yahoo.go.skinui.SpacerControl());
            }
            Ticket tkt = Ticket.getUserTicket(10);
            object[] UserLocations = ((object[])(this.m_Manager.getUserLocations(tkt, true, false, false, false)));
            if ((UserLocations != null) && UserLocations.Length>0) {
                if (listWithTitlesAndCmds) {
                    v.addElement(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[203], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                }
                for (int i = 0; (i < UserLocations.Length); i++) {
                    object[] tmpLoc = ((object[])(UserLocations[i]));
                    string displayText = com.yahoo.go.util.Util.getAddressFromLoc(tmpLoc, 17);
                    locationDataEntry = new com.yahoo.go.skinui.FTIControl(displayText, null, com.yahoo.go.skinui.DropDownControl2.listFont, -1, 1);
                    // Marking is skipped only when ShowPOI and SelectPOI are both true. Example: a
                    // saved row whose text equals sl[5] under ordinal comparison gets action id
                    // 888888.
                    if (((ShowPOI == false) 
                                || (SelectPOI == false))) {
                        if (((sl != null) 
                                    && ((displayText != null) 
                                    && ((sl[5] != null) 
                                    && (string.CompareOrdinal(displayText, (string)sl[5]) == 0))))) {
                            locationDataEntry.setActionId(888888);
                        }
                    }
                    if ((EditCmd != null)) {
                        locationDataEntry.setCommands(new javax.microedition.lcdui.Command[] {
                                    EditCmd});
                    }
                    else {
                        locationDataEntry.setCommands(new javax.microedition.lcdui.Command[0]);
                    }
                    // Saved rows send their commands to this panel.
                    locationDataEntry.setCommandListener(this);
                    v.addElement(locationDataEntry.setAttribute(UserLocations[i]));
                }
            }
            object[] LRULocations = new object[2];
            LRULocations[0] = this.m_Manager.getRecentlyUsedLocationsOnServer();
            LRULocations[1] = LocalManager.getLRULocations();
            // The recent title is added once, before the first non-duplicate recent entry. Without
            // titles, first never changes.
            bool first = true;
            // Unlike the set-location screen, no cap limits how many recent entries appear here.
            for (int i = 0; (i < LRULocations.Length); i++) {
                object[] locations = ((object[])(LRULocations[i]));
                if (((locations != null) && (locations.Length > 0))) {
                    for (int j = 0; (j < locations.Length); j++) {
                        object[] tmpLoc = ((object[])(locations[j]));
                        bool found = false;
                        if ((UserLocations != null)) {
                            for (int k = 0; (k < UserLocations.Length); k++) {
                                object[] LocationSearch = ((object[])(UserLocations[k]));
                                // Recent entries equal to a saved location under
                                // checkLocaleIdentical are left out, so each place appears once.
                                if (com.yahoo.go.util.Util.checkLocaleIdentical(tmpLoc, LocationSearch, true, false)) {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if ((found == false)) {
                            if ((first == true)) {
                                if (listWithTitlesAndCmds) {
                                    v.addElement(new com.yahoo.go.skinui.FTIControl(com.yahoo.go.skinui.Str.t[200], null, 2, -1, PanelController.STATEFLAG_HIDE_ONESEARCH));
                                    first = false;
                                }
                            }
                            string displayText = com.yahoo.go.util.Util.getAddressFromLoc(tmpLoc, 17);
                            locationDataEntry = new com.yahoo.go.skinui.FTIControl(displayText, null, com.yahoo.go.skinui.DropDownControl2.listFont, -1, 1);
                            v.addElement(locationDataEntry.setAttribute(locations[j]));
                        }
                    }
                }
            }
            return v;
        }
    }
}
