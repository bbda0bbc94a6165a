/*
 * Lazily turns one of three image sources into a drawable Image: raw bytes, an ImageLoader
 * callback, or a skin identifier. When none of them yields an image, a shared placeholder is used
 * instead (loading, browser or preview). Bits in m_flags decide whether release() may drop the
 * decoded image and the byte buffer, whether a shown placeholder triggers another load, whether
 * creation is retried, and whether the loaded size becomes the fixed size. draw, getImage,
 * getWidth and getHeight all go through requestImage. setLoadData resets the state so that the
 * next of those calls decodes the new bytes, and requestImageAndTestChanges forces that load and
 * reports whether a repaint or relayout is due. A forced width or height overrides the natural
 * size, cropping or centring the image when it is drawn.
 */
namespace com.yahoo.go.skinui
{
	//IMPORT
	using System;
	using System.Threading;
	using app;
	using app.protocol;
	using Image = javax.microedition.lcdui.Image;
	using Graphics = javax.microedition.lcdui.Graphics;
	
	public class ImageHolder
	{
		internal const int MBOOSTER_MAX_INSTANCES = 100;
		
		public const int FLAG_NONE_RELEASEABLE = 1;
		public const int FLAG_BUFFER_RELEASEABLE = 2;
		public const int FLAG_IMAGE_AVAILABLE = 4; // set if image is downloaded, do never set manually
		public const int FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN = 8;
		public const int FLAG_AUTO_RESIZE_AFTER_LOADING = 16;
		public const int FLAG_RETRY_ON_IMAGE_CREATION_FAILURE = 32;
		
		public const int NOT_AVAILABLE_NO_IMAGE = 0;
		public const int NOT_AVAILABLE_LOADING = 1;
		public const int NOT_AVAILABLE_BROWSER = 2;
		public const int NOT_AVAILABLE_PREVIEW = 3;
		public const int NOT_AVAILABLE_ALT_TEXT = 4;
		
		public const int ICON_OVERLAY_TOP_LEFT = 0;
		public const int ICON_OVERLAY_TOP_RIGHT = 1;
		public const int ICON_OVERLAY_BOTTOM_LEFT = 2;
		public const int ICON_OVERLAY_BOTTOM_RIGHT = 3;
		
		/// <summary>
		/// Placeholders are shared by all holders and created on first use under a lock on the
		/// type.
		/// </summary>
		private static Image m_NotAvailableImageLoading = null;
		private static Image m_NotAvailableImageBrowser = null;
		
		private ImageLoader m_Loader;
		private String m_Identifier;
		private byte[] m_ImageData;
		private Image m_Image;
		private Image m_PreviewImage = null;
		/// <summary>
		/// The default enables reloading, so a holder that shows a placeholder keeps trying to load
		/// its real image.
		/// </summary>
		private int m_flags = ImageHolder.FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN;
		private int m_NotAvailableType = NOT_AVAILABLE_LOADING;
		private String m_altText = null;
		/// <summary>
		/// A size of -1 means the size is still unknown; while it is negative, getWidth and
		/// getHeight trigger a load.
		/// </summary>
		private int m_Width = -1;
		private int m_Height = -1;
		/// <summary>
		/// A forced size above 0 overrides the natural size in getWidth, getHeight and draw.
		/// </summary>
		private int m_forcedHeight = -1;
		private int m_forcedWidth = -1;
		/// <summary>
		/// Offsets of -1 mean the whole image is drawn. Only the sub-region constructor sets them.
		/// </summary>
		private int m_xOffset = -1;
		private int m_yOffset = -1;
		private String m_infoText;
		private Object m_UserData = null;
		private bool m_drawOutline = false;
		private int m_outlineWidth = 0;
		private int m_outlineColor = 0;
		
		private ImageHolder mIconOverlay = null;
		private int mIconOverlayPosition;
		
		public ImageHolder(String identifier)
		{
			m_Identifier = identifier;
		}
		
		public ImageHolder(byte[] imageData)
		{
			m_ImageData = imageData;
		}
		
		public ImageHolder(byte[] imageData, bool imageNotReleaseable)
		{
			m_ImageData = imageData;
			if (imageNotReleaseable)
			{
				m_flags |= FLAG_NONE_RELEASEABLE;
			}
		}
		
		public ImageHolder(byte[] imageData, int width, int height)
		{
			m_ImageData = imageData;
			m_Width = width;
			m_Height = height;
		}
		
