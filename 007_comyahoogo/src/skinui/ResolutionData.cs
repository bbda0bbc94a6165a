using System;
using System.IO;
using javax.microedition.lcdui;
using com.yahoo.go.app;
using com.yahoo.go.util;
using javaNet.io;
using javaNet.lang;
using String = System.String;
using javaNet.util;

namespace com.yahoo.go.skinui
{
    /// <summary>
    /// for every device we have, we assume there are different
    /// set of activeXXX variables.
    /// this class designed to init those variables according to current device
    /// we can add more data readings from the RES_DEF_FILE , but do not remove
    /// data from it, as it may brake the application
    /// </summary>
    public class ResolutionData
    {

        /// <summary>
        /// Sentinel for "not found" lookups. It matches the -1 that getInt returns for a missing
        /// line.
        /// </summary>
        public const int ERROR_NOT_FOUND = -1;

        public static int Display_Width;

        private static int _displayHeight;

        /// <summary>
        /// Height reported to layout code. It includes the taskbar only while the display is in
        /// fullscreen mode.
        /// </summary>
        public static int Display_Height
        {
            get
            {
                // In fullscreen the taskbar area becomes usable, so its height is added to the
                // height read from the file. Example: a stored 268 plus a taskbar of 26 gives 294.
                if (Display.getDisplay(null).Fullscreen)
                    return (_displayHeight + Display.getDisplay(null).TaskbarHeight);
                else
                    return _displayHeight;
            }

            // Stores the raw height as read from the file. The taskbar adjustment is applied only
            // when the value is read back.
            set
            {
                _displayHeight = value;
            }
        }

        /// <summary>
        /// Same calculation as the Display_Height getter, but the caller chooses the mode instead
        /// of using the display's current fullscreen state.
        /// </summary>
        public static int getDisplayHeight(bool fullscreen)
        {
            if (fullscreen)
                return (_displayHeight + Display.getDisplay(null).TaskbarHeight);
            else
                return _displayHeight;
        }

        public static bool Display_Landscape;

        // Switch Indicating whether to add the Compose Button to Inbox on Mail, should be false for all devices except 3200
        public static bool MAIL_AddComposeButton;

        // Boolean to say whether to show timestamp for headlines in News
        public static bool NEWS_ShowTimeStamp;

        // Sets the number of thumb View Rows that needs to be always shown
        public static int NumOfThumbRows;

        // Following are Icon Size Definitions for ClusterLayouts
        public static int Icon_Width;
        public static int Icon_Height;
        public static int Icon_Width_MiniThumb;
        public static int Icon_Height_MiniThumb;

        public static int Icon_Height_1_Line;

        // Following are Icon Size Definitions for WidgetPanelLayouts
        public static int WP_Icon_Width;
        public static int WP_Icon_Height;

        // Following are thumbnail size definitions for display
        public static int Thumb_Width;
        public static int Thumb_Height;
        public static int Thumb_Cell_Width;
        public static int Thumb_Cell_Height;

        // Following are thumbnail size definitions for display in WP
        public static int WP_Thumb_Width;
        public static int WP_Thumb_Height;
        public static int WP_Thumb_Cell_Width;
        public static int WP_Thumb_Cell_Height;

        // Switches whether to include small top margin for an Email in Mail WP
        public static int MAIL_WP_Email_Top_Margin;

        // Switches whether to include extra bottom margin for an Email in Mail WP
        public static int MAIL_WP_Email_Bottom_Margin;

        // Flag that specifies number of MAIL items to show on the homepage
        public static int Num_Emails_For_PP;

        // Flag that specifies number of Ticker items to show in the omniinfoarea
        public static int Num_Details_For_InfoArea;

        // Flag that specifies number of news headlines to show on the WP
        public static int NEWS_HeadlinesOnWP;       // -1 = don't show anything on the WP

        // Flag that specifies how many headlines should go on the wp_headline cell
        public static int NEWS_WPHeadline_Lines;

        // defines the diameter of the circle to draw the loading activity
        public static int Diameter_Loading_Animation;

        // switch to select style of WPs in SEARCH
        public static int SEARCH_WidgetPanelStyle;

        // if WP has image, it will have margins from LTB or not
        public static int WP_ImgMargin_LTB;

        // if WP has image, it will have margins for right or not
        public static int WP_ImgMargin_R;

        // Spacer height of the WPs
        public static int WP_Spacer_Height;

        // Advertisement size in search input area
        public static String SEARCH_Advertisement_Size;

        // Today In The City module in Search input area
        public static int SEARCH_TodayInTheCity;

        // Whether to display PopularSearches in the list on the search input screen
        public static bool SEARCH_PopularSearches;

