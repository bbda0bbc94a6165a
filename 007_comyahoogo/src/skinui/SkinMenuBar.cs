/*
 * Draws the soft-key bar at the bottom of the skinned UI, puts the current screen's commands onto
 * three soft keys and runs a popup options menu built from the remaining commands. enableMenu
 * fills the shared s_softCommands slots and m_commands, paint draws their labels plus any open
 * popup, and onKeyPressed sends soft, hot, back and navigation keys to commands or to the popup.
 * Opening the menu means creating a Layout with createPopupMenu, storing it in the static
 * s_popupMenu and placing it with handlePopupMenu. The Layout reports picks back through
 * componentAction, which closes the menu or opens a submenu. The popup, the soft commands and the
 * back-key hold state are static, so all instances share them.
 */
using System;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.app;
using com.yahoo.go.util;
using com.yahoo.go.skinui;

namespace com.yahoo.go.skinui 
{
    /// <summary>
    /// Acts as the layout listener of every popup it builds, so menu picks arrive in
    /// componentAction. It is also a notification listener, registered in the constructor.
    /// </summary>
    public class SkinMenuBar : Component, ILayoutListener, INotificationListener
    {

        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// These values index s_softCommands and are the positions drawLabel understands: slot 0
        /// holds the escape/back command, 1 the center command and 2 the accept command.
        /// </summary>
        public const int LEFT = 0;
        public const int CENTER = 1;
        public const int RIGHT = 2;

        /// <summary>
        /// Shared by every instance and rewritten by each enableMenu call; a null slot means that
        /// soft key has no command. paint and onKeyPressed treat all three slots being null as
        /// having no menu bar at all.
        /// </summary>
        public static Command[] s_softCommands = new Command[3];
        /// <summary>
        /// Placeholder accept command. When it sits in the accept slot, pressing accept opens the
        /// popup instead of running a command. It is compared by reference, so it must be the
        /// instance made in initializeCommands.
        /// </summary>
        private Command m_OptionsCommand = null;

        /// <summary>
        /// Non-null exactly while a popup menu or submenu is shown; isMenuActive, paint and key
        /// handling all test it. Whoever clears it should call restartAnims first, because
        /// restartAnims does nothing once it is null.
        /// </summary>
        private static Layout s_popupMenu = null;
        /// <summary>
        /// Holds the exclusive animation component that stopAnims saves and restartAnims puts back.
        /// </summary>
        private static Component s_savedExclusiveAnimComp = null;
        public const int SIDE_ABORT = 0;
        /// <summary>
        /// Slot that holds the accept command, and also the side its label is drawn on; the
        /// constructor resets it to RIGHT.
        /// </summary>
        public static int SIDE_ACCEPT = RIGHT;
        /// <summary>
        /// Key codes for accept and abort, assigned in the constructor from the second and first
        /// soft keys.
        /// </summary>
        public static int KEY_SOFT_ACCEPT;
        public static int KEY_SOFT_ABORT;
        /// <summary>
        /// Set by the first abort press when there is a back command. It is cleared when the
        /// command fires or another key is pressed. While it is set, releasing the abort key runs
        /// the back command.
        /// </summary>
        private static bool s_backKeyDown = false;
        /// <summary>
        /// Time of the first abort press, compared against BACK_LONGHOLD_DELAY on later presses and
        /// repeats.
        /// </summary>
        private static long s_lastBackCmdTime = -1;
        public const long BACK_LONGHOLD_DELAY = 1500; //Milliseconds
        /// <summary>
        /// True only after the back command was fired by holding or re-pressing the key past the
        /// delay; read through isBackCmdKeyLongHold.
        /// </summary>
        private static bool s_backCmdKeyLongHold = false;
        /// <summary>
        /// Popup width computed by initializeOptionsMenuWidth on each construction; top-level menus
        /// use three quarters of it.
        /// </summary>
        private static int s_optionsMenuWidth = 0;
        private static Image s_submenuImage = null;
        public static Image s_notificationIcon = null;
        /// <summary>
        /// Action id stamped on submenu layouts so that handlePopupMenu keeps them at full width.
        /// </summary>
        private const int ACTION_IS_SUBMENU = 1;
        public readonly static int KEY_SOFT_1 = PhoneConstants.Softkey_1;
        public readonly static int KEY_SOFT_2 = PhoneConstants.Softkey_2;
        public readonly static int KEY_SOFT_CENTER = PhoneConstants.Softkey_Center;
        public readonly static int KEY_DEL = PhoneConstants.Delkey;
        public readonly static int KEY_CALL = PhoneConstants.Callkey;
		
        /// <summary>
        /// Receiver passed to enableMenu. onKeyPressed ignores all keys while it is null, and it
        /// checks the receiver's type to decide how the select action treats the center command.
        /// </summary>
        private ICommandListener m_commandListener;
        /// <summary>
        /// Commands listed in the popup, in order. In the normal mode it leaves out the escape
        /// command and the command placed on the center key; in AddAllCommandsToMenu mode every
        /// command is kept.
        /// </summary>
        private Vector m_commands = null;

        /// <summary>
        /// Resets the shared key mapping and long-hold flag on every construction, but loads the
        /// two icons only once because the static fields keep them across instances.
        /// </summary>
        public SkinMenuBar()
        {
            initializeCommands();
            initializeOptionsMenuWidth();
            s_backCmdKeyLongHold = false;
            KEY_SOFT_ACCEPT = KEY_SOFT_2;            
            KEY_SOFT_ABORT = KEY_SOFT_1;
            SIDE_ACCEPT = RIGHT;

            if (s_notificationIcon == null) s_notificationIcon = SkinManager.skinImage("nalert_car.png");

            if (s_submenuImage == null) {
                s_submenuImage = SkinManager.skinImage("submenu_arrow.png");
            }

            // Registration makes notificationAdded and notificationRemoved run for this bar.
            NavContentArea.registerNotificationListener(this);
        }

        public virtual void initializeCommands()
        {
            // Type 7 options command; paint and the accept key recognise it by reference identity.
            m_OptionsCommand = new Command(Str.t[23], 7, 0);
        }

        public virtual void initializeOptionsMenuWidth()
        {
            int displayWidth = 0;

            // Skin data width is preferred; the live canvas width is used only when no skin data
            // is available.
            if (ResolutionSkinData.dataIsAvailable())
            {
                displayWidth = ResolutionSkinData.Display_Width;
            }
            else
            {
                displayWidth = SkinManager.inst().getWidth();
            }

            // Example: a 240-pixel display with a frame border of 4 gives 240 - 4 - 3 = 233.
            s_optionsMenuWidth = displayWidth - SkinManager.getFrameBorderWidth(1008) - 3;
        }

