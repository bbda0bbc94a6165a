/*
 * Handles the client's HTTP traffic with its gateway host and login server: provisioning the
 * device against a host, getting a login token and session cookies, building service URLs, and
 * sending GET or POST requests, including resumable file uploads sent in pieces. Session state
 * (token, cookies, crumb, device id, current host, provisioning flags) lives in static fields
 * shared by all instances; initialize() loads it once and StorageManager persists it. Most request
 * methods go through getInputStream, which retries, then getInputStreamNoByteArray, which
 * provisions first when needed, then doRequest, which adds cookies and headers, borrows an
 * HttpWorker and maps status codes to YHttpException. Login calls getToken through loginSSL or
 * loginCram, then loginWithToken turns the token into cookies. Login-required notices are queued
 * and delivered on the main thread through run().
 */
namespace com.yahoo.go.net
{
	using System;
	using com.yahoo.go.app;
	using com.yahoo.go.util;
	using javaNet.io;
	using javaNet.util;
	using javax.microedition.io.file;
	using javax.microedition.pki;
	using IOException = System.IO.IOException;
	using InputStream = javaNet.io.InputStream;
	using ByteArrayInputStream = javaNet.io.ByteArrayInputStream;
	using String = javaNet.lang.String;
	using StringBuffer = javaNet.lang.StringBuffer;
	using Boolean = javaNet.lang.Boolean;
	using Integer = javaNet.lang.Integer;
	using Long = javaNet.lang.Long;
	using JavaSystem = javaNet.lang.System;

	/// <summary>
	/// Instances hold per-request state: header tables, cancel flags, the open response stream and
	/// the worker. Each doRequest call closes the stream left by the previous call on the same
	/// instance, so a returned stream is only usable until that instance sends its next request.
	/// </summary>
	public class YHttp : IThreadRunnable
    {
		internal const int MBOOSTER_MAX_INSTANCES = 3;
		private const string YCOOKIE_RMS_KEY = "httpycookie";
		private const string TCOOKIE_RMS_KEY = "httptcookie";
		private const string CRUMB_RMS_KEY = "httpcrumb";
		/// <summary>
		/// Time in ms of the last daily provisioning check; a PROVTYPE_DAILY run starts once the
		/// current time passes it by DAILY_PROVISION_INTERVAL.
		/// </summary>
		private static long s_lastDailyCheck = -1;
		/// <summary>
		/// Time of the last reprovisioning that getInputStream triggered after a failure; -1 lets
		/// the first one run at once, later ones wait REPROVISION_INTERVAL.
		/// </summary>
		private static long s_lastReprovisionTry = -1;
		/// <summary>
		/// Absolute time in ms before which provision() refuses to run; -1 means no wait. A
		/// retry-after attribute in a redirect answer sets it, e.g. retry-after="30" gives now +
		/// 30000.
		/// </summary>
		private static long s_provisionRetryTime = -1;
		/// <summary>
		/// Value from the server's provision_data element, sent back as the data parameter on the
		/// next provision call and cleared once provisioning completes.
		/// </summary>
		private static string s_provisionOpaqueData = null;
		/// <summary>
		/// Host the server redirected provisioning to; while it is set, provision() contacts it
		/// instead of the current host and reports the current host as old_host.
		/// </summary>
		private static string s_newHost = null;
		/// <summary>
		/// Set when a redirect or an x-ystatus 404 asks for new provisioning;
		/// getInputStreamNoByteArray then provisions again before the next request, once the retry
		/// time has passed.
		/// </summary>
		public static bool s_reprovisionRequired = false;
		/// <summary>
		/// Type reused for a pending reprovisioning; provision() records every type it is asked to
		/// run here.
		/// </summary>
		public static int s_provisionType = PROVTYPE_PROVISION;

		public const string CONTENT_TYPE_WBXML = "application/octet-stream";
		public const string CONTENT_TYPE_IMAGE = "image/jpeg";

		public const string HIDDEN_NAME = "ygohid";
		private const string Y_APP_AGENT_KEY = "Y-App-Agent";
		private const string CONTENT_TYPE_KEY = "Content-Type";
		private const string SET_COOKIE_KEY = "Set-cookie";
		private const string COOKIE_HEADER = "X-Cookie";
		private const string LOGIN_SERVER = "mobile.login.portal.example";
		public const string PARTNER_NAME = "ygodgw";

		// codes of the envelope's meta entries (EnvelopeTags.metaEntry), the AV_ALL_* values
		public const int META_TYPE_COOKIE = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_COOKIES;
		public const int META_TYPE_CRUMB = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_CRUMB;
		public const int META_TYPE_STATE = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_PARTNERSRC;
		public const int META_TYPE_IMEI = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_GOID;
		public const int META_TYPE_DEVICE_INTL = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_REGION;
		public const int META_TYPE_DEVICE_LANG = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_LANGUAGE;
		public const int META_TYPE_APPLICATION = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_CLIENTTYPE;
		public const int META_TYPE_VERSION = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_CLIENTVERSION;
		public const int META_TYPE_DETECT_ID = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_DETECTID;
		public const int META_TYPE_DEPLOY_ID = com.yahoo.go.app.protocol.CodepageAll.AV_ALL_DEPLOYID;

		protected internal const string CANCEL_MSG = "transfer canceled";

		public const int PROVTYPE_PROVISION = 0;
		public const int PROVTYPE_DAILY = 1;
		public const int PROVTYPE_FAILURE = 2;

		/// <summary>
		/// 24 hours in ms; the daily provisioning check fires when this much time has passed since
		/// s_lastDailyCheck.
		/// </summary>
		private const int DAILY_PROVISION_INTERVAL = 86400000;

		// flag to indicate whether an initialization was done after 
		// a restart
		private static bool s_initialized = false;

		/// <summary>
		/// To store the Error Codes for Authentication </summary>
		public const short XY_AUTH_FAILURE = 401;

		/// <summary>
		/// To indicate that the service is disabled </summary>
		public const short XY_SERVICE_DISABLED = 403;

		/// <summary>
		/// To indicate that the device is unknown </summary>
		public const short XY_DEVICE_UNKNOWN = 404;

		/// <summary>
		/// To indicate that the device needs an update </summary>
		public const short XY_NEED_UPDATE = 410;

		/// <summary>
		/// Total attempts getInputStream makes for one request, counting the first, before giving
		/// up.
		/// </summary>
		private const byte MAX_HTTP_RETRIES = 2;

		/// <summary>
		/// To indicate the delay after which retries will be avoided
		/// for IOExceptions
		/// </summary>
		private const int RETRY_TIMEOUT = 10000;

		private const string LOGGING_NAME = "[YHTTP] ";

		// the rallalin host retreived from pma
		private static string s_rallalinHost;

		/// <summary>
		/// Device id sent in provisioning, in service URLs and in the X-Client-ID header; it is
		/// read from storage or generated once by initialize().
		/// </summary>
		private static string s_imei;

		public static string s_yid;

		/// <summary>
		/// To store the token information </summary>
		public static string s_token;

        public static string s_last_token;

		/// <summary>
		/// To store the UDP url </summary>
		public static string s_udp_url;

		/// <summary>
		/// Provisioning configuration ID </summary>
		public static string s_configId = null;

		/// <summary>
		/// To info whether the client is provisioned </summary>
		public static bool s_provisioned = false;

		/// <summary>
		/// Persist the number of total byte counter downloaded so far.
		/// </summary>
		public const string RMS_YHTTP_TOTAL_DATA_COUNTER = "yhttp.data_counter";

		/// <summary>
		/// Counter added as the t parameter of service URLs, so consecutive URLs differ.
		/// </summary>
		public static int s_ticket = 0;
		/// <summary>
		/// Response stream of the latest request. doRequest closes it before starting another
		/// request, and cancelLastRequest may close it.
		/// </summary>
		private InputStream m_inputStream;

		/// <summary>
		/// Inbound, outbound and total byte counters; addInByteCounter and addOutByteCounter update
		/// one direction and the total together.
		/// </summary>
		public static long s_inByteCounter = 0;
		public static long s_outByteCounter = 0;
		public static long s_totalByteCounter = 0;

		/// <summary>
		/// Failure and request counts for monitoring; resetRequestCounters sets both to zero.
		/// </summary>
		public static int s_failureCount = 0;
		public static int s_requestCount = 0;

		/// <summary>
		/// Session cookies and crumb. initialize() loads them, loginWithToken or setYahooParameters
		/// fills them, saveCookies persists them and resetCookies clears them. doRequest sends the
		/// cookies only when both are present and adds the crumb to the URL as c=.
		/// </summary>
		public static string s_yCookie = null;
		public static string s_tCookie = null;
		public static string s_crumb = null;

	    /// <summary>
	    /// Set by cancelLastRequest; while it holds, doRequest and getInputStreamNoByteArray turn
	    /// failures into TRANSFER_CANCELED. provision, login and requests with resetCancel clear
	    /// it.
	    /// </summary>
	    private bool canceled = false;
		/// <summary>
		/// Tells doRequest that a failed worker acquisition came from a busy dialog, which gives
		/// BUSY_CANCEL_EXCEPTION instead of TRANSFER_CANCELED.
		/// </summary>
		private bool canceledByBusyDlg = false;

		// Will hold the code that we got from the server on the
		// last executed request.
		private int lastStatusCode;

		// Will hold the message returned for the last executed request.
		private string lastMessage;

		// the HttpWorker instance that did the latest request 
		private HttpWorker currentWorker;

		/// <summary>
		/// Holds the request headers. Key is name of the header and the value
		/// is value for the header.
		/// </summary>
		public Hashtable requestHeaders;

		/// <summary>
		/// Holds the response headers. Key is name of the header and the value
		/// is value for the header.
		/// </summary>
		public Hashtable responseHeaders;

		public string apiType;
		public string apiReqType;
		/// <summary>
		/// Statistics for callers: clientWriteTime and timeBetweenReqResponse add up the time spent
		/// sending requests and waiting for answers. responseReceivedTime keeps only the first
		/// response time, numOfHTTPCalls counts doRequest calls, and streamAvailable holds
		/// available() of the last successful response.
		/// </summary>
		public long clientWriteTime;
		public long timeBetweenReqResponse;
		public long connectionOpenTime;
		public long responseReceivedTime;
		public int numOfHTTPCalls;
		public int streamAvailable;

		private const long REPROVISION_INTERVAL = 600000; //10 minutes

		/// <summary>
		/// Shared instance, created on the first getDefaultInstance call.
		/// </summary>
		private static YHttp DEFAULT_INSTANCE = null;

		// THREADING FIX - DO NOT CHANGE
		private Vector m_pendingCallbacks = new Vector();

