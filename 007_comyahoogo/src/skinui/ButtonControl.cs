/*
 * Skinned control drawn in one of several styles chosen by bit flags: a plain or dropdown button
 * in a framed box, a checkbox or radio row with an image and word-wrapped label, a progress bar
 * with a remaining-time line, or a button with a row of loading dots. Every constructor funnels
 * into init, which loads the shared skin images once and computes the wrapped label and its
 * height. resize then shortens or rewraps the label against the real width and lays out an
 * optional child component, which paint draws in place of the label. Progress moves through
 * setProgress or setTotal/setCurrent, and each of these refreshes the status string. Dot animation
 * alternates prepareAnimationFrame, which advances the step, with paintAnim, which repaints.
 */
using System;
using javax.microedition.lcdui;

#nullable enable

namespace com.yahoo.go.skinui {
    using com.yahoo.go.app;
    using com.yahoo.go.util;
    using com.yahoo.maps;
    using javaNet.lang;
    
    public class ButtonControl : Component {
        
        internal const int MBOOSTER_MAX_INSTANCES = 20;
        
        public const int MARGIN = 2;
        
        /// <summary>
        /// Style flags are distinct bits and may be OR-ed together; the literal mask 6 used in
        /// paint and resize equals FLAG_CHECKBOX | FLAG_RADIO.
        /// </summary>
        public const int FLAG_DROPDOWN = 1;
        
        public const int FLAG_CHECKBOX = 2;
        
        public const int FLAG_RADIO = 4;
        
        public const int FLAG_WRAPPING_SELECTION = 8;
        
        public const int FLAG_PROGRESSBAR = 16;
        
        public const int FLAG_UNSELECTABLE = 32;
        
        public const int FLAG_SIMPLE = 64;
        
        public const int FLAG_CENTERED_TEXT = 128;
        
        public const int FLAG_VCENTER = 256;
        
        public const int FLAG_FRAMED = 512;
        
        public const int FLAG_ANIMATION = 1024;
        
        public const int FLAG_TABBED = 2048;
        
        /// <summary>
        /// paintAnim draws dots only for this id or ID_LOADING_APPLICATION.
        /// </summary>
        public const int ID_LOADING_ANIMATION = 10000;
        
        public const int ID_LOADING_APPLICATION = 12345;
        
        public const int GRID_LOADING_ANIMATION = ID_LOADING_ANIMATION;
        
        public const int BUTTON_STANDARD = FLAG_SIMPLE;
        
        public const int CHECKBOX = FLAG_CHECKBOX;
        
        /// <summary>
        /// Index of the highlighted dot, cycled from 0 to m_maxSteps - 1 by prepareAnimationFrame.
        /// </summary>
        internal int m_step = 0;
        
        internal int m_maxSteps = 5;
        
        internal int m_dotSpace = 4;
        
        /// <summary>
        /// Images shared by all instances, loaded on first use and kept for later controls.
        /// </summary>
        private static javax.microedition.lcdui.Image s_imDropDown = null;
        
        private static javax.microedition.lcdui.Image s_imDropDownActive = null;
        
        public static javax.microedition.lcdui.Image s_checkBoxChecked = null;
        
        public static javax.microedition.lcdui.Image s_checkBoxUnchecked = null;
        private static javax.microedition.lcdui.Image s_radioButtonChecked = null;
        
        private static javax.microedition.lcdui.Image s_radioButtonUnchecked = null;
        
        /// <summary>
        /// Full label text; m_label holds the copy shortened by resize to fit a single line.
        /// </summary>
        private string m_origLabel;
        
        private string m_label;
        
        /// <summary>
        /// Label lines used by the checkbox and radio drawing and by getPreferredHeight.
        /// </summary>
        private string[]? m_wrapped_label;
        
        /// <summary>
        /// Set in init to line count times font height; resize also subtracts it from the wrap
        /// width.
        /// </summary>
        private int m_cachedHeight = 0;
        
        private int m_bar_width;
        
        private int m_bar_margin;
        
