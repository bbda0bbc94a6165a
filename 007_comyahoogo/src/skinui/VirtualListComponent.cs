/*
 * Shows address-book entries as a scrolling list below a fixed header that holds a mode switcher
 * and a search edit field. Entries come from AddressbookStorage, matched on the search text and
 * the filter value of the current sort mode, and can be narrowed further by a per-entry field
 * check. Painting draws only the rows that overlap the window set by m_scrollPos. Keys, commands
 * and selection-interface callbacks change m_current and m_headerSelected, then bring the row into
 * view, refresh the commands and redraw. The commands offered depend on m_commandMode and on
 * whether the search field is active, and the list position can be saved as a five-element array
 * and passed back to the constructor.
 */
using System;
namespace com.yahoo.go.skinui
{
	
	using Command = javax.microedition.lcdui.Command;
	using Displayable = javax.microedition.lcdui.Displayable;
	using Graphics = javax.microedition.lcdui.Graphics;
	
	using com.yahoo.go.app;
	using AddressbookStorage = com.yahoo.go.pim.AddressbookStorage;
	using IconManager = com.yahoo.go.app.IconManager;
	using Util = com.yahoo.go.util.Util;
	using PhoneConstants = com.yahoo.go.util.PhoneConstants;
	using Vector = javaNet.util.Vector;
	
	/// <summary>
	/// All rows are painted by one shared renderer instead of child components, and the header is
	/// the Layout's fixed component.
	/// </summary>
	public class VirtualListComponent:Layout, ILineEditControlObserver, IKeyListener
	{
		/// <summary>
		/// Indices into the state array built by getCurrentState and read by the constructor;
		/// ARRAY_LENGTH_LIST_MODE is its required length, and any other length makes the
		/// constructor start from defaults.
		/// </summary>
		public const int LIST_MODE_FILTER = 0;
		public const int LIST_MODE_CFG = 1;
		public const int LIST_MODE_DISPLAY_MODE = 2;
		public const int LIST_MODE_SELECTED_OFFSET = 3;
		public const int LIST_MODE_SCROLL_POS = 4;
		public const int ARRAY_LENGTH_LIST_MODE = 5;
		/// <summary>
		/// Indices into a sort-mode triple: the switcher label (positive values are string-table
		/// ids, negative ones group numbers), the filter passed to findMatchingEntries, and the
		/// renderer style.
		/// </summary>
		public const int CFG_LABEL = 0;
		public const int CFG_FILTER = 1;
		public const int CFG_STYLE = 2;
		/// <summary>
		/// Values for m_commandMode; they pick the selection command in the constructor and the
		/// command sets in getCommands and LEC_getCommands.
		/// </summary>
		public const int COMMANDS_ADDRESSBOOK = 0;
		public const int COMMANDS_MESSENGER = 1;
		public const int COMMANDS_EMAIL = 2;
		public const int COMMANDS_MERGE = 3;
		public const int COMMANDS_PHONE = 4;
		/// <summary>
		/// Runs first in the full constructor; the storage must be set before the state handling
		/// compares display formats.
		/// </summary>
		private void  InitBlock()
		{
			m_storage = AddressbookStorage.getInstance();
			m_textEmptyList = Str.t[334];
		}
		/// <summary>
		/// Convenience constructor: only MODE_ALL, no extra field filter, and a fixed edit-field
		/// label.
		/// </summary>
		public VirtualListComponent(object[] state, int commandMode):this((int[][]) null, state, (int[]) null, Str.t[503], commandMode)
		{
		}
		/// <summary>
		/// Command id and action that mark selection of an entry; when a command matches
		/// m_selectionCommand, commandAction2 hands the selected row to the layout listener, and -1
		/// turns that branch off.
		/// </summary>
		private int m_selectionCommand = - 1;
		private int m_selectionAction = - 1;
		/// <summary>
		/// Id of the pending one-shot image-request timer task, or -1 when none has been
		/// registered.
		/// </summary>
		private int m_taskID = - 1;
		public int m_commandMode = 0;
		/// <summary>
		/// Entry remembered at the last explicit selection, so findEarlierSelection can look it up
		/// after the search text is cleared.
		/// </summary>
		private object m_priorSelection = null;
		public VirtualListComponent(int[][] modes, object[] state, int[] slowFilter, string editFieldLabel, int commandMode)
		{
			InitBlock();
			m_commandMode = commandMode;
			// A null or empty mode list falls back to MODE_ALL, so m_availableSortModes[0] always
			// exists.
			if (modes == null || modes.Length == 0)
				m_availableSortModes = new int[][]{MODE_ALL};
			else
				m_availableSortModes = modes;
			// Key events in the header come back to this component through the listener, and the
			// header is set as the fixed component so it is laid out above the rows.
			m_header = new SwitcherControl();
			m_header.setKeyListener(this);
			m_header.setParent(this);
			m_header.m_updateContentOnToggle = false;
			m_header.setSwitch(1);
			m_headerLec = new LineEditControl(50, "", 20);
			m_headerLec.setEmptyText(editFieldLabel);
			m_headerLec.setCommandHandling(null, this);
			m_headerLec.setObserver(this);
			// Text changes fire on every multitap step too, so LEC_stringChanged refilters the
			// list as each key is pressed.
			m_headerLec.enableFireTextChangedDuringMultitap(true);
			m_header.setComponent2(m_headerLec);
			setFixedComponent(m_header);

			// Saved state is used only if it has exactly five elements; otherwise the list starts
			// at the top with no filter.
			if (state == null || state.Length != ARRAY_LENGTH_LIST_MODE)
			{
				m_currentFilter = "";
				m_currentSortMode = m_availableSortModes[0];
				m_current = 0;
				m_scrollPos = 0;
				m_headerSelected = false;
			}
			else
			{
				m_currentFilter = (string) state[LIST_MODE_FILTER];
				m_currentSortMode = (int[]) state[LIST_MODE_CFG];
				m_current = ((javaNet.lang.Integer) state[LIST_MODE_SELECTED_OFFSET]).intValue();
				m_scrollPos = ((javaNet.lang.Integer) state[LIST_MODE_SCROLL_POS]).intValue();
				// The saved row and scroll are dropped if the scroll was 0, if the mode is not
				// MODE_ALL, MODE_STATUS or MODE_VITALITY, or if the storage display format differs
				// from the saved one.
				if (m_scrollPos == 0 || (!isModeEqual(m_currentSortMode, MODE_ALL) && !isModeEqual(m_currentSortMode, MODE_STATUS) && !isModeEqual(m_currentSortMode, MODE_VITALITY)) || m_storage.getDisplayFormat() != ((javaNet.lang.Integer) state[LIST_MODE_DISPLAY_MODE]).intValue())
				{
					m_current = 0;
					m_scrollPos = 0;
					m_headerSelected = false;
				}
				// A non-empty saved filter is put back into the edit field, so the text shown
				// matches the filtered entries.
				if (m_currentFilter.Length > 0)
				{
					m_headerLec.setText(m_currentFilter);
					m_headerSelected = false;
				}
			}
			m_renderer = new VirtualListRendererComponent(m_currentSortMode[CFG_STYLE], true);
			
			m_slowFilterFields = slowFilter;
			// Loads the entries without a redraw; this must come before the scroll computations,
			// which use size().
			updateData(m_currentFilter, m_currentSortMode, false);
			// Total content height in pixels, e.g. 30 entries with 40-pixel rows give 1200.
			m_scrollTotal = size() * getItemHeight();
			m_scrollPos = System.Math.Min(m_scrollPos, m_scrollTotal - m_scrollVisible);
			m_scrollVisible = RallaLin.s_navContent.getContentHeight();
			
			// Default selection command and action; the switch below overrides them for every mode
			// except messenger.
			m_selectionCommand = 134217728;
			m_selectionAction = 1021;
			
			switch (m_commandMode)
			{
				
				case COMMANDS_EMAIL: 
				case COMMANDS_PHONE: 
					m_selectionCommand = 134217728;
					m_selectionAction = 1027;
					break;
				
				case COMMANDS_ADDRESSBOOK: 
					m_selectionCommand = 65558;
					m_selectionAction = 1000; // not used
					break;
				
				case COMMANDS_MERGE: 
					m_selectionCommand = 66370;
					break;
				}
			
			// Adds twice the margin to the header's fixed area.
			m_fixedAreaExtraSpace = 2 * m_margin;
			setSwitcherOptions();
		}
		
