/*
 * Hosts the main screen area as two child slots, the active panel's widget content and the
 * navigation bar, and lays a stack of popup components over them. stackComponent sizes each popup
 * with resizeStackedComponent and pushes a record of component, anchor, flags, focus wish and
 * numeric id. paintStackedLayouts draws the stack from bottom to top, and either popComponent
 * overload removes an entry and hands focus to the new top or back to the content. Error
 * components go through a queue so that only one is shown at a time, and stackComponent and
 * popComponent(null, ...) keep it above the other popups. The rest switches between panel mode,
 * where the navigation bar is shown, and full content mode, and runs the start-up intro animation,
 * the first-time tour, panel resource unloading and the hibernation, idle, key and pointer
 * handling.
 */
using System;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.go.app.protocol;
using javax.microedition.lcdui;
using javaNet.util;
using javaNet.lang;

namespace com.yahoo.go.app
{
	/// <summary>
	/// m_stackLayouts is read and changed under m_stackedComponentLock and m_errorQueue under
	/// m_errorComponentLock. Child slot NAVCONTENT_WIDGET holds the content and
	/// NAVCONTENT_NAVIGATION holds the navigation bar.
	/// </summary>
	public class NavContentArea : Component, IIdleTimeListener, IKeyListener
	{
		public NavContentArea() 
		{
			m_children = new Vector (2, 2);
			// Sizing the vector to 2 creates both slots as nulls, so elementAt and setElementAt
			// work at either index before any child is assigned.
			m_children.setSize (2);
			UITimerThread.addIdleListener(this, UITimerThread.IDENT_NAVCONTENTAREA);
		}

		/// <summary>
		/// Registers a single timer task with a delay of 2000 and a null argument array; it comes
		/// back through executeTimer, which ignores the arguments.
		/// </summary>
		public virtual void  scheduleUpdateCheck()
		{
			UITimerThread.registerOneTimeTask(this, 2000, null);
		}

		public override void  executeTimer(System.Object[] obj)
		{
			// The update dialog is offered when version security is disabled or when an update is
			// reported as available.
			if (RallaLin.s_rallalin.appCfgMgr.isVersionSecurityDisabled() || RallaLin.s_rallalin.appCfgMgr.isUpdateAvailable()) 
			{
				RallaLin.s_rallalin.appCfgMgr.doUpdateDialog();
			}
		}

		/// <summary>
		/// Pushes comp as a popup over the content and returns its id. The id comes from a static
		/// counter that starts at 1000 and is incremented before use, so the first popup gets 1001
		/// and ids keep rising across all instances. Callers pass the id to popComponent(int) or
		/// getPopupById.
		/// </summary>
		public virtual int stackComponent(Component comp, Component anchor, int flags, bool setFocus)
		{
			SkinManager.inst().startUpdate();
			s_autoIncDialogId++;
			System.Object[] l = null;
			try 
			{
				// Index 0 makes resizeStackedComponent take its depth from the stack size before
				// this push, so the first popup is inset by 5 and the second by 10.
				resizeStackedComponent(comp, anchor, flags, setFocus, 0);
			}
			finally 
			{
				// Record layout: 0 component, 1 anchor, 2 flags as Integer, 3 setFocus as Boolean,
				// 4 id. Because it is built in finally, the record is pushed even if the resize
				// throws.
				l = new System.Object[]{comp, anchor, new Integer(flags), new javaNet.lang.Boolean(setFocus), new Integer(s_autoIncDialogId)};
				// When the shown error is on top, the new popup slides under it: the top entry is
				// popped, the record is pushed, and m_error is pushed back as a bare component
				// rather than a record. getValueFromStackData recognises that bare entry by
				// identity.
				if (m_error != null && peekComponent() == m_error) 
				{
					m_stackLayouts.pop();
					m_stackLayouts.push(l);
					m_stackLayouts.push(m_error);
				}
				else 
				{
					m_stackLayouts.push(l);
				}
			}
			SkinManager.inst().endUpdate();

			// Once the push has happened the stack is non-empty, so the window manager is told
			// that stacked layouts exist.
			if (hasStackedLayouts())
			{
				WMUtils.HasStackedLayouts(true);
			}

			return s_autoIncDialogId;
		}