        /// <summary>
        /// Graphics translation captured during paint so getAnimationCoordinates can report where
        /// the control was drawn; -1 until the first animated paint.
        /// </summary>
        private int m_animX = -1;
        
        private int m_animY = -1;
        
        /// <summary>
        /// Optional child component painted instead of the label text.
        /// </summary>
        private Component? m_tic = null;

        private int m_visibleFlags = 0;
        /// <summary>
        /// -1 marks progress-bar geometry as not yet computed; paintProgressBar computes it on
        /// demand.
        /// </summary>
        private int m_bar_frame_width = -1;
        private int m_bar_percent = 0;
        private int m_bar_units_total = 100;
        private int m_bar_units_done = 0;
        /// <summary>
        /// Reference time in milliseconds set by startTimeEstimation; remaining-time estimates
        /// measure elapsed time from it.
        /// </summary>
        private long m_bar_start_time_ms = 0;
        private string m_bar_time_string = "Waiting...";
        private int m_fontFace = 0;
        private int m_fontColor = 2;
        private bool m_bChecked = false;
        /// <summary>
        /// Set while paintAnim calls paint, so that paint does not call paintAnim back and recurse.
        /// </summary>
        private bool comingFromPaintAnim = false;

        private Image? imgWhite = null, imgBlue = null;

        /// <summary>
        /// Plain button: FLAG_SIMPLE, font face 0, and MARGIN (2) passed as the font colour
        /// argument.
        /// </summary>
        public ButtonControl(
            #pragma warning restore CS8618
            string sLabel) {
            this.init(sLabel, ButtonControl.FLAG_SIMPLE, 0, MARGIN);
        }
        
        public ButtonControl(
            #pragma warning restore CS8618
            string sLabel, int flags) {
            // An exact equality test, so only FLAG_DROPDOWN with no other bit takes this path,
            // with MARGIN as the font face. Checkbox and radio styles use skin colour 0, and all
            // others use the skin's button font colour.
            if(flags == ButtonControl.FLAG_DROPDOWN) {
                this.init(sLabel, flags, MARGIN, ResolutionSkinData.component_button_font_color);            
            } else {
                if(((((flags & ButtonControl.FLAG_CHECKBOX))) == ButtonControl.FLAG_CHECKBOX)
                            || ((((flags & ButtonControl.FLAG_RADIO))) == ButtonControl.FLAG_RADIO)) {
                    this.init(sLabel, flags, 0, Fonts.getSkinColor(0));
                }
                else {
                    this.init(sLabel, flags, 0, ResolutionSkinData.component_button_font_color);
                }
            }
        }
        
        public ButtonControl(
            #pragma warning restore CS8618
            Component tic, int flags) {
            this.init(tic, flags);
        }
        
        public ButtonControl(
            #pragma warning restore CS8618
            string sLabel, int flags, int fontFace, int fontColor) {
            this.init(sLabel, flags, fontFace, fontColor);
        }

        /// <summary>
        /// Loads the image on first call and caches it in the static field for every instance.
        /// </summary>
        public static Image getCheckBoxChecked() {
            if(ButtonControl.s_checkBoxChecked == null) {
                ButtonControl.s_checkBoxChecked = SkinManager.skinImage("check.png");
            }
            return ButtonControl.s_checkBoxChecked;
        }
        
        public static Image getCheckBoxUnChecked() {
            if(ButtonControl.s_checkBoxUnchecked == null) {
                ButtonControl.s_checkBoxUnchecked = SkinManager.skinImage("uncheck.png");
            }
            return ButtonControl.s_checkBoxUnchecked;
        }
        
