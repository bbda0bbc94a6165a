/*
 * Lays out child components in a vertical scrolling column below an optional fixed header
 * component, paints them, and moves selection and focus among them by keys and pointer. resize
 * measures the fixed component first. It then calls lresize to stack the children and set the
 * scroll extents, and reloaded_buildSITable to record each selectable child or sub-item as an
 * int[7] entry in m_siTable. The keyboard and pointer paths find, test and select entries through
 * that table. Painting, scrolling, visibility tests and scrollbar drawing all share m_scrollPos,
 * m_scrollVisible and m_scrollTotal. Each child keeps its content position in m_origY, and layout
 * and paint refresh m_y as m_origY minus m_scrollPos.
 */
using System;
using javax.microedition.lcdui;

namespace com.yahoo.go.skinui
{
	using Vector = javaNet.util.Vector;
	using Integer = javaNet.lang.Integer;
	using com.yahoo.go.app;
	using com.yahoo.go.util;

	public class Layout : Component
	{
		internal const int MBOOSTER_MAX_INSTANCES = 20;
		/// <summary>
		/// Indices into the array built by getBookmarkFromState and read by gotoBookmark: scroll
		/// position, selected child index, and selected sub-item index. The sub-item slot stays
		/// null unless the selected child is a text or image control.
		/// </summary>
		public const int BM_SCROLLPOS = 0;
		public const int BM_SELINDEX = 1;
		public const int BM_SELDATA = 2;
		public const int BM_MAX = 3;
		/// <summary>
		/// Indices into each m_siTable entry as reloaded_buildSITable fills it: content top and
		/// bottom (based on m_origY), left and right x, child index, sub-item index (-1 for a whole
		/// child) and the entry's own position in the table. A right edge smaller than the left
		/// edge marks an entry spanning lines, which reloaded_getSelItemFromPos handles.
		/// </summary>
		public const int SIT_SY = 0;
		public const int SIT_EY = 1;
		public const int SIT_SX = 2;
		public const int SIT_EX = 3;
		public const int SIT_INDEX = 4;
		public const int SIT_SUBINDEX = 5;
		public const int SIT_SITINDEX = 6;
		public const int SIT_SIZE = 7;
		/// <summary>
		/// Scroll-bar zones returned by identifyScrollAction and kept in m_nCurrentScrollAction: up
		/// arrow, down arrow, track above the thumb, track below the thumb, and the thumb itself.
		/// -1 means the press was not on the bar.
		/// </summary>
		private const int SA_NOTHING = -1;
		private const int SA_UP = 0;
		private const int SA_DOWN = 1;
		private const int SA_PAGEUP = 2;
		private const int SA_PAGEDOWN = 3;
		private const int SA_DRAG = 4;
		/// <summary>
		/// Values for m_nScrollType: 0 draws a track with a thumb, 1 draws only the up and down
		/// arrow images.
		/// </summary>
		public const int SCROLLTYPE_NORMAL = 0;
		public const int SCROLLTYPE_ARROWS = 1;
		/// <summary>
		/// Multi-tap window for processNumKeys: pressing the same key again within this many
		/// milliseconds advances to the next character.
		/// </summary>
		private const int KEY_SELECTION_DELAY = 500;
		public const bool RALLALIN3_SELECTION_ANIMATION = false;
		public const bool RALLALIN3_SMOOTH_SCROLLING = false;
		public const bool RALLALIN3_ENABLE_SCROLL_GESTURE = true;
		/// <summary>
		/// ID_SMOOTH_SCROLLING matches the animation id that doSmoothScroll registers with
		/// SkinManager.
		/// </summary>
		protected internal const int ID_SELECTION_ANIMATION = 1;
		protected internal const int ID_SMOOTH_SCROLLING = 2;
		/// <summary>
		/// Bit flags for m_nStyle. reloaded_onKeyDownUp tests bit 2, STYLE_SELECTION_LIST, to
		/// scroll straight to a partly hidden target.
		/// </summary>
		public const int STYLE_DIM_SCREEN_BACKGROUND = 1;
		public const int STYLE_SELECTION_LIST = 2;
		public const int STYLE_POPUP_DROPDOWN = 8;
		// Popups dim the screen behind them.
		public const int STYLE_POPUP = STYLE_DIM_SCREEN_BACKGROUND;
		public const int STYLE_CONTROLCENTER = STYLE_SELECTION_LIST; // the option lists of the search screens
		public const int STYLE_BACKGROUND = STYLE_DIM_SCREEN_BACKGROUND;
		public const int STYLE_NO_BACKGROUND = 0;
		/// <summary>
		/// Action id stamped on the ButtonControl children that updateCommandButtons creates from
		/// commands. onKeyPressed and getCommands recognize such buttons by it.
		/// </summary>
		private const int s_actionIDCommandButton = -2097186718;
		/// <summary>
		/// Results of isItemVisibleEx: 1 when the item's top lies above the visible band but part
		/// of it shows, 2 when its bottom runs past the bottom, 3 when no part is visible.
		/// </summary>
		public const int ITEM_IS_NOT_HIDDEN = 0;
		public const int ITEM_IS_HIDDEN_ON_BOTTOM = 2;
		public const int ITEM_IS_HIDDEN_ON_TOP = 1;
		public const int ITEM_IS_HIDDEN = 3;
		/// <summary>
		/// Height passed to each child's resize during lresize, so the child lays itself out before
		/// its preferred height is read.
		/// </summary>
		public const int RESIZE_YOURSELF = 5000;
		/// <summary>
		/// Flag bits combined by handleInvalidateOnImageChange and acted on by
		/// invalidateOnImageChange: 1 redraws only the changed child, 2 redraws this whole layout,
		/// 4 relays out, 8 records that an ImageHolder was seen.
		/// </summary>
		private const int REDRAW_CONTROL = 1;
		private const int REDRAW_ALL = 2;
		private const int REFORMAT = 4;
		private const int HAS_IMAGE_HOLDER = 8;
		/// <summary>
		/// Scroll-bar width. InitializeStatic replaces the starting 4 with a skin-dependent value,
		/// and resize, getPreferredWidth and identifyScrollAction read it.
		/// </summary>
		private static int SCROLLBAR = 4;
		/// <summary>
		/// Distinct empty arrays used only as identity tags for timer callbacks; executeTimer
		/// compares the userdata it receives by reference.
		/// </summary>
		public static readonly object[] TIMER_TYPE_TEXTMARKER = new object[0];
		public static readonly object[] TIMER_TYPE_IMAGEREQUEST = new object[0];
		/// <summary>
		/// Rows of a key code and an index into Str.t. selectByKeyCodeAndCounter finds the row for
		/// a pressed key and cycles through the characters of that string.
		/// </summary>
		private static int[][] s_multitap_table;
		static Layout()
		{
			Layout.s_multitap_table = new int[][]
			{
				new int[] { 48, 1 },
				new int[] { 49, 1 },
				new int[] { 50, 1 },
				new int[] { 51, 1 },
				new int[] { 52, 1 },
				new int[] { 53, 1 },
				new int[] { 54, 1 },
				new int[] { 55, 1 },
				new int[] { 56, 1 },
				new int[] { 57, 1 },
				new int[] { 42, 1 },
				new int[] { 35, 1 }
			};
		}
		/// <summary>
		/// Multi-tap state shared by processNumKeys and processBBKeys: the last key, how many times
		/// in a row it was pressed, and when.
		/// </summary>
		private int m_lastKeyCode = -1;
		private int m_lastKeyCodeCounter = 0;
		private long m_lastKeyTime = 0L;
		private int m_spacing = 2;
		protected internal int m_margin = 3;
		/// <summary>
		/// Index of the selected child in m_children, or -1 when nothing is selected.
		/// </summary>
		internal int m_current = -1;
		/// <summary>
		/// Height reserved at the top for m_fixedComponent plus m_fixedAreaExtraSpace. resize
		/// recomputes it, and every viewport test subtracts it.
		/// </summary>
		internal int m_fixedArea = 0;
		internal int m_fixedAreaExtraSpace = 0;
		/// <summary>
		/// Scroll extents in pixels: total content height from lresize, viewport height (height
		/// minus m_fixedArea), and the content offset shown at the viewport top. doScroll and the
		/// pointer paths clamp the offset to the range 0 through m_scrollTotal - m_scrollVisible.
		/// </summary>
		internal int m_scrollTotal = 0;
		internal int m_scrollVisible = 0;
		internal int m_scrollPos = 0;
		/// <summary>
		/// Thumb length comes from lresize and the thumb top from calculateScrollThumbPos;
		/// identifyScrollAction hit-tests against both.
		/// </summary>
		protected internal int m_scrollThumb = 0;
		private int m_scrollThumbPos = 0;
		/// <summary>
		/// Distance between the press point and the thumb top at pointer press, so a thumb drag
		/// keeps the same grip point.
		/// </summary>
		private int m_dragScrollCorrection = 0;
		private int m_nCurrentScrollAction = -1;
		/// <summary>
		/// m_siTable entry hit by the last pointer press, or null when the press hit no selectable
		/// entry.
		/// </summary>
		private int[] m_lastPenPressSelection = null;
		/// <summary>
		/// Number of cluster head markers added by addChildClusteredHeadMarker; two or more make
		/// the page keys jump by cluster.
		/// </summary>
		internal int m_clustered = 0;
		/// <summary>
		/// Set by resize when the content is taller than the viewport. It gates scrollbar drawing,
		/// paging and content dragging.
		/// </summary>
		internal bool m_bScrollBar;
		internal bool m_bScrollerForbid = false;
		internal Component m_fixedComponent = null;
		private int m_nScrollType = 0;
		private int m_nStyle = 0;
		protected internal ILayoutListener m_layoutListener = null;
		protected internal bool m_keyRepeated = false;
		private bool m_noVisibleTest = false;
		private object[] m_bookmark = null;
		/// <summary>
		/// Cleared when invalidateOnImageChange finds no images to update, and set again by every
		/// paint, so hinted image notifications are ignored until the layout draws again.
		/// </summary>
		private bool m_handleOnImageChanged = true;
		/// <summary>
		/// Selection table of int[7] entries, laid out as the SIT_ indices describe, rebuilt on
		/// every resize.
		/// </summary>
		protected internal Vector m_siTable = null;
		protected internal bool m_bUseCSKAsCommand = false;
		private bool m_bLastFixedAtBottom = false;
		protected internal bool m_isTextMarkerVisible = false;
		/// <summary>
		/// Content y of the text marker image, and the time of the last scroll that moved it.
		/// executeTimer repositions the marker only after scrolling has paused.
		/// </summary>
		private int m_mrkLastPos = 0;
		protected internal long m_mrkLastAction = 0L;
		public bool m_nextChildReceivesFocus = false;
		/// <summary>
		/// Id of the periodic timer that repeats a held scroll-bar press, or -1 when none is
		/// running.
		/// </summary>
		private int m_pointerPressedTimerID = -1;
		private int m_pointerRepeatCoordX = 0;
		private int m_pointerRepeatCoordY = 0;
		/// <summary>
		/// Pointer y at the press and then at the last drag step; a drag becomes a content drag
		/// once it moves more than 10 pixels.
		/// </summary>
		private int m_pointerPressY = 0;
		/// <summary>
		/// Set once a drag has moved far enough. A release after a content drag selects nothing.
		/// </summary>
		private bool m_bContentDrag = false;
		private bool m_keypressSelects = false;
		private bool m_bAlwaysShowSelection = false;
		private bool m_addCommandsAsButtons = false;
		/// <summary>
		/// Commands to be turned into ButtonControl children; m_updateCommandButtons defers that
		/// work until the next resize.
		/// </summary>
		private Command[] m_buttonCommands = null;
		private bool m_updateCommandButtons = false;
		private static Image s_scrollTop = null;
		private static Image s_scrollMiddle = null;
		private static Image s_scrollBottom = null;
		protected internal static Image s_scrollArrDown = null;
		private static Image s_scrollArrDownFull = null;
		private static Image s_scrollArrUp = null;
		private static Image s_scrollArrUpFull = null;
		private static int s_scrollArrowHeight = 0;
		protected internal static bool s_hasPen = false;
		private static bool s_staticInitialized = false;
		private static Image s_textMarker = null;
		private bool m_smoothScrollDirectionDown = false;
		private bool m_smoothScrollPageWise = false;
		private int m_smoothScrollAmount = 0;
		private bool m_ignoreSpacingForFirstItem = false;
		protected internal int m_selCurPos = -1;
		protected internal int m_selTargetPos = 0;
		protected internal int m_selCurHeight = 0;
		protected internal int m_selTargetHeight = 0;
		/// <summary>
		/// Loads the shared scroll-bar images once per process. The text marker is checked before
		/// the one-time guard, so each later constructor requests a marker image that was not yet
		/// available. With a pointer device the arrow images hold two states side by side, so the
		/// bar width is half the image width plus 2, and drawScrollBarsPen draws one half at a
		/// time.
		/// </summary>
		private static void InitializeStatic()
		{
			if (Layout.s_textMarker == null)
			{
				ImageHolder imageHolder = com.yahoo.go.app.IconManager.getImageHolder("yicon://symbols/next", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				imageHolder.setNotAvailableNoImage();
				Image image = imageHolder.getImage();
				if (imageHolder.isImageAvailable())
				{
					Layout.s_textMarker = image;
				}
			}
			if (Layout.s_staticInitialized)
			{
				return;
			}
			Layout.s_staticInitialized = true;
			if (PhoneConstants.HasPointerDevice)
			{
				Layout.s_hasPen = true;
				Layout.s_scrollTop = SkinManager.skinImage("pen_scth_top.png");
				Layout.s_scrollMiddle = SkinManager.skinImage("pen_scth_middle.png");
				Layout.s_scrollBottom = SkinManager.skinImage("pen_scth_bottom.png");
				Layout.s_scrollArrDown = SkinManager.skinImage("pen_sc_bottom.png");
				Layout.s_scrollArrUp = SkinManager.skinImage("pen_sc_top.png");
				Layout.s_scrollArrowHeight = Layout.s_scrollArrDown.getHeight();
				Layout.SCROLLBAR = Layout.s_scrollArrDown.getWidth() / 2 + 2;
			}
			else
			{
				Layout.SCROLLBAR = ResolutionSkinData.SCROLL_BAR_WIDTH;
				Layout.s_scrollTop = SkinManager.skinImage("scroll_top.png");
				Layout.s_scrollMiddle = SkinManager.skinImage("scroll_middle.png");
				Layout.s_scrollBottom = SkinManager.skinImage("scroll_bottom.png");
				Layout.s_scrollArrDown = SkinManager.skinImage("frm_dropdown_arrow_down_disabled.png");
				Layout.s_scrollArrUp = SkinManager.skinImage("frm_dropdown_arrow_up_disabled.png");
			}
			Layout.s_scrollArrDownFull = SkinManager.skinImage("frm_dropdown_arrow_down_enabled.png");
			Layout.s_scrollArrUpFull = SkinManager.skinImage("frm_dropdown_arrow_up_enabled.png");
		}
		/// <summary>
		/// Starts with no margin instead of the field's initial 3, and makes sure the shared images
		/// are loaded.
		/// </summary>
		public Layout()
		{
			this.m_margin = 0;
			Layout.InitializeStatic();
		}
		/// <summary>
		/// Spacing and margin take effect on the next resize, when lresize reads them.
		/// </summary>
		public virtual Layout setSpacing(int spacing)
		{
			this.m_spacing = spacing;
			return this;
		}
		public virtual Layout setMargin(int margin)
		{
			this.m_margin = margin;
			return this;
		}
		/// <summary>
		/// When set, trySelectItem selects items even if they are not visible.
		/// </summary>
		public virtual void setNoVisibleTest(bool value_Renamed)
		{
			this.m_noVisibleTest = value_Renamed;
		}
		public virtual void setAddCommandsAsButtons(bool asButtons)
		{
			this.m_addCommandsAsButtons = asButtons;
		}
		/// <summary>
		/// In button mode the commands are kept for updateCommandButtons and the base command list
		/// is cleared; the buttons are created on the next resize.
		/// </summary>
		public override void setCommands(Command[] cmds)
		{
			if (!this.m_addCommandsAsButtons)
			{
				base.setCommands(cmds);
				return;
			}
			this.m_buttonCommands = cmds;
			this.m_updateCommandButtons = true;
			base.setCommands(null);
		}
		/// <summary>
		/// Works like button mode in setCommands but leaves the base command list as it is.
		/// </summary>
		public virtual void addTheseCommandsAsButtons(Command[] cmds)
		{
			this.m_buttonCommands = cmds;
			this.m_updateCommandButtons = true;
		}
		/// <summary>
		/// Adds one ButtonControl child per non-null pending command, tagged with
		/// s_actionIDCommandButton and carrying the command as its attribute. Commands of types 0,
		/// 1 and 2 go into the last slot of the result array, a later one replacing an earlier one.
		/// The base list is replaced only under the PhoneConstants and command-bar condition below.
		/// This runs from resize before lresize, so the new buttons are laid out in the same pass.
		/// </summary>
		private void updateCommandButtons()
		{
			if (!this.m_updateCommandButtons)
			{
				return;
			}
			if (this.m_buttonCommands != null)
			{
				Command[] commands = base.getCommands();
				// The result has one slot more than the base commands. For example, with 2 base
				// commands count is 3, and slots 0 and 1 later receive the base commands.
				int count = (commands != null) ? (commands.Length + 1) : 1;
				Command[] allCommands = new Command[count];
				for (int i = 0; i < this.m_buttonCommands.Length; i++)
				{
					if (this.m_buttonCommands[i] != null)
					{
						ButtonControl child = new ButtonControl(this.m_buttonCommands[i].getLabel(), 200);
						child.setAttribute(this.m_buttonCommands[i]);
						child.setActionId(Layout.s_actionIDCommandButton);
						this.addChild(child);
						switch (this.m_buttonCommands[i].getCommandType())
						{
						case 0:
						case 1:
						case 2:
							allCommands[allCommands.Length - 1] = this.m_buttonCommands[i];
							break;
						}
					}
				}
				if (!PhoneConstants.DialogButtonsToTI || PhoneConstants.BBMenuStyle || SkinManager.inst().getCommandBar() == null)
				{
					if (commands != null)
					{
						javaNet.lang.System.arraycopy(commands, 0, allCommands, 0, commands.Length);
					}
					base.setCommands(allCommands);
				}
			}
			// Cleared even when no commands were pending, so the buttons are added only once.
			this.m_updateCommandButtons = false;
		}
		/// <summary>
		/// When active, onKeyPressed first tries to select the first text item that starts with the
		/// character the key produces.
		/// </summary>
		public virtual void setKeypressSelectionMode(bool active)
		{
			this.m_keypressSelects = active;
		}
		public virtual void setAlwaysShowSelection(bool value_Renamed)
		{
			this.m_bAlwaysShowSelection = value_Renamed;
		}
		public virtual bool getAlwaysShowSelection()
		{
			return this.m_bAlwaysShowSelection;
		}
		/// <summary>
		/// Places the marker on the last text line of the viewport: scroll position plus viewport
		/// height minus one font line. This is skipped before the first layout, while the height is
		/// still 0.
		/// </summary>
		public virtual void enableTextMarker(bool bEnable)
		{
			this.m_isTextMarkerVisible = true;
			if (this.m_height != 0)
			{
				this.m_mrkLastPos = this.m_scrollPos + this.m_scrollVisible - Fonts.getHeight(0);
			}
		}
		public virtual void setStyle(int style)
		{
			this.m_nStyle = style;
		}
		public virtual int getStyle()
		{
			return this.m_nStyle;
		}
		public virtual void setScrollPos(int scrollPos)
		{
			this.m_scrollPos = scrollPos;
		}
		public virtual int getScrollPos()
		{
			return this.m_scrollPos;
		}
		/// <summary>
		/// Forbidding scrolling makes doScroll and doSmoothScroll return at once, hides the
		/// scrollbar, and reserves no width for it at the next resize.
		/// </summary>
		public virtual Layout enableScrolling(bool bScroll)
		{
			this.m_bScrollerForbid = !bScroll;
			return this;
		}
		public virtual void setScrollbarType(int sctype)
		{
			this.m_nScrollType = sctype;
		}
		/// <summary>
		/// Paints the background, then the fixed component at its own position, then the children
		/// clipped to the band below the fixed area, and the scrollbar last so it overlays the
		/// content. The caller's clip is saved before lpaint and restored after it. Painting also
		/// re-enables image change handling.
		/// </summary>
		public override void paint(Graphics g)
		{
			this.m_handleOnImageChanged = true;
			if (this.m_selected)
			{
				SkinManager.drawBoxEx(g, 0, 0, this.m_width, this.m_height, 1111);
			}
			else
			{
				if (this.m_backColor != -1)
				{
					g.setColor((long) this.m_backColor);
					g.fillRect(0, 0, this.m_width, this.m_height);
				}
			}
			if (this.m_fixedComponent != null)
			{
				// Each translate subtracts the current translation, which makes g.translate an
				// absolute move to the given origin.
				g.translate(this.m_fixedComponent.m_x - g.getTranslateX(), this.m_fixedComponent.m_y - g.getTranslateY());
				this.m_fixedComponent.paint(g);
			}
			g.translate(this.m_x - g.getTranslateX(), this.m_y - g.getTranslateY());
			int clipX = g.getClipX();
			int clipY = g.getClipY();
			int clipWidth = g.getClipWidth();
			int clipHeight = g.getClipHeight();
			int clipBottom = clipHeight + clipY;
			// The content clip height is the smaller of the caller's clip bottom and the viewport
			// height; for example, a clip bottom of 150 with a viewport of 200 gives 150.
			int visibleHeight = (clipBottom < this.m_scrollVisible) ? clipBottom : this.m_scrollVisible;
			g.setClip(0, this.m_fixedArea, this.m_width, visibleHeight);
			this.lpaint(g);
			// lpaint leaves the translation at the last child it painted, so it is reset to this
			// layout's origin before the clip is restored.
			g.translate(this.m_x - g.getTranslateX(), this.m_y - g.getTranslateY());
			g.setClip(clipX, clipY, clipWidth, clipHeight);
			if (this.m_bScrollBar && !this.m_bScrollerForbid)
			{
				if (Layout.s_hasPen)
				{
					this.drawScrollBarsPen(g);
				}
				else
				{
					this.drawScrollBars(g);
				}
			}
		}
		/// <summary>
		/// Classifies a child for binarySearch. It returns 1 when the child ends above the visible
		/// band, and 0 when it overlaps the band. It returns 2 when the child starts below the
		/// band, the index is out of range, or the slot is empty. The ordering relies on children
		/// being stacked in index order.
		/// </summary>
		private int binsearch_vis(int idx)
		{
			if (this.m_children == null)
			{
				return 2;
			}
			if (idx >= this.m_children_size)
			{
				return 2;
			}
			Component component = this.m_children[idx];
			if (component == null)
			{
				return 2;
			}
			if (component.m_origY + component.m_height - this.m_scrollPos < this.m_y + this.m_fixedArea)
			{
				return 1;
			}
			if (component.m_origY - this.m_scrollPos > this.m_y + this.m_height)
			{
				return 2;
			}
			return 0;
		}
		/// <summary>
		/// Searches the index range searchParams[1] to searchParams[2] for the first overlapping
		/// child and writes the result to searchParams[0]. A child above the band moves the low
		/// bound past it; a child below or overlapping moves the high bound below it. The range
		/// thus closes on the boundary, and mid follows the moved bound so its last value is that
		/// boundary.
		/// </summary>
		private void binarySearch(int[] searchParams)
		{
			int mid = 0;
			while (searchParams[1] <= searchParams[2])
			{
				mid = (searchParams[1] + searchParams[2]) / 2;
				if (this.binsearch_vis(mid) == 1)
				{
					searchParams[1] = (mid = mid + 1);
				}
				else
				{
					if (this.binsearch_vis(mid) == 2)
					{
						searchParams[2] = (mid = mid - 1);
					}
					else
					{
						searchParams[2] = mid - 1;
					}
				}
			}
			searchParams[0] = mid;
		}
		/// <summary>
		/// Returns 0 directly when the first child shows, and otherwise searches the whole child
		/// range. lpaint and freeNoneVisibleResources start from this index.
		/// </summary>
		private int getFirstVisibleElement()
		{
			if (this.isItemVisible(0))
			{
				return 0;
			}
			int[] searchParams = new int[]
			{
				0,
				0,
				this.m_children_size
			};
			this.binarySearch(searchParams);
			return searchParams[0];
		}
		/// <summary>
		/// Draws the marker at the layout's left edge, vertically centred on its content position
		/// minus the scroll offset. Nothing is drawn until the marker image has loaded.
		/// </summary>
		public virtual void drawTextMarker(Graphics g)
		{
			if (Layout.s_textMarker == null)
			{
				return;
			}
			g.translate(this.m_x - g.getTranslateX(), this.m_y - g.getTranslateY());
			g.drawImage(Layout.s_textMarker, 0, this.m_mrkLastPos - this.m_scrollPos, Graphics.LEFT | Graphics.VCENTER);
		}
		/// <summary>
		/// Paints children from the first visible one and stops at the first one that is not
		/// visible, which relies on children being ordered top to bottom. Each child's m_y is set
		/// from m_origY minus the scroll offset just before it is painted.
		/// </summary>
		public virtual void lpaint(Graphics g)
		{
			if (this.m_children == null)
			{
				return;
			}
			int firstVisibleElement = this.getFirstVisibleElement();
			for (int i = firstVisibleElement; i < this.m_children_size; i++)
			{
				if (!this.isItemVisible(i))
				{
					break;
				}
				Component component = this.m_children[i];
				// A nested Layout tests its own children's m_origY against its own scroll state.
				// Its children are therefore shifted by this layout's scroll for the paint and
				// shifted back after. The two calls must stay paired, or the nested positions
				// drift.
				if (component is Layout)
				{
					((Layout) component).adjustChildsOrigY(-this.m_scrollPos);
				}
				component.m_y = component.m_origY - this.m_scrollPos;
				g.translate(component.m_x - g.getTranslateX(), component.m_y - g.getTranslateY());
				component.paint(g);
				if (component is Layout)
				{
					((Layout) component).adjustChildsOrigY(this.m_scrollPos);
				}
			}
			if (this.m_bScrollBar && this.m_isTextMarkerVisible)
			{
				this.drawTextMarker(g);
			}
		}
		/// <summary>
		/// Adds offset to every child's content position; lpaint calls it with opposite signs
		/// around painting.
		/// </summary>
		private void adjustChildsOrigY(int offset)
		{
			for (int i = 0; i < this.m_children_size; i++)
			{
				Component child = this.m_children[i];
				if (child != null)
				{
					child.m_origY += offset;
				}
			}
		}
		public virtual void setLayoutListener(ILayoutListener listener)
		{
			this.m_layoutListener = listener;
		}
		/// <summary>
		/// The fixed component gets this layout as its parent and is sized by resize. resize runs
		/// here at once, so m_fixedArea includes the new component.
		/// </summary>
		public virtual void setFixedComponent(Component component)
		{
			this.m_fixedComponent = component;
			this.m_fixedComponent.setParent(this);
			this.resize(this.m_x, this.m_y, this.m_width, this.m_height);
		}
		public virtual Component getFixedComponent()
		{
			return this.m_fixedComponent;
		}
		public virtual void addText(string sText)
		{
			this.addChild(new FTIControl(sText, null, 0, -1, 768));
		}
		public virtual void addBoldText(string sText)
		{
			this.addChild(new FTIControl(sText, null, 2, -1, 768));
		}
		public virtual FTIControl addHeadingText(string sText)
		{
			return this.addHeadingText(sText, ResolutionSkinData.panel_all_header_background_color);
		}
		/// <summary>
		/// The control gets the default header flags only when the color equals the skin default;
		/// any other color is passed to the control as its background.
		/// </summary>
		public virtual FTIControl addHeadingText(string sText, int sHeadingBGColor)
		{
			FTIControl fTIControl;
			if (sHeadingBGColor == ResolutionSkinData.panel_all_header_background_color)
			{
				fTIControl = new FTIControl(sText, null, 2, -1, 4864);
			}
			else
			{
				fTIControl = new FTIControl(sText, null, 2, sHeadingBGColor, 768);
			}
			fTIControl.setMargins(-1, -1, ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM, ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM);
			this.addChild(fTIControl);
			return fTIControl;
		}
		/// <summary>
		/// A null component is ignored and -1 returned. The child is not laid out until the next
		/// resize.
		/// </summary>
		public override int addChild(Component component)
		{
			int result = -1;
			if (component != null)
			{
				result = base.addChild(component);
				component.setParent(this);
			}
			return result;
		}
		/// <summary>
		/// Relays out right away, then sets the parent.
		/// </summary>
		public virtual void insertChild(Component component, int idx)
		{
			base.insertChildAt(component, idx);
			this.resize(this.m_x, this.m_y, this.m_width, this.m_height);
			component.setParent(this);
		}
		/// <summary>
		/// Clears the selection when m_current now points past the end, then relays out. m_current
		/// is an index, so after an earlier child is removed it refers to whichever child now holds
		/// that index.
		/// </summary>
		public virtual void removeChild(int idx)
		{
			base.removeChildAt(idx);
			if (this.m_current >= this.m_children_size)
			{
				this.m_current = -1;
			}
			this.resize(this.m_x, this.m_y, this.m_width, this.m_height);
		}
		/// <summary>
		/// Throws ArgumentException when idx is not an existing index. The old child is neither
		/// unselected nor detached.
		/// </summary>
		public virtual void replaceComponent(Component comp, int idx)
		{
			if (this.m_children_size <= idx)
			{
				throw new System.ArgumentException();
			}
			this.m_children[idx] = comp;
			comp.setParent(this);
			this.resize(this.m_x, this.m_y, this.m_width, this.m_height);
		}
		/// <summary>
		/// Returns the first index at or after idx whose child is selectable, or -1.
		/// </summary>
		public virtual int getNextSelectableItem(int idx)
		{
			if (this.m_children != null)
			{
				for (int i = idx; i < this.m_children_size; i++)
				{
					Component component = this.m_children[i];
					if (component != null && component.isSelectable())
					{
						return i;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Searches backwards from idx inclusive; idx must be a valid index.
		/// </summary>
		public virtual int getPrevSelectableItem(int idx)
		{
			for (int i = idx; i >= 0; i--)
			{
				Component component = this.m_children[i];
				if (component != null && component.isSelectable())
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Only records the direction and step and registers animation id 2 at 50 ms intervals. A
		/// page step is the viewport height minus one line; a line step is one font line plus the
		/// line spacing.
		/// </summary>
		public virtual void doSmoothScroll(bool bDown, bool bPagewise)
		{
			if (this.m_bScrollerForbid)
			{
				return;
			}
			SkinManager.inst().registerAnimation(2, this, 50L);
			this.m_smoothScrollDirectionDown = bDown;
			this.m_smoothScrollPageWise = bPagewise;
			this.m_smoothScrollAmount = (bPagewise ? (this.m_scrollVisible - Fonts.getHeight(0)) : (Fonts.getHeight(0) + Fonts.getLineSpacing(0)));
		}
		public virtual void doScroll(bool bDown, bool bPagewise)
		{
			if (this.m_bScrollerForbid)
			{
				return;
			}
			int amount = bPagewise ? (this.m_scrollVisible - Fonts.getHeight(0)) : (Fonts.getHeight(0) + Fonts.getLineSpacing(0));
			if (bDown)
			{
				if (this.m_scrollPos + this.m_scrollVisible >= this.m_scrollTotal)
				{
					return;
				}
				this.m_scrollPos += amount;
				if (this.m_scrollPos > this.m_scrollTotal - this.m_scrollVisible)
				{
					this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
				}
			}
			else
			{
				this.m_scrollPos -= amount;
				if (this.m_scrollPos < 0)
				{
					this.m_scrollPos = 0;
				}
			}
			// getCommands depends on whether the selected item is visible, so commands are rebuilt
			// after each scroll.
			SkinManager.inst().invalidateCommands();
			if (this.m_isTextMarkerVisible)
			{
				this.notifyTextMarker();
			}
			SkinManager.inst().redrawControl(this);
		}
		/// <summary>
		/// A negative idx clears the selection and reports false. A hidden item is refused unless
		/// m_noVisibleTest is set. For a text item, upperPart picks its first or last visible link,
		/// so entering from above or below lands on the nearest link.
		/// </summary>
		private bool trySelectItem(int idx, bool upperPart)
		{
			if (idx < 0)
			{
				this.selectItem(-1);
				return false;
			}
			if (!this.m_noVisibleTest && !this.isItemVisible(idx))
			{
				return false;
			}
			this.selectItem(idx);
			if (this.getSelectedItem() is FTIControl)
			{
				FTIControl fTIControl = (FTIControl) this.getSelectedItem();
				int link = upperPart ? fTIControl.getFirstVisibleLink() : fTIControl.getLastVisibleLink();
				if (link != -1)
				{
					fTIControl.selectSubItem(link);
				}
			}
			return true;
		}
		/// <summary>
		/// Relays out after removing by reference; unlike removeChild(int), this does not check
		/// m_current.
		/// </summary>
		public override bool removeChild(Component component)
		{
			bool result = base.removeChild(component);
			this.update();
			return result;
		}
		public virtual void update()
		{
			this.resize(this.m_x, this.m_y, this.m_width, this.m_height);
		}
		/// <summary>
		/// Recomputes the whole layout in a fixed order: base sizing, pending command buttons, the
		/// fixed area, child layout through lresize, the scrollbar flag, the selection table, and
		/// finally each child's screen y. The selection table must be rebuilt after lresize,
		/// because its entries copy child positions.
		/// </summary>
		public override void resize(int x, int y, int width, int height)
		{
			// Compared before base.resize updates the stored size.
			bool sizeChanged = width != this.m_width || height != this.m_height;
			base.resize(x, y, width, height);
			this.m_bScrollBar = false;
			this.m_fixedArea = 0;
			if (this.m_updateCommandButtons)
			{
				this.updateCommandButtons();
			}
			if (this.m_fixedComponent != null)
			{
				// The fixed component is sized once with the full height to learn its preferred
				// height, then resized to exactly that height.
				this.m_fixedComponent.resize(this.m_x + this.m_margin, this.m_y, this.m_width - 2 * this.m_margin, this.m_height);
				this.m_fixedArea = this.m_fixedComponent.getPreferredHeight();
				this.m_fixedComponent.resize(this.m_x + this.m_margin, y, this.m_width - 2 * this.m_margin, this.m_fixedArea);
				this.m_fixedArea += this.m_fixedAreaExtraSpace;
			}
			this.m_scrollVisible = height - this.m_fixedArea;
			// Width reserved for the scrollbar: 0 when scrolling is forbidden, SCROLLBAR for the
			// normal type, and the arrow image width for the arrow type.
			int scbarwidth = this.m_bScrollerForbid ? 0 : ((this.m_nScrollType == 0) ? Layout.SCROLLBAR : Layout.s_scrollArrDown.getWidth());
			// A zero width skips layout, and the previous m_scrollTotal then decides the scrollbar
			// flag.
			if (width > 0)
			{
				this.lresize(x, y + this.m_fixedArea, this.m_width, this.m_scrollVisible, scbarwidth);
			}
			if (this.m_scrollTotal > this.m_scrollVisible)
			{
				this.m_bScrollBar = true;
			}
			if (sizeChanged)
			{
				// On a size change, the text marker returns to the last line of the viewport.
				this.m_mrkLastPos = this.m_scrollPos + this.m_scrollVisible - Fonts.getHeight(0);
			}
			this.reloaded_buildSITable();
			if (this.m_children != null)
			{
				this.trimChildArray();
				for (int i = 0; i < this.m_children_size; i++)
				{
					Component child = this.m_children[i];
					child.m_y = child.m_origY - this.m_scrollPos;
				}
			}
		}
		/// <summary>
		/// Moves the layout and shifts every child by the same delta, so their relative placement
		/// stays the same; an unchanged position does nothing.
		/// </summary>
		public override void setPosition(int x, int y)
		{
			if (x == this.m_x && y == this.m_y)
			{
				return;
			}
			int dx = x - this.m_x;
			int dy = y - this.m_y;
			base.setPosition(x, y);
			if (this.m_children != null)
			{
				int count = this.m_children_size;
				for (int i = 0; i < count; i++)
				{
					Component child = this.m_children[i];
					child.setPosition(child.m_x + dx, child.m_y + dy);
				}
			}
		}
		/// <summary>
		/// Lays out the children in two passes. The first pass sizes each child at full inner width
		/// and adds spacing and preferred height. It learns whether the content overflows, which
		/// takes the scrollbar width off every child, and how many children can grow. The second
		/// pass places the children and shares leftover height among the growing ones. Example:
		/// height 300 and content 260 with two children of grow -1 gives extraSpace 40, so each
		/// child gets 20.
		/// </summary>
		public virtual void lresize(int x, int y, int width, int height, int scbarwidth)
		{
			int pos = 0;
			int growCount = 0;
			int extraSpace = 0;
			if (this.m_children != null)
			{
				int scbarUsed = 0;
				int children_size = this.m_children_size;
				for (int k = 0; k < children_size; k++)
				{
					Component component = this.m_children[k];
					component.resize(x + this.m_margin, y + pos, width - 2 * this.m_margin, 5000);
					if (!this.m_ignoreSpacingForFirstItem || k != 0)
					{
						pos += this.m_spacing;
					}
					pos += component.getPreferredHeight();
					// Once overflow is known, measuring stops and no child grows.
					if (pos > height)
					{
						growCount = 0;
						scbarUsed = scbarwidth;
						break;
					}
					if (component.getGrowY() != 0)
					{
						growCount++;
					}
				}
				// Trailing spacing below the last child counts too, so content that fills the
				// height exactly, spacing included, leaves no room to grow.
				pos += this.m_spacing;
				if (pos >= height)
				{
					growCount = 0;
					if (pos > height)
					{
						scbarUsed = scbarwidth;
					}
				}
				if (growCount > 0)
				{
					extraSpace = height - pos;
				}
				// Example with margin 3 and scrollbar 4: children get width - 6 without overflow
				// and width - 7 with it, the scrollbar taking the place of the right margin.
				int widthReduction = (scbarUsed == 0) ? (2 * this.m_margin) : (this.m_margin + scbarUsed);
				pos = 0;
				for (int k2 = 0; k2 < children_size; k2++)
				{
					// m_ignoreSpacingForFirstItem lets the first child sit flush at the top.
					if (!this.m_ignoreSpacingForFirstItem || k2 != 0)
					{
						pos += this.m_spacing;
					}
					Component component2 = this.m_children[k2];
					component2.resize(x + this.m_margin, y + pos, width - widthReduction, 5000);
					int preferredHeight = component2.getPreferredHeight();
					// With setLastItemFixedAtBottom, a last child that ends short of the height is
					// pinned to the bottom edge instead of following the others.
					if (this.m_bLastFixedAtBottom && k2 == children_size - 1 && pos + preferredHeight < this.m_height)
					{
						component2.resize(x + this.m_margin, this.m_y + this.m_height - preferredHeight, width - widthReduction, preferredHeight);
					}
					else
					{
						if (growCount > 0 && component2.getGrowY() != 0)
						{
							// A grow value of -1 takes an equal share of extraSpace; any other
							// value divides extraSpace by that value. Example: extraSpace 40 and
							// growCount 2 with grow -1 gives 20.
							int growAmount = extraSpace / ((component2.getGrowY() == -1) ? growCount : component2.getGrowY());
							// Mode 2 keeps the child's height and centres it in its share: 20
							// becomes 10 above and 10 below. A share of 1 gives an offset of 1 and
							// nothing below.
							if (component2.getGrowMode() == 2)
							{
								int growRest;
								if (growAmount == 1)
								{
									growRest = 0;
								}
								else
								{
									growAmount /= 2;
									growRest = growAmount;
								}
								component2.resize(x + this.m_margin, y + pos + growAmount, width - widthReduction, preferredHeight);
								pos += growAmount + growRest;
							}
							else
							{
								component2.resize(x + this.m_margin, y + pos, width - widthReduction, preferredHeight + growAmount);
								pos += growAmount;
							}
						}
						else
						{
							component2.resize(x + this.m_margin, y + pos, width - widthReduction, preferredHeight);
						}
					}
					pos += preferredHeight;
				}
			}
			pos += this.m_spacing;
			this.m_scrollTotal = pos;
			// Thumb length in proportion to the viewport's share of the content, where y is the
			// top passed to lresize. Example: y 0, viewport 200, arrow height 0, total 500 gives
			// 200 * 198 / 500 = 79.2, rounded to 79. The result is raised to the skin minimum when
			// smaller.
			this.m_scrollThumb = (int) ((double) (this.m_scrollVisible - y - 2 * Layout.s_scrollArrDown.getHeight()) * (double) (this.m_scrollVisible - 2 - y) / (double) this.m_scrollTotal + 0.5);
			if (this.m_scrollThumb < ResolutionSkinData.ScrollBar_Min_Height)
			{
				this.m_scrollThumb = ResolutionSkinData.ScrollBar_Min_Height;
			}
		}
		/// <summary>
		/// The index form returns 3 for an empty child list or an out-of-range index.
		/// </summary>
		public virtual int isItemVisibleEx(int idx)
		{
			if (this.m_children == null)
			{
				return 3;
			}
			if (idx >= this.m_children_size || idx < 0)
			{
				return 3;
			}
			Component comp = this.m_children[idx];
			return this.isItemVisibleEx(comp);
		}
		/// <summary>
		/// Compares the child's content span, shifted by the scroll offset, with the band from m_y
		/// + m_fixedArea to m_y + m_height.
		/// </summary>
		public virtual int isItemVisibleEx(Component ctrl)
		{
			if (ctrl == null)
			{
				return 3;
			}
			if (ctrl.m_origY + ctrl.m_height - this.m_scrollPos < this.m_y + this.m_fixedArea)
			{
				return 3;
			}
			if (ctrl.m_origY - this.m_scrollPos >= this.m_y + this.m_height)
			{
				return 3;
			}
			if (ctrl.m_origY - this.m_scrollPos < this.m_y + this.m_fixedArea)
			{
				return 1;
			}
			if (ctrl.m_origY + ctrl.m_height - this.m_scrollPos > this.m_y + this.m_height)
			{
				return 2;
			}
			return 0;
		}
		/// <summary>
		/// Any partial visibility counts as visible.
		/// </summary>
		public virtual bool isItemVisible(int idx)
		{
			switch (this.isItemVisibleEx(idx))
			{
			case 3:
				return false;
			default:
				return true;
			}
		}
		/// <summary>
		/// y is in content space, so the scroll offset is subtracted before comparing it against
		/// the band below the fixed area.
		/// </summary>
		public virtual bool isPointVisible(int x, int y)
		{
			return x >= 0 && x <= this.m_width && y - this.m_scrollPos >= this.m_fixedArea && y - this.m_scrollPos <= this.m_height;
		}
		/// <summary>
		/// Selects by identity; a component that is not a child clears the selection.
		/// </summary>
		public virtual void selectItem(Component comp)
		{
			if (this.m_children == null)
			{
				return;
			}
			for (int i = 0; i < this.m_children_size; i++)
			{
				if (comp == this.m_children[i])
				{
					this.selectItem(i);
					return;
				}
			}
			this.selectItem(-1);
		}
		/// <summary>
		/// Unselects the previous child and records idx. When the layout has a size, it scrolls the
		/// new child fully into view if the child fits. It then selects and focuses the child,
		/// reapplies the child's sub-item, opens drop-downs that carry commands, redraws the screen
		/// when an ad is involved, and notifies the listener. idx -1 clears the selection, and an
		/// index past the end does nothing. Before the first layout only m_current changes.
		/// </summary>
		public virtual void selectItem(int idx)
		{
			if (this.m_children == null)
			{
				return;
			}
			if (idx >= this.m_children_size)
			{
				return;
			}
			if (this.m_current >= 0)
			{
				Component previous = this.m_children[this.m_current];
				if (previous != null)
				{
					previous.unselected();
				}
			}
			this.m_current = idx;
			if (this.m_height == 0 || this.m_width == 0)
			{
				return;
			}
			if (this.m_current >= 0)
			{
				Component current = this.m_children[this.m_current];
				if (current != null)
				{
					// Example: a child 30 pixels above the viewport gives top -30, and the offset
					// drops by 30. A bottom 20 pixels past the viewport end raises the offset by
					// 20. A child taller than the viewport leaves the offset unchanged.
					int top = current.m_origY - this.m_scrollPos - this.m_y - this.m_fixedArea;
					int bottom = top + current.m_height;
					if (current.m_height <= this.m_scrollVisible)
					{
						if (top < 0)
						{
							this.m_scrollPos -= -top;
							if (this.m_isTextMarkerVisible && this.m_bScrollBar)
							{
								this.notifyTextMarker();
							}
						}
						if (bottom > this.m_scrollVisible)
						{
							this.m_scrollPos += bottom - this.m_scrollVisible;
							if (this.m_isTextMarkerVisible && this.m_bScrollBar)
							{
								this.notifyTextMarker();
							}
						}
					}
				}
			}
			if (idx >= 0)
			{
				if (this.m_fixedComponent != null && this.m_fixedComponent.isSelected())
				{
					this.m_fixedComponent.unselected();
				}
				Component item = this.m_children[idx];
				if (item != null && item.isSelectable())
				{
					// the selection the QA recorder reads
					if (com.yahoo.go.app.qa.QaAutoManager.inst != null)
						com.yahoo.go.app.qa.QaAutoManager.inst.setSelectedObject(item);
					item.selected();
					// A focusable child takes focus itself. Otherwise the layout takes focus when
					// nothing is focused or when a child of this layout held it, so focus held
					// elsewhere is left alone.
					if (item.isFocusable())
					{
						item.setFocus(this);
					}
					else
					{
						if (Component.s_currentFocus == null)
						{
							this.setFocus(this);
						}
						else
						{
							if (Component.s_currentFocus != this && Component.s_currentFocus.getParent() == this)
							{
								this.setFocus(this);
							}
						}
					}
					int[] csi = this.reloaded_getCSI();
					// csi[5] is the child's selected sub-item as found in the table; -1 means the
					// child is selected as a whole.
					if (csi != null && csi[5] >= 0)
					{
						item.selectSubItem(csi[5]);
					}
					if (item is DropDownControl2)
					{
						DropDownControl2 dropDownControl = (DropDownControl2) item;
						if (!dropDownControl.isButtonControl() && dropDownControl.getCommands() != null)
						{
							dropDownControl.activate(this);
						}
					}
					if (item is IconControl)
					{
						if (((IconControl) item).isAdvertisement())
						{
							SkinManager.inst().redrawScreen();
						}
					}
					else
					{
						Component status = SkinManager.inst().getStatus();
						if (status is StatusBarJ2ME && ((StatusBarJ2ME) status).adShown())
						{
							SkinManager.inst().redrawScreen();
						}
					}
				}
			}
			// The listener receives null when the selection was cleared or the child is not
			// selectable.
			if (this.m_layoutListener != null)
			{
				if (idx >= 0)
				{
					Component component = this.m_children[idx];
					if (component != null && component.isSelectable())
					{
						this.m_layoutListener.selectionChanged(this, component);
					}
					else
					{
						this.m_layoutListener.selectionChanged(this, null);
					}
				}
				else
				{
					this.m_layoutListener.selectionChanged(this, null);
				}
			}
			SkinManager.inst().invalidateCommands();
			SkinManager.inst().redrawControl(this);
		}
		/// <summary>
		/// When focus arrives from outside, keeps the current entry if enough of it still shows,
		/// and otherwise selects the first visible entry. Focus coming from the layout itself
		/// changes nothing.
		/// </summary>
		public override void focused(Component source)
		{
			if (this.m_children == null)
			{
				return;
			}
			if (source == this)
			{
				return;
			}
			int[] csi = this.reloaded_getCSI();
			int[] fsi = null;
			if (csi != null && this.reloaded_isValidSelSource(csi))
			{
				this.reloaded_selectItem(csi);
				return;
			}
			fsi = this.reloaded_getFSI();
			if (fsi != null && this.reloaded_isValidSelSource(fsi))
			{
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(fsi);
			}
		}
		/// <summary>
		/// Focus moving to one of this layout's own children keeps the selection. Focus leaving the
		/// layout unselects the child, but m_current keeps its index.
		/// </summary>
		public override void focusLost(Component newFocus)
		{
			if (newFocus != null && newFocus.getParent() != null && newFocus.getParent() == this)
			{
				return;
			}
			int selectedIndex = this.getSelectedIndex();
			if (selectedIndex != -1)
			{
				Component selected = this.m_children[selectedIndex];
				if (selected != null)
				{
					selected.unselected();
				}
			}
		}
		/// <summary>
		/// Scrolls to the end first, so the last visible entry found afterwards is the last one in
		/// the content.
		/// </summary>
		public virtual void selectLastItem()
		{
			if (this.m_children == null)
			{
				return;
			}
			if (this.m_scrollTotal > this.m_scrollVisible)
			{
				this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
			}
			int[] lsi = this.reloaded_getLSI();
			if (lsi != null)
			{
				this.trySelectItem(lsi[4], true);
			}
		}
		public virtual void selectFirstItem()
		{
			if (this.m_children == null)
			{
				return;
			}
			int start = 0;
			int nextSelectableItem = this.getNextSelectableItem(start);
			this.trySelectItem(nextSelectableItem, true);
		}
		/// <summary>
		/// Returns null when nothing is selected or the stored index lies past the end.
		/// </summary>
		public virtual Component getSelectedItem()
		{
			if (this.m_children == null)
			{
				return null;
			}
			if (this.m_current < 0)
			{
				return null;
			}
			if (this.m_current >= this.m_children_size)
			{
				return null;
			}
			Component result = this.m_children[this.m_current];
			return result;
		}
		public virtual int getSelectedIndex()
		{
			return this.m_current;
		}
		/// <summary>
		/// Chooses the first text item whose plain text starts with the character in either case;
		/// other child types are skipped.
		/// </summary>
		private bool selectItemByLetter(string letter)
		{
			string lower = letter.ToLower();
			string upper = letter.ToUpper();
			for (int i = 0; i < this.m_children_size; i++)
			{
				Component comp = this.m_children[i];
				if (comp is FTIControl)
				{
					string plainText = ((FTIControl) comp).getPlainText();
					if (plainText.StartsWith(upper) || plainText.StartsWith(lower))
					{
						this.selectItem(comp);
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// The character is chosen by the press count modulo the string length; a 3-character
		/// string with counter 4 gives index 1. Nothing happens for a key missing from the table or
		/// for an empty string.
		/// </summary>
		private void selectByKeyCodeAndCounter(int keyCode)
		{
			int row = -1;
			int i;
			for (i = 0; i < Layout.s_multitap_table.Length; i++)
			{
				if (keyCode == Layout.s_multitap_table[i][0])
				{
					row = i;
					break;
				}
			}
			if (row == -1)
			{
				return;
			}
			string str = Str.t[Layout.s_multitap_table[row][1]];
			if (str.Length == 0)
			{
				return;
			}
			int charIndex = this.m_lastKeyCodeCounter % str.Length;
			this.selectItemByLetter(str.Substring(charIndex, charIndex + 1 - charIndex));
		}
		/// <summary>
		/// A fresh press of the same key within 500 ms advances the counter, and any other press
		/// resets it to 0; an auto-repeat always advances it.
		/// </summary>
		private void processNumKeys(int keyCode, bool keyRepeated)
		{
			long now = javaNet.lang.System.currentTimeMillis();
			if (!keyRepeated)
			{
				if (this.m_lastKeyTime > now - 500L && this.m_lastKeyCode == keyCode)
				{
					this.m_lastKeyCodeCounter++;
				}
				else
				{
					this.m_lastKeyCodeCounter = 0;
				}
				this.m_lastKeyCode = keyCode;
				this.m_lastKeyTime = now;
				this.selectByKeyCodeAndCounter(keyCode);
				return;
			}
			this.m_lastKeyCodeCounter++;
			this.m_lastKeyTime = now;
			this.selectByKeyCodeAndCounter(keyCode);
		}
		/// <summary>
		/// Repeats go through onKeyPressed with m_keyRepeated set for the duration of the call, so
		/// processNumKeys can tell them from fresh presses.
		/// </summary>
		public override bool onKeyRepeated(int keyCode, int gameAction)
		{
			this.m_keyRepeated = true;
			bool result = this.onKeyPressed(keyCode, gameAction);
			this.m_keyRepeated = false;
			return result;
		}
		/// <summary>
		/// Passes the multi-tap state to LineEditControl.getCharFromKeyCode in an array and copies
		/// back what it updated. A zero character selects nothing.
		/// </summary>
		private void processBBKeys(int keyCode)
		{
			int[] state = new int[]
			{
				this.m_lastKeyCodeCounter,
				4,
				(int) this.m_lastKeyTime,
				this.m_lastKeyCode
			};
			char c = LineEditControl.getCharFromKeyCode(keyCode, state, false);
			this.m_lastKeyCodeCounter = state[0];
			this.m_lastKeyTime = (long) state[2];
			this.m_lastKeyCode = state[3];
			if (c != '\0')
			{
				this.selectItemByLetter(c.ToString());
			}
		}
		/// <summary>
		/// Gives the selected child first say. If the child reports a next sub-item for this key
		/// and that sub-item's entry is visible enough, the selection moves there and the key is
		/// consumed.
		/// </summary>
		public virtual bool checkComponentDecision(int keyCode, int gameAction)
		{
			int[] csi = this.reloaded_getCSI();
			if (csi == null)
			{
				return false;
			}
			Component comp = this.m_children[csi[4]];
			int nextSubSelection = comp.getNextSubSelection(csi[5], keyCode, gameAction);
			if (nextSubSelection == -1)
			{
				return false;
			}
			int[] next = this.reloaded_findSI(csi[4], nextSubSelection);
			if (this.reloaded_isValidSelSource(next))
			{
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(next);
			}
			else
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Handles navigation and activation. Letter selection runs first, then the listed key
		/// codes are passed on unconsumed. All remaining handling runs inside SkinManager's update
		/// bracket, and the finally block redraws and ends the update on every return path, early
		/// returns included.
		/// </summary>
		public override bool onKeyPressed(int keyCode, int gameAction)
		{
			if (this.m_children == null)
			{
				return false;
			}
			if (this.m_keypressSelects)
			{
				if (PhoneConstants.DeviceHasAsciiKeyboard)
				{
					this.processBBKeys(keyCode);
				}
				else
				{
					this.processNumKeys(keyCode, this.m_keyRepeated);
				}
			}
			switch (keyCode)
			{
			case 49:
			case 50:
			case 51:
			case 52:
			case 53:
			case 54:
			case 55:
			case 56:
			case 57:
				return false;
			}
			SkinManager.inst().startUpdate();
			try
			{
				if (this.checkComponentDecision(keyCode, gameAction))
				{
					return true;
				}
				// Game action 1 steps to the next entry and 21 to the previous, 2 activates the
				// selection, and 19 and 20 move back and forward by row, cluster or page.
				switch (gameAction)
				{
				case 1:
					this.reloaded_onKeyDownUp(true);
					break;
				case 2:
					// An activated fixed component clears the child selection and is reported to
					// the listener.
					if (this.m_fixedComponent != null && this.m_fixedComponent.isSelected())
					{
						this.m_current = -1;
						if (this.m_layoutListener != null)
						{
							this.m_layoutListener.componentAction(this, this.m_fixedComponent);
						}
						return true;
					}
					if (this.m_current >= 0 && this.isItemVisible(this.m_current))
					{
						Component component = this.m_children[this.m_current];
						if (component != null)
						{
							if (component is LineEditControl)
							{
								component.setFocus(this);
							}
							else
							{
								if (component is DropDownControl2)
								{
									// When the center soft key label is hidden, a non-button
									// drop-down is opened through the menu bar's center soft key
									// instead of directly.
									if (SkinMenuBar.isCSKLabelHidden() && RallaLin.s_skinMenuBar != null && !((DropDownControl2) component).isButtonControl())
									{
										RallaLin.s_skinMenuBar.keyPressed(PhoneConstants.Softkey_Center, 2);
									}
									else
									{
										((DropDownControl2) component).activate(this);
									}
								}
								else
								{
									// Radio buttons can only be turned on here; checkboxes toggle.
									if (component is ButtonControl && (((ButtonControl) component).isCheckbox() || ((ButtonControl) component).isRadioButton()))
									{
										ButtonControl buttonControl = (ButtonControl) component;
										if (((ButtonControl) component).isRadioButton())
										{
											if (!buttonControl.getCheck())
											{
												buttonControl.setCheck(true);
											}
										}
										else
										{
											buttonControl.setCheck(!buttonControl.getCheck());
										}
										SkinManager.inst().redrawControl(this);
										if (this.m_layoutListener != null)
										{
											this.m_layoutListener.componentAction(this, component);
										}
									}
									else
									{
										// Buttons created by updateCommandButtons send their
										// command to SkinManager's command listener instead of the
										// layout listener.
										if (component is ButtonControl && ((ButtonControl) component).getAttribute() is Command && ((ButtonControl) component).getActionId() == Layout.s_actionIDCommandButton)
										{
											SkinManager skinManager = SkinManager.inst();
											skinManager.getCommandListener().commandAction((Command) ((ButtonControl) component).getAttribute(), skinManager);
										}
										else
										{
											if (this.m_layoutListener != null)
											{
												this.m_layoutListener.componentAction(this, component);
											}
										}
									}
								}
							}
						}
					}
					break;
				case 19:
				{
					// When the neighbouring entry shares a top or bottom edge with the current
					// one, it lies on the same row, so the key moves one entry instead.
					if (this.checkForItemInLine(false))
					{
						this.reloaded_onKeyDownUp(false);
						return true;
					}
					bool scrolled = false;
					// With cluster markers the key jumps to the previous cluster; otherwise it
					// pages, or without a scrollbar selects the first item.
					if (this.m_clustered >= 2)
					{
						scrolled = this.scrollToPrevCluster();
					}
					if (!scrolled)
					{
						if (this.m_bScrollBar)
						{
							this.reloaded_onPageDownUp(false);
						}
						else
						{
							this.selectFirstItem();
						}
					}
					return true;
				}
				// Mirrors the case above, toward the next row entry, next cluster, next page or
				// the last item.
				case 20:
				{
					if (this.checkForItemInLine(true))
					{
						this.reloaded_onKeyDownUp(true);
						return true;
					}
					bool scrolledDown = false;
					if (this.m_clustered >= 2)
					{
						scrolledDown = this.scrollToNextCluster();
					}
					if (!scrolledDown)
					{
						if (this.m_bScrollBar)
						{
							this.reloaded_onPageDownUp(true);
						}
						else
						{
							this.selectLastItem();
						}
					}
					return true;
				}
				case 21:
					this.reloaded_onKeyDownUp(false);
					break;
				default:
					return false;
				}
				return true;
			}
			finally
			{
				SkinManager.inst().redrawControl(this);
				SkinManager.inst().endUpdate();
			}
		}
		/// <summary>
		/// Draws the pen-style bar: the track, both arrows, and a thumb built from a top cap,
		/// repeated middle pieces and a bottom cap. The pressed zone is drawn from the right half
		/// of its image. Arrows need at least twice the arrow height, and the thumb needs four
		/// times it.
		/// </summary>
		public virtual void drawScrollBarsPen(Graphics g)
		{
			int barWidth = Layout.SCROLLBAR;
			int top = this.m_fixedArea;
			if (this.m_nScrollType == 0)
			{
				g.setColor(6518150L);
				g.fillRect(this.m_width - barWidth + 2, top, barWidth - 2, this.m_height - top + 1);
				g.setColor((long) ResolutionSkinData.graphics_background_dark);
				g.fillRect(this.m_width - barWidth + 1, top, 1, this.m_height - top + 1);
				if (this.m_fixedArea != 0)
				{
					g.fillRect(this.m_width - barWidth, top - 1, barWidth, 1);
				}
			}
			int halfWidth = Layout.s_scrollArrDown.getWidth() / 2;
			int partHeight = Layout.s_scrollArrowHeight;
			if (this.m_height < 2 * partHeight)
			{
				return;
			}
			int downSrcX = 0;
			int upSrcX = 0;
			int thumbSrcX = 0;
			switch (this.m_nCurrentScrollAction)
			{
			case 0:
				upSrcX = halfWidth;
				break;
			case 1:
				downSrcX = halfWidth;
				break;
			case 4:
				thumbSrcX = halfWidth;
				break;
			}
			g.drawRegion(Layout.s_scrollArrUp, upSrcX, 0, halfWidth, partHeight, 0, this.m_width, top, Graphics.TOP | Graphics.RIGHT);
			g.drawRegion(Layout.s_scrollArrDown, downSrcX, 0, halfWidth, partHeight, 0, this.m_width, this.m_height + 1, Graphics.BOTTOM | Graphics.RIGHT);
			if (this.m_height < 4 * partHeight)
			{
				return;
			}
			this.calculateScrollThumbPos();
			int thumbY = this.m_scrollThumbPos + Layout.s_scrollArrowHeight + 1;
			int thumbEnd = thumbY + this.m_scrollThumb;
			partHeight = Layout.s_scrollTop.getHeight();
			g.drawRegion(Layout.s_scrollTop, thumbSrcX, 0, halfWidth, partHeight, 0, this.m_width, thumbY, Graphics.RIGHT | Graphics.TOP);
			thumbY += partHeight;
			int middleHeight = Layout.s_scrollMiddle.getHeight();
			if (this.m_height > this.m_scrollThumb - 4 * partHeight && thumbY < thumbEnd - partHeight)
			{
				while (thumbY + middleHeight < thumbEnd - partHeight)
				{
					g.drawRegion(Layout.s_scrollMiddle, thumbSrcX, 0, halfWidth, middleHeight, 0, this.m_width, thumbY, Graphics.RIGHT | Graphics.TOP);
					thumbY += middleHeight;
				}
				// A last middle piece ending at the bottom cap fills any gap left by the
				// whole-piece loop.
				g.drawRegion(Layout.s_scrollMiddle, thumbSrcX, 0, halfWidth, middleHeight, 0, this.m_width, thumbEnd - partHeight - middleHeight, Graphics.RIGHT | Graphics.TOP);
			}
			g.drawRegion(Layout.s_scrollBottom, thumbSrcX, 0, halfWidth, partHeight, 0, this.m_width, thumbEnd - partHeight, Graphics.RIGHT | Graphics.TOP);
		}
		/// <summary>
		/// The normal type draws a track and a three-part thumb. The arrow type draws only the
		/// arrows, each switching to its enabled image while there is content to scroll toward.
		/// </summary>
		public virtual void drawScrollBars(Graphics g)
		{
			if (this.m_nScrollType == 0)
			{
				int top = 0;
				int barWidth = ResolutionSkinData.SCROLL_BAR_WIDTH;
				if (this.m_fixedArea != 0)
				{
					top = this.m_fixedArea;
				}
				g.setColor((long) ResolutionSkinData.scroll_bar_background);
				g.fillRect(this.m_width - barWidth, top, barWidth, this.m_height - top);
				this.calculateScrollThumbPos();
				int rectY = this.m_scrollThumbPos + Layout.s_scrollArrowHeight;
				int thumbEnd = rectY + this.m_scrollThumb;
				g.drawImage(Layout.s_scrollTop, this.m_width, rectY, Graphics.RIGHT | Graphics.TOP);
				rectY += Layout.s_scrollTop.getHeight();
				int bottomHeight = Layout.s_scrollBottom.getHeight();
				if (rectY < thumbEnd - bottomHeight)
				{
					int middleHeight = Layout.s_scrollMiddle.getHeight();
					while (rectY + middleHeight < thumbEnd)
					{
						g.drawImage(Layout.s_scrollMiddle, this.m_width, rectY, Graphics.RIGHT | Graphics.TOP);
						rectY += middleHeight;
					}
					g.drawImage(Layout.s_scrollMiddle, this.m_width, thumbEnd - bottomHeight - middleHeight, Graphics.RIGHT | Graphics.TOP);
				}
				g.drawImage(Layout.s_scrollBottom, this.m_width, thumbEnd - bottomHeight, Graphics.RIGHT | Graphics.TOP);
			}
			if (this.m_nScrollType == 1)
			{
				int arrowOffset = Layout.s_scrollArrUp.getHeight() + 2;
				Image upArrow = (this.m_scrollPos > 0) ? Layout.s_scrollArrUpFull : Layout.s_scrollArrUp;
				// The -1 makes the down arrow go dim when one pixel or less remains below.
				Image downArrow = (this.m_scrollPos + this.m_scrollVisible < this.m_scrollTotal - 1) ? Layout.s_scrollArrDownFull : Layout.s_scrollArrDown;
				int halfWidth = System.Math.Max(downArrow.getWidth(), upArrow.getWidth()) >> 1;
				int maxHeight = System.Math.Max(downArrow.getHeight(), upArrow.getHeight());
				g.drawImage(upArrow, this.m_width - 2 - halfWidth, this.m_height - arrowOffset - maxHeight - 2, Graphics.HCENTER | Graphics.TOP);
				g.drawImage(downArrow, this.m_width - 2 - halfWidth, this.m_height - arrowOffset, Graphics.HCENTER | Graphics.TOP);
			}
		}
		/// <summary>
		/// Maps the scroll offset onto the track in two scaled steps, shifts the result below the
		/// fixed area, and clamps it so the thumb ends above the bottom arrow. Example with no pen,
		/// viewport 200, total 500, offset 150 and thumb 40: 150 * 198 / 300 = 99, then 99 * 158 /
		/// 200 = 78.2, rounded to 78, plus 1 gives 79.
		/// </summary>
		private void calculateScrollThumbPos()
		{
			int trackLength = this.m_scrollVisible - 2;
			if (Layout.s_hasPen)
			{
				trackLength -= 2 * Layout.s_scrollArrowHeight + 1;
			}
			this.m_scrollThumbPos = (int) ((double) this.m_scrollPos * (double) (this.m_scrollVisible - 2) / (double) (this.m_scrollTotal - this.m_scrollVisible) + 0.5);
			this.m_scrollThumbPos = (int) ((double) this.m_scrollThumbPos * ((double) (trackLength - this.m_scrollThumb) / (double) this.m_scrollVisible) + 0.5);
			this.m_scrollThumbPos += this.m_fixedArea + 1;
			if (this.m_scrollThumbPos + this.m_scrollThumb > this.m_height - 2 * Layout.s_scrollArrowHeight)
			{
				this.m_scrollThumbPos = this.m_height - this.m_scrollThumb - 2 * Layout.s_scrollArrowHeight;
			}
		}
		/// <summary>
		/// Inverse of calculateScrollThumbPos in integer arithmetic. With the same numbers, thumb
		/// position 78 gives 78 * 300 / 198 = 118; times 200 is 23600, and divided by 158 gives
		/// 149, about one pixel below the 150 it came from. The final division is skipped when the
		/// track remainder is zero.
		/// </summary>
		private int getScrollPosFromThumPos(int thumbPos)
		{
			int trackLength = this.m_scrollVisible - 2;
			if (Layout.s_hasPen)
			{
				trackLength -= 2 * Layout.s_scrollArrowHeight + 1;
			}
			int scrollPos = thumbPos * (this.m_scrollTotal - this.m_scrollVisible) / (this.m_scrollVisible - 2);
			scrollPos *= this.m_scrollVisible;
			if (trackLength - this.m_scrollThumb != 0)
			{
				scrollPos /= trackLength - this.m_scrollThumb;
			}
			return scrollPos;
		}
		/// <summary>
		/// Content height plus the fixed area, so a parent lays this layout out at its full height.
		/// </summary>
		public override int getPreferredHeight()
		{
			return this.m_scrollTotal + this.m_fixedArea;
		}
		/// <summary>
		/// The widest child plus both margins; the scrollbar width is always added.
		/// </summary>
		public override int getPreferredWidth()
		{
			int width = this.m_margin * 2;
			if (this.m_children != null)
			{
				int maxWidth = 0;
				int childWidth = 0;
				for (int i = 0; i < this.m_children_size; i++)
				{
					Component child = this.m_children[i];
					childWidth = child.getPreferredWidth();
					if (maxWidth < childWidth)
					{
						maxWidth = childWidth;
					}
				}
				width += maxWidth;
			}
			return width + Layout.SCROLLBAR;
		}
		/// <summary>
		/// Runs when a child hands focus back. The returning child becomes m_current, or -1 if it
		/// is not a child. For edit, drop-down, image and switcher children, when the last game
		/// action was 1 or 21, that step is replayed so navigation continues past the child; if the
		/// selection did not move, the child is entered again. Drop-downs that were not canceled
		/// are reported to the listener and reselected when the last action was 2. Focus finally
		/// goes to the top of the stacked navigation content when there is one.
		/// </summary>
		public override void focusReturned(Component from)
		{
			int idx = this.indexOfChild(from);
			this.m_current = idx;
			if (from == null)
			{
				this.setFocus(null);
				return;
			}
			if (idx >= 0)
			{
				if (from is LineEditControl || from is DropDownControl2 || from is ImageWidget || from is SwitcherControl)
				{
					if (SkinManager.s_lastGameAction == 1 || SkinManager.s_lastGameAction == 21)
					{
						this.onKeyPressed(-1, SkinManager.s_lastGameAction);
						if (this.getSelectedItem() == from)
						{
							if (from is DropDownControl2)
							{
								((DropDownControl2) from).activate(this);
							}
							else
							{
								from.setFocus(this);
							}
						}
					}
				}
				else
				{
					this.selectItem(idx);
				}
			}
			if (from is DropDownControl2)
			{
				DropDownControl2 dropDownControl = (DropDownControl2) from;
				if (this.m_layoutListener != null && !dropDownControl.wasCanceled())
				{
					if (SkinManager.s_lastGameAction == 2)
					{
						this.selectItem(dropDownControl);
					}
					this.m_layoutListener.componentAction(this, from);
				}
				else
				{
					if (this.getSelectedItem() == from)
					{
						this.selectItem(dropDownControl);
					}
				}
			}
			if (RallaLin.s_navContent.hasStackedLayouts())
			{
				RallaLin.s_navContent.peekComponent().setFocus(this);
			}
		}
		/// <summary>
		/// Builds the soft key commands for the current selection. A visible, selected item of the
		/// listed kinds starts from the layout's own commands; null and type 5 entries are dropped,
		/// and dropping one sets hasCsk. For some kinds the item's own commands follow. A type 5
		/// CommandEx owned by this layout is appended when item commands are not merged, the list
		/// is empty, or no type 5 command was seen. Other selected items supply only their own
		/// commands.
		/// </summary>
		public override Command[] getCommands()
		{
			Component selectedItem = this.getSelectedItem();
			if (selectedItem != null && this.isItemVisible(this.m_current) && selectedItem.isSelected())
			{
				if ((selectedItem is DropDownControl2 && ((DropDownControl2) selectedItem).isButtonControl()) || selectedItem is FTIControl || selectedItem is ColumnCtrl || (selectedItem is ButtonControl && (((ButtonControl) selectedItem).isSimpleButton() || ((ButtonControl) selectedItem).isCheckbox() || ((ButtonControl) selectedItem).isRadioButton() || ((ButtonControl) selectedItem).getActionId() == Layout.s_actionIDCommandButton)) || selectedItem is Layout || selectedItem is ImageWidget || selectedItem is IconControl || selectedItem is SwitcherControl)
				{
					bool hasCsk = false;
					Vector list = new Vector(15, 10);
					Command[] commands = base.getCommands();
					if (commands != null)
					{
						for (int i = 0; i < commands.Length; i++)
						{
							if (commands[i] != null && commands[i].getCommandType() != 5)
							{
								list.addElement(commands[i]);
							}
							else
							{
								hasCsk = true;
							}
						}
					}
					bool addItemCommands = selectedItem is FTIControl || selectedItem is ColumnCtrl || selectedItem is ButtonControl || selectedItem is IconControl || selectedItem is ImageWidget;
					if (addItemCommands)
					{
						Command[] itemCommands = selectedItem.getCommands();
						if (itemCommands != null)
						{
							for (int j = 0; j < itemCommands.Length; j++)
							{
								if (itemCommands[j] != null)
								{
									if (itemCommands[j].getCommandType() == 5)
									{
										hasCsk = true;
									}
									list.addElement(itemCommands[j]);
								}
							}
						}
					}
					if (!addItemCommands || list.isEmpty() || !hasCsk)
					{
						CommandEx commandEx = new CommandEx(Str.t[Util.getCSKStringID()], 5, 0, -1);
						commandEx.m_owner_layout = this;
						list.addElement(commandEx);
					}
					commands = new Command[list.size()];
					list.CopyTo(commands);
					return commands;
				}
				return selectedItem.getCommands();
			}
			// With no child selected but a selected fixed text control that has link commands, the
			// link commands come first, followed by the layout's commands other than type 5.
			if (selectedItem == null && this.m_fixedComponent != null && this.m_fixedComponent.isSelected() && this.m_fixedComponent is FTIControl)
			{
				FTIControl fTIControl = (FTIControl) this.m_fixedComponent;
				if (fTIControl.m_linkCommands != null)
				{
					Vector linkList = new Vector(5, 5);
					Command[] baseCommands = base.getCommands();
					if (baseCommands != null)
					{
						for (int k = 0; k < baseCommands.Length; k++)
						{
							if (baseCommands[k] != null && baseCommands[k].getCommandType() != 5)
							{
								linkList.addElement(baseCommands[k]);
							}
						}
					}
					if (fTIControl.m_linkCommands == null)
					{
						if ((fTIControl.m_flags & FTIControl.NO_CSK_COMMAND) == 0)
						{
							linkList.addElement(new Command(Str.t[Util.getCSKStringID()], 5, 0));
						}
					}
					else
					{
						// Iterating backwards and inserting at 0 keeps the order: links A and B
						// are inserted as B, then A, giving A, B, then the base commands.
						int i = fTIControl.m_linkCommands.Length;
						while (i-- > 0)
						{
							if (fTIControl.m_linkCommands[i] != null)
							{
								linkList.insertElementAt(fTIControl.m_linkCommands[i], 0);
							}
						}
					}
					baseCommands = new Command[linkList.size()];
					linkList.CopyTo(baseCommands);
					return baseCommands;
				}
			}
			return base.getCommands();
		}
		public virtual void enableCSKCommandMode(bool bEnable)
		{
			this.m_bUseCSKAsCommand = bEnable;
		}
		public override void freeResources()
		{
			if (this.m_children != null)
			{
				int i = 0;
				int children_size = this.m_children_size;
				while (i < children_size)
				{
					Component child = this.m_children[i];
					if (child != null)
					{
						child.freeResources();
					}
					i++;
				}
			}
		}
		/// <summary>
		/// Frees the children above the first visible one, and those from the first hidden one
		/// after it to the end, leaving the visible run intact. It acts only when
		/// PhoneConstants.FreeNonVisibleImagesOnPage is set.
		/// </summary>
		public virtual void freeNoneVisibleResources()
		{
			if (!PhoneConstants.FreeNonVisibleImagesOnPage)
			{
				return;
			}
			if (this.m_children == null)
			{
				return;
			}
			int firstVisibleElement = this.getFirstVisibleElement();
			int children_size = this.m_children_size;
			for (int i = 0; i < firstVisibleElement; i++)
			{
				Component child = this.m_children[i];
				if (child != null)
				{
					child.freeResources();
				}
			}
			for (int j = firstVisibleElement; j < children_size; j++)
			{
				if (!this.isItemVisible(j))
				{
					while (j < children_size)
					{
						Component hidden = this.m_children[j];
						if (hidden != null)
						{
							hidden.freeResources();
						}
						j++;
					}
					return;
				}
			}
		}
		/// <summary>
		/// Captures the scroll offset, the selected index and, for text and image children, the
		/// selected sub-item, each boxed as an Integer.
		/// </summary>
		public virtual object[] getBookmarkFromState()
		{
			object[] array = new object[3];
			array[0] = new Integer(this.getScrollPos());
			array[1] = new Integer(this.getSelectedIndex());
			if (this.getSelectedItem() is FTIControl)
			{
				array[2] = new Integer(((FTIControl) this.getSelectedItem()).getSelectedSubItemIndex());
			}
			else
			{
				if (this.getSelectedItem() is ImageWidget)
				{
					array[2] = new Integer(((ImageWidget) this.getSelectedItem()).getSelectedSubItemIndex());
				}
			}
			return array;
		}
		public virtual object[] getBookmark()
		{
			return this.m_bookmark;
		}
		public virtual void setBookmark(object[] bookmark)
		{
			this.m_bookmark = bookmark;
		}
		/// <summary>
		/// Restores a bookmark in order. Selection comes first, using the last item when the index
		/// now lies past the end. The saved scroll offset follows, clamped to the current content,
		/// so it overrides any scrolling selectItem did. The sub-item comes last, if the item still
		/// has that many. A negative saved offset, or content that fits the viewport, leaves the
		/// offset selection set.
		/// </summary>
		public virtual void gotoBookmark(object[] bm)
		{
			int index = ((Integer) bm[1]).intValue();
			int scrollPos = ((Integer) bm[0]).intValue();
			int subIndex = -1;
			if (bm[2] != null)
			{
				subIndex = ((Integer) bm[2]).intValue();
			}
			if (index >= this.size())
			{
				this.selectLastItem();
			}
			else
			{
				this.selectItem(index);
			}
			if (scrollPos > -1 && this.m_scrollTotal > this.m_scrollVisible)
			{
				if (scrollPos > this.m_scrollTotal - this.m_scrollVisible)
				{
					this.setScrollPos(this.m_scrollTotal - this.m_scrollVisible);
				}
				else
				{
					this.setScrollPos(scrollPos);
				}
			}
			Component selectedItem = this.getSelectedItem();
			if (selectedItem != null && selectedItem is FTIControl && subIndex >= 0)
			{
				FTIControl fTIControl = (FTIControl) selectedItem;
				if (fTIControl.getNumSubItems() > subIndex)
				{
					fTIControl.selectSubItem(subIndex);
				}
			}
			else
			{
				if (selectedItem != null && selectedItem is ImageWidget)
				{
					if (subIndex >= 0)
					{
						ImageWidget imageWidget = (ImageWidget) selectedItem;
						imageWidget.selectSubItem(subIndex);
					}
				}
			}
		}
		public override bool handleCallKey()
		{
			return this.m_forwardCommandListener != null && this.m_forwardCommandListener.handleCallKey();
		}
		public override void handleDeleteKey()
		{
			if (this.m_forwardCommandListener != null)
			{
				this.m_forwardCommandListener.handleDeleteKey();
			}
		}
		/// <summary>
		/// Records the scroll time and schedules a one-shot timer 1000 ms out; several scrolls in a
		/// row each schedule one.
		/// </summary>
		public virtual void notifyTextMarker()
		{
			this.m_mrkLastAction = javaNet.lang.System.currentTimeMillis();
			UITimerThread.registerOneTimeTask(this, 1000, Layout.TIMER_TYPE_TEXTMARKER);
		}
		/// <summary>
		/// A text marker timer moves the marker to the viewport's last line only when at least 900
		/// ms have passed since the last scroll, so only the timer after the final scroll acts.
		/// Whenever the pointer repeat timer is active, any timer call also replays the held
		/// scroll-bar press at the stored coordinates.
		/// </summary>
		public override void executeTimer(object[] userdata)
		{
			if (this.m_mrkLastAction + 900L <= javaNet.lang.System.currentTimeMillis() && userdata == Layout.TIMER_TYPE_TEXTMARKER)
			{
				this.m_mrkLastPos = this.m_scrollPos + this.m_scrollVisible - Fonts.getHeight(0);
				SkinManager.inst().redrawScreen();
			}
			if (this.m_pointerPressedTimerID != -1)
			{
				this.onPointerPressed(this.m_pointerRepeatCoordX, this.m_pointerRepeatCoordY);
			}
		}
		public virtual void setLastItemFixedAtBottom()
		{
			this.m_bLastFixedAtBottom = true;
		}
		/// <summary>
		/// Lets each child invalidate itself, then relays out this layout with its current bounds.
		/// </summary>
		public override void invalidateMe()
		{
			if (this.m_children != null)
			{
				for (int i = 0; i < this.m_children_size; i++)
				{
					Component child = this.m_children[i];
					if (child != null)
					{
						child.invalidateMe();
					}
				}
			}
			this.resize(this.m_x, this.m_y, this.m_width, this.m_height);
		}
		/// <summary>
		/// Adds an invisible zero-height spacer; scrollToNextCluster and scrollToPrevCluster treat
		/// zero-height SpacerControl children as cluster heads.
		/// </summary>
		public virtual void addChildClusteredHeadMarker()
		{
			this.m_clustered++;
			this.addChild(new SpacerControl(0).setVisibility(false).setHeight(0));
		}
		public virtual bool isClusteredScrolling()
		{
			return this.m_clustered >= 2;
		}
		/// <summary>
		/// Finds the next zero-height spacer at or after the selection, or after the first visible
		/// child. With a scrollbar it scrolls so the child after the spacer sits at the viewport
		/// top, clamped at the end. It then selects the first selectable child from there. Returns
		/// false when no marker follows or the marker is the last child.
		/// </summary>
		private bool scrollToNextCluster()
		{
			int clusterStart = -1;
			int children_size = this.m_children_size;
			int start = this.m_current;
			if (this.m_current == -1)
			{
				start = this.getFirstVisibleElement();
			}
			int i = start;
			while (i < children_size)
			{
				Component child = this.m_children[i];
				if (child.m_height == 0 && child is SpacerControl)
				{
					clusterStart = i + 1;
					break;
				}
				i++;
			}
			if (i >= children_size)
			{
				return false;
			}
			Component component = null;
			if (clusterStart <= -1 || clusterStart >= children_size)
			{
				return false;
			}
			component = this.m_children[clusterStart];
			if (this.m_bScrollBar)
			{
				this.m_scrollPos = component.m_origY - this.m_y - this.m_fixedArea;
				if (this.m_scrollPos + this.m_scrollVisible > this.m_scrollTotal)
				{
					this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
				}
			}
			// If the cluster's first child is not selectable, a current selection that has
			// scrolled out of view is dropped.
			if (!component.isSelectable())
			{
				int[] csi = this.reloaded_getCSI();
				this.reloaded_checkCSIStatus(csi);
			}
			int nextSelectableItem = this.getNextSelectableItem(clusterStart);
			if (nextSelectableItem != -1)
			{
				this.trySelectItem(nextSelectableItem, true);
			}
			return true;
		}
		/// <summary>
		/// Scans backwards for two markers: the first one found heads the current cluster, the
		/// second heads the previous one. Example: markers at 0 and 5 with child 7 selected give
		/// cluster start 1. With fewer than two markers at or before the start, it returns false.
		/// </summary>
		private bool scrollToPrevCluster()
		{
			int clusterStart = -1;
			Component component = null;
			int start = this.m_current;
			if (this.m_current == -1)
			{
				start = this.getFirstVisibleElement();
			}
			int markersLeft = 2;
			int i = start;
			while (i >= 0)
			{
				Component child = this.m_children[i];
				if (child.m_height == 0 && child is SpacerControl)
				{
					clusterStart = i + 1;
					markersLeft--;
					if (markersLeft == 0)
					{
						break;
					}
				}
				i--;
			}
			if (i < 0)
			{
				return false;
			}
			if (clusterStart <= -1)
			{
				return false;
			}
			component = this.m_children[clusterStart];
			if (this.m_bScrollBar)
			{
				this.m_scrollPos = component.m_origY - this.m_y - this.m_fixedArea;
				if (this.m_scrollPos + this.m_scrollVisible > this.m_scrollTotal)
				{
					this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
				}
			}
			int nextSelectableItem = this.getNextSelectableItem(clusterStart);
			if (nextSelectableItem != -1)
			{
				this.trySelectItem(nextSelectableItem, true);
			}
			return true;
		}
		/// <summary>
		/// Maps a press to a scroll-bar zone. The horizontal hot area reaches one and a half bar
		/// widths from the right edge, for example 15 pixels for a 10-pixel bar. Vertically, from
		/// top to bottom: nothing above the fixed area, the up arrow band, the track above the
		/// thumb, the thumb, the track below it, and the down arrow band.
		/// </summary>
		private int identifyScrollAction(int x, int y)
		{
			if (x < this.m_x + this.m_width - Layout.SCROLLBAR - Layout.SCROLLBAR / 2)
			{
				return -1;
			}
			int relY = y - this.m_y;
			if (relY < this.m_fixedArea)
			{
				return -1;
			}
			if (relY < this.m_fixedArea + Layout.s_scrollArrowHeight)
			{
				return 0;
			}
			if (relY >= this.m_height - Layout.s_scrollArrowHeight)
			{
				return 1;
			}
			if (relY < this.m_scrollThumbPos + Layout.s_scrollArrowHeight)
			{
				return 2;
			}
			if (relY > this.m_scrollThumbPos + this.m_scrollThumb + Layout.s_scrollArrowHeight)
			{
				return 3;
			}
			return 4;
		}
		/// <summary>
		/// Handles three kinds of drag. The first is on the fixed component, when the last press
		/// hit no entry. The second is on the scrollbar thumb. The third is on content, which
		/// starts after more than 10 pixels of movement; each step then scrolls opposite to the
		/// pointer and is clamped. Leaving the vertical span of the pressed entry unselects it and
		/// takes focus back to the layout.
		/// </summary>
		public override bool onPointerDragged(int x, int y)
		{
			if (PhoneConstants.HasPointerDevice)
			{
				if (this.m_lastPenPressSelection == null && this.m_fixedComponent != null && y > this.m_fixedComponent.m_y && y < this.m_fixedComponent.m_y + this.m_fixedComponent.m_height)
				{
					this.m_fixedComponent.onPointerDragged(x, y);
					return true;
				}
				SkinManager.inst().markExclusiveAnimComp(this);
				if (this.m_nCurrentScrollAction != -1)
				{
					WMUtils.MoveAwayTextBox();
					if (this.m_nCurrentScrollAction == 4)
					{
						// Dragging the thumb stops the auto-repeat started by the press.
						if (this.m_pointerPressedTimerID != -1)
						{
							UITimerThread.cancelTask(this.m_pointerPressedTimerID);
							this.m_pointerPressedTimerID = -1;
						}
						// Subtracting the grip offset from the press keeps the thumb under the
						// same point of the pointer.
						int thumbPos = y - this.m_y - Layout.s_scrollArrowHeight - this.m_dragScrollCorrection;
						this.m_scrollPos = this.getScrollPosFromThumPos(thumbPos);
						if (this.m_scrollPos < 0)
						{
							this.m_scrollPos = 0;
						}
						if (this.m_scrollPos > this.m_scrollTotal - this.m_scrollVisible)
						{
							this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
						}
						SkinManager.inst().redrawControl(this);
					}
					return true;
				}
				if (this.m_bScrollBar)
				{
					int deltaY = y - this.m_pointerPressY;
					if (deltaY > 10 || deltaY < -10 || this.m_bContentDrag)
					{
						this.m_bContentDrag = true;
						this.m_pointerPressY = y;
						this.m_scrollPos -= deltaY;
						if (this.m_scrollPos < 0)
						{
							this.m_scrollPos = 0;
						}
						if (this.m_scrollPos + this.m_scrollVisible > this.m_scrollTotal)
						{
							this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
						}
						SkinManager.inst().redrawControl(this);
					}
				}
				if (this.m_lastPenPressSelection == null)
				{
					return true;
				}
				int contentY = y + this.m_scrollPos - this.m_y;
				if (this.m_lastPenPressSelection[0] - this.m_y > contentY || this.m_lastPenPressSelection[1] - this.m_y < contentY)
				{
					if (this.m_children != null)
					{
						Component item = this.m_children[this.m_lastPenPressSelection[4]];
						if (item.isSelected())
						{
							if (Component.s_currentFocus != this)
							{
								Component.s_currentFocus.m_focused = false;
								Component.s_currentFocus.focusLost(this);
								Component.s_currentFocus = this;
							}
							item.unselected();
							SkinManager.inst().redrawControl(item);
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Ends any scroll-bar action and its repeat timer. After a thumb drag, the first fully
		/// visible entry, or the one after it, is selected if visible enough; otherwise an
		/// out-of-view selection is dropped. A tap without a content drag reselects the pressed
		/// entry when released outside it. Released inside a non-focusable item, it sends the
		/// center soft key.
		/// </summary>
		public override bool onPointerReleased(int x, int y)
		{
			if (PhoneConstants.HasPointerDevice)
			{
				if (SkinManager.inst().getExclusiveAnimComp() == this)
				{
					SkinManager.inst().markExclusiveAnimComp(null);
				}
				if (this.m_nCurrentScrollAction != -1)
				{
					if (this.m_pointerPressedTimerID != -1)
					{
						UITimerThread.cancelTask(this.m_pointerPressedTimerID);
						this.m_pointerPressedTimerID = -1;
					}
					if (this.m_nCurrentScrollAction == 4)
					{
						this.m_nCurrentScrollAction = -1;
						SkinManager.inst().redrawControl(this);
						int[] fsi = null;
						int[] csi = this.reloaded_getCSI();
						int[] nsi = null;
						fsi = this.reloaded_getFSI();
						if (fsi == null)
						{
							this.reloaded_checkCSIStatus(csi);
							return true;
						}
						if (this.reloaded_isValidSelSource(fsi))
						{
							if (csi != null)
							{
								this.reloaded_unselectItem(csi);
							}
							this.reloaded_selectItem(fsi);
							return true;
						}
						nsi = this.reloaded_getNSI(fsi);
						if (nsi == null)
						{
							this.reloaded_checkCSIStatus(csi);
							return true;
						}
						if (this.reloaded_isValidSelSource(nsi))
						{
							if (csi != null)
							{
								this.reloaded_unselectItem(csi);
							}
							this.reloaded_selectItem(nsi);
							return true;
						}
						this.reloaded_checkCSIStatus(csi);
						return true;
					}
					else
					{
						this.m_nCurrentScrollAction = -1;
						SkinManager.inst().redrawControl(this);
					}
					return true;
				}
				if (this.m_fixedComponent != null && y > this.m_fixedComponent.m_y && y < this.m_fixedComponent.m_y + this.m_fixedComponent.m_height)
				{
					this.m_fixedComponent.onPointerReleased(x, y);
					return true;
				}
				if (this.m_lastPenPressSelection == null)
				{
					return true;
				}
				int contentY = y + this.m_scrollPos - this.m_y;
				if (!this.m_bContentDrag)
				{
					if (this.m_lastPenPressSelection[0] - this.m_y > contentY || this.m_lastPenPressSelection[1] - this.m_y < contentY)
					{
						this.reloaded_selectItem(this.m_lastPenPressSelection);
					}
					else
					{
						if (this.m_children != null)
						{
							Component item = this.m_children[this.m_lastPenPressSelection[4]];
							if (!item.isFocusable())
							{
								SkinManager.inst().keyPressed(SkinMenuBar.KEY_SOFT_CENTER);
							}
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Resets the drag state, then tries the scrollbar. A press on a zone scrolls once and,
		/// except on the thumb, starts a periodic timer that executeTimer uses to repeat it.
		/// Otherwise the press goes to the fixed component, or is hit-tested against m_siTable in
		/// content coordinates and the hit entry is selected. A press on no entry collapses an
		/// expanded drop-down that forwards commands to this layout.
		/// </summary>
		public override bool onPointerPressed(int x, int y)
		{
			if (!PhoneConstants.HasPointerDevice)
			{
				return true;
			}
			this.m_bContentDrag = false;
			this.m_pointerPressY = y;
			this.m_nCurrentScrollAction = -1;
			if (this.m_bScrollBar)
			{
				// Offset of the press within the thumb, used by onPointerDragged.
				this.m_dragScrollCorrection = y - this.m_scrollThumbPos - this.m_y - Layout.s_scrollArrowHeight + this.m_fixedArea;
				this.m_nCurrentScrollAction = this.identifyScrollAction(x, y);
			}
			if (this.m_bScrollBar && this.m_nCurrentScrollAction != -1)
			{
				switch (this.m_nCurrentScrollAction)
				{
				case 0:
					this.reloaded_onKeyDownUp(false);
					break;
				case 1:
					this.reloaded_onKeyDownUp(true);
					break;
				case 2:
					this.reloaded_onPageDownUp(false);
					break;
				case 3:
					this.reloaded_onPageDownUp(true);
					break;
				}
				SkinManager.inst().redrawControl(this);
				if (this.m_pointerPressedTimerID == -1 && this.m_nCurrentScrollAction != 4)
				{
					this.m_pointerRepeatCoordX = x;
					this.m_pointerRepeatCoordY = y;
					this.m_pointerPressedTimerID = UITimerThread.registerPeriodicTask(this, 800, 100, null);
				}
				return true;
			}
			if (this.m_fixedComponent != null && y > this.m_fixedComponent.m_y && y < this.m_fixedComponent.m_y + this.m_fixedComponent.m_height)
			{
				this.m_fixedComponent.onPointerPressed(x, y);
				return true;
			}
			// Content coordinates: x relative to the layout, and y shifted by the scroll offset
			// and measured below the fixed area.
			int[] selItemFromPos = this.reloaded_getSelItemFromPos(x - this.m_x, y + this.m_scrollPos - this.m_origY - this.m_fixedArea);
			this.m_lastPenPressSelection = selItemFromPos;
			if (selItemFromPos == null)
			{
				if (this.m_forwardCommandListener is DropDownControl2 && ((DropDownControl2) this.m_forwardCommandListener).isExpanded())
				{
					((DropDownControl2) this.m_forwardCommandListener).collapseDropDown();
				}
				return true;
			}
			this.reload_selectEntry(x, y, selItemFromPos);
			return true;
		}
		/// <summary>
		/// Selects a pressed entry. When a command bar exists, does not show this layout's menu,
		/// and focus is elsewhere, focus is taken from the old owner and command focus moves here.
		/// A focusable child also receives focus and the forwarded press.
		/// </summary>
		public virtual void reload_selectEntry(int x, int y, int[] entry)
		{
			Component item = this.m_children[entry[4]];
			if (item.isSelectable())
			{
				if (SkinManager.inst().getCommandBar() != null && !SkinManager.inst().getCommandBar().menuEquals(this) && Component.s_currentFocus != this)
				{
					Component.s_currentFocus.m_focused = false;
					Component.s_currentFocus.focusLost(this);
					Component.s_currentFocus.unselected();
					SkinManager.inst().redrawControl(Component.s_currentFocus);
					Component.s_currentFocus = this;
					SkinManager.inst().setCommandFocus(this);
				}
				int[] csi = this.reloaded_getCSI();
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(entry);
				if (item.isFocusable())
				{
					item.setFocus(this);
					item.pointerPressed(x, y);
				}
			}
		}
		public virtual int getMargin()
		{
			return this.m_margin;
		}
		/// <summary>
		/// Computes flag bits for one component and, unless bit 4 is already set, for its children
		/// recursively. Without hints, any ImageHolder requests a relayout (4). With hints, every
		/// holder sets 8, and a holder matching the hints is asked for its image. A change value
		/// above 1 then sets 4 and stops; a smaller one sets 1.
		/// </summary>
		private static int handleInvalidateOnImageChange(Component comp, string[] keyHints)
		{
			int result = 0;
			object[] images = comp.getImages();
			if (images != null)
			{
				if (keyHints == null)
				{
					for (int i = 0; i < images.Length; i++)
					{
						object obj = images[i];
						if (obj is ImageHolder)
						{
							result |= 4;
							break;
						}
					}
				}
				else
				{
					for (int i = 0; i < images.Length; i++)
					{
						object obj = images[i];
						if (obj is ImageHolder)
						{
							result |= 8;
							ImageHolder imageHolder = (ImageHolder) obj;
							if (com.yahoo.go.app.IconManager.equalsHints(imageHolder, keyHints))
							{
								int change = imageHolder.requestImageAndTestChanges();
								if (change > 1)
								{
									result |= 4;
									break;
								}
								result |= 1;
							}
						}
					}
				}
			}
			if ((result & 4) == 0 && comp.m_children != null)
			{
				int count = comp.m_children_size;
				for (int j = 0; j < count; j++)
				{
					Component child = comp.m_children[j];
					if (child != null)
					{
						result |= Layout.handleInvalidateOnImageChange(child, keyHints);
						if ((result & 4) != 0)
						{
							break;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Reacts to new images. With hints, only children at least partly visible are checked. A
		/// change in a partly visible child, or in a second child, widens the redraw to the whole
		/// layout (2). The loop stops once 2 or 4 is set. Afterwards 4 relays out, redraws and
		/// frees off-screen resources, 2 redraws the layout, and 1 redraws only the changed child.
		/// </summary>
		public virtual void invalidateOnImageChange(string[] keyHints)
		{
			if (!this.m_handleOnImageChanged && keyHints != null)
			{
				return;
			}
			if (this.m_children == null || this.m_children_size == 0)
			{
				return;
			}
			int flags = 0;
			SkinManager.inst().startUpdate();
			try
			{
				int children_size = this.m_children_size;
				Component changedChild = null;
				for (int i = 0; i < children_size; i++)
				{
					Component child = this.m_children[i];
					if (child != null)
					{
						int childFlags;
						if (keyHints == null)
						{
							childFlags = Layout.handleInvalidateOnImageChange(child, keyHints);
						}
						else
						{
							int visibility = this.isItemVisibleEx(child);
							if (visibility == 3)
							{
								continue;
							}
							childFlags = Layout.handleInvalidateOnImageChange(child, keyHints);
							if ((childFlags & 1) != 0 && visibility != 0)
							{
								flags |= 2;
							}
						}
						if ((childFlags & 1) != 0)
						{
							if (changedChild != null)
							{
								flags |= 2;
							}
							else
							{
								changedChild = child;
							}
						}
						flags |= childFlags;
						if ((flags & 6) != 0)
						{
							break;
						}
					}
				}
				if ((flags & 4) != 0)
				{
					this.invalidate();
					SkinManager.inst().redrawControl(this);
					this.freeNoneVisibleResources();
				}
				else
				{
					if ((flags & 2) != 0)
					{
						SkinManager.inst().redrawControl(this);
					}
					else
					{
						if ((flags & 1) != 0 && changedChild != null)
						{
							SkinManager.inst().redrawControl(changedChild);
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
			finally
			{
				// Bit 8 is set whenever a holder exists, so handling is switched off only when the
				// checked children hold no ImageHolder; paint switches it back on.
				if (flags == 0)
				{
					this.m_handleOnImageChanged = false;
				}
				SkinManager.inst().endUpdate();
			}
		}
		/// <summary>
		/// Rebuilds the selection table from the current child positions. Each selectable child
		/// adds one entry, or one per selectable sub-item when it has sub-items. The sub-item
		/// arrays are stored as returned, with the child index and table position written into
		/// them. Non-selectable children add nothing. Slot 6 equals the entry's index in m_siTable,
		/// which reloaded_getNSI and reloaded_getPSI use to step.
		/// </summary>
		public virtual void reloaded_buildSITable()
		{
			if (this.m_children == null)
			{
				return;
			}
			if (this.m_siTable == null)
			{
				this.m_siTable = new Vector();
			}
			int children_size = this.m_children_size;
			this.m_siTable.removeAllElements();
			this.m_siTable.ensureCapacity(children_size);
			for (int i = 0; i < children_size; i++)
			{
				Component component = this.m_children[i];
				if (component.isSelectable())
				{
					if (component.getNumSubItems() > 0)
					{
						object[] selectableSubItems = component.getSelectableSubItems();
						for (int j = 0; j < selectableSubItems.Length; j++)
						{
							int[] subItem = (int[]) selectableSubItems[j];
							subItem[4] = i;
							subItem[6] = this.reloaded_getSIEntryCount();
							this.m_siTable.addElement(subItem);
						}
					}
					else
					{
						int[] entry = new int[7];
						entry[0] = component.m_origY;
						entry[1] = component.m_origY + component.m_height;
						entry[2] = component.m_x;
						entry[3] = component.m_x + component.m_width;
						entry[4] = i;
						entry[5] = -1;
						entry[6] = this.reloaded_getSIEntryCount();
						this.m_siTable.addElement(entry);
					}
				}
			}
		}
		/// <summary>
		/// Returns the first entry, in table order, whose top lies at or below the viewport top, or
		/// null when there is none.
		/// </summary>
		private int[] reloaded_getFSI()
		{
			int[] result = null;
			int count = this.reloaded_getSIEntryCount();
			for (int i = 0; i < count; i++)
			{
				int[] entry = (int[]) this.reloaded_getSIEntry(i);
				int bottom = entry[1] - this.m_y - this.m_fixedArea - this.m_scrollPos;
				int top = entry[0] - this.m_y - this.m_fixedArea - this.m_scrollPos;
				if (bottom >= 0 && top >= 0)
				{
					if (result == null)
					{
						result = entry;
					}
					return entry;
				}
			}
			return result;
		}
		/// <summary>
		/// Scans from the end and returns the last entry whose top and bottom lie at or above the
		/// viewport bottom.
		/// </summary>
		private int[] reloaded_getLSI()
		{
			int[] result = null;
			for (int i = this.reloaded_getSIEntryCount() - 1; i >= 0; i--)
			{
				int[] entry = (int[]) this.reloaded_getSIEntry(i);
				int top = entry[0] - this.m_y - this.m_fixedArea - this.m_scrollPos;
				int bottom = entry[1] - this.m_y - this.m_fixedArea - this.m_scrollPos;
				if (top <= this.m_scrollVisible && bottom <= this.m_scrollVisible)
				{
					if (result == null)
					{
						result = entry;
					}
					return entry;
				}
			}
			return result;
		}
		/// <summary>
		/// Next and previous entries by table position; null at either end or when csi is null.
		/// </summary>
		private int[] reloaded_getNSI(int[] csi)
		{
			if (csi == null)
			{
				return null;
			}
			int next = csi[6] + 1;
			if (next >= this.reloaded_getSIEntryCount())
			{
				return null;
			}
			return (int[]) this.reloaded_getSIEntry(next);
		}
		private int[] reloaded_getPSI(int[] csi)
		{
			if (csi == null)
			{
				return null;
			}
			int prev = csi[6] - 1;
			if (prev < 0)
			{
				return null;
			}
			return (int[]) this.reloaded_getSIEntry(prev);
		}
		private int[] reloaded_findSI(int idx, int subidx)
		{
			int count = this.reloaded_getSIEntryCount();
			for (int i = 0; i < count; i++)
			{
				int[] entry = (int[]) this.reloaded_getSIEntry(i);
				if (entry[4] == idx && entry[5] == subidx)
				{
					return entry;
				}
			}
			return null;
		}
		public virtual int reloaded_getSIEntryCount()
		{
			return this.m_siTable.size();
		}
		public virtual object reloaded_getSIEntry(int entryIndex)
		{
			return this.m_siTable.elementAt(entryIndex);
		}
		/// <summary>
		/// Entry for the selected child and its selected sub-item, or null when nothing is selected
		/// or the table lacks that pair.
		/// </summary>
		public virtual int[] reloaded_getCSI()
		{
			if (this.m_current == -1)
			{
				return null;
			}
			Component selectedItem = this.getSelectedItem();
			if (selectedItem == null)
			{
				return null;
			}
			int subidx = -1;
			if (selectedItem.getNumSubItems() > 0)
			{
				subidx = selectedItem.getSelectedSubItemIndex();
			}
			return this.reloaded_findSI(this.m_current, subidx);
		}
		/// <summary>
		/// An entry is a selection candidate when part of it shows and its child accepts that
		/// visible height as enough.
		/// </summary>
		public virtual bool reloaded_isValidSelSource(int[] sit)
		{
			int visibility = this.reloaded_getItemVisibility(sit);
			if (visibility == -1)
			{
				return false;
			}
			if (this.m_children != null)
			{
				Component item = this.m_children[sit[4]];
				if (!item.enoughVisibleForSelection(visibility, sit))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Unselects the entry's child and clears m_current. A focused child hands focus to the
		/// layout, while the layout's focus source is preserved.
		/// </summary>
		public virtual void reloaded_unselectItem(int[] sit)
		{
			if (sit == null)
			{
				return;
			}
			Component item = this.m_children[sit[4]];
			if (item.m_focused)
			{
				Component focusSource = this.m_focusSource;
				this.setFocus(this);
				this.m_focusSource = focusSource;
			}
			item.unselected();
			this.m_current = -1;
		}
		private void reloaded_checkCSIStatus(int[] csi)
		{
			if (csi == null)
			{
				return;
			}
			if (!this.reloaded_isValidSelSource(csi))
			{
				this.reloaded_unselectItem(csi);
			}
		}
		/// <summary>
		/// Returns how many pixels of the entry fall inside the viewport, or -1 when none do.
		/// Example: an entry from 180 to 240 below the fixed area, with offset 0 and viewport 200,
		/// shows 180 to 200, giving 20.
		/// </summary>
		public virtual int reloaded_getItemVisibility(int[] item)
		{
			if (item == null)
			{
				return -1;
			}
			int viewTop = this.m_scrollPos;
			int viewBottom = this.m_scrollPos + this.m_scrollVisible;
			if (item[1] - this.m_y - this.m_fixedArea < viewTop)
			{
				return -1;
			}
			if (item[0] - this.m_y - this.m_fixedArea > viewBottom)
			{
				return -1;
			}
			int visibleTop = viewTop;
			if (item[0] - this.m_y - this.m_fixedArea > viewTop)
			{
				visibleTop = item[0] - this.m_y - this.m_fixedArea;
			}
			int visibleBottom = viewBottom;
			if (item[1] - this.m_y - this.m_fixedArea < viewBottom)
			{
				visibleBottom = item[1] - this.m_y - this.m_fixedArea;
			}
			return visibleBottom - visibleTop;
		}
		/// <summary>
		/// Finds the entry under a content point, relying on table order running top to bottom.
		/// Entries ending above y are skipped, and the scan stops at the first entry starting below
		/// it. Normal entries need x between their left and right edges. An entry whose right edge
		/// is left of its left edge spans lines: on its first font line it matches x right of the
		/// start, and below that x left of the end. Entries with equal edges match on y alone.
		/// </summary>
		private int[] reloaded_getSelItemFromPos(int xPos, int yPos)
		{
			if (yPos - this.m_scrollPos > this.m_y + this.m_height)
			{
				return null;
			}
			int count = this.reloaded_getSIEntryCount();
			for (int i = 0; i < count; i++)
			{
				int[] entry = (int[]) this.reloaded_getSIEntry(i);
				if (entry[1] - this.m_y - this.m_fixedArea >= yPos)
				{
					if (entry[0] - this.m_y - this.m_fixedArea > yPos)
					{
						break;
					}
					if (entry[3] > entry[2])
					{
						if (entry[3] - this.m_x < xPos || entry[2] - this.m_x > xPos)
						{
							continue;
						}
					}
					if (entry[3] < entry[2])
					{
						int lineHeight = Fonts.getHeight(0);
						if (yPos < entry[0] - this.m_fixedArea - this.m_y + lineHeight)
						{
							if (entry[2] - this.m_x < xPos)
							{
								return entry;
							}
						}
						else
						{
							if (entry[3] - this.m_x > xPos)
							{
								return entry;
							}
						}
					}
					else
					{
						return entry;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Selects an entry without scrolling and without unselecting the previous one, so callers
		/// unselect the old entry first. Otherwise it follows selectItem: focus, sub-item,
		/// drop-down activation, ad redraw and listener notice.
		/// </summary>
		public virtual void reloaded_selectItem(int[] sit)
		{
			this.m_current = sit[4];
			Component item = this.m_children[sit[4]];
			if (com.yahoo.go.app.qa.QaAutoManager.inst != null)
				com.yahoo.go.app.qa.QaAutoManager.inst.setSelectedObject(item);
			item.selected();
			if (item.isFocusable())
			{
				item.setFocus(this);
			}
			if (sit[5] >= 0)
			{
				item.selectSubItem(sit[5]);
			}
			if (item is DropDownControl2)
			{
				DropDownControl2 dropDownControl = (DropDownControl2) item;
				if (!dropDownControl.isButtonControl() && dropDownControl.getCommands() != null)
				{
					dropDownControl.activate(this);
				}
			}
			if (item is IconControl)
			{
				if (((IconControl) item).isAdvertisement())
				{
					SkinManager.inst().redrawScreen();
				}
			}
			else
			{
				Component status = SkinManager.inst().getStatus();
				if (status is StatusBarJ2ME && ((StatusBarJ2ME) status).adShown())
				{
					SkinManager.inst().redrawScreen();
				}
			}
			if (this.m_layoutListener != null)
			{
				if (this.m_current >= 0)
				{
					Component component = this.m_children[this.m_current];
					if (component != null && component.isSelectable())
					{
						this.m_layoutListener.selectionChanged(this, component);
					}
					else
					{
						this.m_layoutListener.selectionChanged(this, null);
					}
				}
				else
				{
					this.m_layoutListener.selectionChanged(this, null);
				}
			}
			SkinManager.inst().invalidateCommands();
			SkinManager.inst().redrawControl(this);
		}
		/// <summary>
		/// Returns true when the neighbour entry in the given direction shares the current entry's
		/// top or bottom edge.
		/// </summary>
		private bool checkForItemInLine(bool bRight)
		{
			int[] csi = this.reloaded_getCSI();
			if (csi == null)
			{
				return false;
			}
			int[] neighbour = null;
			if (bRight)
			{
				neighbour = this.reloaded_getNSI(csi);
			}
			else
			{
				neighbour = this.reloaded_getPSI(csi);
			}
			if (neighbour == null)
			{
				return false;
			}
			if (neighbour[0] == csi[0] || neighbour[1] == csi[1])
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Pages and moves the selection. Already at the end it only selects the last visible
		/// entry, and at the top the first. Otherwise it scrolls a page and selects the first
		/// visible entry going down, or the last going up; when paging up from near the top it
		/// takes the first instead. A target not visible enough falls back to its neighbour in the
		/// paging direction. If that also fails, an out-of-view selection is dropped.
		/// </summary>
		public virtual void reloaded_onPageDownUp(bool bDown)
		{
			int[] target = null;
			int[] csi = reloaded_getCSI();
			int[] neighbour = null;
			bool atEdge = false;
			if (bDown && this.m_scrollPos + this.m_scrollVisible >= this.m_scrollTotal)
			{
				target = reloaded_getLSI();
				atEdge = true;
			}
			if (!bDown && this.m_scrollPos == 0)
			{
				target = reloaded_getFSI();
				atEdge = true;
			}
			if (atEdge)
			{
				if (target != null && reloaded_isValidSelSource(target))
				{
					if (csi != null)
					{
						reloaded_unselectItem(csi);
					}
					reloaded_selectItem(target);
				}
				return;
			}
			// Decided before scrolling: true when the offset is no larger than one viewport
			// height, so the first visible entry becomes the target after paging up.
			bool toTop = !bDown && this.m_scrollPos - this.m_scrollVisible <= 0;
			this.doScroll(bDown, true);
			if (bDown)
			{
				if (this.m_scrollPos + this.m_scrollVisible < this.m_scrollTotal)
				{
					target = this.reloaded_getFSI();
				}
				else
				{
					target = this.reloaded_getLSI();
				}
			}
			else
			{
				if (toTop)
				{
					target = this.reloaded_getFSI();
				}
				else
				{
					target = this.reloaded_getLSI();
				}
			}
			if (target == null)
			{
				this.reloaded_checkCSIStatus(csi);
				return;
			}
			if (this.reloaded_isValidSelSource(target))
			{
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(target);
				return;
			}
			if (bDown)
			{
				neighbour = this.reloaded_getNSI(target);
			}
			else
			{
				neighbour = this.reloaded_getPSI(target);
			}
			if (neighbour == null)
			{
				this.reloaded_checkCSIStatus(csi);
				return;
			}
			if (this.reloaded_isValidSelSource(neighbour))
			{
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(neighbour);
				return;
			}
			this.reloaded_checkCSIStatus(csi);
		}
		/// <summary>
		/// Steps one entry. With no selection it starts from the first or last visible entry. With
		/// no target, it scrolls a line, drops an out-of-view selection, and tells the listener the
		/// selection ran past the top (true) or the bottom (false). A target that is not visible
		/// enough is scrolled toward and tried again.
		/// </summary>
		public virtual void reloaded_onKeyDownUp(bool bDown)
		{
			int[] target = null;
			int[] csi = this.reloaded_getCSI();
			if (bDown)
			{
				if (csi == null)
				{
					target = this.reloaded_getFSI();
				}
				else
				{
					target = this.reloaded_getNSI(csi);
				}
			}
			else
			{
				if (csi == null)
				{
					target = this.reloaded_getLSI();
				}
				else
				{
					target = this.reloaded_getPSI(csi);
				}
			}
			if (target == null)
			{
				this.doScroll(bDown, false);
				this.reloaded_checkCSIStatus(csi);
				if (this.m_layoutListener != null)
				{
					this.m_layoutListener.selectionExceeds(this, !bDown);
				}
				return;
			}
			if (this.reloaded_isValidSelSource(target))
			{
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(target);
				return;
			}
			if ((this.m_nStyle & 2) == 2)
			{
				// In selection-list style, a target more than two lines beyond the viewport is
				// approached one line at a time, and a nearer one is scrolled fully in. Example:
				// lines of 16 plus spacing 2 give a margin of 36. A target starting 40 below the
				// viewport end scrolls one line; one starting 30 below has its bottom aligned with
				// the viewport bottom.
				int lineMargin = 2 * (Fonts.getHeight(0) + Fonts.getLineSpacing(0));
				if (bDown)
				{
					int top = target[0] - this.m_y - this.m_fixedArea - this.m_scrollPos;
					if (top - lineMargin > this.m_scrollVisible)
					{
						this.doScroll(true, false);
					}
					else
					{
						this.m_scrollPos = target[1] - this.m_y - this.m_fixedArea - this.m_scrollVisible;
						if (this.m_scrollPos > this.m_scrollTotal - this.m_scrollVisible)
						{
							this.m_scrollPos = this.m_scrollTotal - this.m_scrollVisible;
						}
					}
				}
				else
				{
					int bottom = target[1] - this.m_y - this.m_fixedArea - this.m_scrollPos;
					if (bottom + lineMargin < 0)
					{
						this.doScroll(false, false);
					}
					else
					{
						this.m_scrollPos = target[0] - this.m_y - this.m_fixedArea;
						if (this.m_scrollPos < 0)
						{
							this.m_scrollPos = 0;
						}
					}
				}
			}
			else
			{
				this.doScroll(bDown, false);
			}
			if (this.reloaded_isValidSelSource(target))
			{
				if (csi != null)
				{
					this.reloaded_unselectItem(csi);
				}
				this.reloaded_selectItem(target);
				return;
			}
			this.reloaded_checkCSIStatus(csi);
		}
		/// <summary>
		/// Concatenates every child's images into one array in child order, asking each child
		/// twice; returns null when no child has any.
		/// </summary>
		public override object[] getImages()
		{
			int children_size = this.m_children_size;
			int total = 0;
			for (int i = 0; i < children_size; i++)
			{
				object[] images = this.m_children[i].getImages();
				if (images != null)
				{
					total += images.Length;
				}
			}
			if (total == 0)
			{
				return null;
			}
			object[] array = new object[total];
			total = 0;
			for (int j = 0; j < children_size; j++)
			{
				object[] images2 = this.m_children[j].getImages();
				if (images2 != null)
				{
					javaNet.lang.System.arraycopy(images2, 0, array, total, images2.Length);
					total += images2.Length;
				}
			}
			return array;
		}
		public override bool prepareAnimationFrame(int id, long time_since_last_call)
		{
			return base.prepareAnimationFrame(id, time_since_last_call);
		}
		public override bool paintAnim(int id, Graphics g)
		{
			return base.paintAnim(id, g);
		}
		public override int[] getAnimationCoordinates(int id)
		{
			return base.getAnimationCoordinates(id);
		}
		public virtual int getScrollTotal()
		{
			return this.m_scrollTotal;
		}
		public virtual int getScrollVisible()
		{
			return this.m_scrollVisible;
		}
		public virtual int getScrollBarWidth()
		{
			return Layout.SCROLLBAR;
		}
		public virtual void ignoreSpacingOnFirstItem(bool ignoreFirst)
		{
			this.m_ignoreSpacingForFirstItem = ignoreFirst;
		}
	}
}
