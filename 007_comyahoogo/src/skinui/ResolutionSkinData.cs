/*
 * Loads screen-size layout metrics and skin colours, image names and flags from two configuration
 * strings held by StorageManager, and publishes them as public static fields for the rest of the
 * UI. inst() creates one shared instance under a lock and calls readData, which parses the
 * resolution string with readResolutionData2 and then the skin string with readSkinData2. Each
 * parser splits its string into name/value records and looks up the name's position in m_names or
 * m_skinNames; a switch on that position converts and stores the value. Because every target field
 * is static, any later readData call, such as one for landscape, overwrites only the keys present
 * in that string.
 */
using System;
using javaNet.io;
using System.IO;
using com.yahoo.go.app;

using com.yahoo.go.util;

namespace com.yahoo.go.skinui
{
    /// <summary>
    /// Holds no instance state of its own: every parsed value lands in static fields shared by all
    /// instances, and the instance kept by inst() mainly signals that a load succeeded.
    /// </summary>
    public class ResolutionSkinData
    {
        /// <summary>
        /// Key names for the resolution data, 109 entries at indices 0 to 108. The position of each
        /// name is the case number in readResolutionData2's switch. A new key must be appended
        /// here, given a field, and given a case with the same number. Moving an entry means
        /// renumbering the switch and the TAG_NAME constants below.
        /// </summary>
        public static readonly string[] m_names = { 
                                                      "Display_Height"                      //0
                                                    , "Display_Width"                       //1
                                                    , "Display_Landscape"                   //2
                                                    , "NumOfThumbRows"                      //3
                                                    , "Icon_Width"                          //4
                                                    , "Icon_Height"                         //5
                                                    , "Icon_Width_MiniThumb"                //6
                                                    , "Icon_Height_MiniThumb"               //7
                                                    , "Icon_Height_1_Line"                  //8
                                                    , "Num_Details_For_InfoArea"            //9
                                                    , "Diameter_Loading_Animation"          //10
                                                    , "WP_ImgMargin_LTB"                    //11
                                                    , "WP_ImgMargin_R"                      //12
                                                    , "SEARCH_Advertisement_Size"           //13
                                                    , "Widget_Icon_Size_BIG"                //14
                                                    , "Widget_Icon_Size_SML"                //15
                                                    , "Animation_V_distance"                //16
                                                    , "Animation_H_offset"                  //17
                                                    , "Symbol_Size"                         //18
                                                    , "LOCAL_MAP_INFO_ICON_MARGIN_LEFT"     //19
                                                    , "LOCAL_MAP_INFO_MARGIN"               //20
                                                    , "LOCAL_MAP_INFO_SPACE_HOR"            //21
                                                    , "LOCAL_MAP_INFO_SPACE_VER"            //22
                                                    , "SEARCH_PANEL_IMAGE_MAX_HEIGHT"       //23
                                                    , "SEARCH_PANEL_IMAGE_MAX_WIDTH"        //24
                                                    , "FLICKR_WP_SPACING"                   //25
                                                    , "FLICKR_WP_TOP_SPACING"               //26
                                                    , "MENU_ITEM_SPACING"                   //27
                                                    , "NAV_BAR_ICONS_VERT_OFFSET"           //28
                                                    , "WEATHER_WidgetCenterStyle"           //29
                                                    , "HALF_SPACE_AFTER_CLUSTER"            //30
                                                    , "ScrollBar_Min_Height"                //31
                                                    , "IMAGE_MARGIN"                        //32
                                                    , "ADVERTISEMENT_HEIGHT"                //33
                                                    , "CONEXTUALSEARCH_IMAGE_MARGIN"        //34
                                                    , "WP_Layout_Spacing"                   //35
                                                    , "DROPDOWN_BOX_TEXT_HORIZONTAL_OFFSET" //36
                                                    , "DROPDOWN_BOX_TEXT_VERTICAL_OFFSET"   //37
                                                    , "SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING" //38
                                                    , "FTI_STANDARD_MARGIN_LR"              //39
                                                    , "FTI_STANDARD_MARGIN_TB"              //40
                                                    , "LAYOUT_STANDARD_MARGIN"              //41
                                                    , "NAV_CONTENT_V_DISPLACEMENT"          //42
                                                    , "InvisibleCommandBar"                 //43
                                                    , "NAV_CONTENT_BOTTOM_CONTENT_MARGIN"   //44
                                                    , "REDUCE_IMAGE_WIDGET_SIZE"            //45
                                                    , "HEADING_MARGIN_TOP_BOTTOM"           //46
                                                    , "SkinMenuBarHideCSK"                  //47
                                                    , "NumPanelIcons"                       //48
                                                    , "MenuAlignmentLandscape"              //49
                                                    , "MenuAlignmentPortrait"               //50
                                                    , "LOCAL_WP_Margin"                     //51
                                                    , "ProgressBarFrameHeight"              //52
                                                    , "ProgressBarHeight"                   //53
                                                    , "ProgressBarNumGradientSteps"         //54
                                                    , "ProgressBarGlossHeight"              //55
                                                    , "SEARCH_Input_YCorrection"            //56
                                                    , "LOADING_ANIMATION_EXTRA_SPACING"     //57
                                                    , "ResolutionSwitchNeedToRecreatePanel" //58
                                                    , "SCROLL_BAR_WIDTH"                    //59
                                                    , "STATUSBAR_HEIGHT"                    //60
                                                    , "POI_NUMBER_ADJUST_Y"                 //61
                                                    , "POI_NUMBER_ADJUST_X"                 //62
                                                    , "CAROUSEL_OVERLAP"                    //63
                                                    , "WP_VisibleSpacer_Height"             //64
                                                    , "Carousel_Vitality_Y"                 //65
                                                    , "Carousel_Button_Y"                   //66
                                                    , "Vitality_Offset_X1"                  //67
                                                    , "Vitality_Offset_Y1"                  //68
                                                    , "Vitality_Offset_X2"                  //69
                                                    , "Vitality_Offset_Y2"                  //70
                                                    , "Carousel_Button_Arrows_X"            //71
                                                    , "Carousel_Button_MenuArrows_X"        //72
                                                    , "Carousel_Menuitem_MarginTB"          //73
                                                    , "Bubble_Data_ShowDestMsg"             //74
                                                    , "Bubble_Data_Line_Offset_Y"           //75
                                                    , "Carousel_Softkey_ImageOffset"        //76
                                                    , "Icon_Width_1_Line"                   //77
                                                    , "Icon_Size_Avatar"                    //78
                                                    , "CellRadiusColor"                     //79
                                                    , "CellRadiusOpacity"                   //80
                                                    , "Width_SISQ"                          //81
                                                    , "Height_SISQ"                         //82
                                                    , "Width_SIWI"                          //83
                                                    , "Height_SIWI"                         //84
                                                    , "Width_RISQ"                          //85
                                                    , "Height_RISQ"                         //86
                                                    , "Width_RIWI"                          //87
                                                    , "Height_RIWI"                         //88
                                                    , "Width_LISQ"                          //89
                                                    , "Height_LISQ"                         //90
                                                    , "Width_LIWI"                          //91
                                                    , "Height_LIWI"                         //92
                                                    , "Width_XISQ"                          //93
                                                    , "Height_XISQ"                         //94
                                                    , "Width_XIWI"                          //95
                                                    , "Height_XIWI"                         //96
                                                    , "Width_CELL_LISQ"                     //97
                                                    , "Height_CELL_LISQ"                    //98
                                                    , "Widget_Icon_Size_TNY"                //99
                                                    , "HorizontalMargin"                    //100
                                                    , "Bubble_Data_DestMesg_YMargin"        //101
                                                    , "FTI_IMG_MARGIN_LEFT"                 //102
                                                    , "FTI_IMG_MARGIN_RIGHT"                //103
                                                    , "Bubble_Data_MaxImgHeight"            //104
                                                    , "Vitality_BaseWidth"                  //105
                                                    , "Vitality_BaseHeight"                 //106
                                                    , "Width_CELL_RISQ"                     //107
                                                    , "Height_CELL_RISQ"                    //108
                                                    

        };
        /// <summary>
        /// These tag names are read out of m_names by position when the type initializes, so they
        /// hold whatever strings sit at indices 0 and 1.
        /// </summary>
        public static readonly string TAG_NAME_DISPLAY_HEIGHT = m_names[0];
        public static readonly string TAG_NAME_DISPLAY_WIDTH  = m_names[1];

