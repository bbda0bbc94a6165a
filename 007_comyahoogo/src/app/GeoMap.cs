using System;
using javax.microedition.lcdui;
using com.yahoo.maps;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The map model behind YMapComponent: a view of width x height pixels over the Mercator world
	/// of the current zoom level, centred on one point. Zoom levels are the MercatorProjection
	/// levels (1 is the closest, 18 the whole world) that the server also uses for its magLevel.
	/// The grid of 64x64 tiles under the view is kept so the map can draw them and the panel can
	/// take the centre tiles as its preview.
	/// </summary>
	public class GeoMap : ProviderListener
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		public const int TILE_SIZE = 64;
		public const int MIN_ZOOM = 1;
		public const int MAX_ZOOM = 18;

		private static int s_zoom = 3;

		private MercatorProjection m_proj;
		private GeoPoint m_center = null;
		private Point m_centerPxy = null;
		private int m_width;
		private int m_height;
		private Tile[] m_tiles = null;
		private int m_tileCols = 0;
		private int m_tileRows = 0;
		private bool m_gpsAttached = false;
		private bool m_followGPS = false;
		private YMapComponent m_owner;

		public GeoMap(YMapComponent owner, int width, int height, int zoom)
		{
			m_owner = owner;
			m_width = width;
			m_height = height;
			setZoom(zoom);
		}

		/// <summary>
		/// The zoom of the map on screen; the panel stores it with the centre when it hibernates.
		/// </summary>
		public static int getZoom()
		{
			return s_zoom;
		}

		public virtual void setZoom(int zoom)
		{
			if (zoom < MIN_ZOOM)
			{
				zoom = MIN_ZOOM;
			}
			else if (zoom > MAX_ZOOM)
			{
				zoom = MAX_ZOOM;
			}
			s_zoom = zoom;
			m_proj = new MercatorProjection(zoom, TILE_SIZE, TILE_SIZE);
			if (m_center != null)
			{
				init(m_center);
			}
		}

		public virtual void resize(int width, int height)
		{
			m_width = width;
			m_height = height;
			if (m_center != null)
			{
				init(m_center);
			}
		}

		/// <summary>
		/// Centres the map on center and rebuilds the tile grid under the view. A null or invalid
		/// point keeps the current centre.
		/// </summary>
		public virtual void init(GeoPoint center)
		{
			if (center == null || !center.isValid())
			{
				return;
			}
			m_center = center;
			m_centerPxy = m_proj.ll_to_pxy(center.m_lat, center.m_lon);
			buildTiles();
		}

		public virtual GeoPoint getCenterMapPoint()
		{
			return m_center;
		}

		/// <summary>
		/// Screen position of p relative to the top left of the view, or null without a centre.
		/// Mercator y grows to the north, the screen's y to the south.
		/// </summary>
		public virtual int[] toScreen(GeoPoint p)
		{
			if (m_centerPxy == null || p == null)
			{
				return null;
			}
			Point pxy = m_proj.ll_to_pxy(p.m_lat, p.m_lon);
			return new int[] { m_width / 2 + (pxy.x - m_centerPxy.x), m_height / 2 - (pxy.y - m_centerPxy.y) };
		}

		/// <summary>
		/// Map point under the screen position x, y of the view.
		/// </summary>
		public virtual GeoPoint toMapPoint(int x, int y)
		{
			if (m_centerPxy == null)
			{
				return null;
			}
			return m_proj.pxy_to_ll(m_centerPxy.x + (x - m_width / 2), m_centerPxy.y - (y - m_height / 2));
		}

		/// <summary>
		/// Moves the view by dx, dy screen pixels (positive dx to the east, positive dy to the
		/// south).
		/// </summary>
		public virtual void pan(int dx, int dy)
		{
			GeoPoint p = toMapPoint(m_width / 2 + dx, m_height / 2 + dy);
			if (p != null && p.isValid())
			{
				m_followGPS = false;
				init(p);
			}
		}

		private void buildTiles()
		{
			int left = m_centerPxy.x - m_width / 2;
			int top = m_centerPxy.y + m_height / 2;
			int firstCol = (int)Math.Floor((double)left / TILE_SIZE);
			int firstRow = (int)Math.Floor((double)top / TILE_SIZE);
			m_tileCols = (m_width + TILE_SIZE - 1) / TILE_SIZE + 1;
			m_tileRows = (m_height + TILE_SIZE - 1) / TILE_SIZE + 1;
			Tile[] tiles = new Tile[m_tileCols * m_tileRows];
			for (int r = 0; r < m_tileRows; r++)
			{
				for (int c = 0; c < m_tileCols; c++)
				{
					int col = firstCol + c;
					int row = firstRow - r;
					string name = s_zoom + "_" + col + "_" + row;
					Tile t = findTile(name);
					if (t == null)
					{
						t = new Tile(new TileCoord(col, row, 0, 0), name);
					}
					// Tile row is the Mercator row of its top edge; screen y grows downward.
					t.screenX = m_width / 2 + (col * TILE_SIZE - m_centerPxy.x);
					t.screenY = m_height / 2 - ((row + 1) * TILE_SIZE - m_centerPxy.y);
					tiles[r * m_tileCols + c] = t;
				}
			}
			m_tiles = tiles;
		}

		private Tile findTile(string name)
		{
			if (m_tiles != null)
			{
				for (int i = 0; i < m_tiles.Length; i++)
				{
					if (m_tiles[i] != null && m_tiles[i].m_name.Equals(name))
					{
						return m_tiles[i];
					}
				}
			}
			return null;
		}

		public virtual Tile[] getTiles()
		{
			return m_tiles;
		}

		/// <summary>
		/// The images of the tile under the centre and of its right neighbour, for the panel's
		/// preview. An entry is null while its tile has no image.
		/// </summary>
		public virtual object[] getCenterTiles()
		{
			if (m_tiles == null)
			{
				return null;
			}
			object[] result = new object[2];
			for (int i = 0; i < m_tiles.Length; i++)
			{
				Tile t = m_tiles[i];
				if (t.screenX <= m_width / 2 && t.screenX + TILE_SIZE > m_width / 2 && t.screenY <= m_height / 2 && t.screenY + TILE_SIZE > m_height / 2)
				{
					result[0] = t.img;
					if (i + 1 < m_tiles.Length && (i + 1) % m_tileCols != 0)
					{
						result[1] = m_tiles[i + 1].img;
					}
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Registers with the location provider; each valid fix then recentres the map while it
		/// follows the device.
		/// </summary>
		public virtual void attachGPSDevice()
		{
			m_followGPS = true;
			if (!m_gpsAttached)
			{
				m_gpsAttached = com.yahoo.go.skinui.Bufor.init(this);
			}
		}

		public virtual void detachGPSDevice()
		{
			if (m_gpsAttached)
			{
				com.yahoo.go.skinui.Bufor.deregister(this);
				m_gpsAttached = false;
			}
			m_followGPS = false;
		}

		public virtual void freeResources()
		{
			detachGPSDevice();
			if (m_tiles != null)
			{
				for (int i = 0; i < m_tiles.Length; i++)
				{
					m_tiles[i].BlankImage();
				}
			}
			m_tiles = null;
		}

		public virtual void providerDetected()
		{
		}

		public virtual void validLocationUpdated(LocationData ld)
		{
			if (m_followGPS)
			{
				init(new GeoPoint(ld.getLatitude(), ld.getLongitude(), ld.getCourse(), ld.getSpeed()));
				if (m_owner != null)
				{
					m_owner.invalidate();
				}
			}
		}

		public virtual void invaildLocationUpdated()
		{
		}

		public virtual void stateChanged(string State)
		{
		}
	}
}