        private void init(string sLabel, int flags, int fontFace, int fontColor) {
            // Progress bars never take focus, so the unselectable bit is forced on for them.
            if((flags & ButtonControl.FLAG_PROGRESSBAR) != 0) {
                flags |= ButtonControl.FLAG_UNSELECTABLE;
            }
            // The static images load as a group the first time any instance is built, keyed on
            // s_imDropDown. The active dropdown image is the same image as the normal one.
            if(((ButtonControl.s_imDropDown) == ((Image?)null))) {
                ButtonControl.s_imDropDown = SkinManager.skinImage("frm_dropdown_arrow_down_enabled.png");
                ButtonControl.s_imDropDownActive = ButtonControl.s_imDropDown;
                ButtonControl.s_radioButtonChecked = SkinManager.skinImage("radio_on.png");
                ButtonControl.s_radioButtonUnchecked = SkinManager.skinImage("radio_off.png");
            }

            // Dot images belong to each instance. A load failure is swallowed and leaves them
            // null, which makes paintAnim draw nothing and return false.
            if((flags & ButtonControl.FLAG_ANIMATION) > 0) {
                try {
                    this.imgWhite = SkinManager.skinImage("interstitial_dot_white.png");
                    this.imgBlue = SkinManager.skinImage("interstitial_dot_blue.png");
                } catch(global::System.Exception) {
                }
            }

            ButtonControl.s_checkBoxChecked = getCheckBoxChecked();
            ButtonControl.s_checkBoxUnchecked = getCheckBoxUnChecked();
            this.m_origLabel = this.m_label = sLabel;
            this.m_visibleFlags = flags;
            this.m_fontFace = fontFace;
            this.m_fontColor = fontColor;
            // Wrapped against the width held at construction time; resize rewraps against the
            // width it is given.
            this.m_wrapped_label = Fonts.getWordWrappedLines(this.m_label, this.m_width, this.m_fontFace);
            this.m_cachedHeight = this.m_wrapped_label.Length * Fonts.getHeight(this.m_fontFace);
        }
        
        private void init_TIC() {
            // Only FTIControl children get margins. Dropdowns use the skin's text offsets;
            // otherwise the horizontal margin is -1 and the vertical margin is 0.
            if((((this.m_tic) != ((Component?)null))
                        && (this.m_tic is FTIControl))) {
                int voffset = 0;
                int hoffset = -1;
                if((this.m_visibleFlags & ButtonControl.FLAG_DROPDOWN) != 0) {
                    voffset = ResolutionSkinData.DROPDOWN_BOX_TEXT_VERTICAL_OFFSET;
                    hoffset = ResolutionSkinData.DROPDOWN_BOX_TEXT_HORIZONTAL_OFFSET;
                }
                ((FTIControl)(this.m_tic)).setMargins(hoffset, hoffset, voffset, voffset);
            }
        }
        
        private void init(Component tic, int flags) {
            // Child-hosting variant: empty label, font face 0 and colour 0, then the child is
            // attached and given its margins.
            this.init("", flags, 0, 0);
            this.m_tic = tic;
            this.init_TIC();
        }
        
        /// <summary>
        /// The margin is half the frame-to-bar height difference, and the bar fills the frame width
        /// minus that margin on both sides. For example, frame height 14 and bar height 10 give
        /// margin 2, so a frame width of 100 gives a bar width of 96.
        /// </summary>
        private void calculateProgressBarValues() {
            this.m_bar_frame_width = this.m_width;
            this.m_bar_margin = (SplashScreen.s_bar_frame_height - SplashScreen.s_bar_height) >> 1;
            this.m_bar_width = this.m_bar_frame_width - (this.m_bar_margin << 1);
        }
        
        private void paintProgressBar(Graphics graphics) {
            if(((this.m_bar_frame_width) == -1)) {
                this.calculateProgressBarValues();
            }
            graphics.setColor(SplashScreen.s_bar_frame_bg);
            graphics.fillRect(0, 0, this.m_bar_frame_width, SplashScreen.s_bar_frame_height);
            graphics.setColor(SplashScreen.s_bar_frame_bg_line);
            graphics.drawRect(0, 0, (this.m_bar_frame_width - 1), (SplashScreen.s_bar_frame_height - 1));
            // Filled length is proportional to the percentage: 96 × 50 / 100 = 48. At 0% no
            // gradient is drawn.
            int bar_continous = ((this.m_bar_width * this.m_bar_percent)) / 100;
            if((bar_continous > 0)) {
                SkinManager.drawGradient(graphics, SplashScreen.s_bar_top, SplashScreen.s_bar_bottom, 33, 33, this.m_bar_margin, this.m_bar_margin, bar_continous, SplashScreen.s_bar_height);
            }
            if((this.m_bar_time_string.Length > 0)) {
                // Status text is shortened to the frame width and placed below the frame, after
                // the standard layout margin.
                Fonts.drawString(Fonts.getShortenString(this.m_bar_time_string, this.m_bar_frame_width, this.m_fontFace), this.m_fontFace, this.m_fontColor, 0, (SplashScreen.s_bar_frame_height + ResolutionSkinData.LAYOUT_STANDARD_MARGIN), graphics);
            }
        }
        
