/*
 * Builds the mail panel's per-state screens and soft-key menus, and records a short summary of
 * certain states with the widget manager. The state machine drives it: enteringState folds
 * contacts returned from a picker into the composer's recipient vectors, getStateContent picks a
 * builder by m_currentState and then calls persistState, and leavingState persists once more if
 * m_shouldPersistState is still set and then removes the key listener that getStateContent
 * installed. restoreState rebuilds a state stack from a saved USI by pushing an overview state
 * beneath the mail detail or composer state. Composer data is an object array indexed by
 * PanelController.options, and several methods here read the same slots.
 */
namespace com.yahoo.go.app
{
    using javax.microedition.lcdui;
    
    using javaNet.lang;
    using javaNet.util;

    using com.yahoo.go.skinui;
    using com.yahoo.go.util;

    public partial class MailPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener, IIdleTimeListener
    {
        // The state names of this piece, on the states of MailPanel.cs. As a mode,
        // STATE_EMAIL_COMPOSER_WITH_STORED_DATA is MODE_CONTINUE (7).
        private const int STATE_OVERVIEW = STATE_WIDGET_CENTER;
        /// <summary>
        /// Wherever a switch below lists this constant, it also lists the literal state id 6 beside
        /// it, so both ids reach the mail detail screen and its persistence.
        /// </summary>
        private const int STATE_OVERVIEW_ON_MAIL = STATE_EMAIL_DETAIL;
        private const int STATE_IMAGE_ATTACHMENT = STATE_EMAIL_ATTACHMENT;
        private const int STATE_CAPTCHA = STATE_CAPTCHA_REQUEST;
        /// <summary>
        /// Smaller code passes this constant as the third argument of smCreateUSI, but switches
        /// also use it as a state case label next to STATE_EMAIL_COMPOSER, so its value must differ
        /// from that constant or the switch would not compile.
        /// </summary>
        private const int STATE_EMAIL_COMPOSER_WITH_STORED_DATA = EXT_STATE_EMAIL_COMPOSER;
        private const int STATE_EMAIL_SETTINGS = STATE_WIDGET_SETTINGS;
        private const int STATE_EMAIL_ALERTS_SETTINGS = STATE_MAIL_ALERT_SETTINGS;
        private const int STATE_EMAIL_PUSHEMAIL_SETTINGS = STATE_MAIL_PUSH_EMAIL_SETTINGS;
        private const int STATE_EMAIL_ASK_FOR_CONFIRMATION_SETTINGS = STATE_MAIL_ASK_FOR_CONFIRMATION_SETTINGS;
        // This version has no sign-in state of its own: no state id is -1.
        private const int STATE_AUTH = -1;

        /// <summary>
        /// Runs once for the type, before any MailPanel member is used, so the shared USIs and
        /// notification id are set before any instance needs them.
        /// </summary>
        static MailPanel()
        {
            // State id 6 here is the same literal that the switches below pair with
            // STATE_OVERVIEW_ON_MAIL; both USIs use mode 0.
            EXT_USI_EMAIL_DETAIL_VIEW = smCreateUSI(WIDGET_ID, 6, 0);
            EXT_USI_EMAIL_COMPOSER = smCreateUSI(WIDGET_ID, 7, 0);
            // getStateContent passes this id to NavContentArea.consumeGlobalNotifications when the
            // overview opens in mode 4.
            NOTIFICATION_ID = Str.t[1375];
        }

        /// <summary>
        /// Builds the composer's soft keys from the recipient vectors and forwarding flag in the
        /// state data. The number of commands varies, so ids are first collected as boxed Integers
        /// in a Vector, then unboxed into an int array for id2cmd. Example: not forwarding, From
        /// holds one contact, To and CC empty, non-BB style: both 754 and 757 are added, then 13,
        /// giving {754, 757, 13}.
        /// </summary>
        private void addCommandsToLayoutOfCompose(Layout pLayout, object[] pStateData)
        {
            Vector vOriginatingFrom = null;
            Vector vSendTo = null;
            Vector vCC = null;
            Vector vAggregatedCmds = null;
            Boolean isForwardingMail = Boolean.FALSE;
            int[] arr = null;
            int nSize = 0;
            int i;

            vOriginatingFrom = (Vector)pStateData[(int) PanelController.options.originatingFroms];
            vSendTo = (Vector)pStateData[(int) PanelController.options.tos];
            vCC = (Vector)pStateData[(int) PanelController.options.carbonCopies];
            // This slot can hold null; the check below turns that into FALSE so booleanValue() can
            // be called safely.
            isForwardingMail = (Boolean)pStateData[(int) PanelController.options.Forwarding];
            vAggregatedCmds = new Vector();

            if (isForwardingMail == null)
            {
                isForwardingMail = Boolean.FALSE;
            }

            // The contact command is offered when any of the three recipient lists has an entry.
            if (!Util.isEmpty(vOriginatingFrom) || !Util.isEmpty(vSendTo) || !Util.isEmpty(vCC))
            {
                vAggregatedCmds.addElement(new Integer(754));   // CID_CONTACT
            }

            // The clear command needs To and CC to be empty and the mail not to be a forward; From
            // is not part of this test.
            if (!isForwardingMail.booleanValue() && Util.isEmpty(vSendTo) && Util.isEmpty(vCC))
            {
                vAggregatedCmds.addElement(new Integer(757));   // CID_CONTACT_CLEAR
            }

            // BB-style menus get three commands ending with back; other styles get command 13
            // alone.
            if (PhoneConstants.BBMenuStyle)
            {
                vAggregatedCmds.addElement(new Integer(758));   // CID_MENU_LEFT
                vAggregatedCmds.addElement(new Integer(532));
                vAggregatedCmds.addElement(new Integer(CID_BACK));  // CID_BACK
            }
            else
            {
                vAggregatedCmds.addElement(new Integer(13));
            }
                
            nSize = vAggregatedCmds.size();
            arr = new int[nSize];

            // Copies in insertion order, which sets the order of the soft keys.
            for (i = 0; i < nSize; i++)
            {
                arr[i] = ((Integer)vAggregatedCmds.elementAt(i)).intValue();
            }

            pLayout.setCommands(PanelController.id2cmd(arr));
        }
        
