/*
 * Implements a drop-down widget whose header is either a button (first constructor) or a
 * single-line edit field (the other two), with a list of candidate items shown as a stacked layout
 * next to it. Items come from predefined components or from recent-entry lists kept in the storage
 * cache under keys "DIC" plus a flag value. Typed text narrows them by case-insensitive prefix.
 * Expanding pushes the list layout onto RallaLin.s_navContent and keeps the returned ID so
 * collapsing can pop it; m_isExpanded guards both. The control observes its edit header and
 * forwards callbacks to an optional outer observer after handling cancel and recent-entry commands
 * itself.
 */
using System;
using com.yahoo.go.app;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.util;
using javax.microedition.lcdui;
namespace com.yahoo.go.skinui
{
	
	
	
	/// <summary>
	/// Header and list are separate components; this control sizes, paints and positions the
	/// header, and hands the list to the navigation area only while expanded.
	/// </summary>
	public class DropDownControl2:Component, ILayoutListener, ILineEditControlObserver
	{
		private void  InitBlock()
		{
			// The commands must exist before any constructor calls initDropDownLayout, which
			// attaches m_selectCmd and m_cancelCmd. m_cancelCmd carries priority
			// IS_DROPDOWN_CANCEL, which commandAction checks so that this command is not passed on
			// to the base class.
			m_selectCmd = new Command(Str.t[24], 5, 0);
			m_cancelCmd = new Command(Str.t[13], 1, IS_DROPDOWN_CANCEL);
			m_lruCmd = new CommandEx(Str.t[57], Command.OK, 0, - 1);
		}
		
		//**********************************************************************
		//	CONSTANTS
		//**********************************************************************
		internal const int MBOOSTER_MAX_INSTANCES = 5;
		
		/// <summary>
		/// Used as single values: paint and resize compare m_frameStyle with ==, and any value
		/// other than INLINE or DOUBLELINE takes the plain path in resize.
		/// </summary>
		public const int FRAME_STYLE_INLINE = 1;
		public const int FRAME_STYLE_DOUBLELINE = 2;
		public const int FRAME_STYLE_PLAIN = 4;
		
		/// <summary>
		/// Bit flags OR-ed into m_dicTypes; each set bit selects one stored list under the key
		/// "DIC" plus the flag, e.g. DIC_WEATHER reads "DIC8".
		/// </summary>
		public const int DIC_NONE = 0;
		public const int DIC_SEARCH = 1;
		public const int DIC_FLICKR = 2;
		public const int DIC_WEATHER = 8;
		public const int DIC_LOCAL = 64;
		// the recent-locations list, under the name the local screens use
		public const int LOCAL_SEARCH_DICT_INDEX = DIC_LOCAL;
		/// <summary>
		/// Extra flag in m_dicTypes: with it set, a command of type 5 on an empty edit field opens
		/// the list instead of being handled normally.
		/// </summary>
		public static int DIC_OPEN_ON_EMPTY_INPUT = 128;
		
		/// <summary>
		/// Caps applied by getMaxDicSize when a new string is added to a stored list;
		/// DIC_WEATHER_MAXCOUNT also limits how many items show when the list opens from m_lruCmd
		/// or from empty input.
		/// </summary>
		private const int DIC_SEARCH_MAXCOUNT = 80;
		private const int DIC_WEATHER_MAXCOUNT = 10;
		private const int DIC_DEFAULT_MAXCOUNT = 20;
		
		public const int AID_PRESELECTED_ITEM = 999999;
		public const int AID_PRESELECTED_ITEM_OVERRIDE = 888888;
		
		//**********************************************************************
		//	CLASS VARIABLES
		//**********************************************************************
		
		//	commands
		private Command m_selectCmd;
		private Command m_cancelCmd;
		private Command m_lruCmd;
		
		//	styles
		public static int listFont = 0;
		/// <summary>
		/// Font for header text; setText also measures against it to decide whether to shorten.
		/// </summary>
		public static int headerFont = 2;
		
		//	components: header (LEC or a Button) + list (a List Layout)
		private Component m_dropDownHeader = null;
		/// <summary>
		/// Label drawn under the header, only when m_frameStyle is FRAME_STYLE_DOUBLELINE.
		/// </summary>
		public FTIControl m_frameFTI = null;
		/// <summary>
		/// Full candidate list; m_dropDownListLayout is rebuilt from it by loadDropDownLayout and
		/// holds only the filtered, capped subset.
		/// </summary>
		private Vector m_dropDownItemList = null;
		private Layout m_dropDownListLayout = null;
		/// <summary>
		/// ID returned by stackComponent; collapseDropDown needs it to pop the same layout.
		/// </summary>
		private int m_dropDownListLayoutID = 0;
		
		/// <summary>
		/// True when the list opens below the header; set by expandDropDown and read by the key and
		/// selection-edge handlers to know which direction leads between header and list.
		/// </summary>
		private bool m_menuOrientationNormal = true;
		
