/*
 * Implements a skinned drop-down control whose top part is either an editable line
 * (LineEditControl) or a button, with an optional label, and which stacks a Layout list of items
 * next to it through RallaLin.s_navContent. In edit mode each text change reaches updateDropDown,
 * which filters m_liItems by the last typed word, swaps in a new list when the matches change, and
 * opens or closes it. Choosing a list entry comes back through componentAction, which writes it
 * into the top control. Static helpers keep most-recently-used string dictionaries in RmsManager
 * under the key "DIC" plus the dictionary bit, and the LRU constructor turns them into list items.
 * Every constructor calls InitBlock before init, because init hands the select and cancel commands
 * to the list.
 */
using com.yahoo.go.app;
using com.yahoo.go.util;
using Str = resource.Str;
using System;
using javax.microedition.lcdui;
using Enumeration = javaNet.util.Enumeration;
using Hashtable = javaNet.util.Hashtable;
using Vector = javaNet.util.Vector;
namespace com.yahoo.go.skinui
{
	
	public class DropDownControl:Component, ILineEditControlObserver, ILayoutListener
	{
		/// <summary>
		/// Line-edit key hook; returning true consumes the key. Game action 1 (unless it came from
		/// key 8) moves focus into the open list when it has items. Game action 21 (not from key 2)
		/// is swallowed while the list is open or under STYLE_NO_FOCUS_LOST. Game action 2 (not
		/// from key 5) acts as if the search command were chosen.
		/// </summary>
		virtual public bool LEC_handleKey(int key, int gameAction)
		{
			if (gameAction == 1 && key != javax.microedition.lcdui.Canvas.KEY_NUM8)
			{
				if (m_list.size() > 0 && m_bDropDownActive)
				{
					m_list.setFocus(this);
					return true;
				}
				return false;
			}
			if (gameAction == 21 && key != javax.microedition.lcdui.Canvas.KEY_NUM2 && m_bDropDownActive)
			{
				return true;
			}
			if ((m_nStyle & STYLE_NO_FOCUS_LOST) != 0 && gameAction == 21 && key != javax.microedition.lcdui.Canvas.KEY_NUM2)
			{
				return true;
			}
			if (gameAction == 2 && key != javax.microedition.lcdui.Canvas.KEY_NUM5)
			{
				LEC_commandAction(m_searchCmd, null);
				return true;
			}
			return false;
		}
		public javax.microedition.lcdui.Command m_okCmd;
		public javax.microedition.lcdui.Command m_searchCmd;
		public javax.microedition.lcdui.Command m_selectCmd;
		public javax.microedition.lcdui.Command m_cancelCmd;
		public javax.microedition.lcdui.Command m_deleteCmd;
		/// <summary>
		/// Always returns three commands: slot 0 is search when STYLE_SEARCH is set in m_nStyle,
		/// otherwise OK, followed by cancel and delete.
		/// </summary>
		virtual public javax.microedition.lcdui.Command[] LEC_getCommands()
		{
			javax.microedition.lcdui.Command[] cmds = new javax.microedition.lcdui.Command[3];
			cmds[0] = (m_nStyle & STYLE_SEARCH) == 0?m_okCmd:m_searchCmd;
			cmds[1] = m_cancelCmd;
			cmds[2] = m_deleteCmd;
			return cmds;
		}
		/// <summary>
		/// Search and OK behave alike: they clear the cancel flag, record the text in the LRU store
		/// when m_dicTypes is not negative, and release edit focus. Cancel only sets the flag that
		/// wasCanceled reports. Any other command returns false so the caller can handle it.
		/// </summary>
		virtual public bool LEC_commandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable disp)
		{
			if (cmd == m_searchCmd)
			{
				m_was_canceled = false;
				if (m_dicTypes >= 0)
				{
					addLRUString(m_dicTypes, getText());
				}
				m_edit.releaseFocus();
				return true;
			}
			if (cmd == m_okCmd)
			{
				m_was_canceled = false;
				if (m_dicTypes >= 0)
				{
					addLRUString(m_dicTypes, getText());
				}
				m_edit.releaseFocus();
				return true;
			}
			if (cmd == m_cancelCmd)
			{
				m_was_canceled = true;
				m_edit.releaseFocus();
				return true;
			}
			if (cmd == m_deleteCmd)
			{
				// User pressed delete key. Delete one character in line edit.
				m_edit.keyPressed(SkinMenuBar.KEY_DEL, - 1);
				return true;
			}
			return false;
		}
		private bool m_was_canceled;
		private int m_editstyle;
		/// <summary>
		/// Dictionary bit flags that can be OR-ed together in dicTypes; each value also forms its
		/// own storage key, e.g. DIC_EMAIL is stored under "DIC4".
		/// </summary>
		public const int DIC_SEARCH = 1;
		public const int DIC_FLICKR = 2;
		public const int DIC_EMAIL = 4;
		public const int DIC_WEATHER = 8;
		public const int DIC_ADDRESS = 32;
		public const int DIC_LOCAL = 64;
		public const int DIC_TOPTERMS = 256;
		public const int AID_PRESELECTED_ITEM = 999999;
		public const int AID_PRESELECTED_ITEM_OVERRIDE = 888888;
		/// <summary>
		/// Style bits tested against m_nStyle. STYLE_EDITWITHLRU (5) and
		/// STYLE_EDITLINE_WITH_PRESET_ITEMS (65) are composites that include the STYLE_EDITLINE
		/// bit, so a nonzero AND test on either one also matches any edit-line style.
		/// </summary>
		public const int STYLE_EDITLINE = 1;
		public const int STYLE_BUTTONSTYLE = 2;
		public const int STYLE_EDITWITHLRU = 5;
		public const int FLAG_SEPARATORS = 8;
		public const int STYLE_SEARCH = 16;
		public const int STYLE_SUPERFRAME = 1024;
		public const int STYLE_SUPERFRAME_SEARCH = 2048;
		public const int STYLE_SEARCHFRAME = 4096;
		public const int STYLE_NO_FOCUS_LOST = 32;
		public const int STYLE_EDITLINE_WITH_PRESET_ITEMS = 65;
		public const int SYTLE_EDIT_WITH_BUTTONBACK = 256;
		public const int STYLE_EDIT_OPTIONAL_INPUT = 512;
		public const int STYLE_EDIT_WITHOUT_SUBSTRINGS = 128;
		/// <summary>
		/// Read from the edit style rather than m_nStyle; when present, each list Layout built here
		/// is put into keypress selection mode.
		/// </summary>
		public const int STYLE_EDIT_KEYPRESS_SELECTION = 8192;
		public const int STYLE_SINGLE_LINE = 16384;

