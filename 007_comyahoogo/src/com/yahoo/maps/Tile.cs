using System;
using javax.microedition.lcdui;

namespace com.yahoo.maps
{
	///<summary>
	/// Tile and Tile Coordinate
	///</summary>	
	public class Tile
	{
		internal const int MBOOSTER_MAX_INSTANCES = 100;

		//set this fresh. this is the buffered and scaled image ready to screen
		public Image m_scaledImg;
		   
		//doing this to test if the tile got actually drawn on screen for this coord offset, else schedule a redraw for teh tile
		public bool drawn;
		public TileCoord tc;
		public volatile int screenX;
		public volatile int screenY;
		public bool m_belongsToGrid = true;
		public bool m_checkedInRMS = false;
		public bool m_processing=false, m_processingOverlay = false;

		public string m_name;
		private Image _img;

		public byte[] m_trafficOverlay = null;

		public Tile(TileCoord cord, string name)
		{
			m_name = name;
			this.tc = cord;
		}


		/// <summary>
		/// Assigning disposes the previous image. A reference read from img must not be used after
		/// a later assignment.
		/// </summary>
		public Image img
		{
			set
			{
				if (_img != null)
				{
					_img.Dispose();
				}
				_img = value;
			}
			get
			{
				return _img;
			}
		}


		public virtual void BlankImage()
		{
			img = null;
			drawn = false;
		}

		/// <summary>
		/// Reapplies any stored traffic overlay, so a refreshed base tile keeps its traffic.
		/// Clearing drawn forces a redraw.
		/// </summary>
		public virtual void SetImage(byte[] bytes)
		{
			lock(this)
			{
				img = Image.createImage(bytes, 0, bytes.Length);
				if (m_trafficOverlay != null)
				{
					setOverlay(m_trafficOverlay);
				}
				drawn = false;
			}
		}

		/// <summary>
		/// The overlay is stored even while no base image exists, so SetImage can apply it later.
		/// Base and overlay are drawn into a fixed 64x64 image. Any failure is swallowed and leaves
		/// the current image.
		/// </summary>
		public virtual void setOverlay(byte[] overlayBytes)
		{
			lock(this)
			{
				try
				{
					m_trafficOverlay = overlayBytes; //reusing this here	
					if (img != null)
					{
						Image overlayedTile = Image.createImage(64, 64);
						Graphics g = overlayedTile.getGraphics();
						Image imgOverlay = Image.createImage(overlayBytes, 0, overlayBytes.Length);
						g.drawImage(img, 0, 0, Graphics.TOP | Graphics.LEFT);
						g.drawImage(imgOverlay, 0, 0, Graphics.TOP | Graphics.LEFT);
						img = overlayedTile;
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
	}
}
