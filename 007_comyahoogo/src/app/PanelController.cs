/*
 * Provides the abstract base for widget panels and, through static members, one app-wide
 * navigation state machine shared by all of them. Navigation calls such as smPushState,
 * smPopState, smReplaceState and smResetState run under s_stateSync. Each one tells the outgoing
 * handler it is leaving, changes a stack of state objects, reports data tracking, calls the
 * incoming handler's enteringState and then applies skin hints from the flags. A state object is a
 * five-slot array holding a USI (widget id, state id, mode id), panel data, a layout bookmark,
 * flags and tracking info. Handlers are found by widget id through a registry of weak references
 * and are created on demand, and a lock stack can freeze navigation for all callers except the
 * holder of the current lock. The class also owns the shared message popup, the single tracked
 * loading screen, and helpers that turn packed integer ids into Command objects.
 */
using System;
using System.Collections.Generic;
using com.yahoo.go.browser.client;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javax.microedition.lcdui;
using javaNet.util;
using Command = javax.microedition.lcdui.Command;
using TextBox = javax.microedition.lcdui.TextBox;
using Enumeration = javaNet.util.Enumeration;
using Exception = System.Exception;
using Math = System.Math;
using Object = System.Object;
using String = System.String;

namespace com.yahoo.go.app
{
	/// <summary>
	/// Subclasses supply content and callbacks through the abstract members. The static sm* members
	/// can be called from anywhere and act on the one shared static stack, whichever instance is
	/// the current handler.
	/// </summary>
	public abstract class PanelController:ICommandListener, CommandListener, ILayoutListener
	{
		/// <summary>
		/// The default null means no widget context; updateDataTrackingInformation asks for this
		/// when a state is entered going forward.
		/// </summary>
		public virtual System.String[] getDataTrackingWidgetContext()
		{
			return null;
		}
		/// <summary>
		/// Passed to DataTracking.newPage together with the tracking property; null by default.
		/// </summary>
		public virtual System.String[] getDataTrackingContext()
		{
			return null;
		}

		internal const int MBOOSTER_MAX_INSTANCES = 0;

        /// <summary>
        /// Labels of the four in-page navigation commands. commandAction recognises these commands
        /// by comparing the command label with these strings, so a label must match its constant
        /// exactly.
        /// </summary>
        private const System.String CMD_GO_TO_TOP_OF_PAGE = "GO_TO_TOP";
        private const System.String CMD_GO_TO_END_OF_PAGE = "GO_TO_END";
        private const System.String CMD_GO_TO_NEXT_IN_PAGE = "GO_TO_NEXT";
        private const System.String CMD_GO_TO_PREVIOUS_IN_PAGE = "GO_TO_PREVIOUS";


        /// <summary>
        /// Loading-screen kinds read by createAnimLoadingScreen and buildLoadingText.
        /// TYPE_EXTERNAL_TEXT shows its first data string unchanged.
        /// </summary>
        public const int TYPE_ARTICLE = 0;
        public const int TYPE_SEARCH_RESULT = 1;
        public const int TYPE_FLICKR_STREAM = 2;
        public const int TYPE_FLICKR_FULL_SCREEN = 3;
        public const int TYPE_FLICKR_DEFAULT = 4;
        public const int TYPE_FLICKR_UPLOAD = 5;
        public const int TYPE_FLICKR_COMMENT = 6;
        public const int TYPE_GENERIC = 7;
        public const int TYPE_INLINE_BROWSER = 9;
        public const int TYPE_LOCAL = 10;
        public const int TYPE_MAIL = 11;
        public const int TYPE_NEWS_FEED = 12;
        public const int TYPE_NEWS_EDIT_SOURCES = 13;
        public const int TYPE_SEARCH_GENERAL = 14;
        public const int TYPE_SEARCH_TODAY = 15;
        public const int TYPE_SEARCH_CITYGUIDE = 16;
        public const int TYPE_WEATHER = 17;
        public const int TYPE_EMAIL_ATTACHMENT = 18;
        public const int TYPE_EMAIL_FOLDER = 19;
        public const int TYPE_EXTERNAL_TEXT = 20;

        /// <summary>
        /// Message kinds for showMessage. They share numbers with the loading types (TYPE_ERROR and
        /// TYPE_ARTICLE are both 0), so the two sets must not be mixed. Any value other than
        /// TYPE_NOTIFY and TYPE_ASK gets OK and Cancel.
        /// </summary>
        public const int TYPE_ERROR = 0;
        public const int TYPE_NOTIFY = 1;
        public const int TYPE_ASK = 2;
        /// <summary>
        /// Packed command ids decoded by id2cmd and isCmd. The low 16 bits index Str.t for the
        /// label, bits 16 to 19 give a soft-key hint, and the top byte selects a fixed shared
        /// command. For example, CCANCEL | Str.CANCEL keeps the label index in the low half and
        /// 0x00040000 above it.
        /// </summary>
        public const int CLABELMASK = 0x0000FFFF;
        public const int COK = 0x00010000;
        public const int CBACK = 0x00020000;
        public const int CCANCEL = 0x00040000;
        public const int CEXIT = 0x00080000;
        public const int CMASK = 0x000F0000;
        public const int CID_BACK = 0x04000000;
        public const int CID_OKSELECT = 0x08000000;
        /// <summary>
        /// The unchecked cast keeps the bit pattern, so this is a negative int whose AND with an id
        /// isolates the top byte.
        /// </summary>
        public const int CID_MASK = unchecked((int)0xFF000000);


		/// <summary>
		/// Passed as stateAction to enteringState and leavingState so a handler can tell which kind
		/// of stack change reached it; the values run from 0 to 4 in this order.
		/// </summary>
		public const int STATEACTION_PUSHED = 0;
		public const int STATEACTION_POPPED = STATEACTION_PUSHED + 1;
		public const int STATEACTION_REPLACED = STATEACTION_POPPED + 1;
		public const int STATEACTION_RESET = STATEACTION_REPLACED + 1;
		public const int STATEACTION_CLEARED = STATEACTION_RESET + 1;

        /// <summary>
        /// The return value given to enteringState when a transition carries none; smPopState(int,
        /// ...) can pass a real value instead.
        /// </summary>
        public const int NO_RETURN_VALUE = -1000;

		/// <summary>
		/// Bit flags stored in each state object and read by smPushStateInternally and
		/// smProcessFlags. Without STATEFLAG_CONTENT_UPDATE, smProcessFlags does nothing, so the
		/// hide flags act only together with it. STATEFLAG_TRANSIENT makes a state current without
		/// storing it on the stack. STATEFLAG_ADD_TO_SUB_STACK groups the new state with the one
		/// below it in a nested stack.
		/// </summary>
		public const int STATEFLAG_NO_CONTENT_UPDATE = 0x00000000;
		public const int STATEFLAG_CONTENT_UPDATE = 0x00000001;
		public const int STATEFLAG_ADD_TO_SUB_STACK = 0x00000002;
		public const int STATEFLAG_TRANSIENT = 0x00000004;
		public const int STATEFLAG_NO_AUTOBOOKMARK = 0x00000008;
		public const int STATEFLAG_HIDE_COMMANDBAR = 0x00000010;
		public const int STATEFLAG_HIDE_STATUSBAR = 0x00000020;
		public const int STATEFLAG_DONT_CLEAR_MAP = 0x00000080;
		public const int STATEFLAG_HIDE_MENU_GLOBAL = 0x00000100;
		public const int STATEFLAG_HIDE_ONESEARCH = 0x00000200;
		public const int STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT = 0x00000400;

        /// <summary>
        /// Passed when no transition is chosen. The state machine passes transition ids along but
        /// stores and reads none.
        /// </summary>
        public const int TRANSITION_UNDEFINED = -1;

        /// <summary>
        /// Shared in-page navigation commands with keypad shortcuts 3, 1, 7 and 9. The base
        /// commandAction handles them for any panel whose current content is a Layout.
        /// </summary>
        public static readonly CommandEx s_cmdGoToNextInPage = new CommandEx(CMD_GO_TO_NEXT_IN_PAGE, Command.OK, 0, -1).setShortCut('3').setFlags(CommandEx.FLAG_USER_COMMAND);
        public static readonly CommandEx s_cmdGoToPreviousInPage = new CommandEx(CMD_GO_TO_PREVIOUS_IN_PAGE, Command.OK, 0, -1).setShortCut('1').setFlags(CommandEx.FLAG_USER_COMMAND);
        public static readonly CommandEx s_cmdGoToTopOfPage = new CommandEx(CMD_GO_TO_TOP_OF_PAGE, Command.OK, 0, -1).setShortCut('7').setFlags(CommandEx.FLAG_USER_COMMAND);
        public static readonly CommandEx s_cmdGoToEndOfPage = new CommandEx(CMD_GO_TO_END_OF_PAGE, Command.OK, 0, -1).setShortCut('9').setFlags(CommandEx.FLAG_USER_COMMAND);

		/// <summary>
		/// The last Layout built by getStateContent0. smPushStateInternally reads its bookmark into
		/// the state being left, so the selection can be restored when that state is shown again.
		/// </summary>
		private static Layout s_oldLayout;
		/// <summary>
		/// The one loading screen whose animation is registered. createAnimLoadingScreen replaces
		/// it, and stopLoadingScreenAnim clears it only when given this same layout.
		/// </summary>
		private static Layout s_loadingScreen2 = null;
		/// <summary>
		/// This controller's own loading screen. It is set by createAnimLoadingScreen when this
		/// controller is passed as pc, and cleared by stopLoadingScreenAnim.
		/// </summary>
		public Layout currentLoadingScreen = null;
		/// <summary>Message popup container</summary>
		public static DialogBox s_messagePopup;
		/// <summary>
		/// Guards s_messagePopup and the sequence array attached to it. Monitor locks are
		/// re-entrant, so removeMessage can call isMessageShown while already holding this lock.
		/// </summary>
		private static System.Object s_messageSync = new System.Object();
		
		/// <summary>
		/// Returned by showingNotificationSign; this class only reads it.
		/// </summary>
		protected internal int m_nShowNotificationSign = 0;
		
		/// <summary>For internal use, i.e. no mapping to skin states</summary>
		protected internal int m_currentState = 0;
		/// <summary>
		/// stateChanged0 sets both fields from the state ids of the new and previous USIs just
		/// before enteringState, so a handler can read them there. stateChangedLeave sets
		/// m_currentState to STATE_LEAVING for the length of its callback.
		/// </summary>
		protected internal int m_previousState = 0;
		
		/// <summary>
		/// State ids stored in a USI. State 0 is the widget's center state, where
		/// smPopCurrentWidget stops popping. STATE_LEAVING is the id of the pseudo state sent to a
		/// handler that loses the top, and componentAction also pushes it for animated ads.
		/// </summary>
		public const int STATE_WIDGET_CENTER = 0;
		public const int STATE_WIDGET_SETTINGS = 251;
		public const int STATE_WIDGET_ABOUT = 252;
		public const int MAX_USER_STATE = 249;
		public const int STATE_LEAVING = 250;
		public const int STATE_NOSTATE = 254;

		/// <summary>
		/// Slots of MailPanel's composer and mail detail state data, under the names its screens use.
		/// </summary>
		public enum options
		{
			originatingFroms = MailPanel.STATEDATA_EMAIL_COMPOSER_RECIPIENTS,
			tos = MailPanel.STATEDATA_EMAIL_COMPOSER_CCS,
			carbonCopies = MailPanel.STATEDATA_EMAIL_COMPOSER_BCCS,
			Forwarding = MailPanel.STATEDATA_EMAIL_COMPOSER_SHOW_CCS,
			subject = MailPanel.STATEDATA_EMAIL_COMPOSER_SUBJECT,
			message = MailPanel.STATEDATA_EMAIL_COMPOSER_BODY,
			QuotedForwardedMessageID = MailPanel.STATEDATA_EMAIL_COMPOSER_FWDFID,
			QuotedForwardedFolderID = MailPanel.STATEDATA_EMAIL_COMPOSER_REPLYFID,
			restoredState = MailPanel.STATEDATA_EMAIL_DETAIL_HEADER
		}
		