		/// <summary>
		/// An image wrapped directly is marked not releasable and available, so release() never
		/// drops it.
		/// </summary>
		public ImageHolder(Image img)
		{
			m_Image = img;
			if (m_Image != null)
			{
				m_Width = m_Image.getWidth();
				m_Height = m_Image.getHeight();
				m_flags |= FLAG_NONE_RELEASEABLE | FLAG_IMAGE_AVAILABLE;
			}
		}
		
		public ImageHolder(Image img, int x, int y, int w, int h)
		{
			m_Image = img;
			if (m_Image != null)
			{
				m_Width = m_Image.getWidth();
				m_Height = m_Image.getHeight();
				
				// An origin outside the image resets to 0, and the size is clipped to what
				// remains. For example, a 100-wide image with x = 80 and w = 40 gives a width of
				// 20.
				if (x > m_Width || x < 0)
					x = 0;
				if (y > m_Height || y < 0)
					y = 0;
				
				m_Width = (m_Width - x >= w) ? w : (m_Width - x);
				m_Height = (m_Height - y >= h) ? h : (m_Height - y);
				
				m_xOffset = x;
				m_yOffset = y;
				
				m_flags |= FLAG_NONE_RELEASEABLE | FLAG_IMAGE_AVAILABLE;
			}
		}
		
		private Image getNotAvailableImage(int imageType)
		{
			// A preview request falls back to the loading placeholder when no preview image was
			// decoded.
			if (imageType == NOT_AVAILABLE_PREVIEW)
			{
				if (m_PreviewImage == null)
					return getNotAvailableImageStatic(NOT_AVAILABLE_LOADING);
				else
					return m_PreviewImage;
			}
			else
				return getNotAvailableImageStatic(imageType);
		}
		
		/// <summary>
		/// Returns null for the NO_IMAGE and ALT_TEXT types and for unknown types, and also when
		/// loading the skin image throws.
		/// </summary>
		private static Image getNotAvailableImageStatic(int imageType)
		{
			lock (typeof(ImageHolder))
			{
				try
				{
					if (imageType == NOT_AVAILABLE_LOADING)
					{
						if (m_NotAvailableImageLoading == null)
						{
							m_NotAvailableImageLoading = SkinManager.skinImage("no_image.png");
						}
						return m_NotAvailableImageLoading;
					}
					else if (imageType == NOT_AVAILABLE_BROWSER)
					{
						if (m_NotAvailableImageBrowser == null)
						{
							m_NotAvailableImageBrowser = SkinManager.skinImage("no_image_browser.png");
						}
						return m_NotAvailableImageBrowser;
					}
				}
				catch (System.Exception)
				{
					//NOOP
				}
			}
			
			return null;
		}
		
		public virtual void  setNotAvailableImageType(int type)
		{
			m_NotAvailableType = type;
		}
		
		public virtual void  setNotAvailableTypeAltText(String altText)
		{
			m_NotAvailableType = NOT_AVAILABLE_ALT_TEXT;
			m_altText = altText;
		}
		
		public virtual void  setNotAvailableNoImage()
		{
			m_NotAvailableType = NOT_AVAILABLE_NO_IMAGE;
		}
		
		public virtual void  setHeight(int height)
		{
			m_forcedHeight = height;
		}
		
		public virtual void  setWidth(int width)
		{
			m_forcedWidth = width;
		}
		
