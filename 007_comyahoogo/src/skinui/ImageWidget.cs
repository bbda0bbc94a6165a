/*
 * Displays a grid of thumbnail images, with an optional header, a footer holding up to two text
 * buttons ("all" and "prev"), and an info area that shows text for the selected thumbnail. The
 * constructor and resetContent both run init, which stores the content arrays, works out the
 * footer selection indexes from the image count and allocates a zeroed state array. resize then
 * measures the tallest info text, so that getPreferredHeight and paint can reserve a fixed band
 * for it. getSelectableSubItems computes every cell and button rectangle, and paint draws from
 * those same rectangles. One index, m_nSelection, drives paint, getCommands, getActionId and
 * getAttribute: values below getNumSubItems() name grid cells, and the two footer indexes name the
 * buttons.
 */
using com.yahoo.go.app;
using com.yahoo.go.util;
using javax.microedition.lcdui;
using javaNet.lang;

namespace com.yahoo.go.skinui
{
	/// <summary>
	/// Exposes the grid cells and the footer buttons as selectable sub-items through the Component
	/// overrides below.
	/// </summary>
	public class ImageWidget:Component
	{
		
		internal const int MBOOSTER_MAX_INSTANCES = 2;
		/// <summary>
		/// Means nothing is selected; getNextSubSelection also returns it when a move leaves the
		/// widget or has no target.
		/// </summary>
		public const int SELECTION_NONE = - 1;
		/// <summary>
		/// Bit flags combined in m_flags, each a distinct power of two. init may add
		/// FLAG_NO_FOOTER_SELECTION itself, and setFixedInfoAreaString, setHeaderText and
		/// setPreviousText add bits later.
		/// </summary>
		public const int FLAG_NO_FOOTER = 1;
		public const int FLAG_NO_INFO_AREA = 2;
		public const int FLAG_INFO_IN_FOOTER = 8;
		public const int FLAG_FIXED_INFO_AREA_STRING = 16;
		public const int FLAG_FULL_SELECTION = 64;
		public const int FLAG_HEADER = 128;
		public const int FLAG_NO_FOOTER_SELECTION = 256;
		public const int FLAG_PLAIN_TEXT_IN_FOOTER = 512;
		public const int FLAG_CENTER_IMAGES_IF_EXCESS_SPACE = 1024;
		public const int FLAG_INFO_AREA_USE_TEXTSTYLE_AND_QUOTING = 2048;
		
		/// <summary>
		/// State bits per image. paint shows the upload overlay only when the state equals
		/// IMAGE_UPLOADED exactly; any other state with the checked bit shows the check, so a state
		/// of 3 shows the check icon.
		/// </summary>
		public const byte IMAGE_CHECKED = (byte) 0x1;
		public const byte IMAGE_UPLOADED = (byte) 0x2;
		
		/// <summary>
		/// Static, so it is shared by all instances: the static constructor sets 2 and each
		/// instance constructor overwrites it with 1 or 2 depending on REDUCE_IMAGE_WIDGET_SIZE.
		/// </summary>
		private static int MARGIN;
		
		/// <summary>
		/// Default select command offered by getCommands while something is selected; it is built
		/// with command type 5, the type commandAction reports to the parent layout's listener.
		/// </summary>
		private static readonly Command s_cmdOKSelect;
		/// <summary>
		/// Overlay and footer arrow icons, loaded by the first init call and shared by all
		/// instances; the null test on s_iconUploaded guards the whole group.
		/// </summary>
		private static ImageHolder s_iconCheck;
		private static ImageHolder s_iconUploaded;
		private static ImageHolder s_iconArrowRight;
		private static ImageHolder s_iconArrowLeft;
		
		private int m_flags;
		/// <summary>
		/// Grid size; cells are numbered row by row as col + row * m_cols, so with 3 columns the
		/// cell in row 1, column 2 is index 5.
		/// </summary>
		private int m_cols;
		
		private int m_rows;
		
		/// <summary>
		/// The cell is the box the selection halo covers and the thumb is the image inside it.
		/// paint insets the image by half the width difference on both axes: a cell width of 50 and
		/// a thumb width of 44 place the image 3 pixels in.
		/// </summary>
		private int m_thumb_cell_width;
		
		private int m_thumb_cell_height;
		
		private int m_thumb_width;
		
		private int m_thumb_height;
		
		private ImageHolder[] m_images;
		
		/// <summary>
		/// One state byte per image, allocated to m_images.Length by init; its length is the bound
		/// checked by getImageState, setImageState and setImageCommand.
		/// </summary>
		private byte[] m_imageStates;
		
		/// <summary>
		/// Info text per image, indexed like m_images; a null entry leaves the info area with
		/// whatever content it held before.
		/// </summary>
		private System.String[] m_imageTexts;
		
		private System.String m_allText;
		
		private System.String m_prevText;
		
		/// <summary>
		/// Created only when FLAG_NO_INFO_AREA is clear at init. Code that uses it checks that flag
		/// first, invalidateMe tests it for null, and getInfoAreaControl may return null.
		/// </summary>
		private FTIControl m_infoArea;
		
		/// <summary>
		/// Height of the tallest info text at the current width, set by resize. getPreferredHeight
		/// reserves it, and paint sizes the info area to it, so the widget height stays the same as
		/// the selection moves.
		/// </summary>
		private int m_maxInfoHeight;
		
		private int m_actionID_all;
		
		private int m_actionID_prev;
		
		/// <summary>
		/// Action id for each image, returned by getActionId for the selected cell.
		/// </summary>
		private int[] m_actionsIDs;
		
		private System.Object m_attribute_all;
		
		private System.Object[] m_attributes;
		
		/// <summary>
		/// One entry per image, each an int[] of command ids or null; getCommands casts the
		/// selected entry to int[], and setImageCommand creates the array when first needed.
		/// </summary>
		private System.Object[] m_commands;
		
		/// <summary>
		/// Command id for the footer buttons, or -1 for none; getCommands ORs it with 65536 before
		/// the lookup.
		/// </summary>
		private int m_command_all;
		
		private System.String m_headerText;



