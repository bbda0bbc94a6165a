// Stand-in for the lost server of 007_comyahoogo: the search service (api search2) and the portal's
// pages (api frontpage) that SearchManager2 asks for.
//   search2, a search (query type get-search-results): the lines of data/search-corpus.txt whose
//     title and summary hold every word asked, one result list per kind (web, images, news), and
//     the local places whose name or kind hold them (LocalService.nearby, data/local_places.txt),
//     nearest the place the query names first. Without a category asked it is the overview: each
//     list with its first results and its total. With a category, offset and count it is that
//     list's page of results.
//   search2 or frontpage, get-content: the page the reference names: a search result (x_id, its
//     title, summary and link; a place: its kind, address and phone too), the widget gallery (id=gallery: the widgets the gallery service
//     offers, each with its add and remove links), or a page of a YMDL widget (id and path, from
//     data/search-widget-pages.txt), or the local centre's find-nearby page (x_reference
//     local;find_nearby: a search link for each kind of place).
//   frontpage, the portal home (query type frontpage): the searches this device made while the
//     stand-in runs, then the modules of data/search-home.txt.
// The tag, attribute and value numbers are those of the client's CodepageSearch2.
using System;
using System.Collections.Generic;
using System.Globalization;
using com.yahoo.go.j2me.wbxml;
using C = com.yahoo.go.app.protocol.CodepageSearch2;

namespace PortalServer
{
	public static class Search2Service
	{
		private static readonly string[] KINDS = { "web", "images", "news", "local" };
		private const int OVERVIEW_ITEMS = 3;

		/// <summary>The searches of each device, newest first.</summary>
		private static readonly Dictionary<string, List<string>> s_searches = new Dictionary<string, List<string>>();

		/// <summary>One query of SearchManager2 (startQuery and buildBaseQuery's fields).</summary>
		private class Query
		{
			public int Type = -1;
			public string Phrase;
			public long Offset = 1;
			public int Count = -1;
			public string Category;
			public string Lat, Lon;
			public string Context;
			public Dictionary<string, string> Reference = new Dictionary<string, string>();

			public string reference(string name)
			{
				string value;
				return Reference.TryGetValue(name, out value) ? value : null;
			}
		}

		[Api("search2")]
		public static byte[] search2(ServiceCall call)
		{
			Query q = read(call);
			if (q.Type == C.AV_SEARCH2_GET_SEARCH_RESULTS)
			{
				return search(call, q);
			}
			return page(q);
		}

		[Api("frontpage")]
		public static byte[] frontpage(ServiceCall call)
		{
			Query q = read(call);
			if (q.Type == C.AV_SEARCH2_FRONTPAGE)
			{
				return home(call);
			}
			return page(q);
		}