        /// <summary>
        /// Swaps two specific labels for shorter ones. Any other label, including null, comes back
        /// unchanged, so null passes straight through.
        /// </summary>
        private string getShortLabel(string label)
        {
            if (label != null)
            {
                if (label.Equals(Str.t[13]))
                {
                    return Str.t[90];
                }
                else if (label.Equals(Str.t[23]))
                {
                    return Str.t[91];
                }
            }

            return label;
        }

        // Unifies the way that softkey commands are drawn
        private void drawLabel(Graphics g, string label, int position, int color)
        {
            // Both vertical positions use (m_height - fontH) / 2, so a 30-pixel bar and a 14-pixel
            // font give y = 8. Side labels use skin font 0 and sit HorizontalMargin from their
            // edge. The center label switches to skin font 7 and is centred on m_width / 2. Any
            // other position value draws nothing.
            int font = Fonts.getSkinFont(0);
            int fontH = Fonts.getHeight(font);

            if (position == LEFT)
            {
                Fonts.drawString(label, font, color, ResolutionSkinData.HorizontalMargin, (m_height - fontH) / 2, g);
            }
            else if (position == RIGHT)
            {
                Fonts.drawString(label, font, color, m_width - ResolutionSkinData.HorizontalMargin - Fonts.getWidth(label, font), (m_height - fontH) / 2, g);
            }
            else if( position == CENTER ){
                font = Fonts.getSkinFont(7);
                fontH = Fonts.getHeight(font);
                Fonts.drawString(label, font, color, m_width / 2 - Fonts.getWidth(label, font) / 2, (m_height - fontH) / 2, g);
            }
        }

        public override void paint(Graphics g)
        {
            // With no soft commands at all nothing is drawn, not even an open popup.
            if (s_softCommands[0] == null && s_softCommands[2] == null && s_softCommands[1] == null)
                return;

            // Local copy, so the whole paint pass works with a single popup value.
            Layout lapopupMenu = s_popupMenu;

            if (lapopupMenu != null)
            {
                // Adding the negated current translation resets the origin, so the popup is drawn
                // in absolute coordinates at its own m_x, m_y. The translate after painting puts
                // the origin back at this bar's position for the labels.
                g.translate(-g.getTranslateX() + lapopupMenu.m_x, (-g.getTranslateY() + lapopupMenu.m_y));
                g.setColor(ResolutionSkinData.graphics_background);
                int borderWidth = SkinManager.getFrameBorderWidth(1008);
                // The frame starts borderWidth above the popup and is that much taller. Its width
                // grows by the border, less the skin's correction value.
                SkinManager.drawBoxEx(g, 0, -borderWidth, lapopupMenu.m_width + borderWidth - ResolutionSkinData.general_options_frame_correction, lapopupMenu.m_height + borderWidth, 1008);
                lapopupMenu.paint(g);
                g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
            }

            // Labels are skipped entirely for BBMenuStyle and for skins with an invisible command
            // bar.
            if (!PhoneConstants.BBMenuStyle && !ResolutionSkinData.InvisibleCommandBar)
            {
                // Because softkeys are placed in very different positions, it 
                //  was easiest to splt the routine into two cases
                if (PhoneConstants.LandscapeCMDBar_SK_Mode && ResolutionSkinData.Display_Landscape)
                {
                    // Because of the sliding carousel, we only worry about the right softkey label
                    if (lapopupMenu == null && s_softCommands[0] != null)
                    {
                        // Only the escape command's label is shown, drawn at the RIGHT position
                        // over a 60-pixel strip at the display's right edge. If the popup is open
                        // or there is no escape command, this mode draws no labels.
                        g.setColor(ResolutionSkinData.general_CommandBar_CarouselRight_LowerBackground_color);
                        g.fillRect(ResolutionSkinData.Display_Width - 60, 1, 60, m_height - 1);
                        string lbl = s_softCommands[0].getLabel();
                        int lblwidth = Fonts.getWidth(lbl, Fonts.getSkinFont(0));

                        if (lblwidth > 60)
                        {
                            // Trimmed to fit the 60-pixel strip in skin font 0.
                            lbl = Fonts.getShortenString(lbl, 60, Fonts.getSkinFont(0));
                        }

                        drawLabel(g, lbl, RIGHT, ResolutionSkinData.general_CommandBar_CarouselRight_Font_color);
                        return;
                    }
                }
                else
                {
                    string rsklbl = null; /* Right SoftKey. This is the "accept" label */
                    string lsklbl = null; /* Left SoftKey.  This is the "back" label */
                    string cklbl = null; /* Center Key. Contextual usage */

                    // While a popup is open the labels change. The left key reads Str.t[12], and
                    // the CSK string from Util.getCSKStringID goes to the right label when
                    // SkinMenuBarHideCSK is set and to the center label otherwise.
                    if (lapopupMenu == null)
                    {
                        if (s_softCommands[SIDE_ACCEPT] != null)
                        {
                            rsklbl = s_softCommands[SIDE_ACCEPT].getLabel();
                        }
                    }
                    else
                    {
                        if (ResolutionSkinData.SkinMenuBarHideCSK)
                        {
                            rsklbl = Str.t[Util.getCSKStringID()];
                        } 
                    }

                    // Without a popup, a missing escape command still shows Str.t[12], which is
                    // later drawn in the dimmed 0x719AB5 color instead of white.
                    if (lapopupMenu == null && s_softCommands[0] != null)
                    {
                        lsklbl = s_softCommands[0].getLabel();
                    }
                    else
                    {
                        lsklbl = Str.t[12];
                    }

                    // Center SK
                    if (lapopupMenu == null)
                    {
                        if (s_softCommands[CENTER] != null)
                        {
                            cklbl = s_softCommands[CENTER].getLabel();
                        }
                    }
                    else
                    {
                        if (!ResolutionSkinData.SkinMenuBarHideCSK)
                        {
                            cklbl = Str.t[Util.getCSKStringID()];
                        }
                    }

                    // Each side label must fit, together with half the center label, in half the
                    // bar minus the margin. Half the center width is rounded up, so 41 pixels
                    // gives 20 + 1 = 21. With m_width 240 and margin 4 the limit is 116, so a
                    // 100-pixel right label next to that center label (121 >= 116) is swapped for
                    // its short form.
                    int csk_width = m_width / 2 - ResolutionSkinData.HorizontalMargin;
                    int cenwidth = cklbl == null ? 0 : Fonts.getWidth(cklbl, Fonts.getSkinFont(7));
                    cenwidth = cenwidth / 2 + ((cenwidth % 2 == 1) ? 1 : 0);

                    // The following checks if the character count is greater than the CSK options divider bar
                    // and consequently shorten the text.for left and right buttons.

                    if (cenwidth + (rsklbl == null ? 0 : Fonts.getWidth(rsklbl, Fonts.getSkinFont(0))) >= csk_width)
                    {
                        // Shortening changes only the two labels getShortLabel knows; other labels
                        // are drawn at full length.
                        rsklbl = this.getShortLabel(rsklbl);
                    }

                    if (cenwidth + (lsklbl == null ? 0 : Fonts.getWidth(lsklbl, Fonts.getSkinFont(0))) >= csk_width)
                    {
                        lsklbl = this.getShortLabel(lsklbl);
                    }

                    // Draw CSK
                    if (cklbl != null)
                    {
                        drawLabel(g, cklbl, CENTER, 0xFFFFFF);
                    }

                    // Draw right side

                    if (rsklbl != null)
                    {
                        // SIDE_ACCEPT doubles as the drawing position, so the accept label lands
                        // on whichever side that slot names.
                        drawLabel(g, rsklbl, SIDE_ACCEPT, 0xFFFFFF);
                    }

                    // Draw left side

                    if (lsklbl != null)
                    {
                        if (lapopupMenu != null)
                        {
                            drawLabel(g, lsklbl, LEFT, 0xFFFFFF);
                        }
                        else
                        {
                            // A null escape command means this is the Str.t[12] placeholder, so it
                            // is drawn dimmed.
                            drawLabel(g, lsklbl,  LEFT, (s_softCommands[0] == null) ? 0x719AB5 : 0xFFFFFF);
                        }
                    }
                }
            }
        }