        public override void paint(Graphics g) {
            // Progress bars are drawn entirely by paintProgressBar and skip every other style.
            if ((this.m_visibleFlags & ButtonControl.FLAG_PROGRESSBAR) != 0) {
                this.paintProgressBar(g);
                return;
            }

            if((this.m_visibleFlags & ButtonControl.FLAG_ANIMATION) > 0) {
                this.m_animX = g.getTranslateX();
                this.m_animY = g.getTranslateY();
            }

            // Button and dropdown branch (neither checkbox nor radio bit set).
            if((((this.m_visibleFlags & 6))) == 0) {
                int x = 2 + SkinManager.FRAME_BORDER_WIDTH + this.m_leftMargin;
                int width = Fonts.getWidth(this.m_label, this.m_fontFace);
                // Centred text starts at half the leftover width: a width of 100 with 40-pixel
                // text and no left margin gives x = 30. Animated labels get 4 extra pixels of
                // indent instead.
                if((this.m_visibleFlags & ButtonControl.FLAG_CENTERED_TEXT) > 0) {
                    x = ((this.m_width - width)) / 2 + this.m_leftMargin;
                } else if((this.m_visibleFlags & ButtonControl.FLAG_ANIMATION) > 0) {
                    x = 2 + SkinManager.FRAME_BORDER_WIDTH + 4 + this.m_leftMargin;
                }

                int xx = m_leftMargin;
                int ww = m_width - m_leftMargin - m_rightMargin;

                // The box style code passed to drawBoxEx: a framed control takes precedence over a
                // dropdown, and each of the other two cases has a selected and an unselected code.
                int boxtype = 0;
                if ((this.m_visibleFlags & ButtonControl.FLAG_FRAMED) > 0) {
                    boxtype = 1005;
                } else if ((this.m_visibleFlags & ButtonControl.FLAG_DROPDOWN) > 0) {
                    boxtype = this.m_selected ? 1000 : 1001;
                } else {
                    boxtype = this.m_selected ? 1010 : 1011;
                }

                // Shrinks the box to the text width plus padding on both sides, clamped so it
                // starts at 0 or later and is no wider than the control.
                if ((this.m_visibleFlags & ButtonControl.FLAG_WRAPPING_SELECTION) != 0) {
                    int hspace = 2 + 2 * SkinManager.FRAME_BORDER_WIDTH;
                    xx = x - hspace;
                        if (xx < 0) xx = 0;
                    ww = width + 2 * hspace;
                        if ((ww) > (m_width)) ww = m_width;
                }

                SkinManager.drawBoxEx(g, xx, m_topMargin, ww, m_height - m_topMargin - m_bottomMargin, boxtype);

                if((this.m_tic) != ((Component?)null)) {
                    this.m_tic.paint(g);
                } else {
                    int y = m_topMargin + 1;
                    // Animated labels are centred vertically on the control height; otherwise the
                    // text sits one pixel below the top margin.
                    if((this.m_visibleFlags & (ButtonControl.FLAG_CHECKBOX | ButtonControl.FLAG_RADIO | ButtonControl.FLAG_PROGRESSBAR | ButtonControl.FLAG_ANIMATION)) > 0) {
                        y = ((this.m_height) >> 1) - (Fonts.getHeight(this.m_fontFace) >> 1) + m_topMargin;
                    }
                    Fonts.drawString(this.m_label, this.m_fontFace, this.m_fontColor, x, y, g);
                }

                if((((this.m_visibleFlags & ButtonControl.FLAG_DROPDOWN))) != 0) {
                    // Arrow placed 4 pixels inside the right margin and centred vertically on the
                    // content area, 2 pixels lower.
                    g.drawImage(((this.m_selected) ? ButtonControl.s_imDropDownActive : ButtonControl.s_imDropDown), ((((this.m_width - ButtonControl.s_imDropDown.getWidth())) - 4) 
                                - m_rightMargin), (((this.m_height) - m_topMargin - m_bottomMargin) / 2 + 2 + m_topMargin), Graphics.VCENTER | Graphics.LEFT);
                }
            } else {
                // Checkbox and radio branch: the highlight box is drawn only while selected.
                if((this.m_selected)) {
                    SkinManager.drawBoxEx(g, m_leftMargin, m_topMargin, m_width - m_leftMargin - m_rightMargin, this.m_height - m_topMargin - m_bottomMargin, 1111);
                }

                // Text starts after the checkbox image width plus 4 pixels; radio rows use the
                // same offset. FLAG_TABBED shifts both image and text 10 pixels right.
                int xc = ButtonControl.s_checkBoxChecked.getWidth() + 4 + m_leftMargin;
                int tabOffset = 0;
                if ((this.m_visibleFlags & ButtonControl.FLAG_TABBED) > 0) {
                    tabOffset = 10;
                }

                // Line i is drawn at 2 + i × (font height + line spacing) below the top margin.
                for(int i = 0; (((i < m_wrapped_label.Length))); i++) {
                    Fonts.drawString(this.m_wrapped_label[i], this.m_fontFace, this.m_fontColor, xc + tabOffset, ((2 + i * (Fonts.getHeight(this.m_fontFace) + Fonts.getLineSpacing(this.m_fontFace)))) + m_topMargin, g);
                }

                g.setColor(0);
                Image img = ((this.m_bChecked) ? ButtonControl.s_checkBoxChecked : ButtonControl.s_checkBoxUnchecked);

                if((((this.m_visibleFlags & ButtonControl.FLAG_RADIO))) != 0) {
                    img = (this.m_bChecked) ? ButtonControl.s_radioButtonChecked : ButtonControl.s_radioButtonUnchecked;
                }

                int yc = 0;
                int fontHeight = Fonts.getHeight(this.m_fontFace) + 1;
                // Centres the image on the first text line: font height 12 gives 13, and a 9-pixel
                // image gives yc = 2 + 2 = 4.
                yc = 2 + (fontHeight - img.getHeight()) / 2;

                g.drawImage(img, 2 + tabOffset + m_leftMargin, yc + m_topMargin, Graphics.TOP | Graphics.LEFT);
                if((this.m_tic) != ((Component?)null)) {
                    g.translate(img.getWidth(), 4 + m_topMargin);
                    this.m_tic.paint(g);
                }
            }

            // When paintAnim is the caller, the flag stops paint from calling it again.
            if((((this.m_visibleFlags & ButtonControl.FLAG_ANIMATION))) > 0) {
                if (!comingFromPaintAnim)
                   this.paintAnim(ButtonControl.ID_LOADING_ANIMATION, g);
            }
        }
        