		/// <summary>
		/// Selection index of the all button. init sets it to getNumSubItems(), one past the last
		/// cell, when the all text is non-empty and the footer is selectable; otherwise it keeps
		/// its earlier value, -10 at first, which no cell index can equal.
		/// </summary>
		public int m_selection_Footer = -10;


		/// <summary>
		/// Selection index of the prev button, set by init to getNumSubItems() - 1 +
		/// m_availButtons. With 6 images and both texts it is 7, right after the all button at 6;
		/// with only a prev text it is 6.
		/// </summary>
		public int m_selection_Footer_Prev = -12; 
		/// <summary>
		/// Number of footer buttons (0 to 2), counted again by each init; getSelectableSubItems
		/// appends this many footer slots after the cells.
		/// </summary>
		private int m_availButtons;
		
		/// <summary>
		/// Current sub-item: a cell index, a footer index or SELECTION_NONE. In FLAG_FULL_SELECTION
		/// mode paint resets it to -1, so no single cell is drawn as selected.
		/// </summary>
		private int m_nSelection = SELECTION_NONE;
		
		/// <summary>
		/// Index that the next selectSubItem call applies once and then clears.
		/// </summary>
		private int m_preselect = SELECTION_NONE;
		
		/// <summary>
		/// Command that getCommands offers in FLAG_FULL_SELECTION mode in place of the select
		/// command.
		/// </summary>
		public Command m_linkCommand = null;
		
		
		/// <summary>
		/// Loads the default cell and thumbnail sizes from the resolution skin data; the setThumb*
		/// methods can override them afterwards.
		/// </summary>
		private void  InitBlock()
		{
			m_thumb_cell_width = ResolutionSkinData.Width_CELL_LISQ;
			m_thumb_cell_height = ResolutionSkinData.Height_CELL_LISQ;
			m_thumb_width = ResolutionSkinData.Width_LISQ;
			m_thumb_height = ResolutionSkinData.Height_LISQ;
		}
		/// <summary>
		/// Runs once for the type; the select command takes its label from entry 22 of Str.t.
		/// </summary>
		static ImageWidget()
		{
			MARGIN = 2;
			s_cmdOKSelect = new Command(Str.t[22], 5, 0);
		}
		
		public ImageWidget(int columns, int rows, ImageHolder[] images, System.String[] imageTexts, int[] imageActions, System.Object[] imageAttributes, System.String allText, int allAction, System.Object allAttribute, System.String prevText, int prevAction, int infoAction, System.Object[] imageCommands, int allCommand, int infoCommand, int flags)
		{
			InitBlock();
			MARGIN = ResolutionSkinData.REDUCE_IMAGE_WIDGET_SIZE?1:2;
			init(columns, rows, images, imageTexts, imageActions, imageAttributes, allText, allAction, allAttribute, prevText, prevAction, infoAction, imageCommands, allCommand, infoCommand, flags);
		}
		