        // Switch indicating if the list item should show the City guide cell by default
        public static bool LOCAL_CityGuide;

        // Switch indicating if the list item should show the city map cell by default
        public static bool LOCAL_Map;

        // Switch indicating if the list item should show the city getting around cell by default
        public static bool LOCAL_GettingAround;

        // Determines if to show full flickr panel (Uploading ticker and sign-in box) on the flickr panels
        public static bool FLICKR_TickerAndSignIn;

        // Following defines the icon size in the Upper Widget area of the widget panel.
        // Biggest symbol is used for currentweather on Weather wp
        public static int Widget_Icon_Size_BIG;
        // smaller symbol is used in all other cases
        public static int Widget_Icon_Size_SML;

        // Following defines vertical and horizontal difference between position of cell and it's animation gag
        public static int Animation_V_distance;
        public static int Animation_H_offset;

        // size of exclamation mark
        public static int Symbol_Size;

        // pixels of the spacer before&after the catalog ad in full screen ads
        public static int ADS_FULLVIEW_SPACER;

        // Standard height of the spacer widget
        public static int SPACER_STANDARD_HEIGHT;

        // Widget panel layout spacing value for Local
        public static int LOCAL_WIDGET_PANEL_SPACER_HEIGHT;

        // Widget panel layout spacing value for Local
        public static int LOCAL_WIDGET_PANEL_LAYOUT_SPACING;

        // local wp spacing
        public static int LOCAL_WIDGET_PANEL_IMAGE_MARGIN_RIGHT;
        public static int LOCAL_WIDGET_PANEL_IMAGE_MARGIN_BOTTOM;

        // local info section margins
        public static int LOCAL_MAP_INFO_ICON_MARGIN_LEFT;
        public static int LOCAL_MAP_INFO_MARGIN;

        // spacing between image to its neighbouring elements
        public static int LOCAL_MAP_INFO_SPACE_HOR;
        public static int LOCAL_MAP_INFO_SPACE_VER;

        // Widget panel layout spacing value for Search
        public static int SEARCH_PANEL_LAYOUT_SPACING;

        // Boolean to say whether to add a small height top spacer widget for Search
        public static bool SEARCH_PANEL_ADD_TOP_SPACER;

        // Maximum Image height for WidgetPanel
        public static int SEARCH_PANEL_IMAGE_MAX_HEIGHT;

        // Maximum Image width for WidgetPanel
        public static int SEARCH_PANEL_IMAGE_MAX_WIDTH;

        // Pixel overlap between top/bot widget in weather wp.
        public static bool WEATHER_WIDGET_PANEL_ENABLE_FORECAST_SPACE;

        // Margin styles around search widget
        public static int WEATHER_WIDGET_PANEL_MARGIN_TYPE;

        // if no-flickr module exists, the layout should be type 1 or type 2
        public static int FLICKR_PANEL_NO_FLICKR_SPACER;

        // if no-flickr module exists, and if layout is type 1
        // the layout can be
        // 0 . no extra spacer
        // 1 . extra spacer at the top
        // 2 . extra spacer at the bot.
        public static int FLICKR_PANEL_NO_FLICKR_EXTRA_SPACER_TYPE;

        // When layout type 3 is used to add send invite button
        // * 0 . No invite in flickr
        // * 1 . too small space for invite
        // * 2 . extra spacer to upload pictures module , invite is visible
        // * 3 . extra spacer to welcome msg , invite is visible
        // * 4 . invite is shown in a button , at top middle of the panel,
        // * 5 . invite is shown in a button , at bot middle of the panel, (needs welcome
        // message)
        public static int FLICKR_ADD_INVITE_SPACER_TYPE;

        // according to settings checked in dapNav_main.jpp FLICKR_PANEL_LAYOUT_SPACING is
        // determined
        // * 0 . nothing
        // * 1 . add nonflickr spacer
        // * 2 . enable invite spacer
        public static int FLICKR_WP_SPACING;

        // add one spacer at the top of the flickr panel
        public static int FLICKR_WP_TOP_SPACING;

        // vertical spacing between menu items
        public static int MENU_ITEM_SPACING;

        // Offset of the icons on the Navigation Bar
        public static int NAV_BAR_ICONS_VERT_OFFSET;

        // Centering of the WeatherWP in landscape mode:
        // 0: default behaviour, no centering
        // 1: bottom edge of WP center aligns to middle of bottom cell
        public static int WEATHER_WidgetCenterStyle;

        // Add half the spacer pixel before and after a cluster
        public static bool HALF_SPACE_AFTER_CLUSTER;

        // Temporary adjust to align the commandbar labels with the buttons
        public static int CMD_label_offset;

        // Minimum Height of the ScrollerBar, can be 0 in order to hide the ScrollerBar
        public static int ScrollBar_Min_Height;

