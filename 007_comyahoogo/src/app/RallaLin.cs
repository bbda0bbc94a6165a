/*
 * Runs the application as a MIDlet: it keeps most process-wide state in static fields and takes
 * the app through startup, locale and version checks, persisted user settings, global menu
 * commands, dialogs and shutdown. Startup runs startApp, then internalStartApp, verifyVersion and
 * init. init either calls initStep2 at once when cached configuration is usable, or queues
 * background tickets whose results come back through ticketReturned; initStep2 then builds the
 * status bar, content area and menu bar and picks the first panel state. Static members reach the
 * instance through s_rallalin, which the constructor sets first; worker threads start and stop
 * under s_start_stop_monitor, dialog fields shared with callbacks are guarded by sync, and most
 * setters write their value straight to StorageManager.
 */
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.io;
using javaNet.lang;
using javaNet.util;
using javax.microedition.io;
using javax.microedition.lcdui;
using javax.microedition.midlet;
using javax.microedition.rms;
using java = javaNet;

namespace com.yahoo.go.app
{
    /// <summary>
    /// One object receives LCDUI form commands, skin layout actions and finished background
    /// tickets, so the server-choice form, every dialog answer and every network result land here;
    /// componentAction and ticketReturned tell them apart by which dialog field or ticket state ID
    /// produced the event.
    /// </summary>
    public class RallaLin:MIDlet, ILayoutListener, ICommandListener, CommandListener, ITicketListener, IThreadRunnable
    {
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        public const int PLATFORM_MOTOROLA = 0;
        public const int PLATFORM_NOKIA_S40 = 1;
        public const int PLATFORM_NOKIA_S60 = 2;
        public const int PLATFORM_SONY_ERICSSON = 3;
        public const string PLATFORM_MOTOROLA_STR = "Motorola";
        public const string PLATFORM_NOKIA_S40_STR = "Series40";
        public const string PLATFORM_NOKIA_S60_STR = "Series60";
        public const string PLATFORM_SONY_ERICSSON_STR = "SonyEricsson";
        public const int SIP_SHOW = 0;
        public const int SIP_HIDE = 1;
        /// <summary>
        /// State IDs passed to Ticket.getTicket. ticketReturned reads them back with
        /// Ticket.getTicketStateID to tell which background request finished, so each must differ
        /// from the other ticket IDs switched on there.
        /// </summary>
        private const int TICKET_ALLOC_RALLALIN_SERVER = 28;
        private const int TICKET_IS_VERIFIED_MSISDN = 30;
        internal const int TICKET_GET_WIDGET_LIST = 31;
        /// <summary>
        /// FEEDBACK_TIMEOUT is the pause in milliseconds that the parameterless sleep() waits.
        /// </summary>
        public const int FEEDBACK_TIMEOUT = 2000;
        public const int LONG_FEEDBACK = 40;
        public const int FEEDBACK_TIMEOUT_LONG = 5000;
        internal const string LOGIN_REQUIRED = "loginRequired";
        public const int DD_NUM_TILES = 20;
        public const int DD_ZOOM_LEVEL = 4;
        public const string s_client = "Go";
        public const int LOCAL_SERVICE_UNDEFINED = -1;
        public const int LOCAL_SERVICE_STOPPED = 0;
        public const int LOCAL_SERVICE_STARTED = 1;
        /// <summary>
        /// Choices for the online connection period stored through setOnlineConnectionPeriod, whose
        /// parameter is named minutes; the default of 30 matches both the field initializer and
        /// resetTemporaryApplicationSettings.
        /// </summary>
        public const int ONLINECONNECTION_PERIOD0 = -1;
        public const int ONLINECONNECTION_PERIOD1 = 30;
        public const int ONLINECONNECTION_PERIOD2 = 60;
        public const int ONLINECONNECTION_PERIOD3 = 120;
        public const int ONLINECONNECTION_PERIOD4 = 240;
        public const int ONLINECONNECTION_PERIOD5 = 360;
        public const int ONLINECONNECTION_PERIOD6 = 720;
        public const int ONLINECONNECTION_PERIOD7 = 1440;
        public const int ONLINECONNECTION_PERIOD_DEFAULT = 30;
        /// <summary>
        /// Data-object key under which setLastUpdate persists m_lastUpdate as a Long; initStep2
        /// reads it back at startup.
        /// </summary>
        private const string RMS_KEY_LASTUPDATE = "GENERAL_CONF_UPDATE";
        public const string EXT_FLICKR_SETTINGS = "flickr.settings";
        public const string EXT_CONTACT_SELECTION = "consel";
        public const string EXT_CONTACT_SEND_INVITATION_SELECTION = "consel_ph";
        public const string EXT_SEARCH = "search";
        public const string EXT_SEARCH_CLUSTER_VIEW = "cs";
        public const string EXT_HELP = "help";
        public const string EXT_ONLINE_HELP = "ohelp";
        public const string EXT_SETTINGS = "settings";
        public const string EXT_LOGIN = "login";
        public const string EXT_CAPTCHA = "captcha";
        public const string EXT_CHOOSE_COUNTRY = "chco";
        public const string EXT_ADS = "ads";
        public const string EXT_UPDATE = "update";
        public const string EXT_ABOUT = "about";
        public const string EXT_ADD_LOCATION = "adlo";
        public const string EXT_SEARCH_CUSTOMIZATION = "secu";
        public const string EXT_CONFIG_ERROR = "coer";
        public const string EXT_CONFIG_UPDATE = "coup";
        public const string EXT_OUT_OF_RMS = "coor";
        public const string EXT_RESET_APPLICATION = "clean";
        public const string EXT_ASK_SIGNIN = "asksignin";
        public const string EXT_WEATHER = "weather";
        public const string EXTERNAL_MAP = "map";
        public const string EXTERNAL_LOCAL_DD = "local_dd";
        public const string EXTERNAL_MAP_POI = "mappoi";
        public const string EXTERNAL_MAP_SEARCH = "mapsearch";
        public const string EXTERNAL_SCREEN_SEARCH_DETAIL = "flickr.detail";
        public const string EXTERNAL_SCREEN_SEARCH_RESULTS = "flickr.results";
        public const string EXTERNAL_STATE_FLICKR_CONTACT_VIEW = "flickr.contacts";
        public const string EXTERNAL_STATE_FLICKR_CONTACT_ALBUM_SEL_VIEW = "flickr.album";
        public const string EXTERNAL_STATE_MAIL_DETAIL = "mail.detailpage";
        public const string EXTERNAL_STATE_MAIL_COMPOSE = "mail.compose";
        public const string EXTERNAL_STATE_PLAY_CLIP = "video.play";
        public const string EXT_SEARCH_LANDING_PAGE = "search.landingpage";
        public const string EXT_SEARCH_CONTENT_PAGE = "search.contentpage";
        public const string EXT_NEWS_FEED_VIEW = "news_add_feed";
        public const string EXT_NEWS_ARTICLE_VIEW = "news_article";
        public const string EXT_PROGRESSIVE_REG = "pro_reg";
        public const string EXT_SIGN_UP = "signup";
        public const string EXT_UPGRADE_SOLICITATION = "upg_solicitation";
        public const string EXT_ADDRESS_BOOK_CONTACTS_DEFAULT_LIST = "ab.dl";
        public const string EXT_ADDRESS_BOOK_CONTACTS_SINGLE_SELECTION_LIST = "ab.ssl";
        public const string EXT_ADDRESS_BOOK_CONTACTS_MULTI_SELECTION_LIST = "ab.msl";
        public const string EXT_ADDRESS_BOOK_CONTACT_CARD = "ab.cc";
        public const string EXT_ME = "me";
        public const string RMS_SETTING_AB_DISPLAYMODE = "addressbookdisplay";
        public const sbyte ERR_NONE = 0;
        public const sbyte ERR_NOT_EXISTS = -1;
        public const sbyte ERR_EXISTS = -2;
        public const sbyte ERR_MIN = -3;
        public const sbyte ERR_MAX = -4;
        public const sbyte ERR_RMS = -5;
        public const sbyte ERR_OTHER = -6;
        private const int ACTION_ONESEARCH_SUBMIT = 0;
        /// <summary>
        /// Ticket ID for the first server call queued by startFirstServerCall, and for an
        /// asynchronous start whose jobParams[0] names the widget that initializeState opens.
        /// </summary>
        private const int TICKET_GET_INITIAL_DATA = 1975;
        private const int TICKET_START_APPLICATION_ASYNC = 1915;
        /// <summary>
        /// Data key set to TRUE once the second init ticket succeeds; init only takes its fast path
        /// when this key reads TRUE.
        /// </summary>
        public const string FIRST_ICON_CALL_DONE = "FIC_DONE";
        /// <summary>
        /// Positions in the four-slot start-panel array built by getSavedStartPanelInformation and
        /// written by saveStartPanelInformation; those methods index the array with the same
        /// numbers written as literals.
        /// </summary>
        public const int IDX_STARTPANEL_WIDGET_ID = 0;
        public const int IDX_STARTPANEL_NAME = 1;
        public const int IDX_STARTPANEL_USER_DEFINED = 2;
        public const int IDX_STARTPANEL_LAST_USED_WIDGET_ID = 3;
        public const int ARRAY_LENGTH_STARTPANEL_INFO = 4;
        /// <summary>
        /// Marker stored in slot 0 of the start-panel record meaning the last-used widget opens,
        /// whose ID then sits in slot 3.
        /// </summary>
        public const string STARTPANEL_LAST_USED_WIDGET = "luw";
        /// <summary>
        /// Results of checkDialogJADProperty, checkForPIM and checkForFileAccess;
        /// isPimAccessAllowed and isFileAccessAllowed treat any nonzero result as allowed.
        /// </summary>
        public const int PIM_OR_FILE_NOT_ALLOWED = 0;
        public const int PIM_OR_FILE_ALLOWED = 1;
        public const int PIM_OR_FILE_SHOW_SIMPLE_DIALOG = 2;
        public const int PIM_OR_FILE_SHOW_EXTENDED_DIALOG = 3;
        /// <summary>
        /// App property names and the values checkDialogJADProperty compares against them, ignoring
        /// case.
        /// </summary>
        public const string JAD_PROP_PIM_DIALOG = "pimAccessDialog";
        public const string JAD_PROP_FILE_DIALOG = "fileAccessDialog";
        public const string JAD_ENABLED = "NoDialog";
        public const string JAD_SIMPLE_DIALOG = "SimpleDialog";
        public const string JAD_EXTENDED_DIALOG = "ExtendedDialog";
        /// <summary>
        /// Policy values matched against PhoneConstants.File_AccessPolicy in checkForFileAccess.
        /// </summary>
        public const int ACCESS_POLICY_OFF = 0;
        public const int ACCESS_POLICY_CHECK_PERMISSIONS = 1;
        public const int ACCESS_POLICY_EXTENDED_DIALOG = 2;
        public const int ACCESS_POLICY_ALLOWED = 3;
        /// <summary>
        /// Data key for the counter that getPIMIgnoreCount reads and setPIMIgnoreCount writes.
        /// </summary>
        public const string IGNORED_PIM_PERMISSIONS_COUNT = "YM_pim_ignored_counts";
        /// <summary>
        /// Ticket ID of the second server call, queued by processInitialization with job 1; its
        /// success and failure branches are in ticketReturned.
        /// </summary>
        public const int TICKET_SERVER_INIT_PRIO2 = 1982;

        public static int FONT_DEFAULT_COLOR = 598905;
        /// <summary>
        /// Lock shared by dostopWorkerThread and WorkerStarter.run, so a stop and a start of the
        /// worker threads cannot interleave; s_cancelStop is raised by every start request and lets
        /// it cancel a stop that is waiting or running.
        /// </summary>
        public static object s_start_stop_monitor = new object();
        internal static bool s_cancelStop = false;
        public static int REMOTE_MODE = 0;
        public static int s_backCmdPriority = 0;
        public static int ROUTE_COLOR = 182023;
        public static string s_jadDefaultHost = null;
        public static string s_jadServerList = null;
        public static string s_deviceID = null;
        /// <summary>
        /// Cached access decisions: 0 means not checked yet, 1 allowed and 2 denied;
        /// isFileAccessAllowed and isPimAccessAllowed fill them on first use.
        /// </summary>
        private static int s_fileAccessAllowed = 0;
        private static int s_pimAccessAllowed = 0;
        public static bool useDummyImpl = false;
        /// <summary>
        /// Listeners that notifyPanels calls with broadcast tickets; addMidletEventListener and
        /// deregisterMidletEventListener maintain the list.
        /// </summary>
        protected internal static javaNet.util.Vector m_vecPanelEventListener = new javaNet.util.Vector(5);
        public static bool s_isEmulator = false;
        public static bool s_startedFirstTime = false;
        public static RallaLin s_rallalin = null;
        public static bool pimDisabled = false;
        /// <summary>
        /// Default of 30000, replaced in init by the udpInterval app property when it is present.
        /// </summary>
        public static int s_udp_interval = 30000;
        /// <summary>
        /// Nesting count of busy(true) calls; busy(false) does not take it below zero.
        /// </summary>
        private static int s_nBusyCounter = 0;
        /// <summary>
        /// Set to -666 by showFatalError as a one-shot marker: after that showFatalError shows
        /// nothing more, and componentAction turns any dialog action into leaving the app.
        /// </summary>
        private static int s_guid = 0;
        public static string s_rallalin_intl = null;
        public static string s_midlet_version = null;
        public static string s_midlet_name = null;
        public static string s_appAndVersion = null;
        public static string s_provisionID = null;
        public static string s_provisionDet = null;
        public static string s_platformStringExtended = null;
        public static string s_platformString = null;
        private static string s_detectId = null;
        public static bool s_isCoBranded = false;
        public static string s_brand = null;
        public static string s_deploymentId = null;
        public static string s_language_country = null;
        public static string s_language = null;
        public static string[] s_photoFolders = null;
        public static string s_jadPhotoFolders = null;
        public static string s_log_categories = null;
        /// <summary>
        /// Placeholder sizes until initializeResolutionData derives them from the resolution data.
        /// </summary>
        public static int s_fullImageWidth = 150;
        public static int s_fullImageHeight = 150;
        public static int s_thumbsInRow = 0;
        public static int s_smallThumbsInRow = 0;
        public static int s_numColors = 0;
        /// <summary>
        /// Stays -1 until initStep2 reads an Integer from protected storage; localPanelUserSettings
        /// returns it.
        /// </summary>
        public static int s_localPanelUserSettings = -1;
        private static string RMS_KEY_DEVICETYPEID = "RallaLin_DeviceTypeID";
        /// <summary>
        /// Data key of the start counter that init reads into m_num_start and writes back
        /// incremented.
        /// </summary>
        private static string s_ext_startRMSKey = "EXT_NO_OF_START";
        /// <summary>
        /// Filled by staticStartUp; initializeCommands labels s_cmdBack with it, so it must be set
        /// before commands are built.
        /// </summary>
        public static string s_backButtonString = "";
        public static object s_globalLockObject = new object();
        /// <summary>
        /// Queue used by callSeriallyWorkaround when the platform's own callSerially is bypassed;
        /// doCallSerially drains it in order.
        /// </summary>
        private static javaNet.util.Vector m_seriallyObjects = new javaNet.util.Vector();
        public static string s_prov = "";
        public static string s_default_skin = "rallalin_uid";
        public static bool s_signedUpDuringSession = false;
        /// <summary>
        /// Cache of checkForDataInJarFile: s_dataFromJarInitialized marks that the resource probe
        /// has run, and s_loadDataOutOfJar holds its answer.
        /// </summary>
        private static bool s_loadDataOutOfJar = false;
        private static bool s_dataFromJarInitialized = false;
        /// <summary>
        /// Guards m_loginRequiredDialog and m_httpBusyDialog, which dialog callbacks,
        /// onLoginRequired and the busy-dialog methods all read and replace.
        /// </summary>
        private static readonly object sync = new object();

        internal static bool s_triedInitializingDefaultList;
        public static SupportClass.ThreadClass s_mainThread;
        public static long s_startupTime;
        /// <summary>
        /// Set in startApp from Display.getDisplay on the first start only.
        /// </summary>
        public static javax.microedition.lcdui.Display s_display;
        /// <summary>
        /// Created in initStep2 and null before it, which is why the status bar helpers below test
        /// s_statusBar for null.
        /// </summary>
        public static NavContentArea s_navContent;
        public static StatusBar s_statusBar;
        public static SkinMenuBar s_skinMenuBar;
        /// <summary>
        /// Set by initializeState; handleKeyBackToCarousel and handleCallKey ignore their keys
        /// until then.
        /// </summary>
        public static bool s_fullyStarted;
        public static string s_carrier;
        public static string s_installSource;
        public static string s_jadUniqueID;
        /// <summary>
        /// Read from the enableRMSTracking property in the constructor and passed on to
        /// StorageManager.setInitValues.
        /// </summary>
        public static bool m_bRMS_sendDTUsageInfo;
        public static javax.microedition.lcdui.Command s_cmdOK;
        public static javax.microedition.lcdui.Command s_cmdOKSelect;
        public static javax.microedition.lcdui.Command s_cmdOKOpen;
        public static javax.microedition.lcdui.Command s_cmdITEMChange;
        public static javax.microedition.lcdui.Command s_cmdCancel;
        public static javax.microedition.lcdui.Command s_OneSearchCommand;
        public static javax.microedition.lcdui.Command s_cmdBack;
        public static CommandEx s_cmdGlobExit;
        public static CommandEx s_cmdGlobHelp;
        public static CommandEx s_cmdGlobCarousel;
        public static CommandEx s_cmdGlobMyWidgets;
        public static CommandEx s_cmdGlobHome;
        public static CommandEx s_cmdGlobOneSearch;
        public static CommandEx s_cmdGlobOneSearchNoShortcut;
        public static CommandEx s_cmdGlobSettings;
        public static CommandEx s_cmdGlobYahoo;
        public static CommandEx s_cmdBBAction;
        public static CommandEx s_cmdBBExit;
        /// <summary>
        /// Cached start-panel record; getSavedStartPanelInformation loads it once from protected
        /// storage and saveStartPanelInformation replaces it.
        /// </summary>
        public static object[] m_startPanelSettings;
        /// <summary>
        /// True once WorkerStarter has initialized the workers; dostopWorkerThread clears it so a
        /// later initWorkerAndUDP starts them again.
        /// </summary>
        public static bool s_workerInitialized;

