/*
 * A single-line skinned text field. It turns key presses into text through multitap charsets, BB
 * key remapping, number and date modes, or a native TextBox. It paints the field with its label,
 * wrapped tip, masked secret text, date blocks and a blinking cursor. Static setup methods fill
 * shared tables, and the commands and date mask are created lazily on the first construction. Keys
 * flow from onKeyPressed into textKeyPressed, which edits m_text and m_cursorPos and notifies the
 * observer; updateText settles timed multitap and hold effects on the next key and on each blink
 * frame.
 */
using System;

#pragma warning disable 108,162

namespace com.yahoo.go.skinui
{
	/// <summary>
	/// Most state is per instance, but the charsets, scroll sets, digit maps, date tables, search
	/// icon and commands are static and shared by every instance.
	/// </summary>
	public class LineEditControl : Component
	{
		internal const int MBOOSTER_MAX_INSTANCES = 3;
		/// <summary>
		/// Bit 0 of the input-mode flags. Any flags with this bit set make the field secret, and
		/// that includes INPUT_SECRET (15).
		/// </summary>
		public const int INPUT_SECTRET_ATTRIBUTE = 1;
		public const int INPUT_LETTERS_FCUC = 2;
		//the text displayed in edit field start with capital one, otherwise will show as capital one.
		public const int INPUT_LETTERS_LC = 4;
		//letters lower case
		public const int INPUT_LETTERS_UC = 8;
		//letters upper case
		public const int INPUT_NUMBERS = 16;
		//letters and numbers  (don't use the 1st bit)
		public const int INPUT_DATE = 32;
		//date mask (8 digits)
		public const int INPUT_OPTIONAL = 128;
		/// <summary>
		/// Flag that makes isFocusable return false whatever command logic is set.
		/// </summary>
		public const int INPUT_NO_INPUT = 256;
		/// <summary>
		/// Flag that keeps the drawn editor even where Fonts.useNativeInput would select the native
		/// TextBox.
		/// </summary>
		public const int INPUT_NON_NATIVE = 512;
		/// <summary>
		/// Shared by the input-mode flags and m_flags. init copies only this bit into m_flags,
		/// where drawFrame, resize and onPointerReleased test it.
		/// </summary>
		public const int FLAG_SEARCHBUTTON = 2048;
		//draw search button on the right.
		public const int INPUT_SPECIAL_SIGNIN_LABEL_JUST_FOR_UED_BECAUSE_NOT_CONSISTENT = 1024;
		/// <summary>
		/// Milliseconds after which a pending multitap character is committed, or after which a
		/// repeat of the same key starts a new character.
		/// </summary>
		private const long s_multitapDelay = (long) (1 * 1000);
		private const int ID_BLINKING = 0;
		/// <summary>
		/// Indices into the state array given to getCharFromKeyCode, which keeps multitap progress
		/// between calls for callers outside this control.
		/// </summary>
		public const int STATE_MULTITAP_POS = 0;
		public const int STATE_INPUTMODE = 1;
		public const int STATE_LAST_KEYPRESS_TIME = 2;
		public const int STATE_LAST_KEYPRESSED = 3;
		private static javax.microedition.lcdui.Command s_doneCmd;
		private static javax.microedition.lcdui.Command s_deleteCmd;
		private static javax.microedition.lcdui.Command s_clearCmd;
		private static javax.microedition.lcdui.Command s_specCharCmd;
		private static javax.microedition.lcdui.Command s_editCmd;
		/// <summary>
		/// Runs of equal characters in the mask form blocks. The letters 'd', 'm' and 'y' mark day,
		/// month and year digits for getDateFromText and setTextFromDate.
		/// </summary>
		private static string s_dateMask;
		/// <summary>
		/// Built by initDateMask and read by drawFrame and drawInputText to place the date boxes,
		/// digits and cursor.
		/// </summary>
		private static int[][] s_dateBlocks;
		private int m_flags;
		/// <summary>
		/// Shows, hides and syncs the platform text box. init hands this control to it.
		/// </summary>
		private WMLineEditControlHelper m_WMEditHelper = new WMLineEditControlHelper();
		/// <summary>
		/// True when editing goes through the TextBox opened by switchToNativeInput instead of the
		/// drawn text.
		/// </summary>
		internal bool m_bUseNativeInput = false;
		private FTIControl m_label = null;
		/// <summary>
		/// resize wraps this tip into the m_tip lines and sets m_tipHeight to their total height.
		/// </summary>
		private string m_originalTip = null;
		private string[] m_tip = null;
		private int m_tipHeight = 0;
		private int nFrameOffset = 0;
		/// <summary>
		/// Width of the last resize that did full layout; a call with the same width skips that
		/// work.
		/// </summary>
		private int m_nCachedWidth = 0;
		private bool m_KeyInputDisabled = false;
		private int m_internalTextTopMargin = 0;
		private int m_internalTextBottomMargin = 0;
		protected internal javax.microedition.lcdui.Command[] m_cmdLogic = null;
		private bool m_selectable = true;
		/// <summary>
		/// Held only when the parent is a Layout; onKeyPressed uses it to decide whether navigation
		/// keys leave the field.
		/// </summary>
		private com.yahoo.go.util.RallaLinWeakReference m_parentLayout = null;
		/// <summary>
		/// Key of the most recent textKeyPressed call; scroll-wheel input and BB_updateText check
		/// it.
		/// </summary>
		private int m_lastTextKey = -1;
		/// <summary>
		/// True while scroll-wheel input is cycling a character; onKeyReleased ends it and reports
		/// the text.
		/// </summary>
		private bool m_scrollKeyMode = false;
		private long SPEED_BLINKING_ANIMATION = 800;
		/// <summary>
		/// Milliseconds a held 0 key must last in number mode before the last digit turns into '+'.
		/// </summary>
		private int HOLD_IN_NUMBER_MODE_DELAY = 800;
		/// <summary>
		/// When set together with command logic, getCommands returns m_cmdLogic unfiltered.
		/// </summary>
		public bool no_command = false; //dirty hack for spec's ious so I dont have to create a new class for it.... :/
		/// <summary>
		/// Time the 0 key went down in hold-capable number mode. 0 means no hold is running, and
		/// onKeyReleased resets it to 0.
		/// </summary>
		private long m_Num0LongHoldStart = 0L;

		/// <summary>
		/// Value 14, the three letter-mode bits. INPUT_SECRET adds bit 0 to give 15.
		/// </summary>
		public static int INPUT_STANDARD = 1 << 1 | 1 << 2 | 1 << 3;
		public static int INPUT_SECRET = 1 << 0 | 1 << 1 | 1 << 2 | 1 << 3;
		// Read by no edit mode here; the drop-down header passes it with its input modes.
		public const int COMMANDS_ON_ACTIVATE = 1 << 6;
		// Maximal text length of the one-line edit in a drop-down header.
		public const int HORIZONTAL = 256;
		// Alignments as FTIControl takes them.
		public const int ALIGN_LEFT = 1;
		public const int ALIGN_TOP = 1;
		public const int ALIGN_RIGHT = 2;
		public const int ALIGN_MIDDLE = 3;

		/// <summary>
		/// Size of the charset table. setupInputFields raises it to 16 for BB portrait input, so
		/// key indices up to 15 fit.
		/// </summary>
		private static int MAX_NUM_CHARSETS = 12;
		/// <summary>
		/// Hold time after which updateText or BB_updateText rewrites the character produced by a
		/// held key.
		/// </summary>
		private static readonly long s_switchToNumberDelay = com.yahoo.go.util.PhoneConstants.SwitchToNumberDelay;
		/// <summary>
		/// Height of the input box itself, set in resize from the border, font height and inner
		/// margins; it stays 0 until the first resize with a new width.
		/// </summary>
		private int nFrameHeight;
		/// <summary>
		/// Width of the text box area: the control width minus the margins and, when the search
		/// button is shown, minus the button.
		/// </summary>
		private int m_pureInputWidth;
		/// <summary>
		/// Static, and overwritten by every init from the skin, so all instances use the value read
		/// last.
		/// </summary>
		private static int m_nFrameHeight = 3;
		/// <summary>
		/// Start time of cursor blinking. -1 stops the blink toggling in prepareAnimationFrame.
		/// </summary>
		internal long m_blinking_start;
		internal bool m_blinking_on;
		internal int m_textOffsetX = 0;
		internal static int s_cachedInputTypWidth = 0;
		private static javax.microedition.lcdui.Image s_searchIcon = null;
		/// <summary>
		/// Hint drawn in a dimmer color while the text is empty and the field is unfocused.
		/// </summary>
		internal string m_emptyText;
		/// <summary>
		/// Gets the first chance at navigation keys and commands, contributes commands and hears
		/// text changes.
		/// </summary>
		internal ILineEditControlObserver m_obs;
		private static int s_keyDelete;
		private static int s_keyMode;
		private bool m_secret = false;
		private static string[][] s_charSetsX;
		private static string[] s_scrollSets;
		private static string[] s_asciiDigitsSets;
		/// <summary>
		/// The flags passed to the constructor; nextPossibleInputMode, getCommands and isFocusable
		/// read them.
		/// </summary>
		private int m_possibleInputModes;
		/// <summary>
		/// Key whose charset drives multitap, or -1 when none. m_charSet holds that charset and
		/// m_scrollSet the matching scroll-wheel set.
		/// </summary>
		private int m_charSetKey = -1;
		private string m_charSet = null;
		private string m_scrollSet = null;
		/// <summary>
		/// Edited text; setText replaces it as a whole.
		/// </summary>
		public javaNet.lang.StringBuffer m_text;
		private int m_inputMode;
		private int m_maxLength;
		/// <summary>
		/// Insertion point in m_text. During multitap it points at the pending character, and
		/// committing that character moves the cursor one past it.
		/// </summary>
		private int m_cursorPos;
		/// <summary>
		/// Index of the pending character within m_charSet.
		/// </summary>
		private int m_multitapPos = 0;
		private int m_scrollPos = 0;
		private long m_lastKeyPressedTime = 0L;
		/// <summary>
		/// True between a text key press and its release; the hold-based updates need it.
		/// </summary>
		private bool m_keyPressed = false;
		private bool m_multitapMode = false;
		/// <summary>
		/// Time taken when the class loads. getCharFromKeyCode stores times relative to it so they
		/// fit into an int slot of the state array.
		/// </summary>
		public static readonly long MILLIS_100_YEARS = javaNet.lang.System.currentTimeMillis();
		/// <summary>
		/// Creates the shared commands from Str.t labels. With a dedicated backspace there is no
		/// delete command, and the null s_deleteCmd then selects the shorter command lists in
		/// getCommands. init calls this lazily.
		/// </summary>
		public static void initCommands()
		{
			s_doneCmd = new javax.microedition.lcdui.Command(Str.t[16], 4, 1);
			s_editCmd = new javax.microedition.lcdui.Command(Str.t[56], 4, 0);
			s_specCharCmd = new javax.microedition.lcdui.Command(Str.t[726], 4, 4);
			if (com.yahoo.go.util.PhoneConstants.dataIsAvailable() && com.yahoo.go.util.PhoneConstants.HasDedicatedBackspace)
			{
				s_clearCmd = new javax.microedition.lcdui.Command(Str.t[15], 1, 2);
				s_deleteCmd = null;
			}
			else
			{
				s_deleteCmd = new javax.microedition.lcdui.Command(Str.t[725], 1, 2);
				s_clearCmd = new javax.microedition.lcdui.Command(Str.t[724], 4, 3);
			}
		}
		
