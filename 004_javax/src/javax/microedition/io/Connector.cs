/*
 * Maps a connection string to a connection object, and implements the HTTP connection.
 * Connector.open picks an implementation by the string's prefix and hands anything unmatched to
 * WebRequest.Create; the stream helpers open a connection and return only its stream.
 * HTTPConntectionImpl wraps an HttpWebRequest and connects lazily: each response getter first
 * calls _connect. For an HTTPS GET, _connect tries the native GetHTTPFileSSL call into a fixed
 * buffer; otherwise it sends the managed request. bWasHTTPSWorkaround then decides whether getters
 * read the native buffer and parsed headers or the HttpWebResponse, so request properties and any
 * body must be set up before the first response getter runs.
 */
using System;
using System.Net;
using System.Text;
using System.IO;

using javax.wireless.messaging._implementation;
using JavaXNet10.ConvertUtils;
using javax.microedition.io.file;
using javaNet.io;

namespace javax.microedition.io
{
    public class Connector
    {
        /// <summary>
        /// Access modes; READ_WRITE is the bitwise union of the other two (1 | 2 = 3).
        /// </summary>
        public const int READ = 1;
        public const int WRITE = 2;
        public const int READ_WRITE = 3;

        /// <summary>
        /// Defaults to READ_WRITE with timeouts off.
        /// </summary>
        public static Connection open(String name)
        {
            return open(name, Connector.READ_WRITE, false);
        }
        public static Connection open(String name, int mode)
        {
            return open(name, mode, false);
        }
        /// <summary>
        /// Prefixes are checked in the order sms, file, datagram, so the first match wins.
        /// bTimeouts is accepted but not used here.
        /// </summary>
        public static Connection open(String name, int mode, bool bTimeouts)
        {
            String sFilePrefix = "file:///";
            String sDatagramPrefix = "datagram://";
            String sSmsPrex = "sms://";
            // For sms only the prefix is checked: the rest of the string and the mode are not
            // passed on.
            if (name.StartsWith(sSmsPrex))
                return new MessageConnectionImpl();
            if (name.StartsWith(sFilePrefix))
                return new FileConnectionImpl(name.Substring(sFilePrefix.Length), mode);
            if (name.StartsWith(sDatagramPrefix))
                return new UDPDatagramConnectionImpl(name.Substring(sDatagramPrefix.Length));
            try
            {
                Uri uri = new Uri(name);
                uri.ToString();
            }
            catch (UriFormatException)
            {
            }

            // Every other string goes to WebRequest.Create, which picks a handler by scheme and
            // throws for schemes it does not support. The constructor below uses the result as an
            // HttpWebRequest.
            WebRequest wrq = WebRequest.Create(name);
            return new HTTPConntectionImpl(wrq);
        }

        /// <summary>
        /// Opens in READ mode; the caller only ever holds the returned stream, and closing it
        /// releases the connection.
        /// </summary>
        public static DataInputStream openDataInputStream(String name)
        {
            InputConnection ic = null;
            try
            {
                // The cast throws InvalidCastException when the returned connection is not an
                // InputConnection. That, like any error from open, is rethrown as IOException with
                // only the message kept.
                ic = (InputConnection)open(name, Connector.READ);
            }
            catch (Exception e)
            {
                throw new IOException(e.Message);
            }
            // This call is outside the try, so errors from opening the stream itself propagate
            // unwrapped.
            return ic.openDataInputStream();
        }

        /// <summary>
        /// Mirror of openDataInputStream for writing: WRITE mode, cast to OutputConnection.
        /// </summary>
        public static DataOutputStream openDataOutputStream(String name)
        {
            OutputConnection oc = null;
            try
            {
                // Same wrapping as in openDataInputStream: a wrong connection type or a failed
                // open both come out as IOException.
                oc = (OutputConnection)open(name, Connector.WRITE);
            }
            catch (Exception e)
            {
                throw new IOException(e.Message);
            }
            return oc.openDataOutputStream();
        }

        /// <summary>
        /// Returns the data stream as its plain InputStream base, so this also opens in READ mode;
        /// openOutputStream likewise opens in WRITE mode.
        /// </summary>
        public static InputStream openInputStream(String name)
        {
            return openDataInputStream(name);
        }
        public static OutputStream openOutputStream(String name)
        {
            return openDataOutputStream(name);
        }
    }

