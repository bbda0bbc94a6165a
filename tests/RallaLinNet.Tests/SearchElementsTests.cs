using System;
using System.Linq;
using System.Reflection;
using com.yahoo.go.app;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using javaNet.util;
using Xunit;
using static RallaLinNet.Tests.SearchWidgetsTests;

namespace RallaLinNet.Tests
{
    // The elements of the search pages a user acts on (switchers, options, paginate,
    // maps, search box, form, linked pictures and rows, page id, "Did you mean") against the server
    // stand-in (stubs/PortalServer/Search2Service.cs), through SearchManager2 as its panel asks for
    // the pages, after SearchWidgetsTests' start.
    [Collection("RallaLin storage")]
    public class SearchElementsTests : IDisposable
    {
        readonly SearchWidgetsTests m_start = new SearchWidgetsTests();

        public void Dispose()
        {
            m_start.Dispose();
        }

        // A page of content by its reference (and a form's values), as a landing page asks for it.
        static Vector Content(Vector reference, Vector form = null)
        {
            SearchManager2 m = SearchManager2.getInstance(true);
            Assert.Equal(0, Page(m, t => m.getContent(t, "", "", reference, form, true, true)));
            return m.getContent(Ticket.getTicket(1), "", "", reference, form, true, true);
        }

        static Vector Recipes(string path)
        {
            return Content(Reference("usecrosspoint", "true", "id", "recipes", "path", path));
        }

        static Vector Nearby(params string[] keys)
        {
            return Content(Reference(new[] { "x_reference", "local;find_nearby" }.Concat(keys).ToArray()));
        }

        static object[][] OfType(Vector page, int type)
        {
            return All(page).Cast<object[]>().Where(e => ((javaNet.lang.Integer)e[0]).intValue() == type).ToArray();
        }

        // A link's parameters (its reference), and the page it opens.
        static Vector Keys(object link)
        {
            return (Vector)((object[])link)[6];
        }

        static string Key(object link, string name)
        {
            return SearchManager2.getValueForKey(name, Keys(link));
        }

        static string[] Searches(Vector page)
        {
            return All(Links(page)).Select(l => Key(l, "x_term")).Where(t => t != null).ToArray();
        }

        [Fact]
        public void TheRecipesPagesHaveASwitcherToThePreviousAndNextPage()
        {
            // the first page: only a right arrow, to the second page
            object[] first = OfType(Recipes("today"), 8).Single();
            Assert.Equal("r", first[3]);
            Assert.Equal("Page 1 of 4", first[4]);
            Assert.Equal("ingredients", Key(first[5], "path"));
            Assert.Null(first[6]);
            // the second: both, back to the first and on to the third; the last only a left one
            object[] second = OfType(Content(Keys(first[5])), 8).Single();
            Assert.Equal(new object[] { "lr", "today", "salad" }, new object[] { second[3], Key(second[5], "path"), Key(second[6], "path") });
            Assert.Equal("l", OfType(Recipes("find"), 8).Single()[3]);

            // the panel's arrows: the missing side of a one-sided switcher is not handled (it threw)
            FTIControl control = new FTIControl("Page 1 of 4", null, 0, -1, 0);
            control.setAttribute(new object[] { null, first[5] });
            MethodInfo arrow = typeof(SearchPanel2).GetMethod("actionSwitcher", BindingFlags.NonPublic | BindingFlags.Instance);
            SearchPanel2 panel = (SearchPanel2)WidgetManager.getInstance().createWidgetInstance("gallery");
            Assert.False((bool)arrow.Invoke(panel, new object[] { control, true }));
        }