        /// <summary>
        /// Indices 52 and 53 are the positions readResolutionData2 routes to ProgressBarFrameHeight
        /// and ProgressBarHeight, so these tags name exactly those two records.
        /// </summary>
        public static readonly string TAG_NAME_PROGRESSBARFRAMEHEIGHT = m_names[52];
        public static readonly string TAG_NAME_PROGRESSBARHEIGHT = m_names[53];


        /// <summary>
        /// Key names for the skin data, matched the same way as m_names: each string's position is
        /// the case number in readSkinData2's switch, 76 entries from 0 to 75. These entries carry
        /// no index comments, so a key's case is found by counting from the top, and inserting a
        /// name in the middle shifts every later case.
        /// </summary>
        public static readonly string[] m_skinNames = { 
                                                          "background.top"
                                                        , "background.bottom"
                                                        , "background.nav"
                                                        , "animation.large"
                                                        , "animation.small"
                                                        , "ticker.line"
                                                        , "graphics.background"
                                                        , "graphics.background.dark"
                                                        , "graphics.background.top"
                                                        , "scroll.bar.background"
                                                        , "component.button.font.color"
                                                        , "component.LEC.ABCIndicator.color"
                                                        , "component.LEC.MultiTapString.color"
                                                        , "component.LEC.MultiTapLetterBG.color"
                                                        , "component.LEC.MultiTapLetter.color"
                                                        , "component.LEC.BlinkingCursor.color"
                                                        , "component.LEC.ToolTip.color"
                                                        , "component.DropDown.ListBackground.color"
                                                        , "panel.SearchLabel.BoxBG.color"
                                                        , "component.imagewidget.loadingtiles.color"
                                                        , "component.imagewidget.seperator.color"
                                                        , "general.advertisement.background.color"
                                                        , "panel.all.header.background.color"
                                                        , "panel.all.SeparatorSpacer.color"
                                                        , "general.Gradient.From.color"
                                                        , "general.Gradient.To.color"
                                                        , "general.Layout.SelectionFill.color"
                                                        , "general.Layout.popup.background.color"
                                                        , "general.DropDown.ListLayout.background.color"
                                                        , "general.LEC.InactiveText.color"
                                                        , "general.LEC.ActiveText.color"
                                                        , "general.DropDown.ListLayoutUp.color"
                                                        , "general.Search.Background.color"
                                                        , "general.CommandBar.CarouselRight.UpperBackground.color"
                                                        , "general.CommandBar.CarouselRight.LowerBackground.color"
                                                        , "general.CommandBar.CarouselRight.Font.color"
                                                        , "panel.landing.pages.dark.background.color"
                                                        , "panel.landing.pages.light.background.color"
                                                        , "navigation.menu.frame.background.color"
                                                        , "general.options.fill.color"
                                                        , "general.options.frame.correction"
                                                        , "general.options.selection.color"
                                                        , "general.switcher.fill.color"
                                                        , "spacercontrol.separator.top.color"
                                                        , "spacercontrol.separator.bottom.color"
                                                        , "general.Gradient.line.top.color"
                                                        , "general.Gradient.line.bottom.color"
                                                        , "component.Button.InactiveFill.color"
                                                        , "component.Button.ActiveFill.color"
                                                        , "component.DropDown.ActiveFill.color"
                                                        , "component.DropDown.InactiveFill.color"
                                                        , "component.Switcher.Button.color"
                                                        , "ticker.bubbleline"
                                                        , "general.Main.Gradient.from.color"
                                                        , "general.Main.Gradient.to.color"
                                                        , "graphics.background.medium"
                                                        , "ads.background.color"
                                                        , "view.title.background.color"
                                                        , "ct.alert.fontcolor"
                                                        , "ct.atenuate.fontcolor"
                                                        , "ct.emphasise.fontcolor" 
                                                        , "ct.header.fontcolor"
                                                        , "ct.header.description.fontcolor"
                                                        , "ct.item.data.fontcolor"
                                                        , "ct.item.title.fontcolor"
                                                        , "ct.item.title.emphasise.fontcolor"
                                                        , "ct.menu.fontcolor"
                                                        , "ct.module.title.fontcolor"
                                                        , "ct.module.title.action.fontcolor"
                                                        , "ct.normal.fontcolor"
                                                        , "ct.popup.fontcolor"
                                                        , "ct.popup.header.fontcolor"
                                                        , "ct.sklabel.fontcolor"
                                                        , "ct.statusbar.fontcolor"
                                                        , "ct.view.title.fontcolor"
                                                        , "vitality.bubble"
        };