    class HTTPConntectionImpl : HttpConnection
    {
        /// <summary>
        /// Shared across all instances: incremented by each constructor call and decremented by
        /// each close call.
        /// </summary>
        public static int instCount = 0;

        /// <summary>
        /// Receives the URL, the CRLF-joined request headers, and the buffer with its size. It
        /// hands back the byte count, the status text and the header text through the last three
        /// arguments; TryConnectWorkaround treats a return of zero as success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Interop.dll")]
        public static extern int GetHTTPFileSSL(string szUrl, string szHeaders, byte[] lpDestBuf, int nDestSize, out int pWritten, StringBuilder statusCode, StringBuilder outHeaders);

        private HttpWebRequest _webRequest = null;
        private HttpWebResponse _webResponse = null;
        private Stream _outStream = null;
        /// <summary>
        /// Set once the native path succeeds. From then on every response getter reads the _native
        /// fields, and _connect does nothing more.
        /// </summary>
        private bool bWasHTTPSWorkaround = false;

        /// <summary>
        /// Native response body buffer, allocated once at 3072 bytes and reused by later attempts;
        /// only its first _nativeBytesWritten bytes belong to the response.
        /// </summary>
        private byte[] _nativeResponse = null;
        private int _nativeBytesWritten = 0;
        private int _nativeStatusCode = 0;
        /// <summary>
        /// Response headers from the native path, cleared and rebuilt by ParseHeaders on every
        /// attempt.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection _nativeHeaders = new System.Collections.Specialized.NameValueCollection();

        public HTTPConntectionImpl(WebRequest webRequest)
        {
            instCount++;
            _webRequest = webRequest as HttpWebRequest;
            // Redirects are followed and HTTP/1.1 is used for every request made through this
            // class.
            _webRequest.AllowAutoRedirect = true;
            _webRequest.ProtocolVersion = System.Net.HttpVersion.Version11;
            if (_webRequest == null)
                throw new NullReferenceException();
        }