        /*
         * Creates a component with text, and it wraps that entry with a component to display an image
         *
         * @param text - menu entry text
         * @param img - image to place on the right side of menu entry
         */
        private Component getDecoratedMenuEntry(string text, Image img)
        {
            // Text entry with the shared menu-item style and standard margins; it is returned
            // alone when there is no image.
            FTIControl fti = new FTIControl(text, null, 6, -1, 133385);
            fti.setMargins(ResolutionSkinData.FTI_STANDARD_MARGIN_LR, 0, ResolutionSkinData.FTI_STANDARD_MARGIN_TB, ResolutionSkinData.FTI_STANDARD_MARGIN_TB);
            fti.setVerticalAlignment(3);

            if (img != null)
            {
                // With an image, a two-column control puts the text first and the image second,
                // and the right-hand margin moves from the text to the column control.
                ColumnCtrl cc = new ColumnCtrl(2, -1, 0, 17);
                cc.setColumn(0, fti, 264, -1);
                cc.setColumn(1, new IconControl(new ImageHolder(img), 0),
                       272, -2);
                cc.setMargins(0, ResolutionSkinData.FTI_STANDARD_MARGIN_LR, ResolutionSkinData.FTI_STANDARD_MARGIN_TB, ResolutionSkinData.FTI_STANDARD_MARGIN_TB);
                return cc;
            }

            return fti;
        }

        /*
         * Creates popup menu container and adds all commands available to it.
         * If submenuCmd parameter is not null, instead it returns a submenu
         *
         * @param submenuCmd - when this is null, this routine returns a popup menu,
         *                     otherwise this returns a submenu for this CommandEx
         * @return Layout - menu
         */
        private Layout createPopupMenu(CommandEx submenuCmd)
        {
            Command[] cmds = null;
            Component safeguard = null;
            // Because the listener is set here, the layout reports selections to this bar through
            // componentAction.
            Layout popup = new Layout();
            popup.setCommands(null);
            popup.setLayoutListener(this);
            popup.setMargin(0);
            popup.setSpacing(ResolutionSkinData.MENU_ITEM_SPACING);

            if (submenuCmd != null)
            {
                // A submenu lists the CommandEx's own m_subMenu array, headed by its label and a
                // spacer, and is marked with ACTION_IS_SUBMENU.
                cmds = submenuCmd.m_subMenu;
                // Let's add a submenu label
                popup.setActionId(ACTION_IS_SUBMENU);
                FTIControl lbl = new FTIControl(submenuCmd.getLabel(), null, 5, -1, 2568);
                lbl.setMargins(ResolutionSkinData.FTI_STANDARD_MARGIN_LR, 0, 0, 0);
                lbl.setVerticalAlignment(3);
                popup.addChild(lbl);
                popup.addChild(new SpacerControl(2, -1));               
            }
            else
            {
                // The top-level menu copies m_commands, so it keeps the order that enableMenu
                // produced.
                cmds = new Command[m_commands.size()];
                m_commands.CopyTo(cmds);
              
                // The center Key label no longer appears in the carousel when CSK labels are hidden,
                //  so we need to put it in the menu, unless it is added there already
                if (s_softCommands[CENTER] != null && isCSKLabelHidden() && !PhoneConstants.AddAllCommandsToMenu)
                {
                    // This entry carries no m_UserData. componentAction recognises it by comparing
                    // its text with the center command's label.
                    popup.addChild(getDecoratedMenuEntry(s_softCommands[CENTER].getLabel(), null));
                }
            }

            if (cmds != null)
            {
                for (int i = 0; i < cmds.Length; i++) 
                {
                    safeguard = null;
                    if (cmds[i] is CommandEx)
                    {
                        CommandEx cc = (CommandEx)cmds[i];
                        // Flag 1 keeps a command out of the menu, matching enableMenu, which keeps
                        // such commands off the soft keys.
                        if ((cc.m_flags & 1) == 1)
                        {
                            continue;
                        }

                        // Flag 2 puts a spacer before the entry.
                        if ((cc.m_flags & 2) == 2)
                        {
                            popup.addChild(new SpacerControl(2, -1));
                        }

                        if (cc.m_subMenu != null)
                        {
                            // Submenu entries show the arrow image, or a text ">" in a second
                            // column when the image is null.
                            if(s_submenuImage != null){
                                safeguard = getDecoratedMenuEntry(cc.getLabel(), s_submenuImage);
                            }else{
                                FTIControl safeguard1 = new FTIControl(cc.getLabel(), null, 6, -1, 133385);
                                safeguard1.setMargins(ResolutionSkinData.FTI_STANDARD_MARGIN_LR, 0, ResolutionSkinData.FTI_STANDARD_MARGIN_TB, ResolutionSkinData.FTI_STANDARD_MARGIN_TB);
                                safeguard1.setVerticalAlignment(3);

                                FTIControl arrow = new FTIControl(">", null, 6, -1, 133385);
                                arrow.setMargins(0, 0, ResolutionSkinData.FTI_STANDARD_MARGIN_TB, ResolutionSkinData.FTI_STANDARD_MARGIN_TB);
                                arrow.setVerticalAlignment(3);

                                ColumnCtrl cc1 = new ColumnCtrl(2, -1, 0, 17);
                                cc1.setColumn(0, safeguard1, 264, -1);
                                cc1.setColumn(1, arrow, 272, -2);
                                cc1.setMargins(0, ResolutionSkinData.FTI_STANDARD_MARGIN_LR, ResolutionSkinData.FTI_STANDARD_MARGIN_TB, ResolutionSkinData.FTI_STANDARD_MARGIN_TB);

                                safeguard = cc1;
                            }

                        }
                        else
                        {
                            // A shortcut of -99999 means there is none; otherwise the shortcut's
                            // image decorates the entry. Without a shortcut, flag 4 adds the
                            // notification icon.
                            if (cc.m_shortCut != -99999)
                            {
                                safeguard = getDecoratedMenuEntry(cc.getLabel(), CommandEx.getShortCutImage(cc.m_shortCut));
                            }
                            else
                            {
                                safeguard = getDecoratedMenuEntry(cc.getLabel(), (cc.m_flags & 4) == 4 ? s_notificationIcon : null);
                            }
                        }

                        if (safeguard != null)
                        {
                            // Storing the command on the control is how componentAction and the
                            // right-key submenu check find it again.
                            safeguard.m_UserData = cc;
                        }
                    }
                    else if (cmds[i] != null)
                    {
                        // Plain Command objects get no decoration, and null entries add nothing.
                        safeguard = getDecoratedMenuEntry(cmds[i].getLabel(), null);
                        safeguard.m_UserData = cmds[i];
                    }

                    if (safeguard != null)
                    {
                        popup.addChild(safeguard);
                    }
                }
            }

            return popup;
        }

