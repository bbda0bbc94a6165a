/*
 * Runs a contact synchronization screen. It builds a header and a status line, starts a
 * ContactSync on a background thread the first time the panel gains focus, and turns that sync's
 * listener callbacks into screen updates. Callbacks from the sync thread become object arrays
 * tagged with an Integer type. They are queued in m_pendingCallbacks under a lock and taken one
 * per run() call, and the underscore-prefixed handlers then change the controls. Cancel asks the
 * sync to stop and swaps in OK; OK pops the panel and marks it hidden, after which status
 * callbacks are dropped. Static helpers keep a persisted flag string that decides whether sync is
 * disabled, and componentAction routes the query dialogs' choices.
 */
namespace com.yahoo.go.app
{
    using System;
    using javaNet.lang;
    using System = global::System;
    using javaNet.util;
    using javax.microedition.lcdui;
    using Command = javax.microedition.lcdui.Command;
    using com.yahoo.go.net;
    using com.yahoo.go.pim;
    using com.yahoo.go.skinui;
    using com.yahoo.go.util;

    public class PimPanel:Layout, PimSyncListener, ILayoutListener, IThreadRunnable
    {
        /// <summary>
        /// Builds every command instance. The constructor calls this first, so m_cancelCmd exists
        /// before setCommands uses it. commandAction and componentAction compare commands by
        /// reference, so they only recognise these exact objects.
        /// </summary>
        void InitBlock()
        {
            m_cancelCmd = new Command(Str.t[Str.CMD_CANCEL], Command.SCREEN, 0);
            m_okCmd = new Command(Str.t[Str.CMD_OK], Command.SCREEN, 0);
            yes = new Command(Str.t[Str.CMD_YES], Command.HELP, 0);
            no = new Command(Str.t[Str.CMD_NO], Command.SCREEN, 1);
            later = new Command(Str.t[Str.CMD_NOT_NOW], Command.SCREEN, 2);
            more = new Command(Str.t[Str.CMD_MORE], Command.SCREEN, 2);
            ignore = new Command(Str.t[Str.PIM_CMD_IGNORE], Command.HELP, 0);
            back = new Command(Str.t[Str.CMD_BACK], Command.SCREEN, 2);
        }

        /// <summary>
        /// Element 0 of the array is an Integer naming the handler, and the rest are that handler's
        /// arguments in order. The lock is needed because the sync thread adds entries while run()
        /// removes them. Each call schedules one run(), so queued entries are handled in arrival
        /// order.
        /// </summary>
        private void asyncStatusCallback(object[] params_Renamed)
        {
            lock (m_pendingCallbacks)
            {
                m_pendingCallbacks.addElement(params_Renamed);
            }
            RallaLin.callSeriallyWorkaround(this);
        }

        /// <summary>
        /// Handles at most one queued entry per call. If the queue is empty or element 0 is not an
        /// Integer, type_Renamed stays 0, no case matches, and nothing happens.
        /// </summary>
        public virtual void run()
        {
            try
            {
                int type_Renamed = 0;
                object[] params_Renamed = null;
                lock (m_pendingCallbacks)
                {
                    if (!m_pendingCallbacks.isEmpty())
                    {
                        params_Renamed = (object[]) m_pendingCallbacks.firstElement();
                        m_pendingCallbacks.removeElementAt(0);
                        if (params_Renamed[0] is Integer)
                        {
                            type_Renamed = ((Integer) params_Renamed[0]).intValue();
                        }
                    }
                }
                // The casts must match the arrays built by onStatus, pimThreadDone and
                // onSyncCompleted; for example, ON_SYNC_COMPLETED carries six Integers at indices
                // 1 to 6.
                switch (type_Renamed)
                {

                    case ON_STATUS:
                        _onStatus((string) params_Renamed[1]);
                        break;


                    case ON_STATUS2:
                        _onStatus(((Integer) params_Renamed[1]).intValue(), (object[]) params_Renamed[2]);
                        break;


                    case ON_PIM_THREAD_DONE:
                        _pimThreadDone(((javaNet.lang.Boolean) params_Renamed[1]).booleanValue());
                        break;


                    case ON_SYNC_COMPLETED:
                        _onSyncCompleted(((Integer) params_Renamed[1]).intValue(), ((Integer) params_Renamed[2]).intValue(), ((Integer) params_Renamed[3]).intValue(), ((Integer) params_Renamed[4]).intValue(), ((Integer) params_Renamed[5]).intValue(), ((Integer) params_Renamed[6]).intValue());
                        break;
                }
            }
            catch (System.Exception e)
            {
            }
        }
        /// <summary>
        /// Index of the character in the persisted flag string that isSyncDisabled reads.
        /// </summary>
        public const int RS_DISABLED = 0;