        public const string s_version = "3.0.51"; 
        /// <summary>
        /// Returned by findArrayPos for an unknown name, which then falls into the parsers' default
        /// case. getInt and getHex also return it for a null value, so a parsed field holding -1
        /// can come from either a missing value or a stored "-1".
        /// </summary>
        public const int ERROR_NOT_FOUND = -1;
        /// <summary>
        /// Base height exactly as written through the Display_Height setter; the taskbar height is
        /// added only when the value is read, never stored here.
        /// </summary>
        static int _displayHeight = 0;
        /// <summary>
        /// Lets the caller state the fullscreen mode instead of asking the display. With a stored
        /// height of 300 and a taskbar of 20, passing true returns 320 and passing false returns
        /// 300.
        /// </summary>
        public static int getDisplayHeight(Boolean fullscreen)
        {
            // in fullscreen mode the taskbar height is added
            if (fullscreen)
                return _displayHeight + javax.microedition.lcdui.Display.getDisplay(null).TaskbarHeight;

            return _displayHeight;
        }
        /// <summary>
        /// The getter asks Display.getDisplay(null) for the fullscreen state on every access, so
        /// the same stored value reads differently before and after the display mode changes.
        /// Assigning a value and reading it back in fullscreen gives the value plus TaskbarHeight.
        /// </summary>
        public static int Display_Height 
        {
            get
            {
                // in fullscreen mode the taskbar height is added
                if (javax.microedition.lcdui.Display.getDisplay(null).Fullscreen)
                    return _displayHeight + javax.microedition.lcdui.Display.getDisplay(null).TaskbarHeight;

                return _displayHeight;

            }
            // Stores the value unadjusted. readResolutionData2 writes through this setter, so the
            // parsed number is kept as the height without the taskbar.
            set { _displayHeight = value; }
        }
        /// <summary>
        /// Filled by case 1 of readResolutionData2. Like every parsed field below, it keeps its
        /// previous value, starting at the type default, when its record is absent from the data.
        /// </summary>
        public static int Display_Width;
        /// <summary>
        /// Set through getBoolean, so only the exact text "1" makes it true; "true", "0" or a
        /// missing value all give false.
        /// </summary>
        public static Boolean Display_Landscape;
        /// <summary>
        /// Parsed as decimal by getInt. A record present with no text would reach Integer.valueOf
        /// with an empty string rather than yielding ERROR_NOT_FOUND, because only null maps to -1.
        /// </summary>
        public static int NumOfThumbRows;
        public static int Icon_Width;
        public static int Icon_Height;
        public static int Icon_Width_MiniThumb;
        public static int Icon_Height_MiniThumb;
        public static int Icon_Height_1_Line;
        public static int Num_Details_For_InfoArea;
        public static int Diameter_Loading_Animation;
        public static int WP_ImgMargin_LTB;
        public static int WP_ImgMargin_R;

        public static string SEARCH_Advertisement_Size;

        // Widget sizing, special for nav
        public static int Widget_Icon_Size_BIG;
        /// <summary>
        /// Paired with Widget_Icon_Size_BIG above and Widget_Icon_Size_TNY further down, at indices
        /// 14, 15 and 99 of m_names, all read as decimal.
        /// </summary>
        public static int Widget_Icon_Size_SML;

        public static int Animation_V_distance;
        public static int Animation_H_offset;
        public static int Symbol_Size;

        public static int LOCAL_MAP_INFO_ICON_MARGIN_LEFT;
        public static int LOCAL_MAP_INFO_MARGIN;
        public static int LOCAL_MAP_INFO_SPACE_HOR;
        public static int LOCAL_MAP_INFO_SPACE_VER;

        public static int SEARCH_PANEL_IMAGE_MAX_HEIGHT;
        public static int SEARCH_PANEL_IMAGE_MAX_WIDTH;

        public static int FLICKR_WP_SPACING;
        public static int FLICKR_WP_TOP_SPACING;

        public static int MENU_ITEM_SPACING;
        public static int NAV_BAR_ICONS_VERT_OFFSET;

        public static int WEATHER_WidgetCenterStyle;

        /// <summary>
        /// One of the Boolean flags in the resolution data. Each flag goes through getBoolean,
        /// which treats a missing or unrecognised value as false rather than keeping an earlier
        /// true.
        /// </summary>
        public static Boolean HALF_SPACE_AFTER_CLUSTER;
        public static int ScrollBar_Min_Height;
        public static int IMAGE_MARGIN;
        public static int ADVERTISEMENT_HEIGHT;
        public static int CONEXTUALSEARCH_IMAGE_MARGIN;
        public static int WP_Layout_Spacing;
        public static int DROPDOWN_BOX_TEXT_HORIZONTAL_OFFSET;
        public static int DROPDOWN_BOX_TEXT_VERTICAL_OFFSET;
        public static Boolean SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING;
        public static int FTI_STANDARD_MARGIN_LR;
        public static int FTI_STANDARD_MARGIN_TB;
        public static int LAYOUT_STANDARD_MARGIN;
        public static int NAV_CONTENT_V_DISPLACEMENT;
        public static Boolean InvisibleCommandBar;
        public static int NAV_CONTENT_BOTTOM_CONTENT_MARGIN;
        public static Boolean REDUCE_IMAGE_WIDGET_SIZE;
        public static int HEADING_MARGIN_TOP_BOTTOM;
        public static Boolean SkinMenuBarHideCSK;
        public static int NumPanelIcons;
        public static int MenuAlignmentLandscape;
        public static int MenuAlignmentPortrait;
        public static int LOCAL_WP_Margin;
        /// <summary>
        /// This field and ProgressBarHeight are the two entries whose keys are also exposed as
        /// TAG_NAME_PROGRESSBARFRAMEHEIGHT and TAG_NAME_PROGRESSBARHEIGHT.
        /// </summary>
        public static int ProgressBarFrameHeight;
        public static int ProgressBarHeight;
        public static int ProgressBarNumGradientSteps;
        public static int ProgressBarGlossHeight;
        public static int SEARCH_Input_YCorrection;
        public static int LOADING_ANIMATION_EXTRA_SPACING;
        public static Boolean ResolutionSwitchNeedToRecreatePanel;
        public static int SCROLL_BAR_WIDTH;
        public static int STATUSBAR_HEIGHT;
        public static int POI_NUMBER_ADJUST_Y;
        public static int POI_NUMBER_ADJUST_X;
        public static int CAROUSEL_OVERLAP;
        public static int WP_VisibleSpacer_Height;
        public static int Carousel_Vitality_Y;
        public static int Carousel_Button_Y;
        public static int Vitality_Offset_X1;
        public static int Vitality_Offset_Y1;
        public static int Vitality_Offset_X2;
        public static int Vitality_Offset_Y2;
        public static int Carousel_Button_Arrows_X;
        public static int Carousel_Button_MenuArrows_X;
        public static int Carousel_Menuitem_MarginTB;
        public static Boolean Bubble_Data_ShowDestMsg;
        public static int Bubble_Data_Line_Offset_Y;
        public static int Carousel_Softkey_ImageOffset;
        public static int Icon_Width_1_Line;
        public static int Icon_Size_Avatar;
        /// <summary>
        /// This field and CellRadiusOpacity are the only resolution values read through getHex, so
        /// a record value of "FF" is stored as 255, while every other number in the resolution data
        /// is read as decimal text.
        /// </summary>
        public static int CellRadiusColor;
        public static int CellRadiusOpacity;
        /// <summary>
        /// The Width/Height pairs from here to Height_CELL_LISQ come from consecutive indices 81 to
        /// 98 of m_names, width first. The CELL_RISQ pair at the end of the fields sits at 107 and
        /// 108, after unrelated keys.
        /// </summary>
        public static int Width_SISQ;
        public static int Height_SISQ;
        public static int Width_SIWI;
        public static int Height_SIWI;
        public static int Width_RISQ;
        public static int Height_RISQ;
        // the turn images at the left of a route entry are RISQ icons
        public static int WP_left_route_icon_size { get { return Width_RISQ; } }
        public static int Width_RIWI;
        public static int Height_RIWI;
        public static int Width_LISQ;
        public static int Height_LISQ;
        public static int Width_LIWI;
        public static int Height_LIWI;
        public static int Width_XISQ;
        public static int Height_XISQ;
        public static int Width_XIWI;
        public static int Height_XIWI;
        /// <summary>
        /// Indices 97 and 98; its RISQ counterpart was appended at the end of the table instead of
        /// next to it, so the switch cases are not contiguous by name.
        /// </summary>
        public static int Width_CELL_LISQ;
        public static int Height_CELL_LISQ;
        public static int Widget_Icon_Size_TNY;
        public static int HorizontalMargin;
        public static int Bubble_Data_DestMesg_YMargin;
        public static int FTI_IMG_MARGIN_LEFT;
        public static int FTI_IMG_MARGIN_RIGHT;
        public static int Bubble_Data_MaxImgHeight;
        public static int Vitality_BaseWidth;
        public static int Vitality_BaseHeight;
        public static int Width_CELL_RISQ;
        public static int Height_CELL_RISQ;