		private void  requestImage()
		{
			Image notAvailableImage = getNotAvailableImage(m_NotAvailableType);
			// A load is attempted only when there is no image yet, or when a placeholder is shown
			// and the reload flag is set.
			if (m_Image == null || (m_Image == notAvailableImage && ((m_flags & FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN) != 0)))
			{
				// With the retry flag set, retries starts at 2 and the loop runs twice; without
				// it, the loop runs once.
				int retries = ((m_flags & FLAG_RETRY_ON_IMAGE_CREATION_FAILURE) != 0) ? 2 : 1;
				while (--retries >= 0)
				{
					try
					{
						// Sources are tried in order: bytes, then the loader, then the skin
						// identifier. The loader may fill in m_Image or m_ImageData on this
						// holder. An empty byte array produces no image and throws nothing.
						if (m_ImageData != null)
						{
							if (m_ImageData.Length != 0)
							{
								m_Image = Image.createImage(m_ImageData, 0, m_ImageData.Length);
							}
						}
						else if (m_Loader != null)
						{
							m_Loader.loadImage_func(this);
							if ((m_Image == null) && (m_ImageData != null && m_ImageData.Length != 0))
							{
								m_Image = Image.createImage(m_ImageData, 0, m_ImageData.Length);
							}
						}
						else if (m_Identifier != null && m_Identifier.Length != 0)
						{
							m_Image = SkinManager.skinImage(m_Identifier);
						}
					}
					catch (System.Exception)
					{
						// With the retry flag set, a failed creation is followed by garbage
						// collection and a 200 ms pause before the next pass. Without the flag,
						// continue ends the loop because no passes remain.
						if ((m_flags & FLAG_RETRY_ON_IMAGE_CREATION_FAILURE) != 0)
						{
							Runtime.getRuntime().gc();
							try
							{
								WMUtils.Sleep(200);
							}
							catch (System.Threading.ThreadInterruptedException)
							{
							}
						}
						continue;
					}
					// Any pass that does not throw ends the loop, even one that produced no image.
					break;
				}
				if (m_Image != null)
				{
					m_Width = m_Image.getWidth();
					m_Height = m_Image.getHeight();
					
					// Auto-resize pins the forced size to the loaded size, except when a
					// placeholder is showing that will still be replaced by a reload.
					if ((m_flags & FLAG_AUTO_RESIZE_AFTER_LOADING) != 0)
					{
						if ((m_Image != notAvailableImage) || ((m_flags & FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN) == 0))
						{
							m_forcedHeight = m_Height;
							m_forcedWidth = m_Width;
						}
					}
					
					// also as long as the notAvailableImage returned one more time, don't consider it as available
					if (m_Image != notAvailableImage)
					{
						m_flags |= FLAG_IMAGE_AVAILABLE;
					}
					
					// Once the bytes are decoded, the buffer is dropped whenever either
					// releasability flag is set.
					if (((m_flags & ImageHolder.FLAG_NONE_RELEASEABLE) != 0) || ((m_flags & ImageHolder.FLAG_BUFFER_RELEASEABLE) != 0))
					{
						// not required anymore, so make it releasable to GC
						m_ImageData = null;
					}
				}
				else if (notAvailableImage != null)
				{
					// The placeholder's own size becomes the holder's size, so layout uses the
					// placeholder's dimensions until the real image arrives.
					m_Image = notAvailableImage;
					m_Width = m_Image.getWidth();
					m_Height = m_Image.getHeight();
					// Only available images should carry the available flag, so loading is retried next time.
					m_flags &= ~FLAG_IMAGE_AVAILABLE;
				}
			}
		}
		
		public virtual void  setLoadData(byte[] imageData, bool releaseable)
		{
			if (m_Image != null && m_Image == getNotAvailableImage(m_NotAvailableType))
			{
				// reset image size since we will (likely) reload a new image on the next requestImage()
				m_Width = -1;
				m_Height = -1;
			}
			m_ImageData = imageData;
			// Clearing the image and the preview makes the next requestImage decode the new bytes
			// rather than keep the old image.
			m_Image = null;
			m_PreviewImage = null;
			
			// reset available flag as well as image not releaseable flag to note that
			// the image needs to be reloaded
			m_flags &= ~(ImageHolder.FLAG_IMAGE_AVAILABLE | ImageHolder.FLAG_NONE_RELEASEABLE);
			
			if (releaseable)
			{
				// when reloading, set data to be releasable again
				m_flags |= ImageHolder.FLAG_BUFFER_RELEASEABLE;
			}
			else
			{
				// we don't have a releaseable buffer
				m_flags &= ~ImageHolder.FLAG_BUFFER_RELEASEABLE;
			}
		}
		
