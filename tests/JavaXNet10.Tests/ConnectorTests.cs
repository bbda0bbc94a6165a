/*
 * Tests for Connector.open, run against a loopback HTTP server and a temporary folder.
 * LoopbackServer is an xUnit class fixture, so every test in ConnectorTests shares one server,
 * which is disposed after the last of them. The server picks a free port, then answers requests on
 * a background thread until its listener is closed. Each test opens a URL through Connector.open
 * and casts the result to HttpConnection or FileConnection. Response bodies are read through
 * ReadAll.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using javaNet.io;
using javax.microedition.io;
using javax.microedition.io.file;

namespace JavaXNet10.Tests
{
	/// <summary>
	/// A loopback HTTP server: /page answers a fixed page, /agent the request's user agent, /echo
	/// sends the request body back, anything else is 404.
	/// </summary>
	public class LoopbackServer : IDisposable
	{
		HttpListener _listener = new HttpListener();
		public string Url;

		public LoopbackServer()
		{
			// Binding to port 0 lets the system choose a free port. Stopping the probe right away
			// gives that port back for HttpListener to take.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			// A background thread does not keep the test process alive once the tests end.
			Thread t = new Thread(Serve);
			t.IsBackground = true;
			t.Start();
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					// GetContext blocks until a request arrives. After Dispose closes the listener
					// it throws, and the empty catch then ends the loop.
					HttpListenerContext c = _listener.GetContext();
					byte[] body;
					if (c.Request.Url.AbsolutePath == "/page")
					{
						c.Response.AddHeader("X-Test", "yes");
						body = Encoding.UTF8.GetBytes("<html>hello</html>");
					}
					else if (c.Request.Url.AbsolutePath == "/agent")
					{
						body = Encoding.UTF8.GetBytes(c.Request.UserAgent);
					}
					else if (c.Request.Url.AbsolutePath == "/echo")
					{
						MemoryStream ms = new MemoryStream();
						c.Request.InputStream.CopyTo(ms);
						body = ms.ToArray();
					}
					else
					{
						c.Response.StatusCode = 404;
						body = new byte[0];
					}
					// The body length is set before the write, so the client gets an explicit
					// length even for an empty 404 body.
					c.Response.ContentLength64 = body.Length;
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}

	public class ConnectorTests : IClassFixture<LoopbackServer>
	{
		LoopbackServer _server;

		public ConnectorTests(LoopbackServer server)
		{
			_server = server;
		}

		static string ReadAll(InputStream s)
		{
			MemoryStream ms = new MemoryStream();
			// The four-byte buffer forces several passes: the 18-byte page arrives as reads of 4,
			// 4, 4, 4 and 2. The loop stops when read returns 0 or -1.
			byte[] b = new byte[4];
			int n;
			while ((n = s.read(b, 0, b.Length)) > 0)
				ms.Write(b, 0, n);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		[Fact]
		public void PageIsFetchedThroughConnectorOpen()
		{
			HttpConnection c = (HttpConnection)Connector.open(_server.Url + "page");
			Assert.Equal(HttpConnection.HTTP_OK, c.getResponseCode());
			Assert.Equal("yes", c.getHeaderField("X-Test"));
			InputStream s = c.openInputStream();
			Assert.Equal("<html>hello</html>", ReadAll(s));
			s.close();
			c.close();
		}

		[Fact]
		public void DataStreamsGoBothWaysOverHttp()
		{
			HttpConnection c = (HttpConnection)Connector.open(_server.Url + "echo");
			// The method is set before the output stream is opened. writeUTF sends a two-byte
			// length and then the text, and /echo returns those bytes unchanged, so readUTF
			// decodes "ping" again.
			c.setRequestMethod(HttpConnection.POST);
			DataOutputStream o = c.openDataOutputStream();
			o.writeUTF("ping");
			o.close();
			DataInputStream i = c.openDataInputStream();
			Assert.Equal("ping", i.readUTF());
			c.close();

			// The static openDataInputStream reads the URL without handing back a connection.
			// ReadAll accepts it because it is an InputStream.
			DataInputStream page = Connector.openDataInputStream(_server.Url + "page");
			Assert.Equal("<html>hello</html>", ReadAll(page));
		}

		[Fact]
		public void UserAgentSetAsRequestPropertyIsSent()
		{
			HttpConnection c = (HttpConnection)Connector.open(_server.Url + "agent");
			c.setRequestProperty("User-Agent", "Example/1.0");
			InputStream s = c.openInputStream();
			Assert.Equal("Example/1.0", ReadAll(s));
			c.close();
		}

		[Fact]
		public void ErrorStatusIsReportedAndRefusedConnectionThrows()
		{
			HttpConnection c = (HttpConnection)Connector.open(_server.Url + "missing");
			Assert.Equal(HttpConnection.HTTP_NOT_FOUND, c.getResponseCode());
			c.close();

			// The same probe trick leaves a port with nothing listening. Connector.open still
			// returns a connection, and the failure shows only at getResponseCode, as an
			// IOException.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpConnection refused = (HttpConnection)Connector.open("http://127.0.0.1:" + port + "/");
			Assert.Throws<IOException>(() => refused.getResponseCode());
		}

		[Fact]
		public void FileUrlReachesOneFileForEveryCall()
		{
			// A GUID in the folder name gives each run its own folder.
			string dir = Path.Combine(Path.GetTempPath(), "fc-" + Guid.NewGuid().ToString("N"));
			string url = "file://" + dir;
			try
			{
				// The trailing slash names the folder itself, which mkdir creates.
				FileConnection folder = (FileConnection)Connector.open(url + "/");
				folder.mkdir();
				Assert.True(Directory.Exists(dir));
				FileConnection f = (FileConnection)Connector.open(url + "/a.txt");
				OutputStream o = f.openOutputStream();
				o.write(new byte[] { 1, 2, 3 }, 0, 3);
				o.close();
				Assert.True(f.exists());
				Assert.Equal(3, f.fileSize());
				Assert.Equal("a.txt", folder.list().nextElement());
				// rename takes a bare name in the same folder; the renamed file is reached through
				// a new connection.
				f.rename("b.txt");
				FileConnection renamed = (FileConnection)Connector.open(url + "/b.txt");
				Assert.True(renamed.exists());
				renamed.delete();
				Assert.False(folder.list().hasMoreElements());
			}
			finally
			{
				// The folder is removed recursively even when an assertion has failed.
				if (Directory.Exists(dir))
					Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ShortUrlsAreHttpConnections()
		{
			// Only the type of the returned connection is checked, here for a one-letter host.
			Assert.IsAssignableFrom<HttpConnection>(Connector.open("http://a/"));
		}
	}
}
