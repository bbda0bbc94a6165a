// Stand-in for the lost server of 007_comyahoogo: what a service file of it gets to work with (the
// request, the call of one service, the reply, the data files, blank images, the WBXML codec).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;

namespace PortalServer
{
	/// <summary>Marks a static method byte[] M(ServiceCall) as the service of these api names.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ApiAttribute : Attribute
	{
		public string[] Names;
		public ApiAttribute(params string[] names)
		{
			Names = names;
		}
	}

	/// <summary>Marks a static method Reply M(Request) as the page of a path ('/' at its end: and below).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class PathAttribute : Attribute
	{
		public string Path;
		public PathAttribute(string path)
		{
			Path = path;
		}
	}

	/// <summary>One HTTP request as it came to the proxy.</summary>
	public class Request
	{
		public string Method;
		/// <summary>The URL of the request line (absolute when it came as a proxy request).</summary>
		public string Url;
		public string Host;
		public string Path;
		public Dictionary<string, string> Query = new Dictionary<string, string>();
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];

		/// <summary>A query parameter, or null.</summary>
		public string param(string name)
		{
			string value;
			return Query.TryGetValue(name, out value) ? value : null;
		}

		public string header(string name)
		{
			string value;
			return Headers.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>The device the client names (i= on the envelope, imei= elsewhere).</summary>
		public string DeviceId
		{
			get { return param("i") ?? param("imei"); }
		}

		/// <summary>Reads the next request of a connection; null when the client closed it.</summary>
		public static Request read(Stream stream)
		{
			string line = readLine(stream);
			while (line != null && line.Length == 0)
			{
				line = readLine(stream);
			}
			if (line == null)
			{
				return null;
			}
			string[] parts = line.Split(' ');
			Request r = new Request();
			r.Method = parts[0];
			r.Url = parts[1];
			while ((line = readLine(stream)) != null && line.Length > 0)
			{
				int colon = line.IndexOf(':');
				if (colon > 0)
				{
					r.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}
			string target = r.Url;
			if (target.StartsWith("http://") || target.StartsWith("https://"))
			{
				Uri uri = new Uri(target);
				r.Host = uri.Host;
				target = uri.PathAndQuery;
			}
			else
			{
				r.Host = r.header("Host");
			}
			int q = target.IndexOf('?');
			r.Path = q < 0 ? target : target.Substring(0, q);
			if (q >= 0)
			{
				r.Query = parseQuery(target.Substring(q + 1));
			}
			if ("100-continue".Equals(r.header("Expect"), StringComparison.OrdinalIgnoreCase))
			{
				byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
				stream.Write(go, 0, go.Length);
			}
			int length = 0;
			if (r.header("Content-Length") != null)
			{
				length = int.Parse(r.header("Content-Length"));
			}
			r.Body = new byte[length];
			for (int read = 0, n; read < length; read += n)
			{
				n = stream.Read(r.Body, read, length - read);
				if (n <= 0)
				{
					throw new IOException("request body cut off");
				}
			}
			return r;
		}

		/// <summary>name=value pairs divided by '&amp;', URL-decoded; the first of a name wins.</summary>
		public static Dictionary<string, string> parseQuery(string query)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string pair in query.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string name = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
				string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
				if (!result.ContainsKey(name))
				{
					result[name] = value;
				}
			}
			return result;
		}

