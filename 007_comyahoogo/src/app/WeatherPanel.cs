/*
 * Drives a weather widget's screens through a panel state machine. The screens are a
 * bookmarked-city list, a per-city extended forecast, location search results for adding a city or
 * for a contextual lookup, a contextual detail view, and a settings screen under state 251.
 * getStateContent builds the layout for m_currentState, and each builder asks WeatherManager for
 * data with a Ticket. When that ticket carries the NETWORK or OFFLINE flag, a loading screen is
 * shown instead, and ticketReturned later calls updateContent so the screen is rebuilt.
 * commandAction and componentAction turn commands and dialog results into pushes, pops and
 * replacements on the state stack, and into add or remove requests finished in ticketReturned.
 * persistState saves a compact summary of the shown city as widget state.
 */
using System;
using javax.microedition.lcdui;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

namespace com.yahoo.go.app
{
    /// <summary>
    /// Implements the layout, ticket and key listener interfaces, so one instance receives layout
    /// callbacks, WeatherManager ticket results and key presses. The constructor registers it with
    /// the manager and with RallaLin.
    /// </summary>
    public class WeatherPanel : PanelController, ILayoutListener, ITicketListener, IKeyListener
    {
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// Used to build every USI of this panel, for ad lookup, for the shared settings items and
        /// for persisted widget state. enteringState compares it with the previous USI's panel id
        /// to detect entry from another panel.
        /// </summary>
        public const string WIDGET_ID = "rallalin-weather";

        // Error types
        private const int WEATHER_ERROR_SET_DEFAULT_CITY = 1;
        /// <summary>
        /// ticketReturned passes this type for every ticket error it reports; showError treats it
        /// the same as its default case.
        /// </summary>
        private const int WEATHER_ERROR_CUSTOM = 2;

        // State constants
        public const int STATE_CITY_LIST = 0;
        /// <summary>
        /// State ids stored in USIs. getStateContent and commandAction switch on m_currentState
        /// against these values and against the literal 251 for the settings screen.
        /// </summary>
        public const int STATE_ADD_CITY_RESULTS = 40;
        public const int STATE_EXTENDED_FORCAST = 50;
        public const int STATE_CONTEXTUAL_SEARCH = 60;
        public const int STATE_CONTEXT_RESULT = 70;
        public const int STATE_CONTEXT_DETAIL = 80;

        /// <summary>
        /// Labels of the in-page navigation CommandEx objects built in createExtendedForcastScreen.
        /// commandAction recognises those commands by comparing getLabel() with these strings, so a
        /// label and its constant must stay identical.
        /// </summary>
        private const String CMD_WEATHER_TO_TOP_OF_PAGE = "WEATHER_TO_TOP";
        private const String CMD_WEATHER_TO_END_OF_PAGE = "WEATHER_TO_END";
        private const String CMD_WEATHER_TO_NEXT_IN_PAGE = "WEATHER_TO_NEXT";
        private const String CMD_WEATHER_TO_PREVIOUS_IN_PAGE = "WEATHER_TO_PREVIOUS";

        // Transition types
        private const int TRANSITION_1 = 1;
        /// <summary>
        /// Transition codes handed to smPushState and smReplaceState. The code below uses 1, 2 and
        /// 4, plus the literal -1 for pushes without a named transition.
        /// </summary>
        private const int TRANSITION_2 = 2;
        private const int TRANSITION_3 = 3;
        private const int TRANSITION_4 = 4;
        private const int TRANSITION_5 = 5;
        private const int TRANSITION_6 = 6;

        // Ticket ids
        private const int TICKET_ADD_CITY = 112;
        /// <summary>
        /// Ticket ids share a numeric space with state ids, because ticketReturned compares
        /// Ticket.getTicketStateID against both kinds. They must therefore not equal any STATE_
        /// value or 251.
        /// </summary>
        public const int TICKET_GET_USER_SETTINGS = 113;
        private const int TICKET_REMOVE_CITY = 114;

        // State data fields
        private const int STATEDATA_CITIE_ID = 0;
        private const int STATEDATA_NUMBER_OF_FIELDS = 1;

        /// <summary>
        /// Shared command compared by reference in commandAction. Matching it, or command 772,
        /// stops the loading animation and returns to the carousel.
        /// </summary>
        private static Command s_backToPanelCmd = new Command(Str.t[21], 5, 0);

        /// <summary>
        /// Shared weather data source. Every screen builder and user action goes through it, and
        /// isManagerInstanceUsed reports whether a given manager is this one.
        /// </summary>
        private WeatherManager m_manager;

        /// <summary>
        /// Layout last returned by getStateContent. Command 809 in the city list reads its selected
        /// item to find the city to remove, and back from the list clears it.
        /// </summary>
        private Layout m_currentLayout;

        /// <summary>
        /// Non-null only while a network fetch is pending. setLoadingTitle sets it only for NETWORK
        /// tickets, getTitle prefers it over the state title, and ticketReturned clears it whenever
        /// any ticket returns.
        /// </summary>
        private String m_loadingTitle;

        /// <summary>
        /// True while the search popup is in add-city mode and after an add request is accepted.
        /// While it is true, createCityListScreen returns a loading screen, and a submitted search
        /// opens STATE_ADD_CITY_RESULTS rather than STATE_CONTEXT_RESULT.
        /// </summary>
        private bool m_addCityFlag;
        /// <summary>
        /// Set when a removal is confirmed and cleared when the TICKET_REMOVE_CITY ticket returns.
        /// While it is set, componentAction does not open a forecast from a city-list selection.
        /// </summary>
        private bool m_removeCityFlag;
        /// <summary>
        /// City id taken from the selected item in the extended forecast state and used by
        /// actionShareThisPage. When that city is removed, ticketReturned resets it to the
        /// manager's default city.
        /// </summary>
        private String m_CityListSelectID = "";
        /// <summary>
        /// Id of the city awaiting removal. actionRemoveCity sets it, and every answer to the
        /// confirmation dialog clears it.
        /// </summary>
        private String m_removeListSelectID = "";
        /// <summary>
        /// Name shown in the removal prompt. It stays null when actionRemoveCity cannot find the id
        /// in the panel data.
        /// </summary>
        private String m_removeCityName = "";
        /// <summary>
        /// City to select after a pending add or remove finishes. addCity and actionRemoveCity set
        /// it; ticketReturned passes it as state data to smReplaceState and then clears it.
        /// </summary>
        private String m_cityNextSelectionID = "";
        /// <summary>
        /// A String[] in state data replaces this array in getStateContent. Pushes in this panel
        /// pass the array itself, so the state data and the field are the same object.
        /// </summary>
        private String[] m_contextResultSelect = new String[2]; // 0 -> id, 1 -> location name

        /// <summary>
        /// Text input of the search popup. commandAction reads its text on submit and nulls it
        /// whenever the popup closes.
        /// </summary>
        private DropDownControl2 m_addLocationDropDown;

        /// <summary>
        /// Non-null while the search popup exists. commandAction takes its popup branch only while
        /// this layout is also the top component, and componentAction skips updateContent while it
        /// is set.
        /// </summary>
        private Layout m_addLocationPopup = null;
        /// <summary>
        /// Query submitted from the popup. createLayoutSearchResults sends it to getLocationIDs and
        /// compares it with the name of a single result.
        /// </summary>
        private String m_searchText = "";

        private DropDownControl2 m_dropDown;

        // Count of search results
        private int m_countMaxIdx;

        /// <summary>
        /// Set by enteringState when the contextual detail state is entered from another panel with
        /// stateAction 0. Back in that state and errorHandler clear it; a finished add pops the
        /// state instead of reselecting while it is set.
        /// </summary>
        private bool m_isCalledExternally;

        /// <summary>
        /// the city list have a special chrome layout. So need to record later
        /// </summary>
        private int m_positionOfCityInList;

        /// <summary>
        /// Rows returned by getWeatherData for the city list. Row 0 is the now-panel data and row
        /// i+1 belongs to bookmarked city i, so a row index is always one more than its city index.
        /// </summary>
        private Object[] m_cityListData;

        public static String WP_WeatherPanel_rules = "WP.WeatherPanel.rules.txt";

        /// <summary>
        /// Login state loaded from storage in the constructor. createCityListScreen compares it
        /// with the live login state, and on a mismatch it requests user settings and shows the
        /// loading screen.
        /// </summary>
        public static bool s_weatherHasLoggedIn;

        /// <summary>
        /// Last row given to persistState, kept so that updatePersistedStateAfterImageLoad can save
        /// it again. It is static, so every instance shares it, and it is only touched under
        /// m_persistSync.
        /// </summary>
        private static Object[] s_persistData = null;
        private Object m_persistSync = new Object();

        /// <summary>
        /// Attaches to the shared manager as its ticket listener, frees loaded images, starts a
        /// stateChanged fetch with a type-0 ticket, loads the stored login flag and registers for
        /// midlet events. notifyDestroyed undoes that registration.
        /// </summary>
        public WeatherPanel()
        {
            // WeatherManager
            m_manager = WeatherManager.getInstance(true);
            m_manager.setTicketListener(this);

            m_manager.freeResources(CLABELMASK); // Free loaded images

            Ticket loadingTicket = Ticket.getTicket(0);
            m_manager.stateChanged(loadingTicket, 0);
            // setLoadingTitle only acts if stateChanged left the NETWORK flag on this ticket, so
            // the title appears only while that fetch is outstanding.
            setLoadingTitle(loadingTicket, Str.t[1414]);
            
            // A missing storage entry yields null, and the flag then falls back to false below.
            javaNet.lang.Boolean loggedIn = (javaNet.lang.Boolean)StorageManager.getDataObject_NE("weather.loggedin");

            if (loggedIn != null)
                s_weatherHasLoggedIn = loggedIn.booleanValue();
            else
                s_weatherHasLoggedIn = false;

            RallaLin.addMidletEventListener(this);
        }

        /// <summary>
        /// Undoes the midlet event registration made in the constructor.
        /// </summary>
        public override void notifyDestroyed()
        {
            RallaLin.deregisterMidletEventListener(this);
        }

        /// <summary>
        /// Uses getTitle, so a pending loading title also appears here.
        /// </summary>
        public override String ToString()
        {
            return getTitle();
        }

