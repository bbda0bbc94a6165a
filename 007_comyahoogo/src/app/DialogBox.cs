/*
 * Builds and runs modal message dialogs on the skinned UI. A static Show, Wait, Feedback or Error
 * factory constructs a DialogBox and either pushes it onto the component stack, keeping the
 * returned handle for popping it later, or hands it to the error display. One constructor maps a
 * bit-mask of button flags to soft-key commands or on-screen buttons; the other turns an explicit
 * command list into buttons. A button, command or key choice closes the dialog and reports one of
 * the shared static RESULT_ button objects to the parent listener, except that choosing a link
 * opens it instead. A positive lifetime instead schedules a one-time timer whose path ends in
 * doFeedBack, which pops the dialog and reports RESULT_TIMEOUT once; initializeCommands must run
 * before any dialog is built, since the constructors read the static commands and buttons it
 * creates.
 */
using System;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.app
{
	/// <summary>
	/// Acts as its own layout listener, so activations of its child buttons come back to
	/// componentAction, and as a timer task for timed dialogs.
	/// </summary>
	public class DialogBox:Layout,ILayoutListener,IThreadRunnable
	{
		/// <summary>
		/// Stores the lifetime and the layout later reported to the parent, then schedules one
		/// timer firing after lifetime milliseconds; that firing leads through executeTimer and run
		/// to doFeedBack.
		/// </summary>
		private void  initAndStart(int lifetime, Layout layout)
		{
			m_lifetimeCallbackTime = lifetime;
			m_layoutOfParent = layout;
            UITimerThread.registerOneTimeTask(this, m_lifetimeCallbackTime, null);
		}

        /// <summary>
        /// Does no UI work itself; passes the dialog, as an IThreadRunnable, to
        /// RallaLin.callSeriallyWorkaround instead of calling doFeedBack directly, and run is the
        /// entry point that then performs it.
        /// </summary>
        public override void executeTimer(object[] userdata)
		{
			RallaLin.callSeriallyWorkaround(this);
		}

		virtual public void  run()
		{
            doFeedBack();
		}

        /// <summary>
        /// Shared result objects handed to parents, which tell them apart by reference; one
        /// instance each, created in initializeCommands and reused by every dialog, except
        /// RESULT_BACK, which the flag constructor creates on first use.
        /// </summary>
        public static ButtonControl RESULT_OK = null;
        public static ButtonControl RESULT_CANCEL = null;
        public static ButtonControl RESULT_YES = null;
        public static ButtonControl RESULT_NO = null;
        public static ButtonControl RESULT_MORE = null;
        public static ButtonControl RESULT_TIMEOUT = null;
        public static ButtonControl RESULT_CUSTOM = null;
        public static ButtonControl RESULT_BACK = null;
		
        internal const int MBOOSTER_MAX_INSTANCES = 3;
		
		/// <summary>
		/// Bit flags combined with | in the flags argument, each selecting one button or behavior;
		/// WAIT only adds a visible spacer and produces no command or button.
		/// </summary>
		public const int OK = 1;
		public const int CANCEL = 2;
		public const int YES = 4;
		public const int NO = 8;
        public const int MORE = 0x20;
        public const int OK_CENTER = 0x40;
        public const int ICON_ALERT = 0x80;
        public const int ONLY_EXPLICIT_POP_ALLOWED = 0x100;
        public const int BACK = 0x200;
        public const int ALLOW_LINKS = 0x400;
        public const int WAIT = 16;
		
		/// <summary>
		/// Delay in milliseconds passed to the timer for timed dialogs.
		/// </summary>
		private int m_lifetimeCallbackTime;
		/// <summary>
		/// Layout passed to the parent together with RESULT_TIMEOUT; initAndStart and removeSelf
		/// both set it to the dialog itself.
		/// </summary>
		private Layout m_layoutOfParent;
		/// <summary>
		/// Set only by the command-list constructor; makes onKeyPressed report RESULT_CUSTOM
		/// instead of RESULT_MORE.
		/// </summary>
		public bool m_bCustom;

		/// <summary>
		/// Soft-key commands identified by reference in commandAction and AddConntrolsAsCommands;
		/// null until initializeCommands runs.
		/// </summary>
		private static Command COMMAND_OK = null;
		internal static Command COMMAND_OK_CENTER = null;
		public static Command COMMAND_CANCEL = null;
		public static Command COMMAND_YES = null;
		public static Command COMMAND_NO = null;
		private static Command COMMAND_MORE = null;
		private static Command COMMAND_SELECT = null;

        /// <summary>
        /// Body text control; with links allowed, the selected link URL is read from it.
        /// </summary>
        private FTIControl m_sText;

        private ILayoutListener m_parent;
        /// <summary>
        /// True for dialogs shown through Error; they are closed through removeError instead of
        /// popComponent, and Cancel leaves them in place.
        /// </summary>
        private bool m_error;
	    private bool m_onlyExplicitPopAllowed;

	    /// <summary>
	    /// Guards doFeedBack so the timeout pop and callback happen at most once, even if both the
	    /// timer and the back command trigger it.
	    /// </summary>
	    private bool m_feedBackDone = false;

		/// <summary>
		/// Handle returned by pushComponent and used to pop exactly this dialog; stays 0 for Error
		/// dialogs, which are not pushed.
		/// </summary>
		public int m_handle;

        /// <summary>
        /// Button flag mask; the command-list constructor clears it and may then set only
        /// ALLOW_LINKS.
        /// </summary>
        private int m_buttonFlags = OK;

	    private DialogBox()
		{
		}

		/// <summary>
		/// Creates the shared result buttons and soft-key commands from the string table;
		/// RESULT_TIMEOUT takes the same label as RESULT_MORE but is a separate object, so
		/// reference comparisons still distinguish them.
		/// </summary>
		public static void initializeCommands()
		{
			RESULT_OK = new ButtonControl(Str.t[21], 200);
            RESULT_CANCEL = new ButtonControl(Str.t[13], 200);
            RESULT_YES = new ButtonControl(Str.t[25], 200);
            RESULT_NO = new ButtonControl(Str.t[20], 200);
            RESULT_MORE = new ButtonControl(Str.t[18], 200);
            RESULT_TIMEOUT = new ButtonControl(Str.t[18], 200);
            RESULT_CUSTOM = new ButtonControl("", 200);
			
            COMMAND_OK = new Command(Str.t[21], 4, 0);
			COMMAND_OK_CENTER = new Command(Str.t[21], 5, 0);
            COMMAND_CANCEL = new Command(Str.t[13], 1, 0);
            COMMAND_YES = new Command(Str.t[25], 4, 0);
            COMMAND_NO = new Command(Str.t[20], 1, 0);
            COMMAND_MORE = new Command(Str.t[18], 5, 0);
            COMMAND_SELECT = new Command(Str.t[Util.getCSKStringID()], 5, 0);
		}

		/// <summary>
		/// Flag-driven constructor. ICON_ALERT takes precedence over the icon argument; in either
		/// icon case the text gets the {I:0} prefix together with a one-element object array.
		/// </summary>
		private DialogBox(ILayoutListener parent, string sText, System.Object icon, int flags, int lifetime) : base()
		{
			m_margin = ResolutionSkinData.LAYOUT_STANDARD_MARGIN;
            m_onlyExplicitPopAllowed = ((flags & ONLY_EXPLICIT_POP_ALLOWED) == ONLY_EXPLICIT_POP_ALLOWED);
			m_bUseCSKAsCommand = true;
			if ((flags & ICON_ALERT) == ICON_ALERT)
			{
				ImageHolder image = IconManager.getImageHolder("yicon://misc/warning", ResolutionSkinData.Icon_Width, ResolutionSkinData.Icon_Height);
				image.setNotAvailableImageType(0);
				image.setWidth(-1);
				image.setHeight(-1);
                m_sText = new FTIControl("{I:0}" + sText, new ImageHolder[]{image}, 4, - 1, 1792);
				m_sText.setVerticalAlignment(3);
			}
			else if (icon != null)
			{
                m_sText = new FTIControl("{I:0}" + sText, new object[] { icon }, 4, - 1, 768);
				m_sText.setVerticalAlignment(3);
			}
			else
			{
                m_sText = new FTIControl(sText, null, 4, - 1, ((flags & ALLOW_LINKS) != 0)? 128 : 512);
			}
			// Must be stored before the button logic below, which tests m_buttonFlags rather than
			// flags.
			m_buttonFlags = flags;
			m_parent = parent;

            // Invisible spacers on both sides leave the text control as the middle child.
            addChild(new SpacerControl().setVisibility(false));
			addChild(m_sText);
			addChild(new SpacerControl().setVisibility(false));

			// this is a special case.  We use this at startup to block while we load
			// initial stuff
			if (lifetime > 0)
			{
				// special case - will add command if we're WinMo to handle back-to-navigate
				if (PhoneConstants.BBMenuStyle)
				{
					CommandEx cmd = new CommandEx(Str.t[13], 1, 0, - 1);
					cmd.m_UserData = this;
					setCommands(new Command[]{cmd});
				}

				// Timed dialog: it gets no buttons and no layout listener, so only the timer,
				// removeSelf or the back command ends it.
				initAndStart(lifetime, this);
			}
			else
			{
                setStyle(1);
				
				if ((flags & WAIT) != 0)
				{
                    addChild(new SpacerControl());
				}
				
				// Buttons become soft-key commands unless the phone puts dialog buttons into the
				// layout or the first USI entry matches the carousel value; in those cases the
				// else branch adds them as child buttons.
				bool bFkCtrlHelp = PanelController.smGetUSI()[0].Equals("rallalin-carousel");
				if ((PhoneConstants.DialogButtonsToTI == false) && (bFkCtrlHelp == false))
				{
					// Counts the selected button flags so the command array is sized exactly.
					int count = 0;
					if ((m_buttonFlags & OK) != 0)
					{
						count++;
					}
					
					if ((m_buttonFlags & YES) != 0)
					{
						count++;
					}
					
					if ((m_buttonFlags & CANCEL) != 0)
					{
						count++;
					}
					
					if ((m_buttonFlags & NO) != 0)
					{
						count++;
					}
				
					if ((m_buttonFlags & MORE) != 0)
					{
						count ++;
					}
					
					if ((m_buttonFlags & OK_CENTER) != 0)
					{
						count++;
					}
					
					if ((m_buttonFlags & BACK) != 0)
					{	
						count++;
					}
					if (count > 0)
					{	
						// Fills from the end backward in the order MORE, NO, CANCEL, YES, OK,
						// OK_CENTER, BACK, so later-tested flags land first; for example OK|CANCEL
						// gives count 2, CANCEL goes to index 1 and OK to index 0, giving {OK,
						// CANCEL}.
						Command[] commands = new Command[count];
						
						if ((m_buttonFlags & MORE) != 0)
							commands[--count] = COMMAND_MORE;
						if ((m_buttonFlags & NO) != 0)
							commands[--count] = COMMAND_NO;
						if ((m_buttonFlags & CANCEL) != 0)
							commands[--count] = COMMAND_CANCEL;
						if ((m_buttonFlags & YES) != 0)
							commands[--count] = COMMAND_YES;
						if ((m_buttonFlags & OK) != 0)
							commands[--count] = COMMAND_OK;
						if ((m_buttonFlags & OK_CENTER) != 0)
							commands[--count] = COMMAND_OK_CENTER;
						if ((m_buttonFlags & BACK) != 0)
							commands[--count] = PanelController.id2cmd(67108864);
				
						setCommands(commands);
					}
				}
				else
				{
					// In-layout mode keeps only two soft keys, an optional left key and
					// COMMAND_SELECT; the left key is BACK's command if BACK is set, otherwise
					// CANCEL, otherwise NO. Example: YES|NO adds children NO then YES and sets
					// {COMMAND_NO, COMMAND_SELECT}; OK alone sets {COMMAND_SELECT}.
					bool bCancelLeft = ((m_buttonFlags & CANCEL) != 0 || (m_buttonFlags & BACK) != 0 || (m_buttonFlags & NO) != 0);
					Command lsk = ((m_buttonFlags & CANCEL) != 0)?COMMAND_CANCEL:COMMAND_NO;

                    if ((m_buttonFlags & BACK) != 0 )
                        lsk = PanelController.id2cmd(67108864);
					int count = bCancelLeft?2:1;
					Command[] commands = new Command[count];
					
					if ((m_buttonFlags & MORE) != 0)
					{	
						// The same button instances are reused by every dialog, so each is reset
						// with unselected before being added.
						RESULT_MORE.unselected();
						addChild(RESULT_MORE);
					}
					if ((m_buttonFlags & NO) != 0)
					{	
						RESULT_NO.unselected();
						addChild(RESULT_NO);
					}
					if ((m_buttonFlags & CANCEL) != 0)
					{	
						RESULT_CANCEL.unselected();
						addChild(RESULT_CANCEL);
					}
					
					if ((m_buttonFlags & YES) != 0)
					{	
						RESULT_YES.unselected();
						addChild(RESULT_YES);
					}
					
					if (((m_buttonFlags & OK) != 0) || ((m_buttonFlags & OK_CENTER) != 0))
					{	
						RESULT_OK.unselected();
						addChild(RESULT_OK);
					}

                    if ((m_buttonFlags & BACK) != 0)
                    {
                        // initializeCommands does not create this button, so it is built here on
                        // first use with its label from RallaLin.
                        if (RESULT_BACK == null)
                        {
                            RESULT_BACK = new ButtonControl(RallaLin.s_backButtonString, 200);
                        }
                        RESULT_BACK.unselected();
                        addChild(RESULT_BACK);
                    }
					
					if (bCancelLeft)
					{
						commands[0] = lsk;
					}
					
					commands[count - 1] = COMMAND_SELECT;
					setCommands(commands);
					
					// Turned off in this mode, where the center soft key is given COMMAND_SELECT
					// explicitly.
					m_bUseCSKAsCommand = false;
				}

				// Gives the text control the current soft keys plus the link command, read through
				// the overridden getCommands; when that returns an empty array, the link command
				// is the only entry.
				if ((flags & ALLOW_LINKS) != 0)
				{
					Command[] old = getCommands();
					Command[] cmds = new Command[old.Length + 1];
					javaNet.lang.System.arraycopy(old, 0, cmds, 0, old.Length);
					cmds[old.Length] = PanelController.id2cmd(65594);
					
					m_sText.setLinkCommands(cmds);
				}
				
				// Only non-timed dialogs listen to their own layout, so button activations reach
				// componentAction.
				setLayoutListener(this);
			}
		}
		
		/// <summary>
		/// Convenience forms of the command-list constructor, without a title or without links.
		/// </summary>
		public DialogBox(ILayoutListener parent, string sText, Command[] cmds, int lifetime):this(parent, null, sText, cmds, lifetime, false)
		{
		}

		public DialogBox(ILayoutListener parent, string title, string sText, Command[] cmds, int lifetime):this(parent, title, sText, cmds, lifetime, false)
		{
		}

        /// <summary>
        /// Command-list constructor: an optional title control and spacer go above the body, and
        /// each command becomes a child button through AddConntrolsAsCommands.
        /// </summary>
        public DialogBox(ILayoutListener parent, string title, string sText, Command[] cmds, int lifetime, bool bTextWithLinks) : base()
		{
			m_margin = ResolutionSkinData.LAYOUT_STANDARD_MARGIN;
			m_bUseCSKAsCommand = true;
            
            if (null != title)
            {
                m_y = 0;
                
                FTIControl titleControl = new FTIControl(title, null, 5, - 1, 512);
                addChild(titleControl);
                addChild(new SpacerControl());
            }
            m_sText = new FTIControl(sText, null, 4, -1, (bTextWithLinks)? 128 : 512);
			
			m_buttonFlags = 0; // not used for Custom dialog box
			m_bCustom = true;
			m_parent = parent;

            addChild(new SpacerControl().setVisibility(false));
			addChild(m_sText);
			addChild(new SpacerControl().setVisibility(false));

            // this is a special case.  We use this at startup to block while we load
            // initial stuff
            if (lifetime > 0)
            {
                // special case - will add command if we're WinMo to handle back-to-navigate
                if (PhoneConstants.BBMenuStyle)
                {
                    CommandEx cmd = new CommandEx(Str.t[13], 1, 0, -1);
                    cmd.m_UserData = this;
                    setCommands(new Command[] { cmd });
                }

                initAndStart(lifetime, this);
            }
            else
            {
                setStyle(1);

                AddConntrolsAsCommands(cmds);

                if (bTextWithLinks)
                {
                    // Set so that componentAction and commandAction run their link handling, while
                    // all the button flags stay cleared.
                    m_buttonFlags |= ALLOW_LINKS;

                    // Only the link command is given to the text control here, whereas the flag
                    // constructor also passes the soft keys.
                    m_sText.setLinkCommands(new Command[] { PanelController.id2cmd(65594) });
                }
				
                setLayoutListener(this);
            }
		}

        /// <summary>
        /// Adds one button per command in the given order and derives soft keys as in the flag
        /// constructor's in-layout branch. Left key: CANCEL always takes it, NO only if nothing
        /// holds it yet, and a custom command of type 0 or 1 overwrites it. Example: {COMMAND_YES,
        /// COMMAND_NO} adds YES then NO and sets {COMMAND_NO, COMMAND_SELECT}; an empty array sets
        /// just {COMMAND_SELECT}.
        /// </summary>
        private void AddConntrolsAsCommands(Command[] cmds)
        {
            bool bCancelLeft = false;
            Command lsk = null;

            for (int i = 0; i < cmds.Length; ++i)
            {
                if (cmds[i] == COMMAND_MORE)
                {
                    RESULT_MORE.unselected();
                    addChild(RESULT_MORE);
                }
                else if (cmds[i] == COMMAND_NO)
                {
                    RESULT_NO.unselected();
                    addChild(RESULT_NO);

                    bCancelLeft = true;
                    if(lsk == null)
                        lsk = COMMAND_NO;
                }
                else if (cmds[i] == COMMAND_CANCEL)
                {
                    RESULT_CANCEL.unselected();
                    addChild(RESULT_CANCEL);

                    bCancelLeft = true;
                    lsk = COMMAND_CANCEL;
                }
                else if (cmds[i] == COMMAND_YES)
                {
                    RESULT_YES.unselected();
                    addChild(RESULT_YES);
                }
                else if (cmds[i] == COMMAND_OK || cmds[i] == COMMAND_OK_CENTER)
                {
                    RESULT_OK.unselected();
                    addChild(RESULT_OK);
                }
                else
                {
                    // RESULT_CUSTOM
                    ButtonControl customButton = new ButtonControl(cmds[i].getLabel(), 200);
                    // The button carries its command as attribute, so componentAction can hand
                    // that command back through RESULT_CUSTOM.
                    customButton.setAttribute(cmds[i]);
                    addChild(customButton);
                    if (cmds[i].getCommandType() == 0 || cmds[i].getCommandType() == 1)
                    {
                        bCancelLeft = true;
                        lsk = cmds[i];
                    }
                }
            }

            int count = bCancelLeft ? 2 : 1;
            Command[] commands = new Command[count];

            if (bCancelLeft)
            {
                commands[0] = lsk;
            }

            commands[count - 1] = COMMAND_SELECT;
            setCommands(commands);

            m_bUseCSKAsCommand = false;
        }
		
		// ----------------------------------------
		// static methods
		
		public static DialogBox Show(ILayoutListener parent, string sText, int flags)
		{
            // Every pushing factory passes the same second argument and keeps the returned handle
            // for later pops by Cancel and the action handlers.
            DialogBox dialog = new DialogBox(parent, sText, null, flags, 0);
            dialog.m_handle = RallaLin.s_rallalin.pushComponent(dialog, 1);
			
			return dialog;
		}

        public static Component Show(ILayoutListener parent, string sText, System.Object icon, int flags)
		{
            DialogBox dialog = new DialogBox(parent, sText, icon, flags, 0);
            dialog.m_handle = RallaLin.s_rallalin.pushComponent(dialog, 1);
			
			return dialog;
		}

        public static Component Show(ILayoutListener parent, string sText, Command[] cmds, bool bTextWithLinks)
        {
            return Show(parent, null, sText, cmds, bTextWithLinks);
        }

        public static DialogBox Error(ILayoutListener parent, string sText, Command[] cmds)
        {
            // Error dialogs go to the error display instead of the stack, so m_handle stays 0 and
            // closing goes through removeError.
            DialogBox dialog = new DialogBox(parent, null, sText, cmds, 0);
            dialog.setError(true);
            RallaLin.s_navContent.showError(dialog);

            return dialog;
        }
		
		private void setError(bool b)
		{
			m_error = b;
		}

        public static Component Show(ILayoutListener parent, string title, string sText, Command[] cmds, bool bTextWithLinks)
        {
            DialogBox dialog = new DialogBox(parent, title, sText, cmds, 0, bTextWithLinks);
            dialog.m_handle = RallaLin.s_rallalin.pushComponent(dialog, 1);

            return dialog;
        }

        public static Component Feedback(ILayoutListener parent, string sText)
		{
			// Timed notice with no buttons: 2000 ms by default, or Layout.RESIZE_YOURSELF used as
			// the delay when the text exceeds 40 characters; when it elapses the dialog pops and
			// the parent receives RESULT_TIMEOUT.
			long msec_for_display = 2000;
			
			// For large dialog box text, we should increase the time so
			// that user has time to read it.
			if ((sText != null) && (sText.Length > 40))
			{
				msec_for_display = Layout.RESIZE_YOURSELF;
			}
			
			DialogBox feedback = new DialogBox(parent, sText, null, 0, (int)msec_for_display);
            feedback.m_handle = RallaLin.s_rallalin.pushComponent(feedback, 1);
			
			return feedback;
		}

		public static Component Wait(ILayoutListener parent, string sText, int flags)
		{
            // Built exactly like the flag form of Show; WAIT in flags adds the extra spacer.
            DialogBox dialog = new DialogBox(parent, sText, null, flags, 0);
            dialog.m_handle = RallaLin.s_rallalin.pushComponent(dialog, 1);
			
			return dialog;
		}
		
		public static Component Wait(ILayoutListener parent, string sText, Command[] cmds)
		{
			DialogBox dialog = new DialogBox(parent, sText, cmds, 0);
			dialog.m_handle = RallaLin.s_rallalin.pushComponent(dialog, 1);
			
			return dialog;
		}
		
		public static void Cancel()
		{
            // Pops the topmost component only if it is a DialogBox that is not an error dialog;
            // otherwise nothing happens.
            Component o = RallaLin.s_rallalin.peekComponent();
			
			if (o is DialogBox)
			{
                DialogBox dialog = (DialogBox)o;
                if(dialog.m_error)
                {
                    return;
                }
				RallaLin.s_rallalin.popComponent(dialog.m_handle);
			}
		}
		
		/* ILayoutListener implementation */
		private void  doFeedBack()
		{
            // Pops before notifying, so the parent is called with this dialog already off the
            // stack; the finally keeps endUpdate paired with startUpdate even if the callback
            // throws.
            if (!m_feedBackDone)
            {
                m_feedBackDone = true;
                SkinManager.inst().startUpdate();
                try
                {
                    RallaLin.s_rallalin.popComponent(m_handle);

                    if (m_parent != null)
                    {
                        m_parent.componentAction(m_layoutOfParent, RESULT_TIMEOUT);
                    }
                }
                finally
                {
                    SkinManager.inst().endUpdate();
                }
            }
		}
		
        /// <summary>
        /// Handles activations of child controls. A selected link in the text is opened and the
        /// method returns early, leaving the dialog up and the parent unnotified. Otherwise the
        /// dialog is closed and the item reported: the five predefined results pass through, and
        /// anything else becomes RESULT_CUSTOM carrying the item's attribute, which for custom
        /// buttons is their command.
        /// </summary>
        public virtual bool componentAction(Layout layout, Component item)
		{
			SkinManager.inst().startUpdate();
			try
			{
				if (m_error)
				{
					RallaLin.s_navContent.removeError(this);
				}
				else
				{
					if ((m_buttonFlags & ALLOW_LINKS) != 0 && item is FTIControl)
					{
						FTIControl control = (FTIControl)item;
						string link = control.getSelectedLinkURL();
						if (link != null)
						{
							RallaLin.s_rallalin.openURL(link, false, null);
							return true;
						}
					}

					RallaLin.s_rallalin.popComponent(m_handle);
				}
				
				if (m_parent != null)
				{
					if (item == RESULT_NO || item == RESULT_MORE || item == RESULT_YES || item == RESULT_CANCEL || item == RESULT_OK)
					{
						m_parent.componentAction(this, item);
					}
					else
					{
						// RESULT_CUSTOM is a single shared object, so its attribute holds the
						// value of the latest report.
						RESULT_CUSTOM.setAttribute(item.getAttribute());
						m_parent.componentAction(this, RESULT_CUSTOM);
					}
				}
				
			}
			finally
			{
				SkinManager.inst().endUpdate();
			}
			
			return true;     
		}
		
        public override bool onKeyPressed(int keyCode, int gameAction)
		{
			// When the base layout does not consume the key and buttons are soft keys, game action
			// 2 with a command in soft-key slot 1 closes the dialog and reports that command as
			// attribute of RESULT_CUSTOM for command-list dialogs or RESULT_MORE for flag dialogs.
			if (base.onKeyPressed(keyCode, gameAction))
			{
				return true;
			}
			
			if (PhoneConstants.DialogButtonsToTI == false && gameAction == 2 && m_parent != null)
			{
				Command cmd = SkinMenuBar.s_softCommands[1];
				if (cmd != null)
				{
					SkinManager.inst().startUpdate();
					try
					{
						RallaLin.s_rallalin.popComponent(m_handle);

						if (m_bCustom)
						{
							RESULT_CUSTOM.setAttribute(cmd);
							m_parent.componentAction(this, RESULT_CUSTOM);
						}
						else
						{
							RESULT_MORE.setAttribute(cmd);
							m_parent.componentAction(this, RESULT_MORE);
						}
					}
					finally
					{
						SkinManager.inst().endUpdate();
					}
				}
			}

            // we don't do any key handling here so we don't block to top container (TopContainerPanel) select item after current one is canceled
            return true;
		}

		public override void  commandAction(Command cmd, Displayable disp)
		{
			// The CommandEx carrying this dialog as user data is the back command added to timed
			// dialogs; it ends the dialog through doFeedBack like the timer, so the parent
			// receives RESULT_TIMEOUT.
			if ((cmd is CommandEx) && PanelController.isCmd(cmd, 13) && ((CommandEx)cmd).m_UserData == this)
			{
				doFeedBack();
				return ;
			}
			SkinManager.inst().startUpdate();
			try
			{
				if (m_error)
				{
					RallaLin.s_navContent.removeError(this);
				}
				else
				{
					// With links allowed, the link command opens the selected URL and leaves the
					// dialog on the stack; the parent is still notified below and receives
					// RESULT_CUSTOM with the link command as attribute.
					if ((m_buttonFlags & ALLOW_LINKS) != 0 && cmd is CommandEx && PanelController.isCmd(cmd, 58))
					{
						string link = m_sText.getSelectedLinkURL();
						if (link != null)
						{
							RallaLin.s_rallalin.openURL(link, false, null);
						}
					}
					else
					{
						RallaLin.s_rallalin.popComponent(m_handle);
					}
					SkinManager.inst().redrawScreen();
				}

				if (m_parent != null)
				{
					// Both OK commands report RESULT_OK; any command not matched here, custom ones
					// included, comes back as RESULT_CUSTOM with the command as attribute.
					if (cmd == COMMAND_NO)
					{
						m_parent.componentAction(this, RESULT_NO);
					}
					else if (cmd == COMMAND_MORE)
					{
						m_parent.componentAction(this, RESULT_MORE);
					}
					else if (cmd == COMMAND_YES)
					{
						m_parent.componentAction(this, RESULT_YES);
					}
					else if (cmd == COMMAND_CANCEL)
					{
						m_parent.componentAction(this, RESULT_CANCEL);
					}
					else if (cmd == COMMAND_OK)
					{
						m_parent.componentAction(this, RESULT_OK);
					}
					else if (cmd == COMMAND_OK_CENTER)
					{
						m_parent.componentAction(this, RESULT_OK);
					}
					else
					{
						RESULT_CUSTOM.setAttribute(cmd);
						m_parent.componentAction(this, RESULT_CUSTOM);
					}
				}
			}
			finally
			{
				SkinManager.inst().endUpdate();
			}
		}

        /// <summary>
        /// Listener callbacks that dialogs do not act on; paintAnim reports no animation by
        /// returning false.
        /// </summary>
        public virtual void selectionExceeds(Layout layout, bool bTop)
		{
		}

        public virtual bool paintAnim(Graphics g)
		{
			return false;
		}

        public virtual void selectionChanged(Layout layout, Component item)
		{
		}
		
        public override void  paint(Graphics g)
		{
			base.paint(g);
		}

        /// <summary>
        /// Empty override, so the delete key has no effect on dialogs.
        /// </summary>
        public override void handleDeleteKey()
		{
		}

        public virtual bool onlyExplicitPopAllowed()
		{
			// Reflects the ONLY_EXPLICIT_POP_ALLOWED flag, which only the flag constructor reads.
			return m_onlyExplicitPopAllowed;
		}

		/// <summary>
		/// Schedules the timed close. minLifetime is an absolute time in milliseconds and the delay
		/// is its distance from now, at least 10; for example now + 500 gives 500 ms, and a time
		/// already past gives 10 ms. The firing then pops the dialog and reports RESULT_TIMEOUT
		/// through doFeedBack, unless that already happened.
		/// </summary>
		public virtual void  removeSelf(long minLifetime)
		{
			// register our self to create task that will kill this UI.
			m_layoutOfParent = this;
            UITimerThread.registerOneTimeTask(this, (int)Math.Max(10L, minLifetime - javaNet.lang.System.currentTimeMillis()), null);
		}
		
		public override Command[] getCommands()
		{
            // Returns no soft keys when dialog buttons are drawn in the layout, the BB menu style
            // is off and a command bar exists; otherwise the commands set in the constructor.
            if (PhoneConstants.DialogButtonsToTI && PhoneConstants.BBMenuStyle == false && SkinManager.inst().getCommandBar() != null)
            {
                return new Command[] { };
            }
			return base.getCommands();
		}
	}
}