		/// <summary>
		/// Rebuilds the switcher labels from m_availableSortModes and selects the option equal to
		/// the current sort mode, or option 0 when none matches.
		/// </summary>
		private void  setSwitcherOptions()
		{
			int selectedIdx = 0;
			string[] names = new string[m_availableSortModes.Length];
			for (int i = 0; i < m_availableSortModes.Length; ++i)
			{
				// build name array
				int[] mode = m_availableSortModes[i];
				if (isModeEqual(mode, m_currentSortMode))
				{
					selectedIdx = i;
				}
				
				int id = mode[CFG_LABEL];
				// Positive labels are string-table ids; negative labels are group modes from
				// addGroupFilters, resolved by getTextForFilter.
				if (id > 0)
				{
					// str id
					names[i] = Str.t[id];
				}
				else
				{
					names[i] = getTextForFilter(id);
				}
			}
			
			m_header.setOptions(names);
			m_header.selectOption(selectedIdx);
		}
		
		/// <summary>
		/// Passes the UID to the renderer as a string, or null for a null UID.
		/// </summary>
		public virtual void  makeUnselectable(com.yahoo.go.pim.UID uid)
		{
			m_renderer.makeUnselectable(uid == null?null:uid.ToString());
		}
		
		/// <summary>
		/// Debounces image fetching: each call cancels the pending task and registers a new one, so
		/// icons are requested once, 1000 ms after the last selection or key change.
		/// </summary>
		private void  queueImageFetchTask()
		{
			if (m_taskID != - 1)
			{
				UITimerThread.cancelTask(m_taskID);
			}
			
			m_taskID = UITimerThread.registerOneTimeTask(this, 1000, TIMER_TYPE_IMAGEREQUEST);
		}
		
		/// <summary>
		/// Runs the base timer handling first, then requests the queued icons when the user data is
		/// the image-request marker, compared by reference.
		/// </summary>
		public override void  executeTimer(object[] userdata)
		{
			base.executeTimer(userdata);
			
			if (userdata == TIMER_TYPE_IMAGEREQUEST)
			{
				IconManager.requestQueuedIcons(true);
			}
		}
		/// <summary>
		/// Empty override: the list draws no text marker.
		/// </summary>
		public override void  drawTextMarker(Graphics g)
		{
		}
		
		/// <summary>
		/// Sort modes as label, filter and style triples; isModeEqual compares all three values.
		/// </summary>
		public static readonly int[] MODE_ALL = new int[]{882, 0, 1};
		public static readonly int[] MODE_VITALITY = new int[]{885, 1024, 0};
		public static readonly int[] MODE_STATUS = new int[]{884, 2048, 3};
		public static readonly int[] MODE_YID = new int[]{930, 260, 9};
		/// <summary> Extra sort modes for selection mode</summary>
		public static readonly int[] MODE_SELECTION_PHONENUMBERS = new int[]{883, 0, 6};
		/// <summary>
		/// Shares its label with MODE_ALL but differs in filter and style, so isModeEqual treats
		/// the two as different modes.
		/// </summary>
		public static readonly int[] MODE_SELECTION_EMAIL = new int[]{882, 8, 8};
		/// <summary> Fields required to compute commands.</summary>
		private static readonly int[] FIELDS_TYPE_DETECTION_FOR_COMMANDS = new int[]{1, 21, 22, 45, 20};
		/// <summary>
		/// Group names shared by all instances; the label -n of a group mode maps to
		/// s_groupNames[n-1].
		/// </summary>
		private static string[] s_groupNames = new string[]{};
		private AddressbookStorage m_storage;
		private SwitcherControl m_header;
		private LineEditControl m_headerLec;
		private VirtualListRendererComponent m_renderer;
		private int[][] m_availableSortModes;
		private int[] m_currentSortMode; // current filter and sort mode
		private string m_currentFilter;
		private object[] m_currentEntries;
		private bool m_headerSelected;
		private int[] m_slowFilterFields;
		private string m_textEmptyList;
		/// <summary>
		/// Static flag set by markDirty; the next paint2 of any instance reloads its entries and
		/// clears the flag.
		/// </summary>
		private static bool isDirty = false;
		
