/*
 * Draws a horizontal gap of a set height in a list, optionally with a line across it. The line can
 * be a two-row separator in the skin's top and bottom colors, a skin image tiled across the width
 * for the ticker and bubble styles, or a solid bar in m_lineColor. Each constructor first runs
 * InitBlock to take the line height and color from the skin, then init to fill in defaults,
 * enforce the separator minimum and load the shared style image. The setters return the same
 * instance so calls can be chained, and paint reads whatever values they left.
 */
using Graphics = javax.microedition.lcdui.Graphics;
using Image = javax.microedition.lcdui.Image;

/*
* The SpacerControl provides some convenience methods to create special styled
* visual gaps in lists.
*/
namespace com.yahoo.go.skinui
{
	public class SpacerControl:Component
	{
		internal const int MBOOSTER_MAX_INSTANCES = 50;
		
		/// <summary>
		/// Bit flags kept in m_spacer_flags; the spacer starts visible and not fixed.
		/// </summary>
		private const int SPACER_FLAG_VISIBLE = 1 << 1;
		private const int SPACER_FLAG_FIXED = 1 << 2;
		
		private int m_spacer_flags = SPACER_FLAG_VISIBLE;
		
		/// <summary>
		/// A value of -1 makes paint centre the line vertically; any other value is used directly
		/// as the line's y offset from the top.
		/// </summary>
		int m_lineOffset = -1;
		
		/// <summary>
		/// These are single bits, but paint and init compare the style with ==, so a combined value
		/// matches no special case and is drawn as a solid bar.
		/// </summary>
		public const int SPACER_STYLE_SOLIDLINE = 1;
		public const int SPACER_STYLE_SEPARATOR = 1 << 1;
		public const int SPACER_STYLE_TICKERLINE = 1 << 2;
		public const int SPACER_STYLE_BUBBLELINE = 1 << 3;
		
		int m_style;
		int m_height;
		int m_lineHeight;
		int m_lineColor;
		
		/// <summary>
		/// Shared by every instance and loaded only when the first spacer of that style is built.
		/// If it is still null, paint falls back to the solid bar.
		/// </summary>
		static Image s_image_ticker = null;
		static Image s_image_bubble = null;
		
		public const int SPACER_STANDARD_HEIGHT = 1;
		
		/// <summary>
		/// With no arguments the spacer gets ticker style and height SPACER_STANDARD_HEIGHT.
		/// </summary>
		public SpacerControl()
		{
			InitBlock();
			init(- 1, - 1);
		}
		
		public SpacerControl(int height)
		{
			InitBlock();
			init(- 1, height);
		}

		public SpacerControl(int style, int height)
		{
			InitBlock();
			init(style, height);
		}
		
		public virtual int getSpacerstyle()
		{
			return m_style;
		}

		public virtual SpacerControl setVisibility(bool val)
		{
			if (val)
			{
				m_spacer_flags |= SPACER_FLAG_VISIBLE;
			}
			else
			{
				m_spacer_flags &= ~ SPACER_FLAG_VISIBLE;
			}
			return this;
		}

		public virtual bool isVisible()
		{
			return (m_spacer_flags & SPACER_FLAG_VISIBLE) == SPACER_FLAG_VISIBLE;
		}

		public virtual SpacerControl setFixed(bool fixed_Renamed)
		{
			if (fixed_Renamed)
			{
				m_spacer_flags |= SPACER_FLAG_FIXED;
			}
			else
			{
				m_spacer_flags &= ~ SPACER_FLAG_FIXED;
			}
			return this;
		}

		public virtual bool isFixed()
		{
			return (m_spacer_flags & SPACER_FLAG_FIXED) == SPACER_FLAG_FIXED;
		}