        /// <summary>
        /// The skin data's image and animation entries are kept as trimmed strings. The colour
        /// entries that follow go through getHex instead.
        /// </summary>
        public static string background_top;
        public static string background_bottom;
        public static string background_nav;
        public static string animation_large;
        public static string animation_small;
        public static string ticker_line;
        /// <summary>
        /// Colour values are parsed from hexadecimal text, so a record value of "FF8000" is stored
        /// as 16744448.
        /// </summary>
        public static int graphics_background;
        public static int graphics_background_dark;
        public static int graphics_background_top;
        public static int scroll_bar_background;
        public static int component_button_font_color;
        public static int component_LEC_ABCIndicator_color;
        public static int component_LEC_MultiTapString_color;
        public static int component_LEC_MultiTapLetterBG_color;
        public static int component_LEC_MultiTapLetter_color;
        public static int component_LEC_BlinkingCursor_color;
        public static int component_LEC_ToolTip_color;
        public static int component_DropDown_ListBackground_color;
        public static int panel_SearchLabel_BoxBG_color;
        public static int component_imagewidget_loadingtiles_color;
        public static int component_imagewidget_seperator_color;
        public static int general_advertisement_background_color;
        public static int panel_all_header_background_color;
        public static int panel_all_SeparatorSpacer_color;
        public static int general_Gradient_From_color;
        public static int general_Gradient_To_color;
        public static int general_Layout_SelectionFill_color;
        public static int general_Layout_popup_background_color;
        public static int general_DropDown_ListLayout_background_color;
        public static int general_LEC_InactiveText_color;
        public static int general_LEC_ActiveText_color;
        public static int general_DropDown_ListLayoutUp_color;
        public static int general_Search_Background_color;
        public static int general_CommandBar_CarouselRight_UpperBackground_color;
        public static int general_CommandBar_CarouselRight_LowerBackground_color;
        public static int general_CommandBar_CarouselRight_Font_color;
        public static int panel_landing_pages_dark_background_color;
        public static int panel_landing_pages_light_background_color;
        public static int navigation_menu_frame_background_color;
        public static int general_options_fill_color;
        /// <summary>
        /// Although it sits among the colours, this entry is parsed as decimal by getInt in case 40
        /// of readSkinData2.
        /// </summary>
        public static int general_options_frame_correction;
        public static int general_options_selection_color;
        public static int general_switcher_fill_color;
        public static int spacercontrol_separator_top_color;
        public static int spacercontrol_separator_bottom_color;
        public static int general_Gradient_line_top_color;
        public static int general_Gradient_line_bottom_color;
        public static int component_Button_InactiveFill_color;
        public static int component_Button_ActiveFill_color;
        public static int component_DropDown_ActiveFill_color;
        public static int component_DropDown_InactiveFill_color;
        public static int component_Switcher_Button_color;
        /// <summary>
        /// Like ticker_line, stored as the raw trimmed text from case 52, even though its
        /// neighbours are colours.
        /// </summary>
        public static string ticker_bubbleline;
        public static int general_Main_Gradient_from_color;
        public static int general_Main_Gradient_to_color;
        public static int graphics_background_medium;
        public static int ads_background_color;
        public static int view_title_background_color;
        public static int ct_alert_fontcolor;
        public static int ct_atenuate_fontcolor;
        public static int ct_emphasise_fontcolor;
        public static int ct_header_fontcolor;
        public static int ct_header_description_fontcolor;
        public static int ct_item_data_fontcolor;
        public static int ct_item_title_fontcolor;
        public static int ct_item_title_emphasise_fontcolor;
        public static int ct_menu_fontcolor;
        public static int ct_module_title_fontcolor;
        public static int ct_module_title_action_fontcolor;
        public static int ct_normal_fontcolor;
        public static int ct_popup_fontcolor;
        public static int ct_popup_header_fontcolor;
        public static int ct_sklabel_fontcolor;
        public static int ct_statusbar_fontcolor;
        public static int ct_view_title_fontcolor;
        /// <summary>
        /// Last skin field, filled by case 75 and kept as text.
        /// </summary>
        public static string vitality_bubble;

          
        /// <summary>
        /// Built from RallaLin.s_default_skin when the type initializes. With a default skin of
        /// "blue" this is "/blue/resData.dat", and the landscape path below ends in
        /// "/resData_l.dat" instead.
        /// </summary>
        public static string RES_DEF_FILE 		  = "/" + RallaLin.s_default_skin + "/resData.dat";
        public static string RES_LANDSCAPE_DEF_FILE 		  = "/" + RallaLin.s_default_skin + "/resData_l.dat";
        
        /// <summary>
        /// The loaded instance. It stays null until a readData(false) call inside inst() succeeds,
        /// and it is set back to null on failure so that the next inst() call tries again.
        /// </summary>
        private static ResolutionSkinData s_resData = null;

        /// <summary>
        /// Lock object that serializes instance creation and loading in inst() with the
        /// stored-configuration check in dataIsAvailable.
        /// </summary>
        private static Object s_object = new Object();
	
		/// <summary>
		/// Returns the shared instance, creating it on the first call and loading non-landscape
		/// data into the static fields while holding the lock, so concurrent first callers wait for
		/// one load instead of each parsing. Returns null when the resolution or skin configuration
		/// is not in storage.
		/// </summary>
		public static ResolutionSkinData inst() {   
            lock (s_object) 
            {
				if (s_resData == null) {
				      // Rebuilt here so the paths follow RallaLin.s_default_skin as it is when the
				      // instance is first created, not as it was when the type initialized.
				      RES_DEF_FILE 		  = "/" + RallaLin.s_default_skin + "/resData.dat";
                      RES_LANDSCAPE_DEF_FILE 		  = "/" + RallaLin.s_default_skin + "/resData_l.dat";

                      // Assigned before loading so that the failure branch below can clear it
                      // again, all while the lock is held.
                      s_resData = new ResolutionSkinData();

					  // Passes false, so first creation loads the base configuration keys and
					  // never the mode2 ones.
					  if ( ! s_resData.readData(false) ) {
                        s_resData = null;
				      }
                }
            }

			// Read after the lock is released; null here means the load failed and nothing is
			// cached.
			return s_resData;
		}
        /// <summary>
        /// Public, so instances can also be made outside inst(); their readData writes the same
        /// static fields as the shared instance.
        /// </summary>
        public ResolutionSkinData() { }