        private void ParseHeaders(string headers)
        {
            // "Key: value" lines separated by CRLF, as the request headers are sent.
            _nativeHeaders.Clear();
            // Each line is split at its first colon, so "X-A: b:c" gives key "X-A" and value
            // "b:c". Lines with no colon, or with a colon first, are dropped, and
            // NameValueCollection merges repeated keys into one comma-separated value.
            foreach (string line in headers.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    _nativeHeaders.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
        }

        private bool TryConnectWorkaround()
        {
            // Only GET over https takes the native path. A POST, or any plain http request,
            // returns false, and _connect falls back to HttpWebRequest.
            if (_webRequest.Method.Equals(GET) && _webRequest.RequestUri.Scheme == Uri.UriSchemeHttps)
            {
                StringBuilder headers = new StringBuilder();
                bool bFirst = true;
                // Rebuilds the request headers as "Key: value" lines joined by CRLF with no
                // trailing CRLF; for example, User-Agent u and Accept a give "User-Agent:
                // u\r\nAccept: a".
                foreach (string k in _webRequest.Headers)
                {
                    if (!bFirst)
                        headers.Append("\r\n");
                    else
                        bFirst = false;
                    headers.Append(k + ": ");
                    headers.Append(_webRequest.Headers[k]);
                }

                // The buffer size is fixed at 3 * 1024 = 3072 bytes and is also passed as the size
                // limit.
                int nSize = 3 * 1024;
                if (_nativeResponse == null)
                    _nativeResponse = new byte[nSize];

                _nativeBytesWritten = 0;

                StringBuilder statusCode = new StringBuilder(50);
                StringBuilder responseHeaders = new StringBuilder(500);
                int retval = GetHTTPFileSSL(_webRequest.RequestUri.ToString(), headers.ToString(), _nativeResponse, nSize,
                    out _nativeBytesWritten, statusCode, responseHeaders);

                // Parse out status code
                try
                {
                    // Status text such as "200" becomes 200; empty or non-numeric text yields -1,
                    // which getResponseCode then returns.
                    _nativeStatusCode = Convert.ToInt32(statusCode.ToString());
                }
                catch (Exception)
                {
                    _nativeStatusCode = -1;
                }

                // Parse out headers
                ParseHeaders(responseHeaders.ToString());

                // Status and headers are stored before this check, but a nonzero return throws and
                // leaves bWasHTTPSWorkaround false, so the next _connect tries the native call
                // again.
                if (retval == 0)
                {
                    bWasHTTPSWorkaround = true;
                    return true;
                }
                else
                    throw new IOException("HTTPS Get workaround failed");
            }

            return false;
        }

        protected void _connect()
        {
            // The short-circuit order matters. When a response is already held or the native path
            // is done, nothing runs; otherwise TryConnectWorkaround goes first, and the managed
            // request is sent only when it returns false.
            if (_webResponse == null && !bWasHTTPSWorkaround && !TryConnectWorkaround())
            {
                try
                {
                    // Installs MyPolicy as the process-wide certificate policy before each managed
                    // request, affecting every ServicePoint, not just this one.
                    System.Net.ServicePointManager.CertificatePolicy = new MyPolicy();
                    _webResponse = _webRequest.GetResponse() as HttpWebResponse;
                }
                catch (WebException we)
                {
                    // HTTP error statuses such as 404 arrive as a WebException carrying a
                    // response; keeping that response lets getResponseCode return the status
                    // instead of failing. Without a response, the WebExceptionStatus is appended
                    // to the message.
                    _webResponse = we.Response as HttpWebResponse;

                    if (_webResponse == null)
                        throw new IOException(we.Message + "[" + we.Status.ToString() + "]");
                }
                catch (System.Net.Sockets.SocketException se)
                {
                    // Socket failures keep both the error code and the native error code in the
                    // message text.
                    throw new IOException(se.Message + "[" + "ErrorCode: " + se.ErrorCode.ToString() + ", " + "NativeErrorCode: " + se.NativeErrorCode.ToString() + "]");
                }
                catch (Exception e)
                {
                    throw new IOException(e.Message);
                }
            }
        }

        public override String getURL()
        {
            return _webRequest.RequestUri.ToString();
        }

        public override String getProtocol()
        {
            return "HTTP";
        }

        public override String getHost()
        {
            return _webRequest.RequestUri.Host;
        }

        public override String getRequestMethod()
        {
            return _webRequest.Method;
        }

        public override void setRequestMethod(String method)
        {
            _webRequest.Method = method;
        }

        public override String getRequestProperty(String key)
        {
            return _webRequest.Headers[key];
        }

        public override void setRequestProperty(String key, String value)
        {
            // These five headers are set through HttpWebRequest properties because
            // WebHeaderCollection refuses them as plain headers. The first two are matched
            // case-sensitively; the other three ignore case.
            if (key.Equals("Content-Type"))
                _webRequest.ContentType = value;
            else if (key.Equals("Content-Length"))
            {
                // For https the length value itself is not used and the body is buffered instead.
                // Otherwise the value must parse as an int, so "12a" throws FormatException.
                if (_webRequest.RequestUri.Scheme == Uri.UriSchemeHttps)
					_webRequest.AllowWriteStreamBuffering = true;
				else
					_webRequest.ContentLength = (long) int.Parse(value);
            }
            else if (String.Compare(key, "User-Agent", true) == 0)
                _webRequest.UserAgent = value;
            else if (String.Compare(key, "Accept", true) == 0)
                _webRequest.Accept = value;
            else if (String.Compare(key, "Connection", true) == 0)
                _webRequest.KeepAlive = String.Compare(value, "close", true) != 0;
            else
                _webRequest.Headers[key] = value;
        }

        public override int getResponseCode()
        {
            // Connects on first use, so the request method and properties must already be set.
            _connect();

            if (bWasHTTPSWorkaround)
                return _nativeStatusCode;
            return (int)_webResponse.StatusCode;
        }
        public override String getResponseMessage()
        {
            _connect();

            if (bWasHTTPSWorkaround)
                return String.Empty;
            return _webResponse.StatusDescription;
        }

        public override String getHeaderField(String name)
        {
            _connect();
            if (bWasHTTPSWorkaround)
                return _nativeHeaders[name];
            return _webResponse.Headers[name];
        }
        public override String getHeaderField(int n)
        {
            _connect();
            // An index past the end gives null, matching getHeaderFieldKey.
            if (bWasHTTPSWorkaround)
                return n < _nativeHeaders.Count ? _nativeHeaders[n] : null;
            return n < _webResponse.Headers.Count ? _webResponse.Headers[n] : null;
        }

        public override String getHeaderFieldKey(int n)
        {
            _connect();
            if (bWasHTTPSWorkaround)
            {
                if (n >= _nativeHeaders.Count)
                    return null;
                return _nativeHeaders.GetKey(n);
            }
            else
            {
                if (n >= _webResponse.Headers.Count)
                    return null;
                return _webResponse.Headers.GetKey(n);
            }
        }

        public override void close()
        {
            // Decrements the shared counter on every call. It also aborts the request even when no
            // response was obtained, which cancels a request still in flight.
            instCount--;
            if (_webResponse != null)
            {
                _webResponse.Close();
                _webResponse = null;
            }

            if (_webRequest != null)
            {
                _webRequest.Abort();
            }
        }

        public override OutputStream openOutputStream()
        {
            Stream stream = null;
            try
            {
                // Disables pipelining before asking for the body stream.
                _webRequest.Pipelined = false;

                // Uses reflection to set the service point's private m_understands100Continue
                // field to false when that field exists; otherwise the service point is left as
                // is.
                ServicePoint servicePoint = ServicePointManager.FindServicePoint(_webRequest.RequestUri);
                if (servicePoint != null)
                {
                    System.Reflection.FieldInfo info = servicePoint.GetType().GetField("m_understands100Continue",
                        System.Reflection.BindingFlags.NonPublic
                        | System.Reflection.BindingFlags.Instance
                        | System.Reflection.BindingFlags.GetField
                        | System.Reflection.BindingFlags.IgnoreCase);
                    if (info != null)
                        info.SetValue(servicePoint, false);
                }

                // HttpWebRequest allows GetRequestStream only before GetResponse, so the body must
                // be written before any response getter runs _connect. The stream is also kept in
                // _outStream.
                stream = _webRequest.GetRequestStream();
                _outStream = stream;

                if (stream != null)
                    return new OutputStreamWrapper(stream);
            }
            catch (WebException we)
            {
                throw new IOException(we.Message + "[" + we.Status.ToString() + "]");
            }
            catch (System.Net.Sockets.SocketException se)
            {
                throw new IOException(se.Message + "[" + "ErrorCode: " + se.ErrorCode.ToString() + ", " + "NativeErrorCode: " + se.NativeErrorCode.ToString() + "]");
            }
            catch (Exception e)
            {
                throw new IOException(e.Message);
            }

            throw new IOException("_webRequest.GetRequestStream returned null");
        }

        public override InputStream openInputStream()
        {
            this._connect();
            Stream stream = null;

            if (bWasHTTPSWorkaround)
            {
                // The MemoryStream spans the whole 3072-byte buffer, and SetLength trims it to the
                // bytes written; for example, 1200 written gives a 1200-byte stream. A negative
                // count leaves the stream null and ends in the IOException below.
                if (_nativeResponse != null && _nativeBytesWritten >= 0)
                {
                    stream = new MemoryStream(_nativeResponse);
                    stream.SetLength(_nativeBytesWritten);
                }
            }
            else
            {
                try
                {
                    stream = _webResponse.GetResponseStream();
                }
                catch (Exception e)
                {
                    throw new IOException(e.Message);
                }
            }

            if (stream != null)
                return new InputStreamWrapper(stream);

			throw new IOException("_webResponse.GetResponseStream returned null");
        }

        public override DataOutputStream openDataOutputStream()
        {
            return new DataOutputStream(openOutputStream());
        }

        public override DataInputStream openDataInputStream()
        {
            return new DataInputStream(openInputStream());
        }

        public override String getType()
        {
            this._connect();
            // The native path records no content type, encoding or length, so these getters return
            // "", "" and 0 there, whatever _nativeBytesWritten holds.
            if (bWasHTTPSWorkaround)
                return "";

            return _webResponse.ContentType;
        }

        public override String getEncoding()
        {
            this._connect();
            if (bWasHTTPSWorkaround)
                return "";

            return _webResponse.ContentEncoding;
        }

        public override long getLength()
        {
            this._connect();
            if (bWasHTTPSWorkaround)
                return 0;

            return _webResponse.ContentLength;
        }
    }
}
