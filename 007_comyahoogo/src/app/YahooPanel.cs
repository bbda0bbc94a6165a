/*
 * Holds the shared constants, fields and a first group of members of the central Yahoo panel,
 * which drives the product's first start, Yahoo log-in and settings screens. The constructor ties
 * one panel to the YahooManager instance and to midlet events, so ticket and lifecycle callbacks
 * come back to this object. Many screens use m_currentState, which getTitle maps to a localized
 * title unless a loading title overrides it. Settings screens place their check boxes and radio
 * buttons in the m_passion_center layout, and hasUnsavedChanges and getIntervalFromRadioGroup read
 * those controls back to compare them with the stored values. displayUserDataPermissionInfo pushes
 * its own popup, while createNetworkInfo only builds a layout and leaves showing it to the caller.
 */
namespace com.yahoo.go.app {
    using System;
    using com.yahoo.go.rentador;
    using com.yahoo.go.skinui;
    using com.yahoo.go.util;
    using javax.microedition.lcdui;

    /**
     * The YahooPanel is a central panel in RallaLin. Responsibilities:
     *  - Doing the initialization of the RallaLin product (like registration).
     *  - Doing the logon to Yahoo (ID, Email, Upsell)
     *  - Collecting shared information, available from most panels, like news headlines, email messages, banner ads etc.
     *  - Providing various functions, like Change user, Help, Preferences, Check for updates etc.
     */
    public partial class YahooPanel : PanelController, com.yahoo.go.skinui.ILayoutListener, com.yahoo.go.skinui.ILineEditControlObserver, ITicketListener, com.yahoo.go.skinui.IKeyListener, IThreadRunnable {
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        
        /** The widget id constant for the widget with the same name. @since v1.1.563 */
        public const String WIDGET_ID = "rallalin-yahoo";

        // Log in states
        private const int LOG_IN_STATE_SHOW_SIGN_IN =            1;
        /// <summary>
        /// Log-in state values run 1 to 4 and then 6, so no log-in state has the value 5.
        /// </summary>
        private const int LOG_IN_STATE_SHOW_YAHOO_PANEL =        2;
        private const int LOG_IN_STATE_SHOW_OWN_ID_QUESTION =    3;
        private const int LOG_IN_STATE_SHOW_HELP_TEXT =          4;
        private const int LOG_IN_STATE_SHOW_RESTORE_QUESTION =   6;

        // Config errors
        public const int CONFIG_ERROR_OTHER =                    0;
        /// <summary>
        /// Codes 0 to 5 tell which part of the configuration step failed, and CONFIG_ERROR_OTHER
        /// (0) covers any failure that has no code of its own.
        /// </summary>
        public const int CONFIG_ERROR_SERVER_ERROR =             1;
        public const int CONFIG_ERROR_STRINGS_FAILED =           2;
        public const int CONFIG_ERROR_PANELCFG_FAILED =          3;
        public const int CONFIG_ERROR_NETWORK =                  4;
        public const int CONFIG_ERROR_ACCOUNTCFG_FAILED =        5;