		public override void paint(Graphics g)
		{
			if (isVisible())
			{
				// A height of zero or below draws nothing, even when the spacer is visible.
				if ((m_height <= 0))
				{
					return ;
				}
				if (m_style == SPACER_STYLE_SEPARATOR)
				{
					int offset;
					if (m_lineOffset == - 1)
					{
						// Centres the two rows using m_lineHeight. Example: height 10 and line
						// height 2 give offset 4, so rows 4 and 5 are filled.
						offset = (m_height - m_lineHeight) / 2;
					}
					else
					{
						offset = m_lineOffset;
					}
					g.setColor(ResolutionSkinData.spacercontrol_separator_top_color);
					g.fillRect(0, offset, m_width, 1);
					++offset;
					g.setColor(ResolutionSkinData.spacercontrol_separator_bottom_color);
					g.fillRect(0, offset, m_width, 1);
				}
				else
				{
					Image image = null;
					if (m_style == SPACER_STYLE_BUBBLELINE)
					{
						image = s_image_bubble;
					}
					else if (m_style == SPACER_STYLE_TICKERLINE)
					{
						image = s_image_ticker;
					}
					if (image != null)
					{
						int offset;
						if (m_lineOffset == - 1)
						{
							// The centring uses the image's own height. Example: height 12 with a
							// 4-pixel image gives offset 4.
							offset = (m_height - image.getHeight()) / 2;
						}
						else
						{
							offset = m_lineOffset;
						}
						SkinManager.lineRegion(g, image, 0, offset, m_width);
					}
					else
					{
						g.setColor(m_lineColor);
						int offset;
						if (m_lineOffset == - 1)
						{
							offset = (m_height - m_lineHeight) / 2;
						}
						else
						{
							offset = m_lineOffset;
						}
						g.fillRect(0, offset, m_width, m_lineHeight);
					}
				}
			}
		}
		
		public override bool isSelectable()
		{
			return false;
		}

		public virtual SpacerControl setHeight(int h)
		{
			m_height = h;
			// This repeats init's rule that a separator needs at least 2 rows so both colored
			// lines fit. addHeight does not apply this rule.
			if (m_style == SPACER_STYLE_SEPARATOR && m_height < 2)
			{
				m_height = 2;
			}
			return this;
		}

		public virtual SpacerControl setLineHeight(int lh)
		{
			m_lineHeight = lh;
			return this;
		}

		public virtual SpacerControl setLineColor(int color)
		{
			m_lineColor = color;
			return this;
		}

		public virtual SpacerControl setLineOffset(int offset)
		{
			m_lineOffset = offset;
			return this;
		}

		/// <summary>
		/// The height is not clamped here, so a negative h can bring m_height to zero or below, and
		/// paint then draws nothing.
		/// </summary>
		public virtual SpacerControl addHeight(int h)
		{
			m_height += h;
			return this;
		}

		public override int getPreferredHeight()
		{
			return m_height;
		}

		public override bool handleCallKey()
		{
			return false;
		}
		
		public override void handleDeleteKey()
		{
		}
		
		private void InitBlock()
		{
			m_lineHeight = ResolutionSkinData.WP_VisibleSpacer_Height;
			m_lineColor = ResolutionSkinData.panel_all_SeparatorSpacer_color;
		}
		
		/// <summary>
		/// A value of -1 for either argument picks the default. The separator check runs after the
		/// height is chosen, so the default height of 1 becomes 2 for a separator.
		/// </summary>
		private void init(int style, int height)
		{
			if (style != - 1)
			{
				m_style = style;
			}
			else
			{
				m_style = SPACER_STYLE_TICKERLINE;
			}
			if (height != - 1)
			{
				m_height = height;
			}
			else
			{
				m_height = SPACER_STANDARD_HEIGHT;
			}
			
			if (m_style == SPACER_STYLE_SEPARATOR)
			{
				if (m_height < 2)
				{
					m_height = 2;
				}
			}
			else if (m_style == SPACER_STYLE_BUBBLELINE)
			{
				if (s_image_bubble == null)
				{
					s_image_bubble = SkinManager.inst().getSkinImage(ResolutionSkinData.ticker_bubbleline);
				}
			}
			else if (m_style == SPACER_STYLE_TICKERLINE)
			{
				if (s_image_ticker == null)
				{
					s_image_ticker = SkinManager.inst().getSkinImage(ResolutionSkinData.ticker_line);
				}
			}
		}
	}
}
