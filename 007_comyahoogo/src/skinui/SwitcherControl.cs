/*
 * A skinned layout that shows a cycling option switcher (arrows plus the selected option's text)
 * above or below up to two child components, which may be line-edit boxes with a search button
 * beside them. Keys 1 and 3, or taps on the arrow areas, step the selection, may refresh content
 * through RallaLin, and send COMMAND_OPTION_CHANGED to the parent. setSwitch picks whether the
 * switcher row takes the top (1) or bottom (2) slot. updateSwitcher recomputes widths, header
 * height, left inset and preferred height after every change to options, components, position or
 * size. paint places the children by setting their m_x/m_y and translating the Graphics to them
 * before painting each one.
 */
using System;
using com.yahoo.go.app;
using com.yahoo.go.util;
using javax.microedition.lcdui;

namespace com.yahoo.go.skinui
{
	public class SwitcherControl : Layout, IKeyListener, ILayoutListener
	{
		/// <summary>
		/// Sent to the parent's commandAction each time the user steps the selection, with a null
		/// displayable.
		/// </summary>
		public static readonly CommandEx COMMAND_OPTION_CHANGED = new CommandEx("COMMAND_OPTION_CHANGED", 4, 0, -1);

		private const int SWITCHER_OFFSET_ARROW = 3;

		private const int SWITCHER_OFFSET_ARROW_BUTTON = 2;

		private const int TEXTBOX_OFFSET_RIGHT = 5;

		private const int SWITCHER_OFFSET_LINE_TEXTBOX = 3;

		private const int SWITCHER_BUTTON_WIDTH = 35;

		private const int SWITCHER_OFFSET_BOTTOM = 6;

		/// <summary>
		/// Skin images are static, loaded by the first constructor and shared by every instance;
		/// s_img1's width and height also size the text area and the pointer hit band.
		/// </summary>
		private static Image s_img1;

		private static Image s_img3;

		private static Image s_arrowLeft;

		private static Image s_arrowRight;

		private static Image s_icon;

		private String[] m_options;

		/// <summary>
		/// indicating whether update the channel's content of some category when
		/// the switcher' s toggled
		/// 
		/// </summary>
		public bool m_updateContentOnToggle = true;

		/// <summary>
		/// Header is one font line plus 2 pixels; updateSwitcher later sets it to 0 when there are
		/// no options.
		/// </summary>
		private void InitBlock()
		{
			m_headerHeight = Fonts.getHeight(0) + 2;
		}

		private int m_optionCount;

		/// <summary>
		/// Index into m_options, kept within [0, m_optionCount) while options exist, and -1 after
		/// setOptions(null).
		/// </summary>
		private int m_selectedOption;

		private int m_arrowWidth;

		private int m_numberWidth;

		/// <summary>
		/// Left inset for the children, equal to the arrow column (3 + arrow width + 2), set in
		/// updateSwitcher.
		/// </summary>
		private int textbox_offset_left;

		private int m_preferredHeight;

		private int m_headerHeight;

		/// <summary>
		/// To specify the layout's position, which can be 1, 2 i.e upper position ,
		/// lower position this will be use to decide whether to draw the Switcher or
		/// the search box first
		/// </summary>
		private int m_switch = - 1;

		/// <summary>
		/// m_comp1 is painted at the top; m_comp2 is painted below a two-line separator.
		/// </summary>
		private Component m_comp1;

		private Component m_comp2;

		/// <summary>
		/// Set in setParent when the parent Layout's m_fixedComponent is this control; it changes
		/// how selectionExceeds moves focus.
		/// </summary>
		public bool m_fixedAreaComp = false;

		public SwitcherControl()
		{
			InitBlock();

			// Images must be loaded before updateSwitcher runs, since it reads the arrow and
			// s_img1 widths.
			if (s_img1 == null)
			{
				s_img1 = SkinManager.skinImage("starkey_1.png");
				s_img3 = SkinManager.skinImage("starkey_2.png");
				s_arrowLeft = SkinManager.skinImage("arrow_l.png");
				s_arrowRight = SkinManager.skinImage("arrow_r.png");
				s_icon = SkinManager.skinImage("icon_search.png");
			}
			// Registers itself as the layout listener, so the base Layout's componentAction and
			// selectionExceeds callbacks land in this class.
			setLayoutListener(this);
			updateSwitcher();
		}