        // Actions
        private const int ACTION_INTERNAL_ERROR =  255;
        /// <summary>
        /// Action ids are the values this panel gives its commands and controls, so each id used in
        /// one screen must be distinct from the others on it. ACTION_INTERNAL_ERROR is 255, which
        /// is above every other action id in this group.
        /// </summary>
        private const int ACTION_YAHOO_LOGIN_NOW =               2;
        private const int ACTION_YAHOO_GETID =                   4;
        private const int ACTION_MAIL =                          8;
        private const int ACTION_SEARCH =                        11;
        private const int ACTION_RESET =                         12;
        private const int ACTION_AB_YES =                        16;
        private const int ACTION_AB_NO =                         17;
        private const int ACTION_FLICKR_SETTINGS =               34;
        private const int ACTION_GENERAL =                       35;
        private const int ACTION_GENERAL_CELSIUS =               36;
        private const int ACTION_GENERAL_FAHRENHEIT =            37;
        private const int ACTION_GENERAL_UNITS =                 38;
        private const int ACTION_GENERAL_MYCITY =                39;
        private const int ACTION_GENERAL_NIGHTTIME =             41;
        private const int ACTION_GENERAL_NIGHTTIMEOPT_ACTIVATE =  42;
        private const int ACTION_GENERAL_NIGHTTIMEOPT_DEACTIVATE =  43;
        private const int ACTION_GENERAL_ONLINECONNECTION =      44;
        /// <summary>
        /// The eight period ids 45 to 52 are consecutive, and getIntervalFromRadioGroup reads each
        /// of them from m_passion_center to work out the chosen connection interval.
        /// </summary>
        private const int ACTION_GENERAL_PERIOD0 =               45;
        private const int ACTION_GENERAL_PERIOD1 =               46;
        private const int ACTION_GENERAL_PERIOD2 =               47;
        private const int ACTION_GENERAL_PERIOD3 =               48;
        private const int ACTION_GENERAL_PERIOD4 =               49;
        private const int ACTION_GENERAL_PERIOD5 =               50;
        private const int ACTION_GENERAL_PERIOD6 =               51;
        private const int ACTION_GENERAL_PERIOD7 =               52;
        private const int ACTION_GENERAL_RESET_TRAFFIC_COUNTER = 53;
        private const int ACTION_GENERAL_STARTPANEL =            54;
        private const int ACTION_GENERAL_STOP_LOC =              55;
        private const int ACTION_STOP_LOC_YES =                  56;
        private const int ACTION_STOP_LOC_NO =                   57;
        private const int ACTION_LOGIN_ANSWER_1 =                70;
        private const int ACTION_LOGIN_ANSWER_2 =                71;
        private const int ACTION_LOGIN_ANSWER_3 =                72;
        private const int ACTION_LOGIN_DIFFERENT_USER =          73;
        public const int ACTION_REMOVE_RECIPIENT =               75;
        public const int ACTION_ADD_RECIPIENT =                  76;
        public const int ACTION_PROGRESSIV_SIGNIN =              77;
        public const int ACTION_PROGRESSIV_SIGNUP =              78;
        public const int ACTION_PROGRESSIV_LATER =               79;
        public const int ACTION_PROGRESSIV_REGISTRATION =        80;
        public const int ACTION_TERMS_PP =                       81;
        public const int ACTION_GUIDELINES =                     82;
        public const int ACTION_SIGN_IN_AFTER_AGE_ERROR =        84;
        private const int ACTION_LOCAL_AND_MAPS =                90;
        private const int ACTION_LOCAL_AND_MAPS_ON_OFF =         91;
        private const int ACTION_LOCAL_AND_MAPS_ON =             92;
        private const int ACTION_LOCAL_AND_MAPS_OFF =            93;
        private const int ACTION_ADDRESSBOOK =                   100;
        private const int ACTION_MESSENGER =                     101;

        /// <summary>
        /// At 2000 this start id lies well above every action constant in this class, the highest
        /// of which is 101.
        /// </summary>
        private const int ACTION_GENERAL_STARTPANEL_STARTID = 2000;

        // Ext actions
        private const int EXT_ACTION_CONTACT_SEL =               241;
        private const int EXT_ACTION_COUNTRY_CHOOSEN =           248;
        private const int EXT_ACTION_TEXT_CONTACT_SEL =          251;
        private const int EXT_ACTION_CONTACT_ADD =               253;

