/*
 * Shows a full-screen startup canvas with a gradient background, an optional logo, a mode-specific
 * message and a time-based progress bar, and runs a background thread that keeps repainting it
 * until the master thread calls quit. The master thread drives it through startMode, setMode,
 * showUpdate and quit. Each of these sets shared fields and pulses m_syncObject, so the render
 * loop in run wakes before its one-second wait ends. The bar's fill comes from elapsed time
 * divided by the startup duration saved on the previous launch, not from measured work. Error and
 * update modes draw softkey labels and react to keys and taps; they can end the application or
 * hand initialization to a new thread. When run leaves its loop it either exits the application or
 * makes SkinManager current and pulses s_syncObject, so a waiting quit can return.
 */
namespace com.yahoo.go.app
{
	using System;
	using System.Threading;

	using Util = com.yahoo.go.util.Util;
	using YHttp = com.yahoo.go.net.YHttp;
	using PhoneConstants = com.yahoo.go.util.PhoneConstants;
	using StorageManager = com.yahoo.go.util.StorageManager;
	using SkinManager = com.yahoo.go.skinui.SkinManager;
	using ResolutionSkinData = com.yahoo.go.skinui.ResolutionSkinData;
	using Str = com.yahoo.go.skinui.Str;
	using Fonts = com.yahoo.go.skinui.Fonts;

	using Font = javax.microedition.lcdui.Font;
	using Graphics = javax.microedition.lcdui.Graphics;
	using Displayable = javax.microedition.lcdui.Displayable;
	using Canvas = javax.microedition.lcdui.Canvas;
	using Image = javax.microedition.lcdui.Image;
	using Integer = javaNet.lang.Integer;
	using JavaSystem = javaNet.lang.System;
	using Vector = javaNet.util.Vector;

    /*
    * The class Splash, is a render task for the splash screen, that will be shown during application initialisation,
    * it is an class which runs in it's own thread. It renders the splash screen, and progress bar.
    * The thread in this class continuously renders it unless it's been told to quit.
    * The modes available are as defined below. The thread is aware of these modes and will render appropriatly the things that
    * the master thread wants it to report on, be it fatal initialisation errors or prompting the user for imminent updates.
    * 
    * The master thread will call the quit method once it has finished it's initialisation.
    */
    public class SplashScreen : Canvas , IThreadRunnable
    {
        /// <summary>
        /// Created fresh by startMode, waited on by quit until run pulses it in its final block,
        /// then set to null by quit; it is the hand-off that lets quit block until the render
        /// thread has switched the display.
        /// </summary>
        private static Object s_syncObject = null;

        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// Besides selecting what paint draws, setMode copies the current mode value into
        /// m_minVisible_Time, so each mode number is also the minimum milliseconds the render loop
        /// stays up after entering that mode: MODE_START holds it 2501 ms, MODE_EXIT only 5 ms.
        /// </summary>
        public const int MODE_EMPTY = -1;
        public const int MODE_FIRST_SCREEN = 2500;
        public const int MODE_START = 2501;
        internal const int MODE_FTU_SCREEN = 2502;
        public const int MODE_EXIT = 5;
        public const int MODE_UNSUPPORTED_DEVICE = 7500;
        public const int MODE_RUNTIME_RESOLUTIONCHANGE = 1500;
        public const int MODE_DEVICE_FULL = 8;
        public const int MODE_RMS_INIT_FAILS = 9;
        public const int MODE_QUIT = 0;
        public const int MODE_ALLOWED_RESOLUTION_CHANGE = 2;
        public const int MODE_INIT_LOADING_FAILED = 6;
        public const int MODE_DEFAULT_URL_IS_MISSING = 7;
        public const int MODE_INIT_INITIALIZATION_FAILED = 11;
        public const int MODE_UPDATE_CLIENT = 4;
        private const int TEXT_SPACING_BIG_DEVICES = 15;
        private const int TEXT_SPACING_SMALL_DEVICES = 10;
        /// <summary>
        /// Longest time in milliseconds that run waits between frames; setMode, loadLogo and quit
        /// pulse m_syncObject to wake it earlier.
        /// </summary>
        private const long ANIMATION_DELAY = 1000;
        /// <summary>
        /// Startup duration assumed on a first start with no stored resolution data;
        /// paintProgressBar stretches the full bar over this many milliseconds, so it fills after
        /// 60 seconds.
        /// </summary>
        private const int DEVICE_STARTUP_TIME_FTU = 60000;
        /// <summary>
        /// Duration used when no earlier startup time was stored; with it the bar reaches 100
        /// percent after 15 seconds.
        /// </summary>
        private const int DEVICE_STARTUP_TIME_NORMAL = 15000;

        /// <summary>
        /// Both sizes start unset and are first computed in the constructor as a share of the
        /// screen height, then may be replaced by stored values in startMode.
        /// </summary>
        public static int s_bar_frame_height = -1;
        public static int s_bar_height = -1;
        /// <summary>
        /// Default colours in 0xRRGGBB form for the bar frame fill, the frame outline and the two
        /// gradient ends of the filled part; startMode can override each one from stored data.
        /// </summary>
        public static int s_bar_frame_bg = 0xC2D9E6;
        public static int s_bar_frame_bg_line = 0xA5AFB9;
        public static int s_bar_top = 0x9261A0;
        public static int s_bar_bottom = 0x4E2363;

        /// <summary>
        /// Background gradient ends and text colour; startMode overrides them first from its
        /// arguments and then from stored initial data, so stored values win.
        /// </summary>
        private static int s_startColor = 0xB4C7D7;
        private static int s_endColor = 0xF2F6FF;
        private static int s_font_color = 0x092379;

        /// <summary>
        /// Shared message list filled by log and capped at 1000 entries.
        /// </summary>
        private static Vector logArray = null;

        /// <summary>
        /// Singleton reference built by inst; quit and run reset it to null so the next inst call
        /// creates a new canvas.
        /// </summary>
        public static SplashScreen s_inst;
        /// <summary>
        /// Render thread. It is non-null while the loop runs, which startMode uses to switch modes
        /// instead of starting a second thread, and which quit checks before waiting.
        /// </summary>
        private SupportClass.ThreadClass m_thread;

