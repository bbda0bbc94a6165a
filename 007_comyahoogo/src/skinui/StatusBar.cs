/*
 * Shows the top status bar: the current panel's title, a notification alert, a busy animation
 * during background work, and an optional clock. The StatusBar base class holds the shared state,
 * such as the active panel, explicit title, alert status and label, and background-process flag,
 * plus a static loading-screen flag. It turns each change into an on* hook, which does nothing in
 * the base. StatusBarJ2ME paints the bar itself and registers timed animations with SkinManager by
 * ID. SkinManager then calls prepareAnimationFrame to advance state, getAnimationCoordinates to
 * get the area to redraw, and paintAnim to draw it. StatusBarWM instead pushes a title string to
 * the display's status title and animates trailing dots with a periodic UITimerThread task.
 * setActivePanel must be called before any path that reads m_pc while m_title is null.
 */
using System;

using Display = javax.microedition.lcdui.Display;
using Graphics = javax.microedition.lcdui.Graphics;
using Image = javax.microedition.lcdui.Image;
using Command = javax.microedition.lcdui.Command;
using PanelController = com.yahoo.go.app.PanelController;
using RallaLin = com.yahoo.go.app.RallaLin;
using PhoneConstants = com.yahoo.go.util.PhoneConstants;
using Util = com.yahoo.go.util.Util;

namespace com.yahoo.go.skinui
{
	/// <summary>
	/// StatusBar displays statusbar.
	/// Display is duty of StatusBar and it's subclasses,
	/// but updating values and perioding display is duty of caller.
	/// 
	/// caller may call updateStatus() periodically.
	/// 
	/// </summary>
	public class StatusBar : Component
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;
		
		/// <summary>
		/// This is static, so every constructor call reloads the same shared alert image.
		/// </summary>
		public static Image s_imAlert = null;
		
		protected internal bool m_adShown;
		
		protected internal PanelController m_pc = null;
		protected internal bool m_bBackgroundProcess = false;
		protected internal bool m_bBackgroundProcessAnimationSuppressed = false;
		protected internal bool m_alertOnOff;
		
		protected internal string m_title = null;
		
		public const int AT_GENERAL = 1;
		protected internal int m_style = NO_SYTLE;
		
		/// <summary>
		/// Alert state as used below: 0 means no alert, 1 means blinking, 2 means steady, and 4
		/// means ended. Only a showNotification call with a null label sets it back to 0.
		/// </summary>
		protected internal int m_nAlertStatus = 0;
		protected internal long m_nAlertStartTime = 0L;
		
		public const int SK_WC_LABEL_STYLE = 1;
		
		protected internal string m_sNotificationLabel = null;
		protected internal bool m_showSeconds = false;
		
		public const int NO_SYTLE = 0;
		
		/// <summary>
		/// Set to true while a full screen loading operation is under way
		/// to relay the fact to the status bar through setLoadingScreenRunning(true/false)
		/// </summary>
		protected internal static bool s_bLoadingScreenRunning = false;

		public StatusBar()
		{
			s_imAlert = SkinManager.skinImage("nalert_car.png");
			m_alertOnOff = true;
		}
		
		public override bool handleCallKey()
		{
			return false;
		}

		public override void handleDeleteKey()
		{
		}

		/// <summary>
		/// override by subclasses
		/// </summary>
		public override void paint(Graphics g)
		{
		}

		public virtual void startClock()
		{
		}

		public virtual void stopClock()
		{
		}

		public virtual void setLoadingScreenRunning(bool isRunning)
		{
			s_bLoadingScreenRunning = isRunning;
		}

		public virtual void setActivePanel(PanelController pc)
		{
			// A new panel clears any explicit title, so the panel's widget title is used until
			// setTitle is called again.
			m_title = null;
			
			m_pc = pc;
		}

		public virtual void setBackgroundProcess(bool bActive)
		{
			// The early return means the hook runs once per on/off change, so animations are not
			// registered twice.
			if (m_bBackgroundProcess == bActive)
			{
				return ;
			}
			m_bBackgroundProcess = bActive;
			m_bBackgroundProcessAnimationSuppressed = false;
			onSetBackgroundProcess(bActive);
		}

		public virtual void onSetBackgroundProcess(bool bActive)
		{
		}

