/*
 * Draws the status bar for J2ME. From left to right it shows an icon, an alert image or a
 * two-image pendulum animation; then the title, a notification message or an ad label; then an
 * optional clock on the right. Periodic parts are animations registered with SkinManager under the
 * ID constants. For each ID, getAnimationCoordinates gives the screen region,
 * prepareAnimationFrame advances the state (pendulum side, alert blink and aging, clock text) and
 * paintAnim redraws only that region. The base-class hooks register and unregister these
 * animations as background work, notification signs, the clock or the memory display start and
 * stop. The clock's left edge is recomputed on each resize from the width of a worst-case sample
 * time.
 */
using System;
using javax.microedition.lcdui;
using Platform;

namespace com.yahoo.go.app
{
    using com.yahoo.go.skinui;
    using com.yahoo.go.util;
    using Image = javax.microedition.lcdui.Image;


    public class StatusBarJ2ME : StatusBar
    {
        /// <summary>
        /// Static, so initialiseFontColor on any instance changes the clock and text colour for
        /// every instance.
        /// </summary>
        private static int CLOCK_COLOR = 0xFFFFFF;
        private static int TEXT_COLOR = 0xFFFFFF;

        /// <summary>
        /// Animation IDs passed to registerAnimation and unregisterAnimation and dispatched on in
        /// getAnimationCoordinates, prepareAnimationFrame and paintAnim.
        /// </summary>
        internal const int ID_BACKGROUND = 0;
        internal const int ID_CLOCK = 1;
        internal const int ID_MEMORY = 2;
        internal const int ID_ALERT = 4;

        // your icon image and the individual segments of the animation
        private Image m_rallalinImg;
        /// <summary>
        /// Height of the pendulum drawing: the widths of both animation images plus the vertical
        /// gap, matching how the large image is placed below the small one.
        /// </summary>
        private int m_animheight;

        /// <summary>
        /// Chooses which side the large animation image is drawn on; it flips on every background
        /// animation frame.
        /// </summary>
        private bool m_PendulumLeft; // start left

        private Image[] m_anim_img;

        private int m_animwidth;
        private int m_left_offset;
        private int m_right_offset;
        private int m_height_offset;
        /// <summary>
        /// Despite its name, this is the x offset inside the bar where the clock region starts; the
        /// clock occupies the space from here to m_width.
        /// </summary>
        private int m_maxClockWidth;
        /// <summary>
        /// The last formatted clock text; it is empty until the first clock frame that refreshes
        /// it.
        /// </summary>
        private String m_clockTime = "";

        /// <summary>
        /// Animation periods in milliseconds, passed to registerAnimation.
        /// </summary>
        internal long SPEED_ALERT_ANIM = 300;
        internal long SPEED_BACKGROUND_ANIM = 1000;
        internal long SPEED_CLOCK_ANIM = 30000;

        public StatusBarJ2ME()
        {
            m_rallalinImg = SkinManager.skinImage("icn_ybang_sml.png");

            m_anim_img = new Image[2];
            m_anim_img[0] = SkinManager.inst().getSkinImage(SkinManager.IMAGE_ANIMATION_LARGE);
            m_anim_img[1] = SkinManager.inst().getSkinImage(SkinManager.IMAGE_ANIMATION_SMALL);

            m_PendulumLeft = true;

            m_animwidth = m_rallalinImg.getWidth();
            m_animheight = m_anim_img[0].getWidth() + m_anim_img[1].getWidth() + ResolutionData.Animation_V_distance;

            // The small image is centred at c = m_animwidth/2. In the left position, the large
            // image's right edge sits H pixels inside the small image's right edge; in the right
            // position, its left edge sits H inside the small image's left edge. Example: icon 20,
            // small 6, large 10, H 2 gives c=10, left 10+3-2-10=1, right 10-3+2=9.
            m_left_offset = (m_animwidth >> 1) + (m_anim_img[1].getWidth() >> 1) - ResolutionData.Animation_H_offset - m_anim_img[0].getWidth();
            m_right_offset = (m_animwidth >> 1) - (m_anim_img[1].getWidth() >> 1) + ResolutionData.Animation_H_offset;
            // The large image is drawn below the small one, offset by the small image's width plus
            // the vertical gap.
            m_height_offset = ResolutionData.Animation_V_distance + (m_anim_img[1].getWidth());

            // The clock position depends on m_width, so it is computed here and again on every
            // resize.
            recalcClockPosition();
        }