        public override void resize(int x, int y, int w, int h) {
            base.resize(x, y, w, h);
            // Progress bars only need their bar geometry recomputed.
            if((((this.m_visibleFlags & ButtonControl.FLAG_PROGRESSBAR))) != 0) {
                this.calculateProgressBarValues();
                return;
            }
            int c;
            // The child gets the area inside the margins, less the image width plus 4 for
            // checkboxes or the arrow width for dropdowns.
            if((this.m_tic) != ((Component?)null)) {
                if((((this.m_visibleFlags & ButtonControl.FLAG_CHECKBOX))) != 0) {
                    c = ButtonControl.s_checkBoxChecked.getWidth() + 4;
                    this.m_tic.resize(x + c + m_leftMargin, y + m_topMargin, w - c - m_leftMargin - m_rightMargin, h - m_topMargin - m_bottomMargin);
                } else if((((this.m_visibleFlags & ButtonControl.FLAG_DROPDOWN))) != 0) {
                    this.m_tic.resize(x + m_leftMargin, y + m_topMargin, w - s_imDropDown.getWidth() - m_leftMargin - m_rightMargin, h - m_topMargin - m_bottomMargin);
                } else {
                    this.m_tic.resize(x + m_leftMargin, y + m_topMargin, w - m_leftMargin - m_rightMargin, h - m_topMargin - m_bottomMargin);
                }
            }
            // Single-line styles shorten the full label to fit. Dropdowns first reserve the arrow
            // width plus 4 pixels.
            if((((this.m_visibleFlags & 6))) == 0) {
                if((((this.m_visibleFlags & ButtonControl.FLAG_DROPDOWN))) != 0) {
                    this.m_label = Fonts.getShortenString(this.m_origLabel, w - ButtonControl.s_imDropDown.getWidth() - 4, this.m_fontFace);
                    return;
                }
                this.m_label = Fonts.getShortenString(this.m_origLabel, w, this.m_fontFace);
            } else {
                // Wrap width is reduced by the cached height plus 3: w = 200 and a cached height
                // of 16 give 181.
                int mw = w - (this.m_cachedHeight + 3);
                this.m_wrapped_label = Fonts.getWordWrappedLines(this.m_origLabel, mw, this.m_fontFace);
            }
        }
        