		public override void commandAction(Command cmd, Displayable disp)
		{
			base.commandAction(cmd, disp);
		}

		/// <summary>
		/// Return the height in pixel unit according to width
		/// 
		/// </summary>
		public override int getPreferredHeight()
		{
			return m_preferredHeight;
		}

		/// <summary>
		/// Add handlers for call key, if return false, the call key's action is up to
		/// RALLALINNet.keyPressed else, this switcher control will provide processing for
		/// pressing call key, then SkinManager need not handle call key
		/// 
		/// </summary>
		public override bool handleCallKey()
		{
			// Returning false leaves call-key handling to the caller.
			return false;
		}

		/// <summary>
		/// Put here all the stuff that should be done after selected
		/// </summary>
		public override void selected()
		{
			base.selected();
			setFocus(s_currentFocus);
		}

		/// <summary>
		/// Put here processing for unselected
		/// </summary>
		public override void unselected()
		{
			base.unselected();
		}

		public override void handleDeleteKey()
		{
		}

		/// <summary>
		/// Return the total number of options
		/// 
		/// </summary>
		public virtual int numOptions()
		{
			return m_optionCount;
		}

		/// <summary>
		/// switch the items
		/// </summary>
		private void switchLeftRight(bool left)
		{
			// Wraps around: with 3 options, left from 0 gives -1, reset to 2; right from 2 gives 3
			// % 3 = 0. Callers only reach here with options present, so the modulo never divides
			// by zero.
			if (left)
			{
				m_selectedOption--;
				if (m_selectedOption < 0)
				{
					m_selectedOption = m_optionCount - 1;
				}
			}
			else
			{
				m_selectedOption++;
				m_selectedOption %= m_optionCount;
			}
			// Content is refreshed before the parent is notified.
			if (m_updateContentOnToggle)
			{
				RallaLin.s_rallalin.updateContent();
			}
			notifyOptionChanged();
		}

		public virtual bool onKeyPressEvent(int keyCode, int gameAction)
		{
			// With no options, keys are not consumed, so the parent may handle them.
			if (m_optionCount == 0)
			{
				// no need to process
				return false;
			}

			if (keyCode == Canvas.KEY_NUM1)
			{
				switchLeftRight(true);
				return true;
			}

			if (keyCode == Canvas.KEY_NUM3)
			{
				switchLeftRight(false);
				return true;
			}

			return false;
		}

		public virtual bool onPointerPressEvent(int x, int y)
		{
			return false;
		}

		public override void paint(Graphics g)
		{
			SkinManager.drawBoxEx(g, 0, 0, m_width, m_height, 1009);

			if (m_comp1 != null)
			{
				// Child positions are reassigned on each paint; pointer hit tests in
				// onPointerReleased use these last painted positions.
				m_comp1.m_x = m_x + textbox_offset_left;
				m_comp1.m_y = m_y + SWITCHER_OFFSET_LINE_TEXTBOX;
				// Translating by the difference from the current translation puts the origin at
				// the child's absolute position.
				g.translate(m_comp1.m_x - g.getTranslateX(), m_comp1.m_y - g.getTranslateY());
				m_comp1.paint(g);
				if (m_comp1 is LineEditControl)
				{
					// The search button sits right of the text box in a 35-pixel column; the icon
					// is centred at x = width + 17.
					SkinManager.drawBoxEx(g, m_comp1.m_width, 0, SWITCHER_BUTTON_WIDTH, m_comp1.m_height, 1012);
					g.drawImage(s_icon, m_comp1.m_width + 17, m_comp1.m_height / 2, Graphics.VCENTER | Graphics.HCENTER);
				}
			}
			else if (m_switch == 1 && m_optionCount > 0)
			{
				// The top switcher row is drawn only when there is no first component.
				drawSwitch(g);
			}

			// Example: switch 1, header 14, no m_comp1, gives 14 + 3 = 17; with m_comp1 height 20
			// and switch 2, it gives 20 + 3 = 23.
			int y_offset = (m_switch == 1 ? m_headerHeight : 0) + (m_comp1 != null ? m_comp1.m_height : 0);
			if (y_offset > 0)
				y_offset += SWITCHER_OFFSET_LINE_TEXTBOX;

			if (m_comp2 != null)
			{
				// Two one-pixel lines in different colours form the separator above the second
				// component.
				g.setColor(0x1062A4);
				g.fillRect(0, y_offset, m_width, 1);
				g.setColor(0x4D99D5);
				g.fillRect(0, y_offset + 1, m_width, 1);
				m_comp2.m_x = m_x + textbox_offset_left;
				m_comp2.m_y = m_y + y_offset + SWITCHER_OFFSET_LINE_TEXTBOX;
				g.translate(m_comp2.m_x - g.getTranslateX(), m_comp2.m_y - g.getTranslateY());
				m_comp2.paint(g);

				if (m_comp2 is LineEditControl)
				{
					SkinManager.drawBoxEx(g, m_comp2.m_width, 0, SWITCHER_BUTTON_WIDTH, m_comp2.m_height, 1012);
					g.drawImage(s_icon, m_comp2.m_width + 17, m_comp2.m_height / 2, Graphics.VCENTER | Graphics.HCENTER);
				}
			} // bottom switch box
			else if (m_switch == 2 && m_optionCount > 0)
			{
				// Puts the bottom switcher 3 more pixels below the separator, with the x
				// translation reset to 0.
				y_offset += SWITCHER_OFFSET_LINE_TEXTBOX;
				g.translate(-g.getTranslateX(), m_y + y_offset - g.getTranslateY());
				drawSwitch(g);
			}
		}