        /*
         * Method shows and handles popup menu
         */
        private void handlePopupMenu()
        {
            // s_popupMenu must already be set, since stopAnims and everything below work on it.
            stopAnims();
            int barW = s_optionsMenuWidth;

            // If we are not composing a submenu, let's narrow it a bit
            if (s_popupMenu.getActionId() != ACTION_IS_SUBMENU)
            {
                // Top-level menus are narrowed to three quarters, so 233 becomes 699 / 4 = 174
                // with integer division; submenus keep the full width.
                barW = (barW * 3) / 4;
            }

            // Recompute widths and calculate maximum height for the menubar window.
            s_popupMenu.resize(0, 0, barW, 5000);
            int barH = s_popupMenu.getPreferredHeight();

            // The height is capped by the screen less this bar and the status bar. For example,
            // 320 - 30 - 20 = 270, so a 300-pixel menu is clipped to 270.
            int max = ResolutionSkinData.Display_Height - m_height - RallaLin.getStatusBarHeight();

            if (barH > max)
            {
                barH = max;
            }

            int x = 0;
            int y = 0;

            // BBMenuStyle puts the menu flush with the screen bottom; otherwise it sits on top of
            // this bar. With the figures above, y = 320 - 270 - 30 = 20.
            if (PhoneConstants.BBMenuStyle)
            {
                y = ResolutionSkinData.Display_Height - barH;
            }
            else
            {
                y = ResolutionSkinData.Display_Height - barH - m_height;    // Display the popup menu just above the existing MenuBar
            }

            int align = ResolutionSkinData.Display_Landscape? ResolutionSkinData.MenuAlignmentLandscape: ResolutionSkinData.MenuAlignmentPortrait;

            // Skin alignment flags can override the placement: TOP pins the menu to y 0 and RIGHT
            // aligns it to the right edge; otherwise x stays 0.
            if ((align & Graphics.TOP)!=0) y = 0;
            if ((align & Graphics.RIGHT)!=0) x = ResolutionSkinData.Display_Width - barW;
            s_popupMenu.resize(x, y, barW, barH);
            // The popup takes focus, the screen is redrawn and the carousel is switched off; the
            // paths that close the menu switch it back on.
            s_popupMenu.focused(this);
            SkinManager.inst().redrawScreen();
            WMUtils.CarouselActivated(false);
        }

        /// <summary>
        /// An abort-key repeat before any press was recorded is swallowed when there is a back
        /// command. Every other repeat is handled as a fresh press, which is how a held abort key
        /// reaches the long-hold timer in onKeyPressed.
        /// </summary>
        public override bool onKeyRepeated(int keyCode, int gameAction)
        {
            // Handling back key long hold is the prime role of this handler
            if (!s_backKeyDown)
            {
                if (keyCode == KEY_SOFT_ABORT)
                {
                    if(s_softCommands[0] != null){

                    s_backCmdKeyLongHold = false;
                    return true;

                    }
                }
            }

            return onKeyPressed(keyCode, gameAction);
        }

        /// <summary>
        /// Normal back path: releasing the abort key after a recorded press runs the back command,
        /// unless a long hold already fired it and cleared s_backKeyDown. The base handler runs in
        /// every case.
        /// </summary>
        public override bool onKeyReleased(int keyCode, int gameAction)
        {
            // Handle back key hold
            if (s_backKeyDown)
            {
                if (keyCode == KEY_SOFT_ABORT)
                {
                    if (s_softCommands[0] != null)
                    {
                        s_backKeyDown = false;
                        s_backCmdKeyLongHold = false;
                        SkinManager.inst().commandAction(s_softCommands[0], SkinManager.inst());
                    }
                }
            }

            return base.onKeyReleased(keyCode, gameAction);
        }

        private Command checkHotKey(Command cmd, int keyCode)
        {
            // Depth-first search that returns the command itself when its m_shortCut matches, or
            // else the first match inside its submenu tree, so a nested command can be run
            // directly. Commands that are not CommandEx never match.
            if (!(cmd is CommandEx))
                return null;

            CommandEx cc = (CommandEx)cmd;
            int ch = -1;
            if (PhoneConstants.BBLandscapeInput)
            {
                // With BBLandscapeInput the key code is also turned into a character through
                // LineEditControl, so a shortcut stored as a character can match.
                int[] map = { -1, 16, 0, 0 };
                ch = LineEditControl.getCharFromKeyCode(keyCode, map, false);
            } 

            if (cc.m_shortCut == keyCode || (PhoneConstants.BBLandscapeInput && cc.m_shortCut == ch))
            {
                return cmd;
            }

            if (cc.m_subMenu != null)
            {
                for (int i = 0; i < cc.m_subMenu.Length; i++)
                {
                    Command c = checkHotKey(cc.m_subMenu[i], keyCode);
                    if (c != null)
                        return c;
                }
            }

            return null;
        }

