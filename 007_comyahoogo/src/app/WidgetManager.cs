/*
 * Keeps the app's widget list and the carousel's ordered registry of WidgetDescriptor objects, and
 * stores per-widget state, bubble data and entry points under storage keys built from widget IDs.
 * Server widget arrays pass through addWidgetToList into nine-slot internal arrays held in
 * s_subscribedWidgets. registerWidgets turns those arrays into descriptors through
 * createWidgetDescriptorFromWidgetData and inserts them into m_widgetRegistry, sorted by carousel
 * position. iniNotifyManagers and ticketReturned form a chain that notifies one manager at a time
 * of a status change, saving progress in storage so a later call resumes at the next manager.
 * s_subscribedWidgets is static and is mostly read and replaced under MUTEX.
 */
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
namespace com.yahoo.go.app
{
	/// <summary>
	/// Singleton: createInstance must run before getInstance returns anything but null. It also
	/// acts as an ITicketListener so it receives the tickets of the initialization chain and of the
	/// widget-list sync.
	/// </summary>
	public class WidgetManager : ITicketListener
	{
		/// <summary>
		/// The registry starts with room for 10 descriptors and grows by 2. The CarouselPanel
		/// singleton is fetched here, during construction, before any widget is registered.
		/// </summary>
		private WidgetManager() : base()
		{
			this.m_widgetRegistry = new Vector(10, 2);
			CarouselPanel.getInstance();
		}
		