		private javax.microedition.lcdui.Image m_Icon = null;
		private Component[] m_liItems = null;
		private Component m_topCtrl = null;
		private Component m_parentFocus = null;
		public int m_nStyle = 0;
		/// <summary>
		/// Running vertical offset that resize builds up; its final value serves as the preferred
		/// height.
		/// </summary>
		private int m_nOffset = 0;
		/// <summary>
		/// Index of the last chosen list entry, with -1 meaning nothing chosen; m_cmpSelection
		/// holds the matching component.
		/// </summary>
		private int m_nSelection = - 1;
		private bool m_itemsHaveOwnCmds = false;
		private javax.microedition.lcdui.Command[] m_defCmdsForAllItems = null;
		private Component m_cmpSelection = null;
		/// <summary>
		/// Entry that last received list highlight, which may differ from the chosen one.
		/// </summary>
		private Component m_cmpHighlighted = null;
		/// <summary>
		/// True while the list is stacked on the navigation content; activateDropDownList keeps it
		/// in step.
		/// </summary>
		private bool m_bDropDownActive = false;
		public LineEditControl m_edit = null;
		private ButtonControl m_button = null;
		private FTIControl m_label = null;
		/// <summary>
		/// Current list; updateList replaces it with a fresh Layout whenever filtering yields a
		/// different set.
		/// </summary>
		private Layout m_list = null;
		private bool m_Preselect = false;
		private int m_PreselectActionID = - 1;
		private bool m_bRememberLastSelection = true;
		/// <summary>
		/// LRU dictionary bits; -1 means search and OK do not record text.
		/// </summary>
		private int m_dicTypes = - 1;
		protected internal javax.microedition.lcdui.Command[] m_cmdLogic = null;
		private bool m_bEnabled = true;
		
		/// <summary>
		/// Pixel amounts subtracted from the label position in paint and from frame insets in
		/// resize.
		/// </summary>
		public int m_label_offset = 0;
		public int m_dropdown_offset = 0;
		
		/// <summary>
		/// Unlike the other overloads, this one always wraps sLabel in an FTIControl without
		/// testing it for null.
		/// </summary>
		public DropDownControl(string sText, string sLabel, Component[] lItems, int topFont, int listFont, int style, int editstyle)
		{
			InitBlock();
			init(sText, new FTIControl(sLabel, null, 2, - 1, 0x0300), lItems, topFont, listFont, style, editstyle, null);
		}
		/// <summary>
		/// A non-negative selectedIndex must be a valid index into lItems. It only sets the
		/// remembered selection, which activateDropDownList highlights if remembering is on; edit
		/// styles turn remembering off in init.
		/// </summary>
		public DropDownControl(string sLabel, Component[] lItems, int selectedIndex, string sText, int topFont, int listFont, int style, int editstyle)
		{
			InitBlock();
			init(sText, sLabel == null?null:new FTIControl(sLabel, null, 2, - 1, 0x0300), lItems, topFont, listFont, style, editstyle, null);

			if (selectedIndex >= 0)
			{
				m_nSelection = selectedIndex;
				m_cmpSelection = lItems[selectedIndex];
			}
		}
		
		virtual public bool wasCanceled()
		{
			return m_was_canceled;
		}
		
		/// <summary>
		/// Wraps each string in an FTIControl set in the list font before the shared init.
		/// </summary>
		public DropDownControl(string sText, string sLabel, string[] lItems, int topFont, int listFont, int style, int editstyle)
		{
			InitBlock();
			FTIControl[] liItems = new FTIControl[lItems.Length];
			for (int i = 0; i < lItems.Length; i++)
			{
				liItems[i] = new FTIControl(lItems[i], null, listFont, - 1, 0x0801);
			}
			init(sText, sLabel == null?null:new FTIControl(sLabel, null, 2, - 1, 0x0300), liItems, topFont, listFont, style, editstyle, null);
		}
		
		/// <summary>
		/// m_dicTypes must be set before fillLRUList, which reads it. The edit style is fixed to
		/// standard search input, plus STYLE_EDIT_WITHOUT_SUBSTRINGS when style contains
		/// STYLE_EDIT_OPTIONAL_INPUT.
		/// </summary>
		public DropDownControl(string sText, FTIControl sLabel, int dicTypes, int topFont, int listFont, int style)
		{
			InitBlock();
			m_dicTypes = dicTypes;
			FTIControl[] lItems = fillLRUList(listFont);
			
			int inputStyle = ((style & STYLE_EDIT_OPTIONAL_INPUT) == STYLE_EDIT_OPTIONAL_INPUT)?STYLE_EDIT_WITHOUT_SUBSTRINGS:0;
			init(sText, sLabel, lItems, topFont, listFont, style, LineEditControl.INPUT_STANDARD | STYLE_SEARCH | inputStyle, null);
		}

