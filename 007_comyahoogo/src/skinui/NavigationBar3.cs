using Graphics = javax.microedition.lcdui.Graphics;
using Canvas = javax.microedition.lcdui.Canvas;
using Command = javax.microedition.lcdui.Command;

using com.yahoo.go.app;

namespace com.yahoo.go.skinui
{
	/// <summary>
	/// The navigation bar of the carousel: one icon per visible widget, in the order of the widget
	/// registry (the positions WidgetManager.findWidgetPosition counts). The selected widget shows
	/// its name in a bubble above the row; the open command enters it, and the entry points of the
	/// selected widget are offered as further commands.
	/// </summary>
	public class NavigationBar3:Component, ILayoutListener
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;
		
		// the bubble fades this many ms after startFade
		private const int FADE_DELAY = 2000;
		
		private static NavigationBar3 s_instance = null;
		private static int s_activeItem = 0;
		private static bool s_widgetCommandsChanged = true;
		
		public static Command s_cmdOpen = null;
		
		private WidgetDescriptor[] m_widgets = new WidgetDescriptor[0];
		private ImageHolder[] m_icons = null;
		private FTIControl m_bubble = null;
		private bool m_bubbleVisible = true;
		private Command[] m_commands = null;
		
		private NavigationBar3()
		{
			s_cmdOpen = new CommandEx(Str.t[Str.CMD_OPEN], 5, 0, -1);
		}
		
		public static NavigationBar3 getInstance()
		{
			if (s_instance == null)
			{
				s_instance = new NavigationBar3();
			}
			return s_instance;
		}
		
		/// <summary>
		/// Selects the widget at the given position of the bar; kept until the bar is built.
		/// </summary>
		public static void setActiveItem(int position)
		{
			s_activeItem = position;
			if (s_instance != null)
			{
				s_instance.reloadBubbleData();
			}
			s_widgetCommandsChanged = true;
		}
		
		/// <summary>
		/// The entry points of a widget changed: the commands are rebuilt when next asked for.
		/// </summary>
		public static void setWidgetCommandsChanged()
		{
			s_widgetCommandsChanged = true;
		}
		
		public virtual int getSelectedIndex()
		{
			return s_activeItem;
		}
		
		/// <summary>
		/// The registered widgets changed: reads the visible ones again.
		/// </summary>
		public virtual void notifyPanelChange()
		{
			WidgetDescriptor[] widgets = WidgetManager.getInstance().getAllVisibleWidgetDescriptors();
			m_widgets = (widgets == null) ? new WidgetDescriptor[0] : widgets;
			if (s_activeItem >= m_widgets.Length)
			{
				s_activeItem = m_widgets.Length - 1;
			}
			if (s_activeItem < 0 && m_widgets.Length > 0)
			{
				s_activeItem = 0;
			}
			s_widgetCommandsChanged = true;
			freeResourcesForResolutionSwitch();
			loadImages();
			reloadBubbleData();
			invalidate();
		}
		
		public virtual void loadImages()
		{
			m_icons = new ImageHolder[m_widgets.Length];
			for (int i = 0; i < m_widgets.Length; i++)
			{
				m_icons[i] = IconManager.getImageHolder(m_widgets[i].carouselIcons, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML);
			}
		}
		
		public virtual void freeResourcesForResolutionSwitch()
		{
			if (m_icons != null)
			{
				for (int i = 0; i < m_icons.Length; i++)
				{
					if (m_icons[i] != null)
						m_icons[i].release();
				}
			}
			m_icons = null;
			m_bubble = null;
		}
		