		/// <summary> Returns a value which specifies whether the image changed which in turn usually
		/// indicates that it has to be repainted.
		/// 
		/// Usually, setting the image data calls setLoadData to reset the image and only
		/// loads it when the image should be shown the next time. So the first time the image is
		/// shown, it will be a not available image which can't be shown for a longer time until the
		/// new image is available. This method forces the image to be loaded.
		/// 
		/// </summary>
		/// <returns>
		/// 0 = image doesn't changed, 1 = image changed, 2 = image changed and the size (width/height) changed
		/// </returns>
		public virtual int requestImageAndTestChanges()
		{
			int ret = 0;
			
			// store current size
			int width = m_Width;
			// The effective size is the forced size when it is above 0, otherwise the natural
			// size. The same rule is applied again after loading so both sizes are compared alike.
			if (m_forcedWidth > 0)
				width = m_forcedWidth;
			int height = m_Height;
			if (m_forcedHeight > 0)
				height = m_forcedHeight;
			
			// Because && binds tighter than ||, the test is: size unknown, or (reload flag set and
			// a placeholder shown).
			if (m_Width < 0 || m_Height < 0 || (m_flags & ImageHolder.FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN) != 0 && m_Image == getNotAvailableImage(m_NotAvailableType))
			{
				// image needs to be loaded

				// save reference to old image to test if this changed afterwards
				Image oldimg = m_Image;
				byte[] oldimgdata = m_ImageData;

				requestImage();
				
				// Compares references only. A new buffer counts as a change even if its content is
				// identical.
				if (oldimg != m_Image || oldimgdata != m_ImageData)
				{
					ret = 1;
				}
			}
			
			// test size
			int newwidth = m_Width;
			if (m_forcedWidth > 0)
				newwidth = m_forcedWidth;
			// Height is compared only when the width is unchanged. For example, a 16x16
			// placeholder replaced by a 40x30 image returns 2.
			if (width != newwidth)
			{
				ret = 2;
			}
			else
			{
				int newheight = m_Height;
				if (m_forcedHeight > 0)
					newheight = m_forcedHeight;
				if (height != newheight)
				{
					ret = 2;
				}
			}
			
			return ret;
		}
		
		public virtual void  draw(Graphics g, int x, int y, bool selected)
		{
			draw(g, x, y, selected, null);
		}
		