		/// <summary>
		/// Builds list entries from each Vector element's ToString and uses the standard search
		/// edit style.
		/// </summary>
		public DropDownControl(string sText, string sLabel, Vector lItems, int topFont, int listFont, int style)
		{
			InitBlock();
			FTIControl[] liItems = new FTIControl[lItems.size()];
			for (int i = 0; i < lItems.size(); i++)
			{
				liItems[i] = new FTIControl(lItems.elementAt(i).ToString(), null, listFont, - 1, 0x0801);
			}
			init(sText, sLabel == null?null:new FTIControl(sLabel, null, 2, - 1, 0x0300), liItems, topFont, listFont, style, LineEditControl.INPUT_STANDARD | STYLE_SEARCH, null);
		}
		
		/// <summary>
		/// Merges the search, email and DIC_FLICKR dictionaries in that order and skips duplicates,
		/// so the first occurrence keeps its place. Example: search [a,b] and email [b,c] give
		/// [a,b,c]. Other bits are ignored, and the initial capacity is just the search cap.
		/// </summary>
		public static Vector getMultipleDic(int dicTypes)
		{
			Vector lru_string = new Vector(getMaxDicSize(DIC_SEARCH));
			
			Vector subLRU;
			object str;
			if ((dicTypes & DIC_SEARCH) == DIC_SEARCH)
			{
				subLRU = getLRU(DIC_SEARCH);
				for (int i = 0; i < subLRU.size(); i++)
				{
					str = subLRU.elementAt(i);
					if (!lru_string.contains(str))
					{
						lru_string.addElement(subLRU.elementAt(i));
					}
				}
			}
			if ((dicTypes & DIC_EMAIL) == DIC_EMAIL)
			{
				subLRU = getLRU(DIC_EMAIL);
				for (int i = 0; i < subLRU.size(); i++)
				{
					str = subLRU.elementAt(i);
					if (!lru_string.contains(str))
					{
						lru_string.addElement(subLRU.elementAt(i));
					}
				}
			}
			if ((dicTypes & DIC_FLICKR) == DIC_FLICKR)
			{
				subLRU = getLRU(DIC_FLICKR);
				for (int i = 0; i < subLRU.size(); i++)
				{
					str = subLRU.elementAt(i);
					if (!lru_string.contains(str))
					{
						lru_string.addElement(subLRU.elementAt(i));
					}
				}
			}
			return lru_string;
		}
		
		/// <summary>
		/// Returns the union of the selected dictionaries, including DIC_LOCAL, as Hashtable keys
		/// that all map to one shared dummy object, so duplicates collapse and order is lost.
		/// Capacity is 6 plus all sizes, plus their average plus 3. For example, search 10 and
		/// email 4 give 20, then 20 + 10 + 3 = 33. No matching bits return an empty table.
		/// </summary>
		public static Hashtable getMultipleDicViaHashTable(int dicTypes)
		{
			object obj = new object();
			bool search = (dicTypes & DIC_SEARCH) == DIC_SEARCH;
			bool email = (dicTypes & DIC_EMAIL) == DIC_EMAIL;
			bool flickr = (dicTypes & DIC_FLICKR) == DIC_FLICKR;
			bool local = (dicTypes & DIC_LOCAL) == DIC_LOCAL;

			Vector searchLru = null;
			Vector emailLru = null;
			Vector flickrLru = null;
			Vector localLru = null;
			int capacity = 6;
			int activeDics = 0;
			if (search)
			{
				searchLru = getLRU(DIC_SEARCH);
				capacity += searchLru.size();
				activeDics++;
			}
			if (email)
			{
				emailLru = getLRU(DIC_EMAIL);
				capacity += emailLru.size();
				activeDics++;
			}
			if (flickr)
			{
				flickrLru = getLRU(DIC_FLICKR);
				capacity += flickrLru.size();
				activeDics++;
			}
			if (local)
			{
				localLru = getLRU(DIC_LOCAL);
				capacity += localLru.size();
				activeDics++;
			}
			if (activeDics == 0)
			{
				return new Hashtable();
			}
			capacity += (capacity / activeDics) + 3;
			Hashtable lru_string = new Hashtable(capacity);
			
			if (search)
			{
				for (int i = 0; i < searchLru.size(); i++)
				{
					lru_string.put(searchLru.elementAt(i), obj);
				}
			}
			if (email)
			{
				for (int i = 0; i < emailLru.size(); i++)
				{
					lru_string.put(emailLru.elementAt(i), obj);
				}
			}
			if (flickr)
			{
				for (int i = 0; i < flickrLru.size(); i++)
				{
					lru_string.put(flickrLru.elementAt(i), obj);
				}
			}
			if (local)
			{
				for (int i = 0; i < localLru.size(); i++)
				{
					lru_string.put(localLru.elementAt(i), obj);
				}
			}

			return lru_string;
		}
		
		/// <returns> true if successful. </returns>
		public static bool deleteLRU(int dicType)
		{
			if (dicType == DIC_SEARCH)
			{
				RmsManager.deleteObject("DIC" + DIC_FLICKR, 3);
			}
			return RmsManager.deleteObject("DIC" + dicType, 3);
		}
		
		/// <summary>
		/// Never returns null: a missing record yields a new empty Vector, which is not stored.
		/// </summary>
		public static Vector getLRU(int dicType)
		{
			object dic = RmsManager.getObject("DIC" + dicType, 3);
			if (dic != null)
			{
				return(Vector) dic;
			}
			return new Vector();
		}
		