		/// <summary>
		/// Only the nine built-in IDs checked here count as stock. Messenger, address book and
		/// gallery IDs return false, and so does any third-party widget ID. A null widgetId throws
		/// instead of returning false.
		/// </summary>
		public virtual bool isStockWidget(System.String widgetId)
		{
			if (widgetId.Equals(WID_SEARCH) || widgetId.Equals(WID_MAIL) || widgetId.Equals(WID_FLICKR) || widgetId.Equals(WID_WEATHER) || widgetId.Equals(WID_LOCAL) || widgetId.Equals(WID_ENTERTAINMENT) || widgetId.Equals(WID_FINANCE) || widgetId.Equals(WID_NEWS) || widgetId.Equals(WID_SPORTS))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Bit values 1, 2, 4, 8 and 16, so several can be combined in one int. EPF_NOTIFICATION is
		/// also used as the ticket type and job ID of the widget-list sync in
		/// checkSyncStatusForWidgets.
		/// </summary>
		public const int EPF_ANONYMOUS_ONLY = 1;
		
		public const int EPF_DEFAULT = 2;
		
		public const int EPF_EXIT = 4;
		
		public const int EPF_MENU_DEFAULT = 8;
		
		public const int EPF_NOTIFICATION = 16;
		
		/// <summary>
		/// Replaces the entry points of the first registered descriptor whose ID matches. When no
		/// descriptor matches, nothing happens: the entry points are neither stored nor applied
		/// later. registerWidget calls this with makePersistent false, so entry points read from
		/// storage are not written back.
		/// </summary>
		public virtual void overwriteEntryPoints(System.String widgetId, System.Object[] entryPoints, bool makePersistent, bool updateNavBar)
		{
			if (this.m_widgetRegistry != null)
			{
				{
					WidgetDescriptor wd;
					for (int i = 0; i < this.m_widgetRegistry.size(); i++)
					{
						wd = (WidgetDescriptor) this.m_widgetRegistry.elementAt(i);
						if (wd != null && wd.widgetID.Equals(widgetId))
						{
							wd.setEntryPoints(entryPoints);
							if (makePersistent)
							{
								// The key is STORAGE_ID_ENTRYPOINTS followed by the widget ID, for
								// example "wm_eps_rallalin-mail". getStoredEntryPoints and
								// cleanRMSOnReplaceOfWidgetList use the same key.
								StorageManager.storeDataObject_NE(STORAGE_ID_ENTRYPOINTS + widgetId, entryPoints);
							}
							// Flags the navigation bar's widget commands as changed, so the new
							// entry points show up there.
							NavigationBar3.setWidgetCommandsChanged();
							this.m_widgetRegistry.setElementAt(wd, i);
							break;
						}
					}
				}
			}
		}
		
		public const System.String STORAGE_ID_ENTRYPOINTS = "wm_eps_";
		
		/// <summary>
		/// Returns whatever was stored by overwriteEntryPoints with makePersistent set, or null if
		/// nothing was stored or widgetId is null.
		/// </summary>
		public virtual System.Object[] getStoredEntryPoints(System.String widgetId)
		{
			if (widgetId != null)
			{
				return (System.Object[]) StorageManager.getDataObject_NE(STORAGE_ID_ENTRYPOINTS + widgetId);
			}
			return null;
		}
		
		/// <summary>
		/// Used only as a fallback by createWidgetDescriptorFromWidgetData, when neither storage
		/// nor the widget data supplies entry points. Each entry point is a four-slot array: title,
		/// Integer priority (0 or 10), target state USI and optional attributes. Any ID not handled
		/// here returns null.
		/// </summary>
		private static System.Object[] getDefaultEntryPoints(System.String uniqueWidgetID)
		{
			if (Util.isEqual(WID_NEWS, uniqueWidgetID) || Util.isEqual(WID_SPORTS, uniqueWidgetID) || Util.isEqual(WID_FINANCE, uniqueWidgetID) || Util.isEqual(WID_ENTERTAINMENT, uniqueWidgetID))
			{
				// The four news-type widgets get their entry points from NewsManager2 rather than
				// from a table here.
				return NewsManager2.createEntryPoints(uniqueWidgetID, null, null);
			}
			else if (Util.isEqual(WID_SEARCH, uniqueWidgetID))
			{
				System.Object[] eps = new System.Object[3];
				eps[0] = new System.Object[]{Str.t[1216], new Integer(0), PanelController.smCreateUSI(WID_SEARCH, 0, 0), null};
				eps[1] = new System.Object[]{Str.t[22], new Integer(10), PanelController.smCreateUSI(WID_SEARCH, 0, 0), null};
				// This entry point opens a state of the "rallalin-yahoo" panel, not of the search
				// widget itself.
				eps[2] = new System.Object[]{Str.t[813], new Integer(0), PanelController.smCreateUSI("rallalin-yahoo", 142, 0), null};
				return eps;
			}
			else if (Util.isEqual(WID_MAIL, uniqueWidgetID))
			{
				System.Object[] eps = new System.Object[3];
				eps[0] = new System.Object[]{Str.t[593], new Integer(0), PanelController.smCreateUSI(WID_MAIL, 0, 0), null};
				eps[1] = new System.Object[]{Str.t[22], new Integer(10), PanelController.smCreateUSI(WID_MAIL, 0, 0), null};
				// The fourth slot gives the target state its start data, here the composer's
				// default data from MailPanel.
				eps[2] = new System.Object[]{Str.t[107], new Integer(0), PanelController.smCreateUSI(WID_MAIL, 4, 0), MailPanel.createComposerDefaultData()};
				return eps;
			}
			else if (Util.isEqual(WID_FLICKR, uniqueWidgetID))
			{
				System.Object[] eps = new System.Object[3];
				eps[0] = new System.Object[]{Str.t[998], new Integer(0), PanelController.smCreateUSI(WID_FLICKR, 0, 0), null};
				eps[1] = new System.Object[]{Str.t[22], new Integer(10), PanelController.smCreateUSI(WID_FLICKR, 0, 0), null};
				// Targets the YMDL_BASE_ID state of the widget.
				eps[2] = new System.Object[]{Str.t[1160], new Integer(0), PanelController.smCreateUSI(WID_FLICKR, YMDL_BASE_ID, 0), null};
				return eps;
			}
			else if (Util.isEqual(WID_WEATHER, uniqueWidgetID))
			{
				System.Object[] eps = new System.Object[1];
				eps[0] = new System.Object[]{Str.t[22], new Integer(10), PanelController.smCreateUSI(WID_WEATHER, 0, 0), null};
				return eps;
			}
			else if (Util.isEqual(WID_LOCAL, uniqueWidgetID))
			{
				Vector vecAttribs = new Vector(1, 1);
				// Attribute pairs are name/value string arrays collected in a Vector. The Vector
				// is placed in slot 0 of a four-slot attribute array that the last entry point
				// carries.
				vecAttribs.addElement(new System.String[]{"x_reference", "local;find_nearby"});
				
				System.Object[] attribs = new System.Object[4];
				attribs[0] = vecAttribs;
				System.Object[] eps = new System.Object[4];
				eps[0] = new System.Object[]{Str.t[633], new Integer(0), PanelController.smCreateUSI(WID_LOCAL, 3, 0), null};
				eps[1] = new System.Object[]{Str.t[22], new Integer(10), PanelController.smCreateUSI(WID_LOCAL, 0, 0), null};
				eps[2] = new System.Object[]{Str.t[774], new Integer(0), PanelController.smCreateUSI(WID_LOCAL, 1, 0), null};
				// This entry point belongs to the local widget's list but opens a state of the
				// search widget.
				eps[3] = new System.Object[]{Str.t[1289], new Integer(0), PanelController.smCreateUSI(WID_SEARCH, 4, 0), attribs};
				return eps;
			}
			return null;
		}
		
		
		/// <summary>
		/// Returns the descriptors in registry order, sorted by carousel position, including ones
		/// that are hidden or have no icon. For an empty registry it returns an empty array, not
		/// null.
		/// </summary>
		public virtual WidgetDescriptor[] getAllWidgetDescriptors()
		{
			if (this.m_widgetRegistry == null)
			{
				return null;
			}
			WidgetDescriptor[] wds = new WidgetDescriptor[this.m_widgetRegistry.size()];
			this.m_widgetRegistry.CopyTo(wds);
			return wds;
		}
		
		
		/// <summary>
		/// Returns the descriptors the carousel shows: visible per isWidgetVisible and with a
		/// carousel icon URL. The "rallalin-yahoo" descriptor has no icon, so it is never in this
		/// list, even though isWidgetVisible returns true for it.
		/// </summary>
		public virtual WidgetDescriptor[] getAllVisibleWidgetDescriptors()
		{
			if (this.m_widgetRegistry == null)
			{
				return null;
			}
			Vector vec = new Vector();
			int i;
			WidgetDescriptor wd;
			for (i = 0; i < this.m_widgetRegistry.size(); i++)
			{
				wd = (WidgetDescriptor) this.m_widgetRegistry.elementAt(i);
				if (this.isWidgetVisible(wd.widgetID) && wd.carouselIcons != null)
				{
					vec.addElement(wd);
				}
			}
			WidgetDescriptor[] wds = new WidgetDescriptor[vec.size()];
			vec.CopyTo(wds);
			return wds;
		}
		
		public virtual PanelController createWidgetInstance(System.String widgetId)
		{
			// Widgets handled by WidgetEngine, the gallery and installed third-party widgets, take
			// priority over every built-in case below.
			PanelController engineWidget = WidgetEngine.getWidgetInstance(widgetId);
			if (engineWidget != null)
			{
				return engineWidget;
			}
			// Apart from the three IDs named here, an unsubscribed widget gets no panel.
			// Messenger, for example, returns null until it is subscribed.
			if (!("rallalin-yahoo".Equals(widgetId)) && !("rallalin-carousel".Equals(widgetId)) && !WID_ADDRESSBOOK.Equals(widgetId) && !this.isWidgetSubscribed(widgetId))
			{
				return null;
			}
			if (("rallalin-yahoo".Equals(widgetId)))
			{
				return new YahooPanel();
			}
			else if ((WID_SEARCH.Equals(widgetId)))
			{
				return new SearchPanel2(WID_SEARCH);
			}
			else if (("rallalin-carousel".Equals(widgetId)))
			{
				// Mail, messenger and carousel come from their getInstance methods. Most other
				// branches construct a new panel on every call.
				return CarouselPanel.getInstance();
			}
			else if ((WID_MAIL.Equals(widgetId)))
			{
				return MailPanel.getInstance();
			}
			else if ((WID_MESSENGER.Equals(widgetId)))
			{
				return MessengerPanel.getInstance();
			}
			else if ((WID_ADDRESSBOOK.Equals(widgetId)))
			{
				return new AddressBookPanel();
			}
			else if ((WID_FLICKR.Equals(widgetId)))
			{
				return new FlickrPanel();
			}
			else if ((WID_WEATHER.Equals(widgetId)))
			{
				return new WeatherPanel();
			}
			else if ((WID_LOCAL.Equals(widgetId)))
			{
				return new LocalPanel2();
			}
			else if (Util.isEqual(widgetId, WID_ENTERTAINMENT) || Util.isEqual(widgetId, WID_FINANCE) || Util.isEqual(widgetId, WID_NEWS) || Util.isEqual(widgetId, WID_SPORTS))
			{
				return NewsManager2.createPanelInstance(widgetId);
			}
			// Any other ID goes to createYMDLWidget, which backs subscribed widget-type entries
			// with a SearchPanel2.
			return this.createYMDLWidget(widgetId);
		}
		
		/// <summary>
		/// The gallery gets a SearchPanel2 without a subscription check. Any other ID gets one only
		/// while it is a key of s_subscribedWidgets. Otherwise the result is null.
		/// </summary>
		private PanelController createYMDLWidget(System.String widgetID)
		{
			if (Util.isEqual(widgetID, WID_GALLERY))
			{
				return new SearchPanel2(WID_GALLERY);
			}
			lock (WidgetManager.MUTEX)
			{
				if (s_subscribedWidgets != null && s_subscribedWidgets.containsKey(widgetID))
				{
					return new SearchPanel2(widgetID);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Widget IDs, used as keys in s_subscribedWidgets, in storage keys and in state USIs. Only
		/// WID_GALLERY lacks the "rallalin-" prefix.
		/// </summary>
		internal const System.String WID_ADDRESSBOOK = "rallalin-oneconnect";
		public const System.String WID_ENTERTAINMENT = "rallalin-entertainment";
		public const System.String WID_FINANCE = "rallalin-finance";
		internal const System.String WID_FLICKR = "rallalin-flickr";
		internal const System.String WID_LOCAL = "rallalin-local";
		internal const System.String WID_MAIL = "rallalin-mail";
		internal const System.String WID_MESSENGER = "rallalin-messenger";
		public const System.String WID_NEWS = "rallalin-news";
		internal const System.String WID_SEARCH = "rallalin-frontpage";
		public const System.String WID_SPORTS = "rallalin-sports";
		internal const System.String WID_WEATHER = "rallalin-weather";
		internal const System.String WID_GALLERY = "gallery";
		
		/// <summary>
		/// Fixed carousel positions of the built-in widgets. registerWidget orders the registry by
		/// these values, so the gallery (0) comes first, then search (1), mail (2), and so on up to
		/// address book (21).
		/// </summary>
		private const int CP_ADDRESSBOOK = 21;
		private const int CP_ENTERTAINMENT = 7;
		private const int CP_FINANCE = 6;
		private const int CP_FLICKR = 3;
		private const int CP_LOCAL = 9;
		private const int CP_MAIL = 2;
		private const int CP_MESSENGER = 20;
		private const int CP_NEWS = 4;
		private const int CP_SEARCH = 1;
		private const int CP_SPORTS = 5;
		private const int CP_WEATHER = 8;
		private const int CP_GALLERY = 0;
		
		/// <summary>
		/// Widget-type entries are placed at YMDL_BASE_ID or above. That keeps them after every
		/// built-in position, whose highest value is 21.
		/// </summary>
		public const int YMDL_GALLERY_ID = 30;
		private const int YMDL_BASE_ID = 31;
		public const System.String WIDGET_TYPE_YMWDL = "widget";
		public const System.String FEED_TYPE_YMWDL = "ymwdl";
		/// <summary>
		/// Slot indexes of the nine-slot internal widget array built by the addWidget methods and
		/// read by createWidgetDescriptorFromWidgetData, getBubbleData and
		/// cleanRMSOnReplaceOfWidgetList.
		/// </summary>
		private const int IDX_WIDGET_DATA_UID = 0;
		private const int IDX_WIDGET_DATA_NAME = 1;
		private const int IDX_WIDGET_DATA_ENTRY_POINTS = 2;
		private const int IDX_WIDGET_DATA_ICON_URL = 3;
		private const int IDX_WIDGET_DATA_DEFAULT_BUBBLE = 4;
		private const int IDX_WIDGET_DATA_CAROUSEL_FLAG = 5;
		private const int IDX_WIDGET_DATA_TRACKING_ID = 6;
		private const int IDX_WIDGET_DATA_CAROUSEL_POSITION = 7;
		private const int IDX_WIDGET_DATA_FLAGS = 8;
		private const int ARRAY_LENGTH_WIDGET_DATA = 9;
		/// <summary>
		/// Storage key of the persisted subscription list.
		/// </summary>
		private const System.String RMS_SUBSCRIBED_WIDGETS = "wm.widgets";
		/// <summary>
		/// Holds a widget list received while the app was fully started and not signing in.
		/// registerWidgets promotes it to RMS_SUBSCRIBED_WIDGETS when s_subscribedWidgets is null.
		/// </summary>
		private const System.String RMS_SUBSCRIBED_WIDGETS_UPDATE = "wm.widgets.update";
		/// <summary>
		/// Indexes of the manager sequence walked by iniNotifyManagers. MANAGER_FINISHED (6) is one
		/// past the last manager and marks the sequence as done.
		/// </summary>
		private const int MANAGER_NONE = - 1;
		private const int MANAGER_MAIL = 0;
		private const int MANAGER_LOCAL = 1;
		private const int MANAGER_WEATHER = 2;
		private const int MANAGER_NEWS = 3;
		private const int MANAGER_FLICKR = 4;
		private const int MANAGER_ADS = 5;
		private const int MANAGER_FINISHED = 6;
		
		/// <summary>
		/// Maps widget ID to its nine-slot widget array. It stays null until storeWidgetList or
		/// registerWidgets fills it.
		/// </summary>
		private static Hashtable s_subscribedWidgets;
		/// <summary>
		/// Held weakly. ticketReturned acts only on the ticket it still points to, so a late return
		/// of an older ticket is ignored.
		/// </summary>
		private RallaLinWeakReference m_currentInitializationTicket;
		/// <summary>
		/// In-memory copy of bubble data per widget ID, created lazily. It is kept in step by
		/// storePersistedStateAndBubbleData and deletePersistentState, and filled by getBubbleData.
		/// </summary>
		private Hashtable m_cachedBubbles;
		
		/// <summary>
		/// Creates the singleton only once. The check has no lock, so concurrent first calls are
		/// not guarded here.
		/// </summary>
		public static void  createInstance()
		{
			if (s_instance == null)
			{
				s_instance = new WidgetManager();
			}
		}
		
		public static WidgetManager getInstance()
		{
			return s_instance;
		}
		
		public static bool hasInstance()
		{
			return !(s_instance == null);
		}
		
		/// <summary>
		/// Descriptors sorted by ascending carouselPosition. The registry methods use linear scans
		/// over it.
		/// </summary>
		private Vector m_widgetRegistry = null;
		/// <summary>
		/// Lazily loaded star image, shared by every search bubble that createStandardBubbleData
		/// builds.
		/// </summary>
		public Image m_defaultBubbleDataStar = null;
		
		/// <summary>
		/// Stores an int pair {status, index of the last manager handled}. It lets the notification
		/// chain resume after a restart.
		/// </summary>
		private const System.String RMS_WM_INI_DATA = "wm.ini.data";
		
		/// <summary>
		/// Notifies the next manager in the fixed sequence mail, local, weather, news, flickr, ads
		/// about status, and waits for the ticket to return before moving on. Managers whose widget
		/// is not subscribed are skipped. The ads manager is never skipped, so the loop always
		/// either reaches it or finishes.
		/// </summary>
		public virtual void  iniNotifyManagers(int status)
		{
			// Anything but an int array, including null, means no saved progress, so the sequence
			// starts from index -1.
			System.Object prefs = StorageManager.getDataObject_NE(RMS_WM_INI_DATA);
			int storeStatus = - 1;
			int storeManagerIdx = - 1;
			if (prefs is int[])
			{
				storeStatus = ((int[]) prefs)[0];
				storeManagerIdx = ((int[]) prefs)[1];
			}
			
			// A new status restarts the sequence and clears the saved progress. For the same
			// status, the walk continues after the saved index.
			if (storeStatus != status)
			{
				StorageManager.storeDataObject_NE(RMS_WM_INI_DATA, new int[]{status, - 1});
				storeManagerIdx = - 1;
			}
			
			AbstractManager source = null;
			do 
			{
				// Example: saved pair {1, 2} and status 1. The index becomes 3, and news is
				// notified if it is subscribed; if not, the loop goes on to flickr and then ads.
				storeManagerIdx++;
				if (storeManagerIdx >= MANAGER_FINISHED)
				{
					// aktuellen Schritt als beendet markieren
					if (status == 2)
					{
						// Status 2 is saved with -1, so the next call with status 2 runs the whole
						// sequence again. Any other status is saved as finished, so repeated calls
						// with it return straight away.
						StorageManager.storeDataObject_NE(RMS_WM_INI_DATA, new int[]{status, - 1});
					}
					else
					{
						StorageManager.storeDataObject_NE(RMS_WM_INI_DATA, new int[]{status, MANAGER_FINISHED});
					}
					return ;
				}
				
				if (storeManagerIdx == MANAGER_MAIL)
				{
					if (WidgetManager.getInstance().isWidgetSubscribed(WID_MAIL))
					{
						source = MailManager.getInstance();
					}
				}
				else if (storeManagerIdx == MANAGER_LOCAL)
				{
					if (LocalManager.isEnabled() && WidgetManager.getInstance().isWidgetSubscribed(WID_LOCAL))
					{
						source = LocalManager.getInstance(true);
					}
				}
				else if (storeManagerIdx == MANAGER_WEATHER)
				{
					if (WidgetManager.getInstance().isWidgetSubscribed(WID_WEATHER))
					{
						source = WeatherManager.getInstance(true);
					}
				}
				else if (storeManagerIdx == MANAGER_NEWS)
				{
					if (WidgetManager.getInstance().isWidgetSubscribed(WID_NEWS))
					{
						source = NewsManager2.getInstance(true);
					}
				}
				else if (storeManagerIdx == MANAGER_FLICKR)
				{
					if (WidgetManager.getInstance().isWidgetSubscribed(WID_FLICKR))
					{
						source = FlickrManager.getInstance();
					}
				}
				else if (storeManagerIdx == MANAGER_ADS)
				{
					// The ads manager is notified for every status, with no subscription check.
					source = AdManager.getInstance();
				}
			}
			while (source == null);
			
			// The ticket's state ID packs the status above bit 8 and the manager index into the
			// low byte. Example: status 2, index 3 gives 2 << 8 | 3 = 515. ticketReturned decodes
			// the same value.
			Ticket ticket = Ticket.getTicket(status << 8 | storeManagerIdx);
			ticket.setTicketListener(this);
			// Only this ticket may advance the chain, and it is held through a weak reference.
			this.m_currentInitializationTicket = new RallaLinWeakReference(ticket);
			
			// Hands the status to the manager. The chain continues only when this ticket comes
			// back through ticketReturned.
			source.stateChanged(ticket, status);
		}
		
		/// <summary>
		/// Continues the initialization chain when the current ticket comes back. The chain
		/// advances on any return, whatever errorCode says.
		/// </summary>
		public virtual void  ticketReturned(Ticket ticket, int errorCode, System.String string_Renamed)
		{
			// Compares references, so a different ticket with the same state ID does not count.
			if (this.m_currentInitializationTicket != null && System.Object.ReferenceEquals(this.m_currentInitializationTicket.get(), ticket))
			{
				this.m_currentInitializationTicket = null;
				
				int ticketStatus = Ticket.getTicketStateID(ticket);
				
				// Decodes the state ID packed by iniNotifyManagers. Example: 515 >> 8 = 2 is the
				// status, and 515 & 0xFF = 3 is the manager index.
				int curStatus = ticketStatus >> 8;
				int curStatusMgrIdx = ticketStatus & 0xFF;
				
				System.Object prefs = StorageManager.getDataObject_NE(RMS_WM_INI_DATA);
				int storeStatus = - 1;
				if (prefs is int[])
				{
					storeStatus = ((int[]) prefs)[0];
				}
				// If another status was started in the meantime, this return is stale and the
				// chain stops here.
				if (storeStatus != curStatus)
				{
					return ;
				}
				
				// Saves the finished manager's index before the next one is started, so a restart
				// resumes after it.
				StorageManager.storeDataObject_NE(RMS_WM_INI_DATA, new int[]{curStatus, curStatusMgrIdx});
				
				this.iniNotifyManagers(curStatus);
			}
		}
		
		
		/// <summary>
		/// Adds one widget from a server widget array. Unrecognised or filtered widgets, such as
		/// mail while the mail service is stopped and hidden, leave change empty and do nothing.
		/// </summary>
		public virtual void  subscribeWidget(System.Object[] widget)
		{
			Hashtable change = new Hashtable();
			this.addWidgetToList(change, widget);
			// change holds exactly one entry when addWidgetToList accepted the widget, because
			// every addWidget method puts a single key.
			if (change.size() == 1)
			{
				System.String uniqueId = null;
				WidgetDescriptor widgetDescriptor = null;
				
				uniqueId = (System.String) change.keys().nextElement();
				System.Object[] addedWidget = (System.Object[]) change.elements().nextElement(); 
				widgetDescriptor = this.createWidgetDescriptorFromWidgetData(addedWidget, uniqueId);
				
				bool notSubscribed = true;
				
				if (widgetDescriptor != null)
				{
					lock (WidgetManager.MUTEX)
					{
						if (s_subscribedWidgets != null)
						{
							// neues Widget hinzufügen
							notSubscribed = (null == s_subscribedWidgets.put(uniqueId, addedWidget));
							// Hashtable.put returns the previous value, so null means the ID is
							// new. An existing subscription gets its data replaced but is not
							// registered a second time.
							StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS, s_subscribedWidgets);
						}
					}
					// notSubscribed stays true when s_subscribedWidgets is null, so the descriptor
					// is still registered in that case.
					if (notSubscribed)
					{
						this.registerWidget(widgetDescriptor, true);
					}
					
					// Subscribing to mail starts UDP when push email is enabled. Any exception
					// from the start is swallowed.
					if (Util.isEqual(uniqueId, WID_MAIL) && RallaLin.s_rallalin.isPushEmailEnabled())
					{
						try
						{									
							YUDP.startUDP();
						}
						catch (System.Exception e)
						{
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Dispatches on the ID in widget[0] and falls back on the type in widget[1]. An entry
		/// matching neither a known ID nor WIDGET_TYPE_YMWDL ("widget") adds nothing to list.
		/// </summary>
		private void  addWidgetToList(Hashtable list, System.Object[] widget)
		{
			System.String name = (System.String) widget[0];
			System.String type = (System.String) widget[1];
			
			if (Util.isEqual(WID_ENTERTAINMENT, name))
			{
				WidgetManager.addWidgetNews(list, widget);
			}
			else if (Util.isEqual(WID_FINANCE, name))
			{
				WidgetManager.addWidgetNews(list, widget);
			}
			else if (Util.isEqual(WID_FLICKR, name))
			{
				WidgetManager.addWidgetFlickr(list, widget);
			}
			else if (Util.isEqual(WID_LOCAL, name))
			{
				WidgetManager.addWidgetLocal(list, widget);
			}
			else if (Util.isEqual(WID_MAIL, name))
			{
				WidgetManager.addWidgetMail(list, widget);
			}
			else if (Util.isEqual(WID_NEWS, name))
			{
				WidgetManager.addWidgetNews(list, widget);
			}
			else if (Util.isEqual(WID_SEARCH, name))
			{
				WidgetManager.addWidgetSearch(list, widget);
			}
			else if (Util.isEqual(WID_SPORTS, name))
			{
				WidgetManager.addWidgetNews(list, widget);
			}
			else if (Util.isEqual(WID_WEATHER, name))
			{
				WidgetManager.addWidgetWeather(list, widget);
			}
			else if (Util.isEqual(WID_GALLERY, name))
			{
				WidgetManager.addWidgetGallery(list, widget);
			}
			else if (Util.isEqual(WID_MESSENGER, name))
			{
				WidgetManager.addWidgetMessenger(list, widget);
			}
			else if (Util.isEqual(WIDGET_TYPE_YMWDL, type))
			{
				this.addWidgetYMWDL(list, widget);
			}
		}
		
		
		public virtual void  unsubscribeWidget(System.String widgetID)
		{
			// The list read from storage before the removal is the old list for the cleanup below.
			// That cleanup deletes the removed widget's persisted state, entry points and icons
			// that no remaining widget still uses.
			Hashtable list = (Hashtable) StorageManager.getDataObject_NE(RMS_SUBSCRIBED_WIDGETS);
			lock (WidgetManager.MUTEX)
			{
				if (s_subscribedWidgets != null)
				{
					s_subscribedWidgets.remove(widgetID);
					StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS, s_subscribedWidgets);
				}
			}
			this.cleanRMSOnReplaceOfWidgetList(list, s_subscribedWidgets);
			
			if (widgetID != null)
			{
				// A null widgetID skips all the per-widget cleanup here.
				this.unregisterWidget(widgetID);
				
				// eventually remove pending notifications for this widget
				RallaLin.s_navContent.cleanNotificationsForWidget(widgetID);
				
				if (Util.isEqual(widgetID, WID_MAIL) && RallaLin.s_rallalin.isPushEmailEnabled())
				{
					try
					{									
						YUDP.udpClose();
					}
					catch (System.Exception e)
					{
					}
				}
			}
		}
		
		
		/// <summary>
		/// Inserts wd before the first entry with a larger carouselPosition, so entries with equal
		/// positions keep their arrival order. Example: positions [0, 2, 9] and a new 4 give [0, 2,
		/// 4, 9]; the "rallalin-yahoo" entry at -1 sorts first. The same ID is not checked for, so
		/// calling this twice adds two entries.
		/// </summary>
		public virtual void  registerWidget(WidgetDescriptor wd, bool doNotify)
		{
			if (wd == null)
			{
				return ;
			}
			int cp = wd.carouselPosition;
			bool inserted = false;
			int i;
			WidgetDescriptor wdInt;
			// The loop stops after the first insertion. The !inserted test also keeps the growing
			// vector from being scanned past the new element.
			for (i = 0; !inserted && i < this.m_widgetRegistry.size(); i++)
			{
				wdInt = (WidgetDescriptor) this.m_widgetRegistry.elementAt(i);
				if (cp < wdInt.carouselPosition)
				{
					this.m_widgetRegistry.insertElementAt(wd, i);
					inserted = true;
				}
			}
			if (!inserted)
			{
				this.m_widgetRegistry.addElement(wd);
			}
			
			// Entry points saved earlier by overwriteEntryPoints replace the descriptor's entry
			// points as soon as it is registered.
			System.Object[] eps = this.getStoredEntryPoints(wd.widgetID);
			if (eps != null)
			{
				this.overwriteEntryPoints(wd.widgetID, eps, false, false);
			}
			
			if (doNotify)
			{
				NavigationBar3.getInstance().notifyPanelChange();
			}
		}
		
		
		public virtual int getNumberOfRegisteredWidgets()
		{
			return this.m_widgetRegistry.size();
		}
		
		
		/// <summary>
		/// Counts by the same rule as getAllVisibleWidgetDescriptors, without building the array.
		/// </summary>
		public virtual int getNumberOfVisibleWidgets()
		{
			int num = 0;
			for (int i = 0; i < this.m_widgetRegistry.size(); i++)
			{
				WidgetDescriptor wd = (WidgetDescriptor) this.m_widgetRegistry.elementAt(i);
				if (this.isWidgetVisible(wd.widgetID) && wd.carouselIcons != null)
				{
					num++;
				}
			}
			return num;
		}
		
		
		/// <summary>
		/// Position among descriptors that have a carousel icon, regardless of visibility. Example:
		/// the registry [rallalin-yahoo (no icon), gallery, search] gives search position 1. An ID
		/// that is not found, or has no icon, returns -1.
		/// </summary>
		public virtual int findWidgetPosition(System.String widgetId)
		{
			int pos = - 1;
			for (int i = 0; i < this.m_widgetRegistry.size(); i++)
			{
				WidgetDescriptor wd = (WidgetDescriptor) this.m_widgetRegistry.elementAt(i);
				if (wd.carouselIcons != null)
				{
					pos++;
					if (Util.isEqual(wd.widgetID, widgetId))
					{
						return pos;
					}
				}
			}
			return - 1;
		}
		
		
		/// <summary>
		/// Indexes into the visible list rather than the raw registry. A null list or an
		/// out-of-range idx returns null.
		/// </summary>
		public virtual WidgetDescriptor getWidgetDescriptorByIndex(int idx)
		{
			// a position on the carousel (NavigationBar3.getSelectedIndex): among the widgets it shows
			WidgetDescriptor[] shown = this.getAllVisibleWidgetDescriptors();
			return (shown == null || idx < 0 || idx >= shown.Length) ? null : shown[idx];
		}

		public virtual WidgetDescriptor getWidgetDescriptor(System.String widgetId)
		{
			int pos = this.getIndexOfWidget(widgetId);
			if (pos == - 1)
			{
				return null;
			}
			return (WidgetDescriptor) this.m_widgetRegistry.elementAt(pos);
		}
		
		
		/// <summary>
		/// Index in the full registry, including entries without icons, or -1. A null widgetId
		/// matches only if Util.isEqual treats two nulls as equal.
		/// </summary>
		public virtual int getIndexOfWidget(System.String widgetId)
		{
			for (int i = 0; i < this.m_widgetRegistry.size(); i++)
			{
				if (Util.isEqual(((WidgetDescriptor) this.m_widgetRegistry.elementAt(i)).widgetID, widgetId))
				{
					return i;
				}
			}
			return - 1;
		}
		
		
		/// <summary>
		/// Removes only the first matching entry.
		/// </summary>
		public virtual void  unregisterWidget(System.String widgetId)
		{
			int idx = this.getIndexOfWidget(widgetId);
			if (idx >= 0 && idx < this.m_widgetRegistry.size())
			{
				this.m_widgetRegistry.removeElementAt(idx);
				
				// If the remembered first state belongs to the removed widget, it is cleared so
				// that state is not restored.
				if (PanelController.s_firstStateUSI != null)
				{
					System.String uspId = PanelController.smGetUSIPanelId(PanelController.s_firstStateUSI);
					if (Util.isEqual(uspId, widgetId))
					{
						PanelController.s_firstStateUSI = null;
					}
				}
				
				NavigationBar3.getInstance().notifyPanelChange();
			}
		}
		
		/// <summary>
		/// Bit flags, 1, 2, 4 and 8, for the template A module FLAGS slots of bubble data.
		/// </summary>
		public const int MODULE_TYPE_FLAG_CT_EMPHASIZED = 1 << 0;
		public const int MODULE_TYPE_FLAG_CT_NORMAL = 1 << 1;
		public const int MODULE_TYPE_FLAG_AL_CENTER = 1 << 2;
		public const int MODULE_TYPE_FLAG_AL_LEFT = 1 << 3;
		
		public static SimpleXMLNode resolveModelResource(System.String uri, int widgetid)
		{
			if (uri == null)
			{
				return null;
			}
			if (!uri.StartsWith("internal://"))
			{
				return null;
			}
			if (widgetid == - 1)
			{
				int x = uri.IndexOf("/", "internal://".Length + 1);
				if (x == - 1)
				{
					return null;
				}
				System.String scheme = uri.Substring("internal://".Length, x - "internal://".Length);
				System.String path = uri.Substring(x + 1);
				if (scheme.Equals("mail"))
				{
				}
			}
			else
			{
				uri.Substring("internal://".Length);
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Stores a fresh state record with empty extra slots, so any extra USI saved earlier is
		/// dropped.
		/// </summary>
		public virtual void  setPersistentState(System.String widgetId, System.Object[] usi, System.Object stateData, System.Object[] bubbleData)
		{
			if (widgetId != null)
			{
				this.storePersistedStateAndBubbleData(widgetId, new System.Object[]{usi, stateData, null, null}, bubbleData);
			}
		}
		
		
		/// <summary>
		/// Keeps the primary USI and state that are stored and replaces only the extra pair.
		/// Without a stored record, the primary becomes the widget's base state (widgetId, 0, 0)
		/// with no state data.
		/// </summary>
		public virtual void  extendPersistentState(System.String widgetId, System.Object[] extraUsi, System.Object extraStateData, System.Object[] bubbleData)
		{
			if (widgetId != null)
			{
				System.String key = Util.buildString(RMS_WM_PERSISTENT_STATE_DATA, new System.Object[]{widgetId});
				System.Object[] persistedState = (System.Object[]) StorageManager.getDataObject_NE(key);
				// The persisted record is the four-slot array laid out by the IDX_PERSISTENT_STATE
				// constants.
				if (persistedState == null)
				{
					persistedState = new System.Object[]{PanelController.smCreateUSI(widgetId, 0, 0), null, null, null};
				}
				persistedState[2] = extraUsi;
				persistedState[3] = extraStateData;
				
				this.storePersistedStateAndBubbleData(widgetId, persistedState, bubbleData);
			}
		}
		
		
		private const int IDX_PERSISTENT_STATE_USI = 0;
		private const int IDX_PERSISTENT_STATE_STATE_DATA = 1;
		private const int IDX_PERSISTENT_STATE_EXTRA_USI = 2;
		private const int IDX_PERSISTENT_STATE_EXTRA_STATE_DATA = 3;
		private const int ARRAY_SIZE_PERSISTENT_STATE = 4;
		
		private const System.String RMS_WM_PERSISTENT_STATE_DATA = "wm.ps.%1";
		
		/// <summary>
		/// Writes the state record, then writes or deletes the bubble data, and keeps
		/// m_cachedBubbles in step. Null bubbleData removes both the stored and the cached bubble.
		/// </summary>
		private void  storePersistedStateAndBubbleData(System.String uniqueID, System.Object[] persistedState, System.Object[] bubbleData)
		{
			System.Object[] idPart = new System.Object[]{uniqueID};
			
			System.String keyPs = Util.buildString(RMS_WM_PERSISTENT_STATE_DATA, idPart);
			System.String keyBd = Util.buildString(RMS_WM_BUBBLE_DATA, idPart);
			
			try
			{
				// This store call is the variant without the _NE suffix, unlike most calls in this
				// class, so storage failures reach the catch below.
				StorageManager.storeDataObject(keyPs, persistedState);
				
				if (bubbleData != null)
				{
					StorageManager.storeDataObject(keyBd, bubbleData);
				}
				else
				{
					StorageManager.deleteDataObject_NE(keyBd);
				}
				
				if (this.m_cachedBubbles == null)
				{
					this.m_cachedBubbles = new Hashtable(5);
				}
				if (bubbleData != null)
				{
					this.m_cachedBubbles.put(uniqueID, bubbleData);
				}
				else
				{
					this.m_cachedBubbles.remove(uniqueID);
				}
			}
			catch (System.Exception e)
			{
				// On any failure both keys are deleted, so neither a state without its bubble nor
				// a stale bubble is left behind. m_cachedBubbles stays unchanged if the failure
				// happened before it was updated.
				StorageManager.deleteDataObject_NE(keyPs);
				StorageManager.deleteDataObject_NE(keyBd);
			}
		}
		
		/// <summary>
		/// Anything stored under the key that is not an object array is treated as missing.
		/// </summary>
		private System.Object[] getPersistedState(System.String widgetId)
		{
			if (widgetId != null)
			{
				System.String key = Util.buildString(RMS_WM_PERSISTENT_STATE_DATA, new System.Object[]{widgetId});
				System.Object value_Renamed = StorageManager.getDataObject_NE(key);
				if (value_Renamed is System.Object[])
				{
					return (System.Object[]) value_Renamed;
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// Deletes both storage keys and the cached bubble. cleanRMSOnReplaceOfWidgetList also uses
		/// it for widgets that have disappeared.
		/// </summary>
		public virtual void  deletePersistentState(System.String widgetId)
		{
			if (widgetId != null)
			{
				System.Object[] idPart = new System.Object[]{widgetId};
				
				System.String keyPs = Util.buildString(RMS_WM_PERSISTENT_STATE_DATA, idPart);
				System.String keyBd = Util.buildString(RMS_WM_BUBBLE_DATA, idPart);
				
				StorageManager.deleteDataObject_NE(keyPs);
				StorageManager.deleteDataObject_NE(keyBd);
				
				if (this.m_cachedBubbles != null)
				{
					this.m_cachedBubbles.remove(widgetId);
				}
			}
		}
		
		
		/// <summary>
		/// Restores the saved primary state through the widget's base state handler, then the extra
		/// state if one was saved. It returns true only if every restore reports success. On
		/// failure, the panel state is set back to what it was before the call.
		/// </summary>
		public virtual bool restorePersistentState(System.String widgetId)
		{
			System.Object[] persistedState = this.getPersistedState(widgetId);
			if (persistedState != null)
			{
				System.Object[] oldUSI = PanelController.smGetUSI();
				bool successful = false;
				bool returnValue = false;
				try
				{
					System.Object[] usi = (System.Object[]) persistedState[IDX_PERSISTENT_STATE_USI];
					System.Object stateData = persistedState[IDX_PERSISTENT_STATE_STATE_DATA];
					System.Object[] extraUsi = (System.Object[]) persistedState[IDX_PERSISTENT_STATE_EXTRA_USI];
					System.Object extraStateData = persistedState[IDX_PERSISTENT_STATE_EXTRA_STATE_DATA];
					// The handler is looked up by the widget's base USI (widgetId, 0, 0), not by
					// the stored USI.
					PanelController pc = PanelController.smGetStateHandler(PanelController.smCreateUSI(widgetId, 0, 0));
					if (pc == null || usi == null)
					{
						return false;
					}
					// The third argument tells the handler whether an extra state will follow.
					if (pc.restoreState(usi, stateData, !(extraUsi == null)))
					{
						if (extraUsi != null)
						{
							pc = PanelController.smGetStateHandler(extraUsi);
							if (pc != null && pc.restoreState(extraUsi, extraStateData, false))
							{
								successful = true;
							}
						}
						else
						{
							successful = true;
						}
					}
				}
				catch (System.SystemException e)
				{
					// Only SystemException is caught here. The broken record is deleted so the
					// next restore attempt does not fail on it again.
					this.deletePersistentState(widgetId);
				}
				finally
				{
					try 
					{
						// The finally block also runs after the early return false above, so a
						// failed lookup still rolls the state back.
						if (successful == true)
						{
							SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
							SkinManager.inst().setStatus(RallaLin.getStatusBar());
							returnValue = true;
							// FinallyException is caught straight away below. Throwing it is how a
							// success skips the state rollback that follows.
							throw new FinallyException();
						}
						
						// Goes back to the USI that was current before the restore, but only if a
						// partial restore changed it.
						if (!PanelController.smUsiEqual(oldUSI, PanelController.smGetUSI()))
						{
							PanelController.smResetState(new System.Object[][]{oldUSI}, - 1, null, 0);
						}
					}
					catch(FinallyException ex)
					{
					}
				}
				return returnValue;
			}
			return false;
		}
		
		
		/// <summary>
		/// Slot layout of bubble data. Both templates use slot 0 for the destination-message flag.
		/// Template A has 8 slots with top and bottom modules; template B has 6 slots.
		/// </summary>
		public const int IDX_BUBBLE_DATA_SHOW_DESTMSG = 0;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_TOP_FLAGS = 1;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_TOP_IMAGE = 2;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_TOP_TEXT = 3;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_TOP_SUBLINE = 4;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_BOTTOM_FLAGS = 5;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_BOTTOM_IMAGE = 6;
		public const int IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_BOTTOM_TEXT = 7;
		public const int ARRAY_LENGTH_BUBBLE_DATA_TEMPLATE_A = 8;
		
		public const int IDX_BUBBLE_DATA_TEMPLATE_B_IMAGE = 1;
		public const int IDX_BUBBLE_DATA_TEMPLATE_B_ADDITIONAL_IMAGE = 2;
		public const int IDX_BUBBLE_DATA_TEMPLATE_B_FLAGS = 3;
		public const int IDX_BUBBLE_DATA_TEMPLATE_B_TEXT = 4;
		public const int IDX_BUBBLE_DATA_TEMPLATE_B_SUBLINE = 5;
		public const int ARRAY_LENGTH_BUBBLE_DATA_TEMPLATE_B = 6;
		
		/// <summary>
		/// Storage key template for bubble data, filled with the widget ID in the same way as
		/// RMS_WM_PERSISTENT_STATE_DATA.
		/// </summary>
		private const System.String RMS_WM_BUBBLE_DATA = "wm.bubble.%1";
		
		/// <summary>
		/// Lookup order: the cache, then storage, then a bubble built from the widget's default
		/// bubble in s_subscribedWidgets. Only a non-null result is cached, so widgets without a
		/// bubble are looked up again on every call.
		/// </summary>
		public virtual System.Object[] getBubbleData(System.String widgetId)
		{
			if (widgetId == null)
			{
				return null;
			}
			// containsKey is checked rather than the value, so a cached entry is returned
			// directly.
			if (this.m_cachedBubbles != null)
			{
				if (this.m_cachedBubbles.containsKey(widgetId))
				{
					return (System.Object[]) this.m_cachedBubbles.get(widgetId);
				}
			}
			System.String key = Util.buildString(RMS_WM_BUBBLE_DATA, new System.Object[]{widgetId});
			System.Object[] bubbleData = (System.Object[]) StorageManager.getDataObject_NE(key);
			
			if (bubbleData == null)
			{
				System.Object[] wdSetup = (System.Object[]) s_subscribedWidgets.get(widgetId);
				if (wdSetup != null)
				{
					// The default bubble array uses slot 0 for the icon URL, slot 2 for a Boolean
					// full-image flag and slot 3 for the text.
					System.Object[] wdSetupBubble = (System.Object[]) wdSetup[IDX_WIDGET_DATA_DEFAULT_BUBBLE];
					if (wdSetupBubble != null)
					{
						// load bubble data from icon & text
						System.String iconUrl = (System.String) wdSetupBubble[0];
						System.String text = (System.String) wdSetupBubble[3];
						
						Boolean isFull = (Boolean) wdSetupBubble[2];
						
						// A full bubble is an image cropped to the base screen size minus the
						// offsets on both axes. Otherwise it is a big widget icon plus text, and
						// only when the text is not empty.
						if (Util.isEqual(isFull, Boolean.TRUE))
						{
							// bubble data as image
							// cropping: Vitality size minus (top bar + bottom banner)
							byte[] bubbleIcon = IconManager.checkForCachedImageData(iconUrl, true, null, ResolutionSkinData.Vitality_BaseWidth - ResolutionSkinData.Vitality_Offset_X1 - ResolutionSkinData.Vitality_Offset_X2, ResolutionSkinData.Vitality_BaseHeight - ResolutionSkinData.Vitality_Offset_Y1 - ResolutionSkinData.Vitality_Offset_Y2, false);
							// Both built forms use the six-slot template B layout: the image in
							// slot 1, and the text, when there is any, in slot 4.
							bubbleData = new System.Object[]{Boolean.FALSE, bubbleIcon, null, null, null, null};
						}
						else if (!Util.isEmpty(text))
						{
							// bubble data as icon+text
							byte[] bubbleIcon = IconManager.getWidgetIconData(iconUrl, ResolutionSkinData.Widget_Icon_Size_BIG, ResolutionSkinData.Widget_Icon_Size_BIG);
							bubbleData = new System.Object[]{Boolean.FALSE, bubbleIcon, null, null, text, null};
						}
					}
				}
			}
			if (bubbleData != null)
			{
				if (this.m_cachedBubbles == null)
				{
					this.m_cachedBubbles = new Hashtable(5);
				}
				this.m_cachedBubbles.put(widgetId, bubbleData);
			}
			
			return bubbleData;
		}
		
		/// <summary>
		/// Builds bubble data from strings and icons alone, without storage. Search gets template A
		/// with the star image at the bottom. The other known IDs get template B with the widget's
		/// small icon and a text. Any other ID returns null.
		/// </summary>
		public virtual System.Object[] createStandardBubbleData(System.String widgetId)
		{
			System.Object[] bubbleData = null;
			
			WidgetDescriptor wd = this.getWidgetDescriptor(widgetId);
			// search has a useful message along with the icon
			if (Util.isEqual(widgetId, WID_SEARCH))
			{
				bubbleData = new System.Object[ARRAY_LENGTH_BUBBLE_DATA_TEMPLATE_A];
				bubbleData[IDX_BUBBLE_DATA_SHOW_DESTMSG] = Boolean.FALSE;
				
				// The star image is loaded once and then shared by later calls.
				if (m_defaultBubbleDataStar == null)
				{
					m_defaultBubbleDataStar = CommandEx.getShortCutImage(42);
				}
				bubbleData[IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_BOTTOM_IMAGE] = m_defaultBubbleDataStar;
				bubbleData[IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_BOTTOM_TEXT] = Str.t[365];
				
				bubbleData[IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_TOP_IMAGE] = IconManager.getWidgetIconData(wd.carouselIcons, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML);
				bubbleData[IDX_BUBBLE_DATA_TEMPLATE_A_MODULE_TOP_TEXT] = Str.t[505];
			}
			else
			{
				// The icon is read from the registered descriptor, so the widget must already be
				// registered.
				bubbleData = new System.Object[ARRAY_LENGTH_BUBBLE_DATA_TEMPLATE_B];
				bubbleData[IDX_BUBBLE_DATA_SHOW_DESTMSG] = Boolean.FALSE;
				
				bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_IMAGE] = IconManager.getWidgetIconData(wd.carouselIcons, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML);
				if (Util.isEqual(widgetId, WID_WEATHER))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[507];
				}
				else if (Util.isEqual(widgetId, WID_SEARCH))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[505];
				}
				else if (Util.isEqual(widgetId, WID_MAIL))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[424];
				}
				else if (Util.isEqual(widgetId, WID_FLICKR))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[377];
				}
				else if (Util.isEqual(widgetId, WID_LOCAL))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[399];
				}
				else if (Util.isEqual(widgetId, WID_GALLERY))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[510];
				}
				else if (Util.isEqual(widgetId, WID_NEWS))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[493];
				}
				else if (Util.isEqual(widgetId, WID_SPORTS))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[495];
				}
				else if (Util.isEqual(widgetId, WID_FINANCE))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[492];
				}
				else if (Util.isEqual(widgetId, WID_ENTERTAINMENT))
				{
					bubbleData[IDX_BUBBLE_DATA_TEMPLATE_B_TEXT] = Str.t[490];
				}
				else
				{
					bubbleData = null;
				}
			}
			
			return bubbleData;
		}
		
		
		/// <summary>
		/// Only subscribed widgets can be changed. The flag is written into the shared array, and
		/// the whole list is persisted again.
		/// </summary>
		public virtual void  setWidgetVisbility(System.String widgetID, bool isVisible)
		{
			lock (WidgetManager.MUTEX)
			{
				if (s_subscribedWidgets != null && s_subscribedWidgets.containsKey(widgetID))
				{
					System.Object[] widgetData = (System.Object[]) s_subscribedWidgets.get(widgetID);
					widgetData[IDX_WIDGET_DATA_CAROUSEL_FLAG] = isVisible?Boolean.TRUE:Boolean.FALSE;
					StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS, s_subscribedWidgets);
				}
			}
		}

		/// <summary>
		/// Reads the carousel flag slot. Any value other than Boolean.TRUE, including null, means
		/// hidden.
		/// </summary>
		public virtual bool isWidgetVisible(System.String widgetId)
		{
			lock (WidgetManager.MUTEX)
			{
				if (s_subscribedWidgets != null && s_subscribedWidgets.containsKey(widgetId))
				{
					return Boolean.TRUE.Equals(((System.Object[]) s_subscribedWidgets.get(widgetId))[IDX_WIDGET_DATA_CAROUSEL_FLAG]);
				}
			}
			// Widgets that are not in the list, such as "rallalin-yahoo", count as visible.
			return true;
		}
		
		
		public virtual bool isWidgetSubscribed(System.String widgetId)
		{
			lock (WidgetManager.MUTEX)
			{
				if (s_subscribedWidgets != null && s_subscribedWidgets.containsKey(widgetId))
				{
					return true;
				}
			}
			return false;
		}
		
		
		/// <summary>
		/// Queues a background sync of the widget list when the list received in widgets disagrees
		/// with the local subscriptions. That happens when nothing is loaded yet, when a received
		/// ID is not subscribed, or when the counts differ.
		/// </summary>
		public virtual void  checkSyncStatusForWidgets(Vector widgets)
		{
			bool bSynchronize = false;
			lock (WidgetManager.MUTEX)
			{
				if (s_subscribedWidgets == null)
				{
					bSynchronize = true;
				}
				int i = widgets.size();
				// Counts down. The loop stops at the first received ID that is not subscribed.
				while (!bSynchronize && i-- > 0)
				{
					System.Object[] addedWidget = (System.Object[]) widgets.elementAt(i);
					System.String uniqueId = (System.String) addedWidget[0];
					if (!this.isWidgetSubscribed(uniqueId))
					{
						bSynchronize = true;
					}
				}
				// check if all subscribed widgets received a sync update
				if (!bSynchronize && widgets.size() != s_subscribedWidgets.size())
				{
					// Reached only when s_subscribedWidgets is not null, since a null list has
					// already set bSynchronize.
					bSynchronize = true;
				}
			}

			// The ticket is processed by the YahooManager instance on the worker thread. Its
			// return comes back to this listener.
			if (bSynchronize)
			{
				Ticket widgetSyncTicket = Ticket.getTicket(EPF_NOTIFICATION, 0, (ITicketListener) this);
				widgetSyncTicket.flags &= ~ 1024;
				widgetSyncTicket.jobID = EPF_NOTIFICATION;
				widgetSyncTicket.jobParams = new System.Object[]{ Boolean.FALSE };
				widgetSyncTicket.manager = YahooManager.getInstance(true);
				// queue ticket
				WorkerThread.queueBackgroundJob(widgetSyncTicket);
			}
		}
		
		/// <summary>
		/// Converts a nine-slot widget array into a descriptor. Entry points are taken, in order of
		/// preference, from storage, from the widget data, from getDefaultEntryPoints, and
		/// otherwise from an empty array, so they are never null. A missing position becomes -1 and
		/// missing flags become 0.
		/// </summary>
		private WidgetDescriptor createWidgetDescriptorFromWidgetData(System.Object[] widgetData, System.String widgetID)
		{
			System.String name = (System.String) widgetData[IDX_WIDGET_DATA_NAME];
			System.String trackingID = (System.String) widgetData[IDX_WIDGET_DATA_TRACKING_ID];
			System.Object[] entryPoints = (System.Object[]) widgetData[IDX_WIDGET_DATA_ENTRY_POINTS];
			System.String carouselIcons = (System.String) widgetData[IDX_WIDGET_DATA_ICON_URL];
			
			int carouselPosition = - 1;
			int flags = 0;
			if (widgetData[IDX_WIDGET_DATA_CAROUSEL_POSITION] != null)
			{
				carouselPosition = ((Integer) widgetData[IDX_WIDGET_DATA_CAROUSEL_POSITION]).intValue();
			}
			if (widgetData[IDX_WIDGET_DATA_FLAGS] != null)
			{
				flags = ((Integer) widgetData[IDX_WIDGET_DATA_FLAGS]).intValue();
			}
			
			// Entry points stored by overwriteEntryPoints take precedence over those supplied by
			// the server.
			System.Object[] storedEntryPoints = this.getStoredEntryPoints(widgetID);
			// falls es gespeicherte Eintrittspunkte für dieses Widget gibt, dann ersetze damit die aktuellen EPs
			if (storedEntryPoints != null)
			{
				entryPoints = storedEntryPoints;
			}
			
			if (entryPoints == null)
			{
				entryPoints = getDefaultEntryPoints((System.String) widgetData[IDX_WIDGET_DATA_UID]);
			}
			if (entryPoints == null)
			{
				entryPoints = new System.Object[]{};
			}
			
			WidgetDescriptor widgetDescriptor = new WidgetDescriptor(name, trackingID, widgetID, entryPoints, carouselIcons, carouselPosition, flags);
			
			return widgetDescriptor;
		}
		
		/// <summary>
		/// Converts the received server list into internal widget arrays. How the result is applied
		/// depends on the start-up state: before full start it replaces the list directly; on
		/// sign-in it also rebuilds the registry; otherwise it is only staged under
		/// RMS_SUBSCRIBED_WIDGETS_UPDATE.
		/// </summary>
		public virtual void  storeWidgetList(Vector widgets, bool onSignIn)
		{
			Hashtable internalWidgetList = new Hashtable();
			int i;
			for (i = 0; i < widgets.size(); i++)
			{
				this.addWidgetToList(internalWidgetList, (System.Object[]) widgets.elementAt(i));
			}
			
			lock (WidgetManager.MUTEX)
			{
				// is application fully started
				if (RallaLin.s_fullyStarted)
				{
					if (onSignIn)
					{
						int j = this.m_widgetRegistry.size();
						// Counts down so removals do not shift entries still to be visited;
						// "rallalin-yahoo" is kept because registerWidgets(false) below does not add it
						// again.
						while (j-- > 0)
						{
							WidgetDescriptor wd = (WidgetDescriptor) this.m_widgetRegistry.elementAt(j);
							if (!"rallalin-yahoo".Equals(wd.widgetID))
							{
								this.m_widgetRegistry.removeElementAt(j);
							}
						}
						// The cleanup runs before the replacement, so it compares the previous
						// list with the new one.
						this.cleanRMSOnReplaceOfWidgetList(s_subscribedWidgets, internalWidgetList);
						s_subscribedWidgets = internalWidgetList;
						StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS, s_subscribedWidgets);
						
						// false because "rallalin-yahoo" was kept in the registry above.
						// WidgetEngine widgets are registered again by this call as well.
						this.registerWidgets(false);
						NavigationBar3.getInstance().notifyPanelChange();
					}
					else
					{
						// The staged list takes effect only in a later registerWidgets call that
						// finds s_subscribedWidgets null, as at the next start.
						StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS_UPDATE, internalWidgetList);
					}
				}
				else
				{
					this.cleanRMSOnReplaceOfWidgetList(s_subscribedWidgets, internalWidgetList);
					s_subscribedWidgets = internalWidgetList;
					StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS, s_subscribedWidgets);
				}
			}
		}
		
		/// <summary>
		/// Registers every subscribed widget into the registry, optionally after the
		/// "rallalin-yahoo" descriptor. When the list is first loaded, a staged update list takes
		/// priority over the stored list. Fewer than two widgets switches the UI to a fixed
		/// "rallalin-yahoo" state instead.
		/// </summary>
		public virtual void  registerWidgets(bool registerYahooPanel)
		{
			if (registerYahooPanel)
			{
				System.String yahooWID = DataTracking.getInternalWidgetId(6);
				// The descriptor has carousel position -1, so it sorts first. Its null icon keeps
				// it off the visible carousel.
				WidgetDescriptor yahooPanelDesc = new WidgetDescriptor("YG", yahooWID, "rallalin-yahoo", new System.Object[0], null, - 1, 0);
				this.registerWidget(yahooPanelDesc, false);
			}
			
			lock (WidgetManager.MUTEX)
			{
				// is s_subscribedWidgets still empty?
				if (s_subscribedWidgets == null)
				{
					// try to find an updated list
					s_subscribedWidgets = (Hashtable) StorageManager.getDataObject_NE(RMS_SUBSCRIBED_WIDGETS_UPDATE);
					if (s_subscribedWidgets != null)
					{
						// 1) delete not really new stuff
						Hashtable originalSubscribe = (Hashtable) StorageManager.getDataObject_NE(RMS_SUBSCRIBED_WIDGETS);
						// Storage that only the stored list used is cleaned up before the staged
						// list replaces it.
						this.cleanRMSOnReplaceOfWidgetList(originalSubscribe, s_subscribedWidgets);
						// 2) store updated
						StorageManager.deleteDataObject_NE(RMS_SUBSCRIBED_WIDGETS_UPDATE);
						StorageManager.storeDataObject_NE(RMS_SUBSCRIBED_WIDGETS, s_subscribedWidgets);
					}
				}
				if (s_subscribedWidgets == null)
				{
					// have to load current ones
					s_subscribedWidgets = (Hashtable) StorageManager.getDataObject_NE(RMS_SUBSCRIBED_WIDGETS);
				}
				
				// Same threshold as isWidgetListSyncRequired. When it is met, the method returns
				// here, so no widget and no WidgetEngine widget is registered.
				if (s_subscribedWidgets == null || s_subscribedWidgets.size() < 2)
				{
					// widgetlist is not available, there are only less than two widgets ("yahoo" is always registered)
					System.Object[] usi = PanelController.smCreateUSI("rallalin-yahoo", 143, 0);
					// Unlocks all states and pushes the fixed "rallalin-yahoo" state, then sets
					// the status bar title.
					PanelController.smUnlockAll();
					PanelController.smPushState(usi, - 1);
					RallaLin.setStatusBarTitle(Str.t[39]);
					return ;
				}
				
				// Hashtable key order is arbitrary. registerWidget's sorted insertion is what
				// orders the carousel.
				Enumeration it = s_subscribedWidgets.keys();
				while (it.hasMoreElements())
				{
					System.String uniqueID = (System.String) it.nextElement();
					System.Object[] widget = (System.Object[]) s_subscribedWidgets.get(uniqueID);
					
					// Per-widget flags from storage are added on top of the flags in the widget
					// data.
					Integer flags = (Integer) StorageManager.getDataObject_NE("WD.widgetFlags" + uniqueID);
					
					WidgetDescriptor wd = this.createWidgetDescriptorFromWidgetData(widget, uniqueID);
					if (flags != null)
					{
						wd.enableFlag(flags.intValue());
					}
					// false: callers notify the navigation bar once, after all widgets are
					// registered.
					this.registerWidget(wd, false);
				}
			}
			// The widget gallery and the third-party widgets installed from it.
			WidgetEngine.registerAllWidgets(this);
		}
		
		
		private static void  addWidgetAddressbook(Hashtable widgetList, System.Object[] widget)
		{
		}
		
		/// <summary>
		/// The local widget is accepted only while LocalManager is enabled or
		/// s_localPanelUserSettings equals 1. Otherwise the list is left unchanged.
		/// </summary>
		private static void  addWidgetLocal(Hashtable widgetList, System.Object[] widget)
		{
			// The built-in addWidget methods copy only slots 2 (name), 3 (icon URL) and 8
			// (carousel flag) from the server array. ID, tracking ID and position are fixed
			// values.
			if (LocalManager.isEnabled() || RallaLin.s_localPanelUserSettings == 1)
			{
				System.Object[] localCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
				localCarouselEntry[IDX_WIDGET_DATA_UID] = WID_LOCAL;
				localCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(12);
				localCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_LOCAL);
				
				localCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
				localCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
				localCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
				widgetList.put(WID_LOCAL, localCarouselEntry);
			}
		}

		/// <summary>
		/// Weather is always accepted, with fixed ID, tracking ID and carousel position.
		/// </summary>
		private static void  addWidgetWeather(Hashtable widgetList, System.Object[] widget)
		{
			System.Object[] weatherCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
			weatherCarouselEntry[IDX_WIDGET_DATA_UID] = WID_WEATHER;
			weatherCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(14);
			weatherCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_WEATHER);
			
			weatherCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
			weatherCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
			weatherCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
			widgetList.put(WID_WEATHER, weatherCarouselEntry);
		}

		/// <summary>
		/// Accepts a news-type widget only when the map from NewsManager2.listNewsWidgets has a
		/// matching key. news, sports and entertainment use their own names; finance uses
		/// "business". A category without its key is dropped.
		/// </summary>
		private static void  addWidgetNews(Hashtable widgetList, System.Object[] widget)
		{
			System.String idName = (System.String) widget[0];
			Hashtable nm = NewsManager2.listNewsWidgets();
			
			if (nm.containsKey("news"))
			{
				if (Util.isEqual(WID_NEWS, idName))
				{
					System.Object[] newsCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
					newsCarouselEntry[IDX_WIDGET_DATA_UID] = WID_NEWS;
					newsCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(13);
					newsCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_NEWS);
					
					newsCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
					newsCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
					newsCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
					widgetList.put(WID_NEWS, newsCarouselEntry);
				}
			}
			if (nm.containsKey("sports"))
			{
				if (Util.isEqual(WID_SPORTS, idName))
				{
					System.Object[] sportsCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
					sportsCarouselEntry[IDX_WIDGET_DATA_UID] = WID_SPORTS;
					sportsCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(201);
					sportsCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_SPORTS);
					
					sportsCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
					sportsCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
					sportsCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
					widgetList.put(WID_SPORTS, sportsCarouselEntry);
				}
			}
			if (nm.containsKey("business"))
			{
				if (Util.isEqual(WID_FINANCE, idName))
				{
					System.Object[] businessCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
					businessCarouselEntry[IDX_WIDGET_DATA_UID] = WID_FINANCE;
					businessCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(200);
					businessCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_FINANCE);
					
					businessCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
					businessCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
					businessCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
					widgetList.put(WID_FINANCE, businessCarouselEntry);
				}
			}
			if (nm.containsKey("entertainment"))
			{
				if (Util.isEqual(WID_ENTERTAINMENT, idName))
				{
					System.Object[] entCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
					entCarouselEntry[IDX_WIDGET_DATA_UID] = WID_ENTERTAINMENT;
					entCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(202);
					entCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_ENTERTAINMENT);
					
					entCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
					entCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
					entCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
					widgetList.put(WID_ENTERTAINMENT, entCarouselEntry);
				}
			}
		}
		
		/// <summary>
		/// Flickr is always accepted, with fixed ID, tracking ID and carousel position.
		/// </summary>
		private static void  addWidgetFlickr(Hashtable widgetList, System.Object[] widget)
		{
			System.Object[] flickrCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
			flickrCarouselEntry[IDX_WIDGET_DATA_UID] = WID_FLICKR;
			flickrCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(10);
			flickrCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_FLICKR);
			flickrCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
			flickrCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
			flickrCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
			widgetList.put(WID_FLICKR, flickrCarouselEntry);
		}
		
		/// <summary>
		/// Messenger is always accepted, at carousel position 20.
		/// </summary>
		private static void  addWidgetMessenger(Hashtable widgetList, System.Object[] widget)
		{
			System.Object[] messengerCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
			messengerCarouselEntry[IDX_WIDGET_DATA_UID] = WID_MESSENGER;
			messengerCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(8);
			messengerCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_MESSENGER);
			messengerCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
			messengerCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
			messengerCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
			widgetList.put(WID_MESSENGER, messengerCarouselEntry);
		}
		
		/// <summary>
		/// Mail is dropped only when PhoneConstants.MAIL_ON_STOP_HIDE is set and the mail service
		/// is stopped. It is the only built-in entry that sets the FLAGS slot, to 1.
		/// </summary>
		private static void  addWidgetMail(Hashtable widgetList, System.Object[] widget)
		{
			if (!PhoneConstants.MAIL_ON_STOP_HIDE || !RallaLin.s_rallalin.isMailServiceStopped())
			{
				System.Object[] mailCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
				mailCarouselEntry[IDX_WIDGET_DATA_UID] = WID_MAIL;
				mailCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(9);
				mailCarouselEntry[IDX_WIDGET_DATA_FLAGS] = new Integer(1);
				mailCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_MAIL);
				mailCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
				mailCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
				mailCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
				widgetList.put(WID_MAIL, mailCarouselEntry);
			}
		}
		
		/// <summary>
		/// Search is always accepted, at carousel position 1.
		/// </summary>
		private static void  addWidgetSearch(Hashtable widgetList, System.Object[] widget)
		{
			System.Object[] searchCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
			searchCarouselEntry[IDX_WIDGET_DATA_UID] = WID_SEARCH;
			searchCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(11);
			searchCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_SEARCH);
			searchCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
			searchCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
			searchCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
			widgetList.put(WID_SEARCH, searchCarouselEntry);
		}

		/// <summary>
		/// Slot 6 of the server array carries the galleries, each {title, path, Boolean}. Each
		/// gallery becomes an entry point into the gallery widget with a "path" attribute and
		/// priority 10 if the Boolean is true, 0 if not.
		/// </summary>
		private static void  addWidgetGallery(Hashtable widgetList, System.Object[] widget)
		{
			System.Object[] galleries = (System.Object[]) widget[6];
			System.Object[] eps = new System.Object[galleries.Length];
			int i = galleries.Length;
			while (i-- > 0)
			{
				System.Object[] galleryInfo = (System.Object[]) galleries[i];
				// [0] Titel, [1] Path, [2] Priority (with crosspoint)
				
				// create attributes with crosspoint information
				Vector attribs = new Vector();
				attribs.addElement(new System.String[]{"usecrosspoint", "true"});
				attribs.addElement(new System.String[]{"id", WID_GALLERY});
				attribs.addElement(new System.String[]{"path", (System.String) galleryInfo[1]});

				// create attributes part of entry point
				System.Object[] attributes = new System.Object[6];
				// Attributes go in slot 5 of a six-slot array, unlike the four-slot array used by
				// the local widget's default entry points.
				attributes[5] = attribs;
				
				eps[i] = new System.Object[]{galleryInfo[0], new Integer(((Boolean) galleryInfo[2]).booleanValue() ? 10 : 0), PanelController.smCreateUSI(WID_GALLERY, 0, 0), attributes};
			}
			
			System.Object[] mediaCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
			mediaCarouselEntry[IDX_WIDGET_DATA_UID] = WID_GALLERY;
			mediaCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = DataTracking.getInternalWidgetId(300);
			mediaCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(CP_GALLERY);
			mediaCarouselEntry[IDX_WIDGET_DATA_NAME] = widget[2];
			mediaCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = widget[3];
			mediaCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = widget[8];
			mediaCarouselEntry[IDX_WIDGET_DATA_ENTRY_POINTS] = eps;
			widgetList.put(WID_GALLERY, mediaCarouselEntry);
		}
		
		/// <summary>
		/// Builds a widget-type entry from a server array. Slot 6 holds {title, path, Boolean}
		/// entry points, slot 5 the default bubble, and the UID doubles as the tracking ID. Its
		/// carousel position comes after every entry already present.
		/// </summary>
		private void  addWidgetYMWDL(Hashtable widgetList, System.Object[] widget)
		{
			System.String uid = (System.String) widget[0];
			System.String name = (System.String) widget[2];
			System.Object[] eps = (System.Object[]) widget[6];
			System.String carouselIcons = (System.String) widget[3];
			System.Object[] bubbleData = (System.Object[]) widget[5];
			Boolean carouselFlag = (Boolean) widget[8];
			
			int carouselPosition = - 1;
			lock (WidgetManager.MUTEX)
			{
				carouselPosition = this.getFirstFreeCarouselPosition(widgetList);
				// Example: the highest position found is 9 (local), so 10 is returned and raised
				// to 31. A second widget added to the same list then gets 32.
				if (carouselPosition < YMDL_BASE_ID)
				{
					carouselPosition = YMDL_BASE_ID;
				}
			}
			
			System.Object[] eps2 = new System.Object[eps.Length];
			int i = eps.Length;
			while (i-- > 0)
			{
				System.Object[] ep = (System.Object[]) eps[i];
				// Titel, priority, path with QueryList attributes
				
				Vector attribs = new Vector();
				attribs.addElement(new System.String[]{"usecrosspoint", "true"});
				attribs.addElement(new System.String[]{"id", uid});
				attribs.addElement(new System.String[]{"path", (System.String) ep[1]});

				System.Object[] ep2 = new System.Object[6];
				ep2[5] = attribs;
				
				// Each entry point targets the widget's own base state (uid, 0, 0) and passes the
				// path through the crosspoint attributes.
				eps2[i] = new System.Object[]{ep[0], new Integer(((Boolean) ep[2]).booleanValue() ? 10 : 0), PanelController.smCreateUSI(uid, 0, 0), ep2};
			}
			System.Object[] searchCarouselEntry = new System.Object[ARRAY_LENGTH_WIDGET_DATA];
			searchCarouselEntry[IDX_WIDGET_DATA_UID] = uid;
			searchCarouselEntry[IDX_WIDGET_DATA_NAME] = name;
			searchCarouselEntry[IDX_WIDGET_DATA_ENTRY_POINTS] = eps2;
			searchCarouselEntry[IDX_WIDGET_DATA_ICON_URL] = carouselIcons;
			searchCarouselEntry[IDX_WIDGET_DATA_DEFAULT_BUBBLE] = bubbleData;
			searchCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_FLAG] = carouselFlag;
			searchCarouselEntry[IDX_WIDGET_DATA_CAROUSEL_POSITION] = new Integer(carouselPosition);
			searchCarouselEntry[IDX_WIDGET_DATA_TRACKING_ID] = uid;
			searchCarouselEntry[IDX_WIDGET_DATA_FLAGS] = null;
			widgetList.put(uid, searchCarouselEntry);
		}
		
		/// <summary>
		/// Returns one past the highest position in both the given list and the subscribed list, or
		/// 0 when both are null or empty. Every scanned array must have an Integer in its position
		/// slot.
		/// </summary>
		private int getFirstFreeCarouselPosition(Hashtable widgets)
		{
			int biggerThan = - 1;
			lock (WidgetManager.MUTEX)
			{
				if (widgets != null)
				{
					Enumeration elements = widgets.elements();
					while (elements.hasMoreElements())
					{
						System.Object[] widroot = (System.Object[]) elements.nextElement();
						int pos = ((Integer) widroot[IDX_WIDGET_DATA_CAROUSEL_POSITION]).intValue();
						if (pos > biggerThan)
						{
							biggerThan = pos;
						}
					}
				}
				if (s_subscribedWidgets != null)
				{
					Enumeration elements = s_subscribedWidgets.elements();
					while (elements.hasMoreElements())
					{
						System.Object[] widroot = (System.Object[]) elements.nextElement();
						int pos = ((Integer) widroot[IDX_WIDGET_DATA_CAROUSEL_POSITION]).intValue();
						if (pos > biggerThan)
						{
							biggerThan = pos;
						}
					}
				}
			}
			return (biggerThan + 1);
		}

		/// <summary>
		/// For each widget in oldWidgets that is missing from newWidgets, it deletes the persisted
		/// state, bubble data and stored entry points. It then deletes carousel and bubble icons
		/// referenced only by the old list. An empty or null old list does nothing.
		/// </summary>
		private void  cleanRMSOnReplaceOfWidgetList(Hashtable oldWidgets, Hashtable newWidgets)
		{
			if (oldWidgets == null || oldWidgets.isEmpty())
			{
				return ;
			}
			// The URLs are de-duplicated, so the single removeElement call below is enough to keep
			// an icon that is still in use.
			Vector icons = new Vector(5, 5);
			Vector bubbles = new Vector(5, 5);
			Enumeration it = oldWidgets.keys();
			while (it.hasMoreElements())
			{
				System.String uniqueID = (System.String) it.nextElement();
				System.Object[] wd = (System.Object[]) oldWidgets.get(uniqueID);
				System.Object[] wdBubble = (System.Object[]) wd[IDX_WIDGET_DATA_DEFAULT_BUBBLE];
				
				// remove non existant widgets
				if (newWidgets == null || !newWidgets.containsKey(uniqueID))
				{
					// A null newWidgets counts every old widget as removed.
					this.deletePersistentState(uniqueID);
					StorageManager.deleteDataObject_NE(STORAGE_ID_ENTRYPOINTS + uniqueID);
				}
				
				// store icons to remove
				System.Object value_Renamed = wd[IDX_WIDGET_DATA_ICON_URL];
				if (!icons.contains(value_Renamed))
				{
					icons.addElement(value_Renamed);
				}
				if (wdBubble != null)
				{
					value_Renamed = wdBubble[0];
					if (!bubbles.contains(value_Renamed))
					{
						bubbles.addElement(value_Renamed);
					}
				}
			}
			// remove new icons from delete list
			if (newWidgets != null)
			{
				// Any icon or bubble URL still referenced by a new widget is taken off the delete
				// lists.
				Enumeration it2 = newWidgets.keys();
				while (it2.hasMoreElements())
				{
					System.String uniqId = (System.String) it2.nextElement();
					System.Object[] wd = (System.Object[]) newWidgets.get(uniqId);
					System.Object[] wdBubble = (System.Object[]) wd[IDX_WIDGET_DATA_DEFAULT_BUBBLE];
					
					icons.removeElement(wd[IDX_WIDGET_DATA_ICON_URL]);
					if (wdBubble != null)
					{
						bubbles.removeElement(wdBubble[0]);
					}
				}
			}
			
			// These two shared icon URLs are never deleted.
			icons.removeElement("yicon://carousel/gallery");
			icons.removeElement("yicon://carousel/widget");
			IconManager.deleteCarouselIcons(icons);
			IconManager.deleteBubbleIcons(bubbles);
		}
		
		/// <summary>
		/// Checks the same sources, in the same order, as registerWidgets: the live list, then the
		/// staged update, then the stored list. A sync is needed when all are missing or the first
		/// one found has fewer than two entries.
		/// </summary>
		public static bool isWidgetListSyncRequired()
		{
			Hashtable subscribedWidgets = WidgetManager.s_subscribedWidgets;
			if (subscribedWidgets == null)
			{
				subscribedWidgets = (Hashtable) StorageManager.getDataObject_NE(RMS_SUBSCRIBED_WIDGETS_UPDATE);
			}
			if (subscribedWidgets == null)
			{
				subscribedWidgets = (Hashtable) StorageManager.getDataObject_NE(RMS_SUBSCRIBED_WIDGETS);
			}
			
			if (subscribedWidgets == null || subscribedWidgets.size() < 2)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Lock object for s_subscribedWidgets. Being static, it is shared by every caller, as the
		/// list itself is.
		/// </summary>
		private static readonly object MUTEX = new object();
		
		private static WidgetManager s_instance = null;
	}
}