        /// <summary>
        /// m_mode is what paint draws. While it is MODE_RUNTIME_RESOLUTIONCHANGE, setMode stores
        /// requests in m_desiredMode instead, and sizeChanged later moves that value back into
        /// m_mode.
        /// </summary>
        private int m_mode = MODE_EMPTY;
        private int m_desiredMode = MODE_EMPTY;
        /// <summary>
        /// The loop in run continues while m_keepOnRunning is true or m_minTimeElapsed is false, so
        /// quit clearing the first still leaves the screen up until the minimum time for the mode
        /// has passed.
        /// </summary>
        private bool m_keepOnRunning;
        private bool m_minTimeElapsed;
        /// <summary>
        /// Minimum visible time in milliseconds, compared in run against the time since
        /// m_entryTime.
        /// </summary>
        private int m_minVisible_Time;
        /// <summary>
        /// Set by setMode, loadLogo and paint when a whole-screen repaint is needed; run clears it
        /// before calling repaint.
        /// </summary>
        private bool m_fullPaint = false;
        /// <summary>
        /// Cleared at the start of paint and set by paintProgressBar while the bar is below 100
        /// percent; run repaints only the bar rectangle while it is true.
        /// </summary>
        private bool m_progressShown = false;
        /// <summary>
        /// Stays -1 until calculateProgressBarValues runs. paintProgressBar uses the -1 to compute
        /// the geometry lazily, and paint compares this width with the clip width to detect a
        /// bar-only repaint.
        /// </summary>
        private int m_bar_frame_width = -1;
        /// <summary>
        /// Monitor used to wake the render thread; holding it also makes logo loading and its
        /// repaint request a single step.
        /// </summary>
        private object m_syncObject = new object();
        public static bool s_purgeRMS;
        private Image m_logo;
        private string m_username;
        /// <summary>
        /// Screen size cached by the constructor and sizeChanged; calculateProgressBarValues and
        /// pointerPressed read these instead of calling getWidth.
        /// </summary>
        public static int s_screenHeight;

        public static int s_screenWidth;

        /// <summary>
        /// True from startMode until the render loop hands the display over or quit finishes.
        /// </summary>
        public static bool s_splashScreenIsActive;

        /// <summary>
        /// Guards the decision in run and blockDisplayCall about whether this canvas is made
        /// current, so a block and the render thread's setCurrent cannot interleave.
        /// </summary>
        public Object s_displaySync = new Object();

        /// <summary>
        /// Milliseconds that a full bar represents; set by startMode from the stored startup time
        /// and raised to DEVICE_STARTUP_TIME_FTU for first-start screens.
        /// </summary>
        private static int m_last_duration;
        private static long m_current_start_up; // do not use as instance variable since it's being saved between Hide- and showNotify

        /// <summary>
        /// Bar frame rectangle, inner bar width and margin, all derived in
        /// calculateProgressBarValues from the cached screen size.
        /// </summary>
        private int m_bar_frame_x;

        private int m_bar_frame_y;

        private int m_bar_width;

        private int m_bar_margin;

        private int m_logArrayRow = 0;
        private int m_logArrayColumn = 0;

        // indicates that the display controller select has been called and this means that the play routine should not call getDisplay (an not reset it).
        private bool m_blockGetDisplay;

        /// <summary>
        /// Time the current mode was entered; reset by setMode and at the start of run.
        /// </summary>
        internal long m_entryTime;
        /// <summary>
        /// True when no stored initial data was found or it lacked the frame colour;
        /// MODE_FIRST_SCREEN only shows its message in that case.
        /// </summary>
        private bool m_clientFirstStart;

        //indicates that callSerially has been queued after the last redraw in splash mode and it's time to execute the queued methods
        public static bool s_callSerially;

        // Update MODE
        private bool m_updateIsMandatory;
        /// <summary>
        /// Together with m_updateIsMandatory this decides which softkey labels are drawn and what
        /// centerAction and rightKeyAktion do; m_updateUrl is both shown in the message and opened
        /// by centerAction.
        /// </summary>
        private bool m_settingsAvailable;
        private string m_updateUrl;

        // scrollable startup messages
        private int m_textPosition;
        /// <summary>
        /// m_textPosition is the first wrapped line drawn in scrollable text, m_textLength is the
        /// wrapped line count (or -1 when everything fits), and m_possibleTextLength is how many
        /// lines fit. drawString sets the last two and handleScrolling moves the first.
        /// </summary>
        private int m_textLength;
        private int m_possibleTextLength;

        /// <summary>
        /// True between showNotify and hideNotify; sizeChanged only ends a resolution change while
        /// the canvas is shown.
        /// </summary>
        private static bool s_shown;
        //Nokia s60v3 with fw 5.X and 2.X somehow missed WindowSizeChange events sometimes at application startup
        private bool m_checkOrientationInShowNotifiy;

        //
        // This is singleton class, please only acccess this classes instance by utilising this call
        //
        public static SplashScreen inst()
        {
            // Creates the canvas on first use; after quit or run have cleared s_inst, the next
            // call builds a new one with fresh fields.
            if (s_inst == null)
                s_inst = new SplashScreen();
            return s_inst;
        }

        /// <summary> Splash Screen Constructor, switches to full screen mode and sets the initial values for the progress bar.
        /// </summary>
        private SplashScreen() : base()
        {
            // Full screen is switched on before the size is read, so the cached height and width
            // cover the whole display.
            setFullScreenMode(true);
            s_screenHeight = getHeight();
            s_screenWidth = getWidth();
            // Integer division runs first: a 320-pixel screen gives 320/100 = 3, times 6 = 18
            // pixels of bar, and the frame adds 6 for a 24-pixel frame with a 3-pixel margin on
            // each side.
            s_bar_height = s_screenHeight / 100 * 6;
            s_bar_frame_height = s_bar_height + 6;
        }

        /// <summary>
        /// Lets the display controller stop run from calling setCurrent; lifting an existing block
        /// makes this canvas current right away, because run may already have skipped its own call.
        /// </summary>
        public virtual void blockDisplayCall(bool block)
        {
            lock (s_displaySync)
            {
                if (this.m_blockGetDisplay && !block)
                {
                    RallaLin.s_display.setCurrent(this);
                }
                this.m_blockGetDisplay = block;
            }
        }