        /// <summary>
        /// Builds the mail detail menu, which holds two submenus. The first has three fixed
        /// entries. The second depends on the folder and on pIsRead: outside the spam folder it has
        /// four entries, including 743; inside the spam folder 743 is dropped, leaving three.
        /// pIsRead picks text 744 or 742 for the entry with shortcut 56.
        /// </summary>
        private void addCommandsToLayoutOfOverviewOnMail(Layout pLayout, bool pIsRead)
        {
            bool isSpamFolder = false;
            Vector vLayout = null;
            Command[] arrhCmds = null;
            Command[] arrhCmdsForRead = null;
            Command[] arrhCmdsForDelete = null;

            // The answer comes from slot 0 of the current state data, compared with the bulk
            // folder id.
            isSpamFolder = this.isCurrentFolderSpamFolder();
            
            Command[] subTasks = new javax.microedition.lcdui.Command[]
            {
                new CommandEx(Str.t[752], 4, 0, -1).setShortCut(54),
                id2cmd(753),    // CID_MAIL_MOVE_TO___
                id2cmd(739),    // CID_MAIL_PRINT
            };
            arrhCmdsForRead = subTasks;

            if (isSpamFolder)
            {
                Command[] commands = new javax.microedition.lcdui.Command[]
                {
                    new CommandEx(Str.t[738], 4, 0, -1).setShortCut(50),
                    new CommandEx(Str.t[pIsRead ? 744 : 742], 4, 0, -1).setShortCut(56),
                    id2cmd(745)     // CID_MAIL_MOVE_TO_TRASH
                };
                arrhCmdsForDelete = commands;
            }
            else
            {
                Command[] commands = new javax.microedition.lcdui.Command[]
                {
                    new CommandEx(Str.t[738], 4, 0, -1).setShortCut(50),
                    id2cmd(743),    // CID_MAIL_MOVE_TO_BULK
                    new CommandEx(Str.t[pIsRead ? 744 : 742], 4, 0, -1).setShortCut(56),
                    id2cmd(745)     // CID_MAIL_MOVE_TO_TRASH
                };
                arrhCmdsForDelete = commands;
            }

            vLayout = new Vector();
            vLayout.addElement(id2cmd(751));    // CID_MAIL_REPLY
            vLayout.addElement(id2cmd(725));    // CID_MAIL_RESPOND
            // A submenu is attached by passing its command array to the CommandEx constructor.
            vLayout.addElement(new CommandEx(Str.t[590], arrhCmdsForRead, 4, 0, -1));
            vLayout.addElement(new CommandEx(Str.t[737], 4, 0, -1).setShortCut(52));
            vLayout.addElement(new CommandEx(Str.t[592], arrhCmdsForDelete, 4, 0, -1));
            vLayout.addElement(id2cmd(CID_BACK));   // CID_BACK
            vLayout.addElement(PanelController.s_cmdGoToEndOfPage);
            vLayout.addElement(PanelController.s_cmdGoToTopOfPage);
            // The last two entries are the only ones that carry setFlags(1). Their shortcut values
            // are passed through unchanged.
            vLayout.addElement(new CommandEx(Str.t[748], 4, 0, -1).setShortCut(ACTION_MAIL_SETTINGS_ASK_FOR_CONFIRMATION_OFF).setFlags (1));
            vLayout.addElement(new CommandEx(Str.t[746], 4, 0, -1).setShortCut(51).setFlags (1));

            // The array is sized to the vector's count, and CopyTo keeps the order in which the
            // commands were added, which is the menu order.
            arrhCmds = new Command[vLayout.size()];
            vLayout.CopyTo(arrhCmds);

            pLayout.setCommands(arrhCmds);
        }

