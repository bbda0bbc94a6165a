// Stands in for the lost portal server: its "news2" service (NewsManager2 of 007_comyahoogo), the
// news, sports, finance and entertainment widgets. Categories, feeds, items and watch-list topics
// come from data/news_*.txt; each answer is computed from the queries of the request. What the
// client changes (subscribed feeds, feed order, watch-list topics) is kept while the stand-in runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
    public static class News2Service
    {
        class Feed { public string Category, Source, Url, Title, Description, Hint = "fullpost"; }
        class Item { public string Feed, Id, Source, Title, Summary, Body, Link; public long Time; }
        class Topic { public string Title, Type, Data; public long Time; }

        static readonly object s_lock = new object();
        static List<string[]> s_categories;             // widget, source, name, title
        static List<Feed> s_feeds;
        static List<Item> s_items;
        static Dictionary<string, List<string>> s_userFeeds;   // widget -> subscribed feed urls
        static Dictionary<string, List<Topic>> s_topics;       // widget -> watch-list topics
        static Dictionary<string, long> s_changed;             // widget -> last change of its feeds

        // Feeds live this long (seconds) after their newest item before the client asks again.
        const int LIFETIME = 15 * 60;
        const string WATCHLIST = "watchlist";

        static void load()
        {
            if (s_feeds != null)
                return;
            s_categories = records("news_categories.txt", 4);
            s_feeds = records("news_feeds.txt", 5).Select(f => new Feed { Category = f[0], Source = f[1], Url = f[2], Title = f[3], Description = f[4], Hint = f.Length > 5 ? f[5] : "fullpost" }).ToList();
            s_items = records("news_items.txt", 7).Select(i => new Item { Feed = i[0], Id = i[1], Time = seconds(i[2]), Source = i[3], Title = i[4], Summary = i[5], Body = i[6], Link = i.Length > 7 ? i[7] : null })
                .OrderByDescending(i => i.Time).ToList();
            s_userFeeds = new Dictionary<string, List<string>>();
            s_topics = new Dictionary<string, List<Topic>>();
            s_changed = new Dictionary<string, long>();
            long time = now();
            foreach (string[] c in s_categories.Where(c => c[1] == "user"))
            {
                s_userFeeds[c[0]] = s_feeds.Where(f => f.Source == "user" && f.Category == c[2]).Select(f => f.Url).ToList();
                s_changed[c[0]] = time;
            }
            foreach (string[] t in records("news_topics.txt", 3))
                topics(t[0]).Add(new Topic { Title = t[1], Type = "search", Data = t[2], Time = time });
        }

        // The records of a data file that have at least the given number of fields.
        static List<string[]> records(string file, int fields)
        {
            return Data.records(file).Where(r => r.Length >= fields).ToList();
        }

        static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        static long now()
        {
            return (long)(DateTime.UtcNow - EPOCH).TotalSeconds;
        }

        // Seconds since 1970 of a "yyyy-MM-dd HH:mm" date in UTC.
        static long seconds(string date)
        {
            DateTime d = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return (long)(d - EPOCH).TotalSeconds;
        }

        static List<Topic> topics(string widget)
        {
            if (!s_topics.ContainsKey(widget))
                s_topics[widget] = new List<Topic>();
            return s_topics[widget];
        }

        static string watchlistUrl(string widget)
        {
            return "http://news.portal.example/watchlist/" + widget;
        }

        /// <summary>Answers a request: a legacy request document (its queries in a request tag,
        /// the answer in a response tag) or the content of an envelope's service (one query).</summary>
        [Api("news2")]
        public static byte[] answer(ServiceCall call)
        {
            WbxmlNode doc = WbxmlNode.read(call.Content);
            bool legacy = call.Legacy;
            return Wbxml.document(s =>
            {
                if (legacy)
                    s.startTag(CodepageAll.T_ALL_RESPONSE);
                lock (s_lock)
                {
                    load();
                    foreach (WbxmlNode query in legacy ? doc.all(CodepageNews2.T_NEWS2_QUERY) : new List<WbxmlNode> { doc })
                    {
                        s.startTag(CodepageNews2.T_NEWS2_RESULT);
                        answerQuery(query, s);
                        s.endTag();
                    }
                }
                if (legacy)
                    s.endTag();
            });
        }

        static void answerQuery(WbxmlNode q, WbxmlSerializer s)
        {
            WbxmlNode category = q.child(CodepageNews2.T_NEWS2_CATEGORY);
            WbxmlNode feed = q.child(CodepageNews2.T_NEWS2_FEED);
            switch (q.token(CodepageNews2.AN_NEWS2_TYPE))
            {
                case CodepageNews2.AV_NEWS2_LISTCATEGORIES:
                    s.startTag(CodepageNews2.T_NEWS2_LIST);
                    foreach (string[] c in s_categories.Where(c => c[0] == category.text(CodepageNews2.T_NEWS2_NAME) && c[1] == "catalog"))
                        writeCategory(s, c[2], c[1], c[3], null, null, null);
                    s.endTag();
                    break;
                case CodepageNews2.AV_NEWS2_LISTFEEDS:
                case CodepageNews2.AV_NEWS2_LISTITEMS:
                    if (category != null)
                        answerCategory(q, category, s);
                    else if (feed != null)
                        answerFeed(q, feed.text(CodepageNews2.T_NEWS2_URL), s);
                    break;
                case CodepageNews2.AV_NEWS2_LISTTOPICS:
                    string widget = category.text(CodepageNews2.T_NEWS2_NAME);
                    s.startTag(CodepageNews2.T_NEWS2_CATEGORY);
                    s.stringTag(CodepageNews2.T_NEWS2_NAME, widget);
                    s.stringTag(CodepageNews2.T_NEWS2_SOURCE, WATCHLIST);
                    foreach (Topic t in topics(widget))
                    {
                        s.startTag(CodepageNews2.T_NEWS2_TOPIC);
                        s.stringTag(CodepageNews2.T_NEWS2_TITLE, t.Title);
                        s.stringTag(CodepageNews2.T_NEWS2_TYPE, t.Type);
                        s.stringTag(CodepageNews2.T_NEWS2_DATA, t.Data);
                        s.endTag();
                    }
                    s.endTag();
                    break;
                case CodepageNews2.AV_NEWS2_COMMANDS:
                    answerCommands(q.child(CodepageNews2.T_NEWS2_COMMANDS), s);
                    break;
            }
        }

        // A category with its feeds: the widget's own ("user"), its watch list, or one of the catalog.
        static void answerCategory(WbxmlNode q, WbxmlNode category, WbxmlSerializer s)
        {
            string name = category.text(CodepageNews2.T_NEWS2_NAME);
            string source = category.text(CodepageNews2.T_NEWS2_SOURCE);
            string[] known = s_categories.FirstOrDefault(c => (c[1] == "catalog" ? c[2] : c[0]) == name && c[1] == source);
            if (known == null)
                return;
            WbxmlNode count = q.child(CodepageNews2.T_NEWS2_COUNT);
            int items = count == null ? 0 : count.number(CodepageNews2.T_NEWS2_ITEMSPERFEED, count.number(CodepageNews2.T_NEWS2_ITEM, 0));
            int feedsWithItems = count == null ? int.MaxValue : count.number(CodepageNews2.T_NEWS2_FEED, int.MaxValue);
            WbxmlNode parts = q.child(CodepageNews2.T_NEWS2_PARTS);
            List<Feed> feeds;
            if (source == "user")
                feeds = s_userFeeds[name].Select(url => s_feeds.First(f => f.Url == url)).ToList();
            else if (source == WATCHLIST)
                feeds = new List<Feed> { new Feed { Url = watchlistUrl(name), Title = known[3] } };
            else
                feeds = s_feeds.Where(f => f.Category == name && f.Source == source).ToList();
            writeCategory(s, name, source, known[3], source == "user" ? (long?)s_changed[name] : null, feeds, f =>
                writeFeed(s, f, feedItems(f.Url), feedsWithItems-- > 0 ? items : 0, parts, false));
        }

        static void writeCategory(WbxmlSerializer s, string name, string source, string title, long? timestamp, List<Feed> feeds, Action<Feed> feed)
        {
            s.startTag(CodepageNews2.T_NEWS2_CATEGORY);
            s.stringTag(CodepageNews2.T_NEWS2_NAME, name);
            s.stringTag(CodepageNews2.T_NEWS2_SOURCE, source);
            s.stringTag(CodepageNews2.T_NEWS2_TITLE, title);
            if (timestamp != null)
                s.stringTag(CodepageNews2.T_NEWS2_TIMESTAMP, timestamp.ToString());
            if (feeds != null)
                feeds.ForEach(feed);
            s.endTag();
        }

        // The items of a feed, newest first; a watch list's topics are its items.
        static List<Item> feedItems(string url)
        {
            foreach (string widget in s_topics.Keys)
            {
                if (watchlistUrl(widget) == url)
                    return topics(widget).Select(t => new Item { Feed = url, Id = t.Data, Title = t.Title, Time = t.Time, Summary = t.Type }).ToList();
            }
            return s_items.Where(i => i.Feed == url).ToList();
        }

        // One feed: its page of items from the start the query gives (an item id, or an index).
        static void answerFeed(WbxmlNode q, string url, WbxmlSerializer s)
        {
            Feed feed = s_feeds.FirstOrDefault(f => f.Url == url);
            if (feed == null)
            {
                string widget = s_topics.Keys.FirstOrDefault(w => watchlistUrl(w) == url);
                if (widget == null)
                    return;
                feed = new Feed { Url = url, Title = s_categories.First(c => c[0] == widget && c[1] == WATCHLIST)[3] };
            }
            List<Item> items = feedItems(url);
            WbxmlNode start = q.child(CodepageNews2.T_NEWS2_START);
            if (start != null)
            {
                WbxmlNode item = start.child(CodepageNews2.T_NEWS2_ITEM);
                int first = item != null ? items.FindIndex(i => i.Id == item.text(CodepageNews2.T_NEWS2_ID)) : start.number(CodepageNews2.T_NEWS2_ITEMINDEX, 0);
                items = first < 0 ? new List<Item>() : items.Skip(first).ToList();
            }
            WbxmlNode count = q.child(CodepageNews2.T_NEWS2_COUNT);
            int n = count == null ? 30 : count.number(CodepageNews2.T_NEWS2_ITEMSPERFEED, count.number(CodepageNews2.T_NEWS2_ITEM, 30));
            WbxmlNode parts = q.child(CodepageNews2.T_NEWS2_PARTS);
            writeFeed(s, feed, items, n, parts, parts == null);
        }

        static void writeFeed(WbxmlSerializer s, Feed feed, List<Item> items, int count, WbxmlNode parts, bool articles)
        {
            bool watchlist = feed.Source == null;
            List<Item> all = feedItems(feed.Url);
            long timestamp = all.Count == 0 ? now() : all.Max(i => i.Time);
            s.startTag(CodepageNews2.T_NEWS2_FEED);
            s.attribute(CodepageNews2.AN_NEWS2_TYPE, watchlist ? "watchlist/topics" : "news");
            if (feed.Hint != "none")
                s.attribute(CodepageNews2.AN_NEWS2_HINT, feed.Hint);
            s.stringTag(CodepageNews2.T_NEWS2_URL, feed.Url);
            s.stringTag(CodepageNews2.T_NEWS2_TITLE, feed.Title);
            if (feed.Description != null)
            {
                WbxmlNode description = parts == null ? null : parts.child(CodepageNews2.T_NEWS2_FEED)?.child(CodepageNews2.T_NEWS2_DESCRIPTION);
                int length = description == null || description.attr(CodepageNews2.AN_NEWS2_LENGTH) == null ? int.MaxValue : int.Parse(description.attr(CodepageNews2.AN_NEWS2_LENGTH));
                s.stringTag(CodepageNews2.T_NEWS2_DESCRIPTION, feed.Description.Length > length ? feed.Description.Substring(0, length) : feed.Description);
            }
            s.stringTag(CodepageNews2.T_NEWS2_TIMESTAMP, timestamp.ToString());
            s.stringTag(CodepageNews2.T_NEWS2_EXPIRES, (timestamp + LIFETIME).ToString());
            s.stringTag(CodepageNews2.T_NEWS2_COUNT, items.Count.ToString());
            for (int i = 0; i < items.Count && i < count; i++)
                writeItem(s, items[i], watchlist, articles, all, feed.Hint == "summary");
            s.endTag();
        }

        static void writeItem(WbxmlSerializer s, Item item, bool topic, bool article, List<Item> all, bool summary)
        {
            s.startTag(CodepageNews2.T_NEWS2_ITEM);
            s.attribute(CodepageNews2.AN_NEWS2_TYPE, topic ? "watchlist/item" : "news/article");
            s.stringTag(CodepageNews2.T_NEWS2_ID, item.Id);
            s.stringTag(CodepageNews2.T_NEWS2_TITLE, item.Title);
            s.stringTag(CodepageNews2.T_NEWS2_TIMESTAMP, item.Time.ToString());
            s.startTag(CodepageNews2.T_NEWS2_LINK);
            // an item's own link (type:data, e.g. content:<reference>) or its story's web page
            string[] link = item.Link == null ? new[] { "default", "http://news.portal.example/story/" + item.Id } : item.Link.Split(new[] { ':' }, 2);
            s.attribute(CodepageNews2.AN_NEWS2_TYPE, topic ? item.Summary : link[0]);
            s.text(topic ? item.Id : link[1]);
            s.endTag();
            if (!topic)
            {
                s.stringTag(CodepageNews2.T_NEWS2_SUBTITLE, item.Summary);
                s.startTag(CodepageNews2.T_NEWS2_IMAGE);
                s.attribute(CodepageNews2.AN_NEWS2_URL, "http://news.portal.example/img/" + item.Id + ".png");
                s.attribute(CodepageNews2.AN_NEWS2_WIDTH, "120");
                s.attribute(CodepageNews2.AN_NEWS2_HEIGHT, "90");
                s.endTag();
            }
            if (article)
            {
                // a feed of summaries gives the summary; the full text is on the story's web page
                s.stringTag(CodepageNews2.T_NEWS2_DESCRIPTION, "(" + item.Source + ") " + (summary ? item.Summary : item.Body));
                int at = all.FindIndex(i => i.Id == item.Id);
                if (at + 1 < all.Count)
                    writeNeighbor(s, CodepageNews2.T_NEWS2_NEXT, all[at + 1]);
                if (at > 0)
                    writeNeighbor(s, CodepageNews2.T_NEWS2_PREVIOUS, all[at - 1]);
            }
            s.endTag();
        }

        static void writeNeighbor(WbxmlSerializer s, int tag, Item item)
        {
            s.startTag(tag);
            s.stringTag(CodepageNews2.T_NEWS2_ID, item.Id);
            s.stringTag(CodepageNews2.T_NEWS2_TITLE, item.Title);
            s.endTag();
        }

        /// <summary>The search profile of "Add to watch list" (data/panel.txt).</summary>
        public const string WATCHLIST_PROFILE = "watchlist";

        // A search with that profile lists its phrase first as a watch-list item (the search
        // panel's watch-list type) of the classification the news widgets take, a topic whose
        // items are that search again.
        public static void watchlistTopic(WbxmlSerializer s, string phrase)
        {
            s.startTag(CodepageSearch2.T_SEARCH2_LIST);
            s.attribute(CodepageSearch2.AN_SEARCH2_CAT, WATCHLIST_PROFILE);
            s.attribute(CodepageSearch2.AN_SEARCH2_TOTAL, "1");
            s.startTag(CodepageSearch2.T_SEARCH2_ITEM);
            s.startTag(CodepageSearch2.T_SEARCH2_REFERENCE);
            foreach (string[] key in new[] { new[] { "x_classification", "topic" }, new[] { "x_title", phrase }, new[] { "x_type", com.yahoo.go.app.NewsManager2.LINK_TYPE_SEARCH }, new[] { "x_data", phrase } })
            {
                s.startTag(CodepageSearch2.T_SEARCH2_KEY);
                s.attribute(CodepageSearch2.AN_SEARCH2_NAME, key[0]);
                s.text(key[1] ?? "");
                s.endTag();
            }
            s.endTag();
            s.endTag();
            s.endTag();
        }

        // Runs the commands; a feed that cannot be added goes back to the client as a command to
        // remove it again, which the client replays on its copy.
        static void answerCommands(WbxmlNode commands, WbxmlSerializer s)
        {
            List<string[]> undo = new List<string[]>();
            foreach (WbxmlNode command in commands.all(CodepageNews2.T_NEWS2_COMMAND))
            {
                WbxmlNode category = command.child(CodepageNews2.T_NEWS2_CATEGORY);
                string widget = category.text(CodepageNews2.T_NEWS2_NAME);
                List<string> urls = command.all(CodepageNews2.T_NEWS2_FEED).Select(f => f.text(CodepageNews2.T_NEWS2_URL)).ToList();
                List<string> mine = s_userFeeds.ContainsKey(widget) ? s_userFeeds[widget] : null;
                switch (command.token(CodepageNews2.AN_NEWS2_TYPE))
                {
                    case CodepageNews2.AV_NEWS2_ADDFEEDS:
                        foreach (string url in urls)
                        {
                            if (mine == null || !s_feeds.Any(f => f.Url == url))
                                undo.Add(new[] { widget, url });
                            else if (!mine.Contains(url))
                                mine.Add(url);
                        }
                        break;
                    case CodepageNews2.AV_NEWS2_REMOVEFEEDS:
                        urls.ForEach(url => mine?.Remove(url));
                        break;
                    case CodepageNews2.AV_NEWS2_UPDATEFEEDS:
                        if (mine != null)
                            s_userFeeds[widget] = urls.Where(mine.Contains).Concat(mine.Where(u => !urls.Contains(u))).ToList();
                        break;
                    case CodepageNews2.AV_NEWS2_ADDTOPICS:
                    case CodepageNews2.AV_NEWS2_REMOVETOPICS:
                        foreach (WbxmlNode t in command.all(CodepageNews2.T_NEWS2_TOPIC))
                        {
                            string type = t.text(CodepageNews2.T_NEWS2_TYPE), data = t.text(CodepageNews2.T_NEWS2_DATA);
                            topics(widget).RemoveAll(x => x.Type == type && x.Data == data);
                            if (command.token(CodepageNews2.AN_NEWS2_TYPE) == CodepageNews2.AV_NEWS2_ADDTOPICS)
                                topics(widget).Add(new Topic { Title = t.text(CodepageNews2.T_NEWS2_TITLE) ?? data, Type = type, Data = data, Time = now() });
                        }
                        break;
                }
                s_changed[widget] = now();
            }
            if (undo.Count == 0)
                return;
            s.startTag(CodepageNews2.T_NEWS2_COMMANDS);
            foreach (string[] u in undo)
            {
                s.startTag(CodepageNews2.T_NEWS2_COMMAND);
                s.attribute(CodepageNews2.AN_NEWS2_TYPE, CodepageNews2.AV_NEWS2_REMOVEFEEDS);
                s.startTag(CodepageNews2.T_NEWS2_CATEGORY);
                s.stringTag(CodepageNews2.T_NEWS2_NAME, u[0]);
                s.stringTag(CodepageNews2.T_NEWS2_SOURCE, "user");
                s.endTag();
                s.startTag(CodepageNews2.T_NEWS2_FEED);
                s.stringTag(CodepageNews2.T_NEWS2_URL, u[1]);
                s.endTag();
                s.endTag();
            }
            s.endTag();
        }
    }
}