		/// <summary>
		/// Arrows and side images are drawn only for two or more options, but the option text is
		/// always drawn.
		/// </summary>
		private void drawSwitch(Graphics g)
		{
			//Added a check to draw only one arrow if there are less than 2 options available
			if (m_optionCount > 1)
			{
				g.drawImage(s_arrowLeft, SWITCHER_OFFSET_ARROW, m_headerHeight / 2, Graphics.LEFT | Graphics.VCENTER);
				g.drawImage(s_img1, SWITCHER_OFFSET_ARROW + m_arrowWidth + SWITCHER_OFFSET_ARROW_BUTTON, m_headerHeight / 2, Graphics.LEFT | Graphics.VCENTER);

				g.drawImage(s_img3, m_width - SWITCHER_OFFSET_ARROW_BUTTON - m_arrowWidth - SWITCHER_OFFSET_ARROW, m_headerHeight / 2, Graphics.RIGHT | Graphics.VCENTER);
				g.drawImage(s_arrowRight, m_width - SWITCHER_OFFSET_ARROW, m_headerHeight / 2, Graphics.RIGHT | Graphics.VCENTER);
			}

			// Text is shortened to the width between both side columns; e.g. width 176, arrow 7,
			// s_img1 12 leaves 176 - 2*(3+7+2+12) = 128 pixels, then it is centred at y 1.
			string str = Fonts.getShortenString(m_options[m_selectedOption], m_width - 2 * (SWITCHER_OFFSET_ARROW + m_arrowWidth + SWITCHER_OFFSET_ARROW_BUTTON + m_numberWidth), 0);
			int tw = Fonts.getWidth(str, 0);
			Fonts.drawString(str, 0, 0xffffff, (m_width - tw) / 2, 1, g);
		}

		/// <summary>
		/// Return the selected option
		/// 
		/// </summary>
		public virtual int getSelectedOption()
		{
			return m_selectedOption;
		}

		/// <summary>
		/// Modify the size of the layout and of its components
		/// 
		/// </summary>
		public override void resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			if (m_comp1 != null)
			{
				// Children get the width minus the left inset, 5 pixels of right margin and the
				// 35-pixel button column; their y is reset later by paint.
				m_comp1.resize(x + textbox_offset_left, y, width - textbox_offset_left - TEXTBOX_OFFSET_RIGHT - SWITCHER_BUTTON_WIDTH, m_comp1.getPreferredHeight());
			}
			if (m_comp2 != null)
			{
				m_comp2.resize(x + textbox_offset_left, y, width - textbox_offset_left - TEXTBOX_OFFSET_RIGHT - SWITCHER_BUTTON_WIDTH, m_comp2.getPreferredHeight());
			}
			// Preferred height depends on the children's heights, so it is recomputed after
			// resizing.
			updateSwitcher();
		}