		public virtual void  draw(Graphics g, int x, int y, bool selected, int[] transparancy)
		{
			// Loading happens first, so the size and image used below reflect any new data.
			requestImage();
			
			if (m_infoText != null)
			{
				// The info text is centred horizontally with rounding and sits in a band of one
				// font-1 line at the bottom of the holder. The band is filled with a background
				// only when unselected.
				int xI = x + (int) ((getWidth() - Fonts.getWidth(m_infoText, 1)) / 2.0 + 0.5);
				int yI = y + (getHeight() - Fonts.getHeight(1));
				
				if (!selected)
				{
					g.setColor(ResolutionSkinData.panel_all_header_background_color);
					g.fillRect(x, yI, getWidth(), Fonts.getHeight(1));
				}
				
				Fonts.drawString(m_infoText, 1,
				                 Fonts.getSkinColor(3),
				                 xI, yI, g);
			}
			
			// Alt text is shown only when there is no image at all. For the ALT_TEXT type the
			// placeholder is null, so m_Image stays null until a real image loads.
			if ((m_altText != null) && (m_Image == null))
			{
				int xI = x + (int) ((getWidth() - Fonts.getWidth(m_altText, 2)) / 2.0);
				int yI = y + (int) ((getHeight() - Fonts.getHeight(2)) / 2.0);
				
				g.setColor(ResolutionSkinData.panel_all_header_background_color);
				g.fillRect(x, y, getWidth(), getHeight());
				
				Fonts.drawString(m_altText, 2,
				                 -1, 
				                 xI, yI, g);
			}

			if (m_Image != null)
			{
				int maxImageHeight = m_Image.getHeight();
				int maxImageWidth = m_Image.getWidth();
				
				int imageWidth = maxImageWidth;
				int imageHeight = maxImageHeight;
				
				int sx = 0;
				int sy = 0;
				
				int dx = x;
				int dy = y;
				
				// For a sub-region, the stored size and offsets define the source rectangle inside
				// the full image.
				if (m_xOffset > -1 || m_yOffset > -1)
				{
					imageHeight = m_Height;
					imageWidth = m_Width;
					sx = m_xOffset;
					sy = m_yOffset;
				}
				
				// A forced width larger than the image centres it by moving the destination. A
				// smaller one crops the image centrally. For example, an image 60 wide with a
				// forced width of 40 gives sx += 10 and a width of 40, while a forced width of 80
				// gives dx += 10.
				if (m_forcedWidth > imageWidth)
				{
					// feste Bildbreite, X-Position zentrieren
					dx += (m_forcedWidth - imageWidth) / 2;
				}
				else if (m_forcedWidth > 0)
				{
					// statische Breite, Offsets beachten
					sx += (imageWidth - m_forcedWidth) / 2;
					imageWidth = m_forcedWidth;
				}
				
				if (m_forcedHeight > imageHeight)
				{
					// feste Bildhoehe, Y-Position zentrieren (Infotext entsprechend beachten und in der Groesse abziehen)
					if (m_infoText != null)
					{
						// The info text line is subtracted so that the image is centred in the
						// space above the text band.
						dy += (m_forcedHeight - imageHeight - Fonts.getHeight(1)) / 2;
					}
					else
					{
						dy += (m_forcedHeight - imageHeight) / 2;
					}
				}
				else if (m_forcedHeight > 0)
				{
					// statische Hoehe, Offsets beachten
					sy += (imageHeight - m_forcedHeight) / 2;
					imageHeight = m_forcedHeight;
				}
				
				Image img = null;
				
				// advertisements (banner ads and content ads) draw an overlay transparency
				// m_Image is originally from the skin image, not a new instance, so will not have any impact on skin image!
				if (transparancy != null)
				{
					// Only the chosen source region is blended, using the three transparency
					// values in order.
					img = SkinManager.blendImage(m_Image, sx, sy, imageWidth, imageHeight,
					                             transparancy[0], transparancy[1], transparancy[2]);
				}
				else
				{
					img = m_Image;
				}
				
				SkinManager.drawRegion(g, img, sx, sy, imageWidth, imageHeight, dx, dy);
				
				if (m_drawOutline)
				{
					g.setColor(m_outlineColor);
					// Each pass draws a rectangle inset by i pixels, so the outline grows inward
					// and stays inside the drawn image.
					for (int i = 0; i < m_outlineWidth; i++)
					{
						g.drawRect(dx + i, dy + i, imageWidth - 1 - 2 * i, imageHeight - 1 - 2 * i);
					}
				}

				// icons overlay
				if (mIconOverlay != null)
				{
					// The overlay is placed against this holder's getWidth and getHeight, which
					// means the forced size when one is set. It starts from the original x and y
					// rather than the centred dx and dy, and is always drawn unselected with the
					// same transparency.
					if (mIconOverlayPosition == ICON_OVERLAY_TOP_RIGHT ||
					    mIconOverlayPosition == ICON_OVERLAY_BOTTOM_RIGHT)
						x += getWidth() - mIconOverlay.getWidth();
					if (mIconOverlayPosition == ICON_OVERLAY_BOTTOM_LEFT ||
					    mIconOverlayPosition == ICON_OVERLAY_BOTTOM_RIGHT)
						y += getHeight() - mIconOverlay.getHeight();
					
					mIconOverlay.draw(g,
					                  x, y,
					                  false,
					                  transparancy);
				}
			}
		}
		
		/// <summary>
		/// Sets the natural size without loading. Negative values make the next getWidth or
		/// getHeight call load the image.
		/// </summary>
		public virtual void  setImageSize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
		
		public virtual int getWidth()
		{
			if (m_forcedWidth > 0)
				return m_forcedWidth;
			
			// Reading the width may trigger a load, with the same condition as in
			// requestImageAndTestChanges.
			if (m_Width < 0 || (m_flags & ImageHolder.FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN) != 0 && m_Image == getNotAvailableImage(m_NotAvailableType))
				requestImage();
			
			return m_Width;
		}
		
		public virtual int getForcedWidth()
		{
			return m_forcedWidth;
		}
		
		public virtual int getHeight()
		{
			if (m_forcedHeight > 0)
				return m_forcedHeight;
			
			if (m_Height < 0 || (m_flags & ImageHolder.FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN) != 0 && m_Image == getNotAvailableImage(m_NotAvailableType))
				requestImage();
			
			return m_Height;
		}
		
		public virtual int getForcedHeight()
		{
			return m_forcedHeight;
		}
		
		public virtual void  setIdentifier(String identifier)
		{
			m_Identifier = identifier;
		}
		
		public virtual String getIdentifier()
		{
			return m_Identifier;
		}
		
		public virtual void  setUserData(Object obj)
		{
			m_UserData = obj;
		}
		
		public virtual Object getUserData()
		{
			return m_UserData;
		}
		
		public virtual Image getImage()
		{
			requestImage();
			return m_Image;
		}
		
		public virtual bool isImageAvailable()
		{
			return !((m_flags & FLAG_IMAGE_AVAILABLE) == 0);
		}
		