        /// <summary>
        /// A pending loading title takes precedence. Otherwise the title's string index is chosen
        /// by state: the forecast and contextual detail states share one title, and every unlisted
        /// state, such as the search results, uses the default.
        /// </summary>
        public override String getTitle()
        {
            if (m_loadingTitle != null)
                return m_loadingTitle;

            int title;

            switch (m_currentState)
            {
                case STATE_CITY_LIST:
                    title = 1244;
                    break;
                case STATE_EXTENDED_FORCAST:
                case STATE_CONTEXT_DETAIL:
                    title = 1241;
                    break;
                case 251:
                    title = 1220;
                    break;
                default:
                    title = 1413;
                    break;
            }

            return Str.t[title];
        }

        public override String getCarouselImageName()
        {
            return "yicon://weather/weather";
        }


        /// <summary>
        /// Builds the settings screen for state 251. It holds a centered help text wrapped in style
        /// codes, a second text flagged STATEFLAG_HIDE_ONESEARCH, and then the shared carousel
        /// settings items for this widget, with back as the only command.
        /// </summary>
        private Layout createLayoutSettings()
        {
            Layout layout = new Layout();
            layout.setLayoutListener(this);
            layout.setCommandListener(this);

            layout.setCommands(id2cmd(new int[] { CID_BACK }));

            javaNet.lang.StringBuffer text = new javaNet.lang.StringBuffer((javaNet.lang.String)"{S:1}");
            text.append(Str.t[1243]);
            text.append("{S0}");

            FTIControl helpText = new FTIControl(text.ToString(), null, 1,
                            SkinManager.inst().getSkinColor(ResolutionSkinData.graphics_background, ResolutionSkinData.graphics_background_top),
                            768);
            helpText.setHorizontalAlignment(3);
            layout.addChild(helpText);

            FTIControl helpText2 = new FTIControl(Str.t[508], null, 0, -1, STATEFLAG_HIDE_ONESEARCH);
            layout.addChild(helpText2);

            CarouselPanel.gsAppendSettingsItems(layout, WIDGET_ID);

            return layout;
        }

