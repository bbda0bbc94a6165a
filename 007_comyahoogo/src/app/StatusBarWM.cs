/*
 * Status bar that does not draw its title in its own area; it passes the title to the display with
 * Display.SetStatusTitle. While background work runs, a periodic UITimerThread task calls
 * executeTimer, which cycles a dot count from 0 to 3 and rebuilds a loading text ending in that
 * many dots. When the work stops, the task is cancelled and the normal status string from
 * getStatusString is restored. Panel changes and setTitle both go through updateTitle.
 */
using System;
using javax.microedition.lcdui;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using Platform;

namespace com.yahoo.go.app
{
	public class StatusBarWM : StatusBar
	{
		internal int SPEED_BACKGROUND_ANIM = 1000;
		/// <summary>
		/// -1 means no background work; 0 to 3 is the number of trailing dots shown.
		/// </summary>
		private int m_dots = -1;
		private string myFinalTitle = "";
		/// <summary>
		/// Static task id shared by all instances; -1 when no task is registered.
		/// </summary>
		internal static int s_backTaskID = -1;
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
			DebugHelper.log(8192, "StatubsBar paint " + m_x + " " + m_y + " " + m_width + " " + m_height);
			restoreBackground(g, 0, 0, m_width, m_height);
			if (RallaLin.s_rallalin.m_splashIsVisible) return;
			Fonts.drawString(myFinalTitle == null ? "" : myFinalTitle, 0, Fonts.COL_HEADER, 0, 0, g);
		}

		public virtual void restoreBackground(Graphics g, int x, int y, int w, int h)
		{
			g.setColor(0x000000);
			g.fillRect(x, y, w, h);
		}

		public override void onSetBackgroundProcess(bool bActive)
		{
			if (bActive)
			{
				m_dots = 0;
				s_backTaskID = UITimerThread.registerPeriodicTask(this, 0, SPEED_BACKGROUND_ANIM, null);
			}
			else
			{
				UITimerThread.cancelTask(s_backTaskID);
				s_backTaskID = -1;
				m_dots = -1;
				updateTitle();
			}
		}
		public virtual void updateTitle()
		{
			string title;
			if (m_dots >= 0)
			{
				title = Str.t[242];
				if (title == null)
				{
					title = "Loading";
				}
				else
				{
					// Trailing dots are trimmed so that m_dots sets the exact count. Example:
					// "Loading..." with m_dots 2 becomes "Loading..".
					title = title.TrimEnd('.');
				}
				for (int i = 0; i < m_dots; i++)
				{
					title += ".";
				}
			}
			else
			{
				title = getStatusString();
			}
			Display.getDisplay(null).SetStatusTitle(title);
		}

		public override void onPanelChanged()
		{
			// Copies the panel's widget title into m_title, then setTitle reaches updateTitle
			// through onSetTitle; m_pc must be set.
			this.m_title = this.m_pc.getWidgetTitle();
			setTitle(m_title);
		}

		public override void onSetTitle(string title)
		{
			updateTitle();

		}



		public override void executeTimer(object[] userdata)
		{
			// Cycles the dot count 1, 2, 3, 0 on each timer tick and updates the shown title.
			m_dots++;
			if (m_dots > 3) m_dots = 0;
			updateTitle();
		}


	}
}