		private int IS_DROPDOWN_CANCEL = 42;
		
		//	LRU
		public int m_dicTypes = DIC_NONE;
		private bool m_splitLRU = true;
		
		//	generic settings
		private bool m_isExpanded = false;
		public int m_frameStyle = FRAME_STYLE_PLAIN;
		private int m_frameBorderWidth = 0;
		/// <summary>
		/// Total height computed in resize and returned by getPreferredHeight; stays 0 until resize
		/// runs with a non-negative width.
		/// </summary>
		private int m_widgetHeight = 0;
		
		private ILineEditControlObserver m_observer;
		
		private Command[] m_commands = null;
		
		private bool m_isButtonControl = false;
		
		/// <summary>
		/// Set by the cancel paths and cleared by activate, so it reports whether the last
		/// activation ended in a cancel.
		/// </summary>
		private bool m_wasCanceled = false;
		
		/// <summary>
		/// Mirror the list layout's selection after setCurrentSelected*; index -1 means none.
		/// expandDropDown reapplies the index because the layout object is replaced on each
		/// rebuild.
		/// </summary>
		private Component m_currentSelectedItem = null;
		private int m_currentSelectedIndex = - 1;
		
		
		/// <summary>
		/// Button-header form: a null label becomes an empty one, and a label without the two-line
		/// flag is rebuilt with the same text and images in headerFont plus that flag. In button
		/// mode loadDropDownLayout ignores the filter, so all predefined items are always listed.
		/// </summary>
		public DropDownControl2(FTIControl initFTI, Component[] predefinedItems)
		{
			InitBlock();
			if (initFTI == null)
			{
				initFTI = new FTIControl("", null, headerFont, - 1, FTIControl.PPOS_LEFT);
			}
			if ((initFTI.getFlags() & FTIControl.FTI_STATE_TWO_LINES) == 0)
			{
				initFTI = new FTIControl(initFTI.getText(), initFTI.getImages(), headerFont, - 1, initFTI.getFlags() | FTIControl.FTI_STATE_TWO_LINES);
			}
			
			m_dropDownHeader = new ButtonControl(initFTI, ButtonControl.BUTTON_STANDARD);
			m_isButtonControl = true;
			initDropDown();
			
			if (predefinedItems != null)
			{
				for (int a = 0; a < predefinedItems.Length; a++)
				{
					m_dropDownItemList.addElement(predefinedItems[a]);
				}
			}
			loadDropDownLayout("", - 1);
		}
		
		/// <summary>
		/// Edit-header form with fixed items. editStyles of 0 or less falls back to standard input
		/// with commands on activate. The header gets this control as parent and observer, so its
		/// text and key callbacks arrive here first.
		/// </summary>
		public DropDownControl2(System.String initText, Component[] predefinedItems, int frameStyle, FTIControl frameLabel, int editStyles)
		{
			InitBlock();
			m_frameStyle = frameStyle;
			m_frameFTI = frameLabel;
			if (editStyles <= 0)
			{
				editStyles = LineEditControl.INPUT_STANDARD | LineEditControl.COMMANDS_ON_ACTIVATE;
			}
			m_dropDownHeader = new LineEditControl(LineEditControl.HORIZONTAL, initText, editStyles);
			((LineEditControl) m_dropDownHeader).setMargins(0, 0, 0, 0);
			m_dropDownHeader.setParent(this);
			((LineEditControl) m_dropDownHeader).setObserver(this);
			initDropDown();
			
			if (predefinedItems != null)
			{
				for (int a = 0; a < predefinedItems.Length; a++)
				{
					m_dropDownItemList.addElement(predefinedItems[a]);
				}
			}
			loadDropDownLayout("", - 1);
		}
		
		/// <summary>
		/// Edit-header form fed from stored dictionaries. loadDics must follow initDropDown, which
		/// creates the item vector it fills; a null initial text becomes "", which every item
		/// starts with, so the first list is unfiltered.
		/// </summary>
		public DropDownControl2(System.String initText, int dicTypes, int frameStyle, FTIControl frameLabel, int editStyles)
		{
			InitBlock();
			m_dicTypes = dicTypes;
			m_frameStyle = frameStyle;
			m_frameFTI = frameLabel;
			if (editStyles <= 0)
			{
				editStyles = LineEditControl.INPUT_STANDARD | LineEditControl.COMMANDS_ON_ACTIVATE;
			}
			m_dropDownHeader = new LineEditControl(LineEditControl.HORIZONTAL, initText, editStyles);
			((LineEditControl) m_dropDownHeader).setMargins(0, 0, 0, 0);
			m_dropDownHeader.setParent(this);
			((LineEditControl) m_dropDownHeader).setObserver(this);
			initDropDown();
			loadDics();
			if (initText == null)
			{
				initText = "";
			}
			loadDropDownLayout(initText, - 1);
		}
		/// <summary>
		/// Measures the frame border and creates an empty item list and layout; constructors
		/// replace this layout via loadDropDownLayout before it is ever shown.
		/// </summary>
		public virtual void  initDropDown()
		{
			m_frameBorderWidth = SkinManager.getFrameBorderWidth(SkinManager.FRM_DROPDOWN_INACTIVE);
			m_dropDownItemList = new Vector();
			m_dropDownListLayout = new Layout();
			initDropDownLayout(m_dropDownListLayout);
		}
		
