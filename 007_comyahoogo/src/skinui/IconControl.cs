/*
 * Draws one ImageHolder centred inside the control's bounds, after an optional ads background and
 * the selection frame. The flags passed to the constructor decide two things: whether the control
 * can be selected, and whether the ads background is painted. The preferred size comes from the
 * holder's size plus the margins. The height query loads the image and then releases it again, so
 * measuring a control does not keep its decoded image in memory.
 */
namespace com.yahoo.go.skinui
{
	//IMPORT
	using Image = javax.microedition.lcdui.Image;
	using Graphics = javax.microedition.lcdui.Graphics;
	
	/// <summary> This class is UI component which displays a single image centered. </summary>
	public class IconControl:Component
	{
		/// <summary> This method draws image to the given x, y coordinate
		/// </summary>
		public override void  paint(Graphics g)
		{
			// The ads background is painted only while the control is unselected. It is drawn
			// before the selection frame so that the frame stays on top.
			if (((m_iconCtrlFlags & IconControl.ICON_FLAG_ADS) != 0) && (!m_selected))
			{
				g.setColor(ResolutionSkinData.ads_background_color);
				g.fillRect(0, 0, m_width, m_height);
			}
			
			paintSelectionFrame(g);
			
			int wIL;
			int hIL;
			
			if (m_imgHolder == null)
			{
				wIL = (ResolutionSkinData.Width_LISQ >= m_width)?(m_width - 2):ResolutionSkinData.Width_LISQ;
				hIL = (ResolutionSkinData.Height_LISQ >= m_height)?(m_height - 2):ResolutionSkinData.Height_LISQ;
				int xIL = (m_width - wIL) / 2;
				int yIL = (m_height - hIL) / 2;
			}
			else
			{
				Image img = m_imgHolder.getImage();
				
				// An odd leftover pixel goes to the left and top offset. For example, width 50,
				// side margins 2 and 2 and an image 41 wide give leftMargin1 = 5 and x = 2 + 2 + 1
				// = 5.
				int topMargin1 = m_height - m_imgHolder.getHeight();
				int leftMargin1 = m_width - m_leftMargin - m_rightMargin - m_imgHolder.getWidth();
				
				int x = m_leftMargin + (leftMargin1 / 2) + (leftMargin1 % 2);
				int y = (topMargin1 / 2) + (topMargin1 % 2);
				
				m_imgHolder.draw(g, x, y, m_selected);
			}
		}
		
		public override int getPreferredWidth()
		{
			if (m_imgHolder == null)
			{
				return m_leftMargin + m_rightMargin;
			}
			
			return (m_imgHolder.getWidth() + m_leftMargin + m_rightMargin);
		}
		
		public override int getPreferredHeight()
		{
			int height = ResolutionSkinData.Height_LISQ;
			if (m_imgHolder != null)
			{
				height = m_imgHolder.getHeight();
				// getHeight may have triggered a load, so the holder is released afterwards; it
				// keeps the image only if it is marked not releasable.
				m_imgHolder.release();
			}
			
			// Only selectable controls reserve one IMAGE_MARGIN above and one below the image.
			if ((m_iconCtrlFlags & IconControl.UNSELECTABLE) == 0)
				height +=  (2 * ResolutionSkinData.IMAGE_MARGIN);
			
			height += (m_topMargin + m_bottomMargin);
			
			return height;
		}
		
		public virtual bool isAdvertisement()
		{
			return !((m_iconCtrlFlags & IconControl.ICON_FLAG_ADS) == 0);
		}
		
		public virtual bool isImageAvailable()
		{
			bool ret = false;
			if (m_imgHolder != null)
			{
				// getImage forces a load attempt so that the available flag is current before it
				// is read. The image is then released again.
				m_imgHolder.getImage();
				ret = m_imgHolder.isImageAvailable();
				m_imgHolder.release();
			}
			
			return ret;
		}
		
		public override void  focused(Component source)
		{
			// Focus is handed straight back and the control is redrawn.
			releaseFocus();
			SkinManager.inst().redrawControl(this);
		}
		
		public override bool isSelectable()
		{
			return ((m_iconCtrlFlags & IconControl.UNSELECTABLE) == 0);
		}
		public override bool handleCallKey()
		{
			return (false);
		}
		public override void  handleDeleteKey()
		{
		}
		
		public override object[] getImages()
		{
			object[] imgs = new object[1];
			imgs[0] = m_imgHolder;
			return imgs;
		}
		
		internal const int MBOOSTER_MAX_INSTANCES = 100;
		public const int UNSELECTABLE = 0x0001;
		public const int ICON_FLAG_ADS = 0x0008; // draw ads background when not selected
		
		private ImageHolder m_imgHolder;
		
		public virtual void  setImage(ImageHolder holder)
		{
			m_imgHolder = holder;
		}
		
		public virtual ImageHolder getImage()
		{
			return m_imgHolder;
		}
		
		private int m_iconCtrlFlags = 0;
		public IconControl(ImageHolder holder, int flags)
		{
			m_imgHolder = holder;
			m_iconCtrlFlags = flags;
		}
	} // end class IconControl
}