        public override bool onKeyPressed(int keyCode, int gameAction)
        {
            // do something reasonable with back key
            if (keyCode != KEY_SOFT_ABORT)
            {
                // Any other key breaks a back-key hold.
                s_backKeyDown = false;
                s_backCmdKeyLongHold = false;
            }

            // Without a popup menu, direction keys are left to the controls
            if (s_popupMenu == null)
            {
                // These four game actions are consumed only when a popup is open; otherwise
                // returning false leaves them to the focused control.
                if (gameAction == 21
                        || gameAction == 1
                        || gameAction == 19
                        || gameAction == 20)
                {
                    return false;
                }
            }

            if (m_commandListener == null)
            {
                return false;
            }

            if (s_softCommands[0] == null && s_softCommands[2] == null && s_softCommands[1] == null)
            {
                return false;
            }

            // Hotkeys are skipped while a text field has focus. The range '0' to 'z' is codes 48
            // to 122, which covers digits, both letter cases and a few punctuation keys.
            if (!(Component.s_currentFocus is LineEditControl)
                && (keyCode == '#' || keyCode == '*' || (keyCode >= '0' && keyCode <= 'z')))
            {
                // Some platforms rely on shortcuts depending on fired keycodes
                for (int i = 0; i < m_commands.size(); i++)
                {
                    Command cc = (Command)m_commands.elementAt(i);
                    cc = checkHotKey(cc, keyCode);

                    if (cc != null)
                    {
                        // A hotkey closes any open popup before its command runs, in the usual
                        // order: restore animations first, then drop the reference.
                        if (s_popupMenu != null)
                        {
                            Display.getDisplay(null).ForceHideTextBox(false);

                            WMUtils.CarouselActivated(true);
                            restartAnims();
                            s_popupMenu = null;
                        }
                        SkinManager.inst().commandAction(cc, SkinManager.inst());
                        SkinManager.inst().redrawScreen();
                        return true;
                    }
                }
            }

            // We have a menu, do something smart
            if (s_popupMenu != null)
            {
                if (keyCode == KEY_SOFT_ACCEPT)
                {
                    // Accept inside the menu becomes game action 2, the select action that the
                    // popup receives.
                    gameAction = 2;
                }

                if (keyCode == KEY_SOFT_ABORT || (PhoneConstants.HasBackKey && keyCode == PhoneConstants.BackKeyCode))
                {
                    restartAnims();
                    Display.getDisplay(null).ForceHideTextBox(false); // forcibly hide sip
                    WMUtils.CarouselActivated(true);
                    s_popupMenu = null;
                    SkinManager.inst().redrawScreen();
                    return true;
                }
                else if (gameAction == 1 && s_popupMenu.getSelectedIndex() >= (s_popupMenu.size() - 1))
                //we do not want to make auto-selection, but we want to start from top again
                {
                    // Moving on from the last item wraps to the first selectable one instead of
                    // letting the popup select on its own.
                    s_popupMenu.selectItem(s_popupMenu.getNextSelectableItem(0));
                    return true;
                }
                else if (gameAction == 21 && (s_popupMenu.getSelectedIndex() <= 0 || s_popupMenu.getSelectedIndex() == s_popupMenu.getNextSelectableItem(0)))
                //we do not want to make auto-selection, but we want to start from the bottom
                {
                    // Moving back from the first item wraps to the last. Visibility testing is
                    // switched off just for selectLastItem and then restored.
                    s_popupMenu.setNoVisibleTest(true);// force auto-selection, as we need to start from the end
                    s_popupMenu.selectLastItem();
                    s_popupMenu.setNoVisibleTest(false);
                    return true;
                }
                else if (gameAction == 20)
                {
                    //check of item has a submenu, pressing right is shortcut for select then
                    Component cmp = s_popupMenu.getSelectedItem();
                    // On a submenu entry this action becomes a select with keyCode -1, so the
                    // popup opens the entry through componentAction.
                    if (cmp.m_UserData != null && cmp.m_UserData is CommandEx)
                    {
                        CommandEx cc = (CommandEx)cmp.m_UserData;
                        if (cc.m_subMenu != null)
                        {
                            gameAction = 2;
                            keyCode = -1; //to make call from menu.onKeyPressed() select item
                        }
                    }

                }

                // Whatever the key, an open popup consumes it.
                s_popupMenu.onKeyPressed(keyCode, gameAction);
                return true;
            }
            else if (SkinManager.inst().isKeepOutAreaActive())
            {
                // With a keep-out area active and no popup, abort only clears that area.
                if (keyCode == KEY_SOFT_ABORT)
                {
                    SkinManager.inst().clearKeepOutArea();
                    return true;
                }
            }

            // Accepting SK has been pressed, show the menu
            if (keyCode == KEY_SOFT_ACCEPT)
            {
                if (s_softCommands[SIDE_ACCEPT] != null)
                {
                    // The options command opens the top menu. While the intro animation runs it is
                    // not a CommandEx, so it falls to the last branch and goes to commandAction. A
                    // CommandEx tied to a layout is delivered as a center-key select on that
                    // layout, and anything else runs as a command.
                    if (s_softCommands[SIDE_ACCEPT] == m_OptionsCommand && !RallaLin.s_navContent.isIntroAnimationRunning())
                    {
                        Display.getDisplay(null).ForceHideTextBox(true);
                        s_popupMenu = createPopupMenu(null);
                        handlePopupMenu();
                    }
                    else if ((s_softCommands[SIDE_ACCEPT] is CommandEx) && ((CommandEx)s_softCommands[SIDE_ACCEPT]).m_owner_layout != null)
                    {
                        ((CommandEx)s_softCommands[SIDE_ACCEPT]).m_owner_layout.onKeyPressed(PhoneConstants.Softkey_Center, 2);
                    }
                    else
                    {
                        SkinManager.inst().commandAction(s_softCommands[SIDE_ACCEPT], SkinManager.inst());
                    }
                    // Accept is consumed only when the accept slot is filled; otherwise the key
                    // falls through to the later checks.
                    return true;
                }
            }

            // Abort with a back command: the first press only records the time. A later press or
            // repeat while the key is still down fires the back command once more than 1500 ms
            // have passed. With a first press at 10000, a repeat at 11600 fires it (11600 > 11500)
            // and one at 11200 does nothing.
            if (keyCode == KEY_SOFT_ABORT && s_softCommands[0] != null)
            {
                if (!s_backKeyDown)
                {
                    s_lastBackCmdTime = javaNet.lang.System.currentTimeMillis();
                    s_backKeyDown = true;
                    s_backCmdKeyLongHold = false;
                }
                else
                {
                    // Sometimes KeyReleased can't be fired (ie. backlight exiting)
                    // So, second tap at the back key if more than limit, exit again 
                    if (javaNet.lang.System.currentTimeMillis() > s_lastBackCmdTime + BACK_LONGHOLD_DELAY)
                    {
                        s_backKeyDown = false;
                        // The long-hold flag stays set, and s_backKeyDown is cleared so the coming
                        // release does not fire the command a second time.
                        s_backCmdKeyLongHold = true;
                        SkinManager.inst().commandAction(s_softCommands[0], SkinManager.inst());
                    }
                }

                return true;
            }

            // Treat the Hardware back key as the Back CSK, if the back command is not Clear Text
            if (PhoneConstants.HasBackKey && keyCode == PhoneConstants.BackKeyCode)
            {
                // Types 0 and 1 count as back. The clear-text command of LineEditControl is
                // excluded here and falls through to the search below.
                if (s_softCommands[0] != null && s_softCommands[0] != LineEditControl.getClearCommand()
                    && (s_softCommands[0].getCommandType() == 0
                                        || s_softCommands[0].getCommandType() == 1))
                {
                    SkinManager.inst().commandAction(s_softCommands[0], SkinManager.inst());

                    // Skip original command handler 
                    return true;
                }

                // Catch the back key among the commands and treat it as Back command
                for (int i = 0; i < m_commands.size(); i++)
                {
                    // The first command in m_commands with type 0, or with a label matching
                    // Str.t[12], wins; if none is found the key is not consumed.
                    Command cc = (Command)m_commands.elementAt(i);
                    if (cc != null)
                    {
                        // The label comparison upper-cases both sides, so a command labelled like
                        // Str.t[12] in any case counts as back. The command run is the one found
                        // here.
                        if (cc.getCommandType() == 0 || cc.getLabel().ToUpper().Equals(WMUtils.SafeToUpper(Str.t[12])))
                        {
                            SkinManager.inst().commandAction(cc, SkinManager.inst());
                            return true;
                        }
                    }
                }

                return false;
            }

            // Label is active, confirm input
            if (gameAction == 2)
            {
                // Select runs the center command only when the listener is a text control or a
                // Layout using the CSK as command; other listeners get false.
                if (s_softCommands[CENTER] != null)
                {
                    if (m_commandListener is LineEditControl || m_commandListener is FTIControl || (m_commandListener is Layout && ((Layout)m_commandListener).m_bUseCSKAsCommand))
                    {
                        SkinManager.inst().commandAction(s_softCommands[CENTER], SkinManager.inst());
                        return true;
                    }
                }
                else
                {
                    // With no center command, select on a text field whose observer is an expanded
                    // DropDownControl2 sends a new type-5 command labelled Str.t[21]. The key is
                    // still reported as unhandled.
                    if (m_commandListener is LineEditControl)
                    {
                        LineEditControl le = (LineEditControl)m_commandListener;
                        //a dropdown opened by pressing ok key on device keyboard could be closed

                        if (le.getObserver() != null && le.getObserver() is DropDownControl2)
                        {
                            DropDownControl2 ddc = (DropDownControl2)le.getObserver();
                            if (ddc.isExpanded())
                            {
                                SkinManager.inst().commandAction(new Command(Str.t[21], 5, 0), SkinManager.inst());

                            }
                        }
                    }
                }
            }

            return false;
        }
		