		/// <summary>
		/// The bubble shows the selected widget's bubble data (template A or B), else its name.
		/// </summary>
		public virtual void reloadBubbleData()
		{
			WidgetDescriptor wd = getSelectedWidget();
			object[] d = (wd == null) ? null : WidgetManager.getInstance().getBubbleData(wd.widgetID);
			if (d == null && wd != null)
				d = WidgetManager.getInstance().createStandardBubbleData(wd.widgetID);
			bool a = d != null && d.Length == WidgetManager.ARRAY_LENGTH_BUBBLE_DATA_TEMPLATE_A;
			string text = (d == null) ? null : (a ? "{i:0}" + d[3] + (d[4] == null ? "" : "\n" + d[4]) + (d[7] == null ? "" : "\n{I:1}" + d[7]) : "{i:0}{I:1}" + d[4] + (d[5] == null ? "" : "\n" + d[5]));
			object[] images = (d == null) ? null : new object[]{d[a ? 2 : 1], d[a ? 6 : 2]};
			for (int i = 0; images != null && i < images.Length; i++)
			{
				if (images[i] is byte[])
					images[i] = new ImageHolder((byte[]) images[i]);
			}
			m_bubble = (wd == null) ? null : new FTIControl((d == null) ? wd.dispName : text, images, Fonts.CT_POPUP, -1, FTIControl.FLAG_UNSELECTABLE);
			if (m_bubble != null)
			{
				m_bubble.setHorizontalAlignment(3);
			}
			m_bubbleVisible = true;
		}
		
		/// <summary>
		/// Hides the bubble a moment later.
		/// </summary>
		public virtual void startFade()
		{
			m_bubbleVisible = true;
			UITimerThread.registerOneTimeTask(this, FADE_DELAY, null);
		}
		
		public override void executeTimer(object[] userdata)
		{
			m_bubbleVisible = false;
			invalidate();
		}
		
		private WidgetDescriptor getSelectedWidget()
		{
			if (s_activeItem < 0 || s_activeItem >= m_widgets.Length)
				return null;
			return m_widgets[s_activeItem];
		}
		
		/// <summary>
		/// Enters the selected widget: at an entry point for its commands, else at its first state.
		/// </summary>
		public virtual void actionCmd(Command cmd)
		{
			WidgetDescriptor wd = getSelectedWidget();
			if (wd == null)
				return;
			// the commands the user saw: a change of the entry points since then builds new ones
			Command[] commands = m_commands ?? getCommands();
			object[] entryPoints = wd.getEntryPoints();
			for (int i = 1; cmd != null && entryPoints != null && i < commands.Length && i - 1 < entryPoints.Length; i++)
			{
				if (commands[i] == cmd)
				{
					object[] ep = (object[]) entryPoints[i - 1];
					PanelController.smPushState((object[]) ep[WidgetDescriptor.ENTRYPOINT_IDX_USI], PanelController.TRANSITION_UNDEFINED, ep[WidgetDescriptor.ENTRYPOINT_IDX_DATA]);
					return;
				}
			}
			PanelController.smPushState(PanelController.smCreateUSI(wd.widgetID, 0, 0), PanelController.TRANSITION_UNDEFINED);
		}
		
		/// <summary>
		/// The open command, then one command per entry point of the selected widget, then the
		/// global commands.
		/// </summary>
		public override Command[] getCommands()
		{
			if (m_overridenCommands != null)
				return m_overridenCommands;
			if (s_widgetCommandsChanged || m_commands == null)
			{
				WidgetDescriptor wd = getSelectedWidget();
				object[] entryPoints = (wd == null) ? null : wd.getEntryPoints();
				int num = (entryPoints == null) ? 0 : entryPoints.Length;
				m_commands = new Command[3 + num];
				m_commands[0] = s_cmdOpen;
				for (int i = 0; i < num; i++)
				{
					object[] ep = (object[]) entryPoints[i];
					m_commands[i + 1] = new CommandEx((string) ep[WidgetDescriptor.ENTRYPOINT_IDX_TEXT], 1, i + 1, -1);
				}
				// RallaLin.addGlobalCommands leaves the carousel's root state out: the bar offers
				// the global commands there itself (More: portal, My Widgets, Help, Exit; Search).
				CommandEx more = new CommandEx(Str.t[74], new Command[]{RallaLin.s_cmdGlobYahoo, RallaLin.s_cmdGlobMyWidgets, RallaLin.s_cmdGlobHelp, RallaLin.s_cmdGlobExit}, 4, 95, -1);
				more.m_flags = 2;
				m_commands[1 + num] = more;
				m_commands[2 + num] = RallaLin.s_cmdGlobOneSearch;
				s_widgetCommandsChanged = false;
			}
			return m_commands;
		}
		