		/// <summary>
		/// Select the selected item
		/// 
		/// </summary>
		public virtual void selectOption(int selected)
		{
			// Out-of-range indexes are ignored, and no change notification is sent.
			if (selected >= 0 && selected < m_optionCount)
			{
				m_selectedOption = selected;
			}
		}

		/// <summary>
		/// Set the options of the switcher
		/// 
		/// </summary>
		public virtual SwitcherControl setOptions(String[] options)
		{
			if (options != null)
			{
				// The current selection is kept if it is still valid for the new list; otherwise
				// it resets to 0.
				if (m_selectedOption < 0 || m_selectedOption >= options.Length)
				{
					m_selectedOption = 0;
				}
				m_optionCount = options.Length;
			}
			else
			{
				m_selectedOption = - 1;
				m_optionCount = 0;
			}
			m_options = options;
			updateSwitcher();
			return this;
		}

		public override String getText()
		{
			return base.getText();
		}

		public virtual int getOption()
		{
			return m_selectedOption;
		}

		public override void setText(String sText)
		{
		}

		public virtual void clearText()
		{
		}

		private void updateSwitcher()
		{
			m_arrowWidth = s_arrowLeft.getWidth();
			m_numberWidth = s_img1.getWidth();

			//Added a conditional statement if options is zero then switcher header height is set to zero
			if (m_optionCount > 0)
			{
				m_headerHeight = Fonts.getHeight(0) + 2;
			}
			else
			{
				m_headerHeight = 0;
			}

			textbox_offset_left = SWITCHER_OFFSET_ARROW + m_arrowWidth + SWITCHER_OFFSET_ARROW_BUTTON;
			// Header plus, for each slot, 3 + child height (or 2 if empty) plus 6; e.g. header 14,
			// m_comp1 20, no m_comp2 gives 14 + 23 + 2 + 6 = 45.
			m_preferredHeight = m_headerHeight + (m_comp1 != null ? SWITCHER_OFFSET_LINE_TEXTBOX + m_comp1.getPreferredHeight() : 2) + (m_comp2 != null ? SWITCHER_OFFSET_LINE_TEXTBOX + m_comp2.getPreferredHeight() : 2) + SWITCHER_OFFSET_BOTTOM;
		}

		private void notifyOptionChanged()
		{
			Component parent = getParent();
			if (parent != null)
			{
				parent.commandAction(COMMAND_OPTION_CHANGED, null);
			}
		}

		public virtual void setSwitch(int position)
		{
			// The switcher's slot is cleared: 1 drops m_comp1 and 2 drops m_comp2.
			m_switch = position;
			if (m_switch == 1)
				// top
			{
				m_comp1 = null;
			}
			if (m_switch == 2)
				// bottom
			{
				m_comp2 = null;
			}
			updateSwitcher();
		}

		// ///////////// methods for SwitcherControl with items
		public virtual Component getComponent1()
		{
			return m_comp1;
		}

		public virtual void setComponent1(Component c)
		{
			// Only an empty slot is filled, and later calls are ignored while it is occupied; a
			// temporary height of 1000 is used until resize sets the real size.
			if (m_comp1 == null)
			{
				if (c != null)
				{
					c.setParent(this);
					c.resize(0, 0, m_width, 1000);
				}
				m_comp1 = c;
				addChild(c);
				updateSwitcher();
			}
		}

		public virtual Component getComponent2()
		{
			return m_comp2;
		}

		public virtual void setComponent2(Component c)
		{
			if (m_comp2 == null)
			{
				if (c != null)
				{
					c.setParent(this);
					c.resize(0, 0, m_width, 1000);
				}
				m_comp2 = c;
				addChild(c);
				updateSwitcher();
			}
		}

		public virtual bool componentAction(Layout layout, Component item)
		{
			// Returns false when no forward listener is set.
			return m_forwardLayoutListener != null && m_forwardLayoutListener.componentAction(layout, item);
		}

		public virtual void selectionChanged(Layout layout, Component item)
		{
		}