		// THREADING FIX - DO NOT CHANGE
		private void asyncStatusCallback(RallaLin callback)
		{
			if (callback == null)
			{
				// No callback to make - just exit.
				return;
			}
			// Callbacks queue first in, first out; the lock keeps this from racing with run()
			// removing entries on the main thread.
			lock (m_pendingCallbacks)
			{
				// THREADING FIX - DO NOT CHANGE
				// Save the pending status for this Business class so when we are
				// called back, we know who to callback.
				m_pendingCallbacks.addElement(callback);
			}

			// Schedules one run() for each queued callback, so run() can take a single entry per
			// call and still empty the queue.
			RallaLin.callSeriallyWorkaround(this);
		}

		/// <summary>
		/// for  logging the URL or not </summary>
		private bool logURL = true;

		public static bool s_signInInProgress = false;

		// whether or not to get a new token
		private bool errorHappenedOnHttp;

		// THREADING FIX - DO NOT CHANGE
		public virtual void setCurrentWorker(HttpWorker worker)
		{
			currentWorker = worker;
		}

        public string customUserAgent = null;

		// THREADING FIX - DO NOT CHANGE
		// Called serially from the main rendering thread (through RallaLin.callSeriallyWorkaround)
		public virtual void run()
		{
			RallaLin callback = null;
			lock (m_pendingCallbacks)
			{
				// Takes the oldest entry under the lock but calls it after the lock is released,
				// so onLoginRequired cannot block new entries from being queued.
				if (!m_pendingCallbacks.isEmpty())
				{
					callback = (RallaLin) m_pendingCallbacks.firstElement();
					m_pendingCallbacks.removeElementAt(0);
				}
			}
			if (callback != null)
			{
				callback.onLoginRequired();
			}
		}

		public YHttp()
		{
			// initialize() loads the shared static state only the first time; later instances just
			// get fresh, empty header tables.
			initialize();
			requestHeaders = new Hashtable();
			responseHeaders = new Hashtable();
		}


		public static void initialize()
		{
			// Class-wide lock, so storage is loaded only once even when the first constructions
			// run at the same time.
			lock (typeof(YHttp))
			{
				if (s_initialized == false)
				{
					// Restores the persisted session: host, device id, user id, token, UDP URL,
					// config id, provisioned flag, cookies and crumb. Missing entries stay null.
					s_rallalinHost = (string) StorageManager.getProtectedObject_NE(StorageManager.RALLALIN_SERVICES_URL_KEY);
					s_imei = getImei();
					s_yid = (string) StorageManager.getProtectedObject_NE(StorageManager.YID_KEY);
					s_token = (string) StorageManager.getProtectedObject_NE(StorageManager.TOKEN_KEY);
					s_udp_url = (string) StorageManager.getProtectedObject_NE(StorageManager.UDP_URL_KEY);
					s_configId = (string) StorageManager.getProtectedObject_NE(StorageManager.CONFIG_ID);
					object _provisioned = StorageManager.getProtectedObject_NE(StorageManager.PROVISIONED_KEY);
					// A missing flag counts as not provisioned.
					s_provisioned = (_provisioned != null) && ((Boolean) _provisioned).booleanValue();
					s_yCookie = (string) StorageManager.getDataObject_NE(YCOOKIE_RMS_KEY);
					s_tCookie = (string) StorageManager.getDataObject_NE(TCOOKIE_RMS_KEY);
					s_crumb = (string) StorageManager.getDataObject_NE(CRUMB_RMS_KEY);

					// If we couldn't retrieve the imei from the system, generate it.
					if (s_imei == null)
					{
						s_imei = generateImei();
						StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, s_imei);
					}
					// On a first start the daily check is stamped with the current time, so the
					// first daily provisioning comes 24 hours later rather than at once.
					Long lastDailyCheck = (Long) StorageManager.getProtectedObject_NE(StorageManager.LAST_DAILY_CHECK);
					if (lastDailyCheck == null)
					{
						lastDailyCheck = new Long(JavaSystem.currentTimeMillis());
						StorageManager.storeProtectedObject_NE(StorageManager.LAST_DAILY_CHECK, lastDailyCheck);
					}
					s_lastDailyCheck = lastDailyCheck.longValue();
				}
				// Set even when already true; only the first call inside the lock does the
				// loading.
				s_initialized = true;
			}

			DEBUG_PRINT("YHttp.create: token = %s, imei = %s, yid= %s, provisioned=%s", new object[]{s_token, s_imei, s_yid, new Boolean(s_provisioned)});
		}

		// returns null if the imei is not present, or is empty.
		public static string getImei()
		{
			// Reads storage only while no id is cached; if this still yields null, initialize()
			// generates an id and stores it.
			if (s_imei == null)
			{
				s_imei = (string) StorageManager.getProtectedObject_NE(StorageManager.IMEI_KEY);
			}
			return s_imei;
		}

		public static YHttp getDefaultInstance()
		{
			// Created on first use and kept for the life of the process.
			if (DEFAULT_INSTANCE == null)
			{
				DEFAULT_INSTANCE = new YHttp();
			}
			return DEFAULT_INSTANCE;
		}


		/// <summary>
		/// Asks the gateway host to provision this device and applies the one-line config answer. A
		/// new_host answer stores the redirect and calls this method again. A normal answer stores
		/// the UDP server, config id and disabled services and marks the device provisioned. Throws
		/// PROVISION_ERROR while a retry-after delay runs or when the answer has the wrong shape.
		/// An IOException is swallowed unless the default host itself failed.
		/// </summary>
		public virtual void provision(int type)
		{
			DEBUG_PRINT("provision(): type is %1", new Integer(type));
			canceled = false;
			s_provisionType = type;

			// Refuses during a retry-after delay. The recursive call after a redirect also hits
			// this check, so a redirect carrying retry-after ends in PROVISION_ERROR until the
			// delay has passed.
			if (s_provisionRetryTime > JavaSystem.currentTimeMillis())
			{
				throw new YHttpException(YHttpException.PROVISION_ERROR, "Error on provision - retry after set to " + s_provisionRetryTime);
			}
			// Provisioning needs both cookies and the crumb; if any one is missing, all are
			// fetched again with the stored token first.
			if ((s_yCookie == null) || (s_tCookie == null) || (s_crumb == null))
			{
				string _token = s_token;
				if (_token != null)
				{
					loginWithToken(_token, false, false);
				}
				else
				{
					throw new YHttpException(YHttpException.NO_TOKEN_EXCEPTION, "Error on provision - token is null");
				}
			}

			// A pending redirect host comes first; otherwise a failure provisioning goes to the
			// default host and the other types go to the current host.
			string host = (s_newHost != null) ? s_newHost : ((type == PROVTYPE_FAILURE) ? getDefaultHost() : getRallaLinHost());

			InputStream stream = null;
			try
			{
				StringBuffer sb = new StringBuffer((String) "http://");
				sb.append(host).append("/dgw/provision?imei=").append(urlEncode(s_imei)).append("&ygw=").append(RallaLin.s_midlet_version).append("&a=contacts,news,search,weather");
				sb.append(",local");
				sb.append(",flickr");
				// mail is only requested for a logged-in user.
				if (RallaLin.loggedIn())
				{
					sb.append(",mail");
				}
				if (PhoneConstants.UDPUseIP)
				{
					sb.append("&udpserver=ip");
				}
				else
				{
					sb.append("&udpserver=name");
				}
				string sType = null;
				if (type == PROVTYPE_FAILURE)
				{
					sType = "failure";
				}
				else if (type == PROVTYPE_DAILY)
				{
					sType = "daily";
				}
				if (sType != null)
				{
					sb.append("&type=").append(sType);
				}

				// old_host names the host the device used before; it is sent on redirects and on
				// daily and failure runs.
				if ((s_newHost != null) || (type == PROVTYPE_DAILY) || (type == PROVTYPE_FAILURE))
				{
					sb.append("&old_host=").append(getRallaLinHost());
				}
				if (s_configId != null)
				{
					sb.append("&config_id=").append(s_configId);
				}
				if (s_provisionOpaqueData != null)
				{
					sb.append("&data=").append(s_provisionOpaqueData);
				}

				if (RallaLin.s_rallalin_intl != null)
				{
					sb.append("&intl=").append(RallaLin.s_rallalin_intl);
				}

				if (RallaLin.s_language_country != null)
				{
					sb.append("&lang=").append(RallaLin.s_language_country);
				}

				// Sent with cookies and login exceptions, without resetting the cancel flag. It is
				// marked as a provisioning call, so getInputStream makes no retry and no nested
				// provisioning starts.
				stream = getInputStream(sb.ToString(), null, null, true, true, false, true);
				string line = Util.readLine(stream);
				if (line == null)
				{
					throw new SystemException("Provision: Empty response for: " + sb);
				}

				// The whole answer is expected on one line wrapped in config tags; anything else
				// is a provisioning error.
				if (line.StartsWith("<config>") && line.EndsWith("</config>"))
				{
					int iNewHost = line.IndexOf("<new_host");
					if (iNewHost != -1)
					{
						//look for retry-after value
						int ra = line.IndexOf("retry-after=\"");
						// 13 is the length of retry-after=" so the number starts right after the
						// opening quote.
						if (ra != -1)
						{
							int end = line.IndexOf("\"", ra + 13);
							int retryAfter = Integer.parseInt(line.Substring(ra + 13, end - (ra + 13)));
							s_provisionRetryTime = JavaSystem.currentTimeMillis() + (retryAfter * 1000);
						}
						else
						{
							s_provisionRetryTime = -1L;
						}

						// we are being redirected/provisioned to a new  host
						// need to try to provision again
						int start = line.IndexOf(">", iNewHost);
						if (start != -1)
						{
							int end = line.IndexOf("<", start);
							// On a second redirect in a row, the host being redirected from
							// becomes the current host, so the next old_host names it.
							if (s_newHost != null)
							{
								s_rallalinHost = host;
							}
							s_newHost = line.Substring(start + 1, end - (start + 1));
						}
						start = line.IndexOf("<provision_data>");
						if (start != -1)
						{
							int end = line.IndexOf("</provision_data>");
							// 16 is the length of <provision_data>.
							s_provisionOpaqueData = line.Substring(start + 16, end - (start + 16));
						}
						else
						{
							s_provisionOpaqueData = null;
						}

						DEBUG_PRINT("provision(): retry provisioning at %s", s_newHost);
						// Set before the retry so that, if the recursive call fails,
						// getInputStreamNoByteArray provisions again before a later request.
						s_reprovisionRequired = true;
						try
						{
							if (stream != null)
							{
								stream.close();
							}
						}
						catch (System.Exception)
						{
						}
						// The stream is closed first because the recursive call opens a new
						// connection; the second close in the finally block meets a closed stream,
						// and any error there is ignored.
						provision(PROVTYPE_PROVISION);
					}
					else
					{
						// 11 is the length of <udpserver>; the same offset is used for config_id
						// below, and 10 is used for disabled.
						int start = line.IndexOf("<udpserver>") + 11;
						int end = line.IndexOf("</udpserver>");
						string _udp_url = line.Substring(start, end - start);
						// A changed UDP server restarts the UDP client, but only when push mail is
						// enabled.
						if (!Util.isEqual(_udp_url, s_udp_url))
						{
							s_udp_url = _udp_url;
							if (RallaLin.s_rallalin.isPushEmailEnabled())
							{
								try
								{
									YUDP.udpClose();
									YUDP.startUDP();
								}
								catch (IOException)
								{
									// Silently ignore - better than blowing up.
								}
							}
						}
						start = line.IndexOf("<config_id>");
						if (start != -1)
						{
							start += 11;
							end = line.IndexOf("</config_id>");
							s_configId = line.Substring(start, end - start);
						}
						// Service switches apply only to the initial provisioning type. A disabled
						// element containing mail turns mail off, a missing element turns it on,
						// and a disabled element without mail changes nothing.
						if (type == PROVTYPE_PROVISION)
						{
							start = line.IndexOf("<disabled>");
							if (start != -1)
							{
								start += 10;
								end = line.IndexOf("</disabled>");
								string disabled = line.Substring(start, end - start);
								if (disabled.IndexOf("mail") != -1)
								{
									MailManager.getInstance().disableService(true);
								}
							}
							else
							{
								MailManager.getInstance().disableService(false);
							}
						}

						// Success clears the redirect and retry state, adopts the host that
						// answered, and persists the host, config id, UDP URL and provisioned
						// flag.
						s_reprovisionRequired = false;
						s_provisionOpaqueData = null;
						s_newHost = null;
						s_rallalinHost = host;
						s_provisioned = true;
						// store the info to the RMS
						StorageManager.storeProtectedObject_NE(StorageManager.RALLALIN_SERVICES_URL_KEY, s_rallalinHost);
						StorageManager.storeProtectedObject_NE(StorageManager.CONFIG_ID, s_configId);
						StorageManager.storeProtectedObject_NE(StorageManager.UDP_URL_KEY, s_udp_url);
						StorageManager.storeProtectedObject_NE(StorageManager.PROVISIONED_KEY, new Boolean(s_provisioned));
					}
				}
				else
				{
					// Drops any redirect, so the next try starts from the normal host choice.
					s_newHost = null;
					throw new YHttpException(YHttpException.PROVISION_ERROR, "Error on provision: " + line);
				}
			}
			catch (YHttpException yhe)
			{
				ErrorManager.getInstance().addError(105, yhe.ToString() + " " + yhe.getRespCode());
				// Any error other than a provisioning refusal, such as an HTTP or token error,
				// also drops the redirect host and its retry delay, so the next attempt goes back
				// to the normal host.
				if (yhe.getRespCode() != YHttpException.PROVISION_ERROR)
				{
					// Some other error besides a failed provisioning request.
					if (s_newHost != null)
					{
						DEBUG_PRINT("provision(): reset new host since it did not work", null);
						s_newHost = null;
						s_provisionRetryTime = -1;
					}
				}
				throw yhe;
			}
			catch (IOException ioe)
			{
				ErrorManager.getInstance().addError(105, ioe.ToString());
				// A connection error drops the redirect. Unless the host was the default host, the
				// error is swallowed and provision returns without marking the device provisioned.
				s_newHost = null;
				// If even the default host fails, report an error.
				if (host.Equals(getDefaultHost()))
				{
					throw new YHttpException(1006, "Error on provision - seems we have problems even with the default host.");
				}
			}
			finally
			{
				try
				{
					if (stream != null)
					{
						stream.close();
					}
				}
				catch (System.Exception)
				{
				}
			}

		}