        /// <summary>
        /// Builds a list dialog: a header row, then one row for each folder that
        /// getSortedFolder(pSourceFolderId) returns as a string array {id, name}. Each row keeps
        /// its folder id as its attribute and carries action id 22 and link command 65558, so a
        /// selection reaches this panel with the chosen id. If the folder list is null or empty,
        /// only the header and command 13 remain.
        /// </summary>
        private Layout createLayoutFolderSelectionDialog(string pSourceFolderId)
        {
            Layout layout = null;
            FTIControl fti = null;
            FTIControl ftiSubOption = null;
            Vector vFolders = null;
            string[] strsItem = null;
            string folderId = null;
            string folderName = null;

            layout = new Layout();
            layout.setStyle(1);

            fti = new FTIControl(Str.t[959], null /*icon*/, 5, -1, 0);
            fti.setVerticalAlignment(3);
            layout.addChild(fti);
            
            vFolders = getSortedFolder(pSourceFolderId);
            if (Util.isEmpty(vFolders) == false)
            {
                for (Enumeration enumFolders = vFolders.elements(); enumFolders.hasMoreElements();)
                {
                    strsItem = (string[])enumFolders.nextElement();
                    folderId = strsItem[0];
                    folderName = strsItem[1];
                    ftiSubOption = new FTIControl(folderName, null /*icon*/, 6, -1, 131073);
                    ftiSubOption.setAttribute(folderId);
                    ftiSubOption.setActionId(22);
                    ftiSubOption.setLinkCommand(PanelController.id2cmd(65558));
                    layout.addChild(ftiSubOption);
                }
            }

            layout.setCommands(PanelController.id2cmd(new int[] { 13 }));
            // Registering the panel as both command and layout listener lets row selections and
            // the command come back to this class.
            layout.setCommandListener(this);
            layout.setLayoutListener(this);

            return layout;
        }
        
        /// <summary>
        /// Has the same shape as the folder selection dialog but a different title and link command
        /// 66205. Rows use action id 24 when pIsMultipleSelection is true and 23 when it is false,
        /// so the listener can tell the two cases apart by action id alone.
        /// </summary>
        private Layout createLayoutMoveToFolderDialog(bool pIsMultipleSelection, string pSourceFolderId)
        {
            Layout layout = null;
            FTIControl fti = null;
            FTIControl ftiSubOption = null;
            Vector vFolders = null;
            string[] strsItem = null;
            string folderId = null;
            string folderName = null;

            layout = new Layout();
            layout.setStyle(1);

            fti = new FTIControl(Str.t[956], null /*icon*/, 5, -1, 0);
            fti.setVerticalAlignment(3);
            layout.addChild(fti);
            
            vFolders = getSortedFolder(pSourceFolderId);
            if (Util.isEmpty(vFolders) == false)
            {
                for (Enumeration enumFolders = vFolders.elements(); enumFolders.hasMoreElements();)
                {
                    strsItem = (string[])enumFolders.nextElement();
                    folderId = strsItem[0];
                    folderName = strsItem[1];
                    ftiSubOption = new FTIControl(folderName, null /*icon*/, 6, -1, 131073);
                    ftiSubOption.setAttribute(folderId);
                    ftiSubOption.setActionId((pIsMultipleSelection ? 24 : 23));
                    ftiSubOption.setLinkCommand(PanelController.id2cmd(66205));
                    layout.addChild(ftiSubOption);
                }
            }

            layout.setCommands(PanelController.id2cmd(new int[] { 13 }));
            layout.setCommandListener(this);
            layout.setLayoutListener(this);

            return layout;
        }