		/// <summary>
		/// Replaces the sort modes with MODE_YID followed by one mode per group name, then
		/// refreshes the switcher and the entries.
		/// </summary>
		public virtual void  addGroupFilters(string[] names)
		{
			lock (m_availableSortModes)
			{
				int len = names.Length;
				int[][] modes;
				int i;
				int id, idWithFlags;
				
				// first one is fixed
				modes = new int[1 + len][];
				modes[0] = MODE_YID;
				for (i = 0; i < len; ++i)
				{
					// create an entry for each group name
					id = i + 1;
					// The group number goes into the upper 16 bits of the filter; e.g. the second
					// name gets id 2, filter 257 | 131072 = 131329 and label -2.
					idWithFlags = id << 16 & (unchecked((int) 0xffff0000));
					modes[1 + i] = new int[]{- id, 257 | idWithFlags, 9};
				}
				m_availableSortModes = modes;
				// The names are stored together with the modes, so getTextForFilter can resolve
				// the new negative labels.
				s_groupNames = names;
			}
			setSwitcherOptions();
			updateData(m_currentFilter, m_currentSortMode, false);
		}
		
		/// <summary>
		/// Maps a group label back to its name: -1 (or 1) gives s_groupNames[0].
		/// </summary>
		private string getTextForFilter(int id)
		{
			if (id < 0)
			{
				id = - id;
			}
			return s_groupNames[id - 1];
		}
		
		public override void  paint(Graphics g)
		{
			paint2(g);
		}
		
		/// <summary>
		/// Paints the header, then the visible rows clipped below it, then the scroll bars with the
		/// caller's clip restored; exceptions thrown while painting are swallowed, and afterwards
		/// an image-request task is registered if none is pending.
		/// </summary>
		private void  paint2(Graphics g)
		{
			try
			{
				// Reloads first, so the rows painted reflect storage changes flagged by markDirty.
				if (isDirty)
				{
					updateData(false);
				}
				
				if (m_headerSelected)
				{
					m_headerLec.selected();
				}
				else
				{
					m_headerLec.unselected();
				}
				
				if (m_fixedComponent != null)
				{
					g.translate(m_fixedComponent.m_x - g.getTranslateX(), m_fixedComponent.m_y - g.getTranslateY());
					m_fixedComponent.paint(g);
				}
				
				g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
				
				// save clip here; scroll bars will overpaint and destroy it ...
				int clipX = g.getClipX();
				int clipY = g.getClipY();
				int clipW = g.getClipWidth();
				int clipH = g.getClipHeight();
				
				// The row clip ends at the smaller of the caller's clip bottom and the visible
				// scroll height.
				int y2 = clipH + clipY;
				int bottomConstraint = (y2 < m_scrollVisible?y2:m_scrollVisible);
				g.setClip(0, m_fixedArea, m_width, bottomConstraint);
				lpaint(g);
				
				g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
				
				// paint scroll bars
				g.setClip(clipX, clipY, clipW, clipH);
				if (m_scrollTotal > m_scrollVisible && m_bScrollBar && !m_bScrollerForbid)
				{
					if (s_hasPen == true)
					{
						drawScrollBarsPen(g);
					}
					else
					{
						drawScrollBars(g);
					}
				}
			}
			catch (System.Exception)
			{
			}
			
			// Registers only when no task id is held; queueImageFetchTask also sets m_taskID.
			if (m_taskID == - 1)
			{
				m_taskID = UITimerThread.registerOneTimeTask(this, 1000, TIMER_TYPE_IMAGEREQUEST);
			}
		}
		
		public override void  lpaint(Graphics g)
		{
			lpaint2(g);
		}
		
		/// <summary>
		/// Starts drawing at the row that contains m_scrollPos and shifts it up by the part already
		/// scrolled past; e.g. scroll 100 with 40-pixel rows starts at row 2, 20 pixels above the
		/// header's bottom edge.
		/// </summary>
		private void  lpaint2(Graphics g)
		{
			int offset = m_scrollPos;
			if (size() > 0)
			{
				int itemHeight = getItemHeight();
				int i = offset / itemHeight;
				int max = m_y + m_height;
				int itemOffset = m_y - offset % itemHeight + m_fixedArea;
				
				int len = m_currentEntries.Length;
				for (; i < len; i++)
				{
					// Stops at the first row whose top lies past the component's bottom.
					if (itemOffset >= max)
						break;
					
					g.translate(m_x + m_margin - g.getTranslateX(), itemOffset - g.getTranslateY());
					
					// A row is highlighted only if it is m_current, the search field is not
					// selected, and either the list or its header has focus.
					m_renderer.paintItem(m_currentEntries[i], g, !m_headerSelected && (m_focused || m_header.m_focused) && i == m_current);
					itemOffset += itemHeight;
				} // for
			}
			else
			{
				// empty message
				FTIControl controlEmpty = new FTIControl(m_textEmptyList, null, 2, - 1, 512);
				controlEmpty.setHorizontalAlignment(3);
				// The empty-list message fills the area below the header, inset by the margin on
				// both sides.
				controlEmpty.resize(m_margin, m_y + m_fixedArea, m_width - 2 * m_margin, m_height - m_fixedArea);
				g.translate(controlEmpty.m_x - g.getTranslateX(), controlEmpty.m_y - g.getTranslateY());
				controlEmpty.paint(g);
			}
		}
		
		/// <summary>
		/// Row pitch is the renderer's item height plus the standard layout margin, and every
		/// scroll calculation uses it.
		/// </summary>
		private int getItemHeight()
		{
			return VirtualListRendererComponent.itemHeight() + ResolutionSkinData.LAYOUT_STANDARD_MARGIN;
		}
		/// <summary>
		/// Child management is turned off: rows are painted by the single renderer and never held
		/// as child components.
		/// </summary>
		public override int addChild(Component component)
		{
			return - 1;
		}
		