		/// <summary>
		/// Slot indexes of the five-element state object built by smCreateStateObject. Readers
		/// check Length against STATEOBJECT_LENGTH before using the data and bookmark slots.
		/// </summary>
		protected internal const int STATEOBJECT_USI = 0;
		protected internal const int STATEOBJECT_DATA = 1;
		/// <summary>Bookmark object can store the highlighted name for UC_LIST items</summary>
		protected internal const int STATEOBJECT_BOOKMARK = 2;
		protected internal const int STATEOBJECT_FLAGS = 3;
		protected internal const int STATEOBJECT_DATATRACKING = 4;
		protected internal const int STATEOBJECT_LENGTH = 5;
		
		/// <summary>
		/// Slot indexes of a USI array: the widget id string first, then the state id and mode id
		/// as Integer.
		/// </summary>
		public const int USI_WIDGETID = 0;
		public const int USI_STATEID = 1;
		public const int USI_MODEID = 2;
		public const int USI_LENGTH = 3;
		
		/// <summary>
		/// Lock ids for smLock and smUnlock. While a lock is held, push, pop, pop-top and replace
		/// proceed only when called with that same lock id. Reset, free-all and pop-current-widget
		/// do not proceed at all. LOCK_ABORTFTU has the value 11, the same as
		/// LOCK_MESSAGE_NOTIFICATION, so the two are one lock.
		/// </summary>
		public const int NOT_LOCKED = -1;
		public const int LOCK_SIGNIN_UP_FLOW = 1;
		protected internal const int LOCK_INITIAL_DATA_LOADING = 2;
		protected internal const int LOCK_RESET_APPLICATION = 3;
		protected internal const int LOCK_CONFIG_UPDATE = 5;
		protected internal const int LOCK_NO_HTTP = 6;
		protected internal const int LOCK_CLIENT_UPDATE = 7;
		protected internal const int LOCK_EDIT_NEWS_SOURCES = 10;
		protected internal const int LOCK_MESSAGE_NOTIFICATION = 11;
		protected internal const int LOCK_ABORTFTU = LOCK_MESSAGE_NOTIFICATION;
		
		/// <summary> Command ids
		/// Note: Keep these the same as in DialogBox.java
		/// </summary>
		public static Command CMD_ERROR_OK = new Command(Str.t[Str.OK], Command.OK, 0);
		/// <summary>
		/// The error commands are built from Str.t when the type loads and are rebuilt by
		/// initializeCommands. componentAction matches them by reference, so a popup shown before a
		/// rebuild carries the older instances.
		/// </summary>
		public static Command CMD_ERROR_OK_CENTER = new Command(Str.t[Str.OK], Command.CENTER_OK, 0);
		public static Command CMD_ERROR_CANCEL = new Command(Str.t[Str.CANCEL], Command.BACK, 0);
		public static Command CMD_ERROR_YES = new Command(Str.t[Str.YES], Command.OK, 0);
		public static Command CMD_ERROR_NO = new Command(Str.t[Str.NO], Command.BACK, 0);
		
		/// <summary>For now, using a browser panel per widget</summary>
		protected internal BrowserPanel m_browserPanel;
		
		// ------- BEGIN NEW CODE FOR HANDLING SKIN STATES ---------
		
		/// <summary>Current USI currently under process</summary>
		private static System.Object[] s_previousUsi;
		/// <summary>
		/// smPushStateInternally and smPopStateInternally move the current USI into s_previousUsi
		/// before setting a new one.
		/// </summary>
		private static System.Object[] s_currentUsi;

		/// <summary>
		/// The top-level element of s_stateStack after the last change, either a state object or a
		/// nested Stack of state objects. smPopStateInternally uses it to decide where to pop from.
		/// </summary>
		private static System.Object s_currentStackTop;
		/// <summary>Current state object being processed (not the actual state object in the stack)</summary>
		private static System.Object[] s_currentState;
		/// <summary>
		/// The handler of the current state, resolved through smGetStateHandler. It is null before
		/// the first push and after the stack has been emptied.
		/// </summary>
		private static PanelController s_currentStateHandler;
		/// <summary>
		/// Maps each widget id to a RallaLinWeakReference of its handler. When get() on an entry
		/// returns null, smGetStateHandler creates and registers a new handler.
		/// </summary>
		private static Hashtable s_stateHandlerRegistry = new Hashtable();
		/// <summary>
		/// Serializes stack and lock changes. The sm* entry points take this lock, and the internal
		/// helpers expect it to be held.
		/// </summary>
		private static System.Object s_stateSync = new System.Object();
		/// <summary>
		/// The navigation stack. Each element is either a state object or a nested Stack of state
		/// objects created through STATEFLAG_ADD_TO_SUB_STACK, and size() counts a nested stack as
		/// one element.
		/// </summary>
		private static Stack s_stateStack = new Stack();
		/// <summary>
		/// The USI of the state pushed while the stack held exactly one element, which is the state
		/// directly above the bottom one.
		/// </summary>
		public static System.Object[] s_firstStateUSI;
		/// <summary>
		/// True while a transition runs. getStateContent0 reapplies a saved bookmark only during a
		/// transition, so content built from inside enteringState gets its earlier selection back.
		/// </summary>
		private static volatile bool s_isSwitching = false;
		/// <summary>
		/// Holds the lock ids pushed by smLock. s_currentLock mirrors its top, or NOT_LOCKED when
		/// it is empty.
		/// </summary>
		private static Stack s_lockStack = new Stack();
		private static int s_currentLock = NOT_LOCKED;
		/// <summary>
		/// These record whether smProcessFlags removed the command bar or the status bar. A removed
		/// bar is put back on the first content update that does not ask to hide it.
		/// </summary>
		private static bool s_isCommandBarHidden;
		private static bool s_isStatusBarHidden;

		public PanelController()
		{
		}
		
		public abstract System.String getWidgetId();
		public abstract System.String getDataTrackingWidgetId();
		public abstract System.String getDataTrackingProperty();
		/// <summary>
		/// Builds the visible component for a USI and its data. The shared code calls
		/// getStateContent0 instead, so Layout bookmarks are tracked.
		/// </summary>
		public abstract Component getStateContent(System.Object[] currentUsi, System.Object data);
		public virtual Component getStateContent0(System.Object[] currentUsi, System.Object data)
		{
			Component cmp = getStateContent(currentUsi, data);
			if (cmp is Layout)
			{
				// The bookmark is read from the current state object, so this must run while that
				// state is on top. The Layout is remembered even outside a switch, so the next
				// push can save its bookmark.
				System.Object[] bookmark = smGetStateBookmark();
				s_oldLayout = (Layout) cmp;
				if (bookmark != null && s_isSwitching)
				{
					s_oldLayout.setBookmark(bookmark);
				}
			}
			return cmp;
		}
		/// <summary>
		/// Called with visible true when this handler's state becomes current. It is also called
		/// with visible false and a STATE_LEAVING USI when another handler takes over. stateAction
		/// tells which sm* call caused it.
		/// </summary>
		public abstract void enteringState(System.Object[] currentUsi, System.Object data, System.Object[] previousUsi, int returnValue, System.Object returnData, int stateAction, int flags, bool visible);
		/// <summary>
		/// Called on the current handler before its state is pushed over, popped, replaced, reset
		/// away or cleared. smPopTopState, smPopCurrentWidget and smInsertBackState change the
		/// stack without calling it.
		/// </summary>
		public abstract void leavingState(System.Object[] currentUsi, System.Object data, int stateAction, int flags);
		public abstract short getPlacementID();
		public abstract System.String getOneSearchContext();
		public abstract System.String getCarouselImageName();
		public abstract System.String getTitle();
		public abstract void  freePanelResources();
		public abstract bool isManagerInstanceUsed(com.yahoo.go.app.protocol.AbstractManager manager);
		public abstract bool restoreState(Object[] usi, Object data, bool noUpdate);
		public abstract bool handleCallKey();

		/// <summary>
		/// Replaces the five error commands with new instances labelled from the current contents
		/// of Str.t.
		/// </summary>
		public static void initializeCommands()
		{
			CMD_ERROR_OK = new Command(Str.t[Str.OK], Command.OK, 0);
			CMD_ERROR_OK_CENTER = new Command(Str.t[Str.OK], Command.CENTER_OK, 0);
			CMD_ERROR_CANCEL = new Command(Str.t[Str.CANCEL], Command.BACK, 0);
			CMD_ERROR_YES = new Command(Str.t[Str.YES], Command.OK, 0);
			CMD_ERROR_NO = new Command(Str.t[Str.NO], Command.BACK, 0);
		}

		public virtual void  init()
		{
		}
		
		public virtual bool onPanelKeyEvent()
		{
			return false;
		}
		
		public virtual void back2WidgetPanel()
		{
		}

		/// <summary>
		/// Defaults to the carousel image name.
		/// </summary>
		public virtual System.String getSearchImageName()
		{
			return getCarouselImageName();
		}

		public virtual int showingNotificationSign()
		{
			return m_nShowNotificationSign;
		}

		public virtual void refresh()
		{
		}

		public virtual void freeResources()
		{
		}

		/// <summary>
		/// A controller with an open browser returns the browser's component. Otherwise it builds
		/// content for the global current USI and data, which are used even when this controller is
		/// not the current handler.
		/// </summary>
		public virtual Component getWidgetPanel2()
		{
			Component panel = null;
			BrowserPanel browserPanel = getBrowserPanel();
			if (browserPanel != null)
			{
				panel = browserPanel.getPanel();
			}
			else
			{
				panel = getStateContent0(smGetUSI(), smGetStateData());
			}
			return panel;
		}

		/// <summary>
		/// A null or empty browser title falls back to getTitle.
		/// </summary>
		public virtual System.String getWidgetTitle()
		{
			if (m_browserPanel != null)
			{
				System.String title = m_browserPanel.getTitle();
				if (title != null && title.Length > 0)
				{
					return title;
				}
			}
			return getTitle();
		}

		public virtual void refreshWidget()
		{
			refresh();
		}

		public virtual System.String getWidgetOneSearchContext()
		{
			return getOneSearchContext();
		}
		
		/// <summary>
		/// Handles a selected item: advertisement icons first, then dialog results of the shared
		/// message popup. Returns true when it acted on the item, so a caller can fall back to its
		/// own handling otherwise.
		/// </summary>
		public virtual bool componentAction(Layout layout, Component item)
		{
			Command cmd;
			try
			{
				// Ad icons carry their ad data array in m_UserData. When the ad has an animated
				// loading text, a STATE_LEAVING state of the rallalin-yahoo widget is pushed with
				// that data. Otherwise the landing page opens directly and its result is returned.
				// Any exception here is dropped, and handling continues with the dialog checks.
				if ((item != null) && (item is IconControl) && (((IconControl) item).isAdvertisement()))
				{
					System.Object[] data = (System.Object[]) item.m_UserData;
					AdManager.getInstance().trackAdEvent(data, AdManager.EVENT_TYPE_AD_CLICK);
					System.String anim = AdManager.getInstance().getAnimLoadingText(data);
					if (anim != null)
					{
						smPushState(smCreateUSI("rallalin-yahoo", PanelController.STATE_LEAVING, 0), PanelController.TRANSITION_UNDEFINED, data);
					}
					else
					{
						return SearchPanel2.showAdLandingPage(data, false);
					}
					return true;
				}
			}
			catch (Exception e)
			{
			}
			
			cmd = null;
			
			// Dialog results arrive as marker components. RESULT_CUSTOM carries the chosen Command
			// as its attribute, and RESULT_MORE is treated as OK. Any other item leaves cmd null,
			// so nothing below matches.
			if (item == DialogBox.RESULT_CUSTOM)
			{
				cmd = (Command) item.getAttribute();
			}
			else if (item == DialogBox.RESULT_MORE)
			{
				cmd = CMD_ERROR_OK_CENTER;
			}
			
			// The sequence array given to showMessage is read back from the popup. Index 0 goes to
			// errorHandler on OK or Yes, and index 1 on Cancel or No. For example, after
			// showMessage(TYPE_ASK, text, new int[]{4, 7}), choosing Yes calls errorHandler(4).
			int[] sequenceLayouts = null;
			lock (s_messageSync)
			{
				if (s_messagePopup != null)
				{
					sequenceLayouts = (int[]) s_messagePopup.getAttribute();
				}
			}
			
			if (sequenceLayouts != null)
			{
				if (cmd == CMD_ERROR_OK || cmd == CMD_ERROR_OK_CENTER || cmd == CMD_ERROR_YES)
				{
					errorHandler(sequenceLayouts[0]);
					return true;
				}
				if (cmd == CMD_ERROR_CANCEL || cmd == CMD_ERROR_NO)
				{
					errorHandler(sequenceLayouts[1]);
					return true;
				}
			}
			return false;
		}
		
