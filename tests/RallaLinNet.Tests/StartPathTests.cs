using System;
using System.IO;
using System.Net;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.skinui;
using com.yahoo.go.util;
using PortalServer;
using Xunit;

namespace RallaLinNet.Tests
{
    // The start path's server calls as RallaLin makes them (tickets through WorkerThread to each
    // manager), against the server stand-in started on a free port. The client reaches it as its
    // HTTP proxy, as a run does with http_proxy, at the host midlet.ini names. Storage and the
    // managers are static, so this runs in the storage collection.
    [Collection("RallaLin storage")]
    public class StartPathTests : IDisposable
    {
        readonly Portal m_portal = Portal.start(0);
        readonly IWebProxy m_proxy = WebRequest.DefaultWebProxy;

        public StartPathTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Path.Combine(Path.GetTempPath(), "rallalin-start-" + Guid.NewGuid().ToString("N")));
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", m_portal.Port);
            new RallaLin();
            YHttp.initialize();
            YHttp.setRallaLinHost(RallaLin.getRallaLinAppProperty("defaultHost"));
            // the screen the full-screen splash measures
            SplashScreen.s_screenWidth = 240;
            SplashScreen.s_screenHeight = 294;
            var ftu = new MemoryStream();
            typeof(Str).Assembly.GetManifestResourceStream("RallaLinNet.res.en_US_ftu.wbxml").CopyTo(ftu);
            Str.readFTUStrings(new javaNet.io.ByteArrayInputStream(ftu.ToArray()));
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = m_proxy;
            PhoneConstants.CallSeriallyWorkaround = false;
            m_portal.stop();
        }

        static int Run(Ticket ticket, AbstractManager manager, int jobID, bool envelope, params object[] jobParams)
        {
            if (envelope)
            {
                ticket.flags &= ~Ticket.LEGACY_PROCESS;
            }
            ticket.manager = manager;
            ticket.jobID = jobID;
            ticket.jobParams = jobParams;
            WorkerThread.queueBackgroundJob(ticket);
            return Wait(ticket);
        }

        // The managers hand their results to the UI thread. There is no display loop here, so the
        // program's own way for phones whose callSerially fails is used: the tasks are queued
        // (device parameter CallSeriallyWorkaround) and run here, as its screen's paint runs them.
        static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 600 && ticket.resultStatus == -1; i++)
            {
                PhoneConstants.CallSeriallyWorkaround = true;
                RallaLin.doCallSerially();
                Thread.Sleep(100);
            }
            return ticket.resultStatus;
        }

        static Ticket FirstServerCall()
        {
            return Ticket.getTicket(1975);
        }

        [Fact]
        public void TheFirstStartEndsWithTheCarouselsWidgets()
        {
            // initdata: device parameters, resolution and skin data for the screen asked, skin images
            var config = RallaLin.s_rallalin.checkCreateAppCfgMgr();
            Assert.Equal(Ticket.DONE, Run(FirstServerCall(), config, AppCfgMgr.JOB_ID_FIRST_SERVER_CALL, true, javaNet.lang.Boolean.TRUE));
            Assert.True(PhoneConstants.dataIsAvailable());
            Assert.True(ResolutionSkinData.dataIsAvailable());
            Assert.Equal(240, ResolutionSkinData.Display_Width);
            Assert.Equal(294, ResolutionSkinData.getDisplayHeight(false));
            var logo = javax.microedition.lcdui.Image.createImage(SkinManager.skinImageByteArray("logo.png"), 0, SkinManager.skinImageByteArray("logo.png").Length);
            Assert.Equal(120, logo.getWidth());

            // the screen initStep2 builds on it, which the managers' results redraw
            RallaLin.s_navContent = new NavContentArea();
            WidgetManager.createInstance();

            // the lists the answer named, then the forced Common and Panel lists with the icons
            config.m_reCreateManager = true;
            Assert.Equal(Ticket.DONE, Run(Ticket.getTicket(1982), RallaLin.s_rallalin.checkCreateAppCfgMgr(), AppCfgMgr.JOB_ID_SERVER_INIT_PRIO2, true));
            Ticket strings = AppCfgMgr.fetchPanelConfigAndCommonStrings(1, null);
            Assert.Equal(Ticket.DONE, Wait(strings));
            Assert.True(Str.s_commonStringsOK);
            Assert.Equal("My Widgets", Str.t[Str.MYWIDGETS_TITLE]);
            Assert.True(NewsManager2.listNewsWidgets().containsKey("news"));

            // the session, the anonymous account, then the subscriptions: the carousel's widgets
            var yahoo = YahooManager.getInstance(true);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Run(Ticket.getTicket(7), yahoo, YahooManager.JOBID_SESSION_INFO_MANAGER, false));
            Assert.Null(YahooManager.getYID());
            Ticket assoc = Ticket.getTicket(28);
            yahoo.sendAssociateRallaLin(assoc, false, null, false);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Wait(assoc));
            Assert.False(YahooManager.needToSignIn());
            Assert.StartsWith("Y=v=1", YHttp.s_yCookie);
            Assert.Equal(YahooManager.YAHOO_MANAGER_OK, Run(Ticket.getTicket(31), yahoo, YahooManager.JOBID_WIDGET_SUBSCRIPTION_SYNC, true, javaNet.lang.Boolean.TRUE));
            WidgetManager.getInstance().registerWidgets(false);
            NavigationBar3.getInstance().notifyPanelChange();
            string names = "";
            foreach (var widget in WidgetManager.getInstance().getAllVisibleWidgetDescriptors())
            {
                names += widget.dispName + ",";
            }
            foreach (var name in new[] { "Home", "Mail", "News", "Weather", "Local", "Photos", "Gallery" })
            {
                Assert.Contains(name + ",", names);
            }
            Assert.Contains("api galleryservice", m_portal.Log);
            Assert.Contains("path /dgw/fr/assocygo", m_portal.Log);
        }

        [Fact]
        public void AnEnvelopeInErrorFailsTheFirstServerCall()
        {
            // RallaLin.ticketReturned shows the splash's "loading failed" text for this code
            m_portal.EnvelopeStatus = EnvelopeTags.INTERNAL_SERVER_ERROR_FIXED;
            Assert.Equal(Ticket.SERVER_FAILURE, Run(FirstServerCall(), RallaLin.s_rallalin.checkCreateAppCfgMgr(true), AppCfgMgr.JOB_ID_FIRST_SERVER_CALL, true, javaNet.lang.Boolean.TRUE));
            Assert.Null(StorageManager.getDataObject_NE(AppCfgMgr.STORE_RESDATA_CONFIGURATION_NAME));
            Assert.Contains("api initdata", m_portal.Log);
        }
    }
}