		public override void  insertChild(Component component, int idx)
		{
		}
		
		public override void  removeChild(int idx)
		{
		}
		
		public override bool removeChild(Component component)
		{
			return false;
		}
		
		public override void  replaceComponent(Component comp, int idx)
		{
		}

		/// <summary>
		/// Prefers the second argument, falls back to the first, and returns null when both are
		/// empty.
		/// </summary>
		public static string getYid(string openYid, string realYid)
		{
			if (!Util.isEmpty(realYid))
			{
				return realYid;
			}
			else if (!Util.isEmpty(openYid))
			{
				return openYid;
			}
			
			return null;
		}
		
		/// <summary>Changes the command set in relation or displayed command mode</summary>
		public override Command[] getCommands()
		{
			
			Command cmdBack = RallaLin.s_cmdBack;
			Command useCmd = null;
			Vector v = new Vector();
			
			// search field cleared?
			string text = m_headerLec.getText();
			// When the search field holds text, the Back slot gets a different command instead of
			// RallaLin.s_cmdBack.
			if (!Util.isEmpty(text))
			{
				cmdBack = PanelController.id2cmd(262157);
			}
			bool notInSelectMode = !m_headerSelected;
			
			// selected an item?
			bool hasYidOrSms = false;
			
			bool listIsEmpty = size() == 0;
			// Entry fields are looked up only when a valid row, not the search field, is selected;
			// if that lookup returns null, the whole method returns null.
			if (!listIsEmpty && !m_headerSelected && m_current > - 1 && m_current < m_currentEntries.Length)
			{
				object[] whois = AddressbookStorage.getInstance().getEntryFields(m_currentEntries[m_current], FIELDS_TYPE_DETECTION_FOR_COMMANDS);
				if (whois == null)
				{
					return null;
				}
				
				// any YIM/YIDS-based cmds
				string yid = getYid((string) whois[1], (string) whois[4]);
				// True when either YID field is non-empty; in messenger mode it adds two commands,
				// provided online status is displayed.
				hasYidOrSms = !Util.isEmpty(yid);
			}
			
			int[] cmdIds;
			CommandEx cmd0;
			
			switch (m_commandMode)
			{
				
				case COMMANDS_MESSENGER: 
					// single command maps, mapped to LEC or list action
					useCmd = PanelController.id2cmd(66189, 1021);
					
					if (notInSelectMode)
					{
                        if ((hasYidOrSms && VirtualListRendererComponent.getDisplayOnlineStatus()))
                        {
                            add(v, 1115);
                            add(v, 711);
                        }
						cmdIds = new int[]{1395, 913};
						cmd0 = new CommandEx(Str.t[18], PanelController.id2cmd(cmdIds), 4, 0, - 1);
						add(v, cmd0);
					}
					break;
				
				case COMMANDS_EMAIL: 
					// single command maps, mapped to LEC or list action
					useCmd = (listIsEmpty?PanelController.id2cmd(66244):PanelController.id2cmd(134217728, 1027));
					break;
				
				case COMMANDS_PHONE: 
					useCmd = (listIsEmpty?PanelController.id2cmd(66245):PanelController.id2cmd(134217728, 1027));
					break;
				
				case COMMANDS_MERGE: 
					if (notInSelectMode)
					{
						useCmd = PanelController.id2cmd(66370, 1021);
					}
					cmdBack = PanelController.id2cmd(262157);
					break;
				
				case COMMANDS_ADDRESSBOOK: 
				default: 
					// single command maps, mapped to LEC or list action
					if (notInSelectMode)
					{
						useCmd = PanelController.id2cmd(65558, 1000);
						add(v, 833);
						add(v, 711);
					}
					add(v, 707);
					add(v, 716);
					cmdIds = new int[]{702, 1248};
					cmd0 = new CommandEx(Str.t[18], PanelController.id2cmd(cmdIds), 4, 0, - 1);
					add(v, cmd0);
					break;
				}
			
			// Top and end navigation are offered only while a row, not the search field, is
			// active.
			if (notInSelectMode)
			{
				add(v, PanelController.s_cmdGoToTopOfPage);
				add(v, PanelController.s_cmdGoToEndOfPage);
			}
			
			// useCmd and cmdBack are appended last; add skips nulls, so modes without a useCmd
			// simply leave it out.
			add(v, useCmd);
			add(v, cmdBack);
			return commit(v);
		}
		
		//==========================================================================
		
		/// <summary>Some utility for vector with backported addElement</summary>
		private static Vector add(Vector o, int strId)
		{
			// Resolves a string id to a command; the overload below drops a null result.
			return add(o, PanelController.id2cmd(strId));
		}
		/// <summary>
		/// Appends a command, skipping null and creating the vector if needed; the caller must use
		/// the vector it returns.
		/// </summary>
		private static Vector add(Vector o, Command cmd)
		{
			if (cmd == null)
				return o;
			if (o == null)
				o = new Vector();
			o.addElement(cmd);
			return o;
		}
		/// <summary>
		/// Copies the vector into a Command array; a null vector gives null.
		/// </summary>
		private static Command[] commit(Vector o)
		{
			if (o == null)
				return null;
			Command[] cmds = new Command[o.size()];
			o.CopyTo(cmds);
			return cmds;
		}
		
		/// <summary>
		/// Records the y position as m_origY too.
		/// </summary>
		public override void  setPosition(int x, int y)
		{
			m_x = x;
			m_y = y;
			m_origY = m_y;
		}
		
