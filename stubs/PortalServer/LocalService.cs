// Stand-in for the lost server of 007_comyahoogo: the "local" service (LocalManager). It geocodes
// typed addresses over data/local_addresses.txt, locates cell ids over data/local_cells.txt and
// over the positions the client submits for its cells, keeps each device's saved places and
// routes while it runs, computes driving directions between two points (north or south first,
// then east or west) with their route points per zoom level, and lists the incidents of
// data/local_traffic.txt near a place or a route. Places (data/local_places.txt) are sorted by
// distance from a point for the local search.
using System;
using System.Collections.Generic;
using System.Globalization;
using com.yahoo.go.j2me.wbxml;
using static com.yahoo.go.app.protocol.CodepageLocal;

namespace PortalServer
{
	public static class LocalService
	{
		/// <summary>A place: the fields of the client's location array that travel on the wire.</summary>
		public class Loc
		{
			public string Name, Street, City, State, Zip, Country;
			public double Lat, Lon;
			public Loc(string name, string street, string city, string state, string zip, string country, double lat, double lon)
			{
				Name = name; Street = street; City = city; State = state; Zip = zip; Country = country; Lat = lat; Lon = lon;
			}
			public string words()
			{
				return (Name + " " + Street + " " + City + " " + State + " " + Zip + " " + Country).ToLowerInvariant();
			}
		}

		private static readonly object s_lock = new object();
		private static readonly Dictionary<string, List<Loc>> s_saved = new Dictionary<string, List<Loc>>();
		private static readonly Dictionary<string, Loc> s_myCity = new Dictionary<string, Loc>();
		private static readonly Dictionary<string, List<Loc>> s_recent = new Dictionary<string, List<Loc>>();
		private static readonly Dictionary<string, List<Loc[]>> s_routes = new Dictionary<string, List<Loc[]>>();
		private static readonly Dictionary<string, Loc> s_beacons = new Dictionary<string, Loc>();

		/// <summary>The setting that gives the local panel's gps_disabled (true or false) when it is set.</summary>
		public const string GPS_SETTING = "PORTAL_GPS_DISABLED";

		/// <summary>
		/// A line of the configuration (data/panel.txt) as the stand-in answers it: while the setting
		/// PORTAL_GPS_DISABLED is set, its value is the local panel's gps_disabled, as the server's
		/// configuration is for a device it has no GPS for (LocalManager.useGPS); the client then
		/// offers its cell rows.
		/// </summary>
		public static string configLine(string line)
		{
			string disabled = Environment.GetEnvironmentVariable(GPS_SETTING);
			return disabled != null && line.Trim().StartsWith("gps_disabled\t") ? "gps_disabled\t" + disabled : line;
		}

		[Api("local")]
		public static byte[] answer(ServiceCall call)
		{
			WbxmlNode root = WbxmlNode.read(call.Content);
			WbxmlNode q = root.Tag == T_LOCAL_QUERY ? root : root.child(T_LOCAL_QUERY);
			string device = call.DeviceId ?? "";
			lock (s_lock)
			{
				switch (q.token(AN_LOCAL_TYPE))
				{
					case AV_LOCAL_GETGEOCORDS:
						return geocode(q, device);
					case AV_LOCAL_ZONETAGLOOKUP:
						return cell(q.child(T_LOCAL_CODE) ?? q.child(T_LOCAL_LIST).child(T_LOCAL_CODE));
					case AV_LOCAL_GETSTOREDLOCATIONS:
						return userLocations(q, device);
					case AV_LOCAL_GET_ROUTES:
						return savedRoutes(device);
					case AV_LOCAL_GETDRIVINGDIRECNS:
					case AV_LOCAL_GETDRIVINGROUTEPOINTS:
						return directionsOrTraffic(q);
					case AV_LOCAL_COMMANDS:
						return command(q.child(T_LOCAL_COMMANDS).child(T_LOCAL_COMMAND), device);
				}
			}
			return error(1, "0", "unknown local request");
		}

		// --- places and addresses