        // States
        private const int STATE_LOGIN_NOW =                      1;
        public const  int EXT_STATE_RESET_APPLICATION =          2;
        private const int STATE_TOS_SETTING =                    3;
        private const int STATE_DOWNLOAD_COUNTRYSTUFF =          4;
        private const int STATE_ABORTFTU =                       7;
        public const int STATE_LOCAL_AND_MAPS_STARTPAGE =        30;
        private const int STATE_LOCAL_AND_MAPS_ON_OFF =          31;
        private const int STATE_YAHOO_GETID =                    40;
        public const int STATE_ABOUT =                           42;
        public const int EXT_STATE_CHOOSE_COUNTRY =              112;
        public const int EXT_STATE_CONTACT_VIEW =                110;
        private const int EXT_STATE_ADD_CONTACT =                111;
        public const int EXT_STATE_RALLALIN_UPDATE =                  130;
        public const int STATE_HELP =                            140;
        public const int STATE_SETTINGS =                        142;
        internal const int EXT_STATE_CONFIG_ERROR =              143;
        public const int EXT_STATE_CONFIG_UPDATE =               144;
        private const int STATE_NETWORK_INFO =                   146;
        public const int EXT_STATE_NO_HTTP =                     151;
        private const int STATE_CONTACT_ADD_POPUP =              152;
        public const int EXT_STATE_FLICKR_CONTACT_VIEW =         160;
        private const int STATE_GENERAL_SETTINGS =               180;
        public const int EXT_STATE_CONTACT_SEND_INVITATION_VIEW =  181;
        private const int STATE_SEND_INVITATION_VIEW =           182;
        private const int STATE_SEND_INVITATION_VIEW_OK =        183;
        private const int STATE_SEND_INVITATION_VIEW_ERROR =     184;
        private const int STATE_UNITS_SETTINGS =                 190;
        private const int STATE_NIGHTTIME_SETTINGS =             191;
        private const int STATE_ONLINE_CONNECTION_SETTINGS =     192;
        private const int EXT_STATE_LOGIN_RESTORE_QUESTION =     200;
        private const int EXT_STATE_LOGIN_OWN_ID_QUESTION =      201;
        public const int STATE_PROGRESSIVE_REGISTRATION =        202;
        private const int EXT_STATE_LOGIN_INTERSTITIAL =         203;
        private const int STATE_LOGIN_USER_UNDER_13 =            204;
        private const int STATE_PROGRESSIVE_REGISTRATION_RESULT = 205;
        private const int STATE_PROGRESSIVE_REGISTRATION_SIGNIN =  206;
        public const int EXT_STATE_SIGN_UP =                     207;
        public const int STATE_ONLINE_HELP =                     208;
        private const int EXT_STATE_UPGRADE_SOLICITATION =       210;
        private const int EXT_STATE_UPGRADE_SOLICITATION_DIALOG =  211;
        public const int STATE_LOGIN_FLOWSTART =                 220;
        public const int EXT_STATE_LOGIN =                       221;
        public const int STATE_STOP_LOC_SETTINGS =               222;
        private const int STATE_STARTPANEL_SETTINGS =            240;
        public const int STATE_TRANSIENT_GOTO_PROFILE =          249;
        public const int STATE_AD_ANIM =                         250;

        //Ticket enums
        private const int TICKET_INIT_CONFIG_SERVER =            1;
        private const int TICKET_LOGIN =                         3;
        private const int TICKET_LOGIN_CANCEL =                  4;
        private const int TICKET_UPDATE_CONFIG_SERVER =          6;
        private const int TICKET_SESSION_INFO_SERVER =           7;
        private const int TICKET_SHARE_THIS_PAGE =               8;
        private const int TICKET_VERIFY_MSISDN =                 29;
        public const int TICKET_EXT_ME_PRESENCE =                31;
        private const int TICKET_WIDGET_SYNC =                   40;

        private const int AI_CANCEL_JOB =               0xff0002;
        private const int EXT_ACTION_COUNTRY_APPROVED = 252;
    
        internal const String RECIPIENT = "LAST_RECIPIENT";
        internal const String INTL_PREFIX = "rallalin_";
        /*
         * GENDER OPTION VISIBILITY
         */
        private const int GENDER_VISIBILITY_MALE =               0;
        private const int GENDER_VISIBILITY_FEMALE =             1;

        // Share this page data
        public const int IDX_SHARE_PAGE_SERVICE =                0;
        public const int IDX_SHARE_PAGE_KEYVALUES =              1;
        public const int IDX_SHARE_PAGE_DEST =                   2;
        public const int IDX_SHARE_PAGE_ERROR =                  3;
        public const int IDX_SHARE_PAGE_RESP =                   4;
        public const int LENGTH_SHARE_PAGE =                     5;
        public const int IDX_SHARE_PAGE_KEYVALUE_KEY =           0;
        public const int IDX_SHARE_PAGE_KEYVALUE_VALUE =         1;
        public const int LENGTH_SHARE_PAGE_KEYVALUE =            2;
        public const int IDX_SHARE_PAGE_DEST_TYPE =              0;
        public const int IDX_SHARE_PAGE_DEST_ID =                1;
        public const int IDX_SHARE_PAGE_DEST_ADDR =              2;
        public const int LENGTH_SHARE_PAGE_DEST =                3;
        /// <summary>
        /// A response is a three-slot array holding type, ID and address.
        /// </summary>
        public const int IDX_SHARE_PAGE_RESP_TYPE =              0;
        public const int IDX_SHARE_PAGE_RESP_ID =                1;
        public const int IDX_SHARE_PAGE_RESP_ADDR =              2;
        public const int LENGTH_SHARE_PAGE_RESP =                3;
        public const String SHARE_APP =                          "app";
        public const String SHARE_NEWS =                         "news";
        public const String SHARE_ONESEARCH =                    "onesearch";
        public const String SHARE_DEST_TYPE_MSISDN =             "msisdn";
        public const String SHARE_WEATHER =                      "weather";
        /// <summary>
        /// Result codes for a share run from SHARE_ERROR_OK (0) to SHARE_ERROR_AUTH (6).
        /// </summary>
        public const int SHARE_ERROR_OK =                        0;
        public const int SHARE_ERROR_INVALID =                   1;
        public const int SHARE_ERROR_GENERAL =                   2;
        public const int SHARE_ERROR_PERMANENT =                 3;
        public const int SHARE_ERROR_TERMPORARY =                4;
        public const int SHARE_ERROR_USAGE =                     5;
        public const int SHARE_ERROR_AUTH =                      6;

