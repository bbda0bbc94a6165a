using System;
using javax.microedition.lcdui;
using javaNet.lang;
using javaNet.util;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using com.yahoo.maps;

namespace com.yahoo.go.app
{
	/// <summary>
	/// The map view of LocalPanel2. It draws the tile grid of its GeoMap, the route, the search
	/// results or turn points as numbered marks, the current, searched and found locations, and
	/// an overlay line. Left/right step through the marks, up/down and the number keys 2/4/6/8 pan,
	/// 1/3 (or * and #) zoom, and fire hands the map to the panel's componentAction.
	/// </summary>
	public class YMapComponent : Component
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;

		public const int VMODE_NORMAL = 0;
		public const int VMODE_DETAIL = 1;
		public const int VMODE_HELP = 255;

		public const int MODE_POIS = 0;
		public const int MODE_RESULTS_LIST = 1;
		public const int MODE_ROUTE_DETAILMAP = 2;

		public const int ZOOM_2 = 2;
		public const int ZOOM_4 = 4;
		public const int ZOOM_6 = 6;
		public const int ZOOM_8 = 8;

		private const int PAN_STEP = 32;
		private const int MARK_RADIUS = 6;
		private const int COLOR_BACKGROUND = 0xE8E4D8;
		private const int COLOR_GRID = 0xC8C4B8;
		private const int COLOR_ROUTE = 0x3060D0;
		private const int COLOR_MARK = 0xD03020;
		private const int COLOR_SELECTED = 0xF0A000;
		private const int COLOR_LOCATION = 0x20A040;
		private const int COLOR_TEXT = 0x000000;
		private const int COLOR_OVERLAY = 0xFFFFE0;

		public static bool s_isZooming = false;
		private static bool s_cellFTULegalShown = false;

		public GeoMap gm;
		public object[] m_LOCcurrentLocation = null;
		public object[] m_currentDetail = null;
		public int[] possibleZoomLevels = new int[] { ZOOM_2, ZOOM_4, ZOOM_6, ZOOM_8 };

		private LocalPanel2 m_panel;
		private LocalPanel2 m_eventListener = null;
		private object[] m_searchLocation = null;
		private object[] m_findLocation = null;
		private string m_title = null;
		private object[] m_turns = null;
		private Vector m_items = new Vector();   // object[] { GeoPoint, object[] data, string name }
		private Vector m_route = null;           // RoadSegmentInfo
		private GeoPoint m_focus = null;
		private int m_selected = -1;
		private int m_mode = MODE_POIS;
		private int m_visualMode = VMODE_NORMAL;
		private bool m_running = false;
		private string m_overlayText = null;
		private long m_overlayUntil = 0;
		private long m_zoomShownUntil = 0;
		private long m_gpsStartTime = 0;

		/// <summary>
		/// The map gets its size with the resize that follows.
		/// </summary>
		public YMapComponent(LocalPanel2 panel)
		{
			m_panel = panel;
			gm = new GeoMap(this, 0, 0, LocalManager.getMapZoom());
		}

		/// <summary>
		/// A map over the turn points of a route; title is the route's name.
		/// </summary>
		public YMapComponent(LocalPanel2 panel, object[] turns, string title) : this(panel)
		{
			m_turns = turns;
			m_title = title;
		}

		public static int mapWidth()
		{
			return ResolutionSkinData.Display_Width;
		}

		public static int mapHeight()
		{
			return RallaLin.s_navContent != null ? RallaLin.s_navContent.m_height : ResolutionSkinData.Display_Height;
		}

		public static void setCellFTULegalShown(bool shown)
		{
			s_cellFTULegalShown = shown;
		}

		public static bool isCellFTULegalShown()
		{
			return s_cellFTULegalShown;
		}

		public override void resize(int x, int y, int width, int height)
		{
			base.resize(x, y, width, height);
			if (gm != null)
			{
				gm.resize(width, height);
			}
		}

		/// <summary>
		/// Every change of the view also asks the skin to redraw the map, as Layout does for its
		/// own changes.
		/// </summary>
		public override void invalidate()
		{
			base.invalidate();
			SkinManager.inst().redrawControl(this);
		}

