// Stand-in for the device-side Interop.dll's GetHTTPFileSSL: an HTTPS GET made by the device's
// own HTTP stack. stubs/native/javax_net.c forwards the call here; the request is made with
// HttpWebRequest (certificates checked as usual). As on the device, the body fills the caller's
// buffer up to its size, the status code and the response headers ("Key: value" lines joined by
// CRLF) come back as text in the caller's buffers; an HTTP error status is a response too.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace WinCE.Native
{
	public static class HttpsGet
	{
		// Writes s as UTF-8 into buf (capacity bytes, terminated).
		static void Put(string s, IntPtr buf, int capacity)
		{
			if (buf == IntPtr.Zero || capacity <= 0)
				return;
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			int n = Math.Min(bytes.Length, capacity - 1);
			Marshal.Copy(bytes, 0, buf, n);
			Marshal.WriteByte(buf, n, 0);
		}

		// 0 when a response came (its status may be an error), 1 when none could be had.
		public static int Get(IntPtr url, IntPtr headers, IntPtr dest, int destSize, IntPtr written,
			IntPtr status, int statusSize, IntPtr outHeaders, int outHeadersSize)
		{
			if (written != IntPtr.Zero)
				Marshal.WriteInt32(written, 0);
			HttpWebResponse response = null;
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Marshal.PtrToStringAnsi(url));
				request.Method = "GET";
				string lines = Marshal.PtrToStringAnsi(headers) ?? "";
				foreach (string line in lines.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					int colon = line.IndexOf(':');
					if (colon <= 0)
						continue;
					string name = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
					if (String.Compare(name, "User-Agent", true) == 0)
						request.UserAgent = value;
					else if (String.Compare(name, "Accept", true) == 0)
						request.Accept = value;
					else
						request.Headers[name] = value;
				}
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e)
				{
					response = e.Response as HttpWebResponse;
					if (response == null)
						return 1;
				}
				Put(((int)response.StatusCode).ToString(), status, statusSize);
				StringBuilder sb = new StringBuilder();
				foreach (string key in response.Headers.AllKeys)
				{
					if (sb.Length > 0)
						sb.Append("\r\n");
					sb.Append(key).Append(": ").Append(response.Headers[key]);
				}
				Put(sb.ToString(), outHeaders, outHeadersSize);
				int total = 0;
				byte[] chunk = new byte[4096];
				using (Stream body = response.GetResponseStream())
				{
					int n;
					while (total < destSize && (n = body.Read(chunk, 0, Math.Min(chunk.Length, destSize - total))) > 0)
					{
						Marshal.Copy(chunk, 0, new IntPtr(dest.ToInt64() + total), n);
						total += n;
					}
				}
				if (written != IntPtr.Zero)
					Marshal.WriteInt32(written, total);
				return 0;
			}
			catch (Exception)
			{
				return 1;
			}
			finally
			{
				if (response != null)
					response.Close();
			}
		}
	}
}