        // value of Panel Layout's IMAGE_MARGIN_TOP_BOT
        public static int IMAGE_MARGIN;

        // FTU screen style
        public static int FTU_STYLE;

        // label offset on search panel
        public static int SEARCH_PANEL_LABEL_OFFSET;

        // margin between the widget image and panel border
        public static int SEARCH_PANEL_IMG_MARGIN_TB;

        // switch to indicate if dropdown used
        // 0 - no dropdown
        // 1 - normal dropdown
        // 2 - special dropdown(OFFSET_INSTEAD_OF_IMAGE)
        public static int DROPDOWN_OFFSET;

        // Hieght of advertisement to add additinal spacer filler (in pixels)
        public static int ADVERTISEMENT_HEIGHT;

        // (Search) margin between image and cell border
        public static int CONEXTUALSEARCH_IMAGE_MARGIN;

        // News Widget Panel Extra Layout Space
        public static int NEWS_WP_Layout_Spacing;

        // Application advertisement image widht for fullview (cleaner ad and search history)
        public static int WAP_ADVERTISEMENT_IMAGE_WIDTH;

        // extra vertical displacement ratio of dropdown box text
        public static int DROPDOWN_BOX_EXTRA_TEXT_VERTICAL_OFFSET;

        // vertical displacement ratio of dropdown btn text
        public static int DROPDOWN_BOX_TEXT_VERTICAL_OFFSET;

        // indicates how the ad category name background is painted ovr the picture or not
        public static bool SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING;

        // margins for full view items rendering
        public static int FTI_STANDARD_MARGIN_LR;
        public static int FTI_STANDARD_MARGIN_TB;

        // Margins of the cells
        public static int LAYOUT_STANDARD_MARGIN;

        // Weather WP margins
        public static int WEATHER_WP_LAYOUT_MARGIN;

        // value for postion of scrollerbar's white line about scrollerbar
        public static int LAYOUT_ScrollerWhiteLineAdj;
        // Vertical displaceement form the icon
        public static int NAV_CONTENT_V_DISPLACEMENT;
        // Width adjustment to kepp the right padding width as constant
        public static int NAV_CONTENT_WIDTH_ADJUSTMENT;

        // Invisible CommandBar boolean
        public static bool InvisibleCommandBar;

        // Adjustment for the third 1/3 of the screen (usually for commandbar + adjustment)
        public static int NAV_CONTENT_BOTTOM_CONTENT_MARGIN;

        // How the pixels for the third big cell in the navcontent carusel are distributed
        public static int CAROUSEL_PIXELS_BELONGING_TO_CONTENT;

        // Bottom offset of the special dropdown on the Search WP
        public static int SEARCH_WP_DROPDOWN_SPECIAL_OFFSET_BOTTOM;

        // Width and Height of the image:
        public static bool REDUCE_IMAGE_WIDGET_SIZE;

        // Margin to be added for headings
        public static int HEADING_MARGIN_TOP_BOTTOM;

        // Hide CSKs on the Menu-Bar
        public static bool SkinMenuBarHideCSK;

        // Offset of the Carousel icons
        public static int OffsetCarouselIcons;

        // How many icons on the Panel
        public static int NumPanelIcons;

        // Use whole width of the device for the navigation content
        public static bool MenuWideAsScreen;

        // Horizontal alignment of the content icons on the menu bar landscape and portrait
        public static int MenuAlignmentLandscape;
        public static int MenuAlignmentPortrait;

        // Number of entries in the WeatherWP
        public static int WEATHER_WP_Num_Entries;

        // Cursor focus on the search input
        public static bool SEARCH_LARGE_INPUT;

        // Today item view at the search input list
        public static bool SEARCH_TODAY;

        // calendar(yahoo) item view at the search input list
        public static bool SEARCH_CALENDAR;

        // Address book item view at the search input list
        public static bool SEARCH_ADDRESS_BOOK;

        // Margin of Weahter WP for FRMs (Small and Tall only)
        public static int WEATHER_WP_FRM_Margin;

        // Local: Driving direction or getting around item view at the city guide
        public static bool LOCAL_DrivingDirection;

        //Widget Panel Layout margin in Local Control.
        public static int LOCAL_WP_Margin;

        // Flickr: How many items in a letter group for 'search by props' and 'Search log' should be shown on WP(0 is all)
        public static int FLICKR_NUM_WP_LINKS;

        // Switch control for Now module on weather WP.
        public static int WEATHER_WP_NOW_STYLE;

        // Flag to turn off/on tips in photo info & user info hyperlink area.
        public static bool FLICKR_WpTips;

