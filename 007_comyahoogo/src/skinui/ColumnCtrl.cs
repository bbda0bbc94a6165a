namespace com.yahoo.go.skinui
{
	using System;
	using System.Runtime.CompilerServices;
	using Hashtable = javaNet.util.Hashtable;
	using Font = javax.microedition.lcdui.Font;
	using Graphics = javax.microedition.lcdui.Graphics;
	using Command = javax.microedition.lcdui.Command;
	using Integer = javaNet.lang.Integer;


	/// <summary> ColumnCtrl is a layout that has a fixed number of columns. Each
	/// column can have a custom width.
	/// 
	/// </summary>
	public class ColumnCtrl:Component
	{
		//all the columns share the same flags & margins
		
		/// <summary>Enable external selection
		/// An external selection means that the user can select any column.   
		/// If cells are not selectable we can only  select a component
		/// set to true if the columns are selectable
		/// </summary>
		public const int FLAG_SELECTABLE = 1;
		
		/// <summary>  Enable comp selection
		/// An comp selection means that the user can select a component
		/// 
		/// set to true if one column extends selectable and 
		/// can be selected
		/// </summary>
		public const int FLAG_COMP_SELECTABLE = 2;
		
		/// <summary>An cell selection means that the user can select if there is a component in 
		/// particular cell
		/// 
		/// Flag
		/// set to true if the user needs to explore a component and doesn't know if 
		/// one of the components inside may be selected in advance
		/// </summary>
		public const int FLAG_CELL_SELECTABLE = 4;
		
		/// <summary>  
		/// set to true if the columns must try to behave if they are packaged on
		/// a menu 
		/// 
		/// When the menu selector is displayed at the bottom the column pair 
		/// description must be displayed instead of taking all the row
		/// </summary>
		public const int FLAG_MENU_SELECTION = 16;
		
		/// <summary>  
		/// set to true if the comp must paint and background gradient
		/// </summary>
		public const int FLAG_BG_GRADIENT = 32;
		
		/// <summary>  
		/// set to true if the comp shows the command that associatted with the selected cell
		/// </summary>
		public const int FLAG_CELL_COMMANDS = 64;
		/// <summary>  
		/// set to true if select cellt show it's border with the cell border color
		/// </summary>
		public const int FLAG_CELL_DRAWBORDER = 128;
		
		//where the component is placed on the column
		
		/// <summary>Holds value of property COL_ALIGN_LEFT. 
		/// Constant specifying where the component is placed on the column
		/// </summary>
		public const int COL_ALIGN_LEFT = 8;
		
		/// <summary>Holds value of property COL_ALIGN_RIGHT. 
		/// Constant specifying where the component is placed on the column
		/// </summary>
		public const int COL_ALIGN_RIGHT = 16;
		
		/// <summary>Holds value of property COL_ALIGN_HCENTER. 
		/// Constant specifying where the component is placed on the column
		/// </summary>
		public const int COL_ALIGN_HCENTER = 32;
		
		/// <summary>Holds value of property COL_ALIGN_TOP. 
		/// Constant specifying where the component is placed on the column
		/// </summary>
		public const int COL_ALIGN_TOP = 64;
		
		/// <summary>Holds value of property COL_ALIGN_BOTTOM. 
		/// Constant specifying where the component is placed on the column
		/// </summary>
		public const int COL_ALIGN_BOTTOM = 128;
		
		/// <summary>Holds value of property COL_ALIGN_VCENTER. 
		/// Constant specifying where the component is placed on the column
		/// </summary>
		public const int COL_ALIGN_VCENTER = 256;
		
		/// <summary>Holds value of property COL_SELECTABLE. 
		///  Constant specifying that the column could receive the focus
		///  - will works that the column must have FLAG_CELL_SELECTABLE enabled, 
		///    that means, the comp with cell selection on not semantic
		///  - will works the component extends selectable and his selectable bit enabled,
		///    that means, the comp with pair selection enabled semantic
		/// </summary>
		public const int COL_SELECTABLE = 512;
		
		/// <summary>  Size of the column - may works with a combination of both constants
		/// The Size of the column will be autochoice such that the total size of the columns
		/// doesn't excess the size of the total width avaliable
		/// </summary>
		public const int SIZE_AUTO = - 1;
		
		/// <summary>  Size of the column - may works with a combination of both constants
		/// The Size of the column will be the preferred width
		/// </summary>
		public const int SIZE_COMP = - 2;
		
		/// <summary> tells the number of columns inside the control</summary>
		protected internal int m_numCols;
		
		/// <summary> Internal Flags</summary>
		protected internal int m_flags;
		
		/// <summary> Stores the Column flags - such as align, size etc, see Column cellType
		/// for more explanations
		/// </summary>
		protected internal int[] m_colFlags;
		
		/// <summary> Stores the with column flags/params specified by the user</summary>
		protected internal int[] m_colParamWidth;
		
		/// <summary> Stores the size of the columns  </summary>
		protected internal int[] m_colWidth;
		
		/// <summary> Stores the y offset of each column respect to the 
		/// begining of the component row
		/// </summary>
		private int[] m_colYOff;
		
		/// <summary> Holds the full height of this control </summary>
		protected internal int m_fullHeight;
		
		/// <summary>Holds the number of cells selectable</summary>
		protected internal int m_numSels;
		
		/// <summary> Holds the space inside the comps in this column </summary>
		protected internal int m_innerMargin;
		
		/// <summary> Holds the background color of this component
		/// If one column implements ActiveComp it will not receive this background,
		/// since these columns has a activeLayout block with its own background color
		/// </summary>
		protected internal int m_backColor;
		
		/// <summary> Holds the cell border color
		/// </summary>
		protected internal int m_cellBorderColor;
		
		/// <summary>Holds the sizes for each cell block of this component</summary>
		protected internal int[][] m_subItemDescs;
		
		/// <summary> Stores the component that can be selected by the user</summary>
		protected internal Component[] m_selComps;
		
		/// <summary> Store the cells block </summary>
		protected internal int[][] m_cells;
		
		/// <summary> Maps a internal selection to the comp id</summary>
		protected internal int[] m_mapSel2Id;
		
		/// <summary>  Current actual cell selected  </summary>
		protected internal int m_currentCell;
		
		/// <summary> Stores dependent selections - when the user changes 
		/// selection on a cell, and these cells are somehow related to the actual
		/// selection they may need to change also - this is used, for example, when
		/// updating the alerts - when selection the network alert state should change
		/// then the other fields that could change due the selection should also 
		/// need to change
		/// 
		/// This internal structure is a hash table that has the cellid
		/// as a Key and has as a value an integer array with the
		/// cell ID that should be updated
		/// </summary>
		protected internal Hashtable m_groupSelections = null;
		/// <summary>
		/// Gradient colours start from the skin defaults in InitBlock and can be replaced through
		/// setGradientColors.
		/// </summary>
		private int m_gradient_top_color;
		private int m_gradient_bottom_color;
		
		/// <summary>  Stores the command that will be used in the set Link Command methods</summary>
		private Command[] m_linkCommands;
		
		/// <summary>  Constructor</summary>
		/// <param name="numCols">with of the columns avaliable</param>
		/// <param name="backColor">background color of this comp - background color is painted
		/// just before the  comps are drawn, (after the selection is called)
		/// </param>
		/// <param name="innerMargin">incremental with of the margin between the comps, if you want
		/// to separete the columns more set a bigger value
		/// 
		/// The innermargin is used to calculate the 
		/// with of the last column
		/// </param>
		/// <param name="flags">main flags - external selection/COL_SELECTABLE</param>
		public ColumnCtrl(int numCols, int backColor, int innerMargin, int flags)
		{
			// InitBlock must run first so the gradient colours hold the skin defaults before
			// anything else is set.
			InitBlock();
			m_flags = flags;
			m_numCols = numCols;
			m_backColor = backColor;
			// Cell borders default to colour 0 until setCellBorderColor is called.
			m_cellBorderColor = 0;
			
			// Every per-column array is sized to numCols, so column indexes run from 0 to numCols
			// - 1 everywhere in this class.
			m_colFlags = new int[numCols];
			m_colParamWidth = new int[numCols];
			m_colWidth = new int[numCols];
			m_colYOff = new int[numCols];
			m_cells = new int[numCols][];
			
			m_innerMargin = innerMargin;
			
			// The child array is filled by slot, not appended to; every column must get a
			// component through setColumn before resize or paint, which read every slot.
			m_children = new Component[numCols];
			m_children_size = numCols;
			
			// -1 means no cell is selected; paint, getCommands, getActionId and getAttribute all
			// test for it before indexing m_selComps.
			m_currentCell = - 1;
		}
		private void  InitBlock()
		{
			m_gradient_top_color = ResolutionSkinData.general_Gradient_line_top_color;
			m_gradient_bottom_color = ResolutionSkinData.general_Gradient_line_bottom_color;
		}
		
		/// <summary>Sets the flags and the component to a column  
		/// 
		/// </summary>
		/// <param name="colIdx">column id</param>
		/// <param name="comp">component to set to a column</param>
		/// <param name="colFlags">component flags - to define its position on the column</param>
		/// <param name="xsize">actual with the component consumes on the column
		/// </param>
		public virtual void  setColumn(int colIdx, Component comp, int colFlags, int xsize)
		{
			// Replacing a column's component just overwrites the slot; the old component keeps its
			// parent reference.
			comp.setParent(this);
			m_children[colIdx] = comp;
			
			//set default params
			if ((colFlags & (COL_ALIGN_TOP|COL_ALIGN_BOTTOM|COL_ALIGN_VCENTER)) == 0)
			{
				// With no vertical alignment bit set, the column falls back to top alignment, so
				// getYPosition always finds one of its three cases.
				colFlags |= COL_ALIGN_TOP;
			}
			if ((colFlags & (COL_ALIGN_LEFT|COL_ALIGN_RIGHT|COL_ALIGN_HCENTER)) == 0)
			{
				// With no horizontal alignment bit set, left alignment is used.
				colFlags |= COL_ALIGN_LEFT;
			}
			
			//store the info
			m_colFlags[colIdx] = colFlags;
			// xsize may be a pixel width, SIZE_AUTO or SIZE_COMP; it is only turned into
			// m_colWidth during resize.
			m_colParamWidth[colIdx] = xsize;
		}
		
		/// <summary>  Paints the component</summary>
		/// <param name="g">the Graphis object to use in drawing operations
		/// </param>
		public override void  paint(Graphics g)
		{
			int i;
			Component comp;
			
			// Draw the background of this layout
			if (m_backColor != - 1)
			{
				g.setColor(m_backColor);
				// A back colour of -1 means no background fill, which leaves whatever the parent
				// painted visible.
				g.fillRect(0, 0, m_width, m_height);
			}
			
			//bg gradient //Only draws over the container selection
			Component parent = getParent();
			if (!m_selected && (m_flags & FLAG_BG_GRADIENT) != 0)
			{
				// The gradient is skipped while this control or its parent is selected, so it
				// never paints over the selection highlight.
				if (parent == null || !(parent.m_selected))
				{
					com.yahoo.go.skinui.SkinManager.drawGradient(g, m_gradient_top_color, m_gradient_bottom_color, - 1, - 1, 0, 0, m_width, m_height);
				}
			}
			
			
			if (isSelected())
			{
				if (isSubSelection())
				{
					// debug selection - it draws a big box on the cell selected
					if (isCellSelection() && m_currentCell != - 1)
					{
						// m_currentCell is a selection index, not a column index; m_mapSel2Id
						// turns it into the column whose rectangle is in m_cells.
						i = m_mapSel2Id[m_currentCell];
						com.yahoo.go.skinui.SkinManager.drawBoxEx(g, m_cells[i][0], m_cells[i][1],
                                                                  m_cells[i][2], m_cells[i][3],
								1111);
						
						if (m_groupSelections != null)
						{
							// Cells linked through addSelectionGroup are boxed together with the
							// selected one.
							int[] deps = (int[]) m_groupSelections.get(new Integer(i));
							if (deps != null)
							{
								int dc, idx;
								for (dc = 0; dc < deps.Length; dc++)
								{
									idx = deps[dc];
									com.yahoo.go.skinui.SkinManager.drawBoxEx(g, m_cells[idx][0], m_cells[idx][1],
                                                                              m_cells[idx][2], m_cells[idx][3],
											1111);
								}
							}
						}
					}
				}
				else
				{
					// In menu mode the whole row is filled with the options selection colour
					// instead of getting a box outline.
					if ((m_flags & FLAG_MENU_SELECTION) == FLAG_MENU_SELECTION)
					{
						// Screen is bottom sized - we need the selection operates differently - fill the background with the
						// selected button and the comps must lookup for descriptions...
						g.setColor(ResolutionSkinData.general_options_selection_color);
						g.fillRect(0, 0, m_width, m_height);
					}
					else
					{
						com.yahoo.go.skinui.SkinManager.drawBoxEx(g, 0, 0, m_width, m_height, 
							1111);
					}
				}
			}
			
			// Paint all the components that are visible - screen area
			
			bool drawCellBorder = ((m_flags & ColumnCtrl.FLAG_CELL_DRAWBORDER) == ColumnCtrl.FLAG_CELL_DRAWBORDER);
			// Cell rectangles in m_cells are relative to this control, so the graphics are moved
			// to this control's origin before each border is drawn.
			for (i = 0; i < m_numCols; i++)
			{
                if (drawCellBorder)
                {
                    //Translating it to the comp starting on 0
                    g.translate(m_x - g.getTranslateX(), m_y - g.getTranslateY());
                    g.setColor(m_cellBorderColor);
                    // Width and height are reduced by one so the outline stays inside the cell;
                    // drawRect covers width + 1 pixels.
                    g.drawRect(m_cells[i][0], m_cells[i][1], m_cells[i][2] - 1, m_cells[i][3] - 1);
                }

				// The children paint after the background and selection, so they are drawn on top
				// of them.
				comp = elementAt(i);
				if (comp != null)
				{
					//In case the comp was resized!
					comp.m_y = m_y + m_colYOff[i];
					//Essencial - since we only the the x and y off for the entire
					//layout, graphics object is already translated to the Layout (this object)
					//comp orign 0,0 based on this layout - translate it so the comp coord start in
					//0
					g.translate(comp.m_x - g.getTranslateX(), comp.m_y - g.getTranslateY());
					// Each child paints at its own origin, so the translation left after the last
					// child is the last child's position.
					comp.paint(g);
				}
			}
		}
		
		/// <summary>  key pressed: CALL</summary>
		/// <returns> whether the order was handled
		/// </returns>
		public override bool handleCallKey()
		{
			return false;
		}
		
		/// <summary>  key pressed: DEL</summary>
		public override void  handleDeleteKey()
		{
		}
		
		/// <summary>  Calculates the y position based on the bestHeight of the comps
		/// position - if the flag is COL_ALIGN_BOTTOM, it calculates from
		/// the bottm of the entire row 
		/// 
		/// </summary>
		/// <param name="cheight">best height of component to be calculated</param>
		/// <param name="height">height of the entire row with the comps </param>
		/// <param name="flags">comp alignment flags - top/bottom/center/default (TOP_ALIGN)
		/// </param>
		/// <returns> the y offset that the comp must be drawn
		/// </returns>
		private int  getYPosition(int cheight, int height, int flags)
		{
			if ((flags & (COL_ALIGN_BOTTOM)) != 0)
			{
				// Bottom alignment measures up from the row height minus the bottom margin.
				return (height - m_bottomMargin - cheight);
			}
			else if ((flags & COL_ALIGN_VCENTER) != 0)
			{
				// Example: height 40, top margin 2, bottom margin 2, child 20 tall gives 2 + (38 -
				// 2 - 20) / 2 = 10.
				return (m_topMargin + (((height - m_bottomMargin) - m_topMargin - cheight) / 2));
			}
			else
			{
				return (m_topMargin);
			}
		}
		
		/// <summary>  Calculates the x position based on the bestWith of the comps
		/// position - if the flag is COL_ALIGN_RIGHT, it calculates from
		/// the right off the column
		/// 
		/// </summary>
		/// <param name="cwidth">best width of the component - base on 0,0</param>
		/// <param name="cellWidth">actual cell width that we are manipulating the comp</param>
		/// <param name="flags">component alignment flags</param>
		/// <returns> the x offset that the comp must be drawn
		/// </returns>
		private int  getXPosition(int cursor, int cwidth, int cellWidth, int flags)
		{
			if ((flags & COL_ALIGN_RIGHT) != 0)
			{
				// Right alignment puts the component's right edge on the cell's right edge; resize
				// passes the column width for both widths, so this returns the cursor.
				return (cursor + cellWidth - cwidth);
			}
			else if ((flags & COL_ALIGN_HCENTER) != 0)
			{
				return (cursor + ((cellWidth - cwidth) / 2));
			}
			else
			{
				return (cursor);
			}
		}
		
		/// <summary>  Resize the component to the new bounds parameters
		/// The resize method adjust the with of all comps
		/// 
		/// if a column has size SIZE_AUTO the system autoresizes it to fill 
		/// the max with avaliable
		/// 
		/// </summary>
		/// <param name="x">x position</param>
		/// <param name="y">y position</param>
		/// <param name="width">new width</param>
		/// <param name="height">new height - this height value is ignored - it autocalculates</param>
		public override void  resize(int x, int y, int width, int height)
		{
			int i;
			int bestHeight, bestMaxHeight = 0;
			int maxWidth;
			Component comp;
			int xOff, yOff;
			int xCursor;
			int prefWidth;
			int selCount;
			
			
			// The height passed in is only handed to the base class; this control's own height
			// comes from m_fullHeight, worked out below.
			base.resize(x, y, width, height);
			
			//Find the sizes first
			bestMaxHeight = 0;
			// The space to share starts as the width inside the margins; each fixed or preferred
			// column then removes its width plus one inner margin.
			maxWidth = width - m_leftMargin - m_rightMargin;
			selCount = 0;
			m_numSels = 0;
			
			//Find lefovers
			for (i = 0; i < m_numCols; i++)
			{
				if (m_colParamWidth[i] == SIZE_AUTO)
				{
					// Auto columns are only counted here; they get their width after every fixed
					// column has claimed its space.
					selCount++;
				}
				else
				{
					comp = elementAt(i);
					prefWidth = m_colParamWidth[i];
					if (prefWidth == SIZE_COMP)
					{
						prefWidth = comp.getPreferredWidth();
					}
					m_colWidth[i] = prefWidth;
					maxWidth -= (prefWidth + m_innerMargin);
					//comp can be trucated
					comp.resize(0, 0, prefWidth, 5000);
				}
			}
			
			//divide the remaining width between the autosize columns
			if (selCount > 0)
			{
				// Example: 200 left with 2 auto columns and an inner margin of 4 gives (200 - 8) /
				// 2 = 96 each; the division rounds down, and the result can go negative when fixed
				// columns use up the width.
				int xCol = (maxWidth - (selCount * m_innerMargin)) / selCount;
				for (int j = 0; j < m_numCols; j++)
				{
					if (m_colParamWidth[j] == SIZE_AUTO)
					{
						m_colWidth[j] = xCol;
						elementAt(j).resize(0, 0, xCol, 5000);
					}
				}
			}
			
			//Find widths/heights
			
			for (i = 0; i < m_numCols; i++)
			{
				if (isCellSelectable(i))
				{
					m_numSels++;
				}
				comp = elementAt(i);
				bestHeight = comp.getPreferredHeight();
				// The row is as tall as its tallest child, and every cell rectangle uses that
				// height.
				bestMaxHeight = bestHeight > bestMaxHeight?bestHeight:bestMaxHeight;
			}
			m_fullHeight = m_topMargin + m_bottomMargin + bestMaxHeight;
			if (!isSubSelection())
				m_numSels = 0;
			if (m_numSels > 0)
			{
				// The selection arrays are rebuilt on every resize; when nothing is selectable
				// they keep the contents from the previous resize.
				m_subItemDescs = new int[m_numSels][];
				m_selComps = new Component[m_numSels];
				m_mapSel2Id = new int[m_numSels];
			}
			
			int selc = 0;
			xOff = m_leftMargin;
			
			for (int col = 0; col < m_numCols; col++)
			{
				comp = elementAt(col);
				bestHeight = comp.getPreferredHeight();
				yOff = getYPosition(bestHeight, m_fullHeight, m_colFlags[col]);
				xCursor = m_colWidth[col];
				
				// The column width is passed as both the component width and the cell width, so
				// the component always fills its column and alignment does not move it sideways.
				xOff = getXPosition(xOff, xCursor, m_colWidth[col], m_colFlags[col]);
				
				m_colYOff[col] = yOff;
				
				// Calculate the comps with their inner widths
				// Uses the correct alignment to distribute the comps on the column - add
				// their outter/offsets to the best sizes
				comp.resize(m_x + xOff, m_y + yOff, xCursor, bestHeight);
				// Cell rectangles use the shared top margin and full row height whatever the
				// column's own vertical alignment, so selection boxes line up across columns.
				m_cells[col] = new int[]{xOff, m_topMargin, m_colWidth[col], bestMaxHeight};
				
				//We resize to the exact abs position, so when painting the col, we translate
				//the graphics object to be witched X and Y offsets
				
				if (m_numSels > 0 && isCellSelectable(col))
				{
					//The element can be selected, and has associatted
					//the cell selectable flag - it cell selectable it can support
					//more than one comp per cell
					if (isCellSelection())
					{
						//External selection, WARNING - the component MUST BE sensitived to
						//changes
						
						m_selComps[selc] = comp;
						//We use the  real cell width to calculate the component rect
						m_subItemDescs[selc] = new int[]{m_y + m_topMargin, 
							m_y + m_topMargin + bestMaxHeight,
							m_x + xOff, m_x + xOff + m_colWidth[col], - 1, selc, - 1};
					}
					else
					{
						//Internal selection, based on the comp
						m_selComps[selc] = comp;
						//Use Abs to calculate the rect used by the comp when sub selecting  - the comp itself
						m_subItemDescs[selc] = new int[]{comp.m_origY, comp.m_origY + bestHeight, 
							comp.m_x, comp.m_x + comp.m_width, - 1, selc, - 1};
					}
					// m_mapSel2Id is what lets paint find the column for a selection index.
					m_mapSel2Id[selc] = col;
					selc++;
				}
				
				// The next column starts after this column's width plus one inner margin.
				xOff += (m_innerMargin + m_colWidth[col]);
				
			}
		}
		
		public override int getPreferredHeight()
		{
			return m_fullHeight;
		}
		
		public override bool isSelectable()
		{
			// Any of the three selection flags makes the whole control focusable.
			return ((m_flags & (FLAG_SELECTABLE|FLAG_CELL_SELECTABLE|FLAG_COMP_SELECTABLE)) != 0);
		}
		
		public override int getNumSubItems()
		{
			return m_numSels;
		}
		
		public override int getNextSubSelection(int subIndex, int keyCode, int gameAction)
		{
			if (m_numSels == 0)
			{
				return - 1;
			}
			else if (gameAction == 19)
			{
				// Stepping back from the first sub-item returns -1, which hands the focus back to
				// the caller.
				if (subIndex == 0)
				{
					return - 1;
				}
				return subIndex - 1;
			}
			else if (gameAction == 20)
			{
				// Stepping past the last sub-item also returns -1; any other game action never
				// moves the sub-selection.
				if (subIndex >= m_numSels - 1)
				{
					return - 1;
				}
				return subIndex + 1;
			}
			return - 1;
		}
		
		public override object[] getSelectableSubItems()
		{
			return m_subItemDescs;
		}
		
		public override int getSelectedSubItemIndex()
		{
			return m_currentCell;
		}
		
		/// <summary>  Overloads this method - also selects/unselects comps that are selectable
		/// Makes the selComps[index] have their selection bit on
		/// </summary>
		/// <param name="index">index to be selected
		/// 
		/// </param>
		public override void  selectSubItem(int index)
		{
			// The component selected before loses its selection bit before the new index is
			// stored.
			if (m_currentCell != - 1 && isCompSelection())
			{
				m_selComps[m_currentCell].unselected();
			}
			
			m_currentCell = index;
			//If component should have the selected bit on, the select that guy
			if (isCompSelection())
			{
				// index must lie between 0 and m_numSels - 1 because it indexes m_selComps
				// directly.
				m_selComps[index].m_selected = true;
			}
		}
		
		/// <summary>  Overloads - unselect our comps if the comp is selectable
		/// </summary>
		public override void  unselected()
		{
			base.unselected();
			
			// Each selectable child is also told it is unselected, so no child keeps its highlight
			// after the control loses focus.
			if (m_numSels > 0)
			{
				for (int i = 0; i < m_numSels; i++)
				{
					m_selComps[i].unselected();
				}
			}
		}
		
		/// <summary> Helper function - handy
		/// 
		/// </summary>
		/// <returns> whether it is a <code>cell selection</code> or a component
		/// selection
		/// </returns>
		public virtual bool isCellSelection()
		{
			return ((m_flags & FLAG_CELL_SELECTABLE) != 0);
		}
		
		/// <summary>  Helper function - handy -  
		/// 
		/// </summary>
		/// <returns> whether a the entire column may receive the selection bit
		/// for comp selection to be possible each column  extends selectable
		/// </returns>
		/// <seealso cref="FLAG_SELECTABLE">
		/// </seealso>
		public virtual bool isCompSelection()
		{
			return ((m_flags & FLAG_COMP_SELECTABLE) != 0);
		}
		
		/// <summary>Helper function - handy
		/// 
		/// </summary>
		/// <returns> whether are subselections in this column </returns>
		public virtual bool isSubSelection()
		{
			return ((m_flags & (FLAG_COMP_SELECTABLE|FLAG_CELL_SELECTABLE)) != 0);
		}
		
		/// <summary> Helper function - to be simple O.O
		/// 
		/// </summary>
		/// <param name="idx">index to test to see if the cell is selectable</param>
		/// <returns> whether the cell with that index is selectable
		/// </returns>
		public virtual bool isCellSelectable(int idx)
		{
			if (isCellSelection())
			{
				// With cell selection, a column is selectable only if its COL_SELECTABLE flag is
				// set; the component's own isSelectable is not consulted.
				return ((m_colFlags[idx] & COL_SELECTABLE) != 0);
			}
			else
			{
				// With component selection, the column follows the component's own isSelectable.
				return ((m_flags & FLAG_COMP_SELECTABLE) != 0) && elementAt(idx).isSelectable();
			}
		}
		
		/// <summary>  Adds a set of selection groups to this column pair
		/// This is usually need when a column may depend on another column selection
		/// e.g: have a check box associatted and its alert depending on the value of 
		/// the check; severity depending on the body text of the alert
		/// 
		/// 
		/// </summary>
		/// <param name="cellid">subitem id that the ColumnCtrl must associated the dependencies</param>
		/// <param name="depCells">dependency.. list of integers that says wo are the dependencies of this
		/// subitem
		/// </param>
		public virtual void  addSelectionGroup(int cellid, int[] depCells)
		{
			// Selection groups only apply when cell selection is on; otherwise the call does
			// nothing.
			if (!isCellSelection())
			{
				return ;
			}
			if (m_groupSelections == null)
			{
				// m_numSels is only a capacity hint, so a group added before the first resize
				// still works.
				m_groupSelections = new Hashtable(m_numSels);
			}
			//it overwrites the previous definition
			m_groupSelections.put(new Integer(cellid), depCells);
		}
		
		/// <summary>  Returns a set of commands associated with this pair
		/// </summary>
		/// <returns>
		/// </returns>
		public override Command[] getCommands()
		{
			// The selected cell's commands take priority over the link command, but only if that
			// cell returns a non-null set.
			if ((m_flags & FLAG_CELL_COMMANDS) != 0)
			{
				if (isSubSelection() && m_currentCell != - 1)
				{
					if (m_selComps[m_currentCell].getCommands() != null)
						return m_selComps[m_currentCell].getCommands();
				}
			}
			
			if (m_linkCommands != null)
			{
				return m_linkCommands;
			}
			
			return base.getCommands();
		}
		
		/// <summary>  Sets a link command associated with this column
		/// 
		/// </summary>
		/// <param name="command">
		/// </param>
		public virtual void  setLinkCommand(Command command)
		{
			if (command == null)
			{
				// Passing null removes the link command, and getCommands falls back to the base
				// commands.
				m_linkCommands = null;
			}
			else
			{
                m_linkCommands = new Command[] { command };
			}
		}
		
		/// <returns>
		/// </returns>
		public virtual int getCellBorderColor()
		{
			return m_cellBorderColor;
		}
		
		/// <summary>  Sets the color to draw the cell borders
		/// </summary>
		/// <param name="borderColor">
		/// </param>
		public virtual void  setCellBorderColor(int borderColor)
		{
			m_cellBorderColor = borderColor;
		}
		
		/// <summary>
		/// Sets the top and bottom colors of the gradient. This will be used in cases where
		/// the background for the selected item is drawn with gradients
		/// </summary>
		public virtual void  setGradientColors(int topLineColor, int bottomLineColor)
		{
			
			m_gradient_bottom_color = bottomLineColor;
			m_gradient_top_color = topLineColor;
		}
		
		/// <summary> Helper method - handy
		/// Checks whether the background gradient is enabled
		/// </summary>
		public virtual bool hasGradient()
		{
			return ((m_flags & FLAG_BG_GRADIENT) != 0);
		}
		
		/// <summary>
		/// Returns the action id of the selected subitem, or the action id of the column
		/// ownwer's action if the otherwise was not configured.
		/// 
		/// </summary>
		/// <returns> a int containing the action id
		/// </returns>
		public override int getActionId()
		{
			if (isSubSelection() && m_currentCell != - 1)
			{
				// While a sub-item is selected, it supplies the action id in place of this
				// control.
				return m_selComps[m_currentCell].getActionId();
			}
			return base.getActionId();
		}
		
		/// <summary>
		/// Returns the attribute of the selected subitem, or the attribute of this column
		/// 
		/// </summary>
		/// <returns> the attribute
		/// </returns>
		public override object getAttribute()
		{
			if (isSubSelection() && m_currentCell != - 1)
			{
				// While a sub-item is selected, it supplies the attribute in place of this
				// control.
				return m_selComps[m_currentCell].getAttribute();
			}
			return base.getAttribute();
		}
	}
}