        /// <summary>
        /// Returns at once for STATE_AUTH. Otherwise it sets m_shouldPersistState, so the next
        /// leavingState persists this state once. Only the composer states do more: when the USI
        /// mode is 3, 4 or 8 and returnData is a Hashtable of picked contacts, the matching
        /// recipient list is rebuilt from the table's values. Any other mode, or any other type of
        /// returnData, leaves the state data as it is.
        /// </summary>
        public override void enteringState(object[] currentUsi, object data, object[] previousUsi, int returnValue, object returnData, int stateAction, int flags, bool visible)
        {
            object[] arrCurrentState = null;
            Vector vOriginatingFroms = null;
            Vector vTos = null;
            Vector vCcs = null;
            Hashtable htPickupContacts = null;
            ContactsManager.ContactItem1 pickedupContact = null;
            ContactsManager cm = null;
            Enumeration enumPickupContacts = null;

            if (m_currentState == STATE_AUTH)
            {
                return;
            }

            // leavingState reads and clears this flag, so persisting there happens once per entry.
            m_shouldPersistState = true;

            switch (m_currentState)
            {
                case STATE_OVERVIEW:
                    break;
                
                case STATE_EMAIL_COMPOSER:
                case STATE_EMAIL_COMPOSER_WITH_STORED_DATA:
                {
                    int nModeId = smGetUSIModeId(currentUsi);

                    switch (nModeId)
                    {
                        case 3:
                        case 4:
                        case 8:
                            if (returnData is Hashtable)
                            {
                                // The new vectors are written back into this same array at the end
                                // of the block; no call here hands it back to the state manager.
                                arrCurrentState = (object[])smGetStateData();
                                vOriginatingFroms = (Vector)arrCurrentState[(int) PanelController.options.originatingFroms];
                                vTos = (Vector)arrCurrentState[(int) PanelController.options.tos];
                                vCcs = (Vector)arrCurrentState[(int) PanelController.options.carbonCopies];

                                switch (nModeId)
                                {
                                case 3:
                                    // A fresh vector means the pick replaces the field and does
                                    // not add to it. For example, if To held A and B and the
                                    // picker returns only C, To becomes [C].
                                    vOriginatingFroms = new Vector();
                                    break;

                                case 4:
                                    vTos = new Vector();
                                    break;

                                case 8:
                                    vCcs = new Vector();
                                    break;
                                }

                                htPickupContacts = (Hashtable)returnData;
                                cm = ContactsManager.getSingleton();

                                // Hashtable enumeration order is not defined, so recipients can be
                                // added in a different order from the order in which they were
                                // picked.
                                for (enumPickupContacts = htPickupContacts.elements(); enumPickupContacts.hasMoreElements();)
                                {
                                    pickedupContact = (ContactsManager.ContactItem1)enumPickupContacts.nextElement();

                                    // Bug 23457 - Populate LRU from the email manager
                                    if (cm != null)
                                    {
                                        // Each picked contact is also added to the ContactsManager
                                        // LRU, but only when the singleton is not null.
                                        cm.addToLRU(pickedupContact);
                                    }

                                    switch (nModeId)
                                    {
                                    case 3:
                                        vOriginatingFroms.addElement(pickedupContact);
                                        break;

                                    case 4:
                                        vTos.addElement(pickedupContact);
                                        break;

                                    case 8:
                                        vCcs.addElement(pickedupContact);
                                        break;
                                    }
                                }

                                // All three slots are written back; the two lists that were not
                                // picked are simply stored again unchanged.
                                arrCurrentState[(int) PanelController.options.originatingFroms] = vOriginatingFroms;
                                arrCurrentState[(int) PanelController.options.tos] = vTos;
                                arrCurrentState[(int) PanelController.options.carbonCopies] = vCcs;
                            }
                            break;
                    }
                    break;
                }

                case STATE_EMAIL_SETTINGS:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Stops the loading animation, then builds m_passion_center for the current state.
        /// Non-null data that is not an object array gets an error layout with action id 255 and is
        /// returned without persisting; null data is allowed through. The default case also returns
        /// an error layout before persisting. Every other path persists the data argument and
        /// installs this panel as the skin's key listener.
        /// </summary>
        public override Component getStateContent(object[] usi, object data)
        {
            Layout layout = null;

            PanelController.stopLoadingScreenAnim(currentLoadingScreen, this);

            if (data != null && !(data is object[]))
            {
                layout = new Layout();
                layout.setCommandListener(this);
                createErrorScreen(layout, Util.buildString(Str.t[296], new object[] {"(SH)"}));
                layout.setActionId(255);

                return layout;
            }

            switch (m_currentState)
            {
                case STATE_OVERVIEW:
                {
                    int nModeId = smGetUSIModeId(smGetUSI());

                    switch (nModeId)
                    {
                        case 5:
                        case 0:
                        case 2:
                            if (nModeId == 5)
                            {
                                // Mode 5 resets the selection counters before the list is rebuilt;
                                // modes 0 and 2 keep them.
                                m_selectedEmailsCounter = 0;
                                m_selectedEmailsTotal = 0;
                            }
                            m_passion_center = createOverview((object[])data, true);
                            break;

                        case 4:
                            // Mode 4 consumes pending notifications with this panel's id and
                            // passes false as createOverview's second argument.
                            NavContentArea.consumeGlobalNotifications(NOTIFICATION_ID);
                            m_passion_center = createOverview((object[])data, false);
                            break;
                    }
                    break;
                }

                case STATE_OVERVIEW_ON_MAIL:
                case 6:
                {
                    m_passion_center = createLayoutEmailDetail((object[])data);
                    break;
                }

                case STATE_IMAGE_ATTACHMENT:
                {
                    m_passion_center = createImageAttachment();
                    break;
                }

                case STATE_CAPTCHA:
                {
                    m_passion_center = createCaptchaDialog();
                    break;
                }

                case STATE_EMAIL_COMPOSER:
                case STATE_EMAIL_COMPOSER_WITH_STORED_DATA:
                {
                    // In mode 0, showDialogIfMessageStored(null) is asked first. If it returns
                    // true, the current data is kept in tempStateData, and the state is replaced
                    // with data from fillAndResetComposer(false). Otherwise the state is replaced
                    // with its own data, and the message is stored only if anything has been
                    // entered. Both branches give the state the mode
                    // STATE_EMAIL_COMPOSER_WITH_STORED_DATA, which is the composer USI that
                    // restoreState accepts.
                    if (smGetUSIModeId(smGetUSI()) == 0 && showDialogIfMessageStored(null))
                    {
                        // Save the old state to be restored
                        tempStateData = smGetStateData();

                        // Restore the composer state and fill all empty information.
                        smReplaceState(smCreateUSI(WIDGET_ID, m_currentState, STATE_EMAIL_COMPOSER_WITH_STORED_DATA), -1, fillAndResetComposer(false), 0);
                    }
                    else
                    {
                        smReplaceState(smCreateUSI(WIDGET_ID, m_currentState, STATE_EMAIL_COMPOSER_WITH_STORED_DATA), -1, smGetStateData(), 0);

                        if (isCurrentEmailReadyToSave())
                        {
							storeComposedMessage();
                        }
                    }

                    // The composer is built after the replace, so it reads whichever state data
                    // the branch above set.
                    m_passion_center = createComposer();

                    setBookmarkForComposerScreen(m_passion_center);
                    break;
                }

                case STATE_EMAIL_SETTINGS:
                {
                    m_passion_center = createEmailSettings();
                    break;
                }

                case STATE_EMAIL_ALERTS_SETTINGS:
                {
                    m_passion_center = createEmailAlertSettings();
                    break;
                }

                case STATE_EMAIL_PUSHEMAIL_SETTINGS:
                {
                    m_passion_center = createEmailPushEmailSettings();
                    break;
                }
                
                case STATE_EMAIL_ASK_FOR_CONFIRMATION_SETTINGS:
                {
                    m_passion_center = createEmailAskForConfirmationSettings();
                    break;
                }

                default:
                {
                    m_passion_center = new Layout();
                    m_passion_center.setActionId(255);
                    createErrorScreen(m_passion_center, Util.buildString(Str.t[296], new object[] {"(SH)"}));
                    return m_passion_center;
                }
            }
            
            // Persists the data argument passed to this call and not smGetStateData(), so for the
            // composer this is the array handed in before any replace above.
            persistState(data);

            // leavingState sets the listener back to null, so the listener lasts only as long as
            // the panel's state is shown.
            SkinManager.inst().setKeyListener(this);

            return m_passion_center;
        }

        /// <summary>
        /// Builds a summary array for WidgetManager.setPersistentState, with slots that depend on
        /// the state. arrUserData is cast to object[] with no type check; getStateContent has
        /// already rejected other types, and leavingState passes smGetStateData output. The
        /// composer branch indexes arrUserData without a null test, so it needs a non-null array.
        /// </summary>
        private void persistState(object data)
        {
            object[] arrUserData = (object[])data;
            
            switch (m_currentState)
            {
                case STATE_OVERVIEW_ON_MAIL:
                case 6:
                {
                    object[] arrMailData = null;
                    string MailFolderId = null;
                    string MailFolderName = null;
                    string strStatus = null;
                    object[] persistentData = null;
                    
                    // This first writes the state with no summary, so it is recorded even when no
                    // mail record follows; a second call below adds the summary.
                    WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), arrUserData, null);
                    
                    if (arrUserData != null)
                    {
                        // Slot 1 holds the mail record, which this code reads at index 5 for
                        // folder id, 3 for folder name, 2 for status and 11 for snippet.
                        arrMailData = (object[])arrUserData[1];
                        if (arrMailData != null)
                        {
                            MailFolderId = (string) arrMailData[5];
                            MailFolderName = (string) arrMailData[3];
                            strStatus = (string) arrMailData[2];
                            string strSnippet = (string) arrMailData[11];
                            
                            if (Util.isEmpty(MailFolderId))
                            {
                                MailFolderId = Str.t[111];
                            }

                            if (Util.isEmpty(strStatus))
                            {
                                strStatus = MailFolderName;
                            }
                            else
                            {
                                // Status and folder name are joined through format Str.t[1351],
                                // status first; if the status is empty, the folder name is used
                                // alone.
                                strStatus = Util.buildString(Str.t[1351], new object[]{ strStatus, MailFolderName });
                            }
                            
                            if (strSnippet != null)
                            {
                                // A snippet longer than 100 characters is cut to its first 100,
                                // then line breaks become spaces. For example, a 250-character
                                // text on three lines ends as 100 characters on one line. The
                                // length test keeps Substring within range.
                                if (strSnippet.Length > 100)
                                {
                                    strSnippet = strSnippet.Substring(0, 100 - 0);
                                }
                                strSnippet = strSnippet.Replace ('\n', ' ');
                            }


                            // This is an eight-slot summary: slot 1 is Integer 1, slot 3 the
                            // status text, slot 4 the folder id and slot 7 the snippet.
                            persistentData = new object[] {null, new Integer(1), null, strStatus, MailFolderId, null, null, strSnippet};
                            WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), arrUserData, persistentData);
                        }
                    }
                    break; 
                }