		public virtual void  selectionExceeds(Layout layout, bool bTop)
		{
		}
		
		public virtual void  selectionChanged(Layout layout, Component item)
		{
		}
		
		public virtual void  handleDeleteKey()
		{
		}
		
		/// <summary>
		/// The error text is wrapped in parentheses through Util.buildString with "(%1)" and then
		/// built into message the same way, so an error of "timeout" becomes "(timeout)". A null
		/// error is replaced by a fixed code in parentheses.
		/// </summary>
		public virtual bool showMessage(int type, System.String message, System.String error, int[] sequenceLayouts)
		{
			if (error != null)
			{
				error = Util.buildString("(%1)", new System.Object[]{error});
			}
			else
			{
				error = "(f762)";
			}
			return showMessage(type, Util.buildString(message, new System.Object[]{error}), sequenceLayouts);
		}
		
		/// <summary>
		/// Only one message popup is shown at a time. If the previous one is still on the
		/// navigation stack, this returns false and shows nothing. The command set follows type,
		/// and sequenceLayouts is stored on the popup for componentAction.
		/// </summary>
		public virtual bool showMessage(int type, System.String message, int[] sequenceLayouts)
		{
			if (isMessageShown())
			{
				return false;
			}
			
			Vector cmds = new Vector(3, 1);
			switch (type)
			{
				
				case TYPE_NOTIFY: 
					cmds.addElement(PanelController.CMD_ERROR_OK_CENTER);
					break;
				
				
				case TYPE_ASK: 
					cmds.addElement(PanelController.CMD_ERROR_YES);
					cmds.addElement(PanelController.CMD_ERROR_NO);
					break;
				
				
				default: 
					cmds.addElement(PanelController.CMD_ERROR_OK);
					cmds.addElement(PanelController.CMD_ERROR_CANCEL);
					break;
				
			}
			Command[] cmdArray = new Command[cmds.size()];
			cmds.CopyTo(cmdArray);
			// A full-screen Flickr view first gets its command and status bars back. Then the
			// state stack is cleared, which, when no lock is held, leaves only the carousel state
			// before the popup appears.
			if (RallaLin.flickrInFullscreen())
			{
				FlickrPanel fp = (FlickrPanel) RallaLin.getActivePanel();
				fp.restoreCmdAndStatusBars();
				PanelController.smFreeAllStates();
			}

			// Creating the dialog and attaching its sequence array under one lock means
			// componentAction cannot read the popup between those two steps.
			lock (s_messageSync)
			{
				s_messagePopup = (DialogBox) DialogBox.Show(this, message, cmdArray, false);
				s_messagePopup.setAttribute(sequenceLayouts);
			}
			return true;
		}
		
		/// <summary>
		/// True only while the popup exists and is still on the navigation content stack. A popup
		/// that was dismissed some other way leaves s_messagePopup set, but this returns false.
		/// </summary>
		private bool isMessageShown()
		{
			lock (s_messageSync)
			{
				if (s_messagePopup == null)
					return false;
				if (RallaLin.s_navContent.isComponentOnStack(s_messagePopup))
					return true;
			}
			return false;
		}
		
		/// <summary> Remove the message popup from the stack if it is visible
		/// </summary>
		public virtual void  removeMessage()
		{
			// Pops the popup only if it is still shown, then drops the reference in either case so
			// the next showMessage starts fresh.
			lock (s_messageSync)
			{
				if (isMessageShown())
				{
					RallaLin.s_navContent.popComponent(s_messagePopup, null);
				}
				s_messagePopup = null;
			}
		}
		
		/// <summary>
		/// Receives the entry of the sequence array that componentAction picked; the base does
		/// nothing with it.
		/// </summary>
		public virtual void  errorHandler(int sequenceLayout)
		{
		}

		public virtual void notifyDestroyed()
		{
		}

		public virtual bool hasUnsavedChanges()
		{
			return false;
		}
		
		/// <summary>
		/// Removes the registry entry for the handler's widget id, so the next lookup of that id
		/// creates a new handler through WidgetManager. Returns false for null or an unregistered
		/// id. Setting the parameter to null affects only this local copy.
		/// </summary>
		public static bool smUnregisterStateHandler(PanelController handler)
		{
			lock (s_stateSync)
			{
				if (handler == null || (! s_stateHandlerRegistry.containsKey(handler.getWidgetId())))
				{
					return false;
				}
				
				s_stateHandlerRegistry.remove(handler.getWidgetId());
				handler = null;
				return true;
			}
		}
		
		/// <summary>
		/// Get the PanelController instance currently associated with the top state.
		/// </summary>
		/// <returns>
		/// PanelController instance 
		/// </returns>
		public static PanelController smGetCurrentStateHandler()
		{
			lock (s_stateSync)
			{
				return s_currentStateHandler;
			}
		}
		
        /// <summary>
        /// The shorter overloads default to no data, a content update and no lock.
        /// </summary>
        public static void smPushState(System.Object[] usi, int transitionId)
		{
            smPushState(usi, transitionId, null, STATEFLAG_CONTENT_UPDATE);
        }
		
        public static void smPushState(System.Object[] usi, int transitionId, System.Object data)
		{
            smPushState(usi, transitionId, data, STATEFLAG_CONTENT_UPDATE, NOT_LOCKED);
        }
		
        public static void smPushState(System.Object[] usi, int transitionId, System.Object data, int flags)
		{
            smPushState(usi, transitionId, data, flags, NOT_LOCKED);
        }
		