		public static javax.microedition.lcdui.Command getClearCommand()
		{
			return s_clearCmd;
		}
		
		/// <summary>
		/// Splits the mask into runs of equal characters and lays them out using the width of 'w'
		/// in font 2. For a mask such as ddmmyyyy and a char width of 6, the blocks are {0,2,0,18},
		/// {2,4,21,18} and {4,8,42,30}. Each box is one character wider than its run, and boxes sit
		/// half a character apart.
		/// </summary>
		public static void initDateMask()
		{
			s_dateMask = Str.t[55]; //date mask
			
			// count number of date blocks (one block defines "DD", "MM", "YYYY")
			int nDateBlocks = 0;
			// The first pass only counts the runs, to size the array.
			for (int i = 0; i < s_dateMask.Length; )
			{
				char c = s_dateMask[i];
				int j = i;
				while (++j < s_dateMask.Length && c == s_dateMask[j])
				;
				nDateBlocks++;
				i = j;
			}
			s_dateBlocks = new int[nDateBlocks][];
			// int[0] is the position of the first char of the block
			// int[1] is the position after the last char of the block
			// int[2] will be the position in pixels relative to the input field's beginning
			// int[3] is the width of the block in pixels
			int charWidth = Fonts.getWidth("w", 2);
			int b = 0;
			for (int pos = 0, blocks = 0; pos < s_dateMask.Length; )
			{
				char c = s_dateMask[pos];
				int j = pos;
				while (++j < s_dateMask.Length && c == s_dateMask[j])
				;
				s_dateBlocks[blocks++] = new int[]{pos, j, b, (j - pos + 1) * charWidth};
				b = (int) (b + (j - pos + 2) * charWidth - 0.5 * charWidth);
				pos = j;
			}
		}
		
		/// <summary>
		/// Builds lowercase/uppercase pairs per key index from charSets. Table entries past the end
		/// of charSets stay null, and null entries in the caller's array are replaced by empty
		/// strings. Also stores the delete and mode key codes that textKeyPressed compares against.
		/// Letter input needs this call first, because getCharset returns null without the table.
		/// </summary>
		public static void  setupInputFields(string[] charSets, int keyDelete, int keyMode)
		{
			if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
			{
				MAX_NUM_CHARSETS = INPUT_NUMBERS;
			}
			
			s_charSetsX = new string[MAX_NUM_CHARSETS][];
			
			int length = System.Math.Min(MAX_NUM_CHARSETS, charSets.Length);
			for (int i = 0; i < length; ++i)
			{
				if (charSets[i] == null)
					charSets[i] = "";
				s_charSetsX[i] = new string[]{charSets[i], charSets[i].ToUpper()};
			}
			s_keyDelete = keyDelete;
			s_keyMode = keyMode;
		}
		
		/// <summary>
		/// Copies the scroll-wheel sets, which updateCharset indexes by key index or by letter
		/// position a to z. Nulls become empty strings.
		/// </summary>
		public static void setupScrollValues(string[] charSets)
		{
			s_scrollSets = new string[charSets.Length];
			for (int i = 0; i < charSets.Length; i++)
			{
				if (charSets[i] == null)
					charSets[i] = "";
				s_scrollSets[i] = (string) new javaNet.lang.String(charSets[i]);
			}
		}
		
		/// <summary>
		/// Copies the tables used by mapBBLandscapeNumberInputKeys. Entry 0 gives digits by
		/// position; entries 1 to 3 list the keys that give '#', '*' and '+'.
		/// </summary>
		public static void  setupAsciiDigits(string[] asciiDigitsSets)
		{
			s_asciiDigitsSets = new string[asciiDigitsSets.Length];
			for (int i = 0; i < asciiDigitsSets.Length; i++)
			{
				if (asciiDigitsSets[i] == null)
					asciiDigitsSets[i] = "";
				s_asciiDigitsSets[i] = (string) new javaNet.lang.String(asciiDigitsSets[i]);
			}
		}
		
		
		/// <summary>
		/// Shared by all constructors. Sets margins and decides native input, lazily creates the
		/// static commands and date mask, copies preset into the buffer with the cursor at its end,
		/// and picks the starting mode.
		/// </summary>
		private void  init(int size, string preset, int flags)
		{
			if (PlatformDetection.IsPocketPC())
			{
				this.m_internalTextBottomMargin = 2;
			}
			this.m_leftMargin = ResolutionSkinData.HorizontalMargin;
			this.m_rightMargin = ResolutionSkinData.HorizontalMargin;
			
			this.m_bUseNativeInput = com.yahoo.go.skinui.Fonts.useNativeInput() && ((flags & INPUT_NON_NATIVE) == 0);
			// Static setup runs on the first construction only; later instances reuse it.
			if (s_editCmd == null)
				initCommands();
			if (s_dateMask == null)
				initDateMask();
			m_blinking_start = - 1;
			m_blinking_on = false;
			m_textOffsetX = 0;
			// This is static, so constructing any instance resets the indicator width for all of
			// them.
			s_cachedInputTypWidth = 0;
			m_nFrameHeight = SkinManager.getFrameBorderWidth(1007);
			
			// A preset longer than size is rejected rather than cut, unlike in setText. A date
			// field then gets 8 as its length whatever size says.
			if (preset.Length > size)
				throw new System.ArgumentException("initText length > maxLength");
			m_text = new javaNet.lang.StringBuffer((javaNet.lang.String) preset);
			m_cursorPos = m_text.Length;
			m_maxLength = size;
			if ((flags & INPUT_DATE) > 0)
				m_maxLength = 8;
			
			m_multitapMode = false;
			m_charSetKey = - 1;
			m_charSet = null;
			m_keyPressed = false;
			
			m_secret = false;
			m_possibleInputModes = flags;
			// The second test is already covered by the first, since INPUT_SECRET includes bit 0.
			if ((flags & INPUT_SECTRET_ATTRIBUTE) > 0 || (flags & INPUT_SECRET) == INPUT_SECRET)
			{
				m_secret = true;
			}
			
			// Precedence is DATE, LC, UC, FCUC, then NUMBERS. For example, INPUT_STANDARD (14)
			// starts in lower case and INPUT_NUMBERS alone starts in numbers. Flags with none of
			// these bits start in lower case.
			if ((flags & INPUT_DATE) > 0)
				m_inputMode = INPUT_DATE;
			else
				if ((flags & INPUT_LETTERS_LC) > 0)
				m_inputMode = INPUT_LETTERS_LC;
			else
				if ((flags & INPUT_LETTERS_UC) > 0)
				m_inputMode = INPUT_LETTERS_UC;
			else
				if ((flags & INPUT_LETTERS_FCUC) > 0)
				m_inputMode = INPUT_LETTERS_FCUC;
			else
				if ((flags & INPUT_NUMBERS) > 0)
				m_inputMode = INPUT_NUMBERS;
			else
				m_inputMode = INPUT_LETTERS_LC;

			// Only the search-button bit moves into m_flags; the other bits stay in
			// m_possibleInputModes.
			m_flags = 0;
			if ((flags & FLAG_SEARCHBUTTON) != 0)
				m_flags |= FLAG_SEARCHBUTTON;
			
			m_WMEditHelper.init(this);
		}
		
		public LineEditControl(int size, string preset, int inputModes)
		{
			this.init(size, preset, inputModes);
		}
		
		/// <summary>
		/// Builds an FTIControl label when label is non-null. The special sign-in flag and the
		/// search-button flag each change its alignment argument, and the search flag wins when
		/// both are set.
		/// </summary>
		public LineEditControl(int size, string label, string preset, int inputModes)
		{
			int labelAlignment = 2;
			if ((inputModes & INPUT_SPECIAL_SIGNIN_LABEL_JUST_FOR_UED_BECAUSE_NOT_CONSISTENT) > 0)
			{
				labelAlignment = 0;
			}
			
			if (label != null)
			{
				int f = labelAlignment;
				if ((inputModes & FLAG_SEARCHBUTTON) != 0)
					f = 4;
				this.m_label = new FTIControl(label, null, f, - 1, 0);
			}
			
			this.init(size, preset, inputModes);
		}
		
		public LineEditControl(int size, FTIControl label, string preset, int inputModes)
		{
			this.m_label = label;
			this.init(size, preset, inputModes);
		}
		/// <summary>
		/// Only stores the tip. resize wraps it, so it shows after the next resize with a changed
		/// width.
		/// </summary>
		public virtual LineEditControl setTip(string sTip)
		{
			this.m_originalTip = sTip;
			return this;
		}
		
		/// <summary>
		/// m_cmdLogic also makes the field focusable and switches getCommands to its filtered list.
		/// </summary>
		public virtual LineEditControl setCommandHandling(javax.microedition.lcdui.Command[] cmds, com.yahoo.go.app.ICommandListener cl)
		{
			this.m_forwardCommandListener = cl;
			this.m_cmdLogic = cmds;
			return this;
		}
		
		public virtual void setObserver(ILineEditControlObserver obs)
		{
			this.m_obs = obs;
		}
		
		public virtual ILineEditControlObserver getObserver()
		{
			return this.m_obs;
		}