		/// <summary>
		/// Chooses one dictionary to write. Later tests override earlier ones, so the priority is
		/// LOCAL, FLICKR, EMAIL, WEATHER, then SEARCH. For example, dicTypes 5 (SEARCH|EMAIL)
		/// writes to email, and bits such as DIC_ADDRESS alone fall back to search.
		/// </summary>
		public static void  addLRUString(int dicTypes, string str)
		{
			int activeDic = DIC_SEARCH;
			if ((dicTypes & DIC_WEATHER) > 0)
			{
				activeDic = DIC_WEATHER;
			}
			if ((dicTypes & DIC_EMAIL) > 0)
			{
				activeDic = DIC_EMAIL;
			}
			if ((dicTypes & DIC_FLICKR) > 0)
			{
				activeDic = DIC_FLICKR;
			}
			if ((dicTypes & DIC_LOCAL) > 0)
			{
				activeDic = DIC_LOCAL;
			}
			
			// Trimming comes before the length check, so text of only spaces is not recorded.
			str = str.Trim();
			if (str == null || str.Length == 0)
				return ;
			
			Vector lru_string = getLRU(activeDic);
			
			// A string already present is left where it is and nothing is written back.
			if (!lru_string.contains(str))
			{
				// The newest string goes to index 0, and the oldest (the last one) is dropped when
				// the cap is reached. For example, a full search list of 80 loses index 79 and
				// stays at 80.
				if (lru_string.size() >= getMaxDicSize(activeDic))
				{
					lru_string.removeElementAt(lru_string.size() - 1);
				}
				
				lru_string.insertElementAt(str, 0);
				RmsManager.storeObject("DIC" + activeDic, lru_string, 3);
			}
		}
		
		/// <summary>
		/// Per-dictionary caps: search 80, weather 10, any other 20.
		/// </summary>
		private static int getMaxDicSize(int dicType)
		{
			switch (dicType)
			{
				
				case DIC_SEARCH: 
					return 80;
				
				case DIC_WEATHER: 
					return 10;
				
				default: 
					return 20;
				
			}
		}
		
		/// <summary>
		/// Stores the forward listener and command set, passing them to the edit line with this
		/// control as handler when one exists; returns this for chaining.
		/// </summary>
		public virtual DropDownControl setCommandHandling(javax.microedition.lcdui.Command[] cmds, com.yahoo.go.app.ICommandListener cl)
		{
			m_forwardCommandListener = cl;
			m_cmdLogic = cmds;
			if (m_edit != null)
				m_edit.setCommandHandling(m_cmdLogic, this);
			return this;
		}
		
		/// <summary>
		/// Builds the top control: an edit line when the STYLE_EDITLINE bit is set, otherwise a
		/// button showing sText with the optional icon. Edit mode turns off remembering the last
		/// selection so the list opens unhighlighted. The list then gets this control as layout and
		/// command listener, the select and cancel commands, and every item through
		/// updateList(null).
		/// </summary>
		private void  init(string sText, FTIControl sLabel, Component[] lItems, int topFont, int listFont, int style, int editstyle, javax.microedition.lcdui.Image icon)
		{
			m_liItems = lItems;
			m_Icon = icon;
			m_nStyle = style;
			m_was_canceled = false;
			
			if ((m_nStyle & STYLE_EDITLINE) > 0)
			{
				m_edit = new LineEditControl(140, null, sText, editstyle);
				setRememberLastSelection(false);
				m_edit.setObserver(this);
				m_topCtrl = m_edit;
			}
			else
			{
				FTIControl cnt = new FTIControl(sText, m_Icon == null?null:new javax.microedition.lcdui.Image[]{m_Icon}, 2, - 1, 0x0900);
				cnt.setVerticalAlignment(3);
				m_button = new ButtonControl(cnt, 1);
				m_topCtrl = m_button;
			}
			
			if (sLabel != null)
			{
				m_label = sLabel;
			}
			
			m_editstyle = editstyle;

			// Compose layout
			m_list = new Layout();
			
			if ((editstyle & STYLE_EDIT_KEYPRESS_SELECTION) != 0)
			{
				m_list.setKeypressSelectionMode(true);
			}
			
			m_list.setLayoutListener(this);
			m_list.setStyle(2);
			m_list.setCommandListener(this);
			m_list.setCommands(new javax.microedition.lcdui.Command[]{m_selectCmd, m_cancelCmd});
			
			// Fill List
			updateList(null);
		}
		
		/// <summary>
		/// Frames come first, then each child is placed from this control's current position.
		/// child.m_y = m_y + (child.m_origY - m_origY), so with m_origY 100, m_y 40 and label
		/// m_origY 104, the label paints at 44 minus m_label_offset. Each translate moves the
		/// graphics origin to the child's absolute position, whatever translation was active
		/// before.
		/// </summary>
		public override void  paint(javax.microedition.lcdui.Graphics g)
		{
			if ((m_nStyle & STYLE_SUPERFRAME) > 0)
			{
				SkinManager.drawBoxEx(g, 0, 0, m_width, m_height, 1004);
			}
			if ((m_nStyle & STYLE_SUPERFRAME_SEARCH) > 0)
			{
				SkinManager.drawBoxEx(g, 0, 0, m_width, m_height, 1005);
			}
			
			if (m_label != null)
			{
				m_label.m_y = m_y + m_label.m_origY - m_origY - m_label_offset;
				g.translate(m_label.m_x - g.getTranslateX(), m_label.m_y - g.getTranslateY());
				m_label.paint(g);
			}
			
			if (m_topCtrl != null)
			{
				m_topCtrl.m_y = m_y + m_topCtrl.m_origY - m_origY;
				g.translate(m_topCtrl.m_x - g.getTranslateX(), m_topCtrl.m_y - g.getTranslateY());
				// The frame is drawn outside the top control by its border width on every side.
				if ((m_nStyle & STYLE_SEARCHFRAME) > 0)
				{
					int frame_width = SkinManager.getFrameBorderWidth(1005);
					SkinManager.drawBoxEx(g, - frame_width, - frame_width, m_topCtrl.m_width + 2 * frame_width, m_topCtrl.m_height + 2 * frame_width, 1005);
				}
				else if ((m_nStyle & SYTLE_EDIT_WITH_BUTTONBACK) > 0)
				{
					int frame_width = SkinManager.getFrameBorderWidth(1000);
					SkinManager.drawBoxEx(g, - frame_width, - frame_width, m_topCtrl.m_width + 2 * frame_width, m_topCtrl.m_height + 2 * frame_width, 1000);
				}
				m_topCtrl.paint(g);
			}
			
			// A disabled control is dimmed inside a 1-pixel inset.
			if (!m_bEnabled)
			{
				SkinManager.dimArea(g, 1, 1, m_width - 2, m_height - 2);
			}
		}
		