        private bool m_isConfigSuccessful;
        private int m_configDownloadAnimationStep;
        private int m_configDownloadAnimationStepOld;
        
        // UI layout
        private Layout m_passion_center = null;
        /// <summary>
        /// All of these edit controls start as null, so any code that uses one must first build the
        /// layout that creates it.
        /// </summary>
        private LineEditControl m_editControl = null, m_ProgressivRegEditControl = null, m_ContAdd_Input = null, m_user = null, m_pw = null;

        // Data associated with state
        private String m_contactSearchString;
        /// <summary>
        /// Both selections start at -1, which is not a valid list index.
        /// </summary>
        private int m_settingsSelection = -1;
        private int m_SelectionSettings = -1;
        private Command m_cancelCommand;
        public YahooManager m_manager;
        private int m_last_state = -1;
        private String m_loadingTitle = null;
        private bool m_isLoginRequired = false;
        /// <summary>
        /// Holds a popup handle and starts at -1, before any popup has been pushed.
        /// </summary>
        private int m_ContAddPopupHandle = -1;
        private Layout m_ContAddPopup = null;
        private FTIControl m_mailTipControl = null;

        private FTIControl m_PermissionInfoFTI = null;
        /// <summary>
        /// Holds the handle that pushComponent returns in displayUserDataPermissionInfo, and is 0
        /// until that method has run.
        /// </summary>
        private int m_PermissionInfoPopup = 0;

        private com.yahoo.go.util.RallaLinWeakReference m_configUpdateTicket;
        private bool m_filterControlIsFocused =false;
        public bool m_isCountryStuffLoaded = false;

        private bool m_contacSelectIsShown = true;
        private bool m_justDidContactSearched = false;
        private bool m_justSignedIn = false;
        private bool m_restoreAutomaticly = false;
        private bool m_doRestore = false;
        private bool m_allreadyDidRestore = false;
        private bool m_enableMultiselection;
        private bool m_useFlickrContacts;
        private bool m_showPhoneNumbers;
        /**
         * The pointer of checkbox images: 0 = uncheck, 1 = checked
         */
        private Image[] checkBoxImages = new Image[] { ButtonControl.getCheckBoxUnChecked(), ButtonControl.getCheckBoxChecked() };
        private DropDownControl2 m_visibilityDropdown;
        private bool m_resetByteCounter = false; //true if samurai counter is activated AND cahnged to true in the widget settings

        /// <summary>
        /// Created anew on each call to displayUserDataPermissionInfo, so it always refers to the
        /// most recently built permission layout.
        /// </summary>
        private Layout permissionInfo;

        /** Strong reference to the currently pending update popup widget list job ticket */
        private com.yahoo.go.util.RallaLinWeakReference m_popup_update_widgetlist;

        /** Handle to the currently pending updated popup widget list job ticket */
        private int m_popup_update_widgetlist_handle;
        private int m_mePendingMicroblogDeletes = 0;
        /// <summary>
        /// Starts at -1, before any wait box handle has been stored.
        /// </summary>
        private int m_shareThisPageWaitBoxHandle = -1;
        private Ticket m_configTicket = null;
        private bool m_loginCanceled = false;
        private AdComponent m_adPlayer = null;
        private object[] m_shareThisPageData = null;
        private String[] m_countryCodes = null;
        private bool m_canceledCountrySettings = false;
        private bool m_countryListIsShown = false;
        private int m_localPanelUserSettingsBackup;
        private bool m_startupApplication = false;
        private ButtonControl m_buttonControl = null;
        public Layout m_loginDialog = null;
        private object[] m_savedBookmark = null;