        /// <summary>
        /// Mail and units settings held per instance; initStep2 loads them from protected storage
        /// and the setters further down write them back.
        /// </summary>
        private bool m_mailServiceStopped;
        public AppCfgMgr appCfgMgr;
        private bool m_initializePIMSync;
        internal DialogBox m_db;
        /// <summary>
        /// Login-required dialog currently shown, or null; read and replaced only inside lock
        /// (sync).
        /// </summary>
        private DialogBox m_loginRequiredDialog;
        /// <summary>
        /// Busy dialog for a network request; its attribute is a three-slot array with the YHttp,
        /// the earliest removal time, and a flag that removeBusyDialog sets to null.
        /// </summary>
        private DialogBox m_httpBusyDialog;
        private DropDownControl2 m_searchddctrl;
        /// <summary>
        /// Parameters of the open search popup: slot 1 holds the context and slot 0 gets the typed
        /// text on submit; commandAction clears the array after every command.
        /// </summary>
        private object[] m_SearchParams;
        /// <summary>
        /// Save-changes dialog and the panel whose command it forwards; processSaveDialogResponse
        /// clears both once it handles the answer.
        /// </summary>
        private Component m_ShouldSaveDlg;
        private PanelController m_ShouldSaveDlgPanelController;
        public bool m_splashIsVisible = false;
        public bool m_panelRegistered = false;
        /// <summary>
        /// Color count used when the display reports fewer than two colors.
        /// </summary>
        private int m_defaultNumColors = 16777216;
        public bool m_newMailArrived = false;
        public bool m_mailChanged = false;
        public bool m_needToCheckForNewMail = false;
        private bool m_mailAlertStopped = false;
        private bool m_pushEmailEnabled = false;
        private bool m_askForConfirmationInMail = true;
        private bool m_unitsCelsiusKilometer = false;
        private bool m_useGPSForAllWidgets = true;
        private bool m_nightTimeOptimization = true;
        private int m_onlineConnectionPeriod = 30;
        /// <summary>
        /// Time of the last general configuration update in milliseconds; it starts at construction
        /// time and initStep2 replaces it with the stored value.
        /// </summary>
        public long m_lastUpdate = javaNet.lang.System.currentTimeMillis();
        /// <summary>
        /// Number of earlier starts as read in init before the stored counter is incremented.
        /// </summary>
        private int m_num_start = 0;
        /// <summary>
        /// True between pauseApp and the next startApp, which then takes the resume path of
        /// internalStartApp instead of a full start.
        /// </summary>
        private bool m_paused = false;
        /// <summary>
        /// Set by resetApplication; CleanUpForClosing then skips saving tracking data and the start
        /// panel.
        /// </summary>
        public bool m_masterReset = false;
        private Component m_openURLDlg = null;
        private Component m_openURLExitDlg = null;
        /// <summary>
        /// URL chosen by openURL; the confirmation dialogs, destroyApp and the two runnable helpers
        /// read it later to issue the platform request.
        /// </summary>
        private string m_openURLString = "";
        /// <summary>
        /// Set by openURL with forceExit, so destroyApp opens m_openURLString after cleanup.
        /// </summary>
        private bool m_startBrowserBeforeExit = false;
        /// <summary>
        /// True only while processSaveDialogResponse forwards the cancel command for a discard
        /// answer.
        /// </summary>
        private bool m_changesDiscarded = false;
        private javax.microedition.lcdui.ChoiceGroup m_serverChoices = null;
        private javax.microedition.lcdui.Form m_serverChoiceForm = null;
        private javax.microedition.lcdui.Displayable m_serverChoicePreviousDisplayable = null;
        /// <summary>
        /// Server selection form and its rows; each row holds a name and host parsed from
        /// hostSelectionList, and all three fields are cleared when the form receives a command.
        /// </summary>
        private string[][] m_serverChoiceData = null;

        /// <summary>
        /// Process entry: registers resource folders and assemblies, then starts the MIDlet. The
        /// optional platform.dll is tried first, and a failure to load it is swallowed, so the app
        /// still starts with only its own resources.
        /// </summary>
        private static void Main()
        {
            System.Reflection.Assembly platformAssembly = null;
            try
            {
                platformAssembly = System.Reflection.Assembly.LoadFrom("platform.dll");
            }
            catch
            {
            }
            if (platformAssembly != null)
            {
                // Platform resources are added before the app's own, so both the folder list and
                // the assembly list keep that order.
                MIDlet.ResFolders.Add("Platform.res");
                MIDlet.ResAssemblies.Add(platformAssembly);
            }
            MIDlet.ResFolders.Add("RallaLinNet.res");
            MIDlet.ResAssemblies.Add(typeof(RallaLin).Assembly);
            // Constructing the MIDlet sets s_rallalin, which startApp needs through
            // getRallaLinAppProperty, so construction has to come before MIDlet.Start.
            MIDlet midlet = new RallaLin();
            MIDlet.Start(midlet);
        }

        public RallaLin()
        {
            // The static instance is set before anything else, because getRallaLinAppProperty reads
            // through s_rallalin.
            s_rallalin = this;
            s_jadUniqueID = getRallaLinAppProperty("jadUniqueID");
            s_deviceID = getRallaLinAppProperty("deviceID");
            // Only the exact value true turns tracking on; a missing property yields null and
            // Equals returns false.
            m_bRMS_sendDTUsageInfo = "true".Equals(getRallaLinAppProperty("enableRMSTracking"));
            // The thread that constructs the MIDlet is kept as s_mainThread.
            s_mainThread = SupportClass.ThreadClass.Current();
        }