        public override int getPreferredHeight() {
            // Progress bar: frame height, one text line with spacing, and the standard margin.
            if((((this.m_visibleFlags & ButtonControl.FLAG_PROGRESSBAR))) != 0) {
                return ((SplashScreen.s_bar_frame_height + Fonts.getHeight(this.m_fontFace) + Fonts.getLineSpacing(this.m_fontFace)) + ResolutionSkinData.LAYOUT_STANDARD_MARGIN);
            }

            int m_ph = 0;
            int m_th = 0;
            if((this.m_tic) != ((Component?)null)) {
                m_ph = this.m_tic.getPreferredHeight();
            }
            // Label height is the line count times font height, plus 4 and the margins, plus extra
            // spacing when animated. The larger of this and the child's preferred height wins.
            if ((this.m_visibleFlags & FLAG_ANIMATION) > 0) {
                m_th = (((this.m_wrapped_label.Length * Fonts.getHeight(this.m_fontFace))) + 4 + ResolutionSkinData.LOADING_ANIMATION_EXTRA_SPACING + m_topMargin + m_bottomMargin);
            } else {
                m_th = (((this.m_wrapped_label.Length * Fonts.getHeight(this.m_fontFace))) + 4 + m_topMargin + m_bottomMargin);
            }
            if(((m_th) <= (m_ph))) {
                return m_ph;
            }
            return m_th;
        }
        
        /// <summary>
        /// Resets both labels to the new text. The shortened or wrapped form is not recomputed
        /// until the next resize.
        /// </summary>
        public override void setText(string sText) {
            this.m_origLabel = this.m_label = sText;
            if((this.m_tic) != ((Component?)null)) {
                this.m_tic.setText(sText);
            }
        }
        
        /// <summary>
        /// Adopts the component as the child and takes its text as the label. m_y is saved and put
        /// back after resize, so only the layout changes, not the current vertical position.
        /// </summary>
        public virtual void setControl(Component cmp) {
            this.m_tic = cmp;
            this.init_TIC();
            this.m_origLabel = this.m_label = cmp.getText();
            int cury = this.m_y;
            this.resize(this.m_x, this.m_origY, this.m_width, this.m_height);
            this.m_y = cury;
        }
        
        public override string getText() {
            return this.m_origLabel;
        }
        
        public virtual bool isSimpleButton() {
            return !((((this.m_visibleFlags & ButtonControl.FLAG_SIMPLE))) == 0);
        }
        