        /// <summary>
        /// login from within the browserpanel results in a handle-swap, so that the browserpanel gets not in the way
        /// </summary>
        public int m_loginDialogHandle = -1;
        /// <summary>
        /// Compared with the first slot of the saved start panel information in hasUnsavedChanges,
        /// in order to detect a changed start panel.
        /// </summary>
        private String m_activatedPanelID = null;
        /// <summary>
        /// Gets the YahooManager instance by calling getInstance(true) and registers this panel as
        /// its ticket listener and as a midlet event listener. m_manager must be assigned before
        /// setTicketListener is called on it.
        /// </summary>
        internal YahooPanel() {
            m_manager = YahooManager.getInstance(true);
            m_manager.setTicketListener(this);
            RallaLin.addMidletEventListener(this);
        }

        /// <summary>
        /// Returns getTitle, so the text of this panel follows its current state and any loading
        /// title.
        /// </summary>
        public override String ToString() {
            return getTitle();
        }

        /// <summary>
        /// m_loadingTitle, when set, takes priority over every state. Otherwise the title comes
        /// from Str.t by the index for m_currentState. STATE_TOS_SETTING and
        /// STATE_DOWNLOAD_COUNTRYSTUFF share index 10, and any state that has no case of its own
        /// falls back to index 39.
        /// </summary>
        public override String getTitle() {
            if (m_loadingTitle != null) {
                return m_loadingTitle;
            }

            switch (m_currentState) {
                case STATE_LOGIN_NOW:
                    return Str.t[1281];
                case STATE_TOS_SETTING:
                case STATE_DOWNLOAD_COUNTRYSTUFF:
                    return Str.t[10];
                case STATE_LOCAL_AND_MAPS_STARTPAGE:
                    return Str.t[1269];

                case STATE_ABOUT:
                    return Str.t[1248];
                case EXT_STATE_CHOOSE_COUNTRY:
                    return Str.t[44];

                case EXT_STATE_RALLALIN_UPDATE:
                    return Str.t[122];
                case STATE_HELP:
                    return Str.t[31];
                case STATE_GENERAL_SETTINGS:
                    return Str.t[80];
                case STATE_STARTPANEL_SETTINGS:
                    return Str.t[1274];

                case STATE_UNITS_SETTINGS:
                    return Str.t[1276];
                case STATE_NIGHTTIME_SETTINGS:
                    return Str.t[1415];
                case STATE_ONLINE_CONNECTION_SETTINGS:
                    return Str.t[1416];

                case EXT_STATE_UPGRADE_SOLICITATION:
                    return Str.t[1252];
                case EXT_STATE_LOGIN:
                    return Str.t[1277];

                case STATE_STOP_LOC_SETTINGS:
                    return Str.t[1451];

                default:
                    return Str.t[39];
            }
        }

    /// <summary>
    /// Returns false here. The method is virtual, so a derived class can report a different mode.
    /// </summary>
    public virtual bool isPanelMode() {
            return false;
        }

        /// <summary>
        /// Builds a style-1 layout in which this panel is both layout and command listener. The
        /// layout has two commands, 695 and back, and an FTIControl showing Str.t[497] with one
        /// link command. It is pushed with level 1, and the handle is kept in
        /// m_PermissionInfoPopup. Each call replaces permissionInfo and m_PermissionInfoFTI with
        /// new objects.
        /// </summary>
        private void displayUserDataPermissionInfo() {
            permissionInfo = new Layout();
            permissionInfo.setStyle(1);
            permissionInfo.setLayoutListener(this);
            permissionInfo.setCommandListener(this);
            permissionInfo.setCommands(id2cmd(new int[] { 695, CID_BACK }));
            m_PermissionInfoFTI = new FTIControl(Str.t[497], null, -1, -1, 128);
            m_PermissionInfoFTI.setLinkCommands(new Command[] { id2cmd(65594) });
            permissionInfo.addChild(m_PermissionInfoFTI);
            m_PermissionInfoPopup = RallaLin.s_rallalin.pushComponent(permissionInfo, 1);
        }

