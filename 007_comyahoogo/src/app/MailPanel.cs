namespace com.yahoo.go.app {
using System;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using skinui = com.yahoo.go.skinui;
using Command = javax.microedition.lcdui.Command;

/// <summary>
/// Mail panel of the portal. Each screen is a state, each state carries a state-data array whose
/// slot meanings depend on the state, and a mode refines the state. All component actions and
/// dialog results arrive in componentAction and are told apart by the current state and mode.
/// </summary>
public partial class MailPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener,
    IIdleTimeListener {
    internal const int MBOOSTER_MAX_INSTANCES = 1;

    /// <summary>
    /// WIDGET_ID from Carousel to be used in configuration file.
    /// </summary>
    public const string WIDGET_ID = "rallalin-mail";

    //a constant to a limit of conversations to be shown per page in the overview state
    private const int MAX_ON_PAGE = 50;

    /// <summary>
    /// USI Actions
    /// </summary>

    private const int ACTION_INTERNAL_ERROR = 255; //issue an internal error message
    /// <summary>
    /// Action ids share one switch in componentAction, so every value must be unique within this
    /// panel. ACTION_INTERNAL_ERROR (255) is outside the range of the others.
    /// </summary>
    private const int ACTION_EMAIL_SELECTED = 0; //the User selects an email in overview
    private const int ACTION_MORE_EMAIL = 5; //the User selects "see more" in email detail view
    private const int ACTION_OPEN_IMG_ATTACHMENT = 6; //User selects an image attachment for opening
    private const int ACTION_NEXT_50 = 8; //User wants to see the next 50/... mails in overview
    private const int ACTION_START_TEXT_EDIT = 9; //User starts to edit the email's body text in composing view
    private const int ACTION_ADD_RECIPIENT = 11; //User wants to add more mail recipients in the composing view
    private const int ACTION_REMOVE_RECIPIENT = 12; //User wants to remove mail recipients in the composing view
    private const int ACTION_ADD_SUBJECT = 13; //User wants to add a mail subject in the composing view
    private const int ACTION_REMOVE_CC = 14; //User wants to remove CCs in the composing view
    private const int ACTION_ADD_CC = 15; //User wants to add a CC in the composing view
    private const int ACTION_PREV_50 = 16; //User wants to see the previous 50/... mails in overview
    private const int ACTION_COMPOSE_EMAIL = 17; //User wants to switch to the compose email view
    private const int ACTION_SIGNUP = 20; //The User incompletely configured the mail account and should continue with signup
    private const int ACTION_CHECK_ACTIVATION = 21; //The User should be sent to the activation check page
    private const int ACTION_SELECT_FOLDER = 22; //The User wants to switch to a different folder
    private const int ACTION_MOVE_TO_FOLDER = 23; //The User wants to move an email to another folder
    private const int ACTION_MULTIPLE_MOVE_TO_FOLDER = 24; //The User wants to move the marked emails to another folder
    private const int ACTION_SELECT_FROM = 25; //User selects sender for replying
    private const int ACTION_BODY_LINK = 26; //User wants to open a url in email detail view
    private const int ACTION_OPEN_ATTACHMENT_IN_BROWSER = 27; //User has a message open, selects to open urls in URLs-Attachment list
    private const int ACTION_MARKASREAD = 28; // User wants to mark marked mail as read
    private const int ACTION_MARKASUNREAD = 29; // User wants to mark marked mail as unread
    private const int ACTION_JUMP_TO_FIRST_ATTACHMENT = 30; // User wants to jump to the first attachment
    private const int ACTION_COMPOSER_RECIPIENT = 31; // User performs actions on a receipient in the composer
    private const int ACTION_COMPOSER_SEND = 32; // User wants to send an e-mail he has composed
    private const int ACTION_COMPOSER_BACK_TO_CAROUSEL = 33; // User wants to go back to the carousel
    private const int ACTION_COMPOSER_SENDING = 34; // Indicates that the E-mail an e-mail is being sent
    private const int ACTION_ADD_BCC = 35; //User wants to add a BCC in the composing view
    private const int ACTION_REMOVE_BCC = 36; //User wants to remove BCCs in the composing view
    private const int ACTION_CAPTCHA_RESPONSE = 37; //Respond to a captcha with the captcha response
    private const int ACTION_MAIL_SETTINGS_ALERTS = 39; // User wants to change the settings>alerts panel
    private const int ACTION_MAIL_SETTINGS_CONNECTION_RESUME = 40; // User changes settings>mail connection to resume
    private const int ACTION_MAIL_SETTINGS_CONNECTION_STOP = 41; // User changes settings>mail connection to stop
    private const int ACTION_MAIL_SETTINGS_DO_ALERT = 42; // User changes settings>mail alert to true
    private const int ACTION_MAIL_SETTINGS_DO_NOT_ALERT = 43; // User changes settings>mail alert to false
    private const int ACTION_MAIL_SETTINGS_PUSH_EMAIL = 44; // User changes settings>mail settings to push email
    private const int ACTION_MAIL_SETTINGS_PUSH_EMAIL_ON = 45; // User changes settings>mail push email to true
    private const int ACTION_MAIL_SETTINGS_PUSH_EMAIL_OFF = 46; // User changes settings>mail push email to false
    private const int ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION = 47;
    private const int ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_ON = 48;
    private const int ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_OFF = 49;

    /// <summary>
    /// USI States
    /// Note that the states are ordered such that the more a state is "above" another
    /// the more its value approaches 0.
    /// </summary>

    private const int STATE_EMAIL_DETAIL = 2; //The User is in "show one conversation panel" view
    private const int STATE_EMAIL_ATTACHMENT = 3; //The User is in "view attachment items" view
    public const int STATE_EMAIL_COMPOSER = 4; //The User is in "show Email write-tab" state
    /// <summary>
    /// STATE_CAPTCHA_REQUEST is handled by the same dialog-result branch as both composer states.
    /// </summary>
    private const int STATE_CAPTCHA_REQUEST = 5;
    private const int EXT_STATE_EMAIL_DETAIL = 6;
    private const int EXT_STATE_EMAIL_COMPOSER = 7;
    /// <summary>
    /// The settings states are far from the mail states, so new mail states can take 8 to 21
    /// without a clash.
    /// </summary>
    private const int STATE_MAIL_ALERT_SETTINGS = 22;
    private const int STATE_MAIL_PUSH_EMAIL_SETTINGS = 23;
    private const int STATE_MAIL_ASK_FOR_CONFIRMATION_SETTINGS = 24;

    private MailManager m_mailMan;

    /// <summary>
    /// USI modes
    /// </summary>
    private const int MODE_DEFAULT = 0; //default mode of the MailPanel
    /// <summary>
    /// Mode values overlap across contexts. 2 is both MODE_COMPOSE_MESSAGE and MODE_MOVE_EMAIL, 4
    /// is both MODE_ADD_CCS and MODE_NEWEMAIL, and 7 is both MODE_CONTINUE and MODE_MOVE_EMAILS. A
    /// mode is only meaningful together with the current state.
    /// </summary>
    private const int MODE_ADD_SUBJECT = 1; //mode "add subject"
    private const int MODE_COMPOSE_MESSAGE = 2; //mode "compose an email message"
    private const int MODE_ADD_RECIPIENTS = 3; //mode "add an additional/first recipient"
    private const int MODE_ADD_CCS = 4; //mode "add a new carbon copy recipient"
    private const int MODE_CONTINUE = 7; //continue writing the current mail
    private const int MODE_ADD_BCCS = 8; //mode "add a new blind carbon copy recipient"

    //the mode that is signaling that we want to move an email
    //note that a comparison to STATE_EMAIL_DETAIL should be made as well if
    //the detail mail should be moved.
    private const int MODE_MOVE_EMAIL = 2;
    //the mode that is signaling that we want to create a new email
    private const int MODE_NEWEMAIL = 4;

    /// <summary>
    /// Multi-select mode in the overview. Selecting a mail toggles its mark instead of opening it.
    /// </summary>
    private const int MODE_EMAIL_SELECTION = 5;
    //the mode that signals that we want to move multiple emails
    //note that a comparison to the overview state should be made aswell,
    //if these mails are supposed to be moved in the overview
    private const int MODE_MOVE_EMAILS = 7;


    //states data

    //STATEDATA_OVERVIEW_FID is the folder ID of the shown email folder
    private const int STATEDATA_OVERVIEW_FID = 0;

    //STATEDATA_OVERVIEW_STARTIDX is used to show a set of up to 50 emails in the overview
    //STATEDATA_OVERVIEW_STARTIDX is the index of the first email to be shown in the
    //folder STATEDATA_OVERVIEW_FID which should be shown in the overview
    private const int STATEDATA_OVERVIEW_STARTIDX = 1;

    //STATEDATA_OVERVIEW_TOTAL is the total number of emails in the current folder.
    private const int STATEDATA_OVERVIEW_TOTAL = 2;

    //STATEDATA_OVERVIEW_UNREAD is the number of unread mails in the current folder.
    private const int STATEDATA_OVERVIEW_UNREAD = 3;

    //STATEDATA_EMAIL_ATTACHMENT_DATA contains the vector with data for attachments
    //so they can be preseted
    private const int STATEDATA_EMAIL_ATTACHMENT_DATA = 0;

    //STATEDATA_EMAIL_ATTACHMENT_SAVEDFLAG this flag is set to true if the
    //user has saved at least to 1 attachment so the Email Attachment panel will not try to
    //send the user to the Attachment folder if he tries to leave the panel without
    //saving the attachment
    private const int STATEDATA_EMAIL_ATTACHMENT_SAVEDFLAG = 1;

    //STATEDATA_EMAIL_DETAIL_HEADER is a vector containing the email headers
    public const int STATEDATA_EMAIL_DETAIL_HEADER = 0;

    //STATEDATA_EMAIL_DETAIL_DATA is a vector containing the email body
    public const int STATEDATA_EMAIL_DETAIL_DATA = 1;

    //STATEDATA_EMAIL_DETAIL_CHARS is the number of characters n the body displayed
    public const int STATEDATA_EMAIL_DETAIL_CHARS = 2;

    /// <summary>
    /// STATEDATA_EMAIL_DETAIL_DETAILFLAG tells, if detail or preview should be displayed,
    /// or if it has already been loaded.
    /// It is one of the DETAIL_*-constants.
    /// </summary>
    public const int STATEDATA_EMAIL_DETAIL_DETAILFLAG = 3;

    /// <summary>
    /// Detail state data has six slots, 0 to 5: header, body, chars, detail flag, bookmark and
    /// total.
    /// </summary>
    public const int ARRAY_LENGTH_STATEDATA_EMAIL_DETAIL = 6;

    /// <summary>
    /// Holds the scroll or selection position so the detail view can be restored after a pushed
    /// screen, such as an attachment or link, returns.
    /// </summary>
    public const int STATEDATA_EMAIL_DETAIL_BOOKMARK = 4;

    public const int STATEDATA_EMAIL_DETAIL_TOTAL = 5;

    //composer states data
    public const int STATEDATA_EMAIL_COMPOSER_RECIPIENTS = 0;
    /// <summary>
    /// Composer slots run 0 to 14, which gives COUNT_STATE_DATA_COMPOSER = 15. A new slot must
    /// raise that count and be placed below it.
    /// </summary>
    public const int STATEDATA_EMAIL_COMPOSER_CCS = 1;
    /// <summary>
    /// Written in the ACTION_SELECT_FROM case by its literal index 2. Renumbering this slot breaks
    /// that case.
    /// </summary>
    public const int STATEDATA_EMAIL_COMPOSER_CONTACT = 2;
    public const int STATEDATA_EMAIL_COMPOSER_SUBJECT = 3;
    public const int STATEDATA_EMAIL_COMPOSER_BODY = 4;
    public const int STATEDATA_EMAIL_COMPOSER_ORIGINALBODY = 5;
    public const int STATEDATA_EMAIL_COMPOSER_FWDFID = 6;
    public const int STATEDATA_EMAIL_COMPOSER_FWDMID = 7;
    public const int STATEDATA_EMAIL_COMPOSER_REPLYFID = 8;
    public const int STATEDATA_EMAIL_COMPOSER_REPLYMID = 9;
    public const int STATEDATA_EMAIL_COMPOSER_CAPTCHAREQUEST = 10;
    /// <summary>
    /// When it holds an object[], element 1 is a recipient count, which is decremented after a
    /// recipient is removed.
    /// </summary>
    public const int STATEDATA_EMAIL_COMPOSER_BOOKMARK = 11;
    public const int STATEDATA_EMAIL_COMPOSER_SHOW_CCS = 12;
    public const int STATEDATA_EMAIL_COMPOSER_BCCS = 13;
    /// <summary>
    /// Written in the ACTION_SELECT_FROM case by its literal index 14 as the continue flag.
    /// </summary>
    public const int STATEDATA_EMAIL_COMPOSER_SENDER_SELECTED = 14;
    public const int COUNT_STATE_DATA_COMPOSER = 15;

    /// <summary>
    /// Selects which fetch precedes the composer: reply, reply-all or forward.
    /// </summary>
    private const int FETCH_AND_REPLY = 0;
    private const int FETCH_AND_REPLYALL = 1;
    private const int FETCH_AND_FORWARD = 2;

    //tickets
    private const int TICKET_GET_EMAIL = 1;
    private const int TICKET_GET_OVERVIEW = 2;
    private const int TICKET_SEND_EMAIL = 3;
    private const int TICKET_SET_READ = 4;
    private const int TICKET_GET_ATTACHMENT = 5;
    private const int TICKET_FETCH_FOR_REPLY = 6;
    private const int TICKET_FETCH_FOR_REPLY_ALL = 7;
    private const int TICKET_FETCH_FOR_FORWARD = 9;
    public const int TICKET_UPDATE_CACHE = 10;
    private const int TICKET_CHECK_ACTIVATION = 11;
    private const int TICKET_MOVE_EMAIL = 12;
    private const int TICKET_CHECKFORCHANGES = 13;
    private const int TICKET_REFRESH = 14;
    public const int TICKET_BODY_SNIPPET = 15;
    public const int TICKET_INITIALIZE = 16;
    public const int TICKET_FETCH_NEWMAILS = 17;
    public const int TICKET_IGNORE = 255;

    /// <summary>
    /// Number of body characters shown per step in the detail view.
    /// </summary>
    public const int EMAIL_DETAIL_CHARS = 3000;

    public const int IDX_COMPOSE_TO = 0;
    public const int IDX_COMPOSE_SUBJECT = 1;
    public const int IDX_COMPOSE_BODY = 2;
    public const int IDX_COMPOSE_CCS = 3;
    public const int ARRAY_LENGTH_COMPOSE = 4;

    //indices into a mail array
    private const int INDEX_MAIL_MID = 0;
    private const int INDEX_MAIL_FID = 1;
    private const int INDEX_MAIL_NAME = 2;
    private const int INDEX_MAIL_ADDRESS = 3;
    private const int INDEX_MAIL_DATE = 4;
    private const int INDEX_MAIL_SUBJECT = 5;
    private const int INDEX_MAIL_ATTRIBUTES = 6;
    private const int INDEX_MAIL_DELIVEREDTO = 7;
    private const int INDEX_MAIL_TO = 8;
    private const int INDEX_MAIL_CC = 9;
    private const int INDEX_MAIL_BODY = 11;
    private const int INDEX_MAIL_HASMORE = 12;
    private const int INDEX_MAIL_ATTACHMENT = 13;
    private const int ARRAY_LENGHT_MAIL = 14;


    /// <summary>
    /// USI Content
    /// </summary>
    public static readonly object[] EXT_USI_EMAIL_DETAIL_VIEW;

    public static readonly object[] EXT_USI_EMAIL_COMPOSER;

    //************************ Variables *******************************

    //Contains all global UI components used by MailPanel
    //Currently used to hold the pop-up windows.
    //must be destroyed at toScaledState()
    private Component m_clipboard;

    //m_popup and m_popupId are used for the folder pop up
    private Component m_popup;
    /// <summary>
    /// Id returned when the folder pop-up is pushed. popComponent needs it to close that pop-up
    /// before the chosen action runs.
    /// </summary>
    private int m_popupId;

    private Layout m_passion_center;

    //reference to the passion center gets set whenever the
    //passion center gets redrawn.
    //This is required to
    //ex: add a contact, etc. in the middle of editing
    //email

    private FTIControl m_loadingControl;

    /// <summary>
    /// Time of the last content display. It is restored from "mail.updatets" in the constructor, or
    /// set to the current time when nothing is stored.
    /// </summary>
    private long m_lastUpdate = 0L; //The timestamp of the last time the content was displayed. Default = 0.

    public static readonly string NOTIFICATION_ID;
    private string m_loadingTitle = null;

    private int m_folderIndex = -1;
    private int m_selectedEmailsCounter = 0;
    private int m_selectedEmailsTotal = 0;
    private string m_title;
    private object tempStateData;

    /// <summary>
    /// Keep track of the "form fields" so they can be accessed by the indexByEvent for listeners.
    /// </summary>
    private int m_indexOfToControl = 0;
    private int m_indexOfCCControl = 0;
    private int m_indexOfBCCControl = 0;
    private int m_indexOfSubjectControl = 0;
    private int m_indexOfMessageControl = 0;

    private ImageHolder mImageHolderCheck;
    private ImageHolder mImageHolderUncheck;
    /// <summary>
    /// Storage key of the saved composer draft. It is deleted whenever the user discards the draft.
    /// </summary>
    private const string s_composeIdx = "compma";

    /// <summary>
    /// First element of the {flag, index} pair attached to a remove-recipient dialog. It says which
    /// list the index refers to.
    /// </summary>
    private const int FLAG_REMOVE_TO = 0;
    private const int FLAG_REMOVE_CC = 1;
    private const int FLAG_REMOVE_BCC = 2;

    /// <summary>
    /// Prevents a second send while one is running. Only the CANCEL result resets it.
    /// </summary>
    private bool m_sendMailInProgress = false;
    private bool m_shouldPersistState = false;

    /// <summary>
    /// Private, so instances come only from getInstance. Each construction registers the ticket,
    /// midlet-event and idle listeners and starts a new initialize request. Two live instances
    /// would therefore double these registrations.
    /// </summary>
    private MailPanel() : base() {
        m_mailMan = MailManager.getInstance();
        m_mailMan.setTicketListener(this);
        Ticket ticket = Ticket.getUserTicket(TICKET_INITIALIZE, this);
        m_mailMan.initialize(ticket);
        setLoadingTitle(ticket, Str.t[1379]);
        RallaLin.addMidletEventListener(this);
        UITimerThread.addIdleListener(this, 4);
        // A missing timestamp is treated as "updated now" rather than 0, so a first start does not
        // count as stale.
        javaNet.lang.Long lastUpdate = (javaNet.lang.Long) StorageManager.getDataObject_NE("mail.updatets");
        if (lastUpdate == null) {
            m_lastUpdate = javaNet.lang.System.currentTimeMillis();
        } else {
            m_lastUpdate = lastUpdate.longValue();
        }
    }

    /// <summary>
    /// Held weakly so the panel can be collected when the midlet is not using it. getInstance then
    /// builds a fresh one.
    /// </summary>
    private static RallaLinWeakReference sWeakRef;

    /// <summary>
    /// getInstance is the standard access method for the MailPanel
    /// Do not call the MailPanel constructor directly.
    /// This method uses a weak reference to allow garbage collection if the midlet is not using the MailPanel
    /// In general do not store the return value of this method to retain a strong reference to the midlet.
    /// (Store a weak reference in stead).
    /// </summary>
    /// <returns> a MailPanel
    /// </returns>
    public static MailPanel getInstance() {
        // If the referent has been collected, getInstance constructs and reinitializes a new panel
        // rather than returning null.
        MailPanel mailPanel = null;
        if (sWeakRef != null) {
            mailPanel = (MailPanel) sWeakRef.get();
        }

        if (mailPanel == null) {
            mailPanel = new MailPanel();
            sWeakRef = new RallaLinWeakReference(mailPanel);
        }

        return mailPanel;
    }

    /// <summary>
    /// hasInstance allows to check whether an instance of MailPanel has already been instantiated.
    /// </summary>
    /// <returns> true if a object of class MailPanel has already been instantiated, false otherwise. </returns>
    public static bool hasInstance() {
        bool ret = false;

        // The type test also rejects a collected referent, because get() then returns null.
        if (sWeakRef != null && sWeakRef.get() is MailPanel) {
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// This method is called whenever a panel is cached to the system. (e.g. when RallaLin tosses the panel because it is idle).
    /// </summary>
    public override void notifyDestroyed() {
        //Implement explicit code so that all resources the midlet is using are release
        //No use of super.notifyDestroyed(), because this call would deregister QuickLinks and give away the TTP quick link command.
        Ticket ticket = Ticket.getUserTicket(TICKET_UPDATE_CACHE);
        // Checks for pending mail commands under an update-cache ticket. The loading title then
        // says whether work is still queued.
        bool cmdPending = m_mailMan.checkForPendingCommands(ticket, true);

        setLoadingTitle(ticket, cmdPending ? Str.t[1384] : Str.t[1379]);
        // Undoes the listener registrations made in the constructor, so the discarded panel
        // receives no more events.
        RallaLin.deregisterMidletEventListener(this);
        UITimerThread.removeIdleListener(this);
        try {
            // Any exception from persisting is ignored, so the rest of teardown is not interrupted
            // by a storage failure.
            m_mailMan.persistDelayedStore();
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Use this method to open the contact selection for adding mail recipients.
    /// The current composer state is kept with the given mode, and the
    /// contact selection is pushed with the recipients list of the given index.
    /// </summary>
    /// <param name="mode"> the composer mode to return to. </param>
    /// <param name="receiptsID"> index of the recipients list in the composer state data. </param>
    private void actionOpenAddContact(int mode, int receiptsID) {
        // The same state-data array is kept in the replaced state and the bookmark is written into
        // it first, so the composer reopens at the same position.
        object[] wStateData = (object[]) smGetStateData();

        // update the bookmark
        if (m_passion_center != null) {
            wStateData[STATEDATA_EMAIL_COMPOSER_BOOKMARK] = m_passion_center.getBookmarkFromState();
        }

        // Rewrites the current state with the requested mode. When the contact screen pops, the
        // composer knows which list the picked contacts belong to.
        smReplaceState(smCreateUSI(WIDGET_ID, m_currentState, mode),
            -1, smGetStateData(), 0);

        // The recipient Vector itself is passed to the contact screen, so the contact selection
        // receives the composer's list for that field.
        smPushState(smCreateUSI("rallalin-yahoo", 110, 0),
            -1, wStateData[receiptsID],
            257);
    }

    public override bool componentAction(Layout layout, Component item) {
        // Returns at once if the base class consumed the action. This method itself ends by
        // returning true in every other case.
        if (base.componentAction(layout, item)) {
            return true;
        }

        //global OK and CANCEL actions
        if (item == DialogBox.RESULT_CUSTOM) {
            DialogBox.Cancel();
            commandAction((Command)item.getAttribute(), null);
            return true;
        }

        // Process unique mail panel actions
        switch (item.getActionId()) {
        case ACTION_SIGNUP:
            showSignUp();
            break;
        case ACTION_CHECK_ACTIVATION:
            showCheckActivation();
            break;
        case ACTION_COMPOSE_EMAIL:
            //changing state to compose email only if mail is enabled else display an error message
            if (RallaLin.s_rallalin.isMailServiceStopped()) {
                showMessage(1, Str.t[569], new int[1]);
            } else {
                // Returns right away, so the dialog-result handling below never sees this item.
                setState(STATE_EMAIL_COMPOSER, createComposerDefaultData());
                return true;
            }

            break;

        case ACTION_JUMP_TO_FIRST_ATTACHMENT:
            if (m_passion_center != null) {
                //the content item having been selected when the bookmark is set
                if (item.getAttribute() != null && item.getAttribute() is Component) {
                    m_passion_center.selectItem((Component) item.getAttribute());
                }
            }

            break;
        case ACTION_SELECT_FROM:
            DropDownControl2 ctrl = (DropDownControl2) item;
            // The chosen mailbox becomes the sender. The header shows the sender label followed by
            // the mailbox text.
            FTIControl mailBoxCtrl = (FTIControl) ctrl.getDropDownListLayout().getSelectedItem();

            object[] sd = (object[]) smGetStateData();
            sd[2] = mailBoxCtrl.getAttribute();
            sd[14] = javaNet.lang.Boolean.TRUE; //continue flag
            javaNet.lang.StringBuffer dtxt;
            dtxt = new javaNet.lang.StringBuffer();
            dtxt.append("{M}");
            dtxt.append(Str.t[1303]);
            dtxt.append("{m}");
            dtxt.append(" ");
            dtxt.append(mailBoxCtrl.getText());
            ctrl.getDropDownHeader().setText(dtxt.ToString());

            break;

        case ACTION_EMAIL_SELECTED:
            // Indices are refreshed first so the focused item matches the mail list before it is
            // read.
            setOverviewIndices();
            if (m_currentState == 0) {
                if (smGetUSIModeId(smGetUSI()) == MODE_EMAIL_SELECTION) {
                    selectionChangedOnMarkMailsList(layout, (FTIControl) item);
                    skinui.SkinManager.inst()
                        .invalidateCommands();
                    skinui.SkinManager.inst()
                        .redrawControl(item);
                } else {
                    object[] wStateData3 = (object[]) smGetStateData();
                    // Passes the folder total so the detail view can page through the folder.
                    int wTotal = ((javaNet.lang.Integer) wStateData3[STATEDATA_OVERVIEW_TOTAL])
                        .intValue();
                    object[] wNextState2 = (object[]) item.getAttribute();
                    actionOpenEmail(wNextState2, wTotal);
                }
            }

            break;

        case ACTION_SELECT_FOLDER:

            string newFID = (string) item.getAttribute();
            // The folder pop-up is closed and dropped before the folder is opened.
            RallaLin.s_rallalin.popComponent(m_popupId);
            m_popup = null;
            actionOpenFolder(newFID);
            break;

        case ACTION_MOVE_TO_FOLDER:
            string toFolderId = (string) item.getAttribute();

            RallaLin.s_rallalin.popComponent(m_popupId);
            m_popup = null;

            // In the detail view the open mail is moved. In the overview the focused mail is
            // moved.
            if (m_currentState == STATE_EMAIL_DETAIL) {
                object[] state = (object[]) smGetStateData();
                object[] message = (object[]) state[STATEDATA_EMAIL_DETAIL_HEADER];
                actionMoveEmail(toFolderId,
                    (string)message[INDEX_MAIL_MID],
                    (string)message[INDEX_MAIL_FID]);
            } else if (m_currentState == 0) {
                object[] wNextState = getFocusedMail();
                actionMoveEmail(toFolderId, (string) wNextState[INDEX_MAIL_MID],
                    (string) wNextState[INDEX_MAIL_FID]);
            }

            // Returns without the generic dialog handling below, so the mode check there does not
            // run for this item.
            return true;

        case ACTION_MULTIPLE_MOVE_TO_FOLDER:
            string toFolderIdMultiple = (string) item.getAttribute();

            RallaLin.s_rallalin.popComponent(m_popupId);
            m_popup = null;

            // Nothing happens when no mail is marked.
            int marked = anyMarkedEmails(m_passion_center);

            if (marked > 0) {
                actionMoveEmails(marked, toFolderIdMultiple);
            }

            return true;
        case ACTION_NEXT_50:
            shift(true);
            break;
        case ACTION_PREV_50:
            shift(false);
            break;
        case ACTION_MORE_EMAIL:
            actionOpenEmailMore();
            break;
        case ACTION_OPEN_IMG_ATTACHMENT:
            object[] wStateData = (object[]) smGetStateData();
            // The bookmark is saved before leaving, so returning from the attachment restores the
            // position.
            wStateData[STATEDATA_EMAIL_DETAIL_BOOKMARK] = m_passion_center.getBookmarkFromState();
            actionOpenImageAttachment(item.getAttribute());
            break;
        case ACTION_OPEN_ATTACHMENT_IN_BROWSER: //open url
            object[] wStateData2 = (object[]) smGetStateData();
            wStateData2[STATEDATA_EMAIL_DETAIL_BOOKMARK] = m_passion_center.getBookmarkFromState();
            object[] wLinkDataUSI = (object[]) item.getAttribute();

            // Link data is a positional array: 1 is the URL, 3 the referrer and 4 the mail folder
            // id.
            string wUrl = (string)wLinkDataUSI[1];
            string wReferrerURL = (string)wLinkDataUSI[3];
            string wMailFID = (string)wLinkDataUSI[4];

            actionOpenURL(wUrl, wReferrerURL, wMailFID, true, true);
            break;
        case ACTION_ADD_SUBJECT:
            //update the bookmark
            //STATEDATA_EMAIL_COMPOSER_SUBJECT contains the Subject of the message
            object[] wStateData4 = (object[]) smGetStateData();

            if (m_passion_center != null) {
                wStateData4[STATEDATA_EMAIL_COMPOSER_BOOKMARK] = m_passion_center.getBookmarkFromState();
            }

            actionAddSubject((string) wStateData4[STATEDATA_EMAIL_COMPOSER_SUBJECT]);
            break;

        case ACTION_START_TEXT_EDIT:
            object[] wStateData5 = (object[]) smGetStateData();

            if (m_passion_center != null) {
                wStateData5[STATEDATA_EMAIL_COMPOSER_BOOKMARK] = m_passion_center.getBookmarkFromState();
            }

            actionComposeMessage((string) wStateData5[STATEDATA_EMAIL_COMPOSER_BODY]);
            break;

        case ACTION_ADD_RECIPIENT:
            actionOpenAddContact(MODE_ADD_RECIPIENTS, STATEDATA_EMAIL_COMPOSER_RECIPIENTS);
            break;

        case ACTION_REMOVE_RECIPIENT:
            object[] wStateData12 = (object[]) smGetStateData();

            if (m_passion_center != null) {
                wStateData12[STATEDATA_EMAIL_COMPOSER_BOOKMARK] = m_passion_center.getBookmarkFromState();
            }

            javaNet.lang.Integer wIdx8 = ((javaNet.lang.Integer)item.getAttribute());

            // The confirm dialog carries {FLAG_REMOVE_TO, index}. Removal happens only on YES, in
            // the composer branch below.
            m_clipboard = DialogBox.Show(this,
                Str.t[564],
                12);

            m_clipboard.setAttribute(new object[]{
                new javaNet.lang.Integer(FLAG_REMOVE_TO), wIdx8
            });

            m_clipboard.setActionId(ACTION_COMPOSER_RECIPIENT);
            break;
        case ACTION_ADD_CC:
            actionOpenAddContact(MODE_ADD_CCS, STATEDATA_EMAIL_COMPOSER_CCS);
            break;

        case ACTION_REMOVE_CC:
            object[] wStateData9 = (object[]) smGetStateData();

            if (m_passion_center != null) {
                wStateData9[STATEDATA_EMAIL_COMPOSER_BOOKMARK] = m_passion_center.getBookmarkFromState();
            }

            javaNet.lang.Integer wIdx9 = ((javaNet.lang.Integer)item.getAttribute());

            m_clipboard = DialogBox.Show(this,
                Str.t[564],
                12);

            m_clipboard.setAttribute(new object[]{
                new javaNet.lang.Integer(FLAG_REMOVE_CC), wIdx9
            });

            m_clipboard.setActionId(ACTION_COMPOSER_RECIPIENT);
            break;

        case ACTION_ADD_BCC:
            actionOpenAddContact(MODE_ADD_BCCS, STATEDATA_EMAIL_COMPOSER_BCCS);
            break;

        case ACTION_REMOVE_BCC:
            object[] wStateData13 = (object[]) smGetStateData();

            if (m_passion_center != null) {
                wStateData13[STATEDATA_EMAIL_COMPOSER_BOOKMARK] = m_passion_center.getBookmarkFromState();
            }

            javaNet.lang.Integer wIdx1 = ((javaNet.lang.Integer)item.getAttribute());

            m_clipboard = DialogBox.Show(this,
                Str.t[564],
                12);

            m_clipboard.setAttribute(new object[]{
                new javaNet.lang.Integer(FLAG_REMOVE_BCC), wIdx1
            });

            m_clipboard.setActionId(ACTION_COMPOSER_RECIPIENT);
            break;

        case ACTION_BODY_LINK:
            handleLinkActionInControl(item);
            break;

        case ACTION_MAIL_SETTINGS_ALERTS:
            // Settings sub-screens keep the current state data as they are entered.
            setState(STATE_MAIL_ALERT_SETTINGS, smGetStateData(), 257);
            break;
        case ACTION_MAIL_SETTINGS_PUSH_EMAIL:
            setState(STATE_MAIL_PUSH_EMAIL_SETTINGS, smGetStateData(), 257);
            break;
        case ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION:
            setState(STATE_MAIL_ASK_FOR_CONFIRMATION_SETTINGS, smGetStateData(), 257);
            break;
        case ACTION_MAIL_SETTINGS_CONNECTION_RESUME:
        case ACTION_MAIL_SETTINGS_DO_ALERT:
        case ACTION_MAIL_SETTINGS_DO_NOT_ALERT:
        case ACTION_MAIL_SETTINGS_PUSH_EMAIL_ON:
        case ACTION_MAIL_SETTINGS_PUSH_EMAIL_OFF:
        case ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_ON:
        case ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_OFF:
            // For radio buttons, only the button that becomes checked updates its group.
            // Unchecking does nothing.
            if (((ButtonControl) item).getCheck()) {
                RallaLin.updateRadiobuttons(m_passion_center, item.getActionId(), !((ButtonControl) item).getCheck());
                skinui.SkinManager.inst().redrawScreen();
            }

            break;

        case ACTION_MAIL_SETTINGS_CONNECTION_STOP:

            if (((ButtonControl) item).getCheck()) {
                RallaLin.updateRadiobuttons(m_passion_center, item.getActionId(), !((ButtonControl) item).getCheck());

                skinui.SkinManager.inst()
                    .redrawScreen();
            }

            // The wait dialog is shown whether the button became checked or not.
            DialogBox.Wait(this,
                Str.t[301], 64);
            break;
        }

        // Second phase: the same item is checked as a dialog result, using the state and mode set
        // when the dialog was opened.
        if (m_currentState == 0 || m_currentState == STATE_EMAIL_DETAIL) {
            int wMode = smGetUSIModeId(smGetUSI());
            object[] wMail = null;

            if (m_currentState == STATE_EMAIL_DETAIL) {
                object[] wDetailData = (object[]) smGetStateData();
                wMail = (object[]) wDetailData[STATEDATA_EMAIL_DETAIL_HEADER];
            } else if (m_currentState == 0) {
                wMail = getFocusedMail();
            }

            if (wMail != null) {
                // MODE_MOVE_EMAIL shares value 2 with other modes. It is only acted on here, where
                // the state is overview or detail.
                if (wMode == MODE_MOVE_EMAIL) {
                    DialogBox.Cancel();

                    if (item == DialogBox.RESULT_YES) {
                        string wToFolder = (string) m_clipboard.getAttribute();
                        m_mailMan.moveEmail((string) wMail[INDEX_MAIL_MID], (string) wMail[INDEX_MAIL_FID], wToFolder);
                        // A move always goes through refreshAfterMoving, because the moved mail no
                        // longer belongs in the shown folder.
                        refreshAfterMoving();
                    } else if (item == DialogBox.RESULT_NO || item == DialogBox.RESULT_CANCEL) {
                        // On NO or CANCEL the mode returns to default, so later dialog results are
                        // no longer treated as move confirmations.
                        smReplaceState(smCreateUSI(WIDGET_ID, m_currentState, MODE_DEFAULT), -1, smGetStateData());
                    }

                    m_clipboard = null;
                } else if (wMode == MODE_MOVE_EMAILS) {
                    DialogBox.Cancel();

                    if (item == DialogBox.RESULT_YES) {
                        string wToFolders = (string) m_clipboard.getAttribute();
                        processEmails(m_passion_center, ACTION_MULTIPLE_MOVE_TO_FOLDER, wToFolders);
                    } else if (item == DialogBox.RESULT_NO) {
                        // Declining a multiple move returns to the selection mode and keeps the
                        // marks.
                        smReplaceState(smCreateUSI(WIDGET_ID, 0, MODE_EMAIL_SELECTION), -1, smGetStateData());
                    }

                    m_clipboard = null;
                }
            }
        } else if (m_currentState == STATE_EMAIL_COMPOSER || m_currentState == EXT_STATE_EMAIL_COMPOSER || m_currentState == STATE_CAPTCHA_REQUEST) {
            if (item == DialogBox.RESULT_YES) {
                object[] wStateData6 = (object[]) smGetStateData();

                // The open dialog's action id tells which composer question YES answers.
                switch (m_clipboard.getActionId()) {
                case ACTION_COMPOSER_RECIPIENT:
                    javaNet.util.Vector wTo = (javaNet.util.Vector) wStateData6[STATEDATA_EMAIL_COMPOSER_RECIPIENTS];
                    javaNet.util.Vector wCcs = (javaNet.util.Vector) wStateData6[STATEDATA_EMAIL_COMPOSER_CCS];
                    javaNet.util.Vector wBccs = (javaNet.util.Vector) wStateData6[STATEDATA_EMAIL_COMPOSER_BCCS];
                    object[] wSelectedItem = (object[]) m_clipboard.getAttribute();

                    int wType = ((javaNet.lang.Integer)wSelectedItem[0]).intValue();
                    int wIdx = ((javaNet.lang.Integer)wSelectedItem[1]).intValue();

                    if (wType == FLAG_REMOVE_TO) {
                        // The index is the one captured when the dialog opened. It is valid only
                        // if the list has not changed since then.
                        wTo.removeElementAt(wIdx);
                    } else if (wType == FLAG_REMOVE_CC) {
                        wCcs.removeElementAt(wIdx);
                    } else if (wType == FLAG_REMOVE_BCC) {
                        wBccs.removeElementAt(wIdx);
                    }

                    //decrease recipients count
                    if (wStateData6[STATEDATA_EMAIL_COMPOSER_BOOKMARK] is object[]) {
                        object[] wReceipts = (object[]) wStateData6[STATEDATA_EMAIL_COMPOSER_BOOKMARK];
                        wReceipts[1] = new javaNet.lang.Integer(((javaNet.lang.Integer)wReceipts[1]).intValue() - 1);
                    }

                    RallaLin.s_rallalin.updateContent();
                    break;

                case ACTION_COMPOSER_SEND:

                    // Prevents a second send if YES arrives while a send is still running.
                    if (!m_sendMailInProgress) {
                        storeComposedMessage();
                        closeComposer(true);
                    }

                    break;

                case ACTION_COMPOSER_BACK_TO_CAROUSEL:
                    storeComposedMessage();

                    back2Carousel();
                    break;
                }

                DialogBox.Cancel();
                m_clipboard = null;
            } else if (item == DialogBox.RESULT_NO) {
                switch (m_clipboard.getActionId()) {
                case ACTION_COMPOSER_RECIPIENT:
                    RallaLin.s_rallalin.updateContent();
                    break;

                case ACTION_COMPOSER_SEND:
                    // Declining to save deletes the stored draft before the composer closes.
                    StorageManager.deleteDataObject_NE(s_composeIdx);
                    closeComposer(false);
                    break;

                case ACTION_COMPOSER_BACK_TO_CAROUSEL:
                    StorageManager.deleteDataObject_NE(s_composeIdx);
                    back2Carousel();
                    break;
                }

                DialogBox.Cancel();
                m_clipboard = null;
            } else if (item == DialogBox.RESULT_OK) {
                DialogBox.Cancel();
                m_clipboard = null;
                // OK only acknowledges a message and returns to the previous screen.
                smPopState();

                return true;
            } else if (item == DialogBox.RESULT_CANCEL) {
                DialogBox.Cancel();
                m_clipboard = null;
                // CANCEL aborts sending. It clears the in-progress flag and the draft, then closes
                // the composer.
                m_sendMailInProgress = false;
                StorageManager.deleteDataObject_NE(s_composeIdx);
                closeComposer(true);
            } else if (item.getActionId() == ACTION_CAPTCHA_RESPONSE) {
                if (RallaLin.s_rallalin.isMailServiceStopped()) {
                    showMessage(1, Str.t[569], new int[1]);
                    return true;
                }

                // The composer is closed only when the captcha reply was accepted for sending.
                if (actionCaptchaResponse()) {
                    closeComposer(false);
                }
            }
        } else if (m_currentState == STATE_EMAIL_ATTACHMENT) {
            DialogBox.Cancel();
            m_clipboard = null;

            if (item == DialogBox.RESULT_YES) {
                // YES saves the attachment. NO and a timeout only redraw the current content.
                saveAttachment(true);
            } else if (item == DialogBox.RESULT_NO) {
                RallaLin.s_rallalin.updateContent();
            } else if (item == DialogBox.RESULT_TIMEOUT) {
                RallaLin.s_rallalin.updateContent();
            }
        } else if (m_currentState == 251) {
            // State 251 delegates to the shared carousel handler under this widget's id.
            if (CarouselPanel.gsComponentAction(layout, item, WIDGET_ID)) {
                return true;
            }
        }

        return true;
    }
}
}