        /// <summary>
        /// Pushes a new state and makes it current, in this order. The old handler gets
        /// leavingState while s_currentState is still the old state. The internal push then saves
        /// the old Layout bookmark and moves the pointers. Tracking is reported for the new handler
        /// and any global notification for the new USI is removed. Finally stateChanged0 runs the
        /// leave and enter callbacks and smProcessFlags refreshes the skin. A call whose lock id
        /// differs from a held lock is dropped without notice.
        /// </summary>
        public static void smPushState(System.Object[] usi, int transitionId, System.Object data, int flags, int lock_Renamed)
		{
			lock (s_stateSync)
			{
				PanelController oldHandler;
				
				if (s_currentLock == NOT_LOCKED || s_currentLock == lock_Renamed)
				{
					s_isSwitching = true;
					oldHandler = s_currentStateHandler;
					// On the very first push there is no current state, so no handler is told it
					// is leaving.
					if (s_currentState != null)
					{
						leavingState0(s_currentUsi, s_currentState[STATEOBJECT_DATA], STATEACTION_PUSHED, flags);
					}
					smPushStateInternally(usi, transitionId, data, flags);
					updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, true);
					NavContentArea.removeGlobalNotification(usi);
					// By this point the internal push has set s_previousUsi to the USI that was
					// current before it.
					stateChanged0(oldHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], s_previousUsi, NO_RETURN_VALUE, null, STATEACTION_PUSHED, flags);
					smProcessFlags(flags);
					s_isSwitching = false;
				}
			}
		}
		
		public static void smPopState()
		{
            smPopState(NO_RETURN_VALUE, null, STATEFLAG_CONTENT_UPDATE, NOT_LOCKED);
        }
		
		public static void smPopState(System.Object returnData)
		{
            smPopState(NO_RETURN_VALUE, returnData, STATEFLAG_CONTENT_UPDATE, NOT_LOCKED);
        }
		
		public static void smPopState(System.Object returnData, int flags)
		{
            smPopState(NO_RETURN_VALUE, returnData, flags, NOT_LOCKED);
        }
		
		public static void smPopState(int returnValue, System.Object returnData, int flags)
		{
            smPopState(returnValue, returnData, flags, NOT_LOCKED);
        }
		
		/// <summary>
		/// Pops the top state and returns to the one below, passing returnValue and returnData to
		/// its enteringState; the popped USI is reported as previousUsi. When a nested stack is on
		/// top, only its top state is removed.
		/// </summary>
		public static void smPopState(int returnValue, System.Object returnData, int flags, int lock_Renamed)
		{
			lock (s_stateSync)
			{
				System.Object[] oldUsi;
				PanelController oldHandler;
				
				if (s_currentLock == NOT_LOCKED || s_currentLock == lock_Renamed)
				{
					s_isSwitching = true;
					oldUsi = s_currentUsi;
					oldHandler = s_currentStateHandler;
					leavingState0(s_currentUsi, s_currentState[STATEOBJECT_DATA], STATEACTION_POPPED, flags);
					smPopStateInternally();
					updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, true);
					stateChanged0(oldHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], oldUsi, returnValue, returnData, STATEACTION_POPPED, flags);
					smProcessFlags(flags);
					s_isSwitching = false;
				}
			}
		}
		
		public static void smFreeAllStates()
		{
            smFreeAllStates(STATEFLAG_CONTENT_UPDATE);
        }

        private static void enteringState0(System.Object[] currentUsi, System.Object data, System.Object[] previousUsi, int returnValue, System.Object returnData, int stateAction, int flags, bool visible)
        {
            if (s_currentStateHandler != null)
            {
                s_currentStateHandler.enteringState(currentUsi, data, previousUsi, returnValue, returnData, stateAction, flags, visible);
            }
        }

        private static void leavingState0(System.Object[] currentUsi, System.Object data, int stateAction, int flags)
        {
            if (s_currentStateHandler != null)
            {
                s_currentStateHandler.leavingState(currentUsi, data, stateAction, flags);
            }
        }

		/// <summary>
		/// Empties the whole stack, then pushes the carousel state, or the carousel settings state
		/// in the current My Widgets mode, as the only entry. Each popped state's handler gets
		/// leavingState with STATEACTION_CLEARED. The carousel push uses
		/// STATEFLAG_NO_CONTENT_UPDATE, and the caller's flags are applied once at the end. Nothing
		/// happens while any lock is held.
		/// </summary>
		public static void smFreeAllStates(int flags)
		{
			lock (s_stateSync)
			{
				PanelController oldHandler;
				System.Object[] oldUsi;
				PanelController prevHandler;
				
				if (s_currentLock == NOT_LOCKED)
				{
					s_isSwitching = true;
					oldHandler = s_currentStateHandler;
					
					oldUsi = s_currentUsi;
					while (s_stateStack.size() > 0)
					{
						prevHandler = s_currentStateHandler;
						leavingState0(s_currentUsi, s_currentState[STATEOBJECT_DATA], STATEACTION_CLEARED, flags);
						smPopStateInternally();
						// Checked after each pop: the previous handler gets its leaving callback
						// only when the handler of the new top is a different one, so several
						// consecutive states of one widget produce a single callback.
						if (s_currentStateHandler != null && (!System.Object.ReferenceEquals(prevHandler, s_currentStateHandler)))
						{
							stateChangedLeave(prevHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], s_previousUsi, NO_RETURN_VALUE, null, STATEACTION_CLEARED, flags);
						}
					}

					if (s_currentStateHandler != null)
					{
						stateChangedLeave(s_currentStateHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], oldUsi, NO_RETURN_VALUE, null, STATEACTION_CLEARED, flags);
					}
					
					if (CarouselPanel.getInstance().isCarouselState())
					{
						// Internal pushes call no handler, so the enter callback for the carousel
						// comes from stateChanged0 below.
						smPushStateInternally(smCreateUSI(CarouselPanel.s_widgetId, CarouselPanel.STATE_CAROUSEL, 0), PanelController.TRANSITION_UNDEFINED, null, STATEFLAG_NO_CONTENT_UPDATE);
					}
					else
                    {
                        smPushStateInternally(smCreateUSI(CarouselPanel.s_widgetId, CarouselPanel.STATE_SETTINGS, CarouselPanel.getInstance().getMyWidgetsMode()), PanelController.TRANSITION_UNDEFINED, null, STATEFLAG_NO_CONTENT_UPDATE);
					}
					// This is a reference comparison. After the stack was emptied, the internal
					// push moved a null current USI into s_previousUsi, so the carousel USI
					// differs from it.
					if (s_currentUsi != s_previousUsi)
					{
						updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, true);
						stateChanged0(oldHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], oldUsi, NO_RETURN_VALUE, null, STATEACTION_CLEARED, flags);
					}
					smProcessFlags(flags);
					s_isSwitching = false;
				}
			}
		}
		
		public static void smReplaceState(System.Object[] usi, int transitionId)
		{
            smReplaceState(usi, transitionId, null, STATEFLAG_CONTENT_UPDATE);
        }
		
		public static void smReplaceState(System.Object[] usi, int transitionId, System.Object data)
		{
            smReplaceState(usi, transitionId, data, STATEFLAG_CONTENT_UPDATE);
        }
		
		public static void smReplaceState(System.Object[] usi, int transitionId, System.Object data, int flags)
		{
            smReplaceState(usi, transitionId, data, flags, NOT_LOCKED);
        }
		
		/// <summary>
		/// Swaps the top state for a new one. The old handler gets leavingState with REPLACED, the
		/// top is popped, and the new state is pushed, with the flags deciding as in a push whether
		/// it joins a nested stack. Because the pop runs first, the last Layout's bookmark is saved
		/// into the state now below, unless STATEFLAG_NO_AUTOBOOKMARK is set. The given usi and
		/// data go straight to stateChanged0, with the replaced USI as previousUsi.
		/// </summary>
		public static void smReplaceState(System.Object[] usi, int transitionId, System.Object data, int flags, int lock_Renamed)
		{
			lock (s_stateSync)
			{
				System.Object[] oldUsi;
				PanelController oldHandler;
				
				if (s_currentLock == NOT_LOCKED || s_currentLock == lock_Renamed)
				{
					s_isSwitching = true;
					oldUsi = s_currentUsi;
					oldHandler = s_currentStateHandler;
					leavingState0(s_currentUsi, s_currentState[STATEOBJECT_DATA], STATEACTION_REPLACED, flags);
					smPopStateInternally();
					smPushStateInternally(usi, transitionId, data, flags);
					updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, true);
					stateChanged0(oldHandler, s_currentStateHandler, usi, data, oldUsi, NO_RETURN_VALUE, null, STATEACTION_REPLACED, flags);
					smProcessFlags(flags);
					s_isSwitching = false;
				}
			}
		}
		
		public static void smResetState(System.Object[] targetUsi, int transitionId)
		{
			// Wraps the single target in a one-element list.
			System.Object[][] usiList = new System.Object[][]{targetUsi};
			smResetState(usiList, transitionId, null, STATEFLAG_CONTENT_UPDATE);
		}
		
		public static void smResetState(System.Object[][] targetUsiList, int transitionId)
		{
            smResetState(targetUsiList, transitionId, null, STATEFLAG_CONTENT_UPDATE);
        }
		
		public static void smResetState(System.Object[][] targetUsiList, int transitionId, System.Object returnData)
		{
            smResetState(targetUsiList, transitionId, returnData, STATEFLAG_CONTENT_UPDATE);
        }
		
		/// <summary>
		/// Pops states until the current USI equals one of the targets, or until one top-level
		/// element is left, so the bottom element stays. With stack A, B, C and targets {A} it pops
		/// C and then B; with targets {X}, where X is not on the stack, it pops down to A. Each
		/// popped state gets leavingState with STATEACTION_RESET, and tracking is replayed from the
		/// state object reached rather than asked from its handler.
		/// </summary>
		public static void smResetState(System.Object[][] targetUsiList, int transitionId, System.Object returnData, int flags)
		{
			lock (s_stateSync)
			{
				
				System.Object[] oldUsi;
				PanelController oldHandler;

				bool found;
				
				if (s_currentLock == NOT_LOCKED)
				{
					s_isSwitching = true;
					oldUsi = s_currentUsi;
					oldHandler = s_currentStateHandler;
					found = false;
					// A nested stack counts as one element here, and popping goes through its
					// entries one at a time until it empties and is removed.
					while (! found && s_stateStack.size() > 1)
					{
						for (int i = 0; ! found && i < targetUsiList.Length; i++)
						{
							if (compareUsi(s_currentUsi, targetUsiList[i]))
							{
								found = true;
							}
						}
						if (! found)
						{
							leavingState0(s_currentUsi, s_currentState[STATEOBJECT_DATA], STATEACTION_RESET, flags);
							smPopStateInternally();
						}
					}
					updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, false);
					stateChanged0(oldHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], oldUsi, NO_RETURN_VALUE, returnData, STATEACTION_RESET, flags);
					smProcessFlags(flags);
					s_isSwitching = false;
				}
			}
		}
		
		/// <summary>
		/// A null-checked comparison of all three USI slots. It casts the first USI's slots to
		/// String and Integer; smUsiEqual does the same comparison without the null checks.
		/// </summary>
		private static bool compareUsi(System.Object[] aUsi1, System.Object[] aUsi2)
		{
			return aUsi1 != null && aUsi2 != null && ((System.String) aUsi1[USI_WIDGETID]).Equals(aUsi2[USI_WIDGETID]) && ((Integer) aUsi1[USI_STATEID]).Equals(aUsi2[USI_STATEID]) && ((Integer) aUsi1[USI_MODEID]).Equals(aUsi2[USI_MODEID]);
		}
		
		public static void smInsertBackState(System.Object[] usi, int transitionId)
		{
			// The insert overloads default to no data and flags 0, so the skin is not refreshed.
			smInsertBackState(usi, transitionId, null, 0);
		}

		public static void smInsertBackState(System.Object[] usi, int transitionId, System.Object data)
		{
			smInsertBackState(usi, transitionId, data, 0);
		}
		
		/// <summary>
		/// Inserts a new state directly below the top-level top element, so the next pop returns to
		/// it: A, B becomes A, N, B. The current state and handler stay as they are, and no enter
		/// or leave callbacks run; only the flags are applied. With fewer than two elements nothing
		/// happens, and held locks are not checked.
		/// </summary>
		public static void smInsertBackState(System.Object[] usi, int transitionId, System.Object data, int flags)
		{
			lock (s_stateSync)
			{
				
				if (s_stateStack.size() < 2)
				{
					// Nothing to do, should not be called in this case anyway
					return ;
				}
				
				s_isSwitching = true;
				// Create the state object
				System.Object[] newState = smCreateStateObject(usi, data, flags);
				s_stateStack.insertElementAt(newState, s_stateStack.size() - 1);
				// Process skin update hints
				smProcessFlags(flags);
				s_isSwitching = false;
			}
		}
		
		public static void smPopCurrentWidget()
		{
            smPopCurrentWidget(null);
        }
		
		/// <summary>
		/// Pops the current widget's states down to its center state, stopping earlier if another
		/// widget's state comes up or only one element is left. For example, Home, Mail0, Mail3,
		/// Mail5 with Mail current pops Mail5 and Mail3 and lands on Mail0. The popped states get
		/// no leavingState call. The result is reported as STATEACTION_POPPED with a content
		/// update, and tracking is replayed from the state reached.
		/// </summary>
		public static void smPopCurrentWidget(System.Object returnData)
		{
			lock (s_stateSync)
			{
				if (s_currentLock == NOT_LOCKED)
				{
					s_isSwitching = true;
					System.Object[] oldUsi = s_currentUsi;
					PanelController oldHandler = s_currentStateHandler;
					
					System.String widgetId = oldHandler.getWidgetId();
					while (((System.String) s_currentUsi[USI_WIDGETID]).Equals(widgetId) && ((Integer) s_currentUsi[USI_STATEID]).intValue() != 0 && s_stateStack.size() > 1)
					{
						smPopStateInternally();
					}
					updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, false);
					stateChanged0(oldHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], oldUsi, NO_RETURN_VALUE, returnData, STATEACTION_POPPED, STATEFLAG_CONTENT_UPDATE);
					
					smProcessFlags(STATEFLAG_CONTENT_UPDATE);
					s_isSwitching = false;
				}
			}
		}
		
		public static void smPopTopState()
		{
			smPopTopState(null, STATEFLAG_CONTENT_UPDATE);
		}
		
		public static void smPopTopState(System.Object returnData)
		{
			smPopTopState(returnData, STATEFLAG_CONTENT_UPDATE);
		}
		
		public static void smPopTopState(System.Object returnData, int flags)
		{
			smPopTopState(returnData, flags, NOT_LOCKED);
		}
		
		/// <summary>
		/// Removes the whole top-level element, including a nested stack with all its entries, and
		/// makes the element below current. Unlike smPopState, it calls no leavingState, sets the
		/// pointers itself instead of using smPopStateInternally, and leaves s_previousUsi
		/// unchanged. It needs at least two elements and returns without change otherwise.
		/// </summary>
		public static void smPopTopState(System.Object returnData, int flags, int lock_Renamed)
		{
			lock (s_stateSync)
			{
				if (s_currentLock == NOT_LOCKED || s_currentLock == lock_Renamed)
				{
					if (s_stateStack.size() < 2)
					{
						return ;
					}
					s_isSwitching = true;
					s_stateStack.pop();
					s_currentStackTop = s_stateStack.peek();
					if (s_currentStackTop is Stack)
					{
						s_currentState = (System.Object[]) (System.Object) ((Stack) s_currentStackTop).peek();
					}
					else
					{
						s_currentState = (System.Object[]) s_currentStackTop;
					}

					System.Object[] oldUsi = s_currentUsi;
					PanelController oldHandler = s_currentStateHandler;

					s_currentUsi = (System.Object[]) s_currentState[STATEOBJECT_USI];
					s_currentStateHandler = smGetStateHandler(s_currentUsi);
					updateDataTrackingInformation(s_currentState, s_currentStateHandler, s_currentUsi, false);
					stateChanged0(oldHandler, s_currentStateHandler, s_currentUsi, s_currentState[STATEOBJECT_DATA], oldUsi,
						NO_RETURN_VALUE, returnData, STATEACTION_POPPED, flags);
					smProcessFlags(flags);
					s_isSwitching = false;
				}
			}
		}
		
		/// <summary>
		/// Create a usi object.
		/// USI is an address for each place in the application.
		/// A USI object is composed of WidgetId, StateId, ModeId.
		/// </summary>
		/// <param name="widgetId">EXAMPLE: "#RALLALIN_CAROUSEL"  
		/// </param>
		/// <param name="stateId">EXAMPLE: "STATE_ALLWIDGETS_FLIP"
		/// </param>
		/// <param name="modeId">EXAMPLE: "MODE_SHORTCUTS_VISIBLE"
		/// </param>
		public static System.Object[] smCreateUSI(System.String widgetId, int stateId, int modeId)
		{
            // The state id and mode id are boxed as Integer because compareUsi and the id getters
            // cast those slots back to Integer.
            return new System.Object[] { widgetId, new Integer(stateId), new Integer(modeId) };
		}
		
		/// <summary>
		/// Changes the given array in place and returns the same array, so any state object holding
		/// this USI array sees the new mode as well.
		/// </summary>
		public static System.Object[] smSetModeId(System.Object[] usi, int modeId)
		{
			usi[USI_MODEID] = new Integer(modeId);
			return usi;
		}

		public static System.Object[] smGetUSI()
		{
			return s_currentUsi;
		}
		
		/// <summary>
		/// Returns the USI of the top-level element just below the top, or null when fewer than two
		/// elements exist. That element is read as a plain state object.
		/// </summary>
		public static System.Object[] smGetBackStateUSI()
		{
			lock (s_stateSync)
			{
				
				if (s_stateStack.size() < 2)
				{
					return null;
				}
				
				System.Object[] state = (System.Object[]) (System.Object) s_stateStack.elementAt(s_stateStack.size() - 2);
				return (System.Object[]) (System.Object) state[STATEOBJECT_USI];
			}
		}
		
		public static System.String smGetUSIPanelId(System.Object[] usi)
		{
			// A null USI gives null here, and -1 from the two id getters.
			if (usi == null)
			{
				return null;
			}
            return (String)usi[USI_WIDGETID];
		}
		
		public static int smGetUSIStateId(System.Object[] usi)
		{
			if (usi == null)
			{
				return - 1;
			}
            return ((Integer)usi[USI_STATEID]).intValue();
		}
		
		public static int smGetUSIModeId(System.Object[] usi)
		{
			if (usi == null)
			{
				return - 1;
			}
            return ((Integer)usi[USI_MODEID]).intValue();
		}
		
		public static System.Object smGetStateData()
		{
			// Reads the current state object, which for a transient state is not on the stack. It
			// does not take s_stateSync.
			if (s_currentState == null || s_currentState.Length < STATEOBJECT_LENGTH)
			{
				return null;
			}
			return s_currentState[STATEOBJECT_DATA];
		}
		
		/// <summary>
		/// Searches from the top down, going through nested stacks top down as well, and returns
		/// the data of the first state whose USI equals usi, so the most recent match wins. Returns
		/// null when nothing matches.
		/// </summary>
		public static System.Object smGetStateData(System.Object[] usi)
		{
			lock (s_stateSync)
			{
				
				if (s_stateStack != null)
				{
					System.Object[] state;
					int n = 0;
					for (int i = s_stateStack.size() - 1; i >= 0; i--)
					{
						// Stack contains either objects or stacks
						if (s_stateStack.elementAt(i) is Stack)
						{
							Stack itemStack = (Stack) (System.Object) s_stateStack.elementAt(i);
							for (int j = itemStack.size() - 1; j >= 0; j--)
							{
								state = (System.Object[]) (System.Object) itemStack.elementAt(j);
								System.Object[] comptoUsi = (System.Object[]) state[STATEOBJECT_USI];
								if (smUsiEqual(comptoUsi, usi))
								{
									return state[STATEOBJECT_DATA];
								}
								n++;
							}
						}
						else
						{
							state = (System.Object[]) (System.Object) s_stateStack.elementAt(i);
							System.Object[] comptoUsi = (System.Object[]) state[STATEOBJECT_USI];
							if (smUsiEqual(comptoUsi, usi))
							{
								return state[STATEOBJECT_DATA];
							}
							n++;
						}
					}
				}
				return null;
			}
		}
		
		/// <summary>
		/// Returns the bookmark that smPushStateInternally or smSetStateBookmark saved into the
		/// current state; it is null until one is saved.
		/// </summary>
		public static System.Object[] smGetStateBookmark()
		{
			if (s_currentState == null || s_currentState.Length < STATEOBJECT_LENGTH)
			{
				return null;
			}
			return (System.Object[]) s_currentState[STATEOBJECT_BOOKMARK];
		}
		
		public static void smSetStateData(System.Object newData)
		{
            // Writes into the current state object only, and does nothing when there is none. The
            // same holds for the bookmark setter.
            smUpdateTopStateDataInternally(newData);
        }
		
		public static void smSetStateBookmark(System.Object newData)
		{
            smUpdateTopStateBookmarkInternally(newData);
        }
		
		/// <summary>Initial state entered from script</summary>
		public static void smSetInitialState(System.String widgetId)
		{
			// Clears the stack and pushes the center state of widgetId as its only entry, without
			// a content update. The previous current state is not reset first, so its handler
			// still gets leavingState from smPushState. s_firstStateUSI is left unchanged because
			// the stack was empty during the push.
			lock (s_stateSync)
			{
				s_stateStack.removeAllElements();
				System.Object[] newFirstUSI = smCreateUSI(widgetId, PanelController.STATE_WIDGET_CENTER, 0);
				// State data is the content of the Feed widget, which is
				// loaded after I smPushState is called so it has to hold on the stack
				smPushState(newFirstUSI, PanelController.TRANSITION_UNDEFINED, null, STATEFLAG_NO_CONTENT_UPDATE);
			}
		}
		
		/// <summary>
		/// Prefers the entry below the top inside a nested stack on top, and otherwise uses the
		/// top-level element below the top. With A, [B, C] it returns B's USI; with A, B or A, [B]
		/// it returns A's. Returns null when neither exists. It reads s_currentStackTop, so it
		/// reflects the last stack change.
		/// </summary>
		public static System.Object[] smGetPreviousStackedUSI()
		{
			System.Object[] previousPreviousUsi = null;
			if (s_currentStackTop is Stack)
			{
				Stack stack = (Stack) s_currentStackTop;
				if (stack.size() > 1)
				{
					previousPreviousUsi = (System.Object[]) (System.Object) stack.elementAt(stack.size() - 2);
				}
			}
			
			if (previousPreviousUsi == null && s_stateStack.size() > 1)
			{
				previousPreviousUsi = (System.Object[]) (System.Object) s_stateStack.elementAt(s_stateStack.size() - 2);
			}
			
			if (previousPreviousUsi != null)
			{
				return (System.Object[]) previousPreviousUsi[STATEOBJECT_USI];
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// The slot order must match the STATEOBJECT_* indexes. The bookmark and tracking slots
		/// start null and are filled later by smPushStateInternally and
		/// setDataTrackingWidgetContext.
		/// </summary>
		protected internal static System.Object[] smCreateStateObject(System.Object[] usi, System.Object data, int flags)
		{
            return new System.Object[] {
                        usi,
                        data,
                        null,
                        new Integer(flags),  // flags
                        null            // tracking id      
                    };
		}
		
		/// <summary>
		/// Compares all three slots with Equals; neither argument may be null.
		/// </summary>
		public static bool smUsiEqual(System.Object[] usi1, System.Object[] usi2)
		{
			return usi1[USI_WIDGETID].Equals(usi2[USI_WIDGETID]) && usi1[USI_STATEID].Equals(usi2[USI_STATEID]) && usi1[USI_MODEID].Equals(usi2[USI_MODEID]);
		}
		
		/// <summary>
		/// Returns the live handler for the USI's widget id. A missing or cleared entry gets a new
		/// instance from WidgetManager, which is then registered. When creation fails, a general
		/// error dialog is shown and null is returned. The callers in this class hold s_stateSync.
		/// </summary>
		public static PanelController smGetStateHandler(Object[] usi)
		{
			String panelId = (String) usi[USI_WIDGETID];
			PanelController handler = null;

			RallaLinWeakReference refe = (RallaLinWeakReference) s_stateHandlerRegistry.get(panelId);
			if (refe != null)
			{
				handler = (PanelController) refe.get();
				if (handler != null)
				{
					return handler;
				}
			}
			
			handler = WidgetManager.getInstance().createWidgetInstance(panelId);
			if (handler != null)
			{
				s_stateHandlerRegistry.put(panelId, new RallaLinWeakReference(handler));
			}
			else
			{
				DialogBox.Show(null, Str.t[Str.GENERAL_ERROR], DialogBox.OK_CENTER);
			}
			return handler;
		}

		/// <summary>
		/// Moves the pointers to a new state without calling any handler. If no handler can be
		/// found for usi, it returns before changing anything, so the previous state stays current.
		/// </summary>
		private static void smPushStateInternally(Object[] usi, int transitionId, Object data, int flags)
		{
			PanelController p = smGetStateHandler(usi);
			if (p == null)
				return;

			// Saves the last built Layout's bookmark into the state being left, unless the new
			// state's flags ask not to. getStateContent0 gives the bookmark back when that state
			// is shown again during a switch.
			if (s_oldLayout != null && (flags & PanelController.STATEFLAG_NO_AUTOBOOKMARK) == 0 && s_currentState != null)
			{
				s_currentState[STATEOBJECT_BOOKMARK] = s_oldLayout.getBookmarkFromState();
			}
			
			if (s_stateStack.size() == 1)
			{
				s_firstStateUSI = usi;
			}
			
			Object[] state = smCreateStateObject(usi, data, flags);
			
			// A transient state becomes current but is not stored, so a later pop removes the
			// element under it. With STATEFLAG_ADD_TO_SUB_STACK, the state goes into the nested
			// stack on top, or the top state is taken off and replaced by a new nested stack
			// holding it and the new state. For example, A, B plus C with that flag gives A, [B,
			// C].
			if ((flags & STATEFLAG_TRANSIENT) == 0)
			{
				if ((flags & STATEFLAG_ADD_TO_SUB_STACK) > 0)
				{
					Object lastElementInStack = s_stateStack.peek();
					if (lastElementInStack is Stack)
					{
						((Stack) lastElementInStack).push(state);
					}
					else
					{
						s_stateStack.pop();
						Stack lifo = new Stack();
						lifo.push(lastElementInStack);
						lifo.push(state);
						s_stateStack.push(lifo);
					}
				}
				else
				{
					s_stateStack.push(state);
				}
			}
			
			s_previousUsi = s_currentUsi;

			s_currentUsi = usi;

			s_currentState = state;
			s_currentStateHandler = p;
			// Peeked after the push, so it names the nested stack when the new state went into
			// one.
			s_currentStackTop = s_stateStack.peek();
		}
		
		/// <summary>
		/// The state on top of the stack: the top of a sub-stack when one is on top, or null when
		/// the stack is empty.
		/// </summary>
		private static Object[] smStateOnTop()
		{
			Object top = s_stateStack.empty() ? null : s_stateStack.peek();
			return (top is Stack) ? (System.Object[]) (System.Object) ((Stack) top).peek() : (Object[]) top;
		}
		
		/// <summary>
		/// Removes the current state from the structure named by s_currentStackTop. From a nested
		/// stack it removes one entry and drops the nested stack once it is empty; otherwise it
		/// removes the top-level element. It does nothing when no stack top is recorded, and it
		/// calls no handler.
		/// </summary>
		private static void smPopStateInternally()
		{
			if (s_currentStackTop == null)
				return;
			
			if (s_currentStackTop is Stack)
			{
				Stack currentStateStack = (Stack) s_currentStackTop;
				currentStateStack.pop();
				if (currentStateStack.size() == 0)
				{
					s_stateStack.pop();
					// After an emptied sub-stack is removed, the new top is read; when it is a
					// sub-stack, its own top is used.
					s_currentState = smStateOnTop();
				}
				else
				{
					s_currentState = (System.Object[]) (System.Object) currentStateStack.peek();
				}
			}
			else
			{
				s_stateStack.pop();
				s_currentState = smStateOnTop();
			}
			
			
			s_previousUsi = s_currentUsi;
			
			// The new top state's USI, handler and stack top become current; once the stack is
			// empty, all three become null.
			if (s_stateStack.empty() == false)
			{
                s_currentUsi = (System.Object[])s_currentState[STATEOBJECT_USI];

				s_currentStackTop = s_stateStack.peek();
				// The registry holds weak references, so this lookup may create the handler again.
				s_currentStateHandler = smGetStateHandler(s_currentUsi);
			}
			else
			{
                s_currentUsi = null;

                s_currentStackTop = null;
				s_currentStateHandler = null;
			}
		}
		
		
		private static void smUpdateTopStateDataInternally(System.Object newData)
		{
			if (s_currentState == null || s_currentState.Length < STATEOBJECT_LENGTH)
				return ;
			s_currentState[STATEOBJECT_DATA] = newData;
		}
		
		private static void smUpdateTopStateBookmarkInternally(System.Object newData)
		{
			if (s_currentState == null || s_currentState.Length < STATEOBJECT_LENGTH)
				return ;
			s_currentState[STATEOBJECT_BOOKMARK] = newData;
		}
		
		/// <summary>
		/// Applies skin hints only when STATEFLAG_CONTENT_UPDATE is set. It points the status bar
		/// at the current handler, hides or restores the command bar and status bar, and then asks
		/// the app to update its content. A hidden bar stays hidden through transitions without a
		/// content update, and comes back on the next content update without its hide flag.
		/// </summary>
		private static void smProcessFlags(int flags)
		{
            if ((flags & PanelController.STATEFLAG_CONTENT_UPDATE) > 0)
			{
				// Update the status bar active panel
				if ((RallaLin.s_statusBar != null))
				{
					RallaLin.s_statusBar.setActivePanel(s_currentStateHandler);
				}

                if ((flags & STATEFLAG_HIDE_COMMANDBAR) == STATEFLAG_HIDE_COMMANDBAR)
                {
                    SkinManager.inst().setCommandBar(null);
                    PanelController.s_isCommandBarHidden = true;
                }
                else if (PanelController.s_isCommandBarHidden)
                {
                    SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
                    PanelController.s_isCommandBarHidden = false;
                }
                if ((flags & STATEFLAG_HIDE_STATUSBAR) == STATEFLAG_HIDE_STATUSBAR)
				{
                    SkinManager.inst().setStatus(null);
					PanelController.s_isStatusBarHidden = true;
				}
				else if (PanelController.s_isStatusBarHidden)
				{
                    SkinManager.inst().setStatus(RallaLin.getStatusBar());
					PanelController.s_isStatusBarHidden = false;
				}
				RallaLin.s_rallalin.updateContent();
			}
		}
		
		public virtual BrowserPanel getBrowserPanel()
		{
			return m_browserPanel;
		}
		
		/// <summary>
		/// Closing any earlier browser panel first keeps at most one per controller.
		/// </summary>
		public virtual void  initBrowser()
		{
			closeBrowser();
			m_browserPanel = new BrowserPanel(this);
		}
		
		public virtual void  closeBrowser()
		{
			if (m_browserPanel != null)
			{
				m_browserPanel.close();
				m_browserPanel = null;
			}
		}
		
		public virtual bool handleBrowserCall(BrowserPanel panel, System.String type, System.String[] params_Renamed)
		{
			return false;
		}
		
		public virtual void  doBrowserCall(BrowserPanel panel, System.String type, System.String[] params_Renamed)
		{
		}
		
		/// <summary> A call has been issued from the browser script; this is to handle the local RallaLin calls</summary>
		public virtual void browserCall(BrowserPanel panel, System.String type, System.String[] params_Renamed)
		{
			// For SIGNUP, up to six parameters are taken by position: login name, yYcData, first
			// name, last name, email and expiry time. Missing ones stay null, and extra ones are
			// ignored. Every call, SIGNUP included, is then passed on to doBrowserCall.
			if (type != null && type.Equals("SIGNUP") && params_Renamed != null)
			{
				System.String loginName = null;
				System.String yYcData = null;
				System.String firstName = null;
				System.String lastName = null;
				System.String email = null;
				System.String expiryTime = null;
				if (params_Renamed.Length >= 1)
				{
					loginName = params_Renamed[0];
					if (params_Renamed.Length >= 2)
					{
						yYcData = params_Renamed[1];
						if (params_Renamed.Length >= 3)
						{
							firstName = params_Renamed[2];
							if (params_Renamed.Length >= 4)
							{
								lastName = params_Renamed[3];
								if (params_Renamed.Length >= 5)
								{
									email = params_Renamed[4];
									if (params_Renamed.Length >= 6)
									{
										expiryTime = params_Renamed[5];
									}
								}
							}
						}
					}
				}
				YahooManager.getInstance(true).finishSignUp(loginName, yYcData, firstName, lastName, email, expiryTime);
			}
			doBrowserCall(panel, type, params_Renamed);
		}

        /// <summary>
        /// When an ad sits at idxAds and the bookmark is missing, points at the ad or holds -1,
        /// this moves the bookmark to the next selectable item after the ad and returns it. For
        /// example, idxAds 0 with no bookmark and item 2 as the next selectable gives {-1, 2,
        /// null}. Returns null for idxAds -1, for a bookmark pointing elsewhere, or when nothing
        /// selectable follows the ad.
        /// </summary>
        public virtual System.Object[] excludeAdsFromBookmark(int idxAds, Layout layout)
        {
            if (idxAds == -1)
                return null;

            System.Object[] bm = layout.getBookmark();

            if ((bm == null) || (bm != null && bm[1] is Integer && (((Integer)bm[1]).intValue() == idxAds || ((Integer)bm[1]).intValue() == -1)))
            {
                int nextSelectableItem = layout.getNextSelectableItem(idxAds + 1);
                if ((nextSelectableItem != -1))
                {
                    System.Object[] newbm = new System.Object[3];
                    newbm[0] = new Integer(-1);
                    newbm[1] = new Integer(nextSelectableItem);
                    layout.setBookmark(newbm);
                    return newbm;
                }
            }
            return null;
        }

        public virtual bool browserNotifyExternalComponent(BrowserPanel panel, Component cmp, bool trackWheelClick)
        {
            return false;
        }

        /// <summary>
        /// Returns if this panel is the active panel
        /// </summary>
        /// <returns></returns>
        public virtual bool isActivePanel()
        {
            // A reference comparison with the handler of the current state.
            return (this == PanelController.smGetActiveWidgetInstance());
        }

        /// <summary>
        /// Decodes a packed id. A set top byte selects a shared command, CID_BACK or CID_OKSELECT,
        /// and any other top byte gives null. Otherwise the OK, BACK and CANCEL labels return the
        /// app's shared commands, and any other label gets a new CommandEx whose type comes from
        /// the hint bits.
        /// </summary>
        public static Command id2cmd(int strId)
        {
            Command cmd = null;

            int idMask = strId & CID_MASK;
            if (idMask != 0)
            {
                switch (idMask)
                {
                    case CID_BACK:
                        cmd = RallaLin.s_cmdBack;
                        break;
                    case CID_OKSELECT:
                        cmd = RallaLin.s_cmdOKSelect;
                        break;
                }
            }
            else
            {
                int cmdMask = strId & CMASK;
                int labelMask = strId & CLABELMASK;
                // The label is looked up before the switch, so the low 16 bits must be a valid
                // Str.t index even when a shared command is returned.
                String label = Str.t[labelMask];
                switch (labelMask)
                {
                    case Str.OK:
                        cmd = RallaLin.s_cmdOK;
                        break;
                    case Str.BACK:
                        cmd = RallaLin.s_cmdBack;
                        break;
                    case Str.CANCEL:
                        cmd = RallaLin.s_cmdCancel;
                        break;
                    default:
                        int type = Command.ITEM;
                        // The type is taken from the hint bits as this switch maps them. Without
                        // hint bits, or with an unknown hint, the type is Command.ITEM, a menu
                        // command. For example, COK | label gives the centre soft key's command.
                        switch (cmdMask)
                        {
                            case COK: type = Command.CENTER_OK; break;
                            case CCANCEL: type = Command.BACK; break;
                            case CBACK: type = Command.CANCEL; break;
                            case CEXIT: type = Command.EXIT; break;
                        }
                        cmd = new CommandEx(label, type, 0);
                        break;
                }
            }
            return cmd;
        }

        /// <summary>
        /// Copies the label and type of the decoded command into a new CommandEx with the given
        /// priority. Because the result is a new instance, isCmd with Str.OK, Str.BACK or
        /// CID_OKSELECT does not match it, since those compare by reference; the other ids compare
        /// labels.
        /// </summary>
        public static Command id2cmdEx(int strId, int priority)
        {

            Command cmd = id2cmd(strId);
            CommandEx cmdEx = new CommandEx(cmd.getLabel(), cmd.getCommandType(), priority);
            return cmdEx;
        }

        /// <summary>
        /// The same copy, keeping the original priority and boxing actionId into m_UserData for the
        /// handler to read back.
        /// </summary>
        public static Command id2cmd(int strId, int actionId)
        {
            Command cmd = id2cmd(strId);
            CommandEx cmdEx = new CommandEx(cmd.getLabel(), cmd.getCommandType(), cmd.getPriority());
            cmdEx.m_UserData = new Integer(actionId);
            return cmdEx;
        }

        public static Command id2cmd(int strId, int actionId, int priority)
        {

            Command cmd = id2cmd(strId);
            CommandEx cmdEx = new CommandEx(cmd.getLabel(), cmd.getCommandType(), priority);
            cmdEx.m_UserData = new Integer(actionId);
            return cmdEx;
        }

        /// <summary>
        /// An empty input gives an empty array. Ids that decode to null leave a null entry at their
        /// position.
        /// </summary>
        public static Command[] id2cmd(int[] strIds)
        {
            if (strIds.Length == 0)
            {
                return new Command[0];
            }
            Command[] cmds = new Command[strIds.Length];
            for (int i = 0, sz = strIds.Length; i < sz; i++)
            {
                Command cmd = id2cmd(strIds[i]);
                if (cmd != null)
                {
                    cmds[i] = cmd;
                }
            }
            return cmds;
        }

        /// <summary>
        /// Prepends the command, so [a, b] with c gives [c, a, b]; a null array gives [c].
        /// </summary>
        public static Command[] addCmdToArr(Command[] cmds, Command cmd)
        {
            if (cmds == null)
            {
                return new Command[] { cmd };
            }
            Command[] newCmds = new Command[cmds.Length + 1];
            javaNet.lang.System.arraycopy(cmds, 0, newCmds, 1, cmds.Length);
            newCmds[0] = cmd;
            return newCmds;
        }

        /// <summary>
        /// Tests a command against a packed id, decoding it as id2cmd does. The OK and BACK labels
        /// and CID_OKSELECT match only the shared instances, while CANCEL and CID_BACK also accept
        /// a matching label. Any other label is compared by text with its Str.t entry, and the hint
        /// bits are ignored.
        /// </summary>
        public static bool isCmd(Command cmd, int id)
        {
            int idMask = id & CID_MASK;
            if (idMask != 0)
            {
                switch (idMask)
                {
                    case CID_BACK:
                        return cmd == RallaLin.s_cmdBack || cmd.getLabel().Equals(Str.t[Str.BACK]);
                    case CID_OKSELECT:
                        return cmd == RallaLin.s_cmdOKSelect;
                }
                return false;
            }
            else
            {
                int labelMask = id & CLABELMASK;
                switch (labelMask)
                {
                    case Str.OK:
                        return cmd == RallaLin.s_cmdOK;
                    case Str.BACK:
                        return cmd == RallaLin.s_cmdBack;
                    case Str.CANCEL:
                        return cmd == RallaLin.s_cmdCancel || cmd.getLabel().Equals(Str.t[Str.CANCEL]);
                }
                return cmd.getLabel().Equals(Str.t[id & CLABELMASK]);
            }
        }

        public virtual bool handleTrackWheelClick()
        {
            return false;
        }

        public static Layout createAnimLoadingScreen(int type, String[] data, bool withMapCopyright, ICommandListener commandListener, PanelController pc)
        {
            lock (typeof(PanelController))
            {
                Layout layout = new Layout();
                layout.setMargin(ResolutionSkinData.HorizontalMargin);

                layout.enableScrolling(false);

                SpacerControl spacer = new SpacerControl().setVisibility(false);
                spacer.setGrowY(-1, 2);
                layout.addChild(spacer);

                if (s_loadingScreen2 != null)
                {
                    Object attr = s_loadingScreen2.getAttribute();
                    if (attr != null && attr is ButtonControl)
                    {
                        SkinManager.inst().unregisterAnimation(ButtonControl.GRID_LOADING_ANIMATION, (ButtonControl)attr);
                    }
                }

                // TYPE_FLICKR_UPLOAD puts the updating-results label on the button; every other
                // type gets the generic loading label.
                String loadingString = type == TYPE_FLICKR_UPLOAD ? Str.t[Str.SEARCH_UPDATING_RESULTS] : Str.t[Str.LOADING];
                ButtonControl button = new ButtonControl(loadingString,
                                                ButtonControl.GRID_LOADING_ANIMATION,
                                                Fonts.CT_NORMAL,
                                                Fonts.getSkinColor(Fonts.CT_NORMAL));
                layout.addChild(button);

                spacer = new SpacerControl(3).setVisibility(false);
                layout.addChild(spacer);

                layout.addText(buildLoadingText(type, data));

                if (withMapCopyright)
                {
                    FTIControl copyright = new FTIControl(Str.t[Str.map_copyright].Trim(),
                                                    null,
                                                    -1,
                                                    -1,
                                                    0);
                    copyright.setHorizontalAlignment(3);
                    layout.addChild(copyright);
                }

                spacer = new SpacerControl(Fonts.getHeight(Fonts.CT_NORMAL)).setVisibility(false);
                layout.addChild(spacer);

                spacer = new SpacerControl();
                layout.addChild(spacer);

                spacer = new SpacerControl().setVisibility(false);
                spacer.setGrowY(-1, 2);
                layout.addChild(spacer);

                spacer = new SpacerControl().setVisibility(false);
                spacer.setGrowY(-1, 2);
                layout.addChild(spacer);

                if (commandListener != null)
                {
                    // CCANCEL | Str.CANCEL decodes to the shared cancel command, which
                    // commandAction detects with isCmd to stop the animation.
                    layout.setCommands(PanelController.id2cmd(new int[] { PanelController.CCANCEL | Str.CANCEL }));
                    layout.setCommandListener(commandListener);
                }

                RallaLin.setLoadingScreenRunning(true);
                // Keeping the button as the layout's attribute lets stopLoadingScreenAnim, and the
                // next createAnimLoadingScreen, find it and unregister its animation.
                layout.setAttribute(button);
                SkinManager.inst().registerAnimation(ButtonControl.GRID_LOADING_ANIMATION, button, 1000);
                if (pc != null)
                {
                    pc.currentLoadingScreen = layout;
                }

                s_loadingScreen2 = layout;
                return layout;
            }
        }

        /// <summary>
        /// Picks a template per type and, while data remains, fills it with Util.buildString after
        /// wrapping each non-null entry in Str.sm and Str.ms. Entries of the caller's array are
        /// replaced in place. Types that show data[0] as the whole text, and the default case,
        /// clear data so no filling happens. Weather with null data shows the location-detecting
        /// text. Any exception falls back to the plain loading text.
        /// </summary>
        protected internal static System.String buildLoadingText(int type, System.String[] data)
        {
            // External text is returned exactly as given, without wrapping.
            if (type == TYPE_EXTERNAL_TEXT && data != null && data.Length > 0)
            {
                return data[0];
            }

            System.String loadingMessage;
            bool truncate = false;
            int maxchars = 60;

            switch (type)
            {

                case TYPE_ARTICLE:
                    loadingMessage = Str.t[Str.ARTICLE_LOADING_TEXT];
                    truncate = true;
                    break;


                case TYPE_SEARCH_RESULT:
                    loadingMessage = Str.t[Str.SEARCH_LOADING_RESULTS];
                    break;


                case TYPE_SEARCH_TODAY:
                    loadingMessage = Str.t[Str.TODAY_CATEGORIES_LOADING];
                    break;


                case TYPE_SEARCH_CITYGUIDE:
                    loadingMessage = Str.t[Str.CITYGUIDE_CATEGORIES_LOADING];
                    break;


                case TYPE_FLICKR_STREAM:
                    loadingMessage = Str.t[Str.FLICKR_STREAM_LOADING_TEXT];
                    truncate = true;
                    break;


                case TYPE_FLICKR_COMMENT:
                    loadingMessage = Str.t[Str.COMMENTS_LOADING_TEXT];
                    break;


                case TYPE_FLICKR_FULL_SCREEN:
                    loadingMessage = Str.t[Str.IMAGE_LOADING_TEXT];
                    break;


                case TYPE_FLICKR_DEFAULT:
                case TYPE_FLICKR_UPLOAD:
                    if (data != null && data.Length > 0 && data[0] != null)
                    {
                        loadingMessage = data[0];
                    }
                    else
                    {
                        loadingMessage = Str.t[Str.WIDGET_LOADING_MESSAGE];
                    }
                    data = null;
                    break;


                case TYPE_MAIL:
                    loadingMessage = Str.t[Str.MAIL_LOADING_TEXT];
                    truncate = true;
                    maxchars = 30;
                    break;


                case TYPE_EMAIL_ATTACHMENT:
                    loadingMessage = Str.t[Str.EMAIL_ATTACHMENT_LOADING_TEXT];
                    break;


                case TYPE_EMAIL_FOLDER:
                    loadingMessage = Str.t[Str.EMAIL_FOLDER_LOADING_TEXT];
                    break;


                case TYPE_NEWS_FEED:
                    loadingMessage = Str.t[Str.NEWS_FEED_LOADING_TEXT];
                    break;


                case TYPE_NEWS_EDIT_SOURCES:
                    loadingMessage = Str.t[Str.NEWS_EDIT_LOADING_TEXT];
                    break;


                case TYPE_INLINE_BROWSER:
                case TYPE_LOCAL:
                case TYPE_SEARCH_GENERAL:
                    if (data != null && data.Length > 0 && data[0] != null)
                    {
                        loadingMessage = data[0];
                    }
                    else
                    {
                        loadingMessage = Str.t[Str.LOADING_TEXT];
                    }
                    data = null;
                    break;


                case TYPE_WEATHER:
                    if (data == null)
                    {
                        loadingMessage = Str.t[Str.DETECTING_LOCATION];
                    }
                    else
                    {
                        loadingMessage = Str.t[Str.WEATHER_LOADING_TEXT];
                    }
                    break;
                default:
                    loadingMessage = Str.t[Str.LOADING_TEXT];
                    data = null;
                    break;

            }

            try
            {
                if (data != null)
                {
                    StringBuffer sb;
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (data[i] != null)
                        {
                            sb = new StringBuffer(Str.sm);
                            // Truncation keeps maxchars - 3 characters plus Str.truncateSymbol. A
                            // 75-character article title becomes 57 characters and the symbol; for
                            // mail the limit is 30.
                            if (truncate && data[i].Length > maxchars)
                            {
                                if (type != TYPE_MAIL || (type == TYPE_MAIL && i == 0))  // only truncate first data element if type = TYPE_MAIL
                                    data[i] = data[i].Substring(0, maxchars - 3) + Str.truncateSymbol;
                            }
                            sb.append(data[i]);
                            sb.append(Str.ms);
                            data[i] = sb.toString();
                        }
                    }
                    loadingMessage = Util.buildString(loadingMessage, data);
                }
            }
            catch (Exception ex)
            {
                loadingMessage = Str.t[Str.LOADING_TEXT];
            }
            return loadingMessage;
        }

        /// <summary>
        /// Handles the four in-page commands on the current Layout, then CommandEx items flagged to
        /// act as component actions, and then Cancel, which stops this controller's loading
        /// animation.
        /// </summary>
        public virtual void commandAction(Command cmd, Displayable disp)
        {
            if (cmd is CommandEx)
            {
                if (CMD_GO_TO_TOP_OF_PAGE.Equals(cmd.getLabel()))
                {
                    Component cmp = RallaLin.s_navContent.getContent();
                    if (cmp is Layout)
                    {
                        Layout l = (Layout)cmp;
                        // Top selects the first selectable item from index 0. Next and previous
                        // search from one past or one before the current selection, and do nothing
                        // when the search returns -1.
                        l.selectItem(l.getNextSelectableItem(0));
                    }
                    return;
                }
                if (CMD_GO_TO_END_OF_PAGE.Equals(cmd.getLabel()))
                {
                    Component cmp = RallaLin.s_navContent.getContent();
                    if (cmp is Layout)
                    {
                        Layout l = (Layout)cmp;
                        l.selectLastItem();
                    }
                    return;
                }
                if (CMD_GO_TO_NEXT_IN_PAGE.Equals(cmd.getLabel()))
                {
                    Component cmp = RallaLin.s_navContent.getContent();
                    if (cmp is Layout)
                    {
                        Layout l = (Layout)cmp;
                        var selectedIndex = l.getSelectedIndex() + 1;
                        var nextSelectableItem = l.getNextSelectableItem(selectedIndex);
                        if (nextSelectableItem > -1)
                            l.selectItem(nextSelectableItem);
                    }
                    return;
                }
                if (CMD_GO_TO_PREVIOUS_IN_PAGE.Equals(cmd.getLabel()))
                {
                    Component cmp = RallaLin.s_navContent.getContent();
                    if (cmp is Layout)
                    {
                        Layout l = (Layout)cmp;
                        var selectedIndex = l.getSelectedIndex() - 1;
                        var nextSelectableItem = l.getPrevSelectableItem(selectedIndex);
                        if ((nextSelectableItem > -1))
                            l.selectItem(nextSelectableItem);
                    }
                    return;
                }
                    

            }
            // Such commands carry their target Component in m_UserData and are routed to
            // componentAction as if that item had been selected.
            if ((cmd is CommandEx) && ((CommandEx)cmd).m_handleAsComponentAction && RallaLin.s_navContent.getContent() is Layout)
            {
                componentAction((Layout)RallaLin.s_navContent.getContent(), (Component)((CommandEx)cmd).m_UserData);
                return;
            }
            if (isCmd(cmd, Str.CANCEL))
            {
                if (currentLoadingScreen != null)
                    stopLoadingScreenAnim(currentLoadingScreen, this);
            }
        }

        /// <summary>
        /// The TextBox reports its Done, Cancel and Back commands to this controller's
        /// commandAction.
        /// </summary>
        public virtual TextBox createScreenTextBox(System.String header, System.String content, int size, int constraints)
        {
            TextBox tb = new TextBox(header, content, size, constraints);
            tb.setCommandListener(this);
            tb.addCommand(PanelController.id2cmd(Str.CMD_DONE)); // the panels take the text on "Done"
            tb.addCommand(PanelController.id2cmd(Str.CANCEL));
            tb.addCommand(PanelController.id2cmd(CID_BACK));
            return tb;
        }

        public virtual void switchResolution()
        {
        }

        /// <summary>
        /// Acts only when loadingScreen is the one currently tracked. It unregisters the screen's
        /// button animation, clears the running flag, and forgets the screen in the static field
        /// and in pc. An older screen, whose animation createAnimLoadingScreen already
        /// unregistered, is left alone.
        /// </summary>
        public static void stopLoadingScreenAnim(Layout loadingScreen, PanelController pc)
        {
            if (loadingScreen != null)
            {
                Object attr = loadingScreen.getAttribute();
                if (attr != null && attr is ButtonControl)
                {
                    if (s_loadingScreen2 == loadingScreen)
                    {
                        SkinManager.inst().unregisterAnimation(ButtonControl.GRID_LOADING_ANIMATION, (ButtonControl)attr);
                        RallaLin.setLoadingScreenRunning(false);

                        s_loadingScreen2 = null;
                        if (pc != null)
                        {
                            pc.currentLoadingScreen = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True from createAnimLoadingScreen until the matching stopLoadingScreenAnim.
        /// </summary>
        public static bool loadingScreenRunning()
        {
            return (s_loadingScreen2 != null);
        }

        public virtual void executeTimer(Object[] userdata)
        {

        }

        /// <summary>
        /// Stores the widget and context in the current state object as well as reporting them.
        /// Returning to this state through reset, pop-top or pop-current-widget then reports them
        /// again.
        /// </summary>
        public static void newDataTrackingWidget(System.String widgetId, System.String[] context)
        {
            if (s_currentState != null)
            {
                setDataTrackingWidgetContext(s_currentState, widgetId, context);
            }
            DataTracking.newWidget(widgetId, context);
        }

        /// <summary>
        /// Stores the widget id alone when there is no context, and otherwise an {id, context}
        /// pair; updateDataTrackingInformation reads both shapes.
        /// </summary>
        private static void setDataTrackingWidgetContext(System.Object[] stateObject, System.String widgetId, System.String[] context)
        {
            if (context != null && context.Length > 0)
            {
                stateObject[STATEOBJECT_DATATRACKING] = new System.Object[] { widgetId, context };
            }
            else
            {
                stateObject[STATEOBJECT_DATATRACKING] = widgetId;
            }
        }

        /// <summary>
        /// Going forward (push, pop, replace, free-all), the handler supplies the widget id and
        /// context, and whatever DataTracking then holds as current is stored in the state object.
        /// Going back (reset, pop-top, pop-current-widget), the pair stored in the state object is
        /// replayed. In both cases a non-null tracking property from the handler is reported as a
        /// page.
        /// </summary>
        private static void updateDataTrackingInformation(System.Object[] stateObject, PanelController handler, System.Object[] usi, bool forward)
        {
            System.String widgetId = null;
            System.String[] context = null;
            if (forward)
            {
                widgetId = handler.getDataTrackingWidgetId();
                if (widgetId != null)
                {
                    context = handler.getDataTrackingWidgetContext();
                    DataTracking.newWidget(widgetId, context);
                }
            }
            else
            {
                System.Object dtObj = stateObject[STATEOBJECT_DATATRACKING];
                if (dtObj != null)
                {
                    if (dtObj is System.String)
                    {
                        widgetId = (System.String)dtObj;
                    }
                    else
                    {
                        System.Object[] a = (System.Object[])dtObj;
                        widgetId = (System.String)a[0];
                        context = (System.String[])a[1];
                    }
                }
                if (widgetId != null)
                {
                    DataTracking.newWidget(widgetId, context);
                }
            }
            if (forward)
            {
                setDataTrackingWidgetContext(stateObject, DataTracking.getCurrWidget(),
											DataTracking.getCurrWidgetContext());
			}
			System.String page = handler.getDataTrackingProperty();
			if (page != null)
			{
				// The number sent with the page is the USI slot at index STATEOBJECT_DATA, which
				// is 1, the same slot as USI_STATEID.
				int modeId = ((Integer) usi[STATEOBJECT_DATA]).intValue();
				DataTracking.newPage(page, modeId, handler.getDataTrackingContext());
				page = null;
			}
        }
		/// <summary>
		/// Gives the leaving callback to the old handler only when the handler changed. It then
		/// records the new and previous state ids on the incoming handler and calls its
		/// enteringState with visible true; a null previousUsi gives a previous state of 0.
		/// </summary>
		private static void stateChanged0(PanelController oldHandler, PanelController handler, System.Object[] currentUsi, System.Object data, System.Object[] previousUsi, int returnValue, System.Object returnData, int stateAction, int flags)
		{
			if (oldHandler != null && (! System.Object.ReferenceEquals(oldHandler, handler)))
			{
				stateChangedLeave(oldHandler, handler, currentUsi, data, previousUsi, returnValue, returnData, stateAction, flags);
			}
			handler.m_currentState = ((Integer) currentUsi[USI_STATEID]).intValue();
			handler.m_previousState = (previousUsi == null?0:((Integer) previousUsi[USI_STATEID]).intValue());
			handler.enteringState(currentUsi, data, previousUsi, returnValue, returnData, stateAction, flags, true);
		}
		
		/// <summary>
		/// Tells a handler that loses the top that it is leaving. Its browser panel is closed, and
		/// enteringState is called with a STATE_LEAVING USI and visible false while m_currentState
		/// reads STATE_LEAVING. The saved state id is restored afterwards. The leaving USI takes
		/// its widget id from currentUsi, the state being entered.
		/// </summary>
		private static void  stateChangedLeave(PanelController oldHandler, PanelController handler, System.Object[] currentUsi, System.Object data, System.Object[] previousUsi, int returnValue, System.Object returnData, int stateAction, int flags)
		{
			System.Object[] leavingUsi = smCreateUSI(smGetUSIPanelId(currentUsi), STATE_LEAVING, 0);
			int oldHandlerCurrentState = oldHandler.m_currentState;
			oldHandler.closeBrowser();
			oldHandler.m_currentState = STATE_LEAVING;
			oldHandler.enteringState(leavingUsi, null, previousUsi, returnValue, returnData, stateAction, flags, false);
			oldHandler.m_currentState = oldHandlerCurrentState;
		}
		
		// === methode test
		public static object _getCurrentStackTop()
		{
			return s_currentStackTop;
		}
		
		public static System.Object[] _getCurrentState()
		{
			return s_currentState;
		}
		
		public static Hashtable _getStateHandlerRegistry()
		{
			return s_stateHandlerRegistry;
		}
		
		/// <summary>
		/// Replaces only the stack; the current USI, state, handler and stack top keep their old
		/// values.
		/// </summary>
		public static void  _resetStack()
		{
			s_stateStack = new Stack();
		}
		
		public static void _printStack(System.String operation)
		{
		}

		public static void actionOpenAddressBook()
		{
			// Only a signed-in user gets the address book pushed; otherwise nothing happens.
			if (RallaLin.loggedIn())
			{
                smPushState(smCreateUSI(WidgetManager.WID_ADDRESSBOOK,STATE_WIDGET_CENTER,0), TRANSITION_UNDEFINED, null);
			}
		}

		public static Layout createPopup(PanelController listener)
		{
			Layout popupLayout = new Layout();
			popupLayout.enableScrolling(false);
			popupLayout.setStyle(Layout.STYLE_POPUP);
			// The same controller receives both the commands and the layout events of the popup.
			popupLayout.setCommandListener(listener);
			popupLayout.setLayoutListener(listener);
			return popupLayout;
		}
		
		public static object[] smGetFirstStateUSI()
		{
			return s_firstStateUSI;
		}
	    
		public static int smGetCurrentFlags()
		{
			// Returns -1 when there is no current state.
			if (s_currentState != null){
				return ((Integer)s_currentState[STATEOBJECT_FLAGS]).intValue();
			}
			return -1;

		}

		public static void smSetCurrentFlags(int flags)
		{
			if (s_currentState != null)
			{
				s_currentState[STATEOBJECT_FLAGS] = new Integer(flags);
			}
		}
	    
		public virtual void  updatePersistedStateAfterImageLoad()
		{
		}

		public static PanelController smGetActiveWidgetInstance()
		{
			return s_currentStateHandler;
		}
		
		/// <summary>
		/// Pushes lock_Renamed and makes it current unless it already is the current lock. For
		/// example, smLock(1) then smLock(5) leaves [1, 5] with 5 current. A second smLock(5)
		/// changes nothing, but smLock(1) at that point would push 1 again.
		/// </summary>
		public static void smLock(int lock_Renamed)
		{
			lock (s_stateSync)
			{
				if (s_currentLock != lock_Renamed)
				{
					s_lockStack.push(new Integer(lock_Renamed));
					s_currentLock = lock_Renamed;
				}
			}
		}
		
		public static bool smIsLocked()
		{
			// Reads the lock stack without taking s_stateSync.
			return ! s_lockStack.empty();
		}
		
		public static void smUnlockAll()
		{
			lock (s_stateSync)
			{
				// Drops every lock at once, whoever took it.
				s_lockStack.removeAllElements();
				s_currentLock = NOT_LOCKED;
			}
		}
		
		/// <summary>
		/// Only the current lock can be released; it is popped and the lock below becomes current.
		/// With [1, 5], smUnlock(1) changes nothing and returns 5, while smUnlock(5) returns 1.
		/// Returns whatever lock is current afterwards.
		/// </summary>
		public static int smUnlock(int lock_Renamed)
		{
			lock (s_stateSync)
			{
				if (s_currentLock == lock_Renamed && ! s_lockStack.empty())
				{
					s_lockStack.pop();
					if (! s_lockStack.empty())
					{
                        Object peek = s_lockStack.peek();
                        if (peek != null)
                        {
                            s_currentLock = ((Integer)peek).intValue();
                        }
					}
					else
					{
						s_currentLock = NOT_LOCKED;
					}
				}
			}
			return s_currentLock;
		}

		public static bool smIsSwiching()
		{
			// Reads the volatile switching flag without taking s_stateSync.
			return s_isSwitching;
		}
		
		public virtual void show()
		{
		}
		
		public virtual void hide()
		{
		}

		public static String smGetActiveWidgetId()
		{
			return (s_currentStateHandler != null ? s_currentStateHandler.getWidgetId() : null);
		}
		
		public static WidgetDescriptor smGetActiveWidgetDescriptor()
		{
			// Returns null when no state is current.
			String panelId = smGetActiveWidgetId();
			if (panelId != null)
			{
				return WidgetManager.getInstance().getWidgetDescriptor(panelId);
			}
			return null;
		}

        /// <summary>
        /// Returns the depth of the first state from the top whose USI equals usi, skipping matches
        /// shallower than discardDepth, or -1. Depth counts every state, including those in nested
        /// stacks, from 0 at the top. With A, B, [C, D], D is 0, C is 1, B is 2 and A is 3, so
        /// asking for D's USI with discardDepth 1 returns -1 unless D's USI appears deeper too.
        /// </summary>
        public static int smStackContains(System.Object[] usi, int discardDepth)
        {
            lock (s_stateSync)
            {
                if (s_stateStack != null)
                {
                    System.Object[] state;
                    int n = 0;
                    for (int i = s_stateStack.size() - 1; i >= 0; i--)
                    {
                        // Stack contains either objects or stacks
                        if (s_stateStack.elementAt(i) is Stack)
                        {
                            Stack itemStack = (Stack)(System.Object)s_stateStack.elementAt(i);
                            for (int j = itemStack.size() - 1; j >= 0; j--)
                            {
                                state = (System.Object[])(System.Object)itemStack.elementAt(j);
                                System.Object[] comptoUsi = (System.Object[])state[STATEOBJECT_USI];
                                if (smUsiEqual(comptoUsi, usi) && n >= discardDepth)
                                {
                                    return n;
                                }
                                n++;
                            }
                        }
                        else
                        {
                            state = (System.Object[])(System.Object)s_stateStack.elementAt(i);
                            System.Object[] comptoUsi = (System.Object[])state[STATEOBJECT_USI];
                            if (smUsiEqual(comptoUsi, usi) && n >= discardDepth)
                            {
                                return n;
                            }
                            n++;
                        }
                    }
                }
            }
            return - 1;
        }

        public virtual bool handleGlobalCommand(CommandEx cmd)
        {
            return false;
        }

        /// <summary>
        /// Collects the registered handlers whose weak references still resolve and skips cleared
        /// entries. The registry is read without s_stateSync.
        /// </summary>
        public static PanelController[] smGetAllWidgetInstances()
        {
            Enumeration e = s_stateHandlerRegistry.elements();
            Vector v = new Vector();
            while (e.hasMoreElements())
            {
                RallaLinWeakReference refe = (RallaLinWeakReference)e.nextElement();
                PanelController p = null;
                p = (PanelController)refe.get();
                if (p != null)
                {
                    v.addElement(p);
                }
            }
            PanelController[] ret = new PanelController[v.size()];
            v.CopyTo(ret);
            return ret;
        }
    }
}