		public virtual void showNotification(int nType, string sLabel)
		{
			if (sLabel != null)
			{
				// With no status bar registered in SkinManager, the alert is marked as ended at
				// once and no label is kept.
				if (SkinManager.inst().getStatus() == null)
				{
					m_nAlertStatus = 4;
					m_sNotificationLabel = null;
				}
				else
				{
					m_sNotificationLabel = sLabel;
					m_nAlertStatus = 1;
					m_alertOnOff = true;
					// This start time drives the alert timing: the icon blinks for the first 3000
					// ms, then stays steady, and ends at 6000 ms.
					m_nAlertStartTime = javaNet.lang.System.currentTimeMillis();
				}
			}
			else
			{
				m_sNotificationLabel = null;
				m_nAlertStatus = 0;
			}
			onShowNotification(nType, sLabel);
			SkinManager.inst().redrawControl(this);
		}

		public virtual void onShowNotification(int nType, string sLabel)
		{
		}

		public virtual void panelChanged()
		{
			onPanelChanged();
		}

		public virtual void onPanelChanged()
		{
		}

		public virtual void setTitle(string title)
		{
			m_title = title;
			onSetTitle(title);
		}

		public virtual void onSetTitle(string title)
		{
		}

		public virtual void startMemory()
		{
		}

		public virtual void stopMemory()
		{
		}

		public virtual void startDataTrackingInfo()
		{
		}

		public virtual void stopDataTrackingInfo()
		{
		}

		public virtual void updateStatus()
		{
			string title = m_title != null?m_title:m_pc.getWidgetTitle();
			if (s_bLoadingScreenRunning)
			{
				title = Str.t[1257];
			}
			if (title != null)
			{
				string[] frags = Util.split(title, '\t');
				title = frags[0];
			}
		}

		public virtual void setStyle(int style)
		{
			m_style = style;
		}

		public virtual int getStyle()
		{
			return m_style;
		}

		public virtual void initialiseFontColor(int color)
		{
		}

		public virtual void reloadImages()
		{
		}

		public virtual void setTitleImageIcon(Image titleImage)
		{
			onTitleImageIconChanged(titleImage);
		}

