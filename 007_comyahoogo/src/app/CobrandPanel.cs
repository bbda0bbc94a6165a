/*
 * Builds cobranded carousel panels from the panel-7 widget configuration that RallaLin's config
 * manager supplies. registerCobrandWidgets creates one CobrandPanel per configured widget, and
 * getPreoloadIcons collects the icon URLs that each display type needs. Each panel switches
 * between two states: the widget panel, which shows the advertisement image and the widget's
 * clusters, and the widget center, which shows the detailed entries and their links. Selecting a
 * cluster stores its action id, switches to the center state and asks RallaLin to refresh the
 * content; selecting a link in the center opens its URL, and Back returns to the panel state and
 * the carousel. Layouts look up the configuration by widget id each time they are built, so a
 * widget missing from the current configuration gets the error layout.
 */
using System;
using javaNet.util;
using javax.microedition.lcdui;
using com.yahoo.go.app.protocol;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

using ImageItem = com.yahoo.go.app.protocol.AbstractManager.ImageItem;

namespace com.yahoo.go.app
{
    public class CobrandPanel : PanelController, ILayoutListener
    {
        public const int ICON_TYPE_CAROUSEL = 1;
        public const int ICON_TYPE_LIST = 2;
        public const int ICON_TYPE_ADV = 3;

        /// <summary>
        /// Yields null, never an empty Vector, when there is no RallaLin instance or the panel-7
        /// configuration has no widgets. Every caller relies on that null check.
        /// </summary>
        private static Vector getConfiguration()
        {
            Vector widgets = new Vector();
            if (RallaLin.s_rallalin != null)
            {
                // getPanelData fills the vector in place, so with no RallaLin instance the vector
                // stays empty and the method returns null.
                RallaLin.s_rallalin.appCfgMgr.getPanelData(7, widgets);
            }
            if (widgets.size() > 0)
            {
                return widgets;
            }
            return null;
        }