        public virtual bool isCheckbox() {
            return !((((this.m_visibleFlags & ButtonControl.FLAG_CHECKBOX))) == 0);
        }
        
        public virtual bool isRadioButton() {
            return !((((this.m_visibleFlags & ButtonControl.FLAG_RADIO))) == 0);
        }
        
        public virtual bool isProgressBar() {
            return !((((this.m_visibleFlags & ButtonControl.FLAG_PROGRESSBAR))) == 0);
        }
        
        /// <summary>
        /// False when FLAG_UNSELECTABLE is set, which init forces for progress bars.
        /// </summary>
        public override bool isSelectable() {
            return ((((this.m_visibleFlags & ButtonControl.FLAG_UNSELECTABLE))) == 0);
        }
        
        /// <summary>
        /// The next setProgress, setTotal or setCurrent call replaces this text with a computed
        /// estimate.
        /// </summary>
        public virtual void setCustomStatus(string status) {
            this.m_bar_time_string = status;
            SkinManager.inst().redrawControl(this);
        }
        
        /// <summary>
        /// Clamped to 0..100, so 120 becomes 100 and -5 becomes 0.
        /// </summary>
        public virtual void setProgress(int percent) {
            if(((percent) < 0)) {
                percent = 0;
            }
            if(((percent) > 100)) {
                percent = 100;
            }
            this.m_bar_percent = percent;
            this.updateTimeEstimation();
        }
        
        /// <summary>
        /// The field is incremented first, then clamped by setProgress, so repeated calls stop at
        /// 100.
        /// </summary>
        public virtual void incProgress() {
            this.setProgress((this.m_bar_percent = (this.m_bar_percent + 1)));
        }
        
        /// <summary>
        /// Integer percentage: 37 of 200 units gives 3700 / 200 = 18.
        /// </summary>
        private void getProgressFromUnits() {
            this.m_bar_percent = ((100 * this.m_bar_units_done)) / this.m_bar_units_total;
        }
        
        public virtual int getProgress() {
            return this.m_bar_percent;
        }
        
        /// <summary>
        /// Totals below 1 become 100, which keeps the divisor in getProgressFromUnits non-zero.
        /// </summary>
        public virtual void setTotal(int units) {
            if(((units) < 1)) {
                units = 100;
            }
            this.m_bar_units_total = units;
            this.getProgressFromUnits();
            this.updateTimeEstimation();
        }
        
        /// <summary>
        /// Clamped to 0 through the current total before the percentage is recomputed.
        /// </summary>
        public virtual void setCurrent(int units) {
            if(((units) < 0)) {
                units = 0;
            }
            if(((units) > this.m_bar_units_total)) {
                units = this.m_bar_units_total;
            }
            this.m_bar_units_done = units;
            this.getProgressFromUnits();
            this.updateTimeEstimation();
        }
        
        public virtual void incCurrent() {
            this.setCurrent((this.m_bar_units_done = (this.m_bar_units_done + 1)));
        }
        
        public virtual void startTimeEstimation() {
            this.m_bar_start_time_ms = System.currentTimeMillis();
        }
        
        /// <summary>
        /// At 100% and 0% a fixed string is used. Otherwise the remaining time is extrapolated
        /// linearly: 25% after 30000 ms gives 75 × 30000 / 25 = 90000 ms, or 90 s, which is 1
        /// minute and shown in minutes. Under one minute it is shown in seconds. Only this branch
        /// requests a redraw.
        /// </summary>
        private void updateTimeEstimation() {
            long time_now_ms = System.currentTimeMillis();
            if(((this.m_bar_percent) == 100)) {
                this.m_bar_time_string = Str.t[1173];
            } else {
                if(((this.m_bar_percent) == 0)) {
                    this.m_bar_time_string = Str.t[1174];
                } else {
                    long time_rest_ms = ((((100 - this.m_bar_percent)) * (((time_now_ms - this.m_bar_start_time_ms)))) / this.m_bar_percent);
                    long time_rest_s = time_rest_ms / 1000;
                    long time_rest_m = time_rest_s / 60;
                    this.m_bar_time_string = (((Str.t[1169] + " ") 
                                    + (((time_rest_m > 0) 
                                    ? (Long.ToString(time_rest_m) + (" " + Str.t[1170])) 
                                    : (Long.ToString(time_rest_s) + (" " + Str.t[1172]))))
                                 + (" " + Str.t[1171])));
                    SkinManager.inst().redrawControl(this);
                }
            }
        }
        