		/// <summary>
		/// Selection state is delegated to the top control when there is one.
		/// </summary>
		public override bool isSelected()
		{
			if (m_topCtrl != null)
			{
				return m_topCtrl.isSelected();
			}
			else
			{
				return base.isSelected();
			}
		}
		
		public override void  selected()
		{
			if (m_topCtrl != null)
			{
				m_topCtrl.selected();
			}
		}
		
		public override void  unselected()
		{
			if (m_topCtrl != null)
			{
				m_topCtrl.unselected();
			}
		}
		
		/// <summary>
		/// The action id is matched only when the list opens without a remembered selection.
		/// </summary>
		public virtual void  setPreselectItem(int actionID)
		{
			m_Preselect = true;
			m_PreselectActionID = actionID;
		}
		
		public virtual void  deactivatePreselection()
		{
			m_Preselect = false;
		}
		
		public virtual void  setRememberLastSelection(bool value_Renamed)
		{
			m_bRememberLastSelection = value_Renamed;
		}
		
		public virtual void  activateDropDownList(bool bActivate)
		{
			activateDropDownList(bActivate, true);
		}
		
		/// <summary>
		/// Opening resets scroll and highlight, stacks the list against the top control, then
		/// highlights the remembered index or else the matching preselect entry. The loop does not
		/// break, so the last matching entry wins. Closing pops the list back to m_parentFocus and,
		/// after a cancel, also releases this control's focus to that parent. Opening an already
		/// open list only restacks nothing and keeps the flag true.
		/// </summary>
		private void  activateDropDownList(bool bActivate, bool setFocus)
		{
			if (m_list == null)
			{
				return ;
			}
			if (bActivate)
			{
				if (!m_bDropDownActive)
				{
					m_list.m_scrollPos = 0;
					m_list.selectItem(- 1);
					// Position code 7 is used when the control sits below the middle of the
					// display, otherwise 6. For example, with a display height of 320, m_y 200
					// picks 7.
					if (m_y > ResolutionData.Display_Height / 2)
					{
						RallaLin.s_navContent.stackComponent(m_list, m_topCtrl, 7, setFocus);
					}
					else
					{
						RallaLin.s_navContent.stackComponent(m_list, m_topCtrl, 6, setFocus);
					}
					if (m_nSelection != - 1 && m_bRememberLastSelection)
					{
						m_list.selectItem(m_nSelection);
					}
					else if (m_Preselect == true)
					{
						for (int i = 0; i < m_list.size(); i++)
						{
							Component cmp = m_list.elementAt(i);
							if (cmp.getActionId() == m_PreselectActionID)
							{
								m_list.selectItem(i);
							}
						}
					}

				}
			}
			else if (m_bDropDownActive)
			{
				if (RallaLin.s_navContent.peekComponent() == m_list)
				{
					RallaLin.s_navContent.popComponent(null, m_parentFocus);
					Component cmp = m_list.getSelectedItem();
					if (cmp != null)
					{
						cmp.m_selected = false;
						m_list.selectItem(- 1);
					}
				}
				else
				{
					RallaLin.s_navContent.popComponent(null, m_parentFocus);
				}
				m_bDropDownActive = false;
				if (m_was_canceled)
				{
					m_focusSource = m_parentFocus;
					releaseFocus();
				}
			} // fi
			
			m_bDropDownActive = bActivate;
		}
		
		/// <summary>
		/// Records the parent that focus returns to and clears the cancel flag. An edit line takes
		/// focus, a button style opens its list at once, and the command bar is refreshed in both
		/// cases.
		/// </summary>
		public virtual void  activate(Component parent)
		{
			m_was_canceled = false;
			m_parentFocus = parent;
			if (m_edit != null && m_edit.isFocusable())
			{
				m_edit.setFocus(this);
			}
			if (m_button != null)
			{
				activateDropDownList(true);
			}
			SkinManager.inst().updateCommandsFromFocus();
		}
		
		/// <summary>
		/// Called when the stacked list hands focus back: it closes the list and releases focus to
		/// the parent component.
		/// </summary>
		public override void  focusReturned(Component from)
		{
			activateDropDownList(false);
			m_focusSource = m_parentComponent;
			releaseFocus();
		}
		
		/// <summary>
		/// Lays children out top to bottom: an optional outer frame, the label, the edit line or
		/// button, then the frame again, adding each height to m_nOffset. Each child is resized
		/// twice: first with a placeholder height (1000 or 100) so it can measure itself at that
		/// width, then at its preferred size. A negative width stops after the base resize.
		/// </summary>
		public override void  resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			
			if (width < 0)
			{
				return ;
			}
			
			bool map = (m_nStyle & (STYLE_SUPERFRAME_SEARCH | STYLE_SUPERFRAME)) > 0;
			m_nOffset = 0;
			bool search = (m_nStyle & (STYLE_SUPERFRAME_SEARCH)) > 0;
			int top_bottom_frame_width = search? SkinManager.getFrameBorderWidth(1005):SkinManager.getFrameBorderWidth(1004);
			// Side insets exist only with a superframe style; the top and bottom inset is reduced
			// by m_dropdown_offset.
			int left_right_frame_width = map?top_bottom_frame_width:0;
			top_bottom_frame_width -= m_dropdown_offset;
			
			if (map)
			{
				m_nOffset += top_bottom_frame_width;
			}
			