		/// <summary>
		/// Applies the same margins to the control and its header.
		/// </summary>
		public override void  setMargins(int left, int right, int top, int bottom)
		{
			base.setMargins(left, right, top, bottom);
			m_dropDownHeader.setMargins(left, right, top, bottom);
		}
		
		/// <summary>
		/// Every layout built by loadDropDownLayout is new, so listener, command listener and
		/// select/cancel commands must be attached again each time.
		/// </summary>
		private void  initDropDownLayout(Layout l)
		{
			l.setKeypressSelectionMode(true);
			l.setLayoutListener(this);
			l.setStyle(DIC_WEATHER_MAXCOUNT);
			l.setCommandListener(this);
			l.setCommands(new Command[]{m_selectCmd, m_cancelCmd});
		}
		
		/// <summary>
		/// Non-plain styles draw the frame over the full widget height and shift by the border so
		/// the header paints inside it.
		/// </summary>
		public override void  paint(Graphics g)
		{
			if (m_frameStyle != FRAME_STYLE_PLAIN)
			{
				SkinManager.drawBoxEx(g, 0, 0, m_width, m_widgetHeight, SkinManager.FRM_DROPDOWN_INACTIVE);
				g.translate(m_frameBorderWidth, m_frameBorderWidth);
			}
			m_dropDownHeader.paint(g);
			
			// The label is sized to its preferred width, the origin is reset to the control's
			// corner (m_x minus the current translation), then shifted to centre it below the
			// header and two borders; e.g. width 200 and label 80 give offsetX 60. The last
			// translate leaves the origin one border right of the corner.
			if (m_frameFTI != null && m_frameStyle == FRAME_STYLE_DOUBLELINE)
			{
				m_frameFTI.resize(0, 0, getPreferredWidth(), 5000);
				g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
				int offsetX = m_width / 2 - m_frameFTI.getPreferredWidth() / 2;
				g.translate(offsetX, 2 * m_frameBorderWidth + m_dropDownHeader.getPreferredHeight());
				m_frameFTI.paint(g);
				g.translate(m_x - g.getTranslateX() + m_frameBorderWidth, m_y - g.getTranslateY());
			}
			
		}
		
		public override int getPreferredHeight()
		{
			return m_widgetHeight;
		}
		
		/// <summary>
		/// Timer callback: rebuilds the shown list by collapsing and expanding again.
		/// </summary>
		public override void  executeTimer(System.Object[] userdata)
		{
			redrawDropDown();
		}
		