		/// <summary>
		/// Label height plus the wrapped tip and one line spacing. For example, a label of 20, an
		/// m_tipHeight of 28 and a spacing of 2 put the box at 50.
		/// </summary>
		private int calculateFrameOffset()
		{
			int a = 0;
			if (this.m_label != null)
			{
				a = this.m_label.getPreferredHeight();
			}
			if (this.m_tip != null)
			{
				a += this.m_tipHeight + Fonts.getLineSpacing(0);
			}
			return a;
		}
		
		/// <summary>
		/// Paints the input box at frameOffset. In date mode it draws one box per date block;
		/// otherwise it draws one box over m_pureInputWidth. With the search flag it adds the
		/// button box and icon to the right. Focus or selection switches the box style.
		/// </summary>
		private void  drawFrame(javax.microedition.lcdui.Graphics g, int frameOffset)
		{
			if ((m_flags & FLAG_SEARCHBUTTON) != 0)
			{
				g.setColor(ResolutionSkinData.general_switcher_fill_color);
				g.fillRect(0, 0, m_width, m_height + 1);
			}
			
			int flags = 1007;
			if (m_selected || m_focused)
				flags = 1006;
			
			if (m_inputMode == INPUT_DATE)
			{
				for (int i = 0; i < s_dateBlocks.Length; i++)
				{
					int[] a = s_dateBlocks[i];
					
					// if last block is too wide (i.e. wider than input width), then cut it off
					if (1 + i == s_dateBlocks.Length && a[3] < m_pureInputWidth)
					{
						SkinManager.drawBoxEx(g, a[2] + m_leftMargin, frameOffset, m_pureInputWidth - a[2], nFrameHeight, flags);
					}
					else
					{
						SkinManager.drawBoxEx(g, a[2] + m_leftMargin, frameOffset, a[3], nFrameHeight, flags);
					}
				}
			}
			else
			{
				SkinManager.drawBoxEx(g, m_leftMargin, frameOffset, m_pureInputWidth, nFrameHeight, flags);
			}
			if ((m_flags & FLAG_SEARCHBUTTON) != 0)
			{
				SkinManager.drawBoxEx(g, m_leftMargin + m_pureInputWidth, frameOffset, m_width - m_pureInputWidth, nFrameHeight, 1012);
				g.drawImage(s_searchIcon, m_pureInputWidth + (m_width - m_pureInputWidth) / 2, nFrameHeight / 2, javax.microedition.lcdui.Graphics.VCENTER | javax.microedition.lcdui.Graphics.HCENTER);
			}
		}
		
		/// <summary>
		/// Draws the mode indicator, the text and the blinking cursor inside the box at
		/// frameOffset. The text may be masked, scrolled, date-masked or multitap-highlighted.
		/// paint and paintAnim both call this.
		/// </summary>
		public virtual void  drawInputText(javax.microedition.lcdui.Graphics g, int frameBorderHeight, int frameOffset)
		{
			string text = getText();
			string txt2 = text;
			
			int x = m_x + m_leftMargin;
			int y = frameOffset + frameBorderHeight + m_internalTextTopMargin;
			int font = Fonts.getSkinFont(0);
			string s2;
			// The indicator appears only for the drawn editor while focused. Its text comes from
			// the WM helper, and HideABCIndicator suppresses it unless the field allows numbers
			// only.
			if (m_focused && !m_bUseNativeInput)
			{
				s2 = "";
				font = Fonts.getSkinFont(2);
				switch (m_inputMode)
				{
					
					case INPUT_LETTERS_FCUC: 
						s2 = Str.t[1];
						break;
					
					case INPUT_LETTERS_UC: 
						s2 = Str.t[1];
						break;
					
					case INPUT_NUMBERS: 
						s2 = Str.t[1];
						break;
					
					case INPUT_LETTERS_LC: 
						s2 = Str.t[1];
						break;
					
					case 3: 
						break;
				}
				
				//draw input mode indicator
				s2 = m_WMEditHelper.GetInputModeString();
				if ((!com.yahoo.go.util.PhoneConstants.HideABCIndicator || m_possibleInputModes == INPUT_NUMBERS))
				{
					Fonts.drawString(s2, font, ResolutionSkinData.component_LEC_ABCIndicator_color, m_pureInputWidth - s_cachedInputTypWidth - 1, y, g);
				}
			}
			
			// Secret text shows one asterisk per character. While multitap or scroll input is
			// active in focus, the character at the cursor, the one being chosen, stays readable:
			// abc with the cursor at 2 becomes **c.
			if (m_secret && text.Length > 0)
			{
				txt2 = "";
				if (!(m_multitapMode || m_scrollKeyMode) || !m_focused)
				{
					for (int i = 0; i < text.Length; i++)
						txt2 += "*";
				}
				else
				{
					//this is multitap mode, so entered character should be shown.
					for (int i = 0; i < text.Length; i++)
					{
						if (i == m_cursorPos)
							txt2 = txt2 + text[i];
						else
							txt2 += "*";
					}
				}
			}
			
			//calculate how much space we have
			int x0 = Fonts.getWidth(" ", Fonts.getSkinFont(0));
			x0 += m_leftMargin;
			
			// The hint reclaims the indicator width below because it shows only unfocused, when no
			// indicator is drawn.
			int usedPixels = 4 + s_cachedInputTypWidth; //just space +  width of input modus
			int space = m_pureInputWidth - x0 - usedPixels;
			if (text.Length == 0 && !m_focused && m_emptyText != null)
			{
				txt2 = m_emptyText;
				space += s_cachedInputTypWidth;
			}
			
			if (space > 0)
			{
				font = Fonts.getSkinFont(0);
				string displayTxt = txt2;
				int strLen = txt2.Length;
				
				int scrollPos = 0;
				int pos = m_cursorPos;
				
				// In multitap mode one 'W' width is reserved so the pending character at the
				// cursor also fits.
				int charWidth = m_multitapMode?(Fonts.getWidth("W", font) + Fonts.getLetterSpacing(font)):0;
				
				//first scroll text so the cursor is visible
				if (m_focused)
				{
					if (pos > strLen)
						pos = strLen;
					while (Fonts.getWidth(displayTxt.Substring(0, pos - 0), font) + charWidth > space)
					{
						if (scrollPos >= strLen)
							break;
						pos--;
						scrollPos++;
						displayTxt = txt2.Substring(scrollPos, strLen - scrollPos);
					}
				}
				
				
				//then scroll the rest of the text into the remaining space
				while (Fonts.getWidth(displayTxt, font) > space)
					displayTxt = displayTxt.Substring(0, (displayTxt.Length - 1) - (0));
				
				//draw trimed string
				//This code need to be adapted to other resolutions.
				if (!Fonts.useNativeFonts() && m_multitapMode && m_focused && displayTxt.Length > 0)
				{
					string stringBeforeCursor = displayTxt.Substring(0, (pos) - (0));
					string charUnderCursor = displayTxt.Substring(pos, (pos + 1) - (pos));
					
					Fonts.drawString(displayTxt, font, ResolutionSkinData.component_LEC_MultiTapLetter_color, x0, y, g);
					int x1 = Fonts.getWidth(stringBeforeCursor, font);
					int x2 = Fonts.getWidth(charUnderCursor, font) - Fonts.getLetterSpacing(font);
					g.setColor(ResolutionSkinData.component_LEC_MultiTapLetterBG_color);
					g.fillRect(x0 + x1 - 1, y, x2 + 2, Fonts.getHeight(font) + 1);
					Fonts.drawString(charUnderCursor, font, ResolutionSkinData.component_LEC_MultiTapString_color, x0 + x1, y, g);
				}
				else
				{
					int color = Fonts.getSkinColor(0);
					//draw the emptytext with another color
					if (m_emptyText != null && m_emptyText.Length > 0 && text.Length == 0)
					{
						color = Fonts.getSkinColor(3);
					}
					
					// Typed digits in each block use the text color, and untyped positions show
					// gray mask characters. With blocks [0,2), [2,4), [4,8) and three typed
					// digits, the first block is full, the second shows one digit then one mask
					// character, and the third is all mask.
					if (m_inputMode == INPUT_DATE)
					{
						// number of added (i.e. visible) characters
						int add = displayTxt.Length;
						// gray color for date mask
						int colorGray = Fonts.getSkinColor(3);
						for (int i = 0; i < s_dateBlocks.Length; i++)
						{
							int[] block = s_dateBlocks[i];
							if (add < block[0])
							{
								Fonts.drawString(s_dateMask.Substring(block[0], block[1] - block[0]), font, colorGray, x0 + block[2], y, g);
							}
							else if (add < block[1])
							{
								Fonts.drawString(displayTxt.Substring(block[0], Math.Min(block[1], add) - block[0]), font, color, x0 + block[2], y, g);
								Fonts.drawString(s_dateMask.Substring(add, block[1] - add), font, colorGray, x0 + block[2] + Fonts.getWidth(displayTxt.Substring(block[0], add - block[0]), font), y, g);
							}
							else
							{
								Fonts.drawString(displayTxt.Substring(block[0], block[1] - block[0]), font, color, x0 + block[2], y, g);
							}
						}
					}
					else
					{
						Fonts.drawString(displayTxt, font, color, x0, y, g);
					}
				}
				
				//draw the cursor
				if (!m_multitapMode && m_focused && m_blinking_on)
				{
					int cursorPos = Fonts.getWidth(displayTxt.Substring(0, pos - (0)), font);
					g.setColor(ResolutionSkinData.component_LEC_BlinkingCursor_color);
					x = x0 + cursorPos;
					
					// In date mode the cursor goes into the first block whose end is at or after
					// pos, offset by the digits typed into that block.
					if (m_inputMode == INPUT_DATE)
					{
						for (int i = 0; i < s_dateBlocks.Length; i++)
						{
							int[] block = s_dateBlocks[i];
							if (pos <= block[1])
							{
								x = x0 + block[2] + Fonts.getWidth(displayTxt.Substring(block[0], pos - block[0]), font);
								break;
							}
						}
					}
					g.fillRect(x, y, 2, Fonts.getHeight(font));
				}
			}
		}
		