			int searchOffset = 0;
			if (m_label != null)
			{
				
				// The label is indented by the side frame only for the button style; with an edit
				// line it starts at the left edge.
				int offset = left_right_frame_width;
				if (m_edit != null)
				{
					offset = 0;
				}
				m_label.resize(m_x + offset, m_y + m_nOffset, width - 2 * offset, 1000);
				m_label.resize(m_x + offset, m_y + m_nOffset, m_label.getPreferredWidth(), m_label.getPreferredHeight());
				// In single-line style the label sits left of the edit line and shifts it right by
				// the label width; otherwise it stacks above it.
				if ((m_nStyle & STYLE_SINGLE_LINE) != 0)
				{
					searchOffset += m_label.getPreferredWidth();
				}
				else
				{
					m_nOffset += m_label.getPreferredHeight();
				}
			}
			
			if (m_edit != null)
			{
				int offset = 0;
				int offset_internal = 0;
				if ((m_nStyle & STYLE_SEARCHFRAME) > 0)
				{
					offset_internal = SkinManager.getFrameBorderWidth(1005);
				}
				else if ((m_nStyle & SYTLE_EDIT_WITH_BUTTONBACK) > 0)
				{
					offset_internal = SkinManager.getFrameBorderWidth(1004);
				}

				// The edit line is inset by the inner frame plus the side frame on each side, and
				// the inner frame minus m_dropdown_offset is added above and below it. For
				// example, border 4, offset 1 and edit height 20 add 3 + 20 + 3 = 26.
				offset += offset_internal + left_right_frame_width;
				offset_internal -= m_dropdown_offset;
				m_nOffset += offset_internal;

				m_edit.resize(m_x + offset + searchOffset, m_y + m_nOffset, width - 2 * offset - searchOffset, 100);
				m_edit.resize(m_x + offset + searchOffset, m_y + m_nOffset, width - 2 * offset - searchOffset, m_edit.getPreferredHeight());
				m_nOffset += m_edit.getPreferredHeight();
				m_nOffset += offset_internal;
			}
			if (m_button != null)
			{
				m_button.resize(m_x + left_right_frame_width, m_y + m_nOffset, width - 2 * left_right_frame_width, 100);
				m_button.resize(m_x + left_right_frame_width, m_y + m_nOffset, width - 2 * left_right_frame_width, m_button.getPreferredHeight());
				m_nOffset += m_button.getPreferredHeight();
			}
			if (map)
			{
				m_nOffset += top_bottom_frame_width;
			}
			
