/*
 * Tests for the HTTP worker pool, the UDP push client and the notification flags, run against a
 * loopback HttpListener or UdpClient. Each test gets a fresh instance whose constructor clears
 * storage and stores the device identifier that the UDP registration sends. The worker pool, the
 * busy-pool switch and the notification flags are static, so every test that sets them clears them
 * again, in a finally block where a failure could skip it.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.util;
using Xunit;

namespace RallaLinNet.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel, so classes that share the static
    /// storage cannot overlap.
    /// </summary>
    [Collection("RallaLin storage")]
    public class NetTests
    {
        /// <summary>
        /// Static, so every test of this class shares one directory; the GUID keeps separate runs
        /// apart.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-net-" + Guid.NewGuid().ToString("N"));

        public NetTests()
        {
            // The variable is set before any StorageManager call, so the calls below already see
            // this directory.
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            // UdpPushRegistersAndDeliversNotifications expects YHttp.getImei() to return this
            // stored value.
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000001");
        }

        [Fact]
        public void WorkerSendsTheRequestAndReadsStatusHeadersAndBody()
        {
            // Binding to port 0 lets the OS choose a free port; the listener is stopped so
            // HttpListener can take that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string received = null;
            // The thread serves exactly one request, because GetContext blocks until it arrives.
            var server = new Thread(() =>
            {
                var ctx = listener.GetContext();
                // Records "method body header"; the expected "POST ab t" shows that only two of
                // the three body bytes are sent.
                received = ctx.Request.HttpMethod + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd() + " " + ctx.Request.Headers["X-Test"];
                ctx.Response.StatusCode = 404;
                ctx.Response.AddHeader("X-YStatus", "404");
                var b = System.Text.Encoding.ASCII.GetBytes("gone");
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            });
            server.Start();
            try
            {
                HttpWorker.init();
                var worker = HttpWorker.aquireWorker(new YHttp(), false, null);
                var headers = new javaNet.util.Hashtable();
                headers.put("X-Test", "t");
                // Length 2 limits the body to the first two bytes of "abc", so the server reads
                // "ab".
                worker.openAndInitHttp("http://127.0.0.1:" + port + "/x", new javaNet.io.ByteArrayInputStream(new byte[] { (byte)'a', (byte)'b', (byte)'c' }), 2, headers);
                var response = new javaNet.util.Hashtable();
                // bundle[0] holds the status and bundle[3] the body stream. The response headers
                // land in the table under lowercase keys: the header sent as "X-YStatus" is found
                // as "x-ystatus".
                object[] bundle = worker.startRequest(response);
                Assert.Equal(404, ((javaNet.lang.Integer)bundle[0]).intValue());
                Assert.Equal("404", response.get("x-ystatus"));
                var buf = new byte[10];
                // Asks for up to 10 bytes and gets 4, the length of "gone".
                Assert.Equal(4, worker.doRead((javaNet.io.InputStream)bundle[3], buf, 0, 10, true));
                HttpWorker.releaseWorker(worker, (javaNet.io.InputStream)bundle[3]);
                // Joining before reading received ensures the server thread has finished writing
                // it.
                Assert.True(server.Join(5000));
                Assert.Equal("POST ab t", received);
            }
            finally
            {
                // Closing in finally frees the port even when an assertion fails.
                listener.Close();
            }
        }

        [Fact]
        public void BusyPoolAndCancelEndTheRequest()
        {
            HttpWorker.init();
            var http = new YHttp();
            // Static switch: it is reset in finally so later tests get a working pool.
            HttpWorker.s_simulatePoolBusy = true;
            try
            {
                Assert.Null(HttpWorker.aquireWorker(http, true, null));
                // After cancelLastRequest, the next acquire on this YHttp returns null without
                // waiting.
                http.cancelLastRequest(false);
                Assert.Null(HttpWorker.aquireWorker(http, false, null)); // canceled: no 30 s wait
            }
            finally
            {
                HttpWorker.s_simulatePoolBusy = false;
            }
            // Once the switch is off, the same YHttp gets a worker again.
            var worker = HttpWorker.aquireWorker(http, false, null);
            // A canceled worker throws TRANSFER_CANCELED from openAndInitHttp, so the unused port
            // 1 is never contacted.
            worker.cancel();
            var e = Assert.Throws<YHttpException>(() => worker.openAndInitHttp("http://127.0.0.1:1/", null, -1, new javaNet.util.Hashtable()));
            Assert.Equal(YHttpException.TRANSFER_CANCELED, e.getRespCode());
            HttpWorker.releaseWorker(worker, null);
        }

        [Fact]
        public void UdpPushRegistersAndDeliversNotifications()
        {
            // the UDP server named by provisioning, here on loopback
            var server = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // Receive throws after 5 s instead of blocking the test forever.
            server.Client.ReceiveTimeout = 5000;
            YHttp.initialize();
            // The OS-chosen port of the server is read back and written as host:port after
            // initialize.
            YHttp.s_udp_url = "127.0.0.1:" + ((IPEndPoint)server.Client.LocalEndPoint).Port;
            try
            {
                YUDP.startUDP();
                var client = new IPEndPoint(IPAddress.Any, 0);
                // The first datagram after startUDP holds the identifier as UTF-8 text; Receive
                // also fills client with the address to reply to.
                Assert.Equal(YHttp.getImei(), System.Text.Encoding.UTF8.GetString(server.Receive(ref client)));
                // The first two bytes become the sequence number, low byte first, and "02" is a
                // hex flag word for word 0.
                byte[] packet = { 0x05, 0x01, (byte)'0', (byte)'2' };
                server.Send(packet, packet.Length, client);
                // Delivery happens on another thread, so the test polls up to 50 × 100 ms = 5 s.
                for (int i = 0; i < 50 && !NotificationManager.isNotified(2, 0); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.True(NotificationManager.isNotified(2, 0));
                // 0x05 is the low byte and 0x01 the high byte, so 0x0105.
                Assert.Equal(0x0105, NotificationManager.udpSeq);
            }
            finally
            {
                // The socket and the flag are cleared so later tests start with no UDP client and
                // no flag set.
                YUDP.udpClose();
                NotificationManager.unsetNotification(2, 0);
                server.Close();
            }
        }

        [Fact]
        public void NotificationsComeAsHexFlagWords()
        {
            // Each two hex digits form one word: "0204" sets value 2 in word 0 and value 4 in word
            // 1.
            NotificationManager.setNotification("0204", false);
            Assert.True(NotificationManager.isNotified(2, 0));
            Assert.True(NotificationManager.isNotified(4, 1));
            NotificationManager.unsetNotification(2, 0);
            Assert.False(NotificationManager.isNotified(2, 0));
            // "zz" is not hex and sets no flag.
            NotificationManager.setNotification("zz", false);
            Assert.False(NotificationManager.isNotified(0xFF, 0));
            NotificationManager.unsetNotification(4, 1);

            // the alerts request acknowledges the UDP sequence number, low byte first
            NotificationManager.udpSeq = 0x1234;
            var p = new WbxmlParser();
            p.setInput(new javaNet.io.ByteArrayInputStream(NotificationManager.getServiceRequest()), null);
            Assert.Equal(WbxmlParser.START_TAG, p.next());
            // 0x1234 is written with its low byte 0x34 first, then 0x12, giving "3412".
            Assert.Equal("3412", p.findAttributeValueString(CodepageAll.AN_ALL_ACKNOTIFICATION));

            // the alerts reply sets the flags of its notification attributes
            var os = new javaNet.io.ByteArrayOutputStream();
            var s = new WbxmlSerializer();
            s.setOutput(os, null);
            s.startDocument(null, null);
            s.startTag(CodepageAll.T_ALL_RESPONSE);
            s.attribute(CodepageAll.AN_ALL_NOTIFICATION, "0200");
            s.endDocument();
            NotificationManager.processServiceResponse(new javaNet.io.ByteArrayInputStream(os.toByteArray()));
            Assert.True(NotificationManager.isNotified(2, 0));
            NotificationManager.unsetNotification(2, 0);
        }
    }
}