		private static Query read(ServiceCall call)
		{
			Query q = new Query();
			WbxmlParser p = call.parser();
			int type;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type != WbxmlParser.START_TAG)
				{
					continue;
				}
				switch (p.getName())
				{
					case C.T_SEARCH2_QUERY:
						q.Type = p.findAttributeValue(C.AN_SEARCH2_TYPE);
						break;
					case C.T_SEARCH2_PHRASE:
						q.Phrase = p.nextText();
						break;
					case C.T_SEARCH2_CONTEXT:
						q.Context = p.nextText();
						break;
					case C.T_SEARCH2_LAT:
						q.Lat = p.nextText();
						break;
					case C.T_SEARCH2_LON:
						q.Lon = p.nextText();
						break;
					case C.T_SEARCH2_OFFSET:
						q.Offset = long.Parse(p.nextText());
						break;
					case C.T_SEARCH2_COUNT:
						q.Count = int.Parse(p.nextText());
						break;
					case C.T_SEARCH2_CATEGORY:
						bool sub = p.findAttributeValue(C.AN_SEARCH2_SUBCAT) != -1;
						string category = p.nextText();
						if (!sub)
						{
							q.Category = category;
						}
						break;
					case C.T_SEARCH2_KEY:
						// the keys of the reference (the only keys a query sends, but the form
						// values and the cache tag, which this stand-in does not keep apart)
						string name = p.findAttributeValueString(C.AN_SEARCH2_NAME);
						q.Reference[name] = p.nextText() ?? "";
						break;
				}
			}
			// a news watch-list topic (News2Service) is a search by the phrase its reference names
			q.Phrase = string.IsNullOrEmpty(q.Phrase) && q.reference("x_reference") != null ? q.reference("x_reference") : q.Phrase;
			return q;
		}

		// ------------------------------------------------------------------ search

		/// <summary>
		/// The corpus lines that hold every word of the phrase, by kind, and the places that hold
		/// them, nearest the point first: kind, title, summary, address, id.
		/// </summary>
		private static Dictionary<string, List<string[]>> find(string phrase, string lat, string lon)
		{
			string[] words = LocalService.words(phrase);
			Dictionary<string, List<string[]>> found = new Dictionary<string, List<string[]>>();
			List<string[]> corpus = Data.records("search-corpus.txt");
			for (int i = 0; i < corpus.Count; i++)
			{
				string[] r = corpus[i];
				// whole words, as the local service matches them
				if (LocalService.matches(words, r[1] + " " + r[2]))
				{
					if (!found.ContainsKey(r[0]))
					{
						found[r[0]] = new List<string[]>();
					}
					// the result's id is its line number in the corpus
					found[r[0]].Add(new string[] { r[0], r[1], r[2], r[3], i.ToString() });
				}
			}
			double y, x;
			double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out y);
			double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out x);
			if (words.Length > 0)
			{
				foreach (LocalService.Loc place in LocalService.nearby(phrase, y, x, int.MaxValue))
				{
					if (!found.ContainsKey("local"))
					{
						found["local"] = new List<string[]>();
					}
					found["local"].Add(placeResult(LocalService.placeData(place)));
				}
			}
			return found;
		}

		/// <summary>A place of local_places.txt as a result; its id is the place's id.</summary>
		private static string[] placeResult(string[] d)
		{
			return new string[] { "local", d[1], d[3] + ", " + d[4] + ". " + d[8], d[11], d[0] };
		}

		private static byte[] search(ServiceCall call, Query q)
		{
			remember(call.DeviceId, q.Phrase);
			Dictionary<string, List<string[]>> found = find(q.Phrase, q.Lat, q.Lon);
			return Wbxml.document(s =>
			{
				s.startTag(C.T_SEARCH2_RESULT);
				s.stringTag(C.T_SEARCH2_TITLE, q.Phrase);
				s.startTag(C.T_SEARCH2_REFERENCE);
				key(s, "x_term", q.Phrase);
				s.endTag();
				// a search for a news watch list lists its phrase as a topic to add first
				if (q.Context == News2Service.WATCHLIST_PROFILE) News2Service.watchlistTopic(s, q.Phrase);
				foreach (string kind in KINDS)
				{
					List<string[]> results;
					if (!found.TryGetValue(kind, out results) || (q.Category != null && q.Category != kind))
					{
						continue;
					}
					// the overview: the first results of each list; a category: the page asked
					int first = q.Category == null ? 0 : (int) Math.Max(0, q.Offset - 1);
					int count = q.Category == null ? OVERVIEW_ITEMS : q.Count;
					s.startTag(C.T_SEARCH2_LIST);
					s.attribute(C.AN_SEARCH2_CAT, kind);
					s.attribute(C.AN_SEARCH2_TOTAL, results.Count.ToString());
					s.startTag(C.T_SEARCH2_PRESENTATION);
					text(s, C.AV_SEARCH2_TITLE, char.ToUpperInvariant(kind[0]) + kind.Substring(1));
					s.endTag();
					for (int i = first; i < results.Count && i < first + count; i++)
					{
						item(s, results[i]);
					}
					s.endTag();
				}
				s.endTag();
			});
		}

		/// <summary>A result of a list: its reference, and its title, summary and address.</summary>
		private static void item(WbxmlSerializer s, string[] r)
		{
			s.startTag(C.T_SEARCH2_ITEM);
			s.attribute(C.AN_SEARCH2_CAT, r[0]);
			s.startTag(C.T_SEARCH2_REFERENCE);
			key(s, "x_id", r[4]);
			s.endTag();
			s.startTag(C.T_SEARCH2_PRESENTATION);
			text(s, C.AV_SEARCH2_TITLE, r[1]);
			text(s, C.AV_SEARCH2_SUMMARY, r[2]);
			s.stringTag(C.T_SEARCH2_TEXT, r[3]);
			s.endTag();
			s.endTag();
		}

		private static void remember(string device, string phrase)
		{
			if (string.IsNullOrEmpty(phrase))
			{
				return;
			}
			lock (s_searches)
			{
				List<string> list;
				if (!s_searches.TryGetValue(device ?? "", out list))
				{
					s_searches[device ?? ""] = list = new List<string>();
				}
				list.Remove(phrase);
				list.Insert(0, phrase);
			}
		}

		// ------------------------------------------------------------------ pages

		/// <summary>The page a get-content asks for, by its reference.</summary>
		private static byte[] page(Query q)
		{
			string id = q.reference("x_id");
			string widget = q.reference("id");
			return Wbxml.document(s =>
			{
				s.startTag(C.T_SEARCH2_RESULT);
				s.startTag(C.T_SEARCH2_CONTENT);
				if (id != null)
				{
					resultPage(s, id);
				}
				else if (widget == "gallery")
				{
					galleryPage(s);
				}
				else if (widget != null)
				{
					widgetPage(s, widget, q.reference("path"));
				}
				else if (q.reference("x_reference") == "local;find_nearby")
				{
					nearbyPage(s);
				}
				s.endTag();
				s.endTag();
			});
		}

		/// <summary>
		/// The local centre's "Find nearby" (reference local;find_nearby): the first category word
		/// of the places of local_places.txt, each a search for it (near the client's location).
		/// </summary>
		private static void nearbyPage(WbxmlSerializer s)
		{
			text(s, C.AV_SEARCH2_TITLE, "Find nearby");
			List<string> kinds = new List<string>();
			foreach (LocalService.Loc place in LocalService.nearby("", 0, 0, int.MaxValue))
			{
				string kind = LocalService.placeData(place)[2].Split(' ')[0];
				if (!kinds.Contains(kind))
				{
					kinds.Add(kind);
					searchLink(s, kind);
				}
			}
		}

		private static void resultPage(WbxmlSerializer s, string id)
		{
			foreach (LocalService.Loc place in LocalService.nearby("", 0, 0, int.MaxValue))
			{
				string[] d = LocalService.placeData(place);
				if (d[0] == id)
				{
					text(s, C.AV_SEARCH2_TITLE, d[1]);
					text(s, -1, d[2] + ". " + d[3] + ", " + d[4] + " " + d[5] + " " + d[6] + ". " + d[8]);
					link(s, C.AV_SEARCH2_URL, d[11], "link_url", d[11]);
					return;
				}
			}
			List<string[]> corpus = Data.records("search-corpus.txt");
			int line;
			if (!int.TryParse(id, out line) || line < 0 || line >= corpus.Count)
			{
				return; // an empty page: the client shows its "no content" text
			}
			string[] r = corpus[line];
			text(s, C.AV_SEARCH2_TITLE, r[1]);
			text(s, -1, r[2]);
			link(s, C.AV_SEARCH2_URL, r[3], "link_url", r[3]);
		}

		/// <summary>
		/// The widget gallery: the widgets of the gallery service (GalleryService, data/widgets.txt:
		/// id, title, ...) but the gallery itself, each with its add and its remove link (the client
		/// shows the one that fits its subscriptions).
		/// </summary>
		private static void galleryPage(WbxmlSerializer s)
		{
			foreach (string[] w in Data.records("widgets.txt"))
			{
				if (w[0] == "gallery")
				{
					continue;
				}
				text(s, C.AV_SEARCH2_HEADING, w[1]);
				link(s, C.AV_SEARCH2_WIDGET_SUBSCRIBE, null, "widget_id", w[0], "widget_name", w[1]);
				link(s, C.AV_SEARCH2_WIDGET_UNSUBSCRIBE, null, "widget_id", w[0], "widget_name", w[1]);
			}
		}

		/// <summary>
		/// A page of a YMDL widget (data/search-widget-pages.txt: widget, path, kind, text[, path]);
		/// no path is its first page. A link opens the page of its path.
		/// </summary>
		private static void widgetPage(WbxmlSerializer s, string widget, string path)
		{
			string first = null;
			foreach (string[] r in Data.records("search-widget-pages.txt"))
			{
				if (r[0] != widget)
				{
					continue;
				}
				first = first ?? r[1];
				if (r[1] != (path ?? first))
				{
					continue;
				}
				if (r[2] == "title")
				{
					text(s, C.AV_SEARCH2_TITLE, r[3]);
				}
				else if (r[2] == "text")
				{
					text(s, -1, r[3]);
				}
				else if (r[2] == "link")
				{
					link(s, C.AV_SEARCH2_GET_CONTENT, r[3], "usecrosspoint", "true", "id", widget, "path", r[4]);
				}
			}
		}

		// ------------------------------------------------------------------ home

		private static byte[] home(ServiceCall call)
		{
			List<string> searches;
			lock (s_searches)
			{
				s_searches.TryGetValue(call.DeviceId ?? "", out searches);
				searches = searches == null ? new List<string>() : new List<string>(searches);
			}
			List<string[]> lines = Data.records("search-home.txt");
			return Wbxml.document(s =>
			{
				s.startTag(C.T_SEARCH2_RESULT);
				if (searches.Count > 0)
				{
					s.startTag(C.T_SEARCH2_MODULE);
					text(s, C.AV_SEARCH2_HEADING, "Your searches");
					foreach (string term in searches)
					{
						searchLink(s, term);
					}
					s.endTag();
				}
				bool open = false;
				foreach (string[] r in lines)
				{
					if (r[0] == "module")
					{
						if (open)
						{
							s.endTag();
						}
						s.startTag(C.T_SEARCH2_MODULE);
						text(s, C.AV_SEARCH2_HEADING, r[1]);
						open = true;
					}
					else if (r[0] == "search")
					{
						searchLink(s, r[1]);
					}
					else if (r[0] == "gallery")
					{
						link(s, C.AV_SEARCH2_ADDMIDGETS, r[1]);
					}
				}
				if (open)
				{
					s.endTag();
				}
				s.endTag();
			});
		}

		private static void searchLink(WbxmlSerializer s, string term)
		{
			link(s, C.AV_SEARCH2_SEARCH, term, "x_type", "clustered", "x_term", term);
		}

		// ------------------------------------------------------------------ elements

		private static void key(WbxmlSerializer s, string name, string value)
		{
			s.startTag(C.T_SEARCH2_KEY);
			s.attribute(C.AN_SEARCH2_NAME, name);
			s.text(value ?? "");
			s.endTag();
		}

		/// <summary>A text of the style given (-1: plain).</summary>
		private static void text(WbxmlSerializer s, int style, string value)
		{
			s.startTag(C.T_SEARCH2_TEXT);
			if (style != -1)
			{
				s.attribute(C.AN_SEARCH2_TYPE, style);
			}
			s.text(value);
			s.endTag();
		}

		/// <summary>A link of the action given, its label and its parameters (name, value, ...).</summary>
		private static void link(WbxmlSerializer s, int action, string label, params string[] parameters)
		{
			s.startTag(C.T_SEARCH2_LINK);
			s.attribute(C.AN_SEARCH2_ACTION, action);
			if (label != null)
			{
				key(s, "label", label);
			}
			for (int i = 0; i + 1 < parameters.Length; i += 2)
			{
				key(s, parameters[i], parameters[i + 1]);
			}
			s.endTag();
		}
	}
}
