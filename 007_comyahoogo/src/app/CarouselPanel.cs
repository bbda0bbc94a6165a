using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.lang;
using javaNet.util;
using javax.microedition.lcdui;
using String = System.String;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The root of the state stack, widget "rallalin-carousel"; smFreeAllStates pushes one of its
	/// two states:
	/// - STATE_CAROUSEL, the first screen after start-up: the carousel (NavigationBar3) with the
	///   widgets shown on it; its open command enters the selected widget;
	/// - STATE_SETTINGS, "My Widgets": every registered widget, alphabetically (MODE_ALPHABETICAL)
	///   or newest first (MODE_NEWEST_FIRST); selecting one opens its settings screen.
	/// Each widget's settings screen appends the items of gsAppendSettingsItems (show on the
	/// carousel, delete the widget) and passes its component actions to gsComponentAction. Both
	/// changes go to the server through YahooManager; the answers come back to this panel.
	/// </summary>
	public class CarouselPanel : PanelController, ITicketListener
	{
		public const String s_widgetId = "rallalin-carousel";

		public const int STATE_CAROUSEL = 0;
		public const int STATE_SETTINGS = 1;

		/// <summary>The modes of STATE_SETTINGS: the order of the list.</summary>
		public const int MODE_ALPHABETICAL = 0;
		public const int MODE_NEWEST_FIRST = 1;

		// action ids of the controls this class creates
		private const int ACTION_OPEN_WIDGET_SETTINGS = 1;
		private const int ACTION_MODE_ALPHABETICAL = 2;
		private const int ACTION_MODE_NEWEST_FIRST = 3;
		private const int ACTION_SHOW_ON_CAROUSEL = 4;
		private const int ACTION_DELETE_WIDGET = 5;

		private const int TICKET_SET_CAROUSEL_FLAG = 1;
		private const int TICKET_UNSUBSCRIBE_WIDGET = 2;

		private static CarouselPanel s_instance = null;

		private bool m_carouselState = true;
		private int m_myWidgetsMode = MODE_ALPHABETICAL;
		/// <summary>The widget whose deletion waits for the user's answer: {id, name}.</summary>
		private String[] m_pendingDelete = null;

		private CarouselPanel()
		{
		}

		public static CarouselPanel getInstance()
		{
			lock (typeof(CarouselPanel))
			{
				if (s_instance == null)
				{
					s_instance = new CarouselPanel();
				}
				return s_instance;
			}
		}

		/// <summary>Whether the root state is the carousel (true) or My Widgets (false).</summary>
		public virtual bool isCarouselState()
		{
			return m_carouselState;
		}

		public virtual void setCarouselState(bool carouselState)
		{
			m_carouselState = carouselState;
		}

		public virtual int getMyWidgetsMode()
		{
			return m_myWidgetsMode;
		}

		public virtual void setMyWidgetsMode(int mode)
		{
			m_myWidgetsMode = mode;
		}

		////////////////
		// the screens

		public override Component getStateContent(System.Object[] currentUsi, System.Object data)
		{
			if (m_currentState == STATE_SETTINGS)
			{
				return createMyWidgetsLayout(smGetUSIModeId(currentUsi));
			}
			return createCarouselLayout();
		}

		private Layout createCarouselLayout()
		{
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			// SkinManager leaves the carousel's background to the carousel
			layout.m_backColor = ResolutionSkinData.graphics_background;
			FTIControl title = new FTIControl(Str.t[Str.CAROUSEL_TITLE], null, Fonts.CT_HEADER, -1, FTIControl.FLAG_IS_HEADER);
			title.setHorizontalAlignment(3);
			layout.addChild(title);
			NavigationBar3 navBar = NavigationBar3.getInstance();
			navBar.notifyPanelChange();
			layout.addChild(navBar);
			layout.selectItem(navBar);
			return layout;
		}

		private Layout createMyWidgetsLayout(int mode)
		{
			Layout layout = new Layout();
			layout.setLayoutListener(this);
			layout.setCommandListener(this);
			layout.setCommands(new Command[]{RallaLin.s_cmdGlobCarousel});

			FTIControl title = new FTIControl(Str.t[Str.MYWIDGETS_TITLE], null, Fonts.CT_HEADER, -1, FTIControl.FLAG_IS_HEADER);
			layout.addChild(title);

			ButtonControl alphabetical = new ButtonControl(Str.t[Str.MYWIDGETS_MODE_ALPHABETICAL], ButtonControl.FLAG_RADIO);
			alphabetical.setActionId(ACTION_MODE_ALPHABETICAL);
			alphabetical.setCheck(mode == MODE_ALPHABETICAL);
			layout.addChild(alphabetical);
			ButtonControl newestFirst = new ButtonControl(Str.t[Str.MYWIDGETS_MODE_NEWESTFIRST], ButtonControl.FLAG_RADIO);
			newestFirst.setActionId(ACTION_MODE_NEWEST_FIRST);
			newestFirst.setCheck(mode == MODE_NEWEST_FIRST);
			layout.addChild(newestFirst);

			WidgetDescriptor[] widgets = getMyWidgets(mode);
			if (widgets.Length == 0)
			{
				layout.addChild(new FTIControl(Str.t[Str.MYWIDGETS_NOWIDGETSFOUND], null, Fonts.CT_NORMAL, -1, 0));
			}
			for (int i = 0; i < widgets.Length; i++)
			{
				FTIControl item = new FTIControl(widgets[i].dispName, null, Fonts.CT_NORMAL, -1, FTIControl.ENABLE_SELECT);
				item.setActionId(ACTION_OPEN_WIDGET_SETTINGS);
				item.setAttribute(widgets[i].widgetID);
				layout.addChild(item);
			}
			return layout;
		}

		/// <summary>
		/// The registered widgets but the carousel and the portal, sorted by name, or newest
		/// (highest carousel position) first.
		/// </summary>
		internal static WidgetDescriptor[] getMyWidgets(int mode)
		{
			WidgetDescriptor[] all = WidgetManager.getInstance().getAllWidgetDescriptors();
			Vector list = new Vector();
			for (int i = 0; all != null && i < all.Length; i++)
			{
				if (!Util.isEqual(all[i].widgetID, s_widgetId) && !Util.isEqual(all[i].widgetID, "rallalin-yahoo"))
				{
					list.addElement(all[i]);
				}
			}
			WidgetDescriptor[] widgets = new WidgetDescriptor[list.size()];
			list.copyInto(widgets);
			if (mode == MODE_NEWEST_FIRST)
			{
				System.Array.Sort(widgets, delegate(WidgetDescriptor a, WidgetDescriptor b) { return b.carouselPosition.CompareTo(a.carouselPosition); });
			}
			else
			{
				System.Array.Sort(widgets, delegate(WidgetDescriptor a, WidgetDescriptor b) { return System.String.Compare(a.dispName, b.dispName, System.StringComparison.OrdinalIgnoreCase); });
			}
			return widgets;
		}

		public override bool componentAction(Layout layout, Component item)
		{
			if (base.componentAction(layout, item))
			{
				return true;
			}
			if (item == DialogBox.RESULT_YES && m_pendingDelete != null)
			{
				Ticket ticket = Ticket.getUserTicket(TICKET_UNSUBSCRIBE_WIDGET, this);
				ticket.userdata = m_pendingDelete[1];
				YahooManager.getInstance(true).unsubscribeWidget(ticket, m_pendingDelete[0]);
				m_pendingDelete = null;
				return true;
			}
			if (item == DialogBox.RESULT_NO || item == DialogBox.RESULT_CANCEL)
			{
				m_pendingDelete = null;
				return true;
			}
			switch (item.getActionId())
			{
				case ACTION_OPEN_WIDGET_SETTINGS:
					smPushState(smCreateUSI((String) item.getAttribute(), STATE_WIDGET_SETTINGS, 0), TRANSITION_UNDEFINED);
					return true;
				case ACTION_MODE_ALPHABETICAL:
				case ACTION_MODE_NEWEST_FIRST:
					setMyWidgetsMode(item.getActionId() == ACTION_MODE_ALPHABETICAL ? MODE_ALPHABETICAL : MODE_NEWEST_FIRST);
					smReplaceState(smCreateUSI(s_widgetId, STATE_SETTINGS, m_myWidgetsMode), TRANSITION_UNDEFINED);
					return true;
			}
			return false;
		}

		public override void commandAction(Command cmd, Displayable disp)
		{
			if (cmd == RallaLin.s_cmdGlobCarousel)
			{
				RallaLin.backToCarousel();
				return;
			}
			if (cmd == NavigationBar3.s_cmdOpen)
			{
				NavigationBar3.getInstance().actionCmd(null);
				return;
			}
			base.commandAction(cmd, disp);
		}

		////////////////
		// the items every widget's settings screen shows

		/// <summary>
		/// Appends to a widget's settings screen: a check box "show on the carousel" and, for a
		/// widget that is not one of the stock widgets, a "delete widget" button.
		/// </summary>
		public static void gsAppendSettingsItems(Layout layout, String widgetId)
		{
			WidgetManager widgetManager = WidgetManager.getInstance();
			ButtonControl onCarousel = new ButtonControl(Str.t[Str.CMD_MYWIDGETS_SHOW_ON_CAROUSEL], ButtonControl.FLAG_CHECKBOX);
			onCarousel.setActionId(ACTION_SHOW_ON_CAROUSEL);
			onCarousel.setCheck(widgetManager.isWidgetVisible(widgetId));
			layout.addChild(onCarousel);
			if (!widgetManager.isStockWidget(widgetId))
			{
				ButtonControl delete = new ButtonControl(Str.t[Str.CMD_MYWIDGETS_DELETE_WIDGET]);
				delete.setActionId(ACTION_DELETE_WIDGET);
				layout.addChild(delete);
			}
		}

		/// <summary>
		/// Handles the items of gsAppendSettingsItems; false for any other item. The check box is
		/// already toggled by the layout; the server is asked to change the carousel, and the
		/// check box is set back if it refuses. Deleting asks the user first.
		/// </summary>
		public static bool gsComponentAction(Layout layout, Component item, String widgetId)
		{
			if (item == null)
			{
				return false;
			}
			switch (item.getActionId())
			{
				case ACTION_SHOW_ON_CAROUSEL:
				{
					bool show = ((ButtonControl) item).getCheck();
					Ticket ticket = Ticket.getUserTicket(TICKET_SET_CAROUSEL_FLAG, getInstance());
					ticket.userdata = item;
					YahooManager.getInstance(true).setWidgetCarouselFlag(ticket, widgetId, show);
					return true;
				}
				case ACTION_DELETE_WIDGET:
				{
					WidgetDescriptor wd = WidgetManager.getInstance().getWidgetDescriptor(widgetId);
					String name = (wd != null) ? wd.dispName : widgetId;
					getInstance().m_pendingDelete = new String[]{widgetId, name};
					DialogBox.Show(getInstance(), Util.buildString(Str.t[Str.MYWIDGETS_DELETE_WIDGET_DLG_QUERY], new System.Object[]{name}), DialogBox.YES | DialogBox.NO);
					return true;
				}
			}
			return false;
		}

		public virtual void ticketReturned(Ticket ticket, int errorCode, String string_Renamed)
		{
			if (Ticket.getTicketStateID(ticket) == TICKET_SET_CAROUSEL_FLAG)
			{
				if (errorCode != AbstractManager.TICKET_RC_SUCCESS)
				{
					ButtonControl onCarousel = (ButtonControl) ticket.userdata;
					onCarousel.setCheck(!onCarousel.getCheck());
					SkinManager.inst().redrawScreen();
					if (errorCode != AbstractManager.TICKET_RC_CANCELED)
					{
						DialogBox.Show(this, Str.t[Str.GENERAL_ERROR], DialogBox.OK_CENTER);
					}
				}
				return;
			}
			if (Ticket.getTicketStateID(ticket) == TICKET_UNSUBSCRIBE_WIDGET)
			{
				if (errorCode == AbstractManager.TICKET_RC_SUCCESS)
				{
					NavigationBar3.getInstance().notifyPanelChange();
					RallaLin.backToMyWidgets();
					DialogBox.Show(this, Util.buildString(Str.t[Str.MYWIDGETS_DELETE_WIDGET_DLG_SUCCESS], new System.Object[]{ticket.userdata}), DialogBox.OK_CENTER);
				}
				else if (errorCode != AbstractManager.TICKET_RC_CANCELED)
				{
					DialogBox.Show(this, Util.buildString(Str.t[Str.MYWIDGETS_DELETE_WIDGET_DLG_FAILURE], new System.Object[]{ticket.userdata}), DialogBox.OK_CENTER);
				}
			}
		}

		////////////////
		// PanelController

		public override String getWidgetId()
		{
			return s_widgetId;
		}

		public override String getDataTrackingWidgetId()
		{
			return DataTracking.getInternalWidgetId(DataTracking.INTERNAL_WIDGET_CARROUSAL);
		}

		public override String getDataTrackingProperty()
		{
			return DataTracking.getInternalProperty(DataTracking.INTERNAL_PROP_CARROUSAL);
		}

		public override void enteringState(System.Object[] currentUsi, System.Object data, System.Object[] previousUsi, int returnValue, System.Object returnData, int stateAction, int flags, bool visible)
		{
			m_carouselState = (m_currentState == STATE_CAROUSEL);
			// A start straight to the carousel gets its bars here: RallaLin.initializeState
			// installs them for the other widgets only.
			SkinManager.inst().setCommandBar(RallaLin.s_skinMenuBar);
			SkinManager.inst().setStatus(RallaLin.getStatusBar());
			if (m_currentState == STATE_SETTINGS)
			{
				m_myWidgetsMode = smGetUSIModeId(currentUsi);
			}
		}

		public override void leavingState(System.Object[] currentUsi, System.Object data, int stateAction, int flags)
		{
		}

		public override short getPlacementID()
		{
			return 0;
		}

		public override String getOneSearchContext()
		{
			return "";
		}

		public override String getCarouselImageName()
		{
			return null;
		}

		public override String getTitle()
		{
			return Str.t[m_currentState == STATE_SETTINGS ? Str.MYWIDGETS_TITLE : Str.CAROUSEL_TITLE];
		}

		public override void freePanelResources()
		{
			NavigationBar3.getInstance().freeResourcesForResolutionSwitch();
		}

		public override bool isManagerInstanceUsed(AbstractManager manager)
		{
			return false;
		}

		public override bool restoreState(System.Object[] usi, System.Object data, bool noUpdate)
		{
			smPushState(usi, TRANSITION_UNDEFINED, data);
			return true;
		}

		public override bool handleCallKey()
		{
			if (m_currentState == STATE_CAROUSEL)
			{
				NavigationBar3.getInstance().actionCmd(null);
				return true;
			}
			return false;
		}
	}
}
