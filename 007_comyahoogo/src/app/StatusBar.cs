/*
 * Base status-bar component that keeps the bar's state: the explicit title, the active panel, a
 * background-process flag, a style bit set and a bitmask of notification signs with an alert
 * status and start time. Public setters such as setBackgroundProcess, showNotificationSign,
 * setTitle and panelChanged update that state and then call an empty virtual on* hook, which
 * subclasses override to register animations or refresh their output. The display title comes from
 * the explicit title if one is set, else from the active panel's widget title; the loading screen
 * replaces it with a fixed table string, and only the text before the first tab character is kept.
 */
using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
    using com.yahoo.go.skinui;
    using com.yahoo.go.util;
    using Platform;

    using Image = javax.microedition.lcdui.Image;


    public class StatusBar : Component
    {
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// The two sign types are separate bits, so both can be set at once in
        /// m_nShowNotificationSigns, giving the value 3.
        /// </summary>
        public const int AT_MAIL_NEW = 1;
        public const int AT_TRAFFIC_ALERT = 2;
        /// <summary>
        /// Bit tested in m_style; StatusBarJ2ME draws a command label box when it is set outside
        /// panel mode.
        /// </summary>
        public const int SK_WC_LABEL_STYLE = 1;

        public const int NO_SYTLE = 0;
        protected internal bool m_adShown;
        protected internal bool m_alertOnOff;
        protected internal PanelController m_pc = null;
        protected internal bool m_bBackgroundProcess = false;
        protected internal bool m_bBackgroundProcessAnimationSuppressed = false;
        protected internal string m_title = null;
        protected internal int m_style = NO_SYTLE;
        /// <summary>
        /// Set to 1 when a sign is shown and to 0 when the last sign is hidden; StatusBarJ2ME moves
        /// it to 2 and then 4 as the alert ages.
        /// </summary>
        protected internal int m_nAlertStatus = 0;
        /// <summary>
        /// Milliseconds from currentTimeMillis at the last sign shown; StatusBarJ2ME measures blink
        /// and expiry times from it.
        /// </summary>
        protected internal long m_nAlertStartTime = 0L;
        public static Image s_imAlert = null;
        /// <summary>
        /// Bitmask of the AT_* sign types that are currently shown.
        /// </summary>
        protected internal int m_nShowNotificationSigns = 0;
        protected internal bool m_showSeconds = false;
        /// <summary>
        /// Static, so one loading-screen state is shared by every status bar instance.
        /// </summary>
        protected internal static bool s_bLoadingScreenRunning = false;

        /// <summary>
        /// Handle the Call key in this control.
        /// </summary>
        /// <returns>True if the key was handled, otherwise false.</returns>
        override public bool handleCallKey()
        {
            // not implemented
            return false;
        }


        /// <summary>
        /// Handle the Delete key in this control.
        /// </summary>
        override public void handleDeleteKey()
        {
            // not implemented
        }


        override public void paint(Graphics g)
        {

        }


        public StatusBar()
        {
            // The alert image is stored in a static field, so constructing any instance reloads it
            // for all of them.
            s_imAlert = SkinManager.skinImage("nalert_stat.png");
            m_alertOnOff = true;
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
            // Clearing the explicit title lets the new panel's widget title be used until setTitle
            // is called again.
            m_title = null;
            this.m_pc = pc;
        }

        public virtual PanelController getActivePanel()
        {
            return m_pc;
        }

        public void setBackgroundProcess(bool bActive)
        {
            // Setting the same state again returns early, so the hook does not run twice for one
            // state.
            if (m_bBackgroundProcess == bActive) return;

            m_bBackgroundProcess = bActive;
            // The suppression flag is cleared on every change, so each new background run starts
            // unsuppressed.
            m_bBackgroundProcessAnimationSuppressed = false;
            onSetBackgroundProcess(bActive);
        }

        public virtual void onSetBackgroundProcess(bool bActive)
        {
        }

        public void showNotificationSign(int nType, bool bShow)
        {
            // Showing a sign that is already set, or hiding one that is not set, does nothing: no
            // hook and no redraw. Example: with signs 1, showNotificationSign(1, true) returns
            // here.
            if (bShow && (m_nShowNotificationSigns & nType) != 0) return;
            if (!bShow && (m_nShowNotificationSigns & nType) == 0) return;

            if (bShow)
            {
                m_nShowNotificationSigns |= nType;
            }
            else
            {
                m_nShowNotificationSigns &= ~nType;
            }

            // Showing any new sign restarts the alert at status 1 with a fresh start time. Hiding
            // resets the status only when no sign is left: with signs 3, hiding 1 leaves 2 and
            // keeps the status.
            if (bShow)
            {
                m_nAlertStatus = 1;
                m_alertOnOff = true;
                m_nAlertStartTime = javaNet.lang.System.currentTimeMillis();
            }
            else if (m_nShowNotificationSigns == 0)
            {
                m_nAlertStatus = 0;
            }
            // The hook runs before the redraw, so a subclass can register or unregister its
            // animation first.
            onShowNotificationSign(nType, bShow);
            SkinManager.inst().redrawControl(this);
        }

        public virtual void onShowNotificationSign(int nType, bool bShow)
        {
        }

        public void panelChanged()
        {
            onPanelChanged();
        }

        public virtual void onPanelChanged()
        {
        }

        public void setTitle(string title)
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

        public virtual void updateStatus()
        {
            // The explicit title wins over the panel title; when m_title is null, m_pc must be
            // set.
            string title = m_title != null ? m_title : m_pc.getWidgetTitle();

            if (s_bLoadingScreenRunning)
            {
                title = Str.t[842];
            }

            if (title != null)
            {
                string[] arrTmp = Util.split(title, (char)0x09);
                title = arrTmp[0];
            }
        }

        /// <summary>
        /// Returns the same title that painting uses: explicit or panel title, the loading-screen
        /// text while it runs, and only the part before the first tab. Example: "Mail\tnew" gives
        /// "Mail".
        /// </summary>
        public virtual string getStatusString()
        {
            string title = m_title != null ? m_title : m_pc.getWidgetTitle();

            if (s_bLoadingScreenRunning)
            {
                title = Str.t[842];
            }

            if (title != null)
            {
                string[] arrTmp = Util.split(title, (char)0x09);
                title = arrTmp[0];
            }

            return title;
        }

        /// <summary>
        /// Style is a bit set; StatusBarJ2ME checks it against SK_WC_LABEL_STYLE.
        /// </summary>
        public virtual void setStyle(int style)
        {
            m_style = style;
        }

        public virtual int getStyle()
        {
            return (m_style);
        }

        public virtual void initialiseFontColor(int color)
        {
        }
        public virtual void reloadImages()
        {
        }
    }
}