        /// <summary>
        /// Loads resolution data and then skin data. Passing true for landscape makes both parsers
        /// try the mode2 configuration first and fall back to the base one.
        /// </summary>
        public virtual Boolean readData(Boolean landscape)
        {
            Boolean pass = true;

            // The || short-circuits, so when the resolution configuration is missing the skin data
            // is not read at all and keeps its earlier values. Both parsers return false only for
            // a missing configuration, never for bad content.
            if (!readResolutionData2(landscape) || !readSkinData2(landscape))
            {
                pass = false;
            }

            return pass;
        }

        /// <summary>
        /// Reports whether configuration can be loaded, and triggers the load through inst() when
        /// it can.
        /// </summary>
        public static Boolean dataIsAvailable()
        {
            Boolean pass = true;

            // An existing instance is taken as proof that data is available, without consulting
            // storage again.
            if ( s_resData == null ) {
                lock (s_object) 
                {
                    // Only the resolution configuration is checked here; the skin configuration is
                    // not looked up by this method.
                    if ( StorageManager.getDataObject_NE(AppCfgMgr.STORE_RESDATA_CONFIGURATION_NAME) == null ) {
                        pass = false;
                    }
                }
                if ( pass ) {
                    // The result of inst() is not used, so this method returns true whenever the
                    // resolution configuration exists, even when inst() returns null because the
                    // skin string is missing.
                    inst();
                }
            }

            return pass;
        }