		private static string readLine(Stream stream)
		{
			StringBuilder sb = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != -1 && b != '\n')
			{
				if (b != '\r')
				{
					sb.Append((char) b);
				}
			}
			return b == -1 && sb.Length == 0 ? null : sb.ToString();
		}
	}

	/// <summary>An HTTP answer.</summary>
	public class Reply
	{
		public int Status;
		public string ContentType = "application/octet-stream";
		public byte[] Body;
		public Dictionary<string, string> Headers = new Dictionary<string, string>();

		public Reply(int status, byte[] body)
		{
			Status = status;
			Body = body ?? new byte[0];
		}

		/// <summary>A plain text page, lines divided by '\n'.</summary>
		public static Reply text(string text)
		{
			Reply reply = new Reply(200, Encoding.UTF8.GetBytes(text));
			reply.ContentType = "text/plain; charset=utf-8";
			return reply;
		}

		public void write(Stream stream)
		{
			StringBuilder head = new StringBuilder();
			head.Append("HTTP/1.1 ").Append(Status).Append(Status == 200 ? " OK" : " Error").Append("\r\n");
			head.Append("Content-Type: ").Append(ContentType).Append("\r\n");
			head.Append("Content-Length: ").Append(Body.Length).Append("\r\n");
			foreach (KeyValuePair<string, string> h in Headers)
			{
				head.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
			}
			head.Append("\r\n");
			byte[] bytes = Encoding.ASCII.GetBytes(head.ToString());
			stream.Write(bytes, 0, bytes.Length);
			stream.Write(Body, 0, Body.Length);
			stream.Flush();
		}
	}

	/// <summary>One service of an envelope, or one legacy request, handed to its service.</summary>
	public class ServiceCall
	{
		public Request Request;
		public string Api;
		public string ApiVersion;
		/// <summary>The request content of the service (a legacy request: its body).</summary>
		public byte[] Content;
		/// <summary>True for a legacy single-service request (/dgw?apptype=...).</summary>
		public bool Legacy;
		/// <summary>The envelope's meta entries by code (YHttp.META_TYPE_*); empty for legacy.</summary>
		public Dictionary<int, string> Meta = new Dictionary<int, string>();
		/// <summary>Meta entries to send back in the envelope (e.g. cookies).</summary>
		public Dictionary<int, string> ReplyMeta = new Dictionary<int, string>();
		/// <summary>Status of the reply (EnvelopeTags status values); OK unless the service sets another.</summary>
		public int Status = EnvelopeTags.OK_FIXED;
		internal string Index;

		public ServiceCall(Request request, string api, string apiVersion, byte[] content, bool legacy)
		{
			Request = request;
			Api = api;
			ApiVersion = apiVersion;
			Content = content;
			Legacy = legacy;
		}

		public string DeviceId
		{
			get
			{
				string id;
				return Request.DeviceId ?? (Meta.TryGetValue(YHttpMeta.IMEI, out id) ? id : null);
			}
		}

		/// <summary>The content read as a URL query (how the config services send their request).</summary>
		public Dictionary<string, string> contentQuery()
		{
			return Request.parseQuery(Content == null ? "" : Encoding.UTF8.GetString(Content));
		}

		/// <summary>A parser over the content (a WBXML request).</summary>
		public WbxmlParser parser()
		{
			return Wbxml.parser(Content ?? new byte[0]);
		}
	}

	/// <summary>The meta entry codes of the client (YHttp.META_TYPE_*).</summary>
	public static class YHttpMeta
	{
		public const int IMEI = com.yahoo.go.net.YHttp.META_TYPE_IMEI;
	}

	/// <summary>The client's WBXML codec, for the services.</summary>
	public static class Wbxml
	{
		public static WbxmlParser parser(byte[] data)
		{
			WbxmlParser p = new WbxmlParser();
			p.setInput(new javaNet.io.ByteArrayInputStream(data), "UTF-8");
			return p;
		}

		/// <summary>A document (with header) written by body.</summary>
		public static byte[] document(Action<WbxmlSerializer> body)
		{
			javaNet.io.ByteArrayOutputStream os = new javaNet.io.ByteArrayOutputStream();
			WbxmlSerializer s = new WbxmlSerializer();
			s.setOutput(os, "UTF-8");
			s.startDocument("UTF-8", null);
			body(s);
			s.endDocument();
			return os.toByteArray();
		}
	}

	/// <summary>The data files of the stand-in (data/ beside the program).</summary>
	public static class Data
	{
		public static string Dir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

		public static string path(string name)
		{
			return System.IO.Path.Combine(Dir, name);
		}

		/// <summary>The lines of a data file, without blank lines and lines starting with '#'.</summary>
		public static List<string> lines(string name)
		{
			List<string> result = new List<string>();
			foreach (string line in File.ReadAllLines(path(name), Encoding.UTF8))
			{
				if (line.Trim().Length > 0 && !line.StartsWith("#"))
				{
					result.Add(line);
				}
			}
			return result;
		}

		/// <summary>The lines of a data file split at tabs.</summary>
		public static List<string[]> records(string name)
		{
			List<string[]> result = new List<string[]>();
			foreach (string line in lines(name))
			{
				result.Add(line.Split('\t'));
			}
			return result;
		}
	}

	/// <summary>Missing art: blank placeholders of the size asked.</summary>
	public static class Images
	{
		/// <summary>A PNG of w x h pixels in one plain grey.</summary>
		public static byte[] blank(int w, int h)
		{
			using (Bitmap bitmap = new Bitmap(Math.Max(w, 1), Math.Max(h, 1), PixelFormat.Format24bppRgb))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (MemoryStream ms = new MemoryStream())
			{
				g.Clear(Color.FromArgb(0x80, 0x80, 0x80));
				bitmap.Save(ms, ImageFormat.Png);
				return ms.ToArray();
			}
		}
	}
}