        [Fact]
        public void ASwitchersOptionsShowAsAHeaderOrAsOneLine()
        {
            // Find nearby: the sort, its header and body references (a header with a body stays a header)
            Vector page = Nearby();
            object[] sort = OfType(page, 16).Single();
            Assert.Equal(new object[] { "sort", 3, "Sort:" }, new object[] { sort[1], ((javaNet.lang.Integer)sort[3]).intValue(), sort[4] });
            object[][] options = ((object[])sort[5]).Cast<object[]>().ToArray();
            Assert.Equal(new[] { true, false }, options.Select(o => javaNet.lang.Boolean.TRUE.Equals(o[6])));
            Assert.Equal(new[] { "header", "body" }, OfType(page, 21).Select(r => (string)r[3]));
            // its other option's link: the kinds of places by name
            Vector byName = Content(Keys(options[1][5]));
            Assert.Equal(new[] { "bank", "cinema", "coffee", "gas", "grocery" }, Searches(byName));
            Assert.True(javaNet.lang.Boolean.TRUE.Equals(((object[])OfType(byName, 16).Single()[5]).Cast<object[]>().Last()[6]));

            // the Recipes pages: the pages on one line (a header without a body is shown short)
            object[] line = OfType(Recipes("salad"), 21).Single();
            Assert.Equal(new object[] { "short", "pages" }, new object[] { line[3], line[4] });

            // the header's fade is drawn (a gradient fixed at its end colour divided by zero)
            FTIControl header = new FTIControl("Sort: Distance", null, 10, -1, 0);
            int[] fade = SearchManager2.getColorGradientFromString("fade_in");
            header.setGradientColors(fade[0], fade[1]);
            header.resize(0, 0, 240, 20);
            header.paint(javax.microedition.lcdui.Image.createImage(240, 20).getGraphics());
        }

        [Fact]
        public void TheNearbyListIsPaged()
        {
            object[] first = OfType(Nearby("sort", "name"), 19).Single();
            Assert.Null(first[3]);
            Assert.Equal("1-5 of 12", first[5]);
            Assert.Equal("More", Key(first[4], "label"));
            Vector next = Content(Keys(first[4]));
            Assert.Equal(new[] { "hotel", "museum", "park", "parking", "pharmacy" }, Searches(next));
            object[] second = OfType(next, 19).Single();
            Assert.Equal("0", Key(second[3], "offset"));
            Assert.Equal("10", Key(second[4], "offset"));
        }

        [Fact]
        public void APlacesPageShowsItOnTheMapAndTheWayThere()
        {
            SearchManager2 m = SearchManager2.getInstance(true);
            object[] here = new object[Util.LOC_ARRAY_LENGTH];
            here[0] = new[] { "37.7793", "-122.4193" };
            for (int i = 1; i <= 5; i++)
                here[i] = "";
            m.initializeSearch(new object[] { "museum", null, null, here, null, null, null, null });
            Vector museum = Reference("x_id", "p26");
            Assert.Equal(0, Page(m, t => m.getContent(t, "local", null, museum, null, true, false)));
            object[][] maps = OfType(m.getContent(Ticket.getTicket(1), "local", null, museum, null, true, false), 20);
            Assert.Equal(2, maps.Length);
            // show map: the place at its center; map: from the query's location to the place
            Assert.Equal(new[] { "37.7857", "-122.4011" }, (string[])((object[])maps[0][6])[0]);
            Assert.Equal(new[] { "37.7793", "-122.4193" }, (string[])((object[])maps[1][8])[0]);
            Assert.Equal(new[] { "37.7857", "-122.4011" }, (string[])((object[])maps[1][9])[0]);
        }

        [Fact]
        public void TheNearbyPageHasASearchBoxForItsLocation()
        {
            object[] box = OfType(Nearby(), 18).Single();
            Assert.Equal("onesearch", box[3]);
            Assert.Equal("Search nearby", box[13]);
            Assert.Equal("user", box[14]);
        }

        [Fact]
        public void AFormsSubmitIsAnsweredFromItsFieldValues()
        {
            object[] form = OfType(Recipes("find"), 12).Single();
            Assert.Equal(com.yahoo.go.app.protocol.CodepageSearch2.AV_SEARCH2_SUBMITFORM, ((javaNet.lang.Integer)form[3]).intValue());
            object[][] fields = OfType((Vector)form[5], 13);
            Assert.Equal(new object[] { "ingredient", "Ingredient" }, new object[] { fields[0][4], fields[0][6] });
            Assert.Equal("Find", fields[1][8]);
            // submitted as SearchPanel2.actionSubmitForm does: the form's link with the field values
            Vector values = new Vector();
            values.addElement(new[] { "ingredient", "butter" });
            values.addElement(new[] { "submit", "Find" });
            Vector answer = Content(Keys(form[4]), values);
            Assert.Contains("2 pages hold \"butter\"", Texts(answer));
            Assert.Equal(new[] { "today", "ingredients" }, All(Links(answer)).Select(l => Key(l, "path")).Where(p => p != "find"));
        }