		// This call:
		// 1. gets the new pwtoken
		// 2. gets the cookies
		// It throws an exception if either part fails.
		public virtual void login(string username, string password, bool bUseSSL)
		{
			DEBUG_PRINT("login: %s, ssl = %s", new object[] {username, new Boolean(bUseSSL)});
			canceled = false;

			// A user id other than the stored one forces provisioning again, and the stored config
			// id is dropped so it is not sent in the next provisioning.
			string firstYid = s_yid;
			if (firstYid == null || !firstYid.Equals(username))
			{
				s_provisioned = false; //Needs to reprovision if a new id has been used.
			}
			if (s_configId != null)
			{
				s_configId = null; //To prevent default config ID being transferred in provisioning.
				StorageManager.deleteProtectedObject_NE(StorageManager.CONFIG_ID);
			}
			s_yid = username;
			// SSL is only used when the platform supports HTTPS and the caller asks for it;
			// loginSSL itself falls back to loginCram on errors.
			if (PhoneConstants.SupportHTTPS && bUseSSL != false)
			{
				loginSSL(username, password);
			}
			else
			{
				loginCram(username, password);
			}

			// if canceled, we should abort before we call loginWithToken
			if (canceled)
			{
				throw new YHttpException(YHttpException.TRANSFER_CANCELED, CANCEL_MSG);
			}
			// login with new token
			loginWithToken(s_token, false, true);

			// Persists user id, token, host and provisioning state once cookies were obtained; any
			// failure above throws before this point.
			commit();
		}

		// Parameters:
		// token
		//		either just a raw/cooked token string
		// NOTE that '=' is escaped.
		public virtual void loginWithToken(string token, bool bUseSSL, bool calledFromLogin)
		{
			// Reset our assumptions.
			if (!bUseSSL)
			{
				// Only a plain HTTP attempt resets the flag; the SSL retry must still see whether
				// the plain attempt failed.
				errorHappenedOnHttp = false;
			}

			// remove any leading cookie stuff - like .T=123
			token = token.Substring(token.IndexOf("=") + 1);

			// The token was cut after its first '=' just above, e.g. .T=123 becomes 123. A token
			// without '=' is kept whole, because IndexOf returns -1 and the cut starts at 0.
			StringBuffer url = new StringBuffer(128);
			if (PhoneConstants.SupportHTTPS && bUseSSL != false)
			{
				url.append("https://");
			}
			else
			{
				url.append("http://");
			}

			url.append(getLoginHost());
			url.append("/config/pwtoken_login?src=");
			// The src parameter is PARTNER_NAME for a logged-in user or a sign-in in progress, and
			// HIDDEN_NAME otherwise; the token request URLs choose it the same way.
			if (YahooManager.isLoggedIn() || s_signInInProgress)
			{
				url.append(PARTNER_NAME);
			}
			else
			{
				url.append(HIDDEN_NAME);
			}
			url.append("&token=");
			url.append(token);

			try
			{
				InputStream stream = null;
				try
				{
					// No cookies are sent, since this request is what obtains them; useCookies
					// false also keeps doRequest from calling back into loginWithToken.
					stream = getInputStream(url.ToString(), null, CONTENT_TYPE_WBXML, false, false, false, true);
					string line = Util.readLine(stream);
					if (line == null)
					{
						throw new SystemException("Login with token: Empty response for: " + stripQuery(url.ToString()));
					}

					// An answer of "0" is followed by three lines: name=crumb, the Y cookie line
					// and the T cookie line. The crumb is the text after the first '='.
					if (line.Equals("0"))
					{
						line = Util.readLine(stream);
						int i = line.IndexOf('=');
						s_crumb = line.Substring(i + 1);
						s_yCookie = Util.readLine(stream);
						s_tCookie = Util.readLine(stream);
					}
					else
					{
						// Any other answer fails. If it is not 200 and this call came from login()
						// over SSL, or HTTPS is unsupported, the login-required callback is
						// queued. A failure over plain HTTP only sets errorHappenedOnHttp and
						// leaves the decision to the SSL retry.
						if (!line.Equals("200"))
						{
							if (calledFromLogin && (!PhoneConstants.SupportHTTPS || bUseSSL))
							{
								asyncStatusCallback(RallaLin.s_rallalin);
							}
							else if (!bUseSSL)
							{
								errorHappenedOnHttp = true;
							}
						}
						// YHttpException is an IOException, so this lands in the IOException
						// handler below, which retries over SSL when HTTPS is supported.
						throw new YHttpException(YHttpException.NO_TOKEN_EXCEPTION, "Login failed first body line not '0' but: " + line);
					}
				}
				finally
				{
					try
					{
						if (stream != null)
						{
							stream.close();
						}
					}
					catch (System.Exception)
					{
					}
				}

				// When the body carried no cookies, they are taken from set-cookie response
				// headers, matched against the lower-cased key and told apart by the first
				// character of the value.
				if ((s_yCookie == null) && (s_tCookie == null))
				{
					string key = null;
					Enumeration headerKeys = responseHeaders.keys();
					while (headerKeys.hasMoreElements())
					{
						key = (string) headerKeys.nextElement();
						if (SET_COOKIE_KEY.ToLower().Equals(key))
						{
							string val = (string) responseHeaders.get(key);
							DEBUG_PRINT("header = %s", val);
							if (val[0] == 'Y')
							{
								s_yCookie = val;
							}
							else if (val[0] == 'T')
							{
								s_tCookie = val;
							}
						}
					}
				}

				// Cuts the cookie attributes off, then persists both cookies and the crumb.
				parseCookies();
				saveCookies();
			}
			catch (System.Security.SecurityException se)
			{
				ERROR_PRINT("SecurityException Exception on loginWithToken", se);
				// Only an SSL retry that follows a failed plain attempt reports login-required
				// here.
				if (bUseSSL && errorHappenedOnHttp)
				{
					asyncStatusCallback(RallaLin.s_rallalin);
				}
				throw se;
			}
			catch (IOException ioe)
			{
				ERROR_PRINT("CertificateException on loginWithToken", ioe);
				if (bUseSSL && errorHappenedOnHttp)
				{
					asyncStatusCallback(RallaLin.s_rallalin);
				}

				// If the plain HTTP attempt fails, retry over SSL
				if (PhoneConstants.SupportHTTPS && !bUseSSL)
				{
					DEBUG_PRINT("Get cookies  failed; retry with SSL", null);
					loginWithToken(token, true, calledFromLogin);
				}
				else
				{
					throw ioe;
				}
			}
		}

		private static void parseCookies()
		{
			// cut off the cookie attributes that follow the value
			if ((s_yCookie != null) && (s_tCookie != null))
			{
				// Trims only when both cookies are present, e.g. Y=abc; path=/ becomes Y=abc. A
				// ';' at index 0 is left in place, as i must be above 0.
				int i = s_yCookie.IndexOf(';');
				if (i > 0)
				{
					s_yCookie = s_yCookie.Substring(0, i); 
				}
				i = s_tCookie.IndexOf(';');
				if (i > 0)
				{
					s_tCookie = s_tCookie.Substring(0, i);
				}
			}
		}