        /// <summary>
        /// Builds a text layout with CSK command mode on and this panel as command listener. It is
        /// returned without being pushed, so the caller decides how to show it.
        /// </summary>
        private Layout createNetworkInfo() {
            Layout networkInfo = new Layout();
            networkInfo.addText(Str.t[303]);
            networkInfo.enableCSKCommandMode(true);
            networkInfo.setCommandListener(this);
            // In the BlackBerry menu style the layout gets an explicit back command beside command
            // 65552. In other styles it gets only 65552.
            if (PhoneConstants.BBMenuStyle) {
                networkInfo.setCommands(id2cmd(new int[] { 65552, CID_BACK }));
            } else {
                networkInfo.setCommands(id2cmd(new int[] { 65552 }));
            }
            return networkInfo;
        }


        /// <summary>
        /// Calls smUnlock(1) first. initializeApplication runs only when s_isFTU is set, and
        /// leaveLogInState is then called in every case.
        /// </summary>
        public virtual void firstStartOfYahooPanel() {
            PanelController.smUnlock(1);
            if (s_isFTU) {
                initializeApplication();
            }
            leaveLogInState();
        }

        /// <summary>
        /// Each check box test overwrites the result, so when several period boxes are checked the
        /// last one wins. For example, with PERIOD2 and PERIOD5 both checked the result is 360. If
        /// none is checked, the result keeps its starting value of 30, which is the value of
        /// STATE_LOCAL_AND_MAPS_STARTPAGE. PERIOD0 gives -1, PERIOD1 gives 30 and PERIOD4 gives
        /// 240, which is the value of STATE_STARTPANEL_SETTINGS.
        /// </summary>
        private int getIntervalFromRadioGroup() {
            int onlineConnectionPeriod = STATE_LOCAL_AND_MAPS_STARTPAGE;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD0)) onlineConnectionPeriod = -1;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD1)) onlineConnectionPeriod = STATE_LOCAL_AND_MAPS_STARTPAGE;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD2)) onlineConnectionPeriod = 60;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD3)) onlineConnectionPeriod = 120;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD4)) onlineConnectionPeriod = STATE_STARTPANEL_SETTINGS;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD5)) onlineConnectionPeriod = 360;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD6)) onlineConnectionPeriod = 720;
            if (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_PERIOD7)) onlineConnectionPeriod = 1440;
            return onlineConnectionPeriod;
        }

        /// <summary>
        /// Compares the stored setting with the current controls of the settings screen shown, and
        /// reports true only when they differ. States that have no case here report false.
        /// </summary>
        public override bool hasUnsavedChanges() {
            switch (m_currentState) {
                case STATE_ONLINE_CONNECTION_SETTINGS:
                    // The stored online connection period is compared with the value
                    // getIntervalFromRadioGroup derives, so with no box checked the screen counts
                    // as 30.
                    return (RallaLin.s_rallalin.getOnlineConnectionPeriod() != getIntervalFromRadioGroup());
                case STATE_NIGHTTIME_SETTINGS:
                    // The check box state of the activate option is compared with the stored
                    // night-time optimization flag.
                    return (RallaLin.s_rallalin.usingNightTimeOptimization() != RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_NIGHTTIMEOPT_ACTIVATE));
                case STATE_UNITS_SETTINGS:
                    // A checked Celsius box matches a stored metric setting. For example, Celsius
                    // checked with usingMetricSystem true gives no change, and Celsius checked
                    // with usingMetricSystem false gives true.
                    return (RallaLin.checkBoxValue(m_passion_center, ACTION_GENERAL_CELSIUS) != RallaLin.s_rallalin.usingMetricSystem());
                case STATE_STOP_LOC_SETTINGS:
                    if (RallaLin.checkBoxValue(m_passion_center, ACTION_STOP_LOC_YES)) {
                        WidgetDescriptor[] allWidgetDescriptors = WidgetManager.getInstance().getAllWidgetDescriptors();
                        bool canBeChanged = false;
                        for(int i = 0; i < allWidgetDescriptors.Length; i++) {
                            WidgetDescriptor widget = allWidgetDescriptors[i];
                            canBeChanged |= widget.getFlag(6);
                        }
                    }
                    return false;
                // When there is no saved start panel information, or its first slot is null, the
                // switch breaks out and the method returns false. Otherwise Util.isEqual compares
                // that first slot with m_activatedPanelID.
                case STATE_STARTPANEL_SETTINGS:
                    Object[] savedStartPanelInformation = RallaLin.getSavedStartPanelInformation();
                    if (savedStartPanelInformation != null && savedStartPanelInformation[0] != null) {
                        return !Util.isEqual(m_activatedPanelID, savedStartPanelInformation[0]);
                    }
                    break;
            }
            return false;
        }
    }
}