		/// <summary>
		/// Determine when movement exceeds the scope of layout.
		/// 
		/// </summary>
		public virtual void selectionExceeds(Layout layout, bool top)
		{
			// For a fixed-area control, only moving downward hands focus back to the parent;
			// otherwise the control focuses itself and releases focus, with m_focusSource restored
			// first.
			unselected();
			if (m_fixedAreaComp)
			{
				if (!top)
					// move down
				{
					Layout parent = (Layout) getParent();
					parent.setFocus(this);
				}
			}
			else
				// move to switcher
			{
				Component old = m_focusSource;
				setFocus(this);
				m_focusSource = old;
				releaseFocus();
			}
		}

		public override void setParent(Component parent)
		{
			base.setParent(parent);
			if (parent != null && parent is Layout)
			{
				// Recomputed each time a parent is set.
				m_fixedAreaComp = ((Layout) parent).m_fixedComponent == this;
			}
		}

		public override int addChild(Component component)
		{
			// Line-edit children get zero margins so they fill the width computed in resize.
			if (component is LineEditControl)
			{
				((LineEditControl) component).setMargins(0, 0, 0, 0);
			}
			return base.addChild(component);
		}

		private ILayoutListener m_forwardLayoutListener;

		public virtual void setForwardLayoutListener(ILayoutListener listener)
		{
			m_forwardLayoutListener = listener;
		}

		private bool pointHitsComponent(Component c, int x, int y)
		{
			// The inequalities are strict, so points on a component's edge do not count as hits.
			return c.m_x < x && c.m_x + c.m_width > x && c.m_y < y && c.m_y + c.m_height > y;
		}

		public override bool onPointerDragged(int x, int y)
		{
			// Press and drag are consumed with no action; all pointer handling happens on release.
			return true;
		}

		public override bool onPointerPressed(int x, int y)
		{
			return true;
		}

		public override bool onPointerReleased(int x, int y)
		{
			// Order matters: child text areas are tested first, then their button columns, and
			// then the top switcher row; every release is consumed.
			if (PhoneConstants.HasPointerDevice)
			{
				if (m_comp1 != null)
				{
					if (pointHitsComponent(m_comp1, x, y))
					{
						m_comp1.setFocus(Component.s_currentFocus);
						return true;
					}
					if (m_comp1 is LineEditControl && Util.ptInRect(x, y, m_comp1.m_x + m_comp1.m_width, m_comp1.m_y, SWITCHER_BUTTON_WIDTH, m_comp1.m_height))
					{
						m_comp1.setFocus(Component.s_currentFocus);
						// A tap on the search button focuses the box and simulates a centre
						// soft-key press and release.
						SkinManager.inst().keyPressed(SkinMenuBar.KEY_SOFT_CENTER);
						SkinManager.inst().keyReleased(SkinMenuBar.KEY_SOFT_CENTER);
						return true;
					}
				}
				if (m_comp2 != null)
				{
					if (pointHitsComponent(m_comp2, x, y))
					{
						m_comp2.setFocus(Component.s_currentFocus);
						return true;
					}
					if (m_comp2 is LineEditControl && Util.ptInRect(x, y, m_comp2.m_x + m_comp2.m_width, m_comp2.m_y, SWITCHER_BUTTON_WIDTH, m_comp2.m_height))
					{
						m_comp2.setFocus(Component.s_currentFocus);
						SkinManager.inst().keyPressed(SkinMenuBar.KEY_SOFT_CENTER);
						SkinManager.inst().keyReleased(SkinMenuBar.KEY_SOFT_CENTER);
						return true;
					}
				}
				// The vertical band uses s_img1's height, not the header height; a tap between the
				// two arrow areas is consumed without changing the selection.
				if (m_switch == 1 && m_optionCount > 0 && m_y < y && y < m_y + s_img1.getHeight())
				{
					// left
					if (m_x + SWITCHER_OFFSET_ARROW < x && m_x + SWITCHER_OFFSET_ARROW + m_arrowWidth + SWITCHER_OFFSET_ARROW_BUTTON + m_numberWidth > x)
					{
						switchLeftRight(true);
					}
					else if (m_x + m_width - SWITCHER_OFFSET_ARROW_BUTTON - m_arrowWidth - SWITCHER_OFFSET_ARROW - m_numberWidth < x && m_x + m_width - SWITCHER_OFFSET_ARROW > x)
					{
						switchLeftRight(false);
					}
					return true;
				}
			}
			return true;
		}
	}
}