        /// <summary>
        /// Sets colours and the progress time base, then enters the given mode. A colour argument
        /// of -1 keeps the current value. Stored initial data, when it loads, then overrides
        /// colours and bar sizes and recomputes the bar geometry.
        /// </summary>
        public virtual void startMode(int mode, int initialStartColor, int initEndColor, int initialFontColor)
        {
            if (initialStartColor != -1)
                s_startColor = initialStartColor;
            if (initEndColor != -1)
                s_endColor = initEndColor;
            if (initialFontColor != -1)
                s_font_color = initialFontColor;

            int tempColor;

            // A result of -1 from hex2int leaves each colour unchanged, and a missing frame colour
            // marks the client as being on its first start.
            if (AppCfgMgr.loadInitialResolutionDataOutOfRMS(false))
            {
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(6));
                if (tempColor != -1)
                    s_bar_frame_bg = tempColor;
                else
                    m_clientFirstStart = true;
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(7));
                if (tempColor != -1)
                    s_bar_frame_bg_line = tempColor;
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(10));
                if (tempColor != -1)
                    s_bar_top = tempColor;
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(9));
                if (tempColor != -1)
                    s_bar_bottom = tempColor;
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(3));
                if (tempColor != -1)
                    s_endColor = tempColor;
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(2));
                if (tempColor != -1)
                    s_startColor = tempColor;
                tempColor = Util.hex2int(AppCfgMgr.getInitialDataValue(5));
                if (tempColor != -1)
                    s_font_color = tempColor;
                // Bar sizes are only taken when positive, so a stored zero or an unparsable value
                // keeps the height-based defaults.
                tempColor = Util.str2int(AppCfgMgr.getInitialDataValue(12));
                if (tempColor > 0)
                    s_bar_height = tempColor;
                tempColor = Util.str2int(AppCfgMgr.getInitialDataValue(13));
                if (tempColor > 0)
                    s_bar_frame_height = tempColor;
                // Geometry must be recomputed here because the bar heights may just have changed.
                calculateProgressBarValues();
            }
            else
                m_clientFirstStart = true;

            // Startup duration stored by quit on the previous launch; adding one keeps the divisor
            // in paintProgressBar above zero if zero was stored. For example, a stored 9000 makes
            // the bar fill at 9001 ms.
            Integer time = (Integer) StorageManager.getProtectedObject_NE(40);
            int shortTime = -1;
            if (time != null)
                shortTime = time.intValue() + 1;

            m_last_duration = DEVICE_STARTUP_TIME_NORMAL; // ~ 15 seconds
            if (shortTime != -1)
                m_last_duration = shortTime;
            // Starting the clock here makes the bar measure time from this call.
            m_current_start_up = JavaSystem.currentTimeMillis();
            startMode(mode);
        }

        /// <summary> The master thread will invoke the start method with what initial mode should be shown, start starts the thread that renders
        /// the splash screen.
        /// </summary>
        /// <param name="mode">- Indicates what the initial mdoe should be, will render initial messages as determined for that mode
        /// and render progress bar from there on.
        /// </param>
        public virtual void startMode(int mode)
        {
            // Only the first call starts the render thread; later calls while m_thread is set just
            // change the mode.
            if (m_thread != null)
            {
                setMode(mode);
                return ;
            }
            this.m_keepOnRunning = true;
            this.m_minTimeElapsed = false;
            setMode(mode);
            // Must exist before the thread starts, because quit waits on it and run pulses it when
            // finishing.
            s_syncObject = new Object();
            // start progress bar thread..
            m_thread = new SupportClass.ThreadClass(new System.Threading.ThreadStart(this.run), "SplashScr");
            s_splashScreenIsActive = true;
            // Starts at above-normal priority; run lowers it to normal once it has taken the
            // display and loaded the logo.
            m_thread.setPriority(ThreadPriority.AboveNormal);
            RallaLin.logThreadActivity(m_thread, true);
            m_thread.Start();
            m_keepOnRunning = true;
        }

        /// <summary> called by master to set the mode to be rendered and wakes the rendering thread up to render. The rendering thread
        /// will sleep for one second unless it is woken by the master.
        /// </summary>
        /// <param name="mode">- Indicates what the new mdoe should be, will render initial messages as determined for that mode
        /// and render progress bar from there on.
        /// </param>
        public virtual void setMode(int mode){
            // MODE_START falls back to MODE_FTU_SCREEN when no stored resolution data exists. That
            // fallback and explicit FTU requests both restart the clock with the 60-second
            // duration, so the bar starts again from empty.
            if (mode == MODE_START)
            {
                if (m_username == null)
                {
                    // Loaded once from protected storage; when present, paint shows a different
                    // message and draws the name beneath it.
                    m_username = (string) StorageManager.getProtectedObject_NE(7);
                }
                if (!AppCfgMgr.loadInitialResolutionDataOutOfRMS(false))
                {
                    mode = MODE_FTU_SCREEN;
                    m_last_duration = DEVICE_STARTUP_TIME_FTU; // ~60 sec
                    m_current_start_up = JavaSystem.currentTimeMillis();
                }
            }else if (mode == MODE_FTU_SCREEN)
            {
                m_last_duration = DEVICE_STARTUP_TIME_FTU; // ~60 sec
                m_current_start_up = JavaSystem.currentTimeMillis();
            }else if (mode == MODE_FIRST_SCREEN)
            {
                //the shortcut manager could have customized the progress bar
                calculateProgressBarValues();
            }
            // During a resolution change the visible mode is kept and the request is parked in
            // m_desiredMode; sizeChanged applies it once the width matches again.
            if (m_mode == MODE_RUNTIME_RESOLUTIONCHANGE)
                this.m_desiredMode = mode;
            else
                this.m_mode = mode;
            this.m_entryTime = JavaSystem.currentTimeMillis();
            // Takes m_mode rather than the argument, so a parked request leaves the minimum time
            // tied to the resolution-change mode, 1500 ms.
            this.m_minVisible_Time = m_mode;
            // Pulsing under the lock wakes run from its wait, so the full repaint happens at once
            // rather than after up to one second.
            lock (this.m_syncObject)
            {
                m_fullPaint = true;
                WMUtils.MonitorHelper.Pulse(this.m_syncObject);
            }
        }
        public virtual void showUpdate(bool mandatory, bool security, bool settingsAvailable, string url)
        {
            // The update counts as mandatory when flagged mandatory or security, or when settings
            // are unavailable. Optional with settings gives centre label 21 and right label 69;
            // mandatory with settings gives 21 and 17; no settings gives 17 and no right label.
            this.m_updateIsMandatory = mandatory || security || !settingsAvailable;
            this.m_settingsAvailable = settingsAvailable;
            this.m_updateUrl = url;
            setMode(MODE_UPDATE_CLIENT);
        }
        /// <summary>
        /// Index into Str.t for the centred softkey label; only a mandatory update without settings
        /// uses 17, and every other case uses 21.
        /// </summary>
        private int getCenterCommandID(bool isUpdate)
        {
            if (isUpdate)
            {
                if (this.m_updateIsMandatory && !this.m_settingsAvailable)
                    return 17;
                else
                    return 21;
            }
            else
                return 21;
        }
        /// <summary>
        /// Returns -1, meaning no right label is drawn, exactly when settings are unavailable.
        /// </summary>
        private int getRightCommandID()
        {
            int commandID = -1;
            if (!m_updateIsMandatory && m_settingsAvailable)
            {
                commandID = 69;
            }
            else if (m_settingsAvailable)
            {
                commandID = 17;
            }
            return commandID;
        }
        /// <summary>
        /// Both labels sit one font height above the bottom edge; the centred one is shifted left
        /// by half its width, and the right one ends 1 percent of the width from the right edge.
        /// </summary>
        private void drawUpdateCommandButtons(Graphics graphics)
        {
            //normal commands for update mode
            int w = getWidth();
            int h = getHeight();
            int yPosition = h - Fonts.getHeight(Fonts.TEXT_MSUI);
            int commandID = getCenterCommandID(true);
            Fonts.drawString(Str.t[commandID], Fonts.TEXT_MSUI, s_font_color, (w >> 1) - (Fonts.getWidth(Str.t[commandID], Fonts.TEXT_MSUI) >> 1), yPosition, graphics);
            commandID = getRightCommandID();
            if (commandID != -1)
            {
                Fonts.drawString(Str.t[commandID], Fonts.TEXT_MSUI, s_font_color, w - Fonts.getWidth(Str.t[commandID], Fonts.TEXT_MSUI) - w / 100, yPosition, graphics);
            }
        }
        /// <summary>
        /// Error modes draw only the centre label, whose index here is always 21.
        /// </summary>
        private void drawErrorCommandButtons(Graphics graphics)
        {
            //normal commands for error modes
            int w = getWidth();
            int h = getHeight();
            int yPosition = h - Fonts.getHeight(Fonts.TEXT_MSUI);
            int commandID = getCenterCommandID(false);
            Fonts.drawString(Str.t[commandID], Fonts.TEXT_MSUI, s_font_color, (w >> 1) - (Fonts.getWidth(Str.t[commandID], Fonts.TEXT_MSUI) >> 1), yPosition, graphics);
        }
        /// <summary>
        /// With showEmptyScreen only the start colour fills the screen; otherwise a gradient is
        /// drawn and the logo is centred at a fifth of the height, except in the update and
        /// first-start screens. The return value tells paint whether text must go below the logo.
        /// </summary>
        public virtual bool paintBackground(Graphics graphics, int displayWidth, int displayHeight, Image logo, bool showEmptyScreen)
        {
            bool logoIsVisible = false;
            if (showEmptyScreen)
            {
                graphics.setColor(s_startColor);
                graphics.fillRect(0, 0, displayWidth, displayHeight);
            }
            else
            {
                SkinManager.drawGradient(graphics, s_startColor, s_endColor, 25, 25, 0, 0, displayWidth, displayHeight);
                if (logo != null && m_mode != MODE_UPDATE_CLIENT && m_mode != MODE_FTU_SCREEN)
                {
                    int x = displayWidth >> 1;
                    int y = displayHeight / 5;
                    graphics.drawImage(logo, x, y, Graphics.HCENTER | Graphics.TOP);
                    logoIsVisible = true;
                }
            }
            return logoIsVisible;
        }
        /// <summary> Called when the thread must render the screen.
        /// Renders the screen as per the current mode, then the progress bar.
        /// A repaint limited to the progress bar only renders the progress bar.
        /// </summary>
        /// <param name="graphics">- the graphics to render into.
        /// </param>
        public override void  paint(Graphics graphics)
        {
            // Any exception leaves the frame partly drawn and is ignored; the next repaint draws
            // again.
            try
            {
                int w = getWidth();
                int h = getHeight();
                // When the workaround flag is on, queued work is run from inside paint before
                // anything is drawn.
                if (PhoneConstants.CallSeriallyWorkaround && s_callSerially)
                {
                    RallaLin.doCallSerially();
                }

                // Cleared each frame; only a paintProgressBar call below 100 percent sets it
                // again, so run stops bar-only repaints once the bar is full or the mode draws no
                // bar.
                m_progressShown = false;

                // make a fast pass if we refresh only the progress bar
                if (m_bar_frame_width == graphics.getClipWidth()
                    && m_bar_frame_y == graphics.getClipY()
                    && s_bar_frame_height == graphics.getClipHeight()
                    && m_bar_frame_x == graphics.getClipX())
                {
                    // A clip equal to the bar frame comes from run's partial repaint, so only the
                    // bar is redrawn and the rest of the screen is left as it was.
                    paintProgressBar(graphics);
                    return ;
                }

                bool logoIsVisible = paintBackground(graphics, w, h, m_logo, false);
                bool showPopupButtonsLeft = false;
                bool showPopupButtonsRight = false;

                int yPosition;
                // With a logo, text starts at 9/20 of the height, otherwise at 1/15, plus 10
                // pixels on screens up to 160 high or 15 pixels above that; for h = 320 this gives
                // 159 or 36.
                if (logoIsVisible)
                    yPosition = h * 9 / 20;
                else
                    yPosition = h / 15;
                yPosition += h <= 160 ? 10 : 15;
 
                // Despite its name, drawProgress gates the message and extra-text blocks below;
                // the bar itself is drawn inside the switch.
                bool drawProgress = true;

                // A stringID or rightCommandID of 0 means that block draws nothing.
                int stringID = 0;
                int fontType = Fonts.TEXT_MSUI_MEDIUM;
                int rightCommandID = 0;
                string message;
                int xPosition;
                switch (m_mode)
                {
                    case MODE_EMPTY:
                        drawProgress = false;
                        paintProgressBar(graphics);
                        break;
                    // The message index depends on whether the update is mandatory; the URL is
                    // filled into it below.
                    case MODE_UPDATE_CLIENT:
                        stringID = m_updateIsMandatory ? 70 : 71;
                        fontType = Fonts.TEXT_MSUI_MEDIUM;
                        showPopupButtonsLeft = true;
                        drawUpdateCommandButtons(graphics);
                        break;
                    // MODE_EXIT shows its text plus a traffic total in the bottom corner.
                    case MODE_EXIT:
                        stringID = 6;
                        break;
                    case MODE_DEVICE_FULL:
                        showPopupButtonsLeft = true;
                        stringID = 5;
                        drawErrorCommandButtons(graphics);
                        break;
                    case MODE_RMS_INIT_FAILS:
                        showPopupButtonsLeft = true;
                        stringID = 2;
                        drawErrorCommandButtons(graphics);
                        break;
                    // This mode also draws extra text from index 83 below the message; with only
                    // the right flag set, scrolling applies to that extra text and not to the main
                    // message.
                    case MODE_INIT_LOADING_FAILED:
                        stringID = 84;
                        rightCommandID = 83;
                        showPopupButtonsRight = true;
                        drawErrorCommandButtons(graphics);
                        break;
                    case MODE_DEFAULT_URL_IS_MISSING:
                        showPopupButtonsLeft = true;
                        stringID = 81;
                        drawErrorCommandButtons(graphics);
                        break;
                    case MODE_RUNTIME_RESOLUTIONCHANGE:
                        showPopupButtonsLeft = true;
                        stringID = 8;
                        break;
                    case MODE_UNSUPPORTED_DEVICE:
                        showPopupButtonsLeft = true;
                        stringID = 7;
                        break;
                    case MODE_INIT_INITIALIZATION_FAILED:
                        showPopupButtonsLeft = true;
                        stringID = 86;
                        drawErrorCommandButtons(graphics);
                        break;
                    // The first-start screen draws the bar plus message 34 and extra text 82;
                    // neither popup flag is set, so neither text scrolls.
                    case MODE_FTU_SCREEN:
                        stringID = 34;
                        rightCommandID = 82;
                        paintProgressBar(graphics);
                        break;
                    // Draws the bar, then a message chosen by whether a username is stored, then
                    // the shortened name on the next line, then the bar again; drawProgress is
                    // cleared so the shared message block below is skipped.
                    case MODE_START:
                        paintProgressBar(graphics);
                        if (Str.t == null)
                        {
                            // Strings are not loaded yet, so another full repaint is requested for
                            // the next loop pass.
                            m_fullPaint = true;
                        }
                        else
                        {
                            if (m_username == null)
                            {
                                message = Str.t[35];
                            }
                            else
                            {
                                message = Str.t[36];
                            }
                            xPosition = (w - Fonts.getWidth(message, Fonts.TEXT_MSUI_MEDIUM)) >> 1;
                            Fonts.drawString(message, Fonts.TEXT_MSUI_MEDIUM, s_font_color, xPosition, yPosition, graphics);
                            if (m_username != null)
                            {
                                yPosition += Fonts.getHeight(Fonts.TEXT_MSUI_MEDIUM);

                                string username = m_username;
                                // The name is shortened to fit 20 pixels less than the screen
                                // width.
                                username = Fonts.getShortenString(username, w - 20, Fonts.TEXT_MSUI_MEDIUM);
                                xPosition = (w - Fonts.getWidth(username, Fonts.TEXT_MSUI_MEDIUM)) >> 1;
                                Fonts.drawString(username, Fonts.TEXT_MSUI_MEDIUM, s_font_color, xPosition, yPosition + 1, graphics);
                            }
                        }
                        drawProgress = false;
                        paintProgressBar(graphics);
                        break;
                    // The first screen shows message 35 only on a first start; the bar is drawn in
                    // either case.
                    case MODE_FIRST_SCREEN:
                        if (m_clientFirstStart)
                        {
                            stringID = 35;
                        }
                        paintProgressBar(graphics);
                        break;
                    // Modes without a case, such as MODE_QUIT, draw only the background and logo.
                    default:
                        drawProgress = false;
                        break;
                }

                // display splash message, status info or error message and error stacktate if it exists
                if (drawProgress && stringID != 0)
                {
                    if (Str.t == null)
                    {
                        //the master thread is not loading language files, so we should repaint again. Usually this was only here for emergency cases
                        m_fullPaint = true;
                    }
                    else
                    {
                        message = Str.t[stringID];
                        // Update text is formatted with the URL and restarted one font height from
                        // the top, since no logo is drawn in this mode.
                        if (m_mode == MODE_UPDATE_CLIENT)
                        {
                            message = Util.buildString(Str.t[stringID], new object[] { m_updateUrl });
                            yPosition = Fonts.getHeight(fontType);
                        }
                        else if (86 == stringID)
                        {
                            // Index 86 is formatted with RallaLin.s_appAndVersion.
                            message = Util.buildString(Str.t[stringID], new object[] { RallaLin.s_appAndVersion });
                        }

                        // The returned y is where the next block, such as the extra text, starts.
                        yPosition = drawString(message, w, h, graphics, yPosition, m_textPosition, fontType, showPopupButtonsLeft && !showPopupButtonsRight);

                        if (stringID == 6)
                        {
                            // Sums the received and sent byte counters of YHttp and draws the
                            // total right-aligned on the bottom line.
                            string traffic = Util.buildString(Str.t[37], new object[] { Util.bytesToMBString(YHttp.s_inByteCounter + YHttp.s_outByteCounter) });
                            xPosition = w - Fonts.getWidth(traffic, Fonts.TEXT_MSUI);
                            yPosition = h - Fonts.getHeight(Fonts.TEXT_MSUI);

                            Fonts.drawString(traffic, Fonts.TEXT_MSUI, s_font_color, xPosition, yPosition, graphics);
                        }
                    }
                }

                if (drawProgress && rightCommandID != 0)
                {
                    if (Str.t == null)
                    {
                        //the master thread is not loading language files, so we should repaint again. Usually this was only here for emergency cases
                        m_fullPaint = true;
                    }
                    else
                    {
                        drawString(Str.t[rightCommandID], w, h, graphics, yPosition, m_textPosition, 0, showPopupButtonsRight && !showPopupButtonsLeft);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Modes whose text is drawn with system fonts through graphics.setFont instead of the skin
        /// Fonts class.
        /// </summary>
        private bool nativeFontsRequired()
        {
            return m_mode == MODE_FTU_SCREEN || m_mode == MODE_INIT_LOADING_FAILED || m_mode == MODE_INIT_INITIALIZATION_FAILED || m_mode == MODE_UPDATE_CLIENT;
        }

        /// <summary>
        /// Draws a possibly wordwrapped string starting at yPosition and returns the position below the last drawn line.
        /// </summary>
        private int drawString(string data, int displayWidth, int displayHeight, Graphics graphics, int yPosition, int startPos, int fontType, bool scrollable)
        {
            string[] lines;
            int xPosition;
            Font font = null;
            // Wraps with system fonts in native-font modes and with Fonts otherwise; the wrap
            // width loses 10 pixels on screens wider than 128 and taller than 160.
            if (nativeFontsRequired())
            {
                if (fontType == Fonts.TEXT_MSUI_MEDIUM)
                {
                    // Platforms whose platform string contains the checked vendor name get a plain
                    // medium font; all others get a bold small one.
                    if (RallaLin.s_platformString != null && RallaLin.s_platformString.IndexOf("Nokia") > -1)
                    {
                        font = Font.getFont(Font.FACE_PROPORTIONAL, Font.STYLE_PLAIN, Font.SIZE_MEDIUM);
                    }
                    else
                    {
                        font = Font.getFont(Font.FACE_PROPORTIONAL, Font.STYLE_BOLD, Font.SIZE_SMALL);
                    }
                }
                else
                {
                    font = Font.getFont(Font.FACE_PROPORTIONAL, Font.STYLE_PLAIN, Font.SIZE_SMALL);
                }

                lines = getWordWrappedLines(font, data, displayWidth - ((getWidth() > 128 && getHeight() > 160) ? 10 : 0));

                if (scrollable)
                {
                    // Visible line count, leaving two line heights free at the bottom: with height
                    // 320, y 150 and 16-pixel lines, (320 - 150 - 32) / 16 = 8 lines.
                    m_possibleTextLength = (displayHeight - yPosition - (font.getHeight() << 1)) / font.getHeight();
                }
            }
            else
            {
                lines = Fonts.getWordWrappedLines(data, displayWidth - ((getWidth() > 128 && getHeight() > 160) ? 10 : 0), fontType);

                if (scrollable)
                {
                    m_possibleTextLength = (displayHeight - yPosition - (Fonts.getHeight(fontType) << 1)) / Fonts.getHeight(fontType);
                }
            }
            if (scrollable)
            {
                // A count of -1 when all lines fit disables handleScrolling, which needs a
                // positive count.
                m_textLength = lines.Length;
                if (m_textLength < m_possibleTextLength)
                    m_textLength = -1;
            }

            // Scrollable text starts at m_textPosition; other text always starts at the first
            // line.
            for (int i = (scrollable ? startPos : 0); i < lines.Length; i++)
            {
                // Stops once y passes two skin-font line heights above the bottom, even in
                // native-font mode.
                if (yPosition > (displayHeight - (Fonts.getHeight(fontType) << 1)))
                {
                    break;
                }
                if (nativeFontsRequired())
                {
                    if (scrollable)
                    {
                        // Scrollable native text is left-aligned at 1/40 of the width; other text
                        // is centred.
                        xPosition = displayWidth / 40;
                    }
                    else
                    {
                        xPosition = (displayWidth - font.stringWidth(lines[i])) >> 1;
                    }
                    graphics.setFont(font);
                    graphics.setColor(s_font_color);
                    graphics.drawString(lines[i], xPosition, yPosition, Graphics.TOP | Graphics.LEFT);
                    yPosition += font.getHeight() + 1;
                }
                else
                {
                    xPosition = (displayWidth - Fonts.getWidth(lines[i], fontType)) >> 1;
                    Fonts.drawString(lines[i], fontType, s_font_color, xPosition, yPosition, graphics);
                    yPosition += Fonts.getHeight(fontType) + 1;
                }
            }
            return yPosition;
        }

        private static string[] getWordWrappedLines(Font font, string text, int width)
        {
            // Splits at newlines, trims trailing spaces from each paragraph, then breaks
            // paragraphs wider than width at spaces, falling back to cutting inside a word that is
            // too wide on its own. A width below 2 yields one empty line.
            if (width < 2)
            {
                return new string[] {""};
            }
            int len = text.Length;
            int start = 0;
            int count = 0;
            string[] lines = null;

            do
            {
                // Each pass handles one paragraph ending at the next newline or at the end of the
                // text; next points past the newline.
                int end = text.IndexOf('\n', start);
                if (end < 0)
                    end = len;
                int next = end + 1;
                for (; end > start && text[end - 1] == ' '; --end)
                {
                }

                int ww;
                if (start == end)
                    ww = 0;
                else
                    ww = font.substringWidth(text, start, end - start);

                // A paragraph fits only when strictly narrower than width, while the word loop
                // below accepts an equal width.
                if (ww < width)
                {
                    // The subtring fits in a line..
                    if (lines == null)
                    {
                        // The first array is sized by assuming about 8 pixels per character: 100
                        // characters at width 200 give 100 * 8 / 200 + 2 = 6 slots. A paragraph
                        // that is the last one needs just one slot.
                        if (next >= len)
                        {
                            lines = new string[1];
                        }
                        else
                        {
                            lines = new string[((len * 8) / width) + 2];
                        }
                    }
                    else if (count == lines.Length)
                    {
                        // When the array is full it grows by four slots, copying the filled part.
                        string[] temp = lines;
                        lines = new string[count + 4];
                        JavaSystem.arraycopy(temp, 0, lines, 0, count);
                    }
                    lines[count++] = text.Substring(start, ((end) - (start)));
                }
                else
                {
                    bool done = false;
                    int pos = start;
                    int lastSpace = -1;
                    string curSub = null;

                    do
                    {
                        // Finds the next space before the paragraph end; if there is none, the
                        // paragraph end serves as the break point.
                        int space = text.IndexOf(' ', pos);
                        if (space < 0 || space > end)
                            space = end;
                        ww = font.substringWidth(text, start, space - start);
                        // The text from start to this space fits. Either it reaches the paragraph
                        // end, completing the line, or the space is remembered and following
                        // spaces are skipped before testing the next word.
                        if (ww <= width)
                        {
                            if (space >= end)
                            {
                                curSub = text.Substring(start, (space) - (start));
                                done = true;
                            }
                            else
                            {
                                lastSpace = space;
                                pos = space + 1;
                                for (; pos < end && text[pos] == ' '; ++pos)
                                {
                                }
                            }
                        }
                        else
                        {
                            // Too wide: emit the text up to the last space that fit and continue
                            // from the word after it.
                            if (lastSpace >= 0)
                            {
                                curSub = text.Substring(start, (lastSpace) - (start));
                                start = pos;
                                lastSpace = -1;
                            }
                            else
                            {
                                // No space fit, so a single word is wider than width; it is cut at
                                // the longest prefix that fits, keeping at least one character.
                                // With 10-pixel characters and width 35, "abcdef" gives "abc" and
                                // the loop continues with "def".
                                string temp = text.Substring(start, (space) - (start));
                                int pos2;

                                for (pos2 = 1; pos2 < temp.Length; ++pos2)
                                {
                                    if (font.substringWidth(temp, 0, pos2) > width)
                                    {
                                        if (pos2 <= 1)
                                        {
                                            break;
                                        }
                                        --pos2;
                                        break;
                                    }
                                }
                                curSub = temp.Substring(0, (pos2) - (0));
                                start += pos2;
                                pos = start;
                                lastSpace = -1;
                            }
                            // The paragraph is fully consumed.
                            if (start >= end)
                                done = true;
                        }
                        if (curSub != null)
                        {
                            if (lines == null)
                            {
                                lines = new string[((len * 8) / width) + 2];
                            }
                            else if (count == lines.Length)
                            {
                                string[] temp = lines;
                                lines = new string[count + 4];
                                JavaSystem.arraycopy(temp, 0, lines, 0, count);
                            }
                            lines[count++] = curSub;
                            curSub = null;
                        }
                    }
                    while (!done);
                }
                start = next;
            }
            while (start < len);

            // An array still unset becomes one empty line; otherwise it is trimmed to the number
            // of lines filled.
            if (lines == null)
            {
                lines = new string[] {""};
            }
            else if (count != lines.Length)
            {
                string[] temp = lines;
                lines = new string[count];
                JavaSystem.arraycopy(temp, 0, lines, 0, count);
            }
            return lines;
        }

        // this part of the code benchmarks processing time and always sets a minimum progress bar increment (the application didn't appear to progress from 0% to 100%, 
        // which resulted in an agressive scaling of the progress bar when 30 or more percent where reached)
        private void paintProgressBar(Graphics graphics)
        {
            // Geometry is computed lazily on the first draw; a frame width of 0 or less skips
            // drawing.
            if (m_bar_frame_width == -1)
            {
                calculateProgressBarValues();
            }
            if (m_bar_frame_width > 0)
            {
                // Progress is runTime * 100 / m_last_duration, capped at 100: 7500 ms of a 15000
                // ms duration gives 50, filling 87 pixels of a 174-pixel bar. A start time of 0
                // counts as no elapsed time.
                int runTime = (int) (JavaSystem.currentTimeMillis() - m_current_start_up);
                if (m_current_start_up == 0)
                    runTime = 0;
                int progress = runTime * 100 / m_last_duration;
                if (progress > 100)
                    progress = 100;
                graphics.setColor(s_bar_frame_bg);
                graphics.fillRect(m_bar_frame_x, m_bar_frame_y, m_bar_frame_width, s_bar_frame_height);
                graphics.setColor(s_bar_frame_bg_line);
                // The outline is drawn one pixel inside the filled frame.
                graphics.drawRect(m_bar_frame_x, m_bar_frame_y, m_bar_frame_width - 1, s_bar_frame_height - 1);

                int progress_length = m_bar_width * progress / 100;
                if (progress_length > 0)
                {
                    // The filled part starts inside the margin, and nothing is drawn until at
                    // least one pixel is due.
                    SkinManager.drawGradient(graphics, s_bar_top, s_bar_bottom, 33, 33, m_bar_frame_x + m_bar_margin, m_bar_frame_y + m_bar_margin, progress_length, s_bar_height);
                }
                // Below 100 percent, run keeps repainting the bar rectangle on every loop pass.
                if (progress < 100)
                {
                    this.m_progressShown = true;
                }
            }
        }

        /// <summary> master and thread both try to load the logo, once it is loaded a full repaint is requested.
        /// </summary>
        public virtual void loadLogo()
        {
            // Exceptions while loading are ignored, so the screen runs without a logo; the null
            // check lets either caller try again later.
            try
            {
                if (m_logo == null)
                {
                    lock (this.m_syncObject)
                    {
                        // Loading and the repaint request happen under one lock, and the pulse
                        // wakes run to draw the logo.
                        m_logo = SkinManager.skinImage("logo.png");
                        if (m_logo != null)
                        {
                            m_fullPaint = true;
                            WMUtils.MonitorHelper.Pulse(this.m_syncObject);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Used by the thread, to obtain the display, to obtain the logo then enter the run loop,
        /// in run loop it will while not asked to quit, determine of the screen needs to be redrawn
        /// either fully or partially then render it appropriatly.
        /// Once told to quit it will wait until it's received the minimum amount of time for the splashscreen
        /// to be visible, then quit.
        /// </summary>
        public virtual void run()
        {
            // The canvas is made current unless blockDisplayCall has blocked it, checked under
            // s_displaySync.
            RallaLin.s_rallalin.m_splashIsVisible = true;
            lock (s_displaySync)
            {
                if (!m_blockGetDisplay)
                {
                    RallaLin.s_display.setCurrent(this);
                }
            }
            loadLogo();
            m_entryTime = JavaSystem.currentTimeMillis();
            m_thread.setPriority(ThreadPriority.Normal);
            while (this.m_keepOnRunning || !this.m_minTimeElapsed)
            {
                try
                {
                    // The loop can only end after the minimum time for the current mode has
                    // passed. It leaves at once on MODE_EXIT, MODE_UNSUPPORTED_DEVICE and
                    // MODE_QUIT; otherwise it waits for quit to clear m_keepOnRunning.
                    if (JavaSystem.currentTimeMillis() - m_entryTime > m_minVisible_Time)
                    {
                        this.m_minTimeElapsed = true;
                        // if the application has to quit, stop displaying the splash screen and let the rallalin.quit routine
                        // decide what to do next
                        if (m_mode == MODE_EXIT || m_mode == MODE_UNSUPPORTED_DEVICE)
                        {
                            break;
                        }
                        if (m_mode == MODE_QUIT)
                        {
                            break;
                        }
                    }
                    // A full repaint takes priority; otherwise only the bar rectangle is
                    // repainted, which paint recognises by its clip.
                    if (this.m_fullPaint)
                    {
                        this.m_fullPaint = false;
                        repaint();
                    }
                    // only the progress bar is changing
                    else if (this.m_progressShown)
                        repaint(m_bar_frame_x, m_bar_frame_y, m_bar_frame_width, s_bar_frame_height);
                    lock (this.m_syncObject)
                    {
                        try
                        {
                            // Waits up to ANIMATION_DELAY, so the bar advances about once a second
                            // unless a pulse wakes the loop early.
                            WMUtils.MonitorHelper.Wait(this.m_syncObject, TimeSpan.FromMilliseconds(ANIMATION_DELAY));
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
            // In exit and error modes the application is ended from this thread instead of showing
            // the skin UI.
            if (m_mode == MODE_EXIT || m_mode == MODE_UNSUPPORTED_DEVICE ||
                m_mode == MODE_DEVICE_FULL || m_mode == MODE_RMS_INIT_FAILS || m_mode == MODE_INIT_LOADING_FAILED
                || m_mode == MODE_DEFAULT_URL_IS_MISSING)
            {
                RallaLin.s_rallalin.exitApp();
                return ;
            }
            // a quit signal was rcvd, we need to remove the splash menu from the display so the app can show it's own menu
            try
            {
                // MODE_QUIT clears the singleton here, so a later inst call builds a new canvas.
                if (m_mode == MODE_QUIT)
                {
                    s_inst = null;
                }
                // The skin UI becomes current and receives the cached screen size through
                // sizeChanged.
                if (m_mode != MODE_DEVICE_FULL)
                {
                    s_splashScreenIsActive = false;
                    RallaLin.s_display.setCurrent(SkinManager.inst());
                    RallaLin.s_rallalin.m_splashIsVisible = false;
                    SkinManager.inst().sizeChanged(s_screenWidth, s_screenHeight);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Pulsing s_syncObject releases quit, which waits on it while m_thread is set.
                // Clearing m_thread under the same lock means quit sees either a running thread it
                // can wait for or none.
                lock (s_syncObject)
                {
                    if (s_syncObject != null)
                        WMUtils.MonitorHelper.PulseAll(s_syncObject);
                    m_thread = null;
                }
            }
            RallaLin.logThreadActivity(SupportClass.ThreadClass.Current(), false);
        }
        /// <summary> called by the master to indicate to the thread that it is okay for the thread to continue and finish up,
        /// waits until the thread has finished.
        /// </summary>
        public static void quit()
        {
            // Clearing s_shown stops sizeChanged from ending a resolution change until showNotify
            // runs again.
            s_shown = false;
            SplashScreen s = s_inst;
            if (s != null)
            {
                // During a resolution change the thread is not stopped; clearing m_desiredMode
                // makes sizeChanged turn the change into MODE_QUIT once the width matches.
                if (s.m_mode == MODE_RUNTIME_RESOLUTIONCHANGE)
                {
                    s.m_desiredMode = MODE_EMPTY;
                    s_splashScreenIsActive = false;
                    return ;
                }
                if (s.m_keepOnRunning)
                {
                    // Only a normal start records its duration; startMode reads it on the next
                    // launch as the bar's full duration.
                    if (s.m_mode == SplashScreen.MODE_START)
                        StorageManager.storeProtectedObject_NE(40, new Integer((int) (JavaSystem.currentTimeMillis() - m_current_start_up)));
                    try
                    {
                        // Order matters: clear the flag, pulse to wake run, then wait on
                        // s_syncObject until run pulses it after switching the display.
                        s.m_keepOnRunning = false;
                        lock (s.m_syncObject)
                        {
                            WMUtils.MonitorHelper.Pulse(s.m_syncObject);
                        }
                        lock (s_syncObject)
                        {
                            if (s.m_thread != null)
                                WMUtils.MonitorHelper.Wait(s_syncObject);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    {
                        // Whatever happened, the singleton and the shared monitor are dropped, so
                        // a later inst and startMode start over.
                        s_syncObject = null;
                        s_inst = null;
                        s_splashScreenIsActive = false;
                    }
                }
            }
        }

        /// <summary>
        /// Always reports a supported device.
        /// </summary>
        public virtual bool isUnsupportedDevice()
        {
            return false;
        }
        public override void sizeChanged(int w, int h)
        {
            // Screen size and bar geometry are refreshed from the instance on every call, even
            // while hidden.
            if (s_inst != null)
            {
                s_screenHeight = s_inst.getHeight();
                s_screenWidth = s_inst.getWidth();
                s_inst.calculateProgressBarValues();
            }
            if (s_shown)
            {
                // While shown, a resolution change ends when the new width equals
                // ResolutionSkinData.Display_Width. m_mode is set first so setMode no longer parks
                // the request, and with no parked mode the splash quits.
                if (m_mode == MODE_RUNTIME_RESOLUTIONCHANGE && ResolutionSkinData.Display_Width == w)
                {
                    m_mode = m_desiredMode;
                    setMode(m_mode == MODE_EMPTY ? MODE_QUIT : m_mode);
                }
            }
            else
            {
                //Nokia s60v3 with fw 5.X and 2.X somehow missed WindowSizeChange events sometimes at application startup
                m_checkOrientationInShowNotifiy = true;
            }
        }
        /// <summary>
        /// Repeats are ignored, so holding a key scrolls only one line.
        /// </summary>
        public override void keyRepeated(int i)
        {
        }

        private void handleScrolling(int action)
        {
            // Scrolls only when drawString found more lines than fit. Game action 1 moves forward
            // while lines remain below, and 21 moves back; with 12 lines and 8 visible, positions
            // 0 to 4 are reachable.
            if (m_textLength > 0)
            {
                if (action == 1)
                {
                    if (m_textPosition < m_textLength && (m_textPosition + m_possibleTextLength) < m_textLength)
                        m_textPosition++;
                }
                else if (action == 21)
                {
                    if (m_textPosition > 0)
                        m_textPosition--;
                }
                repaint();
            }
        }

        public override void keyPressed(int i)
        {
            // In error modes, game action 2 switches to MODE_EXIT, whose 5 ms minimum lets run end
            // its loop and exit the application; other actions scroll.
            int action = getGameAction(i);
            if (m_mode == MODE_RMS_INIT_FAILS || m_mode == MODE_INIT_LOADING_FAILED || m_mode == MODE_DEFAULT_URL_IS_MISSING || m_mode == MODE_DEVICE_FULL || m_mode == MODE_INIT_INITIALIZATION_FAILED)
            {
                if (action == 2)
                {
                    setMode(MODE_EXIT);
                    repaint();
                }
                else
                {
                    handleScrolling(action);
                }
            }
            if (m_mode == MODE_UPDATE_CLIENT)
            {
                // Update mode scrolls first, then action 2 runs the centre action. Actions other
                // than 1, 21, 19 and 20 run the right action, but only for key codes below 31.
                handleScrolling(action);
                if (action == 2)
                {
                    centerAction();
                }
                else
                {
                    switch (action)
                    {
                        case 1:
                        case 21:
                        case 19:
                        case 20:
                            break;

                        default:
                            if (i < 31)
                            {
                                rightKeyAktion();
                            }
                            break;
                    }
                }
            }
        }
        private void handleNotNow()
        {
            // Declining an optional update restarts the bar clock in the first-start screen and
            // repaints it at once unless the phone flag forbids serviceRepaints. It then runs
            // processInitialization on a new thread, so this input handler returns.
            m_current_start_up = JavaSystem.currentTimeMillis();
            setMode(MODE_FTU_SCREEN);
            if (!PhoneConstants.NoServiceRepaintsCall)
                serviceRepaints();
            new AnonymousClassThread(this).Start();
        }
        private void calculateProgressBarValues()
        {
            // Skipped until the frame height is positive. The frame is three quarters of the
            // width, centred, with its top at three quarters of the height: 240x320 with a
            // 24-pixel frame around an 18-pixel bar gives width 180, margin 3, bar width 174, x 30
            // and y 240.
            if (s_bar_frame_height > 0)
            {
                m_bar_frame_width = s_screenWidth - (s_screenWidth >> 2);
                m_bar_margin = ((s_bar_frame_height - s_bar_height) >> 1);
                m_bar_width = m_bar_frame_width - (m_bar_margin * 2);
                m_bar_frame_x = (s_screenWidth - m_bar_frame_width) >> 1;
                m_bar_frame_y = s_screenHeight - (s_screenHeight >> 2);
            }
        }
        public static void log(string message)
        {
            if (logArray == null)
                logArray = new Vector();
            logArray.addElement(message);
            // The oldest entry is dropped once more than 1000 are held, so the list stays at 1000
            // at most.
            if (logArray.size() > 1000)
                logArray.removeElementAt(0);
        }
        /// <summary>
        /// Marks the canvas hidden, so sizeChanged defers its work to showNotify.
        /// </summary>
        public override void hideNotify()
        {
            s_shown = false;
        }
        public override void showNotify()
        {
            s_shown = true;
            // Reruns sizeChanged if a size change arrived while the canvas was hidden.
            if (m_checkOrientationInShowNotifiy)
            {
                m_checkOrientationInShowNotifiy = false;
                sizeChanged(getWidth(), getHeight());
            }
        }

        public override void pointerPressed(int x, int y)
        {
            // Taps are ignored until the screen size is known.
            if (s_screenHeight == 0 || s_screenWidth == 0)
                return;
            // screenThird holds half the width. Only the bottom 20 pixels react: within 20 pixels
            // of the horizontal centre a tap acts like the centre key, and elsewhere in that strip
            // it runs rightKeyAktion, which does nothing unless settings are available.
            int screenThird = s_screenWidth / 2;
            if (y > (s_screenHeight - 20))
            {
                if (x > (screenThird - 20) && x < (screenThird + 20))
                {
                    switch (m_mode)
                    {
                        case MODE_RMS_INIT_FAILS:
                        case MODE_INIT_LOADING_FAILED:
                        case MODE_DEFAULT_URL_IS_MISSING:
                        case MODE_DEVICE_FULL:
                        case MODE_INIT_INITIALIZATION_FAILED:
                            setMode(MODE_EXIT);
                            repaint(0, 0, s_screenWidth, s_screenHeight);
                            break;
                        case MODE_UPDATE_CLIENT:
                            centerAction();
                            break;
                    }
                }
                else
                {
                    rightKeyAktion();
                }
            }
        }

        private void centerAction()
        {
            // A mandatory update without settings only exits; otherwise the update URL is opened
            // at startup and then the application exits.
            if (m_updateIsMandatory && !m_settingsAvailable)
            {
                // only update
                RallaLin.s_rallalin.exitApp();
                return ;
            }
            // continue
            RallaLin.s_rallalin.openUrlAtStartup(m_updateUrl);
            RallaLin.s_rallalin.exitApp();
        }
        private void rightKeyAktion()
        {
            // An optional update with settings is declined and startup continues; a mandatory one
            // with settings exits; without settings nothing happens, matching the missing right
            // label.
            if (!m_updateIsMandatory && m_settingsAvailable)
            {
                // not now
                handleNotNow();
                return ;
            }
            // quit
            if (m_settingsAvailable)
            {
                RallaLin.s_rallalin.exitApp();
            }
        }

        /// <summary>
        /// Runs RallaLin.s_rallalin.processInitialization on its own thread after a zero-length
        /// sleep that yields the rest of the time slice.
        /// </summary>
        private class AnonymousClassThread : SupportClass.ThreadClass
        {
            private SplashScreen enclosingInstance;

            public AnonymousClassThread(SplashScreen enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public SplashScreen Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }
            }

            public override void run()
            {
                System.Threading.Thread.Sleep(0);
                RallaLin.s_rallalin.processInitialization();
            }
        }
    }
}