			// Centres a single-line label vertically in the total height. For example, a total of
			// 30 and a label of 14 place it at m_y + 8.
			if (m_label != null && (m_nStyle & STYLE_SINGLE_LINE) != 0)
			{
				m_label.setPosition(m_label.m_x, m_y + (m_nOffset - m_label.getPreferredHeight()) / 2);
			}
		}
		
		/// <summary>
		/// Moves every child by the same delta; an unchanged position returns early.
		/// </summary>
		public override void  setPosition(int x, int y)
		{
			if (x == m_x && y == m_y)
			{
				return ;
			}
			int diff_x = x - m_x;
			int diff_y = y - m_y;
			
			base.setPosition(x, y);
			
			if (m_edit != null)
			{
				m_edit.setPosition(m_edit.m_x + diff_x, m_edit.m_y + diff_y);
			}
			if (m_button != null)
			{
				m_button.setPosition(m_button.m_x + diff_x, m_button.m_y + diff_y);
			}
			if (m_label != null)
			{
				m_label.setPosition(m_label.m_x + diff_x, m_label.m_y + diff_y);
			}
		}
		
		/// <summary>
		/// Non-empty text refilters the list; emptied text closes an open list.
		/// </summary>
		public virtual void  LEC_stringChanged(string str)
		{
			if (str.Length != 0)
			{
				updateDropDown();
			}
			else
			{
				if (isOpened())
				{
					activateDropDownList(false);
				}
			}
		}
		
		/// <summary>
		/// Screen updates are batched between startUpdate and endUpdate. The edit line supplies
		/// getTextForLRU rather than its full text. Empty text closes the list without moving focus
		/// and then refocuses the edit line. When updateList swaps in a new list, the old one is
		/// closed first so that the new m_list is the one stacked. A non-empty list is then opened;
		/// an empty one only triggers a redraw if something was open.
		/// </summary>
		virtual public void updateDropDown()
		{
			SkinManager.inst().startUpdate();
			if (m_topCtrl == null)
			{
				return ;
			}
			string str = "";
			if (m_topCtrl is LineEditControl)
			{
				str = ((LineEditControl) m_topCtrl).getTextForLRU();
			}
			else
			{
				str = m_topCtrl.getText();
			}
			bool o = isOpened();
			if (m_list != null)
			{
				// close the dropdown list
				if (str.Length == 0 && m_bDropDownActive)
				{
					activateDropDownList(false, false);
					m_edit.setFocus(this);
					SkinManager.inst().endUpdate();
					return ;
				}
				
				// update the dropdown list
				if (str.Length != 0 && updateList(str))
				{
					activateDropDownList(false, false);
				}
				
				// activate or close
				if (m_list.size() > 0)
				{
					activateDropDownList(true, false);
				}
				else if (o)
				{
					SkinManager.inst().redrawScreen();
				}
			} // fi
			SkinManager.inst().endUpdate();
		}
		
		public override void  executeTimer(System.Object[] userdata)
		{
			updateDropDown();
		}
		
		/// <summary>
		/// With null, every item is appended to the existing list and true is returned. Otherwise
		/// the prefix is the last space-separated word. If that word is empty, the previous word
		/// plus a space is used, or with no previous word true is returned and the list is left
		/// unchanged. Matching is a case-insensitive StartsWith into a fresh Layout, and o_str
		/// keeps texts unique.
		/// </summary>
		private bool updateList(string substr)
		{
			int i;
			if (substr == null)
			{
				for (i = 0; i < m_liItems.Length; i++)
				{
					m_list.addChild(m_liItems[i]);
				}
				return true;
			}
			
			
			string[] words = Util.split(substr, ' ');
			string str = "";
			if (words.Length > 0)
			{
				str = words[words.Length - 1];
			}
			if (str.Length == 0)
			{
				if (words.Length > 1)
				{
					str = words[words.Length - 2] + " ";
				}
				else
				{
					return true;
				}
			}
			
			Layout new_list = new Layout();
			
			if ((m_editstyle & STYLE_EDIT_KEYPRESS_SELECTION) != 0)
			{
				new_list.setKeypressSelectionMode(true);
			}
			
			new_list.setLayoutListener(this);
			new_list.setCommandListener(this);
			new_list.setCommands(new javax.microedition.lcdui.Command[]{m_selectCmd, m_cancelCmd});

			string p;
			Vector o_str;
			bool newOneFound;
			
			o_str = new Vector(m_liItems.Length, 5);
			for (i = 0; i < m_liItems.Length; i++)
			{
				p = m_liItems[i].getText();
				if (p != null)
				{
					if (!o_str.contains(p) && p.ToLower().StartsWith(str.ToLower()))
					{
						o_str.addElement(p);
						new_list.addChild(m_liItems[i]);
					}
					// Unless STYLE_EDIT_WITHOUT_SUBSTRINGS is set in m_nStyle, each word of a
					// multi-word item can become its own entry. For example, typing "yo" against
					// "new york" adds a new "york" entry. Each word is marked as seen even when it
					// does not match, so a later item cannot add it again.
					if ((m_nStyle & STYLE_EDIT_WITHOUT_SUBSTRINGS) == 0 && p.IndexOf(' ') > 0)
					{
						foreach (string t in Util.split(p, ' '))
						{
							p = t;
							if (!o_str.contains(p))
							{
								o_str.addElement(p);
								if (p != null && p.ToLower().StartsWith(str.ToLower()))
								{
									new_list.addChild(new FTIControl(p, null, 0, -1, 1));
								}
							}
						}
					}
				}
			}
			
			// Returns false and keeps the old list when the new one holds the same component
			// references in the same order. Per-word entries are new objects each time, so any
			// word match counts as a change.
			newOneFound = false;
			if (new_list.size() == m_list.size())
			{
				for (i = 0; i < new_list.size(); i++)
				{
					if (new_list.elementAt(i) != m_list.elementAt(i))
					{
						newOneFound = true;
						break;
					}
				}
				if (!newOneFound)
					return false;
			}
			
			m_list = new_list;
			return true;
		}
		
		public override string getText()
		{
			if (m_topCtrl != null)
			{
				return m_topCtrl.getText();
			}
			else
			{
				return base.getText();
			}
		}
		
		/// <summary>
		/// Records the choice; with an edit line, only the last word is replaced. For example,
		/// "pizza new y" plus "york" gives "pizza new york". Text without spaces, or ending with a
		/// space, is replaced whole, e.g. "pizza " plus "pizza place" gives "pizza place".
		/// </summary>
		public virtual void  componentAction(Layout layout, Component item)
		{
			m_nSelection = layout.getSelectedIndex();
			m_cmpSelection = item;
			if (m_edit != null)
			{
				string currTxt = getText();
				int searchOffset = currTxt.LastIndexOf(' ');
				if (searchOffset != - 1)
				{
					if (searchOffset == currTxt.Length - 1)
					{
						currTxt = "";
					}
					else
					{
						currTxt = currTxt.Substring(0, (searchOffset) + (1));
					}
				}
				else
				{
					currTxt = "";
				}
				
				setText(currTxt + item.getText());
			}
			else
			{
				setText(item.getText());
			}
			
			// Any edit-line style matches here and closes the list back to the edit line; a button
			// style returns focus to its parent through focusReturned.
			if ((m_nStyle & STYLE_EDITLINE_WITH_PRESET_ITEMS) != 0)
			{
				if ((m_nStyle & STYLE_EDITWITHLRU) != 0)
				{
					activateDropDownList(false);
					m_edit.setFocus(this);
				}
				else
				{
					m_edit.releaseFocus();
				}
			}
			else if ((m_nStyle & STYLE_EDITLINE) != 0)
			{
				m_edit.setFocus(this);
				SkinManager.inst().redrawControl(this);
			}
			else
			{
				focusReturned(null);
			}
		}
		
		/// <summary>
		/// Moving up past the first entry hands focus back to the edit line.
		/// </summary>
		public virtual void  selectionExceeds(Layout layout, bool bTop)
		{
			if (bTop && (m_nStyle & STYLE_EDITLINE) > 0 && m_edit != null)
			{
				m_edit.setFocus(this);
			}
		}
		
		public override void  focusLost(Component newFocus)
		{
			activateDropDownList(false);
		}
		
		/// <summary>
		/// When items carry their own commands, the list's commands are rebuilt from the shared
		/// defaults followed by the highlighted item's own. The select command is appended only on
		/// a native command bar when none of them is SCREEN type, and the navigation bar is then
		/// refreshed.
		/// </summary>
		public virtual void  selectionChanged(Layout layout, Component item)
		{
			if (item == null)
			{
				return ;
			}
			m_cmpHighlighted = item;
			
			bool selectCmdAdded = false;
			
			if (m_itemsHaveOwnCmds)
			{
				Vector v = new Vector(2, 1);
				if (m_defCmdsForAllItems != null)
				{
					for (int i = 0; i < m_defCmdsForAllItems.Length; ++i)
					{
						if (m_defCmdsForAllItems[i].getCommandType() == Command.SCREEN)
							selectCmdAdded = true;
						v.addElement(m_defCmdsForAllItems[i]);
					}
				}
				
				javax.microedition.lcdui.Command[] cmds = item.getCommands();
				if (cmds != null)
				{
					for (int i = 0; i < cmds.Length; ++i)
					{
						if (cmds[i].getCommandType() == Command.SCREEN)
							selectCmdAdded = true;
						v.addElement(cmds[i]);
					}
				}
				
				if (PhoneConstants.UseNativeCmdBar && !selectCmdAdded)
					v.addElement(m_selectCmd);

				
				if (v.size() > 0)
				{
					javax.microedition.lcdui.Command[] lCmds = new javax.microedition.lcdui.Command[v.size()];
					
					v.CopyTo(lCmds);
					
					m_list.setCommands(lCmds);
					RallaLin.s_navBar.updateCommandsFromFocus();
				}
			}
		}
		
		public virtual void  setItemsHaveOwnCmds(javax.microedition.lcdui.Command[] defaultCmdsForAllItems)
		{
			m_defCmdsForAllItems = defaultCmdsForAllItems;
			m_itemsHaveOwnCmds = true;
		}
		
		/// <summary>
		/// Valid only after resize; it stays 0 before the first layout.
		/// </summary>
		public override int getPreferredHeight()
		{
			return m_nOffset;
		}
		
		/// <summary>
		/// A button showing a chosen FTIControl gets a new FTIControl with the new text and the
		/// chosen item's images; otherwise the text goes to the top control or the base class.
		/// </summary>
		public override void  setText(string sText)
		{
			if ((m_cmpSelection is FTIControl) && (m_topCtrl is ButtonControl))
			{
				FTIControl cntr = (FTIControl) m_cmpSelection;
				FTIControl cnt = new FTIControl(sText, cntr.getImages(), 2, - 1, 0x0900);
				((ButtonControl) m_topCtrl).setControl(cnt);
			}
			else if (m_topCtrl != null)
			{
				m_topCtrl.setText(sText);
			}
			else
			{
				base.setText(sText);
			}
		}
		
		virtual public bool isOpened()
		{
			return m_bDropDownActive;
		}
		
		virtual public int getSelectedIndex()
		{
			return m_nSelection;
		}
		
		virtual public Component getSelectedItem()
		{
			return m_cmpSelection;
		}
		
		virtual public Component getHighlightedItem()
		{
			return m_cmpHighlighted;
		}
		
		/// <summary>
		/// A CANCEL-type command counts as a cancel only when focus is not in the edit line;
		/// m_deleteCmd is also built with CANCEL type. Both branches close the list, so a cancel
		/// also releases focus to the parent there, and the base handler runs only when nothing was
		/// cancelled.
		/// </summary>
		public override void  commandAction(javax.microedition.lcdui.Command cmd, javax.microedition.lcdui.Displayable disp)
		{
			if (cmd.getCommandType() == javax.microedition.lcdui.Command.CANCEL)
			{
				if (Component.s_currentFocus != m_edit)
				{
					m_was_canceled = true;
				}
			}
			if (m_forwardCommandListener != null && !m_was_canceled)
			{
				activateDropDownList(false);
				base.commandAction(cmd, disp);
			}
			else
			{
				activateDropDownList(false);
				if (!m_was_canceled)
				{
					base.commandAction(cmd, disp);
				}
			}
		}
		
		/// <summary>
		/// The commands also go to the current list; a list later rebuilt by updateList starts
		/// again with select and cancel.
		/// </summary>
		public override void  setCommands(javax.microedition.lcdui.Command[] cmds)
		{
			base.setCommands(cmds);
			if (m_list != null)
			{
				m_list.setCommands(cmds);
			}
		}
		
		virtual public Layout getListLayout()
		{
			return m_list;
		}
		
		/// <summary>
		/// A disabled control paints dimmed and is reported as not selectable.
		/// </summary>
		virtual public void  enable(bool bEnable)
		{
			m_bEnabled = bEnable;
		}
		
		public override bool isSelectable()
		{
			if (!m_bEnabled)
			{
				return false;
			}
			else
			{
				return base.isSelectable();
			}
		}
		
		public override bool handleCallKey()
		{
			return false;
		}
		
		public override void  handleDeleteKey()
		{
		}
		
		
		
		/// <summary>
		/// List entries follow Hashtable key order, not recency. Objects built by the other
		/// constructors keep m_dicTypes at -1, which has every bit set, so all four read
		/// dictionaries are merged.
		/// </summary>
		private FTIControl[] fillLRUList(int listFont)
		{
			Hashtable lru = getMultipleDicViaHashTable(m_dicTypes);
			FTIControl[] liItems = new FTIControl[lru.size()];
			Enumeration enu = lru.keys();
			
			int i = 0;
			while (enu.hasMoreElements())
			{
				liItems[i] = new FTIControl((string) enu.nextElement(), null, listFont, - 1, 1);
				i++;
			}
			return liItems;
		}
		
		/// <summary>
		/// Replaces m_liItems using font 0; the visible list changes only on the next updateList.
		/// </summary>
		virtual public void  updateLRUDropDownList()
		{
			FTIControl[] lru = fillLRUList(0);
			m_liItems = lru;
		}
		/// <summary>
		/// Creates the five commands with localized labels; delete uses the CANCEL type, like
		/// cancel.
		/// </summary>
		private void  InitBlock()
		{
			m_okCmd = new javax.microedition.lcdui.Command(Str.t[resource.Str.IDX_OK], javax.microedition.lcdui.Command.SCREEN, 0);
			m_searchCmd = new javax.microedition.lcdui.Command(Str.t[resource.Str.IDX_SEARCH], javax.microedition.lcdui.Command.SCREEN, 0);
			m_selectCmd = new javax.microedition.lcdui.Command(Str.t[com.yahoo.go.util.PhoneConstants.CMD_SELECT_STRING], javax.microedition.lcdui.Command.SCREEN, 0);
			m_cancelCmd = new javax.microedition.lcdui.Command(Str.t[resource.Str.IDX_CANCEL], javax.microedition.lcdui.Command.CANCEL, 0);
			m_deleteCmd = new javax.microedition.lcdui.Command(Str.t[resource.Str.IDX_DELETE], javax.microedition.lcdui.Command.CANCEL, 0);
		}
	}
}