		/// <summary> Calcuates extents for this list rendering</summary>
		public override void  resize(int x, int y, int width, int height)
		{
			// The header is set again as the fixed component before the base layout computes
			// m_fixedArea.
			m_fixedComponent = m_header;
			base.resize(x, y, width, height);
			
			m_scrollTotal = size() * getItemHeight();
			m_scrollVisible = height - m_fixedArea;
			// Thumb length scales the track by the visible share of the content and rounds to the
			// nearest pixel; e.g. visible 300, y 0, arrows 10 high, total 1200: 280 * 298 / 1200 +
			// 0.5 gives 70.
			m_scrollThumb = (int) (((double) (m_scrollVisible - y - 2 * Layout.s_scrollArrDown.getHeight())) * (m_scrollVisible - 2 - y) / m_scrollTotal + 0.5);
			
			// The thumb is never shorter than ResolutionSkinData.ScrollBar_Min_Height.
			if (m_scrollThumb < ResolutionSkinData.ScrollBar_Min_Height)
			{
				m_scrollThumb = ResolutionSkinData.ScrollBar_Min_Height;
			}
			validateScrollPos();
		}
		/// <summary>
		/// Narrows the renderer by the scrollbar width only when the rows are taller than the space
		/// below the header.
		/// </summary>
		public override void  lresize(int x, int y, int width, int height, int scbarwidth)
		{
			int margin = 0;
			
			if (size() * getItemHeight() > height - m_fixedArea)
			{
				margin = scbarwidth;
			}
			m_renderer.resize(x + m_margin, y, width - 2 * m_margin - margin, m_renderer.getPreferredHeight());
		}
		/// <summary>
		/// Ignores idx and steps from m_current, wrapping from the last row to row 0.
		/// </summary>
		public override int getNextSelectableItem(int idx)
		{
			return (m_current + 1) % size();
		}
		public override int getPrevSelectableItem(int idx)
		{
			// Adding size() before the modulo wraps row 0 to the last row; e.g. with 5 rows and
			// current 0 the result is 4.
			return (m_current - 1 + size()) % size();
		}
		
		/// <summary>
		/// Scrolls so the last row sits at the bottom, or to 0 when all rows fit.
		/// </summary>
		public override void  selectLastItem()
		{
			m_current = size() - 1;
			m_scrollPos = System.Math.Max(0, m_scrollTotal - m_scrollVisible);
		}
		
		/// <summary>
		/// Resets to row 0 at the top, moves focus back from the search field, and remembers the
		/// first entry when the list is not empty.
		/// </summary>
		public override void  selectFirstItem()
		{
			m_current = 0;
			m_scrollPos = 0;
			unFocusTypeAhead();
			if (m_current >= 0 && m_current < size())
			{
				m_priorSelection = m_currentEntries[m_current];
			}
		}
		
		/// <summary>
		/// Ignores the current or an out-of-range index; otherwise selects the row, scrolls it into
		/// view, schedules the image fetch and redraws.
		/// </summary>
		public override void  selectItem(int idx)
		{
			if (idx == m_current)
			{
				// no actual change
				return ;
			}
			
			if (idx < 0 || idx >= size())
			{
				return ;
			}
			
			m_headerSelected = false;
			m_current = idx;
			
			validateScrollPos();
			
			// TASK BASED
			queueImageFetchTask();
			SkinManager.inst().redrawControl(this);
		}
		/// <summary>
		/// Entry count, 0 before any entries are loaded.
		/// </summary>
		public override int size()
		{
			return (m_currentEntries != null?m_currentEntries.Length:0);
		}
		
		/// <summary>*** SeleckableInterface ***</summary>
		public override void  reloaded_buildSITable()
		{
			// do nothing - size is dynamic
		}
		
		/// <summary> Total number of contacts with selectable items in the list</summary>
		public override int reloaded_getSIEntryCount()
		{
			return (m_currentEntries == null?0:m_currentEntries.Length);
		}
		
		/// <summary> Responds with the bounds of the selectable region
		/// and the index of the selection source
		/// </summary>
		public override object reloaded_getSIEntry(int entryIndex)
		{
			if (m_currentEntries == null || entryIndex >= size())
			{
				return null;
			}
			
			int itemHeight = getItemHeight();
			int top = m_y + m_fixedArea + entryIndex * itemHeight;
			
			// Array layout: top and bottom y, left and right x from the renderer, then the index,
			// -1 and the index again; reloaded_selectItem reads slot 4. Row tops ignore
			// m_scrollPos, e.g. index 3 with 40-pixel rows, header 30 and y 0 gives 150.
			int[] dims = new int[]{
				top, 
				top + itemHeight, 
				m_renderer.m_x, 
				m_renderer.m_x + m_renderer.m_width, 
				entryIndex, 
				- 1, 
				entryIndex
			};
			return dims;
		}
		
		/// <summary>
		/// A source is valid when its visibility is greater than zero.
		/// </summary>
		public override bool reloaded_isValidSelSource(int[] sit)
		{
			return reloaded_getItemVisibility(sit) > 0;
		}
		/// <summary>
		/// Clears the current selection, if there is one, before selecting the given entry.
		/// </summary>
		public override void  reload_selectEntry(int x, int y, int[] entry)
		{
			m_headerSelected = false;
			int[] trySit = reloaded_getCSI();
			if (trySit != null)
			{
				reloaded_unselectItem(trySit);
			}
			reloaded_selectItem(entry);
		}
		/// <summary>
		/// Scrolls as little as possible to show all of row m_current: up to its top if it is above
		/// the window, or until its bottom meets the window bottom (capped at m_scrollTotal, never
		/// below 0); e.g. rows of 40, visible 200, row 6 at scroll 0 gives 280 - 200 = 80.
		/// </summary>
		private void  validateScrollPos()
		{
			int itemHeight = getItemHeight();
			int itemTop = itemHeight * m_current;
			int itemBottom = itemTop + itemHeight;
			
			if (itemTop < m_scrollPos)
			{
				m_scrollPos = System.Math.Max(0, itemTop);
			}
			else if (itemBottom > m_scrollPos + m_scrollVisible)
			{
				m_scrollPos = System.Math.Max(0, System.Math.Min(itemBottom, m_scrollTotal) - m_scrollVisible);
			}
		}
		
		/// <summary>
		/// A null argument is ignored; otherwise the list is left with no selected row (m_current
		/// -1).
		/// </summary>
		public override void  reloaded_unselectItem(int[] sit)
		{
			if (sit == null)
			{
				return ;
			}
			
			m_headerSelected = false;
			m_current = - 1;
		}
		
