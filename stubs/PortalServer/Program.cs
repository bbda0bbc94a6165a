// Stand-in for the lost server of 007_comyahoogo (RallaLinNet). It listens on 127.0.0.1 at the
// port of the setting PORTAL_PORT and is the client's HTTP proxy (the client runs with
// http_proxy=http://127.0.0.1:<port>), so a request for <name>.portal.example arrives here with the
// absolute URL in its request line. It reads the requests off a TcpListener, routes them by path
// and, for the multi-service envelope (/dgw/ms) and the legacy single-service requests
// (/dgw?apptype=...), by the service's api name, and answers from the files in data/.
//
// A service is one file of this folder. It declares a class with static methods marked
//   [Api("name", ...)]   static byte[] M(ServiceCall call)  - the content of the reply of one envelope
//                                                              service or legacy request of that api
//   [Path("/dgw/x")]     static Reply M(Request request)    - a plain endpoint; a path ending in '/'
//                                                              takes every path below it
// and is found by reflection at start: no other file changes (see Call.cs for what they get).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			string port = Environment.GetEnvironmentVariable("PORTAL_PORT");
			if (port == null)
			{
				Console.Error.WriteLine("PortalServer: set PORTAL_PORT to the port to listen on (127.0.0.1)");
				Environment.Exit(2);
			}
			Portal portal = Portal.start(int.Parse(port));
			Console.WriteLine("PortalServer: listening on 127.0.0.1:" + portal.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>The listener, the routing and the envelope.</summary>
	public class Portal
	{
		private static Dictionary<string, MethodInfo> s_apis;
		private static Dictionary<string, MethodInfo> s_paths;

		private TcpListener m_listener;

		/// <summary>The port listened on.</summary>
		public int Port;

		/// <summary>Status of every envelope answered; a test may set another (e.g. an error).</summary>
		public int EnvelopeStatus = EnvelopeTags.OK_FIXED;

		/// <summary>One line per request answered: "api &lt;name&gt;" or "path &lt;path&gt;".</summary>
		public List<string> Log = new List<string>();

		/// <summary>Starts listening on 127.0.0.1 at the port (0: a free one).</summary>
		public static Portal start(int port)
		{
			register();
			Portal portal = new Portal();
			portal.m_listener = new TcpListener(IPAddress.Loopback, port);
			portal.m_listener.Start();
			portal.Port = ((IPEndPoint) portal.m_listener.LocalEndpoint).Port;
			Thread accept = new Thread(portal.acceptLoop);
			accept.IsBackground = true;
			accept.Start();
			return portal;
		}

		public void stop()
		{
			m_listener.Stop();
		}

		/// <summary>Finds the services and endpoints of every file of this program.</summary>
		private static void register()
		{
			if (s_apis != null)
			{
				return;
			}
			Dictionary<string, MethodInfo> apis = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, MethodInfo> paths = new Dictionary<string, MethodInfo>();
			foreach (Type type in typeof(Portal).Assembly.GetTypes())
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					foreach (ApiAttribute api in method.GetCustomAttributes(typeof(ApiAttribute), false))
					{
						foreach (string name in api.Names)
						{
							apis.Add(name, method);
						}
					}
					foreach (PathAttribute path in method.GetCustomAttributes(typeof(PathAttribute), false))
					{
						paths.Add(path.Path, method);
					}
				}
			}
			s_paths = paths;
			s_apis = apis;
		}

		private void acceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = m_listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return; // stopped
				}
				Thread t = new Thread(() => serve(client));
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>Answers the requests of one connection until the client closes it.</summary>
		private void serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					Stream stream = client.GetStream();
					Request request;
					while ((request = Request.read(stream)) != null)
					{
						Reply reply;
						try
						{
							reply = answer(request);
						}
						catch (Exception e)
						{
							Console.Error.WriteLine("PortalServer: " + request.Path + ": " + e);
							reply = new Reply(500, Encoding.UTF8.GetBytes(e.Message));
						}
						reply.write(stream);
						if ("close".Equals(request.header("Connection"), StringComparison.OrdinalIgnoreCase))
						{
							break;
						}
					}
				}
				catch (IOException)
				{
				}
			}
		}

		private Reply answer(Request request)
		{
			if (request.Path == "/dgw/ms")
			{
				byte[] envelope = answerEnvelope(request);
				if (envelope == null)
				{
					// a service disabled for the account (Provision.disabledServices)
					Reply disabled = new Reply(200, null);
					disabled.Headers["x-ystatus"] = com.yahoo.go.net.YHttp.XY_SERVICE_DISABLED.ToString();
					return disabled;
				}
				return new Reply(200, envelope);
			}
			string apptype = request.param("apptype");
			if (request.Path == "/dgw" && apptype != null)
			{
				ServiceCall call = new ServiceCall(request, apptype, request.param("appver"), request.Body, true);
				note("api " + apptype);
				byte[] content = callService(call);
				return call.Status == EnvelopeTags.OK_FIXED ? new Reply(200, content) : new Reply(503, content);
			}
			// the path itself, else the longest registered folder ('/' at its end) above it
			MethodInfo method;
			if (!s_paths.TryGetValue(request.Path, out method))
			{
				string found = "";
				foreach (KeyValuePair<string, MethodInfo> path in s_paths)
				{
					if (path.Key.EndsWith("/") && request.Path.StartsWith(path.Key) && path.Key.Length > found.Length)
					{
						found = path.Key;
						method = path.Value;
					}
				}
			}
			note("path " + request.Path);
			if (method == null)
			{
				return new Reply(404, Encoding.UTF8.GetBytes("No such page: " + request.Path));
			}
			return (Reply) method.Invoke(null, new object[] { request });
		}

		/// <summary>
		/// Reads the envelope as WorkerThread writes it (meta entries, one service per ticket with
		/// its request as opaque content) and answers it as WorkerThread reads it: the envelope's
		/// status, the meta entries the services set, one service per service asked with its index,
		/// api, version, status and the reply as opaque content; null when it asks a service disabled
		/// for the device's account.
		/// </summary>
		private byte[] answerEnvelope(Request request)
		{
			WbxmlParser p = Wbxml.parser(request.Body);
			Dictionary<int, string> meta = new Dictionary<int, string>();
			List<ServiceCall> calls = new List<ServiceCall>();
			int type;
			while ((type = p.next()) != WbxmlParser.END_DOCUMENT)
			{
				if (type != WbxmlParser.START_TAG)
				{
					continue;
				}
				if (p.getName() == EnvelopeTags.metaEntry)
				{
					int code = p.findAttributeValue(EnvelopeTags.code);
					string text = p.nextText();
					if (code >= 0)
					{
						meta[code] = text;
					}
				}
				else if (p.getName() == EnvelopeTags.service)
				{
					ServiceCall call = new ServiceCall(request, p.findAttributeValueString(EnvelopeTags.api), p.findAttributeValueString(EnvelopeTags.api_version), null, false);
					call.Index = p.findAttributeValueString(EnvelopeTags.index);
					note("api " + call.Api);
					call.Meta = meta;
					if (p.next() == WbxmlParser.OPAQUE)
					{
						call.Content = p.getBytes();
					}
					calls.Add(call);
				}
			}

			// (the calls share the envelope's meta entries, so its cookie names one account)
			string disabled = calls.Count == 0 ? null : Provision.disabledServices(Accounts.portalId(calls[0]));
			if (disabled != null && calls.Exists(c => Array.IndexOf(disabled.Split(','), c.Api) != -1))
			{
				return null;
			}

			javaNet.io.ByteArrayOutputStream os = new javaNet.io.ByteArrayOutputStream();
			WbxmlSerializer s = new WbxmlSerializer();
			s.setOutput(os, "UTF-8");
			s.startDocument("UTF-8", null);
			s.startTag(EnvelopeTags.envelope);
			s.attribute(EnvelopeTags.status, EnvelopeStatus);
			if (EnvelopeStatus == EnvelopeTags.OK_FIXED)
			{
				List<byte[]> replies = new List<byte[]>();
				Dictionary<int, string> replyMeta = new Dictionary<int, string>();
				foreach (ServiceCall call in calls)
				{
					call.ReplyMeta = replyMeta;
					replies.Add(callService(call));
				}
				if (replyMeta.Count > 0)
				{
					s.startTag(EnvelopeTags.meta);
					foreach (KeyValuePair<int, string> entry in replyMeta)
					{
						s.startTag(EnvelopeTags.metaEntry);
						s.attribute(EnvelopeTags.code, entry.Key);
						s.text(entry.Value);
						s.endTag();
					}
					s.endTag();
				}
				for (int i = 0; i < calls.Count; i++)
				{
					s.startTag(EnvelopeTags.service);
					s.attribute(EnvelopeTags.index, calls[i].Index);
					s.attribute(EnvelopeTags.api, calls[i].Api);
					if (calls[i].ApiVersion != null)
					{
						s.attribute(EnvelopeTags.api_version, calls[i].ApiVersion);
					}
					s.attribute(EnvelopeTags.status, calls[i].Status);
					if (replies[i] != null)
					{
						s.bytes(replies[i]);
					}
					s.endTag();
				}
			}
			s.endTag();
			s.endDocument();
			return os.toByteArray();
		}

		private void note(string line)
		{
			lock (Log)
			{
				Log.Add(line);
			}
			Console.WriteLine("PortalServer: " + line);
		}

		/// <summary>Hands the call to the service of its api; none: the service is not available.</summary>
		private byte[] callService(ServiceCall call)
		{
			MethodInfo method;
			if (call.Api == null || !s_apis.TryGetValue(call.Api, out method))
			{
				Console.Error.WriteLine("PortalServer: no service " + call.Api);
				call.Status = EnvelopeTags.SERVICE_NOT_AVAIL_FIXED;
				return null;
			}
			try
			{
				return (byte[]) method.Invoke(null, new object[] { call });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("PortalServer: " + call.Api + ": " + e.InnerException);
				call.Status = EnvelopeTags.INVALID_MSG_FIXED;
				return null;
			}
		}
	}
}