        /// <summary>
        /// Checking a radio button refreshes the commands and redraws the screen, because
        /// getCommands depends on its checked state.
        /// </summary>
        public virtual void setCheck(bool bCheck) {
            this.m_bChecked = bCheck;
            if((this.isRadioButton())) {
                if(bCheck) {
                    SkinManager.inst().invalidateCommands();
                    SkinManager.inst().redrawScreen();
                }               
            }
        }
        
        public virtual bool getCheck() {
            return this.m_bChecked;
        }
        
        public override bool handleCallKey() {
            return false;
        }
        
        public override void handleDeleteKey() {
        }
        
        public override bool paintAnim(int id, Graphics g) {
            // Runs only for the two loading ids and only when both dot images loaded. The control
            // is repainted first, then the dots are drawn over it.
            if((((((id == ButtonControl.ID_LOADING_ANIMATION) || (id == ButtonControl.ID_LOADING_APPLICATION)))
                        && ((this.imgWhite) != ((Image?)null))) && ((this.imgBlue) != ((Image?)null)))) {

                this.comingFromPaintAnim = true;
                this.paint(g);
                this.comingFromPaintAnim = false;

                // Dots are spaced 1.5 image widths apart and right-aligned inside the frame
                // border. For 8-pixel dots the spacing is 12, so dot i sits at m_width - border -
                // (5 - i) × 12 + 1, centred on half the height.
                int x = (int)((this.imgWhite.getWidth() * 1.5));
                int centerWidth = this.m_height >> 1;

                for(int i = 0; (((i < this.m_maxSteps))); i++) {
                    g.drawImage(((((i == this.m_step)) ? this.imgBlue : this.imgWhite)), 
                                (((m_width - SkinManager.FRAME_BORDER_WIDTH) - ((this.m_maxSteps - i) * x)) + 1), centerWidth, Graphics.VCENTER | Graphics.HCENTER);
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns x, y, width and height, where x and y are the translation recorded by the last
        /// animated paint, or -1 before one.
        /// </summary>
        public override int[] getAnimationCoordinates(int id) {
            int[] coord = new int[4];
            coord[0] = this.m_animX;
            coord[1] = this.m_animY;
            coord[2] = this.m_width;
            coord[3] = this.m_height;
            return coord;
        }
        
        /// <summary>
        /// The highlight advances only once at least 1000 ms have passed since the last call,
        /// wrapping back to 0 after m_maxSteps. The method always returns true.
        /// </summary>
        public override bool prepareAnimationFrame(int id, long time_since_last_call) {
            if(((time_since_last_call) >= 1000)) {
                this.m_step++;
                if((((this.m_step) == this.m_maxSteps))) {
                    this.m_step = 0;
                }
            }
            return true;
        }
        
        public override Command[]? getCommands() {
            // A checkbox always offers a single command.
            if(this.isCheckbox()) {
                CommandEx cmd = new CommandEx(Str.t[14], 5, 0, -1);
                return new Command[] {
                            cmd};
            }
            // A checked radio button offers no commands, and neither does any control when dialog
            // buttons go to the text input, the BB menu style is off and a command bar exists.
            if(((((this.isRadioButton()) && (this.getCheck()))) 
                        || ((((PhoneConstants.DialogButtonsToTI) && !PhoneConstants.BBMenuStyle) 
                        && (SkinManager.inst().getCommandBar() != null))))) {

                return new Command[0];
            }

            // Default is one command labelled with the string id from Util.getCSKStringID.
            CommandEx cmde = new CommandEx(Str.t[Util.getCSKStringID()], 5, 0, -1);
            return new Command[] { cmde };
        }
    }
}