        /// <summary>
        /// These tags must match the cases in run() and the tags the public callbacks put at
        /// element 0.
        /// </summary>
        private const int ON_STATUS = 1;

        private const int ON_STATUS2 = 2;

        private const int ON_PIM_THREAD_DONE = 3;

        private const int ON_SYNC_COMPLETED = 4;

        /// <summary>
        /// Set by focused before startSync and cleared in _pimThreadDone. While it is true, focused
        /// returns at once.
        /// </summary>
        private bool synchronizing = false;

        /// <summary>
        /// Set by the Cancel command and reset to false just before a new sync thread starts; other
        /// code reads it through isCanceled.
        /// </summary>
        private bool canceled = false;

        /// <summary>
        /// Set when OK pops the panel and cleared by startSync. While it is true, commandAction
        /// ignores commands and status updates are dropped.
        /// </summary>
        private bool hidden = false;

        /// <summary> when we are at synchronizing phase, we just cancel.
        /// when we are at canceling phase
        /// </summary>
        private Command m_cancelCmd;

        /// <summary>
        /// Replaces Cancel once a cancel is requested or the sync thread reports it is done.
        /// </summary>
        private Command m_okCmd;

        /// <summary>
        /// Non-null only from thread start until _pimThreadDone, and Cancel forwards to it only
        /// when it is non-null.
        /// </summary>
        private ContactSync sync;

        private SupportClass.ThreadClass thread;

        // log/status
        private FTIControl header;

        /// <summary>
        /// Holds the single line of progress text; _onSyncCompleted removes it from the layout when
        /// the summary is shown.
        /// </summary>
        private FTIControl statusControl;

        /// <summary>
        /// Shared between the sync thread, which adds entries, and run(), which takes them; every
        /// access locks on this vector.
        /// </summary>
        private javaNet.util.Vector m_pendingCallbacks = new javaNet.util.Vector();

        /// <summary>
        /// Static; once later or no sets it, both dialog methods return without showing anything,
        /// and nothing in this class clears it.
        /// </summary>
        public static bool laterFlag = false;

        /// <summary>
        /// Set together with synchronizing and never cleared here, so focus starts a sync at most
        /// once per panel instance.
        /// </summary>
        private bool m_SyncStarted = false;
        private int controlCount = 0; // number of controls added so far

        private Command yes;

        private Command no;

        private Command later;

        private Command more;

        private Command ignore;

        private Command back;

        /// <summary>
        /// Children are added in display order: header, spacer, status line. Only Cancel is offered
        /// until the sync finishes or is canceled.
        /// </summary>
        public PimPanel()
        {
            InitBlock();
            header = new FTIControl(Str.t[Str.PIM_SYNC_CONTACTS], null, 2, - 1, 512);
            addChild(header);
            addChild(new SpacerControl());
            statusControl = new FTIControl(Str.t[Str.PIM_WAIT], null, 0, - 1, 512);
            addChild(statusControl);
            setStyle(1);
            setCommands(new Command[]{m_cancelCmd});
        }

        /// <summary>
        /// Half the display height, but never below 100. For example, a height of 320 gives 160,
        /// while 160 gives 80, which is raised to 100.
        /// </summary>
        public override int getPreferredHeight()
        {
            int hh = ResolutionData.Display_Height / 2;
            if (hh >= 100)
            {
                return hh;
            }
            return 100;
        }