		/// <summary>
		/// Gets a new token over HTTPS with the user name and password in the query. On IOException
		/// or SecurityException it falls back to loginCram, whose errors pass to the caller.
		/// </summary>
		private void loginSSL(string username, string password)
		{
			try
			{
				string uePassword = urlEncode(Util.getUTF8String(username));
				string uePasswd = urlEncode(Util.getUTF8String(password));
				StringBuffer sb = new StringBuffer(128);
				sb.append("https://");
				sb.append(getLoginHost());
				sb.append("/config/pwtoken_get?login=");
				sb.append(uePassword);
				sb.append("&passwd=");
				sb.append(uePasswd);
				sb.append("&src=");
				if (YahooManager.isLoggedIn() || s_signInInProgress)
				{
					sb.append(PARTNER_NAME);
				}
				else
				{
					sb.append(HIDDEN_NAME);
				}
				// Hides the URL, which holds the password, from the doRequest debug log; the
				// finally block turns URL logging back on.
				logURL = false;
				string _token = getToken(sb.ToString());
				// An empty token leaves s_token unchanged.
				if (_token != null && _token.Length > 0)
				{
					s_token = _token;
				}
				logURL = true;
			}
			catch (IOException ioe)
			{
				DEBUG_PRINT("IOException on get token: %s fallback to http login", new string[]{ioe.Message});
				ErrorManager.getInstance().addError(102, ioe.Message);
				loginCram(username, password);
			}
			catch (System.Security.SecurityException se)
			{
                DEBUG_PRINT("SecurityException on get token: %s fallback to http login", new string[]{se.Message});
				loginCram(username, password);
				ErrorManager.getInstance().addError(102, "SecurityException: " + se.Message);
			}
			finally
			{
				logURL = true;
			}
		}

		/// <summary>
		/// With proxied logins the login paths sit under the gateway, e.g.
		/// host/dgw/login/config/pwtoken_get; otherwise LOGIN_SERVER is contacted directly.
		/// </summary>
		private string getLoginHost()
		{
			if (PhoneConstants.ProxyLoginRequests)
			{
				return getRallaLinHost() + "/dgw/login";
			}
			return LOGIN_SERVER;
		}