        /**
         * Sets the soft-keys vector using local command listener policies
         * @param commands vector of commands
         * @param commandListener command listener
         */
        public virtual void enableMenu(Vector commands, ICommandListener commandListener)
        {
            // Clear the soft keys, we are not swapping SK1 and SK2
            s_softCommands[0] = null;
            s_softCommands[2] = null;
            s_softCommands[1] = null;

            // The listener is stored before either mode returns, so both modes leave it set.
            m_commandListener = commandListener;

            if (PhoneConstants.AddAllCommandsToMenu)
            {
                // In this mode the escape key always carries the options command and the accept
                // slot stays null.
                s_softCommands[0] = m_OptionsCommand;

                // Type-5 commands are collected first, and each one replaces the center slot, so
                // the last becomes the center command. The second pass appends the remaining
                // commands, skipping the center command because it was already added.
                m_commands = new Vector(commands.size() + 1);
                for (int i = 0; i < commands.size(); i++)
                {
                    Command com = (Command)commands.elementAt(i);
                    if (com.getCommandType() == 5)
                    {
                        s_softCommands[1] = com;
                        m_commands.addElement(com);
                    }
                }
                for (int i = 0; i < commands.size(); i++)
                {
                    Command com = (Command)commands.elementAt(i);
                    if (com != s_softCommands[1])
                    {
                        m_commands.addElement(com);
                    }
                }
                return;
            }
            
            Command escapeSoftKey = null;

            // Find the Back command first, we will put that in Softkey 1
            Command[] cc = new Command[3];
            // Keeps the last command of each of types 1, 0 and 2; the escape search below tries
            // them in that order.
            for (int i = 0; i < commands.size(); i++)
            {
                Command sk = (Command)commands.elementAt(i);
                if (sk.getCommandType() == 1)
                {
                    cc[0] = sk;
                }

                if (sk.getCommandType() == 0)
                {
                    cc[1] = sk;
                }

                if (sk.getCommandType() == 2)
                {
                    cc[2] = sk;
                }
            }

            // While the keypad is open, soft key commands can't be stored, so the escape key becomes a "done" command
            if (SkinManager.inst().isKeepOutAreaActive() || Display.getDisplay(null).IsSipForciblyHidden)
            {
                // With a keep-out area or a forcibly hidden SIP, a new type 7 command labelled
                // Str.t[28] takes the escape key instead.
                escapeSoftKey = new Command(Str.t[28], 7, 0);
            }

            // Find some good SoftKey for escape
            for (int i = 0; i < 3; i++)
            {
                // The first candidate wins unless it is a CommandEx bound to a soft key other than
                // -1 or 1, in which case the next one is tried. If all are rejected there is no
                // escape command.
                if (escapeSoftKey != null)
                {
                    break;
                }

                if (cc[i] != null)
                {
                    escapeSoftKey = cc[i];
                    if (escapeSoftKey != null && escapeSoftKey is CommandEx)
                    {
                        CommandEx c1 = (CommandEx)escapeSoftKey;
                        if (c1.m_boundSK != -1 && c1.m_boundSK != 1)
                        {
                            escapeSoftKey = null;
                        }
                    }
                }
            }

            // Accept gets a command directly only if its label is narrower than a third of the bar
            // minus 6, e.g. 240 / 3 - 6 = 74 pixels.
            int minWidth = m_width / 3 - 6;
            m_commands = new Vector(commands.size());
            for (int i = 0; i < commands.size(); i++)
            {
                Command sk = (Command)commands.elementAt(i);
                // A hidden command (flag 1, e.g. a page shortcut) takes no soft key.
                bool shown = !(sk is CommandEx) || (((CommandEx)sk).m_flags & 1) == 0;
                // The first shown type-5 command goes to the center key and is left out of
                // m_commands; later type-5 commands are listed normally.
                if (sk.getCommandType() == 5 && s_softCommands[1] == null && shown)
                {
                    s_softCommands[1] = sk; //automatic normal
                }
                else if (sk != escapeSoftKey)
                {
                    // Hidden commands still enter m_commands, where createPopupMenu skips them,
                    // but they never affect the accept key.
                    m_commands.addElement(sk);
                    if (shown)
                    {
                        // Each shown command writes the accept slot. The first narrow one goes
                        // there itself, and any second one, or a first one wider than minWidth,
                        // turns the slot into the options command. A lone "Go" stays on accept,
                        // while "Go" followed by "Save" gives options.
                        if (s_softCommands[SIDE_ACCEPT] == null && minWidth > Fonts.getWidth(sk.getLabel(), 0))
                        {
                            s_softCommands[SIDE_ACCEPT] = sk; //short text
                        }
                        else
                        {
                            s_softCommands[SIDE_ACCEPT] = m_OptionsCommand;
                        }
                    }
                }
            }

            // The escape command was never added to m_commands, so it appears only on the left
            // key.
            s_softCommands[0] = escapeSoftKey;

            // Ensure that the accept label is actual options, if CSK label is hidden
            if (s_softCommands[CENTER] != null && isCSKLabelHidden())
            {
                // With the CSK label hidden the center label is not drawn and createPopupMenu
                // lists the command instead, so a filled accept slot becomes options. With no
                // other command, the center command itself goes on accept.
                if (s_softCommands[SIDE_ACCEPT] != null)
                {
                    s_softCommands[SIDE_ACCEPT] = this.m_OptionsCommand;
                }
                else
                {
                    // The only command is CSK, and the CSK label is hidden, make this command
                    // actual accept key
                    s_softCommands[SIDE_ACCEPT] = s_softCommands[CENTER];
                }
            }
        }
		