		/// <summary>
		/// Recomputes the frame offset. While focused, it shows the platform text box over the
		/// input area unless the SIP is forcibly hidden. Then it draws the frame, label, tip lines
		/// and text in that order.
		/// </summary>
		public override void  paint(javax.microedition.lcdui.Graphics g)
		{
			nFrameOffset = calculateFrameOffset();
			
			if (m_focused && !javax.microedition.lcdui.Display.getDisplay(null).IsSipForciblyHidden)
			{
				//show native "WM" input
				m_WMEditHelper.ShowWMTextBox(m_x + 2 + m_leftMargin, m_y + 2 + nFrameOffset, m_pureInputWidth - 4, m_height - 4 - nFrameOffset, m_secret, m_inputMode == INPUT_NUMBERS, m_maxLength);
			}
			
			drawFrame(g, nFrameOffset);
			
			int font = 2;
			if (m_label != null)
			{
				// The label keeps its offset from this control's original position. The graphics
				// origin moves to the label for painting and then back to this control.
				m_label.m_y = m_y + m_label.m_origY - m_origY;
				g.translate(m_label.m_x - m_x, m_label.m_y - g.getTranslateY());
				m_label.paint(g);
				g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
			}

			if (m_tip != null)
			{
				int size = Fonts.getSkinFont(0);
				int dy = Fonts.getHeight(size) + Fonts.getLineSpacing(size);
				// Tip lines start m_tipHeight pixels above the frame, at x 9.
				int y = nFrameOffset - m_tipHeight;
				font = Fonts.getSkinFont(3);
				for (int i = 0; i < m_tip.Length; i++)
				{
					Fonts.drawString(m_tip[i], font, Fonts.getSkinColor(3), 9, y + i * dy, g);
				}
			}
			drawInputText(g, m_nFrameHeight, nFrameOffset);
		}
		
		public virtual void setEmptyText(string emptyText)
		{
			this.m_emptyText = emptyText;
		}
		
		/// <summary>
		/// Draws a blink-animation frame at offset 0, inside the rectangle from
		/// getAnimationCoordinates. It calls updateText first, so multitap commits and held-key
		/// rewrites also happen on animation ticks. Date fields fill the clip with the background
		/// first, because their separate boxes leave gaps that drawFrame does not paint.
		/// </summary>
		public override bool paintAnim(int id, javax.microedition.lcdui.Graphics g)
		{
			if (m_inputMode == INPUT_DATE)
			{
				g.setColor(ResolutionSkinData.graphics_background);
				g.fillRect(g.getClipX(), g.getClipY(), g.getClipWidth(), g.getClipHeight());
			}
			updateText();
			drawFrame(g, 0);
			drawInputText(g, m_nFrameHeight, 0);
			return true;
		}
		/// <summary>
		/// While disabled, onKeyPressed consumes every key without acting.
		/// </summary>
		public virtual void  disableKeyInput(bool disable)
		{
			m_KeyInputDisabled = disable;
		}

		/// <summary>Scrolls through all characters of each inputfield</summary>
		/// <param name="direction">scrolling up (0) or down (1).</param>
		/// [BB]
		private void  scrollKeys(int direction)
		{
			// Only under BBMenuStyle, via isScrollingKey. Direction 0 steps forward and 1 steps
			// back in the scroll set of the last text key; setScrollLetter wraps the position and
			// writes the character.
			if (!isScrollingKey(m_lastTextKey))
				return ;
			if (direction == 0)
			{
				m_scrollKeyMode = true;
				m_scrollPos++;
				setScrollLetter(m_lastTextKey);
			}
			else if (1 == direction)
			{
				m_scrollKeyMode = true;
				m_scrollPos--;
				setScrollLetter(m_lastTextKey);
			}
		}

		/// [BB]
		public override bool onKeyPressed(int key, int gameAction)
		{
			// Wraps the handling in startUpdate/endUpdate, with endUpdate in finally so an
			// exception still closes the update. Game actions 21 and 1 navigate: a held text key
			// with scroll-wheel input cycles letters; otherwise the observer may take the key, or
			// else focus goes back to the parent or layout. Other keys open the native TextBox in
			// native mode, or else go to textKeyPressed.
			if (m_KeyInputDisabled)
				return true;
			SkinManager.inst().startUpdate();
			try
			{
				if (gameAction == 21 || gameAction == 1)
				{
					// direction feeds scrollKeys; addition is the step from the layout's selected
					// index.
					int direction = (gameAction == 21) ? 1 : 0;
					int addition = (gameAction == 21) ? -1 : 1;
					if (com.yahoo.go.util.PhoneConstants.EnableScrollWheelInput && m_keyPressed == true)
					{
						scrollKeys(direction);
					}
					else if (m_obs == null || !m_obs.LEC_handleKey(key, gameAction))
					{
						Layout pLayout = null;
						if (m_parentLayout != null)
						{
							pLayout = (Layout) m_parentLayout.get();
						}
						if (pLayout == null)
						{
							Component component = getParent();
							if (component != null)
								component.onKeyPressed(key, gameAction);
							else
								releaseFocus();
						}
						else
						{
							int select = pLayout.getSelectedIndex() + addition;
							
							int focusableIndex;
							if (gameAction == 21)
								focusableIndex = pLayout.getPrevSelectableItem(select);
							else
								focusableIndex = pLayout.getNextSelectableItem(select);
							// If the layout has another selectable item in that direction, this
							// field releases focus; otherwise the layout gets the key itself.
							if (focusableIndex != - 1)
								releaseFocus();
							else
								pLayout.onKeyPressed(key, gameAction);
						}
					}
				}
				else if (m_bUseNativeInput)
				{
					switchToNativeInput();
				}
				else
				{
					textKeyPressed(key, gameAction);

					// Text of length 0 or 1 may have just changed emptiness, which changes the
					// delete and clear entries in getCommands, so commands are refreshed too. Date
					// mode refreshes them as well, because its commands depend on whether the date
					// is valid.
					if ((m_text != null && m_text.Length > 1 && (m_inputMode & INPUT_DATE) == 0))
					{
						if (com.yahoo.go.util.PhoneConstants.Moto_Input)
							SkinManager.inst().redrawScreen();
						else
							SkinManager.inst().redrawControl(this);
					}
					else //don't use multi update mode because there is multitap timing all the time.
					{
						SkinManager.inst().invalidateCommands();
						SkinManager.inst().redrawControl(this);
					}
				}
			}
			finally
			{
				SkinManager.inst().endUpdate();
			}
			return true;
		}

		/// [BB]
		public override bool onKeyReleased(int key, int gameAction)
		{
			// Releasing any key other than codes 21 and 1 ends scroll-wheel cycling and reports
			// the text, since scrolling changes it without notifying. m_keyPressed stays true only
			// while scroll mode continues on those two keys.
			m_Num0LongHoldStart = 0;
			if (!m_scrollKeyMode || (key != 21 && key != 1))
			{
				if (m_scrollKeyMode)
				{
					if (m_obs != null)
					m_obs.LEC_stringChanged(m_text.ToString());
					m_scrollKeyMode = false;
					m_scrollPos = 0;
				}
				m_keyPressed = false;
			}
			return true;
		}

		/// [BB]
		public override bool onKeyRepeated(int key, int gameAction)
		{
			// Returns true at once for most repeats. Only game actions 19 and 20, the delete key
			// and, on devices that support hold in number mode, a 0 held while the hold timer runs
			// are replayed as presses. That replay lets textKeyPressed turn a long-held 0 into
			// '+'.
			return (gameAction != 19 && gameAction != 20 && key != s_keyDelete && (!com.yahoo.go.util.PhoneConstants.SupportsHoldInNumberMode || key != '0' || m_Num0LongHoldStart ==0)) || onKeyPressed(key, gameAction);
		}
		
		/// <summary>
		/// Redraws and restarts blinking with the cursor in its off phase.
		/// </summary>
		public override void focused(skinui.Component source)
		{
			SkinManager.inst().redrawControl(this);
			m_blinking_start = javaNet.lang.System.currentTimeMillis();
			m_blinking_on = false;
		}
		
		public override void  unselected()
		{
			m_selected = false;
			this.focusLost(null);
		}
		
		/// <summary>
		/// Hides the platform text box unless a SIP change is in progress, telling the helper
		/// whether focus moves to another line edit. Then it stops animation 0; m_blinking_start of
		/// -1 keeps prepareAnimationFrame from toggling.
		/// </summary>
		public override void  focusLost(Component newFocus)
		{
			if (!SkinManager.inst()._bInsideSipChanged)
			{
				m_WMEditHelper.HideWMTextBox(newFocus is LineEditControl);
			}
			SkinManager.inst().unregisterAnimation(0, this);
			SkinManager.inst().redrawControl(this);
			m_blinking_start = -1;
		}
		
		/// <summary>
		/// The same sum as calculateFrameOffset, also stored in nFrameOffset, plus the box height
		/// from the last resize.
		/// </summary>
		public override int getPreferredHeight()
		{
			nFrameOffset = 0;
			if (this.m_label != null)
			{
				nFrameOffset = this.m_label.getPreferredHeight();
			}
			if (this.m_tip != null)
			{
				nFrameOffset += this.m_tipHeight + Fonts.getLineSpacing(0);
			}
			return nFrameHeight + nFrameOffset;
		}
		
