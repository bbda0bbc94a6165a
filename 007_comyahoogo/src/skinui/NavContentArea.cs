using System;
using com.yahoo.go.app;
using com.yahoo.go.util;
using System.Collections;
using com.yahoo.go.browser.client;
using javaNet;

namespace com.yahoo.go.skinui
{   public class NavContentArea : Component, IIdleTimeListener, IKeyListener
    {
        /// <summary>
        /// Top-left offset of the loading animation. resize recomputes it so that a circle of
        /// ResolutionSkinData.Diameter_Loading_Animation is centred horizontally and ends at the
        /// vertical middle of the area.
        /// </summary>
        private int m_anim_x;
        private int m_anim_y;
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// Y position of the text drawn under the loading animation in paintAnim: half the area
        /// height plus one line height of font 2.
        /// </summary>
        private int m_anim_text_y;
        /// <summary>
        /// While true, paint draws nothing, and paintAnim clears the area and shifts the origin by
        /// x_offset/y_offset instead of drawing the loading text.
        /// </summary>
        private bool m_animation_running;
        /// <summary>
        /// The panel currently shown. It is static, so all instances share it. setContent and
        /// updateContent hide it before showing another panel, and setContent returns early when it
        /// is asked for this same panel again.
        /// </summary>
        private static PanelController s_oldPanel = null;
        private int y_offset;
        private int x_offset;
        /// <summary>
        /// Number of job lines drawn in the previous job-details frame. A different count on the
        /// next frame triggers a full repaint.
        /// </summary>
        private static int s_previous_size = 0;
        /// <summary>
        /// Flag bits that place a popup relative to its anchor. ANCHOR_NARROWED puts it below the
        /// anchor; ANCHOR_BOTTOM puts it above the anchor or, with no anchor, at the bottom of the
        /// display. The same two values are reused as m_nDropDown states.
        /// </summary>
        public const int ANCHOR_NARROWED = 2;
        public const int ANCHOR_BOTTOM = 1;
        /// <summary>
        /// Source of popup ids. stackComponent increments it before each push, so the first id
        /// handed out is 1001. Because it is static, ids are unique across instances, not per
        /// stack.
        /// </summary>
        private static int s_autoIncDialogId = 1000;
        /// <summary>
        /// Flag bits in the flags argument of stackComponent. They pick which skin frame's border
        /// width and fill colour the popup gets, and which frame paintStackedLayouts draws around
        /// it.
        /// </summary>
        public const int DROPDOWN_FRAME = 4;
        public const int SWITCHER_FRAME = 8;
        /// <summary>
        /// Popup stack, bottom first. An entry is either a five-element array {component, anchor,
        /// Integer flags, Boolean setFocus, Integer popup id} pushed by stackComponent, or the
        /// error component itself after it has been re-pushed above other entries.
        /// getValueFromStackData reads both forms.
        /// </summary>
        private javaNet.util.Stack m_stackLayouts = new javaNet.util.Stack();
        /// <summary>
        /// The error component currently shown, or null. While it is set it takes focus and is kept
        /// above other stacked entries.
        /// </summary>
        private Component m_error;
        private const int ID_INTRO_ANIMATION = 1;
        private const int ID_JOB_DETAILS = 2;
        private const int ID_CONTENT_SWITCH = 3;
        /// <summary>
        /// How the most recently laid-out popup sits against its anchor: 0 with no anchor,
        /// ANCHOR_BOTTOM when anchored, ANCHOR_NARROWED when placed above the anchor.
        /// paintStackedLayouts reads this single value for every dropdown entry: frame 1002 when it
        /// exceeds 1, else 1003.
        /// </summary>
        private int m_nDropDown = 0;
        /// <summary>
        /// Dialog shown on hibernation. When non-null it stops a second one from being shown, and
        /// it tells onWakeup what to pop.
        /// </summary>
        private Component m_didHibernation = null;
        /// <summary>
        /// Used in two ways: as the right-hand gap subtracted from a stacked popup's default width,
        /// and as the record length that resizeComponents expects.
        /// </summary>
        private const int STACK_OFFSET = 5;
        /// <summary>
        /// Previous content during a content-switch slide. setContent stores it, paintAnim keeps it
        /// one panel width beside the sliding new content, and it is cleared when the slide ends.
        /// </summary>
        private static Component s_oldLayout = null;
        /// <summary>
        /// Current x of the sliding content, and the step added to it on each ID_CONTENT_SWITCH
        /// frame. The sign of the step sets the direction.
        /// </summary>
        private static int s_newLayoutPos = 0;
        private static int s_newLayoutInc = 0;
        public const bool RALLALIN3_CONTENT_ANIM = false;
        /// <summary>
        /// Whether the ID_JOB_DETAILS animation is currently registered. toggleJobDetails flips it.
        /// </summary>
        private bool m_showJobDetails = false;
        /// <summary>
        /// Guards m_stackLayouts and the layout of stacked popups. Changes to the error queue take
        /// m_errorComponentLock instead.
        /// </summary>
        private object m_stackedComponentLock = new object();
        private object m_errorComponentLock= new object();
        /// <summary>
        /// Pending errors, newest at index 0. The shown error is always the last element: an error
        /// is shown only when it is the sole entry, and later arrivals are inserted in front of it.
        /// </summary>
        private javaNet.util.Vector m_errorQueue = new javaNet.util.Vector();

        // This class is used to store global notifications within Notification Bar and original Notification implementation



        public static int EXTERNAL_NOTIFICATION_DATA_CALLERWIDGETID = 0;
        /// <summary>
        /// Slot indices of the six-element copies that getExternalNotificationData builds for
        /// listeners and for getNotification callers. NUMOFELEMENTS is the copy length. SHOWPOPUP
        /// and CONSUME_AFTERACTION hold Boolean values or stay null.
        /// </summary>
        public static int EXTERNAL_NOTIFICATION_DATA_NOTIFICATIONID = 1;
        public static int EXTERNAL_NOTIFICATION_DATA_LABEL = 2;
        public static int EXTERNAL_NOTIFICATION_DATA_TARGETSTATE = 3;
        public static int EXTERNAL_NOTIFICATION_DATA_SHOWPOPUP = 4;
        public static int EXTERNAL_NOTIFICATION_DATA_CONSUME_AFTERACTION = 5;
        public static int EXTERNAL_NOTIFICATION_DATA_NUMOFELEMENTS = 6;

        /// <summary>
        /// Notification type values. Types are only compared for equality: for the unique check in
        /// showGlobalNotification and for the per-type count in getExternalNotificationData.
        /// </summary>
        public static int GLOBAL_NOTIFICTION_TYPE_MAIL = 1;
        public static int GLOBAL_NOTIFICTION_TYPE_MESSENGER = 2;
        public static int GLOBAL_NOTIFICTION_TYPE_MESSENGER_ADDBUDDY = 3;
        /// <summary>
        /// Slot indices of the thirteen-element record that showGlobalNotification builds, in the
        /// order of its array initializer. An entry counts as visible when its POPUP slot is TRUE
        /// and its WASCANCELD slot is FALSE.
        /// </summary>
        private const int GLOBAL_NOTIFICATION_IDX_CALLERWIDGETID = 0;


        private const int GLOBAL_NOTIFICATION_IDX_ID = 1;

        private const int GLOBAL_NOTIFICATION_IDX_TYPE = 2;

        private const int GLOBAL_NOTIFICATION_IDX_SUBJECT = 3;

        private const int GLOBAL_NOTIFICATION_IDX_MESSAGE = 4;

        private const int GLOBAL_NOTIFICATION_IDX_COMMANDS = 5;

        private const int GLOBAL_NOTIFICATION_IDX_TARGETSTATES = 6;

        private const int GLOBAL_NOTIFICATION_IDX_SPECIALSTATES = 7;

        private const int GLOBAL_NOTIFICATION_IDX_UNIQUE = 8;

        private const int GLOBAL_NOTIFICATION_IDX_POPUP = 9;

        private const int GLOBAL_NOTIFICATION_IDX_STATEDATA = 10;

        private const int GLOBAL_NOTIFICATION_IDX_WASCANCELD = 11;

        private const int GLOBAL_NOTIFICATION_IDX_NOTIFY = 12;

        /// <summary>
        /// Cap on stored notifications. showGlobalNotification drops the oldest entry when a popup
        /// entry pushes the count past it.
        /// </summary>
        private const int GLOBAL_NOTIFICATION_MAX_ENTRIES = 20;
        /// <summary>
        /// Listener registrations, each wrapped in a RallaLinWeakReference.
        /// </summary>
        private static javaNet.util.Vector s_notificationCallbacks = new javaNet.util.Vector(4);
        /// <summary>
        /// All global notification records in arrival order, shared by every instance.
        /// </summary>
        private static javaNet.util.Vector globalNotifications = new javaNet.util.Vector(0, 5);
        /// <summary>
        /// Index into globalNotifications of the entry the dialog shows. Key presses, commands and
        /// removals move it.
        /// </summary>
        private static int currentGlobalNotification = 0;
        /// <summary>
        /// The stacked notification Layout while it is shown, else null. Its action id is the popup
        /// id returned by stackComponent, which is used to pop it and to detect it on top.
        /// </summary>
        private static Layout globalNotificationDialog = null;
        /// <summary>
        /// Counter line shared across rebuilds of the dialog. It is created once; after that only
        /// its text changes.
        /// </summary>
        private static FTIControl globalNotificationCounter = null;
        /// <summary>
        /// Set when a notification dialog could not be shown or was hidden. popComponent and
        /// updateContent check it and call showDelayedGlobalNotification to open the dialog later.
        /// </summary>
        private static bool delayGlobalNotificationDialog = false;
        /// <summary>
        /// While true, showDelayedGlobalNotification does nothing. blockDelayedGlobalNotification
        /// sets it.
        /// </summary>
        private static bool blockDelayedGlobalNotification_Renamed_Field = false;

        /// <summary>
        /// Lock for the static notification state, taken by most notification methods.
        /// </summary>
        private static readonly object s_noficationSync = new object();

        /// <summary>
        /// Creates the single child slot that holds the content component, and registers with
        /// UITimerThread as an idle listener with the value 28.
        /// </summary>
        public NavContentArea()
        {
            m_children = new Component[1];
            m_children_size = 1;
            UITimerThread.addIdleListener(this, 28);
        }
        /// <summary>
        /// Queues a one-time task with the value 2000 on UITimerThread; it arrives later as
        /// executeTimer.
        /// </summary>
        public virtual void scheduleUpdateCheck()
        {
            UITimerThread.registerOneTimeTask(this, 2000, null);
        }

        /// <summary>
        /// Shows the update dialog when version security is disabled or the configuration manager
        /// reports an available update.
        /// </summary>
        public override void executeTimer(object[] obj)
        {
            if (RallaLin.s_rallalin.appCfgMgr.isVersionSecurityDisabled() || RallaLin.s_rallalin.appCfgMgr.isUpdateAvailable(false))
                RallaLin.s_rallalin.appCfgMgr.doUpdateDialog();
        }

         /// <summary>
         /// Lays out a popup, pushes its record and returns the new popup id, all inside one
         /// startUpdate/endUpdate pair. The record is pushed in a finally block, so it reaches the
         /// stack even when layout throws; in that case the exception propagates instead of the id
         /// being returned.
         /// </summary>
         public virtual int stackComponent(Component comp, Component anchor, int flags, bool setFocus)
        {
            SkinManager.inst().startUpdate();
            try
            {
                // The id is incremented before layout, so a failed layout still uses up an id.
                s_autoIncDialogId += 1;
                try
                {
                    IconManager.requestQueuedIcons(false);
                    resizeStackedComponent(comp, anchor, flags, setFocus, 0);
                }
                finally
                {
                    object[] a = new object[5];
                    a[0] = comp;
                    a[1] = anchor;
                    a[2] = new javaNet.lang.Integer(flags);
                    a[3] = new javaNet.lang.Boolean(setFocus);
                    a[4] = new javaNet.lang.Integer(s_autoIncDialogId);
                    // When the error is on top, the new record goes beneath it. Example: [A, err]
                    // becomes [A, B, err], and the error is now held raw rather than as a record.
                    if (m_error != null && this.peekComponent() == m_error)
                    {
                        m_stackLayouts.pop();
                        m_stackLayouts.push(a);
                        m_stackLayouts.push(m_error);
                    }
                    else
                    {
                        m_stackLayouts.push(a);
                    }
                }
            }
            finally
            {
                SkinManager.inst().endUpdate();
            }
            return s_autoIncDialogId;
        }

        /// <summary>
        /// Computes the popup's frame, x, y, width and height from the flags and the anchor. It
        /// resizes in two passes: first at the largest allowed height, then at the smaller of that
        /// and the component's preferred height. It then may dim the background and hands focus to
        /// the shown error, or else to the popup when setFocus is true. resizeComponents calls it
        /// while already holding m_stackedComponentLock, which a C# lock allows on the same thread.
        /// </summary>
        public virtual void resizeStackedComponent(Component comp, Component anchor, int flags, bool setFocus, int index)
        {
            int comp_anchor_distance = 0;
            lock( m_stackedComponentLock)
            {
                int frame_border_width;
                int itemX;
                int itemY;
                int itemWidth;
                Layout layout;
                // Frame 1004 is the default. The SWITCHER_FRAME check and then the DROPDOWN_FRAME
                // check may replace it, so when both bits are set the dropdown values remain.
                frame_border_width = SkinManager.getFrameBorderWidth(1004);
                comp.m_backColor = SkinManager.getFrameFillColor(1004);
                if ((flags & SWITCHER_FRAME) != 0)
                {
                    frame_border_width = SkinManager.getFrameBorderWidth(1009);
                    comp.m_backColor = SkinManager.getFrameFillColor(1009);
                }
                if ((flags & DROPDOWN_FRAME) != 0)
                {
                    frame_border_width = SkinManager.getFrameBorderWidth(1003);
                    comp.m_backColor = SkinManager.getFrameFillColor(1003);
                }
                // A fill colour of 0xffffff is stored as -1 instead.
                if (comp.m_backColor == 0xffffff)
                {
                    comp.m_backColor = -1;
                }
                // comp_anchor_distance is still 0 here. Without an anchor, the popup starts one
                // border inside the area's top-left corner and is STACK_OFFSET plus two borders
                // narrower than the area. Example: area 240 wide with border 3 gives width 240 - 5
                // - 6 = 229.
                itemX = this.m_x + comp_anchor_distance + frame_border_width;
                itemY = this.m_y + comp_anchor_distance + frame_border_width;
                itemWidth = this.m_width - comp_anchor_distance - STACK_OFFSET - (2 * frame_border_width);
                m_nDropDown = 0;
                // With an anchor, x and width follow the anchor, narrowed by frame borders, and y
                // follows the flags. m_nDropDown records which placement was used.
                if (!(anchor == null))
                {
                    m_nDropDown = ANCHOR_BOTTOM;
                    if (((flags & ANCHOR_NARROWED) == ANCHOR_NARROWED))
                    {
                        // ANCHOR_NARROWED puts the popup's top edge one border below the anchor's
                        // bottom edge.
                        itemY = anchor.m_y + anchor.m_height + frame_border_width;
                    }
                    if (((flags & ANCHOR_BOTTOM) == ANCHOR_BOTTOM))
                    {
                        // ANCHOR_BOTTOM places the popup above the anchor. This y is provisional
                        // and is recomputed once the final height is known.
                        itemY = anchor.m_y - frame_border_width;
                        m_nDropDown = ANCHOR_NARROWED;
                    }
                    // A button anchor has its own frame as well, so the popup is inset by both
                    // borders on each side and raised by 2. Example: anchor at x 10, width 100,
                    // border 3, button frame 2 gives x 15 and width 100 - 6 - 4 = 90.
                    if (anchor is ButtonControl)
                    {
                        int button_frame_width;
                        button_frame_width = SkinManager.getFrameBorderWidth(1001);
                        itemX = anchor.m_x + frame_border_width + button_frame_width;
                        itemWidth = anchor.m_width - (2 * frame_border_width) - (2 * button_frame_width);
                        itemY -= 2;
                    }
                    else
                    {
                        itemX = anchor.m_x + frame_border_width;
                        // An edit control with a search button uses only its pure input width, so
                        // the popup lines up with the input area instead of the whole control.
                        if (anchor is LineEditControl && (((LineEditControl) anchor).getFlags() & LineEditControl.FLAG_SEARCHBUTTON) == LineEditControl.FLAG_SEARCHBUTTON)
                            itemWidth = ((LineEditControl) anchor).getPureInputWidth() - (2 * frame_border_width);
                        else
                            itemWidth = anchor.m_width - (2 * frame_border_width);
                    }
                    // The anchor's margins shift the popup right and up and narrow it by the
                    // anchor's left and right margins.
                    itemX += anchor.m_leftMargin;
                    itemY -= anchor.m_bottomMargin;
                    itemWidth = itemWidth - anchor.m_leftMargin - anchor.m_rightMargin;
                }
                // Hm ok, width und x des Stackables ist eingestellt. Jetzt muss am height da bisserl was passieren.
                if (comp is Layout)
                {
                    ((Layout) comp).setScrollbarType(1);
                }
                // The command bar height is read only after x, y and width are fixed. It affects
                // only the bottom placement without an anchor and the dimming area.
                if (!(SkinManager.inst().getCommandBar() == null))
                {
                    comp_anchor_distance = SkinManager.inst().getCommandBar().m_height;
                }
                // Aktueller Platz von anchor nach unten
                int spaceToFillDown = this.m_height;
                // Aktueller Platz von anchor nach oben
                int spaceToFillUp = spaceToFillDown - (itemY - this.m_y) - SkinManager.getFrameBorderWidth(1004);
                // The height starts as the area height left below itemY, minus one default frame
                // border. Example: height 300, m_y 20, itemY 80, border 2 gives 300 - 60 - 2 =
                // 238. When anchored at the bottom it is instead the room above the anchor, less
                // the status bar height and three borders of frame 1002.
                if (((flags & ANCHOR_BOTTOM) == ANCHOR_BOTTOM) && !(anchor == null))
                {
                    int statusbarHeight = !(SkinManager.inst().getStatus() == null) ? SkinManager.inst().getStatus().m_height : 0;
                    int skinFrameBorderWidth = SkinManager.getFrameBorderWidth(1002);
                    spaceToFillUp = (anchor.m_y - statusbarHeight) - 3 * skinFrameBorderWidth;
                    itemY = anchor.m_y - skinFrameBorderWidth;
                }
                // Bottom placement without an anchor spans the full area width inside the borders,
                // with no STACK_OFFSET gap.
                if (((flags & ANCHOR_BOTTOM) == ANCHOR_BOTTOM) && (anchor == null))
                {
                    itemX = this.m_x + frame_border_width;
                    itemWidth = this.m_width - (2 * frame_border_width);
                }
                // First pass: resize at the maximum height so the component can report its
                // preferred height at this width. The height is then reduced to that preferred
                // height when it is smaller.
                comp.resize(itemX, itemY, itemWidth, spaceToFillUp);
                if (comp.getPreferredHeight() < spaceToFillUp)
                {
                    spaceToFillUp = comp.getPreferredHeight();
                }
                // Without an anchor, bottom placement sits the popup above the command bar,
                // leaving the border plus 4 as a gap. Example: display height 320, popup 100,
                // command bar 30, border 2 gives y = 320 - 100 - 30 - 6 = 184.
                if (((flags & ANCHOR_BOTTOM) == ANCHOR_BOTTOM) && (anchor == null))
                {
                    itemY = ResolutionSkinData.Display_Height - spaceToFillUp - comp_anchor_distance;
                    itemY -= frame_border_width + 4;
                }
                // With an anchor, the popup ends one pixel plus a button-frame border above the
                // anchor's top. Example: anchor y 200, height 80, border 2 gives 200 - 80 - 2 - 1
                // = 117.
                if (((flags & ANCHOR_BOTTOM) == ANCHOR_BOTTOM) && !(anchor == null))
                {
                    itemY = anchor.m_y - spaceToFillUp - SkinManager.getFrameBorderWidth(1001);
                    itemY--;
                }
                // Second pass with the final position and height. A Layout then returns to its
                // bookmark if it has one.
                comp.resize(itemX, itemY, itemWidth, spaceToFillUp);
                if (comp is Layout)
                {
                    layout = ((Layout) comp);
                    if (layout.getBookmark() != null)
                        layout.gotoBookmark(layout.getBookmark());
                }
            }
            SkinManager.inst().startUpdate();
            try
            {
                // The screen above the command bar is dimmed when the popup is a Layout with style
                // bit 1 and the phone constant enables dimming. The popComponent overloads clear
                // the dimming once the stack is empty.
                if (comp is Layout && (((Layout) comp).getStyle() & 1) == 1 && (PhoneConstants.DimBackgroundForStackedComponents))
                {
                    SkinManager.inst().setDimmingArea(0, 0, ResolutionSkinData.Display_Width, ResolutionSkinData.Display_Height - comp_anchor_distance);
                }
                // A shown error keeps focus even when a new popup arrives, so setFocus only takes
                // effect while no error is shown.
                if (m_error != null)
                    m_error.setFocus(null);
                else if (setFocus)
                    comp.setFocus(null);
                SkinManager.inst().redrawScreen();
            }
            finally
            {
                SkinManager.inst().endUpdate();
            }
        }

        /// <summary>
        /// Returns the component of the top entry, resolving both record arrays and a raw error
        /// entry. Returns null when the stack is empty.
        /// </summary>
        public virtual Component peekComponent()
        {
            lock (m_stackedComponentLock)
            {
                if (m_stackLayouts.size() > 0)
                {
                    return getComponentFromStackData(m_stackLayouts.peek());
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan that compares by reference. An entry that throws while being read is
        /// skipped.
        /// </summary>
        public virtual bool isComponentOnStack(Component comp)
        {
            lock (m_stackedComponentLock)
            {
                for (int i = 0; i < m_stackLayouts.size(); i++)
                {
                    try
                    {
                        if (comp == getComponentFromStackData(m_stackLayouts.elementAt(i)))
                        {
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        // nothing
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lays out every stacked entry again with its stored arguments, bottom first, for example
        /// after the area changes size. A raw error entry is laid out as a bottom popup that takes
        /// focus. Records whose length is not STACK_OFFSET are skipped. Since each call may move
        /// focus, going bottom to top lets the top entry's setting apply last.
        /// </summary>
        public virtual void resizeComponents()
        {
            lock (m_stackedComponentLock)
            {
                int i = 0;
                for (i = 0; i < m_stackLayouts.size(); i++)
                {
                    object data = m_stackLayouts.elementAt(i);
                    if (data == m_error)
                    {
                        resizeStackedComponent(m_error, null, 0, true, 1);
                    }
                    else
                    {
                        object[] arr = (object[]) m_stackLayouts.elementAt(i);
                        if (arr.Length == STACK_OFFSET)
                        {
                            resizeStackedComponent((Component) arr[0], (Component) arr[1], ((javaNet.lang.Integer) arr[2]).intValue(), ((javaNet.lang.Boolean) arr[3]).booleanValue(), i + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues an error and shows it only when no other error is pending; otherwise it waits
        /// until removeError retires the errors ahead of it. Flags 1 (ANCHOR_BOTTOM) with no anchor
        /// put it at the bottom of the display. m_error is set before stacking so that
        /// resizeStackedComponent gives it focus.
        /// </summary>
        public virtual void showError(Component error)
        {
            bool showIt = false;
            lock (m_errorComponentLock)
            {
                m_errorQueue.insertElementAt(error, 0);
                if (m_errorQueue.size() == 1)
                {
                    showIt = true;
                    m_error = error;
                }
            }
            if (showIt)
            {
                stackComponent(error, null, 1, true);
            }
        }

        /// <summary>
        /// Retiring the shown error first clears m_error, so that popComponent(null, null) takes
        /// its ordinary path and pops the top entry. The oldest remaining error is then promoted
        /// and stacked after the lock is released. Removing an error that is still waiting only
        /// drops it from the queue.
        /// </summary>
        public virtual void removeError(Component comp)
        {
            bool newError = false;
            lock (m_errorComponentLock)
            {
                if (m_error == comp)
                {
                    m_errorQueue.removeElementAt(m_errorQueue.size() - 1);
                    m_error = null;
                    popComponent(null, null);
                    if (m_errorQueue.size() >= 1)
                    {
                        newError = true;
                        m_error = (Component) m_errorQueue.elementAt(m_errorQueue.size() - 1);
                    }
                    SkinManager.inst().redrawControl(this);
                }
                else
                {
                    m_errorQueue.removeElement(comp);
                }
            }
            if (newError)
            {
                stackComponent(m_error, null, 1, true);
            }
        }

        /// <summary>
        /// Popup id of the top record, or -1 when the top entry is a raw error rather than a
        /// record.
        /// </summary>
        public virtual int getTopPopupId()
        {
            lock (m_stackedComponentLock)
            {
                object obj;
                obj = m_stackLayouts.peek();
                if (obj is object[])
                {
                    return ((javaNet.lang.Integer) ((object[]) obj)[4]).intValue();
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the component of the record with this popup id, searching from the bottom. Raw
        /// error entries carry no id and never match. Returns null when nothing matches.
        /// </summary>
        public virtual Component getPopupById(int id)
        {
            lock (m_stackedComponentLock)
            {
                int i, n;
                object item;
                for (i = 0, n = m_stackLayouts.size(); i < n; i++)
                {
                    item = m_stackLayouts.elementAt(i);
                    if (item is object[])
                    {
                        if (((javaNet.lang.Integer) ((object[]) item)[4]).intValue() == id)
                        {
                            return (Component) ((object[]) item)[0];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first record with popup id did. An unknown id removes nothing, but the
        /// focus, dimming, delayed-notification and redraw steps below still run.
        /// </summary>
        public virtual void popComponent(int did)
        {
            lock (m_stackedComponentLock)
            {
                int i, n;
                object item;
                for (i = 0, n = m_stackLayouts.size(); i < n; i++)
                {
                    item = m_stackLayouts.elementAt(i);
                    if (item is object[])
                    {
                        if (((javaNet.lang.Integer) ((object[]) item)[4]).intValue() == did)
                        {
                            getComponentFromStackData(item);
                            m_stackLayouts.removeElementAt(i);
                            break;
                        }
                    }
                }
                // Focus moves to the new top: a Layout is told through focusReturned, any other
                // component gets setFocus. With an empty stack the dimming is cleared and the
                // content takes focus.
                Component componentToFocus = null;
                if (!m_stackLayouts.empty())
                {
                    componentToFocus = getComponentFromStackData(m_stackLayouts.peek());
                }
                if (!(componentToFocus == null))
                {
                    if (componentToFocus is Layout)
                    {
                        ((Layout) componentToFocus).focusReturned(null);
                    }
                    else
                    {
                        componentToFocus.setFocus(null);
                    }
                    SkinManager.inst().invalidateCommands();
                }
                else
                {
                    SkinManager.inst().setDimmingArea(0, 0, 0, 0);
                    Component content = getContent();
                    if (content != null)
                    {
                        content.setFocus(this);
                    }
                }
                // A notification dialog held back while popups were open gets its chance once one
                // closes. showDelayedGlobalNotification still checks that nothing else is on top.
                if (delayGlobalNotificationDialog)
                {
                    showDelayedGlobalNotification();
                }
            }
            SkinManager.inst().redrawControl(this);
        }

        /// <summary>
        /// With popup null, the top entry is closed; with a component, its first entry is removed
        /// wherever it sits. newFocus is only tested for null: a non-null value stops the content
        /// from taking focus when the stack empties.
        /// </summary>
        public virtual void popComponent(Component popup, Component newFocus)
        {
            Component focus = null;
            lock (m_stackedComponentLock)
            {
                if (m_stackLayouts.size() <= 0 || m_stackLayouts.peek() == null)
                {
                    return;
                }

                if (popup == null)
                {
                    // With no error shown, the top entry is popped, unless it is a DialogBox that
                    // only allows explicit pops; in that case nothing changes.
                    if (m_error == null)
                    {
                        Component stackTop = getComponentFromStackData(m_stackLayouts.peek());
                        if ((stackTop is DialogBox) && ((DialogBox) stackTop).onlyExplicitPopAllowed())
                        {
                            return;
                        }
                        m_stackLayouts.pop();
                    }
                    else
                    {
                        // With an error on top, the error is popped, the entry beneath it is
                        // closed instead (again sparing an explicit-pop-only DialogBox), and the
                        // error is pushed back raw so it stays on top. Example: [A, B, err]
                        // becomes [A, err].
                        m_stackLayouts.pop();

                        if (!m_stackLayouts.isEmpty())
                        {
                            object data = m_stackLayouts.peek();
                            Component comp = getComponentFromStackData(data);
                            if (comp is DialogBox)
                            {
                                if (!((DialogBox) comp).onlyExplicitPopAllowed())
                                {
                                    m_stackLayouts.pop();
                                }
                            }
                            else
                            {
                                m_stackLayouts.pop();
                            }
                        }
                        m_stackLayouts.push(m_error);
                    }
                }
                else
                {
                    // The shown error is never removed here; removeError does that. Other
                    // components are matched by reference, and only their first entry is removed.
                    if (m_error != popup)
                    {
                        int i, n;
                        for (i = 0, n = m_stackLayouts.size(); i < n; i++)
                        {
                            if (popup == getComponentFromStackData(m_stackLayouts.elementAt(i)))
                            {
                                m_stackLayouts.removeElementAt(i);
                                break;
                            }
                        }
                    }
                }
                if (!m_stackLayouts.empty())
                {
                    focus = getComponentFromStackData(m_stackLayouts.peek());
                }
            }
            // While an error is shown it keeps focus, so the focus hand-off is skipped.
            if (m_error == null)
            {
                if (!(focus == null))
                {
                    if (focus is Layout)
                    {
                        ((Layout) focus).focusReturned(null);
                    }
                    else
                    {
                        focus.setFocus(null);
                    }
                    SkinManager.inst().invalidateCommands();
                }
                else
                {
                    SkinManager.inst().setDimmingArea(0, 0, 0, 0);
                    if (newFocus == null)
                    {
                        Component content = getContent();
                        if (content != null)
                        {
                            content.setFocus(this);
                        }
                    }
                }
            }
            if (delayGlobalNotificationDialog)
            {
                showDelayedGlobalNotification();
            }
            SkinManager.inst().redrawControl(this);
        }

        /// <summary>
        /// True when anything is stacked or an error is set.
        /// </summary>
        public virtual bool hasStackedLayouts()
        {
            return m_stackLayouts.size() != 0 || m_error != null;
        }

        /// <summary>
        /// Paints entries bottom first, so the top popup ends up over the others. Each entry is
        /// drawn inside its skin frame and may be dimmed.
        /// </summary>
        public virtual void paintStackedLayouts(javax.microedition.lcdui.Graphics g, bool paintDimmed)
        {
            lock (m_stackedComponentLock)
            {
                for (int i = 0; i < m_stackLayouts.size(); i++)
                {
                    // every skin painting routine checks the coordinates for sense and adjusts them if necessary. This has negative consequences in case of stacked components.
                    //  Remember that the painting routine might have changed the translation values, because a copy of the parameter is used. But the original remains untouched
                    //  and therefore has a wrong value! Consequence: the stacked layout title is not painted correctly.
                    g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
                    // For a raw error entry, getFlagsFromStackData gets the error component back
                    // and the Integer cast throws. c has already been read by then, so after the
                    // catch flags stays 0 and the error is painted with the default frame.
                    Component c = null;
                    int flags = 0;
                    try
                    {
                        c = getComponentFromStackData(m_stackLayouts.elementAt(i));
                        flags = getFlagsFromStackData(m_stackLayouts.elementAt(i)).intValue();
                    }
                    catch (Exception e)
                    {
                        // nothing
                    }
                    if (c != null)
                    {
                        // After translating to the component's origin, the frame is drawn from
                        // minus one border width, so it surrounds the component with a border
                        // added on both sides of width and height.
                        g.translate(c.m_x - g.getTranslateX(), c.m_y - g.getTranslateY());
                        // paint box
                        int skin_frame = 1004;
                        // Frame 1004 by default. Dropdown entries use 1002 when m_nDropDown
                        // exceeds 1 (the last layout was placed above its anchor), else 1003.
                        // Switcher entries use 1009.
                        if ((flags & DROPDOWN_FRAME) != 0)
                        {
                            skin_frame = (m_nDropDown > 1) ? 1002 : 1003;
                        }
                        if ((flags & SWITCHER_FRAME) != 0)
                        {
                            skin_frame = 1009;
                        }
                        int frame_border_width = SkinManager.getFrameBorderWidth(skin_frame);
                        SkinManager.drawBoxEx(g, -(frame_border_width), -(frame_border_width), c.m_width + (2 * frame_border_width), c.m_height + (2 * frame_border_width), skin_frame);
                        // paint component
                        c.paint(g);
                        if (paintDimmed)
                        {
                            SkinManager.dimArea(g, c.m_x, c.m_y, c.m_width, c.m_height);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Draws one frame of the animation with this id. ID_CONTENT_SWITCH slides the new content
        /// toward m_x with the previous content alongside it. ID_JOB_DETAILS lists the worker jobs
        /// at the top. Any other id draws the loading screen or, while m_animation_running, only
        /// clears the area and shifts the origin.
        /// </summary>
        public override bool paintAnim(int id, javax.microedition.lcdui.Graphics g)
        {
            if (ID_CONTENT_SWITCH == id)
            {
                g.setColor(ResolutionSkinData.graphics_background);
                g.fillRect(0, 0, getPanelWidth(), getPanelHeight());
                // Each frame adds the step. Once the position reaches or passes m_x in the
                // direction of travel, the content snaps to m_x, the old layout is dropped and the
                // animation unregisters. Example: m_x 0, position -240, step 40 finishes on the
                // sixth frame.
                s_newLayoutPos = s_newLayoutPos + s_newLayoutInc; 
                if ((s_newLayoutPos >= m_x && s_newLayoutInc > 0) || (s_newLayoutPos <= m_x && s_newLayoutInc < 0))
                {
                    getContent().setPosition(m_x, m_y);
                    s_oldLayout = null;
                    SkinManager.inst().unregisterAnimation(ID_CONTENT_SWITCH, this);
                }
                else
                {
                    getContent().setPosition(s_newLayoutPos, getContent().m_y);
                    if (s_oldLayout != null)
                    {
                        // The old layout stays exactly one panel width ahead of the new content in
                        // the direction of travel, so both slide together and the old one leaves
                        // as the new one arrives.
                        if (s_newLayoutInc < 0)
                        {
                            s_oldLayout.setPosition(s_newLayoutPos - m_width, s_oldLayout.m_y);
                        }
                        else
                        {
                            s_oldLayout.setPosition(s_newLayoutPos + m_width, s_oldLayout.m_y);
                        }
                    }
                }
                // The old content is painted first, so the new content draws over any overlap.
                if (s_oldLayout != null)
                {
                    g.translate(s_oldLayout.m_x - g.getTranslateX(), s_oldLayout.m_y - g.getTranslateY());
                    s_oldLayout.paint(g);
                }
                Component comp2 = getContent();
                if (comp2 != null)
                {
                    g.translate(comp2.m_x - g.getTranslateX(), comp2.m_y - g.getTranslateY());
                    comp2.paint(g);
                }
                return true;
            }
            if (ID_JOB_DETAILS == id)
            {
                javaNet.util.Vector jobs = com.yahoo.go.app.protocol.WorkerThread.getJobDebugInfo();
                g.setColor(0xffffff);
                // The box holds one line of font 0 per job, plus 3 pixels above and below the
                // list.
                int count = Fonts.getHeight(0) * jobs.size() + 6;
                g.fillRect(0, 0, ResolutionSkinData.Display_Width, count);
                g.setColor(0);
                for (int j = 0; j < jobs.size(); j++)
                {
                    g.drawString((string) jobs.elementAt(j), 0, Fonts.getHeight(0) * j + 3, javax.microedition.lcdui.Graphics.TOP | javax.microedition.lcdui.Graphics.LEFT);
                }
                // A change in the number of jobs since the last frame triggers a full repaint
                // through SkinManager.
                if (jobs.size() != s_previous_size)
                {
                    s_previous_size = jobs.size();
                    SkinManager.inst().repaint();
                }
            }
            else if (m_animation_running)
            {
                g.setColor(ResolutionSkinData.graphics_background);
                g.fillRect(3, 0, m_width - 6, m_height);
                g.translate(x_offset, y_offset);
            }
            else
            {
                g.setColor(ResolutionSkinData.graphics_background);
                g.fillRect(0, -1, ResolutionSkinData.Display_Width, m_height + 1);
                string text = Str.t[304];
                // The loading text is centred: x = (Display_Width - text width) >> 1, for example
                // (240 - 100) >> 1 = 70.
                Fonts.drawString(text, 2, RallaLin.FONT_DEFAULT_COLOR, (ResolutionSkinData.Display_Width - Fonts.getWidth(text, 2)) >> 1, m_anim_text_y, g);
                g.translate(m_anim_x, m_anim_y);
                g.translate(-m_anim_x, -m_anim_y);
            }
            return true;
        }

        /// <summary>
        /// Paints only the content in slot 0, at its own origin; paintStackedLayouts paints the
        /// stacked popups. Nothing is painted while m_animation_running, and any exception during
        /// painting is swallowed.
        /// </summary>
        public override void paint(javax.microedition.lcdui.Graphics g)
        {
            try
            {
                if (m_animation_running)
                {
                    return;
                }
                if (!(m_children == null))
                {
                    Component child = m_children[0];
                    try
                    {
                        if (child != null)
                        {
                            g.translate(child.m_x - g.getTranslateX(), child.m_y - g.getTranslateY());
                            child.paint(g);
                        }
                    }
                    catch (Exception is_e)
                    {
                        // Ignored.
                    }
                }
            }
            catch (Exception is_e)
            {
                // Ignored.
            }
        }

        /// <summary>
        /// Switches to another panel. The previous panel stops its loading-screen animation (only
        /// once RallaLin.s_fullyStarted is set) and is hidden; the new one is shown and recorded in
        /// s_oldPanel. The content is taken from the panel only when refreshContent is true;
        /// otherwise slot 0 becomes null.
        /// </summary>
        public virtual void setContent(PanelController comp, bool refreshContent)
        {

            Component content = null;
            if (s_oldPanel == comp)
            {
                return;
            }
            if (s_oldPanel != null)
            {
                if (RallaLin.s_fullyStarted)
                    PanelController.stopLoadingScreenAnim(s_oldPanel.currentLoadingScreen, s_oldPanel);
                s_oldPanel.hide();
                s_oldPanel = null;
            }
            if (comp != null)
            {
                comp.show();
                s_oldPanel = comp;
                if (refreshContent)
                    content = s_oldPanel.getWidgetPanel2();
            }
            if (content != null)
            {
                content.setParent(this);
            }
            // The outgoing content is kept in s_oldLayout for the ID_CONTENT_SWITCH slide.
            s_oldLayout = getContent();
            m_children[0] = content;
            resizeContent(content);
        }

        /// <summary>
        /// Does a full resize only when the size differs from the area's; otherwise it just moves
        /// the content to the area's origin. Null is ignored. This uses the full area height,
        /// without the NAV_CONTENT_BOTTOM_CONTENT_MARGIN that updateContent and resize leave free.
        /// </summary>
        public virtual void resizeContent(Component content)
        {
            if (content != null)
            {
                if (content.m_width != m_width || content.m_height != m_height)
                {
                    content.resize(m_x, m_y, m_width, m_height);
                }
                else
                {
                    content.setPosition(m_x, m_y);
                }
            }
        }

        public virtual int getContentHeight()
        {
            return m_height;
        }

        public virtual int getPanelHeight()
        {
            return m_height;
        }

        public virtual int getPanelWidth()
        {
            return m_width;
        }

        /// <summary>
        /// Marks the content invalid before asking SkinManager to redraw this control, so the next
        /// paint picks up the changes.
        /// </summary>
        public virtual void redrawModifiedContent()
        {
            Component content = this.getContent();
            if (content != null)
            {
                content.invalidate();
            }
            SkinManager.inst().redrawControl(this);
        }

        public virtual void switchToPanelMode(bool bPanelMode, bool resizeContent)
        {
            // We need to check whether the resolution
            // skin data is available or not before calling
            // SkinManager.inst().adjustDimensions() function as this function
            // in turn calls the statusBarModeChangeNotify() function which if the
            // resolution skin data is not populated causes the app to crash.
            // (Scenario: If the apps throws a incoming call warning which the user does not accept (the warning times out)
            // we end up raising a SpecialState.EXTERNAL_APP_INTERRUPT special state which leads to the control
            // coming here and causing the app to crash).
            // So checking for res skin data availaibility before calling adjustDimensions().
            if (ResolutionSkinData.dataIsAvailable() == true)
            {
                // After the status bar change, landscape displays with HideCMDBarOnWP get a second
                // adjustDimensions call with different arguments.
                statusBarModusChange(resizeContent);
                if (ResolutionSkinData.Display_Landscape && PhoneConstants.HideCMDBarOnWP)
                {
                    SkinManager.inst().adjustDimensions(false, false, true, true);
                }

            }
        }

        /// <summary>
        /// In landscape with carousel alignment 1, the status bar is constrained to start at 1 and
        /// end at width - 1; otherwise it spans 0 to the display width. adjustDimensions then
        /// applies this, with resizeContent passed through.
        /// </summary>
        public virtual void statusBarModusChange(bool resizeContent)
        {
            if (ResolutionSkinData.Display_Landscape && PhoneConstants.CarouselAlignmentLandscape == 1)
                SkinManager.inst().setStatusBarConstraints(1, ResolutionSkinData.Display_Width - 1);
            else
                SkinManager.inst().setStatusBarConstraints(0, ResolutionSkinData.Display_Width);
            SkinManager.inst().adjustDimensions(true, false, resizeContent, false);
        }

        public virtual bool isIntroAnimationRunning()
        {
            return m_animation_running;
        }

        /// <summary>
        /// Rebuilds the content for the current state. It takes the current PanelController, swaps
        /// the shown panel, obtains the component from its browser panel or from getStateContent0,
        /// sizes and installs it, and decides focus. All of this runs under lock(this) and inside
        /// startUpdate/endUpdate. Any exception logs error 108, deletes the persistent state of the
        /// current panel id and shows the Str.t[529] dialog with action id 255.
        /// </summary>
        public virtual void updateContent()
        {
            PanelController client_side_class;
            Component new_component;
            lock ( this)
            {
                client_side_class = PanelController.smGetCurrentStateHandler();
                if (client_side_class == null)
                {
                    return;
                }
                if (s_oldPanel != null && s_oldPanel != client_side_class)
                {
                    s_oldPanel.hide();
                }
                client_side_class.show();
                s_oldPanel = client_side_class;
                // Hide all commands while we refreshing the screen, to avoid
                // transition visuals of partially loaded input widgets.
                SkinManager.inst().startUpdate();
                try
                {
                    new_component = null;
                    BrowserPanel browser_panel = s_oldPanel.getBrowserPanel();
                    if (browser_panel != null)
                    {
                        // Workaround für FTIBrowser:
                        // Nach commandAction() des Currency Taptics wird
                        // die folgende Methode ausgeführt: FTIBrowser -
                        // PopupWindow_Skin - Layout - (Layout -) DropdownControl -
                        // DropdownControl - DropdownControl2
                        new_component = browser_panel.getPanel();
                    }
                    else
                    {
                        new_component = s_oldPanel.getStateContent0(PanelController.smGetUSI(), PanelController.smGetStateData());
                    }
                    IconManager.requestQueuedIcons(true);
                    // With skin data, the content leaves NAV_CONTENT_BOTTOM_CONTENT_MARGIN free at
                    // the bottom, and a full resize happens only when the size differs. Without
                    // skin data it takes the whole area. A null component from the state throws
                    // here and takes the catch path.
                    if (ResolutionSkinData.dataIsAvailable())
                    {
                        int width = m_width;
                        if (new_component.m_width != width || new_component.m_height != (m_height - ResolutionSkinData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN))
                        {
                            new_component.resize(m_x, m_y, width, m_height - ResolutionSkinData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN);
                        }
                        else
                        {
                            new_component.setPosition(m_x, m_y);
                        }
                    }
                    else
                    {
                        new_component.resize(m_x, m_y, m_width, m_height);
                    }
                    if (new_component is Layout)
                    {
                        Layout layout = (Layout) new_component;
                        // the screen the QA recorder watches
                        if (com.yahoo.go.app.qa.QaAutoManager.inst != null)
                            com.yahoo.go.app.qa.QaAutoManager.inst.setLayout(layout);
                        if (layout.getBookmark() != null)
                            layout.gotoBookmark(layout.getBookmark());
                    }
                    // Only a new component is installed. An open SkinMenuBar menu is first aborted
                    // by feeding it KEY_SOFT_ABORT.
                    if (new_component != this.getContent())
                    {
                        Component menubar = SkinManager.inst().getCommandBar();
                        if (menubar is SkinMenuBar && SkinMenuBar.isMenuActive())
                        {
                            ((SkinMenuBar) menubar).onKeyPressed(SkinMenuBar.KEY_SOFT_ABORT, 0);
                        }
                        new_component.setParent(this);
                        m_children[0] = new_component;
                        // Focus defaults to the new content but goes to a stacked non-Layout
                        // component when one is on top. A stacked Layout driven by
                        // DropDownControl2 is collapsed instead, and the content keeps the focus.
                        Component componentToFocus = new_component;
                        // aktuellen stack holen und nachsehen ob da was anderes
                        // liegt, falls ja dann dashin
                        if (!(m_stackLayouts == null) && m_stackLayouts.size() > 0)
                        {
                            object tmp = getComponentFromStackData(m_stackLayouts.peek());
                            if (!(tmp == null) && (tmp is Component))
                            {
                                // Not for the dropdowncontrol
                                if ((tmp is Layout))
                                {
                                    if (((Layout) tmp).m_layoutListener is DropDownControl2)
                                    {
                                        ((DropDownControl2) ((Layout) tmp).m_layoutListener).collapseDropDown();
                                    }
                                }
                                else
                                {
                                    componentToFocus = (Component) tmp;
                                }
                            }
                        }
                        componentToFocus.setFocus(this);
                    }
                    else
                    {
                        SkinManager.inst().invalidateCommands();
                    }
                    // Whatever happened above, a stacked popup on top regains focus last, so a
                    // content change never takes focus away from an open popup.
                    if (peekComponent() != null)
                    {
                        peekComponent().setFocus(this);
                        SkinManager.inst().invalidateCommands();
                    }
                    if (PhoneConstants.BBMenuStyle)
                    {
                        SkinManager.inst().doLoadCommands();
                    }
                }
                catch (Exception is_e)
                {
                    ErrorManager.getInstance().addError(108, "Exception during UpdateContent()! " + is_e.Message);
                    WidgetManager.getInstance().deletePersistentState(PanelController.smGetUSIPanelId(PanelController.smGetUSI()));
                    DialogBox.Show(NavigationBar3.getInstance(), Str.t[529], 64).setActionId(255);
                }
                finally
                {
                    SkinManager.inst().redrawScreen();
                    SkinManager.inst().endUpdate();
                }
                // Once the new content is in place, a notification dialog held back earlier may be
                // shown.
                if (delayGlobalNotificationDialog)
                {
                    showDelayedGlobalNotification();
                }
            } // end of lock(this)
        }

        // Resize panel.
        public override void resize(int x, int y, int width, int height)
        {
            // base.resize runs first so that m_width and m_height hold the new values below.
            // Example for the animation: width 240 and diameter 40 give x = 120 - 20 = 100. The
            // content is resized to the full area minus NAV_CONTENT_BOTTOM_CONTENT_MARGIN.
            base.resize(x, y, width, height);

            m_anim_x = (m_width >> 1) - (ResolutionSkinData.Diameter_Loading_Animation >> 1);
            m_anim_y = (m_height >> 1) - ResolutionSkinData.Diameter_Loading_Animation;
            m_anim_text_y = (m_height >> 1) + Fonts.getHeight(2);
            Component c = m_children[0];
            if (c != null)
            {
                c.resize(m_x, m_y, m_width, m_height - ResolutionSkinData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN);
            }
        }

        /// <summary>
        /// The offset is taken before base.setPosition changes m_x and m_y, and the content moves
        /// by the same amount, keeping its place relative to the area. Example: moving from (0, 20)
        /// to (0, 40) moves content at (0, 25) to (0, 45).
        /// </summary>
        public override void setPosition(int x, int y)
        {
            int dx = x - m_x;
            int dy = y - m_y;
            base.setPosition(x, y);

            Component c = m_children[0];
            if (c != null)
            {
                c.setPosition(c.m_x + dx, c.m_y + dy);
            }
        }

        /// <summary>
        /// Only a focus change with no source is passed on to the content.
        /// </summary>
        public override void focused(Component source)
        {
            if (source == null && getContent() != null)
            {
                getContent().setFocus(this);
            }
        }

        public virtual Component getContent()
        {
            return m_children[0];
        }

        /// <summary>
        /// Passes focus straight to the content, so getContent() must be non-null when this is
        /// called.
        /// </summary>
        public override void focusReturned(Component from)
        {
            getContent().setFocus(this);
        }

        /// <summary>
        /// Shows a dialog with text Str.t[572] and one Str.t[46] command, but only while no
        /// hibernation dialog is recorded. The status bar clock is stopped on every call.
        /// </summary>
        public virtual void onHibernation(long time)
        {
            if (m_didHibernation == null)
                m_didHibernation = DialogBox.Show(null, Str.t[572], new javax.microedition.lcdui.Command[] { new javax.microedition.lcdui.Command(Str.t[46], 5, 0), }, false);
            RallaLin.stopStatusBarClock();
        }

        /// <summary>
        /// Idle and update callbacks do no work and return false.
        /// </summary>
        public virtual bool onIdle(long time)
        {
            return false;
        }

        public virtual bool onUpdate(long time)
        {
            return false;
        }

        /// <summary>
        /// Closes the hibernation dialog if one was shown, then clears the record so the next
        /// hibernation shows a new dialog.
        /// </summary>
        public virtual void onWakeup(long time)
        {
            if (m_didHibernation != null)
                popComponent(m_didHibernation, null);
            m_didHibernation = null;
        }

        /// <summary>
        /// All three animation ids cover the whole area as {x, y, width, height}; any other id gets
        /// all -1.
        /// </summary>
        public override int[] getAnimationCoordinates(int id)
        {
            switch (id)
            {
                case ID_INTRO_ANIMATION:
                case ID_CONTENT_SWITCH:
                case ID_JOB_DETAILS:
                    {
                        int[] wh = new int[4];
                        wh[0] = m_x;
                        wh[1] = m_y;
                        wh[2] = m_width;
                        wh[3] = m_height;
                        return wh;
                    }
            }
            return new int[] {-1, -1, -1, -1};
        }

        /// <summary>
        /// The call key is reported as unhandled and the delete key is ignored.
        /// </summary>
        public override bool handleCallKey()
        {
            return false;
        }

        public override void handleDeleteKey()
        {
        }

        /// <summary>
        /// Pointer presses arriving through this listener method are not handled; onPointerPressed
        /// forwards presses to the content.
        /// </summary>
        public virtual bool onPointerPressEvent(int x, int y)
        {
            return false;
        }
        /// <summary>
        /// Returns the index of the neighbouring notification. With includeHidden it steps over all
        /// entries and wraps around. Direction true steps back one: 0 of 3 gives 2. Direction false
        /// increments currentGlobalNotification itself before the modulo: 2 of 3 gives 0.
        /// </summary>
        private int calculateNextNotification(bool includeHidden, bool direction)
        {
            int index = -1;
            if (includeHidden)
            {
                int size = globalNotifications.size();
                if (direction)
                {
                    index = (currentGlobalNotification + size - 1) % size;
                }
                else
                {
                    index = (++currentGlobalNotification) % size;
                }
            }
            else
            {
                // Visible-only scan. Example with visible entries at 1, 3 and 5 and the current
                // entry at 3: direction true returns the first visible after it, 5; direction
                // false returns the last visible before it, 1. With nothing beyond the current
                // entry it wraps: to the first visible (true) or, once the current entry has been
                // passed, to the last visible (false).
                int i = 0;
                int firstUsable = -1;
                int endCheck = 0;
                bool directionchanged = false;
                javaNet.util.Enumeration eLoop = globalNotifications.elements();
                while (eLoop.hasMoreElements())
                {
                    object[] itemData = (object[]) eLoop.nextElement();
                    if (((javaNet.lang.Boolean) itemData[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && !((javaNet.lang.Boolean) itemData[GLOBAL_NOTIFICATION_IDX_WASCANCELD]).booleanValue())
                    {
                        if (firstUsable == -1)
                        {
                            firstUsable = i;
                        }
                        if (directionchanged)
                        {
                            endCheck = i;
                        }
                        else
                        {
                            if (direction)
                            {
                                if (i > currentGlobalNotification)
                                {
                                    index = i;
                                    break;
                                }
                            }
                            else
                            {
                                if (i == currentGlobalNotification)
                                {
                                    directionchanged = true;
                                }
                                else
                                {
                                    index = i;
                                }
                            }
                        }
                    }
                    i++;
                }
                if (index == -1)
                {
                    index = direction ? firstUsable : endCheck;
                }
            }
            return index;
        }
        /// <summary>
        /// Letter keys go to the active widget's panel handler. Other keys are handled only while
        /// the notification dialog is the top popup. gameAction 2 fires soft command 1 through
        /// commandAction, unless DialogButtonsToTI is set. gameAction 19 moves to the previous
        /// visible entry and 20 to the next, through calculateNextNotification. Any other key
        /// returns false.
        /// </summary>
        public virtual bool onKeyPressEvent(int keyCode, int gameAction)
        {
            if (SkinManager.isLetter(keyCode))
            {
                return PanelController.smGetActiveWidgetInstance().onPanelKeyEvent();
            }
            else
            {
                // getTopPopupId returns -1 when a raw error is on top, so the dialog ignores its
                // keys while an error covers it.
                if (globalNotificationDialog != null && getTopPopupId() == globalNotificationDialog.getActionId())
                {
                    if (!(PhoneConstants.DialogButtonsToTI) && gameAction == 2)
                    {
                        if (SkinMenuBar.s_softCommands[1] == null)
                            return false;
                        commandAction(SkinMenuBar.s_softCommands[1], SkinManager.inst());
                        return true;
                    }
                    if (gameAction == 19 || gameAction == 20)
                    {
                        // Switches between notifications without including hidden.
                        int notificationNumber = getNumOfNotifications(false);
                        if (gameAction == 19)
                        {
                            currentGlobalNotification = calculateNextNotification(false, false);
                        }
                        else
                        {
                            currentGlobalNotification = calculateNextNotification(false, true);
                        }
                        // The index moves even with a single visible entry, but the dialog is
                        // rebuilt only when there were at least two.
                        if (notificationNumber > 1)
                        {
                            updateGlobalNotificationDialog();
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A press is forwarded to the content only on devices with a pointer and only inside the
        /// content's rectangle, edges included. The vertical test here uses m_origY, while drag and
        /// release use m_y.
        /// </summary>
        public override bool onPointerPressed(int x, int y)
        {
            if (PhoneConstants.HasPointerDevice)
            {
                Component content = this.getContent();
                if (content == null)
                    return false;
                if (y >= content.m_origY && y <= content.m_origY + content.m_height && x >= content.m_x && x <= content.m_x + content.m_width)
                {
                    return content.pointerPressed(x, y);
                }
            }
            return false;
        }
        public override bool onPointerDragged(int x, int y)
        {
            if (PhoneConstants.HasPointerDevice)
            {
                Component content = this.getContent();
                if (content == null)
                    return false;
                if (y >= content.m_y && y <= content.m_y + content.m_height && x >= content.m_x && x <= content.m_x + content.m_width)
                {
                    return content.pointerDragged(x, y);
                }
            }
            return false;
        }
        public override bool onPointerReleased(int x, int y)
        {
            if (PhoneConstants.HasPointerDevice)
            {
                Component content = this.getContent();
                if (content == null)
                    return false;
                if (y >= content.m_y && y <= content.m_y + content.m_height && x >= content.m_x && x <= content.m_x + content.m_width)
                {
                    return content.pointerReleased(x, y);
                }
            }
            return false;
        }

        /// <summary>
        /// Invalidation is passed on to the content; the area itself is not marked.
        /// </summary>
        public override void invalidateMe()
        {
            Component content = this.getContent();
            if (content != null)
                content.invalidateMe();
        }

        /// <summary>
        /// Registers animation ID_JOB_DETAILS with the value 200, or unregisters it, and then flips
        /// m_showJobDetails to match.
        /// </summary>
        public virtual void toggleJobDetails()
        {
            if (m_showJobDetails)
            {
                SkinManager.inst().unregisterAnimation(ID_JOB_DETAILS, this);
            }
            else
            {
                SkinManager.inst().registerAnimation(ID_JOB_DETAILS, this, 200);
            }
            m_showJobDetails = !m_showJobDetails;
        }

        // helpers
        public virtual Component getComponentFromStackData(object data)
        {
            // Reads slot 0 of a stack entry. For a raw error entry, this is the error itself.
            return (Component) getValueFromStackData(data, 0);
        }

        public virtual javaNet.lang.Integer getFlagsFromStackData(object data)
        {
            return (javaNet.lang.Integer) getValueFromStackData(data, 2);
        }

        /// <summary>
        /// Reads one slot of a stack entry. A raw error entry yields the error itself for any
        /// index. A record yields its element when the index is within bounds (GetUpperBound(0) is
        /// the last index, 4 for a five-element record). Null data, an out-of-range index or any
        /// other object gives null.
        /// </summary>
        private object getValueFromStackData(object data, int index)
        {
            object value = null;
            if (data == null)
            {
                value = null;
            }
            else if (data == m_error)
            {
                value = m_error;
            }
            else if (data is object[])
            {
                object[] elements = (object[]) data;
                if (elements.GetUpperBound(0) >= index )
                {
                    value = elements[index];
                }
            }
            return value;
        }

        /// <summary>
        /// Adds a notification record and, for popup entries, shows or updates the dialog. Null ids
        /// and unsubscribed widgets are ignored. With unique, any existing entry of the same type
        /// rejects the new one. The command ids are turned into Commands and stored as the
        /// message's attribute, from which the dialog later takes its commands.
        /// </summary>
        public virtual void showGlobalNotification(string callerWidgetID, string subject, FTIControl message, string notificationId, int notificationType, object stateData, int[] commands, object[] targetStates, object[] specialStates, bool unique, bool popUp, bool notify)
        {
            lock (s_noficationSync)
            {
                if (notificationId == null)
                {
                    return;
                }
                // Widget unsubscribed itself from the features in off-regions.
                if (!WidgetManager.getInstance().isWidgetSubscribed(callerWidgetID))
                {
                    return;
                }
                if (unique)
                {
                    int i = globalNotifications.size();
                    while (i-- > 0)
                    {
                        object[] data = (object[]) globalNotifications.elementAt(i);
                        if (((javaNet.lang.Integer) data[GLOBAL_NOTIFICATION_IDX_TYPE]).intValue() == notificationType)
                        {
                            return;
                        }
                    }
                }
                message.setAttribute(PanelController.id2cmd(commands));

                // The record follows the GLOBAL_NOTIFICATION_IDX_* slots, with the cancelled slot
                // starting FALSE. Listeners are told before the popup checks, so they also hear of
                // entries that never pop up.
                object[] notification = new object[] {callerWidgetID, notificationId, new javaNet.lang.Integer(notificationType), subject, message, commands, targetStates, specialStates, new javaNet.lang.Boolean(unique), new javaNet.lang.Boolean(popUp), stateData, javaNet.lang.Boolean.FALSE, new javaNet.lang.Boolean(notify)};

                globalNotifications.addElement(notification);
                if (notify)
                {
                    notifyListeners(notificationId, notification, true); // Add the new notification.
                }
                // Entries without popUp stop here. They stay in the list, are not trimmed by the
                // cap below, and never open the dialog.
                if (!popUp)
                {
                    return;
                }
                bool shiftByOne = false;
                // Beyond the cap, the oldest entry is removed and the current index moves down
                // one, not below 0. An open dialog then gets a full rebuild because its index
                // shifted; otherwise only the counter text changes and the content is redrawn.
                if (globalNotifications.size() > GLOBAL_NOTIFICATION_MAX_ENTRIES)
                {
                    globalNotifications.removeElementAt(0);
                    currentGlobalNotification = Math.Max(0, currentGlobalNotification = currentGlobalNotification - 1);
                    shiftByOne = true;
                }
                if (globalNotificationDialog != null)
                {
                    if (shiftByOne)
                    {
                        updateGlobalNotificationDialog();
                    }
                    else
                    {
                        updateGlobalNotificationCounter();
                        RallaLin.s_rallalin.redrawModifiedContent();
                    }
                }
                else
                {
                    // With no dialog yet, it opens on the newest entry if nothing else is on top.
                    // Otherwise it is marked as delayed, and a later popComponent or updateContent
                    // shows it.
                    if (isGlobalNotificationAllowed())
                    {
                        if (globalNotifications.size() > 1)
                        {
                            currentGlobalNotification = globalNotifications.size() - 1;
                        }
                        createGlobalNotificationDialog();
                    }
                    else
                    {
                        delayGlobalNotificationDialog = true;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the dialog but keeps the entries, and marks the dialog as delayed so it reappears
        /// through showDelayedGlobalNotification.
        /// </summary>
        public static void hideGlobalNotifications()
        {
            lock (s_noficationSync)
            {
                if (globalNotificationDialog == null)
                {
                    return;
                }
                RallaLin.s_navContent.popComponent(globalNotificationDialog.getActionId());
                globalNotificationDialog = null;
                delayGlobalNotificationDialog = true;
            }
        }

        /// <summary>
        /// Removes every entry with this id, scanning from the end so that removals do not shift
        /// entries not yet visited, and tells listeners about each one. The current index drops by
        /// one for each removed entry before it: current 4 with matches at 1 and 6 becomes 3. If an
        /// open dialog's index then runs past the end, it moves to the nearest visible entry before
        /// it, and the dialog is rebuilt or closed.
        /// </summary>
        public static void consumeGlobalNotifications(string id)
        {
            if (id == null)
            {
                return;
            }
            int i;
            object[] data;
            lock (s_noficationSync)
            {
                i = globalNotifications.size();
                while (i-- > 0)
                {
                    data = (object[]) globalNotifications.elementAt(i);
                    if (id.Equals(data[GLOBAL_NOTIFICATION_IDX_ID]))
                    {
                        globalNotifications.removeElementAt(i);
                        notifyListeners(id, data, false); // Remove the notification.
                        if (i < currentGlobalNotification)
                        {
                            currentGlobalNotification--;
                        }
                    }
                }
                if (globalNotificationDialog != null)
                {
                    if (currentGlobalNotification >= globalNotifications.size())
                    {
                        currentGlobalNotification = RallaLin.s_navContent.getPrevPopUpNotificationIndex(currentGlobalNotification);
                    }
                    updateGlobalNotificationDialog();
                }
            }
        }

        /// <summary>
        /// Removes every entry from widgetID, last first, notifies listeners of each removal, and
        /// rebuilds the dialog if it is open. The current index is not adjusted here.
        /// </summary>
        public virtual void cleanNotificationsForWidget(string widgetID)
        {
            lock (this)
            {
                int i = globalNotifications.size();
                while (i-- > 0)
                {
                    object[] data = (object[]) globalNotifications.elementAt(i);
                    if (com.yahoo.go.util.Util.isEqual(data[GLOBAL_NOTIFICATION_IDX_CALLERWIDGETID], widgetID))
                    {
                        globalNotifications.removeElementAt(i);
                        notifyListeners((string) data[GLOBAL_NOTIFICATION_IDX_ID],data, false); // Remove the notification.
                    }
                }
                if (globalNotificationDialog != null)
                {
                    updateGlobalNotificationDialog();
                }
            }
        }

        /// <summary>
        /// Builds and stacks the dialog for the current entry with flags 1 (bottom, no anchor).
        /// This instance becomes its command and key listener, so commandAction and onKeyPressEvent
        /// receive its input. The popup id from stackComponent is saved as the action id, which is
        /// later used to pop the dialog and to check whether it is on top.
        /// </summary>
        private void createGlobalNotificationDialog()
        {
            globalNotificationDialog = new Layout();
            // With DialogButtonsToTI the commands become inline buttons. Otherwise, if the
            // navigation bar has focus, the status bar is removed and the skin menu bar becomes
            // the command bar.
            if ((PhoneConstants.DialogButtonsToTI))
                globalNotificationDialog.setAddCommandsAsButtons(true);
            else if (NavigationBar3.getInstance().m_focused)
            {
                SkinManager.inst().setStatus(null);
                SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
            }
            object[] data = (object[]) globalNotifications.elementAt(currentGlobalNotification);
            createNotificationLayout(globalNotificationDialog, data);
            globalNotificationDialog.setCommands((javax.microedition.lcdui.Command[]) ((FTIControl) data[GLOBAL_NOTIFICATION_IDX_MESSAGE]).getAttribute());
            globalNotificationDialog.setCommandListener(this);
            globalNotificationDialog.setKeyListener(this);
            globalNotificationDialog.setActionId(stackComponent(globalNotificationDialog, null, 1, true));
            delayGlobalNotificationDialog = false;
        }

        /// <summary>
        /// Returns the first visible record (popup and not cancelled), or null.
        /// updateGlobalNotificationDialog closes the dialog on null.
        /// </summary>
        private static object[] getNextPopUpNotification()
        {
            object[] data;
            int i;
            lock (s_noficationSync)
            {
                data = null;
                i = 0;
                if (globalNotifications.size() > 0)
                {
                    javaNet.util.Enumeration eLoop = globalNotifications.elements();
                    while (eLoop.hasMoreElements())
                    {
                        data = (object[]) eLoop.nextElement();
                        if (((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && !((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_WASCANCELD]).booleanValue())
                        {
                            break;
                        }
                        data = null;
                        i++;
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Finds the nearest visible entry before startIndex, otherwise the first visible entry
        /// from startIndex onward, otherwise 0. An empty list also gives 0, and a startIndex past
        /// the end is clamped to the last index. Example with visible entries at 2 and 7: start 5
        /// gives 2, start 1 gives 2, and start 9 in a list of 8 clamps to 7 and then finds 2.
        /// </summary>
        private int getPrevPopUpNotificationIndex(int startIndex)
        {
            lock (s_noficationSync)
            {
                int size = globalNotifications.size();

                if (size == 0)
                {
                    return 0;
                }
                if (startIndex >= size)
                {
                    startIndex = size - 1;
                }
                int i = startIndex;
                while (i-- > 0)
                {
                    object[] data = (object[]) globalNotifications.elementAt(i);
                    if (((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && !((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_WASCANCELD]).booleanValue())
                    {
                        return i;
                    }
                }
                for (int i2 = startIndex; i2 < size; i2++)
                {
                    object[] data;
                    data = (object[]) globalNotifications.elementAt(i2);
                    if (((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && !((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_WASCANCELD]).booleanValue())
                    {
                        return i2;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Closes the dialog when no visible entry is left, restoring the bars and fading the
        /// navigation bar if it has focus. Otherwise it rebuilds the dialog from the entry at
        /// currentGlobalNotification: the old popup is removed, the layout is emptied and refilled,
        /// and it is stacked again with a new popup id at the top. globalNotificationDialog must be
        /// set when this is called.
        /// </summary>
        private static void updateGlobalNotificationDialog()
        {
            if (getNextPopUpNotification() == null)
            {
                RallaLin.s_rallalin.popComponent(globalNotificationDialog.getActionId());
                globalNotificationDialog = null;
                if (NavigationBar3.getInstance().m_focused)
                {
                    SkinManager.inst().setCommandBar(null);
                    SkinManager.inst().setStatus(null);
                    SkinManager.inst().redrawScreen();
                    NavigationBar3.getInstance().startFade();
                }
                return;
            }
            if (false == PhoneConstants.DialogButtonsToTI && NavigationBar3.getInstance().m_focused)
            {
                SkinManager.inst().setStatus(null);
                SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
            }
            // The pop and the re-stack happen inside one startUpdate/endUpdate pair.
            SkinManager.inst().startUpdate();
            RallaLin.s_rallalin.popComponent(globalNotificationDialog.getActionId());
            globalNotificationDialog.removeAllElements();
            object[] data = (object[]) globalNotifications.elementAt(currentGlobalNotification);
            createNotificationLayout(globalNotificationDialog, data);
            globalNotificationDialog.setCommands((javax.microedition.lcdui.Command[]) ((FTIControl) data[GLOBAL_NOTIFICATION_IDX_MESSAGE]).getAttribute());
            globalNotificationDialog.setActionId(RallaLin.s_navContent.stackComponent(globalNotificationDialog, null, 1, true));
            SkinManager.inst().endUpdate();
            RallaLin.s_rallalin.redrawModifiedContent();
        }

        /// <summary>
        /// Dialog body: the subject text, a spacer, the message control and the shared counter,
        /// whose text is refreshed before it is added.
        /// </summary>
        private static void createNotificationLayout(Layout notification, object[] data)
        {
            notification.addText((string) data[GLOBAL_NOTIFICATION_IDX_SUBJECT]);
            notification.addChild(new SpacerControl().setVisibility(true));
            notification.addChild((FTIControl) data[GLOBAL_NOTIFICATION_IDX_MESSAGE]);
            updateGlobalNotificationCounter();
            notification.addChild(globalNotificationCounter);
        }

        /// <summary>
        /// Sets the counter from the entry's position among visible entries and their total.
        /// Example: visible entries at 0, 2 and 5 with current 2: getVisibleNotificationIndex gives
        /// 1, so the text reads {I:0}2/3{I:1}. The control is built once with a left and a right
        /// triangle image; later calls only change its text. Alignment, margins and invalidation
        /// are reapplied every time. Does nothing while no dialog exists.
        /// </summary>
        private static void updateGlobalNotificationCounter()
        {
            if (globalNotificationDialog == null)
            {
                return;
            }
            javaNet.lang.StringBuffer counter = new javaNet.lang.StringBuffer("{I:0}").append(getVisibleNotificationIndex(currentGlobalNotification) + 1).append("/").append(getNumOfNotifications(false)).append("{I:1} ");
            if (globalNotificationCounter == null)
            {
                Object[] iconArr = new Object[] {null, null};
                iconArr[0] = IconManager.getImageHolder("yicon://symbols/left_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
                iconArr[1] = IconManager.getImageHolder("yicon://symbols/right_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
                
                globalNotificationCounter = new FTIControl(counter.ToString(), iconArr, 0, -1, 768);
            }
            else
            {
                globalNotificationCounter.setText(counter.ToString());
            }
            globalNotificationCounter.setHorizontalAlignment(2);
            globalNotificationCounter.setMargins(0, -1, -1, 0);
            globalNotificationCounter.invalidate();
        }

        /// <summary>
        /// Allowed only when the top component, as RallaLin.s_rallalin.peekComponent reports it, is
        /// the dialog itself, and the panel controller is neither locked nor showing a loading
        /// screen. With no dialog yet, the top must be null, so any stacked popup blocks a new
        /// dialog.
        /// </summary>
        public static bool isGlobalNotificationAllowed()
        {
            if (RallaLin.s_rallalin.peekComponent() != globalNotificationDialog || PanelController.smIsLocked() || PanelController.loadingScreenRunning())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the held-back dialog when there is at least one visible entry, showing is allowed
        /// and it is not blocked. If any check fails, the delayed flag stays set, so the next pop
        /// or content update tries again.
        /// </summary>
        public static void showDelayedGlobalNotification()
        {
            lock (s_noficationSync)
            {
                if (getNumOfNotifications(false) == 0)
                {
                    return;
                }
                if (!isGlobalNotificationAllowed())
                {
                    return;
                }
                if (blockDelayedGlobalNotification_Renamed_Field)
                {
                    return;
                }
                RallaLin.s_navContent.createGlobalNotificationDialog();
                delayGlobalNotificationDialog = false;
            }
        }

        /// <summary>
        /// Sets the static block flag, so it applies to every instance.
        /// </summary>
        public virtual void blockDelayedGlobalNotification(bool block)
        {
            blockDelayedGlobalNotification_Renamed_Field = block;
        }

        /// <summary>
        /// Makes the first entry with this id current, visible or not, and rebuilds the dialog.
        /// Returns false when no entry matches.
        /// </summary>
        public virtual bool showNotificationWithID(string id)
        {
            bool result = false;
            int i = 0;
            javaNet.util.Enumeration eLoop = globalNotifications.elements();
            while (eLoop.hasMoreElements())
            {
                object[] itemData = (object[]) eLoop.nextElement();
                if (com.yahoo.go.util.Util.isEqual((string) itemData[GLOBAL_NOTIFICATION_IDX_ID], id))
                {
                    currentGlobalNotification = i;
                    updateGlobalNotificationDialog();
                    result = true;
                    break;
                }
                i++;
            }
            return result;
        }
        /// <summary>
        /// After the base handling, a command on the open dialog is matched against the current
        /// entry's command ids, last first. The index then moves to the nearest earlier visible
        /// entry, found by getPrevPopUpNotificationIndex. Only the first matching command takes
        /// effect.
        /// </summary>
        public override void commandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable disp)
        {
            base.commandAction(cmd, disp);
            if (globalNotificationDialog != null)
            {
                object[] notification = (object[]) globalNotifications.elementAt(currentGlobalNotification);
                int[] commands = (int[]) notification[GLOBAL_NOTIFICATION_IDX_COMMANDS];
                object[] targetStates = (object[]) notification[GLOBAL_NOTIFICATION_IDX_TARGETSTATES];

                int index = commands.Length;

                while (index-- > 0)
                {

                    if (PanelController.isCmd(cmd, commands[index]))
                    {
                        // Entries with the notify flag are marked cancelled and kept, so
                        // getNotification and getNumOfNotifications(true) still count them.
                        // Entries without the flag are removed.
                        if (((javaNet.lang.Boolean) notification[GLOBAL_NOTIFICATION_IDX_NOTIFY]).booleanValue())
                        {
                            notification[GLOBAL_NOTIFICATION_IDX_WASCANCELD] = javaNet.lang.Boolean.TRUE;
                            globalNotifications.setElementAt(notification, currentGlobalNotification);
                        }
                        else
                        {
                            globalNotifications.removeElementAt(currentGlobalNotification);
                        }
                        currentGlobalNotification = getPrevPopUpNotificationIndex(currentGlobalNotification);
                        
                        // A command with no target state just rebuilds the dialog, which shows the
                        // next entry or closes. One with a target state closes the dialog, holds
                        // the remaining entries back as delayed, restores command and status bars,
                        // and pushes that state with the entry's state data. Example: commands {a,
                        // b} and targetStates {null, s}: a only dismisses, b navigates to s.
                        if ((targetStates == null) || (index >= targetStates.Length) || (targetStates[index] == null))
                        {
                            updateGlobalNotificationDialog();
                        }
                        else
                        {
                            popComponent(globalNotificationDialog.getActionId());
                            globalNotificationDialog = null;
                            currentGlobalNotification = 0;
                            if (globalNotifications.size() > 0)
                            {
                                delayGlobalNotificationDialog = true;
                            }
                            SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
                            SkinManager.inst().setStatus(RallaLin.getStatusBar());
                            PanelController.smPushState((object[]) targetStates[index], -1, notification[GLOBAL_NOTIFICATION_IDX_STATEDATA]);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// With includeHidden, counts entries that carry the notify flag; otherwise counts visible
        /// entries (popup and not cancelled). The two counts can differ either way, since a visible
        /// entry need not have notify set.
        /// </summary>
        public static int getNumOfNotifications(bool includeHidden)
        {
            lock (s_noficationSync)
            {
                int count = 0;
                javaNet.util.Enumeration eLoop = globalNotifications.elements();
                while (eLoop.hasMoreElements())
                {
                    object[] itemData = (object[]) eLoop.nextElement();
                    if (includeHidden)
                    {
                        if (((javaNet.lang.Boolean) itemData[GLOBAL_NOTIFICATION_IDX_NOTIFY]).booleanValue())
                        {
                            count++;
                        }
                    }
                    else
                    {
                        if (((javaNet.lang.Boolean) itemData[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && !((javaNet.lang.Boolean) itemData[GLOBAL_NOTIFICATION_IDX_WASCANCELD]).booleanValue())
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Zero-based position of an entry among visible entries: the number of visible entries
        /// before it.
        /// </summary>
        private static int getVisibleNotificationIndex(int index)
        {
            lock (s_noficationSync)
            {
                int retval = 0;
                for (int i = 0; i < index; i++)
                {
                    object[] data = (object[]) globalNotifications.elementAt(i);
                    if (((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && !((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_WASCANCELD]).booleanValue())
                    {
                        retval++;
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Counts entries of one type, visible or not. getExternalNotificationData uses the count
        /// to pick a special state.
        /// </summary>
        private static int getNumberofNotificationType(int notificationType)
        {
            int number = 0;
            javaNet.util.Enumeration eLoop = globalNotifications.elements();
            while (eLoop.hasMoreElements())
            {
                object[] data = (object[]) eLoop.nextElement();
                if (((javaNet.lang.Integer) data[GLOBAL_NOTIFICATION_IDX_TYPE]).intValue() == notificationType)
                {
                    number++;
                }
            }
            return number;
        }
        /// <summary>
        /// Returns the copy of the number-th entry, counting from 0. With includeHidden it counts
        /// entries with the notify flag; otherwise entries with both popup and notify set,
        /// including cancelled ones. Returns null when number is out of range.
        /// </summary>
        public virtual object[] getNotification(int number, bool includeHidden)
        {
            lock (this)
            {
                object[] data = null;
                if (includeHidden)
                {
                    for (int i = 0, n = globalNotifications.size(); i < n; i++)
                    {
                        object[] item = (object[]) globalNotifications.elementAt(i);
                        if (((javaNet.lang.Boolean) item[GLOBAL_NOTIFICATION_IDX_NOTIFY]).booleanValue())
                        {
                            if (number == 0)
                            {
                                data = item;
                                break;
                            }
                            number--;
                        }
                    }
                }
                else
                {
                    javaNet.util.Vector visibleOnes = new javaNet.util.Vector();
                    javaNet.util.Enumeration eLoop = globalNotifications.elements();
                    while (eLoop.hasMoreElements())
                    {
                        data = (object[]) eLoop.nextElement();
                        if (((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue() && ((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_NOTIFY]).booleanValue())
                        {
                            visibleOnes.addElement(data);
                        }
                    }
                    if (number < visibleOnes.size())
                    {
                        data = (object[]) visibleOnes.elementAt(number);
                    }
                    else
                    {
                        data = null;
                    }
                }
                return getExternalNotificationData(data);
            }
        }

        /// <summary>
        /// Removes the first entry with the notify flag whose external copy has a target state
        /// equal to usi, and tells listeners. At most one entry goes per call. Only entries that
        /// resolve to a non-null special state can match, since other copies carry no target state.
        /// </summary>
        public static void removeGlobalNotification(object[] usi)
        {
            lock (typeof(NavContentArea))
            {
                int n = globalNotifications.size();
                for (int i = 0; i < n; i++)
                {
                    object[] item = (object[]) globalNotifications.elementAt(i);
                    object[] data = ((javaNet.lang.Boolean) item[GLOBAL_NOTIFICATION_IDX_NOTIFY]).booleanValue() ? getExternalNotificationData(item) : null;
                    if (data != null && data[EXTERNAL_NOTIFICATION_DATA_TARGETSTATE] != null && com.yahoo.go.util.Util.isEqual(data[EXTERNAL_NOTIFICATION_DATA_TARGETSTATE], usi))
                    {
                        data = (object[]) globalNotifications.elementAt(i);
                        globalNotifications.removeElementAt(i);
                        if (data == null)
                        {
                            break;
                        }
                        notifyListeners((string) data[GLOBAL_NOTIFICATION_IDX_ID], data, false); // Remove the notification.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the six-slot copy handed outside. The target is the entry's special state 0, or
        /// special state 1 when more than one entry of its type is in the list; with two mail
        /// entries, both get specialStates[1]. If that slot exists and is non-null, the copy
        /// carries it with CONSUME_AFTERACTION TRUE and SHOWPOPUP FALSE; otherwise SHOWPOPUP is
        /// TRUE and the other two stay null. The count is taken at call time, so an entry can
        /// resolve differently when added than when removed.
        /// </summary>
        private static object[] getExternalNotificationData(object[] data)
        {
            object[] copy = null;
            if (data != null)
            {
                copy = new object[EXTERNAL_NOTIFICATION_DATA_NUMOFELEMENTS];
                copy[EXTERNAL_NOTIFICATION_DATA_CALLERWIDGETID] = data[GLOBAL_NOTIFICATION_IDX_CALLERWIDGETID];
                copy[EXTERNAL_NOTIFICATION_DATA_NOTIFICATIONID] = data[GLOBAL_NOTIFICATION_IDX_ID];
                copy[EXTERNAL_NOTIFICATION_DATA_LABEL] = data[GLOBAL_NOTIFICATION_IDX_SUBJECT];
                copy[EXTERNAL_NOTIFICATION_DATA_SHOWPOPUP] = javaNet.lang.Boolean.FALSE;
                int index = 0;
                if (getNumberofNotificationType(((javaNet.lang.Integer) data[GLOBAL_NOTIFICATION_IDX_TYPE]).intValue()) > 1)
                {
                    index++;
                }
                object[] specialStates = (object[]) data[GLOBAL_NOTIFICATION_IDX_SPECIALSTATES];
                if (specialStates != null && specialStates.GetUpperBound(0) >= index && specialStates[index] != null)
                {
                    copy[EXTERNAL_NOTIFICATION_DATA_TARGETSTATE] = specialStates[index];
                    copy[EXTERNAL_NOTIFICATION_DATA_CONSUME_AFTERACTION] = javaNet.lang.Boolean.TRUE;
                }
                else
                {
                    copy[EXTERNAL_NOTIFICATION_DATA_SHOWPOPUP] = javaNet.lang.Boolean.TRUE;
                }
            }
            return copy;
        }
        /// <summary>
        /// Skips lastPos counted entries, whatever their widget: every entry counts with
        /// includeHidden, only popup entries otherwise. From there it returns the copy of the first
        /// entry from widgetID that has the notify flag and, unless includeHidden, is a popup.
        /// Example: lastPos 0 returns the widget's first such entry; lastPos 2 with only popup
        /// entries starts the search at index 2. Returns null when none follows.
        /// </summary>
        public virtual object[] getNextNotificationByWidgetID(string widgetID, int lastPos, bool includeHidden)
        {
            lock (this)
            {
                object[] data = null;
                javaNet.util.Enumeration eLoop = globalNotifications.elements();
                while (eLoop.hasMoreElements())
                {
                    data = (object[]) eLoop.nextElement();
                    if (lastPos == 0)
                    {
                        if ((!includeHidden && !((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue()) || (!com.yahoo.go.util.Util.isEqual(widgetID, (data[GLOBAL_NOTIFICATION_IDX_CALLERWIDGETID]))) || !((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_NOTIFY]).booleanValue())
                        {
                            data = null;
                            continue;
                        }
                        break;
                    }
                    if (includeHidden || ((javaNet.lang.Boolean) data[GLOBAL_NOTIFICATION_IDX_POPUP]).booleanValue())
                    {
                        lastPos--;
                    }
                    data = null;
                }
                return getExternalNotificationData(data);
            }
        }

        /// <summary>
        /// Stores the listener wrapped in a RallaLinWeakReference. notifyListeners and
        /// deRegisterNotificationListener read it back through get().
        /// </summary>
        public static void registerNotificationListener(INotificationListener listener)
        {
            if (!s_notificationCallbacks.contains(listener))
            {
                s_notificationCallbacks.addElement(new com.yahoo.go.util.RallaLinWeakReference(listener));
            }
        }

        /// <summary>
        /// Collects registrations whose get() is null or equals listener, then removes them in a
        /// second pass after the enumeration ends. Registrations whose get() is null are pruned
        /// along the way.
        /// </summary>
        public static void deRegisterNotificationListener(INotificationListener listener)
        {
            javaNet.util.Vector tmpDeletionList = new javaNet.util.Vector(s_notificationCallbacks.size());
            int i = 0;
            javaNet.util.Enumeration eLoop = s_notificationCallbacks.elements();
            while (eLoop.hasMoreElements())
            {
                com.yahoo.go.util.RallaLinWeakReference itemData = (com.yahoo.go.util.RallaLinWeakReference) eLoop.nextElement();
                if ((itemData != null) && ((itemData.get() == null) || com.yahoo.go.util.Util.isEqual(itemData.get(), listener)))
                {
                    tmpDeletionList.addElement(itemData);
                }
                i++;
            }
            javaNet.util.Enumeration e = tmpDeletionList.elements();
            while (e.hasMoreElements())
            {
                s_notificationCallbacks.removeElement(e.nextElement());
            }
        }

        /// <summary>
        /// Calls notificationAdded or notificationRemoved on each registered listener that get()
        /// still returns, building a fresh external copy for each call. Callers pass the record
        /// after it has already been added to or removed from the list.
        /// </summary>
        private static void notifyListeners(string id, object[] data, bool addOrRemove)
        {
            INotificationListener callbackListener = null;
            javaNet.util.Enumeration eLoop = s_notificationCallbacks.elements();
            while (eLoop.hasMoreElements())
            {
                com.yahoo.go.util.RallaLinWeakReference weakRef = (com.yahoo.go.util.RallaLinWeakReference) eLoop.nextElement();
                if (weakRef != null)
                {
                    callbackListener = (INotificationListener) weakRef.get();
                    if (callbackListener != null)
                    {
                        if (addOrRemove)
                        {
                            callbackListener.notificationAdded(getExternalNotificationData(data));
                        }
                        else
                        {
                            callbackListener.notificationRemoved(getExternalNotificationData(data));
                        }
                    }
                }
            }
        }
    }
}
