/*
 * Tests WorkerThread's envelope round trip against an HttpListener bound to a free loopback port.
 * The constructor resets storage, stores an IMEI and points YHttp's host at that port. Serve
 * answers one request on a background thread: it hands the first service's content to a check and
 * replies with the chosen envelope status, service status and content, which Doc builds.
 * EchoManager writes a query and reads back the reply's first tag. Send queues it as a foreground
 * ticket and polls for the result, so each test can check how the reply's statuses map to the
 * ticket's result.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.util;
using Xunit;

namespace RallaLinNet.Tests
{
    // A test server on loopback answers the envelope of WorkerThread; the host setting points the
    // client at it. Storage is static, so this runs in the storage collection.
    [Collection("RallaLin storage")]
    public class WorkerThreadTests : IDisposable
    {
        /// <summary>
        /// Static, so every test instance of this class uses the same folder; the constructor's
        /// reset(true, true, false) starts each test on it again.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-wt-" + Guid.NewGuid().ToString("N"));
        readonly HttpListener m_listener = new HttpListener();
        readonly int m_port;
        /// <summary>
        /// The server runs on its own thread, where a thrown exception or failed Assert would not
        /// fail the test, so it is kept here and the tests assert it is null after joining.
        /// </summary>
        Exception m_serverError;

        public WorkerThreadTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000001");
            // Port 0 lets the system pick a free port; the probe is stopped at once so the
            // HttpListener can bind the same number.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_listener.Prefixes.Add("http://127.0.0.1:" + m_port + "/");
            m_listener.Start();
            YHttp.initialize();
            YHttp.setRallaLinHost("127.0.0.1:" + m_port);
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        // Serves one envelope: hands the request's service content to check and answers with
        // the given envelope status, service status and service content.
        Thread Serve(Action<byte[]> check, int envelopeStatus, int serviceStatus, byte[] content)
        {
            // Each call takes exactly one request (one GetContext); a test that needs several
            // answers starts Serve once per envelope.
            var t = new Thread(() =>
            {
              try
              {
                var ctx = m_listener.GetContext();
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                var p = new WbxmlParser();
                p.setInput(new javaNet.io.ByteArrayInputStream(body.ToArray()), null);
                string index = null;
                // Only the first service tag is checked, because of the index == null guard;
                // p.next() moves into its content, which getBytes hands over as raw bytes.
                while (p.next() != WbxmlParser.END_DOCUMENT)
                {
                    if (p.getEventType() == WbxmlParser.START_TAG && p.getName() == EnvelopeTags.service && index == null)
                    {
                        index = p.findAttributeValueString(EnvelopeTags.index);
                        Assert.Equal("echo", p.findAttributeValueString(EnvelopeTags.api));
                        p.next();
                        check(p.getBytes());
                    }
                }
                var os = new javaNet.io.ByteArrayOutputStream();
                var s = new WbxmlSerializer();
                s.setOutput(os, "UTF-8");
                s.startDocument("UTF-8", null);
                s.startTag(EnvelopeTags.envelope);
                s.attribute(EnvelopeTags.status, envelopeStatus);
                s.startTag(EnvelopeTags.service);
                // The request's index goes back unchanged, which is what ties this service reply
                // to the service it answers.
                s.attribute(EnvelopeTags.index, index);
                s.attribute(EnvelopeTags.api, "echo");
                s.attribute(EnvelopeTags.status, serviceStatus);
                s.bytes(content);
                s.endTag();
                s.endDocument();
                byte[] reply = os.toByteArray();
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.ContentLength64 = reply.Length;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
              }
              catch (Exception e)
              {
                  m_serverError = e;
              }
            });
            // A background thread still blocked in GetContext cannot keep the test process alive,
            // and Dispose closing the listener ends that wait.
            t.IsBackground = true;
            t.Start();
            return t;
        }

        /// <summary>
        /// Wraps whatever body writes inside a T_ALL_RESPONSE root, the shape
        /// processServiceResponse parses.
        /// </summary>
        static byte[] Doc(Action<WbxmlSerializer> body)
        {
            var os = new javaNet.io.ByteArrayOutputStream();
            var s = new WbxmlSerializer();
            s.setOutput(os, "UTF-8");
            s.startDocument("UTF-8", null);
            s.startTag(CodepageAll.T_ALL_RESPONSE);
            body(s);
            s.endDocument();
            return os.toByteArray();
        }

        // A manager as the others are written: a query in its request, the text of the reply's
        // first tag as its result; the reply's error tags throw through nextHandleErrors.
        class EchoManager : AbstractManager
        {
            public string m_reply;
            public EchoManager() : base("echo", "1.0") { }
            public override byte[] addServiceRequest(Ticket job)
            {
                var os = new javaNet.io.ByteArrayOutputStream();
                var s = new WbxmlSerializer();
                s.setOutput(os, "UTF-8");
                s.startDocument("UTF-8", null);
                // The text comes from jobParams[0], which Send sets to its text argument.
                s.stringTag(CodepageAll.T_ALL_QUERY, (string)job.jobParams[0]);
                s.endDocument();
                return os.toByteArray();
            }
            public override void processServiceResponse(Ticket job, string version, javaNet.io.InputStream response)
            {
                var p = new WbxmlParser();
                p.setInput(response, "UTF-8");
                // When the content holds an error tag, nothing is read and returnTicket is not
                // reached here, so m_reply stays null; the errors test relies on this.
                if (nextHandleErrors(p) == WbxmlParser.START_TAG)
                    m_reply = p.nextText();
                returnTicket(job, Ticket.DONE);
            }
            public override void startQuery(int type, WbxmlSerializer serializer) { }
            public override void startCommand(int type, WbxmlSerializer serializer) { }
            public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] p) { }
            public override void stateChanged(Ticket ticket, int status) { }
        }

        /// <summary>
        /// Keeps the last ticket Send made, so a test can read its result after Send has returned,
        /// once a later round has answered it.
        /// </summary>
        static Ticket s_lastTicket;

        static int Send(EchoManager manager, string text)
        {
            var ticket = s_lastTicket = Ticket.getTicket(1);
            // Clears LEGACY_PROCESS, as StartPathTests' Run does for envelope calls, so the job
            // goes out in the envelope.
            ticket.flags &= ~Ticket.LEGACY_PROCESS;
            ticket.manager = manager;
            ticket.jobParams = new object[] { text };
            WorkerThread.queueForegroundJob(ticket);
            // resultStatus stays -1 until the ticket is answered; the poll gives up after 200 ×
            // 100 ms = 20 s and then returns -1.
            for (int i = 0; i < 200 && ticket.resultStatus == -1; i++)
            {
                Thread.Sleep(100);
            }
            return ticket.resultStatus;
        }

        [Fact]
        public void ReplyOfTheServerReturnsTheTicket()
        {
            string query = null;
            // The check parses the request's service content and keeps the text of its first tag,
            // which should be "ping".
            var server = Serve(request =>
            {
                var q = new WbxmlParser();
                q.setInput(new javaNet.io.ByteArrayInputStream(request), null);
                q.next();
                query = q.nextText();
            }, EnvelopeTags.OK_FIXED, EnvelopeTags.OK_FIXED, Doc(s => s.stringTag(CodepageAll.T_ALL_RESULT, "pong")));

            var manager = new EchoManager();
            Assert.Equal(Ticket.DONE, Send(manager, "ping"));
            Assert.True(server.Join(5000));
            Assert.Null(m_serverError);
            Assert.Equal("ping", query);
            Assert.Equal("pong", manager.m_reply);
        }

        [Fact]
        public void ErrorsOfTheReplyReachTheTicket()
        {
            var manager = new EchoManager();
            // an error tag in the service content (temporary), a busy service, a failed envelope
            Serve(r => { }, EnvelopeTags.OK_FIXED, EnvelopeTags.OK_FIXED, Doc(s =>
            {
                s.startTag(CodepageAll.T_ALL_ERROR);
                s.attribute(CodepageAll.AN_ALL_CODE, CodepageAll.AV_ALL_TEMPORARY);
                s.text("later");
                s.endTag();
            }));
            // A service status of OK with an error tag coded temporary in the content still ends
            // as SERVER_BUSY.
            Assert.Equal(Ticket.SERVER_BUSY, Send(manager, "a"));
            // No join is needed between rounds: Send waits for its ticket, so the previous Serve
            // has already answered before the next one starts.
            Serve(r => { }, EnvelopeTags.OK_FIXED, EnvelopeTags.SERVICE_OVERLOAD_FIXED, Doc(s => { }));
            Assert.Equal(Ticket.SERVER_BUSY, Send(manager, "b"));
            Serve(r => { }, EnvelopeTags.INTERNAL_SERVER_ERROR_FIXED, EnvelopeTags.OK_FIXED, Doc(s => { }));
            // A failed envelope status wins over the OK service status and gives SERVER_FAILURE.
            Assert.Equal(Ticket.SERVER_FAILURE, Send(manager, "c"));
            Assert.Null(manager.m_reply);
        }

        [Fact]
        public void ARoundAgainAfterRejectedCookiesKeepsTheTicketsAnswer()
        {
            // the first envelope is refused for its cookies, the one sent again gets a busy service
            string token = YHttp.s_token;
            // The token is saved, cleared for this round and restored afterwards so later tests
            // keep it.
            YHttp.s_token = null;
            var server = new Thread(() =>
            {
                // The two answers are served in strict order: the second listener call starts only
                // after the first reply has gone out.
                Serve(r => { }, EnvelopeTags.AUTH_SUCCESS_FIXED, EnvelopeTags.OK_FIXED, Doc(s => { })).Join();
                Serve(r => { }, EnvelopeTags.OK_FIXED, EnvelopeTags.SERVICE_OVERLOAD_FIXED, Doc(s => { })).Join();
            });
            server.Start();
            // Send's own result is not used; the answer to the resent envelope reaches the same
            // ticket, read afterwards through s_lastTicket.
            Send(new EchoManager(), "a");
            Assert.True(server.Join(5000));
            // Waits up to 5 s for the worker to finish the resend before the ticket's status is
            // read.
            for (int i = 0; i < 50 && WorkerThread.hasWorkOrIsWorking(); i++)
            {
                Thread.Sleep(100);
            }
            YHttp.s_token = token;
            Assert.Null(m_serverError);
            Assert.Equal(Ticket.SERVER_BUSY, s_lastTicket.resultStatus);
        }

        [Fact]
        public void AnAnsweredTrackingBatchLetsTheNextOneGoOut()
        {
            // the stand-in answers every service of the envelope, the tracking batch with OK
            var portal = PortalServer.Portal.start(0);
            YHttp.setRallaLinHost("127.0.0.1:" + portal.Port);
            RallaLin.s_fullyStarted = true;
            // results reach their listeners through the queue run below; no key was pressed lately
            PhoneConstants.CallSeriallyWorkaround = true;
            com.yahoo.go.skinui.UITimerThread.s_lastActivity = 0;
            DataTracking.startup();
            new DataTracking().ticketReturned(null, 0, null);
            try
            {
                // Each round records a new page of the widget and sends an echo job, so a tracking
                // batch can leave in the same envelope.
                for (int page = 1; page <= 2; page++)
                {
                    DataTracking.newWidget("wt-test");
                    DataTracking.newPage("wt-test", page, null);
                    Send(new EchoManager(), "a");
                    for (int i = 0; i < 50 && WorkerThread.hasWorkOrIsWorking(); i++)
                        Thread.Sleep(100);
                    // Runs the queued result tasks, so DataTracking learns its batch was answered
                    // before the next round; without this the second batch would not go out.
                    RallaLin.doCallSerially();
                }
            }
            finally
            {
                RallaLin.s_fullyStarted = false;
                PhoneConstants.CallSeriallyWorkaround = false;
                portal.stop();
            }
            // Two data_tracking services in the log show the second batch was sent after the first
            // was answered.
            Assert.Equal(2, portal.Log.FindAll(l => l == "api data_tracking").Count);
        }
    }
}