		/// <summary>
		/// The control's own commands come first and the observer's are appended. The filtered list
		/// adds edit only for native input, and delete and clear only for non-empty text in the
		/// drawn editor. A logic command of type 5 that is not a CommandEx is dropped while the
		/// text is empty, or in date mode while the date is invalid, unless INPUT_OPTIONAL is set.
		/// </summary>
		public override javax.microedition.lcdui.Command[] getCommands()
		{
			javax.microedition.lcdui.Command[] logicCom = m_cmdLogic;
			javax.microedition.lcdui.Command[] obsCom = null;
			if (m_obs != null)
				obsCom = m_obs.LEC_getCommands();
			if (logicCom != null && no_command)
			{
				return logicCom;
			}
			if (obsCom != null)
			{
				if (logicCom == null)
				{
					logicCom = obsCom;
				}
				else
				{
					javax.microedition.lcdui.Command[] newcmds = new javax.microedition.lcdui.Command[obsCom.Length + logicCom.Length];
					javaNet.lang.System.arraycopy(logicCom, 0, newcmds, 0, logicCom.Length);
					javaNet.lang.System.arraycopy(obsCom, 0, newcmds, logicCom.Length, obsCom.Length);
					logicCom = newcmds;
				}
			}
			if (logicCom != null)
			{
				javaNet.util.Vector v = new javaNet.util.Vector(5, 5);
				bool empty = (this.getText().Length == 0);
				if (m_bUseNativeInput)
					v.addElement(s_editCmd);
				if (!empty && !m_bUseNativeInput)
				{
					if (s_deleteCmd != null)
						v.addElement(s_deleteCmd);
					v.addElement(s_clearCmd);
				}
				
				javax.microedition.lcdui.Command bbMenuCmd = null;
				// Non-empty text drops type 2 commands, and type 0 commands unless native input is
				// on. The command recognized as 772 is held back and added last, after the
				// special-character command.
				for (int i = 0; i < logicCom.Length; i++)
				{
					if (( (m_possibleInputModes & INPUT_OPTIONAL) != 0 || !(empty && logicCom[i].getCommandType() == 5 && !(logicCom[i] is CommandEx)) && !(m_inputMode == INPUT_DATE && logicCom[i].getCommandType() == 5 && !com.yahoo.go.util.Util.isValidDateString(getText(), s_dateMask))))
					{
						if (com.yahoo.go.app.PanelController.isCmd(logicCom[i], 772))
						{
							bbMenuCmd = logicCom[i];
						}
						else
						{
							if (!empty)
							{
								switch (logicCom[i].getCommandType())
								{
									
									case 0: 
										if (!m_bUseNativeInput)
											continue;
										break;
									
									case 2: 
										continue;
									
									default: 
										break;
									
								}
							}
							v.addElement(logicCom[i]);
						}
					}
				}
				if (!com.yahoo.go.util.PhoneConstants.HideInsertSpecInEditControl && !m_bUseNativeInput)
					v.addElement(s_specCharCmd);
				if (bbMenuCmd != null && !m_bUseNativeInput)
				{
					// Under BBMenuStyle, a menu command with a priority below 5 is replaced by a
					// new one with priority 5.
					if (com.yahoo.go.util.PhoneConstants.BBMenuStyle && bbMenuCmd.getPriority() < 5)
						bbMenuCmd = new javax.microedition.lcdui.Command(Str.t[772], 4, 5);
					v.addElement(bbMenuCmd);
				}
				
				javax.microedition.lcdui.Command[] result = new javax.microedition.lcdui.Command[v.size()];
				v.CopyTo(result);
				return result;
			}
			
			// Without any control or observer commands, a fixed list is returned; its first entry
			// depends on whether a delete command exists.
			if (s_doneCmd != null)
			{
				if (s_deleteCmd != null)
					return new javax.microedition.lcdui.Command[]{s_deleteCmd, s_doneCmd, s_specCharCmd, s_clearCmd};
				else
					return new javax.microedition.lcdui.Command[]{s_clearCmd, s_doneCmd, s_specCharCmd};
			}
			
			else
			{
				if (s_deleteCmd != null)
					return new javax.microedition.lcdui.Command[]{s_deleteCmd, s_specCharCmd, s_clearCmd};
				else
					return new javax.microedition.lcdui.Command[]{s_clearCmd, s_specCharCmd};
			}
		}
		
		/// <summary>
		/// Replaces the screen with a TextBox holding the current text, with cancel and a done
		/// command, plus one more command under BBMenuStyle. A length of 0 or less becomes 1024.
		/// This control is the TextBox's listener, so commandAction receives the result.
		/// </summary>
		public virtual void switchToNativeInput()
		{
			int max = m_maxLength;
			if (max <= 0)
				max = 1024;
			
			// Only a secret field in native mode passes a nonzero constraint value.
			javax.microedition.lcdui.TextBox t = new javax.microedition.lcdui.TextBox("", this.getText(), max, (m_secret && m_bUseNativeInput)?851968:0);
			((javax.microedition.lcdui.DisplayableImpl) t).setCommandListener(this);
			((javax.microedition.lcdui.DisplayableImpl) t).addCommand(com.yahoo.go.app.RallaLin.s_cmdCancel);
			((javax.microedition.lcdui.DisplayableImpl) t).addCommand(new javax.microedition.lcdui.Command(Str.t[16], 4, 0));
			if (com.yahoo.go.util.PhoneConstants.BBMenuStyle)
				((javax.microedition.lcdui.DisplayableImpl) t).addCommand(new javax.microedition.lcdui.Command(Str.t[17], 2, 0));
			com.yahoo.go.app.RallaLin.s_display.setCurrent(t);
		}
		
		public override void  commandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable disp)
		{
		    // Identity checks against the shared commands come first. Any other command arriving
		    // while the TextBox is on screen ends native editing: the done command (isCmd 16)
		    // copies the TextBox text in and notifies, and every such command returns to the skin
		    // screen.
		    if (cmd == s_deleteCmd)
		    {
                m_WMEditHelper.DeleteLetter();
            }
			else if (cmd == s_clearCmd)
			{
				// Clearing changes emptiness, so the commands are refreshed as well as the
				// control.
				this.setText("");
				if (m_obs != null)
					m_obs.LEC_stringChanged("");
				SkinManager.inst().invalidateCommands();
				SkinManager.inst().redrawControl(this);
			}
			else if (cmd == s_editCmd)
			{
				switchToNativeInput();
			}
			else if (com.yahoo.go.app.RallaLin.s_display.getCurrent() != SkinManager.inst())
			{
				//Done command in Textbox
				if (com.yahoo.go.app.PanelController.isCmd(cmd, 16))
				{
					string text = ((javax.microedition.lcdui.TextBox) disp).getString();
					this.setText(text);
					if (m_obs != null)
					{
						m_obs.LEC_stringChanged(text);
					}
				}
				com.yahoo.go.app.RallaLin.s_display.setCurrent(SkinManager.inst());
				SkinManager.inst().invalidateCommands();
				SkinManager.inst().redrawControl(this);
			}
			else if (cmd == s_specCharCmd)
			{
				switchToNativeInput();
			}
			else if (m_forwardCommandListener != null)
			{
				base.commandAction(cmd, disp);
			}
			else
			{
				if (m_obs != null && m_obs.LEC_commandAction(cmd, disp))
				{
					return ;
				}
				else if (cmd == s_doneCmd)
				{
					releaseFocus();
				}
			}
		}
		
		/// <summary>
		/// Resizes the label on every call, but recomputes input width, tip wrapping and box height
		/// only when the width changed.
		/// </summary>
		public override void  resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			if (width < 0)
				return ;
			
			//calculate values for label
			if (this.m_label != null)
			{
				// A height of 100 first lets the label lay out at this width; its preferred height
				// then sets the real size.
				m_label.resize(x, y, width, 100);
				//get preferred height
				this.m_label.resize(x, y, width, m_label.getPreferredHeight());
				//this may have changed
			}
			if (width == this.m_nCachedWidth)
				return ;
			this.m_nCachedWidth = width;
			
			m_pureInputWidth = width - m_leftMargin - m_rightMargin;
			if ((m_flags & FLAG_SEARCHBUTTON) != 0)
			{
				if (s_searchIcon == null)
				{
					s_searchIcon = SkinManager.skinImage("icon_search.png");
				}
				// The search button takes the icon width plus two borders out of the input width.
				// The icon loads once and is shared.
				m_pureInputWidth -= s_searchIcon.getWidth() + 2 * SkinManager.getFrameBorderWidth(1012);
			}
			