		/// <summary>
		/// Challenge-response login over plain HTTP: it first fetches a challenge, then requests a
		/// token with the password hashed against that challenge, so only the hash goes into the
		/// URL.
		/// </summary>
		private void loginCram(string username, string password)
		{
			string _token = null;
			InputStream stream = null;
			try
			{
				// PASS ONE: get a challenge from the login server
				StringBuffer sb = new StringBuffer(128);
				sb.append("http://");
				sb.append(getLoginHost());
				sb.append("/ws/get_challenge");
				stream = getInputStream(sb.ToString(), null, CONTENT_TYPE_WBXML, false, false, false, true);
				string line = Util.readLine(stream);
				if (line == null)
				{
					throw new SystemException("Empty response for: " + sb);
				}

				// 0 is success, followed by the challenge
				if (line.Equals("0"))
				{
					// The line after "0" is the challenge; it is sent back together with the hash
					// and md5=1.
					string challenge = Util.readLine(stream);
					string hashedPassword = Util.hashYahooPassword(password, challenge);

					username = urlEncode(Util.getUTF8String(username));

					sb.setLength(0);
					sb.append("http://");
					sb.append(getLoginHost());
					sb.append("/config/pwtoken_get?login=");
					sb.append(username);
					sb.append("&src=");
					if (YahooManager.isLoggedIn() || s_signInInProgress)
					{
						sb.append(PARTNER_NAME);
					}
					else
					{
						sb.append(HIDDEN_NAME);
					}
					sb.append("&passwd=");
					sb.append(hashedPassword);
					sb.append("&challenge=");
					sb.append(challenge);
					sb.append("&md5=1");
					_token = getToken(sb.ToString());
					if (_token != null && _token.Length > 0)
					{
						s_token = _token;
					}
				}
				else
				{
					// A non-zero first line is recorded and ends the login with
					// NO_TOKEN_EXCEPTION.
					ErrorManager.getInstance().addError(101, line);
					throw new YHttpException(YHttpException.NO_TOKEN_EXCEPTION, "Get Challenge request failed with error: " + line);
				}
			}
			finally
			{
				if (stream != null)
				{
					try
					{
						stream.close();
					}
					catch (IOException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Sends a token request and, after a "0" line, returns the next line without its first
		/// five characters. "1238" throws UNDER13 and forgets the user id; other answers throw
		/// NO_TOKEN_EXCEPTION. The finally block clears cookies and crumb whatever the outcome, so
		/// the next loginWithToken fetches fresh ones.
		/// </summary>
		private string getToken(string sUrl)
		{
			DEBUG_PRINT("getToken ...", null);

			InputStream stream = null;
			try
			{
				// Token requests carry no cookies and do not reset the cancel flag.
				stream = getInputStream(sUrl, null, CONTENT_TYPE_WBXML, false, false, false, true);
				string line = Util.readLine(stream);
				if (line == null)
				{
					throw new SystemException("Empty response for: " + stripQuery(sUrl));
				}
				if (line.Equals("0"))
				{
					return Util.readLine(stream).Substring(5);
				}
				else if (line.Equals("1238"))
				{
					// record the error msg in ErrorManager
					ErrorManager.getInstance().addError(100, line);
					s_yid = null; // reset YID so as to user can retry
					throw new YHttpException(YHttpException.UNDER13, "User is under 13" + line);
				}
				else
				{
					// record the error msg in ErrorManager
					ErrorManager.getInstance().addError(100, line);
					throw new YHttpException(YHttpException.NO_TOKEN_EXCEPTION, "Bad login response: " + line);
				}
			}
			finally
			{
				if (stream != null)
				{
					try
					{
						stream.close();
					}
					catch (System.Exception)
					{
					}
				}

				resetCookies();
                    
			}
		}

		public static bool isLoggedIn()
		{
			return RallaLin.loggedIn();
		}

		public static string getRallaLinUrl(string api)
		{
			StringBuffer sb = new StringBuffer((String) "http://");
			sb.append(getRallaLinHost());
			sb.append("/dgw?imei=").append(urlEncode(s_imei)).append("&apptype=").append(api).append("&appver=").append(RallaLin.s_midlet_version).append("&t=").append(Math.Abs(++s_ticket));
			return sb.ToString();
		}

		/// <summary>
		/// Multi-service URL http(s)://host/dgw/ms?i=ID&amp;t=N; the caller picks the scheme.
		/// </summary>
		public static string getRallaLinUrlMultiService(bool useSecureConnection)
		{
			StringBuffer sb = new StringBuffer((String) "http");
			if (useSecureConnection)
			{
				sb.append("s");
			}

			sb.append("://");
			sb.append(getRallaLinHost());
			sb.append("/dgw/ms?i=").append(urlEncode(s_imei)).append("&t=").append(Math.Abs(++s_ticket));
			return sb.ToString();
		}



		/// <summary>
		/// Current gateway host, or the default host until provisioning or storage has supplied
		/// one.
		/// </summary>
		public static string getRallaLinHost()
		{
			if (s_rallalinHost == null)
			{
				return getDefaultHost();
			}
			return s_rallalinHost;
		}

		/// <summary>
		/// A null host is ignored and the current one kept.
		/// </summary>
		public static void setRallaLinHost(string newHost)
		{
			if (newHost != null)
			{
				s_rallalinHost = newHost;
			}
		}

		/// <summary>
		/// The default host comes from RallaLin.s_jadDefaultHost, which overwriteHost can replace.
		/// </summary>
		private static string getDefaultHost()
		{
			string host = RallaLin.s_jadDefaultHost;
			return host;
		}

		/// <summary>
		/// Forgets the token and cookies and persists the state. The token is parked in
		/// s_last_token for writeBackTokenIfNecessary, but a token already parked is not
		/// overwritten. Because commit skips a null token, the stored token entry is not
		/// overwritten either.
		/// </summary>
		public static void logout()
		{
			DEBUG_PRINT("logout: %o", s_token);
            if (s_last_token == null)
            {
                s_last_token = s_token;
            }
			s_token = null;
			resetCookies();
			commit();
		}

		/// <summary>
		/// Restores the parked token only if no new token was set in the meantime, and empties the
		/// parking slot in every case.
		/// </summary>
		public static void writeBackTokenIfNecessary()
		{

			if (s_token == null)
			{
				s_token = s_last_token;
			}
			s_last_token = null;
		}

		/// <summary>
		/// Default request: WBXML content type, cookies on, missing cookies raise an error, and the
		/// cancel flag is reset.
		/// </summary>
		public virtual InputStream getInputStream(string sUrl, byte[] postData)
		{
			return getInputStream(sUrl, postData, CONTENT_TYPE_WBXML, true, true, true, false);
		}

		/// <summary>
		/// Same as the default request, but the caller chooses whether cookies are used.
		/// </summary>
		public virtual InputStream getInputStream(string sUrl, byte[] postData, bool useCookies)
		{
			return getInputStream(sUrl, postData, CONTENT_TYPE_WBXML, useCookies, true, true, false);
		}

		/// <summary>
		/// Browser request: like the default, but with loginException false, so cookies still
		/// missing after loginWithToken returns do not raise NO_TOKEN_EXCEPTION.
		/// </summary>
		public virtual InputStream getBrowserInputStream(string sUrl, byte[] postData)
		{
			return getInputStream(sUrl, postData, CONTENT_TYPE_WBXML, true, false, true, false);
		}

        /// <summary>
        /// GET with cookies, no login exception and no cancel reset. doRequest sends the content
        /// type only with POST data, so here it adds no header.
        /// </summary>
        public virtual InputStream getImageInputStream(string sUrl, string sContentType)
		{
			return getInputStream(sUrl, null, sContentType, true, false, false, false);
		}

		/// <summary>
		/// Browser URL http(s)://host/dgw/browser?v=1.6&amp;imei=ID&amp;t=N. s=1 is added whenever
		/// bSecure is true, even when the scheme stays http because HTTPS is unsupported.
		/// </summary>
		public virtual string getBrowserURL(bool bSecure)
		{
			StringBuffer sbuf = new StringBuffer(140);
			sbuf.append("http");
			if ((bSecure) && (PhoneConstants.SupportHTTPS))
			{
				sbuf.append("s");
			}
			sbuf.append("://");
			sbuf.append(getRallaLinHost());
			sbuf.append("/dgw/browser?v=1.6&imei=");
			sbuf.append(urlEncode(s_imei));
			sbuf.append("&t=");
			sbuf.append(Math.Abs(++s_ticket));
			if (bSecure)
			{
				sbuf.append("&s=1");
			}
			string _url = sbuf.ToString();
			DEBUG_PRINT("Browser URL is %s", _url);
			return _url;
		}

		/// <summary>
		/// Upload without progress reporting: a fresh status array is created inside.
		/// </summary>
		public virtual string storeFileOntoFileserver(string uniqueid, FileConnection fc, string contentType, long maxBytesPerRequest, bool checkForOld)
		{
			return storeFileOntoFileserver(uniqueid, fc, contentType, maxBytesPerRequest, checkForOld, null);
		}

		public const int MAX_UPLOAD_BYTES_PER_REQUEST = 30000;

		/// <summary>
		/// Layout of the status array shared with the caller during an upload: index 0 is the last
		/// finished piece, 1 the bytes sent, 2 the current retry of the piece, 3 the error code,
		/// and 4 is set to 1 by the caller to cancel.
		/// </summary>
		public const int UPLOAD_STATUS_ARRAY_SIZE = 5;
		public const int UPLOAD_STATUS_ARRAY_IDX_CHUNK = 0;
		public const int UPLOAD_STATUS_ARRAY_IDX_BYTES = 1;
		public const int UPLOAD_STATUS_ARRAY_IDX_REPCOUNT = 2;
		public const int UPLOAD_STATUS_ARRAY_IDX_ERROR = 3;
		public const int UPLOAD_STATUS_ARRAY_IDX_CANCELED = 4;

		/// <summary>
		/// Uploads a file to the gateway file store in pieces of at most maxBytesPerRequest bytes.
		/// Each piece is a POST with a Content-Range, and the BinaryID from the final answer is
		/// returned. With checkForOld it first asks how much the server already holds and resumes
		/// after that. Each piece gets two attempts; between them the file stream is rewound by
		/// mark/reset or by reopening and skipping.
		/// </summary>
		public virtual string storeFileOntoFileserver(string uniqueid, FileConnection fc, string contentType, long maxBytesPerRequest, bool checkForOld, int[] status)
		{
			// A missing or wrongly sized array is replaced, so the caller then cannot see
			// progress.
			if (status == null || status.Length != UPLOAD_STATUS_ARRAY_SIZE)
			{
				status = new int[UPLOAD_STATUS_ARRAY_SIZE];
			}

			if (s_imei == null)
			{
				throw new YHttpException(YHttpException.HTTP_ERROR, "exchange url not set");
			}

			StringBuffer sb = new StringBuffer((String) "http");
			sb.append("://").append(getRallaLinHost()).append("/dgw/filestore/").append(urlEncode(s_imei)).append("/").append(urlEncode(uniqueid)).append("?resp=xml");

			string binaryID = null;

			long length = -1;
			InputStream dataStream = null;
			InputStream fis = null;
			long offset = 0;
			long remainingLength = 0;

			try
			{
				if (length < 0)
				{
					length = fc.fileSize();
				}
				// Without resume information the whole file remains to be sent.
				remainingLength = length;
				if (checkForOld)
				{
					try
					{
						// Headers-only probe: the x-content-length answer header gives the bytes
						// the server already holds, e.g. 30000 of a 70000-byte file leaves 40000
						// to send. An unparsable value keeps the offset at 0.
						dataStream = getInputStreamNoByteArray(sb.ToString() + "&put=1&headersonly=1", null, null, 0, -1, -1, true, true, false, false);
						if (responseHeaders.containsKey("x-content-length"))
						{
							string str_offset = (string) responseHeaders.get("x-content-length");
							try
							{
								offset = Long.parseLong(str_offset);
								remainingLength = length - offset;
							}
							catch (System.Exception)
							{
							}
						}
					}
					catch (YHttpException yae)
					{
						// 404 means nothing is stored yet, so the upload starts at 0. Other errors
						// set error code 1 and abort; the outer IOException handler then sets the
						// code to 5.
						if (yae.getRespCode() == 404)
						{
							offset = 0;
						}
						else
						{
							status[UPLOAD_STATUS_ARRAY_IDX_ERROR] = 1;
							throw yae;
						}
					}
					finally
					{
						if (dataStream != null)
						{
							try
							{
								dataStream.close();
								dataStream = null;
							}
							catch (System.Exception)
							{
							}
						}
					}
				}
				fis = fc.openInputStream();
				if (offset > 0L)
				{
					// If the file cannot be skipped to the offset, the upload restarts from byte 0
					// and the ranges sent start at 0 again.
					if (skipFully(fis, offset) != offset)
					{
						ERROR_PRINT("Not able to skip to the offset", null);
						// start the upload again from the beginning of the file
						fis.close();
						fis = fc.openInputStream();
						offset = 0;
						remainingLength = length;
					}
				}

				// the size of the data equal to or smaller than this limit will be uploaded in one shot.
				long pieceSize = maxBytesPerRequest;
				// the actual number of pieces to upload, at least 1.
				int numPieces = (int) Math.Ceiling(((double) remainingLength) / ((double) pieceSize));
				// Example: remainingLength 70000 and pieceSize 30000 give ceil(2.33) = 3 pieces of
				// 30000, 30000 and 10000 bytes. A zero-length file still needs one request, with a
				// piece of 0 bytes.
				if (numPieces == 0)
				{
					// in case length == 0
					numPieces = 1;
				}
				DEBUG_PRINT("Lenth is %s\n pieceSize is %s\n numPieces is %s\n", new object[] {new Long(remainingLength), new Long(pieceSize), new Integer(numPieces)});
				for (int i = 0; i < numPieces; i++)
				{
					DEBUG_PRINT("Sending piece %s", new Integer(i));
					// The previous piece's answer stream is closed as the next piece starts; only
					// the last one is kept for reading the BinaryID.
					if (dataStream != null)
					{
						dataStream.close();
					}
					// we've sent whatever was left in the previous piece.
					if (length < pieceSize + offset)
					{
						// Shrinks the last piece to what is left: at offset 60000 of 70000 the
						// piece becomes 10000.
						pieceSize = length - offset;
					}
					bool mark_supported = fis.markSupported();
					// A mark with 5 bytes of slack lets reset() return to the start of the piece
					// after a failed attempt.
					if (mark_supported)
					{
						// call mark before every request since it could be invalidated (reset)
						fis.mark((int) pieceSize + 5);
					}
					int numTries = 2;
					for (int attempts = 0; attempts < numTries; attempts++)
					{
						try
						{
							// The caller cancels by setting index 4 to 1; it is checked before
							// each attempt.
							if (status[UPLOAD_STATUS_ARRAY_IDX_CANCELED] == 1)
							{
								throw new YHttpException(YHttpException.TRANSFER_CANCELED, CANCEL_MSG);
							}
							status[UPLOAD_STATUS_ARRAY_IDX_REPCOUNT] = attempts;
							// Sends pieceSize bytes from fis as the range offset to offset +
							// pieceSize of length, with cookies and login exceptions and without
							// resetting cancel; e.g. the third piece above goes out as bytes
							// 60000-70000/70000.
							dataStream = getInputStreamNoByteArray(sb.ToString(), fis, contentType, length, offset, pieceSize, true, true, false, false);
							status[UPLOAD_STATUS_ARRAY_IDX_CHUNK] = i; // piece done, move on
							// Masking with 0x0FFFFFFF keeps each piece's share non-negative as an
							// int.
							status[UPLOAD_STATUS_ARRAY_IDX_BYTES] = status[UPLOAD_STATUS_ARRAY_IDX_BYTES] + ((int) pieceSize & 0x0FFFFFFF);
							break;
						}
						catch (IOException ex)
						{
							status[UPLOAD_STATUS_ARRAY_IDX_ERROR] = 2;
							// A second failure or a cancel aborts the upload; otherwise the stream
							// is rewound to the start of the piece for the next attempt.
							if (attempts == numTries - 1)
							{
								throw ex;
							}
							else if (ex is YHttpException && ((YHttpException) ex).getRespCode() == YHttpException.TRANSFER_CANCELED)
							{
								throw ex;
							}
							else if (mark_supported)
							{
								// go back to marked position  
								fis.reset();
							}
							else
							{
								// close fis and re-open it to re-initialize its position back to the offset
								// we are going to start sending 
								fis.close();
								fis = fc.openInputStream();
								// A reopened stream starts at byte 0, so skipping to offset puts
								// it back at the start of the piece.
								skipFully(fis, offset);
							}
						}
					}
					// offset advances only after the piece succeeded, since a failed second
					// attempt has already thrown.
					status[UPLOAD_STATUS_ARRAY_IDX_REPCOUNT] = 0; // reset repeat counter
					offset += pieceSize;
				}
				// Only the last piece's answer is read; it must contain <BinaryID>...</BinaryID>,
				// 10 being the length of the opening tag.
				string response = Util.readUTF8Line(dataStream);
				if (response == null)
				{
					throw new SystemException("storeFile: Empty response for: " + sb);
				}

				int start_index = response.IndexOf("<BinaryID>");
				int end_index = response.IndexOf("</BinaryID>");
				if (start_index >= 0 && end_index > start_index)
				{
					// binay id is enclosed within xml tags
					binaryID = response.Substring(start_index + 10, end_index - (start_index + 10));
				}
				else
				{
					status[UPLOAD_STATUS_ARRAY_IDX_ERROR] = 3;
					throw new YHttpException(sb.ToString(), "failed to upload binary - no binary id returned");
				}
			}
			catch (System.OutOfMemoryException _e)
			{
				// Out of memory is reported as error 4 and thrown again as a YHttpException.
				status[UPLOAD_STATUS_ARRAY_IDX_ERROR] = 4;
                ERROR_PRINT("storeFileOntoFileserver() - OOM during putting data occured", _e);
				throw new YHttpException(sb.ToString(), "storeFileOntoServer() Out of memory error");
			}
			catch (IOException _e)
			{
				// Any IOException that leaves the try, YHttpException included, ends with error
				// code 5. YHttpExceptions are thrown again unchanged; others are wrapped.
				status[UPLOAD_STATUS_ARRAY_IDX_ERROR] = 5;
				ERROR_PRINT("storeFileOntoFileserver() - Exception during putting data occured", _e);
				if (_e is YHttpException)
				{
					throw (YHttpException) _e;
				}
				throw new YHttpException(sb.ToString(), "storeFileOntoServer() exception:" + _e.ToString() + _e.Message);
			}
			finally
			{
				try
				{
					if (dataStream != null)
					{
						dataStream.close();
					}
				}
				catch (System.Exception)
				{
				}
				try
				{
					if (fis != null)
					{
						fis.close();
					}
					fis = null;
				}
				catch (System.Exception closeException)
				{
					ERROR_PRINT("storeFileOntoServer Exception closing data stream", closeException);
				}
			}
			// 0 marks a finished upload; it is only reached when no exception left the method.
			status[UPLOAD_STATUS_ARRAY_IDX_ERROR] = 0;
			return binaryID;
		}

		/// <summary>
		/// Runs one request through getInputStreamNoByteArray with at most MAX_HTTP_RETRIES
		/// attempts within RETRY_TIMEOUT ms. Certificate errors, cancels, busy and timeout errors,
		/// provisioning and slot errors, and 4xx codes other than 401 fail at once; provisioning
		/// calls never retry. A 401 is retried because doRequest has cleared the cookies, so the
		/// second attempt logs in again with the token.
		/// </summary>
		private InputStream getInputStream(string sUrl, byte[] postData, string contentType, bool useCookies, bool loginException, bool resetCancel, bool isProvisionCall)
		{
			long start = JavaSystem.currentTimeMillis();
			int numberOfTries = 0;
			InputStream stream;
			while (true)
			{
				// POST data is wrapped afresh for each attempt, since the previous attempt used up
				// its stream.
				ByteArrayInputStream postDataStream = null;
				if (postData != null)
				{
					postDataStream = new ByteArrayInputStream(postData);
				}

				try
				{
					stream = getInputStreamNoByteArray(sUrl, postDataStream, contentType, 0, -1, -1, useCookies, loginException, resetCancel, isProvisionCall);
                    break;
				}
				catch (CertificateException ce)
				{
					throw ce;
				}
				catch (IOException ioe)
				{
					if (ioe is YHttpException)
					{
						int respCode = ((YHttpException) ioe).getRespCode();
						//
						// There are error codes for which we should quit right away
						// and handle the problem in the calling thread.
						//
						if (respCode == YHttpException.PROVISION_ERROR || respCode == YHttpException.TRANSFER_CANCELED || respCode == YHttpException.BUSY_CANCEL_EXCEPTION || respCode == YHttpException.REQ_TIMEOUT_EXCEPTION || respCode == YHttpException.YSLOT_ERROR)
						{
							throw ioe;
						}
						if (respCode >= 400 && respCode < 500 && respCode != 401)
						{
							throw ioe;
						}
					}

					// Currently we are attempting 2 retries before bailing out. We will also
					// quit all attempts if we have been trying for 10 seconds.
					if (JavaSystem.currentTimeMillis() - start > RETRY_TIMEOUT)
					{
						ERROR_PRINT("Timeout reached - don't repeat... ", ioe);
						throw ioe;
					}

					// On provisioning we should quit right away and not retry
					if (isProvisionCall)
					{
						ERROR_PRINT("Reprovisioning - don't repeat... ", ioe);
						throw ioe;
					}

					// The first failure sets the count to 1 and loops; the second sets it to 2 and
					// throws.
					numberOfTries++;
					if (numberOfTries == MAX_HTTP_RETRIES) //we will give it two chances
					{
						ERROR_PRINT("IOException caugth - but max retry reached - bailing out.", ioe);
						throw ioe;
					}
					ERROR_PRINT("IOException caugth - retry ... ", ioe);
				}
				finally
				{
					if (postDataStream != null)
					{
						try
						{
							postDataStream.close();
							postDataStream = null;
						}
						catch (System.Exception)
						{
						}
					}
					// Runs only after the last allowed attempt failed. With a token, outside
					// provisioning, and at most once per REPROVISION_INTERVAL, the device is
					// provisioned again against the default host. Errors there are only logged,
					// and the original error still propagates.
					if (MAX_HTTP_RETRIES == numberOfTries)
					{
						if (s_token != null && !isProvisionCall)
						{
							long now = JavaSystem.currentTimeMillis();
							if (now - s_lastReprovisionTry > REPROVISION_INTERVAL)
							{
								try
								{
									DEBUG_PRINT("try to reprovision... ", null);
									s_newHost = null;
									s_lastReprovisionTry = JavaSystem.currentTimeMillis();
									provision(PROVTYPE_FAILURE);
								}
								catch (System.Exception e)
								{
									ERROR_PRINT("Exception during provision failure processing.", e);
								}
							}
						}
					}
				}
			}

			return stream;
		}

		/// <summary>
		/// Makes sure provisioning is current, then calls doRequest. Provisioning is skipped
		/// without a token and for provisioning calls, so provision() does not recurse through its
		/// own request. Errors are logged and, while a cancel is pending, turned into
		/// TRANSFER_CANCELED so getInputStream stops retrying.
		/// </summary>
		private InputStream getInputStreamNoByteArray(string sUrl, InputStream postDataInputStream, string contentType, long contentLength, long offset, long numBytesToSend, bool useCookies, bool loginException, bool resetCancel, bool isProvisionCall)
		{
			if (resetCancel)
			{
				canceled = false;
			}

			try
			{
				// Provision any and all unprovisioned users.
				if (s_token != null && !isProvisionCall)
				{
					// Checks run in this order: never provisioned, then pending reprovisioning,
					// then the daily check; at most one of them runs per request.
					if (!s_provisioned)
					{
						provision(PROVTYPE_PROVISION);
					}
					else if (s_reprovisionRequired)
					{
						// While a retry-after delay runs, requests fail with PROVISION_ERROR
						// instead of contacting the server.
						if (s_provisionRetryTime < JavaSystem.currentTimeMillis()) //retry after is up.
						{
							provision(s_provisionType);
						}
						else
						{
							throw new YHttpException(YHttpException.PROVISION_ERROR, "reprovisioning required but delayed.");
						}
					}
					else if (s_lastDailyCheck + DAILY_PROVISION_INTERVAL < JavaSystem.currentTimeMillis())
					{
						// The timestamp is moved and stored before provisioning, so a failed daily
						// run is not repeated for another 24 hours. Cookies are cleared so that
						// provision() fetches fresh ones with the token.
						s_lastDailyCheck = JavaSystem.currentTimeMillis();
						StorageManager.storeProtectedObject_NE(StorageManager.LAST_DAILY_CHECK, new Long(s_lastDailyCheck));
						resetCookies();
						provision(PROVTYPE_DAILY);
					}
				}
				// retried is false on this call, so a 401 in doRequest clears the cookies and
				// throws.
				return doRequest(sUrl, postDataInputStream, contentType, contentLength, offset, numBytesToSend, useCookies, loginException, false);
			}
			catch (YHttpException yhe)
			{
				ERROR_PRINT("YHttpException on getInputStreamNoByteArray(): ", yhe);
                // if canceled is true then the thrown YHttpException was the result of resetting the
                // data connection so we need to map those exceptions to canceled exceptions
                // this stops the retry process that would be trigged by an IOException
                if (canceled && yhe.mRespCode != YHttpException.BUSY_CANCEL_EXCEPTION && yhe.mRespCode != YHttpException.REQ_TIMEOUT_EXCEPTION)
                {
                    yhe.mRespCode = YHttpException.TRANSFER_CANCELED;
                }
                else
                {
                    // Only failures that are not cancels are recorded in ErrorManager, with the
                    // query removed from the URL.
                    ErrorManager.getInstance().addError(107, " HTTP " + yhe.getRespCode() + " from " + stripQuery(sUrl));
                }
				throw yhe;
			}
			catch (System.Exception e)
			{
				ERROR_PRINT("Exception on getInputStreamNoByteArray(): ", e);
				if (canceled)
				{
					throw new YHttpException(YHttpException.TRANSFER_CANCELED, "Transfer was canceled");
				}

				ErrorManager.getInstance().addError(107, " Error " + e.ToString() + " from " + stripQuery(sUrl));

				// Security, IO and system exceptions keep their type; anything else is wrapped in
				// a SystemException.
				if (e is System.Security.SecurityException)
				{
					throw (System.Security.SecurityException) e;
				}
				else if (e is IOException)
				{
					throw (IOException) e;
				}
				else if (e is SystemException)
				{
					throw (SystemException) e;
				}
				throw new SystemException(e.ToString());
			}
		}

		// keeps credentials in the query out of the error log
		/// <summary>
		/// Skips count bytes of the stream, as far as it has them, and returns how many it skipped:
		/// one skip may stop short.
		/// </summary>
		private static long skipFully(InputStream stream, long count)
		{
			long skipped = 0;
			while (skipped < count)
			{
				long n = stream.skip(count - skipped);
				// A skip of zero or less is taken as the end of data; without this check a used-up
				// stream would loop forever.
				if (n <= 0)
				{
					break;
				}
				skipped += n;
			}
			return skipped;
		}

		private static string stripQuery(string url)
		{
			if (url == null)
			{
				return url;
			}
			int q = url.IndexOf('?');
			return (q < 0) ? url : url.Substring(0, q);
		}

		/// <summary>
		/// Estimates the header bytes for the outbound counter as key + value + 2 per header; e.g.
		/// Cache-Control with no-cache, no-transform counts 13 + 22 + 2 = 37. Entries with a null
		/// key or value are skipped.
		/// </summary>
		private int calcTotalHeaderLenght()
		{
			int totalheaderlenght = 0;
			Enumeration hkey = requestHeaders.keys();
			while (hkey.hasMoreElements())
			{
				string key = (string) hkey.nextElement();
				string value = (string) requestHeaders.get(key);
				if (key != null && value != null)
				{
					totalheaderlenght += value.Length + key.Length + 2; //2 is used for  counting of "=" and "\n"
				}
			}
			return totalheaderlenght;
		}

		/// <summary>
		/// Performs one HTTP exchange: fetches cookies if needed, builds the request headers,
		/// borrows an HttpWorker, sends the request and reads status and headers. An x-ystatus
		/// header can override the HTTP status and maps special codes to exceptions. A 2xx answer
		/// returns the stream wrapped in YInputStream, which keeps the worker; on failure the
		/// worker is released before the exception leaves.
		/// </summary>
		private InputStream doRequest(string sUrl, InputStream postDataInputStream, string contentType, long contentLength, long offset, long numBytesToSend, bool useCookies, bool loginException, bool retried)
		{
			long prep_start = 0; // start of writing the request
			long prep_end = 0; // end of writing the request
			numOfHTTPCalls++;

			bool success = false;
			// A stream still open from this instance's previous request is closed first.
			if (m_inputStream != null)
			{
				m_inputStream.close();
				m_inputStream = null;
			}

			try
			{
				if (useCookies)
				{
					string _token = s_token;
					if (_token != null)
					{
						// Missing cookies are fetched with the token before sending. With
						// loginException the request fails when both are still missing; otherwise
						// it goes on without them.
						if ((s_yCookie == null) || (s_tCookie == null))
						{
							loginWithToken(_token, false, false);
							if ((s_yCookie == null) && (s_tCookie == null))
							{
								if (loginException)
								{
									throw new YHttpException(YHttpException.NO_TOKEN_EXCEPTION, "Token exists but fetch cookies failed.");
								}
							}
						}
					}
				}

				if (useCookies && s_crumb != null) // add crumb if we have it
				{
					sUrl += ((sUrl.IndexOf("?") > 0) ? "&" : "?") + "c=" + s_crumb;
				}

				// Only a length of exactly 255 triggers this; the URL then grows by 8 characters
				// to 263.
				if (sUrl.Length == 255)
				{
					// a workaround to remove netowrk load balancing of requests
					// with url as the trigger for path
					sUrl += "&dummy=1";
				}

				long initStart = JavaSystem.currentTimeMillis();
				connectionOpenTime += JavaSystem.currentTimeMillis() - initStart;

				addOutByteCounter(sUrl.Length);
				// Waits for a free worker. null means none was obtained, and the cancel flags tell
				// why: a busy-dialog cancel is checked first, then a plain cancel, otherwise a
				// timeout is assumed.
				currentWorker = HttpWorker.aquireWorker(this, false, null);
				if (currentWorker == null)
				{
					if (canceledByBusyDlg)
					{
						throw new YHttpException(YHttpException.BUSY_CANCEL_EXCEPTION, "Aquiring worker was canceled by busy dlg");
					}
					else if (canceled)
					{
						throw new YHttpException(YHttpException.TRANSFER_CANCELED, "Aquiring worker failed being canceled");
					}
					else
					{
						throw new YHttpException(YHttpException.REQ_TIMEOUT_EXCEPTION, "Aquiring worker failed due to timeout");
					}
				}

				bool dopost = (postDataInputStream != null);

				// Without a known length, the POST size is what the stream reports as available.
				if (dopost && contentLength <= 0)
				{
					contentLength = postDataInputStream.available();
				}

				DEBUG_PRINT("doRequest: %s %s, contentType = %s, retried = %s, useCookies = %s", new object[] {
					(dopost ? " POST" : " GET"),
					(logURL ? sUrl : "url_hidden"),
					contentType,
					new Boolean(retried),
					new Boolean(useCookies)
				});

				if (useCookies && s_yCookie != null && s_tCookie != null)
				{
					// The header value is Y;T; e.g. Y=a and T=b give Y=a;T=b;.
					StringBuffer sb = new StringBuffer(s_yCookie.Length + s_tCookie.Length + 1);
					sb.append(s_yCookie);
					sb.append(';');
					sb.append(s_tCookie);
					sb.append(';');
					string cookieValue = sb.ToString();
					requestHeaders.put(COOKIE_HEADER, cookieValue);
				}

				// A custom agent set on this instance overrides the platform user agent.
				if (this.customUserAgent != null)
				{
					requestHeaders.put(Y_APP_AGENT_KEY, this.customUserAgent);
				}
				else if (PhoneConstants.UserAgentString != null && PhoneConstants.UserAgentString.Length != 0)
				{
					requestHeaders.put(Y_APP_AGENT_KEY, PhoneConstants.UserAgentString);
				}

				if (contentType != null && dopost)
				{
					requestHeaders.put(CONTENT_TYPE_KEY, contentType);
				}

				string imsi = s_imei;
				if (imsi != null)
				{
					// The device id goes into X-Client-ID as IMSI=ID.
					requestHeaders.put("X-Client-ID", "IMSI=" + imsi);
				}

				requestHeaders.put("Cache-Control", "no-cache, no-transform");

				string _detect_id = RallaLin.getDetectId();
				if (_detect_id != null)
				{
					requestHeaders.put("X-detectID", _detect_id);
				}

				try
				{
					try
					{
						// Now, whether or not it can be:
						// 1. null or 0
						// 2. -1      (not initialized, write whole file)
						// 3. > 0     (offset!=null, so only write this partial content - evt. whole file)
						if (dopost && contentLength > 0)
						{
							// With an offset and a piece size the body is a range, e.g. offset
							// 30000 and 30000 bytes of 70000 give Content-Range bytes
							// 30000-60000/70000 and Content-Length 30000.
							if (offset >= 0 && numBytesToSend >= 0)
							{
								long endRange = offset + numBytesToSend; // range is exclusive of the last byte
								string sRange = "bytes " + offset + "-" + endRange + "/" + contentLength;
								requestHeaders.put("Content-Range", sRange);
								requestHeaders.put("Content-Length", numBytesToSend + "");
							}
							else
							{ // regular full upload
								requestHeaders.put("Content-Length", contentLength + "");
								DEBUG_PRINT("Content-Lenth set to " + contentLength, null);
							}
						}
						else if (dopost)
						{ // 0 length!
							requestHeaders.put("Content-Length", postDataInputStream.available() + "");
						}

						DEBUG_PRINT("Beginning write to server...", null);
						prep_start = JavaSystem.currentTimeMillis();

						addOutByteCounter(calcTotalHeaderLenght());
						currentWorker.openAndInitHttp(sUrl, postDataInputStream, numBytesToSend, requestHeaders);

						prep_end = JavaSystem.currentTimeMillis();
						clientWriteTime += prep_end - prep_start; // total time spent writing out the request

						DEBUG_PRINT("Completed write to server...", null);

						s_requestCount++;
						responseHeaders.clear();
						// Both header tables are reset after sending: headers a caller put into
						// requestHeaders apply to this request only, and startRequest fills
						// responseHeaders again.
						requestHeaders.clear();
						// bundle holds the status code at 0, the status message at 1 and the
						// response stream at 3.
						object[] bundle = currentWorker.startRequest(responseHeaders);
						lastStatusCode = ((Integer) bundle[0]).intValue();
						lastMessage = (string) bundle[1];

						m_inputStream = (InputStream) bundle[3];

						if (responseReceivedTime == 0)
						{
							responseReceivedTime = JavaSystem.currentTimeMillis();
						}

						timeBetweenReqResponse += JavaSystem.currentTimeMillis() - prep_end; // total time spent waiting for the response
					}
					catch (IOException ioe)
					{
						ERROR_PRINT("IOException getting response code", ioe);
						throw ioe;
					}
				}
				finally
				{
					// Each attempt leaves the current thread at below-normal priority, whether it
					// succeeded or threw.
					SupportClass.ThreadClass.Current().Priority = System.Threading.ThreadPriority.BelowNormal;
				}

				DEBUG_PRINT("HTTP code: %s", new Integer(lastStatusCode));
				// A cancel that arrives while waiting for the answer wins over any status.
				if (canceled)
				{
					throw new YHttpException(YHttpException.TRANSFER_CANCELED, CANCEL_MSG);
				}

				int ystatus = 200; //HTTP_OK
				string ys = (string) responseHeaders.get("x-ystatus");
				// An x-ystatus header replaces the HTTP status for the checks below; e.g. HTTP 200
				// with x-ystatus 500 takes the error path with code 500.
				if (ys != null)
				{
					ystatus = Integer.parseInt(ys);
				}

				// if we snag a 401 on either the http status code or the ystatus then
				// go into this code which checks to see if retried is true. If it is
				// then that means we did our single retry and we still got a 401 so 
				// we need to hop back out and let the session class know by tossing an
				// exception
				if ((XY_AUTH_FAILURE == lastStatusCode) || (XY_AUTH_FAILURE == ystatus))
				{
					// the cookie might have expired - retry once
					if (!retried)
					{
						DEBUG_PRINT("HTTP_UNAUTHORIZED received; clear cookies and retry", null);
						resetCookies();
						s_failureCount++;
						throw new YHttpException(XY_AUTH_FAILURE, "Unauthorized response received.");
					}
				}
				// Device unknown marks provisioning as required, so the next request provisions
				// again once that is allowed.
				if (XY_DEVICE_UNKNOWN == ystatus)
				{
					s_reprovisionRequired = true;
					s_failureCount++;
					throw new YHttpException(YHttpException.PROVISION_ERROR, "device unknown after retry: " + lastMessage);
				}
				if (XY_NEED_UPDATE == ystatus)
				{
					s_failureCount++;
					throw new YHttpException(lastStatusCode, "device needs update: " + lastMessage);
				}
				if (XY_SERVICE_DISABLED == ystatus)
				{
					s_failureCount++;
					// throw a service disabled so the service can be disabled
					throw new YHttpException(YHttpException.YSLOT_ERROR, "service disabled: " + lastMessage);
				}

				if (200 != ystatus)
				{
					lastStatusCode = ystatus;
				}

				if (lastStatusCode >= 200 && lastStatusCode < 300)
				{
					// Closing the returned wrapper is what releases the worker; the caller owns
					// the stream from here until this instance's next request closes it.
					m_inputStream = new YInputStream(m_inputStream, this, currentWorker);

					try
					{
						streamAvailable = m_inputStream.available();
					}
					catch (System.Exception)
					{
					}

					success = true;
					return m_inputStream;
				}
				else
				{
					// request failed - read error message
					byte[] buffer = new byte[1024];
				
					// Up to 1000 bytes of the error body become the exception's error text; an
					// empty body leaves it null.
					int count = currentWorker.doRead(m_inputStream, buffer, 0, 1000, false); //  1000 is just some fuzz.
					string errorMessage = null;
					if (count > 0)
					{
						errorMessage = (string) new String(buffer, 0, count);
					}

					s_failureCount++;
					throw new YHttpException(sUrl, lastMessage, lastStatusCode, errorMessage);
				}
			}
			finally
			{
				// On failure the worker goes back to the pool: through the wrapper's close if the
				// stream was already wrapped, otherwise directly.
				if (!success && currentWorker != null)
				{
					if (m_inputStream is YInputStream)
					{
						m_inputStream.close(); // release connection
					}
					else
					{
						HttpWorker.releaseWorker(currentWorker, m_inputStream);
					}
					currentWorker = null;
					m_inputStream = null;
				}
			}
		}

		/// <summary>
		/// Removes the characters that would need escape sequences when used
		/// as request parameters.
		/// </summary>
		/// <param name="s"> String to be cleaned. </param>
		/// <returns> Cleaned String. </returns>
		private static string urlSave(string s)
		{
			try
			{
				if (s == null)
				{
					return s;
				}
				StringBuffer sb = new StringBuffer(s.Length);
				for (int i = 0; i < s.Length; i++)
				{
					char c = s[i];
					//following 28 chars need to be url escaped
					//$ & + , / : ; = ? @ <space> ‘ “ < > # % { } | \ ^ ~ [ ] `
					if (c > 0x1F && 0x7F != c && '$' != c && '&' != c && '+' != c && ',' != c && '/' != c && ':' != c && ';' != c && '=' != c && '?' != c && '@' != c && ' ' != c && '<' != c && '>' != c && '#' != c && '{' != c && '}' != c && '|' != c && '\\' != c && '^' != c && '~' != c && '[' != c && ']' != c && '`' != c && '%' != c && c != ' ')
					{
						// Characters are dropped, not escaped: a b/c becomes abc, and control
						// characters and DEL are removed too.
						sb.append(c);
					}
				}
				return sb.ToString();
			}
			catch (System.Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Percent-encodes a string for a query. ASCII letters and digits pass; '%' becomes %25;
		/// control characters, DEL and the listed punctuation become '%' plus two characters from
		/// Util.HEX_CHARS chosen by the high and low nibble. All other characters, such as '.', '-'
		/// or non-ASCII ones, pass unchanged, and null returns null.
		/// </summary>
		public static string urlEncode(string s)
		{
			if (s == null)
			{
				return s;
			}

			int sLength = s.Length;
			StringBuffer sb = new StringBuffer(sLength + 12); // length estimate (tag may repeat)
			for (int i = 0; i < sLength; i++)
			{
				char c = s[i];
				if (('a' <= c && 'z' >= c) || ('0' <= c && '9' >= c) || ('A' <= c && 'Z' >= c))
				{
					sb.append(c);
				}
				else if ('%' == c)
				{
					sb.append('%');
					sb.append("25");
				}
					//following 28 chars need to be url escaped
					//$ & + , / : ; = ? @ <space> ‘ “ < > # % { } | \ ^ ~ [ ] `
				else if (c <= 0x1F || 0x7F == c || '$' == c || '&' == c || '+' == c || ',' == c || '/' == c || ':' == c || ';' == c || '=' == c || '?' == c || '@' == c || ' ' == c || '<' == c || '>' == c || '#' == c || '{' == c || '}' == c || '|' == c || '\\' == c || '^' == c || '~' == c || '[' == c || ']' == c || '`' == c || '%' == c)
				{
					sb.append('%');
					// Only the low 8 bits are encoded: a space (0x20) uses indexes 2 and 0.
					sb.append(Util.HEX_CHARS[c >> 4 & 0xF]);
					sb.append(Util.HEX_CHARS[c & 0xF]);
				}
				else
				{
					sb.append(c);
				}
			}
            return sb.ToString();
		}

		private static string getBBIMEI()
		{
			string s_imei = null;
			return s_imei;
		}

		// generate a unique IMEI id for the device.
		private static string generateImei()
		{
			// Builds a device id. The first IMEI found among several platform system properties is
			// hashed with Util.calcMD5. If none is found, RallaLin.s_deviceID is returned as it
			// is. Otherwise the id is Y followed by the current time and a random long. The hashed
			// or generated value is passed through urlSave.
			string imei = null;

			imei = JavaSystem.getProperty("phone.imei");
			if (imei == null)
			{
				// works for Nokia.
				imei = JavaSystem.getProperty("com.nokia.mid.imei");
			}
			if (imei == null)
			{
				imei = JavaSystem.getProperty("com.nokia.IMEI");
			}
			if (imei == null)
			{
				imei = JavaSystem.getProperty("IMEI");
			}
			if (imei == null)
			{
				// Motorola
				imei = JavaSystem.getProperty("com.motorola.IMEI");
			}
			if (imei == null)
			{
				// SonyEricsson
				imei = JavaSystem.getProperty("com.sonyericsson.imei");
				if ("IMEI 00460101-501594-5-00".Equals(imei))
				{
					// Disregard what the SDK would return in the emulator.
					imei = null;
				}
			}
			if (imei == null)
			{
				// Samsung
				imei = JavaSystem.getProperty("com.samsung.imei");
			}
			// A preset device id is returned without hashing or urlSave.
			if (imei == null && RallaLin.s_deviceID != null)
			{
				// allow overwriting hash values
				return RallaLin.s_deviceID;
			}

			if (imei == null)
			{
				imei = getBBIMEI();
			}
			if (imei == null)
			{
				// we couldn't get a property from the phone, so do the best we can.
				imei = "Y" + JavaSystem.currentTimeMillis() + SupportClass.NextLong(new System.Random());
				DEBUG_PRINT("GENERATED IMEI: %s", imei);
			}
			else
			{
				imei = Util.calcMD5(imei);
			}

			// Removes the characters that would need escaping in a URL.
			imei = urlSave(imei);
			return imei;
		}

		/// <summary>
		/// Persists the session state after login or logout; errors are only logged. A null token
		/// is not written, so the stored token entry stays as it was.
		/// </summary>
		private static void commit()
		{
			try
			{
				StorageManager.storeProtectedObject_NE(StorageManager.RALLALIN_SERVICES_URL_KEY, s_rallalinHost);
				StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, s_imei);
				StorageManager.storeProtectedObject_NE(StorageManager.YID_KEY, s_yid);
				if (s_token != null)
				{
					StorageManager.storeProtectedObject_NE(StorageManager.TOKEN_KEY, s_token);
				}
				StorageManager.storeProtectedObject_NE(StorageManager.UDP_URL_KEY, s_udp_url);
				StorageManager.storeProtectedObject_NE(StorageManager.CONFIG_ID, s_configId);
				StorageManager.storeProtectedObject_NE(StorageManager.PROVISIONED_KEY, new Boolean(s_provisioned));
			}
			catch (System.Exception e)
			{
				ERROR_PRINT("commit() exception:", e);
			}
		}

		/// <summary>
		/// Loads the total byte counter value from persistence.
		/// </summary>
		public static void loadTotalDataCounter()
		{
			// With no stored value, an entry is created from the current counter and the in-memory
			// counter starts at 0.
			Long value = (Long) StorageManager.getProtectedObject_NE(StorageManager.YHTTP_TOTAL_DATA_COUNTER);
			if (value == null)
			{
				saveTotalDataCounter();
				s_totalByteCounter = 0;
				return;
			}
			s_totalByteCounter = value.longValue();
		}

		/// <summary>
		/// Saves the total byte counter value in persistence.
		/// </summary>
		public static void saveTotalDataCounter()
		{
			Long value = new Long(s_totalByteCounter);
			StorageManager.storeProtectedObject_NE(StorageManager.YHTTP_TOTAL_DATA_COUNTER, value);
		}

		/// <summary>
		/// Adds to the global total and returns the caller's own counter advanced by the same
		/// amount, e.g. oldCount 100 and add 20 return 120.
		/// </summary>
		public static long addByteCounter(long oldCount, long add)
		{
			s_totalByteCounter += add;
			return oldCount + add;
		}

		public static void addInByteCounter(long add)
		{
			s_totalByteCounter += add;
			s_inByteCounter += add;
		}

		public static void addOutByteCounter(long add)
		{
			s_totalByteCounter += add;
			s_outByteCounter += add;
		}

		/// <summary>
		/// Gives YHttp the session cookies, the crumb and the token for this id.
		/// A new token resets the provisioning state and the config ID.
		/// </summary>
		public static void setYahooParameters(string token, string yCookies, string tCookies, string crumb)
		{
			// Empty or null arguments keep the current values, so callers can update cookies
			// without a token and the other way round.
			if (token != null && token.Length > 0)
			{
				s_token = token;
				StorageManager.storeProtectedObject_NE(StorageManager.TOKEN_KEY, s_token);
				// The provisioned flag and config id are only cleared when a new token is given,
				// and both changes are persisted at once.
				if (s_provisioned)
				{
					s_provisioned = false; //Need to give new token to load balancer.
					StorageManager.storeProtectedObject_NE(StorageManager.PROVISIONED_KEY, new Boolean(s_provisioned));
				}
				if (s_configId != null)
				{
					s_configId = null; //To prevent default config ID being transferred in provisioning.
					StorageManager.deleteProtectedObject_NE(StorageManager.CONFIG_ID);
				}
			}
			if (yCookies != null && yCookies.Length > 0)
			{
				s_yCookie = yCookies;
			}
			if (tCookies != null && tCookies.Length > 0)
			{
				s_tCookie = tCookies;
			}
			// Trimming only happens when both cookies are present after the update.
			parseCookies();
			if (crumb != null && crumb.Length > 0)
			{
				s_crumb = crumb;
			}
			saveCookies();
		}

		public virtual bool isCanceled()
		{
			return canceled;
		}

		/* For cancel ,a param passed from busy dialog (user canceled) */
		public virtual void cancelLastRequest(bool fromBusyDialog)
		{
			// The worker is read once into a local because doRequest may clear currentWorker
			// meanwhile. The method then sets the flags that doRequest reads, wakes threads
			// waiting for a worker so aquireWorker can give up, cancels the active worker and,
			// where configured, closes the wrapped response stream.
			HttpWorker worker = currentWorker;
			DEBUG_PRINT("cancelLastRequest " + (worker == null ? "<no worker>" : worker.getName()), null);
			canceled = true;
			this.canceledByBusyDlg = fromBusyDialog;
			HttpWorker.notifyPool(); // in case blocked waiting for a worker
			if (worker != null)
			{
				worker.cancel();
			}
			if (PhoneConstants.CloseConnectionOnCancel)
			{
				try
				{
					if (m_inputStream != null && m_inputStream is YInputStream)
					{
						m_inputStream.close();
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// test to see if the hostname is a service host or not
		/// </summary>
		public static bool isYahooHost(string hostName)
		{
			// Accepts a trimmed name ending in .portal.example that contains no '/', e.g.
			// a.portal.example passes and a.portal.example/x fails.
			return (hostName != null && hostName.Trim().EndsWith(".portal.example") && hostName.IndexOf("/") == -1);
		}

		/// <summary>
		/// for monitoring purposes.
		/// </summary>
		public static void resetRequestCounters()
		{
			s_requestCount = 0;
			s_failureCount = 0;
		}

		// Log methods
		private static void DEBUG_PRINT(string message, object obj)
		{
		}

		private static void ERROR_PRINT(string message, System.Exception e)
		{
		}

		private static void DEBUG_PRINT(string message, object[] array)
		{
		}

		public static string getPimSyncUrl()
		{
			StringBuffer sb = new StringBuffer((String) "http");
			sb.append("://").append(YHttp.getRallaLinHost()).append("/jpim");
			return sb.ToString();
		}

		public static void overwriteHost(string url)
		{
			// Only accepted host names replace the default host; the new one is persisted under
			// JAD_DEFAULT_HOST_KEY.
			if (YHttp.isYahooHost(url))
			{
				RallaLin.s_jadDefaultHost = url;
				StorageManager.storeProtectedObject_NE(StorageManager.JAD_DEFAULT_HOST_KEY, url);
			}
		}

		public static void resetYahooID()
		{
			// Forgets the user id in memory and storage, so the next login counts as a new id and
			// provisions again.
			s_yid = null;
			StorageManager.deleteProtectedObject_NE(StorageManager.YID_KEY);
		}

		public static void resetCookies()
		{
			// Clears cookies and crumb in memory and storage; the next request that uses cookies,
			// or the next provisioning, fetches new ones with the token.
			s_yCookie = null;
			s_tCookie = null;
			s_crumb = null;
			StorageManager.deleteDataObject_NE(YCOOKIE_RMS_KEY);
			StorageManager.deleteDataObject_NE(TCOOKIE_RMS_KEY);
			StorageManager.deleteDataObject_NE(CRUMB_RMS_KEY);
		}

		public static void saveCookies()
		{
			// Each value is stored when present and its entry deleted when null, keeping storage
			// equal to memory.
			if (s_yCookie != null)
			{
				StorageManager.storeDataObject_NE(YCOOKIE_RMS_KEY, s_yCookie, 0);
			}
			else
			{
				StorageManager.deleteDataObject_NE(YCOOKIE_RMS_KEY);
			}

			if (s_tCookie != null)
			{
				StorageManager.storeDataObject_NE(TCOOKIE_RMS_KEY, s_tCookie, 0);
			}
			else
			{
				StorageManager.deleteDataObject_NE(TCOOKIE_RMS_KEY);
			}

			if (s_crumb != null)
			{
				StorageManager.storeDataObject_NE(CRUMB_RMS_KEY, s_crumb, 0);
			}
			else
			{
				StorageManager.deleteDataObject_NE(CRUMB_RMS_KEY);
			}
		}
	} // end class YHttp
}