        /// <summary>
        /// Loads first-time-use strings for a locale with a fallback chain: for de_AT it tries
        /// /de_AT_ftu.wbxml, then /de_ftu.wbxml, then /en_US_ftu.wbxml. A step fails when the
        /// resource is missing or Str.readFTUStrings returns false. Any exception ends the search
        /// silently and leaves whatever strings were already loaded.
        /// </summary>
        private static void loadFTUStrings(string locale_string)
        {
            try
            {
                string prefix = "/";
                string suffix = "_ftu.wbxml";
                InputStream stream = ResourceReader.getResourceAsStream(prefix + locale_string + suffix);
                if (stream == null || !Str.readFTUStrings(stream))
                {
                    string[] localeParts = Util.split(locale_string, '_');
                    // A locale without an underscore skips the language-only step and goes on to
                    // the en_US resource.
                    if (localeParts.Length > 1)
                    {
                        stream = ResourceReader.getResourceAsStream(prefix + localeParts[0] + suffix);
                    }
                    if (stream == null || !Str.readFTUStrings(stream))
                    {
                        stream = ResourceReader.getResourceAsStream(prefix + "en_US" + suffix);
                        if (stream != null)
                        {
                            Str.readFTUStrings(stream);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Restores country and language, loads the matching first-time-use strings and sets the
        /// back-button label. The code stored in protected slot 9 wins; only when it is missing or
        /// empty does the preselectedINTL property go through setCountry, which stores it for the
        /// next start.
        /// </summary>
        private static void staticStartUp()
        {
            string countryCode = (string)StorageManager.getProtectedObject_NE(9);
            if (countryCode != null && countryCode.Length != 0)
            {
                setCountryInternal(countryCode);
            }
            else
            {
                countryCode = getRallaLinAppProperty("preselectedINTL");
                if (countryCode != null && countryCode.Length != 0)
                {
                    setCountry(countryCode);
                }
            }
            string locale = Util.getLocale_string();
            loadFTUStrings(locale);
            // With the BB menu style the back command gets priority 99; otherwise it keeps 0.
            if (PhoneConstants.BBMenuStyle)
            {
                s_backCmdPriority = 99;
            }
            // initializeCommands reads this label for s_cmdBack, which is why setCountry calls
            // staticStartUp before initializeCommands.
            s_backButtonString = Str.t[12];
        }

        /// <summary>
        /// Rebuilds the shared command objects from the current strings: global commands first,
        /// then the menu bar's and each control class's, then back, OK, change, cancel and search.
        /// Each call creates new objects, and processCommandAction compares commands by identity,
        /// so only the objects from the latest call match there.
        /// </summary>
        private static void initializeCommands()
        {
            initializeGlobalCommands();
            if (s_skinMenuBar != null)
            {
                s_skinMenuBar.initializeCommands();
            }
            FTIControl.initializeCommands();
            PanelController.initializeCommands();
            DialogBox.initializeCommands();
            // The back command takes its label and priority from s_backButtonString and
            // s_backCmdPriority, both set in staticStartUp.
            s_cmdBack = new CommandEx(s_backButtonString, 0, s_backCmdPriority, -1);
            if (PhoneConstants.BBMenuStyle)
            {
                ((CommandEx)s_cmdBack).setFlags(1);
            }
            s_cmdOK = new javax.microedition.lcdui.Command(Str.t[21], 5, 0);
            if (PhoneConstants.BBMenuStyle)
            {
                // Under the BB menu style the select label is a fixed string; elsewhere
                // Util.getCSKStringID chooses which string to use.
                s_cmdOKSelect = new javax.microedition.lcdui.Command(Str.t[22], 5, 0);
            }
            else
            {
                s_cmdOKSelect = new javax.microedition.lcdui.Command(Str.t[Util.getCSKStringID()], 5, 0);
            }
            s_cmdOKOpen = new javax.microedition.lcdui.Command(Str.t[22], 5, 0);
            s_cmdITEMChange = new javax.microedition.lcdui.Command(Str.t[14], 4, 0);
            s_cmdCancel = new javax.microedition.lcdui.Command(Str.t[13], 1, 0);
            s_OneSearchCommand = new javax.microedition.lcdui.Command(Str.t[29], 5, 0);
        }

        /// <summary>
        /// Builds the four-slot country record (code, name, language, country) and passes it to
        /// setCountry(string[]). A known code uses its Util.getIntlEntry row as is. An unknown code
        /// keeps the code, takes language and country from the phone locale and leaves the name
        /// null for the array overload to fill; when the phone locale is unavailable too, the
        /// English defaults set below stay.
        /// </summary>
        public static void setCountry(string code)
        {
            string[] data = new string[4];
            data[0] = code;
            data[1] = "US (English)";
            data[2] = "en";
            data[3] = "US";
            string[] intlEntry = Util.getIntlEntry(code, null);
            if (intlEntry != null)
            {
                data = intlEntry;
            }
            else
            {
                string[] phoneLocale = Util.getPhoneLocale();
                if (phoneLocale != null)
                {
                    data[1] = null;
                    data[2] = phoneLocale[0];
                    // A phone locale with a single part gives a language but no country, so slot 3
                    // becomes null and no country part is stored.
                    if (phoneLocale.Length > 1)
                    {
                        data[3] = phoneLocale[1];
                    }
                    else
                    {
                        data[3] = null;
                    }
                }
            }
            setCountry(data);
        }

        /// <summary>
        /// Applies a country record: sets s_rallalin_intl, s_language and s_language_country,
        /// updates the font language, persists the name and the combined code, picks default units
        /// on first use, and reloads strings and commands when the locale changed. A null name slot
        /// in data is filled in place.
        /// </summary>
        public static void setCountry(string[] data)
        {
            string previousLocale = Util.getLocale_string();
            s_rallalin_intl = data[0];
            s_language = data[2];
            Fonts.inst().setLanguageCode(s_language, true);
            // The combined code joins intl, language and optional country with '=': intl xx,
            // language fr and country FR give xx=fr=FR, which setCountryInternal splits back.
            string storedCode = s_rallalin_intl + "=" + s_language;
            if (data[3] != null)
            {
                s_language_country = data[3];
                storedCode = storedCode + "=" + s_language_country;
            }
            else
            {
                s_language_country = null;
            }
            // A null name is looked up in the intl table and becomes an empty string when no entry
            // has one, so the value stored next is not null.
            if (data[1] == null)
            {
                string[] intlEntry = Util.getIntlEntry(s_rallalin_intl, null);
                if (intlEntry != null && intlEntry[1] != null)
                {
                    data[1] = intlEntry[1];
                }
                else
                {
                    data[1] = "";
                }
            }
            StorageManager.storeProtectedObject_NE(42, data[1]);
            StorageManager.storeProtectedObject_NE(9, storedCode);
            // Units are only defaulted while UNITS.CONF is absent: intl us or e1, compared
            // case-insensitively, selects non-metric and any other code metric, without notifying
            // widget managers.
            if (StorageManager.getDataObject_NE("UNITS.CONF") == null)
            {
                if ("us".ToUpper().Equals(WMUtils.SafeToUpper(s_rallalin_intl)) || "e1".ToUpper().Equals(WMUtils.SafeToUpper(s_rallalin_intl)))
                {
                    s_rallalin.useMetricSystem(false, false);
                }
                else
                {
                    s_rallalin.useMetricSystem(true, false);
                }
            }
            // previousLocale was read before s_language changed, so this runs only on a real
            // locale change: staticStartUp reloads strings, commands are rebuilt only when
            // resolution data exists, and font colors are reset.
            if (!previousLocale.Equals(Util.getLocale_string()))
            {
                staticStartUp();
                if (ResolutionSkinData.dataIsAvailable())
                {
                    initializeCommands();
                }
                Fonts.inst().initializeFontColors();
            }
        }

        /// <summary>
        /// Parses a stored code of the form intl=language[=country] without writing anything back.
        /// The code must contain at least one '='. With only two parts, s_language_country keeps
        /// the value it had before.
        /// </summary>
        public static void setCountryInternal(string code)
        {
            string[] parts = Util.split(code, '=');
            s_rallalin_intl = parts[0];
            s_language = parts[1];
            Fonts.inst().setLanguageCode(s_language, true);
            if (parts.Length > 2)
            {
                s_language_country = parts[2];
            }
        }

        public static bool loggedIn()
        {
            return YahooManager.isLoggedIn();
        }

        /// <summary>
        /// Sets the login state. A login outside the startup flow also records whether sign-up was
        /// part of it, sends widget managers notice 1 and broadcasts a LOGGED_IN ticket to the
        /// registered listeners; a logout only updates the state.
        /// </summary>
        public static void login(bool value, bool loginWithSignup)
        {
            YahooManager.setLogIn(value);
            if (value && !YahooPanel.s_comeFromeStartUp)
            {
                s_signedUpDuringSession = loginWithSignup;
                WidgetManager.getInstance().iniNotifyManagers(1);
                notifyPanels(Ticket.getTicket(0, Ticket.LOGGED_IN));
            }
        }

        /// <summary>
        /// Restores the in-memory defaults of the mail, units, night-time and connection settings
        /// without touching storage; init and resetApplication call it.
        /// </summary>
        public virtual void resetTemporaryApplicationSettings()
        {
            m_mailServiceStopped = PhoneConstants.MAIL_STOPPED_INITIALLY;
            m_mailAlertStopped = false;
            m_unitsCelsiusKilometer = false;
            m_nightTimeOptimization = true;
            m_onlineConnectionPeriod = 30;
        }

        /// <summary>
        /// Clears temporary settings and storage and marks a master reset. The result stays true
        /// whether or not StorageManager.reset throws a record store exception, since those are
        /// swallowed, and m_masterReset is set either way.
        /// </summary>
        public virtual bool resetApplication()
        {
            s_rallalin.resetTemporaryApplicationSettings();
            bool result = true;
            try
            {
                StorageManager.reset(true, false, true);
                result = true;
            }
            catch (RecordStoreFullException)
            {
            }
            catch (RecordStoreException)
            {
            }
            m_masterReset = true;
            return result;
        }

        /// <summary>
        /// Stops the worker threads unless a start request cancels it. Nothing happens when the
        /// workers were never initialized. Inside the monitor a raised s_cancelStop aborts the
        /// stop, and when initWorkerAndUDP raises it while stopWorkers runs, the workers are
        /// started again at once.
        /// </summary>
        private static void dostopWorkerThread(bool cancelLastRequest)
        {
            if (!s_workerInitialized)
            {
                return;
            }
            lock (s_start_stop_monitor)
            {
                if (s_cancelStop)
                {
                    return;
                }
                // s_workerInitialized is cleared before stopping, so the next initWorkerAndUDP
                // launches a fresh starter thread; s_stopWorkerThreads is raised only for the
                // duration of stopWorkers.
                WorkerThread.s_stopWorkerThreads = true;
                s_workerInitialized = false;
                WorkerThread.stopWorkers();
                WorkerThread.s_stopWorkerThreads = false;
                if (s_cancelStop)
                {
                    initWorkerAndUDP();
                }
            }
        }

        /// <summary>
        /// Public stop entry: clears s_cancelStop first, so only a start request made after this
        /// point can cancel the stop.
        /// </summary>
        public static void stopWorkerThread(bool cancelLastRequest)
        {
            s_cancelStop = false;
            dostopWorkerThread(cancelLastRequest);
        }

        /// <summary>
        /// Derives image and grid sizes from the resolution data and, on a later orientation
        /// switch, reloads skin, fonts, bars and every widget for the new size. A display width of
        /// 240 with a cell width of 60 gives 4 thumbnails per row, and with a frame border of 2 the
        /// full image width is 236. At startup, or on devices without portrait and landscape
        /// support, only the content area is resized.
        /// </summary>
        public virtual void initializeResolutionData(bool comeFromStartUp)
        {
            s_thumbsInRow = ResolutionSkinData.Display_Width / ResolutionSkinData.Width_CELL_LISQ;
            s_smallThumbsInRow = ResolutionSkinData.Display_Width / ResolutionSkinData.Width_CELL_RISQ;
            s_fullImageWidth = ResolutionSkinData.Display_Width - 2 * SkinManager.FRAME_BORDER_WIDTH;
            s_fullImageHeight = ResolutionSkinData.Display_Height;
            FTIControl.initFTI();
            if (PhoneConstants.SupportsPortraitAndLandscape && !comeFromStartUp)
            {
                SkinManager.inst().setSkin(s_default_skin);
                Fonts.inst().initializeFontColors();
                NavigationBar3.getInstance().freeResourcesForResolutionSwitch();
                NavigationBar3.getInstance().loadImages();
                NavigationBar3.getInstance().reloadBubbleData();
                if (s_statusBar != null)
                {
                    s_statusBar.reloadImages();
                }
                if (s_skinMenuBar != null)
                {
                    s_skinMenuBar.initializeOptionsMenuWidth();
                    s_skinMenuBar.disableMenu();
                }
                if (s_navContent != null)
                {
                    // The content area leaves room for the status bar plus 20 more; initStep2 and
                    // the else branch below use the same height.
                    s_navContent.resize(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height - ResolutionSkinData.STATUSBAR_HEIGHT - 20);
                    s_navContent.statusBarModusChange(true);
                }
                SkinManager.inst().adjustDimensions(true, true, true, true);
                // Each instance returned by smGetAllWidgetInstances switches resolution, not only
                // the active one.
                foreach (PanelController controller in PanelController.smGetAllWidgetInstances())
                {
                    controller.switchResolution();
                }
                if (m_searchddctrl != null)
                {
                    m_searchddctrl.collapseDropDown();
                }
                if (s_navContent != null)
                {
                    s_navContent.resizeComponents();
                }
            }
            else if (s_navContent != null)
            {
                s_navContent.resize(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height - ResolutionSkinData.STATUSBAR_HEIGHT - 20);
            }
        }

        /// <summary>
        /// Reads the first-time-use state from protected slot 8. A Boolean counts as done only when
        /// TRUE; an array counts as done unless it has two or more items and the first is Boolean
        /// FALSE; a missing value or any other type counts as not done.
        /// </summary>
        public static bool isFTUDone()
        {
            object ftuState = StorageManager.getProtectedObject_NE(8);
            bool done = true;
            if (ftuState != null)
            {
                if (ftuState is javaNet.lang.Boolean)
                {
                    if (!((javaNet.lang.Boolean)ftuState).booleanValue())
                    {
                        done = false;
                    }
                }
                else if (ftuState is object[])
                {
                    object[] stateArray = (object[])ftuState;
                    if (stateArray.Length > 1)
                    {
                        object first = stateArray[0];
                        if (first is javaNet.lang.Boolean && !((javaNet.lang.Boolean)first).booleanValue())
                        {
                            done = false;
                        }
                    }
                }
                else
                {
                    done = false;
                }
            }
            else
            {
                done = false;
            }
            return done;
        }

        /// <summary>
        /// Returns the index of the first character that is not an ASCII letter, digit, space or
        /// underscore, or -1 when every character passes or source is null; for ABC-1/2 it returns
        /// 3.
        /// </summary>
        private int findNotAllowedLetterPosition(string source)
        {
            int position = -1;
            if (source != null)
            {
                for (int i = 0; i < source.Length; i++)
                {
                    char letter = source[i];
                    bool allowed = (letter >= '0' && letter <= '9')
                        || (letter >= 'A' && letter <= 'Z')
                        || (letter >= 'a' && letter <= 'z')
                        || letter == ' '
                        || letter == '_';
                    if (!allowed)
                    {
                        position = i;
                        break;
                    }
                }
            }
            return position;
        }

        /// <summary>
        /// Picks a short platform name from the semicolon-joined string built in init. A first
        /// field that does not start with j2me or SymbianJ2ME is cut at the first rejected
        /// character, so ABC-1/2;... yields ABC. Otherwise field 4, the device.model property, is
        /// used unless it reads as the text null.
        /// </summary>
        private string parseExtendedPlatformString(string extended)
        {
            string result = "";
            string[] parts = Util.split(extended, ';');
            if (parts != null)
            {
                if (parts[0] != null && !parts[0].StartsWith("j2me") && !parts[0].StartsWith("SymbianJ2ME"))
                {
                    int position = findNotAllowedLetterPosition(parts[0]);
                    if (position != -1)
                    {
                        result = parts[0].Substring(0, position);
                    }
                    else
                    {
                        result = parts[0];
                    }
                }
                else if (!Util.isEqual("null", parts[4]))
                {
                    result = parts[4];
                }
            }
            return result;
        }

        /// <summary>
        /// Does the main part of startup under the instance lock: reads app and system properties
        /// into statics, prepares storage and tracking, counts starts, then picks a path. Usable
        /// cached configuration leads straight to initStep2; otherwise the splash switches to mode
        /// 2502 and either the server selection form opens or the first server call is queued.
        /// </summary>
        private void init()
        {
            lock (this)
            {
                // Gives the fonts a language, en until a country has been applied, before
                // SkinManager.inst() is first called.
                Fonts.inst().setLanguageCode(s_language == null ? "en" : s_language, false);
                SkinManager.inst();
                s_startupTime = javaNet.lang.System.currentTimeMillis();
                s_midlet_name = getRallaLinAppProperty("MIDlet-Name");
                s_midlet_version = getRallaLinAppProperty("MIDlet-Version");
                s_appAndVersion = "RallaLin." + s_midlet_version + getRallaLinAppProperty("Patch-Version");
                s_provisionID = getRallaLinAppProperty("provid");
                s_provisionDet = getRallaLinAppProperty("provdet");
                if (s_provisionDet == null)
                {
                    s_provisionDet = "3,TALNERIO";
                }
                // Joins nine system properties with ';' in a fixed order, so field 0 is
                // microedition.platform (with the splash size appended for the bare value j2me)
                // and field 4 is device.model; parseExtendedPlatformString depends on those
                // positions.
                javaNet.lang.StringBuffer platformInfo = new javaNet.lang.StringBuffer();
                string platform = javaNet.lang.System.getProperty("microedition.platform");
                platformInfo.append(platform);
                if (platform != null && platform.Equals("j2me"))
                {
                    platformInfo.append(SplashScreen.s_inst.getWidth());
                    platformInfo.append("x");
                    platformInfo.append(SplashScreen.s_inst.getHeight());
                }
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("com.nokia.mid.dateformat"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("fileconn.dir.photos"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("com.sonyericsson.java.platform"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("device.model"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("device.software.version"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("device.version"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("os.name"));
                platformInfo.append(';');
                platformInfo.append(javaNet.lang.System.getProperty("os.version"));
                s_platformStringExtended = platformInfo.ToString();
                s_platformString = parseExtendedPlatformString(s_platformStringExtended);
                // A platformString app property replaces the parsed short name.
                string platformOverride = getRallaLinAppProperty("platformString");
                if (platformOverride != null)
                {
                    s_platformString = platformOverride;
                }
                // Pads the patch version to two digits before appending it: 5 becomes 05 and a
                // missing value 00, so MIDlet version 3.0.1 with patch 5 becomes 3.0.105.
                string patchVersion = getRallaLinAppProperty("Patch-Version");
                if (patchVersion != null)
                {
                    while (patchVersion.Length < 2)
                    {
                        patchVersion = "0" + patchVersion;
                    }
                }
                else
                {
                    patchVersion = "00";
                }
                s_midlet_version += patchVersion;
                s_carrier = getRallaLinAppProperty("carrier");
                s_installSource = getRallaLinAppProperty("installSrc");
                string hibernationTime = getRallaLinAppProperty("hiberTime");
                if (hibernationTime != null && hibernationTime.Length > 0)
                {
                    // A non-empty hiberTime property sets the UI timer's hibernation time.
                    int hibernation = javaNet.lang.Integer.parseInt(hibernationTime);
                    UITimerThread.setHibernationTime(hibernation);
                }
                s_jadPhotoFolders = WMUtils.GetPictureFolders();
                // Host resolution order: the defaultHost property when YHttp's host check accepts
                // it, then the host saved in protected slot 12, and only when both are missing the
                // hostSelectionList property, which checkAndChooseHost turns into a selection
                // form.
                string defaultHost = getRallaLinAppProperty("defaultHost");
                if (defaultHost != null && YHttp.isYahooHost(defaultHost))
                {
                    s_jadDefaultHost = defaultHost.Trim();
                }
                if (s_jadDefaultHost == null)
                {
                    s_jadDefaultHost = (string)StorageManager.getProtectedObject_NE(12);
                    if (s_jadDefaultHost == null)
                    {
                        s_jadServerList = getRallaLinAppProperty("hostSelectionList");
                    }
                }
                string udpInterval = getRallaLinAppProperty("udpInterval");
                if (udpInterval != null)
                {
                    s_udp_interval = javaNet.lang.Integer.parseInt(udpInterval);
                }
                s_deploymentId = getRallaLinAppProperty("deployid");
                s_brand = getRallaLinAppProperty("cobrand");
                // The app counts as co-branded when cobrand holds anything besides whitespace.
                s_isCoBranded = s_brand != null && s_brand.Trim().Length > 0;
                com.yahoo.go.app.qa.QaIdleListener.getInstance(true);
                resetTemporaryApplicationSettings();
                // When the splash asked for a purge, storage is reset before any stored setting
                // below is read; a failing reset is ignored.
                if (SplashScreen.s_purgeRMS)
                {
                    try
                    {
                        StorageManager.reset(false, false, false);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                YHttp.loadTotalDataCounter();
                // m_num_start keeps the count from previous starts, while storage gets that count
                // plus one for this start.
                javaNet.lang.Integer startCount = (javaNet.lang.Integer)StorageManager.getDataObject_NE(s_ext_startRMSKey);
                if (startCount != null)
                {
                    m_num_start = startCount.intValue();
                }
                StorageManager.storeDataObject_NE(s_ext_startRMSKey, new javaNet.lang.Integer(m_num_start + 1), 0);
                DataTracking.startup();
                // The fast path needs initial-data item 19 to differ from 1, FIRST_ICON_CALL_DONE
                // stored as TRUE, and resolution data available; an exception in initStep2 drops
                // the initial values and switches the splash to mode 11.
                string initialCallFlag = AppCfgMgr.getInitialDataValue(19);
                javaNet.lang.Boolean firstIconCall = (javaNet.lang.Boolean)StorageManager.getDataObject_NE(FIRST_ICON_CALL_DONE);
                bool firstIconCallDone = firstIconCall != null && firstIconCall.booleanValue();
                if ((initialCallFlag == null || !initialCallFlag.Equals("1")) && firstIconCallDone && ResolutionSkinData.dataIsAvailable())
                {
                    try
                    {
                        initStep2(!s_rallalin.checkForDataInJarFile());
                    }
                    catch (System.Exception)
                    {
                        AppCfgMgr.deleteInitialValues();
                        SplashScreen.inst().startMode(11);
                    }
                }
                else
                {
                    // Slow path: cached initial values are dropped when resolution data or the
                    // first-icon flag is missing, before the host choice or the first server call.
                    SplashScreen.inst().setMode(2502);
                    if (!ResolutionSkinData.dataIsAvailable() || !firstIconCallDone)
                    {
                        AppCfgMgr.deleteInitialValues();
                    }
                    if (!checkAndChooseHost())
                    {
                        startFirstServerCall();
                    }
                }
            }
        }

        /// <summary>
        /// Queues the initial-data request that starts the slow startup chain. Raising
        /// m_reCreateManager makes checkCreateAppCfgMgr build a new manager with the current
        /// display and locale. Without a default host the initial values are dropped and the splash
        /// goes to mode 7 instead. The ticket clears flag bit 1024, uses job 0 with one TRUE
        /// parameter, and its result arrives in ticketReturned under TICKET_GET_INITIAL_DATA.
        /// </summary>
        private void startFirstServerCall()
        {
            if (appCfgMgr != null)
            {
                appCfgMgr.m_reCreateManager = true;
            }
            if (s_jadDefaultHost == null)
            {
                AppCfgMgr.deleteInitialValues();
                SplashScreen.inst().startMode(7);
                return;
            }
            initWorkerAndUDP();
            Ticket ticket = Ticket.getTicket(TICKET_GET_INITIAL_DATA, 0, (ITicketListener)this);
            ticket.flags &= ~1024;
            ticket.jobID = 0;
            ticket.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
            ticket.manager = checkCreateAppCfgMgr();
            WorkerThread.queueBackgroundJob(ticket);
        }

        /// <summary>
        /// Returns true when it opened the server selection form, so the caller does not start the
        /// first server call; that happens only when no default host is set and hostSelectionList
        /// is non-empty.
        /// </summary>
        private bool checkAndChooseHost()
        {
            bool choosing = false;
            if (s_jadDefaultHost == null || s_jadDefaultHost.Length == 0)
            {
                if (s_jadServerList != null && s_jadServerList.Length > 0)
                {
                    choosing = true;
                    actionOpenChooseServer();
                }
            }
            return choosing;
        }

        /// <summary>
        /// Shows a plain LCDUI form listing servers from hostSelectionList, written as name,host
        /// pairs separated by ';': Alpha,h1;Beta,h2 gives rows (Alpha,h1) and (Beta,h2) and the
        /// choices Alpha and Beta. Splash display calls stay blocked while the form is up;
        /// serverSelectionCommand lifts the block on Done.
        /// </summary>
        private void actionOpenChooseServer()
        {
            SplashScreen.inst().blockDisplayCall(true);
            javax.microedition.lcdui.StringItem info = new javax.microedition.lcdui.StringItem("", "This is for internal use only. Please select a server out of the list.", 2);
            m_serverChoices = new javax.microedition.lcdui.ChoiceGroup("Choose Server first: ", 1);
            string[] servers = Util.split(s_jadServerList, ';');
            string[][] serverData = new string[servers.Length][];
            for (int i = 0; i < servers.Length; i++)
            {
                serverData[i] = new string[2];
            }
            for (int i = 0; i < servers.Length; i++)
            {
                // An entry without exactly one comma is not listed, and its row keeps two null
                // strings.
                string[] entry = Util.split(servers[i], ',');
                if (entry.Length == 2)
                {
                    serverData[i][0] = entry[0];
                    serverData[i][1] = entry[1];
                    m_serverChoices.append(entry[0], null);
                }
            }
            m_serverChoiceData = serverData;
            javax.microedition.lcdui.Item[] items = new javax.microedition.lcdui.Item[3];
            items[0] = info;
            items[1] = new javax.microedition.lcdui.Spacer(10, 5);
            items[2] = m_serverChoices;
            m_serverChoiceForm = new javax.microedition.lcdui.Form("Server selection", items);
            m_serverChoiceForm.setCommandListener(this);
            m_serverChoiceForm.addCommand(new javax.microedition.lcdui.Command("Done", 5, 0));
            m_serverChoiceForm.addCommand(new javax.microedition.lcdui.Command("Exit", 2, 0));
            // The form becomes current under SplashScreen's s_displaySync lock.
            lock (SplashScreen.inst().s_displaySync)
            {
                s_display.setCurrent(m_serverChoiceForm);
            }
        }

        /// <summary>
        /// Handles commands from the server selection form and returns false for any other
        /// displayable so commandAction goes on. Done, created with type 5, with a selected row
        /// that has a host overwrites the YHttp host and starts the first server call; Exit, or
        /// Done without a usable row, leaves the application. The form and its data are released in
        /// both cases.
        /// </summary>
        private bool serverSelectionCommand(javax.microedition.lcdui.Command command, javax.microedition.lcdui.Displayable displayable)
        {
            if (displayable != null && object.ReferenceEquals(m_serverChoiceForm, displayable))
            {
                bool leave = true;
                if (command.getCommandType() == 5)
                {
                    if (m_serverChoices != null && m_serverChoiceData != null)
                    {
                        int selected = m_serverChoices.getSelectedIndex();
                        if (selected < m_serverChoiceData.Length && m_serverChoiceData[selected] != null && m_serverChoiceData[selected][1] != null)
                        {
                            leave = false;
                            YHttp.overwriteHost(m_serverChoiceData[selected][1]);
                            startFirstServerCall();
                        }
                    }
                    SplashScreen.inst().blockDisplayCall(false);
                }
                if (leave)
                {
                    leaveApplication();
                }
                m_serverChoiceData = null;
                m_serverChoices = null;
                m_serverChoiceForm = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Caches the PIM decision on first call: any nonzero result of checkForPIM, including the
        /// dialog results 2 and 3, is stored as 1 (allowed), zero as 2.
        /// </summary>
        public virtual bool isPimAccessAllowed()
        {
            if (s_pimAccessAllowed == 0)
            {
                bool allowed = checkForPIM() != 0;
                s_pimAccessAllowed = allowed ? 1 : 2;
            }
            return s_pimAccessAllowed == 1;
        }

        /// <summary>
        /// Same one-time caching as isPimAccessAllowed, based on checkForFileAccess.
        /// </summary>
        public virtual bool isFileAccessAllowed()
        {
            if (s_fileAccessAllowed == 0)
            {
                bool allowed = checkForFileAccess() != 0;
                s_fileAccessAllowed = allowed ? 1 : 2;
            }
            return s_fileAccessAllowed == 1;
        }

        /// <summary>
        /// Marks the start as coming from startup and pushes state 144 of the panel ID that
        /// initStep2 also uses for first start (state 112) and sign-in (state 220), then makes sure
        /// workers and UDP run.
        /// </summary>
        public virtual void doReconfigure()
        {
            YahooPanel.s_comeFromeStartUp = true;
            object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 144, 0);
            PanelController.smPushState(usi, -1);
            initWorkerAndUDP();
        }

        /// <summary>
        /// Builds the main UI and chooses the first screen. It creates the status bar, content area
        /// and menu bar, fits them to the resolution data, loads persisted settings into fields and
        /// creates the widget manager, then pushes a first-start, reconfigure or sign-in state or
        /// calls startApplication. Finally the skin gets the content area, the splash closes and a
        /// pending login requirement is handled. Its callers catch exceptions and fall back to
        /// splash mode 11.
        /// </summary>
        private void initStep2(bool checkForIcons)
        {
            SkinManager skinManager = SkinManager.inst();
            skinManager.setSkin(s_default_skin);
            initializeCommands();
            // Devices that hide the status bar get StatusBarWM; all others get StatusBarJ2ME.
            if (!PhoneConstants.HideStatusBar)
            {
                s_statusBar = new StatusBarJ2ME();
            }
            else
            {
                s_statusBar = new StatusBarWM();
            }
            s_navContent = new NavContentArea();
            s_skinMenuBar = new SkinMenuBar();
            s_navContent.setContent(null, false);
            if (ResolutionSkinData.dataIsAvailable())
            {
                initializeResolutionData(true);
                // In landscape with carousel alignment 1, the status bar switches to style 1 with
                // skin color 8 and the content area is resized to leave room for it.
                if (ResolutionSkinData.Display_Landscape && PhoneConstants.CarouselAlignmentLandscape == 1)
                {
                    if (s_statusBar != null)
                    {
                        s_statusBar.initialiseFontColor(Fonts.getSkinColor(8));
                        s_statusBar.setStyle(1);
                        s_statusBar.reloadImages();
                    }
                    s_navContent.resize(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height - ResolutionSkinData.STATUSBAR_HEIGHT - 20);
                    s_navContent.statusBarModusChange(true);
                }
                SkinManager.inst().adjustDimensions(true, true, true, true);
            }
            skinManager.setFullScreen(true);
            initLineEdit();
            // Each setting keeps its field default when nothing is stored; only slots 39 and 41
            // are type-checked, and a value of another type there is skipped instead of cast.
            object setting = StorageManager.getProtectedObject_NE(20);
            if (setting != null)
            {
                m_mailServiceStopped = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            else
            {
                m_mailServiceStopped = PhoneConstants.MAIL_STOPPED_INITIALLY;
            }
            setting = StorageManager.getProtectedObject_NE(21);
            if (setting != null)
            {
                m_mailAlertStopped = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            setting = StorageManager.getProtectedObject_NE(22);
            if (setting != null)
            {
                m_pushEmailEnabled = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            setting = StorageManager.getProtectedObject_NE(38);
            if (setting != null)
            {
                m_askForConfirmationInMail = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            // A stored last-update time later than now is replaced by now, and a missing one is
            // initialized to now.
            setting = StorageManager.getDataObject_NE(RMS_KEY_LASTUPDATE);
            if (setting != null)
            {
                m_lastUpdate = ((javaNet.lang.Long)setting).longValue();
                long now = javaNet.lang.System.currentTimeMillis();
                if (now < m_lastUpdate)
                {
                    setLastUpdate(javaNet.lang.System.currentTimeMillis());
                }
            }
            else
            {
                setLastUpdate(javaNet.lang.System.currentTimeMillis());
            }
            setting = StorageManager.getProtectedObject_NE(32);
            if (setting != null)
            {
                m_unitsCelsiusKilometer = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            setting = StorageManager.getProtectedObject_NE(39);
            if (setting != null && setting is javaNet.lang.Boolean)
            {
                m_useGPSForAllWidgets = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            setting = StorageManager.getProtectedObject_NE(41);
            if (setting != null && setting is javaNet.lang.Integer)
            {
                s_localPanelUserSettings = ((javaNet.lang.Integer)setting).intValue();
            }
            else
            {
                s_localPanelUserSettings = -1;
            }
            setting = StorageManager.getProtectedObject_NE(31);
            if (setting != null)
            {
                m_nightTimeOptimization = ((javaNet.lang.Boolean)setting).booleanValue();
            }
            setting = StorageManager.getProtectedObject_NE(30);
            if (setting != null)
            {
                m_onlineConnectionPeriod = ((javaNet.lang.Integer)setting).intValue();
            }
            bool applicationStarted = false;
            WidgetManager.createInstance();
            // First-state choice: with no country or first-time use unfinished, state 112 is
            // pushed with flags 257. Otherwise a required config request or widget-list sync leads
            // to doReconfigure, a pending or needed sign-in pushes state 220, and only when none
            // applies does startApplication run. Every branch starts the workers.
            if (s_rallalin_intl == null || !isFTUDone())
            {
                s_startedFirstTime = true;
                YahooPanel.s_comeFromeStartUp = true;
                object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 112, 0);
                PanelController.smPushState(usi, -1, (object)null, 257);
                initWorkerAndUDP();
            }
            else
            {
                s_startedFirstTime = false;
                // appCfgMgr is dropped so checkCreateAppCfgMgr builds a fresh one with the
                // restored locale.
                appCfgMgr = null;
                checkCreateAppCfgMgr();
                bool needToSignIn = YahooManager.needToSignIn();
                string countryCode = (string)StorageManager.getProtectedObject_NE(9);
                if (countryCode != null)
                {
                    // The stored code is intl=language[=country], so index 1 is the language.
                    Fonts.inst().setLanguageCode(Util.split(countryCode, '=')[1], false);
                }
                if (appCfgMgr.isConfigRequestRequired())
                {
                    doReconfigure();
                }
                else if (YahooManager.signInWasInProgress() || needToSignIn)
                {
                    YahooPanel.s_comeFromeStartUp = true;
                    // s_isFTU is true when no sign-in is needed (the sign-in was only in progress)
                    // or when no user ID is known yet.
                    YahooPanel.s_isFTU = !needToSignIn || YahooManager.getYID() == null;
                    object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 220, 0);
                    PanelController.smPushState(usi, -1);
                    initWorkerAndUDP();
                }
                else if (WidgetManager.isWidgetListSyncRequired())
                {
                    doReconfigure();
                }
                else
                {
                    startApplication(false);
                    applicationStarted = true;
                    initWorkerAndUDP();
                }
            }
            try
            {
                if (!applicationStarted)
                {
                    skinManager.setStatus(s_statusBar);
                    skinManager.setCommandBar(s_skinMenuBar);
                }
                skinManager.setContent(s_navContent);
                skinManager.setKeyListener(s_navContent);
                skinManager.setFullScreen(true);
                SkinManager.inst().invalidateCommands();
                SkinManager.inst().redrawScreen();
            }
            catch (System.Exception)
            {
            }
            // The splash closes once the skin has its content; cleanupAndInitialize then shows the
            // login-required dialog if one was pending at the last shutdown.
            SplashScreen.quit();
            m_initializePIMSync = true;
            cleanupAndInitialize();
        }

        /// <summary>
        /// Sets up the line-edit key tables for the device's input style: 16 labels for BB portrait
        /// input (slots 14 and 15 set separately, slot 15 empty under BBPortrait7130), 12
        /// otherwise, plus 26 or 14 scroll-wheel values and 4 ASCII digits when those inputs are
        /// enabled. Exceptions are swallowed and leave whatever setup already happened.
        /// </summary>
        public static void initLineEdit()
        {
            int inputModeKey = PhoneConstants.Inputmode_Key;
            try
            {
                string[] keyLabels;
                if (PhoneConstants.BBPortraitInput)
                {
                    string symbolKey, extraKey;
                    if (PhoneConstants.BBPortrait7130)
                    {
                        symbolKey = Str.t[1];
                        extraKey = "";
                    }
                    else
                    {
                        symbolKey = Str.t[1];
                        extraKey = Str.t[1];
                    }
                    keyLabels = createKeyLabels(16);
                    keyLabels[14] = symbolKey;
                    keyLabels[15] = extraKey;
                    LineEditControl.setupInputFields(keyLabels, SkinMenuBar.KEY_DEL, inputModeKey);
                }
                else
                {
                    keyLabels = createKeyLabels(12);
                    LineEditControl.setupInputFields(keyLabels, SkinMenuBar.KEY_DEL, inputModeKey);
                }
                if (PhoneConstants.EnableScrollWheelInput)
                {
                    if (PhoneConstants.DeviceHasAsciiKeyboard)
                    {
                        LineEditControl.setupScrollValues(createKeyLabels(26));
                    }
                    else
                    {
                        LineEditControl.setupScrollValues(createKeyLabels(14));
                    }
                }
                if (PhoneConstants.BBLandscapeInput)
                {
                    LineEditControl.setupAsciiDigits(createKeyLabels(4));
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns an array of count entries, each set to the same Str.t entry.
        /// </summary>
        private static string[] createKeyLabels(int count)
        {
            string[] labels = new string[count];
            for (int i = 0; i < count; i++)
            {
                labels[i] = Str.t[1];
            }
            return labels;
        }

        /// <summary>
        /// Makes sure the network layer and worker threads run. s_cancelStop is raised first, so a
        /// stop waiting in or running through dostopWorkerThread is cancelled or undone. UDP starts
        /// only for a logged-in, provisioned user with push email enabled, and its errors are
        /// ignored. Workers start on a separate WT starter thread that rechecks s_workerInitialized
        /// under the monitor, so overlapping calls initialize once.
        /// </summary>
        public static void initWorkerAndUDP()
        {
            s_cancelStop = true;
            YHttp.initialize();
            if (YHttp.isLoggedIn() && YHttp.s_provisioned && s_rallalin.isPushEmailEnabled())
            {
                try
                {
                    YUDP.startUDP();
                }
                catch (System.Exception)
                {
                }
            }
            if (!s_workerInitialized)
            {
                SupportClass.ThreadClass starter = new SupportClass.ThreadClass(new System.Threading.ThreadStart(new WorkerStarter().run), "WT starter");
                logThreadActivity(starter, true);
                starter.Start();
            }
        }

        /// <summary>
        /// Passes initial-data items 15 to 18 and 20 to 24 to StorageManager as integers, in the
        /// order setInitValues takes them, with items 21 to 24 turned into flags that are true only
        /// for 1. Every caller runs it inside an exception handler.
        /// </summary>
        private static void setStorageInitValues()
        {
            StorageManager.setInitValues(
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(16)),
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(15)),
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(18)),
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(17)),
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(20)),
                m_bRMS_sendDTUsageInfo,
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(21)) == 1,
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(22)) == 1,
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(23)) == 1,
                javaNet.lang.Integer.parseInt(AppCfgMgr.getInitialDataValue(24)) == 1);
        }

        public virtual AppCfgMgr checkCreateAppCfgMgr()
        {
            return checkCreateAppCfgMgr(false);
        }

        /// <summary>
        /// Reads an app property through s_rallalin, trims it, cuts everything from the first ';;',
        /// and returns null for a missing or empty result. The cut comes after trimming, so 'abc ;;
        /// note' gives 'abc ' with its trailing space, and ';;x' gives null.
        /// </summary>
        public static string getRallaLinAppProperty(string key)
        {
            string value = s_rallalin.getAppProperty(key);
            if (value != null)
            {
                value = value.Trim();
                int commentStart = value.IndexOf(";;");
                if (commentStart > -1)
                {
                    value = value.Substring(0, commentStart);
                }
            }
            if (value == null || value.Length <= 0)
            {
                return null;
            }
            return value;
        }

        public virtual AppCfgMgr checkCreateAppCfgMgr(bool newInstance)
        {
            // A new manager is built when asked for, when none exists, or when m_reCreateManager
            // was raised by startFirstServerCall or processInitialization.
            if (newInstance || appCfgMgr == null || appCfgMgr.m_reCreateManager)
            {
                if (appCfgMgr != null)
                {
                    // The old manager is removed from the MIDlet event listeners before it is
                    // replaced.
                    deregisterMidletEventListener(appCfgMgr);
                }
                // The manager captures the current display size and locale fields, so it must be
                // recreated after setCountry or a resolution change for those to take effect. The
                // size is the full-screen splash's: the resolution data is what it asks for.
                appCfgMgr = new AppCfgMgr(SplashScreen.s_screenWidth, SplashScreen.s_screenHeight, s_language, s_language_country, s_rallalin_intl, s_brand, s_deploymentId, s_carrier, s_installSource, s_jadUniqueID);
                appCfgMgr.m_reCreateManager = false;
            }
            return appCfgMgr;
        }

        /// <summary>
        /// Returns the widget to open at start: the saved widget ID, or, when slot 0 holds the luw
        /// marker, the last-used widget from slot 3.
        /// </summary>
        public static string getStartPanelID()
        {
            object[] info = getSavedStartPanelInformation();
            if (info != null)
            {
                string widgetID = (string)info[0];
                if (Util.isEqual(widgetID, STARTPANEL_LAST_USED_WIDGET))
                {
                    widgetID = (string)info[3];
                }
                return widgetID;
            }
            return null;
        }

        /// <summary>
        /// Decides whether shutdown records the active widget as last used. It returns false only
        /// when slot 0 holds an Integer other than the luw marker; for the strings the loader and
        /// the save methods put there it returns true.
        /// </summary>
        public static bool showLastPanelAtStartup()
        {
            object[] info = getSavedStartPanelInformation();
            if (info != null && info[0] is javaNet.lang.Integer && !Util.isEqual(info[0], STARTPANEL_LAST_USED_WIDGET))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the last-used widget in slot 3 of the cached record and persists the whole
        /// record; CleanUpForClosing calls it at shutdown.
        /// </summary>
        public static void overwriteStartPanelID(string widgetID)
        {
            object[] info = getSavedStartPanelInformation();
            if (info != null)
            {
                info[3] = widgetID;
                saveStartPanelInformation(info);
            }
        }

        /// <summary>
        /// Caches and persists a four-slot start-panel record as one comma-separated string, with
        /// null slots written empty and slot 2 as 1 or 0: [luw, Name, TRUE, rallalin-mail] is
        /// stored as luw,Name,1,rallalin-mail. Arrays of any other length are ignored.
        /// </summary>
        public static void saveStartPanelInformation(object[] data)
        {
            if (data != null && data.Length == 4)
            {
                m_startPanelSettings = data;
                javaNet.lang.StringBuffer buffer = new javaNet.lang.StringBuffer(16);
                buffer.append(data[0]).append(',');
                if (data[1] != null)
                {
                    buffer.append(data[1]);
                }
                buffer.append(',').append(javaNet.lang.Boolean.TRUE.Equals(data[2]) ? "1" : "0").append(',');
                if (data[3] != null)
                {
                    buffer.append(data[3]);
                }
                StorageManager.storeProtectedObject_NE(46, buffer.ToString());
            }
        }

        /// <summary>
        /// True only when slot 2 is the Boolean.TRUE instance itself, which is what the loader and
        /// getStartPanelObjectFromSettingsPos put there for a user choice.
        /// </summary>
        public static bool isStartPanelChangedByUser()
        {
            object[] info = getSavedStartPanelInformation();
            return info != null && object.ReferenceEquals(javaNet.lang.Boolean.TRUE, info[2]);
        }

        /// <summary>
        /// Loads the start-panel record once and caches it. A stored string with at least four
        /// comma fields becomes [field0, field1, TRUE when field2 is 1 else FALSE, field3 or
        /// rallalin-carousel when empty]; anything else gives [luw, the last-used label, FALSE,
        /// rallalin-carousel]. The cached array itself is returned, so callers that change it, such
        /// as overwriteStartPanelID, change the cache.
        /// </summary>
        public static object[] getSavedStartPanelInformation()
        {
            if (m_startPanelSettings == null)
            {
                string stored = (string)StorageManager.getProtectedObject_NE(46);
                string[] parts = Util.split(stored, ',');
                if (parts != null && parts.Length > 3)
                {
                    m_startPanelSettings = new object[4];
                    m_startPanelSettings[0] = parts[0];
                    m_startPanelSettings[1] = parts[1];
                    if ("1".Equals(parts[2]))
                    {
                        m_startPanelSettings[2] = javaNet.lang.Boolean.TRUE;
                    }
                    else
                    {
                        m_startPanelSettings[2] = javaNet.lang.Boolean.FALSE;
                    }
                    if (!Util.isEmpty(parts[3]))
                    {
                        m_startPanelSettings[3] = parts[3];
                    }
                    else
                    {
                        m_startPanelSettings[3] = "rallalin-carousel";
                    }
                }
                else
                {
                    m_startPanelSettings = new object[4];
                    m_startPanelSettings[0] = STARTPANEL_LAST_USED_WIDGET;
                    m_startPanelSettings[1] = Str.t[1275];
                    m_startPanelSettings[2] = javaNet.lang.Boolean.FALSE;
                    m_startPanelSettings[3] = "rallalin-carousel";
                }
            }
            return m_startPanelSettings;
        }

        /// <summary>
        /// Builds a user-chosen start-panel record (slot 2 TRUE) for a widget ID. The luw marker
        /// gets the last-used label and rallalin-carousel as last-used widget; any other ID takes
        /// its display name from its widget descriptor, and slot 3 stays null.
        /// </summary>
        public static object[] getStartPanelObjectFromSettingsPos(string widgetID)
        {
            object[] info = new object[4];
            info[0] = widgetID;
            info[2] = javaNet.lang.Boolean.TRUE;
            if (object.ReferenceEquals(widgetID, STARTPANEL_LAST_USED_WIDGET))
            {
                info[1] = Str.t[1275];
                info[3] = "rallalin-carousel";
            }
            else
            {
                WidgetDescriptor descriptor = WidgetManager.getInstance().getWidgetDescriptor(widgetID);
                if (descriptor != null)
                {
                    info[1] = descriptor.dispName;
                }
            }
            return info;
        }

        /// <summary>
        /// Maps a numeric configuration ID to a default start-panel record with slot 2 FALSE and
        /// slot 3 null. configID &amp; 65280 picks the widget, and for 1536 the low byte picks one
        /// of four more: 1538 gives 1536 and sub ID 2. Unknown values keep the luw marker, and 512
        /// keeps it too when MAIL_ON_STOP_HIDE is set and the mail service is stopped.
        /// </summary>
        public static object[] getStartPanelSettingsByConfigID(int configID)
        {
            string widgetID = STARTPANEL_LAST_USED_WIDGET;
            string name = Str.t[1275];
            switch (configID & 65280)
            {
                case 256:
                    widgetID = "rallalin-frontpage";
                    name = Str.t[1216];
                    break;
                case 512:
                    if (!PhoneConstants.MAIL_ON_STOP_HIDE || !s_rallalin.isMailServiceStopped())
                    {
                        widgetID = "rallalin-mail";
                        name = WidgetManager.getInstance().getWidgetDescriptor("rallalin-mail").dispName;
                    }
                    break;
                case 768:
                    widgetID = "rallalin-flickr";
                    name = WidgetManager.getInstance().getWidgetDescriptor("rallalin-flickr").dispName;
                    break;
                case 1024:
                    widgetID = "rallalin-weather";
                    name = WidgetManager.getInstance().getWidgetDescriptor("rallalin-weather").dispName;
                    break;
                case 1280:
                    widgetID = "rallalin-local";
                    name = WidgetManager.getInstance().getWidgetDescriptor("rallalin-local").dispName;
                    break;
                case 1536:
                    int subID = configID & 255;
                    WidgetDescriptor descriptor = null;
                    WidgetManager widgetManager = WidgetManager.getInstance();
                    if (subID == 1)
                    {
                        descriptor = widgetManager.getWidgetDescriptor("rallalin-entertainment");
                    }
                    if (subID == 2)
                    {
                        descriptor = widgetManager.getWidgetDescriptor("rallalin-finance");
                    }
                    if (subID == 3)
                    {
                        descriptor = widgetManager.getWidgetDescriptor("rallalin-news");
                    }
                    if (subID == 4)
                    {
                        descriptor = widgetManager.getWidgetDescriptor("rallalin-sports");
                    }
                    name = descriptor.dispName;
                    widgetID = descriptor.widgetID;
                    break;
            }
            object[] settings = new object[4];
            settings[0] = widgetID;
            settings[1] = name;
            settings[2] = javaNet.lang.Boolean.FALSE;
            return settings;
        }

        /// <summary>
        /// Registers widgets and opens the start widget, returning at once when more than one
        /// widget is already registered. The active navigation item comes from the media
        /// startup-menu system property, else from the saved or configured start panel, else from
        /// the front page. Then contact sync is attached to the idle event, the status bar clock
        /// starts and cell ID tracking begins.
        /// </summary>
        public virtual void startApplication(bool resizePanels)
        {
            lock (this)
            {
                WidgetManager widgetManager = WidgetManager.getInstance();
                if (widgetManager.getNumberOfRegisteredWidgets() > 1)
                {
                    return;
                }
                registerPanels();
                int position = -1;
                string startupMenu = javaNet.lang.System.getProperty("Nokia-Menu-Startup");
                if (startupMenu != null && startupMenu.Equals("media"))
                {
                    position = widgetManager.findWidgetPosition("rallalin-flickr");
                }
                // When the startup-menu branch found a position, startWidgetID stays
                // rallalin-carousel, so initializeState takes its carousel branch while the
                // navigation bar points at that widget.
                string startWidgetID = "rallalin-carousel";
                if (position == -1)
                {
                    // A start panel the user did not choose is first set by the configuration
                    // manager, then read back.
                    if (!isStartPanelChangedByUser())
                    {
                        checkCreateAppCfgMgr().setStartPanel();
                    }
                    startWidgetID = getStartPanelID();
                    position = widgetManager.findWidgetPosition(startWidgetID);
                }
                if (position > -1)
                {
                    NavigationBar3.setActiveItem(position);
                }
                else
                {
                    position = widgetManager.findWidgetPosition("rallalin-frontpage");
                    if (position > -1)
                    {
                        NavigationBar3.setActiveItem(position);
                    }
                }
                initializeState(startWidgetID);
                UITimerThread.addIdleListener(new com.yahoo.go.pim.ContactSync(new YHttp(), null), UITimerThread.EV_IDLE);
                startStatusBarClock();
                LocalManager.initCellIDTracking(null);
            }
        }

        /// <summary>
        /// Sets up the panel state stack for the start widget and marks the app fully started. The
        /// two special panel IDs clear every state. Any other subscribed widget restores its
        /// persisted state or gets a fresh state 0; an unsubscribed one resets the saved start
        /// panel to the luw marker and clears every state. Afterwards an available update shows its
        /// dialog.
        /// </summary>
        private void initializeState(string widgetID)
        {
            WidgetManager widgetManager = WidgetManager.getInstance();
            if (Util.isEqual(widgetID, "rallalin-carousel") || Util.isEqual(widgetID, "rallalin-yahoo"))
            {
                PanelController.smFreeAllStates();
            }
            else
            {
                PanelController.smFreeAllStates(0);
                SkinManager.inst().setCommandBar(s_skinMenuBar);
                SkinManager.inst().setStatus(getStatusBar());
                if (widgetManager.isWidgetSubscribed(widgetID))
                {
                    if (!widgetManager.restorePersistentState(widgetID))
                    {
                        object[] usi = PanelController.smCreateUSI(widgetID, 0, 0);
                        PanelController.smPushState(usi, -1);
                    }
                }
                else
                {
                    saveStartPanelInformation(getStartPanelObjectFromSettingsPos(STARTPANEL_LAST_USED_WIDGET));
                    PanelController.smFreeAllStates();
                }
            }
            s_navContent.updateContent();
            s_navContent.switchToPanelMode(true, true);
            m_panelRegistered = true;
            s_fullyStarted = true;
            if (s_rallalin.appCfgMgr.isUpdateAvailable(false))
            {
                s_rallalin.appCfgMgr.doUpdateDialog();
            }
        }

        /// <summary>
        /// Registers all widgets and broadcasts RALLALIN_INITIALIZED to the event listeners. The
        /// finally block tells the navigation bar about the panel change even when registration
        /// throws; widget managers get notice 0 only on a first start.
        /// </summary>
        public virtual void registerPanels()
        {
            lock (this)
            {
                try
                {
                    WidgetManager.getInstance().registerWidgets(true);
                }
                finally
                {
                    NavigationBar3.getInstance().notifyPanelChange();
                }
                if (s_startedFirstTime)
                {
                    WidgetManager.getInstance().iniNotifyManagers(0);
                }
                notifyPanels(Ticket.getTicket(0, Ticket.RALLALIN_INITIALIZED));
                FlickrManager.dummyStaticFunction();
            }
        }

        /// <summary>
        /// Delivers a ticket to each registered listener in list order with error code 0; an
        /// exception from one listener is swallowed so the rest still receive it.
        /// </summary>
        protected internal static void notifyPanels(Ticket ticket)
        {
            for (int i = 0; i < m_vecPanelEventListener.size(); i++)
            {
                ITicketListener listener = (ITicketListener)m_vecPanelEventListener.elementAt(i);
                try
                {
                    if (listener != null)
                    {
                        listener.ticketReturned(ticket, 0, null);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Compares the installed version and install ID with storage, resets storage when they
        /// changed, and initializes it. On a record store failure it switches the splash to error
        /// mode 8 or 9 and returns false; otherwise it runs staticStartUp and returns true.
        /// </summary>
        public virtual bool verifyVersion(bool forceCreateRMS)
        {
            int errorMode = -1;
            bool resetStartPanel = false;
            bool failed = false;
            try
            {
                try
                {
                    bool versionChanged = false;
                    bool installChanged = false;
                    StorageManager.setBlockProtectedStorage(false);
                    // currentVersion is MIDlet-Version.Patch-Version; the same string is stored in
                    // slot 17 after the checks, so the next start compares against it.
                    string currentVersion = getRallaLinAppProperty("MIDlet-Version") + "." + getRallaLinAppProperty("Patch-Version");
                    string storedVersion = (string)StorageManager.getProtectedObject_NE(17);
                    string storedUniqueID = (string)StorageManager.getProtectedObject_NE(19);
                    if (storedVersion != null && !storedVersion.Equals(currentVersion))
                    {
                        versionChanged = true;
                    }
                    // A different install ID counts as both a new install and a version change.
                    // With the same ID, the first three dot-separated numbers of the stored
                    // version are packed 1000 per step: 3.0.12 gives ((3*1000)+0)*1000+12 =
                    // 3000012. Below 3000000 counts as a new install; below 3000012 only the
                    // start-panel record in slot 46 is dropped.
                    if (storedUniqueID != null && !storedUniqueID.Equals(s_jadUniqueID))
                    {
                        installChanged = versionChanged = true;
                    }
                    else if (storedVersion != null)
                    {
                        long versionNumber = 0L;
                        int start = 0;
                        for (int part = 0; part < 3; part++)
                        {
                            versionNumber *= 1000L;
                            int dot = storedVersion.IndexOf('.', start);
                            try
                            {
                                string digits = -1 != dot ? storedVersion.Substring(start, dot - start) : storedVersion.Substring(start);
                                versionNumber += javaNet.lang.Integer.parseInt(digits);
                                start = -1 != dot ? dot + 1 : storedVersion.Length;
                            }
                            catch (System.FormatException)
                            {
                            }
                        }
                        if (versionNumber < 3000000L)
                        {
                            installChanged = versionChanged = true;
                        }
                        else if (versionNumber < 3000012L)
                        {
                            resetStartPanel = true;
                        }
                    }
                    // Storage is only reset and initialized when phone parameters are set or
                    // forceCreateRMS asks for it; a version-only change also drops protected slot
                    // 1 and the initial values. A new install without phone parameters blocks
                    // protected storage instead.
                    if (s_rallalin.checkCreateAppCfgMgr().phoneParamsInitalized() || forceCreateRMS)
                    {
                        AppCfgMgr.loadInitialResolutionDataOutOfRMS(false);
                        setStorageInitValues();
                        if (versionChanged || installChanged)
                        {
                            StorageManager.reset(installChanged, versionChanged, false);
                            if (versionChanged && !installChanged)
                            {
                                StorageManager.deleteProtectedObject_NE(1);
                                AppCfgMgr.deleteInitialValues();
                            }
                        }
                        StorageManager.init();
                        if (resetStartPanel)
                        {
                            StorageManager.deleteProtectedObject_NE(46);
                        }
                        PhoneConstants.dataIsAvailable();
                        if (isFTUDone())
                        {
                            Fonts.inst().enableRallaLinFonts();
                        }
                    }
                    else if (installChanged)
                    {
                        StorageManager.setBlockProtectedStorage(true);
                    }
                    SplashScreen.inst().loadLogo();
                    if (storedVersion == null || versionChanged)
                    {
                        StorageManager.storeProtectedObject(17, currentVersion);
                    }
                    if (storedUniqueID == null || installChanged)
                    {
                        StorageManager.storeProtectedObject(19, s_jadUniqueID);
                    }
                    // A device type ID found in storage is copied into s_detectId through
                    // setDetectId.
                    string detectId = (string)StorageManager.getDataObject(RMS_KEY_DEVICETYPEID);
                    if (detectId != null && !detectId.Equals(s_detectId))
                    {
                        setDetectId(detectId);
                    }
                }
                catch (RecordStoreFullException)
                {
                    errorMode = 8;
                }
                catch (RecordStoreException)
                {
                    errorMode = 9;
                }
                catch (System.Exception exception)
                {
                    // An exception whose message names RecordStoreFullException maps to mode 8
                    // like the typed catch; every other failure maps to 9.
                    string message = exception.Message;
                    if (message != null && -1 != message.IndexOf("javax.microedition.rms.RecordStoreFullException"))
                    {
                        errorMode = 8;
                    }
                    else
                    {
                        errorMode = 9;
                    }
                }
            }
            finally
            {
                // On failure the en_US first-time-use strings are loaded before the splash enters
                // the error mode.
                if (-1 != errorMode)
                {
                    try
                    {
                        loadFTUStrings("en_US");
                        SplashScreen.inst().setMode(errorMode);
                        failed = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            if (failed)
            {
                return false;
            }
            staticStartUp();
            return true;
        }

        /// <summary>
        /// First start: verifies the version, reads debug and provisioning properties and the
        /// display's color count, stops on an unsupported device with splash mode 7500, and
        /// otherwise switches to splash 2501 and runs init. Resume after pauseApp: clears m_paused,
        /// reinitializes storage with errors ignored, wakes the UI timer and repaints whichever of
        /// the skin or the splash is current.
        /// </summary>
        public virtual void internalStartApp()
        {
            if (!m_paused)
            {
                if (!verifyVersion(false))
                {
                    return;
                }
                s_isEmulator = getRallaLinAppProperty("emulator") != null;
                s_log_categories = getRallaLinAppProperty("logCategories");
                s_prov = getRallaLinAppProperty("provgo");
                if (s_prov == null)
                {
                    s_prov = "null";
                }
                s_numColors = s_display.numColors();
                // A display reporting fewer than two colors is treated as having
                // m_defaultNumColors.
                if (s_numColors < 2)
                {
                    s_numColors = m_defaultNumColors;
                }
                if (SplashScreen.inst().isUnsupportedDevice())
                {
                    SplashScreen.inst().setMode(7500);
                    return;
                }
                SplashScreen.inst().setMode(2501);
                init();
                return;
            }
            m_paused = false;
            try
            {
                setStorageInitValues();
                StorageManager.init();
            }
            catch (System.Exception)
            {
            }
            UITimerThread.doProcessWakeup();
            if (object.ReferenceEquals(s_display.getCurrent(), SkinManager.inst()))
            {
                SkinManager.inst().redrawScreen();
                return;
            }
            if (object.ReferenceEquals(s_display.getCurrent(), SplashScreen.inst()))
            {
                SplashScreen.inst().repaint();
            }
        }

        public static void verifyMSISDNNow()
        {
            Ticket ticket = Ticket.getTicket(TICKET_IS_VERIFIED_MSISDN);
            YahooManager.getInstance(true).isVerifiedMSISDN(ticket);
        }

        /// <summary>
        /// MIDlet start and resume entry. It first checks the device against the supported platform
        /// list, which throws for an unsupported device. On first start it fetches the display,
        /// reads optional hex splash colors, shows the splash, yields, loads fallback strings if
        /// none are loaded yet and runs internalStartApp; on resume it goes straight to
        /// internalStartApp.
        /// </summary>
        public override void startApp()
        {
            s_log_categories = base.getAppProperty("logCategories");
            // Without a logCategories property, file logging is turned off.
            if (s_log_categories == null)
            {
                PhoneConstants.DoFileLogging = false;
            }
            checkDevice();
            if (!m_paused)
            {
                s_display = javax.microedition.lcdui.Display.getDisplay(this);
                int fontColor = -1;
                int startColor = -1;
                int endColor = -1;
                try
                {
                    // Each color stays -1 unless its property parses; a FormatException leaves
                    // that color and any later one at -1.
                    string color = getRallaLinAppProperty("SkinInitialFontColor");
                    if (color != null)
                    {
                        fontColor = Util.hex2int(color);
                    }
                    color = getRallaLinAppProperty("SkinInitialStartColor");
                    if (color != null)
                    {
                        startColor = Util.hex2int(color);
                    }
                    color = getRallaLinAppProperty("SkinInitialEndColor");
                    if (color != null)
                    {
                        endColor = Util.hex2int(color);
                    }
                }
                catch (System.FormatException)
                {
                }
                s_log_categories = getRallaLinAppProperty("logCategories");
                SplashScreen.inst().startMode(-1, startColor, endColor, fontColor);
                // Thread.Sleep(0) gives up the rest of the current time slice after the splash
                // starts.
                System.Threading.Thread.Sleep(0);
                if (Str.t == null)
                {
                    // en-US has no underscore, so when /en-US_ftu.wbxml is not bundled
                    // loadFTUStrings goes on to /en_US_ftu.wbxml.
                    loadFTUStrings("en-US");
                }
                internalStartApp();
                return;
            }
            internalStartApp();
        }

        /// <summary>
        /// When the platform list property is present, it is split at '@' and the device passes if
        /// microedition.platform starts with any entry's prefix once its quotes are stripped. No
        /// match throws, which stops startApp; without the property every device passes.
        /// </summary>
        private void checkDevice()
        {
            string supportedPlatforms = getRallaLinAppProperty("Nokia-Platform:");
            if (supportedPlatforms != null)
            {
                int separator = -1;
                string platform = javaNet.lang.System.getProperty("microedition.platform");
                bool supported = false;
                while (supportedPlatforms.Length > 0)
                {
                    separator = supportedPlatforms.IndexOf("@");
                    if (separator == -1)
                    {
                        supported = checkString(platform, stripQuotes(supportedPlatforms));
                        break;
                    }
                    supported = checkString(platform, stripQuotes(supportedPlatforms.Substring(0, separator)));
                    if (supported)
                    {
                        break;
                    }
                    supportedPlatforms = supportedPlatforms.Substring(separator + 1);
                }
                if (!supported)
                {
                    throw new System.SystemException("Device not supported");
                }
            }
        }

        /// <summary>
        /// Removes one leading and one trailing double quote if present: "ABC*" becomes ABC*.
        /// </summary>
        public virtual string stripQuotes(string str)
        {
            if (str.StartsWith("\""))
            {
                str = str.Substring(1);
            }
            if (str.EndsWith("\""))
            {
                str = str.Substring(0, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// Tests whether str_1 starts with str_2 up to its first '*', so ABC* tests the prefix ABC;
        /// without a '*' the prefix is str_2 minus its last character.
        /// </summary>
        public virtual bool checkString(string str_1, string str_2)
        {
            int wildcard = str_2.IndexOf("*");
            if (wildcard == -1)
            {
                wildcard = str_2.Length - 1;
            }
            return str_1.StartsWith(str_2.Substring(0, wildcard));
        }

        /// <summary>
        /// Marks the app paused so the next startApp resumes instead of restarting, and lets the UI
        /// timer hibernate.
        /// </summary>
        public override void pauseApp()
        {
            m_paused = true;
            UITimerThread.doProcessHibernate();
        }

        /// <summary>
        /// Runs shutdown cleanup, then, when openURL set m_startBrowserBeforeExit, opens the
        /// pending URL and waits the platform's configured time if it has one; errors from the
        /// request are ignored.
        /// </summary>
        public override void destroyApp(bool unconditional)
        {
            CleanUpForClosing();
            if (m_startBrowserBeforeExit && m_openURLString != null)
            {
                try
                {
                    base.platformRequest(m_openURLString);
                    if (PhoneConstants.SleepAfterPlatformRequestBeforeExit > 0)
                    {
                        try
                        {
                            WMUtils.Sleep(PhoneConstants.SleepAfterPlatformRequestBeforeExit);
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// destroyApp(false) runs the cleanup before notifyDestroyed tells the platform the MIDlet
        /// is gone.
        /// </summary>
        public virtual void exitApp()
        {
            destroyApp(false);
            base.notifyDestroyed();
        }

        /// <summary>
        /// LCDUI command handler. The server selection form gets the first look. Command 29 starts
        /// the search, and a CommandEx labelled like s_cmdCancel, or command 13 or 67108864, pops
        /// the top component. Search parameters are cleared after every command.
        /// </summary>
        public virtual void commandAction(javax.microedition.lcdui.Command command, javax.microedition.lcdui.Displayable displayable)
        {
            if (serverSelectionCommand(command, displayable))
            {
                return;
            }
            if (PanelController.isCmd(command, 29))
            {
                startOneSearch();
            }
            if ((command is CommandEx && object.ReferenceEquals(command.getLabel(), Str.t[13])) || PanelController.isCmd(command, 13) || PanelController.isCmd(command, 67108864))
            {
                popComponent();
                s_navContent.updateContent();
            }
            m_SearchParams = null;
        }

        /// <summary>
        /// Submits the search popup's text after popping the popup. The local panel gets the cell
        /// tower popup for the text .ctl. when cell tracking is supported and enabled, or else a
        /// business map search; a news panel in external feed view runs its own search; any other
        /// panel pushes state 1 of rallalin-frontpage with the parameters, slot 0 set to the text.
        /// </summary>
        public virtual void startOneSearch()
        {
            popComponent();
            string searchText = null;
            if (m_searchddctrl != null)
            {
                searchText = m_searchddctrl.getText();
            }
            PanelController activePanel = PanelController.smGetActiveWidgetInstance();
            if (activePanel is LocalPanel2)
            {
                if (LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE && LocalManager.CELL_DATA_TRACKING_ENABLED && ".ctl.".Equals(searchText))
                {
                    ((LocalPanel2)activePanel).createPopup_cell_tower_info();
                    return;
                }
                object[] mapSearchParams = new object[5];
                mapSearchParams[0] = m_searchddctrl.getText();
                mapSearchParams[2] = "local";
                mapSearchParams[1] = LocalPanel2.sm_searchProfileMapSearchBusiness;
                ((LocalPanel2)activePanel).doMapSearch(mapSearchParams);
                return;
            }
            if (activePanel is NewsPanel2)
            {
                NewsPanel2 newsPanel = (NewsPanel2)activePanel;
                if (newsPanel.isInExternalFeedView())
                {
                    m_SearchParams[0] = m_searchddctrl.getText();
                    newsPanel.startOneSearch(m_SearchParams);
                    return;
                }
            }
            m_SearchParams[0] = m_searchddctrl.getText();
            object[] usi = PanelController.smCreateUSI("rallalin-frontpage", 1, 0);
            PanelController.smPushState(usi, -1, (object)m_SearchParams);
        }

        /// <summary>
        /// Thread entry for this instance: starts workers and UDP, swallowing any error.
        /// </summary>
        public virtual void run()
        {
            try
            {
                initWorkerAndUDP();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Opens a URL or starts a call, returning false only when a message dialog replaces the
        /// request. Without external browser support, http, https and rtsp URLs only show a
        /// message, and URLs longer than the platform limit show another. A tel: URL is normalized
        /// and then confirmed, confirmed with an exit, or dialed on a new thread. Other URLs are
        /// counted for tracking and opened either at exit when forceExit is set, or at once.
        /// </summary>
        public virtual bool openURL(string url, bool forceExit, string exitMessage)
        {
            if (!PhoneConstants.CanStartExternalBrowser && url != null)
            {
                if (url.StartsWith("http://") || url.StartsWith("https://") || url.StartsWith("rtsp://"))
                {
                    string message = Util.buildString(Str.t[571], new object[] { url });
                    m_openURLDlg = DialogBox.Show((ILayoutListener)this, message, 64);
                    return false;
                }
            }
            if (PhoneConstants.MaxURLLengthForExternalBrowser > 0 && url != null && url.Length > PhoneConstants.MaxURLLengthForExternalBrowser)
            {
                m_openURLDlg = DialogBox.Show((ILayoutListener)this, Str.t[531], 64);
                return false;
            }
            // m_openURLString is kept for the dialog handlers in componentAction and for
            // destroyApp.
            m_openURLString = url;
            if (m_openURLString != null && m_openURLString.StartsWith("tel:"))
            {
                // Only the stored URL gets the trimmed number; the confirmation text shows the
                // number as given.
                string number = m_openURLString.Substring(4);
                m_openURLString = "tel:" + Util.trimPhoneNumber(number);
                if (!PhoneConstants.DontAskUserForCall)
                {
                    m_openURLDlg = DialogBox.Show((ILayoutListener)this, Util.buildString(Str.t[93], new object[] { number }), 12);
                }
                else if (PhoneConstants.AppMustBeClosedForCall)
                {
                    m_openURLExitDlg = DialogBox.Show((ILayoutListener)this, Str.t[364], 12);
                }
                else
                {
                    try
                    {
                        DataTracking.newFunction(1, 1, (string[])null);
                        new SupportClass.ThreadClass(new System.Threading.ThreadStart(new PhoneCallRunnable(this).run)).Start();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            else
            {
                DataTracking.newFunction(1, 2, (string[])null);
                if (!PhoneConstants.DontAskUserForExternalBrowserStart)
                {
                    try
                    {
                        if (forceExit)
                        {
                            m_startBrowserBeforeExit = true;
                            exitApp();
                        }
                        else
                        {
                            // A true result from platformRequest means the request needs the
                            // MIDlet to exit first, so a dialog asks about leaving, with
                            // exitMessage replacing the default text when given.
                            bool mustExit = base.platformRequest(m_openURLString);
                            if (mustExit)
                            {
                                m_openURLDlg = DialogBox.Show((ILayoutListener)this, exitMessage != null ? exitMessage : Str.t[9], 12);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        base.platformRequest(m_openURLString);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            return true;
        }

        public virtual bool startPhoneCall(string number)
        {
            return openURL("tel:" + number, false, null);
        }

        public virtual void updateContent()
        {
            s_navContent.updateContent();
        }

        public virtual void redrawModifiedContent()
        {
            s_navContent.redrawModifiedContent();
        }

        public virtual void backToNavigation()
        {
        }

        public virtual int pushComponent(Component comp)
        {
            return s_navContent.stackComponent(comp, null, 0, true);
        }

        public virtual int pushComponent(Component comp, int flags)
        {
            return s_navContent.stackComponent(comp, null, flags, true);
        }

        public virtual void popComponent()
        {
            s_navContent.popComponent((Component)null, (Component)null);
        }

        public virtual void popComponent(int handle)
        {
            s_navContent.popComponent(handle);
        }

        public virtual Component peekComponent()
        {
            return s_navContent.peekComponent();
        }

        /// <summary>
        /// Reference-counted busy indicator: the status bar shows background activity on the first
        /// busy(true) and clears it when the count drops back to 0. Two busy(true) calls followed
        /// by two busy(false) calls switch it on once and off once; a busy(false) at 0 is ignored.
        /// </summary>
        public static void busy(bool bBusy)
        {
            if (!bBusy && s_nBusyCounter == 0)
            {
                return;
            }
            s_nBusyCounter += bBusy ? 1 : -1;
            if (s_statusBar != null)
            {
                if (bBusy && s_nBusyCounter == 1 || !bBusy && s_nBusyCounter == 0)
                {
                    s_statusBar.setBackgroundProcess(bBusy);
                }
            }
        }

        public virtual void onSIPEvent(int nEvent)
        {
        }

        /// <summary>
        /// Opens the search popup for the active panel's search context when no component is
        /// stacked; returns false when something is stacked or the panel has no context. It pushes
        /// the popup before selecting the input field.
        /// </summary>
        public virtual bool showOneSearchPopup_old()
        {
            if (peekComponent() != null)
            {
                return false;
            }
            PanelController activePanel = PanelController.smGetActiveWidgetInstance();
            string context = activePanel.getWidgetOneSearchContext();
            if (context != null)
            {
                m_SearchParams = createSearchParams(context);
                Layout popup = createOneSearchPopUp(activePanel, null, null, null);
                pushComponent(popup, 8);
                popup.selectItem(m_searchddctrl);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the eight-slot parameter array with the context in slot 1; slot 0 receives the
        /// typed text when the search is submitted.
        /// </summary>
        private object[] createSearchParams(string context)
        {
            object[] searchParams = new object[8];
            searchParams[1] = context;
            return searchParams;
        }

        public virtual void showOneSearchPopUp(int backState)
        {
            showOneSearchPopUp((string)null, (string)null, (object[])null, backState);
        }

        public virtual void showOneSearchPopUp(string context, int backState)
        {
            showOneSearchPopUp((string)null, (string)null, createSearchParams(context), backState);
        }

        public virtual void showOneSearchPopUp(string title, string subline, string context, int backState)
        {
            showOneSearchPopUp(title, subline, createSearchParams(context), backState);
        }

        /// <summary>
        /// Shows the search popup unless a component is already stacked. Given parameters supply
        /// the prefilled text (slot 0) and the context (slot 1); without them the active panel's
        /// context is used. With a null context nothing opens and m_SearchParams is cleared again.
        /// </summary>
        public virtual void showOneSearchPopUp(string title, string subline, object[] searchParams, int backState)
        {
            if (peekComponent() != null)
            {
                return;
            }
            PanelController activePanel = PanelController.smGetActiveWidgetInstance();
            string text, context;
            if (searchParams != null)
            {
                text = (string)searchParams[0];
                context = (string)searchParams[1];
                m_SearchParams = searchParams;
            }
            else
            {
                text = null;
                context = activePanel.getWidgetOneSearchContext();
                m_SearchParams = createSearchParams(context);
            }
            if (context != null)
            {
                Layout popup = createOneSearchPopUp(activePanel, title, subline, text == null ? "" : text);
                popup.selectItem(m_searchddctrl);
                pushComponent(popup, 8);
                return;
            }
            m_SearchParams = null;
        }

        /// <summary>
        /// Builds the search popup: a drop-down input that opens on empty input, a subline or
        /// default hint, and, when the center-key label is hidden, an explicit search button whose
        /// action ACTION_ONESEARCH_SUBMIT componentAction turns into startOneSearch. Commands and
        /// layout events from the popup come back to this object.
        /// </summary>
        private Layout createOneSearchPopUp(PanelController p_control, string title, string subline, string text)
        {
            Layout popup = new Layout();
            popup.enableScrolling(false);
            popup.setStyle(1);
            m_searchddctrl = new DropDownControl2(text != null ? text : "", 1 | DropDownControl2.DIC_OPEN_ON_EMPTY_INPUT, 4, (FTIControl)null, LineEditControl.INPUT_STANDARD | LineEditControl.INPUT_NUMBERS | LineEditControl.FLAG_SEARCHBUTTON);
            javax.microedition.lcdui.Command[] commands;
            // With the center-key label hidden only command 67108864 is attached, otherwise 65565
            // too; outside the BB menu style and native input, a CommandEx labelled like
            // s_cmdCancel is added, which commandAction treats as cancel.
            if (SkinMenuBar.isCSKLabelHidden())
            {
                commands = PanelController.id2cmd(new int[] { 67108864 });
            }
            else
            {
                commands = PanelController.id2cmd(new int[] { 65565, 67108864 });
            }
            if (!PhoneConstants.BBMenuStyle && !Fonts.useNativeInput())
            {
                commands = PanelController.addCmdToArr(commands, new CommandEx(Str.t[13], 4, 2, 0));
            }
            m_searchddctrl.setCommandHandling(commands, this);
            popup.addChild(m_searchddctrl);
            if (subline != null && subline.Length != 0)
            {
                popup.addChild(new FTIControl(subline, null, 4, -1, 512));
            }
            else
            {
                FTIControl hint = new FTIControl(Str.t[1216], null, 5, -1, 768);
                popup.addChild(hint);
            }
            if (SkinMenuBar.isCSKLabelHidden())
            {
                popup.addChild(new SpacerControl().setVisibility(false).setHeight(2));
                popup.addChild(new SpacerControl());
                FTIControl searchButton = new FTIControl(Str.t[597], null, 2, -1, 1);
                searchButton.setActionId(ACTION_ONESEARCH_SUBMIT);
                searchButton.setCommands(PanelController.id2cmd(new int[] { 67108864 }));
                popup.addChild(searchButton);
                popup.addChild(new SpacerControl());
            }
            popup.setCommandListener(this);
            popup.setLayoutListener(this);
            return popup;
        }

        public virtual bool handleTrackWheelClick()
        {
            return false;
        }

        public virtual void handleDeleteKey()
        {
        }

        /// <summary>
        /// Checks the active widget by its ID, casts it to its panel class and returns that panel's
        /// full-screen state; false when no widget or another widget is active.
        /// </summary>
        public static bool flickrInFullscreen()
        {
            if (PanelController.smGetActiveWidgetInstance() != null && PanelController.smGetActiveWidgetId().Equals("rallalin-flickr"))
            {
                FlickrPanel flickrPanel = (FlickrPanel)getActivePanel();
                if (flickrPanel != null)
                {
                    return flickrPanel.isInFullscreen();
                }
            }
            return false;
        }

        /// <summary>
        /// Dispatches layout actions in a fixed order: save-changes dialog, layout action 80, fatal
        /// error state, search button, URL dialogs, login-required dialog and busy dialog. It
        /// returns true for every action, whether one of these handled it or not.
        /// </summary>
        public virtual bool componentAction(Layout layout, Component item)
        {
            if (processSaveDialogResponse(layout, item))
            {
                return true;
            }
            // Layout action 80 pushes state 202 only for a yes answer.
            if (layout.getActionId() == 80)
            {
                if (item == DialogBox.RESULT_YES)
                {
                    object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 202, 0);
                    PanelController.smPushState(usi, -1, (object)null, 1, 1);
                }
                return true;
            }
            // After showFatalError, any dialog action ends the busy state and leaves the
            // application.
            if (s_guid == -666)
            {
                busy(false);
                leaveApplication();
                return true;
            }
            if (item.getActionId() == ACTION_ONESEARCH_SUBMIT)
            {
                startOneSearch();
                return true;
            }
            // URL dialogs: for tel: URLs a yes issues the call request and exits, and the no
            // branch tells the exit-confirmation dialog apart from the plain one; for other URLs a
            // yes exits and a no issues an empty platform request.
            if (m_openURLDlg != null || m_openURLExitDlg != null)
            {
                m_openURLDlg = null;
                if (m_openURLString != null && m_openURLString.StartsWith("tel:"))
                {
                    if (item == DialogBox.RESULT_YES)
                    {
                        try
                        {
                            base.platformRequest(m_openURLString);
                        }
                        catch (System.Exception)
                        {
                            return true;
                        }
                        exitApp();
                        return true;
                    }
                    if (item == DialogBox.RESULT_NO)
                    {
                        if (m_openURLExitDlg != null)
                        {
                            m_openURLExitDlg = null;
                            try
                            {
                                base.platformRequest("");
                            }
                            catch (System.Exception)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            new SupportClass.ThreadClass(new System.Threading.ThreadStart(new PlatformRequestRunnable(this).run)).Start();
                        }
                    }
                    return true;
                }
                if (item == DialogBox.RESULT_YES)
                {
                    exitApp();
                }
                if (item == DialogBox.RESULT_NO)
                {
                    try
                    {
                        base.platformRequest("");
                    }
                    catch (ConnectionNotFoundException)
                    {
                    }
                }
                return true;
            }
            // The login-required dialog cycles: yes pushes sign-in state 220, no and cancel show
            // it again with other texts and flags, and any other result pushes state 2. The field
            // is cleared under sync before a replacement is shown, so onLoginRequired can show a
            // new one afterwards.
            if (m_loginRequiredDialog != null && layout == m_loginRequiredDialog)
            {
                lock (sync)
                {
                    m_loginRequiredDialog = null;
                    if (item == DialogBox.RESULT_YES)
                    {
                        object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 220, 0);
                        PanelController.smPushState(usi, -1, (object)javaNet.lang.Boolean.TRUE);
                    }
                    else if (item == DialogBox.RESULT_NO)
                    {
                        m_loginRequiredDialog = DialogBox.Show((ILayoutListener)this, Str.t[217], 322);
                    }
                    else if (item == DialogBox.RESULT_CANCEL)
                    {
                        m_loginRequiredDialog = DialogBox.Show((ILayoutListener)this, Str.t[218], 396);
                    }
                    else
                    {
                        object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 2, 0);
                        PanelController.smPushState(usi, -1);
                    }
                }
                return true;
            }
            // Busy dialog: once removeBusyDialog has cleared slot 2 the action is ignored;
            // otherwise the request in slot 0 is cancelled and the dialog forgotten.
            if (m_httpBusyDialog != null && layout == m_httpBusyDialog)
            {
                object[] busyInfo = (object[])m_httpBusyDialog.getAttribute();
                YHttp http = (YHttp)busyInfo[0];
                if (busyInfo[2] == null)
                {
                    return true;
                }
                if (http != null)
                {
                    http.cancelLastRequest(true);
                }
                m_httpBusyDialog = null;
                return true;
            }
            return true;
        }

        public virtual void selectionExceeds(Layout layout, bool bTop)
        {
        }

        public virtual void selectionChanged(Layout layout, Component item)
        {
        }

        /// <summary>
        /// Resolves photo folders once, preferring the picture folders found at init over
        /// PhoneConstants.PhotoFolders; a null result is not cached, so the next call tries again.
        /// </summary>
        public static string[] getPhotoFolders()
        {
            if (s_photoFolders == null)
            {
                s_photoFolders = getFolders(s_jadPhotoFolders != null ? s_jadPhotoFolders : PhoneConstants.PhotoFolders);
            }
            return s_photoFolders;
        }

        public static string[] getFolders(string folderString)
        {
            string[] result = null;
            if (folderString == null)
            {
                folderString = "";
            }
            try
            {
                int separator = 0;
                string folder;
                string remaining = folderString.Trim();
                javaNet.util.Vector folders = new javaNet.util.Vector(1, 1);
                while (separator != -1)
                {
                    separator = remaining.IndexOf(",");
                    if (separator == -1)
                    {
                        // The last entry needs no trim of its own, because remaining was trimmed
                        // each time it was cut.
                        folder = remaining;
                        remaining = "";
                    }
                    else
                    {
                        folder = remaining.Substring(0, separator).Trim();
                        remaining = remaining.Substring(separator + 1).Trim();
                    }
                    if (folder != null)
                    {
                        if (folder.StartsWith("file:///") && folder.Length > "file:///".Length)
                        {
                            if (!folder.EndsWith("/"))
                            {
                                folder += "/";
                            }
                            folders.addElement(folder);
                        }
                        else if (folder.Length > 0)
                        {
                            folder = javaNet.lang.System.getProperty(folder);
                            if (folder != null && folder.Length > 0)
                            {
                                if (PhoneConstants.UseSymbianThumbs && folder.IndexOf("Images/") == -1)
                                {
                                    folder += "Images/";
                                }
                                folders.addElement(folder);
                            }
                        }
                    }
                }
                if (folders.size() > 0)
                {
                    result = new string[folders.size()];
                    folders.CopyTo(result);
                }
            }
            catch (System.Exception)
            {
            }
            return result;
        }

        public static javaNet.util.Vector listLruContacts()
        {
            return null;
        }

        public static void addMidletEventListener(ITicketListener itl)
        {
            m_vecPanelEventListener.addElement(itl);
        }

        public static void deregisterMidletEventListener(ITicketListener itl)
        {
            m_vecPanelEventListener.removeElement(itl);
        }

        /// <summary>
        /// Returns the check state of the first child with the given action ID, which is cast to
        /// ButtonControl; false when no child matches.
        /// </summary>
        public static bool checkBoxValue(Layout l, int id)
        {
            int count = l.size();
            for (int i = 0; i < count; i++)
            {
                Component child = l.elementAt(i);
                if (child.getActionId() == id)
                {
                    ButtonControl button = (ButtonControl)child;
                    return button.getCheck();
                }
            }
            return false;
        }

        /// <summary>
        /// Sets every ButtonControl whose action ID differs from id to val; the button with that ID
        /// is left as it is.
        /// </summary>
        public static void updateRadiobuttons(Layout l, int id, bool val)
        {
            int count = l.size();
            for (int i = 0; i < count; i++)
            {
                Component child = l.elementAt(i);
                if (child is ButtonControl)
                {
                    ButtonControl button = (ButtonControl)child;
                    if (child.getActionId() != id)
                    {
                        button.setCheck(val);
                    }
                }
            }
        }

        /// <summary>
        /// Waits FEEDBACK_TIMEOUT milliseconds, ignoring interruption and other errors.
        /// </summary>
        public static void sleep()
        {
            try
            {
                WMUtils.Sleep(FEEDBACK_TIMEOUT);
            }
            catch (System.Exception)
            {
            }
        }

        public static void sleep(int msec)
        {
            try
            {
                WMUtils.Sleep(msec);
            }
            catch (System.Exception)
            {
            }
        }

        public virtual void stopMailService(bool val)
        {
        }

        public virtual bool isMailServiceStopped()
        {
            return m_mailServiceStopped;
        }

        public virtual int localPanelUserSettings()
        {
            return s_localPanelUserSettings;
        }

        /// <summary>
        /// This setter and those after it update the field and write the value to storage at once,
        /// under the same slots initStep2 reads, so a change survives a restart.
        /// </summary>
        public virtual void askForConfirmationInMail(bool val)
        {
            m_askForConfirmationInMail = val;
            StorageManager.storeProtectedObject_NE(38, new javaNet.lang.Boolean(val));
        }

        public virtual void stopMailAlert(bool val)
        {
            m_mailAlertStopped = val;
            StorageManager.storeProtectedObject_NE(21, new javaNet.lang.Boolean(val));
        }

        public virtual bool isMailAlertStopped()
        {
            return m_mailAlertStopped;
        }

        /// <summary>
        /// Persists the flag first, then starts or closes UDP; an IOException from UDP leaves the
        /// stored flag as set.
        /// </summary>
        public virtual void enablePushEmail(bool val)
        {
            m_pushEmailEnabled = val;
            StorageManager.storeProtectedObject_NE(22, new javaNet.lang.Boolean(val));
            try
            {
                if (val)
                {
                    YUDP.startUDP();
                }
                else
                {
                    YUDP.udpClose();
                }
            }
            catch (System.IO.IOException)
            {
            }
        }

        public virtual bool checkShowDiscardDialog(PanelController p)
        {
            return false;
        }

        /// <summary>
        /// Asks whether to save, offering two custom commands built from Str.t entries 699 and 26
        /// plus s_cmdCancel; the panel is kept so processSaveDialogResponse can forward the answer.
        /// </summary>
        private void showShouldSaveDialog(PanelController p)
        {
            m_ShouldSaveDlgPanelController = p;
            javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[3];
            commands[0] = new javax.microedition.lcdui.Command(Str.t[699], 4, 0);
            commands[1] = new javax.microedition.lcdui.Command(Str.t[26], 4, 0);
            commands[2] = s_cmdCancel;
            m_ShouldSaveDlg = DialogBox.Show((ILayoutListener)this, Str.t[284], commands, false);
        }

        /// <summary>
        /// Handles a custom command chosen in the save dialog: command 26 is forwarded to the panel
        /// as is, while 699 forwards s_cmdCancel with m_changesDiscarded raised for the duration of
        /// that call. Returns false for anything else, so componentAction goes on.
        /// </summary>
        private bool processSaveDialogResponse(Layout layout, Component item)
        {
            if (m_ShouldSaveDlg != null && object.ReferenceEquals(m_ShouldSaveDlg, layout) && object.ReferenceEquals(DialogBox.RESULT_CUSTOM, item) && item.getAttribute() is javax.microedition.lcdui.Command)
            {
                javax.microedition.lcdui.Command selected = (javax.microedition.lcdui.Command)item.getAttribute();
                if (PanelController.isCmd(selected, 26))
                {
                    m_ShouldSaveDlgPanelController.commandAction(selected, SkinManager.inst());
                }
                else if (PanelController.isCmd(selected, 699))
                {
                    m_changesDiscarded = true;
                    m_ShouldSaveDlgPanelController.commandAction(s_cmdCancel, SkinManager.inst());
                    m_changesDiscarded = false;
                }
                m_ShouldSaveDlg = null;
                m_ShouldSaveDlgPanelController = null;
                return true;
            }
            return false;
        }

        public virtual bool isPushEmailEnabled()
        {
            return m_pushEmailEnabled;
        }

        public virtual bool askForConfirmationInMail()
        {
            return m_askForConfirmationInMail;
        }

        /// <summary>
        /// The time is stored as a data object under RMS_KEY_LASTUPDATE, not in protected storage
        /// like the other settings.
        /// </summary>
        public virtual void setLastUpdate(long time)
        {
            m_lastUpdate = time;
            StorageManager.storeDataObject_NE(RMS_KEY_LASTUPDATE, new javaNet.lang.Long(m_lastUpdate), 0);
        }

        public virtual long getLastUpdate()
        {
            return m_lastUpdate;
        }

        public virtual void setOnlineConnectionPeriod(int minutes)
        {
            m_onlineConnectionPeriod = minutes;
            StorageManager.storeProtectedObject_NE(30, new javaNet.lang.Integer(minutes));
        }

        public virtual int getOnlineConnectionPeriod()
        {
            return m_onlineConnectionPeriod;
        }

        public virtual void useNightTimeOptimization(bool val)
        {
            m_nightTimeOptimization = val;
            StorageManager.storeProtectedObject_NE(31, new javaNet.lang.Boolean(val));
        }

        public virtual bool usingNightTimeOptimization()
        {
            return m_nightTimeOptimization;
        }

        /// <summary>
        /// Notifies widget managers with code 2 only when the value changes and notification is
        /// requested, but stores the value on every call; setCountry uses the non-notifying form.
        /// </summary>
        public virtual void useMetricSystem(bool val, bool notifyManagers)
        {
            if (val != m_unitsCelsiusKilometer)
            {
                m_unitsCelsiusKilometer = val;
                if (notifyManagers && WidgetManager.getInstance() != null)
                {
                    WidgetManager.getInstance().iniNotifyManagers(2);
                }
            }
            StorageManager.storeProtectedObject_NE(32, new javaNet.lang.Boolean(val));
        }

        public virtual bool usingMetricSystem()
        {
            return m_unitsCelsiusKilometer;
        }

        public virtual void useGPSForAllWidgets(bool val)
        {
            m_useGPSForAllWidgets = val;
            StorageManager.storeProtectedObject_NE(39, new javaNet.lang.Boolean(val));
        }

        public virtual bool useGPSForAllWidgets()
        {
            return m_useGPSForAllWidgets;
        }

        public virtual int getStartNum()
        {
            return m_num_start;
        }

        /// <summary>
        /// Unregisters the active widget and moves navigation to the first item before redrawing.
        /// </summary>
        public virtual void removeCurrentPanel()
        {
            WidgetManager.getInstance().unregisterWidget(PanelController.smGetActiveWidgetId());
            NavigationBar3.setActiveItem(0);
            SkinManager.inst().invalidateCommands();
            SkinManager.inst().redrawScreen();
        }

        /// <summary>
        /// Handles a demand to sign in again. A logged-in user is logged out, with UDP closed when
        /// push email is on. Then, if no login dialog is showing, job processing is blocked,
        /// LOGIN_REQUIRED is persisted so the next start repeats this, and the dialog appears; the
        /// check and show run under sync so overlapping calls show one dialog.
        /// </summary>
        public virtual void onLoginRequired()
        {
            if (loggedIn())
            {
                YHttp.logout();
                try
                {
                    if (isPushEmailEnabled())
                    {
                        YUDP.udpClose();
                    }
                }
                catch (System.IO.IOException)
                {
                }
                login(false, false);
            }
            lock (sync)
            {
                if (m_loginRequiredDialog == null)
                {
                    WorkerThread.doBlockJobProcessing();
                    StorageManager.storeDataObject_NE(LOGIN_REQUIRED, javaNet.lang.Boolean.TRUE, 0);
                    m_loginRequiredDialog = DialogBox.Show((ILayoutListener)this, Str.t[218], 396);
                }
            }
        }

        /// <summary>
        /// Runs at the end of initStep2; a LOGIN_REQUIRED flag left from an earlier run triggers
        /// onLoginRequired again.
        /// </summary>
        private void cleanupAndInitialize()
        {
            if (m_initializePIMSync)
            {
                m_initializePIMSync = false;
            }
            javaNet.lang.Boolean loginRequired = (javaNet.lang.Boolean)StorageManager.getDataObject_NE(LOGIN_REQUIRED);
            if (loginRequired != null && loginRequired.booleanValue())
            {
                onLoginRequired();
            }
        }

        /// <summary>
        /// Stops the UI timer and all animations, then switches the splash to mode 5.
        /// </summary>
        private static void doLeaveApplication()
        {
            UITimerThread.stop();
            SkinManager.inst().unregisterAllAnimations();
            SplashScreen.inst().startMode(5);
        }

        public static void leaveApplication()
        {
            doLeaveApplication();
        }

        /// <summary>
        /// Shutdown cleanup. Unless a master reset happened, it saves tracking data and the data
        /// counter and, when showLastPanelAtStartup is true, records the active widget as last
        /// used, replacing the front page by the first state's panel and skipping one special panel
        /// ID. Then it closes UDP when push email is on and the platform allows it, stops workers
        /// and closes storage, ignoring errors at each step.
        /// </summary>
        public static void CleanUpForClosing()
        {
            if (!s_rallalin.m_masterReset)
            {
                try
                {
                    DataTracking.shutdown();
                    YHttp.saveTotalDataCounter();
                }
                catch (System.Exception)
                {
                }
                try
                {
                    if (showLastPanelAtStartup() && WidgetManager.hasInstance())
                    {
                        string widgetID = PanelController.smGetActiveWidgetId();
                        if (Util.isEqual(widgetID, "rallalin-frontpage"))
                        {
                            widgetID = PanelController.smGetUSIPanelId(PanelController.smGetFirstStateUSI());
                        }
                        if (!Util.isEqual(widgetID, "rallalin-yahoo"))
                        {
                            overwriteStartPanelID(widgetID);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
            if (s_rallalin.isPushEmailEnabled() && !PhoneConstants.SkipUDPCloseOnExit)
            {
                try
                {
                    YUDP.udpClose();
                }
                catch (System.Exception)
                {
                }
            }
            stopWorkerThread(true);
            try
            {
                StorageManager.close();
            }
            catch (RecordStoreFullException)
            {
            }
            catch (RecordStoreException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs r later on the UI thread. With the platform workaround on, r is queued and a 1x1
        /// repaint is requested on the splash (also raising its s_callSerially flag) or on the
        /// skin, and doCallSerially drains the queue; otherwise Display.callSerially is used.
        /// </summary>
        public static void callSeriallyWorkaround(IThreadRunnable r)
        {
            if (PhoneConstants.CallSeriallyWorkaround)
            {
                m_seriallyObjects.addElement(r);
                if (SplashScreen.s_splashScreenIsActive)
                {
                    SplashScreen.s_callSerially = true;
                    SplashScreen.inst().repaint(0, 0, 1, 1);
                    return;
                }
                SkinManager.inst().repaint(0, 0, 1, 1);
                return;
            }
            s_display.callSerially(r);
        }

        /// <summary>
        /// Runs queued tasks in first-in order until the queue is empty, including tasks queued by
        /// a task while draining.
        /// </summary>
        public static void doCallSerially()
        {
            if (PhoneConstants.CallSeriallyWorkaround)
            {
                while (!m_seriallyObjects.isEmpty())
                {
                    IThreadRunnable task = (IThreadRunnable)m_seriallyObjects.firstElement();
                    m_seriallyObjects.removeElement(task);
                    task.run();
                }
            }
        }

        /// <summary>
        /// Pops every popup, then shows the carousel in carousel mode and clears all states; an
        /// EmptyStackException from the content area only ends the popping.
        /// </summary>
        public static void backToCarousel()
        {
            try
            {
                int popupId = -1;
                while ((popupId = s_navContent.getTopPopupId()) != -1)
                {
                    s_navContent.popComponent(popupId);
                }
            }
            catch (EmptyStackException)
            {
            }
            CarouselPanel.getInstance().setCarouselState(true);
            CarouselPanel.getInstance().setMyWidgetsMode(0);
            PanelController.smFreeAllStates();
        }

        /// <summary>
        /// Same as backToCarousel except that the carousel state is set to false.
        /// </summary>
        public static void backToMyWidgets()
        {
            try
            {
                int popupId = -1;
                while ((popupId = s_navContent.getTopPopupId()) != -1)
                {
                    s_navContent.popComponent(popupId);
                }
            }
            catch (EmptyStackException)
            {
            }
            CarouselPanel.getInstance().setCarouselState(false);
            CarouselPanel.getInstance().setMyWidgetsMode(0);
            PanelController.smFreeAllStates();
        }

        /// <summary>
        /// Pops all popups with any exception ignored and clears all states without changing the
        /// carousel.
        /// </summary>
        public static void backToRootState()
        {
            try
            {
                int popupId = -1;
                while ((popupId = s_navContent.getTopPopupId()) != -1)
                {
                    s_navContent.popComponent(popupId);
                }
            }
            catch (System.Exception)
            {
            }
            PanelController.smFreeAllStates();
        }

        public static StatusBar getStatusBar()
        {
            return s_statusBar;
        }

        /// <summary>
        /// Returns 0 until initStep2 has created the status bar.
        /// </summary>
        public static int getStatusBarHeight()
        {
            if (s_statusBar != null)
            {
                return s_statusBar.m_height;
            }
            return 0;
        }

        public static void setStatusBarTitle(string title)
        {
            if (s_statusBar != null)
            {
                s_statusBar.setTitle(title);
            }
        }

        public static PanelController getActivePanel()
        {
            return PanelController.smGetActiveWidgetInstance();
        }

        public static void setActivePanel(PanelController controller, bool refreshContent)
        {
            if (s_statusBar != null)
            {
                s_statusBar.setActivePanel(controller);
            }
            s_navContent.setContent(controller, refreshContent);
        }

        public static void startStatusBarClock()
        {
            if (s_statusBar != null)
            {
                s_statusBar.startClock();
            }
        }

        public static void stopStatusBarClock()
        {
            if (s_statusBar != null)
            {
                s_statusBar.stopClock();
            }
        }

        public static void setLoadingScreenRunning(bool isRunning)
        {
            if (s_statusBar != null)
            {
                s_statusBar.setLoadingScreenRunning(isRunning);
            }
        }

        public virtual bool handleKeyAddressBook()
        {
            return false;
        }

        /// <summary>
        /// Key shortcut back to the carousel; it declines with false before full start, with a
        /// component stacked, on the carousel itself, while a line edit has focus, or while the
        /// state manager is locked.
        /// </summary>
        public virtual bool handleKeyBackToCarousel()
        {
            if (!s_fullyStarted)
            {
                return false;
            }
            if (peekComponent() != null)
            {
                return false;
            }
            if (Util.isEqual(PanelController.smGetUSIPanelId(PanelController.smGetUSI()), "rallalin-carousel"))
            {
                return false;
            }
            if (Component.s_currentFocus is LineEditControl)
            {
                return false;
            }
            if (PanelController.smIsLocked())
            {
                return false;
            }
            backToCarousel();
            return true;
        }

        /// <summary>
        /// Call key opens the address book under the same guards, first restoring the command and
        /// status bars of the panel that flickrInFullscreen reports as full screen.
        /// </summary>
        public virtual bool handleCallKey()
        {
            if (!s_fullyStarted)
            {
                return false;
            }
            if (peekComponent() != null)
            {
                return false;
            }
            if (Component.s_currentFocus is LineEditControl)
            {
                return false;
            }
            if (PanelController.smIsLocked())
            {
                return false;
            }
            PanelController activePanel = PanelController.smGetActiveWidgetInstance();
            if (activePanel is FlickrPanel && flickrInFullscreen())
            {
                FlickrPanel flickrPanel = (FlickrPanel)activePanel;
                flickrPanel.restoreCmdAndStatusBars();
            }
            PanelController.actionOpenAddressBook();
            return true;
        }

        /// <summary>
        /// Updates and persists the device type ID only when it is non-null and differs from the
        /// current one.
        /// </summary>
        public virtual void setDetectId(string newDevID)
        {
            if (newDevID != null && !newDevID.Equals(s_detectId))
            {
                s_detectId = newDevID;
                StorageManager.storeDataObject_NE(RMS_KEY_DEVICETYPEID, newDevID, 0);
            }
        }

        public static string getDetectId()
        {
            return s_detectId;
        }

        public static string getDeployId()
        {
            return s_deploymentId;
        }

        /// <summary>
        /// Shows one busy dialog at a time, for requests whose apiType is not util. Its attribute
        /// records the request, an earliest removal time 2500 ms ahead, and a TRUE flag that
        /// componentAction reads as still cancellable.
        /// </summary>
        public virtual void showBusyDialog(YHttp http)
        {
            lock (sync)
            {
                try
                {
                    if (m_httpBusyDialog == null && !Util.isEqual(http.apiType, "util"))
                    {
                        m_httpBusyDialog = DialogBox.Show((ILayoutListener)this, Str.t[53], 768);
                        object[] busyInfo = new object[3];
                        busyInfo[0] = http;
                        busyInfo[1] = new javaNet.lang.Long(javaNet.lang.System.currentTimeMillis() + 2500L);
                        busyInfo[2] = javaNet.lang.Boolean.TRUE;
                        m_httpBusyDialog.setAttribute(busyInfo);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Removes the busy dialog once it has been up long enough: at or after the earliest time
        /// it is popped now; before that, slot 2 is cleared so an action no longer cancels the
        /// request, and the dialog removes itself at that time. Shown at 10000 and removed at
        /// 11000, it stays until 12500.
        /// </summary>
        public virtual void removeBusyDialog()
        {
            lock (sync)
            {
                try
                {
                    if (m_httpBusyDialog != null)
                    {
                        object[] busyInfo = (object[])m_httpBusyDialog.getAttribute();
                        long earliestRemoval = ((javaNet.lang.Long)busyInfo[1]).longValue();
                        if (earliestRemoval <= javaNet.lang.System.currentTimeMillis())
                        {
                            s_navContent.popComponent(m_httpBusyDialog, (Component)null);
                            m_httpBusyDialog = null;
                        }
                        else
                        {
                            ((object[])m_httpBusyDialog.getAttribute())[2] = null;
                            m_httpBusyDialog.removeSelf(earliestRemoval);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        public static void logThreadActivity(SupportClass.ThreadClass currentThread, bool start)
        {
        }

        /// <summary>
        /// PIM access depends only on the pimAccessDialog property.
        /// </summary>
        public virtual int checkForPIM()
        {
            return checkDialogJADProperty(JAD_PROP_PIM_DIALOG);
        }

        /// <summary>
        /// Decides file access from the device policy. Check-permissions allows only when both file
        /// read and file write permissions return 1, else asks for the simple dialog;
        /// extended-dialog uses the fileAccessDialog property but turns not-allowed into the
        /// extended dialog; allowed allows; off uses the property alone. Devices without local
        /// photo support, and unlisted policies, get not-allowed.
        /// </summary>
        public virtual int checkForFileAccess()
        {
            if (!PhoneConstants.NoLocalPhotoSupport)
            {
                switch (PhoneConstants.File_AccessPolicy)
                {
                    case ACCESS_POLICY_CHECK_PERMISSIONS:
                        if (base.checkPermission("javax.microedition.io.Connector.file.read") == 1 && base.checkPermission("javax.microedition.io.Connector.file.write") == 1)
                        {
                            return PIM_OR_FILE_ALLOWED;
                        }
                        return PIM_OR_FILE_SHOW_SIMPLE_DIALOG;
                    case ACCESS_POLICY_EXTENDED_DIALOG:
                        {
                            int dialogSetting = checkDialogJADProperty(JAD_PROP_FILE_DIALOG);
                            if (dialogSetting == PIM_OR_FILE_NOT_ALLOWED)
                            {
                                return PIM_OR_FILE_SHOW_EXTENDED_DIALOG;
                            }
                            return dialogSetting;
                        }
                    case ACCESS_POLICY_ALLOWED:
                        return PIM_OR_FILE_ALLOWED;
                    case ACCESS_POLICY_OFF:
                        return checkDialogJADProperty(JAD_PROP_FILE_DIALOG);
                }
            }
            return PIM_OR_FILE_NOT_ALLOWED;
        }

        /// <summary>
        /// Maps the property ignoring case: NoDialog gives 1, SimpleDialog 2, ExtendedDialog 3; a
        /// missing property or other text gives 0.
        /// </summary>
        private int checkDialogJADProperty(string property)
        {
            string value = getRallaLinAppProperty(property);
            if (value == null)
            {
                return 0;
            }
            if (value.ToUpper().Equals(WMUtils.SafeToUpper(JAD_ENABLED)))
            {
                return 1;
            }
            if (value.ToUpper().Equals(WMUtils.SafeToUpper(JAD_SIMPLE_DIALOG)))
            {
                return 2;
            }
            if (value.ToUpper().Equals(WMUtils.SafeToUpper(JAD_EXTENDED_DIALOG)))
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Returns the stored ignore count, storing 0 first when none exists.
        /// </summary>
        public virtual int getPIMIgnoreCount()
        {
            javaNet.lang.Integer count = (javaNet.lang.Integer)StorageManager.getDataObject_NE(IGNORED_PIM_PERMISSIONS_COUNT);
            if (count == null)
            {
                count = new javaNet.lang.Integer(0);
                setPIMIgnoreCount(0);
            }
            return count.intValue();
        }

        /// <summary>
        /// Shows one fatal error dialog per run with a single OK command; strid -1 selects string
        /// 54. s_guid set to -666 makes componentAction leave the app on its answer.
        /// </summary>
        public virtual void showFatalError(int strid)
        {
            if (s_guid == -666)
            {
                return;
            }
            s_guid = -666;
            if (strid == -1)
            {
                strid = 54;
            }
            javax.microedition.lcdui.Command[] commands = new javax.microedition.lcdui.Command[1];
            commands[0] = PanelController.CMD_ERROR_OK_CENTER;
            DialogBox.Show((ILayoutListener)this, Str.t[strid], commands, false);
        }

        public virtual void setPIMIgnoreCount(int count)
        {
            javaNet.lang.Integer value = new javaNet.lang.Integer(count);
            StorageManager.storeDataObject_NE(IGNORED_PIM_PERMISSIONS_COUNT, value, 0);
        }

        /// <summary>
        /// Final init step; a failure is logged to the error manager, fonts are reinitialized,
        /// initial values are dropped and the splash goes to mode 11.
        /// </summary>
        private void processInitializationFinalStep()
        {
            try
            {
                initStep2(false);
            }
            catch (System.Exception exception)
            {
                ErrorManager.getInstance().addError(106, "Error in processInitialization " + exception.ToString());
                Fonts.inst().initialize(true, false);
                AppCfgMgr.deleteInitialValues();
                SplashScreen.inst().startMode(11);
            }
        }

        /// <summary>
        /// Runs once the initial data arrived. It stores the current version and install ID so
        /// verifyVersion sees no change next time, queues the second server call (job 1) when the
        /// jar has no bundled data, and then finishes startup without waiting for that call. In
        /// both branches an existing config manager is flagged for recreation.
        /// </summary>
        public virtual void processInitialization()
        {
            ResolutionSkinData.dataIsAvailable();
            StorageManager.storeProtectedObject_NE(17, getRallaLinAppProperty("MIDlet-Version") + "." + getRallaLinAppProperty("Patch-Version"));
            StorageManager.storeProtectedObject_NE(19, s_jadUniqueID);
            if (!s_rallalin.checkForDataInJarFile())
            {
                if (appCfgMgr != null)
                {
                    appCfgMgr.m_reCreateManager = true;
                }
                Ticket ticket = Ticket.getTicket(TICKET_SERVER_INIT_PRIO2, 0, (ITicketListener)this);
                ticket.flags &= ~1024;
                ticket.jobID = 1;
                ticket.manager = checkCreateAppCfgMgr();
                WorkerThread.queueBackgroundJob(ticket);
            }
            else if (appCfgMgr != null)
            {
                appCfgMgr.m_reCreateManager = true;
            }
            processInitializationFinalStep();
        }

        /// <summary>
        /// Receives finished background jobs and dispatches on the ticket's state ID: widget list
        /// results first, then a success switch and a failure switch for the other IDs.
        /// </summary>
        public virtual void ticketReturned(Ticket ticket, int errorCode, string message)
        {
            int stateId = Ticket.getTicketStateID(ticket);
            // Widget list results are handled whatever the error code, except code 2. The user
            // data tells which flow started it: a YahooPanel means a config update, and a Ticket
            // means the allocation ticket from TICKET_ALLOC_RALLALIN_SERVER, whose jobParams[1] holds
            // the panel.
            if (stateId == TICKET_GET_WIDGET_LIST)
            {
                if (errorCode == 2)
                {
                    return;
                }
                object userData = ticket.userdata;
                if (userData is YahooPanel)
                {
                    ((YahooPanel)userData).configUpdateDoneSuccessfully();
                }
                else if (userData is Ticket)
                {
                    Ticket allocTicket = (Ticket)ticket.userdata;
                    YahooPanel panel = (YahooPanel)allocTicket.jobParams[1];
                    panel.firstStartOfYahooPanel();
                    YahooPanel.s_comeFromeStartUp = false;
                    if (object.ReferenceEquals(s_rallalin.peekComponent(), panel.m_loginDialog))
                    {
                        s_rallalin.popComponent(panel.m_loginDialogHandle);
                    }
                    panel.m_loginDialog = null;
                    PanelController.smFreeAllStates();
                }
            }
            else if (errorCode == 0)
            {
                switch (stateId)
                {
                    // An async start names its widget in jobParams[0]; without parameters nothing
                    // happens.
                    case TICKET_START_APPLICATION_ASYNC:
                        if (ticket.jobParams != null && ticket.jobParams.Length > 0)
                        {
                            initializeState((string)ticket.jobParams[0]);
                        }
                        break;
                    // Initial data arrived: fonts are initialized when the device data is
                    // available. An available update shows the update screen and ends the chain
                    // here; otherwise processInitialization continues it.
                    case TICKET_GET_INITIAL_DATA:
                        bool dataAvailable = false;
                        try
                        {
                            dataAvailable = PhoneConstants.dataIsAvailable();
                            if (dataAvailable)
                            {
                                Fonts.inst().initialize(true, false);
                            }
                        }
                        catch (System.Exception)
                        {
                            dataAvailable = false;
                        }
                        if (checkCreateAppCfgMgr().isUpdateAvailable(true))
                        {
                            SplashScreen.inst().showUpdate(checkCreateAppCfgMgr().isUpdateMandantory(), checkCreateAppCfgMgr().isVersionSecurityDisabled(), dataAvailable, checkCreateAppCfgMgr().getUpdateURL());
                            return;
                        }
                        processInitialization();
                        break;
                    case TICKET_SERVER_INIT_PRIO2:
                        // After the second init call succeeds, the host is fixed to the current
                        // RallaLin host and FIRST_ICON_CALL_DONE is stored, which lets later starts use
                        // the fast path in init.
                        YHttp.overwriteHost(YHttp.getRallaLinHost());
                        StorageManager.storeDataObject_NE(FIRST_ICON_CALL_DONE, javaNet.lang.Boolean.TRUE, 4);
                        break;
                    // Association succeeded: the widget list is requested with this ticket as user
                    // data, which the widget list branch above uses to finish the first start, and
                    // job processing, blocked by onLoginRequired or WorkerStarter, is released.
                    case TICKET_ALLOC_RALLALIN_SERVER:
                        Ticket widgetListTicket = Ticket.getTicket(TICKET_GET_WIDGET_LIST, 0, (ITicketListener)this);
                        widgetListTicket.flags &= ~1024;
                        widgetListTicket.jobID = 16;
                        widgetListTicket.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
                        widgetListTicket.manager = YahooManager.getInstance(true);
                        widgetListTicket.userdata = ticket;
                        WorkerThread.queueBackgroundJob(widgetListTicket);
                        WorkerThread.doUnBlockJobProcessing();
                        break;
                }
            }
            else
            {
                switch (stateId)
                {
                    // A failed association is reported to the panel in jobParams[1] when one is
                    // there.
                    case TICKET_ALLOC_RALLALIN_SERVER:
                        object[] jobParams = ticket.jobParams;
                        if (jobParams != null && jobParams.Length > 1 && jobParams[1] is YahooPanel)
                        {
                            ((YahooPanel)jobParams[1]).handleAssocRallaLinError();
                        }
                        break;
                    case TICKET_GET_INITIAL_DATA:
                        // Error 8 with a message starting with i and no user data triggers one
                        // more initial check call, its errors ignored. Then the update screen
                        // appears, or splash mode 11 for error 13 and 6 otherwise, and the initial
                        // values are dropped.
                        if (8 == errorCode && message != null && message.StartsWith("i") && ticket.userdata == null)
                        {
                            try
                            {
                                checkCreateAppCfgMgr().doInitialGetCheckCall(new YHttp());
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        if (checkCreateAppCfgMgr().isUpdateAvailable(true))
                        {
                            SplashScreen.inst().showUpdate(checkCreateAppCfgMgr().isUpdateMandantory(), checkCreateAppCfgMgr().isVersionSecurityDisabled(), false, checkCreateAppCfgMgr().getUpdateURL());
                        }
                        else
                        {
                            SplashScreen.inst().startMode(13 == errorCode ? 11 : 6);
                        }
                        AppCfgMgr.deleteInitialValues();
                        break;
                    // A failed second init call drops the initial values, sets the status bar
                    // title and pushes state 143 with flags 1 and 5.
                    case TICKET_SERVER_INIT_PRIO2:
                        AppCfgMgr.deleteInitialValues();
                        setStatusBarTitle(Str.t[39]);
                        object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 143, 0);
                        PanelController.smPushState(usi, -1, (object)null, 1, 5);
                        break;
                }
            }
        }

        /// <summary>
        /// True when both the resolution definition resource and /DeviceParams.dat are bundled. The
        /// probe runs once and its answer is cached; the streams are opened only to test that they
        /// exist and closed at once.
        /// </summary>
        public virtual bool checkForDataInJarFile()
        {
            if (!s_dataFromJarInitialized)
            {
                string deviceParamsFile = "/DeviceParams.dat";
                string resolutionFile = ResolutionSkinData.RES_DEF_FILE;
                InputStream resolutionStream = ResourceReader.getResourceAsStream(resolutionFile);
                InputStream deviceParamsStream = ResourceReader.getResourceAsStream(deviceParamsFile);
                if (resolutionStream != null && deviceParamsStream != null)
                {
                    s_loadDataOutOfJar = true;
                    try
                    {
                        resolutionStream.close();
                        deviceParamsStream.close();
                    }
                    catch (System.IO.IOException)
                    {
                    }
                }
                s_dataFromJarInitialized = true;
            }
            return s_loadDataOutOfJar;
        }

        /// <summary>
        /// Opens url, waits 500 ms, then exits whether or not the request succeeded.
        /// </summary>
        public virtual void openUrlAtStartup(string url)
        {
            try
            {
                base.platformRequest(url);
                WMUtils.Sleep(500);
            }
            catch (ConnectionNotFoundException)
            {
            }
            catch (System.Threading.ThreadInterruptedException)
            {
            }
            exitApp();
        }

        /// <summary>
        /// Starts the association call; its ticket returns to the main instance through
        /// ticketReturned under TICKET_ALLOC_RALLALIN_SERVER.
        /// </summary>
        public static void startAllocRallaLinCall(bool restore, object panel, bool signIn)
        {
            Ticket ticket = Ticket.getUserTicket(TICKET_ALLOC_RALLALIN_SERVER);
            ticket.setTicketListener(s_rallalin);
            YahooManager.getInstance(true).sendAssociateRallaLin(ticket, restore, panel, signIn);
        }

        /// <summary>
        /// Merges the caller's commands with the global menu and returns them sorted by ascending
        /// priority. Global commands are added only outside state 0 of the carousel and when no
        /// lock, popup, flag 256 or loading screen is active: a command for the first notification
        /// at priority -100, a More submenu at 95 (with Home only when neither the carousel nor
        /// state 0 is current), the search command unless on the special panel or under flag 512,
        /// and the carousel command.
        /// </summary>
        public virtual javax.microedition.lcdui.Command[] addGlobalCommands(javax.microedition.lcdui.Command[] cmds)
        {
            s_navContent.peekComponent();
            if (cmds == null)
            {
                cmds = new javax.microedition.lcdui.Command[0];
            }
            javaNet.util.Vector globalCommands = new javaNet.util.Vector(4);
            object[] usi = PanelController.smGetUSI();
            string panelId = PanelController.smGetUSIPanelId(usi);
            int stateId = PanelController.smGetUSIStateId(usi);
            if (!Util.isEqual(panelId, "rallalin-carousel") || stateId != 0)
            {
                if (!PanelController.smIsLocked() && s_navContent.peekComponent() == null && (PanelController.smGetCurrentFlags() & 256) == 0 && !PanelController.loadingScreenRunning())
                {
                    int notificationCount = NavContentArea.getNumOfNotifications(true);
                    if (notificationCount > 0)
                    {
                        object[] notification = s_navContent.getNotification(0, true);
                        if (notification != null)
                        {
                            CommandEx notificationCmd = new CommandEx(notification[NavContentArea.EXTERNAL_NOTIFICATION_DATA_LABEL].ToString(), 4, -100, -1).setFlags(4);
                            notificationCmd.m_UserData = notification;
                            globalCommands.addElement(notificationCmd);
                        }
                    }
                    CommandEx moreCmd;
                    if (!Util.isEqual(panelId, "rallalin-carousel") && PanelController.smGetUSIStateId(usi) != 0)
                    {
                        javax.microedition.lcdui.Command[] subCommands = new javax.microedition.lcdui.Command[5];
                        subCommands[0] = s_cmdGlobYahoo;
                        subCommands[1] = s_cmdGlobMyWidgets;
                        subCommands[2] = s_cmdGlobHome;
                        subCommands[3] = s_cmdGlobHelp;
                        subCommands[4] = s_cmdGlobExit;
                        moreCmd = new CommandEx(Str.t[74], subCommands, 4, 95, -1);
                    }
                    else
                    {
                        javax.microedition.lcdui.Command[] subCommands = new javax.microedition.lcdui.Command[4];
                        subCommands[0] = s_cmdGlobYahoo;
                        subCommands[1] = s_cmdGlobMyWidgets;
                        subCommands[2] = s_cmdGlobHelp;
                        subCommands[3] = s_cmdGlobExit;
                        moreCmd = new CommandEx(Str.t[74], subCommands, 4, 95, -1);
                    }
                    moreCmd.m_flags = 2;
                    globalCommands.addElement(moreCmd);
                    if (!Util.isEqual(panelId, "rallalin-yahoo") && (PanelController.smGetCurrentFlags() & 512) == 0)
                    {
                        if ((PanelController.smGetCurrentFlags() & 1024) == 0)
                        {
                            globalCommands.addElement(s_cmdGlobOneSearch);
                        }
                        else
                        {
                            globalCommands.addElement(s_cmdGlobOneSearchNoShortcut);
                        }
                    }
                    globalCommands.addElement(s_cmdGlobCarousel);
                }
            }
            // Null entries are skipped, so the result can end with empty slots; count marks the
            // filled part, and only that part is sorted.
            javax.microedition.lcdui.Command[] result = new javax.microedition.lcdui.Command[globalCommands.size() + cmds.Length];
            int count = 0;
            for (int i = 0; i < cmds.Length; i++)
            {
                if (cmds[i] != null)
                {
                    result[count++] = cmds[i];
                }
            }
            for (int i = 0; i < globalCommands.size() && count < result.Length; i++)
            {
                if (globalCommands.elementAt(i) != null)
                {
                    result[count++] = (javax.microedition.lcdui.Command)globalCommands.elementAt(i);
                }
            }
            bool sorted = true;
            // Bubble sort on getPriority: lower values move to the front, so the notification
            // command at -100 comes first.
            for (int pass = 0; pass < count - 1; pass++)
            {
                for (int i = 0; i < count - 1; i++)
                {
                    if (result[i].getPriority() > result[i + 1].getPriority())
                    {
                        javax.microedition.lcdui.Command swap = result[i];
                        result[i] = result[i + 1];
                        result[i + 1] = swap;
                        sorted = false;
                    }
                }
                if (sorted)
                {
                    break;
                }
            }
            return result;
        }

        public virtual void raiseAlert(bool vibrate, bool useSound)
        {
            try
            {
                if (vibrate)
                {
                    s_display.vibrate(1000);
                }
                if (useSound)
                {
                    javax.microedition.lcdui.AlertType.INFO.playSound(s_display);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Creates the global commands with priorities from 94 to 100 and key shortcuts for the
        /// carousel, search, home and my-widgets commands. The search command exists twice, with
        /// and without a shortcut, and addGlobalCommands picks the one without under flag 1024;
        /// Exit gets type 2 under the BB menu style.
        /// </summary>
        public static void initializeGlobalCommands()
        {
            s_cmdGlobHelp = new CommandEx(Str.t[31], 4, 99, -1);
            s_cmdGlobExit = new CommandEx(Str.t[17], PhoneConstants.BBMenuStyle ? 2 : 4, 100, -1);
            s_cmdGlobCarousel = new CommandEx(Str.t[72], 4, 98, -1);
            s_cmdGlobCarousel.setShortCut(35);
            s_cmdGlobOneSearchNoShortcut = new CommandEx(Str.t[29], 4, 97, -1);
            s_cmdGlobOneSearch = new CommandEx(Str.t[29], 4, 97, -1);
            s_cmdGlobOneSearch.setShortCut(48);
            s_cmdGlobSettings = new CommandEx(Str.t[80], 4, 97, -1);
            s_cmdGlobHome = new CommandEx(Str.t[73], 4, 96, -1);
            s_cmdGlobHome.setShortCut(53);
            s_cmdGlobMyWidgets = new CommandEx(Str.t[79], 4, 95, -1);
            s_cmdGlobMyWidgets.setShortCut(42);
            s_cmdGlobYahoo = new CommandEx(Str.t[75], 4, 94, -1);
        }

        /// <summary>
        /// Handles global and navigation commands by identity and returns false for anything else.
        /// The navigation open command and the BB action come first; then the active panel may
        /// claim any CommandEx through handleGlobalCommand before the built-ins run. Home reopens
        /// state 0 of the first state's panel, settings and the priority-94 command call
        /// smFreeAllStates(0) before pushing, and a notification command pushes the target state
        /// stored with it.
        /// </summary>
        public virtual bool processCommandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable dsp)
        {
            if (cmd == NavigationBar3.s_cmdOpen || cmd == s_cmdBBAction)
            {
                NavigationBar3.getInstance().actionCmd(null);
                return true;
            }
            if (cmd is CommandEx && PanelController.smGetActiveWidgetInstance().handleGlobalCommand((CommandEx)cmd))
            {
                return true;
            }
            if (cmd == s_cmdGlobCarousel)
            {
                backToCarousel();
                return true;
            }
            if (cmd == s_cmdGlobMyWidgets)
            {
                backToMyWidgets();
                return true;
            }
            if (cmd == s_cmdGlobHome)
            {
                string firstPanelId = PanelController.smGetUSIPanelId(PanelController.smGetFirstStateUSI());
                PanelController.smFreeAllStates(0);
                object[] usi = PanelController.smCreateUSI(firstPanelId, 0, 0);
                PanelController.smPushState(usi, -1);
                return true;
            }
            if (cmd == s_cmdGlobOneSearch || cmd == s_cmdGlobOneSearchNoShortcut)
            {
                return s_rallalin.showOneSearchPopup_old();
            }
            if (cmd == s_cmdGlobSettings)
            {
                PanelController.smFreeAllStates(0);
                object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 142, 0);
                PanelController.smPushState(usi, -1);
                return true;
            }
            if (cmd == s_cmdGlobYahoo)
            {
                PanelController.smFreeAllStates(0);
                object[] usi = PanelController.smCreateUSI("rallalin-frontpage", 0, 0);
                PanelController.smPushState(usi, -1);
                return true;
            }
            if (cmd == s_cmdGlobExit || cmd == s_cmdBBExit)
            {
                leaveApplication();
                return true;
            }
            if (cmd == s_cmdGlobHelp)
            {
                handleHelpCommand();
                return true;
            }
            if (cmd is CommandEx)
            {
                CommandEx commandEx = (CommandEx)cmd;
                if ((commandEx.m_flags & 4) != 0 && commandEx.m_UserData != null)
                {
                    object[] notification = (object[])commandEx.m_UserData;
                    object[] targetState = (object[])notification[NavContentArea.EXTERNAL_NOTIFICATION_DATA_TARGETSTATE];
                    PanelController.smPushState(targetState, -1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens help state 208 with a query of where the user is: HCTXS holds the state ID, HCTXP
        /// the panel ID, HCTXW the active widget ID and HCTXDW the tracked widget, values
        /// URI-encoded and joined with &amp;. In state 3 of panel p with widget p it gives
        /// HCTXS=3&amp;HCTXP=p&amp;HCTXW=p; without a current state the text is empty.
        /// </summary>
        private void handleHelpCommand()
        {
            object[] usi = PanelController.smGetUSI();
            javaNet.lang.StringBuffer helpContext = new javaNet.lang.StringBuffer(127);
            if (usi != null)
            {
                string panelId = PanelController.smGetUSIPanelId(usi);
                PanelController activePanel = PanelController.smGetActiveWidgetInstance();
                int stateId = PanelController.smGetUSIStateId(usi);
                helpContext.append("HCTXS");
                helpContext.append('=');
                helpContext.append(stateId);
                if (panelId != null)
                {
                    helpContext.append('&');
                    helpContext.append("HCTXP");
                    helpContext.append('=');
                    helpContext.append(com.yahoo.go.browser.client.BrowserPanel.encodeURIParam(panelId));
                }
                if (activePanel != null)
                {
                    string widgetId = activePanel.getWidgetId();
                    if (widgetId != null)
                    {
                        helpContext.append('&');
                        helpContext.append("HCTXW");
                        helpContext.append('=');
                        helpContext.append(com.yahoo.go.browser.client.BrowserPanel.encodeURIParam(widgetId));
                    }
                }
                string currentWidget = DataTracking.getCurrWidget();
                if (currentWidget != null)
                {
                    helpContext.append('&');
                    helpContext.append("HCTXDW");
                    helpContext.append('=');
                    helpContext.append(com.yahoo.go.browser.client.BrowserPanel.encodeURIParam(currentWidget));
                }
            }
            object[] helpUsi = PanelController.smCreateUSI("rallalin-yahoo", 208, 0);
            PanelController.smPushState(helpUsi, -1, (object)helpContext.ToString());
        }

        /// <summary>
        /// Body of the WT starter thread. Under the start/stop monitor it raises s_cancelStop and,
        /// if workers are not running yet, initializes storage when phone parameters exist (errors
        /// ignored), initializes YHttp, starts the workers and verifies the phone number when that
        /// is needed. Holding the monitor keeps dostopWorkerThread from running in the middle of
        /// this.
        /// </summary>
        private class WorkerStarter : IThreadRunnable
        {
            public virtual void run()
            {
                lock (RallaLin.s_start_stop_monitor)
                {
                    RallaLin.s_cancelStop = true;
                    if (!RallaLin.s_workerInitialized)
                    {
                        try
                        {
                            if (RallaLin.s_rallalin.checkCreateAppCfgMgr().phoneParamsInitalized())
                            {
                                RallaLin.setStorageInitValues();
                                StorageManager.init();
                            }
                        }
                        catch (RecordStoreFullException)
                        {
                        }
                        catch (RecordStoreException)
                        {
                        }
                        catch (System.Exception)
                        {
                        }
                        YHttp.initialize();
                        // When a login-required dialog was pending at the last shutdown, job
                        // processing is blocked before the workers start, so no network job runs
                        // until the user signs in again and TICKET_ALLOC_RALLALIN_SERVER unblocks it.
                        javaNet.lang.Boolean loginRequired = (javaNet.lang.Boolean)StorageManager.getDataObject_NE(LOGIN_REQUIRED);
                        if (loginRequired != null && loginRequired.booleanValue())
                        {
                            WorkerThread.doBlockJobProcessing();
                        }
                        WorkerThread.s_stopWorkerThreads = false;
                        WorkerThread.initializeWorkers();
                        RallaLin.s_workerInitialized = true;
                        if (YahooManager.needToVerifyMSISDN())
                        {
                            RallaLin.verifyMSISDNNow();
                        }
                    }
                }
                RallaLin.logThreadActivity(SupportClass.ThreadClass.Current(), false);
            }
        }

        /// <summary>
        /// Issues the pending tel: request away from the caller's thread; a
        /// ConnectionNotFoundException is ignored.
        /// </summary>
        private class PhoneCallRunnable : IThreadRunnable
        {
            private RallaLin owner;

            public PhoneCallRunnable(RallaLin owner)
            {
                this.owner = owner;
            }

            public virtual void run()
            {
                try
                {
                    owner.platformRequest(owner.m_openURLString);
                }
                catch (ConnectionNotFoundException)
                {
                }
            }
        }

        /// <summary>
        /// Issues m_openURLString like PhoneCallRunnable but ignores every exception;
        /// componentAction starts it from the tel: confirmation branch.
        /// </summary>
        private class PlatformRequestRunnable : IThreadRunnable
        {
            private RallaLin owner;

            public PlatformRequestRunnable(RallaLin owner)
            {
                this.owner = owner;
            }

            public virtual void run()
            {
                try
                {
                    owner.platformRequest(owner.m_openURLString);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