        /// <summary>
        /// Parses decimal text with javaNet.lang.Integer.valueOf. A null line gives ERROR_NOT_FOUND
        /// (-1), the same value a record holding "-1" produces.
        /// </summary>
        private static int getInt(String line)
        {
            if (line != null) {
                return javaNet.lang.Integer.valueOf(line).intValue();
            }
            return ERROR_NOT_FOUND;
        }
        /// <summary>
        /// Works like getInt but reads the text in base 16, so "1A" gives 26; null again gives
        /// ERROR_NOT_FOUND.
        /// </summary>
        private static int getHex(String line)
        {
            if (line != null) {
                return javaNet.lang.Integer.valueOf(line, 16).intValue();
            }
            return ERROR_NOT_FOUND;
        }
        /// <summary>
        /// Only the exact text "1", as compared by Util.isEqual, yields true; null and any other
        /// text, including "01" or "true", yield false.
        /// </summary>
        private static Boolean getBoolean(String line)
        {
            if (line != null) {
                if (Util.isEqual("1", line))
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Linear scan for the first entry equal to key by Util.isEqual. Returns that index, or
        /// ERROR_NOT_FOUND when nothing matches, in which case the parser's switch ignores the
        /// record. When a name appears twice, the earlier index wins.
        /// </summary>
        public virtual int findArrayPos(String[] names, String key)
        {
            int res = ERROR_NOT_FOUND;
            // Cost grows with table length. With 109 resolution names a key near the end takes
            // over a hundred comparisons, which the parsers' position guess avoids for records in
            // table order.
            for (int i = 0; i < names.Length; ++i)
            {
                if (Util.isEqual(names[i], key))
                {
                    res = i;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Parses the stored resolution configuration into the static layout fields. Returns false
        /// only when no configuration string is in storage. Otherwise it returns true even if
        /// reading stops early, leaving fields already set in place and later keys at their
        /// previous values.
        /// </summary>
        public virtual Boolean readResolutionData2(Boolean useLandscapeFile)
        {

            InputStream inputStream = null;

            char dataTableDivider = ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR; //delimiter between data tables.
            
            string cfg = null;
            // In landscape mode the mode2 string is preferred. When storage has none, the base
            // string is used, so a device without landscape data gets the same metrics as
            // non-landscape.
            if ( useLandscapeFile ) {
                cfg = (string)StorageManager.getDataObject_NE(AppCfgMgr.STORE_RESDATA_MODE2_CONFIGURATION_NAME );
                if ( cfg == null ) 
                    cfg = (string)StorageManager.getDataObject_NE(AppCfgMgr.STORE_RESDATA_CONFIGURATION_NAME );
            } else {
                // Non-landscape always reads the base configuration key.
                cfg = (string)StorageManager.getDataObject_NE(AppCfgMgr.STORE_RESDATA_CONFIGURATION_NAME );
            }
            if (cfg != null) {
                // The stored string is turned into a byte stream so it can be consumed record by
                // record through Util.readUntilDivider.
                inputStream = new ByteArrayInputStream(new javaNet.lang.String(cfg).getBytes());
            }

            // A missing configuration is the only path that returns false, and it leaves every
            // field untouched.
            if ( inputStream == null ) {
                return false;
            }

            try
            {
                // ns counts the records read so far and serves as the guessed index for the next
                // record; nm holds the index chosen for the current record.
                int ns = 0;
                int nm = -1;
                string[] lineInfo = null;

                while (true)
                {
                    // Each record is expected to hold a name and then a value, separated by
                    // DATA_SEPARATOR, with records separated by the field separator. The loop
                    // relies on the split returning null once the stream is exhausted.
                    lineInfo = Util.split(Util.readUntilDivider(inputStream, dataTableDivider), ConfigDataParserConstants.DATA_SEPARATOR);

                    if (lineInfo == null)
                        break;

                    // Drops the first character of the name before matching, so every stored name
                    // carries one leading character ahead of the text in m_names. A record with
                    // fewer than two parts or an empty name throws here, and only IOException is
                    // caught below.
                    lineInfo[0] = lineInfo[0].Substring(1);
                    // Only the value is trimmed, not the name, so any whitespace around a name
                    // becomes part of the text compared against m_names.
                    lineInfo[1] = lineInfo[1].Trim(); // trim just incase we have a bad URL

                    //avoid time consuming linear search if flow follows what we expect
                    if (ns < m_names.Length && Util.isEqual(m_names[ns], lineInfo[0]))
                        nm = ns;
                    else
                        nm = findArrayPos(m_names, lineInfo[0]);
                    // ns advances for every record, matched or not. Once one key is missing,
                    // record k carries m_names[k+1] while ns is k, so every later record falls
                    // back to findArrayPos.
                    ns++;


                    // The case number is the key's index in m_names, so case n must assign the
                    // field named by m_names[n]. Index -1 from an unknown key lands in default.
                    switch (nm)
                    {
                        case 0:
                            // Goes through the Display_Height setter, which stores the raw value
                            // in _displayHeight without any taskbar adjustment.
                            Display_Height = getInt(lineInfo[1]);
                            break;
                        case 1:
                            Display_Width = getInt(lineInfo[1]);
                            break;
                        case 2:
                            Display_Landscape = getBoolean(lineInfo[1]);
                            break;
                        case 3:
                            NumOfThumbRows = getInt(lineInfo[1]);
                            break;
                        case 4:
                            Icon_Width = getInt(lineInfo[1]);
                            break;
                        case 5:
                            Icon_Height = getInt(lineInfo[1]);
                            break;
                        case 6:
                            Icon_Width_MiniThumb = getInt(lineInfo[1]);
                            break;
                        case 7:
                            Icon_Height_MiniThumb = getInt(lineInfo[1]);
                            break;
                        case 8:
                            Icon_Height_1_Line = getInt(lineInfo[1]);
                            break;
                        case 9:
                            Num_Details_For_InfoArea = getInt(lineInfo[1]);
                            break;
                        case 10:
                            Diameter_Loading_Animation = getInt(lineInfo[1]);
                            break;
                        case 11:
                            WP_ImgMargin_LTB = getInt(lineInfo[1]);
                            break;
                        case 12:
                            WP_ImgMargin_R = getInt(lineInfo[1]);
                            break;
                        case 13:
                            // The only resolution value kept as text instead of being converted.
                            SEARCH_Advertisement_Size = lineInfo[1];
                            break;
                        case 14:
                            Widget_Icon_Size_BIG = getInt(lineInfo[1]);
                            break;
                        case 15:
                            Widget_Icon_Size_SML = getInt(lineInfo[1]);
                            break;
                        case 16:
                            Animation_V_distance = getInt(lineInfo[1]);
                            break;
                        case 17:
                            Animation_H_offset = getInt(lineInfo[1]);
                            break;
                        case 18:
                            Symbol_Size = getInt(lineInfo[1]);
                            break;
                        case 19:
                            LOCAL_MAP_INFO_ICON_MARGIN_LEFT = getInt(lineInfo[1]);
                            break;
                        case 20:
                            LOCAL_MAP_INFO_MARGIN = getInt(lineInfo[1]);
                            break;
                        case 21:
                            LOCAL_MAP_INFO_SPACE_HOR = getInt(lineInfo[1]);
                            break;
                        case 22:
                            LOCAL_MAP_INFO_SPACE_VER = getInt(lineInfo[1]);
                            break;
                        case 23:
                            SEARCH_PANEL_IMAGE_MAX_HEIGHT = getInt(lineInfo[1]);
                            break;
                        case 24:
                            SEARCH_PANEL_IMAGE_MAX_WIDTH = getInt(lineInfo[1]);
                            break;
                        case 25:
                            FLICKR_WP_SPACING = getInt(lineInfo[1]);
                            break;
                        case 26:
                            FLICKR_WP_TOP_SPACING = getInt(lineInfo[1]);
                            break;
                        case 27:
                            MENU_ITEM_SPACING = getInt(lineInfo[1]);
                            break;
                        case 28:
                            NAV_BAR_ICONS_VERT_OFFSET = getInt(lineInfo[1]);
                            break;
                        case 29:
                            WEATHER_WidgetCenterStyle = getInt(lineInfo[1]);
                            break;
                        case 30:
                            HALF_SPACE_AFTER_CLUSTER = getBoolean(lineInfo[1]);
                            break;
                        case 31:
                            ScrollBar_Min_Height = getInt(lineInfo[1]);
                            break;
                        case 32:
                            IMAGE_MARGIN = getInt(lineInfo[1]);
                            break;
                        case 33:
                            ADVERTISEMENT_HEIGHT = getInt(lineInfo[1]);
                            break;
                        case 34:
                            CONEXTUALSEARCH_IMAGE_MARGIN = getInt(lineInfo[1]);
                            break;
                        case 35:
                            WP_Layout_Spacing = getInt(lineInfo[1]);
                            break;
                        case 36:
                            DROPDOWN_BOX_TEXT_HORIZONTAL_OFFSET = getInt(lineInfo[1]);
                            break;
                        case 37:
                            DROPDOWN_BOX_TEXT_VERTICAL_OFFSET = getInt(lineInfo[1]);
                            break;
                        case 38:
                            SPECIAL_ADVERTISEMENT_DECORATOR_RENDERING = getBoolean(lineInfo[1]);
                            break;
                        case 39:
                            FTI_STANDARD_MARGIN_LR = getInt(lineInfo[1]);
                            break;
                        case 40:
                            FTI_STANDARD_MARGIN_TB = getInt(lineInfo[1]);
                            break;
                        case 41:
                            LAYOUT_STANDARD_MARGIN = getInt(lineInfo[1]);
                            break;
                        case 42:
                            NAV_CONTENT_V_DISPLACEMENT = getInt(lineInfo[1]);
                            break;
                        case 43:
                            InvisibleCommandBar = getBoolean(lineInfo[1]);
                            break;
                        case 44:
                            NAV_CONTENT_BOTTOM_CONTENT_MARGIN = getInt(lineInfo[1]);
                            break;
                        case 45:
                            REDUCE_IMAGE_WIDGET_SIZE = getBoolean(lineInfo[1]);
                            break;
                        case 46:
                            HEADING_MARGIN_TOP_BOTTOM = getInt(lineInfo[1]);
                            break;
                        case 47:
                            SkinMenuBarHideCSK = getBoolean(lineInfo[1]);
                            break;
                        case 48:
                            NumPanelIcons = getInt(lineInfo[1]);
                            break;
                        case 49:
                            MenuAlignmentLandscape = getInt(lineInfo[1]);
                            break;
                        case 50:
                            MenuAlignmentPortrait = getInt(lineInfo[1]);
                            break;
                        case 51:
                            LOCAL_WP_Margin = getInt(lineInfo[1]);
                            break;
                        case 52:
                            ProgressBarFrameHeight = getInt(lineInfo[1]);
                            break;
                        case 53:
                            ProgressBarHeight = getInt(lineInfo[1]);
                            break;
                        case 54:
                            ProgressBarNumGradientSteps = getInt(lineInfo[1]);
                            break;
                        case 55:
                            ProgressBarGlossHeight = getInt(lineInfo[1]);
                            break;
                        case 56:
                            SEARCH_Input_YCorrection = getInt(lineInfo[1]);
                            break;
                        case 57:
                            LOADING_ANIMATION_EXTRA_SPACING = getInt(lineInfo[1]);
                            break;
                        case 58:
                            ResolutionSwitchNeedToRecreatePanel = getBoolean(lineInfo[1]);
                            break;
                        case 59:
                            SCROLL_BAR_WIDTH = getInt(lineInfo[1]);
                            break;
                        case 60:
                            STATUSBAR_HEIGHT = getInt(lineInfo[1]);
                            break;
                        case 61:
                            POI_NUMBER_ADJUST_Y = getInt(lineInfo[1]);
                            break;
                        case 62:
                            POI_NUMBER_ADJUST_X = getInt(lineInfo[1]);
                            break;
                        case 63:
                            CAROUSEL_OVERLAP = getInt(lineInfo[1]);
                            break;
                        case 64:
                            WP_VisibleSpacer_Height = getInt(lineInfo[1]);
                            break;
                        case 65:
                            Carousel_Vitality_Y = getInt(lineInfo[1]);
                            break;
                        case 66:
                            Carousel_Button_Y = getInt(lineInfo[1]);
                            break;
                        case 67:
                            Vitality_Offset_X1 = getInt(lineInfo[1]);
                            break;
                        case 68:
                            Vitality_Offset_Y1 = getInt(lineInfo[1]);
                            break;
                        case 69:
                            Vitality_Offset_X2 = getInt(lineInfo[1]);
                            break;
                        case 70:
                            Vitality_Offset_Y2 = getInt(lineInfo[1]);
                            break;
                        case 71:
                            Carousel_Button_Arrows_X = getInt(lineInfo[1]);
                            break;
                        case 72:
                            Carousel_Button_MenuArrows_X = getInt(lineInfo[1]);
                            break;
                        case 73:
                            Carousel_Menuitem_MarginTB = getInt(lineInfo[1]);
                            break;
                        case 74:
                            Bubble_Data_ShowDestMsg = getBoolean(lineInfo[1]);
                            break;
                        case 75:
                            Bubble_Data_Line_Offset_Y = getInt(lineInfo[1]);
                            break;
                        case 76:
                            Carousel_Softkey_ImageOffset = getInt(lineInfo[1]);
                            break;
                        case 77:
                            Icon_Width_1_Line = getInt(lineInfo[1]);
                            break;
                        case 78:
                            Icon_Size_Avatar = getInt(lineInfo[1]);
                            break;
                        case 79:
                            // Read through getHex, so a value of "80" is stored as 128, not 80;
                            // case 80 below reads its value the same way.
                            CellRadiusColor = getHex(lineInfo[1]);
                            break;
                        case 80:
                            CellRadiusOpacity = getHex(lineInfo[1]);
                            break;
                        case 81:
                            Width_SISQ = getInt(lineInfo[1]);
                            break;
                        case 82:
                            Height_SISQ = getInt(lineInfo[1]);
                            break;
                        case 83:
                            Width_SIWI = getInt(lineInfo[1]);
                            break;
                        case 84:
                            Height_SIWI = getInt(lineInfo[1]);
                            break;
                        case 85:
                            Width_RISQ = getInt(lineInfo[1]);
                            break;
                        case 86:
                            Height_RISQ = getInt(lineInfo[1]);
                            break;
                        case 87:
                            Width_RIWI = getInt(lineInfo[1]);
                            break;
                        case 88:
                            Height_RIWI = getInt(lineInfo[1]);
                            break;
                        case 89:
                            Width_LISQ = getInt(lineInfo[1]);
                            break;
                        case 90:
                            Height_LISQ = getInt(lineInfo[1]);
                            break;
                        case 91:
                            Width_LIWI = getInt(lineInfo[1]);
                            break;
                        case 92:
                            Height_LIWI = getInt(lineInfo[1]);
                            break;
                        case 93:
                            Width_XISQ = getInt(lineInfo[1]);
                            break;
                        case 94:
                            Height_XISQ = getInt(lineInfo[1]);
                            break;
                        case 95:
                            Width_XIWI = getInt(lineInfo[1]);
                            break;
                        case 96:
                            Height_XIWI = getInt(lineInfo[1]);
                            break;
                        case 97:
                            Width_CELL_LISQ = getInt(lineInfo[1]);
                            break;
                        case 98:
                            Height_CELL_LISQ = getInt(lineInfo[1]);
                            break;
                        case 99:
                            Widget_Icon_Size_TNY = getInt(lineInfo[1]);
                            break;
                        case 100:
                            HorizontalMargin = getInt(lineInfo[1]);
                            break;
                        case 101:
                            Bubble_Data_DestMesg_YMargin = getInt(lineInfo[1]);
                            break;
                        case 102:
                            FTI_IMG_MARGIN_LEFT = getInt(lineInfo[1]);
                            break;
                        case 103:
                            FTI_IMG_MARGIN_RIGHT = getInt(lineInfo[1]);
                            break;
                        case 104:
                            Bubble_Data_MaxImgHeight = getInt(lineInfo[1]);
                            break;
                        case 105:
                            Vitality_BaseWidth = getInt(lineInfo[1]);
                            break;
                        case 106:
                            Vitality_BaseHeight = getInt(lineInfo[1]);
                            break;
                        case 107:
                            Width_CELL_RISQ = getInt(lineInfo[1]);
                            break;
                        case 108:
                            Height_CELL_RISQ = getInt(lineInfo[1]);
                            break;


                        // Unknown keys are skipped without error, including names whose
                        // leading-character strip left text that matches nothing.
                        default:
                            break;
                    }
                    // Resets the index between records; the next iteration assigns it again before
                    // the switch.
                    nm = ERROR_NOT_FOUND;
                }
            }
            catch (IOException ioe)
            {
            }
            finally
            {
                // Closes the byte stream whether parsing finished, stopped on an IOException, or
                // threw something else. A failure while closing is ignored.
                if (inputStream != null)
                { //close stream
                    try
                    { inputStream.close(); }
                    catch (IOException e) { }
                }
            }

            // Reached after the end of data or after an IOException, so true does not mean every
            // key was found or parsed.
            return true;
        }

        /// <summary>
        /// Follows the same procedure as readResolutionData2, but matches against m_skinNames and
        /// uses the skin configuration keys. Returns false only when no skin string is in storage.
        /// </summary>
        public virtual Boolean readSkinData2(Boolean useLandscapeFile)
        {

            InputStream inputStream = null;

            char dataTableDivider = ConfigDataParserConstants.OUTPUT_FIELD_SEPARATOR; //delimiter between data tables.

            string cfg = null;
            // As with resolution data, the mode2 skin string is preferred in landscape mode, with
            // the base skin string as fallback.
            if ( useLandscapeFile ) {
                cfg = (string)StorageManager.getDataObject_NE(AppCfgMgr.STORE_SKINDATA_MODE2_CONFIGURATION_NAME);
                if ( cfg == null ) 
                    cfg = (string)StorageManager.getDataObject_NE(AppCfgMgr.STORE_SKINDATA_CONFIGURATION_NAME);
            } else {
                cfg = (string)StorageManager.getDataObject_NE(AppCfgMgr.STORE_SKINDATA_CONFIGURATION_NAME);
            }
            if (cfg != null) {
                inputStream = new ByteArrayInputStream(new javaNet.lang.String(cfg).getBytes());
            }

            // Without a skin string nothing is parsed, and readData reports failure.
            if ( inputStream == null ) {
                return false;
            }
            
            try
            {
                // As in readResolutionData2, ns guesses the next record's position in m_skinNames
                // so that records stored in table order skip the linear search.
                int ns = 0;
                int nm = -1;
                string[] lineInfo = null;

                while (true)
                {
                    lineInfo = Util.split(Util.readUntilDivider(inputStream, dataTableDivider), ConfigDataParserConstants.DATA_SEPARATOR);

                    if (lineInfo == null)
                        break;

                    // The same leading-character strip and two-part requirement apply here as in
                    // the resolution parser.
                    lineInfo[0] = lineInfo[0].Substring(1);
                    lineInfo[1] = lineInfo[1].Trim(); // trim just incase we have a bad URL

                    //avoid time consuming linear search if flow follows what we expect
                    if (ns < m_skinNames.Length && Util.isEqual(m_skinNames[ns], lineInfo[0]))
                        nm = ns;
                    else
                        nm = findArrayPos(m_skinNames, lineInfo[0]);
                    // Advances once per record, so a skin key missing early on sends every
                    // following record through findArrayPos.
                    ns++;


                    // Case n assigns the field for m_skinNames[n]. Image and animation entries are
                    // stored as strings, colours go through getHex, and case 40 alone uses getInt.
                    switch (nm)
                    {
                        case 0:
                            // Kept as raw trimmed text; cases 0 to 5, 52 and 75 are the skin
                            // entries stored this way.
                            background_top = lineInfo[1];
                            break;
                        case 1:
                            background_bottom = lineInfo[1];
                            break;
                        case 2:
                            background_nav = lineInfo[1];
                            break;
                        case 3:
                            animation_large = lineInfo[1];
                            break;
                        case 4:
                            animation_small = lineInfo[1];
                            break;
                        case 5:
                            ticker_line = lineInfo[1];
                            break;
                        case 6:
                            // Hexadecimal, so "000000" yields 0 and "FFFFFF" yields 16777215.
                            graphics_background = getHex(lineInfo[1]);
                            break;
                        case 7:
                            graphics_background_dark = getHex(lineInfo[1]);
                            break;
                        case 8:
                            graphics_background_top = getHex(lineInfo[1]);
                            break;
                        case 9:
                            scroll_bar_background = getHex(lineInfo[1]);
                            break;
                        case 10:
                            component_button_font_color = getHex(lineInfo[1]);
                            break;
                        case 11:
                            component_LEC_ABCIndicator_color = getHex(lineInfo[1]);
                            break;
                        case 12:
                            component_LEC_MultiTapString_color = getHex(lineInfo[1]);
                            break;
                        case 13:
                            component_LEC_MultiTapLetterBG_color = getHex(lineInfo[1]);
                            break;
                        case 14:
                            component_LEC_MultiTapLetter_color = getHex(lineInfo[1]);
                            break;
                        case 15:
                            component_LEC_BlinkingCursor_color = getHex(lineInfo[1]);
                            break;
                        case 16:
                            component_LEC_ToolTip_color = getHex(lineInfo[1]);
                            break;
                        case 17:
                            component_DropDown_ListBackground_color = getHex(lineInfo[1]);
                            break;
                        case 18:
                            panel_SearchLabel_BoxBG_color = getHex(lineInfo[1]);
                            break;
                        case 19:
                            component_imagewidget_loadingtiles_color = getHex(lineInfo[1]);
                            break;
                        case 20:
                            component_imagewidget_seperator_color = getHex(lineInfo[1]);
                            break;
                        case 21:
                            general_advertisement_background_color = getHex(lineInfo[1]);
                            break;
                        case 22:
                            panel_all_header_background_color = getHex(lineInfo[1]);
                            break;
                        case 23:
                            panel_all_SeparatorSpacer_color = getHex(lineInfo[1]);
                            break;
                        case 24:
                            general_Gradient_From_color = getHex(lineInfo[1]);
                            break;
                        case 25:
                            general_Gradient_To_color = getHex(lineInfo[1]);
                            break;
                        case 26:
                            general_Layout_SelectionFill_color = getHex(lineInfo[1]);
                            break;
                        case 27:
                            general_Layout_popup_background_color = getHex(lineInfo[1]);
                            break;
                        case 28:
                            general_DropDown_ListLayout_background_color = getHex(lineInfo[1]);
                            break;
                        case 29:
                            general_LEC_InactiveText_color = getHex(lineInfo[1]);
                            break;
                        case 30:
                            general_LEC_ActiveText_color = getHex(lineInfo[1]);
                            break;
                        case 31:
                            general_DropDown_ListLayoutUp_color = getHex(lineInfo[1]);
                            break;
                        case 32:
                            general_Search_Background_color = getHex(lineInfo[1]);
                            break;
                        case 33:
                            general_CommandBar_CarouselRight_UpperBackground_color = getHex(lineInfo[1]);
                            break;
                        case 34:
                            general_CommandBar_CarouselRight_LowerBackground_color = getHex(lineInfo[1]);
                            break;
                        case 35:
                            general_CommandBar_CarouselRight_Font_color = getHex(lineInfo[1]);
                            break;
                        case 36:
                            panel_landing_pages_dark_background_color = getHex(lineInfo[1]);
                            break;
                        case 37:
                            panel_landing_pages_light_background_color = getHex(lineInfo[1]);
                            break;
                        case 38:
                            navigation_menu_frame_background_color = getHex(lineInfo[1]);
                            break;
                        case 39:
                            general_options_fill_color = getHex(lineInfo[1]);
                            break;
                        case 40:
                            // The one skin entry read as decimal, so a value of "10" yields 10
                            // here, where getHex would have given 16.
                            general_options_frame_correction = getInt(lineInfo[1]);
                            break;
                        case 41:
                            general_options_selection_color = getHex(lineInfo[1]);
                            break;
                        case 42:
                            general_switcher_fill_color = getHex(lineInfo[1]);
                            break;
                        case 43:
                            spacercontrol_separator_top_color = getHex(lineInfo[1]);
                            break;
                        case 44:
                            spacercontrol_separator_bottom_color = getHex(lineInfo[1]);
                            break;
                        case 45:
                            general_Gradient_line_top_color = getHex(lineInfo[1]);
                            break;
                        case 46:
                            general_Gradient_line_bottom_color = getHex(lineInfo[1]);
                            break;
                        case 47:
                            component_Button_InactiveFill_color = getHex(lineInfo[1]);
                            break;
                        case 48:
                            component_Button_ActiveFill_color = getHex(lineInfo[1]);
                            break;
                        case 49:
                            component_DropDown_ActiveFill_color = getHex(lineInfo[1]);
                            break;
                        case 50:
                            component_DropDown_InactiveFill_color = getHex(lineInfo[1]);
                            break;
                        case 51:
                            component_Switcher_Button_color = getHex(lineInfo[1]);
                            break;
                        case 52:
                            // A text entry placed between colour cases, so it is stored without
                            // conversion.
                            ticker_bubbleline = lineInfo[1];
                            break;
                        case 53:
                            general_Main_Gradient_from_color = getHex(lineInfo[1]);
                            break;
                        case 54:
                            general_Main_Gradient_to_color = getHex(lineInfo[1]);
                            break;
                        case 55:
                            graphics_background_medium = getHex(lineInfo[1]);
                            break;
                        case 56:
                            ads_background_color = getHex(lineInfo[1]);
                            break;
                        case 57:
                            view_title_background_color = getHex(lineInfo[1]);
                            break;
                        case 58:
                            ct_alert_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 59:
                            ct_atenuate_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 60:
                            ct_emphasise_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 61:
                            ct_header_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 62:
                            ct_header_description_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 63:
                            ct_item_data_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 64:
                            ct_item_title_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 65:
                            ct_item_title_emphasise_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 66:
                            ct_menu_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 67:
                            ct_module_title_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 68:
                            ct_module_title_action_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 69:
                            ct_normal_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 70:
                            ct_popup_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 71:
                            ct_popup_header_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 72:
                            ct_sklabel_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 73:
                            ct_statusbar_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 74:
                            ct_view_title_fontcolor = getHex(lineInfo[1]);
                            break;
                        case 75:
                            // Last case, index 75, matching the final entry of m_skinNames.
                            vitality_bubble = lineInfo[1];
                            break;
                        // Unknown skin keys are skipped and leave all fields as they were.
                        default:
                            break;
                    }
                    // Reset between records; the next iteration assigns it again before the
                    // switch.
                    nm = ERROR_NOT_FOUND;
                }
            }
            catch (IOException ioe)
            {
            }
            finally
            {
                // Closes the stream on every exit path; a failure while closing is swallowed.
                if (inputStream != null)
                { //close stream
                    try
                    { inputStream.close(); }
                    catch (IOException e) { }
                }
            }

            // Returns true no matter how many skin keys were found, once a skin string existed.
            return true;
        }
    }
}