        public override void resize(int x, int y, int width, int height)
        {
            base.resize(x, y, width, height);
            recalcClockPosition();
        }

        private void recalcClockPosition()
        {
            // The table format is chosen by m_showSeconds and filled with fixed sample values, so
            // the measured width reserves room for a full time string.
            string format2 = Str.t[m_showSeconds ? 991 : 990];
            string max = Util.buildString(format2, new object[5] { "00", "00", "am", "00", "00" });
            // Subtracting the sample width (in font 1) from the bar width gives the clock's left
            // edge. Example: width 240, sample 50 gives 190.
            m_maxClockWidth = m_width - Fonts.getWidth(max, 1);

            // A negative GPRS icon offset moves the clock further left by that amount: an offset
            // of -20 turns 190 into 170.
            if (PhoneConstants.GPRSIconOffset < 0)
            {
                m_maxClockWidth += PhoneConstants.GPRSIconOffset;
            }
        }
        public override void initialiseFontColor(int color)
        {
            CLOCK_COLOR = color;
            TEXT_COLOR = color;
        }

        /// <summary>
        /// Reloads the icon and both animation images from the current skin into a new array, as
        /// the constructor does.
        /// </summary>
        public override void reloadImages()
        {
            m_rallalinImg = SkinManager.skinImage("icn_ybang_sml.png");

            m_anim_img = new Image[2];
            m_anim_img[0] = SkinManager.inst().getSkinImage(SkinManager.IMAGE_ANIMATION_LARGE);
            m_anim_img[1] = SkinManager.inst().getSkinImage(SkinManager.IMAGE_ANIMATION_SMALL);
        }
        override public void paint(Graphics g)
        {
            DebugHelper.log(8192, "StatubsBar paint " + m_x + " " + m_y + " " + m_width + " " + m_height);
            // While the splash is visible, nothing is painted.
            if (RallaLin.s_rallalin.m_splashIsVisible)
            {
                return;
            }
            else
            {
                int xOffset = ResolutionData.LAYOUT_STANDARD_MARGIN;
                Component activeContent = RallaLin.s_navContent.getContent();
                // m_adShown is recomputed on each paint. It is true only when no component is
                // stacked, the content is a Layout, the nav bar exists without focus, and the
                // selected item is an IconControl marked as an advertisement.
                this.m_adShown = false;
                Component activeNavBar = RallaLin.s_navContent.getNavBar();
                if ((RallaLin.s_rallalin.peekComponent() == null) && (activeContent is Layout) && (activeNavBar != null) && !activeNavBar.m_focused)
                {
                    Layout promo_layout = (Layout)activeContent;
                    Component promo_control = promo_layout.getSelectedItem();
                    if (promo_control is IconControl)
                    {
                        IconControl ic = ((IconControl)promo_control);
                        if (ic.isAdvertisement())
                        {
                            this.m_adShown = true;
                        }
                    }
                }
                // The background-animation suppression flag is kept only while an ad is shown.
                if (!this.m_adShown) this.m_bBackgroundProcessAnimationSuppressed = false;
                bool drewClock = false;
                if (!StatusBar.s_bLoadingScreenRunning && PhoneConstants.ShowStatusBarClock && RallaLin.s_navContent.isPanelMode() && !RallaLin.s_navContent.isFTUMode())
                {
                    // Passing -2 makes prepareAnimationFrame skip refreshing m_clockTime, so paint
                    // redraws the last clock text.
                    this.prepareAnimationFrame(ID_CLOCK, -2L);
                    // Graphics.translate is cumulative, so subtracting the current translation
                    // moves the origin to the clock region at m_x + m_maxClockWidth. The next
                    // translate returns it to the bar's left edge.
                    g.translate(m_x + m_maxClockWidth - g.getTranslateX(), 0);
                    this.doPaintClock(g);
                    g.translate(m_x - g.getTranslateX(), 0);
                    drewClock = true;
                }

                int nXOff = 0;
                // In label style outside panel mode, the abort command's label is drawn in a
                // 60-pixel box at the right screen edge and 70 pixels are reserved from the title
                // width. Any exception leaves nXOff at 0 and painting continues.
                if (!RallaLin.s_navContent.isPanelMode() && ((this.m_style & StatusBar.SK_WC_LABEL_STYLE) != 0))
                {
                    try
                    {
                        Command cmd = (Command)(SkinManager.inst().getCommandBar().getCommand(SkinMenuBar.SIDE_ABORT));
                        if (cmd != null)
                        {
                            // Resets x translation to 0, so the box is placed in display
                            // coordinates.
                            g.translate(-g.getTranslateX(), 0);
                            g.setColor(0x9FC8DF);
                            g.fillRect(ResolutionData.Display_Width - 60, 0, 60, this.m_height);
                            string title = cmd.getLabel();
                            int titleWidth = Fonts.getWidth(title, 0);
                            // A label wider than 60 is shortened and drawn from the box's left
                            // edge; otherwise it is right-aligned. Example: width 40 is drawn at
                            // Display_Width-40.
                            if (titleWidth > 60)
                            {
                                title = Fonts.getShortenString(title, 60, 0);
                            }
                            Fonts.drawString(title, 0, Fonts.COL_NORMAL,
                                titleWidth > 60 ? ResolutionData.Display_Width - 60 : ResolutionData.Display_Width - titleWidth,
                                0, g);
                            nXOff = 70;
                            g.translate(this.m_x - g.getTranslateX(), 0);

                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // The left icon is drawn only without background work or while loading. It is the
                // static icon when there is no alert or in panel mode, otherwise the alert image.
                // On the search panel in panel mode the icon is hidden, but xOffset still advances
                // past it.
                if (this.m_pc != null)
                {
                    if ((!this.m_bBackgroundProcess || StatusBar.s_bLoadingScreenRunning))
                    {
                        if ((this.m_nAlertStatus == 0) || m_pc.isPanelMode())
                        {

                            if (this.m_rallalinImg != null)
                            {
                                //don't display anim icon on search panel (header).
                                if (StatusBar.s_bLoadingScreenRunning || !(this.m_pc is SearchPanel2) || !m_pc.isPanelMode())
                                    g.drawImage(this.m_rallalinImg, 0, this.m_height / 2, Graphics.VCENTER | Graphics.LEFT);

                                xOffset = m_rallalinImg.getWidth() + 2;
                            }
                        }
                        else
                        {
                            paintAlert(g);
                        }
                    }
                }

                // The pendulum is drawn here whenever background work runs outside the loading
                // screen and the alert is not in status 1.
                if ((this.m_nAlertStatus != 1) &&
                    !StatusBar.s_bLoadingScreenRunning && m_bBackgroundProcess)
                {
                    renderBackAnim(g);
                }

                // After this, xOffset is at least the icon width plus 2, even when the icon branch
                // was skipped.
                if (this.m_rallalinImg.getWidth() + 2 > xOffset)
                {
                    xOffset = this.m_rallalinImg.getWidth() + 2;
                }
                if (this.m_adShown)
                {
                    // The ad label is centred in the width less the GPRS offset and sits on the
                    // bar's bottom, in a box 4 pixels wider on each side. Example: width 240,
                    // offset 0, text 60 gives adBoxX 90 and a box from 86, 68 wide. Its height
                    // grows by 4 or 2 depending on carousel placement.
                    string adText = Str.t[838];
                    int adTextWidth = Fonts.getWidth(adText, 0);
                    int adBoxHeight = Fonts.getHeight(0);

                    int adBoxX = (m_width - PhoneConstants.GPRSIconOffset - adTextWidth) >> 1;
                    int adBoxY = m_height - adBoxHeight;

                    adBoxHeight += ((RallaLin.s_navBar.getCarouselPlacement() == 1) ? 4 : 2);

                    SkinManager.drawBoxExWithoutBottom(g, adBoxX - 4, adBoxY, adTextWidth + 8, adBoxHeight, 1001);
                    Fonts.drawString(adText, 0, Fonts.COL_NORMAL, adBoxX, adBoxY, g);
                }
                else
                {
                    if (this.m_pc != null)
                    {
                        int endOffsetForTitle;
                        // The title's right limit is the clock region width when the clock was
                        // drawn, else the standard margin, less nXOff. Example: width 240, xOffset
                        // 22, clock start 190 gives end 50 and nWidth 240-22-50=168.
                        endOffsetForTitle = drewClock ? m_width - m_maxClockWidth : 0;

                        int nWidth = m_width - xOffset - (endOffsetForTitle <= 0 ? ResolutionData.LAYOUT_STANDARD_MARGIN : endOffsetForTitle)
                            - nXOff;


                        // Vertically centres font 0 text; with bitmap fonts the baseline is also
                        // subtracted.
                        int nOne = (this.m_height - Fonts.getHeight(0)) / 2 - (Fonts.useNativeFonts() ? 0 : Fonts.getBaseLine(0));
                        // + binds tighter than &, so the mask is 3. Status 1 or 2 shows the
                        // notification message; status 0 or 4 (4 & 3 = 0) falls through to the
                        // normal title.
                        if ((m_nAlertStatus & AT_MAIL_NEW + AT_TRAFFIC_ALERT) != 0)
                        {
                            string title = "";
                            // The message is picked by which sign bits are set; both bits pick the
                            // combined text, and no bits give an empty string.
                            switch (m_nShowNotificationSigns & (AT_MAIL_NEW + AT_TRAFFIC_ALERT))
                            {
                                default:  title = ""; break;
                                case AT_MAIL_NEW: title = Str.t[1031]; break;
                                case AT_TRAFFIC_ALERT: title = Str.t[1032]; break;
                                case AT_MAIL_NEW + AT_TRAFFIC_ALERT: title = Str.t[1033]; break;
                            }

                            Fonts.drawString(Fonts.getShortenString(title, nWidth, 0),
                            0, TEXT_COLOR, xOffset, nOne, g);
                        }
                        else
                        {
                            string title = this.m_title != null ? this.m_title : this.m_pc.getWidgetTitle();

                            if (s_bLoadingScreenRunning)
                            {
                                title = Str.t[842];
                            }

                            if (title != null)
                            {
                                // A tab splits the title into a fixed part drawn at the left and a
                                // second part right-aligned at the end; any parts after the second
                                // are ignored.
                                string[] titlebits = Util.split(title, (char)0x09);
                                if (titlebits.Length > 1)
                                {
                                    string fixPart = titlebits[0];
                                    string scrollPart = titlebits[1];
                                    ImageHolder imgLeftArrow = null;
                                    int imgLeftArrowWidth = 0;
                                    ImageHolder imgRightArrow = null;
                                    int imImgRightArrowWidth = 0;
                                    bool leftArrowPresent = false;

                                    if (scrollPart[0] == '\u2517')
                                    {
                                        leftArrowPresent = true;
                                        imgLeftArrow = Fonts.getSpecialImage('\u2517');
                                        imgLeftArrowWidth = imgLeftArrow.getWidth();
                                    }
                                    int end = scrollPart.Length;

                                    if (scrollPart[end - 1] == '\u2516')
                                    {
                                        imgRightArrow = Fonts.getSpecialImage('\u2516');
                                        imImgRightArrowWidth = imgRightArrow.getWidth();
                                        end--;
                                    }
                                    if (imgRightArrow != null || imgLeftArrow != null)
                                    {
                                        scrollPart = scrollPart.Substring((leftArrowPresent ? 1 : 0), end - (leftArrowPresent ? 1 : 0));
                                    }

                                    int fixedPartWidth = Fonts.getWidth(fixPart, 0);
                                    // The right part's width includes both arrow images, so the
                                    // right alignment below covers text and arrows together.
                                    int scrollPartWidth = Fonts.getWidth(scrollPart, 0) +
                                        imImgRightArrowWidth + imgLeftArrowWidth;

                                    // The right part ends at the standard margin, less nXOff, and
                                    // moves left by a negative GPRS offset only when no clock was
                                    // drawn. Example: 240-4-60-0 = 176.
                                    int startOffsetForScrollPart = m_width
                                        - ResolutionData.LAYOUT_STANDARD_MARGIN - scrollPartWidth - nXOff
                                        + ((PhoneConstants.GPRSIconOffset < 0) && !drewClock ?
                                            PhoneConstants.GPRSIconOffset : 0);
                                    // The fixed part may use the space from xOffset up to one
                                    // margin before the right part.
                                    int endOffsetForFixedPart = startOffsetForScrollPart - xOffset - ResolutionData.LAYOUT_STANDARD_MARGIN;
                                    int arrowYOffset = 0;
                                    if (imgLeftArrow != null)
                                    {
                                        // Centres the arrow on the font's line height, plus a
                                        // skin-defined vertical adjustment.
                                        arrowYOffset = nOne + SkinManager.inst().getSkinValue(SkinManager.K_STATUSBARARROW_ADJUST_Y) +
                                            (Fonts.getHeight(0) - imgLeftArrow.getHeight() + Fonts.getYOffsetCorrection(0)) / 2;
                                        imgLeftArrow.draw(g, startOffsetForScrollPart, arrowYOffset, Graphics.TOP | Graphics.LEFT, false);
                                    }

                                    Fonts.drawString(scrollPart, 0, TEXT_COLOR,
                                        startOffsetForScrollPart + imgLeftArrowWidth,
                                        nOne, g);

                                    if (imgRightArrow != null)
                                    {
                                        arrowYOffset = nOne + SkinManager.inst().getSkinValue(SkinManager.K_STATUSBARARROW_ADJUST_Y) +
                                            (Fonts.getHeight(0) - imgRightArrow.getHeight() + Fonts.getYOffsetCorrection(0)) / 2;
                                        imgRightArrow.draw(g, startOffsetForScrollPart
                                            + scrollPartWidth - imImgRightArrowWidth, arrowYOffset, Graphics.TOP | Graphics.LEFT, false);
                                    }

                                    // The fixed part is drawn whole if it fits, shortened if there
                                    // is any room left, and left out otherwise; the right part is
                                    // drawn in every case.
                                    if (fixedPartWidth <= endOffsetForFixedPart)
                                    {
                                        Fonts.drawString(fixPart, 0, TEXT_COLOR, xOffset, nOne, g);

                                    }
                                    else if (endOffsetForFixedPart > 0)
                                    {
                                        string shortenedFixedString = Fonts.getShortenString(fixPart,
                                            endOffsetForFixedPart, 0);
                                        Fonts.drawString(shortenedFixedString, 0, TEXT_COLOR, xOffset, nOne, g);
                                    }
                                }
                                else
                                {
                                    // Without a tab, the whole title is shortened to nWidth.
                                    Fonts.drawString(Fonts.getShortenString(title, nWidth, 0), 0, TEXT_COLOR, xOffset, nOne, g);

                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the icon area first. During loading it draws the static icon instead of the
        /// pendulum. With an ad shown under special advertisement rendering, it only sets the
        /// suppression flag, which empties the background region in getAnimationCoordinates.
        /// Otherwise it draws the small image centred at the top and the large image on the current
        /// pendulum side.
        /// </summary>
        private void renderBackAnim(Graphics g)
        {
            // Top of the centred animation. Example: bar height 30, animation height 18 gives h =
            // 6.
            int h = m_height / 2 - m_animheight / 2;
            restoreBackground(g, 0, 0, m_animwidth, m_height);
            if (StatusBar.s_bLoadingScreenRunning)
            {
                if (m_pc != null)
                    if (m_rallalinImg != null)
                        g.drawImage(this.m_rallalinImg, 0, this.m_height / 2, Graphics.VCENTER | Graphics.LEFT);
            }
            else
            {
                if (m_adShown && ResolutionData.SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING)
                {
                    this.m_bBackgroundProcessAnimationSuppressed = true;
                }
                else
                {
                    g.drawImage(m_anim_img[1], m_animwidth >> 1, h, Graphics.TOP | Graphics.HCENTER);
                    if (m_PendulumLeft)
                    {
                        g.drawImage(m_anim_img[0], m_left_offset, h + m_height_offset, Graphics.TOP | Graphics.LEFT);
                    }
                    else
                    {
                        g.drawImage(m_anim_img[0], m_right_offset, h + m_height_offset, Graphics.TOP | Graphics.LEFT);
                    }
                    // Sets the vertical translation back to m_y.
                    g.translate(0, m_y - g.getTranslateY());
                }
            }
        }

        /// <summary>
        /// For the first 3000 ms after a sign is shown, the alert image blinks, drawn only while
        /// m_alertOnOff is true; after that it is drawn steadily. Example: elapsed 1200 with the
        /// flag off draws only background.
        /// </summary>
        private void paintAlert(Graphics g)
        {
            long elapsed = javaNet.lang.System.currentTimeMillis() - m_nAlertStartTime;
            restoreBackground(g, 0, 0, m_animwidth, m_height);
            if (elapsed <= 3000L)
            {
                if (m_alertOnOff)
                {
                    g.drawImage(StatusBar.s_imAlert, 0, m_height / 2, Graphics.VCENTER | Graphics.LEFT);
                }
            }
            else
            {
                g.drawImage(StatusBar.s_imAlert, 0, m_height / 2, Graphics.VCENTER | Graphics.LEFT);
            }
        }

        /// <summary>
        /// Every path returns true. An instance that is not SkinManager's current status bar draws
        /// nothing. The background frame is skipped while the alert is in status 1, and the loading
        /// screen stops clock and memory drawing.
        /// </summary>
        public override bool paintAnim(int ID, Graphics g)
        {
            if (this != SkinManager.inst().getStatus())
            {
                return true;
            }
            if (ID == ID_BACKGROUND && m_nAlertStatus != 1)
            {
                renderBackAnim(g);
                return true;
            }
            if (ID == ID_ALERT)
            {
                paintAlert(g);
            }
            if (StatusBar.s_bLoadingScreenRunning)
            {
                return true;
            }
            if (ID == ID_CLOCK && PhoneConstants.ShowStatusBarClock && !RallaLin.s_navContent.isFTUMode())
            {
                paintClock(g);
            }
            if (ID == ID_MEMORY)
            {
                paintMemory(g);
            }
            return true;
        }

        /// <summary>
        /// Debug display of free memory in a white box one third of the display wide and 18 high,
        /// matching the ID_MEMORY region.
        /// </summary>
        private void paintMemory(Graphics g)
        {
            int width = ResolutionData.Display_Width / 3;
            g.setColor(0xFFFFFF);
            g.fillRect(0, 0, width, 18);
            g.setColor(0x000000);
            g.drawString("" + Runtime.getRuntime().freeMemory(), 3, 0, 0);
        }

        /// <summary>
        /// With an ad shown under special advertisement rendering, a clock tick resets the
        /// translation to the bar origin and repaints the whole bar instead of only the clock.
        /// </summary>
        private void paintClock(Graphics g)
        {
            if (m_adShown && ResolutionData.SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING)
            {
                g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
                paint(g);
                return;
            }
            doPaintClock(g);
        }

        private void doPaintClock(Graphics g)
        {
            if (PhoneConstants.ShowStatusBarClock)
            {
                // Clears the clock region (width m_width - m_maxClockWidth) before drawing the
                // text in font 1 at the clock colour.
                restoreBackground(g, 0, 0, m_width - m_maxClockWidth, m_height - 2);
                int y = (m_height - Fonts.getHeight(1)) / 2 - (Fonts.useNativeFonts() ? 0 : Fonts.getBaseLine(0));
                Fonts.drawString(m_clockTime, 1, CLOCK_COLOR, 0, y, g);
            }
        }

        /// <summary>
        /// Returns {x, y, width, height} for an animation ID, or all -1 when there is no region.
        /// The background region is empty while suppressed or when an ad is shown under special
        /// rendering. Unknown IDs are logged.
        /// </summary>
        public override int[] getAnimationCoordinates(int id)
        {
            if (id == ID_BACKGROUND && m_bBackgroundProcess)
            {
                if (!m_bBackgroundProcessAnimationSuppressed
                    && (!m_adShown || !ResolutionData.SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING))
                {
                    return new int[] { m_x, 0, m_animwidth, m_height - 1 };
                }
                return new int[] { -1, -1, -1, -1 };
            }
            if (id == ID_ALERT)
            {
                return new int[] { m_x, 0, m_animwidth, m_height - 1 };
            }
            if (PhoneConstants.ShowStatusBarClock && id == ID_CLOCK && !RallaLin.s_navContent.isFTUMode())
            {
                return new int[] { m_x + m_maxClockWidth, 0, m_width - m_maxClockWidth, m_height - 1 };
            }
            if (id == ID_MEMORY)
            {
                int third = ResolutionData.Display_Width / 3;
                return new int[] { third, 0, third, 18 };
            }
            DebugHelper.log(1, "Wrong ID in StatusBar.getAnimationCoordinates() " + id);
            return new int[] { -1, -1, -1, -1 };
        }

        public override bool prepareAnimationFrame(int id, long time_since_last_call)
        {
            if (id == ID_BACKGROUND)
            {
                // The pendulum flips side on every background frame, once per
                // SPEED_BACKGROUND_ANIM (1000 ms).
                m_PendulumLeft = !m_PendulumLeft;
            }
            if (id == ID_ALERT)
            {
                // The blink toggles on every alert frame (300 ms). From 3000 ms the status is 2,
                // so the image is steady. From 6000 ms the animation is unregistered, the status
                // becomes 4 and the bar is redrawn, returning false. Example: elapsed 4500 gives
                // status 2; elapsed 6100 gives 4.
                m_alertOnOff = !m_alertOnOff;
                long elapsed = javaNet.lang.System.currentTimeMillis() - m_nAlertStartTime;
                if (elapsed >= 3000L)
                {
                    m_nAlertStatus = 2;
                    if (elapsed >= 6000L)
                    {
                        SkinManager.inst().unregisterAnimation(ID_ALERT, this);
                        m_nAlertStatus = 4;
                        SkinManager.inst().redrawControl(this);
                        return false;
                    }
                }
            }
            // Calls from paint pass -2 and skip this refresh. Formatting holds the lock on
            // typeof(Util), serialising with any other code that locks the same object.
            if (PhoneConstants.ShowStatusBarClock && id == ID_CLOCK && time_since_last_call != -2L)
            {
                lock (typeof(Util))
                {
                    m_clockTime = Util.getTimeString(Util.getCalendar(null), m_showSeconds);
                }
            }
            return true;
        }

        public virtual bool adShown()
        {
            return m_adShown;
        }

        /// <summary>
        /// Fills the given rectangle with the skin's background colour before a part is redrawn.
        /// </summary>
        public virtual void restoreBackground(Graphics g, int x, int y, int w, int h)
        {
            g.setColor(SkinManager.inst().getSkinColor(SkinManager.COLOR_GRAPHICS_BACKGROUND, SkinManager.COLOR_GRAPHICS_BACKGROUND_TOP));
            g.fillRect(x, y, w, h);
        }

        public override void startClock()
        {
            if (PhoneConstants.ShowStatusBarClock)
            {
                // The clock text is refreshed once per SPEED_CLOCK_ANIM (30000 ms).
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
            SkinManager.inst().registerAnimation(ID_MEMORY, this, 1000L);
        }

        public override void stopMemory()
        {
            SkinManager.inst().unregisterAnimation(ID_MEMORY, this);
        }

        /// <summary>
        /// Registers the pendulum only when this instance is SkinManager's current status bar.
        /// Unregisters in every case, but redraws only when this instance is current.
        /// </summary>
        public override void onSetBackgroundProcess(bool bActive)
        {
            if (bActive)
            {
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

        /// <summary>
        /// Every shown sign registers the alert animation again at 300 ms; hiding unregisters it
        /// only when no sign is left.
        /// </summary>
        public override void onShowNotificationSign(int nType, bool bShow)
        {
            if (bShow)
            {
                SkinManager.inst().registerAnimation(ID_ALERT, this, SPEED_ALERT_ANIM);
            }
            else if (m_nShowNotificationSigns == 0)
            {
                SkinManager.inst().unregisterAnimation(ID_ALERT, this);
            }
            SkinManager.inst().redrawControl(this);
        }
    }
}