        // Spacer controls on WeatherWP
        public static int WEATHER_WP_SPACER1;
        public static int WEATHER_WP_SPACER2;
        public static int WEATHER_WP_SPACER3;

        // Progress bar parameters
        public static int ProgressBarFrameHeight;
        public static int ProgressBarHeight;
        public static int ProgressBarNumGradientSteps;
        // percentage of the height of the progress bar (0 ~ 100)
        public static int ProgressBarGlossHeight;

        // Correction on Search input box
        public static int SEARCH_Input_YCorrection;

        // Need to recreate(not to reuse) panels when resolution switching(ex:Ozone Exo app)
        public static bool ResolutionSwitchNeedToRecreatePanel;

        public static int RallaLin_Font_Height;

        private static String RES_DEF_FILE;
        private static String RES_LANDSCAPE_DEF_FILE;
        private static ResolutionData s_resData;

        /// <summary>
        /// The static constructor runs inst() first. inst() builds the instance and reads the file
        /// itself, using paths it sets from the current skin. The two assignments below set the
        /// same paths again.
        /// </summary>
        static ResolutionData()
        {
            _displayHeight = 0;
            s_resData = inst();
            RES_DEF_FILE = "/" + RallaLin.s_default_skin + "/resData.dat";
            RES_LANDSCAPE_DEF_FILE = "/" + RallaLin.s_default_skin + "/resData_l.dat";
        }

        /************************************************
        * Constructor for objects of class: ResolutionData
        ************************************************/
        public static ResolutionData inst()
        {
            // Lazy singleton. The file is read only once, on first use. Later calls return the
            // already-populated instance.
            if (s_resData == null)
            {
                // Paths are derived from the default skin at the moment of first use. A skin set
                // later does not change which file was read.
                RES_DEF_FILE = "/" + RallaLin.s_default_skin + "/resData.dat";
                RES_LANDSCAPE_DEF_FILE = "/" + RallaLin.s_default_skin + "/resData_l.dat";

                s_resData = new ResolutionData();
                // The portrait/default file is always read first. This fills every field, so a
                // landscape file only needs to differ where values change.
                s_resData.readResolutionData2(false);

                DebugHelper.log(DebugHelper.NO_ERROR, "hardware height = " + SplashScreen.s_screenHeight +
                    " display width = " + Display_Width);

                // The landscape file is re-read only on devices that support both orientations and
                // whose skin is currently wider than tall. Its values overwrite the portrait ones
                // field by field.
                if (PhoneConstants.SupportsPortraitAndLandscape)
                {
                    if (SkinManager.inst().getWidth() > SkinManager.inst().getHeight())
                        s_resData.readResolutionData2(true);
                }
            }

            return s_resData;
        }


        /************************************************
        * Method: getByteArray()
        *
        * reads comma separated lines up to a closing brace and converts them to a byte Array
        *
        * @param  String firstline --> the opening line, nothing is read if null
        * @param  InputStream fileStream --> the stream to read the lines from
        *
        * @return byte[][] --> Returning byte[][]
        ************************************************/
        private static byte[][] getByteArray(String firstline, InputStream fileStream)
        {
            // A null opening line means no block is present. Nothing is consumed from the stream
            // in that case.
            if (firstline == null)
                return null;

            byte[][] returnedValue = null;
            Vector liStrVect = new Vector();
            String line;

            // Lines are collected until one starts with "}" after trimming, or until the stream
            // ends. The closing brace line itself is consumed and discarded.
            while ((line = Util.readLine(fileStream)) != null)
            {
                line = line.Trim();
                if (line.StartsWith("}"))
                    break;
                else
                    liStrVect.addElement(line);
            }

            // An empty block, with the brace found immediately, yields null rather than an empty
            // array.
            if (liStrVect.size() > 0)
            {
                // The column count of the first row fixes the width for every row. Example:
                // "1,2,3" makes each row 3 bytes wide.
                String[] splitLineStr = Util.split((string)liStrVect.elementAt(0), ',');
                int numcol = splitLineStr.Length;

                // Initializing the returned array so that we won't have index out of bound error
                byte[][] returnedValueTmp = new byte[liStrVect.size()][];
                for (int i = 0; i < liStrVect.size(); i++)
                    returnedValueTmp[i] = new byte[numcol];

                bool bArrayIncomplete = false;
                int j;
                int i2 = 0;

                Enumeration en = liStrVect.elements();
                while (en.hasMoreElements())
                {
                    splitLineStr = Util.split((string)en.nextElement(), ',');

                    // Any row whose column count differs from the first row's makes the whole
                    // result null. Partially parsed rows are dropped along with it.
                    if (splitLineStr.Length != numcol) // if the array is incomplete
                    {
                        bArrayIncomplete = true;
                        break;
                    }
                    else
                    {
                        for (j = 0; j < numcol; j++)
                            returnedValueTmp[i2][j] = (byte)Integer.parseInt(splitLineStr[j]);
                        ++i2;
                    }
                }

                if (!bArrayIncomplete)
                {
                    returnedValue = returnedValueTmp;
                }
            }
            return returnedValue;
        }