		public virtual void setEventListener(LocalPanel2 listener)
		{
			m_eventListener = listener;
		}

		/// <summary>
		/// A location object holds its latitude/longitude pair in slot 0.
		/// </summary>
		private static GeoPoint toGeoPoint(object[] location)
		{
			if (location == null || !(location[0] is string[]))
			{
				return null;
			}
			string[] latlon = (string[])location[0];
			try
			{
				return new GeoPoint(latlon[0], latlon[1], -1);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		private static GeoPoint toGeoPoint(string[] latlon)
		{
			if (latlon == null || latlon.Length < 2)
			{
				return null;
			}
			try
			{
				return new GeoPoint(latlon[0], latlon[1], -1);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		public virtual void setCurrentLocation(object[] location)
		{
			m_LOCcurrentLocation = location;
		}

		public virtual void setSearchLocation(object[] location)
		{
			m_searchLocation = location;
		}

		public virtual void setFindLocation(object[] location)
		{
			m_findLocation = location;
		}

		/// <summary>
		/// Shows the search results (POI objects) or, without results, the single focus point.
		/// The stored map state or the overrides give tile type, zoom and centre. Returns whether
		/// anything is there to show.
		/// </summary>
		public virtual bool initPOIDisplay(GeoPoint focus, object[] results, string[] icons, Integer tileType, Integer zoom, double[] center)
		{
			m_mode = MODE_POIS;
			m_items.removeAllElements();
			m_focus = focus;
			if (results != null)
			{
				for (int i = 0; i < results.Length; i++)
				{
					object[] poi = (object[])results[i];
					if (poi == null)
					{
						continue;
					}
					GeoPoint p = toGeoPoint(poi[LocalManager.POI_LATLON] as string[]);
					if (p != null)
					{
						m_items.addElement(new object[] { p, poi, poi[LocalManager.POI_NAME] });
					}
				}
			}
			if (tileType != null)
			{
				LocalManager.setMapTilesType(tileType.intValue());
			}
			gm.setZoom(zoom != null ? zoom.intValue() : LocalManager.getMapZoom());
			m_selected = m_items.size() > 0 ? 0 : -1;
			if (center != null && center.Length >= 2)
			{
				gm.init(new GeoPoint(center[0], center[1], 0f, 0));
			}
			else if (m_selected >= 0)
			{
				gm.init(getSelectedItemMapPoint());
			}
			else if (focus != null)
			{
				gm.init(focus);
			}
			return m_items.size() > 0 || (focus != null && focus.isValid());
		}

		/// <summary>
		/// Shows a route: res holds the latitude/longitude pairs to frame (start and end, or the
		/// selected turn), adItems the route's points (RoadSegmentInfo, the overview or turn-view
		/// points of the directions). In MODE_ROUTE_DETAILMAP the turn points are the marks and
		/// selectedIndex the turn shown.
		/// </summary>
		public virtual void initRouteDisplay(object[] res, int zoom, Vector adItems, bool showRoute, int mode, int routeType, int selectedIndex)
		{
			m_mode = mode;
			m_items.removeAllElements();
			if (mode == MODE_ROUTE_DETAILMAP && m_turns != null)
			{
				for (int i = 0; i < m_turns.Length; i++)
				{
					object[] turn = (object[])m_turns[i];
					GeoPoint p = null;
					if (turn != null && turn.Length > 6 && turn[6] is object[])
					{
						p = toGeoPoint(((object[])turn[6])[1] as string[]);
					}
					m_items.addElement(new object[] { p, turn, null });
				}
			}
			gm.setZoom(zoom);
			m_selected = selectedIndex;
			GeoPoint center = null;
			if (selectedIndex >= 0 && selectedIndex < m_items.size())
			{
				center = getSelectedItemMapPoint();
			}
			if (center == null && res != null)
			{
				// The middle of the pairs frames the whole route.
				double lat = 0, lon = 0;
				int n = 0;
				for (int i = 0; i < res.Length; i++)
				{
					GeoPoint p = toGeoPoint(res[i] as string[]);
					if (p != null)
					{
						lat += p.m_lat;
						lon += p.m_lon;
						n++;
					}
				}
				if (n > 0)
				{
					center = new GeoPoint(lat / n, lon / n, 0f, 0);
				}
			}
			gm.init(center);
			m_route = showRoute ? adItems : null;
		}

		public virtual void refreshRoute(Vector routePoints)
		{
			if (routePoints != null && routePoints.size() > 0)
			{
				m_route = routePoints;
			}
			invalidate();
		}

		public virtual void refreshDrivingDirectionWithTPs(Vector adItems, object[] turns, object[] res, string title)
		{
			m_turns = turns;
			m_title = title;
			initRouteDisplay(res, GeoMap.getZoom(), adItems, m_route != null, m_mode, 0, m_selected);
			invalidate();
		}

		/// <summary>
		/// Starts drawing; with resetToCurrentLocation the map centres on the current location.
		/// Location updates recentre the map while GPS is in use. The map, the whole content of its
		/// screen, takes the focus: the keys and its commands go to it.
		/// </summary>
		public virtual void Start(bool resetToCurrentLocation)
		{
			if (resetToCurrentLocation || gm.getCenterMapPoint() == null)
			{
				GeoPoint p = toGeoPoint(m_LOCcurrentLocation);
				if (p == null && !resetToCurrentLocation)
				{
					object[] state = LocalManager.getMapState();
					if (state[LocalManager.MAP_LAST_STATE_LAT] != null && state[LocalManager.MAP_LAST_STATE_LON] != null)
					{
						p = new GeoPoint((string)state[LocalManager.MAP_LAST_STATE_LAT], (string)state[LocalManager.MAP_LAST_STATE_LON], -1);
					}
				}
				gm.init(p);
			}
			m_running = true;
			setFocus(this);
			if (PhoneConstants.SupportsGPS && LocalManager.useGPS())
			{
				m_gpsStartTime = javaNet.lang.System.currentTimeMillis();
				if (m_panel != null)
				{
					m_panel.startmapRelatedFlow();
				}
				if (resetToCurrentLocation || !Bufor.needRemoveAttachGpsCommand())
				{
					gm.attachGPSDevice();
				}
			}
			invalidate();
		}

		public virtual void Start(GeoPoint center, int zoom, bool resetToCurrentLocation)
		{
			if (zoom > -1)
			{
				gm.setZoom(zoom);
			}
			gm.init(center);
			Start(resetToCurrentLocation);
		}

		public virtual void Stop()
		{
			Stop(true);
		}

		/// <summary>
		/// Stops drawing and location updates; with saveState the centre and zoom are stored as
		/// the map state.
		/// </summary>
		public virtual void Stop(bool saveState)
		{
			m_running = false;
			s_isZooming = false;
			if (m_panel != null)
			{
				m_panel.mapRelatedFlowCompleted();
			}
			if (gm != null)
			{
				gm.detachGPSDevice();
				GeoPoint c = gm.getCenterMapPoint();
				if (saveState && c != null)
				{
					object[] state = LocalManager.getMapState();
					state[LocalManager.MAP_LAST_STATE_LAT] = javaNet.lang.Double.ToString(c.m_lat);
					state[LocalManager.MAP_LAST_STATE_LON] = javaNet.lang.Double.ToString(c.m_lon);
					state[LocalManager.MAP_LAST_STATE_ZOOM] = new Integer(GeoMap.getZoom());
					LocalManager.storeMapState(state);
				}
			}
		}

		public virtual bool isRunning()
		{
			return m_running;
		}

		public virtual void doGoToDefaultLocation()
		{
			GeoPoint p = toGeoPoint(m_LOCcurrentLocation);
			if (p != null)
			{
				gm.init(p);
				invalidate();
			}
		}

		public virtual void setToZoomLevel(int zoom)
		{
			gm.setZoom(zoom);
			LocalManager.setMapZoom(GeoMap.getZoom());
			if (m_route != null && m_panel != null)
			{
				m_panel.fetchRoutePoints(GeoMap.getZoom(), gm, m_mode);
			}
			showZoom();
		}

		/// <summary>
		/// Shows the zoom scale for two seconds.
		/// </summary>
		public virtual void showZoom()
		{
			s_isZooming = true;
			m_zoomShownUntil = javaNet.lang.System.currentTimeMillis() + 2000;
			invalidate();
		}

		public virtual void showOverlayOnce(string text, int seconds)
		{
			m_overlayText = text;
			m_overlayUntil = javaNet.lang.System.currentTimeMillis() + seconds * 1000L;
			invalidate();
		}

		public virtual int getVisualMode()
		{
			return m_visualMode;
		}

		public virtual void setVisualMode(int mode)
		{
			m_visualMode = mode;
			invalidate();
		}

		public virtual void removeHelpPrompt()
		{
			if (m_visualMode == VMODE_HELP)
			{
				setVisualMode(VMODE_NORMAL);
				updateMapCommands();
			}
		}

		public virtual int getSelected()
		{
			return m_selected;
		}

		public virtual object[] getSelectedItem()
		{
			if (m_selected < 0 || m_selected >= m_items.size())
			{
				return null;
			}
			return (object[])((object[])m_items.elementAt(m_selected))[1];
		}

		public virtual GeoPoint getSelectedItemMapPoint()
		{
			if (m_selected < 0 || m_selected >= m_items.size())
			{
				return gm.getCenterMapPoint();
			}
			return (GeoPoint)((object[])m_items.elementAt(m_selected))[0];
		}

		public virtual int getTotalTPCount()
		{
			return m_turns != null ? m_turns.Length : 0;
		}

		/// <summary>
		/// The route's name, or the name of the selected mark.
		/// </summary>
		public virtual string getTitle()
		{
			if (m_title != null)
			{
				return m_title;
			}
			if (m_selected >= 0 && m_selected < m_items.size())
			{
				return (string)((object[])m_items.elementAt(m_selected))[2];
			}
			return null;
		}

		/// <summary>
		/// Called every two seconds while GPS is in use: shows the location state as long as no
		/// fix came, and returns whether to check again.
		/// </summary>
		public virtual bool GPSNoSignalTimer()
		{
			if (!m_running)
			{
				return false;
			}
			LocationData ld = LocationData.getInstance();
			if (LocationData.AVAILABLE.Equals(ld.getState()))
			{
				return false;
			}
			showOverlayOnce(ld.getState() != null ? ld.getState() : LocationData.INITIALIZING, 2);
			return true;
		}

		/// <summary>
		/// Map commands: zoom, and zoom to the selected mark when there is one. The help prompt
		/// only offers back.
		/// </summary>
		public virtual void updateMapCommands()
		{
			if (m_visualMode == VMODE_HELP)
			{
				setCommands(PanelController.id2cmd(new int[] { PanelController.CID_BACK }));
			}
			else if (m_selected >= 0)
			{
				setCommands(PanelController.id2cmd(new int[] { 651, 640, PanelController.CID_BACK }));
			}
			else
			{
				setCommands(PanelController.id2cmd(new int[] { 640, PanelController.CID_BACK }));
			}
		}

		/// <summary>
		/// Turn-point map commands: the route overview, zoom and back; left/right step through the
		/// turns.
		/// </summary>
		public virtual void updateDDCommands()
		{
			setCommands(PanelController.id2cmd(new int[] { 777, 640, PanelController.CID_BACK }));
		}

		public override bool onKeyPressed(int keyCode, int gameAction)
		{
			if (m_visualMode == VMODE_HELP)
			{
				removeHelpPrompt();
				return true;
			}
			switch (keyCode)
			{
				case '1':
				case '*':
					setToZoomLevel(GeoMap.getZoom() - 1);
					return true;
				case '3':
				case '#':
					setToZoomLevel(GeoMap.getZoom() + 1);
					return true;
				case '2':
					gm.pan(0, -PAN_STEP);
					invalidate();
					return true;
				case '8':
					gm.pan(0, PAN_STEP);
					invalidate();
					return true;
				case '4':
					gm.pan(-PAN_STEP, 0);
					invalidate();
					return true;
				case '6':
					gm.pan(PAN_STEP, 0);
					invalidate();
					return true;
			}
			switch (gameAction)
			{
				case Canvas.LEFT:
				case Canvas.RIGHT:
					if (m_items.size() > 0)
					{
						int step = gameAction == Canvas.RIGHT ? 1 : m_items.size() - 1;
						m_selected = m_selected < 0 ? 0 : (m_selected + step) % m_items.size();
						GeoPoint p = getSelectedItemMapPoint();
						if (p != null)
						{
							gm.init(p);
						}
						updateMapCommands();
						invalidate();
						return true;
					}
					gm.pan(gameAction == Canvas.RIGHT ? PAN_STEP : -PAN_STEP, 0);
					invalidate();
					return true;
				case Canvas.UP:
					gm.pan(0, -PAN_STEP);
					invalidate();
					return true;
				case Canvas.DOWN:
					gm.pan(0, PAN_STEP);
					invalidate();
					return true;
				case Canvas.FIRE:
					return fire();
			}
			return false;
		}

		/// <summary>
		/// Select on the map: a selected result turns to its details (visual mode 1), and the map
		/// goes to the panel's componentAction, which opens them or leaves the help prompt.
		/// </summary>
		private bool fire()
		{
			if (m_selected >= 0 && m_visualMode == VMODE_NORMAL && m_mode == MODE_POIS)
			{
				m_currentDetail = getSelectedItem();
				m_visualMode = VMODE_DETAIL;
			}
			if (m_eventListener != null)
			{
				return m_eventListener.componentAction(null, this);
			}
			return false;
		}

		/// <summary>
		/// A tap on a mark selects it; a tap on the selected mark is a select.
		/// </summary>
		public override bool onPointerPressed(int x, int y)
		{
			for (int i = 0; i < m_items.size(); i++)
			{
				int[] s = gm.toScreen((GeoPoint)((object[])m_items.elementAt(i))[0]);
				if (s != null && System.Math.Abs(m_x + s[0] - x) <= 2 * MARK_RADIUS && System.Math.Abs(m_y + s[1] - y) <= 2 * MARK_RADIUS)
				{
					if (i == m_selected)
					{
						return fire();
					}
					m_selected = i;
					updateMapCommands();
					invalidate();
					return true;
				}
			}
			return false;
		}

		public override bool handleCallKey()
		{
			return false;
		}

		public override void handleDeleteKey()
		{
		}

		public override void paint(Graphics g)
		{
			// the route and the marks may lie outside the view: the drawing stays on the map
			int cx = g.getClipX(), cy = g.getClipY(), cw = g.getClipWidth(), ch = g.getClipHeight();
			g.setClip(m_x, m_y, m_width, m_height);
			paintMap(g);
			g.setClip(cx, cy, cw, ch);
		}

		private void paintMap(Graphics g)
		{
			g.setColor(COLOR_BACKGROUND);
			g.fillRect(m_x, m_y, m_width, m_height);
			Tile[] tiles = gm.getTiles();
			if (tiles != null)
			{
				for (int i = 0; i < tiles.Length; i++)
				{
					Tile t = tiles[i];
					if (t.img != null)
					{
						g.drawImage(t.img, m_x + t.screenX, m_y + t.screenY, Graphics.TOP | Graphics.LEFT);
					}
					else
					{
						g.setColor(COLOR_GRID);
						g.drawRect(m_x + t.screenX, m_y + t.screenY, GeoMap.TILE_SIZE, GeoMap.TILE_SIZE);
					}
					t.drawn = true;
				}
			}
			paintRoute(g);
			paintLocation(g, toGeoPoint(m_searchLocation), COLOR_LOCATION);
			paintLocation(g, toGeoPoint(m_findLocation), COLOR_MARK);
			paintLocation(g, m_focus, COLOR_MARK);
			for (int i = 0; i < m_items.size(); i++)
			{
				int[] s = gm.toScreen((GeoPoint)((object[])m_items.elementAt(i))[0]);
				if (s == null)
				{
					continue;
				}
				g.setColor(i == m_selected ? COLOR_SELECTED : COLOR_MARK);
				g.fillArc(m_x + s[0] - MARK_RADIUS, m_y + s[1] - MARK_RADIUS, 2 * MARK_RADIUS, 2 * MARK_RADIUS, 0, 360);
				Fonts.drawString("" + (i + 1), 0, COLOR_TEXT, m_x + s[0] + MARK_RADIUS, m_y + s[1] - MARK_RADIUS, g);
			}
			paintLocation(g, toGeoPoint(m_LOCcurrentLocation), COLOR_LOCATION);
			long now = javaNet.lang.System.currentTimeMillis();
			if (s_isZooming && now > m_zoomShownUntil)
			{
				s_isZooming = false;
			}
			string line = null;
			if (m_visualMode == VMODE_HELP)
			{
				line = Str.t[413];
			}
			else if (m_overlayText != null && now < m_overlayUntil)
			{
				line = m_overlayText;
			}
			else if (s_isZooming)
			{
				line = "" + GeoMap.getZoom() + " / " + GeoMap.MAX_ZOOM;
			}
			else if (m_selected >= 0 && getTitle() != null)
			{
				line = getTitle();
			}
			// at the top: the command bar lies over the map's bottom
			if (line != null)
			{
				g.setColor(COLOR_OVERLAY);
				g.fillRect(m_x, m_y, m_width, Fonts.getHeight(0) + 4);
				Fonts.drawString(Fonts.getShortenString(line, m_width - 4, 0), 0, COLOR_TEXT, m_x + 2, m_y + 2, g);
			}
		}

		private void paintLocation(Graphics g, GeoPoint p, int color)
		{
			int[] s = gm.toScreen(p);
			if (s != null)
			{
				g.setColor(color);
				g.drawRect(m_x + s[0] - MARK_RADIUS, m_y + s[1] - MARK_RADIUS, 2 * MARK_RADIUS, 2 * MARK_RADIUS);
				g.drawLine(m_x + s[0] - 2 * MARK_RADIUS, m_y + s[1], m_x + s[0] + 2 * MARK_RADIUS, m_y + s[1]);
				g.drawLine(m_x + s[0], m_y + s[1] - 2 * MARK_RADIUS, m_x + s[0], m_y + s[1] + 2 * MARK_RADIUS);
			}
		}

		/// <summary>
		/// Route points come per tile of the zoom they were fetched for: x, y pairs of pixel
		/// offsets inside the tile, y counted down from the tile's top edge as in TileCoord.
		/// </summary>
		private void paintRoute(Graphics g)
		{
			if (m_route == null || gm.getTiles() == null)
			{
				return;
			}
			MercatorProjection proj = new MercatorProjection(GeoMap.getZoom(), GeoMap.TILE_SIZE, GeoMap.TILE_SIZE);
			g.setColor(COLOR_ROUTE);
			for (int s = 0; s < m_route.size(); s++)
			{
				RoadSegmentInfo seg = m_route.elementAt(s) as RoadSegmentInfo;
				if (seg == null)
				{
					continue;
				}
				int[] last = null;
				for (int t = 0; t < seg.points.Length; t++)
				{
					short[] pts = seg.points[t];
					if (pts == null)
					{
						continue;
					}
					for (int i = 0; i + 1 < pts.Length; i += 2)
					{
						int[] p = gm.toScreen(proj.xy_to_ll(seg.tileCoordsX[t], seg.tileCoordsY[t], pts[i], GeoMap.TILE_SIZE - pts[i + 1]));
						if (last != null)
						{
							g.drawLine(m_x + last[0], m_y + last[1], m_x + p[0], m_y + p[1]);
						}
						last = p;
					}
				}
			}
		}

		public override void freeResources()
		{
			if (gm != null)
			{
				gm.freeResources();
			}
		}
	}
}
