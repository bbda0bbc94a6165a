/*
 * Declares an abstract HTTP connection built on ContentConnection, with the request-method names
 * and standard HTTP status codes as constants. Implementations supply the URL parts, the request
 * method and request properties, the response code and message, and access to response headers by
 * name or by position. They also supply content type, encoding and length, plain and data streams
 * in both directions, and close. getResponseCode can be checked against the constants below.
 */
using javaNet.io;

namespace javax.microedition.io
{
    public abstract class HttpConnection : ContentConnection
    {
        /// <summary>
        /// Request-method strings for setRequestMethod and getRequestMethod.
        /// </summary>
        public const string HEAD = "HEAD";
        public const string GET = "GET";
        public const string POST = "POST";

        /// <summary>
        /// 2xx codes: the request succeeded.
        /// </summary>
        public const int HTTP_OK = 200;
        public const int HTTP_CREATED = 201;
        public const int HTTP_ACCEPTED = 202;
        public const int HTTP_NOT_AUTHORITATIVE = 203;
        public const int HTTP_NO_CONTENT = 204;
        public const int HTTP_RESET = 205;
        public const int HTTP_PARTIAL = 206;

        /// <summary>
        /// 3xx codes: the resource is elsewhere or has not changed.
        /// </summary>
        public const int HTTP_MULT_CHOICE = 300;
        public const int HTTP_MOVED_PERM = 301;
        public const int HTTP_MOVED_TEMP = 302;
        public const int HTTP_SEE_OTHER = 303;
        public const int HTTP_NOT_MODIFIED = 304;
        public const int HTTP_USE_PROXY = 305;
        public const int HTTP_TEMP_REDIRECT = 307;

        /// <summary>
        /// 4xx codes: the server refused the request as sent.
        /// </summary>
        public const int HTTP_BAD_REQUEST = 400;
        public const int HTTP_UNAUTHORIZED = 401;
        public const int HTTP_PAYMENT_REQUIRED = 402;
        public const int HTTP_FORBIDDEN = 403;
        public const int HTTP_NOT_FOUND = 404;
        public const int HTTP_BAD_METHOD = 405;
        public const int HTTP_NOT_ACCEPTABLE = 406;
        public const int HTTP_PROXY_AUTH = 407;
        public const int HTTP_CLIENT_TIMEOUT = 408;
        public const int HTTP_CONFLICT = 409;
        public const int HTTP_GONE = 410;
        public const int HTTP_LENGTH_REQUIRED = 411;
        public const int HTTP_PRECON_FAILED = 412;
        public const int HTTP_ENTITY_TOO_LARGE = 413;
        public const int HTTP_REQ_TOO_LONG = 414;
        public const int HTTP_UNSUPPORTED_TYPE = 415;
        public const int HTTP_UNSUPPORTED_RANGE = 416;
        public const int HTTP_EXPECT_FAILED = 417;

        /// <summary>
        /// 5xx codes: the server failed while handling the request.
        /// </summary>
        public const int HTTP_INTERNAL_ERROR = 500;
        public const int HTTP_NOT_IMPLEMENTED = 501;
        public const int HTTP_BAD_GATEWAY = 502;
        public const int HTTP_UNAVAILABLE = 503;
        public const int HTTP_GATEWAY_TIMEOUT = 504;
        public const int HTTP_VERSION = 505;

        public abstract string getURL();
        public abstract string getProtocol();
        public abstract string getHost();

        public abstract string getRequestMethod();
        public abstract void setRequestMethod(string method);

        public abstract string getRequestProperty(string key);
        public abstract void setRequestProperty(string key, string value);

        public abstract int getResponseCode();
        public abstract string getResponseMessage();

        public abstract string getHeaderField(string name);
        /// <summary>
        /// Looks a header up by its position rather than its name; getHeaderFieldKey gives the name
        /// at the same position.
        /// </summary>
        public abstract string getHeaderField(int n);

        public abstract string getHeaderFieldKey(int n);

        public abstract string getType();
        public abstract string getEncoding();
        public abstract long getLength();

        /// <summary>
        /// Byte streams for the response body and the request body; the data-stream variants below
        /// layer typed reads and writes over them.
        /// </summary>
        public abstract InputStream openInputStream();
        public abstract OutputStream openOutputStream();

        public abstract DataOutputStream openDataOutputStream();
        public abstract DataInputStream openDataInputStream();

        public abstract void close();
    }
}