        // Should Center Softkey Label hidden base on the condition
        public static bool isCSKLabelHidden()
        {
            // True only in landscape with carousel alignment 1. enableMenu and createPopupMenu
            // then route the center command through the options menu.
            if (ResolutionSkinData.Display_Landscape && (PhoneConstants.CarouselAlignmentLandscape == 1))
            {
                return true;
            }

            return false;
        }

        public virtual Command getCommand(int side)
        {
            // There is no range check: side must be 0, 1 or 2, and the result may be null.
            return (s_softCommands[side]);
        }

        /*
         * Stops animations on the softkeys when a menu is being shown
         */
        public virtual void stopAnims()
        {
            // Acts only while a popup exists, so handlePopupMenu sets s_popupMenu before calling
            // it. The current exclusive animation component is saved and the popup is marked in
            // its place.
            if (s_popupMenu == null)
            {
                return;
            }

            s_savedExclusiveAnimComp = SkinManager.inst().getExclusiveAnimComp();           
            SkinManager.inst().markExclusiveAnimComp(s_popupMenu);
        }

        /*
         * Restarts animations on the softkey when a softkey menu is closed
         */
        public virtual void restartAnims()
        {
            // Must run before s_popupMenu is cleared, or the saved component is never put back;
            // each close path in this class calls it first.
            if (s_popupMenu == null)
            {
                return;
            }

            SkinManager.inst().markExclusiveAnimComp(s_savedExclusiveAnimComp);
            s_savedExclusiveAnimComp = null;
        }

        public virtual void disableMenu()
        {
            // Closes any open popup the same way the abort key does; with no popup it does
            // nothing.
            if (s_popupMenu != null)
            {
                Display.getDisplay(null).ForceHideTextBox(false);
                WMUtils.CarouselActivated(true);
                restartAnims();
                s_popupMenu = null;
                SkinManager.inst().redrawScreen();
            }
        }

        /**
         * Show or hide the specified menu
         * @param bShow true to show menu, false to hide menu
         */
        public virtual void showMenu(bool bShow)
        {
            // Acts only in AddAllCommandsToMenu mode. Showing or hiding works by simulating the
            // accept or abort key with game action -1, so the key paths in onKeyPressed decide the
            // outcome.
            if (!PhoneConstants.AddAllCommandsToMenu)
            {
                return;
            }

            if (bShow && s_popupMenu == null)
            {
                onKeyPressed(KEY_SOFT_ACCEPT, -1);
                return;
            }

            if (!bShow && s_popupMenu != null)
            {
                onKeyPressed(KEY_SOFT_ABORT, -1);
            }
        }