		/// <summary>
		/// Computes the bounds of a stacked component and applies them, then dims the background
		/// and sets focus. Without an anchor the component is inset by depth from the top-left and
		/// by depth + 5 from the right. With an anchor it hangs just below the anchor as a
		/// drop-down, or with ANCHOR_BOTTOM sits just above it. An index above 0 forces the depth
		/// step, as resizeComponents does.
		/// </summary>
		public virtual void  resizeStackedComponent(Component comp, Component anchor, int flags, bool setFocus, int index)
		{
			int sbAbsoluteHeight = 0;
			lock (m_stackedComponentLock) 
			{
				// Example: index 0 with two entries already stacked gives depth 5 + 2 * 5 = 15, so
				// x = m_x + 15, y = m_y + 15 and width = m_width - 20.
				int depth = 5 + ((index > 0 ? index : m_stackLayouts.size()) * 5);
				int x = m_x + depth;
				int y = m_y + depth;
				int width = m_width - depth - 5;
				// This single field is overwritten by every resize and is read by
				// paintStackedLayouts for every entry that has DROPDOWN_FRAME set.
				m_nDropDown = NO_DROPDOWN;
				if (anchor != null) 
				{
					x = anchor.m_x + SkinManager.FRAME_BORDER_WIDTH + 1;
					width = anchor.m_width;
					if ((flags & ANCHOR_NARROWED) > 0) 
					{
					    // With FRAME_BORDER_WIDTH 2, the width shrinks by 2 + (2 + 2) * 2 = 10 and
					    // x moves right by 2.
					    width -= 2 + (SkinManager.FRAME_BORDER_WIDTH + 2) * 2;
						x += 2;
					}
					y = anchor.m_y + anchor.m_height + SkinManager.FRAME_BORDER_WIDTH;
					m_nDropDown = ENABLE_DROPDOWN;
					if ((flags & ANCHOR_BOTTOM) > 0) 
					{
						m_nDropDown = ENABLE_DROPDOWN_AND_BOTTOM_MARGIN;
					}
				}

				if (comp is Layout) 
				{
				    ((Layout) comp).setScrollbarType(Layout.SCROLLBAR_VERTICAL);
				}

				
				// The command bar height is kept free at the bottom of the display when
				// bottom-aligning and when dimming.
				if (SkinManager.inst().getCommandBar () != null) 
				{
					sbAbsoluteHeight = SkinManager.inst().getCommandBar().m_height;
				}

				int height = m_height;
				// Dialog boxes keep the full area height. Other popups in panel mode are limited
				// to the panel height, which leaves out a bottom navigation bar.
				if (m_bPanelMode && !(comp is DialogBox)) 
				{
					height = getPanelHeight();
				}
				// Available height runs from y to the bottom of the area. For example, m_height
				// 300 and y 15 below m_y give 285.
				int layoutHeight = height - (y - m_y);
				if ((flags & ANCHOR_BOTTOM) != 0 && anchor != null) 
				{
					// An anchored ANCHOR_BOTTOM popup may use the space from zero down to the
					// anchor's top edge, because it is later placed to end there.
					layoutHeight = anchor.m_y;					
				}

				// With a right-hand carousel in panel mode, unanchored popups are narrowed by the
				// navigation bar width so they stop at its strip.
				if (isPanelMode() && getNavBar().getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_RIGHT && anchor == null)
				{
					width -= m_navbarwidth;
				}

				// The first resize at the full available height lets the component work out its
				// preferred height for this width. The height is then lowered to that value, but
				// it is never raised.
				comp.resize(x, y, width, layoutHeight);
				if (comp.getPreferredHeight() < layoutHeight) 
				{
					layoutHeight = comp.getPreferredHeight();
				}

				// Unanchored bottom popups, which include errors from showError, are pinned to the
				// bottom of the display above the command bar. In bottom-carousel panel mode they
				// also sit above the navigation bar.
				if ((flags & ANCHOR_BOTTOM) != 0 && anchor == null) 
				{
					if (isPanelMode())
					{
						if (RallaLin.s_navBar.getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
						{
							// Example: Display_Height 320, layoutHeight 100 and a command bar of
							// 40 give y = 175. A layout of 300 would give y = -25, so its height
							// becomes 275 and y becomes 5.
							y = ResolutionData.Display_Height - layoutHeight - sbAbsoluteHeight - 5;
							if (y < 0)
							{
								layoutHeight += y;
								y = 5;
							}
						}
						else
						{
							// The navigation bar height is also subtracted here: 320 - 100 - 40 -
							// 60 - 5 = 115 for a 60-pixel bar.
							y = ResolutionData.Display_Height - layoutHeight- sbAbsoluteHeight - m_navbarheight - 5;
							if (y < 0)
							{
								layoutHeight += y;
								y = 5;
							}
						}
					}
					else
					{
						// Example: 320 - 100 - 40 - 3 = 177.
						y = ResolutionData.Display_Height - layoutHeight- sbAbsoluteHeight - 3;
					}
				}

				if ((flags & ANCHOR_BOTTOM) != 0 && anchor != null) 
				{
					// The bottom edge of the popup meets the anchor's top edge.
					y = anchor.m_y - layoutHeight;
				}
				
				// The second resize applies the final y and any reduced height.
				comp.resize(x, y, width, layoutHeight);
			}

			// The lock is released before focus and redraw, which run inside a
			// startUpdate/endUpdate pair that is closed in finally.
			SkinManager.inst().startUpdate();

			if (comp is Layout)
			{
				// Dimming happens only for top-widget layouts when the phone constant enables it.
				// The dimmed area covers the screen above the command bar and leaves out the
				// navigation bar strip in panel mode; at the right edge,
				// CAROUSEL_PIXELS_BELONGING_TO_CONTENT pixels are given back to the dimmed area.
				// Popping the last entry resets the area to zero.
				if ((((Layout)comp).getStyle() & Layout.STYLE_TOP_WIDGET) == Layout.STYLE_TOP_WIDGET && PhoneConstants.DimBackgroundForStackedComponents)
				{
					if (RallaLin.s_navBar.getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
					{
						if (isPanelMode())
						{
							SkinManager.inst().setDimmingArea(0, 0, ResolutionData.Display_Width - m_navbarwidth + ResolutionData.CAROUSEL_PIXELS_BELONGING_TO_CONTENT, ResolutionData.Display_Height - sbAbsoluteHeight);
						}
						else
						{
							SkinManager.inst().setDimmingArea(0, 0, ResolutionData.Display_Width, ResolutionData.Display_Height - sbAbsoluteHeight);
						}
					}
					else
					{
						if (isPanelMode())
						{
							SkinManager.inst().setDimmingArea(0, 0, ResolutionData.Display_Width, ResolutionData.Display_Height - sbAbsoluteHeight - m_navbarheight);
						}
						else
						{
							SkinManager.inst().setDimmingArea(0, 0, ResolutionData.Display_Width, ResolutionData.Display_Height - sbAbsoluteHeight);
						}
					}
				}
			}

			try 
			{
				// A shown error takes focus ahead of any new popup, so stacking under an error
				// leaves focus with the error.
				if (m_error != null) 
				{
					m_error.setFocus(null);
				}
				else if (setFocus) 
				{
					comp.setFocus(null);
				}
				SkinManager.inst().redrawScreen();
			}
			finally 
			{
				SkinManager.inst().endUpdate();
			}
		}

		/// <summary>
		/// Returns the top component, or m_error for a bare error entry, or null when the stack is
		/// empty.
		/// </summary>
		public virtual Component peekComponent()
		{
			lock (m_stackedComponentLock) 
			{
				if (m_stackLayouts.size() > 0) 
				{
					return getComponentFromStackData(m_stackLayouts.peek());
				}
			}
			return null;
		}

		public virtual bool isComponentOnStack(Component comp)
		{
			lock (m_stackedComponentLock) 
			{
				for (int i = 0; i < m_stackLayouts.size(); i++) 
				{
					try 
					{
						// A lookup that throws is skipped, so a malformed entry counts as no
						// match.
						if (comp == getComponentFromStackData(m_stackLayouts.elementAt(i)))
						{
							return true;
						}
					}
					catch (System.Exception) 
					{
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Re-lays out every stacked entry. Entry i uses depth 5 + (i + 1) * 5, so index 0 gets 10
		/// and index 1 gets 15. C# locks are re-entrant on the same thread, so the nested lock in
		/// resizeStackedComponent does not block.
		/// </summary>
		public virtual void  resizeComponents()
		{
            lock (m_stackedComponentLock)
            {
                for (int i = 0; i < m_stackLayouts.size(); i++)
                {
                    System.Object data = m_stackLayouts.elementAt(i);
                    if (data == m_error)
                    {
                        // The bare error entry is re-laid out with no anchor and no flags at depth
                        // step 1, so here it is not pinned to the bottom.
                        resizeStackedComponent(m_error, null, 0, true, 1);
                    }
                    else
                    {
                        System.Object[] d = (System.Object[])(System.Object[])m_stackLayouts.elementAt(i);
                        // Records shorter than four elements are skipped.
                        if (d.Length >= 4)
                        {
                            //
                            // d[0] - Component, d[1] - Anchor, d[2] - Flags, d[3] - setFocus
                            //
                            resizeStackedComponent((Component)d[0], (Component)d[1],
                                ((Integer)d[2]).intValue(),
                                ((javaNet.lang.Boolean)d[3]).booleanValue(), i + 1);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Queues an error with the newest at index 0. Only an error arriving at an empty queue
		/// becomes m_error and is stacked pinned to the bottom; later ones wait. Example: errors A
		/// then B give the queue [B, A] with A shown, and removeError(A) then shows B. Stacking
		/// happens outside the lock.
		/// </summary>
		public virtual void  showError(Component error)
		{
			bool doit = false;
			lock (m_errorComponentLock) 
			{
				m_errorQueue.insertElementAt(error, 0);
				if (m_errorQueue.size() == 1) 
				{
					doit = true;
					// m_error is set before stackComponent runs, so resizeStackedComponent gives
					// the error the focus.
					m_error = error;
				}
			}
			if (doit) 
			{
				stackComponent(error, null, ANCHOR_BOTTOM, true);
			}
		}

		/// <summary>
		/// For the shown error, the oldest queue element, which is that error, is dropped. m_error
		/// is cleared before popComponent(null, null) so the pop takes the no-error path and
		/// removes the top entry, unless that entry is a DialogBox that only allows explicit pops.
		/// The next oldest error is then stacked. A comp that is still waiting is only taken out of
		/// the queue.
		/// </summary>
		public virtual void  removeError(Component comp)
		{
			bool doit = false;
			lock (m_errorComponentLock) 
			{
				if (m_error == comp) 
				{
					m_errorQueue.removeElementAt(m_errorQueue.size() - 1);
					m_error = null;
					popComponent(null, null);
					if (m_errorQueue.size() >= 1) 
					{
						doit = true;
						m_error = (Component) m_errorQueue.elementAt(m_errorQueue.size() - 1);
					}
					SkinManager.inst().redrawControl(this);
				}
				else 
				{
					m_errorQueue.removeElement(comp);
				}
			}
			if (doit) 
			{
				stackComponent(m_error, null, ANCHOR_BOTTOM, true);
			}
		}


		/// <summary>
		/// Reads the id at record index 4 of the top entry. Returns -1 when the top is the bare
		/// error entry.
		/// </summary>
		public virtual int getTopPopupId()
		{
			lock (m_stackedComponentLock) 
			{
				System.Object instance = m_stackLayouts.peek();
				if (instance is System.Object[]) 
				{
					System.Object[] objarr = (System.Object[])instance;
					return ((Integer)objarr[4]).intValue();
				}
			}
			return -1;
		}

		/// <summary>
		/// Scans from the bottom and returns the first record with a matching id. The bare error
		/// entry has no id and never matches.
		/// </summary>
		public virtual Component getPopupById(int id)
		{
			lock (m_stackedComponentLock) 
			{
				for (int i = 0; i < m_stackLayouts.size(); i++) 
				{
					System.Object instance = m_stackLayouts.elementAt(i);
					if (instance is System.Object[]) 
					{
						System.Object[] objarr = (System.Object[])instance;
						if (((Integer)objarr[4]).intValue() == id) 
						{
							return (Component)objarr[0];
						}
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Removes the first record, counted from the bottom, whose id is did. The bare error entry
		/// cannot be removed this way. Refocusing runs even when nothing matched: the new top
		/// regains focus, through focusReturned for a Layout, or an empty stack clears dimming and
		/// focuses the content.
		/// </summary>
		public virtual void  popComponent(int did)
		{
			lock (m_stackedComponentLock) 
			{
				//
				// Important: We must remove the component and try
				// to find the element as old element may have the
				// same ID as the new popup thus preventing stacking!
				//
				for (int i = 0, size = m_stackLayouts.size(); i < size; i++) 
				{
					System.Object instance = m_stackLayouts.elementAt(i);
					if (instance is System.Object[]) 
					{
						System.Object[] rec = (System.Object[])instance;
						if (((Integer)rec[4]).intValue() == did) 
						{
							// Breaking right after the removal keeps the loop from reading past
							// the shrunk stack and removes only one record when ids repeat.
							m_stackLayouts.removeElementAt(i);
							break;
						}
					}
				}

				Component stack = null;
				if (!m_stackLayouts.empty()) 
				{
					stack = getComponentFromStackData(m_stackLayouts.peek());
				}
				if (stack != null) 
				{
					DebugHelper.log(DebugHelper.DEBUG_FOCUS, "Switching focus: Stacked -> Stacked ");
					if (stack is Layout) 
					{
						((Layout)stack).focusReturned(null);
					}
					else 
					{
					    stack.setFocus(null);
					}
					SkinManager.inst().updateCommandsFromFocus();
				}
				else 
				{
					// A zero rectangle clears the dimming set by resizeStackedComponent.
					SkinManager.inst().setDimmingArea(0, 0, 0, 0);
					DebugHelper.log(DebugHelper.DEBUG_FOCUS, "Switching focus: Stacked -> Content");
					Component comp = getContent();
					if (comp != null)
					{
						comp.setFocus(this);
					}
				}
			}

			SkinManager.inst().redrawControl(this);

			// The window manager is told only once nothing is stacked and no error is set.
			if (!hasStackedLayouts())
			{
				WMUtils.HasStackedLayouts(false);
			}
		}

		/// <summary>
		/// Removes popup, or the top entry when popup is null, then moves focus to the new top, or
		/// back to navigation or content when the stack is empty. It does nothing for an empty
		/// stack or a null top entry.
		/// </summary>
		public virtual void  popComponent(Component popup, Component newFocus)
		{
			Component stackOfComponent = null;
			lock (m_stackedComponentLock) 
			{
				if (m_stackLayouts.size() <= 0 || m_stackLayouts.peek() == null) 
				{
					return;
				}
				if (popup == null) 
				{
					// Without an error, the top entry is popped unless it is a DialogBox that only
					// allows explicit pops. In that case the method returns with no refocus and no
					// redraw.
					if (m_error == null) 
					{
						Component value_Renamed = getComponentFromStackData(m_stackLayouts.peek());
                        if (value_Renamed is DialogBox && ((DialogBox)value_Renamed).onlyExplicitPopAllowed())
						{
							return ;
						}
						m_stackLayouts.pop();
					}
					else 
					{
						// With an error shown, the top entry is taken to be the error. The entry
						// beneath it is popped unless it is an explicit-pop-only DialogBox, and
						// m_error is pushed back as a bare component, so the error stays on top
						// while the popup under it closes.
						m_stackLayouts.pop();
						if (!m_stackLayouts.isEmpty()) 
						{
							Component value_Renamed = getComponentFromStackData(m_stackLayouts.peek());
							if (value_Renamed is DialogBox) 
							{
							    if (!((DialogBox)value_Renamed).onlyExplicitPopAllowed()) 
							    {
							        m_stackLayouts.pop();
							    }
							}
							else 
							{
								m_stackLayouts.pop();
							}
						}
						m_stackLayouts.push(m_error);
					}
				}
				else if (m_error != popup)
				{
					// A specific popup is removed wherever it sits, using the first match from the
					// bottom. A popup equal to m_error is left alone here; removeError handles
					// that case.
					for (int i = 0, size = m_stackLayouts.size(); i < size; i++) 
					{
                        if (popup == getComponentFromStackData(m_stackLayouts.elementAt(i)))
						{
							m_stackLayouts.removeElementAt(i);
							break;
						}
					}
				}
				if (!m_stackLayouts.empty()) 
				{
					stackOfComponent = getComponentFromStackData(m_stackLayouts.peek());
				}
			}
			// Focus moves only when no error is set; otherwise the error keeps focus.
			if (m_error == null) 
			{
				if (stackOfComponent != null) 
				{
					DebugHelper.log(DebugHelper.DEBUG_FOCUS, "Switching focus: Stacked -> Stacked ");
					if (stackOfComponent is Layout) 
					{
						((Layout) stackOfComponent).focusReturned(null);
					}
					else 
					{
					    stackOfComponent.setFocus(null);
					}
					SkinManager.inst().updateCommandsFromFocus();
				}
				else 
				{
					SkinManager.inst().setDimmingArea(0, 0, 0, 0);
					// A non-null newFocus only suppresses the default focus move; this method does
					// not focus it.
					if (newFocus == null) 
					{
						DebugHelper.log(DebugHelper.DEBUG_FOCUS, "Switching focus: Stacked -> Content");
						
						// In panel mode, control returns to the navigation bar through
						// backToNavigation; otherwise the content takes focus.
						if (isPanelMode())
						{
							backToNavigation();
						}
						else
						{
							Component mycom = getContent();
							if (mycom != null)
							{
								mycom.setFocus(this);
							}
						}
					}
				}
			}

			SkinManager.inst().redrawControl(this);

			if (!hasStackedLayouts())
			{
				WMUtils.HasStackedLayouts(false);
			}
		}

		public virtual bool hasStackedLayouts()
		{
			// A set error counts as stacked even when the stack itself is empty.
			return m_stackLayouts.size() != 0 || m_error != null;
		}


		/// <summary>
		/// Paints entries from bottom to top so that later popups overlap earlier ones. Each pass
		/// first resets translation to this area's origin and then to the component's origin, so
		/// the frame and the component draw in the component's coordinates.
		/// </summary>
		public virtual void  paintStackedLayouts(Graphics g, bool paintDimmed)
		{
			lock (m_stackedComponentLock) 
			{
				for (int i = 0; i < m_stackLayouts.size(); i++) 
				{
					g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
					Component comp = null;
					int flags = 0;
					try 
					{
						comp = getComponentFromStackData(m_stackLayouts.elementAt(i));
						// For the bare error entry, comp is already set when the flags lookup
						// returns the error component itself. The Integer cast fails and the
						// exception is swallowed, so the error paints with flags 0 and a plain
						// stretched background.
						flags = getFlagsFromStackData(m_stackLayouts.elementAt(i)).intValue();
					}
					catch (System.Exception) 
					{
					}
					
					if (comp != null) 
					{
						g.translate(comp.m_x - g.getTranslateX(), comp.m_y - g.getTranslateY());
						int style = SkinManager.PLAIN_STRETCHED_BACKGROUND;
					
						if ((flags & DROPDOWN_FRAME) != 0) 
						{
							// A shared m_nDropDown greater than ENABLE_DROPDOWN selects DROP_DOWN;
							// any other value selects DROP_UP.
							style = m_nDropDown > ENABLE_DROPDOWN ? SkinManager.DROP_DOWN : SkinManager.DROP_UP;
						}
						// The frame extends one border width beyond the component on every side.
						// With border 2 and width 100, the box starts at -2 and is 104 wide.
						SkinManager.drawBoxEx(g, -SkinManager.FRAME_BORDER_WIDTH, -SkinManager.FRAME_BORDER_WIDTH, comp.m_width + 2 * SkinManager.FRAME_BORDER_WIDTH, comp.m_height + 2 * SkinManager.FRAME_BORDER_WIDTH, style);
					
						comp.paint(g);
						if (paintDimmed) 
						{
							SkinManager.dimArea(g, comp.m_x, comp.m_y, comp.m_width, comp.m_height);
						}
					}
				}
			}
		}

		/// <summary>
		/// Animation callback: returning true keeps the animation registered, and false is returned
		/// once the intro finishes. The job-details branch fills a strip of line count times font
		/// height plus 6, so four 12-pixel lines give 54, and it asks for a repaint whenever the
		/// line count changes.
		/// </summary>
		public override bool paintAnim(int id, Graphics g)
		{
			if (ID_JOB_DETAILS == id) 
			{
				Vector strs = AbstractManager.getJobDebugInfo();
				g.setColor(0xFFFFFF);
				int height = Fonts.getHeight(Fonts.FONT_SMALL) * strs.size() + 6;
				g.fillRect(0, 0, com.yahoo.go.skinui.ResolutionData.Display_Width, height);
				g.setColor(0x000000);
				for (int i = 0; i < strs.size(); i++) 
				{
					g.drawString((string) strs.elementAt(i), 0, (Fonts.getHeight(Fonts.FONT_SMALL) * i) + 3, Graphics.TOP | Graphics.LEFT);
				}
				if (strs.size() != s_previous_size) 
				{
					s_previous_size = strs.size();
					SkinManager.inst().repaint();
				}
			}
			else if (this.m_animation_running) 
			{
				// Clears the area with a 3-pixel inset on each side, restores the translation
				// captured in showIntro, and steps the navigation bar's intro frame counter.
				g.setColor(SkinManager.inst().getSkinValue(SkinManager.COLOR_GRAPHICS_BACKGROUND));
				g.fillRect(3, 0, m_width-6, m_height);

				g.translate(x_offset, y_offset);
				NavigationBar navBar = (NavigationBar)m_children.elementAt(1);
				g.translate(navBar.m_x - g.getTranslateX(), navBar.m_y - g.getTranslateY());
				bool bContinue = navBar.drawIntroFrame(g, m_intro_anim_x);
				m_intro_anim_x++;
				// Order matters when the intro ends: the animation is unregistered and the running
				// flag cleared so paint draws the children again. Then the top popup or the
				// navigation bar takes focus, the worker starts unless an update is mandatory, the
				// update check is scheduled, GPS may start, and only then is s_fullyStarted set.
				if (!bContinue)
				{
					SkinManager.inst().unregisterAnimation(ID_INTRO_ANIMATION, this);
					m_animation_running = false;
					if (peekComponent() == null)
					{
						getNavBar().setFocus(RallaLin.s_navContent);
					}
					else
					{
						peekComponent().setFocus(RallaLin.s_navContent);
					}
					SkinManager.inst().updateCommandsFromFocus();
					if (ResolutionData.Display_Landscape && getNavBar().getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_LEFT)
					{
						SkinManager.inst().redrawScreen();						
					}
					if (!RallaLin.s_rallalin.appCfgMgr.isUpdateMandantory())
					{
						RallaLin.initWorkerAndUDP();
					}
					scheduleUpdateCheck();

					if (PhoneConstants.SupportsGPS && LocalManager.useGPS() && PhoneConstants.INCLUDE_Local)
					{
						LocalPanel2.startCheckGPSFlow();
					}
					RallaLin.s_fullyStarted = true;
					SkinManager.inst().redrawScreen();
					DebugHelper.log(DebugHelper.DEBUG_STARTUP, "-- Intro animation done");
					return false;
				}
			}
			else 
			{
				// Clear out the screen
				g.setColor(SkinManager.inst().getSkinColor(SkinManager.COLOR_GRAPHICS_BACKGROUND, SkinManager.COLOR_GRAPHICS_BACKGROUND));
				g.fillRect (0, -1, ResolutionData.Display_Width, m_height+1);
				
				// Centres the text horizontally: a 240-pixel display and 100-pixel text give x =
				// 70.
				string str=Str.t[386];
				Fonts.drawString (str, Fonts.FONT_MEDIUM, RallaLin.FONT_BLUE,
					(ResolutionData.Display_Width - Fonts.getWidth(str, Fonts.FONT_MEDIUM) )>>1,
					m_anim_text_y, g);
				g.translate(this.m_anim_x, this.m_anim_y);
				g.translate(-this.m_anim_x, -this.m_anim_y);
			}

			return true;
		}

		
		/// <summary>
		/// When the intro is still pending in panel mode, a right-hand carousel skips the animation
		/// and runs the start-up steps directly; otherwise the intro starts. While it runs the
		/// children are not painted, because paintAnim draws instead. Outside panel mode the
		/// navigation slot is skipped, and a child that throws is logged while the loop continues.
		/// </summary>
		public override void  paint(Graphics g)
		{
			try 
			{
				if (doIntroAnimation && m_bPanelMode)
				{
					if (getNavBar().getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
					{
						doIntroAnimation = false;
						RallaLin.initWorkerAndUDP();
						scheduleUpdateCheck();
						RallaLin.s_fullyStarted = true;
					}
					else
					{
						showIntro(g);
					}
					
				}

				if (m_animation_running) 
				{
					return;
				}
				if (m_children != null)
				{
					for (int i=0; i < m_children.size(); i++) 
					{
						if (!m_bPanelMode && i == NAVCONTENT_NAVIGATION)
						{
							continue;
						}
						Component cmp = (Component) m_children.elementAt(i);
						try 
						{
							if (cmp != null) 
							{
								g.translate(cmp.m_x - g.getTranslateX() ,
									cmp.m_y - g.getTranslateY() );
								cmp.paint(g);
							}
						}
						catch (System.Exception e) 
						{
							DebugHelper.log (DebugHelper.DEBUG_BASIC,
								"Error on paint: " + e + " " + cmp.GetType().FullName +
								" text " + cmp.getText());
						}
					}
				}
			} 
			catch (System.Exception e) 
			{
				DebugHelper.log (DebugHelper.DEBUG_BASIC, "NavContatentArea.paint exception: " + e.ToString());
			}
		}

		/// <summary>
		/// Clearing doIntroAnimation makes this run once. The translation captured here is
		/// reapplied by paintAnim, and the animation is registered with period SPEED_INTRO + 1 =
		/// 41.
		/// </summary>
		private void showIntro(Graphics g)
		{
			m_animation_running = true;
			doIntroAnimation = false;

			y_offset = g.getTranslateY();
			x_offset = g.getTranslateX();

			NavigationBar navBar = (NavigationBar)m_children.elementAt(1);
			navBar.initIntro(RallaLin.INTRO_ANIMATION_STEP);
			m_intro_anim_x = 0;

			SkinManager.inst().registerAnimation(ID_INTRO_ANIMATION, this, SPEED_INTRO + 1);

		}

		/// <summary>
		/// The active panel is static, so it is shared by all instances; getActivePanel returns it.
		/// </summary>
		private static PanelController s_oldPanel = null;

		/// <summary>
		/// Switches the active panel: the previous one is hidden, with its loading animation
		/// stopped only after full start-up, and the new one is shown. With refreshContent, panel
		/// mode is first matched to the panel's widget mode and the panel's widget for that mode
		/// fills the content slot. Without refreshContent, or with a null comp, the slot is set to
		/// null. Passing the current panel changes nothing.
		/// </summary>
		public virtual void  setContent(PanelController comp, bool refreshContent)
		{
			Component widget = null;

			if (s_oldPanel == comp) 
			{
				return;
			}

			if (s_oldPanel != null) 
			{
				if (RallaLin.s_fullyStarted)
				{
					PanelController.stopLoadingScreenAnim(s_oldPanel.currentLoadingScreen, s_oldPanel);
				}
				s_oldPanel.hide();
				s_oldPanel = null;
			}
			if (comp != null)
			{
				comp.show();
				s_oldPanel = comp;
				if (refreshContent) 
				{
					bool widgetMode = comp.isWidgetPanelMode();
					if (m_bPanelMode != widgetMode) 
					{
						switchToPanelMode(widgetMode, true);
					}
					widget = s_oldPanel.getWidgetPanel(m_bPanelMode);
				}
			}
			else 
			{
				DebugHelper.log(DebugHelper.DEBUG_BASIC, "content is null");
			}
			if (widget != null)
			{
				widget.setParent(this);
			}
			m_children.setElementAt(widget, NAVCONTENT_WIDGET);
			resizeContent(widget);
		}

		/// <summary>
		/// Sizes content to the area minus the navigation bar. A right-hand carousel takes the
		/// width minus the bar width in panel mode and the height minus the bottom margin;
		/// otherwise content gets the full width and the height minus the bar height. It resizes
		/// only when the size differs and otherwise just repositions. A null content is ignored.
		/// </summary>
		public virtual void  resizeContent(Component content)
		{
			if (content != null)
			{
				if (getNavBar().getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
				{
					if (content.m_width != m_width - (m_bPanelMode ? m_navbarwidth : 0) ||
						content.m_height != m_height - ResolutionData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN)
					{
						content.resize(m_x, m_y,
							m_width - (m_bPanelMode ? m_navbarwidth : 0),
							m_height - ResolutionData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN);
					}
					else
					{
						content.setPosition(m_x,m_y);
					}	
				}
				else
				{
					if (content.m_width != m_width || content.m_height != m_height-m_navbarheight)
					{
						content.resize(m_x, m_y, m_width, m_height-m_navbarheight);
					}
					else
					{
						content.setPosition(m_x,m_y);
					}
				}
			}
		}

		public virtual int getContentHeight()
		{
		    return m_height;
		}

		public virtual int getPanelHeight()
		{
			// With the carousel on the right the bar is a side strip, so the full height is
			// available.
			if (getNavBar().getCarouselPlacement() == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
			{
				return m_height;
			}
			return m_height - m_navbarheight;
		}

		public virtual int getPanelWidth()
		{
			// Decides from landscape and the configured landscape alignment rather than from the
			// bar's current placement.
			if (ResolutionData.Display_Landscape && PhoneConstants.Carousel_Alignment_Landscape == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
			{
				return m_width - m_navbarwidth;
			}
			return m_width;
		}

		public virtual void  redrawModifiedContent()
		{
			Component content = getContent();
			if (content != null) 
			{
				content.invalidate();
			}
			SkinManager.inst().redrawControl(this);
		}

		/// <summary>
		/// Sets panel mode and its side effects: the status bar clock starts or stops, and the
		/// navigation bar leaves panel mode when switching out. The status bar constraints and
		/// dimensions are then recomputed and the window manager is told about the carousel state.
		/// </summary>
		public virtual void  switchToPanelMode(bool bPanelMode, bool resizeContent)
		{
			m_bPanelMode = bPanelMode;
			if (m_bPanelMode)
			{
				RallaLin.startStatusBarClock();
				LocalPanel2.getInstance().mapRelatedFlowCompleted();
				PanelController panelController = getActivePanel();
                // The notification task is registered, with argument 0, only when the active panel
                // is in widget mode.
                if (panelController != null && panelController.isWidgetPanelMode())
                {
					RallaLin.s_navBar.registerPanelNotificationTask(0);
                }
			}
			else
			{
				RallaLin.stopStatusBarClock();
				getNavBar().leavePanelMode();
			}
			statusBarModusChange(resizeContent);

			if (ResolutionData.Display_Landscape && PhoneConstants.HideCMDBarOnWP)
			{
				SkinManager.inst().adjustDimensions(false, false, true, true);
			}

			WMUtils.CarouselActivated(m_bPanelMode);
		}

		public virtual void  statusBarModusChange(bool resizeContent)
		{
			// In landscape with a right-hand carousel, panel mode constrains the status bar to the
			// display width minus the bar width, so 320 - 60 = 260; outside panel mode it gets the
			// width minus 1.
			if (ResolutionData.Display_Landscape && PhoneConstants.Carousel_Alignment_Landscape == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
			{
				if (m_bPanelMode)
				{
					SkinManager.inst().setStatusBarConstraints(StatusBar.STATUSBAR_CONTRAIN_BETWEEN_RIGHT_SIDE, ResolutionData.Display_Width - m_navbarwidth);
				}
				else
				{
					SkinManager.inst().setStatusBarConstraints(StatusBar.STATUSBAR_CONTRAIN_BETWEEN_RIGHT_SIDE, ResolutionData.Display_Width - 1);
				}
			}
			else
			{
				SkinManager.inst().setStatusBarConstraints(StatusBar.STATUSBAR_NO_CONSTRAINS, ResolutionData.Display_Width);
			}
			SkinManager.inst().adjustDimensions(true, false, resizeContent, false);
		}

		public virtual Command[] getDecorerCommands(Command[] cmds, Component comp)
		{
			// During the tour the commands are returned unchanged.
			if (PhoneConstants.FTUEnabled && m_ftuTour != null)
			{
				return cmds;
			}
			return NavigationBar.getDecorerCommands(cmds, comp);
		}

		/// <summary>
		/// Turning the mode on creates a fresh tour, only when FTUEnabled, and rebuilds the content
		/// through updateContent, which shows the tour. Turning it off drops the tour without
		/// rebuilding.
		/// </summary>
		public virtual void  setFTUMode(bool ftuMode)
		{
			if (ftuMode)
			{
				if (PhoneConstants.FTUEnabled)
				{
		            m_ftuTour = new FTUTour();
				}
				updateContent();
			}
			else
			{
				m_ftuTour = null;
			}
		}

		public virtual void  showFTU()
		{
			doIntroAnimation = false;
			setFTUMode(true);

			return;
		}

		public virtual bool handleFTUCommand(Command command, Displayable displayable)
		{
			// Forwards to the tour when it implements ICommandListener and returns false
			// otherwise, including when there is no tour.
			if (m_ftuTour is ICommandListener)
			{
				DebugHelper.log(DebugHelper.DEBUG_BASIC, "handle FTU commandAction");
				((ICommandListener)m_ftuTour).commandAction(command, displayable);
				return true;
			}
			return false;
		}

		public virtual bool isFTUMode()
		{
		    return PhoneConstants.FTUEnabled && m_ftuTour != null;
		}

		public virtual void  enableIntroAnimation(bool onOff)
		{
			doIntroAnimation = onOff;
		}

		/// <summary>
		/// Sets panel mode straight from the tour without switchToPanelMode, so the clock and
		/// status bar are not touched. It sizes the tour content like updateContent does, focuses
		/// the navigation bar in panel mode or the content otherwise, and makes the tour the key
		/// listener. Returns true only while a tour is active.
		/// </summary>
		public virtual bool updateContentFTU()
		{
			if (PhoneConstants.FTUEnabled)
			{
				if (m_ftuTour != null)
				{
					SkinManager.inst().startUpdate();
					m_bPanelMode = ((FTUTour)m_ftuTour).isPanelMode();
					Layout content = ((FTUTour)m_ftuTour).getFTUContent();
					if (getNavBar().getCarouselPlacement() != NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
					{
						content.resize(m_x, m_y,
							m_width, m_bPanelMode ? m_height - m_navbarheight : m_height - SkinManager.s_carouselOverlap);
					}
					else
					{
						content.resize(m_x, m_y,
							m_bPanelMode ? m_width - m_navbarwidth : m_width,
							m_height - ResolutionData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN);
					}
					content.setParent(this);
					m_children.setElementAt(content, NAVCONTENT_WIDGET);
					if (!m_bPanelMode)
					{
						content.setFocus(this);
					}
					else
					{
						getNavBar().setFocus(this);
					}
					SkinManager.inst().updateCommandsFromComponent(content);
					SkinManager.inst().redrawScreen();
					SkinManager.inst().endUpdate();
					SkinManager.inst().setKeyListener((FTUTour)m_ftuTour);
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the content slot from the active panel for the current mode. It also loads or
		/// frees widget resources when panel unloading is on, sizes the widget, hands focus to the
		/// top popup or the new widget, and on any failure falls back to the carousel.
		/// </summary>
		public virtual void  updateContent()
		{
			if (PhoneConstants.FTUEnabled)
			{
				if (updateContentFTU())
				{
				    return;
				}
			}

			if (s_oldPanel == null)
			{
				return;
			}

			SkinManager.inst().startUpdate();
			try
			{
				// Unloading is read before any mode switch.
				bool unloading = s_oldPanel.doPanelUnloading();
				bool widgetMode = s_oldPanel.isWidgetPanelMode();
				if (widgetMode != m_bPanelMode) 
				{
					// Passing false skips the content resize inside switchToPanelMode, because the
					// widget is sized below.
					switchToPanelMode(widgetMode, false);
				}

				if (unloading && PhoneConstants.DoPanelUnloading)
				{
					if (s_oldPanel.isWidgetPanelMode()) 
					{
						//
						// if the panel has reloaded when the task of FreeResourcesAfterAWhile
						// is about to start we will not load the panel's widgets, this will be the
						// case if the user switches rapidly from panel to WP, or do it because switching
						// from FT to Panels, etc.
						//
						if (m_resourcesFreed)
						{
							// The flag is cleared before the intro check. If the intro is pending
							// or running, the reload is skipped and is not retried until resources
							// are freed again.
							m_resourcesFreed = false;
							if (!m_animation_running && !doIntroAnimation)
							{
								// endUpdate closes the batch so the splash screen can paint during
								// the reload. startUpdate reopens it, which keeps the finally
								// block's endUpdate balanced.
								SkinManager.inst().endUpdate();
								SkinManager.inst().removeAllCommands();
								FTIControl splashScreen = new FTIControl(Str.t[331], null, FTIControl.STYLE_PROGRESS_BAR, -1, FTIControl.FTI_ALIGN_CENTER);
								splashScreen.setCommandListener(this);
								splashScreen.setCommands(new Command[]{});
								RallaLin.s_rallalin.pushComponent(splashScreen, Component.DLG_UNMOVABLE);
								SkinManager.inst().repaint();
								((NavigationBar)m_children.elementAt(NAVCONTENT_NAVIGATION)).allocateResources();
								SkinManager.inst().startUpdate();
								for (int i = 0; i < RallaLin.s_rallalin.getPanelCount(); i++)
								{
									RallaLin.s_rallalin.getPanel(i).getWidgetPanel(true);
								}
								IconManager.requestQueuedIcons(false);
								RallaLin.s_rallalin.popComponent();
							}
						}
					} 
					else 
					{
						// Leaving panel mode with unloading on marks resources as freed, frees the
						// navigation bar's resources and drops each panel's widget passion panel.
						m_resourcesFreed = true;
						((NavigationBar)m_children.elementAt(NAVCONTENT_NAVIGATION)).freeResources();
						for (int i = 0; i < RallaLin.s_rallalin.getPanelCount(); i++)
						{
							RallaLin.s_rallalin.getPanel(i).removeWidgetPassionPanel();
						}
					}
				}

				//
				// All panels have a widget and widget passion panel, pick on depending on style.
				//
				Component w = null;
				w = s_oldPanel.getWidgetPanel(m_bPanelMode);

				IconManager.requestQueuedIcons(!m_bPanelMode);

				if (getNavBar().getCarouselPlacement() != NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
				{
					// Outside panel mode this branch subtracts the carousel overlap instead of the
					// bar height; resizeContent does not make that distinction.
					int height = m_bPanelMode ? m_height - m_navbarheight : m_height - SkinManager.s_carouselOverlap;
					if (w.m_width != m_width || w.m_height != height) 
					{
						w.resize(m_x, m_y, m_width, height);
					}
					else
					{
						w.setPosition(m_x,m_y);
					}
				}
				else
				{
					int width = m_bPanelMode ? m_width - m_navbarwidth : m_width;
					if (w.m_width != width || w.m_height != m_height - ResolutionData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN)
					{
						w.resize(m_x, m_y, width, m_height - ResolutionData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN);
					}
					else
					{
						w.setPosition(m_x,m_y);
					}
				}
				if (w is Layout) 
				{
					Layout l = (Layout) w;
					// Restores the layout's bookmarked position.
					if (l.getBookmark() != null) 
					{
						l.gotoBookmark(l.getBookmark());
					}
				}
				
				if (w != getContent()) 
				{
					Component command = SkinManager.inst().getCommandBar();
					if (command is SkinMenuBar) 
					{
						// An open menu is aborted with the soft-abort key before the content
						// changes.
						if (((SkinMenuBar) command).isMenuActive()) 
						{
							((SkinMenuBar) command).keyPressed(SkinMenuBar.KEY_SOFT_ABORT, 0);
						}						
					}

					w.setParent(this);
					m_children.setElementAt(w, NAVCONTENT_WIDGET);
					Component targetComponent = w;
					//
					// If there is a Stack focus the stacked component, otherwise
					// focus the (new) navContent panel.
					//
					if(m_stackLayouts != null && m_stackLayouts.size() > 0) 
					{
						System.Object stackRec = getComponentFromStackData(m_stackLayouts.peek());
						if (stackRec != null && stackRec is Component) 
						{
							targetComponent = (Component) stackRec;
						}
					}
					targetComponent.setFocus(this);
				}
				else
				{
					SkinManager.inst().updateCommandsFromFocus();
				}
				if (m_bPanelMode)
				{
					SkinManager.inst().setKeyListener(this);
				}
				// The top popup is focused again and commands are refreshed, even when the content
				// did not change.
				if (peekComponent() != null)
				{
					peekComponent().setFocus(this);
					SkinManager.inst().updateCommandsFromFocus();
				}

			}
			catch (System.Exception)
			{
				// Any exception returns to the carousel and shows the
				// ID_FUNCTION_NOT_AVAILABLE_ON_MOBILE dialog; finally redraws and closes the
				// batch.
				RallaLin.backToCarousel();
				DialogBox.Show(getNavBar(), Str.t[Str.ID_FUNCTION_NOT_AVAILABLE_ON_MOBILE], Dialog.STYLE_OK);
			}
			finally
			{
				SkinManager.inst().redrawScreen();
				SkinManager.inst().endUpdate();
			}
		}

		public virtual void  setNavigation(Component comp)
		{
			// No sizing happens here; resize and the content methods place the bar.
			comp.setParent(this);
			m_children.setElementAt(comp, NAVCONTENT_NAVIGATION);
		}

		override public void  resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			// Example: width 240, height 300 and diameter 40 give m_anim_x 100, m_anim_y 110, and
			// text y 150 plus the medium font height.
			m_anim_x = (m_width >>1) - (ResolutionData.Diameter_Loading_Animation >>1);
			m_anim_y = (m_height>>1) - ResolutionData.Diameter_Loading_Animation;
			m_anim_text_y = (m_height>>1) + Fonts.getHeight(Fonts.FONT_MEDIUM);
			
			
			Component content = (Component)m_children.elementAt(NAVCONTENT_WIDGET);
			Component navBar = (Component)m_children.elementAt(NAVCONTENT_NAVIGATION);
			
			if (navBar != null)
			{
				if (ResolutionData.Display_Landscape && PhoneConstants.Carousel_Alignment_Landscape == NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
				{
					// In landscape with a right-hand carousel, the bar is a full-height strip at
					// the right edge. Its width is parsed from the custom skin value
					// "!navibar.height".
					m_navbarheight = height;
					m_navbarwidth = Integer.parseInt(SkinManager.inst().getCustomSkinValue("!navibar.height"));
					navBar.resize(width - m_navbarwidth, 0, m_navbarwidth, m_navbarheight);
				}
				else
				{
					// Otherwise the bar spans the full width at the bottom with its preferred
					// height.
					m_navbarwidth = width;
					m_navbarheight = navBar.getPreferredHeight();
					navBar.resize(x, y+height-m_navbarheight, width, m_navbarheight);
				}
			}

			if (content != null) 
			{
				if (RallaLin.s_navBar.getCarouselPlacement() != NavigationBar.CAROUSEL_PLACEMENT_RIGHT)
				{
					content.resize(m_x, m_y, m_width, m_bPanelMode ? m_height - m_navbarheight : m_height - SkinManager.s_carouselOverlap);
				}
				else
				{
					content.resize(m_x, m_y, m_bPanelMode ? m_width - m_navbarwidth : m_width, m_height - ResolutionData.NAV_CONTENT_BOTTOM_CONTENT_MARGIN);
				}
			}
		}

		/// <summary>
		/// Moves both children by the same offset: moving from (0, 20) to (0, 30) shifts each child
		/// down by 10.
		/// </summary>
		public override void  setPosition(int x, int y)
		{
			int deltaX = x - m_x;
			int deltaY = y - m_y;
			base.setPosition(x, y);
			Component content = (Component)m_children.elementAt(NAVCONTENT_WIDGET);
			Component navBar = (Component)m_children.elementAt(NAVCONTENT_NAVIGATION);
			if(navBar != null)
			{
				navBar.setPosition(navBar.m_x + deltaX, navBar.m_y + deltaY);
			}
			if(content != null)
			{
				content.setPosition(content.m_x + deltaX, content.m_y + deltaY);
			}
		}

		public override void  focused(Component source)
		{
			// A null source passes focus to the navigation bar.
			if (source == null)
			{
				getNavBar().setFocus(this);
			}
		}

		public virtual NavigationBar getNavBar()
		{
			return (NavigationBar) m_children.elementAt(NAVCONTENT_NAVIGATION);
		}

		public virtual Component getContent()
		{
		    return (Component)m_children.elementAt(NAVCONTENT_WIDGET);
		}

		/// <summary>
		/// Returns focus to the navigation bar unless a popup is shown: it loads the bar's
		/// resources and enters panel mode when needed. It then shows the login reminder dialog
		/// when one is due and no application-level popup is open, or else a delayed mail
		/// notification.
		/// </summary>
		public virtual void  backToNavigation()
		{
			if (peekComponent() != null)
			{
				// No navigation if a popup is displayed
				return ;
			}

			DebugHelper.log (DebugHelper.DEBUG_FOCUS, "Switching focus: Content -> Navbar ");

			NavigationBar navBar = (NavigationBar) m_children.elementAt(NAVCONTENT_NAVIGATION);
			navBar.allocateResources();
			if (!m_bPanelMode) 
			{
				switchToPanelMode(true, true);
			}
			getNavBar().setFocus(this);
			SkinManager.inst().updateCommandsFromFocus();

			// Handle any messages that must be delivered when returning to panel mode
			string msg = YahooManager.showLoginReminder();
			if (msg != null && RallaLin.s_rallalin.peekComponent() == null && !YahooManager.isAccountVerified())
			{
				// The reminder is reset before the dialog is shown, and the dialog's action id
				// triggers login.
				YahooManager.resetLoginReminder(false);
				Component dlg = DialogBox.Show(YahooPanel.getInstance(), msg, Component.DLG_YESNO);
				dlg.setActionId(GoAppWrapper.WACTL_LOGIN);
			}
			else if(MailPanel.getInstance().m_delayNotificationDialog)
			{
				MailPanel.getInstance().showDelayedNotification();
			}
		}

		public override void  focusReturned(Component from)
		{
			// From the navigation bar: an active tour is activated; a panel whose widget does not
			// activate sends focus back to navigation; otherwise resources of inactive panels may
			// be freed.
			if (from == getNavBar()) 
			{
				DebugHelper.log(DebugHelper.DEBUG_FOCUS, "Switching focus: Navbar -> Content");
				if(PhoneConstants.FTUEnabled && m_ftuTour != null)
				{
					((FTUTour)m_ftuTour).activated();
				}
				else if(!s_oldPanel.widgetActivated()) 
				{
					backToNavigation();
				}
				else 
				{
					//
					// We free the resources for all panels in the background, but only if the panel was not
					// loaded On-Demand.
					//
					if (!PhoneConstants.FreeResourcesInHidePanel && !m_bPanelMode) 
					{
						for (int i = 0; i < RallaLin.s_rallalin.getPanelCount(); i++)
						{
							PanelController pc = RallaLin.s_rallalin.getPanel(i);
							if (pc != null && !pc.isActivePanel())
							{
								pc.freePanelResources();
							}
						}
					}
				}
			}
			else if (from == getContent()) 
			{
				backToNavigation();
			}
		}

		public virtual bool isPanelMode()
		{
			return m_bPanelMode;
		}

		public static PanelController getActivePanel()
		{
			return s_oldPanel;
		}

		/// <summary>
		/// Does hibernation saving
		/// </summary>
		/// <param name="time">Hibernation time in milliseconds</param>
		public virtual void  onHibernation(long time)
		{
			// Only one sleep dialog is shown, and it is kept so that onWakeup can pop it.
			if (m_didHibernation == null) 
			{
				m_didHibernation = DialogBox.Show(null, Str.t[Str.ID_GOING_TO_SLEEP], new Command(Str.t[Str.ID_RESTART_APPLICATION], Command.OK, 0));
			}
			RallaLin.stopStatusBarClock();
		}

		/// <summary>
		/// We reached some idle time-out after conversation
		/// </summary>
		/// <param name="time">Time in milliseconds</param>
		/// <returns>false if we don't want time-out to be extended</returns>
		public virtual bool onIdle(long time)
		{
			// Runs only in panel mode after full start-up. A pending update takes precedence over
			// a required configuration restart.
			if (m_bPanelMode && RallaLin.s_fullyStarted) 
			{
				if (RallaLin.s_rallalin.appCfgMgr.isUpdateAvailable()) 
				{
					RallaLin.s_rallalin.appCfgMgr.doUpdateDialog();
				}
				else if (RallaLin.s_rallalin.appCfgMgr.isCfgRestartRequired())
				{
					RallaLin.s_rallalin.appCfgMgr.doConfigRestartDialog();
				}
			}
			return false;
		}

		public virtual bool onUpdate(long time)
		{
			return false;
		}

		public virtual void  onWakeup(long time)
		{
			if (m_bPanelMode) 
			{
				RallaLin.startStatusBarClock();
			}

			// The sleep dialog is popped, and the field is cleared so the next hibernation shows a
			// new one.
			if (m_didHibernation != null)
			{
				popComponent(m_didHibernation, null);
			}
			m_didHibernation = null;
		}

		public override int[] getAnimationCoordinates(int id)
		{
			// Both animation ids get this area's bounds; any other id gets a -1 rectangle.
			if (id == ID_INTRO_ANIMATION) 
			{
				return new int[]{m_x, m_y, m_width, m_height};
			}
			else if (id == ID_JOB_DETAILS) 
			{
				return new int[]{m_x, m_y, m_width, m_height};
			}
			return new int[]{-1,-1,-1,-1};
		}

		public override bool handleCallKey()
		{
			return false;
		}

		/**
		 * Implements the IKeyListener interface
		 */
		public override void  handleDeleteKey()
		{			

		}

		public virtual bool onPointerPressEvent(int x, int y)
		{
			return false;
		}

		public virtual bool onKeyPressEvent(int keyCode, int gameAction)
		{
            // If the last key press was longer ago than NAV_TIMEOUT, the panel notification task
            // is registered again.
            if (getNavBar() != null && isPanelMode() 
                && SkinManager.s_lastKeyPressTime < javaNet.lang.System.currentTimeMillis() - SkinMenuBar.NAV_TIMEOUT)
			{
				getNavBar().registerPanelNotificationTask();
			}

			// Letter keys go to the active panel, and its result is returned.
			if (SkinManager.isLetter(keyCode))
			{
				return getActivePanel().onPanelKeyEvent();
			}
			else
			{
				// Up or down, with the bar unfocused, in panel mode and with no popup: an image
				// widget passes the key to the panel. Any other focus returns to navigation,
				// unless the focus is a line edit holding text. That path returns false.
				if (((gameAction == Canvas.DOWN) || (gameAction == Canvas.UP)))
				{
					if (((! RallaLin.s_navBar.m_focused) && isPanelMode() && peekComponent() == null ))
					{
						if (Component.s_currentFocus is ImageWidget)
						{
							return getActivePanel().onPanelKeyEvent(); 
						}
						else if (Component.s_currentFocus == null || !(Component.s_currentFocus is LineEditControl) || ((LineEditControl)Component.s_currentFocus).getText().Length == 0)
						{
							backToNavigation();
						}
					}
				}
			}

			return false;
		}

		// Touch handling
		public override void  onPointerPressed(int x, int y)
		{
			// Hit tests include the edges. The content test uses m_origY vertically, and the bar's
			// horizontal range runs from its x across this area's full width.
			if (PhoneConstants.HasPointerDevice)
			{
				Component content = getContent();
				if (content == null)
				{
					return;
				}
				if (y >= content.m_origY && y <= content.m_origY + content.m_height && x >= content.m_x && x <= content.m_x + content.m_width)
				{
					content.pointerPressed(x, y);
				}
				else if (m_bPanelMode)
				{
					Component navBar = (Component)m_children.elementAt(NAVCONTENT_NAVIGATION);
					if (y >= navBar.m_origY && y <= navBar.m_origY + navBar.m_height && x >= navBar.m_x && x <= navBar.m_x + m_width)
					{
						navBar.pointerPressed(x, y);
					}
				}
			}
		}

		public override void  onPointerDragged(int x, int y)
		{
			if (PhoneConstants.HasPointerDevice)
			{
				Component content = getContent();
				if (content == null)
				{
					return;
				}
				// Drag and release test against m_y, and the bar's vertical range spans this
				// area's height from its y.
				if (y >= content.m_y && y <= content.m_y + content.m_height && x >= content.m_x && x <= content.m_x + content.m_width)
				{
					content.pointerDragged(x, y);
				}
				else if (m_bPanelMode)
				{
					Component navBar = (Component)m_children.elementAt(NAVCONTENT_NAVIGATION);
					if (y >= navBar.m_y && y <= navBar.m_y + m_height && x >= navBar.m_x && x <= navBar.m_x + m_width)
					{
						navBar.pointerDragged(x, y);
					}
				}
			}
		}

		public override void  onPointerReleased(int x, int y)
		{
			if (PhoneConstants.HasPointerDevice)
			{
				Component content = getContent();
				if (content == null)
				{
					return;
				}
				if (y >= content.m_y && y <= content.m_y + content.m_height && x >= content.m_x && x <= content.m_x + content.m_width)
				{
					content.pointerReleased(x, y);
				}
				else if (m_bPanelMode)
				{
					Component navBar = (Component)m_children.elementAt(NAVCONTENT_NAVIGATION);
					if (y >= navBar.m_y && y <= navBar.m_y + m_height && x >= navBar.m_x && x <= navBar.m_x + m_width)
					{
						navBar.pointerReleased(x, y);
					}
				}
			}
		}

		public override void  invalidateMe()
		{
			// Only the content is invalidated.
			Component content = getContent();
			if (content != null) 
			{
				content.invalidateMe();
			}
		}

		/// <summary>
		/// Toggles the job-details overlay, which is registered with period 200, and flips the flag
		/// afterwards.
		/// </summary>
		public virtual void  toggleJobDetails()
		{
			DebugHelper.log(DebugHelper.DEBUG_BASIC, "Toggle job details - current is " + m_showJobDetails);
			if (m_showJobDetails) 
			{
				SkinManager.inst().unregisterAnimation(ID_JOB_DETAILS, this);
			}
			else 
			{
				SkinManager.inst().registerAnimation(ID_JOB_DETAILS, this, 200);
			}
			m_showJobDetails = !m_showJobDetails;
		}

		public virtual Component getComponentFromStackData(System.Object data)
		{
			return (Component) getValueFromStackData(data, 0);
		}

		public virtual Integer getFlagsFromStackData(System.Object data)
		{
			return (Integer) getValueFromStackData(data, 2);
		}

		/// <summary>
		/// Returns null for null data and m_error for the bare error entry whatever the index. For
		/// a record it returns the element at index, or null when the record is too short.
		/// </summary>
		private System.Object getValueFromStackData(System.Object data, int index)
		{
			System.Object retVal = null;
			if (data == null) 
			{
				retVal = null;
			}
			else if (data == m_error) 
			{
				retVal = m_error;
			}
			else if (data is System.Object[]) 
			{
				System.Object[] arr = (System.Object[])data;
				if (arr.Length > index) 
				{
					retVal = arr[index];
				}
			}
			return retVal;
		}

		private const int STACK_OFFSET = 5;
		/// <summary>
		/// These are bit flags and may be combined; ANCHOR_BOTTOM | ANCHOR_NARROWED is 0x03.
		/// </summary>
		public const int ANCHOR_NARROWED	 = 0x02;
		public const int ANCHOR_BOTTOM       = 0x01;

		/// <summary>
		/// Selects the drop-down or drop-up frame style in paintStackedLayouts.
		/// </summary>
		public const int DROPDOWN_FRAME       = 0x04;

		/// <summary>
		/// The job line count from the previous paint, used to detect a change in size.
		/// </summary>
		private static int s_previous_size = 0;

		/// <summary>
		/// Loading-screen coordinates, computed in resize.
		/// </summary>
		private int m_anim_x;
		private int m_anim_y;
		private int m_anim_text_y;
		private bool m_animation_running;
		private int m_navbarheight = 0;
		private int m_navbarwidth = 0;
		/// <summary>
		/// Graphics translation captured by showIntro and reapplied in paintAnim.
		/// </summary>
		private int y_offset;
		private int x_offset;
		/// <summary>
		/// Intro frame counter, advanced once per paintAnim call.
		/// </summary>
		private int m_intro_anim_x;
		/// <summary>
		/// Entries are either five-element records or the bare m_error component.
		/// </summary>
		private Stack m_stackLayouts = new Stack ();
		/// <summary>
		/// The error currently shown, which is the oldest element of m_errorQueue.
		/// </summary>
		private Component m_error;
		private bool m_bPanelMode = true;
		private int m_nDropDown = NO_DROPDOWN;
		private Component m_didHibernation = null;
		private bool m_resourcesFreed = false;

		private const int ID_INTRO_ANIMATION = 1;
		private const int ID_JOB_DETAILS = 2;

		/// <summary>
		/// Stays true until the intro starts, is skipped, or is disabled.
		/// </summary>
		private bool doIntroAnimation = true;

		private bool m_showJobDetails = false;

		/// <summary>
		/// Static, so ids are unique across instances; the first id handed out is 1001.
		/// </summary>
		private static int s_autoIncDialogId = 1000;

		private const long SPEED_INTRO = 40;
        private System.Object m_stackedComponentLock = new System.Object();
		private System.Object m_errorComponentLock = new System.Object();
		/// <summary>
		/// Holds the newest error at index 0 and the shown error at the end.
		/// </summary>
		private Vector m_errorQueue = new Vector();
        /// <summary>
        /// Holds the FTUTour while a tour is active and null otherwise.
        /// </summary>
        private System.Object m_ftuTour = null;
	}
}