		/// <summary>
		/// Shared by the constructor and resetContent. It replaces every content field and
		/// recomputes the footer indexes, but does no layout; sizing is left to resize.
		/// </summary>
		private void  init(int columns, int rows, ImageHolder[] images, System.String[] imageTexts, int[] imageActions, System.Object[] imageAttributes, System.String allText, int allAction, System.Object allAttribute, System.String prevText, int prevAction, int infoAction, System.Object[] imageCommands, int allCommand, int infoCommand, int flags)
		{
			if (s_iconUploaded == null)
			{
				s_iconUploaded = IconManager.getImageHolder("yicon://symbols/arrow_up", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				s_iconCheck = IconManager.getImageHolder("yicon://symbols/check", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				s_iconArrowRight = IconManager.getImageHolder("yicon://symbols/right_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
				s_iconArrowLeft = IconManager.getImageHolder("yicon://symbols/left_triangle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
			}
			m_cols = columns;
			m_rows = rows;
			m_flags = flags;
			
			m_availButtons = 0;
			if ((m_flags & FLAG_NO_INFO_AREA) == 0)
			{
				int infoFlags = 1;
				if ((m_flags & FLAG_INFO_AREA_USE_TEXTSTYLE_AND_QUOTING) != 0)
				{
					infoFlags |= 65792;
				}
				// The info area is created again on every init, and m_flags is overwritten by the
				// new flags. After resetContent, a fixed string set earlier is gone unless the new
				// flags carry FLAG_FIXED_INFO_AREA_STRING.
				m_infoArea = new FTIControl("", null, 2, -1, infoFlags);
				if (ResolutionSkinData.REDUCE_IMAGE_WIDGET_SIZE)
				{
					// Reduced skins set two of the info area's image margins to zero.
					m_infoArea.setImageMargins(-1,-1,0,0);
				}
			}
			m_images = images;
			m_imageTexts = imageTexts;
			m_actionsIDs = imageActions;
			m_attributes = imageAttributes;
			
			m_allText = allText;
			m_actionID_all = allAction;
			m_attribute_all = allAttribute;
			
			m_prevText = prevText;
			m_actionID_prev = prevAction;
			
			m_commands = imageCommands;
			m_command_all = allCommand;
			
			// With neither text there is nothing to select in the footer, so footer selection is
			// turned off even though the footer row may still be painted.
			if (m_allText == null && m_prevText == null)
			{
				m_flags |= FLAG_NO_FOOTER_SELECTION;
			}
			// Footer indexes are assigned only when the footer is both shown and selectable; an
			// empty string counts as absent here, just as null does.
			if ((m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
			{
				if (m_allText != null && m_allText.Length > 0)
				{
					// left button
					m_availButtons++;
					
					m_selection_Footer = getNumSubItems();
				}
				if (m_prevText != null && m_prevText.Length > 0)
				{
					// right button
					m_availButtons++;
					
					m_selection_Footer_Prev = getNumSubItems() - 1 + m_availButtons; // Button at most right cell
				}
			}
			
			// A new zeroed array on every init, so resetContent clears all check and upload marks;
			// images must not be null here.
			m_imageStates = new byte[m_images.Length];
		}
		
		/// <summary>
		/// Replaces the content, then invalidates and requests a relayout at the current position
		/// and size, so that the info height can be measured for the new texts.
		/// </summary>
		public virtual void  resetContent(int columns, int rows, ImageHolder[] images, System.String[] imageTexts, int[] imageActions, System.Object[] imageAttributes, System.String allText, int allAction, System.Object allAttribute, System.String prevText, int prevAction, int infoAction, System.Object[] imageCommands, int allCommand, int infoCommand, int flags)
		{
			init(columns, rows, images, imageTexts, imageActions, imageAttributes, allText, allAction, allAttribute, prevText, prevAction, infoAction, imageCommands, allCommand, infoCommand, flags);
			invalidate();
			this.resize(m_x, m_y, m_width, m_height);
		}
		
		/// <summary>
		/// Draws from top to bottom while advancing row_y: header, grid, footer, separator line,
		/// then info area. Cell positions come from getSelectableSubItems(true), which lays out
		/// every grid slot, so slots without an image still get a tile.
		/// </summary>
		public override void  paint(Graphics g)
		{
			// In full-selection mode the whole widget is framed and the selection is cleared, so
			// no cell or footer halo is drawn below.
			if ((m_flags & FLAG_FULL_SELECTION) == FLAG_FULL_SELECTION)
			{
				this.paintSelectionFrame(g);
				m_nSelection = - 1;
			}
			int row_y = MARGIN;
			System.String text;
			
			if ((m_flags & FLAG_HEADER) == FLAG_HEADER)
			{
				text = Fonts.getShortenString(m_headerText, (m_width - (2 * MARGIN)), 2);
				Fonts.drawString(text, 2, Fonts.getSkinColor(2), MARGIN, row_y, g);
				row_y += Fonts.getHeight(2) + MARGIN;
			}
			
			object[] cell_infos = getSelectableSubItems(true);
			int n = 0;
			int currCell = 0;
			int thumb_wsep = (m_thumb_cell_width - m_thumb_width) / 2;
			
			while (n < m_rows)
			{
				for (int col = 0; col < m_cols; col++)
				{
					currCell = col + n * m_cols;
					int[] curr_cell_info = (int[]) cell_infos[currCell];
					// Cell rectangles use origin coordinates; subtracting m_origY gives the y
					// within this widget's drawing area.
					int cell_y = curr_cell_info[0] - m_origY;
					int cell_x = curr_cell_info[2];
					// A halo needs focus and an index within the real images, so a grid slot past
					// the image count is never highlighted.
					if (m_selected && currCell < this.getNumSubItems() && m_nSelection == currCell)
					{
						SkinManager.drawBoxEx(g, cell_x, cell_y, m_thumb_cell_width, m_thumb_cell_height, 1111);
					}
					
					// The placeholder tile is filled first; slots with no image show only this
					// block.
					g.setColor((long) ResolutionSkinData.component_imagewidget_loadingtiles_color);
					g.fillRect(cell_x + thumb_wsep, cell_y + thumb_wsep, m_thumb_width, m_thumb_height);
					
					// m_images may be shorter than the grid; slots past its end keep only the
					// tile.
					if (m_images != null && m_images.Length > currCell)
					{
						ImageHolder curr_img = m_images[currCell];
						// The overlay is set just for this draw and cleared right after it, so
						// each paint follows the current state byte and a cleared state leaves no
						// icon behind.
						if (m_imageStates[currCell] != (byte) 0)
						{
							if (m_imageStates[currCell] == IMAGE_UPLOADED)
							{
								curr_img.setIconOverlay(s_iconUploaded, 0);
							}
							else if ((m_imageStates[currCell] & IMAGE_CHECKED) != 0)
							{
								curr_img.setIconOverlay(s_iconCheck, 0);
							}
						}
						curr_img.draw(g, cell_x + thumb_wsep, cell_y + thumb_wsep, m_selected && (m_nSelection == currCell));
						curr_img.setIconOverlay(null, 0);
					}
				}
				row_y += m_thumb_cell_height;
				n++;
			}
			
			if (!ResolutionSkinData.REDUCE_IMAGE_WIDGET_SIZE)
			{
				row_y += MARGIN;
			}
			if ((m_flags & FLAG_NO_FOOTER) == 0)
			{
				// Height of the footer band; with non-Latin fonts, line spacing is added here.
				int nFooterHeight = Fonts.getHeight(0) + MARGIN;
				
				if (Fonts.useNonLatinFonts())
				{	// Non latin font height different to Latin Fonts
					nFooterHeight = nFooterHeight + Fonts.getLineSpacing(0);
				}
				// When a prev button shares the row, the all button is the right half, matching
				// the rectangle getSelectableSubItems gives its slot; on its own it spans the full
				// width.
				if (m_selected && m_nSelection == m_selection_Footer)
				{
					if (m_prevText != null && m_prevText.Length != 0)
					{
						// mark left button halo..
						int x = m_width / 2;
						
						SkinManager.drawBoxEx(g, x, row_y, x, nFooterHeight, 1111);
					}
					else
					{
						SkinManager.drawBoxEx(g, 0, row_y, m_width, nFooterHeight, 1111);
					}
				}
				else if (m_selected && m_nSelection == m_selection_Footer_Prev)
				{
					// mark right button halo..
					if (m_allText != null && m_allText.Length != 0)
					{
						// The prev button is the left half when an all button shares the row.
						SkinManager.drawBoxEx(g, 0, row_y, m_width / 2, nFooterHeight, 1111);
					}
					else
					{
						SkinManager.drawBoxEx(g, 0, row_y, m_width, nFooterHeight, 1111);
					}
				}
				
				// With FLAG_INFO_IN_FOOTER, the selected cell's text takes the place of the
				// buttons in the footer row; otherwise the buttons are drawn.
				if (m_selected && m_nSelection >= 0 && m_nSelection < getNumSubItems() && (m_flags & FLAG_INFO_IN_FOOTER) != 0)
				{
					if (m_imageTexts[m_nSelection] != null)
					{
						text = Fonts.getShortenString(m_imageTexts[m_nSelection], m_width - 2 * MARGIN, 0);
						Fonts.drawString(text, 0, Fonts.getSkinColor(0), MARGIN, row_y, g);
					}
				}
				else
				{
					// Empty strings are treated as absent, so a lone button gets the full width
					// for its text.
					System.String prev = m_prevText == null || m_prevText.Length == 0 ? null : m_prevText;
					System.String all = m_allText == null || m_allText.Length == 0 ? null : m_allText;
					// Plain-text mode draws only the all text, left-aligned, in the header font
					// and with no arrows.
					if ((m_flags & FLAG_PLAIN_TEXT_IN_FOOTER) != 0)
					{
						if (all != null)
						{
							all = Fonts.getShortenString(all, m_width - MARGIN * 2, 2);
							Fonts.drawString(all, 2, Fonts.getSkinColor(2), MARGIN, row_y, g);
						}
					}
					else
					{
						// Centres the arrows and text vertically in the band, rounded to the
						// nearest pixel: a band of 20 and an icon of 9 give (20-9)/2.0+0.5 = 6.0,
						// so 6.
						int triangleY = (int) ((nFooterHeight - s_iconArrowLeft.getHeight())/2.0 + 0.5);
						if (prev != null)
						{
							// Text width left beside the arrow. With both buttons at width 240,
							// MARGIN 2 and a 8-pixel arrow, it is 120-4-8 = 108 pixels.
							int prevWidth = ((all == null?m_width:m_width/2) - (MARGIN * 2) - s_iconArrowLeft.getWidth());
							prev = Fonts.getShortenString(prev, prevWidth, 0);
							s_iconArrowLeft.draw(g, 0, row_y+triangleY, false);
							Fonts.drawString(prev, 0, Fonts.getSkinColor(0), (2 * MARGIN) + s_iconArrowLeft.getWidth(), row_y+triangleY, g);
						}
						
						if (all != null)
						{
							int allWidth = ((prev == null?m_width:m_width/2) - (MARGIN * 2) - s_iconArrowRight.getWidth());
							all = Fonts.getShortenString(all, allWidth, 0);
							// The arrow is pinned MARGIN from the right edge. The text is measured
							// after shortening and right-aligned just left of the arrow.
							s_iconArrowRight.draw(g, m_width - MARGIN-s_iconArrowRight.getWidth(), row_y+triangleY, false);
							Fonts.drawString(all, 0, Fonts.getSkinColor(0), m_width - (2 * MARGIN) - Fonts.getWidth(all, 0) - s_iconArrowRight.getWidth(), row_y+triangleY, g);
						}
					}
				}
				row_y += nFooterHeight;
			}
			if ((m_flags & FLAG_NO_INFO_AREA) == 0)
			{
				g.setColor((long) ResolutionSkinData.component_imagewidget_seperator_color);
				g.fillRect(0, row_y, m_width, 1);
				
				row_y += MARGIN;
				
				// Paint info text if needed
				bool showInfo = false;
				// A fixed string is always shown; per-image text is shown only while focus is not
				// on a footer button. With focus but no cell selected, the info area paints
				// whatever it last held.
				if ((m_flags & FLAG_FIXED_INFO_AREA_STRING) == FLAG_FIXED_INFO_AREA_STRING)
				{
					showInfo = true;
				}
				else if (m_selected && m_nSelection != m_selection_Footer && m_nSelection != m_selection_Footer_Prev)
				{
					showInfo = true;
				}
				if (showInfo)
				{
					// Dynamic text is loaded during paint. resize has already sized the area for
					// the tallest text, so the height stays m_maxInfoHeight whichever text is
					// loaded.
					if ((m_flags & FLAG_FIXED_INFO_AREA_STRING) == 0 && m_nSelection >= 0 && (m_flags & FLAG_INFO_IN_FOOTER) == 0)
					{
						// If it is a dynamic text display it
						m_infoArea.m_y = m_infoArea.m_origY;
						if (m_imageTexts[m_nSelection] != null)
						{
							m_infoArea.resetContent(m_imageTexts[m_nSelection], null);
						}
						m_infoArea.resize(m_infoArea.m_x, m_infoArea.m_y, m_infoArea.m_width, m_maxInfoHeight);
					}
					// Puts the info area below the rows drawn so far. The translate call subtracts
					// the current translation, so the graphics origin lands exactly on the info
					// area's x and y and it paints in its own coordinates.
					m_infoArea.m_y = m_y + row_y + MARGIN + m_infoArea.m_origY - m_origY;
					g.translate(m_infoArea.m_x - g.getTranslateX(), m_infoArea.m_y - g.getTranslateY());
					m_infoArea.paint(g);
				}
			}
		}
		
		/// <summary>
		/// The call key is not consumed by this widget.
		/// </summary>
		public override bool handleCallKey()
		{
			return false;
		}
		
		/// <summary>
		/// The delete key does nothing here.
		/// </summary>
		public override void  handleDeleteKey()
		{
		}
		
		/// <summary>
		/// Adds up the bands paint draws. With MARGIN 2, 2 rows of 60, no reduced skin, no header,
		/// a 16-pixel footer font and a 30-pixel info height with full spacing: 2+120+2+18+6+30 =
		/// 178. Before the first full resize m_maxInfoHeight is 0.
		/// </summary>
		public override int getPreferredHeight()
		{
			int headHeight = MARGIN + m_rows * m_thumb_cell_height;
			if (!ResolutionSkinData.REDUCE_IMAGE_WIDGET_SIZE)
			{
				headHeight += MARGIN;
			}
			if ((m_flags & FLAG_HEADER) == FLAG_HEADER)
			{
				headHeight += (Fonts.getHeight(2) + MARGIN);
			}
			if ((m_flags & FLAG_NO_FOOTER) == 0)
			{
				headHeight += Fonts.getHeight(0) + MARGIN;
			}
			if ((m_flags & FLAG_NO_INFO_AREA) == 0)
			{
				if (ResolutionSkinData.HALF_SPACE_AFTER_CLUSTER)
				{
					headHeight += 2 * MARGIN + m_maxInfoHeight;
				}
				else
				{
					headHeight += 3 * MARGIN + m_maxInfoHeight;
				}
			}
			
			return headHeight;
		}
		
		/// <summary>
		/// Makes the next resize measure again even when the width and height are unchanged, and
		/// passes the invalidation on to the info area.
		/// </summary>
		public override void  invalidateMe()
		{
			if (m_infoArea != null)
			{
				m_infoArea.invalidateMe();
			}
			m_recalcRequiured = true;
		}
		
		/// <summary>
		/// Width of the last full resize; together with m_height and m_recalcRequiured it lets
		/// resize skip measuring the info texts again.
		/// </summary>
		private int m_cachedWidth = 0;
		private bool m_recalcRequiured = false;
		
		public override void  resize(int x, int y, int width, int height)
		{
			// The height is grown by the font's y-offset correction first, and the adjusted value
			// is what the cache check compares and what the base class receives.
			height += Fonts.getYOffsetCorrection(0);
			
			// Resize Thumbs
			if (m_images != null && m_images.Length != 0)
			{
				// Thumbnails are sized on every call, including calls that return early, so values
				// from setThumbWidth and setThumbHeight apply at the next resize.
				for (int j = 0; j < m_images.Length; j++)
				{
					m_images[j].setHeight(m_thumb_height);
					m_images[j].setWidth(m_thumb_width);
				}
			}
			// A zero size returns before the cache is updated, so a later real size is still
			// measured.
			if (width == 0 || height == 0)
			{
				return ;
			}
			
			// Same width, same height and no pending invalidation: the info height is still valid.
			if (m_cachedWidth == width && m_height == height && !m_recalcRequiured)
			{
				return ;
			}
			
			base.resize(x, y, width, height);
			
			// Get new FTIControl sizes...
			if ((m_flags & FLAG_NO_INFO_AREA) == 0)
			{
				int maxInfoSize = 0;
				// Each text is loaded and laid out at the full width with height 10000, and the
				// largest preferred height is kept.
				if ((m_flags & FLAG_FIXED_INFO_AREA_STRING) == 0)
				{
					// With FLAG_INFO_IN_FOOTER the texts go to the footer, so maxInfoSize stays 0
					// and the info area reserves no text height.
					if ((m_flags & FLAG_INFO_IN_FOOTER) == 0 && m_imageTexts != null)
					{
						// Walking from the last text down to index 0 leaves the first non-null
						// text loaded in the info area when the loop ends.
						int i = m_imageTexts.Length;
						while (i-- > 0)
						{
							if (m_imageTexts[i] != null)
							{
								m_infoArea.resetContent(m_imageTexts[i], null);
							}
							m_infoArea.resize(x, y, width, 10000);
							
							maxInfoSize = System.Math.Max(maxInfoSize, m_infoArea.getPreferredHeight());
						}
					}
				}
				else
				{
					// A fixed string needs only one measurement.
					m_infoArea.resize(x, y, width, 10000);
					maxInfoSize = System.Math.Max(maxInfoSize, m_infoArea.getPreferredHeight());
				}
				m_maxInfoHeight = maxInfoSize;
				// Final layout at the measured height; paint keeps this height when it loads
				// dynamic texts.
				m_infoArea.resize(x, y, width, m_maxInfoHeight);
			}
			
			m_cachedWidth = width;
			m_recalcRequiured = false;
		}
		
		/// <summary>
		/// Runs a relayout at the current bounds, for example after changing thumbnail sizes.
		/// </summary>
		public virtual void  resize()
		{
			this.resize(m_x, m_y, m_width, m_height);
		}
		
		/// <summary>
		/// Builds the command list for the current selection, then appends the base commands. A
		/// cell with its own ids gets those ids resolved through PanelController; any other
		/// selected cell gets the select command. A footer button gets the all command if one is
		/// set, otherwise the select command. Full-selection mode offers m_linkCommand.
		/// </summary>
		public override Command[] getCommands()
		{
			Command m_command_ok = m_nSelection == SELECTION_NONE ? null : s_cmdOKSelect;
			Command[] commands = null;
			
			if ((m_flags & FLAG_FULL_SELECTION) == FLAG_FULL_SELECTION)
			{
				m_command_ok = m_linkCommand;
			}
			else if (m_nSelection >= 0 && m_nSelection < getNumSubItems())
			{
				if (m_commands != null && m_commands.Length > m_nSelection && m_commands[m_nSelection] != null)
				{
					int[] commandIds = (int[]) m_commands[m_nSelection];
					commands = new Command[commandIds.Length];
					int i = commandIds.Length;
					while (i-- > 0)
					{
						// Ids whose masked bits equal 65536 are resolved as CommandEx; all others
						// go through the plain id lookup.
						if ((commandIds[i] & 983040) == 65536)
						{
							CommandEx cmdEx = (CommandEx) PanelController.id2cmdEx(commandIds[i], 0);
							commands[i] = cmdEx;
						}
						else
						{
							commands[i] = PanelController.id2cmd(commandIds[i]);
						}
					}
				}
			}
			else if (m_nSelection == m_selection_Footer || m_nSelection == m_selection_Footer_Prev)
			{
				if (m_command_all != - 1)
				{
					m_command_ok = PanelController.id2cmd(m_command_all | 65536);
				}
			}
			
			// update ImageWidget commands
			Command[] iwCommands = base.getCommands();
			int iwCommandsSize = (iwCommands == null)?0:iwCommands.Length;
			
			// calculate array size for merge
			int commandsLength = (commands == null)?((m_command_ok == null)?0:1):commands.Length;
			Command[] highlightedCommands = new Command[commandsLength + iwCommandsSize];
			
			// add m_command_ok to the Commands et al if necessary
			if (commands == null && m_command_ok != null)
			{
				// A cell with an empty id array gives commandsLength 0, so neither branch adds
				// anything and m_command_ok is not offered.
				highlightedCommands[0] = m_command_ok;
			}
			else if (commandsLength > 0)
			{
				System.Array.Copy(commands, 0, highlightedCommands, 0, commandsLength);
			}
			
			// only append forward commands to the Commands if any are set
			if (iwCommandsSize > 0)
			{
				System.Array.Copy(iwCommands, 0, highlightedCommands, commandsLength, iwCommandsSize);
			}
			
			return highlightedCommands;
		}
		
		/// <summary>
		/// If this widget has a forward listener, the base class handles the command. Otherwise a
		/// type-5 command reports this widget to the parent layout's listener, and other commands
		/// go to the parent's forward listener. With no parent the command is dropped.
		/// </summary>
		public override void  commandAction(Command cmd, Displayable disp)
		{
			if (m_forwardCommandListener != null)
			{
				base.commandAction(cmd, disp);
				return ;
			}
			
			// Forward the command to parent
			Component parent = this.getParent();
			if (parent != null)
			{
				if (cmd.getCommandType() == 5)
				{
					if (parent is Layout)
					{
						ILayoutListener listener = ((Layout) parent).m_layoutListener;
						if (listener != null)
						{
							listener.componentAction(((Layout) parent), this);
						}
					}

					return ;
				}

                parent.m_forwardCommandListener.commandAction(cmd, disp);
			}
		}
		
		/// <summary>
		/// Null when the widget was built with FLAG_NO_INFO_AREA.
		/// </summary>
		public virtual FTIControl getInfoAreaControl()
		{
			return m_infoArea;
		}
		
		/// <summary>
		/// A cell returns its image's action id and a footer button returns the all or prev id;
		/// anything else falls back to the base class.
		/// </summary>
		public override int getActionId()
		{
			if (m_nSelection >= 0 && m_nSelection < getNumSubItems())
			{
				return m_actionsIDs[m_nSelection];
			}
			else if (m_nSelection == m_selection_Footer)
			{
				return m_actionID_all;
			}
			else if (m_nSelection == m_selection_Footer_Prev)
			{
				return m_actionID_prev;
			}
			return base.getActionId();
		}
		
		/// <summary>
		/// A cell returns its attribute and the all button returns the all attribute; other
		/// selections, including prev, fall back to the base class.
		/// </summary>
		public override System.Object getAttribute()
		{
			if (m_nSelection >= 0 && m_nSelection < getNumSubItems())
			{
				return m_attributes[m_nSelection];
			}
			else if (m_nSelection == m_selection_Footer)
			{
				return m_attribute_all;
			}
			return base.getAttribute();
		}
		
		/// <summary>
		/// Returns null for an index out of range or when no attributes were given.
		/// </summary>
		public virtual System.Object getAttribute(int idx)
		{
			if (m_attributes != null && idx >= 0 && idx < m_attributes.Length)
			{
				return m_attributes[idx];
			}
			return null;
		}
		
		public virtual System.Object[] getAttributes()
		{
			return m_attributes;
		}
		
		public virtual System.Object getAttributeAll()
		{
			return m_attribute_all;
		}
		
		/// <summary>
		/// Applied by the next selectSubItem call, which checks it and then discards it.
		/// </summary>
		public virtual void  setPreselectIndex(int index)
		{
			m_preselect = index;
		}
		
		public virtual void  setPreviousActionId(int id)
		{
			m_actionID_prev = id;
		}
		
		/// <summary>
		/// Loads a fixed string and images into the info area and sets FLAG_FIXED_INFO_AREA_STRING.
		/// paint then shows it whatever the selection, and resize measures only it. Nothing happens
		/// when there is no info area.
		/// </summary>
		public virtual void  setFixedInfoAreaString(System.String infoAreaString, ImageHolder[] infoAreaImages)
		{
			if ((m_flags & FLAG_NO_INFO_AREA) == 0)
			{
				m_infoArea.resetContent(infoAreaString, infoAreaImages);
				m_flags |= FLAG_FIXED_INFO_AREA_STRING;
				invalidate();
				m_infoArea.invalidate();
				this.resize(m_x, m_y, m_width, m_height);
			}
		}
		
		/// <summary>
		/// From now on getPreferredHeight and the cell positions include the header band; nothing
		/// here triggers a relayout.
		/// </summary>
		public virtual void  setHeaderText(System.String headerText)
		{
			m_flags |= FLAG_HEADER;
			m_headerText = headerText;
		}
		
		/// <summary>
		/// An index out of range returns 0, the same as an unmarked image.
		/// </summary>
		public virtual byte getImageState(int idx)
		{
			if (idx >= 0 && idx < m_imageStates.Length)
			{
				return m_imageStates[idx];
			}
			return 0;
		}
		
		/// <summary>
		/// Clearing the prev text hides and disables the whole footer, including any all button.
		/// Setting a text later clears neither flag and does not recompute the footer indexes.
		/// </summary>
		public virtual void  setPreviousText(System.String prev)
		{
			m_prevText = prev;
			if (m_prevText == null)
			{
				m_flags |= (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION);
			}
		}
		
		/// <summary>
		/// The index is checked against the state array; the command array is created on first use
		/// with one slot per image.
		/// </summary>
		public virtual void  setImageCommand(int idx, int[] commands)
		{
			if (idx >= 0 && idx < m_imageStates.Length)
			{
				if (m_commands == null)
				{
					m_commands = new System.Object[m_imageStates.Length];
				}
				m_commands[idx] = commands;
			}
		}
		
		/// <summary>
		/// Returns the live array, so changes the caller makes show at the next paint.
		/// </summary>
		public virtual byte[] getImageStates()
		{
			return m_imageStates;
		}
		
		public virtual ImageHolder getImageHolder(int idx)
		{
			if (idx >= 0 && idx < m_images.Length)
			{
				return m_images[idx];
			}
			return null;
		}
		
		/// <summary>
		/// Replaces the images without resizing the state array or the thumbnails. paint indexes
		/// both arrays with the same cell, so the state array must be at least as long.
		/// </summary>
		public virtual void  setImages(ImageHolder[] images)
		{
			m_images = images;
		}
		
		public virtual void  setImageState(int idx, byte state)
		{
			if (idx >= 0 && idx < m_imageStates.Length)
			{
				m_imageStates[idx] = state;
			}
		}
		
		/// <summary>
		/// Replaces the state array; its length becomes the bound for getImageState, setImageState
		/// and setImageCommand.
		/// </summary>
		public virtual void  setImageStates(byte[] states)
		{
			m_imageStates = states;
		}
		
		/// <summary>
		/// Counts states with the checked bit set, including those also marked uploaded; states
		/// {1,2,3} give 2.
		/// </summary>
		public virtual int getNumCheckedItems()
		{
			int nChecked = 0;
			if (m_imageStates != null)
			{
				for (int j = 0; j < m_imageStates.Length; j++)
				{
					if ((m_imageStates[j] & IMAGE_CHECKED) != 0)
					{
						nChecked++;
					}
				}
			}
			return nChecked;
		}
		
		/// <summary>
		/// Overwrites slot idx in each array long enough to hold it, without shifting other
		/// entries; each array is checked on its own.
		/// </summary>
		public virtual void  insertImage(int idx, ImageHolder image, System.Object attribute, byte state)
		{
			if (m_images != null && m_images.Length > idx)
			{
				m_images[idx] = image;
			}
			if (m_attributes != null && m_attributes.Length > idx)
			{
				m_attributes[idx] = attribute;
			}
			if (m_imageStates != null && m_imageStates.Length > idx)
			{
				m_imageStates[idx] = state;
			}
		}
		
		/// <summary>
		/// Takes effect at the next layout: resize applies thumbnail sizes again, and cell
		/// positions are computed again on every call.
		/// </summary>
		public virtual void  setThumbCellHeight(int thumbnailCellHeight)
		{
			m_thumb_cell_height = thumbnailCellHeight;
		}
		
		public virtual void  setThumbCellWidth(int thumbnailCellWidth)
		{
			m_thumb_cell_width = thumbnailCellWidth;
		}
		
		public virtual void  setThumbHeight(int thumbnailHeight)
		{
			m_thumb_height = thumbnailHeight;
		}
		
		public virtual void  setThumbWidth(int thumbnailWidth)
		{
			m_thumb_width = thumbnailWidth;
		}
		
		/// <summary>
		/// Returns this, so calls can be chained.
		/// </summary>
		public virtual ImageWidget setLinkCommand(Command cmd)
		{
			m_linkCommand = cmd;
			return this;
		}
		
		/// <summary>
		/// Releases each image; the array itself is kept.
		/// </summary>
		public override void  freeResources()
		{
			if (m_images != null)
			{
				for (int j = 0; j < m_images.Length; j++)
				{
					m_images[j].release();
				}
			}
		}
		
		public override object[] getImages()
		{
			return m_images;
		}
		
		/// <summary>
		/// Covers only the slots that hold an image, plus the footer buttons.
		/// </summary>
		public override object[] getSelectableSubItems()
		{
			return this.getSelectableSubItems(false);
		}
		
		//@parameter boolean fullGrid makes sense for painting on fullgrid with images missing
		private object[] getSelectableSubItems(bool fullGrid)
		{
			// Each entry is an int[7]: top y, bottom y, left x, right x, -1, the item's own index,
			// -1, with y in origin coordinates from m_origY. fullGrid counts every slot so paint
			// can draw empty ones; otherwise the slots stop at the image count.
			int nImages = fullGrid?(m_rows * m_cols):System.Math.Min(m_images == null?0:m_images.Length, m_rows * m_cols);
			
			// With no slots the result is empty, with no footer entries either, even if buttons
			// exist.
			if (nImages <= 0)
			{
				return new object[]{};
			}
			
			// Footer slots follow the cells at nImages and nImages+1. With fullGrid these can
			// differ from the footer selection indexes, which count only images.
			object[] subItems = new object[nImages + m_availButtons];
			
			int main_y = this.m_origY + MARGIN;
			
			if ((m_flags & FLAG_HEADER) == FLAG_HEADER)
			{
				main_y += Fonts.getHeight(2) + MARGIN;
			}
			
			int startx = 0;
			// Spreads the leftover width evenly between columns: width 240 with 3 columns of 70
			// gives floor(30/2) = 15.
			int wsep = (int) System.Math.Floor((double) (m_width - m_cols * m_thumb_cell_width) / (double) (m_cols - 1));
			
			// Centring mode swaps the gaps for a single left offset: the same 240 and 3×70 give
			// startx = floor(30/2) = 15, with the cells packed edge to edge.
			if ((m_flags & FLAG_CENTER_IMAGES_IF_EXCESS_SPACE) == FLAG_CENTER_IMAGES_IF_EXCESS_SPACE && wsep > 0)
			{
				wsep = 0;
				startx = (int) System.Math.Floor((double) (m_width - m_cols * m_thumb_cell_width) / 2);
			}
			
			for (int j = 0; j < m_rows; j++)
			{
				int colx = startx;
				for (int n = 0; n < m_cols; n++)
				{
					int curr = n + j * m_cols;
					if (curr >= nImages)
					{
						break;
					}
					if (n > 0)
					{
						if (wsep != 0)
							colx += wsep;
					}
					// With FLAG_INFO_IN_FOOTER the cell's bottom is extended by the footer font
					// height plus two margins.
					subItems[curr] = new int[]{main_y, main_y + m_thumb_cell_height + ((m_flags & FLAG_INFO_IN_FOOTER) == FLAG_INFO_IN_FOOTER?Fonts.getHeight(0) + (2 * MARGIN):0), colx, colx + m_thumb_cell_width, - 1, curr, - 1};
					colx += m_thumb_cell_width;
				}
				main_y += m_thumb_cell_height;
			}
			
			if (!ResolutionSkinData.REDUCE_IMAGE_WIDGET_SIZE)
			{
				main_y += MARGIN;
			}
			// Footer rows start after the grid and the optional margin, matching paint's row_y.
			if (m_availButtons > 0 && (m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
			{
				bool existsAllButton = m_allText != null && m_allText.Length != 0;
				bool existsPrevButton = m_prevText != null && m_prevText.Length != 0;
				if (existsAllButton && existsPrevButton)
				{
					// With both buttons, the all slot is the right half and prev is the left half,
					// matching the halos paint draws.
					subItems[nImages] = new int[]{main_y, main_y + Fonts.getHeight(0) + MARGIN, m_width / 2, m_width - MARGIN, - 1, nImages, - 1};
					subItems[nImages + 1] = new int[]{main_y, main_y + Fonts.getHeight(0) + MARGIN, MARGIN, m_width / 2, - 1, nImages + 1, - 1};
				}
				else
				{
					subItems[nImages] = new int[]{main_y, main_y + Fonts.getHeight(0) + MARGIN, MARGIN, m_width - MARGIN, - 1, nImages, - 1};
				}
			}
			return subItems;
		}
		
		/// <summary>
		/// Counts only cells, never footer buttons: the images, capped at the grid size, so 8
		/// images in a 3×2 grid give 6.
		/// </summary>
		public override int getNumSubItems()
		{
			return System.Math.Min(m_images == null?0:m_images.Length, m_rows * m_cols);
		}
		

		/// <summary>
		/// A pending preselect takes priority over index. It is applied if it names a cell or an
		/// enabled footer button, and the selection is cleared otherwise; then it is discarded,
		/// with no redraw and no command refresh.
		/// </summary>
		public override void  selectSubItem(int index)
		{
			if (m_preselect != SELECTION_NONE)
			{
				int maxSelIndex = System.Math.Min(m_images == null?0:m_images.Length, m_rows * m_cols) - 1;
				if ((m_preselect >= 0) && (m_preselect <= maxSelIndex))
					m_nSelection = m_preselect;
				else if (m_preselect == m_selection_Footer && (m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
					m_nSelection = m_selection_Footer;
				else if (m_preselect == m_selection_Footer_Prev && (m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0 && m_prevText != null)
					m_nSelection = m_selection_Footer_Prev;
				else
					m_nSelection = SELECTION_NONE;
				m_preselect = SELECTION_NONE;
				return ;
			}
			// Maps the index just past the cells to a footer index: the all button if it exists,
			// otherwise prev at getNumSubItems() - 1 + m_availButtons, which is the same number
			// when prev is the only button.
			if ((m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
			{
				if (m_allText != null && m_allText.Length > 0)
				{
					if (index == getNumSubItems())
					{
						// this is the first footer button
						index = m_selection_Footer;
					}
				}
				else if (m_prevText != null && m_prevText.Length > 0)
				{
					if (index == (getNumSubItems() - 1 + m_availButtons))
					{
						// this is the second and LAST footer button
						index = m_selection_Footer_Prev;
					}
				}
			}
			// Only a valid index updates the selection, refreshes commands and redraws; any other
			// index leaves the selection unchanged.
			if (index >= 0 && index < getNumSubItems())
			{
				m_nSelection = index;
				SkinManager.inst().invalidateCommands();
				SkinManager.inst().redrawControl(this);
			}
			else if (index == m_selection_Footer || index == m_selection_Footer_Prev)
			{
				if ((m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
				{
					m_nSelection = index;
					SkinManager.inst().invalidateCommands();
					SkinManager.inst().redrawControl(this);
				}
			}
		}
		
		public override int getSelectedSubItemIndex()
		{
			return m_nSelection;
		}
		
		/// <summary>
		/// Returns the item a navigation action moves to, or SELECTION_NONE to leave the widget; at
		/// the top or bottom grid edge it also sets m_nSelection to the first or last cell before
		/// leaving. Action 1 moves a row forward, 21 a row back, 19 one item back and 20 one item
		/// forward. Phones with two-way navigation remap 21 to 19 and 1 to 20.
		/// </summary>
		public override int getNextSubSelection(int subIndex, int keyCode, int gameAction)
		{
			// handling for 2W nav phones
			if (PhoneConstants.TwoWayNavigation)
			{
				if (gameAction == 21)
					gameAction = 19;
				else if (gameAction == 1)
					gameAction = 20;
			}
			
			int numSubItems = this.getNumSubItems();
			if (subIndex < numSubItems)
			{
				// grid item is selected
				if (gameAction == 1)
				{
					// Moving a row forward is capped at the last image: with 3 columns, 2 rows and
					// 5 images, cell 1 goes to min(4,4) = 4 and cell 2 goes to min(5,4) = 4.
					if (subIndex / m_cols < m_rows - 1)
						return System.Math.Min(subIndex + m_cols, numSubItems - 1);
					m_nSelection = numSubItems - 1;
					return SELECTION_NONE;
				}
				else if (gameAction == 21)
				{
					if (subIndex / m_cols > 0)
					{
						return subIndex - m_cols;
					}
					if (subIndex / m_cols == 0)
					{
						m_nSelection = 0;
						return SELECTION_NONE;
					}
				}
				else if (gameAction == 19)
				{
					if (subIndex > 0)
						return subIndex - 1;
				}
				else if (gameAction == 20)
				{
					// Stepping forward from the last cell returns getNumSubItems(), which
					// selectSubItem turns into a footer button.
					if (subIndex < getNumSubItems())
						return subIndex + 1;
				}
			}

			// info button is selected
			if (gameAction == 19)
			{
				// Moving back from the all button goes to prev when prev is enabled, otherwise to
				// the last cell; from prev it goes to the last cell.
				if (subIndex == m_selection_Footer)
				{
					if (m_prevText != null && m_prevText.Length > 0 && (this.m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
						return m_selection_Footer_Prev;
					return numSubItems - 1;
				}
				else if (subIndex == m_selection_Footer_Prev)
				{
					if (m_prevText != null && m_prevText.Length > 0)
						return numSubItems - 1;
				}
			}
			else
			{
				// info button is selected
				if (subIndex == m_selection_Footer_Prev && gameAction == 21)
				{
					// Action 21 from prev jumps to the first cell of the last row: with 3 columns
					// and 2 rows that is 3.
					return (m_rows - 1) * m_cols;
				}
				else if (gameAction == 1 && subIndex == m_selection_Footer && m_prevText != null && m_prevText.Length > 0 && (this.m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
				{
					// Action 1 from the all button leaves the widget when prev is enabled.
					return SELECTION_NONE;
				}
				else if (gameAction == 20 && subIndex == m_selection_Footer_Prev && m_allText != null && m_allText.Length > 0 && (this.m_flags & (FLAG_NO_FOOTER | FLAG_NO_FOOTER_SELECTION)) == 0)
				{
					// Action 20 from prev moves to the all button.
					return m_selection_Footer;
				}
			}
			
			return SELECTION_NONE;
		}

	}
	
	/// <summary>
	/// Named state-action codes plus a NO_RETURN_VALUE marker, held as static readonly ints on a
	/// struct with no instance members.
	/// </summary>
	public struct IStateHandler_Fields
	{
		public static readonly int STATEACTION_PUSHED = 0;
		public static readonly int STATEACTION_POPPED = 1;
		public static readonly int STATEACTION_REPLACED = 2;
		public static readonly int STATEACTION_RESET = 3;
		public static readonly int STATEACTION_CLEARED = 4;
		public static readonly int NO_RETURN_VALUE = - 1000;
	}
}