        /// <summary>
        /// On Cancel, the canceled status is shown at once, the flag is set, and the running sync
        /// is asked to stop. The thread later reports pimThreadDone, which finishes the cleanup.
        /// </summary>
        public override void  commandAction(Command cmd, Displayable disp)
        {
            if (PhoneConstants.PIM_EXCLUDED || hidden)
                return ;
            if (cmd == m_cancelCmd)
            {
                DebugHelper.log(512, "Canceling PIM");
                // Str.PIM_CANCELED is an index into Str.t, so the int overload with no values is
                // used.
                _onStatus(Str.PIM_CANCELED, null);
                setCommands(new Command[]{m_okCmd});
                canceled = true;
                if (sync != null)
                {
                    sync.CancelSync();
                }
                activated();
                SkinManager.inst().redrawScreen();
                return ;
            }
            if (cmd == m_okCmd)
            {
                // remove us, allow user to see us later by moving up
                hidden = true;
                RallaLin.s_rallalin.popComponent();
                RallaLin.s_rallalin.updateContent(); // stacks changed, take effect
            }
        }

        public override bool handleTrackWheelClick()
        {
            return false;
        }

        public override void  focused(Component source)
        {
            if (PhoneConstants.PIM_EXCLUDED)
            {
                return ;
            }
            if (synchronizing)
                return ;
            // Both flags are set before startSync, so a second focus event during start-up cannot
            // launch another thread. After an exception both flags stay set, and focus does not
            // retry the sync.
            try
            {
                if (!m_SyncStarted)
                {
                    synchronizing = true;
                    m_SyncStarted = true;
                    startSync();
                }
            }
            catch (System.Exception e)
            {
                DebugHelper.logError(512, e);
            }
        }

        /// <summary>
        /// If the user is not logged in, sync stays null, so no thread starts and only the login
        /// note is shown.
        /// </summary>
        private void  startSync()
        {
            if (PhoneConstants.PIM_EXCLUDED)
            {
                return ;
            }
            hidden = false;
            try
            {
                onLog("Synchronize started!");
                RallaLin.busy(true);
                YHttp http = new YHttp();
                if (!YHttp.isLoggedIn())
                {
                    onLog("not logged in");
                    _onStatus(Str.LOGIN_REQUIRED_NOTE, null);
                }
                else
                {
                    sync = new ContactSync(http, this);
                }
                if (sync != null)
                {
                    canceled = false;
                    // The thread runs sync.run, and its progress and completion come back through
                    // this panel's listener methods.
                    thread = new SupportClass.ThreadClass(new System.Threading.ThreadStart(sync.run));
                    thread.setPriority(1);
                    thread.Start();
                }
            }
            catch (System.Exception e)
            {
                // On failure the panel finishes at once by calling _pimThreadDone directly with
                // the current canceled value, instead of going through the queue.
                onLog("Synchdeamon.run.Exception: " + e.Message);
                _onStatus(Str.t[Str.PIM_ERROR]);
                _pimThreadDone(canceled);
            }
        }

        /// <summary>
        /// Called from the sync thread, so the work is only queued here; _pimThreadDone does it
        /// later through run().
        /// </summary>
        public virtual void  pimThreadDone(bool wasCanceled)
        {
            asyncStatusCallback(new object[]{new Integer(ON_PIM_THREAD_DONE), new javaNet.lang.Boolean(wasCanceled)});
        }

        /// <summary>
        /// The busy indicator, sync reference and notification are reset even when the panel is
        /// hidden; commands and redraws are changed only while it is visible.
        /// </summary>
        private void _pimThreadDone(bool wasCanceled)
        {
            if (PhoneConstants.PIM_EXCLUDED)
            {
                return ;
            }
            synchronizing = false;
            RallaLin.busy(false);
            sync = null;
            NotificationManager.unsetNotification(1, 0);
            synchronizing = false;
            if (PhoneConstants.DialogButtonsToTI)
            {
                // hack
                setAddCommandsAsButtons(true);
            }
            if (hidden) // we are already hidden (not current screen)
            {
                return ;
            }
            setCommands(new Command[]{m_okCmd});
            update();
            if (PhoneConstants.DialogButtonsToTI)
            {
                selectFirstItem(); // hack
            }
            // Refreshes the soft keys from whichever component has focus, so the new OK command
            // shows up.
            SkinManager.inst().updateCommandsFromComponent(Component.s_currentFocus);
            SkinManager.inst().redrawScreen();
        }
        // == PimSyncListener impl ==

        public virtual void  onLog(string s)
        {
            DebugHelper.log(512, s);
        }