        /// <summary>
        /// Builds the bookmarked-city list. It may start a user-settings fetch and a weather fetch;
        /// while either is outstanding it returns a loading screen, and ticketReturned triggers the
        /// rebuild. stateData, when it is a city id String, chooses the selected and persisted
        /// city.
        /// </summary>
        private Layout createCityListScreen(Object stateData)
        {
            Layout layout = new Layout();
            int firstCity = 0;

            layout.addChild(AdManager.getInstance().getAdItem(getWidgetId()));
            layout.setCommandListener(this);
            layout.setLayoutListener(this);

            // Animation
            layout.setStyle(2);
            
            // While an add is pending, the layout started above is discarded and a loading screen
            // with command 13 is returned. No weather fetch is made on this path.
            if (m_addCityFlag)
            {
                layout = createLoadingScreen(null);
                layout.setCommands(new Command[] { id2cmd(13) });
                return layout;
            }
            
            bool needUserSetting = false;
            
            // On a login mismatch, settings are fetched and needUserSetting forces the loading
            // screen below, even when cached rows exist.
            if (s_weatherHasLoggedIn != YahooManager.isLoggedIn())
            {
                Ticket userTicket = Ticket.getTicket(TICKET_GET_USER_SETTINGS);
                m_manager.getUserSettings(userTicket, true);
                needUserSetting = true;
            }

            String[] ids = m_manager.getBookmarkedCityIDs();
            // Every city is requested with the time value "1". The count-- > 0 loop fills the
            // array from the last index to the first; with zero bookmarks it does nothing.
            String[] times = new String[ids.Length];
            int count = ids.Length;

            while (count-- > 0)
                times[count] = "1";

            Ticket ticket = Ticket.getUserTicket(STATE_CITY_LIST);
            m_cityListData = m_manager.getWeatherData(ticket, ids, times, true);
            setLoadingTitle(ticket, Str.t[1414]);

            // Loading is chosen when settings are being refetched or when the ticket is still on
            // the network or offline. Only an empty result with neither flag shows the no-data
            // message with command 13.
            if (m_cityListData == null || m_cityListData.Length == 0 || needUserSetting)
            {
                if (needUserSetting || (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK ||
                    (ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
                {
                    layout = createLoadingScreen(null);
                }
                else
                {
                    layout.addChild(new FTIControl(Str.t[289], null, 0, -1, 0));
                    layout.setCommands(new Command[] { id2cmd(13) });
                }
            
            }
            else
            {
                Object[] nowEntries = null;

                // nowPanel must always be added to the list
                String timeStamp = m_manager.getLastSyncedTimeString(m_cityListData);
                // The sync time text and a spacer sit above the cities. firstCity is therefore the
                // number of children added before the first city row, namely the ad item, the time
                // text and the spacer.
                layout.addChild(new FTIControl(createTimeTextControlString(timeStamp), null, 0, -1,
                        STATEFLAG_HIDE_ONESEARCH));
                layout.addChild(new SpacerControl(3));

                firstCity = layout.size();

                // Skip the first element because it's now panel data and that's always shown above
                for (int i = 1; i < m_cityListData.Length; ++i)
                {
                    nowEntries = (Object[])m_cityListData[i];
                    // Each row is drawn in style 2 with its own row[1] as header and gets link
                    // command 65558. Its attribute is (row[10], icon URL); componentAction pushes
                    // the forecast with element 0.
                    FTIControl item = createSingleItem(nowEntries, (String)nowEntries[1], true, 2);
                    item.setLinkCommand(id2cmd(65558));
                    layout.addChild(item);
                }

                Command[] cmds = null;
                // A length of 2 means the now row plus a single city. Command 809 is then left
                // out, in line with commandAction refusing to remove the last city.
                if (m_cityListData.Length == 2)
                {
                    // There is only one city. It is also default
                    cmds = id2cmd(new int[] {65558, 734, 807, CID_BACK});
                }
                else
                {
                    cmds = id2cmd(new int[] {65558, 734, 807, 809, CID_BACK});
                }

                // Set Commands For Next, Previous and to jump to StartOfPage, EndOfPage
                Command[] upDownCommands = new Command[cmds.Length + 4];
                // The four navigation commands are appended after the state commands, which is why
                // the array is exactly four longer.
                javaNet.lang.System.arraycopy(cmds, 0, upDownCommands, 0, cmds.Length);
                upDownCommands[cmds.Length] = s_cmdGoToNextInPage;
                upDownCommands[cmds.Length + 1] = s_cmdGoToPreviousInPage;
                upDownCommands[cmds.Length + 2] = s_cmdGoToTopOfPage;
                upDownCommands[cmds.Length + 3] = s_cmdGoToEndOfPage;
                layout.setCommands(upDownCommands);

                int index = -1;

                // stateData names the city to select. Its position in ids becomes a layout index
                // by adding firstCity; for example, city 2 with firstCity 3 gives index 5.
                if (stateData is String)
                {
                    String city = (String)stateData;

                    for (int i = 0; i < ids.Length; ++i)
                    {
                        if (ids[i].Equals(city))
                        {
                            // offset it back to actual display index
                            index = i + firstCity;
                            break;
                        }
                    }
                }

                // index >= firstCity holds only when the city was found. Row index - firstCity + 1
                // is then that city's data, so 5 - 3 + 1 gives row 3 for city 2. Otherwise the
                // first city's row 1 is persisted.
                if (index >= firstCity)
                {
                    persistState((Object[])m_cityListData[index - firstCity + 1]);
                }
                else
                    persistState((Object[])m_cityListData[1]);

                // For a found city, a bookmark USI holding the layout index in slot 1 is set on
                // the layout and recorded as the state bookmark, which moves the selection to that
                // city.
                if (index > 0)
                {
                    // Move to city
                    Object[] usi = new Object[3];
                    usi[0] = new javaNet.lang.Integer(-1);
                    usi[2] = null;
                    usi[1] = new javaNet.lang.Integer(index);
                    layout.setBookmark(usi);
                    smSetStateBookmark(usi);
                }

                // commandAction's back handler subtracts this value from the selected index to
                // recover the city index. getStateContent resets it to -1 before every build.
                m_positionOfCityInList = firstCity;
            }

            return layout;
        }

        /// <summary>
        /// Chooses between two timestamp strings by age. row[13] holds the last update in seconds;
        /// if it is missing, or more than 86400 seconds from now in either direction, row[15] is
        /// used, otherwise row[16]. For example, an update 3600 s ago gives 3600 &lt;= 86400, so
        /// row[16]. A null choice becomes an empty string.
        /// </summary>
        private String getFormattedTimeString(Object[] data)
        {
            javaNet.lang.Long lastUpdate = (javaNet.lang.Long)data[13];

            String timeStamp;

            if (lastUpdate == null || Math.Abs(javaNet.lang.System.currentTimeMillis() / 1000 - lastUpdate.longValue()) > 24 * 3600)
                timeStamp = (String)data[15];
            else
                timeStamp = (String)data[16];

            if (timeStamp == null)
                timeStamp = "";

            return createTimeTextControlString(timeStamp);
        }

        /// <summary>
        /// Opens with a colour code built from skin colour 3 in hex and a font code, then appends
        /// the timestamp and a newline, and closes with a colour code.
        /// </summary>
        private String createTimeTextControlString(String timeStamp)
        {
            javaNet.lang.StringBuffer temperature = new javaNet.lang.StringBuffer(64);
            temperature.append("\u001BFC:" + javaNet.lang.Integer.toHexString(Fonts.getSkinColor(3)) + "\u001B");
            temperature.append("\u001BF:" + 0 + "\u001B");
            temperature.append(timeStamp);
            temperature.append('\n');
            temperature.append("\u001BFC0\u001B");
            return temperature.ToString();
        }
        /// <summary>
        /// Create now panel item for Weather Overview
        /// </summary>
        private FTIControl createNowPanelItem(Object[] data, String header)
        {
            // A null row yields an empty, unselectable control, so callers can always add the
            // result.
            if (data == null)
                return new FTIControl("", null, 0, -1, 0);

            javaNet.lang.StringBuffer buffer = new javaNet.lang.StringBuffer(64);
            String rphrase = (String)data[3]; // Rain status, for example.
            String temperature = (String)data[14];

            if (rphrase == null)
                rphrase = "";

            AbstractManager.ImageItem1 ii = (AbstractManager.ImageItem1)data[2];
            ImageHolder image = null;
            if (ii != null)
                image = IconManager.getImageHolder(ii.url, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ);

            // The formatted time line comes first, between its own codes, and the image
            // placeholder code follows it.
            buffer.append("\u001BP1\u001B" + getFormattedTimeString(data) + "\u001BP0\u001B");

            if (image != null)
                buffer.append("\u001Bi:0\u001B"); // Image. Offsets

            buffer.append("\u001BF:" + 2 + "\u001B"); // Change font size
            buffer.append("\u001BS:2\u001B");
            buffer.append(rphrase);
            buffer.append("\u001BS0\u001B");
            buffer.append("\u001BF:" + 0 + "\u001B");
            buffer.append('\n');

            buffer.append(Util.buildString(Str.t[1294], new object[] { temperature }));

            String control = buffer.ToString();

            // The image array is built only when an icon holder exists, just as the image code in
            // the text is. The text and the image list therefore always agree.
            FTIControl item = new FTIControl(control, image == null ? null : new ImageHolder[] { image },
                    2, -1, 4097);

            // The attribute has the same (row[10], icon URL) shape that the other item builders
            // use.
            item.setAttribute(new Object[] { data[10],
                    ii == null ? null : ii.getIconURL() });

            return item;
        }

        /// <summary>
        /// Create one forecast panel item from item at index
        /// </summary>
        private FTIControl createForecastPanelItem(Object[] data, String header)
        {
            if (data == null)
                return new FTIControl("", null, 0, -1, 0);

            String highTemp = (String)data[5];
            String lowTemp = (String)data[4];
            String rphrase = (String)data[3];
            if (rphrase == null)
                rphrase = "";

            AbstractManager.ImageItem1 ii = (AbstractManager.ImageItem1)data[2];
            ImageHolder image = null;
            if (ii != null)
                image = IconManager.getImageHolder(ii.url, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ);

            javaNet.lang.StringBuffer buffer = new javaNet.lang.StringBuffer();

            if (image != null)
                buffer.append("\u001Bi:0\u001B"); // Image. Offsets

            buffer.append("\u001BF:" + 2 + "\u001B"); // Change font size
            buffer.append(header + ": ");
            buffer.append("\u001BF:" + 0 + "\u001B"); // Change font size
            buffer.append("\u001BS:1\u001B");
            buffer.append(rphrase);
            buffer.append("\u001BS0\u001B");
            buffer.append('\n');
            buffer.append("\u001BS:1\u001B");
            buffer.append(Util.buildString(Str.t[1238], new object[] { highTemp, lowTemp }));
            buffer.append("\u001BS0\u001B");

            String control = buffer.ToString();

            FTIControl item = new FTIControl(control, image == null ? null : new ImageHolder[] { image },
                    2, -1, 1);

            item.setAttribute(new Object[] { data[10],
                    ii == null ? null : ii.getIconURL() });
            
            return item;
        }

        /// <summary>
        /// Create one forecast panel item from item at index
        /// </summary>
        private FTIControl createSingleItem(Object[] data, String header, bool selectable, int style)
        {
            if (data == null)
                return new FTIControl("", null, 0, -1, 0);

            String highTemp = (String)data[5];
            String lowTemp = (String)data[4];
            String rphrase = (String)data[3];
            String temperature = (String)data[14];
            if (rphrase == null)
                rphrase = "";

            AbstractManager.ImageItem1 ii = (AbstractManager.ImageItem1)data[2];
            ImageHolder image = null;
            if (ii != null)
                image = IconManager.getImageHolder(ii.url, ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ);

            javaNet.lang.StringBuffer buffer = new javaNet.lang.StringBuffer();
            
            // The header and its newline are written only when the header is non-empty.
            if (header!=null && header.Length > 0)
            {
                buffer.append(header);
                buffer.append('\n');
            }

            if (style == 3)
            {
                // for the nowPanel on weather main page
                buffer.append(getFormattedTimeString(data));
            }

            if (image != null)
                buffer.append("\u001Bi:0\u001B"); // Image. Offsets

            if (style == 3)
            {
                // for the nowPanel on weather main page
                buffer.append("\u001BS:1\u001B");
                buffer.append(rphrase);
                buffer.append("\u001BS0\u001B");

                buffer.append('\n');
                // the temperature
                buffer.append(Util.buildString(Str.t[1294], new object[] { temperature }));
            }
            else
            {
                buffer.append("\u001BF:" + 0 + "\u001B"); // Change font size
                buffer.append("\u001BS:2\u001B");
                buffer.append(rphrase);
                buffer.append("\u001BS0\u001B");
                buffer.append('\n');
            }


            // the second line of hight and low
            if (style == 2)
            {
                // With WEATHER_WidgetCenterStyle 0, high and low share one formatted line; any
                // other value gives a separate high line and low line.
                if (ResolutionSkinData.WEATHER_WidgetCenterStyle == 0)
                {
                    buffer.append("\u001BS:1\u001B");
                    buffer.append(Util.buildString(Str.t[1238], new object[] { highTemp, lowTemp }));
                }
                else
                {
                    buffer.append("\u001BS:1\u001B");
                    buffer.append(Util.buildString(Str.t[1239], new object[] { highTemp }));
                    buffer.append("\u001BS0\u001B");
                    buffer.append('\n');
                    buffer.append("\u001BS:1\u001B");
                    buffer.append(Util.buildString(Str.t[1240], new object[] { lowTemp }));
                }
                

                buffer.append("\u001BS0\u001B");
            }

            String control = buffer.ToString();

            // The flag puts selectability in the low bit and combines it with
            // STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT.
            FTIControl item = new FTIControl(control, image == null ? null : new ImageHolder[] { image },
                    2, -1,
                    (selectable ? 1 : 0) | STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT);

            item.setAttribute(new Object[] { data[10],
                    ii == null ? null : ii.getIconURL() });
            item.setImageMargins(0, 2, 2, 2);

            return item;
        }

        /// <summary>
        /// Fetches eight rows for one city: every entry uses the same city id, and the times run
        /// "0" to "7". stateData is that city id; when it is null, the request uses an empty id.
        /// </summary>
        private Layout createExtendedForcastScreen(Object stateData)
        {
            Layout layout = new Layout();
            layout.setCommandListener(this);
            layout.setLayoutListener(this);
            layout.addChild(AdManager.getInstance().getAdItem(getWidgetId()));

            String overrideCityId = "";

            if (stateData != null)
                overrideCityId = (String)stateData;

            // Create dummy arrays for overwriting location with city ID's
            String[] cities = new String[8];
            String[] times = new String[8];

            for (int i = 0; i < 8; ++i)
            {
                cities[i] = overrideCityId;
                times[i] = (String)javaNet.lang.String.valueOf(i); // Fetch current & forecasts
            }

            Ticket ticket = Ticket.getUserTicket(STATE_EXTENDED_FORCAST);
            Object[] cityData = m_manager.getWeatherData(ticket, cities, times);
            setLoadingTitle(ticket, Str.t[1414]);

            // While the fetch is on the network, the loading screen shows the city name if a
            // partial result already has a row 1.
            if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
            {
                String cityName = null;
                
                if (cityData != null && cityData.Length > 1)
                    cityName = (String)((Object[])cityData[1])[1];

                layout = createLoadingScreen(cityName);
            }
            else if ((cityData == null || cityData.Length == 0) && (ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
            {
                layout = createLoadingScreen(null);
            }
            else
            {
                // First element is always the NOW panel
                buildDetailView(layout, cityData, ticket);

                String[] bookmarks = m_manager.getBookmarkedCityIDs();

                Command[] cmds;

                // Command 809 is offered only when more than one city is bookmarked.
                if (bookmarks.Length > 1)
                    cmds = id2cmd(new int[] { 808, 807, 809, CID_BACK });
                else
                    cmds = id2cmd(new int[] { 808, 807, CID_BACK });

                Command[] upDownCommands = new Command[cmds.Length + 4];

                javaNet.lang.System.arraycopy(cmds, 0, upDownCommands, 0, cmds.Length);

                // Each of these labeled commands has its own shortcut key and flag 1;
                // commandAction recognises them by label, not by identity.
                upDownCommands[cmds.Length] = new CommandEx(CMD_WEATHER_TO_NEXT_IN_PAGE,
                        4, 0, -1).setShortCut(51).setFlags(1);
                upDownCommands[cmds.Length + 1] = new CommandEx(CMD_WEATHER_TO_PREVIOUS_IN_PAGE,
                        4, 0, -1).setShortCut(49).setFlags(1);
                upDownCommands[cmds.Length + 2] = new CommandEx(CMD_WEATHER_TO_TOP_OF_PAGE,
                        4, 0, -1).setShortCut(55).setFlags(1);
                upDownCommands[cmds.Length + 3] = new CommandEx(CMD_WEATHER_TO_END_OF_PAGE,
                        4, 0, -1).setShortCut(57).setFlags(1);

                layout.setCommands(upDownCommands);
                // The city id is stored as the layout's attribute. Next, previous, remove and back
                // in commandAction read it from the current content to learn which city is shown.
                layout.setAttribute(overrideCityId);
            }

            return layout;
        }

        /// <summary>
        /// Shows weather for the location chosen by contextual search, using m_contextResultSelect
        /// as (id, name). A NETWORK ticket, or an empty result while offline, gives a loading
        /// screen titled with the name; an empty result online shows the name, a no-data message
        /// and only back.
        /// </summary>
        private Layout createContextualSearchDetailScreen()
        {
            Layout layout = new Layout();
            layout.setCommandListener(this);
            layout.setLayoutListener(this);

            Ticket ticket = Ticket.getUserTicket(STATE_CONTEXT_DETAIL);
            Object[] cityData = m_manager.getWeatherSearchData(ticket, m_contextResultSelect[0]);
            setLoadingTitle(ticket, Str.t[1414]);

            if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
            {
                layout = createLoadingScreen(m_contextResultSelect[1]);
            }
            else if (cityData == null || cityData.Length == 0)
            {
                if ((ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
                {
                    layout = createLoadingScreen(m_contextResultSelect[1]);
                }
                else
                {
                    layout.addChild(new FTIControl(m_contextResultSelect[1] + "\n" +
                            Str.t[289], null, 0, -1, 0));

                    layout.setCommands(id2cmd(new int[] { CID_BACK }));
                }
            }
            else
            {
                // First element is always the NOW panel
                buildDetailView(layout, cityData, ticket);
                layout.setCommands(id2cmd(new int[] { 807, CID_BACK }));

                // A selection that arrived without a name, as enteringState gives a plain id
                // String, takes its name from row 1, so the wait text for command 807 can show it.
                if ((m_contextResultSelect[1] == null || m_contextResultSelect[1].Length == 0))
                    m_contextResultSelect[1] = (String)((Object[])cityData[1])[1];
            }

            return layout;
        }

        /// <summary>
        /// Appends the detail view to layout. It adds a city heading from row 1, the now item from
        /// row 0 in style 3, row 1 as a style-2 item, and one text combining row 1's pressure, wind
        /// speed, wind direction and humidity. Empty data adds only a no-data message.
        /// </summary>
        private void buildDetailView(Layout layout, Object[] data, Ticket ticket)
        {
            if (data == null || data.Length == 0)
            {
                layout.addChild(new FTIControl(Str.t[289], null, 0, -1, 0));
                return;
            }

            String cityName = (String)((Object[])data[1])[1];
            String pressure = (String)((Object[])data[1])[6];
            String windSpeed = (String)((Object[])data[1])[7];
            String windDirection = (String)((Object[])data[1])[8];
            String humidity = (String)((Object[])data[1])[9];

            layout.addHeadingText(cityName);
            layout.addChild(new SpacerControl().setVisibility(false));

            FTIControl nowPanel = createSingleItem((Object[])data[0], Str.t[1330], false, 3);
            layout.addChild(nowPanel);
            layout.addChild(new SpacerControl());

            layout.addChild(createSingleItem((Object[])data[1], Str.t[1341], false, 2));
            layout.addChild(new SpacerControl());

            String text
                    = Util.buildString(Str.t[538], new object[] {
                            Util.buildString(Str.t[539], new object[] { pressure }),
                            Util.buildString(Str.t[542], new object[] { windSpeed }),
                            Util.buildString(Str.t[540], new object[] { windDirection }),
                            Util.buildString(Str.t[541], new object[] { humidity }) });
            layout.addChild(new FTIControl(text, null, 0, -1, 0));

            layout.addChild(new SpacerControl(3).setVisibility(false));

            // Extended forecast
            if (data.Length > 2)
                layout.addHeadingText(Str.t[1345]);

            for (int count = 2; count < data.Length; ++count)
            {
                if (count != 2)
                    layout.addChild(new SpacerControl());

                String day = (String)((Object[])data[count])[0];
                layout.addChild(createSingleItem((Object[])data[count], day, false, 2));
            }

            layout.addChild(new SpacerControl());

            layout.addChild(new FTIControl(Str.t[1237],
                    null, 0, -1, 768));

            // Subject to the state check inside persistState, every detail build saves row 1 as
            // the widget summary.
            persistState((Object[])data[1]);
        }

        public virtual bool isPanelMode()
        {
            return false;
        }

        public override bool onPanelKeyEvent()
        {
            if (m_currentState != STATE_CITY_LIST && m_currentState != STATE_EXTENDED_FORCAST
                    && m_currentState != STATE_CONTEXT_DETAIL || m_addLocationPopup != null)
            {
                return false;
            }

            return m_dropDown != null && m_dropDown.isExpanded() && false;
        }

        /// <summary>
        /// Handles dialog results and list selections. The base class gets the first chance, and
        /// anything else resets the manager's count. Dialog results are matched by identity against
        /// DialogBox constants before the per-state selection handling runs.
        /// </summary>
        public override bool componentAction(Layout layout, Component item)
        {
            if (base.componentAction(layout, item))
                return true;

            m_manager.resetCount();

            if (item == DialogBox.RESULT_TIMEOUT)
                return true;

            // A custom result carries its Command as attribute and is replayed through
            // commandAction.
            if (item == DialogBox.RESULT_CUSTOM)
            {
                commandAction((Command)item.getAttribute(), null);
                return true;
            }

            // In the settings state, the shared carousel settings handler gets the item first.
            if (m_currentState == 251 && CarouselPanel.gsComponentAction(layout, item, WIDGET_ID))
                return true;

            if (m_currentState == STATE_CITY_LIST || m_currentState == STATE_EXTENDED_FORCAST)
            {
                if (item == DialogBox.RESULT_YES)
                {
                    Ticket ticket = Ticket.getTicket(TICKET_REMOVE_CITY);
                    // Result code 0 shows a wait dialog until TICKET_REMOVE_CITY returns; any
                    // other code shows an error dialog immediately.
                    sbyte resultCode = m_manager.removeCity(ticket,m_removeListSelectID);
                    m_removeCityFlag = true;
                    if (resultCode == 0)
                        DialogBox.Wait((ILayoutListener)this, Str.t[304], 2);
                    else
                        DialogBox.Show((ILayoutListener)this, Str.t[580], 1);

                    m_removeListSelectID = null;
                    m_removeCityName = null;
                    return true;
                }
                else if (item == DialogBox.RESULT_NO)
                {
                    m_removeListSelectID = null;
                    m_removeCityName = null;
                    return true;
                }
                else if (item == DialogBox.RESULT_MORE)
                {
                    return true;
                }
                else if (item == DialogBox.RESULT_CANCEL)
                {
                    m_removeListSelectID = null;
                    m_removeCityName = null;
                    RallaLin.s_rallalin.updateContent();
                }
            }

            if (item == DialogBox.RESULT_OK || item == DialogBox.RESULT_CANCEL)
            {
                // Stop loading screen
                stopLoadingScreenAnim(currentLoadingScreen, this);
                m_addCityFlag = false;

                // The state is popped only when the current USI is the add-city results state,
                // which returns to the city list.
                if (STATE_ADD_CITY_RESULTS == PanelController.smGetUSIStateId(smGetUSI()))
                {
                    // Display city list
                    smPopState();
                }

                return true;
            }

            switch (m_currentState)
            {
                case STATE_CITY_LIST:
                    // Selecting a city row pushes the forecast with element 0 of the row's
                    // attribute as state data, unless a removal is in progress.
                    if (!m_removeCityFlag)
                    {
                        Object[] nowEntries = (Object[])layout.getSelectedItem().getAttribute();

                        Object[] usi = smCreateUSI(WIDGET_ID, STATE_EXTENDED_FORCAST, 0);
                        smPushState(usi, TRANSITION_4, nowEntries[0], 0);
                    }
                    break;

                case STATE_ADD_CITY_RESULTS:
                    {
                        Component component = layout.getSelectedItem();

                        // RESULT_NO never adds here. The selected row's attribute is the (id,
                        // name) pair set by createLayoutSearchResults.
                        if (component != null && item != DialogBox.RESULT_NO)
                        {
                            String[] nowEntries = (String[])component.getAttribute();
                            addCity(nowEntries[0], nowEntries[1], false);
                        }
                        break;
                    }

                case STATE_CONTEXT_RESULT:
                    {
                        Component component1 = layout.getSelectedItem();

                        if (component1 != null)
                        {
                            String[] entrydata = (String[])component1.getAttribute();
                            // The values are copied into the existing array and that array is
                            // pushed, so the detail state data and m_contextResultSelect are one
                            // object.
                            m_contextResultSelect[0] = entrydata[0];
                            m_contextResultSelect[1] = entrydata[1];

                            Object[] usi = smCreateUSI(WIDGET_ID, STATE_CONTEXT_DETAIL, 0);
                            smPushState(usi, TRANSITION_1, m_contextResultSelect, 0);
                        }
                        break;
                    }

                case STATE_CONTEXT_DETAIL:
                    // A YES result in the detail state adds the selected location, and addCity
                    // then pushes the city list state.
                    if (item == DialogBox.RESULT_YES)
                        addCity(m_contextResultSelect[0], m_contextResultSelect[1], true);
                    break;
            }

            // While the search popup is open, the content beneath it is not refreshed.
            if (m_addLocationPopup == null)
            {
                RallaLin.s_rallalin.updateContent();
            }

            return true;
        }


        /// <summary>
        /// display search location screen
        /// </summary>
        private void actionDisplaySearchScreen()
        {
            // The query is cleared and a new popup is pushed. m_addCityFlag, as it stands when the
            // popup is submitted, decides which results state opens.
            m_searchText = "";

            m_addLocationPopup = createSearchScreen();
            RallaLin.s_rallalin.pushComponent(m_addLocationPopup, 8);
        }

        private void actionAddCity()
        {
            // At ten or more bookmarks, a message formatted with the number 10 is shown and the
            // popup does not open. For example, 10 bookmarks give the message and 9 open the
            // search in add mode.
            String[] cityIds = m_manager.getBookmarkedCityIDs();

            if (cityIds.Length >= 10)
            {
                DialogBox.Show((ILayoutListener)this, Util.buildString(Str.t[582],
                        new object[] { javaNet.lang.Integer.ToString(10) }), 64);
                return;
            }


            m_addCityFlag = true;
            actionDisplaySearchScreen();
        }

        private bool doLongJumpIfNeeded()
        {
            // While the back key is held long, the user is taken straight to the carousel.
            // commandAction checks this before its ordinary back handling.
            if (SkinMenuBar.isBackCmdKeyLongHold())
            {
                RallaLin.backToCarousel();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Until the manager is initialized, the ticket carries TICKET_GET_USER_SETTINGS, so its
        /// return is handled like a settings fetch and refreshes the list. force selects
        /// forceRefresh over refreshIfNecessary, and the ticket is returned so callers can set the
        /// loading title.
        /// </summary>
        public virtual Ticket refreshData(bool force)
        {
            Ticket ticket;

            if (m_manager.isInitialized())
                ticket = Ticket.getTicket(0);
            else
                ticket = Ticket.getTicket(TICKET_GET_USER_SETTINGS);

            if (force)
                m_manager.forceRefresh(ticket);
            else
                m_manager.refreshIfNecessary(ticket);

            return ticket;
        }

        /// <summary>
        /// Looks up the name for id in panelData[1], a Vector of String[] whose element 0 is an id
        /// and element 1 a name, scanning from the end. It also chooses the city to select after
        /// removal.
        /// </summary>
        private void actionRemoveCity(String id, Object[] panelData)
        {
            m_removeListSelectID = id;
            m_removeCityName = null;

            javaNet.util.Vector cities = (javaNet.util.Vector)panelData[1];
            int count = cities.size();

            while (count-- > 0)
            {
                String[] lineData = (String[])(Object)cities.elementAt(count);

                if (m_removeListSelectID.Equals(lineData[0]))
                {
                    m_removeCityName = lineData[1];
                    break;
                }
            }

            String[] nextSelectCity = null;
            // A city at the last position hands selection to the entry before it; any other
            // position hands it to the entry after it. With four cities, removing index 3 selects
            // index 2, and removing index 1 selects index 2.
            if (count == cities.size() - 1)
            {
                nextSelectCity = (String[])(Object)cities.elementAt(count - 1);
            }
            else
            {
                nextSelectCity = (String[])(Object)cities.elementAt(count + 1);
            }

            m_cityNextSelectionID = nextSelectCity[0];

            // With a name found, a wait dialog names the city, and componentAction sends the
            // remove request on its YES result. Without a name, an error dialog is shown.
            if (m_removeCityName != null)
            {
                String wait = Util.buildString(Str.t[585], new object[] { m_removeCityName });
                DialogBox.Wait((ILayoutListener)this, wait, 12);
            }
            else
            {
                DialogBox.Show((ILayoutListener)this, Str.t[296], 64);
            }
        }

        /// <summary>
        /// Dispatch order matters: base handling, then the four page-navigation labels, then the
        /// search popup when it is on top, then long-held back, then the carousel return, and
        /// finally per-state commands. Each of the early branches returns, so popup commands never
        /// reach the state handlers.
        /// </summary>
        public override void commandAction(Command command, Displayable displayable)
        {
            base.commandAction(command, displayable);

            // Handle CommandExs
            if (CMD_WEATHER_TO_TOP_OF_PAGE.Equals(command.getLabel()))
            {
                Component cont = RallaLin.s_navContent.getContent();

                if (cont is Layout)
                    ((Layout)cont).setScrollPos(0);

                return;
            }
            else if (CMD_WEATHER_TO_END_OF_PAGE.Equals(command.getLabel()))
            {
                Component cont = RallaLin.s_navContent.getContent();

                if (cont is Layout)
                {
                    Layout l = (Layout)cont;
                    // The end position is the total minus the visible extent; for example, a total
                    // of 500 with 200 visible scrolls to 300.
                    l.setScrollPos(l.getScrollTotal() - l.getScrollVisible());
                }

                return;
            }
            else if (CMD_WEATHER_TO_NEXT_IN_PAGE.Equals(command.getLabel()))
            {
                Component cont = RallaLin.s_navContent.getContent();

                // The forecast layout's String attribute is its city id. Next replaces the state
                // with the following bookmark, and does nothing on the last bookmark or when the
                // id is not bookmarked.
                if (cont is Layout && ((Layout)cont).getAttribute() is String)
                {
                    String curCityId = (String)((Layout)cont).getAttribute();
                    String[] cityIds = m_manager.getBookmarkedCityIDs();

                    for (int i = 0; i < cityIds.Length; ++i)
                    {
                        if (curCityId.Equals(cityIds[i]) && i + 1 < cityIds.Length)
                        {
                            Object[] usi = smCreateUSI(WIDGET_ID, STATE_EXTENDED_FORCAST, 0);
                            smReplaceState(usi, TRANSITION_4, cityIds[i + 1], 1);
                            return;
                        }
                    }
                }

                return;
            }
            else if (CMD_WEATHER_TO_PREVIOUS_IN_PAGE.Equals(command.getLabel()))
            {
                Component cont = RallaLin.s_navContent.getContent();

                // Mirrors next: the first bookmark has no predecessor, so nothing happens there.
                if (cont is Layout && ((Layout)cont).getAttribute() is String)
                {
                    String curCityId = (String)((Layout)cont).getAttribute();
                    String[] cityIds = m_manager.getBookmarkedCityIDs();

                    for (int i = 0; i < cityIds.Length; ++i)
                    {
                        if (curCityId.Equals(cityIds[i]) && i > 0)
                        {
                            Object[] usi = smCreateUSI(WIDGET_ID, STATE_EXTENDED_FORCAST, 0);
                            smReplaceState(usi, TRANSITION_4, cityIds[i - 1], 1);
                            return;
                        }
                    }
                }

                return;
            }

            if (m_addLocationPopup != null && RallaLin.s_rallalin.peekComponent() == m_addLocationPopup)
            {
                // Command 29 submits the search. A missing or empty text closes the popup and pops
                // the state. Otherwise the query is checked and stored, and the results state for
                // the current mode is opened.
                if (isCmd(command, 29))
                {
                    if (m_addLocationDropDown == null || m_addLocationDropDown.getText() == null
                            || m_addLocationDropDown.getText().Length == 0)
                    {
                        m_addLocationDropDown = null;
                        m_addLocationPopup = null;
                        m_addCityFlag = false;

                        RallaLin.s_rallalin.popComponent();
                        smPopState();

                        return;
                    }

                    m_searchText = m_addLocationDropDown.getText();

                    // Restriction: City names cannot include @, !, or * characters.
                    if (m_searchText.IndexOf("@") != -1 || m_searchText.IndexOf("!") != -1
                            || m_searchText.IndexOf("*") != -1)
                    {
                        // The message is shown and the popup stays open with the rejected text.
                        showMessage(1,
                                Str.t[297], new int[1]);
                        return;
                    }

                    // The query is added to the input dictionaries, loaded images are freed, and
                    // then the results state is pushed.
                    DropDownControl2.addStringToDicts(m_searchText, 8);

                    m_manager.freeResources(CLABELMASK);

                    // Add mode uses TRANSITION_1 and contextual lookup TRANSITION_2. Both push
                    // null data, because the results screen reads m_searchText.
                    if (m_addCityFlag)
                    {
                        // Add city
                        Object[] usi = smCreateUSI(WIDGET_ID, STATE_ADD_CITY_RESULTS, 0);
                        smPushState(usi, TRANSITION_1, null, 0);
                    }
                    else
                    {
                        Object[] usi = smCreateUSI(WIDGET_ID, STATE_CONTEXT_RESULT, 0);
                        smPushState(usi, TRANSITION_2, null, 0);
                    }

                    // The popup is closed only after the results state is pushed, so updateContent
                    // draws the results.
                    m_addLocationDropDown = null;
                    m_addLocationPopup = null;

                    RallaLin.s_rallalin.popComponent();
                    RallaLin.s_rallalin.updateContent();
                }
                else
                {
                    // Any other popup command cancels the search. m_addLocationPopup is still
                    // non-null at this point, so the path that does not go to the carousel clears
                    // it and refreshes the content.
                    m_addCityFlag = false;
                    m_searchText = "";
                    m_addLocationDropDown = null;

                    RallaLin.s_rallalin.popComponent();

                    if (isCmd(command, 772) || s_backToPanelCmd == command)
                    {
                        stopLoadingScreenAnim(currentLoadingScreen, this);
                        RallaLin.backToCarousel();
                    }
                    else
                    {
                        if (m_addLocationPopup != null)
                        {
                            m_addLocationPopup = null;
                            RallaLin.s_rallalin.updateContent();
                        }
                        else
                        {
                            smPopState();
                        }
                    }
                }
                return;
            }

            // A long-held back jumps to the carousel before any state-specific back handling.
            if (isCmd(command, CID_BACK) && doLongJumpIfNeeded())
                return;

            if (isCmd(command, 772) || s_backToPanelCmd == command)
            {
                stopLoadingScreenAnim(currentLoadingScreen, this);
                RallaLin.backToCarousel();
            }
            else if (m_currentState == STATE_CITY_LIST)
            {
                // Back records the selected city before popping. The selected index minus
                // m_positionOfCityInList gives the city index; the guards reject header rows,
                // which give a negative value, and cities without a row. With position 3 and
                // selection 5, city 2 becomes the state data and row 3 is persisted.
                if (isCmd(command, CID_BACK) || isCmd(command, 13))
                {
                    m_addCityFlag = false;
                    m_currentLayout = null;

                    Component content = RallaLin.s_navContent.getContent();

                    if (m_cityListData != null && content is Layout)
                    {
                        int currState = ((Layout)content).getSelectedIndex() - m_positionOfCityInList;
                        String[] cityIds = m_manager.getBookmarkedCityIDs();

                        if (currState >= 0 && cityIds.Length > currState && m_cityListData.Length > currState + 1)
                        {
                            PanelController.smSetStateData(cityIds[currState]);

                            persistState((Object[])m_cityListData[currState + 1]);
                        }
                    }
                    smPopState();
                }
                else if (isCmd(command, 809))
                {
                    // Removal needs a selected row with an attribute in the last built layout. It
                    // is refused while at most one city is bookmarked, and it needs panel data
                    // from the manager for the name lookup.
                    m_manager.resetCount();

                    if (m_currentLayout != null)
                    {
                        Component nowPanel = m_currentLayout.getSelectedItem();

                        if (nowPanel != null && nowPanel.getAttribute() != null)
                        {
                            String[] cityIds = m_manager.getBookmarkedCityIDs();

                            if (cityIds.Length <= 1)
                            {
                                // Can't remove last city
                                DialogBox.Show((ILayoutListener)this, Str.t[583], 64);
                                return;
                            }

                            Object[] panelData = m_manager.getWeatherDataForPanel();

                            if (panelData != null)
                            {
                                // Remove city
                                actionRemoveCity((String)((Object[])nowPanel.getAttribute())[0], panelData);
                                return;
                            }
                            else
                            {
                                DialogBox.Show((ILayoutListener)this,
                                        Str.t[296], 64);
                                return;
                            }
                        }
                    }
                }
                else if (isCmd(command, 807))
                {
                    m_manager.resetCount();
                    actionAddCity();
                }
                else if (isCmd(command, 734))
                {
                    // Forces a refresh. The returned ticket sets the loading title if it went to
                    // the network, and updateContent rebuilds the current screen.
                    m_manager.resetCount();
                    // force refresh current data
                    Ticket ticket = refreshData(true);
                    setLoadingTitle(ticket, Str.t[1414]);
                    RallaLin.s_rallalin.updateContent();
                }
                else if (isCmd(command, 21)) // menu
                {
                    RallaLin.s_rallalin.popComponent();
                    RallaLin.s_rallalin.updateContent();
                }
            }
            else if (m_currentState == STATE_EXTENDED_FORCAST)
            {
                // Back gives the layout's city id to smPopState. The city list's enteringState
                // turns String return data into state data, so that city is selected again.
                if (isCmd(command, CID_BACK) || isCmd(command, 13))
                {
                    Component content = RallaLin.s_navContent.getContent();

                    if (content is Layout)
                    {
                        smPopState(((Layout)content).getAttribute());
                    }
                    else
                    {
                        smPopState();
                    }
                }
                else if (isCmd(command, 808))
                {
                    // Pushes state 0 of this widget, the city list, with transition -1.
                    Object[] usi = smCreateUSI(WIDGET_ID, 0, 0);
                    smPushState(usi, -1);
                }
                else if (isCmd(command, 807))
                {
                    m_manager.resetCount();
                    actionAddCity();
                }
                else if (isCmd(command, 811))
                {
                    m_manager.resetCount();
                    actionShareThisPage();
                }
                else if (isCmd(command, 809))
                {
                    Component content = RallaLin.s_navContent.getContent();

                    if (content is Layout)
                    {
                        Object[] panelData = m_manager.getWeatherDataForPanel();

                        if (panelData == null)
                        {
                            DialogBox.Show((ILayoutListener)this,
                                    Str.t[296], 64);
                            return;
                        }

                        // The forecast layout's attribute is its city id, so removal targets the
                        // city being shown.
                        actionRemoveCity((String)content.getAttribute(), panelData);
                        return;
                    }
                }
            }
            else if (m_currentState == STATE_ADD_CITY_RESULTS || m_currentState == STATE_CONTEXT_RESULT)
            {
                // Leaving the results resets all search state. When an add search found nothing
                // (m_countMaxIdx 0), the results state is popped and the search popup reopens;
                // otherwise it is a normal pop.
                if (isCmd(command, CID_BACK) || isCmd(command, 13))
                {
                    m_searchText = "";
                    m_addLocationDropDown = null;
                    m_addLocationPopup = null;
                    m_addCityFlag = false;

                    if (m_currentState == STATE_ADD_CITY_RESULTS && m_countMaxIdx == 0)
                    {
                        // no search result
                        smPopState((Object)null, 0);
                        actionAddCity();
                    }
                    else
                    {
                        smPopState();
                    }
                }
            }
            else if (m_currentState == STATE_CONTEXT_DETAIL)
            {
                // The ten-city limit is checked first, then a wait dialog names the location.
                // componentAction adds the city when a YES result arrives in this state.
                if (isCmd(command, 807))
                {
                    m_manager.resetCount();
                    String[] cityIds = m_manager.getBookmarkedCityIDs();

                    if (cityIds.Length >= 10)
                    {
                        DialogBox.Show((ILayoutListener)this, Util.buildString(Str.t[582],
                                new object[] { javaNet.lang.Integer.ToString(10) }), 64);
                        return;
                    }

                    String wait = Util.buildString(Str.t[584], new object[] { m_contextResultSelect[1] });
                    DialogBox.Wait((ILayoutListener)this, wait, 12);
                }
                else if (isCmd(command, CID_BACK) || isCmd(command, 13))
                {
                    // Both paths pop; an external entry also clears m_isCalledExternally.
                    if (m_isCalledExternally)
                    {
                        m_isCalledExternally = false;
                        smPopState();
                    }
                    else
                    {
                        smPopState();
                    }
                }
            }
            else if (m_currentState == 251)
            {
                if (isCmd(command, CID_BACK))
                {
                    smPopState();
                }
            }
            else
            {
                if (isCmd(command, 772) || s_backToPanelCmd == command)
                {
                    stopLoadingScreenAnim(currentLoadingScreen, this);
                    RallaLin.backToCarousel();
                }
            }
        }


        /// <summary>
        /// Creates panel that has drop down for selecting location. Based on MapsPanel
        /// </summary>
        private Layout createSearchScreen()
        {
            // Builds the search popup: a non-scrolling layout with one DropDownControl2 seeded
            // with m_searchText. It adds an extra labeled command unless BBMenuStyle is set. The
            // dropdown's commands return to commandAction's popup branch.
            Layout layout = new Layout();
            layout.enableScrolling(false);
            layout.setStyle(1);

            m_addLocationDropDown = new DropDownControl2(m_searchText, 8, 4,
                            (FTIControl)null,
                    LineEditControl.INPUT_STANDARD
                            | 16
                            | 2048
                            );

            Command[] cmds = id2cmd(new int[] { 65565, CID_BACK });

            if (!PhoneConstants.BBMenuStyle)
            {
                cmds = addCmdToArr(cmds, new CommandEx(Str.t[13], 4, 2, 0));
            }

            m_addLocationDropDown.setCommandHandling(cmds, this);

            layout.addChild(m_addLocationDropDown);

            layout.setCommands(id2cmd(new int[] { 65565, CID_BACK }));
            layout.setCommandListener(this);

            return layout;
        }

        private Layout createLayoutSearchResults()
        {
            // Queries locations for m_searchText with a ticket keyed to the current state,
            // bracketed by startPage and endPage on the manager. NETWORK or OFFLINE flags give a
            // loading screen; zero results give a message with back; otherwise the screen has a
            // fixed status header and one bulleted row per result.
            Layout layout = new Layout();
            layout.setCommandListener(this);
            layout.setLayoutListener(this);

            Ticket ticket = Ticket.getUserTicket(m_currentState);

            AbstractManager.startPage(m_manager);
            Object[] locations = m_manager.getLocationIDs(ticket, m_searchText);
            AbstractManager.endPage();

            setLoadingTitle(ticket, Str.t[1414]);

            if ((ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
            {
                layout = createLoadingScreen(null);
            }
            else if ((ticket.flags & Ticket.OFFLINE) == Ticket.OFFLINE)
            {
                layout = createLoadingScreen(null);
            }
            else
            {
                int resultSize = locations == null ? 0 : locations.Length;
                // Recorded so that back from the add results can tell that a search found nothing.
                m_countMaxIdx = resultSize;

                if (resultSize == 0)
                {
                    layout.addChild(new FTIControl(Str.t[290], null, 0, -1, 0));
                    layout.setCommands(id2cmd(new int[] { CID_BACK }));
                }
                else
                {
                    // A single result whose name equals the query, ignoring case, skips the list.
                    // For example, the query "paris" matches a result "Paris", but not "Paris,
                    // France".
                    if (resultSize == 1)
                    {
                        Object[] lineData = (Object[])locations[0];
                        String id = (String)lineData[0];
                        String location = (String)lineData[1];

                        // Ignore character case
                        if (location.ToUpper().Equals(WMUtils.SafeToUpper(m_searchText)))
                        {
                            // Only one entry, and location match -> all right
                            if (m_currentState == STATE_CONTEXT_RESULT)
                            {
                                // Contextual mode replaces this state with the detail state and
                                // builds that screen directly.
                                m_contextResultSelect[0] = id;
                                m_contextResultSelect[1] = location;

                                Object[] usi = smCreateUSI(WIDGET_ID, STATE_CONTEXT_DETAIL, 0);
                                smReplaceState(usi, -1, m_contextResultSelect, 0);
                                return createContextualSearchDetailScreen();
                            }
                            else if (m_currentState == STATE_ADD_CITY_RESULTS)
                            {
                                // addCity pops the results state and sets m_addCityFlag when
                                // accepted, so the list built here is then a loading screen until
                                // the add ticket returns.
                                addCity(id, location, false);
                                return createCityListScreen(null);
                            }
                        }
                    }

                    String msgFragment = null;
                    
                    // The status text uses one format for a single result and another that
                    // includes the count; for example, 4 results pass "4" along with the query.
                    if (resultSize == 1)
                        msgFragment = Util.buildString(Str.t[700], new object[] { m_searchText });
                    else
                        msgFragment = Util.buildString(Str.t[1335],
                                new object[] { javaNet.lang.Integer.ToString(resultSize), m_searchText });

                    Layout statusLayout = new Layout();
                    statusLayout.addChild(new FTIControl(msgFragment, null, 0, -1, 0));
                    statusLayout.addChild(new SpacerControl());

                    layout.setFixedComponent(statusLayout);

                    layout.setCommands(id2cmd(new int[] { CID_BACK }));

                    // The status bar title is cleared as the list is shown.
                    RallaLin.setStatusBarTitle(null);

                    for (int i = 0; i < resultSize; ++i)
                    {
                        Object[] lineData = (Object[])locations[i];
                        javaNet.lang.StringBuffer itemBuffer = new javaNet.lang.StringBuffer();
                        // Each row shows the name from lineData[1] between highlight codes,
                        // followed by fields 2 and 3 joined by a format string when both exist, or
                        // by whichever one exists.
                        itemBuffer.append(lineData[1]);
                        itemBuffer.append("\u001BH:U\u001B");

                        itemBuffer.append('\n');

                        itemBuffer.append("\u001BF:" + 0 + "\u001B"); // Normal size font
                        if (lineData[2] != null && lineData[3] != null)
                        {
                            itemBuffer.append(Util.buildString(Str.t[1333], new object[] { lineData[2], lineData[3] }));
                        }
                        else if (lineData[3] != null)
                        {
                            itemBuffer.append(lineData[3]);
                        }
                        else if (lineData[2] != null)
                        {
                            itemBuffer.append(lineData[2]);
                        }

                        itemBuffer.append("\u001BH0\u001B");

                        FTIControl item = new FTIControl(itemBuffer.ToString(), null, 2, -1,
                                1);

                        item.setListStyle("\u2022 ", -1);

                        // componentAction reads this (id, name) attribute when the row is
                        // selected.
                        item.setAttribute(new String[] { (String)lineData[0], (String)lineData[1] });

                        layout.addChild(item);
                    }
                }
            }

            return layout;
        }

        public override void selectionExceeds(Layout layout, bool bTop)
        {
            // In the city list, moving past the top selects the first item, and moving past the
            // bottom selects the last.
            if (m_currentState == STATE_CITY_LIST)
            {
                if(bTop)
                    layout.selectFirstItem();
                else
                    layout.selectLastItem();
            }
        }
        
        /// <summary>
        /// Completion handler for every ticket issued here. It clears any loading title first. On
        /// success it handles add and remove bookkeeping, the settings fetch after login, and
        /// refreshes of the list and settings. On failure it clears the pending add or remove flag
        /// and chooses an error response.
        /// </summary>
        public virtual void ticketReturned(Ticket ticket, int errorCode, String errorMessage)
        {
            // This id is compared with both ticket ids and state ids, which works only while those
            // values differ.
            int statusId = Ticket.getTicketStateID(ticket);
            
            if (m_loadingTitle != null)
            {
                m_loadingTitle = null;

                if (isActivePanel())
                    RallaLin.setStatusBarTitle(null);
            }

            if (errorCode == 0)
            {
                // A successful add or remove posts a customize event. A removal also closes the
                // wait dialog and rebuilds the current state with the neighbour chosen in
                // actionRemoveCity as state data, so that city is selected.
                if (statusId == TICKET_ADD_CITY)
                {
                    String text = Util.buildString(Str.t[305], new object[] { Str.t[1413] });
                    YahooManager.addCustomizeEvent(text, this);
                }
                else if (statusId == TICKET_REMOVE_CITY)
                {
                    String text = Util.buildString(Str.t[305], new object[] { Str.t[1413] });
                    YahooManager.addCustomizeEvent(text, this);

                    // If the removed city was the one tracked for sharing, the manager's default
                    // city takes its place.
                    if (Util.isEqual(m_removeListSelectID, m_CityListSelectID))
                        m_CityListSelectID = m_manager.getDefaultCityID();

                    // This one will remove the dialog
                    RallaLin.s_rallalin.popComponent();

                    m_removeCityFlag = false;
                    smReplaceState(smGetUSI(), -1, m_cityNextSelectionID);
                    m_cityNextSelectionID = null;
                }
                
                // A ticket whose flags equal exactly Ticket.LOGGED_IN is answered by fetching user settings,
                // and only once the manager is initialized; the rest of the handling is skipped.
                if( ticket.flags == Ticket.LOGGED_IN )
                {
                    if( m_manager.isInitialized() )
                    {
                        Ticket userTicket = Ticket.getTicket(TICKET_GET_USER_SETTINGS);

                        // A stored loginRequired value is inverted before it is passed to
                        // getUserSettings; when none is stored, false is passed.
                        javaNet.lang.Boolean loginRequired = (javaNet.lang.Boolean)StorageManager.getDataObject_NE("loginRequired");

                        if (loginRequired != null)
                        {
                            m_manager.getUserSettings(userTicket, !loginRequired.booleanValue());
                        }
                        else
                        {
                            m_manager.getUserSettings(userTicket, false);
                        }

                        setLoadingTitle(userTicket, Str.t[1414]);
                    }

                    return;
                }

                // A successful list or settings ticket redraws only when nothing is pushed on top,
                // this panel is active and the list is showing; then handling stops.
                if (statusId == STATE_CITY_LIST || statusId == TICKET_GET_USER_SETTINGS)
                {
                    if (RallaLin.s_rallalin.peekComponent() == null && isActivePanel() && m_currentState == STATE_CITY_LIST)
                        RallaLin.s_rallalin.updateContent();

                    return;
                }
            }
            
            // Reached by every failure and by successful add and remove tickets; in either case
            // the matching pending flag ends here.
            if (statusId == TICKET_ADD_CITY)
            {
                m_addCityFlag = false;
            }
            else if (statusId == TICKET_REMOVE_CITY)
            {
                m_removeCityFlag = false;
            }

            if (errorCode != 0)
            {
                // Error 4 forces a refresh and a redraw. Error 2 only redraws after an add or
                // remove. Any other code shows an error through showError, and only on the active
                // panel.
                if (errorCode == 4)
                {
                    refreshData(true);
                    if (isActivePanel())
                        RallaLin.s_rallalin.updateContent();
                }
                else if (errorCode != 2)
                {
                    if (isActivePanel())
                        showError(WEATHER_ERROR_CUSTOM, errorCode, errorMessage);
                }
                else
                {
                    if (statusId == TICKET_ADD_CITY || statusId == TICKET_REMOVE_CITY)
                    {
                        if (isActivePanel())
                            RallaLin.s_rallalin.updateContent();
                    }
                }
                
                return;
            }
            
            // only show on active panel
            if (!isActivePanel())
                return;
            
            if (statusId == TICKET_GET_USER_SETTINGS)
            {
                RallaLin.s_rallalin.updateContent();
                return;
            }
            
            // A ticket for the state being shown rebuilds it; an example is a forecast fetch
            // issued with getUserTicket(STATE_EXTENDED_FORCAST) while that state is current.
            if (statusId == m_currentState)
            {
                RallaLin.s_rallalin.updateContent();
                return;
            }

            if (statusId == TICKET_ADD_CITY)
            {
                // A finished add while the list or forecast is current pops back after an external
                // entry. Otherwise it rebuilds the state selecting the added city, which addCity
                // stored in m_cityNextSelectionID.
                if (m_currentState == STATE_CITY_LIST || m_currentState == STATE_EXTENDED_FORCAST)
                {
                    if (m_isCalledExternally)
                    {
                        smPopState();
                    }
                    else
                    {
                        smReplaceState(smGetUSI(), -1, m_cityNextSelectionID);
                        m_cityNextSelectionID = null;
                    }
                }
            }
        }
        

        private void showError(int errorType, int ticketErrorCode, String errorMessage)
        {

            // Codes 16, 17, 18 and 7 are handled before errorType is considered: 16 shows nothing,
            // and each of the others shows its own fixed message.
            if (ticketErrorCode == 16)
            {
                return;
            }           

            if (ticketErrorCode == 17)
            {
                showMessage(1, Str.t[52], new int[1]);
                return;
            }
            
            if (ticketErrorCode == 18)
            {
                showMessage(1, Str.t[51], new int[1]);
                return;
            }
            
            if (ticketErrorCode == 7)
            {
                showMessage(1, Str.t[530], new int[1]);
                return;
            }
            
            switch (errorType)
            {
                // Otherwise WEATHER_ERROR_SET_DEFAULT_CITY shows a dialog, and every other type
                // shows a generic message with errorMessage attached.
                case WEATHER_ERROR_SET_DEFAULT_CITY:
                    // Setting default city failed
                    DialogBox.Show((ILayoutListener)this, Str.t[288],
                            64);
                    return;
                case WEATHER_ERROR_CUSTOM: // Fall-through
                default:
                    // Display error with message
                    showMessage(1, Str.t[50], errorMessage, new int[1]);
                    break;
            }
        }

        public override void selectionChanged(Layout layout, Component item)
        {
            int state = m_currentState;

            // In the forecast state, the id of a selected item that has an attribute is tracked
            // for actionShareThisPage.
            if (state == STATE_EXTENDED_FORCAST)
            {
                if (item != null && item.getAttribute() != null)
                    m_CityListSelectID = (String)((Object[])layout.getSelectedItem().getAttribute())[0];
            }
        }

        /// <summary>
        /// This method creates the drop down list of cities. First line is the
        /// City name header; the cities follow.
        /// </summary>
        private DropDownControl2 createCityListDropdown(javaNet.util.Vector cities)
        {
            // Builds a dropdown from a Vector of String[] whose element 0 is a city id and element
            // 2 its displayed name. Each item carries its id as attribute, and the first city's
            // name becomes the dropdown header.
            Component[] list = null;
            String name = null;
            int count = 0;

            // Under ten cities, the list starts with a title row and a spacer, so four cities give
            // six components; at ten or more, only the cities are listed.
            if (cities.size() < 10)
            {
                list = new Component[cities.size() + 2];
                list[count++] = new FTIControl(Str.t[1329], null, 0, -1, 1);
                list[count++] = new SpacerControl();
            }
            else
            {
                list = new Component[cities.size()];
            }

            for (int i = 0; i < cities.size(); i++)
            {
                String[] cityData = (String[])(Object)cities.elementAt(i);

                String city;

                if (i == 0)
                {
                    name = cityData[2]; // City name
                    city = cityData[2]; // City name
                }
                else
                {
                    city = cityData[2]; // City name
                }

                FTIControl item = new FTIControl(city, null, 0, -1, 1);
                item.setAttribute(cityData[0]); // City id
                list[count++] = item;
            }

            DropDownControl2 control = new DropDownControl2(new FTIControl(name, null, DropDownControl2.headerFont, -1, 1), list);

            return control;
        }

        public override String getDataTrackingProperty()
        {
            return DataTracking.getInternalProperty(14);
        }

        public override String getDataTrackingWidgetId()
        {
            return DataTracking.getInternalWidgetId(14);
        }

        internal virtual void setLoadingTitle(Ticket ticket, String title)
        {
            // Only NETWORK tickets set the title, so results served without a network fetch never
            // show it. When the panel is active, the status bar updates immediately.
            if (ticket != null && title != null && (ticket.flags & Ticket.NETWORK) == Ticket.NETWORK)
            {
                m_loadingTitle = title;

                if (isActivePanel())
                    RallaLin.setStatusBarTitle(m_loadingTitle);
            }
        }
        internal virtual Layout createLoadingScreen(String cityName)
        {
            // Both branches use animation 17 with this panel as listener; a non-empty name is
            // passed as the single parameter.
            if (cityName != null && cityName.Length > 0)
            {
                String[] params_ = new String[] { cityName };

                // Start animation
                return createAnimLoadingScreen(17, params_, false, this, this);
            }
            else
            {
                return createAnimLoadingScreen(17, null, false, this, this);
            }
        }

        public override void errorHandler(int screentype)
        {
            // The message is removed first, and nothing more happens while the search popup
            // exists. Screen type 0 returns to the carousel; an external entry clears its flag,
            // otherwise the loading animation is stopped.
            removeMessage();
            if ((m_addLocationPopup != null))
                return;

            if (screentype == 0)
            {
                if (m_isCalledExternally)
                {
                    m_isCalledExternally = false;
                    RallaLin.backToCarousel();
                }
                else
                {
                    stopLoadingScreenAnim(currentLoadingScreen, this);
                    RallaLin.backToCarousel();
                }
            }
        }

        /// <summary>
        /// Adds city id to list
        /// </summary>
        private void addCity(String id, String name, bool pushState)
        {
            // Sends the add request and records id as the next selection before the outcome is
            // known. On code 0 it sets the loading title and m_addCityFlag, then pushes the list
            // when called from contextual detail or pops back to it from the add results.
            Ticket ticket = Ticket.getUserTicket(TICKET_ADD_CITY);

            sbyte resultCode = m_manager.addCity(ticket, id);
            m_cityNextSelectionID = id;

            if (resultCode == 0)
            {
                setLoadingTitle(ticket, Str.t[1414]);
                m_addCityFlag = true;

                if (pushState)
                {
                    Object[] usi = smCreateUSI(WIDGET_ID, STATE_CITY_LIST, 0);
                    smPushState(usi, -1, null, 0);
                }
                else
                {
                    smPopState();
                }
            }
            else
            {
                // Code -2 shows a message naming the city; other non-zero codes show nothing here.
                if (resultCode == -2)
                {
                    String text = Util.buildString(Str.t[581], new object[] { name });
                    DialogBox.Show((ILayoutListener)this, text, 64);
                }
            }
        }


        public override short getPlacementID()
        {
            return STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT;
        }
        
        public virtual bool onPointerPressEvent(int x, int y)
        {
            return false;
        }

        public virtual bool onKeyPressEvent(int keyCode, int gameAction)
        {
            return SkinManager.isLetter(keyCode) && onPanelKeyEvent();
        }

        /// <summary>
        /// Joins city, state and country with ", ", skipping null or empty parts and a state of
        /// "*". For example, ("Austin", "TX", "US") gives "Austin, TX, US", and ("Austin", "*",
        /// "US") gives "Austin, US".
        /// </summary>
        private String createLocationName(String city, String state, String country)
        {
            javaNet.lang.StringBuffer location = new javaNet.lang.StringBuffer((javaNet.lang.String)city);

            if (state != null && state.Length != 0 && !state.Equals("*"))
            {
                location.append(", ");
                location.append(state);
            }

            if (country != null && country.Length != 0)
            {
                location.append(", ");
                location.append(country);
            }

            return location.ToString();
        }

        public override bool handleCallKey()
        {
            return false;
        }

        /// <summary>
        /// In the city list, the delete key runs command 809, the same path as the removal command.
        /// </summary>
        public override void handleDeleteKey()
        {
            if (m_currentState == STATE_CITY_LIST)
            {
                commandAction(id2cmd(809), SkinManager.inst());
            }
        }
        
        public override bool handleTrackWheelClick()
        {
            return false;
        }
        
        public override bool isManagerInstanceUsed(AbstractManager manager)
        {
            return manager == m_manager;
        }

        /// <summary>
        /// Drops the search dropdown and frees the manager's loaded images.
        /// </summary>
        public override void freePanelResources()
        {
            m_addLocationDropDown = null;
            m_manager.freeResources(CLABELMASK);
        }
        
        public override String getOneSearchContext()
        {
            // do not one search wobble in this panel
            return "";
        }

        /// <summary>
        /// Closes any browser and stops the loading animation before returning to the carousel.
        /// </summary>
        public override void back2WidgetPanel()
        {
            closeBrowser();
            stopLoadingScreenAnim(currentLoadingScreen, this);
            RallaLin.backToCarousel();
        }

        private void actionShareThisPage()
        {
            // Needs a tracked city and share parameters from the manager. It pushes another
            // panel's invitation view with a five-slot user data array whose first slots hold the
            // kind string and the parameters.
            if (m_CityListSelectID != null)
            {
                javaNet.util.Vector buildShareParamsForOverview = m_manager.buildShareParamsForOverview(m_CityListSelectID);
                if (buildShareParamsForOverview != null)
                {
                    Object[] userData = new Object[5];
                    userData[0] = "weather";
                    userData[1] = buildShareParamsForOverview;
                    Object[] usi = smCreateUSI("rallalin-yahoo", YahooPanel.EXT_STATE_CONTACT_SEND_INVITATION_VIEW, 0);
                    smPushState(usi, -1, userData, 257);
                }
            }
        }

        public override void switchResolution()
        {
            // On the active panel, any open dropdown is collapsed.
            if (isActivePanel())
            {
                if (m_addLocationDropDown != null)
                    m_addLocationDropDown.collapseDropDown();

                if (m_dropDown != null)
                    m_dropDown.collapseDropDown();
            }
        }

        public override Component getStateContent(Object[] usi, Object data)
        {
            // Rebuilds the visible screen: it stops any loading animation, resets the list
            // bookkeeping, adopts String[] state data as the contextual selection, and dispatches
            // on m_currentState to the matching builder. The result is kept in m_currentLayout.
            stopLoadingScreenAnim(currentLoadingScreen, this);

            m_positionOfCityInList = -1;
            m_cityListData = null;

            if (data is String[])
                m_contextResultSelect = (String[])data;

            switch (m_currentState)
            {
                case STATE_CITY_LIST:
                    m_currentLayout = createCityListScreen(data);
                    break;

                case STATE_EXTENDED_FORCAST:
                    m_currentLayout = createExtendedForcastScreen(data);
                    break;

                case STATE_ADD_CITY_RESULTS:
                case STATE_CONTEXT_RESULT:
                    m_currentLayout = createLayoutSearchResults();
                    break;

                case STATE_CONTEXT_DETAIL:
                    m_currentLayout = createContextualSearchDetailScreen();
                    break;

                case 251:
                    m_currentLayout = createLayoutSettings();
                    break;

                default:
                    // This should NEVER happen.
                    m_currentLayout = new Layout();
                    break;
            }

            return m_currentLayout;
        }

        public override void enteringState(Object[] currentUsi,
                Object data,
                Object[] previousUsi,
                int returnValue,
                Object returnData,
                int stateAction,
                int flags,
                bool visible)
        {
            // currentUsi[1] holds the state id; entering state 250 clears the cached list rows.
            int currentState = ((javaNet.lang.Integer)currentUsi[1]).intValue();

            if (currentState == 250)
            {
                m_cityListData = null;
            }

            switch (m_currentState)
            {
                case STATE_CONTEXT_DETAIL:

                    // An entry from another panel's USI with stateAction 0 counts as external. The
                    // selection then comes from data: an Object[] search result, a plain location
                    // id String, or anything else, which pops the state.
                    if (!Util.isEqual(PanelController.smGetUSIPanelId(previousUsi), WIDGET_ID)
                            && stateAction == 0)
                    {
                        m_isCalledExternally = true;

                        if (data is Object[])
                        {
                            Object[] data_ = (Object[])data;
                            // data_[2] is a key/value Vector. If it is null, element 0 of the
                            // first entry in data_[3] supplies one.
                            javaNet.util.Vector integrativeResult = (javaNet.util.Vector)data_[2];

                            if (integrativeResult == null)
                            {
                                javaNet.util.Vector integrativeData = (javaNet.util.Vector)data_[3];

                                if (integrativeData != null && integrativeData.size() != 0)
                                {
                                    Object[] lineData = (Object[])(Object)integrativeData.elementAt(0);

                                    integrativeResult = (javaNet.util.Vector)lineData[0];
                                }
                            }

                            if (integrativeResult != null)
                            {
                                String location = SearchManager2.getValueForKey("location", integrativeResult);
                                String city = SearchManager2.getValueForKey("city", integrativeResult);
                                String state = SearchManager2.getValueForKey("state", integrativeResult);
                                String country = SearchManager2.getValueForKey("country", integrativeResult);

                                // Only a location key updates the selection. The name is composed
                                // from city, state and country with createLocationName, with city
                                // defaulting to "".
                                if (location != null)
                                {
                                    m_contextResultSelect[0] = location;
                                    m_contextResultSelect[1] = createLocationName(city == null ? "" : city,
                                            state, country);
                                }
                            }
                        }
                        else if (data is String)
                        {
                            m_contextResultSelect[0] = (String)data;
                            m_contextResultSelect[1] = "";
                        }
                        else
                        {
                            smPopState((Object)null, 0);
                        }

                        // The selection is written back as state data so that rebuilds of this
                        // state see it.
                        smSetStateData(m_contextResultSelect);
                    }
                    break;

                case STATE_CITY_LIST:
                    // A String returned from the forecast becomes the list's state data, and
                    // createCityListScreen selects that city.
                    if (returnData != null && returnData is String)
                    {
                        // Restore the selected item
                        smSetStateData(returnData);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restore weather state used by widget broker 
        /// </summary>
        public override bool restoreState(Object[] usi, Object data, bool noUpdate)
        {
            // Restoring a forecast or a contextual detail first pushes the city list beneath it
            // and then pushes the target with its data. Any other USI is pushed directly, and
            // every case returns true.
            if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, STATE_EXTENDED_FORCAST, 0)))
            {
                smPushState(smCreateUSI(WIDGET_ID, STATE_CITY_LIST, 0), -1, null, 0);
                smPushState(smCreateUSI(WIDGET_ID, STATE_EXTENDED_FORCAST, 0), -1, data);
                return true;
            }
            else if (smUsiEqual(usi, smCreateUSI(WIDGET_ID, STATE_CONTEXT_DETAIL, 0)))
            {
                m_contextResultSelect = (String[])data;
                
                smPushState(smCreateUSI(WIDGET_ID, STATE_CITY_LIST, 0), -1, null, 0);
                smPushState(smCreateUSI(WIDGET_ID, STATE_CONTEXT_DETAIL, 0), -1, data);

                return true;
            }
            else
            {
                smPushState(usi, -1, data);
                return true;
            }
        }

        public override void leavingState(Object[] currentUsi, Object data, int stateAction, int flags)
        {
        }

        public override void updatePersistedStateAfterImageLoad()
        {
            // Saves the last row again and then clears it. The nested persistState re-enters this
            // lock and stores the row anew, but the assignment below still clears it, so each call
            // re-saves at most once.
            lock (m_persistSync)
            {
                if (s_persistData != null)
                {
                    // Cached image loaded, save again
                    persistState(s_persistData);
                }

                s_persistData = null;
            }
        }

        /// <summary>
        /// Writes a summary of one weather row to the widget manager. This happens only in the
        /// list, forecast and detail states, and only for rows of at least two elements. Slot 2
        /// holds icon bytes, slot 3 row[1], and slot 7 a high/low line plus the current
        /// temperature; the other slots stay null.
        /// </summary>
        private void persistState(Object[] data)
        {
            lock (m_persistSync)
            {
                try
                {
                    if (m_currentState == STATE_EXTENDED_FORCAST || m_currentState == STATE_CONTEXT_DETAIL || m_currentState == STATE_CITY_LIST)
                    {
                        if (data == null || data.Length < 2)
                            return;

                        String highTemp = (String)data[5];
                        String lowTemp = (String)data[4];
                        String rphrase = (String)data[3];
                        String condition = (String)data[1];
                        String temperature = (String)data[14];

                        AbstractManager.ImageItem1 ii = (AbstractManager.ImageItem1)data[2];
                        byte[] imageData = null;

                        // Icon bytes come from the item itself, otherwise from the cached image at
                        // the list icon size; without either, slot 2 stays null. The row is kept
                        // in s_persistData in every case.
                        if (ii != null)
                        {
                            if (ii.data != null)
                            {
                                imageData = ii.data;
                            }
                            else
                            {
                                byte[] bdata = IconManager.checkForCachedImageData(ii.url, true, null,
                                        ResolutionSkinData.Width_RISQ, ResolutionSkinData.Height_RISQ, false);

                                if (bdata != null)
                                    imageData = bdata;
                            }
                        }

                        Object[] persistData = new Object[8];
                        persistData[2] = imageData;

                        if (rphrase == null)
                            rphrase = "";

                        javaNet.lang.StringBuffer phrase = new javaNet.lang.StringBuffer(128);
                        phrase.append(Util.buildString(Str.t[1238], new object[] { highTemp, lowTemp }));
                        phrase.append('\n');
                        phrase.append(temperature);

                        persistData[3] = condition;
                        persistData[7] = phrase.ToString();

                        s_persistData = data;

                        // The summary is saved together with the current USI and state data.
                        WidgetManager.getInstance().setPersistentState(WIDGET_ID,
                                smGetUSI(), smGetStateData(), persistData);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public override String getWidgetId()
        {
            return WIDGET_ID;
        }

    }
}
