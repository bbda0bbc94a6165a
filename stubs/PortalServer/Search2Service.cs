// Stand-in for the lost server of 007_comyahoogo: the search service (api search2) and the portal's
// pages (api frontpage) that SearchManager2 asks for.
//   search2, a search (query type get-search-results): the lines of data/search-corpus.txt whose
//     title and summary hold every word asked, one result list per kind (web, images, news), and
//     the local places whose name or kind hold them (LocalService.nearby, data/local_places.txt),
//     nearest the place the query names first. Without a category asked it is the overview: each
//     list with its first results and its total, a "Did you mean" list (words that find nothing:
//     the nearest words that do, whose results it lists) and an "Also try" list (the top searches
//     of data/search-home.txt that the results hold). With a category, offset and count it is that
//     list's page of results.
//   search2 or frontpage, get-content: the page the reference names: a search result (x_id, its
//     title, summary and link, its page id; an image: its picture and the other images'
//     thumbnails; a place: its kind, address and phone, its map and the directions to it), the
//     widget gallery (id=gallery: the widgets the gallery service offers, each with its add and
//     remove links), or a page of a YMDL widget (id and path, from data/search-widget-pages.txt,
//     with its switchers, options, table, banner and form), or the local centre's find-nearby page
//     (x_reference local;find_nearby: a search box, a search link for each kind of place, sorted
//     and paged as the reference asks).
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
		private const int NEARBY_PAGE = 5;
		// the categories of "Did you mean" and "Also try" in the search config (data/panel.txt)
		private const string DID_YOU_MEAN = "didyoumean", ALSO_TRY = "alsotry";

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
			public Dictionary<string, string> Form = new Dictionary<string, string>();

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
			bool form = false;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type == WbxmlParser.END_TAG && p.getName() == C.T_SEARCH2_FORMVALUES)
				{
					form = false;
				}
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
					case C.T_SEARCH2_FORMVALUES:
						form = true;
						break;
					case C.T_SEARCH2_KEY:
						// the keys of the reference, or the values of a submitted form (and the
						// cache tag, which this stand-in does not keep apart)
						string name = p.findAttributeValueString(C.AN_SEARCH2_NAME);
						(form ? q.Form : q.Reference)[name] = p.nextText() ?? "";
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
			// words that find nothing: the results of the nearest words the stand-in knows, which
			// the overview offers as "Did you mean"
			string meant = found.Count == 0 ? correct(q.Phrase) : null;
			if (meant != null)
			{
				found = find(meant, q.Lat, q.Lon);
			}
			List<string> also = alsoTry(meant ?? q.Phrase, found);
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
				if (q.Category == null && meant != null)
				{
					simpleList(s, DID_YOU_MEAN, new List<string> { meant });
				}
				if (q.Category == null && also.Count > 0)
				{
					simpleList(s, ALSO_TRY, also);
				}
				s.endTag();
			});
		}

		/// <summary>A list of the search config's category given (data/panel.txt), its items words to search.</summary>
		private static void simpleList(WbxmlSerializer s, string category, List<string> terms)
		{
			s.startTag(C.T_SEARCH2_LIST);
			s.attribute(C.AN_SEARCH2_CAT, category);
			s.attribute(C.AN_SEARCH2_TOTAL, terms.Count.ToString());
			foreach (string term in terms)
			{
				s.stringTag(C.T_SEARCH2_ITEM, term);
			}
			s.endTag();
		}

		/// <summary>
		/// The phrase with each word that no result or place holds replaced by the word nearest it
		/// (at most two letters apart) that one does; null when no word changes.
		/// </summary>
		private static string correct(string phrase)
		{
			HashSet<string> known = new HashSet<string>();
			foreach (string[] r in Data.records("search-corpus.txt"))
			{
				known.UnionWith(LocalService.words(r[1] + " " + r[2]));
			}
			foreach (LocalService.Loc place in LocalService.nearby("", 0, 0, int.MaxValue))
			{
				known.UnionWith(LocalService.words(place.Name + " " + LocalService.placeData(place)[2]));
			}
			string[] words = LocalService.words(phrase);
			bool changed = false;
			for (int i = 0; i < words.Length; i++)
			{
				if (known.Contains(words[i]))
				{
					continue;
				}
				string best = null;
				int bestDistance = 3;
				foreach (string k in known)
				{
					int d = distance(words[i], k);
					if (d < bestDistance || (d == bestDistance && best != null && string.CompareOrdinal(k, best) < 0))
					{
						best = k;
						bestDistance = d;
					}
				}
				if (best != null)
				{
					words[i] = best;
					changed = true;
				}
			}
			return changed ? string.Join(" ", words) : null;
		}

		/// <summary>The letters to change, add or drop to make one word the other.</summary>
		private static int distance(string a, string b)
		{
			int[,] d = new int[a.Length + 1, b.Length + 1];
			for (int i = 0; i <= a.Length; i++) d[i, 0] = i;
			for (int j = 0; j <= b.Length; j++) d[0, j] = j;
			for (int i = 1; i <= a.Length; i++)
			{
				for (int j = 1; j <= b.Length; j++)
				{
					d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
				}
			}
			return d[a.Length, b.Length];
		}

		/// <summary>
		/// "Also try": the top searches of the portal home (data/search-home.txt) that the results
		/// found hold as a word, but the phrase itself.
		/// </summary>
		private static List<string> alsoTry(string phrase, Dictionary<string, List<string[]>> found)
		{
			List<string> terms = new List<string>();
			string[] asked = LocalService.words(phrase);
			foreach (string[] r in Data.records("search-home.txt"))
			{
				if (r[0] != "search" || Array.IndexOf(asked, r[1]) != -1)
				{
					continue;
				}
				foreach (List<string[]> results in found.Values)
				{
					if (!terms.Contains(r[1]) && results.Exists(result => LocalService.matches(new[] { r[1] }, result[1] + " " + result[2])))
					{
						terms.Add(r[1]);
					}
				}
			}
			return terms;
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
					resultPage(s, id, q);
				}
				else if (widget == "gallery")
				{
					galleryPage(s);
				}
				else if (widget != null)
				{
					widgetPage(s, widget, q.reference("path"), q.Form);
				}
				else if (q.reference("x_reference") == "local;find_nearby")
				{
					nearbyPage(s, q);
				}
				s.endTag();
				s.endTag();
			});
		}

		/// <summary>
		/// The local centre's "Find nearby" (reference local;find_nearby): a search box for words
		/// near the client's location, then the first category word of the places of
		/// local_places.txt, each a search for it (near the client's location), by the distance of
		/// its nearest place from the location the query sends or by name (the reference's sort,
		/// chosen under the switcher's header), a page of them from the reference's offset, and the
		/// links to the previous and the next page.
		/// </summary>
		private static void nearbyPage(WbxmlSerializer s, Query q)
		{
			text(s, C.AV_SEARCH2_TITLE, "Find nearby");
			s.startTag(C.T_SEARCH2_SEARCH);
			s.attribute(C.AN_SEARCH2_TYPE, "onesearch");
			s.stringTag(C.T_SEARCH2_SEARCHLABEL, "Search nearby");
			s.startTag(C.T_SEARCH2_LOCATION);
			s.attribute(C.AN_SEARCH2_SOURCE, "user");
			s.endTag();
			s.endTag();
			double y, x;
			double.TryParse(q.Lat, NumberStyles.Float, CultureInfo.InvariantCulture, out y);
			double.TryParse(q.Lon, NumberStyles.Float, CultureInfo.InvariantCulture, out x);
			List<string> kinds = new List<string>();
			foreach (LocalService.Loc place in LocalService.nearby("", y, x, int.MaxValue))
			{
				string kind = LocalService.placeData(place)[2].Split(' ')[0];
				if (!kinds.Contains(kind))
				{
					kinds.Add(kind);
				}
			}
			string sort = q.reference("sort") == "name" ? "name" : "distance";
			if (sort == "name")
			{
				kinds.Sort(string.CompareOrdinal);
			}
			s.startTag(C.T_SEARCH2_SWITCHER);
			s.attribute(C.AN_SEARCH2_TYPE, "options");
			s.attribute(C.AN_SEARCH2_ID, "sort");
			s.stringTag(C.T_SEARCH2_TEXT, "Sort:");
			option(s, "Distance", sort == "distance", "x_reference", "local;find_nearby", "sort", "distance");
			option(s, "Name", sort == "name", "x_reference", "local;find_nearby", "sort", "name");
			s.endTag();
			switcherRef(s, "sort", "header");
			switcherRef(s, "sort", "body");
			int first;
			int.TryParse(q.reference("offset"), out first);
			first = Math.Max(0, Math.Min(first, kinds.Count - 1));
			for (int i = first; i < kinds.Count && i < first + NEARBY_PAGE; i++)
			{
				searchLink(s, kinds[i]);
			}
			if (kinds.Count > NEARBY_PAGE)
			{
				s.startTag(C.T_SEARCH2_PAGINATE);
				if (first > 0)
				{
					s.startTag(C.T_SEARCH2_PREVIOUS);
					link(s, C.AV_SEARCH2_GET_CONTENT, "Previous", "x_reference", "local;find_nearby", "sort", sort, "offset", Math.Max(0, first - NEARBY_PAGE).ToString());
					s.endTag();
				}
				if (first + NEARBY_PAGE < kinds.Count)
				{
					s.startTag(C.T_SEARCH2_MORE);
					link(s, C.AV_SEARCH2_GET_CONTENT, "More", "x_reference", "local;find_nearby", "sort", sort, "offset", (first + NEARBY_PAGE).ToString());
					s.endTag();
				}
				s.startTag(C.T_SEARCH2_BACK);
				s.stringTag(C.T_SEARCH2_TEXT, (first + 1) + "-" + Math.Min(kinds.Count, first + NEARBY_PAGE) + " of " + kinds.Count);
				s.endTag();
				s.endTag();
			}
		}

		/// <summary>
		/// A result's page: its title, summary and link, its page id (the client keeps it among its
		/// recent pages); an image also shows as a picture that opens it, and the other images as
		/// thumbnails that open their pages; another result the images whose titles share a word
		/// with its title; a place shows its kind, address and phone, a map of it and the
		/// directions to it from the location the query sends.
		/// </summary>
		private static void resultPage(WbxmlSerializer s, string id, Query q)
		{
			foreach (LocalService.Loc place in LocalService.nearby("", 0, 0, int.MaxValue))
			{
				string[] d = LocalService.placeData(place);
				if (d[0] == id)
				{
					pageId(s, d[1], id);
					text(s, C.AV_SEARCH2_TITLE, d[1]);
					text(s, -1, d[2] + ". " + d[3] + ", " + d[4] + " " + d[5] + " " + d[6] + ". " + d[8]);
					link(s, C.AV_SEARCH2_URL, d[11], "link_url", d[11]);
					s.startTag(C.T_SEARCH2_SHOW_MAP);
					point(s, C.T_SEARCH2_CENTER, d[9], d[10]);
					s.endTag();
					double lat, lon;
					if (double.TryParse(q.Lat, NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
						&& double.TryParse(q.Lon, NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
					{
						s.startTag(C.T_SEARCH2_MAP);
						point(s, C.T_SEARCH2_ORIGIN, q.Lat, q.Lon);
						point(s, C.T_SEARCH2_DESTINATION, d[9], d[10]);
						s.endTag();
					}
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
			pageId(s, r[1], id);
			text(s, C.AV_SEARCH2_TITLE, r[1]);
			if (r[0] == "images")
			{
				s.startTag(C.T_SEARCH2_IMAGE);
				s.attribute(C.AN_SEARCH2_URL, r[3]);
				s.stringTag(C.T_SEARCH2_TEXT, r[1]);
				link(s, C.AV_SEARCH2_URL, r[1], "link_url", r[3]);
				s.endTag();
			}
			text(s, -1, r[2]);
			link(s, C.AV_SEARCH2_URL, r[3], "link_url", r[3]);
			// the images whose titles share a word with this title, each a thumbnail and its
			// title that opens its page
			for (int i = 0; i < corpus.Count && r[0] != "images"; i++)
			{
				if (corpus[i][0] == "images" && Array.Exists(LocalService.words(r[1]), w => LocalService.matches(new[] { w }, corpus[i][1])))
				{
					s.startTag(C.T_SEARCH2_IMAGE_AND_TEXT);
					s.startTag(C.T_SEARCH2_IMAGE);
					s.attribute(C.AN_SEARCH2_URL, corpus[i][3]);
					s.endTag();
					s.stringTag(C.T_SEARCH2_TEXT, corpus[i][1]);
					link(s, C.AV_SEARCH2_GET_CONTENT, corpus[i][1], "x_id", i.ToString());
					s.endTag();
				}
			}
			if (r[0] == "images")
			{
				// the other images, each a thumbnail with its title that opens its page
				s.startTag(C.T_SEARCH2_GRID);
				s.attribute(C.AN_SEARCH2_STYLE, "3");
				for (int i = 0; i < corpus.Count; i++)
				{
					if (corpus[i][0] == "images" && i != line)
					{
						s.startTag(C.T_SEARCH2_LIST);
						s.startTag(C.T_SEARCH2_LINK);
						s.attribute(C.AN_SEARCH2_ACTION, C.AV_SEARCH2_GET_CONTENT);
						s.startTag(C.T_SEARCH2_IMAGE);
						s.attribute(C.AN_SEARCH2_URL, corpus[i][3]);
						s.endTag();
						key(s, "label", corpus[i][1]);
						key(s, "x_id", i.ToString());
						s.endTag();
						s.endTag();
					}
				}
				s.endTag();
			}
		}

		/// <summary>The page's id, its label and its reference (the client's recent pages).</summary>
		private static void pageId(WbxmlSerializer s, string label, string reference)
		{
			s.startTag(C.T_SEARCH2_PAGEID);
			s.attribute(C.AN_SEARCH2_TYPE, "0");
			key(s, "label", label);
			key(s, "x_reference", reference);
			s.endTag();
		}

		/// <summary>A point of a map (its center, origin or destination): latitude and longitude.</summary>
		private static void point(WbxmlSerializer s, int tag, string lat, string lon)
		{
			s.startTag(tag);
			s.attribute(C.AN_SEARCH2_LATITUDE, lat);
			s.attribute(C.AN_SEARCH2_LONGITUDE, lon);
			s.endTag();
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
		/// A page of a YMDL widget (data/search-widget-pages.txt: widget, path, kind, ...); no path is
		/// its first page. Above it the widget's pages on one line (the header reference of an
		/// options switcher, which the client shows short without a body), below it a switcher to
		/// the previous and the next page, the pages with a form as Options and every page under Go
		/// to. A link, a header, a table row and a banner open what their line names; a form's
		/// submit gets the widget's pages whose title and text hold the words entered.
		/// </summary>
		private static void widgetPage(WbxmlSerializer s, string widget, string path, Dictionary<string, string> form)
		{
			List<string[]> lines = Data.records("search-widget-pages.txt").FindAll(r => r[0] == widget);
			List<string> paths = new List<string>();
			Dictionary<string, string> titles = new Dictionary<string, string>();
			foreach (string[] r in lines)
			{
				if (!paths.Contains(r[1]))
				{
					paths.Add(r[1]);
				}
				if (r[2] == "title")
				{
					titles[r[1]] = r[3];
				}
			}
			string current = path ?? (paths.Count > 0 ? paths[0] : null);
			int at = paths.IndexOf(current);
			if (at == -1)
			{
				return;
			}
			s.startTag(C.T_SEARCH2_SWITCHER);
			s.attribute(C.AN_SEARCH2_TYPE, "options");
			s.attribute(C.AN_SEARCH2_ID, "pages");
			s.stringTag(C.T_SEARCH2_TEXT, "Pages");
			foreach (string p in paths)
			{
				option(s, titles[p], p == current, widgetPath(widget, p));
			}
			s.endTag();
			switcherRef(s, "pages", "header");
			bool table = false;
			foreach (string[] r in lines.FindAll(r => r[1] == current))
			{
				if (table && r[2] != "row")
				{
					s.endTag();
					s.endTag();
					table = false;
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
					link(s, C.AV_SEARCH2_GET_CONTENT, r[3], widgetPath(widget, r[4]));
				}
				else if (r[2] == "header")
				{
					s.startTag(C.T_SEARCH2_HEADER);
					s.stringTag(C.T_SEARCH2_TEXT, r[3]);
					link(s, C.AV_SEARCH2_GET_CONTENT, r[3], widgetPath(widget, r[4]));
					s.endTag();
				}
				else if (r[2] == "columns")
				{
					s.startTag(C.T_SEARCH2_TABLE);
					s.startTag(C.T_SEARCH2_COLUMNS);
					for (int i = 3; i < r.Length; i++)
					{
						s.startTag(C.T_SEARCH2_COLUMN);
						s.stringTag(C.T_SEARCH2_TITLE, r[i]);
						s.endTag();
					}
					s.endTag();
					s.startTag(C.T_SEARCH2_ROWS);
					table = true;
				}
				else if (r[2] == "row")
				{
					s.startTag(C.T_SEARCH2_ROW);
					s.stringTag(C.T_SEARCH2_TEXT, r[3]);
					s.stringTag(C.T_SEARCH2_TEXT, r[4]);
					searchLink(s, r[5]);
					s.endTag();
				}
				else if (r[2] == "banner")
				{
					s.startTag(C.T_SEARCH2_BANNER_AD);
					s.startTag(C.T_SEARCH2_IMAGE);
					s.attribute(C.AN_SEARCH2_URL, r[4]);
					s.endTag();
					s.stringTag(C.T_SEARCH2_TEXT, r[3]);
					link(s, C.AV_SEARCH2_GET_CONTENT, r[3], widgetPath(widget, r[5]));
					s.endTag();
				}
				else if (r[2] == "form")
				{
					widgetForm(s, widget, current, r, lines, titles, form);
				}
			}
			if (table)
			{
				s.endTag();
				s.endTag();
			}
			if (paths.Count > 1)
			{
				s.startTag(C.T_SEARCH2_SWITCHER);
				s.attribute(C.AN_SEARCH2_STYLE, at == 0 ? "r" : at == paths.Count - 1 ? "l" : "lr");
				s.stringTag(C.T_SEARCH2_TEXT, "Page " + (at + 1) + " of " + paths.Count);
				if (at > 0)
				{
					link(s, C.AV_SEARCH2_GET_CONTENT, null, widgetPath(widget, paths[at - 1]));
				}
				if (at < paths.Count - 1)
				{
					link(s, C.AV_SEARCH2_GET_CONTENT, null, widgetPath(widget, paths[at + 1]));
				}
				s.endTag();
			}
			s.startTag(C.T_SEARCH2_OPTIONS);
			foreach (string[] r in lines.FindAll(r => r[2] == "form"))
			{
				option(s, titles[r[1]], false, widgetPath(widget, r[1]));
			}
			s.endTag();
			s.startTag(C.T_SEARCH2_GOTO);
			foreach (string p in paths)
			{
				option(s, titles[p], false, widgetPath(widget, p));
			}
			s.endTag();
		}

		/// <summary>The reference of a YMDL widget's page: the link parameters that open it.</summary>
		private static string[] widgetPath(string widget, string path)
		{
			return new string[] { "usecrosspoint", "true", "id", widget, "path", path };
		}

		/// <summary>
		/// A widget page's form (line: label, field name, button): a text field and its submit,
		/// which loads the same page with the field's value; with that value, the pages of the
		/// widget whose title and text hold its words, each a link.
		/// </summary>
		private static void widgetForm(WbxmlSerializer s, string widget, string path, string[] r, List<string[]> lines, Dictionary<string, string> titles, Dictionary<string, string> form)
		{
			string asked;
			form.TryGetValue(r[4], out asked);
			s.startTag(C.T_SEARCH2_FORM);
			s.attribute(C.AN_SEARCH2_ACTION, C.AV_SEARCH2_SUBMITFORM);
			link(s, C.AV_SEARCH2_GET_CONTENT, null, widgetPath(widget, path));
			s.startTag(C.T_SEARCH2_FIELD);
			s.attribute(C.AN_SEARCH2_TYPE, C.AV_SEARCH2_INPUT);
			s.attribute(C.AN_SEARCH2_ID, r[4]);
			s.attribute(C.AN_SEARCH2_LABEL, r[3]);
			s.attribute(C.AN_SEARCH2_VALUE, asked ?? "");
			s.endTag();
			s.startTag(C.T_SEARCH2_FIELD);
			s.attribute(C.AN_SEARCH2_TYPE, C.AV_SEARCH2_SUBMIT);
			s.attribute(C.AN_SEARCH2_ID, "submit");
			s.attribute(C.AN_SEARCH2_VALUE, r[5]);
			s.endTag();
			s.endTag();
			string[] words = LocalService.words(asked);
			if (words.Length == 0)
			{
				return;
			}
			List<string> pages = new List<string>();
			foreach (string[] line in lines)
			{
				if ((line[2] == "title" || line[2] == "text") && !pages.Contains(line[1]) && LocalService.matches(words, titles[line[1]] + " " + line[3]))
				{
					pages.Add(line[1]);
				}
			}
			text(s, C.AV_SEARCH2_HEADING, pages.Count + " pages hold \"" + asked + "\"");
			foreach (string p in pages)
			{
				link(s, C.AV_SEARCH2_GET_CONTENT, titles[p], widgetPath(widget, p));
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

		internal static void key(WbxmlSerializer s, string name, string value)
		{
			s.startTag(C.T_SEARCH2_KEY);
			s.attribute(C.AN_SEARCH2_NAME, name);
			s.text(value ?? "");
			s.endTag();
		}

		/// <summary>A text of the style given (-1: plain).</summary>
		internal static void text(WbxmlSerializer s, int style, string value)
		{
			s.startTag(C.T_SEARCH2_TEXT);
			if (style != -1)
			{
				s.attribute(C.AN_SEARCH2_TYPE, style);
			}
			s.text(value);
			s.endTag();
		}

		/// <summary>An option of a switcher: its label, whether it is the one selected, and its link's parameters.</summary>
		private static void option(WbxmlSerializer s, string label, bool selected, params string[] parameters)
		{
			s.startTag(C.T_SEARCH2_OPTION);
			if (selected)
			{
				s.attribute(C.AN_SEARCH2_SELECTED, "1");
			}
			s.stringTag(C.T_SEARCH2_TEXT, label);
			link(s, C.AV_SEARCH2_GET_CONTENT, label, parameters);
			s.endTag();
		}

		/// <summary>Where a switcher of options shows: its header or its body.</summary>
		private static void switcherRef(WbxmlSerializer s, string id, string type)
		{
			s.startTag(C.T_SEARCH2_SWITCHER_REF);
			s.attribute(C.AN_SEARCH2_REFID, id);
			s.attribute(C.AN_SEARCH2_TYPE, type);
			s.endTag();
		}

		/// <summary>A link of the action given, its label and its parameters (name, value, ...).</summary>
		internal static void link(WbxmlSerializer s, int action, string label, params string[] parameters)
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