                case STATE_OVERVIEW:
                {
                    object[] persistentData = null;

                    // When logged in, the folder id and unread count come from slots 0 and 3 of
                    // the data, or the inbox id and 0 when the data is null. A summary is built
                    // only if a folder name is found.
                    if (RallaLin.loggedIn())
                    {
                        string MailFolderId = null;
                        string MailFolderName = null;
                        StringBuffer sb = null;
                        Integer iUnreadCount = null;

                        if (arrUserData == null)
                        {
                            MailFolderId = m_mailMan.m_inboxId;
                            iUnreadCount = new Integer(0);
                        }
                        else
                        {
                            MailFolderId = (string)arrUserData[0];      // folderid
                            iUnreadCount = (Integer)arrUserData[3]; 
                        }
                        
                        if (MailFolderId != null)
                        {
                            MailFolderName = m_mailMan.getFolderName(MailFolderId);
                        }

                        if (MailFolderName != null)
                        {
                            sb = new StringBuffer();
                            // The unread count is formatted through Str.t[950]. For example, a
                            // folder with 3 unread messages puts the formatted text for 3 in slot
                            // 5, with the folder name in slot 4.
                            sb.append (Util.buildString(Str.t[950], new object[]{ iUnreadCount }));
                            
                            persistentData = new object[]{
                                (object)null,
                                (object)IconManager.checkForCachedImageData("yicon://mail/mail", true, null /*imageScape*/, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML, false /* no rollover*/),  // icon
                                null,
                                null,
                                MailFolderName,
                                sb.ToString(),
                                };
                        }
                    }
                    else
                    {
                        // not logged in
                        persistentData = new object[]{
                            (object)null,
                            null,                   // icon
                            null,
                            Str.t[951],
                            null,
                            null,
                            null,
                            null
                            };
                    }

                    // This stores whichever summary was built. If logged in but no folder name was
                    // found, persistentData is still null here.
                    WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), arrUserData, persistentData);
                    break;
                }

                case STATE_EMAIL_COMPOSER:
                case STATE_EMAIL_COMPOSER_WITH_STORED_DATA:
                {
                    object[] persistentData = null;
                    string strSubject = null;
                    string strSnippet = null;
                    Vector vOriginatingFrom = null;
                    Vector vSendTo = null;
                    Vector vCC = null;
                    ContactsManager.ContactItem1 firstContact = null;

                    vOriginatingFrom = (Vector)arrUserData[(int) PanelController.options.originatingFroms];
                    vSendTo = (Vector)arrUserData[(int) PanelController.options.tos];
                    vCC = (Vector)arrUserData[(int) PanelController.options.carbonCopies];
                    strSubject = (string)arrUserData[(int) PanelController.options.subject];
                    strSnippet = (string)arrUserData[(int) PanelController.options.message];

                    if (strSnippet != null)
                    {
                        if (strSnippet.Length > 100)
                        {
                            strSnippet = strSnippet.Substring(0, 100);
                        }
                        strSnippet = strSnippet.Replace('\n', ' ');
                    }

                    // The contact for the summary is the first entry of the first non-empty list,
                    // tried in the order From, To, CC.
                    if (!Util.isEmpty(vOriginatingFrom))
                    {
                        firstContact = (ContactsManager.ContactItem1)vOriginatingFrom.elementAt(0);
                    }
                    else if (!Util.isEmpty(vSendTo))
                    {
                        firstContact = (ContactsManager.ContactItem1)vSendTo.elementAt(0);
                    }
                    else if (!Util.isEmpty(vCC))
                    {
                        firstContact = (ContactsManager.ContactItem1)vCC.elementAt(0);
                    }

                    // The full summary needs a subject, a snippet and a contact. The snippet has
                    // already been truncated, so a message that is only line breaks still counts
                    // as non-empty here. For example, a subject "Hi" with an empty message falls
                    // to the generic summary.
                    if (!Util.isEmpty(strSubject) && !Util.isEmpty(strSnippet) && firstContact != null)
                    {
                        persistentData = new object[]{
                            null,
                            null,
                            IconManager.checkForCachedImageData("yicon://mail/mail", true, null /*imageScape*/, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML, false /* no rollover*/),  // icon
                            firstContact.getDisplayName(true),
                            strSubject,
                            null,
                            null,
                            strSnippet
                            };
                    }
                    else
                    {
                        // The generic summary has the icon at slot 1 instead of slot 2 and
                        // Str.t[949] at slot 4.
                        persistentData = new object[]{
                            null,
                            IconManager.checkForCachedImageData("yicon://mail/mail", true, null /*imageScape*/, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML, false /* no rollover*/),  // icon
                            null,
                            null,
                            Str.t[949],
                            null
                            };
                    }

                    WidgetManager.getInstance().setPersistentState(WIDGET_ID, smGetUSI(), arrUserData, persistentData);
                    break;
                }
                
                // These states store no summary.
                case STATE_AUTH:
                case STATE_IMAGE_ATTACHMENT:
                case STATE_CAPTCHA:
                case STATE_EMAIL_SETTINGS:
                case STATE_EMAIL_ALERTS_SETTINGS:
                case STATE_EMAIL_PUSHEMAIL_SETTINGS:
                case STATE_EMAIL_ASK_FOR_CONFIRMATION_SETTINGS:
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Persists only if enteringState armed the flag, clearing it first so a repeated call does
        /// nothing. The state id and data come from currentUsi, not m_currentState. Only the
        /// overview, detail and composer ids are persisted, and null data is skipped. The key
        /// listener is cleared on every call, whether or not anything was persisted.
        /// </summary>
        public override void leavingState(object[] currentUsi, object data, int stateAction, int flags)
        {
            object arrCurrentState = null;
            int iState = 0;

            if (m_shouldPersistState)
            {
                m_shouldPersistState = false;

                arrCurrentState = smGetStateData(currentUsi);
                iState = smGetUSIStateId(currentUsi);

                switch (iState)
                {
                    case STATE_OVERVIEW:
                    case STATE_OVERVIEW_ON_MAIL:
                    case STATE_EMAIL_COMPOSER:
                    case 6:
                    case STATE_EMAIL_COMPOSER_WITH_STORED_DATA:
                    {
                        if (arrCurrentState != null)
                        {
                            persistState(arrCurrentState);
                        }

                        break;
                    }

                    default:
                        break;
                }
            }

            SkinManager.inst().setKeyListener(null);
        }

        /// <summary>
        /// Returns true only when the current state data exists and its slot 0 equals
        /// m_mailMan.getFolderId("bulk") according to Util.isEqual. Null data or a null folder id
        /// gives false.
        /// </summary>
        private bool isCurrentFolderSpamFolder()
        {
            object[] arrCurrentState = null;
            string folderId = null;
            bool isSpamFolder = false;

            arrCurrentState = (object[])smGetStateData();
            
            if (arrCurrentState != null)
            {
                folderId = (string)arrCurrentState[0];
                if (folderId != null && Util.isEqual(folderId, m_mailMan.getFolderId("bulk")))
                {
                    isSpamFolder = true;
                }
            }

            return isSpamFolder;
        }

        /// <summary>
        /// Only the two composer states and STATE_CAPTCHA are checked; in any other state this
        /// returns false. It returns true when any recipient list has an entry, or when the subject
        /// or message contains non-whitespace text. For example, subject "  ", message null and all
        /// lists empty gives false, while a single To contact gives true.
        /// </summary>
        private bool isCurrentEmailReadyToSave()
        {
            bool isCEmailReadyToSave = false;
            object[] objUData;
            Vector vOriginatingFrom;
            Vector vSendTo;
            Vector vCC;
            string strSubject;
            string strMessage;

            if (m_currentState == STATE_EMAIL_COMPOSER_WITH_STORED_DATA || m_currentState == STATE_EMAIL_COMPOSER || m_currentState == STATE_CAPTCHA)
            {
                objUData = (object[])smGetStateData();

                if (objUData != null)
                {
                    strSubject = (string)objUData[(int)options.subject];
                    strMessage = (string)objUData[(int)options.message];
                    vOriginatingFrom = (Vector)objUData[(int)options.originatingFroms];
                    vSendTo = (Vector)objUData[(int)options.tos];
                    vCC = (Vector)objUData[(int)options.carbonCopies];

                    if (!(Util.isEmpty(vOriginatingFrom) && Util.isEmpty(vSendTo) && Util.isEmpty(vCC) &&
                        (strSubject == null || strSubject.Trim().Length <= 0) &&
                        (strMessage == null || strMessage.Trim().Length <= 0)))
                    {
                        isCEmailReadyToSave = true;
                    }
                }
            }

            return isCEmailReadyToSave;
        }

        /// <summary>
        /// Accepts only a 14-slot mail record. It needs the bit with value 16 set in the Integer at
        /// slot 6, and a non-empty vector at slot 13; a record of any other length gives false.
        /// </summary>
        private bool hasCurrentMailAttachement(object[] pCurrentMail)
        {
            bool retVal = false;

            if (pCurrentMail != null && pCurrentMail.Length == 14)
            {
                int iFlags = ((Integer)pCurrentMail[6]).intValue();
                Vector vAttachments = (Vector)pCurrentMail[13];

                if ((iFlags & 16) > 0 && !Util.isEmpty(vAttachments))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        private ImageHolder getImageHolderSubmitArrow()
        {
            // These icon getters each request the image from IconManager on every call, at the
            // size given for that icon.
            return IconManager.getImageHolder("yicon://action/go_here", ResolutionSkinData.Icon_Width_1_Line, ResolutionSkinData.Icon_Height_1_Line);
        }

        private ImageHolder getImageHolderReadMail()
        {
            return IconManager.getImageHolder("yicon://mail/read", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderReadMailAtachement()
        {
            return IconManager.getImageHolder("yicon://mail/read_attachment", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderUnreadMail()
        {
            return IconManager.getImageHolder("yicon://mail/unread", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderUnreadMailAttachement()
        {
            return IconManager.getImageHolder("yicon://mail/unread_attachment", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderReplyMail()
        {
            return IconManager.getImageHolder("yicon://mail/reply", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderReplyMailAttachement()
        {
            return IconManager.getImageHolder("yicon://mail/reply_attachment", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderForwardMail()
        {
            return IconManager.getImageHolder("yicon://mail/forward", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        private ImageHolder getImageHolderForwardMailAttachement()
        {
            return IconManager.getImageHolder("yicon://mail/forward_attachment", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
        }

        /// <summary>
        /// The check image is created on first use and kept in a field, so later calls return the
        /// same holder.
        /// </summary>
        private ImageHolder getImageHolderCheck()
        {
            if (mImageHolderCheck == null)
            {
                mImageHolderCheck = new ImageHolder("check.png");
            }

            return mImageHolderCheck;
        }

        private ImageHolder getImageHolderUncheck()
        {
            // The uncheck image is created on first use and kept in a field, so later calls return
            // the same holder.
            if (mImageHolderUncheck == null)
            {
                mImageHolderUncheck = new ImageHolder("uncheck.png");
            }

            return mImageHolderUncheck;
        }


        private ImageHolder getImageHolderLeftTriangle()
        {
            return IconManager.getImageHolder("yicon://symbols/left_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
        }

        public override string getWidgetId()
        {
            return WIDGET_ID;
        }

        /// <summary>
        /// Rebuilds the stack for a saved USI and returns true when it pushed something. The
        /// overview USI is pushed directly. For the detail and composer USIs, an overview state is
        /// pushed first so it sits beneath them on the stack. The method returns false for any
        /// other USI and for detail or composer data that lacks what it needs.
        /// </summary>
        public override bool restoreState(object[] pUsi, object pData, bool pNoUpdate)
        {
            if (smUsiEqual(pUsi, smCreateUSI(WIDGET_ID, STATE_OVERVIEW, 0)))
            {
                smPushState(pUsi, -1, pData);
                return true;
            }
            else if (smUsiEqual(pUsi, smCreateUSI(WIDGET_ID, STATE_OVERVIEW_ON_MAIL, 0)) ||
                     smUsiEqual(pUsi, smCreateUSI(WIDGET_ID, 6, 0)))
            {
                if (pData != null)
                {
                    // Detail restore reads the options.restoredState slot, which must hold a
                    // message id at 0 and a folder id at 1; if either is null, nothing is pushed.
                    object[] arrStateData = (object[])((object[])pData)[(int)options.restoredState];

                    if (arrStateData != null)
                    {
                        string messageId = (string)arrStateData[0];
                        string folderId = (string)arrStateData[1];
                        
                        if (folderId != null && messageId != null)
                        {
                            // The overview data is {folderId, 0, 0, 0}. Slot 0 is the folder id
                            // and slot 3 the unread count that persistState reads, so the restored
                            // overview starts with a count of 0.
                            smPushState(smCreateUSI(WIDGET_ID, STATE_OVERVIEW, 0), -1,
                                        new object[]{ folderId, new Integer(0), new Integer(0), new Integer(0) }, 0);
                            // The state is pushed as STATE_OVERVIEW_ON_MAIL even when the saved
                            // USI used state id 6.
                            smPushState(smCreateUSI(WIDGET_ID, STATE_OVERVIEW_ON_MAIL, 0), -1, pData);
                            
                            return true;
                        }
                    }
                }
            }
            else if (smUsiEqual(pUsi, smCreateUSI(WIDGET_ID, STATE_EMAIL_COMPOSER, 0)) ||
                     smUsiEqual(pUsi, smCreateUSI(WIDGET_ID, STATE_EMAIL_COMPOSER, STATE_EMAIL_COMPOSER_WITH_STORED_DATA)))
            {
                if (pData != null)
                {
                    object[] arrStateData = (object[])pData;
                    string strQuotedMessageId = (string)arrStateData[(int)options.QuotedForwardedMessageID];
                    string strQuotedMessageFolderId = (string)arrStateData[(int)options.QuotedForwardedFolderID];
                    
                    // The overview shown beneath the composer is the inbox unless a quoted folder
                    // id is present. Both branches below use it whenever it is non-null, with or
                    // without a message id. For example, a reply quoting folder F restores over
                    // F's list.
                    string folderId = m_mailMan.m_inboxId;
                    
                    if (strQuotedMessageId != null && strQuotedMessageFolderId != null)             // | forward of a message
                    {
                        folderId = strQuotedMessageFolderId;
                    }
                    else if (strQuotedMessageFolderId != null)    // respond|reply case
                    {
                        folderId = strQuotedMessageFolderId;
                    }

                    smPushState(smCreateUSI(WIDGET_ID, STATE_OVERVIEW, 0), -1,
                                new object[]{ folderId, new Integer(0), new Integer(0), new Integer(0) }, 0);
                    // The composer is pushed with the stored-data mode whichever of the two
                    // composer USIs matched.
                    smPushState(smCreateUSI(WIDGET_ID, STATE_EMAIL_COMPOSER, STATE_EMAIL_COMPOSER_WITH_STORED_DATA), -1, pData);

                    return true;
                }
            }

            return false;
        }
    }
}
