using System.Reflection;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.skinui;
using javax.microedition.lcdui;
using Xunit;

namespace RallaLinNet.Tests
{
    // The carousel's navigation bar over the widgets WidgetManager has registered.
    public class SkinUiTests
    {
        [Fact]
        public void NavigationBarSelectsWidgetsAndOffersTheirEntryPoints()
        {
            if (Str.t == null)
                Str.t = new string[1458];
            // a screen an earlier test opened may still have the skin's command focus; the bar is tried alone
            if (SkinManager.inst() != null)
                SkinManager.inst().setCommandListener(null);
            WidgetManager.createInstance();
            WidgetManager wm = WidgetManager.getInstance();
            wm.storeWidgetList(new javaNet.util.Vector(), false); // the program's list comes first
            object[] entry = new object[] { "Inbox", new javaNet.lang.Integer(0), PanelController.smCreateUSI("navbar-test-b", 3, 0), null };
            // the highest carousel positions, so the two are the last icons of the bar
            wm.registerWidget(new WidgetDescriptor("A", "a", "navbar-test-a", new object[0], "yicon://mail/mail", 100000, 0), false);
            wm.registerWidget(new WidgetDescriptor("B", "b", "navbar-test-b", new object[] { entry }, "yicon://news/news", 100001, 0), false);

            NavigationBar3 bar = NavigationBar3.getInstance();
            bar.notifyPanelChange();
            int b = wm.findWidgetPosition("navbar-test-b");
            NavigationBar3.setActiveItem(b);
            Assert.Equal(b, bar.getSelectedIndex());
            RallaLin.initializeGlobalCommands();
            Command[] commands = bar.getCommands();
            Assert.Same(NavigationBar3.s_cmdOpen, commands[0]);
            Assert.Equal("Inbox", commands[1].getLabel());
            // then the global commands of the carousel's root: More (with My Widgets, Exit), Search
            Assert.Equal(4, commands.Length);
            Assert.Contains(RallaLin.s_cmdGlobMyWidgets, ((CommandEx)commands[2]).m_subMenu);
            Assert.Contains(RallaLin.s_cmdGlobExit, ((CommandEx)commands[2]).m_subMenu);
            Assert.Same(RallaLin.s_cmdGlobOneSearch, commands[3]);

            // left goes to the widget before; its commands are rebuilt without B's entry point
            Assert.True(bar.keyPressed(0, Canvas.LEFT));
            Assert.Equal(b - 1, bar.getSelectedIndex());
            Assert.Equal(3, bar.getCommands().Length);
            // right from the last icon wraps to the first
            NavigationBar3.setActiveItem(b);
            Assert.True(bar.keyPressed(0, Canvas.RIGHT));
            Assert.Equal(0, bar.getSelectedIndex());
        }

        [Fact]
        public void AWordWiderThanTheLineIsCutCharacterByCharacter()
        {
            // a button's label wrapped to a column narrower than its first letter
            string[] lines = null;
            Thread wrap = new Thread(() => lines = Fonts.getWordWrappedLines("Weather", 3, 0));
            wrap.IsBackground = true;
            wrap.Start();
            Assert.True(wrap.Join(10000), "the word wrap did not end");
            Assert.Equal("Weather", string.Concat(lines));
        }

        [Fact]
        public void AnAnimationReachingIntoTheNoDrawBandKeepsOnlyThePartAboveIt()
        {
            // an animation at y 40, 60 high, over a band from y 70: the 30 rows above the band are left
            int[] left = SkinManager.inst().subtractRegionsByY(new int[] { 10, 40, 100, 60 }, new int[] { 0, 70, 240, 50 });
            Assert.Equal(new int[] { 10, 40, 100, 30 }, left);
        }

        [Fact]
        public void CommandsReloadedOutsideFullScreenModeStandOnce()
        {
            // a skin screen before the start puts it in full-screen mode loads its one command twice
            SkinManager skin = (SkinManager) System.Activator.CreateInstance(typeof(SkinManager), true);
            Command open = new Command("Open", Command.ITEM, 1);
            for (int i = 0; i < 2; i++)
            {
                skin.removeAllCommands();
                skin.addCommandWithoutUpdate(open);
            }
            Assert.Equal(1, skin.getCurrentCommandSet().size());
        }

        [Fact]
        public void ALandscapeSkinWithoutATopImagePaintsItsBackgroundUnderTheStatusBar()
        {
            // the skin gave the command bar's image but not the top one
            if (Str.t == null)
                Str.t = new string[1458];
            SkinManager skin = (SkinManager) System.Activator.CreateInstance(typeof(SkinManager), true);
            skin.setStatus(new FTIControl("status", null, 0, -1, 0));
            Image top = SkinManager.s_backgroundImageTop, bottom = SkinManager.s_imageCommandBar;
            bool landscape = ResolutionSkinData.Display_Landscape;
            SkinManager.s_backgroundImageTop = null;
            SkinManager.s_imageCommandBar = Image.createImage(8, 8);
            ResolutionSkinData.Display_Landscape = true;
            try
            {
                skin.restoreBackground(Image.createImage(32, 24).getGraphics(), 0, 0, 32, 24);
            }
            finally
            {
                SkinManager.s_backgroundImageTop = top;
                SkinManager.s_imageCommandBar = bottom;
                ResolutionSkinData.Display_Landscape = landscape;
            }
        }

        [Fact]
        public void EnteringTheStateOfANotificationTakesBackThatNotificationOnly()
        {
            // PanelController.smPushState takes back the notification that leads to the state entered
            FieldInfo subscribed = typeof(WidgetManager).GetField("s_subscribedWidgets", BindingFlags.NonPublic | BindingFlags.Static);
            javaNet.util.Vector all = (javaNet.util.Vector) typeof(NavContentArea).GetField("globalNotifications", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object saved = subscribed.GetValue(null);
            NavContentArea savedNav = RallaLin.s_navContent;
            javaNet.util.Hashtable widgets = new javaNet.util.Hashtable();
            widgets.put("note-test", new object[0]);
            subscribed.SetValue(null, widgets);
            try
            {
                if (WidgetManager.getInstance() == null)
                    WidgetManager.createInstance();
                object[] inbox = PanelController.smCreateUSI("note-test", 1, 0);
                object[] feed = PanelController.smCreateUSI("note-test", 2, 0);
                NavContentArea nav = RallaLin.s_navContent = savedNav ?? new NavContentArea();
                nav.showGlobalNotification("note-test", "Mail", new FTIControl("1 new", null, 0, -1, 0), "note-mail", 9001, null, new int[0], null, new object[] { inbox }, false, false, true);
                nav.showGlobalNotification("note-test", "News", new FTIControl("2 new", null, 0, -1, 0), "note-news", 9002, null, new int[0], null, new object[] { feed }, false, false, true);
                int before = all.size();

                NavContentArea.removeGlobalNotification(feed);
                Assert.Equal(before - 1, all.size());
                Assert.Equal("note-mail", ((object[]) all.elementAt(all.size() - 1))[1]);
            }
            finally
            {
                NavContentArea.consumeGlobalNotifications("note-mail");
                NavContentArea.consumeGlobalNotifications("note-news");
                subscribed.SetValue(null, saved);
                RallaLin.s_navContent = savedNav;
            }
        }
    }
}