        public static void registerCobrandWidgets()
        {
            Vector widgets = getConfiguration();
            if (widgets != null)
            {
                for (int i = 0; i < widgets.size(); i++)
                {
                    // Each entry is an object array whose index 0 is the widget id, which also
                    // serves as the panel id through getPanelId.
                    object[] widget = (object[])widgets.elementAt(i);
                    string id = (string)widget[0];
                    // A SystemException from building or registering one widget is logged, and the
                    // loop goes on with the next widget, so one malformed entry does not block the
                    // rest.
                    try
                    {
                        RallaLin.s_rallalin.registerPanel(new CobrandPanel(id, widget));
                    }
                    catch (System.SystemException)
                    {
                        DebugHelper.log(COK, "Error registering cobrand widget - %1", new object[]{id});
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no configuration; otherwise it returns a Vector, which stays
        /// empty for a type that matches none of the three constants.
        /// </summary>
        public static Vector getPreoloadIcons(int type)
        {
            Vector widgets = getConfiguration();
            Vector icons = new Vector();
            if (widgets != null)
            {
                for (int i = 0; i < widgets.size(); i++)
                {
                    object[] widget = (object[])widgets.elementAt(i);
                    if (type == ICON_TYPE_CAROUSEL)
                    {
                        icons.addElement(((ImageItem)widget[2]).getIconURL());
                    }
                    else if (type == ICON_TYPE_ADV)
                    {
                        icons.addElement((string)widget[3]);
                    }
                    else if (type == ICON_TYPE_LIST)
                    {
                        // Index 4 holds the panel clusters and index 5 the center entries, and
                        // both keep their ImageItem at index 1, so one inner loop serves both
                        // lists.
                        int[] clusterCfg = new int[]{4, 5};
                        for (int j = 0; j < clusterCfg.Length; j++)
                        {
                            Vector clusters = (Vector)widget[clusterCfg[j]];
                            // A null list is skipped rather than treated as an error.
                            if (clusters != null)
                            {
                                for (int k = 0; k < clusters.size(); k++)
                                {
                                    object[] cluster = (object[])clusters.elementAt(k);
                                    icons.addElement(((ImageItem)cluster[1]).getIconURL());
                                }
                            }
                        }
                    }
                }
                return icons;
            }
            return null;
        }

        /// <summary>
        /// Linear search where the first widget whose id matches wins; it yields null when nothing
        /// matches or there is no configuration at all.
        /// </summary>
        private static object[] getConfig(string widgetId)
        {
            Vector widgets = getConfiguration();
            if (widgets != null)
            {
                for (int i = 0; i < widgets.size(); i++)
                {
                    object[] widget = (object[])widgets.elementAt(i);
                    if (Util.isEqual(widgetId, widget[0]))
                    {
                        return widget;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// These values also serve as metric ids, because getPassionPanel and getPassionCenter pass
        /// m_state to DataTracking.addMetric.
        /// </summary>
        private const int STATE_WIDGET_PANEL = 9010;
        private const int STATE_WIDGET_CENTER = 9020;

        /* value of WIDGET_INDEX */
        private string m_widget_id;
        /* value of MODULE_SHORT_TITLE */
        private string m_title;
        /* value of WIDGET_CAROUSEL_ICON_URL */
        private string m_carousel_icon;

        /// <summary>
        /// Taken from widget config index 6 and handed to openURL with every link opened from the
        /// center.
        /// </summary>
        private string m_leaveText;

        /* values of STATE_* */
        private int m_state = -1;

        /// <summary>
        /// URL of the last link opened from the center, read from the selected control's attribute.
        /// </summary>
        private string m_currentLink;

        /* -1: no current cluster; other values indicate the index of the located cluster */
        private int m_currentSelCluster = -1;

        /* Views */

        private Layout m_passion_panel;

        /// <summary>
        /// Reads indexes 1, 2 and 6 of the widget array. A short array, a wrong element type or a
        /// null ImageItem throws a SystemException here, which registerCobrandWidgets catches and
        /// logs.
        /// </summary>
        public CobrandPanel(string widgetId, object[] widgetConfig)
        {
            m_state = STATE_WIDGET_PANEL;
            m_widget_id = widgetId;
            m_title = (string)widgetConfig[1];
            m_carousel_icon = ((ImageItem)widgetConfig[2]).getIconURL();
            m_leaveText = (string)widgetConfig[6];
        }

        /* Component.View::getPassionPanel()
        * @see com.yahoo.go.skinui.PanelController#getPassionPanel()
        */
        public override Component getPassionPanel()
        {
            // The panel layout is built once and kept until removePassionPanel clears it.
            if (m_passion_panel == null)
            {
                m_passion_panel = createLayoutWidgetPanel();
            }
            // The metric is recorded on every call, including calls that return the cached layout.
            DataTracking.addMetric(m_state, null, new string[] { m_widget_id });
            return m_passion_panel;
        }

        /*Component.View::getPassionCenter()
        * @see com.yahoo.go.skinui.PanelController#getPassionCenter()
        */
        public override Component getPassionCenter()
        {
            Layout layout;
            // Unlike the panel, the center layout is rebuilt on every call; any state other than
            // center yields the error layout.
            switch (m_state)
            {
            case STATE_WIDGET_CENTER:
                layout = createLayoutWidgetCenter();
                break;
            default:
                layout = createLayoutError();
                break;
            }
            DataTracking.addMetric(m_state, null, new string[] { m_widget_id });
            return layout;
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.ILayoutListener#selectionExceeds(com.yahoo.go.skinui.Layout, boolean)
        */
        public override void selectionExceeds(Layout layout, bool bTop)
        {
            // Only in panel state, only when bTop is false and only when PhoneConstants does not
            // block it does running past the selection edge return to the navigation bar.
            if (m_state == STATE_WIDGET_PANEL && !bTop && !PhoneConstants.BlockAutoJumpToNavBar)
            {
                RallaLin.s_rallalin.backToNavigation();
            }
        }

        /*
        * @see com.yahoo.go.skinui.PanelController#startPanel()
        */
        public override void startPanel()
        {
        }

        public override void stopPanel()
        {
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#show()
        */
        public override void show()
        {
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#hide()
        */
        public override void hide()
        {
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#activated()
        */
        public override bool activated()
        {
            // When the last game action equals 2, the center opens directly and the panel
            // selection is left untouched.
            if (SkinManager.s_lastGameAction == 2)
            {
                m_state = STATE_WIDGET_CENTER;
                RallaLin.s_rallalin.updateContent();
                return true;
            }
            m_state = STATE_WIDGET_PANEL;
            // Carousel placement 1 selects the first item; any other placement selects the last.
            // This relies on getPassionPanel having already built m_passion_panel.
            if (RallaLin.s_navBar.getCarouselPlacement() == 1)
            {
                m_passion_panel.selectFirstItem();
            }
            else
            {
                m_passion_panel.selectLastItem();
            }
            m_passion_panel.setFocus(null);
            return true;
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#freePanelResources()
        */
        public override void freePanelResources()
        {

        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#getPanelId()
        */
        public override string getPanelId()
        {
            // The widget id from the configuration doubles as the panel id.
            return m_widget_id;
        }

        // carousel display: set panel help id to P9
        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#getHelpId()
        */
        public override string getHelpId()
        {
            return "P9";
        }

        public override short getPlacementID()
        {
            return 8192;
        }

        public override string getOneSearchContext()
        {
            return null;
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#getPanelImageName_Normal()
        */
        public override string getPanelImageName_Normal()
        {
            return m_carousel_icon;
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#getPanelImageName_Small()
        */
        public override string getPanelImageName_Small()
        {
            return m_carousel_icon; // There are no small versions of these item
        }

        /* (non-Javadoc)
        * @see com.yahoo.go.skinui.PanelController#getTitle()
        */
        public override string getTitle()
        {
            return m_title;
        }

        public override bool isManagerInstanceUsed(AbstractManager manager)
        {
            return false;
        }
        public override bool isPanelMode()
        {
            // The panel counts as being in panel mode only in the widget panel state; the center
            // state reports false.
            return m_state == STATE_WIDGET_PANEL;
        }
        public override void removePassionPanel()
        {
            // Dropping the cached layout makes the next getPassionPanel call rebuild it from the
            // current configuration.
            m_passion_panel = null;
        }
        public override bool handleCallKey()
        {
            return false;
        }

        public override int enabledDecorerCommands()
        {
            return 255;
        }

        /*
        * @return Layout representing the carousel panel.
        */
        private Layout createLayoutWidgetPanel()
        {
            // Falls back to the error layout when the widget id no longer appears in the
            // configuration.
            object[] cfg = getConfig(m_widget_id);
            if (cfg == null)
            {
                return createLayoutError();
            }
            Layout layout = new Layout();

            ImageHolder icon;
            // Config index 3 is the same URL that getPreoloadIcons returns for ICON_TYPE_ADV, and
            // it is sized to the search manager's advertisement dimensions.
            icon = IconManager.getInstance().getImageHolder((string)cfg[3]
                ,SearchManager2.getInstance().getAdvertisementImageWidth()
                ,SearchManager2.getInstance().getAdvertisementImageHeight());
            IconControl iconCtrl = new IconControl(icon, 1);
            layout.addChild(iconCtrl);
            // This spacer separates the advertisement image from the first cluster; the check
            // further down adds spacers only between clusters.
            layout.addChild(new SpacerControl());

            Vector clusters = (Vector)cfg[4];
            if (clusters != null)
            {
                for (int i = 0; i < clusters.size(); i++)
                {
                    object[] cluster = (object[])clusters.elementAt(i);
                    icon = IconManager.getInstance().getImageHolder(((ImageItem)cluster[1]).getIconURL()
                        , ResolutionData.Icon_Width, ResolutionData.Icon_Height);
                    // The cluster's texts at indexes 2 and 5 are placed on two lines, split by the
                    // newline, next to the cluster icon.
                    FTIControl itemCtrl = new FTIControl("{i:0}{M}" + (string)cluster[2] + "{m}\n" + (string)cluster[5],
                        new object[]{icon}, 0, -1, 1281);
                    // cluster[0] is parsed as a base-10 integer. componentAction stores this id in
                    // m_currentSelCluster, and createLayoutWidgetCenter later uses it to place the
                    // bookmark.
                    itemCtrl.setActionId(javaNet.lang.Integer.valueOf((string)cluster[0]).intValue());
                    itemCtrl.setLinkCommand(PanelController.id2cmd(65588));
                    itemCtrl.setVerticalAlignment(3);
                    if (i != 0)
                    {
                        layout.addChild(new SpacerControl());
                    }
                    layout.addChild(itemCtrl);

                }
            }
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            /* not [final] callback */
            layout.setCommands(new Command[] { PanelController.id2cmd(65588) });
            // The finished layout is resized to the navigation content area before it is returned
            // and cached.
            RallaLin.s_navContent.resizeContent(layout);
            return layout;
        }

        /*
        * @return Layout representing the carousel center.
        */
        private Layout createLayoutWidgetCenter()
        {
            object[] cfg = getConfig(m_widget_id);
            if (cfg == null)
            {
                return createLayoutError();
            }

            Layout layout = new Layout();

            // This is the same index-5 list whose icons getPreoloadIcons gathers for
            // ICON_TYPE_LIST.
            Vector centers = (Vector)cfg[5];
            if (centers != null)
            {
                for (int i = 0; i < centers.size(); i++)
                {
                    object[] center = (object[])centers.elementAt(i);
                    // center[3] is embedded in an {FC:} token ahead of the heading text center[2],
                    // and center[4] is parsed as hexadecimal, so "FF" becomes 255.
                    layout.addHeadingText("{FC:" + (string)center[3] + "}" + (string)center[2],
                        javaNet.lang.Integer.valueOf((string)center[4], 16).intValue());

                    ImageHolder image = IconManager.getInstance().getImageHolder(((ImageItem)center[1]).getIconURL()
                        , ResolutionData.Icon_Width, ResolutionData.Icon_Height);
                    FTIControl titleCtrl = new FTIControl("{i:0}" + (string)center[5], new object[]{image}, 0, -1, 1792);
                    layout.addChild(titleCtrl);
                    string txt = (string)center[7] + " {I:0}";
                    ImageHolder[] icons = new ImageHolder[]{new ImageHolder("more_arrow.png")
                    };
                    FTIControl linkCtrl = new FTIControl(txt, icons, 0, -1, 257);
                    linkCtrl.setHorizontalAlignment(2);
                    linkCtrl.setActionId(javaNet.lang.Integer.valueOf((string)center[0]).intValue());
                    // The attribute keeps center[6], which componentAction reads back as the URL
                    // to open.
                    linkCtrl.setAttribute(((string)center[6]));
                    linkCtrl.setLinkCommand(PanelController.id2cmd(65588));
                    layout.addChild(linkCtrl);
                }
            }

            // Each pass of the loop above adds a heading, a title control and a link control, so
            // the bookmark index steps by three per id: action id 1 gives 2, and action id 2 gives
            // 5.
            if (m_currentSelCluster != -1)
            {
                layout.setBookmark(new object[]{
                    new javaNet.lang.Integer(-1), new javaNet.lang.Integer(m_currentSelCluster * 3 - 1), null
                });
            }

            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            /* not [final] callback, [final] callback goes to CommerceHandler */
            layout.setCommands(new Command[] { PanelController.id2cmd(CID_BACK) });
            return layout;
        }

        /*
        * Create a Layout that shows an error message.
        * @return { @link Layout }
        */
        private Layout createLayoutError()
        {
            Layout layout = new Layout();
            // Str.t[375] is formatted with no arguments to produce the error message.
            layout.addText(Util.buildString(Str.t[375], new object[0]));
            layout.setLayoutListener(this);
            layout.setCommandListener(this);
            /* not [final] callback */
            layout.setCommands(new Command[] { PanelController.id2cmd(CID_BACK) });
            return layout;
        }

        /*
        * @see com.yahoo.go.skinui.ILayoutListener#componentAction(com.yahoo.go.skinui.Layout, com.yahoo.go.skinui.Component)
        */
        public override void componentAction(Layout layout, Component item)
        {
            // Stays false only when m_state matches neither known state, and in that case the base
            // class handles the action.
            bool bHandled = false;
            DebugHelper.log(COK, "componentAction %s", new object[]{new javaNet.lang.Integer(item.getActionId())});
            switch (m_state)
            {
            case STATE_WIDGET_PANEL:
                {
                    bHandled = true;
                    m_state = STATE_WIDGET_CENTER;
                    // Remembers the selected cluster's action id so that the center layout can set
                    // its bookmark from it.
                    m_currentSelCluster = item.getActionId();
                    // The state change must come before this refresh so that getPassionCenter
                    // builds the center layout rather than the error layout.
                    RallaLin.s_rallalin.updateContent();
                    break;
                }
            case STATE_WIDGET_CENTER:
                {
                    bHandled = true;
                    // The title and link controls in the center are both FTIControls, so either
                    // one reaches this branch; the URL comes from the control's attribute.
                    if (item is FTIControl)
                    {
                        FTIControl fti = (FTIControl)item;
                        m_currentLink = (string)fti.getAttribute();
                        RallaLin.s_rallalin.openURL(m_currentLink, false, m_leaveText);
                    }
                    break;
                }
            }
            if (!bHandled)
            {
                base.componentAction(layout, item);
            }
        }

        /*
        * @see javax.microedition.lcdui.CommandListener#commandAction(javax.microedition.lcdui.Command, javax.microedition.lcdui.Displayable)
        */
        public override void commandAction(Command command, Displayable displayable)
        {
            DebugHelper.log(COK, "commandAction %s", new object[]{command.getLabel()});
            // The base class handles every command first, before the long-hold Back check and the
            // state-specific handling below.
            base.commandAction(command, displayable);
            // A long hold on Back returns to the widget panel and the carousel in any state, and
            // returns early so the switch below does not repeat it.
            if (isCmd(command, CID_BACK) && SkinMenuBar.isBackCmdKeyLongHold())
            {
                back2WidgetPanel();
                RallaLin.backToCarousel();
                return;
            }
            switch (m_state)
            {
            // In panel state no command needs extra handling beyond what the base class already
            // did.
            case STATE_WIDGET_PANEL:
                {
                    break;
                }
            case STATE_WIDGET_CENTER:
                {
                    if (isCmd(command, CID_BACK))
                    {
                        back2WidgetPanel();
                        RallaLin.backToCarousel();
                    }
                    break;
                }
            }
        }

        public override void back2WidgetPanel()
        {
            // The state is reset before updateContent so that the refresh no longer shows the
            // center layout.
            m_state = STATE_WIDGET_PANEL;
            RallaLin.s_rallalin.updateContent();
            RallaLin.s_rallalin.backToNavigation();
        }
    }
}