		/// <summary>
		/// Reads the row index from slot 4 of the selection array, scrolls it into view, notifies
		/// the listener, then refreshes the commands and redraws.
		/// </summary>
		public override void  reloaded_selectItem(int[] sit)
		{
			m_headerSelected = false;
			m_current = sit[4];
			validateScrollPos();
			
			// call SelectionListener, even when unselecting
			if (m_layoutListener != null)
			{
				if (m_current >= 0)
				{
					m_layoutListener.selectionChanged(this, null);
				}
				else
				{
					m_layoutListener.selectionChanged(this, null);
				}
			}
			
			SkinManager.inst().invalidateCommands();
			SkinManager.inst().redrawControl(this);
			
			if (m_current >= 0 && m_current < size())
			{
				m_priorSelection = m_currentEntries[m_current];
			}
		}
		public override void  focusLost(Component newFocus)
		{
		}
		public override void  focused(Component source)
		{
			m_headerSelected = false;
		}
		
		public override void  focusReturned(Component from)
		{
			// Returning focus always restarts at row 0.
			m_current = 0;
			m_headerSelected = false;
		}
		
		/// <summary>
		/// Moves focus into the search field; m_headerSelected makes painting, commands and keys
		/// treat the edit field as the active item.
		/// </summary>
		private void  focusTypeAhead()
		{
			m_headerSelected = true;
			m_headerLec.selected();
			m_headerLec.setFocus(s_currentFocus);
		}
		
		/// <summary>
		/// Gives focus back to the list itself.
		/// </summary>
		private void  unFocusTypeAhead()
		{
			m_headerSelected = false;
			setFocus(s_currentFocus);
		}
		
		public override void  freeNoneVisibleResources()
		{
		}
		
		/// <summary>The renderer stands for the selected row: its attribute is the row's UID, as
		/// its paint reads it; null while the search field or no row is selected.</summary>
		public override Component getSelectedItem()
		{
			if (m_headerSelected || m_current < 0 || m_current >= size())
			{
				return null;
			}
			m_renderer.setAttribute(com.yahoo.go.pim.UID.fromBytes((byte[]) m_currentEntries[m_current]));
			return m_renderer;
		}
		
		/// <summary>
		/// Recomputes the scroll metrics with the current bounds.
		/// </summary>
		public override void  invalidateMe()
		{
			resize(m_x, m_y, m_width, m_height);
		}
		
		public override void  invalidateOnImageChange(System.String[] keyHints)
		{
			SkinManager.inst().redrawControl(this);
		}
		
		/// <summary>*** LineEditControlObserver interface ***</summary>
		public virtual bool LEC_commandAction(Command cmd, Displayable disp)
		{
			return false;
		}
		
		/// <summary>
		/// Commands while the search field is edited: email and phone modes offer their command
		/// only when nothing matches, messenger and address-book modes offer fixed sets, and Back
		/// always comes last.
		/// </summary>
		public virtual Command[] LEC_getCommands()
		{
			Vector v = new Vector();
			Command useCmd = null;
      Command cmdBack = RallaLin.s_cmdBack;
			
			switch (m_commandMode)
			{
				
				case COMMANDS_EMAIL: 
					if (size() == 0)
					{
						useCmd = PanelController.id2cmd(66244);
					}
					break;
				
				case COMMANDS_PHONE: 
					if (size() == 0)
					{
						useCmd = PanelController.id2cmd(66245);
					}
					break;
				
				case COMMANDS_MESSENGER: 
					CommandEx cmd0 = new CommandEx(Str.t[18], PanelController.id2cmd(new int[]{1395, 913, 707}), 4, 0, - 1);
					add(v, 714);
					add(v, cmd0);
					break;
				
				case COMMANDS_ADDRESSBOOK: 
					add(v, 707);
					add(v, 716);
					CommandEx cmd1 = new CommandEx(Str.t[18], PanelController.id2cmd(new int[]{702, 1248}), 4, 0, - 1);
					add(v, cmd1);
					break;
				}
			add(v, useCmd);
			add(v, cmdBack);
			return commit(v);
		}
		
		public virtual bool LEC_handleKey(int key, int gameAction)
		{
			return false;
		}
		
		public virtual void  LEC_stringChanged(string str)
		{
			LEC_stringChanged2(str);
		}
		
		/// <summary>
		/// Refilters with the new text in the current mode; commands are invalidated only when the
		/// match count changes, because some of them depend on whether the list is empty.
		/// </summary>
		private void  LEC_stringChanged2(string str)
		{
			int oldSize = size();
			updateData(str, m_currentSortMode, false);
			if (oldSize != size())
			{
				SkinManager.inst().invalidateCommands();
			}
			invalidate();
			RallaLin.s_rallalin.redrawModifiedContent();
		}
		