		public virtual void  release()
		{
			// The decoded image is dropped only when it is releasable and is a real image.
			// Placeholders never carry the available flag, so they are kept. After the byte buffer
			// is dropped, the next load can only come from the loader or the identifier.
			if (((m_flags & FLAG_NONE_RELEASEABLE) == 0) && ((m_flags & FLAG_IMAGE_AVAILABLE) != 0))
			{
				m_Image = null;
				m_flags &= ~FLAG_IMAGE_AVAILABLE;
			}
			
			if ((m_flags & FLAG_BUFFER_RELEASEABLE) != 0)
			{
				m_ImageData = null;
			}
			
			if (mIconOverlay != null)
				mIconOverlay.release();
		}
		
		public virtual void  setInfoText(String infoText)
		{
			m_infoText = infoText;
		}
		
		public virtual String getInfoText()
		{
			return m_infoText;
		}
		
		public virtual void  setInsideOutline(int outlineWidth, int color)
		{
			// A value of -1 for either the width or the colour turns the outline off.
			if (outlineWidth == -1 || color == -1)
			{
				m_drawOutline = false;
			}
			else
			{
				m_drawOutline = true;
				m_outlineColor = color;
				m_outlineWidth = outlineWidth;
			}
		}
		
		public virtual void  setLoader(ImageLoader loader)
		{
			m_Loader = loader;
		}
		
		public virtual void  setRetryOnImageCreationFailure(bool val)
		{
			if (val)
				m_flags |= FLAG_RETRY_ON_IMAGE_CREATION_FAILURE;
			else
				m_flags &= ~FLAG_RETRY_ON_IMAGE_CREATION_FAILURE;
		}
		
		public virtual void  setImageNotReleaseable(bool val)
		{
			if (val)
				m_flags |= FLAG_NONE_RELEASEABLE;
			else
				m_flags &= ~FLAG_NONE_RELEASEABLE;
		}
		
		public virtual void  setReloadImageIfNotAvailableShown(bool val)
		{
			if (val)
				m_flags |= FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN;
			else
				m_flags &= ~FLAG_RELOAD_IMAGE_IF_NOT_AVAILABLE_SHOWN;
		}
		
		public virtual void  setAutoResizeAfterLoading(bool val)
		{
			if (val)
				m_flags |= FLAG_AUTO_RESIZE_AFTER_LOADING;
			else
				m_flags &= ~FLAG_AUTO_RESIZE_AFTER_LOADING;
			
		}
		
		public virtual void  setPreviewData(Object data)
		{
			byte[] imgdata = null;
			
			// A string is used as a cache key: first at the list-square size, then at the
			// mini-thumb size. A failure to decode the preview is ignored.
			if (data is String)
			{
				AbstractManager.ImageItem1 img = new AbstractManager.ImageItem1((String) data);
				
				// get preview image from memory
				imgdata = IconManager.checkForCachedImageData(img, true,
				                                              ResolutionSkinData.Width_LISQ, 
				                                              ResolutionSkinData.Height_LISQ, 
				                                              true);
				if (imgdata == null)
				{
					imgdata = IconManager.checkForCachedImageData(img, true,
					                                              ResolutionSkinData.Icon_Width_MiniThumb, 
					                                              ResolutionSkinData.Icon_Height_MiniThumb,
					                                              false);
				}
			}
			else if (data is byte[])
			{
				imgdata = (byte[]) data;
			}
			
			if (imgdata != null && imgdata.Length != 0)
			{
				try
				{
					m_PreviewImage = Image.createImage(imgdata, 0, imgdata.Length);
				}
				catch (System.Exception)
				{
					//NOOP
				}
			}

			// The type becomes PREVIEW even when no preview was decoded, in which case the loading
			// placeholder is shown.
			m_NotAvailableType = NOT_AVAILABLE_PREVIEW;
		}

		public static int getMaxOverlayWidth()
		{
			// The maximum overlay width is the width of a sample label in font 1 plus 2 pixels.
			return Fonts.getWidth("5.5 km", 1) + 2;
		}
		public virtual void  setIconOverlay(ImageHolder icon, int position)
		{
			mIconOverlay = icon;
			mIconOverlayPosition = position;
		}
		
		public virtual bool hasIconOverlay()
		{
			return (mIconOverlay != null);
		}
		
	} // end class ImageHolder

}