		public override void commandAction(Command cmd, javax.microedition.lcdui.Displayable disp)
		{
			actionCmd(cmd);
		}
		
		public override bool onKeyPressed(int keyCode, int gameAction)
		{
			if (m_widgets.Length == 0)
				return false;
			if (gameAction == Canvas.LEFT || gameAction == Canvas.RIGHT)
			{
				int step = (gameAction == Canvas.LEFT) ? -1 : 1;
				setActiveItem((s_activeItem + step + m_widgets.Length) % m_widgets.Length);
				// the soft keys and menu show the entry points of the widget now selected
				SkinManager.inst().invalidateCommands();
				SkinManager.inst().redrawControl(this);
				return true;
			}
			if (gameAction == Canvas.FIRE)
			{
				actionCmd(null);
				return true;
			}
			return false;
		}
		
		public override bool handleCallKey()
		{
			return false;
		}
		
		public override void handleDeleteKey()
		{
		}
		
		public override bool isFocusable()
		{
			return true;
		}
		
		public override int getPreferredHeight()
		{
			int bubble = (m_bubble == null) ? 0 : Fonts.getHeight(Fonts.getSkinFont(Fonts.CT_POPUP)) + 2 * ResolutionSkinData.FTI_STANDARD_MARGIN_TB;
			return bubble + ResolutionSkinData.Widget_Icon_Size_SML + 2 * ResolutionSkinData.IMAGE_MARGIN + ResolutionSkinData.NAV_BAR_ICONS_VERT_OFFSET;
		}
		
		public override void paint(Graphics g)
		{
			if (m_icons == null)
				loadImages();
			int iconSize = ResolutionSkinData.Widget_Icon_Size_SML;
			int cell = iconSize + 2 * ResolutionSkinData.IMAGE_MARGIN;
			// redrawn alone when the selection moves: the old bubble and frame are painted over
			g.setColor(ResolutionSkinData.graphics_background);
			g.fillRect(0, 0, m_width, m_height);
			int bubbleHeight = 0;
			if (m_bubble != null)
			{
				bubbleHeight = m_bubble.getPreferredHeight();
				if (m_bubbleVisible)
				{
					m_bubble.resize(m_x, m_y, m_width, bubbleHeight);
					m_bubble.paint(g);
				}
			}
			// the row is centred, and scrolled so that the selected icon is always shown
			int perRow = System.Math.Max(1, m_width / cell);
			int first = System.Math.Max(0, System.Math.Min(s_activeItem - perRow / 2, m_widgets.Length - perRow));
			int count = System.Math.Min(perRow, m_widgets.Length - first);
			int x = (m_width - count * cell) / 2;
			int y = bubbleHeight + ResolutionSkinData.NAV_BAR_ICONS_VERT_OFFSET;
			for (int i = first; i < first + count; i++)
			{
				bool selected = (i == s_activeItem);
				if (selected && m_focused)
				{
					SkinManager.drawBoxEx(g, x, y, cell, cell, SkinManager.FRM_LAYOUT_SELECTION);
				}
				if (m_icons[i] != null)
				{
					m_icons[i].draw(g, x + ResolutionSkinData.IMAGE_MARGIN, y + ResolutionSkinData.IMAGE_MARGIN, selected);
				}
				x += cell;
			}
		}
		
		////////////////
		// ILayoutListener: dialogs opened for the bar
		
		public virtual bool componentAction(Layout layout, Component item)
		{
			return false;
		}
		
		public virtual void selectionExceeds(Layout layout, bool bTop)
		{
		}
		
		public virtual void selectionChanged(Layout layout, Component item)
		{
		}
	}
}