		/// <summary>
		/// Selects the row that findKey returns for the remembered entry, then clears that memory.
		/// </summary>
		private void  findEarlierSelection()
		{
			// find and select
			int id = findKey(m_priorSelection);
			m_headerSelected = false;
			m_current = id;
			validateScrollPos();
			m_priorSelection = null;
		}
		/// <summary>
		/// Marks the press as a repeat only while keyPressed runs.
		/// </summary>
		public override bool onKeyRepeated(int keyCode, int gameAction)
		{
			m_keyRepeated = true;
			bool done = keyPressed(keyCode, gameAction);
			m_keyRepeated = false;
			
			return done;
		}
		/// <summary>
		/// Only game actions 21, 1, 19 and 20 are forwarded to keyPressed; every other action is
		/// passed on unhandled.
		/// </summary>
		public virtual bool onKeyPressEvent(int keyCode, int gameAction)
		{
			if ((gameAction == 21) || (gameAction == 1) || (gameAction == 19) || (gameAction == 20))
				return keyPressed(keyCode, gameAction);
			// pass on actions not explicitly handled for key down
			return false;
		}
		public override bool onKeyPressed(int keyCode, int gameAction)
		{
			return onKeyPressed2(keyCode, gameAction);
		}
		/// <summary>
		/// The address-book key selects the search field; keys 49 and 51 go to the switcher; 48, or
		/// a letter on ASCII keyboards, starts type-ahead; action 2 activates the row; 21 and 1
		/// move up and down; 19 and 20 page or jump to the ends.
		/// </summary>
		private bool onKeyPressed2(int keyCode, int gameAction)
		{
			// handle global keyset
			if (keyCode == PhoneConstants.KeyCodeAddressBook)
			{
				// Already in the search field: the key is consumed and nothing changes.
				if (!m_headerSelected)
				{
					selectFirstItem();
					m_headerSelected = true;
					SkinManager skinMgr = SkinManager.inst();
					skinMgr.invalidateCommands();
					skinMgr.redrawScreen();
				}
				return true;
			}
			
			// startUpdate is paired with endUpdate in the finally block, which runs on every
			// return below, the early ones included.
			bool retVal = false;
			SkinManager skinMgr2 = SkinManager.inst();
			skinMgr2.startUpdate();
			try
			{
				// switcher
				if (keyCode == 49 || keyCode == 51)
				{
					if (m_header.numOptions() > 0)
					{
						m_header.onKeyPressEvent(keyCode, gameAction);
						return true;
					}
				}
				if (keyCode == 48 || (PhoneConstants.DeviceHasAsciiKeyboard && SkinManager.isLetter(keyCode)))
				{
					selectFirstItem();
					// focus before forwarding the key event
					focusTypeAhead();
					// Letters are forwarded to the edit field so the first character is kept; key
					// 48 only moves the focus.
					if (PhoneConstants.DeviceHasAsciiKeyboard && SkinManager.isLetter(keyCode))
					{
						m_headerLec.onKeyPressed(keyCode, gameAction);
					}
					return true;
				}
				// select entry
				if (gameAction == 2)
				{
					if (m_layoutListener != null && (m_focused || m_header.m_focused))
					{
						Component comp = getSelectedItem();
						if (comp != null)
						{
							m_layoutListener.componentAction(this, comp);
							return true;
						}
					}
				}
				// up/down/left/right
				else if (gameAction == 21)
				{
					// Moving up from the first row, or with no row selected, enters the search
					// field.
					if (m_current <= 0 && !m_headerSelected)
					{
						focusTypeAhead();
					}
					else
					{
						reloaded_onKeyDownUp(false);
					}
				}
				else if (gameAction == 1)
				{
					if (m_headerSelected)
					{
						selectFirstItem();
					}
					else
					{
						reloaded_onKeyDownUp(true);
					}
				}
				else if (gameAction == 19)
				{
					// Pages only when the content overflows; otherwise it jumps to the first row.
					// Both are skipped while the search field is selected.
					if (m_scrollTotal > m_scrollVisible)
					{
						if (!m_headerSelected)
						{
							reloaded_onPageDownUp(false);
						}
					}
					else
					{
						// select first item
						if (!m_headerSelected)
						{
							selectFirstItem();
						}
					}
				}
				else if (gameAction == 20)
				{
					if (m_scrollTotal > m_scrollVisible)
					{
						if (!m_headerSelected)
						{
							reloaded_onPageDownUp(true);
						}
					}
					else
					{
						// select last item
						if (!m_headerSelected)
						{
							selectLastItem();
							if (m_current >= 0 && m_current < size())
							{
								m_priorSelection = m_currentEntries[m_current];
							}
						}
					}
				}
				else
				{
					// ignore all other presses
					return false;
				}
				// Reached only for handled keys; unhandled keys have already returned false.
				retVal = true;
			}
			finally
			{
				// always unlock; important for outer return statement to unlock
				{
					try
					{
						skinMgr2.invalidateCommands();
						skinMgr2.redrawControl(this);
					}
					finally
					{
						skinMgr2.endUpdate();
					}
					
					// TASK BASED
					queueImageFetchTask();
				}
			}
			
			return retVal;
		}
		
		/// <summary> Try to locate the same entry when a complex action occurs
		/// e.g. when search results return the items selected will be unselected
		/// unless this method is invoked
		/// </summary>
		private int findKey(object key)
		{
			if (key == null)
			{
				return 0;
			}
			
			// entry may have been deleted
			return 0;
		}
		
		/// <summary>
		/// Applies the mode chosen in the switcher, resetting to the top before reloading with a
		/// redraw.
		/// </summary>
		private void  switchSortMode()
		{
			int idx = m_header.getOption();
			int[] mode = m_availableSortModes[idx];
			m_current = 0; // Bugfix: IndexOutOfBoundError on NM after changed mode
			m_scrollPos = 0;
			updateData(m_currentFilter, mode, true);
		}
		
		/// <summary>
		/// Stores the filter and mode and sets the renderer style before reloading, so the overload
		/// below uses them.
		/// </summary>
		private void  updateData(string filter, int[] sortMode, bool invalidateAndRedraw)
		{
			m_currentFilter = filter;
			m_currentSortMode = sortMode;
			m_renderer.setMode(m_currentSortMode[CFG_STYLE]);
			updateData(invalidateAndRedraw);
		}
		
		/// <summary>
		/// Tells every instance to reload its entries at its next paint.
		/// </summary>
		public static void  markDirty()
		{
			isDirty = true;
		}
		