			//Text
			int inputTextHeight = Fonts.getHeight(0);
			//Tip
			int tipFrameHeight = inputTextHeight + Fonts.getLineSpacing(0);
			if (this.m_originalTip != null)
			{
				// The tip wraps at the width minus 10, and each line takes the font height plus
				// line spacing.
				this.m_tip = Fonts.getWordWrappedLines(m_originalTip, width - 2 * 5, 0);
				this.m_tipHeight = this.m_tip.Length * tipFrameHeight;
			}
			// For example, a border of 3, a font height of 14 and no inner margins give 2*3+14 =
			// 20 pixels.
			nFrameHeight = 2 * m_nFrameHeight + inputTextHeight + m_internalTextBottomMargin + m_internalTextTopMargin;
		}
		
		/// <summary>
		/// On BB input, a key held past s_switchToNumberDelay upper-cases the character it
		/// produced, unless it was a delete key. During multitap that character is at the cursor,
		/// otherwise just before it. After s_multitapDelay with the key released, a pending
		/// multitap character is committed as in updateText.
		/// </summary>
		private void  BB_updateText()
		{
			if (com.yahoo.go.util.PhoneConstants.BBLandscapeInput || com.yahoo.go.util.PhoneConstants.BBPortraitInput)
			{
				if ((javaNet.lang.System.currentTimeMillis() - m_lastKeyPressedTime) > s_switchToNumberDelay && m_keyPressed == true)
				{
					int l = m_multitapMode?m_cursorPos:m_cursorPos - 1;
					if (m_lastTextKey != s_keyDelete && m_lastTextKey != com.yahoo.go.util.PhoneConstants.DelkeyNotBackspace && m_text.Length > l && l >= 0)
					{
						string tc = (string) javaNet.lang.String.valueOf(m_text.charAt(l)).toUpperCase();
						m_text.setCharAt(l, tc[0]);
					}
					
				}
				else if (m_multitapMode && (javaNet.lang.System.currentTimeMillis() - m_lastKeyPressedTime) > s_multitapDelay && m_keyPressed == false)
				{
					m_cursorPos++;
					m_multitapPos = 0;
					m_charSetKey = - 1;
					m_charSet = null;
					m_multitapMode = false;
					if (m_obs != null)
						m_obs.LEC_stringChanged(m_text.ToString());
				}
			}
		}
		
		/// <summary>
		/// Applies the time-based changes. It is called before each text key and on each blink
		/// frame, and BB devices use BB_updateText instead.
		/// </summary>
		private void  updateText()
		{
			if (com.yahoo.go.util.PhoneConstants.BBLandscapeInput || com.yahoo.go.util.PhoneConstants.BBPortraitInput)
			{
				BB_updateText();
				return ;
			}
			
			// A multitap key held past s_switchToNumberDelay rewrites the pending character from
			// m_charSet. The position comes from a localized string: a parsed value n picks index
			// n-1 and -1 picks the last character. Non-digit keys return early, and a failed parse
			// leaves the old position in use.
			if (m_multitapMode && ((javaNet.lang.System.currentTimeMillis() - m_lastKeyPressedTime) > s_switchToNumberDelay && m_keyPressed))
			{
				string num = null;
				switch (m_charSetKey)
				{
					case '0': 
						num = Str.t[1];
						break;
					
					case '1': 
						num = Str.t[1];
						break;
					
					case '2': 
						num = Str.t[1];
						break;
					
					case '3': 
						num = Str.t[1];
						break;
					
					case '4': 
						num = Str.t[1];
						break;
					
					case '5': 
						num = Str.t[1];
						break;
					
					case '6': 
						num = Str.t[1];
						break;
					
					case '7': 
						num = Str.t[1];
						break;
					
					case '8': 
						num = Str.t[1];
						break;
					
					case '9': 
						num = Str.t[1];
						break;
					
				}
				if (num == null)
					return ;
				try
				{
					m_multitapPos = javaNet.lang.Integer.parseInt(num);
				}
				catch (System.Exception e)
				{
				}
				if (m_multitapPos == - 1)
					m_multitapPos = m_charSet.Length - 1;
				else
					m_multitapPos--;
				m_text.setCharAt(m_cursorPos, m_charSet[m_multitapPos]);
				return ;
			}
			
			// Commits the pending character once s_multitapDelay has passed after release. The
			// cursor moves past it, the charset state is cleared, and the observer hears the text.
			if (m_multitapMode && (javaNet.lang.System.currentTimeMillis() - m_lastKeyPressedTime) > s_multitapDelay && m_keyPressed == false)
			{
				m_cursorPos++;
				m_multitapPos = 0;
				m_charSetKey = - 1;
				m_charSet = null;
				m_multitapMode = false;
				if (m_obs != null)
					m_obs.LEC_stringChanged(m_text.ToString());
			}
		}
		
		
		/// <summary>added for BB</summary>
		/// <param name="key">
		/// </param>
		/// <returns>
		/// </returns>
		private bool isScrollingKey(int key)
		{
			if (com.yahoo.go.util.PhoneConstants.BBMenuStyle)
				return true;
			
			return false;
		}
		
		/// <summary>added for BB</summary>
		/// <param name="key">
		/// </param>
		private void setScrollLetter(int key)
		{
			
			if (isScrollingKey(key) && m_scrollSet != null)
			{
				if (key == m_charSetKey)
				{
					if (m_scrollPos >= m_scrollSet.Length)
					{
						m_scrollPos = 0;
					}
					if (m_scrollPos < 0)
					{
						m_scrollPos = m_scrollSet.Length - 1;
					}
					if (com.yahoo.go.util.PhoneConstants.DeviceHasAsciiKeyboard)
					{ 
						m_text.setCharAt(m_cursorPos - 1, m_scrollSet[m_scrollPos]);
					}
					else
					{
						m_text.setCharAt(m_cursorPos, m_scrollSet[m_scrollPos]);
					}
				}
				m_lastKeyPressedTime = javaNet.lang.System.currentTimeMillis();
			}
		}
		
		/// <summary>
		/// Cycles LC, UC, FCUC, NUMBERS and back, skipping modes not in m_possibleInputModes; date
		/// mode searches as if it were NUMBERS. With allowed flags 20 (LC and NUMBERS) and mode LC,
		/// UC and FCUC are skipped and NUMBERS is returned. If no mode in the cycle is allowed, the
		/// current mode stays.
		/// </summary>
		private int nextPossibleInputMode()
		{
			int pos = - 1;
			int searchPos = m_inputMode == INPUT_DATE ? INPUT_NUMBERS : m_inputMode;
			int start = searchPos;
			do 
			{
				if (searchPos == INPUT_LETTERS_LC)
					pos = INPUT_LETTERS_UC;
				else if (searchPos == INPUT_LETTERS_UC)
					pos = INPUT_LETTERS_FCUC;
				else if (searchPos == INPUT_LETTERS_FCUC)
					pos = INPUT_NUMBERS;
				else
					pos = INPUT_LETTERS_LC;
				
				if ((pos & m_possibleInputModes) != 0)
					break;
				searchPos = pos;
			}
			while (searchPos != start);
			return (pos & m_possibleInputModes) != 0 ? pos : m_inputMode;
		}
		
		/// <summary>
		/// On BB portrait input, key code 137 becomes '#', and 128 (or 130 when BBPortrait7130 is
		/// set) becomes '*'. Other keys pass through unchanged.
		/// </summary>
		private static int BBReMapKey(int key)
		{
			// remap keys for BB Portrait input usage
			// (applies to 8700 and Dakota as well as 9700)
			if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
			{
				if (key == 137)
					return '#';
				
				if (key == (com.yahoo.go.util.PhoneConstants.BBPortrait7130?130:128))
					return '*';
			}
			
			return key;
		}
		/// <summary>
		/// Maps the key at position i of the table to the digit i, so ' ' gives '0' and 'E' gives
		/// '1'; other keys pass through. Only these exact codes match, so lowercase letters other
		/// than the space are unaffected.
		/// </summary>
		private static int mapBBMultiTapKey(int key)
		{
			// adjust BB Portrait KEY codes for multi-tap keys
			int[] lowerKeys = new int[]{' ', 'E', 'T', 'U', 'D', 'G', 'J', 'C', 'B', 'M'};
			for (int i = 0; i < lowerKeys.Length; i++)
			{
				if (lowerKeys[i] == key)
				{
					return '0' + i;
				}
			}
			
			return key;
		}
		
		/// <summary>added for BB</summary>
		/// <param name="key">
		/// </param>
		/// <returns>
		/// </returns>
		private static bool isBBMultiTapKey(int key)
		{
			switch (key)
			{
				
				case 'a': 
				
				case 'q': 
				
				case 'l': 
				
				case 'o': 
				
				case 'y': 
				
				case 'z': 
					
					return true;
				
				
			}
			return false;
		}
		
		/// <summary>
		/// Digits give indices 0 to 9, and the listed letters give 10 to 14, with y and z sharing
		/// 14. '*' gives 15 unless BBPortrait7130 is set, and anything else gives -1. All of these
		/// fit the 16-entry table that setupInputFields allocates for BB portrait.
		/// </summary>
		private static int getBBPortraitKeyIndex(int key)
		{
			int index = - 1;
			switch (key)
			{
				
				//multitap keys
				case '*': 
					if (!com.yahoo.go.util.PhoneConstants.BBPortrait7130)
						index = 15;
					break;
				
				case 'a': 
					index = 12;
					break;
				
				case 'q': 
					index = 10;
					break;
				
				case 'o': 
					index = 11;
					break;
				
				case 'l': 
					index = 13;
					break;
				
				case 'y': 
					index = 14;
					break;
				
				case 'z': 
					index = 14;
					break;
				
				default: 
					if (key >= '0' && key <= '9')
						index = key - '0';
					break;
				
			}
			return index;
		}
		/// <summary>
		/// Index into s_charSetsX: '0' to '9' give 0 to 9, '*' gives 10, '#' gives 11, and other
		/// keys give -1. BB portrait uses its own mapping instead.
		/// </summary>
		private static int getKeyIndex(int key)
		{
			//handle U abd I as alias for * and # due to backward compatibility reasons
			if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
				return getBBPortraitKeyIndex(key);
			
			if (key == '*')
				return 10;
			
			if (key == '#')
				return 11;
			
			if (key >= '0' && key <= '9')
				return key - '0';
			return - 1;
		}
		
		/// <summary>
		/// Returns the lowercase charset (entry 0) or the uppercase one (entry 1) for the key; FCUC
		/// picks by useUpperCase. Other modes, keys without an index and missing table entries give
		/// null.
		/// </summary>
		private static string getCharset(int mode, int key, bool useUpperCase)
		{
			string charSet = null;
			string[] keyCharSets = null;
			int keyIndex = getKeyIndex(key);
			
			if (keyIndex == - 1)
				return charSet;
			if (s_charSetsX != null)
				keyCharSets = s_charSetsX[keyIndex];
			if (keyCharSets != null)
			{
				switch (mode)
				{
					
					case INPUT_LETTERS_LC: 
						charSet = keyCharSets[0];
						break;
					
					case INPUT_LETTERS_UC: 
						charSet = keyCharSets[1]; //assuming there is only upper characters added to inputmode
						break;
					
					case INPUT_LETTERS_FCUC: 
						if (useUpperCase)
							charSet = keyCharSets[1];
						else
							charSet = keyCharSets[0];
						break;
					
					default: 
						charSet = null;
						break;
					
				}
			}
			else
			{
				charSet = null;
			}
			return charSet;
		}
		
		private static bool isMultiTapKey(int key)
		{
			return false;
		}

		///<summary>added for BB</summary>
		///<param name="key">
		///</param>
		///<returns>
		///</returns>
		private static char mapBBLandscapeNumberInputKeys(int key)
		{
			if (s_asciiDigitsSets == null)
				return (char) 0;
			int index = s_asciiDigitsSets[0].IndexOf((char) key);
			if (index < 0)
			{
				if (key == 'y')
					index = s_asciiDigitsSets[0].IndexOf('z');
				else if (key == 'z')
					index = s_asciiDigitsSets[0].IndexOf('y');
			}
			if (index >= 0)
			{
				return (char) ('0' + index);
			}
			index = s_asciiDigitsSets[0].ToUpper().IndexOf((char) key);
			if (index < 0)
			{
				if (key == 'Y')
					index = s_asciiDigitsSets[0].IndexOf('z');
				else if (key == 'Z')
					index = s_asciiDigitsSets[0].IndexOf('y');
			}
			if (index >= 0)
				return (char) ('0' + index);
			if ((key == '#' || s_asciiDigitsSets[1].IndexOf((char) key) >= 0 || s_asciiDigitsSets[1].ToUpper().IndexOf((char) key) >= 0))
				return '#';
			else if ((key == '*' || s_asciiDigitsSets[2].IndexOf((char) key) >= 0 || s_asciiDigitsSets[2].ToUpper().IndexOf((char) key) >= 0))
				return '*';
			else if ((key == '+' || s_asciiDigitsSets[3].IndexOf((char) key) >= 0 || s_asciiDigitsSets[3].ToUpper().IndexOf((char) key) >= 0))
				return '+';
			return (char) 0;
		}
		///<summary> 
		/// added for BB also called indirectly from Keyboard4Screens.java
		///</summary>
		/// <param name="key">
		/// </param>
		/// <param name="state">
		/// </param>
		/// <param name="useUpperCase">
		/// </param>
		/// <returns>
		/// </returns>
		public static char getCharFromKeyCode(int key, int[] state, bool useUpperCase)
		{
			char c = (char) 0;
			
			if (state[STATE_INPUTMODE] == INPUT_NUMBERS)
			{
				if ((key >= '0' && key <= '9'))
				{
					state[0] = - 1;
					c = (char) key;
				}
				else if (com.yahoo.go.util.PhoneConstants.BBLandscapeInput)
				{
					c = mapBBLandscapeNumberInputKeys(key);
				}
			}
			else
			{
				if (isMultiTapKey(key))
				{
					string s = getCharset(state[STATE_INPUTMODE], key, useUpperCase);
					// A different key or an expired delay restarts the cycle at -1, so the
					// increment below lands on index 0.
					if (key != state[STATE_LAST_KEYPRESSED] || javaNet.lang.System.currentTimeMillis() - MILLIS_100_YEARS - state[STATE_LAST_KEYPRESS_TIME] >= s_multitapDelay)
						state[STATE_MULTITAP_POS] = - 1;
					if (s != null && s.Length > 0)
					{
						if (++state[STATE_MULTITAP_POS] >= s.Length)
							state[STATE_MULTITAP_POS] = 0;
						c = s[state[STATE_MULTITAP_POS]];
					}
					else
					{
						state[STATE_MULTITAP_POS] = - 1;
					}
				}
				else
				{
					int newKey = key;
					// Trying to Remap the keys properly for the BB Portrait Interface
					if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
					{
						newKey = BBReMapKey(newKey);
					}
					//non multi tap keys or BB keys
					if (SkinManager.isLetter(newKey))
					{
						if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
							newKey = mapBBMultiTapKey(newKey);
						c = (char) newKey;
					}
				}
			}

			state[STATE_LAST_KEYPRESSED] = key;
			state[STATE_LAST_KEYPRESS_TIME] = (int) (javaNet.lang.System.currentTimeMillis() - MILLIS_100_YEARS);
			return c;
		}
		
		/// <summary>This can be broken more finegranular, it simulates a PDA like behavior:
		/// Inside the array charSets the different charsets for the input method are stored
		/// the last parameter might not be taken if you are within the multitapping duration
		/// 
		/// </summary>
		public virtual void  textKeyPressed(int key, int gameAction)
		{
			// Puts the cursor at the end and, unless the key only moves it, settles timed multitap
			// state through updateText. Keys are then tried in order: BB landscape key 128 opens
			// the native editor; delete removes the character before the cursor and the
			// forward-delete key the one at it; the mode key cycles input modes; number and date
			// modes insert digits or '+'; multitap keys cycle charsets; any other printable
			// non-space key is inserted. Unhandled game actions 19 and 20 move the cursor.
			bool keyHandled = false;
			m_cursorPos = m_text.Length;
			
			m_lastTextKey = key;
			// don’t update text if only the cursor is moved
			if (gameAction != 19 && gameAction != 20)
				updateText();
			m_keyPressed = true;
			// BB59xx skinui key mappings (pos 1)
			if (com.yahoo.go.util.PhoneConstants.BBLandscapeInput)
			{
				if (key == 128)
				{
					switchToNativeInput();
					keyHandled = true;
				}
			}
			
			if (!keyHandled)
			{
				if (key == s_keyDelete)
				{
					setMultitapModeOff();
					//remove either cursor or active Element popup
					if (m_cursorPos > 0)
					{
						m_cursorPos--;
						m_text.deleteCharAt(m_cursorPos);
						if (m_obs != null)
							m_obs.LEC_stringChanged(m_text.ToString());
					}
					
					m_multitapMode = false;
					keyHandled = true;
				}
				else
					if (com.yahoo.go.util.PhoneConstants.DelkeyNotBackspace != 0 && com.yahoo.go.util.PhoneConstants.DelkeyNotBackspace == key)
				{
					setMultitapModeOff();
					if (m_cursorPos < m_text.Length)
					{
						m_text.deleteCharAt(m_cursorPos);
						if (m_obs != null)
						{
							m_obs.LEC_stringChanged(m_text.ToString());
						}
					}
					
					m_multitapMode = false;
					keyHandled = true;
				}
				else if (key == s_keyMode && ! com.yahoo.go.util.PhoneConstants.DeviceHasAsciiKeyboard)
				{ 
					//set:item:ABC/abs/123
					setInputMode(nextPossibleInputMode());
					keyHandled = true;
				}
				else if (m_inputMode == INPUT_NUMBERS || (m_inputMode == INPUT_DATE && m_text.Length < m_maxLength))
				{
					int d = -1;
					if (com.yahoo.go.util.PhoneConstants.BBLandscapeInput)
					{
						// trying to remap the keys properly for BB landscape interface
						char newKey = mapBBLandscapeNumberInputKeys(key);
						if (newKey != 0)
							key = newKey;
					}
					
					// Digits are taken only when no 0-hold is running. The first 0 in hold-capable
					// mode is still inserted here, and the block below starts the hold timer.
					if ((key >= '0' && key <= '9') && (m_Num0LongHoldStart == 0))
					{
						if (m_text.Length < m_maxLength)
						{
							d = key - '0';
							m_text.insert(m_cursorPos, d);
							m_cursorPos ++;

							m_multitapMode = false;
							//set this old behavior for INPUT_NUMBERS, because the ML2005 code 
							//needs it
							if (m_obs != null)
								m_obs.LEC_stringChanged(m_text.ToString());
						}
						keyHandled = true;
					}
					else if (key == '*'
						|| com.yahoo.go.util.PhoneConstants.DeviceHasAsciiKeyboard && key == '+')
					{
						m_text.insert(m_cursorPos, "+");
						m_cursorPos ++;
						m_multitapMode = false;
						keyHandled = true;
					}
					// A repeated 0 arriving more than HOLD_IN_NUMBER_MODE_DELAY ms after the first
					// press turns the last character into '+' and clears the timer. Repeats before
					// that add nothing.
					if (com.yahoo.go.util.PhoneConstants.SupportsHoldInNumberMode && key == '0')
					{
						if (m_Num0LongHoldStart == 0) 
						 {
							m_Num0LongHoldStart = javaNet.lang.System.currentTimeMillis();   
		   				 }
						else
							if (javaNet.lang.System.currentTimeMillis() - m_Num0LongHoldStart > HOLD_IN_NUMBER_MODE_DELAY)
								{
									m_text.setCharAt(m_text.Length - 1, '+');           
									m_Num0LongHoldStart = 0;
		    					}
					}
				}
				else if (isMultiTapKey(key))
				{
					// A new key commits any pending character and starts that key's charset at
					// m_multitapPos. A repeat within s_multitapDelay rotates the pending character
					// in place, wrapping to the first. A repeat after the delay inserts a new
					// character.
					if (key != m_charSetKey)
					{
						//set mode off, get new charset and set it back on
						setMultitapModeOff();
						
						m_charSetKey = key;
						updateCharset(m_inputMode, m_charSetKey);
						
						if ((m_charSet != null && m_charSet.Length > 0) && m_text.Length < m_maxLength)
						{
							m_text.insert(m_cursorPos, m_charSet[m_multitapPos]);
							m_multitapMode = true;
							if (m_fireTextChangedDuringMultitap && m_obs != null)
								m_obs.LEC_stringChanged(m_text.ToString());
						}						
					}
					else if (((long) ((javaNet.lang.System.currentTimeMillis() - m_lastKeyPressedTime))) < s_multitapDelay)
					{
						// same key: apply next character in charset (rotate)
						// same key within multi tap time
						if ((m_charSet != null && m_charSet.Length > 0))
						{
							if (++m_multitapPos >= m_charSet.Length)
								m_multitapPos = 0;
							if (m_text.Length < m_maxLength)
							{
								m_text.setCharAt(m_cursorPos, m_charSet[m_multitapPos]);
								if (m_fireTextChangedDuringMultitap && m_obs != null)
									m_obs.LEC_stringChanged(m_text.ToString());
								m_multitapMode = true;
							}
						}
						else
						{
							m_multitapPos = 0;
						}
					}
					else if ((m_charSet != null && m_charSet.Length > 0) && m_text.Length < m_maxLength)
					{
						// key + same key after multi tap time: use first character
						m_text.insert(m_cursorPos, m_charSet[m_multitapPos]);
						m_multitapMode = true;
					}
					m_lastKeyPressedTime = javaNet.lang.System.currentTimeMillis();
					keyHandled = true;
				}
				else
				{
					//rearrange the jkl123 keys to the phone position
					if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
					{
						key = BBReMapKey(key);
					}
					// must be a char or backspace: (as soon as the delete key is different on some phones)
					if (key > 0 && !char.IsControl((char) key) && key != 32)
					{
						m_scrollPos = 0;
						int c2d = key;
						if (com.yahoo.go.util.PhoneConstants.BBPortraitInput)
						{
							c2d = mapBBMultiTapKey(key);
						}
						if (m_text.Length < m_maxLength)
						{
							m_text.insert(m_cursorPos, (char)c2d);
							if (m_obs != null)
								m_obs.LEC_stringChanged(m_text.ToString());
							m_multitapMode = false;
							// With an ASCII keyboard and a scroll wheel, the typed letter selects
							// the scroll set that setScrollLetter later cycles.
							if (com.yahoo.go.util.PhoneConstants.DeviceHasAsciiKeyboard && com.yahoo.go.util.PhoneConstants.EnableScrollWheelInput)
							{
								updateCharset(m_inputMode, key);
							}
							m_cursorPos ++;
						}
						
						m_lastKeyPressedTime = javaNet.lang.System.currentTimeMillis();
						keyHandled = true;
					}
				}
			}
			
			if (!keyHandled && gameAction != 0)
			{
				// something else, interpret game action
				if (gameAction == 19)
				{
					setMultitapModeOff();
					if (m_cursorPos > 0)
						m_cursorPos--;
				}
				else if (gameAction == 20)
				{
					// Moving right during multitap only commits the pending character, which
					// already advances the cursor.
					if (m_multitapMode)
					{
						setMultitapModeOff();
					}
					else
					{
						if (m_cursorPos < m_text.Length)
							m_cursorPos++;
					}
				}
			}
			m_lastKeyPressedTime = javaNet.lang.System.currentTimeMillis();
		}
		
		/// <summary>
		/// First commits any pending multitap character, then cuts the text to m_maxLength (abcdefg
		/// with length 5 becomes abcde) and puts the cursor at the end. While focused, the platform
		/// text box also gets the text.
		/// </summary>
		public override void  setText(string text)
		{
			setMultitapModeOff();
			if (text.Length > m_maxLength)
				m_text = new javaNet.lang.StringBuffer((javaNet.lang.String) text.Substring(0, m_maxLength));
			else
				m_text = new javaNet.lang.StringBuffer((javaNet.lang.String) text);
			m_cursorPos = m_text.Length;
			if (m_focused)
				m_WMEditHelper.SetText(text);
		}
		
		public override string getText()
		{
			return m_text.ToString();
		}
		
		//WARNING: This method may return a wrong String if called from another thread than the main thread as this method is not synchronized.
		public virtual string getTextForLRU()
		{
			// During multitap the last character is the pending one and is left out, except that a
			// one-character text is returned whole.
			if (m_multitapMode)
			{
				if (m_text.Length == 1)
					return m_text.ToString();
				if (m_text.Length >= 2)
					return m_text.ToString().Substring(0, (m_text.Length - 1) - (0));
				return "";
			}
			
			return m_text.ToString();
		}
		
		/// <summary>
		/// Letter modes reload the charset of the active key so its case follows the new mode.
		/// Number and date modes commit any pending multitap character first. Other values are
		/// ignored.
		/// </summary>
		public virtual void setInputMode(int mode)
		{
			switch (mode)
			{
				
				case INPUT_LETTERS_UC: 
				
				case INPUT_LETTERS_FCUC: 
				
				case INPUT_LETTERS_LC: 
					m_inputMode = mode;
					updateCharset(m_inputMode, m_charSetKey);
					break;
				
				case INPUT_NUMBERS: 
				
				case INPUT_DATE: 
					setMultitapModeOff();
					m_inputMode = mode;
					break;
				
				default: 
					break;
				
			}
		}
		
		//stop multitap mode and go one character forth
		private void  setMultitapModeOff()
		{
			// Does nothing outside multitap mode, so callers may call it unconditionally. The
			// pending character stays in the text.
			if (m_multitapMode)
			{
				m_cursorPos ++;
				m_multitapPos = 0;
				m_multitapMode = false;
				m_charSet = null;
				m_charSetKey = - 1;
			}
		}
		
		//returns true if next user input should be an upper case character
		private bool useUpperCase()
		{
			// True at the start of the text and after a tab, newline, space or period.
			if (m_cursorPos == 0)
				return true;
			if (m_cursorPos - 1 < m_text.Length)
			{
				char c = m_text.charAt(m_cursorPos - 1);
				switch (c)
				{
					
					
					case '\t': 
					
					
					case '\n': 
					
					
					case ' ': 
					
					
					case '.': 
						return true;
					
				
				}
			}
			return false;
		}
		
		/// <summary>
		/// With a scroll wheel and an ASCII keyboard, a to z and A to Z choose scroll sets 0 to 25,
		/// and the method returns without touching m_charSet. With a scroll wheel alone, the key
		/// index picks the scroll set. The charset then follows the key and the case rule, and keys
		/// without an index clear m_charSet.
		/// </summary>
		private void  updateCharset(int mode, int key)
		{
			int charIndex = getKeyIndex(key);
			if (charIndex != - 1 
				|| (com.yahoo.go.util.PhoneConstants.EnableScrollWheelInput && com.yahoo.go.util.PhoneConstants.DeviceHasAsciiKeyboard))
			{
				if (com.yahoo.go.util.PhoneConstants.EnableScrollWheelInput)
				{
					if (com.yahoo.go.util.PhoneConstants.DeviceHasAsciiKeyboard)
					{
						if (key > 96 && key < 123)
						{ 
							// a to z
							charIndex = key - 'a';
						}
						else if (key > 64 && key < 91)
						{
							// A to Z
							charIndex = key - 'A';
						}
						else
						{
							// none of the above, return.
							charIndex = - 1;
						}
						if (charIndex > - 1 && s_scrollSets != null && charIndex < s_scrollSets.Length)
						{
							m_charSetKey = key;
							m_scrollSet = s_scrollSets[charIndex];
						}
						return ;
					}
					else
					{
						if (s_scrollSets != null && charIndex < s_scrollSets.Length)
							m_scrollSet = s_scrollSets[charIndex];
					}
				}
				m_charSet = getCharset(m_inputMode, key, useUpperCase());
			}
			else
			{
				m_charSet = null;
			}
		}
		
		public override bool isSelectable()
		{
			return m_selectable;
		}
		
		public virtual void setSelectable(bool isSelectable)
		{
			m_selectable = isSelectable;
		}
		
		/// <summary>
		/// Only Layout parents are remembered, weakly, for focus navigation in onKeyPressed.
		/// </summary>
		public override void  setParent(Component parent)
		{
			base.setParent(parent);
			if (parent is Layout)
			{
				m_parentLayout = new com.yahoo.go.util.RallaLinWeakReference(parent);
			}
		}
		
		/// <summary>
		/// The call key goes to the observer only when the observer is also a command listener;
		/// returns whether it did.
		/// </summary>
		public override bool handleCallKey()
		{
			if (m_obs is com.yahoo.go.app.ICommandListener)
			{
				((com.yahoo.go.app.ICommandListener) m_obs).handleCallKey();
				return true;
			}
			return false;
		}
		
		public override void  handleDeleteKey()
		{
		}
		
		public override bool isFocusable()
		{
			// Focusable only when command logic is set and INPUT_NO_INPUT is not.
			return m_cmdLogic != null && (m_possibleInputModes & INPUT_NO_INPUT) == 0;
		}
		
		/// <summary>
		/// Animation 0 covers the input box below the label and tip, the area paintAnim redraws;
		/// other ids get -1 coordinates.
		/// </summary>
		public override int[] getAnimationCoordinates(int id)
		{
			if (id == 0)
			{
				int nFrameOffset = calculateFrameOffset();
				return new int[]{m_x, m_y + nFrameOffset, m_width, nFrameHeight};
			}
			return new int[]{- 1, - 1, - 1, - 1};
		}
		
		/// <summary>
		/// Flips the blink phase when the field is focused, blinking is active, and either more
		/// than 750 ms have passed or this is the first call (-1). Every path returns true, so each
		/// frame is drawn.
		/// </summary>
		public override bool prepareAnimationFrame(int id, long time_since_last_call)
		{
			if (id == 0)
			{
				if (m_focused && m_blinking_start != (long) - 1)
				{
					if (time_since_last_call > 750 || time_since_last_call == - 1)
					{
						m_blinking_on = !m_blinking_on;
						return true;
					}
				}
				return true;
			}
			return true;
		}
		
		/// <returns>Returns the m_cursorPos.</returns>
		public virtual int getCursorPos()
		{
			return m_cursorPos;
		}
		
		/// <returns>Returns the length of the text.</returns>
		public virtual int getTextLength()
		{
			
			return m_text.Length;
		}
		
		public virtual int getFlags()
		{
			return this.m_flags;
		}
		
		public virtual int getPureInputWidth()
		{
			return m_pureInputWidth;
		}
		
		/// <summary>
		/// Reads exactly 8 digit characters from text that isValidDateString accepts and
		/// accumulates each by the mask letter at its position. Mask ddmmyyyy and text 07030123
		/// give {7, 3, 123}. Returns null for text that fails the check.
		/// </summary>
		public static int[] getDateFromText(string text)
		{
			if (com.yahoo.go.util.Util.isValidDateString(text, s_dateMask))
			{
				try 
				{
					int day = 0, month = 0, year = 0;
					int[] nums = new int[8];
					for (int i = 0; i < 8; i++)
						nums[i] = (text[i] - '0');
					for (int i = 0; i < 8; i++)
					{
						if (s_dateMask[i] == 'd')
							day = day * 10 + nums[i];
						else if (s_dateMask[i] == 'm')
							month = month * 10 + nums[i];
						else if (s_dateMask[i] == 'y')
							year = year * 10 + nums[i];
					}
					return new int[]{day, month, year};
				}
				catch (System.FormatException e)
				{
				// nothing to do
				}
			}
			return null;
		}

		/// <summary>
		/// The reverse of getDateFromText: writes two digits of day, two of month and four of year
		/// where the mask has d, m and y. Day 7, month 3 and year 123 under ddmmyyyy give 07030123.
		/// Other mask characters add nothing.
		/// </summary>
		public static string setTextFromDate(int day, int month, int year)
		{
			javaNet.lang.StringBuffer text = new javaNet.lang.StringBuffer();
			int div = 10;
			int monthDiv = 10;
			int yearDiv = 1000;
			for (int i = 0; i < s_dateMask.Length; i++)
			{
				if (s_dateMask[i] == 'd')
				{
					text.append(day / div);
					day %= div;
					div /= 10;
				}
				else if (s_dateMask[i] == 'm')
				{
					text.append(month / monthDiv);
					month %= monthDiv;
					monthDiv /= 10;
				}
				else if (s_dateMask[i] == 'y')
				{
					text.append(year / yearDiv);
					year %= yearDiv;
					yearDiv /= 10;
				}
			}
			return text.ToString();
		}
		
		/// <summary>
		/// Returns the current input mode, not the constructor flags.
		/// </summary>
		public virtual int getEditStyles()
		{
			return this.m_inputMode;
		}
		
		/// <summary>
		/// When false, multitap rotations do not notify the observer; commits still do.
		/// </summary>
		protected internal bool m_fireTextChangedDuringMultitap = true;
		
		public virtual void  enableFireTextChangedDuringMultitap(bool bEnable)
		{
			m_fireTextChangedDuringMultitap = bEnable;
		}
		
		/// <summary>
		/// A release inside the search button, tested in coordinates relative to the control,
		/// focuses the field and simulates a press and release of the center soft key. Other
		/// releases go to the base class.
		/// </summary>
		public override bool onPointerReleased(int x, int y)
		{
			if ((m_flags & FLAG_SEARCHBUTTON) != 0)
			{
				if (com.yahoo.go.util.Util.ptInRect(x - m_x, y - m_y, 
					m_leftMargin + m_pureInputWidth, 
					nFrameOffset, 
					m_width - m_pureInputWidth, 
					nFrameHeight))
				{
					setFocus(Component.s_currentFocus);
					SkinManager.inst().keyPressed(SkinMenuBar.KEY_SOFT_CENTER);
					SkinManager.inst().keyReleased(SkinMenuBar.KEY_SOFT_CENTER);
					return true;
				}
			}
			return base.onPointerReleased(x, y);
		}
	}
}