        /// <summary>
        /// hidden is checked on the calling thread when queueing, so updates made after the panel
        /// is dismissed never reach the queue.
        /// </summary>
        public virtual void  onStatus(int status, object[] values)
        {
            if (hidden) // we are already hidden (not current screen)
            {
                return ;
            }
            asyncStatusCallback(new object[]{new Integer(ON_STATUS2), new Integer(status), values});
        }

        /// <summary>
        /// status is an index into Str.t, and non-null values fill the string's placeholders
        /// through Util.buildString. A negative index throws instead of updating the display.
        /// </summary>
        public virtual void  _onStatus(int status, object[] values)
        {
            System.String tmpString;
            if (status >= 0)
            {
                tmpString = Str.t[status];
                if (values != null)
                {
                    tmpString = Util.buildString(tmpString, values);
                }
            }
            else
            {
                throw new System.SystemException("Negative status not possible - xif the code");
            }
            statusControl.setText(tmpString);
            SkinManager.inst().redrawScreen();
        }

        /// <summary>
        /// Plain-text version of the status update; the message is shown as given, without a lookup
        /// in Str.t.
        /// </summary>
        public virtual void  onStatus(System.String message)
        {
            if (hidden) // we are already hidden (not current screen)
            {
                return ;
            }
            asyncStatusCallback(new object[]{new Integer(ON_STATUS), message});
        }

        /// <summary>
        /// hidden is checked again here because the panel may have been dismissed between queueing
        /// and handling.
        /// </summary>
        private void  _onStatus(System.String message)
        {
            if (hidden) // we are already hidden (not current screen)
            {
                return ;
            }
            statusControl.setText(message);
            SkinManager.inst().redrawScreen();
        }

        /// <summary>
        /// Clears focus; the Cancel path calls this after switching the commands.
        /// </summary>
        public virtual void  activated()
        {
            setFocus(null);
        }

        public virtual bool isCanceled()
        {
            return this.canceled;
        }