		/// <summary>
		/// Fetches entries for the filter and mode, applies the optional field filter, clamps the
		/// selection, and invalidates as requested.
		/// </summary>
		private void  updateData(bool invalidateAndRedraw)
		{
			int oldSize = size();
			isDirty = false;
			m_currentEntries = m_storage.findMatchingEntries(m_currentFilter, m_currentSortMode[CFG_FILTER], true);
			if (m_currentEntries == null)
			{
				// A null result becomes an empty array, so size() reports 0 and the empty-list
				// message is shown.
				m_currentEntries = new object[]{};
			}
			
			// apply additional filter?
			if (m_slowFilterFields != null)
			{
				// Reads each entry's listed fields; the entry is kept if any of them is neither
				// null nor FIELD_NOT_AVAILABLE_OBJECT, and kept entries stay in their order.
				Vector filtered = new Vector(50, 50);
				int cnt = m_currentEntries.Length;
				int len2 = m_slowFilterFields.Length;
				
				// keep entries having at least one of the fields
				for (int i = 0; i < cnt; ++i)
				{
					object uuidEx = m_currentEntries[i];
					object[] vector = m_storage.getEntryFields(uuidEx, m_slowFilterFields);
					int j = len2;
					while (j-- > 0)
					{
						object val = vector[j];
						if (val != null && val != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
						{
							filtered.addElement(uuidEx);
							break;
						}
					}
				}
				object[] cpFiltered = new object[filtered.size()];
				filtered.CopyTo(cpFiltered);
				m_currentEntries = cpFiltered;
			}
			
			// A selection past the new end resets to the top; e.g. row 12 with 5 matches becomes
			// row 0.
			if (m_current >= size())
			{
				m_current = 0;
				m_scrollPos = 0;
			}
			// Full redraw on request; otherwise the list is invalidated only when the entry count
			// changed.
			if (invalidateAndRedraw)
			{
				invalidate();
				RallaLin.s_rallalin.redrawModifiedContent();
			}
			else if (oldSize != size())
			{
				invalidate();
			}
		}
		public virtual bool onPointerPressEvent(int x, int y)
		{
			return false;
		}
		public override void  commandAction(Command cmd, Displayable disp)
		{
			commandAction2(cmd, disp);
		}
		
		/// <summary>
		/// Dispatch order: switcher change, then command 13 with text present (clear and reselect),
		/// top/end navigation, 714 (focus search), the selection command (row to listener);
		/// anything else goes to the base class.
		/// </summary>
		private void  commandAction2(Command cmd, Displayable disp)
		{
			// Compared by reference with the switcher's shared command object.
			if ((object) cmd == (object) SwitcherControl.COMMAND_OPTION_CHANGED)
			{
				switchSortMode();
				return ;
			}
			
			if (PanelController.isCmd(cmd, 13) && !Util.isEmpty(m_headerLec.getText()))
			{
				string str = m_headerLec.getText();
				if (!Util.isEmpty(str))
				{
					m_headerLec.commandAction(LineEditControl.getClearCommand(), null);
					findEarlierSelection();
				}
			}
			else if (PanelController.s_cmdGoToEndOfPage == cmd || PanelController.s_cmdGoToTopOfPage == cmd)
			{
				if (PanelController.s_cmdGoToTopOfPage == cmd)
				{
					selectFirstItem();
				}
				else
				{
					selectLastItem();
				}
				SkinManager skinMgr = SkinManager.inst();
				skinMgr.invalidateCommands();
				skinMgr.redrawScreen();
			}
			else if (PanelController.isCmd(cmd, 714))
			{
				selectFirstItem();
				focusTypeAhead();
				SkinManager skinMgr1 = SkinManager.inst();
				skinMgr1.invalidateCommands();
				skinMgr1.redrawScreen();
			}
			else if (m_selectionCommand != - 1 && PanelController.isCmd(cmd, m_selectionCommand))
			{
				// pass up responsibility for handling entry selection
				if (m_layoutListener != null && (m_focused || m_header.m_focused) && !m_headerSelected)
				{
					// Only a selected row, not the search field, is handed up; with no row
					// selected the command is consumed without action.
					Component comp = getSelectedItem();
					if (comp != null)
					{
						m_layoutListener.componentAction(this, comp);
						return ;
					}
				}
			}
			else
			{
				base.commandAction(cmd, disp);
			}
		}
		
		public virtual int getTotalContactCount()
		{
			return m_storage.getEntryCount();
		}
		
		public override bool onPointerPressed(int x, int y)
		{
			return onPointerPressed2(x, y);
		}
		private bool onPointerPressed2(int x, int y)
		{
			return false;
		}
		/// <summary> A directive from the parent screen
		/// saying this component do not wish to preserve state
		/// between instances.
		/// </summary>
		public virtual bool dontSaveState()
		{
			// Styles 8 and 6 are those of MODE_SELECTION_EMAIL and MODE_SELECTION_PHONENUMBERS, so
			// lists in those modes are not saved.
			return m_currentSortMode[CFG_STYLE] == 8 || m_currentSortMode[CFG_STYLE] == 6;
		}
		/// <summary>
		/// Element order follows the LIST_MODE_* indices; the display format is saved so a later
		/// constructor can drop the position if the format has changed.
		/// </summary>
		public virtual object[] getCurrentState()
		{
			object[] state = {m_currentFilter, m_currentSortMode, new javaNet.lang.Integer(m_storage.getDisplayFormat()), new javaNet.lang.Integer(m_current), new javaNet.lang.Integer(m_scrollPos)};
			return state;
		}
		/// <summary> Compares two sort modes element by element</summary>
		public static bool isModeEqual(int[] modeA, int[] modeB)
		{
			// Two null modes are equal; a null mode never equals a non-null one.
			if (modeA == null || modeB == null)
			{
				return (modeA == modeB);
			}
			if (modeA[CFG_FILTER] != modeB[CFG_FILTER])
			{
				return false;
			}
			
			if (modeA[CFG_LABEL] != modeB[CFG_LABEL])
			{
				return false;
			}
			
			if (modeA[CFG_STYLE] != modeB[CFG_STYLE])
			{
				return false;
			}
			return true;
		}
		public virtual string getEditFieldText()
		{
			return m_header != null?m_headerLec.getText():"";
		}
		
		public virtual string getTextEmptyList()
		{
			return m_textEmptyList;
		}
		
		public virtual void  setTextEmptyList(string textEmptyList)
		{
			this.m_textEmptyList = textEmptyList;
		}
		
		/// <summary>
		/// Toggling is not supported: this always returns false, and setToggleEnabled ignores its
		/// argument.
		/// </summary>
		public virtual bool isToggleEnabled()
		{
			return false;
		}
		
		public virtual void  setToggleEnabled(bool toggleEnabled)
		{
			//do nothing
		}
	}
}