		public virtual void onTitleImageIconChanged(Image titleImage)
		{
		}
	}
	
	public class StatusBarJ2ME : StatusBar
	{
		// these need to be added to the StatusBarWM, too!
		internal const int ID_BACKGROUND = 0;
		internal const int ID_CLOCK = 128;
		internal const int ID_MEMORY = 2;
		internal const int ID_ALERT = 4;
		internal const int ID_DATATRACKINGINFO = 8;

		private Image m_rallalinImg;
		private int m_animheight;
		
		/// <summary>
		/// Flipped on each background animation frame, so the large image swaps between the left
		/// and right offsets.
		/// </summary>
		private bool m_PendulumLeft;
		private Image[] m_anim_img;
		private int m_animwidth;
		
		private int m_left_offset;
		private int m_right_offset;
		private int m_height_offset;
		
		internal long SPEED_ALERT_ANIM = 300L;
		internal long SPEED_BACKGROUND_ANIM = 1000L;
		
		internal long SPEED_CLOCK_ANIM = 30000L;
		private int m_rightClockOffset;
		
		private int m_maxClockWidth;
		private string m_clockTime = "";
		
		private Image m_replIcon = null;//AUI-Icon: time to replace the YBang icon in the status bar by the top half of the side menu icon
		
		public StatusBarJ2ME()
		{
			m_rallalinImg = SkinManager.skinImage("icn_ybang_sml.png");
			m_rightClockOffset = 0;
			
			//Animation preloading
			m_anim_img = new Image[2];
			m_anim_img[0] = SkinManager.inst().getSkinImage(ResolutionSkinData.animation_large);
			m_anim_img[1] = SkinManager.inst().getSkinImage(ResolutionSkinData.animation_small);
			
			m_PendulumLeft = true;
			
			m_animwidth = m_rallalinImg.getWidth();
			// This is the full vertical extent of the animation, used to centre it: the two image
			// widths plus the skin's vertical gap.
			m_animheight = m_anim_img[0].getWidth() + m_anim_img[1].getWidth() + ResolutionSkinData.Animation_V_distance;
			
			// Example: an icon 20 wide, a small image 6 wide, a large image 8 wide and an H offset
			// of 2 give a left offset of 10+3-2-8 = 3. The right offset below is 10-3+2 = 9, so
			// the large image swings between x 3 and x 9.
			m_left_offset = (m_animwidth >> 1) + (m_anim_img[1].getWidth() >> 1) - ResolutionSkinData.Animation_H_offset - m_anim_img[0].getWidth();
			
			m_right_offset = (m_animwidth >> 1) - (m_anim_img[1].getWidth() >> 1) + ResolutionSkinData.Animation_H_offset;
			
			m_height_offset = ResolutionSkinData.Animation_V_distance + m_anim_img[1].getWidth();
			
			recalcClockPosition();
		}
		
		public override void resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			recalcClockPosition();
		}
		
		private void recalcClockPosition()
		{
			string timeFormat = Str.t[m_showSeconds?1361:1360];
			// Filling the time format with two-digit zeros and "am" gives a sample string whose
			// width reserves room for the clock text.
			string longestCaseString = Util.buildString(timeFormat, new object[]{"00", "00", "am", "00", "00"});
			m_maxClockWidth = Fonts.getWidth(longestCaseString, 1);
		}
		
		/// <summary>
		/// This reloads the icon and animation images but keeps the offsets and sizes computed in
		/// the constructor.
		/// </summary>
		public override void reloadImages()
		{
			m_rallalinImg = SkinManager.skinImage("icn_ybang_sml.png");
			m_rightClockOffset = 0;
			
			//Animation preloading
			m_anim_img = new Image[2];
			m_anim_img[0] = SkinManager.inst().getSkinImage(ResolutionSkinData.animation_large);
			m_anim_img[1] = SkinManager.inst().getSkinImage(ResolutionSkinData.animation_small);
		}
		
		public override void paint(Graphics g)
		{
			if (RallaLin.s_rallalin.m_splashIsVisible)
			{
				return ;
			} //Just do nothing while Splash Screen animation in this method
			
			//--------------------- classic statusBar painting
			
			int rallalinWidth = ResolutionSkinData.LAYOUT_STANDARD_MARGIN;
			m_adShown = false;
			
			if (!m_adShown)
			{
				m_bBackgroundProcessAnimationSuppressed = false;
			}

            if (!s_bLoadingScreenRunning && PhoneConstants.ShowStatusBarClock)
			{
				// The -2 tells prepareAnimationFrame to compute the time only if no clock text
				// exists yet, so a full repaint reuses the last time set by the clock timer.
				prepareAnimationFrame(ID_CLOCK, - 2);
				// Translate is relative, so subtracting getTranslateX makes the result absolute.
				// The clock is placed right-aligned, and the next call restores the origin to m_x.
				g.translate(m_x + m_width - m_maxClockWidth - m_rightClockOffset - g.getTranslateX(), 0);
				doPaintClock(g);
				g.translate(m_x - g.getTranslateX(), 0);
			}

			int carouselOffset = 0;
			// In this style, the first command's label is drawn right-aligned in a 60-pixel box at
			// the right edge of the display, shortened if wider, and 70 pixels are taken from the
			// title width. Any exception is swallowed so the rest of the bar still paints.
			if ((m_style & AT_GENERAL) != 0)
			{
				try
				{
					Command carouselCmd = SkinManager.inst().getCommandBar().getCommand(0);
					if (carouselCmd != null)
					{
						g.translate(-g.getTranslateX(), 0);
						g.setColor(ResolutionSkinData.general_CommandBar_CarouselRight_UpperBackground_color);
						g.fillRect(ResolutionSkinData.Display_Width - 60, 0, 60, m_height);
	
						string carouselLabel = carouselCmd.getLabel();
						int len = Fonts.getWidth(carouselLabel, 0);
						if (len > 60)
						{
							carouselLabel = Fonts.getShortenString(carouselLabel, 60, 0);
						}
						Fonts.drawString(carouselLabel, 0, ResolutionSkinData.general_CommandBar_CarouselRight_Font_color, (len > 60?ResolutionSkinData.Display_Width - 60:(ResolutionSkinData.Display_Width - len)), 0, g);
						carouselOffset = 70;
						g.translate(m_x - g.getTranslateX(), 0);
					}
				}
				catch (System.Exception)
				{
				}
			}
			
			if (m_pc != null)
			{
				// The left icon is drawn only when no background work is running or the loading
				// screen is up. Alert status 0 shows the replacement icon, centred vertically, or
				// else the default icon; any other status shows the alert icon.
				if (!m_bBackgroundProcess || s_bLoadingScreenRunning)
				{
					if (m_nAlertStatus == 0)
					{
						// render the app icon
						if (m_replIcon != null)
						{
							g.drawImage(m_replIcon, 0, m_height / 2, Graphics.VCENTER | Graphics.LEFT);
							rallalinWidth = m_replIcon.getWidth() + 2;
						}
						else if (m_rallalinImg != null)
						{
							g.drawImage(m_rallalinImg, 0, 0, Graphics.TOP | Graphics.LEFT);
							rallalinWidth = m_rallalinImg.getWidth() + 2;
						}
					}
					else
					{
						paintAlert(g);
					}
				}
			}
			
			// While an alert is blinking (status 1), the busy animation is not drawn over it.
			if (m_nAlertStatus != 1 && !s_bLoadingScreenRunning && m_bBackgroundProcess)
			{
				renderBackAnim(g);
			}
			
			// The title always starts at least past the default icon's width plus 2, even when a
			// narrower replacement icon is drawn.
			if (m_rallalinImg.getWidth() + 2 > rallalinWidth)
			{
				rallalinWidth = m_rallalinImg.getWidth() + 2;
			}

			if (m_pc != null)
			{
				int fontid = Fonts.getSkinFont(8);
				int fontColor = Fonts.getSkinColor(8);
				
				// Example: a width of 240, an icon area of 22, a clock width of 50 and a carousel
				// offset of 70 leave 98 pixels for the title.
				int iMaxTitleLength = m_width - rallalinWidth - m_maxClockWidth - carouselOffset;
				
				// This centres the text vertically; for non-native fonts the line spacing is also
				// subtracted.
				int fontdy = ((m_height - Fonts.getHeight(fontid)) / 2) - (Fonts.useNativeFonts()?0:Fonts.getLineSpacing(fontid));
				if (m_sNotificationLabel != null)
				{
					string label = m_sNotificationLabel;
					Fonts.drawString(Fonts.getShortenString(label, iMaxTitleLength, fontid), fontid, fontColor, rallalinWidth, fontdy, g);
				}
				else
				{
					string title = m_title != null?m_title:m_pc.getWidgetTitle();
					if (s_bLoadingScreenRunning)
					{
						title = Str.t[1257];
					}
					if (title != null)
					{
						// Only the part before the first tab is shown.
						string[] frags = Util.split(title, '\t');
						if (frags.Length > 1)
						{
							title = frags[0];
						}
						
						Fonts.drawString(Fonts.getShortenString(title, iMaxTitleLength, fontid), fontid, fontColor, rallalinWidth, fontdy, g);
					}
				}
			}
		}
		
		private void renderBackAnim(Graphics g)
		{
			int startAnimHeight = (m_height >> 1) - (m_animheight >> 1);
			// This clears the icon area first, so the previous pendulum frame does not remain.
			restoreBackground(g, 0, 0, m_animwidth, m_height);

			// While the loading screen runs, the static icon is drawn in place of the animation.
			if (s_bLoadingScreenRunning)
			{
				if (m_pc != null && m_rallalinImg != null)
				{
					g.drawImage(m_rallalinImg, 0, 0, Graphics.TOP | Graphics.LEFT);
				}
				return ;
			}
			// The small image is centred at the top of the stack, and the large image hangs below
			// it on the side the pendulum flag chooses.
			g.drawImage(m_anim_img[1], m_animwidth >> 1, startAnimHeight, Graphics.TOP | Graphics.HCENTER);
			
			if (m_PendulumLeft)
			{
				g.drawImage(m_anim_img[0], m_left_offset, startAnimHeight + m_height_offset, Graphics.TOP | Graphics.LEFT);
			}
			else
			{
				g.drawImage(m_anim_img[0], m_right_offset, startAnimHeight + m_height_offset, Graphics.TOP | Graphics.LEFT);
			}
			
			g.translate(0, m_y - g.getTranslateY());
		}
		
		private void paintAlert(Graphics g)
		{
			long curTime = javaNet.lang.System.currentTimeMillis() - m_nAlertStartTime;
			restoreBackground(g, 0, 0, s_imAlert.getWidth(), m_height);
			
			// For the first 3000 ms the icon is drawn only on the blink-on phase. After that it is
			// drawn steadily, and from 6000 ms the alert also ends and its animation is
			// unregistered.
			if (curTime <= 3000)
			{
				if (m_alertOnOff)
				{
					g.drawImage(s_imAlert, 0, m_height / 2, Graphics.VCENTER | Graphics.LEFT);
				}
			}
			else
			{
				if (curTime >= 6000)
				{
					if (m_nAlertStatus != 4)
					{
						m_nAlertStatus = 4;
						m_sNotificationLabel = null;
						SkinManager.inst().unregisterAnimation(ID_ALERT, this);
					}
				}
				g.drawImage(s_imAlert, 0, m_height / 2, Graphics.VCENTER | Graphics.LEFT);
			}
		}
		
		public override bool paintAnim(int ID, Graphics g)
		{
			// Frames for a status bar that is not the current one are ignored.
			if (this != SkinManager.inst().getStatus())
			{
				return true;
			}
			
			// The background frame returns at once. The alert frame is painted and then falls
			// through, and the other IDs are skipped while the loading screen runs.
			if (ID == ID_BACKGROUND && m_nAlertStatus != 1)
			{
				renderBackAnim(g);
				return true;
			}

			if (ID == ID_ALERT)
			{
				paintAlert(g);
			}

			if (s_bLoadingScreenRunning)
			{
				return true;
			}

            if (ID == ID_CLOCK && PhoneConstants.ShowStatusBarClock)
			{
				paintClock(g);
			}
			
			if (ID_MEMORY == ID)
			{
				paintMemory(g);
			}
			if (ID_DATATRACKINGINFO == ID)
			{
				paintDataTrackingInfo(g);
			}
			return true;
		}
		
		private void paintMemory(Graphics g)
		{
			// Garbage collection runs before reading memory so the free figure is current. The
			// three values are in thousands of bytes, shown as total-free=used.
			javaNet.lang.System.gc();
			
			int statusScreenWidth = ResolutionSkinData.Display_Width / 2;
			//do not draw freemem on it's own layer
			g.setColor(0xffffff);
			g.fillRect(0, 0, statusScreenWidth, 18);
			long total = Runtime.getRuntime().totalMemory() / 1000;
			long free = Runtime.getRuntime().freeMemory() / 1000;
			long usedMem = total - free;
			Fonts.drawString("" + total + "-" + free + "=" + usedMem, 0, 0, 3, 0, g);
		}
		
		private void paintDataTrackingInfo(Graphics g)
		{
			int statusScreenWidth = ResolutionSkinData.Display_Width - 30;
			g.setColor(0xffffff);
			g.fillRect(0, 0, statusScreenWidth, 18);
			Fonts.drawString(com.yahoo.go.util.DataTracking.getTrackingInfo(), 0, 0, 3, 0, g);
		}
		
		private void paintClock(Graphics g)
		{
			doPaintClock(g);
		}

		private void doPaintClock(Graphics g)
		{
			if (PhoneConstants.ShowStatusBarClock)
			{
				int fontid = Fonts.getSkinFont(1);
				int color = Fonts.getSkinColor(1);
				
				// clear the background first
				restoreBackground(g, 0, 0, m_maxClockWidth, m_height - 1);
				
				int dy = (m_height - Fonts.getHeight(fontid)) / 2;
				Fonts.drawString(m_clockTime, fontid, color, 0, dy, g);
			}
		}

		/// <summary>
		/// This override is a little trick to avoid updating the animation while the ad-splash is being shown.
		/// The clock will therefore have a slight delay until it fires up again when an ad is detected.
		/// </summary>
		public override int[] getAnimationCoordinates(int id)
		{
			if (id == 0 && m_bBackgroundProcess)
			{
				if (!m_bBackgroundProcessAnimationSuppressed)
				{
					if (!m_adShown || !ResolutionSkinData.SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING)
					{
						// The rectangle is {x, y, width, height}. All -1 values, as returned
						// below, mean there is no area to redraw.
						int[] r = new int[]{m_x, 0, m_animwidth, m_height - 1};
						return r;
					}
				}
				return new int[]{- 1, - 1, - 1, - 1};
			}
			else
			{
				if (id == ID_ALERT)
				{
					// This is the alert icon's width plus one pixel, over the full bar height at
					// the bar's position.
					int width = s_imAlert.getWidth() + 1;
					int[] retRect = new int[]{m_x, m_y, width, m_height};
					return retRect;
				}
	            else if (PhoneConstants.ShowStatusBarClock && id == ID_CLOCK)
				{
					int[] r = new int[]{m_x + m_width - m_maxClockWidth - m_rightClockOffset, m_y, m_maxClockWidth, m_height - 1};
					return r;
				}
				else if (id == ID_MEMORY)
				{
					//draw freemem on it's own layer
					int statusScreenWidth = ResolutionSkinData.Display_Width / 2;
					int[] r = new int[]{statusScreenWidth, 0, statusScreenWidth, 18};
					return r;
				}
				else if (id == ID_DATATRACKINGINFO)
				{
					int statusScreenWidth = ResolutionSkinData.Display_Width - 30;
					// Example: a display 240 wide gives a 210-wide strip starting at x 15, centred
					// across the screen.
					int offsetScreenWidth = (ResolutionSkinData.Display_Width - statusScreenWidth) / 2;
					int[] r = new int[]{offsetScreenWidth, 0, statusScreenWidth, 18};
					return r;
				}
				return new int[]{- 1, - 1, - 1, - 1};
			}
		}

		public override bool prepareAnimationFrame(int id, long time_since_last_call)
		{
			if (id == ID_BACKGROUND)
			{
				m_PendulumLeft = !m_PendulumLeft;
			}
			
			// Each alert frame flips the blink phase. At 3000 ms the status becomes steady, and at
			// 6000 ms the alert ends: it is unregistered, the label is cleared and the bar is
			// redrawn.
			if (id == ID_ALERT)
			{
				m_alertOnOff = !m_alertOnOff;
				long moo = javaNet.lang.System.currentTimeMillis() - m_nAlertStartTime;
				if (moo >= 3000)
				{
					m_nAlertStatus = 2;
					if (moo >= 6000)
					{
						SkinManager.inst().unregisterAnimation(ID_ALERT, this);
						m_nAlertStatus = 4;
						m_sNotificationLabel = null;
						SkinManager.inst().redrawControl(this);
						return false;
					}
				}
			}
			
            if (PhoneConstants.ShowStatusBarClock && id == ID_CLOCK)
			{
				if (SkinManager.inst().getStatus() == null)
				{
					return false;
				}
				
				//ensure that we don't re-calculate the clock (hence display again) while we're in the carousel
				if (time_since_last_call != - 2 || m_clockTime.Length == 0)
				{
					// The calendar and time formatting run under a lock on the Util type.
					lock (typeof(Util))
					{
						m_clockTime = Util.getTimeString(Util.getCalendar(null), m_showSeconds);
					}
				}
			}
			
			return true;
		}
		
		public virtual bool adShown()
		{
			return m_adShown;
		}
		
		public virtual void restoreBackground(Graphics g, int x, int y, int w, int h)
		{
			if (SkinManager.s_backgroundImageTop == null)
			{
				g.setColor(SkinManager.inst().getSkinColor(ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_top));
				g.fillRect(x, y, w, h);
			}
			else
			{
				// The top background image is tiled to the right from x in steps of its own width,
				// and each tile is drawn at y without clipping to h.
				for (int offset = 0; offset < w; offset += SkinManager.s_backgroundImageTop.getWidth())
				{
					g.drawImage(SkinManager.s_backgroundImageTop, x + offset, y, Graphics.LEFT | Graphics.TOP);
				}
			}
		}
		
		public override void startClock()
		{
			if (PhoneConstants.ShowStatusBarClock)
			{
				SkinManager.inst().registerAnimation(ID_CLOCK, this, SPEED_CLOCK_ANIM);
			}
		}
		
		public override void stopClock()
		{
			if (PhoneConstants.ShowStatusBarClock)
			{
				SkinManager.inst().unregisterAnimation(ID_CLOCK, this);
			}
		}
		
		public override void startMemory()
		{
			SkinManager.inst().registerAnimation(ID_MEMORY, this, 1000);
		}
		
		public override void stopMemory()
		{
			SkinManager.inst().unregisterAnimation(ID_MEMORY, this);
		}
		
		public override void startDataTrackingInfo()
		{
			SkinManager.inst().registerAnimation(ID_DATATRACKINGINFO, this, 3000);
		}
		
		public override void stopDataTrackingInfo()
		{
			SkinManager.inst().unregisterAnimation(ID_DATATRACKINGINFO, this);
		}
		
		public override void onSetBackgroundProcess(bool bActive)
		{
			if (bActive)
			{
				// The animation is registered only for the current status bar. It is always
				// unregistered, and the current bar is redrawn so the last pendulum frame is
				// erased.
				if (SkinManager.inst().getStatus() == this)
				{
					SkinManager.inst().registerAnimation(ID_BACKGROUND, this, SPEED_BACKGROUND_ANIM);
				}
			}
			else
			{
				SkinManager.inst().unregisterAnimation(ID_BACKGROUND, this);
				if (SkinManager.inst().getStatus() == this)
				{
					SkinManager.inst().redrawControl(this);
				}
			}
		}

		public override void onShowNotification(int nType, string sLabel)
		{
			// This uses the same condition as showNotification: a label shown while a status bar
			// exists starts the blinking alert, and anything else stops it.
			if (sLabel != null && SkinManager.inst().getStatus() != null)
			{
				SkinManager.inst().registerAnimation(ID_ALERT, this, SPEED_ALERT_ANIM);
			}
			else
			{
				SkinManager.inst().unregisterAnimation(ID_ALERT, this);
			}
			SkinManager.inst().redrawControl(this);
		}

		public override void onTitleImageIconChanged(Image titleImage)
		{
			m_replIcon = titleImage;
			SkinManager.inst().redrawControl(this);
		}
	}
	
	public class StatusBarWM : StatusBar
	{
		public StatusBarWM()
		{
		}
		
		public override void resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
		}
		
		public override void initialiseFontColor(int color)
		{
		}
		
		public override void paint(Graphics g)
		{
			// erase background
			restoreBackground(g, 0, 0, m_width, m_height);

			if (RallaLin.s_rallalin.m_splashIsVisible)
			{
				return ;
			} //Just do nothing while Splash Screen animation in this method
			
			int color = Fonts.getSkinColor(0);
			Fonts.drawString(myFinalTitle == null ? "" : myFinalTitle, 0, color, 0, 0, g);
		}

		public virtual void restoreBackground(Graphics g, int x, int y, int w, int h)
		{
			// The WM bar erases to black instead of the skin background.
			g.setColor(0);
			g.fillRect(x, y, w, h);
		}
		
		/// <summary>
		/// This is static and shared, holding the UITimerThread task ID; -1 means no dot task is
		/// scheduled.
		/// </summary>
		internal static int s_backTaskID = - 1;

		public override void onSetBackgroundProcess(bool bActive)
		{
			if (bActive)
			{
				m_dots = 0;
				// Starting at zero dots switches updateTitle to the loading text. The periodic
				// task then calls executeTimer to add dots.
				s_backTaskID = UITimerThread.registerPeriodicTask(this, 0, SPEED_BACKGROUND_ANIM, null);
			}
			else
			{
				UITimerThread.cancelTask(s_backTaskID);
				s_backTaskID = - 1;
				// A dot count of -1 switches updateTitle back to the real status string.
				m_dots = - 1;
				updateTitle();
			}
		}
		
		internal int SPEED_BACKGROUND_ANIM = 1000;
		private string myFinalTitle = "";
		
		public virtual void updateTitle()
		{
			string t;
			if (m_dots >= 0)
			{
				t = Str.t[85];
				// Trailing periods are stripped and m_dots periods are added back, so the text
				// grows from no dots to three. "Loading" is the fallback when no text is found.
				t = t == null?"Loading":t.TrimEnd(new char[]{'.'});
				for (int i = 0; i < m_dots; i++)
				{
					t += ".";
				}
			}
			else
			{
				t = getStatusString();
			}
			// The title goes to the display's status title rather than being painted by this
			// control.
			Display.getDisplay(null).SetStatusTitle(t);
		}

		public override void onPanelChanged()
		{
			// m_pc must be set here. Going through setTitle triggers onSetTitle, which calls
			// updateTitle.
			m_title = m_pc.getWidgetTitle();
			setTitle(m_title);
		}
		
		public virtual string getStatusString()
		{
			// An explicit title takes priority over the panel title, the loading-screen text
			// overrides both, and only the part before the first tab is kept.
			string title = m_title != null?m_title:m_pc.getWidgetTitle();
			if (s_bLoadingScreenRunning)
			{
				title = Str.t[1257];
			}
			if (title != null)
			{
				string[] frags = Util.split(title, '\t');
				title = frags[0];
			}
			
			return title;
		}
		
		public override void onSetTitle(string title)
		{
			updateTitle();
		}

		public override void executeTimer(object[] userdata)
		{
			// The dot count cycles 0, 1, 2, 3 and back to 0.
			m_dots = (++m_dots) % 4;
			updateTitle();
		}
		
		private int m_dots = - 1;
	}
}