		private static List<Loc> s_addresses, s_places;
		private static Dictionary<Loc, string[]> s_placeData = new Dictionary<Loc, string[]>();

		private static double num(string s)
		{
			return double.Parse(s, CultureInfo.InvariantCulture);
		}

		private static string fmt(double d, string format)
		{
			return d.ToString(format, CultureInfo.InvariantCulture);
		}

		private static List<Loc> addresses()
		{
			if (s_addresses == null)
			{
				s_addresses = new List<Loc>();
				foreach (string[] r in Data.records("local_addresses.txt"))
				{
					s_addresses.Add(new Loc(null, r[0], r[1], r[2], r[3], r[4], num(r[5]), num(r[6])));
				}
			}
			return s_addresses;
		}

		private static List<Loc> places()
		{
			if (s_places == null)
			{
				s_places = new List<Loc>();
				foreach (string[] r in Data.records("local_places.txt"))
				{
					Loc place = new Loc(r[1], r[3], r[4], r[5], r[6], r[7], num(r[9]), num(r[10]));
					s_placeData[place] = r;
					s_places.Add(place);
				}
			}
			return s_places;
		}

		internal static string[] words(string text)
		{
			List<string> result = new List<string>();
			foreach (string w in (text ?? "").ToLowerInvariant().Split(new char[] { ' ', ',', '.', ';', ':', '"', '\'', '(', ')', '\t', '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				result.Add(w);
			}
			return result.ToArray();
		}

		/// <summary>True when every word of the query is a word of the text.</summary>
		internal static bool matches(string[] query, string text)
		{
			List<string> have = new List<string>(words(text));
			foreach (string w in query)
			{
				if (!have.Contains(w))
				{
					return false;
				}
			}
			return query.Length > 0;
		}

		/// <summary>Great-circle distance in kilometres.</summary>
		public static double km(double lat1, double lon1, double lat2, double lon2)
		{
			double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}

		/// <summary>The addresses whose words hold all the words asked.</summary>
		public static List<Loc> lookup(string text)
		{
			string[] query = words(text);
			List<Loc> found = new List<Loc>();
			foreach (Loc a in addresses())
			{
				if (matches(query, a.words()))
				{
					found.Add(a);
				}
			}
			return found;
		}

		/// <summary>The point itself, named by the nearest city (and street within 300 m).</summary>
		public static Loc reverse(double lat, double lon)
		{
			Loc city = null, street = null;
			foreach (Loc a in addresses())
			{
				if (a.Street.Length == 0 && (city == null || km(lat, lon, a.Lat, a.Lon) < km(lat, lon, city.Lat, city.Lon)))
				{
					city = a;
				}
				else if (a.Street.Length > 0 && (street == null || km(lat, lon, a.Lat, a.Lon) < km(lat, lon, street.Lat, street.Lon)))
				{
					street = a;
				}
			}
			bool near = street != null && km(lat, lon, street.Lat, street.Lon) < 0.3;
			Loc named = near ? street : city;
			return new Loc(null, near ? street.Street : "", named.City, named.State, named.Zip, named.Country, lat, lon);
		}

		/// <summary>The places whose name or kind hold the words asked (all of them for none), nearest first.</summary>
		public static List<Loc> nearby(string text, double lat, double lon, int max)
		{
			string[] query = words(text);
			List<Loc> found = new List<Loc>();
			foreach (Loc p in places())
			{
				if (query.Length == 0 || matches(query, p.Name + " " + s_placeData[p][2]))
				{
					found.Add(p);
				}
			}
			found.Sort((a, b) => km(lat, lon, a.Lat, a.Lon).CompareTo(km(lat, lon, b.Lat, b.Lon)));
			return found.Count > max ? found.GetRange(0, max) : found;
		}

		/// <summary>The data line of a place: id, name, kind, street, city, state, zip, country, phone, lat, lon, web page, rating.</summary>
		public static string[] placeData(Loc place)
		{
			return s_placeData[place];
		}

		// --- the service's requests

		private static byte[] geocode(WbxmlNode q, string device)
		{
			List<Loc> found = new List<Loc>();
			if (q.text(T_LOCAL_LAT) != null && q.text(T_LOCAL_LON) != null)
			{
				found.Add(reverse(num(q.text(T_LOCAL_LAT)), num(q.text(T_LOCAL_LON))));
			}
			else
			{
				found = lookup(q.text(T_LOCAL_CSZ) + " " + q.text(T_LOCAL_STREET));
				if (found.Count > 0)
				{
					remember(s_recent, device, found[0], 5);
				}
			}
			return locations(found, null);
		}

		private static void remember(Dictionary<string, List<Loc>> lists, string device, Loc loc, int max)
		{
			List<Loc> list;
			if (!lists.TryGetValue(device, out list))
			{
				lists[device] = list = new List<Loc>();
			}
			list.RemoveAll(l => l.words() == loc.words());
			list.Insert(0, loc);
			if (list.Count > max)
			{
				list.RemoveAt(max);
			}
		}

		/// <summary>A cell is found in the tower list (mcc/mnc there may be left open) or among the submitted positions.</summary>
		private static byte[] cell(WbxmlNode c)
		{
			string cid = c.attr(AN_LOCAL_CELLID), lac = c.attr(AN_LOCAL_LAC), mnc = c.attr(AN_LOCAL_MNC), mcc = c.attr(AN_LOCAL_MCC);
			List<Loc> found = new List<Loc>();
			foreach (string[] r in Data.records("local_cells.txt"))
			{
				if (r[0] == cid && r[1] == lac && (r[2].Length == 0 || r[2] == mcc) && (r[3].Length == 0 || r[3] == mnc))
				{
					found.Add(new Loc(null, "", r[6], r[7], r[8], r[9], num(r[4]), num(r[5])));
				}
			}
			Loc learned;
			if (found.Count == 0 && s_beacons.TryGetValue(cid + ":" + lac + ":" + mnc + ":" + mcc, out learned))
			{
				found.Add(learned);
			}
			return locations(found, null);
		}

		private static byte[] userLocations(WbxmlNode q, string device)
		{
			List<Loc> none = new List<Loc>();
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				foreach (WbxmlNode type in q.all(T_LOCAL_TYPE))
				{
					List<Loc> list = none;
					Loc my;
					if (type.Text == "saved" && s_saved.ContainsKey(device))
					{
						list = s_saved[device];
					}
					else if (type.Text == "recent" && s_recent.ContainsKey(device))
					{
						list = s_recent[device];
					}
					else if (type.Text == "mycity" && s_myCity.TryGetValue(device, out my))
					{
						list = new List<Loc> { my };
					}
					foreach (Loc l in list)
					{
						writeLoc(s, T_LOCAL_ITEM, l, type.Text);
					}
				}
				s.endTag();
			});
		}