		/// <summary>
		/// Negative widths update only the base bounds and leave the header and height untouched.
		/// </summary>
		public override void  resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			
			if (width < 0)
			{
				return ;
			}
			// Each child is first laid out with a tall height (1000) at the final width so its
			// preferred height can be measured, then resized to that height. Inline example:
			// header 30, border 3 gives m_widgetHeight 36.
			if (m_frameStyle == FRAME_STYLE_INLINE)
			{
				m_dropDownHeader.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth, width - 2 * m_frameBorderWidth, 1000);
				m_dropDownHeader.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth, width - 2 * m_frameBorderWidth, m_dropDownHeader.getPreferredHeight());
				m_widgetHeight = m_dropDownHeader.getPreferredHeight() + 2 * m_frameBorderWidth;
			}
			else if (m_frameStyle == FRAME_STYLE_DOUBLELINE)
			{
				// With a label the height stacks header, label and one border each: header 30,
				// label 15, border 3 gives 51.
				if (m_frameFTI != null)
				{
					m_dropDownHeader.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth, width - 2 * m_frameBorderWidth, 1000);
					m_dropDownHeader.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth, width - 2 * m_frameBorderWidth, m_dropDownHeader.getPreferredHeight());
					m_frameFTI.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth + m_dropDownHeader.getPreferredHeight(), m_width - 2 * m_frameBorderWidth, 1000);
					m_frameFTI.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth + m_dropDownHeader.getPreferredHeight(), m_width - 2 * m_frameBorderWidth, m_frameFTI.getPreferredHeight());
					m_widgetHeight = m_frameFTI.getPreferredHeight() + m_frameBorderWidth + m_dropDownHeader.getPreferredHeight() + m_frameBorderWidth;
				}
				else
				{
					m_dropDownHeader.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth, width - 2 * m_frameBorderWidth, 1000);
					m_dropDownHeader.resize(m_x + m_frameBorderWidth, m_y + m_frameBorderWidth, width - 2 * m_frameBorderWidth, m_dropDownHeader.getPreferredHeight());
					m_widgetHeight = m_dropDownHeader.getPreferredHeight() + 2 * m_frameBorderWidth;
				}
			}
			else
			{
				// Plain style: no border, header fills the width and sets the height alone.
				m_dropDownHeader.resize(m_x, m_y, width, 1000);
				m_dropDownHeader.resize(m_x, m_y, width, m_dropDownHeader.getPreferredHeight());
				m_widgetHeight = m_dropDownHeader.getPreferredHeight();
			}
		}
		
		/// <summary>
		/// Returns the header's text, whichever header type it is.
		/// </summary>
		public override System.String getText()
		{
			return m_dropDownHeader.getText();
		}
		
		public virtual Component getCurrentSelectedItem()
		{
			return m_currentSelectedItem;
		}
		
		public virtual int getCurrentSelectedIndex()
		{
			return m_currentSelectedIndex;
		}
		
		/// <summary>
		/// The stored item and index are read back from the layout, so they hold what the layout
		/// actually selected; a null item or negative index leaves everything unchanged.
		/// </summary>
		public virtual void  setCurrentSelectedItem(Component comp)
		{
			if (comp == null)
			{
				return ;
			}
			m_dropDownListLayout.selectItem(comp);
			m_currentSelectedItem = m_dropDownListLayout.getSelectedItem();
			m_currentSelectedIndex = m_dropDownListLayout.getSelectedIndex();
		}
		
		public virtual void  setCurrentSelectedIndex(int idx)
		{
			if (idx < 0)
			{
				return ;
			}
			m_dropDownListLayout.selectItem(idx);
			m_currentSelectedItem = m_dropDownListLayout.getSelectedItem();
			m_currentSelectedIndex = m_dropDownListLayout.getSelectedIndex();
		}
		
		
		/// <summary>
		/// Only read by addLRUsToItemList during loadDics, so it affects items after the next
		/// loadDics; the dictionary constructor has already loaded with the default true.
		/// </summary>
		public virtual void  setSplitLRU(bool split)
		{
			m_splitLRU = split;
		}
		
		//==================================================================================================
		//From ILayoutListener
		//==================================================================================================
		public virtual bool componentAction(Layout layout, Component item)
		{
			// Button mode: the header shows the picked item's text, images and flags plus
			// two-line, and the selection is recorded. Edit mode copies only the text into the
			// field; the stored selection fields are not updated.
			if (isButtonControl())
			{
				int flag = 0;
				if (item is FTIControl)
				{
					flag = ((FTIControl) item).getFlags();
				}
				((ButtonControl) m_dropDownHeader).setControl(new FTIControl(item.getText(), item.getImages(), headerFont, - 1, flag | FTIControl.FTI_STATE_TWO_LINES));
				setCurrentSelectedItem(item);
			}
			else
			{
				m_dropDownHeader.setText(item.getText());
			}
			// After collapsing, edit mode returns focus to the header only if no other layouts
			// remain stacked; button mode gives focus up. Returns true in every case.
			collapseDropDown();
			if (!isButtonControl())
			{
				if (!RallaLin.s_navContent.hasStackedLayouts())
				{
					m_dropDownHeader.setFocus(this);
				}
			}
			else
			{
				releaseFocus();
			}
			if (!NavContentArea.isGlobalNotificationAllowed())
			{
				NavContentArea.hideGlobalNotifications();
			}
			
			return true;
		}
		
		//------------------------------------------
		public override void  setText(System.String txt)
		{
			// Button mode shortens text that is wider than the header minus 2 pixels before
			// building a new label; the edit field takes the text as is.
			if (m_dropDownHeader is LineEditControl)
			{
				((LineEditControl) m_dropDownHeader).setText(txt);
			}
			else
			{
				if (Fonts.getWidth(txt, Fonts.getSkinFont(headerFont)) > m_dropDownHeader.m_width - 2)
				{
					txt = Fonts.getShortenString(txt, m_dropDownHeader.m_width, Fonts.getSkinFont(headerFont));
				}
				((ButtonControl) m_dropDownHeader).setControl(new FTIControl(txt, null, headerFont, - 1, FTIControl.PPOS_TOP | FTIControl.PPOS_LEFT | FTIControl.FTI_STATE_TWO_LINES));
			}
		}
		
		//------------------------------------------
		public override void  commandAction(Command cmd, Displayable disp)
		{
			// Recent-entry command: opens the list unfiltered (null filter) with at most
			// DIC_WEATHER_MAXCOUNT of the first items, e.g. 25 items show the first 10. Already
			// open means nothing happens.
			if (cmd == m_lruCmd)
			{
				if (!isExpanded())
				{
					loadDropDownLayout(null, DIC_WEATHER_MAXCOUNT);
					expandDropDown();
					SkinManager.inst().invalidateCommands();
					SkinManager.inst().redrawScreen();
				}
				return ;
			}
			else if ((m_dicTypes & DIC_OPEN_ON_EMPTY_INPUT) == DIC_OPEN_ON_EMPTY_INPUT && cmd.getCommandType() == 5 && m_dropDownHeader != null && ((LineEditControl) m_dropDownHeader).getTextLength() < 1)
			{
				if (!isExpanded())
				{
					loadDropDownLayout(null, DIC_WEATHER_MAXCOUNT);
					expandDropDown();
					SkinManager.inst().invalidateCommands();
					SkinManager.inst().redrawScreen();
				}
				return ;
			}
			else
			{
				// A type 5 command closes an open list before anything else.
				if (cmd.getCommandType() == 5 && isExpanded())
				{
					collapseDropDown();
				}
				
				// A command labelled like m_cancelCmd, or of type 0, counts as a cancel: the flag
				// is set, the list closes and focus goes back as in componentAction.
				if (cmd.getLabel().Equals(Str.t[13]) || cmd.getCommandType() == 0)
				{
					m_wasCanceled = true;
					collapseDropDown();
					if (!isButtonControl())
					{
						if (!RallaLin.s_navContent.hasStackedLayouts())
						{
							m_dropDownHeader.setFocus(this);
						}
					}
					else
					{
						releaseFocus();
					}
					
				}
				// m_cancelCmd's priority marks it as internal, so it stops here; every other
				// command reaches the base handler.
				if (cmd.getPriority() == IS_DROPDOWN_CANCEL)
				{
					return ;
				}
				
				base.commandAction(cmd, disp);
				
				if (!NavContentArea.isGlobalNotificationAllowed())
				{
					NavContentArea.hideGlobalNotifications();
				}
				
			}
		}
		
		//==================================================================================================
		//From ILineEditControlObserver
		//==================================================================================================
		public virtual bool LEC_commandAction(Command cmd, Displayable disp)
		{
			// Cancel is handled locally; any other command goes to the outer observer, and false
			// is returned when there is none.
			if (cmd == m_cancelCmd)
			{
				m_wasCanceled = true;
				collapseDropDown();
				return true;
			}
			if (m_observer != null)
			{
				return m_observer.LEC_commandAction(cmd, disp);
			}
			return false;
		}
		
		//------------------------------------------
		public virtual Command[] LEC_getCommands()
		{
			// Empty field: no items gives no commands, a closed list offers m_lruCmd, an open list
			// offers m_cancelCmd. Any text defers to the outer observer.
			if (((LineEditControl) getDropDownHeader()).getText().Length == 0)
			{
				if (m_dropDownItemList == null || m_dropDownItemList.isEmpty())
				{
					return null;
				}
				else if (!m_isExpanded)
				{
					return new Command[]{m_lruCmd};
				}
				else
				{
					return new Command[]{m_cancelCmd};
				}
			}
			else
			{
				if (m_observer != null)
				{
					return m_observer.LEC_getCommands();
				}
				return null;
			}
		}
		
		//------------------------------------------
		public virtual bool LEC_handleKey(int key, int gameAction)
		{
			// Only while the list is open does the orientation-matching key move focus into it;
			// all other keys go to the outer observer.
			if (isExpanded())
			{
				// DOWN (1) enters a list below the header, UP (21) a list that opens upward. In both
				// orientations, that move sends focus from the header into the list.
				if (gameAction == Canvas.DOWN && m_menuOrientationNormal || gameAction == 21 && !m_menuOrientationNormal)
				{
					m_dropDownListLayout.setFocus(m_dropDownHeader);
					return true;
				}
			}
			if (m_observer != null)
			{
				return m_observer.LEC_handleKey(key, gameAction);
			}
			return false;
		}
		
		//------------------------------------------
		public virtual void  LEC_stringChanged(System.String str)
		{
			// Empty text closes the list. Otherwise the edit field's LRU form of its text becomes
			// the filter, e.g. items "Paris" and "pizza" with "PA" keep only "Paris".
			if (str.Length < 1)
			{
				collapseDropDown();
				if (m_observer != null)
				{
					m_observer.LEC_stringChanged(str);
				}
			}
			else
			{
				if (!isButtonControl())
				{
					str = ((LineEditControl) m_dropDownHeader).getTextForLRU();
				}
				
				if (str == null)
				{
					str = "";
				}
				// The layout is rebuilt and then re-stacked; if nothing matches, expandDropDown
				// leaves the list closed. The observer receives the filter string, not the raw
				// argument.
				loadDropDownLayout(str, - 1);
				redrawDropDown();
				
				if (m_observer != null)
				{
					m_observer.LEC_stringChanged(str);
				}
			}
		}
		
		//==================================================================================================
		//Public methods required by ILineEditControlObserver
		//==================================================================================================
		
		public virtual DropDownControl2 setCommandHandling(Command[] cmds, com.yahoo.go.app.ICommandListener cl)
		{
			// Stores the commands returned by getCommands and the forward listener; an edit header
			// also gets the commands, with this control as its listener. Returns this for
			// chaining.
			m_commands = cmds;
			m_forwardCommandListener = cl;
			if (!isButtonControl())
			{
				((LineEditControl) m_dropDownHeader).setCommandHandling(cmds, this);
			}
			return this;
		}
		
		
		//==================================================================================================
		//From ILayoutListener
		//==================================================================================================
		public virtual void  selectionChanged(Layout layout, Component item)
		{
		}
		
		//------------------------------------------
		public virtual void  selectionExceeds(Layout layout, bool bTop)
		{
			// Moving off the list edge that faces the header (top for a downward list, bottom for
			// an upward one) returns focus to an edit header; button mode does nothing.
			if (bTop && m_menuOrientationNormal || !bTop && !m_menuOrientationNormal)
			{
				if (!isButtonControl())
				{
					m_dropDownHeader.setFocus(this);
				}
			}
		}
		//------------------------------------------
		public override void  unselected()
		{
			// Selection state is mirrored onto the header.
			m_dropDownHeader.unselected();
			m_selected = false;
		}
		
		//------------------------------------------
		public override void  selected()
		{
			m_dropDownHeader.selected();
			m_selected = true;
		}
		//------------------------------------------
		public override bool handleCallKey()
		{
			return false;
		}
		
		//------------------------------------------
		public override void  handleDeleteKey()
		{
		}
		
		public virtual bool isButtonControl()
		{
			return m_isButtonControl;
		}
		
		//==================================================================================================
		//From Component
		//==================================================================================================
		
		public virtual bool wasCanceled()
		{
			return m_wasCanceled;
		}
		
		//------------------------------------------
		public virtual bool isExpanded()
		{
			return m_isExpanded;
		}
		
		//------------------------------------------
		public virtual Component getDropDownHeader()
		{
			return m_dropDownHeader;
		}
		
		//------------------------------------------
		public virtual Layout getDropDownListLayout()
		{
			return m_dropDownListLayout;
		}
		
		//------------------------------------------
		public virtual Component[] getDropDownItemListArray()
		{
			// New array over the full item list, not the filtered layout; elements are the same
			// component references.
			Component[] retArr = new Component[m_dropDownItemList.size()];
			m_dropDownItemList.CopyTo(retArr);
			return retArr;
		}
		
		//------------------------------------------
		public override Command[] getCommands()
		{
			// Null until setCommandHandling stores commands.
			return m_commands;
		}
		
		//------------------------------------------
		public virtual void  activate(Component parentLayout)
		{
			// Records where focus came from and clears the cancel flag; an edit header takes focus
			// so the user can type, while a button header opens the list at once.
			m_focusSource = parentLayout;
			m_wasCanceled = false;
			if (!isButtonControl())
			{
				activateLEC();
			}
			else
			{
				expandDropDown();
			}
		}
		
		//------------------------------------------
		private void  activateLEC()
		{
			if (m_dropDownHeader.isFocusable())
			{
				m_dropDownHeader.setFocus(this);
			}
		}
		
		//------------------------------------------
		public override bool onKeyPressed(int keyCode, int gameAction)
		{
			// With a parent, the control marks itself focused and passes the key on; without one,
			// or without a resolvable parent, it returns false.
			if (m_parentComponent != null)
			{
				m_focused = true;
				Component target = getParent();
				if (target != null)
				{
					return target.onKeyPressed(keyCode, gameAction);
				}
			}
			
			return false;
		}
		
		//------------------------------------------
		public override void  focusReturned(Component from)
		{
			// Focus coming back from the list ends the interaction: the list closes and focus is
			// released.
			collapseDropDown();
			releaseFocus();
		}
		
		//------------------------------------------
		public override void  focusLost(Component newFocus)
		{
			collapseDropDown();
		}
		
		//------------------------------------------
		private void  expandDropDown()
		{
			// Already open means no change. The header is redrawn and repaints serviced before
			// stacking; an empty layout leaves the control closed with m_isExpanded false.
			if (isExpanded())
			{
				return ;
			}
			SkinManager.inst().redrawControl(m_dropDownHeader);
			SkinManager.inst().serviceRepaints();
			if (m_dropDownListLayout.size() < 1)
			{
				return ;
			}
			
			m_isExpanded = true;
			// The header's y is reset to the control top plus border (none for plain) so the
			// stacked list anchors to where the header really is.
			m_dropDownHeader.m_y = m_y + (m_frameStyle != FRAME_STYLE_PLAIN?m_frameBorderWidth:0);
			// Controls in the lower half open upward, anchored at the bottom; e.g. display height
			// 320 and m_y 200 gives an upward list.
			if (m_y > ResolutionSkinData.Display_Height / 2)
			{
				m_menuOrientationNormal = false;
				m_dropDownListLayoutID = RallaLin.s_navContent.stackComponent(m_dropDownListLayout, m_dropDownHeader, NavContentArea.ANCHOR_BOTTOM, isButtonControl());
			}
			else
			{
				m_menuOrientationNormal = true;
				m_dropDownListLayoutID = RallaLin.s_navContent.stackComponent(m_dropDownListLayout, m_dropDownHeader, NavContentArea.ANCHOR_NARROWED, isButtonControl());
			}
			
			// The remembered index is reapplied because loadDropDownLayout may have replaced the
			// layout since it was set.
			if (getCurrentSelectedIndex() >= 0)
			{
				m_dropDownListLayout.selectItem(getCurrentSelectedIndex());
			}
			
			if (m_dropDownHeader.isFocusable() && !isButtonControl())
			{
				m_dropDownHeader.setFocus(this);
			}
		}
		
		//------------------------------------------
		public virtual void  collapseDropDown()
		{
			// Pops only when open, so repeated calls do nothing after the first.
			if (isExpanded())
			{
				m_isExpanded = false;
				RallaLin.s_navContent.popComponent(m_dropDownListLayoutID);
			}
		}
		//------------------------------------------
		public override void  setPosition(int x, int y)
		{
			if (x == m_x && y == m_y)
			{
				return ;
			}
			// The header moves by the same delta to keep its offset: moving from (10,20) to
			// (10,50) shifts it down 30.
			int deltaX = x - m_x;
			int deltaY = y - m_y;
			base.setPosition(x, y);
			m_dropDownHeader.setPosition(m_dropDownHeader.m_x + deltaX, m_dropDownHeader.m_y + deltaY);
		}
		
		//------------------------------------------
		public virtual void  redrawDropDown()
		{
			collapseDropDown();
			expandDropDown();
		}
		
		//------------------------------------------
		private void  loadDropDownLayout(System.String filterString, int maxCount)
		{
			// Builds a new layout rather than clearing the old one, so an open list keeps showing
			// the old layout until collapsed and expanded again.
			Layout l = new Layout();
			initDropDownLayout(l);
			// Negative maxCount means all items; the cap is taken before filtering, so only the
			// first size items are tested against the filter.
			int size = maxCount < 0 || maxCount > m_dropDownItemList.size()?m_dropDownItemList.size():maxCount;
			// Button mode or a null filter adds the items unfiltered.
			if (!isButtonControl() && filterString != null)
			{
				for (int i = 0; i < size; i++)
				{
					if (((Component) m_dropDownItemList.elementAt(i)).getText().ToLower().StartsWith(filterString.ToLower()))
					{
						l.addChild((Component) m_dropDownItemList.elementAt(i));
					}
				}
			}
			else
			{
				for (int i = 0; i < size; i++)
				{
					l.addChild((Component) m_dropDownItemList.elementAt(i));
				}
			}
			
			m_dropDownListLayout = l;
		}
		
		//------------------------------------------
		public virtual void  loadDics()
		{
			// Clears then appends dictionaries in the order search, Flickr, local, weather; an
			// entry already present from an earlier one is skipped.
			m_dropDownItemList.removeAllElements();
			if ((m_dicTypes & DIC_SEARCH) == DIC_SEARCH)
			{
				addLRUsToItemList(loadDicFromRMS(DIC_SEARCH));
			}
			if ((m_dicTypes & DIC_FLICKR) == DIC_FLICKR)
			{
				addLRUsToItemList(loadDicFromRMS(DIC_FLICKR));
			}
			if ((m_dicTypes & DIC_LOCAL) == DIC_LOCAL)
			{
				addLRUsToItemList(loadDicFromRMS(DIC_LOCAL));
			}
			if ((m_dicTypes & DIC_WEATHER) == DIC_WEATHER)
			{
				addLRUsToItemList(loadDicFromRMS(DIC_WEATHER));
			}
		}
		
		private FTIControl[] loadDicFromRMS(int dic)
		{
			// A missing cache entry gives null. Otherwise one list item per stored string, in
			// stored order, which puts the newest first.
			Vector lruvector = (Vector) StorageManager.getCacheObject_NE("DIC" + dic);
			if (lruvector == null)
			{
				return null;
			}
			FTIControl[] lruArray = new FTIControl[lruvector.size()];
			if (lruvector != null)
			{
				for (int i = 0; i < lruArray.Length; i++)
				{
					lruArray[i] = new FTIControl((System.String) lruvector.elementAt(i), null, listFont, ResolutionSkinData.component_DropDown_ListBackground_color, 2049);
				}
			}
			return lruArray;
		}
		
		/// <summary>
		/// Null input is ignored. With splitting on, each space-separated word is added before the
		/// whole entry, e.g. "new york" yields "new", "york", "new york", minus any already listed.
		/// </summary>
		private void  addLRUsToItemList(FTIControl[] lruList)
		{
			if (lruList == null)
				return ;
			System.String[] lruArray;
			for (int a = 0; a < lruList.Length; a++)
			{
				if (m_splitLRU)
				{
					lruArray = com.yahoo.go.util.Util.split(lruList[a].getText(), ' ');
					for (int i = 0; i < lruArray.Length; i++)
					{
						if (!checkDuplicateEntriesInItemList(lruArray[i]))
						{
							m_dropDownItemList.addElement(new FTIControl(lruArray[i], null, listFont, ResolutionSkinData.component_DropDown_ListBackground_color, 2049));
						}
					}
				}
				
				if (!checkDuplicateEntriesInItemList(lruList[a].getText()))
				{
					m_dropDownItemList.addElement(lruList[a]);
				}
			}
		}
		
		/// <summary>
		/// Compares trimmed text with every current item, ordinal and case-sensitive, so "Rome" and
		/// "rome" are both kept.
		/// </summary>
		private bool checkDuplicateEntriesInItemList(System.String text)
		{
			for (int a = 0; a < m_dropDownItemList.size(); a++)
			{
				if (System.String.CompareOrdinal(text.Trim(), ((FTIControl) m_dropDownItemList.elementAt(a)).getText().Trim().ToString()) == 0)
				{
					return true;
				}
			}
			return false;
		}
		
		//BEGIN: Statics Methods
		public static bool deleteLRUsFromRMS(int dicTypes)
		{
			// DIC_NONE returns true without deleting; otherwise the result of the last delete
			// performed is returned, with weather checked last.
			bool ret = true;
			
			if (dicTypes == DIC_NONE)
			{
				return ret;
			}
			
			if ((dicTypes & DIC_SEARCH) == DIC_SEARCH)
			{
				ret = StorageManager.deleteCacheObject_NE("DIC" + DIC_SEARCH);
			}
			
			if ((dicTypes & DIC_FLICKR) == DIC_FLICKR)
			{
				ret = StorageManager.deleteCacheObject_NE("DIC" + DIC_FLICKR);
			}
			
			if ((dicTypes & DIC_LOCAL) == DIC_LOCAL)
			{
				ret = StorageManager.deleteCacheObject_NE("DIC" + DIC_LOCAL);
			}
			
			if ((dicTypes & DIC_WEATHER) == DIC_WEATHER)
			{
				ret = StorageManager.deleteCacheObject_NE("DIC" + DIC_WEATHER);
			}
			
			return ret;
		}
		
		//------------------------------------------
		public static void  addStringToDicts(System.String addString, int dicTypes)
		{
			
			// Nothing is stored for DIC_NONE or an empty string; each selected dictionary is
			// updated on its own.
			if (dicTypes == DIC_NONE)
			{
				return ;
			}
			if (addString.Length <= 0)
				return ;
			
			if ((dicTypes & DIC_SEARCH) == DIC_SEARCH)
			{
				checkAndAddStringToRMS(DIC_SEARCH, addString);
			}
			
			if ((dicTypes & DIC_FLICKR) == DIC_FLICKR)
			{
				checkAndAddStringToRMS(DIC_FLICKR, addString);
			}
			
			if ((dicTypes & DIC_LOCAL) == DIC_LOCAL)
			{
				checkAndAddStringToRMS(DIC_LOCAL, addString);
			}
			
			if ((dicTypes & DIC_WEATHER) == DIC_WEATHER)
			{
				checkAndAddStringToRMS(DIC_WEATHER, addString);
			}
		}
		
		//------------------------------------------
		private static void  checkAndAddStringToRMS(int dic, System.String addString)
		{
			// A missing list starts empty. A string already present, after trimming, changes
			// nothing and is not moved.
			Vector lvect = (Vector) StorageManager.getCacheObject_NE("DIC" + dic);
			if (lvect == null)
			{
				lvect = new Vector();
			}
			
			if (!lvect.contains(addString.Trim()))
			{
				// A full list drops its last, oldest entry before the new one goes to the front;
				// e.g. the 11th weather entry removes index 9. The cache is written only when
				// something changed.
				if (lvect.size() >= getMaxDicSize(dic))
					lvect.removeElementAt(lvect.size() - 1);
				lvect.insertElementAt(addString.Trim(), 0);
				StorageManager.storeCacheObject_NE("DIC" + dic, lvect, StorageManager.CACHE_REPLACE);
			}
			lvect = null;
		}
		
		/// <summary>
		/// Flickr, local and any other value get DIC_DEFAULT_MAXCOUNT.
		/// </summary>
		private static int getMaxDicSize(int dic)
		{
			switch (dic)
			{
				
				case DIC_SEARCH: 
					return DIC_SEARCH_MAXCOUNT;
				
				case DIC_WEATHER: 
					return DIC_WEATHER_MAXCOUNT;
				
				default: 
					return DIC_DEFAULT_MAXCOUNT;
				
			}
		}
		//END: Statics Methods
		
		public virtual void  setObserver(ILineEditControlObserver observer, bool fireTextChangedDuringMultitap)
		{
			// Sets the outer observer; the multitap flag applies only when the header is an edit
			// field.
			m_observer = observer;
			if (m_dropDownHeader is LineEditControl)
			{
				((LineEditControl) m_dropDownHeader).enableFireTextChangedDuringMultitap(fireTextChangedDuringMultitap);
			}
		}
	}
}
