/*
 * Runs a guided tour as a state machine held in m_state, stepping the user through mock versions
 * of the search, local, mail and content panels. Soft commands arrive in commandAction and keys in
 * onKeyPressEvent; both change m_state and then ask s_navContent to refresh. getFTUContent maps
 * the current state to a freshly built Layout and, for most states, first stacks a hint popup from
 * showFTUDialog over it. When the mail service is stopped, the constructor registers a mail panel
 * for the tour, and actionFinishFTUTour unregisters it before restoring the chosen start panel and
 * leaving tour mode.
 */
using System;
using javaNet.lang;
using javax.microedition.lcdui;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app {
    /// <summary>
    /// Implements several listener interfaces, but only command, key and activation handling do
    /// real work; the layout and line-edit callbacks are empty or return fixed values.
    /// </summary>
    public class FTUTour : Component, ICommandListener, CommandListener, IKeyListener, ILayoutListener, ILineEditControlObserver {
        /// <summary>
        /// Tour states. They are only compared for equality, so the values just need to be
        /// distinct. Section 1 expects the keys right, left, left, right in that order (SCROLLRIGHT
        /// to SCROLLLEFT to SCROLLLEFTAGAIN to SCROLLRIGHTAGAIN to DONE). Section 2 expects down,
        /// section 3 expects fire or OK, and section 4 expects a typed letter.
        /// </summary>
        private const int STATE_START_SCREEN = 0;
        private const int STATE_SECTION1_SCROLLRIGHT = 1;
        private const int STATE_SECTION1_SCROLLLEFT = 2;
        private const int STATE_SECTION1_SCROLLLEFTAGAIN = 3;
        private const int STATE_SECTION1_SCROLLRIGHTAGAIN = 4;
        private const int STATE_SECTION1_DONE = 5;
        private const int STATE_SECTION2_SCROLLUP = 6;
        private const int STATE_SECTION2_DONE = 7;
        private const int STATE_SECTION3_OPENWIDGET = 8;
        private const int STATE_SECTION3_DONE = 9;
        private const int STATE_SECTION4_STARTTYPING = 10;
        private const int STATE_SECTION4_TEXTFIELD = 11;
        private const int STATE_SECTION4_DONE = 12;
        private const int STATE_END_SCREEN = 13;

        /// <summary>
        /// Indices into m_icons. Index i is the i-th square slice of the icon strip, and
        /// showFTUDialog writes it into the "{i:N}" tag of the popup text.
        /// </summary>
        private const int ICON_DONE = 0;
        private const int ICON_OPEN = 1;
        private const int ICON_RIGHT = 2;
        private const int ICON_LEFT = 3;
        private const int ICON_UP = 4;
		/// <summary>
		/// Number of slices cut from the strip, which is also the length of m_icons. Every ICON_
		/// constant above must stay below it or showFTUDialog drops the icon.
		/// </summary>
		private const int ICON_ARRAY_SIZE = 5;

        /// <summary>
        /// Layout most recently returned by getFTUContent. activated() changes its selection and
        /// focus, so it is null until the first build.
        /// </summary>
        private Layout m_current_layout;
        /// <summary>
        /// Search box of the typing popup. showTypingDialog assigns it, and onKeyPressEvent
        /// forwards the first letter to its header right afterwards.
        /// </summary>
        private DropDownControl2 m_searchDropDown;
        /// <summary>
        /// Popup most recently stacked or pushed by this class. Fire-key handling compares it with
        /// the top of s_navContent to tell its own popup apart from other components.
        /// </summary>
        private Layout m_popup;
        /// <summary>
        /// Icon slices, or null when the strip image is missing or loading it throws; showFTUDialog
        /// then shows popups without icons.
        /// </summary>
        private ImageHolder[] m_icons;

        /// <summary>
        /// Set by executeTimer. In STATE_SECTION3_DONE it decides whether getFTUContent shows the
        /// popup now or first waits for the one-second timer. Once true, later builds in that state
        /// show the popup straight away.
        /// </summary>
        private bool m_showDialog = false;
        /// <summary>
        /// Copied from the panel's flag when the tour is created; actionFinishFTUTour uses it to
        /// decide whether to enable the intro animation.
        /// </summary>
        private bool m_isFTU = false;
        private int m_state = STATE_START_SCREEN;
        /// <summary>
        /// Time of the last arrow-type key that got past the throttle in onKeyPressEvent; 0 means
        /// no key has been accepted yet.
        /// </summary>
        private long m_timestamp = 0;

        public FTUTour() {
            // The flag is read here rather than at the end, so actionFinishFTUTour uses the value
            // from when the tour began.
            m_isFTU = RallaLin.s_yahooPanel.m_isFTU;
            // The tour's mail panel step needs a registered mail panel. actionFinishFTUTour checks
            // the same condition again at the end to unregister and release it.
            if (RallaLin.s_rallalin.isMailServiceStopped()) {
	            MailPanel mailPanel = MailPanel.getInstance();
    	        RallaLin.s_rallalin.registerPanel(mailPanel);
            }

            // The strip is a row of square icons of equal size, each as wide as the strip is tall.
            ImageHolder iconbar = new ImageHolder("ftu_icons.png");
            m_icons = null;
            try {
                javax.microedition.lcdui.Image iconbarImg = iconbar.getImage();
                if (iconbarImg != null) {
                    // The strip height is used as the side of each square, and slice i starts at i
                    // times that height. For a strip 16 pixels high, ICON_LEFT (3) starts at 48
                    // and is 16 by 16, so the strip must be at least 80 pixels wide for all five
                    // slices.
                    int iconcount = iconbarImg.getHeight();
				    m_icons = new ImageHolder[ICON_ARRAY_SIZE];
					for (int i = 0;i < ICON_ARRAY_SIZE; ++i) {
					    m_icons[i] = new ImageHolder(iconbarImg,
										    i*iconcount, 0, iconcount, iconcount);
					}
				}
			}
			catch (System.Exception) {
                m_icons = null;
			}
        }

        /// <summary>
        /// Callback of the one-time timer registered in getFTUContent for STATE_SECTION3_DONE. If
        /// the user has already moved to another state, it does nothing; otherwise it sets the flag
        /// and refreshes so the delayed popup appears.
        /// </summary>
        public override void executeTimer(object[] userdata) {
            if (m_state == STATE_SECTION3_DONE) {
                m_showDialog = true;
                RallaLin.s_navContent.updateContent();
            }
        }
        
        /// <summary>
        /// Nothing is painted or handled here directly; the tour draws only through the layouts it
        /// builds and reacts through commandAction and onKeyPressEvent.
        /// </summary>
        public override void paint(Graphics graphics) {}
        public override void handleDeleteKey() {}
        public override bool handleCallKey() {return false;}
        public override bool handleTrackWheelClick() {return false;}

        /// <summary>
        /// Handles the tour's soft commands. Skip and Back jump to the end screen, Next advances
        /// one section, OK closes section 3, and Start finishes the tour. Every branch except Start
        /// then refreshes the content and, in panel mode, returns to navigation.
        /// </summary>
        public override void commandAction(Command command, Displayable displayable) {
            // With the tour disabled, every command is ignored, including Start, so the tour
            // cannot be finished from here either.
            if (PhoneConstants.FTUEnabled  == false) {
                return;
            }
            // Skip is allowed from any state. Blinking is only started on entering
            // STATE_SECTION3_OPENWIDGET, so only that state needs to stop it before leaving.
            if (PanelController.isCmd( command, UIResources.CMD_Skip) ) {
                if (m_state == STATE_SECTION3_OPENWIDGET) {
                    RallaLin.s_navBar.stopBlinking();
                }
                m_state = STATE_END_SCREEN;
            }
            else if (PanelController.isCmd( command, UIResources.CMD_Next) ) {
                // Next moves to the start of the following section whatever sub-step the user has
                // reached. For example, Next in STATE_SECTION1_SCROLLLEFT goes straight to
                // STATE_SECTION2_SCROLLUP. STATE_SECTION4_DONE and STATE_END_SCREEN have no case,
                // so Next leaves them unchanged and only refreshes.
                switch (m_state) {
                    case STATE_START_SCREEN : {
                        m_state = STATE_SECTION1_SCROLLRIGHT;
                        // Section 1 starts from navigation item 0 so that the right/left key steps
                        // move the real navigation bar from a known position.
                        if (NavigationBar.getActiveItem() != 0) {
                            NavigationBar.setActiveItem(0);
                        }
                        break;
                    }
                    case STATE_SECTION1_SCROLLRIGHT :
                    case STATE_SECTION1_SCROLLLEFT :
                    case STATE_SECTION1_SCROLLLEFTAGAIN :
                    case STATE_SECTION1_SCROLLRIGHTAGAIN :
                    case STATE_SECTION1_DONE : {
                        m_state = STATE_SECTION2_SCROLLUP;
                        // Section 2 selects navigation item 2 when PhoneConstants.INCLUDE_Local is
                        // set, and item 1 otherwise.
                        NavigationBar.setActiveItem((PhoneConstants.INCLUDE_Local) ? 2 : 1);
                        break;
                    }
                    case STATE_SECTION2_SCROLLUP :
                    case STATE_SECTION2_DONE : {
                        m_state = STATE_SECTION3_OPENWIDGET;
                        // Section 3 starts with the navigation bar blinking; every exit from
                        // STATE_SECTION3_OPENWIDGET (Skip, Next, OK) stops it again.
                        RallaLin.s_navBar.startBlinking(-1);
                        break;
                    }
                    case STATE_SECTION3_OPENWIDGET : {
                        RallaLin.s_navBar.stopBlinking();
                        m_state = STATE_SECTION4_STARTTYPING;
                        break;
                    }
                    // OK has already stopped the blinking on the way into this state, so only the
                    // state changes here.
                    case STATE_SECTION3_DONE : {
                        m_state = STATE_SECTION4_STARTTYPING;
                        break;
                    }
                    case STATE_SECTION4_STARTTYPING :
                    case STATE_SECTION4_TEXTFIELD : {
                        m_state = STATE_END_SCREEN;
                        break;
                    }
                }
            }
            else if (PanelController.isCmd( command, UIResources.CMD_OK) ) {
                // OK is sent by the fire key in STATE_SECTION3_OPENWIDGET. It stops the blinking,
                // removes the section-3 popup and enters STATE_SECTION3_DONE, where getFTUContent
                // starts the one-second delay.
                RallaLin.s_navBar.stopBlinking();
                RallaLin.s_rallalin.popComponent();
                m_state = STATE_SECTION3_DONE;

            }
            else if (PanelController.isCmd( command, UIResources.CMD_Back) ) {
                m_state = STATE_END_SCREEN;
            }
            else if (PanelController.isCmd( command, UIResources.CMD_Start) ) {
                // actionFinishFTUTour does its own refresh and return to navigation, so the method
                // returns here to avoid doing them twice with tour mode already off.
                actionFinishFTUTour();
                return;
            }
            // Rebuilds the content for the new state. For example, Next from the start screen
            // gives STATE_SECTION1_SCROLLRIGHT, where isPanelMode is true, so the view also goes
            // back to navigation. Skip gives STATE_END_SCREEN, where it is false, so the view
            // stays.
            RallaLin.s_navContent.updateContent();
            if (isPanelMode()) {
                RallaLin.s_rallalin.backToNavigation();
            }
        }

        /// <summary>
        /// Returns true when the tour consumes the key and false to let it pass on. Apart from soft
        /// keys, the text-field state and the throttle, every key ends up consumed, so the tour
        /// blocks normal navigation while it runs.
        /// </summary>
        public virtual bool onKeyPressEvent(int keyCode, int gameAction) {
            // Soft keys pass through so the command system can turn them into the Skip/Next/OK
            // commands that commandAction handles.
            if (keyCode == SkinMenuBar.KEY_SOFT_ACCEPT || keyCode == SkinMenuBar.KEY_SOFT_ABORT) {
                return false;
            }
            // While the typing popup is open, every key goes to its edit control.
            if (m_state == STATE_SECTION4_TEXTFIELD) {
                return false;
            }
            // The first letter opens the typing popup. startUpdate/endUpdate bracket the popup
            // change, with endUpdate in finally so it runs even if building the popup throws. The
            // state changes before the key is forwarded, so later keys take the pass-through
            // branch above. The letter itself is forwarded to the new edit control so it is not
            // lost.
            if (m_state == STATE_SECTION4_STARTTYPING && SkinManager.isLetter(keyCode)) {
                try {
                    SkinManager.inst().startUpdate();
                    showTypingDialog();
                    m_state = STATE_SECTION4_TEXTFIELD;
                    ((LineEditControl)m_searchDropDown.getDropDownHeader()).keyPressed(keyCode, gameAction);
                }
                finally {
                    SkinManager.inst().endUpdate();
                }
                return true;
            }
            // Fire is consumed whatever the state. If a component other than this tour's popup is
            // on top, fire does nothing. Otherwise it acts as OK in STATE_SECTION3_OPENWIDGET and
            // as Start on the end screen, and has no effect in other states.
            if (gameAction == UIResources.KEY_FIRE) {
                if (RallaLin.s_navContent.peekComponent() != null && (RallaLin.s_navContent.peekComponent() != m_popup)) {
                    return true;
                }
                switch (m_state) {
                case STATE_SECTION3_OPENWIDGET : 
                    commandAction(PanelController.id2cmd(UIResources.CMD_OK), SkinManager.inst());
                    break;
                case STATE_END_SCREEN : 
                    commandAction(PanelController.id2cmd(UIResources.CMD_Start), SkinManager.inst());
                    break;
                }
                return true;
            }
            // only allow a key every 250ms
            if (m_timestamp == 0 || javaNet.lang.System.currentTimeMillis() - m_timestamp > 250) {
                m_timestamp = javaNet.lang.System.currentTimeMillis();
            }
            else {
                return true;
            }

            // Only section-1 steps ask for a refresh; the down-key step in section 2 updates just
            // the status bar title.
            bool updateContent = false;
            // A key only counts when it matches the step the user is on. Left in
            // STATE_SECTION1_SCROLLRIGHT, for instance, changes nothing but is still consumed.
            // Each accepted step is also passed to the real navigation bar so it moves together
            // with the mock panels.
            if (gameAction == UIResources.KEY_LEFT) {
                switch (m_state) {
                    case STATE_SECTION1_SCROLLLEFT :
                        updateContent = true;
                        m_state = STATE_SECTION1_SCROLLLEFTAGAIN;
                        RallaLin.s_navBar.keyPressed(keyCode, gameAction);
                        break;
                    case STATE_SECTION1_SCROLLLEFTAGAIN :
                        updateContent = true;
                        m_state = STATE_SECTION1_SCROLLRIGHTAGAIN;
                        RallaLin.s_navBar.keyPressed(keyCode, gameAction);
                        break;
                    default:
                        break;
                }
            }
            else if (gameAction == UIResources.KEY_RIGHT) {
                switch (m_state) {
                    case STATE_SECTION1_SCROLLRIGHT :
                        updateContent = true;
                        m_state = STATE_SECTION1_SCROLLLEFT;
                        RallaLin.s_navBar.keyPressed(keyCode, gameAction);
                        break;
                    case STATE_SECTION1_SCROLLRIGHTAGAIN :
                        updateContent = true;
                        m_state = STATE_SECTION1_DONE;
                        RallaLin.s_navBar.keyPressed(keyCode, gameAction);
                        break;
                    default:
                        break;
                }
            }
            else if (gameAction == UIResources.KEY_DOWN) {
                // Down finishes section 2 without refreshing the content; the popup for
                // STATE_SECTION2_DONE is shown by activated(). The title is set here because no
                // create method runs to set it.
                if (m_state == STATE_SECTION2_SCROLLUP) {
                    m_state = STATE_SECTION2_DONE;
                    RallaLin.s_navBar.keyPressed(keyCode, gameAction);
                    RallaLin.setStatusBarTitle(getTitle());
                }
            }
            // Returns to navigation only in panel mode, which holds for every section-1 state that
            // can set updateContent.
            if (updateContent) {
                RallaLin.s_navContent.updateContent();
                if (isPanelMode()) {
                    RallaLin.s_rallalin.backToNavigation();
                }
            }
            return true;
        }

        /// <summary>
        /// Pointer input is not handled by the tour.
        /// </summary>
        public virtual bool onPointerPressEvent(int x, int y) {
            return false;
        }

        /// <summary>
        /// Layout callbacks are accepted but ignored; the tour reacts only to commands and keys.
        /// </summary>
        public virtual void componentAction(Layout layout, Component item) {
        }

        public virtual void selectionChanged(Layout layout, Component item) {
        }

        public virtual void selectionExceeds(Layout layout, bool bTop) {
        }

        /// <summary>
        /// Line-edit callbacks report no handling and supply no commands.
        /// </summary>
        public virtual bool LEC_commandAction(Command cmd, Displayable disp) {
            return false;
        }

        public virtual Command[] LEC_getCommands() {
            return null;
        }

        public virtual bool LEC_handleKey(int key, int gameAction) {
            return false;
        }

        public virtual void LEC_stringChanged(string str) {
        }

        /// <summary>
        /// Acts only in STATE_SECTION2_DONE. It re-shows the popup and selects the last item of the
        /// current layout, which is the add row that createContentPanel bookmarks in that state.
        /// The order matters: focus moves to the layout as a whole before the commands are
        /// refreshed from that focus and the screen is redrawn. m_current_layout must already have
        /// been built by getFTUContent.
        /// </summary>
        public virtual void activated() {
            if (m_state == STATE_SECTION2_DONE) {
                showFTUDialog();
                m_current_layout.selectLastItem();
                m_current_layout.setFocus(null);
                Component.s_currentFocus = m_current_layout;
                SkinManager.inst().updateCommandsFromFocus();
                SkinManager.inst().redrawScreen();
            }
        }

        /// <summary>
        /// True for every state except the start screen, the end screen and STATE_SECTION3_DONE;
        /// commandAction and onKeyPressEvent return to navigation only when it is true.
        /// </summary>
        public virtual bool isPanelMode() {
            return m_state != STATE_START_SCREEN && m_state != STATE_END_SCREEN && m_state != STATE_SECTION3_DONE;
        }

        /// <summary>
        /// Builds the view for the current state: a hint popup from showFTUDialog stacked on
        /// s_navContent, plus a mock panel layout. The start and end screens pop any popup and show
        /// no hint. Note that STATE_SECTION1_SCROLLLEFTAGAIN shows the search panel, and
        /// STATE_SECTION1_SCROLLRIGHTAGAIN shows the mail panel. Each create method also sets the
        /// status bar title from getTitle.
        /// </summary>
        public virtual Layout getFTUContent() {
            switch (m_state) {
                case STATE_START_SCREEN : {
                    RallaLin.s_rallalin.popComponent();
                    m_current_layout = createFTUScreen(true);
                    break;
                }
                case STATE_SECTION1_SCROLLRIGHT :
                case STATE_SECTION1_SCROLLLEFTAGAIN :
                case STATE_SECTION1_DONE : {
                    showFTUDialog();
                    m_current_layout = createSearchPanel();
                    break;
                }
                // After the first right step, this panel is the local panel when
                // PhoneConstants.INCLUDE_Local is set and the content panel otherwise; the popup
                // text chosen in showFTUDialog follows the same flag.
                case STATE_SECTION1_SCROLLLEFT : {
                    showFTUDialog();
                    if (PhoneConstants.INCLUDE_Local) {
                        m_current_layout = createLocalPanel();
                    }
                    else {
                        m_current_layout = createContentPanel();
                    }
                    break;
                }
                case STATE_SECTION1_SCROLLRIGHTAGAIN : {
                    showFTUDialog();
                    m_current_layout = createMailPanel();
                    break;
                }
                case STATE_SECTION2_SCROLLUP :
                case STATE_SECTION2_DONE :
                case STATE_SECTION3_OPENWIDGET : {
                    showFTUDialog();
                    m_current_layout = createContentPanel();
                    break;
                }
                // The first build after OK removes any popup, shows the bare content centre, and
                // registers a one-second timer. When executeTimer fires, it sets m_showDialog and
                // refreshes, so the next build in this state shows the popup over the same layout.
                case STATE_SECTION3_DONE : {
                    if (m_showDialog) {
                        showFTUDialog();
                    }
                    else {
                        RallaLin.s_rallalin.popComponent();
                        UITimerThread.registerOneTimeTask(this, 1000, null);
                    }
                    m_current_layout = createContentCenter();
                    break;
                }
                case STATE_SECTION4_STARTTYPING :
                case STATE_SECTION4_TEXTFIELD :
                case STATE_SECTION4_DONE : {
                    showFTUDialog();
                    m_current_layout = createContentPanel();
                    break;
                }
                case STATE_END_SCREEN : {
                    RallaLin.s_rallalin.popComponent();
                    m_current_layout = createFTUScreen(false);
                    break;
                }
                // States without a case end the tour. m_current_layout is not rebuilt, so the
                // caller gets the previous layout back.
                default : {
                    actionFinishFTUTour();
                    break;
                }
            }
            return m_current_layout;
        }

        /// <summary>
        /// Start, end and unknown states all fall back to the section-0 title.
        /// </summary>
        public virtual string getTitle() {
            switch (m_state) {
                case STATE_SECTION1_SCROLLRIGHT :
                case STATE_SECTION1_SCROLLLEFT :
                case STATE_SECTION1_SCROLLLEFTAGAIN :
                case STATE_SECTION1_SCROLLRIGHTAGAIN :
                case STATE_SECTION1_DONE : {
                    return Str.t[Str.TOUR_S1_TITLE];
                }
                case STATE_SECTION2_SCROLLUP :
                case STATE_SECTION2_DONE : {
                    return Str.t[Str.TOUR_S2_TITLE];
                }
                case STATE_SECTION3_OPENWIDGET :
                case STATE_SECTION3_DONE : {
                    return Str.t[Str.TOUR_S3_TITLE];
                }
                case STATE_SECTION4_STARTTYPING :
                case STATE_SECTION4_TEXTFIELD :
                case STATE_SECTION4_DONE : {
                    return Str.t[Str.TOUR_S4_TITLE];
                }
            }
            return Str.t[Str.TOUR_S0_TITLE];
        }
        
        /// <summary>
        /// Replaces any current popup with the hint for the current state: text, an optional icon
        /// tag and soft commands, stacked on s_navContent. START, END and STATE_SECTION4_TEXTFIELD
        /// have no case, so nothing new is stacked and m_popup is unchanged, but the earlier popup
        /// is still removed by the first call.
        /// </summary>
        private void showFTUDialog() {
            RallaLin.s_rallalin.popComponent();
            int tinyIcon = -1;
            Layout popup = new Layout();
            popup.enableScrolling(false);
            popup.setCommandListener(this);
            popup.setLayoutListener(this);
            popup.setMargin(0);
            popup.setSpacing(0);
            // The STATE_SECTION2_DONE popup is the only one built without the bordered background
            // style.
            if (m_state != STATE_SECTION2_DONE) {
                popup.setStyle(Layout.STYLE_BG_BORDER);
            }
            StringBuffer buff = null;
            FTIControl ftic = null;
            switch (m_state) {
                case STATE_SECTION1_SCROLLRIGHT : {
                    tinyIcon = ICON_RIGHT;
                    buff = new StringBuffer(Str.t[Str.TOUR_S1_POPUP_TEXT1]);
                    // Most hints are one line of text, a newline, and a second string wrapped in
                    // the {M}/{m} tag pair, which the FTIControl below renders.
                    buff.append("\n{M}");
                    buff.append(Str.t[212]);
                    buff.append("{m}");
                    
                    // Most hint popups carry Skip plus the command whose id is given here; the
                    // same pair is set on most mock panels.
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION1_SCROLLLEFT : {
                    tinyIcon = ICON_LEFT;
                    if (PhoneConstants.INCLUDE_Local) {
                    	buff = new StringBuffer(Str.t[Str.TOUR_S1_POPUP_TEXT9]);
                    }
                    else {
                    	buff = new StringBuffer(Str.t[196]);
                    }
                    buff.append("\n{M}");
                    buff.append(Str.t[Str.TOUR_S1_POPUP_TEXT8]);
                    buff.append("{m}");
                    
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION1_SCROLLLEFTAGAIN : {
                    tinyIcon = ICON_LEFT;
                    buff = new StringBuffer(Str.t[Str.TOUR_S1_POPUP_TEXT11]);
                    buff.append("\n{M}");
                    buff.append(Str.t[197]);
                    buff.append("{m}");
                    
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION1_SCROLLRIGHTAGAIN : {
                    tinyIcon = ICON_RIGHT;
                    buff = new StringBuffer(Str.t[Str.TOUR_S1_POPUP_TEXT5]);
                    buff.append("\n{M}");
                    buff.append(Str.t[Str.TOUR_S1_POPUP_TEXT4]);
                    buff.append("{m}");
                    
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION1_DONE : {
                    tinyIcon = ICON_DONE;
                    buff = new StringBuffer(Str.t[Str.TOUR_S1_POPUP_TEXT3]);
                    buff.append("\n{M}");
                    buff.append(Str.t[211]);
                    buff.append("{m}");
                    
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION2_SCROLLUP : {
                    tinyIcon = ICON_UP;
                    buff = new StringBuffer(Str.t[Str.TOUR_S2_POPUP_TEXT3]);
                    buff.append("\n{M}");
                    buff.append(Str.t[212]);
                    buff.append("{m}");
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION2_DONE : {
                    tinyIcon = ICON_DONE;
                    buff = new StringBuffer(Str.t[Str.TOUR_S2_POPUP_TEXT5]);
                    buff.append("\n{M}");
                    buff.append(Str.t[211]);
                    buff.append("{m}");
                    
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                // This popup has an extra command between Skip and the usual one, matching the set
                // createContentPanel gives the layout in this state.
                case STATE_SECTION3_OPENWIDGET : {
                    tinyIcon = ICON_OPEN;
                    buff = new StringBuffer(Str.t[Str.TOUR_S3_POPUP_TEXT3]);
                    buff.append("\n{M}");
                    buff.append(Str.t[Str.TOUR_S3_POPUP_TEXT2]);
                    buff.append("{m}");
                    
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(65588),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                case STATE_SECTION3_DONE : {
                    tinyIcon = ICON_DONE;
                    buff = new StringBuffer(Str.t[Str.TOUR_S3_POPUP_TEXT1]);
                    buff.append("\n{M}");
                    buff.append(Str.t[211]);
                    buff.append("{m}");
                    popup.setCommands(new Command[]{
                        PanelController.id2cmd(UIResources.CMD_Skip),
                        PanelController.id2cmd(262717),
                    });
                    break;
                }
                // Section-4 hints carry no icon (tinyIcon stays -1) and a single command, the same
                // one createContentPanel sets in the typing states.
                case STATE_SECTION4_STARTTYPING : {
                    buff = new StringBuffer("{M}");
                    buff.append(Str.t[Str.TOUR_S4_POPUP_TEXT3]);
                    buff.append("{m} ");
                    buff.append(Str.t[Str.TOUR_S4_POPUP_TEXT4]);
                    buff.append("\n{M}");
                    buff.append(Str.t[212]);
                    buff.append("{m}");
                    popup.setCommands(new Command[]{PanelController.id2cmd(262765)});
                    break;
                }
                case STATE_SECTION4_DONE : {
                    buff = new StringBuffer(Str.t[Str.TOUR_S4_POPUP_TEXT2]);
                    buff.append("\n");
                    buff.append("{M}");
                    buff.append(Str.t[Str.TOUR_S4_POPUP_TEXT1]);
                    buff.append("{m}");
                    popup.setCommands(new Command[]{PanelController.id2cmd(262765)});
                    break;
                }
            }
            // The icon is dropped when none was chosen, the strip failed to load, the index is out
            // of range, or the slot is empty; after this, tinyIcon is either -1 or a valid index
            // into m_icons.
            if (buff != null) {
                if (tinyIcon < 0 || m_icons == null || tinyIcon >= m_icons.Length || m_icons[tinyIcon] == null) {
                    tinyIcon = -1;
                }
                // Each insert is at position 0, so the three pieces come out in reverse order. For
                // ICON_RIGHT (2), "}" then 2 then "{i:" gives a text starting with "{i:2}".
                if (tinyIcon > -1) {
                    buff.insert(0, "}");
                    buff.insert(0, tinyIcon);
                    buff.insert(0, "{i:");
                }
                // The icon array is passed only when the text holds an icon tag, and one style
                // flag is added only in that case.
                ftic = new FTIControl(buff.ToString()
                                     , (tinyIcon < 0 ? null : m_icons)
                                     , 0, FTIControl.COLOR_TRANSPARENT
                                     , 256
                                     | (tinyIcon < 0 ? 0 : 1024)
                                     | 512);
                if (tinyIcon > -1) {
                    ftic.setImageMargins(0, 4, 0, 0);
                }
                popup.addChild(ftic);

                // The popup is stacked on the content rather than pushed; showTypingDialog pushes
                // instead. Recording it in m_popup lets the fire key tell this popup apart from
                // foreign components.
                RallaLin.s_navContent.stackComponent(popup, null, 0, false);
                m_popup = popup;
            }
        }

        /// <summary>
        /// Replaces the section-4 hint with the typing popup: a search label, a DropDownControl2
        /// edit box and explanation text. It is pushed through s_rallalin instead of stacked, and
        /// the edit box is selected so that the keys onKeyPressEvent passes through reach it.
        /// </summary>
        private void showTypingDialog() {
            RallaLin.s_rallalin.popComponent();
            Layout popup = new Layout();
            popup.enableScrolling(false);
            popup.setCommandListener(this);
            popup.setCommands(new Command[]{PanelController.id2cmd(262765)});
            popup.setMargin(0);
            popup.setSpacing(1);
            popup.setStyle(Layout.STYLE_BG_BORDER);

            ImageHolder search_icon = new ImageHolder("icn_search_sml.png");
            Component comp = new FTIControl("{i:0}"+Str.t[Str.WEB_SEARCH_TERMS]
                                  , new ImageHolder[] {search_icon}
                                  , 0, FTIControl.COLOR_TRANSPARENT
                                  , 768);
            comp.setVerticalAlignment(3);
            popup.addChild(comp);
            
            // Must be assigned before this method returns, because onKeyPressEvent casts this
            // control's header to LineEditControl and sends it the first key right afterwards.
            m_searchDropDown = new DropDownControl2("", 0, 8, (FTIControl)null, 0);
            m_searchDropDown.setCommandHandling(new Command[]{PanelController.id2cmd(131693)}, this);
            ((LineEditControl)m_searchDropDown.getDropDownHeader()).no_command = true; 
            popup.addChild(m_searchDropDown);

            // The explanation repeats the text of the STATE_SECTION4_DONE hint.
            StringBuffer blurb = new StringBuffer(Str.t[Str.TOUR_S4_POPUP_TEXT2]);
            blurb.append("\n");
            blurb.append("{M}");
            blurb.append(Str.t[Str.TOUR_S4_POPUP_TEXT1]);
            blurb.append("{m}");
            comp = new FTIControl(blurb.ToString()
                                  , null, 0, FTIControl.COLOR_TRANSPARENT
                                  , 768);
            popup.addChild(comp);
            RallaLin.s_rallalin.pushComponent(popup);
            // Selection is made after the push, once the popup is in place.
            popup.selectItem(m_searchDropDown);
            m_popup = popup;
        }
        
        /// <summary>
        /// Builds the start screen (startScreen true) or the end screen (false): a blank line, the
        /// logo, an optional spacer line, the message and the soft commands.
        /// ResolutionData.FTU_STYLE controls the spacing.
        /// </summary>
        private Layout createFTUScreen(bool startScreen) {
            RallaLin.setStatusBarTitle(getTitle());
            Layout layout = new Layout();
            layout.enableScrolling(false);
            layout.setCommandListener(this);
            FTIControl component = new FTIControl( " ", null, 0, FTIControl.COLOR_TRANSPARENT,
                                                   768);
            layout.addChild(component);

            IconControl icon = new IconControl(
                new ImageHolder(SkinManager.skinImage("logo.png"))
                , IconControl.ICON_FTUTOUR);
            layout.addChild(icon);

            string nl;
            // The spacer text is a single space when the style is 0, or on the end screen with
            // style 1; otherwise it is two newlines. For example, style 1 gives "\n\n" on the
            // start screen and " " on the end screen.
            if (ResolutionData.FTU_STYLE == 0 || (!startScreen && ResolutionData.FTU_STYLE == 1)) {
                nl = " ";
            }
            else {
                nl = "\n\n";
            }
            // On the end screen with style 0 the spacer line is left out entirely, so " " is only
            // ever added there on the start screen.
            if (startScreen || ResolutionData.FTU_STYLE != 0) {
                component = new FTIControl(nl, null, 0, FTIControl.COLOR_TRANSPARENT,
                                           768);
                layout.addChild(component);
            }
            StringBuffer buff;
            if (startScreen) {
                buff = new StringBuffer(Str.t[Str.TOUR_INTRO_TEXT2]);
                buff.append("\n\n");
                buff.append("{M}");
                buff.append(Str.t[Str.TOUR_INTRO_TEXT1]);
                buff.append("{m}");
            }
            else {
                // The end message is a tagged first line, then one newline (style 0) or two (any
                // other style), then a second line wrapped in the {FC:...}/{FC0} colour tag pair.
                buff = new StringBuffer("{M}");
                buff.append(Str.t[Str.TOUR_END_TEXT1]);
                buff.append("{m}");
                if (ResolutionData.FTU_STYLE == 0) {
                    buff.append("\n");
                }
                else {
                    buff.append("\n\n");
                }
                buff.append("{FC:666666}");
                buff.append(Str.t[Str.TOUR_END_TEXT2]);
                buff.append("{FC0}");
            }

            component = new FTIControl(buff.ToString(), null, 0, COLOR_TRANSPARENT,
                                     768);
            component.setHorizontalAlignment(3);
            layout.addChild(component);

            if (startScreen) {
                layout.setCommands(new Command[]{
                    PanelController.id2cmd(UIResources.CMD_Skip),
                    PanelController.id2cmd(262717),
                });
            }
            else {
                // The end screen offers Start, which finishes the tour, plus a screen command
                // labelled with a single space.
                layout.setCommands(new Command[]{PanelController.id2cmd(UIResources.CMD_Start), new Command(" ", Command.SCREEN, 0)});
            }
            return layout;
        }
        
        /// <summary>
        /// Builds the mock content panel used in sections 2 to 4: sample headlines, two spacers,
        /// and an add row as the last child. The soft commands depend on the state: three commands
        /// while opening the widget, a single one while typing, and Skip plus the usual command
        /// otherwise.
        /// </summary>
        private Layout createContentPanel() {
            RallaLin.setStatusBarTitle(getTitle());
            Layout layout = new Layout();
            layout.enableScrolling(false);
            layout.setCommandListener(this);
            layout.setLayoutListener(this);
            layout.setSpacing(1);
            FTIControl component;
            SpacerControl spacer;
            if (m_state == STATE_SECTION3_OPENWIDGET) {
                layout.setCommands(new Command[] {
                     PanelController.id2cmd(UIResources.CMD_Skip),
                     PanelController.id2cmd(65588),
                     PanelController.id2cmd(262717),
                });
            } else if (m_state == STATE_SECTION4_TEXTFIELD || m_state == STATE_SECTION4_STARTTYPING) {
                layout.setCommands(new Command[] {
                    PanelController.id2cmd(262765),
                });
            }
            else {
                layout.setCommands(new Command[] {PanelController.id2cmd(UIResources.CMD_Skip),
                                                  PanelController.id2cmd(262717)});
            }
            // Spacers only go before headlines after the first, so N headlines get N-1 spacers;
            // with ResolutionData.NEWS_HeadlinesOnWP at 0 no headline is added.
            for (int i = 0; i < ResolutionData.NEWS_HeadlinesOnWP; ++i) {
                if (i > 0) {
                    spacer = new SpacerControl();
                    spacer.setHeight(ResolutionData.WP_Spacer_Height);
                    spacer.setLineHeight(ResolutionData.WP_Spacer_Height);
                    layout.addChild(spacer);
                }
                StringBuffer blurb = new StringBuffer();
                blurb.append("{S:");
                blurb.append(ResolutionData.NEWS_WPHeadline_Lines);
                blurb.append("}");
                string timestamp;
                // The first headline uses the server-lag format and later ones the detail format,
                // each filled with fixed sample values.
                if (i == 0) {
                    timestamp = Util.buildString(Str.t[Str.WP_NEWSFRAME_SERVER_LAG]
                                 , new object[] {"0", "0", "42"});
                    blurb.append(Str.t[Str.TOUR_S2_POPUP_TEXT1]);
                }
                else {
                    timestamp = Util.buildString(Str.t[Str.WP_NEWSFRAME_DETAIL]
                                                , new object[] {"1", "2", "3"});
                    blurb.append(Str.t[Str.TOUR_S2_POPUP_TEXT2]);
                }
                blurb.append("{S0}");
                // The timestamp line is added only when the resolution shows timestamps and the
                // formatted string is not null.
                if (ResolutionData.NEWS_ShowTimeStamp && timestamp != null) {
                    blurb.append("\n{m}{FC:666666}{S:1}");
                    blurb.append(timestamp);
                    blurb.append("{S0}");
                }

                component = new FTIControl(blurb.ToString(), null, (i == 0 ? 2 : 0),
                                           COLOR_TRANSPARENT, 1792);
                component.setVerticalAlignment(3);
                layout.addChild(component);
            }
            spacer = new SpacerControl();
            spacer.setVisibility(false);
            spacer.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
            layout.addChild(spacer);
            spacer = new SpacerControl();
            spacer.useSpacerImage();
            layout.addChild(spacer);

            AbstractManager.ImageItem imageItem = new AbstractManager.ImageItem(UIResources.IMAGE_ADD_COLOURED,null);
            ImageHolder addImg = IconManager.getInstance().getImageHolder(imageItem.url,ResolutionData.Icon_Width,ResolutionData.Icon_Height_1_Line);
            component = new FTIControl("{i:0} "+Str.t[Str.WIDGET_ADD_CC], new ImageHolder[] {addImg},
                                       2, COLOR_TRANSPARENT,
                                       1281);
            component.setVerticalAlignment(3);
            layout.addChild(component);
            // Only in section 2 does the add row get a link command, a help command labelled with
            // a single space.
            if (m_state == STATE_SECTION2_SCROLLUP || m_state == STATE_SECTION2_DONE) {
                component.setLinkCommand(new Command(" ", Command.HELP, 0));
            }
            // Bookmarks the add row just added (index size - 1), which activated() then selects
            // with selectLastItem.
            if (m_state == STATE_SECTION2_DONE) {
                layout.setBookmark(new object[] {new Integer(-1), new Integer(layout.size() - 1), null});
            }
            return layout;
        }

        /// <summary>
        /// Builds the mock content centre shown after section 3: a title row, then three headed
        /// groups. The first group has one row, the second has two rows with their own icons, and
        /// the third has an RSS row on the heading background, a one-pixel spacer and a sample
        /// unread article with a timestamp line.
        /// </summary>
        private Layout createContentCenter() {
            RallaLin.setStatusBarTitle(getTitle());
            Layout layout = new Layout();
            layout.enableScrolling(false);
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            layout.setCommands(new Command[] {
                 PanelController.id2cmd(UIResources.CMD_Skip),
                 PanelController.id2cmd(262717),
            });
            FTIControl component;
            component = new FTIControl(Util.buildString(Str.t[Str.WIDGET_PP_TITLE], new object[]{Str.t[Str.PP_TITLE]}), null, 0, RallaLin.HEADING_BACKGROUND_COLOR,
                                       768);
            layout.addChild(component);
            int specCount;
            // The group index pres picks both the heading and the row count: 1 row for groups 0
            // and 2, and 2 rows for group 1. The heading variable is then reused for each row's
            // label.
            for (int pres = 0; pres < 3; ++pres) {
                string heading;
                if (pres == 0) {
                    heading = Str.t[Str.WP_NEWSFRAME_NEWS];
                }
                else if (pres == 1) {
                    heading = Str.t[Str.WP_NEWSFRAME_MORE];
                }
                else {
                    heading = Str.t[Str.WP_NEWSFRAME_RSS];
                }
                layout.addHeadingText(heading);
                if (pres == 1) {
                    specCount = 2;
                }
                else {
                    specCount = 1;
                }
                for (int i = 0; i < specCount; ++i) {
                    ImageHolder img;
                    if (pres == 1) {
                        if (i == 0) {
                            heading = Str.t[Str.WP_MORE_WATCHED];
                            img = IconManager.getInstance().getImageHolder("yicon://misc/list_favourites",ResolutionData.Icon_Width,ResolutionData.Icon_Height);
                        }
                        else {
                            heading = Str.t[Str.WP_RSS_COMMUNITY];
                            img = IconManager.getInstance().getImageHolder("yicon://misc/favourites_watched",ResolutionData.Icon_Width,ResolutionData.Icon_Height);
                        }
                    }
                    else if (pres == 2) {
                        heading = Str.t[Str.RSS_TEXT];
                        img = IconManager.getInstance().getImageHolder("yicon://rss/rss",ResolutionData.Icon_Width,ResolutionData.Icon_Height);
                    }
                    else {
                        heading = Str.t[Str.TODAY_IN_CITY_TEXT];
                        img = IconManager.getInstance().getImageHolder("yicon://rss/rss",ResolutionData.Icon_Width,ResolutionData.Icon_Height_1_Line);
                    }
                    StringBuffer blurb = new StringBuffer();
                    // Rows in groups 0 and 1 use text size 2 on a transparent background; the
                    // group-2 row uses size 1 on the heading background colour, followed by the
                    // sample article.
                    if (pres < 2) {
                        blurb.append("{i:0}{S:2}").append(heading).append("{S0}");

                        component = new FTIControl(blurb.ToString(), new ImageHolder[] {img},
                                                   0, COLOR_TRANSPARENT,
                                                   1792);
                        component.setImageMargins(0, ResolutionData.WP_ImgMargin_R,
                                                  ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
                        layout.addChild(component);
                    }
                    else {
                        blurb.append("{i:0}{S:1}").append(heading).append("{S0}");

                        component = new FTIControl(blurb.ToString(), new ImageHolder[] {img},
                                                   2, RallaLin.HEADING_BACKGROUND_COLOR,
                                                   1792);
                        component.setImageMargins(0, ResolutionData.WP_ImgMargin_R,
                                                  ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
                        layout.addChild(component);

                        SpacerControl spacer = new SpacerControl();
                        spacer.setLineHeight(1);
                        layout.addChild(spacer);

                        ImageHolder news_icon = new ImageHolder("news_unread_article.png");
                        blurb = new StringBuffer("{i:0}{S:2}");
                        blurb.append(Str.t[Str.TOUR_S2_TEXT2]);
                        blurb.append("{S0}\n{m}{FC:666666}{S:1}");
                        blurb.append(Util.buildString(Str.t[Str.WP_NEWSFRAME_SERVER_LAG], new object[] {"0", "1", "42"}));
                        blurb.append("{S0}");
                        component = new FTIControl(blurb.ToString(), new ImageHolder[] {news_icon},
                                                    0, Component.COLOR_TRANSPARENT,
                                                    1792);
                        component.setImageMargins(0, 2, 2, 2);
                        layout.addChild(component);
                    }
                }
            }
            return layout;
        }

         /// <summary>
         /// Builds the mock local panel: a hidden spacer, a title with a bottom separator line, a
         /// title row with an arrow image, a spacer, then up to four service rows. The
         /// getting-around and traffic rows are always present; city guide and driving directions
         /// depend on their ResolutionData flags.
         /// </summary>
         private Layout createLocalPanel() {
            RallaLin.setStatusBarTitle(getTitle());
            Layout layout = new Layout();
            layout.enableScrolling(false);
            layout.setCommandListener(this);
            layout.setLayoutListener(this);
            layout.setSpacing(ResolutionData.LOCAL_WIDGET_PANEL_LAYOUT_SPACING);
            layout.setCommands(new Command[] {
            PanelController.id2cmd(UIResources.CMD_Skip),
            PanelController.id2cmd(262717),
            });

            // Spacer
            SpacerControl spacer = new SpacerControl();
            spacer.setHeight(ResolutionData.LOCAL_WIDGET_PANEL_SPACER_HEIGHT);
            spacer.setVisibility(false);
            layout.addChild(spacer);

            // Title
            FTIControl component = new FTIControl(Str.t[Str.LOCAL_TITLE_WORLD_EYES], null,
                                       2, -1,
                                       2560);
            component.setFrameStyle(SkinUtils.SEPARATOR_LINE_MODE_BOTTOM);
            component.setMargins(ResolutionData.LOCAL_WP_Margin,ResolutionData.LOCAL_WP_Margin,ResolutionData.LOCAL_WP_Margin,ResolutionData.LOCAL_WP_Margin);
            layout.addChild(component);

            // Title Drilldown
            StringBuffer buff = new StringBuffer(32);
            buff.append(Str.t[Str.LOCAL_WIDGET_TITLE]);
            buff.append("{I:0}");
            component = new FTIControl( buff.ToString()
                                      , new ImageHolder[] {new ImageHolder(UIResources.IMAGE_ARROW_MORE)}
                                      , 0, COLOR_TRANSPARENT,
                                      1792);
            component.setHorizontalAlignment(2);
            layout.addChild(component);

            spacer = new SpacerControl();
            spacer.setLineHeight(ResolutionData.WP_Spacer_Height);
            layout.addChild(spacer);

            ImageHolder img;
            if (ResolutionData.LOCAL_CityGuide) {
            	AbstractManager.ImageItem imageItem = new AbstractManager.ImageItem(UIResources.IMAGE_CITYGUIDE_COLOURED,null);
            	img = IconManager.getInstance().getImageHolder(imageItem.url, ResolutionData.Icon_Width, ResolutionData.Icon_Height_1_Line);

            	// City Guide
            	buff = new StringBuffer(32);
            	buff.append("{i:0}{S:1}");
            	buff.append(Str.t[Str.LOCAL_CITY_GUIDE]);
            	buff.append("{S0}");
            	component = new FTIControl(buff.ToString(), new ImageHolder[] {img},
                                       2, COLOR_TRANSPARENT,
            		                   768);
            	component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
            	component.setVerticalAlignment(3);
            	component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                          ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
            	layout.addChild(component);
            }
            AbstractManager.ImageItem imageItem1 = new AbstractManager.ImageItem(UIResources.IMAGE_GETAROUND_COLOURED,null);
            img = IconManager.getInstance().getImageHolder(imageItem1.url, ResolutionData.Icon_Width, ResolutionData.Icon_Height_1_Line);

            // Getting Around
            buff = new StringBuffer(32);
            buff.append("{i:0}{S:1}");
            buff.append(Str.t[Str.LOCAL_GETTING_AROUND]);
            buff.append("{S0}");
            component = new FTIControl(buff.ToString(), new ImageHolder[] {img},
                            2, COLOR_TRANSPARENT,
            	            768);
            component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
            component.setVerticalAlignment(3);
            component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                      ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
            layout.addChild(component);

            if (ResolutionData.LOCAL_DrivingDirection) {
            	AbstractManager.ImageItem imageItem2 = new AbstractManager.ImageItem(UIResources.IMAGE_DRIVING_COLOURED,null);
            	img = IconManager.getInstance().getImageHolder(imageItem2.url, ResolutionData.Icon_Width, ResolutionData.Icon_Height_1_Line);

            	// Driving direction
            	buff = new StringBuffer(32);
            	buff.append("{i:0}{S:1}");
            	buff.append(Str.t[Str.LOCAL_DRIVINGDIR]);
            	buff.append("{S0}");

            	component = new FTIControl(buff.ToString(), new ImageHolder[] {img},
                                       2, COLOR_TRANSPARENT,
            		                   768);
            	component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
            	component.setVerticalAlignment(3);
            	component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                          ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
            	layout.addChild(component);
            }

            AbstractManager.ImageItem imageItem4 = new AbstractManager.ImageItem(UIResources.IMAGE_LOCALTRAFFIC_COLOURED,null);
            img = IconManager.getInstance().getImageHolder(imageItem4.url, ResolutionData.Icon_Width, ResolutionData.Icon_Height_1_Line);

            // Local trafic
            buff = new StringBuffer(32);
            buff.append("{i:0}{S:1}");
            buff.append(Str.t[Str.TRAFFIC_LOCALTRAFFIC]);
            buff.append("{S0}");

            component = new FTIControl(buff.ToString(), new ImageHolder[] {img},
                                       2, COLOR_TRANSPARENT,
            		                   768);
            component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
            component.setVerticalAlignment(3);
            component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                      ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
            layout.addChild(component);

            // Called once, after every icon holder of this panel has been requested from
            // IconManager.
            IconManager.requestQueuedIcons(false);
        	return layout;
        }
        
        /// <summary>
        /// Builds the mock mail panel: a new-messages row with a fixed count of 2, then sample mail
        /// rows separated by spacers, and an optional compose row. The chained calls on new
        /// Layout() require setSpacing and enableScrolling to return the layout itself.
        /// </summary>
        private Layout createMailPanel() {
            RallaLin.setStatusBarTitle(getTitle());
            FTIControl component;
            Layout layout = new Layout().setSpacing(1).enableScrolling(false);
            layout.setCommandListener(this);
            layout.setLayoutListener(this);
            layout.setCommands(new Command[] {PanelController.id2cmd(UIResources.CMD_Skip),
                                              PanelController.id2cmd(262717)});
            StringBuffer toString = new StringBuffer("{i:0}{S:1}");
            toString.append(Util.buildString(Str.t[Str.WIDGET_NEW_MESSAGES], new object[]{"2"}));
            toString.append("{S0}");
            component = new FTIControl( toString.ToString()
                                      , new ImageHolder[] {new ImageHolder(StatusBar.s_imAlert)}
                                      , 2, COLOR_TRANSPARENT,
                                      768);
            component.setImageMargins(0, ResolutionData.WP_ImgMargin_R,
                                      ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
            component.setVerticalAlignment(3);
            layout.addChild(component);
            SpacerControl spacer = new SpacerControl(ResolutionData.WP_Spacer_Height);
            spacer.setLineHeight(ResolutionData.WP_Spacer_Height);
            layout.addChild(spacer);
            toString = new StringBuffer("{i:0}{S:1}");
            toString.append(Str.t[Str.WIDGET_SENT_HEAD]);
            toString.append("{S0}\n{S:1}");
            toString.append(Str.t[Str.WIDGET_SENT_DETAIL]);
            toString.append("{S0}");
            component = new FTIControl( toString.ToString()
                                      , new ImageHolder[] {new ImageHolder(UIResources.IMAGE_READ)}
                                      , 0, COLOR_TRANSPARENT,
                                      768);
            component.setImageMargins(0, ResolutionData.WP_ImgMargin_R, ResolutionData.WP_ImgMargin_LTB, 10);
            component.setMargins(-1, -1, ResolutionData.MAIL_WP_Email_Top_Margin, ResolutionData.MAIL_WP_Email_Bottom_Margin);
            layout.addChild(component);
            spacer = new SpacerControl(ResolutionData.WP_Spacer_Height);
            spacer.setLineHeight(ResolutionData.WP_Spacer_Height);
            layout.addChild(spacer);
            // The number of sample mails grows with ResolutionData.Num_Emails_For_PP: the sent row
            // always, inbox at 2 or more, drafts at 3 or more. With a value of 1, only the
            // new-messages and sent rows appear.
            if (ResolutionData.Num_Emails_For_PP >= 2) {
                toString = new StringBuffer("{i:0}{S:1}{M}");
                toString.append(Str.t[Str.WIDGET_INBOX_HEAD]);
                toString.append("{m}{S0}\n{S:1}");
                toString.append(Str.t[Str.WIDGET_INBOX_DETAIL]);
                toString.append("{S0}");
                component = new FTIControl( toString.ToString()
                                          , new ImageHolder[] {new ImageHolder(UIResources.IMAGE_UNREAD)},
                                          0, COLOR_TRANSPARENT,
                                          768);
                component.setImageMargins(0, ResolutionData.WP_ImgMargin_R, ResolutionData.WP_ImgMargin_LTB, 10);
                component.setMargins(-1, -1, ResolutionData.MAIL_WP_Email_Top_Margin, ResolutionData.MAIL_WP_Email_Bottom_Margin);
                layout.addChild(component);
                spacer = new SpacerControl(ResolutionData.WP_Spacer_Height);
                spacer.setLineHeight(ResolutionData.WP_Spacer_Height);
                layout.addChild(spacer);
            }
            if (ResolutionData.Num_Emails_For_PP >= 3) {
                toString = new StringBuffer("{i:0}{S:1}{M}");
                toString.append(Str.t[Str.WIDGET_DRAFTS_HEAD]);
                toString.append("{m}{S0}\n{S:1}");
                toString.append(Str.t[Str.WIDGET_DRAFTS_DETAIL]);
                toString.append("{S0}");
                component = new FTIControl( toString.ToString()
                                          , new ImageHolder[] {new ImageHolder(UIResources.IMAGE_ATTACH)},
                                          0, COLOR_TRANSPARENT,
                                          768);
                component.setImageMargins(0, ResolutionData.WP_ImgMargin_R, ResolutionData.WP_ImgMargin_LTB, 10);
                component.setMargins(-1, -1, ResolutionData.MAIL_WP_Email_Top_Margin, ResolutionData.MAIL_WP_Email_Bottom_Margin);
                layout.addChild(component);
                spacer = new SpacerControl(ResolutionData.WP_Spacer_Height);
                spacer.setLineHeight(ResolutionData.WP_Spacer_Height);
                layout.addChild(spacer);
            }
            // When present, the compose row is the last child and is pinned to the bottom of the
            // layout.
            if (ResolutionData.MAIL_AddComposeButton) {
                toString = new StringBuffer("{i:0}{S:1}");
                toString.append(Str.t[Str.WIDGET_COMPOSE_MESSAGE]);
                toString.append("{S0}");
                component = new FTIControl( toString.ToString()
                                          , new ImageHolder[] {new ImageHolder(UIResources.IMAGE_COMPOSE)}
                                          , 2, COLOR_TRANSPARENT,
                                          768);
                component.setImageMargins(0, ResolutionData.WP_ImgMargin_R,
                                          ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
                component.setVerticalAlignment(3);
                layout.addChild(component);
                layout.setLastItemFixedAtBottom();
            }
            return layout;
        }
        /// <summary>
        /// Builds the mock search panel: an optional hidden top spacer, a search DropDownControl2
        /// whose header depends on ResolutionData.SEARCH_LARGE_INPUT, and optional today, calendar
        /// and address-book rows.
        /// </summary>
        private Layout createSearchPanel() {
            RallaLin.setStatusBarTitle(getTitle());
            FTIControl component;
            Layout layout = new Layout();
            layout.enableScrolling(false);
            layout.setCommandListener(this);
            layout.setLayoutListener(this);
            layout.setSpacing(ResolutionData.SEARCH_PANEL_LAYOUT_SPACING);
            layout.setCommands(new Command[] {PanelController.id2cmd(UIResources.CMD_Skip),
                                              PanelController.id2cmd(262717)});
            if (ResolutionData.SEARCH_PANEL_ADD_TOP_SPACER) {
            	layout.addChild(new SpacerControl().setVisibility(false));
            }
            int input_type = DropDownControl2.ON_STARTTYPING;
            // Without large input, the header is only the search icon and the box uses ON_DIRECT.
            // With large input, the header adds the panel header text and the box uses ON_TOUCH.
            if (ResolutionData.SEARCH_LARGE_INPUT == false) {
                input_type = DropDownControl2.ON_DIRECT;
                component = new FTIControl("{I:0}", new javax.microedition.lcdui.Image[] {SkinManager.skinImage("icn_ybangsearch.png")},
                                           2, COLOR_TRANSPARENT,
                                           768);
            }
            else {
                input_type = DropDownControl2.ON_TOUCH;
                component = new FTIControl("{I:0}"+Str.t[Str.SEARCH_PANEL_HEADER],
                                           new javax.microedition.lcdui.Image[] {SkinManager.skinImage("icn_ybangsearch.png")},
                                           2, COLOR_TRANSPARENT,
                                           768);
            }
            component.setVerticalAlignment(3);
            component.setImageMargins(-1, -1, 0, 0);
            DropDownControl2 dc = new DropDownControl2("", DropDownControl2.ON_DIRECT, input_type, component, 0);
            layout.addChild(dc);
            if (ResolutionData.SEARCH_TODAY) {
                ImageHolder icon = IconManager.getInstance().getImageHolder(UIResources.IMAGE_CALENDAR_TODAY_COLOURED, ResolutionData.Icon_Width,
                                                    ResolutionData.Icon_Height);
                StringBuffer text = new StringBuffer(50);
                text.append("{I:0}{S:");
                text.append(ResolutionData.SEARCH_TodayInTheCity);
                text.append("}{M}");
                text.append(Str.t[Str.TODAY_TITLE]);
                text.append("{m}\n");
                // The today row shows the current date, so unlike the other mock rows its text
                // changes from run to run.
                text.append(Util.formatDate(Util.getCurrentTime(), false));
                text.append("{S0}");
                component = new FTIControl(text.ToString(), new ImageHolder[] {icon},
                                           0, COLOR_TRANSPARENT,
                                           768);
                component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
                component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                         ResolutionData.SEARCH_PANEL_IMG_MARGIN_TB, ResolutionData.SEARCH_PANEL_IMG_MARGIN_TB);
                component.setVerticalAlignment(3);
                layout.addChild(component);
            }
            if (ResolutionData.SEARCH_CALENDAR) {
                ImageHolder icon = IconManager.getInstance().getImageHolder(UIResources.IMAGE_TODAY_IN_CITY_COLOURED, ResolutionData.Icon_Width,
                                                    ResolutionData.Icon_Height_1_Line);
                StringBuffer text = new StringBuffer(50);
                text.append("{S:");
                // The calendar and address-book rows use text size 2 with the bilingual widget
                // panel style and size 1 otherwise.
                if (ResolutionData.SEARCH_WidgetPanelStyle == UIResources.WIDGET_PANEL_BILINGUAL) {
                    text.append("2}");
                }
                else {
                	text.append("1}");
                }
                text.append("{I:0}");
                text.append(Str.t[Str.CALENDAR_TITLE]);
                text.append("{S0}");

                component = new FTIControl(text.ToString(), new ImageHolder[] {icon},
                                           2, COLOR_TRANSPARENT,
                                           768);
                component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
                component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                           ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
                component.setVerticalAlignment(3);
                layout.addChild(component);
            }
            if (ResolutionData.SEARCH_ADDRESS_BOOK) {
                ImageHolder icon = IconManager.getInstance().getImageHolder(UIResources.IMAGE_ADDRESS_BOOK_COLOURED, ResolutionData.Icon_Width,
                                                    ResolutionData.Icon_Height_1_Line);
                StringBuffer text = new StringBuffer();
                text.append("{S:");
                if (ResolutionData.SEARCH_WidgetPanelStyle == UIResources.WIDGET_PANEL_BILINGUAL) {
                    text.append("2}");
                }
                else {
                	text.append("1}");
                }
                text.append("{I:0}");
                text.append(Str.t[Str.CONTACT_TITLE]);
                text.append("{S0}");
                component = new FTIControl(text.ToString(), new ImageHolder[] {icon},
                                           2, COLOR_TRANSPARENT,
                                           768);
                component.setGrowY(-1, FTIControl.GROW_BOTTOMDOWN);
                component.setImageMargins(ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_R,
                                          ResolutionData.WP_ImgMargin_LTB, ResolutionData.WP_ImgMargin_LTB);
                component.setVerticalAlignment(3);
                layout.addChild(component);
            }
            return layout;
        }
        /// <summary>
        /// Ends the tour and restores normal navigation. The order matters: the mail panel
        /// registered for the tour is released, the start panel is chosen and switched to, tour
        /// mode is cleared, and only then is the last popup removed and the content refreshed and
        /// shown.
        /// </summary>
        private void actionFinishFTUTour() {
            // Checks the same condition the constructor used to register the panel, evaluated
            // again now.
            if (RallaLin.s_rallalin.isMailServiceStopped()) {
                RallaLin.s_rallalin.unregisterPanel(MailPanel.getInstance());
	            MailPanel.releaseInstance();
    	    }

            int panel = RallaLin.getStartPanelPosition();
            // A negative start position falls back to the first panel.
            if (panel < 0) {
                panel = 0;
            }
            NavigationBar.setActiveItem(panel);
            RallaLin.s_rallalin.switchPanel();

            // The intro animation is enabled only when the tour began as a first-time run.
            if (m_isFTU) {
                RallaLin.s_navContent.enableIntroAnimation(true);
            }
            // Tour mode is cleared before the refresh below, so that refresh runs with tour mode
            // already off.
            RallaLin.s_navContent.setFTUMode(false);
            RallaLin.s_rallalin.popComponent();
            RallaLin.s_navContent.updateContent();
            RallaLin.s_rallalin.backToNavigation();
        }
    }
}