        [Fact]
        public void APageOffersItsOwnOptionsAndGoTo()
        {
            object[][] blocks = OfType(Recipes("today"), 16).Where(b => ((javaNet.lang.Integer)b[3]).intValue() != 3).ToArray();
            // options (2): the entries of the Options menu; goto (1): its submenu
            Assert.Equal(new[] { 2, 1 }, blocks.Select(b => ((javaNet.lang.Integer)b[3]).intValue()));
            Assert.Equal(new[] { "find" }, ((object[])blocks[0][5]).Select(o => Key(((object[])o)[5], "path")));
            Assert.Equal(new[] { "Recipe of the day: tomato soup", "Ingredients", "Summer salad", "Find a recipe" },
                ((object[])blocks[1][5]).Select(o => Key(((object[])o)[5], "label")));
        }

        [Fact]
        public void PicturesHeadersTableRowsAndBannersOpenTheirLinks()
        {
            // a web result's page: the images sharing a word of its title, each a picture and its text
            object[] related = OfType(Content(Reference("x_id", "14")), 3).Single();
            Assert.Equal("19", Key(related[4], "x_id"));
            // the image's page: its picture opens it, the other images' thumbnails open their pages
            Vector image = Content(Keys(related[4]));
            object[] picture = OfType(image, 0).Single();
            Assert.Equal("http://images.portal.example/jazz-club.jpg", picture[4]);
            Assert.Equal("http://images.portal.example/jazz-club.jpg", Key(picture[12], "link_url"));
            Vector thumbs = (Vector)OfType(image, 6).Single()[4];
            Assert.Equal(new[] { "16", "17", "18" }, All(thumbs).Select(l => Key(l, "x_id")));
            Assert.Equal("http://images.portal.example/coffee-beans.jpg", ((object[])((object[])thumbs.elementAt(0))[5])[4]);

            // the Recipes pages: a header row, a table whose rows search their ingredient, a banner
            Assert.Equal("today", Key(OfType(Recipes("salad"), SearchManager2.CONTENT_ELEMENT_HEADER).Single()[4], "path"));
            object[] table = OfType(Recipes("ingredients"), SearchManager2.CONTENT_ELEMENT_TABLE).Single();
            Assert.Equal(new[] { "onion", "butter", "tomatoes", "stock" }, ((object[])table[5]).Select(r => Key(((object[])r)[2], "x_term")));
            object[] banner = OfType(Recipes("today"), SearchManager2.CONTENT_ELEMENT_BANNER_AD).Single();
            Assert.Equal("Summer salad, this week's favourite", banner[4]);
            Assert.Equal("salad", Key(banner[5], "path"));
        }

        [Fact]
        public void AResultsPageIdIsKeptAmongTheRecentPages()
        {
            object[] id = OfType(Content(Reference("x_id", "14")), 14).Single();
            Assert.Equal(new object[] { 0, "Jazz for beginners", "14" }, new object[] { ((javaNet.lang.Integer)id[3]).intValue(), id[5], id[7] });
            // as SearchPanel2.addPageToRecentList keeps it
            SearchManager2 m = SearchManager2.getInstance(true);
            m.addToRecentList(((javaNet.lang.Integer)id[3]).intValue(), true, null, (string)id[5], null, (string)id[7], null);
            Assert.Contains(m.getRecentList(0).Cast<object[]>(), r => (string)r[1] == "Jazz for beginners");
        }

        [Fact]
        public void AMisspelledSearchOffersTheRightWordAndResultsOfferRelatedSearches()
        {
            SearchManager2 m = Search("cofee");
            Assert.Equal(new object[] { "coffee" }, (object[])m.getDidYouMean()[5]);
            Assert.Equal("web", ((object[])m.getClusteredSearchResults(Ticket.getTicket(1)).elementAt(0))[0]);
            Assert.Null(m.getAlsoTry());
            // a search whose results hold a top search offers it
            m = Search("beans");
            Assert.Null(m.getDidYouMean());
            Assert.Equal(new object[] { "coffee" }, (object[])m.getAlsoTry()[5]);
        }
    }
}