        /// <summary>
        /// Any open dialog is closed first. The initial query offers yes, no and more, and
        /// exceptions are ignored.
        /// </summary>
        public virtual void  showInitialSyncDialog()
        {
            if (laterFlag == true)
            {
                return ;
            }
            try
            {
                DialogBox.Cancel();
                DialogBox.Show(this, Str.t[Str.AB_MSG_INITIAL_SYNC_QUERY], new Command[]{yes, no, more}, false);
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Same as the initial query, but offers later instead of more.
        /// </summary>
        public virtual void  showSyncQuestionDialog()
        {
            if (laterFlag == true)
            {
                return ;
            }
            try
            {
                DialogBox.Cancel();
                DialogBox.Show(this, Str.t[Str.PIM_RESYNC_QUESTION], new Command[]{yes, no, later}, false);
            }
            catch (System.Exception e)
            {
            }
        }

        /// <summary>
        /// Base for metric ids, which are this value plus an action, so later records 7000 + 3 =
        /// 7003.
        /// </summary>
        private const int AB_SERVICE_ID = 7000;

        // Metric actions of the sync dialogs, in the order of DataTracking.FUNCTION_UPDATE_*.
        private const int ACTION_YES = 1;
        private const int ACTION_NO = 2;
        private const int ACTION_NEXT = 3;
        private const int ACTION_OPEN = 4;

        /// <summary>
        /// The tapped item's attribute is the Command it stands for. Whenever PIM is not excluded
        /// this returns true, whether or not a command matched.
        /// </summary>
        public virtual bool componentAction(Layout layout, Component item)
        {
            if (PhoneConstants.PIM_EXCLUDED)
            {
                return false;
            }
            Command cmd = (Command) item.getAttribute();
            if (cmd == yes)
            {
                // The yes metric is recorded inside checkPermissionDisplayDialog, and only when
                // the panel is actually pushed.
                checkPermissionDisplayDialog();
            }
            else if (cmd == later)
            {
                DataTracking.newAction(AB_SERVICE_ID + ACTION_NEXT, null);
                laterFlag = true;
            }
            else if (cmd == no)
            {
                // Unlike later, no also writes the disabled flag, so the choice is kept across
                // runs through the protected store.
                DataTracking.newAction(AB_SERVICE_ID + ACTION_NO, null);
                laterFlag = true;
                disableSync(true);
            }
            else if (cmd == more)
            {
                DataTracking.newAction(AB_SERVICE_ID + ACTION_OPEN, null);
                DialogBox.Cancel();
                DialogBox.Show(this, Str.t[Str.PIM_SYNC_CONTACTS], Str.t[Str.PIM_SYNC_LONG_INITIAL], new Command[]{yes, no, later}, false);
            }
            else if (cmd == ignore)
            {
                // Each ignore adds one to the stored count; once it reaches 2,
                // checkPermissionDisplayDialog stops showing the extended dialog.
                int ignorecount = RallaLin.s_rallalin.getPIMIgnoreCount();
                ignorecount++;
                RallaLin.s_rallalin.setPIMIgnoreCount(ignorecount);
                DataTracking.newAction(AB_SERVICE_ID + ACTION_YES, null);
                RallaLin.s_rallalin.pushComponent(this, 1);
            }
            return true;
        }

        public virtual void  selectionExceeds(Layout layout, bool bTop)
        {
        }

        public virtual void  selectionChanged(Layout layout, Component item)
        {
        }

        public override void  handleDeleteKey()
        {
        }

        /// <summary>
        /// The first three counts are added, updated and deleted items for the first summary group;
        /// the last three are the same for the phone group.
        /// </summary>
        public virtual void  onSyncCompleted(int sa, int su, int sd, int da, int du, int dd)
        {
            asyncStatusCallback(new object[]{new Integer(ON_SYNC_COMPLETED), new Integer(sa), new Integer(su), new Integer(sd), new Integer(da), new Integer(du), new Integer(dd)});
        }

        // ContactSync reports neither id mappings, progress, permanent errors nor a finish.
        public virtual void  onIdMapped(System.String oldID, System.String newId)
        {
        }

        public virtual void  onProgress(int percent)
        {
        }

        public virtual void  onPermanentError(System.String id, int errorCode, bool addCommand)
        {
        }

        public virtual void  onSyncFinished(bool isInitial, int state, Vector changed)
        {
        }

        /// <summary>
        /// Each nonzero count adds one line, using the singular string when it is exactly 1. For
        /// example, sa=1 and su=3 give a heading, one singular added line and one plural updated
        /// line. If all six counts are 0, controlCount stays 0 and only the stay-in-sync line is
        /// shown.
        /// </summary>
        private void  _onSyncCompleted(int sa, int su, int sd, int da, int du, int dd)
        {

            // display the summary
            header.setText(Str.t[Str.PIM_SYNC_CONTACTS]);
            // remove the "synchornizing..." message
            removeChild(statusControl);
            controlCount = 0;
            if (sa > 0 || su > 0 || sd > 0)
            {
                addControl(Str.t[Str.PIM_STATUS_CHANGES_YAHOO] + ":");
                if (sa > 0)
                {
                    var tmpString = (sa == 1)?
                        Util.buildString(Str.t[Str.PIM_STATUS_CONTACT_ADDED], new object[]{new Integer(sa)}) : Util.buildString(Str.t[Str.PIM_STATUS_CONTACTS_ADDED], new object[]{new Integer(sa)});
                    addControl(tmpString);
                }
                if (su > 0)
                {
                    var tmpString = (su == 1)?
                        Util.buildString(Str.t[Str.PIM_STATUS_CONTACT_UPDATED], new object[]{new Integer(su)}) : Util.buildString(Str.t[Str.PIM_STATUS_CONTACTS_UPDATED], new object[]{new Integer(su)});
                    addControl(tmpString);
                }
                if (sd > 0)
                {
                    var tmpString = (sd == 1)?
                        Util.buildString(Str.t[Str.PIM_STATUS_CONTACT_DELETED], new object[]{new Integer(sd)}) : Util.buildString(Str.t[Str.PIM_STATUS_CONTACTS_DELETED], new object[]{new Integer(sd)});
                    addControl(tmpString);
                }
            }
            if (da > 0 || du > 0 || dd > 0)
            {
                addControl(Str.t[Str.PIM_STATUS_CHANGES_PHONE] + ":");
                if (da > 0)
                {
                    var tmpString = (da == 1)?
                        Util.buildString(Str.t[Str.PIM_STATUS_CONTACT_ADDED], new object[]{new Integer(da)}) : Util.buildString(Str.t[Str.PIM_STATUS_CONTACTS_ADDED], new object[]{new Integer(da)});
                    addControl(tmpString);
                }
                if (du > 0)
                {
                    var tmpString = (du == 1)?
                        Util.buildString(Str.t[Str.PIM_STATUS_CONTACT_UPDATED], new object[]{new Integer(du)}) : Util.buildString(Str.t[Str.PIM_STATUS_CONTACTS_UPDATED], new object[]{new Integer(du)});
                    addControl(tmpString);
                }
                if (dd > 0)
                {
                    var tmpString = (dd == 1)?
                        Util.buildString(Str.t[Str.PIM_STATUS_CONTACT_DELETED], new object[]{new Integer(dd)}) : Util.buildString(Str.t[Str.PIM_STATUS_CONTACTS_DELETED], new object[]{new Integer(dd)});
                    addControl(tmpString);
                }
            }
            if (controlCount == 0)
            {
                addControl(Str.t[Str.PIM_STAY_INSYNC]);
            }
            update();
            SkinManager.inst().redrawScreen();
        }

        /// <summary>
        /// Counts the lines added so _onSyncCompleted can tell whether the summary is empty.
        /// </summary>
        private void  addControl(System.String s)
        {
            controlCount++;
            addText(s);
        }

        /// <summary>
        /// Cached flag string, loaded lazily by getPersistent. Each character is one flag, and '1'
        /// means set.
        /// </summary>
        private static System.String persistent = null;
        /// <summary>
        /// Loads from the protected store first. If that is empty, it moves a legacy record 1 into
        /// the protected store and deletes the old one; failing both, it stores "0". number must be
        /// less than the string's length; with the default "0", only index 0 is valid.
        /// </summary>
        public static bool getPersistent(int number)
        {
            if (persistent == null)
            {
                persistent = (System.String) RmsManager.getProtectedObject("pimpanel");
                if (persistent == null)
                {
                    // migrate the old one to new location first
                    persistent = (System.String) RmsManager.getObject("pimpanel", 1);
                    if (persistent != null)
                    {
                        RmsManager.storeProtectedObject("pimpanel", persistent);
                        RmsManager.deleteObject("pimpanel", 1);
                    }
                    else
                    {
                        persistent = "0";
                        RmsManager.storeProtectedObject("pimpanel", persistent);
                    }
                }
            }
            return persistent[number] == '1';
        }

        /// <summary>
        /// Updates the cache and the protected store together, so later getPersistent calls see the
        /// new value without reloading.
        /// </summary>
        public static void setPersistent(System.String data)
        {
            persistent = data;
            RmsManager.storeProtectedObject("pimpanel", persistent);
        }

        /// <summary>
        /// Writes the whole string, so any flag characters beyond index 0 are replaced by this
        /// single character.
        /// </summary>
        public static void disableSync(bool disabled)
        {
            if (disabled)
            {
                setPersistent("1");
            }
            else
            {
                setPersistent("0");
            }
        }

        public static bool isSyncDisabled()
        {
            return getPersistent(RS_DISABLED);
        }

        /// <summary>
        /// A result of 1 pushes the panel. A result of 3 shows the extended permission dialog until
        /// it has been ignored twice, then pushes anyway. A result of 2 shows the simple dialog,
        /// and any other value does nothing.
        /// </summary>
        private void  checkPermissionDisplayDialog()
        {
            var checkStatus = RallaLin.s_rallalin.checkForPIM();
            if (checkStatus == 1)
            {
                //User yes, read/write/save
                DataTracking.newAction(AB_SERVICE_ID + ACTION_YES, null);
                RallaLin.s_rallalin.pushComponent(this, 1);
            }
            else if (checkStatus == 3)
            {
                var ignorecount = RallaLin.s_rallalin.getPIMIgnoreCount();
                if (ignorecount < 2)
                {
                    // Add user argument to silent/remove this dialog.
                    DialogBox.Show(this, Str.t[Str.PIM_PERMISSION_EXTENDED_DIALOG], new Command[]{ignore, back}, false);
                }
                else
                {
                    // User overidde dialog, show him the sync dialog anyway
                    DataTracking.newAction(AB_SERVICE_ID + ACTION_YES, null);
                    RallaLin.s_rallalin.pushComponent(this, 1);
                }
            }
            else if (checkStatus == 2)
            {
                DialogBox.Show(this, Str.t[Str.PIM_PERMISSION_SIMPLE_DIALOG], 64);
            }
        }
    }
}