        /************************************************
        * Method: getInt()
        *
        * parse a line and get integer after element "="
        *
        * @param  string line --> A String object
        *
        * @return int --> the parsed integer, -1 if line is null
        ************************************************/
        private static int getInt(String line)
        {
            // Expects a "name=value" line and uses only the text after the first "=". A null line,
            // such as past the end of the file, yields -1.
            if (line != null)
            {
                String[] splitLineStr = Util.split(line, '=');
                return Integer.valueOf(splitLineStr[1]).intValue();
            }
            else
                return -1;
        }


        /************************************************
        * Method: getBoolean()
        *
        * parse a line and get boolean after element "="
        *
        * @param  string line --> A String object
        *
        * @return bool --> true if the value is "1"
        ************************************************/
        private static bool getBoolean(String line)
        {
            // Only the exact text "1" after "=" counts as true. "true", "yes" or "2" all read as
            // false, as does a missing line.
            if (line != null)
            {
                String[] splitLineStr = Util.split(line, '=');
                if (Util.isEqual("1", splitLineStr[1]))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }


        /************************************************
        * Method: getString()
        *
        * parse a line and get string after element "="
        *
        * @param  string line --> A String object
        *
        * @return String --> the value, null if line is null
        ************************************************/
        private static string getString(String line)
        {
            // Returns the raw text after "=" with no trimming or conversion. A missing line gives
            // null.
            if (line != null)
            {
                String[] splitLineStr = Util.split(line, '=');
                return splitLineStr[1];
            }
            else
                return null;
        }

        /************************************************
        * Method: readResolutionData2()
        *
        * Reads the Resolution Data file
        *
        ************************************************/

        public virtual void readResolutionData2(bool useLandscapeFile)
        {

            //Read Resource data from .dat file
            String filename = RES_DEF_FILE;
            // The landscape file is used only when asked for. If it is absent, the default file is
            // read instead, so landscape gets the portrait values.
            if (useLandscapeFile)
                filename = RES_LANDSCAPE_DEF_FILE;

            InputStream instream = ResourceReader.getResourceAsStream(filename);

            if (instream == null && useLandscapeFile)
                instream = ResourceReader.getResourceAsStream(RES_DEF_FILE);
            // With neither file present the method returns without touching any field. Values from
            // an earlier read, or the type defaults, stay in place.
            if (instream == null)
                return;

            // Fields are read strictly in sequence, one line each, with no name lookup. The order
            // of assignments below must match the line order of resData.dat and resData_l.dat
            // exactly. Inserting or removing a line shifts every later value into the wrong field.
            // New entries can only be appended at the end of both the file and this list.
            try
            {
                // Reading Screen Height
                Display_Height = ResolutionData.getInt(Util.readLine(instream));

                // Reading Screen Width
                Display_Width = ResolutionData.getInt(Util.readLine(instream));

                // Reading Display_Landscape
                Display_Landscape = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading MAIL_AddComposeButton Flag
                MAIL_AddComposeButton = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading NEWS_ShowTimeStamp Flag
                NEWS_ShowTimeStamp = ResolutionData.getBoolean(Util.readLine(instream));

                // Read number of Thumb View Rows
                NumOfThumbRows = ResolutionData.getInt(Util.readLine(instream));

                // Reading Icon_Width width
                Icon_Width = ResolutionData.getInt(Util.readLine(instream));

                // Reading Icon_Height Height
                Icon_Height = ResolutionData.getInt(Util.readLine(instream));

                // Reading Icon_Width_MiniThumb width
                Icon_Width_MiniThumb = ResolutionData.getInt(Util.readLine(instream));

                // Reading Icon_Height_MiniThumb Height
                Icon_Height_MiniThumb = ResolutionData.getInt(Util.readLine(instream));

                // Reading Icon_Height_1_Line Height
                Icon_Height_1_Line = ResolutionData.getInt(Util.readLine(instream));

                // Reading Widget Panel Icon_Width
                WP_Icon_Width = ResolutionData.getInt(Util.readLine(instream));

                // Reading Widget Panel Icon_Height
                WP_Icon_Height = ResolutionData.getInt(Util.readLine(instream));

                // Reading Thumb Width and Heigth, plus Cell dimensions
                Thumb_Width = ResolutionData.getInt(Util.readLine(instream));
                Thumb_Height = ResolutionData.getInt(Util.readLine(instream));
                Thumb_Cell_Width = ResolutionData.getInt(Util.readLine(instream));
                Thumb_Cell_Height = ResolutionData.getInt(Util.readLine(instream));

                // Reading Widget Panel Thumb Width and Height plus Cell dimensions
                WP_Thumb_Width = ResolutionData.getInt(Util.readLine(instream));
                WP_Thumb_Height = ResolutionData.getInt(Util.readLine(instream));
                WP_Thumb_Cell_Width = ResolutionData.getInt(Util.readLine(instream));
                WP_Thumb_Cell_Height = ResolutionData.getInt(Util.readLine(instream));

                // Reading Flag to specify Email Top Margin for WP
                MAIL_WP_Email_Top_Margin = ResolutionData.getInt(Util.readLine(instream));

                // Reading Flag to specify Email Bottom Margin for WP
                MAIL_WP_Email_Bottom_Margin = ResolutionData.getInt(Util.readLine(instream));

                // Reading Flag to specify Number of MAIL items to show on the Home Page.
                Num_Emails_For_PP = ResolutionData.getInt(Util.readLine(instream));

                // Reading Flag to specify the Number of Items that should go in the Ticker Area
                Num_Details_For_InfoArea = ResolutionData.getInt(Util.readLine(instream));

                // Reading Flag to specify the Number of News Headline Items that should go on the WP
                NEWS_HeadlinesOnWP = ResolutionData.getInt(Util.readLine(instream));

                // Reading Flag to specify lines of wp headlines
                NEWS_WPHeadline_Lines = ResolutionData.getInt(Util.readLine(instream));

                // Following data defines the Loading Activity Ctrl parameters
                Diameter_Loading_Animation = ResolutionData.getInt(Util.readLine(instream));

                // Reading switch to control search widget form
                SEARCH_WidgetPanelStyle = ResolutionData.getInt(Util.readLine(instream));

                // WP Margin setting
                WP_ImgMargin_LTB = ResolutionData.getInt(Util.readLine(instream));
                WP_ImgMargin_R = ResolutionData.getInt(Util.readLine(instream));

                // Widget panel spacer height
                WP_Spacer_Height = ResolutionData.getInt(Util.readLine(instream));

                // Advertisement size in search input area
                SEARCH_Advertisement_Size = ResolutionData.getString(Util.readLine(instream));

                // Today In The City module in Search input area
                SEARCH_TodayInTheCity = ResolutionData.getInt(Util.readLine(instream));

                // Whether to get PopularSearches in the list on search input screen
                SEARCH_PopularSearches = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading If the list item should show the City Guide cell by default
                LOCAL_CityGuide = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading If the list item should show the City Map cell by default
                LOCAL_Map = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading If the list item should show the Getting around cell by default
                LOCAL_GettingAround = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading FLICKR_TickerAndSignIn
                FLICKR_TickerAndSignIn = ResolutionData.getBoolean(Util.readLine(instream));

                // Reading Icon Size defintions for the Upper Widget area of the Widget Panel
                Widget_Icon_Size_BIG = ResolutionData.getInt(Util.readLine(instream));
                Widget_Icon_Size_SML = ResolutionData.getInt(Util.readLine(instream));

                // Reading Vertical and Horizontal difference for Cell Animations
                Animation_V_distance = ResolutionData.getInt(Util.readLine(instream));
                Animation_H_offset = ResolutionData.getInt(Util.readLine(instream));

                // Reads Size of exclamation mark (when catergory is empty)
                Symbol_Size = ResolutionData.getInt(Util.readLine(instream));

                // Full screen ads spacer
                ADS_FULLVIEW_SPACER = ResolutionData.getInt(Util.readLine(instream));

                // Spacer widget standard height
                SPACER_STANDARD_HEIGHT = ResolutionData.getInt(Util.readLine(instream));

                // Widget panel layout spacing value for Local
                LOCAL_WIDGET_PANEL_SPACER_HEIGHT = ResolutionData.getInt(Util.readLine(instream));
                LOCAL_WIDGET_PANEL_LAYOUT_SPACING = ResolutionData.getInt(Util.readLine(instream));
                LOCAL_WIDGET_PANEL_IMAGE_MARGIN_RIGHT = ResolutionData.getInt(Util.readLine(instream));
                LOCAL_WIDGET_PANEL_IMAGE_MARGIN_BOTTOM = ResolutionData.getInt(Util.readLine(instream));

                // Local Info section
                LOCAL_MAP_INFO_ICON_MARGIN_LEFT = ResolutionData.getInt(Util.readLine(instream));
                LOCAL_MAP_INFO_MARGIN = ResolutionData.getInt(Util.readLine(instream));
                // spacing between image to its neighbouring elements
                LOCAL_MAP_INFO_SPACE_HOR = ResolutionData.getInt(Util.readLine(instream));
                LOCAL_MAP_INFO_SPACE_VER = ResolutionData.getInt(Util.readLine(instream));


                // Widget panel layout spacing value for Search
                SEARCH_PANEL_LAYOUT_SPACING = ResolutionData.getInt(Util.readLine(instream));

                // Boolean to say whether to add a small height top spacer widget for Search
                SEARCH_PANEL_ADD_TOP_SPACER = ResolutionData.getBoolean(Util.readLine(instream));

                // Maximum Image height for WidgetPanel
                SEARCH_PANEL_IMAGE_MAX_HEIGHT = ResolutionData.getInt(Util.readLine(instream));

                // Maximum Image width for WidgetPanel
                SEARCH_PANEL_IMAGE_MAX_WIDTH = ResolutionData.getInt(Util.readLine(instream));

                // Pixel overlap between top/bot widget in weather wp.
                WEATHER_WIDGET_PANEL_ENABLE_FORECAST_SPACE = ResolutionData.getBoolean(Util.readLine(instream));

                // Margin styles around search widget
                WEATHER_WIDGET_PANEL_MARGIN_TYPE = ResolutionData.getInt(Util.readLine(instream));

                // if no-flickr module exists, the layout should be type 1 or type 2
                FLICKR_PANEL_NO_FLICKR_SPACER = ResolutionData.getInt(Util.readLine(instream));

                // if no-flickr module exists, and if layout is type 1
                // the layout can be
                // 0 . no extra spacer
                // 1 . extra spacer at the top
                // 2 . extra spacer at the bot.
                FLICKR_PANEL_NO_FLICKR_EXTRA_SPACER_TYPE = ResolutionData.getInt(Util.readLine(instream));

                // When layout type 3 is used to add send invite button
                // * 0 . No invite in flickr
                // * 1 . too small space for invite
                // * 2 . extra spacer to upload pictures module , invite is visible
                // * 3 . extra spacer to welcome msg , invite is visible
                // * 4 . invite is shown in a button , at top middle of the panel,
                // * 5 . invite is shown in a button , at bot middle of the panel, (needs
                // welcome message)
                FLICKR_ADD_INVITE_SPACER_TYPE = ResolutionData.getInt(Util.readLine(instream));

                // according to settings checked in dapNav_main.jpp FLICKR_PANEL_LAYOUT_SPACING
                // is determined
                // * 0 . nothing
                // * 1 . add nonflickr spacer
                // * 2 . enable invite spacer
                FLICKR_WP_SPACING = ResolutionData.getInt(Util.readLine(instream));

                // add one spacer at the top of the flickr panel
                FLICKR_WP_TOP_SPACING = ResolutionData.getInt(Util.readLine(instream));

                // Vertical spacing between menu items
                MENU_ITEM_SPACING = ResolutionData.getInt(Util.readLine(instream));

                // Offset of the icons on the Navigation Bar
                NAV_BAR_ICONS_VERT_OFFSET = ResolutionData.getInt(Util.readLine(instream));

                // From here on, a file that ends early leaves each remaining int at -1, each
                // boolean false and each string null. This follows from the getters receiving null
                // lines.
                WEATHER_WidgetCenterStyle = ResolutionData.getInt(Util.readLine(instream));

                HALF_SPACE_AFTER_CLUSTER = ResolutionData.getBoolean(Util.readLine(instream));

                CMD_label_offset = ResolutionData.getInt(Util.readLine(instream));

                ScrollBar_Min_Height = ResolutionData.getInt(Util.readLine(instream));

                IMAGE_MARGIN = ResolutionData.getInt(Util.readLine(instream));

                FTU_STYLE = ResolutionData.getInt(Util.readLine(instream));

                SEARCH_PANEL_LABEL_OFFSET = ResolutionData.getInt(Util.readLine(instream));

                SEARCH_PANEL_IMG_MARGIN_TB = ResolutionData.getInt(Util.readLine(instream));

                DROPDOWN_OFFSET = ResolutionData.getInt(Util.readLine(instream));

                ADVERTISEMENT_HEIGHT = ResolutionData.getInt(Util.readLine(instream));

                CONEXTUALSEARCH_IMAGE_MARGIN = ResolutionData.getInt(Util.readLine(instream));

                NEWS_WP_Layout_Spacing = ResolutionData.getInt(Util.readLine(instream));

                WAP_ADVERTISEMENT_IMAGE_WIDTH = ResolutionData.getInt(Util.readLine(instream));

                DROPDOWN_BOX_EXTRA_TEXT_VERTICAL_OFFSET = ResolutionData.getInt(Util.readLine(instream));

                DROPDOWN_BOX_TEXT_VERTICAL_OFFSET = ResolutionData.getInt(Util.readLine(instream));

                SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING = ResolutionData.getBoolean(Util.readLine(instream));

                FTI_STANDARD_MARGIN_LR = ResolutionData.getInt(Util.readLine(instream));
                FTI_STANDARD_MARGIN_TB = ResolutionData.getInt(Util.readLine(instream));
                LAYOUT_STANDARD_MARGIN = ResolutionData.getInt(Util.readLine(instream));

                WEATHER_WP_LAYOUT_MARGIN = ResolutionData.getInt(Util.readLine(instream));

                LAYOUT_ScrollerWhiteLineAdj = ResolutionData.getInt(Util.readLine(instream));

                NAV_CONTENT_V_DISPLACEMENT = ResolutionData.getInt(Util.readLine(instream));
                NAV_CONTENT_WIDTH_ADJUSTMENT = ResolutionData.getInt(Util.readLine(instream));

                InvisibleCommandBar = ResolutionData.getBoolean(Util.readLine(instream));

                NAV_CONTENT_BOTTOM_CONTENT_MARGIN = ResolutionData.getInt(Util.readLine(instream));
                CAROUSEL_PIXELS_BELONGING_TO_CONTENT = ResolutionData.getInt(Util.readLine(instream));

                SEARCH_WP_DROPDOWN_SPECIAL_OFFSET_BOTTOM = ResolutionData.getInt(Util.readLine(instream));

                REDUCE_IMAGE_WIDGET_SIZE = ResolutionData.getBoolean(Util.readLine(instream));

                HEADING_MARGIN_TOP_BOTTOM = ResolutionData.getInt(Util.readLine(instream));


                SkinMenuBarHideCSK = ResolutionData.getBoolean(Util.readLine(instream));

                OffsetCarouselIcons = ResolutionData.getInt(Util.readLine(instream));

                NumPanelIcons = ResolutionData.getInt(Util.readLine(instream));

                MenuWideAsScreen = ResolutionData.getBoolean(Util.readLine(instream));
                MenuAlignmentLandscape = ResolutionData.getInt(Util.readLine(instream));
                MenuAlignmentPortrait = ResolutionData.getInt(Util.readLine(instream));

                WEATHER_WP_Num_Entries = ResolutionData.getInt(Util.readLine(instream));

                SEARCH_LARGE_INPUT = ResolutionData.getBoolean(Util.readLine(instream));
                SEARCH_TODAY = ResolutionData.getBoolean(Util.readLine(instream));
                SEARCH_CALENDAR = ResolutionData.getBoolean(Util.readLine(instream));
                SEARCH_ADDRESS_BOOK = ResolutionData.getBoolean(Util.readLine(instream));

                WEATHER_WP_FRM_Margin = ResolutionData.getInt(Util.readLine(instream));

                LOCAL_DrivingDirection = ResolutionData.getBoolean(Util.readLine(instream));

                LOCAL_WP_Margin = ResolutionData.getInt(Util.readLine(instream));

                FLICKR_NUM_WP_LINKS = ResolutionData.getInt(Util.readLine(instream));

                WEATHER_WP_NOW_STYLE = ResolutionData.getInt(Util.readLine(instream));

                FLICKR_WpTips = ResolutionData.getBoolean(Util.readLine(instream));

                WEATHER_WP_SPACER1 = ResolutionData.getInt(Util.readLine(instream));
                WEATHER_WP_SPACER2 = ResolutionData.getInt(Util.readLine(instream));
                WEATHER_WP_SPACER3 = ResolutionData.getInt(Util.readLine(instream));

                ProgressBarFrameHeight = ResolutionData.getInt(Util.readLine(instream));
                ProgressBarHeight = ResolutionData.getInt(Util.readLine(instream));
                ProgressBarNumGradientSteps = ResolutionData.getInt(Util.readLine(instream));
                ProgressBarGlossHeight = ResolutionData.getInt(Util.readLine(instream));

                SEARCH_Input_YCorrection = ResolutionData.getInt(Util.readLine(instream));

                ResolutionSwitchNeedToRecreatePanel = ResolutionData.getBoolean(Util.readLine(instream));

                // Last entry read. New values belong after this line and at the end of the data
                // files.
                RallaLin_Font_Height = ResolutionData.getInt(Util.readLine(instream));

            }
            catch (System.IO.IOException)
            {
            }
            finally
            {
                // The stream is closed whether reading finished or stopped on an I/O error. A
                // failure while closing is ignored.
                if (instream != null)
                {
                    try
                    {
                        instream.close();
                    }
                    catch (System.IO.IOException)
                    {
                    }
                }
            }
        }
    }
}