        /**
         * Item was selected from popup menu - check which item and cancel popup menu
         * @param layout layout
         * @param item menu item that was selected
         * @return true on success
         */
        public virtual bool componentAction(Layout layout, Component item)
        {
            // s_popupMenu is cleared before anything else, so command handlers see no open menu.
            // The local copy lets the finally block know that a menu was open.
            Layout layoutPopupMenu = s_popupMenu;
            Command cc = null;

            // Make sure that we released the reference in all cases
            try
            {
                restartAnims();
                s_popupMenu = null;

                if (s_softCommands[CENTER] != null)
                {
                    if (isCSKLabelHidden() || com.yahoo.go.util.PhoneConstants.AddAllCommandsToMenu)
                    {
                        // The center entry added by createPopupMenu has no command attached, so it
                        // is matched by label. Its owner runs it as a command when it uses the CSK
                        // as command, and otherwise receives a center-key select. The early return
                        // still runs the finally block.
                        if (item.getText().Equals(s_softCommands[CENTER].getLabel()) && s_softCommands[CENTER] is CommandEx && ((CommandEx)s_softCommands[CENTER]).m_owner_layout != null)
                        {
                            Component owner = ((CommandEx)s_softCommands[CENTER]).m_owner_layout;
                            if (owner is Layout && ((Layout)owner).m_bUseCSKAsCommand)
                            {
                                SkinManager.inst().commandAction(s_softCommands[CENTER], SkinManager.inst());
                            }
                            else
                            {
                                owner.keyPressed(PhoneConstants.Softkey_Center, 2);
                            }

                            return true;
                        }
                    }
                }

                // Menu entries carry their command in m_UserData. Entries without one, such as
                // submenu headings, leave cc null, so nothing runs.
                if (item.m_UserData != null && item.m_UserData is Command)
                {
                    cc = (Command)item.m_UserData;
                }
            }
            finally
            {
                // clean up all references to the menu, to be sure that carousel will display again    
                if (layoutPopupMenu != null && s_popupMenu == null)
                {
                    // The text box and carousel are restored unless the picked command opens a
                    // submenu, since a new popup then stays on screen.
                    if (cc == null || !(cc is CommandEx) || ((CommandEx)cc).m_subMenu == null)
                    {
                        Display.getDisplay(null).ForceHideTextBox(false);
                        WMUtils.CarouselActivated(true); //carousel aware of actual menu seuence
                    }
                } 
            }

            if (cc != null) //s_popupMenu will be null by this time, do not reset unless submenu opened
            {
                // A submenu replaces the popup through handlePopupMenu at full width; any other
                // command runs and the screen is redrawn.
                if (cc is CommandEx && ((CommandEx)cc).m_subMenu != null)
                {
                    s_popupMenu = createPopupMenu((CommandEx)cc);
                    handlePopupMenu();
                }
                else
                {
                    SkinManager.inst().commandAction(cc, SkinManager.inst());
                    SkinManager.inst().redrawScreen();
                }
            }

            // Always reports the item as handled.
            return true;
        }

        public virtual Vector getCurrentCommandSet()
        {
            // Returns the live vector, not a copy; enableMenu replaces it with a new one.
            return m_commands;
        }

        public static bool isMenuActive()
        {
            return (s_popupMenu != null);
        }

        public static bool isBackCmdKeyLongHold()
        {
            // Stays true after a long-hold fire until a non-abort key press, a fresh abort press,
            // a swallowed repeat or a new instance clears it.
            return s_backCmdKeyLongHold;
        }

        public virtual void selectionExceeds(Layout layout, bool bTop)
        {
            // We don't react to this 
        }

        public virtual void selectionChanged(Layout layout, Component item)
        {
            // We don't react to this 
        }
		
        public override bool handleCallKey()
        {
            return (false); // false: Native action should follow (i.e.: dial out). true: no action to be taken
        }

        public override void handleDeleteKey()
        {

        }

        public override int getPreferredHeight()
        {
            // Height is the command bar image less the carousel overlap; with no image the bar
            // takes no height.
            if (SkinManager.s_imageCommandBar == null)
            {
                return 0;
            }

            return SkinManager.s_imageCommandBar.getHeight() - ResolutionSkinData.CAROUSEL_OVERLAP;
        }

        /**
         * Returns menu coordinates
         *
         * @return Four element array - x, y, width, height. Or null if menu is not displayed.
         */
        public virtual int[] getMenuCoordinates()
        {
            if (s_popupMenu != null)
            {
                // A new array is built on each call from the popup's current bounds.
                int[] menuCoords = new int[4];
                menuCoords[0] = s_popupMenu.m_x;
                menuCoords[1] = s_popupMenu.m_y;
                menuCoords[2] = s_popupMenu.m_width;
                menuCoords[3] = s_popupMenu.m_height;

                return menuCoords;
            }

            return null;
        }

        /**
         * Checks if specified component is menu popup window
         * @param control control to check
         * @return true if control is menu popup
         */
        public virtual bool menuEquals(Component control)
        {
            // Reference comparison, so a null control matches while no popup is shown.
            return (control == s_popupMenu);
        }

        public override bool onPointerPressed(int x, int y)
        {
            if (PhoneConstants.HasPointerDevice)
            {
                if (isMenuActive())
                {
                    // A tap left of, right of or above the popup closes it and is consumed. Any
                    // point below its top within its horizontal span is passed to the popup.
                    if (x < s_popupMenu.m_x || x > s_popupMenu.m_x + s_popupMenu.m_width || y < s_popupMenu.m_y)
                    {
                        restartAnims();
                        Display.getDisplay(null).ForceHideTextBox(false);
                        WMUtils.CarouselActivated(true);
                        s_popupMenu = null;
                        SkinManager.inst().redrawScreen();
                        return true;
                    }

                    return s_popupMenu.onPointerPressed(x, y);
                }
            }

            return false;
        }


        public override bool onPointerDragged(int x, int y)
        {
            if (PhoneConstants.HasPointerDevice)
            {
                // Drags are handled as presses, so dragging outside the popup closes it.
                return onPointerPressed(x, y);
            }

            return false;
        }

        public override bool onPointerReleased(int x, int y)
        {
            if (PhoneConstants.HasPointerDevice)
            {
                if (isMenuActive())
                {
                    // Releases reach the popup only while it is open.
                    return s_popupMenu.onPointerReleased(x, y);
                }
            }

            return false;
        }

        public virtual void notificationAdded(object[] notificationData)
        {
            // With no status bar nothing happens, not even the command reload.
            if (RallaLin.s_statusBar == null)
            {
                return;
            }
            string notificationLabel = (string)notificationData[NavContentArea.EXTERNAL_NOTIFICATION_DATA_LABEL];
            // The new notification's label goes to showNotification with 1, then commands are
            // invalidated and reloaded.
            RallaLin.s_statusBar.showNotification(1, notificationLabel);

            SkinManager.inst().invalidateCommands();
            SkinManager.inst().doLoadCommands();
        }

        public virtual void notificationRemoved(object[] notificationData)
        {
            if (RallaLin.s_statusBar == null)
            {
                return;
            }
            // After a removal the status bar shows the label of notification 0 if any
            // notifications remain, and is cleared with null otherwise.
            int numNotes = NavContentArea.getNumOfNotifications(true);
            if (numNotes > 0)
            {
                object[] lastAlert = RallaLin.s_navContent.getNotification(0, true);
                string notificationLabel = (string)lastAlert[NavContentArea.EXTERNAL_NOTIFICATION_DATA_LABEL];
                RallaLin.s_statusBar.showNotification(1, notificationLabel);
            }
            else
            {
                RallaLin.s_statusBar.showNotification(1, null);

            }
            SkinManager.inst().invalidateCommands();
            SkinManager.inst().doLoadCommands();
        }
    }
}