		private static byte[] savedRoutes(string device)
		{
			List<Loc[]> routes;
			s_routes.TryGetValue(device, out routes);
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				foreach (Loc[] r in routes ?? new List<Loc[]>())
				{
					s.startTag(T_LOCAL_ITEM);
					s.stringTag(T_LOCAL_NAME, r[0].Name);
					writeAddress(s, AV_LOCAL_START, r[1]);
					writeAddress(s, AV_LOCAL_END, r[2]);
					s.endTag();
				}
				s.endTag();
			});
		}

		private static Loc readLoc(WbxmlNode n)
		{
			string lat = n.text(T_LOCAL_LAT), lon = n.text(T_LOCAL_LON);
			return new Loc(n.text(T_LOCAL_NAME), n.text(T_LOCAL_STREET) ?? "", n.text(T_LOCAL_CITY) ?? "", n.text(T_LOCAL_STATE) ?? "", n.text(T_LOCAL_ZIP) ?? "",
				n.text(T_LOCAL_COUNTRY) ?? "", string.IsNullOrEmpty(lat) ? double.NaN : num(lat), string.IsNullOrEmpty(lon) ? double.NaN : num(lon));
		}

		private static byte[] command(WbxmlNode c, string device)
		{
			List<Loc> saved;
			if (!s_saved.TryGetValue(device, out saved))
			{
				s_saved[device] = saved = new List<Loc>();
			}
			List<Loc[]> routes;
			if (!s_routes.TryGetValue(device, out routes))
			{
				s_routes[device] = routes = new List<Loc[]>();
			}
			int action = c.token(AN_LOCAL_TYPE);
			string name = null, newName = null;
			foreach (WbxmlNode n in c.Children)
			{
				if (n.Tag == T_LOCAL_NAME && n.attr(AN_LOCAL_TYPE) == "new")
				{
					newName = n.Text;
				}
				else if (n.Tag == T_LOCAL_NAME)
				{
					name = n.Text;
				}
			}
			Predicate<Loc> named = l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase);
			switch (action)
			{
				case AV_LOCAL_ADD_USERLOCATION:
				case AV_LOCAL_UPDATE_USER_LOCATION:
					Loc loc = readLoc(c);
					if (string.IsNullOrEmpty(name) || double.IsNaN(loc.Lat) || double.IsNaN(loc.Lon))
					{
						return refused(action);
					}
					if ("mycity" == c.text(T_LOCAL_TYPE))
					{
						s_myCity[device] = loc;
					}
					loc.Name = newName ?? name;
					saved.RemoveAll(named);
					saved.Insert(0, loc);
					break;
				case AV_LOCAL_REMOVE_USER_LOCATION:
					if (saved.RemoveAll(named) == 0)
					{
						return error(3, "0", "No saved place named " + name);
					}
					break;
				case AV_LOCAL_SAVE_ROUTES:
					foreach (WbxmlNode r in c.child(T_LOCAL_LIST).all(T_LOCAL_ITEM))
					{
						Loc start = null, end = null;
						foreach (WbxmlNode a in r.all(T_LOCAL_ADDRESS))
						{
							if (a.token(AN_LOCAL_TYPE) == AV_LOCAL_START) start = readLoc(a); else end = readLoc(a);
						}
						if (start == null || end == null)
						{
							return refused(action);
						}
						string routeName = r.child(T_LOCAL_NAME).Text;
						routes.RemoveAll(x => x[0].Name == routeName);
						routes.Insert(0, new Loc[] { new Loc(routeName, "", "", "", "", "", 0, 0), start, end });
					}
					break;
				case AV_LOCAL_REMOVE_ROUTES:
					foreach (WbxmlNode r in c.child(T_LOCAL_LIST).all(T_LOCAL_ITEM))
					{
						string routeName = r.child(T_LOCAL_NAME).Text;
						routes.RemoveAll(x => string.Equals(x[0].Name, routeName, StringComparison.OrdinalIgnoreCase));
					}
					break;
				case AV_LOCAL_ZONETAGSUBMIT:
					// positions the client measured while it was in these cells
					foreach (WbxmlNode d in c.all(T_LOCAL_DATA))
					{
						Loc at = reverse(num(d.attr(AN_LOCAL_LATITUDE)), num(d.attr(AN_LOCAL_LONGITUDE)));
						foreach (WbxmlNode cellId in d.all(T_LOCAL_CELL))
						{
							s_beacons[cellId.attr(AN_LOCAL_ID) + ":" + cellId.attr(AN_LOCAL_LAC) + ":" + cellId.attr(AN_LOCAL_MNC) + ":" + cellId.attr(AN_LOCAL_MCC)] = at;
						}
					}
					break;
			}
			return Wbxml.document(s => { s.startTag(T_LOCAL_RESULT); s.endTag(); });
		}

		/// <summary>The command sent back with the refusing action: the client counts it as failed.</summary>
		private static byte[] refused(int action)
		{
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				s.startTag(T_LOCAL_COMMANDS);
				s.startTag(T_LOCAL_COMMAND);
				s.attribute(AN_LOCAL_TYPE, action == AV_LOCAL_SAVE_ROUTES ? AV_LOCAL_REMOVE_ROUTES : AV_LOCAL_REMOVE_USER_LOCATION);
				s.endTag();
				s.endTag();
				s.endTag();
			});
		}

		/// <summary>An error the client's checkErrorCode reads: type 1 permanent, 2 temporary, 3 usage.</summary>
		private static byte[] error(int type, string code, string message)
		{
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				s.startTag(com.yahoo.go.app.protocol.CodepageAll.T_ALL_ERROR);
				s.attribute(com.yahoo.go.app.protocol.CodepageAll.AN_ALL_CODE, type);
				s.attribute(com.yahoo.go.app.protocol.CodepageAll.AN_ALL_ID, code);
				s.text(message);
				s.endTag();
				s.endTag();
			});
		}

		private static byte[] locations(List<Loc> list, string type)
		{
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				foreach (Loc l in list)
				{
					writeLoc(s, T_LOCAL_ITEM, l, type);
				}
				s.endTag();
			});
		}

		private static void writeFields(WbxmlSerializer s, Loc l)
		{
			if (l.Name != null) s.stringTag(T_LOCAL_NAME, l.Name);
			if (l.Street.Length > 0) s.stringTag(T_LOCAL_STREET, l.Street);
			s.stringTag(T_LOCAL_CITY, l.City);
			s.stringTag(T_LOCAL_STATE, l.State);
			s.stringTag(T_LOCAL_ZIP, l.Zip);
			s.stringTag(T_LOCAL_COUNTRY, l.Country);
			s.stringTag(T_LOCAL_LAT, fmt(l.Lat, "0.######"));
			s.stringTag(T_LOCAL_LON, fmt(l.Lon, "0.######"));
		}

		private static void writeLoc(WbxmlSerializer s, int tag, Loc l, string type)
		{
			s.startTag(tag);
			writeFields(s, l);
			if (type != null) s.stringTag(T_LOCAL_TYPE, type);
			s.endTag();
		}

		private static void writeAddress(WbxmlSerializer s, int type, Loc l)
		{
			s.startTag(T_LOCAL_ADDRESS);
			s.attribute(AN_LOCAL_TYPE, type);
			writeFields(s, l);
			s.endTag();
		}

		// --- directions, route points and traffic (the legacy request of LocalManager)

		/// <summary>The start (or end) of a request: its coordinates, else the first address matching its text.</summary>
		private static Loc endPoint(WbxmlNode q, int type)
		{
			WbxmlNode ll = null, text = null;
			foreach (WbxmlNode n in q.Children)
			{
				if (n.Tag == T_LOCAL_ADDRESS && n.token(AN_LOCAL_TYPE) == type) ll = n;
				if (n.Tag == T_LOCAL_CSZ && n.token(AN_LOCAL_TYPE) == type) text = n;
			}
			if (ll != null && ll.text(T_LOCAL_LAT) != null)
			{
				Loc at = reverse(num(ll.text(T_LOCAL_LAT)), num(ll.text(T_LOCAL_LON)));
				List<Loc> named = text == null ? null : lookup(text.Text);
				if (named != null && named.Count > 0 && km(at.Lat, at.Lon, named[0].Lat, named[0].Lon) < 0.3)
				{
					at.Street = named[0].Street;
				}
				return at;
			}
			List<Loc> found = text == null ? null : lookup(text.Text);
			return found == null || found.Count == 0 ? null : found[0];
		}

		private static byte[] directionsOrTraffic(WbxmlNode q)
		{
			WbxmlNode task = q.child(T_LOCAL_TRAFFIC);
			string taskType = task == null ? null : task.attr(AN_LOCAL_TYPE);
			Loc start = endPoint(q, AV_LOCAL_START), end = endPoint(q, AV_LOCAL_END);
			int mag = q.text(T_LOCAL_MAG) != null ? int.Parse(q.text(T_LOCAL_MAG)) : 4;
			if (start == null)
			{
				return error(3, "3", "The start is not a place we know");
			}
			if ("3" == taskType)
			{
				return traffic(q, task, new Loc[] { start });
			}
			if (end == null)
			{
				return error(3, "4", "The destination is not a place we know");
			}
			if (km(start.Lat, start.Lon, end.Lat, end.Lon) < 0.02)
			{
				return error(3, "1", "Start and destination are the same place");
			}
			if (km(start.Lat, start.Lon, end.Lat, end.Lon) > 800)
			{
				return error(3, "2", "No route found");
			}
			Loc[] path = route(start, end);
			if ("2" == taskType)
			{
				return traffic(q, task, path);
			}
			if (q.token(AN_LOCAL_TYPE) == AV_LOCAL_GETDRIVINGROUTEPOINTS)
			{
				return Wbxml.document(s =>
				{
					s.startTag(T_LOCAL_RESULT);
					for (int i = 0; i + 1 < path.Length; i++)
					{
						s.startTag(T_LOCAL_ROADSEGMENT);
						s.attribute(AN_LOCAL_TURNTYPE, "" + (i + 1));
						s.attribute(AN_LOCAL_ID, "" + (i + 1));
						writePoints(s, mag, path[i], path[i + 1]);
						s.endTag();
					}
					s.endTag();
				});
			}
			return directions(q, path, mag);
		}

		/// <summary>Start, the corner (north or south first, then east or west) unless both lie on one line, end.</summary>
		private static Loc[] route(Loc start, Loc end)
		{
			if (Math.Abs(start.Lat - end.Lat) < 0.0005 || Math.Abs(start.Lon - end.Lon) < 0.0005)
			{
				return new Loc[] { start, end };
			}
			Loc corner = reverse(end.Lat, start.Lon);
			return new Loc[] { start, corner, end };
		}

		/// <summary>Mercator pixel of a point at a zoom level, as MercatorProjection counts it (y north of the equator).</summary>
		public static int[] pixel(double lat, double lon, int level)
		{
			double n = 1 << (26 - level);
			double phi = Math.Abs(lat) * Math.PI / 180;
			int y = (int)(Math.Log(Math.Tan(phi) + 1 / Math.Cos(phi)) / Math.PI * (n / 2));
			return new int[] { (int)((lon + 180) * 0.00277777777777 * n), lat < 0 ? -y : y };
		}

		/// <summary>The route points of a leg: per tile, the x, y offsets of its points (y from the tile's top).</summary>
		private static void writePoints(WbxmlSerializer s, int level, params Loc[] points)
		{
			List<int[]> tiles = new List<int[]>();
			List<List<int>> offsets = new List<List<int>>();
			foreach (Loc p in points)
			{
				int[] px = pixel(p.Lat, p.Lon, level);
				int col = (int)Math.Floor(px[0] / 64.0), row = (int)Math.Floor(px[1] / 64.0);
				if (tiles.Count == 0 || tiles[tiles.Count - 1][0] != col || tiles[tiles.Count - 1][1] != row)
				{
					tiles.Add(new int[] { col, row });
					offsets.Add(new List<int>());
				}
				offsets[offsets.Count - 1].Add(px[0] - col * 64);
				offsets[offsets.Count - 1].Add(64 - (px[1] - row * 64));
			}
			s.startTag(T_LOCAL_TPOINTS);
			s.attribute(AN_LOCAL_NUM_TILES, "" + tiles.Count);
			for (int t = 0; t < tiles.Count; t++)
			{
				s.startTag(T_LOCAL_TILE);
				s.attribute(AN_LOCAL_COL, "" + tiles[t][0]);
				s.attribute(AN_LOCAL_ROW, "" + tiles[t][1]);
				for (int i = 0; i < offsets[t].Count; i += 2)
				{
					s.startTag(T_LOCAL_POINT);
					s.attribute(AN_LOCAL_X, "" + offsets[t][i]);
					s.attribute(AN_LOCAL_Y, "" + offsets[t][i + 1]);
					s.endTag();
				}
				s.endTag();
			}
			s.endTag();
		}

		private static string heading(Loc from, Loc to)
		{
			if (Math.Abs(to.Lat - from.Lat) >= Math.Abs(to.Lon - from.Lon))
			{
				return to.Lat > from.Lat ? "north" : "south";
			}
			return to.Lon > from.Lon ? "east" : "west";
		}

		private static string addressLine(Loc l)
		{
			return l.Street.Length > 0 ? l.Street + ", " + l.City : l.City;
		}

		private static byte[] directions(WbxmlNode q, Loc[] path, int turnLevel)
		{
			WbxmlNode meas = q.child(T_LOCAL_DISTANCE);
			string units = meas != null && meas.attr(AN_LOCAL_UNITS) == "km" ? "km" : "mi";
			double perKm = units == "km" ? 1 : 1 / 1.609344;
			WbxmlNode screen = q.child(T_LOCAL_REALBOUND);
			int w = screen != null ? int.Parse(screen.attr(AN_LOCAL_SCREEN_W)) : 240, h = screen != null ? int.Parse(screen.attr(AN_LOCAL_SCREEN_H)) : 260;
			// the closest level at which the whole route fits on the screen
			int overview = 1;
			for (; overview < 18; overview++)
			{
				int[] a = pixel(path[0].Lat, path[0].Lon, overview), b = pixel(path[path.Length - 1].Lat, path[path.Length - 1].Lon, overview);
				if (Math.Abs(a[0] - b[0]) < w * 0.8 && Math.Abs(a[1] - b[1]) < h * 0.8) break;
			}
			double total = 0;
			for (int i = 0; i + 1 < path.Length; i++) total += km(path[i].Lat, path[i].Lon, path[i + 1].Lat, path[i + 1].Lon);
			// 40 km/h through town
			int minutes = Math.Max(1, (int)Math.Ceiling(total / 40 * 60));
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				s.startTag(T_LOCAL_DISTANCE);
				s.attribute(AN_LOCAL_UNITS, units);
				s.text(fmt(total * perKm, "0.0"));
				s.endTag();
				s.stringTag(T_LOCAL_TIME, "" + minutes);
				s.stringTag(T_LOCAL_MAG, "" + overview);
				int[] ends = { AV_LOCAL_START, AV_LOCAL_END };
				for (int e = 0; e < 2; e++)
				{
					Loc l = path[e == 0 ? 0 : path.Length - 1];
					s.startTag(T_LOCAL_ADDRESS);
					s.attribute(AN_LOCAL_TYPE, ends[e]);
					s.stringTag(T_LOCAL_CSZ, addressLine(l));
					s.stringTag(T_LOCAL_STATE, l.State);
					s.stringTag(T_LOCAL_COUNTRY, l.Country);
					s.stringTag(T_LOCAL_LAT, fmt(l.Lat, "0.######"));
					s.stringTag(T_LOCAL_LON, fmt(l.Lon, "0.######"));
					s.endTag();
				}
				for (int i = 0; i < path.Length; i++)
				{
					Loc at = path[i];
					bool last = i == path.Length - 1;
					string text;
					int turn;
					if (i == 0)
					{
						turn = 1;
						text = "Head " + heading(at, path[1]) + (at.Street.Length > 0 ? " on " + at.Street : "");
					}
					else if (last)
					{
						turn = 4;
						text = "Arrive at " + addressLine(at);
					}
					else
					{
						string from = heading(path[i - 1], at), to = heading(at, path[i + 1]);
						bool right = (from == "north" && to == "east") || (from == "east" && to == "south") || (from == "south" && to == "west") || (from == "west" && to == "north");
						turn = right ? 3 : 2;
						text = "Turn " + (right ? "right" : "left") + " to head " + to + (path[i + 1].Street.Length > 0 ? " toward " + path[i + 1].Street : "");
					}
					double leg = last ? 0 : km(at.Lat, at.Lon, path[i + 1].Lat, path[i + 1].Lon) * perKm;
					s.startTag(T_LOCAL_ROADSEGMENT);
					s.attribute(AN_LOCAL_TURNTYPE, "" + turn);
					s.attribute(AN_LOCAL_ID, "" + (i + 1));
					s.stringTag(T_LOCAL_DESCRIPTION, text);
					s.startTag(T_LOCAL_DISTANCE);
					s.attribute(AN_LOCAL_UNITS, units);
					s.text(last ? "0" : fmt(leg, "0.0"));
					s.endTag();
					s.stringTag(T_LOCAL_STREET, at.Street);
					writePoints(s, overview, last ? new Loc[] { path[i - 1], at } : new Loc[] { at, path[i + 1] });
					// the view of the turn: the whole route at the level asked, centred on the turn
					s.startTag(T_LOCAL_TURNVIEW);
					s.stringTag(T_LOCAL_MAG, "" + turnLevel);
					s.stringTag(T_LOCAL_LAT, fmt(at.Lat, "0.######"));
					s.stringTag(T_LOCAL_LON, fmt(at.Lon, "0.######"));
					writePoints(s, turnLevel, path);
					s.endTag();
					s.endTag();
				}
				s.endTag();
			});
		}

		/// <summary>Distance in km of a point from the route's legs (straight lines in degrees, scaled at its latitude).</summary>
		private static double fromRoute(double lat, double lon, Loc[] path)
		{
			double best = km(lat, lon, path[0].Lat, path[0].Lon);
			for (int i = 0; i + 1 < path.Length; i++)
			{
				double k = Math.Cos(lat * Math.PI / 180);
				double ax = path[i].Lon * k, ay = path[i].Lat, bx = path[i + 1].Lon * k, by = path[i + 1].Lat, px = lon * k;
				double len = (bx - ax) * (bx - ax) + (by - ay) * (by - ay);
				double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((px - ax) * (bx - ax) + (lat - ay) * (by - ay)) / len));
				best = Math.Min(best, km(lat, lon, ay + t * (by - ay), (ax + t * (bx - ax)) / k));
			}
			return best;
		}

		/// <summary>The incidents within the radius asked of a place, or within 1.5 km of a route, nearest first, one page of them.</summary>
		private static byte[] traffic(WbxmlNode q, WbxmlNode task, Loc[] path)
		{
			double radiusKm = path.Length == 1 ? num(task.text(T_LOCAL_RADIUS) ?? "10") * (task.child(T_LOCAL_RADIUS).attr(AN_LOCAL_UNITS) == "km" ? 1 : 1.609344) : 1.5;
			List<string[]> near = new List<string[]>();
			bool covered = false;
			foreach (string[] r in Data.records("local_traffic.txt"))
			{
				double d = fromRoute(num(r[1]), num(r[2]), path);
				covered |= d < 80;
				if (d <= radiusKm)
				{
					near.Add(r);
				}
			}
			if (!covered)
			{
				return error(3, "5", "No traffic information for this area");
			}
			near.Sort((a, b) => fromRoute(num(a[1]), num(a[2]), path).CompareTo(fromRoute(num(b[1]), num(b[2]), path)));
			int first = Math.Max(1, int.Parse(task.text(T_LOCAL_STARTINDEX) ?? "1")), count = int.Parse(task.text(T_LOCAL_COUNT) ?? "45");
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return Wbxml.document(s =>
			{
				s.startTag(T_LOCAL_RESULT);
				s.startTag(T_LOCAL_LIST);
				s.attribute(AN_LOCAL_TOTAL, "" + near.Count);
				s.endTag();
				s.stringTag(T_LOCAL_TIME, "" + now);
				s.startTag(T_LOCAL_TRAFFIC);
				for (int i = first - 1; i < near.Count && i < first - 1 + count; i++)
				{
					string[] r = near[i];
					s.startTag(T_LOCAL_ITEM);
					s.stringTag(T_LOCAL_NAME, r[0]);
					s.stringTag(T_LOCAL_LAT, r[1]);
					s.stringTag(T_LOCAL_LON, r[2]);
					s.stringTag(T_LOCAL_SEVERITY, r[3]);
					s.stringTag(T_LOCAL_DESCRIPTION, r[4]);
					s.stringTag(T_LOCAL_DIR, r[5]);
					s.stringTag(T_LOCAL_REPORTTIME, "" + (now - 60 * long.Parse(r[6])));
					s.stringTag(T_LOCAL_ENDTIME, "" + (now + 60 * long.Parse(r[7])));
					s.endTag();
				}
				s.endTag();
				s.endTag();
			});
		}
	}
}
