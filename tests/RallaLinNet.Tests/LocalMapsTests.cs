using System;
using System.IO;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.util;
using com.yahoo.maps;
using javaNet.util;
using Xunit;

namespace RallaLinNet.Tests
{
    // The local screens' jobs through LocalManager against the server stand-in's "local" service
    // on a free loopback port: the location from a typed address or the cell id, driving
    // directions with their route on the map, traffic, saved places and routes. The map model's
    // own rules are in MapsMailMessengerTests.
    [Collection("RallaLin storage")]
    public class LocalMapsTests : IDisposable, ITicketListener
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-local-" + Guid.NewGuid().ToString("N"));
        readonly PortalServer.Portal m_portal;
        readonly LocalManager m_local;

        public LocalMapsTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "3500000000" + Guid.NewGuid().GetHashCode());
            if (com.yahoo.go.skinui.Str.t == null)
            {
                com.yahoo.go.skinui.Str.t = new string[2000];
                for (int i = 0; i < com.yahoo.go.skinui.Str.t.Length; i++)
                    com.yahoo.go.skinui.Str.t[i] = "s" + i;
            }
            if (RallaLin.s_rallalin == null)
                new RallaLin();
            RallaLin.s_navContent = new com.yahoo.go.skinui.NavContentArea();
            RallaLin.s_rallalin.checkCreateAppCfgMgr();
            RallaLin.s_rallalin_intl = "us";
            RallaLin.s_rallalin.useMetricSystem(false, false);
            PhoneConstants.CallSeriallyWorkaround = true;
            m_portal = PortalServer.Portal.start(0);
            YHttp.initialize();
            YHttp.setRallaLinHost("127.0.0.1:" + m_portal.Port);
            LocalManager.freeInstance();
            m_local = LocalManager.getInstance(true);
        }

        public void Dispose()
        {
            YahooManager.setLogIn(false);
            PhoneConstants.CallSeriallyWorkaround = false;
            RallaLin.s_navContent = null;
            m_portal.stop();
            Stores.CloseAndDelete(Dir);
        }

        // A ticket with a listener returns to it on the UI thread; there is no display loop here,
        // so the program's queue for phones whose callSerially fails is run (as StartPathTests does).
        static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 300 && ticket.resultStatus == -1; i++)
                Thread.Sleep(50);
            RallaLin.doCallSerially();
            return ticket.resultStatus;
        }

        public void ticketReturned(Ticket ticket, int returnStatus, string errorMessage)
        {
        }

        // A request made as the panel makes it: the manager's call between startPage and endPage.
        static Ticket Page(AbstractManager manager, int state, Action<Ticket> call)
        {
            var ticket = Ticket.getUserTicket(state);
            AbstractManager.startPage(manager);
            call(ticket);
            AbstractManager.endPage();
            Wait(ticket);
            return ticket;
        }

        static object[] Place(string name, string lat, string lon, string street, string city)
        {
            var loc = new object[Util.LOC_ARRAY_LENGTH];
            loc[Util.LOC_LATLON] = new[] { lat, lon };
            loc[Util.LOC_NAME] = name;
            loc[Util.LOC_STREET] = street;
            loc[Util.LOC_CITY] = city;
            loc[Util.LOC_STATE] = "CA";
            return loc;
        }

        static readonly object[] Market = Place(null, "37.7940", "-122.3950", "1 Market St", "San Francisco");
        static readonly object[] Castro = Place(null, "37.7596", "-122.4350", "500 Castro St", "San Francisco");

        // The directions screen (state 2) is current while its directions are fetched.
        static void DirectionsScreen(object[] data)
        {
            typeof(PanelController).GetField("s_currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, new object[] { null, data, null, null, null });
        }

        object[] Geocode(string text)
        {
            Ticket t = Page(m_local, 1, ticket => Assert.Empty(m_local.getGeoCoordinates(ticket, text, "", "us", null, null)));
            Assert.Equal(Ticket.DONE, t.resultStatus);
            return m_local.getGeoCoordinates(Ticket.createOfflineTicket(), text, "", "us", null, null);
        }

        [Fact]
        public void ATypedAddressBecomesTheSearchLocation()
        {
            object[] found = Geocode("Springfield");
            Assert.Equal(3, found.Length);
            object[] mo = Array.Find(found, l => "MO".Equals(((object[])l)[Util.LOC_STATE])) as object[];
            Assert.Equal("37.209", ((string[])mo[Util.LOC_LATLON])[0]);
            LocalManager.setSearchLocation(mo);
            Assert.Equal("Springfield, MO 65806", Util.getAddressFromLoc(LocalManager.getSearchLocation(), 0));
            Assert.Equal("500 Castro St, San Francisco, CA 94114", Util.getAddressFromLoc((object[])Geocode("500 castro st")[0], 0));

            // an address nobody knows gives no result, which the panel shows as not found
            Assert.Empty(Geocode("Atlantis"));
        }

        [Fact]
        public void TheCellIdGivesTheLocationUnlessTheCellIsUnknown()
        {
            // the screen, its listener, gets the answer
            var ticket = Ticket.getUserTicket(LocalPanel2.TICKET_ZONETAG_QUERY, this);
            LocalManager.setCurrentCellID("10422", "220", "410", "310", ticket, true);
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Assert.True(LocalManager.currentCellIDLocationAvailable());
            object[] here = LocalManager.getCellIDLocation();
            Assert.Equal(new[] { "37.7599", "-122.4148" }, (string[])here[Util.LOC_LATLON]);
            Assert.Equal("San Francisco, CA 94110", Util.getAddressFromLoc(here, 0));

            var unknown = Ticket.getUserTicket(LocalPanel2.TICKET_ZONETAG_QUERY, this);
            LocalManager.setCurrentCellID("99", "1", "410", "310", unknown, true);
            Assert.Equal(AbstractManager.TICKET_RC_DATA_NO_LONGER_AVAILABLE, Wait(unknown));
            Assert.Same(LocalManager.CELL_LOCATION_NOT_FOUND, LocalManager.getCellIDLocation());
        }

        [Fact]
        public void ANewCellWithoutConsentToCellPositioningStillAnswersTheScreen()
        {
            // no query goes out, and the screen's ticket comes back rather than being kept waiting
            var ticket = Ticket.getUserTicket(LocalPanel2.TICKET_ZONETAG_QUERY, this);
            LocalManager.setCurrentCellID("10424", "220", "410", "310", ticket, false);
            Assert.Equal(AbstractManager.TICKET_RC_INTERNAL_ERROR, Wait(ticket));
        }

        [Fact]
        public void WithoutGpsTheDevicesCellSetsTheLocation()
        {
            // a device booked into cell 30550 of area 410 (004's GetCellID stand-in): where GPS is
            // not used, the panel asks for the cell's place this way (getGPSCellLoc)
            Environment.SetEnvironmentVariable("WINCE_CELLID", "30550");
            Environment.SetEnvironmentVariable("WINCE_LAC", "410");
            bool supported = LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE, enabled = LocalManager.CELL_DATA_TRACKING_ENABLED;
            LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE = true;
            LocalManager.CELL_DATA_TRACKING_ENABLED = true;
            try
            {
                var ticket = Ticket.getUserTicket(LocalPanel2.TICKET_UPDATE_CELL_POSITON_ACUIRED, this);
                LocalManager.trackCellData(null, true, ticket, true);
                Assert.Equal(Ticket.DONE, Wait(ticket));
                Assert.Equal("30550:410::", LocalManager.getCurrentCellID());
                // the row makes it the search location: Palo Alto, local_cells.txt's place of the cell
                LocalManager.setSearchLocation(LocalManager.getCellIDLocation());
                Assert.Equal("Palo Alto, CA 94301", Util.getAddressFromLoc(LocalManager.getSearchLocation(), 0));
            }
            finally
            {
                LocalManager.CELL_DATA_TRACKING_SUPPORTED_BY_DEVICE = supported;
                LocalManager.CELL_DATA_TRACKING_ENABLED = enabled;
                Environment.SetEnvironmentVariable("WINCE_CELLID", null);
                Environment.SetEnvironmentVariable("WINCE_LAC", null);
            }
        }

        [Fact]
        public void DirectionsListTheStepsAndTheirRouteLiesOnTheMap()
        {
            DirectionsScreen(new object[] { Market, Castro, null, null, new javaNet.lang.Integer(0) });
            Ticket t = Page(m_local, 6, ticket => Assert.Null(m_local.getDrivingDirection(ticket, Market, Castro, "us", 240, 260, 4, 20)));
            Assert.Equal(Ticket.DONE, t.resultStatus);

            // the panel reads them from the cache, under the start and end the answer named
            object[] state = (object[])PanelController.smGetStateData();
            object[] dd = (object[])m_local.getDDDataFromCache(false, (object[])state[0], (object[])state[1]);
            Assert.Equal("mi", dd[LocalManager.DRIV_DIR_DIST_UNITS]);
            object[] steps = (object[])dd[LocalManager.DRIV_DIR_ROAD_SEG];
            Assert.Equal(new[] { "Head south on 1 Market St", "Turn right to head west toward 500 Castro St", "Arrive at 500 Castro St, San Francisco" },
                Array.ConvertAll(steps, s => (string)((object[])s)[2]));
            double sum = double.Parse((string)((object[])steps[0])[3]) + double.Parse((string)((object[])steps[1])[3]);
            Assert.InRange(double.Parse((string)dd[LocalManager.DRIV_DIR_DIST]), sum - 0.11, sum + 0.11);

            // the overview points at the directions' zoom start at the start and end at the
            // destination, both on the screen
            var map = new YMapComponent(null);
            map.resize(0, 0, 240, 260);
            var route = (Vector)dd[LocalManager.DRIV_DIR_OVERVIEW_POINTS];
            map.initRouteDisplay(new object[] { Market[0], Castro[0] }, int.Parse((string)dd[LocalManager.DRIV_DIR_MAG]), route, true, YMapComponent.MODE_RESULTS_LIST, 0, -1);
            int[] a = RouteEnd(map, (RoadSegmentInfo)route.firstElement(), true);
            int[] b = RouteEnd(map, (RoadSegmentInfo)route.lastElement(), false);
            AssertNear(map.gm.toScreen(new GeoPoint(37.7940, -122.3950, 0f, 0)), a);
            AssertNear(map.gm.toScreen(new GeoPoint(37.7596, -122.4350, 0f, 0)), b);
            Assert.InRange(a[0], 0, 240);
            Assert.InRange(b[1], 0, 260);

            // the same place as start and destination is the server's usage error 1
            DirectionsScreen(new object[] { Market, Market, null, null, null });
            Ticket same = Page(m_local, 6, ticket => m_local.getDrivingDirection(ticket, Market, Market, "us", 240, 260, 4, 20));
            Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_USAGE, same.resultStatus);
            Assert.Equal(1, same.usageErrorID);
        }

        [Fact]
        public void TheSameStartAndEndLeavesNoLoadingScreenBehind()
        {
            // the server's answer to directions with one place for both ends: usage error 1
            Ticket same = Page(m_local, 6, ticket => m_local.getDrivingDirection(ticket, Market, Market, "us", 240, 260, 4, 20));
            Assert.Equal(1, same.usageErrorID);

            // the program's commands (the loading screen's Cancel, Back; labels for strings another
            // test left empty) and the skin the message draws with, from the first server call
            // (initdata) as a start gets it
            for (int i = 0; i < com.yahoo.go.skinui.Str.t.Length; i++)
                com.yahoo.go.skinui.Str.t[i] = com.yahoo.go.skinui.Str.t[i] ?? "s" + i;
            typeof(RallaLin).GetMethod("initializeCommands", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            var init = Ticket.getTicket(1975);
            init.flags &= ~Ticket.LEGACY_PROCESS;
            init.manager = RallaLin.s_rallalin.checkCreateAppCfgMgr();
            init.jobID = AppCfgMgr.JOB_ID_FIRST_SERVER_CALL;
            init.jobParams = new object[] { javaNet.lang.Boolean.TRUE };
            WorkerThread.queueBackgroundJob(init);
            Assert.Equal(Ticket.DONE, Wait(init));
            if (WidgetManager.getInstance() == null)
                WidgetManager.createInstance();

            // the directions form (state 1), then the directions screen (state 2) loading them
            var panel = new LocalPanel2();
            PanelController._getStateHandlerRegistry().put(LocalPanel2.WIDGET_ID, new RallaLinWeakReference(panel));
            object[] data = { Market, Market, null, null, null };
            PanelController.smPushState(PanelController.smCreateUSI(LocalPanel2.WIDGET_ID, 1, 0), -1, data, PanelController.STATEFLAG_NO_CONTENT_UPDATE);
            PanelController.smPushState(PanelController.smCreateUSI(LocalPanel2.WIDGET_ID, 2, 0), -1, data, PanelController.STATEFLAG_NO_CONTENT_UPDATE);
            panel.getStateContent(PanelController.smGetUSI(), data);
            Assert.True(PanelController.loadingScreenRunning());

            // the answer handed to the panel as the worker thread hands it: its message over the
            // screen; its OK (sequence -1) goes back to the form, and no loading screen stays
            panel.ticketReturned(same, same.resultStatus, same.errorMessage);
            Assert.NotNull(RallaLin.s_rallalin.peekComponent());
            panel.errorHandler(-1);
            Assert.Equal(1, PanelController.smGetUSIStateId(PanelController.smGetUSI()));
            Assert.False(PanelController.loadingScreenRunning());
            PanelController.smUnregisterStateHandler(panel);
        }

        [Fact]
        public void DirectionsFromTheMapStartAtTheMapsCentre()
        {
            // a map of places (state 3) centred on Market St; its driving directions open the
            // directions form (state 1) with the centre as the start
            var panel = new LocalPanel2();
            PanelController._getStateHandlerRegistry().put(LocalPanel2.WIDGET_ID, new RallaLinWeakReference(panel));
            PanelController.smPushState(PanelController.smCreateUSI(LocalPanel2.WIDGET_ID, 3, 0), -1, null, PanelController.STATEFLAG_NO_CONTENT_UPDATE);
            var map = new YMapComponent(panel);
            map.resize(0, 0, 240, 260);
            map.gm.init(new GeoPoint(37.7940, -122.3950, 0f, 0));
            typeof(LocalPanel2).GetField("m_map", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, map);
            panel.commandAction(PanelController.id2cmd(774), null);
            Assert.Equal(1, PanelController.smGetUSIStateId(PanelController.smGetUSI()));
            string[] start = (string[])((object[])((object[])PanelController.smGetStateData())[0])[Util.LOC_LATLON];
            Assert.InRange(double.Parse(start[0]), 37.7935, 37.7945);
            Assert.InRange(double.Parse(start[1]), -122.3955, -122.3945);
            PanelController.smUnregisterStateHandler(panel);
        }

        static int[] RouteEnd(YMapComponent map, RoadSegmentInfo seg, bool first)
        {
            var proj = new MercatorProjection(GeoMap.getZoom(), GeoMap.TILE_SIZE, GeoMap.TILE_SIZE);
            int t = first ? 0 : seg.points.Length - 1;
            short[] pts = seg.points[t];
            int i = first ? 0 : pts.Length - 2;
            return map.gm.toScreen(proj.xy_to_ll(seg.tileCoordsX[t], seg.tileCoordsY[t], pts[i], GeoMap.TILE_SIZE - pts[i + 1]));
        }

        static void AssertNear(int[] expected, int[] actual)
        {
            Assert.InRange(actual[0], expected[0] - 2, expected[0] + 2);
            Assert.InRange(actual[1], expected[1] - 2, expected[1] + 2);
        }

        [Fact]
        public void ANewZoomGetsTheRoutePointsForThatZoom()
        {
            Ticket t = Page(m_local, 5, ticket => m_local.getDrivingRoutePoints(ticket, Market, Castro, 2));
            Assert.Equal(Ticket.DONE, t.resultStatus);
            Vector points = LocalManager.getfetchedRoutePoints();
            Assert.Equal(2, points.size());
            // at level 2 a pixel is a quarter of level 4's: the first point lies in the tile of
            // the start at level 2
            var seg = (RoadSegmentInfo)points.firstElement();
            var proj = new MercatorProjection(2, GeoMap.TILE_SIZE, GeoMap.TILE_SIZE);
            GeoPoint start = proj.xy_to_ll(seg.tileCoordsX[0], seg.tileCoordsY[0], seg.points[0][0], GeoMap.TILE_SIZE - seg.points[0][1]);
            Assert.InRange(start.m_lat, 37.7935, 37.7945);
            Assert.InRange(start.m_lon, -122.3955, -122.3945);
            // read once: the map takes them
            Assert.Equal(0, LocalManager.getfetchedRoutePoints().size());
        }

        [Fact]
        public void TrafficListsTheIncidentsNearThePlaceAndTellsWhereThereIsNone()
        {
            var panel = (LocalPanel2)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(LocalPanel2));
            LocalManager.setSearchLocation(Place("Union Square", "37.7880", "-122.4075", "", "San Francisco"));
            var ticket = Ticket.getUserTicket(11);
            Assert.Null(m_local.getTrafficAlerts(ticket, false, 1, true, panel));
            Assert.Equal(Ticket.DONE, Wait(ticket));
            Vector alerts = m_local.getTrafficAlerts(Ticket.createOfflineTicket(), false, 1, false, panel);
            Assert.Equal(m_local.getTotalTrafficAlertsCount(), alerts.size());
            object[] nearest = (object[])alerts.firstElement();
            Assert.Equal("Market St at 5th St", nearest[LocalManager.TRF_NAME]);
            Assert.Equal("1", nearest[LocalManager.TRF_SEVERITY]);
            // reported two hours ago
            Assert.Equal(2, m_local.getDiffTime(m_local.getTrafficServerTime(), long.Parse((string)nearest[LocalManager.TRF_RTIME]))[0]);

            // far from every covered road the server has no traffic: usage error 5
            LocalManager.setSearchLocation(Place("Springfield", "39.7817", "-89.6501", "", "Springfield"));
            var far = Ticket.getUserTicket(11);
            m_local.getTrafficAlerts(far, false, 1, true, panel);
            Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_USAGE, Wait(far));
            Assert.Equal(5, far.usageErrorID);
        }

        [Fact]
        public void SavedPlacesAreKeptListedAndDeleted()
        {
            YahooManager.setLogIn(true);
            object[] home = Place("Home", "37.7596", "-122.4350", "500 Castro St", "San Francisco");
            var add = Ticket.getUserTicket(9);
            m_local.addSavedLocation(home, add, null, false);
            Assert.Equal(Ticket.DONE, Wait(add));

            // a fresh manager (another start) lists them from the server
            LocalManager.freeInstance();
            StorageManager.reset(true, true, false);
            var local = LocalManager.getInstance(true);
            var list = Ticket.getUserTicket(LocalPanel2.TICKET_USER_LOCATIONS);
            local.getUserLocations(list, true, false, false, true);
            Assert.Equal(Ticket.DONE, Wait(list));
            object[] saved = (object[])local.getUserLocations(null, false, false, false, false);
            Assert.Single(saved);
            Assert.Equal("Home", ((object[])saved[0])[Util.LOC_NAME]);
            Assert.Equal("500 Castro St", ((object[])saved[0])[Util.LOC_STREET]);

            var remove = Ticket.getUserTicket(LocalPanel2.TICKET_REMOVE_LOCATION);
            local.removeSavedLocation((object[])saved[0], remove);
            Assert.Equal(Ticket.DONE, Wait(remove));
            Assert.Empty((object[])local.getUserLocations(null, false, false, false, false));

            // a place without coordinates is refused, and the saving ticket fails
            var refused = Ticket.getUserTicket(9);
            object[] nowhere = Place("Nowhere", null, null, "", "");
            nowhere[Util.LOC_LATLON] = new string[2];
            local.addSavedLocation(nowhere, refused, null, false);
            Assert.NotEqual(Ticket.DONE, Wait(refused));
        }

        [Fact]
        public void AnAnswerForMyCityAloneKeepsTheSavedAndRecentPlaces()
        {
            YahooManager.setLogIn(true);
            Geocode("500 castro st");   // a recent place on the server
            var add = Ticket.getUserTicket(9);
            m_local.addSavedLocation(Place("Home", "37.7596", "-122.4350", "500 Castro St", "San Francisco"), add, null, false);
            Assert.Equal(Ticket.DONE, Wait(add));
            var list = Ticket.getUserTicket(LocalPanel2.TICKET_USER_LOCATIONS);
            m_local.getUserLocations(list, true, false, false, true);
            Assert.Equal(Ticket.DONE, Wait(list));
            int recent = m_local.getRecentlyUsedLocationsOnServer().Length;
            int saved = ((object[])m_local.getUserLocations(null, false, false, false, false)).Length;

            // a start with the saved places cached asks for my city alone
            var city = Ticket.getUserTicket(LocalPanel2.TICKET_USER_LOCATIONS);
            m_local.getUserLocations(city, false, true, false, false);
            Assert.Equal(Ticket.DONE, Wait(city));
            Assert.Equal(recent, m_local.getRecentlyUsedLocationsOnServer().Length);
            var work = Ticket.getUserTicket(9);
            m_local.addSavedLocation(Place("Work", "37.7940", "-122.3950", "1 Market St", "San Francisco"), work, null, false);
            Assert.Equal(Ticket.DONE, Wait(work));
            object[] now = (object[])m_local.getUserLocations(null, false, false, false, false);
            Assert.Equal(saved + 1, now.Length);

            // the server's saved places are left as other tests expect them: none
            foreach (object[] place in now)
            {
                var remove = Ticket.getUserTicket(LocalPanel2.TICKET_REMOVE_LOCATION);
                m_local.removeSavedLocation(place, remove);
                Wait(remove);
            }
        }

        [Fact]
        public void SavedRoutesAreKeptListedAndDeleted()
        {
            YahooManager.setLogIn(true);
            object[] route = { "To work", Market, Castro };
            var save = Ticket.getUserTicket(3);
            m_local.saveRoutes(new object[] { route }, save);
            Assert.Equal(Ticket.DONE, Wait(save));

            LocalManager.freeInstance();
            StorageManager.reset(true, true, false);
            var local = LocalManager.getInstance(true);
            var list = Ticket.getUserTicket(4);
            Assert.Null(local.getSavedRoutes(list));
            Assert.Equal(Ticket.DONE, Wait(list));
            object[] routes = local.getSavedRoutes(Ticket.createOfflineTicket());
            Assert.Single(routes);
            Assert.Equal("To work", ((object[])routes[0])[LocalManager.SVR_NAME]);
            Assert.Equal("1 Market St, San Francisco, CA", Util.getAddressFromLoc((object[])((object[])routes[0])[LocalManager.SVR_START_LOC], 0));

            // removed at once here; the server forgets it too (its answer returns no ticket), so
            // the next start lists none
            local.removeSavedRoute(new[] { "To work" }, Ticket.getUserTicket(LocalPanel2.TICKET_REMOVE_ROUTE));
            Assert.Null(local.getSavedRoutes(Ticket.createOfflineTicket()));
            LocalManager.freeInstance();
            StorageManager.reset(true, true, false);
            var fresh = LocalManager.getInstance(true);
            var next = Ticket.getUserTicket(4);
            Assert.Null(fresh.getSavedRoutes(next));
            Assert.Equal(Ticket.DONE, Wait(next));
            Assert.Null(fresh.getSavedRoutes(Ticket.createOfflineTicket()));
        }
    }
}
